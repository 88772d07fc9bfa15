/*
 * Ribbon command that, for a logged-in user in a project document, opens the guide link with the
 * system's default handler. Otherwise it asks the user to log in.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Diagnostics;
using Busbar_2025.UserForms;
namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class GoToPdf : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Autodesk.Revit.DB.Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
    
            PageLinks pageLinks = new PageLinks();

            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            // Stores the active document in the shared App.doc before any check, so it is set even
            // when nothing is opened.
            Busbar_2025.App.doc = doc;
            // Nothing happens unless Helper.DocumentIsRevitProject accepts the command data, and
            // the result is still Succeeded.
            if (Helper.DocumentIsRevitProject(commandData))
            {

                if (Helper.Query_of_User() == "1")
                {

                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    // With shell execute, the OS opens the link with its default handler instead
                    // of running it as a program.
                    startInfo.UseShellExecute = true;
                    startInfo.FileName = PageLinks.GetUrlByEnum(PageLinks.BusbarPlugInLinks.Guide);
                    Process.Start(startInfo);
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    var userLoginForm = new LoginForm();
                    userLoginForm.Show();
                }

            }

            return Result.Succeeded;

        }
    }
}
