/*
 * Adds missing shared parameters to a family and loads the family back into the project. Parameter
 * specs come from JSON that is fetched once into the static VELVERENBusbarSharedParameters cache
 * and turned into its static sharedParameters list. ControlParameters opens the family of the
 * given instance or symbol, adds each listed parameter the family lacks from the named group of
 * the shared parameter file, sets its default by type, commits and reloads the family. It then
 * resets the UI depending on whether the shared ProductStandarts.Main_Group contains "KD".
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;


namespace Busbar_2019_2020_2021.Commands
{
    public class ParameterController
    {
        /// <summary>
        /// The FamilyInstance and Element constructors set this field and the FamilySymbol
        /// constructor sets refSymbol; ControlParameters tries the element first.
        /// </summary>
        private Element refElement = null;
        private Autodesk.Revit.DB.Document document = null;
        private FamilySymbol refSymbol = null;

        public ParameterController(FamilyInstance element, Autodesk.Revit.DB.Document document)
        {
            refElement = element;
            this.document = document;
        }

        public ParameterController(FamilySymbol symbol, Autodesk.Revit.DB.Document document)
        {
            refSymbol = symbol;
            this.document = document;
        }

        public ParameterController(Element element, Autodesk.Revit.DB.Document document)
        {
            refElement = element;
            this.document = document;
        }

        /// <summary>
        /// Does nothing when neither field yields a family, e.g. an Element that is not a
        /// FamilyInstance.
        /// </summary>
        public void ControlParameters()
        {
            Autodesk.Revit.DB.Family family = null;
            if (refElement != null && LineProps.ElementIsFamilyInstance(refElement))
            {
                family = (refElement as FamilyInstance).Symbol.Family;
            }
            else if (refSymbol != null)
            {
                family = refSymbol.Family;
            }
            if (family != null)
            {
                // EditFamily opens a separate family document, and all edits happen there, not in
                // the project.
                Autodesk.Revit.DB.Document famDoc = document.EditFamily(family);
                Autodesk.Revit.ApplicationServices.Application app = document.Application;
                // Null when no shared parameter file is set in Revit. In that case nothing is
                // changed and the UI step below is skipped.
                var sharedParamFile = app.OpenSharedParameterFile();
                if (sharedParamFile == null)
                {
                    TaskDialog.Show("Error", "Shared Parameter File is not set in Revit.");
                    return;
                }

                using (Transaction t = new Transaction(famDoc, "Set Shared Parameter Into Family!"))
                {
                    t.Start();
                    var familyManager = famDoc.FamilyManager;

                    // The list must already be filled by GenerateSharedParametersList. When it is
                    // empty the transaction adds nothing, but the family is still reloaded.
                    foreach (var sParameter in VELVERENBusbarSharedParameters.sharedParameters)
                    {
                        // Matching is by name only, so a family parameter that already has that
                        // name is kept as it is, whatever its type or group.
                        FamilyParameter famParam = familyManager.get_Parameter(sParameter.Name);

                        if (famParam == null)
                        {
                            try
                            {
                                // A missing group or definition ends in an exception that the
                                // empty catch below swallows, so that parameter is skipped without
                                // notice.
                                DefinitionGroup definitionGroup = sharedParamFile.Groups.get_Item(VELVERENBusbarSharedParameters.sharedParameterGroupName);
                                Definition definition = definitionGroup.Definitions.get_Item(sParameter.Name);
                                // The cast gives null for a definition that is not shared, and
                                // AddParameter then throws into the same catch. The true passed to
                                // AddParameter makes it an instance parameter.
                                ExternalDefinition edef = definition as ExternalDefinition;

                                // new parameter.
                                famParam = familyManager.AddParameter(edef,
                                                                  sParameter.BuiltInParameterGroup,
                                                                  true);
                                // A default is written only when the spec has one, and a failure
                                // there is shown without stopping the loop.
                                if (famParam != null && !String.IsNullOrEmpty(sParameter.DefaultValue))
                                {
                                    try
                                    {
                                        SetFamilyParameterValue(familyManager, famParam, sParameter.DefaultValue, sParameter.Type);
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Windows.MessageBox.Show($"Default value set error for {sParameter.Name}: {ex.Message}");
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Committing before LoadFamily makes the reloaded family carry the added
                    // parameters.
                    t.Commit();
                }
                // Loads the edited family document into the project, passing
                // FamilyLoadingOverwriteOption as the load options.
                famDoc.LoadFamily(document, new FamilyLoadingOverwriteOption());

                // Main_Group is the shared value that DecideGifImage writes. A name containing
                // "KD" refreshes the KD text boxes and disables buttons; any other name enables
                // all buttons.
                if (ProductStandarts.Main_Group.Contains("KD"))
                {
                    UI_Manager.RefreshTextBoxesForKd();
                    UI_Manager.DisableUnnessearyButtonsForKd();
                }
                else
                {
                    Buttons.DisableOrEnableAllButtons(true);
                }
            }
        }

        /// <summary>
        /// Reads the array under "Busbar_PlugIn_SharedParameters", so sharedParametersJson must be
        /// loaded first; indexing a null JObject throws. Each entry needs name, type, category,
        /// defaultValue, parameterGroup and enable, because a missing key gives null and ToString
        /// on it throws.
        /// </summary>
        private void GenerateSharedParametersList()
        {
            foreach (var parameter in VELVERENBusbarSharedParameters.sharedParametersJson["Busbar_PlugIn_SharedParameters"])
            {
                BusbarPlugInSharedParameter bspSharedParam = new BusbarPlugInSharedParameter
                {
                    Name = parameter["name"].ToString(),
                    Type = parameter["type"].ToString(),
                    Categories = parameter["category"].ToString(),
                    DefaultValue = parameter["defaultValue"].ToString(),
                    BuiltInParameterGroup = GetParameterGroupFromString(parameter["parameterGroup"].ToString()),
                    IsEnable = CheckEnable(parameter["enable"].ToString()),

                };
                // Contains compares by BusbarPlugInSharedParameter's Equals against the static
                // list, which outlives this controller.
                if (!VELVERENBusbarSharedParameters.sharedParameters.Contains(bspSharedParam))
                {
                    VELVERENBusbarSharedParameters.sharedParameters.Add(bspSharedParam);
                }
            }
        }


        /// <summary>
        /// Collects the definition of every parameter bound in the project's binding map, skipping
        /// null keys.
        /// </summary>
        private List<Definition> GetProjectParameters()
        {
            var bindingMap = document.ParameterBindings;

            List<Definition> projectParams = new List<Definition>();
            var iterator = bindingMap.ForwardIterator();
            iterator.Reset();

            while (iterator.MoveNext())
            {
                Definition key = iterator.Key;
                if (key != null)
                {
                    projectParams.Add(key);
                }

            }
            return projectParams;
        }
        /// <summary>
        /// Maps a BuiltInParameterGroup enum name to its value, falling back to PG_DATA. For
        /// example, "PG_ELECTRICAL" parses, while "Electrical" or an empty string gives PG_DATA.
        /// This TryParse is case-sensitive and also accepts numeric strings.
        /// </summary>
        private BuiltInParameterGroup GetParameterGroupFromString(string groupName)
        {
            try
            {
                if (!String.IsNullOrEmpty(groupName))
                {

                    if (Enum.TryParse<BuiltInParameterGroup>(
                    groupName,
                    out var result))
                    {
                        return result;
                    }
                    else
                        return BuiltInParameterGroup.PG_DATA;
                }
                else
                    return BuiltInParameterGroup.PG_DATA;
            }
            catch
            {
                return BuiltInParameterGroup.PG_DATA;
            }
        }

        /// <summary>
        /// Null or empty input gives false, and so does any text other than the two strings checked
        /// below.
        /// </summary>
        private bool CheckEnable(string input)
        {
            try
            {
                if (String.IsNullOrEmpty(input))
                {
                    return false;
                }
                if (input.Equals("1"))
                {
                    return true;
                }
                else if (input.Equals("0"))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the shared parameter JSON through Helper.Sorgu only while the static cache is
        /// null, so later calls reuse it.
        /// </summary>
        private void GetSharedParameters()
        {
            VELVERENBusbarSharedParameters.sharedParametersJson = InsertIfEmpty(VELVERENBusbarSharedParameters.sharedParametersJson, "https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_sharedParameters.php", "key=<API_KEY>");

        }

        /// <summary>
        /// FamilyManager nesnesiyle FamilyParameter nesnesini alarak aileye parametre değerini atıyor.
        /// </summary>
        /// <param name="type"></param> -> Shared parameter tipi (metin, tam sayı, sayı)
        private void SetFamilyParameterValue(FamilyManager familyManager, FamilyParameter parameter, string value, string type)
        {
            // Any error is shown in a message box instead of thrown, including a null type or a
            // value the parameter's storage type rejects.
            try
            {
                // Type matching ignores case through ToLower. For example, "Length" with "300"
                // parses to 300.0 and is passed to Set unchanged, in Revit's internal units. A
                // value that fails to parse leaves the parameter unset.
                switch (type.ToLower())
                {
                    case "integer":
                        if (int.TryParse(value, out int intValue))
                            familyManager.Set(parameter, intValue);
                        break;
                    case "number":
                    case "length":
                    case "area":
                    case "volume":
                        if (double.TryParse(value, out double doubleValue))
                            familyManager.Set(parameter, doubleValue);
                        break;
                    case "text":
                    // Text and any unrecognised type store the raw string.
                    default:
                        familyManager.Set(parameter, value);
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show($"SetFamilyParameterValue error: {ex.Message}");
            }
        }

        /// <summary>
        /// Insert if empty, doesn't insert if it has already filled. For performance purposes and API properties (Timeout).
        /// </summary>
        /// <param name="json"></param>
        /// <param name="parseurl"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private JObject InsertIfEmpty(JObject json, string parseurl, string key)
        {

            // Only a null cache triggers the request; a failure to parse the response is not
            // caught here.
            if (json == null)
            {
                return JObject.Parse(Helper.Sorgu(parseurl, key));
            }
            else
                return json;
        }

        /// <summary>
        /// Maps a type name to Revit's ParameterType, ignoring case, and unrecognised names give
        /// Text. A null name throws inside the try, which shows a dialog and also returns Text.
        /// </summary>
        private ParameterType GetParameter(string typeName)
        {
            try
            {
                if (typeName.Equals("Integer", StringComparison.OrdinalIgnoreCase))
                    return ParameterType.Integer;
                if (typeName.Equals("Number", StringComparison.OrdinalIgnoreCase))
                    return ParameterType.Number;
                if (typeName.Equals("Text", StringComparison.OrdinalIgnoreCase))
                    return ParameterType.Text;
                if (typeName.Equals("Length", StringComparison.OrdinalIgnoreCase))
                    return ParameterType.Length;
                if (typeName.Equals("Area", StringComparison.OrdinalIgnoreCase))
                    return ParameterType.Area;
                if (typeName.Equals("Volume", StringComparison.OrdinalIgnoreCase))
                    return ParameterType.Volume;

                return ParameterType.Text; // Default
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error", $"GetParameter error: {ex.Message}");
                return ParameterType.Text;
            }
        }
    }
}
