/*
 * Revit external event handler that, when raised, opens the busbar combination form modelessly for
 * the active application. It does this only when ActiveProjectFormProps.projectForm_OpenedFrom is
 * 0 and ActiveProject.Name is set. If no project name is set, it asks the user to select a project
 * instead.
 */
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2025.UserForms
{
    public class ExHandlerActiveProject : IExternalEventHandler
    {
        UIDocument uiDoc;
        Document doc;
        Autodesk.Revit.ApplicationServices.Application app;

        Busbar_2025.Commands.App.UI.UsageCalculater click_calculator =
            new Busbar_2025.Commands.App.UI.UsageCalculater();

        public void Execute(UIApplication ap)
        {
            UIDocument uiDoc = ap.ActiveUIDocument;
            Document doc = ap.ActiveUIDocument.Document;
            UIApplication uiapp = ap;

            if (ActiveProjectFormProps.projectForm_OpenedFrom == 0)
            {
                if (Busbar_2025.Commands.App.UI.ActiveProject.Name != null)
                {
                    // The form gets its own ExternalEvent wrapping ExHandlerBusbar because a
                    // modeless form cannot call the Revit API directly. Execute runs in a valid
                    // API context, so creating the event here is allowed.
                    BusbarCombinationForm combinationForm = new BusbarCombinationForm(ExternalEvent.Create(new ExHandlerBusbar()),uiapp);
                    combinationForm.Show();

                }

                else
                {
                    MessageBox.Show("Please select a project first!");
                }
            }

        }

        public string GetName()
        {
            // Revit uses this string to identify the handler.
            return "Form1";
        }
    }
}
