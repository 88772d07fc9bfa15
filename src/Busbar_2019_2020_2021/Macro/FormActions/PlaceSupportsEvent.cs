/*
 * Revit handler that places supports from the product and support grids, then clears the shared
 * row selection and closes the plugin forms.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;

namespace Busbar_2019_2020_2021.Forms
{
    public class PlaceSupportsEvent : IExternalEventHandler
    {

        UIApplication uiapp;
        Document doc;
        UIDocument uidoc;
        private string FormName = "PlaceSupports";

        /// <summary>
        /// Places supports for the chosen lines, clears the selection and closes the forms.
        /// </summary>
        public void Execute(UIApplication ap)
        {
            try
            {
                uiapp = ap;
                uidoc = ap.ActiveUIDocument;
                doc = uidoc.Document;

                PlaceSupports supports = new PlaceSupports(UserForms.ProductListFormItems.datagrid, UserForms.ProductListFormItems.datagridSupport, doc);
                supports.StartPlacing();
                // Clearing and closing come after StartPlacing, so if placing throws, the catch
                // skips both and the chosen rows stay set.
                ChoosedSupportRows.choosedRows.Clear();
                Commands.Helper.CloseForms();
            }

            catch
            {
                // Do nothing
            }
        }

        public string GetName()
        {
            return FormName;
        }
    }
}
