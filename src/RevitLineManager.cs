/*
 * Saves and restores lines of connected Revit family instances as JSON. Saving starts from
 * instances that carry a LineId, or from one picked element, and walks their connector graph
 * through LineProps.GetAllConnectedElements. Each instance becomes a
 * Project_Saver_ElementJsonDatas record holding its connector points, its parameters and the
 * integer ids of its neighbours. Restoring deserializes such records and loads or downloads each
 * family, then places, rotates and parameterizes one instance per record. It then reconnects
 * instances by matching saved ids through createdElementJsonDatas. InstanceUpdater and DuctUpdater
 * are unregistered while a restore runs and registered again in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.UserForms;
using System.Windows;
using System.Net;
using System.IO.Compression;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Binds to the document that is active at construction for its whole lifetime, so one manager
    /// can run several saves and restores; createdElementJsonDatas is never cleared here, so it
    /// keeps growing across every restore this object runs.
    /// </summary>
    public class RevitLineManager
    {
        /// <summary>
        /// Supplies UnitFactor, which LineProcessor passes to SetParameters when saving and
        /// SetParameter divides by when restoring, so both directions use the same factor.
        /// </summary>
        UnitType unitType;
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        /// <summary>
        /// Pairs each restored record with the instance created for it; phase 2 of a restore finds
        /// instances here by the record's saved Id, not by any Revit id in the current document.
        /// </summary>
        List<CreatedElementJsonData> createdElementJsonDatas;

        private const double CONNECT_TOL = 0.0001; // ~0.03 mm — sadece çok yakın connector'ları bağla
        /// <summary>
        /// Stores connected pairs as (smaller id, larger id), so A–B and B–A give one key; it is
        /// cleared at the start of each restore.
        /// </summary>
        private readonly HashSet<(int, int)> _alreadyConnected = new();

        public RevitLineManager(UIApplication uiapp)
        {
            this.uiapp = uiapp;

            // ActiveUIDocument is null when no document is open, so this line requires an open
            // project.
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            unitType = new UnitType(doc);
            createdElementJsonDatas = new List<CreatedElementJsonData>();
        }

        public Dictionary<string, string> CreateProjectLineContents()
        {
            var LinesDic = new Dictionary<string, string>();
            // The filter runs in memory after collecting every family instance; an instance with
            // no LineId parameter or an empty value is dropped here.
            var elements = new FilteredElementCollector(doc)
                .OfClass(typeof(FamilyInstance))
                .WhereElementIsNotElementType()
                .Where(e => e.LookupParameter("LineId") != null && !string.IsNullOrEmpty(e.LookupParameter("LineId").AsString()))
                .ToList();

            // Only the first instance found for each LineId is kept, because
            // GetAllConnectedElements from any one member is expected to reach the rest of that
            // line.
            var seenLineIds = new HashSet<string>();
            var uniqueElements = new List<Element>();

            foreach (var elem in elements)
            {
                var lineId = elem.LookupParameter("LineId").AsString();
                if (seenLineIds.Add(lineId))
                {
                    uniqueElements.Add(elem);
                }

            }
            var usedLineNames = new HashSet<string>(); // === SORUN: duplicate Line Name önler ===

            // LineProcessor runs inside this transaction; it is committed even when single lines
            // fail, because each failure is caught inside the loop.
            using (var tx = new Transaction(doc, "Create Json File"))
            {
                tx.Start();
                foreach (var element in uniqueElements)
                {
                    try
                    {
                        var item = new List<Project_Saver_ElementJsonDatas>();

                        // Distinct is needed because the connected-element walk can return the
                        // same id more than once, and a repeated id would add a duplicate record
                        // to the JSON.
                        var conectedObjectsId = LineProps.GetAllConnectedElements(element, true);
                        conectedObjectsId = conectedObjectsId.Distinct().ToList();
                        item = LineProcessor(conectedObjectsId);
                        // If the instance has no "Line Name" parameter, LookupParameter returns
                        // null and the call throws; the catch below then reports it, and that line
                        // is left out of the result.
                        string lineName = element.LookupParameter("Line Name").AsString();
                        // === SORUN DÜZELTME: Aynı isimli Line Name'ler üzerine yazılmasın, benzersiz yapılsın ===
                        if (!usedLineNames.Add(lineName))
                            lineName = lineName + " - " + System.Guid.NewGuid().ToString();
                        // XYZConverter is registered on each save and on each load, so points are
                        // written and read in the same form.
                        var jsonSerializerSettings = new JsonSerializerSettings();
                        jsonSerializerSettings.Converters.Add(new XYZConverter());
                        var jsonContent = JsonConvert.SerializeObject(item, jsonSerializerSettings);
                        // Example: two lines both named "L1" are stored as "L1" and "L1 - "
                        // followed by a fresh GUID, so Add never sees a repeated key.
                        LinesDic.Add(lineName, jsonContent);

                    }
                    catch (Exception ex)
                    {
                        // A failure affects only the current line; the loop continues with the
                        // next LineId.
                        System.Windows.MessageBox.Show("Error processing element: " + ex.Message);
                    }
                }

                tx.Commit();
            }

            return LinesDic;
        }

        public string CreateJsonLineContent()
        {
            // PickObject blocks until the user picks an element; cancelling throws out of this
            // method before any transaction starts.
            var currentSelection = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            var connectedObjectsId = LineProps.GetAllConnectedElements(currentSelection, true);
            // Keeps the first occurrence of each id in the walk's order, like the Distinct call in
            // CreateProjectLineContents.
            var processedIds = new HashSet<ElementId>();
            var uniqueElementIds = new List<ElementId>();
            foreach (var id in connectedObjectsId)
            {
                if (processedIds.Add(id))
                {
                    uniqueElementIds.Add(id);
                }
            }

            connectedObjectsId = uniqueElementIds;

            var processedProps = new List<Project_Saver_ElementJsonDatas>();

            // The JSON string is returned from inside the using block, after Commit, so the
            // transaction is disposed only after it has been committed.
            using (var tx = new Transaction(doc, "Create Json File"))
            {
                tx.Start();

                processedProps = LineProcessor(connectedObjectsId);

                var jsonSerializerSettings = new JsonSerializerSettings();
                jsonSerializerSettings.Converters.Add(new XYZConverter());

                var jsonContent = JsonConvert.SerializeObject(processedProps, jsonSerializerSettings);

                tx.Commit();

                return jsonContent;

            }
        }

        /// <summary>
        /// Turns each id into a record; anything that is not a FamilyInstance is skipped silently,
        /// and an error on one element shows a message and moves on to the next.
        /// </summary>
        private List<Project_Saver_ElementJsonDatas> LineProcessor(List<ElementId> elemantIdList)
        {
            var elementJsonDatas = new List<Project_Saver_ElementJsonDatas>();

            foreach (ElementId l in elemantIdList)
            {
                try
                {
                    var element = doc.GetElement(l);
                    if (!(element is FamilyInstance instance))
                        continue;

                    var conns = Helper.GetConnectors(element);
                    var points = new XYZ[3]; // başlangıç, bitiş, orta

                    // Connector Id 1 becomes the start point and Id 2 the end point; any other
                    // connector fills the middle slot, so with several extra connectors the last
                    // one seen wins.
                    foreach (Connector c in conns)
                    {
                        if (c.Id == 1) points[0] = c.Origin;
                        else if (c.Id == 2) points[1] = c.Origin;
                        else points[2] = c.Origin;
                    }

                    // ConnectedElements holds the neighbours' integer ids from the current
                    // document; on restore they are matched against the other records' Id values,
                    // which is why Id is saved as l.IntegerValue.
                    var elementJsonData = new Project_Saver_ElementJsonDatas
                    {
                        Id = l.IntegerValue,
                        ProductName = instance.Symbol.FamilyName,
                        StartPosition = points[0],
                        EndPosition = points[1],
                        ConnectedElements = NearElements(element),
                        doc = doc
                    };

                    // 3. nokta varsa MiddlePosition olarak ata
                    if (points[2] != null)
                        elementJsonData.MiddlePosition = points[2];

                    // Parameters are copied after the positions are set, and the unit factor is
                    // passed so that SetParameter can reverse it on restore.
                    elementJsonData.SetParameters(instance, unitType.UnitFactor);

                    elementJsonDatas.Add(elementJsonData);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

            return elementJsonDatas;
        }

        /// <summary>
        /// Returns the integer ids of elements joined to this one through any connector; an element
        /// reached through two connectors is listed twice, which ConnectElements tolerates because
        /// of its pair key and its free-connector check.
        /// </summary>
        private static List<int> NearElements(Element element)
        {
            var nearElementIDs = new List<int>();

            // Tüm bağlayıcıları topla
            var allConnectors = Helper.GetConnectors(element);

            // Her bir bağlayıcı için
            foreach (Connector connector in allConnectors)
            {
                // Unconnected connectors have no useful AllRefs, so they are skipped.
                if (!connector.IsConnected)
                    continue;

                // Bağlı referansları bul
                var connectedRefs = connector.AllRefs;

                // Tüm bağlı elemanları dolaş
                ConnectorSetIterator connectorSetIterator = connectedRefs.ForwardIterator();
                while (connectorSetIterator.MoveNext())
                {
                    // AllRefs can hold non-Connector entries, and those are skipped.
                    if (!(connectorSetIterator.Current is Connector connectedConnector))
                        continue;

                    // Bu ref’in bağlı olduğu element
                    ElementId ownerId = connectedConnector.Owner.Id;

                    // A connector's refs can lead back to the element itself, and that case is
                    // dropped so an element never lists itself as a neighbour.
                    if (ownerId == element.Id)
                        continue;

                    nearElementIDs.Add(connectedConnector.Owner.Id.IntegerValue);

                }
            }

            return nearElementIDs;
        }


        /// <summary>
        /// Restores one saved line in two transactions: the first creates and places every instance
        /// and is committed, and the second joins connectors between the now-committed instances.
        /// </summary>
        public void InsertLine(string projectName, string lineName)
        {
            // The pair memory is reset so pairs from an earlier restore do not block new ones.
            _alreadyConnected.Clear();
            // The updaters are unregistered before any element is created so they do not react to
            // each placement; the finally block registers them again even after the early return
            // below.
            InstanceUpdater.Unregister();
            DuctUpdater.Unregister();
            try
            {
                List<Project_Saver_ElementJsonDatas> project_Saver_ElementJsonDataslist;
                try
                {
                    // Takes the first saved line whose LineName matches; if none matches,
                    // userProject is null, reading Content throws, and the catch ends the restore
                    // without opening a transaction.
                    var projectSaveManager = new ProjectSaveManager();
                    var userProject = projectSaveManager
                        .GetLines(Busbar_2019_2020_2021.App.Client_Name, projectName)
                        .FirstOrDefault(x => x.LineName == lineName);
                    var data = userProject.Content;

                    var jsonSerializerSettings = new JsonSerializerSettings();
                    jsonSerializerSettings.Converters.Add(new XYZConverter());
                    project_Saver_ElementJsonDataslist = JsonConvert.DeserializeObject<List<Project_Saver_ElementJsonDatas>>(data, jsonSerializerSettings);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                    return;
                }

                // One Transaction object is reused: it is committed after phase 1 and started
                // again with a new name for phase 2.
                var tran = new Transaction(doc, "Split Transaction");

                tran.Start();

                // === PHASE 1: Create all instances ===
                foreach (var item in project_Saver_ElementJsonDataslist)
                {
                    try
                    {
                        var position = item.Position;
                        var productGroup = item.Parameters.FirstOrDefault(idk => idk.Key == "G_ProductGroup").Value;
                        var familyName = item.ProductName;
                        // The "Standard" type is requested in every case, and the saved
                        // G_ProductGroup value chooses the local folder the family is loaded or
                        // downloaded into.
                        FamilySymbol newFamilySymbol = InsertElement(doc, familyName, "Standard", productGroup);

                        // A symbol must be active before it can be placed; Regenerate makes the
                        // activation take effect before NewFamilyInstance runs.
                        if (!newFamilySymbol.IsActive)
                        { newFamilySymbol.Activate(); doc.Regenerate(); }

                        FamilyInstance familyInstance = null;
                        // A LevelId of 0 means no level was saved, so the instance is placed
                        // without a level host.
                        if (item.LevelId == 0)
                            familyInstance = doc.Create.NewFamilyInstance(item.Position, newFamilySymbol, StructuralType.NonStructural);
                        else
                            familyInstance = doc.Create.NewFamilyInstance(item.Position, newFamilySymbol, doc.GetElement(new ElementId(item.LevelId)) as Level, StructuralType.NonStructural);

                        var trans = familyInstance.GetTransform();

                        // The record is stored before rotating and setting parameters, so phase 2
                        // can still find the instance if a later step in this item throws.
                        createdElementJsonDatas.Add(new CreatedElementJsonData
                        {
                            FamilyInstance = familyInstance,
                            ElementJsonDatas = item
                        });

                        // Rotation happens before parameters are set, and the saved position is
                        // passed so the instance can be moved back after the turn.
                        RotateInstanceToMatchBasis(familyInstance, item.BasisX, item.BasisY, item.BasisZ, position);
                        SetInstanceParameters(familyInstance, item);
                        // Pans and zooms to every new instance; any failure there is swallowed
                        // inside FocusOnFamilyInstance.
                        FocusOnFamilyInstance(familyInstance, 10000);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.ToString());
                    }
                }

                // === PHASE 2: Connect all elements ===
                tran.Commit();
                // Connecting only after the commit means every instance from phase 1 is already in
                // the document with its final position and rotation.
                tran.Start("Elements Connects");

                foreach (var item in project_Saver_ElementJsonDataslist)
                {
                    try
                    {
                        // If the record's instance was never created because phase 1 failed for
                        // it, firstItem is null; the next line throws, and the catch skips just
                        // that record.
                        var firstItem = createdElementJsonDatas.FirstOrDefault(idx => idx.ElementJsonDatas.Id == item.Id);
                        var firstInstance = firstItem.FamilyInstance;

                        // Each saved neighbour id is matched against every created record; because
                        // both ends usually list each other, the second attempt is stopped by
                        // _alreadyConnected.
                        foreach (var secondId in item.ConnectedElements)
                        {
                            foreach (var cItem in createdElementJsonDatas)
                                if (cItem.ElementJsonDatas.Id == secondId)
                                    ConnectElements(firstInstance, cItem.FamilyInstance);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.ToString());
                    }
                }

                tran.Commit();
            }
            finally
            {
                InstanceUpdater.Register();
                DuctUpdater.Register();
            }


        }

        /// <summary>
        /// Selects the instance and zooms to its bounding box padded on every side by
        /// focus_distance millimetres; for example, 10000 mm pads by about 32.8 feet in Revit's
        /// internal units.
        /// </summary>
        private void FocusOnFamilyInstance(FamilyInstance familyInstance, double focus_distance)
        {
            try
            {

                uidoc.Selection.SetElementIds(new HashSet<ElementId> { familyInstance.Id });
                uidoc.ShowElements(familyInstance.Id);
                uidoc.RefreshActiveView();


                View activeView = uidoc.ActiveView;

                if (activeView != null)
                {
                    BoundingBoxXYZ boundingBox = familyInstance.get_BoundingBox(activeView);

                    if (boundingBox != null)
                    {
                        // DisplayUnitType.DUT_MILLIMETERS converts the millimetre padding into
                        // internal feet.
                        double zoomFactor = UnitUtils.ConvertToInternalUnits(focus_distance, DisplayUnitType.DUT_MILLIMETERS);

                        XYZ min = boundingBox.Min - new XYZ(zoomFactor, zoomFactor, zoomFactor);
                        XYZ max = boundingBox.Max + new XYZ(zoomFactor, zoomFactor, zoomFactor);

                        // Zooming needs the UIView that shows the active view; if it is not among
                        // the open UI views, nothing is zoomed.
                        UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiView != null)
                        {
                            uiView.ZoomAndCenterRectangle(min, max);
                        }
                    }
                    else
                    {
                        // Without a bounding box in this view, the view is zoomed to fit instead.
                        UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiView != null)
                        {
                            uiView.ZoomToFit();
                        }
                    }
                }
            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// Restores several lines in one transaction, creating and then connecting each line in
        /// turn; a line whose JSON fails to parse is skipped, and any error outside the per-item
        /// catches rolls nothing back explicitly but is reported and followed by re-registering the
        /// updaters.
        /// </summary>
        public void InsertProjectLines(List<UserProjectsLine> projectsLines)
        {
            _alreadyConnected.Clear();
            InstanceUpdater.Unregister();
            DuctUpdater.Unregister();
            try
            {
                var tran = new Transaction(doc, "Split Transaction");

                tran.Start();

                // Lines are processed one after another, so a line's phase 2 only sees instances
                // from that line and from earlier lines in createdElementJsonDatas.
                foreach (var projectsLine in projectsLines)
                {
                    List<Project_Saver_ElementJsonDatas> project_Saver_ElementJsonDataslist;
                    try
                    {
                        var projectSaveManager = new ProjectSaveManager();
                        var data = projectsLine.Content;
                        var jsonSerializerSettings = new JsonSerializerSettings();
                        jsonSerializerSettings.Converters.Add(new XYZConverter());
                        project_Saver_ElementJsonDataslist = JsonConvert.DeserializeObject<List<Project_Saver_ElementJsonDatas>>(data, jsonSerializerSettings);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.ToString());
                        continue;
                    }

                    // === PHASE 1: Create all instances of the line ===
                    foreach (var item in project_Saver_ElementJsonDataslist)
                    {
                        try
                        {
                            var position = item.Position;
                            var productGroup = item.Parameters.FirstOrDefault(idk => idk.Key == "G_ProductGroup").Value;
                            var familyName = item.ProductName;
                            FamilySymbol newFamilySymbol = InsertElement(doc, familyName, "Standard", productGroup);

                            if (!newFamilySymbol.IsActive)
                            { newFamilySymbol.Activate(); doc.Regenerate(); }

                            FamilyInstance familyInstance = null;
                            // A LevelId of 0 places the instance without a level, as in
                            // InsertLine.
                            if (item.LevelId == 0)
                                familyInstance = doc.Create.NewFamilyInstance(item.Position, newFamilySymbol, StructuralType.NonStructural);
                            else
                                familyInstance = doc.Create.NewFamilyInstance(item.Position, newFamilySymbol, doc.GetElement(new ElementId(item.LevelId)) as Level, StructuralType.NonStructural);

                            var trans = familyInstance.GetTransform();

                            createdElementJsonDatas.Add(new CreatedElementJsonData
                            {
                                FamilyInstance = familyInstance,
                                ElementJsonDatas = item
                            });

                            RotateInstanceToMatchBasis(familyInstance, item.BasisX, item.BasisY, item.BasisZ, position);
                            SetInstanceParameters(familyInstance, item);
                            FocusOnFamilyInstance(familyInstance, 10000);
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.ToString());
                        }
                    }

                    // === PHASE 2: Connect all elements (now all instances exist in doc) ===
                    foreach (var item in project_Saver_ElementJsonDataslist)
                    {
                        try
                        {
                            var firstItem = createdElementJsonDatas.FirstOrDefault(idx => idx.ElementJsonDatas.Id == item.Id);
                            var firstInstance = firstItem.FamilyInstance;

                            foreach (var secondId in item.ConnectedElements)
                            {
                                foreach (var cItem in createdElementJsonDatas)
                                    if (cItem.ElementJsonDatas.Id == secondId)
                                        ConnectElements(firstInstance, cItem.FamilyInstance);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.ToString());
                        }
                    }

                    // Regenerate after each line updates connector positions and connections
                    // before the next line is placed.
                    doc.Regenerate();
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
            finally
            {
                InstanceUpdater.Register();
                DuctUpdater.Register();
            }
        }

        /// <summary>
        /// Turns the instance from its current basis to the saved basis with a single rotation,
        /// then moves it back onto the saved origin.
        /// </summary>
        public void RotateInstanceToMatchBasis(FamilyInstance instance, XYZ targetBasisX, XYZ targetBasisY, XYZ targetBasisZ, XYZ originalPosition)
        {
            try
            {
                Transform currentTransform = instance.GetTransform();
                XYZ currentBasisX = currentTransform.BasisX;
                XYZ currentBasisY = currentTransform.BasisY;
                XYZ currentBasisZ = currentTransform.BasisZ;

                // Both orientations are turned into quaternions, so the needed turn is the target
                // combined with the inverse of the current one.
                Quaternion current = Quaternion.FromRotationMatrix(currentBasisX, currentBasisY, currentBasisZ);
                Quaternion target = Quaternion.FromRotationMatrix(targetBasisX, targetBasisY, targetBasisZ);

                // Example: if the target basis is the current one turned a quarter turn about Z,
                // this rotation is that quarter turn, and the axis-angle form gives Z and about
                // 1.5708 radians.
                Quaternion rotation = target * current.Inverse();
                Quaternion.QuaternionToAxisAngle(rotation, out XYZ axis, out double angle);

                // Turns of 0.001 radians or less, or a zero axis, count as already aligned; the
                // method then returns before the position correction runs.
                if (!axis.IsZeroLength() && Math.Abs(angle) > 0.001)
                {
                    // The rotation axis passes through the instance origin, and Regenerate lets
                    // the move below read the transform after the rotation.
                    Line axisLine = Line.CreateBound(currentTransform.Origin, currentTransform.Origin + axis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, axisLine, angle);
                    doc.Regenerate();
                }
                else return;

                // Pozisyon düzeltmesi
                XYZ currentPosition = instance.GetTransform().Origin;
                // Example: if the origin is at (10, 0, 0) after rotating and the saved position is
                // (10, 0.2, 0), the instance moves by (0, 0.2, 0).
                XYZ move = originalPosition - currentPosition;
                ElementTransformUtils.MoveElement(doc, instance.Id, move);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        // Zaten bağlanan çiftlerin hafızasını tutmak için:
        private void ConnectElements(Element first, Element second)
        {
            // Aynı çift iki kez denenmesin
            var key = (Math.Min(first.Id.IntegerValue, second.Id.IntegerValue),
                       Math.Max(first.Id.IntegerValue, second.Id.IntegerValue));
            // A pair joined earlier in this restore is not tried again, whichever element comes
            // first.
            if (_alreadyConnected.Contains(key)) return;

            // Both connector sets are read fresh here, so connectors joined by earlier calls
            // already show as connected and are skipped by the picker.
            var connsA = Helper.GetConnectors(first);
            var connsB = Helper.GetConnectors(second);

            // Only a free, End-type pair of the same domain and shape, lying within CONNECT_TOL,
            // is joined.
            if (TryPickFreeCompatiblePair(connsA, connsB, out var ca, out var cb))
            {
                try
                {
                    ca.ConnectTo(cb);
                    // The key is recorded only after ConnectTo succeeds, so a failed attempt can
                    // be tried again by a later call.
                    _alreadyConnected.Add(key);
                    
                    // Only the first element's owner is passed to SetElementColor.
                    LineProps.SetElementColor(doc, ca.Owner, null, true);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Connectors count as compatible only when their Shape values are equal.
        /// </summary>
        private static bool AreShapesCompatible(Connector a, Connector b)
        {
            // Revit'ta aynı Shape olanlar doğrudan bağlanabilir
            if (a.Shape != b.Shape) return false;

            return true;
        }

        /// <summary>
        /// Searches every pair of free End connectors for the closest one with matching domain and
        /// shape; the closest pair is rejected if it lies farther apart than CONNECT_TOL.
        /// </summary>
        private bool TryPickFreeCompatiblePair(ConnectorSet setA, ConnectorSet setB, out Connector ca, out Connector cb)
        {
            ca = cb = null;
            double best = double.MaxValue;

            foreach (Connector a in setA)
            {
                // Connectors that are already connected or are not End connectors are never
                // candidates, so existing joins are not replaced.
                if (a.ConnectorType != ConnectorType.End || a.IsConnected) continue;

                foreach (Connector b in setB)
                {
                    if (b.ConnectorType != ConnectorType.End || b.IsConnected) continue;

                    // aynı domaine ait uçları birleştir (Duct-Duct veya Pipe-Pipe)
                    if (a.Domain != b.Domain) continue;
                    if (!AreShapesCompatible(a, b)) continue;

                    // Distance is measured between connector origins in internal units (feet).
                    double d = a.Origin.DistanceTo(b.Origin);
                    if (d < best)
                    {
                        best = d;
                        ca = a;
                        cb = b;
                    }
                }
            }

            // With no candidates, best stays double.MaxValue and ca stays null, so the result is
            // false; for example, a closest distance of 0.00005 passes, while 0.001 fails even
            // though it is the closest pair.
            return ca != null && cb != null && best <= CONNECT_TOL;
        }

        /// <summary>
        /// Applies every saved key and value by name; keys with no matching parameter on the
        /// instance are skipped inside SetParameter.
        /// </summary>
        private void SetInstanceParameters(FamilyInstance instance, Project_Saver_ElementJsonDatas item)
        {
            foreach (var param in item.Parameters)
            {
                SetParameter(instance, param.Key, param.Value);
            }
        }

        private void SetParameter(FamilyInstance instance, string paramName, string value)
        {
            Parameter param = instance.LookupParameter(paramName);
            // Missing or read-only parameters are left unchanged and no message is shown.
            if (param != null && !param.IsReadOnly)
            {
                try
                {
                    switch (param.StorageType)
                    {
                        case StorageType.Double:
                            // The text is parsed with the current culture and divided by
                            // UnitFactor; for example, with a factor of 2, the text "10" sets 5,
                            // and text that does not parse leaves the parameter unchanged.
                            if (double.TryParse(value, out double dblValue))
                                param.Set(dblValue / unitType.UnitFactor);
                            break;
                        case StorageType.Integer:
                            // Integer and ElementId values that do not parse are ignored silently,
                            // like doubles.
                            if (int.TryParse(value, out int intValue))
                                param.Set(intValue);
                            break;
                        case StorageType.String:
                            param.Set(value);
                            break;
                        case StorageType.ElementId:
                            if (int.TryParse(value, out int idValue))
                                param.Set(new ElementId(idValue));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    TaskDialog.Show("Error", $"Error setting parameter: {paramName} - {value} \nError: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Returns the symbol for the family and type names, downloading and loading the family
        /// file when it is not in the document; the result is shared through the static
        /// ElbowElements.family.
        /// </summary>
        private FamilySymbol InsertElement(Document doc, string familyname, string family_symbolname, string newPrGroupName)
        {
            // The first lookup only decides whether a download is needed; the lookup inside the
            // try below runs again after the download.
            var symbol = Helper.GetSymbol(doc, familyname, family_symbolname);
            if (symbol == null)
            {
                DownladFile(familyname, newPrGroupName);
            }
            // ElbowElements is shared state, and its family field is what this method returns.
            Busbar_2019_2020_2021.Commands.App.UI.ElbowElements.ClearAll();
            // Local family files are stored under the user's Revit add-in folder, in a subfolder
            // named by the product group.
            string addin_root = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\";
            string families_folder = addin_root + newPrGroupName + @"\Families\";
            string path = families_folder + familyname + ".rfa";

          
            try
            {
                if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
                {
                    // Both checks make sure the product group and family name do not resolve
                    // outside the add-in root; for example, a group of "..\x" resolves above the
                    // root, and nothing is loaded.
                    if (IsUnderFolder(addin_root, families_folder) && IsUnderFolder(families_folder, path))
                        doc.LoadFamilySymbol(path, family_symbolname, out Busbar_2019_2020_2021.Commands.App.UI.ElbowElements.family);
                }
                else
                    Busbar_2019_2020_2021.Commands.App.UI.ElbowElements.family = Helper.GetSymbol(doc, familyname, family_symbolname);
            }
            catch (Exception)
            {
            }

            // A usage entry is logged for every call, whether or not a symbol was found or loaded.
            var usage = new Busbar_2019_2020_2021.Commands.App.UI.UsageCalculater();
            usage.InsertElementLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, ProductStandarts.Main_Group,
                Busbar_2019_2020_2021.Commands.App.UI.ActiveProject.Id, PlugIn_Info.Panel_Name, familyname);

            // When loading fails, the method returns null; the caller's IsActive check then
            // throws, and the caller's catch skips that record.
            if (Busbar_2019_2020_2021.Commands.App.UI.ElbowElements.family != null)
                return Busbar_2019_2020_2021.Commands.App.UI.ElbowElements.family;
            else
                return null;
        }

        /// <summary>
        /// Ensures the family's zip is present in the local Families folder, downloading it and
        /// extracting it beside the zip when it is absent.
        /// </summary>
        private void DownladFile(string filename, string changedMainPrName)
        {
            try
            {
                string http_path = @"https://downloads.example/busbar/structures/families/all_families/" + filename + ".zip";
                string addin_root = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\";
                string local_path = addin_root + changedMainPrName + @"\Families\";

                // Every local path is checked against its folder before any file is deleted or
                // written; if any check fails, the method does nothing.
                if (!IsUnderFolder(addin_root, local_path)
                    || !IsUnderFolder(local_path, local_path + filename + ".zip")
                    || !IsUnderFolder(local_path, local_path + filename + ".rfa"))
                    return;

                // Files already on disk are only replaced when Helper.ModifiedTimeControl returns
                // 2 for the remote and local zip; both the zip and the .rfa are then deleted.
                if (System.IO.File.Exists(local_path + filename + ".zip") || System.IO.File.Exists(local_path + filename + ".rfa"))
                {
                    if (Helper.ModifiedTimeControl(http_path, local_path + filename + ".zip").Equals(2))
                    {
                        try
                        { System.IO.File.Delete(local_path + filename + ".zip"); }
                        catch (Exception) { }

                        try
                        { System.IO.File.Delete(local_path + filename + ".rfa"); }
                        catch (Exception) { }
                    }
                }

                // A download runs whenever the zip is absent, including right after the deletion
                // above.
                if (!System.IO.File.Exists(local_path + filename + ".zip"))
                {
                    var client = new WebClient();
                    // The zip is extracted into the same Families folder, which is where
                    // InsertElement looks for the .rfa.
                    client.DownloadFile(http_path, local_path + filename + ".zip");
                    client.Dispose();
                    ZipFile.ExtractToDirectory(local_path + filename + ".zip", local_path);
                }
            }
            catch (Exception ex)
            {

                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        /// <summary>
        /// Checks containment on resolved full paths, so ".." segments are collapsed before the
        /// comparison.
        /// </summary>
        private static bool IsUnderFolder(string folder, string path)
        {
            // The trailing separator keeps a sibling such as "Families2" from passing as a child
            // of "Families".
            string baseFull = System.IO.Path.GetFullPath(folder);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                baseFull += System.IO.Path.DirectorySeparatorChar;
            // The comparison ignores case, to match Windows file paths.
            return System.IO.Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }

}
