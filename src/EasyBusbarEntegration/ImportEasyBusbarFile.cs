/*
 * Imports a JSON busbar layout: the picked file is parsed into a token tree, each Line is placed
 * in one transaction as a chain of family instances, and all placed instances are connected.
 * ProcessJsonToken finds Line tokens and starts the recursive ProcessElement, which places each
 * element, aligns it to its parent's connector and hands a free connector to its children, while
 * SetParameters fills parameters from values inherited from the line root. Per-line state, the
 * used-connector set and the product list live in fields. Two updaters are paused during the
 * import, and errors and an import log call are reported on every exit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.UI;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Exceptions;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Services;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Utilities;
using Busbar_2019_2020_2021.UserForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration
{
    /// <summary>
    /// Manual transaction mode lets Execute open, commit or roll back its own transaction; the
    /// fields below carry state between the recursive ProcessElement calls within one run.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ImportEasyBusbarFile : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        /// <summary>
        /// Provides UnitFactor, which SetParameters passes on to the parameter rules and setters.
        /// </summary>
        private Commands.UnitType unitType;
        /// <summary>
        /// Resolves the Revit type name for each element from the line root and the element itself;
        /// an empty result skips placement of that element.
        /// </summary>
        private ParameterMapping mapping;
        /// <summary>
        /// Shared by every ConnectorManager created in this class, so a connector marked as used in
        /// one ProcessElement call stays used for all later calls and for ConnectInstances.
        /// </summary>
        private HashSet<Connector> usedConnectors = new HashSet<Connector>();
        private ProjectJsonData projectJsonData;
        /// <summary>
        /// Placement transform of the current Line root, rebuilt from its matrixWorld for each
        /// Line; used only when placing an element that has no parent connector.
        /// </summary>
        private Transform transform;
        /// <summary>
        /// Reference transform taken from a non-Line root's matrix; starts as identity and is
        /// passed with the line transform to FirstProductRotation.
        /// </summary>
        private Transform refTransfrom;
        /// <summary>
        /// Rotation of the current line root, with a missing value stored as 0.
        /// </summary>
        private double? rotationAxe;
        /// <summary>
        /// New GUID per Line token, written to each placed instance's LineId parameter so all
        /// products of one line share it.
        /// </summary>
        private string lineId;
        /// <summary>
        /// Cleared for every Line and set to true when a root that is not a Line descends into its
        /// first child; forwarded to FirstProductRotation.
        /// </summary>
        private bool dryOrCanibetControl = false;
        /// <summary>
        /// Data of the current Line root; its ANA_URUN_GRUBU and ILETKEN_CINSI feed the family and
        /// type names of every descendant, and it is attached to logged errors.
        /// </summary>
        private ElementJsonDatas rootElementData;
        /// <summary>
        /// Every placed instance across all lines, in placement order; connected as a whole after
        /// processing and counted for the import log.
        /// </summary>
        private List<FamilyInstance> allProducts = new List<FamilyInstance>();
        /// <summary>
        /// Reflection snapshot of the root's properties except matrixWorld, keyed by property name;
        /// the default inherited values for descendants that get no branch values.
        /// </summary>
        private Dictionary<string, object> rootElementValues = new Dictionary<string, object>();
        private FamilyLoader familyLoader;
        private bool hasErrors = false;
        /// <summary>
        /// Module codes whose children are attached by connector id rather than all to the
        /// opposite-side connector.
        /// </summary>
        private List<string> tModules = new List<string>
        {
            "TO", "TYL", "TYR",
        };

        // Import log için
        private System.Diagnostics.Stopwatch importStopwatch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Number of Line tokens met, counted before each line is processed, so lines that fail are
        /// included.
        /// </summary>
        private int totalLineCount = 0;
        /// <summary>
        /// Raw JSON text sent with the import log; left empty if the file can't be read.
        /// </summary>
        private string importedJsonContent = "";
        private string jsonProjectName = "";

        /// <summary>
        /// Runs the import inside one transaction and reports problems through ErrorLogger; the
        /// outer finally writes the import log on every exit, including the early returns.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Her çalıştırmada error listesi sıfırla
            ErrorLogger.ClearErrors();

            try
            {
                // Setup basic variables
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
                unitType = new Commands.UnitType(doc);
                mapping = new ParameterMapping();
                transform = Transform.Identity;
                refTransfrom = Transform.Identity;
                familyLoader = new FamilyLoader(doc);
                // This manager is used only for the final ConnectInstances pass; ProcessElement
                // creates its own managers over the same usedConnectors set.
                Services.ConnectorManager connectorManager = new Services.ConnectorManager(doc, usedConnectors);
                TransformHelper transformHelper = new TransformHelper(doc);

                // Get file path
                FileDialogSelector fileDialogSelector = new FileDialogSelector();
                string filePath = fileDialogSelector.GetFilePath();
                // File.Exists is also false for a null or empty path, so any selection that
                // doesn't name an existing file ends here, before the updaters are touched or
                // timing starts.
                if (!File.Exists(filePath))
                {
                    ErrorLogger.LogError(ErrorCode.FileNotFound, "JSON file not found.", "Path: " + filePath);
                    message = "JSON file not found.";
                    return Result.Failed;
                }

                // Import log için JSON içeriğini oku
                try { importedJsonContent = File.ReadAllText(filePath); }
                catch { importedJsonContent = ""; }

                // JSON'dan projectName oku (log için)
                jsonProjectName = "";
                try
                {
                    // Parsing as a JObject throws when the root is an array or the text is not
                    // JSON; the name then stays empty and the log falls back to the active project
                    // name.
                    var earlyJArr = Newtonsoft.Json.Linq.JObject.Parse(importedJsonContent);
                    jsonProjectName = earlyJArr["projectName"]?.ToString() ?? "";
                }
                catch { jsonProjectName = ""; }

                // Start import timing
                importStopwatch.Restart();
                totalLineCount = 0;

                // Sadece import süresince InstanceUpdater ve DuctUpdater'ı sustur.
                InstanceUpdater.Unregister();
                // From here every exit path re-registers both updaters: the JSON failure branch
                // does it directly, the transaction path in its finally.
                DuctUpdater.Unregister();

                // Both are assigned inside the try and its catch returns, so they are always set
                // once the transaction starts.
                JToken jsonToken;
                JsonSerializer serializer;

                try
                {
                    using (StreamReader file = File.OpenText(filePath))
                    using (JsonTextReader reader = new JsonTextReader(file) as JsonTextReader)
                    {
                        // JsonTextReader'ın iç yığınını büyüt (derin hiyerarşi için)
                        (reader as JsonReader).MaxDepth = 1024;
                        // The whole file is loaded into one token tree before any element is
                        // created, so malformed JSON anywhere aborts the import with nothing
                        // placed.
                        jsonToken = JToken.ReadFrom(reader);
                    }

                    // The same depth limit is set on the serializer because ProcessJsonToken
                    // reuses it for ToObject on each Line; with TypeNameHandling off, type
                    // metadata in the JSON is not used to choose classes.
                    serializer = JsonSerializer.Create(new JsonSerializerSettings 
                    { 
                        MaxDepth = 1024,
                        TypeNameHandling = TypeNameHandling.None
                    });
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogError(ErrorCode.JsonParsingError, "Failed to read or deserialize JSON file", "Path: " + filePath, ex);
                    message = "Failed to read or deserialize JSON file: " + ex.Message;
                    InstanceUpdater.Register();
                    DuctUpdater.Register();
                    return Result.Failed;
                }

                // Start transaction - wrap in try-catch
                try
                {
                    // All lines are created in this single transaction: a failure escaping
                    // ProcessJsonToken rolls back every placed element, while a failure in
                    // ConnectInstances is only logged and the placements are still committed.
                    using (Transaction t = new Transaction(doc, "Import EasyBusbar"))
                    {
                        t.Start();

                        // Process JSON elements
                        try
                        {
                            // ProcessElement catches and logs failures of individual elements, so
                            // this catch handles failures outside them, such as ToObject on a Line
                            // token.
                            ProcessJsonToken(jsonToken, serializer);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogElementError(ErrorCode.ElementProcessingFailed, "Failed to process elements", details: "Root JSON processing", ex: ex);
                            message = "Failed to process elements: " + ex.Message;
                            // Rolling back discards every instance created so far in this run, not
                            // just the failing line.
                            t.RollBack();
                            ErrorLogger.ShowErrorDialog(doc);
                            return Result.Failed;
                        }

                        // Connect instances
                        try
                        {
                            // Runs once after all lines are placed, over allProducts, with the
                            // usedConnectors set filled during placement.
                            connectorManager.ConnectInstances(allProducts);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "Failed to connect instances", details: $"Count: {allProducts.Count}", ex: ex);
                            // Connection errors are logged but don't fail the entire import
                        }

                        t.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // Reached for example when Start or Commit throws; disposing a started but
                    // uncommitted transaction rolls it back, so nothing from this run remains.
                    ErrorLogger.LogError(ErrorCode.Unknown, "Unexpected error during import", "", ex);
                    hasErrors = true;
                }
                finally
                {
                    // Import bitti -- observer'ları geri aç.
                    InstanceUpdater.Register();
                    DuctUpdater.Register();

                    // Show error dialog if there are errors
                    if (hasErrors || ErrorLogger.GetErrors().Count > 0)
                    {
                        // The dialog appears whenever anything was logged, even though the command
                        // then returns Succeeded.
                        ErrorLogger.ShowErrorDialog(doc);
                    }
                }

                // Returned even when elements failed; the outcome shows in the error dialog and in
                // the result flag of the import log.
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner handlers, for example in setup or in the file
                // dialog.
                ErrorLogger.LogElementError(ErrorCode.Unknown, "Fatal error in Execute", ex: ex, details: ex.Message);
                message = "Fatal error: " + ex.Message;
                return Result.Failed;
            }
            finally
            {
                // Import log kaydı — her koşulda (başarılı veya hatalı) çağrılır
                // Hata olsa bile log at ki import'un gerçekleştiği dosya adı ve zaman kaydedilsin
                importStopwatch.Stop();
                // Logging is wrapped so that no failure in it can change the command's result or
                // hide the original error.
                try
                {
                    var errs = ErrorLogger.GetErrors();

                    // Hata detaylarını JSON string olarak serialize et
                    string errorDetailsJson = "[]";
                    try
                    {
                        // Each logged error is reduced to code, message, details, SAP code and
                        // line name; if serialization fails the details stay as an empty JSON
                        // array.
                        var errorSummaryList = new List<object>();
                        foreach (var e in errs)
                        {
                            errorSummaryList.Add(new
                            {
                                code = e.Code.ToString(),
                                message = e.Message,
                                details = e.Details,
                                sapCode = e.SAPCode,
                                lineName = e.LineName
                            });
                        }
                        errorDetailsJson = Newtonsoft.Json.JsonConvert.SerializeObject(errorSummaryList);
                    }
                    catch { }

                    // 1 only when hasErrors is false and nothing was logged; any error, including
                    // a connector failure on a committed import, gives 0.
                    int resultInt = (!hasErrors && errs.Count <= 0) ? 1 : 0;
                    
                    // The JSON projectName is preferred and an empty or unreadable one falls back
                    // to the active project's name; elapsed time is truncated to whole seconds, so
                    // 59.9 s is logged as 59.
                    new UsageCalculater().ImportLog(
                        App.Client_Name,
                        !string.IsNullOrEmpty(jsonProjectName) ? jsonProjectName : Busbar_2019_2020_2021.Commands.App.UI.ActiveProject.Name,
                        PlugIn_Info.Panel_Name,
                        totalLineCount,
                        allProducts.Count,
                        (int)importStopwatch.Elapsed.TotalSeconds,
                        importedJsonContent,
                        errs.Count,
                        errorDetailsJson,
                        App.revitversion,
                        Busbar_2019_2020_2021.Commands.App.Version.current_version ?? "",
                        resultInt
                    );
                }
                catch (Exception) { }
            }
        }

        // Focus on the family instance after placement
        private void FocusOnFamilyInstance(FamilyInstance familyInstance, double focus_distance)
        {
            // Selects and shows the instance, then zooms the matching open view to its bounding
            // box grown by focus_distance millimetres on every side; any failure is ignored.
            try
            {
                uidoc.Selection.SetElementIds(new HashSet<ElementId> { familyInstance.Id });
                uidoc.ShowElements(familyInstance.Id);
                uidoc.RefreshActiveView();

                Autodesk.Revit.DB.View activeView = uidoc.ActiveView;
                if (activeView != null)
                {
                    BoundingBoxXYZ bbox = familyInstance.get_BoundingBox(activeView);
                    if (bbox != null)
                    {
                        // The margin is converted to Revit's internal feet: the 10000 mm used by
                        // ProcessElement becomes about 32.81 ft added to each side of the box.
                        var distanceInFeet = UnitUtils.ConvertToInternalUnits(focus_distance, DisplayUnitType.DUT_MILLIMETERS);
                        XYZ min = bbox.Min - new XYZ(distanceInFeet, distanceInFeet, distanceInFeet);
                        XYZ max = bbox.Max + new XYZ(distanceInFeet, distanceInFeet, distanceInFeet);

                        // Zooming needs the UIView whose id matches the active view; if none of
                        // the open UI views matches, nothing is zoomed.
                        UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiView != null)
                        {
                            uiView.ZoomAndCenterRectangle(min, max);
                        }
                    }
                    else
                    {
                        // Without a bounding box in this view, the whole view is fitted instead.
                        UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiView != null)
                        {
                            uiView.ZoomToFit();
                        }
                    }
                }
            }
            catch
            {
                // Focus operation is not critical, continue even if it fails
            }
        }

        /// <summary>
        /// Walks the parsed JSON by its type field: Project, Cabinet and Dry only recurse into
        /// children, each Line is deserialized and placed as a root, arrays recurse into every
        /// item, and any other type or token kind is skipped.
        /// </summary>
        private void ProcessJsonToken(JToken Token, JsonSerializer serializer)
        {
            if (Token.Type == JTokenType.Object)
            {
                // A missing type field gives null, which matches no case, so the object is
                // ignored.
                string objectType = Token["type"]?.ToString();

                switch (objectType)
                {
                    case "Project":

                        if (Token["children"] != null)
                        {
                            foreach (var childToken in Token["children"])
                            {
                                ProcessJsonToken(childToken, serializer);
                            }
                        }

                        break;

                    case "Line":
                        // Each Line starts with this flag cleared and a fresh id, so these values
                        // from the previous line do not carry over.
                        dryOrCanibetControl = false;
                        rootElementData = Token.ToObject<ElementJsonDatas>(serializer);
                        this.lineId = Guid.NewGuid().ToString();
                        totalLineCount++;

                        // No parent and isRootElement true make ProcessElement rebuild the line's
                        // transform and inherited values before placing anything.
                        ProcessElement(rootElementData, null, null, true);
                        break;

                    case "Cabinet":
                    case "Dry":

                        if (Token["children"] != null)
                        {
                            foreach (var childToken in Token["children"])
                            {
                                ProcessJsonToken(childToken, serializer);
                            }
                        }

                        break;
                }
            }
            else if (Token.Type == JTokenType.Array)
            {
                foreach (var item in Token.Children())
                    ProcessJsonToken(item, serializer);
            }
        }

        /// <summary>
        /// Places one element and recurses into its children: builds the inherited value set,
        /// resolves and places the family instance, moves and rotates it onto the parent connector
        /// or onto the line transform for a first element, marks the joined connectors, and hands
        /// the remaining connectors to the children. Failures are logged and the children are still
        /// tried against this element's parent.
        /// </summary>
        private void ProcessElement(ElementJsonDatas elementData, FamilyInstance parentInstance = null, Autodesk.Revit.DB.Connector parentConnector = null, bool isRootElement = false, Dictionary<string, object> branchRootValues = null)
        {
            // A new manager and helper for each call; state is shared only through usedConnectors
            // and the class fields.
            Services.ConnectorManager connectorManager = new Services.ConnectorManager(doc, usedConnectors);
            TransformHelper transformHelper = new TransformHelper(doc);

            try
            {
                Dictionary<string, object> combinedValues;

                if (isRootElement)
                {
                    // A root that is not a Line only contributes its matrix as refTransfrom and
                    // descends into its first child as a new root; it places nothing itself and
                    // its other children are not visited.
                    if (elementData.type != "Line")
                    {
                        if (elementData.children.Count() != 0)
                        {
                            dryOrCanibetControl = true;

                            var matrix = elementData.matrixWorld;
                            // matrixWorld must be a flat list of 16 numbers; anything else throws
                            // into the catch below, which logs and retries the children without a
                            // parent.
                            if (matrix == null || matrix.Count != 16)
                            {
                                throw new ArgumentException("Matrix must have 16 elements.");
                            }
                            refTransfrom = transformHelper.MatrixToTransform(matrix, elementData);
                            ProcessElement(elementData.children[0], null, null, true);
                        }
                        return;
                    }

                    // Line root state is reset here: all descendants inherit from
                    // rootElementValues unless a branch supplies its own values.
                    rootElementData = elementData;
                    // Keys are ElementJsonDatas property names, matching what
                    // MergeElementJsonDatas looks up; matrixWorld is left out so it is not
                    // inherited by children.
                    rootElementValues = typeof(ElementJsonDatas).GetProperties()
                                         .Where(p => p.Name != "matrixWorld")
                                         .ToDictionary(p => p.Name, p => p.GetValue(elementData));

                    var matrixWorld = elementData.matrixWorld;
                    if (matrixWorld == null || matrixWorld.Count != 16)
                    {
                        throw new ArgumentException("Matrix must have 16 elements.");
                    }

                    // A missing rotation is stored as 0 so FirstProductRotation always receives a
                    // value.
                    if (elementData.rotationAxe == null)
                    {
                        rotationAxe = 0;
                    }

                    else
                    {
                        rotationAxe = elementData.rotationAxe;
                    }
                    // Replaces the line transform, which also discards any BasisX negation left
                    // from the previous line.
                    transform = transformHelper.MatrixToTransform(matrixWorld, elementData);

                    // combinedValues başlangıcı
                    combinedValues = new Dictionary<string, object>(rootElementValues);
                }

                else
                {
                    // Children get the values their parent chose, its rdMergedValues; only when
                    // none are passed do they fall back to the line root's values.
                    if (branchRootValues != null)
                    {
                        combinedValues = new Dictionary<string, object>(branchRootValues);
                    }
                    else
                    {
                        combinedValues = new Dictionary<string, object>(rootElementValues);
                    }
                }

                // Two copies of the inherited values: fixedMergedValues receives any RD additions
                // and sets this element's parameters, while rdMergedValues is what the children
                // inherit.
                Dictionary<string, object> fixedMergedValues = new Dictionary<string, object>(combinedValues);
                Dictionary<string, object> rdMergedValues = new Dictionary<string, object>(combinedValues);

                // Apply RD rule from ModuleCodeConfigHelper (if rule match found)
                // RD gibi R + rakam kodu ise RD değerlerini eklemek için kullanılır
                bool applied = false;

                if (!string.IsNullOrEmpty(elementData.MODUL_KODU) && elementData.SAPCode.HasValue)
                {
                    // R kodu mu kontrol et: R + rakam pattern'i (örn: R2S, R10S)
                    bool isRDModule = elementData.MODUL_KODU.StartsWith("R") &&
                                      elementData.MODUL_KODU.Length > 1 &&
                                      char.IsDigit(elementData.MODUL_KODU[1]);

                    if (isRDModule)
                    {
                        int sapCode = elementData.SAPCode.Value;
                        // AddRdValues adds to fixedMergedValues using combinedValues; when it
                        // reports a match, the children inherit the converted values instead of
                        // the plain copy.
                        applied = ModuleCodeConfigHelper.AddRdValues(sapCode, fixedMergedValues, combinedValues);

                        if (applied)
                        {
                            // The children's values are rebuilt from scratch and hold only what
                            // ConvertRdValuesToNormalValues writes from fixedMergedValues.
                            rdMergedValues = new Dictionary<string, object>();
                            ModuleCodeConfigHelper.ConvertRdValuesToNormalValues(fixedMergedValues, rdMergedValues);
                        }
                    }
                }

                // Process elements that can be connected.
                if (!string.IsNullOrEmpty(elementData.MODUL_KODU))
                {
                    // Names come from the line root, not the element: with ANA_URUN_GRUBU G,
                    // ILETKEN_CINSI A-B and MODUL_KODU M, the family name is the fixed prefix
                    // followed by G-B and CombName is G-A-B-M; without a hyphen the family name
                    // ends at G, and A-B-C appends only -B.
                    string[] parts = rootElementData.ILETKEN_CINSI.Split('-');
                    string rightPart = (parts.Length > 1) ? "-" + parts[1] : "";
                    string getFamilyName = "E-LINE " + rootElementData.ANA_URUN_GRUBU + rightPart;

                    string CombName = rootElementData.ANA_URUN_GRUBU + "-" + rootElementData.ILETKEN_CINSI + "-" + elementData.MODUL_KODU;

                    string revitName = mapping.GetRevitName(rootElementData, elementData);
                    // Without a type name the element is skipped but its children are still
                    // placed, attached to this element's parent connector as if it were absent.
                    if (string.IsNullOrEmpty(revitName))
                    {
                        // Revit adı alınamadı — aile yükleme hatası.
                        // Eleman adı + SAP kodu log'da net ayırt etsin diye struct alanlarını parça parça yazıyoruz
                        // (ana ürün, ileten cins, modül kodu, SAP, ek tipi, uzunluk).
                        var ctx = new { type = elementData.type, sap = elementData.SAPCode, modul = elementData.MODUL_KODU, ana = rootElementData.ANA_URUN_GRUBU, iletken = rootElementData.ILETKEN_CINSI, ek = elementData.EK_TIPI, uzunluk = elementData.UZUNLUK };
                        // If serializing the context fails, the exception message is embedded
                        // instead so the log entry is still written.
                        string ctxJson = "{}";
                        try { ctxJson = Newtonsoft.Json.JsonConvert.SerializeObject(ctx, Newtonsoft.Json.Formatting.Indented); }
                        catch (Exception ex2) { ctxJson = "{\"error\": \"" + ex2.Message + "\"}"; }
                        ErrorLogger.LogElementError(ErrorCode.FamilyLoadFailed,
                            "Revit name could not be determined from JSON data",
                            elementData,
                            null,
                            null,
                            $"CombName: {CombName}, Module Code: {elementData.MODUL_KODU}, Element JSON: {ctxJson}");

                        if (elementData.children != null && elementData.children.Count > 0)
                        {
                            foreach (ElementJsonDatas childData in elementData.children)
                                ProcessElement(childData, parentInstance, parentConnector, isRootElement: false, branchRootValues: rdMergedValues);
                        }
                        return;
                    }
                    // Resolves the symbol through FamilyLoader from the combined name, the type
                    // name and the family name.
                    FamilySymbol familySymbol = familyLoader.InsertElement(CombName, revitName, "Standard", getFamilyName);
                    // An inactive symbol can't be placed, so it is activated and the document
                    // regenerated first.
                    if (!familySymbol.IsActive)
                    {
                        familySymbol.Activate();
                        doc.Regenerate();
                    }

                    // Initial placement is at the parent connector or the origin; the final
                    // position and orientation come from the moves and rotations below.
                    XYZ loc = parentConnector != null ? parentConnector.Origin : XYZ.Zero;
                    FamilyInstance familyInstance = doc.Create.NewFamilyInstance(loc, familySymbol, StructuralType.NonStructural);
                    doc.Regenerate();
                    // The instance is recorded before parameters and connectors are handled, so it
                    // is still counted and connected if a later step throws.
                    allProducts.Add(familyInstance);

                    // Yerleştirilen elemana odaklan
                    FocusOnFamilyInstance(familyInstance, 10000);

                    // Set parameters
                    SetParameters(fixedMergedValues, elementData, familyInstance, unitType.UnitFactor);
                    // Regenerating after the parameters are set lets the connectors and the
                    // comments parameter reflect the new values before they are read.
                    doc.Regenerate();

                    // Process connectors
                    string Ref = familyInstance.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS)?.AsString() ?? "";
                    // When the placed family's comments contain RotationAdjusted, the line
                    // transform's X axis is flipped; as a field, the flip holds for later first
                    // placements until the next Line rebuilds it, and each such instance flips it
                    // again.
                    bool Control = Ref.Contains("RotationAdjusted");
                    if (Control)
                    {
                        transform.BasisX = transform.BasisX.Negate();
                    }

                    ConnectorSet connectors = familyInstance.MEPModel.ConnectorManager.Connectors;
                    // Chooses a free connector of the new instance using its elbow face directions
                    // and the parent connector; this is the side that will be joined to the
                    // parent.
                    Connector nextHandSideConnector = connectorManager.GetUnusedConnector(connectors, GeometryProcessor.ElbowFaceDirectionValues(familyInstance), parentConnector);
                    if (nextHandSideConnector == null)
                    {
                        throw new InvalidOperationException("Failed to get the next connector.");
                    }

                    doc.Regenerate();

                    // Handle first element setup
                    if (parentConnector == null)
                    {
                        // For the first element of a chain, the other connector is the reference
                        // for moving onto the line transform.
                        Connector PairConnector = connectorManager.FindOtherConnector(familyInstance, nextHandSideConnector);
                        transformHelper.FirstProductMove(familyInstance, transform, PairConnector);
                        doc.Regenerate();

                        // If the placed type's Ref parameter differs from the module code, Neutral
                        // inside is toggled: 1 becomes 0, any other value becomes 1.
                        if (elementData.MODUL_KODU != familyInstance.LookupParameter("Ref").AsString())
                        {
                            Autodesk.Revit.DB.Parameter parameter = familyInstance.LookupParameter("Neutral inside");
                            int newValue = parameter.AsInteger().Equals(1) ? 0 : 1;
                            parameter.Set(newValue);
                        }
                        doc.Regenerate();

                        // Rotation uses the line transform, the reference transform from a
                        // non-Line root, the line's rotationAxe and dryOrCanibetControl.
                        transformHelper.FirstProductRotation(familyInstance, transform, refTransfrom, PairConnector, elementData, rotationAxe, dryOrCanibetControl);
                        doc.Regenerate();
                    }

                    // Move element in line if not root element
                    if (!isRootElement && parentConnector != null)
                    {
                        try
                        {
                            // The instance is translated so its chosen connector lands on the
                            // parent's, leaving gaps within the short curve tolerance;
                            // RotateInstanceToMatchConnector may return a different connector,
                            // which then counts as the joined side.
                            XYZ delta = parentConnector.Origin - nextHandSideConnector.Origin;
                            if (delta.GetLength() > doc.Application.ShortCurveTolerance)
                            {
                                ElementTransformUtils.MoveElement(doc, familyInstance.Id, delta);
                            }
    
                            nextHandSideConnector = transformHelper.RotateInstanceToMatchConnector(familyInstance, parentConnector, nextHandSideConnector, elementData.MODUL_KODU);
                            doc.Regenerate();
                        }
                        catch (Exception ex)
                        {
                            // An alignment failure leaves the instance where it is; its connectors
                            // are still marked and its children still processed.
                            ErrorLogger.LogElementError(ErrorCode.TransformationFailed, "Failed to align child element with parent", elementData, rootElementData, ex: ex, details: $"Module Code: {elementData.MODUL_KODU}, Element ID: {familyInstance.Id.IntegerValue}");
                        }
                    }
                    doc.Regenerate();
                    uiapp.ActiveUIDocument.RefreshActiveView();

                    // Mark connectors as used
                    connectorManager.MarkConnectorAsUsed(nextHandSideConnector);
                    // Both joined connectors are marked in the shared set, so the lookup below
                    // skips them.
                    if (parentConnector != null)
                    {
                        connectorManager.MarkConnectorAsUsed(parentConnector);
                    }

                    // With the joined connector marked used, this returns another free connector,
                    // the side the next element attaches to; an instance with no free connector
                    // left ends in the catch.
                    Connector oppositeSideConnector = connectorManager.GetUnusedConnector(connectors, GeometryProcessor.ElbowFaceDirectionValues(familyInstance), parentConnector);

                    if (oppositeSideConnector == null)
                    {
                        throw new InvalidOperationException("Failed to get the remaining connector.");
                    }

                    // Process child elements
                    if (elementData.children != null && elementData.children.Count > 0 && tModules.Contains(elementData.MODUL_KODU))
                    {
                        // Children of TO, TYL and TYR attach to connectors chosen by id, using
                        // only the first two children and skipping a connector that isn't found;
                        // TO sends child 0 to connector 1 and child 1 to connector 2 whichever
                        // side joined the parent.
                        if (elementData.MODUL_KODU == "TO")
                        {
                            // TO için sağ ve sol çıkışlar
                            if (elementData.children.Count > 0)
                            {
                                // İlk child'ı Connector 1'e bağla (sol çıkış)
                                Connector leftConnector = connectorManager.FindConnectorById(connectors, 1);
                                if (leftConnector != null)
                                    ProcessElement(elementData.children[0], familyInstance, leftConnector, isRootElement: false, branchRootValues: rdMergedValues);
                            }

                            if (elementData.children.Count > 1)
                            {
                                // İkinci child'ı Connector 2'ye bağla (sağ çıkış)
                                Connector rightConnector = connectorManager.FindConnectorById(connectors, 2);
                                if (rightConnector != null)
                                    ProcessElement(elementData.children[1], familyInstance, rightConnector, isRootElement: false, branchRootValues: rdMergedValues);
                            }
                        }
                        else if (elementData.MODUL_KODU == "TYL" || elementData.MODUL_KODU == "TYR")
                        {
                            // For TYL and TYR the outlets follow the joined connector: joined 1
                            // gives children on 3 then 2, joined 2 gives 1 then 3, joined 3 gives
                            // 2 then 1; any other id places no children.
                            if (nextHandSideConnector.Id == 1)
                            {
                                // İlk child'ı Connector 3'e bağla
                                if (elementData.children.Count > 0)
                                {
                                    Connector connector2 = connectorManager.FindConnectorById(connectors, 3);
                                    if (connector2 != null)
                                        ProcessElement(elementData.children[0], familyInstance, connector2, isRootElement: false, branchRootValues: rdMergedValues);
                                }

                                // İkinci child'ı Connector 2'ye bağla
                                if (elementData.children.Count > 1)
                                {
                                    Connector connector3 = connectorManager.FindConnectorById(connectors, 2);
                                    if (connector3 != null)
                                        ProcessElement(elementData.children[1], familyInstance, connector3, isRootElement: false, branchRootValues: rdMergedValues);
                                }
                            }
                            else if (nextHandSideConnector.Id == 2)
                            {
                                // İlk child'ı Connector 1'e bağla
                                if (elementData.children.Count > 0)
                                {
                                    Connector connector1 = connectorManager.FindConnectorById(connectors, 1);
                                    if (connector1 != null)
                                        ProcessElement(elementData.children[0], familyInstance, connector1, isRootElement: false, branchRootValues: rdMergedValues);
                                }

                                // İkinci child'ı Connector 3'e bağla
                                if (elementData.children.Count > 1)
                                {
                                    Connector connector3 = connectorManager.FindConnectorById(connectors, 3);
                                    if (connector3 != null)
                                        ProcessElement(elementData.children[1], familyInstance, connector3, isRootElement: false, branchRootValues: rdMergedValues);
                                }
                            }
                            else if (nextHandSideConnector.Id == 3)
                            {
                                // İlk child'ı Connector 2'ye bağla
                                if (elementData.children.Count > 0)
                                {
                                    Connector connector2 = connectorManager.FindConnectorById(connectors, 2);
                                    if (connector2 != null)
                                        ProcessElement(elementData.children[0], familyInstance, connector2, isRootElement: false, branchRootValues: rdMergedValues);
                                }

                                // İkinci child'ı Connector 1'e bağla
                                if (elementData.children.Count > 1)
                                {
                                    Connector connector1 = connectorManager.FindConnectorById(connectors, 1);
                                    if (connector1 != null)
                                        ProcessElement(elementData.children[1], familyInstance, connector1, isRootElement: false, branchRootValues: rdMergedValues);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Normal modüller için (TO, TYL, TYR hariç) -- sırayla bağla
                        if (elementData.children != null)
                        {
                            // Every child attaches to the same opposite-side connector of this
                            // instance and inherits rdMergedValues.
                            foreach (ElementJsonDatas childData in elementData.children)
                            {
                                ProcessElement(childData, familyInstance, oppositeSideConnector, false, rdMergedValues);
                            }
                        }
                    }
                }

                // Modül kodu olmayan eleman -- yerleştirilmedi, değerler child'lara aktarılıyor
                else
                {
                    // Without children there is nothing to do; otherwise each child reuses this
                    // element's parent and connector.
                    if (elementData.children == null || !elementData.children.Any()) return;
                    foreach (ElementJsonDatas childData in elementData.children)
                        ProcessElement(childData, parentInstance, parentConnector, isRootElement: false, branchRootValues: rdMergedValues);
                }
            }
            catch (Exception ex)
            {
                // On failure the children are retried against this element's parent and connector,
                // but with the line root's values rather than the branch values; an instance
                // already placed for this element stays in the model and in allProducts.
                ErrorLogger.LogElementError(ErrorCode.ElementProcessingFailed, "Failed to process element", elementData, rootElementData, ex: ex, details: $"Module Code: {elementData.MODUL_KODU}, Is Root: {isRootElement}");
                
                // Continue with child elements even if this element fails
                if (elementData.children != null && elementData.children.Count > 0)
                {
                    foreach (ElementJsonDatas childData in elementData.children)
                    {
                        try
                        {
                            ProcessElement(childData, parentInstance, parentConnector, isRootElement: false, branchRootValues: rootElementValues);
                        }
                        catch
                        {
                            // Skip child elements that also fail
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges inherited and element values, then for each non-null property whose name maps to
        /// a Revit parameter lets a mapping rule handle it or sets it directly; a throw stops the
        /// remaining properties of this element but not the import.
        /// </summary>
        public void SetParameters(Dictionary<string, object> rootValues, ElementJsonDatas item, Autodesk.Revit.DB.Element element, double unitFactor)
        {
            ParameterMapping mapping = new ParameterMapping();
            try
            {
                ElementJsonDatas mergedValues = MergeElementJsonDatas(rootValues, item);

                foreach (PropertyInfo property in typeof(ElementJsonDatas).GetProperties())
                {
                    string jsonKey = property.Name;
                    object value = property.GetValue(mergedValues);
                    if (value == null) continue;

                    // Properties with no mapped parameter name are ignored.
                    string paramName = mapping.GetRevitName(jsonKey);
                    if (string.IsNullOrEmpty(paramName)) continue;

                    // ApplyRules returning true means a rule handled the value, so the default
                    // setter and the LineId write are skipped for that property.
                    if (!mapping.ApplyRules(element, paramName, value, unitFactor, mergedValues, doc))
                    {
                        ParameterHelper.SetParameterValue(element, paramName, value, unitFactor);

                        // LineId is written only on the default path, so an element whose every
                        // value is handled by rules gets none.
                        Parameter lineParam = element.LookupParameter("LineId");
                        lineParam?.Set(lineId);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ParameterValueSetFailed, "Failed to set parameters", item, rootElementData, ex: ex, details: $"Element ID: {element.Id.IntegerValue}");
                // A parameter failing to set should not stop the entire import
            }
        }

        /// <summary>
        /// Builds a new ElementJsonDatas from the inherited values, then overlays every non-null
        /// property of the item, so the item wins wherever it has a value: inherited UZUNLUK 3000
        /// with item UZUNLUK null gives 3000, with item 1500 gives 1500.
        /// </summary>
        private ElementJsonDatas MergeElementJsonDatas(Dictionary<string, object> rootValues, ElementJsonDatas item)
        {
            ElementJsonDatas merged = new ElementJsonDatas();
            try
            {
                foreach (var kvp in rootValues)
                {
                    // Keys that don't name a writable property are dropped.
                    PropertyInfo prop = typeof(ElementJsonDatas).GetProperty(kvp.Key);
                    if (prop != null && prop.CanWrite)
                        prop.SetValue(merged, kvp.Value);
                }

                // A non-nullable value-type property is never null, so the item's value always
                // overwrites the inherited one for it.
                foreach (PropertyInfo prop in typeof(ElementJsonDatas).GetProperties())
                {
                    object value = prop.GetValue(item);
                    if (value != null && prop.CanWrite)
                        prop.SetValue(merged, value);
                }
            }
            catch (Exception ex)
            {
                // A value of the wrong type for a property makes SetValue throw; the partly filled
                // object is still returned.
                ErrorLogger.LogElementError(ErrorCode.ElementProcessingFailed, "Failed to merge element data", item, rootElementData, ex: ex, details: "Error merging root values with item values");
                // Return the partially merged data we have
            }

            return merged;
        }
    }
}
