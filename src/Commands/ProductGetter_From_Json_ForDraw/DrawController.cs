/*
 * Holds a process-wide drawing id in a static property; the class has no other state or behaviour.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Transform = Autodesk.Revit.DB.Transform;

namespace Busbar_2019_2020_2021.Commands
{
    class DrawController
    {
        public static uint drawId { get; set; }
        public DrawController()
        {
        }
    }
}
