using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Windows;

namespace Busbar_2025.Commands.App.UI
{
    public class HeatCalculator
    {
        /// <summary>
        /// All inputs are doubles, so a zero thermalCapacity or coolingRate gives Infinity or NaN
        /// rather than an exception.
        /// </summary>
        public static double CalculateHeat(double current, double resistance, double time, double thermalCapacity, double coolingRate)
        {
            // Joule kanunu: P = I^2 * R (Isı gücü)
            double powerDissipated = current * current * resistance;

            // Zaman içinde harcanan enerji (Q = P * t)
            double energy = powerDissipated * time;

            // Soğutma (cooling) etkisi: Malzeme ne kadar hızlı soğuyabiliyorsa, T artışı o kadar düşük olabilir
            // Soğutma etkisini termal kapasite ve soğutma oranı ile ilişkilendiriyoruz
            double cooling = energy / (thermalCapacity * coolingRate);

            // Example: current 10, resistance 0.01 and time 60 give energy 60. With
            // thermalCapacity 2 and coolingRate 3, cooling is 10 and the result is 50.
            double deltaTemperature = energy - cooling;

            return deltaTemperature;
        }
    }
}
