/*
 * Makes sure the project has a set of plug-in parameters bound as instance parameters.
 * GenerateDefinitionGroup first asks CreateOrNot whether setup is needed; if it is, PrepareClass
 * builds a text file path under the user's Revit add-ins folder, loads the parameter definitions
 * as JSON through Helper.Sorgu unless a static cache already holds them, recreates that file
 * empty, and turns the JSON entries into BusbarPlugInSharedParameter objects. The empty file is
 * then set as Revit's shared parameter file, a definition group is found or created, and each
 * enabled parameter not yet in the project or group is defined and bound to the categories in its
 * CategoryIds.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands;

public class SharedParameters
{
    /// <summary>
    /// Stays empty until GenerateParameterTextFilePath sets it; once set it is kept.
    /// </summary>
    string parameterTextFilePath = string.Empty;
    Document doc;
    ExternalCommandData commandData;

    /// <summary>
    /// Constructor class for Shared Parameters
    /// </summary>
    /// <param name="document">Actual Revit document</param>
    /// <param name="externalCommandData">Actual Revit External COmmand Data</param>
    public SharedParameters(Document document, ExternalCommandData externalCommandData)
    {
        doc = document;
        commandData = externalCommandData;
    }

    /// <summary>
    /// All of the parameter preparation process
    /// </summary>
    private void PrepareClass()
    {
        // Order matters: the path must exist before the file is created, and the JSON must be
        // loaded before the list is built from it.
        GenerateParameterTextFilePath();
        GetSharedParameters();
        CreateSharedParameterTextFile();
        GenerateSharedParametersList();
    }

    /// <summary>
    /// Generates the Shared Parameter Text File path in the Revit Addin folder.
    /// </summary>
    private void GenerateParameterTextFilePath()
    {
        if (string.IsNullOrEmpty(parameterTextFilePath))
        {
            // Builds a per-user path from the user name and Revit version held on App, under
            // AppData\Roaming in the add-ins folder.
            parameterTextFilePath = $@"C:\Users\{Busbar_2025.App.userName_}\AppData\Roaming\Autodesk\Revit\Addins\"
                                                            + $@"{Busbar_2025.App.revitversion}\EAE Busbar\BusbarPlugInSharedParameters.txt";
        }
    }
    /// <summary>
    /// Fetches and parses only when json is null; otherwise the cached object is returned, so
    /// definitions are fetched once while the cache holds them. JObject.Parse throws on text that
    /// is not a JSON object.
    /// </summary>
    private JObject InsertIfEmpty(JObject json, string parseurl, string key)
    {
        if (json == null)
        {
            return Newtonsoft.Json.Linq.JObject.Parse(Helper.Sorgu(parseurl, key));
        }
        return json;
    }
    /// <summary>
    /// Set shared parameters properties & check is it enable
    /// </summary>
    private void GenerateSharedParametersList()
    {
        // Each array entry must carry every key read below; ToString on a missing key throws.
        foreach (var para in VELVERENBusbarSharedParameters.sharedParametersJson["Busbar_PlugIn_SharedParameters"])
        {
            BusbarPlugInSharedParameter busbarPara = new BusbarPlugInSharedParameter()
            {
                Name = para["name"].ToString(),
                Type = para["type"].ToString(),
                Categories = para["category"].ToString(),
                CategoryIds = para["categoryIds"].ToString(),
                DefaultValue = para["defaultValue"].ToString(),
                BuiltInParameterGroup = GetParameterGroupFromString(para["parameterGroup"].ToString()),
                IsEnable = CheckEnable(para["enable"].ToString())
            };

            // Contains uses the name-only, case-insensitive Equals, so a later entry whose name
            // differs only in case from an earlier one is skipped.
            if (!VELVERENBusbarSharedParameters.sharedParameters.Contains(busbarPara))
            {
                VELVERENBusbarSharedParameters.sharedParameters.Add(busbarPara);
            }
        }
    }

    /// <summary>
    /// Check enable status from JToken, if something wrong return false.
    /// </summary>
    /// <param name="input">Enable parameter from JToken</param>
    /// <returns></returns>
    private bool CheckEnable(string input)
    {
        // Only the exact text "1" enables a parameter; "0", empty text and anything else, e.g.
        // "true", give false.
        try
        {
            if (string.IsNullOrEmpty(input)) return false;

            if (input.Equals("1"))
                return true;
            else
            {
                if (input.Equals("0"))
                    return false;
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Loads the shared parameter definitions as JSON if they are not loaded yet.
    /// </summary>
    private void GetSharedParameters()
    {
        // Stores the loaded JSON in the static cache so later runs reuse it.
        VELVERENBusbarSharedParameters.sharedParametersJson = InsertIfEmpty(VELVERENBusbarSharedParameters.sharedParametersJson ,"https://busbar-config.example/busbar/structures/plugin/busbar_plugin_sharedParameters.php", "key=YOUR_API_KEY");
    }

    private List<Definition> GetProjectParameters()
    {
        // Collects the definition of every parameter binding in the document, skipping null keys.
        var parameterMap = doc.ParameterBindings;
        List<Definition> definitions = new List<Definition>();
        var iterator = parameterMap.ForwardIterator();
        iterator.Reset();
        while (iterator.MoveNext())
        {
            var currentIteratorKey = iterator.Key;

            if (currentIteratorKey != null)
            {
                definitions.Add(currentIteratorKey);
            }
        }
        return definitions;
    }

    private ForgeTypeId GetParameterType(string typeName)
    {
        // Case-sensitive match on four type names; any other name, e.g. "Boolean", returns null.
        switch (typeName)
        {
            case "Integer":
                return SpecTypeId.Int.Integer;
            case "Number":
                return SpecTypeId.Number;
            case "Length":
                return SpecTypeId.Length;
            case "Text":
                return SpecTypeId.String.Text;
            default:
                return null;
        }
    }

    /// <summary>
    /// Creates an empty Text (.txt) file that stores temporarly the shared parameter definitions
    /// </summary>
    private void CreateSharedParameterTextFile()
    {
        // Deleting first means definitions written by an earlier run do not remain; Close releases
        // the handle so Revit can open the file.
        if (System.IO.File.Exists(parameterTextFilePath))
        {
            System.IO.File.Delete(parameterTextFilePath);
        }

        System.IO.File.Create(parameterTextFilePath).Close();
    }
    /// <summary>
    /// Control function, if has no parameter difference between json and project 
    /// return false else returns true.
    /// </summary>
    /// <returns></returns>
    private bool CreateOrNot()
    {
        // Returns true when the JSON is not loaded yet, when no project parameter is named
        // "LineId", or when the JSON entry count differs from the cached list. E.g. 12 entries and
        // 12 cached parameters return false; a duplicate name in the JSON leaves 11 cached and
        // keeps returning true.
        int counter = 0;
        if (VELVERENBusbarSharedParameters.sharedParametersJson == null) return true;
        var projectParameters = GetProjectParameters();
        bool isParameterSetupAllreadyDone = false;
        foreach (var item in projectParameters)
        {
            if (item.Name.Equals("LineId"))
            {
                isParameterSetupAllreadyDone = true;
                break;
            }
        }
        if (!isParameterSetupAllreadyDone)
        {
            return true;
        }

        foreach (var para in VELVERENBusbarSharedParameters.sharedParametersJson["Busbar_PlugIn_SharedParameters"])
        {
            counter++;
        }
        if (!counter.Equals(VELVERENBusbarSharedParameters.sharedParameters.Count()))
        {
            return true;
        }
        return false;

    }
    /// <summary>
    /// Creates a new shared parameter definition group.
    /// </summary>
    public void GenerateDefinitionGroup()
    {
        if (CreateOrNot())
        {
            PrepareClass();
            //Application Instance
            Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;
            // Points the application at the freshly emptied file, which changes the shared
            // parameter file for the whole Revit session.
            commandData.Application.Application.SharedParametersFilename = parameterTextFilePath;
            DefinitionFile defintionFile = app.OpenSharedParameterFile();

            // Looking up a group by name yields null when it is absent, so it is created then.
            DefinitionGroup definitionGroup = defintionFile.Groups[VELVERENBusbarSharedParameters.sharedParameterGroupName];

            if (definitionGroup == null)
                definitionGroup = defintionFile.Groups.Create(VELVERENBusbarSharedParameters.sharedParameterGroupName);

            var projectParameters = GetProjectParameters();

            foreach (BusbarPlugInSharedParameter param in VELVERENBusbarSharedParameters.sharedParameters)
            {
                if (param.IsEnable)
                {
                    // A parameter is set up only if no project parameter and no definition in the
                    // group has the same name; the project check compares case-sensitively.
                    bool paramSetup = true;
                    foreach (var item in projectParameters)
                    {
                        try
                        {
                            if (param.Name.Equals(item.Name))
                            {
                                paramSetup = false;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // If reading a project parameter's name fails, the parameter is
                            // treated as not yet set up.
                            paramSetup = true;
                            break;
                        }
                    }
                    if (paramSetup)
                    {
                        foreach (var item in definitionGroup.Definitions)
                        {
                            if (item.Name.Equals(param.Name))
                            {
                                paramSetup = false;
                                break;
                            }
                        }
                    }
                    try
                    {
                        if (paramSetup)
                        {
                            ForgeTypeId parameterType = GetParameterType(param.Type);
                            ExternalDefinitionCreationOptions options = new ExternalDefinitionCreationOptions(param.Name, parameterType);
                            Definition paramDefinition = definitionGroup.Definitions.Create(options);
                            CategorySet mepCategorySet = app.Create.NewCategorySet();

                            // CategoryIds is split on commas; each piece is resolved to a Category
                            // by RevitElementCategories.GetCategoryById.
                            List<string> categories = param.CategoryIds.Split(',').ToList();
                            foreach (string categoryId in categories)
                            {
                                Category mepCategory = RevitElementCategories.GetCategoryById(doc, categoryId);
                                mepCategorySet.Insert(mepCategory);
                            }

                            var myCategorySet = mepCategorySet;

                            InstanceBinding instanceBinding = app.Create.NewInstanceBinding(myCategorySet);

                            // Binds to the active UI document's document under the parameter's
                            // group from the JSON.
                            commandData.Application.ActiveUIDocument.Document.ParameterBindings.Insert(
                                          paramDefinition, instanceBinding, param.BuiltInParameterGroup);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure affects only this parameter: its message is shown and the loop
                        // moves on to the next one.
                        System.Windows.Forms.MessageBox.Show($"Issue : {ex.ToString()}");
                    }
                }
            }
        }
        // Runs whether or not setup happened.
        doc.Regenerate();
    }

    /// <summary>
    /// Gets Built In Parameter Group from strign input
    /// </summary>
    /// <param name="groupName"></param>
    /// <returns></returns>
    private ForgeTypeId GetParameterGroupFromString(string groupName)
    {
        // Compares the display label of each built-in group to the text, ignoring case; empty
        // text, no match or any exception gives the Electrical group.
        try
        {
            if (string.IsNullOrWhiteSpace(groupName))
                return GroupTypeId.Electrical;

            foreach (ForgeTypeId group in ParameterUtils.GetAllBuiltInGroups())
            {
                if (string.Equals(LabelUtils.GetLabelForGroup(group), groupName, StringComparison.OrdinalIgnoreCase))
                    return group;
            }

            return GroupTypeId.Electrical;
        }
        catch
        {
            return GroupTypeId.Electrical;
        }
    }
}

/// <summary>
/// Class for a busbar plugin shared parameter which is include all of the needed properties for adding project parameters.
/// </summary>
public class BusbarPlugInSharedParameter
{
    /// <summary>
    /// Name of the parameter
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Type of the parameter
    /// </summary>
    public string Type { get; set; }
    /// <summary>
    /// Categories of Category list
    /// </summary>
    public string Categories { get; set; }
    /// <summary>
    /// Category Id List
    /// </summary>
    public string CategoryIds { get; set; }
    /// <summary>
    /// Default value of the parameter
    /// </summary>
    public string DefaultValue { get; set; }
    /// <summary>
    /// Parameter group of the parameter
    /// </summary>
    public ForgeTypeId BuiltInParameterGroup { get; set; }
    /// <summary>
    /// Enable info of shared parameter
    /// </summary>
    public bool IsEnable { get; set; }

    public override bool Equals(object obj)
    {
        // Parameters are equal when their names match ignoring case; the other properties are not
        // compared.
        if (obj is not BusbarPlugInSharedParameter other)
            return false;

        return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
    }

    public override int GetHashCode()
    {
        // Lowercasing keeps the hash in line with the case-insensitive Equals; a null Name hashes
        // to 0.
        return Name?.ToLowerInvariant().GetHashCode() ?? 0;
    }
}
