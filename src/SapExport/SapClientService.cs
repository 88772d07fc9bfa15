/*
 * Wraps a quotation HTTP API behind async methods that report every outcome as an ApiResult
 * instead of throwing. Each method checks its input, serializes a request object to indented JSON,
 * POSTs it, and returns either the deserialized reply or an error text with detail. Creation and
 * both status calls share one HttpClient built in the constructor from the configured base URL and
 * timeout. Pre-validation opens a short-lived client of its own against a separate optional URL.
 * Dispose releases the shared client, so the other calls belong before it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Busbar_2025.SapExport.Models;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// SAP API client servisi
    /// </summary>
    public class SapClientService : IDisposable
    {
        /// <summary>
        /// Reused by every call except pre-validation. The relative paths below resolve against its
        /// BaseAddress, so any segment after the last slash of that address is replaced rather than
        /// appended to.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly SapClientConfiguration _config;
        /// <summary>
        /// Optional; when null or empty, PreValidateQuotationAsync fails at once without any
        /// network traffic.
        /// </summary>
        private readonly string _preValidationApiUrl;
        /// <summary>
        /// Set once Dispose runs, so a second Dispose does nothing.
        /// </summary>
        private bool _disposed = false;

        public SapClientService(SapClientConfiguration config, string preValidationApiUrl = null)
        {
            // A null configuration is the only constructor input that throws an
            // ArgumentNullException; later problems surface as ApiResult failures.
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _preValidationApiUrl = preValidationApiUrl;

            // The base URL passes through Commands.Helper.ServerUrl before becoming a Uri, so a
            // result that is not an absolute URI makes the constructor throw. HttpClient also
            // rejects a TimeoutSeconds of zero or less with ArgumentOutOfRangeException.
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(Commands.Helper.ServerUrl(_config.BaseUrl)),
                Timeout = TimeSpan.FromSeconds(_config.TimeoutSeconds)
            };
            // Clearing first leaves JSON as the only Accept value sent with every request on the
            // shared client.
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(
                new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// API'de teklif oluşturur
        /// </summary>
        public async Task<ApiResult<CreateQuotationResponse>> CreateQuotationAsync(CreateQuotationRequest request)
        {
            try
            {
                // Checks run in this order and stop at the first miss, so a request lacking both
                // number and items reports only the missing number; no network call is made for a
                // rejected request.
                if (request == null)
                    return ApiResult<CreateQuotationResponse>.Failure("Request null olamaz.");

                if (string.IsNullOrEmpty(request.QuotationNumber))
                    return ApiResult<CreateQuotationResponse>.Failure("Teklif numarası gereklidir.");

                if (request.Items == null || request.Items.Count == 0)
                    return ApiResult<CreateQuotationResponse>.Failure("Teklif kalemleri gereklidir.");

                // Both username and password must be non-empty; the credentials travel inside the
                // serialized request body.
                if (request.SapCredentials == null ||
                    string.IsNullOrEmpty(request.SapCredentials.Username) ||
                    string.IsNullOrEmpty(request.SapCredentials.Password))
                    return ApiResult<CreateQuotationResponse>.Failure("SAP kullanıcı bilgileri gereklidir.");

                // Indented formatting only adds whitespace; the server receives the same JSON
                // values.
                var json = JsonConvert.SerializeObject(request, Formatting.Indented);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await _httpClient.PostAsync("api/quotation/create", content);

                // Any 2xx status counts as success; a body of literal null deserializes to null
                // and still comes back as Success with a null value.
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<CreateQuotationResponse>(responseContent);
                    return ApiResult<CreateQuotationResponse>.Success(result);
                }
                else
                {
                    // The raw response body is kept as the failure detail, so the server's own
                    // error text reaches the caller beside the status code.
                    var errorContent = await response.Content.ReadAsStringAsync();
                    return ApiResult<CreateQuotationResponse>.Failure(
                        $"API Hatası: {response.StatusCode}",
                        errorContent);
                }
            }
            catch (HttpRequestException httpEx)
            {
                // Raised when the request cannot reach the server or the exchange breaks off,
                // before any status code exists.
                return ApiResult<CreateQuotationResponse>.Failure("Bağlantı hatası", httpEx.Message);
            }
            catch (TaskCanceledException tcEx)
            {
                // HttpClient reports its Timeout expiring as a TaskCanceledException, which is why
                // this branch is labelled as a timeout.
                return ApiResult<CreateQuotationResponse>.Failure("Zaman aşımı hatası", tcEx.Message);
            }
            catch (JsonException jsonEx)
            {
                // Newtonsoft's JsonException, raised when a 2xx body does not fit
                // CreateQuotationResponse.
                return ApiResult<CreateQuotationResponse>.Failure("JSON parse hatası", jsonEx.Message);
            }
            catch (Exception ex)
            {
                return ApiResult<CreateQuotationResponse>.Failure("Beklenmeyen hata", ex.Message);
            }
        }

        /// <summary>
        /// Teklif durumunu kontrol eder
        /// </summary>
        public async Task<ApiResult<QuotationStatusResult>> CheckQuotationStatusAsync(List<string> quotationNumbers, string language = "T")
        {
            try
            {
                // Only the list itself is checked; null or empty entries inside it are sent as
                // they are, and the language code defaults to T.
                if (quotationNumbers == null || quotationNumbers.Count == 0)
                    return ApiResult<QuotationStatusResult>.Failure("En az bir teklif numarası gereklidir.");

                var request = new CheckStatusRequest
                {
                    QuotationNumbers = quotationNumbers,
                    Language = language
                };

                var json = JsonConvert.SerializeObject(request, Formatting.Indented);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await _httpClient.PostAsync("api/quotation/status", content);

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
                // One catch folds timeouts, connection errors and parse errors into a single
                // message, with the exception text as detail.
                return ApiResult<QuotationStatusResult>.Failure("Durum sorgulamada hata", ex.Message);
            }
        }

        /// <summary>
        /// Pre-validation API ile malzeme numarası ve birim doğrulama
        /// </summary>
        public async Task<ApiResult<CreateQuotationRequest>> PreValidateQuotationAsync(CreateQuotationRequest request)
        {
            try
            {
                // No null check is made on the request before it is serialized.
                if (string.IsNullOrEmpty(_preValidationApiUrl))
                    return ApiResult<CreateQuotationRequest>.Failure("Pre-validation API URL konfigüre edilmemiş.");

                var json = JsonConvert.SerializeObject(request, Formatting.Indented);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                // Separate HttpClient for pre-validation API
                using (var preValidationClient = new HttpClient())
                {
                    // The 60-second timeout is fixed and ignores the configured TimeoutSeconds;
                    // the client is disposed when the call ends.
                    preValidationClient.Timeout = TimeSpan.FromSeconds(60);
                    // The absolute address is the configured pre-validation URL with the endpoint
                    // path appended, passed through Commands.Helper.ServerUrl, so it does not
                    // depend on the shared client's BaseAddress.
                    var response = await preValidationClient.PostAsync(Commands.Helper.ServerUrl($"{_preValidationApiUrl}/api/product/pre-validate"), content);

                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        // The returned request is the server's reply deserialized as a whole
                        // CreateQuotationRequest, not the object that was passed in.
                        var validatedRequest = JsonConvert.DeserializeObject<CreateQuotationRequest>(responseContent);
                        return ApiResult<CreateQuotationRequest>.Success(validatedRequest);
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
                return ApiResult<CreateQuotationRequest>.Failure("Pre-validation beklenmeyen hata", ex.Message);
            }
        }

        /// <summary>
        /// Belirli bir teklifin durumunu getirir (şifreli bilgiler ile)
        /// </summary>
        public async Task<ApiResult<QuotationStatusDetail>> GetQuotationStatusAsync(string quotationNumber, SapCredentials credentials, string language = "T")
        {
            try
            {
                // The quotation number travels in the URL path, while the body carries only
                // language and credentials.
                if (string.IsNullOrEmpty(quotationNumber))
                    return ApiResult<QuotationStatusDetail>.Failure("Teklif numarası gereklidir.");

                if (credentials == null || string.IsNullOrEmpty(credentials.Username) || string.IsNullOrEmpty(credentials.Password))
                    return ApiResult<QuotationStatusDetail>.Failure("SAP kullanıcı bilgileri gereklidir.");

                var request = new GetQuotationStatusRequest
                {
                    Language = language,
                    SapCredentials = credentials
                };

                var json = JsonConvert.SerializeObject(request, Formatting.Indented);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                // The number is inserted into the path as given, so for Q-1 the request goes to
                // api/quotation/status/Q-1.
                var response = await _httpClient.PostAsync($"api/quotation/status/{quotationNumber}", content);

                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<QuotationStatusDetail>(responseContent);
                    return ApiResult<QuotationStatusDetail>.Success(result);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // A 404 gets its own message and its body is not read, unlike other error
                    // statuses.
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
                return ApiResult<QuotationStatusDetail>.Failure("Durum sorgulamada hata", ex.Message);
            }
        }

        /// <summary>
        /// API bağlantısını test eder
        /// </summary>
        public async Task<ApiResult<bool>> TestConnectionAsync()
        {
            try
            {
                // Sends a status query for the placeholder number TEST_CONNECTION; only the HTTP
                // status matters and the reply body is never read.
                var statusRequest = new CheckStatusRequest
                {
                    QuotationNumbers = new List<string> { "TEST_CONNECTION" },
                    Language = "T"
                };

                var json = JsonConvert.SerializeObject(statusRequest, Formatting.Indented);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await _httpClient.PostAsync("api/quotation/status", content);
                // Any 2xx answer, whatever it says about the placeholder, counts as a working
                // connection, and the success value is then always true.
                if (!response.IsSuccessStatusCode)
                    return ApiResult<bool>.Failure("Bağlantı testi başarısız", $"API Hatası: {response.StatusCode}");
                return ApiResult<bool>.Success(true);
            }
            catch (Exception ex)
            {
                return ApiResult<bool>.Failure("Bağlantı testi başarısız", ex.Message);
            }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                try
                {
                    _httpClient?.Dispose();
                }
                catch (Exception) { }
                finally
                {
                    // Set in finally, so even when disposing the client throws (the exception is
                    // swallowed) the service is marked disposed and later calls to Dispose do
                    // nothing.
                    _disposed = true;
                }
            }
        }
    }
}
