/*
 * Registers the plug-in's shared parameters in the open Revit project. GenerateDefinitionGroup
 * first asks CreateOrNot whether any work is needed. If so, PrepareClass sets the shared-parameter
 * file path, loads the parameter list as JSON into a static cache if it is still empty, recreates
 * an empty shared-parameter file, and turns each JSON entry into a BusbarPlugInSharedParameter in
 * a static list. Each enabled entry whose name is neither a bound project parameter nor already in
 * the file's group is then created as an external definition and bound as an instance parameter to
 * its listed categories.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Holds the document and command data for one registration run. parameterTextFilePath starts
    /// empty and is filled by the first PrepareClass call.
    /// </summary>
    public class SharedParameters
    {
        /// <summary>
        /// doc is used to read existing bindings and to regenerate, while new bindings are inserted
        /// into the active UI document reached through commandData.
        /// </summary>
        Document doc;
        ExternalCommandData commandData;
        private string parameterTextFilePath = string.Empty;


        public SharedParameters(Document document, ExternalCommandData externalCommandData)
        {
            doc = document;
            commandData = externalCommandData;
        }

        /// <summary>
        /// The order matters: the path must be set before the file is created, and the JSON must be
        /// loaded before the list is built from it.
        /// </summary>
        private void PrepareClass()
        {
            GenerateParameterTextFilePath();
            GetSharedParameters();
            CreateSharedParameterTextFile();
            GenerateSharedParametersList();
        }

        /// <summary>
        /// The path is built only when none is set, so later runs on the same instance keep the
        /// first path. It combines App.userName_ and App.revitversion, giving one file per user and
        /// Revit version under the roaming add-in folder.
        /// </summary>
        private void GenerateParameterTextFilePath()
        {
            if (String.IsNullOrEmpty(parameterTextFilePath))
            {
                parameterTextFilePath =
                    "C:\\Users\\" + App.userName_ + "\\AppData\\Roaming\\" +
                    "Autodesk\\Revit\\Addins\\" + App.revitversion + "\\" +
                    "VELVEREN Busbar\\" +
                    "BusbarPlugInSharedParameters.txt";
            }
        }

        /// <summary>
        /// A non-null object is returned unchanged, so the remote request runs only while the cache
        /// is empty. Otherwise the text that Helper.Sorgu returns for the url and key is parsed,
        /// and a reply that is not a JSON object makes JObject.Parse throw.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject InsertIfEmpty(Newtonsoft.Json.Linq.JObject json, string parseurl, string key)
        {
            if (json == null)
            {
                return Newtonsoft.Json.Linq.JObject.Parse(Helper.Sorgu(parseurl, key));
            }
            return json;
        }

        /// <summary>
        /// Each item of the Busbar_PlugIn_SharedParameters array becomes one entry. Every key read
        /// here must be present, because indexing a missing key yields null and ToString on it
        /// throws. Contains uses the type's Equals, so names that differ only in case count as
        /// duplicates and the first occurrence is kept.
        /// </summary>
        private void GenerateSharedParametersList()
        {
            foreach (var parameter in VELVERENBusbarSharedParameters.sharedParametersJson["Busbar_PlugIn_SharedParameters"])
            {
                BusbarPlugInSharedParameter tempBusbarPlugInSharedParameter = new BusbarPlugInSharedParameter()
                {
                    Name = parameter["name"].ToString(),
                    Type = parameter["type"].ToString(),
                    Categories = parameter["category"].ToString(),
                    CategoryIds = parameter["categoryIds"].ToString(),
                    DefaultValue = parameter["defaultValue"].ToString(),
                    BuiltInParameterGroup = GetParameterGroupFromString(parameter["parameterGroup"].ToString()),
                    IsEnable = CheckEnable(parameter["enable"].ToString())
                };

                if (!VELVERENBusbarSharedParameters.sharedParameters.Contains(tempBusbarPlugInSharedParameter))
                {
                    VELVERENBusbarSharedParameters.sharedParameters.Add(tempBusbarPlugInSharedParameter);
                }
            }
        }

        /// <summary>
        /// Enum.TryParse here is case-sensitive: an exact enum member name gives that group, while
        /// an empty, unknown or differently-cased name gives INVALID.
        /// </summary>
        private BuiltInParameterGroup GetParameterGroupFromString(string groupName)
        {
            try
            {
                if (!String.IsNullOrEmpty(groupName))
                {
                    BuiltInParameterGroup tempGroup;
                    if (Enum.TryParse<BuiltInParameterGroup>(groupName, out tempGroup))
                    {
                        return tempGroup;
                    }
                    return BuiltInParameterGroup.INVALID;
                }
                return BuiltInParameterGroup.INVALID;
            }
            catch
            {
                return BuiltInParameterGroup.INVALID;
            }
        }

        /// <summary>
        /// Only the exact string "1" enables a parameter. "0", empty, null or any other text, such
        /// as "true" or " 1", gives false.
        /// </summary>
        private bool CheckEnable(string input)
        {
            try
            {
                if (String.IsNullOrEmpty(input))
                {
                    return false;
                }
                else if (input.Equals("1"))
                {
                    return true;
                }
                else if (input.Equals("0"))
                {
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
        /// Fills the static JSON cache only when it is still null, so every later call reuses the
        /// first reply.
        /// </summary>
        private void GetSharedParameters()
        {
            VELVERENBusbarSharedParameters.sharedParametersJson =
                InsertIfEmpty(VELVERENBusbarSharedParameters.sharedParametersJson,
                "https://busbar-plugins.example/busbar/structures/plugin/busbar_plugin_sharedParameters.php",
                "key=YOUR_API_KEY");
        }

        /// <summary>
        /// Walks the document's binding map and collects every non-null definition key, which gives
        /// the names already bound as project parameters.
        /// </summary>
        private List<Definition> GetProjectParameters()
        {
            BindingMap bindings = doc.ParameterBindings;
            var tempDefinitionList = new List<Definition>();
            DefinitionBindingMapIterator iterator = bindings.ForwardIterator();
            iterator.Reset();
            while (iterator.MoveNext())
            {
                Definition tDefinition = iterator.Key;
                if (tDefinition != null)
                {
                    tempDefinitionList.Add(tDefinition);
                }
            }

            return tempDefinitionList;
        }

        /// <summary>
        /// Returns parameter type
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private ParameterType GetParameterType(string typeName)
        {
            // Matching is exact and case-sensitive. Any other text, such as "integer" or "YesNo",
            // maps to ParameterType.Invalid, and that value is passed on unchanged into the
            // definition options.
            switch (typeName)
            {
                case "Integer":
                    return ParameterType.Integer;
                case "Number":
                    return ParameterType.Number;
                case "Length":
                    return ParameterType.Length;
                case "Text":
                    return ParameterType.Text;
                default:
                    return ParameterType.Invalid;
            }
        }

        /// <summary>
        /// Deletes any existing file and creates a zero-length one, so the group and its
        /// definitions are rebuilt from nothing on each preparation. The stream is closed at once
        /// so that Revit can open the file afterwards.
        /// </summary>
        private void CreateSharedParameterTextFile()
        {
            if (File.Exists(parameterTextFilePath))
            {
                File.Delete(parameterTextFilePath);
            }

            FileStream fs = File.Create(parameterTextFilePath);
            fs.Close();
        }

        /// <summary>
        /// Returns true, meaning registration must run, when no JSON is cached, when no bound
        /// parameter is named LineId, or when the number of JSON entries differs from the size of
        /// the static list. Example: 12 JSON entries of which two share a name ignoring case leave
        /// 11 list entries, so this returns true on every call.
        /// </summary>
        private bool CreateOrNot()
        {
            var i = 0;
            if (VELVERENBusbarSharedParameters.sharedParametersJson == null)
            {
                return true;
            }
            var currentRevitProjectParameters = GetProjectParameters();
            var isThereAnyLineIdParameters = false;
            foreach (var param in currentRevitProjectParameters)
            {
                // The comparison is exact and case-sensitive. A bound LineId parameter is taken as
                // the sign that this project was set up before.
                if (param.Name.Equals("LineId"))
                {
                    isThereAnyLineIdParameters = true;
                    break;
                }
            }
            if (!isThereAnyLineIdParameters)
            {
                return true;
            }
            foreach (var parameter in VELVERENBusbarSharedParameters.sharedParametersJson["Busbar_PlugIn_SharedParameters"])
            {
                i++;
            }
            if (!i.Equals(VELVERENBusbarSharedParameters.sharedParameters.Count()))
            {
                return true;
            }
            return false;
        }

        public void GenerateDefinitionGroup()
        {
            var result = CreateOrNot();
            if (result)
            {
                PrepareClass();

                Autodesk.Revit.ApplicationServices.Application application = commandData.Application.Application;
                // The application-wide shared-parameter setting is pointed at the freshly emptied
                // file before it is opened, because OpenSharedParameterFile reads whichever file
                // this setting names.
                commandData.Application.Application.SharedParametersFilename = parameterTextFilePath;
                DefinitionFile definitionFile = application.OpenSharedParameterFile();
                // The Groups indexer gives null when no group has that name, which is the usual
                // case in a freshly emptied file, so the group is created next.
                DefinitionGroup group = definitionFile.Groups[Busbar_2019_2020_2021.Commands.VELVERENBusbarSharedParameters.sharedParameterGroupName];

                if (group == null)
                {
                    group = definitionFile.Groups.Create(Busbar_2019_2020_2021.Commands.VELVERENBusbarSharedParameters.sharedParameterGroupName);
                }

                // This list is read once, before the loop, so parameters bound during the loop are
                // not in it. The group.Definitions check further down is what catches names added
                // to the file during this run.
                var currentRevitProjectParameters = GetProjectParameters();

                /// Istenilen shared parameter dosyası oluşturulur.
                /// Istenilen parametreler dosyaya tek tek bir alta yazılır.

                foreach (var tempBusbarPlugInSharedParameter in VELVERENBusbarSharedParameters.sharedParameters)
                {
                    /// Checks Parameter is enabled or not
                    if (tempBusbarPlugInSharedParameter.IsEnable)
                    {
                        /// Loops currentRevitProjectParameters parameters if there is any.
                        /// if there is a parameter that has same name;
                        ///     then create == false;
                        ///     break loop and start from beginning 
                        var create = true;
                        if (currentRevitProjectParameters != null)
                        {
                            foreach (var param in currentRevitProjectParameters)
                            {
                                try
                                {
                                    // Unlike the case-insensitive duplicate check on the list,
                                    // this comparison is exact and case-sensitive. If it throws,
                                    // the parameter is treated as new.
                                    if (tempBusbarPlugInSharedParameter.Name.Equals(param.Name))
                                    {
                                        create = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    create = true;
                                    break;
                                }
                            }
                        }

                        if (create)
                        {
                            /// Loops shared parameters if there is any.
                            /// if there is a parameter that has same name;
                            ///     then create == false;
                            foreach (Definition param in group.Definitions)
                            {
                                if (param.Name.Equals(tempBusbarPlugInSharedParameter.Name))
                                {
                                    create = false;
                                    break;
                                }
                            }
                        }

                        if (create)
                        {
                            try
                            {
                                ParameterType parameterType = GetParameterType(tempBusbarPlugInSharedParameter.Type);
                                ExternalDefinitionCreationOptions definitionOption = new ExternalDefinitionCreationOptions(tempBusbarPlugInSharedParameter.Name, parameterType);
                                // A failure anywhere in this block, from creating the definition
                                // to binding it, is shown in a message box, and the loop goes on
                                // with the next parameter.
                                Definition paramDef = group.Definitions.Create(definitionOption);

                                CategorySet categoryset = application.Create.NewCategorySet();
                                // CategoryIds is a comma-separated string. Each piece is passed to
                                // RevitElementCategories.GetCategoryById exactly as split, without
                                // trimming, and the category it returns is added to the set.
                                List<string> tempCategoryIds = tempBusbarPlugInSharedParameter.CategoryIds.Split(new char[] { ',' }).ToList();

                                foreach (var categoryId in tempCategoryIds)
                                {
                                    Category tempCat = RevitElementCategories.GetCategoryById(doc, categoryId);
                                    categoryset.Insert(tempCat);
                                }

                                InstanceBinding instanceBinding = application.Create.NewInstanceBinding(categoryset);
                                // Binds the definition as an instance parameter on every category
                                // in the set, passing INVALID as the group argument.
                                commandData.Application.ActiveUIDocument.Document.ParameterBindings.Insert(paramDef, instanceBinding, BuiltInParameterGroup.INVALID);

                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show($"Issue : {ex.ToString()}");
                            }
                        }
                    }
                }
            }
            // Runs whether or not registration took place.
            doc.Regenerate();
        }
    }
}
