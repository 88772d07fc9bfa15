using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Linq;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Manages the UI elements within a Revit plugin, providing methods for updating and managing UI components.
    /// </summary>
    public static class UI_Manager
    {
        /// <summary>
        /// Disables unnecessary buttons for the KD product group in the Revit UI. Only the product-related buttons will be enabled after the product is drawn.
        /// </summary>
        public static void DisableUnnessearyButtonsForKd()
        {
            // Stays 0 when Main_Group is neither checked name, the list is null, or no entry
            // matches.
            int clickCount = 0;

            // Determine the number of times the current product group has been clicked.
            if (ProductStandarts.Main_Group.Equals("E-LINE KD", StringComparison.OrdinalIgnoreCase))
            {
                // Main_Group is compared ignoring case, but the entry name must match in exact
                // case.
                clickCount = BuildClicks.productGroupsBuildCounts?
                    .FirstOrDefault(item => item.name != null && item.name.Equals("E-LINE KD") )?.clickCount ?? 0;
            }
            else if (ProductStandarts.Main_Group.Equals("E-LINE KD-III", StringComparison.OrdinalIgnoreCase))
            {
                clickCount = BuildClicks.productGroupsBuildCounts?
                    .FirstOrDefault(item => item.name != null && item.name.Equals("E-LINE KD-III"))?.clickCount ?? 0;
            }

            // List of button names to be disabled
            string[] buttonsToDisable = new string[]
            {
            "power", "split", "join", "sneutral", "sdirection", "ReplaceFeeder", "rline", "Shaft",
            "Voltage", "itemtr", "itempnlMaster", "itemOtherPnl", "reducer", "plfeeder", "transpotbox",
            "expansion", "fire", "pnlcon", "transformer", "transformerdry"
            };

            // Enable or disable all relevant buttons depending on the click count
            if (clickCount > 0)
            {
                // A group built at least once gets every button enabled first; the listed buttons
                // are still disabled by the loop below.
                Buttons.DisableOrEnableAllButtons(true);
            }
            else if (clickCount.Equals(0) && ProductStandarts.Main_Group.Contains("KD"))
            {
                // When clickCount is 0 and the group name lacks "KD", neither call runs and button
                // states are left as they were.
                Buttons.Close_or_Open_Buttons_RegardingToDatabase(false);
            }

            // Get all ribbon panels for the specified plugin tab
            var ribbonPanels = Busbar_2025.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name);
            var items = new System.Collections.Generic.List<RibbonItem>();

            // Iterate over each ribbon panel to find and disable unnecessary buttons
            foreach (var ribbonPanel in ribbonPanels)
            {
                // Only the plugin's own panel in the plugin tab is changed.
                if (ribbonPanel.Name == PlugIn_Info.Panel_Name)
                {
                    // Retrieve all items (buttons) from the ribbon panel
                    items = (System.Collections.Generic.List<RibbonItem>)ribbonPanel.GetItems();

                    // Iterate over each item and disable specified buttons
                    foreach (var item in items)
                    {
                        // Disable individual ribbon buttons if their name is in the list to disable
                        foreach (string button in buttonsToDisable)
                        {
                            // Names are compared case-sensitively with item.Name.
                            if (button.Equals(item.Name))
                            {
                                item.Enabled = false;
                                break;
                            }
                        }

                        // Handle PulldownButton items, disabling specified buttons within the pull-down menu
                        if (item is PulldownButton pullDownButton)
                        {
                            // Pull-down children are not returned by the panel's GetItems, so each
                            // one is checked here.
                            var pushButtons = pullDownButton.GetItems();
                            foreach (var pushButton in pushButtons)
                            {
                                foreach (string button in buttonsToDisable)
                                {
                                    if (button.Equals(pushButton.Name))
                                    {
                                        pushButton.Enabled = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables specific UI buttons based on the click count stored in the build clicks data.
        /// </summary>
        public static void EnableButtonsRegardingClickCount()
        {
            // Only products without "KD" in their name are handled. A group with zero builds
            // leaves the buttons unchanged.
            if (!Busbar_2025.App.selectedproduct.Contains("KD"))
            {
                // Iterate through all product group build counts
                for (int i = 0; i < BuildClicks.productGroupsBuildCounts.Count(); i++)
                {
                    // Requires an exact, case-sensitive name match with the selected product.
                    if (Busbar_2025.App.selectedproduct.Equals(BuildClicks.productGroupsBuildCounts[i].name))
                    {
                        if (BuildClicks.productGroupsBuildCounts[i].clickCount > 0)
                        {
                            // Enable or disable all buttons based on the click count
                            Buttons.DisableOrEnableAllButtons(true);
                            break; // Exit loop after updating the buttons
                        }
                    }
                }
            }
        }


        #region Others
        /// <summary>
        /// Resets specific TextBox prompt text based on the current state and selected product,
        /// but only if the product is KD type
        /// </summary>
        public static void RefreshTextBoxesForKd()
        {
            #region Handling TextBox prompt text if there is no product created before
            // Retrieve the click count for the current main product group
            int clickCounts = BuildClicks.productGroupsBuildCounts
                ?.FirstOrDefault(item => item.name != null && item.name.Contains("KD"))?.clickCount ?? 0;
            // The count comes from the first entry whose name contains "KD", not from the selected
            // group. A build of any such group therefore skips this reset.
            if (clickCounts.Equals(0))
            {
                // Loop through all buttons and reset text box prompts based on specific conditions
                for (int i = 0; i < Buttons.AllButtons.Count(); i++)
                {
                    // Only TextBoxData entries get their prompt and backing value reset.
                    if (Buttons.AllButtons[i].Constructer.Equals("TextBoxData"))
                    {
                        // Reset different prompt text based on the button's name
                        if (Buttons.AllButtons[i].name.Equals("TextBox1"))
                        {
                            Buttons.AllButtons[i].TextBox.PromptText = Language.Query("Main Product") + " : ";
                            Buttons.MaingGroupName = string.Empty;
                        }
                        else if (Buttons.AllButtons[i].name.Equals("TextBox2"))
                        {
                            Buttons.AllButtons[i].TextBox.PromptText = Language.Query("Material") + " : ";
                            Buttons.ProductMaterial = string.Empty;

                        }
                        else if (Buttons.AllButtons[i].name.Equals("TextBox3"))
                        {
                            Buttons.AllButtons[i].TextBox.PromptText = Language.Query("Ampere") + " : ";
                            Buttons.ProductAmpere = string.Empty;

                        }
                        else if (Buttons.AllButtons[i].name.Equals("TextBox4"))
                        {
                            Buttons.AllButtons[i].TextBox.PromptText = Language.Query("Busbar Code") + " : ";
                            Buttons.ProductCode = string.Empty;
                        }
                        else
                        {
                            // Any other text box is treated as the IP-rate box and also clears
                            // conductor and line name.
                            Buttons.AllButtons[i].TextBox.PromptText = Language.Query("IP Rate") + " : ";
                            Buttons.ProductIPRate = string.Empty;
                            Buttons.ProductConductor = string.Empty;
                            Buttons.ProductLineName = string.Empty;
                        }
                    }
                }
            }
            #endregion

            #region Handling ComboBox items depending on app product group properties.
            // Only the first ComboBoxData entry is processed; the return below ends the method
            // after it.
            for (int i = 0; i < Buttons.AllButtons.Count(); i++)
            {
                if (Buttons.AllButtons[i].Constructer.Equals("ComboBoxData"))
                {
                    // Check if there are any combinations available for processing
                    if (Buttons.Combinations.Count() > 0)
                    {

                        bool noVisibleYet = true;
                        int firstVisibleIndex = 0;
                        // An item stays visible only if the text before its first '|' equals the
                        // selected product exactly.
                        for (int j = 0; j < Buttons.AllButtons[i].ComboBox.GetItems().Count(); j++)
                        {
                            // If the current combination doesn't match with the selected product, hide it
                            if (!Buttons.AllButtons[i].ComboBox.GetItems()[j].ItemText.Split('|').First().Equals(Busbar_2025.App.selectedproduct))
                            {
                                Buttons.AllButtons[i].ComboBox.GetItems()[j].Visible = false;
                            }
                            else
                            {
                                Buttons.AllButtons[i].ComboBox.GetItems()[j].Visible = true;

                                // The first visible item becomes the current selection.
                                if (noVisibleYet)
                                {
                                    firstVisibleIndex = j;
                                    noVisibleYet = false;
                                }
                            }
                        }

                        // With no matching item, Current keeps its previous value.
                        if (!noVisibleYet)
                            Buttons.AllButtons[i].ComboBox.Current = Buttons.AllButtons[i].ComboBox.GetItems()[firstVisibleIndex];
                    }
                    // Returns even when Combinations is empty, so later combo boxes are never
                    // touched.
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// Increases the build count for a specific product group.
        /// </summary>
        public static void IncreaseBuildCount()
        {
            // Retrieve each record from the product group build counts
            foreach (var item in BuildClicks.productGroupsBuildCounts)
            {
                // Find the entry that matches the selected product group
                if (item.name.Equals(ProductStandarts.Main_Group))
                {
                    // Increment the click count for the matched product group
                    item.clickCount = item.clickCount + 1;
                    // Only the first entry with this exact name is incremented, and a missing
                    // entry changes nothing. Every entry needs a non-null name, since Equals is
                    // called on it.
                    break; // Exit loop after finding and updating the correct item
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Static class responsible for managing build clicks related data.
    /// </summary>
    public static class BuildClicks
    {
        // Initializes a list to hold click counts associated with product groups
        public static System.Collections.Generic.List<ProductGroupsBuildCount> productGroupsBuildCounts = new();
    }

    /// <summary>
    /// Class representing each product group and its build click count.
    /// </summary>
    public class ProductGroupsBuildCount
    {
        public string name { get; set; }         // Stores the name of the product group
        public int clickCount { get; set; }     // Holds the number of clicks for that product group
    }
}
