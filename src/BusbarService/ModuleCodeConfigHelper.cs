using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Windows.Forms;

namespace Busbar_2025.EasyBusbarEntegration.Services
{
    /// <summary>
    /// Module Code'dan merkezi API ile RD değerlerini dolduran yardımcı sınıf
    /// </summary>
    public static class ModuleCodeConfigHelper
    {
        // HttpClient instance (reuse for better performance)
        private static readonly HttpClient httpClient = new HttpClient();

        // API base URL
        private static readonly string apiBaseUrl = "http://203.0.113.10:5021/api/products";

        // Önbellek - API'den tekrar tekrar veri çekmemek için
        private static Dictionary<string, RModuleDto> cachedConfigurations =
            new Dictionary<string, RModuleDto>();

        /// <summary>
        /// Runs once before first use, so timeout and headers are fixed before any request.
        /// HttpClient rejects Timeout changes after it has sent a request.
        /// </summary>
        static ModuleCodeConfigHelper()
        {
            // HttpClient'ı zaman aşımı ile yapılandır
            httpClient.Timeout = TimeSpan.FromSeconds(30);

            // Json Accept başlığını ayarla
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(
                new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// A new dictionary is built on every call. For example, "R12" yields ANMA_AKIMI 12 and
        /// AKIM_TANIMI 1250.
        /// </summary>
        private static Dictionary<string, RModuleDto> GetDefaultConfigurations()
        {
            return new Dictionary<string, RModuleDto>
            {
                { "R12", new RModuleDto { ANMA_AKIMI = 12, AKIM_TANIMI = 1250 } },
                { "R08", new RModuleDto { ANMA_AKIMI = 8, AKIM_TANIMI = 800 } },
                { "R16", new RModuleDto { ANMA_AKIMI = 16, AKIM_TANIMI = 1600 } },
                { "R20", new RModuleDto { ANMA_AKIMI = 20, AKIM_TANIMI = 2000 } },
                { "R25", new RModuleDto { ANMA_AKIMI = 25, AKIM_TANIMI = 2500 } }
            };
        }

        /// <summary>
        /// SAP Code'a göre modül konfigürasyonunu merkezi API'den getir
        /// </summary>
        /// <param name="sapCode">SAP Code</param>
        /// <returns>Modül konfigürasyonu</returns>
        public static RModuleDto GetModuleConfiguration(int sapCode)
        {
            // String'e çevir (önbellek key'i için)
            string sapCodeStr = sapCode.ToString();

            // Önbellekte var mı kontrol et
            if (cachedConfigurations.ContainsKey(sapCodeStr))
            {
                // A hit returns the same instance every time, including a static fallback cached
                // below. A code that once fell back stays on static values for the rest of the
                // process and never reaches the API again.
                return cachedConfigurations[sapCodeStr];
            }

            try
            {
                // API endpoint URL'si
                string apiUrl = $"{apiBaseUrl}/RModule";

                // Request oluştur
                var request = new SapCodeDto { sapCode = sapCodeStr };
                // Serialized with default options, the body is {"sapCode":"123"} for code 123,
                // keeping the property's exact casing.
                var content = new StringContent(
                    JsonSerializer.Serialize(request),
                    System.Text.Encoding.UTF8,
                    "application/json");

                // Direkt sync şekilde istek yap
                var response = httpClient.PostAsync(Busbar_2025.Commands.Helper.ServerUrl(apiUrl), content).GetAwaiter().GetResult();

                // The POST above blocks the calling thread for up to the 30-second timeout. A
                // non-success status skips to the fallback without a message.
                if (response.IsSuccessStatusCode)
                {
                    var jsonContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    try
                    {
                        // Matching is case-insensitive, but the ints must arrive as JSON numbers.
                        // A quoted number throws and lands in the catch below.
                        var config = JsonSerializer.Deserialize<RModuleDto>(
                            jsonContent,
                            new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                        // Önbelleğe ekle
                        cachedConfigurations[sapCodeStr] = config;


                        return config;
                    }
                    catch (Exception jsonEx)
                    {
                        // After a JSON error, execution continues to the static fallback.
                        MessageBox.Show($"RModule JSON hatası: {jsonEx.Message}");
                    }
                }

                // API'den gerçek veriyi çekemedikse, statik verilerden al
                string moduleCode = GetModuleCodeFromSapCode(sapCode);
                // Only SAP codes in the mapping have a fallback. Other codes return null uncached,
                // so the next call tries the API again.
                if (!string.IsNullOrEmpty(moduleCode))
                {
                    var defaultConfigs = GetDefaultConfigurations();
                    if (defaultConfigs.ContainsKey(moduleCode))
                    {
                        // Caching the static entry stops later calls from retrying the API for
                        // this SAP code.
                        cachedConfigurations[sapCodeStr] = defaultConfigs[moduleCode];
                        return defaultConfigs[moduleCode];
                    }
                }
            }
            catch (Exception ex)
            {
                // Timeouts and connection failures land here. The message is shown, then the same
                // static fallback is tried.
                MessageBox.Show($"Error fetching module configuration: {ex.Message}");

                // Hata durumunda varsayılan değerleri döndür
                string moduleCode = GetModuleCodeFromSapCode(sapCode);
                if (!string.IsNullOrEmpty(moduleCode))
                {
                    var defaultConfigs = GetDefaultConfigurations();
                    if (defaultConfigs.ContainsKey(moduleCode))
                    {
                        cachedConfigurations[sapCodeStr] = defaultConfigs[moduleCode];
                        return defaultConfigs[moduleCode];
                    }
                }
            }

            // Reached only when the API failed and the code has no static entry. Nothing is
            // cached.
            return null;
        }

        /// <summary>
        /// Anma akımı, akım tanımı, ve diğer parametrelere göre Busbar boyutlarını getir
        /// </summary>
        private static BusbarDimensionsDto GetBusbarDimensions(
            int anmaAkimi, int akimTanimi, string anaUrunGrubu,
            string iletkenCinsi, string iletkenSayisi)
        {
            try
            {
                string apiUrl = $"{apiBaseUrl}/width-height";

                // Request oluştur
                var request = new BusbarDimensionsRequestDto
                {
                    ANMA_AKIMI = anmaAkimi.ToString(),
                    AKIM_TANIMI = akimTanimi.ToString(),
                    ANA_URUN_GRUBU = anaUrunGrubu,
                    ILETKEN_CINSI = iletkenCinsi,
                    ILETKEN_SAYISI = iletkenSayisi
                };

                // The request sends every field as a string, so currents 12 and 1250 go out as
                // "12" and "1250".
                var content = new StringContent(
                    JsonSerializer.Serialize(request),
                    System.Text.Encoding.UTF8,
                    "application/json");

                // Direkt sync şekilde istek yap
                var response = httpClient.PostAsync(Busbar_2025.Commands.Helper.ServerUrl(apiUrl), content).GetAwaiter().GetResult();

                if (response.IsSuccessStatusCode)
                {
                    var jsonContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    try
                    {
                        var dimensions = JsonSerializer.Deserialize<BusbarDimensionsDto>(
                            jsonContent,
                            new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                        return dimensions;
                    }
                    catch (Exception jsonEx)
                    {
                        MessageBox.Show($"Width-Height JSON hatası: {jsonEx.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"GetBusbarDimensions hatası: {ex.Message}");
            }

            // Null on any failure. AddRdValues then substitutes 161 and 150.
            return null;
        }

        private static RModuleDto GetDefaultModuleConfig(int sapCode)
        {
            string moduleCode = GetModuleCodeFromSapCode(sapCode);
            if (!string.IsNullOrEmpty(moduleCode))
            {
                var defaultConfigs = GetDefaultConfigurations();
                if (defaultConfigs.ContainsKey(moduleCode))
                {
                    return defaultConfigs[moduleCode];
                }
            }
            return null;
        }

        /// <summary>
        /// Several SAP codes can map to one module code; two entries map to "R20". Unknown codes
        /// return null.
        /// </summary>
        private static string GetModuleCodeFromSapCode(int sapCode)
        {
            // SAP Code'dan Module Code'a geçiş için bilinen kodlar
            var sapToModuleMapping = new Dictionary<int, string>
            {
                { 3015757, "R08" }, // R08
                { 3015780, "R12" }, // R12
                { 3015781, "R16" }, // R16
                { 3015782, "R20" }, // R20
                { 3015783, "R25" }, // R25
                { 3016690, "R20" }, // R20 320 ÇIKIŞ     
            };

            if (sapToModuleMapping.ContainsKey(sapCode))
            {
                return sapToModuleMapping[sapCode];
            }
            return null;
        }

        /// <summary>
        /// Sağlanan anma akımı, akım tanımı değerleri ve diğer parametrelere göre genişlik ve yükseklik bilgilerini getirir
        /// </summary>
        public static bool AddRdValues(int sapCode, Dictionary<string, object> rootValues, Dictionary<string, object> originalRootValues = null)
        {
            // Returns false without writing anything when rootValues is null.
            if (rootValues == null)
                return false;

            try
            {
                // SAP Code'dan modül konfigürasyonu getir
                RModuleDto config = GetModuleConfiguration(sapCode);

                // Returns false with rootValues untouched. The string overload then falls back to
                // its module-code table.
                if (config == null)
                {
                    return false;
                }

                // R modülünden gelen sabit değerler
                int anmaAkimi = config.ANMA_AKIMI;
                int akimTanimi = config.AKIM_TANIMI;


                // ADIM 1: Tek tip ve çaplı ürünler için önceki ürün bilgilerini topla
                // İlmik/ Busbar form'undan gelen önceki değerleri kullan
                string anaUrunGrubu = originalRootValues?.ContainsKey("ANA_URUN_GRUBU") == true
                    ? originalRootValues["ANA_URUN_GRUBU"]?.ToString()
                    : "KX";

                // Each default ("KX", "Al", "05") applies only when the key is absent or the
                // dictionary is null. A key present with a null value passes null on to the
                // request.
                string iletkenCinsi = originalRootValues?.ContainsKey("ILETKEN_CINSI") == true
                    ? originalRootValues["ILETKEN_CINSI"]?.ToString()
                    : "Al";

                string iletkenSayisi = originalRootValues?.ContainsKey("ILETKEN_SAYISI") == true
                    ? originalRootValues["ILETKEN_SAYISI"]?.ToString()
                    : "05";

                // ADIM 2: width-heigth API'den genişlik ve yükseklik değerlerini al
                // Önceki ürün bilgileri + R modülünden gelen akım değerleri ile
                var busbarDimensions = GetBusbarDimensions(
                    anmaAkimi, akimTanimi, anaUrunGrubu, iletkenCinsi, iletkenSayisi);

                // R modülünden gelen akım değerlerini "_RD" soneki ile kaydet
                rootValues["ANMA_AKIMI_RD"] = anmaAkimi;
                // The types differ on purpose: ANMA_AKIMI_RD is stored as an int and
                // AKIM_TANIMI_RD as a string. Readers must expect those types.
                rootValues["AKIM_TANIMI_RD"] = akimTanimi.ToString(); // String olarak kaydet

                // width-heigth API'den gelen değerlere göre genişlik ve yükseklik değerlerini ayarla
                if (busbarDimensions != null)
                {
                    // width-heigth API'den dönen bilgileri "_RD" soneki ile ekle
                    if (int.TryParse(busbarDimensions.BUSBAR_GENISLIK, out int genislik))
                        rootValues["BUSBAR_GENISLIK_RD"] = genislik;
                    else
                        rootValues["BUSBAR_GENISLIK_RD"] = null;

                    // An unparseable or null dimension string stores null here rather than
                    // 161/150. The defaults apply only when the whole DTO is null.
                    if (int.TryParse(busbarDimensions.BUSBAR_YUKSEKLIK, out int yukseklik))
                        rootValues["BUSBAR_YUKSEKLIK_RD"] = yukseklik;
                    else
                        rootValues["BUSBAR_YUKSEKLIK_RD"] = null;
                }
                else
                {
                    // Varsayılan değerler
                    rootValues["BUSBAR_GENISLIK_RD"] = 161;
                    rootValues["BUSBAR_YUKSEKLIK_RD"] = 150;
                }
                // Also returns true when the dimensions are the 161/150 defaults, so callers
                // cannot tell API data from defaults.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"AddRdValues hatası: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Module Code'a göre RD değerlerini ekle
        /// </summary>
        /// <param name="moduleCode">Module Code (R12, R08, R16 gibi)</param>
        /// <param name="rootValues">Doldurulacak RD değerleri</param>
        /// <returns>İşlem başarılı mı</returns>
        public static bool AddRdValues(string moduleCode, Dictionary<string, object> rootValues)
        {
            if (string.IsNullOrEmpty(moduleCode) || rootValues == null)
                return false;

            // SAP Code'u varsayılan değerler için kullan
            if (rootValues.ContainsKey("SAPCode") && rootValues["SAPCode"] != null)
            {
                // The value may be stored as an int or a string, so it is converted through
                // ToString before parsing.
                if (int.TryParse(rootValues["SAPCode"]?.ToString(), out int sapCode))
                {
                    // SAP Code ile API'den getir
                    if (AddRdValues(sapCode, rootValues))
                        return true;
                }
            }

            // API'den alınamadıysa/SAP Code yoksa (yedek çözüm)
            return AddDefaultRdValues(moduleCode, rootValues);
        }

        /// <summary>
        /// The lookup is case-sensitive, so "r12" finds nothing and returns false without writing
        /// anything. Dimensions are always the 161/150 defaults here.
        /// </summary>
        private static bool AddDefaultRdValues(string moduleCode, Dictionary<string, object> rootValues)
        {
            var defaultConfigs = GetDefaultConfigurations();
            if (defaultConfigs.ContainsKey(moduleCode))
            {
                var config = defaultConfigs[moduleCode];
                rootValues["ANMA_AKIMI_RD"] = config.ANMA_AKIMI;
                rootValues["AKIM_TANIMI_RD"] = config.AKIM_TANIMI.ToString();
                rootValues["BUSBAR_GENISLIK_RD"] = 161; // Varsayılan değer
                rootValues["BUSBAR_YUKSEKLIK_RD"] = 150; // Varsayılan değer
                return true;
            }
            return false;
        }

        /// <summary>
        /// RD değerlerini kullan, sonra normal değerlere dönüştür
        /// </summary>
        /// <param name="sourceValues">Kaynak değerler (_RD soneki içerenler)</param>
        /// <param name="destinationValues">Hedef değerler (normal ANMA_AKIMI gibi)</param>
        /// <returns>Dönüşüm başarılı mı</returns>
        public static bool ConvertRdValuesToNormalValues(Dictionary<string, object> sourceValues, Dictionary<string, object> destinationValues)
        {
            if (sourceValues == null || destinationValues == null)
                return false;

            // Only the four RD renames set this flag. Plain keys copied in the loop do not, so the
            // result is false when no RD key exists, even if values were copied.
            bool anyValueSet = false;

            // Öncelikle _RD soneki olmayan tüm değerleri kopyala
            foreach (var kvp in sourceValues)
            {
                // Keys ending in "_RD" are not copied under their own name. Only the four handled
                // below are carried over, renamed; any other RD key is dropped.
                if (!kvp.Key.EndsWith("_RD")) // Sadece normal değerleri aktar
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

            // ANMA_AKIMI_RD değerini ANMA_AKIMI olarak aktar
            if (sourceValues.ContainsKey("ANMA_AKIMI_RD"))
            {
                // Plain keys were copied first, so if the source also holds a plain ANMA_AKIMI,
                // this RD value overwrites it. The same ordering applies to the three blocks
                // below.
                var value = sourceValues["ANMA_AKIMI_RD"];
                if (destinationValues.ContainsKey("ANMA_AKIMI"))
                {
                    destinationValues["ANMA_AKIMI"] = value;
                    anyValueSet = true;
                }
                else
                {
                    destinationValues.Add("ANMA_AKIMI", value);
                    anyValueSet = true;
                }
            }

            // AKIM_TANIMI_RD değerini AKIM_TANIMI olarak aktar
            if (sourceValues.ContainsKey("AKIM_TANIMI_RD"))
            {
                if (destinationValues.ContainsKey("AKIM_TANIMI"))
                {
                    destinationValues["AKIM_TANIMI"] = sourceValues["AKIM_TANIMI_RD"];
                    anyValueSet = true;
                }
                else
                {
                    destinationValues.Add("AKIM_TANIMI", sourceValues["AKIM_TANIMI_RD"]);
                    anyValueSet = true;
                }
            }

            // Genişlik ve yükseklik değerlerini de aktar (hedef sınıfların beklediği formatda)
            if (sourceValues.ContainsKey("BUSBAR_GENISLIK_RD"))
            {
                // A null written at the parse step is propagated as null.
                var value = sourceValues["BUSBAR_GENISLIK_RD"];
                if (destinationValues.ContainsKey("BUSBAR_GENISLIK"))
                {
                    destinationValues["BUSBAR_GENISLIK"] = value;
                    anyValueSet = true;
                }
                else
                {
                    destinationValues.Add("BUSBAR_GENISLIK", value);
                    anyValueSet = true;
                }
            }

            if (sourceValues.ContainsKey("BUSBAR_YUKSEKLIK_RD"))
            {
                var value = sourceValues["BUSBAR_YUKSEKLIK_RD"];
                if (destinationValues.ContainsKey("BUSBAR_YUKSEKLIK"))
                {
                    destinationValues["BUSBAR_YUKSEKLIK"] = value;
                    anyValueSet = true;
                }
                else
                {
                    destinationValues.Add("BUSBAR_YUKSEKLIK", value);
                    anyValueSet = true;
                }
            }

            return anyValueSet;
        }
    }

    /// <summary>
    /// API'den dönen RModule konfigürasyon bilgileri
    /// </summary>
    public class RModuleBasicDto
    {
        public int ANMA_AKIMI { get; set; }
        public int AKIM_TANIMI { get; set; }
    }

    // API'den dönen RModule DTO
    public class RModuleDto
    {
        public int ANMA_AKIMI { get; set; }
        public int AKIM_TANIMI { get; set; }
    }

    // width-heigth endpoint için istek modeli
    public class BusbarDimensionsRequestDto
    {
        public string ANMA_AKIMI { get; set; }
        public string AKIM_TANIMI { get; set; }
        public string ANA_URUN_GRUBU { get; set; }
        public string ILETKEN_CINSI { get; set; }
        public string ILETKEN_SAYISI { get; set; }
    }

    // width-heigth API'nin döndürdüğü sonuç
    public class BusbarDimensionsDto
    {
        /// <summary>
        /// Kept as strings; AddRdValues parses them to int.
        /// </summary>
        public string BUSBAR_GENISLIK { get; set; }
        public string BUSBAR_YUKSEKLIK { get; set; }
    }

    // SAP Code isteği modeli
    public class SapCodeDto
    {
        /// <summary>
        /// The lowercase name is what appears in the JSON body.
        /// </summary>
        public string sapCode { get; set; }
    }
}
