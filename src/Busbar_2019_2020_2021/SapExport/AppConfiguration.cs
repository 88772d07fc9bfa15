using System.Collections.Generic;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// SAP Export uygulama konfigürasyon sabitleri
    /// Tüm magic değerler buradan yönetilir
    /// </summary>
    public static class AppConfiguration
    {
        // ========== API Configuration ==========
        /// <summary>
        /// Varyant validation API URL'i
        /// </summary>
        public static readonly string ValidationApiUrl = "http://203.0.113.10:5266";
        
        /// <summary>
        /// Pre-Validation API URL'i
        /// </summary>
        public static readonly string PreValidationApiUrl = "http://203.0.113.10:5253";
        
        /// <summary>
        /// SAP Export API base URL'i
        /// </summary>
        public static readonly string SapApiBaseUrl = "http://203.0.113.10:5266";
        
        /// <summary>
        /// SAP API timeout süresi (saniye)
        /// </summary>
        public static readonly int SapApiTimeoutSeconds = 120;
        
        /// <summary>
        /// Validation API timeout süresi (saniye)
        /// </summary>
        public static readonly int ValidationApiTimeoutSeconds = 30;
        
        // ========== Busbar Filtering ==========
        /// <summary>
        /// Busbar quantities için filtreleme kriterleri
        /// </summary>
        public static readonly BusbarFilterCriteria BusbarFilter = new BusbarFilterCriteria
        {
            RequiredSpartValue = "10",
            RequiredStraightValue = 1,
            RequiredParameterNames = new List<string> { "LineId", "Spart", "Straight" }
        };
        
        // ========== Parameter Names ==========
        /// <summary>
        /// SAP Export için kullanılan Revit parametre isimleri
        /// </summary>
        public static readonly SapParameterNames SapParameters = new SapParameterNames
        {
            MaterialNumberParameter = "G_ProductCode",
            DescriptionParameter = "Ref",
            LineNameParameter = "Line Name",
            LineIdParameter = "LineId",
            QuantityParameter = "Quantity",
            CountParameter = "Count"
        };
        
        /// <summary>
        /// Window parametreleri için isimler
        /// </summary>
        public static readonly WindowParameterNames WindowParameters = new WindowParameterNames
        {
            NumberOfWindowParameter = "Number Of Window",
            NumberOfWindowBackParameter = "Number Of Window (Back)"
        };
        
        // ========== Special Edition ==========
        /// <summary>
        /// Özel edition parametreleri için tablo
        /// Revit parametre adı -> SAP JSON alan adı
        /// </summary>
        public static readonly Dictionary<string, string> SpecialEditionParameters = new Dictionary<string, string>
        {
            // Ana parametreler
            { "A custom", "Special edition A" },
            { "Start custom", "Start Special Edition" },
            { "L1-N custom", "Special edition L1-N" },
            { "L2-L1 custom", "Special edition L2-L1" },
            { "L3-L2 custom", "Special edition L3-L2" },
            { "PE-L3 custom", "Special edition PE-L3" },
            { "Finish custom", "Finish Special Edition" },
            { "Throat Length custom", "Special Edition Throat Length" },
            { "Axis Dimension custom", "Special Edition Axis Dimension" },
            { "A-B custom", "Special edition A-B" },
            { "B-C custom", "Special edition B-C" },
            { "C-D custom", "Special edition C-D" },
            { "D-E custom", "Special edition D-E" },
            { "H custom", "Special edition H" },
            { "AO custom", "Special edition AO" },
            { "AC custom", "Special edition AC" },
            
            // Flange ve Leg parametreleri
            { "Flange Height", "Special Edition Flange Height" },
            { "Flange Width", "Special Edition Flange Width" },
            { "Leg Length", "Special Edition Leg Length" },
            { "Leg Between", "Special Edition Leg Between Length" },
            
            // T parametreleri
            { "AT Custom", "Special Edition AT" },
            { "BT Custom", "Special Edition BT" },
            { "CT Custom", "Special Edition CT" },
            
            // P parametreleri (Ön)
            { "PA custom", "Special Edition PA" },
            { "PB custom", "Special Edition PB" },
            { "PC custom", "Special Edition PC" },
            { "PD custom", "Special Edition PD" },
            { "PE custom", "Special Edition PE" },
            
            // P parametreleri (Back)
            { "PA Back custom", "Special Edition PA Back" },
            { "PB Back custom", "Special Edition PB Back" },
            { "PC Back custom", "Special Edition PC Back" },
            { "PD Back custom", "Special Edition PD Back" },
            { "PE Back custom", "Special Edition PE Back" },
            
            // Fire barrier parametreleri
            { "Fire Barrier Dim", "Fire Barrier 850 mm" }
        };
        
        // ========== Module Names ==========
        /// <summary>
        /// Özel modül isimleri
        /// </summary>
        public static readonly List<string> SpecialModuleNames = new List<string>
        {
            "PU21", "PU20", "PD21", "PD20", "PL31", "PL30", "PR31", "PR30"
        };
        
        // ========== Form Defaults ==========
        /// <summary>
        /// SAPExportForm için varsayılan değerler
        /// </summary>
        public static readonly FormDefaultValues FormDefaults = new FormDefaultValues
        {
            DefaultQuotationNumber = "11376002",
            DefaultUsername = "SAMPLEUSER",
            FormTitle = "SAP Export",
            AutoModeTitle = "Otomatik Busbar SAP Export"
        };
        
        // ========== Unit Conversion ==========
        /// <summary>
        /// Feet'ten mm'ye çevirim faktörü
        /// </summary>
        public static readonly double FeetToMmFactor = 304.8;
        
        // ========== Language Settings ==========
        /// <summary>
        /// Varsayılan dil kodu
        /// </summary>
        public static readonly string DefaultLanguageCode = "T";
        
        // ========== Factory Method ==========
        /// <summary>
        /// SapClientConfiguration oluşturur
        /// </summary>
        public static SapClientConfiguration CreateSapClientConfig(string username, string password)
        {
            // Only the credentials come from the caller, and they are passed through as given. The
            // URL and the 120-second timeout come from the shared static fields. SapApiBaseUrl
            // currently holds the same value as ValidationApiUrl, but they are separate fields, so
            // changing one does not move the other.
            return new SapClientConfiguration
            {
                BaseUrl = SapApiBaseUrl,
                Username = username,
                Password = password,
                TimeoutSeconds = SapApiTimeoutSeconds
            };
        }
        
        // ========== Configuration Loader Methods ==========
        public static void LoadFromAppConfig()
        {
        }
        
        public static void LoadFromEnvironment()
        {
        }
    }
    
    // ========== Helper Classes ==========
    
    /// <summary>
    /// Busbar filtreleme kriterleri
    /// </summary>
    public class BusbarFilterCriteria
    {
        /// <summary>
        /// The static readonly fields only fix the object reference. These setters and the list
        /// stay writable, so a change made by any caller applies to everyone for the rest of the
        /// process.
        /// </summary>
        public string RequiredSpartValue { get; set; }
        public int RequiredStraightValue { get; set; }
        /// <summary>
        /// This holds "LineId", "Spart" and "Straight". "LineId" repeats
        /// SapParameters.LineIdParameter, so renaming that parameter means changing both places.
        /// </summary>
        public List<string> RequiredParameterNames { get; set; }
    }
    
    /// <summary>
    /// Form varsayılan değerleri
    /// </summary>
    public class FormDefaultValues
    {
        /// <summary>
        /// The quotation number is kept as a string ("11376002"), so any leading zeros would
        /// survive.
        /// </summary>
        public string DefaultQuotationNumber { get; set; }
        public string DefaultUsername { get; set; }
        public string FormTitle { get; set; }
        public string AutoModeTitle { get; set; }
    }
    
    /// <summary>
    /// SAP Export için parametre isimleri
    /// </summary>
    public class SapParameterNames
    {
        /// <summary>
        /// These are parameter names looked up as written, including spaces such as "Line Name".
        /// The names do not follow the property names (MaterialNumberParameter reads
        /// "G_ProductCode", DescriptionParameter reads "Ref"), so go through the property rather
        /// than the string.
        /// </summary>
        public string MaterialNumberParameter { get; set; }
        public string DescriptionParameter { get; set; }
        public string LineNameParameter { get; set; }
        public string LineIdParameter { get; set; }
        public string QuantityParameter { get; set; }
        public string CountParameter { get; set; }
    }
    
    /// <summary>
    /// Window parametre konfigürasyonu
    /// </summary>
    public class WindowParameterNames
    {
        /// <summary>
        /// Number of window parameter name
        /// </summary>
        public string NumberOfWindowParameter { get; set; }

        /// <summary>
        /// Number of window back parameter name
        /// </summary>
        public string NumberOfWindowBackParameter { get; set; }
    }
    
    /// <summary>
    /// Element için mevcut window parametre bilgisi
    /// </summary>
    public class WindowParameterInfo
    {
        /// <summary>
        /// Window parametreleri var mı
        /// </summary>
        public bool HasWindowParameters { get; set; }

        /// <summary>
        /// Back window parametresi var mı
        /// </summary>
        public bool HasBackWindowParameter { get; set; }

        /// <summary>
        /// Hesaplanan window sayısı
        /// </summary>
        public int WindowCount { get; set; } = 0;

        /// <summary>
        /// Hesaplanan back window sayısı (null = Back window yok)
        /// </summary>
        public int? WindowBackCount { get; set; }
    }
}
