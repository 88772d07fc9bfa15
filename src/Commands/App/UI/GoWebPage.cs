/*
 * Opens the product website with the operating system's default handler when Helper.Query_of_User
 * returns "1". Any other result shows a login prompt and opens the login form. The command does
 * not check the type of the active document.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
#endregion

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class GoWebPage : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {

            if (Helper.Query_of_User() == "1")
            {
                // UseShellExecute lets the operating system open the address with its registered
                // handler; without it, Process.Start would try to run the address as an executable
                // file.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "https://www.eaeelectric.example",
                    UseShellExecute = true
                });
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                Busbar_2025.UserForms.LoginForm _LoginForm = new Busbar_2025.UserForms.LoginForm();
                _LoginForm.Show();
            }
            



            
            return Result.Succeeded;
        }


    }

}
