/*
 * In project documents, sets the shared CombData.WhichOne selector to 1 and opens the modeless
 * empty_form. The form gets the UI application, the command data and an external event wrapping
 * ExHandlerGenericForm, so it can reach the Revit API later.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025.UserForms;
#endregion

namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    class InsertFamily : IExternalCommand
    {
        public Result Execute(
          ExternalCommandData commandData,
          ref string message,
          ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                CombData.WhichOne = 1;
                UIApplication uiapp = commandData.Application;
                empty_form form = new empty_form(ExternalEvent.Create(new ExHandlerGenericForm()), uiapp, commandData);
                form.Show();
            }

            

            return Result.Succeeded;
        }
    }
}
