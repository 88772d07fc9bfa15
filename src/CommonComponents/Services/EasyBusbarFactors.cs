/*
 * Scales XYZ values by a public, settable factor of 30.48: ConvertToCentimeters divides by it, and
 * ConvertToMillimeters multiplies by ten times it, 304.8.
 */
using Autodesk.Revit.DB;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using System.Windows.Forms;

namespace Busbar_2025.EasyBusbarEntegration.Services
{
    public class EasyBusbarFactors
    {

        public static double CoordinateFactor = 30.48;

        public static XYZ ConvertToCentimeters(XYZ input)
        {
            return input.Divide(CoordinateFactor);
        }

        public static XYZ ConvertToMillimeters(XYZ input)
        {
            return input.Multiply(CoordinateFactor * 10);
        }
    }
}
