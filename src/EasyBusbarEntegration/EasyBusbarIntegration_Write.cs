/*
 * Imports a JSON busbar layout into the open Revit document as chains of connected family
 * instances. Execute reads the chosen file into a token tree and suspends two updaters. Inside a
 * single transaction, ProcessJsonToken walks container objects and hands each "Line" object to
 * ProcessElement. ProcessElement recursively places one instance per element that has a module
 * code, moves and rotates the first product from the line's world matrix, and aligns each later
 * product to a free connector of its parent. Line-level values flow down the recursion as
 * dictionaries and are merged into each element's own data when parameters are set. Fields such as
 * transform, lineId, rootElementData, usedConnectors and allProducts are shared by the whole
 * recursion; once the walk ends, all placed products are passed to ConnectInstances and the
 * updaters are registered again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using UIFramework;
using Newtonsoft.Json;
using System.Dynamic;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Security.Cryptography;
using View = Autodesk.Revit.DB.View;
using static System.Collections.Specialized.BitVector32;
using System.Reflection;
using System.Reflection.Emit;
using System.Diagnostics;

using Newtonsoft.Json.Linq;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using Busbar_2025.EasyBusbarEntegration.Services;
using ConnectorManager = Busbar_2025.EasyBusbarEntegration.Services.ConnectorManager;
using Busbar_2025.Commands;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using System.Text.Json.Serialization;
using System.Text.Json;
using Busbar_2025.UserForms;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;

namespace Busbar_2025.EasyBusbarEntegration
{
    /// <summary>
    /// Manual transaction mode means Execute opens its own Transaction, and manual regeneration is
    /// why doc.Regenerate is called after almost every placement step below.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ImportEasyBusbarFile : IExternalCommand
    {
        /// <summary>
        /// Shared by every ConnectorManager created in Execute and in each ProcessElement call, so
        /// a connector marked used in one recursion step is still recorded as used in all later
        /// steps of the run.
        /// </summary>
        private HashSet<Connector> usedConnectors = new HashSet<Connector>();
        /// <summary>
        /// Every instance placed during the run, in placement order; Execute passes it to
        /// ConnectInstances only after the whole tree has been placed.
        /// </summary>
        List<FamilyInstance> allProducts = new List<FamilyInstance>();

        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;

        UnitType unitType;
        ParameterMapping mapping;

        /// <summary>
        /// Property values of the Line element being placed, keyed by property name and excluding
        /// matrixWorld; descendants start from a copy of it, and the next Line root replaces it.
        /// </summary>
        private Dictionary<string, object> rootElementValues = new Dictionary<string, object>();
        private ProjectJsonData projectJsonData;
        /// <summary>
        /// transform is built from the Line root's matrixWorld and drives the move and rotation of
        /// that line's first product. refTransfrom is set only when a non-Line root with children
        /// is processed; otherwise it keeps its last value, starting from Identity.
        /// transform.BasisX is negated in place for flagged instances, so that change carries over
        /// to later placements until the next Line root rebuilds it.
        /// </summary>
        private Transform transform, refTransfrom;
        /// <summary>
        /// A null rotationAxe in the JSON is stored as 0 before being passed to
        /// FirstProductRotation.
        /// </summary>
        private double? rotationAxe;
        /// <summary>
        /// Reset to false for each Line token and set to true when a non-Line root with children is
        /// processed; it is passed through to FirstProductRotation.
        /// </summary>
        private bool dryOrCanibetControl;
        /// <summary>
        /// A new Guid for each Line token; SetParameters writes it to each placed instance's
        /// "LineId" parameter, so all products of one line carry the same value.
        /// </summary>
        private string lineId;
        /// <summary>
        /// The Line element currently being placed; its ANA_URUN_GRUBU and ILETKEN_CINSI build the
        /// family names for every descendant, and it is attached to error log entries.
        /// </summary>
        private ElementJsonDatas rootElementData;
        private bool hasErrors = false; // Track if we've encountered any errors during processing
        /// <summary>
        /// Created for the current document in Execute; it supplies the FamilySymbol for each
        /// placed element.
        /// </summary>
        private FamilyLoader familyLoader;

        /// <summary>
        /// The command returns Failed when the file is missing, when the JSON cannot be read, or
        /// when the tree walk throws. Errors from individual elements, from connecting instances,
        /// or from the transaction itself are logged and shown in a summary, and the command still
        /// returns Succeeded.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Cleared first so the summary shown at the end lists only this run's errors.
            ErrorLogger.ClearErrors();
            
            try
            {
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;

                unitType = new UnitType(doc);
                mapping = new ParameterMapping();
                // Both transforms start at identity; ProcessElement replaces transform for each
                // Line root.
                transform = Transform.Identity;
                refTransfrom = Transform.Identity;
               
                familyLoader = new FamilyLoader(doc);
                // This manager is used only for ConnectInstances after the walk, but it shares
                // usedConnectors with the managers created inside ProcessElement.
                var connectorManager = new ConnectorManager(doc, usedConnectors);
                var transformHelper = new TransformHelper(doc);

                // File.Exists returns false for a null or empty path, so a cancelled dialog also
                // ends here as FileNotFound.
                string filePath = new FileDialogSelector().GetFilePath();
                if (!File.Exists(filePath)) 
                { 
                    ErrorLogger.LogError(
                        ErrorCode.FileNotFound, 
                        "JSON file not found.", 
                        $"Path: {filePath}"
                    );
                    message = "JSON file not found.";
                    return Result.Failed;
                }

                // **Unregister the updaters during the import.**
                InstanceUpdater.Unregister();
                // From here on, every exit path registers both updaters again: the JSON read
                // failure branch does it directly, and the transaction block does it in its
                // finally.
                DuctUpdater.Unregister();

                JToken rootToken;
                JsonSerializer serializer;
                
                try
                {
                    using (StreamReader reader = File.OpenText(filePath))
                    using (JsonTextReader jsonReader = new JsonTextReader(reader))
                    {
                        // The file nests each product under its parent, so a long chain produces
                        // deep nesting. The limit is raised here, and the serializer gets the same
                        // limit so that ToObject on a deep Line token does not fail later.
                        jsonReader.MaxDepth = 1024;
                        rootToken = JToken.ReadFrom(jsonReader);
                    }
                    
                    // With TypeNameHandling.None, "$type" properties in the file do not choose CLR
                    // types. ProcessJsonToken uses this serializer for each Line's ToObject call.
                    serializer = JsonSerializer.Create(new JsonSerializerSettings
                    {
                        MaxDepth = 1024,
                        TypeNameHandling = TypeNameHandling.None
                    });
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogError(
                        ErrorCode.JsonParsingError, 
                        $"Failed to read or deserialize JSON file", 
                        $"Path: {filePath}",
                        ex
                    );
                    message = $"Failed to read or deserialize JSON file: {ex.Message}";
                    InstanceUpdater.Register();
                    DuctUpdater.Register();
                    return Result.Failed;
                }

                try
                {
                    // The whole import runs in one transaction. Most per-element failures are
                    // caught inside ProcessElement, so only an exception that escapes the walk
                    // rolls back every product placed so far.
                    using (Transaction trans = new Transaction(doc, "Import EasyBusbar"))
                    {
                        trans.Start();
                        try
                        {
                            ProcessJsonToken(rootToken, serializer);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogElementError(
                                ErrorCode.ElementProcessingFailed, 
                                $"Failed to process elements", 
                                null, 
                                null, 
                                ex,
                                "Root JSON processing"
                            );
                            message = $"Failed to process elements: {ex.Message}";
                            // Rolling back discards all placed instances, so a failed walk leaves
                            // the document unchanged.
                            trans.RollBack();
                            
                            // Show error summary
                            ErrorLogger.ShowErrorSummary(doc);
                            
                            return Result.Failed;
                        }
                        
                        try
                        {
                            // This runs only after the full tree is placed, so allProducts holds
                            // every instance. A failure here is logged and the commit still goes
                            // ahead.
                            connectorManager.ConnectInstances(allProducts);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogElementError(
                                ErrorCode.ConnectorMatchingFailed, 
                                $"Failed to connect instances", 
                                null, 
                                null, 
                                ex,
                                $"Count: {allProducts.Count}"
                            );
                            // Continue anyway, this is not fatal
                        }
                        
                        // The commit keeps all placed instances, even those whose elements logged
                        // alignment or parameter errors.
                        trans.Commit();
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogError(
                        ErrorCode.Unknown, 
                        $"Unexpected error during import", 
                        "",
                        ex
                    );
                    // Reached when the transaction block itself throws, for example while starting
                    // or committing; the flag makes sure the summary below is shown.
                    hasErrors = true;
                }
                finally
                {
                    // **Re-register the updaters after the transaction.**
                    InstanceUpdater.Register();
                    DuctUpdater.Register();
                    
                    // Always show error summary at the end, even if successful
                    if (hasErrors || ErrorLogger.GetErrors().Count > 0)
                    {
                        ErrorLogger.ShowErrorSummary(doc);
                    }
                }

                // Also reached after the outer catch above has logged an unexpected transaction
                // error.
                return Result.Succeeded;
            }
            catch (System.Exception ex)
            {
                // Catches failures outside the inner blocks, such as reading the active document
                // or running the file dialog.
                ErrorLogger.LogElementError(
                    ErrorCode.Unknown, 
                    $"Fatal error in Execute", 
                    null,
                    null,
                    ex,
                    ex.Message
                );
                message = $"Fatal error: {ex.Message}";
                return Result.Failed;
            }
        }

        /// <summary>
        /// Selects the instance, brings it into view, and then zooms the active view to its
        /// bounding box padded by focus_distance millimetres on every side. Every exception is
        /// swallowed, so view handling cannot interrupt placement. ProcessElement passes 10000,
        /// which is a 10 m margin.
        /// </summary>
        void FocusOnFamilyInstance(FamilyInstance familyInstance, double focus_distance)
        {
            try
            {
                // Select the element (optional)
                uidoc.Selection.SetElementIds(new HashSet<ElementId> { familyInstance.Id });

                // Zoom to the FamilyInstance
                uidoc.ShowElements(familyInstance.Id);

                // Optionally, force a view refresh
                uidoc.RefreshActiveView();

                // Get the active view
                var activeView = uidoc.ActiveView;

                if (activeView != null)
                {

                    // Get the element's bounding box in the view
                    BoundingBoxXYZ elementBox = familyInstance.get_BoundingBox(activeView);

                    if (elementBox != null)
                    {
                        // Expand bounding box by focus_distance millimetres in all directions (Horizontal, Vertical, and Depth)
                        double focusSize = UnitUtils.ConvertToInternalUnits(focus_distance, UnitTypeId.Millimeters);
                        XYZ zoomMin = elementBox.Min - new XYZ(focusSize, focusSize, focusSize);
                        XYZ zoomMax = elementBox.Max + new XYZ(focusSize, focusSize, focusSize);

                        // Zoom the view to the expanded box
                        UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        uiView?.ZoomAndCenterRectangle(zoomMin, zoomMax);
                    }
                    else
                    {
                        var uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        // Fallback used when the element has no bounding box in the active view.
                        uiView?.ZoomToFit();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Dispatches on the object's "type" string. "Project", "Dry" and "Cabinet" are treated
        /// only as containers, and their children are walked. A "Line" is deserialized whole, with
        /// its nested children, and placed through ProcessElement. Objects with any other type or
        /// no type, and primitive tokens, are ignored. Arrays are walked item by item, so the root
        /// may be an array of projects or lines.
        /// </summary>
        private void ProcessJsonToken(JToken token, JsonSerializer serializer)
        {
            if (token.Type == JTokenType.Object)
            {
                string elementType = token["type"]?.ToString();
                switch (elementType)
                {   
                    case "Project":
                        if (token["children"] != null)
                            foreach (JToken child in token["children"])
                                ProcessJsonToken(child, serializer);
                        break;
                    case "Line":
                        // Line-level state is reset before placement; the flag becomes true only
                        // if ProcessElement later meets a non-Line root.
                        dryOrCanibetControl = false;
                        // Stored before ProcessElement runs; ProcessElement stores the same object
                        // again on its root branch.
                        rootElementData = token.ToObject<ElementJsonDatas>(serializer);
                        lineId = Guid.NewGuid().ToString(); // Unique identifier for each line

                        ProcessElement(rootElementData, null, null, true);
                        break;
                    case "Dry":
                    case "Cabinet":
                        if (token["children"] != null)
                        {
                            foreach (JToken child in token["children"])
                            {
                                ProcessJsonToken(child, serializer);
                            }
                        }
                        break;
                }
            }
            else if (token.Type == JTokenType.Array)
            {
                foreach (JToken child in token.Children())
                {
                    ProcessJsonToken(child, serializer);
                }
            }
        }

        /// <summary>
        /// Module codes handled as three-connector junctions: their children are attached to
        /// specific connector ids instead of the single free connector.
        /// </summary>
        private List<string> tModules = new List<string> { "TO", "TYL", "TYR" };

        /// <summary>
        /// Places one element and recurses into its children. On the root call it first sets
        /// line-wide state: transform, rotationAxe, rootElementData and rootElementValues. An
        /// element with a module code is placed as an instance, aligned to parentConnector, and its
        /// children are attached to its free connectors. An element without a module code is not
        /// placed, and its children attach to the same parent connector. branchRootValues carries
        /// the inherited values from the parent and is ignored on the root call. Any exception is
        /// logged, and the children are then still attempted.
        /// </summary>
        private void ProcessElement(ElementJsonDatas elementData, FamilyInstance parentInstance, Connector parentConnector, bool isRootElement, Dictionary<string, object> branchRootValues = null)
        {
            // New managers are made on each call, but they share the usedConnectors field, so the
            // used state covers the whole run.
            var connectorManager = new ConnectorManager(doc, usedConnectors);
            var transformHelper = new TransformHelper(doc);
            
            try
            {
                if (isRootElement)
                {
                    if (elementData.type != "Line")
                    {
                        // A non-Line root is not placed itself. Only its first child is processed,
                        // as a new root, after refTransfrom is taken from this element's matrix;
                        // the other children are skipped, and an element with no children is
                        // skipped entirely.
                        if (elementData.children.Count() != 0)
                        {
                            dryOrCanibetControl = true;

                            var matrixValues = elementData.matrixWorld;
                            if (matrixValues == null || matrixValues.Count != 16)
                            {
                                throw new ArgumentException("Matrix must have 16 elements.");
                            }

                            refTransfrom = transformHelper.MatrixToTransform(matrixValues, elementData);
                            ProcessElement(elementData.children[0], null, null, true);
                        }
                        return;
                    }

                    rootElementData = elementData;

                    // Store root element values
                    rootElementValues = typeof(ElementJsonDatas)
                    .GetProperties()
                    .Where(p => p.Name != "matrixWorld")
                    .ToDictionary(p => p.Name, p => p.GetValue(elementData));

                    // Apply transformation matrix
                    var matrixWorld = elementData.matrixWorld;
                    if (matrixWorld == null || matrixWorld.Count != 16)
                    {
                        throw new ArgumentException("Matrix must have 16 elements.");
                    }

                    if (elementData.rotationAxe == null)
                    {
                        rotationAxe = 0;
                    }
                    else
                    {
                        rotationAxe = elementData.rotationAxe;
                    }


                    // Used later by FirstProductMove and FirstProductRotation for the first
                    // product placed under this root.
                    transform = transformHelper.MatrixToTransform(matrixWorld, elementData);
                }

                // The root starts from the line's values, and a descendant starts from what its
                // parent passed down. The dictionary is copied so that changes here never alter
                // the parent's dictionary.
                Dictionary<string, object> elementRootValues = new Dictionary<string, object>(!isRootElement && branchRootValues != null ? branchRootValues : rootElementValues);

                // deleteRD_value holds the values used for this element's own parameters.
                // newRD_value holds what its children inherit, and it is a plain copy unless the
                // R-module rule below replaces it.
                Dictionary<string, object> deleteRD_value = new Dictionary<string, object>(elementRootValues);

                Dictionary<string, object> newRD_value = new Dictionary<string, object>(elementRootValues);
                if ((!string.IsNullOrEmpty(elementData.MODUL_KODU)) && elementData.SAPCode != null)
                {
                    // This matches codes of "R" followed by a digit; for example, "R2x" passes,
                    // while "R" and "RX" do not. When AddRdValues reports true, the children
                    // inherit the converted values instead of a plain copy.
                    if (elementData.MODUL_KODU.StartsWith("R") && elementData.MODUL_KODU.Length > 1 && char.IsDigit(elementData.MODUL_KODU[1]))
                    {
                       
                        if (ModuleCodeConfigHelper.AddRdValues((int)elementData.SAPCode, deleteRD_value, elementRootValues))
                        {
                            newRD_value = new Dictionary<string, object>();

                            ModuleCodeConfigHelper.ConvertRdValuesToNormalValues(deleteRD_value, newRD_value);
                        }
                    }
                }
                if ((!string.IsNullOrEmpty(elementData.MODUL_KODU)))
                {
                    // Only the second dash-separated part of ILETKEN_CINSI is kept as the suffix.
                    // For example, "A-B" and "A-B-C" both give "-B", and "A" gives an empty
                    // suffix.
                    string[] parts = rootElementData.ILETKEN_CINSI.Split('-');
                    string suffix = parts.Length > 1 ? "-" + parts[1] : "";
                    string ANAUrunGrup = "E-LINE " + rootElementData.ANA_URUN_GRUBU + suffix;

                    // Built from the line's group and conductor type plus this element's own
                    // module code, for example "G-A-B-M"; FamilyLoader uses it together with the
                    // mapped Revit name.
                    string CombName = rootElementData.ANA_URUN_GRUBU + "-" + rootElementData.ILETKEN_CINSI + "-" + elementData.MODUL_KODU;
                    string revitName = mapping.GetRevitName(rootElementData, elementData);
                    
                    // With no mapped family, nothing is placed. The element is logged with a JSON
                    // snapshot, and its children are attached to this element's parent and parent
                    // connector.
                    if (string.IsNullOrEmpty(revitName))
                    {
                        var elementJson = new
                        {
                            type = elementData.type,
                            SAPCode = elementData.SAPCode,
                            MODUL_KODU = elementData.MODUL_KODU,
                            ANA_URUN_GRUBU = rootElementData.ANA_URUN_GRUBU,
                            ILETKEN_CINSI = rootElementData.ILETKEN_CINSI,
                            EK_TIPI = elementData.EK_TIPI,
                            UZUNLUK = elementData.UZUNLUK
                        };
                        
                        // The fallback keeps logging from throwing if the anonymous object cannot
                        // be serialized.
                        string jsonData = "{}";
                        try {
                            jsonData = JsonConvert.SerializeObject(elementJson, Formatting.Indented);
                        } catch (Exception jsonEx) {
                            jsonData = $"{{\"error\": \"{jsonEx.Message}\"}}";
                        }
                        
                        ErrorLogger.LogElementError(
                            ErrorCode.FamilyLoadFailed, 
                            $"Revit name could not be determined from JSON data", 
                            elementData, 
                            null, 
                            null,
                            $"CombName: {CombName}, Module Code: {elementData.MODUL_KODU}, Element JSON: {jsonData}"
                        );
                        
                        // Process children even if parent has an issue
                        if (elementData.children != null && elementData.children.Count > 0)
                        {
                            foreach (var childData in elementData.children)
                            {
                                ProcessElement(childData, parentInstance, parentConnector, false, newRD_value);
                            }
                        }
                        
                        return;
                    }

                    // Insert the element into the document using the FamilyLoader
                    FamilySymbol familySymbol = familyLoader.InsertElement(CombName, revitName, "Standard", ANAUrunGrup);

                    // A symbol must be active before NewFamilyInstance can use it, and
                    // regeneration makes the activation take effect first.
                    if (!familySymbol.IsActive)
                    {
                        familySymbol.Activate();
                        doc.Regenerate();
                    }

                    // The starting point is only provisional; the move and rotation steps below
                    // set the final position and orientation.
                    XYZ point = parentConnector != null ? parentConnector.Origin : XYZ.Zero;
                    // Place the element
                    FamilyInstance placedInstance = doc.Create.NewFamilyInstance(
                            point,
                            familySymbol,
                            StructuralType.NonStructural);

                    // Regenerated so that the connectors and parameters of the new instance are
                    // available to the steps below.
                    doc.Regenerate();

                    allProducts.Add(placedInstance);

                    FocusOnFamilyInstance(placedInstance, 10000);
                    // Set the parameters on the placed instance
                    SetParameters(deleteRD_value, elementData, placedInstance, unitType.UnitFactor);


                    doc.Regenerate();
                    // The flag is read back from the Comments parameter after the parameters are
                    // set. Negating BasisX changes the shared transform, so two flagged instances
                    // in one line cancel each other out.
                    string currShape = placedInstance.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS)?.AsString() ?? "";
                    if (currShape.Contains("RotationAdjusted"))
                    {
                        transform.BasisX = transform.BasisX.Negate();
                    }
                    ConnectorSet connectorSet = placedInstance.MEPModel.ConnectorManager.Connectors;
                    // This is the connector that joins the parent. The elbow face directions and
                    // parentConnector guide the choice.
                    Connector connector = connectorManager.GetUnusedConnector(connectorSet, GeometryProcessor.ElbowFaceDirectionValues(placedInstance), parentConnector);

                    if (connector == null)
                    {
                        // The throw is caught below, and the children are then attached to this
                        // element's parent connector.
                        throw new InvalidOperationException("Failed to get the next connector.");
                    }
                    doc.Regenerate();

                    // **If it's the root element, position and orient relative to BIM file coordinates and rotation**
                    if (parentConnector == null)
                    {
                        // First product of a chain: it is moved using the connector opposite the
                        // joining one and rotated from the line's matrix and axis.
                        Connector otherConnector = connectorManager.FindOtherConnector(placedInstance, connector);
                        transformHelper.FirstProductMove(placedInstance, transform, otherConnector);
                        doc.Regenerate();

                        if (elementData.MODUL_KODU != placedInstance.LookupParameter("Ref").AsString())
                        {
                            var neutralParam = placedInstance.LookupParameter("Neutral inside");
                            // Toggles the value when "Ref" differs from the module code: 1 becomes
                            // 0, and any other value becomes 1.
                            int newValue = neutralParam.AsInteger().Equals(1) ? 0 : 1;
                            neutralParam.Set(newValue);
                        }
                        doc.Regenerate();

                        transformHelper.FirstProductRotation(placedInstance, transform, refTransfrom, otherConnector, elementData, rotationAxe, dryOrCanibetControl);
                        doc.Regenerate();
                    }
                    
                    if (!isRootElement && parentConnector != null)
                    {
                        try
                        {
                            // First move the element to align with parent connector
                            XYZ moveVector = parentConnector.Origin - connector.Origin;

                            // Only move if there's a significant distance to move
                            if (moveVector.GetLength() > doc.Application.ShortCurveTolerance)
                            {
                                ElementTransformUtils.MoveElement(doc, placedInstance.Id, moveVector);
                            }

                            // Then orient the element with parent connector
                            connector = transformHelper.RotateInstanceToMatchConnector(placedInstance, parentConnector, connector, elementData.MODUL_KODU);
                            doc.Regenerate();
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogElementError(
                                ErrorCode.TransformationFailed, 
                                $"Failed to align child element with parent", 
                                elementData,
                                rootElementData,
                                ex,
                                $"Module Code: {elementData.MODUL_KODU}, Element ID: {placedInstance.Id.IntegerValue}"
                            );
                            // Continue processing even if this fails
                        }
                    }

                    doc.Regenerate();
                    uiapp.ActiveUIDocument.RefreshActiveView();

                    // **Mark the connector as used**
                    connectorManager.MarkConnectorAsUsed(connector);
                    if(parentConnector != null)
                        connectorManager.MarkConnectorAsUsed(parentConnector);

                    // Queried after marking, so the joint just made is already recorded as used
                    // when the remaining connector is chosen.
                    Connector nextConnector2 = connectorManager.GetUnusedConnector(connectorSet, GeometryProcessor.ElbowFaceDirectionValues(placedInstance), parentConnector);

                    if (nextConnector2 == null)
                    {
                        throw new InvalidOperationException("Failed to get the remaining connector.");
                    }

                    //Process child elements based on whether this is a T-Junction or regular connection
                    if (elementData.children != null && elementData.children.Count > 0 && tModules.Contains(elementData.MODUL_KODU))
                    {
                        // T-Junction handling
                        if (elementData.MODUL_KODU == "TO")
                        {
                            // For TO, the first child always gets id 1 and the second gets id 2,
                            // whatever connector joined the parent.
                            if (elementData.children.Count > 0 && elementData.children[0] != null)
                            {
                                // First child gets connector 1
                                Connector thirdConnector = connectorManager.FindConnectorById(connectorSet, 1);
                                if (thirdConnector != null)
                                {
                                    ProcessElement(elementData.children[0], placedInstance, thirdConnector, false, newRD_value);
                                }
                            }

                            if (elementData.children.Count > 1 && elementData.children[1] != null)
                            {
                                // Second child gets connector 2
                                Connector fourthConnector = connectorManager.FindConnectorById(connectorSet, 2);
                                if (fourthConnector != null)
                                {
                                    ProcessElement(elementData.children[1], placedInstance, fourthConnector, false, newRD_value);
                                }
                            }
                        }
                        else if (elementData.MODUL_KODU == "TYL" || elementData.MODUL_KODU == "TYR")
                        {
                            // For TYL and TYR, the ids depend on the entry connector: entry 1
                            // sends the children to 3 then 2, entry 2 to 1 then 3, and entry 3 to
                            // 2 then 1. Any other entry id places no children.
                            if (connector.Id == 1)
                            {
                                // Children connect to remaining connectors (3, 2)
                                if (elementData.children.Count > 0 && elementData.children[0] != null)
                                {
                                    Connector remainingConnector = connectorManager.FindConnectorById(connectorSet, 3);
                                    if (remainingConnector != null)
                                    {
                                        ProcessElement(elementData.children[0], placedInstance, remainingConnector, false, newRD_value);
                                    }
                                }
                                if (elementData.children.Count > 1 && elementData.children[1] != null)
                                {
                                    Connector remainingConnector = connectorManager.FindConnectorById(connectorSet, 2);
                                    if (remainingConnector != null)
                                    {
                                        ProcessElement(elementData.children[1], placedInstance, remainingConnector, false, newRD_value);
                                    }
                                }
                            }
                            else if (connector.Id == 2)
                            {
                                if (elementData.children.Count > 0 && elementData.children[0] != null)
                                {
                                    Connector remainingConnector = connectorManager.FindConnectorById(connectorSet, 1);
                                    if (remainingConnector != null)
                                    {
                                        ProcessElement(elementData.children[0], placedInstance, remainingConnector, false, newRD_value);
                                    }
                                }
                                if (elementData.children.Count > 1 && elementData.children[1] != null)
                                {
                                    Connector remainingConnector = connectorManager.FindConnectorById(connectorSet, 3);
                                    if (remainingConnector != null)
                                    {
                                        ProcessElement(elementData.children[1], placedInstance, remainingConnector, false, newRD_value);
                                    }
                                }
                            }
                            else if (connector.Id == 3)
                            {
                                if (elementData.children.Count > 0 && elementData.children[0] != null)
                                {
                                    Connector remainingConnector = connectorManager.FindConnectorById(connectorSet, 2);
                                    if (remainingConnector != null)
                                    {
                                        ProcessElement(elementData.children[0], placedInstance, remainingConnector, false, newRD_value);
                                    }
                                }
                                if (elementData.children.Count > 1 && elementData.children[1] != null)
                                {
                                    Connector remainingConnector = connectorManager.FindConnectorById(connectorSet, 1);
                                    if (remainingConnector != null)
                                    {
                                        ProcessElement(elementData.children[1], placedInstance, remainingConnector, false, newRD_value);
                                    }
                                }
                            }
                        }
                    }
                    else if (elementData.children != null)
                    {
                        // Regular handling for non-T elements
                        foreach (var childData in elementData.children)
                        {
                            // Every child of a non-junction element is attached to the same
                            // remaining connector.
                            ProcessElement(childData, placedInstance, nextConnector2, false, newRD_value);
                        }
                    }
                }
                else
                {
                    // An element without a module code is not placed: its children attach to the
                    // same parent instance and connector and inherit newRD_value.
                    if (elementData.children == null || !elementData.children.Any())
                        return;

                    foreach (var childData in elementData.children)
                    {
                       ProcessElement(childData, parentInstance, parentConnector, false, newRD_value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Log the error for this element but continue processing siblings
                ErrorLogger.LogElementError(
                    ErrorCode.ElementProcessingFailed, 
                    $"Failed to process element", 
                    elementData,
                    rootElementData,
                    ex,
                    $"Module Code: {elementData.MODUL_KODU}, Is Root: {isRootElement}"
                );
                // Continue processing the children
                if (elementData.children != null && elementData.children.Count > 0)
                {
                    // On failure, the children are retried against this element's parent connector
                    // with the line's own values, not the inherited ones.
                    foreach (var childData in elementData.children)
                    {
                        try
                        {
                            ProcessElement(childData, parentInstance, parentConnector, false, rootElementValues);
                        }
                        catch
                        {
                            // Already logged within the inner call, just continue with next sibling
                        }
                    }
                }
            }
        }

        
        /// <summary>
        /// Merges the inherited values with the item's own values, then handles each non-null
        /// property through the mapping. A property without a mapped Revit name is skipped.
        /// ApplyRules is tried first, and SetParameterValue is the fallback. The first failure
        /// stops the remaining properties and is logged.
        /// </summary>
        public void SetParameters(Dictionary<string, object> rootValues, ElementJsonDatas item, Element element, double unitFactor)
        {
            // This local mapping hides the field of the same name.
            ParameterMapping mapping = new ParameterMapping();

            try
            {
                ElementJsonDatas mergedElementData = MergeElementJsonDatas(rootValues, item);

                foreach (var prop in typeof(ElementJsonDatas).GetProperties())
                {
                    string name = prop.Name;
                    object value = prop.GetValue(mergedElementData);

                    if (value != null)
                    {
                        // Use the mapping to get the Revit parameter name
                        string revitParamName = mapping.GetRevitName(name);
                        if (!string.IsNullOrEmpty(revitParamName))
                        {
                            // Check if the rule was applied
                            bool ruleApplied = mapping.ApplyRules(element, revitParamName, value, unitFactor, mergedElementData, doc);

                            // If no rule was applied, set the parameter value using the mapping
                            if (!ruleApplied)
                            {
                                mapping.SetParameterValue(element, revitParamName, value, unitFactor);
                                // LineId is written only on the fallback path, once for each such
                                // property, so an instance whose properties were all handled by
                                // rules does not get LineId set here.
                                element.LookupParameter("LineId")?.Set(lineId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Log the error
                ErrorLogger.LogElementError(
                    ErrorCode.ParameterValueSetFailed, 
                    $"Failed to set parameters", 
                    item,
                    rootElementData,
                    ex,
                    $"Element ID: {element.Id.IntegerValue}"
                );
            }
        }

        /// <summary>
        /// Root values are copied first, then every non-null item value overrides them. For
        /// example, a root UZUNLUK of 3000 with an item UZUNLUK of null gives 3000, and an item
        /// value of 1500 gives 1500. Keys that are not writable properties are skipped. If a
        /// SetValue call throws, the copying stops, the error is logged, and the partly merged
        /// object is still returned.
        /// </summary>
        private ElementJsonDatas MergeElementJsonDatas(Dictionary<string, object> rootValues, ElementJsonDatas item)
        {
            // Create a new instance of ElementJsonDatas to hold the merged values
            ElementJsonDatas merged = new ElementJsonDatas();

            try
            {
                // First, copy values from the rootValues dictionary
                foreach (var kvp in rootValues)
                {
                    var prop = typeof(ElementJsonDatas).GetProperty(kvp.Key);
                    if (prop != null && prop.CanWrite)
                    {
                        prop.SetValue(merged, kvp.Value);
                    }
                }

                // Then, copy values from the item ElementJsonDatas, overriding root values if needed
                foreach (var prop in typeof(ElementJsonDatas).GetProperties())
                {
                    var itemValue = prop.GetValue(item);
                    if (itemValue != null && prop.CanWrite)
                    {
                        prop.SetValue(merged, itemValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Log the error
                ErrorLogger.LogElementError(
                    ErrorCode.ElementProcessingFailed, 
                    $"Failed to merge element data", 
                    item,
                    rootElementData,
                    ex,
                    "Error merging root values with item values"
                );
            }

            return merged;
        }
    }

    /// <summary>
    /// A tree node that wraps a Revit element; Children starts empty, so AddChild needs no null
    /// check.
    /// </summary>
    public class Node
    {
        public Element Element { get; set; }
        public List<Node> Children { get; set; } = new List<Node>();

        public Node(Element element)
        {
            Element = element;
        }

        public void AddChild(Node child)
        {
            Children.Add(child);
        }
    }

    /// <summary>
    /// Pairs a parameter name with a delegate taking the element, a value, a unit factor, the
    /// merged element data and the document.
    /// </summary>
    public class ParameterConfig
    {
        public string ParameterName { get; set; }
        public Action<Element, object, double, ElementJsonDatas, Document> Action { get; set; }
    }
}
