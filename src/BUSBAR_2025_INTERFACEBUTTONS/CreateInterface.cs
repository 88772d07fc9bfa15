/*
 * Builds the plug-in's ribbon tab and panel from the button list loaded as JSON, and records every
 * created control in the shared Buttons.AllButtons registry. The entry point is CreateI. It
 * creates the tab and panel if they are missing, sorts the button entries, then turns each
 * top-level entry into a push button, a stacked group, a pulldown with children or a split button.
 * Push buttons marked for stacking wait in a buffer and are placed in groups of up to three.
 * FlushStackedButtons empties that buffer whenever a non-stackable control is about to be placed.
 * CreateI also stores the ribbon control in a static field, which CheckSeperatorExistAfterItem
 * reads, and wires the handlers for combobox selection and element activation, while
 * UpdateActiveProjectUI later rewrites the project-related labels that CombinationInfoCreation
 * created.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Windows;
using Busbar_2025.Commands.App.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using RibbonPanel = Autodesk.Revit.UI.RibbonPanel;
using RibbonItem = Autodesk.Revit.UI.RibbonItem;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Holds the Revit application handle used to add tabs and panels. It also holds two static
    /// fields shared with the static helpers: the first label placed and the ribbon control.
    /// </summary>
    internal class CreateInterface
    {
        /// <summary>
        /// Used only for CreateRibbonTab and CreateRibbonPanel. Panel lookup goes through
        /// Busbar_2025.App.uiapp2 instead.
        /// </summary>
        private UIControlledApplication application { get; set; }
        /// <summary>
        /// Static, so it keeps its value across CreateI calls. It is set once, to the label of the
        /// first top-level push button placed, and is then passed to Helper.CloseInterface.
        /// </summary>
        public static string first_item = String.Empty;
        /// <summary>
        /// Assigned in CreateI before any button is placed. CheckSeperatorExistAfterItem walks its
        /// tabs to find separators, so that method depends on CreateI having run first.
        /// </summary>
        public static RibbonControl _ribbon_control = null;
        /// <summary>
        /// Only stores the handle. Nothing is built until CreateI is called.
        /// </summary>
        public CreateInterface(UIControlledApplication _application)
        {
            application = _application;
        }
        /// <summary>
        /// Turns the literal two-character escape pairs backslash-r backslash-n stored in the JSON
        /// text into a real line break, so one label can span two lines. The verbatim string makes
        /// the match the four literal characters, not a carriage return and line feed. For example,
        /// the stored text Line\r\nTool becomes "Line" and "Tool" on separate lines. Text without
        /// the sequence is returned unchanged.
        /// </summary>
        string CheckItemLenght(string input)
        {
            string new_string = string.Empty;
            if (input.Contains(@"\r\n"))
            {
                new_string = input.Replace(@"\r\n", Environment.NewLine);
            }
            else
            {
                new_string = input.ToString();
            }
            return new_string;
        }
        /// <summary>
        /// Runs the whole build in one try. Any exception outside the per-item catches shows a
        /// dialog, and CloseInterface still runs at the end. Nothing is rebuilt when a panel with
        /// the configured name already exists in the tab, which keeps repeated calls from adding a
        /// second panel.
        /// </summary>
        public void CreateI()
        {
            try
            {
                // Stores the ribbon control in the static field and takes a snapshot of its tabs.
                // The tab is matched by its Title against the configured tab name.
                List<Autodesk.Windows.RibbonTab> tabs = (_ribbon_control = Autodesk.Windows.ComponentManager.Ribbon).Tabs.ToList();
                RibbonTab findTab = new RibbonTab();
                bool CheckTab = false;
                for (int i = 0; i < tabs.Count(); i++)
                {
                    if (tabs[i].Title.Equals(PlugIn_Info.Tab_Name))
                    {
                        CheckTab = true;
                        findTab = tabs[i];
                        break;
                    }
                }
                // The tab is created only when no tab with that title was found, because creating
                // a tab whose name already exists would fail.
                if (!CheckTab)
                {
                    application.CreateRibbonTab(PlugIn_Info.Tab_Name);
                }
                // Stays true unless a panel with the configured name already exists in the tab. In
                // that case the whole build block below is skipped.
                var checkpanel = true;
                foreach (RibbonPanel panel in Busbar_2025.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name))
                {
                    if (panel.Name == PlugIn_Info.Panel_Name)
                    {
                        checkpanel = false; break;
                    }
                }
                if (checkpanel)
                {
                    var ribbonPanel = application.CreateRibbonPanel(PlugIn_Info.Tab_Name, PlugIn_Info.Panel_Name);
                    // Called before the button JSON is read.
                    Helper.GetGeneralValues();
                    List<RibbonItemData> stacked_Buttons = new List<RibbonItemData>();
                    List<JToken> Buttons_General = new List<JToken>();
                    // Entries are ordered by sort_index. TryParse leaves the index at 0 when the
                    // value is missing or not numeric, so such entries sort first, and OrderBy
                    // keeps their original relative order. For example, indexes "3", "x" and "1"
                    // are placed in the order "x", "1", "3".
                    List<JToken> Buttons_Plugin = ImportantJsons.interfacebuttons["Busbar_PlugIn_Buttons"].OrderBy(item => { int.TryParse(item[$"sort_index"]?.ToString(), out int _index); return _index; }).ToList();
                    // Images are downloaded once here, before any GenerateImage call in the loop
                    // turns an entry's picture name into a bitmap.
                    InterfaceImages interfaceImages = new InterfaceImages(ImportantJsons.interfacebuttons, "Busbar_PlugIn_Buttons");
                    interfaceImages.DownloadInterfaceImages();
                    // Each entry is dispatched on button_constructor. "PushButtonData" and
                    // "PulldownButtonData" have their own branches, and any other value is built
                    // as a split button.
                    foreach (JToken item in Buttons_Plugin)
                    {
                        if (item[$"button_constructor"].ToString().Equals("PushButtonData"))
                        {
                            // An entry with status "1" is a normal active button. Any other status
                            // only matters for the three special entries in the else branch, which
                            // appear only when the matching authority check passes.
                            if (item[$"status"].ToString().Equals("1"))
                            {
                                // Failure on a single entry shows a dialog and the loop moves on
                                // to the next entry, so one bad entry does not stop the rest of
                                // the panel.
                                try
                                {
                                    // Only top-level entries, those with an empty
                                    // buttons_parent_id, are placed here. Entries with a parent
                                    // are added later, while their pulldown or split parent is
                                    // built. The command class for the button is the
                                    // Busbar_2025.Commands.App.UI namespace plus the entry's
                                    // button_cs, loaded from the plug-in's own assembly path.
                                    if (item[$"buttons_parent_id"].ToString().Length.Equals(0))
                                    {
                                        // Button
                                        PushButtonData PushButtonData_ = new PushButtonData($"{item[$"button_name"].ToString()}", $"{CheckItemLenght(item[$"button_text"].ToString())}", $"{typeof(Busbar_2025.App).Assembly.Location}", $"{nameof(Busbar_2025)}.Commands.App.UI.{item["button_cs"]}");
                                        // The same bitmap serves as both the large and the small
                                        // image.
                                        BitmapImage button_image = interfaceImages.GenerateImage(item[$"button_picture"].ToString());
                                        PushButtonData_.LargeImage = button_image;
                                        PushButtonData_.Image = button_image;
                                        ContextualHelp button_help = new ContextualHelp(ContextualHelpType.Url, $"{item[$"ContextualHelpUrl"].ToString()}");
                                        PushButtonData_.SetContextualHelp(button_help);
                                        PushButtonData_.ToolTip = $"{item[$"ToolTip"].ToString()}";
                                        PushButtonData_.LongDescription = $"{item[$"LongDescription"].ToString()}";
                                        // A stackable button is only buffered here. Its JSON entry
                                        // goes into Buttons_General at the same position, so index
                                        // k in both lists refers to the same button.
                                        if (ButtonIsRibbonItem(item, "isStackedItem"))
                                        {
                                            stacked_Buttons.Add(PushButtonData_);
                                            Buttons_General.Add(item);
                                            // Three buffered buttons make a full stack and are
                                            // placed at once. Revit stacks hold at most three
                                            // items, so the buffer never grows past three.
                                            if (stacked_Buttons.Count == 3)
                                            {
                                                // AddStackedItems returns the created items in the
                                                // order given. This lets list[k] be matched to
                                                // Buttons_General[k] in the loop below.
                                                var list = ribbonPanel.AddStackedItems(stacked_Buttons[0], stacked_Buttons[1], stacked_Buttons[2]);
                                                for (int k = 0; k < 3; k++)
                                                {
                                                    // Each stacked button is recorded with its id, name,
                                                    // label and enable flag. currentstatus is true only
                                                    // when enable is "1".
                                                    PlugInButtons stacked_buttons = new PlugInButtons()
                                                    {
                                                        id = Buttons_General[k][$"id"].ToString(),
                                                        name = Buttons_General[k][$"button_name"].ToString(),
                                                        text = $"{CheckItemLenght(Buttons_General[k][$"button_text"].ToString())}",
                                                        is_enabled = $"{Buttons_General[k][$"enable"].ToString()}",
                                                        currentstatus = Buttons_General[k][$"enable"].ToString().Equals("1") ? true : false,
                                                        Constructer = "StackedButton",
                                                        PushButton = list[k] as PushButton
                                                    };
                                                    Buttons.AllButtons.Add(stacked_buttons);
                                                }
                                                // The separator check uses the last button of the
                                                // group, so a separator can only follow the whole
                                                // stack, never fall inside it. Both buffers are
                                                // cleared so the next stack starts empty.
                                                CheckSeperatorExistAfterItem(Buttons_General.Last(), "hasSeperatorAfter", ribbonPanel); stacked_Buttons.Clear(); Buttons_General.Clear();
                                            }
                                            // Skips the standalone placement below, because this
                                            // button has already been buffered or placed as part
                                            // of a stack.
                                            continue;
                                        }
                                        // A non-stackable button arrived while the buffer still
                                        // held items. Those buffered items are placed first to
                                        // keep the sort order. Two items still form a stack.
                                        if (stacked_Buttons.Count == 2)
                                        {
                                            // The two buffered items become a two-item stack, with
                                            // the same id matching by index as in the three-item
                                            // case.
                                            var list = ribbonPanel.AddStackedItems(stacked_Buttons[0], stacked_Buttons[1]);
                                            for (int k = 0; k < 2; k++)
                                            {
                                                PlugInButtons stacked_buttons = new PlugInButtons()
                                                {
                                                    id = Buttons_General[k][$"id"].ToString(),
                                                    name = Buttons_General[k][$"button_name"].ToString(),
                                                    text = $"{CheckItemLenght(Buttons_General[k][$"button_text"].ToString())}",
                                                    is_enabled = $"{Buttons_General[k][$"enable"].ToString()}",
                                                    currentstatus = Buttons_General[k][$"enable"].ToString().Equals("1") ? true : false,
                                                    Constructer = "StackedButton",
                                                    PushButton = list[k] as PushButton
                                                };
                                                Buttons.AllButtons.Add(stacked_buttons);
                                            }
                                            CheckSeperatorExistAfterItem(Buttons_General.Last(), "hasSeperatorAfter", ribbonPanel); stacked_Buttons.Clear(); Buttons_General.Clear();
                                        }
                                        else if (stacked_Buttons.Count == 1)
                                        {
                                            // A single buffered item cannot form a stack, so it is
                                            // placed as an ordinary button.
                                            ribbonPanel.AddItem(stacked_Buttons[0]);
                                            // The control is read back as the panel's last item,
                                            // right after AddItem, because AddItem's return value
                                            // is not kept here.
                                            PlugInButtons stacked = new PlugInButtons()
                                            {
                                                id = Buttons_General[0][$"id"].ToString(),
                                                name = Buttons_General[0][$"button_name"].ToString(),
                                                text = $"{CheckItemLenght(Buttons_General[0][$"button_text"].ToString())}",
                                                is_enabled = $"{Buttons_General[0][$"enable"].ToString()}",
                                                currentstatus = Buttons_General[0][$"enable"].ToString().Equals("1") ? true : false,
                                                Constructer = "PushButtonData",
                                                PushButton = ribbonPanel.GetItems().Last() as PushButton,
                                            };
                                            Buttons.AllButtons.Add(stacked);
                                            // Separator check for the lone buffered button, then
                                            // both buffers are emptied before the current button
                                            // is placed.
                                            CheckSeperatorExistAfterItem(Buttons_General.Last(), "hasSeperatorAfter", ribbonPanel); stacked_Buttons.Clear(); Buttons_General.Clear();
                                        }

                                        //Added Buttons
                                        ribbonPanel.AddItem(PushButtonData_);
                                        // enable "1" means enabled. Any other value, including an
                                        // empty one, means disabled.
                                        var isEnabled = false;
                                        if (item["enable"].ToString().Equals("1")) { isEnabled = true; } else { isEnabled = false; }
                                        // The current button was added just before this line, so
                                        // GetItems().Last() returns it.
                                        PlugInButtons alpha = new PlugInButtons()
                                        {
                                            id = item["id"].ToString(),
                                            name = item["button_name"].ToString(),
                                            text = $"{CheckItemLenght(item["button_text"].ToString())}",
                                            is_enabled = $"{item["enable"].ToString()}",
                                            currentstatus = isEnabled,
                                            Constructer = $"{item["button_constructor"].ToString()}",
                                            PushButton = ribbonPanel.GetItems().Last() as PushButton,
                                        };
                                        Buttons.AllButtons.Add(alpha);
                                        // Only the very first top-level push button across all
                                        // calls sets this, because the field is static and is
                                        // checked for being empty.
                                        if (first_item.Length.Equals(0)) { first_item = CheckItemLenght(item["button_text"].ToString()); }
                                        // A button whose label, after line-break conversion, is
                                        // exactly "Build" is followed by the project and
                                        // configuration controls from CombinationInfoCreation.
                                        // These are inserted before the Build button's own
                                        // separator check on the next line.
                                        if (CheckItemLenght(item["button_text"].ToString()).ToString().Equals("Build")) { CombinationInfoCreation(ribbonPanel); }
                                        // Adds a separator after this button when its
                                        // hasSeperatorAfter flag is "1".
                                        CheckSeperatorExistAfterItem(item, "hasSeperatorAfter", ribbonPanel);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                            else
                            {
                                // These inactive-status entries are matched by button_text_clear.
                                // Each one is shown only if its authority check returns true.
                                // Their commands live in namespaces other than Commands.App.UI,
                                // and line-break sequences in the panel label are replaced by a
                                // space. They are placed with AddItem straight away, not through
                                // the stack buffer.
                                if (item[$"button_text_clear"].ToString().Equals("SAP Export"))
                                {
                                    if (GetUserInformations.SAP_Authority())
                                    {
                                        PushButtonData PushButtonData_ = new PushButtonData($"{item[$"button_name"].ToString()}", $"{item[$"button_text"].ToString().Replace(@"\r\n", " ")}", $"{typeof(Busbar_2025.App).Assembly.Location}", $"{nameof(Busbar_2025)}.SapExport.{item["button_cs"]}");
                                        BitmapImage button_image = interfaceImages.GenerateImage(item[$"button_picture"].ToString());
                                        PushButtonData_.LargeImage = button_image;
                                        PushButtonData_.Image = button_image;
                                        ContextualHelp button_help = new ContextualHelp(ContextualHelpType.Url, $"{item[$"ContextualHelpUrl"].ToString()}");
                                        PushButtonData_.SetContextualHelp(button_help);
                                        PushButtonData_.ToolTip = $"{item[$"ToolTip"].ToString()}";
                                        PushButtonData_.LongDescription = $"{item[$"LongDescription"].ToString()}";
                                        // Placed directly, so it appears ahead of any stackable
                                        // buttons still waiting in the buffer.
                                        ribbonPanel.AddItem(PushButtonData_);
                                        // Recorded with currentstatus true whatever the entry's
                                        // enable value is, since the authority check already
                                        // decided whether the button is shown.
                                        PlugInButtons alpha = new PlugInButtons()
                                        {
                                            id = item["id"].ToString(),
                                            PushButton = ribbonPanel.GetItems().Last() as PushButton,
                                            Constructer = $"{item["button_constructor"].ToString()}",
                                            name = item["button_name"].ToString(),
                                            text = $"{CheckItemLenght(item["button_text"].ToString())}",
                                            is_enabled = $"{item["enable"].ToString()}",
                                            currentstatus = true
                                        };
                                        Buttons.AllButtons.Add(alpha);
                                    }
                                }
                                else if (item[$"button_text_clear"].ToString().Equals("EasyBusbar"))
                                {
                                    // Same construction as the entry above, gated by its own
                                    // authority check and pointing at its own command namespace.
                                    if (GetUserInformations.HasEasyBusbarAuthority())
                                    {
                                        PushButtonData PushButtonData_ = new PushButtonData($"{item[$"button_name"].ToString()}", $"{item[$"button_text"].ToString().Replace(@"\r\n", " ")}", $"{typeof(Busbar_2025.App).Assembly.Location}", $"{nameof(Busbar_2025)}.EasyBusbarEntegration.{item["button_cs"]}");
                                        BitmapImage button_image = interfaceImages.GenerateImage(item[$"button_picture"].ToString());
                                        PushButtonData_.LargeImage = button_image;
                                        PushButtonData_.Image = button_image;
                                        ContextualHelp button_help = new ContextualHelp(ContextualHelpType.Url, $"{item[$"ContextualHelpUrl"].ToString()}");
                                        PushButtonData_.SetContextualHelp(button_help);
                                        PushButtonData_.ToolTip = $"{item[$"ToolTip"].ToString()}";
                                        PushButtonData_.LongDescription = $"{item[$"LongDescription"].ToString()}";
                                        ribbonPanel.AddItem(PushButtonData_);
                                        PlugInButtons alpha = new PlugInButtons()
                                        {
                                            id = item["id"].ToString(),
                                            PushButton = ribbonPanel.GetItems().Last() as PushButton,
                                            Constructer = $"{item["button_constructor"].ToString()}",
                                            name = item["button_name"].ToString(),
                                            text = $"{CheckItemLenght(item["button_text"].ToString())}",
                                            is_enabled = $"{item["enable"].ToString()}",
                                            currentstatus = true
                                        };
                                        Buttons.AllButtons.Add(alpha);
                                    }
                                }
                                else if (item[$"button_text_clear"].ToString().Equals("ImportSupport"))
                                {
                                    // Same construction again, with a third authority check and a
                                    // third command namespace.
                                    if (GetUserInformations.HasSupportAuthority())
                                    {
                                        PushButtonData PushButtonData_ = new PushButtonData($"{item[$"button_name"].ToString()}", $"{item[$"button_text"].ToString().Replace(@"\r\n", " ")}", $"{typeof(Busbar_2025.App).Assembly.Location}", $"{nameof(Busbar_2025)}.RevitWebSupportEntegration.{item["button_cs"]}");
                                        BitmapImage button_image = interfaceImages.GenerateImage(item[$"button_picture"].ToString());
                                        PushButtonData_.LargeImage = button_image;
                                        PushButtonData_.Image = button_image;
                                        ContextualHelp button_help = new ContextualHelp(ContextualHelpType.Url, $"{item[$"ContextualHelpUrl"].ToString()}");
                                        PushButtonData_.SetContextualHelp(button_help);
                                        PushButtonData_.ToolTip = $"{item[$"ToolTip"].ToString()}";
                                        PushButtonData_.LongDescription = $"{item[$"LongDescription"].ToString()}";
                                        ribbonPanel.AddItem(PushButtonData_);
                                        PlugInButtons alpha = new PlugInButtons()
                                        {
                                            id = item["id"].ToString(),
                                            PushButton = ribbonPanel.GetItems().Last() as PushButton,
                                            Constructer = $"{item["button_constructor"].ToString()}",
                                            name = item["button_name"].ToString(),
                                            text = $"{CheckItemLenght(item["button_text"].ToString())}",
                                            is_enabled = $"{item["enable"].ToString()}",
                                            currentstatus = true
                                        };
                                        Buttons.AllButtons.Add(alpha);
                                    }
                                }
                            }
                        }
                        else if (item[$"button_constructor"].ToString().Equals("PulldownButtonData"))
                        {
                            // An inactive pulldown entry is skipped entirely, along with all of
                            // its children.
                            if (item[$"status"].ToString().Equals("1"))
                            {
                                try
                                {
                                    // Buffered stackable buttons are placed before the pulldown so
                                    // they stay ahead of it in sort order.
                                    FlushStackedButtons(stacked_Buttons, Buttons_General, ribbonPanel);
                                    // Only the label goes through line-break conversion. Only the
                                    // large image is set here, not the small image.
                                    PulldownButtonData PullDownButton = new PulldownButtonData($"{item[$"button_name"].ToString()}", $"{CheckItemLenght(item[$"button_text"].ToString())}");
                                    BitmapImage button_image = interfaceImages.GenerateImage(item[$"button_picture"].ToString());
                                    PullDownButton.LargeImage = button_image;
                                    ContextualHelp button_help = new ContextualHelp(ContextualHelpType.Url, $"{item[$"ContextualHelpUrl"].ToString()}");
                                    PullDownButton.SetContextualHelp(button_help);
                                    PullDownButton.ToolTip = $"{item[$"ToolTip"].ToString()}";
                                    PullDownButton.LongDescription = $"{item[$"LongDescription"].ToString()}";
                                    // AddItem returns the generic ribbon item, which is cast so
                                    // that children can be attached.
                                    PulldownButton myDropdown = ribbonPanel.AddItem(PullDownButton) as PulldownButton;
                                    // The separator goes after the pulldown on the panel. Its
                                    // children live inside the dropdown, so they are not affected
                                    // by it.
                                    CheckSeperatorExistAfterItem(item, "hasSeperatorAfter", ribbonPanel);
                                    // Scans the full, unsorted JSON list. Children therefore
                                    // appear in file order, not by sort_index.
                                    foreach (var json in ImportantJsons.interfacebuttons["Busbar_PlugIn_Buttons"])
                                    {
                                        // A child is any entry whose buttons_parent_id equals this
                                        // pulldown's id. Only children with status "1" are added.
                                        if (item[$"id"].ToString().Equals(json[$"buttons_parent_id"].ToString()))
                                        {
                                            if (json[$"status"].ToString().Equals("1"))
                                            {
                                                // A child's label has line-break sequences replaced
                                                // by a space, so each dropdown entry stays on one
                                                // line.
                                                PushButtonData button = new PushButtonData($"{json[$"button_name"].ToString()}", $"{json[$"button_text"].ToString().Replace(@"\r\n", " ")}", $"{typeof(Busbar_2025.App).Assembly.Location}", $"{nameof(Busbar_2025)}.Commands.App.UI.{json["button_cs"]}");
                                                PushButton button_ = myDropdown.AddPushButton(button) as PushButton;
                                                BitmapImage images = interfaceImages.GenerateImage(json[$"button_picture"].ToString());
                                                button_.Image = images;
                                                button_.LargeImage = images;
                                                ContextualHelp buttonHelp = new ContextualHelp(ContextualHelpType.Url, $"{json[$"ContextualHelpUrl"].ToString()}");
                                                button_.SetContextualHelp(buttonHelp);
                                                button_.ToolTip = $"{item[$"ToolTip"].ToString()}";
                                                button_.LongDescription = $"{item[$"LongDescription"].ToString()}";
                                                // Children labelled exactly "Video" or "Pdf" also
                                                // set the application's video or guide address.
                                                GetUrls(json);
                                                bool isEnabled = false;
                                                // Each child gets its own registry entry holding its
                                                // PushButton, enabled only when enable is "1".
                                                if (json["enable"].ToString().Equals("1")) { isEnabled = true; } else { isEnabled = false; }
                                                PlugInButtons alpha = new PlugInButtons()
                                                {
                                                    id = json["id"].ToString(),
                                                    PushButton = button_,
                                                    Constructer = $"{json["button_constructor"].ToString()}",
                                                    name = json["button_name"].ToString(),
                                                    text = $"{CheckItemLenght(json["button_text"].ToString())}",
                                                    is_enabled = $"{json["enable"].ToString()}",
                                                    currentstatus = isEnabled
                                                };
                                                Buttons.AllButtons.Add(alpha);
                                            }
                                        }
                                    }
                                    // The pulldown itself is registered after its children, with
                                    // pulldownButton set instead of PushButton.
                                    var isEnabled2 = false;
                                    if (item["enable"].ToString().Equals("1")) { isEnabled2 = true; } else { isEnabled2 = false; }
                                    PlugInButtons alpha2 = new PlugInButtons()
                                    {
                                        id = item["id"].ToString(),
                                        pulldownButton = myDropdown,
                                        Constructer = $"{item["button_constructor"].ToString()}",
                                        name = item["button_name"].ToString(),
                                        text = $"{CheckItemLenght(item["button_text"].ToString())}",
                                        is_enabled = $"{item["enable"].ToString()}",
                                        currentstatus = isEnabled2,
                                    };
                                    Buttons.AllButtons.Add(alpha2);
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                        }
                        else
                        {
                            // Every constructor value other than the two above ends up here and is
                            // built as a split button.
                            if (item[$"status"].ToString().Equals("1"))
                            {
                                try
                                {
                                    // Buffered stacked buttons are placed first so the split
                                    // button follows them.
                                    FlushStackedButtons(stacked_Buttons, Buttons_General, ribbonPanel);
                                    // The label is used as stored, without line-break conversion.
                                    // The split button itself is not added to the registry.
                                    SplitButtonData button = new SplitButtonData($"{item[$"button_name"].ToString()}", $"{item[$"button_text"].ToString()}");
                                    SplitButton Split_button = (ribbonPanel.AddItem(button) as SplitButton);
                                    BitmapImage images = interfaceImages.GenerateImage(item[$"button_picture"].ToString());
                                    Split_button.Image = images;
                                    CheckSeperatorExistAfterItem(item, "hasSeperatorAfter", ribbonPanel);
                                    // Children are matched by buttons_parent_id as for pulldowns.
                                    // Every matching child is added without the status check the
                                    // pulldown branch applies.
                                    foreach (var json in ImportantJsons.interfacebuttons["Busbar_PlugIn_Buttons"])
                                    {
                                        if (item[$"id"].ToString().Equals(json[$"buttons_parent_id"].ToString()))
                                        {
                                            PushButtonData button_ = new PushButtonData($"{json[$"button_name"].ToString()}", $"{CheckItemLenght(json[$"button_text"].ToString())}", $"{typeof(Busbar_2025.App).Assembly.Location}", $"{nameof(Busbar_2025)}.Commands.App.UI.{json["button_cs"]}");
                                            BitmapImage images_ = interfaceImages.GenerateImage(json[$"button_picture"].ToString());
                                            button_.LargeImage = images_;
                                            button_.Image = images_;
                                            ContextualHelp buttonHelp = new ContextualHelp(ContextualHelpType.Url, $"{json[$"ContextualHelpUrl"].ToString()}");
                                            button_.SetContextualHelp(buttonHelp);
                                            button_.ToolTip = $"{json[$"ToolTip"].ToString()}";
                                            button_.LongDescription = $"{json[$"LongDescription"].ToString()}";
                                            // Added through the split button, so each child
                                            // appears as one of its selectable entries.
                                            Split_button.AddPushButton(button_);
                                        }
                                    }
                                    // The first child's label becomes the selected product, and
                                    // the product standards group is set to match. If no child
                                    // matched, GetItems()[0] throws and the catch below shows the
                                    // dialog.
                                    Busbar_2025.App.selectedproduct = Split_button.GetItems()[0].ItemText;
                                    ProductStandarts.Main_Group = Busbar_2025.App.selectedproduct;
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                        }
                    }
                    // Places any stackable buttons still in the buffer after the last entry. For
                    // example, two trailing stackable buttons become a two-item stack here.
                    FlushStackedButtons(stacked_Buttons, Buttons_General, ribbonPanel);
                    // Called with status false once every control has been registered in
                    // Buttons.AllButtons.
                    Buttons.Close_or_Open_Buttons_RegardingToDatabase(status: false);
                    // The activation handler is attached only on the run that builds the panel, so
                    // it is not attached again when the panel already exists.
                    Autodesk.Windows.ComponentManager.UIElementActivated += ComponentManager_UIElementActivated;
                }
            }
            catch (Exception er_)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), er_.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            // Runs whether or not the panel was built or an error occurred, passing the first
            // button label recorded so far, which may still be empty.
            Helper.CloseInterface(first_item);
        }

        /// <summary>
        /// Updates the UI elements to reflect the current active project state
        /// </summary>
        public static void UpdateActiveProjectUI()
        {
            // Finds each control by the internal name CombinationInfoCreation gave it, so those
            // names must stay in step. Controls that are not found are skipped, and any exception
            // is swallowed so a label refresh never interrupts the caller.
            try
            {
                // Update the main project button text
                var mainButton = Buttons.AllButtons.FirstOrDefault(b => b.PushButton != null && b.PushButton.Name == "projectButton");
                // Without a selected project the label falls back to a not-selected text,
                // otherwise it shows the project's name.
                if (mainButton?.PushButton != null)
                {
                    mainButton.PushButton.ItemText = ActiveProject.HasSelection ? $"Active Project: {ActiveProject.Name}" : "Active Project: [Not Selected]";
                }

                // Update the project info dropdown button text
                var projectInfoButton = Buttons.AllButtons.FirstOrDefault(b => b.pulldownButton != null && b.pulldownButton.Name == "projectInfo");
                // The dropdown's own label becomes the project name, or a generic heading when no
                // project is selected.
                if (projectInfoButton?.pulldownButton != null)
                {
                    projectInfoButton.pulldownButton.ItemText = ActiveProject.HasSelection ? ActiveProject.Name : "Project Informations";
                }

                // Update individual project detail buttons in the dropdown
                var projectNoButton = Buttons.AllButtons.FirstOrDefault(b => b.PushButton != null && b.PushButton.Name == "projectNo")?.PushButton;
                var projectNameButton = Buttons.AllButtons.FirstOrDefault(b => b.PushButton != null && b.PushButton.Name == "projectName")?.PushButton;
                var projectLocationButton = Buttons.AllButtons.FirstOrDefault(b => b.PushButton != null && b.PushButton.Name == "projectLocation")?.PushButton;
                var projectDateButton = Buttons.AllButtons.FirstOrDefault(b => b.PushButton != null && b.PushButton.Name == "projectDate")?.PushButton;

                if (projectNoButton != null)
                    projectNoButton.ItemText = ActiveProject.HasSelection ? $"Project No: {ActiveProject.Number}" : "Project No: [Not Available]";
                if (projectNameButton != null)
                    projectNameButton.ItemText = ActiveProject.HasSelection ? $"Project Name: {ActiveProject.Name}" : "Project Name: [Not Available]";
                if (projectLocationButton != null)
                {
                    // The comma appears only when both City and Country are non-empty. For
                    // example, City "Lyon" with Country "France" gives "Location: Lyon, France",
                    // while City "Lyon" with an empty Country gives "Location: Lyon".
                    var locationText = ActiveProject.HasSelection 
                        ? $"Location: {ActiveProject.City}{(string.IsNullOrEmpty(ActiveProject.City) || string.IsNullOrEmpty(ActiveProject.Country) ? "" : ", ")}{ActiveProject.Country}"
                        : "Location: [Not Available]";
                    projectLocationButton.ItemText = locationText;
                }
                if (projectDateButton != null)
                    projectDateButton.ItemText = ActiveProject.HasSelection ? $"Created: {ActiveProject.CreatedAt}" : "Created: [Not Available]";
            }
            catch
            {
                // If there's an error updating the UI, silently continue
            }
        }

        /// <summary>
        /// Returns true only when the value under key is exactly "1", so "0", "true" or an empty
        /// value all count as false. A missing key throws when ToString is called on null, and the
        /// caller's catch handles it.
        /// </summary>
        private static bool ButtonIsRibbonItem(JToken item, string key)
        {
            if (item[key].ToString().Equals("1"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Places whatever is left in the stack buffer. Two items become a stack, and one becomes
        /// an ordinary button. Three never reach here because CreateI places a full stack at once.
        /// The separator check uses the last buffered entry, and both lists are cleared afterwards
        /// so the buffer is reused empty.
        /// </summary>
        private void FlushStackedButtons(List<RibbonItemData> stacked_Buttons, List<JToken> Buttons_General, RibbonPanel ribbonPanel)
        {
            if (stacked_Buttons.Count == 0) { return; }
            // AddItem returns a single item, which is wrapped in a list so the registration loop
            // below works the same for one or two items.
            bool isStacked = stacked_Buttons.Count == 2;
            IList<RibbonItem> list = isStacked ? ribbonPanel.AddStackedItems(stacked_Buttons[0], stacked_Buttons[1]) : new List<RibbonItem> { ribbonPanel.AddItem(stacked_Buttons[0]) };
            for (int k = 0; k < list.Count; k++)
            {
                Buttons.AllButtons.Add(new PlugInButtons()
                {
                    id = Buttons_General[k][$"id"].ToString(),
                    name = Buttons_General[k][$"button_name"].ToString(),
                    text = $"{CheckItemLenght(Buttons_General[k][$"button_text"].ToString())}",
                    is_enabled = $"{Buttons_General[k][$"enable"].ToString()}",
                    currentstatus = Buttons_General[k][$"enable"].ToString().Equals("1"),
                    Constructer = isStacked ? "StackedButton" : "PushButtonData",
                    PushButton = list[k] as PushButton
                });
            }
            CheckSeperatorExistAfterItem(Buttons_General.Last(), "hasSeperatorAfter", ribbonPanel); stacked_Buttons.Clear(); Buttons_General.Clear();
        }
        /// <summary>
        /// Adds a separator when the item's flag is "1", then registers separators using the
        /// low-level ribbon control stored by CreateI. It walks every tab's panels whose source
        /// title matches the plug-in panel and records each separator found, all with this item's
        /// id. Each call registers every separator present at that moment: after the first
        /// separator it adds one entry, and after the second it adds two.
        /// </summary>
        private static void CheckSeperatorExistAfterItem(JToken item, string key, RibbonPanel ribbonPanel)
        {
            if (item[key].ToString().Equals("1"))
            {
                ribbonPanel.AddSeparator();
                foreach (var i in _ribbon_control.Tabs)
                {
                    if (i is RibbonTab ribbon)
                    {
                        foreach (var j in ribbon.Panels)
                        {
                            if (j.Source.Title.ToString().Equals(PlugIn_Info.Panel_Name))
                            {
                                foreach (var k in j.Source.Items)
                                {
                                    if (k is RibbonSeparator ribbonSeparator)
                                    {
                                        PlugInButtons plugInButton = new PlugInButtons()
                                        {
                                            id = item["id"].ToString(),
                                            ribbonSeparator = ribbonSeparator,
                                            Constructer = "RibbonSeparator",
                                            is_enabled = "1",
                                            currentstatus = true,
                                        };
                                        Buttons.AllButtons.Add(plugInButton);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing when button_url is empty. Otherwise the URL is stored as the video address
        /// when the label is exactly "Video", or as the guide address when it is exactly "Pdf". Any
        /// other label leaves both untouched.
        /// </summary>
        private void GetUrls(JToken btn)
        {
            if (btn[$"button_url"].ToString().Length > 0)
            {
                if (btn[$"button_text"].ToString().Equals("Video"))
                {
                    Busbar_2025.App.Video = btn[$"button_url"].ToString();
                }
                else if (btn[$"button_text"].ToString().Equals("Pdf"))
                {
                    Busbar_2025.App.Guide = btn[$"button_url"].ToString();
                }
            }
        }
        /// <summary>
        /// Reads the selected entry's text as a pipe-separated record and copies its first seven
        /// fields into the shared product settings on Buttons. For example, "G|C|M|IP|A|K|L" sets
        /// the group to "G" and the line name to "L". Texts with fewer than seven fields, or with
        /// no pipe at all, change nothing, extra fields are ignored, and any exception is
        /// swallowed.
        /// </summary>
        private void ComboboxItemSelected(object sender, ComboBoxCurrentChangedEventArgs e)
        {
            try
            {
                string text = ((ComboBox)sender).Current.ItemText.ToString();
                if (text.Length > 0)
                {
                    if (text.Contains('|'))
                    {
                        var values = text.ToString().Split('|');
                        if (values.Length >= 7)
                        {
                            Buttons.MaingGroupName = values[0];
                            Buttons.ProductCode = values[1];
                            Buttons.ProductMaterial = values[2];
                            Buttons.ProductIPRate = values[3];
                            Buttons.ProductAmpere = values[4];
                            Buttons.ProductConductor = values[5];
                            Buttons.ProductLineName = values[6];
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Adds a separator, a three-item stack, and a second separator after the Build button. The
        /// stack holds the active-project button, a project-info dropdown with four detail buttons,
        /// and an empty combobox. Every control starts disabled and is registered with is_enabled
        /// "0". The internal names given here are the ones UpdateActiveProjectUI searches for, so
        /// changing them breaks that refresh.
        /// </summary>
        private void CombinationInfoCreation(RibbonPanel ribbonPanel)
        {
            ribbonPanel.AddSeparator();

            // Create Active Project button first
            var projectButtonString = ActiveProject.HasSelection ? $"Active Project: {ActiveProject.Name}" : "Active Project: [Not Selected]";
            // The command class name is written out in full, unlike the JSON-driven buttons, which
            // build it from button_cs.
            var projectButtonData = new PushButtonData("projectButton", projectButtonString, typeof(Busbar_2025.App).Assembly.Location, $"Busbar_2025.Commands.App.UI.OpenActiveProjects");

            // Create Project Info dropdown button
            var projectInfoData = new PulldownButtonData("projectInfo", ActiveProject.HasSelection ? ActiveProject.Name : "Project Informations");

            // Create production type combobox
            var comboBoxData = new ComboBoxData("comboBox");

            try
            {
                // Tooltip errors are swallowed, so a failure here never stops the stack from being
                // created.
                projectButtonData.ToolTip = $"Select target project for VELVEREN Busbar Plug-In";
                projectButtonData.LongDescription = $"Click to select which Revit project you want to use the VELVEREN Busbar Plug-In with.";

                projectInfoData.ToolTip = $"View selected project information";
                projectInfoData.LongDescription = $"Display detailed information about the currently selected project.";
            }
            catch (Exception _er)
            { }

            // Add stacked items: Project button, ProjectInfo dropdown, and Combobox
            IList<RibbonItem> list = ribbonPanel.AddStackedItems(projectButtonData, projectInfoData, comboBoxData);

            // Configure project button
            PushButton projectButton = list[0] as PushButton;
            // Disabled at creation. It is registered so that other code working through
            // Buttons.AllButtons can find and toggle it later.
            projectButton.Enabled = false;
            PlugInButtons stacked_buttons1 = new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectButton as PushButton,
                name = $"{projectButton.Name}",
                text = $"{projectButton.ItemText}",
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(stacked_buttons1);

            // Configure combobox
            ComboBox comboBox = list[2] as ComboBox;
            // The combobox gets its label and tooltip after creation, and no members are added to
            // it here.
            comboBox.ItemText = $"Busbar Line Configurations";
            comboBox.ToolTip = $"Select created busbar line configuration";
            comboBox.LongDescription = $"Choose from your previously created busbar line configurations.";
            (comboBox as ComboBox).CurrentChanged += ComboboxItemSelected;
            comboBox.Enabled = false;
            PlugInButtons stacked_buttons2 = new PlugInButtons()
            {
                Constructer = "ComboBoxData",
                ComboBox = comboBox as ComboBox,
                name = $"{comboBox.Name}",
                text = $"{comboBox.ItemText}",
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(stacked_buttons2);

            // The dropdown is list[1] because of the order the three data objects were passed to
            // AddStackedItems.
            PulldownButton pullDownButton = list[1] as PulldownButton;
            pullDownButton.Enabled = false;

            // Add individual project info buttons
            var projectNoData = new PushButtonData("projectNo", ActiveProject.HasSelection ? $"Project No: {ActiveProject.Number}" : "Project No: [Not Available]", typeof(Busbar_2025.App).Assembly.Location, "Busbar_2025.Commands.App.UI.EmptyCommand");
            var projectNameData = new PushButtonData("projectName", ActiveProject.HasSelection ? $"Project Name: {ActiveProject.Name}" : "Project Name: [Not Available]", typeof(Busbar_2025.App).Assembly.Location, "Busbar_2025.Commands.App.UI.EmptyCommand");

            // Uses the same comma rule as UpdateActiveProjectUI, so the initial label matches what
            // a later refresh produces.
            string locationText = ActiveProject.HasSelection 
                ? $"Location: {ActiveProject.City}{(string.IsNullOrEmpty(ActiveProject.City) || string.IsNullOrEmpty(ActiveProject.Country) ? "" : ", ")}{ActiveProject.Country}"
                : "Location: [Not Available]";
            var projectLocationData = new PushButtonData("projectLocation", locationText, typeof(Busbar_2025.App).Assembly.Location, "Busbar_2025.Commands.App.UI.EmptyCommand");
            var projectDateData = new PushButtonData("projectDate", ActiveProject.HasSelection ? $"Created: {ActiveProject.CreatedAt}" : "Created: [Not Available]", typeof(Busbar_2025.App).Assembly.Location, "Busbar_2025.Commands.App.UI.EmptyCommand");

            // Each detail button is disabled and registered right after being added to the
            // dropdown, and its initial text follows the current project selection.
            PushButton projectNoButton = pullDownButton.AddPushButton(projectNoData);
            projectNoButton.Enabled = false;
            Buttons.AllButtons.Add(new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectNoButton,
                name = projectNoButton.Name,
                text = projectNoButton.ItemText,
                is_enabled = "0", currentstatus = false
            });

            PushButton projectNameButton = pullDownButton.AddPushButton(projectNameData);
            projectNameButton.Enabled = false;
            Buttons.AllButtons.Add(new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectNameButton,
                name = projectNameButton.Name,
                text = projectNameButton.ItemText,
                is_enabled = "0", currentstatus = false
            });

            PushButton projectLocationButton = pullDownButton.AddPushButton(projectLocationData);
            projectLocationButton.Enabled = false;
            Buttons.AllButtons.Add(new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectLocationButton,
                name = projectLocationButton.Name,
                text = projectLocationButton.ItemText,
                is_enabled = "0", currentstatus = false
            });

            PushButton projectDateButton = pullDownButton.AddPushButton(projectDateData);
            projectDateButton.Enabled = false;
            Buttons.AllButtons.Add(new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectDateButton,
                name = projectDateButton.Name,
                text = projectDateButton.ItemText,
                is_enabled = "0", currentstatus = false
            });

            // The dropdown is registered last, after its four detail buttons.
            Buttons.AllButtons.Add(new PlugInButtons()
            {
                Constructer = "PulldownButtonData",
                pulldownButton = pullDownButton as PulldownButton,
                name = $"{pullDownButton.Name}",
                text = $"{pullDownButton.ItemText}",
                is_enabled = "0",
                currentstatus = false
            });

            // Closes the group with a separator so the controls that follow are set apart from it.
            ribbonPanel.AddSeparator();
        }
        /// <summary>
        /// Records the text of the ribbon element the user activated in
        /// InterfaceItems.ClickedButtonsName, but skips split buttons by checking the runtime type
        /// name. Events with no item or no item id are ignored, and any exception while reading the
        /// text is swallowed.
        /// </summary>
        private void ComponentManager_UIElementActivated(object sender, UIElementActivatedEventArgs e)
        {
            if (e != null && e.Item != null && e.Item.Id != null)
            {
                try
                {
                    if (!e.Item.GetType().Name.Equals("RibbonSplitButton"))
                    {
                        InterfaceItems.ClickedButtonsName = e.Item.Text.ToString();
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
