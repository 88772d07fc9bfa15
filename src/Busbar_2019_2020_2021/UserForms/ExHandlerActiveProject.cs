/*
 * Revit runs this handler in its API context when the external event is raised. If the project
 * form was opened from Build and a project is selected, it opens the busbar combination form. If
 * no project is selected, it warns the user.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands.App.UI;
using System.Windows;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.UserForms
{
    public class ExHandlerActiveProject : IExternalEventHandler
    {
        UsageCalculater click_calculator = new UsageCalculater();

        UIDocument uiDoc;
        Document doc;
        Autodesk.Revit.ApplicationServices.Application app;

        public void Execute(UIApplication ap)
        {
            UIDocument uiDoc = ap.ActiveUIDocument;
            Document doc = ap.ActiveUIDocument.Document;
            UIApplication uiApp = ap;
                        
            // Sadece Build'den geldiyse BusbarCombinationForm'u aç
            if (ActiveProjectFormProps.projectForm_OpenedFrom == ActiveProjectFormProps.ProjectForm_OpenedFrom.Build)
            {                
              
                if (Commands.App.UI.ActiveProject.Name != null)
                {                    
                    // The form gets its own external event wrapping ExHandlerBusbar, so its later
                    // model actions can be raised back into the API context.
                    ExternalEvent ev_Busbar = ExternalEvent.Create(new ExHandlerBusbar());
                    BusbarCombinationForm busbarCombinationForm = new BusbarCombinationForm(ev_Busbar, uiApp);
                    // Show is modeless, so Execute returns while the form stays open.
                    busbarCombinationForm.Show();
                }
                else
                {
                    System.Windows.MessageBox.Show("Please select a project first!");
                }
            }
        }

        public string GetName()
        {
            // Name Revit reports for this handler.
            return "Form1";
        }
    }
}
