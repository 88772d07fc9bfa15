/*
 * Collects busbar family instances from a Revit document, splits them into lines by a line-id
 * parameter, and builds one combined quotation list for export. ExtractGroupedQuotationItemsAsync
 * drives the flow: GetBusbarElements filters elements through DoesElementBusbarAndSplitted, and
 * GroupElementsByLine buckets them by GetLineId. Each line then goes to its own
 * RevitToSapDataExtractor, and its items are merged by MergeIdenticalItems, which labels the line
 * through GetLineDisplayName. Marker items from CreateLineSeparator keep lines apart, and per-line
 * failures are recorded in LineProcessingDetail entries instead of stopping the run. Everything is
 * returned in an AutoBusbarExtractionResult, whose GetSummaryReport prints the statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Busbar_2025.SapExport.Models;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// Holds the document to query; must be disposed to release the extractor created in the
    /// constructor.
    /// </summary>
    public class AutoBusbarDataExtractor : IDisposable
    {
        /// <summary>
        /// Created once in the constructor and released only in Dispose; extraction itself creates
        /// a separate extractor per line.
        /// </summary>
        private readonly RevitToSapDataExtractor _dataExtractor;
        private readonly Document _document;

        public AutoBusbarDataExtractor(Document document)
        {
            _document = document;
            _dataExtractor = new RevitToSapDataExtractor();
        }

        /// <summary>
        /// Element busbar filter kriterlerine uyuyor mu ve splitted mi?
        /// </summary>
        public bool DoesElementBusbarAndSplitted(Element current)
        {
            try
            {
                var busbarFilter = AppConfiguration.BusbarFilter;

                // Reads the first three entries of RequiredParameterNames in the order family,
                // type, split flag; a shorter list throws and is caught below, so every element is
                // then rejected.
                Parameter familyParameter = current.LookupParameter(busbarFilter.RequiredParameterNames[0]);
                Parameter typeParameter = current.LookupParameter(busbarFilter.RequiredParameterNames[1]);
                Parameter splittedParameter = current.LookupParameter(busbarFilter.RequiredParameterNames[2]);

                // All three checks must pass: the first parameter only needs some value, the
                // second must equal RequiredSpartValue as a string, and the third must equal
                // RequiredStraightValue as an integer. A missing parameter short-circuits to false
                // before AsString or AsInteger is called.
                return familyParameter != null && familyParameter.HasValue &&
                       typeParameter != null && typeParameter.AsString() == busbarFilter.RequiredSpartValue &&
                       splittedParameter != null && splittedParameter.AsInteger() == busbarFilter.RequiredStraightValue;
            }
            catch
            {
                // Any exception while reading parameters counts as "not a busbar" instead of
                // stopping the whole collection.
                return false;
            }
        }

        /// <summary>
        /// DOĞRUDAN busbar filter kriterlerine göre busbar elementlerini al (extractor instance kullanmadan)
        /// </summary>
        private List<Element> GetBusbarElements()
        {
            // Only FamilyInstance elements are considered, and the filter runs in memory over each
            // one. The document is queried afresh on every call, so each caller,
            // GetLineDisplayName included, repeats the full scan.
            return new FilteredElementCollector(_document)
                .OfClass(typeof(FamilyInstance))
                .Where(x => DoesElementBusbarAndSplitted(x))
                .ToList();
        }

        /// <summary>
        /// Otomatik hat gruplaması ile quotation extraction
        /// </summary>
        public async Task<AutoBusbarExtractionResult> ExtractGroupedQuotationItemsAsync()
        {
            // The result object is returned on every path, failures included; errors are reported
            // through IsSuccess and ErrorMessage.
            var result = new AutoBusbarExtractionResult();

            try
            {
                // 1. Tüm busbar elementlerini al
                var allElements = GetBusbarElements();
                // Counts elements that passed the filter, before grouping.
                result.TotalElementCount = allElements.Count;

                // With nothing to process, returns early with LineCount and the item lists left at
                // their defaults.
                if (allElements.Count == 0)
                {
                    result.IsSuccess = false;
                    result.ErrorMessage = "Hiçbir busbar elementi bulunamadı.";
                    return result;
                }

                // 2. Hat bazında grupla
                var lineGroups = GroupElementsByLine(allElements);
                result.LineCount = lineGroups.Count;

                // 3. Her hat için ayrı extraction yap
                var allQuotationItems = new List<QuotationItem>();
                var lineProcessingDetails = new List<LineProcessingDetail>();

                // Ensure processing order is consistent - sort by LineId
                foreach (var lineGroup in lineGroups.OrderBy(kvp => kvp.Key ?? "ZZZ_NoLine"))
                {
                    // Lines run in ascending key order, so the merged list and its separators come
                    // out in the same order on each run. GetLineId never yields null, so the key
                    // is used as is.
                    var lineId = lineGroup.Key ?? "NoLine";
                    var elements = lineGroup.Value;

                    var lineDetail = new LineProcessingDetail
                    {
                        LineId = lineId,
                        ElementCount = elements.Count
                    };

                    RevitToSapDataExtractor extractor = null;

                    try
                    {
                        // A new extractor per line keeps lines from sharing extractor state; the
                        // finally block disposes it whether the line succeeds or throws.
                        extractor = new RevitToSapDataExtractor();

                        // Mevcut extraction metodunu kullan
                        var lineResult = await extractor.ExtractQuotationItemsAsync(
                            elements,
                            0    // dummy profileWidth
                        );

                        // A successful result with no items is treated as a failed line, recording
                        // its ErrorMessage or a default text.
                        if (lineResult.IsSuccess && lineResult.QuotationItems.Any())
                        {
                            // AYNI MATERIALS'LARI TOPLUYORUZ
                            var mergedItems = MergeIdenticalItems(lineResult.QuotationItems, lineId);
                            allQuotationItems.AddRange(mergedItems);

                            // Line separator logic - only add if this isn't the last line
                            var lastLineId = lineGroups.OrderBy(kvp => kvp.Key ?? "ZZZ_NoLine").Last().Key;
                            // The last key is recomputed in the same sort order, so a separator
                            // follows each successful line except the last in that order. Example
                            // with lines A, B, C all succeeding: A, sep(A), B, sep(B), C. If C
                            // fails, B is still followed by its separator.
                            if (lineGroup.Key != lastLineId) // Not the last line
                            {
                                allQuotationItems.Add(CreateLineSeparator(lineId));
                            }

                            // Counts merged items only; the separator is not included.
                            lineDetail.ProcessedItemCount = mergedItems.Count;
                            lineDetail.IsSuccess = true;
                        }
                        else
                        {
                            lineDetail.IsSuccess = false;
                            lineDetail.ErrorMessage = lineResult.ErrorMessage ?? "Extraction başarısız";
                        }
                    }
                    catch (Exception ex)
                    {
                        lineDetail.IsSuccess = false;
                        lineDetail.ErrorMessage = $"Hat işleme hatası: {ex.Message}";
                    }
                    finally
                    {
                        // RevitToSapDataExtractor instance'ını dispose et
                        try
                        {
                            // Errors from disposing are ignored so they cannot overwrite the
                            // line's recorded outcome.
                            extractor?.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Every line gets a detail entry, whether it succeeded or failed.
                    lineProcessingDetails.Add(lineDetail);
                }

                // 4. Sonuçları birleştir
                result.QuotationItems = allQuotationItems;
                result.LineDetails = lineProcessingDetails;
                // Separators are excluded, so this is the total of merged material items across
                // all lines.
                result.ProcessedItemCount = allQuotationItems.Where(x => !x.IsLineSeparator).Count();

                // 5. Sonuç değerlendirmesi - PARTIAL SUCCESS SUPPORT
                if (result.ProcessedItemCount > 0)
                {
                    // En az bir hat başarıyla işlendi
                    result.IsSuccess = true;
                }
                else
                {
                    // Partial success: the run fails only if no line contributed any item, and the
                    // message then lists every failed line with its error.
                    result.IsSuccess = false;
                    result.ErrorMessage = "Hiçbir hat başarıyla işlenemedi. Tüm hatlar için hata aldık:\n" +
                        string.Join("\n", lineProcessingDetails.Where(ld => !ld.IsSuccess)
                            .Select(ld => $"- Hat {ld.LineId}: {ld.ErrorMessage}"));
                }

                return result;
            }
            catch (Exception ex)
            {
                // Reached for errors outside the per-line handling, such as while collecting or
                // grouping elements.
                result.IsSuccess = false;
                result.ErrorMessage = $"Otomatik veri çıkarma hatası: {ex.Message}";
                result.Exception = ex;
                return result;
            }
        }

        /// <summary>
        /// Groups keep elements in collection order; elements without a usable line id all land in
        /// the "NoLine" group.
        /// </summary>
        private Dictionary<string, List<Element>> GroupElementsByLine(List<Element> elements)
        {
            var lineGroups = new Dictionary<string, List<Element>>();

            foreach (var element in elements)
            {
                var lineId = GetLineId(element);

                if (!lineGroups.ContainsKey(lineId))
                {
                    lineGroups[lineId] = new List<Element>();
                }

                lineGroups[lineId].Add(element);
            }

            return lineGroups;
        }

        private string GetLineId(Element element)
        {
            try
            {
                var lineParameter = element.LookupParameter(AppConfiguration.SapParameters.LineIdParameter);
                // A missing parameter, no value, or a null string all map to "NoLine"; an empty
                // string is kept as its own key.
                return lineParameter?.HasValue == true ? lineParameter.AsString() ?? "NoLine" : "NoLine";
            }
            catch
            {
                return "NoLine";
            }
        }

        /// <summary>
        /// Aynı material'ları toplar - AMAÇ AYNI, oraya toplamak istiyoruz direkt
        /// </summary>
        private List<QuotationItem> MergeIdenticalItems(List<QuotationItem> items, string lineId)
        {
            var mergedItems = new List<QuotationItem>();

            // Items count as identical when they share MaterialNumber and the same characteristics
            // in any order, because names are sorted before joining. Example: {B=2, A=1} and {A=1,
            // B=2} both give "A=1|B=2".
            var groupedItems = items.GroupBy(item => new
            {
                item.MaterialNumber,
                CharacteristicsSignature = string.Join("|", item.Characteristics
                .OrderBy(c => c.Name)
                .Select(c => $"{c.Name}={c.Value}"))
            });

            // Her grup için birleştirme işlemi yap
            var isFirstItemInGroup = true;
            // Despite its name, the flag is true only for the first merged item of the whole line
            // in material-number order, so only that item carries the line's display name in
            // ItemNote.
            foreach (var group in groupedItems.OrderBy(g => g.Key.MaterialNumber))
            {
                var firstItem = group.First();
                // Quantities are summed across the group, e.g. two matching items with quantities
                // 3 and 2 become one item with quantity 5.
                var totalQuantity = group.Sum(x => x.Quantity);

                // Apart from quantity, fields come from the group's first item: the description is
                // cleared, PartNumber becomes the line id, and characteristics are copied into a
                // new list, while PartIds and PdfBinaryData are taken from the first item only.
                var mergedItem = new QuotationItem
                {
                    MaterialNumber = firstItem.MaterialNumber,
                    Description = "",
                    Quantity = totalQuantity,
                    PartNumber = lineId,
                    EasyPosition = firstItem.EasyPosition,
                    ItemNote = isFirstItemInGroup ? GetLineDisplayName(lineId) : "",
                    ProductionNote = firstItem.ProductionNote,
                    Characteristics = firstItem.Characteristics.ToList(),
                    PartIds = firstItem.PartIds,
                    PdfBinaryData = firstItem.PdfBinaryData
                };

                mergedItems.Add(mergedItem);
                isFirstItemInGroup = false;
            }

            return mergedItems;
        }

        private string GetLineDisplayName(string lineId)
        {
            // Hat bazında element bul ve hat ismi parametresini al
            try
            {
                // Rescans the document and recomputes each element's line id to find this line's
                // elements; it is called once per line, for the first merged item.
                var elements = GetBusbarElements();
                var lineElements = elements.Where(e => GetLineId(e) == lineId).ToList();

                // If no element matches, the name is missing or empty, or an error occurs, the
                // method falls back to the line id, or "Tanımlanmamış" when the id is empty.
                if (lineElements.Any())
                {
                    // The name is read from the first element of the line only; the other elements
                    // are not checked.
                    var lineParameter = lineElements.First().LookupParameter(AppConfiguration.SapParameters.LineNameParameter);
                    if (lineParameter?.HasValue == true)
                    {
                        var lineName = lineParameter.AsString();
                        if (!string.IsNullOrEmpty(lineName))
                        {
                            return $"Line: {lineName}";
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Fallback
            return $"Line: {(string.IsNullOrEmpty(lineId) ? "Tanımlanmamış" : lineId)}";
        }

        /// <summary>
        /// Builds a marker item with zero quantity and no material; IsLineSeparator lets the totals
        /// skip it, and the description shows which line ends here.
        /// </summary>
        private QuotationItem CreateLineSeparator(string lineId)
        {
            return new QuotationItem
            {
                MaterialNumber = "",
                Description = $"=== HAT SONU: {lineId} ===",
                Quantity = 0,
                PartNumber = "",
                EasyPosition = "",
                ItemNote = $"Line separator for {lineId}",
                ProductionNote = "",
                Characteristics = new List<CharacteristicValue>(),
                PartIds = new List<string> { "" },
                IsLineSeparator = true
            };
        }

        public void Dispose()
        {
            // Releases only the constructor's extractor; per-line extractors are disposed during
            // extraction.
            _dataExtractor?.Dispose();
        }
    }

    /// <summary>
    /// Otomatik hat gruplaması sonucu
    /// </summary>
    public class AutoBusbarExtractionResult
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public Exception Exception { get; set; }

        /// <summary>
        /// TotalElementCount counts filtered elements, LineCount counts line groups, and
        /// ProcessedItemCount counts merged items without separators.
        /// </summary>
        public int TotalElementCount { get; set; }
        public int LineCount { get; set; }
        public int ProcessedItemCount { get; set; }

        /// <summary>
        /// Lists start empty so callers can iterate them even when extraction returned early.
        /// </summary>
        public List<QuotationItem> QuotationItems { get; set; } = new List<QuotationItem>();
        public List<LineProcessingDetail> LineDetails { get; set; } = new List<LineProcessingDetail>();

        public string GetSummaryReport()
        {
            var report = new System.Text.StringBuilder();
            report.AppendLine("=== OTOMATİK BUSBAR EXTRACTION RAPORU ===");
            report.AppendLine($"Durum: {(IsSuccess ? "BAŞARILI" : "BAŞARISIZ")}");

            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                report.AppendLine($"Hata: {ErrorMessage}");
            }

            report.AppendLine("");
            report.AppendLine("=== İSTATISTIKLER ===");
            report.AppendLine($"Toplam Element: {TotalElementCount}");
            report.AppendLine($"Hat Sayısı: {LineCount}");
            report.AppendLine($"Birleştirilen Kalem: {ProcessedItemCount}");

            report.AppendLine("");
            report.AppendLine("=== HAT DETAYLARI ===");
            // Lists details sorted by line id, each showing element count, merged item count, and
            // a check or cross for success.
            foreach (var lineDetail in LineDetails.OrderBy(x => x.LineId))
            {
                report.AppendLine($"Hat {lineDetail.LineId}: {lineDetail.ElementCount} element → {lineDetail.ProcessedItemCount} kalem {(lineDetail.IsSuccess ? "✓" : "✗")}");
            }

            return report.ToString();
        }
    }

    /// <summary>
    /// One entry per line group; ProcessedItemCount stays 0 for failed lines, and ErrorMessage is
    /// set only on failure.
    /// </summary>
    public class LineProcessingDetail
    {
        public string LineId { get; set; }
        public int ElementCount { get; set; }
        public int ProcessedItemCount { get; set; }
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
    }
}
