/*
 * Revit command that lets a logged-in user pick one element and, when it passes ElementControl and
 * is a FamilyInstance, hands it to ScheduleCreationForBusbars.Create after logging the click. An
 * element that fails the check gets an information dialog instead. When Query_of_User does not
 * return "1", the user is told to log in and the login form is shown.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CreateSheet : IExternalCommand
    {
        private UsageCalculater click_calculator = new UsageCalculater();
        
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                // These fields are assigned per run and are only set once the document check has
                // passed.
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;


                // Only the exact string "1" counts as logged in; any other value leads to the
                // login prompt.
                if (Helper.Query_of_User() == "1")
                {
                    Element ele = null;

                    try
                    {
                        // Cancelling the pick leaves ele null, and the command then ends without
                        // any message.
                        ele = doc.GetElement(uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element));
                    }
                    catch { }

                    if (ele != null)
                    {
                        // The runtime type name is compared exactly, so a type derived from
                        // FamilyInstance would not match.
                        if (Helper.ElementControl(ele) && ele.GetType().Name.Equals("FamilyInstance"))
                        {
                            click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine," "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                            ScheduleCreationForBusbars busbar_Schedule = new ScheduleCreationForBusbars(doc, uidoc, ele);
                            busbar_Schedule.Create();
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Element is not usuable !"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    // The login form is shown modeless, so the command returns Succeeded straight
                    // away.
                    UserForms.LoginForm lf = new UserForms.LoginForm();
                    lf.Show();
                }
            }
            return Result.Succeeded;
        }
    }
}
