/*
 * Builds a Revit add-in dialog for entering panel connection dimensions. Fixed parameter metadata
 * becomes a table of bounded numeric text boxes on the left, and downloaded module images fill a
 * main picture and thumbnail strip on the right. The constructor lays out the controls with
 * placeholders. An async load then fetches the product record through ApiClient, probes image
 * URLs, and on the UI thread sets the Length parameter and connection type from the product name,
 * rebuilding the layout for length products. Switching Start/End remaps the Length parameter and
 * reloads images for the matching half of a dashed module code. The OK button hands the typed
 * values and the static connection type to PanelConnectionsParameters, then raises the external
 * event and closes.
 */
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.SapDataManagerAPI;
using Busbar_2019_2020_2021.SapDataManagerAPI.Service;
using Busbar_2019_2020_2021.UserForms.Components;
using MaterialSkin;
using MaterialSkin.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using TextBox = System.Windows.Forms.TextBox;

namespace Busbar_2019_2020_2021.UserForms
{
    /// <summary>
    /// MaterialForm supplies the themed window. Everything inside materialCard1 is built in code at
    /// construction, and it is rebuilt once more for length products when loading finishes.
    /// </summary>
    public class ElementEditForm_ForPanelCons : MaterialForm
    {
        #region Parameters

        private ExternalEvent x;
        private UIApplication u;
        /// <summary>
        /// Static, so the command data from the most recent construction can be read without an
        /// instance; each new form overwrites it.
        /// </summary>
        public static ExternalCommandData _externalCommandData;

        /// <summary>
        /// JSON product record read by key: product_name, button_text, moduleCode and modul_Images
        /// are the keys this form uses.
        /// </summary>
        public JToken selectedProduct = null;
        /// <summary>
        /// The same instance is passed to ApiClient at construction and is also used directly for
        /// the image downloads.
        /// </summary>
        private HttpClient httpClient = new HttpClient();
        private ApiClient apiClient;

        private Panel leftPanel;
        private Panel rightPanel;
        private PictureBox pictureBox1;
        private PictureBox imageOne;
        private PictureBox imageTwo;
        private PictureBox imageThree;
        /// <summary>
        /// Images for the current module code, in file-number order. Index i matches the thumbnail
        /// whose Tag is i, which is how thumbnail clicks map back to images. It is cleared at the
        /// start of each load and refilled with at least one placeholder when nothing downloads.
        /// </summary>
        private List<Image> moduleImages = new List<Image>();
        /// <summary>
        /// Index into moduleImages of the picture shown in pictureBox1; UpdateThumbnailBorders
        /// compares it with thumbnail Tags to choose which border to highlight.
        /// </summary>
        private int currentImageIndex = 0;
        private MaterialButton materialButton1;
        /// <summary>
        /// Keyed by the parameterInfos keys. A rebuild assigns new boxes to the same keys instead
        /// of clearing the map, and MaterialButton1_Click reads the final values from here.
        /// </summary>
        private Dictionary<string, TextBox> parameterTextBoxes = new Dictionary<string, TextBox>();
        /// <summary>
        /// These three label maps share their keys with parameterTextBoxes. SetTextBoxesSapData
        /// rewrites the min and max labels, and NameType_SelectedIndexChanged rewrites the Length
        /// name label.
        /// </summary>
        private Dictionary<string, Label> parameterLabels = new Dictionary<string, Label>();
        private Dictionary<string, Label> minValueLabels = new Dictionary<string, Label>();
        private Dictionary<string, Label> maxValueLabels = new Dictionary<string, Label>();
        /// <summary>
        /// Per-parameter metadata. SapName is the link GetParameterKey uses to match an incoming
        /// characteristic to a row, and MinValue/MaxValue bound the value when its text box loses
        /// focus.
        /// </summary>
        private Dictionary<string, ParameterInfo> parameterInfos = new Dictionary<string, ParameterInfo>();
        /// <summary>
        /// Only created when CreateParametersSection builds the type selector, so it can be null;
        /// GetModuleCodeForCurrentType and LoadProductDataAsync check for that.
        /// </summary>
        private ComboBox nameTypeComboBox;
        /// <summary>
        /// Static; LoadProductDataAsync sets it to product_name once the data is applied.
        /// </summary>
        public static string familyName;
        /// <summary>
        /// Static connection type. Each assignment in this class also sets
        /// PanelConnectionsParameters.pType to the same value, and MaterialButton1_Click passes it
        /// on.
        /// </summary>
        public static PanelTypes pType; //PanelConnectionParameters

        // Uzunluk gerektiren ürünlerin anahtar kelimeleri
        string[] lengthKeywords = new string[] { "P10", "P11", "TR10", "TR11" };

        /// <summary>
        /// Instances are edited in place: Hint and SapName change with the connection type, and
        /// DefaultValue, MinValue and MaxValue change with the fetched data. Because the text box
        /// closures hold the same object, bounds set after the rows are built still apply to them.
        /// </summary>
        public class ParameterInfo
        {
            public string DisplayName { get; set; }
            public string SapName { get; set; }
            /// <summary>
            /// Integer bounds. Text typed into the row is clamped into [MinValue, MaxValue] when
            /// the box loses focus.
            /// </summary>
            public int MinValue { get; set; }
            public int MaxValue { get; set; }
            /// <summary>
            /// Initial text of the value box, and the value it falls back to when the box holds no
            /// parsable integer.
            /// </summary>
            public int DefaultValue { get; set; }
            public bool IsVisible { get; set; }
            /// <summary>
            /// Becomes the Length row's label text when the connection type changes.
            /// </summary>
            public string Hint { get; set; }
        }

        /// <summary>
        /// Values are explicit. Uzunluk is used for products whose name contains a lengthKeywords
        /// entry, Yuvarlak for the Start choice and Ay for the End choice.
        /// </summary>
        public enum PanelTypes
        {
            Uzunluk = 0,
            Yuvarlak = 1,
            Ay = 2
        }

        #endregion
        /// <summary>
        /// Order matters here. InitializeComponent creates materialCard1 and the header before
        /// GeneralInitialize and the skin touch them. parameterInfos must be filled before
        /// CreateCustomControls builds rows from it. LoadProductDataAsync runs last and returns to
        /// the constructor at its first await, so the form is constructed with placeholders while
        /// the data loads.
        /// </summary>
        public ElementEditForm_ForPanelCons(ExternalCommandData data, ExternalEvent e, UIApplication a, JToken productData)
        {
            x = e;
            u = a;
            _externalCommandData = data;
            selectedProduct = productData;

            // Panel bagli parametreleri sifirla
            PanelConnectionsParameters.ResetParameters();

            // API Client olustur
            apiClient = new Busbar_2019_2020_2021.SapDataManagerAPI.Service.ApiClient(httpClient);

            InitializeComponent();
            GeneralInitialize();
            MaterialSkinInitialize();

            InitializeParameterInfos();
            CreateCustomControls();
            // Not awaited because it is async void; it catches and reports its own errors and
            // finishes layout on the UI thread later.
            LoadProductDataAsync();
        }

        /// <summary>
        /// Registers six parameters with zero defaults that the fetched data may replace.
        /// Dictionary.Add throws on a repeated key, so this runs once per form, before any row is
        /// built.
        /// </summary>
        private void InitializeParameterInfos()
        {
            parameterInfos.Add("FlangeWidth", new ParameterInfo { DisplayName = "Flange Width", SapName = "FLANS_ENI", MinValue = 0, MaxValue = 500, DefaultValue = 0, IsVisible = true, Hint = "Width" });
            parameterInfos.Add("FlangeHeight", new ParameterInfo { DisplayName = "Flange Height", SapName = "FLANS_BOYU", MinValue = 0, MaxValue = 500, DefaultValue = 0, IsVisible = true, Hint = "Height" });
            parameterInfos.Add("LegBetween", new ParameterInfo { DisplayName = "Leg Between", SapName = "BACAK_ARASI", MinValue = 0, MaxValue = 1000, DefaultValue = 0, IsVisible = true, Hint = "Between" });
            parameterInfos.Add("LegLength", new ParameterInfo { DisplayName = "Leg Length", SapName = "BACAK_BOYU", MinValue = 0, MaxValue = 1000, DefaultValue = 0, IsVisible = true, Hint = "Length" });
            // Yeni tip parametresi varsayilan olarak görünür
            parameterInfos.Add("Length", new ParameterInfo { DisplayName = "Length", SapName = "UZUNLUK", MinValue = 0, MaxValue = 1000, DefaultValue = 0, IsVisible = true, Hint = "Length" });
            // Flag is always registered, but GetVisibleParameters only gives it a row when the
            // product name contains none of lengthKeywords.
            parameterInfos.Add("Flag", new ParameterInfo { DisplayName = "Flag", SapName = "BAYRAK OLCUSU", MinValue = 0, MaxValue = 500, DefaultValue = 0, IsVisible = true, Hint = "Flag Size" });
        }

        #region Main Methods

        /// <summary>
        /// Clears the card, then builds both panels, the parameter table, the image area and the OK
        /// button, and sizes the form. For a product showing all six rows the height is 60 + (45 +
        /// 10) + 6 × 40 + 30 = 385, which is raised to the 400 floor. The form height is then 400 +
        /// 100 + 100 = 600, which is already inside the 600–1000 clamp.
        /// </summary>
        private void CreateCustomControls()
        {
            // materialCard1 comes from InitializeComponent. If it is missing, nothing is built and
            // the form stays empty apart from the header.
            if (materialCard1 == null)
            {
                System.Windows.MessageBox.Show("MaterialCard1 bulunamadı!");
                return;
            }

            // MaterialCard1 icindeki tüm kontrolleri temizle
            materialCard1.Controls.Clear();
            materialCard1.Padding = new Padding(15);

            // Baslangiçta primitive ölçüler (gerçek ölçüler LoadProductDataAsync'te ayarlanacak)
            int visibleParameters = GetVisibleParameterCount();
            // Row pitch is parameterHeight + parameterGap = 40, the same pitch
            // CreateParameterControls uses, so the estimate tracks the rows actually built.
            int headerHeight = 60;
            int typeSelectorHeight = 45;
            int parameterHeight = 35;
            int parameterGap = 5;
            int bottomSpace = 30;

            // Ürün adini al ve görünürlük kontrolü yap
            string productName = selectedProduct?["product_name"]?.ToString() ?? "";

            // Initial calculation
            bool showTypeSelector = true;

            int calculatedHeight = headerHeight +
                                 (showTypeSelector ? typeSelectorHeight + 10 : 0) +
                                 (visibleParameters * (parameterHeight + parameterGap)) +
                                 bottomSpace;

            // The 400 floor also sets the right panel height, from which CreateImageSection
            // derives the main picture size.
            int panelHeight = Math.Max(400, calculatedHeight);

            // Sol panel - Parametreler
            leftPanel = new Panel();
            leftPanel.Location = new Point(10, 10);
            // Both panels share panelHeight, so the OK button placed from that height clears both
            // of them.
            leftPanel.Size = new Size(420, panelHeight);
            leftPanel.BackColor = Color.FromArgb(66, 66, 66);
            leftPanel.BorderStyle = BorderStyle.FixedSingle;

            // Sag panel - Görsel
            rightPanel = new Panel();
            // The left panel spans x 10–430 and the right starts at 440, leaving a 10px gutter
            // between them.
            rightPanel.Location = new Point(440, 10);
            rightPanel.Size = new Size(420, panelHeight);
            rightPanel.BackColor = Color.FromArgb(66, 66, 66);
            rightPanel.BorderStyle = BorderStyle.FixedSingle;

            // Ortak kontroller
            CreateParametersSection();
            CreateImageSection();
            CreateInsertButton(panelHeight);

            // Panelleri MaterialCard1'e ekle
            materialCard1.Controls.Add(leftPanel);
            materialCard1.Controls.Add(rightPanel);

            // Formun boyutunu ayarla - ekran boyutunu asmayacak sekilde
            // Kart iceriginin dinamik hesaplanmasi (butonu da hesaba kat)
            int totalHeaderHeight = 100; // VELVEREN Header yüksekligi
            int extraMargins = 100; // Margin ve padding'ler için ekstra yer
            int calculatedFormHeight = panelHeight + totalHeaderHeight + extraMargins;

            // Maksimum ve minimum form boyutlari
            int maxFormHeight = 1000; // Maksimum 1000px yükseklik
            int minFormHeight = 600; // Minimum 600px yükseklik

            // Clamp into 600–1000: a computed 1100 becomes 1000, and 550 becomes 600.
            calculatedFormHeight = Math.Max(minFormHeight, Math.Min(maxFormHeight, calculatedFormHeight));

            // Width 920 fits both 420-wide panels with their offsets inside the card.
            this.Size = new Size(920, calculatedFormHeight);
            this.MinimumSize = new Size(920, minFormHeight);
            this.StartPosition = FormStartPosition.CenterScreen;

            leftPanel.Visible = true;
            rightPanel.Visible = true;
            materialButton1.Visible = true;

            this.Refresh();
        }

        /// <summary>
        /// Vertical layout: the title is at y 10, the optional type selector at y 40, the column
        /// header strip at y 90 and the rows from y 115. The header position does not move when the
        /// selector is omitted.
        /// </summary>
        private void CreateParametersSection()
        {
            // Baslik
            Label headerLabel = new Label();
            headerLabel.Text = "Panel Connection Parameters";
            headerLabel.Location = new Point(10, 10);
            headerLabel.Size = new Size(400, 25);
            headerLabel.Font = new Font("Segoe UI", 12, FontStyle.Bold);
            headerLabel.ForeColor = Color.White;
            leftPanel.Controls.Add(headerLabel);

            // Tool Type Selector (Start/End)
            int typeYPos = 40;
            // Both lookups tolerate a missing product or key and fall back to an empty string.
            string productType = selectedProduct?["button_text"]?.ToString() ?? "";
            string productName = selectedProduct?["product_name"]?.ToString() ?? "";

            // Transformer Connections ve uzunluk gerektiren ürünler için tip seçici gösterme
            if (productType != "Transformer Connections" && !lengthKeywords.Any(k => productName.Contains(k)))
            {
                // Skipped when button_text is exactly "Transformer Connections" or when
                // product_name contains any of lengthKeywords. The check is a case-sensitive
                // substring test, so "P10" also matches a name containing "P100". When skipped, no
                // new combo box is created here.
                CreateTypeSelector(typeYPos);
            }

            // Parametre tablosu baslik
            int headerY = typeYPos + 50;
            // The column x offsets 8, 145, 200, 255 and 320 line up with the cell positions used
            // for each row in CreateParameterControls, so change both together.
            Panel tableHeaderPanel = new Panel();
            tableHeaderPanel.Location = new Point(10, headerY);
            tableHeaderPanel.Size = new Size(400, 20);
            tableHeaderPanel.BackColor = Color.FromArgb(40, 40, 40);
            tableHeaderPanel.BorderStyle = BorderStyle.FixedSingle;

            // Header texts
            Label headerParam = new Label();
            headerParam.Text = "Parameter";
            headerParam.Location = new Point(8, 2);
            headerParam.Size = new Size(130, 16);
            headerParam.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerParam.ForeColor = Color.LightBlue;
            tableHeaderPanel.Controls.Add(headerParam);

            Label headerMin = new Label();
            headerMin.Text = "Min";
            headerMin.Location = new Point(145, 2);
            headerMin.Size = new Size(50, 16);
            headerMin.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerMin.ForeColor = Color.LightBlue;
            headerMin.TextAlign = ContentAlignment.MiddleCenter;
            tableHeaderPanel.Controls.Add(headerMin);

            Label headerMax = new Label();
            headerMax.Text = "Max";
            headerMax.Location = new Point(200, 2);
            headerMax.Size = new Size(50, 16);
            headerMax.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerMax.ForeColor = Color.LightBlue;
            headerMax.TextAlign = ContentAlignment.MiddleCenter;
            tableHeaderPanel.Controls.Add(headerMax);

            Label headerValue = new Label();
            headerValue.Text = "Value";
            headerValue.Location = new Point(255, 2);
            headerValue.Size = new Size(60, 16);
            headerValue.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerValue.ForeColor = Color.LightBlue;
            headerValue.TextAlign = ContentAlignment.MiddleCenter;
            tableHeaderPanel.Controls.Add(headerValue);

            Label headerUnit = new Label();
            headerUnit.Text = "Unit";
            headerUnit.Location = new Point(320, 2);
            headerUnit.Size = new Size(25, 16);
            headerUnit.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerUnit.ForeColor = Color.LightBlue;
            headerUnit.TextAlign = ContentAlignment.MiddleCenter;
            tableHeaderPanel.Controls.Add(headerUnit);

            leftPanel.Controls.Add(tableHeaderPanel);

            // Parametreler
            CreateParameterControls(headerY + 25);
        }

        /// <summary>
        /// Adds the "Connection Type:" label and a Start/End combo box. LoadProductDataAsync later
        /// finds the label by that exact text to hide or show it.
        /// </summary>
        private void CreateTypeSelector(int yPosition)
        {
            Label typeLabel = new Label();
            typeLabel.Text = "Connection Type:";
            typeLabel.Location = new Point(15, yPosition);
            typeLabel.Size = new Size(120, 20);
            typeLabel.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            typeLabel.ForeColor = Color.White;
            leftPanel.Controls.Add(typeLabel);

            nameTypeComboBox = new ComboBox();
            nameTypeComboBox.Location = new Point(140, yPosition);
            nameTypeComboBox.Size = new Size(100, 23);
            nameTypeComboBox.Font = new Font("Segoe UI", 9);
            // DropDownList prevents free typing, so Text is always "Start" or "End" for the
            // handler's comparisons.
            nameTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            nameTypeComboBox.Items.AddRange(new string[] { "Start", "End" });
            nameTypeComboBox.SelectedIndex = 0;
            // SelectedIndex is set before the handler is attached, so building the selector
            // neither remaps Length nor starts an image reload.
            nameTypeComboBox.SelectedIndexChanged += NameType_SelectedIndexChanged;
            leftPanel.Controls.Add(nameTypeComboBox);
        }

        /// <summary>
        /// Builds one 400×35 row per visible parameter at a 40px pitch: a name cell, min and max
        /// cells, an editable value cell and a fixed "mm" unit label. A key missing from
        /// parameterInfos is skipped without advancing y. Each row's controls are stored in the
        /// dictionaries under the parameter key, replacing any earlier entry with that key.
        /// </summary>
        private void CreateParameterControls(int startY)
        {
            int rowHeight = 35;
            int rowSpacing = 5;
            int y = startY;

            // Mevcut ürüne göre görünür parametreleri belirle
            List<string> visibleParams = GetVisibleParameters();

            foreach (var param in visibleParams)
            {
                if (!parameterInfos.ContainsKey(param)) continue;

                var info = parameterInfos[param];

                // Satir paneli
                Panel rowPanel = new Panel();
                rowPanel.Location = new Point(10, y);
                rowPanel.Size = new Size(400, rowHeight);
                rowPanel.BackColor = Color.FromArgb(55, 55, 55);
                rowPanel.BorderStyle = BorderStyle.FixedSingle;
                rowPanel.Margin = new Padding(0, 2, 0, 2);

                // Parameter name cell
                Panel paramNamePanel = new Panel();
                paramNamePanel.Location = new Point(0, 0);
                paramNamePanel.Size = new Size(145, rowHeight);
                paramNamePanel.BackColor = Color.FromArgb(45, 45, 45);
                paramNamePanel.BorderStyle = BorderStyle.None;

                Label paramLabel = new Label();
                paramLabel.Text = info.DisplayName;
                paramLabel.Location = new Point(8, 8);
                paramLabel.Size = new Size(130, rowHeight - 16);
                paramLabel.Font = new Font("Segoe UI", 9, FontStyle.Bold);
                paramLabel.ForeColor = Color.White;
                paramLabel.TextAlign = ContentAlignment.MiddleLeft;
                paramLabel.AutoSize = false;
                parameterLabels[param] = paramLabel;
                paramNamePanel.Controls.Add(paramLabel);

                // Min value cell
                Panel minValuePanel = new Panel();
                minValuePanel.Location = new Point(145, 5);
                minValuePanel.Size = new Size(50, rowHeight - 10);
                minValuePanel.BackColor = Color.FromArgb(70, 70, 70);
                minValuePanel.BorderStyle = BorderStyle.FixedSingle;

                Label minLabel = new Label();
                minLabel.Text = $"{info.MinValue}";
                minLabel.Dock = DockStyle.Fill;
                minLabel.Font = new Font("Segoe UI", 9);
                minLabel.ForeColor = Color.LightGray;
                minLabel.TextAlign = ContentAlignment.MiddleCenter;
                minValueLabels[param] = minLabel;
                minValuePanel.Controls.Add(minLabel);

                // Max value cell
                Panel maxValuePanel = new Panel();
                maxValuePanel.Location = new Point(200, 5);
                maxValuePanel.Size = new Size(50, rowHeight - 10);
                maxValuePanel.BackColor = Color.FromArgb(70, 70, 70);
                maxValuePanel.BorderStyle = BorderStyle.FixedSingle;

                Label maxLabel = new Label();
                maxLabel.Text = $"{info.MaxValue}";
                maxLabel.Dock = DockStyle.Fill;
                maxLabel.Font = new Font("Segoe UI", 9);
                maxLabel.ForeColor = Color.LightGray;
                maxLabel.TextAlign = ContentAlignment.MiddleCenter;
                maxValueLabels[param] = maxLabel;
                maxValuePanel.Controls.Add(maxLabel);

                // Value input cell
                Panel valuePanel = new Panel();
                valuePanel.Location = new Point(255, 5);
                valuePanel.Size = new Size(60, rowHeight - 10);
                valuePanel.BackColor = Color.White;
                valuePanel.BorderStyle = BorderStyle.FixedSingle;

                TextBox valueTextBox = new TextBox();
                valueTextBox.Text = info.DefaultValue.ToString();

                // Dikey merkezi hizalama için position ayarlari
                int textBoxHeight = 20;
                // valuePanel is 35 − 10 = 25 high, so (25 − 20) / 2 = 2 with integer division,
                // which places the 20px box 2px from the top of the cell.
                int verticalCenter = (valuePanel.Height - textBoxHeight) / 2;
                valueTextBox.Location = new Point(2, verticalCenter);
                valueTextBox.Size = new Size(valuePanel.Width - 4, textBoxHeight);

                valueTextBox.Font = new Font("Segoe UI", 9);
                valueTextBox.ForeColor = Color.Black;
                valueTextBox.BackColor = Color.White;
                valueTextBox.TextAlign = HorizontalAlignment.Center;
                valueTextBox.BorderStyle = BorderStyle.None;
                valueTextBox.Multiline = false;

                // Sadece sayi girisi için validation
                var localInfo = info; // Capture for closure
                // Control characters pass, so Backspace and editing shortcuts still work. Every
                // other non-digit key is swallowed, which means a minus sign cannot be typed.
                valueTextBox.KeyPress += (sender, e) =>
                {
                    // Sadece rakam, backspace ve delete tuslarina izin ver
                    if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                };

                // Odak kaybinda min-max kontrolü
                valueTextBox.Leave += (sender, e) =>
                {
                    // Clamp on leave: with Min 0 and Max 500, "750" becomes "500". An empty box or
                    // one holding a number too large for int fails to parse and reverts to
                    // DefaultValue. localInfo is the shared ParameterInfo, so bounds set later by
                    // SetTextBoxesSapData are what this check uses.
                    if (int.TryParse(valueTextBox.Text, out int value))
                    {
                        if (value < localInfo.MinValue)
                        {
                            value = localInfo.MinValue;
                            valueTextBox.Text = value.ToString();
                        }
                        else if (value > localInfo.MaxValue)
                        {
                            value = localInfo.MaxValue;
                            valueTextBox.Text = value.ToString();
                        }
                    }
                    else
                    {
                        valueTextBox.Text = localInfo.DefaultValue.ToString();
                    }
                };

                // MaterialButton1_Click reads the box's text from this entry when OK is clicked.
                parameterTextBoxes[param] = valueTextBox;
                valuePanel.Controls.Add(valueTextBox);

                // Unit label
                Label unitLabel = new Label();
                unitLabel.Text = "mm";
                unitLabel.Location = new Point(320, 8);
                unitLabel.Size = new Size(25, rowHeight - 16);
                unitLabel.Font = new Font("Segoe UI", 8);
                unitLabel.ForeColor = Color.LightGray;
                unitLabel.TextAlign = ContentAlignment.MiddleLeft;

                // Add all cells to row
                rowPanel.Controls.Add(paramNamePanel);
                rowPanel.Controls.Add(minValuePanel);
                rowPanel.Controls.Add(maxValuePanel);
                rowPanel.Controls.Add(valuePanel);
                rowPanel.Controls.Add(unitLabel);

                leftPanel.Controls.Add(rowPanel);

                // Hover effect
                AddHoverEffect(rowPanel);

                // Advances by 35 + 5 = 40, so six rows starting at y 115 end at 115 + 6 × 40 − 5 =
                // 350.
                y += rowHeight + rowSpacing;
            }
        }

        /// <summary>
        /// The list order is the on-screen row order. Five keys are always returned; Flag is added
        /// only when product_name contains none of lengthKeywords. That gives length products five
        /// rows and all others six. A missing name counts as empty and so does get Flag.
        /// </summary>
        private List<string> GetVisibleParameters()
        {
            var visibleParams = new List<string>();
            string productName = selectedProduct?["product_name"]?.ToString() ?? "";

            // Her zaman görünür parametreler
            visibleParams.Add("FlangeWidth");
            visibleParams.Add("FlangeHeight");
            visibleParams.Add("LegBetween");
            visibleParams.Add("LegLength");
            visibleParams.Add("Length");

            // Flag parametresi sadece uzunluk gerektiren ürünlerde gösterilmez
            if (!lengthKeywords.Any(k => productName.Contains(k)))
            {
                visibleParams.Add("Flag");
            }

            return visibleParams;
        }

        /// <summary>
        /// Used only for height calculations. It goes through GetVisibleParameters, so the count
        /// cannot drift from the rows actually built.
        /// </summary>
        private int GetVisibleParameterCount()
        {
            return GetVisibleParameters().Count;
        }

        // Hover efekti ekleme (sade polijeknik tasarim)
        private void AddHoverEffect(Panel panel)
        {
            // The colour is captured once when the handlers are attached, and every MouseLeave
            // restores that captured value.
            Color originalColor = panel.BackColor;
            Color hoverColor = Color.FromArgb(65, 65, 65); // Daha sade hover rengi

            panel.MouseEnter += (s, e) =>
            {
                panel.BackColor = hoverColor;
            };

            panel.MouseLeave += (s, e) =>
            {
                panel.BackColor = originalColor;
            };

            // Handlers also go on the row's direct children. Moving the pointer from the row onto
            // a child raises MouseLeave on the row, and the child's MouseEnter restores the hover
            // colour. Controls nested inside those cells, such as the name label and the value
            // box, get no handlers.
            foreach (Control control in panel.Controls)
            {
                control.MouseEnter += (s, e) => panel.BackColor = hoverColor;
                control.MouseLeave += (s, e) => panel.BackColor = originalColor;
            }
        }

        /// <summary>
        /// Sizes a square main picture from rightPanel. For a 420×400 panel, availableWidth is 400
        /// and availableHeight is 300, so the size is min(400, 300 − 60) = 240, which is under the
        /// 280 cap. The x position is (420 − 240) / 2 = 90. The Choose label and the thumbnails are
        /// aligned to that same x.
        /// </summary>
        private void CreateImageSection()
        {
            // Baslik
            var headerLabel = new Label();
            headerLabel.Text = "Product Image";
            headerLabel.Location = new Point(10, 10);
            headerLabel.Size = new Size(400, 25);
            headerLabel.Font = new Font("Segoe UI", 12, FontStyle.Bold);
            headerLabel.ForeColor = Color.White;
            rightPanel.Controls.Add(headerLabel);

            // Ana görsel
            int availableWidth = rightPanel.Width - 20;
            int headerOffset = 60; // Mevcut label pozisyonunu hesaba kat
            int availableHeight = rightPanel.Height - 100;

            // Kare format için her ikisinden küçük olani al
            int imageSize = Math.Min(availableWidth, availableHeight - headerOffset);

            // Maksimum boyut 280px olsun
            imageSize = Math.Min(imageSize, 280);

            // X pozisyonunu ortala
            int centerX = (rightPanel.Width - imageSize) / 2;

            // pictureBox1 gets no Tag. Thumbnail code tells thumbnails apart by a non-null Tag and
            // also excludes pictureBox1 explicitly.
            pictureBox1 = new PictureBox();
            pictureBox1.Location = new Point(centerX, 40);
            pictureBox1.Size = new Size(imageSize, imageSize);
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.BackColor = Color.White;
            pictureBox1.Cursor = Cursors.Hand; // Imlec el seklinde
            pictureBox1.Click += MainPictureBox_Click; // Büyültme fonksiyonu ekliyelim
            rightPanel.Controls.Add(pictureBox1);

            // Secim label
            var choiceLabel = new Label();
            // UpdateThumbnailsForLoadedImages finds this label by its exact text "Choose" to place
            // the thumbnails. Without a match they fall back to x 10, y 0.
            choiceLabel.Text = "Choose";
            choiceLabel.Location = new Point(centerX, pictureBox1.Bottom + 8);
            choiceLabel.Size = new Size(60, 15);
            choiceLabel.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            choiceLabel.ForeColor = Color.White;
            rightPanel.Controls.Add(choiceLabel);

            // Thumbnail'lari thumbnail panel alaninda olustur (dinamik olarak)
            CreateDynamicThumbnails(choiceLabel.Bottom + 5, centerX);

            // Ana görsel için placeholder
            pictureBox1.Image = CreatePlaceholderImage("Loading...");
        }

        /// <summary>
        /// Shows three placeholder thumbnails labelled 1–3 at 65px steps (x, x + 65, x + 130) until
        /// images arrive. Their Tags 0–2 let UpdateThumbnailsForLoadedImages find and remove them
        /// later.
        /// </summary>
        private void CreateDynamicThumbnails(int startY, int startX = 10)
        {
            // Mevcut thumbnail'lari temizle
            if (imageOne != null) rightPanel.Controls.Remove(imageOne);
            if (imageTwo != null) rightPanel.Controls.Remove(imageTwo);
            if (imageThree != null) rightPanel.Controls.Remove(imageThree);

            // En fazla 3 thumbnail olustur (modül resimleri varsa)
            var thumbnails = new List<PictureBox>();
            for (int i = 0; i < 3; i++)
            {
                var thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), startY);

                // Placeholder atama (basta tüm thumbnail'larda placeholder den var)
                thumbnail.Image = CreatePlaceholderImage((i + 1).ToString());
                thumbnails.Add(thumbnail);
                rightPanel.Controls.Add(thumbnail);
            }

            // Named thumbnail'lari sakla (compatibility için)
            if (thumbnails.Count > 0) imageOne = thumbnails[0];
            if (thumbnails.Count > 1) imageTwo = thumbnails[1];
            if (thumbnails.Count > 2) imageThree = thumbnails[2];
        }

        /// <summary>
        /// Rebuilds the thumbnail strip from moduleImages. It removes every Tagged PictureBox other
        /// than pictureBox1, locates the Choose label for position, and adds one thumbnail per
        /// image at 65px steps. It then shows image 0 in the main box and highlights its border, so
        /// two loaded images give two thumbnails and the third placeholder disappears.
        /// </summary>
        private void UpdateThumbnailsForLoadedImages()
        {
            try
            {
                // Re-enters itself on the UI thread when called from another thread. Invoke blocks
                // the caller until the UI thread has run it.
                if (InvokeRequired)
                {
                    Invoke(new Action(() => UpdateThumbnailsForLoadedImages()));
                    return;
                }

                // Mevcut thumbnail'lari temizle
                var existingImages = new List<Control>();
                // Matches are collected first and removed in a second loop, so rightPanel.Controls
                // is not modified while it is being enumerated.
                foreach (Control child in rightPanel.Controls)
                {
                    if (child is PictureBox pb && pb.Tag != null && pb != pictureBox1)
                    {
                        existingImages.Add(child);
                    }
                }
                foreach (Control image in existingImages)
                {
                    rightPanel.Controls.Remove(image);
                }

                // Yeni thumbnail'lari olustur
                List<PictureBox> loadedImages = new List<PictureBox>();
                // These defaults are used only when no Choose label is found.
                int startY = 0;
                int startX = 10;

                // Choose label'in pozisyonunu bul
                foreach (Control child in rightPanel.Controls)
                {
                    if (child is Label lbl && lbl.Text == "Choose")
                    {
                        startY = lbl.Bottom + 5; // Choose label altindan 5px boslukla basla
                        startX = lbl.Location.X; // Choose label X pozisyonu (tam hizalama)
                        break;
                    }
                }

                for (int i = 0; i < moduleImages.Count; i++)
                {
                    var thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), startY);

                    // Resim varsa ata
                    if (i < moduleImages.Count)
                    {
                        thumbnail.Image = moduleImages[i];
                    }

                    loadedImages.Add(thumbnail);
                    rightPanel.Controls.Add(thumbnail);
                }

                // Named thumbnail'lari güncelle (compatibility için)
                imageOne = loadedImages.Count > 0 ? loadedImages[0] : null;
                imageTwo = loadedImages.Count > 1 ? loadedImages[1] : null;
                imageThree = loadedImages.Count > 2 ? loadedImages[2] : null;

                // Ilk resmi ana resim olarak ayarla
                if (moduleImages.Count > 0)
                {
                    // Selecting image 0 also resets currentImageIndex, so the highlighted border
                    // matches the main picture.
                    pictureBox1.Image = moduleImages[0];
                    currentImageIndex = 0;
                    UpdateThumbnailBorders();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Thumbnail update error: " + ex.Message);
            }
        }

        /// <summary>
        /// Tag holds the int index into moduleImages. ThumbnailImage_Click and
        /// UpdateThumbnailBorders cast it back with (int), so it has to stay a boxed int.
        /// </summary>
        private PictureBox CreateThumbnailPictureBox(int index, int x, int y)
        {
            var thumbnail = new PictureBox();
            thumbnail.Location = new Point(x, y);
            thumbnail.Size = new Size(65, 50);
            thumbnail.BorderStyle = BorderStyle.FixedSingle;
            thumbnail.SizeMode = PictureBoxSizeMode.Zoom;
            thumbnail.BackColor = Color.White;
            thumbnail.Tag = index;
            thumbnail.Click += ThumbnailImage_Click;
            thumbnail.Cursor = Cursors.Hand;
            return thumbnail;
        }

        /// <summary>
        /// Places the OK button inside materialCard1 at y = panelHeight + 35, which is 435 for a
        /// 400-high panel. Its x is 750, so its right edge at 850 sits inside the right panel's 860
        /// edge.
        /// </summary>
        private void CreateInsertButton(int panelHeight)
        {
            // MaterialCard1 içinde Insert butonu olustur
            int buttonY = panelHeight + 35; // Panellerin altinda 35px boslukla

            materialButton1 = new MaterialSkin.Controls.MaterialButton();
            materialButton1.AutoSize = false;
            materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            materialButton1.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            materialButton1.Depth = 0;
            materialButton1.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            materialButton1.HighEmphasis = true;
            materialButton1.Icon = null;
            materialButton1.Location = new Point(750, buttonY);
            materialButton1.Margin = new Padding(4, 6, 4, 6);
            materialButton1.MouseState = MaterialSkin.MouseState.HOVER;
            materialButton1.Name = "materialButton1";
            materialButton1.NoAccentTextColor = Color.Empty;
            materialButton1.Size = new Size(100, 40);
            materialButton1.TabIndex = 18;
            materialButton1.Text = "OK";
            materialButton1.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            materialButton1.UseAccentColor = true;
            materialButton1.UseVisualStyleBackColor = true;
            // This is the only path that stores the parameters and raises the external event.
            materialButton1.Click += MaterialButton1_Click;

            // Butonu görünür yap
            materialButton1.Visible = true;

            // Butonu MaterialCard1'e ekle (rightPanel'e degil)
            materialCard1.Controls.Add(materialButton1);
        }

        #region Event Handlers

        /// <summary>
        /// Start maps the Length row to SapName YUVARLAK with the label "Round(O)" and type
        /// Yuvarlak. End maps it to AY with "Crescent(C)" and type Ay. The new SapName only changes
        /// which characteristic GetParameterKey matches to Length the next time SetTextBoxesSapData
        /// runs; the values already shown stay as they are. The handler ends by reloading images
        /// for the chosen half of the module code.
        /// </summary>
        private void NameType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (nameTypeComboBox.Text == "Start")
            {
                parameterInfos["Length"].Hint = "Round(O)";
                parameterInfos["Length"].SapName = "YUVARLAK";
                pType = PanelTypes.Yuvarlak;
                PanelConnectionsParameters.pType = PanelTypes.Yuvarlak;
            }
            else if (nameTypeComboBox.Text == "End")
            {
                parameterInfos["Length"].Hint = "Crescent(C)";
                parameterInfos["Length"].SapName = "AY";
                pType = PanelTypes.Ay;
                PanelConnectionsParameters.pType = PanelTypes.Ay;
            }

            // The label exists only when a Length row was built, hence the key check.
            if (parameterLabels.ContainsKey("Length"))
            {
                parameterLabels["Length"].Text = parameterInfos["Length"].Hint;
            }

            // Tip degisiminde resimleri güncelle
            LoadImagesForSelectedType();
        }

        /// <summary>
        /// async void so the combo box handler can start it without awaiting. The placeholder goes
        /// up first, so the previous type's picture is not shown while the downloads run.
        /// Exceptions are caught here because an async void method has no caller to receive them.
        /// </summary>
        private async void LoadImagesForSelectedType()
        {
            try
            {
                // Ana resim için loading göster
                pictureBox1.Image = CreatePlaceholderImage("Loading...");

                // Yeni tipe göre resimleri yeniden yükle
                await LoadModuleImagesForType();

                // Thumbnail'lari güncelle
                UpdateThumbnailsForLoadedImages();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Image loading error: " + ex.Message);
            }
        }

        /// <summary>
        /// Downloads images for the module code of the current Start/End choice. Names come from
        /// GenerateImageFileNamesForModule in order 1 to 10. Each name is tried with five
        /// extensions, and the first that downloads and decodes is kept. The search stops at the
        /// first number for which no extension works, so when file 3 is absent, files 4 and later
        /// are never requested. Each return path leaves at least one placeholder in moduleImages.
        /// </summary>
        private async Task LoadModuleImagesForType()
        {
            try
            {
                // Cleared up front, so images from the previous type never mix with the new ones.
                moduleImages.Clear();

                // Indexed directly on selectedProduct, so a null record throws here and is
                // reported by the outer catch.
                string basePath = selectedProduct["modul_Images"]?.ToString() ?? string.Empty;
                if (string.IsNullOrEmpty(basePath))
                {
                    // Placeholder resimleri ekle (maks 3 thumbnail slot için)
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                    return;
                }

                // For a dashed code this picks the Start or End half according to the selector.
                string moduleCodeForImages = GetModuleCodeForCurrentType();
                if (string.IsNullOrEmpty(moduleCodeForImages))
                {
                    moduleImages.Add(CreatePlaceholderImage("No Module"));
                    return;
                }

                var imageFileNames = GenerateImageFileNamesForModule(moduleCodeForImages);
                string[] extensions = new string[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

                // Her dosya adini extension ile birlikte dene
                foreach (var fileName in imageFileNames)
                {
                    bool imageLoaded = false;

                    foreach (string ext in extensions)
                    {
                        try
                        {
                            string fullFileName = fileName + ext;
                            // A slash is inserted only when basePath lacks a trailing one, so a
                            // base path with or without a trailing slash yields the same URL.
                            string imageUrl = basePath.EndsWith("/") ? basePath + fullFileName : basePath + "/" + fullFileName;

                            // GetByteArrayAsync throws on a non-success status. The catch below
                            // turns that into trying the next extension.
                            byte[] imageBytes = await httpClient.GetByteArrayAsync(imageUrl);
                            using (var ms = new System.IO.MemoryStream(imageBytes))
                            {
                                // An image from FromStream needs its stream for its whole
                                // lifetime. Copying it into a new Bitmap lets the using block
                                // dispose the MemoryStream safely.
                                var image = System.Drawing.Image.FromStream(ms);
                                moduleImages.Add(new Bitmap(image));
                                imageLoaded = true;
                                System.Diagnostics.Debug.WriteLine("Image successfully loaded: " + fullFileName);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine("Image " + fileName + ext + " could not be loaded: " + ex.Message);
                            // Bu extension da olmadi, diger extension'lari dene
                        }
                    }

                    // Hiçbir extension ile resim bulunamadiysa, daha fazla resim arama
                    if (!imageLoaded)
                    {
                        System.Diagnostics.Debug.WriteLine("Image " + fileName + " not found, loading completed.");
                        // No extension worked for this number, so the search ends and later
                        // numbers are not tried.
                        break;
                    }
                }

                // Hiçbir resim bulunamadiysa placeholder ekle
                if (moduleImages.Count == 0)
                {
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                }

                System.Diagnostics.Debug.WriteLine($"A total of {moduleImages.Count} images were loaded for the selected type.");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Image loading error: " + ex.Message);
            }
        }

        /// <summary>
        /// Chooses the module code used for images. "A-B" gives "A" for Start and "B" for End, with
        /// both parts trimmed. A code without a dash is returned whole, and a code with two or more
        /// dashes, such as "A-B-C", is also returned whole. When no selector was built, the Start
        /// part is used.
        /// </summary>
        private string GetModuleCodeForCurrentType()
        {
            string moduleCodeFromDB = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;
            System.Diagnostics.Debug.WriteLine($"[DEBUG] ModuleCode from DB: {moduleCodeFromDB}");

            if (string.IsNullOrEmpty(moduleCodeFromDB))
            {
                System.Diagnostics.Debug.WriteLine($"[DEBUG] ModuleCode is empty!");
                return string.Empty;
            }

            // Eger tek kod ise (tire yok), olduu gibi dön
            if (!moduleCodeFromDB.Contains("-"))
            {
                System.Diagnostics.Debug.WriteLine($"[DEBUG] Single module, returning: {moduleCodeFromDB}");
                return moduleCodeFromDB;
            }

            // "A-B" formatinda ise tipine göre A veya B'yi dön
            string[] parts = moduleCodeFromDB.Split('-');
            // Split on "A-B-C" gives three parts, so such codes fall through to the whole-string
            // return.
            if (parts.Length != 2)
            {
                System.Diagnostics.Debug.WriteLine($"[DEBUG] Unexpected format, returning original: {moduleCodeFromDB}");
                return moduleCodeFromDB; // Beklenmeyen format
            }

            string startCode = parts[0].Trim();
            string endCode = parts[1].Trim();
            System.Diagnostics.Debug.WriteLine($"[DEBUG] Start module: {startCode}, End module: {endCode}");

            // Current choice'a göre dön (nameTypeComboBox null kontrolü ile)
            if (nameTypeComboBox == null)
            {
                // The selector is absent for transformer connections and length products, so those
                // always use the first part.
                System.Diagnostics.Debug.WriteLine($"[DEBUG] nameTypeComboBox is null, returning start module: {startCode}");
                return startCode;
            }

            System.Diagnostics.Debug.WriteLine($"[DEBUG] nameTypeComboBox.Text: {nameTypeComboBox.Text}");
            if (nameTypeComboBox.Text == "End")
            {
                System.Diagnostics.Debug.WriteLine($"[DEBUG] End selected, returning: {endCode}");
                return endCode;
            }

            System.Diagnostics.Debug.WriteLine($"[DEBUG] Start selected (default), returning: {startCode}");
            return startCode; // Varsayilan olarak Start
        }

        /// <summary>
        /// Produces ten names. For code "M1" and configuration 4 they are "M1-4-1" through
        /// "M1-4-10". The configuration is read from the static ProductFormSelectedValues at call
        /// time, so it follows the current global selection.
        /// </summary>
        private List<string> GenerateImageFileNamesForModule(string moduleCode)
        {
            var imageFileNames = new List<string>();

            try
            {
                int productConfiguration = ProductFormSelectedValues.ProductConfuguration;
                System.Diagnostics.Debug.WriteLine($"[DEBUG] Generating image names for module: {moduleCode}, conductorCount: {productConfiguration}");

                // Basit format: ModuleCode-ConductorCount-FormNumber (1-10 arasi form numarasi)
                for (int formNumber = 1; formNumber <= 10; formNumber++)
                {
                    // The middle segment is the configuration value, not the type; Start and End
                    // differ only in the module code.
                    string imageName = $"{moduleCode}-{productConfiguration}-{formNumber}";
                    imageFileNames.Add(imageName);
                }

                System.Diagnostics.Debug.WriteLine($"[DEBUG] Generated file names: {string.Join(", ", imageFileNames)}");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[DEBUG] Error generating file names: {ex.Message}");
            }

            return imageFileNames;
        }

        /// <summary>
        /// Argument order passes height before width. Flag falls back to "0" when no Flag row
        /// exists, as for length products. The values are stored before the event is raised and the
        /// form closes, so they are already in place when the event's work runs.
        /// </summary>
        private void MaterialButton1_Click(object sender, EventArgs e)
        {
            // Panel bagli parametreleri sec
            PanelConnectionsParameters.SetParameters(
                pType,
                parameterTextBoxes["FlangeHeight"].Text,
                parameterTextBoxes["FlangeWidth"].Text,
                parameterTextBoxes["LegBetween"].Text,
                parameterTextBoxes["LegLength"].Text,
                parameterTextBoxes["Length"].Text,
                parameterTextBoxes.ContainsKey("Flag") ? parameterTextBoxes["Flag"].Text : "0"
            );

            App.UI.Split.SplitUsingNow = false;
            x.Raise();
            this.Close();
        }

        /// <summary>
        /// Does nothing when the main box has no image.
        /// </summary>
        private void MainPictureBox_Click(object sender, EventArgs e)
        {
            if (pictureBox1.Image != null)
            {
                ShowImagePopup(pictureBox1.Image);
            }
        }

        /// <summary>
        /// Shows the same Image instance, not a copy, in a modal 800×600 dialog. ShowDialog blocks
        /// until the dialog closes through Escape, a click on the picture or the × button.
        /// </summary>
        private void ShowImagePopup(Image image)
        {
            // Ana thread'de çalistir
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => ShowImagePopup(image)));
                return;
            }

            var popupForm = new Form();
            popupForm.Text = "Product Image";
            popupForm.Size = new Size(800, 600);
            popupForm.StartPosition = FormStartPosition.CenterScreen;
            popupForm.FormBorderStyle = FormBorderStyle.FixedDialog; // Resizable olmasin
            popupForm.MaximizeBox = false; // Maximize butonu olmasin
            popupForm.MinimizeBox = false; // Minimize butonu olmasin
            popupForm.BackColor = Color.White;

            var popupPictureBox = new PictureBox();
            popupPictureBox.Dock = DockStyle.Fill;
            popupPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            popupPictureBox.Image = image; // Orijinal resmi kullan
            popupPictureBox.BackColor = Color.White;

            // ESC tusu ile form kapanmasi
            popupForm.KeyPreview = true;
            // KeyPreview lets the form see Escape even when a child control has focus.
            popupForm.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape) popupForm.Close();
            };

            // Mouse tikla ile resmi kapatma
            popupPictureBox.Click += (s, e) => popupForm.Close();
            popupPictureBox.Cursor = Cursors.Hand; // Imleç el simgesi

            // Close button
            var closeButton = new Button();
            closeButton.Text = "×";
            closeButton.Size = new Size(30, 30);
            // x = Width − 50 together with a top-right anchor keeps the button near the right
            // edge.
            closeButton.Location = new Point(popupForm.Width - 50, 10);
            closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButton.BackColor = Color.Red;
            closeButton.ForeColor = Color.White;
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Font = new Font("Arial", 12, FontStyle.Bold);
            closeButton.Click += (s, e) => popupForm.Close();

            popupForm.Controls.Add(popupPictureBox);
            popupForm.Controls.Add(closeButton);
            popupForm.ShowDialog();
        }

        /// <summary>
        /// Ignores clicks whose Tag index has no image, such as a loading placeholder thumbnail
        /// when fewer images were downloaded.
        /// </summary>
        private void ThumbnailImage_Click(object sender, EventArgs e)
        {
            if (sender is PictureBox clickedBox && clickedBox.Tag != null)
            {
                int imageIndex = (int)clickedBox.Tag;
                if (imageIndex >= 0 && imageIndex < moduleImages.Count)
                {
                    pictureBox1.Image = moduleImages[imageIndex];
                    currentImageIndex = imageIndex;
                    UpdateThumbnailBorders();
                }
            }
        }

        /// <summary>
        /// Two passes: the first resets every thumbnail to FixedSingle, and the second gives
        /// Fixed3D to the one whose Tag equals currentImageIndex.
        /// </summary>
        private void UpdateThumbnailBorders()
        {
            // Thumbnail'lari topla ve her birine border uygula
            foreach (Control control in rightPanel.Controls)
            {
                if (control is PictureBox pb && pb.Tag != null && pb != pictureBox1)
                {
                    pb.BorderStyle = BorderStyle.FixedSingle;
                }
            }

            // Aktif resmi highlightli yap
            foreach (Control control in rightPanel.Controls)
            {
                if (control is PictureBox pb && pb.Tag != null && pb != pictureBox1)
                {
                    // Tags are unique per thumbnail, so stopping at the first match is enough.
                    if ((int)pb.Tag == currentImageIndex)
                    {
                        pb.BorderStyle = BorderStyle.Fixed3D;
                        break;
                    }
                }
            }
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Set SAP data for textboxes from the retrieved product
        /// </summary>
        private void SetTextBoxesSapData(Product product)
        {
            // A null product only shows a message, and the parameters keep their built-in
            // defaults.
            if (product == null)
            {
                System.Windows.MessageBox.Show("null product");
                return;
            }

            // Each characteristic is mapped through its ATNAM to a parameter key, and unknown
            // names are skipped. Only whole-number strings parse, so "12.5" leaves DefaultValue
            // unchanged. Because the Length key depends on the current SapName, the same product
            // can fill Length from a different characteristic after the type changes.
            foreach (var characteristic in product.Characteristics)
            {
                // SAP ATNAM'ına göre parameter name'i bul
                string parameterKey = GetParameterKey(characteristic.ATNAM);
                if (string.IsNullOrEmpty(parameterKey) || !parameterInfos.ContainsKey(parameterKey))
                    continue;

                var info = parameterInfos[parameterKey];

                // SAP'den gelen default değer - önce ATWRT, sonra ATFLV
                string defaultValueString = !string.IsNullOrWhiteSpace(characteristic.ATWRT)
                    ? characteristic.ATWRT
                    : !string.IsNullOrWhiteSpace(characteristic.ATFLV)
                    ? characteristic.ATFLV
                    : "0";

                // Default değer (ATWRT veya ATFLV'den)
                if (int.TryParse(defaultValueString, out int defaultValue))
                {
                    info.DefaultValue = defaultValue;
                }

                // Constraint'lerden MIN/MAX değerlerini al
                if (characteristic.Constraints != null && characteristic.Constraints.Any())
                {
                    // Only the first constraint is read, and any further ones are ignored.
                    var constraint = characteristic.Constraints.First();

                    // Min değer (MIN_D'den)
                    if (!string.IsNullOrWhiteSpace(constraint.MIN_D) && int.TryParse(constraint.MIN_D, out int minValue))
                    {
                        info.MinValue = minValue;
                    }

                    // Max değer (MAX_D'den)
                    if (!string.IsNullOrWhiteSpace(constraint.MAX_D) && int.TryParse(constraint.MAX_D, out int maxValue))
                    {
                        info.MaxValue = maxValue;
                    }
                }

                // UI'da parametre değerlerini güncelle
                if (parameterTextBoxes.ContainsKey(parameterKey))
                {
                    // The text, min and max labels are refreshed only for rows that exist. A
                    // parameter without a row, such as Flag for length products, still gets its
                    // metadata updated.
                    parameterTextBoxes[parameterKey].Text = info.DefaultValue.ToString();

                    if (minValueLabels.ContainsKey(parameterKey))
                        minValueLabels[parameterKey].Text = info.MinValue.ToString();

                    if (maxValueLabels.ContainsKey(parameterKey))
                        maxValueLabels[parameterKey].Text = info.MaxValue.ToString();
                }
            }
        }

        /// <summary>
        /// Get parameter key from SAP ATNAM value
        /// </summary>
        private string GetParameterKey(string sapName)
        {
            // Linear search over the entries that returns the first key whose SapName equals the
            // name exactly, using case-sensitive comparison. It returns an empty string when
            // nothing matches, which the caller treats as "skip".
            foreach (var kvp in parameterInfos)
            {
                if (kvp.Value.SapName == sapName)
                    return kvp.Key;
            }
            return string.Empty;
        }

        /// <summary>
        /// Startup load. It shows LoadingForm, fetches the product record, downloads images for the
        /// initial type, then on the UI thread sets the Length mapping and connection type from the
        /// product name. Length products get a rebuild before the fetched values are applied and
        /// the images are shown. The Length SapName must be set before SetTextBoxesSapData, because
        /// GetParameterKey uses it to pick which characteristic fills Length. The 100 ms and 500 ms
        /// delays only give the loading form time to appear and its last status time to be read.
        /// </summary>
        private async void LoadProductDataAsync()
        {
            // Loading form'u thread-safe olarak göster
            LoadingForm loadingForm = new LoadingForm();
            var showLoadingFormTask = Task.Run(() =>
            {
                this.Invoke(new Action(() =>
                {
                    loadingForm.Show(this);
                    loadingForm.BringToFront();
                }));
            });

            try
            {
                // Form'un ve loading window'un hazir olmasi için kisa bir gecikme
                await Task.Delay(100);

                // UI thread'de durum güncellemesi
                this.Invoke(new Action(() =>
                {
                    loadingForm.UpdateStatus("SAP data is being retrieved...");
                }));

                // SAP datalarini getir
                var product = await GetProductSapData();

                // UI thread'de durum güncellemesi
                this.Invoke(new Action(() =>
                {
                    loadingForm.UpdateStatus("Module images are being loaded...");
                }));

                // No type change has happened yet, so a dashed module code loads its Start images
                // here.
                await LoadModuleImages();

                // UI thread'de durum güncellemesi
                this.Invoke(new Action(() =>
                {
                    loadingForm.UpdateStatus("Data successfully loaded, preparing form...");
                }));

                // text'in okunabilir olmasi için kisa bir gecikme
                await Task.Delay(500);

                // UI thread'de form kontrollerini güncelle
                this.Invoke(new Action(() =>
                {
                    // Ürün adina göre Length label'ini güncelle
                    string productName = selectedProduct["product_name"]?.ToString() ?? string.Empty;

                    // Uzunluk gerektiren ürünler için özel ayarlar
                    if (lengthKeywords.Any(k => productName.Contains(k)))
                    {
                        // Uzunluk için özel parametreleri ayarla
                        parameterInfos["Length"].Hint = "Length";
                        parameterInfos["Length"].SapName = "UZUNLUK";
                        // Length products have no Start/End choice, so the type is fixed to
                        // Uzunluk.
                        pType = ElementEditForm_ForPanelCons.PanelTypes.Uzunluk;
                        PanelConnectionsParameters.pType = ElementEditForm_ForPanelCons.PanelTypes.Uzunluk;

                        // Flag parametresini gizle
                        parameterInfos["Flag"].IsVisible = false;

                        // Tool Type Selector'u gizle
                        if (nameTypeComboBox != null)
                        {
                            nameTypeComboBox.Visible = false;
                            // The selector's label has no field, so it is found by its exact text;
                            // renaming "Connection Type:" in CreateTypeSelector would stop this
                            // lookup from finding it.
                            foreach (Control control in leftPanel.Controls)
                            {
                                if (control is Label lbl && lbl.Text == "Connection Type:")
                                {
                                    lbl.Visible = false;
                                    break;
                                }
                            }
                        }

                        // Tum görsel bilesenleri yeniden yerlestir (uzunluk ürünü için)
                        RecreateControlsWithVisibilityUpdate();
                    }
                    else
                    {
                        // Tool Type Selector'u göster (yuvarlak ve ay ürünleri için)
                        if (nameTypeComboBox != null)
                        {
                            nameTypeComboBox.Visible = true;
                            // Selecting "Start" keeps the selector consistent with the Yuvarlak
                            // mapping assigned just below.
                            nameTypeComboBox.SelectedItem = "Start";
                            foreach (Control control in leftPanel.Controls)
                            {
                                if (control is Label lbl && lbl.Text == "Connection Type:")
                                {
                                    lbl.Visible = true;
                                    break;
                                }
                            }
                        }

                        // Other products begin as Start/Yuvarlak, matching the selector's initial
                        // index 0.
                        parameterInfos["Length"].Hint = "Round(O)";
                        parameterInfos["Length"].SapName = "YUVARLAK";
                        pType = ElementEditForm_ForPanelCons.PanelTypes.Yuvarlak;
                        PanelConnectionsParameters.pType = ElementEditForm_ForPanelCons.PanelTypes.Yuvarlak;
                    }

                    // Setup data
                    SetTextBoxesSapData(product);

                    // Set only after a load that reaches this point; on failure it keeps its
                    // previous value.
                    familyName = productName;

                    // Replaces the three loading placeholders with the downloaded images.
                    SetupImageControls();
                }));
            }
            catch (Exception ex)
            {
                // The user may close the form during loading, and Invoke on a disposed form would
                // throw, hence the IsDisposed checks here and in finally.
                if (!this.IsDisposed)
                {
                    this.Invoke(new Action(() =>
                    {
                        System.Windows.MessageBox.Show($"Error during data loading: {ex.Message}", "Error",
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }));
                }
            }
            finally
            {
                // Loading form'u kapat ve memory temizle
                if (!this.IsDisposed)
                {
                    this.Invoke(new Action(() =>
                    {
                        // Close and Dispose run on the UI thread. If the form is already gone, the
                        // loading form is only disposed.
                        loadingForm.Close();
                        loadingForm.Dispose();
                    }));
                }
                else
                {
                    loadingForm.Dispose();
                }
            }
        }

        /// <summary>
        /// Görünürlük degisikliklerinde kontrolleri yeniden olustur
        /// </summary>
        private void RecreateControlsWithVisibilityUpdate()
        {
            // MaterialCard1 içindeki tüm kontrolleri temizle
            materialCard1.Controls.Clear();

            // Görünür parametreleri yeniden say
            int visibleParameters = GetVisibleParameterCount();
            // Same layout as CreateCustomControls, but the selector band counts only when shown
            // and the floors are smaller. For a length product the height is 60 + 0 + 5 × 40 + 30
            // = 290, which is raised to the 350 floor. The form height is then 350 + 200 = 550,
            // inside the 550–900 clamp.
            int headerHeight = 60;
            int typeSelectorHeight = 45;
            int parameterHeight = 35;
            int parameterGap = 5;
            int bottomSpace = 30;

            // Ürün adini al ve görünürlük kontrolü yap
            string productName = selectedProduct?["product_name"]?.ToString() ?? "";
            // The selector band is dropped exactly for names containing a lengthKeywords entry.
            bool showTypeSelector = !lengthKeywords.Any(k => productName.Contains(k));

            // Kart boyutunu yeniden hesapla
            int calculatedHeight = headerHeight +
                                 (showTypeSelector ? typeSelectorHeight + 10 : 0) +
                                 (visibleParameters * (parameterHeight + parameterGap)) +
                                 bottomSpace;

            // The 350 floor bounds the image area. With this panel, CreateImageSection gets 380 ×
            // 250 to work with and a main picture of min(380, 250 − 60) = 190.
            int panelHeight = Math.Max(350, calculatedHeight);

            // Paneller ve control'leri yeniden olustur
            leftPanel = new Panel();
            leftPanel.Location = new Point(10, 10);
            leftPanel.Size = new Size(420, panelHeight);
            leftPanel.BackColor = Color.FromArgb(66, 66, 66);
            leftPanel.BorderStyle = BorderStyle.FixedSingle;

            rightPanel = new Panel();
            rightPanel.Location = new Point(440, 10);
            // At 400 wide the picture is centred at (400 − 190) / 2 = 105.
            rightPanel.Size = new Size(400, panelHeight);
            rightPanel.BackColor = Color.FromArgb(66, 66, 66);
            rightPanel.BorderStyle = BorderStyle.FixedSingle;

            // Ortak component'leri oluştur
            CreateParametersSection();
            CreateImageSection();
            // Creates a new OK button at the new height; the previous one was removed from the
            // card by Clear above.
            CreateInsertButton(panelHeight);

            // Panelleri MaterialCard1'e ekle
            materialCard1.Controls.Add(leftPanel);
            materialCard1.Controls.Add(rightPanel);

            // Form boyutunu ayarla
            int totalHeaderHeight = 100;
            int extraMargins = 100;
            int calculatedFormHeight = panelHeight + totalHeaderHeight + extraMargins;
            int maxFormHeight = 900;
            int minFormHeight = 550;
            calculatedFormHeight = Math.Max(minFormHeight, Math.Min(maxFormHeight, calculatedFormHeight));

            // The form width is set to 880 to match the narrower right panel.
            this.Size = new Size(880, calculatedFormHeight);

            // Resimleri tekrar yükle
            if (moduleImages.Count > 0)
            {
                // Images loaded before the rebuild are shown again in the new right panel.
                SetupImageControls();
            }
        }

        /// <summary>
        /// Get ProductForm selected values from the selected product and retrieve data from SAP
        /// </summary>
        private async Task<Product> GetProductSapData()
        {
            // Database'den gelen normal moduleCode'u kullan (iki modul varsa tire ile birlestirilmis)
            string moduleCodeFromDB = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;

            // API icin ilk kodu al (tire varsa ilk kismi, yoksa tamamini)
            string modulKodu = moduleCodeFromDB;
            // Only the first part of a dashed code goes into the search, and it is used as split
            // without trimming, so "A-B" searches for "A".
            if (moduleCodeFromDB.Contains("-"))
            {
                modulKodu = moduleCodeFromDB.Split('-')[0];
            }

            // Search fields come from the static ProductFormSelectedValues. Material value 1
            // selects the first conductor string and any other value the second. An ampere value
            // of 630 becomes "630 A". Busbar code and conductor count are zero-padded below 10, so
            // 5 becomes "05" and 12 stays "12".
            var searchRequest = new ProductSearchRequest
            {
                ModulKodu = modulKodu,
                IletkenCinsi = ProductFormSelectedValues.ProductMaterial == 1 ? "Alüminyum" : "Bakır",
                AkimTanimi = $"{ProductFormSelectedValues.ProductAmper} A",
                AnmaAkimi = ProductFormSelectedValues.ProductBusbarCode < 10 ? $"0{ProductFormSelectedValues.ProductBusbarCode}" : $"{ProductFormSelectedValues.ProductBusbarCode}",
                IletkenSayisi = ProductFormSelectedValues.ProductConfuguration < 10 ? $"0{ProductFormSelectedValues.ProductConfuguration}" : $"{ProductFormSelectedValues.ProductConfuguration}"
            };
            // Whatever the client returns, including null, is passed on unchanged;
            // SetTextBoxesSapData handles null.
            var product = await apiClient.SearchProductAsync(searchRequest);

            return product;
        }

        /// <summary>
        /// Startup image load. It follows the same naming, extension order and stop-at-first-gap
        /// rule as LoadModuleImagesForType. Since no type change has happened yet, the Start part
        /// of a dashed code is used.
        /// </summary>
        private async Task LoadModuleImages()
        {
            try
            {
                // found images temizle
                moduleImages.Clear();

                // An empty or missing modul_Images skips all downloads and leaves a single "No
                // Image" placeholder.
                string basePath = selectedProduct["modul_Images"]?.ToString() ?? string.Empty;
                if (string.IsNullOrEmpty(basePath))
                {
                    // Placeholder resimleri ekle (maks 3 thumbnail slot için)
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                    return;
                }

                // An empty module code leaves a single "No Module" placeholder instead of trying
                // any URL.
                string moduleCodeForImages = GetModuleCodeForCurrentType();

                if (string.IsNullOrEmpty(moduleCodeForImages))
                {
                    moduleImages.Add(CreatePlaceholderImage("No Module"));
                    return;
                }

                // Ten candidate names in numeric order; numbering stops at the first one that
                // fails.
                var imageFileNames = GenerateImageFileNamesForModule(moduleCodeForImages);
                string[] extensions = new string[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

                // Her dosya adini extension ile birlikte dene
                foreach (var fileName in imageFileNames)
                {
                    bool imageLoaded = false;

                    foreach (string ext in extensions)
                    {
                        try
                        {
                            string fullFileName = fileName + ext;
                            // The joining rule is the same as in LoadModuleImagesForType, so both
                            // loads request the same URLs for the same code.
                            string imageUrl = basePath.EndsWith("/") ? basePath + fullFileName : basePath + "/" + fullFileName;

                            byte[] imageBytes = await httpClient.GetByteArrayAsync(imageUrl);
                            using (var ms = new System.IO.MemoryStream(imageBytes))
                            {
                                var image = System.Drawing.Image.FromStream(ms);
                                // Copying into a new Bitmap detaches the image from the
                                // MemoryStream that the using block is about to dispose.
                                moduleImages.Add(new Bitmap(image));
                                imageLoaded = true;
                                System.Diagnostics.Debug.WriteLine("Image successfully loaded: " + fullFileName);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine("Image " + fileName + ext + " could not be loaded: " + ex.Message);
                            // Bu extension da olmadi, diger extension'lari dene
                        }
                    }

                    // found bulunamadiysa, daha fazla image aranmalik loading completed
                    if (!imageLoaded)
                    {
                        System.Diagnostics.Debug.WriteLine("Image " + fileName + " not found, loading completed.");
                        // The first number with no match ends the search for all later numbers.
                        break;
                    }
                }

                // Hiçbir image bulunamadiysa placeholder ekle
                if (moduleImages.Count == 0)
                {
                    // Guarantees at least one entry, so SetupImageControls always builds at least
                    // one thumbnail after a normal load.
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                }

                System.Diagnostics.Debug.WriteLine($"A total of {moduleImages.Count} images were loaded for the initial load.");
            }
            catch (Exception ex)
            {
                // Errors show a message instead of propagating, so LoadProductDataAsync carries on
                // with whatever images were already added.
                System.Windows.MessageBox.Show("Image loading error: " + ex.Message);
            }
        }

        private List<string> GenerateImageFileNames()
        {
            var imageFileNames = new List<string>();

            try
            {
                string moduleCode = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;
                int productConfiguration = ProductFormSelectedValues.ProductConfuguration;

                if (string.IsNullOrEmpty(moduleCode))
                {
                    return imageFileNames;
                }

                // "A-B" formatinda mi kontrol et
                if (moduleCode.Contains("-"))
                {
                    string[] moduleCodes = moduleCode.Split('-');
                    // A ve B modülleri için ayri ayri image isimleri olustur
                    foreach (string code in moduleCodes)
                    {
                        string trimmedCode = code.Trim();
                        // Basit format: ModuleCode-ConductorCount-Configuration
                        for (var configuration = 1; configuration <= 10; configuration++)
                        {
                            string imageName = $"{trimmedCode}-{productConfiguration}-{configuration}";
                            imageFileNames.Add(imageName);
                        }
                    }
                }
                else
                {
                    // Tek kod için olustur - tüm configuration'lari ekle
                    for (var configuration = 1; configuration <= 10; configuration++)
                    {
                        string imageName = $"{moduleCode}-{productConfiguration}-{configuration}";
                        imageFileNames.Add(imageName);
                    }
                }

                // Debug info
                System.Diagnostics.Debug.WriteLine($"Denenecek görsel dosya adları: {string.Join(", ", imageFileNames)}");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"Görsel dosya adları oluşturulurken hata: {ex.Message}");
            }

            return imageFileNames;
        }

        /// <summary>
        /// Draws a 200×150 white bitmap with grey text at (10, 10) and a light grey frame. The
        /// rectangle is drawn 199×149, so its right and bottom edges land on the last pixel column
        /// and row. The caller owns the returned bitmap.
        /// </summary>
        private Image CreatePlaceholderImage(string text)
        {
            var bitmap = new Bitmap(200, 150);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.DrawString(text, SystemFonts.DefaultFont, Brushes.Gray, 10, 10);
                g.DrawRectangle(Pens.LightGray, 0, 0, 199, 149);
            }
            return bitmap;
        }

        /// <summary>
        /// Shows the loaded images. moduleImages is empty only when loading threw before any
        /// placeholder was added, and in that case the main box shows "No Image".
        /// </summary>
        private void SetupImageControls()
        {
            try
            {
                // Eger module images varsa, thumbnails olustur ve ilk resmi ana resim olarak seç
                if (moduleImages.Count > 0)
                {
                    UpdateThumbnailsForLoadedImages();
                }
                else
                {
                    pictureBox1.Image = CreatePlaceholderImage("No Image");
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Image setup error: " + ex.Message);
            }
        }

        #endregion

        #endregion

        #region Non-Event Methods

        /// <summary>
        /// Hands the header's theme switch and label, plus an 880×750 size, to
        /// MaterialSkinInitializer. It must run after InitializeComponent has created
        /// velverenHeader1.
        /// </summary>
        private void MaterialSkinInitialize()
        {
            MaterialSkinInitializer materialSkinInit = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new Size(880, 750));
            materialSkinInit.Initialize();
        }

        private void GeneralInitialize()
        {
            // The header title is the clicked button's name with line breaks turned into spaces,
            // passed through Language.Query.
            velverenHeader1.FormHeaderName = Busbar_2019_2020_2021.Commands.Language.Query(Busbar_2019_2020_2021.Commands.App.UI.InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "));
        }

        #endregion

        #region Boilerplate

        /// <summary>
        /// Dispose frees this container only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MaterialSkin.Controls.MaterialCard materialCard1;
        private Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader velverenHeader1;

        /// <summary>
        /// Standard form disposal: the container is released on explicit disposal, then the base
        /// form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates only the header, docked to the top, and materialCard1, docked to fill.
        /// Everything inside the card is built later by CreateCustomControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.velverenHeader1 = new Busbar_2019_2020_2021.UserForms.Components.VELVERENHeader();
            this.materialCard1 = new MaterialSkin.Controls.MaterialCard();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Element Edit Form";
            this.velverenHeader1.Location = new System.Drawing.Point(3, 24);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new System.Drawing.Size(694, 100);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://www.vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new System.Drawing.Point(3, 124);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard1.Size = new System.Drawing.Size(694, 473);
            this.materialCard1.TabIndex = 1;
            // 
            // ElementEditForm_ForPanelCons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 600);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialSkin.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Name = "ElementEditForm_ForPanelCons";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ElementEditForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
