/*
 * Places and removes end-closer family instances on the open connectors of a busbar line in a
 * Revit document. Create and Delete first resolve the line. That is either the element list they
 * were given or what LineProps.GetAllConnectedElements returns for the starter element.
 * GetInformations then turns each element into a BusbarDirectionInfoBag, holding per-connector
 * electrical and neutral directions, and reads a set of line-wide parameter values. Create, inside
 * one transaction, picks a product name and an S10/S11 type for each unconnected connector of an
 * eligible element, then places the closer, moves and rotates it onto the connector, copies the
 * line parameters and connects the two connectors. EndCloserAligner passes the connector pair to
 * Create through the refElementConnector and refEndCloserConnector fields, so it must run before
 * each connect step.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    #region EndCloserManager
    public class EndCloserManager
    {
        private Document doc;
        private UIDocument uidoc;
        /// <summary>
        /// Start of the line; only read when no element list was given, to collect the connected
        /// elements through ControlLineElements.
        /// </summary>
        private Element StarterElement;
        /// <summary>
        /// Symbol and instance of the closer currently being placed; both are overwritten for each
        /// open connector handled in Create.
        /// </summary>
        private FamilySymbol endClserSymbol;
        private FamilyInstance newEndCloser;
        /// <summary>
        /// Connector pair recorded by EndCloserAligner and joined afterwards in Create; they hold
        /// only the last aligned pair, so each alignment must come right before its ConnectTo.
        /// </summary>
        private Connector refElementConnector;
        private Connector refEndCloserConnector;
        /// <summary>
        /// Elements of the line; empty until set by the list constructor or filled by
        /// ControlLineElements.
        /// </summary>
        private List<Element> LineElements = new List<Element>();
        /// <summary>
        /// One info bag per line element, appended by GetInformations and walked by Create, Delete
        /// and LogConnectorInformations.
        /// </summary>
        private List<BusbarDirectionInfoBag> LineElementInformations = new List<BusbarDirectionInfoBag>();
        /// <summary>
        /// Line-wide parameter names, storage types and values: GetInformations rebuilds the list
        /// and reads the values from the line elements, and Create writes them onto each new
        /// closer.
        /// </summary>
        private List<ParameterStructure> controlledParameters = new List<ParameterStructure>();
        private int PartNumberCount = 1;
        private int ReferenceNumberCount = 1;

        /// <summary>
        /// Used when only a starting element is known; LineElements stays empty, so
        /// ControlLineElements later collects the line from StarterElement.
        /// </summary>
        public EndCloserManager(Document document, UIDocument uIDocument, Element element)
        {
            doc = document;
            uidoc = uIDocument;
            StarterElement = element;
        }

        /// <summary>
        /// Used when the line elements are already known; a non-empty list is taken as is and
        /// StarterElement is not read.
        /// </summary>
        public EndCloserManager(Document document, UIDocument uIDocument, List<Element> lineElements)
        {
            doc = document;
            uidoc = uIDocument;
            LineElements = lineElements;
        }

        private void ControlLineElements()
        {
            // Fills the line only when it is empty, so an explicitly given list is never replaced.
            if (LineElements.Count() == 0) LineElements = LineProps.GetAllConnectedElements(StarterElement);
        }

        /// <summary>
        /// Maps a Revit storage type to the CLR type that GetInformations uses to pick the generic
        /// GetParmeterValue call; StorageType.None or any other value throws ArgumentException.
        /// </summary>
        private System.Type GetTypeByStorageType(StorageType storageType)
        {
            if (storageType == StorageType.Double)
            {
                return typeof(double);
            }
            else if (storageType == StorageType.Integer)
            {
                return typeof(int);
            }
            else if (storageType == StorageType.String)
            {
                return typeof(string);
            }
            else if (storageType == StorageType.ElementId)
            {
                return typeof(Autodesk.Revit.DB.ElementId);
            }
            else
            {
                throw new System.ArgumentException("Unsupported StorageType.");
            }
        }

        /// <summary>
        /// Gives non-family elements a product group: for a Duct it returns the name of its type
        /// element, and a fixed fallback text when the element is not a Duct or its type element
        /// cannot be found.
        /// </summary>
        public string GetDuctTypeName(BusbarDirectionInfoBag element)
        {
            if (element.Element is Duct duct)
            {
                ElementId typeId = duct.GetTypeId();

                Element typeElement = doc.GetElement(typeId);

                if (typeElement != null)
                    return typeElement.Name;
            }

            return "Duct Tipi Bulunamadı";
        }

        /// <summary>
        /// Family instances get symbol name, product group, Ref, G_Mark, neutral direction,
        /// connector counts and per-connector direction data; other elements only get their id and,
        /// as product group, the duct type name. The values of controlledParameters are filled
        /// along the way.
        /// </summary>
        private void GetInformations()
        {
            // The list is recreated on each call, so values from an earlier run are discarded and
            // read again below.
            controlledParameters = new List<ParameterStructure>()
            {
                new ParameterStructure(){Name="LineId", StorageType = StorageType.String},
                new ParameterStructure(){Name="EL_NominalCurrentCode", StorageType = StorageType.Integer},
                new ParameterStructure(){Name="EL_BusbarMaterial", StorageType = StorageType.Integer},
                new ParameterStructure(){Name="EL_IPRate", StorageType = StorageType.Integer},
                new ParameterStructure(){Name="EL_NominalCurrent", StorageType = StorageType.Double},
                new ParameterStructure(){Name="EL_BarCount", StorageType = StorageType.Double},
                new ParameterStructure(){Name="Line Name", StorageType = StorageType.String},
            };

            foreach (Element element in LineElements)
            {
                List<Connector> connectors = LineProps.ElementConnectors(element);
                BusbarDirectionInfoBag info = null;

                // Only family instances carry the symbol name that
                // IsBusbarConnectableWithEndCloser and Delete check; other elements leave
                // FamilySymbolName null and so never get a closer and are never deleted.
                if (element is FamilyInstance)
                {
                    #region Controlled Parameters
                    info = new BusbarDirectionInfoBag()
                    {
                        Element = element,
                        ElementId = element.Id,
                        FamilySymbolName = (element as FamilyInstance).Symbol.FamilyName,
                        Product_Group = LineProps.GetParmeterValue<string>(doc, element, "G_ProductGroup"),
                        Ref = LineProps.GetParmeterValue<string>(doc, element, "Ref"),
                        NoutralDirection = LineProps.NoutralDirection(element),
                        G_Mark = LineProps.GetParmeterValue<string>(doc, element, "G_Mark"),
                        ConnectorCount = LineProps.ElementConnectors(element).Count(),
                        EmptyConnectorCount = LineProps.ElementsEmptyConnectors(element).Count(),
                    };

                    foreach (Connector connector in connectors)
                    {
                        // Each direction is looked up twice, once as a direction vector and, with
                        // the trailing true, as the matching point; the points are what
                        // LogConnectorInformations draws.
                        XYZ electricalDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector);
                        XYZ electricalDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, true);

                        // The neutral lookup passes both the normal and the blend area names,
                        // while the electrical lookup passes null for the second area.
                        XYZ neutralDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector);
                        XYZ neutralDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, true);

                        #region Bütün Bağlantı Noktaları İçin Bilgi Toplar
                        BusbarConnectorInfo ConnectorInfo = new BusbarConnectorInfo()
                        {
                            Id = connector.Id,
                            ClosestElectricalDirection = electricalDirection,
                            ClosestElectricalDirectionPoint = electricalDirectionPoint,
                            ClosestNeutralDirection = neutralDirection,
                            ClosestNeutralDirectionPoint = neutralDirectionPoint,
                            Connector = connector,
                        };
                        info.BusbarConnectorInfos.Add(ConnectorInfo);
                        #endregion
                    }

                    // A parameter keeps the first non-null value read from the line's family
                    // instances. A double or int result is boxed and never null, so the first
                    // family instance fixes it; if a string read returns null, a later element can
                    // still supply it.
                    foreach (ParameterStructure controlledParameter in controlledParameters)
                    {
                        if (controlledParameter.Value == null)
                        {
                            var type = GetTypeByStorageType(controlledParameter.StorageType);

                            if (type == typeof(double))
                            {
                                controlledParameter.Value = LineProps.GetParmeterValue<double>(doc, element, controlledParameter.Name);
                            }
                            else if (type == typeof(int))
                            {
                                controlledParameter.Value = LineProps.GetParmeterValue<int>(doc, element, controlledParameter.Name);
                            }
                            else if (type == typeof(string))
                            {
                                controlledParameter.Value = LineProps.GetParmeterValue<string>(doc, element, controlledParameter.Name);
                            }
                            else
                            {
                                // Reached only for ElementId storage, which none of the listed
                                // parameters uses.
                                MessageBox.Show("Unsupported type.");
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    info = new BusbarDirectionInfoBag()
                    {
                        Element = element,
                        ElementId = element.Id,
                    };
                    info.Product_Group = GetDuctTypeName(info);
                }
                // Every element, family instance or not, adds exactly one bag, so the bags follow
                // the order of LineElements.
                LineElementInformations.Add(info);
            }
        }

        /// <summary>
        /// True when LineProps reports at least one empty connector; Create uses it as an
        /// element-level gate before checking each connector's IsConnected.
        /// </summary>
        private bool HasBusbarEmptyLeg(Element element)
        {
            return LineProps.ElementsEmptyConnectors(element).ToList().Count() > 0;
        }

        /// <summary>
        /// Rejects elements with no family symbol name and families whose name contains any listed
        /// substring. The match is case-sensitive: "Straight B10" is rejected, "b10 straight" is
        /// not.
        /// </summary>
        private bool IsBusbarConnectableWithEndCloser(BusbarDirectionInfoBag element)
        {
            string[] notAllowedElementNameContains = { "End", "Closer", "B10", "B11", "Transformer", "Panel" };
            return element.FamilySymbolName != null && !notAllowedElementNameContains.Any(element.FamilySymbolName.Contains);
        }

        /// <summary>
        /// Resolves the closer product in two lookups over ImportantJsons: the element's
        /// Product_Group is matched to a group id, then a product of that group whose name contains
        /// "End" or "Closer" is taken. An empty string comes back when no group or product matches.
        /// </summary>
        private string GetEndCloserName(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {
            #region Local Functions
            string GetProductGroupId(BusbarDirectionInfoBag info)
            {
                string ProductGroupId = string.Empty;
                foreach (JToken busbarProductGroup in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                {
                    if (busbarProductGroup["product_group_name"].ToString() == info.Product_Group)
                    {
                        ProductGroupId = busbarProductGroup["id"].ToString();
                        break;
                    }
                }

                return ProductGroupId;
            }

            string GetNewProductName(string GroupId)
            {
                string productName = string.Empty;
                foreach (JToken busbarProduct in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
                {
                    // The loop stops at the first matching product; if its status is not "1" the
                    // result stays empty, even when a later product of the group would also match.
                    if (busbarProduct["products_group_id"].ToString() == GroupId && (busbarProduct["product_name"].ToString().Contains("End") || busbarProduct["product_name"].ToString().Contains("Closer")))
                    {
                        if (busbarProduct["status"].ToString() == "1")
                        {
                            productName = busbarProduct["product_name"].ToString();
                        }
                        break;
                    }
                }

                return productName;
            }
            #endregion

            return GetNewProductName(GetProductGroupId(busbarDirectionInfoBag));
        }

        /// <summary>
        /// Chooses S10 when the connector's electrical direction, normalized, matches the
        /// connector's BasisZ within Revit's tolerance, S11 for any other direction and None for a
        /// null info. Example: direction (0,0,5) against BasisZ (0,0,1) gives S10; (0,0,-1) gives
        /// S11.
        /// </summary>
        private EndCloserType DefineEndCloserType(BusbarConnectorInfo connectorInfo)
        {
            EndCloserType type = EndCloserType.None;

            if (connectorInfo != null)
            {
                if (connectorInfo.ClosestElectricalDirection.Normalize().IsAlmostEqualTo(connectorInfo.Connector.CoordinateSystem.BasisZ)) type = EndCloserType.S10;
                else type = EndCloserType.S11;
            }

            return type;
        }

        /// <summary>
        /// Sets S to 0, and the electric current direction to 0 for S10 or 1 for S11; None leaves
        /// the direction as placed.
        /// </summary>
        private void EndCloserPreperationRegardingType(Element newEndCloser, EndCloserType endCloserType)
        {
            LineProps.SetParameterValue(newEndCloser, "S", 0);

            if (endCloserType == EndCloserType.S10)
            {
                LineProps.SetParameterValue(newEndCloser, "Electric current direction", 0);
            }
            else if (endCloserType == EndCloserType.S11)
            {
                LineProps.SetParameterValue(newEndCloser, "Electric current direction", 1);
            }

            // Regenerates so the connector positions and neutral direction read next by
            // EndCloserAligner reflect the new parameter values.
            doc.Regenerate();
        }

        /// <summary>
        /// Snaps the new closer onto the reference connector. It picks the closer's mating
        /// connector and moves that onto the reference origin. It then turns the closer until its
        /// neutral direction matches the reference's, and again until the mating connector faces
        /// the reference connector. A final move follows because the rotations shift the connector
        /// off the target point.
        /// </summary>
        private void EndCloserAligner(BusbarConnectorInfo refConnectorInfo, Connector refElmentConnector, FamilyInstance endCloser)
        {
            var vectorZ = refElmentConnector.CoordinateSystem.BasisZ;
            var point = refElmentConnector.CoordinateSystem.Origin;
            var endCloserN = refConnectorInfo.ClosestNeutralDirection;

            var endCloserconnectors = LineProps.ElementConnectors(endCloser);
            var endCloserOrigin = endCloser.GetTransform().Origin;

            var endCloserNV = LineProps.NoutralDirection(endCloser);

            // Starting below any real distance lets the first connector be taken even when it sits
            // on the origin; the strict comparison keeps the earlier connector on ties.
            double maxDistance = -1;
            Connector endCloserNewConnector = null;

            // For CCR product groups the mating connector is the one farthest from the last
            // neutral point LineProps reports for the closer; for other groups it is the connector
            // farthest from the closer's insertion origin.
            if (LineProps.GetParmeterValue<string>(doc, refConnectorInfo.Connector.Owner, "G_ProductGroup").Contains("CCR"))
            {
                var endCloserConnectors = LineProps.ElementConnectors(endCloser);

                //
                // CCR family'de yanlış formülasyon endCloserNewConnector'un hangisi olacağını bulamıyoruz. Bundan dolayı şimdilik son elemanı alıyoruz.
                //
                var neutralDiirectionOrigin = LineProps.NoutralDirections_And_Points(endCloser).Last();

                Connector closestToReference = endCloserConnectors.OrderByDescending(c => c.Origin.DistanceTo(neutralDiirectionOrigin)).FirstOrDefault();

                if (closestToReference != null)
                {
                    endCloserNewConnector = closestToReference;
                }
            }
            else
            {
                foreach (Connector con in endCloserconnectors)
                {
                    double distance = endCloserOrigin.DistanceTo(con.Origin);

                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                        endCloserNewConnector = con;
                    }
                }
            }

            // Move to end closer to the desired connector
            var endCloserNewOrigin = endCloserNewConnector.Origin;
            // Translation that puts the mating connector on the reference point. Example:
            // reference at (10,0,0) and connector at (9,0,0) gives a move of (1,0,0).
            var ductNewOrigin = point - endCloserNewOrigin;

            ElementTransformUtils.MoveElement(doc, endCloser.Id, ductNewOrigin);
            doc.Regenerate();

            // Neutral alignment comes first, then the connector alignment turns the closer about
            // the mating connector's own axes.
            NeutralRotateManager(endCloserN, endCloser);

            ConnectorRotateManager(vectorZ, endCloserNewConnector, endCloser);

            // The connector origin is read again after regeneration, since rotating about the
            // closer's origin moved it away from the reference point.
            endCloserNewOrigin = endCloserNewConnector.Origin;
            ductNewOrigin = point - endCloserNewOrigin;

            ElementTransformUtils.MoveElement(doc, endCloser.Id, ductNewOrigin);
            doc.Regenerate();

            refElementConnector = refConnectorInfo.Connector;
            refEndCloserConnector = endCloserNewConnector;
        }

        /// <summary>
        /// Turns the instance in one-degree steps about the connector's BasisX, then BasisY, then
        /// BasisZ, up to 360 steps per axis. It returns once the connector's BasisZ points opposite
        /// the reference direction (dot product within 0.0001 of -1), the way mating connectors
        /// face each other. If no axis gets there, three full turns bring it back near its start.
        /// </summary>
        private void ConnectorRotateManager(XYZ refConnectorDirection, Connector endCloserConnector, FamilyInstance familyInstance)
        {
            XYZ reference = refConnectorDirection;

            double rotationAngle = Math.PI / 180;

            string[] vectorsName = { "BasisX", "BasisY", "BasisZ" };

            for (int basis = 0; basis < 3; basis++)
            {
                for (int currentRotation = 1; currentRotation <= 360; currentRotation++)
                {
                    // Checked before each step, so a connector that already faces the reference
                    // causes no rotation.
                    if (Math.Abs(endCloserConnector.CoordinateSystem.BasisZ.Normalize().DotProduct(reference) - (-1.0)) < 0.0001)
                    {
                        return;
                    }

                    XYZ point = endCloserConnector.Origin;
                    XYZ vector = null;

                    // The axis is read from the current coordinate system on each step; turning
                    // about a connector's own axis through its origin leaves both that axis and
                    // the connector position unchanged.
                    if (basis == 0) vector = endCloserConnector.CoordinateSystem.BasisX;
                    else if (basis == 1) vector = endCloserConnector.CoordinateSystem.BasisY;
                    else if (basis == 2) vector = endCloserConnector.CoordinateSystem.BasisZ;

                    Line rotationAxis = Line.CreateBound(point, point + vector);
                    ElementTransformUtils.RotateElement(doc, familyInstance.Id, rotationAxis, rotationAngle);
                    doc.Regenerate();
                }
            }
        }

        /// <summary>
        /// Aligns the instance's neutral direction with the reference one by one-degree steps about
        /// its X, Y and Z axes in turn, up to 360 per axis. It stops once the two normalized
        /// directions point the same way (dot product within 0.0001 of 1).
        /// </summary>
        private void NeutralRotateManager(XYZ refNeutralDirection, FamilyInstance element)
        {
            refNeutralDirection = refNeutralDirection.Normalize();
            double rotationAngle = Math.PI / 180;

            Transform transform = element.GetTransform();

            // The axes are captured once from the starting transform and not updated as the
            // instance turns, while the axis line is placed through the current instance origin on
            // each step.
            XYZ[] vectors = { transform.BasisX, transform.BasisY, transform.BasisZ };

            string[] vectorsName = { "BasisX", "BasisY", "BasisZ" };

            for (int basis = 0; basis < 3; basis++)
            {
                XYZ vector = vectors[basis];
                string varName = vectorsName[basis];

                for (int currentRotation = 1; currentRotation <= 360; currentRotation++)
                {
                    if (Math.Abs(LineProps.NoutralDirection(element).Normalize().DotProduct(refNeutralDirection) - 1.0) < 0.0001)
                    {
                        return;
                    }

                    XYZ point = element.GetTransform().Origin;
                    Line rotationAxis = Line.CreateBound(point, point + vector);
                    ElementTransformUtils.RotateElement(doc, element.Id, rotationAxis, rotationAngle);
                    doc.Regenerate();
                }
            }
        }

        /// <summary>
        /// Runs the whole placement in one transaction. An element is handled only if it has an
        /// empty connector and passes the name filter, and an element with several open connectors
        /// gets one closer for each.
        /// </summary>
        public void Create()
        {
            Transaction tx = new Transaction(doc);

            tx.Start("Creation End Closer");
            doc.Regenerate();
            uidoc.UpdateAllOpenViews();

            // The line and its info bags are gathered inside the open transaction, after the
            // regeneration, so they are read from an up-to-date model.
            ControlLineElements();
            GetInformations();

            foreach (BusbarDirectionInfoBag infoElement in LineElementInformations)
            {
                if (HasBusbarEmptyLeg(infoElement.Element) && IsBusbarConnectableWithEndCloser(infoElement))
                {
                    // For each electrical connector of the selected element that is not connected
                    foreach (BusbarConnectorInfo connectorInfo in infoElement.BusbarConnectorInfos)
                    {
                        if (!connectorInfo.Connector.IsConnected)
                        {
                            #region Control
                            string endCloserName = GetEndCloserName(infoElement);
                            EndCloserType type = DefineEndCloserType(connectorInfo);
                            #endregion
                            // When Helper.InsertElement returns no symbol, for instance for an
                            // empty product name, the connector is skipped without placing
                            // anything.
                            endClserSymbol = Helper.InsertElement(doc, endCloserName, "Standard");
                            if (endClserSymbol == null) continue;
                            // Revit requires a family symbol to be active before an instance of it
                            // is placed; the regeneration applies the activation.
                            endClserSymbol.Activate();
                            doc.Regenerate();
                            // Create a new component on the end of the open connector
                            newEndCloser = doc.Create.NewFamilyInstance(connectorInfo.Connector.Origin, endClserSymbol, doc.GetElement(infoElement.Element.LevelId), StructuralType.NonStructural);
                            // The closer was placed at the open connector's origin on the host
                            // element's level; regeneration gives it connectors before its
                            // parameters are set and it is aligned.
                            doc.Regenerate();
                            #region Code Statement
                            EndCloserPreperationRegardingType(newEndCloser, type);
                            EndCloserAligner(connectorInfo, connectorInfo.Connector, newEndCloser);
                            #endregion

                            #region temp

                            // Copies each line-wide value onto the new closer, converting through
                            // its text form for int and double. Any failure is swallowed, such as
                            // a missing parameter on the closer, a null value or text that does
                            // not parse. That parameter then keeps its placed value.
                            Parameter parameter = null;
                            foreach (var busbarControlledParameter in controlledParameters)
                            {
                                var element = newEndCloser;
                                foreach (var controlledParameter in controlledParameters)
                                {
                                    parameter = element.LookupParameter(controlledParameter.Name);
                                    if (controlledParameter.StorageType == StorageType.String)
                                    {
                                        try
                                        {
                                            parameter.Set(controlledParameter.Value.ToString());
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    else if (controlledParameter.StorageType == StorageType.Integer)
                                    {
                                        try
                                        {
                                            // Example: an int value 630 becomes "630" and parses
                                            // back to 630, while a null value throws and is
                                            // skipped.
                                            parameter.Set(int.Parse(controlledParameter.Value.ToString()));
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    else if (controlledParameter.StorageType == StorageType.Double)
                                    {
                                        try
                                        {
                                            parameter.Set(double.Parse(controlledParameter.Value.ToString()));
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }
                                }
                            }
                            #endregion

                            doc.Regenerate();

                            try
                            {
                                // Joins the pair stored by EndCloserAligner for this connector; a
                                // failed connection is ignored and the placed closer is kept.
                                refElementConnector.ConnectTo(refEndCloserConnector);
                            }
                            catch
                            {
                            }
                        }
                    }

                }

            }
            tx.Commit();
        }

        /// <summary>
        /// Removes, in one transaction, each valid line element whose family symbol name contains
        /// "End"; non-family elements have no symbol name and are kept. Deletion errors are
        /// swallowed and the transaction is still committed.
        /// </summary>
        public void Delete()
        {
            Transaction tx = new Transaction(doc);
            tx.Start("Creation End Closer");

            ControlLineElements();
            GetInformations();

            // Hattaki, ailesinin adında "End" geçen tüm elemanları bulalım  
            List<ElementId> elementIds = LineElementInformations
                .Where(info => !string.IsNullOrEmpty(info.FamilySymbolName)
                            && info.FamilySymbolName.Contains("End")
                            && info.Element != null
                            && info.Element.IsValidObject)
                .Select(info => info.ElementId)
                .ToList();


            // Elemanları silelim  
            try
            {
                if (elementIds.Count > 0)
                {
                    doc.Delete(elementIds);
                }
            }
            catch
            {
            }

            doc.Regenerate();
            tx.Commit();
        }

        /// <summary>
        /// Debug aid: for each element it draws a temporary pipe from the model origin to the
        /// element's midpoint, holds it on screen with a message box, then deletes it, all inside
        /// its own transaction.
        /// </summary>
        private void Logger(List<Element> elements)
        {
            Transaction tx = new Transaction(doc);
            tx.Start("Log Test");
            foreach (var element in elements)
            {

                Pipe pipe = LineProps.CreatePipe(doc, new XYZ(), LineProps.MidPoint(element));
                doc.Regenerate();

                MessageBox.Show("Log...");
                doc.Delete(pipe.Id);
            }

            tx.Commit();
        }

        /// <summary>
        /// For each line element, shows every connector's electrical and neutral points in a
        /// message box while temporary pipes are drawn from the connector origin to those points,
        /// then deletes the pipes. Null points are reported and not drawn. Any exception is shown
        /// and the transaction is still committed with whatever was done before it.
        /// </summary>
        private void LogConnectorInformations()
        {
            string PointToString(XYZ point)
            {
                // Prints coordinates with two decimals, e.g. (1.234, 0, 5.6789) becomes (1.23,
                // 0.00, 5.68).
                if (point == null) return "null";
                return $"({point.X:F2}, {point.Y:F2}, {point.Z:F2})";
            }

            Transaction tx = new Transaction(doc);
            tx.Start("Log Detailed Connector Info");

            try
            {
                foreach (BusbarDirectionInfoBag infoElement in LineElementInformations)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine($"Element ID: {infoElement.ElementId}");
                    sb.AppendLine("--------------------------------------------------");

                    // Çizgileri silmek için ID'lerini toplayan liste
                    List<ElementId> tempLineIds = new List<ElementId>();

                    foreach (BusbarConnectorInfo conInfo in infoElement.BusbarConnectorInfos)
                    {
                        sb.AppendLine($"Connector ID: {conInfo.Id}");

                        XYZ startPoint = conInfo.Connector.Origin;

                        // Electrical yönü için çizgi çizelim
                        if (conInfo.ClosestElectricalDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Electrical Point]: {PointToString(conInfo.ClosestElectricalDirectionPoint)}");

                            Pipe lineE = LineProps.CreatePipe(doc, startPoint, conInfo.ClosestElectricalDirectionPoint);

                            if (lineE != null)
                            {
                                tempLineIds.Add(lineE.Id);
                            }
                        }
                        else
                        {
                            sb.AppendLine("  [Electrical Point]: NULL (Bulunamadı)");
                        }

                        // Neutral yönü için çizgi çizelim
                        if (conInfo.ClosestNeutralDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Neutral Point]   : {PointToString(conInfo.ClosestNeutralDirectionPoint)}");

                            Pipe lineN = LineProps.CreatePipe(doc, startPoint, conInfo.ClosestNeutralDirectionPoint);

                            if (lineN != null)
                            {
                                tempLineIds.Add(lineN.Id);
                            }
                        }
                        else
                        {
                            sb.AppendLine("  [Neutral Point]   : NULL (Bulunamadı)");
                        }

                        sb.AppendLine("-");
                    }

                    // Çizgilerin görünmesi için Regenerate gerekebilir
                    doc.Regenerate();
                    // Regeneration and view refresh come before the modal box so the temporary
                    // pipes are visible while it is open.
                    uidoc.RefreshActiveView();

                    MessageBox.Show(sb.ToString(), "Connector Info Details");

                    // Debug çizgilerini hemen sil
                    if (tempLineIds.Count > 0)
                    {
                        doc.Delete(tempLineIds);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Loglama sırasında hata: " + ex.Message);
            }

            tx.Commit();
        }

        /// <summary>
        /// Draws a temporary pipe from the model origin to the starter element's midpoint, shows a
        /// message box while it is visible, then deletes it within its own transaction.
        /// </summary>
        private void LogOfStarterElement()
        {
            Transaction tx2 = new Transaction(doc);
            tx2.Start("Log Of Starter Element");

            Pipe newDuctLine = LineProps.CreatePipe(doc, new XYZ(), LineProps.MidPoint(StarterElement));
            doc.Regenerate();

            MessageBox.Show("Starter Element", "Starter Info Details");

            doc.Delete(newDuctLine.Id);

            tx2.Commit();
        }
    }
    #endregion
}
