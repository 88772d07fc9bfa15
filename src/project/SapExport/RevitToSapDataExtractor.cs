/*
 * Coordinates turning a set of Revit elements into SAP quotation items. ExtractQuotationItemsAsync
 * reads each element's material number and sends all collected codes to the material validation
 * service in one call. It then builds one QuotationItem per element whose code came back
 * validated, handing characteristics to ParameterProcessor and quantity adjustment to the
 * validation service. Every element also gets a ProcessedElementInfo record of success or skip
 * reason, and failures are reported through the result object rather than thrown. The instance
 * creates and owns its validation service and releases it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Busbar_2025.SapExport.Models;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// Ana coordinator sınıfı - parameter processing ve SAP mapping ayrı sınıflarda
    /// </summary>
    public class RevitToSapDataExtractor : IDisposable
    {
        // PARAMETRE MAPPING - SimplifiedSapRevitMapping'den alınıyor
        private readonly SimplifiedSapRevitMapping _mapping;
        
        // VALIDATION SERVICE için
        private readonly MaterialValidationService _materialValidation;
        
        // PARAMETER PROCESSING için
        private readonly ParameterProcessor _parameterProcessor;
        
        // DISPOSAL için
        private bool _disposed = false;
        
        /// <summary>
        /// Constructor - mapping service, validation service ve parameter processor injection
        /// </summary>
        public RevitToSapDataExtractor()
        {
            // One mapping instance is shared with the parameter processor. All settings come from
            // AppConfiguration, so every extractor uses the same validation URL and unit factor.
            _mapping = new SimplifiedSapRevitMapping();
            _materialValidation = new MaterialValidationService(AppConfiguration.ValidationApiUrl);
            // Double parameters in characteristics are scaled by AppConfiguration.FeetToMmFactor
            // and rounded to integers.
            _parameterProcessor = new ParameterProcessor(_mapping, AppConfiguration.FeetToMmFactor);
        }
        
        /// <summary>
        /// Validation API URL'ini getirir (diğer sınıflarda kullanılması için)
        /// </summary>
        public string GetValidationApiUrl()
        {
            // Returns the configured value straight from AppConfiguration.
            return AppConfiguration.ValidationApiUrl;
        }

        /// <summary>
        /// Ana extraction metodu - MaterialNumber ile quantity çıkar
        /// </summary>
        /// <param name="elements">Element collection</param>
        /// <param name="unitFactor">Unit conversion factor</param>
        /// <returns>Extraction result</returns>
        public async Task<QuotationExtractionResult> ExtractQuotationItemsAsync(
            IEnumerable<Element> elements, 
            double unitFactor = 0)
        {
            var result = new QuotationExtractionResult();
            
            try
            {
                // Materializes the sequence once so the two passes below enumerate the same
                // elements.
                var elementList = elements.ToList();
                result.TotalElementCount = elementList.Count;
                
                // 1. Tüm MaterialNumber parametrelerini topla
                var materialCodes = new List<string>();
                // Keyed by integer element id. materialCodes gets one entry per element, so a code
                // shared by several elements appears several times in the list passed to
                // validation.
                var elementMaterialMap = new Dictionary<int, string>(); // ElementId -> MaterialNumber
                
                foreach (Element element in elementList)
                {
                    var materialNumber = GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter);
                    if (!string.IsNullOrEmpty(materialNumber))
                    {
                        materialCodes.Add(materialNumber);
                        elementMaterialMap[element.Id.IntegerValue] = materialNumber;
                    }
                }
                
                // With 10 elements of which 7 have a material number, Valid is 7 and Invalid is 3.
                result.ValidElementCount = materialCodes.Count;
                result.InvalidElementCount = elementList.Count - materialCodes.Count;
                
                // With no material numbers at all the run fails before any service call, leaving
                // ValidationResult null.
                if (materialCodes.Count == 0)
                {
                    result.IsSuccess = false;
                    result.ErrorMessage = $"Hiçbir element'te '{AppConfiguration.SapParameters.MaterialNumberParameter}' parametresi bulunamadı.";
                    return result;
                }
                
                // 2. Validation service ile MaterialDemand listesini getir
                result.ValidationResult = await _materialValidation.ValidateMaterialsAsync(materialCodes);
                
                // A failed validation call aborts the whole extraction, while codes merely not
                // found only add the warning below.
                if (!result.ValidationResult.IsSuccess)
                {
                    result.IsSuccess = false;
                    result.ErrorMessage = $"Malzeme validasyon hatası: {result.ValidationResult.ErrorMessage}";
                    return result;
                }
                
                // 3. Eksik malzemeleri kaydet (ama durma)
                if (result.ValidationResult.HasNotFoundItems)
                {
                    // Elements with these codes are still recorded later as skipped with "Malzeme
                    // veritabanında bulunamadı".
                    result.WarningMessage = $"Bazı malzemeler veritabanında bulunamadı: {string.Join(", ", result.ValidationResult.NotFoundCodes)}";
                }
                
                // 4. Malzeme kodu -> validated malzeme dictionary oluştur
                var materialDict = result.ValidationResult.ValidatedMaterials.ToDictionary(m => m.Matnr, m => m);
                
                // 5. Her element için QuotationItem oluştur (quantity ile)
                var quotationItems = new List<QuotationItem>();
                // The dictionary built just above matches element codes to Matnr by exact string
                // comparison. ToDictionary throws on a repeated Matnr, and the outer catch turns
                // that into a general extraction error.
                var processedElements = new List<ProcessedElementInfo>();
                
                foreach (Element element in elementList)
                {
                    // The per-element try keeps one failing element from stopping the loop; its
                    // record then has no material number or quantities.
                    try
                    {
                        // Element'in MaterialNumber'ını al
                        var materialNumber = elementMaterialMap.ContainsKey(element.Id.IntegerValue) ? 
                            elementMaterialMap[element.Id.IntegerValue] : null;
                        
                        // Elements that had no material number in the first pass get a failure
                        // record and no item.
                        if (string.IsNullOrEmpty(materialNumber))
                        {
                            processedElements.Add(new ProcessedElementInfo
                            {
                                ElementId = element.Id.IntegerValue,
                                IsProcessed = false,
                                ErrorMessage = $"{AppConfiguration.SapParameters.MaterialNumberParameter} parametresi bulunamadı"
                            });
                            continue;
                        }
                        
                        // Validation'dan material demand'i getir
                        if (!materialDict.ContainsKey(materialNumber))
                        {
                            processedElements.Add(new ProcessedElementInfo
                            {
                                ElementId = element.Id.IntegerValue,
                                MaterialNumber = materialNumber,
                                IsProcessed = false,
                                ErrorMessage = "Malzeme veritabanında bulunamadı"
                            });
                            continue;
                        }
                        
                        // Only codes returned as validated reach this point.
                        var materialDemand = materialDict[materialNumber];
                        
                        // Quantity hesapla
                        var quotationItem = ExtractSingleQuotationItem(element, materialDemand);
                        // A null item means ExtractSingleQuotationItem caught an exception.
                        if (quotationItem != null)
                        {
                            quotationItems.Add(quotationItem);
                            
                            // OriginalQuantity re-reads the element's unadjusted quantity, so the
                            // report can show it next to the calculated one.
                            processedElements.Add(new ProcessedElementInfo
                            {
                                ElementId = element.Id.IntegerValue,
                                MaterialNumber = materialNumber,
                                OriginalQuantity = GetQuantityFromElement(element),
                                CalculatedQuantity = quotationItem.Quantity,
                                IsProcessed = true
                            });
                        }
                        else
                        {
                            processedElements.Add(new ProcessedElementInfo
                            {
                                ElementId = element.Id.IntegerValue,
                                MaterialNumber = materialNumber,
                                IsProcessed = false,
                                ErrorMessage = "QuotationItem oluşturulamadı"
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        processedElements.Add(new ProcessedElementInfo
                        {
                            ElementId = element.Id.IntegerValue,
                            IsProcessed = false,
                            ErrorMessage = $"Element işleme hatası: {ex.Message}"
                        });
                    }
                }
                
                result.QuotationItems = quotationItems;
                result.ProcessedElements = processedElements;
                result.ProcessedItemCount = quotationItems.Count;
                // Set to success even if every element failed individually; per-element outcomes
                // are in ProcessedElements and ProcessedItemCount.
                result.IsSuccess = true;
                
                return result;
            }
            catch (Exception ex)
            {
                // Any other exception returns a failed result with the exception attached instead
                // of throwing. QuotationItems and ProcessedElements keep their empty defaults
                // because they are assigned only after the loop.
                result.IsSuccess = false;
                result.ErrorMessage = $"Genel extraction hatası: {ex.Message}";
                result.Exception = ex;
                return result;
            }
        }
        
        /// <summary>
        /// Tek bir element için QuotationItem oluşturur
        /// </summary>
        /// <param name="element">Revit element</param>
        /// <param name="material">Validation'dan gelen malzeme bilgisi</param>
        /// <returns>QuotationItem veya null</returns>
        private QuotationItem ExtractSingleQuotationItem(Element element, MalzemeDto material)
        {
            // Matnr is left-padded with zeros to 18 characters, so "12345" becomes
            // "000000000000012345"; codes of 18 characters or more stay unchanged.
            try
            {
                // Temel bilgileri hazırla
                var materialNumber = material.Matnr.PadLeft(18, '0'); // SAP format
                // Uses ?? so only null falls through: an empty element description wins over
                // material.Tr, and material.En is used only when both earlier values are null.
                var description = GetParameterValue(element, AppConfiguration.SapParameters.DescriptionParameter) ?? 
                                material.Tr ?? 
                                material.En ?? 
                                "";
                
                // Quantity hesapla - element parametresi + validation'dan gelen çarpan
                var baseQuantity = GetQuantityFromElement(element);
                // The line name parameter fills PartNumber, and becomes empty when missing.
                var partNumber = GetParameterValue(element, AppConfiguration.SapParameters.LineNameParameter) ?? "";
            
                // The element's base quantity is adjusted by the validation service using the
                // validated material record.
                var calculatedQuantity = _materialValidation.CalculateQuantity(baseQuantity, material);
                
                // QuotationItem oluştur
                var quotationItem = new QuotationItem
                {
                    MaterialNumber = materialNumber,
                    Description = description,
                    Quantity = calculatedQuantity,
                    PartNumber = partNumber,
                    EasyPosition = "",
                    ItemNote = "",
                    ProductionNote = "",
                    PartIds = new List<string> { "" },
                    
                    // DELEGATE: Parameter processing ParameterProcessor'da
                    Characteristics = _parameterProcessor.ExtractCharacteristics(element)
                };
                
                // PartIds holds one empty string rather than being empty, and the other notes are
                // fixed empty strings.
                return quotationItem;
            }
            catch (Exception)
            {
                // Any exception, including one from characteristic extraction, returns null, which
                // the caller records as "QuotationItem oluşturulamadı".
                return null;
            }
        }
        
        // =============== PARAMETER EXTRACTION METHODS ===============
        
        /// <summary>
        /// Element'ten belirli bir parametrenin değerini alır
        /// </summary>
        private string? GetParameterValue(Element element, string parameterName)
        {
            // Uses the same formatting as ParameterProcessor's helper but catches exceptions and
            // returns null. Double values are unscaled and formatted in the current culture.
            try
            {
                var param = element.LookupParameter(parameterName);
                if (param == null || !param.HasValue)
                    return null;
                    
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
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Element'ten Quantity parametresini alır (yoksa count parameter, o da yoksa 1)
        /// </summary>
        private decimal GetQuantityFromElement(Element element)
        {
            try
            {
                // Önce Quantity parametresine bak
                var quantityParam = element.LookupParameter(AppConfiguration.SapParameters.QuantityParameter);
                // The quantity parameter is used only when stored as Integer or Double; a
                // string-stored quantity falls through to the count parameter.
                if (quantityParam != null && quantityParam.HasValue)
                {
                    switch (quantityParam.StorageType)
                    {
                        case StorageType.Integer:
                            return quantityParam.AsInteger();
                        case StorageType.Double:
                            // The cast to decimal throws OverflowException for NaN or very large
                            // doubles, and the catch below then yields 1.
                            return (decimal)quantityParam.AsDouble();
                    }
                }

                // Count parametresini dene
                var countParam = element.LookupParameter(AppConfiguration.SapParameters.CountParameter);
                if (countParam != null && countParam.HasValue)
                {
                    // The count parameter is read as an integer whatever its storage type.
                    return countParam.AsInteger();
                }

                // Varsayılan değer: 1
                return 1;
            }
            catch (Exception)
            {
                // Read failures fall back to one unit, the same as a missing parameter.
                return 1;
            }
        }

        /// <summary>
        /// Element'in SAP için geçerli olup olmadığını kontrol eder
        /// </summary>
        public bool IsValidForSap(Element element)
        {
            // Uses the same test as the first extraction pass, so true means the element would
            // count as valid there.
            try
            {
                // En az MaterialNumber parametresi olmalı
                var hasMaterial = !string.IsNullOrEmpty(GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter));
                
                return hasMaterial;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Validation catalog connection'ını test eder
        /// </summary>
        /// <returns>Bağlantı başarılı ise true</returns>
        public async Task<bool> TestValidationConnectionAsync()
        {
            try
            {
                // Exceptions from the service become false, the same result as a failed
                // connection.
                return await _materialValidation.TestConnectionAsync();
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        // =============== DEBUG AND DIAGNOSTIC METHODS ===============

        /// <summary>
        /// Debug için element'in tüm parametrelerini okur
        /// </summary>
        public void DebugElementParameters(Element element)
        {
            try
            {
                // Reads every valued parameter by storage type; each read has its own catch, so
                // one unreadable parameter does not stop the rest.
                foreach (Parameter param in element.Parameters)
                {
                    if (param.HasValue)
                    {
                        try
                        {
                            switch (param.StorageType)
                            {
                                case StorageType.String:
                                    if (param.AsString() == null) continue;
                                    break;
                                case StorageType.Integer:
                                    var intVal = param.AsInteger();
                                    break;
                                case StorageType.Double:
                                    var doubleVal = param.AsDouble();
                                    break;
                                default:
                                    var valueString = param.AsValueString();
                                    break;
                            }
                        }
                        catch
                        {
                            // Parameter okuma hatası - sessizce devam et
                        }
                    }
                }
                
                // Özel parametreleri de kontrol et
                var materialNumber = GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter);
                var description = GetParameterValue(element, AppConfiguration.SapParameters.DescriptionParameter);
                var lineName = GetParameterValue(element, AppConfiguration.SapParameters.LineNameParameter);
                // Runs the same lookups that extraction uses, with their own fallbacks: null for
                // missing values and 1 for quantity.
                var quantity = GetQuantityFromElement(element);
            }
            catch (Exception)
            {
                // Debug hatası - sessizce devam et
            }
        }

        /// <summary>
        /// Debug için extraction sürecini kontrol eder
        /// </summary>
        public void DebugExtractionProcess(IEnumerable<Element> elements)
        {
            try
            {
                // Only the first five elements are examined, and only those with a material number
                // go on to the window and G_Mark reads.
                var elementList = elements.ToList();
                
                // İlk birkaç element'in parametrelerini debug et
                for (int i = 0; i < Math.Min(5, elementList.Count); i++)
                {
                    var element = elementList[i];
                    
                    var materialNumber = GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter);
                    if (!string.IsNullOrEmpty(materialNumber))
                    {
                        // Pencere parametrelerini kontrol et
                        var windowParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowParameter);
                        var windowBackParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowBackParameter);
                        
                        string gMarkValue = GetParameterValue(element, "G_Mark");
                        if (!string.IsNullOrEmpty(gMarkValue))
                        {
                            // Same substring test as ParameterProcessor.GatherElementInfo.
                            bool isSpecialModule = AppConfiguration.SpecialModuleNames.Any(moduleName => gMarkValue.Contains(moduleName));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Debug hatası - sessizce devam et
            }
        }
        
        /// <summary>
        /// Dispose pattern implementation - MaterialValidationService'i düzgün dispose et
        /// </summary>
        public void Dispose()
        {
            // Guarded by _disposed, so repeated calls do nothing. The finally marks the instance
            // disposed even if the service's Dispose throws.
            if (!_disposed)
            {
                try
                {
                    _materialValidation?.Dispose();
                }
                catch (Exception)
                {
                    // Dispose hatası - sessizce devam et
                }
                finally
                {
                    _disposed = true;
                }
            }
        }
    }
}
