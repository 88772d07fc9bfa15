/*
 * Revit command that, for a project document and a user who passes the user check, opens a
 * modeless TransitionModuleForm and logs the click. Each run creates a new ExternalEvent around an
 * ExHandlerTransition and passes it to the form. This is how a modeless window gets work done
 * through an IExternalEventHandler in Revit's API context. There is no open-form check, so every
 * click opens another form.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.UserForms;
using Environment = System.Environment;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    #region GeçişModülü
    [TransactionAttribute(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class TransitionModuleFormOpener : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            // Publishes the document statically before the project check runs.
            Busbar_2019_2020_2021.App.doc = doc;
            if (Helper.DocumentIsRevitProject(commandData))
            {
                if (Helper.Query_of_User() == "1")
                {
                    // ExternalEvent.Create has to be called in a valid API context such as
                    // Execute, so the event is built here and not later inside form code.
                    ExternalEvent exEvent = ExternalEvent.Create(new ExHandlerTransition());
                    TransitionModuleForm form = new TransitionModuleForm(exEvent);
                    // Show does not block, so Execute returns while the form stays open; after
                    // that, the form can reach the model only through the event.
                    form.Show();

                    UsageCalculater pro = new UsageCalculater();
                    pro.ClickLog_R2(
                        Busbar_2019_2020_2021.App.user_Informations.Email,
                        InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                }
                else
                {
                    // Users who fail the user check get this dialog and a modeless login form.
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm g = new LoginForm();
                    g.Show();
                }
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
    #endregion
}
