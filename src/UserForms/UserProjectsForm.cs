/*
 * Manages a user's projects in a Revit window. A grid lists the projects fetched from a remote
 * service for the email stored in a local file, and a detail card below it shows the selected row.
 * Sector, country and city names come from lookup lists on ImportantJsons, and the code converts
 * between those names and the ids the service stores. The form switches between View, Edit and
 * AddNew modes; outside View the grid selection is pinned to the row that was current on entry.
 * Save posts an add or update request and then reloads the grid. Select and Close records the
 * chosen row as the active project and closes the form, either with a dialog result or by raising
 * a Revit external event.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.MaterialSkinFiles.Controls;
using Busbar_2025.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2025.UserForms
{
    public partial class UserProjectsForm : MaterialForm
    {
        /// <summary>
        /// In each pair, Name is the grid column name that every Cells[...] lookup uses as its key,
        /// and Header is the visible caption. The order must match the values passed to Rows.Add in
        /// InsertProjectValues, because that call fills cells by position.
        /// </summary>
        private readonly (string Name, string Header)[] _columns = new[]
        {
            ("id", "ID"),
            ("project_name", "Project Name"),
            ("project_number", "Project Number"),
            ("project_coordinator", "Project Coordinator"),
            ("project_sector", "Project Sector"),
            ("project_city", "Project City"),
            ("project_country", "Project Country"),
            ("project_description", "Project Description"),
            ("createdAt", "Created"),
            ("updatedAt", "Updated")
        };

        private ToolTip toolTip;
        /// <summary>
        /// True while DataGridView1_SelectionChanged is moving the selection back to the locked
        /// row. Setting CurrentCell there raises SelectionChanged again, and this flag stops that
        /// nested call from acting.
        /// </summary>
        private bool isLockingSelection = false;
        /// <summary>
        /// While true, the second country SelectedIndexChanged handler ignores changes. This lets
        /// code that sets country and city together control the order itself: select the country,
        /// reload its cities, then select the city.
        /// </summary>
        private bool _suspendCountryCityBinding = false;
        /// <summary>
        /// Set for the whole run of PopulateDetailsFromRow, so a nested call made while it fills
        /// the controls returns at once.
        /// </summary>
        private bool _isPopulatingDetails = false;
        /// <summary>
        /// Raw ids from the selected row's ProjectIds tag. They are copied when details are shown
        /// and reset to empty by ClearFormControls. Save does not read them; it looks the ids up
        /// again from the combo box text.
        /// </summary>
        private string currentSectorId = "";
        private string currentCityId = "";
        private string currentCountryId = "";
        /// <summary>
        /// Row index pinned while editing or adding. -1 means no pin, which is the value in View
        /// mode and also when no row was current at the moment the mode changed.
        /// </summary>
        private int lockedRowIndex = -1;
        /// <summary>
        /// Set only by the constructor that takes it, and raised by Select and Close when the form
        /// was opened from Build.
        /// </summary>
        private ExternalEvent externalEvent;
        private UIApplication uiApplication;

        /// <summary>
        /// Starts in View and changes only through SetFormMode, which keeps the button states,
        /// control visibility and lockedRowIndex consistent with it.
        /// </summary>
        private FormMode currentMode = FormMode.View;
        /// <summary>
        /// Id of the project being edited; empty in View and AddNew. Save sends it as project_id on
        /// update and uses it to exclude the edited row from the duplicate checks.
        /// </summary>
        private string editingProjectId = "";

        /// <summary>
        /// Per-row holder stored in DataGridViewRow.Tag. It keeps the raw sector, city and country
        /// ids from the service next to the display names in the cells, which may be resolved
        /// names, empty text or "Unknown (ID: …)" text.
        /// </summary>
        private class ProjectIds
        {
            public string SectorId { get; set; }
            public string CityId { get; set; }
            public string CountryId { get; set; }
        }

        /// <summary>
        /// View shows read-only details. Edit and AddNew enable the inputs, show Save and Cancel,
        /// and disable the other action buttons.
        /// </summary>
        private enum FormMode
        {
            View,
            Edit,
            AddNew
        }

        /// <summary>
        /// Used when the form is opened from the build command. It marks the origin as Build and
        /// keeps the Revit external event that Select and Close raises. Initialize runs first, so
        /// the grid is already loaded before the origin is recorded.
        /// </summary>
        public UserProjectsForm(ExternalEvent exEvent, UIApplication uiApp)
        {
            InitializeComponent();
            Initialize();
            ActiveProjectFormProps.projectForm_OpenedFrom = ActiveProjectFormProps.ProjectForm_OpenedFrom.Build;

            externalEvent = exEvent;
            uiApplication = uiApp;
        }

        /// <summary>
        /// Used for other entry points. No external event is stored, so the Build branch of Select
        /// and Close depends on the other constructor.
        /// </summary>
        public UserProjectsForm(ActiveProjectFormProps.ProjectForm_OpenedFrom form_OpenedFrom)
        {
            InitializeComponent();
            Initialize();
            ActiveProjectFormProps.projectForm_OpenedFrom = form_OpenedFrom;
        }

        /// <summary>
        /// Builds the form state in a fixed order. ImportantJsons.GetInformations must come before
        /// the combo fills and the grid load, because all of them read its sector, city and country
        /// lists. The fills and InsertProjectValues run before BindEvents, so programmatic
        /// selections during loading trigger none of this form's handlers. SetFormMode(View) comes
        /// before SelectFirstRow so that the selection change fills the details panel.
        /// </summary>
        private void Initialize()
        {
            // Passes the form's design size of 1000×750, which matches ClientSize in the designer,
            // along with the header's switch and label and the card icon.
            MaterialSkinInitializer materialSkinInitializer = new(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel, new(1000, 750), pictureBox1);
            materialSkinInitializer.Initialize();

            AddNewBtn.Cursor = Cursors.Hand;
            EditBtn.Cursor = Cursors.Hand;
            DeleteBtn.Cursor = Cursors.Hand;
            SaveBtn.Cursor = Cursors.Hand;
            CancelBtn.Cursor = Cursors.Hand;
            SelectAndCloseBtn.Cursor = Cursors.Hand;

            // Delays are in milliseconds: a tip appears after 0.5 s, stays for 5 s, and reappears
            // after 0.2 s when the pointer moves between buttons. ShowAlways lets tips show even
            // when the form is not the active window.
            toolTip = new ToolTip
            {
                AutoPopDelay = 5000,
                InitialDelay = 500,
                ReshowDelay = 200,
                ShowAlways = true
            };

            // Set tooltips
            toolTip.SetToolTip(AddNewBtn, "Create a new project.");
            toolTip.SetToolTip(EditBtn, "Edit the selected project.");
            toolTip.SetToolTip(DeleteBtn, "Delete the selected project.");
            toolTip.SetToolTip(SaveBtn, "Save changes.");
            toolTip.SetToolTip(CancelBtn, "Cancel changes.");
            toolTip.SetToolTip(SelectAndCloseBtn, "Select the project and close this window.");
            ImportantJsons.GetInformations();

            SetupDataGrid();
            FillSectorComboBox();
            FillCityComboBox();
            FillCountryComboBox();
            InsertProjectValues();
            BindEvents();

            SetFormMode(FormMode.View);
            SelectFirstRow();
        }

        /// <summary>
        /// Attaches the grid and button handlers and the project number input rules. It runs once,
        /// after the initial data load.
        /// </summary>
        private void BindEvents()
        {
            dataGridView1.CellClick += DataGridView1_CellClick;
            dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
            AddNewBtn.Click += AddNewBtn_Click;
            EditBtn.Click += EditBtn_Click;
            DeleteBtn.Click += DeleteBtn_Click;
            SaveBtn.Click += SaveBtn_Click;
            CancelBtn.Click += CancelBtn_Click;
            SelectAndCloseBtn.Click += SelectAndCloseBtn_Click;

            // Ten digits is the most a positive 32-bit int can have, but not every ten-digit value
            // fits. For example, 2147483647 passes int.TryParse in Save, while 9999999999 is
            // rejected there.
            projectNumberTxtBox.MaxLength = 10;

            // KeyPress blocks typed non-digits. TextChanged catches text that gets past KeyPress,
            // such as a paste, and strips it.
            projectNumberTxtBox.KeyPress += ProjectNumberTxtBox_KeyPress;
            projectNumberTxtBox.TextChanged += ProjectNumberTxtBox_TextChanged;

            projectCountryCombBtn.SelectedIndexChanged += (sender, e) =>
            {
                string selectedCountry = projectCountryCombBtn.SelectedItem?.ToString();
                SelectCountryAndLoadCities(selectedCountry);
            };

            // Reloads the city list for the newly selected country unless the flag is set. A null
            // selection, as after ClearFormControls sets the index to -1, reaches
            // SelectCountryAndLoadCities as null and is ignored there.
            projectCountryCombBtn.SelectedIndexChanged += (sender, e) =>
            {
                if (_suspendCountryCityBinding)
                    return;

                string selectedCountry = projectCountryCombBtn.SelectedItem?.ToString();
                SelectCountryAndLoadCities(selectedCountry);
            };
        }

        /// <summary>
        /// Copies one grid row into the detail controls. Out-of-range indexes and nested calls
        /// return without changes. Country, city and sector are matched by display text through
        /// SelectComboBoxItem, so a cell holding empty text or "Unknown (ID: …)" leaves that combo
        /// with no selection.
        /// </summary>
        private void PopulateDetailsFromRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridView1.Rows.Count)
                return;

            if (_isPopulatingDetails)
                return;

            try
            {
                _isPopulatingDetails = true;

                var row = dataGridView1.Rows[rowIndex];

                projectNameTxtBox.Text = row.Cells["project_name"].Value?.ToString() ?? "";
                projectNumberTxtBox.Text = row.Cells["project_number"].Value?.ToString() ?? "";
                ProjectCoordinatorTxtBox.Text = row.Cells["project_coordinator"].Value?.ToString() ?? "";
                projectDescriptionTextBox.Text = row.Cells["project_description"].Value?.ToString() ?? "";

                string sectorName = row.Cells["project_sector"].Value?.ToString() ?? "";
                string cityName = row.Cells["project_city"].Value?.ToString() ?? "";
                string countryName = row.Cells["project_country"].Value?.ToString() ?? "";

                // The order is country, then an explicit city reload for that country, then the
                // city. A city selected before the reload would be lost when FillCityComboBox
                // clears the list. The flag makes the country handler that checks it skip its own
                // reload.
                _suspendCountryCityBinding = true;

                SelectComboBoxItem(projectCountryCombBtn, countryName);
                // If countryName is empty, no reload happens and the city list still holds the
                // previous country's cities.
                SelectCountryAndLoadCities(countryName);
                SelectComboBoxItem(projectCityCombBtn, cityName);
                SelectComboBoxItem(projectSectorCombBox, sectorName);

                _suspendCountryCityBinding = false;

                // Without a tag, the ids from the previously shown row are kept.
                var projectIds = row.Tag as ProjectIds;
                if (projectIds != null)
                {
                    currentSectorId = projectIds.SectorId;
                    currentCityId = projectIds.CityId;
                    currentCountryId = projectIds.CountryId;
                }

                string createdAt = row.Cells["createdAt"].Value?.ToString() ?? "";
                string updatedAt = row.Cells["updatedAt"].Value?.ToString() ?? "";
                // Shows both timestamps as received from the service; a missing value leaves empty
                // text after its label.
                projectHistoryTextBox.Text = $"Created: {createdAt} | Updated: {updatedAt}";
            }
            finally
            {
                _isPopulatingDetails = false;
            }
        }

        /// <summary>
        /// In View mode, copies the current row into the details. In Edit and AddNew, any move away
        /// from lockedRowIndex is undone by reselecting that row and making its first cell current,
        /// so the form fields keep matching the row they were loaded from. With no pinned row (-1)
        /// the grid moves freely.
        /// </summary>
        private void DataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            if (currentMode == FormMode.View)
            {
                if (dataGridView1.CurrentRow != null)
                {
                    PopulateDetailsFromRow(dataGridView1.CurrentRow.Index);
                }
                return;
            }

            if (lockedRowIndex < 0)
                return;

            if (isLockingSelection)
                return;

            var rows = dataGridView1.Rows;
            if (lockedRowIndex >= 0 && lockedRowIndex < rows.Count)
            {
                DataGridViewRow lockedRow = rows[lockedRowIndex];
                if (dataGridView1.CurrentRow == null || dataGridView1.CurrentRow.Index != lockedRowIndex)
                {
                    try
                    {
                        // Setting CurrentCell raises SelectionChanged again; this flag makes that
                        // nested call return before it can reselect.
                        isLockingSelection = true;
                        dataGridView1.ClearSelection();
                        lockedRow.Selected = true;
                        dataGridView1.CurrentCell = lockedRow.Cells[0];
                    }
                    finally
                    {
                        isLockingSelection = false;
                    }
                }
            }
        }

        /// <summary>
        /// Control characters such as Backspace and the Ctrl shortcuts pass through. Any other key
        /// outside '0'..'9' is swallowed by marking it handled.
        /// </summary>
        private void ProjectNumberTxtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
                return;

            if (e.KeyChar < '0' || e.KeyChar > '9')
                e.Handled = true;
        }

        /// <summary>
        /// Removes any non-digit and restores the caret. For example, a paste that makes the text
        /// "12a3" with the caret at 4 leaves "123" with the caret at min(4, 3) = 3. Assigning Text
        /// raises TextChanged again, but the second pass finds only digits and changes nothing.
        /// </summary>
        private void ProjectNumberTxtBox_TextChanged(object sender, EventArgs e)
        {
            var tb = projectNumberTxtBox;
            string onlyDigits = new string(tb.Text.Where(ch => ch >= '0' && ch <= '9').ToArray());
            if (tb.Text != onlyDigits)
            {
                int start = tb.SelectionStart;
                tb.Text = onlyDigits;
                tb.SelectionStart = Math.Min(start, tb.Text.Length);
            }
        }

        private void SetCountryCityVisibility(bool visible)
        {
            projectCountryCombBtn.Visible = visible;
            projectCityCombBtn.Visible = visible;
        }

        /// <summary>
        /// The single place that applies a mode. View disables the inputs, hides Save, Cancel and
        /// the country and city combos, and clears the pin. Edit and AddNew enable the inputs, show
        /// Save and Cancel, disable the other four action buttons, and pin the current row, or -1
        /// if there is none.
        /// </summary>
        private void SetFormMode(FormMode mode)
        {
            currentMode = mode;

            switch (mode)
            {
                case FormMode.View:
                    SetFormControlsEnabled(false);
                    SaveBtn.Visible = false;
                    CancelBtn.Visible = false;
                    AddNewBtn.Enabled = true;
                    EditBtn.Enabled = true;
                    DeleteBtn.Enabled = true;
                    SelectAndCloseBtn.Enabled = true;
                    SetCountryCityVisibility(false);
                    lockedRowIndex = -1;
                    break;

                case FormMode.Edit:
                    SetFormControlsEnabled(true);
                    SaveBtn.Visible = true;
                    CancelBtn.Visible = true;
                    AddNewBtn.Enabled = false;
                    EditBtn.Enabled = false;
                    DeleteBtn.Enabled = false;
                    SelectAndCloseBtn.Enabled = false;
                    SetCountryCityVisibility(true);

                    // Read from the grid at the moment the mode changes, so the pin is the row
                    // that was current before any later selection change by the caller.
                    lockedRowIndex = dataGridView1.CurrentRow?.Index ?? -1;
                    break;

                case FormMode.AddNew:
                    SetFormControlsEnabled(true);
                    SaveBtn.Visible = true;
                    CancelBtn.Visible = true;
                    AddNewBtn.Enabled = false;
                    EditBtn.Enabled = false;
                    DeleteBtn.Enabled = false;
                    SelectAndCloseBtn.Enabled = false;
                    SetCountryCityVisibility(true);

                    lockedRowIndex = dataGridView1.CurrentRow?.Index ?? -1;
                    break;
            }
        }

        private void SetupDataGrid()
        {
            // Sets the Roboto fonts used for the grid's text.
            DataGridViewStyler.SetDataGridViewFonts(
                this.dataGridView1,
                new System.Drawing.Font("Roboto", 10, System.Drawing.FontStyle.Regular),
                new System.Drawing.Font("Roboto", 9, System.Drawing.FontStyle.Regular)
            );
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowDrop = false;
            // The chained assignment sets all three properties to false.
            dataGridView1.AllowUserToDeleteRows =
            dataGridView1.AllowUserToOrderColumns =
            dataGridView1.AllowUserToResizeRows = false;
            // Chained as well: ReadOnly and AllowUserToResizeColumns both become true. Cells
            // therefore cannot be edited in place, and every change goes through the detail panel.
            dataGridView1.ReadOnly =
            dataGridView1.AllowUserToResizeColumns = true;

            // Creates one text column per _columns entry, in that order, named so that
            // Cells["project_name"] and the other lookups resolve.
            dataGridView1.Columns.AddRange(
                _columns.Select(c => new DataGridViewTextBoxColumn { Name = c.Name, HeaderText = c.Header })
                        .ToArray()
            );

            dataGridView1.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            // Clicking any cell selects its whole row, and that row becomes CurrentRow, which the
            // action buttons read.
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// Lists each non-empty sector_name from the Sectors array. Any exception, including one
        /// from a missing sector list, is written to the console and keeps whatever items were
        /// added before it.
        /// </summary>
        private void FillSectorComboBox()
        {
            try
            {
                projectSectorCombBox.Items.Clear();

                foreach (JToken token in ImportantJsons.Project_Sectors["Sectors"])
                {
                    string sectorName = token["sector_name"]?.ToString(); 

                    if (!string.IsNullOrEmpty(sectorName))
                    {

                        projectSectorCombBox.Items.Add(sectorName);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Sector ComboBox error: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills every city regardless of country. During Initialize this list is replaced straight
        /// away, because FillCountryComboBox selects the first country and reloads only its cities.
        /// </summary>
        private void FillCityComboBox()
        {
            try
            {
                projectCityCombBtn.Items.Clear();

                if (ImportantJsons.Project_Cities != null)
                {
                    foreach (JToken token in ImportantJsons.Project_Cities["Cities"])
                    {
                        string cityName = token["name"]?.ToString();
                        if (!string.IsNullOrEmpty(cityName))
                        {
                            projectCityCombBtn.Items.Add(cityName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("City ComboBox error: " + ex.Message);
            }
        }

        /// <summary>
        /// Lists the country names and preselects the first one, then loads its cities directly.
        /// The explicit call is needed because BindEvents has not yet attached the country change
        /// handlers when this runs from Initialize.
        /// </summary>
        private void FillCountryComboBox()
        {
            try
            {
                projectCountryCombBtn.Items.Clear();

                if (ImportantJsons.Project_Countries != null)
                {
                    foreach (JToken token in ImportantJsons.Project_Countries["Countries"])
                    {
                        string countryName = token["name"]?.ToString();
                        if (!string.IsNullOrEmpty(countryName))
                        {
                            projectCountryCombBtn.Items.Add(countryName);
                        }
                    }

                    if (projectCountryCombBtn.Items.Count > 0)
                    {
                        projectCountryCombBtn.SelectedIndex = 0;
                        SelectCountryAndLoadCities(projectCountryCombBtn.SelectedItem?.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Country ComboBox error: " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps only cities whose country_id text equals countryId; a missing country_id counts as
        /// empty. For an unknown country, GetCountryId returns "0", so only cities tagged "0" would
        /// be listed. The first listed city is preselected, which gives Save a city even if the
        /// user never opens the list.
        /// </summary>
        private void FillCityComboBox(string countryId)
        {
            try
            {
                projectCityCombBtn.Items.Clear();
                
                if (ImportantJsons.Project_Cities != null)
                {
                    var filteredCities = ImportantJsons.Project_Cities["Cities"]
                        .Where(city => (city["country_id"]?.ToString() ?? "") == countryId);
                    
                    foreach (JToken token in filteredCities)
                    {
                        string cityName = token["name"]?.ToString();
                        if (!string.IsNullOrEmpty(cityName))
                        {
                            projectCityCombBtn.Items.Add(cityName);
                        }
                    }

                    if (projectCityCombBtn.Items.Count > 0)
                    {
                        projectCityCombBtn.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("City ComboBox error: " + ex.Message);
            }
        }

        /// <summary>
        /// Converts the country's display name to its id and reloads the cities. An empty or null
        /// name returns early and leaves the city list unchanged.
        /// </summary>
        private void SelectCountryAndLoadCities(string countryName)
        {
            if (string.IsNullOrEmpty(countryName))
                return;

            string countryId = GetCountryId(countryName);
            FillCityComboBox(countryId);
        }

        /// <summary>
        /// Maps a city id to its name for the grid. Empty or "0" means no city and returns "". An
        /// id that is not found returns, for id "12", "Unknown (ID: 12)", which SelectComboBoxItem
        /// treats as no match. If the city list is absent or the lookup throws, the raw id itself
        /// is returned.
        /// </summary>
        private string GetCityName(string cityId)
        {
            if (string.IsNullOrEmpty(cityId) || cityId == "0")
                return "";
            try
            {
                if (ImportantJsons.Project_Cities != null)
                {
                    var city = ImportantJsons.Project_Cities["Cities"]
                        .FirstOrDefault(c => c["id"]?.ToString() == cityId);
                    return city?["name"]?.ToString() ?? "Unknown (ID: " + cityId + ")";
                }
            }
            catch { }
            return cityId;
        }

        /// <summary>
        /// Follows the same rules as GetCityName, over the country list.
        /// </summary>
        private string GetCountryName(string countryId)
        {
            if (string.IsNullOrEmpty(countryId) || countryId == "0")
                return "";
            try
            {
                if (ImportantJsons.Project_Countries != null)
                {
                    var country = ImportantJsons.Project_Countries["Countries"]
                        .FirstOrDefault(c => c["id"]?.ToString() == countryId);
                    return country?["name"]?.ToString() ?? "Unknown (ID: " + countryId + ")";
                }
            }
            catch { }
            return countryId;
        }

        /// <summary>
        /// Reverse lookup from display name to id, used by Save. Matching is exact and ordinal, the
        /// first match wins, and a miss, an empty name or any error returns "0".
        /// </summary>
        private string GetSectorId(string sectorName)
        {
            if (string.IsNullOrEmpty(sectorName))
                return "0";

            try
            {
                var sector = ImportantJsons.Project_Sectors["Sectors"]
                    .FirstOrDefault(s => s["sector_name"]?.ToString() == sectorName);
                return sector?["id"]?.ToString() ?? "0";
            }
            catch
            {
            }

            return "0";
        }

        /// <summary>
        /// Follows the same rules as GetSectorId, over the city list.
        /// </summary>
        private string GetCityId(string cityName)
        {
            if (string.IsNullOrEmpty(cityName))
                return "0";

            try
            {
                var city = ImportantJsons.Project_Cities["Cities"]
                    .FirstOrDefault(c => c["name"]?.ToString() == cityName);
                return city?["id"]?.ToString() ?? "0";
            }
            catch
            {
            }

            return "0";
        }

        /// <summary>
        /// Follows the same rules as GetSectorId, over the country list; SelectCountryAndLoadCities
        /// also uses it to filter cities.
        /// </summary>
        private string GetCountryId(string countryName)
        {
            if (string.IsNullOrEmpty(countryName))
                return "0";

            try
            {
                var country = ImportantJsons.Project_Countries["Countries"]
                    .FirstOrDefault(c => c["name"]?.ToString() == countryName);
                return country?["id"]?.ToString() ?? "0";
            }
            catch
            {
            }

            return "0";
        }

        /// <summary>
        /// Rebuilds the grid from the service. It reads the user's email from the file at
        /// Files.User_path; an empty email leaves the grid empty and sends no request. Each entry
        /// in the response's Projects array becomes one row, with sector, city and country ids
        /// turned into names for display and the raw ids kept in the row Tag. A row that fails is
        /// logged and skipped. A failed request, an unparsable response or a missing Projects array
        /// shows a single error box.
        /// </summary>
        private void InsertProjectValues()
        {
            try
            {
                dataGridView1.Rows.Clear();
                dataGridView1.Refresh();

                FileManager fileManager = new(Files.User_path);
                string email = fileManager.ReadFromFile();

                if (!string.IsNullOrEmpty(email))
                {
                    string response = Helper.Sorgu("https://plugin-api.example/plugin_projects/api/get_user_projects.php", $"key=YOUR_API_KEY&email={Uri.EscapeDataString(email ?? string.Empty)}");
                    JObject jsonResponse = JObject.Parse(response);

                    JToken projects = jsonResponse["Projects"];
                    foreach (JToken project in projects)
                    {
                        try
                        {
                            string sectorId = project["project_sector_id"]?.ToString() ?? "";
                            string sectorName = "";

                            // Sector names are resolved inline. An empty id gives an empty name
                            // and an unknown id gives "Unknown (ID: …)". Unlike GetCityName, "0"
                            // is not treated as empty here, so a sector id of "0" becomes "Unknown
                            // (ID: 0)" unless the list contains that id.
                            if (!string.IsNullOrEmpty(sectorId))
                            {
                                var sector = ImportantJsons.Project_Sectors["Sectors"]
                                    .FirstOrDefault(s => s["id"]?.ToString() == sectorId);
                                sectorName = sector?["sector_name"]?.ToString() ?? "Unknown (ID: " + sectorId + ")";
                            }

                            string cityId = project["project_city_id"]?.ToString() ?? "";
                            string cityName = GetCityName(cityId);
                            string countryId = project["project_country_id"]?.ToString() ?? "";
                            string countryName = GetCountryName(countryId);
                            string projectNumber = project["project_number"]?.ToString() ?? "";

                            // Values are positional and must follow the _columns order. Rows.Add
                            // returns the new row's index, which is used to attach the tag.
                            int rowIndex = dataGridView1.Rows.Add(
                                project["id"]?.ToString() ?? "",
                                project["project_name"]?.ToString() ?? "",
                                projectNumber,
                                project["project_coordinator"]?.ToString() ?? "",
                                sectorName,
                                cityName,
                                countryName,
                                project["project_description"]?.ToString() ?? "",
                                project["created_at"]?.ToString() ?? "",
                                project["updated_at"]?.ToString() ?? ""
                            );

                            dataGridView1.Rows[rowIndex].Tag = new ProjectIds
                            {
                                SectorId = sectorId,
                                CityId = cityId,
                                CountryId = countryId
                            };
                        }
                        catch (Exception rowEx)
                        {
                            System.Console.WriteLine("Row add error: " + rowEx.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Issue While Adding Projects: " + ex.Message,
                    "Issue", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles clicks on data rows in View mode only; header clicks (row -1) and clicks while
        /// editing are ignored. SelectFirstRow, CancelBtn_Click and SelectRowById also call it
        /// directly to refresh the details for a row. The details are filled by
        /// PopulateDetailsFromRow and then again by the block below, which also copies the row's id
        /// tag.
        /// </summary>
        private void DataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (currentMode != FormMode.View)
                return;

            if (currentMode == FormMode.View)
            {
                PopulateDetailsFromRow(e.RowIndex);
            }

            try
            {
                var row = dataGridView1.Rows[e.RowIndex];

                projectNameTxtBox.Text = row.Cells["project_name"].Value?.ToString() ?? "";
                projectNumberTxtBox.Text = row.Cells["project_number"].Value?.ToString() ?? "";
                ProjectCoordinatorTxtBox.Text = row.Cells["project_coordinator"].Value?.ToString() ?? "";
                projectDescriptionTextBox.Text = row.Cells["project_description"].Value?.ToString() ?? "";

                string sectorName = row.Cells["project_sector"].Value?.ToString() ?? "";
                SelectComboBoxItem(projectSectorCombBox, sectorName);

                string cityName = row.Cells["project_city"].Value?.ToString() ?? "";
                SelectComboBoxItem(projectCityCombBtn, cityName);

                string countryName = row.Cells["project_country"].Value?.ToString() ?? "";
                SelectComboBoxItem(projectCountryCombBtn, countryName);

                var ids = row.Tag as ProjectIds;
                if (ids != null)
                {
                    currentSectorId = ids.SectorId;
                    currentCityId = ids.CityId;
                    currentCountryId = ids.CountryId;
                }
                // As in PopulateDetailsFromRow, the country is set first and its city list
                // reloaded before the city is chosen, while the change handler that checks the
                // flag is held off.
                _suspendCountryCityBinding = true;
                SelectComboBoxItem(projectCountryCombBtn, countryName);
                SelectCountryAndLoadCities(countryName);
                SelectComboBoxItem(projectCityCombBtn, cityName);
                SelectComboBoxItem(projectSectorCombBox, sectorName);
                _suspendCountryCityBinding = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    $"Error selecting row: {ex.Message}", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error
                );
            }
        }

        /// <summary>
        /// Selects the first item whose text equals itemText, ignoring case. Blank text, text
        /// starting with "Unknown", no match or any exception leaves the combo at SelectedIndex -1,
        /// which Save rejects as not selected.
        /// </summary>
        private void SelectComboBoxItem(MaterialComboBox comboBox, string itemText)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(itemText) || itemText.StartsWith("Unknown"))
                {
                    comboBox.SelectedIndex = -1;
                    return;
                }

                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    if (string.Equals(comboBox.Items[i]?.ToString(), itemText, StringComparison.OrdinalIgnoreCase))
                    {
                        comboBox.SelectedIndex = i;
                        return;
                    }
                }

                comboBox.SelectedIndex = -1;
            }
            catch
            {
                comboBox.SelectedIndex = -1;
            }
        }

        private void SetFormControlsEnabled(bool enabled)
        {
            projectNameTxtBox.Enabled = enabled;
            projectNumberTxtBox.Enabled = enabled;
            ProjectCoordinatorTxtBox.Enabled = enabled;
            projectSectorCombBox.Enabled = enabled;
            projectCityCombBtn.Enabled = enabled;
            projectCountryCombBtn.Enabled = enabled;
            projectDescriptionTextBox.Enabled = enabled;
     
            // The history box stays disabled in every mode; only code sets its text.
            projectHistoryTextBox.Enabled = false;
        }

        /// <summary>
        /// Makes row 0 current and shows its details. On an empty grid it does nothing, so the
        /// detail controls keep their previous contents.
        /// </summary>
        private void SelectFirstRow()
        {
            if (dataGridView1.Rows.Count > 0)
            {
                dataGridView1.Rows[0].Selected = true;
                dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
                // Called directly because setting CurrentCell raises SelectionChanged but not
                // CellClick.
                DataGridView1_CellClick(dataGridView1, new DataGridViewCellEventArgs(0, 0));
            }
        }

        /// <summary>
        /// Empties all inputs and the stored ids. Setting the country index to -1 raises the change
        /// handlers with a null selection, which SelectCountryAndLoadCities ignores, so the city
        /// list keeps its items.
        /// </summary>
        private void ClearFormControls()
        {
            projectNameTxtBox.Clear();
            projectNumberTxtBox.Clear();
            ProjectCoordinatorTxtBox.Clear();
            projectSectorCombBox.SelectedIndex = -1;
            projectCityCombBtn.SelectedIndex = -1;
            projectCountryCombBtn.SelectedIndex = -1;
            projectDescriptionTextBox.Clear();
            projectHistoryTextBox.Clear();
            currentSectorId = "";
            currentCityId = "";
            currentCountryId = "";
        }

        /// <summary>
        /// Reads the id cell of the current row. It returns "" when no row is current or the cell
        /// is empty, which the callers treat as nothing selected.
        /// </summary>
        private string GetSelectedProjectId()
        {
            if (dataGridView1.CurrentRow != null && dataGridView1.CurrentRow.Index >= 0)
            {
                return dataGridView1.CurrentRow.Cells["id"].Value?.ToString() ?? "";
            }
            return "";
        }

        /// <summary>
        /// The mode is set before the selection is cleared, so the pin records the row that was
        /// current at that moment. editingProjectId is emptied so that Save takes the add path and
        /// the duplicate checks compare against every row.
        /// </summary>
        private void AddNewBtn_Click(object sender, EventArgs e)
        {
            SetFormMode(FormMode.AddNew);
            ClearFormControls();
            dataGridView1.ClearSelection();
            projectHistoryTextBox.Text = $"New Project - {DateTime.Now:yyyy-MM-dd HH:mm:ss}";
            projectNameTxtBox.Focus();
            editingProjectId = "";
        }

        /// <summary>
        /// Pins the current row and remembers its id. The fields already hold the values loaded
        /// while in View, so editing starts from the row's saved data.
        /// </summary>
        private void EditBtn_Click(object sender, EventArgs e)
        {
            string projectId = GetSelectedProjectId();
            if (string.IsNullOrEmpty(projectId))
            {
                MessageBox.Show("Please select a project to edit.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            SetFormMode(FormMode.Edit);
            editingProjectId = projectId;
            MessageBox.Show($"Project ID: {projectId} is in edit mode.\nClick Save when done or Cancel to discard changes.",
                "Edit Mode", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Asks for confirmation using the name shown in the detail panel, then posts the project
        /// id together with the user's email. On success the grid is reloaded and row 0 selected;
        /// otherwise the service's message or the exception text is shown.
        /// </summary>
        private void DeleteBtn_Click(object sender, EventArgs e)
        {
            string projectId = GetSelectedProjectId();
            if (string.IsNullOrEmpty(projectId))
            {
                MessageBox.Show("Please select a project to delete.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DialogResult result = MessageBox.Show(
                $"Project ID: {projectId}\nProject Name: {projectNameTxtBox.Text}\n\nAre you sure you want to delete this project?",
                "Delete Confirmation",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                try
                {
                    FileManager fileManager = new(Files.User_path);
                    string? email = fileManager.ReadFromFile();
                    JObject? responseObject = JObject.Parse(Helper.Sorgu("https://plugin-api.example/plugin_projects/api/delete_project.php", $"key=YOUR_API_KEY&email={Uri.EscapeDataString(email ?? string.Empty)}&project_id={projectId}"));
                    // Success is true only for a JSON boolean true or the string "true" in any
                    // letter case. A missing field, false, "1" or the number 1 all count as
                    // failure.
                    bool success = responseObject.Type == JTokenType.Object
                        ? (responseObject["success"]?.Type == JTokenType.Boolean
                            ? responseObject.Value<bool>("success")
                            : string.Equals((string?)responseObject["success"], "true", StringComparison.OrdinalIgnoreCase))
                        : false;

                    if (success)
                    {
                        InsertProjectValues();
                        SelectFirstRow();
                        MessageBox.Show("Project deleted successfully.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show($"Error deleting project: {responseObject["message"]?.ToString()}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Error deleting project: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Requires a current row with a non-empty id and name, copies its display values into
        /// ActiveProject, and refreshes the active-project UI. How the form closes depends on the
        /// recorded origin: Active_Project closes with DialogResult.OK, while Build raises the
        /// external event so Revit runs its handler, then closes. Any other origin leaves the form
        /// open after the project is set.
        /// </summary>
        private void SelectAndCloseBtn_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null || dataGridView1.CurrentRow.Index < 0)
            {
                MessageBox.Show("No project selected. Please select a project from the list.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string projectId = GetSelectedProjectId();
            if (string.IsNullOrEmpty(projectId))
            {
                MessageBox.Show("No project selected. Please select a project from the list.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DataGridViewRow selectedRow = dataGridView1.CurrentRow;
            string projectName = selectedRow?.Cells["project_name"].Value?.ToString() ?? "";
            string projectNumber = selectedRow?.Cells["project_number"].Value?.ToString() ?? "";
            string projectCity = selectedRow?.Cells["project_city"].Value?.ToString() ?? "";
            string projectCountry = selectedRow?.Cells["project_country"].Value?.ToString() ?? "";
            string createdAt = selectedRow?.Cells["createdAt"].Value?.ToString() ?? "";
            string updatedAt = selectedRow?.Cells["updatedAt"].Value?.ToString() ?? "";

            if (string.IsNullOrWhiteSpace(projectName))
            {
                MessageBox.Show("Selected project has invalid data. Please select another project.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // City and country are the grid's display names, so a row showing "Unknown (ID: …)"
            // passes that text on as it is.
            ActiveProject.Set(
                id: projectId,
                number: projectNumber,
                name: projectName,
                city: projectCity,
                country: projectCountry,
                createdAt: createdAt,
                updatedAt: updatedAt
            );
            CreateInterface.UpdateActiveProjectUI();

            if (ActiveProjectFormProps.projectForm_OpenedFrom == ActiveProjectFormProps.ProjectForm_OpenedFrom.Active_Project)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (ActiveProjectFormProps.projectForm_OpenedFrom == ActiveProjectFormProps.ProjectForm_OpenedFrom.Build)
            {
                externalEvent.Raise();
                Close();
            }
        }

        /// <summary>
        /// Validates the inputs, checks for duplicates among the grid rows, then sends an add or
        /// update request depending on the mode. Validation stops at the first failure, shows a
        /// warning and focuses the control at fault. After a successful save, the grid is reloaded,
        /// the form returns to View, and the saved row is selected when its id is known.
        /// </summary>
        private void SaveBtn_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(projectNameTxtBox.Text))
            {
                MessageBox.Show("Project name is required!", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNameTxtBox.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(projectNumberTxtBox.Text))
            {
                MessageBox.Show("Project number is required!", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNumberTxtBox.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(ProjectCoordinatorTxtBox.Text))
            {
                MessageBox.Show("Project coordinator is required!", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ProjectCoordinatorTxtBox.Focus();
                return;
            }

            if (projectSectorCombBox.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a project sector!", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectSectorCombBox.Focus();
                return;
            }

            if (projectCityCombBtn.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a project city!", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectCityCombBtn.Focus();
                return;
            }

            if (projectCountryCombBtn.SelectedIndex == -1)
            {
                MessageBox.Show("Please select a project country!", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectCountryCombBtn.Focus();
                return;
            }

            // The input handlers leave only digits, so this mainly catches values above
            // int.MaxValue. For example, "2147483648" fails here even though it has only 10
            // digits.
            if (!int.TryParse(projectNumberTxtBox.Text, out _))
            {
                MessageBox.Show("Project Number sadece rakamlardan oluşmalı ve 32-bit tam sayı aralığında olmalı.",
                    "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNumberTxtBox.Focus();
                return;
            }

            string normalizedName = projectNameTxtBox.Text.Trim();
            string normalizedNumber = projectNumberTxtBox.Text.Trim();
            string currentId = editingProjectId?.Trim() ?? string.Empty;

            // Names are trimmed and compared ignoring case. In AddNew, currentId is empty, so any
            // row with the same name is a duplicate. In Edit, only rows with a different id count,
            // so keeping the project's own name passes. For example, editing id "7" named "Alpha"
            // ignores row "7" but is rejected if row "9" is also "Alpha".
            var nameDuplicate = dataGridView1.Rows.Cast<DataGridViewRow>().Any(r =>
            {
                var rowId = r.Cells["id"].Value?.ToString()?.Trim() ?? "";
                var rowName = r.Cells["project_name"].Value?.ToString()?.Trim() ?? "";
                bool isOtherRow = (!string.IsNullOrEmpty(currentId) && rowId != currentId);
                return (currentMode == FormMode.AddNew || isOtherRow) && string.Equals(rowName, normalizedName, StringComparison.OrdinalIgnoreCase);
            });
            if (nameDuplicate)
            {
                MessageBox.Show("Aynı isimde bir proje zaten mevcut. Lütfen farklı bir Project Name giriniz.",
                    "Duplicate Project Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNameTxtBox.Focus();
                return;
            }

            // Applies the same rules as the name check to the trimmed project number.
            var numberDuplicate = dataGridView1.Rows.Cast<DataGridViewRow>().Any(r =>
            {
                var rowId = r.Cells["id"].Value?.ToString()?.Trim() ?? "";
                var rowNumber = r.Cells["project_number"].Value?.ToString()?.Trim() ?? "";
                bool isOtherRow = (!string.IsNullOrEmpty(currentId) && rowId != currentId);
                return (currentMode == FormMode.AddNew || isOtherRow) && string.Equals(rowNumber, normalizedNumber, StringComparison.OrdinalIgnoreCase);
            });
            if (numberDuplicate)
            {
                MessageBox.Show("Aynı Project Number'a sahip bir proje zaten mevcut. Lütfen farklı bir Project Number giriniz.",
                    "Duplicate Project Number", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNumberTxtBox.Focus();
                return;
            }

            try
            {
                FileManager fileManager = new(Files.User_path);
                string? email = fileManager.ReadFromFile();
                // Ids come from the combo text by name lookup, not from the stored current*Id
                // fields, so the current selection is what gets saved. A name with no match sends
                // "0".
                string sectorId = GetSectorId(projectSectorCombBox.Text);
                string cityId = GetCityId(projectCityCombBtn.Text);
                string countryId = GetCountryId(projectCountryCombBtn.Text);

                string apiUrl, queryParams;
                bool isAddMode = currentMode == FormMode.AddNew;
                bool isEditMode = currentMode == FormMode.Edit;

                // Add and update send the same fields, except project_id, which only the update
                // carries. Every value is URL-escaped.
                if (isAddMode)
                {
                    apiUrl = $"https://plugin-api.example/plugin_projects/api/add_new_project.php";
                    queryParams = $"key=YOUR_API_KEY&email={Uri.EscapeDataString(email ?? string.Empty)}" +
                                   $"&project_name={Uri.EscapeDataString(projectNameTxtBox.Text)}" +
                                   $"&project_number={Uri.EscapeDataString(projectNumberTxtBox.Text)}" +
                                   $"&project_coordinator={Uri.EscapeDataString(ProjectCoordinatorTxtBox.Text)}" +
                                   $"&project_sector_id={Uri.EscapeDataString(sectorId)}" +
                                   $"&project_city_id={Uri.EscapeDataString(cityId)}" +
                                   $"&project_country_id={Uri.EscapeDataString(countryId)}" +
                                   $"&project_description={Uri.EscapeDataString(projectDescriptionTextBox.Text)}";
                }
                else
                {
                    apiUrl = $"https://plugin-api.example/plugin_projects/api/update_project.php";
                    queryParams = $"key=YOUR_API_KEY&email={Uri.EscapeDataString(email ?? string.Empty)}" +
                                   $"&project_id={Uri.EscapeDataString(editingProjectId)}" +
                                   $"&project_name={Uri.EscapeDataString(projectNameTxtBox.Text)}" +
                                   $"&project_number={Uri.EscapeDataString(projectNumberTxtBox.Text)}" +
                                   $"&project_coordinator={Uri.EscapeDataString(ProjectCoordinatorTxtBox.Text)}" +
                                   $"&project_sector_id={Uri.EscapeDataString(sectorId)}" +
                                   $"&project_city_id={Uri.EscapeDataString(cityId)}" +
                                   $"&project_country_id={Uri.EscapeDataString(countryId)}" +
                                   $"&project_description={Uri.EscapeDataString(projectDescriptionTextBox.Text)}";
                }

                string response = Helper.Sorgu(apiUrl, queryParams);
                JObject responseObject = JObject.Parse(response);

                // Uses the same success rule as DeleteBtn_Click.
                bool success = responseObject.Type == JTokenType.Object
                    ? (responseObject["success"]?.Type == JTokenType.Boolean
                        ? responseObject.Value<bool>("success")
                        : string.Equals((string?)responseObject["success"], "true", StringComparison.OrdinalIgnoreCase))
                    : false;

                if (success)
                {
                    // The new id is taken from project_id, then id, then project.id. If none is
                    // present, the add path falls back to selecting row 0.
                    string newProjectId = responseObject["project_id"]?.ToString() 
                        ?? responseObject["id"]?.ToString() 
                        ?? (responseObject["project"]?["id"]?.ToString() ?? "");

                    MessageBox.Show(isAddMode ? "Project added successfully!" : "Project updated successfully!",
                        "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The reload comes before leaving the mode, and SetFormMode(View) clears the
                    // pin so that SelectRowById can move the selection.
                    InsertProjectValues();
                    SetFormMode(FormMode.View);

                    if (isAddMode && !string.IsNullOrEmpty(newProjectId))
                    {
                        SelectRowById(newProjectId);
                    }
                    else if (isEditMode && !string.IsNullOrEmpty(editingProjectId))
                    {
                        SelectRowById(editingProjectId);

                        if (dataGridView1.CurrentRow != null)
                        {
                            // The Updated cell is overwritten in the grid with local time in
                            // yyyy-MM-dd HH:mm:ss until the next reload; the service's value is
                            // not read back here.
                            dataGridView1.CurrentRow.Cells["updatedAt"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            projectHistoryTextBox.Text = $"Created: {dataGridView1.CurrentRow.Cells["createdAt"].Value} | " +
                                                         $"Updated: {dataGridView1.CurrentRow.Cells["updatedAt"].Value}";
                        }
                    }
                    else
                    {
                        SelectFirstRow();
                    }

                    editingProjectId = "";
                }
                else
                {
                    MessageBox.Show($"Error saving project: {responseObject["message"]?.ToString()}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving project: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns to View without sending anything. For Edit, the current row's saved values are
        /// reloaded over the typed ones. For AddNew, where the fields were cleared, row 0 is
        /// selected instead.
        /// </summary>
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            FormMode previousMode = currentMode;
            SetFormMode(FormMode.View);

            if (previousMode == FormMode.Edit && dataGridView1.CurrentRow != null)
            {
                // DataGridViewCellEventArgs takes the column index first, then the row, so this
                // refers to column 0 of the current row.
                DataGridView1_CellClick(dataGridView1, new DataGridViewCellEventArgs(0, dataGridView1.CurrentRow.Index));
            }
            else if (previousMode == FormMode.AddNew)
            {
                SelectFirstRow();
            }

            editingProjectId = "";
        }

        /// <summary>
        /// Makes the first row whose id cell equals projectId current and shows its details. If no
        /// row matches, the selection is left unchanged.
        /// </summary>
        private void SelectRowById(string projectId)
        {
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.Cells["id"].Value?.ToString() == projectId)
                {
                    row.Selected = true;
                    dataGridView1.CurrentCell = row.Cells[0];
                    DataGridView1_CellClick(dataGridView1, new DataGridViewCellEventArgs(0, row.Index));
                    break;
                }
            }
        }
    }
}
