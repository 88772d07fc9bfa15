/*
 * Sends selected Revit elements to SAP as a quotation, queries the status of an existing
 * quotation, and builds a preview without sending anything. The send path runs in a fixed order:
 * input checks, a material-validation connection test, SAP service setup and connection test, item
 * extraction, and finally the quotation request. Each step can stop the run early by filling the
 * result with an error. The extractor and SAP client live in two fields that each public method
 * creates and disposes in its own finally block. The result and preview classes at the end turn
 * these outcomes into Turkish report and summary text.
 */
using Autodesk.Revit.DB;
using Busbar_2025.SapExport.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// Tam SAP entegrasyon semasi - Validasyon + Adet hesaplamalar ile
    /// </summary>
    public class CompleteSapIntegration : IDisposable
    {
        /// <summary>
        /// Replaced on every call to SendSelectedElementsToSapAsync, GetElementsPreviewAsync or
        /// DebugSelectedElements and disposed in that call's finally block, so calls on one
        /// instance should not overlap.
        /// </summary>
        private RevitToSapDataExtractor _dataExtractor;
        private SapClientService _sapService;
        private bool _disposed = false;

        /// <summary>
        /// Parametresiz constructor
        /// </summary>
        public CompleteSapIntegration()
        {
        }

        /// <summary>
        /// Secili elementleri SAP'ye gonderir - Tam entegrasyon
        /// </summary>
        /// <param name="quotationNumber">Teklif numarasi</param>
        /// <param name="username">SAP kullanici adi</param>
        /// <param name="password">SAP sifre</param>
        /// <param name="apiBaseUrl">SAP API URL'i</param>
        /// <param name="selectedElements">Secili elementler</param>
        /// <param name="language">Dil kodu</param>
        /// <returns>Entegrasyon sonucu</returns>
        public async Task<EnhancedSapIntegrationResult> SendSelectedElementsToSapAsync(
            string quotationNumber,
            string username,
            string password,
            string apiBaseUrl,
            ICollection<Element> selectedElements,
            string language = null)
        {
            // A null language falls back to the configured default before it is placed in the
            // request.
            language = language ?? AppConfiguration.DefaultLanguageCode;
            var result = new EnhancedSapIntegrationResult();

            // Every failure, whether an early return or an exception, comes back as a result with
            // Success false and an ErrorMessage rather than as a thrown exception.
            try
            {
                // Input checks run before any service object exists, so a rejected call creates no
                // HTTP clients and the finally block finds nothing to dispose.
                var (isValid, validationError) = ValidateInputs(quotationNumber, username, password, apiBaseUrl, selectedElements);
                if (!isValid)
                {
                    result.Success = false;
                    result.ErrorMessage = validationError;
                    return result;
                }

                // The validation connection is tested before SAP is touched, so a missing
                // validation service stops the run before any SAP credentials are sent.
                _dataExtractor = new RevitToSapDataExtractor();

                result.ValidationConnectionTest = await _dataExtractor.TestValidationConnectionAsync();
                if (!result.ValidationConnectionTest)
                {
                    result.Success = false;
                    result.ErrorMessage = "Malzeme doğrulama servisine bağlanılamadı. Lütfen validasyon API URL'ini kontrol edin.";
                    return result;
                }

                // The SAP service must be built here, after input validation has confirmed that
                // apiBaseUrl is an absolute URI, because TestSapConnection and
                // CreateQuotationAsync both use _sapService.
                InitializeSapService(apiBaseUrl, username, password);

                // TestSapConnection never throws; it converts exceptions into a failed ApiResult,
                // so IsSuccess can be checked directly.
                result.SapConnectionTestResult = await TestSapConnection();
                if (!result.SapConnectionTestResult.IsSuccess)
                {
                    result.Success = false;
                    result.ErrorMessage = "SAP bağlantı hatası: " + result.SapConnectionTestResult.ErrorMessage;
                    return result;
                }

                // On extraction failure, both the error and any warning from the extractor are
                // copied so the caller sees why no items were produced.
                result.ExtractionResult = await _dataExtractor.ExtractQuotationItemsAsync(selectedElements, 0);
                if (!result.ExtractionResult.IsSuccess)
                {
                    result.Success = false;
                    result.ErrorMessage = result.ExtractionResult.ErrorMessage;
                    result.WarningMessage = result.ExtractionResult.WarningMessage;
                    return result;
                }

                // Warnings from a successful extraction are kept even when a later step fails, so
                // GetDetailedReport can still show them.
                result.WarningMessage = result.ExtractionResult.WarningMessage;

                // An extraction can succeed yet yield no items, for example when no element
                // qualifies; this is treated as a failure so that an empty quotation is never
                // sent.
                if (result.ExtractionResult.QuotationItems.Count == 0)
                {
                    result.Success = false;
                    result.ErrorMessage = "SAP'ye gönderilebilir kalem bulunamadı.";
                    return result;
                }

                // The credentials travel twice: once in the client configuration built by
                // InitializeSapService and once inside the request body.
                var request = new CreateQuotationRequest
                {
                    QuotationNumber = quotationNumber,
                    Language = language,
                    Items = result.ExtractionResult.QuotationItems,
                    SapCredentials = new SapCredentials
                    {
                        Username = username,
                        Password = password
                    }
                };

                // Two levels of success follow. SapResponse.IsSuccess reports whether the API call
                // itself worked, and Data.Success reports whether SAP accepted the quotation.
                result.SapResponse = await _sapService.CreateQuotationAsync(request);

                if (result.SapResponse.IsSuccess)
                {
                    result.Success = result.SapResponse.Data.Success;

                    if (!result.Success)
                    {
                        // Only messages of type "E" are joined into the error. For example,
                        // messages E:"a", W:"b", E:"c" give "SAP işlem hatası: a, c".
                        result.ErrorMessage = "SAP işlem hatası: " + string.Join(", ",
                            result.SapResponse.Data.Messages.Where(m => m.Type == "E").Select(m => m.Message));
                    }
                    else
                    {
                        result.SuccessMessage = $"Teklif başarıyla gönderildi. İşlenen kalem sayısı: {result.SapResponse.Data.ProcessedItems.Count}";
                    }
                }
                else
                {
                    result.Success = false;
                    result.ErrorMessage = "SAP API hatası: " + result.SapResponse.ErrorMessage;
                }

                return result;
            }
            catch (Exception ex)
            {
                // The exception object is kept on the result so callers can inspect more than the
                // message text.
                result.Success = false;
                result.ErrorMessage = "Beklenmeyen hata: " + ex.Message;
                result.Exception = ex;
                return result;
            }
            finally
            {
                // Runs after every return above, so both services are disposed whether the send
                // succeeded, stopped early or threw.
                _sapService?.Dispose();
                _dataExtractor?.Dispose();
            }
        }

        /// <summary>
        /// Giris parametrelerini validate eder
        /// </summary>
        private (bool IsValid, string ErrorMessage) ValidateInputs(
            string quotationNumber,
            string username,
            string password,
            string apiBaseUrl,
            ICollection<Element> selectedElements)
        {
            // Checks run in order and the first failure wins. An empty apiBaseUrl is therefore
            // reported as missing, not as an invalid URL.
            if (string.IsNullOrWhiteSpace(quotationNumber))
                return (false, "Teklif numarası gereklidir.");

            if (string.IsNullOrWhiteSpace(username))
                return (false, "Kullanıcı adı gereklidir.");

            if (string.IsNullOrWhiteSpace(password))
                return (false, "Şifre gereklidir.");

            if (string.IsNullOrWhiteSpace(apiBaseUrl))
                return (false, "API URL'i gereklidir.");

            if (selectedElements == null || selectedElements.Count == 0)
                return (false, "En az bir element seçilmelidir.");

            // Only the form is checked here; the URI must parse as absolute, so a relative value
            // such as "api/sap" is rejected.
            if (!Uri.TryCreate(apiBaseUrl, UriKind.Absolute, out _))
                return (false, "Geçerli bir API URL'i giriniz.");

            // The validation service URL comes from configuration, not from the caller, but a
            // missing or malformed value still blocks the send.
            if (string.IsNullOrWhiteSpace(AppConfiguration.ValidationApiUrl))
                return (false, "Malzeme doğrulama API URL'i yapılandırılmamış.");

            if (!Uri.TryCreate(AppConfiguration.ValidationApiUrl, UriKind.Absolute, out _))
                return (false, "Geçerli bir malzeme doğrulama API URL'i yapılandırın.");

            return (true, null);
        }

        /// <summary>
        /// SAP servisini initialize eder
        /// </summary>
        private void InitializeSapService(string apiBaseUrl, string username, string password)
        {
            // The caller's apiBaseUrl overrides whatever BaseUrl the configuration provides.
            var config = AppConfiguration.CreateSapClientConfig(username, password);
            config.BaseUrl = apiBaseUrl;

            // Overwrites the field without disposing a previous instance, which relies on each
            // public method disposing the service in its own finally block.
            _sapService = new SapClientService(config, AppConfiguration.PreValidationApiUrl);
        }

        /// <summary>
        /// SAP bağlantısını test eder
        /// </summary>
        private async Task<ApiResult<bool>> TestSapConnection()
        {
            try
            {
                // Exceptions are converted into a failed ApiResult so every caller handles one
                // result shape.
                return await _sapService.TestConnectionAsync();
            }
            catch (Exception ex)
            {
                return ApiResult<bool>.Failure("Bağlantı testi hatası", ex.Message);
            }
        }

        /// <summary>
        /// Teklif durumu sorgular
        /// </summary>
        public async Task<ApiResult<QuotationStatusDetail>> CheckQuotationStatusAsync(
            string quotationNumber,
            string username,
            string password,
            string apiBaseUrl,
            string language = null)
        {
            language = language ?? AppConfiguration.DefaultLanguageCode;

            try
            {
                // No input checks run on this path. A bad URL or null credentials surface through
                // the catch as a failed ApiResult.
                InitializeSapService(apiBaseUrl, username, password);

                var credentials = new SapCredentials
                {
                    Username = username,
                    Password = password
                };

                // Credentials are passed both through the client configuration and explicitly with
                // this call.
                return await _sapService.GetQuotationStatusAsync(quotationNumber, credentials, language);
            }
            catch (Exception ex)
            {
                return ApiResult<QuotationStatusDetail>.Failure("Durum sorgulama hatası", ex.Message);
            }
            finally
            {
                _sapService?.Dispose();
            }
        }

        /// <summary>
        /// Test amaçlı - sadece element analizi yapar, SAP'ye göndermez
        /// Validasyon + Adet hesaplamalar dahil
        /// </summary>
        public async Task<EnhancedElementPreviewInfo> GetElementsPreviewAsync(
            ICollection<Element> elements)
        {
            var preview = new EnhancedElementPreviewInfo();

            try
            {
                // Creates its own extractor, so preview does not depend on a prior send. The
                // finally block disposes it on every path, including a null elements collection,
                // which throws at elements.Count and becomes a PreviewError.
                _dataExtractor = new RevitToSapDataExtractor();

                preview.ValidationConnectionAvailable = await _dataExtractor.TestValidationConnectionAsync();

                preview.TotalCount = elements.Count;
                // Counting uses IsValidElementForSap, which checks only for a non-empty material
                // number parameter. For example, 10 elements with 7 tagged give Valid 7 and
                // Invalid 3.
                var validElements = elements.Where(e => IsValidElementForSap(e)).ToList();
                preview.ValidElementCount = validElements.Count;
                preview.InvalidElementCount = elements.Count - validElements.Count;

                if (validElements.Count > 0 && preview.ValidationConnectionAvailable)
                {
                    // Only the first three valid elements are extracted, so SampleItems and
                    // ValidationResult describe a sample, not the whole selection.
                    var sampleElements = validElements.Take(3).ToList();
                    var extractionResult = await _dataExtractor.ExtractQuotationItemsAsync(sampleElements, 0);

                    if (extractionResult.IsSuccess)
                    {
                        preview.SampleItems = extractionResult.QuotationItems;
                        preview.ValidationResult = extractionResult.ValidationResult;
                        // True when at least one processed sample element had its quantity changed
                        // by the extractor's unit conversion, such as 10 becoming 8.
                        preview.HasQuantityCalculations = extractionResult.ProcessedElements.Any(pe =>
                            pe.IsProcessed && pe.OriginalQuantity != pe.CalculatedQuantity);
                    }
                    else
                    {
                        preview.PreviewError = extractionResult.ErrorMessage;
                    }
                }

                // When there are no valid elements or the validation service is unreachable, the
                // preview returns counts only, with SampleItems left as an empty list and
                // ValidationResult null.
                return preview;
            }
            catch (Exception ex)
            {
                preview.PreviewError = "Önizleme hatası: " + ex.Message;
                return preview;
            }
            finally
            {
                _dataExtractor?.Dispose();
            }
        }

        /// <summary>
        /// Element'in SAP'ye gönderilmeye uygun olup olmadığını kontrol eder
        /// </summary>
        private bool IsValidElementForSap(Element element)
        {
            try
            {
                // Null elements, a missing parameter, an empty value or any exception during the
                // lookup all count as not sendable.
                if (element == null) return false;

                // The parameter name comes from configuration, and the value must read as a
                // non-empty string.
                var materialNumber = element.LookupParameter(AppConfiguration.SapParameters.MaterialNumberParameter);
                if (materialNumber == null || !materialNumber.HasValue || string.IsNullOrEmpty(materialNumber.AsString()))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Test için debug bilgisi
        /// </summary>
        public void DebugSelectedElements(ICollection<Element> elements)
        {
            try
            {
                _dataExtractor = new RevitToSapDataExtractor();

                foreach (var element in elements)
                {
                }
            }
            finally
            {
                _dataExtractor?.Dispose();
            }
        }

        /// <summary>
        /// Kaynaklari serbest birakir
        /// </summary>
        public void Dispose()
        {
            // Disposes whatever instances the fields still reference; the public methods already
            // dispose them in their finally blocks.
            _sapService?.Dispose();
            _dataExtractor?.Dispose();
        }
    }

    /// <summary>
    /// Enhanced SAP entegrasyon sonuc modeli
    /// </summary>
    public class EnhancedSapIntegrationResult
    {
        /// <summary>
        /// Success is set only by SendSelectedElementsToSapAsync. ErrorMessage and SuccessMessage
        /// are filled according to it, and WarningMessage can accompany either outcome.
        /// </summary>
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string SuccessMessage { get; set; }
        public string WarningMessage { get; set; }
        public Exception Exception { get; set; }

        // Test sonuclari
        public bool ValidationConnectionTest { get; set; }
        /// <summary>
        /// Stays null when the run stopped before the SAP test, which the report shows as a failed
        /// mark.
        /// </summary>
        public ApiResult<bool> SapConnectionTestResult { get; set; }

        // Extraction sonuclari
        public QuotationExtractionResult ExtractionResult { get; set; }

        // SAP API sonucu
        public ApiResult<CreateQuotationResponse> SapResponse { get; set; }

        /// <summary>
        /// Detayli rapor olusturur
        /// </summary>
        public string GetDetailedReport()
        {
            // The report has a header, status and message lines, then connection marks, followed
            // by extraction and SAP sections that appear only when that data exists.
            var report = new StringBuilder();
            report.AppendLine("=== ENHANCED SAP ENTEGRASYON RAPORU ===");
            report.AppendLine($"Durum: {(Success ? "BAŞARILI" : "BAŞARISIZ")}");

            // ErrorMessage is printed only for a failed run and SuccessMessage only for a
            // successful one, so a leftover value of the other kind is not shown.
            if (!Success && !string.IsNullOrEmpty(ErrorMessage))
            {
                report.AppendLine($"Hata: {ErrorMessage}");
            }

            if (Success && !string.IsNullOrEmpty(SuccessMessage))
            {
                report.AppendLine($"Sonuç: {SuccessMessage}");
            }

            if (!string.IsNullOrEmpty(WarningMessage))
            {
                report.AppendLine($"Uyarı: {WarningMessage}");
            }

            report.AppendLine();

            // Test sonuclari
            report.AppendLine("=== BAĞLANTI TESTLERİ ===");
            report.AppendLine($"Malzeme Doğrulama: {(ValidationConnectionTest ? "✓" : "✗")}");
            // A null test result, meaning the SAP test was never reached, prints the same failed
            // mark as a failed test.
            report.AppendLine($"SAP API: {(SapConnectionTestResult?.IsSuccess == true ? "✓" : "✗")}");

            // Extraction detaylari
            if (ExtractionResult != null)
            {
                report.AppendLine();
                report.AppendLine("=== EXTRACTION İSTATISTIKLERİ ===");
                report.AppendLine($"Toplam Element: {ExtractionResult.TotalElementCount}");
                report.AppendLine($"Geçerli Element: {ExtractionResult.ValidElementCount}");
                report.AppendLine($"Geçersiz Element: {ExtractionResult.InvalidElementCount}");
                report.AppendLine($"İşlenen Kalem: {ExtractionResult.ProcessedItemCount}");

                if (ExtractionResult.ValidationResult != null)
                {
                    report.AppendLine($"Malzeme Validasyonu: {ExtractionResult.ValidationResult.FoundCount}/{ExtractionResult.ValidationResult.RequestedCount} bulundu");
                    if (ExtractionResult.ValidationResult.HasNotFoundItems)
                    {
                        report.AppendLine($"Bulunamayan kodlar: {string.Join(", ", ExtractionResult.ValidationResult.NotFoundCodes)}");
                    }
                }

                // Adet hesaplamalari
                var quantityChanges = ExtractionResult.ProcessedElements.Where(pe =>
                    pe.IsProcessed && pe.OriginalQuantity != pe.CalculatedQuantity).ToList();

                // Only processed elements whose quantity changed are listed, and this assumes
                // ProcessedElements is not null whenever ExtractionResult is set.
                if (quantityChanges.Any())
                {
                    report.AppendLine();
                    report.AppendLine("=== ADET HESAPLAMAlARI ===");
                    // At most five changes are printed. For example, seven changes print five
                    // lines followed by "... ve 2 adet daha".
                    foreach (var change in quantityChanges.Take(5))
                    {
                        report.AppendLine($"Element {change.ElementId}: {change.OriginalQuantity} → {change.CalculatedQuantity} (Malzeme: {change.MaterialNumber})");
                    }
                    if (quantityChanges.Count > 5)
                    {
                        report.AppendLine($"... ve {quantityChanges.Count - 5} adet daha");
                    }
                }
            }

            // SAP API sonucu
            if (SapResponse?.IsSuccess == true)
            {
                // The SAP section needs both a successful API call and a non-null ProcessedItems
                // list. The Messages list is then read without a null check.
                if (SapResponse.Data?.ProcessedItems != null)
                {
                    report.AppendLine();
                    report.AppendLine("=== SAP SONUCU ===");
                    report.AppendLine($"SAP'de İşlenen Kalem: {SapResponse.Data.ProcessedItems.Count}");

                    // Up to three errors ("E") and three warnings ("W") are listed; other message
                    // types are not printed.
                    if (SapResponse.Data.Messages.Any())
                    {
                        var errors = SapResponse.Data.Messages.Where(m => m.Type == "E").ToList();
                        var warnings = SapResponse.Data.Messages.Where(m => m.Type == "W").ToList();

                        if (errors.Any())
                        {
                            report.AppendLine("SAP Hataları:");
                            foreach (var error in errors.Take(3))
                            {
                                report.AppendLine($"  - {error.Message}");
                            }
                        }

                        if (warnings.Any())
                        {
                            report.AppendLine("SAP Uyarıları:");
                            foreach (var warning in warnings.Take(3))
                            {
                                report.AppendLine($"  - {warning.Message}");
                            }
                        }
                    }
                }
            }

            return report.ToString();
        }
    }

    /// <summary>
    /// Enhanced önizleme bilgi modeli
    /// </summary>
    public class EnhancedElementPreviewInfo
    {
        public int TotalCount { get; set; }
        public int ValidElementCount { get; set; }
        public int InvalidElementCount { get; set; }
        public bool ValidationConnectionAvailable { get; set; }
        /// <summary>
        /// Starts as an empty list, so the summary and callers can read it even when no sample was
        /// extracted.
        /// </summary>
        public List<QuotationItem> SampleItems { get; set; } = new List<QuotationItem>();
        public MaterialValidationResult ValidationResult { get; set; }
        public bool HasQuantityCalculations { get; set; }
        public string PreviewError { get; set; }

        /// <summary>
        /// Özet bilgi döndürür
        /// </summary>
        public string GetSummary()
        {
            // A preview error replaces the whole summary, so no counts are shown alongside it.
            if (!string.IsNullOrEmpty(PreviewError))
            {
                return "Önizleme hatası: " + PreviewError;
            }

            // For example, 10 total with 7 valid and a 2/3 validation, plus changed quantities,
            // gives "Toplam: 10, Geçerli: 7, Geçersiz: 3, Malzeme: 2/3 bulundu (Adet hesaplamaları
            // var)".
            string summary = $"Toplam: {TotalCount}, Geçerli: {ValidElementCount}, Geçersiz: {InvalidElementCount}";

            if (!ValidationConnectionAvailable)
            {
                summary += " (Malzeme doğrulama servisi erişilemez)";
            }

            if (ValidationResult != null)
            {
                summary += $", Malzeme: {ValidationResult.FoundCount}/{ValidationResult.RequestedCount} bulundu";
            }

            if (HasQuantityCalculations)
            {
                summary += " (Adet hesaplamaları var)";
            }

            return summary;
        }
    }
}
