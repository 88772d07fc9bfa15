/*
 * Shows the current user's projects in a read-only grid and lets the user add, edit, delete or
 * pick one as the active project. Initialize loads the lookup JSON, builds the grid columns and
 * fills the sector, country and city combo boxes. It then fetches the projects into rows, storing
 * each row's sector, city and country IDs in its Tag, wires the events, enters View mode and
 * selects the first row. The FormMode field decides which buttons and inputs are enabled, and in
 * Edit and AddNew modes lockedRowIndex pins the grid selection. Save and Delete post to remote
 * endpoints, then reload the grid and reselect a row, and Select and Close stores the chosen row
 * through ActiveProject.
 */
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.UI;
using Busbar_2019_2020_2021.UserForms.Components;
using MaterialSkin;
using MaterialSkin.Controls;
using Newtonsoft.Json.Linq;
using Autodesk.Revit.UI;
using static Busbar_2019_2020_2021.Commands.ImportantJsons;
using System;
using System.Linq;
using System.Windows.Forms;
using Busbar_2019_2020_2021.Commands.App;
using Autodesk.Revit.DB;

namespace Busbar_2019_2020_2021.UserForms
{
    public partial class UserProjectsForm : MaterialForm
    {
        /// <summary>
        /// Created in Initialize and attached to the six action buttons.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Raised by SelectAndCloseBtn_Click when the form was opened from Build; only the first
        /// constructor assigns it, so it stays null when the second one is used.
        /// </summary>
        ExternalEvent externalEvent;
        /// <summary>
        /// Assigned only by the Build constructor; the other constructor leaves it null.
        /// </summary>
        UIApplication uiApplication;

        // Define column mappings for cleaner code
        private readonly (string Name, string HeaderText)[] _columns = new (string Name, string HeaderText)[]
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

        // Internal class to store project IDs
        private class ProjectIds
        {
            /// <summary>
            /// Holds IDs as the strings read from the project JSON; each is empty when the project
            /// had no such field.
            /// </summary>
            public string SectorId { get; set; }
            public string CityId { get; set; }
            public string CountryId { get; set; }
        }

        // Store current IDs for selected row
        private string currentSectorId = "";
        /// <summary>
        /// These IDs mirror the Tag of the row last shown in the details; PopulateDetailsFromRow
        /// and the cell-click handler set them, and ClearFormControls resets them to empty.
        /// </summary>
        private string currentCityId = "";
        private string currentCountryId = "";
        // Track locked selection
        private int lockedRowIndex = -1;
        /// <summary>
        /// True while SelectionChanged itself moves the selection back to the locked row, so the
        /// nested SelectionChanged events that this raises return at once instead of recursing.
        /// </summary>
        private bool isLockingSelection = false;
        // Prevent recursive handling while syncing country/city
        private bool _suspendCountryCityBinding = false;
        /// <summary>
        /// Set for the whole of PopulateDetailsFromRow so that a nested call made while its
        /// controls are being filled returns without doing anything.
        /// </summary>
        private bool _isPopulatingDetails = false;

        // Form mode tracking
        private enum FormMode { View, Edit, AddNew }
        /// <summary>
        /// The form starts in View; SetFormMode is the only method that changes this value.
        /// </summary>
        private FormMode currentMode = FormMode.View;
        /// <summary>
        /// Captured by EditBtn_Click and sent as project_id on update; it also excludes the edited
        /// row from the duplicate checks in Save. Add, Cancel and a successful save reset it to
        /// empty.
        /// </summary>
        private string editingProjectId = "";

        /// <summary>
        /// Build entry point: it records Build as the opening source, so Select and Close raises
        /// exEvent. Initialize runs before the two fields are assigned; nothing it calls reads
        /// them.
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
        /// Entry point without an external event; with Active_Project as the source, Select and
        /// Close ends the dialog with OK.
        /// </summary>
        public UserProjectsForm(ActiveProjectFormProps.ProjectForm_OpenedFrom form_OpenedFrom)
        {
            InitializeComponent();
            Initialize();
            // This static value is shared by every instance, so the form constructed last decides
            // how Select and Close behaves.
            ActiveProjectFormProps.projectForm_OpenedFrom = form_OpenedFrom;
        }

        /// <summary>
        /// The order of steps matters. The lookup JSON must be loaded before the combo boxes and
        /// grid rows read it, the grid columns must exist before rows are added, and events are
        /// bound only after the combo boxes are filled so that the initial selections made there
        /// fire no handlers.
        /// </summary>
        private void Initialize()
        {
            // Initialize form with Material Skin styling
            new Commands.MaterialSkinInitializer(this,
                                                velverenHeader1.materialSwitch,
                                                velverenHeader1.materialLabel,
                                                new System.Drawing.Size(1000, 750),
                                                pictureBox1)
                                                .Initialize();

            // Set cursor for all clickable buttons
            AddNewBtn.Cursor = Cursors.Hand;
            // Hand cursor on all six buttons, including Save and Cancel, which stay hidden until
            // Edit or AddNew mode.
            EditBtn.Cursor = Cursors.Hand;
            DeleteBtn.Cursor = Cursors.Hand;
            SaveBtn.Cursor = Cursors.Hand;
            CancelBtn.Cursor = Cursors.Hand;
            SelectAndCloseBtn.Cursor = Cursors.Hand;

            // Initialize tooltip
            toolTip = new ToolTip
            {
                AutoPopDelay = 5000,
                InitialDelay = 500,
                ReshowDelay = 200,
                ShowAlways = true
            };

            // Set tooltips for buttons
            toolTip.SetToolTip(this.AddNewBtn, "Create a new project.");
            toolTip.SetToolTip(this.EditBtn, "Edit the selected project.");
            toolTip.SetToolTip(this.DeleteBtn, "Delete the selected project.");
            toolTip.SetToolTip(this.SaveBtn, "Save changes.");
            toolTip.SetToolTip(this.CancelBtn, "Cancel changes.");
            toolTip.SetToolTip(this.SelectAndCloseBtn, "Select the project and close this window.");

            // Fills the static Project_Sectors, Project_Cities and Project_Countries tokens that
            // every fill and lookup method below reads.
            ImportantJsons.GetInformations();
            // Columns must exist before InsertProjectValues adds rows, because rows are added by
            // position in _columns order.
            SetupDataGrid();
            FillSectorComboBox();
            FillCityComboBox();
            // When at least one country exists, this selects the first one and replaces the full
            // city list just loaded with that country's cities only.
            FillCountryComboBox();
            InsertProjectValues();
            // Handlers are attached only now, so the SelectedIndex change made while filling the
            // countries fired none of them.
            BindEvents();
            
            // Initialize form in view mode
            SetFormMode(FormMode.View);
            
            // Select first row by default (this will populate details and ID)
            SelectFirstRow();
        }

        /// <summary>
        /// Must run once per form: each call adds another copy of every handler, so a second call
        /// would make each click run twice.
        /// </summary>
        private void BindEvents()
        {
            // DataGridView events
            dataGridView1.CellClick += DataGridView1_CellClick;
            // In View mode this mirrors the current row into the inputs; in Edit and AddNew it
            // snaps the selection back to the locked row.
            dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
            
            // Button events
            AddNewBtn.Click += AddNewBtn_Click;
            EditBtn.Click += EditBtn_Click;
            DeleteBtn.Click += DeleteBtn_Click;
            SaveBtn.Click += SaveBtn_Click;
            CancelBtn.Click += CancelBtn_Click;
            SelectAndCloseBtn.Click += SelectAndCloseBtn_Click;

            // Project Number: Only numbers allowed and limit to 10 characters
            projectNumberTxtBox.MaxLength = 10;
            // Overrides the designer's 32767. Ten digits can still exceed the int range (for
            // example 9999999999), and Save rejects that value through int.TryParse.
            projectNumberTxtBox.KeyPress += ProjectNumberTxtBox_KeyPress;
            // Pasted text does not pass through KeyPress, so TextChanged strips any non-digit
            // characters that arrive that way.
            projectNumberTxtBox.TextChanged += ProjectNumberTxtBox_TextChanged;

            // Country change -> load cities for that country
            projectCountryCombBtn.SelectedIndexChanged += (sender, e) =>
            {
                // Reloads the city list for the new country on every change, including changes
                // made from code.
                string selectedCountry = projectCountryCombBtn.SelectedItem?.ToString();
                SelectCountryAndLoadCities(selectedCountry);
            };

            // Ensure city list is always synchronized with the country selected
            projectCountryCombBtn.SelectedIndexChanged += (sender, e) =>
            {
                // Returns without reloading while _suspendCountryCityBinding is set, which is the
                // case during the programmatic selections in the populate and click handlers.
                if (_suspendCountryCityBinding) return;
                string selectedCountry = projectCountryCombBtn.SelectedItem?.ToString();
                SelectCountryAndLoadCities(selectedCountry);
            };
        }

        /// <summary>
        /// Copies the grid row's cells into the inputs. An index outside the row range, or a nested
        /// call made during population, returns without changing anything.
        /// </summary>
        private void PopulateDetailsFromRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataGridView1.Rows.Count) return;
            if (_isPopulatingDetails) return;

            try
            {
                _isPopulatingDetails = true;

            var row = dataGridView1.Rows[rowIndex];

            // Fill main text fields
            projectNameTxtBox.Text = row.Cells["project_name"].Value?.ToString() ?? "";
            projectNumberTxtBox.Text = row.Cells["project_number"].Value?.ToString() ?? "";
            ProjectCoordinatorTxtBox.Text = row.Cells["project_coordinator"].Value?.ToString() ?? "";
            projectDescriptionTextBox.Text = row.Cells["project_description"].Value?.ToString() ?? "";

            // Set combo boxes with names from grid
            string sectorName = row.Cells["project_sector"].Value?.ToString() ?? "";
            string cityName = row.Cells["project_city"].Value?.ToString() ?? "";
            string countryName = row.Cells["project_country"].Value?.ToString() ?? "";
            // Set before the combo boxes change so the guarded country handler does not reload
            // cities while the row's own values are being applied; it is cleared again after the
            // sector is set.
            _suspendCountryCityBinding = true;
            
            // IMPORTANT: Set country first, then load cities, then set city
            SelectComboBoxItem(projectCountryCombBtn, countryName);
            
            // Load cities for the selected country BEFORE setting city value
            SelectCountryAndLoadCities(countryName);
            
            // Now select the city after cities are loaded for this country
            SelectComboBoxItem(projectCityCombBtn, cityName);
            // The sector does not depend on the country, so its order among these calls is free.
            SelectComboBoxItem(projectSectorCombBox, sectorName);
            _suspendCountryCityBinding = false;

            // Read IDs from grid Tag (correct method)
            if (row.Tag is ProjectIds projectIds)
            {
                // When the Tag is not a ProjectIds, the IDs from the previously shown row remain.
                currentSectorId = projectIds.SectorId;
                currentCityId = projectIds.CityId;
                currentCountryId = projectIds.CountryId;
                
            }

            // History info
            string createdAt = row.Cells["createdAt"].Value?.ToString() ?? "";
            string updatedAt = row.Cells["updatedAt"].Value?.ToString() ?? "";
            // For a row with empty timestamps this reads "Created:  | Updated: ".
            projectHistoryTextBox.Text = $"Created: {createdAt} | Updated: {updatedAt}";
            }
            finally
            {
                // Cleared in finally so that an exception from a cell lookup cannot leave every
                // later populate call silently ignored.
                _isPopulatingDetails = false;
            }
        }

        /// <summary>
        /// Runs for user clicks, keyboard moves and selection changes made from code.
        /// </summary>
        private void DataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // In View mode, always follow current row so controls mirror grid selection
            if (currentMode == FormMode.View)
            {
                // When the grid has no rows there is no current row and the inputs keep their
                // contents.
                if (dataGridView1.CurrentRow != null)
                {
                    PopulateDetailsFromRow(dataGridView1.CurrentRow.Index);
                }
                // View mode never reverts the selection.
                return;
            }
            // If we're in edit/add mode, prevent changing the selection
            if (lockedRowIndex >= 0)
            {
                // Return early if we're currently setting a locked selection
                if (isLockingSelection) return;
                
                // In Edit or AddNew with lockedRowIndex at -1 (no current row when the mode began)
                // the selection can move freely.
                var rows = dataGridView1.Rows;
                if (lockedRowIndex >= 0 && lockedRowIndex < rows.Count)
                {
                    DataGridViewRow lockedRow = rows[lockedRowIndex];
                    
                    // If the current selection is different, revert it
                    if (dataGridView1.CurrentRow == null || dataGridView1.CurrentRow.Index != lockedRowIndex)
                    {
                        try
                        {
                            // Changing the selection below raises SelectionChanged again; this
                            // flag makes that inner call return.
                            isLockingSelection = true;
                            dataGridView1.ClearSelection();
                            lockedRow.Selected = true;
                            // Moving CurrentCell to the locked row's first cell makes it the
                            // current row again, so the comparison above then holds.
                            dataGridView1.CurrentCell = lockedRow.Cells[0];
                        }
                        finally
                        {
                            isLockingSelection = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Control characters such as Backspace pass through; any other key outside '0'–'9' is
        /// dropped by marking it handled.
        /// </summary>
        private void ProjectNumberTxtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar)) return;
            if (e.KeyChar < '0' || e.KeyChar > '9') e.Handled = true;
        }

        private void ProjectNumberTxtBox_TextChanged(object sender, EventArgs e)
        {
            var tb = projectNumberTxtBox;
            // Keeps only ASCII digits, e.g. "12a3" becomes "123".
            string keepDigitsOnly = new string((tb.Text ?? string.Empty).Where(ch => ch >= '0' && ch <= '9').ToArray());
            if (tb.Text != keepDigitsOnly)
            {
                // The caret is restored and clamped to the new length: a caret at 4 in "12a3"
                // becomes min(4, 3) = 3 in "123". Setting Text fires this handler again, but the
                // text is then all digits, so nothing changes.
                int selectionStart = tb.SelectionStart;
                tb.Text = keepDigitsOnly;
                tb.SelectionStart = Math.Min(selectionStart, tb.Text.Length);
            }
        }

        /// <summary>
        /// Country and city pickers are hidden in View mode and shown only while adding or editing.
        /// </summary>
        private void SetCountryCityVisibility(bool visible)
        {
            projectCountryCombBtn.Visible = visible;
            projectCityCombBtn.Visible = visible;
        }

        /// <summary>
        /// Sets the mode and, in one place, the enabled or visible state of every input and button
        /// plus the selection lock.
        /// </summary>
        private void SetFormMode(FormMode mode)
        {
            currentMode = mode;
            
            switch (mode)
            {
                case FormMode.View:
                    // In View mode the inputs are only a read-out of the current row.
                    SetFormControlsEnabled(false);
                    SaveBtn.Visible = false;
                    CancelBtn.Visible = false;
                    AddNewBtn.Enabled = true;
                    EditBtn.Enabled = true;
                    DeleteBtn.Enabled = true;
                    SelectAndCloseBtn.Enabled = true;
                    SetCountryCityVisibility(false);
                    // Releasing the lock lets SelectionChanged follow the grid again.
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
                    // Locks whichever row was current when editing began; EditBtn_Click has
                    // already checked that a project ID exists there.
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
                    // AddNew locks the current row as well. The ClearSelection in AddNewBtn_Click
                    // does not change the current row, so the lock check does not revert it and
                    // the row is only shown unhighlighted.
                    lockedRowIndex = dataGridView1.CurrentRow?.Index ?? -1;
                    break;
            }
        }

        /// <summary>
        /// Builds the grid once; the column names set here are the keys that every Cells["..."]
        /// lookup in this class uses.
        /// </summary>
        private void SetupDataGrid()
        {
            DataGridViewStyler.SetDataGridViewFonts(dataGridView1, new System.Drawing.Font("Roboto", 10), new System.Drawing.Font("Roboto", 9));

            // Chained assignment: user ordering, deleting, adding and resizing of rows and
            // drag-drop are all set to false.
            dataGridView1.AllowUserToOrderColumns = 
            dataGridView1.AllowUserToDeleteRows =
            dataGridView1.AllowUserToAddRows = 
            dataGridView1.AllowUserToResizeRows =
            dataGridView1.AllowDrop = false;

            // Chained assignment: the grid is read-only, and columns stay resizable.
            dataGridView1.ReadOnly = 
            dataGridView1.AllowUserToResizeColumns = true;

            // One text column per _columns entry, in array order. InsertProjectValues passes its
            // values positionally in the same order, so both must change together.
            dataGridView1.Columns.AddRange(
            _columns.Select(c => new DataGridViewTextBoxColumn 
            { 
                Name = c.Name,
                HeaderText = c.HeaderText
            }).ToArray()
            );

            dataGridView1.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            // Full-row selection, so a click on any cell highlights the whole project row.
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// Lists sector names from Project_Sectors, skipping null or empty ones; any exception is
        /// written to the console and leaves the list as filled so far.
        /// </summary>
        private void FillSectorComboBox()
        {
            try
            {
                projectSectorCombBox.Items.Clear();
                // Unlike the city and country fills, there is no null check here; a missing token
                // ends in the catch below.
                var sectors = Project_Sectors["Sectors"];
                
                foreach (var sector in sectors)
                {
                    var name = sector["sector_name"]?.ToString();
                    if (!string.IsNullOrEmpty(name))
                    {
                        projectSectorCombBox.Items.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Sector ComboBox error: {ex.Message}");
            }
        }

        /// <summary>
        /// Lists every city regardless of country; FillCountryComboBox normally replaces this list
        /// right after.
        /// </summary>
        private void FillCityComboBox()
        {
            try
            {
                projectCityCombBtn.Items.Clear();
                if (Project_Cities != null)
                {
                    var cities = Project_Cities["Cities"];
                    
                    foreach (var city in cities)
                    {
                        var name = city["name"]?.ToString();
                        if (!string.IsNullOrEmpty(name))
                        {
                            projectCityCombBtn.Items.Add(name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"City ComboBox error: {ex.Message}");
            }
        }

        /// <summary>
        /// Lists country names, then selects the first and narrows the city list to that country.
        /// </summary>
        private void FillCountryComboBox()
        {
            try
            {
                projectCountryCombBtn.Items.Clear();
                if (Project_Countries != null)
                {
                    var countries = Project_Countries["Countries"];

                    foreach (var country in countries)
                    {
                        var name = country["name"]?.ToString();
                        if (!string.IsNullOrEmpty(name))
                        {
                            projectCountryCombBtn.Items.Add(name);
                        }
                    }

                    if (projectCountryCombBtn.Items.Count > 0)
                    {
                        // Called before BindEvents, so no SelectedIndexChanged handler is attached
                        // yet; the cities are therefore loaded explicitly on the next line.
                        projectCountryCombBtn.SelectedIndex = 0;
                        // Seçilen ülkeye göre şehirleri filtrele
                        SelectCountryAndLoadCities(projectCountryCombBtn.SelectedItem?.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Country ComboBox error: {ex.Message}");
            }
        }

        /// <summary>
        /// Keeps only cities whose country_id string equals countryId exactly. An unknown country
        /// yields "0" from GetCountryId, which leaves the list empty unless some city has
        /// country_id "0".
        /// </summary>
        private void FillCityComboBox(string countryId)
        {
            try
            {
                projectCityCombBtn.Items.Clear();
                if (Project_Cities != null)
                {
                    var cities = Project_Cities["Cities"];
                    
                    foreach (var city in cities)
                    {
                        var cityCountryId = city["country_id"]?.ToString() ?? "";
                        // Sadece seçilen ülkenin şehirlerini ekle
                        if (cityCountryId == countryId)
                        {
                            var name = city["name"]?.ToString();
                            if (!string.IsNullOrEmpty(name))
                            {
                                projectCityCombBtn.Items.Add(name);
                            }
                        }
                    }
                    
                    // Eğer hiç şehir yoksa boş bırak, varsa ilkini seç
                    if (projectCityCombBtn.Items.Count > 0)
                    {
                        // The first city is preselected; PopulateDetailsFromRow and the click
                        // handler then override it with the row's own city.
                        projectCityCombBtn.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"City ComboBox error: {ex.Message}");
            }
        }

        /// <summary>
        /// A null or empty name returns without touching the city list, which is what happens when
        /// the country box is cleared to index -1.
        /// </summary>
        private void SelectCountryAndLoadCities(string countryName)
        {
            if (string.IsNullOrEmpty(countryName)) return;
            string countryId = GetCountryId(countryName);
            FillCityComboBox(countryId);
        }

        /// <summary>
        /// Maps a city ID to its name. Empty or "0" gives "", an ID not in the list gives e.g.
        /// "Unknown (ID: 7)", and a null Project_Cities or an exception returns the raw ID.
        /// </summary>
        private string GetCityName(string cityId)
        {
            if (string.IsNullOrEmpty(cityId) || cityId == "0") return "";
            
            try
            {
                if (Project_Cities != null)
                {
                    var cities = Project_Cities["Cities"];
                    var city = cities.FirstOrDefault(c => c["id"]?.ToString() == cityId);
                    return city?["name"]?.ToString() ?? $"Unknown (ID: {cityId})";
                }
            }
            catch { }
            
            // Reached only when Project_Cities is null or the lookup threw.
            return cityId; // If city name not found, return ID
        }

        /// <summary>
        /// Same rules as GetCityName, applied to Project_Countries: "" for empty or "0", "Unknown
        /// (ID: …)" when absent, the raw ID on failure.
        /// </summary>
        private string GetCountryName(string countryId)
        {
            if (string.IsNullOrEmpty(countryId) || countryId == "0") return "";
            
            try
            {
                if (Project_Countries != null)
                {
                    var countries = Project_Countries["Countries"];
                    var country = countries.FirstOrDefault(c => c["id"]?.ToString() == countryId);
                    return country?["name"]?.ToString() ?? $"Unknown (ID: {countryId})";
                }
            }
            catch { }
            
            return countryId; // If country name not found, return ID
        }

        /// <summary>
        /// Maps a sector name back to its ID using the first exact, case-sensitive match; an empty
        /// name, no match or any exception gives "0".
        /// </summary>
        private string GetSectorId(string sectorName)
        {
            if (string.IsNullOrEmpty(sectorName)) return "0";
            
            try
            {
                var sectors = Project_Sectors["Sectors"];
                // The names compared here come from the same JSON that filled the combo box, so
                // the combo box text matches exactly.
                var sector = sectors.FirstOrDefault(s => s["sector_name"]?.ToString() == sectorName);
                return sector?["id"]?.ToString() ?? "0";
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// Uses the first city with this name across all countries; "0" for an empty name, no match
        /// or an error.
        /// </summary>
        private string GetCityId(string cityName)
        {
            if (string.IsNullOrEmpty(cityName)) return "0";
            
            try
            {
                var cities = Project_Cities["Cities"];
                var city = cities.FirstOrDefault(c => c["name"]?.ToString() == cityName);
                return city?["id"]?.ToString() ?? "0";
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// First country with this exact name; "0" when empty, absent or on error.
        /// SelectCountryAndLoadCities relies on this to filter cities.
        /// </summary>
        private string GetCountryId(string countryName)
        {
            if (string.IsNullOrEmpty(countryName)) return "0";
            
            try
            {
                var countries = Project_Countries["Countries"];
                var country = countries.FirstOrDefault(c => c["name"]?.ToString() == countryName);
                return country?["id"]?.ToString() ?? "0";
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// Rebuilds the grid from the server's list for the stored user. Each row's display names
        /// are resolved from IDs, and the raw IDs are kept in the row Tag.
        /// </summary>
        private void InsertProjectValues()
        {
            try
            {
                // Rows are cleared first, so any failure below leaves the grid empty or partly
                // filled.
                dataGridView1.Rows.Clear();
                dataGridView1.Refresh();
                
                // Get user email from File class
                FileManager fileManager = new FileManager(Files.User_path);
                // With an empty email no request is made and the grid stays empty.
                string userEmail = fileManager.ReadFromFile();
                
                if (!string.IsNullOrEmpty(userEmail))
                {
                    // Call API to get user projects
                    string response = Helper.Sorgu("https://vendor.example/plugin_projects/api/get_user_projects.php", 
                        "key=YOUR_API_KEY&email=" + userEmail);
                    
                    // If the response has no "Projects" key, iterating null throws and the outer
                    // catch reports it in a message box.
                    JObject jObject = JObject.Parse(response);
                    JToken projects = jObject["Projects"];

                    foreach (JToken project in projects)
                    {
                        // Per-project try: one malformed project is logged to the console and
                        // skipped while the rest are still added.
                        try
                        {
                            string sectorId = project["project_sector_id"]?.ToString() ?? "";
                            string sectorName = "";
                            // The sector is resolved inline: an empty ID gives an empty name, and
                            // an ID not in the list gives "Unknown (ID: …)", which
                            // SelectComboBoxItem later treats as no selection.
                            if (!string.IsNullOrEmpty(sectorId))
                            {
                                var sectors = Project_Sectors["Sectors"];
                                var sector = sectors.FirstOrDefault(s => s["id"]?.ToString() == sectorId);
                                sectorName = sector?["sector_name"]?.ToString() ?? $"Unknown (ID: {sectorId})";
                            }

                            string cityId = project["project_city_id"]?.ToString() ?? "";
                            string cityName = GetCityName(cityId);

                            string countryId = project["project_country_id"]?.ToString() ?? "";
                            string countryName = GetCountryName(countryId);

                            string projectNumber = project["project_number"]?.ToString() ?? "";

                            // Values are passed in _columns order; created_at and updated_at fill
                            // the createdAt and updatedAt columns.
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
                            
                            // Store IDs in row's Tag property
                            dataGridView1.Rows[rowIndex].Tag = new ProjectIds
                            {
                                SectorId = sectorId,
                                CityId = cityId,
                                CountryId = countryId
                            };
                        }
                        catch (Exception rowEx)
                        {
                            Console.WriteLine($"Row add error: {rowEx.Message}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the per-row try reach here, such as reading the email
                // file, the request, or parsing the response.
                MessageBox.Show($"Issue While Adding Projects: {ex.Message}", "Issue", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Ignores header clicks (row index -1) and every click outside View mode. SelectFirstRow,
        /// CancelBtn_Click and SelectRowById also call it directly with made-up arguments to
        /// refresh the details.
        /// </summary>
        private void DataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (currentMode != FormMode.View) return;
            
            if (currentMode == FormMode.View)
            {
                // Fills all inputs and IDs; the rest of this method applies the same row values
                // again.
                PopulateDetailsFromRow(e.RowIndex);
            }
            
            try
            {
                var row = dataGridView1.Rows[e.RowIndex];
                
                // Fill main text fields
                projectNameTxtBox.Text = row.Cells["project_name"].Value?.ToString() ?? "";
                projectNumberTxtBox.Text = row.Cells["project_number"].Value?.ToString() ?? "";
                ProjectCoordinatorTxtBox.Text = row.Cells["project_coordinator"].Value?.ToString() ?? "";
                projectDescriptionTextBox.Text = row.Cells["project_description"].Value?.ToString() ?? "";

                // Set combo boxes with names from grid
                string sectorName = row.Cells["project_sector"].Value?.ToString() ?? "";
                SelectComboBoxItem(projectSectorCombBox, sectorName);
                
                string cityName = row.Cells["project_city"].Value?.ToString() ?? "";
                SelectComboBoxItem(projectCityCombBtn, cityName);
                
                string countryName = row.Cells["project_country"].Value?.ToString() ?? "";
                SelectComboBoxItem(projectCountryCombBtn, countryName);

                // Read IDs from grid Tag (correct method)
                if (row.Tag is ProjectIds projectIds)
                {
                    currentSectorId = projectIds.SectorId;
                    currentCityId = projectIds.CityId;
                    currentCountryId = projectIds.CountryId;
                }
                
                // Now set combo boxes with synchronization suspended
                _suspendCountryCityBinding = true;
                SelectComboBoxItem(projectCountryCombBtn, countryName);
                SelectCountryAndLoadCities(countryName);
                SelectComboBoxItem(projectCityCombBtn, cityName);
                SelectComboBoxItem(projectSectorCombBox, sectorName);
                _suspendCountryCityBinding = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error selecting row: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Blank text or text starting with "Unknown" (as produced by the ID-to-name lookups)
        /// clears the selection. Otherwise the first case-insensitive match is selected, so "paris"
        /// selects "Paris"; no match or any error gives index -1.
        /// </summary>
        private void SelectComboBoxItem(MaterialComboBox comboBox, string itemText)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(itemText) || itemText.StartsWith("Unknown"))
                {
                    comboBox.SelectedIndex = -1; // nothing selected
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

        /// <summary>
        /// History is excluded from the toggle and always disabled.
        /// </summary>
        private void SetFormControlsEnabled(bool enabled)
        {
            projectNameTxtBox.Enabled = enabled;
            projectNumberTxtBox.Enabled = enabled;
            ProjectCoordinatorTxtBox.Enabled = enabled;
            projectSectorCombBox.Enabled = enabled;
            projectCityCombBtn.Enabled = enabled;
            projectCountryCombBtn.Enabled = enabled;
            projectDescriptionTextBox.Enabled = enabled;
            // The history box only displays timestamps built by the code, so it stays disabled in
            // every mode.
            projectHistoryTextBox.Enabled = false; // History is always read-only
        }

        /// <summary>
        /// With no rows nothing happens and the inputs keep their previous contents.
        /// </summary>
        private void SelectFirstRow()
        {
            if (dataGridView1.Rows.Count > 0)
            {
                dataGridView1.Rows[0].Selected = true;
                dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
                // Goes through the click handler, so the details refresh only when the form is
                // already in View mode.
                DataGridView1_CellClick(dataGridView1, new DataGridViewCellEventArgs(0, 0));
            }
        }

        /// <summary>
        /// Setting the country index to -1 fires both country handlers, but with no selected item
        /// SelectCountryAndLoadCities returns early and the city list is kept.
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
        /// Reads the id cell of the current row; empty when there is no current row or the cell is
        /// empty.
        /// </summary>
        private string GetSelectedProjectId()
        {
            if (dataGridView1.CurrentRow != null && dataGridView1.CurrentRow.Index >= 0)
            {
                
                string id = dataGridView1.CurrentRow.Cells["id"].Value?.ToString() ?? "";
                return id;
            }
            return "";
        }

        /// <summary>
        /// The mode is set before the inputs are cleared so the lock and enabled state are in place
        /// first. The cleared ID makes Save post to the add endpoint and check duplicates against
        /// every row.
        /// </summary>
        private void AddNewBtn_Click(object sender, EventArgs e)
        {
            SetFormMode(FormMode.AddNew);
            ClearFormControls();
            // Ensure no row remains selected
            dataGridView1.ClearSelection();
            // A placeholder history line stamped with the local time in yyyy-MM-dd HH:mm:ss
            // format.
            projectHistoryTextBox.Text = $"New Project - {DateTime.Now:yyyy-MM-dd HH:mm:ss}";
            projectNameTxtBox.Focus();
            // The duplicate checks treat every row as another project while in AddNew mode.
            editingProjectId = ""; // Clear editing ID for new project
        }

        /// <summary>
        /// Requires a current row with an ID. The inputs keep that row's values and only become
        /// editable; the row is locked by SetFormMode.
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
            // Save sends this ID as project_id and excludes it from the duplicate checks.
            editingProjectId = projectId; // Store the project ID being edited
            
            // Show which project is being edited
            MessageBox.Show($"Project ID: {projectId} is in edit mode.\nClick Save when done or Cancel to discard changes.", 
                          "Edit Mode", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Asks for confirmation, posts the delete request, and on success reloads the grid and
        /// selects the first row.
        /// </summary>
        private void DeleteBtn_Click(object sender, EventArgs e)
        {
            string projectId = GetSelectedProjectId();
            if (string.IsNullOrEmpty(projectId))
            {
                MessageBox.Show("Please select a project to delete.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The name shown comes from the text box, which in View mode mirrors the current row.
            var result = MessageBox.Show(
                $"Project ID: {projectId}\n" +
                $"Project Name: {projectNameTxtBox.Text}\n\n" +
                $"Are you sure you want to delete this project?", 
                "Delete Confirmation", 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                try
                {
                    FileManager fileManager = new FileManager(Files.User_path);
                    string userEmail = fileManager.ReadFromFile();

                    // Call delete API
                    string response = Helper.Sorgu("https://vendor.example/plugin_projects/api/delete_project.php", 
                        "key=YOUR_API_KEY&email=" + userEmail + "&project_id=" + projectId);
                    
                    // Handle success as bool or string
                    var jResp = JObject.Parse(response);
                    // Success is either a JSON boolean or a string equal to "true" in any case. A
                    // missing key casts to null and counts as failure, and a number such as 1
                    // becomes the string "1", which is also failure.
                    bool isSuccess = jResp.Type == JTokenType.Object && (
                        (jResp["success"] != null && jResp["success"].Type == JTokenType.Boolean)
                            ? jResp.Value<bool>("success")
                            : string.Equals((string)jResp["success"], "true", StringComparison.OrdinalIgnoreCase)
                    );
                    if (isSuccess)
                    {
                        // The reload clears the grid, so the first row is reselected to refresh
                        // the details.
                        InsertProjectValues(); // Refresh data
                        SelectFirstRow(); // Select first row after deletion
                        MessageBox.Show("Project deleted successfully.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show($"Error deleting project: {jResp["message"]?.ToString()}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"Error deleting project: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }



        /// <summary>
        /// Stores the current row as the active project, then closes the form in a way that depends
        /// on how it was opened.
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
            
            // Read data from selected row
            var selectedRow = dataGridView1.CurrentRow;
            string projectName = selectedRow?.Cells["project_name"].Value?.ToString() ?? "";
            string projectNumber = selectedRow?.Cells["project_number"].Value?.ToString() ?? "";
            string projectCity = selectedRow?.Cells["project_city"].Value?.ToString() ?? "";
            string projectCountry = selectedRow?.Cells["project_country"].Value?.ToString() ?? "";
            string createdAt = selectedRow?.Cells["createdAt"].Value?.ToString() ?? "";
            string updatedAt = selectedRow?.Cells["updatedAt"].Value?.ToString() ?? "";
            
            // Validate required fields
            if (string.IsNullOrWhiteSpace(projectName))
            {
                // A row without a project name is refused and the active project is left
                // unchanged.
                MessageBox.Show("Selected project has invalid data. Please select another project.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            
            // The active project is stored and the UI refreshed before the form closes, whichever
            // path follows.
            ActiveProject.Set(projectId, projectNumber, projectName, projectCity, projectCountry, createdAt, updatedAt);
            CreateInterface.UpdateActiveProjectUI();

            // Active_Project ends the dialog with OK; Build raises the external event and closes;
            // any other value stores the project and leaves the form open.
            if (ActiveProjectFormProps.projectForm_OpenedFrom == ActiveProjectFormProps.ProjectForm_OpenedFrom.Active_Project)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();

            }
            else if (ActiveProjectFormProps.projectForm_OpenedFrom == ActiveProjectFormProps.ProjectForm_OpenedFrom.Build)
            {
                externalEvent.Raise();
                this.Close();
            }

        }

        /// <summary>
        /// Validates the inputs and checks them for duplicates against the grid, posts an add or
        /// update depending on the mode, then reloads the grid and reselects the saved row.
        /// </summary>
        private void SaveBtn_Click(object sender, EventArgs e)
        {
            // Input validation first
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

            // The sector, city and country must each have a selection; index -1 includes names
            // that SelectComboBoxItem could not match.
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

            // Validate Project Number as an integer (32-bit)
            if (!int.TryParse(projectNumberTxtBox.Text, out var _))
            {
                // int.TryParse rejects digit strings above 2147483647, e.g. 3000000000, even
                // though the text box accepts ten digits.
                MessageBox.Show("Project Number sadece rakamlardan oluşmalı ve 32-bit tam sayı aralığında olmalı.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNumberTxtBox.Focus();
                return;
            }

            // Normalize inputs
            string normalizedName = projectNameTxtBox.Text.Trim();
            string normalizedNumber = projectNumberTxtBox.Text.Trim();
            // In Edit mode this is the edited row's ID; in AddNew it is empty.
            string currentId = editingProjectId?.Trim() ?? string.Empty;

            // Uniqueness checks within current grid (works regardless of API response availability)
            bool hasSameProjectName = dataGridView1.Rows.Cast<DataGridViewRow>().Any(r =>
            {
                // Rows whose cells are empty compare as "". A row counts as another project
                // whenever the mode is AddNew, or in Edit when its ID differs from the edited one.
                // With an empty currentId outside AddNew, no row counts and the check passes.
                string rowId = r.Cells["id"].Value?.ToString()?.Trim() ?? "";
                string nm = r.Cells["project_name"].Value?.ToString()?.Trim() ?? "";
                // Example: editing ID "5" named "Alpha" passes, but entering the name of row "6"
                // is rejected; the comparison ignores case and surrounding spaces.
                bool isOtherProject = (currentMode == FormMode.AddNew) || (!string.IsNullOrEmpty(currentId) && rowId != currentId);
                return isOtherProject && string.Equals(nm, normalizedName, StringComparison.OrdinalIgnoreCase);
            });
            if (hasSameProjectName)
            {
                MessageBox.Show("Aynı isimde bir proje zaten mevcut. Lütfen farklı bir Project Name giriniz.", "Duplicate Project Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNameTxtBox.Focus();
                return;
            }

            // Check for duplicated project number in grid (exclude current when editing)
            bool hasSameProjectNumber = dataGridView1.Rows.Cast<DataGridViewRow>().Any(r =>
            {
                string rowId = r.Cells["id"].Value?.ToString()?.Trim() ?? "";
                string num = r.Cells["project_number"].Value?.ToString()?.Trim() ?? "";
                // Same other-project rule as the name check; numbers are compared after trimming,
                // so "0012" and "12" count as different.
                bool isOtherProject = (currentMode == FormMode.AddNew) || (!string.IsNullOrEmpty(currentId) && rowId != currentId);
                return isOtherProject && string.Equals(num, normalizedNumber, StringComparison.OrdinalIgnoreCase);
            });
            if (hasSameProjectNumber)
            {
                MessageBox.Show("Aynı Project Number'a sahip bir proje zaten mevcut. Lütfen farklı bir Project Number giriniz.", "Duplicate Project Number", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                projectNumberTxtBox.Focus();
                return;
            }

            try
            {
                FileManager fileManager = new FileManager(Files.User_path);
                string userEmail = fileManager.ReadFromFile();

                // Convert names to IDs
                string sectorId = GetSectorId(projectSectorCombBox.Text);
                string cityId = GetCityId(projectCityCombBtn.Text);
                string countryId = GetCountryId(projectCountryCombBtn.Text);

                string apiUrl;
                string postData;

                // Check current mode to determine whether to add new or update
                bool isAddingNew = currentMode == FormMode.AddNew;
                // A mode other than AddNew takes the update branch below.
                bool isEditing = currentMode == FormMode.Edit;

                if (isAddingNew)
                {
                    // Add new project
                    apiUrl = "https://vendor.example/plugin_projects/api/add_new_project.php";
                    // Every form field is escaped with Uri.EscapeDataString; the email is appended
                    // exactly as read from the user file.
                    postData = "key=YOUR_API_KEY&email=" + userEmail + 
                              "&project_name=" + Uri.EscapeDataString(projectNameTxtBox.Text) +
                              "&project_number=" + Uri.EscapeDataString(projectNumberTxtBox.Text) +
                              "&project_coordinator=" + Uri.EscapeDataString(ProjectCoordinatorTxtBox.Text) +
                              "&project_sector_id=" + Uri.EscapeDataString(sectorId) +
                              "&project_city_id=" + Uri.EscapeDataString(cityId) +
                              "&project_country_id=" + Uri.EscapeDataString(countryId) +
                              "&project_description=" + Uri.EscapeDataString(projectDescriptionTextBox.Text);
                }
                else
                {
                    // Update existing project
                    apiUrl = "https://vendor.example/plugin_projects/api/update_project.php";
                    // The update body is the add body plus project_id taken from editingProjectId.
                    postData = "key=YOUR_API_KEY&email=" + userEmail +
                              "&project_id=" + Uri.EscapeDataString(editingProjectId) +
                              "&project_name=" + Uri.EscapeDataString(projectNameTxtBox.Text) +
                              "&project_number=" + Uri.EscapeDataString(projectNumberTxtBox.Text) +
                              "&project_coordinator=" + Uri.EscapeDataString(ProjectCoordinatorTxtBox.Text) +
                              "&project_sector_id=" + Uri.EscapeDataString(sectorId) +
                              "&project_city_id=" + Uri.EscapeDataString(cityId) +
                              "&project_country_id=" + Uri.EscapeDataString(countryId) +
                              "&project_description=" + Uri.EscapeDataString(projectDescriptionTextBox.Text);
                }

                // Send data to API
                string response = Helper.Sorgu(apiUrl, postData);
                // A response that is not valid JSON throws here and is reported by the catch at
                // the end.
                JObject jObject = JObject.Parse(response);
                
                // Same success rule as Delete: a JSON true, or the string "true" in any case.
                bool isSuccess = jObject.Type == JTokenType.Object && (
                    (jObject["success"] != null && jObject["success"].Type == JTokenType.Boolean)
                        ? jObject.Value<bool>("success")
                        : string.Equals((string)jObject["success"], "true", StringComparison.OrdinalIgnoreCase)
                );
                if (isSuccess)
                {
                    // Try to get the new project ID from API response
                    string newProjectId = jObject["project_id"]?.ToString() ?? 
                                         jObject["id"]?.ToString() ?? 
                                         jObject["project"]?["id"]?.ToString() ?? "";
                    
                    
                    // The new ID, read just above, is the first non-null of project_id, id or
                    // project.id, and is empty if none is present.
                    string successMessage = isAddingNew ? "Project added successfully!" : "Project updated successfully!";
                    MessageBox.Show(successMessage, "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    
                    // Switching to View before the reload releases the lock and lets
                    // SelectRowById's calls to the click handler populate the details; in Edit or
                    // AddNew that handler does nothing.
                    SetFormMode(FormMode.View);
                    // The reload replaces all rows, so the saved project is located again by its
                    // ID below.
                    InsertProjectValues(); // Refresh grid
                    
                    if (isAddingNew && !string.IsNullOrEmpty(newProjectId))
                    {
                        // For new projects, select by API-provided ID
                        SelectRowById(newProjectId);
                    }
                    else if (isEditing && !string.IsNullOrEmpty(editingProjectId))
                    {
                        // For updated projects, select the row we were editing
                        SelectRowById(editingProjectId);
                        
                        // Update the local details to show new values
                        if (dataGridView1.CurrentRow != null)
                        {
                            // Update the updatedAt field locally
                            dataGridView1.CurrentRow.Cells["updatedAt"].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // The updatedAt cell is set to the local current time rather than a
                            // server value, and the history line is rebuilt from it.
                            projectHistoryTextBox.Text = $"Created: {dataGridView1.CurrentRow.Cells["createdAt"].Value} | " +
                                                        $"Updated: {dataGridView1.CurrentRow.Cells["updatedAt"].Value}";
                        }
                    }
                    else
                    {
                        // For other cases, select first row after save
                        SelectFirstRow();
                    }
                    
                    // Already in View from the earlier call; this repeats it after the selection
                    // is restored.
                    SetFormMode(FormMode.View);
                    
                    editingProjectId = ""; // Clear editing ID
                }
                else
                {
                    MessageBox.Show($"Error saving project: {jObject["message"]?.ToString()}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving project: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returning to View unlocks the grid first. After Edit the current row is re-shown,
        /// discarding any typed values; after AddNew the first row is selected.
        /// </summary>
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            FormMode previousMode = currentMode;
            SetFormMode(FormMode.View);
            
            if (previousMode == FormMode.Edit && dataGridView1.CurrentRow != null)
            {
                // The arguments are (column 0, current row index) because the click handler only
                // reads RowIndex.
                DataGridView1_CellClick(dataGridView1, new DataGridViewCellEventArgs(0, dataGridView1.CurrentRow.Index));
            }
            else if (previousMode == FormMode.AddNew)
            {
                SelectFirstRow();
            }
            
            editingProjectId = ""; // Clear editing ID on cancel
        }
        
        // Helper method to select row by project ID
        private void SelectRowById(string projectId)
        {
            // Uses the first row whose id cell equals projectId exactly; with no match the
            // selection and details stay as they were.
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                string rowId = row.Cells["id"].Value?.ToString();
                if (rowId == projectId)
                {
                    // Selecting the row and setting CurrentCell makes it the current row, which
                    // GetSelectedProjectId and Select and Close read.
                    row.Selected = true;
                    dataGridView1.CurrentCell = row.Cells[0];
                    // Populate details for the selected row
                    DataGridView1_CellClick(dataGridView1, new DataGridViewCellEventArgs(0, row.Index));
                    break;
                }
            }
        }
    }
}
