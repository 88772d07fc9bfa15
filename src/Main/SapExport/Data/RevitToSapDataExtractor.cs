/*
 * Reads SAP-related values from Revit elements, checks their material numbers against a remote
 * validation service, and turns each element that passes into a quotation item with a padded
 * material number, description, quantity, part number and characteristics.
 * ExtractQuotationItemsAsync drives the flow in two passes: first it collects material numbers
 * through GetParameterValue and sends them to MaterialValidationService in one call, then it looks
 * up each element's returned material and builds its item with ExtractSingleQuotationItem. The
 * constructor creates the validation service and the parameter processor once, and every
 * extraction on the instance shares them. Dispose releases the validation service. The outcome,
 * with one ProcessedElementInfo per element from the second pass, is gathered in
 * QuotationExtractionResult, whose GetSummaryReport formats it as text.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Busbar_2019_2020_2021.Main;
using Busbar_2019_2020_2021.SapExport.Models;
using Busbar_2019_2020_2021.SapExport.Models.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Revit elementlerinden SAP'a gönderilecek veri çıkarma işlemlerini yöneten ana sınıf
    /// Tüm parametre extraction mantığı bu sınıfta toplanmıştır
    /// </summary>
    public class RevitToSapDataExtractor : IDisposable
    {
        #region Fields

        /// <summary>
        /// Mapping handed to the parameter processor at construction; no other code in this class
        /// reads it.
        /// </summary>
        private readonly SimplifiedSapRevitMapping _mapping;
        /// <summary>
        /// Talks to the validation API for both material lookup and quantity calculation; it is the
        /// only field that Dispose releases.
        /// </summary>
        private readonly MaterialValidationService _materialValidation;
        /// <summary>
        /// Builds the Characteristics list of each quotation item from the element's parameters,
        /// using the shared mapping and the feet-to-millimetre factor from configuration.
        /// </summary>
        private readonly ParameterProcessor _parameterProcessor;
        /// <summary>
        /// Guards Dispose so the validation service is released at most once.
        /// </summary>
        private bool _disposed = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Both services receive their settings from AppConfiguration here, once per extractor
        /// instance.
        /// </summary>
        public RevitToSapDataExtractor()
        {
            _mapping = new SimplifiedSapRevitMapping();
            _materialValidation = new MaterialValidationService(AppConfiguration.ValidationApiUrl);
            _parameterProcessor = new ParameterProcessor(_mapping, AppConfiguration.FeetToMmFactor);
        }

        /// <summary>
        /// Reads AppConfiguration on every call, so it reports the current setting, which can
        /// differ from the URL the validation service received in the constructor if that setting
        /// changed afterwards.
        /// </summary>
        public string GetValidationApiUrl()
        {
            return AppConfiguration.ValidationApiUrl;
        }

        #endregion


        #region Main Methods



        /// <summary>
        /// Revit elementlerinden quotation items çıkarır
        /// SAP API'sine gönderilecek format: QuotationItems List
        /// </summary>
        public async Task<QuotationExtractionResult> ExtractQuotationItemsAsync(IEnumerable<Element> elements, double unitFactor = 0)
        {
            // This one result object is returned on every path, including early exits and the
            // outer catch, so callers always get counts and messages rather than an exception.
            var result = new QuotationExtractionResult();

            try
            {
                // 1. Elements listesini al
                var elementList = elements.ToList();
                // Counts every input element, including those that are skipped later.
                result.TotalElementCount = elementList.Count;


                // 2. Material numbers'ları topla
                var materialCodes = new List<string>();
                // Keyed by integer element id, so a repeated id keeps only its last material
                // number. materialCodes keeps duplicates, so three elements sharing one number
                // send that number three times.
                var elementMaterialMap = new Dictionary<int, string>(); // ElementId -> MaterialNumber

                foreach (var element in elementList)
                {
                    // GetParameterValue returns null when the parameter is missing or reading it
                    // fails. IsNullOrEmpty below treats an empty string the same as missing.
                    string materialNumber = GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter);
                    if (!string.IsNullOrEmpty(materialNumber))
                    {
                        materialCodes.Add(materialNumber);
                        elementMaterialMap[element.Id.IntegerValue] = materialNumber;
                    }
                }

                // These counts reflect only whether a material number is present, not whether it
                // was validated. Example: 10 elements, 7 with a number, give Valid 7 and Invalid
                // 3.
                result.ValidElementCount = materialCodes.Count;
                result.InvalidElementCount = elementList.Count - materialCodes.Count;

                // Exits before any network call when no element has a material number.
                // QuotationItems and ProcessedElements stay as their empty default lists.
                if (materialCodes.Count == 0)
                {
                    result.IsSuccess = false;
                    result.ErrorMessage = $"Hiçbir element'te '{AppConfiguration.SapParameters.MaterialNumberParameter}' parametresi bulunamadı.";
                    return result;
                }


                // 3. Material validation yap
                var validationResult = await _materialValidation.ValidateMaterialsAsync(materialCodes);
                // Stored before the success check so a caller can still inspect the service's
                // answer when the run fails.
                result.ValidationResult = validationResult;

                // A failed validation call fails the whole run, and no quotation items are built.
                if (!validationResult.IsSuccess)
                {
                    result.IsSuccess = false;
                    result.ErrorMessage = "Malzeme validasyon hatası: " + validationResult.ErrorMessage;
                    return result;
                }

                // Materials the service did not find are only a warning here. Each affected
                // element still gets its own not-found record in the loop below.
                if (validationResult.HasNotFoundItems)
                {
                    result.WarningMessage = "Bazı malzemeler veritabanında bulunamadı: " +
                                          string.Join(", ", validationResult.NotFoundCodes);
                }


                // 4. Validation sonuçlarını dictionary'ye çevir (hızlı lookup için)
                var materialDict = validationResult.ValidatedMaterials
                                                  .ToDictionary(m => m.Matnr, m => m);


                // 5. Her element için QuotationItem oluştur

                var quotationItems = new List<QuotationItem>();
                // The lookup built above matches material numbers by exact, case-sensitive string,
                // so an element's value must equal the returned Matnr exactly. ToDictionary throws
                // if the service returns the same Matnr twice, and that exception ends in the
                // outer catch.
                var processedElements = new List<ProcessedElementInfo>();

                // The second pass runs over the same list in the same order, so ProcessedElements
                // follows the input order with exactly one entry per element.
                foreach (var element in elementList)
                {
                    try
                    {
                        // Only elements that had a non-empty material number in the first pass are
                        // in the map.
                        var materialNumber = elementMaterialMap.ContainsKey(element.Id.IntegerValue)
                            ? elementMaterialMap[element.Id.IntegerValue]
                            : null;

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

                        // A material number that was sent but is absent from the service's
                        // validated list is skipped here rather than failing the run.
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

                        var material = materialDict[materialNumber];
                        // Returns null instead of throwing when building the item fails.
                        var quotationItem = ExtractSingleQuotationItem(element, material);

                        if (quotationItem != null)
                        {
                            quotationItems.Add(quotationItem);
                            // OriginalQuantity reads the raw element quantity again, before
                            // CalculateQuantity. GetSummaryReport compares it with
                            // CalculatedQuantity to list the changed quantities.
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
                        // MaterialNumber is left unset in this record, even when it was already
                        // known for the element.
                        processedElements.Add(new ProcessedElementInfo
                        {
                            ElementId = element.Id.IntegerValue,
                            IsProcessed = false,
                            ErrorMessage = "Element işleme hatası: " + ex.Message
                        });
                        // The exception is kept only in this record and in debug output; the loop
                        // goes on with the next element.
                        System.Diagnostics.Debug.WriteLine($"Element işleme hatası ID: {element.Id}, Hata: {ex.Message}");
                        System.Diagnostics.Debug.WriteLine("Stack trace: " + ex.StackTrace);
                    }
                }

                // IsSuccess is true even when no item was built. For example, it stays true when
                // every material was not found, so callers should also check ProcessedItemCount.
                result.QuotationItems = quotationItems;
                result.ProcessedElements = processedElements;
                result.ProcessedItemCount = quotationItems.Count;
                result.IsSuccess = true;

                return result;
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-element loop, such as enumerating the input, an
                // exception from the validation call, or building the lookup dictionary.
                result.IsSuccess = false;
                result.ErrorMessage = "Genel extraction hatası: " + ex.Message;
                result.Exception = ex;
                System.Diagnostics.Debug.WriteLine("RevitToSapDataExtractor Genel Hatası: " + ex.Message);
                System.Diagnostics.Debug.WriteLine("Stack Trace: " + ex.StackTrace);
                return result;
            }
        }


        /// <summary>
        /// Tek element için QuotationItem oluşturur
        /// </summary>
        private Busbar_2019_2020_2021.SapExport.Models.QuotationItem ExtractSingleQuotationItem(Element element, MalzemeDto material)
        {
            // Any exception yields null, which the caller records as a failed item.
            try
            {
                // MaterialNumber'ı 18 haneye pad et
                string originalMatnr = material.Matnr;
                // Left-pads with zeros to 18 characters. For example, "4711" becomes 14 zeros
                // followed by "4711", and a value already 18 or more characters long is unchanged.
                string paddedMatnr = originalMatnr.PadLeft(18, '0');

                // Description: Element parametresi varsa onu al, yoksa material description kullan
                string description = GetParameterValue(element, AppConfiguration.SapParameters.DescriptionParameter)
                                  ?? material.Tr ?? material.En ?? "";

                // Element'ten ham miktarı al
                decimal rawQuantity = GetQuantityFromElement(element);

                // PartNumber: Element'in Line Name parametresinden
                string partNumber = GetParameterValue(element, AppConfiguration.SapParameters.LineNameParameter) ?? "";

                // Miktarı malzemeye göre servis üzerinden hesapla
                decimal validatedQuantity = _materialValidation.CalculateQuantity(rawQuantity, material);

                // The description comes from the element parameter first, then the material's Tr
                // text, then En, then an empty string. The ?? operator only skips null, so an
                // empty element value is kept. PartIds holds a single empty string, not an empty
                // list.
                var quotationItem = new Busbar_2019_2020_2021.SapExport.Models.QuotationItem
                {
                    MaterialNumber = paddedMatnr,
                    Description = description,
                    Quantity = validatedQuantity,
                    PartNumber = partNumber,
                    EasyPosition = "",
                    ItemNote = "",
                    ProductionNote = "",
                    PartIds = new List<string> { "" }
                };
                // Characteristics extraction
                quotationItem.Characteristics = _parameterProcessor.ExtractCharacteristics(element);

                // Debug log
                System.Diagnostics.Debug.WriteLine($"Element {element.Id}: {quotationItem.Characteristics.Count} karakteristik bulundu");

                // The item's Quantity is the service-calculated value, not the raw element
                // quantity.
                return quotationItem;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"ExtractSingleQuotationItem hatası Element {element.Id}: {ex.Message}");
                return null;
            }
        }

        #endregion

        #region Parameter Extraction Methods

        /// <summary>
        /// Element'ten parameter değerini string olarak alır
        /// </summary>
        private string GetParameterValue(Element element, string parameterName)
        {
            try
            {
                // LookupParameter returns null when the element has no parameter of that name,
                // which gives null below.
                var parameter = element.LookupParameter(parameterName);

                if (parameter != null && parameter.HasValue)
                {
                    // StorageType'a göre değer çıkar ama string'e çevir
                    switch (parameter.StorageType)
                    {
                        case StorageType.String:
                            // AsString can itself return null, so a parameter that has a value can
                            // still yield null here.
                            return parameter.AsString();

                        case StorageType.Integer:
                            return parameter.AsInteger().ToString();

                        case StorageType.Double:
                            // Doubles come back in Revit internal units with no conversion. They
                            // are formatted with the current culture, so 1.5 may appear as "1,5".
                            return parameter.AsDouble().ToString();

                        default:
                            // Other storage types, such as ElementId, use Revit's display string.
                            return parameter.AsValueString();
                    }
                }

                // A missing parameter and a parameter without a value both give null, which every
                // caller treats as absent.
                return null;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"GetParameterValue hatası - Element: {element.Id}, Parameter: {parameterName}, Hata: {ex.Message}");
                return null;
            }
        }


        /// <summary>
        /// SAP quantity - önce miktar parametresi, yoksa adet parametresi, yoksa 1
        /// </summary>
        private decimal GetQuantityFromElement(Element element)
        {
            // Quantity uses the first match among the quantity parameter, the count parameter, and
            // a default of 1. Any exception also gives 1.
            try
            {
                // Önce miktar parametresini ara (AppConfiguration kullanarak)
                var windowNumberParam = element.LookupParameter(AppConfiguration.SapParameters.QuantityParameter);

                // A Double quantity is taken as-is in internal units, and an Integer quantity is
                // taken directly. A String or other storage type falls through to the count
                // parameter.
                if (windowNumberParam != null && windowNumberParam.HasValue)
                {
                    switch (windowNumberParam.StorageType)
                    {
                        case StorageType.Double:
                            return (decimal)windowNumberParam.AsDouble();

                        case StorageType.Integer:
                            return (decimal)windowNumberParam.AsInteger();
                    }
                }

                // Alternatif: adet parametresini de dene (fallback)
                var countParameter = element.LookupParameter(AppConfiguration.SapParameters.CountParameter);
                // The count parameter is read with AsInteger whatever its storage type. When
                // neither parameter has a value, the quantity defaults to 1.
                if (countParameter != null && countParameter.HasValue)
                {
                    return (decimal)countParameter.AsInteger();
                }

                // Default miktar
                return 1;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"GetQuantityFromElement hatası - Element: {element.Id}, Hata: {ex.Message}");
                // A failure here also gives 1, so a broken quantity looks the same as an element
                // with no quantity parameter.
                return 1;
            }
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Element'in SAP'a gönderilip gönderilmeyeceğini kontrol eder
        /// </summary>
        public bool IsValidForSap(Element element)
        {
            // Uses the same test as the first extraction pass, a non-empty material number, and
            // makes no call to the validation service.
            try
            {
                // Material Number parametresi zorunlu
                string materialNumber = GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter);
                if (string.IsNullOrEmpty(materialNumber))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"IsValidForSap hatası - Element: {element.Id}, Hata: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Material validation API'sine bağlantıyı test eder
        /// </summary>
        public async Task<bool> TestValidationConnectionAsync()
        {
            try
            {
                // Any exception from the connection test is reported as false rather than thrown.
                return await _materialValidation.TestConnectionAsync();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"TestValidationConnectionAsync hatası: {ex.Message}");
                return false;
            }
        }

        #endregion

        #region Debug Methods

        /// <summary>
        /// Element'in tüm parametrelerini debug için listeler
        /// </summary>
        public void DebugElementParameters(Element element)
        {
            // Writes only to debug output and changes nothing on the element.
            try
            {
                System.Diagnostics.Debug.WriteLine($"=== ELEMENT DEBUG - ID: {element.Id} ===");
                System.Diagnostics.Debug.WriteLine($"Element Type: {element.GetType().Name}");
                System.Diagnostics.Debug.WriteLine($"Category: {element.Category?.Name ?? "NULL"}");

                System.Diagnostics.Debug.WriteLine("--- TÜM PARAMETRELER ---");
                // Parameters without a value are skipped entirely, not printed as empty.
                foreach (Parameter param in element.Parameters)
                {
                    if (param.HasValue)
                    {
                        string value = "";
                        // A read that throws is printed as ERROR, so one bad parameter does not
                        // stop the listing.
                        try
                        {
                            switch (param.StorageType)
                            {
                                case StorageType.String:
                                    value = param.AsString() ?? "NULL";
                                    break;
                                case StorageType.Integer:
                                    value = param.AsInteger().ToString();
                                    break;
                                case StorageType.Double:
                                    value = param.AsDouble().ToString();
                                    break;
                                default:
                                    value = param.AsValueString() ?? "NULL";
                                    break;
                            }
                        }
                        catch
                        {
                            value = "ERROR";
                        }

                        // Uses the definition name, the same name LookupParameter matches on.
                        System.Diagnostics.Debug.WriteLine($"  {param.Definition.Name}: {value}");
                    }
                }

                System.Diagnostics.Debug.WriteLine("--- SAP KRİTİK PARAMETRELER ---");
                // Reads these values through the same helpers the export uses, so the printed
                // values match what extraction would see.
                string materialNumber = GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter);
                string description = GetParameterValue(element, AppConfiguration.SapParameters.DescriptionParameter);
                string partNumber = GetParameterValue(element, AppConfiguration.SapParameters.LineNameParameter);
                decimal quantity = GetQuantityFromElement(element);

                System.Diagnostics.Debug.WriteLine($"Material Number: {materialNumber ?? "NULL"}");
                System.Diagnostics.Debug.WriteLine($"Description: {description ?? "NULL"}");
                System.Diagnostics.Debug.WriteLine($"Line Name: {partNumber ?? "NULL"}");
                System.Diagnostics.Debug.WriteLine($"Quantity: {quantity}");
                // IsValidForSap reads the material number again; its answer matches the Material
                // Number line printed above.
                System.Diagnostics.Debug.WriteLine($"Is Valid for SAP: {IsValidForSap(element)}");
                System.Diagnostics.Debug.WriteLine("=====================================");

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("DebugElementParameters hatası: " + ex.Message);
            }
        }

        /// <summary>
        /// Extraction sonuçlarını debug için özetler
        /// </summary>
        public void DebugExtractionProcess(IEnumerable<Element> elements)
        {
            try
            {
                System.Diagnostics.Debug.WriteLine("=== EXTRACTION PROCESS DEBUG ===");

                // The elements are materialized once so the count and the indexed loop see the
                // same list.
                var elementList = elements.ToList();
                System.Diagnostics.Debug.WriteLine($"Toplam Element Sayısı: {elementList.Count}");

                // At most the first five elements are printed; the remainder is only counted
                // below.
                for (int i = 0; i < elementList.Count && i < 5; i++) // İlk 5 elementi debug et
                {
                    var element = elementList[i];
                    System.Diagnostics.Debug.WriteLine($"\nElement {i + 1}/{elementList.Count} - ID: {element.Id}");
                    string materialNumber = GetParameterValue(element, AppConfiguration.SapParameters.MaterialNumberParameter);
                    System.Diagnostics.Debug.WriteLine($"  Material Number: {materialNumber ?? "YOK"}");

                    if (!string.IsNullOrEmpty(materialNumber))
                    {
                        // Window sayıları ve G_Mark debug
                        var windowParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowParameter);
                        // The window parameters are printed with AsInteger and only when they
                        // exist and have a value.
                        var windowBackParam = element.LookupParameter(AppConfiguration.WindowParameters.NumberOfWindowBackParameter);

                        if (windowParam != null && windowParam.HasValue)
                        {
                            System.Diagnostics.Debug.WriteLine($"  Window Count: {windowParam.AsInteger()}");
                        }

                        if (windowBackParam != null && windowBackParam.HasValue)
                        {
                            System.Diagnostics.Debug.WriteLine($"  Window Back Count: {windowBackParam.AsInteger()}");
                        }

                        // G_Mark debug
                        var gMarkValue = GetParameterValue(element, "G_Mark");
                        // A case-sensitive substring test: the element counts as a special module
                        // when its G_Mark text contains any configured module name anywhere. The
                        // result is only logged here.
                        var isSpecialModule = !string.IsNullOrEmpty(gMarkValue) &&
                                            AppConfiguration.SpecialModuleNames.Any(moduleName => gMarkValue.Contains(moduleName));

                        System.Diagnostics.Debug.WriteLine($"  G_Mark: {gMarkValue ?? "YOK"}");
                        System.Diagnostics.Debug.WriteLine($"  Is Special Module: {isSpecialModule}");
                    }
                }

                // For example, 12 elements print details for five and then report 7 more.
                if (elementList.Count > 5)
                {
                    System.Diagnostics.Debug.WriteLine($"\n... ve {elementList.Count - 5} element daha");
                }

                System.Diagnostics.Debug.WriteLine("==================================");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("DebugExtractionProcess hatası: " + ex.Message);
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Calling Dispose again does nothing. The flag is set in finally, so a throwing Dispose on
        /// the service is never retried. Other methods do not check the flag.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                try
                {
                    // Only the validation service is released; the mapping and parameter processor
                    // are not disposed here.
                    _materialValidation?.Dispose();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine($"RevitToSapDataExtractor dispose hatası: {ex.Message}");
                }
                finally
                {
                    _disposed = true;
                }
            }
        }

        #endregion
    }

    #region Data Result Classes

    /// <summary>
    /// Extraction sonucunu tutan class
    /// </summary>
    public class QuotationExtractionResult
    {
        /// <summary>
        /// IsSuccess false means ErrorMessage is set; WarningMessage can accompany a successful
        /// run.
        /// </summary>
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public string WarningMessage { get; set; }
        /// <summary>
        /// Set only by the outer catch of the extraction; per-element exceptions appear only in
        /// ProcessedElements messages.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// TotalElementCount equals ValidElementCount plus InvalidElementCount. ProcessedItemCount
        /// counts the quotation items actually built.
        /// </summary>
        public int TotalElementCount { get; set; }
        public int ValidElementCount { get; set; }
        public int InvalidElementCount { get; set; }
        public int ProcessedItemCount { get; set; }

        public MaterialValidationResult ValidationResult { get; set; }
        /// <summary>
        /// Both lists start empty, so readers need no null check unless a caller assigns null.
        /// </summary>
        public List<Busbar_2019_2020_2021.SapExport.Models.QuotationItem> QuotationItems { get; set; } = new List<Busbar_2019_2020_2021.SapExport.Models.QuotationItem>();
        public List<ProcessedElementInfo> ProcessedElements { get; set; } = new List<ProcessedElementInfo>();

        /// <summary>
        /// Builds a text report from whatever fields are set, so it also works on early-exit and
        /// failed results.
        /// </summary>
        public string GetSummaryReport()
        {
            var sb = new StringBuilder();
            sb.AppendLine("=== EXTRACTION RAPORU ===");
            sb.AppendLine($"Durum: {(IsSuccess ? "BAŞARILI" : "BAŞARISIZ")}");

            if (!string.IsNullOrEmpty(ErrorMessage))
                sb.AppendLine($"Hata: {ErrorMessage}");

            if (!string.IsNullOrEmpty(WarningMessage))
                sb.AppendLine($"Uyarı: {WarningMessage}");

            sb.AppendLine();
            sb.AppendLine("=== İSTATISTIKLER ===");
            sb.AppendLine($"Toplam Element: {TotalElementCount}");
            sb.AppendLine($"Geçerli Element: {ValidElementCount}");
            sb.AppendLine($"Geçersiz Element: {InvalidElementCount}");
            sb.AppendLine($"İşlenen Kalem: {ProcessedItemCount}");

            if (ValidationResult != null)
            {
                // Shows how many materials were found out of how many requested, as reported by
                // the validation service.
                sb.AppendLine($"Malzeme Validasyonu: {ValidationResult.FoundCount}/{ValidationResult.RequestedCount} bulundu");

                if (ValidationResult.HasNotFoundItems)
                {
                    sb.AppendLine($"Bulunamayan kodlar: {string.Join(", ", ValidationResult.NotFoundCodes)}");
                }
            }

            // Miktarı hesaplamayla değişen elementler
            var multipliedElements = ProcessedElements.Where(pe => pe.IsProcessed && pe.OriginalQuantity != pe.CalculatedQuantity).ToList();
            // Lists processed elements whose calculated quantity differs from the raw one. For
            // example, a raw 2 returned as 4 shows "2 → 4".
            if (multipliedElements.Any())
            {
                sb.AppendLine();
                sb.AppendLine("=== ADET HESAPLAMAlARI ===");
                // At most five changed elements are shown; the rest are summarized as a count.
                foreach (var item in multipliedElements.Take(5)) // İlk 5 tanesi
                {
                    sb.AppendLine($"Element {item.ElementId}: {item.OriginalQuantity} → {item.CalculatedQuantity} (Malzeme: {item.MaterialNumber})");
                }

                if (multipliedElements.Count > 5)
                {
                    sb.AppendLine($"... ve {multipliedElements.Count - 5} adet daha");
                }
            }

            return sb.ToString();
        }


    }

    /// <summary>
    /// Element bazında işlenme bilgisi
    /// </summary>
    public class ProcessedElementInfo
    {
        /// <summary>
        /// ElementId is the integer element id; for failed entries it is the only field guaranteed
        /// to be set.
        /// </summary>
        public int ElementId { get; set; }
        public string MaterialNumber { get; set; }
        /// <summary>
        /// Stays at zero for entries that were not processed, because only the success path fills
        /// it.
        /// </summary>
        public decimal OriginalQuantity { get; set; } // Element'ten okunan orijinal miktar
        public decimal CalculatedQuantity { get; set; } // Hesaplanmış değer
        public bool IsProcessed { get; set; }
        public string ErrorMessage { get; set; }
    }


    #endregion
}
