using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Busbar_2025.SapExport.Models
{
    /// <summary>
    /// SAP'ye gönderilecek teklif kalemi
    /// </summary>
    public class QuotationItem
    {
        /// <summary>
        /// SAP malzeme numarası (max 18 karakter)
        /// </summary>
        public string MaterialNumber { get; set; }

        /// <summary>
        /// Malzeme açıklaması (max 40 karakter)
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Miktar
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Parça numarası (max 16 karakter)
        /// </summary>
        public string PartNumber { get; set; }

        /// <summary>
        /// Konfigüre edilebilir ürüne spesifik kalem pozisyonu (max 35 karakter)
        /// </summary>
        public string EasyPosition { get; set; } = "";

        /// <summary>
        /// Kalem notu (max 1000 karakter)
        /// </summary>
        public string ItemNote { get; set; } = "";

        /// <summary>
        /// Üretim notu (max 1000 karakter)
        /// </summary>
        public string ProductionNote { get; set; } = "";

        /// <summary>
        /// Binary PDF dosyası (max 10MB)
        /// </summary>
        public byte[] PdfBinaryData { get; set; } = null;

        /// <summary>
        /// Özellik değerleri (max 30 adet ATINV+ATFLVFC)
        /// </summary>
        public List<CharacteristicValue> Characteristics { get; set; } = new List<CharacteristicValue>();

        /// <summary>
        /// Parça ID'leri listesi
        /// </summary>
        public List<string> PartIds { get; set; } = new List<string> { "" };

        /// <summary>
        /// Bu bir çizgi ayırıcı mı? (Export flow control için)
        /// </summary>
        [JsonIgnore]
        public bool IsLineSeparator { get; set; } = false;
    }

    /// <summary>
    /// Özellik değeri
    /// </summary>
    public class CharacteristicValue
    {
        /// <summary>
        /// Özellik adı (max 30 karakter)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Özellik değeri (max 60 karakter)
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// SAP teklif oluşturma yanıtı
    /// </summary>
    public class CreateQuotationResponse
    {
        /// <summary>
        /// İşlem başarılı mı?
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// SAP'den dönen offer number
        /// </summary>
        public string QuotationNumber { get; set; }

        /// <summary>
        /// BAPICUOHEAD.RETURN dönüş değeri
        /// </summary>
        public string ReturnValue { get; set; }

        /// <summary>
        /// Dönen mesajlar (hata, uyarı, bilgi)
        /// </summary>
        public List<ResponseMessage> Messages { get; set; } = new List<ResponseMessage>();

        /// <summary>
        /// İşlenen kalemler
        /// </summary>
        public List<ProcessedItem> ProcessedItems { get; set; } = new List<ProcessedItem>();
    }

    /// <summary>
    /// SAP mesajı
    /// </summary>
    public class ResponseMessage
    {
        /// <summary>
        /// Mesaj tipi: E=Error, W=Warning, I=Info
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Mesaj ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Mesaj numarası
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Mesaj metni
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Parametreler
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// Hatalı field
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// SAP sistem adı
        /// </summary>
        public string System { get; set; }
    }

    /// <summary>
    /// İşlenen teklif kalemi
    /// </summary>
    public class ProcessedItem
    {
        /// <summary>
        /// Malzeme numarası
        /// </summary>
        public string MaterialNumber { get; set; }

        /// <summary>
        /// Açıklama
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Miktar
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Parça numarası
        /// </summary>
        public string PartNumber { get; set; }

        /// <summary>
        /// Konfigüre edilebilir ürüne spesifik kalem pozisyonu
        /// </summary>
        public string EasyPosition { get; set; }
    }

    /// <summary>
    /// Teklif durumu kontrolü için request model
    /// </summary>
    public class CheckStatusRequest
    {
        /// <summary>
        /// Kontrol edilecek teklif numaraları
        /// </summary>
        public List<string> QuotationNumbers { get; set; }

        /// <summary>
        /// Dil kodu: T=Türkçe, E=İngilizce
        /// </summary>
        public string Language { get; set; } = "T";

        /// <summary>
        /// SAP sistem bilgisi
        /// </summary>
        public string SapSystem { get; set; } = "";
    }

    /// <summary>
    /// Teklif durumu kontrolü için response model
    /// </summary>
    public class QuotationStatusResult
    {
        /// <summary>
        /// Teklif durumları
        /// </summary>
        public List<QuotationStatusDetail> Results { get; set; } = new List<QuotationStatusDetail>();
    }

    /// <summary>
    /// Teklif durum detayı
    /// </summary>
    public class QuotationStatusDetail
    {
        /// <summary>
        /// Teklif numarası
        /// </summary>
        public string QuotationNumber { get; set; }

        /// <summary>
        /// Durum kodu
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Durum açıklaması
        /// </summary>
        public string StatusDescription { get; set; }

        /// <summary>
        /// Durum mesajları
        /// </summary>
        public List<StatusMessage> Messages { get; set; } = new List<StatusMessage>();

        /// <summary>
        /// Hata var mı?
        /// </summary>
        public bool HasError { get; set; }
    }
}
