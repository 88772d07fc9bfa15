/*
 * Collects a view, a string parameter name, a match condition, a value, a color and two flags into
 * FilterData for a filter on busbar or duct elements. On load it fills the view list, the fixed
 * condition list and parameter names taken from sample elements of several duct and electrical
 * categories. Picking an element enables the parameter panel and adds that element's string
 * parameter names. The create button checks the inputs, needs an element that passes
 * Helper.ElementControl, fills FilterData, then raises the external event and closes the form.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI.Selection;
using Color = System.Drawing.Color;
using View = Autodesk.Revit.DB.View;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

using Busbar_2025.UserForms.Components;

namespace Busbar_2025.UserForms
{
    public partial class RouteFilterForm : MaterialForm
    {
        /// <summary>
        /// Raised only after FilterData is complete; the shown code itself never edits the model.
        /// </summary>
        private ExternalEvent _externalEvent;
        private UIApplication _uiApp;
        private Document _doc;
        /// <summary>
        /// Stays null until a pick succeeds or the create click finds an element in the current
        /// Revit selection.
        /// </summary>
        private Element _selectedElement;

        /// <summary>
        /// Load sets only Color; every other field is written on the create click.
        /// </summary>
        public RouteFilterData FilterData { get; private set; }

        public RouteFilterForm(ExternalEvent e, UIApplication a)
        {
            _externalEvent = e;
            _uiApp = a;
            // Read once here, so an active UI document must exist when the form is built.
            _doc = a.ActiveUIDocument.Document;
            FilterData = new RouteFilterData();
            // Must run before MaterialSkinInitialize, which reads controls of velverenHeader1 that
            // are created here.
            InitializeComponent();
            MaterialSkinInitialize();
        }

        private void MaterialSkinInitialize()
        {
            // Initialize MaterialSkinForm and Theming Manager 
            MaterialSkinInitializer skinInitializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new System.Drawing.Size(600, 830));
            skinInitializer.Initialize();

        }

        private void RouteFilterForm_Load(object sender, EventArgs e)
        {
            PopulateViews();
            PopulateConditions();
            PopulateCategoryParameters();
            // Panel and FilterData are set together, so a filter made without opening the color
            // dialog uses red.
            pnlColor.BackColor = Color.Red;
            FilterData.Color = Color.Red;
        }

        private void PopulateViews()
        {
            // Keeps non-template floor, ceiling and 3D views, sorted by name.
            var views = new FilteredElementCollector(_doc)
                .OfClass(typeof(View))
                .Cast<View>()
                .Where(v => !v.IsTemplate && (v.ViewType == ViewType.FloorPlan || v.ViewType == ViewType.ThreeD || v.ViewType == ViewType.CeilingPlan))
                .OrderBy(v => v.Name)
                .ToList();
            // Bound as a data source, so SelectedItem is the View object itself, which the create
            // click casts back.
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
            cmbConditions.SelectedIndex = 0;
        }

        private void PopulateCategoryParameters()
        {
            cmbParameters.Items.Clear();
            List<BuiltInCategory> pipeCats = new List<BuiltInCategory>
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

            // Gathers string parameter names from the first instance of each category; categories
            // with no instances add nothing, and the set drops names shared across categories.
            HashSet<string> pNames = new HashSet<string>();
            foreach (var cat in pipeCats)
            {
                Element e = new FilteredElementCollector(_doc)
                    .OfCategory(cat)
                    .WhereElementIsNotElementType()
                    .FirstOrDefault();
                if (e != null)
                {
                    foreach (Parameter p in e.Parameters)
                    {
                        if (p.StorageType == StorageType.String && !string.IsNullOrEmpty(p.Definition.Name))
                        {
                            pNames.Add(p.Definition.Name);
                        }
                    }
                }
            }

            foreach (var n in pNames.OrderBy(n => n).ToList())
            {
                cmbParameters.Items.Add(n);
            }
            // In a model with none of these elements the list stays empty with no selection, and
            // the create click then rejects the form.
            if (cmbParameters.Items.Count > 0)
            {
                cmbParameters.SelectedIndex = 0;
            }
        }

        private void btnSelectElement_Click(object sender, EventArgs e)
        {
            // Hidden so the user can pick in the model; the finally block shows the form again
            // even when Esc cancels the pick, and that cancellation is swallowed.
            this.Hide();
            try
            {
                Reference r = _uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, "Select an element to extract more parameters");
                _selectedElement = _doc.GetElement(r);
                if (_selectedElement != null)
                {
                    // The panel starts disabled in the designer and is only enabled after a
                    // successful pick.
                    pnlParameterSection.Enabled = true;
                    PopulateParameters(_selectedElement);
                }
            }
            catch (OperationCanceledException) { }
            finally
            {
                this.Show();
            }
        }

        private void PopulateParameters(Element elem)
        {
            // Only names not already listed are added, sorted after the existing ones: with {A, C}
            // listed and an element holding C and B, the list becomes {A, C, B}.
            List<string> existingItems = cmbParameters.Items.Cast<string>().ToList();
            var newParams = elem.Parameters.Cast<Parameter>()
                .Where(p => p.StorageType == StorageType.String)
                .Select(p => p.Definition.Name)
                .Distinct()
                .Where(name => !existingItems.Contains(name))
                .OrderBy(n => n)
                .ToList();

            foreach (var n in newParams) cmbParameters.Items.Add(n);
        }


        private void btnColor_Click(object sender, EventArgs e)
        {
            // The dialog is disposed after use, and Cancel keeps the previous color.
            using (ColorDialog colorDlg = new ColorDialog())
            {
                if (colorDlg.ShowDialog() == DialogResult.OK)
                {
                    pnlColor.BackColor = colorDlg.Color;
                    FilterData.Color = colorDlg.Color;
                }
            }
        }

        private void btnCreateFilter_Click(object sender, EventArgs e)
        {
            // The filter name is optional, and the condition always has a selection from
            // PopulateConditions.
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

            // Auto-capture valid selection if directly clicked without explicitly populating
            if (_selectedElement == null)
            {
                // With no picked element, the first id of the current Revit selection is used
                // instead.
                var sels = _uiApp.ActiveUIDocument.Selection.GetElementIds();
                if (sels.Count > 0)
                    _selectedElement = _doc.GetElement(sels.First());
            }

            // FilterData fields are already written here, so a rejected attempt leaves them filled
            // but raises no event.
            if (_selectedElement == null || !Helper.ElementControl(_selectedElement))
            {
                MessageBox.Show("Please select a valid Busbar/Duct element before creating the filter.", "Selection Required", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            FilterData.BaseElement = _selectedElement;

            // Raise only queues the event, so FilterData must be fully set before this point.
            _externalEvent.Raise();
            this.Close();
        }

        private void RouteFilterForm_Shown(object sender, EventArgs e)
        {
            CenterToScreen();
        }
    }
}
