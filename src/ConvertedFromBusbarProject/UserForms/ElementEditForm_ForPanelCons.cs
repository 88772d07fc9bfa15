/*
 * Shows a Revit dialog where the user enters up to six integer dimensions for a panel connection,
 * keeps them inside per-parameter bounds, and passes them on to the shared
 * PanelConnectionsParameters store. The constructor lays out parameter rows and an image area from
 * the parameterInfos table. It then starts an async load that runs a product search through
 * ApiClient, downloads numbered module images over HTTP, picks the Length parameter's type from
 * the product name, and fills in values, bounds and thumbnails. The parameterInfos objects are
 * shared by the row builders, the data filler, the type selector and each text box's Leave
 * handler, so a change to one entry is seen by all of them. The OK button writes the text box
 * values and pType into PanelConnectionsParameters before it raises the external event and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using TextBox = System.Windows.Forms.TextBox;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms.Components;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.SapDataManagerAPI;
using Busbar_2025.SapDataManagerAPI.Service;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// MaterialForm whose content is almost all built in code after InitializeComponent; layout,
    /// data loading and the final hand-off to PanelConnectionsParameters all live in this class.
    /// </summary>
    public class ElementEditForm_ForPanelCons : MaterialForm
    {
        #region fields

        /// <summary>
        /// Raised from MaterialButton1_Click only after PanelConnectionsParameters.SetParameters
        /// has run, so the Revit-side work it triggers reads the values entered here.
        /// </summary>
        private ExternalEvent x;
        private UIApplication u;
        /// <summary>
        /// Product record read by key: product_name, button_text, modul_Images and moduleCode.
        /// Several readers index it without a null check, so the productData passed to the
        /// constructor must be non-null for loading to proceed.
        /// </summary>
        public JToken selectedProduct;
        /// <summary>
        /// One HttpClient serves both the ApiClient search and the image downloads, so both share
        /// its settings and connections.
        /// </summary>
        private HttpClient httpClient = new HttpClient();

        // Module image management
        private List<Image> moduleImages = new List<Image>();

        // Form controls
        private Panel leftPanel;
        private Panel rightPanel;
        private PictureBox pictureBox1;
        /// <summary>
        /// imageOne, imageTwo and imageThree track the first three thumbnails; they are replaced
        /// each time thumbnails are rebuilt and are null when fewer images exist.
        /// </summary>
        private PictureBox imageOne;
        private PictureBox imageTwo;
        private PictureBox imageThree;
        private MaterialButton materialButton1;
        private ComboBox nameTypeComboBox;
        /// <summary>
        /// Static so the chosen product name stays readable after the form closes; it is set to
        /// product_name at the end of the initial load.
        /// </summary>
        public static string familyName;
        /// <summary>
        /// Static copy of the connection type that is also written to
        /// PanelConnectionsParameters.pType; as an enum field it starts at Uzunluk (value 0) until
        /// the load or the type selector changes it.
        /// </summary>
        public static PanelTypes pType;

        // Designer controls
        private IContainer components;
        private VELVERENHeader velverenHeader1;
        /// <summary>
        /// Host for the whole dynamic layout; CreateCustomControls and
        /// RecreateControlsWithVisibilityUpdate clear it and then add both panels and the OK button
        /// back.
        /// </summary>
        private MaterialCard materialCard1;

        // Dynamic controls for parameters
        private Dictionary<string, TextBox> parameterTextBoxes = new Dictionary<string, TextBox>();
        /// <summary>
        /// These lookups share their keys with parameterInfos and are filled by
        /// CreateParameterControls; a rebuild overwrites entries by key, so each always points at
        /// the newest row's controls.
        /// </summary>
        private Dictionary<string, Label> parameterLabels = new Dictionary<string, Label>();
        private Dictionary<string, Label> minValueLabels = new Dictionary<string, Label>();
        /// <summary>
        /// The min and max labels are kept so SetTextBoxesSapData can show new bounds without
        /// rebuilding the rows.
        /// </summary>
        private Dictionary<string, Label> maxValueLabels = new Dictionary<string, Label>();

        // Parameter configuration
        private Dictionary<string, ParameterInfo> parameterInfos = new Dictionary<string, ParameterInfo>();
        /// <summary>
        /// Case-sensitive substrings tested against product_name. A match marks a product whose
        /// Length is a plain length: the Flag row and the Start/End selector are left out, and
        /// pType becomes Uzunluk. For example, a name containing TR10 matches, while tr10 does not.
        /// </summary>
        private string[] lengthKeywords = new[] { "P10", "P11", "TR10", "TR11" };
        /// <summary>
        /// Static and overwritten by each new form instance.
        /// </summary>
        public static ExternalCommandData _externalCommandData;
        /// <summary>
        /// Created in the constructor around the shared httpClient and used only by
        /// GetProductSapData.
        /// </summary>
        private ApiClient apiClient;

        // Index of the image shown in the main picture box
        private int currentImageIndex = 0;


        #endregion fields

        /// <summary>
        /// The order of calls matters. InitializeComponent creates the header and card that
        /// GeneralInitialize, MaterialSkinInitialize and CreateCustomControls use, and the
        /// parameter table must exist before rows are built from it. LoadProductDataAsync is async
        /// void and returns here at its first await, so construction finishes while the product
        /// data and images are still loading.
        /// </summary>
        public ElementEditForm_ForPanelCons(ExternalCommandData data, ExternalEvent e, UIApplication a, JToken productData)
        {
            x = e;
            u = a;
            _externalCommandData = data;
            selectedProduct = productData;

            // Runs before any control exists, so each new form instance resets the shared store
            // before it later writes pType and the entered values into it.
            PanelConnectionsParameters.ResetParameters();

            apiClient = new ApiClient(httpClient);

            // Must come first: it creates velverenHeader1 and materialCard1, which the next two
            // calls and CreateCustomControls dereference.
            InitializeComponent();
            GeneralInitialize();
            MaterialSkinInitialize();

            // Initialize parameter information
            InitializeParameterInfos();

            // Create dynamic controls
            CreateCustomControls();

            // Load data asynchronously in the background (after form shows)
            LoadProductDataAsync();
        }

        /// <summary>
        /// Fills the table that drives the rows, the bounds and the mapping to characteristic
        /// names, with six entries. Dictionary.Add throws an ArgumentException on a duplicate key,
        /// so this must run only once per form instance.
        /// </summary>
        private void InitializeParameterInfos()
        {
            // The key is the internal id used by every lookup and by MaterialButton1_Click, while
            // SapName is matched against the characteristic names returned by the product search.
            // The min, max and default here are fallbacks that the loaded constraints may replace.
            parameterInfos.Add("FlangeWidth", new ParameterInfo
            {
                DisplayName = "Flange Width",
                SapName = "FLANS_ENI",
                MinValue = 0,
                MaxValue = 500,
                DefaultValue = 0,
                IsVisible = true,
                Hint = "Width"
            });

            parameterInfos.Add("FlangeHeight", new ParameterInfo
            {
                DisplayName = "Flange Height",
                SapName = "FLANS_BOYU",
                MinValue = 0,
                MaxValue = 500,
                DefaultValue = 0,
                IsVisible = true,
                Hint = "Height"
            });

            parameterInfos.Add("LegBetween", new ParameterInfo
            {
                DisplayName = "Leg Between",
                SapName = "BACAK_ARASI",
                MinValue = 0,
                MaxValue = 1000,
                DefaultValue = 0,
                IsVisible = true,
                Hint = "Between"
            });

            parameterInfos.Add("LegLength", new ParameterInfo
            {
                DisplayName = "Leg Length",
                SapName = "BACAK_BOYU",
                MinValue = 0,
                MaxValue = 1000,
                DefaultValue = 0,
                IsVisible = true,
                Hint = "Length"
            });

            // Length is the one entry whose SapName and Hint change at run time. It keeps UZUNLUK
            // for keyword products and is switched to YUVARLAK or AY by the type selector.
            // Whichever SapName is set when SetTextBoxesSapData runs decides which characteristic
            // fills this row.
            parameterInfos.Add("Length", new ParameterInfo
            {
                DisplayName = "Length",
                SapName = "UZUNLUK",
                MinValue = 0,
                MaxValue = 1000,
                DefaultValue = 0,
                IsVisible = true,
                Hint = "Length"
            });

            // Whether this row appears is decided by GetVisibleParameters from the product name.
            // For keyword products the load also sets IsVisible to false, and
            // MaterialButton1_Click sends "0" because no text box is ever created for it.
            parameterInfos.Add("Flag", new ParameterInfo
            {
                DisplayName = "Flag",
                SapName = "BAYRAK OLCUSU",
                MinValue = 0,
                MaxValue = 500,
                DefaultValue = 0,
                IsVisible = true,
                Hint = "Flag Size"
            });
        }

        /// <summary>
        /// Builds the two side-by-side panels, fills them and sizes the form. The panel height
        /// reserves a header, the type selector row and 40 pixels per visible row. With six rows
        /// that is 60 + 55 + 240 + 30 = 385, raised to the 400 floor; with five rows it is 345,
        /// also raised to 400. The form height is then 400 + 200 = 600, inside the 600 to 1000
        /// clamp.
        /// </summary>
        private void CreateCustomControls()
        {
            // Stops before any panel or the OK button is built, leaving the card empty.
            if (materialCard1 == null)
            {
                MessageBox.Show("MaterialCard1 bulunamadı!");
                return;
            }

            // Clearing first means a repeat call replaces the content instead of stacking a second
            // set of panels.
            materialCard1.Controls.Clear();
            materialCard1.Padding = new Padding(15);

            // Calculate panel heights
            int visibleParameterCount = GetVisibleParameterCount();
            int headerHeight = 60;
            int typeSelectorHeight = 45;
            int parameterHeight = 35;
            int parameterSpacing = 5;
            int buttonContainerHeight = 30;

            string productName = selectedProduct?["product_name"]?.ToString();
            // Fixed to true here, so the first layout always reserves the selector row, even for
            // products where CreateParametersSection leaves the selector out;
            // RecreateControlsWithVisibilityUpdate computes this from the product name instead.
            bool shouldShowTypeSelector = true;

            // Calculate required panel height
            int totalHeight = headerHeight +
                             (shouldShowTypeSelector ? typeSelectorHeight + 10 : 0) +
                             (visibleParameterCount * (parameterHeight + parameterSpacing)) +
                             buttonContainerHeight;

            // The 400 floor keeps room for the image area, whose picture size CreateImageSection
            // derives from this height.
            int panelHeight = Math.Max(400, totalHeight);

            // Left panel - Parameters section
            leftPanel = new Panel
            {
                Location = new Point(10, 10),
                Size = new Size(420, panelHeight),  // Dynamic height
                BackColor = Color.FromArgb(66, 66, 66),
                BorderStyle = BorderStyle.FixedSingle
            };

            // Right panel - Image section
            rightPanel = new Panel
            {
                Location = new Point(440, 10),
                Size = new Size(420, panelHeight),  // Dynamic height
                BackColor = Color.FromArgb(66, 66, 66),
                BorderStyle = BorderStyle.FixedSingle
            };

            // The panels must exist before these calls, since the section builders add into
            // leftPanel and rightPanel. CreateInsertButton gets panelHeight so the OK button lands
            // 35 pixels below the panels, at y 435 for a 400-high panel.
            CreateParametersSection();
            CreateImageSection();
            CreateInsertButton(panelHeight);

            // Added after filling, so each panel joins the card with its content already in place.
            materialCard1.Controls.Add(leftPanel);
            materialCard1.Controls.Add(rightPanel);

            // Dynamically adjust form height
            int formPadding = 100; // Header + margins
            int buttonHeight = 100; // For Insert button
            int totalFormHeight = panelHeight + formPadding + buttonHeight;

            // Ensure min and max heights
            int minHeight = 600;
            int maxHeight = 1000;
            // Clamps to the range 600 to 1000. For panelHeight 400 the sum of 600 is kept, while
            // an 850-high panel would give 1050, cut to 1000.
            totalFormHeight = Math.Max(minHeight, Math.Min(maxHeight, totalFormHeight));

            // 920 wide fits the right panel, which ends at 440 + 420 = 860, plus the card padding;
            // the minimum size keeps the same width.
            this.Size = new Size(920, totalFormHeight);
            this.MinimumSize = new Size(920, minHeight);
            this.StartPosition = FormStartPosition.CenterScreen;

            // Ensure controls are visible
            leftPanel.Visible = true;
            rightPanel.Visible = true;
            materialButton1.Visible = true;

            // Refresh the form
            this.Refresh();
        }

        /// <summary>
        /// Lays out the left panel from top to bottom: the title at y 10, the optional type
        /// selector at y 40, a column header strip at y 90 and the parameter rows from y 115.
        /// </summary>
        private void CreateParametersSection()
        {
            // Section title
            Label titleLabel = new Label
            {
                Text = "Panel Connection Parameters",
                Location = new Point(10, 10),
                Size = new Size(400, 25),
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                ForeColor = Color.White
            };
            leftPanel.Controls.Add(titleLabel);

            // Type selection ComboBox - not shown for transformer connections
            int currentY = 40;
            // Both values default to an empty string, so the checks below treat a missing key as
            // an ordinary product.
            string buttonText = selectedProduct?["button_text"]?.ToString() ?? "";
            string selectorProductName = selectedProduct?["product_name"]?.ToString() ?? "";
            // The selector is left out for the transformer button and for keyword products. When
            // it is left out, nameTypeComboBox is not assigned here, and
            // GetModuleCodeForCurrentType uses the first module code part while the field is null.
            if (buttonText != "Transformer Connections" && !lengthKeywords.Any(k => selectorProductName.Contains(k)))
            {
                CreateTypeSelector(currentY);
            }
            // Advanced whether or not the selector was drawn, so the header and rows sit at the
            // same height in both cases.
            currentY += 50;

            // Header panel
            Panel headerPanel = new Panel
            {
                Location = new Point(10, currentY),
                Size = new Size(400, 20),
                BackColor = Color.FromArgb(40, 40, 40),
                BorderStyle = BorderStyle.FixedSingle
            };

            // Header labels
            Label paramHeaderLabel = new Label
            {
                Text = "Parameter",
                Location = new Point(8, 2),
                Size = new Size(130, 16),
                Font = new Font("Segoe UI", 8, FontStyle.Bold),
                ForeColor = Color.LightBlue
            };
            headerPanel.Controls.Add(paramHeaderLabel);

            // The header x positions 8, 145, 200, 255 and 320 line up with the name, min, max,
            // value and unit columns that CreateParameterControls places in each row.
            Label minHeaderLabel = new Label
            {
                Text = "Min",
                Location = new Point(145, 2),
                Size = new Size(50, 16),
                Font = new Font("Segoe UI", 8, FontStyle.Bold),
                ForeColor = Color.LightBlue,
                TextAlign = ContentAlignment.MiddleCenter
            };
            headerPanel.Controls.Add(minHeaderLabel);

            Label maxHeaderLabel = new Label
            {
                Text = "Max",
                Location = new Point(200, 2),
                Size = new Size(50, 16),
                Font = new Font("Segoe UI", 8, FontStyle.Bold),
                ForeColor = Color.LightBlue,
                TextAlign = ContentAlignment.MiddleCenter
            };
            headerPanel.Controls.Add(maxHeaderLabel);

            Label valueHeaderLabel = new Label
            {
                Text = "Value",
                Location = new Point(255, 2),
                Size = new Size(60, 16),
                Font = new Font("Segoe UI", 8, FontStyle.Bold),
                ForeColor = Color.LightBlue,
                TextAlign = ContentAlignment.MiddleCenter
            };
            headerPanel.Controls.Add(valueHeaderLabel);

            Label unitsHeaderLabel = new Label
            {
                Text = "Unit",
                Location = new Point(320, 2),
                Size = new Size(25, 16),
                Font = new Font("Segoe UI", 8, FontStyle.Bold),
                ForeColor = Color.LightBlue,
                TextAlign = ContentAlignment.MiddleCenter
            };
            headerPanel.Controls.Add(unitsHeaderLabel);

            // The rows start 25 pixels below the header strip's top, just under its 20-pixel
            // height.
            leftPanel.Controls.Add(headerPanel);

            // Create controls in header-based layout
            CreateParameterControls(currentY + 25);
        }

        /// <summary>
        /// Adds the Start/End connection type selector at the given height. Start selects the first
        /// part of a dashed module code and the Round(O) hint for Length; End selects the second
        /// part and Crescent(C).
        /// </summary>
        private void CreateTypeSelector(int yPosition)
        {
            Label typeLabel = new Label
            {
                Text = "Connection Type:",
                Location = new Point(15, yPosition),
                Size = new Size(120, 20),
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                ForeColor = Color.White
            };
            leftPanel.Controls.Add(typeLabel);

            nameTypeComboBox = new ComboBox
            {
                Location = new Point(140, yPosition),
                Size = new Size(100, 23),
                Font = new Font("Segoe UI", 9),
                DropDownStyle = ComboBoxStyle.DropDownList
            };

            nameTypeComboBox.Items.AddRange(new[] { "Start", "End" });
            // The index is set before the handler is attached, so choosing the initial Start here
            // does not fire NameType_SelectedIndexChanged or start an image reload.
            nameTypeComboBox.SelectedIndex = 0;
            nameTypeComboBox.SelectedIndexChanged += NameType_SelectedIndexChanged;
            leftPanel.Controls.Add(nameTypeComboBox);
        }

        /// <summary>
        /// Builds one 35-pixel row per visible parameter, 40 pixels apart, each showing the name,
        /// current min, current max, an editable value and an mm unit. From startY 115, six rows
        /// begin at 115, 155, 195, 235, 275 and 315, and the last ends at 350, inside a 400-high
        /// panel.
        /// </summary>
        private void CreateParameterControls(int startY)
        {
            int controlHeight = 35;
            int spacing = 5;
            int currentY = startY;

            // Only show visible parameters
            var visibleParameters = GetVisibleParameters();

            foreach (string paramKey in visibleParameters)
            {
                // Keys without an entry in parameterInfos are skipped rather than throwing, and
                // they leave no gap, because currentY only advances for rows that were built.
                if (parameterInfos.ContainsKey(paramKey))
                {
                    ParameterInfo info = parameterInfos[paramKey];

                    // Parameter container (outer column)
                    Panel paramContainer = new Panel
                    {
                        Location = new Point(10, currentY),
                        Size = new Size(400, controlHeight),
                        BackColor = Color.FromArgb(55, 55, 55),
                        BorderStyle = BorderStyle.FixedSingle,
                        Margin = new Padding(0, 2, 0, 2)
                    };

                    // Parameter name (left column)
                    Panel paramNamePanel = new Panel
                    {
                        Location = new Point(0, 0),
                        Size = new Size(145, controlHeight),
                        BackColor = Color.FromArgb(45, 45, 45),
                        BorderStyle = BorderStyle.None
                    };

                    Label paramLabel = new Label
                    {
                        Text = info.DisplayName,
                        Location = new Point(8, 8),
                        Size = new Size(130, controlHeight - 16),
                        Font = new Font("Segoe UI", 9, FontStyle.Bold),
                        ForeColor = Color.White,
                        TextAlign = ContentAlignment.MiddleLeft,
                        AutoSize = false
                    };
                    // Kept so the type selector can later swap this row's caption to the Length
                    // hint.
                    parameterLabels[paramKey] = paramLabel;
                    paramNamePanel.Controls.Add(paramLabel);

                    // Minimum value (middle column)
                    Panel minValuePanel = new Panel
                    {
                        Location = new Point(145, 5),
                        Size = new Size(50, controlHeight - 10),
                        BackColor = Color.FromArgb(70, 70, 70),
                        BorderStyle = BorderStyle.FixedSingle
                    };

                    // Shows the bound as it is at build time; SetTextBoxesSapData later rewrites
                    // the text through minValueLabels.
                    Label minValueLabel = new Label
                    {
                        Text = $"{info.MinValue}",
                        Dock = DockStyle.Fill,
                        Font = new Font("Segoe UI", 9),
                        ForeColor = Color.LightGray,
                        TextAlign = ContentAlignment.MiddleCenter
                    };
                    minValueLabels[paramKey] = minValueLabel;
                    minValuePanel.Controls.Add(minValueLabel);

                    // Maximum value (middle right column)
                    Panel maxValuePanel = new Panel
                    {
                        Location = new Point(200, 5),
                        Size = new Size(50, controlHeight - 10),
                        BackColor = Color.FromArgb(70, 70, 70),
                        BorderStyle = BorderStyle.FixedSingle
                    };

                    Label maxValueLabel = new Label
                    {
                        Text = $"{info.MaxValue}",
                        Dock = DockStyle.Fill,
                        Font = new Font("Segoe UI", 9),
                        ForeColor = Color.LightGray,
                        TextAlign = ContentAlignment.MiddleCenter
                    };
                    maxValueLabels[paramKey] = maxValueLabel;
                    maxValuePanel.Controls.Add(maxValueLabel);

                    // Value entry box (right column)
                    Panel valuePanel = new Panel
                    {
                        Location = new Point(255, 5),
                        Size = new Size(60, controlHeight - 10),
                        BackColor = Color.White,
                        BorderStyle = BorderStyle.FixedSingle
                    };

                    // Starts at DefaultValue, so after a rebuild the box shows whatever the loaded
                    // data or the table's defaults left in the info object. In the 60 by 25 value
                    // panel the box ends up 56 wide at y (25 - 20) / 2 = 2.
                    TextBox valueTextBox = new TextBox
                    {
                        Text = info.DefaultValue.ToString(),
                        // Fixed height for a more compact look
                        Height = 20,
                        // Place in valuePanel's vertical center
                        Location = new Point(2, (valuePanel.Height - 20) / 2),
                        Size = new Size(valuePanel.Width - 4, 20),
                        Font = new Font("Segoe UI", 9),
                        ForeColor = Color.Black,
                        BackColor = Color.White,
                        TextAlign = HorizontalAlignment.Center,
                        BorderStyle = BorderStyle.None,  // TextBox's own border removed
                        Multiline = false
                    };

                    // Only allow numeric input
                    valueTextBox.KeyPress += (sender, e) =>
                    {
                        // Only digits and control characters such as Backspace get through, so
                        // minus signs and decimal points cannot be typed.
                        if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                        {
                            e.Handled = true;
                        }
                    };

                    // Apply min-max control when focus leaves the TextBox
                    ParameterInfo localInfo = info; // Capture for closure
                    // The handler holds the ParameterInfo object itself rather than copies of its
                    // numbers, so bounds and defaults later replaced by SetTextBoxesSapData apply
                    // the next time focus leaves the box.
                    valueTextBox.Leave += (sender, e) =>
                    {
                        // Clamps into the inclusive range: with MaxValue 500, typing 750 becomes
                        // 500. Text that fails to parse, such as an empty box or a number beyond
                        // int range, is reset to DefaultValue.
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

                    // MaterialButton1_Click reads the entered values through this lookup by key.
                    parameterTextBoxes[paramKey] = valueTextBox;
                    valuePanel.Controls.Add(valueTextBox);

                    // Unit label (right edge)
                    Label unitLabel = new Label
                    {
                        Text = "mm",
                        Location = new Point(320, 8),
                        Size = new Size(25, controlHeight - 16),
                        Font = new Font("Segoe UI", 8),
                        ForeColor = Color.LightGray,
                        TextAlign = ContentAlignment.MiddleLeft
                    };

                    // Add controls to parameter container
                    paramContainer.Controls.Add(paramNamePanel);
                    paramContainer.Controls.Add(minValuePanel);
                    paramContainer.Controls.Add(maxValuePanel);
                    paramContainer.Controls.Add(valuePanel);
                    paramContainer.Controls.Add(unitLabel);

                    // AddHoverEffect hooks only the children already inside the container, so
                    // every part of the row must be added before it runs.
                    leftPanel.Controls.Add(paramContainer);

                    // Add hover effect
                    AddHoverEffect(paramContainer);

                    currentY += controlHeight + spacing;
                }
            }
        }

        /// <summary>
        /// Returns the row keys in display order: five fixed parameters, then Flag unless
        /// product_name contains a lengthKeywords entry. It reads only the product name, not
        /// ParameterInfo.IsVisible.
        /// </summary>
        private List<string> GetVisibleParameters()
        {
            var visibleParameters = new List<string>();

            // Special rule check
            string productName = selectedProduct?["product_name"]?.ToString() ?? "";

            // Base parameters
            visibleParameters.Add("FlangeWidth");
            visibleParameters.Add("FlangeHeight");
            visibleParameters.Add("LegBetween");
            visibleParameters.Add("LegLength");
            visibleParameters.Add("Length");

            // Add Flag if product name doesn't contain length keywords
            if (!lengthKeywords.Any(k => productName.Contains(k)))
            {
                visibleParameters.Add("Flag");
            }

            return visibleParameters;
        }

        /// <summary>
        /// Gives 6 for ordinary products and 5 for keyword products; it is used only for height
        /// calculations.
        /// </summary>
        private int GetVisibleParameterCount()
        {
            return GetVisibleParameters().Count;
        }

        /// <summary>
        /// Gives a row a lighter background while the pointer is over it and restores the captured
        /// color on leave. Only the container and its direct children are hooked. Moving from the
        /// container onto a child fires the container's MouseLeave, and the child's MouseEnter then
        /// sets the highlight again.
        /// </summary>
        private void AddHoverEffect(Panel panel)
        {
            // Captured once, so MouseLeave returns the row to the color it had when the hooks were
            // added.
            Color originalColor = panel.BackColor;
            Color hoverColor = Color.FromArgb(65, 65, 65);

            panel.MouseEnter += (s, e) => panel.BackColor = hoverColor;
            panel.MouseLeave += (s, e) => panel.BackColor = originalColor;

            foreach (Control child in panel.Controls)
            {
                child.MouseEnter += (s, e) => panel.BackColor = hoverColor;
                child.MouseLeave += (s, e) => panel.BackColor = originalColor;
            }
        }

        /// <summary>
        /// Lays out the image area in rightPanel: a square main picture, a Choose caption and three
        /// placeholder thumbnails. For a 420 by 400 panel the usable width is 400 and the height is
        /// 300 - 60 = 240, so the square is 240 pixels (under the 280 cap), centred at x (420 -
        /// 240) / 2 = 90. Choose then sits at y 288 and the thumbnails at 308.
        /// </summary>
        private void CreateImageSection()
        {
            // Image section title
            Label imageTitle = new Label
            {
                Text = "Product Image",
                Location = new Point(10, 10),
                Size = new Size(400, 25),
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                ForeColor = Color.White
            };
            rightPanel.Controls.Add(imageTitle);

            // Calculate available space
            int availableWidth = rightPanel.Width - 20;
            int thumbnailAreaHeight = 60; // Space needed for "Choose" and thumbnails
            int availableHeight = rightPanel.Height - 100; // Reserve space for title and thumbnails

            // Make main image square and sized to fit available space
            int imageSize = Math.Min(availableWidth, availableHeight - thumbnailAreaHeight);
            imageSize = Math.Min(imageSize, 280); // Cap the maximum size

            // Main PictureBox at the top center
            int mainImageX = (rightPanel.Width - imageSize) / 2;
            pictureBox1 = new PictureBox
            {
                Location = new Point(mainImageX, 40),
                Size = new Size(imageSize, imageSize),  // Exact square dimensions
                BorderStyle = BorderStyle.FixedSingle,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.White,
                Cursor = Cursors.Hand
            };
            // Clicking the main picture opens a larger modal view of whatever image it currently
            // shows.
            pictureBox1.Click += MainPictureBox_Click;
            rightPanel.Controls.Add(pictureBox1);

            // Thumbnail title
            Label thumbnailTitle = new Label
            {
                Text = "Choose",
                Location = new Point(mainImageX, pictureBox1.Bottom + 8),
                Size = new Size(60, 15),
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                ForeColor = Color.White
            };
            // UpdateThumbnailsForLoadedImages finds where thumbnails start by searching for this
            // label's text, so the text and the search must stay in sync.
            rightPanel.Controls.Add(thumbnailTitle);

            // Create thumbnails dynamically based on panel width
            CreateDynamicThumbnails(thumbnailTitle.Bottom + 5, mainImageX);

            // Show loading placeholder until images arrive
            pictureBox1.Image = CreatePlaceholderImage("Loading...");
        }

        /// <summary>
        /// Places three numbered placeholder thumbnails 65 pixels apart from startX; from x 90 they
        /// sit at 90, 155 and 220. Each carries its index 0 to 2 in Tag, and any earlier ones held
        /// in imageOne to imageThree are removed first.
        /// </summary>
        private void CreateDynamicThumbnails(int startY, int startX = 10)
        {
            // Remove any existing image thumbnails
            if (imageOne != null)
                rightPanel.Controls.Remove(imageOne);
            if (imageTwo != null)
                rightPanel.Controls.Remove(imageTwo);
            if (imageThree != null)
                rightPanel.Controls.Remove(imageThree);

            // Create list to store reference to controls
            List<PictureBox> thumbnails = new List<PictureBox>();

            // Create 3 thumbnails as placeholders - actual images will be loaded later
            for (int i = 0; i < 3; i++)
            {
                // Create thumbnail
                PictureBox thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), startY);

                // Create placeholder image
                thumbnail.Image = CreatePlaceholderImage((i + 1).ToString());

                // Save to our control collection
                thumbnails.Add(thumbnail);

                // Add to panel
                rightPanel.Controls.Add(thumbnail);
            }

            // Assign our local array to existing global variables
            if (thumbnails.Count > 0) imageOne = thumbnails[0];
            if (thumbnails.Count > 1) imageTwo = thumbnails[1];
            if (thumbnails.Count > 2) imageThree = thumbnails[2];
        }

        /// <summary>
        /// Replaces all thumbnails with one per entry in moduleImages and shows the first image in
        /// the main box. Calls from another thread are re-sent to the UI thread through Invoke,
        /// since the controls may only be touched there.
        /// </summary>
        private void UpdateThumbnailsForLoadedImages()
        {
            try
            {
                // Thread safety
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => UpdateThumbnailsForLoadedImages()));
                    return;
                }

                // First remove old thumbnails from parent panel (but don't touch main image)
                List<Control> controlsToRemove = new List<Control>();
                foreach (Control control in rightPanel.Controls)
                {
                    PictureBox picBox = control as PictureBox;
                    // Thumbnails are recognized by having a Tag, and the main box is excluded by
                    // reference. Matches are collected first because removing from
                    // rightPanel.Controls while enumerating it would break the enumeration.
                    if (picBox != null && picBox.Tag != null && picBox != pictureBox1) // Don't remove the main image
                    {
                        controlsToRemove.Add(control);
                    }
                }

                foreach (Control control in controlsToRemove)
                {
                    rightPanel.Controls.Remove(control);
                }

                // Create our PictureBox array for thumbnails
                List<PictureBox> thumbnails = new List<PictureBox>();

                // Get the coordinates of the Thumbnail title
                int startY = 0;
                // If no Choose label is found, thumbnails fall back to the panel's top-left edge
                // at x 10, y 0.
                int startX = 10;

                foreach (var control in rightPanel.Controls)
                {
                    Label titleLabel = control as Label;
                    // Looks for the caption added by CreateImageSection so its left edge and
                    // bottom can be reused.
                    if (titleLabel != null && titleLabel.Text == "Choose")
                    {
                        startY = titleLabel.Bottom + 5;
                        startX = titleLabel.Location.X;
                        break;
                    }
                }

                // Create as many thumbnails as we have images
                for (int i = 0; i < moduleImages.Count; i++)
                {
                    // Create 65px compact thumbnail
                    PictureBox thumbnail = CreateThumbnailPictureBox(i, startX + (i * 65), startY);

                    // Assign the loaded image
                    if (i < moduleImages.Count)
                    {
                        thumbnail.Image = moduleImages[i];
                    }

                    // With three images and the caption at x 90, thumbnails land at 90, 155 and
                    // 220, matching the placeholder positions.
                    thumbnails.Add(thumbnail);
                    rightPanel.Controls.Add(thumbnail);
                }

                // Update references
                imageOne = thumbnails.Count > 0 ? thumbnails[0] : null;
                // Only the first three are tracked in these fields; further thumbnails are reached
                // through rightPanel.Controls.
                imageTwo = thumbnails.Count > 1 ? thumbnails[1] : null;
                imageThree = thumbnails.Count > 2 ? thumbnails[2] : null;

                // Update main PictureBox with first image
                if (moduleImages.Count > 0)
                {
                    // The first image becomes the selection, so UpdateThumbnailBorders marks
                    // thumbnail 0.
                    pictureBox1.Image = moduleImages[0];
                    currentImageIndex = 0;
                    UpdateThumbnailBorders();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Thumbnail update error: " + ex.Message);
            }
        }

        /// <summary>
        /// Makes a 65 by 50 clickable thumbnail whose Tag holds its index into moduleImages as a
        /// boxed int. ThumbnailImage_Click and UpdateThumbnailBorders unbox it with a cast, so Tag
        /// must stay an int.
        /// </summary>
        private PictureBox CreateThumbnailPictureBox(int index, int x, int y)
        {
            // 65px wide to prevent overlapping
            PictureBox thumbnail = new PictureBox
            {
                Location = new Point(x, y),
                Size = new Size(65, 50),
                BorderStyle = BorderStyle.FixedSingle,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.White,
                Tag = index
            };
            thumbnail.Click += ThumbnailImage_Click;
            thumbnail.Cursor = Cursors.Hand;
            return thumbnail;
        }

        /// <summary>
        /// Creates the OK button under the panels at x 750 and y panelHeight + 35, ending at x 850
        /// inside the 920-wide form. It is added to materialCard1 itself, so clearing the card
        /// removes it along with the panels.
        /// </summary>
        private void CreateInsertButton(int panelHeight)
        {
            // Calculate position dynamically relative to panel height
            int buttonY = panelHeight + 35; // padding added

            materialButton1 = new MaterialButton()
            {
                AutoSize = false,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Density = MaterialButton.MaterialButtonDensity.Default,
                Depth = 0,
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                HighEmphasis = true,
                Icon = null,
                Location = new Point(750, buttonY), // Bottom right
                Margin = new Padding(4, 6, 4, 6),
                MouseState = MaterialSkinFiles.MouseState.HOVER,
                Name = "materialButton1",
                NoAccentTextColor = Color.Empty,
                Size = new Size(100, 40),
                TabIndex = 18,
                Text = "OK",
                Type = MaterialButton.MaterialButtonType.Contained,
                UseAccentColor = true,
                UseVisualStyleBackColor = true
            };
            materialButton1.Click += MaterialButton1_Click;
            materialButton1.Visible = true;
            materialCard1.Controls.Add(materialButton1);
        }

        /// <summary>
        /// Switches the Length parameter between the two connection types. Start gives Hint
        /// Round(O), SapName YUVARLAK and pType Yuvarlak; End gives Crescent(C), AY and Ay. Both
        /// the static pType and PanelConnectionsParameters.pType are set so they agree. The row
        /// label then shows the new hint, and images are reloaded because the module code part used
        /// for image names depends on this choice.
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

            // Update label
            if (parameterLabels.ContainsKey("Length"))
            {
                // Guarded in case the Length row has not been built.
                parameterLabels["Length"].Text = parameterInfos["Length"].Hint;
            }

            // When user changes the selection, reload images and update thumbnails
            LoadImagesForSelectedType();
        }

        /// <summary>
        /// Shows a loading placeholder, awaits the download, then rebuilds the thumbnails.
        /// Exceptions are caught here because an async void method has no caller task to receive
        /// them. When started on the UI thread, the code after the await resumes there too.
        /// </summary>
        private async void LoadImagesForSelectedType()
        {
            try
            {
                // Show loading placeholder
                pictureBox1.Image = CreatePlaceholderImage("Loading...");

                // Load images for the selected type
                await LoadModuleImagesForType();

                // Update thumbnails
                UpdateThumbnailsForLoadedImages();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Image loading error: " + ex.Message);
            }
        }

        /// <summary>
        /// Downloads the images for the current type into moduleImages. Names come from
        /// GenerateImageFileNamesForModule in order 1 to 10, and for each name five extensions are
        /// tried in turn; the first that downloads and decodes is kept. The search stops at the
        /// first number for which no extension works, so images must be numbered without gaps. If
        /// -1 and -2 exist but -3 does not, two images load and -4 onward are never requested.
        /// </summary>
        private async Task LoadModuleImagesForType()
        {
            try
            {
                // Cleared first because thumbnail Tags index into this list and must match the new
                // set.
                moduleImages.Clear();
                // Direct indexing needs selectedProduct to be non-null; a missing key yields an
                // empty path and the placeholder branch.
                string basePath = selectedProduct["modul_Images"]?.ToString() ?? string.Empty;

                if (string.IsNullOrEmpty(basePath))
                {
                    // A placeholder keeps the list non-empty, so the thumbnail rebuild still shows
                    // something.
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                    return;
                }

                // Get module code based on selected type
                string moduleCode = GetModuleCodeForCurrentType();
                if (string.IsNullOrEmpty(moduleCode))
                {
                    moduleImages.Add(CreatePlaceholderImage("No Module"));
                    return;
                }

                // Get the image file names
                List<string> imageFileNames = GenerateImageFileNamesForModule(moduleCode);

                // Extensions to check
                string[] extensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

                foreach (string fileName in imageFileNames)
                {
                    bool imageLoaded = false;
                    foreach (string ext in extensions)
                    {
                        try
                        {
                            string fullFileName = fileName + ext;
                            // Joins the path and name with exactly one slash: a base of img or
                            // img/ with ABC-3-1.png both give img/ABC-3-1.png.
                            string imageUrl = basePath.EndsWith("/") ? basePath + fullFileName : basePath + "/" + fullFileName;

                            // Any failure here, whether an HTTP error status or bytes that are not
                            // an image, lands in the catch and moves on to the next extension.
                            var bytes = await httpClient.GetByteArrayAsync(imageUrl);
                            using (var ms = new MemoryStream(bytes))
                            {
                                Image originalImage = Image.FromStream(ms);
                                // Image.FromStream keeps reading from its stream, and the
                                // MemoryStream is disposed when the using block ends, so the list
                                // stores a Bitmap copy that owns its pixels.
                                Bitmap bitmap = new Bitmap(originalImage);
                                moduleImages.Add(bitmap);
                                imageLoaded = true;
                                // Leaves the extension loop after the using block has disposed the
                                // stream.
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // Try next extension
                            continue;
                        }
                    }

                    // Stop at the first image that couldn't be loaded
                    if (!imageLoaded)
                    {
                        break;
                    }
                }

                // If no image found, add placeholder
                if (moduleImages.Count == 0)
                {
                    // Reached when even the first name had no loadable extension.
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Image loading error: {ex.Message}");
            }
        }

        // Get module code based on selected type
        private string GetModuleCodeForCurrentType()
        {
            // Chooses the module code part for image names. A code without a dash is used whole. A
            // - B gives A for Start, or while no selector exists, and B for End, after trimming
            // spaces. A code with two or more dashes, such as A-B-C, splits into three parts and
            // is also returned whole.
            string fullModuleCode = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;

            if (string.IsNullOrEmpty(fullModuleCode))
                return string.Empty;

            // If it doesn't contain "-", return as is
            if (!fullModuleCode.Contains("-"))
                return fullModuleCode;

            string[] codeltrTypes = fullModuleCode.Split('-');
            if (codeltrTypes.Length != 2)
                return fullModuleCode;

            // First type should be used by default (if panel form isn't loaded yet)
            string firstType = codeltrTypes[0].Trim();
            string secondType = codeltrTypes[1].Trim();

            // Check which type is selected from ComboBox
            if (nameTypeComboBox == null)
                return firstType; // Default first type

            // If Start is selected, use first type; if End is selected, use second type
            return nameTypeComboBox.Text == "End" ? secondType : firstType;
        }

        /// <summary>
        /// Builds ten candidate names of the form {moduleCode}-{configuration}-{n}: code PX with
        /// configuration 3 gives PX-3-1 through PX-3-10. The configuration is printed without
        /// padding, unlike the two-digit form sent in the product search.
        /// </summary>
        private List<string> GenerateImageFileNamesForModule(string moduleCode)
        {
            List<string> imageFileNames = new List<string>();

            try
            {
                // Read from the product form's shared selections. If reading it fails, the list
                // stays empty, no image is requested, and the caller adds its placeholder.
                string productConfiguration = ProductFormSelectedValues.ProductConfuguration.ToString();

                // Generate up to 10 image names for the configuration
                for (int j = 1; j <= 10; j++)
                {
                    string imageFileName = $"{moduleCode}-{productConfiguration}-{j}";
                    imageFileNames.Add(imageFileName);
                }
            }
            catch (Exception)
            {
                // Safely catch exceptions
            }

            return imageFileNames;
        }

        /// <summary>
        /// Hands the entered values to PanelConnectionsParameters as the text box strings, so the
        /// digit filter and the Leave clamping are their only checks. The argument order, with
        /// height before width, is the order SetParameters takes and must be kept. Flag falls back
        /// to "0" when the Flag row was never created.
        /// </summary>
        private void MaterialButton1_Click(object sender, EventArgs e)
        {
            // Set parameters
            PanelConnectionsParameters.SetParameters(
                pType,
                parameterTextBoxes["FlangeHeight"].Text,
                parameterTextBoxes["FlangeWidth"].Text,
                parameterTextBoxes["LegBetween"].Text,
                parameterTextBoxes["LegLength"].Text,
                parameterTextBoxes["Length"].Text,
                parameterTextBoxes.ContainsKey("Flag") ? parameterTextBoxes["Flag"].Text : "0"
            );

            // Close and operate the form
            Busbar_2025.Commands.App.UI.Split.SplitUsingNow = false;
            // Raised only after the parameters and the split flag are set, so the external handler
            // sees the final values; the form closes afterwards.
            x.Raise();
            this.Close();
        }

        /// <summary>
        /// Opens the popup with the main box's current image, which may be a placeholder.
        /// </summary>
        private void MainPictureBox_Click(object sender, EventArgs e)
        {
            if (pictureBox1.Image != null)
            {
                ShowImagePopup(pictureBox1.Image);
            }
        }

        /// <summary>
        /// Shows the image in a modal 800 by 600 window that closes on Escape, on a click on the
        /// picture, or through the red close button. The popup's PictureBox displays the same Image
        /// object that the form shows.
        /// </summary>
        private void ShowImagePopup(Image image)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => ShowImagePopup(image)));
                return;
            }

            Form popupForm = new Form
            {
                Text = "Product Image",
                Size = new Size(800, 600),
                StartPosition = FormStartPosition.CenterScreen,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                BackColor = Color.White
            };

            PictureBox popupPictureBox = new PictureBox
            {
                Dock = DockStyle.Fill,
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = image,
                BackColor = Color.White
            };
            // KeyPreview lets the popup form see Escape before the focused child control does, so
            // Escape closes it whichever control has focus.
            popupForm.KeyPreview = true;
            popupForm.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    popupForm.Close();
                }
            };

            popupPictureBox.Click += (s, e) => popupForm.Close();
            popupPictureBox.Cursor = Cursors.Hand;

            Button closeButton = new Button
            {
                Text = "×",
                Size = new Size(30, 30),
                Location = new Point(popupForm.Width - 50, 10),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                BackColor = Color.Red,
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Arial", 12, FontStyle.Bold)
            };
            closeButton.Click += (s, e) => popupForm.Close();

            popupForm.Controls.Add(popupPictureBox);
            popupForm.Controls.Add(closeButton);

            // Blocks until the popup closes, and the parent form stays inactive meanwhile.
            popupForm.ShowDialog();
        }

        /// <summary>
        /// Shows the clicked thumbnail's image in the main box. The Tag index is checked against
        /// moduleImages, so clicking a placeholder thumbnail with no matching loaded image does
        /// nothing.
        /// </summary>
        private void ThumbnailImage_Click(object sender, EventArgs e)
        {
            PictureBox clickedPictureBox = sender as PictureBox;

            if (clickedPictureBox != null && clickedPictureBox.Tag != null)
            {
                int imageIndex = (int)clickedPictureBox.Tag;

                if (imageIndex >= 0 && imageIndex < moduleImages.Count)
                {
                    pictureBox1.Image = moduleImages[imageIndex];
                    currentImageIndex = imageIndex;
                    UpdateThumbnailBorders();
                }
            }
        }

        /// <summary>
        /// Marks the selected thumbnail in two passes. First, every tagged box other than the main
        /// one is reset to a flat border. Then the box whose Tag equals currentImageIndex gets a
        /// raised border, and the loop stops at that first match.
        /// </summary>
        private void UpdateThumbnailBorders()
        {
            foreach (Control control in rightPanel.Controls)
            {
                PictureBox pictureBox = control as PictureBox;
                if (pictureBox != null && pictureBox.Tag != null && pictureBox != pictureBox1)
                {
                    pictureBox.BorderStyle = BorderStyle.FixedSingle;
                }
            }

            foreach (Control control in rightPanel.Controls)
            {
                PictureBox pictureBox = control as PictureBox;
                if (pictureBox != null && pictureBox.Tag != null && pictureBox != pictureBox1)
                {
                    if ((int)pictureBox.Tag == currentImageIndex)
                    {
                        pictureBox.BorderStyle = BorderStyle.Fixed3D;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the loaded characteristics onto the matching rows. Each characteristic's ATNAM is
        /// matched to a parameter through SapName. The value comes from ATWRT, else ATFLV, else 0,
        /// and only whole numbers parse, so 12.5 leaves the default unchanged. Bounds come from the
        /// first constraint's MIN_D and MAX_D. The text box gets the default without clamping, and
        /// the Leave handler applies the new bounds later.
        /// </summary>
        private void SetTextBoxesSapData(Product product)
        {
            // A null result shows a message and leaves every row as it was.
            if (product == null)
            {
                MessageBox.Show("null product");
                return;
            }

            foreach (var characteristic in product.Characteristics)
            {
                // Find parameter key by SapName
                string paramKey = GetParameterKey(characteristic.ATNAM);
                // Characteristics whose name matches no SapName are ignored. Because Length's
                // SapName is set just before this runs, the Length row is filled from UZUNLUK or
                // YUVARLAK depending on the product.
                if (!string.IsNullOrEmpty(paramKey) && parameterInfos.ContainsKey(paramKey))
                {
                    ParameterInfo info = parameterInfos[paramKey];

                    // Set default value
                    if (int.TryParse(
                        !string.IsNullOrWhiteSpace(characteristic.ATWRT) ? characteristic.ATWRT :
                        !string.IsNullOrWhiteSpace(characteristic.ATFLV) ? characteristic.ATFLV :
                        "0", out int value))
                    {
                        info.DefaultValue = value;
                    }

                    // Set min-max values
                    if (characteristic.Constraints != null && characteristic.Constraints.Any())
                    {
                        // Only the first constraint counts; an empty or non-integer MIN_D or MAX_D
                        // keeps the current bound.
                        var constraint = characteristic.Constraints.First();

                        if (!string.IsNullOrWhiteSpace(constraint.MIN_D) &&
                            int.TryParse(constraint.MIN_D, out int minValue))
                        {
                            info.MinValue = minValue;
                        }

                        if (!string.IsNullOrWhiteSpace(constraint.MAX_D) &&
                            int.TryParse(constraint.MAX_D, out int maxValue))
                        {
                            info.MaxValue = maxValue;
                        }
                    }

                    // Update TextBox
                    if (parameterTextBoxes.ContainsKey(paramKey))
                    {
                        // Parameters without a built row, such as Flag on keyword products, still
                        // get their info updated, but no text changes.
                        parameterTextBoxes[paramKey].Text = info.DefaultValue.ToString();

                        // Update min-max labels
                        if (minValueLabels.ContainsKey(paramKey))
                        {
                            minValueLabels[paramKey].Text = info.MinValue.ToString();
                        }
                        if (maxValueLabels.ContainsKey(paramKey))
                        {
                            maxValueLabels[paramKey].Text = info.MaxValue.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the parameter key whose SapName equals the given name exactly, with case counted.
        /// It returns an empty string when nothing matches, which the caller treats as no
        /// parameter.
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

        // Asynchronous data loading with background loading screen
        private async void LoadProductDataAsync()
        {
            // Show loading screen immediately - on UI thread but before async work
            LoadingForm loadingForm = new LoadingForm();

            // Create a separate task to initialize and show the loading screen
            Task.Run(() =>
            {
                // The loading form is shown through Invoke from a pool thread, with this form as
                // its owner. This task is not awaited, so the steps below start without waiting
                // for it.
                this.Invoke(new Action(() => {
                    loadingForm.Show(this);
                    loadingForm.BringToFront();
                }));
            });

            try
            {
                // Brief wait to make sure the UI renders
                await Task.Delay(100);

                // Update progress display
                this.Invoke(new Action(() => {
                    // Code after an await resumes on the UI thread, where Invoke runs the delegate
                    // directly, so these status updates work from either thread.
                    loadingForm.UpdateStatus("SAP data is being retrieved...");
                }));

                // Get SAP data
                var product = await GetProductSapData();

                // Update progress display
                this.Invoke(new Action(() => {
                    // Images are loaded before the selector and Length settings below are applied,
                    // so the first download uses the selector's initial Start choice, or the first
                    // module code part when there is no selector.
                    loadingForm.UpdateStatus("Module images are being loaded...");
                }));

                // Load images
                await LoadModuleImages();

                // Update progress display
                this.Invoke(new Action(() => {
                    loadingForm.UpdateStatus("Data successfully loaded, preparing form...");
                }));

                // Wait a bit longer so the user can see the completion message
                await Task.Delay(500);

                // Update the UI
                this.Invoke(new Action(() => {
                    // Rebuild visible parameters based on product name
                    string productName = selectedProduct["product_name"]?.ToString() ?? string.Empty;

                    // Check product name containing lengthKeywords
                    if (lengthKeywords.Any(k => productName.Contains(k)))
                    {
                        // Length parameter
                        parameterInfos["Length"].Hint = "Length";
                        // For keyword products, Length keeps its plain-length mapping, so
                        // SetTextBoxesSapData below fills it from UZUNLUK.
                        parameterInfos["Length"].SapName = "UZUNLUK";  // SAP name change as well
                        pType = PanelTypes.Uzunluk;
                        // The rebuild that follows creates fresh text boxes before
                        // SetTextBoxesSapData runs, so the loaded values land in the new boxes
                        // rather than the discarded ones.
                        PanelConnectionsParameters.pType = PanelTypes.Uzunluk;

                        // Hide Flag
                        parameterInfos["Flag"].IsVisible = false;

                        // Hide ComboBox
                        if (nameTypeComboBox != null)
                        {
                            // Runs only if a selector was created. It and its caption are hidden,
                            // and for these products the rebuild does not create a new one.
                            nameTypeComboBox.Visible = false;

                            // Hide label
                            foreach (Control control in leftPanel.Controls)
                            {
                                Label label = control as Label;
                                // Found by its text, so this string must match the caption set in
                                // CreateTypeSelector.
                                if (label != null && label.Text == "Connection Type:")
                                {
                                    label.Visible = false;
                                    break;
                                }
                            }
                        }

                        // Rebuild controls
                        RecreateControlsWithVisibilityUpdate();
                    }
                    else
                    {
                        // Always default values for non-special products
                        if (nameTypeComboBox != null)
                        {
                            nameTypeComboBox.Visible = true;
                            // The selector already holds Start from CreateTypeSelector, and
                            // assigning the same item raises no SelectedIndexChanged, so the Start
                            // settings are applied by hand below.
                            nameTypeComboBox.SelectedItem = "Start";

                            // Show label
                            foreach (Control control in leftPanel.Controls)
                            {
                                Label label = control as Label;
                                if (label != null && label.Text == "Connection Type:")
                                {
                                    label.Visible = true;
                                    break;
                                }
                            }
                        }

                        // Set default parameters manually (for non-special products)
                        parameterInfos["Length"].Hint = "Round(O)";
                        // Matches what NameType_SelectedIndexChanged does for Start, so
                        // SetTextBoxesSapData fills Length from YUVARLAK.
                        parameterInfos["Length"].SapName = "YUVARLAK";
                        pType = PanelTypes.Yuvarlak;
                        PanelConnectionsParameters.pType = PanelTypes.Yuvarlak;
                    }

                    // Update TextBoxes with SAP data
                    SetTextBoxesSapData(product);

                    // Keep the family name for editing
                    familyName = productName;

                    // Setup image controls
                    SetupImageControls();
                }));
            }
            catch (Exception ex)
            {
                // Invoke needs a live window handle, so the error is shown only while the form
                // still has one.
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    this.Invoke(new Action(() => {
                        MessageBox.Show($"Error during data loading: {ex.Message}", "Error");
                    }));
                }
            }
            finally
            {
                // Close loading screen in any case - on UI thread
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    // Closing and disposing go through Invoke because the loading form belongs to
                    // the UI thread; if this form is gone, the loading form is only disposed.
                    this.Invoke(new Action(() => {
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

        // Rebuild controls after visibility changes
        private void RecreateControlsWithVisibilityUpdate()
        {
            // Clear the current controls
            materialCard1.Controls.Clear();

            // Calculate the panel height again
            int visibleParameterCount = GetVisibleParameterCount();
            // Rebuilds the whole layout after the keyword branch in LoadProductDataAsync. For a
            // keyword product, five rows and no selector give 60 + 0 + 200 + 30 = 290, raised to
            // the 350 floor. The form height of 550 sits inside the 550 to 900 clamp, and the form
            // becomes 880 wide with a 400-wide right panel.
            int headerHeight = 60;
            int typeSelectorHeight = 45;
            int parameterHeight = 35;
            int parameterSpacing = 5;
            int buttonContainerHeight = 30;

            // Will be used for ComboBox visibility update
            string productName = selectedProduct?["product_name"]?.ToString() ?? "";
            // Computed from the product name here, unlike in the first build, so no selector space
            // is reserved for keyword products.
            bool shouldShowTypeSelector = !lengthKeywords.Any(k => productName.Contains(k));

            int totalHeight = headerHeight +
                             (shouldShowTypeSelector ? typeSelectorHeight + 10 : 0) +
                             (visibleParameterCount * (parameterHeight + parameterSpacing)) +
                             buttonContainerHeight;

            int panelHeight = Math.Max(350, totalHeight);

            // Recreate panels
            leftPanel = new Panel
            {
                Location = new Point(10, 10),
                Size = new Size(420, panelHeight),  // Dynamic height
                BackColor = Color.FromArgb(66, 66, 66),
                BorderStyle = BorderStyle.FixedSingle
            };

            // At 400 wide and 350 high, the main image works out to min(380, 250 - 60) = 190
            // pixels, centred at x 105, with the thumbnails at y 258.
            rightPanel = new Panel
            {
                Location = new Point(440, 10),
                Size = new Size(400, panelHeight),  // Dynamic height
                BackColor = Color.FromArgb(66, 66, 66),
                BorderStyle = BorderStyle.FixedSingle
            };

            // The section builders run again on the new panels, so the lookups point at the new
            // rows and CreateImageSection puts fresh placeholders in the image area.
            CreateParametersSection();
            CreateImageSection();
            CreateInsertButton(panelHeight);

            materialCard1.Controls.Add(leftPanel);
            materialCard1.Controls.Add(rightPanel);

            // Adjust height of the form
            int formPadding = 100;
            int buttonHeight = 100;
            int totalFormHeight = panelHeight + formPadding + buttonHeight;

            // Ensure min and max heights
            int minHeight = 550;
            int maxHeight = 900;
            totalFormHeight = Math.Max(minHeight, Math.Min(maxHeight, totalFormHeight));

            this.Size = new Size(880, totalFormHeight);

            // Restores the images loaded before the rebuild into the new image area.
            if (moduleImages.Count > 0)
            {
                SetupImageControls();
            }
        }

        /// <summary>
        /// Connection type passed to PanelConnectionsParameters: Uzunluk for keyword products,
        /// Yuvarlak for Start and Ay for End, with underlying values 0, 1 and 2.
        /// </summary>
        public enum PanelTypes
        {
            Uzunluk,
            Yuvarlak,
            Ay
        }

        /// <summary>
        /// Builds the product search from the module code and the product form's selections, and
        /// returns the matching product. For a dashed code only the text before the first dash is
        /// sent, so A-B becomes A. Material 1 picks the first conductor text and any other value
        /// picks the second. Current 630 becomes "630 A", and the busbar code and configuration are
        /// padded to two digits, so 5 becomes 05 and 12 stays 12.
        /// </summary>
        private async Task<Product> GetProductSapData()
        {
            string moduleCode = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;
            string baseModuleCode = moduleCode;

            if (moduleCode.Contains("-"))
            {
                baseModuleCode = moduleCode.Split('-')[0];
            }

            ProductSearchRequest productRequest = new ProductSearchRequest
            {
                ModulKodu = baseModuleCode,
                IletkenCinsi = ProductFormSelectedValues.ProductMaterial == 1 ? "Alüminyum" : "Bakır",
                AkimTanimi = $"{ProductFormSelectedValues.ProductAmper} A",
                AnmaAkimi = ProductFormSelectedValues.ProductBusbarCode < 10
                    ? $"0{ProductFormSelectedValues.ProductBusbarCode}"
                    : $"{ProductFormSelectedValues.ProductBusbarCode}",
                IletkenSayisi = ProductFormSelectedValues.ProductConfuguration < 10
                    ? $"0{ProductFormSelectedValues.ProductConfuguration}"
                    : $"{ProductFormSelectedValues.ProductConfuguration}"
            };

            // Errors from the search are not caught here and surface in the catch of
            // LoadProductDataAsync.
            return await apiClient.SearchProductAsync(productRequest);
        }

        /// <summary>
        /// Uses the same download procedure as LoadModuleImagesForType during the initial load:
        /// names 1 to 10, five extensions each, stopping at the first missing number, with a
        /// placeholder when nothing loads.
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

                // Get the module code for the current type
                string moduleCode = GetModuleCodeForCurrentType();
                if (string.IsNullOrEmpty(moduleCode))
                {
                    moduleImages.Add(CreatePlaceholderImage("No Module"));
                    return;
                }

                // Get the image file names
                List<string> imageFileNames = GenerateImageFileNamesForModule(moduleCode);

                // Extensions to check
                string[] extensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

                foreach (string fileName in imageFileNames)
                {
                    bool imageLoaded = false;
                    foreach (string ext in extensions)
                    {
                        try
                        {
                            string fullFileName = fileName + ext;
                            string imageUrl = basePath.EndsWith("/") ? basePath + fullFileName : basePath + "/" + fullFileName;

                            // Each attempt is a separate HTTP request, so a missing number can
                            // cost up to five failed requests before the search stops.
                            var bytes = await httpClient.GetByteArrayAsync(imageUrl);
                            using (var ms = new MemoryStream(bytes))
                            {
                                // The decoded image still depends on the MemoryStream disposed at
                                // the end of this block, which is why a separate Bitmap is stored.
                                Image originalImage = Image.FromStream(ms);

                                // Create a new copy for memory safety
                                Bitmap bitmap = new Bitmap(originalImage);
                                moduleImages.Add(bitmap);
                                imageLoaded = true;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // Try next extension
                            continue;
                        }
                    }

                    // Stop at the first image that couldn't be loaded
                    if (!imageLoaded)
                    {
                        break;
                    }
                }

                // If no images found, add placeholder
                if (moduleImages.Count == 0)
                {
                    moduleImages.Add(CreatePlaceholderImage("No Image"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Image loading error: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds candidate image names for every part of the module code. A-B with configuration 2
        /// gives A-2-1 to A-2-10 followed by B-2-1 to B-2-10, twenty names; a code without a dash
        /// gives ten, and an empty code returns an empty list.
        /// </summary>
        private List<string> GenerateImageFileNames()
        {
            List<string> imageFileNames = new List<string>();

            try
            {
                string moduleCode = selectedProduct["moduleCode"]?.ToString() ?? string.Empty;
                int productConfiguration = ProductFormSelectedValues.ProductConfuguration;

                if (string.IsNullOrEmpty(moduleCode))
                    return imageFileNames;

                // For module codes with "-", generate names for each part
                if (moduleCode.Contains("-"))
                {
                    string[] codeltrParts = moduleCode.Split('-');

                    foreach (string part in codeltrParts)
                    {
                        string trimmedPart = part.Trim();

                        // Generate images for each type
                        for (int j = 1; j <= 10; j++)
                        {
                            string imageFileName = $"{trimmedPart}-{productConfiguration}-{j}";
                            imageFileNames.Add(imageFileName);
                        }
                    }
                }
                else
                {
                    // For normal module codes, generate images based on configuration
                    for (int j = 1; j <= 10; j++)
                    {
                        string imageFileName = $"{moduleCode}-{productConfiguration}-{j}";
                        imageFileNames.Add(imageFileName);
                    }
                }
            }
            catch (Exception)
            {
                // Safely catch exceptions
            }

            return imageFileNames;
        }

        /// <summary>
        /// Draws a 200 by 150 white bitmap with the text in gray at (10, 10) and a light gray
        /// frame. The rectangle is 199 by 149 because DrawRectangle with a one-pixel pen covers the
        /// width plus one pixel, so the frame ends on the bitmap's last row and column. The caller
        /// owns the returned bitmap.
        /// </summary>
        private Image CreatePlaceholderImage(string text)
        {
            Bitmap bmp = new Bitmap(200, 150);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawString(text, SystemFonts.DefaultFont, Brushes.Gray, 10, 10);
                g.DrawRectangle(Pens.LightGray, 0, 0, 199, 149);
            }
            return bmp;
        }

        /// <summary>
        /// Shows the loaded images if any exist, otherwise a No Image placeholder in the main box;
        /// any error is reported in a message box.
        /// </summary>
        private void SetupImageControls()
        {
            try
            {
                // Update thumbnails for loaded images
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
                MessageBox.Show("Image setup error: " + ex.Message);
            }
        }

        #region MaterialSkin
        /// <summary>
        /// Needs velverenHeader1 from InitializeComponent, since its switch and label are passed to
        /// MaterialSkinInitializer together with an 880 by 800 size.
        /// </summary>
        private void MaterialSkinInitialize()
        {
            MaterialSkinInitializer MaterialSkinInitializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new System.Drawing.Size(880, 800));
            MaterialSkinInitializer.Initialize();
        }
        #endregion

        private void GeneralInitialize()
        {
            // The header title is looked up through Language.Query from the clicked button's name,
            // with line breaks turned into spaces first, so a name split over two lines is looked
            // up as one line. This replaces the title set in InitializeComponent.
            velverenHeader1.FormHeaderName = Language.Query(Busbar_2025.Commands.App.UI.InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "));
        }

        /// <summary>
        /// Disposes the components container when disposing, then lets the base form dispose its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the header docked at the top and the card filling the rest, with layout
        /// suspended while the properties are set. The client size and header title set here are
        /// replaced later by CreateCustomControls and GeneralInitialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.velverenHeader1 = new VELVERENHeader();
            this.materialCard1 = new MaterialCard();
            this.SuspendLayout();
            // 
            // velverenHeader1
            // 
            this.velverenHeader1.Dock = DockStyle.Top;
            this.velverenHeader1.FormHeaderName = "Element Edit Form";
            this.velverenHeader1.Location = new Point(3, 24);
            this.velverenHeader1.Name = "velverenHeader1";
            this.velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            this.velverenHeader1.Size = new Size(694, 100);
            this.velverenHeader1.TabIndex = 0;
            this.velverenHeader1.WebPage = "https://vendor.example/";
            // 
            // materialCard1
            // 
            this.materialCard1.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard1.Depth = 0;
            this.materialCard1.Dock = DockStyle.Fill;
            this.materialCard1.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new Point(3, 124);
            this.materialCard1.Margin = new Padding(14);
            this.materialCard1.MouseState = MaterialSkinFiles.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(14);
            this.materialCard1.Size = new Size(694, 473);
            this.materialCard1.TabIndex = 1;
            // 
            // ElementEditForm_ForPanelCons
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(700, 600);
            this.Controls.Add(this.materialCard1);
            this.Controls.Add(this.velverenHeader1);
            this.FormStyle = MaterialForm.FormStyles.ActionBar_None;
            this.Name = "ElementEditForm_ForPanelCons";
            this.Padding = new Padding(3, 24, 3, 3);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ElementEditForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Mutable settings for one parameter. The row builder and its Leave handler read the same
        /// instance that the type selector and SetTextBoxesSapData update, so changes take effect
        /// without rebuilding rows.
        /// </summary>
        public class ParameterInfo
        {
            public string DisplayName { get; set; }
            /// <summary>
            /// Compared exactly with a characteristic's ATNAM in GetParameterKey.
            /// </summary>
            public string SapName { get; set; }
            /// <summary>
            /// MinValue and MaxValue are inclusive bounds used by the Leave clamp.
            /// </summary>
            public int MinValue { get; set; }
            public int MaxValue { get; set; }
            /// <summary>
            /// Written into new text boxes and used when input cannot be parsed.
            /// </summary>
            public int DefaultValue { get; set; }
            public bool IsVisible { get; set; }
            /// <summary>
            /// Text shown in the Length row's label after a type change.
            /// </summary>
            public string Hint { get; set; }
        }
    }
}
