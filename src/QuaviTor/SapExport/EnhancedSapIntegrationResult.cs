/*
 * Builds user-facing text summaries of an SAP export attempt and of an element preview from state
 * the caller has already set. EnhancedSapIntegrationResult holds the outcome flags, messages,
 * connection test results, the extraction result and the SAP reply. GetDetailedReport reads them
 * in a fixed section order and leaves out any section whose source is null or empty.
 * EnhancedElementPreviewInfo condenses preview counts and material validation into one line, and a
 * preview error replaces everything else. Neither class computes counts itself; every number is
 * read from the objects assigned to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Enhanced SAP entegrasyon sonucu - adet hesaplamaları ve malzeme validasyonu dahil
    /// </summary>
    public class EnhancedSapIntegrationResult
    {
        /// <summary>
        /// Decides whether ErrorMessage or SuccessMessage is printed in the report; WarningMessage
        /// is printed whatever this value is.
        /// </summary>
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string SuccessMessage { get; set; }
        public string WarningMessage { get; set; }
        public Exception Exception { get; set; }

        // Detaylı attempt info
        public bool ValidationConnectionTest { get; set; }
        /// <summary>
        /// A null value here is reported the same way as a failed test.
        /// </summary>
        public ApiResult<bool> SapConnectionTestResult { get; set; }
        public QuotationExtractionResult ExtractionResult { get; set; }
        public ApiResult<CreateQuotationResponse> SapResponse { get; set; }

        /// <summary>
        /// Kullanıcıya gösterilecek detaylı rapor
        /// </summary>
        public string GetDetailedReport()
        {
            var report = new StringBuilder();
            
            report.AppendLine("=== ENHANCED SAP ENTEGRASYON RAPORU ===");
            report.AppendLine($"Durum: {(Success ? "BAŞARILI" : "BAŞARISIZ")}");
            
            // Error text appears only for failed runs and success text only for successful ones,
            // so a message set for the other state is not printed.
            if (!Success && !string.IsNullOrEmpty(ErrorMessage))
                report.AppendLine($"Hata: {ErrorMessage}");
                
            if (Success && !string.IsNullOrEmpty(SuccessMessage))
                report.AppendLine($"Sonuç: {SuccessMessage}");
                
            if (!string.IsNullOrEmpty(WarningMessage))
                report.AppendLine($"Uyarı: {WarningMessage}");
            
            report.AppendLine("");
            
            // Bağlantı durumları
            report.AppendLine("=== BAĞLANTI TESTLERİ ===");
            report.AppendLine($"Malzeme Doğrulama: {(ValidationConnectionTest ? "✓" : "✗")}");
            // Comparing the null-conditional result to true makes a missing test result print ✗
            // instead of throwing.
            report.AppendLine($"SAP API: {(SapConnectionTestResult?.IsSuccess == true ? "✓" : "✗")}");
            
            // Extraction özeti
            if (ExtractionResult != null)
            {
                report.AppendLine("");
                report.AppendLine("=== EXTRACTION İSTATISTIKLERİ ===");
                report.AppendLine($"Toplam Element: {ExtractionResult.TotalElementCount}");
                report.AppendLine($"Geçerli Element: {ExtractionResult.ValidElementCount}");
                report.AppendLine($"Geçersiz Element: {ExtractionResult.InvalidElementCount}");
                report.AppendLine($"İşlenen Kalem: {ExtractionResult.ProcessedItemCount}");
                
                if (ExtractionResult.ValidationResult != null)
                {
                    // These counts are copied from the validation result, so duplicate requested
                    // codes can make RequestedCount larger than the number of distinct codes sent.
                    report.AppendLine($"Malzeme Validasyonu: {ExtractionResult.ValidationResult.FoundCount}/{ExtractionResult.ValidationResult.RequestedCount} bulundu");
                    if (ExtractionResult.ValidationResult.HasNotFoundItems)
                    {
                        report.AppendLine($"Bulunamayan kodlar: {string.Join(", ", ExtractionResult.ValidationResult.NotFoundCodes)}");
                    }
                }
                
                // Adet hesaplama özetı
                var calculationsWithChanges = ExtractionResult.ProcessedElements
                    .Where(pe => pe.IsProcessed && pe.OriginalQuantity != pe.CalculatedQuantity)
                    .ToList();
                    
                // The query above keeps only processed elements whose calculated quantity differs
                // from the original. ProcessedElements is enumerated without a null check, so it
                // must be set whenever ExtractionResult is.
                if (calculationsWithChanges.Any())
                {
                    report.AppendLine("");
                    report.AppendLine("=== ADET HESAPLAMAlARI ===");
                    // At most five changes are printed. With eight changed elements the report
                    // shows five lines and then "... ve 3 adet daha".
                    foreach (var calc in calculationsWithChanges.Take(5)) // İlk 5 tanesi
                    {
                        report.AppendLine($"Element {calc.ElementId}: {calc.OriginalQuantity} → {calc.CalculatedQuantity} (Malzeme: {calc.MaterialNumber})");
                    }
                    if (calculationsWithChanges.Count > 5)
                    {
                        report.AppendLine($"... ve {calculationsWithChanges.Count - 5} adet daha");
                    }
                }
            }
            
            // SAP Response özeti
            if (SapResponse?.IsSuccess == true && SapResponse.Data?.ProcessedItems != null)
            {
                // This section appears only for a successful reply that has a ProcessedItems list.
                // Messages is then enumerated without a null check, so it must be non-null.
                report.AppendLine("");
                report.AppendLine("=== SAP SONUCU ===");
                report.AppendLine($"SAP'de İşlenen Kalem: {SapResponse.Data.ProcessedItems.Count}");
                
                if (SapResponse.Data.Messages.Any())
                {
                    // Messages are split by their Type code, "E" for errors and "W" for warnings.
                    // Any other type is not printed, and each group is capped at three entries.
                    var errors = SapResponse.Data.Messages.Where(m => m.Type == "E").ToList();
                    var warnings = SapResponse.Data.Messages.Where(m => m.Type == "W").ToList();
                    
                    if (errors.Any())
                    {
                        report.AppendLine("SAP Hataları:");
                        foreach (var error in errors.Take(3))
                        {
                            report.AppendLine($"  - {error.Message}");
                        }
                    }
                    
                    if (warnings.Any())
                    {
                        report.AppendLine("SAP Uyarıları:");
                        foreach (var warning in warnings.Take(3))
                        {
                            report.AppendLine($"  - {warning.Message}");
                        }
                    }
                }
            }
            
            return report.ToString();
        }
    }

    /// <summary>
    /// Enhanced element preview bilgisi
    /// </summary>
    public class EnhancedElementPreviewInfo
    {
        /// <summary>
        /// The caller assigns these counts, and GetSummary prints them as given without relating
        /// valid plus invalid to the total.
        /// </summary>
        public int TotalCount { get; set; }
        public int ValidElementCount { get; set; }
        public int InvalidElementCount { get; set; }
        public List<QuotationItem> SampleItems { get; set; } = new List<QuotationItem>();
        public bool ValidationConnectionAvailable { get; set; }
        public MaterialValidationResult ValidationResult { get; set; }
        /// <summary>
        /// This is only a flag; no quantities are carried by this class.
        /// </summary>
        public bool HasQuantityCalculations { get; set; } // Adet hesaplaması varsa
        public string PreviewError { get; set; }

        /// <summary>
        /// Özet metni - adet hesaplamaları dahil
        /// </summary>
        public string GetSummary()
        {
            // A preview error short-circuits the summary, so counts and validation details are
            // hidden while it is set.
            if (!string.IsNullOrEmpty(PreviewError))
                return $"Önizleme hatası: {PreviewError}";
                
            // Example: 10 elements, 8 valid, 2 invalid, service reachable, 7 of 9 codes found and
            // calculations present gives "Toplam: 10, Geçerli: 8, Geçersiz: 2, Malzeme: 7/9
            // bulundu (Adet hesaplamaları var)".
            var summary = $"Toplam: {TotalCount}, Geçerli: {ValidElementCount}, Geçersiz: {InvalidElementCount}";
            
            // The unreachable-service notice is appended before the material counts, so it sits
            // right after the element counts.
            if (!ValidationConnectionAvailable)
                summary += " (Malzeme doğrulama servisi erişilemez)";
                
            if (ValidationResult != null)
                summary += $", Malzeme: {ValidationResult.FoundCount}/{ValidationResult.RequestedCount} bulundu";
                
            if (HasQuantityCalculations)
                summary += " (Adet hesaplamaları var)";
                
            return summary;
        }
    }
}
