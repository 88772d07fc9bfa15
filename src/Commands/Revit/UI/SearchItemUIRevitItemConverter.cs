/*
 * Finds the Autodesk.Windows counterpart of a Revit API ribbon item by walking every ribbon tab
 * and panel. It returns the first item whose AutomationName equals the item's Name, or null if
 * none matches. Only items placed directly in a panel's source are compared.
 */
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands.App.UI
{
    class SearchItemUIRevitItemConverter : IUIRevitItemConverter
    {
        public Autodesk.Windows.RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
        {
            foreach (Autodesk.Windows.RibbonTab tab in UIFramework.RevitRibbonControl.RibbonControl.Tabs)
            {
                foreach (Autodesk.Windows.RibbonPanel panel in tab.Panels)
                {
                    foreach (Autodesk.Windows.RibbonItem ribbonItem in panel.Source.Items)
                    {
                        if (ribbonItem.AutomationName == item.Name)
                        {
                            return ribbonItem;
                        }
                    }
                }
            }
            return null;
        }
    }
}
