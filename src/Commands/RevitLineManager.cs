/*
 * Exports connected runs of family instances in the active Revit document to JSON and rebuilds
 * them from that JSON. On export, each element's connector origins, neighbour element ids and
 * parameters go into Project_Saver_ElementJsonDatas records, giving one string for a picked run or
 * one per distinct LineId. On import, records are deserialized, the family is loaded or
 * downloaded, and each instance is placed, rotated and given its saved parameters. Instances are
 * then reconnected through the saved neighbour ids. createdElementJsonDatas and _alreadyConnected
 * carry state from the placement pass to the connection pass, and the two updaters are switched
 * off for the length of an import.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.UserForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// Captures the UI document and document active at construction, so every call works on that
    /// document even if the user later switches.
    /// </summary>
    public class RevitLineManager
    {
        /// <summary>
        /// Its UnitFactor scales double parameters: export hands it to SetParameters and import
        /// divides by it in SetParameter, so both directions use the same factor.
        /// </summary>
        UnitType unitType;

        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        /// <summary>
        /// Pairs each instance placed during an import with the record it came from; the connection
        /// pass finds instances here by the record's saved Id.
        /// </summary>
        List<CreatedElementJsonData> createdElementJsonDatas;

        /// <summary>
        /// Compared against Connector.Origin distances, which are in Revit internal units (feet),
        /// so only connectors about 0.03 mm apart or closer count as touching.
        /// </summary>
        private const double CONNECT_TOL = 0.0001;

        /// <summary>
        /// Needs an active UI document, since its Document is read straight away.
        /// </summary>
        public RevitLineManager(UIApplication uiapp)
        {
            this.uiapp = uiapp;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;

            unitType = new UnitType(doc);

            createdElementJsonDatas = new List<CreatedElementJsonData>();
        }

        /// <summary>
        /// Builds a map from line name to JSON for every run in the document. One element per
        /// distinct non-empty LineId acts as the start of a run. Its connected elements are then
        /// serialized, so three instances tagged "A" and two tagged "B" give two entries.
        /// </summary>
        public Dictionary<string, string> CreateProjectLineContents()
        {
            var projectsLines = new Dictionary<string, string>();
            var allLines =
            new FilteredElementCollector(doc)
                    .OfClass(typeof(FamilyInstance))
                    .WhereElementIsNotElementType()
                    .Where(e => e.LookupParameter("LineId") != null && !string.IsNullOrEmpty(e.LookupParameter("LineId").AsString()))
                    .ToList();


            // HashSet.Add returns false for a LineId already seen, so only the first element found
            // with each LineId is kept as the representative.
            HashSet<string> lineIds = new HashSet<string>();
            var distinctElementsList = new List<Element>();

            foreach (var element in allLines)
            {
                string lineId = element.LookupParameter("LineId").AsString();
                if (lineIds.Add(lineId))
                {
                    distinctElementsList.Add(element);
                }
            }

            HashSet<string> line_names = new HashSet<string>();
            Transaction transaction = new Transaction(doc, "Create Json File");
            transaction.Start();
            foreach (var item in distinctElementsList)
            {
                try
                {
                    var jsonDatas = new List<Project_Saver_ElementJsonDatas>();
                    // The connected-element list is de-duplicated before processing so no element
                    // is serialized twice within a run.
                    var elements = LineProps.GetAllConnectedElements(item, true);
                    elements = elements.Distinct().ToList(); // Temizle

                    var projectDatas = LineProcessor(elements);
                    string line_name = item.LookupParameter("Line Name").AsString();

                    // Dictionary keys must be unique: a second run also named "L1" is stored as
                    // "L1 - " plus a new GUID instead of making Add throw.
                    if (!line_names.Add(line_name))
                    {
                        line_name += " - " + System.Guid.NewGuid();
                    }

                    // XYZConverter must also be registered when the JSON is read back, or the
                    // saved positions and basis vectors would not round-trip.
                    var settings = new JsonSerializerSettings();
                    settings.Converters.Add(new XYZConverter());
                    string jsonString = JsonConvert.SerializeObject(projectDatas, settings);
                    projectsLines.Add(line_name, jsonString);
                }
                catch (Exception ex)
                {
                    // A failing run, for example one without a "Line Name" parameter, is reported
                    // and skipped; the other runs are still exported.
                    System.Windows.Forms.MessageBox.Show("Error processing element: " + ex.Message);
                }
            }
            transaction.Commit();

            return projectsLines;
        }

        /// <summary>
        /// Asks the user to pick one element and serializes the run connected to it. A cancelled
        /// pick throws out of this method before any transaction starts.
        /// </summary>
        public string CreateJsonLineContent()
        {
            var myreference = uidoc.Selection.PickObject(ObjectType.Element);
            var selected_element = doc.GetElement(myreference);

            var elements = LineProps.GetAllConnectedElements(selected_element, true);

            // Keeps the first occurrence of each ElementId in its original order, so the JSON
            // lists elements as the traversal found them.
            HashSet<ElementId> seen = new HashSet<ElementId>();
            List<ElementId> distinctElementsList = new List<ElementId>();

            foreach (var element in elements)
            {
                if (seen.Add(element))
                {
                    distinctElementsList.Add(element);
                }
            }
            elements = distinctElementsList;

            var jsonDatas = new List<Project_Saver_ElementJsonDatas>();

            Transaction transaction = new Transaction(doc, "Create Json File");
            transaction.Start();

            var projectDatas = LineProcessor(elements);
            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new XYZConverter());
            string jsonString = JsonConvert.SerializeObject(projectDatas, settings);

            transaction.Commit();
            return jsonString;
        }

        /// <summary>
        /// Turns element ids into records. Anything that is not a FamilyInstance is skipped. An
        /// element that throws is reported with the full exception and left out, so the result can
        /// be shorter than the input.
        /// </summary>
        private List<Project_Saver_ElementJsonDatas> LineProcessor(List<ElementId> elemantIdList)
        {
            List<Project_Saver_ElementJsonDatas> projectSaverElementDatas = new List<Project_Saver_ElementJsonDatas>();

            foreach (var elementId in elemantIdList)
            {
                try
                {
                    var element = doc.GetElement(elementId);

                    // Eğer family instance değilse yoksay
                    if (!(element is FamilyInstance fi)) continue;

                    // Connector Id 1 becomes the start and Id 2 the end. Any other connector
                    // becomes the middle, and the last such connector wins if there are several.
                    // With connectors 1, 2 and 3 all three positions fill; with only 1 and 2 the
                    // middle stays null.
                    var connectors = Helper.GetConnectors(element);
                    var positions = new XYZ[3];
                    foreach (Connector c in connectors)
                    {
                        if (c.Id == 1)
                        {
                            positions[0] = c.Origin;
                        }
                        else if (c.Id == 2)
                        {
                            positions[1] = c.Origin;
                        }
                        else
                        {
                            positions[2] = c.Origin;
                        }
                    }

                    // ConnectedElements holds raw integer ids from this document. On import they
                    // are matched against the saved Id of other records, not against live
                    // elements.
                    var jsonData = new Project_Saver_ElementJsonDatas
                    {
                        Id = elementId.IntegerValue,
                        ProductName = fi.Symbol.FamilyName,
                        StartPosition = positions[0],
                        EndPosition = positions[1],
                        ConnectedElements = NearElements(element),
                        doc = doc
                    };

                    // MiddlePosition is set only when a third connector exists, so two-ended
                    // elements keep the property's default.
                    if (positions[2] is not null) { jsonData.MiddlePosition = positions[2]; }

                    // Parametreleri al
                    jsonData.SetParameters(fi, unitType.UnitFactor);

                    projectSaverElementDatas.Add(jsonData);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }
            }

            return projectSaverElementDatas;
        }

        /// <summary>
        /// Collects the ids of elements joined to this one by walking AllRefs of each connected
        /// connector. Refs owned by the element itself are skipped. A neighbour reached through two
        /// connectors appears twice.
        /// </summary>
        private static List<int> NearElements(Element element)
        {
            List<int> baseElements = new List<int>();
            var connectorm = Helper.GetConnectors(element);
            foreach (Connector connector in connectorm)
            {
                if (connector.IsConnected)
                {
                    var ie = connector.AllRefs.ForwardIterator();

                    while (ie.MoveNext())
                    {
                        var nearConnector = ie.Current as Connector;

                        if (nearConnector.Owner.Id == element.Id) continue;

                        baseElements.Add(nearConnector.Owner.Id.IntegerValue);
                    }
                }
            }
            return baseElements;
        }

        /// <summary>
        /// Rebuilds one saved line: fetches the client's lines for the project and takes the one
        /// whose LineName matches. If no line matches or the JSON is bad, the error is shown and
        /// the method returns before any transaction. The finally still re-registers the updaters.
        /// </summary>
        public void InsertLine(string projectName, string lineName)
        {
            // Clearing the pair set lets pairs joined in an earlier import be connected again. The
            // updaters stay unregistered while instances are placed and connected, and the finally
            // restores them on every exit path.
            _alreadyConnected.Clear();
            InstanceUpdater.Unregister();
            DuctUpdater.Unregister();
            try
            {
            List<Project_Saver_ElementJsonDatas> projectSaverElementDatas;
            try
            {
                ProjectSaveManager projeSaveManager = new ProjectSaveManager();

                string jsonString = projeSaveManager.GetLines(Busbar_2025.App.Client_Name, projectName).FirstOrDefault(x => x.LineName == lineName).Content;

                var settings = new JsonSerializerSettings();
                settings.Converters.Add(new XYZConverter());
                projectSaverElementDatas = JsonConvert.DeserializeObject<List<Project_Saver_ElementJsonDatas>>(jsonString, settings);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return;
            }
            // Placement finishes and commits before connecting starts, because a record's
            // neighbours may come later in the list and must already exist.
            Transaction transaction = new Transaction(doc, "Split Transaction");
            transaction.Start();
            foreach (var item in projectSaverElementDatas)
            {
                try
                {
                    var newLocation = item.Position;
                    // The product-group parameter picks the subfolder the family file is loaded
                    // from or downloaded into.
                    string newPrGroupName = item.Parameters.FirstOrDefault(parameter => parameter.Key == "G_ProductGroup").Value;

                    var productname = item.ProductName;

                    var familySymbol = InsertElement(doc, productname, "Standard", newPrGroupName);

                    // Revit requires an active symbol before NewFamilyInstance. The regenerate
                    // makes the activation take effect before placement.
                    if (!familySymbol.IsActive)
                    {
                        familySymbol.Activate();
                        doc.Regenerate();
                    }

                    FamilyInstance newFamilyInstance = null;
                    // A saved LevelId of 0 means placement without a level. Otherwise the id is
                    // looked up and cast to Level.
                    if (item.LevelId == 0)
                    {
                        newFamilyInstance = doc.Create.NewFamilyInstance(item.Position, familySymbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    }
                    else
                    {
                        ElementId newId = new ElementId(item.LevelId);
                        newFamilyInstance = doc.Create.NewFamilyInstance(item.Position, familySymbol, doc.GetElement(newId) as Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    }

                    var builtTransform = newFamilyInstance.GetTransform();

                    // Recorded right after creation, so the connection pass can find this instance
                    // even if later steps for it fail.
                    createdElementJsonDatas.Add(new CreatedElementJsonData() { FamilyInstance = newFamilyInstance, ElementJsonDatas = item });
                    // Rotation runs before parameters are set and before the view zooms.
                    // RotateInstanceToMatchBasis also moves the instance back to the saved
                    // position.
                    RotateInstanceToMatchBasis(newFamilyInstance, item.BasisX, item.BasisY, item.BasisZ, newLocation);
                    SetInstanceParameters(newFamilyInstance, item);
                    // Selects the new instance and zooms to it with a 10000 mm margin, so the view
                    // follows each placement.
                    FocusOnFamilyInstance(newFamilyInstance, 10000);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            transaction.Commit();

            transaction.Start("Elements Connects");
            foreach (var item in projectSaverElementDatas)
            {
                try
                {
                    // If a record failed to place, no entry matches and reading FamilyInstance
                    // throws. The catch then skips only that record's connections.
                    var firstElement = createdElementJsonDatas.FirstOrDefault(idx => idx.ElementJsonDatas.Id == item.Id).FamilyInstance;

                    // Each saved neighbour id is matched against the saved Id of every created
                    // record. A pair listed from both sides is tried twice, and ConnectElements
                    // ignores the second attempt.
                    foreach (var baseElementId in item.ConnectedElements)
                    {
                        foreach (var allElements in createdElementJsonDatas)
                        {
                            if (allElements.ElementJsonDatas.Id == baseElementId)
                            {
                                ConnectElements(firstElement, allElements.FamilyInstance);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

                transaction.Commit();
            }
            finally
            {
                InstanceUpdater.Register();
                DuctUpdater.Register();
            }
        }

        /// <summary>
        /// Rebuilds several saved lines inside one transaction. For each line, placement finishes
        /// before connection and the document is regenerated afterwards. JSON that fails to parse
        /// is reported and that line is skipped. An exception escaping the loop is shown and the
        /// method returns without committing.
        /// </summary>
        public void InsertProjectLines(List<UserProjectsLine> projectsLines)
        {
            _alreadyConnected.Clear();
            InstanceUpdater.Unregister();
            DuctUpdater.Unregister();
            try
            {
            Transaction transaction = new Transaction(doc, "Split Transaction");
            transaction.Start();
            foreach (var projectsLine in projectsLines)
            {
                List<Project_Saver_ElementJsonDatas> projectSaverElementDatas;
                try
                {
                    ProjectSaveManager projeSaveManager = new ProjectSaveManager();

                    string jsonString = projectsLine.Content;

                    var settings = new JsonSerializerSettings();
                    settings.Converters.Add(new XYZConverter());
                    projectSaverElementDatas = JsonConvert.DeserializeObject<List<Project_Saver_ElementJsonDatas>>(jsonString, settings);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                    continue;
                }
                foreach (var item in projectSaverElementDatas)
                {
                    try
                    {
                        var newLocation = item.Position;
                        string newPrGroupName = item.Parameters.FirstOrDefault(parameter => parameter.Key == "G_ProductGroup").Value;

                        var productname = item.ProductName;

                        var familySymbol = InsertElement(doc, productname, "Standard", newPrGroupName);

                        if (!familySymbol.IsActive)
                        {
                            familySymbol.Activate();
                            doc.Regenerate();
                        }

                        FamilyInstance newFamilyInstance = null;
                        if (item.LevelId == 0)
                        {
                            newFamilyInstance = doc.Create.NewFamilyInstance(item.Position, familySymbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                        }
                        else
                        {
                            ElementId newId = new ElementId(item.LevelId);
                            newFamilyInstance = doc.Create.NewFamilyInstance(item.Position, familySymbol, doc.GetElement(newId) as Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                        }

                        var builtTransform = newFamilyInstance.GetTransform();

                        createdElementJsonDatas.Add(new CreatedElementJsonData() { FamilyInstance = newFamilyInstance, ElementJsonDatas = item });
                        RotateInstanceToMatchBasis(newFamilyInstance, item.BasisX, item.BasisY, item.BasisZ, newLocation);
                        SetInstanceParameters(newFamilyInstance, item);
                        FocusOnFamilyInstance(newFamilyInstance, 10000);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }

                // The connection pass searches all of createdElementJsonDatas, which also holds
                // instances from lines placed earlier in this call.
                foreach (var item in projectSaverElementDatas)
                {
                    try
                    {
                        var firstElement = createdElementJsonDatas.FirstOrDefault(idx => idx.ElementJsonDatas.Id == item.Id).FamilyInstance;

                        foreach (var baseElementId in item.ConnectedElements)
                        {
                            foreach (var allElements in createdElementJsonDatas)
                            {
                                if (allElements.ElementJsonDatas.Id == baseElementId)
                                {
                                    ConnectElements(firstElement, allElements.FamilyInstance);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
                // Regenerates after each line so the next line is placed into an up-to-date model.
                doc.Regenerate();
            }
            transaction.Commit();
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return;
            }
            finally
            {
                InstanceUpdater.Register();
                DuctUpdater.Register();
            }
        }

        /// <summary>
        /// Selects the instance, unhides it in the view, and zooms to its view bounding box grown
        /// by focus_distance millimetres on each side. 10000 mm becomes about 32.81 ft per axis.
        /// With no bounding box in the view it zooms to fit instead. All errors are swallowed so
        /// focusing never stops an import.
        /// </summary>
        private void FocusOnFamilyInstance(FamilyInstance familyInstance, double focus_distance)
        {
            try
            {
                // Mevcut seçim + seçim verme
                uidoc.Selection.SetElementIds(new HashSet<ElementId>() { familyInstance.Id });

                // Hide / Isolate sonrası kesin görünür olsun
                uidoc.ShowElements(familyInstance.Id);          // ÖNEMLİ EKLEME

                // Refreshes before reading the bounding box so the selection and the unhide are
                // already applied to the view.
                uidoc.RefreshActiveView();

                Autodesk.Revit.DB.View activeView = uidoc.ActiveView;
                if (activeView != null)
                {
                    // Elementin bounding box bilgisini al
                    BoundingBoxXYZ boundingBox = familyInstance.get_BoundingBox(activeView);
                    if (boundingBox != null)
                    {
                        double offset = UnitUtils.ConvertToInternalUnits(focus_distance, UnitTypeId.Millimeters);
                        XYZ min = boundingBox.Min - new XYZ(offset, offset, offset);
                        XYZ max = boundingBox.Max + new XYZ(offset, offset, offset);

                        // Zoom calls belong to a UIView, so the open UIView whose ViewId matches
                        // the active view is looked up. If none matches, nothing is zoomed.
                        UIView uiview = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiview != null)
                        {
                            uiview.ZoomAndCenterRectangle(min, max);
                        }
                    }
                    else
                    {
                        UIView uiview = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiview != null)
                        {
                            uiview.ZoomToFit();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds quaternions from the current and target basis vectors and takes target times
        /// inverse of current as the rotation between them. That rotation becomes an axis and
        /// angle, and the element is rotated about a line through its current origin. If the axis
        /// has zero length or the angle is 0.001 rad or less, it returns early and no move is made.
        /// </summary>
        public void RotateInstanceToMatchBasis(FamilyInstance instance,
            XYZ targetBasisX, XYZ targetBasisY, XYZ targetBasisZ, XYZ originalPosition)
        {
            try
            {
                // Mevcut transform
                Transform currentTransform = instance.GetTransform();

                // Mevcut quaternion
                Quaternion currentQuaternion = Quaternion.FromRotationMatrix(
                    currentTransform.BasisX,
                    currentTransform.BasisY,
                    currentTransform.BasisZ);

                // Target quaternion
                Quaternion targetQuaternion = Quaternion.FromRotationMatrix(
                    targetBasisX,
                    targetBasisY,
                    targetBasisZ);

                // Aradaki rotasyonu al (tek yön kuralı ile handle edilmiş quaternion ile alıyoruz)
                Quaternion relativeRotation = targetQuaternion * currentQuaternion.Inverse();
                // Converting to axis and angle is what lets the result go to
                // ElementTransformUtils.RotateElement, which takes a bound line and an angle in
                // radians.
                Quaternion.QuaternionToAxisAngle(relativeRotation, out XYZ axis, out double angle);

                if (!axis.IsZeroLength() && Math.Abs(angle) > 0.001)
                {
                    Line rotationAxis = Line.CreateBound(
                        currentTransform.Origin,
                        currentTransform.Origin + axis);

                    ElementTransformUtils.RotateElement(doc, instance.Id, rotationAxis, angle);
                    // Regenerating makes the GetTransform call below read the rotated placement
                    // instead of the old one.
                    doc.Regenerate(); // Rotasyonu uygula
                }
                else
                {
                    return;
                }

                // Pozisyonu tekrar düzelt
                XYZ newOrigin = instance.GetTransform().Origin;
                XYZ translation = originalPosition - newOrigin;
                ElementTransformUtils.MoveElement(doc, instance.Id, translation);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }


        /// <summary>
        /// Unordered pairs of element ids joined during the current import. The smaller id is
        /// stored first, so (12,7) and (7,12) both become (7,12).
        /// </summary>
        private readonly HashSet<(int, int)> _alreadyConnected = new();

        /// <summary>
        /// Joins two elements at their nearest free, compatible connector pair within CONNECT_TOL
        /// and recolours the owner of the first connector. If ConnectTo throws, the error is
        /// swallowed and the key is not recorded, so a later call for the same pair tries again.
        /// </summary>
        private void ConnectElements(Element first, Element second)
        {
            // Element ID'lerini sırala (tutarlı key için)
            var key = (Math.Min(first.Id.IntegerValue, second.Id.IntegerValue),
                   Math.Max(first.Id.IntegerValue, second.Id.IntegerValue));

            if (_alreadyConnected.Contains(key))
                return;

            // Connector sets are read fresh on each call, so connections made earlier in the
            // import count as occupied.
            var connectorsA = Helper.GetConnectors(first);
            var connectorsB = Helper.GetConnectors(second);

            if (TryPickFreeCompatiblePair(connectorsA, connectorsB, out var ca, out var cb))
            {
                try
                {
                    ca.ConnectTo(cb);
                    _alreadyConnected.Add(key);
                    LineProps.SetElementColor(doc, ca.Owner,null, true);
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Equal connector Shape is the only test, so a round connector never pairs with a
        /// rectangular one.
        /// </summary>
        private static bool AreShapesCompatible(Connector a, Connector b)
        {
            if (a.Shape != b.Shape)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the closest pair of *free, compatible* connectors between two sets.
        /// Returns false if nothing suitable found.
        /// </summary>
        bool TryPickFreeCompatiblePair(
        ConnectorSet setA,
        ConnectorSet setB,
        out Connector ca,
        out Connector cb)
        {
            // Only unconnected End connectors with the same Domain and Shape are considered, and
            // the closest such pair is kept. The method succeeds only when that distance is within
            // CONNECT_TOL. Closest distances of 0.00005 and 0.3 give true and false.
            ca = cb = null;
            double best = double.MaxValue;

            // İki set arasında; serbest (Connected==false), Domain & Shape açısından uygun
            // çiftlerin içinden EN YAKIN olanı seç.
            foreach (Connector a in setA)
            {
                if (a.ConnectorType != ConnectorType.End || a.IsConnected) continue;

                foreach (Connector b in setB)
                {
                    if (b.ConnectorType != ConnectorType.End || b.IsConnected) continue;
                    if (a.Domain != b.Domain) continue;
                    if (!AreShapesCompatible(a, b)) continue;

                    double d = a.Origin.DistanceTo(b.Origin);
                    if (d < best)
                    {
                        best = d;
                        ca = a;
                        cb = b;
                    }
                }
            }

            // Hiç uygun çift yoksa KESİNLİKLE Connect yapma
            return ca != null && cb != null && best <= CONNECT_TOL;

        }

        /// <summary>
        /// Every saved key/value pair is applied by name. Names the instance lacks and read-only
        /// parameters are skipped inside SetParameter.
        /// </summary>
        private void SetInstanceParameters(FamilyInstance instance, Project_Saver_ElementJsonDatas item)
        {
            foreach (var param in item.Parameters)
            {
                SetParameter(instance, param.Key, param.Value);
            }
        }

        /// <summary>
        /// Writes text to a parameter according to its storage type. Doubles are divided by
        /// UnitFactor, the reverse of the export scaling: with a factor of 2, "10" stores 5. Text
        /// that does not parse as a number leaves the parameter unchanged. A Set error shows a
        /// dialog instead of stopping the import.
        /// </summary>
        private void SetParameter(FamilyInstance instance, string paramName, string value)
        {
            Parameter param = instance.LookupParameter(paramName);

            if (param != null && !param.IsReadOnly)
            {
                try
                {
                    switch (param.StorageType)
                    {
                        case StorageType.Double:
                            if (double.TryParse(value, out double doubleVal))
                                param.Set(doubleVal / unitType.UnitFactor);
                            break;
                        case StorageType.Integer:
                            if (int.TryParse(value, out int intVal))
                                param.Set(intVal);
                            break;
                        case StorageType.String:
                            param.Set(value);
                            break;
                        case StorageType.ElementId:
                            // ElementId values are rebuilt from the saved integer as-is, so they
                            // refer to ids in the document being written to.
                            if (int.TryParse(value, out int elementIdVal))
                                param.Set(new ElementId(elementIdVal));
                            break;
                        default: break;
                    }
                }
                catch (Exception ex)
                {
                    Autodesk.Revit.UI.TaskDialog.Show("Error", $"Error setting parameter: {paramName} - {value} \nError: {ex.Message}");
                }
            }
        }


        /// <summary>
        /// Returns the symbol for a family and type name. If the document lacks it, the family is
        /// first downloaded into the product group's Families folder under the add-in folder for
        /// this user and Revit version, then loaded from there. Load errors are swallowed, and a
        /// usage entry is logged on every call. The result comes back through
        /// App.UI.ElbowElements.family, shared static state.
        /// </summary>
        private FamilySymbol InsertElement(Document doc, string familyname, string family_symbolname, string newPrGroupName)
        {
            var checkProduct = Helper.GetSymbol(doc, familyname, family_symbolname);
            if (checkProduct == null) { DownladFile(familyname, newPrGroupName); }
            App.UI.ElbowElements.ClearAll();

            // A group "G1" and family "X" give a path ending in \G1\Families\X.rfa under the
            // add-in's Roaming folder; the download step extracts into that same folder.
            string familyPath = @"C:\Users\" + Busbar_2025.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2025.App.revitversion + @"\EAE Busbar\" + newPrGroupName + @"\Families\" + familyname + ".rfa";

            try
            {
                // Checked again because the download does not load anything; only LoadFamilySymbol
                // brings the file into the document.
                if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
                {
                    doc.LoadFamilySymbol(familyPath, family_symbolname, out App.UI.ElbowElements.family);
                }
                else
                {
                    App.UI.ElbowElements.family = Helper.GetSymbol(doc, familyname, family_symbolname);
                }
            }
            catch (Exception ex)
            {
            }

            var Usage = new App.UI.UsageCalculater();
            Usage.InsertElementLog_R2(Busbar_2025.App.user_Informations.Email, ProductStandarts.Main_Group, App.UI.ActiveProject.Id, PlugIn_Info.Panel_Name, familyname);

            if (App.UI.ElbowElements.family != null)
            {
                return App.UI.ElbowElements.family;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Makes sure an up-to-date zip of the family exists locally and is extracted. If a local
        /// zip or rfa exists and the modified-time check returns 2, both local copies are deleted.
        /// A download then happens only when no local zip remains. Any failure is shown in an
        /// information dialog.
        /// </summary>
        private void DownladFile(string filename, string changedMainPrName)
        {
            try
            {
                string filepath = "https://downloads.example/busbar/structures/families/all_families/" + filename + ".zip";

                string file = @"C:\Users\" + Busbar_2025.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2025.App.revitversion + @"\EAE Busbar\";
                string zipPath = file + changedMainPrName + @"\Families\";

                if (File.Exists(zipPath + $"{filename}.zip") || File.Exists(zipPath + $"{filename}.rfa"))
                {
                    var control = Helper.ModifiedTimeControl(filepath, zipPath + $"{filename}.zip");
                    if (control.Equals(2))
                    {
                        try { File.Delete(zipPath + $"{filename}.zip"); } catch (Exception ex) { }
                        try { File.Delete(zipPath + $"{filename}.rfa"); } catch (Exception ex) { }
                    }
                }

                // A zip already on disk is trusted as current, so a family still present after the
                // time check is not downloaded again.
                if (!File.Exists(zipPath + $"{filename}.zip"))
                {
                    WebClient wb = new WebClient();

                    wb.DownloadFile(Helper.ServerUrl(filepath), zipPath + $"{filename}.zip");
                    wb.Dispose();

                    // The old rfa is removed before extracting because ExtractToDirectory throws
                    // when an extracted file already exists. File.Delete does nothing if the file
                    // is not there.
                    File.Delete(zipPath + $"{filename}.rfa");
                    ZipFile.ExtractToDirectory(zipPath + $"{filename}.zip", zipPath);
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

    }
}
