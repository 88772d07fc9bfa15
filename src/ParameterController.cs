/*
 * Adds a set of shared parameters to a Revit family and reloads the family into the project. The
 * family comes from a family instance or a family symbol. ControlParameters opens it for editing,
 * adds each listed shared parameter the family lacks and sets its default value. It then commits,
 * reloads the family and refreshes the plug-in buttons for the current product group. The list it
 * reads lives in a static holder, and the helpers here can fetch the parameter JSON once and turn
 * its entries into list items.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands.App.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Busbar_2025.Commands
{
    public class ParameterController
    {
        /// <summary>
        /// Set by the instance and element constructors, while refSymbol is set only by the symbol
        /// constructor; ControlParameters checks refElement first.
        /// </summary>
        private Element refElement;
        private Document document;
        private FamilySymbol refSymbol;

        public ParameterController(FamilyInstance element, Document document)
        {
            this.refElement = element;
            this.document = document;
        }

        public ParameterController(FamilySymbol symbol, Document document)
        {
            this.refSymbol = symbol;
            this.document = document;
        }

        public ParameterController(Element element, Document document)
        {
            this.refElement = element;
            this.document = document;
        }

        public void ControlParameters()
        {
            Family family = null;
            // An element reference is used only if LineProps.ElementIsFamilyInstance accepts it.
            // If it does not and no symbol is set, family stays null and the method does nothing.
            if (refElement != null && LineProps.ElementIsFamilyInstance(refElement))
                family = (refElement as FamilyInstance).Symbol.Family;
            else if (refSymbol != null)
                family = refSymbol.Family;

            if (family != null)
            {
                // EditFamily opens a separate family document; every change below is made there
                // and reaches the project only through LoadFamily.
                Document famDoc = document.EditFamily(family);

                DefinitionFile sharedParameterFile = document.Application.OpenSharedParameterFile();
                // If no shared parameter file is set in Revit, the method stops after the dialog,
                // before any transaction or reload.
                if (sharedParameterFile == null)
                {
                    TaskDialog.Show("Error", "Shared Parameter File is not set in Revit.");
                    return;
                }

                using (Transaction trans = new Transaction(famDoc, "Set Shared Parameter Into Family!"))
                {
                    trans.Start();

                    FamilyManager familyManager = famDoc.FamilyManager;
                    // Works only from what the shared list already holds; with an empty list the
                    // transaction changes nothing, but the family is still reloaded.
                    foreach (BusbarPlugInSharedParameter sharedParameter in VELVERENBusbarSharedParameters.sharedParameters)
                    {
                        // Lookup is by name, so a parameter the family already has under that name
                        // is left alone, value included.
                        FamilyParameter familyParameter = familyManager.get_Parameter(sharedParameter.Name);
                        if (familyParameter == null)
                        {
                            try
                            {
                                // The definition is taken from the named group of the shared
                                // parameter file. A missing group or definition ends in an
                                // exception that the empty catch below swallows, and that
                                // parameter is skipped.
                                ExternalDefinition externalDefinition = (sharedParameterFile.Groups[VELVERENBusbarSharedParameters.sharedParameterGroupName].Definitions[sharedParameter.Name] as ExternalDefinition);
                                // The final true adds it as an instance parameter, under the group
                                // carried by the list entry.
                                familyParameter = familyManager.AddParameter(externalDefinition, sharedParameter.BuiltInParameterGroup, true);

                                // Varsayılan değeri ata
                                if (familyParameter != null && !string.IsNullOrEmpty(sharedParameter.DefaultValue))
                                {
                                    try
                                    {
                                        SetFamilyParameterValue(familyManager, familyParameter, sharedParameter.DefaultValue, sharedParameter.Type);
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Windows.Forms.MessageBox.Show($"Default value set error for {sharedParameter.Name}: {ex.Message}");
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    trans.Commit();
                }
                // Loads the edited family back into the project, and FamilyLoadingOverwriteOption
                // settles the conflict with the copy already there.
                famDoc.LoadFamily(document, new FamilyLoadingOverwriteOption());

                // A main group that contains "KD" anywhere gets its own text-box refresh and
                // button disabling; every other group gets all buttons enabled.
                if (ProductStandarts.Main_Group.Contains("KD"))
                {
                    UI_Manager.RefreshTextBoxesForKd();
                    UI_Manager.DisableUnnessearyButtonsForKd();
                }
                else
                    Buttons.DisableOrEnableAllButtons(true);
            }
        }

        private void GenerateSharedParametersList()
        {
            // Each entry needs the name, type, category, defaultValue, parameterGroup and enable
            // keys. A missing key makes the indexer return null, and ToString then throws.
            foreach (JToken jsonSharedParameterLine in VELVERENBusbarSharedParameters.sharedParametersJson["Busbar_PlugIn_SharedParameters"])
            {
                BusbarPlugInSharedParameter busbarSharedParameter = new BusbarPlugInSharedParameter
                {
                    Name = jsonSharedParameterLine["name"].ToString(),
                    Type = jsonSharedParameterLine["type"].ToString(),
                    Categories = jsonSharedParameterLine["category"].ToString(),
                    DefaultValue = jsonSharedParameterLine["defaultValue"].ToString(),
                    BuiltInParameterGroup = GetParameterGroupFromString(jsonSharedParameterLine["parameterGroup"].ToString()),
                    IsEnable = CheckEnable(jsonSharedParameterLine["enable"].ToString())
                };

                // Contains uses BusbarPlugInSharedParameter's equality, so whether a re-read entry
                // counts as already present depends on how that type compares.
                if (!VELVERENBusbarSharedParameters.sharedParameters.Contains(busbarSharedParameter))
                    VELVERENBusbarSharedParameters.sharedParameters.Add(busbarSharedParameter);
            }
        }

        private List<Definition> GetProjectParameters()
        {
            BindingMap defBindings = document.ParameterBindings;
            List<Definition> defs = new List<Definition>();

            // Walks the project's parameter bindings and keeps each non-null definition key; the
            // bindings themselves are not used.
            DefinitionBindingMapIterator iter = defBindings.ForwardIterator();
            iter.Reset();

            while (iter.MoveNext())
            {
                Definition def = iter.Key;

                if (def != null)
                    defs.Add(def);
            }

            return defs;
        }

        /// <summary>
        /// Matching uses the label Revit displays, ignoring case, so a group name from the JSON
        /// resolves only if it equals that label in the running UI language.
        /// </summary>
        private ForgeTypeId GetParameterGroupFromString(string groupName)
        {
            try
            {
                // Eğer null/boş ise Electrical gönder
                if (string.IsNullOrWhiteSpace(groupName))
                {
                    return GroupTypeId.Electrical;
                }

                // Tüm built-in grupları dolaş
                foreach (ForgeTypeId groupId in ParameterUtils.GetAllBuiltInGroups())
                {
                    // Grup ID'sinden localized string label al
                    string label = LabelUtils.GetLabelForGroup(groupId);

                    // Eğer eşleşirse grubu dön
                    if (string.Equals(label, groupName, StringComparison.OrdinalIgnoreCase))
                    {
                        return groupId;
                    }
                }

                // Eşleşme bulunamazsa Electrical dön
                return GroupTypeId.Electrical;
            }
            catch
            {
                // Any exception, for example from the label lookup, also falls back to the
                // Electrical group.
                return GroupTypeId.Electrical;
            }
        }

        private bool CheckEnable(string input)
        {
            try
            {
                // Only the exact string "1" enables an entry; null, empty, "0", "true" and " 1"
                // all give false.
                if (string.IsNullOrEmpty(input))
                    return false;

                if (input.Equals("1"))
                    return true;
                else if (input.Equals("0"))
                    return false;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        private void GetSharedParameters()
        {
            // The JSON is downloaded only while the cached object is null; once set, it is reused
            // for the rest of the session.
            VELVERENBusbarSharedParameters.sharedParametersJson = InsertIfEmpty(VELVERENBusbarSharedParameters.sharedParametersJson, "https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_sharedParameters.php", "key=YOUR_API_KEY");
        }

        private void SetFamilyParameterValue(FamilyManager familyManager, FamilyParameter parameter, string value, string type)
        {
            try
            {
                // Type names are lower-cased, so "Length" and "length" behave the same; a null
                // type throws, and the catch below reports it.
                switch (type.ToLower())
                {
                    case "integer":
                        // An integer or number default that does not parse is skipped without
                        // notice, and the parameter stays unset.
                        if (int.TryParse(value, out int intValue))
                            familyManager.Set(parameter, intValue);
                        break;
                    case "number":
                    case "length":
                    case "area":
                    case "volume":
                        // double.TryParse uses the current culture, and the number is stored as
                        // parsed, so length, area and volume defaults are taken in Revit internal
                        // units.
                        if (double.TryParse(value, out double doubleValue))
                            familyManager.Set(parameter, doubleValue);
                        break;
                    case "text":
                    // Text and any unrecognised type name both end in a plain string set.
                    default:
                        familyManager.Set(parameter, value);
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show($"SetFamilyParameterValue error: {ex.Message}");
            }
        }

        private JObject InsertIfEmpty(JObject json, string parseurl, string key)
        {
            // Fetches and parses only when nothing is cached; a cached object is returned
            // unchanged and never refreshed.
            if (json == null)
                return JObject.Parse(Helper.Sorgu(parseurl, key));
            else
                return json;
        }

        private ForgeTypeId GetParameter(string typeName)
        {
            try
            {
                // Maps the type names used by the shared parameter JSON to Revit spec ids,
                // ignoring case; any other name becomes text, and a null name falls into the catch
                // and also yields text.
                if (typeName.Equals("Integer", StringComparison.OrdinalIgnoreCase))
                    return SpecTypeId.Int.Integer;

                else if (typeName.Equals("Number", StringComparison.OrdinalIgnoreCase))
                    return SpecTypeId.Number;

                else if (typeName.Equals("Text", StringComparison.OrdinalIgnoreCase))
                    return SpecTypeId.String.Text;

                else if (typeName.Equals("Length", StringComparison.OrdinalIgnoreCase))
                    return SpecTypeId.Length;

                else if (typeName.Equals("Area", StringComparison.OrdinalIgnoreCase))
                    return SpecTypeId.Area;

                else if (typeName.Equals("Volume", StringComparison.OrdinalIgnoreCase))
                    return SpecTypeId.Volume;

                else
                    return SpecTypeId.String.Text;
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", "GetParameter error: " + ex.Message);
                return SpecTypeId.String.Text;
            }
        }
    }
}
