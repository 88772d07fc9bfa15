/*
 * Calls an HTTP material validation service with a batch of material codes, and converts
 * quantities between units using the returned material data. MaterialValidationService owns one
 * HttpClient, built in the constructor from a URL and a timeout. ValidateMaterialsAsync posts the
 * distinct codes as JSON, copies the returned records into MalzemeDto and fills a
 * MaterialValidationResult; any exception raised inside the call becomes a result with IsSuccess
 * false instead of propagating. CalculateQuantity makes no network call and works on a single
 * MalzemeDto. TestConnectionAsync reuses ValidateMaterialsAsync, and after Dispose both report
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Malzeme Doğrulama Servis istekleri için service
    /// </summary>
    public class MaterialValidationService : IDisposable
    {
        /// <summary>
        /// Created once per service instance and released in Dispose; every request shares its JSON
        /// Accept header and timeout.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly string _validationApiUrl;
        /// <summary>
        /// Set by Dispose and checked at the start of each network call.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Malzeme Doğrulama Service constructor
        /// </summary>
        /// <param name="validationApiUrl">Validation API base URL (null ise AppConfiguration'dan alınır)</param>
        public MaterialValidationService(string validationApiUrl = null)
        {
            // An explicit URL takes precedence over the configured one. If both are null or empty
            // the constructor throws, so a constructed instance always has a base URL.
            _validationApiUrl = validationApiUrl ?? AppConfiguration.ValidationApiUrl;
            
            if (string.IsNullOrEmpty(_validationApiUrl))
                throw new ArgumentNullException(nameof(_validationApiUrl), "Validation API URL konfigüre edilmelidir");
                
            // The configured timeout applies to every request. When it elapses, the pending call
            // ends in TaskCanceledException, which ValidateMaterialsAsync reports as a timeout.
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(AppConfiguration.ValidationApiTimeoutSeconds)
            };
            
            // HttpClient headers
            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(
                new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Malzeme kodlarını doğrular (bir kere, toplu)
        /// </summary>
        /// <param name="materialCodes">Doğrulanacak malzeme kodları</param>
        /// <returns>Doğrulama sonucu</returns>
        public async Task<MaterialValidationResult> ValidateMaterialsAsync(List<string> materialCodes)
        {
            try
            {
                // This exception is thrown inside the try and caught below, so a caller of a
                // disposed service gets a failed result rather than an exception.
                if (_disposed)
                    throw new ObjectDisposedException(nameof(MaterialValidationService));
                    
                // A null or empty list returns a failed result without any network call.
                if (materialCodes == null || !materialCodes.Any())
                {
                    return new MaterialValidationResult
                    {
                        IsSuccess = false,
                        ErrorMessage = "Malzeme kodu listesi boş."
                    };
                }

                // Request hazırla
                var request = new MaterialValidationRequest
                {
                    MaterialCodes = materialCodes.Distinct().ToList() // Duplicate'leri temizle
                };

                // JSON serileştir
                var jsonContent = JsonConvert.SerializeObject(request);
                // The body is the request object serialized as JSON with a MaterialCodes array,
                // posted to the validate endpoint under the base URL.
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // API çağrısı
                var response = await _httpClient.PostAsync($"{_validationApiUrl}/api/malzemeler/validate", content);

                // A non-success status returns the status code and the raw response body as the
                // error. A success status is expected to carry a JSON array of material records.
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    // The records are copied field by field into MalzemeDto, so callers receive
                    // the DTO type rather than the deserialization model.
                    var materials = JsonConvert.DeserializeObject<List<Malzemeler>>(responseContent);

                    // Malzemeler'ı MalzemeDto'ya çevir
                    var malzemeDtos = materials.Select(m => new MalzemeDto
                    {
                        Id = m.Id,
                        Matnr = m.Matnr,
                        Spart = m.Spart,
                        AnaUrunGrubu = m.AnaUrunGrubu,
                        AltUrunGrubu = m.AltUrunGrubu,
                        EasyBusbar = m.EasyBusbar,
                        EasyList = m.EasyList,
                        Tr = m.Tr,
                        En = m.En,
                        Ru = m.Ru,
                        It = m.It,
                        Vrkme = m.Vrkme,
                        Msehl = m.Msehl,
                        Umrez = m.Umrez,
                        Katsy = m.Katsy,
                        Meins = m.Meins,
                        VkorgAll = m.VkorgAll,
                        Mtart = m.Mtart,
                        Ntgew = m.Ntgew,
                        Gewei = m.Gewei,
                        Zzsdpic = m.Zzsdpic,
                        CreatedAt = m.CreatedAt,
                        UpdatedAt = m.UpdatedAt
                    }).ToList();

                    // Counts use the caller's original list, not the distinct one that was sent.
                    // For codes A, A, B with only A returned, RequestedCount is 3, FoundCount is 1
                    // and NotFoundCodes is [B]. Matching compares Matnr with ==, so it is exact
                    // and case-sensitive.
                    return new MaterialValidationResult
                    {
                        IsSuccess = true,
                        ValidatedMaterials = malzemeDtos,
                        RequestedCount = materialCodes.Count,
                        FoundCount = materials.Count,
                        NotFoundCodes = materialCodes.Where(code => !materials.Any(m => m.Matnr == code)).ToList()
                    };
                }
                else
                {
                    // The error body is read before the result is built, so the server's message
                    // ends up in ErrorMessage.
                    var errorContent = await response.Content.ReadAsStringAsync();
                    return new MaterialValidationResult
                    {
                        IsSuccess = false,
                        ErrorMessage = $"API Hatası ({response.StatusCode}): {errorContent}"
                    };
                }
            }
            catch (HttpRequestException httpEx)
            {
                // Network-level failures of the request are reported with the exception's message.
                return new MaterialValidationResult
                {
                    IsSuccess = false,
                    ErrorMessage = $"Bağlantı hatası: {httpEx.Message}"
                };
            }
            catch (TaskCanceledException)
            {
                // TaskCanceledException is caught before the general handler so that timeouts get
                // their own message.
                return new MaterialValidationResult
                {
                    IsSuccess = false,
                    ErrorMessage = "İstek zaman aşımına uğradı."
                };
            }
            catch (ObjectDisposedException)
            {
                return new MaterialValidationResult
                {
                    IsSuccess = false,
                    ErrorMessage = "Service dispose edilmiş."
                };
            }
            catch (Exception ex)
            {
                // Any other exception, including a failure while reading or mapping the response,
                // is reported as unexpected rather than propagated.
                return new MaterialValidationResult
                {
                    IsSuccess = false,
                    ErrorMessage = $"Beklenmeyen hata: {ex.Message}"
                };
            }
        }

        /// <summary>
        /// Malzeme için adet hesaplaması yapar
        /// </summary>
        /// <param name="originalQuantity">Orijinal adet</param>
        /// <param name="material">Malzeme bilgisi</param>
        /// <returns>Hesaplanmış adet</returns>
        public decimal CalculateQuantity(decimal originalQuantity, MalzemeDto material)
        {
            // Without material data no conversion is possible, so the input quantity is returned
            // unchanged.
            if (material == null)
                return originalQuantity;

            // Eğer VRKME != MEINS ise dönüşüm gerekli
            if (!string.Equals(material.Vrkme, material.Meins, StringComparison.OrdinalIgnoreCase))
            {
                // Formül: adet * KATSZ / UMREZ
                if (material.Katsy.HasValue && material.Umrez.HasValue && material.Umrez.Value != 0)
                {
                    // Conversion happens only when Vrkme and Meins differ ignoring case, and Katsy
                    // and a nonzero Umrez are both present; otherwise the original quantity is
                    // returned. Example: 4 × Katsy 3 / Umrez 2 gives 6.
                    decimal calculatedQuantity = originalQuantity * material.Katsy.Value / material.Umrez.Value;
                    
                    // Sondaki ",0" durumunda ',0' kısmını siler
                    string calculatedText = calculatedQuantity.ToString();
                    // The text comes from decimal.ToString with the current culture, so both
                    // checks look for a comma as the decimal separator. A value printed with a
                    // trailing ",0" is already whole, so Math.Floor only drops that digit.
                    if (calculatedText.EndsWith(",0"))
                    {
                        return Math.Floor(calculatedQuantity);
                    }
                    
                    // Ondalık ayracı varsa silmek ve tekrar sayı formatına çevirmek
                    if (calculatedText.Contains(","))
                    {
                        // Any other fractional value is rounded to a whole number with halves away
                        // from zero, so 5 × 1 / 2 = 2,5 becomes 3.
                        return Math.Round(calculatedQuantity, MidpointRounding.AwayFromZero);
                    }
                    
                    // Reached for whole results printed without a comma, and whenever the
                    // culture's separator is not a comma; the exact quotient is then returned.
                    return calculatedQuantity;
                }
            }

            return originalQuantity; // Dönüşüm gerekmiyor
        }

        /// <summary>
        /// Connection test
        /// </summary>
        public async Task<bool> TestConnectionAsync()
        {
            try
            {
                // A disposed service reports no connection without attempting a call.
                if (_disposed)
                    return false;
                    
                // Boş bir liste ile test et
                var testCodes = new List<string> { "TEST_CONNECTION" };
                // A single placeholder code is validated. IsSuccess depends only on the HTTP
                // outcome, so the test passes even when the code is not found.
                var result = await ValidateMaterialsAsync(testCodes);
                return result != null && result.IsSuccess; // Servis başarılı yanıt verdiyse bağlantı OK
            }
            catch
            {
                // ValidateMaterialsAsync already turns its exceptions into results, so this catch
                // only covers anything that still escapes.
                return false;
            }
        }

        /// <summary>
        /// Resources temizle
        /// </summary>
        public void Dispose()
        {
            // The flag is set in finally, so a second Dispose does nothing even if the first one
            // threw while disposing the client.
            if (!_disposed)
            {
                try
                {
                    _httpClient?.Dispose();
                }
                catch (Exception ex)
                {
                    // Dispose sırasında hata olsa bile devam et
                    System.Diagnostics.Debug.WriteLine($"MaterialValidationService dispose hatası: {ex.Message}");
                }
                finally
                {
                    _disposed = true;
                }
            }
        }
    }

    /// <summary>
    /// Malzeme doğrulama sonucu
    /// </summary>
    public class MaterialValidationResult
    {
        /// <summary>
        /// False for empty input, HTTP errors, timeouts, connection failures, disposal and
        /// unexpected exceptions. The counts and lists are filled only on success.
        /// </summary>
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public List<MalzemeDto> ValidatedMaterials { get; set; } = new List<MalzemeDto>();
        public List<string> NotFoundCodes { get; set; } = new List<string>();
        public int RequestedCount { get; set; }
        public int FoundCount { get; set; }
        /// <summary>
        /// Relies on NotFoundCodes being non-null; it starts as an empty list.
        /// </summary>
        public bool HasNotFoundItems => NotFoundCodes.Any();

        /// <summary>
        /// Özet mesaj oluşturur
        /// </summary>
        public string GetSummaryMessage()
        {
            if (!IsSuccess)
                return $"Hata: {ErrorMessage}";

            // Example: 7 of 9 found with X and Y missing gives "Doğrulama tamamlandı. 7/9 malzeme
            // bulundu. Bulunamayan: X, Y".
            return $"Doğrulama tamamlandı. {FoundCount}/{RequestedCount} malzeme bulundu." + 
                   (HasNotFoundItems ? $" Bulunamayan: {string.Join(", ", NotFoundCodes)}" : "");
        }
    }

    /// <summary>
    /// Malzeme doğrulama isteği
    /// </summary>
    public class MaterialValidationRequest
    {
        /// <summary>
        /// Serialized as the POST body in ValidateMaterialsAsync.
        /// </summary>
        public List<string> MaterialCodes { get; set; } = new List<string>();
    }

    /// <summary>
    /// Validation API'den gelen malzeme verisi
    /// </summary>
    public class MalzemeDto
    {
        /// <summary>
        /// CalculateQuantity reads Vrkme and Meins to decide whether to convert, and uses Katsy and
        /// Umrez as multiplier and divisor. ValidateMaterialsAsync matches requested codes against
        /// Matnr.
        /// </summary>
        public int Id { get; set; }
        public string Matnr { get; set; }
        public string Spart { get; set; }
        public string AnaUrunGrubu { get; set; }
        public string AltUrunGrubu { get; set; }
        public string EasyBusbar { get; set; }
        public string EasyList { get; set; }
        public string Tr { get; set; }
        public string En { get; set; }
        public string Ru { get; set; }
        public string It { get; set; }
        public string Vrkme { get; set; }
        public string Msehl { get; set; }
        /// <summary>
        /// Nullable; a missing value here, or a zero Umrez, disables conversion in
        /// CalculateQuantity.
        /// </summary>
        public int? Umrez { get; set; }
        public int? Katsy { get; set; }
        public string Meins { get; set; }
        public string VkorgAll { get; set; }
        public string Mtart { get; set; }
        public decimal? Ntgew { get; set; }
        public string Gewei { get; set; }
        public string Zzsdpic { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
