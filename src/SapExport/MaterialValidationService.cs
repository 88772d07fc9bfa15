/*
 * Checks material codes against an HTTP validation service and returns their master data, and
 * converts a Revit quantity into a sales quantity from a material's unit fields.
 * ValidateMaterialsAsync posts the distinct codes as JSON, maps the response rows into MalzemeDto
 * objects, and reports which requested codes came back. TestConnectionAsync reuses that same call
 * with a placeholder code, and CalculateQuantity is a pure function over one MalzemeDto. Once the
 * service is disposed, the validation calls report failure instead of sending requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Busbar_2025.SapExport.Models;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// Malzeme bilgilerini doğrulama API'si ile iletişim kurar
    /// </summary>
    public class MaterialValidationService : IDisposable
    {
        /// <summary>
        /// Owned by this instance and disposed in Dispose; all requests share its timeout and
        /// Accept header.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly string _validationApiUrl;
        private bool _disposed = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="validationApiUrl">Malzeme doğrulama API URL'i (null ise AppConfiguration'dan okunur)</param>
        public MaterialValidationService(string validationApiUrl = null)
        {
            // A null argument falls back to configuration, and an empty result from either source
            // makes the constructor throw.
            _validationApiUrl = validationApiUrl ?? AppConfiguration.ValidationApiUrl;

            if (string.IsNullOrEmpty(_validationApiUrl))
            {
                throw new ArgumentNullException(nameof(_validationApiUrl), "Validation API URL konfigüre edilmelidir");
            }

            // The timeout comes from configuration. When it elapses, PostAsync throws a
            // TaskCanceledException, which ValidateMaterialsAsync turns into a timeout message.
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(AppConfiguration.ValidationApiTimeoutSeconds)
            };

            _httpClient.DefaultRequestHeaders.Accept.Clear();
            _httpClient.DefaultRequestHeaders.Accept.Add(
                new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Malzeme kodlarını doğrular ve detayları alır
        /// </summary>
        /// <param name="materialCodes">Doğrulanacak malzeme kodları</param>
        /// <returns>Doğrulama sonucu</returns>
        public async Task<MaterialValidationResult> ValidateMaterialsAsync(List<string> materialCodes)
        {
            try
            {
                // Throws inside the try so that the ObjectDisposedException catch below turns it
                // into a failed result; callers never see the exception.
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(MaterialValidationService));
                }

                // A null or empty list returns a failure without a network call.
                if (materialCodes == null || !materialCodes.Any())
                {
                    return new MaterialValidationResult
                    {
                        IsSuccess = false,
                        ErrorMessage = "Malzeme kodu listesi boş."
                    };
                }

                // Duplicates are removed from the request only. RequestedCount and NotFoundCodes
                // still use the original list, so ["A","A","B"] sends two codes but reports
                // RequestedCount 3.
                var request = new MaterialValidationRequest
                {
                    MaterialCodes = materialCodes.Distinct().ToList()
                };

                var jsonContent = JsonConvert.SerializeObject(request);
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // Posts to "/api/malzemeler/validate" under the configured base URL, after passing
                // it through Commands.Helper.ServerUrl.
                var response = await _httpClient.PostAsync(Commands.Helper.ServerUrl($"{_validationApiUrl}/api/malzemeler/validate"), content);

                // A non-success status is not thrown; its body is read and returned as the error
                // text, together with the status code.
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    // The body is expected to be a JSON array containing only the materials that
                    // were found.
                    var materials = JsonConvert.DeserializeObject<List<Malzemeler>>(responseContent);

                    // Copies each response row field by field into a MalzemeDto.
                    var validatedMaterials = materials.Select(m => new MalzemeDto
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

                    // FoundCount counts the returned rows, and NotFoundCodes lists each requested
                    // code with no row of equal Matnr, using exact, case-sensitive matching. For
                    // example, requesting A, B and C with A and C returned gives 2/3 and
                    // NotFoundCodes [B].
                    return new MaterialValidationResult
                    {
                        IsSuccess = true,
                        ValidatedMaterials = validatedMaterials,
                        RequestedCount = materialCodes.Count,
                        FoundCount = materials.Count,
                        NotFoundCodes = materialCodes.Where(code =>
                            !materials.Any(m => m.Matnr == code)).ToList()
                    };
                }
                else
                {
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
                // This catch and the ones below cover connection failures, timeouts, disposal and
                // anything else, such as malformed JSON, so the method always returns a result.
                return new MaterialValidationResult
                {
                    IsSuccess = false,
                    ErrorMessage = "Bağlantı hatası: " + httpEx.Message
                };
            }
            catch (TaskCanceledException)
            {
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
                return new MaterialValidationResult
                {
                    IsSuccess = false,
                    ErrorMessage = "Beklenmeyen hata: " + ex.Message
                };
            }
        }

        /// <summary>
        /// Malzeme için adet hesaplaması yapar
        /// </summary>
        /// <param name="originalQuantity">Orijinal Revit miktarı</param>
        /// <param name="material">Malzeme bilgisi</param>
        /// <returns>Hesaplanmış miktar</returns>
        public decimal CalculateQuantity(decimal originalQuantity, MalzemeDto material)
        {
            // Without material data, the quantity passes through unchanged.
            if (material == null)
                return originalQuantity;

            // Eğer VRKME ile MEINS aynıysa, hesaplama yapmaya gerek yok
            if (string.Equals(material.Vrkme, material.Meins, StringComparison.OrdinalIgnoreCase))
            {
                return originalQuantity;
            }

            // KATSY ve UMREZ varsa hesaplama yap
            if (material.Katsy.HasValue && material.Umrez.HasValue && material.Umrez.Value != 0)
            {
                // Multiplies by Katsy and divides by Umrez. For example, 10 with Katsy 3 and Umrez
                // 4 gives 7.5, while a Umrez of 0 or a missing value falls through to the original
                // quantity.
                decimal calculatedQuantity = (originalQuantity * material.Katsy.Value) / material.Umrez.Value;

                // The text comes from decimal.ToString() with no format, which uses the current
                // culture's decimal separator, so the branches below depend on that culture.
                string calculatedQuantityText = calculatedQuantity.ToString();

                // With a comma separator, a whole result that keeps a fractional scale, such as
                // 10.0 printed as "10,0", is floored to 10.
                if(calculatedQuantityText.EndsWith(",0"))
                {
                    return Math.Floor(calculatedQuantity);
                }
                else if (calculatedQuantityText.Contains(","))
                 {
                    // Other comma-formatted fractions are rounded half away from zero, so 7.5
                    // ("7,5") becomes 8 and 7.4 becomes 7.
                    return Math.Round(calculatedQuantity, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Reached when the text has no comma: whole values printed without a fraction,
                    // or any value under a culture that uses a dot, so 7.5 would be returned
                    // unrounded.
                    return calculatedQuantity;
                }
            }

            // Materials without both factors, or with a zero Umrez, keep the original quantity.
            return originalQuantity;
        }

        /// <summary>
        /// Test amaçlı - sadece API bağlantısını test eder
        /// </summary>
        public async Task<bool> TestConnectionAsync()
        {
            try
            {
                if (_disposed)
                {
                    return false;
                }

                // A placeholder code is enough, because success depends only on the HTTP call
                // working and not on whether the code is found.
                var testMaterials = new List<string> { "TEST_CONNECTION" };
                var testResult = await ValidateMaterialsAsync(testMaterials);

                // A reachable service that rejects the request with a non-success status also
                // yields false.
                return testResult.IsSuccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Kaynakları serbest bırakır
        /// </summary>
        public void Dispose()
        {
            // Guarded so repeated calls do nothing, and the flag is set in finally even if
            // disposing the client throws.
            if (!_disposed)
            {
                try
                {
                    _httpClient?.Dispose();
                }
                catch (Exception)
                {
                    // Dispose sırasında hata olursa ignore et
                }
                finally
                {
                    _disposed = true;
                }
            }
        }
    }

    /// <summary>
    /// Malzeme doğrulama sonucu modeli
    /// </summary>
    public class MaterialValidationResult
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Both lists start empty so HasNotFoundItems and the summary work on results built only
        /// with an error.
        /// </summary>
        public List<MalzemeDto> ValidatedMaterials { get; set; } = new List<MalzemeDto>();
        public List<string> NotFoundCodes { get; set; } = new List<string>();
        public int RequestedCount { get; set; }
        public int FoundCount { get; set; }

        /// <summary>
        /// Bulunamayan malzeme olup olmadığını döndürür
        /// </summary>
        public bool HasNotFoundItems => NotFoundCodes.Any();

        /// <summary>
        /// Özet bilgi döndürür
        /// </summary>
        public string GetSummaryMessage()
        {
            if (!IsSuccess)
            {
                return $"Hata: {ErrorMessage}";
            }

            // For example, 2 of 3 found with code B missing gives "Doğrulama tamamlandı. 2/3
            // malzeme bulundu. Bulunamayan: B".
            string summary = $"Doğrulama tamamlandı. {FoundCount}/{RequestedCount} malzeme bulundu.";

            if (HasNotFoundItems)
            {
                summary += $" Bulunamayan: {string.Join(", ", NotFoundCodes)}";
            }

            return summary;
        }
    }

    /// <summary>
    /// Malzeme doğrulama request modeli
    /// </summary>
    public class MaterialValidationRequest
    {
        /// <summary>
        /// Serialized as-is into the POST body of ValidateMaterialsAsync.
        /// </summary>
        public List<string> MaterialCodes { get; set; } = new List<string>();
    }

    /// <summary>
    /// Doğrulanmış malzeme bilgisi
    /// </summary>
    public class MalzemeDto
    {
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
        /// <summary>
        /// Vrkme and Meins are compared case-insensitively by CalculateQuantity; when they are
        /// equal, no conversion is applied.
        /// </summary>
        public string Vrkme { get; set; }
        public string Msehl { get; set; }
        /// <summary>
        /// Umrez is the divisor and Katsy the multiplier in CalculateQuantity. Both must have a
        /// value, and Umrez must be nonzero, for any conversion to happen.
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
