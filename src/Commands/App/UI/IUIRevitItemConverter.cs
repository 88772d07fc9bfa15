/*
 * Maps a Revit API ribbon item to the underlying Autodesk.Windows RibbonItem in two
 * interchangeable ways: one calls the item's non-public getRibbonItem method through reflection,
 * the other walks every tab and panel of the live ribbon and returns the first item whose
 * AutomationName equals the item's Name, or null when none matches.
 */
using Autodesk.Windows;

namespace Busbar_2025.Commands.App.UI;

internal interface IUIRevitItemConverter
{
    public RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item);
}
internal class InternalMethodUIRevitItemConverter : IUIRevitItemConverter
{
    public RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
    {
        var typ = item.GetType();
        System.Reflection.MethodInfo methodInfo = typ.GetMethod("getRibbonItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var ribbonItem = methodInfo.Invoke(item, null);

        // as yields null when the reflected call returns something that is not an Autodesk.Windows
        // RibbonItem.
        return ribbonItem as RibbonItem;
    }
}

internal class SearchItemUIRevitItemConverter : IUIRevitItemConverter
{
    public RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
    {
        var rc = UIFramework.RevitRibbonControl.RibbonControl;

        foreach (var ribbonTab in rc.Tabs)
        {
            foreach (var ribbonPanel in ribbonTab.Panels)
            {
                foreach (var ribbonItem in ribbonPanel.Source.Items)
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
