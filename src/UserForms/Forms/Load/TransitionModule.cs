/*
 * Holds the input and output selections for a transition module in static properties, writes them
 * onto a placed Revit element as parameters, and places the module family through an external
 * event. ParameterSetter reads that shared static state, divides the current ratings by a unit
 * factor and looks up conductor codes in the product-group JSON through GetBusbarCode, then
 * regenerates the document. Clean_TransitionModuleParamaterStructures resets the state to null, so
 * callers must fill the properties again before the next ParameterSetter call. ExHandlerTransition
 * loads the family symbol in its own transaction and then asks Revit to start interactive
 * placement of it.
 */
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Busbar_2025.UserForms.Components;
using Newtonsoft.Json.Linq;
using Type = System.Type;
using DataTable = System.Data.DataTable;
using Document = Autodesk.Revit.DB.Document;
using TaskDialogIcon = Autodesk.Revit.UI.TaskDialogIcon;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// Static storage of the string values chosen for the input and output sides; every reader and
    /// writer shares one copy, so values persist between uses until cleared.
    /// </summary>
    public static class TransitionModuleParamaterStructure
    {
        public static string? InputProductGroup { get; set; }
        public static string? OutputProductGroup { get; set; }
        public static string? InputMaterial { get; set; }
        public static string? InputAmperRate { get; set; }
        public static string? InputBusbarCode { get; set; }
        public static string? InputConductorConfiguration { get; set; }
        public static string? OutputConductorConfiguration { get; set; }
        public static string? OutputBusbarCode { get; set; }
        public static string? OutputAmperRate { get; set; }
    }

    /// <summary>
    /// Clears the shared selection state and turns it into element parameter values.
    /// </summary>
    public static class TransitionModuleHelper
    {
        public static void Clean_TransitionModuleParamaterStructures()
        {
            TransitionModuleParamaterStructure.InputProductGroup = null;
            TransitionModuleParamaterStructure.OutputProductGroup = null;
            TransitionModuleParamaterStructure.InputMaterial = null;
            TransitionModuleParamaterStructure.InputAmperRate = null;
            TransitionModuleParamaterStructure.InputBusbarCode = null;
            TransitionModuleParamaterStructure.InputConductorConfiguration = null;
            TransitionModuleParamaterStructure.OutputConductorConfiguration = null;
            TransitionModuleParamaterStructure.OutputBusbarCode = null;
            TransitionModuleParamaterStructure.OutputAmperRate = null;
        }

        /// <summary>
        /// Builds the list of parameter names, storage types and values, then sets each parameter
        /// the element has, skipping names that LookupParameter does not find. All values are
        /// computed while the list is built, before any try block, so an unparsable amp rating or
        /// an unknown product group or configuration throws out of this method and no parameter is
        /// set. Must run inside an open transaction, since it changes parameters and regenerates
        /// the document.
        /// </summary>
        public static void ParameterSetter(Document document, Autodesk.Revit.DB.Element element, double unitFactor)
        {
            List<ParameterStructure> Parameters = new List<ParameterStructure>
            {
                new ParameterStructure {Name = "EL_NominalCurrent",        StorageType = StorageType.Double,   Value = ConvertAmperRate(TransitionModuleParamaterStructure.InputAmperRate)},
                new ParameterStructure {Name = "EL_NominalCurrentCode",    StorageType = StorageType.Integer,  Value = TransitionModuleParamaterStructure.InputBusbarCode},
                new ParameterStructure {Name = "EL_BusbarMaterial",        StorageType = StorageType.Integer,  Value = BusbarMaterial.MaterialNameToValueAsInt(TransitionModuleParamaterStructure.InputMaterial)},
                new ParameterStructure {Name = "EL_IPRate",                StorageType = StorageType.Integer,  Value = 68},

                new ParameterStructure {Name = "EL_BarCount",              StorageType = StorageType.Integer,  Value = GetBusbarCode(TransitionModuleParamaterStructure.InputProductGroup, TransitionModuleParamaterStructure.InputConductorConfiguration)},

                new ParameterStructure {Name = "NominalCurrentCode_Output",StorageType = StorageType.Integer,  Value = TransitionModuleParamaterStructure.OutputBusbarCode},
                new ParameterStructure {Name = "NominalCurrent_Output",    StorageType = StorageType.Double,   Value = ConvertAmperRate(TransitionModuleParamaterStructure.OutputAmperRate)},

                new ParameterStructure {Name = "EL_BarCount_Output",       StorageType = StorageType.Integer,  Value = GetBusbarCode(TransitionModuleParamaterStructure.OutputProductGroup, TransitionModuleParamaterStructure.OutputConductorConfiguration)},
            };

            Autodesk.Revit.DB.Parameter parameter = null;

            foreach (ParameterStructure el in Parameters)
            {
                parameter = element.LookupParameter(el.Name);

                if (parameter != null)
                {

                    try
                    {
                        if (el.StorageType == Autodesk.Revit.DB.StorageType.String)
                        {
                            parameter.Set(el.Value.ToString());
                        }
                        else if (el.StorageType == Autodesk.Revit.DB.StorageType.Integer)
                        {
                            // Values are stored as objects and rebuilt through ToString and Parse,
                            // so a string code such as "3" becomes 3; a null or non-numeric value
                            // throws here, is shown in a message box, and the loop moves on to the
                            // next parameter.
                            parameter.Set(int.Parse(el.Value.ToString()));
                        }
                        else if (el.StorageType == Autodesk.Revit.DB.StorageType.Double)
                        {
                            parameter.Set(double.Parse(el.Value.ToString()));
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }

            // Regenerates once after all parameters are set, so dependent geometry reflects the
            // new values.
            document.Regenerate();

            // Local function capturing unitFactor: an input of "400" with a unitFactor of 2 yields
            // 200.
            double ConvertAmperRate(string input) => double.Parse(input) / unitFactor;
        }

        /// <summary>
        /// Finds the product group whose product_group_name equals ProductGroup, splits its
        /// comma-separated configurations and conductor_codes lists, and returns the code at the
        /// same index as the matching configuration. For example, configurations "A,B" with
        /// conductor_codes "10,20" and a configuration of "B" gives index 1 and returns 20.
        /// Splitting does not trim, so a space after a comma becomes part of the entry and must
        /// match exactly.
        /// </summary>
        internal static int GetBusbarCode(string ProductGroup, string ConductConfiguration)
        {
            string busbarCode = string.Empty;

            foreach (JToken item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString() == ProductGroup)
                {
                    bool ifStop = false;
                    List<string> configs = item["configurations"].ToString().Split(',').ToList();
                    List<string> codes = item["conductor_codes"].ToString().Split(',').ToList();

                    for (int i = 0; i < configs.Count(); i++)
                    {
                        if (configs[i].ToString().Equals(ConductConfiguration))
                        {
                            try
                            {
                                // When a configuration has no code at its index, the indexer
                                // throws; the empty catch ignores that and the search continues.
                                busbarCode = codes[i];
                                ifStop = true;
                                break;
                            }
                            catch
                            {

                            }
                        }
                    }
                    // Stops at the first matching group; if nothing matched, busbarCode stays
                    // empty and int.Parse throws a FormatException.
                    if (ifStop == true) break;
                }

            }
            return int.Parse(busbarCode);
        }
    }

    /// <summary>
    /// External event handler, so Execute runs in Revit's API context, where the document can be
    /// changed.
    /// </summary>
    public class ExHandlerTransition : IExternalEventHandler
    {
        public static readonly List<Autodesk.Revit.DB.ElementId> _addedElementIds = new List<ElementId>();

        public void Execute(UIApplication ap)
        {
            Autodesk.Revit.UI.UIDocument uidoc = ap.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = ap.ActiveUIDocument.Document;

            Autodesk.Revit.DB.Transaction transaction = new Transaction(doc);
            // The transaction covers only loading the symbol and is committed before placement,
            // because PostRequestForElementTypePlacement only queues a placement that Revit runs
            // after this handler returns.
            transaction.Start("Insert Transition Module");

            Autodesk.Revit.DB.FamilySymbol familySymbol = Helper.InsertElement(doc, TranstionModuleName, TranstionModuleSymbolName);
            transaction.Commit();

            // A null symbol means nothing was loaded, so no placement is requested.
            if(familySymbol != null)
            {
                try
                {
                    uidoc.Application.ActiveUIDocument.PostRequestForElementTypePlacement(familySymbol);
                }
                catch(Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
        }

        /// <summary>
        /// The name of the External Event.
        /// </summary>
        public string GetName() => @"TransitionModuleForm";

        /// <summary>
        /// Family and type names passed to Helper.InsertElement; changing them changes which family
        /// symbol is loaded.
        /// </summary>
        public static string TranstionModuleName = "631_VELVEREN_CCR_KX_Transition Module";
        public static string TranstionModuleSymbolName = "Standard";
    }
}
