/*
 * Static state shared by all callers: a family symbol, element ids, push-button data and a
 * clicked-elbow name. ClearAll resets only the symbol and the ids.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands.App.UI
{
    class ElbowElements
    {
        public static FamilySymbol family = null;
        public static readonly List<ElementId> _addedElementIds = new List<ElementId>();
        public static List<PushButtonData> pushButton = new List<PushButtonData>();

        public static string clickedElbow { get; set; } = null;
        public static void ClearAll()
        {
            family = null;
            _addedElementIds.Clear();
        }
        public ElbowElements() { }
    }
}
