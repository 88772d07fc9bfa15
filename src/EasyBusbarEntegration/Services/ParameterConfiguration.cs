/*
 * Writes values into named parameters of Revit elements. SetParameterValue finds a parameter by
 * name, converts the value according to the parameter's storage type, sets it and regenerates the
 * document, swallowing any error. Each Set…Custom method asks ParameterNames for a parameter name
 * built from the row's MODUL_KODU, plus ANA_URUN_GRUBU except in the axis method. It writes the
 * value as a double, then writes 1 to a fixed flag parameter. Both writes need an open Revit
 * transaction, because failures are swallowed rather than reported.
 */
#nullable disable
using Autodesk.Revit.DB;
using Busbar_2025.Commands;
using System;

namespace Busbar_2025.EasyBusbarEntegration.Services
{
    /// <summary>
    /// Parameter configuration and setting for Revit elements
    /// </summary>
    public class ParameterConfiguration
    {
        /// <summary>
        /// Helper method to set parameter value with proper unit conversion
        /// </summary>
        public static void SetParameterValue(Element element, string parameterName, object value, double unitFactor)
        {
            // LookupParameter returns the first parameter with that name. A missing or read-only
            // parameter is skipped silently, with no regeneration.
            Parameter parameter = element.LookupParameter(parameterName);
            if (parameter == null || parameter.IsReadOnly)
                return;

            try
            {
                // A value whose type matches no branch for the storage type, such as a long or a
                // string for a Double parameter, is ignored without error.
                switch (parameter.StorageType)
                {
                    case StorageType.Integer:
                        // An Integer parameter takes an int unchanged. A double is divided by
                        // unitFactor and cast, which truncates toward zero: 7.9 with factor 1
                        // gives 7, and 10.0 with factor 3 gives 3.
                        if (value is int intValue)
                            parameter.Set(intValue);
                        else if (value is double doubleValue)
                            parameter.Set((int)(doubleValue / unitFactor));
                        break;

                    case StorageType.Double:
                        // A Double parameter takes a double divided by unitFactor, but an int is
                        // stored with no division, so the flag value 1 stays 1.0 whatever the
                        // factor.
                        if (value is double doubleValue2)
                            parameter.Set(doubleValue2 / unitFactor);
                        else if (value is int intValue2)
                            parameter.Set(intValue2);
                        break;

                    case StorageType.String:
                        if (value is string stringValue)
                            parameter.Set(stringValue);
                        break;

                    case StorageType.ElementId:
                        if (value is int elementIdValue)
                            parameter.Set(new ElementId(elementIdValue));
                        break;
                }

                // Runs after every call that reaches the try, even when nothing was set, so each
                // Set…Custom method regenerates twice.
                element.Document.Regenerate();
            }
            catch (Exception)
            {
                // Silently handle parameter setting errors
            }
        }

        /// <summary>
        /// Set start custom parameter
        /// </summary>
        public void SetStartCustom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string startCustomParameterName = ParameterNames.GetStartCustomParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, startCustomParameterName, Convert.ToDouble(value), unitFactor);
            // The flag is written after the value, even when the value's parameter was not found.
            // An Integer flag gets 1 and a Double flag gets 1.0.
            SetParameterValue(element, "Start Special Edition", 1, unitFactor);
        }

        /// <summary>
        /// Set L1-N custom parameter
        /// </summary>
        public void SetL1NCustom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string l1NCustomParameterName = ParameterNames.GetL1NCustomParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, l1NCustomParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Special Edition L1-N", 1, unitFactor);
        }

        /// <summary>
        /// Set L2-L1 custom parameter
        /// </summary>
        public void SetL2L1Custom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string l2L1CustomParameterName = ParameterNames.GetL2L1CustomParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, l2L1CustomParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Special Edition L2-L1", 1, unitFactor);
        }

        /// <summary>
        /// Set L3-L2 custom parameter
        /// </summary>
        public void SetL3L2Custom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string l3L2CustomParameterName = ParameterNames.GetL3L2CustomParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, l3L2CustomParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Special Edition L3-L2", 1, unitFactor);
        }

        /// <summary>
        /// Set PE-L3 custom parameter
        /// </summary>
        public void SetPEL3Custom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string peL3CustomParameterName = ParameterNames.GetPEL3CustomParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, peL3CustomParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Special Edition PE-L3", 1, unitFactor);
        }

        /// <summary>
        /// Set finish custom parameter
        /// </summary>
        public void SetFinishCustom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string finishCustomParameterName = ParameterNames.GetFinishCustomParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, finishCustomParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Finish Special Edition", 1, unitFactor);
        }

        /// <summary>
        /// Set leg length custom parameter
        /// </summary>
        public void SetLegLengthCustom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string legLengthParameterName = ParameterNames.GetLegLengthParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, legLengthParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Special Edition Leg Length", 1, unitFactor);
        }

        /// <summary>
        /// Set throat length custom parameter
        /// </summary>
        public void SetThroatLengthCustom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            string throatLengthParameterName = ParameterNames.GetThroatLengthParameter(rootItem.MODUL_KODU, rootItem.ANA_URUN_GRUBU);
            SetParameterValue(element, throatLengthParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Special Edition Throat Length", 1, unitFactor);
        }

        /// <summary>
        /// Set axis dimension custom parameter
        /// </summary>
        public void SetAxisDimensionCustom(Element element, ElementJsonDatas rootItem, object value, double unitFactor)
        {
            // Only MODUL_KODU selects this parameter name; ANA_URUN_GRUBU is not passed.
            string axisDimensionParameterName = ParameterNames.GetAxisDimensionParameter(rootItem.MODUL_KODU);
            SetParameterValue(element, axisDimensionParameterName, Convert.ToDouble(value), unitFactor);
            SetParameterValue(element, "Special Edition Axis Dimension", 1, unitFactor);
        }
    }
}
