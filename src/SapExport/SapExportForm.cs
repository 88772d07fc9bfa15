/*
 * Dialog that sends quotation data to SAP in one of two modes, using the number and credentials
 * typed into controls built by SapExportFormDesigner. In manual mode the selected Revit elements
 * are handed to CompleteSapIntegration. In auto mode, turned on by SetPreprocessedData, already
 * prepared QuotationItems are pre-validated and then created through SapClientService. Controls
 * are found by name with Controls.Find, so the designer must create them before LoadElementInfo or
 * any handler runs. Errors surface as exceptions caught by the send handler.
 */
using Autodesk.Revit.DB;
using Busbar_2025.SapExport.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Busbar_2025.SapExport
{
    public class SapExportForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// May be null or empty; the manual send is then refused, and the button starts disabled.
        /// </summary>
        private readonly List<Element> _selectedElements;
        private CompleteSapIntegration _integration;
        /// <summary>
        /// Set only by SetPreprocessedData, with line-separator items already removed.
        /// </summary>
        private List<QuotationItem> _preprocessedItems;
        /// <summary>
        /// Chooses the send path in SendDataToSap; false until SetPreprocessedData is called.
        /// </summary>
        private bool _isAutoMode = false;

        /// <summary>
        /// Auto mode is still off when LoadElementInfo runs here, so the manual-mode text is always
        /// shown first.
        /// </summary>
        public SapExportForm(List<Element> selectedElements)
        {
            _selectedElements = selectedElements;
            _integration = new CompleteSapIntegration();
            InitializeComponent();
            LoadElementInfo();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            SapExportFormDesigner.InitializeForm(this);
            SapExportFormDesigner.CreateFormControls(this, BtnSend_Click);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Switches to auto mode after construction and overwrites the manual-mode label and log. A
        /// null list leaves _preprocessedItems null and the counts read 0; five items including one
        /// separator read 4. The send button is re-enabled even if LoadElementInfo disabled it for
        /// an empty selection.
        /// </summary>
        public void SetPreprocessedData(List<QuotationItem> quotationItems)
        {
            _preprocessedItems = quotationItems?.Where(x => !x.IsLineSeparator).ToList();
            _isAutoMode = true;

            // Form başlığını güncelle
            this.Text = AppConfiguration.FormDefaults.AutoModeTitle;

            // Bilgi etiketini güncelle
            var lblElementInfo = this.Controls.Find("lblElementInfo", true)[0] as Label;
            if (lblElementInfo != null)
            {
                lblElementInfo.Text = $"İşlenmiş Kalem Sayısı: {_preprocessedItems?.Count ?? 0}";
                lblElementInfo.ForeColor = System.Drawing.Color.Green;
            }

            // Log kutusunu güncelle
            var txtLog = this.Controls.Find("txtLog", true)[0] as TextBox;
            if (txtLog != null)
            {
                txtLog.Text = $"Otomatik mod aktif - {_preprocessedItems?.Count ?? 0} kalem hazır\r\n" +
                             "SAP bilgilerini girip 'Gönder' butonuna tıklayın.";
                txtLog.BackColor = System.Drawing.Color.FromArgb(240, 255, 240); // Açık yeşil
            }

            // Gönder butonunu etkinleştir
            var btnSend = this.Controls.Find("btnSend", true)[0] as Button;
            if (btnSend != null)
            {
                btnSend.BackColor = System.Drawing.Color.FromArgb(46, 125, 50); // Yeşil
                btnSend.Enabled = true;
            }
        }
        private void LoadElementInfo()
        {
            // Controls.Find searches child controls recursively; taking index 0 requires the
            // designer to have created a control with this name.
            var lblElementInfo = this.Controls.Find("lblElementInfo", true)[0] as Label;
            var txtLog = this.Controls.Find("txtLog", true)[0] as TextBox;

            if (_isAutoMode)
            {
                // Otomatik modda SetPreprocessedData çağrılacak, burada bir şey yapmaya gerek yok
                return;
            }

            // Manuel mod
            if (_selectedElements != null && _selectedElements.Any())
            {
                lblElementInfo.Text = $"Seçili Element Sayısı: {_selectedElements.Count}";

                // The valid count is only reported in the log; the manual send still passes the
                // whole selection.
                var supportedCount = _selectedElements.Where(e => IsValidElementForSap(e)).Count();
                txtLog.Text = $"Toplam Element: {_selectedElements.Count}\r\n" +
                             $"İşlenebilir Element: {supportedCount}\r\n" +
                             "SAP bilgilerini girin ve 'SAP'ye Gönder' butonuna tıklayın.";
            }
            else
            {
                lblElementInfo.Text = "Element Seçilmemiş";
                txtLog.Text = "Hata: Element seçilmemiş. Revit'te element seçip tekrar deneyin.";

                var btnSend = this.Controls.Find("btnSend", true)[0] as Button;
                if (btnSend != null) btnSend.Enabled = false;
            }
        }

        /// <summary>
        /// An element counts when its material-number parameter exists, has a value and holds a
        /// non-empty string; any exception during the lookup counts as not valid.
        /// </summary>
        private bool IsValidElementForSap(Element element)
        {
            try
            {
                if (element == null) return false;

                var materialParam = element.LookupParameter(AppConfiguration.SapParameters.MaterialNumberParameter);
                return materialParam != null &&
                       materialParam.HasValue &&
                       !string.IsNullOrEmpty(materialParam.AsString());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Async void event handler. An invalid form or a No answer returns before the button is
        /// disabled. Any exception from SendDataToSap is caught and shown here, and the finally
        /// block restores the button afterwards.
        /// </summary>
        private async void BtnSend_Click(object sender, EventArgs e)
        {
            var txtLog = this.Controls.Find("txtLog", true)[0] as TextBox;
            var btnSend = sender as Button;

            var formData = GetFormData();
            if (!formData.IsValid)
            {
                MessageBox.Show($"Hata: {formData.ErrorMessage}", "Form Hatası", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string confirmMessage;
            if (!_isAutoMode)
            {
                confirmMessage = $"{_selectedElements?.Count ?? 0} element SAP'ye gönderilecek.\n\nDevam etmek istiyor musunuz?";
            }
            else
            {
                confirmMessage = $"Otomatik işlenmiş {_preprocessedItems?.Count ?? 0} kalem SAP'ye gönderilecek.\n\nDevam etmek istiyor musunuz?";
            }

            var confirmResult = MessageBox.Show(confirmMessage,
                "Onay", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (confirmResult != DialogResult.Yes) return;

            btnSend.Enabled = false;
            btnSend.Text = "Gönderiliyor...";

            try
            {
                txtLog.Text += $"{DateTime.Now:HH:mm:ss} - İşlem başlatıldı\r\n";

                await SendDataToSap(formData, txtLog);
            }
            catch (Exception ex)
            {
                txtLog.Text += $"\r\nKritik Hata: {ex.Message}";
                MessageBox.Show($"İşlem başarısız: {ex.Message}", "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                btnSend.Enabled = true;
                btnSend.Text = "SAP'ye Gönder";
            }
        }

        /// <summary>
        /// Manual mode hands the whole job to CompleteSapIntegration and returns after its success
        /// message. Auto mode pre-validates, then sends the request object returned by validation
        /// rather than the one built here. Every failure becomes an InvalidOperationException for
        /// BtnSend_Click to report.
        /// </summary>
        private async Task SendDataToSap(FormData formData, TextBox txtLog)
        {
            List<QuotationItem> quotationItems;

            if (_isAutoMode)
            {
                if (_preprocessedItems == null || !_preprocessedItems.Any())
                {
                    throw new InvalidOperationException("Otomatik modda veri bulunamadı");
                }

                quotationItems = _preprocessedItems;
                txtLog.Text += $"Otomatik mod - önceden işlenmiş veriler kullanılıyor\r\n";
            }
            else
            {
                if (_selectedElements == null || !_selectedElements.Any())
                {
                    throw new InvalidOperationException("Manuel modda seçili element bulunamadı");
                }

                txtLog.Text += $"Manuel mod - elementler işleniyor...\r\n";

                var integrationResult = await _integration.SendSelectedElementsToSapAsync(
                    formData.QuotationNumber,
                    formData.Username,
                    formData.Password,
                    AppConfiguration.SapApiBaseUrl,
                    _selectedElements,
                    null);

                if (!integrationResult.Success)
                {
                    throw new InvalidOperationException($"Element işleme hatası: {integrationResult.ErrorMessage}");
                }

                txtLog.Text += $"Manuel işlem tamamlandı: {integrationResult.SuccessMessage}\r\n";

                MessageBox.Show($"Manuel SAP Export başarılı!\n\n{integrationResult.SuccessMessage}",
                              "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            txtLog.Text += $"{quotationItems.Count} kalem hazırlandı\r\n";

            var config = AppConfiguration.CreateSapClientConfig(formData.Username, formData.Password);
            // Disposed when the method exits, including when a later step throws.
            using var sapClient = new SapClientService(config, AppConfiguration.PreValidationApiUrl);

            var request = new CreateQuotationRequest
            {
                QuotationNumber = formData.QuotationNumber,
                Language = AppConfiguration.DefaultLanguageCode,
                Items = quotationItems,
                SapCredentials = new SapCredentials { Username = formData.Username, Password = formData.Password }
            };

            txtLog.Text += "Validation yapılıyor...\r\n";
            var validationResult = await sapClient.PreValidateQuotationAsync(request);

            if (!validationResult.IsSuccess)
            {
                throw new InvalidOperationException($"Validation başarısız: {validationResult.ErrorMessage}");
            }

            var validatedRequest = validationResult.Data;
            txtLog.Text += $"Validation tamamlandı. {validatedRequest.Items.Count} kalem onaylandı\r\n";
            txtLog.Text += "SAP'ye gönderiliyor...\r\n";

            var sapResult = await sapClient.CreateQuotationAsync(validatedRequest);

            // Two levels of failure: IsSuccess covers the call itself, while Data.Success carries
            // the outcome reported by SAP.
            if (!sapResult.IsSuccess)
            {
                throw new InvalidOperationException($"SAP API hatası: {sapResult.ErrorMessage}");
            }

            if (!sapResult.Data.Success)
            {
                // Only messages of type "E" are joined; for E "x", W "y", E "z" the text is "x,
                // z".
                var errorMessages = string.Join(", ", sapResult.Data.Messages.Where(m => m.Type == "E").Select(m => m.Message));
                throw new InvalidOperationException($"SAP işlem hatası: {errorMessages}");
            }

            txtLog.Text += $"Başarılı! Teklif: {sapResult.Data.QuotationNumber}\r\n";
            txtLog.Text += $"İşlenen kalem: {sapResult.Data.ProcessedItems.Count}\r\n";

            MessageBox.Show($"Otomatik SAP Export başarılı!\n\nTeklif: {sapResult.Data.QuotationNumber}\nKalem: {sapResult.Data.ProcessedItems.Count}",
                          "Başarılı", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Checks the three boxes in order and returns at the first empty one with IsValid still
        /// false. Quotation number and username are trimmed, so "  " counts as missing; the
        /// password is taken as typed.
        /// </summary>
        private FormData GetFormData()
        {
            var txtQuotationNumber = this.Controls.Find("txtQuotationNumber", true)[0] as TextBox;
            var txtUsername = this.Controls.Find("txtUsername", true)[0] as TextBox;
            var txtPassword = this.Controls.Find("txtPassword", true)[0] as TextBox;

            var formData = new FormData
            {
                QuotationNumber = txtQuotationNumber.Text.Trim(),
                Username = txtUsername.Text.Trim(),
                Password = txtPassword.Text
            };

            if (string.IsNullOrEmpty(formData.QuotationNumber))
            {
                formData.ErrorMessage = "Teklif numarası gerekli";
                return formData;
            }

            if (string.IsNullOrEmpty(formData.Username))
            {
                formData.ErrorMessage = "Kullanıcı adı gerekli";
                return formData;
            }

            if (string.IsNullOrEmpty(formData.Password))
            {
                formData.ErrorMessage = "Şifre gerekli";
                return formData;
            }

            formData.IsValid = true;
            return formData;
        }

        /// <summary>
        /// Disposes the integration and swallows any error from it, so base.OnFormClosed still
        /// runs.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                _integration?.Dispose();
            }
            catch { }

            base.OnFormClosed(e);
        }

        /// <summary>
        /// Carries the entered values together with the validation outcome from GetFormData.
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
