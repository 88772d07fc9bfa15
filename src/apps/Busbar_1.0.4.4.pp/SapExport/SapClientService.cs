/*
 * Wraps the SAP quotation HTTP API in async methods that return an ApiResult and do not throw to
 * the caller: each one validates its input, posts a JSON body built with Newtonsoft.Json, and
 * turns a success, a non-success status or a caught exception into a Success or Failure result.
 * One HttpClient is built in the constructor from the configuration's base URL and timeout, and
 * the create, status and connection-test calls all share it. Pre-validation instead posts to a
 * separate, optional root URL through a short-lived client of its own. Dispose releases the shared
 * client, so no request method should be called after it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// SAP Quotation API ile iletişim kuran servis sınıfı
    /// </summary>
    public class SapClientService : IDisposable
    {
        /// <summary>
        /// Shared by every call except pre-validation; its base address and Accept header are fixed
        /// once here, so relative paths such as "api/quotation/create" resolve against the
        /// configured base URL.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Read only by the constructor, for BaseUrl and TimeoutSeconds.
        /// </summary>
        private readonly SapClientConfiguration _config;
        /// <summary>
        /// Optional root for the pre-validation service; when it is null or empty,
        /// PreValidateQuotationAsync fails at once without a network call.
        /// </summary>
        private readonly string _preValidationApiUrl;
        /// <summary>
        /// Lets Dispose release the client at most once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// SapClientService yapıcı metodu
        /// </summary>
        /// <param name="config">SAP istemci yapılandırması</param>
        /// <param name="preValidationApiUrl">Pre-validation API URL'si</param>
        public SapClientService(SapClientConfiguration config, string preValidationApiUrl = null)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _preValidationApiUrl = preValidationApiUrl;
            
            // HTTP istemcisini yapılandır
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(_config.BaseUrl),
                Timeout = TimeSpan.FromSeconds(_config.TimeoutSeconds)
            };

            // Varsayılan headers
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            // Every request on the shared client asks for JSON, which matches the JsonConvert
            // deserialization of each success body.
            _httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Yeni teklif oluşturur
        /// </summary>
        /// <param name="request">Teklif oluşturma isteği</param>
        /// <returns>API sonucu</returns>
        public async Task<ApiResult<CreateQuotationResponse>> CreateQuotationAsync(CreateQuotationRequest request)
        {
            // Validation failures return early as Failure results, so nothing is sent unless there
            // is a quotation number, at least one item, and both credential fields.
            try
            {
                // İstek doğrulama
                if (request == null)
                    return ApiResult<CreateQuotationResponse>.Failure("Request null olamaz.");

                if (string.IsNullOrEmpty(request.QuotationNumber))
                    return ApiResult<CreateQuotationResponse>.Failure("Teklif numarası gereklidir.");

                if (request.Items == null || request.Items.Count == 0)
                    return ApiResult<CreateQuotationResponse>.Failure("Teklif kalemleri gereklidir.");

                // Credentials travel inside the request body; username and password must both be
                // non-empty, but their content is not otherwise checked.
                if (request.SapCredentials == null || 
                    string.IsNullOrEmpty(request.SapCredentials.Username) || 
                    string.IsNullOrEmpty(request.SapCredentials.Password))
                    return ApiResult<CreateQuotationResponse>.Failure("SAP kullanıcı bilgileri gereklidir.");

                // İsteği JSON'a çevir
                var jsonContent = JsonConvert.SerializeObject(request, Formatting.Indented);
                // The whole request, credentials included, is serialized with indentation and sent
                // as UTF-8 JSON.
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // API çağrısını yap
                var response = await _httpClient.PostAsync("api/quotation/create", content);

                // Yanıtı işle
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    // An empty body or a literal "null" deserializes to null and is still wrapped
                    // as Success, so a successful result can carry a null response.
                    var result = JsonConvert.DeserializeObject<CreateQuotationResponse>(responseContent);
                    return ApiResult<CreateQuotationResponse>.Success(result);
                }
                else
                {
                    // For a non-success status the raw body is kept as the detail, next to the
                    // status code's enum name, e.g. "API Hatası: BadRequest".
                    var errorContent = await response.Content.ReadAsStringAsync();
                    return ApiResult<CreateQuotationResponse>.Failure(
                        $"API Hatası: {response.StatusCode}", 
                        errorContent);
                }
            }
            catch (HttpRequestException httpEx)
            {
                // Network-level failures, such as a refused connection or an unresolved host,
                // surface as HttpRequestException.
                return ApiResult<CreateQuotationResponse>.Failure(
                    "Bağlantı hatası", 
                    httpEx.Message);
            }
            catch (TaskCanceledException timeoutEx)
            {
                // HttpClient reports its configured timeout by throwing TaskCanceledException, so
                // this branch covers requests that run longer than TimeoutSeconds.
                return ApiResult<CreateQuotationResponse>.Failure(
                    "Zaman aşımı hatası", 
                    timeoutEx.Message);
            }
            catch (JsonException jsonEx)
            {
                // Newtonsoft's JsonException covers a success body that is not valid JSON for the
                // response type. The general catch must stay last, since a broader catch placed
                // earlier would make these specific ones unreachable.
                return ApiResult<CreateQuotationResponse>.Failure(
                    "JSON parse hatası", 
                    jsonEx.Message);
            }
            catch (Exception ex)
            {
                return ApiResult<CreateQuotationResponse>.Failure(
                    "Beklenmeyen hata", 
                    ex.Message);
            }
        }


        /// <summary>
        /// Teklif durumlarını sorgular
        /// </summary>
        /// <param name="quotationNumbers">Teklif numaraları listesi</param>
        /// <param name="language">Dil (varsayılan: T)</param>
        /// <returns>Durum sorgulama sonucu</returns>
        public async Task<ApiResult<QuotationStatusResult>> CheckQuotationStatusAsync(
            List<string> quotationNumbers, 
            string language = "T")
        {
            // Unlike the create call, every exception here collapses into one failure message with
            // the exception text as its detail.
            try
            {
                // İstek doğrulama
                if (quotationNumbers == null || quotationNumbers.Count == 0)
                    return ApiResult<QuotationStatusResult>.Failure("En az bir teklif numarası gereklidir.");

                // Only the number list and the language, which defaults to "T", are placed on the
                // request; the list is serialized as given, including any duplicates.
                var request = new CheckStatusRequest
                {
                    QuotationNumbers = quotationNumbers,
                    Language = language
                };

                // İsteği JSON'a çevir
                var jsonContent = JsonConvert.SerializeObject(request, Formatting.Indented);
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // API çağrısını yap
                var response = await _httpClient.PostAsync("api/quotation/status", content);

                // Yanıtı işle
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<QuotationStatusResult>(responseContent);
                    return ApiResult<QuotationStatusResult>.Success(result);
                }
                else
                {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    return ApiResult<QuotationStatusResult>.Failure(
                        $"API Hatası: {response.StatusCode}", 
                        errorContent);
                }
            }
            catch (Exception ex)
            {
                return ApiResult<QuotationStatusResult>.Failure(
                    "Durum sorgulamada hata", 
                    ex.Message);
            }
        }

        /// <summary>
        /// Teklifi pre-validation API'si ile işler
        /// </summary>
        /// <param name="request">İşlenecek teklif isteği</param>
        /// <returns>İşlenmiş teklif isteği</returns>
        public async Task<ApiResult<CreateQuotationRequest>> PreValidateQuotationAsync(CreateQuotationRequest request)
        {
            try
            {
                // Pre-validation is optional: without a configured root this returns a failure
                // instead of passing the request through unchanged, so callers must treat that as
                // an error or skip the call.
                if (string.IsNullOrEmpty(_preValidationApiUrl))
                    return ApiResult<CreateQuotationRequest>.Failure("Pre-validation API URL konfigüre edilmemiş.");

                // İsteği JSON'a çevir
                var jsonContent = JsonConvert.SerializeObject(request, Formatting.Indented);
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // Pre-validation API'sine istek gönder
                using (var preValidationClient = new HttpClient())
                {
                    // A separate client is used because the URL is absolute and independent of
                    // BaseAddress. Its timeout is fixed at 60 seconds whatever TimeoutSeconds
                    // says, and it is disposed when the using block ends.
                    preValidationClient.Timeout = TimeSpan.FromSeconds(60);
                    
                    var response = await preValidationClient.PostAsync(
                        $"{_preValidationApiUrl}/api/product/pre-validate", 
                        content);

                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        // The response body is deserialized into a new CreateQuotationRequest and
                        // returned in place of the input, which this method does not modify.
                        var filteredRequest = JsonConvert.DeserializeObject<CreateQuotationRequest>(responseContent);
                        return ApiResult<CreateQuotationRequest>.Success(filteredRequest);
                    }
                    else
                    {
                        var errorContent = await response.Content.ReadAsStringAsync();
                        return ApiResult<CreateQuotationRequest>.Failure(
                            $"Pre-validation API Hatası: {response.StatusCode}", 
                            errorContent);
                    }
                }
            }
            catch (Exception ex)
            {
                return ApiResult<CreateQuotationRequest>.Failure(
                    "Pre-validation beklenmeyen hata", 
                    ex.Message);
            }
        }

        /// <summary>
        /// Tek bir teklifin detaylı durum bilgisini getirir
        /// </summary>
        /// <param name="quotationNumber">Teklif numarası</param>
        /// <param name="credentials">SAP kimlik bilgileri</param>
        /// <param name="language">Dil (varsayılan: T)</param>
        /// <returns>Teklif durum detayı</returns>
        public async Task<ApiResult<QuotationStatusDetail>> GetQuotationStatusAsync(
            string quotationNumber, 
            SapCredentials credentials, 
            string language = "T")
        {
            try
            {
                // İstek doğrulama
                if (string.IsNullOrEmpty(quotationNumber))
                    return ApiResult<QuotationStatusDetail>.Failure("Teklif numarası gereklidir.");

                // Credentials are required here, unlike in the bulk status query, because this
                // per-quotation request carries them in its body.
                if (credentials == null || 
                    string.IsNullOrEmpty(credentials.Username) || 
                    string.IsNullOrEmpty(credentials.Password))
                    return ApiResult<QuotationStatusDetail>.Failure("SAP kullanıcı bilgileri gereklidir.");

                // The quotation number goes into the URL path rather than the body; only the
                // language and credentials are serialized.
                var request = new GetQuotationStatusRequest
                {
                    Language = language,
                    SapCredentials = credentials
                };

                // İsteği JSON'a çevir
                var jsonContent = JsonConvert.SerializeObject(request, Formatting.Indented);
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // API çağrısını yap
                var response = await _httpClient.PostAsync($"api/quotation/status/{quotationNumber}", content);

                // Yanıtı işle
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<QuotationStatusDetail>(responseContent);
                    return ApiResult<QuotationStatusDetail>.Success(result);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // A 404 becomes a plain not-found failure without reading the body; other
                    // non-success statuses keep the body as detail.
                    return ApiResult<QuotationStatusDetail>.Failure("Teklif bulunamadı.");
                }
                else
                {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    return ApiResult<QuotationStatusDetail>.Failure(
                        $"API Hatası: {response.StatusCode}", 
                        errorContent);
                }
            }
            catch (Exception ex)
            {
                return ApiResult<QuotationStatusDetail>.Failure(
                    "Durum sorgulamada hata", 
                    ex.Message);
            }
        }

        /// <summary>
        /// API bağlantısını test eder
        /// </summary>
        /// <returns>Bağlantı test sonucu</returns>
        public async Task<ApiResult<bool>> TestConnectionAsync()
        {
            try
            {
                // Test teklif numarası ile durum sorgulaması yaparak bağlantıyı test et
                var testRequest = new CheckStatusRequest
                {
                    QuotationNumbers = new List<string> { "TEST_CONNECTION" },
                    Language = "T"
                };
                // Connectivity is probed with a status query for a placeholder quotation number.
                // Only the HTTP status matters and a success body is never read, so any 2xx answer
                // counts as a working connection.
                var testContent = new StringContent(
                    JsonConvert.SerializeObject(testRequest, Formatting.Indented), Encoding.UTF8, "application/json");
                var testResult = await _httpClient.PostAsync("api/quotation/status", testContent);
                if (!testResult.IsSuccessStatusCode)
                {
                    var errorContent = await testResult.Content.ReadAsStringAsync();
                    return ApiResult<bool>.Failure($"API Hatası: {testResult.StatusCode}", errorContent);
                }
                
                // Bağlantı başarılı, içerik önemli değil
                return ApiResult<bool>.Success(true);
            }
            catch (Exception ex)
            {
                // Any exception, including a timeout, becomes a failed test instead of
                // propagating.
                return ApiResult<bool>.Failure("Bağlantı testi başarısız", ex.Message);
            }
        }

        /// <summary>
        /// IDisposable implementasyonu
        /// </summary>
        public void Dispose()
        {
            // The flag is set in finally, so an exception from the client's Dispose is written to
            // debug output once, and any later call does nothing.
            if (!_disposed)
            {
                try
                {
                    _httpClient?.Dispose();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine($"SapClientService dispose hatası: {ex.Message}");
                }
                finally
                {
                    _disposed = true;
                }
            }
        }
    }
}
