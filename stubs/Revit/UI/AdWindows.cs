// Part of the Revit stand-in: Autodesk.Windows (AdWindows), Autodesk.Internal.Windows and UIFramework, as plain classes mirroring the Revit ribbon.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Internal.Windows
{
    public enum RibbonPanelAnimationMode { None, Glide, Fade }
}

namespace Autodesk.Windows
{
    public class RibbonItemCollection : ObservableCollection<RibbonItem> { }
    public class RibbonPanelCollection : ObservableCollection<RibbonPanel> { }
    public class RibbonTabCollection : ObservableCollection<RibbonTab> { }

    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string AutomationName { get; set; }
        public string Description { get; set; }
        public object ToolTip { get; set; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
        public object Tag { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool ShowText { get; set; } = true;
        public bool ShowImage { get; set; } = true;

        /// <summary>Not Revit API: the Autodesk.Revit.UI item this item shows (null for items not made through the Revit UI API).</summary>
        public Autodesk.Revit.UI.RibbonItem RevitItem { get; internal set; }

        public override string ToString() => Text ?? Id ?? base.ToString();
    }

    public class RibbonSeparator : RibbonItem { }

    public class RibbonButton : RibbonItem { }

    public class RibbonListButton : RibbonButton
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonSplitButton : RibbonListButton
    {
        public bool IsSplit { get; set; } = true;
        public RibbonItem Current { get; set; }
    }

    public class RibbonCombo : RibbonListButton
    {
        public object Current { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; } = new RibbonPanelSource();
        public object CustomPanelBackground { get; set; }
        public object CustomPanelTitleBarBackground { get; set; }
        public bool CanToggleOrientation { get; set; }
        public Autodesk.Internal.Windows.RibbonPanelAnimationMode AnimationMode { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public RibbonTab Tab { get; internal set; }

        public override string ToString() => Source?.Title ?? base.ToString();
    }

    public class RibbonTab
    {
        public RibbonTab() { }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public RibbonPanelCollection Panels { get; } = new RibbonPanelCollection();

        // The Autodesk.Revit.UI panels created on this tab (UIControlledApplication.GetRibbonPanels reads them).
        internal readonly List<Autodesk.Revit.UI.RibbonPanel> RevitPanels = new List<Autodesk.Revit.UI.RibbonPanel>();

        public override string ToString() => Title ?? Id ?? base.ToString();
    }

    public class RibbonControl
    {
        public RibbonTabCollection Tabs { get; } = new RibbonTabCollection();

        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);
    }

    public class UIElementActivatedEventArgs : EventArgs
    {
        public UIElementActivatedEventArgs(object uiElement, RibbonItem item, RibbonPanel panel)
        {
            UiElement = uiElement;
            Item = item;
            Panel = panel;
        }
        public object UiElement { get; }
        public RibbonItem Item { get; }
        public RibbonPanel Panel { get; }
    }

    public static class ComponentManager
    {
        private static UIFramework.RevitRibbonControl ribbon = new UIFramework.RevitRibbonControl();

        public static RibbonControl Ribbon => ribbon;

        public static event EventHandler<UIElementActivatedEventArgs> UIElementActivated;

        /// <summary>Not Revit API: raises UIElementActivated for an item, as Revit does when the user clicks it.</summary>
        public static void RaiseUIElementActivated(RibbonItem item)
        {
            UIElementActivated?.Invoke(null, new UIElementActivatedEventArgs(null, item, FindPanel(item)));
        }

        /// <summary>Not Revit API: every item of the ribbon, the items of split/pulldown buttons included.</summary>
        public static IEnumerable<RibbonItem> AllItems()
        {
            foreach (RibbonTab tab in ribbon.Tabs)
                foreach (RibbonPanel panel in tab.Panels)
                    foreach (RibbonItem item in Flatten(panel.Source.Items))
                        yield return item;
        }

        /// <summary>Not Revit API: empties the ribbon and drops the UIElementActivated handlers (a fresh Revit session).</summary>
        public static void Reset()
        {
            ribbon = new UIFramework.RevitRibbonControl();
            UIElementActivated = null;
        }

        internal static RibbonPanel FindPanel(RibbonItem item)
        {
            foreach (RibbonTab tab in ribbon.Tabs)
                foreach (RibbonPanel panel in tab.Panels)
                    if (Flatten(panel.Source.Items).Contains(item))
                        return panel;
            return null;
        }

        private static IEnumerable<RibbonItem> Flatten(IEnumerable<RibbonItem> items)
        {
            foreach (RibbonItem item in items)
            {
                yield return item;
                if (item is RibbonListButton list)
                    foreach (RibbonItem sub in Flatten(list.Items))
                        yield return sub;
            }
        }
    }
}

namespace UIFramework
{
    public class RevitRibbonControl : Autodesk.Windows.RibbonControl
    {
        public static RevitRibbonControl RibbonControl => (RevitRibbonControl)Autodesk.Windows.ComponentManager.Ribbon;
    }
}
