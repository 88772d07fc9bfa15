/*
 * Fetches module values for a code from an HTTP JSON service and stores them in a hierarchy
 * dictionary under keys ending in _RD. AddRdValues takes the code as an int or reads it from
 * "SAPCode". It calls GetModuleConfiguration, which caches results per code, then calls
 * GetBusbarDimensions with three values from a second dictionary, and writes the results.
 * ConvertRdValuesToNormalValues later copies a dictionary and moves the four _RD entries onto
 * their base keys. Every call blocks until the service answers, and failures are shown in a
 * MessageBox and returned as null or false.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Windows;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Services
{
    /// <summary>
    /// SAP Kodu bazlı modül bilgileri ve RD değerlerini yöneten helper sınıfı
    /// </summary>
    public static class ModuleCodeConfigHelper
    {
        /// <summary>
        /// One static client is reused for both endpoints instead of a new one per request.
        /// </summary>
        private static HttpClient httpClient = new HttpClient();
        private static string apiBaseUrl = "http://203.0.113.10:5253/api/product";
        
        // API'den gelen modül bilgilerini cache'lemek için
        private static Dictionary<string, RModuleDto> cachedConfigurations = new Dictionary<string, RModuleDto>();

        /// <summary>
        /// Runs once before first use. A request that takes longer than 30 seconds throws, and the
        /// callers' catch blocks turn that into a message.
        /// </summary>
        static ModuleCodeConfigHelper()
        {
            // HttpClient ayarlarını yapılandır
            httpClient.Timeout = TimeSpan.FromSeconds(30);
            // The default Accept list is cleared first so that application/json is the only media
            // type requested.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Belirtilen SAP kodu için modül bilgilerini API'den getirir
        /// </summary>
        /// <param name="sapCode">SAP Kodu (örn: 70015513)</param>
        /// <returns>Modül bilgileri</returns>
        public static RModuleDto GetModuleConfiguration(int sapCode)
        {
            // The int becomes the cache key, so 123 becomes "123". Only non-null successful
            // results are stored and nothing is removed: a code that failed is requested again on
            // the next call, while a cached code is never refreshed.
            string sapCodeStr = sapCode.ToString();
            // Cache'de varsa direkt dön
            if (cachedConfigurations.ContainsKey(sapCodeStr))
            {
                return cachedConfigurations[sapCodeStr];
            }

            try
            {                
                string requestUrl = $"{apiBaseUrl}/RModule";
                // The body is {"sapCode":"123"}. The code is sent as a JSON string, and the key
                // keeps its lower-case name because no naming policy is set.
                var requestData = new SapCodeDto
                {
                    sapCode = sapCodeStr // String olarak gönder
                };
                
                string jsonData = JsonSerializer.Serialize(requestData);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                
                // Blocks the calling thread until the response arrives or the timeout ends.
                System.Net.Http.HttpResponseMessage response = httpClient.PostAsync(requestUrl, content).GetAwaiter().GetResult();
                
                if (response.IsSuccessStatusCode)
                {
                    string responseContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    
                    try
                    {
                        var options = new JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        };
                        
                        // Case-insensitive matching accepts any casing of ANMA_AKIMI and
                        // AKIM_TANIMI. Both must be JSON numbers, since quoted numbers raise a
                        // JsonException that is caught below. A body of just null deserializes to
                        // null and ends in a silent null return.
                        var moduleConfig = JsonSerializer.Deserialize<RModuleDto>(responseContent, options);
                        if (moduleConfig != null)
                        {
                            cachedConfigurations[sapCodeStr] = moduleConfig;
                            return moduleConfig;
                        }
                    }
                    catch (Exception jsonEx)
                    {
                        MessageBox.Show($"RModule JSON hatası: {jsonEx.Message}");
                    }
                }
                else
                {
                    MessageBox.Show($"API yanıt hatası: {response.StatusCode} - {response.ReasonPhrase}");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Modül konfigürasyonu alınırken hata: {ex.Message}");
            }
            
            return null;
        }
        
        /// <summary>
        /// Busbar boyutlarını API'den getirir
        /// </summary>
        private static BusbarDimensionsDto GetBusbarDimensions(int anmaAkimi, int akimTanimi, string anaUrunGrubu, string iletkenCinsi, string iletkenSayisi)
        {
            try
            {
                string requestUrl = $"{apiBaseUrl}/width-height";
                
                // An anonymous object whose upper-case property names become the JSON keys. Both
                // module values are sent as strings, so 250 is sent as "250".
                var requestData = new
                {
                    ANMA_AKIMI = anmaAkimi.ToString(), // INT'i STRING'e çevir
                    AKIM_TANIMI = akimTanimi.ToString(), // INT'i STRING'e çevir
                    ANA_URUN_GRUBU = anaUrunGrubu,
                    ILETKEN_CINSI = iletkenCinsi,
                    ILETKEN_SAYISI = iletkenSayisi
                };
                
                string jsonData = JsonSerializer.Serialize(requestData);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                
                System.Net.Http.HttpResponseMessage response = httpClient.PostAsync(requestUrl, content).GetAwaiter().GetResult();
                
                if (response.IsSuccessStatusCode)
                {
                    string responseContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    
                    try
                    {
                        var options = new JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        };
                        
                        // Returned even when the response lacks the fields; those stay null, and
                        // AddRdValues stores them as null entries.
                        var dimensions = JsonSerializer.Deserialize<BusbarDimensionsDto>(responseContent, options);
                        return dimensions;
                    }
                    catch (Exception jsonEx)
                    {
                        MessageBox.Show($"Width-Height JSON hatası: {jsonEx.Message}");
                    }
                }
                else
                {
                    MessageBox.Show($"Busbar boyutları API yanıt hatası: {response.StatusCode} - {response.ReasonPhrase}");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Busbar boyutları alınırken hata: {ex.Message}");
            }
            
            // Null is returned for a thrown request, an error status or a JSON error, each already
            // shown to the user. A body of null also yields null, without any message.
            return null;
        }

        /// <summary>
        /// SAP kodu için modül bilgilerini alıp rootValues'a RD değerlerini ekler
        /// </summary>
        /// <param name="sapCode">SAP Kodu (örn: 70015513)</param>
        /// <param name="rootValues">Hiyerarşi değerlerini içeren dictionary</param>
        /// <param name="originalRootValues">ANA_URUN_GRUBU, ILETKEN_CINSI, ILETKEN_SAYISI için orijinal değerler</param>
        /// <returns>İşlem başarılı ise true</returns>
        public static bool AddRdValues(int sapCode, Dictionary<string, object> rootValues, Dictionary<string, object> originalRootValues = null)
        {
            // rootValues is written only after every check below passes, so an early false return
            // leaves it unchanged.
            if (rootValues == null)
            {
                MessageBox.Show($"rootValues parametresi null olamaz!");
                return false;
            }

            try
            {                
                var moduleConfig = GetModuleConfiguration(sapCode);
                if (moduleConfig == null)
                {
                    MessageBox.Show($"SAP Kodu {sapCode} için modül bilgisi alınamadı!");
                    return false;
                }

                string anaUrunGrubu = null;
                string iletkenCinsi = null;
                string iletkenSayisi = null;
                
                // originalRootValues is effectively required. When it is null, all three strings
                // stay null and the ANA_URUN_GRUBU check fails. Values are taken with ToString, so
                // the number 3 becomes "3", and a key holding null counts as missing.
                if (originalRootValues != null)
                {                    
                    anaUrunGrubu = originalRootValues.ContainsKey("ANA_URUN_GRUBU") 
                        ? originalRootValues["ANA_URUN_GRUBU"]?.ToString() 
                        : null;
                    iletkenCinsi = originalRootValues.ContainsKey("ILETKEN_CINSI") 
                        ? originalRootValues["ILETKEN_CINSI"]?.ToString() 
                        : null;
                    iletkenSayisi = originalRootValues.ContainsKey("ILETKEN_SAYISI") 
                        ? originalRootValues["ILETKEN_SAYISI"]?.ToString() 
                        : null;
                }

                if (string.IsNullOrEmpty(anaUrunGrubu))
                {
                    MessageBox.Show($"ANA_URUN_GRUBU değeri bulunamadı!");
                    return false;
                }
                if (string.IsNullOrEmpty(iletkenCinsi))
                {
                    MessageBox.Show($"ILETKEN_CINSI değeri bulunamadı!");
                    return false;
                }
                if (string.IsNullOrEmpty(iletkenSayisi))
                {
                    MessageBox.Show($"ILETKEN_SAYISI değeri bulunamadı!");
                    return false;
                }
                                
                // A failed dimension lookup does not stop the method. It still returns true, with
                // both dimension entries set to null.
                var busbarDimensions = GetBusbarDimensions(
                    moduleConfig.ANMA_AKIMI, 
                    moduleConfig.AKIM_TANIMI, 
                    anaUrunGrubu, 
                    iletkenCinsi, 
                    iletkenSayisi
                );
                
                // RD değerlerini rootValues'a ekle
                rootValues["ANMA_AKIMI_RD"] = moduleConfig.ANMA_AKIMI;
                // ANMA_AKIMI_RD above is stored as a boxed int, while AKIM_TANIMI_RD is stored as
                // a string, so readers must expect different types.
                rootValues["AKIM_TANIMI_RD"] = moduleConfig.AKIM_TANIMI.ToString();
                
                if (busbarDimensions != null)
                {
                    // Only whole-number text parses: "120" becomes 120, while "120.5" or an empty
                    // string gives null.
                    if (int.TryParse(busbarDimensions.BUSBAR_GENISLIK, out int genislik))
                    {
                        rootValues["BUSBAR_GENISLIK_RD"] = genislik;
                    }
                    else
                    {
                        // Parse edilemiyorsa null ata
                        rootValues["BUSBAR_GENISLIK_RD"] = null;
                    }
                    
                    if (int.TryParse(busbarDimensions.BUSBAR_YUKSEKLIK, out int yukseklik))
                    {
                        rootValues["BUSBAR_YUKSEKLIK_RD"] = yukseklik;
                    }
                    else
                    {
                        // Parse edilemiyorsa null ata
                        rootValues["BUSBAR_YUKSEKLIK_RD"] = null;
                    }
                }
                else
                {
                    // The user can see two messages for one failure: one from GetBusbarDimensions
                    // and then this one.
                    MessageBox.Show($"Busbar boyutları alınamadı! RD değerleri NULL olarak ayarlanacak.");
                    rootValues["BUSBAR_GENISLIK_RD"] = null;
                    rootValues["BUSBAR_YUKSEKLIK_RD"] = null;
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"AddRdValues hatası: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Modül kodu için rootValues içindeki SAPCode değeri ile RD değerlerini ekler
        /// </summary>
        /// <param name="moduleCode">Modül kodu (örn: "117/A")</param>
        /// <param name="rootValues">Hiyerarşi değerlerini içeren dictionary</param>
        /// <param name="originalRootValues">ANA_URUN_GRUBU, ILETKEN_CINSI, ILETKEN_SAYISI için orijinal değerler</param>
        /// <returns>İşlem başarılı ise true</returns>
        public static bool AddRdValues(string moduleCode, Dictionary<string, object> rootValues, Dictionary<string, object> originalRootValues = null)
        {
            // moduleCode only has to be non-empty and is used in messages. The code that is looked
            // up comes from rootValues["SAPCode"].
            if (string.IsNullOrEmpty(moduleCode))
            {
                MessageBox.Show($"Modül kodu boş olamaz!");
                return false;
            }

            if (rootValues == null)
            {
                MessageBox.Show($"rootValues parametresi null olamaz!");
                return false;
            }

            if (!rootValues.ContainsKey("SAPCode") || rootValues["SAPCode"] == null)
            {
                MessageBox.Show($"Modül kodu '{moduleCode}' için SAPCode bulunamadı!");
                return false;
            }

            int sapCode;
            // A boxed int is used directly. Any other value is parsed from its ToString, so "123"
            // and a boxed long 123 both work, while "12A" fails with a message.
            if (rootValues["SAPCode"] is int directInt)
            {
                sapCode = directInt;
            }
            else if (!int.TryParse(rootValues["SAPCode"].ToString(), out sapCode))
            {
                MessageBox.Show($"SAPCode dönüştürülemedi! Değer: {rootValues["SAPCode"]}");
                return false;
            }
            return AddRdValues(sapCode, rootValues, originalRootValues);
        }

        /// <summary>
        /// RD değerleri normal değerlere dönüştürür
        /// </summary>
        public static bool ConvertRdValuesToNormalValues(Dictionary<string, object> sourceValues, Dictionary<string, object> destinationValues)
        {
            // Returns false without changes when either dictionary is null; otherwise
            // destinationValues is modified in place.
            if (sourceValues == null || destinationValues == null)
                return false;

            bool hasConversion = false;

            // Every key not ending in _RD is copied first, overwriting the destination's value;
            // all _RD keys are skipped in this loop.
            foreach (var kvp in sourceValues)
            {
                if (!kvp.Key.EndsWith("_RD"))
                {
                    if (destinationValues.ContainsKey(kvp.Key))
                    {
                        destinationValues[kvp.Key] = kvp.Value;
                    }
                    else
                    {
                        destinationValues.Add(kvp.Key, kvp.Value);
                    }
                }
            }

            // Runs after the copy so that RD values win. With source ANMA_AKIMI 100 and
            // ANMA_AKIMI_RD 250, the destination ends with ANMA_AKIMI 250. A null RD value is
            // copied too, since only the presence of the key is tested.
            if (sourceValues.ContainsKey("ANMA_AKIMI_RD"))
            {
                var value = sourceValues["ANMA_AKIMI_RD"];
                if (destinationValues.ContainsKey("ANMA_AKIMI"))
                    destinationValues["ANMA_AKIMI"] = value;
                else
                    destinationValues.Add("ANMA_AKIMI", value);
                hasConversion = true;
            }
            if (sourceValues.ContainsKey("AKIM_TANIMI_RD"))
            {
                if (destinationValues.ContainsKey("AKIM_TANIMI"))
                    destinationValues["AKIM_TANIMI"] = sourceValues["AKIM_TANIMI_RD"];
                else
                    destinationValues.Add("AKIM_TANIMI", sourceValues["AKIM_TANIMI_RD"]);
                hasConversion = true;
            }
            if (sourceValues.ContainsKey("BUSBAR_GENISLIK_RD"))
            {
                var value = sourceValues["BUSBAR_GENISLIK_RD"];
                if (destinationValues.ContainsKey("BUSBAR_GENISLIK"))
                    destinationValues["BUSBAR_GENISLIK"] = value;
                else
                    destinationValues.Add("BUSBAR_GENISLIK", value);
                hasConversion = true;
            }
            if (sourceValues.ContainsKey("BUSBAR_YUKSEKLIK_RD"))
            {
                var value = sourceValues["BUSBAR_YUKSEKLIK_RD"];
                if (destinationValues.ContainsKey("BUSBAR_YUKSEKLIK"))
                    destinationValues["BUSBAR_YUKSEKLIK"] = value;
                else
                    destinationValues.Add("BUSBAR_YUKSEKLIK", value);
                hasConversion = true;
            }
            

            // True when at least one of the four mapped _RD keys is in the source. Any other _RD
            // key is dropped and does not count.
            return hasConversion;
        }
    }

    // DTO Classes for API Communication
    public class RModuleDto
    {
        public int ANMA_AKIMI { get; set; }
        public int AKIM_TANIMI { get; set; }
    }

    /// <summary>
    /// Same key names as the anonymous body built in GetBusbarDimensions, with every value as a
    /// string.
    /// </summary>
    public class BusbarDimensionsRequestDto
    {
        public string ANMA_AKIMI { get; set; }
        public string AKIM_TANIMI { get; set; }
        public string ANA_URUN_GRUBU { get; set; }
        public string ILETKEN_CINSI { get; set; }
        public string ILETKEN_SAYISI { get; set; }
    }

    /// <summary>
    /// Dimensions arrive as text and are parsed to int by AddRdValues.
    /// </summary>
    public class BusbarDimensionsDto
    {
        public string BUSBAR_GENISLIK { get; set; }
        public string BUSBAR_YUKSEKLIK { get; set; }
    }

    public class SapCodeDto
    {
        public string sapCode { get; set; }
    }
}
