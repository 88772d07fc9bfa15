/*
 * Converts a Revit API ribbon item into its Autodesk.Windows counterpart by invoking the item's
 * non-public getRibbonItem method through reflection; a result of any other type becomes null.
 */
using Autodesk.Windows;
using Autodesk.Revit.UI;
using System.Reflection;

namespace Busbar_2025.Commands.App.UI
{
    class InternalMethodUIRevitItemConverter : IUIRevitItemConverter
    {
        public RibbonItem GetRibbonItem(Autodesk.Revit.UI.RibbonItem item)
        {
            return item.GetType().GetMethod(
              "getRibbonItem",
              BindingFlags.Instance | BindingFlags.NonPublic).Invoke(
                item, null) as Autodesk.Windows.RibbonItem;
        }
    }
}
