/*
 * Holds a plugin button's identifying text and status values alongside the Revit ribbon objects
 * that can represent it, with no logic of its own; is_enabled is stored as text, while
 * currentstatus is a bool.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Windows;

namespace Busbar_2025.Commands
{
    class PlugInButtons
    {
        public string id { get; set; }
        public string Constructer { get; set; }
        public string name { get; set; }
        public string text { get; set; }
        public string is_enabled { get; set; }
        public bool currentstatus { get; set; }
        public PushButton PushButton { get; set; }
        public PulldownButton pulldownButton { get; set; }
        public ComboBox ComboBox { get; set; }
        public TextBox TextBox { get; set; }
        public RibbonSeparator ribbonSeparator { get; set; }
        public IList<Autodesk.Revit.UI.RibbonItem> stackedItems { get; set; }
    }
}
