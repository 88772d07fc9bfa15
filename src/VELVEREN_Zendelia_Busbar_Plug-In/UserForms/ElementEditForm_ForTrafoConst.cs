/*
 * A Revit add-in dialog that lets the user set the dimension parameters of a transformer
 * connection element taken from a product record, then passes them on for placement. The
 * constructor first builds an empty two-panel layout. It then starts an asynchronous load that
 * queries the product search service, downloads numbered module images, copies the returned
 * characteristics into the parameterInfos table and rebuilds the panels. After the rebuild, only
 * parameters with a non-zero default get an input row. The product name in selectedProduct decides
 * which parameters are candidates and in what order. Clicking OK writes the text box values into
 * TrafoConnectionsParameters, raises the external event and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using Busbar_2019_2020_2021.Class;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.Console;
using Busbar_2019_2020_2021.Commands.App.UI;
using Busbar_2019_2020_2021.Forms;
using Busbar_2019_2020_2021.SapDataManagerAPI.Service;
using Busbar_2019_2020_2021.SapDataManagerAPI;
using Busbar_2019_2020_2021.Settings;
using Busbar_2019_2020_2021.UserForms.Components;
using Environment = System.Environment;
using TextBox = System.Windows.Forms.TextBox;
using System.Net.Http;
using System.Diagnostics;
using MaterialSkin.Controls;

namespace Busbar_2019_2020_2021.UserForms
{
    /// <summary>
    /// The form keeps its own control maps and image state, and it also writes two static fields.
    /// Because those fields are static, they keep their values after the form closes and are shared
    /// by every instance.
    /// </summary>
    public class ElementEditForm_ForTrafoCons : MaterialForm
    {
        private ExternalEvent x;
        private UIApplication u;
        /// <summary>
        /// This field is static, so each new form instance replaces the value stored by the
        /// previous one.
        /// </summary>
        public static ExternalCommandData _externalCommandData;
        /// <summary>
        /// The client wraps the same httpClient that LoadModuleImages uses for its downloads, so
        /// both features share one connection pool.
        /// </summary>
        private ApiClient apiClient;

        /// <summary>
        /// The form reads the keys product_name, moduleCode and modul_Images from this token.
        /// materialButton1_Click, GetProductSapData, LoadModuleImages and
        /// GenerateImageFileNamesForTrafo index it directly, so it must be non-null before they
        /// run. GetOrderedVisibleParameters tolerates null and treats it as an empty name.
        /// </summary>
        public JToken selectedProduct = null;
        /// <summary>
        /// This static field is set only at the end of a successful load. Methods that declare a
        /// local familyName hide this field and do not update it.
        /// </summary>
        public static string familyName;

        /// <summary>
        /// One client is used for every image request made by this form instance.
        /// </summary>
        private HttpClient httpClient = new HttpClient();
        /// <summary>
        /// LoadModuleImages fills this list in download order. The position of an image in the list
        /// is the index stored in its thumbnail's Tag, and ThumbnailImage_Click uses that index to
        /// pick the main image.
        /// </summary>
        private List<Image> moduleImages = new List<Image>();
        /// <summary>
        /// This index selects the image shown in pictureBox1. UpdateThumbnailBorders compares it
        /// against each thumbnail Tag to decide which border to thicken.
        /// </summary>
        private int currentImageIndex = 0;

        /// <summary>
        /// The constructor runs its steps in a required order. The static parameters are reset
        /// first. InitializeComponent must create materialCard1 before CreateCustomControls clears
        /// and fills it. parameterInfos must exist before the layout asks which parameters are
        /// visible. The data load starts last.
        /// </summary>
        public ElementEditForm_ForTrafoCons(ExternalCommandData data, ExternalEvent e, UIApplication a, JToken productData)
        {
            x = e;
            u = a;
            _externalCommandData = data;
            selectedProduct = productData;
            // The static parameter store is cleared before this form writes into it on OK. Without
            // this, values left by an earlier dialog would remain for any field that this product
            // does not send.
            TrafoConnectionsParameters.ResetParameters();
            apiClient = new ApiClient(httpClient);

            InitializeComponent();
            // Every entry starts with DefaultValue 0. As a result, the first layout pass creates
            // no parameter rows; rows appear only after SetTextBoxData supplies non-zero defaults
            // and the panels are rebuilt.
            InitializeParameterInfos();
            // On this first pass only the headers, the image area with placeholders and the OK
            // button are built. The parameter area stays empty until loading finishes.
            CreateCustomControls();
            GeneralInitialize();
            MaterialSkinInitialize();
            // LoadProductDataAsync is async void and is not awaited, so the constructor returns
            // while the request and the downloads are still running. A failure is reported inside
            // the method by a message box rather than thrown to the caller.
            LoadProductDataAsync();
        }

        /// <summary>
        /// This method registers thirteen parameters under the keys used by every other dictionary
        /// and by materialButton1_Click. SapName is the characteristic name that GetParameterKey
        /// matches, so it must equal the name the search service returns. Every entry starts with
        /// the range 0 to 1500 and a default of 0. Dictionary.Add throws on a duplicate key, so
        /// calling this method twice on the same instance would fail.
        /// </summary>
        private void InitializeParameterInfos()
        {
            // The start and finish values are in the candidate list for every product name.
            parameterInfos.Add("StartCustom", new ParameterInfo
            {
                DisplayName = "Start Custom",
                SapName = "BASLANGIC",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = true
            });
            // This entry is always sent to TrafoConnectionsParameters; it is sent as "0" when no
            // row was built for it.
            parameterInfos.Add("FinishCustom", new ParameterInfo
            {
                DisplayName = "Finish Custom",
                SapName = "BITIS",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = true
            });

            // The four L rows are candidates only when the product name contains TR31, TR41 or
            // TR61 and does not contain TR71.
            parameterInfos.Add("L1N", new ParameterInfo
            {
                DisplayName = "L1-N Custom",
                SapName = "L1_N",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });
            parameterInfos.Add("L2L1", new ParameterInfo
            {
                DisplayName = "L2-L1 Custom",
                SapName = "L2_L1",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });
            parameterInfos.Add("L3L2", new ParameterInfo
            {
                DisplayName = "L3-L2 Custom",
                SapName = "L3_L2",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });
            parameterInfos.Add("PEL3", new ParameterInfo
            {
                DisplayName = "PE-L3 Custom",
                SapName = "PE_L3",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });

            // GetOrderedVisibleParameters appends the leg length last for every product name.
            parameterInfos.Add("LegLength", new ParameterInfo
            {
                DisplayName = "Leg Length",
                SapName = "BACAK_BOYU",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = true
            });

            // Axis and throat lengths become candidates only for names containing TR61 that do not
            // also contain TR71.
            parameterInfos.Add("AxisLength", new ParameterInfo
            {
                DisplayName = "Axis Length",
                SapName = "EKSEN_OLCUSU",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });
            parameterInfos.Add("ThroatLength", new ParameterInfo
            {
                DisplayName = "Throat Length",
                SapName = "BOGAZ_BOYU",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });

            // TR71 parametreleri
            parameterInfos.Add("AB", new ParameterInfo
            {
                DisplayName = "A-B Custom",
                SapName = "A_B",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });

            // The A to E segment values are used only on the TR71 branch, both in
            // GetOrderedVisibleParameters and in materialButton1_Click.
            parameterInfos.Add("BC", new ParameterInfo
            {
                DisplayName = "B-C Custom",
                SapName = "B_C",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });

            parameterInfos.Add("CD", new ParameterInfo
            {
                DisplayName = "C-D Custom",
                SapName = "C_D",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });

            parameterInfos.Add("DE", new ParameterInfo
            {
                DisplayName = "D-E Custom",
                SapName = "D_E",
                MinValue = 0,
                MaxValue = 1500,
                DefaultValue = 0,
                IsVisible = false
            });
        }

        /// <summary>
        /// This builds the initial layout: parameters on the left, images on the right, and OK
        /// below them. It sizes both panels from the number of candidate parameters, not only the
        /// non-zero ones. With three candidates the height is 120 + 3 × 50 = 270, which is raised
        /// to the 400 minimum. With nine candidates it is 120 + 450 = 570.
        /// </summary>
        private void CreateCustomControls()
        {
            // materialCard1'i temizle ve özel layout oluştur
            this.materialCard1.Controls.Clear();
            // materialCard1 is cleared first, which discards the designer-created contents before
            // the custom panels replace them.
            this.materialCard1.Padding = new Padding(15);

            // Dinamik boyutlandırma - görünür parametre sayısına göre panel boyutu hesapla
            int visibleParameterCount = GetOrderedVisibleParameters().Count;
            int panelHeight =
                120 + (visibleParameterCount * 50); // header'lar + parametre yüksekliği + base transformer image space
            int minPanelHeight = 400; // minimum yükseklik
            // The minimum keeps room for the image area. CreateImageSection derives the main
            // picture size from the right panel's height, so a shorter panel would shrink the
            // picture.
            int calculatedPanelHeight = Math.Max(minPanelHeight, panelHeight);

            // Sol panel - Parametreler
            leftPanel = new Panel();
            // The left panel spans x 10 to 430 and the right panel spans x 440 to 840. Both fit
            // inside the 880-pixel form width set below.
            leftPanel.Location = new Point(10, 10);
            leftPanel.Size = new Size(420, calculatedPanelHeight);
            leftPanel.BackColor = Color.FromArgb(66, 66, 66);
            leftPanel.BorderStyle = BorderStyle.FixedSingle;

            // Sağ panel - Görseli
            rightPanel = new Panel();
            rightPanel.Location = new Point(440, 10);
            rightPanel.Size = new Size(400, calculatedPanelHeight);
            rightPanel.BackColor = Color.FromArgb(66, 66, 66);
            rightPanel.BorderStyle = BorderStyle.FixedSingle;

            // Sol panel - Parametreler başlığı
            CreateParametersSection();
            // Sağ panel - Görsel başlığı ve içerik
            CreateImageSection();
            // Buton
            CreateInsertButton(calculatedPanelHeight);

            // MaterialCard'a ekle
            this.materialCard1.Controls.Add(leftPanel);
            // The OK button was added to the card by CreateInsertButton before these panels were
            // added.
            this.materialCard1.Controls.Add(rightPanel);

            // Form boyutunu dinamik hesapla
            int formHeight = calculatedPanelHeight + 120; // MaterialCard padding + header + margins
            // The form height is the panel height plus 120. A 400-pixel panel gives a 520-pixel
            // form. The rebuild after loading uses +220 instead.
            this.Size = new Size(880, formHeight);
        }

        /// <summary>
        /// The column headers sit at x 8, 145, 200, 255 and 320. Those positions match the name,
        /// min, max, value and unit columns that CreateParameterControls places in each row, so
        /// changing one set means changing the other.
        /// </summary>
        private void CreateParametersSection()
        {
            // Ürün parametreleri başlığı
            Label parameterTitle = new Label();
            parameterTitle.Text = "Product Parameters";
            parameterTitle.Location = new Point(10, 10);
            parameterTitle.Size = new Size(400, 25);
            parameterTitle.Font = new System.Drawing.Font("Segoe UI", 12, FontStyle.Bold);
            parameterTitle.ForeColor = Color.White;
            // The title occupies y 10 to 35 and the header strip y 35 to 55. That is why the rows
            // start at y 55.
            leftPanel.Controls.Add(parameterTitle);

            // Sütun başlıkları paneli
            Panel headerPanel = new Panel();
            headerPanel.Location = new Point(10, 35);
            headerPanel.Size = new Size(400, 20);
            headerPanel.BackColor = Color.FromArgb(40, 40, 40);
            headerPanel.BorderStyle = BorderStyle.FixedSingle;

            // Parameter başlığı
            Label paramHeader = new Label();
            paramHeader.Text = "Parameter";
            paramHeader.Location = new Point(8, 2);
            paramHeader.Size = new Size(130, 16);
            paramHeader.Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Bold);
            paramHeader.ForeColor = Color.LightBlue;
            headerPanel.Controls.Add(paramHeader);

            // Min başlığı
            Label minHeader = new Label();
            minHeader.Text = "Min";
            minHeader.Location = new Point(145, 2);
            minHeader.Size = new Size(50, 16);
            minHeader.Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Bold);
            minHeader.ForeColor = Color.LightBlue;
            minHeader.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(minHeader);

            // Max başlığı
            Label maxHeader = new Label();
            maxHeader.Text = "Max";
            maxHeader.Location = new Point(200, 2);
            maxHeader.Size = new Size(50, 16);
            maxHeader.Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Bold);
            maxHeader.ForeColor = Color.LightBlue;
            maxHeader.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(maxHeader);

            // Value başlığı
            Label valueHeader = new Label();
            valueHeader.Text = "Value";
            valueHeader.Location = new Point(255, 2);
            valueHeader.Size = new Size(60, 16);
            valueHeader.Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Bold);
            valueHeader.ForeColor = Color.LightBlue;
            valueHeader.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(valueHeader);

            // Unit başlığı
            Label unitHeader = new Label();
            unitHeader.Text = "Unit";
            unitHeader.Location = new Point(320, 2);
            unitHeader.Size = new Size(25, 16);
            unitHeader.Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Bold);
            unitHeader.ForeColor = Color.LightBlue;
            unitHeader.TextAlign = ContentAlignment.MiddleCenter;
            headerPanel.Controls.Add(unitHeader);

            // The row controls are created after the header strip, so each row's y position is
            // computed below the headers.
            leftPanel.Controls.Add(headerPanel);

            // Parametre kontrollerini oluştur
            CreateParameterControls();
        }

        /// <summary>
        /// This builds one row for each visible parameter with a non-zero default, stacked 40
        /// pixels apart: 35 for the row plus 5 of spacing. Rows start at y 55, so the third row is
        /// at 135. It also registers the name label, min label, max label and text box of each row
        /// in the dictionaries under the parameter key.
        /// </summary>
        private void CreateParameterControls()
        {
            int startY = 55; // Header'lardan sonra
            int parameterHeight = 35;
            int spacing = 5;
            int currentY = startY;

            // Dinamik sıralı parametreleri al - sadece değeri 0'dan farklı olanlar
            var orderedVisibleParameters = GetOrderedVisibleParametersWithNonZeroValues();

            foreach (var paramName in orderedVisibleParameters)
            {
                // A key listed by GetOrderedVisibleParameters but missing from parameterInfos is
                // skipped instead of throwing.
                if (!parameterInfos.ContainsKey(paramName))
                    continue;

                var paramInfo = parameterInfos[paramName];

                // Ana panel (satır container)
                Panel parameterRowPanel = new Panel();
                parameterRowPanel.Location = new Point(10, currentY);
                parameterRowPanel.Size = new Size(400, parameterHeight);
                parameterRowPanel.BackColor = Color.FromArgb(55, 55, 55);
                parameterRowPanel.BorderStyle = BorderStyle.FixedSingle;
                parameterRowPanel.Margin = new Padding(0, 2, 0, 2);

                // Parametre adı (sol taraf)
                Panel namePanel = new Panel();
                namePanel.Location = new Point(0, 0);
                namePanel.Size = new Size(145, parameterHeight);
                namePanel.BackColor = Color.FromArgb(45, 45, 45);
                namePanel.BorderStyle = BorderStyle.None;

                Label nameLabel = new Label();
                nameLabel.Text = paramInfo.DisplayName;
                nameLabel.Location = new Point(8, 8);
                nameLabel.Size = new Size(130, parameterHeight - 16);
                nameLabel.Font = new System.Drawing.Font("Segoe UI", 9, FontStyle.Bold);
                nameLabel.ForeColor = Color.White;
                nameLabel.TextAlign = ContentAlignment.MiddleLeft;
                nameLabel.AutoSize = false;

                // Indexer assignment overwrites any earlier entry instead of throwing. A rebuild
                // can therefore register the same key again, even though ClearExistingControls
                // empties the maps first.
                parameterLabels[paramName] = nameLabel;
                namePanel.Controls.Add(nameLabel);

                // Min değeri (border ile küçük panel)
                Panel minPanel = new Panel();
                minPanel.Location = new Point(145, 5);
                minPanel.Size = new Size(50, parameterHeight - 10);
                minPanel.BackColor = Color.FromArgb(70, 70, 70);
                minPanel.BorderStyle = BorderStyle.FixedSingle;

                Label minLabel = new Label();
                // The min and max labels show the range as it is when the row is built.
                // SetTextBoxData runs before the rebuild, so its constraint values are the ones
                // shown.
                minLabel.Text = $"{paramInfo.MinValue}";
                minLabel.Dock = DockStyle.Fill;
                minLabel.Font = new System.Drawing.Font("Segoe UI", 9, FontStyle.Regular);
                minLabel.ForeColor = Color.LightGray;
                minLabel.TextAlign = ContentAlignment.MiddleCenter;

                minValueLabels[paramName] = minLabel;
                minPanel.Controls.Add(minLabel);

                // Max değeri (border ile küçük panel)
                Panel maxPanel = new Panel();
                maxPanel.Location = new Point(200, 5);
                maxPanel.Size = new Size(50, parameterHeight - 10);
                maxPanel.BackColor = Color.FromArgb(70, 70, 70);
                maxPanel.BorderStyle = BorderStyle.FixedSingle;

                Label maxLabel = new Label();
                maxLabel.Text = $"{paramInfo.MaxValue}";
                maxLabel.Dock = DockStyle.Fill;
                maxLabel.Font = new System.Drawing.Font("Segoe UI", 9, FontStyle.Regular);
                maxLabel.ForeColor = Color.LightGray;
                maxLabel.TextAlign = ContentAlignment.MiddleCenter;

                maxValueLabels[paramName] = maxLabel;
                maxPanel.Controls.Add(maxLabel);

                // Value input (border ile küçük panel)
                Panel valuePanel = new Panel();
                valuePanel.Location = new Point(255, 5);
                valuePanel.Size = new Size(60, parameterHeight - 10);
                valuePanel.BackColor = Color.White;
                valuePanel.BorderStyle = BorderStyle.FixedSingle;

                TextBox valueTextBox = new TextBox();
                // The row starts with the parameter's current DefaultValue. After loading, this is
                // the value SetTextBoxData read from the characteristic.
                valueTextBox.Text = paramInfo.DefaultValue.ToString();
                // Textbox boyutunu panel yüksekliğine göre ayarla ve dikeyde ortala
                int textBoxHeight = 20;
                // The value panel is 35 − 10 = 25 pixels tall. Centring a 20-pixel box therefore
                // gives (25 − 20) / 2 = 2 pixels of top offset.
                int verticalPadding = (valuePanel.Height - textBoxHeight) / 2;
                valueTextBox.Location = new Point(2, verticalPadding);
                valueTextBox.Size = new Size(valuePanel.Width - 4, textBoxHeight);
                valueTextBox.Font = new System.Drawing.Font("Segoe UI", 9, FontStyle.Regular);
                valueTextBox.ForeColor = Color.Black;
                valueTextBox.BackColor = Color.White;
                valueTextBox.TextAlign = HorizontalAlignment.Center;
                valueTextBox.BorderStyle = BorderStyle.None;
                valueTextBox.Multiline = false;

                // Sadece sayı girişi için validation
                var localInfo = paramInfo; // Capture for lambda closure
                // Keystrokes other than digits and control characters such as Backspace are
                // rejected. A minus sign or a decimal point cannot be typed.
                valueTextBox.KeyPress += (sender, e) =>
                {
                    if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                    {
                        e.Handled = true;
                    }
                };

                // Min/Max değer kontrolü
                valueTextBox.Leave += (sender, e) =>
                {
                    // When the box loses focus, its value is clamped to the parameter's range.
                    // With a range of 0 to 1500, typing 2000 becomes 1500. Text that does not
                    // parse, such as an emptied box, goes back to DefaultValue.
                    if (int.TryParse(valueTextBox.Text, out int value))
                    {
                        // localInfo is the same ParameterInfo object held in parameterInfos. Range
                        // changes made to that object before focus leaves are therefore the ones
                        // used for clamping.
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
                        // This branch is also reached when the digits overflow int, so a very long
                        // number is replaced by the default rather than clamped to the max.
                        valueTextBox.Text = localInfo.DefaultValue.ToString();
                    }
                };
                // materialButton1_Click reads the value only through this map. A parameter without
                // a row is sent as "0".
                parameterTextBoxes[paramName] = valueTextBox;
                valuePanel.Controls.Add(valueTextBox);

                // Unit label
                Label unitLabel = new Label();
                // Every parameter is shown in millimetres; the label is fixed text and is not
                // taken from the product data.
                unitLabel.Text = "mm";
                unitLabel.Location = new Point(320, 8);
                unitLabel.Size = new Size(25, parameterHeight - 16);
                unitLabel.Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Regular);
                unitLabel.ForeColor = Color.LightGray;
                unitLabel.TextAlign = ContentAlignment.MiddleLeft;

                // Sütunları ekle
                parameterRowPanel.Controls.Add(namePanel);
                parameterRowPanel.Controls.Add(minPanel);
                parameterRowPanel.Controls.Add(maxPanel);
                parameterRowPanel.Controls.Add(valuePanel);
                parameterRowPanel.Controls.Add(unitLabel);

                // Panel'i ana panele ekle
                leftPanel.Controls.Add(parameterRowPanel);

                // Satır hover efekti ekle
                AddHoverEffect(parameterRowPanel);

                // Each row advances y by its 35-pixel height plus 5 pixels of spacing.
                currentY += parameterHeight + spacing;
            }
        }

        /// <summary>
        /// This highlights a row while the pointer is over it. Moving from the row onto one of its
        /// children raises the row's MouseLeave and the child's MouseEnter. The handlers on the
        /// children set the highlight again, so the row stays lit. Only direct children get these
        /// handlers; labels nested inside the min, max and name panels do not.
        /// </summary>
        private void AddHoverEffect(Panel panel)
        {
            // The colour is captured when the handler is attached, so MouseLeave always restores
            // the row's initial shade, (55, 55, 55).
            Color originalColor = panel.BackColor;
            Color hoverColor = Color.FromArgb(65, 65, 65);

            panel.MouseEnter += (s, e) => { panel.BackColor = hoverColor; };

            panel.MouseLeave += (s, e) => { panel.BackColor = originalColor; };

            // Alt kontroller için de hover efekti
            foreach (Control control in panel.Controls)
            {
                control.MouseEnter += (s, e) => { panel.BackColor = hoverColor; };

                control.MouseLeave += (s, e) => { panel.BackColor = originalColor; };
            }
        }

        /// <summary>
        /// This returns the candidate parameter keys in display and send order. For a name
        /// containing TR61 the result is StartCustom, FinishCustom, L1N, L2L1, L3L2, PEL3,
        /// AxisLength, ThroatLength, LegLength: nine keys. An empty or missing name gives only
        /// StartCustom, FinishCustom and LegLength. Matching uses case-sensitive substring tests on
        /// the name.
        /// </summary>
        private List<string> GetOrderedVisibleParameters()
        {
            var visibleParameters = new List<string>();

            visibleParameters.Add("StartCustom"); // 1. BASLANGIC
            visibleParameters.Add("FinishCustom"); // 2. BITIS
            // The null-conditional accesses let this run against a missing product or a missing
            // product_name and treat it as an empty string.
            string familyName = selectedProduct?["product_name"]?.ToString() ?? "";

            // TR71 is tested first. A name containing both TR71 and TR61 gets only the A to E
            // segments.
            if (familyName.Contains("TR71"))
            {
                // TR71 için özel parametreler
                visibleParameters.Add("AB"); // 3. A_B
                visibleParameters.Add("BC"); // 4. B_C
                visibleParameters.Add("CD"); // 5. C_D
                visibleParameters.Add("DE"); // 6. D_E
            }
            else
            {
                // Diğer trafo tipleri için standart parametreler
                if (familyName.Contains("TR31") || familyName.Contains("TR41") || familyName.Contains("TR61"))
                {
                    visibleParameters.Add("L1N"); // 3. L1_N
                    visibleParameters.Add("L2L1"); // 4. L2_L1
                    visibleParameters.Add("L3L2"); // 5. L3_L2
                    visibleParameters.Add("PEL3"); // 6. PE_L3
                }

                if (familyName.Contains("TR61"))
                {
                    visibleParameters.Add("AxisLength"); // 7. EKSEN_OLCUSU
                    visibleParameters.Add("ThroatLength"); // 8. BOGAZ_BOYU
                }
            }

            // The leg length is appended after any family-specific rows, so it is always the last
            // row shown.
            visibleParameters.Add("LegLength"); // BACAK_BOYU (Her zaman sonda)
            return visibleParameters;
        }

        /// <summary>
        /// This keeps the candidate order but drops every parameter whose DefaultValue is 0. A
        /// parameter the product data leaves at zero therefore gets no row, and
        /// materialButton1_Click sends it as "0". Before loading, every default is 0, so this
        /// returns an empty list.
        /// </summary>
        private List<string> GetOrderedVisibleParametersWithNonZeroValues()
        {
            var visibleParameters = GetOrderedVisibleParameters();
            var nonZeroParameters = new List<string>();

            foreach (var param in visibleParameters)
            {
                if (parameterInfos.ContainsKey(param))
                {
                    var paramInfo = parameterInfos[param];
                    if (paramInfo.DefaultValue != 0)
                    {
                        nonZeroParameters.Add(param);
                    }
                }
            }

            return nonZeroParameters;
        }

        /// <summary>
        /// This builds the image side: a title, a square main picture, the "Choose" label and three
        /// placeholder thumbnails. With the right panel at 400 × 400, the available width is 380
        /// and the available height is 300. The square is min(380, 300 − 60) = 240, centred at x
        /// (400 − 240) / 2 = 80.
        /// </summary>
        private void CreateImageSection()
        {
            // Ürün Görseli başlığı
            Label imageTitle = new Label();
            imageTitle.Text = "Product Image";
            imageTitle.Location = new Point(10, 10);
            imageTitle.Size = new Size(400, 25);
            imageTitle.Font = new System.Drawing.Font("Segoe UI", 12, FontStyle.Bold);
            imageTitle.ForeColor = Color.White;
            rightPanel.Controls.Add(imageTitle);

            // Dinamik boyutlandırma - panel boyutuna göre
            int maxAvailableWidth = rightPanel.Width - 20; // Kenar boşlukları
            int thumbnailHeight = 60; // Küçük resimler için yer ayır
            // The 100 pixels reserved here cover the title and the "Choose" label.
            int maxAvailableHeight = rightPanel.Height - 100; // Başlık ve thumbnail için yer ayır

            // Ana resim boyutunu hesapla - kare format için küçük olanı baz al
            int imageSize = Math.Min(maxAvailableWidth, maxAvailableHeight - thumbnailHeight);
            // The 280-pixel cap applies once the panel grows. At a panel height of 570 the height
            // limit would be 410, but the square stays at 280.
            imageSize = Math.Min(imageSize, 280); // Maximum boyut sınırı

            // Ortalamak için X pozisyonunu hesapla
            int centerX = (rightPanel.Width - imageSize) / 2;

            // PictureBox - Ana görsel (dinamik boyutlandırma)
            pictureBox1 = new PictureBox();
            // The main picture starts at y 40, just below the 25-pixel title that starts at y 10.
            pictureBox1.Location = new Point(centerX, 40);
            pictureBox1.Size = new Size(imageSize, imageSize); // Dinamik kare boyut
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.BackColor = Color.White; // Görsel arka planı için beyaz
            pictureBox1.Cursor = Cursors.Hand; // Tıklanabilir olduğunu göster
            // Clicking the main image opens it enlarged in a modal popup.
            pictureBox1.Click += MainPictureBox_Click; // Tıklama eventi ekle
            rightPanel.Controls.Add(pictureBox1);

            // Thumbnail başlığı
            Label thumbnailTitle = new Label();
            thumbnailTitle.Text = "Choose";
            // UpdateThumbnailsForLoadedImages finds this label by its exact text "Choose" to
            // position the real thumbnails. If the text changed, those thumbnails would fall back
            // to x 10, y 0.
            thumbnailTitle.Location = new Point(centerX, pictureBox1.Bottom + 8);
            thumbnailTitle.Size = new Size(60, 15);
            thumbnailTitle.Font = new System.Drawing.Font("Segoe UI", 9, FontStyle.Bold);
            thumbnailTitle.ForeColor = Color.White;
            rightPanel.Controls.Add(thumbnailTitle);

            // Dinamik thumbnail'ları oluştur
            CreateDynamicThumbnails(thumbnailTitle.Bottom + 5, centerX);

            // Placeholder görsel
            pictureBox1.Image = CreatePlaceholderImage("Loading...");
        }

        /// <summary>
        /// This replaces any thumbnails held in imageOne to imageThree with three placeholders
        /// labelled 1 to 3. They are laid out 65 pixels apart from startX, which gives x = 80, 145
        /// and 210 for startX 80. The real images are placed later by
        /// UpdateThumbnailsForLoadedImages.
        /// </summary>
        private void CreateDynamicThumbnails(int startY, int startX = 10)
        {
            // Mevcut thumbnail'ları temizle
            if (imageOne != null) rightPanel.Controls.Remove(imageOne);
            if (imageTwo != null) rightPanel.Controls.Remove(imageTwo);
            if (imageThree != null) rightPanel.Controls.Remove(imageThree);

            List<PictureBox> thumbnails = new List<PictureBox>();

            // 3 thumbnail oluştur
            for (int i = 0; i < 3; i++)
            {
                // The index passed here becomes the thumbnail's Tag. Until images load, clicking
                // one of these does nothing, because ThumbnailImage_Click checks the index against
                // moduleImages.
                var thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), startY);
                thumbnail.Image = CreatePlaceholderImage($"{i + 1}");
                thumbnails.Add(thumbnail);
                rightPanel.Controls.Add(thumbnail);
            }

            // Referansları güncelle
            if (thumbnails.Count > 0) imageOne = thumbnails[0];
            if (thumbnails.Count > 1) imageTwo = thumbnails[1];
            if (thumbnails.Count > 2) imageThree = thumbnails[2];
        }

        /// <summary>
        /// This creates a 65 × 50 thumbnail tagged with its image index. A non-null Tag is what
        /// UpdateThumbnailsForLoadedImages and UpdateThumbnailBorders use to tell thumbnails apart
        /// from pictureBox1, which has no Tag.
        /// </summary>
        private PictureBox CreateThumbnailPictureBox(int index, int x, int y)
        {
            var thumbnail = new PictureBox();
            thumbnail.Location = new Point(x, y);
            thumbnail.Size = new Size(65, 50);
            thumbnail.BorderStyle = BorderStyle.FixedSingle;
            thumbnail.SizeMode = PictureBoxSizeMode.Zoom;
            thumbnail.BackColor = Color.White; // Görseller için beyaz arka plan
            thumbnail.Tag = index;
            thumbnail.Click += ThumbnailImage_Click;
            thumbnail.Cursor = Cursors.Hand;
            return thumbnail;
        }

        /// <summary>
        /// This replaces whatever thumbnails the right panel holds with one thumbnail per entry in
        /// moduleImages. It then points the main picture at the first image and highlights its
        /// thumbnail. It can be called from any thread, because it re-enters itself on the UI
        /// thread through Invoke.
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
                // Removals are collected first and applied afterwards, because removing from
                // Controls while enumerating it would break the enumeration.
                foreach (Control control in rightPanel.Controls)
                {
                    PictureBox pb = control as PictureBox;
                    if (pb != null && pb.Tag != null && pb != pictureBox1)
                    {
                        controlsToRemove.Add(control);
                    }
                }

                // Mevcut thumbnail'ları kaldır
                foreach (var control in controlsToRemove)
                {
                    rightPanel.Controls.Remove(control);
                }

                // Yüklenen görsel sayısına göre dinamik thumbnail'lar oluştur
                var newThumbnails = new List<PictureBox>();
                // These values are fallbacks, used only if the "Choose" label is not found.
                int thumbnailStartY = 0;
                int startX = 10;

                // Thumbnail başlık pozisyonunu bul
                foreach (Control control in rightPanel.Controls)
                {
                    Label label = control as Label;
                    if (label != null && label.Text == "Choose")
                    {
                        thumbnailStartY = label.Bottom + 5;
                        startX = label.Location.X;
                        break;
                    }
                }

                // Her yüklenen görsel için thumbnail oluştur
                for (int i = 0; i < moduleImages.Count; i++)
                {
                    // One thumbnail is created per loaded image, with no limit of three. Six
                    // images place thumbnails at startX + 0 through startX + 325.
                    var thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), thumbnailStartY);

                    // Yüklenen görseli thumbnail'a set et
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

                // The main picture and the selection reset to image 0 every time the thumbnails
                // are rebuilt.
                if (moduleImages.Count > 0)
                {
                    // Ana resmi ilk yüklenen image olarak ayarla
                    pictureBox1.Image = moduleImages[0];
                    currentImageIndex = 0;
                    UpdateThumbnailBorders();
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user and not rethrown, so the form stays open with
                // whatever thumbnails already exist.
                System.Windows.MessageBox.Show("Thumbnail güncelleme hatası: " + ex.Message);
            }
        }

        /// <summary>
        /// This creates a new OK button on each call and adds it to the card, not to either panel.
        /// Its position is x 760, y panelHeight + 60; a 400-pixel panel puts it at y 460. Its right
        /// edge at 840 lines up with the right panel.
        /// </summary>
        private void CreateInsertButton(int panelHeight)
        {
            // materialButton1'i yeniden tanımla
            materialButton1 = new MaterialSkin.Controls.MaterialButton();

            // Temel MaterialButton özellikleri
            materialButton1.AutoSize = false;
            materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            materialButton1.Density = MaterialSkin.Controls.MaterialButton.MaterialButtonDensity.Default;
            materialButton1.Depth = 0;
            materialButton1.Font = new System.Drawing.Font("Segoe UI", 10, FontStyle.Bold);
            materialButton1.HighEmphasis = true;
            materialButton1.Icon = null;
            materialButton1.Location = new Point(760, panelHeight + 60);
            materialButton1.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            materialButton1.MouseState = MaterialSkin.MouseState.HOVER;
            materialButton1.Name = "materialButton1";
            materialButton1.NoAccentTextColor = System.Drawing.Color.Empty;
            materialButton1.Size = new Size(80, 36);
            materialButton1.TabIndex = 18;
            materialButton1.Text = "OK";
            materialButton1.Type = MaterialSkin.Controls.MaterialButton.MaterialButtonType.Contained;
            materialButton1.UseAccentColor = true;
            materialButton1.UseVisualStyleBackColor = true;

            // Event handler
            materialButton1.Click += new System.EventHandler(this.materialButton1_Click);

            // materialCard1'in içine ekle
            this.materialCard1.Controls.Add(materialButton1);
        }

        /// <summary>
        /// The name only guards against empty input. The rebuild itself recomputes visibility from
        /// selectedProduct and the current defaults, not from this argument.
        /// </summary>
        private void UpdateParameterVisibility(string productName)
        {
            if (string.IsNullOrEmpty(productName)) return;

            ClearExistingControls();
            RecreateControlsWithDynamicSize();
        }

        /// <summary>
        /// This rebuilds the whole card after loading, so the parameter rows reflect the defaults
        /// SetTextBoxData has just written. The panel height uses the count of non-zero parameters
        /// only. Five such rows give 120 + 250 = 370, which is raised to 400.
        /// </summary>
        private void RecreateControlsWithDynamicSize()
        {
            // MaterialCard'ı temizle
            this.materialCard1.Controls.Clear();

            // 0 olmayan parametreleri hesapla
            var orderedVisibleParameters = GetOrderedVisibleParametersWithNonZeroValues();
            int visibleParameterCount = orderedVisibleParameters.Count;

            int panelHeight =
                120 + (visibleParameterCount * 50);
            int minPanelHeight = 400;
            int calculatedPanelHeight = Math.Max(minPanelHeight, panelHeight);

            // Yeni panelleri oluştur
            leftPanel = new Panel();
            leftPanel.Location = new Point(10, 10);
            leftPanel.Size = new Size(420, calculatedPanelHeight);
            leftPanel.BackColor = Color.FromArgb(66, 66, 66);
            leftPanel.BorderStyle = BorderStyle.FixedSingle;

            rightPanel = new Panel();
            rightPanel.Location = new Point(440, 10);
            rightPanel.Size = new Size(400, calculatedPanelHeight);
            rightPanel.BackColor = Color.FromArgb(66, 66, 66);
            rightPanel.BorderStyle = BorderStyle.FixedSingle;

            // Kontrolları oluştur
            CreateParametersSection();
            CreateImageSection();
            CreateInsertButton(calculatedPanelHeight);

            // MaterialCard'a ekle
            this.materialCard1.Controls.Add(leftPanel);
            this.materialCard1.Controls.Add(rightPanel);

            // Form boyutunu güncelle
            int formHeight = calculatedPanelHeight + 220;
            // The rebuilt form is 220 pixels taller than its panels, so a 400-pixel panel gives a
            // 620-pixel form.
            this.Size = new Size(880, formHeight);

            // Image kontrollerini yeniden setup et
            if (moduleImages.Count > 0)
            {
                // CreateImageSection has just filled the new right panel with placeholders. This
                // puts the downloaded images back into the new thumbnails and the main picture.
                SetupImageControls();
            }
        }

        /// <summary>
        /// This drops the dictionary references to the current row controls so that
        /// CreateParameterControls can register fresh ones on the rebuild. Its removal loops look
        /// only at direct children of leftPanel. The rows themselves go away when
        /// RecreateControlsWithDynamicSize clears the card.
        /// </summary>
        private void ClearExistingControls()
        {
            // Parametre kontrollerini temizle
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

            // Dictionary'leri temizle
            parameterLabels.Clear();
            minValueLabels.Clear();
            maxValueLabels.Clear();
            parameterTextBoxes.Clear();
        }

        /// <summary>
        /// The main picture can always be enlarged, whether it shows a placeholder or a downloaded
        /// image.
        /// </summary>
        private void MainPictureBox_Click(object sender, EventArgs e)
        {
            // Ana resmin popup'ta gösterilmesi
            if (pictureBox1.Image != null)
            {
                ShowImagePopup(pictureBox1.Image);
            }
        }

        /// <summary>
        /// This shows the given image in an 800 × 600 modal dialog that closes on Escape, on a
        /// click on the image or on the close button. It marshals itself to the UI thread first,
        /// because ShowDialog needs to run there.
        /// </summary>
        private void ShowImagePopup(Image image)
        {
            // UI thread kontrolü
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => ShowImagePopup(image)));
                return;
            }

            // Popup form oluştur
            var popupForm = new Form();
            popupForm.Text = "Product Image";
            popupForm.Size = new Size(800, 600);
            popupForm.StartPosition = FormStartPosition.CenterScreen;
            popupForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            popupForm.MaximizeBox = false;
            popupForm.MinimizeBox = false;
            popupForm.BackColor = Color.White;

            // PictureBox popup'a ekle
            var popupPictureBox = new PictureBox();
            popupPictureBox.Dock = DockStyle.Fill;
            popupPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            popupPictureBox.Image = image;
            popupPictureBox.BackColor = Color.White;

            // Popup form kapanma event'i ekle
            popupForm.KeyPreview = true;
            popupForm.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                    popupForm.Close();
            };

            // Tıklayınca kapat
            popupPictureBox.Click += (s, e) => popupForm.Close();
            popupPictureBox.Cursor = Cursors.Hand;

            // Close button ekle
            Button closeButton = new Button();
            closeButton.Text = "×";
            closeButton.Size = new Size(30, 30);
            // The button is placed 50 pixels in from the right edge of the 800-pixel form and
            // anchored top-right to keep that offset.
            closeButton.Location = new Point(popupForm.Width - 50, 10);
            closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButton.BackColor = Color.Red;
            closeButton.ForeColor = Color.White;
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Font = new System.Drawing.Font("Arial", 12, FontStyle.Bold);
            closeButton.Click += (s, e) => popupForm.Close();

            popupForm.Controls.Add(popupPictureBox);
            popupForm.Controls.Add(closeButton);

            // Form'u modal olarak göster
            popupForm.ShowDialog();
        }

        /// <summary>
        /// This shows the clicked thumbnail's image in the main picture and moves the highlight to
        /// it. The Tag index must fall inside moduleImages; otherwise nothing changes.
        /// </summary>
        private void ThumbnailImage_Click(object sender, EventArgs e)
        {
            // Thumbnail'lere tıklandığında ana resmi değiştir
            var clickedPictureBox = sender as PictureBox;
            if (clickedPictureBox != null && clickedPictureBox.Tag != null)
            {
                int imageIndex = (int)clickedPictureBox.Tag;
                if (imageIndex >= 0 && imageIndex < moduleImages.Count)
                {
                    // Ana resmi değiştir (popup yok)
                    pictureBox1.Image = moduleImages[imageIndex];
                    currentImageIndex = imageIndex;

                    // Thumbnail'lerin border'larını güncelle
                    UpdateThumbnailBorders();
                }
            }
        }

        private void materialButton1_Click(object sender, EventArgs e)
        {
            // Unlike GetOrderedVisibleParameters, this indexes selectedProduct without a null
            // check, so a null product throws here.
            string familyName = selectedProduct["product_name"]?.ToString() ?? string.Empty;

            if (familyName.Contains("TR71"))
            {
                // The TR71 branch sends start, the four segments A to E, finish and leg length, in
                // that order. A key with no row is sent as "0".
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
                // Every other product sends start, the four L values, finish, leg, axis and
                // throat. Axis and throat have rows only for TR61 names, so other names send "0"
                // for both.
                TrafoConnectionsParameters.SetStandardTrafoParameters(
                    parameterTextBoxes.ContainsKey("StartCustom") ? parameterTextBoxes["StartCustom"].Text : "0",
                    parameterTextBoxes.ContainsKey("L1N") ? parameterTextBoxes["L1N"].Text : "0",
                    parameterTextBoxes.ContainsKey("L2L1") ? parameterTextBoxes["L2L1"].Text : "0",
                    parameterTextBoxes.ContainsKey("L3L2") ? parameterTextBoxes["L3L2"].Text : "0",
                    parameterTextBoxes.ContainsKey("PEL3") ? parameterTextBoxes["PEL3"].Text : "0",
                    parameterTextBoxes.ContainsKey("FinishCustom") ? parameterTextBoxes["FinishCustom"].Text : "0",
                    parameterTextBoxes.ContainsKey("LegLength") ? parameterTextBoxes["LegLength"].Text : "0",
                    parameterTextBoxes.ContainsKey("AxisLength") ? parameterTextBoxes["AxisLength"].Text : "0",
                    parameterTextBoxes.ContainsKey("ThroatLength") ? parameterTextBoxes["ThroatLength"].Text : "0"
                );
            }

            // The product name is stored after the dimensions, so everything the external event
            // needs is in place before it is raised.
            TrafoConnectionsParameters.ProductName = familyName;
            // Raising the Revit ExternalEvent queues its handler to run when Revit is ready to
            // accept API calls. The handler does not run inside this click.
            x.Raise();
            this.Close();
        }

        /// <summary>
        /// This runs the startup load behind a loading window. It first fetches the product's
        /// characteristics, then downloads the module images, then copies the values into the
        /// parameter table on the UI thread. After that it rebuilds the panels and puts the images
        /// into them. The loading window is closed in every outcome.
        /// </summary>
        private async void LoadProductDataAsync()
        {
            LoadingForm loadingForm = new LoadingForm();

            // The loading window is shown from a background task that marshals onto the UI thread.
            // The task is not awaited.
            Task showLoadingFormTask = Task.Run(() =>
            {
                this.Invoke((Action)(() =>
                {
                    loadingForm.Show(this);
                    loadingForm.BringToFront();
                }));
            });

            try
            {
                // The short delay gives the loading window a chance to appear before the first
                // status update.
                await Task.Delay(100);

                this.Invoke(new Action(() => { loadingForm.UpdateStatus("SAP data is being retrieved..."); }));

                // A null result is not an error here; SetTextBoxData reports it and leaves the
                // defaults at 0.
                var p = await GetProductSapData();

                this.Invoke(new Action(() => { loadingForm.UpdateStatus("Module images are being loaded..."); }));

                await LoadModuleImages();

                // UI thread'e dön
                this.Invoke(new Action(() =>
                {
                    loadingForm.UpdateStatus("Data successfully loaded, preparing form...");
                }));
                // The 500 ms pause keeps the final status readable before the form is rebuilt.
                await Task.Delay(500);
                // UI thread'e geri dön
                this.Invoke(new Action(() =>
                {
                    string familyName = selectedProduct["product_name"]?.ToString() ?? string.Empty;
                    // SetTextBoxData must run before the rebuild. The rebuild decides which rows
                    // exist from the DefaultValue entries it writes.
                    SetTextBoxData(p);
                    ElementEditForm_ForTrafoCons.familyName = familyName;
                    UpdateParameterVisibility(familyName);

                    // Image controls'ü setup et
                    SetupImageControls();
                }));
            }
            catch (Exception ex)
            {
                // Any exception from the request, the downloads or the UI steps inside the try
                // ends up in one message box. The form stays open with whatever was already built.
                this.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show("Error during data loading: " + ex.Message, "Error",
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }));
            }
            finally
            {
                // The finally block closes and disposes the loading window on both the success and
                // the error path.
                this.Invoke(new Action(() =>
                {
                    loadingForm.Close();
                    loadingForm.Dispose();
                }));
            }
        }

        /// <summary>
        /// This builds a search request from the product's module code and the current
        /// ProductFormSelectedValues, then returns the service's answer. A module code "M1-M2" is
        /// searched as "M1".
        /// </summary>
        private async Task<Product> GetProductSapData()
        {
            string moduleCodeFromDB = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;
            string modulKodu = moduleCodeFromDB;
            if (moduleCodeFromDB.Contains("-"))
            {
                // Only the text before the first hyphen is used. GenerateImageFileNamesForTrafo
                // additionally trims it; this method does not.
                modulKodu = moduleCodeFromDB.Split('-')[0];
            }

            // The conductor field takes the first literal when ProductMaterial is 1 and the second
            // for any other value. The two numeric codes are zero-padded to two digits: 5 becomes
            // "05", 12 stays "12". The current text is the amperage followed by " A".
            var searchReqeust = new ProductSearchRequest
            {
                ModulKodu = modulKodu,
                IletkenCinsi = ProductFormSelectedValues.ProductMaterial == 1 ? "Alüminyum" : "Bakır",
                AkimTanimi = $"{ProductFormSelectedValues.ProductAmper} A",
                AnmaAkimi = ProductFormSelectedValues.ProductBusbarCode < 10
                    ? $"0{ProductFormSelectedValues.ProductBusbarCode}"
                    : $"{ProductFormSelectedValues.ProductBusbarCode}",
                IletkenSayisi = ProductFormSelectedValues.ProductConfuguration < 10
                    ? $"0{ProductFormSelectedValues.ProductConfuguration}"
                    : $"{ProductFormSelectedValues.ProductConfuguration}"
            };
            // The service's result, which may be null, is passed back unchanged to
            // LoadProductDataAsync.
            return await apiClient.SearchProductAsync(searchReqeust);
        }

        /// <summary>
        /// This downloads up to ten numbered images for the module into moduleImages, replacing any
        /// earlier contents. For each number it tries five extensions in turn and keeps the first
        /// that downloads and decodes. It stops at the first number for which no extension works.
        /// It leaves a single placeholder when nothing loads or no base path is given.
        /// </summary>
        private async Task LoadModuleImages()
        {
            try
            {
                // The list is cleared first, so a repeated load does not keep images from an
                // earlier run.
                moduleImages.Clear();

                // Modul görselleri JToken'dan alındı
                string basePath = selectedProduct["modul_Images"]?.ToString() ?? string.Empty;
                // Without a base path, the list holds one "No Image" placeholder, and no requests
                // are made.
                if (string.IsNullOrEmpty(basePath))
                {
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                    return;
                }

                // Trafo için modül kodu ve iletken sayısına göre image dosya adlarını üret
                List<string> imageFileNames = GenerateImageFileNamesForTrafo();

                // For each number the extensions are tried in this order, so a .png wins over a
                // .jpg of the same name.
                string[] extensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

                foreach (string fileName in imageFileNames)
                {
                    bool imageLoaded = false;

                    foreach (string ext in extensions)
                    {
                        try
                        {
                            string fullFileName = fileName + ext;
                            // A single slash is inserted only when the base path lacks a trailing
                            // one. A base ".../img" with the name "M1-4-1.png" becomes
                            // ".../img/M1-4-1.png".
                            string imageUrl = basePath.EndsWith("/")
                                ? basePath + fullFileName
                                : basePath + "/" + fullFileName;

                            // A failed request or an undecodable file throws inside this attempt.
                            // The catch logs it and the loop moves on to the next extension.
                            byte[] imageBytes = await httpClient.GetByteArrayAsync(imageUrl);

                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imageBytes))
                            {
                                Image img = Image.FromStream(ms);
                                // Image.FromStream needs its stream to stay open. Copying into a
                                // new Bitmap makes the image independent of the MemoryStream that
                                // the using block disposes.
                                moduleImages.Add(new Bitmap(img));
                                imageLoaded = true;
                                System.Diagnostics.Debug.WriteLine(
                                    $"Transformer image successfully loaded: " + fullFileName);
                                // This break ends the extension loop only; the outer loop
                                // continues with the next number.
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine(
                                $"Transformer image " + fileName + ext + " could not be loaded: " + ex.Message);
                        }
                    }

                    if (!imageLoaded)
                    {
                        System.Diagnostics.Debug.WriteLine("Transformer image " + fileName +
                                                           " not found, loading completed.");
                        // Loading stops at the first gap. If images 1, 2 and 3 exist but 4 does
                        // not, three images are loaded and 5 to 10 are never requested.
                        break;
                    }
                }

                // Because of this placeholder, a load that completes normally always leaves at
                // least one entry, so SetupImageControls takes its thumbnail branch.
                if (moduleImages.Count == 0)
                {
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                }

                System.Diagnostics.Debug.WriteLine(
                    $"A total of {moduleImages.Count} images were loaded for the transformer.");
            }
            catch (Exception ex)
            {
                // An unexpected error outside the per-file attempts is shown here and not
                // rethrown, so LoadProductDataAsync goes on to build the form.
                System.Windows.MessageBox.Show("Transformer image loading error: " + ex.Message);
            }
        }

        /// <summary>
        /// This produces file names without extensions in the form {module}-{conductor count}-{n}
        /// for n from 1 to 10. Module code "M1-M2" with configuration 4 gives "M1-4-1" through
        /// "M1-4-10". An empty module code gives an empty list, in which case LoadModuleImages
        /// falls back to its placeholder.
        /// </summary>
        private List<string> GenerateImageFileNamesForTrafo()
        {
            List<string> fileNames = new List<string>();

            try
            {
                string moduleCode = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;
                // The number inside the file name is the unpadded configuration value, while the
                // search request pads it to two digits.
                int conductorCount = ProductFormSelectedValues.ProductConfuguration;

                System.Diagnostics.Debug.WriteLine(
                    $"[DEBUG] Generating image file names for transformer - Module: {moduleCode}, ConductorCount: {conductorCount}");

                if (string.IsNullOrEmpty(moduleCode))
                {
                    return fileNames;
                }

                // Eğer moduleCode birden fazla modül kodu varsa sadece ilkini al
                if (moduleCode.Contains("-"))
                {
                    // Only the first module code of a hyphenated list is used, with its
                    // surrounding spaces trimmed.
                    moduleCode = moduleCode.Split('-')[0].Trim();
                    System.Diagnostics.Debug.WriteLine($"[DEBUG] Hyphen found, using first module: {moduleCode}");
                }

                // Trafo için image numaraları 1 den başlar
                for (int i = 1; i <= 10; i++)
                {
                    string fileName = $"{moduleCode}-{conductorCount}-{i}";
                    fileNames.Add(fileName);
                }

                System.Diagnostics.Debug.WriteLine(
                    $"[DEBUG] Generated file names for transformer: {string.Join(", ", fileNames)}");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(
                    $"[DEBUG] Error generating transformer image file names: {ex.Message}");
            }

            return fileNames;
        }

        /// <summary>
        /// This draws a 200 × 150 white bitmap with gray text at (10, 10) and a light gray frame.
        /// The caller owns the returned image.
        /// </summary>
        private Image CreatePlaceholderImage(string text)
        {
            Bitmap bitmap = new Bitmap(200, 150);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.DrawString(text, SystemFonts.DefaultFont, Brushes.Gray, 10, 10);
                // The frame is drawn to 199 × 149 so that its right and bottom edges fall on the
                // last pixel inside the bitmap.
                g.DrawRectangle(Pens.LightGray, 0, 0, 199, 149);
            }

            return bitmap;
        }

        /// <summary>
        /// This puts the loaded images into the current controls, or shows a placeholder when the
        /// list is empty. The empty case can occur only if LoadModuleImages ended with an
        /// exception.
        /// </summary>
        private void SetupImageControls()
        {
            try
            {
                if (moduleImages.Count > 0)
                {
                    // Yüklenen görsellere göre thumbnail sayısını güncelle
                    UpdateThumbnailsForLoadedImages();
                }
                else
                {
                    // Hiç görsel yoksa placeholder
                    pictureBox1.Image = CreatePlaceholderImage("No Image");
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Transformer image setup error: " + ex.Message);
            }
        }

        /// <summary>
        /// This resets every thumbnail's border, then gives only the one whose Tag equals
        /// currentImageIndex a 3D border.
        /// </summary>
        private void UpdateThumbnailBorders()
        {
            // Tüm thumbnail'ların border'larını default yap
            foreach (Control control in rightPanel.Controls)
            {
                PictureBox pb = control as PictureBox;
                if (pb != null && pb.Tag != null && pb != pictureBox1) // Ana resim hariç
                {
                    pb.BorderStyle = BorderStyle.FixedSingle;
                }
            }

            // Aktif thumbnail'ın border'ını kalın yap
            foreach (Control control in rightPanel.Controls)
            {
                PictureBox pb = control as PictureBox;
                if (pb != null && pb.Tag != null && pb != pictureBox1)
                {
                    int imageIndex = (int)pb.Tag;
                    if (imageIndex == currentImageIndex)
                    {
                        pb.BorderStyle = BorderStyle.Fixed3D;
                        // Only the first thumbnail with the current index is highlighted; any
                        // later match is left with a plain border.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// This copies each returned characteristic whose name matches a SapName into that
        /// parameter's default, minimum and maximum. Characteristics with no matching parameter are
        /// ignored. When two characteristics map to the same parameter, the later one wins. The new
        /// defaults are what later decide which rows the rebuild shows.
        /// </summary>
        private void SetTextBoxData(Product product)
        {
            if (product == null)
            {
                System.Windows.MessageBox.Show("null product");
                return;
            }

            foreach (var characteristic in product.Characteristics)
            {
                // GetParameterKey returns an empty string for an unknown name, and that case is
                // skipped here.
                string parameterKey = GetParameterKey(characteristic.ATNAM);
                if (string.IsNullOrEmpty(parameterKey) || !parameterInfos.ContainsKey(parameterKey))
                    continue;

                var paramInfo = parameterInfos[parameterKey];

                // Varsayılan değeri al
                string defaultValue = !string.IsNullOrWhiteSpace(characteristic.ATWRT)
                    ? characteristic.ATWRT
                    : (!string.IsNullOrWhiteSpace(characteristic.ATFLV) ? characteristic.ATFLV : "0");

                // ATWRT is preferred, then ATFLV, then "0". A value that does not parse, such as
                // "12.5", leaves the default unchanged.
                if (int.TryParse(defaultValue, out int defaultIntValue))
                {
                    paramInfo.DefaultValue = defaultIntValue;
                }

                // Constraint değerlerini al
                if (characteristic.Constraints != null && characteristic.Constraints.Any())
                {
                    // Only the first constraint is used; when there are no constraints, the range
                    // from InitializeParameterInfos stays.
                    var constraint = characteristic.Constraints.First();

                    if (!string.IsNullOrWhiteSpace(constraint.MIN_D) && int.TryParse(constraint.MIN_D, out int minVal))
                    {
                        paramInfo.MinValue = minVal;
                    }
                    else
                    {
                        // When MIN_D is blank or not an integer, the minimum is 0 for a positive
                        // default; otherwise the minimum equals the default. A default of 300
                        // gives a minimum of 0, and a default of 0 gives 0.
                        paramInfo.MinValue = paramInfo.DefaultValue > 0 ? 0 : paramInfo.DefaultValue;
                    }

                    if (!string.IsNullOrWhiteSpace(constraint.MAX_D) && int.TryParse(constraint.MAX_D, out int maxVal))
                    {
                        paramInfo.MaxValue = maxVal;
                    }
                    else
                    {
                        // When MAX_D is blank or not an integer, the maximum is set back to 1500.
                        paramInfo.MaxValue = 1500;
                    }
                }

                // TextBox ve Label'ları güncelle
                if (paramInfo.DefaultValue != 0 && parameterTextBoxes.ContainsKey(parameterKey))
                {
                    // During the initial load no rows exist yet, so this update finds no text
                    // boxes. The rebuild that follows reads the same values from parameterInfos.
                    var textBox = parameterTextBoxes[parameterKey];
                    textBox.Text = paramInfo.DefaultValue.ToString();

                    if (minValueLabels.ContainsKey(parameterKey))
                    {
                        minValueLabels[parameterKey].Text = paramInfo.MinValue.ToString();
                    }

                    if (maxValueLabels.ContainsKey(parameterKey))
                    {
                        maxValueLabels[parameterKey].Text = paramInfo.MaxValue.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// This is a linear search that returns the key of the first parameter whose SapName equals
        /// the given name, or an empty string when there is none. The comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        private string GetParameterKey(string sapName)
        {
            foreach (var kvp in parameterInfos)
            {
                if (kvp.Value.SapName == sapName)
                    return kvp.Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// This hands the form, the header's switch and label, and an 880 × 750 size to
        /// MaterialSkinInitializer, which applies the theme.
        /// </summary>
        private void MaterialSkinInitialize()
        {
            // Initialize MaterialSkin
            MaterialSkinInitializer materialSkinInitializer = new MaterialSkinInitializer(
                form: this,
                materialSwitch: this.velverenHeader1.materialSwitch,
                materialLabel: this.velverenHeader1.materialLabel,
                size: new Size(880, 750)
            );
            materialSkinInitializer.Initialize();
        }

        /// <summary>
        /// The header title comes from Language.Query applied to the clicked button's name, with
        /// line breaks replaced by spaces so the title stays on one line.
        /// </summary>
        private void GeneralInitialize()
        {
            this.velverenHeader1.FormHeaderName =
                Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "));
        }

        private VELVERENHeader velverenHeader1;
        /// <summary>
        /// The left and right panels are replaced with new instances on every rebuild, so
        /// references taken before a rebuild point at discarded controls.
        /// </summary>
        private Panel leftPanel;
        private Panel rightPanel;
        private MaterialCard materialCard1;
        /// <summary>
        /// The main picture has no Tag. That is how the thumbnail loops tell it apart from the
        /// thumbnails.
        /// </summary>
        private PictureBox pictureBox1;
        /// <summary>
        /// These three fields hold the first three thumbnails, or null when fewer exist.
        /// </summary>
        private PictureBox imageOne;
        private PictureBox imageTwo;
        private PictureBox imageThree;
        private MaterialSkin.Controls.MaterialButton materialButton1;

        /// <summary>
        /// These maps are keyed by parameter key and hold only controls from the most recent build.
        /// They are empty until a build creates rows.
        /// </summary>
        private Dictionary<string, TextBox> parameterTextBoxes = new Dictionary<string, TextBox>();
        private Dictionary<string, Label> parameterLabels = new Dictionary<string, Label>();
        private Dictionary<string, Label> minValueLabels = new Dictionary<string, Label>();
        private Dictionary<string, Label> maxValueLabels = new Dictionary<string, Label>();
        /// <summary>
        /// This table lives for the form's lifetime and survives rebuilds. SetTextBoxData changes
        /// its entries in place.
        /// </summary>
        private Dictionary<string, ParameterInfo> parameterInfos = new Dictionary<string, ParameterInfo>();

        /// <summary>
        /// This class holds one parameter's label, its service characteristic name, its allowed
        /// range and its current default. Instances are shared by reference between the table and
        /// the text box handlers.
        /// </summary>
        public class ParameterInfo
        {
            public string DisplayName { get; set; }
            public string SapName { get; set; }
            public int MinValue { get; set; }
            public int MaxValue { get; set; }
            /// <summary>
            /// A non-zero value here is what makes a parameter get a row.
            /// </summary>
            public int DefaultValue { get; set; }
            public bool IsVisible { get; set; }
        }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This builds the header docked at the top and a white card that fills the rest of the
        /// form. CreateCustomControls later empties the card and adds the panels to it, and the
        /// form size set here is overwritten by the later sizing code.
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
            this.velverenHeader1.WebPage = "https://busbar-vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialCard1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.materialCard1.Location = new System.Drawing.Point(3, 124);
            this.materialCard1.Margin = new System.Windows.Forms.Padding(14);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new System.Windows.Forms.Padding(14);
            this.materialCard1.Size = new System.Drawing.Size(694, 473);
            this.materialCard1.TabIndex = 1;
            // 
            // ElementEditForm_ForTrafoCons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 600);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialSkin.Controls.MaterialForm.FormStyles.ActionBar_None;
            this.Name = "ElementEditForm_ForTrafoCons";
            this.Padding = new System.Windows.Forms.Padding(3, 24, 3, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ElementEditForm";
            this.ResumeLayout(false);
        }
    }
}
