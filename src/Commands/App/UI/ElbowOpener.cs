/*
 * Static state shared by elbow-related code: a family symbol, ids of added elements, push button
 * data and the name of the clicked elbow.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Licence;
using Busbar_2019_2020_2021.Utils;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB.Electrical;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    class ElbowElements
    {
        public static FamilySymbol family = null;
        public static readonly List<ElementId> _addedElementIds = new List<ElementId>();

        public static List<PushButtonData> pushButton = new List<PushButtonData>();

        public static string clickedElbow { get; set; }

        /// <summary>
        /// Resets only family and _addedElementIds; pushButton and clickedElbow keep their values.
        /// The readonly list is emptied in place because the field cannot be reassigned.
        /// </summary>
        public static void ClearAll()
        {
            family = null;
            _addedElementIds.Clear();
        }

    }

}
