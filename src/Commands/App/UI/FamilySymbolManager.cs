/*
 * Writes a family type's ElementId into the element's parameter with the given name. When no such
 * parameter exists nothing is written, and any exception from the lookup or Set appears in a
 * message box.
 */
using Autodesk.Revit.DB;
using System;
using System.Windows.Forms;

namespace Busbar_2025.Commands.App.UI
{
    public static class FamilySymbolManager
    {
        public static void SetFamilySymbol(Element selectedElement, FamilySymbol familySymbol, string parameterName)
        {
            try
            {
                // Set the family symbol for the selected element
                Parameter parameter = selectedElement.LookupParameter(parameterName);

                if (parameter != null)
                {
                    parameter.Set( familySymbol.Id);
                }
               }
            catch (Exception message)
            {
                MessageBox.Show(message.ToString());
            }
        }
    }

}
