namespace Busbar_2025.SapExport
{
    /// <summary>
    /// SAP API client ayarları (AppConfiguration.CreateSapClientConfig ile oluşturulur)
    /// </summary>
    public class SapClientConfiguration
    {
        public string BaseUrl { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int TimeoutSeconds { get; set; }
    }
}
