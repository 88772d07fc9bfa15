/*
 * Collects the settings for a parameter-based view filter in a MaterialSkin dialog inside Revit
 * and passes them on through an external event. On load it fills the view list, four fixed
 * conditions and a parameter list built from string parameters on sample elements, and sets the
 * colour to red. Picking an element hides the form for the model pick, then enables the parameter
 * panel and adds that element's string parameter names. Create checks the inputs, copies the
 * control values into FilterData, falls back to the current selection if nothing was picked, then
 * raises the event and closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using MaterialSkin.Controls;
using MaterialSkin;
using static Busbar_2019_2020_2021.Commands.Helper;
using Busbar_2019_2020_2021.UserForms.Components;
using Busbar_2019_2020_2021.Commands;

namespace Busbar_2019_2020_2021.UserForms
{
    public partial class RouteFilterForm : MaterialForm
    {
        /// <summary>
        /// Raised only by the create button, after FilterData is complete; the handler bound to it
        /// does the model work, not this form.
        /// </summary>
        private ExternalEvent _externalEvent;
        private UIApplication _uiApp;
        private Document _doc;
        /// <summary>
        /// Set by the pick button or, failing that, from the first id of the current selection when
        /// Create is pressed; it stays null if neither gives an element.
        /// </summary>
        private Element _selectedElement;

        /// <summary>
        /// Public getter so the code that built the form and event can read the values; each form
        /// gets a new instance.
        /// </summary>
        public RouteFilterData FilterData { get; private set; }

        public RouteFilterForm(ExternalEvent e, UIApplication a)
        {
            _externalEvent = e;
            _uiApp = a;
            // The document is captured once, so views and parameters come from the document that
            // was active when the form was created.
            _doc = a.ActiveUIDocument.Document;
            FilterData = new RouteFilterData();
            InitializeComponent();
            // Must follow InitializeComponent because it uses controls inside the header
            // component.
            MaterialSkinInitialize();
        }

        private void MaterialSkinInitialize()
        {
            var materialSkinInitializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel,new Size(600,830));
            materialSkinInitializer.Initialize();
        }

        private void RouteFilterForm_Load(object sender, EventArgs e)
        {
            PopulateViews();
            PopulateConditions();
            PopulateCategoryParameters();
            // Sets the swatch and FilterData.Color together, so Create works even if the colour
            // dialog is never opened.
            pnlColor.BackColor = Color.Red;
            FilterData.Color = Color.Red;
        }

        private void PopulateViews()
        {
            // Skips templates and keeps only floor plans, ceiling plans and 3D views, sorted by
            // name; binding View objects makes SelectedItem a View while DisplayMember shows its
            // Name.
            var views = new FilteredElementCollector(_doc)
                .OfClass(typeof(View))
                .Cast<View>()
                .Where(v => !v.IsTemplate && (v.ViewType == ViewType.FloorPlan || v.ViewType == ViewType.CeilingPlan || v.ViewType == ViewType.ThreeD))
                .OrderBy(v => v.Name)
                .ToList();

            cmbViews.DataSource = views;
            cmbViews.DisplayMember = "Name";
        }

        private void PopulateConditions()
        {
            cmbConditions.Items.Clear();
            cmbConditions.Items.Add("Equals");
            cmbConditions.Items.Add("Contains");
            cmbConditions.Items.Add("Begins with");
            cmbConditions.Items.Add("Ends with");
            // Selecting index 0 keeps SelectedItem non-null, which the create handler relies on
            // when it calls ToString on it unchecked.
            cmbConditions.SelectedIndex = 0;
        }

        private void PopulateCategoryParameters()
        {
            cmbParameters.Items.Clear();
            // Only the first instance of each category is read, so a category with no instances
            // adds nothing; the HashSet stores a name found in several categories once.
            var categories = new List<BuiltInCategory>
            {
                BuiltInCategory.OST_DuctSystem,
                BuiltInCategory.OST_DuctCurves,
                BuiltInCategory.OST_DuctFitting,
                BuiltInCategory.OST_DuctAccessory,
                BuiltInCategory.OST_DuctTerminal,
                BuiltInCategory.OST_FlexDuctCurves,
                BuiltInCategory.OST_ElectricalEquipment,
                BuiltInCategory.OST_ElectricalFixtures
            };

            var paramNames = new HashSet<string>();
            foreach (var cat in categories)
            {
                var firstElem = new FilteredElementCollector(_doc)
                    .OfCategory(cat)
                    .WhereElementIsNotElementType()
                    .FirstOrDefault();

                if (firstElem != null)
                {
                    foreach (Parameter p in firstElem.Parameters)
                    {
                        if (p.StorageType == StorageType.String && !string.IsNullOrEmpty(p.Definition.Name))
                        {
                            paramNames.Add(p.Definition.Name);
                        }
                    }
                }
            }

            var sortedNames = paramNames.OrderBy(n => n).ToList();
            foreach (var name in sortedNames)
            {
                cmbParameters.Items.Add(name);
            }

            // If no listed category has instances the list stays empty, and Create refuses until a
            // picked element adds names.
            if (cmbParameters.Items.Count > 0) cmbParameters.SelectedIndex = 0;
        }

        private void btnSelectElement_Click(object sender, EventArgs e)
        {
            // Hidden so the user can click in the model; the finally block shows the form again
            // whether the pick succeeds, is cancelled or throws.
            this.Hide();
            try
            {
                // Intercept selection and get element
                var reference = _uiApp.ActiveUIDocument.Selection.PickObject(
                    Autodesk.Revit.UI.Selection.ObjectType.Element,
                    "Select an element to extract more parameters");
                
                _selectedElement = _doc.GetElement(reference);

                if (_selectedElement != null)
                {
                    // The panel is disabled at design time, so parameter, value, colour and create
                    // controls become usable only after a successful pick.
                    pnlParameterSection.Enabled = true;
                    PopulateParameters(_selectedElement);
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Selection cancelled by user
            }
            finally
            {
                this.Show();
            }
        }
        /// <summary>
        /// Appends instead of replacing so the names loaded from the categories stay available; new
        /// names are sorted only among themselves, e.g. existing [A, C] plus element names [B, C]
        /// gives [A, C, B].
        /// </summary>
        private void PopulateParameters(Element elem)
        {
            // Mevcut parametreleri de hatırlayalım (listeyi temizlemeyelim, sonuna ekleyelim)
            var existingItems = cmbParameters.Items.Cast<string>().ToList();
            
            // Seçilen elemandaki String parametreleri ayıkla
            var newParams = elem.Parameters.Cast<Parameter>()
                .Where(p => p.StorageType == StorageType.String)
                .Select(p => p.Definition.Name)
                .Distinct()
                .Where(name => !existingItems.Contains(name)) // Zaten listede varsa ekleme
                .OrderBy(n => n)
                .ToList();

            foreach (var p in newParams)
            {
                cmbParameters.Items.Add(p);
            }
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog; cancelling leaves the current colour unchanged.
            using (ColorDialog cd = new ColorDialog())
            {
                if (cd.ShowDialog() == DialogResult.OK)
                {
                    pnlColor.BackColor = cd.Color;
                    FilterData.Color = cd.Color;
                }
            }
        }

        private void btnCreateFilter_Click(object sender, EventArgs e)
        {
            // An empty value is rejected but an empty filter name is accepted; no condition check
            // is needed because one is always preselected.
            if (cmbViews.SelectedItem == null || cmbParameters.SelectedItem == null || string.IsNullOrEmpty(txtValue.Text))
            {
                MessageBox.Show("Please fill all required fields.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            FilterData.SelectedView = cmbViews.SelectedItem as View;
            FilterData.ParameterName = cmbParameters.SelectedItem.ToString();
            FilterData.Condition = cmbConditions.SelectedItem.ToString();
            FilterData.Value = txtValue.Text;
            FilterData.FilterName = txtFilterName.Text;
            FilterData.ApplyToConnected = chkApplyToConnected.Checked;
            FilterData.ApplyToAllViews = chkAllViews.Checked;

            // Seçilen elemanı yakala (Eğer "Select Element" butonu ile seçilmediyse mevcut seçimden al)
            if (_selectedElement == null)
            {
                // Only the first id of the current selection is used when several elements are
                // selected.
                var selectedIds = _uiApp.ActiveUIDocument.Selection.GetElementIds();
                if (selectedIds.Count > 0)
                {
                    _selectedElement = _doc.GetElement(selectedIds.First());
                }
            }

            // The Helper's ElementControl decides whether the element is accepted; on rejection
            // the form stays open with FilterData already partly filled.
            if (_selectedElement == null || !ElementControl(_selectedElement))
            {
                MessageBox.Show("Please select a valid Busbar/Duct element before creating the filter.", "Selection Required", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            FilterData.BaseElement = _selectedElement;
            // BaseElement is set before Raise so that FilterData is fully set when the event is
            // raised; the form then closes.
            _externalEvent.Raise();
            this.Close();
        }
        /// <summary>
        /// Places the MaterialForm to the center of the screen when Shown.
        /// </summary>
        private void RouteFilterForm_Shown(object sender, EventArgs e)
        {
            this.CenterToScreen();
        }
    }
}
