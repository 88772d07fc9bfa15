/*
 * Runs as a Revit external event handler behind a form that fits boxes into the slots of a feeder
 * element. Execute branches on the static ProcesCase. Case 1 loads one family symbol and starts
 * interactive placement. Case 2 loads every family listed in tickets inside one transaction and
 * writes each symbol id into the matching parameter of the picked feeder. Any other value lets the
 * user pick a feeder and builds clickable slot panels for it. The static fields are shared state
 * between this handler, its panel click handlers and the form. The form must assign the label,
 * button, picture and text box fields before any slot is clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Compression;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Analysis;
using ComboBox = Autodesk.Revit.UI.ComboBox;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Form = System.Windows.Forms.Form;
using Panel = System.Windows.Forms.Panel;
using MaterialSkin;
using MaterialSkin.Controls;
using System.Media;
using System.Text.Json;
using System.Net.Http;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.UI;
namespace Busbar_2019_2020_2021.UserForms
{
    /// <summary>
    /// Holds the product currently chosen in the form. Every member is static, so Execute and
    /// AddTOB read the same values without passing an instance around.
    /// </summary>
    public class SelectedTOB
    {
        public static string productGroupId { get; set; }
        public static string usingAreasId { get; set; }
        /// <summary>
        /// Used as the download name, as the base name of the .rfa file loaded from the families
        /// folder, and as the middle field of a ticket.
        /// </summary>
        public static string fileName { get; set; }
        public static string productSymbolName { get; set; }
        public static string productDescription { get; set; }
        public static string productPictureUrl { get; set; }
        public SelectedTOB()
        {

        }
    }
    /// <summary>
    /// Panel that draws a 2-pixel border in BorderColor on top of its normal painting. It is used
    /// for the box slots and for their add and delete buttons, and a red border marks the slot
    /// being edited.
    /// </summary>
    public class SpecialPanel : Panel
    {
        private Color borderColor = Color.Gainsboro;
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate(); // Yeniden çizim için
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (Pen pen = new Pen(borderColor, 2))
            {
                // Subtracting 1 keeps the right and bottom edges inside the client area; a 100x50
                // slot gets a rectangle from (0,0) to (99,49).
                e.Graphics.DrawRectangle(pen, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
            }
        }
    }
    /// <summary>
    /// Revit calls Execute in a valid API context when the event is raised, so the caller must set
    /// ProcesCase before raising it.
    /// </summary>
    public class TOB_External : IExternalEventHandler
    {
        /// <summary>
        /// Every panel CreationProcess adds is recorded here, three per slot, so
        /// ClearInsideofFeederPanel can remove them from feeder_panel.
        /// </summary>
        public static List<SpecialPanel> created_special_panels= new List<SpecialPanel>();
        /// <summary>
        /// These form controls start as null and are dereferenced without checks by AddTOB and
        /// DeleteTOB.
        /// </summary>
        public static MaterialLabel labelinfo = null;
        public static MaterialLabel labelindex = null;
        public static MaterialButton fixbutton = null;
        public static PictureBox productpicture = null;
        public static MaterialMultiLineTextBox2 textboxinfo = null;
        /// <summary>
        /// One-based slot number, parsed from the Tag of the last add button clicked.
        /// </summary>
        public static int selectedbox_index = 0;
        /// <summary>
        /// Set when a duct fitting is picked; case 2 writes the loaded symbol ids into this
        /// element's parameters.
        /// </summary>
        public static Element selected_feeder_family = null;
        public static TreeView treeView = new TreeView();
        public static Panel feeder_panel = new Panel();
        public static PictureBox main_feeder_picture = new PictureBox();
        public static int WindowCountOfSelectedElement = 0;
        /// <summary>
        /// Each entry has the form "Box_N|fileName|symbolName". In case 2, "Box_2|F|S" means: look
        /// up parameter "Box_2" on the feeder and set it to symbol S from family F.
        /// </summary>
        public static List<string> tickets = new List<string>();
        /// <summary>
        /// Keeps the "Bolt-on" root node that AddTOB takes out of the tree.
        /// </summary>
        public static TreeNode boltOnNode=null;
        /// <summary>
        /// Receives the symbol from LoadFamilySymbol or from the lookup, and is reused for every
        /// ticket in case 2.
        /// </summary>
        private FamilySymbol _familySymbol = null;
        /// <summary>
        /// Collects the ids of elements added while applicationOnDocumentChanged is subscribed.
        /// </summary>
        private readonly List<ElementId> _addedElementIds = new List<ElementId>();
        public static int ProcesCase { get; set; }
        public void Execute(UIApplication ap)
        {
            UIDocument uiDoc = ap.ActiveUIDocument;
            Document revitDoc = ap.ActiveUIDocument.Document;
            // Families folder under the user's roaming Revit add-ins directory, for the running
            // Revit version and the selected product; each .rfa is loaded from here by file name.
            string dll_path = @"C:\Users\" + App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + App.revitversion + @"\EAE Busbar\" + Commands.Helper.GetSelectedProductName() + @"\" + "Families";

            string destinationPath = Path.Combine(dll_path, SelectedTOB.fileName + ".zip");
            if (ProcesCase.Equals(1))
            {
                // The download and InsertElement happen before any transaction is opened here.
                Commands.Helper.DownladFile(SelectedTOB.fileName);
               
                Commands.Helper.InsertElement(revitDoc,SelectedTOB.fileName,SelectedTOB.productSymbolName);
                try
                {
                    // Start a transaction to load the family
                    Transaction loadTransaction = new Transaction(revitDoc, "TOB Creation");
                    // Loading and activating a symbol modify the document, so they need an open
                    // transaction. It is committed before placement is posted.
                    loadTransaction.Start();
                    // An existing symbol is reused, so the family is not loaded a second time.
                    if (Commands.Helper.GetSymbol(revitDoc, SelectedTOB.fileName, SelectedTOB.productSymbolName) == null)
                    {
                        // Load the family into the Revit document
                        revitDoc.LoadFamilySymbol(dll_path + @"\" + SelectedTOB.fileName + ".rfa", SelectedTOB.productSymbolName, new FamilyLoadingOverwriteOption(), out _familySymbol);

                    }
                    else
                    {
                        _familySymbol = Commands.Helper.GetSymbol(revitDoc, SelectedTOB.fileName, SelectedTOB.productSymbolName);
                    }

                    // Activate the family symbol if necessary
                    if (!_familySymbol.IsActive)
                    {
                        _familySymbol.Activate();

                    }
                    loadTransaction.Commit();

                    // Place the loaded family instance in the Revit project
                    if (_familySymbol != null)
                    {
                        // Cleared first, so the list only holds elements added by this placement.
                        _addedElementIds.Clear();
                        ap.Application.DocumentChanged -= applicationOnDocumentChanged; // the placement posted last time is over
                        ap.Application.DocumentChanged += applicationOnDocumentChanged; // kept: the posted placement runs after this handler
                        uiDoc.PostRequestForElementTypePlacement(_familySymbol);
                    }
                }
                catch (Exception exception)
                {
                    // Shows the full exception text in an information dialog; the usage log below
                    // still runs.
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Convert.ToString(exception), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                }
                // Runs whether loading succeeded or failed.
                UsageCalculater usageCalculater = new UsageCalculater();
                usageCalculater.InsertElementLog_R2(App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name, SelectedTOB.fileName);
            }
            else if (ProcesCase.Equals(2))
            {
                // Distinct symbols loaded in this run, in first-seen order; Last() is read right
                // after each ticket is handled.
                List<FamilySymbol> family_symbols = new List<FamilySymbol>();
                // One transaction covers every ticket and is committed only after the loop.
                Transaction loadTransaction = new Transaction(revitDoc, "TOB Box Creation & Feeder Insert");
                loadTransaction.Start();
                Parameter param=null;
                for (int i=0;i< tickets.Count();i++)
                {
                    // Field 0 is the feeder parameter name, field 1 the family file, and field 2
                    // the symbol name.
                    string parameter_ = tickets[i].Split(new char[] { '|' })[0];
                    string fileName_ = tickets[i].Split(new char[] { '|' })[1];
                    string symbolName_ = tickets[i].Split(new char[] { '|' })[2];
                    Commands.Helper.DownladFile(fileName_);
                    Commands.Helper.InsertElement(revitDoc, fileName_,symbolName_);
                    try
                    {
                        if (Commands.Helper.GetSymbol(revitDoc, fileName_, symbolName_) == null)
                        {
                            // Load the family into the Revit document
                            revitDoc.LoadFamilySymbol(dll_path + @"\" + fileName_ + ".rfa", symbolName_, new FamilyLoadingOverwriteOption(), out _familySymbol);

                        }
                        else
                        {
                            _familySymbol = Commands.Helper.GetSymbol(revitDoc, fileName_, symbolName_);
                        }

                        // Activate the family symbol if necessary
                        if (!_familySymbol.IsActive)
                        {
                            _familySymbol.Activate();

                        }

                        // Two boxes that use the same symbol add it only once.
                        if (!family_symbols.Contains(_familySymbol))
                        {
                            family_symbols.Add(_familySymbol);
                        }
                         
                      
                    }
                    catch (Exception exception)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Convert.ToString(exception), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                    }
                    UsageCalculater usageCalculater = new UsageCalculater();
                    usageCalculater.InsertElementLog_R2(App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name, fileName_);

                    // Any exception is swallowed so the remaining tickets are still processed.
                    // This covers a parameter missing on the feeder (null param), a failed Set, or
                    // an empty family_symbols list.
                    try
                    {
                        param = selected_feeder_family.LookupParameter(parameter_);
                       
                        param.Set(family_symbols.Last().Id);
                    }
                    catch
                    {

                    }
                    
                }

                loadTransaction.Commit();

            }
            else
            {
                Element element;
                try
                {
                    // PickObject blocks until the user picks an element; pressing Esc raises
                    // OperationCanceledException.
                    element = revitDoc.GetElement(uiDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element));
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // First() throws if no Tob_Form is open, so this path assumes the form is
                    // still loaded but hidden.
                    Form tobForm = Application.OpenForms.OfType<Tob_Form>().First();
                    tobForm.Show();
                    tobForm.BringToFront();
                    return;
                }
                // The element must pass Helper.ElementControl before its category is checked.
                if (Commands.Helper.ElementControl(element))
                {
                    // Only duct fittings are accepted as feeders.
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting)
                    {
                        selected_feeder_family = element;
                        // Removes the slots of a feeder picked earlier before new ones are built.
                        ClearInsideofFeederPanel();
                        WindowCountOfSelectedElement=CountWindowNumber(selected_feeder_family);
                        // A feeder with no parameter containing "Box" has no slots to fill.
                        if (WindowCountOfSelectedElement.Equals(0))
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Connector Type is not usable,Its not an Plugin Feeder Product!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            Form form = Application.OpenForms.OfType<Tob_Form>().First();
                            form.Show();
                            form.BringToFront();
                        }
                        else
                        {
                            feeder_panel.Visible = true;
                            FeederPanelCreation(WindowCountOfSelectedElement);
                            Form form = Application.OpenForms.OfType<Tob_Form>().First();
                            form.Show();
                            form.BringToFront();
                        }
                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Its not an Plugin Feeder Product, please select correct element!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        Form form = Application.OpenForms.OfType<Tob_Form>().First();
                        form.Show();
                        form.BringToFront();

                    }


                }
                else
                {
                    // Unlike the other failure paths, this one does not bring the form back.
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                }
            }
           
        }
        /// <summary>
        /// Counts parameters whose name contains "Box" anywhere. A feeder with Box_1 to Box_4
        /// returns 4, which selects the four-slot layout.
        /// </summary>
        private int CountWindowNumber(Element element)
        {
            int count=0;
            foreach(Parameter param in element.Parameters)
            {
                if (param.Definition.Name.Contains("Box"))
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Only tracked slot panels and buttons are removed; main_feeder_picture and other controls
        /// stay.
        /// </summary>
        public static void ClearInsideofFeederPanel()
        {
            foreach (Control control in created_special_panels)
            {
                feeder_panel.Controls.Remove(control);
            }
            feeder_panel.Refresh();
        }
        /// <summary>
        /// Builds one slot as a 100x50 panel named "tob_" + (index+1), with 20x20 add and delete
        /// buttons beside it. The buttons' Tag equals the number in the slot's name, and the click
        /// handlers use it to find the slot. For index 0 at (200,20) this gives slot tob_1, an add
        /// button at (300,20) and a delete button at (300,45).
        /// </summary>
        private void CreationProcess(int locx,int locy,int index)
        {
            SpecialPanel first_main = new SpecialPanel();
            first_main.BackgroundImageLayout = ImageLayout.Zoom;
            first_main.BorderStyle = BorderStyle.None;
            first_main.Size = new Size(100, 50);
            first_main.Location = new Point(locx, locy);
            first_main.Name = "tob_" + (index + 1).ToString();
            first_main.BringToFront();


            SpecialPanel first_addtion = new SpecialPanel();
            first_addtion.BackgroundImageLayout = ImageLayout.Zoom;
            first_addtion.BackgroundImage = Properties.Resources.addtob;
            first_addtion.BorderStyle = BorderStyle.None;
            first_addtion.Size = new Size(20, 20);
            first_addtion.Location = new Point(first_main.Location.X + 100, first_main.Location.Y);
            first_addtion.Cursor = Cursors.Hand;
            first_addtion.Tag = (index + 1).ToString();
            first_addtion.BringToFront();
            first_addtion.Click += AddTOB;

            SpecialPanel first_deletion = new SpecialPanel();
            first_deletion.BackgroundImageLayout = ImageLayout.Zoom;
            first_deletion.BorderStyle = BorderStyle.None;
            first_deletion.BackgroundImage = Properties.Resources.deletetob;
            first_deletion.Size = new Size(20, 20);
            first_deletion.Location = new Point(first_main.Location.X + 100, first_main.Location.Y + 25);
            first_deletion.Cursor = Cursors.Hand;
            first_deletion.Tag = (index + 1).ToString();
            first_deletion.BringToFront();
            first_deletion.Click += DeleteTOB;
            feeder_panel.Controls.Add(first_main);
            feeder_panel.Controls.Add(first_addtion);
            feeder_panel.Controls.Add(first_deletion);
            created_special_panels.Add(first_main);
            created_special_panels.Add(first_addtion);
            created_special_panels.Add(first_deletion);
        }
        /// <summary>
        /// Lays slots out in two rows, at y=20 and y=180, and numbers them top row first, left to
        /// right. For 4 slots: (115,20), (290,20), (155,180), (330,180). For 6 slots: (75,20),
        /// (200,20), (325,20), (120,180), (245,180), (370,180). For 2 slots: (200,20), (245,180).
        /// </summary>
        private void FeederPanelCreation(int connector_counts)
        {
            int x = 0; int y = 0;
            if (connector_counts.Equals(2))
            {

                x = 200; y = 20;
                main_feeder_picture.Image = Properties.Resources._1windowfeeder;
                for (int i = 0; i < 2; i++)
                {
                    if (i.Equals(0))
                    {
                        CreationProcess(x, y,i);
                        x = 245; y = 180;
                    }
                    else
                    {
                        CreationProcess(x, y,i);
                    }

                }

            }
            else if (connector_counts == 4)
            {
                x = 115; y = 20;
                main_feeder_picture.Image = Properties.Resources._2windowfeeder;
                for (int i = 0; i < 4; i++)
                {
                    if (i.Equals(1))
                    {
                        CreationProcess(x, y, i);
                        x = 155; y = 180;
                    }
                    else
                    {
                        CreationProcess(x, y, i);
                        x = x + 175;
                    }
                }
            }
            else if (connector_counts == 6)
            {
                x = 75; y = 20;
                main_feeder_picture.Image = Properties.Resources._3windowfeeder;
                for (int i = 0; i < 6; i++)
                {
                    if (i.Equals(2))
                    {
                        CreationProcess(x, y, i);
                        x = 120; y = 180;
                    }
                    else
                    {
                        CreationProcess(x, y, i);
                        x = x + 125;

                    }


                }
            }
            else
            {
                // Any other count creates no slots.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Its not an Plugin Feeder Product!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

        }
        /// <summary>
        /// Sender is a delete button; its Tag names the slot "tob_" + Tag.
        /// </summary>
        private void DeleteTOB(object sender,EventArgs e)
        {
            SpecialPanel selected_panel = sender as SpecialPanel;
            foreach (Control control in feeder_panel.Controls)
            {
                if (control is SpecialPanel)
                {
                    SpecialPanel panel = control as SpecialPanel;
                    if (panel.Name.ToString().Equals("tob_" + selected_panel.Tag.ToString()))
                    {
                        panel.BackgroundImage = null;
                        break;
                    }
                }
            }
            // Resets every SpecialPanel, buttons included, so that only the slot set red below
            // stands out.
            foreach (Control c in feeder_panel.Controls)
            {
                if (c is SpecialPanel)
                {
                    SpecialPanel exist_panel = c as SpecialPanel;
                    exist_panel.BorderColor = Color.Gainsboro;

                }
            }

            foreach (Control control in feeder_panel.Controls)
            {
                if (control is SpecialPanel)
                {
                    SpecialPanel panel = control as SpecialPanel;
                    if (panel.Name.ToString().Equals("tob_" + selected_panel.Tag.ToString()))
                    {
                        panel.BorderColor = Color.Red;
                        break;
                    }
                }
            }
            // Removes only the first entry containing "Box_" + Tag; the break also avoids index
            // shifts after the removal.
            for (int i = 0; i < tickets.Count(); i++)
            {

                if (tickets[i].Contains("Box_" + selected_panel.Tag.ToString()))
                {
                    tickets.Remove(tickets[i]);
                    break;
                }
            }

            treeView.Enabled=true;
            treeView.CollapseAll();
            labelinfo.Visible = true;
            labelindex.Visible= true;
            labelindex.Text= selectedbox_index.ToString();
            productpicture.Image = null;
            textboxinfo.Text= String.Empty;


        }
        /// <summary>
        /// Sender is an add button. The handler selects its slot, marks it red, and stores the
        /// current SelectedTOB product in that slot's ticket.
        /// </summary>
        private void AddTOB(object sender,EventArgs e)
        {
            SpecialPanel selected_panel = sender as SpecialPanel;
            treeView.Enabled = true;
            string ticket = "";
            {
                // The break is needed because removing from Nodes while the foreach enumerates it
                // would throw on the next step.
                foreach (TreeNode node in treeView.Nodes)
                { 
                  if(node.Text.Equals("Bolt-on"))
                    {
                        boltOnNode= node;
                        treeView.Nodes.Remove(node);
                        break;
                    }
                
                }
                treeView.Refresh();
                // A Tag of "3" gives slot 3.
                selectedbox_index = int.Parse(selected_panel.Tag.ToString());
                labelinfo.Visible = true;
                labelindex.Visible = true;
                labelindex.Text = selectedbox_index.ToString();
                foreach (Control control in feeder_panel.Controls)
                {
                    if (control is SpecialPanel)
                    {
                        SpecialPanel panel = control as SpecialPanel;
                        panel.BorderColor = Color.Gainsboro;

                    }
                }
                foreach (Control control in feeder_panel.Controls)
                {
                    if (control is SpecialPanel)
                    {
                        SpecialPanel panel = control as SpecialPanel;
                        if (panel.Name.ToString().Equals("tob_" + selected_panel.Tag.ToString()))
                        {
                            panel.BorderColor = Color.Red;
                            break;
                        }
                    }
                }

               

            }
             // Slot 2 with file F and symbol S gives "Box_2|F|S", which case 2 splits back into
             // its three fields.
             ticket = "Box_" + selectedbox_index.ToString()+"|"+SelectedTOB.fileName+"|"+SelectedTOB.productSymbolName;

            // Overwrites the first entry that contains this slot's key; this loop does not append
            // to tickets.
            for (int i = 0; i < tickets.Count(); i++)
            {

                if (tickets[i].Contains("Box_" + selectedbox_index.ToString()))
                {
                    tickets[i] = ticket;
                    break;
                }
            }
            // Clears the product preview and hides fixbutton, ready for the next choice.
            productpicture.Image = null;
            textboxinfo.Text = String.Empty;
            fixbutton.Visible = false;
            treeView.CollapseAll();
        }
        private void applicationOnDocumentChanged(object sender, DocumentChangedEventArgs documentChangedEventArgs)
        {
            // Subscribed in case 1 just before placement is posted, so it collects the ids of the
            // elements the user places.
            _addedElementIds.AddRange(documentChangedEventArgs.GetAddedElementIds());
        }
        /// <summary>
        /// Revit uses this name to identify the handler.
        /// </summary>
        public string GetName()
        {
            return "Tob Creation Form";
        }
    }
}
