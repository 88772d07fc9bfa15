/*
 * Turns the parameters of a Revit element into a list of named characteristic values for an SAP
 * quotation. ExtractCharacteristics first gathers per-element facts: the G_Mark value, whether it
 * names a special module, the electric current direction and the window counts. It then runs three
 * passes in a fixed order: fire barrier, special-module AO/AC parameters, and all remaining
 * parameters mapped to SAP names through the injected mapping. The last pass skips parameters the
 * earlier passes handled. Values are formatted as text, with doubles scaled by the unit factor and
 * rounded and rotation angles converted to degrees; empty values are never added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Holds no per-element state; each ExtractCharacteristics call builds a fresh ElementInfo, so
    /// one instance can process many elements.
    /// </summary>
    public class ParameterProcessor
    {
        private readonly SimplifiedSapRevitMapping _mapping;
        /// <summary>
        /// Multiplier applied to every Double-stored parameter except D_RotationAngle before
        /// rounding to an integer.
        /// </summary>
        private readonly double _unitFactor;

        public ParameterProcessor(SimplifiedSapRevitMapping mapping, double unitFactor)
        {
            _mapping = mapping ?? throw new ArgumentNullException(nameof(mapping));
            _unitFactor = unitFactor;
        }

        public List<CharacteristicValue> ExtractCharacteristics(Element element)
        {
            var characteristics = new List<CharacteristicValue>();
            // ElementInfo is computed first because both the special-module pass and the normal
            // pass depend on it.
            var elementInfo = GatherElementInfo(element);

            // This order fixes the output order: fire barrier entries first, then AO/AC, then the
            // rest in the element's parameter order.
            ProcessFireBarrierParameters(element, characteristics);
            ProcessSpecialModuleParameters(element, characteristics, elementInfo);
            ProcessNormalParameters(element, characteristics, elementInfo);

            return characteristics;
        }

        private ElementInfo GatherElementInfo(Element element)
        {
            var info = new ElementInfo();
            
            info.GMarkValue = GetParameterValue(element, "G_Mark");
            // Detection is a substring match of G_Mark against each configured name, so a G_Mark
            // that merely contains a name also counts. A missing G_Mark is never special.
            info.IsSpecialModule = !string.IsNullOrEmpty(info.GMarkValue) && 
                                  AppConfiguration.SpecialModuleNames.Any(moduleName => info.GMarkValue.Contains(moduleName));

            if (info.IsSpecialModule)
            {
                // The direction is read only for special modules. If the parameter is absent it
                // stays 0, which selects the first naming in ProcessSpecialModuleParameters.
                Parameter currentDirectionParam = element.LookupParameter("Electric current direction");
                if (currentDirectionParam != null && currentDirectionParam.HasValue)
                {
                    info.ElectricCurrentDirection = currentDirectionParam.AsInteger();
                }
            }

            info.WindowInfo = GetWindowParameterInfo(element);
            return info;
        }

        private void ProcessFireBarrierParameters(Element element, List<CharacteristicValue> characteristics)
        {
            // The parameter's presence alone adds YANGIN_BARIYER = VAR. Its integer value only
            // picks the side: 1 gives AY and any other value gives YUVARLAK. This pass does not go
            // through ShouldIncludeParameter.
            var fireBarrierSideParam = element.LookupParameter("Fire Barrier Side Cresent");
            if (fireBarrierSideParam != null && fireBarrierSideParam.HasValue)
            {
                bool isSideCrescent = fireBarrierSideParam.AsInteger() == 1;
                
                characteristics.Add(new CharacteristicValue 
                { 
                    Name = "YANGIN_BARIYER", 
                    Value = "VAR" 
                });
                
                characteristics.Add(new CharacteristicValue 
                { 
                    Name = "YANGIN_BAR_YON", 
                    Value = isSideCrescent ? "AY" : "YUVARLAK" 
                });
            }
        }

        private void ProcessSpecialModuleParameters(Element element, List<CharacteristicValue> characteristics, ElementInfo elementInfo)
        {
            if (!elementInfo.IsSpecialModule) return;

            Parameter aoCustomParam = element.LookupParameter("AO custom");
            // Special-edition and window rules apply here too, so an AO value can be dropped when
            // its master switch is off.
            if (aoCustomParam != null && aoCustomParam.HasValue && ShouldIncludeParameter(element, "AO custom", elementInfo.WindowInfo))
            {
                string aoValue = GetParameterValueForSap(aoCustomParam);
                if (!string.IsNullOrEmpty(aoValue))
                {
                    // The direction swaps the names. With direction 0, AO becomes YUVARLAK and AC
                    // becomes BAYRAK_OLCUSU; with any other value, AO becomes BAYRAK_OLCUSU and AC
                    // becomes AY.
                    string characteristicName = elementInfo.ElectricCurrentDirection == 0 ? "YUVARLAK" : "BAYRAK_OLCUSU";
                    characteristics.Add(new CharacteristicValue { Name = characteristicName, Value = aoValue });
                }
            }

            Parameter acCustomParam = element.LookupParameter("AC custom");
            if (acCustomParam != null && acCustomParam.HasValue && ShouldIncludeParameter(element, "AC custom", elementInfo.WindowInfo))
            {
                string acValue = GetParameterValueForSap(acCustomParam);
                if (!string.IsNullOrEmpty(acValue))
                {
                    string characteristicName = elementInfo.ElectricCurrentDirection == 0 ? "BAYRAK_OLCUSU" : "AY";
                    characteristics.Add(new CharacteristicValue { Name = characteristicName, Value = acValue });
                }
            }
        }

        private void ProcessNormalParameters(Element element, List<CharacteristicValue> characteristics, ElementInfo elementInfo)
        {
            foreach (Parameter param in element.Parameters)
            {
                if (!param.HasValue) continue;

                string revitParameterName = param.Definition.Name;
                
                if (ShouldSkipParameter(revitParameterName)) continue;
                // These names were already handled by the earlier passes, and skipping them
                // prevents duplicate entries. For elements that are not special modules, AO custom
                // and AC custom still go through the normal mapping.
                if (revitParameterName == "Fire Barrier Side Cresent") continue;
                if (elementInfo.IsSpecialModule && (revitParameterName == "AO custom" || revitParameterName == "AC custom")) continue;

                // Parameters without a SAP name in the mapping are ignored, so the mapping decides
                // which parameters can be sent.
                string sapName = _mapping.GetSapName(revitParameterName);
                if (string.IsNullOrEmpty(sapName)) continue;

                if (!ShouldIncludeParameter(element, revitParameterName, elementInfo.WindowInfo)) continue;

                string value = GetParameterValueForSap(param);
                if (!string.IsNullOrEmpty(value))
                {
                    characteristics.Add(new CharacteristicValue { Name = sapName, Value = value });
                }
            }
        }

        private bool ShouldSkipParameter(string parameterName)
        {
            // The configured material number parameter is never emitted as a characteristic.
            if (parameterName == AppConfiguration.SapParameters.MaterialNumberParameter) return true;
            return false;
        }

        private bool ShouldIncludeParameter(Element element, string revitParameterName, WindowParameterInfo windowInfo)
        {
            // A special-edition parameter is kept only when its configured master parameter
            // exists, has a value and equals 1; a missing master excludes it.
            if (AppConfiguration.SpecialEditionParameters.ContainsKey(revitParameterName))
            {
                string masterParameter = AppConfiguration.SpecialEditionParameters[revitParameterName];
                Parameter masterParam = element.LookupParameter(masterParameter);
                if (masterParam != null && masterParam.HasValue)
                {
                    bool shouldInclude = masterParam.AsInteger() == 1;
                    if (!shouldInclude) return false;
                }
                else return false;
            }

            // Window filtering applies only when the element has the number-of-windows parameter.
            // The back-window count stays 0 when its parameter is absent, and
            // HasBackWindowParameter is not consulted here.
            if (windowInfo.HasWindowParameters && WindowParameterFilter.IsActualWindowParameter(revitParameterName))
            {
                if (!WindowParameterFilter.ShouldIncludeWindowParameter(revitParameterName, windowInfo.WindowCount, windowInfo.WindowBackCount))
                {
                    return false;
                }
            }

            return true;
        }

        private WindowParameterInfo GetWindowParameterInfo(Element element)
        {
            var info = new WindowParameterInfo();

            Parameter windowCountParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowParameter);
            if (windowCountParam != null && windowCountParam.HasValue)
            {
                info.WindowCount = windowCountParam.AsInteger();
                info.HasWindowParameters = true;
            }

            Parameter windowBackCountParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowBackParameter);
            if (windowBackCountParam != null && windowBackCountParam.HasValue)
            {
                info.WindowBackCount = windowBackCountParam.AsInteger();
                info.HasBackWindowParameter = true;
            }

            return info;
        }

        private string GetParameterValueForSap(Parameter param)
        {
            if (!param.HasValue) return "";

            try
            {
                // The rotation angle is checked by name before the storage type, so the unit
                // factor applied to other doubles does not touch it.
                if (param.Definition.Name == "D_RotationAngle")
                {
                    return ProcessRotationAngle(param);
                }

                switch (param.StorageType)
                {
                    case StorageType.Double:
                        // Example: 0.5 with a factor of 304.8 gives 152.4 and is sent as 152. A
                        // scaled value of exactly 12.5 becomes 13, since halves round away from
                        // zero.
                        double revitValue = param.AsDouble();
                        double mmValue = revitValue * _unitFactor;
                        int roundedValue = (int)Math.Round(mmValue, MidpointRounding.AwayFromZero);
                        return roundedValue.ToString();
                        
                    case StorageType.Integer:
                        return param.AsInteger().ToString();
                        
                    case StorageType.String:
                        return param.AsString() ?? "";
                        
                    case StorageType.ElementId:
                        ElementId elementId = param.AsElementId();
                        // Element references are sent as their integer id.
                        return elementId.IntegerValue.ToString();
                        
                    default:
                        return param.AsValueString() ?? "";
                }
            }
            catch (Exception ex)
            {
                // Failures are logged to debug output and turned into an empty string, which
                // callers treat as "do not add".
                System.Diagnostics.Debug.WriteLine($"Parametre değeri alınamadı: {param.Definition.Name}, Hata: {ex.Message}");
                return "";
            }
        }

        private string ProcessRotationAngle(Parameter param)
        {
            try
            {
                // Revit stores angles in radians, so the value is converted to degrees first.
                double angleRadians = param.AsDouble();
                double angleDegrees = angleRadians * (180.0 / Math.PI);

                // An angle within 0.001 degrees of 90 returns an empty string, so no
                // characteristic is emitted for it.
                if (Math.Abs(angleDegrees - 90) < 0.001)
                {
                    return "";
                }

                // Angles below 90 are mirrored around 90, so 30 degrees becomes 150, while 120
                // stays 120. The result is then rounded with halves away from zero.
                if (angleDegrees < 90)
                {
                    angleDegrees = 180 - angleDegrees;
                }

                int roundedValue = (int)Math.Round(angleDegrees, MidpointRounding.AwayFromZero);
                return roundedValue.ToString();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Rotation angle işleme hatası: {ex.Message}");
                return "";
            }
        }

        /// <summary>
        /// Used only for G_Mark. It returns null when the parameter is missing or has no value, and
        /// returns doubles unscaled.
        /// </summary>
        private string GetParameterValue(Element element, string parameterName)
        {
            Parameter param = element.LookupParameter(parameterName);
            if (param != null && param.HasValue)
            {
                switch (param.StorageType)
                {
                    case StorageType.String:
                        return param.AsString();
                    case StorageType.Integer:
                        return param.AsInteger().ToString();
                    case StorageType.Double:
                        return param.AsDouble().ToString();
                    default:
                        return param.AsValueString();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Per-element facts gathered once by GatherElementInfo and shared by the special-module and
    /// normal passes.
    /// </summary>
    public class ElementInfo
    {
        public string GMarkValue { get; set; }
        public bool IsSpecialModule { get; set; }
        /// <summary>
        /// Stays 0 when the direction parameter is missing or the element is not a special module.
        /// </summary>
        public int ElectricCurrentDirection { get; set; }
        public WindowParameterInfo WindowInfo { get; set; }
    }
}
