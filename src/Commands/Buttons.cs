using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands
{
    class Buttons
    {
        // --------------------------- Button properties ---------------------------------
        public static string MaingGroupName = string.Empty;
        public static string ProductCode = string.Empty;
        public static string ProductMaterial = string.Empty;
        public static string ProductIPRate = string.Empty;
        public static string ProductAmpere = string.Empty;
        public static string ProductConductor = string.Empty;
        public static string ProductLineName = string.Empty;
        public static List<PlugInButtons> AllButtons = new();
        public static List<string> Combinations = new();
        public static string CurrentCombination = string.Empty;
        // -------------------------------------------------------------------------------

        /// <summary>
        /// Enables or disables the specified project and combination buttons in the Busbar_2025 application,
        /// and updates their internal state accordingly.
        /// </summary>
        /// <remarks>This method identifies UI buttons by their internal names and ensures that the
        /// corresponding action items are properly enabled or disabled. If a button fails to update, no exception is
        /// thrown and the method continues processing the remaining buttons. After invocation, the affected buttons'
        /// state properties reflect the latest status.</remarks>
        /// <param name="status">The enabled state to apply to the project and combination buttons. Specify <see langword="true"/> to enable the
        /// buttons; otherwise, <see langword="false"/> to disable them.</param>
        private static void EnableProjectAndCombinationButtons(bool status)
        {
            // Apply the status to the project and combination buttons
            foreach (var btn in AllButtons)
            {
                if (btn.name == "projectButton" || btn.name == "projectInfo" || btn.name == "comboBox" || 
                    btn.name == "projectNo" || btn.name == "projectName" || btn.name == "projectLocation" || btn.name == "projectDate")
                {
                    try
                    {
                        if (btn.PushButton != null)
                        {
                            btn.PushButton.Enabled = status;
                        }
                        else if (btn.pulldownButton != null)
                        {
                            btn.pulldownButton.Enabled = status;
                        }
                        else if (btn.ComboBox != null)
                        {
                            btn.ComboBox.Enabled = status;
                        }
                        // Update the button state to reflect the actual enabled state
                        btn.currentstatus = status;
                        btn.is_enabled = "1";
                    }
                    catch
                    {
                        // Ignore exceptions when updating buttons
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables buttons in the UI panel based on their configuration and the specified status.
        /// </summary>
        /// <remarks>Only buttons defined in the internal button collection are considered, and only those
        /// whose enabled flag is "0" have their state changed. Transition button visibility is updated for push
        /// buttons, and the project and combination buttons receive the same status.</remarks>
        /// <param name="status">A value indicating whether to enable (<see langword="true"/>) or disable (<see langword="false"/>) the
        /// specified buttons.</param>
        public static void Close_or_Open_Buttons_RegardingToDatabase(bool status)
        {
            for (int i = 0; i < AllButtons.Count(); i++)
            {
                try
                {
                    if (AllButtons[i].Constructer.Equals("PulldownButtonData"))
                    {
                        if (AllButtons[i].is_enabled.Equals("0"))
                        {
                            AllButtons[i].pulldownButton.Enabled = status;
                        }
                    }

                    else if (AllButtons[i].Constructer.Equals("PushButtonData"))
                    {
                        if (AllButtons[i].is_enabled.Equals("0"))
                        {
                            AllButtons[i].PushButton.Enabled = status;
                        }
                        TransitionModuleVisibilty(AllButtons[i]);
                    }
                    else if (AllButtons[i].Constructer.Equals("StackedButton"))
                    {
                        if (AllButtons[i].is_enabled.Equals("0"))
                        {
                            if (AllButtons[i].PushButton != null)
                            {
                                AllButtons[i].PushButton.Enabled = status;
                            }
                            else if (AllButtons[i].ComboBox != null)
                            {
                                AllButtons[i].ComboBox.Enabled = status;
                            }
                        }
                    }
                }
                catch
                {
                    // Ignore errors when applying button status
                }
            }
            
            // Apply the same status to the project and combination buttons
            EnableProjectAndCombinationButtons(status);
        }

        /// <summary>
        /// Sets the visibility of the specified transition button based on the current project standards and naming
        /// conventions.
        /// </summary>
        /// <remarks>The button is made hidden if its text contains "Transition" and the main project
        /// group indicates an 'KD' type product; otherwise, the button remains visible. No action is taken if the
        /// button does not meet the specified criteria.</remarks>
        /// <param name="button">The button whose visibility is to be updated if it matches the required criteria. Only buttons of type
        /// 'PushButtonData' with 'Transition' in their text are affected.</param>
        private static void TransitionModuleVisibilty(PlugInButtons button)
        {
            try
            {
                if (button.Constructer.Equals("PushButtonData") && button.text.Contains("Transition"))
                {
                    // If the Main_Group contains a KD Type, hide the transition button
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
            catch { }
        }

        /// <summary>
        /// Sets the visibility of transition buttons based on the current main product group.
        /// </summary>
        /// <remarks>The transition button for 'KD' type products is hidden, while all other product
        /// types show the transition button.</remarks>
        /// <param name="button">The push button whose visibility may be toggled according to the configured main product group.</param>
        private static void TransitionModuleVisibilty(PushButton button)
        {
            try
            {
                if (button.ItemText.Contains("Transition"))
                {
                    // If the Main_Group contains a KD Type, hide the transition button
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
        /// Enables or disables all buttons in the specified Revit ribbon panel, including buttons within pulldown menus.
        /// </summary>
        /// <remarks>Only buttons directly added to the panel or within pulldown buttons
        /// are affected; nested pulldown menus are not processed.</remarks>
        /// <param name="status">A Boolean value indicating whether to enable (<see langword="true"/>) or disable (<see langword="false"/>)
        /// all buttons in the panel.</param>
        public static void DisableOrEnableAllButtons(bool status)
        {
            var allPanels = Busbar_2025.App.uiapp2.GetRibbonPanels(PlugIn_Info.Tab_Name);

            foreach (var Panel in allPanels)
            {
                if (Panel.Name == PlugIn_Info.Panel_Name)
                {
                    foreach (var button in Panel.GetItems().ToList())
                    {
                        button.Enabled = status;

                        var pullDownButtons = button as PulldownButton;

                        if (pullDownButtons != null)
                        {
                            foreach (var button2 in pullDownButtons.GetItems().ToList())
                            {
                                button2.Enabled = status;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the combination combo box items to reflect the current set of combinations.
        /// </summary>
        /// <remarks>This method synchronizes the combo box options with the current combinations list,
        /// adding the active combination if it is not already present. Only the first combo box identified by button
        /// data type is modified. If there are no combinations, no updates are made.</remarks>
        public static void RefreshTextBoxes() //Filling Combination Textboxes
        {
            try
            {
                if (!Combinations.Contains(CurrentCombination))
                {
                    Combinations.Add(CurrentCombination);
                }
            }
            catch (Exception)
            { }

            for (int i = 0; i < AllButtons.Count(); i++)
            {
                if (AllButtons[i].Constructer.Equals("ComboBoxData"))
                {
                    // Clear existing items first

                    if (Combinations.Count() <= 0)
                        break;

                    try
                    {
                        AllButtons[i].ComboBox.GetItems().Clear();
                    }
                    catch (Exception)
                    { }

                    for (int y = 0; y < Combinations.Count(); y++)
                    {
                        if (Combinations[y].Split('|')[0].Equals(Busbar_2025.App.selectedproduct))
                        {
                            // Add new items using ComboBoxMemberData
                            try
                            {
                                var comboMemberData = new ComboBoxMemberData("A" + y.ToString(), Combinations[y]);
                                comboMemberData.GroupName = "Combinations";
                                AllButtons[i].ComboBox.AddItem(comboMemberData);
                            }
                            catch (Exception)
                            { }
                        }
                    }
                    return;
                }
            }
        }


        /// <summary>
        /// Filters the combination items by the selected product and resets the product text boxes when the selected
        /// product is not available as a duct type.
        /// </summary>
        /// <remarks>Combination items not belonging to the selected product are hidden and the first matching one is
        /// made current. If the selected product is not a rectangular duct type, the product text boxes are reset
        /// and the database-dependent buttons are disabled.</remarks>
        /// <param name="Enteringtheemptyform">A value indicating whether the selected product list is being populated for the first time. Specify <see
        /// langword="true"/> to enter the empty form; otherwise, <see langword="false"/>.</param>
        public static void RefreshTextBoxes(bool Enteringtheemptyform) // Filtering Combianations
        {
            
            for (int i = 0; i < AllButtons.Count(); i++)
            {
                if (AllButtons[i].Constructer.Equals("ComboBoxData"))
                {
                    if (Combinations.Count() <= 0)
                        break;

                    bool set = true;
                    var counter = 0;

                    for (int y = 0; y < AllButtons[i].ComboBox.GetItems().Count(); y++)
                    {
                        if (!AllButtons[i].ComboBox.GetItems()[y].ItemText.Split('|').First().Equals(Busbar_2025.App.selectedproduct))
                        {
                            AllButtons[i].ComboBox.GetItems()[y].Visible = false;
                        }
                        else
                        {
                            AllButtons[i].ComboBox.GetItems()[y].Visible = true;

                            if (set)
                            {
                                counter = y; set = false;
                            }
                        }
                    }
                    if (!set)
                        AllButtons[i].ComboBox.Current = AllButtons[i].ComboBox.GetItems()[counter];
                    break;
                }
            }

            var TypeList = new FilteredElementCollector(Busbar_2025.App.doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains("Rectangular")).ToList();

            bool Changed = false;

            for (int i = 0; i < TypeList.Count(); i++)
            {
                if (TypeList[i].Name.Equals(Busbar_2025.App.selectedproduct))
                {
                    Changed = true;
                }
            }

            if (!Changed) // Resetting the product text boxes
            {
                for (int i = 0; i < AllButtons.Count(); i++)
                {
                    if (AllButtons[i].Constructer.Equals("TextBoxData"))
                    {
                        if (AllButtons[i].name.Equals("TextBox1"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Main Product") + " : ";
                            MaingGroupName = string.Empty;
                        }
                        else if (AllButtons[i].name.Equals("TextBox2"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Material") + " : ";
                            ProductMaterial = string.Empty;
                        }
                        else if (AllButtons[i].name.Equals("TextBox3"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Ampere") + " : ";
                            ProductAmpere = string.Empty;
                        }
                        else if (AllButtons[i].name.Equals("TextBox4"))
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("Busbar Code") + " : ";
                            ProductCode = string.Empty;
                        }
                        else
                        {
                            AllButtons[i].TextBox.PromptText = Language.Query("IP Rate") + " : ";
                            ProductIPRate = string.Empty;
                            ProductConductor = string.Empty;
                            ProductLineName = string.Empty;
                        }

                    }
                }
                ProductStandarts.Main_Group = Helper.GetSelectedProductName();
                Close_or_Open_Buttons_RegardingToDatabase(false);
            }
        }
    }
}
