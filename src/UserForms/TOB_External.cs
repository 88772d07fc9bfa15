/*
 * Handles a Revit external event that either places a single chosen product family, writes
 * families chosen for a feeder's boxes into that feeder's parameters, or lets the user pick a
 * feeder and draws clickable box slots for it on a shared WinForms panel. Static fields hold the
 * form controls and the current selection, so the form and this handler work on the same state.
 * Clicking a slot's add or delete button edits the `tickets` list. Setting `ProcesCase` to 2
 * before the event is raised then loads each ticketed family and links it to the feeder.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.MaterialSkinFiles.Controls;
#endregion

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// Holds the product the user last chose in static properties. `fileName` and
    /// `productSymbolName` name the family file and type that case 1 of `Execute` loads and that
    /// `AddTOB` writes into a ticket.
    /// </summary>
    public class SelectedTOB
    {
        public static string productGroupId { get; set; }
        public static string usingAreasId { get; set; }
        public static string fileName { get; set; }
        public static string productSymbolName { get; set; }
        public static string productDescription { get; set; }
        public static string productPictureUrl { get; set; }
    }

    /// <summary>
    /// Revit calls `Execute` on its API thread when the matching external event is raised, so
    /// document changes and selection prompts are made there rather than in the form's event
    /// handlers.
    /// </summary>
    public class TOB_External : IExternalEventHandler
    {
        // Class Global Variables
        private readonly List<ElementId> _addedElementIds = new List<ElementId>();
        /// <summary>
        /// Reused by every load in `Execute`; it is overwritten by `LoadFamilySymbol` or
        /// `Helper.GetSymbol` before each use.
        /// </summary>
        private FamilySymbol _familySymbol = null;
        /// <summary>
        /// Picks the branch of `Execute`: 1 places one product, 2 writes the ticketed families to
        /// the feeder, and any other value starts a feeder pick.
        /// </summary>
        public static int ProcesCase { get; set; }

        // for tob_settings form controls
        public static List<SpecialPanel> created_special_panels = new List<SpecialPanel>();
        /// <summary>
        /// The label, button, picture and text box fields start null. They must be assigned before
        /// `AddTOB` or `DeleteTOB` runs, because both write to them without checks.
        /// </summary>
        public static MaterialLabel labelinfo = null;
        public static MaterialLabel labelindex = null;
        public static MaterialButton fixbutton = null;
        public static PictureBox productpicture = null;
        public static MaterialMultiLineTextBox2 textboxinfo = null;
        /// <summary>
        /// One-based number of the box slot last chosen through `AddTOB`, matching the slot's `Tag`
        /// and the number in its `tob_` name.
        /// </summary>
        public static int selectedbox_index = 0;
        /// <summary>
        /// The feeder picked in the default branch of `Execute`; case 2 writes the loaded symbol
        /// ids into its parameters.
        /// </summary>
        public static Element selected_feeder_family = null;
        public static TreeView treeView = new TreeView();
        public static Panel feeder_panel = new Panel();
        public static PictureBox main_feeder_picture = new PictureBox();
        /// <summary>
        /// Number of parameters on the picked feeder whose name contains "Box"; only 2, 4 or 6
        /// produce a layout.
        /// </summary>
        public static int WindowCountOfSelectedElement = 0;
        /// <summary>
        /// Each entry has the form "Box_n|fileName|symbolName". Case 2 of `Execute` splits it on
        /// '|' and uses the first part as the name of the feeder parameter to set.
        /// </summary>
        public static List<string> tickets = new List<string>();
        /// <summary>
        /// Keeps the "Bolt-on" tree node that `AddTOB` takes out of `treeView`, so the node is not
        /// lost.
        /// </summary>
        public static TreeNode boltOnNode = null;

        /// <summary>
        /// Overrides Execute Method to Create TOB, Feeder Panel or Select Feeder for TOB Editing
        /// </summary>
        public void Execute(UIApplication ap)
        {
            // The active document is read each time because Revit passes the application, not a
            // fixed document, to the handler.
            var uiDocument = ap.ActiveUIDocument;
            var doc = ap.ActiveUIDocument.Document;
            // Folder of downloaded .rfa files for the current user, Revit version and selected
            // product. It is used only when the family is not already in the document.
            var familiesFolder = @"C:\Users\" + App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + App.revitversion + @"\VELVEREN Busbar\" + Helper.GetSelectedProductName() + @"\Families";
            switch (ProcesCase)
            {
                // Loads the symbol if the document lacks it and activates it, since an inactive
                // type cannot be placed. The transaction is committed before posting the placement
                // request, because that request runs after this handler returns.
                case 1: // Tob Creator
                    Helper.DownladFile(SelectedTOB.fileName);
                    Helper.InsertElement(doc, SelectedTOB.fileName, SelectedTOB.productSymbolName);
                    try
                    {
                        var tran = new Transaction(doc, "TOB Creation");
                        tran.Start();
                        if (Helper.GetSymbol(doc, SelectedTOB.fileName, SelectedTOB.productSymbolName) == null)
                        {
                            doc.LoadFamilySymbol(familiesFolder + @"\" + SelectedTOB.fileName + ".rfa", SelectedTOB.productSymbolName, new FamilyLoadingOverwriteOption(), out _familySymbol);
                        }
                        else
                        {
                            _familySymbol = Helper.GetSymbol(doc, SelectedTOB.fileName, SelectedTOB.productSymbolName);
                        }

                        if (!_familySymbol.IsActive)
                        {
                            _familySymbol.Activate();
                        }
                        tran.Commit();
                        // When the symbol is present, ids collected by the earlier placement are
                        // cleared. The document-changed handler is then attached once, so new
                        // elements are gathered while the user places instances.
                        if (_familySymbol != null)
                        {
                            _addedElementIds.Clear();
                            ap.Application.DocumentChanged -= applicationOnDocumentChanged; // the placement posted last time is over
                            ap.Application.DocumentChanged += applicationOnDocumentChanged; // kept: the posted placement runs after this handler
                            uiDocument.PostRequestForElementTypePlacement(_familySymbol);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in loading or activating is shown in a dialog. The usage log
                        // below still runs either way.
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }


                    UsageCalculater uc = new UsageCalculater();
                    uc.InsertElementLog_R2(App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id,PlugIn_Info.Panel_Name,SelectedTOB.fileName);
                    break;
                // One transaction covers all tickets. Each symbol is loaded or found, activated,
                // and then assigned by id to the feeder parameter named in its ticket.
                case 2: // Feeder Creator
                    List<FamilySymbol> append_elements = new List<FamilySymbol>();
                    var tran_ = new Transaction(doc, "TOB Box Creation & Feeder Insert");
                    tran_.Start();
                    for (int i = 0; i < tickets.Count(); i++)
                    {
                        // For a ticket "Box_2|A|B", this gives parameter "Box_2", file "A" and
                        // type "B".
                        var param_name = tickets[i].Split('|')[0];
                        var fileName = tickets[i].Split('|')[1];
                        var symbol = tickets[i].Split('|')[2];
                        Helper.DownladFile(fileName);
                        Helper.InsertElement(doc, fileName, symbol);

                        try
                        {
                            if (Helper.GetSymbol(doc, fileName, symbol) == null)
                            {
                                var file_load = doc.LoadFamilySymbol(familiesFolder + @"\" + fileName + ".rfa", symbol, new FamilyLoadingOverwriteOption(), out _familySymbol);
                            }
                            else
                            {
                                _familySymbol = Helper.GetSymbol(doc, fileName, symbol);
                            }

                            if (!_familySymbol.IsActive)
                            {
                                _familySymbol.Activate();
                            }
                            // A symbol is appended only once, so two tickets with the same file
                            // and type add a single list entry.
                            if (!append_elements.Contains(_familySymbol))
                            {
                                append_elements.Add(_familySymbol);
                            }
                        }
                        catch (Exception ex)
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }

                        UsageCalculater usageCalculater = new UsageCalculater();
                        usageCalculater.InsertElementLog_R2(App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id,PlugIn_Info.Panel_Name,fileName);
                        try
                        {
                            // The feeder parameter receives the id of the last appended symbol.
                            // Any exception, such as a missing parameter or a null feeder, is
                            // swallowed and leaves that parameter as it was.
                            selected_feeder_family.LookupParameter(param_name).Set(append_elements.Last().Id);
                        }catch {}
                    }
                    tran_.Commit();
                    break;
                // Prompts the user to pick an element. Cancelling the pick only brings the form
                // back, with no message.
                default: // Feeder Selection
                    Element selectedElement;
                    try
                    {
                        selectedElement = doc.GetElement(uiDocument.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element));
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // `First()` throws if no `Tob_Form` is open, so this path expects the form
                        // to exist.
                        var tob_form = System.Windows.Forms.Application.OpenForms.OfType<Tob_Form>().First();
                        tob_form.Show();
                        tob_form.BringToFront();
                        break;
                    }
                    // The element must first pass `Helper.ElementControl` and then belong to the
                    // category with this fixed id; otherwise a message is shown instead of a
                    // layout.
                    if (Helper.ElementControl(selectedElement))
                    {
                        if (selectedElement.Category.Id.IntegerValue == -2008010)
                        {
                            selected_feeder_family = selectedElement;
                            // Old slots are removed before the new count is taken, so slots from
                            // an earlier feeder do not stay on the panel.
                            ClearInsideofFeederPanel();
                            WindowCountOfSelectedElement = CountWindowNumber(selected_feeder_family);
                            // A zero count means the element has no parameter named with "Box", so
                            // no slots are drawn.
                            if (WindowCountOfSelectedElement == 0)
                            {
                                Busbar_2025.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,Busbar_2025.Commands.Language.Query("Information"), Busbar_2025.Commands.Language.Query("Connector Type is not usable,Its not an Plugin Feeder Product!"), Busbar_2025.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                var tob_form = System.Windows.Forms.Application.OpenForms.OfType<Tob_Form>().First();
                                tob_form.Show();
                                tob_form.BringToFront();
                            }
                            else
                            {
                                feeder_panel.Visible = true;
                                // Draws 2, 4 or 6 slots; any other count shows a message from
                                // `FeederPanelCreation` while the panel stays visible.
                                FeederPanelCreation(WindowCountOfSelectedElement);
                                var tob_form = System.Windows.Forms.Application.OpenForms.OfType<Tob_Form>().First();
                                tob_form.Show();
                                tob_form.BringToFront();
                            }
                            
                        }
                        else
                        {
                            Busbar_2025.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,Busbar_2025.Commands.Language.Query("Information"), Busbar_2025.Commands.Language.Query("Its not an Plugin Feeder Product, please select correct element!"), Busbar_2025.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            var tob_form = System.Windows.Forms.Application.OpenForms.OfType<Tob_Form>().First();
                            tob_form.Show();
                            tob_form.BringToFront();
                        }
                    }
                    else
                    {
                        // Unlike the other failure branches, this one does not bring the form back
                        // to the front.
                        Busbar_2025.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,Busbar_2025.Commands.Language.Query("Information"), Busbar_2025.Commands.Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"), Busbar_2025.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }

                    break;
            }
        }
        /// <summary>
        /// TOB Box Counter method for selected feeder
        /// </summary>
        private int CountWindowNumber(Element element)
        {
            // Counts parameters whose definition name contains "Box", which is case-sensitive. For
            // example, a feeder with parameters Box_1 through Box_4 returns 4.
            int counter = 0;
            foreach (var par in element.Parameters)
            {
                if (((Autodesk.Revit.DB.Parameter)par).Definition.Name.Contains("Box"))
                {
                    counter++;
                }
            }
            return counter;
        }
        /// <summary>
        /// Clear inside of feeder panel before any control active
        /// </summary>
        public static void ClearInsideofFeederPanel()
        {
            // Removes from `feeder_panel` every slot control ever recorded. The list itself is not
            // emptied here, so it keeps growing with each layout.
            foreach (var item in created_special_panels)
            {
                feeder_panel.Controls.Remove(item);
            }
            feeder_panel.Refresh();
        }
        /// <summary>
        /// TOB Box controller definition
        /// </summary>
        private void CreationProcess(int locx, int locy, int index)
        {
            // Each slot has three controls: a 100×50 box named "tob_n" and two 20×20 buttons
            // placed 100 px to its right. The add button sits level with the box top and the
            // delete button 25 px lower. All use the one-based number n as their name suffix or
            // `Tag`.
            SpecialPanel tob_panel = new SpecialPanel();
            tob_panel.BackgroundImageLayout = ImageLayout.Zoom;
            tob_panel.BorderStyle = BorderStyle.None;
            tob_panel.Size = new System.Drawing.Size(100, 50);
            tob_panel.Location = new System.Drawing.Point(locx, locy);
            tob_panel.Name = "tob_" + (index + 1);
            tob_panel.BringToFront();

            SpecialPanel add_panel = new SpecialPanel();
            add_panel.BackgroundImageLayout = ImageLayout.Zoom;
            add_panel.BackgroundImage = Busbar_2025.Properties.Resources.addtob;
            add_panel.BorderStyle = BorderStyle.None;
            add_panel.Size = new System.Drawing.Size(20, 20);
            add_panel.Location = new System.Drawing.Point(tob_panel.Location.X + 100, tob_panel.Location.Y);
            add_panel.Cursor = Cursors.Hand;
            // The click handlers read this tag to find the matching "tob_n" box, so the tag and
            // the name must use the same number.
            add_panel.Tag = (index + 1).ToString();
            add_panel.BringToFront();
            add_panel.Click += AddTOB;

            SpecialPanel delete_panel = new SpecialPanel();
            delete_panel.BackgroundImageLayout = ImageLayout.Zoom;
            delete_panel.BorderStyle = BorderStyle.None;
            delete_panel.BackgroundImage = Busbar_2025.Properties.Resources.deletetob;
            delete_panel.Size = new System.Drawing.Size(20, 20);
            delete_panel.Location = new System.Drawing.Point(tob_panel.Location.X + 100, tob_panel.Location.Y + 25);
            delete_panel.Cursor = Cursors.Hand;
            delete_panel.Tag = (index + 1).ToString();
            delete_panel.BringToFront();
            delete_panel.Click += DeleteTOB;

            feeder_panel.Controls.Add(tob_panel);
            feeder_panel.Controls.Add(add_panel);
            feeder_panel.Controls.Add(delete_panel);

            // Recording the controls here lets `ClearInsideofFeederPanel` remove them later.
            created_special_panels.Add(tob_panel);
            created_special_panels.Add(add_panel);
            created_special_panels.Add(delete_panel);
        }
        /// <summary>
        /// Feeder Panel Creation Method
        /// </summary>
        private void FeederPanelCreation(int connector_counts)
        {
            // Places half the slots on a top row at y 20 and half on a bottom row at y 180, and
            // sets the matching feeder image.
            int locx = 0, locy = 0;

            if (connector_counts.Equals(2))
            {
                // Two slots: slot 1 goes to (200,20) and slot 2 to (245,180).
                locx = 200; locy = 20;
                main_feeder_picture.Image = Busbar_2025.Properties.Resources._1windowfeeder;
                for (int i = 0; i < 2; i++)
                {
                    if (i.Equals(0))
                    {
                        CreationProcess(locx, locy, i);
                        locx = 245; locy = 180;
                    }
                    else
                    {
                        CreationProcess(locx, locy, i);
                    }
                }
            }
            else if (connector_counts.Equals(4))
            {
                // Four slots: 1 at (115,20) and 2 at (290,20), stepping 175 px. The bottom row
                // restarts at x 155, putting 3 at (155,180) and 4 at (330,180).
                locx = 115; locy = 20;
                main_feeder_picture.Image = Busbar_2025.Properties.Resources._2windowfeeder;
                for (int i = 0; i < 4; i++)
                {
                    if (i.Equals(1))
                    {
                        CreationProcess(locx, locy, i);
                        locx = 155; locy = 180;
                    }
                    else
                    {
                        CreationProcess(locx, locy, i);
                        locx += 175;
                    }
                }
            }
            else if (connector_counts.Equals(6))
            {
                // Six slots step 125 px: 1 at (75,20), 2 at (200,20), 3 at (325,20). The bottom
                // row restarts at 120, giving 4 at (120,180), 5 at (245,180), 6 at (370,180).
                locx = 75; locy = 20;
                main_feeder_picture.Image = Busbar_2025.Properties.Resources._3windowfeeder;
                for (int i = 0; i < 6; i++)
                {
                    if (i.Equals(2))
                    {
                        CreationProcess(locx, locy, i);
                        locx = 120; locy = 180;
                    }
                    else
                    {
                        CreationProcess(locx, locy, i);
                        locx += 125;
                    }
                }
            }
            else
            {
                Busbar_2025.Commands.LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,Busbar_2025.Commands.Language.Query("Information"), Busbar_2025.Commands.Language.Query("Its not an Plugin Feeder Product!"), Busbar_2025.Commands.Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// TOB Box Delete Method
        /// </summary>
        private void DeleteTOB(object sender, EventArgs e)
        {
            // The sender is the delete button; its `Tag` holds the slot number whose box is
            // cleared.
            SpecialPanel Control = sender as SpecialPanel;
            foreach (var item in feeder_panel.Controls)
            {
                if (item is SpecialPanel)
                {
                    SpecialPanel panel = (SpecialPanel)item as SpecialPanel;
                    if (panel.Name.ToString().Equals("tob_" + Control.Tag.ToString()))
                    {
                        // Only the box's image is removed; the box control stays in place.
                        panel.BackgroundImage = null;
                        break;
                    }
                }
            }
            // All borders reset to Gainsboro first, so only the deleted slot's box is outlined red
            // afterwards.
            foreach (var item in feeder_panel.Controls)
            {
                if (item is SpecialPanel)
                {
                    (item as SpecialPanel).BorderColor = System.Drawing.Color.Gainsboro;
                }
            }
            foreach (var item in feeder_panel.Controls)
            {
                if (item is SpecialPanel)
                {
                    SpecialPanel panel = (SpecialPanel)item as SpecialPanel;
                    if (panel.Name.ToString().Equals("tob_" + Control.Tag.ToString()))
                    {
                        panel.BorderColor = System.Drawing.Color.Red;
                        break;
                    }
                }
            }
            // Removes the first ticket whose text contains "Box_n", then stops; the list is not
            // walked past the removal.
            for (int i = 0; i < tickets.Count(); i++)
            {
                if (tickets[i].Contains("Box_" + Control.Tag.ToString()))
                {
                    tickets.Remove(tickets[i]);
                    break;
                }
            }
            treeView.Enabled = true;
            treeView.CollapseAll();
            labelinfo.Visible = true;
            labelindex.Visible = true;
            // Shows `selectedbox_index`, which this handler does not change, so it keeps the slot
            // last chosen through `AddTOB`.
            labelindex.Text = selectedbox_index.ToString();
            productpicture.Image = null;
            textboxinfo.Text = string.Empty;
        }
        /// <summary>
        /// TOB Box Add Method
        /// </summary>
        private void AddTOB(object sender, EventArgs e)
        {
            // The sender is an add button; its `Tag` becomes the current slot number used for the
            // ticket below.
            SpecialPanel control = sender as SpecialPanel;
            treeView.Enabled = true;
            // Takes the top-level "Bolt-on" node out of the tree and keeps it in `boltOnNode`.
            // Only the first match is removed.
            foreach (TreeNode item in treeView.Nodes)
            {
                if (item.Text.Equals("Bolt-on"))
                {
                    boltOnNode = item;
                    treeView.Nodes.Remove(item);
                    break;
                }
            }
            treeView.Refresh();
            // Throws if the tag is not an integer. `CreationProcess` always sets it to a number.
            selectedbox_index = int.Parse(control.Tag.ToString());
            labelinfo.Visible = true;
            labelindex.Visible = true;
            labelindex.Text = selectedbox_index.ToString();
            // Borders reset to Gainsboro, then the chosen slot's box is outlined red, marking it
            // as the one being edited.
            foreach (var item in feeder_panel.Controls)
            {
                if (item is SpecialPanel)
                {
                    (item as SpecialPanel).BorderColor = System.Drawing.Color.Gainsboro;
                }
            }
            foreach (var item in feeder_panel.Controls)
            {
                if (item is SpecialPanel)
                {
                    SpecialPanel panel = (SpecialPanel)item as SpecialPanel;
                    if (panel.Name.ToString().Equals("tob_" + control.Tag.ToString()))
                    {
                        panel.BorderColor = System.Drawing.Color.Red;
                        break;
                    }
                }
            }
            // Builds "Box_n|file|symbol" from the current `SelectedTOB`. For example, slot 3 gives
            // "Box_3|file|symbol".
            string ticket = "Box_" + selectedbox_index + "|" + SelectedTOB.fileName + "|" + SelectedTOB.productSymbolName;
            // Replaces the first existing ticket containing "Box_n". If none matches, the list is
            // left unchanged and no ticket is added here.
            for (int i = 0; i < tickets.Count(); i++)
            {
                if (tickets[i].Contains("Box_" + selectedbox_index))
                {
                    tickets[i] = ticket;
                    break;
                }
            }
            // Picture and text are cleared and the fix button hidden, ready for the next product
            // choice.
            productpicture.Image = null;
            textboxinfo.Text = string.Empty;
            fixbutton.Visible = false;
            treeView.CollapseAll();
        }

        /// <summary>
        /// Attached in case 1 of `Execute`; each document change appends the ids of newly added
        /// elements to `_addedElementIds`.
        /// </summary>
        void applicationOnDocumentChanged(object sender, DocumentChangedEventArgs documentChangedEventArgs)
        {
            _addedElementIds.AddRange(documentChangedEventArgs.GetAddedElementIds());
        }

        /// <summary>
        /// Revit uses this text to identify the external event handler.
        /// </summary>
        public string GetName()
        {
            return "Tob Creation Form";
        }
    }
}
