/*
 * Drives the export of busbar quotation items to SAP from a Revit selection, in one of two modes.
 * In manual mode the constructor's selected elements go to a `CompleteSapIntegration` call that
 * does the extraction and send itself. In auto mode `SetPreprocessedData` supplies ready items,
 * which are pre-validated and then posted through `SapClientService`. All controls come from
 * `SapExportFormDesigner` and are looked up again by name, so the control names there and here
 * must match. `_isAutoMode` is the shared switch that decides the label texts, the confirmation
 * text and which branch `SendDataToSap` takes.
 */
using Autodesk.Revit.DB;
using Busbar_2025.SapExport.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.SapExport
{
    /// <summary>
    /// Optimize edilmiş SAP Export formu
    /// </summary>
    public class SapExportForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Input for manual mode; when null or empty, `LoadElementInfo` disables the send button on
        /// open.
        /// </summary>
        private readonly List<Element> _selectedElements;
        /// <summary>
        /// Used only by the manual branch of `SendDataToSap`, and disposed when the form closes.
        /// </summary>
        private CompleteSapIntegration _integration;
        /// <summary>
        /// Stays null until `SetPreprocessedData` runs; after that it holds only the non-separator
        /// items.
        /// </summary>
        private List<QuotationItem> _preprocessedItems = null; // Auto mode için
        private bool _isAutoMode = false; // Auto mode flag'i

        public SapExportForm(List<Element> selectedElements)
        {
            _selectedElements = selectedElements;
            _integration = new CompleteSapIntegration();

            // Must come before `LoadElementInfo`, which finds `lblElementInfo` and `txtLog` by
            // name and dereferences them without a null check.
            InitializeComponent();
            LoadElementInfo();
        }

        /// <summary>
        /// Designer bağlantısı için
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            SapExportFormDesigner.InitializeForm(this);
            SapExportFormDesigner.CreateFormControls(this, BtnSend_Click);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Auto mode için önceden işlenmiş veri set eder
        /// </summary>
        public void SetPreprocessedData(List<QuotationItem> quotationItems)
        {
            // Separator rows are dropped before counting or sending, so 5 items with 1 separator
            // leave 4. A null argument leaves the list null, the labels show 0 and a later send
            // throws.
            _preprocessedItems = quotationItems?.Where(x => !x.IsLineSeparator).ToList();
            _isAutoMode = true;

            // UI güncelle
            this.Text = AppConfiguration.FormDefaults.AutoModeTitle;

            // Each control lookup searches child controls recursively, and the update is skipped
            // if the control is not found.
            var lblElementInfo = this.Controls.Find("lblElementInfo", true).FirstOrDefault() as Label;
            if (lblElementInfo != null)
            {
                lblElementInfo.Text = $"İşlenmiş Kalem Sayısı: {_preprocessedItems?.Count ?? 0}";
                lblElementInfo.ForeColor = Color.Green;
            }

            var txtLog = this.Controls.Find("txtLog", true).FirstOrDefault() as TextBox;
            if (txtLog != null)
            {
                txtLog.Text = $"Otomatik mod aktif - {_preprocessedItems?.Count ?? 0} kalem hazır\r\n" +
                             "SAP bilgilerini girip 'Gönder' butonuna tıklayın.";
                txtLog.BackColor = Color.FromArgb(240, 255, 240);
            }

            // Button rengini değiştir
            var btnSend = this.Controls.Find("btnSend", true).FirstOrDefault() as Button;
            if (btnSend != null)
            {
                btnSend.BackColor = Color.FromArgb(46, 125, 50);
                // Re-enabled explicitly, because `LoadElementInfo` may already have disabled it
                // when no elements were selected.
                btnSend.Enabled = true;
            }
        }
        /// <summary>
        /// Form açılış bilgileri
        /// </summary>
        private void LoadElementInfo()
        {
            var lblElementInfo = this.Controls.Find("lblElementInfo", true).FirstOrDefault() as Label;
            var txtLog = this.Controls.Find("txtLog", true).FirstOrDefault() as TextBox;

            // In auto mode, `SetPreprocessedData` writes the label and log text instead.
            if (_isAutoMode) return; // Auto mode'da farklı bilgi gösterilir

            if (_selectedElements != null && _selectedElements.Count > 0)
            {
                lblElementInfo.Text = $"Seçili Element Sayısı: {_selectedElements.Count}";

                // Counts the elements that `IsValidElementForSap` accepts. This count is only
                // displayed; manual sending still passes the whole selection.
                var validInfo = _selectedElements.Where(e => IsValidElementForSap(e)).Count();
                txtLog.Text = $"Toplam Element: {_selectedElements.Count}\r\n" +
                             $"İşlenebilir Element: {validInfo}\r\n" +
                             $"SAP bilgilerini girin ve 'SAP'ye Gönder' butonuna tıklayın.";
            }
            else
            {
                lblElementInfo.Text = "Element Seçilmemiş";
                txtLog.Text = "Hata: Element seçilmemiş. Revit'te element seçip tekrar deneyin.";
                // With nothing selected there is nothing to send in manual mode, so the button is
                // turned off.
                var btnSend = this.Controls.Find("btnSend", true).FirstOrDefault() as Button;
                if (btnSend != null) btnSend.Enabled = false;
            }
        }

        /// <summary>
        /// An element qualifies only if the configured material-number parameter exists, has a
        /// value and is a non-empty string. Any exception from the Revit lookup counts as invalid
        /// rather than propagating.
        /// </summary>
        private bool IsValidElementForSap(Element element)
        {
            try
            {
                if (element == null) return false;
                var materialNumberParam = element.LookupParameter(AppConfiguration.SapParameters.MaterialNumberParameter);
                return materialNumberParam != null && materialNumberParam.HasValue &&
                       !string.IsNullOrEmpty(materialNumberParam.AsString());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Send button click event
        /// </summary>
        private async void BtnSend_Click(object sender, EventArgs e)
        {
            var txtLog = this.Controls.Find("txtLog", true).FirstOrDefault() as TextBox;
            // Taken from `sender` because this handler is only attached to the send button.
            var btnSend = sender as Button;

            var formData = GetFormData();
            // `GetFormData` stops at the first empty field, so only one error is shown at a time.
            if (!formData.IsValid)
            {
                MessageBox.Show($"Hata: {formData.ErrorMessage}", "Form Hatası",
                               MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var confirmMessage = _isAutoMode
                ? $"Otomatik işlenmiş {_preprocessedItems?.Count ?? 0} kalem SAP'ye gönderilecek.\n\nDevam etmek istiyor musunuz?"
                : $"{_selectedElements?.Count ?? 0} element SAP'ye gönderilecek.\n\nDevam etmek istiyor musunuz?";

            var result = MessageBox.Show(confirmMessage, "Onay",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Closing the dialog or choosing No both cancel the send.
            if (result != DialogResult.Yes) return;

            // Disabled for the whole await, so repeated clicks cannot start a second send;
            // `finally` restores both the state and the label even on failure.
            btnSend.Enabled = false;
            btnSend.Text = "Gönderiliyor...";

            try
            {
                txtLog.Text += $"{DateTime.Now:HH:mm:ss} - İşlem başlatıldı\r\n";
                // Every failure inside the send is raised as an exception and reported here, both
                // in the log and in a message box.
                await SendDataToSap(formData, txtLog);
            }
            catch (Exception ex)
            {
                txtLog.Text += $"\r\nKritik Hata: {ex.Message}";
                MessageBox.Show($"İşlem başarısız: {ex.Message}", "Hata",
                               MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                btnSend.Enabled = true;
                btnSend.Text = "SAP'ye Gönder";
            }
        }

        /// <summary>
        /// SAP'ye verileri gönderir
        /// </summary>
        private async System.Threading.Tasks.Task SendDataToSap(FormData formData, TextBox txtLog)
        {
            List<QuotationItem> itemsToProcess;

            // Only auto mode falls through to the validation and quotation steps below; manual
            // mode returns inside its branch.
            if (_isAutoMode)
            {
                // Auto mode - mevcut processed data kullan
                if (_preprocessedItems == null || !_preprocessedItems.Any())
                    throw new InvalidOperationException("Otomatik modda veri bulunamadı");

                itemsToProcess = _preprocessedItems;
                txtLog.Text += "Otomatik mod - önceden işlenmiş veriler kullanılıyor\r\n";
            }
            else
            {
                // Manuel mode - elementleri extract et
                if (_selectedElements == null || !_selectedElements.Any())
                    throw new InvalidOperationException("Manuel modda seçili element bulunamadı");

                txtLog.Text += "Manuel mod - elementler işleniyor...\r\n";

                // Manual mode hands extraction and sending to the integration object and reports
                // only its success flag and messages.
                var extractionResult = await _integration.SendSelectedElementsToSapAsync(
                    formData.QuotationNumber, formData.Username, formData.Password,
                    AppConfiguration.SapApiBaseUrl, _selectedElements, null);

                if (!extractionResult.Success)
                    throw new InvalidOperationException($"Element işleme hatası: {extractionResult.ErrorMessage}");

                txtLog.Text += $"Manuel işlem tamamlandı: {extractionResult.SuccessMessage}\r\n";

                MessageBox.Show($"Manuel SAP Export başarılı!\n\n{extractionResult.SuccessMessage}",
                               "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Auto mode için normal akış devam eder
            txtLog.Text += $"{itemsToProcess.Count} kalem hazırlandı\r\n";

            // The `using` block disposes the client after the create call, or when any step
            // throws.
            var sapConfig = AppConfiguration.CreateSapClientConfig(formData.Username, formData.Password);
            using (var sapClient = new SapClientService(sapConfig, AppConfiguration.PreValidationApiUrl))
            {
                var request = new CreateQuotationRequest
                {
                    QuotationNumber = formData.QuotationNumber,
                    Language = AppConfiguration.DefaultLanguageCode,
                    Items = itemsToProcess,
                    SapCredentials = new SapCredentials
                    {
                        Username = formData.Username,
                        Password = formData.Password
                    }
                };

                // Validation
                txtLog.Text += "Validation yapılıyor...\r\n";
                var preValidationResult = await sapClient.PreValidateQuotationAsync(request);
                if (!preValidationResult.IsSuccess)
                    throw new InvalidOperationException($"Validation başarısız: {preValidationResult.ErrorMessage}");

                // The create call uses the pre-validated request, so the approved item count can
                // be lower than `itemsToProcess.Count`.
                var filteredRequest = preValidationResult.Data;
                txtLog.Text += $"Validation tamamlandı. {filteredRequest.Items.Count} kalem onaylandı\r\n";

                // SAP'ye gönder
                txtLog.Text += "SAP'ye gönderiliyor...\r\n";
                var result = await sapClient.CreateQuotationAsync(filteredRequest);

                if (!result.IsSuccess)
                    throw new InvalidOperationException($"SAP API hatası: {result.ErrorMessage}");

                // `IsSuccess` covers the call itself, while `Data.Success` is SAP's own verdict.
                // Both must hold before the result is treated as a success.
                if (!result.Data.Success)
                {
                    // Only messages of type "E" are joined. For example, E "x", W "y", E "z"
                    // yields "x, z"; with no E messages the text after the colon is empty.
                    var errorMsg = string.Join(", ", result.Data.Messages
                        .Where(m => m.Type == "E")
                        .Select(m => m.Message));
                    throw new InvalidOperationException($"SAP işlem hatası: {errorMsg}");
                }

                txtLog.Text += $"Başarılı! Teklif: {result.Data.QuotationNumber}\r\n";
                txtLog.Text += $"İşlenen kalem: {result.Data.ProcessedItems.Count}\r\n";

                MessageBox.Show($"Otomatik SAP Export başarılı!\n\nTeklif: {result.Data.QuotationNumber}\nKalem: {result.Data.ProcessedItems.Count}",
                               "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Form verilerini alır ve validate eder
        /// </summary>
        private FormData GetFormData()
        {
            // These controls are assumed to exist, because `SapExportFormDesigner` creates them
            // with these exact names.
            var txtQuotationNumber = this.Controls.Find("txtQuotationNumber", true).FirstOrDefault() as TextBox;
            var txtUsername = this.Controls.Find("txtUsername", true).FirstOrDefault() as TextBox;
            var txtPassword = this.Controls.Find("txtPassword", true).FirstOrDefault() as TextBox;

            var data = new FormData
            {
                QuotationNumber = txtQuotationNumber.Text.Trim(),
                Username = txtUsername.Text.Trim(),
                Password = txtPassword.Text
            };

            if (string.IsNullOrEmpty(data.QuotationNumber))
            {
                data.ErrorMessage = "Teklif numarası gerekli";
                return data;
            }

            if (string.IsNullOrEmpty(data.Username))
            {
                data.ErrorMessage = "Kullanıcı adı gerekli";
                return data;
            }

            if (string.IsNullOrEmpty(data.Password))
            {
                data.ErrorMessage = "Şifre gerekli";
                return data;
            }

            // Reached only when all three fields are non-empty; every earlier return leaves
            // `IsValid` false.
            data.IsValid = true;
            return data;
        }

        /// <summary>
        /// Form closing
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                // Any error during dispose is swallowed so that `base.OnFormClosed` still runs.
                _integration?.Dispose();
            }
            catch { }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Carries either valid input or the first validation message. `IsValid` defaults to false.
        /// </summary>
        private class FormData
        {
            public string QuotationNumber { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
            public bool IsValid { get; set; }
            public string ErrorMessage { get; set; }
        }
    }
}
