/*
 * Carries one candidate connector pair for single-connect mode: both connectors, their list
 * indices and the distance between their origins.
 */
using Autodesk.Revit.DB;

namespace Busbar_2025.Commands.App.UI
{
    public class CoonectElementValues
    {
        public Connector connector1 { get; set; }
        public Connector connector2 { get; set; }
        public int con1_index { get; set; }
        public int con2_index { get; set; }
        public double Bound_Lenght { get; set; }
    }

}
