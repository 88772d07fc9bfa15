/*
 * Central static settings for SAP export: service base addresses and timeouts, a default language
 * code, the feet-to-millimetre factor, special module names, a map from custom Revit parameter
 * names to special edition names, busbar filter criteria, form defaults and parameter names. Every
 * value is static readonly and set by its initializer. LoadFromAppConfig and LoadFromEnvironment
 * have empty bodies, so calling them changes nothing. Readonly fixes only the references: the
 * lists, the dictionary and the model objects' settable properties can still be changed at run
 * time, and every later reader sees the change. CreateSapClientConfig is the only member that
 * builds a new object, and the small model classes below group related values.
 */
using System.Collections.Generic;
using System.Reflection;
using Busbar_2025.SapExport.Models;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// Application configuration management
    /// API URL'leri, timeout değerleri ve diğer yapılandırma ayarları için merkezi yönetim
    /// </summary>
    public static class AppConfiguration
    {
        #region API Configuration

        /// <summary>
        /// Validation API URL - AddFenceToCart için
        /// </summary>
        public static readonly string ValidationApiUrl = "http://203.0.113.10:5266";

        /// <summary>
        /// PreValidation API URL - PreValidationFence
        /// </summary>
        public static readonly string PreValidationApiUrl = "http://203.0.113.10:5253";

        /// <summary>
        /// SAP API Base URL - GetOrder için
        /// </summary>
        public static readonly string SapApiBaseUrl = "http://203.0.113.10:5266";

        /// <summary>
        /// SAP API timeout (saniye)
        /// </summary>
        public static readonly int SapApiTimeoutSeconds = 120;

        /// <summary>
        /// Validation API timeout (saniye)
        /// </summary>
        public static readonly int ValidationApiTimeoutSeconds = 30;

        #endregion

        #region Language Configuration

        /// <summary>
        /// Varsayılan dil kodu
        /// </summary>
        public static readonly string DefaultLanguageCode = "T";

        #endregion

        #region Unit Conversion

        /// <summary>
        /// Feet'ten Millimetre'ye dönüşüm katsayısı
        /// </summary>
        public static readonly double FeetToMmFactor = 304.8;

        #endregion

        #region Special Module Names

        /// <summary>
        /// Özel modül isimleri
        /// </summary>
        public static readonly List<string> SpecialModuleNames = new List<string>
        {
            "PU21", "PU20", "PD21", "PD20", 
            "PL31", "PL30", "PR31", "PR30"
        };

        /// <summary>
        /// Özel edition parametreleri
        /// </summary>
        public static readonly Dictionary<string, string> SpecialEditionParameters = new Dictionary<string, string>
        {
            {"A custom", "Special edition A"},
            {"Start custom", "Start Special Edition"},
            {"L1-N custom", "Special edition L1-N"},
            {"L2-L1 custom", "Special edition L2-L1"},
            {"L3-L2 custom", "Special edition L3-L2"},
            {"PE-L3 custom", "Special edition PE-L3"},
            {"Finish custom", "Finish Special Edition"},
            {"Throat Length custom", "Special Edition Throat Length"},
            {"Axis Dimension custom", "Special Edition Axis Dimension"},
            {"A-B custom", "Special edition A-B"},
            {"B-C custom", "Special edition B-C"},
            {"C-D custom", "Special edition C-D"},
            {"D-E custom", "Special edition D-E"},
            {"H custom", "Special edition H"},
            {"AO custom", "Special edition AO"},
            {"AC custom", "Special edition AC"},
            {"Flange Height", "Special Edition Flange Height"},
            {"Flange Width", "Special Edition Flange Width"},
            {"Leg Length", "Special Edition Leg Length"},
            {"Leg Between", "Special Edition Leg Between Length"},
            {"AT Custom", "Special Edition AT"},
            {"BT Custom", "Special Edition BT"},
            {"CT Custom", "Special Edition CT"},
            {"PA custom", "Special Edition PA"},
            {"PB custom", "Special Edition PB"},
            {"PC custom", "Special Edition PC"},
            {"PD custom", "Special Edition PD"},
            {"PE custom", "Special Edition PE"},
            {"PA Back custom", "Special Edition PA Back"},
            {"PB Back custom", "Special Edition PB Back"},
            {"PC Back custom", "Special Edition PC Back"},
            {"PD Back custom", "Special Edition PD Back"},
            {"PE Back custom", "Special Edition PE Back"},
            {"Fire Barrier Dim", "Fire Barrier 850 mm"}
        };

        #endregion

        #region Filter Criteria

        /// <summary>
        /// Busbar filtre kriterleri
        /// </summary>
        public static readonly BusbarFilterCriteria BusbarFilter = new BusbarFilterCriteria
        {
            RequiredSpartValue = "10",
            RequiredStraightValue = 1,
            RequiredParameterNames = new List<string> { "LineId", "Spart", "Straight" }
        };

        #endregion

        #region Form Default Values

        /// <summary>
        /// Varsayılan form değerleri
        /// </summary>
        public static readonly FormDefaultValues FormDefaults = new FormDefaultValues
        {
            DefaultQuotationNumber = "11376002",
            DefaultUsername = "DEMOUSER",
            FormTitle = "SAP Export",
            AutoModeTitle = "Otomatik Busbar SAP Export"
        };

        #endregion

        #region Parameter Names

        /// <summary>
        /// SAP export için kullanılan parametre isimleri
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
        /// Pencere parametreleri
        /// </summary>
        public static readonly WindowParameterNames WindowParameters = new WindowParameterNames
        {
            NumberOfWindowParameter = "Number Of Window",
            NumberOfWindowBackParameter = "Number Of Window (Back)"
        };

        #endregion

        #region SAP Client Configuration

        /// <summary>
        /// SAP Client Configuration oluştur
        /// </summary>
        /// <param name="username">SAP username</param>
        /// <param name="password">SAP password</param>
        /// <returns>SAP Client Configuration</returns>
        public static SapClientConfiguration CreateSapClientConfig(string username, string password)
        {
            // A new object is built on each call, so each caller gets its own copy of the
            // credentials. Only BaseUrl and TimeoutSeconds come from this class: SapApiBaseUrl,
            // which holds the same address as ValidationApiUrl, and SapApiTimeoutSeconds (120
            // seconds). Username and password are passed through without being checked or stored
            // here.
            return new SapClientConfiguration
            {
                BaseUrl = SapApiBaseUrl,
                Username = username,
                Password = password,
                TimeoutSeconds = SapApiTimeoutSeconds
            };
        }

        #endregion

        #region Configuration Loading

        /// <summary>
        /// Şu an işlem yapmaz; statik değerler kullanılıyor
        /// </summary>
        public static void LoadFromAppConfig()
        {
        }

        /// <summary>
        /// Şu an işlem yapmaz; statik değerler kullanılıyor
        /// </summary>
        public static void LoadFromEnvironment()
        {
        }

        #endregion
    }

    #region Configuration Models

    /// <summary>
    /// Busbar filtreleme kriterleri
    /// </summary>
    public class BusbarFilterCriteria
    {
        /// <summary>
        /// Held as text ("10" in BusbarFilter), while RequiredStraightValue below is an int (1), so
        /// a matching check has to compare values of these two different types.
        /// </summary>
        public string RequiredSpartValue { get; set; }
        public int RequiredStraightValue { get; set; }
        /// <summary>
        /// In BusbarFilter this lists LineId, Spart and Straight, the parameters an element is
        /// expected to carry.
        /// </summary>
        public List<string> RequiredParameterNames { get; set; }
    }

    /// <summary>
    /// Form default değerleri
    /// </summary>
    public class FormDefaultValues
    {
        /// <summary>
        /// In FormDefaults this is the text "11376002", kept as a string rather than a number.
        /// </summary>
        public string DefaultQuotationNumber { get; set; }
        /// <summary>
        /// Set to "DEMOUSER" in FormDefaults. No password default exists in this class, so
        /// credentials for CreateSapClientConfig come from elsewhere.
        /// </summary>
        public string DefaultUsername { get; set; }
        public string FormTitle { get; set; }
        /// <summary>
        /// FormDefaults pairs this with FormTitle ("SAP Export"), giving separate captions for
        /// automatic and normal modes.
        /// </summary>
        public string AutoModeTitle { get; set; }
    }

    /// <summary>
    /// SAP parametre isimleri
    /// </summary>
    public class SapParameterNames
    {
        /// <summary>
        /// SapParameters maps this to "G_ProductCode". The other properties in this class hold
        /// Revit parameter names in the same way, for example "Ref" for the description.
        /// </summary>
        public string MaterialNumberParameter { get; set; }
        public string DescriptionParameter { get; set; }
        public string LineNameParameter { get; set; }
        /// <summary>
        /// "LineId" here matches one of the names in BusbarFilter.RequiredParameterNames.
        /// </summary>
        public string LineIdParameter { get; set; }
        public string QuantityParameter { get; set; }
        public string CountParameter { get; set; }
    }

    /// <summary>
    /// Window parametre isimleri
    /// </summary>
    public class WindowParameterNames
    {
        /// <summary>
        /// In WindowParameters these are "Number Of Window" and "Number Of Window (Back)", the
        /// front and back counterparts.
        /// </summary>
        public string NumberOfWindowParameter { get; set; }
        public string NumberOfWindowBackParameter { get; set; }
    }

    /// <summary>
    /// Window parametre bilgileri (instance'dan okunan değerler)
    /// </summary>
    public class WindowParameterInfo
    {
        /// <summary>
        /// The flags record whether each window parameter exists on the instance, separate from the
        /// counts read from it.
        /// </summary>
        public bool HasWindowParameters { get; set; }
        public bool HasBackWindowParameter { get; set; }
        public int WindowCount { get; set; }
        /// <summary>
        /// Nullable, so a missing back-window value can be told apart from a count of 0.
        /// WindowCount has no such state and defaults to 0.
        /// </summary>
        public int? WindowBackCount { get; set; }
    }

    #endregion
} 
