/*
 * Runs support placement in Revit when its external event is raised. Execute reads the active
 * document, builds a PlaceSupports from the two shared grids and starts placing, then clears the
 * shared chosen-row list and closes the forms.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Busbar_2025.Forms;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Busbar_2025.UserForms;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.Commands;

namespace Busbar_2025.Forms
{
    public class PlaceSupportsEvent : IExternalEventHandler
    {
        UIApplication uiapp;
        Document doc;
        UIDocument uidoc;
        string FormName = "PlaceSupports";
        /// <summary>
        /// Revit calls this after the event is raised, so the active document is read fresh on each
        /// run.
        /// </summary>
        public void Execute(UIApplication ap)
        {
            try
            {
                uiapp = ap;
                uidoc = ap.ActiveUIDocument;
                doc = uidoc.Document;
                PlaceSupports placeSupports = new PlaceSupports(ProductListFormItems.datagrid, ProductListFormItems.datagridSupport, doc);


                placeSupports.StartPlacing();




                ChoosedSupportRows.choosedRows.Clear();
                Helper.CloseForms();
            }
            catch 
            {
               
            }
        }

        public string GetName()
        {
            return FormName;
        }
    }
}
