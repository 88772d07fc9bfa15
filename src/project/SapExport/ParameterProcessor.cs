/*
 * Turns a Revit element's parameters into a list of SAP characteristic name/value pairs.
 * ExtractCharacteristics first gathers per-element facts: the G_Mark text, whether it names a
 * special module, the electric current direction and the window counts. It then adds fire barrier
 * entries, then the special-module AO/AC entries, and finally every other mapped parameter. The
 * last pass skips the parameters the earlier passes handled, so those are not added twice. Values
 * are formatted by GetParameterValueForSap, which scales double values by the constructor's unit
 * factor and rewrites D_RotationAngle in degrees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Busbar_2025.SapExport.Models;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// Element parametrelerini SAP formatına çeviren sınıf
    /// </summary>
    public class ParameterProcessor
    {
        /// <summary>
        /// Gives the SAP name for a Revit parameter name; a parameter without a SAP name is dropped
        /// in the normal pass.
        /// </summary>
        private readonly SimplifiedSapRevitMapping _mapping;
        /// <summary>
        /// Multiplier applied to every Double parameter before rounding to an integer, except
        /// D_RotationAngle, which is converted from radians instead.
        /// </summary>
        private readonly double _unitFactor;

        /// <summary>
        /// Constructor - mapping ve unit conversion için
        /// </summary>
        /// <param name="mapping">Parameter mapping service'i</param>
        /// <param name="unitFactor">Unit conversion factor</param>
        public ParameterProcessor(SimplifiedSapRevitMapping mapping, double unitFactor)
        {
            // A null mapping throws. unitFactor is not checked, so a factor of 0 turns every
            // Double value into "0".
            _mapping = mapping ?? throw new ArgumentNullException(nameof(mapping));
            _unitFactor = unitFactor;
        }

        /// <summary>
        /// Element'ten tüm karakteristikleri çıkarır
        /// </summary>
        /// <param name="element">Revit element'i</param>
        /// <returns>Karakteristik değerleri</returns>
        public List<CharacteristicValue> ExtractCharacteristics(Element element)
        {
            // GatherElementInfo must run before the special-module and normal passes because both
            // read its IsSpecialModule and WindowInfo. Entries end up in pass order: fire barrier,
            // special module, then mapped parameters in element.Parameters order.
            var characteristics = new List<CharacteristicValue>();

            // Element bilgilerini topla
            var elementInfo = GatherElementInfo(element);
            
            // Özel parametre işlemleri
            ProcessFireBarrierParameters(element, characteristics);
            ProcessSpecialModuleParameters(element, characteristics, elementInfo);
            
            // Normal parametre işlemleri
            ProcessNormalParameters(element, characteristics, elementInfo);

            return characteristics;
        }

        /// <summary>
        /// Element'ten gerekli bilgileri toplar
        /// </summary>
        private ElementInfo GatherElementInfo(Element element)
        {
            var info = new ElementInfo();
            
            // G_Mark parametresini al
            info.GMarkValue = GetParameterValue(element, "G_Mark");
            // Special when G_Mark contains any configured module name as a case-sensitive
            // substring; a missing G_Mark gives null and is never special.
            info.IsSpecialModule = !string.IsNullOrEmpty(info.GMarkValue) && 
                                  AppConfiguration.SpecialModuleNames.Any(moduleName => 
                                      info.GMarkValue.Contains(moduleName));

            // Electric current direction (sadece special modüller için)
            if (info.IsSpecialModule)
            {
                // Read only for special modules. Otherwise ElectricCurrentDirection stays 0, which
                // behaves exactly like an explicit 0 when the AO/AC names are chosen below.
                var electricCurrentParam = element.LookupParameter("Electric current direction");
                if (electricCurrentParam != null && electricCurrentParam.HasValue)
                {
                    info.ElectricCurrentDirection = electricCurrentParam.AsInteger();
                }
            }

            // Window parametrelerini topla
            info.WindowInfo = GetWindowParameterInfo(element);

            return info;
        }

        /// <summary>
        /// Fire barrier parametrelerini işler
        /// </summary>
        private void ProcessFireBarrierParameters(Element element, List<CharacteristicValue> characteristics)
        {
            // Any stored value counts as a barrier being present: 1 gives direction "AY" and every
            // other integer gives "YUVARLAK". No value means no barrier entries at all.
            var fireBarrierParam = element.LookupParameter("Fire Barrier Side Cresent");
            if (fireBarrierParam != null && fireBarrierParam.HasValue)
            {
                bool isCrescent = fireBarrierParam.AsInteger() == 1;
                
                // Bariyer varsa VAR olarak kaydet
                characteristics.Add(new CharacteristicValue
                {
                    Name = "YANGIN_BARIYER",
                    Value = "VAR"
                });
                
                // Bariyer yön bilgisi
                characteristics.Add(new CharacteristicValue
                {
                    Name = "YANGIN_BAR_YON",
                    Value = isCrescent ? "AY" : "YUVARLAK"
                });
            }
        }

        /// <summary>
        /// Özel modül parametrelerini işler (AO custom, AC custom)
        /// </summary>
        private void ProcessSpecialModuleParameters(Element element, List<CharacteristicValue> characteristics, ElementInfo elementInfo)
        {
            // Non-special elements leave AO/AC custom to the normal pass, where they go through
            // the mapping like any other parameter.
            if (!elementInfo.IsSpecialModule) return;

            // AO custom parametresi
            var aoParam = element.LookupParameter("AO custom");
            if (aoParam != null && aoParam.HasValue && 
                ShouldIncludeParameter(element, "AO custom", elementInfo.WindowInfo))
            {
                // An empty formatted value, for example from a failed read, adds no entry.
                string aoValue = GetParameterValueForSap(aoParam);
                if (!string.IsNullOrEmpty(aoValue))
                {
                    // The current direction picks the SAP names: with direction 0, AO becomes
                    // "YUVARLAK" and AC "BAYRAK_OLCUSU"; with any other direction, for example 1,
                    // AO becomes "BAYRAK_OLCUSU" and AC "AY".
                    string aoSapName = elementInfo.ElectricCurrentDirection == 0 ? "YUVARLAK" : "BAYRAK_OLCUSU";
                    characteristics.Add(new CharacteristicValue
                    {
                        Name = aoSapName,
                        Value = aoValue
                    });
                }
            }

            // AC custom parametresi
            var acParam = element.LookupParameter("AC custom");
            if (acParam != null && acParam.HasValue && 
                ShouldIncludeParameter(element, "AC custom", elementInfo.WindowInfo))
            {
                string acValue = GetParameterValueForSap(acParam);
                if (!string.IsNullOrEmpty(acValue))
                {
                    // Paired with the AO choice above, so for one element AO and AC never receive
                    // the same SAP name.
                    string acSapName = elementInfo.ElectricCurrentDirection == 0 ? "BAYRAK_OLCUSU" : "AY";
                    characteristics.Add(new CharacteristicValue
                    {
                        Name = acSapName,
                        Value = acValue
                    });
                }
            }
        }

        /// <summary>
        /// Normal parametreleri işler
        /// </summary>
        private void ProcessNormalParameters(Element element, List<CharacteristicValue> characteristics, ElementInfo elementInfo)
        {
            // Each parameter that survives the checks adds one entry, so two Revit parameters
            // mapped to the same SAP name both appear.
            foreach (Parameter param in element.Parameters)
            {
                if (!param.HasValue) continue;

                // The checks below exclude the material number, which is carried in its own field,
                // and the fire barrier and special-module AO/AC parameters the earlier passes
                // already produced.
                string revitParamName = param.Definition.Name;
                
                // Skip edilecek parametreler
                if (ShouldSkipParameter(revitParamName)) continue;
                
                // Fire barrier parametresi (zaten işlendi)
                if (revitParamName == "Fire Barrier Side Cresent") continue;
                
                // Özel modüllerdeki AO/AC custom parametrelerini atla (zaten işlendi)
                if (elementInfo.IsSpecialModule && 
                    (revitParamName == "AO custom" || revitParamName == "AC custom"))
                    continue;

                // SAP characteristic'ine map edilip edilmediğini kontrol et
                var sapName = _mapping.GetSapName(revitParamName);
                // Unmapped parameters are dropped here before the edition and window filters and
                // value formatting run.
                if (string.IsNullOrEmpty(sapName)) continue;

                // Pencere filtresi kontrolü
                if (!ShouldIncludeParameter(element, revitParamName, elementInfo.WindowInfo)) continue;

                var value = GetParameterValueForSap(param);
                // Empty values add no entry; these include 90-degree rotation angles and read
                // failures.
                if (string.IsNullOrEmpty(value)) continue;

                characteristics.Add(new CharacteristicValue
                {
                    Name = sapName,
                    Value = value
                });
            }
        }

        /// <summary>
        /// Parametrenin atlanıp atlanmayacağını kontrol eder
        /// </summary>
        private bool ShouldSkipParameter(string parameterName)
        {
            // Material number parametresi (ayrı field'da)
            if (parameterName == AppConfiguration.SapParameters.MaterialNumberParameter) return true;
            
            // Only the configured material number parameter is skipped; every other name goes on
            // to the mapping check.
            return false;
        }

        /// <summary>
        /// Parametrenin SAP'e eklenip eklenmeyeceğini kontrol eder
        /// </summary>
        private bool ShouldIncludeParameter(Element element, string revitParameterName, WindowParameterInfo windowInfo)
        {
            // Special edition parametreleri kontrolü
            if (AppConfiguration.SpecialEditionParameters.ContainsKey(revitParameterName))
            {
                // A special edition parameter is gated by its companion control parameter. It is
                // included only when that control exists, has a value and reads 1 as an integer; a
                // missing control or any other value excludes it.
                var controlParameter = AppConfiguration.SpecialEditionParameters[revitParameterName];
                var controlParam = element.LookupParameter(controlParameter);
                
                if (controlParam != null && controlParam.HasValue)
                {
                    if (controlParam.AsInteger() != 1) return false;
                }
                else return false;
            }

            // Pencere filtresi kontrolü
            if (windowInfo.HasWindowParameters && WindowParameterFilter.IsActualWindowParameter(revitParameterName))
            {
                // Applies only when the element has the front window count parameter and the
                // filter treats the name as a window parameter. The decision uses both counts, and
                // a missing back count is passed as 0.
                if (!WindowParameterFilter.ShouldIncludeWindowParameter(
                    revitParameterName, windowInfo.WindowCount, windowInfo.WindowBackCount))
                {
                    return false;
                }
            }

            // Parameters that pass both gates, or that neither gate concerns, are included.
            return true;
        }

        /// <summary>
        /// Element'ten pencere parametrelerini toplar
        /// </summary>
        private WindowParameterInfo GetWindowParameterInfo(Element element)
        {
            var info = new WindowParameterInfo();
            
            // Both counts default to 0 when their parameter is absent, and only the front count
            // sets HasWindowParameters.
            Parameter windowParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowParameter);
            if (windowParam != null && windowParam.HasValue)
            {
                info.WindowCount = windowParam.AsInteger();
                info.HasWindowParameters = true;
            }
            
            Parameter windowBackParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowBackParameter);
            if (windowBackParam != null && windowBackParam.HasValue)
            {
                info.WindowBackCount = windowBackParam.AsInteger();
                info.HasBackWindowParameter = true;
            }

            return info;
        }
        
        /// <summary>
        /// SAP için parametre değerini uygun formatta alır
        /// </summary>
        private string GetParameterValueForSap(Parameter param)
        {
            // An empty string means nothing is sent; every caller skips empty values.
            if (!param.HasValue) return "";

            try
            {
                // Özel parametre işleme - D_RotationAngle için yuvarlak ve dönüşüm
                if (param.Definition.Name == "D_RotationAngle")
                {
                    // D_RotationAngle is matched by name before the storage switch, so the unit
                    // factor is never applied to it.
                    return ProcessRotationAngle(param);
                }
                
                switch (param.StorageType)
                {
                    case StorageType.Double:
                        double value = param.AsDouble();
                        // Rounds half away from zero: 2.25 with factor 2 gives 4.5, then 5; -2.25
                        // gives -5.
                        int finalValue = (int)Math.Round(value * _unitFactor, MidpointRounding.AwayFromZero);
                        return finalValue.ToString();
                        
                    case StorageType.Integer:
                        return param.AsInteger().ToString();
                        
                    case StorageType.String:
                        return param.AsString() ?? "";
                        
                    case StorageType.ElementId:
                        var elementId = param.AsElementId();
                        // An ElementId value is sent as its integer id.
                        return elementId.IntegerValue.ToString();
                        
                    default:
                        // Other storage types fall back to Revit's display string, with null
                        // turned into empty.
                        return param.AsValueString() ?? "";
                }
            }
            catch (Exception)
            {
                // Any read exception becomes an empty string and thus an omitted characteristic.
                return "";
            }
        }

        /// <summary>
        /// D_RotationAngle parametresini işle - derece dönüşümü ve yuvarlama
        /// </summary>
        private string ProcessRotationAngle(Parameter param)
        {
            try
            {
                // Radyan cinsinden değeri al
                double radianValue = param.AsDouble();

                // Radyanı dereceye çevir (180 / π)
                double degreeValue = radianValue * (180.0 / Math.PI);

                // Eğer tam 90 derece ise, bu parametreyi gönderme (boş dön)
                if (Math.Abs(degreeValue - 90.0) < 0.001)
                {
                    // Anything within 0.001 degrees of 90 returns empty, and callers then send
                    // nothing for this parameter.
                    return ""; // 90 derece özel durumunda göndermiyoruz
                }

                // Eğer derece 90'ın altındaysa, 180'den çıkar
                if (degreeValue < 90.0)
                {
                    // Angles below 90 are mirrored around 90: 30 becomes 150, 0 becomes 180 and
                    // -30 becomes 210. Angles above 90 pass through unchanged, so 120 stays 120.
                    degreeValue = 180.0 - degreeValue;
                }

                // Dereceyi yuvarla
                int roundedAngle = (int)Math.Round(degreeValue, MidpointRounding.AwayFromZero);
                
                // The degree value was rounded half away from zero just above, so 134.5 became
                // 135.
                return roundedAngle.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
        
        /// <summary>
        /// Element'ten parametre değerini string olarak alır
        /// </summary>
        private string GetParameterValue(Element element, string parameterName)
        {
            // Returns null when the parameter is missing or empty. Unlike GetParameterValueForSap
            // it applies no unit scaling and has no try/catch, and double values are formatted in
            // the current culture; it is used here only for G_Mark.
            var param = element.LookupParameter(parameterName);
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
    /// Element bilgilerini tutar
    /// </summary>
    public class ElementInfo
    {
        /// <summary>
        /// Raw G_Mark text, null when the parameter is absent.
        /// </summary>
        public string GMarkValue { get; set; }
        public bool IsSpecialModule { get; set; }
        /// <summary>
        /// Stays 0 unless the element is a special module and the parameter has a value.
        /// </summary>
        public int ElectricCurrentDirection { get; set; }
        /// <summary>
        /// Window counts that ShouldIncludeParameter reads for every candidate parameter of this
        /// element.
        /// </summary>
        public WindowParameterInfo WindowInfo { get; set; }
    }
}
