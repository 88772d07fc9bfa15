/*
 * Pairs a placed family instance with the data record saved for it, so both can be carried and
 * looked up together.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HWND = System.IntPtr;
using System;
using System.Windows.Forms;
using Transform = Autodesk.Revit.DB.Transform;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Save Drawed Elements
    /// </summary>
    
    public class CreatedElementJsonData
    {
        public FamilyInstance FamilyInstance { get; set; }
        public Project_Saver_ElementJsonDatas ElementJsonDatas { get; set; }
    }
}
