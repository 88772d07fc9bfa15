/*
 * Turns each straight run of busbar pieces in a picked line into one Revit duct that spans the
 * run, then deletes the pieces it replaces. Join runs two stages in order. GeneralPreperations
 * lets the user pick an element, gathers the connected line, deletes its end closers, checks the
 * elements and builds one info bag per element. StartChanges then, inside a single transaction,
 * walks chains of X/STD pieces, creates, sizes and orients a duct for each chain, reconnects it to
 * the remaining elements and copies the collected parameters onto it. The stages share the element
 * lists, the parameter list and the stopProcess flag; any stage that sets the flag ends the run
 * before the model is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

#region Namespaces
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;



#endregion
#pragma warning disable CS8625 
#pragma warning disable CS8604
namespace Busbar_2025.Commands
{
    public class BusbarJoinManager
    {
        Document doc;
        UIDocument uidoc;
        /// <summary>
        /// First holds the picked element; after end closers are deleted it is replaced by the
        /// first line element that is still valid, and the line is gathered again from it.
        /// </summary>
        Element StarterElement;
        List<Element> LineElements = new List<Element>();
        /// <summary>
        /// One bag per line element, filled by GetInformations in LineElements order. The end-point
        /// test and the chain walk look up neighbouring elements here by ElementId, so an element
        /// missing from this list is never treated as a busbar piece.
        /// </summary>
        List<BusbarDirectionInfoBag> LineElementInformations = new List<BusbarDirectionInfoBag>();
        /// <summary>
        /// Parameters read from the line's family instances and later written onto every new duct;
        /// each Value stays null until a read fills it.
        /// </summary>
        List<ParameterStructure> controlledParameters = new List<ParameterStructure>();
        /// <summary>
        /// Set by whichever step fails or rejects the line. Join and GeneralPreperations check it
        /// after each stage, and nothing here resets it, so a stopped instance stays stopped.
        /// </summary>
        bool stopProcess;
        public BusbarJoinManager(Autodesk.Revit.DB.Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;
        }
        /// <summary>
        /// Runs selection and validation in a fixed order: pick, gather connected elements, delete
        /// end closers, re-gather, check element origin, check for transition angles, then collect
        /// information. Each failure sets stopProcess and returns, so GetInformations only runs on
        /// a line that passed every check.
        /// </summary>
        void GeneralPreperations()
        {
            LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select Busbar Line!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            Reference reference = null;
            // Cancelling the pick makes PickObject throw; the catch treats that the same as an
            // empty selection.
            try { reference = uidoc.Selection.PickObject(ObjectType.Element, "Please Select the Element for Join Method"); }
            catch { stopProcess = true; return; }
            if (reference == null) { stopProcess = true; return; }
            try { StarterElement = doc.GetElement(reference); }
            catch { stopProcess = true; return; }
            if (StarterElement == null) { stopProcess = true; return; }
            // An empty or null result means the picked element has no line to work on, so the run
            // stops here.
            LineElements = LineProps.GetAllConnectedElements(StarterElement);
            if (LineElements == null || LineElements.Count == 0) { stopProcess = true; return; }
            // End closers are deleted from the first connected element before the line is
            // processed. Deleting them can make elements in LineElements invalid, which is why the
            // starter is chosen again below.
            EndCloserManager endCloserManager = new EndCloserManager(doc, uidoc, LineElements.FirstOrDefault());
            endCloserManager.Delete();
            StarterElement = null;
            // Deleted elements report IsValidObject as false, so this keeps the first element that
            // survived the closer deletion.
            foreach (Element element in LineElements)
            {
                try
                {
                    if (element != null && element.IsValidObject)
                    {
                        StarterElement = element;
                        break;
                    }
                }
                catch (Exception) { }
            }
            // The line is gathered again so the list no longer holds the deleted closers.
            LineElements = LineProps.GetAllConnectedElements(StarterElement);
            ControlingAllElements();
            // ControlingAllElements only sets stopProcess when it finds an element that fails the
            // ownership check, so this warning names that case.
            if (stopProcess) { LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconWarning, Language.Query("Warning"), Language.Query("Inside your busbar routing there is an element which wasn't created from VELVEREN Busbar Plug-In!"), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc.")); return; }
            ProcessController(LineElements);
            if (stopProcess) { return; }
            GetInformations();
        }
        /// <summary>
        /// Builds one BusbarDirectionInfoBag per line element and fills controlledParameters from
        /// the family instances. Family instances get symbol, parameter, neutral-direction and
        /// per-connector direction data; any other element only gets its duct type name as
        /// Product_Group.
        /// </summary>
        void GetInformations()
        {
            if (stopProcess) { return; }
            // Each StorageType here decides how the value is read now and how StartChanges parses
            // it back onto the new duct, so it has to match the real parameter's storage type.
            controlledParameters = new List<ParameterStructure>
            {
                new ParameterStructure(){Name = "LineId", StorageType =  StorageType.String},
                new ParameterStructure(){Name = "EL_NominalCurrentCode", StorageType =  StorageType.Integer},
                new ParameterStructure(){Name = "EL_BusbarMaterial", StorageType =  StorageType.Integer},
                new ParameterStructure(){Name = "EL_IPRate", StorageType =  StorageType.Integer},
                new ParameterStructure(){Name = "EL_NominalCurrent", StorageType =  StorageType.Double},
                new ParameterStructure(){Name = "EL_BarCount", StorageType =  StorageType.Double},
                new ParameterStructure(){Name = "Line Name", StorageType =  StorageType.String},
            };
            foreach (Element element in LineElements)
            {
                // The connector list is fetched once and reused for the per-connector direction
                // lookups below.
                List<Autodesk.Revit.DB.Connector> connectors = LineProps.ElementConnectors(element);
                BusbarDirectionInfoBag infoBag = null;
                if (element is FamilyInstance)
                {
                    infoBag = new BusbarDirectionInfoBag()
                    {
                        Element = element,
                        ElementId = element.Id,
                        FamilySymbolName = (element as FamilyInstance).Symbol.FamilyName,
                        Product_Group = LineProps.GetParmeterValue<string>(doc, element, "G_ProductGroup"),
                        Ref = LineProps.GetParmeterValue<string>(doc, element, "Ref"),
                        NoutralDirection = LineProps.NoutralDirection(element),
                        G_Mark = LineProps.GetParmeterValue<string>(doc, element, "G_Mark"),
                        ConnectorCount = LineProps.ElementConnectors(element).Count(),
                        EmptyConnectorCount = LineProps.ElementsEmptyConnectors(element).Count()
                    };
                    // For each connector four lookups run: the electrical area gives a direction
                    // and a point, and the neutral area (normal plus blend) gives a direction and
                    // a point. The last argument picks between point and direction.
                    foreach (var connector in connectors)
                    {
                        XYZ closestElectricalDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, false);
                        XYZ closestElectricalDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, true);
                        XYZ closestNeutralDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, false);
                        XYZ closestNeutralDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, true);
                        BusbarConnectorInfo info = new BusbarConnectorInfo()
                        {
                            Id = connector.Id,
                            ClosestElectricalDirection = closestElectricalDirection,
                            ClosestElectricalDirectionPoint = closestElectricalDirectionPoint,
                            ClosestNeutralDirection = closestNeutralDirection,
                            ClosestNeutralDirectionPoint = closestNeutralDirectionPoint,
                            Connector = connector
                        };
                        infoBag.BusbarConnectorInfos.Add(info);
                    }
                    // A value is read only while it is still null, so the first family instance in
                    // LineElements order decides each parameter. A string read that returns null
                    // is retried on the next element, while int and double results box to non-null
                    // values and are fixed at the first read.
                    foreach (ParameterStructure item in controlledParameters)
                    {
                        if (item.Value == null)
                        {
                            // ElementId maps to a type but has no branch below, so it reaches the
                            // message box; StorageType.None makes GetTypeByStorageType throw.
                            Type type = GetTypeByStorageType(item.StorageType);
                            if (type == typeof(double))
                            {
                                item.Value = LineProps.GetParmeterValue<double>(doc, element, item.Name);
                            }
                            else if (type == typeof(int))
                            {
                                item.Value = LineProps.GetParmeterValue<int>(doc, element, item.Name);
                            }
                            else if (type == typeof(string))
                            {
                                item.Value = LineProps.GetParmeterValue<string>(doc, element, item.Name);
                            }
                            else
                            {
                                MessageBox.Show("Unsupported type.");
                            }
                        }
                    }
                }
                else
                {
                    // Elements that are not family instances, such as ducts already in the line,
                    // get no connector infos and no FamilySymbolName, so IsBusbarXorSTD and
                    // IsBusbarElementEndPoint always return false for them.
                    infoBag = new BusbarDirectionInfoBag()
                    {
                        Element = element,
                        ElementId = element.Id,
                    };
                    // For a duct this stores its type name; for anything else it stores the fixed
                    // fallback text from GetDuctTypeName.
                    infoBag.Product_Group = GetDuctTypeName(infoBag);

                }


                LineElementInformations.Add(infoBag);
            }
        }
        /// <summary>
        /// Maps a Revit StorageType to the CLR type used to choose a reader in GetInformations;
        /// None and any other value throw ArgumentException.
        /// </summary>
        Type GetTypeByStorageType(StorageType storageType)
        {
            switch (storageType)
            {
                case StorageType.Double:
                    return typeof(double);
                case StorageType.Integer:
                    return typeof(int);
                case StorageType.String:
                    return typeof(string);
                case StorageType.ElementId:
                    return typeof(ElementId);
                default:
                    throw new ArgumentException("Unsupported StorageType.");
            }
        }

        /// <summary>
        /// Picks the system type for new ducts: the first SupplyAir type, otherwise the first
        /// MEPSystemType of any classification, otherwise InvalidElementId. StartChanges rolls back
        /// the whole transaction on InvalidElementId.
        /// </summary>
        private ElementId GetDefaultMechanicalSystemTypeId(Document doc)
        {
            var sysType = new FilteredElementCollector(doc)
                .OfClass(typeof(MEPSystemType))
                .Cast<MEPSystemType>()
                .FirstOrDefault(x => x.SystemClassification == MEPSystemClassification.SupplyAir);

            if (sysType == null)
                sysType = new FilteredElementCollector(doc)
                    .OfClass(typeof(MEPSystemType))
                    .Cast<MEPSystemType>()
                    .FirstOrDefault();

            return sysType?.Id ?? ElementId.InvalidElementId;
        }
        /// <summary>
        /// Only a Duct yields a name, taken from the type element behind its type id; any other
        /// element, or a type id that resolves to nothing, returns the fixed fallback text.
        /// </summary>
        public string GetDuctTypeName(BusbarDirectionInfoBag element)
        {
            // Convert the generic element to Duct
            var myDuct = element.Element as Autodesk.Revit.DB.Mechanical.Duct;
            if (myDuct != null)
            {
                // 1. Get the Duct Type ID
                ElementId typeId = myDuct.GetTypeId();

                // 2. Resolve the ID into the actual DuctType and get its Name
                Element typeElement = doc.GetElement(typeId);
                if (typeElement != null)
                {
                    return typeElement.Name;
                }
            }

            return "Duct Tipi Bulunamadı";
        }

        /// <summary>
        /// Returns the duct type whose name matches the product group, ignoring case. If none
        /// matches, it duplicates a template under that name, preferring a type whose family name
        /// contains the localized "Rectangular" text and otherwise taking any duct type.
        /// </summary>
        private Autodesk.Revit.DB.Mechanical.DuctType GetOrCreateDuctType(Document doc, string productGroupName)
        {
            var existingType = new FilteredElementCollector(doc)
                .OfClass(typeof(Autodesk.Revit.DB.Mechanical.DuctType))
                .Cast<Autodesk.Revit.DB.Mechanical.DuctType>()
                .FirstOrDefault(x => x.Name.Equals(productGroupName, StringComparison.OrdinalIgnoreCase));

            if (existingType != null) return existingType;

            var templateType = new FilteredElementCollector(doc)
                .OfClass(typeof(Autodesk.Revit.DB.Mechanical.DuctType))
                .Cast<Autodesk.Revit.DB.Mechanical.DuctType>()
                .FirstOrDefault(a => a.FamilyName.Contains(Language.Query("Rectangular")));

            if (templateType == null)
            {
                templateType = new FilteredElementCollector(doc)
                    .OfClass(typeof(Autodesk.Revit.DB.Mechanical.DuctType))
                    .Cast<Autodesk.Revit.DB.Mechanical.DuctType>()
                    .FirstOrDefault();
            }

            // This throw is caught by the per-chain catch in StartChanges, so only that chain
            // fails and the other chains still get ducts.
            if (templateType == null) throw new Exception("Projede referans alınacak hiçbir DuctType (Kanal Tipi) bulunamadı.");

            try
            {
                // If Duplicate throws, the template itself is returned, so the duct is still
                // created but with the template's type and name.
                return templateType.Duplicate(productGroupName) as Autodesk.Revit.DB.Mechanical.DuctType;
            }
            catch
            {
                return templateType;
            }
        }
        /// <summary>
        /// Returns a normal of the element's largest face, in two passes over the solids. The first
        /// pass finds the largest face area. The second collects the normals of every face within
        /// 0.001 of that area. With a guide vector, the normal at the smallest angle to it wins.
        /// For a rectangular duct the two wide faces have normals n and -n; a guide near n returns
        /// n, and without a guide the first one found is returned.
        /// </summary>
        public XYZ GetLargestFaceDirection(Element element, XYZ guideVector = null)
        {
            Options opt = new Options();
            opt.ComputeReferences = true;

            opt.DetailLevel = ViewDetailLevel.Fine;

            GeometryElement geomElement = element.get_Geometry(opt);
            if (geomElement == null) return null;

            // Starting below zero makes sure any real face area replaces the initial value.
            double maxArea = -1.0;
            List<XYZ> candidateNormals = new List<XYZ>();

            foreach (GeometryObject geom in geomElement)
            {
                Solid solid = geom as Solid;
                // Solids at or below this volume are skipped, so empty solids in the geometry do
                // not add faces or areas.
                if (solid != null && solid.Volume > 0.0001)
                {
                    foreach (Face face in solid.Faces)
                    {
                        if (face.Area > maxArea)
                            maxArea = face.Area;
                    }
                }
            }

            // 2. Collect all faces with that max area (handling planar and non-uniform meshes)
            foreach (GeometryObject geom in geomElement)
            {
                Solid solid = geom as Solid;
                if (solid != null && solid.Volume > 0.0001)
                {
                    foreach (Face face in solid.Faces)
                    {
                        // The tolerance lets faces that are equal in size but differ by rounding
                        // all count as largest; both opposite wide faces of a duct pass.
                        if (Math.Abs(face.Area - maxArea) < 0.001)
                        {
                            XYZ normal = null;

                            if (face is PlanarFace planarFace)
                            {
                                normal = planarFace.FaceNormal;
                            }
                            else
                            {
                                // A curved face has no single normal, so the normal is taken at
                                // the centre of its UV bounding box.
                                BoundingBoxUV bb = face.GetBoundingBox();
                                UV centerUV = (bb.Min + bb.Max) / 2.0;
                                normal = face.ComputeNormal(centerUV);
                            }

                            if (normal != null) candidateNormals.Add(normal);
                        }
                    }
                }
            }

            // Null means the geometry had no solid with volume, or no normal could be taken.
            if (candidateNormals.Count == 0) return null;

            // 3. If a guide vector exists, pick the face normal closest to that vector
            if (guideVector != null)
            {
                // Seeding with the first candidate means a guide vector always returns a normal
                // even though every angle is compared against double.MaxValue.
                XYZ bestNormal = candidateNormals[0];
                double minAngle = double.MaxValue;

                foreach (XYZ n in candidateNormals)
                {
                    // Angle to the guide vector
                    double angle = n.AngleTo(guideVector);

                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        bestNormal = n;
                    }
                }
                return bestNormal;
            }

            // Fallback: Return the first candidate normal
            return candidateNormals[0];
        }
        /// <summary>
        /// Checks the origin of each element that passes Helper.ElementControl. A family instance
        /// must pass Helper.IsElementOurs(element, true). A duct must have a non-empty Name that
        /// passes Helper.IsElementOurs. Any other element, or a duct with an empty name, stops the
        /// run at once. Elements that fail ElementControl are skipped, and an exception only shows
        /// a message before the loop moves on.
        /// </summary>
        void ControlingAllElements()
        {
            foreach (Element element in LineElements)
            {
                if (Helper.ElementControl(element))
                {
                    try
                    {
                        if (LineProps.ElementIsFamilyInstance(element))
                        {
                            if (Helper.IsElementOurs(element, true))
                            {
                                continue;
                            }
                            stopProcess = true; return;
                        }
                        else
                        {
                            string familName = string.Empty;
                            if (element is Autodesk.Revit.DB.Mechanical.Duct a)
                            {
                                familName = a.Name;
                            }
                            if (!string.IsNullOrEmpty(familName))
                            {
                                if (Helper.IsElementOurs(familName))
                                {
                                    continue;
                                }
                                stopProcess = true; return;
                            }
                            stopProcess = true;
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Any transition-angle element stops the run with a message before GetInformations is
        /// reached.
        /// </summary>
        void ProcessController(List<Element> elements)
        {
            for (int i = 0; i < elements.Count(); i++)
            {
                if (LineProps.ElementIsTransitionAngle(elements[i]))
                {
                    LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                        "Transition Angle element detected. Please remove it before proceeding.", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    stopProcess = true;
                    return;
                }
            }
        }

        /// <summary>
        /// True for an X/STD piece that has an unconnected connector, or whose first End-type
        /// neighbour on some connector is a known piece that is not X/STD. For example, a straight
        /// joined to an elbow on one side is an end point because the elbow's Ref is not in the
        /// X/STD list. A neighbour that is not in LineElementInformations leads to the break
        /// without a decision, and only the first other End-type connector is checked per
        /// connector.
        /// </summary>
        bool IsBusbarElementEndPoint(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {
            if (busbarDirectionInfoBag.FamilySymbolName != null)
            {
                if (IsBusbarXorSTD(busbarDirectionInfoBag))
                {
                    foreach (BusbarConnectorInfo item in busbarDirectionInfoBag.BusbarConnectorInfos)
                    {


                        if (item.Connector.IsConnected == false)
                        {
                            return true;
                        }
                        foreach (Connector connected in item.Connector.AllRefs)
                        {
                            if (connected.Owner.Id != busbarDirectionInfoBag.Element.Id && connected.ConnectorType == ConnectorType.End)
                            {
                                Element connectedElement = connected.Owner;
                                BusbarDirectionInfoBag connectedInfo = LineElementInformations.FirstOrDefault(x => x.ElementId == connectedElement.Id);
                                if (connectedInfo != null && !IsBusbarXorSTD(connectedInfo))
                                {
                                    return true;
                                }
                                break;
                            }
                        }
                    }
                    return false;
                }

            }
            return false;
        }
        /// <summary>
        /// True only for family-instance bags whose Ref, upper-cased, is one of the four listed
        /// codes, so "std" and "STD" both match and a null or empty Ref never does.
        /// </summary>
        bool IsBusbarXorSTD(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {

            if (busbarDirectionInfoBag.FamilySymbolName != null)
            {
                if (!string.IsNullOrEmpty(busbarDirectionInfoBag.Ref))
                {
                    string Ref = busbarDirectionInfoBag.Ref.ToUpper();
                    if (new List<string>() { "X", "STD", "UX", "STD10" }.Contains(Ref))
                    {
                        return true;
                    }
                }


            }
            return false;
        }
        /// <summary>
        /// Gives the two points the new duct runs between. For a single-element chain it returns
        /// all of that element's connector points. Otherwise it returns the pair, one from each
        /// element, that lies farthest apart. For example, first connectors (0,0,0) and (10,0,0)
        /// and last connectors (20,0,0) and (30,0,0) give the pair (0,0,0) and (30,0,0), distance
        /// 30. A null point list from either side returns an empty list.
        /// </summary>
        List<XYZ> EndPointOfProducts(BusbarDirectionInfoBag firstElement, BusbarDirectionInfoBag lastElement)
        {
            List<XYZ> endPointLis = new List<XYZ>();
            if (firstElement.ElementId == lastElement.ElementId)
            {
                endPointLis = LineProps.ElementConnectorPoints(firstElement.Element);
            }
            else
            {
                List<XYZ> firs = LineProps.ElementConnectorPoints(firstElement.Element);
                List<XYZ> last = LineProps.ElementConnectorPoints(lastElement.Element);

                XYZ farPoint1 = null;
                XYZ farPoint2 = null;
                double maxDist = -1;

                if (firs != null && last != null)
                {
                    foreach (var p1 in firs)
                    {
                        foreach (var p2 in last)
                        {
                            double d = p1.DistanceTo(p2);
                            if (d > maxDist)
                            {
                                maxDist = d;
                                farPoint1 = p1;
                                farPoint2 = p2;
                            }
                        }
                    }
                }

                if (farPoint1 != null && farPoint2 != null)
                {
                    endPointLis.Add(farPoint1);
                    endPointLis.Add(farPoint2);
                }
            }
            return endPointLis;
        }
        /// <summary>
        /// Public entry point; StartChanges runs only if every preparation stage left stopProcess
        /// false.
        /// </summary>
        public void Join()
        {
            GeneralPreperations();
            if (stopProcess)
            {
                return;
            }
            StartChanges();
        }
        /// <summary>
        /// Works in one transaction that runs in phases: build chains of X/STD pieces, compute each
        /// chain's end points, create and size a duct per chain, orient vertical ducts, delete the
        /// replaced pieces, reconnect the new ducts to the remaining elements, then write the
        /// collected parameters. The transaction is rolled back only when no system type exists;
        /// per-chain failures are reported and skipped.
        /// </summary>
        void StartChanges()
        {
            Transaction transaction = new Transaction(doc, "Join Busbar Line Elements");
            transaction.Start();

            // Regenerating first makes sure the model reflects the end closers deleted during
            // preparation before connectors are walked.
            doc.Regenerate();
            uidoc.RefreshActiveView();

            List<JoinInformationBag> joinBags = new List<JoinInformationBag>();
            // Each piece can belong to only one chain; this set is shared by the start check and
            // the walk.
            HashSet<ElementId> processedIds = new HashSet<ElementId>();

            foreach (BusbarDirectionInfoBag busbarDirectionInfoBag in LineElementInformations)
            {
                if (processedIds.Contains(busbarDirectionInfoBag.ElementId)) continue;

                bool isEnd = IsBusbarElementEndPoint(busbarDirectionInfoBag);
                bool isXorStd = IsBusbarXorSTD(busbarDirectionInfoBag);

                // Chains start only at X/STD end points, so a closed ring of straights with no end
                // point produces no chain.
                if (isEnd && isXorStd)
                {
                    JoinInformationBag joinBag = new JoinInformationBag();
                    joinBag.PartElements = new List<BusbarDirectionInfoBag>();
                    joinBag.FirstElement = busbarDirectionInfoBag;

                    joinBag.PartElements.Add(busbarDirectionInfoBag);
                    processedIds.Add(busbarDirectionInfoBag.ElementId);

                    Element currentRevitElement = busbarDirectionInfoBag.Element;

                    // Walks from the start piece along actual connections, each time taking the
                    // first connected X/STD piece not yet used. When none is left, the current
                    // piece becomes LastElement.
                    while (currentRevitElement != null)
                    {
                        BusbarDirectionInfoBag nextInfo = null;

                        // Gerçek bağlı elemanları al
                        List<Element> actualConnectedElements = LineProps.ConnectedElements(currentRevitElement);
                        foreach (Element connectedElement in actualConnectedElements)
                        {
                            // Bizim listemizde var mı?
                            BusbarDirectionInfoBag connectedInfo = LineElementInformations.FirstOrDefault(x => x.ElementId == connectedElement.Id);

                            if (connectedInfo != null)
                            {
                                bool isTargetBusbar = IsBusbarXorSTD(connectedInfo);
                                bool isAlreadyAdded = joinBag.PartElements.Any(x => x.ElementId == connectedInfo.ElementId);
                                bool isProcessed = processedIds.Contains(connectedInfo.ElementId);

                                if (isTargetBusbar && !isAlreadyAdded && !isProcessed)
                                {
                                    nextInfo = connectedInfo;
                                    break;
                                }
                            }
                        }

                        if (nextInfo != null)
                        {
                            joinBag.PartElements.Add(nextInfo);
                            processedIds.Add(nextInfo.ElementId);
                            currentRevitElement = nextInfo.Element;
                        }
                        else
                        {
                            joinBag.LastElement = LineElementInformations.FirstOrDefault(x => x.ElementId == currentRevitElement.Id);
                            currentRevitElement = null;
                        }
                    }

                    // A chain can hold a single piece, in which case FirstElement and LastElement
                    // are the same bag.
                    joinBags.Add(joinBag);
                }
            }

            foreach (JoinInformationBag joinBag in joinBags)
            {
                // For a single-piece chain this is every connector point of that piece; a piece
                // with exactly two connectors yields its two ends.
                joinBag.EndPointOfNewDuct = EndPointOfProducts(joinBag.FirstElement, joinBag.LastElement);
            }

            ElementId mechTypeId = GetDefaultMechanicalSystemTypeId(doc);
            // Checked before any duct is created, so rolling back here discards only the
            // regeneration.
            if (mechTypeId == ElementId.InvalidElementId)
            {
                MessageBox.Show("Projede uygun bir Kanal Sistem Tipi (Supply Air vb.) bulunamadı! İşlem durduruluyor.");
                transaction.RollBack();
                return;
            }

            foreach (JoinInformationBag joinBag in joinBags)
            {
                try
                {
                    // Fewer than two points happens when a connector point list was null or a
                    // single piece had fewer than two connectors.
                    if (joinBag.EndPointOfNewDuct == null || joinBag.EndPointOfNewDuct.Count < 2) continue;

                    // For a single piece with more than two connectors, only the first two points
                    // are used.
                    XYZ startPoint = joinBag.EndPointOfNewDuct[0];
                    XYZ endPoint = joinBag.EndPointOfNewDuct[1];

                    // Ends closer than 0.01 internal units (feet) would make a degenerate duct, so
                    // the chain is left unchanged.
                    if (startPoint.DistanceTo(endPoint) < 0.01) continue;

                    Element refElement = joinBag.FirstElement.Element;
                    ElementId levelId = refElement.LevelId;

                    string productGrp = joinBag.FirstElement.Product_Group;
                    // The chain's product group name becomes the duct type name, so chains of the
                    // same group share one type.
                    var ductType = GetOrCreateDuctType(doc, productGrp);

                    Autodesk.Revit.DB.Mechanical.Duct newDuct = Autodesk.Revit.DB.Mechanical.Duct.Create(doc, mechTypeId, ductType.Id, levelId, startPoint, endPoint);

                    if (newDuct != null)
                    {
                        double width = 0;
                        double height = 0;

                        // Size is taken from D_Width or Width, with height from D_Height or Height
                        // and falling back to the width. Without a width parameter the bounding
                        // box is used: X extent as width and Z extent as height, switching width
                        // to the Y extent when X is under 0.1. For example, a box 0.05 across X
                        // and 0.3 across Y gives width 0.3.
                        Parameter pWidth = refElement.LookupParameter("D_Width") ?? refElement.LookupParameter("Width");
                        Parameter pHeight = refElement.LookupParameter("D_Height") ?? refElement.LookupParameter("Height");

                        if (pWidth != null && pWidth.HasValue)
                        {
                            width = pWidth.AsDouble();
                            height = (pHeight != null && pHeight.HasValue) ? pHeight.AsDouble() : width;
                        }
                        else
                        {
                            BoundingBoxXYZ bb = refElement.get_BoundingBox(null);
                            if (bb != null)
                            {
                                width = Math.Abs(bb.Max.X - bb.Min.X);
                                height = Math.Abs(bb.Max.Z - bb.Min.Z);
                                if (width < 0.1) width = Math.Abs(bb.Max.Y - bb.Min.Y);
                            }
                        }

                        // Only positive sizes are written, so a missing bounding box leaves the
                        // duct at its type's default size.
                        if (width > 0) newDuct.LookupParameter(CommonParameters.Width).Set(width);
                        if (height > 0) newDuct.LookupParameter(CommonParameters.Height).Set(height);

                        // A vertical duct can take any roll about its own axis, so it is turned
                        // until its largest face matches the first piece's neutral direction.
                        if (LineProps.IsGoingUp(startPoint, endPoint))
                        {
                            // Regeneration is needed before reading the new duct's geometry.
                            doc.Regenerate();
                            XYZ targetNormalRotate = joinBag.FirstElement.NoutralDirection;
                            XYZ currentNormalRotate = GetLargestFaceDirection(newDuct, targetNormalRotate);

                            if (targetNormalRotate != null && currentNormalRotate != null)
                            {
                                // AngleTo gives an unsigned angle, so the correct turn direction
                                // is unknown and the first try may go the wrong way.
                                double angle = targetNormalRotate.AngleTo(currentNormalRotate);
                                if (Math.Abs(angle) > 0.001)
                                {
                                    Line axis = Line.CreateBound(startPoint, endPoint);
                                    ElementTransformUtils.RotateElement(doc, newDuct.Id, axis, angle);

                                    doc.Regenerate();

                                    currentNormalRotate = GetLargestFaceDirection(newDuct, targetNormalRotate);
                                    if (!targetNormalRotate.IsAlmostEqualTo(currentNormalRotate, 0.010))
                                    {
                                        // If the first rotation went the wrong way, turning back
                                        // by twice the angle lands on the other side. For example,
                                        // +0.5 rad followed by -1.0 rad leaves a net -0.5 rad.
                                        ElementTransformUtils.RotateElement(doc, newDuct.Id, axis, -2 * angle);
                                        doc.Regenerate();

                                    }
                                }
                            }
                        }
                        // The original pieces are deleted only after their duct exists; if
                        // creation throws, the catch skips this and the pieces stay.
                        if (joinBag.PartElements != null && joinBag.PartElements.Count > 0)
                        {
                            var idsToDelete = joinBag.PartElements.Select(x => x.ElementId).ToList();
                            doc.Delete(idsToDelete);
                        }


                        joinBag.NewDuct = newDuct;
                    }
                }
                catch (Exception ex)
                {
                    // One chain's failure is reported and the loop moves on, so other chains can
                    // still be joined in the same transaction.
                    MessageBox.Show((string)$"Duct Creation Issue (ID: {joinBag.FirstElement.ElementId}): {ex.Message}");
                }
            }

            doc.Regenerate();

            try
            {

                // Pieces deleted above are no longer valid and are dropped, so reconnection only
                // looks at surviving elements.
                LineElements.RemoveAll(x => !x.IsValidObject);


                // For each open connector on a new duct, the first open connector of a surviving
                // line element at an almost-equal origin is connected to it. A ConnectTo that
                // throws is ignored, and the search continues with the other connectors.
                foreach (var bag in joinBags)
                {
                    Element newDuct = bag.NewDuct;
                    if (newDuct != null)
                    {
                        List<Autodesk.Revit.DB.Connector> newDuctConnectors = LineProps.ElementConnectors(newDuct);

                        foreach (var myConnector in newDuctConnectors)
                        {
                            if (!myConnector.IsConnected)
                            {
                                foreach (var existingElement in LineElements)
                                {
                                    if (!existingElement.IsValidObject || existingElement.Id == newDuct.Id) continue;

                                    List<Autodesk.Revit.DB.Connector> existingConnectors = LineProps.ElementConnectors(existingElement);

                                    bool connected = false;
                                    foreach (var exConn in existingConnectors)
                                    {
                                        if (exConn.Origin.IsAlmostEqualTo(myConnector.Origin))
                                        {
                                            if (!exConn.IsConnected)
                                            {
                                                try
                                                {
                                                    exConn.ConnectTo(myConnector);
                                                    connected = true;
                                                    break;
                                                }
                                                catch { }
                                            }
                                        }
                                    }

                                    // Stops searching other elements once this connector is
                                    // joined, so each new-duct connector connects at most once.
                                    if (connected) break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { 
                MessageBox.Show(ex.ToString());
            }

            // Values are written only where the duct has a parameter with that name and a value
            // was collected. Each value is stringified and parsed back per StorageType; for
            // example, an Integer value 3 becomes "3" and then 3.
            Parameter parameter = null;
            foreach (JoinInformationBag joinBag in joinBags)
            {
                Element duct = joinBag.NewDuct;
                if (duct == null) continue;
                foreach (ParameterStructure item in controlledParameters)
                {
                    parameter = duct.LookupParameter(item.Name);
                    if (parameter == null || item.Value == null) continue;
                    if (item.StorageType == StorageType.String)
                    {
                        parameter.Set(item.Value.ToString());
                    }
                    else if (item.StorageType == StorageType.Integer)
                    {
                        parameter.Set(int.Parse(item.Value.ToString()));
                    }
                    else if (item.StorageType == StorageType.Double)
                    {
                        parameter.Set(double.Parse(item.Value.ToString()));
                    }
                }
            }
            doc.Regenerate();
            transaction.Commit();
        }
        /// <summary>
        /// Draws a temporary pipe from the origin to each element's midpoint, waits on a message
        /// box so it can be seen, then deletes it.
        /// </summary>
        void Logger(List<Element> elements)
        {
            Transaction transaction = new Transaction(doc, "Log Test");
            transaction.Start();

            foreach (Element item in elements)
            {
                Pipe pipe = LineProps.CreatePipe(doc, new XYZ(), LineProps.MidPoint(item));
                doc.Regenerate();
                MessageBox.Show("Log...");
                doc.Delete(pipe.Id);
            }
            transaction.Commit();
        }
        /// <summary>
        /// For each info bag, lists every connector's electrical and neutral points in a message
        /// and draws temporary pipes from the connector origin to each point. Regenerating and
        /// refreshing before the message box makes the pipes visible while it is open; they are
        /// deleted afterwards. An exception shows a message and the transaction is still committed.
        /// </summary>
        void LogConnectorInformations()
        {
            // Formats a point to two decimals per coordinate and returns "null" for a missing
            // point.
            string PointToString(XYZ point)
            {
                if (point == null) return "null";
                return $"({point.X:F2}, {point.Y:F2}, {point.Z:F2})";
            }
            Transaction tx = new Transaction(doc, "Log Detailed Connector Info");
            tx.Start();
            try
            {
                foreach (var item in LineElementInformations)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine($"Element ID: {item.ElementId}");
                    sb.AppendLine("--------------------------------------------------");

                    List<ElementId> idsOfCreatedLogElements = new List<ElementId>();
                    foreach (var info in item.BusbarConnectorInfos)
                    {
                        sb.AppendLine($"Connector ID: {info.Id}");

                        XYZ connectorOrigin = info.Connector.Origin;

                        if (info.ClosestElectricalDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Electrical Point]: {PointToString(info.ClosestElectricalDirectionPoint)}");
                            Pipe p = LineProps.CreatePipe(doc, connectorOrigin, info.ClosestElectricalDirectionPoint);
                            if (p != null)
                            {
                                idsOfCreatedLogElements.Add(p.Id);
                            }
                        }
                        else
                        {
                            sb.AppendLine("  [Electrical Point]: NULL (Bulunamadı)");
                        }
                        if (info.ClosestNeutralDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Neutral Point]   : {PointToString(info.ClosestNeutralDirectionPoint)}");
                            Pipe p = LineProps.CreatePipe(doc, connectorOrigin, info.ClosestNeutralDirectionPoint);
                            if (p != null)
                            {
                                idsOfCreatedLogElements.Add(p.Id);
                            }
                        }
                        else
                        {
                            sb.AppendLine("  [Neutral Point]   : NULL (Bulunamadı)");
                        }
                        sb.AppendLine("-");

                    }
                    doc.Regenerate();
                    uidoc.RefreshActiveView();
                    MessageBox.Show(sb.ToString(), "Connector Info Details");
                    if (idsOfCreatedLogElements.Count > 0)
                        doc.Delete(idsOfCreatedLogElements);

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Loglama sırasında hata: " + ex.Message);
            }

            tx.Commit();
        }
        /// <summary>
        /// Marks the starter element with a temporary pipe from the origin to its midpoint, shows a
        /// message box, then deletes the pipe.
        /// </summary>
        void LogOfStarterElement()
        {
            Transaction transaction = new Transaction(doc, "Log Of Starter Element");
            transaction.Start();
            Pipe pipe = LineProps.CreatePipe(doc, new XYZ(), LineProps.MidPoint(StarterElement));
            doc.Regenerate();
            MessageBox.Show("Starter Element", "Starter Info Details");
            doc.Delete(pipe.Id);
            transaction.Commit();
        }
    }
}
