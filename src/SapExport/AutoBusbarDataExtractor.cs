/*
 * Finds busbar family instances in a Revit document using three configured parameter checks,
 * groups them by a line-id parameter, and turns each line into SAP quotation items.
 * ExtractGroupedQuotationItemsAsync drives the flow. GetBusbarElements filters the model,
 * GroupElementsByLine buckets the elements, a fresh RevitToSapDataExtractor extracts each bucket,
 * and MergeIdenticalItems collapses duplicate rows before a separator row goes between lines. A
 * line that fails is recorded in a LineProcessingDetail and skipped, so the overall run succeeds
 * when at least one line yields items. AutoBusbarExtractionResult carries the items, counts and
 * per-line details, and can render them as a text report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Otomatik Busbar filtreleme
    /// Hat bazında gruplama ve başarısız hatları atlama özellikli
    /// </summary>
    public class AutoBusbarDataExtractor : IDisposable
    {
        /// <summary>
        /// Created in the constructor and released by Dispose; the extraction loop builds its own
        /// extractor for each line instead.
        /// </summary>
        private readonly RevitToSapDataExtractor _dataExtractor;
        /// <summary>
        /// Revit document searched by GetBusbarElements, both for the main scan and for the repeat
        /// search made for each line's display name.
        /// </summary>
        private readonly Document _document;

        public AutoBusbarDataExtractor(Document document)
        {
            _document = document;
            _dataExtractor = new RevitToSapDataExtractor();
        }

        /// <summary>
        /// Yapılandırılmış filtre parametrelerine göre elementin busbar olup olmadığını kontrol eder
        /// </summary>
        public bool DoesElementBusbarAndSplitted(Element current)
        {
            // Reads the first three names of BusbarFilter.RequiredParameterNames as the class,
            // spart and strong-current parameters; if the configured list has fewer than three
            // entries, the index throws and the catch reports the element as not matching.
            try
            {
                var filter = AppConfiguration.BusbarFilter;
                var classParam = current.LookupParameter(filter.RequiredParameterNames[0]);
                var spartParam = current.LookupParameter(filter.RequiredParameterNames[1]);
                var strongCurrentParam = current.LookupParameter(filter.RequiredParameterNames[2]);

                // All three conditions must hold. The class parameter only needs some value, the
                // spart text must equal RequiredSpartValue by exact string equality, and the
                // strong-current integer must equal RequiredStraightValue. A missing parameter
                // short-circuits to false before any value is read.
                return classParam != null && classParam.HasValue &&
                    spartParam != null && spartParam.AsString() == filter.RequiredSpartValue &&
                    strongCurrentParam != null && strongCurrentParam.AsInteger() == filter.RequiredStraightValue;
            }
            catch
            {
                // Any lookup or conversion failure counts as a non-busbar element, so one bad
                // element does not abort the model scan.
                return false;
            }
        }

        /// <summary>
        /// Modelde uygun busbar elementlerini bul - DoesElementBusbarAndSplitted filtreleme kullanarak
        /// </summary>
        private List<Element> GetBusbarElements()
        {
            // Collects every FamilyInstance in the document and then applies the parameter test in
            // memory, so the cost grows with the whole model.
            var busbarElements = new FilteredElementCollector(_document)
                .OfClass(typeof(FamilyInstance))
                .Where(x=> DoesElementBusbarAndSplitted(x))
                .ToList();
                     
            return busbarElements;
        }

        /// <summary>
        /// Otomatik extraction - tüm busbar elementlerini hat bazında gruplayarak işler
        /// </summary>
        public async Task<AutoBusbarExtractionResult> ExtractGroupedQuotationItemsAsync()
        {
            var result = new AutoBusbarExtractionResult();

            try
            {
                // Otomatik filtreleme ile busbar elementlerini bul
                var allElements = GetBusbarElements();

                // Counted before grouping, so TotalElementCount includes elements of lines that
                // later fail.
                result.TotalElementCount = allElements.Count;

                // An empty scan returns early with IsSuccess false, leaving LineCount at 0 and
                // LineDetails as its empty default.
                if (allElements.Count == 0)
                {
                    result.IsSuccess = false;
                    result.ErrorMessage = "Hiçbir busbar elementi bulunamadı.";
                    return result;
                }

                // Hat Bazında Gruplama
                var lineGroups = GroupElementsByLine(allElements);
                result.LineCount = lineGroups.Count;

                var allQuotationItems = new List<QuotationItem>();
                var lineDetails = new List<LineProcessingDetail>();

                // Lines are processed in order of their id, so the output groups come out in a
                // stable order; GetLineId never returns null, so the fallback key only guards the
                // ordering lambda.
                foreach (var lineGroup in lineGroups.OrderBy(kvp => kvp.Key ?? "ZZZ_NoLine"))
                {
                    var lineId = lineGroup.Key ?? "NoLine";
                    var elements = lineGroup.Value;

                    var lineDetail = new LineProcessingDetail
                    {
                        LineId = lineId,
                        ElementCount = elements.Count
                    };

                    // Declared outside the try so the finally block can dispose it even when
                    // construction or extraction throws.
                    RevitToSapDataExtractor localDataExtractor = null;

                    try
                    {
                        // Her hat için taze RevitToSapDataExtractor instance
                        localDataExtractor = new RevitToSapDataExtractor();


                        // Hat elementlerini extraction ile işle
                        var extractionResult = await localDataExtractor.ExtractQuotationItemsAsync(elements);

                        // A line whose extraction succeeds but yields no items is treated as
                        // failed, so it adds neither items nor a separator.
                        if (extractionResult.IsSuccess && extractionResult.QuotationItems.Any())
                        {
                            // Bu hattın kalemlerini birleştir
                            var mergedItems = MergeIdenticalItems(extractionResult.QuotationItems, lineId);
                            allQuotationItems.AddRange(mergedItems);

                            // Hat separatörü ekle (son hat değilse)
                            if (lineGroup.Key != lineGroups.OrderBy(kvp => kvp.Key ?? "ZZZ_NoLine").Last().Key)
                            {
                                allQuotationItems.Add(CreateLineSeparator(lineId));
                            }

                            // Counts merged rows, not elements; for example, 10 elements that
                            // collapse into 3 distinct material/characteristic combinations report
                            // 3.
                            lineDetail.ProcessedItemCount = mergedItems.Count;
                            lineDetail.IsSuccess = true;

                            System.Diagnostics.Debug.WriteLine($"Hat {lineId} başarılı: {mergedItems.Count} kalem");
                        }
                        else
                        {
                            // A failed line is recorded here and the loop moves on to the next
                            // line.
                            lineDetail.IsSuccess = false;
                            lineDetail.ErrorMessage = extractionResult.ErrorMessage ?? "Extraction başarısız";

                            System.Diagnostics.Debug.WriteLine($"Hat {lineId} başarısız: {lineDetail.ErrorMessage}");
                        }
                    }
                    catch (Exception lineEx)
                    {
                        // Exceptions from a single line are caught here so the remaining lines
                        // still run; the outer catch only sees failures outside the loop body.
                        lineDetail.IsSuccess = false;
                        lineDetail.ErrorMessage = $"Hat işleme hatası: {lineEx.Message}";

                        System.Diagnostics.Debug.WriteLine($"Hat {lineId} exception: {lineEx.Message}");
                        System.Diagnostics.Debug.WriteLine($"Hat {lineId} stack trace: {lineEx.StackTrace}");
                    }
                    finally
                    {
                        // GARANTILI DISPOSE: Her durumda dispose et
                        try
                        {
                            // Dispose errors are only logged, so they cannot overwrite the line's
                            // outcome already stored in lineDetail.
                            localDataExtractor?.Dispose();
                        }
                        catch (Exception disposeEx)
                        {
                            System.Diagnostics.Debug.WriteLine($"Hat {lineId} dispose hatası: {disposeEx.Message}");
                        }
                    }

                    lineDetails.Add(lineDetail);
                    localDataExtractor = null; // GC'ye ipucu
                }

                result.QuotationItems = allQuotationItems;
                result.LineDetails = lineDetails;
                // Separator rows are excluded, so the count covers real quotation rows only.
                result.ProcessedItemCount = allQuotationItems.Where(x => !x.IsLineSeparator).Count();

                // Başarı değerlendirmesi
                if (result.ProcessedItemCount > 0)
                {
                    result.IsSuccess = true;
                    System.Diagnostics.Debug.WriteLine($"Extraction başarılı: {result.ProcessedItemCount} kalem");
                }
                else
                {
                    result.IsSuccess = false;
                    // Lists every failed line with its message, one per text line, so the caller
                    // sees why each line produced nothing.
                    result.ErrorMessage = "Hiçbir hat başarıyla işlenemedi. Tüm hatlar için hata aldık:\n" +
                        string.Join("\n", lineDetails.Where(ld => !ld.IsSuccess).Select(ld => $"- Hat {ld.LineId}: {ld.ErrorMessage}"));
                    System.Diagnostics.Debug.WriteLine("Extraction başarısız: Hiç kalem işlenemedi");
                }

                return result;
            }
            catch (Exception ex)
            {
                // Failures outside the per-line loop, such as the model scan or grouping, end
                // here; counts already set on result are kept.
                result.IsSuccess = false;
                result.ErrorMessage = $"Otomatik veri çıkarma hatası: {ex.Message}";
                result.Exception = ex;

                System.Diagnostics.Debug.WriteLine($"AutoBusbar Extraction Hatası: {ex.Message}");
                System.Diagnostics.Debug.WriteLine($"Stack Trace: {ex.StackTrace}");

                return result;
            }
        }

        /// <summary>
        /// Hat bazında gruplama
        /// </summary>
        private Dictionary<string, List<Element>> GroupElementsByLine(List<Element> elements)
        {
            // Keyed by the string from GetLineId, which maps a missing, valueless or null line
            // parameter to "NoLine", so all such elements share one group.
            var lineGroups = new Dictionary<string, List<Element>>();

            foreach (var element in elements)
            {
                var lineId = GetLineId(element);

                if (!lineGroups.ContainsKey(lineId))
                {
                    lineGroups[lineId] = new List<Element>();
                }

                // Within each group, elements keep the order in which the collector returned them.
                lineGroups[lineId].Add(element);
            }

            return lineGroups;
        }

        /// <summary>
        /// Element'in hat ID'sini al
        /// </summary>
        private string GetLineId(Element element)
        {
            try
            {
                // The line id is the configured LineIdParameter read as text.
                var lineParam = element.LookupParameter(AppConfiguration.SapParameters.LineIdParameter);
                // An absent parameter, a parameter with no value, or a null string all fall back
                // to "NoLine"; an empty string that does have a value is kept as its own id.
                return lineParam?.HasValue == true ? (lineParam.AsString() ?? "NoLine") : "NoLine";
            }
            catch
            {
                // Lookup failures also fall back to "NoLine", so the element still lands in a
                // group.
                return "NoLine";
            }
        }

        /// <summary>
        /// Aynı kalemleri birleştir (SAP gönderimi için)
        /// </summary>
        private List<QuotationItem> MergeIdenticalItems(List<QuotationItem> items, string lineId)
        {
            var mergedItems = new List<QuotationItem>();

            // Two items merge only when the material number and every characteristic name/value
            // pair match; characteristics are sorted by name first, so their order does not
            // matter. Example: M1 with {W=5, L=100} qty 2 and M1 with {L=100, W=5} qty 3 share the
            // key "L=100|W=5" and become one row of quantity 5. Groups are then ordered by
            // material number.
            var groupedItems = items
                .GroupBy(item => new { item.MaterialNumber, CharacteristicsString = string.Join("|", item.Characteristics.OrderBy(c => c.Name).Select(c => $"{c.Name}={c.Value}")) })
                .OrderBy(g => g.Key.MaterialNumber);

            // Only the first merged row of a line, the lowest material number, carries the line's
            // display name in ItemNote; later rows get an empty note.
            bool isFirstItem = true;

            foreach (var group in groupedItems)
            {
                // Apart from quantity, description, part number and note, every field comes from
                // the first item in the group, and differing values in later items are dropped.
                var firstItem = group.First();
                // Quantities of all items in the group are added together, for example 2.5 + 1.5
                // gives 4.
                var totalQuantity = group.Sum(x => x.Quantity);

                // PartNumber is set to the line id, so every merged row is tagged with the line it
                // came from.
                var mergedItem = new QuotationItem
                {
                    MaterialNumber = firstItem.MaterialNumber,
                    Description = "", // Boş bırakalım, SAP tarafı boş olan açıklamayı otomatik dolduruyor.
                    Quantity = totalQuantity,
                    PartNumber = lineId,
                    EasyPosition = firstItem.EasyPosition,
                    ItemNote = isFirstItem ? GetLineDisplayName(lineId) : "", // SADECE İLK SATIRDA
                    ProductionNote = firstItem.ProductionNote,
                    Characteristics = firstItem.Characteristics.ToList(),
                    PartIds = firstItem.PartIds,
                    PdfBinaryData = firstItem.PdfBinaryData
                };

                mergedItems.Add(mergedItem);
                isFirstItem = false; // Sonraki satırlara geçtiğimizde artık FALSE
            }

            return mergedItems;
        }

        /// <summary>
        /// Hat adını SAP gönderimi için display olarak formatla
        /// </summary>
        private string GetLineDisplayName(string lineId)
        {
            // Runs the full model scan again and keeps the elements whose line id equals lineId,
            // then reads LineNameParameter from the first of them; a non-empty name gives "Line:
            // name".
            try
            {
                // İlk elementten Hat Adı parametresini al
                var lineElements = GetBusbarElements()
                    .Where(e => GetLineId(e) == lineId)
                    .ToList();

                if (lineElements.Any())
                {
                    var firstElement = lineElements.First();
                    var lineNameParam = firstElement.LookupParameter(AppConfiguration.SapParameters.LineNameParameter);

                    if (lineNameParam?.HasValue == true)
                    {
                        var lineName = lineNameParam.AsString();
                        if (!string.IsNullOrEmpty(lineName))
                        {
                            return $"Line: {lineName}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Hat adı alma hatası: {ex.Message}");
            }

            // Used when no element or name is found, or when a lookup throws: the line id itself
            // is shown, or "Tanımlanmamış" when the id is empty.
            return $"Line: {(string.IsNullOrEmpty(lineId) ? "Tanımlanmamış" : lineId)}";
        }

        /// <summary>
        /// Hat sonu separatörü oluştur
        /// </summary>
        private QuotationItem CreateLineSeparator(string lineId)
        {
            // Marker row with zero quantity and an empty material number; IsLineSeparator lets
            // ProcessedItemCount skip it, and the line id appears in its description and note.
            return new QuotationItem
            {
                MaterialNumber = "",
                Description = $"=== HAT SONU: {lineId} ===",
                Quantity = 0m,
                PartNumber = "",
                EasyPosition = "",
                ItemNote = $"Line separator for {lineId}",
                ProductionNote = "",
                Characteristics = new List<CharacteristicValue>(),
                PartIds = new List<string> { "" },
                IsLineSeparator = true
            };
        }

        /// <summary>
        /// Releases only the extractor created in the constructor, because the per-line extractors
        /// are disposed inside the loop.
        /// </summary>
        public void Dispose()
        {
            _dataExtractor?.Dispose();
        }
    }

    /// <summary>
    /// Otomatik busbar extraction sonucu - detaylı hat bilgisi ile
    /// </summary>
    public class AutoBusbarExtractionResult
    {
        /// <summary>
        /// Set true only when at least one non-separator item was produced.
        /// </summary>
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public Exception Exception { get; set; }

        public int TotalElementCount { get; set; }
        public int LineCount { get; set; }
        /// <summary>
        /// Merged quotation rows, not counting separators.
        /// </summary>
        public int ProcessedItemCount { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can enumerate it even after an early failure.
        /// </summary>
        public List<QuotationItem> QuotationItems { get; set; } = new List<QuotationItem>();
        public List<LineProcessingDetail> LineDetails { get; set; } = new List<LineProcessingDetail>();

        /// <summary>
        /// Özet rapor
        /// </summary>
        public string GetSummaryReport()
        {
            // Builds a plain-text report with the status and error, the three counters, then one
            // row per line sorted by id and marked ✓ or ✗.
            var sb = new System.Text.StringBuilder();

            sb.AppendLine("=== OTOMATİK BUSBAR EXTRACTION RAPORU ===");
            sb.AppendLine($"Durum: {(IsSuccess ? "BAŞARILI" : "BAŞARISIZ")}");
            if (!string.IsNullOrEmpty(ErrorMessage))
                sb.AppendLine($"Hata: {ErrorMessage}");
            sb.AppendLine("");

            sb.AppendLine("=== İSTATISTIKLER ===");
            sb.AppendLine($"Toplam Element: {TotalElementCount}");
            sb.AppendLine($"Hat Sayısı: {LineCount}");
            sb.AppendLine($"Birleştirilen Kalem: {ProcessedItemCount}");
            sb.AppendLine("");

            sb.AppendLine("=== HAT DETAYLARI ===");
            // Failed lines show their element count with a processed count of 0, since that count
            // is only set on success.
            foreach (var detail in LineDetails.OrderBy(x => x.LineId))
            {
                sb.AppendLine($"Hat {detail.LineId}: {detail.ElementCount} element → " +
                             $"{detail.ProcessedItemCount} kalem {(detail.IsSuccess ? "✓" : "✗")}");
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Hat işleme detayı
    /// </summary>
    public class LineProcessingDetail
    {
        /// <summary>
        /// Line id exactly as used for grouping, including "NoLine".
        /// </summary>
        public string LineId { get; set; }
        public int ElementCount { get; set; }
        /// <summary>
        /// Number of merged rows produced for the line; stays 0 when the line fails.
        /// </summary>
        public int ProcessedItemCount { get; set; }
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
    }
}
