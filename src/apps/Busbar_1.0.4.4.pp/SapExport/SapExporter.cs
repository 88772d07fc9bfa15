/*
 * Runs as a Revit external command that feeds busbar elements to a SAP export form without needing
 * a selection. It collects every FamilyInstance in the active document that the
 * AutoBusbarDataExtractor accepts and groups them by line id for a Yes/No preview. On Yes, it runs
 * the extractor's grouped extraction while a loading window stays painted. The extracted quotation
 * items are then given to a SapExportForm shown modally. Execute fills the document fields the
 * later helpers use, so it must run first; each stage reports problems through message boxes and a
 * Result value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.SapExport.Models;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// SAP Export komutu - Busbar elementlerini SAP export için çalıştırır
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SapExporter : IExternalCommand
    {
        /// <summary>
        /// Set by Execute; the private helpers read doc from here rather than taking the document
        /// as an argument.
        /// </summary>
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        private UnitType unitType;

        /// <summary>
        /// Otomatik busbar extraction - Seçim gerektirmez, otomatik olarak tüm BusbarAndSplitted elementlerini toplar
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
                unitType = new UnitType(doc);

                if (doc == null)
                {
                    message = "Aktif bir Revit belgesi bulunamadı.";
                    return Result.Failed;
                }

                // AUTO-EXTRACTION MODE (Seçim gerektirmez)
                return ExecuteAutoBusbarExport(message);
            }
            catch (System.Exception ex)
            {
                // Any exception escaping setup or the export flow is shown with its stack trace,
                // and Revit receives Failed together with the message text.
                message = $"SAP Export işlemi sırasında hata oluştu: {ex.Message}";
                System.Windows.Forms.MessageBox.Show(
                    $"Beklenmeyen bir hata oluştu:\n\n{ex.Message}\n\nDetaylar:\n{ex.StackTrace}",
                    "SAP Export Hatası",
                    MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                return Result.Failed;
            }
        }

        /// <summary>
        /// Otomatik busbar export sürecini başlatır - Seçim gerektirmez
        /// </summary>
        private Result ExecuteAutoBusbarExport(string message)
        {
            try
            {
                // One extractor serves the filtering, the preview grouping and the whole modal
                // form session; its using block ends only after the form dialog closes.
                using (var autoExtractor = new AutoBusbarDataExtractor(doc))
                {
                    // Otomatik olarak tüm busbar elementlerini bul (FamilyInstance olanlar)
                    var allBusbarElements = new FilteredElementCollector(doc)
                        .OfClass(typeof(FamilyInstance))
                        .Where(x => autoExtractor.DoesElementBusbarAndSplitted(x))
                        .ToList();

                // When nothing matches, the dialog lists the filter criteria from configuration.
                // It reads RequiredParameterNames at indexes 0 to 2, so that array needs at least
                // three entries, or the outer catch reports an index error.
                if (allBusbarElements.Count == 0)
                {
                    var filterCriteria = AppConfiguration.BusbarFilter;
                    System.Windows.Forms.MessageBox.Show(
                        $"Otomatik busbar elementi bulunamadı.\n\n" +
                        $"Aranılan kriterler:\n" +
                        $"- {filterCriteria.RequiredParameterNames[0]} parametresi dolu\n" +
                        $"- {filterCriteria.RequiredParameterNames[1]} = '{filterCriteria.RequiredSpartValue}'\n" +
                        $"- {filterCriteria.RequiredParameterNames[2]} = {filterCriteria.RequiredStraightValue}",
                        "Element Bulunamadı",
                        MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                    return Result.Cancelled;
                }

                // Line ID bazında grupla
                var lineGroups = allBusbarElements
                    .GroupBy(e => GetLineId(e))
                    .OrderBy(g => g.Key ?? "ZZZ_NoLine")
                    .ToList();

                // Kullanıcıya önizleme göster
                string previewMessage = $"Otomatik Busbar Export Önizleme:\n\n" +
                    $"Toplam Element: {allBusbarElements.Count}\n" +
                    $"Hat Sayısı: {lineGroups.Count}\n\n" +
                    $"Hat Detayları:\n";

                // Groups are ordered by line id and only the first 10 are listed; all elements
                // without a line id share a single "NoLine" group.
                foreach (var lineGroup in lineGroups.Take(10)) // İlk 10 hat
                {
                    // Counts the distinct non-empty material values on a line. For example, a line
                    // of 5 elements with values A, A, B, empty, empty shows "5 element (2 farklı
                    // malzeme)".
                    var materialGroups = lineGroup.GroupBy(e => GetParameterValue(e, AppConfiguration.SapParameters.MaterialNumberParameter))
                                                  .Where(g => !string.IsNullOrEmpty(g.Key));
                    previewMessage += $"- {lineGroup.Key}: {lineGroup.Count()} element ({materialGroups.Count()} farklı malzeme)\n";
                }

                // With 13 lines, 10 are listed and the tail reads "... ve 3 hat daha".
                if (lineGroups.Count > 10)
                {
                    previewMessage += $"... ve {lineGroups.Count - 10} hat daha\n";
                }

                previewMessage += $"\nElementler otomatik olarak hat bazında gruplandırılacak ve aynı özellikli ürünler birleştirilecek.\n\n";
                previewMessage += "SAP Export formunu açmak istiyor musunuz?";

                var result_dialog = System.Windows.Forms.MessageBox.Show(previewMessage, "Otomatik Busbar Export Önizleme",
                    MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);

                // Any answer but Yes, including closing the box, cancels without extracting
                // anything.
                if (result_dialog != DialogResult.Yes)
                {
                    return Result.Cancelled;
                }

                // SAP Export form'u aç
                OpenSapExportFormWithAutoData(autoExtractor);
                // Succeeded is returned even if extraction or the form later fails, because
                // OpenSapExportFormWithAutoData shows its own errors and does not rethrow.
                return Result.Succeeded;
            }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show($"Otomatik busbar extraction hatası:\n\n{ex.Message}",
                    "Otomatik Export Hatası", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return Result.Failed;
            }
        }

        /// <summary>
        /// Otomatik extraction ile SAP Export form'unu açar
        /// </summary>
        private void OpenSapExportFormWithAutoData(AutoBusbarDataExtractor extractor)
        {
            try
            {
                // Yükleme formunu göster
                var loadingForm = ShowLoadingForm();

                // The inner try only closes the loading window before rethrowing, so the outer
                // catch shows the error without leaving the window open.
                try
                {
                    // Otomatik extraction yap
                    var extractionTask = extractor.ExtractGroupedQuotationItemsAsync();
                    // The task is polled while DoEvents pumps Windows messages, which keeps the
                    // loading window responsive on the Revit UI thread. GetResult then rethrows a
                    // faulted task's own exception rather than an AggregateException.
                    while (!extractionTask.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents(); // UI güncellemesi için
                    }
                    var extractionResult = extractionTask.GetAwaiter().GetResult();
                    
                    // Closed before any result dialog, so it does not sit over the message boxes.
                    loadingForm.Close();

                    // A failed extraction stops here: the form never opens, and Revit still
                    // receives the Succeeded returned by the caller.
                    if (!extractionResult.IsSuccess)
                    {
                        System.Windows.Forms.MessageBox.Show(
                            $"Veri çıkarma hatası:\n\n{extractionResult.ErrorMessage}\n\n" +
                            $"Bu genellikle şu durumlardan kaynaklanır:\n" +
                            $"- Malzeme doğrulama API'sine erişilemiyor\n" +
                            $"- Element'lerde {AppConfiguration.SapParameters.MaterialNumberParameter} parametresi eksik\n" +
                            $"- Ağ bağlantısı problemi",
                            "Veri Çıkarma Hatası",
                            MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }

                    // Extraction sonucunu göster
                    string summaryMessage = $"Otomatik Busbar Extraction Tamamlandı!\n\n" +
                        $"{extractionResult.GetSummaryReport()}\n\n" +
                        $"SAP Export formuna devam edilecek.";

                    System.Windows.Forms.MessageBox.Show(summaryMessage, "Extraction Başarılı",
                        MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                    // SAP Export form'unu aç - extraction result'ı ile birlikte
                    var form = new SapExportForm(new List<Element>()); // Element'leri artık extraction'dan alıyoruz
                    
                    // Debug bilgisi
                    if (extractionResult.QuotationItems != null && extractionResult.QuotationItems.Any())
                    {
                        // Line-separator rows are left out of the shown count and the sample
                        // material number.
                        var nonSeparatorItems = extractionResult.QuotationItems.Where(x => !x.IsLineSeparator).ToList();
                        System.Windows.Forms.MessageBox.Show(
                            $"Debug Bilgisi:\n" +
                            $"Toplam item: {extractionResult.QuotationItems.Count}\n" +
                            $"Non-separator item: {nonSeparatorItems.Count}\n" +
                            $"Örnek item: {nonSeparatorItems.FirstOrDefault()?.MaterialNumber ?? "YOK"}",
                            "Debug",
                            MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);

                        form.SetPreprocessedData(extractionResult.QuotationItems);
                    }
                    else
                    {
                        // For a null or empty item list an error box is shown, but execution still
                        // goes on to the form.
                        System.Windows.Forms.MessageBox.Show(
                            $"HATA: QuotationItems boş!\n" +
                            $"IsSuccess: {extractionResult.IsSuccess}\n" +
                            $"ErrorMessage: {extractionResult.ErrorMessage}",
                            "Extraction Hatası",
                            MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error);
                    }

                    // This runs on both branches, so the form always receives the extractor's item
                    // list, even when that list was reported empty.
                    form.SetPreprocessedData(extractionResult.QuotationItems);
                    
                    // ShowDialog blocks until the user closes the form; only then does the
                    // caller's using block dispose the extractor.
                    form.ShowDialog();
                }
                catch (System.Exception)
                {
                    loadingForm.Close();
                    throw;
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show($"Form açma hatası:\n{ex.Message}",
                    "Form Hatası", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Yükleme formunu gösterir - Basit kullanıcı deneyimi
        /// </summary>
        private System.Windows.Forms.Form ShowLoadingForm()
        {
            // ControlBox is off, so the user cannot close this window; only the caller's Close
            // calls remove it.
            var loadingForm = new System.Windows.Forms.Form
            {
                Text = "İşleniyor...",
                Size = new System.Drawing.Size(300, 120),
                StartPosition = System.Windows.Forms.FormStartPosition.CenterParent,
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                ControlBox = false
            };

            var label = new System.Windows.Forms.Label
            {
                Text = "Busbar elementleri işleniyor...\nLütfen bekleyin.",
                Dock = System.Windows.Forms.DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 10F)
            };

            loadingForm.Controls.Add(label);
            // Shown modeless so the caller keeps running; BringToFront and one DoEvents let it
            // paint before the blocking work starts.
            loadingForm.Show();
            loadingForm.BringToFront();
            System.Windows.Forms.Application.DoEvents(); // UI güncellemesi için

            return loadingForm;
        }

        /// <summary>
        /// Element'ten Line ID değerini alır
        /// </summary>
        private string GetLineId(Element element)
        {
            try
            {
                // A missing parameter, an unset value, a null string or any lookup exception all
                // map to "NoLine", so grouping never sees a null key.
                var lineIdParam = element.LookupParameter(AppConfiguration.SapParameters.LineIdParameter);
                if (lineIdParam != null && lineIdParam.HasValue)
                {
                    return lineIdParam.AsString() ?? "NoLine";
                }
                return "NoLine";
            }
            catch
            {
                return "NoLine";
            }
        }

        /// <summary>
        /// Element'ten belirtilen parametre değerini alır
        /// </summary>
        private string GetParameterValue(Element element, string parameterName)
        {
            try
            {
                // Follows the same fallback rules as GetLineId but yields an empty string, which
                // the preview's material count filters out; a null from AsString also becomes
                // empty.
                var parameter = element.LookupParameter(parameterName);
                if (parameter != null && parameter.HasValue)
                {
                    return parameter.AsString() ?? "";
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Element'in SAP Export için geçerli olup olmadığını kontrol eder (Basit validation)
        /// - Sadece B.geom parametresi zorunlu
        /// - B.geom{mixed}, NOT_CREATED gibi değerler de kabul edilir (API'de halledilecek)
        /// </summary>
        private bool IsValidElementForSap(Element element)
        {
            try
            {
                if (element == null)
                    return false;

                // Sadece B.geom parametresi kontrolü - Excel'deki tüm sanal değerleri kabul et
                var materialParam = element.LookupParameter(AppConfiguration.SapParameters.MaterialNumberParameter);
                // An element passes only when the material number parameter exists, has a value
                // and reads as a non-empty string. The value itself is not checked further, and a
                // null element or any exception gives false.
                if (materialParam == null || !materialParam.HasValue || string.IsNullOrEmpty(materialParam.AsString()))
                {
                    return false; // B.geom yoksa kesinlikle geçersiz
                }

                // B.geom {mixed} gibi değerleri de kabul et - Excel'deki tüm veriler API'de işlenecek
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
