using Autodesk.Revit.DB.Mechanical;

namespace Busbar_2019_2020_2021.Commands
{
    internal class ReferanceDuct
    {
        public ReferanceDuct() { }
        public static Duct refDuct = null;
    }
}
