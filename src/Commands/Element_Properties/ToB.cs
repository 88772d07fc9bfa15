/*
 * Opens one modeless Tob_Form for a Revit project. When the user query returns "1" and no such
 * form is open, it loads the JSON data, shows the form wired to an external event and logs the
 * click. If a form is already open, it brings that form forward instead. Any other query result
 * asks the user to log in.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
using System;
using System.Linq;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    internal class tob_opener : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            if (Helper.DocumentIsRevitProject(commandData))
            {

                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
                // Counts open Tob_Form windows across the WinForms application, so a second click
                // reuses the existing form instead of opening a duplicate.
                int numberofOpenForms = System.Windows.Forms.Application.OpenForms.OfType<Tob_Form>().Count();
                if (Helper.Query_of_User() == "1")
                {
                    if (numberofOpenForms == 0)
                    {
                        ImportantJsons.GetInformations();
                        UIApplication uiapp = commandData.Application;
                        // The form is modeless, so it gets an ExternalEvent wrapping TOB_External
                        // to run model changes in a valid Revit API context. This local uiapp
                        // shadows the field of the same name.
                        Tob_Form Form = new(ExternalEvent.Create(new UserForms.TOB_External()), uiapp);
                        Form.Show();
                        UsageCalculater calculater = new();
                        calculater.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                    }
                    else
                    {
                        // Takes the first open instance. Show makes it visible if it was hidden,
                        // and BringToFront then raises it.
                        System.Windows.Forms.Control FormName = System.Windows.Forms.Application.OpenForms.OfType<Tob_Form>().First();
                        FormName.Show();
                        FormName.BringToFront();
                       
                        
         
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    UserForms.LoginForm lf = new();
                    lf.Show();
                }

            }
            // Succeeded is returned on every path, including non-project documents, an already
            // open form and the login prompt.
            return Result.Succeeded;


        }
    }

}
