/*
 * Holds the outcome of one quotation extraction run and renders it as a Turkish text report. The
 * run's success flag, messages, built quotation items, per-element records, counts and material
 * validation result are kept in settable properties. GetSummaryReport reads only these properties,
 * so the report shows whatever the extractor filled in before it returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Busbar_2025.SapExport.Models;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// Extraction işleminin sonucunu tutar
    /// </summary>
    public class QuotationExtractionResult
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public string WarningMessage { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so the report's LINQ query over
        /// ProcessedElements still works when extraction returned early without filling them.
        /// </summary>
        public List<QuotationItem> QuotationItems { get; set; } = new List<QuotationItem>();
        public List<ProcessedElementInfo> ProcessedElements { get; set; } = new List<ProcessedElementInfo>();
        public Exception Exception { get; set; }
        public int TotalElementCount { get; set; }
        /// <summary>
        /// Valid means only that the element carried a material number; the extractor sets Total as
        /// Valid plus Invalid.
        /// </summary>
        public int ValidElementCount { get; set; }
        public int InvalidElementCount { get; set; }
        /// <summary>
        /// Counts created quotation items, so it can be lower than ValidElementCount when a
        /// material is not found or item creation fails.
        /// </summary>
        public int ProcessedItemCount { get; set; }
        public MaterialValidationResult ValidationResult { get; set; }
        
        /// <summary>
        /// Extraction raporu oluşturur
        /// </summary>
        public string GetSummaryReport()
        {
            var report = new StringBuilder();
            report.AppendLine("=== EXTRACTION RAPORU ===");
            report.AppendLine($"Durum: {(IsSuccess ? "BAŞARILI" : "BAŞARISIZ")}");
            
            // Null and empty messages are both left out of the report.
            if (!string.IsNullOrEmpty(ErrorMessage))
                report.AppendLine($"Hata: {ErrorMessage}");
                
            if (!string.IsNullOrEmpty(WarningMessage))
                report.AppendLine($"Uyarı: {WarningMessage}");
            
            report.AppendLine();
            report.AppendLine("=== İSTATISTIKLER ===");
            report.AppendLine($"Toplam Element: {TotalElementCount}");
            report.AppendLine($"Geçerli Element: {ValidElementCount}");
            report.AppendLine($"Geçersiz Element: {InvalidElementCount}");
            report.AppendLine($"İşlenen Kalem: {ProcessedItemCount}");
            
            // Left null when extraction stopped before validation, for example when no element had
            // a material number, so the section is then omitted.
            if (ValidationResult != null)
            {
                report.AppendLine($"Malzeme Validasyonu: {ValidationResult.FoundCount}/{ValidationResult.RequestedCount} bulundu");
                if (ValidationResult.HasNotFoundItems)
                {
                    report.AppendLine($"Bulunamayan kodlar: {string.Join(", ", ValidationResult.NotFoundCodes)}");
                }
            }
            
            // Lists only successfully processed elements whose calculated quantity differs from
            // the element's own quantity; original 2 and calculated 2 is left out.
            var elementsWithQuantity = ProcessedElements.Where(pe => 
                pe.IsProcessed && pe.OriginalQuantity != pe.CalculatedQuantity).ToList();
            
            if (elementsWithQuantity.Any())
            {
                report.AppendLine();
                report.AppendLine("=== ADET HESAPLAMAlARI ===");
                // At most five lines are printed; with 8 differing elements, five appear followed
                // by "... ve 3 adet daha".
                foreach (var pe in elementsWithQuantity.Take(5))
                {
                    report.AppendLine($"Element {pe.ElementId}: {pe.OriginalQuantity} → {pe.CalculatedQuantity} (Malzeme: {pe.MaterialNumber})");
                }
                if (elementsWithQuantity.Count > 5)
                {
                    report.AppendLine($"... ve {elementsWithQuantity.Count - 5} adet daha");
                }
            }
            
            return report.ToString();
        }
    }

    /// <summary>
    /// Tek bir element'in işlenme bilgilerini tutar
    /// </summary>
    public class ProcessedElementInfo
    {
        /// <summary>
        /// For failed elements the extractor leaves both quantities at 0, and MaterialNumber may be
        /// null.
        /// </summary>
        public int ElementId { get; set; }
        public string MaterialNumber { get; set; }
        public decimal OriginalQuantity { get; set; }
        public decimal CalculatedQuantity { get; set; }
        public bool IsProcessed { get; set; }
        public string ErrorMessage { get; set; }
    }
}
