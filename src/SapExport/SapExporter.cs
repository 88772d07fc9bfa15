/*
 * Revit external command that finds busbar family instances without any user selection, previews
 * them grouped by line, and asks whether to continue. If the user agrees, it runs an automatic
 * extractor that builds line-grouped quotation items and shows them in the SAP export form.
 * Execute stores the active document in fields that the helpers read, then hands off to
 * ExecuteAutoBusbarExport. That method uses one AutoBusbarDataExtractor both to pick elements and,
 * inside the same using block, to produce the form data. Problems are reported through message
 * boxes and mapped to Cancelled or Failed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.SapExport;
using Busbar_2025.SapExport.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2025.SapExport
{
    /// <summary>
    /// With manual transaction mode Revit opens no transaction for this command, so any model
    /// change would need one started explicitly.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SapExporter : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        /// <summary>
        /// Filled by Execute on each run; the helper methods and the extractor read the document
        /// from here rather than taking it as an argument.
        /// </summary>
        private Document doc;
        private Busbar_2025.Commands.UnitType unitType;

        /// <summary>
        /// ANA SAP Export komutu
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The fields are set before anything else because every later step reads the
                // document from them.
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
                unitType = new Busbar_2025.Commands.UnitType(doc);

                if (doc == null)
                {
                    message = "Aktif bir Revit belgesi bulunamadı.";
                    return Result.Failed;
                }

                // Direkt otomatik busbar extraction başlat
                return ExecuteAutoBusbarExport(message);
            }
            catch (Exception ex)
            {
                // The message text goes back to Revit through the ref parameter, while the box
                // also shows the stack trace to the user.
                message = $"SAP Export işlemi sırasında hata oluştu: {ex.Message}";
                MessageBox.Show($"Beklenmeyen bir hata oluştu:\n\n{ex.Message}\n\nDetaylar:\n{ex.StackTrace}",
                    "SAP Export Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return Result.Failed;
            }
        }

        /// <summary>
        /// Otomatik busbar extraction execution
        /// </summary>
        private Result ExecuteAutoBusbarExport(string message)
        {
            // The extractor is kept alive through the preview and the form, because the same
            // instance decides which family instances count as split busbars and later extracts
            // the quotation items. It is disposed only after the form closes or an error returns.
            try
            {
                // Direkt otomatik extractor başlat - KULLANICI SEÇİMİ YOK
                using (var autoExtractor = new AutoBusbarDataExtractor(doc))
                {
                    // Önce hızlı test - element sayısını kontrol et
                    var testElements = new FilteredElementCollector(doc)
                        .OfClass(typeof(FamilyInstance))
                        .Where(x => autoExtractor.DoesElementBusbarAndSplitted(x))
                        .ToList();

                    // Finding no matching element ends the command as Cancelled, not Failed, after
                    // explaining the search criteria.
                    if (testElements.Count == 0)
                    {
                        var filter = AppConfiguration.BusbarFilter;
                        // The criteria text reads RequiredParameterNames at indexes 0 to 2, so the
                        // configured filter must list at least three names or this line throws and
                        // the outer catch reports a failure.
                        MessageBox.Show($"Otomatik busbar elementi bulunamadı.\n\n" +
                            $"Aranılan kriterler:\n" +
                            $"- {filter.RequiredParameterNames[0]} parametresi dolu\n" +
                            $"- {filter.RequiredParameterNames[1]} = '{filter.RequiredSpartValue}'\n" +
                            $"- {filter.RequiredParameterNames[2]} = {filter.RequiredStraightValue}",
                            "Element Bulunamadı", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return Result.Cancelled;
                    }

                    // Line bazında grupla ve önizleme göster
                    var lineGroups = testElements
                        .GroupBy(e => GetLineId(e))
                        .OrderBy(g => g.Key ?? "ZZZ_NoLine")
                        .ToList();

                    // Lines are counted by grouping on GetLineId, so every element without a
                    // readable line id falls into one NoLine group; groups are sorted by that id
                    // string.
                    string previewMessage = $"Otomatik Busbar Export Önizleme:\n\n" +
                        $"Toplam Element: {testElements.Count}\n" +
                        $"Hat Sayısı: {lineGroups.Count}\n\n" +
                        $"Hat Detayları:\n";

                    // Only the first ten lines are listed; with 13 lines the text ends with the
                    // note for 3 more lines.
                    foreach (var group in lineGroups.Take(10))
                    {
                        // Counts distinct non-empty material numbers per line: elements with
                        // numbers A, A, B and two blanks give 2, since the blanks share the empty
                        // key that the Where removes.
                        var materialCount = group.GroupBy(e => GetParameterValue(e, AppConfiguration.SapParameters.MaterialNumberParameter))
                                                .Where(g => !string.IsNullOrEmpty(g.Key))
                                                .Count();
                        previewMessage += $"- {group.Key}: {group.Count()} element ({materialCount} farklı malzeme)\n";
                    }

                    if (lineGroups.Count > 10)
                        previewMessage += $"... ve {lineGroups.Count - 10} hat daha\n";

                    previewMessage += $"\nElementler otomatik olarak hat bazında gruplandırılacak ve aynı özellikli ürünler birleştirilecek.\n\n";
                    previewMessage += $"SAP Export formunu açmak istiyor musunuz?";

                    var result = MessageBox.Show(previewMessage, "Otomatik Busbar Export Önizleme",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    // Any answer but Yes, including closing the box, cancels before extraction
                    // starts.
                    if (result != DialogResult.Yes)
                    {
                        return Result.Cancelled;
                    }

                    // Otomatik extraction ile teklif kalemlerini çıkar ve formu aç
                    OpenSapExportFormWithAutoData(autoExtractor);
                    // Returned once the form has closed, whatever the user did in it, because
                    // ShowDialog blocks until then and form errors are handled inside
                    // OpenSapExportFormWithAutoData.
                    return Result.Succeeded;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Otomatik busbar extraction hatası:\n\n{ex.Message}",
                    "Otomatik Export Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return Result.Failed;
            }
        }

        /// <summary>
        /// Otomatik veri ile SAP Export formunu açar
        /// </summary>
        private void OpenSapExportFormWithAutoData(AutoBusbarDataExtractor extractor)
        {
            try
            {
                // The loading window is shown first and must be closed on every path: after
                // extraction finishes, or in the inner catch before the exception is rethrown.
                var loadingForm = ShowLoadingForm();

                try
                {
                    // AutoBusbarDataExtractor ile hat bazında gruplandırılmış teklif kalemlerini al
                    var extractionTask = extractor.ExtractGroupedQuotationItemsAsync();
                    // The extraction task is polled on the UI thread while Windows messages are
                    // pumped, keeping the loading window painted; GetResult then returns the
                    // outcome or rethrows the task's exception unwrapped.
                    while (!extractionTask.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents(); // UI güncellemesi için
                    }
                    var extractionResult = extractionTask.GetAwaiter().GetResult();

                    loadingForm.Close();

                    // A failed extraction shows its error with likely causes and returns without
                    // opening the form.
                    if (!extractionResult.IsSuccess)
                    {
                        MessageBox.Show($"Veri çıkarma hatası:\n\n{extractionResult.ErrorMessage}\n\n" +
                            "Bu genellikle şu durumlardan kaynaklanır:\n" +
                            "- Malzeme doğrulama API'sine erişilemiyor\n" +
                            "- Element'lerde " + AppConfiguration.SapParameters.MaterialNumberParameter + " parametresi eksik\n" +
                            "- Ağ bağlantısı problemi",
                            "Veri Çıkarma Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    MessageBox.Show($"Otomatik Busbar Extraction Tamamlandı!\n\n" +
                        $"{extractionResult.GetSummaryReport()}\n\n" +
                        "SAP Export formuna devam edilecek.",
                        "Extraction Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Form oluştururken elementleri geçici olarak boş bırak
                    var emptyElementList = new List<Element>();
                    // The form gets an empty element list, so its items come only from
                    // SetPreprocessedData.
                    var sapExportForm = new SapExportForm(emptyElementList);

                    if (extractionResult.QuotationItems != null && extractionResult.QuotationItems.Any())
                    {
                        // Line separator entries are left out only for this count; the form still
                        // receives the full list including separators.
                        var testQuotationItems = extractionResult.QuotationItems.Where(x => !x.IsLineSeparator).ToList();

                        MessageBox.Show($"Debug Bilgisi:\n" +
                                   $"Toplam item: {extractionResult.QuotationItems.Count}\n" +
                                   $"Non-separator item: {testQuotationItems.Count}\n" +
                                   $"Örnek item: {testQuotationItems.FirstOrDefault()?.MaterialNumber ?? "YOK"}",
             "Debug", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        sapExportForm.SetPreprocessedData(extractionResult.QuotationItems);
                    }
                    else
                    {
                        MessageBox.Show($"HATA: QuotationItems boş!\n" +
                                       $"IsSuccess: {extractionResult.IsSuccess}\n" +
                                       $"ErrorMessage: {extractionResult.ErrorMessage}",
                                       "Extraction Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // KRITIK SATIR: Preprocessed data'yı set et
                    sapExportForm.SetPreprocessedData(extractionResult.QuotationItems);

                    // Blocks until the user closes the form, and the extractor stays undisposed
                    // until then.
                    sapExportForm.ShowDialog();
                }
                catch (Exception)
                {
                    // Closing here before the rethrow keeps the loading window from staying open
                    // when extraction or form setup fails; the outer catch then shows the error.
                    loadingForm.Close();
                    throw;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Form açma hatası:\n{ex.Message}", "Form Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a fixed dialog with no control box so the user cannot close it, and shows it
        /// modeless so work can go on on the same thread.
        /// </summary>
        private Form ShowLoadingForm()
        {
            var loadingForm = new Form()
            {
                Text = "İşleniyor...",
                Size = new System.Drawing.Size(300, 120),
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                ControlBox = false
            };

            var loadingLabel = new Label()
            {
                Text = "Busbar elementleri işleniyor...\nLütfen bekleyin.",
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 10)
            };

            loadingForm.Controls.Add(loadingLabel);
            loadingForm.Show();
            loadingForm.BringToFront();
            // Lets the new window paint before the caller starts work that blocks the UI thread.
            Application.DoEvents();

            return loadingForm;
        }

        #region Helper Methods

        /// <summary>
        /// A missing parameter, one without a value, or a null from AsString (as for non-text
        /// storage) all give NoLine, so the result is never null.
        /// </summary>
        private string GetLineId(Element element)
        {
            try
            {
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
        /// Same pattern with an empty string as the fallback, so callers cannot tell a missing
        /// parameter from an empty one.
        /// </summary>
        private string GetParameterValue(Element element, string parameterName)
        {
            try
            {
                var param = element.LookupParameter(parameterName);
                if (param != null && param.HasValue)
                {
                    return param.AsString() ?? "";
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// An element passes only when its material number parameter exists, has a value and reads
        /// as a non-empty string. Family instances and other elements are tested the same way, and
        /// any exception counts as not valid.
        /// </summary>
        private bool IsValidElementForSap(Element element)
        {
            try
            {
                if (element == null)
                    return false;

                if (!(element is FamilyInstance))
                {
                    var testParam = element.LookupParameter(AppConfiguration.SapParameters.MaterialNumberParameter);
                    return testParam != null && testParam.HasValue && !string.IsNullOrEmpty(testParam.AsString());
                }

                // Malzeme numarası olmalı
                var materialParam = element.LookupParameter(AppConfiguration.SapParameters.MaterialNumberParameter);
                if (materialParam == null || !materialParam.HasValue || string.IsNullOrEmpty(materialParam.AsString()))
                    return false;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

         #endregion
    }
}
