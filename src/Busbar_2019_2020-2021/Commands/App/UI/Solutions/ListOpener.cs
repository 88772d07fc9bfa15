/*
 * Opens the modeless quantity form for a signed-in user in a Revit project, or brings an already
 * open one forward. Execute counts open QuantityForm instances first, then branches on the login
 * check. A signed-in user with no open form gets a new form wired to two external events, and the
 * click is logged. A signed-in user whose form is already open sees it focused along with a
 * notice. Anyone else gets a notice and the login form. Every path returns Succeeded, including
 * when the active document is not a project.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.UserForms;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    internal class ListOpener : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;

                // The count is taken before the login branch so a second click reuses the open
                // form instead of stacking duplicates; zero means none is open.
                int ItemsName_EN = System.Windows.Forms.Application.OpenForms.OfType<Busbar_2019_2020_2021.UserForms.QuantityForm>().Count();

                if (Helper.Query_of_User() == "1")
                {
                    // Runs before the form is built so the form can use whatever it loads, and it
                    // runs on every signed-in click, even when the form is already open.
                    ImportantJsons.GetInformations();
                    if (ItemsName_EN == 0)
                    {

                        UIApplication _commandData = commandData.Application;
                        // A modeless form runs outside a Revit API context, so document changes it
                        // triggers go through these ExternalEvent handlers, which Revit later runs
                        // where the API is usable.
                        ExternalEvent paint_Delete = ExternalEvent.Create(new UserForms.ProductListExHandler());
                        Autodesk.Revit.UI.ExternalEvent export = ExternalEvent.Create(new UserForms.ExportDWG());
                        UserForms.QuantityForm DWG_Beyannamesi = new UserForms.QuantityForm(paint_Delete, export, _commandData, uidoc, doc);
                        DWG_Beyannamesi.Show();
                        UsageCalculater uc = new UsageCalculater();
                        uc.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);

                    }
                    else
                    {
                        // Takes the first open instance; the nonzero count checked above
                        // guarantees one exists here.
                        System.Windows.Forms.Form Main = System.Windows.Forms.Application.OpenForms.OfType<UserForms.QuantityForm>().First();
                        Main.Show();
                        Main.BringToFront();
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm login = new LoginForm();
                    login.Show();
                }
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
