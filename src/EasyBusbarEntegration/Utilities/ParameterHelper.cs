/*
 * Writes a value into a named Revit parameter. It first converts the value to the parameter's
 * storage type, then calls a type-specific setter that divides doubles by the given unit factor.
 * Missing or read-only parameters are skipped silently. Conversion and set failures are logged
 * rather than thrown. Apart from those early skips, each call ends with a document regeneration,
 * so a batch of N writes costs N regenerations.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Busbar_2025.EasyBusbarEntegration.Exceptions;

namespace Busbar_2025.EasyBusbarEntegration.Utilities
{
    public static class ParameterHelper
    {
        public static void SetParameterValue(Element element, string parameterName, object value, double unitFactor)
        {
            Parameter param = element.LookupParameter(parameterName);
            // Returns before the try block, so no regeneration happens for a missing or read-only
            // parameter.
            if (param == null || param.IsReadOnly) return;

            try
            {
                // If conversion fails, the original value comes back (the failure is logged). The
                // switch below may then find an unexpected type and set nothing.
                value = ConvertValueToTargetType(param.StorageType, value);

                // Convert EL_BarCount to an integer
                if (parameterName == ParameterNames.BarCount)
                {
                    // EL_BarCount is forced to an int. On a Double-storage parameter,
                    // SetDoubleParameter then stores that int as it is, without the unit factor.
                    value = ConvertToInteger(value);
                }

                switch (param.StorageType)
                {
                    case StorageType.Integer:
                        SetIntegerParameter(param, value, unitFactor);
                        break;
                    case StorageType.Double:
                        SetDoubleParameter(param, value, unitFactor);
                        break;
                    case StorageType.String:
                        if (value is string strValue)
                        {
                            param.Set(strValue);
                        }

                        break;
                    case StorageType.ElementId:
                        if (value is ElementId idValue)
                        {
                            param.Set(idValue);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ErrorCode.ParameterValueSetFailed, 
                    "Failed to set parameter value", 
                    $"Parameter: {parameterName}, Value: {value}",
                    ex);
            }

            // Runs after a caught exception as well, so the document is regenerated even when
            // nothing was set.
            element.Document.Regenerate();
        }
        
        public static object ConvertValueToTargetType(StorageType storageType, object value)
        {
            try
            {
                switch (storageType)
                {
                    case StorageType.Integer:
                        return ConvertToInteger(value);
                    case StorageType.Double:
                        return ConvertToDouble(value);
                    case StorageType.String:
                        // A null value throws here. The exception is caught and null is returned,
                        // so a String parameter then gets no Set call.
                        return value.ToString();
                    case StorageType.ElementId:
                        return ConvertToElementId(value);
                    default:
                        MessageBox.Show("value: " + value?.ToString()); 
                        return ConvertToDouble(value);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ErrorCode.ParameterValueSetFailed, 
                    "Failed to convert value to target type", 
                    $"Value: {value}, Target type: {storageType}",
                    ex);
                return value;
            }
        }

        public static double ConvertToDouble(object value)
        {
            if (value is double doubleValue)
                return doubleValue;
            // Non-double values are parsed from their string form using the current culture's
            // number format. A null value throws a NullReferenceException here instead.
            if (double.TryParse(value.ToString(), out double result))
                return result;
            throw new InvalidCastException($"Cannot convert {value} to double.");
        }

        public static int ConvertToInteger(object value)
        {
            if (value is int intValue)
                return intValue;
            // The string must be an integer. For example, "3.0" fails int.TryParse and throws
            // InvalidCastException.
            if (int.TryParse(value.ToString(), out int result))
                return result;
            throw new InvalidCastException($"Cannot convert {value} to integer.");
        }

        // Helper method for ElementId conversion
        public static ElementId ConvertToElementId(object value)
        {
            if (value is ElementId idValue)
                return idValue;
            if (int.TryParse(value.ToString(), out int result))
                return new ElementId(result);
            throw new InvalidCastException($"Cannot convert {value} to ElementId.");
        }

        public static void SetDoubleParameter(Parameter parameter, object value, double unitFactor)
        {
            if (value is double doubleValue)
            {
                // Doubles are divided by the unit factor before storing. For example, 1000 with
                // factor 304.8 is stored as about 3.2808. Ints are stored without the factor.
                parameter.Set(doubleValue / unitFactor);
            }
            else if (value is int intValue)
            {
                parameter.Set(intValue);
            }
        }
        
        public static void SetIntegerParameter(Parameter parameter, object value, double unitFactor)
        {
            if (value is int intValue)
            {
                parameter.Set((int)intValue);
            }
            else if (value is double doubleValue)
            {
                // The quotient is truncated toward zero. For example, 500 / 304.8 ≈ 1.64 is stored
                // as 1. Ints are stored directly, without the factor.
                parameter.Set((int)(doubleValue / unitFactor));
            }
        }
    }
}
