/*
 * Pairs a family instance with the saved element record that belongs with it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Busbar_2025.Commands
{
    public class CreatedElementJsonData
    {
        public FamilyInstance FamilyInstance { get; set; }
        public Project_Saver_ElementJsonDatas ElementJsonDatas { get; set; }
    }
}
