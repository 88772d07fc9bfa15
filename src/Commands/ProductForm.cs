/*
 * Holds one shared duct reference, which stays null until a caller assigns it.
 */
using Autodesk.Revit.DB.Mechanical;

namespace Busbar_2025.Commands
{
    internal class ReferanceDuct
    {
        public ReferanceDuct() { }
        public static Duct refDuct = null;
    }
}
