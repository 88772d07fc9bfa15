/*
 * Builds the plug-in's Revit ribbon panel from a JSON button list and records every created
 * control in the Buttons.AllButtons registry. CreateI creates the tab if needed and skips all
 * building when the panel already exists. Otherwise it walks the buttons sorted by sort_index,
 * queuing small stacked buttons in groups of up to three and flushing them before any larger
 * control so the panel order matches the sort. Pulldown and split buttons take their children from
 * the same JSON by parent id, and the button labelled Build triggers the project group built by
 * CombinationInfoCreation. The static _ribbon_control must be set by CreateI before the separator
 * helper walks the ribbon, and UpdateActiveProjectUI later finds the project controls by the fixed
 * names given them here.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Busbar_2019_2020_2021.RevitWebSupportEntegration;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Windows.Media.Imaging;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Ink;
using System.Windows.Media;
using RibbonPanel = Autodesk.Revit.UI.RibbonPanel;
using ComboBox = Autodesk.Revit.UI.ComboBox;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Holds the Revit application handle used to create the tab and panel, while the ribbon
    /// reference and first label are static so the static helpers and later calls can reach them.
    /// </summary>
    internal class CreateInterface
    {
        /// <summary>
        /// Label of the first standalone push button placed by CreateI, with the escape sequence
        /// already turned into a line break. It is set only while empty, so later calls keep the
        /// first value, and it is handed to Helper.CloseInterface at the end of CreateI.
        /// </summary>
        public static string first_item = string.Empty;
        /// <summary>
        /// Assigned at the start of CreateI from ComponentManager.Ribbon;
        /// CheckSeperatorExistAfterItem walks it, so that helper needs CreateI to have assigned it
        /// first.
        /// </summary>
        public static RibbonControl _ribbon_control = null;
        /// <summary>
        /// Used to create the tab and the panel, while the lookup of existing panels goes through
        /// App.uiapp2 instead.
        /// </summary>
        private UIControlledApplication application { get; set; }
        public CreateInterface(UIControlledApplication _application) { application = _application; }
        /// <summary>
        /// Turns the literal backslash-r-backslash-n text stored in the JSON labels into a real
        /// line break, so a label such as Line\r\nSetup written that way shows on two rows. Text
        /// without that sequence is returned unchanged, and a null input throws.
        /// </summary>
        private string CheckItemLenght(string input)
        {
            string returnItem = string.Empty;
            if (input.Contains("\\r\\n"))
            {
                returnItem = input.Replace("\\r\\n", Environment.NewLine);
            }
            else { returnItem = input.ToString(); }
            return returnItem;
        }
        /// <summary>
        /// Builds the panel in one pass and registers each created control with its id, name,
        /// label, raw enable string and a bool that is true only when enable is exactly 1. A
        /// failure inside a button's own try block shows a dialog and the loop moves on to the next
        /// entry. A failure outside those blocks ends the whole build at the outer handler.
        /// </summary>
        public void CreateI()
        {
            try
            {
                // Kept in the static field so CheckSeperatorExistAfterItem and ColoriseTab can
                // search the live ribbon.
                _ribbon_control = ComponentManager.Ribbon;
                Autodesk.Windows.RibbonTab ribbonTab = _ribbon_control.FindTab(PlugIn_Info.Tab_Name);
                // The tab is created only when the ribbon has none with this name, so an existing
                // tab is reused.
                if (ribbonTab == null) { application.CreateRibbonTab(PlugIn_Info.Tab_Name); }
                // Stays true unless a panel with the plug-in's panel name is already on the tab;
                // in that case nothing is built, and only CloseInterface runs.
                var iscreatedthisRibbonTab = true;
                // Existing panels are read from the tab by name to see whether the plug-in panel
                // was already added.
                var panels = Busbar_2019_2020_2021.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name);
                foreach (var panel in panels)
                {
                    // The comparison is exact on Name, and the first match stops the scan.
                    if (panel.Name == PlugIn_Info.Panel_Name) { iscreatedthisRibbonTab = false; break; }
                }
                if (iscreatedthisRibbonTab)
                {
                    RibbonPanel currentPanel = application.CreateRibbonPanel(PlugIn_Info.Tab_Name, PlugIn_Info.Panel_Name);
                    Helper.GetGeneralValues();
                    // Queue of stacked small buttons waiting to be placed. It is kept
                    // index-aligned with btnItems, which holds their JSON so each can be
                    // registered once Revit returns the created items.
                    List<RibbonItemData> ribbonItems = new List<RibbonItemData>();
                    List<JToken> btnItems = new List<JToken>();
                    // Sorts by sort_index read as an integer. A missing or non-numeric value
                    // parses to 0, so such buttons come first, and OrderBy keeps JSON order for
                    // ties. Example: indexes 3, x, 1 give the order x, 1, 3.
                    var sortedJsonElements = ImportantJsons.interfacebuttons["Busbar_PlugIn_Buttons"].OrderBy(item => { int.TryParse(item["sort_index"]?.ToString(), out int value); return value; }).ToList();
                    foreach (var btn in sortedJsonElements)
                    {
                        // Push buttons take this branch and pulldowns the next; every other
                        // constructor value is built as a split button.
                        if (btn["button_constructor"].ToString().Equals("PushButtonData"))
                        {
                            if (btn["button_constructor"].ToString().Equals("PushButtonData"))
                            {
                                // Only status 1 entries are built as regular push buttons. Entries
                                // with any other status go to the else branch, where only three
                                // specific labels produce a button.
                                if (btn["status"].ToString().Equals("1"))
                                {
                                    try
                                    {
                                        // Only top-level entries are placed here. Entries with a
                                        // parent id are children that the pulldown and split
                                        // branches add under their parent, so they are skipped in
                                        // this pass.
                                        if (btn["buttons_parent_id"].ToString().Length.Equals(0))
                                        {
                                            // The command class is named by string inside this
                                            // assembly, so button_cs must match a class in the
                                            // Commands.App.UI namespace.
                                            PushButtonData pushButton1 = new PushButtonData(btn["button_name"].ToString(), CheckItemLenght(btn["button_text"].ToString()), typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI." + btn["button_cs"].ToString())
                                            {
                                                Image = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage(),
                                                LargeImage = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage()
                                            };
                                            ContextualHelp ch1 = new ContextualHelp(ContextualHelpType.Url, btn["ContextualHelpUrl"].ToString());
                                            pushButton1.SetContextualHelp(ch1);
                                            pushButton1.ToolTip = btn["ToolTip"].ToString();
                                            pushButton1.LongDescription = btn["LongDescription"].ToString();
                                            // Arrange items regarding from them IsStackedItem
                                            if (ButtonIsRibbonItem(btn, "isStackedItem"))
                                            {
                                                var imageUrl = btn["button_picture"].ToString();
                                                // ResizeImage downloads the picture again as a 16 by
                                                // 16 image so it fits a stack row, replacing the
                                                // small image set in the initializer; LargeImage
                                                // stays at full size.
                                                pushButton1.Image = ResizeImage(imageUrl, 16, 16);
                                                ribbonItems.Add(pushButton1);
                                                btnItems.Add(btn);
                                                // Three queued entries fill a stack, so they are
                                                // placed at once and the queue is cleared. This
                                                // keeps the queue below three whenever any other
                                                // path flushes it. Example: stacked A, B and C form
                                                // one stack, and a fourth stacked entry D starts a
                                                // new queue.
                                                if (ribbonItems.Count.Equals(3))
                                                {
                                                    var items = currentPanel.AddStackedItems(ribbonItems[0], ribbonItems[1], ribbonItems[2]);
                                                    // AddStackedItems returns the created items in the
                                                    // order given, so index i pairs each created button
                                                    // with btnItems[i].
                                                    for (var i = 0; i < 3; i++)
                                                    {
                                                        PlugInButtons PB = new PlugInButtons();
                                                        PB.id = btnItems[i]["id"].ToString();
                                                        PB.name = btnItems[i]["button_name"].ToString();
                                                        PB.text = CheckItemLenght(btnItems[i]["button_text"].ToString());
                                                        PB.is_enabled = btnItems[i]["enable"].ToString();
                                                        PB.currentstatus = btnItems[i]["enable"].ToString().Equals("1");
                                                        PB.Constructer = "StackedButton";
                                                        PB.PushButton = items[i] as PushButton;
                                                        Buttons.AllButtons.Add(PB);
                                                    }
                                                    // The separator flag is read only from the last
                                                    // entry of the stack, so only that entry's
                                                    // hasSeperatorAfter counts for the group.
                                                    CheckSeperatorExistAfterItem(btnItems.Last(), "hasSeperatorAfter", currentPanel);
                                                    ribbonItems.Clear();
                                                    btnItems.Clear();
                                                }
                                                continue;
                                            }
                                            else
                                            {
                                                // A standalone button flushes any pending stack
                                                // first so earlier stacked entries keep their place.
                                                // Two queued entries become a two-row stack, and a
                                                // single one becomes a normal button.
                                                if (ribbonItems.Count.Equals(2))
                                                {
                                                    var items = currentPanel.AddStackedItems(ribbonItems[0], ribbonItems[1]);
                                                    for (var i = 0; i < 2; i++)
                                                    {
                                                        PlugInButtons PB = new PlugInButtons();
                                                        PB.id = btnItems[i]["id"].ToString();
                                                        PB.name = btnItems[i]["button_name"].ToString();
                                                        PB.text = CheckItemLenght(btnItems[i]["button_text"].ToString());
                                                        PB.is_enabled = btnItems[i]["enable"].ToString();
                                                        PB.currentstatus = btnItems[i]["enable"].ToString().Equals("1");
                                                        PB.Constructer = "StackedButton";
                                                        PB.PushButton = items[i] as PushButton;
                                                        Buttons.AllButtons.Add(PB);
                                                    }
                                                    CheckSeperatorExistAfterItem(btnItems.Last(), "hasSeperatorAfter", currentPanel);
                                                    ribbonItems.Clear();
                                                    btnItems.Clear();
                                                }
                                                else if (ribbonItems.Count.Equals(1))
                                                {
                                                    currentPanel.AddItem(ribbonItems[0]);
                                                    PlugInButtons stackedButton = new PlugInButtons();
                                                    stackedButton.id = btnItems[0]["id"].ToString();
                                                    stackedButton.name = btnItems[0]["button_name"].ToString();
                                                    stackedButton.text = CheckItemLenght(btnItems[0]["button_text"].ToString());
                                                    stackedButton.is_enabled = btnItems[0]["enable"].ToString();
                                                    stackedButton.currentstatus = btnItems[0]["enable"].ToString().Equals("1");
                                                    stackedButton.Constructer = "PushButtonData";
                                                    // The result of AddItem is not kept, so the item
                                                    // just added is fetched back as the panel's last
                                                    // item.
                                                    stackedButton.PushButton = currentPanel.GetItems().Last() as PushButton;
                                                    Buttons.AllButtons.Add(stackedButton);
                                                    CheckSeperatorExistAfterItem(btnItems.Last(), "hasSeperatorAfter", currentPanel);
                                                    ribbonItems.Clear();
                                                    btnItems.Clear();
                                                }
                                            }
                                            // Add generic ribbon items
                                            currentPanel.AddItem(pushButton1);
                                            // boolstatus becomes the registry's current state and
                                            // is true only when enable is exactly 1; the raw
                                            // string is stored alongside it.
                                            bool boolstatus = false;
                                            if (btn["enable"].ToString().Equals("1")) { boolstatus = true; }
                                            PlugInButtons PlugInButton = new PlugInButtons();
                                            PlugInButton.id = btn["id"].ToString();
                                            PlugInButton.name = btn["button_name"].ToString();
                                            PlugInButton.text = CheckItemLenght(btn["button_text"].ToString());
                                            PlugInButton.is_enabled = btn["enable"].ToString();
                                            PlugInButton.currentstatus = boolstatus;
                                            // Constructer keeps the raw JSON value, here
                                            // PushButtonData, while queued entries are marked
                                            // StackedButton.
                                            PlugInButton.Constructer = btn["button_constructor"].ToString();
                                            PlugInButton.PushButton = currentPanel.GetItems().Last() as PushButton;
                                            Buttons.AllButtons.Add(PlugInButton);
                                            // Only the first standalone button sets first_item.
                                            // Stacked buttons never do, because they leave the
                                            // loop at the continue above.
                                            if (first_item.Length.Equals(0)) { first_item = CheckItemLenght(btn["button_text"].ToString()); }
                                            // The project controls are inserted right after the
                                            // button whose converted label is exactly Build. If no
                                            // entry has that label, they are never created.
                                            if (CheckItemLenght(btn["button_text"].ToString()).ToString().Equals("Build"))
                                            {
                                                CombinationInfoCreation(currentPanel);
                                            }
                                            // This check runs after the project group, so a
                                            // separator requested by the Build entry follows that
                                            // group's own closing separator.
                                            CheckSeperatorExistAfterItem(btn, "hasSeperatorAfter", currentPanel);
                                        }
                                    }
                                    catch (Exception ex)
                                    { LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
                                }
                                else
                                {
                                    // These three entries are placed regardless of their enable
                                    // flag and registered with current state true. Their panel
                                    // labels turn the escape sequence into a space, but the
                                    // registry text keeps a line break. Pending stacked entries
                                    // are not flushed first, so a queued stack lands after them.
                                    // An exception here reaches only the outer handler.
                                    if (btn["button_text_clear"].ToString().Equals("SAP Export"))
                                    {
                                        // Each of these buttons is built only when its
                                        // GetUserInformations check returns true; otherwise the
                                        // entry is skipped without a message.
                                        if (GetUserInformations.SAP_Authority())
                                        {
                                            // Each of these entries resolves its command in a
                                            // different namespace, so button_cs must name a class
                                            // there.
                                            PushButtonData pushButton2 = new PushButtonData(btn["button_name"].ToString(), btn["button_text"].ToString().Replace("\\r\\n", " "), typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.SapExport." + btn["button_cs"].ToString())
                                            {
                                                Image = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage(),
                                                LargeImage = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage()
                                            };
                                            ContextualHelp ch2 = new ContextualHelp(ContextualHelpType.Url, btn["ContextualHelpUrl"].ToString());
                                            pushButton2.SetContextualHelp(ch2);
                                            pushButton2.ToolTip = btn["ToolTip"].ToString();
                                            pushButton2.LongDescription = btn["LongDescription"].ToString();
                                            currentPanel.AddItem(pushButton2);
                                            PlugInButtons pl = new PlugInButtons();
                                            pl.id = btn["id"].ToString();
                                            pl.PushButton = currentPanel.GetItems().Last() as PushButton;
                                            pl.Constructer = btn["button_constructor"].ToString();
                                            pl.name = btn["button_name"].ToString();
                                            pl.text = CheckItemLenght(btn["button_text"].ToString());
                                            pl.is_enabled = btn["enable"].ToString();
                                            pl.currentstatus = true;
                                            Buttons.AllButtons.Add(pl);
                                        }
                                    }
                                    else if (btn["button_text_clear"].ToString().Equals("EasyBusbar"))
                                    {
                                        if (GetUserInformations.HasEasyBusbarAuthority())
                                        {
                                            PushButtonData easycreate = new PushButtonData(btn["button_name"].ToString(), btn["button_text"].ToString().Replace("\\r\\n", " "), typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.EasyBusbarEntegration." + btn["button_cs"].ToString())
                                            {
                                                Image = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage(),
                                                LargeImage = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage()
                                            };
                                            ContextualHelp ch2 = new ContextualHelp(ContextualHelpType.Url, btn["ContextualHelpUrl"].ToString());
                                            easycreate.SetContextualHelp(ch2);
                                            easycreate.ToolTip = btn["ToolTip"].ToString();
                                            easycreate.LongDescription = btn["LongDescription"].ToString();
                                            currentPanel.AddItem(easycreate);
                                            PlugInButtons pl = new PlugInButtons();
                                            pl.id = btn["id"].ToString();
                                            pl.PushButton = currentPanel.GetItems().Last() as PushButton;
                                            pl.Constructer = btn["button_constructor"].ToString();
                                            pl.name = btn["button_name"].ToString();
                                            pl.text = CheckItemLenght(btn["button_text"].ToString());
                                            pl.is_enabled = btn["enable"].ToString();
                                            pl.currentstatus = true;
                                            Buttons.AllButtons.Add(pl);
                                        }
                                    }
                                    else if (btn["button_text_clear"].ToString().Equals("ImportSupport"))
                                    {
                                        if (GetUserInformations.HasSupportAuthority())
                                        {
                                            PushButtonData pushButton3 = new PushButtonData(btn["button_name"].ToString(), btn["button_text"].ToString().Replace("\\r\\n", " "), typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.RevitWebSupportEntegration." + btn["button_cs"].ToString())
                                            {
                                                Image = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage(),
                                                LargeImage = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage()
                                            };
                                            ContextualHelp ch3 = new ContextualHelp(ContextualHelpType.Url, btn["ContextualHelpUrl"].ToString());
                                            pushButton3.SetContextualHelp(ch3);
                                            pushButton3.ToolTip = btn["ToolTip"].ToString();
                                            pushButton3.LongDescription = btn["LongDescription"].ToString();
                                            currentPanel.AddItem(pushButton3);
                                            PlugInButtons pl = new PlugInButtons();
                                            pl.id = btn["id"].ToString();
                                            pl.PushButton = currentPanel.GetItems().Last() as PushButton;
                                            pl.Constructer = btn["button_constructor"].ToString();
                                            pl.name = btn["button_name"].ToString();
                                            pl.text = CheckItemLenght(btn["button_text"].ToString());
                                            pl.is_enabled = btn["enable"].ToString();
                                            pl.currentstatus = true;
                                            Buttons.AllButtons.Add(pl);
                                        }
                                    }
                                }
                            }
                        }
                        else if (btn["button_constructor"].ToString().Equals("PulldownButtonData"))
                        {
                            // Pulldowns follow the same status rule as push buttons but get only a
                            // large image.
                            if (btn["status"].ToString().Equals("1"))
                            {
                                try
                                {
                                    PulldownButtonData pulldownButtonData = new PulldownButtonData(btn["button_name"].ToString(), CheckItemLenght(btn["button_text"].ToString()))
                                    { LargeImage = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage() };
                                    ContextualHelp ch4 = new ContextualHelp(ContextualHelpType.Url, btn["ContextualHelpUrl"].ToString());
                                    pulldownButtonData.SetContextualHelp(ch4);
                                    pulldownButtonData.ToolTip = btn["ToolTip"].ToString();
                                    pulldownButtonData.LongDescription = btn["LongDescription"].ToString();
                                    // Pending stacked entries are placed before the pulldown so
                                    // the panel order matches the sorted order.
                                    AddPendingStackedItems(ribbonItems, btnItems, currentPanel);
                                    var pulldownButton = currentPanel.AddItem(pulldownButtonData) as PulldownButton;
                                    // The separator check comes before the children because the
                                    // children go inside the pulldown, not on the panel.
                                    CheckSeperatorExistAfterItem(btn, "hasSeperatorAfter", currentPanel);
                                    // Children are searched in the unsorted JSON order, so the
                                    // menu order follows the file rather than sort_index. Only
                                    // children with status 1 are added.
                                    foreach (JToken menu in ImportantJsons.interfacebuttons["Busbar_PlugIn_Buttons"])
                                    {
                                        if (btn["id"].ToString().Equals(menu["buttons_parent_id"].ToString()))
                                        {
                                            if (menu["status"].ToString().Equals("1"))
                                            {
                                                PushButtonData pushButtonData = new PushButtonData(menu["button_name"].ToString(), menu["button_text"].ToString().Replace("\\r\\n", " "), typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI." + menu["button_cs"].ToString());
                                                var pushbutton_from_pulldown = pulldownButton.AddPushButton(pushButtonData);
                                                pushbutton_from_pulldown.Image = Helper.InterfaceWebRequest(menu["button_picture"].ToString()).ConvertFromImage();
                                                pushbutton_from_pulldown.LargeImage = Helper.InterfaceWebRequest(menu["button_picture"].ToString()).ConvertFromImage();
                                                ContextualHelp ch5 = new ContextualHelp(ContextualHelpType.Url, menu["ContextualHelpUrl"].ToString());
                                                pushbutton_from_pulldown.SetContextualHelp(ch5);
                                                pushbutton_from_pulldown.ToolTip = btn["ToolTip"].ToString();
                                                pushbutton_from_pulldown.LongDescription = btn["LongDescription"].ToString();
                                                // Child entries labelled Video or Pdf also store
                                                // their URL in App.
                                                GetUrls(menu);
                                                bool bl = false;
                                                if (menu["enable"].ToString().Equals("1")) { bl = true; }
                                                PlugInButtons PlugInButton = new PlugInButtons()
                                                {
                                                    id = menu["id"].ToString(),
                                                    PushButton = pushbutton_from_pulldown,
                                                    Constructer = menu["button_constructor"].ToString(),
                                                    name = menu["button_name"].ToString(),
                                                    text = CheckItemLenght(menu["button_text"].ToString()),
                                                    is_enabled = menu["enable"].ToString(),
                                                    currentstatus = bl
                                                };
                                                Buttons.AllButtons.Add(PlugInButton);
                                            }
                                        }
                                    }
                                    // The pulldown itself is registered after its children, in the
                                    // pulldownButton slot rather than PushButton.
                                    bool boolstatus = false;
                                    if (btn["enable"].ToString().Equals("1")) { boolstatus = true; }
                                    PlugInButtons PlugInButton1 = new PlugInButtons()
                                    {
                                        id = btn["id"].ToString(),
                                        pulldownButton = pulldownButton,
                                        Constructer = btn["button_constructor"].ToString(),
                                        name = btn["button_name"].ToString(),
                                        text = CheckItemLenght(btn["button_text"].ToString()),
                                        is_enabled = btn["enable"].ToString(),
                                        currentstatus = boolstatus
                                    };
                                    Buttons.AllButtons.Add(PlugInButton1);
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }

                            }
                        }
                        else
                        {
                            if (btn["status"].ToString().Equals("1"))
                            {
                                try
                                {
                                    // Split button labels are used as given, without the escape
                                    // conversion used elsewhere.
                                    SplitButtonData splitButtonData = new SplitButtonData(btn["button_name"].ToString(), btn["button_text"].ToString());
                                    // Pending stacked entries are flushed so they land before the
                                    // split button.
                                    AddPendingStackedItems(ribbonItems, btnItems, currentPanel);
                                    SplitButton splitButton = currentPanel.AddItem(splitButtonData) as SplitButton;
                                    splitButton.Image = Helper.InterfaceWebRequest(btn["button_picture"].ToString()).ConvertFromImage();
                                    CheckSeperatorExistAfterItem(btn, "hasSeperatorAfter", currentPanel);
                                    // Every child whose parent id matches is added here with no
                                    // status check, in JSON file order.
                                    foreach (JToken product in ImportantJsons.interfacebuttons["Busbar_PlugIn_Buttons"])
                                    {
                                        if (btn["id"].ToString().Equals(product["buttons_parent_id"].ToString()))
                                        {
                                            PushButtonData pushButtonData = new PushButtonData(product["button_name"].ToString(), CheckItemLenght(product["button_text"].ToString()), typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI." + product["button_cs"].ToString());
                                            pushButtonData.LargeImage = Helper.InterfaceWebRequest(product["button_picture"].ToString()).ConvertFromImage();
                                            pushButtonData.Image = Helper.InterfaceWebRequest(product["button_picture"].ToString()).ConvertFromImage();
                                            ContextualHelp ch6 = new ContextualHelp(ContextualHelpType.Url, product["ContextualHelpUrl"].ToString());
                                            pushButtonData.SetContextualHelp(ch6);
                                            pushButtonData.ToolTip = product["ToolTip"].ToString();
                                            pushButtonData.LongDescription = product["LongDescription"].ToString();
                                            splitButton.AddPushButton(pushButtonData);
                                        }

                                    }
                                    // The first child's label becomes the selected product and the
                                    // main group. A split button with no children throws on index
                                    // 0, and the catch below shows the error.
                                    Busbar_2019_2020_2021.App.selectedproduct = splitButton.GetItems()[0].ItemText;
                                    ProductStandarts.Main_Group = Busbar_2019_2020_2021.App.selectedproduct;
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                        }
                    }
                    // Flushes a stack of one or two entries left at the end of the list; a full
                    // stack of three never waits here.
                    AddPendingStackedItems(ribbonItems, btnItems, currentPanel);
                    Buttons.Close_or_Open_Buttons_RegardingToDatabase(false);
                    // The handler is attached only when the panel was built in this call, so a
                    // later call that finds the panel does not subscribe again.
                    ComponentManager.UIElementActivated += new EventHandler<UIElementActivatedEventArgs>(ComponentManager_UIElementActivated);
                    // Runs last so the panel it styles already exists in the underlying ribbon.
                    ColoriseTab(PlugIn_Info.Tab_Name, PlugIn_Info.Panel_Name, _ribbon_control);
                }
            }
            catch (Exception eX) { LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), eX.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
            // Runs after the try block, so it is reached on success, after a failed build, and
            // when the panel already existed.
            Helper.CloseInterface(first_item);
        }

        /// <summary>
        /// Refreshes the labels of the project controls made by CombinationInfoCreation, finding
        /// them in the registry by the fixed names projectButton, projectInfo, projectNo,
        /// projectName, projectLocation and projectDate. Missing controls are skipped and any
        /// exception is swallowed, so a call before the panel exists does nothing. The label
        /// formats repeat those in CombinationInfoCreation, so a change must be made in both
        /// places.
        /// </summary>
        public static void UpdateActiveProjectUI()
        {
            try
            {
                // Update the Active Project button text
                var activeProjectButton = Buttons.AllButtons.FirstOrDefault(b =>
                    b.PushButton != null && b.PushButton.Name == "projectButton");
                if (activeProjectButton?.PushButton != null)
                {
                    activeProjectButton.PushButton.ItemText = ActiveProject.HasSelection ?
                        $"Active Project: {ActiveProject.Name}" :
                        "Active Project: [Not Selected]";
                }


                // Update the Project Information pulldown button text
                var projectInfoButton = Buttons.AllButtons.FirstOrDefault(b =>
                    b.pulldownButton != null && b.pulldownButton.Name == "projectInfo");
                if (projectInfoButton?.pulldownButton != null)
                {
                    // The pulldown shows the project name alone, or its default title when no
                    // project is selected.
                    projectInfoButton.pulldownButton.ItemText = ActiveProject.HasSelection ?
                        $"{ActiveProject.Name}" :
                        "Project Informations";
                }

                // Update the sub-items of the pulldown (project details)
                var projectNoButton = Buttons.AllButtons.FirstOrDefault(b =>
                    b.PushButton != null && b.PushButton.Name == "projectNo")?.PushButton;
                var projectNameButton = Buttons.AllButtons.FirstOrDefault(b =>
                    b.PushButton != null && b.PushButton.Name == "projectName")?.PushButton;
                var projectLocationButton = Buttons.AllButtons.FirstOrDefault(b =>
                    b.PushButton != null && b.PushButton.Name == "projectLocation")?.PushButton;
                var projectDateButton = Buttons.AllButtons.FirstOrDefault(b =>
                    b.PushButton != null && b.PushButton.Name == "projectDate")?.PushButton;

                if (projectNoButton != null)
                    projectNoButton.ItemText = ActiveProject.HasSelection ?
                        $"Project No: {ActiveProject.Number}" : "Project No: [Not Available]";

                if (projectNameButton != null)
                    projectNameButton.ItemText = ActiveProject.HasSelection ?
                        $"Project Name: {ActiveProject.Name}" : "Project Name: [Not Available]";

                if (projectLocationButton != null)
                {
                    // The comma appears only when both City and Country are non-empty. Example:
                    // City X and Country Y give "Location: X, Y", an empty City gives "Location:
                    // Y", and both empty give "Location: ".
                    string locationText = ActiveProject.HasSelection ?
                        $"Location: {ActiveProject.City}" +
                        (!string.IsNullOrEmpty(ActiveProject.City) && !string.IsNullOrEmpty(ActiveProject.Country) ? ", " : "") +
                        $"{ActiveProject.Country}" :
                        "Location: [Not Available]";
                    projectLocationButton.ItemText = locationText;
                }

                if (projectDateButton != null)
                    projectDateButton.ItemText = ActiveProject.HasSelection ?
                        $"Created: {ActiveProject.CreatedAt}" : "Created: [Not Available]";
            }
            catch { }
        }
        /// <summary>
        /// Downloads the image at the URL and scales it to exactly width by height without keeping
        /// its aspect ratio, returning a WPF frame. Each call downloads and decodes again with no
        /// caching, and download or decode errors pass to the caller.
        /// </summary>
        public static BitmapSource ResizeImage(string imageUrl, int width, int height)
        {
            using (var client = new WebClient())
            {
                using (var stream = new MemoryStream(client.DownloadData(imageUrl)))
                {
                    using (var image = new System.Drawing.Bitmap(stream))
                    {
                        System.Drawing.Bitmap resizedImage = new System.Drawing.Bitmap(width, height);
                        using (var graphics = System.Drawing.Graphics.FromImage(resizedImage))
                        {
                            graphics.DrawImage(image, 0, 0, width, height);
                        }
                        using (var resizedStream = new MemoryStream())
                        {
                            resizedImage.Save(resizedStream, System.Drawing.Imaging.ImageFormat.Png);
                            // The PNG was just written, so the stream is rewound for the decoder
                            // to read it from the start.
                            resizedStream.Position = 0;

                            // OnLoad makes the frame decode all pixels now. The stream is disposed
                            // when the method returns, so a deferred load would have nothing left
                            // to read.
                            BitmapFrame frame = BitmapFrame.Create(resizedStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                            return frame;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Places whatever the stack queue holds, registers it, then clears both lists. Two queued
        /// entries become a two-row stack, and one becomes a normal button marked PushButtonData.
        /// CreateI flushes at three, so the queue never holds three when this runs.
        /// </summary>
        private static void AddPendingStackedItems(List<RibbonItemData> ribbonItems, List<JToken> btnItems, RibbonPanel currentPanel)
        {
            if (ribbonItems.Count.Equals(0)) { return; }
            bool stacked = ribbonItems.Count.Equals(2);
            IList<Autodesk.Revit.UI.RibbonItem> items = stacked ? currentPanel.AddStackedItems(ribbonItems[0], ribbonItems[1]) : new List<Autodesk.Revit.UI.RibbonItem> { currentPanel.AddItem(ribbonItems[0]) };
            for (var i = 0; i < items.Count; i++)
            {
                PlugInButtons PB = new PlugInButtons();
                PB.id = btnItems[i]["id"].ToString();
                PB.name = btnItems[i]["button_name"].ToString();
                // Same conversion as CheckItemLenght, written inline because this helper is
                // static.
                PB.text = btnItems[i]["button_text"].ToString().Replace("\\r\\n", Environment.NewLine);
                PB.is_enabled = btnItems[i]["enable"].ToString();
                PB.currentstatus = btnItems[i]["enable"].ToString().Equals("1");
                PB.Constructer = stacked ? "StackedButton" : "PushButtonData";
                PB.PushButton = items[i] as PushButton;
                Buttons.AllButtons.Add(PB);
            }
            // As with full stacks, only the last queued entry's separator flag is used.
            CheckSeperatorExistAfterItem(btnItems.Last(), "hasSeperatorAfter", currentPanel);
            ribbonItems.Clear();
            btnItems.Clear();
        }
        /// <summary>
        /// Returns true only when the value under key is the string 1; any other value gives false.
        /// A missing key throws on null, and the caller's catch reports it.
        /// </summary>
        private static bool ButtonIsRibbonItem(JToken item, string key)
        {
            if (item[key].ToString().Equals("1")) { return true; }
            else return false;
        }
        /// <summary>
        /// When the entry asks for a separator, adds one through the Revit API, then walks the
        /// underlying ribbon to register the separators of the plug-in's panel. Every separator
        /// found in that panel is registered under this entry's id on each call, so earlier
        /// separators are added again. Example: after the second separator call, the registry gains
        /// two entries, one for the new separator and one repeating the first.
        /// </summary>
        private static void CheckSeperatorExistAfterItem(JToken item, string key, RibbonPanel ribbonPanel)
        {
            if (item[key].ToString().Equals("1"))
            {
                ribbonPanel.AddSeparator();
                foreach (Autodesk.Windows.RibbonTab tab in _ribbon_control.Tabs)
                {
                    foreach (Autodesk.Windows.RibbonPanel panel in tab.Panels)
                    {
                        // The panel is matched by its Source title across all tabs, not only the
                        // plug-in tab.
                        if (panel.Source.Title.ToString().Equals(PlugIn_Info.Panel_Name))
                        {
                            foreach (Autodesk.Windows.RibbonItem ribbonItem in panel.Source.Items)
                            {
                                if (ribbonItem is Autodesk.Windows.RibbonSeparator)
                                {
                                    PlugInButtons PlugInButton = new PlugInButtons()
                                    {
                                        id = item["id"].ToString(),
                                        ribbonSeparator = ribbonItem as Autodesk.Windows.RibbonSeparator,
                                        Constructer = "RibbonSeparator",
                                        is_enabled = "1",
                                        currentstatus = true
                                    };
                                    Buttons.AllButtons.Add(PlugInButton);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gives the named panel on the named tab a horizontal grey-white-grey title bar gradient
        /// and lets it toggle orientation with a glide animation. Tab and panel are matched by
        /// Name, while the separator search uses the title; a name that matches nothing leaves the
        /// ribbon unchanged.
        /// </summary>
        private static void ColoriseTab(string tabname, string panelname, RibbonControl rb)
        {
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            // The start and end points run left to right at the same height, so the colour changes
            // only across the width: grey 224 at both edges and near-white 254 in the middle.
            linearGradientBrush.StartPoint = new System.Windows.Point(0.0, 0.0);
            linearGradientBrush.EndPoint = new System.Windows.Point(1.0, 0.0);

            linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(224, 224, 224), 0.0));
            linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(254, 254, 254), 0.5));
            linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(224, 224, 224), 1.0));


            foreach (Autodesk.Windows.RibbonTab tab in rb.Tabs)
            {
                if (tab.Name == tabname)
                {
                    foreach (Autodesk.Windows.RibbonPanel panel in tab.Panels)
                    {
                        if (panel.Source.Name.ToString() == panelname)
                        {
                            panel.CustomPanelTitleBarBackground = linearGradientBrush;
                            panel.CanToggleOrientation = true;
                            panel.AnimationMode = Autodesk.Internal.Windows.RibbonPanelAnimationMode.Glide;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stores a child entry's URL in App when its label is exactly Video or Pdf and its
        /// button_url is non-empty. Other labels are ignored, and a later matching child overwrites
        /// an earlier one.
        /// </summary>
        private void GetUrls(JToken btn)
        {
            if (btn["button_url"].ToString().Length > 0)
            {
                if (btn["button_text"].ToString().Equals("Video"))
                {
                    Busbar_2019_2020_2021.App.Video = btn["button_url"].ToString();
                }
                else if (btn["button_text"].ToString().Equals("Pdf"))
                {
                    Busbar_2019_2020_2021.App.Guide = btn["button_url"].ToString();
                }
            }
        }
        /// <summary>
        /// Reads the chosen combo item's text as pipe-separated fields and copies the first seven
        /// into the Buttons product fields in order. Text with no pipe or fewer than seven fields
        /// changes nothing, extra fields are ignored, and any exception is swallowed. Example:
        /// A|B|C|D|E|F|G sets MaingGroupName to A and so on through ProductLineName to G.
        /// </summary>
        private void ComboboxItemSelected(object sender, Autodesk.Revit.UI.Events.ComboBoxCurrentChangedEventArgs e)
        {
            try
            {
                string selectedItem = (sender as Autodesk.Revit.UI.ComboBox).Current.ItemText.ToString();
                if (selectedItem.Length > 0 && selectedItem.Contains('|'))
                {
                    string[] splitStr = selectedItem.Split('|');
                    if (splitStr.Length >= 7)
                    {
                        Buttons.MaingGroupName = splitStr[0];
                        Buttons.ProductCode = splitStr[1];
                        Buttons.ProductMaterial = splitStr[2];
                        Buttons.ProductIPRate = splitStr[3];
                        Buttons.ProductAmpere = splitStr[4];
                        Buttons.ProductConductor = splitStr[5];
                        Buttons.ProductLineName = splitStr[6];
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Adds the project group: a separator, a three-row stack of the active project button, a
        /// project info pulldown and a combo box, then four info rows inside the pulldown and a
        /// closing separator. All of these start disabled and are registered with is_enabled 0 and
        /// no id. Their names must stay as written because UpdateActiveProjectUI finds them by
        /// name.
        /// </summary>
        private void CombinationInfoCreation(RibbonPanel ribbonPanel)
        {
            ribbonPanel.AddSeparator();
            string projectButtonText = ActiveProject.HasSelection ? $"Active Project: {ActiveProject.Name}" : "Active Project: [Not Selected]";
            var pushButtonData = new PushButtonData("projectButton", projectButtonText, typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI.OpenActiveProjects");
            var pulldownButtonData = new PulldownButtonData("projectInfo", ActiveProject.HasSelection ? ActiveProject.Name : "Project Informations");
            var comboBoxData = new ComboBoxData("comboBox");
            // Icon and tooltip failures are ignored so a missing resource does not stop the group
            // from being built.
            try
            {
                pushButtonData.Image = Properties.Resources.project.ConvertFromImage();
                pushButtonData.ToolTip = "Select target project for VELVEREN Busbar Plug-In";
                pushButtonData.LongDescription = "Click to select which Revit project you want to use the VELVEREN Busbar Plug-In with.";

                pulldownButtonData.Image = Properties.Resources.info.ConvertFromImage();
                pulldownButtonData.ToolTip = "View selected project information";
                pulldownButtonData.LongDescription = "Display detailed information about the currently selected project.";
            }
            catch (Exception) { }
            // Stacked items from first created
            var RibbonItems = ribbonPanel.AddStackedItems(pushButtonData, pulldownButtonData, comboBoxData);
            // Configure the Active Project button
            var projectButton = RibbonItems[0] as PushButton;
            projectButton.Enabled = false;
            // Registered so UpdateActiveProjectUI can find this button by its name.
            PlugInButtons staticButton = new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectButton,
                name = projectButton.Name,
                text = projectButton.ItemText,
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(staticButton);
            // Configure the combobox
            var comboBox = RibbonItems[2] as ComboBox;
            comboBox.ItemText = "Busbar Line Configurations";
            comboBox.ToolTip = "Select created busbar line configuration";
            comboBox.LongDescription = "Choose from your previously created busbar line configurations.";
            // Selections update the product fields through ComboboxItemSelected. The box starts
            // disabled, and this method adds no items to it.
            comboBox.CurrentChanged += new EventHandler<Autodesk.Revit.UI.Events.ComboBoxCurrentChangedEventArgs>(ComboboxItemSelected);
            comboBox.Enabled = false;
            PlugInButtons comboBoxButton = new PlugInButtons()
            {
                Constructer = "ComboBoxData",
                ComboBox = comboBox,
                name = comboBox.Name,
                text = comboBox.ItemText,
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(comboBoxButton);
            // Configure the Project Information pulldown button
            var projectInfoButton = RibbonItems[1] as PulldownButton;
            projectInfoButton.Enabled = false;

            // Set up the pulldown menu items for project information
            string projectNoText = ActiveProject.HasSelection ? $"Project No: {ActiveProject.Number}" : "Project No: [Not Available]";
            // These texts repeat the formats in UpdateActiveProjectUI, which later rewrites them
            // from the same ActiveProject values.
            string projectNameText = ActiveProject.HasSelection ? $"Project Name: {ActiveProject.Name}" : "Project Name: [Not Available]";
            string locationText = ActiveProject.HasSelection ?
                $"Location: {ActiveProject.City}" +
                (!string.IsNullOrEmpty(ActiveProject.City) && !string.IsNullOrEmpty(ActiveProject.Country) ? ", " : "") +
                $"{ActiveProject.Country}" :
                "Location: [Not Available]";
            string createdDateText = ActiveProject.HasSelection ? $"Created: {ActiveProject.CreatedAt}" : "Created: [Not Available]";

            // All four rows share one command class and differ only in name and label.
            var projectNoButtonData = new PushButtonData("projectNo", projectNoText, typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI.EmptyCommand");
            var projectNameButtonData = new PushButtonData("projectName", projectNameText, typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI.EmptyCommand");
            var projectLocationButtonData = new PushButtonData("projectLocation", locationText, typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI.EmptyCommand");
            var projectDateButtonData = new PushButtonData("projectDate", createdDateText, typeof(Busbar_2019_2020_2021.App).Assembly.Location, "Busbar_2019_2020_2021.Commands.App.UI.EmptyCommand");

            try
            {
                // Add an icon
                var infoIcon = Properties.Resources.info.ConvertFromImage();
                // A single icon object is shared by the four rows.
                projectNoButtonData.Image = infoIcon;
                projectNameButtonData.Image = infoIcon;
                projectLocationButtonData.Image = infoIcon;
                projectDateButtonData.Image = infoIcon;
            }
            catch (Exception) { }

            // Add the info buttons to the pulldown menu
            var projectNoButton = projectInfoButton.AddPushButton(projectNoButtonData);
            projectNoButton.Enabled = false;
            PlugInButtons infoNo = new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectNoButton,
                name = projectNoButton.Name,
                text = projectNoButton.ItemText,
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(infoNo);

            var projectNameButton = projectInfoButton.AddPushButton(projectNameButtonData);
            projectNameButton.Enabled = false;
            PlugInButtons infoName = new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectNameButton,
                name = projectNameButton.Name,
                text = projectNameButton.ItemText,
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(infoName);

            var projectLocationButton = projectInfoButton.AddPushButton(projectLocationButtonData);
            projectLocationButton.Enabled = false;
            PlugInButtons infoLocation = new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectLocationButton,
                name = projectLocationButton.Name,
                text = projectLocationButton.ItemText,
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(infoLocation);

            var projectDateButton = projectInfoButton.AddPushButton(projectDateButtonData);
            projectDateButton.Enabled = false;
            PlugInButtons infoDate = new PlugInButtons()
            {
                Constructer = "PushButtonData",
                PushButton = projectDateButton,
                name = projectDateButton.Name,
                text = projectDateButton.ItemText,
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(infoDate);

            // The pulldown is registered after its rows, in the pulldownButton slot that
            // UpdateActiveProjectUI searches.
            PlugInButtons projectInfoPulldown = new PlugInButtons()
            {
                Constructer = "PulldownButtonData",
                pulldownButton = projectInfoButton,
                name = projectInfoButton.Name,
                text = projectInfoButton.ItemText,
                is_enabled = "0",
                currentstatus = false
            };
            Buttons.AllButtons.Add(projectInfoPulldown);
            // This separator and the opening one frame the group. The Build entry's own separator
            // check runs after this in CreateI.
            ribbonPanel.AddSeparator();
        }
        /// <summary>
        /// Records the label of each activated ribbon item in InterfaceItems.ClickedButtonsName,
        /// skipping split buttons. The handler does not check which tab or panel the item belongs
        /// to.
        /// </summary>
        private void ComponentManager_UIElementActivated(object sender, UIElementActivatedEventArgs e)
        {
            if (e != null)
            {
                if (e.Item != null)
                {
                    if (e.Item.Id != null)
                    {
                        try
                        {
                            // Split buttons are matched by their runtime type name, so activating
                            // one leaves the last recorded name unchanged. A null Text throws, and
                            // the catch swallows it.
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
    }
}
