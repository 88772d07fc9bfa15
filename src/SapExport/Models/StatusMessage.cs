namespace Busbar_2025.SapExport.Models
{
    /// <summary>
    /// Teklif durum mesajı (QuotationStatusDetail.Messages elemanı); alanlarını okuyan bir çağıran yok
    /// </summary>
    public class StatusMessage
    {
    }
}
