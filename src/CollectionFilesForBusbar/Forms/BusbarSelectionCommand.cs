/*
 * Opens the busbar selection form for a Revit project document after setting the shared
 * combination type to PanelComp. The form is modeless. It receives an ExternalEvent so that its
 * actions can run Revit API work back in the API context.
 */
using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;

using Busbar_2025.UserForms;
using Busbar_2025.Commands.App.UI;
using System.Windows.Forms;
using Autodesk.Windows;

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class BusbarSelection : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData) == true)
            {
                // This is set before the form is created, so the form sees PanelComp when it reads
                // it.
                CombData.WhichOne = (int)CombType.PanelComp;
                
                UIApplication uiapp = commandData.Application;

                empty_form form = new empty_form(ExternalEvent.Create(new ExHandlerGenericForm()), uiapp, commandData);
                // Show returns immediately, and the command reports Succeeded while the form stays
                // open.
                form.Show();
            }

            return Result.Succeeded;
        }
    }
}
