/*
 * Holds the plugin's ribbon controls and the selected busbar product's details in shared static
 * state, and turns those controls on or off and shows or hides them. AllButtons lists the
 * registered controls with their construction kind and flags, and the enable passes walk that
 * list; DisableOrEnableAllButtons works on the live ribbon panel instead. Combinations holds
 * '|'-separated strings whose first part is a product name, and the two RefreshTextBoxes overloads
 * fill or filter the first combo box by App.selectedproduct. When the open document has no
 * rectangular duct type named after that product, the text boxes and product fields are reset and
 * the database-dependent buttons are switched off. Whether Transition buttons are visible depends
 * on ProductStandarts.Main_Group, so that value has to be set before an enable pass runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

using Busbar_2019_2020_2021.Windows;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Static members only; every command shares the same lists and product fields.
    /// </summary>
    class Buttons
    {
        /// <summary>
        /// Properties of the current product; RefreshTextBoxes(bool) clears them all when the
        /// product has no matching duct type in the document.
        /// </summary>
        public static string MaingGroupName = string.Empty;
        public static string ProductCode = string.Empty;
        public static string ProductMaterial = string.Empty;
        public static string ProductIPRate = string.Empty;
        public static string ProductAmpere = string.Empty;
        public static string ProductConductor = string.Empty;
        public static string ProductLineName = string.Empty;

        // This is where we keep all the buttons information

        public static List<PlugInButtons> AllButtons = new List<PlugInButtons>();

        // We keep possible combinations from the database in this list

        public static List<string> Combinations = new List<string>();
        /// <summary>
        /// Product combination in use; RefreshTextBoxes() appends it to Combinations if it is not
        /// already listed.
        /// </summary>
        public static string CurrentCombination = string.Empty;

        /// <summary>
        /// Sets the project and combination controls to the given status, whether or not they are
        /// marked as database-dependent.
        /// </summary>
        private static void EnableProjectAndCombinationButtons(bool status)
        {
            foreach (PlugInButtons b in AllButtons)
            {
                // Only controls registered under these exact names are affected; all others are
                // left alone.
                if (b.name == "projectButton"
                || b.name == "projectInfo" 
                || b.name == "comboBox"
                || b.name == "projectNo"
                || b.name == "projectName"
                || b.name == "projectLocation"
                || b.name == "projectDate")
                {
                    try
                    {
                        // Only the first non-null control in the order push, pulldown, combo box
                        // is switched, so an entry holding several controls changes one of them.
                        if (b.PushButton != null) { b.PushButton.Enabled = status; }
                        else if (b.pulldownButton != null) { b.pulldownButton.Enabled = status; }
                        else if (b.ComboBox != null) { b.ComboBox.Enabled = status; }

                        b.currentstatus = status;
                        // Marking the entry "1" keeps later passes of
                        // Close_or_Open_Buttons_RegardingToDatabase from toggling it, so these
                        // controls follow only this method.
                        b.is_enabled = "1";
                    }
                    catch (Exception e) { }

                }
            }
        }

        /// <summary>
        /// Switches every control still marked "0" in is_enabled to the given status, chosen by the
        /// name of its data constructor, and then switches the project controls.
        /// </summary>
        public static void Close_or_Open_Buttons_RegardingToDatabase(bool status)
        {
            int a = 0;

            // A failure on one entry, such as a null control or flag, is swallowed, and the loop
            // moves on to the next entry.
            while (a < AllButtons.Count())
            {
                try
                {
                    if (AllButtons[a].Constructer.Equals("PulldownButtonData"))
                    {
                        // Entries marked other than "0" keep their current enabled state.
                        if (AllButtons[a].is_enabled.Equals("0"))
                        {
                            AllButtons[a].pulldownButton.Enabled = status;
                        }
                    }
                    else if (AllButtons[a].Constructer.Equals("PushButtonData"))
                    {
                        if (AllButtons[a].is_enabled.Equals("0"))
                        {
                            AllButtons[a].PushButton.Enabled = status;
                        }

                        // Visibility is refreshed for each push button, even one whose enabled
                        // state was skipped.
                        TransitionModuleVisibilty(AllButtons[a]);
                    }
                    else if (AllButtons[a].Constructer.Equals("StackedButton"))
                    {
                        if (AllButtons[a].is_enabled.Equals("0"))
                        {
                            // Stacked entries may hold a push button or a combo box; the push
                            // button takes precedence.
                            if (AllButtons[a].PushButton != null) { AllButtons[a].PushButton.Enabled = status; }
                            else if (AllButtons[a].ComboBox != null) { AllButtons[a].ComboBox.Enabled = status; }
                        }
                    }
                }
                catch { }
                a += 1;
            }

            // This runs after the loop, so the project controls end up with the same status as the
            // others.
            EnableProjectAndCombinationButtons(status);
        }

        // We only check transition modules' visibilty
        // It will only work on PushButtonData constructed buttons

        private static void TransitionModuleVisibilty(PlugInButtons button)
        {
            // Any error, for example a null PushButton on the entry, leaves the visibility
            // unchanged.
            try
            {
                if (button.Constructer.Equals("PushButtonData"))
                {
                    if (button.text.Contains("Transition"))
                    {
                        // Example: with Main_Group "KD-630", a button whose text contains
                        // "Transition" is hidden; with any group lacking "KD", it is shown.
                        if (ProductStandarts.Main_Group.Contains("KD"))
                        {
                            button.PushButton.Visible = false;
                        }
                        else
                        {
                            button.PushButton.Visible = true;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same rule as the entry-based overload, but it reads the live button's ItemText, for use
        /// while walking ribbon items directly.
        /// </summary>
        private static void TransitionModuleVisibilty(PushButton button)
        {
            try
            {
                if (button.ItemText.Contains("Transition"))
                {
                    if (ProductStandarts.Main_Group.Contains("KD"))
                    {
                        button.Visible = false;
                    }
                    else
                    {
                        button.Visible = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Switches every item on the plugin's own panel, and the push buttons inside its
        /// pulldowns, without reading or changing the flags in AllButtons.
        /// </summary>
        public static void DisableOrEnableAllButtons(bool status)
        {
            //First of all we are getting all the panels in tab based on this plugin

            List<RibbonPanel> panels = Busbar_2019_2020_2021.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name);

            //We will add all the buttons in panel to this list

            List<RibbonItem> Buttons = new List<RibbonItem>();

            // Other panels in the same tab are skipped; only the one named PlugIn_Info.Panel_Name
            // is changed.
            foreach (RibbonPanel currentplugin in panels)
            {
                //This part helps us to making sure that we will not be passing from Tab panels

                if (currentplugin.Name == PlugIn_Info.Panel_Name)
                {
                    // The items are cast to List; the variable is replaced for each matching
                    // panel.
                    Buttons = (List<RibbonItem>)currentplugin.GetItems();

                    //This will reach to every single button

                    foreach (RibbonItem ribbonItem in Buttons)
                    {
                        // The top-level item is switched first, whatever its kind.
                        ribbonItem.Enabled = status;

                        Autodesk.Revit.UI.PulldownButton pullDownButton = ribbonItem as Autodesk.Revit.UI.PulldownButton;

                        // Only pulldown buttons have child items; other items need nothing more.
                        if (pullDownButton != null)
                        {
                            //These lines of code helps us to make sure we are passing stacked pushbuttons

                            IList<Autodesk.Revit.UI.PushButton> ribbonItems = pullDownButton.GetItems();

                            foreach (Autodesk.Revit.UI.PushButton pushButton in ribbonItems)
                            {
                                pushButton.Enabled = status;
                                // Child buttons are also shown or hidden by the Transition rule
                                // after being switched.
                                TransitionModuleVisibilty(pushButton);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the current combination to the list if needed, then clears and refills the first
        /// combo box with combinations for the selected product.
        /// </summary>
        public static void RefreshTextBoxes()
        {
            try
            {
                // Adding current product in combinations list
                // This will help us to adding this combination to database if its not exists in there

                if (!Combinations.Contains(CurrentCombination))
                {
                    // Contains compares exact strings, so a combination differing only in case is
                    // added as a new entry.
                    Combinations.Add(CurrentCombination);
                }
            }
            catch (Exception ex) { }

            for (int a = 0; a < AllButtons.Count(); a++)
            {
                // This is the reference for combobox to adding combinations to combobox
                // Also we are using this for choosing correct combination in the next step. 

                if (AllButtons[a].Constructer.Equals("ComboBoxData"))
                {
                    // With an empty list the combo box is left exactly as it is.
                    if (Combinations.Count() > 0)
                    {
                        // A failure while clearing is ignored, and the items are added anyway.
                        try { AllButtons[a].ComboBox.GetItems().Clear(); }
                        catch (Exception ex) { }

                        for (int b = 0; b < Combinations.Count(); b++)
                        {
                            // Only the text before the first '|' is compared; for "BB1|Cu|630" and
                            // selectedproduct "BB1", it is added, while "BB10|Al" is not.
                            if (Combinations[b].Split('|')[0].Equals(Busbar_2019_2020_2021.App.selectedproduct))
                            {
                                try
                                {
                                    // The member name uses the combination's index in
                                    // Combinations, so "A3" always stands for Combinations[3] even
                                    // when earlier entries are skipped.
                                    ComboBoxMemberData comboBoxMemberData = new ComboBoxMemberData("A" + (b).ToString(), Combinations[b]);
                                    comboBoxMemberData.GroupName = "Combinations";
                                    AllButtons[a].ComboBox.AddItem(comboBoxMemberData);
                                }
                                catch (Exception ex) { }
                            }
                        }
                    }
                    // Only the first combo box in AllButtons is handled.
                    break;
                }
            }
        }

        /// <summary>
        /// Filters the combo box by product without rebuilding it, then resets the form when the
        /// document lacks a duct type for that product.
        /// </summary>
        public static void RefreshTextBoxes(bool Enteringtheemptyform)
        {
            int index = 0;

            for (int a = 0; a < AllButtons.Count(); a++)
            {
                // This is the reference for combobox to adding combinations to combobox
                // Also we are using this for choosing correct combination in the next step. 

                if (AllButtons[a].Constructer.Equals("ComboBoxData"))
                {
                    if (Combinations.Count() > 0)
                    {
                        bool isitfirst = true;

                        int trueindex = 0;
                        // Each item stays in the box; those for other products are only hidden.
                        for (int b = 0; b < AllButtons[a].ComboBox.GetItems().Count(); b++)
                        {
                            if (!AllButtons[a].ComboBox.GetItems()[b].ItemText.Split('|').First().Equals(Busbar_2019_2020_2021.App.selectedproduct))
                            {
                                AllButtons[a].ComboBox.GetItems()[b].Visible = false;
                            }
                            else
                            {
                                AllButtons[a].ComboBox.GetItems()[b].Visible = true;

                                // The first visible item's index is kept so that it can become the
                                // selection.
                                if (isitfirst)
                                {
                                    trueindex = b;
                                    isitfirst = false;
                                }
                            }
                        }

                        index = a;

                        // If nothing matched, the current selection is left unchanged.
                        if (!isitfirst) { AllButtons[a].ComboBox.Current = AllButtons[a].ComboBox.GetItems()[trueindex]; }
                    }
                    break;
                }
            }

            // Rectangular duct types from the active document act as the product types; their
            // names are matched against the selected product.
            List<DuctType> BusbarTypes = new FilteredElementCollector(Busbar_2019_2020_2021.App.doc)
                .OfClass(typeof(DuctType))
                .Cast<DuctType>()
                .Where(a => a.FamilyName.Contains("Rectangular"))
                .ToList();

            //This loop helps us to find same product name for adding to types list
            bool typesisnotempty = false;

            for (int a = 0; a < BusbarTypes.Count(); a++)
            {
                // The match on Name is exact and case-sensitive; one match is enough.
                if (BusbarTypes[a].Name.Equals(Busbar_2019_2020_2021.App.selectedproduct))
                {
                    typesisnotempty = true;
                }
            }

            //This will be empty and we will start setting things from very beginning
            //because we are not able to find any family types in this project

            if (typesisnotempty == false)
            {
                // Each text box gets its localized prompt back, and the product field tied to it
                // is emptied.
                for (int a = 0; a < AllButtons.Count(); a++)
                {
                    if (AllButtons[a].Constructer.Equals("TextBoxData"))
                    {
                        if (AllButtons[a].name.Equals("TextBox1"))
                        {
                            AllButtons[a].TextBox.PromptText = Language.Query("Main Product") + " : ";
                            MaingGroupName = string.Empty;
                        }
                        else if (AllButtons[a].name.Equals("TextBox2"))
                        {
                            AllButtons[a].TextBox.PromptText = Language.Query("Material") + " : ";
                            ProductMaterial = string.Empty;
                        }
                        else if (AllButtons[a].name.Equals("TextBox3"))
                        {
                            AllButtons[a].TextBox.PromptText = Language.Query("Ampere") + " : ";
                            ProductAmpere = string.Empty;
                        }
                        else if (AllButtons[a].name.Equals("TextBox4"))
                        {
                            AllButtons[a].TextBox.PromptText = Language.Query("Busbar Code") + " : ";
                            ProductCode = string.Empty;
                        }
                        else
                        {
                            // Any text box other than the first four is treated as the IP Rate box
                            // and also clears the conductor and line name.
                            AllButtons[a].TextBox.PromptText = Language.Query("IP Rate") + " : ";
                            ProductIPRate = string.Empty;
                            ProductConductor = string.Empty;
                            ProductLineName = string.Empty;
                        }
                    }
                }

                // Main_Group is set before the buttons are disabled, so the Transition visibility
                // rule applied in that pass uses the new product.
                ProductStandarts.Main_Group = Helper.GetSelectedProductName();
                // Disabling here also disables the project and combination controls through
                // EnableProjectAndCombinationButtons.
                Close_or_Open_Buttons_RegardingToDatabase(false);
            }
        }
    }
}
