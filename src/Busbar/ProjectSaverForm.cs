/*
 * Shows a Revit user's saved busbar projects and lines in a two-tab dialog and lets them save,
 * delete and insert lines. On construction it builds the controls, loads the active project's
 * details and saved lines from ProjectSaveManager and a remote project list, and fills the
 * all-projects tree. It then asks Revit, through an ExternalEvent raised on a
 * DynamicMethodInvoker, for the lines now in the model, so that unsaved ones appear in a separate
 * tree. Tree selections decide which action buttons are visible and fill the property and content
 * list boxes, and the selected nodes are kept in two fields that the button handlers read. Every
 * model request is made by setting the handler's MethodName and Parameters before raising the
 * event, and the insert and load paths then close the form.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// Every tree, list box and button this form drives is a field created in InitializeComponent,
    /// so the constructor must run that before any other setup touches them.
    /// </summary>
    public class ProjectSaverForm : MaterialSkinFiles.Controls.MaterialForm
    {
        /// <summary>
        /// Source of saved projects and lines, keyed by the user's email and the project name; it
        /// also performs the create and delete calls.
        /// </summary>
        private ProjectSaveManager projectSaveManager;
        /// <summary>
        /// Created once over the same handler, so each Raise runs whatever MethodName and
        /// Parameters were written to the handler last.
        /// </summary>
        private ExternalEvent exEvent;
        /// <summary>
        /// Shared request slot: MethodName and Parameters are written before each Raise, and its
        /// TaskSource carries results back for the calls that await them.
        /// </summary>
        private DynamicMethodInvoker handler;
        /// <summary>
        /// Last node chosen in the saved-lines tree, or null after a click on empty space; the
        /// delete and load handlers read its Text as the line name.
        /// </summary>
        private TreeNode selectedActiveProjectNode;
        /// <summary>
        /// Last node chosen in the all-projects tree; it can be a project (level 0) or a line
        /// (level 1), so the delete handler walks up to the project while InsertProject uses the
        /// node's Text directly.
        /// </summary>
        private TreeNode selectedSavedProjectNode;
        /// <summary>
        /// A single ToolTip instance serves every control on the form.
        /// </summary>
        private ToolTip toolTip;

        
        #region Data Classes
        /// <summary>
        /// List box item that pairs the visible line with the raw JSON element; ListBox shows
        /// ToString, so DisplayText appears while ElementData stays reachable from the selected
        /// item.
        /// </summary>
        public class BusbarElementItem
        {
            public string DisplayText { get; set; }
            public Newtonsoft.Json.Linq.JToken ElementData { get; set; }

            public override string ToString()
            {
                return DisplayText;
            }
        }

        /// <summary>
        /// Stored in a project node's Tag. ProjectId is looked up in the remote project list by
        /// name and is left empty when no record matches; the delete handler sends it to
        /// DeleteProject.
        /// </summary>
        public class ProjectNodeData
        {
            public string ProjectId { get; set; }
            public string Description { get; set; }
            public string ProjectName { get; set; }
        }

        /// <summary>
        /// Stored in the Tag of saved line nodes; Content is the JSON array string that
        /// PopulateBusbarContent parses. Nodes in the new-lines tree hold a plain string Tag
        /// instead, and the selection handlers fall back to it.
        /// </summary>
        public class LineNodeData
        {
            public string Content { get; set; }
            public string LineId { get; set; }
            public string LineName { get; set; }
        }
        #endregion

        /// <summary>
        /// InitializeComponent must come first because InitializeForm configures and fills the
        /// controls it creates.
        /// </summary>
        public ProjectSaverForm()
        {
            InitializeComponent();
            InitializeForm();
        }
        /// <summary>
        /// The handler and event are created before the data loads because CheckForNewBusbarLines
        /// raises the event. Image lists are attached before the trees are filled so the nodes'
        /// image indexes resolve, buttons are hidden before any selection reveals them, and the
        /// theme is applied last, once every control exists.
        /// </summary>
        private void InitializeForm()
        {
            
            projectSaveManager = new ProjectSaveManager();
            handler = new DynamicMethodInvoker();
            exEvent = ExternalEvent.Create(handler);

            SetupImageLists();
            SetupMaterialSkin();
            ConfigureTreeViews();
            SetButtonCursors();
            ResetButtonVisibility();
            SetupTooltips();

            ImportantJsons.GetInformations();
            LoadActiveProjectValues();

            
            // Runs after the loads so the colours reach controls that are already filled.
            SetupThemeToggle();
        }

        /// <summary>
        /// Checked means light and unchecked means dark. The switch is applied once right away so
        /// the first colours match its starting state; if the header or its switch is missing,
        /// nothing is wired.
        /// </summary>
        private void SetupThemeToggle()
        {
            if (velverenHeader1 != null && velverenHeader1.materialSwitch != null)
            {
                velverenHeader1.materialSwitch.CheckedChanged += (s, e) => {
                    ApplyTheme(velverenHeader1.materialSwitch.Checked ? AppTheme.Light : AppTheme.Dark);
                };
                
                ApplyTheme(velverenHeader1.materialSwitch.Checked ? AppTheme.Light : AppTheme.Dark);
            }
        }

        private enum AppTheme { Light, Dark }

        /// <summary>
        /// Light uses a white background with dark grey (64,64,64) text, and dark swaps the two.
        /// The form, tab control and pages are painted first, then the recursive walk colours
        /// everything nested, and the three trees are invalidated so they repaint now with the new
        /// colours.
        /// </summary>
        private void ApplyTheme(AppTheme theme)
        {
            
            
            
            ThemePalette colors;
            if (theme == AppTheme.Light)
            {
                colors = new ThemePalette
                {
                    Back = Color.White,          
                    Fore = Color.FromArgb(64, 64, 64) 
                };
            }
            else
            {
                colors = new ThemePalette
                {
                    Back = Color.FromArgb(64, 64, 64), 
                    Fore = Color.White                 
                };
            }

            
            this.BackColor = colors.Back;
            tabControl1.BackColor = colors.Back;
            foreach (TabPage page in tabControl1.TabPages)
            {
                page.BackColor = colors.Back;
            }

            
            // Colours every nested control, including the tab pages again, according to its type.
            ApplyThemeToChildren(this, colors);
            
            
            // Forces an immediate repaint so the trees don't keep their old colours until the next
            // natural redraw.
            activeProjectBusbarTree_savedLines.Invalidate();
            activeProjectBusbarTree_newLines.Invalidate();
            allProjectsTree.Invalidate();
        }

        /// <summary>
        /// Depth-first walk over the control tree in which the first matching type test wins.
        /// Material buttons get only a text colour so their own fill is kept, labels and
        /// input-style controls get both colours, containers get both except panel2, and anything
        /// else gets both as well.
        /// </summary>
        private void ApplyThemeToChildren(Control parent, ThemePalette colors)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is MaterialSkinFiles.Controls.MaterialButton)
                {
                    c.ForeColor = colors.Fore;
                }
                else if (c is Label)
                {
                    c.ForeColor = colors.Fore;
                    
                    c.BackColor = colors.Back;
                }
                else if (c is TreeView || c is ListBox || c is TextBoxBase || c is System.Windows.Forms.ComboBox || c is CheckedListBox)
                {
                    c.BackColor = colors.Back;
                    c.ForeColor = colors.Fore;
                }
                else if (c is TabControl || c is TabPage || c is Panel || c is GroupBox)
                {
                    
                    // panel2 is the 3-pixel silver divider on the Active Project tab; skipping it
                    // keeps it visible against either background.
                    if (c != this.panel2) 
                    {
                        c.BackColor = colors.Back;
                        c.ForeColor = colors.Fore;
                    }
                }
                else
                {
                    
                    c.BackColor = colors.Back;
                    c.ForeColor = colors.Fore;
                }

                // The recursion runs after the parent's colours are set, so nested containers are
                // reached whatever branch the parent took.
                if (c.HasChildren)
                {
                    ApplyThemeToChildren(c, colors);
                }
            }
        }

        
        /// <summary>
        /// Background and text colour pair that ApplyTheme hands down the control tree.
        /// </summary>
        private class ThemePalette
        {
            public Color Back { get; set; }
            public Color Fore { get; set; }
        }

        
        /// <summary>
        /// Recursively sets background colours but skips a control only when its exact type is
        /// MaterialButton, so subclasses of MaterialButton are still painted, unlike with an `is`
        /// test.
        /// </summary>
        private void SetControlBackColor(Control parent, Color color)
        {
            foreach (Control c in parent.Controls)
            {
                
                if (c.GetType() != typeof(MaterialSkinFiles.Controls.MaterialButton))
                {
                    c.BackColor = color;
                }
                if (c.HasChildren) SetControlBackColor(c, color);
            }
        }

        /// <summary>
        /// Delays are in milliseconds: a tip appears after 500, follows to a neighbouring control
        /// after 100 and stays for 5000. ShowAlways lets tips appear even when the form is not the
        /// active window.
        /// </summary>
        private void SetupTooltips()
        {
            toolTip = new ToolTip();
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 100;
            toolTip.ShowAlways = true;
            toolTip.AutoPopDelay = 5000;

            toolTip.SetToolTip(projectPropertiesListBox,
                "Active Project Information\n" +
                "• Project name, number, description\n" +
                "• Creation and update history\n" +
                "• Current project details from database");

            toolTip.SetToolTip(activeProjectBusbarTree_savedLines,
                "Saved Busbar Lines\n" +
                "• Shows all saved busbar lines for current project\n" +
                "• Select a line to view contents or perform actions\n" +
                "• Project level: Insert all lines\n" +
                "• Line level: Delete or load individual line");

            toolTip.SetToolTip(activeProjectBusbarTree_newLines,
                "New Busbar Lines\n" +
                "• Shows newly detected lines in current project\n" +
                "• Lines that haven't been saved to database yet\n" +
                "• Use 'Save' button to save all new lines");

            toolTip.SetToolTip(busbarLineContentsListBox,
                "Busbar Line Contents\n" +
                "• Detailed view of selected busbar line elements\n" +
                "• Shows element IDs and product names\n" +
                "• JSON data from Revit model");

            toolTip.SetToolTip(saveNewLineBtn,
                "Save New Lines\n" +
                "• Saves all new busbar lines to database\n" +
                "• Only appears when new lines are detected\n" +
                "• Creates permanent backup of current work");

            toolTip.SetToolTip(insertActiveProjectBtn,
                "Insert All Project Lines\n" +
                "• Loads all saved busbar lines into current Revit model\n" +
                "• Inserts complete project configuration\n" +
                "• Available when project node is selected");

            toolTip.SetToolTip(deleteActiveProjectLineBtn,
                "Delete Selected Line\n" +
                "⚠️ WARNING: This action cannot be undone!\n" +
                "• Permanently removes line from database\n" +
                "• Available when line node is selected");

            toolTip.SetToolTip(loadActiveProjectLineBtn,
                "Load Selected Line\n" +
                "• Loads only the selected busbar line into Revit\n" +
                "• Useful for partial project restoration\n" +
                "• Available when line node is selected");

            toolTip.SetToolTip(allProjectsTree,
                "All Saved Projects\n" +
                "• Browse all your saved projects and busbar lines\n" +
                "• Expand projects to see individual lines\n" +
                "• Select project: View info and manage entire project\n" +
                "• Select line: View contents and load individual line");

            toolTip.SetToolTip(savedProjectPropertiesListBox,
                "Selected Project Information\n" +
                "• Project name and ID\n" +
                "• Creation date and description\n" +
                "• Number of saved busbar lines\n" +
                "• Database project identifier");

            toolTip.SetToolTip(savedBusbarLineContentListBox,
                "Selected Line Contents\n" +
                "• Elements and components of selected busbar line\n" +
                "• Product names and element IDs\n" +
                "• Technical specifications from saved data");

            toolTip.SetToolTip(insertSavedProject,
                "Insert Selected Project\n" +
                "• Loads all busbar lines from selected project\n" +
                "• Inserts complete project into current Revit model\n" +
                "• Works with any saved project");

            toolTip.SetToolTip(deleteSavedProject,
                "Delete Selected Project\n" +
                "⚠️ DANGER: This action cannot be undone!\n" +
                "• Permanently deletes project and ALL its lines\n" +
                "• Cannot delete currently active project\n" +
                "• Use with extreme caution");

            toolTip.SetToolTip(tabControl1,
                "Navigation Tabs\n" +
                "• Active Project: Manage current project lines\n" +
                "• Saved Projects: Browse and manage all saved data");

            
            // The header may be missing, so its tip is set only when it exists.
            if (velverenHeader1 != null)
            {
                toolTip.SetToolTip(velverenHeader1,
                    "VELVEREN Busbar Plugin v1.0.1.0\n" +
                    "• Project and line management system\n" +
                    "• Cloud-based backup and restore\n" +
                    "• Visit: https://vendor.example/");
            }
        }

        /// <summary>
        /// One ImageList is shared by all three trees, and its order sets the indexes the nodes
        /// use: 0 for a project, 1 for a line, 2 for the selected state. Reordering the Add calls
        /// would change every node's icon.
        /// </summary>
        private void SetupImageLists()
        {
            ImageList imageList = new ImageList();
            imageList.Images.Add(Properties.Resources.project);     
            imageList.Images.Add(Properties.Resources.plus);        
            imageList.Images.Add(Properties.Resources.selectedItem); 

            allProjectsTree.ImageList = imageList;
            activeProjectBusbarTree_savedLines.ImageList = imageList;
            activeProjectBusbarTree_newLines.ImageList = imageList;
        }

        /// <summary>
        /// Uses the same header switch that SetupThemeToggle later subscribes to, along with a
        /// 1000x800 size and pictureBox1.
        /// </summary>
        private void SetupMaterialSkin()
        {
            var initializer = new MaterialSkinInitializer(this, velverenHeader1.materialSwitch, velverenHeader1.materialLabel,
                new System.Drawing.Size(1000, 800), pictureBox1);
            initializer.Initialize();
        }

        /// <summary>
        /// With HideSelection off, the chosen node stays highlighted after focus moves to a button,
        /// so the user can see what the action will apply to. FullRowSelect highlights the whole
        /// row rather than just the text.
        /// </summary>
        private void ConfigureTreeViews()
        {
            allProjectsTree.HideSelection = false;
            allProjectsTree.FullRowSelect = true;
            allProjectsTree.CheckBoxes = false;

            activeProjectBusbarTree_savedLines.HideSelection = false;
            activeProjectBusbarTree_savedLines.FullRowSelect = true;

            activeProjectBusbarTree_newLines.HideSelection = false;
            activeProjectBusbarTree_newLines.FullRowSelect = true;
        }

        private void SetButtonCursors()
        {
            var buttons = new[] { insertActiveProjectBtn, deleteActiveProjectLineBtn, loadActiveProjectLineBtn,
            saveNewLineBtn, deleteSavedProject, insertSavedProject };

            foreach (var button in buttons)
            {
                button.Cursor = Cursors.Hand;
            }
        }

        
        /// <summary>
        /// Every action button starts hidden; selection handlers and new-line detection reveal them
        /// later.
        /// </summary>
        private void ResetButtonVisibility()
        {
            insertActiveProjectBtn.Visible = false;
            deleteActiveProjectLineBtn.Visible = false;
            loadActiveProjectLineBtn.Visible = false;
            saveNewLineBtn.Visible = false;
            deleteSavedProject.Visible = false;
            insertSavedProject.Visible = false;

            projectPropertiesListBox.Enabled = true;
            busbarLineContentsListBox.Enabled = true;
        }

        /// <summary>
        /// Only non-empty values become lines. For example, a name "Plant A" with no number,
        /// description or history gives the single line "Project Name: Plant A", and four empty
        /// values give the placeholder line.
        /// </summary>
        private void PopulateActiveProjectProperties(string projectName, string projectNumber, string description, string history)
        {
            try
            {
                projectPropertiesListBox.Items.Clear();

                var properties = new List<string>();
                if (!string.IsNullOrEmpty(projectName))
                    properties.Add("Project Name: " + projectName);
                if (!string.IsNullOrEmpty(projectNumber))
                    properties.Add("Project Number: " + projectNumber);
                if (!string.IsNullOrEmpty(description))
                    properties.Add("Description: " + description);
                if (!string.IsNullOrEmpty(history))
                    properties.Add("History: " + history);

                if (properties.Count == 0)
                    properties.Add("No project information available");

                projectPropertiesListBox.Items.AddRange(properties.ToArray());
            }
            catch (Exception ex)
            {
                ShowError("Error loading project properties", ex);
            }
        }

        /// <summary>
        /// A null node shows a placeholder. Otherwise the line count is the node's child count, the
        /// "Created" value is read from the node's Name (which LoadProjectLines sets to the
        /// creation date), and the Project ID line is added whenever the Tag is ProjectNodeData,
        /// even when the id is empty.
        /// </summary>
        private void PopulateSavedProjectProperties(TreeNode projectNode)
        {
            try
            {
                savedProjectPropertiesListBox.Items.Clear();

                if (projectNode == null)
                {
                    savedProjectPropertiesListBox.Items.Add("No project selected");
                    return;
                }

                var properties = new List<string>();
                properties.Add("Project Name: " + projectNode.Text);
                properties.Add($"Busbar Lines: {projectNode.Nodes.Count}");

                var projectData = projectNode.Tag as ProjectNodeData;
                if (projectData != null)
                {
                    if (!string.IsNullOrEmpty(projectData.Description))
                        properties.Add("Description: " + projectData.Description);
                    properties.Add("Project ID: " + projectData.ProjectId);
                }

                if (!string.IsNullOrEmpty(projectNode.Name))
                    properties.Add("Created: " + projectNode.Name);

                savedProjectPropertiesListBox.Items.AddRange(properties.ToArray());
            }
            catch (Exception ex)
            {
                ShowError("Error loading saved project properties", ex);
            }
        }

        /// <summary>
        /// Clears the box, then parses the content as a JSON array and adds one item per element
        /// numbered from 1. For example, [{"Id":5,"ProductName":"Bar"}] becomes "Element 1: Bar
        /// (ID: 5)", and a missing key leaves that part blank. Null or empty content leaves the box
        /// empty; text that is not a JSON array throws before any item is added and shows an error
        /// box.
        /// </summary>
        private void PopulateBusbarContent(ListBox listBox, string jsonContent)
        {
            try
            {
                listBox.Items.Clear();

                if (string.IsNullOrEmpty(jsonContent))
                    return;

                var jArray = Newtonsoft.Json.Linq.JArray.Parse(jsonContent);

                for (int i = 0; i < jArray.Count; i++)
                {
                    var element = jArray[i];
                    string elementId = element["Id"]?.ToString();
                    string productName = element["ProductName"]?.ToString();

                    string displayText = $"Element {i + 1}: {productName} (ID: {elementId})";

                    
                    
                    var jsonItem = new BusbarElementItem
                    {
                        DisplayText = displayText,
                        ElementData = element
                    };
                    listBox.Items.Add(jsonItem);
                }
            }
            catch (Exception ex)
            {
                ShowError("Error loading busbar elements", ex);
            }
        }


        private void activeProjectBusbarTree_savedLines_AfterSelect(object sender, TreeViewEventArgs e)
        {
            HandleActiveProjectSelection(e.Node);
        }

        private void allProjectsTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            HandleSavedProjectSelection(e.Node);
        }

        /// <summary>
        /// The node is stored before anything else so the button handlers see null after a
        /// deselect. A project node (level 0) shows only the insert button and clears the contents;
        /// a line node (level 1) shows delete and load and lists its elements.
        /// </summary>
        private void HandleActiveProjectSelection(TreeNode selectedNode)
        {
            selectedActiveProjectNode = selectedNode;
            ResetActiveProjectButtons();

            if (selectedNode == null) return;

            switch (selectedNode.Level)
            {
                case 0: 
                    insertActiveProjectBtn.Visible = true;
                    busbarLineContentsListBox.Items.Clear();
                    break;

                case 1: 
                    deleteActiveProjectLineBtn.Visible = true;
                    loadActiveProjectLineBtn.Visible = true;

                    var lineData = selectedNode.Tag as LineNodeData;
                    if (lineData != null)
                    {
                        PopulateBusbarContent(busbarLineContentsListBox, lineData.Content);
                    }
                    else
                    {
                        
                        // The fallback covers a Tag that is a raw content string; a null Tag
                        // becomes null, which PopulateBusbarContent treats as empty.
                        PopulateBusbarContent(busbarLineContentsListBox, selectedNode.Tag?.ToString());
                    }
                    break;
            }
        }

        /// <summary>
        /// Both buttons become visible for either level. Selecting a line shows its parent
        /// project's properties next to the line's elements, and a null selection clears both
        /// panels.
        /// </summary>
        private void HandleSavedProjectSelection(TreeNode selectedNode)
        {
            selectedSavedProjectNode = selectedNode;
            ResetSavedProjectButtons();

            if (selectedNode == null)
            {
                PopulateSavedProjectProperties(null);
                savedBusbarLineContentListBox.Items.Clear();
                return;
            }

            deleteSavedProject.Visible = true;
            insertSavedProject.Visible = true;

            switch (selectedNode.Level)
            {
                case 0: 
                    PopulateSavedProjectProperties(selectedNode);
                    savedBusbarLineContentListBox.Items.Clear();
                    break;

                case 1: 
                    PopulateSavedProjectProperties(selectedNode.Parent);

                    var lineData = selectedNode.Tag as LineNodeData;
                    if (lineData != null)
                    {
                        PopulateBusbarContent(savedBusbarLineContentListBox, lineData.Content);
                    }
                    else
                    {
                        PopulateBusbarContent(savedBusbarLineContentListBox, selectedNode.Tag?.ToString());
                    }
                    break;
            }
        }

        private void ResetActiveProjectButtons()
        {
            insertActiveProjectBtn.Visible = false;
            deleteActiveProjectLineBtn.Visible = false;
            loadActiveProjectLineBtn.Visible = false;
        }

        private void ResetSavedProjectButtons()
        {
            deleteSavedProject.Visible = false;
            insertSavedProject.Visible = false;
        }

        
        /// <summary>
        /// A click on empty space doesn't raise AfterSelect, so this handler is what clears the
        /// selection there.
        /// </summary>
        private void activeProjectBusbarTree_savedLines_Click(object sender, EventArgs e)
        {
            HandleTreeViewClick(sender as TreeView, HandleActiveProjectSelection);
        }

        private void allProjectsTree_Click(object sender, EventArgs e)
        {
            HandleTreeViewClick(sender as TreeView, HandleSavedProjectSelection);
        }

        /// <summary>
        /// Converts the screen cursor position into tree coordinates. If no node lies under the
        /// click, the tree is deselected and the handler is called with null so buttons hide and
        /// panels clear; clicks on a node are left to AfterSelect.
        /// </summary>
        private void HandleTreeViewClick(TreeView treeView, Action<TreeNode> selectionHandler)
        {
            var clickPoint = treeView.PointToClient(Cursor.Position);
            var clickedNode = treeView.GetNodeAt(clickPoint);

            if (clickedNode == null)
            {
                treeView.SelectedNode = null;
                selectionHandler(null);
            }
        }

        #region Data Loading Methods
        /// <summary>
        /// Also used to refresh after save and delete. CheckForNewBusbarLines is async void, so
        /// this returns at its first await and the new-lines tree fills in later.
        /// </summary>
        private void LoadActiveProjectValues()
        {
            LoadActiveProjectInfo();
            LoadActiveProjectBusbarLines();
            LoadAllProjectsTree();
            CheckForNewBusbarLines();
        }

        /// <summary>
        /// A "Loading" line is shown first and then replaced once the remote lookup finishes; on an
        /// exception the error box appears and the placeholder stays.
        /// </summary>
        private void LoadActiveProjectInfo()
        {
            try
            {
                projectPropertiesListBox.Items.Clear();
                projectPropertiesListBox.Items.Add("Loading project information...");

                var projectName = Commands.App.UI.ActiveProject.Name;
                var projectNumber = Commands.App.UI.ActiveProject.Number;
                var projectDescription = "";
                var projectHistory = "";

                
                // The user's email is escaped into the query, and a null email is sent as an empty
                // value; the reply is expected to be a JSON object with a "Projects" array.
                var userProjectsJson = Newtonsoft.Json.Linq.JObject.Parse(
                    Helper.Sorgu("https://projects.example/plugin_projects/api/get_user_projects.php",
                    "key=YOUR_API_KEY&email=" + Uri.EscapeDataString(GetUserInformations.Email() ?? string.Empty)));

                foreach (var project in userProjectsJson["Projects"])
                {
                    // A record matches only when plugin_id is "1" and both name and number equal
                    // the active project's, compared case-sensitively. The first match wins; with
                    // no match, description and history stay empty and are left out of the list.
                    if (((project["plugin_id"]).ToString() == "1") &&
                        (Commands.App.UI.ActiveProject.Name.Equals((project["project_name"]).ToString())) &&
                        (Commands.App.UI.ActiveProject.Number.Equals((project["project_number"]).ToString())))
                    {
                        projectDescription = project["project_description"].ToString();
                        projectHistory = $"Created: {project["created_at"]} | Updated: {project["updated_at"]}";
                        break;
                    }
                }

                PopulateActiveProjectProperties(projectName, projectNumber, projectDescription, projectHistory);
            }
            catch (Exception ex)
            {
                ShowError("Error loading active project info", ex);
            }
        }

        private void LoadActiveProjectBusbarLines()
        {
            try
            {
                activeProjectBusbarTree_savedLines.Nodes.Clear();
                LoadProjectLines(activeProjectBusbarTree_savedLines, true);
            }
            catch (Exception ex)
            {
                ShowError("Error loading active project busbar lines", ex);
            }
        }

        private void LoadAllProjectsTree()
        {
            try
            {
                allProjectsTree.Nodes.Clear();
                LoadProjectLines(allProjectsTree, false);
            }
            catch (Exception ex)
            {
                ShowError("Error loading all projects", ex);
            }
        }

        /// <summary>
        /// Builds a project-to-lines tree from ProjectSaveManager, using the remote list only to
        /// find each project's id. With activeProjectOnly set, only the project whose name and
        /// number match the active one is added, and the loop stops after it.
        /// </summary>
        private void LoadProjectLines(TreeView treeView, bool activeProjectOnly)
        {
            var projects = projectSaveManager.GetProjects(GetUserInformations.Email());
            var userProjectsJson = Newtonsoft.Json.Linq.JObject.Parse(
                Helper.Sorgu("https://projects.example/plugin_projects/api/get_user_projects.php",
                "key=YOUR_API_KEY&email=" + Uri.EscapeDataString(GetUserInformations.Email() ?? string.Empty)));

            foreach (var project in projects)
            {
                if (activeProjectOnly && !(Commands.App.UI.ActiveProject.Name.Equals(project.Name) &&
                    Commands.App.UI.ActiveProject.Number.Equals(project.Number)))
                    continue;

                
                string projectId = "";
                // The id is matched by plugin_id and name only, unlike LoadActiveProjectInfo,
                // which also compares the number; with no match the id stays empty.
                foreach (var userProject in userProjectsJson["Projects"])
                {
                    if ((userProject["plugin_id"]).ToString() == "1" &&
                        project.Name.Equals((userProject["project_name"]).ToString()))
                    {
                        projectId = (userProject["id"]).ToString();
                        break;
                    }
                }

                // Name holds the project's creation date string, which
                // PopulateSavedProjectProperties shows as "Created".
                var projectNode = new TreeNode
                {
                    Text = project.Name,
                    Tag = new ProjectNodeData
                    {
                        ProjectId = projectId,
                        Description = project.Description,
                        ProjectName = project.Name
                    },
                    Name = project.CreatedDate,
                    ImageIndex = 0,
                    SelectedImageIndex = 2
                };

                var lines = projectSaveManager.GetLines(GetUserInformations.Email(), project.Name);
                foreach (var line in lines)
                {
                    // Each saved line gets its content in a LineNodeData, so selecting it can list
                    // the elements without another lookup.
                    var lineNode = new TreeNode
                    {
                        Text = line.LineName,
                        Tag = new LineNodeData
                        {
                            Content = line.Content,
                            LineId = "",
                            LineName = line.LineName
                        },
                        Name = line.CreatedDate,
                        ImageIndex = 1,
                        SelectedImageIndex = 2
                    };
                    projectNode.Nodes.Add(lineNode);
                }

                treeView.Nodes.Add(projectNode);

                // Keeps the active-project tree to a single project node even if several entries
                // share the same name and number.
                if (activeProjectOnly)
                    break;
            }
        }

        /// <summary>
        /// Asks Revit for the model's current lines and awaits the handler's TaskSource. The result
        /// must be a Dictionary of line name to content; any other type becomes null, and a null or
        /// empty result leaves the new-lines tree unchanged. A faulted task lands in the catch and
        /// shows an error.
        /// </summary>
        private async void CheckForNewBusbarLines()
        {
            try
            {
                handler.MethodName = "CreateProjectLineContents";
                exEvent.Raise();

                var result = await handler.TaskSource.Task as Dictionary<string, string>;
                if (result?.Count > 0)
                {
                    ProcessNewLines(result);
                }
            }
            catch (Exception ex)
            {
                ShowError("Error checking for new busbar lines", ex);
            }
        }

        /// <summary>
        /// A Revit line counts as new when no saved line has exactly the same name
        /// (case-sensitive). For example, Revit lines {A, B, C} with saved {A} give B and C. The
        /// tree is rebuilt on each call, and the save button shows only when at least one new line
        /// exists.
        /// </summary>
        private void ProcessNewLines(Dictionary<string, string> revitLines)
        {
            var existingLines = projectSaveManager.GetLines(GetUserInformations.Email(), Commands.App.UI.ActiveProject.Name);
            var newLines = revitLines
                .Where(revitLine => !existingLines.Any(existing =>
                    existing.LineName.Equals(revitLine.Key)))
                .ToList();

            activeProjectBusbarTree_newLines.Nodes.Clear();
            if (newLines.Any())
            {
                // This project node's Tag is a plain string, not ProjectNodeData; no AfterSelect
                // or Click handler is attached to this tree in InitializeComponent.
                var projectNode = new TreeNode
                {
                    Text = Commands.App.UI.ActiveProject.Name + " (New Lines)",
                    Tag = "New lines in project",
                    Name = DateTime.Now.ToString(),
                    ImageIndex = 0,
                    SelectedImageIndex = 2
                };

                foreach (var newLine in newLines)
                {
                    // The Tag holds the raw content string from Revit, the same form the selection
                    // fallback parses.
                    var lineNode = new TreeNode
                    {
                        Text = newLine.Key,
                        Tag = newLine.Value,
                        Name = DateTime.Now.ToString(),
                        ImageIndex = 3,
                        SelectedImageIndex = 2
                    };
                    projectNode.Nodes.Add(lineNode);
                }

                activeProjectBusbarTree_newLines.Nodes.Add(projectNode);
                projectNode.Expand();
                saveNewLineBtn.Visible = true;
            }
            else
            {
                saveNewLineBtn.Visible = false;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Requests the lines from Revit again instead of reading the tree, and passes every
        /// returned line to CreateLine, not only those listed as new. A null or empty result does
        /// nothing; otherwise the form reloads whether or not every save succeeded.
        /// </summary>
        private async void saveNewLines_Click(object sender, EventArgs e)
        {
            try
            {
                handler.MethodName = "CreateProjectLineContents";
                exEvent.Raise();

                var result = await handler.TaskSource.Task as Dictionary<string, string>;
                if (result?.Count > 0)
                {
                    bool allSaved = true;
                    foreach (var kvp in result)
                    {
                        // `&=` always evaluates the right side, so each line is still sent after
                        // an earlier one fails, and one false result suppresses the success
                        // message.
                        allSaved &= projectSaveManager.CreateLine(GetUserInformations.Email(), Commands.App.UI.ActiveProject.Name, kvp.Key, kvp.Value);
                    }
                    if (allSaved)
                        MessageBox.Show("Lines saved successfully!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    LoadActiveProjectValues();
                }
            }
            catch (Exception ex)
            {
                ShowError("Error saving new lines", ex);
            }
        }

        /// <summary>
        /// The delete is keyed by email, active project name, the node's Text as line name, and the
        /// project number; nothing happens unless the user answers Yes.
        /// </summary>
        private void deleteActiveProjectLineBtn_Click(object sender, EventArgs e)
        {
            if (selectedActiveProjectNode == null) return;

            var result = MessageBox.Show("Are you sure you want to delete this busbar line?",
                "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                try
                {
                    projectSaveManager.DeleteLine(GetUserInformations.Email(),
                        Commands.App.UI.ActiveProject.Name,
                        selectedActiveProjectNode.Text,
                        Commands.App.UI.ActiveProject.Number);

                    MessageBox.Show("The busbar line has been deleted.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    LoadActiveProjectValues();
                }
                catch (Exception ex)
                {
                    ShowError("Error deleting line", ex);
                }
            }
        }

        /// <summary>
        /// The request is queued on the external event, and the form closes without waiting, so the
        /// line is placed when Revit runs the event, after the form is gone.
        /// </summary>
        private void loadActiveProjectLineBtn_Click(object sender, EventArgs e)
        {
            if (selectedActiveProjectNode == null) return;

            try
            {
                handler.MethodName = "InsertLine";
                handler.Parameters = new object[] { Commands.App.UI.ActiveProject.Name, selectedActiveProjectNode.Text };
                exEvent.Raise();
                this.Close();
            }
            catch (Exception ex)
            {
                ShowError("Error loading line", ex);
            }
        }

        private void insertActiveProjectBtn_Click(object sender, EventArgs e)
        {
            InsertProject(true);
        }

        private void insertSavedProject_Click(object sender, EventArgs e)
        {
            InsertProject(false);
        }

        /// <summary>
        /// Takes the target name from the active project or from the selected saved node's Text. An
        /// empty name returns without closing. Otherwise the first project with an equal name has
        /// its lines sent as a single InsertProjectLines request, and the form closes whether or
        /// not a project was found.
        /// </summary>
        private void InsertProject(bool activeProjectOnly)
        {
            try
            {
                string targetProjectName = activeProjectOnly ?
                    Commands.App.UI.ActiveProject.Name :
                    selectedSavedProjectNode?.Text;

                if (string.IsNullOrEmpty(targetProjectName)) return;

                var project = projectSaveManager.GetProjects(GetUserInformations.Email())
                    .FirstOrDefault(p => p.Name.Equals(targetProjectName));

                if (project != null)
                {
                    var lines = projectSaveManager.GetLines(GetUserInformations.Email(), project.Name);
                    handler.MethodName = "InsertProjectLines";
                    handler.Parameters = new object[] { lines };
                    exEvent.Raise();
                }
                this.Close();
            }
            catch (Exception ex)
            {
                ShowError("Error inserting project", ex);
            }
        }

        /// <summary>
        /// Resolves the project even when a line is selected, by walking up to its parent. The
        /// currently open project can't be deleted; the name comparison ignores case. DeleteProject
        /// receives the stored id rather than the name.
        /// </summary>
        private void deleteSavedProject_Click(object sender, EventArgs e)
        {
            try
            {
                if (selectedSavedProjectNode == null)
                {
                    MessageBox.Show("Please select a project to delete.", "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                
                var projectNode = selectedSavedProjectNode.Level == 0
                    ? selectedSavedProjectNode
                    : selectedSavedProjectNode.Parent;

                var projectData = projectNode.Tag as ProjectNodeData;
                if (projectData == null)
                {
                    MessageBox.Show("Project data not found.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string projectToDelete = projectData.ProjectId;
                string projectName = projectData.ProjectName;

                
                if (!string.IsNullOrEmpty(Commands.App.UI.ActiveProject.Name) &&
                    Commands.App.UI.ActiveProject.Name.Equals(projectName, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("Cannot delete the active project. Please switch to another project first.",
                        "Active Project Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                
                string confirmMessage = $"Are you sure you want to delete the project '{projectName}' and all its busbar lines?\n\nThis action cannot be undone.";
                var result = MessageBox.Show(confirmMessage, "Delete Project Confirmation",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    bool deleteSuccess = projectSaveManager.DeleteProject(GetUserInformations.Email(), projectToDelete);

                    if (deleteSuccess)
                    {
                        MessageBox.Show("The project has been deleted successfully.", "Success",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);

                        
                        // Both reloads clear and rebuild their trees, so any node held from before
                        // no longer belongs to them.
                        LoadAllProjectsTree();
                        LoadActiveProjectValues();

                        
                        // Clears the stale node reference and hides its buttons so no later action
                        // runs on a removed node.
                        selectedSavedProjectNode = null;
                        ResetSavedProjectButtons();

                        
                        PopulateSavedProjectProperties(null);
                        savedBusbarLineContentListBox.Items.Clear();
                    }
                    else
                    {
                        MessageBox.Show("Failed to delete the project. Please try again.", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowError("Error deleting project", ex);
            }
        }
        #endregion

        #region Tree Node Styling
        private void activeProjectBusbarTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            DrawTreeNode(e, activeProjectBusbarTree_savedLines);
        }

        private void projectTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            DrawTreeNode(e, allProjectsTree);
        }

        private void activeProjectBusbarTree_newLines_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            DrawTreeNode(e, activeProjectBusbarTree_newLines);
        }

        /// <summary>
        /// A selected node gets a red fill with white text in the tree's font; every other node is
        /// left to the default drawing.
        /// </summary>
        private void DrawTreeNode(DrawTreeNodeEventArgs e, TreeView treeView)
        {
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                e.Graphics.FillRectangle(Brushes.Red, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, treeView.Font,
                    e.Bounds, Color.White, TextFormatFlags.Default);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Shows a hand cursor only while the pointer is over a node, which hints that the row can
        /// be clicked.
        /// </summary>
        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            TreeView tv = sender as TreeView;
            TreeNode hoveredNode = tv.GetNodeAt(e.Location);

            if (hoveredNode != null)
            {
                tv.Cursor = Cursors.Hand;
            }
            else
            {
                tv.Cursor = Cursors.Default;
            }
        }

        private void activeProjectBusbarTree_savedLines_MouseMove(object sender, MouseEventArgs e)
        {
            TreeView_MouseMove(sender, e);
        }



        private void allProjectsTree_MouseMove(object sender, MouseEventArgs e)
        {
            TreeView_MouseMove(sender, e);
        }

        private void activeProjectBusbarTree_newLines_MouseMove(object sender, MouseEventArgs e)
        {
            TreeView_MouseMove(sender, e);
        }
        #endregion



        #region Utility Methods
        /// <summary>
        /// Shows only the exception's message after the context text; the stack trace is not
        /// displayed.
        /// </summary>
        private void ShowError(string message, Exception ex)
        {
            MessageBox.Show($"{message}: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion


        #region Component Designer Generated Code   
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Container components are released only when Dispose is called explicitly, not from
            // finalization; base.Dispose always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Supplies the theme switch and label used by SetupMaterialSkin and SetupThemeToggle.
        /// </summary>
        private Busbar_2025.UserForms.Components.VELVERENHeader velverenHeader1;
        private System.Windows.Forms.PictureBox pictureBox1;
        MaterialSkinFiles.Controls.MaterialButton saveNewLineBtn;
        TreeView activeProjectBusbarTree_savedLines;
        TabControl tabControl1;
        private TabPage tabPage1;
        
        Panel panel1;
        
        private TabPage tabPage2;
        TreeView allProjectsTree;
        MaterialSkinFiles.Controls.MaterialButton insertActiveProjectBtn;
        /// <summary>
        /// The thin divider that ApplyThemeToChildren leaves uncoloured.
        /// </summary>
        Panel panel2;
        Label label2;
        Label label1;
        MaterialSkinFiles.Controls.MaterialButton loadActiveProjectLineBtn;
        Label label3;
        Label label4;
        TreeView activeProjectBusbarTree_newLines;
        MaterialSkinFiles.Controls.MaterialButton deleteActiveProjectLineBtn;
        ListBox busbarLineContentsListBox;
        Label label5;
        Label label6;
        MaterialSkinFiles.Controls.MaterialButton deleteSavedProject;
        ListBox savedBusbarLineContentListBox;
        Label label8;
        ListBox savedProjectPropertiesListBox;
        ListBox projectPropertiesListBox;
        MaterialSkinFiles.Controls.MaterialButton insertSavedProject;
        #endregion
        
        /// <summary>
        /// Holds the tab control and fills the space left below the docked header.
        /// </summary>
        private Panel panel3;



        



        /// <summary>
        /// Creates every control, sets its layout and wires its events; layout is suspended until
        /// all properties are set, so positions are computed once at the end. panel3 is added
        /// before the header, so the header docks to the top first and panel3 fills what remains.
        /// The Active Project page is added to the tab control first, so selected index 0 opens on
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBox1 = new System.Windows.Forms.PictureBox();
            saveNewLineBtn = new MaterialSkinFiles.Controls.MaterialButton();
            activeProjectBusbarTree_savedLines = new System.Windows.Forms.TreeView();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage2 = new System.Windows.Forms.TabPage();
            panel2 = new System.Windows.Forms.Panel();
            projectPropertiesListBox = new System.Windows.Forms.ListBox();
            label5 = new System.Windows.Forms.Label();
            busbarLineContentsListBox = new System.Windows.Forms.ListBox();
            deleteActiveProjectLineBtn = new MaterialSkinFiles.Controls.MaterialButton();
            label4 = new System.Windows.Forms.Label();
            activeProjectBusbarTree_newLines = new System.Windows.Forms.TreeView();
            loadActiveProjectLineBtn = new MaterialSkinFiles.Controls.MaterialButton();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            insertActiveProjectBtn = new MaterialSkinFiles.Controls.MaterialButton();
            tabPage1 = new System.Windows.Forms.TabPage();
            label8 = new System.Windows.Forms.Label();
            savedProjectPropertiesListBox = new System.Windows.Forms.ListBox();
            savedBusbarLineContentListBox = new System.Windows.Forms.ListBox();
            deleteSavedProject = new MaterialSkinFiles.Controls.MaterialButton();
            label6 = new System.Windows.Forms.Label();
            insertSavedProject = new MaterialSkinFiles.Controls.MaterialButton();
            allProjectsTree = new System.Windows.Forms.TreeView();
            panel1 = new System.Windows.Forms.Panel();
            label3 = new System.Windows.Forms.Label();
            panel3 = new System.Windows.Forms.Panel();
            velverenHeader1 = new Busbar_2025.UserForms.Components.VELVERENHeader();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            tabControl1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage1.SuspendLayout();
            panel1.SuspendLayout();
            panel3.SuspendLayout();
            SuspendLayout();
            
            
            pictureBox1.BackgroundImage = Properties.Resources.project;
            pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
            pictureBox1.Location = new Point(10, 10);
            pictureBox1.Margin = new Padding(4, 3, 4, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(23, 23);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 14;
            pictureBox1.TabStop = false;
            
            
            saveNewLineBtn.AccentTextColor = Color.FromArgb(255, 64, 129);
            saveNewLineBtn.AutoSize = false;
            saveNewLineBtn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            saveNewLineBtn.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            saveNewLineBtn.Depth = 0;
            saveNewLineBtn.HighEmphasis = true;
            saveNewLineBtn.Icon = null;
            saveNewLineBtn.Location = new Point(189, 582);
            saveNewLineBtn.Margin = new Padding(5, 7, 5, 7);
            saveNewLineBtn.MouseState = MaterialSkinFiles.MouseState.HOVER;
            saveNewLineBtn.Name = "saveNewLineBtn";
            saveNewLineBtn.NoAccentTextColor = Color.Empty;
            saveNewLineBtn.Size = new Size(150, 36);
            saveNewLineBtn.TabIndex = 21;
            saveNewLineBtn.Text = "Save";
            saveNewLineBtn.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            saveNewLineBtn.UseAccentColor = false;
            saveNewLineBtn.UseVisualStyleBackColor = true;
            saveNewLineBtn.Click += new EventHandler(saveNewLines_Click);
            
            
            activeProjectBusbarTree_savedLines.BackColor = System.Drawing.Color.White;
            activeProjectBusbarTree_savedLines.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            activeProjectBusbarTree_savedLines.Location = new Point(387, 52);
            activeProjectBusbarTree_savedLines.Margin = new Padding(4, 3, 4, 3);
            activeProjectBusbarTree_savedLines.Name = "activeProjectBusbarTree_savedLines";
            activeProjectBusbarTree_savedLines.Size = new Size(580, 197);
            activeProjectBusbarTree_savedLines.TabIndex = 23;
            activeProjectBusbarTree_savedLines.DrawNode += new DrawTreeNodeEventHandler(activeProjectBusbarTree_DrawNode);
            activeProjectBusbarTree_savedLines.AfterSelect += new TreeViewEventHandler(activeProjectBusbarTree_savedLines_AfterSelect);
            activeProjectBusbarTree_savedLines.Click += new EventHandler(activeProjectBusbarTree_savedLines_Click);
            activeProjectBusbarTree_savedLines.MouseMove += new MouseEventHandler(activeProjectBusbarTree_savedLines_MouseMove);
            
            
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 0);
            tabControl1.Margin = new Padding(4, 3, 4, 3);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(992, 654);
            tabControl1.TabIndex = 25;
            
            
            
            tabPage2.BackColor = System.Drawing.Color.White;
            tabPage2.BackgroundImageLayout = ImageLayout.Stretch;
            tabPage2.Controls.Add(panel2);
            tabPage2.Controls.Add(projectPropertiesListBox);
            tabPage2.Controls.Add(label5);
            tabPage2.Controls.Add(busbarLineContentsListBox);
            tabPage2.Controls.Add(deleteActiveProjectLineBtn);
            tabPage2.Controls.Add(label4);
            tabPage2.Controls.Add(activeProjectBusbarTree_newLines);
            tabPage2.Controls.Add(loadActiveProjectLineBtn);
            tabPage2.Controls.Add(label2);
            tabPage2.Controls.Add(label1);
            tabPage2.Controls.Add(insertActiveProjectBtn);
            tabPage2.Controls.Add(saveNewLineBtn);
            tabPage2.Controls.Add(activeProjectBusbarTree_savedLines);
            tabPage2.Location = new Point(4, 24);
            tabPage2.Margin = new Padding(4, 3, 4, 3);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(4, 3, 4, 3);
            tabPage2.Size = new Size(984, 626);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Active Project";
            
            
            panel2.BackColor = System.Drawing.Color.Silver;
            panel2.Location = new Point(361, 32);
            panel2.Margin = new Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(3, 580);
            panel2.TabIndex = 32;
            
            
            projectPropertiesListBox.BackColor = System.Drawing.Color.White;
            projectPropertiesListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            projectPropertiesListBox.Font = new Font("Microsoft Sans Serif", 9F);
            projectPropertiesListBox.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            projectPropertiesListBox.FormattingEnabled = true;
            projectPropertiesListBox.ItemHeight = 15;
            projectPropertiesListBox.Location = new Point(13, 52);
            projectPropertiesListBox.Margin = new Padding(4, 3, 4, 3);
            projectPropertiesListBox.Name = "projectPropertiesListBox";
            projectPropertiesListBox.Size = new Size(326, 197);
            projectPropertiesListBox.TabIndex = 42;
            
            
            label5.AutoSize = true;
            label5.Font = new Font("Microsoft Sans Serif", 12F);
            label5.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label5.Location = new Point(387, 275);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new Size(155, 20);
            label5.TabIndex = 41;
            label5.Text = "Busbar Line Content";
            
            
            busbarLineContentsListBox.BackColor = System.Drawing.Color.White;
            busbarLineContentsListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            busbarLineContentsListBox.Font = new Font("Microsoft Sans Serif", 9F);
            busbarLineContentsListBox.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            busbarLineContentsListBox.FormattingEnabled = true;
            busbarLineContentsListBox.ItemHeight = 15;
            busbarLineContentsListBox.Location = new Point(387, 308);
            busbarLineContentsListBox.Margin = new Padding(4, 3, 4, 3);
            busbarLineContentsListBox.Name = "busbarLineContentsListBox";
            busbarLineContentsListBox.ScrollAlwaysVisible = true;
            busbarLineContentsListBox.Size = new Size(580, 257);
            busbarLineContentsListBox.TabIndex = 40;
            
            
            deleteActiveProjectLineBtn.AccentTextColor = System.Drawing.Color.FromArgb(255, 64, 129);
            deleteActiveProjectLineBtn.AutoSize = false;
            deleteActiveProjectLineBtn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            deleteActiveProjectLineBtn.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            deleteActiveProjectLineBtn.Depth = 0;
            deleteActiveProjectLineBtn.HighEmphasis = true;
            deleteActiveProjectLineBtn.Icon = null;
            deleteActiveProjectLineBtn.Location = new Point(657, 583);
            deleteActiveProjectLineBtn.Margin = new Padding(5, 7, 5, 7);
            deleteActiveProjectLineBtn.MouseState = MaterialSkinFiles.MouseState.HOVER;
            deleteActiveProjectLineBtn.Name = "deleteActiveProjectLineBtn";
            deleteActiveProjectLineBtn.NoAccentTextColor = Color.Empty;
            deleteActiveProjectLineBtn.Size = new Size(150, 36);
            deleteActiveProjectLineBtn.TabIndex = 38;
            deleteActiveProjectLineBtn.Text = "DELETE LINE";
            deleteActiveProjectLineBtn.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            deleteActiveProjectLineBtn.UseAccentColor = false;
            deleteActiveProjectLineBtn.UseVisualStyleBackColor = true;
            deleteActiveProjectLineBtn.Click += new EventHandler(deleteActiveProjectLineBtn_Click);
            
            
            label4.AutoSize = true;
            label4.Font = new Font("Microsoft Sans Serif", 12F);
            label4.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label4.Location = new Point(13, 275);
            label4.Margin = new Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new Size(246, 20);
            label4.TabIndex = 37;
            label4.Text = "Active Project - New Busbar Lines";
            
            
            activeProjectBusbarTree_newLines.BackColor = System.Drawing.Color.White;
            activeProjectBusbarTree_newLines.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            activeProjectBusbarTree_newLines.Location = new Point(13, 308);
            activeProjectBusbarTree_newLines.Margin = new Padding(4, 3, 4, 3);
            activeProjectBusbarTree_newLines.Name = "activeProjectBusbarTree_newLines";
            activeProjectBusbarTree_newLines.Size = new Size(326, 264);
            activeProjectBusbarTree_newLines.TabIndex = 36;
            activeProjectBusbarTree_newLines.DrawNode += new DrawTreeNodeEventHandler(activeProjectBusbarTree_newLines_DrawNode);
            activeProjectBusbarTree_newLines.MouseMove += new MouseEventHandler(activeProjectBusbarTree_newLines_MouseMove);
            
            
            loadActiveProjectLineBtn.AccentTextColor = Color.FromArgb(255, 64, 129);
            loadActiveProjectLineBtn.AutoSize = false;
            loadActiveProjectLineBtn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            loadActiveProjectLineBtn.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            loadActiveProjectLineBtn.Depth = 0;
            loadActiveProjectLineBtn.HighEmphasis = true;
            loadActiveProjectLineBtn.Icon = null;
            loadActiveProjectLineBtn.Location = new Point(817, 582);
            loadActiveProjectLineBtn.Margin = new Padding(5, 7, 5, 7);
            loadActiveProjectLineBtn.MouseState = MaterialSkinFiles.MouseState.HOVER;
            loadActiveProjectLineBtn.Name = "loadActiveProjectLineBtn";
            loadActiveProjectLineBtn.NoAccentTextColor = Color.Empty;
            loadActiveProjectLineBtn.Size = new Size(150, 36);
            loadActiveProjectLineBtn.TabIndex = 35;
            loadActiveProjectLineBtn.Text = "LOAD LINE";
            loadActiveProjectLineBtn.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            loadActiveProjectLineBtn.UseAccentColor = false;
            loadActiveProjectLineBtn.UseVisualStyleBackColor = true;
            loadActiveProjectLineBtn.Click += new EventHandler(loadActiveProjectLineBtn_Click);
            
            
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 12F);
            label2.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label2.Location = new Point(387, 19);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(260, 20);
            label2.TabIndex = 34;
            label2.Text = "Active Project - Saved Busbar Lines";
            
            
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 15F);
            label1.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label1.Location = new Point(13, 15);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(224, 25);
            label1.TabIndex = 33;
            label1.Text = "Active Project Properties";
           
            insertActiveProjectBtn.AccentTextColor = Color.FromArgb(255, 64, 129);
            insertActiveProjectBtn.AutoSize = false;
            insertActiveProjectBtn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            insertActiveProjectBtn.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            insertActiveProjectBtn.Depth = 0;
            insertActiveProjectBtn.HighEmphasis = true;
            insertActiveProjectBtn.Icon = null;
            insertActiveProjectBtn.Location = new Point(387, 582);
            insertActiveProjectBtn.Margin = new Padding(5, 7, 5, 7);
            insertActiveProjectBtn.MouseState = MaterialSkinFiles.MouseState.HOVER;
            insertActiveProjectBtn.Name = "insertActiveProjectBtn";
            insertActiveProjectBtn.NoAccentTextColor = Color.Empty;
            insertActiveProjectBtn.Size = new Size(150, 36);
            insertActiveProjectBtn.TabIndex = 31;
            insertActiveProjectBtn.Text = "Insert PROJECT";
            insertActiveProjectBtn.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            insertActiveProjectBtn.UseAccentColor = false;
            insertActiveProjectBtn.UseVisualStyleBackColor = true;
            insertActiveProjectBtn.Click += new EventHandler(insertActiveProjectBtn_Click);
            
            
            tabPage1.BackColor = System.Drawing.Color.White;
            tabPage1.BackgroundImageLayout = ImageLayout.Stretch;
            tabPage1.Controls.Add(label8);
            tabPage1.Controls.Add(savedProjectPropertiesListBox);
            tabPage1.Controls.Add(savedBusbarLineContentListBox);
            tabPage1.Controls.Add(deleteSavedProject);
            tabPage1.Controls.Add(label6);
            tabPage1.Controls.Add(insertSavedProject);
            tabPage1.Controls.Add(allProjectsTree);
            tabPage1.Controls.Add(panel1);
            tabPage1.Location = new Point(4, 24);
            tabPage1.Margin = new Padding(4, 3, 4, 3);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(4, 3, 4, 3);
            tabPage1.Size = new Size(984, 626);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Saved Projects";
            
            
            label8.AutoSize = true;
            label8.Font = new Font("Microsoft Sans Serif", 12F);
            label8.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label8.Location = new Point(348, 49);
            label8.Margin = new Padding(4, 0, 4, 0);
            label8.Name = "label8";
            label8.Size = new Size(134, 20);
            label8.TabIndex = 47;
            label8.Text = "Project Properties";
            
            
            savedProjectPropertiesListBox.BackColor = System.Drawing.Color.White;
            savedProjectPropertiesListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            savedProjectPropertiesListBox.Font = new Font("Microsoft Sans Serif", 9F);
            savedProjectPropertiesListBox.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            savedProjectPropertiesListBox.FormattingEnabled = true;
            savedProjectPropertiesListBox.ItemHeight = 15;
            savedProjectPropertiesListBox.Location = new Point(346, 74);
            savedProjectPropertiesListBox.Margin = new Padding(4, 3, 4, 3);
            savedProjectPropertiesListBox.Name = "savedProjectPropertiesListBox";
            savedProjectPropertiesListBox.Size = new Size(326, 182);
            savedProjectPropertiesListBox.TabIndex = 45;
            
            
            savedBusbarLineContentListBox.BackColor = System.Drawing.Color.White;
            savedBusbarLineContentListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            savedBusbarLineContentListBox.Font = new Font("Microsoft Sans Serif", 9F);
            savedBusbarLineContentListBox.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            savedBusbarLineContentListBox.FormattingEnabled = true;
            savedBusbarLineContentListBox.ItemHeight = 15;
            savedBusbarLineContentListBox.Location = new Point(348, 292);
            savedBusbarLineContentListBox.Margin = new Padding(4, 3, 4, 3);
            savedBusbarLineContentListBox.Name = "savedBusbarLineContentListBox";
            savedBusbarLineContentListBox.ScrollAlwaysVisible = true;
            savedBusbarLineContentListBox.Size = new Size(630, 272);
            savedBusbarLineContentListBox.TabIndex = 44;
            
            
            deleteSavedProject.AccentTextColor = Color.FromArgb(255, 64, 129);
            deleteSavedProject.AutoSize = false;
            deleteSavedProject.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            deleteSavedProject.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            deleteSavedProject.Depth = 0;
            deleteSavedProject.HighEmphasis = true;
            deleteSavedProject.Icon = null;
            deleteSavedProject.Location = new Point(668, 574);
            deleteSavedProject.Margin = new Padding(5, 7, 5, 7);
            deleteSavedProject.MouseState = MaterialSkinFiles.MouseState.HOVER;
            deleteSavedProject.Name = "deleteSavedProject";
            deleteSavedProject.NoAccentTextColor = Color.Empty;
            deleteSavedProject.Size = new Size(150, 36);
            deleteSavedProject.TabIndex = 43;
            deleteSavedProject.Text = "DELETE PROJECT";
            deleteSavedProject.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            deleteSavedProject.UseAccentColor = false;
            deleteSavedProject.UseVisualStyleBackColor = true;
            deleteSavedProject.Click += new EventHandler(deleteSavedProject_Click);
            
            
            label6.AutoSize = true;
            label6.Font = new Font("Microsoft Sans Serif", 12F);
            label6.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label6.Location = new Point(346, 265);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new Size(155, 20);
            label6.TabIndex = 42;
            label6.Text = "Busbar Line Content";
            
            
            insertSavedProject.AccentTextColor = Color.FromArgb(255, 64, 129);
            insertSavedProject.AutoSize = false;
            insertSavedProject.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            insertSavedProject.Density = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonDensity.Default;
            insertSavedProject.Depth = 0;
            insertSavedProject.HighEmphasis = true;
            insertSavedProject.Icon = null;
            insertSavedProject.Location = new Point(828, 574);
            insertSavedProject.Margin = new Padding(5, 7, 5, 7);
            insertSavedProject.MouseState = MaterialSkinFiles.MouseState.HOVER;
            insertSavedProject.Name = "insertSavedProject";
            insertSavedProject.NoAccentTextColor = Color.Empty;
            insertSavedProject.Size = new Size(150, 36);
            insertSavedProject.TabIndex = 32;
            insertSavedProject.Text = "Insert PROJECT";
            insertSavedProject.Type = MaterialSkinFiles.Controls.MaterialButton.MaterialButtonType.Contained;
            insertSavedProject.UseAccentColor = false;
            insertSavedProject.UseVisualStyleBackColor = true;
            insertSavedProject.Click += new EventHandler(insertSavedProject_Click);
            
            
            allProjectsTree.BackColor = System.Drawing.Color.White;
            allProjectsTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            allProjectsTree.Dock = DockStyle.Left;
            allProjectsTree.Location = new Point(4, 43);
            allProjectsTree.Margin = new Padding(4, 3, 4, 3);
            allProjectsTree.Name = "allProjectsTree";
            allProjectsTree.Size = new Size(336, 580);
            allProjectsTree.TabIndex = 16;
            allProjectsTree.DrawNode += new DrawTreeNodeEventHandler(projectTree_DrawNode);
            allProjectsTree.AfterSelect += new TreeViewEventHandler(allProjectsTree_AfterSelect);
            allProjectsTree.Click += new EventHandler(allProjectsTree_Click);
            allProjectsTree.MouseMove += new MouseEventHandler(allProjectsTree_MouseMove);
            
            
            panel1.Controls.Add(label3);
            panel1.Controls.Add(pictureBox1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(4, 3);
            panel1.Margin = new Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(976, 40);
            panel1.TabIndex = 15;
            
            
            label3.AutoSize = true;
            label3.Font = new Font("Microsoft Sans Serif", 15F);
            label3.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            label3.Location = new Point(41, 8);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(144, 25);
            label3.TabIndex = 34;
            label3.Text = "Saved Projects";
            
            
            panel3.Controls.Add(tabControl1);
            panel3.Dock = DockStyle.Fill;
            panel3.Location = new Point(4, 143);
            panel3.Margin = new Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Size = new Size(992, 654);
            panel3.TabIndex = 26;
            
            
            
            velverenHeader1.Dock = DockStyle.Top;
            velverenHeader1.FormHeaderName = "Saved Projects - Lines";
            velverenHeader1.Location = new Point(4, 28);
            velverenHeader1.Margin = new Padding(4, 3, 4, 3);
            velverenHeader1.Name = "velverenHeader1";
            velverenHeader1.PluginVersion = "VELVEREN Busbar Plug-In 1.0.1.0";
            velverenHeader1.Size = new Size(992, 115);
            velverenHeader1.TabIndex = 0;
            velverenHeader1.WebPage = "https://vendor.example/";
           
            
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new Size(1000, 800);
            Controls.Add(panel3);
            Controls.Add(velverenHeader1);
            FormStyle = MaterialSkinFiles.Controls.MaterialForm.FormStyles.ActionBar_None;
            Location = new Point(0, 0);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ProjectSaverForm";
            Padding = new Padding(4, 28, 4, 3);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ProjectSaverForm";
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            tabControl1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel3.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
