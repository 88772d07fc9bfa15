/*
 * Sends Revit elements to SAP as a quotation, queries a quotation's status, and builds a preview
 * of what would be sent. SendSelectedElementsToSapAsync runs a fixed sequence: validate the
 * inputs, create a RevitToSapDataExtractor and test the material-validation service, create a
 * SapClientService and test the SAP connection, extract quotation items, then post a
 * CreateQuotationRequest and translate the response. Each public method puts a fresh extractor or
 * SAP service into the shared fields at its start and disposes it in its own finally block. The
 * async methods report failures inside their result objects rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Tam SAP entegrasyon sınıfı - Enhanced with quantity calculation
    /// </summary>
    public class CompleteSapIntegration : IDisposable
    {
        /// <summary>
        /// Shared by SendSelectedElementsToSapAsync, GetElementsPreviewAsync and
        /// DebugSelectedElements; each assigns a new extractor and disposes it in finally, so the
        /// instance left here is not usable after those calls return.
        /// </summary>
        private RevitToSapDataExtractor _dataExtractor;
        /// <summary>
        /// Assigned by InitializeSapService and disposed at the end of each method that calls it.
        /// </summary>
        private SapClientService _sapService;
        private bool _disposed = false;

        public CompleteSapIntegration()
        {
        }

        /// <summary>
        /// Seçili elementleri SAP'ye gönder (quantity calculation ile)
        /// </summary>
        public async Task<EnhancedSapIntegrationResult> SendSelectedElementsToSapAsync(
            string quotationNumber,
            string username,
            string password,
            string apiBaseUrl,
            ICollection<Element> selectedElements,
            string language = null)
        {
            // A null language falls back to the configured default; an empty string is passed on
            // unchanged.
            language = language ?? AppConfiguration.DefaultLanguageCode;
            var result = new EnhancedSapIntegrationResult();

            try
            {
                // 1. Validasyonlar
                var validation = ValidateInputs(quotationNumber, username, password, apiBaseUrl, selectedElements);
                // Nothing is created or contacted until every input check passes.
                if (!validation.isValid)
                {
                    result.Success = false;
                    result.ErrorMessage = validation.errorMessage;
                    return result;
                }

                // 2. Data extractor oluştur ve validation servisini test et
                _dataExtractor = new RevitToSapDataExtractor();

                // Validation servisine bağlantı testi
                result.ValidationConnectionTest = await _dataExtractor.TestValidationConnectionAsync();
                // The material-validation service must be reachable before SAP is contacted, so a
                // failure here stops the run without any SAP request.
                if (!result.ValidationConnectionTest)
                {
                    result.Success = false;
                    result.ErrorMessage = "Malzeme doğrulama servisine bağlanılamadı. Lütfen validasyon API URL'ini kontrol edin.";
                    return result;
                }

                // 3. SAP servisi hazırla ve test et
                InitializeSapService(apiBaseUrl, username, password);
                // The service must be initialised before this call; TestSapConnection turns
                // exceptions into a failed ApiResult, so IsSuccess can be read directly.
                result.SapConnectionTestResult = await TestSapConnection();

                if (!result.SapConnectionTestResult.IsSuccess)
                {
                    result.Success = false;
                    result.ErrorMessage = $"SAP bağlantı hatası: {result.SapConnectionTestResult.ErrorMessage}";
                    return result;
                }

                // 4. Elementleri SAP formatına çevir (quantity calculation ile)
                result.ExtractionResult = await _dataExtractor.ExtractQuotationItemsAsync(selectedElements);

                // Extraction başarısız mı kontrol et
                if (!result.ExtractionResult.IsSuccess)
                {
                    // Extraction failures carry forward both the extractor's error and any warning
                    // it gave.
                    result.Success = false;
                    result.ErrorMessage = result.ExtractionResult.ErrorMessage;
                    result.WarningMessage = result.ExtractionResult.WarningMessage;
                    return result;
                }

                // Warning mesajı ekle (varsa)
                result.WarningMessage = result.ExtractionResult.WarningMessage;

                // A successful extraction with zero items still counts as failure, so an empty
                // quotation is never sent.
                if (result.ExtractionResult.QuotationItems.Count == 0)
                {
                    result.Success = false;
                    result.ErrorMessage = "SAP'ye gönderilebilir kalem bulunamadı.";
                    return result;
                }

                // 5. SAP'ye teklif gönder
                var quotationRequest = new CreateQuotationRequest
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

                // Credentials travel both in the request body and in the service configuration
                // built by InitializeSapService.
                result.SapResponse = await _sapService.CreateQuotationAsync(quotationRequest);

                // Success has two levels: IsSuccess covers the API call, while Data.Success is
                // SAP's own processing outcome.
                if (result.SapResponse.IsSuccess)
                {
                    result.Success = result.SapResponse.Data.Success;

                    if (!result.Success)
                    {
                        // Only messages of type "E" are joined, comma-separated, into the error
                        // text; other message types are left out.
                        result.ErrorMessage = $"SAP işlem hatası: {string.Join(", ", result.SapResponse.Data.Messages.Where(m => m.Type == "E").Select(m => m.Message))}";
                    }
                    else
                    {
                        // The reported count comes from the ProcessedItems in SAP's reply, not
                        // from the number of items sent.
                        result.SuccessMessage = $"Teklif başarıyla gönderildi. İşlenen kalem sayısı: {result.SapResponse.Data.ProcessedItems.Count}";
                    }
                }
                else
                {
                    result.Success = false;
                    result.ErrorMessage = $"SAP API hatası: {result.SapResponse.ErrorMessage}";
                }
                return result;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions, including those from extraction or the quotation call,
                // are returned with the exception attached.
                result.Success = false;
                result.ErrorMessage = $"Beklenmeyen hata: {ex.Message}";
                result.Exception = ex;
                return result;
            }
            finally
            {
                // Runs on every exit path, including the early returns after failed checks.
                _sapService?.Dispose();
                _dataExtractor?.Dispose();
            }
        }

        /// <summary>
        /// Input validasyonu
        /// </summary>
        private (bool isValid, string errorMessage) ValidateInputs(
            string quotationNumber,
            string username,
            string password,
            string apiBaseUrl,
            ICollection<Element> selectedElements)
        {
            // Checks run in this order and the first failure is returned: quotation number,
            // username, password, URL, element selection, URL format, then configuration.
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

            // URL validation
            if (!Uri.TryCreate(apiBaseUrl, UriKind.Absolute, out _))
                return (false, "Geçerli bir API URL'i giriniz.");

            // Validation API URL de kontrol et
            if (string.IsNullOrWhiteSpace(AppConfiguration.ValidationApiUrl))
                return (false, "Malzeme doğrulama API URL'i yapılandırılmamış.");

            // Configuration is checked too: the validation URL must be non-blank and parse as an
            // absolute URI.
            if (!Uri.TryCreate(AppConfiguration.ValidationApiUrl, UriKind.Absolute, out _))
                return (false, "Geçerli bir malzeme doğrulama API URL'i yapılandırın.");

            return (true, null);
        }

        /// <summary>
        /// SAP servisini hazırla
        /// </summary>
        private void InitializeSapService(string apiBaseUrl, string username, string password)
        {
            // Starts from the configured client settings for these credentials and overrides only
            // the base URL with the caller's value.
            var sapConfig = AppConfiguration.CreateSapClientConfig(username, password);
            sapConfig.BaseUrl = apiBaseUrl;

            // The pre-validation URL from configuration is passed along with the SAP config.
            _sapService = new SapClientService(sapConfig, AppConfiguration.PreValidationApiUrl);
        }

        /// <summary>
        /// SAP bağlantısını test et
        /// </summary>
        private async Task<ApiResult<bool>> TestSapConnection()
        {
            try
            {
                return await _sapService.TestConnectionAsync();
            }
            catch (Exception ex)
            {
                // Exceptions become a failed result, so callers only need to check IsSuccess.
                return ApiResult<bool>.Failure("Bağlantı testi hatası", ex.Message);
            }
        }

        /// <summary>
        /// Quotation durumunu sorgula
        /// </summary>
        public async Task<ApiResult<QuotationStatusDetail>> CheckQuotationStatusAsync(
            string quotationNumber,
            string username,
            string password,
            string apiBaseUrl,
            string language = null)
        {
            // Same language fallback as the send path: only null is replaced.
            language = language ?? AppConfiguration.DefaultLanguageCode;
            try
            {
                // Unlike the send path, inputs are not validated and no connection test runs
                // before the status request.
                InitializeSapService(apiBaseUrl, username, password);

                var credentials = new SapCredentials
                {
                    Username = username,
                    Password = password
                };

                return await _sapService.GetQuotationStatusAsync(quotationNumber, credentials, language);
            }
            catch (Exception ex)
            {
                return ApiResult<QuotationStatusDetail>.Failure("Durum sorgulama hatası", ex.Message);
            }
            finally
            {
                // Only the SAP service is disposed, because this path never creates an extractor.
                _sapService?.Dispose();
            }
        }

        /// <summary>
        /// Enhanced extraction without Unique ID processing
        /// </summary>
        public async Task<EnhancedElementPreviewInfo> GetElementsPreviewAsync(ICollection<Element> elements)
        {
            var preview = new EnhancedElementPreviewInfo();

            try
            {
                _dataExtractor = new RevitToSapDataExtractor();

                // Validation connection test
                preview.ValidationConnectionAvailable = await _dataExtractor.TestValidationConnectionAsync();

                // Counts are filled in even when the validation service is unreachable; only the
                // sample extraction depends on it.
                preview.TotalCount = elements.Count;

                // Valid elementleri say
                var validElements = elements.Where(e => IsValidElementForSap(e)).ToList();
                preview.ValidElementCount = validElements.Count;
                // Valid means having a non-empty material number; for example, 10 elements of
                // which 7 have one give 7 valid and 3 invalid.
                preview.InvalidElementCount = elements.Count - validElements.Count;

                // Eğer validation service available ise, preview extraction dene
                if (validElements.Count > 0 && preview.ValidationConnectionAvailable)
                {
                    // Küçük bir örneklem ile preview oluştur
                    var sampleElements = validElements.Take(3).ToList();
                    // Only the first three valid elements are extracted, so SampleItems and
                    // ValidationResult describe that sample, not the whole selection.
                    var extractionResult = await _dataExtractor.ExtractQuotationItemsAsync(sampleElements);

                    if (extractionResult.IsSuccess)
                    {
                        preview.SampleItems = extractionResult.QuotationItems;
                        preview.ValidationResult = extractionResult.ValidationResult;
                        // True when any processed sample element ended with a calculated quantity
                        // different from its original quantity.
                        preview.HasQuantityCalculations = extractionResult.ProcessedElements.Any(pe =>
                            pe.IsProcessed && pe.OriginalQuantity != pe.CalculatedQuantity);
                    }
                    else
                    {
                        // A failed sample extraction leaves the counts in place and only sets the
                        // preview error.
                        preview.PreviewError = extractionResult.ErrorMessage;
                    }
                }

                return preview;
            }
            catch (Exception ex)
            {
                // A null element collection throws at Count and is reported here as a preview
                // error.
                preview.PreviewError = $"Önizleme hatası: {ex.Message}";
                return preview;
            }
            finally
            {
                _dataExtractor?.Dispose();
            }
        }

        /// <summary>
        /// Element SAP'ye gönderilebilir mi?
        /// </summary>
        private bool IsValidElementForSap(Element element)
        {
            try
            {
                // Only the material number parameter is checked; an element passes when that
                // parameter exists and holds a non-empty string.
                if (element == null) return false;

                // Parameters kontrol
                var materialParam = element.LookupParameter(AppConfiguration.SapParameters.MaterialNumberParameter);
                if (materialParam == null || !materialParam.HasValue || string.IsNullOrEmpty(materialParam.AsString()))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                // Any lookup failure marks the element as not sendable instead of propagating.
                return false;
            }
        }

        /// <summary>
        /// Enhanced debug method
        /// </summary>
        public void DebugSelectedElements(ICollection<Element> elements)
        {
            // Writes each element's id and SAP validity to the debug output; exceptions are not
            // caught here, but the finally block still disposes the extractor.
            System.Diagnostics.Debug.WriteLine("=== ENHANCED SELECTED ELEMENTS DEBUG ===");

            try
            {
                _dataExtractor = new RevitToSapDataExtractor();

                foreach (var element in elements)
                {
                    System.Diagnostics.Debug.WriteLine($"Element ID: {element.Id}");
                    System.Diagnostics.Debug.WriteLine($"Is Valid for SAP: {IsValidElementForSap(element)}");
                    System.Diagnostics.Debug.WriteLine("");
                }
            }
            finally
            {
                _dataExtractor?.Dispose();
            }
        }

        public void Dispose()
        {
            // Disposes whatever service and extractor the fields currently hold; each public
            // method has already disposed its own instances in finally.
            _sapService?.Dispose();
            _dataExtractor?.Dispose();
        }
    }
}
