/*
 * Lets the user review and edit the transformer connection dimensions of a selected product, then
 * hands them to a Revit external event. The constructor builds a two-panel layout from the
 * parameter table: parameter rows on the left, and on the right a main image with thumbnails. It
 * then starts an async load. That load queries ApiClient for the product's characteristics, which
 * overwrite the table's defaults and limits, downloads numbered module images, and rebuilds the
 * layout. Only parameters that belong to the product type and have a non-zero value get a row. OK
 * copies each row's text (or "0") into TrafoConnectionsParameters, raises the event and closes.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.SapDataManagerAPI;
using Busbar_2025.SapDataManagerAPI.Service;
using Busbar_2025.UserForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using TextBox = System.Windows.Forms.TextBox;

namespace Busbar_2025.UserForms
{
    public partial class ElementEditForm_ForTrafoCons : MaterialForm
    {
        /// <summary>
        /// The ExternalEvent passed to the constructor. The OK handler raises it only after
        /// TrafoConnectionsParameters has been filled.
        /// </summary>
        private ExternalEvent x;
        private UIApplication u;
        /// <summary>
        /// JSON of the chosen product. The form reads the keys "product_name", "moduleCode" and
        /// "modul_Images". GetOrderedVisibleParameters tolerates a null token, but the OK handler,
        /// the load and the image code index it directly, so it must be non-null there.
        /// </summary>
        public JToken selectedProduct;
        /// <summary>
        /// Static, so every instance shares it. Each construction overwrites it, and the most
        /// recently opened form's data wins.
        /// </summary>
        public static ExternalCommandData _externalCommandData;
        /// <summary>
        /// One HttpClient per form. It is shared by ApiClient for the product search and by
        /// LoadModuleImages for the raw image downloads.
        /// </summary>
        private HttpClient httpClient = new HttpClient();
        private ApiClient apiClient;
        /// <summary>
        /// Downloaded images in file-number order. A thumbnail's Tag is an index into this list,
        /// and index 0 becomes the main image after loading.
        /// </summary>
        private List<Image> moduleImages = new List<Image>();
        /// <summary>
        /// Index in moduleImages of the image shown in pictureBox1. UpdateThumbnailBorders
        /// highlights the thumbnail whose Tag equals it.
        /// </summary>
        private int currentImageIndex = 0;

        private Panel leftPanel;
        private Panel rightPanel;
        /// <summary>
        /// Keyed by the parameterInfos keys and filled only for rows that were actually built. For
        /// that reason the OK handler checks ContainsKey and falls back to "0".
        /// </summary>
        private Dictionary<string, TextBox> parameterTextBoxes = new Dictionary<string, TextBox>();
        private Dictionary<string, Label> parameterLabels = new Dictionary<string, Label>();
        /// <summary>
        /// Min and max labels per row, kept so SetTextBoxData can refresh them when the service
        /// returns new limits.
        /// </summary>
        private Dictionary<string, Label> minValueLabels = new Dictionary<string, Label>();
        private Dictionary<string, Label> maxValueLabels = new Dictionary<string, Label>();

        private PictureBox pictureBox1;
        /// <summary>
        /// The first three thumbnail boxes. Both thumbnail builders reassign them, and
        /// UpdateThumbnailsForLoadedImages sets them to null when fewer images exist.
        /// </summary>
        private PictureBox imageOne;
        private PictureBox imageTwo;
        private PictureBox imageThree;
        private MaterialButton materialButton1;

        // Transformer parameter definitions
        private Dictionary<string, ParameterInfo> parameterInfos = new Dictionary<string, ParameterInfo>();

        // Family name field
        public static string familyName;

        /// <summary>
        /// One row's definition. SapName is compared with a characteristic's ATNAM by
        /// GetParameterKey. The integer MinValue/MaxValue/DefaultValue feed the min/max labels, the
        /// text box's initial text and the Leave clamp.
        /// </summary>
        public class ParameterInfo
        {
            public string DisplayName { get; set; }
            public string SapName { get; set; }
            public int MinValue { get; set; }
            public int MaxValue { get; set; }
            public int DefaultValue { get; set; }
            public bool IsVisible { get; set; }
        }

        /// <summary>
        /// The call order matters. InitializeComponent must create materialCard1 before
        /// CreateCustomControls clears and fills it. InitializeParameterInfos must fill the table
        /// before the layout reads it. LoadProductDataAsync starts last and is not awaited.
        /// </summary>
        public ElementEditForm_ForTrafoCons(
            ExternalCommandData data,
            ExternalEvent e,
            UIApplication a,
            JToken productData)
        {
            x = e;
            u = a;
            _externalCommandData = data;
            selectedProduct = productData;
            TrafoConnectionsParameters.ResetParameters();
            // ApiClient reuses this form's HttpClient, so the field initializer above must already
            // have run.
            apiClient = new ApiClient(httpClient);

            InitializeComponent();
            InitializeParameterInfos();
            CreateCustomControls();
            GeneralInitialize();
            MaterialSkinInitialize();
            // An async void call: the constructor returns at its first await. The form therefore
            // appears with the "Loading..." placeholder and no parameter rows, and is rebuilt when
            // the data arrives.
            LoadProductDataAsync();
        }

        private void InitializeParameterInfos()
        {
            // All 13 entries start with min 0, max 1500 and default 0. Because rows are only built
            // for non-zero defaults, a parameter stays hidden until the product service supplies a
            // non-zero integer for its SapName.
            parameterInfos = new Dictionary<string, ParameterInfo>
    {
        { "StartCustom", new ParameterInfo { DisplayName = "Start Custom", SapName = "BASLANGIC", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = true } },
        { "FinishCustom", new ParameterInfo { DisplayName = "Finish Custom", SapName = "BITIS", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = true } },
        { "L1N", new ParameterInfo { DisplayName = "L1-N Custom", SapName = "L1_N", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "L2L1", new ParameterInfo { DisplayName = "L2-L1 Custom", SapName = "L2_L1", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "L3L2", new ParameterInfo { DisplayName = "L3-L2 Custom", SapName = "L3_L2", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "PEL3", new ParameterInfo { DisplayName = "PE-L3 Custom", SapName = "PE_L3", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "LegLength", new ParameterInfo { DisplayName = "Leg Length", SapName = "BACAK_BOYU", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = true } },
        { "AxisLength", new ParameterInfo { DisplayName = "Axis Length", SapName = "EKSEN_OLCUSU", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "ThroatLength", new ParameterInfo { DisplayName = "Throat Length", SapName = "BOGAZ_BOYU", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "AB", new ParameterInfo { DisplayName = "A-B Custom", SapName = "A_B", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "BC", new ParameterInfo { DisplayName = "B-C Custom", SapName = "B_C", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "CD", new ParameterInfo { DisplayName = "C-D Custom", SapName = "C_D", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } },
        { "DE", new ParameterInfo { DisplayName = "D-E Custom", SapName = "D_E", MinValue = 0, MaxValue = 1500, DefaultValue = 0, IsVisible = false } }
    };
        }

        /// <summary>
        /// Builds the first layout. The height is 120 + 50 per parameter of the product type,
        /// counting zero-valued ones, with a floor of 400. For example, a TR61 name gives 9 keys:
        /// 120 + 450 = 570, so the panels are 570 tall and the form 690. An unrecognized name gives
        /// 3 keys: 270, raised to 400, so the form is 520.
        /// </summary>
        private void CreateCustomControls()
        {
            // Materialcard1'in default içeriğini temizle
            this.materialCard1.Controls.Clear();
            this.materialCard1.Padding = new Padding(15);

            // GÖRÜNEN parametre sayısını hesapla (StartCustom, FinishCustom ve ürüne göre görünür olanlar)
            var visibleParams = GetOrderedVisibleParameters();
            int visibleParamCount = visibleParams.Count;

            // Panel heights - mevcut sisteme uygun olarak
            int leftPanelHeight = 120 + (visibleParamCount * 50);
            int dynamicFormHeight = Math.Max(400, leftPanelHeight);

            // Sol panel (parametreler) oluştur
            leftPanel = new Panel();
            leftPanel.Location = new System.Drawing.Point(10, 10);
            leftPanel.Size = new System.Drawing.Size(420, dynamicFormHeight);
            leftPanel.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            leftPanel.BorderStyle = BorderStyle.FixedSingle;

            // Sağ panel (resim) oluştur
            rightPanel = new Panel();
            rightPanel.Location = new System.Drawing.Point(440, 10);
            rightPanel.Size = new System.Drawing.Size(400, dynamicFormHeight);
            rightPanel.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            rightPanel.BorderStyle = BorderStyle.FixedSingle;

            // Content içeriklerini ekle
            CreateParametersSection();
            // Both sections must run after the panel sizes are set: CreateImageSection sizes the
            // main picture box from rightPanel.Width and Height.
            CreateImageSection();

            // Insert button oluştur
            CreateInsertButton(dynamicFormHeight);

            // Panelleri materialCard1'e ekle
            this.materialCard1.Controls.Add(leftPanel);
            this.materialCard1.Controls.Add(rightPanel);

            // Form boyutunu dinamik olarak ayarla - mevcut sisteme uygun
            int dynamicFormHeightWithButton = dynamicFormHeight + 120;
            // Adds 120 to the panel height for the header and button strip.
            // RecreateControlsWithDynamicSize uses 220 instead.
            this.Size = new System.Drawing.Size(880, dynamicFormHeightWithButton);
        }

        /// <summary>
        /// Draws the title and a column header strip at y 35, 20 px high. The header x positions 8,
        /// 145, 200, 255 and 320 match the cell positions in CreateParameterControls, so the two
        /// must change together.
        /// </summary>
        private void CreateParametersSection()
        {
            // Parameters label
            Label labelParameters = new Label();
            labelParameters.Text = "Product Parameters";
            labelParameters.Location = new System.Drawing.Point(10, 10);
            labelParameters.Size = new System.Drawing.Size(400, 25);
            labelParameters.Font = new Font("Segoe UI", 12, FontStyle.Bold);
            labelParameters.ForeColor = System.Drawing.Color.White;
            leftPanel.Controls.Add(labelParameters);

            // TÜM SÜTUNLAR İÇİN AYNI HEADER - Container panel oluştur
            Panel headerPanel = new Panel();
            headerPanel.Location = new System.Drawing.Point(10, 35);
            headerPanel.Size = new System.Drawing.Size(400, 20);
            headerPanel.BackColor = Color.FromArgb(40, 40, 40);
            headerPanel.BorderStyle = BorderStyle.FixedSingle;

            // Parameter header
            Label headerParam = new Label();
            headerParam.Text = "Parameter";
            headerParam.Location = new System.Drawing.Point(8, 2);
            headerParam.Size = new System.Drawing.Size(130, 16);
            headerParam.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerParam.ForeColor = System.Drawing.Color.LightBlue;
            headerPanel.Controls.Add(headerParam);

            // Min header
            Label headerMin = new Label();
            headerMin.Text = "Min";
            headerMin.Location = new System.Drawing.Point(145, 2);
            headerMin.Size = new System.Drawing.Size(50, 16);
            headerMin.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerMin.ForeColor = System.Drawing.Color.LightBlue;
            headerMin.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(headerMin);

            // Max header
            Label headerMax = new Label();
            headerMax.Text = "Max";
            headerMax.Location = new System.Drawing.Point(200, 2);
            headerMax.Size = new System.Drawing.Size(50, 16);
            headerMax.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerMax.ForeColor = System.Drawing.Color.LightBlue;
            headerMax.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(headerMax);

            // Value header
            Label headerValue = new Label();
            headerValue.Text = "Value";
            headerValue.Location = new System.Drawing.Point(255, 2);
            headerValue.Size = new System.Drawing.Size(60, 16);
            headerValue.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerValue.ForeColor = System.Drawing.Color.LightBlue;
            headerValue.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(headerValue);

            // Unit header
            Label headerUnit = new Label();
            headerUnit.Text = "Unit";
            headerUnit.Location = new System.Drawing.Point(320, 2);
            headerUnit.Size = new System.Drawing.Size(25, 16);
            headerUnit.Font = new Font("Segoe UI", 8, FontStyle.Bold);
            headerUnit.ForeColor = System.Drawing.Color.LightBlue;
            headerUnit.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(headerUnit);

            leftPanel.Controls.Add(headerPanel);

            // Transformer parameter controls oluştur
            CreateParameterControls();
        }

        /// <summary>
        /// Builds one row per key from GetOrderedVisibleParametersWithNonZeroValues. Row n sits at
        /// y = 55 + 40n (35 px high plus 5 px gap), so the third row is at 135. During construction
        /// every default is 0, so this adds no rows until the post-load rebuild.
        /// </summary>
        private void CreateParameterControls()
        {
            // Başlıktan sonraki ilk parametreyi at için sabit Y pozisyonundan başlat
            int startY = 55; // Başlık panelinden sonra başlat (35 + 20 = 55)
            int parameterHeight = 35;
            int verticalSpacing = 5;

            // Mevcut Y pozisyonunu takip et
            int currentYPosition = startY;

            // Görünen ve 0dan farklı parametreleri akıllı sıraya göre al
            var visibleParameters = GetOrderedVisibleParametersWithNonZeroValues();

            foreach (var paramKey in visibleParameters)
            {
                // Skips keys produced by the ordering method that have no table entry.
                if (!parameterInfos.ContainsKey(paramKey))
                    continue;

                var info = parameterInfos[paramKey];

                // Ana satır paneli oluştur - YATAY ÇİZGİ için artırılmış spacing
                Panel rowPanel = new Panel();
                rowPanel.Location = new System.Drawing.Point(10, currentYPosition);
                rowPanel.Size = new System.Drawing.Size(400, parameterHeight);
                rowPanel.BackColor = System.Drawing.Color.FromArgb(55, 55, 55);
                rowPanel.BorderStyle = BorderStyle.FixedSingle;
                rowPanel.Margin = new Padding(0, 2, 0, 2); // YATAY ÇİZGİ için orta düzey boşluk

                // Parameter adı paneli
                Panel paramNamePanel = new Panel();
                paramNamePanel.Location = new System.Drawing.Point(0, 0);
                paramNamePanel.Size = new System.Drawing.Size(145, parameterHeight);
                paramNamePanel.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
                paramNamePanel.BorderStyle = BorderStyle.None;

                Label paramNameLabel = new Label();
                paramNameLabel.Text = info.DisplayName;
                paramNameLabel.Location = new System.Drawing.Point(8, 8);
                paramNameLabel.Size = new System.Drawing.Size(130, parameterHeight - 16);
                paramNameLabel.Font = new Font("Segoe UI", 9, FontStyle.Bold);
                paramNameLabel.ForeColor = System.Drawing.Color.White;
                paramNameLabel.TextAlign = ContentAlignment.MiddleLeft;
                paramNameLabel.AutoSize = false;
                // Stored by key so SetTextBoxData can update it and ClearExistingControls can
                // reset the dictionaries.
                parameterLabels[paramKey] = paramNameLabel;
                paramNamePanel.Controls.Add(paramNameLabel);

                // Min değeri paneli
                Panel minValuePanel = new Panel();
                minValuePanel.Location = new System.Drawing.Point(145, 5);
                minValuePanel.Size = new System.Drawing.Size(50, parameterHeight - 10);
                minValuePanel.BackColor = System.Drawing.Color.FromArgb(70, 70, 70);
                minValuePanel.BorderStyle = BorderStyle.FixedSingle;

                Label minValueLabel = new Label();
                // The label shows the limit from the table at build time. After the load-time
                // rebuild, that is the service's value.
                minValueLabel.Text = $"{info.MinValue}";
                minValueLabel.Dock = DockStyle.Fill;
                minValueLabel.Font = new Font("Segoe UI", 9, FontStyle.Regular);
                minValueLabel.ForeColor = System.Drawing.Color.LightGray;
                minValueLabel.TextAlign = ContentAlignment.MiddleCenter;
                minValueLabels[paramKey] = minValueLabel;
                minValuePanel.Controls.Add(minValueLabel);

                // Max değeri paneli
                Panel maxValuePanel = new Panel();
                maxValuePanel.Location = new System.Drawing.Point(200, 5);
                maxValuePanel.Size = new System.Drawing.Size(50, parameterHeight - 10);
                maxValuePanel.BackColor = System.Drawing.Color.FromArgb(70, 70, 70);
                maxValuePanel.BorderStyle = BorderStyle.FixedSingle;

                Label maxValueLabel = new Label();
                maxValueLabel.Text = $"{info.MaxValue}";
                maxValueLabel.Dock = DockStyle.Fill;
                maxValueLabel.Font = new Font("Segoe UI", 9, FontStyle.Regular);
                maxValueLabel.ForeColor = System.Drawing.Color.LightGray;
                maxValueLabel.TextAlign = ContentAlignment.MiddleCenter;
                maxValueLabels[paramKey] = maxValueLabel;
                maxValuePanel.Controls.Add(maxValueLabel);

                // Değer panel (textbox'ı çerçevelemek için)
                Panel valuePanel = new Panel();
                valuePanel.Location = new System.Drawing.Point(255, 5);
                valuePanel.Size = new System.Drawing.Size(60, parameterHeight - 10);
                valuePanel.BackColor = Color.White; // Beyaz arka plan
                valuePanel.BorderStyle = BorderStyle.FixedSingle; // Çerçeve ekle

                // Value textbox - küçük ama tam ortada
                var valueTextBox = new TextBox();

                // Önce text'i ayarla, sonra boyutlandır
                valueTextBox.Text = info.DefaultValue.ToString();

                // YükseKlik büyük olsa font ayarla
                int textHeight = 20; // Sabit küçük yükseklik
                // The value panel is 35 - 10 = 25 px tall, so the box sits at (25 - 20) / 2 = 2
                // px.
                int centerY = (valuePanel.Height - textHeight) / 2;

                // Boyutları sabit ayarla
                valueTextBox.Location = new System.Drawing.Point(2, centerY);
                // The 60 px panel minus 2 px on each side gives a 56 px wide box.
                valueTextBox.Size = new System.Drawing.Size(valuePanel.Width - 4, textHeight);
                valueTextBox.Font = new Font("Segoe UI", 9, FontStyle.Regular); // Sabit font boyutu
                valueTextBox.ForeColor = System.Drawing.Color.Black; // Siyah yazı
                valueTextBox.BackColor = Color.White; // Beyaz arka plan
                valueTextBox.TextAlign = HorizontalAlignment.Center;
                valueTextBox.BorderStyle = BorderStyle.None;
                valueTextBox.Multiline = false; // Single line olduğundan emin ol

                // Bu parametrenin bilgisini closure ile yakala
                var localInfo = info;

                // Drops any typed character that is neither a digit nor a control key such as
                // Backspace. Text pasted into the box does not pass through KeyPress; the Leave
                // check re-validates it.
                valueTextBox.KeyPress += (sender, e) =>
                {
                    // Sadece rakam ve kontrol tuşlarına izin ver
                    if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                };

                // Runs when focus leaves the box. With min 0 and max 900, "2000" becomes "900".
                // Text that int.TryParse rejects, such as empty, non-numeric or beyond Int32
                // range, is replaced by DefaultValue.
                valueTextBox.Leave += (sender, e) =>
                {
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

                parameterTextBoxes[paramKey] = valueTextBox;
                valuePanel.Controls.Add(valueTextBox);

                // Unit paneli
                Label unitLabel = new Label();
                // Every row shows the fixed unit "mm"; the table has no per-parameter unit.
                unitLabel.Text = "mm";
                unitLabel.Location = new System.Drawing.Point(320, 8);
                unitLabel.Size = new System.Drawing.Size(25, parameterHeight - 16);
                unitLabel.Font = new Font("Segoe UI", 8, FontStyle.Regular);
                unitLabel.ForeColor = System.Drawing.Color.LightGray;
                unitLabel.TextAlign = ContentAlignment.MiddleLeft;

                // Tüm alt panelleri ana satır paneline ekle
                rowPanel.Controls.Add(paramNamePanel);
                rowPanel.Controls.Add(minValuePanel);
                rowPanel.Controls.Add(maxValuePanel);
                rowPanel.Controls.Add(valuePanel); // Artık panel içinde
                rowPanel.Controls.Add(unitLabel);

                // Ana panele satır panelini ekle
                leftPanel.Controls.Add(rowPanel);

                // Hover effect için panel üzerine mouse events ekle
                AddHoverEffect(rowPanel);

                // Bir sonraki satır için Y pozisyonunu güncelle
                currentYPosition += parameterHeight + verticalSpacing;
            }
        }

        /// <summary>
        /// Captures the row's current BackColor as the colour to restore, so the row's colour must
        /// be set before this is called. Direct children also raise the highlight: moving the
        /// pointer from the row onto a cell fires the row's MouseLeave and then the child's
        /// MouseEnter, and the row stays at 65,65,65.
        /// </summary>
        private void AddHoverEffect(Panel panel)
        {
            Color originalColor = panel.BackColor;
            Color hoverColor = System.Drawing.Color.FromArgb(65, 65, 65);

            panel.MouseEnter += (s, e) =>
            {
                panel.BackColor = hoverColor;
            };

            panel.MouseLeave += (s, e) =>
            {
                panel.BackColor = originalColor;
            };

            // Alt kontrollere de hover effect ekle
            foreach (Control control in panel.Controls)
            {
                control.MouseEnter += (s, e) =>
                {
                    panel.BackColor = hoverColor;
                };
                control.MouseLeave += (s, e) =>
                {
                    panel.BackColor = originalColor;
                };
            }
        }

        // Görünen parametreleri akıllı sıraya göre al
        private List<string> GetOrderedVisibleParameters()
        {
            var orderedParameters = new List<string>();

            // Her zaman görünür olanlar ilk sırada
            orderedParameters.Add("StartCustom");
            orderedParameters.Add("FinishCustom");

            // A missing product or name becomes "", which matches no type and yields only the
            // three common keys.
            string productName = selectedProduct?["product_name"]?.ToString() ?? "";

            // Ürün tipine göre parametreler ekle
            if (productName.Contains("TR71"))
            {
                // TRAFO 71 için özel parametreler
                orderedParameters.Add("AB");
                orderedParameters.Add("BC");
                orderedParameters.Add("CD");
                orderedParameters.Add("DE");
            }
            else if (productName.Contains("TR31") || productName.Contains("TR41") || productName.Contains("TR61"))
            {
                // Standart trafo parametreleri
                orderedParameters.Add("L1N");
                orderedParameters.Add("L2L1");
                orderedParameters.Add("L3L2");
                orderedParameters.Add("PEL3");

                // TRAFO 61'e özel ekstra parametreler
                if (productName.Contains("TR61"))
                {
                    orderedParameters.Add("AxisLength");
                    orderedParameters.Add("ThroatLength");
                }
            }

            // Hepsinin sonunda LegLength olacak
            orderedParameters.Add("LegLength");

            return orderedParameters;
        }

        // Görünen ve 0dan farklı parametreleri akıllı sıraya göre al
        private List<string> GetOrderedVisibleParametersWithNonZeroValues()
        {
            var allVisibleParams = GetOrderedVisibleParameters();
            var nonZeroParams = new List<string>();

            foreach (var paramKey in allVisibleParams)
            {
                if (parameterInfos.ContainsKey(paramKey))
                {
                    var info = parameterInfos[paramKey];
                    // 0 olmayan parametreler
                    if (info.DefaultValue != 0)
                    {
                        nonZeroParams.Add(paramKey);
                    }
                }
            }

            return nonZeroParams;
        }

        /// <summary>
        /// Sizes the main picture box as a square from the right panel. For a 400×400 panel: width
        /// 380, available 300, min(380, 300 - 60) = 240, which stays under the 280 cap, and startX
        /// = (400 - 240) / 2 = 80. For a 570-tall panel, min(380, 410) = 380 is capped to 280, and
        /// startX = 60.
        /// </summary>
        private void CreateImageSection()
        {
            // "Product Image" label
            Label labelImage = new Label();
            labelImage.Text = "Product Image";
            labelImage.Location = new System.Drawing.Point(10, 10);
            labelImage.Size = new System.Drawing.Size(400, 25);
            labelImage.Font = new Font("Segoe UI", 12, FontStyle.Bold);
            labelImage.ForeColor = System.Drawing.Color.White;
            rightPanel.Controls.Add(labelImage);

            // Ana picturebox için daha büyük alan
            int pictureBoxWidth = rightPanel.Width - 20;
            int thumbnailHeight = 60;
            int availableHeight = rightPanel.Height - 100;
            int pictureBoxSize = Math.Min(pictureBoxWidth, availableHeight - thumbnailHeight);
            pictureBoxSize = Math.Min(pictureBoxSize, 280);

            int startX = (rightPanel.Width - pictureBoxSize) / 2;

            // Ana picturebox
            pictureBox1 = new PictureBox();
            pictureBox1.Location = new Point(startX, 40);
            pictureBox1.Size = new Size(pictureBoxSize, pictureBoxSize);
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.BackColor = Color.White;
            pictureBox1.Cursor = Cursors.Hand;
            // Clicking the main image opens ShowImagePopup with whatever image is currently
            // displayed.
            pictureBox1.Click += MainPictureBox_Click;
            rightPanel.Controls.Add(pictureBox1);

            // Choose label
            Label chooseLabel = new Label();
            chooseLabel.Text = "Choose";
            // UpdateThumbnailsForLoadedImages finds this label by its exact Text "Choose" to place
            // the thumbnails. Renaming the text breaks that lookup and falls back to position (10,
            // 0).
            chooseLabel.Location = new Point(startX, pictureBox1.Bottom + 8);
            chooseLabel.Size = new Size(60, 15);
            chooseLabel.Font = new Font("Segoe UI", 9, FontStyle.Bold);
            chooseLabel.ForeColor = Color.White;
            rightPanel.Controls.Add(chooseLabel);

            // Thumbnail'ları dinamik olarak oluştur
            CreateDynamicThumbnails(chooseLabel.Bottom + 5, startX);

            // İlk başta placeholder olarak boş göster
            pictureBox1.Image = CreatePlaceholderImage("Loading...");
        }

        /// <summary>
        /// Places three placeholder thumbnails numbered "1" to "3", 65 px apart, with Tags 0 to 2.
        /// Before loading, moduleImages is empty, so ThumbnailImage_Click ignores clicks on them.
        /// </summary>
        private void CreateDynamicThumbnails(int startY, int startX = 10)
        {
            // Eski thumbnail'ları temizle
            if (imageOne != null) rightPanel.Controls.Remove(imageOne);
            if (imageTwo != null) rightPanel.Controls.Remove(imageTwo);
            if (imageThree != null) rightPanel.Controls.Remove(imageThree);

            // Sabit olarak 3 placeholder thumbnail göster
            int thumbnailCount = 3;
            List<PictureBox> newThumbnails = new List<PictureBox>();

            // With startX 80, the thumbnails sit at x 80, 145 and 210.
            for (int i = 0; i < thumbnailCount; i++)
            {
                var thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), startY);
                thumbnail.Image = CreatePlaceholderImage((i + 1).ToString());
                newThumbnails.Add(thumbnail);
                rightPanel.Controls.Add(thumbnail);
            }

            // Referansları güncelle
            if (newThumbnails.Count > 0) imageOne = newThumbnails[0];
            if (newThumbnails.Count > 1) imageTwo = newThumbnails[1];
            if (newThumbnails.Count > 2) imageThree = newThumbnails[2];
        }

        /// <summary>
        /// The int Tag does two jobs. It is the image index read by ThumbnailImage_Click and
        /// UpdateThumbnailBorders. It is also the marker by which those methods treat a PictureBox
        /// with a non-null Tag, other than pictureBox1, as a thumbnail.
        /// </summary>
        private PictureBox CreateThumbnailPictureBox(int index, int x, int y)
        {
            var pictureBox = new PictureBox
            {
                Location = new Point(x, y),
                Size = new Size(65, 50),
                BorderStyle = BorderStyle.FixedSingle,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.White,
                Tag = index
            };
            pictureBox.Click += ThumbnailImage_Click;
            pictureBox.Cursor = Cursors.Hand;
            return pictureBox;
        }

        /// <summary>
        /// Replaces the thumbnails with one per entry in moduleImages, 65 px apart starting under
        /// the "Choose" label. It then shows image 0 in the main box and highlights its thumbnail.
        /// The method re-invokes itself on the UI thread when called from another thread, and
        /// reports errors in a message box instead of throwing.
        /// </summary>
        private void UpdateThumbnailsForLoadedImages()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => UpdateThumbnailsForLoadedImages()));
                    return;
                }

                // Mevcut thumbnail'ları temizle
                var controlsToRemove = new List<Control>();
                foreach (Control control in rightPanel.Controls)
                {
                    if (control is PictureBox pb && pb.Tag != null && pb != pictureBox1)
                    {
                        controlsToRemove.Add(control);
                    }
                }

                foreach (var control in controlsToRemove)
                {
                    rightPanel.Controls.Remove(control);
                }

                // Yeni thumbnail'ları dinamik olarak oluştur
                var newThumbnails = new List<PictureBox>();
                // Fallback position, used only if no label with the text "Choose" is found.
                int startY = 0;
                int startX = 10;

                // "Choose" label'ının konumunu bul
                foreach (Control control in rightPanel.Controls)
                {
                    if (control is Label label && label.Text == "Choose")
                    {
                        startY = label.Bottom + 5;
                        startX = label.Location.X;
                        break;
                    }
                }

                // Her yüklenen resim için thumbnail oluştur
                for (int i = 0; i < moduleImages.Count; i++)
                {
                    // For 4 images starting at x 60, the thumbnails land at 60, 125, 190 and 255,
                    // with Tags 0 to 3.
                    var thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), startY);

                    if (i < moduleImages.Count)
                    {
                        thumbnail.Image = moduleImages[i];
                    }

                    newThumbnails.Add(thumbnail);
                    rightPanel.Controls.Add(thumbnail);
                }

                // Referansları güncelle
                imageOne = newThumbnails.Count > 0 ? newThumbnails[0] : null;
                imageTwo = newThumbnails.Count > 1 ? newThumbnails[1] : null;
                imageThree = newThumbnails.Count > 2 ? newThumbnails[2] : null;

                // Ana resmi ayarla
                if (moduleImages.Count > 0)
                {
                    // The main box and thumbnail 0 display the same Image instance.
                    pictureBox1.Image = moduleImages[0];
                    currentImageIndex = 0;
                    UpdateThumbnailBorders();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Thumbnail güncelleme hatası: " + ex.Message);
            }
        }

        /// <summary>
        /// Creates the OK button at x 760 and y panelHeight + 60 inside the card. It must be
        /// recreated on every rebuild because both builders start with
        /// materialCard1.Controls.Clear().
        /// </summary>
        private void CreateInsertButton(int panelHeight)
        {
            materialButton1 = new MaterialButton();
            materialButton1.AutoSize = false;
            materialButton1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            materialButton1.Depth = 0;
            materialButton1.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            materialButton1.HighEmphasis = true;
            materialButton1.Icon = null;
            materialButton1.Location = new System.Drawing.Point(760, panelHeight + 60); // Sağa hizala, daha fazla boşluk
            materialButton1.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            materialButton1.MouseState = Busbar_2025.MaterialSkinFiles.MouseState.HOVER;
            materialButton1.Name = "materialButton1";
            materialButton1.NoAccentTextColor = System.Drawing.Color.Empty;
            materialButton1.Size = new System.Drawing.Size(80, 36);
            materialButton1.TabIndex = 18;
            materialButton1.Text = "OK";
            materialButton1.Type = MaterialButton.MaterialButtonType.Contained;
            materialButton1.UseAccentColor = true;
            materialButton1.UseVisualStyleBackColor = true;
            materialButton1.Click += materialButton1_Click;
            this.materialCard1.Controls.Add(materialButton1);
        }

        /// <summary>
        /// An empty product name returns early, so the layout from construction stays, with no
        /// rows. Any other name triggers a full rebuild with the current table values.
        /// </summary>
        private void UpdateParameterVisibility(string productName)
        {
            if (string.IsNullOrEmpty(productName))
                return;

            // Önceki parametreleri temizle
            ClearExistingControls();

            // Yeni parametreleri oluştur
            RecreateControlsWithDynamicSize();
        }

        /// <summary>
        /// Same construction as CreateCustomControls, but the height counts only non-zero
        /// parameters and the form adds 220. For 2 rows: 120 + 100 = 220, raised to 400, form 620.
        /// For 9 rows: 570, form 790.
        /// </summary>
        private void RecreateControlsWithDynamicSize()
        {
            // Materialcard1'in default içeriğini temizle
            this.materialCard1.Controls.Clear();

            // GÖRÜNEN parametreleri hesapla
            int visibleParamCount = GetOrderedVisibleParametersWithNonZeroValues().Count;

            // Panel heights - sadece görünen parametreler için - GÖRSEL YÜKSEKLİK
            int leftPanelHeight = 120 + (visibleParamCount * 50); // Başlık + görünür parametreler × 50px (artırıldı)
            int dynamicFormHeight = Math.Max(400, leftPanelHeight); // Minimum 400px

            // Sol panel (parametreler) oluştur
            leftPanel = new Panel();
            leftPanel.Location = new System.Drawing.Point(10, 10);
            leftPanel.Size = new System.Drawing.Size(420, dynamicFormHeight);
            leftPanel.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            leftPanel.BorderStyle = BorderStyle.FixedSingle;

            // Sağ panel (resim) oluştur
            rightPanel = new Panel();
            rightPanel.Location = new System.Drawing.Point(440, 10);
            rightPanel.Size = new System.Drawing.Size(400, dynamicFormHeight);
            rightPanel.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            rightPanel.BorderStyle = BorderStyle.FixedSingle;

            // Content içeriklerini ekle
            CreateParametersSection();
            // This recreates pictureBox1 with the "Loading..." placeholder and three numbered
            // thumbnails.
            CreateImageSection();

            // Insert button oluştur
            CreateInsertButton(dynamicFormHeight);

            // Panelleri materialCard1'e ekle
            this.materialCard1.Controls.Add(leftPanel);
            this.materialCard1.Controls.Add(rightPanel);

            // Form boyutunu dinamik olarak ayarla - mevcut sisteme uygun
            int dynamicFormHeightWithButton = dynamicFormHeight + 220; // Panel + buton + padding
            this.Size = new System.Drawing.Size(880, dynamicFormHeightWithButton);

            // Resimleri yeniden yükle
            if (moduleImages.Count > 0)
            {
                SetupImageControls();
            }
        }

        /// <summary>
        /// Empties the four control dictionaries so the next CreateParameterControls fills them
        /// with only the rows it builds. Otherwise the OK handler could read text boxes from the
        /// previous layout.
        /// </summary>
        private void ClearExistingControls()
        {
            // Parameter controls temizle
            foreach (var label in parameterLabels.Values)
            {
                if (leftPanel.Controls.Contains(label))
                    leftPanel.Controls.Remove(label);
            }

            foreach (var label in minValueLabels.Values)
            {
                if (leftPanel.Controls.Contains(label))
                    leftPanel.Controls.Remove(label);
            }

            foreach (var label in maxValueLabels.Values)
            {
                if (leftPanel.Controls.Contains(label))
                    leftPanel.Controls.Remove(label);
            }

            foreach (var textBox in parameterTextBoxes.Values)
            {
                if (leftPanel.Controls.Contains(textBox))
                    leftPanel.Controls.Remove(textBox);
            }

            parameterLabels.Clear();
            minValueLabels.Clear();
            maxValueLabels.Clear();
            parameterTextBoxes.Clear();
        }

        /// <summary>
        /// Does nothing if the main box has no image.
        /// </summary>
        private void MainPictureBox_Click(object sender, EventArgs e)
        {
            if (pictureBox1.Image != null)
            {
                ShowImagePopup(pictureBox1.Image);
            }
        }

        /// <summary>
        /// Opens a modal 800×600 viewer for the given image, on the UI thread. It closes on Escape,
        /// a click on the image, or the "×" button. KeyPreview lets the form see Escape even when a
        /// child control has focus.
        /// </summary>
        private void ShowImagePopup(Image image)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => ShowImagePopup(image)));
                return;
            }

            Form popupForm = new Form();
            popupForm.Text = "Product Image";
            popupForm.Size = new Size(800, 600);
            popupForm.StartPosition = FormStartPosition.CenterScreen;
            popupForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            popupForm.MaximizeBox = false;
            popupForm.MinimizeBox = false;
            popupForm.BackColor = Color.White;

            PictureBox popupPictureBox = new PictureBox();
            popupPictureBox.Dock = DockStyle.Fill;
            popupPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            popupPictureBox.Image = image;
            popupPictureBox.BackColor = Color.White;

            // ESC tuşu ile kapatma
            popupForm.KeyPreview = true;
            popupForm.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    popupForm.Close();
                }
            };

            // Resmin üzerine tıklayınca da kapansın
            popupPictureBox.Click += (s, e) => popupForm.Close();
            popupPictureBox.Cursor = Cursors.Hand;

            // Popup içine X butonu ekle (isteğe bağlı)
            var closeButton = new Button();
            closeButton.Text = "×";
            closeButton.Size = new Size(30, 30);
            // Placed 50 px from the right edge and anchored top-right so it follows that edge.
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
        /// Reads the thumbnail's Tag as its index. Indexes beyond moduleImages, such as the
        /// placeholders "2" and "3" when only one image loaded, are ignored.
        /// </summary>
        private void ThumbnailImage_Click(object sender, EventArgs e)
        {
            var picBox = sender as PictureBox;
            if (picBox != null && picBox.Tag != null)
            {
                int index = (int)picBox.Tag;
                if (index >= 0 && index < moduleImages.Count)
                {
                    pictureBox1.Image = moduleImages[index];
                    currentImageIndex = index;
                    UpdateThumbnailBorders();
                }
            }
        }

        /// <summary>
        /// Sends the text of each shown row to TrafoConnectionsParameters. TR71 names pass 7 values
        /// in the order Start, AB, BC, CD, DE, Finish, Leg. All other names pass 9 values,
        /// including AxisLength and ThroatLength. A parameter without a row (value 0, or not part
        /// of the type) is sent as "0". Texts are passed as strings without further parsing here.
        /// </summary>
        private void materialButton1_Click(object sender, EventArgs e)
        {
            string productName = selectedProduct["product_name"]?.ToString() ?? string.Empty;

            if (productName.Contains("TR71"))
            {
                // TRAFO 71 özel parametreleri
                TrafoConnectionsParameters.SetTR71TrafoParameters(
                    parameterTextBoxes.ContainsKey("StartCustom") ? parameterTextBoxes["StartCustom"].Text : "0",
                    parameterTextBoxes.ContainsKey("AB") ? parameterTextBoxes["AB"].Text : "0",
                    parameterTextBoxes.ContainsKey("BC") ? parameterTextBoxes["BC"].Text : "0",
                    parameterTextBoxes.ContainsKey("CD") ? parameterTextBoxes["CD"].Text : "0",
                    parameterTextBoxes.ContainsKey("DE") ? parameterTextBoxes["DE"].Text : "0",
                    parameterTextBoxes.ContainsKey("FinishCustom") ? parameterTextBoxes["FinishCustom"].Text : "0",
                    parameterTextBoxes.ContainsKey("LegLength") ? parameterTextBoxes["LegLength"].Text : "0"
                );
            }
            else
            {
                // Standart TRAFO parametreleri
                TrafoConnectionsParameters.SetStandardTrafoParameters(
                    parameterTextBoxes.ContainsKey("StartCustom") ? parameterTextBoxes["StartCustom"].Text : "0",
                    parameterTextBoxes.ContainsKey("L1N") ? parameterTextBoxes["L1N"].Text : "0",
                    parameterTextBoxes.ContainsKey("L2L1") ? parameterTextBoxes["L2L1"].Text : "0",
                    parameterTextBoxes.ContainsKey("L3L2") ? parameterTextBoxes["L3L2"].Text : "0",
                    parameterTextBoxes.ContainsKey("PEL3") ? parameterTextBoxes["PEL3"].Text : "0",
                    parameterTextBoxes.ContainsKey("FinishCustom") ? parameterTextBoxes["FinishCustom"].Text : "0",
                    parameterTextBoxes.ContainsKey("LegLength") ? parameterTextBoxes["LegLength"].Text : "0",
                    // TRAFO 61'e özel ekstra parametreler
                    parameterTextBoxes.ContainsKey("AxisLength") ? parameterTextBoxes["AxisLength"].Text : "0",
                    parameterTextBoxes.ContainsKey("ThroatLength") ? parameterTextBoxes["ThroatLength"].Text : "0"
                );
            }

            // Stored after the parameter setters, so all values are in place before the event is
            // raised.
            TrafoConnectionsParameters.ProductName = productName;

            // ExternalEvent.Raise only queues the event's handler, which Revit runs later in a
            // valid API context. The values must therefore already be stored, as they are above.
            // The form closes right after queuing.
            x.Raise();
            this.Close();
        }

        /// <summary>
        /// Runs the load in a fixed order: show the loading form, query product data, download
        /// images, then on the UI thread apply the values, rebuild and show the images. Any
        /// exception in those steps is caught and shown. The finally block always closes or
        /// disposes the loading form.
        /// </summary>
        private async void LoadProductDataAsync()
        {
            LoadingForm loadingForm = new LoadingForm();

            // The loading form is shown through a background task that marshals back with Invoke.
            // That task is not awaited, so the steps below continue without waiting for it.
            Task.Run(() =>
            {
                this.Invoke(new Action(() =>
                {
                    loadingForm.Show(this);
                    loadingForm.BringToFront();
                }));
            });

            try
            {
                await Task.Delay(100);

                this.Invoke(new Action(() =>
                {
                    loadingForm.UpdateStatus("SAP data is being retrieved...");
                }));

                // Returns null if the service finds nothing; SetTextBoxData handles that case.
                Product product = await GetProductSapData();

                this.Invoke(new Action(() =>
                {
                    loadingForm.UpdateStatus("Module images are being loaded...");
                }));

                // LoadModuleImages catches its own errors, so an image failure does not skip the
                // value update below.
                await LoadModuleImages();

                this.Invoke(new Action(() =>
                {
                    loadingForm.UpdateStatus("Data successfully loaded, preparing form...");
                }));

                await Task.Delay(500);

                // SetTextBoxData must run before UpdateParameterVisibility: the rebuild chooses
                // rows and initial texts from the DefaultValues it writes. SetupImageControls runs
                // last because the rebuild has replaced the right panel and its picture boxes.
                this.Invoke(new Action(() =>
                {
                    // SAP verilerini control'lere set et
                    string productName = selectedProduct["product_name"]?.ToString() ?? string.Empty;
                    SetTextBoxData(product);

                    // Product name'i sakla (opsiyonel - belki başka bir yerde kullanmak isterseniz)
                    familyName = productName;

                    // Parametreleri product name'e göre güncelle
                    UpdateParameterVisibility(productName);

                    // Image control'leri setup et
                    SetupImageControls();
                }));
            }
            catch (Exception ex)
            {
                // Skips the message once the form is disposed or closing, since Invoke needs a
                // live window handle.
                if (!this.IsDisposed && !this.Disposing)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show($"Error during data loading: {ex.Message}", "Error");
                    }));
                }
            }
            finally
            {
                // On a live form, the loading form is closed and disposed on the UI thread.
                // Otherwise it is only disposed.
                if (!this.IsDisposed && !this.Disposing)
                {
                    this.Invoke(new Action(() =>
                    {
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
        /// Builds the search request from the product's module code and the shared
        /// ProductFormSelectedValues. IletkenCinsi takes the first literal when ProductMaterial is
        /// 1, otherwise the second. AkimTanimi appends " A", so 800 gives "800 A". AnmaAkimi and
        /// IletkenSayisi are padded to two digits: 5 gives "05", 12 gives "12".
        /// </summary>
        private async Task<Product> GetProductSapData()
        {
            string moduleCode = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;

            // "-" ye kadar olan kısmı al
            if (moduleCode.Contains("-"))
            {
                // Keeps only the text before the first '-': "M1-7" becomes "M1". A code without
                // '-' is used whole, and an empty code stays empty.
                moduleCode = moduleCode.Split('-')[0];
            }

            ProductSearchRequest request = new ProductSearchRequest
            {
                ModulKodu = moduleCode,
                IletkenCinsi = ProductFormSelectedValues.ProductMaterial == 1 ? "Alüminyum" : "Bakır",
                AkimTanimi = $"{ProductFormSelectedValues.ProductAmper} A",
                AnmaAkimi = ProductFormSelectedValues.ProductBusbarCode < 10 ? $"0{ProductFormSelectedValues.ProductBusbarCode}" : $"{ProductFormSelectedValues.ProductBusbarCode}",
                IletkenSayisi = ProductFormSelectedValues.ProductConfuguration < 10 ? $"0{ProductFormSelectedValues.ProductConfuguration}" : $"{ProductFormSelectedValues.ProductConfuguration}"
            };

            var sapData = await apiClient.SearchProductAsync(request);
            return sapData;
        }

        /// <summary>
        /// Fills moduleImages by trying each generated name with .png, .jpg, .jpeg, .bmp and .gif
        /// in turn. It stops at the first name where no extension succeeds. If -1 and -2 exist but
        /// -3 does not, the list holds 2 images after five failed requests for -3. An empty
        /// "modul_Images" value yields a single "No Image" placeholder.
        /// </summary>
        private async Task LoadModuleImages()
        {
            try
            {
                moduleImages.Clear();

                string basePath = selectedProduct["modul_Images"]?.ToString() ?? string.Empty;
                if (string.IsNullOrEmpty(basePath))
                {
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                    return;
                }

                // Trafo için özel dosya isimlerini oluştur
                List<string> imageFileNames = GenerateImageFileNamesForTrafo();

                // Dosyaları sırayla dene
                string[] extensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

                foreach (var fileName in imageFileNames)
                {
                    bool imageLoaded = false;

                    foreach (var ext in extensions)
                    {
                        try
                        {
                            string fullFileName = fileName + ext;
                            // Joins the base URL and file name with exactly one "/" whether or not
                            // the base ends in one.
                            string imagePath = basePath.EndsWith("/") ? basePath + fullFileName : basePath + "/" + fullFileName;

                            byte[] imageData = await httpClient.GetByteArrayAsync(imagePath);
                            using (var ms = new System.IO.MemoryStream(imageData))
                            {
                                var tempImage = Image.FromStream(ms);
                                // Copied into a new Bitmap because an image from Image.FromStream
                                // needs its stream open for its whole lifetime. The copy stays
                                // valid after the MemoryStream is disposed.
                                moduleImages.Add(new Bitmap(tempImage));
                                imageLoaded = true;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // Bu extension ile dosya bulunamadı, diğerini dene
                            continue;
                        }
                    }

                    // Eğer dosya bulunamadıysa (4. resim gibi), loop'u durdur
                    if (!imageLoaded)
                    {
                        break; // 4. resim bulunamadı, döngüyü bitir
                    }
                }

                // Guarantees at least one entry, so SetupImageControls always takes the thumbnail
                // path after a normal load.
                if (moduleImages.Count == 0)
                {
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                }
            }
            catch (Exception ex)
            {
                // On an unexpected error, the list may be partial or empty. SetupImageControls
                // handles both cases.
                MessageBox.Show("Transformer image loading error: " + ex.Message);
            }
        }

        // Trafo'ya özel resim dosya isimleri oluştur
        private List<string> GenerateImageFileNamesForTrafo()
        {
            List<string> imageFiles = new List<string>();

            try
            {
                string moduleCode = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;
                int conduConfig = ProductFormSelectedValues.ProductConfuguration;

                // moduleCode boş kontrolü
                if (string.IsNullOrEmpty(moduleCode))
                {
                    return imageFiles;
                }

                // "-" ye kadar olan kısmı al
                if (moduleCode.Contains("-"))
                {
                    // Trimmed here, so a code like "M1 -7" gives "M1" without a trailing space.
                    moduleCode = moduleCode.Split('-')[0].Trim();
                }

                // Trafo için sadece moduleCode kullan
                // Sırayla 1, 2, 3, 4, ... diye dene
                for (int i = 1; i <= 10; i++) // Maksimum 10 resim dene
                {
                    string fileName = $"{moduleCode}-{conduConfig}-{i}";
                    imageFiles.Add(fileName);
                }
            }
            catch (Exception)
            {
                // Hata olsa bile devam et
            }

            return imageFiles;
        }

        /// <summary>
        /// Returns a new 200×150 white bitmap with the text in gray at (10, 10) and a light gray
        /// one-pixel border. Each call allocates a new image.
        /// </summary>
        private Image CreatePlaceholderImage(string text)
        {
            Bitmap bmp = new Bitmap(200, 150);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawString(text, SystemFonts.DefaultFont, Brushes.Gray, 10, 10);
                g.DrawRectangle(Pens.LightGray, 0, 0, bmp.Width - 1, bmp.Height - 1);
            }
            return bmp;
        }

        /// <summary>
        /// Routes a non-empty image list to the thumbnail rebuild. An empty list only gets a "No
        /// Image" main image, and its thumbnails stay unchanged.
        /// </summary>
        private void SetupImageControls()
        {
            try
            {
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
                MessageBox.Show("Transformer image setup error: " + ex.Message);
            }
        }

        /// <summary>
        /// Two passes: first every thumbnail is reset to FixedSingle, then the one whose Tag equals
        /// currentImageIndex is set to Fixed3D. Tags are unique per rebuild, so the second pass
        /// stops at the first match.
        /// </summary>
        private void UpdateThumbnailBorders()
        {
            // Tüm thumbnail'lerin border'ını normale çevir
            foreach (Control control in rightPanel.Controls)
            {
                if (control is PictureBox pb && pb.Tag != null && pb != pictureBox1)
                {
                    pb.BorderStyle = BorderStyle.FixedSingle;
                }
            }

            // Seçili thumbnail'in border'ını kalınlaştır
            foreach (Control control in rightPanel.Controls)
            {
                if (control is PictureBox pb && pb.Tag != null && pb != pictureBox1)
                {
                    int index = (int)pb.Tag;
                    if (index == currentImageIndex)
                    {
                        pb.BorderStyle = BorderStyle.Fixed3D;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each characteristic into the table entry whose SapName equals its ATNAM. A null
        /// product shows a message and leaves every default at 0, so the rebuild shows no rows.
        /// Characteristics with an unknown ATNAM are skipped.
        /// </summary>
        private void SetTextBoxData(Product product)
        {
            if (product == null)
            {
                MessageBox.Show("null product");
                return;
            }

            // SAP'dan gelen parametreleri güncelle
            foreach (var characteristic in product.Characteristics)
            {
                string paramKey = GetParameterKey(characteristic.ATNAM);
                if (!string.IsNullOrEmpty(paramKey) && parameterInfos.ContainsKey(paramKey))
                {
                    var info = parameterInfos[paramKey];

                    // Değeri parse et
                    string valueToUse = !string.IsNullOrWhiteSpace(characteristic.ATWRT) ? characteristic.ATWRT :
                                      !string.IsNullOrWhiteSpace(characteristic.ATFLV) ? characteristic.ATFLV : "0";

                    // Text that is not a plain integer leaves the previous default in place.
                    if (int.TryParse(valueToUse, out int paramValue))
                    {
                        info.DefaultValue = paramValue;
                    }

                    // Constraint'leri güncelle
                    if (characteristic.Constraints != null && characteristic.Constraints.Any())
                    {
                        var constraint = characteristic.Constraints.First();

                        // Min değer parse et
                        if (!string.IsNullOrWhiteSpace(constraint.MIN_D) && int.TryParse(constraint.MIN_D, out int minValue))
                        {
                            info.MinValue = minValue;
                        }
                        else
                        {
                            // Min boş ise 0, eğer 0 ise 0 yap
                            info.MinValue = info.DefaultValue > 0 ? 0 : info.DefaultValue;
                        }

                        // Max değer parse et
                        if (!string.IsNullOrWhiteSpace(constraint.MAX_D) && int.TryParse(constraint.MAX_D, out int maxValue))
                        {
                            info.MaxValue = maxValue;
                        }
                        else
                        {
                            // MAX boş ise 1500 yap
                            info.MaxValue = 1500;
                        }
                    }

                    // UI'deki değerleri güncelle
                    if (info.DefaultValue != 0 && parameterTextBoxes.ContainsKey(paramKey))
                    {
                        parameterTextBoxes[paramKey].Text = info.DefaultValue.ToString();

                        // Min/Max labels güncelle
                        if (minValueLabels.ContainsKey(paramKey))
                            minValueLabels[paramKey].Text = info.MinValue.ToString();

                        if (maxValueLabels.ContainsKey(paramKey))
                            maxValueLabels[paramKey].Text = info.MaxValue.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first key whose SapName matches exactly (case-sensitive),
        /// or "" when none does. The caller treats "" as "skip this characteristic".
        /// </summary>
        private string GetParameterKey(string sapName)
        {
            foreach (var kvp in parameterInfos)
            {
                if (kvp.Value.SapName == sapName)
                {
                    return kvp.Key;
                }
            }
            return string.Empty;
        }

        private void MaterialSkinInitialize()
        {
            // Passes the header's switch and label and an 880×800 size to MaterialSkinInitializer.
            // Its Initialize runs last in the constructor before the async load.
            var initializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new System.Drawing.Size(880, 800)); // Daha da geniş form
            initializer.Initialize();
        }

        private void GeneralInitialize()
        {
            // Replaces the designer's header title with Language.Query of the clicked button name.
            // Line breaks in that name are turned into spaces first.
            velverenHeader1.FormHeaderName = Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "));
        }
    }
}
