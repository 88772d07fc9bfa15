/*
 * Scales Revit XYZ points by the shared factor 30.48: one method divides every coordinate by it,
 * and the other multiplies by ten times it, 304.8.
 */
#nullable disable
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;



namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Services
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
