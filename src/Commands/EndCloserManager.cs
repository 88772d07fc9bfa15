/*
 * Places end closer families on the open ends of a busbar line in a Revit model and removes them
 * again. A manager is built either from a starting element, whose connected elements are then
 * collected, or from a ready list of line elements. Create and Delete each open their own
 * transaction, fill LineElements if it is empty, and gather per-element connector geometry and a
 * shared set of line parameters in GetInformations. For every unconnected connector of a suitable
 * busbar, Create loads the end closer type named by the product JSON tables, places it, sets its
 * type parameters, turns and moves it onto the connector, copies the line parameters and connects
 * the two connectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using Busbar_2019_2020_2021.Commands.Forms;
using Busbar_2019_2020_2021.DockablePanes.BasicMenu;
using Newtonsoft.Json.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Keeps per-run state in instance fields, so helpers such as EndCloserAligner hand their
    /// results back to Create through fields rather than return values.
    /// </summary>
    public class EndCloserManager
    {
        Document doc;
        UIDocument uidoc;
        /// <summary>
        /// Only used when LineElements is empty; ControlLineElements then collects the line from
        /// this element.
        /// </summary>
        Element StarterElement;
        List<Element> LineElements = new List<Element>();
        /// <summary>
        /// One info bag per line element, appended by GetInformations in LineElements order.
        /// </summary>
        List<BusbarDirectionInfoBag> LineElementInformations= new List<BusbarDirectionInfoBag>();
        /// <summary>
        /// Parameters read from the line and later written onto every new end closer;
        /// GetInformations replaces this list on each call.
        /// </summary>
        List<ParameterStructure> controlledParameters = new List<ParameterStructure>();

        int PartNumberCount= 1;
        int ReferenceNumberCount= 1;

        

        FamilySymbol endClserSymbol = null;
        

        /// <summary>
        /// Set in Create for the end closer handled in the current loop step and passed on to the
        /// preparation and alignment helpers.
        /// </summary>
        FamilyInstance newEndCloser = null;
        /// <summary>
        /// Written by EndCloserAligner together with the next field and read by Create right
        /// afterwards to join the busbar connector with the chosen end closer connector.
        /// </summary>
        Connector refElementConnector = null;
        Connector refEndCloserConnector = null;

        /// <summary>
        /// Leaves LineElements empty, so the line is collected from this element on the first
        /// Create or Delete.
        /// </summary>
        public EndCloserManager(Document document, UIDocument uIDocument, Element element)
        {
            this.doc = document;
            this.uidoc = uIDocument;
            this.StarterElement = element;          
        }

        /// <summary>
        /// A non-empty list given here is used as is, and no connected elements are collected.
        /// </summary>
        public EndCloserManager(Document document, UIDocument uIDocument, List<Element> lineElements)
        {
            this.doc = document;
            this.uidoc = uIDocument;
            this.LineElements = lineElements;
        }

        /// <summary>
        /// Fills LineElements from the starter element only when no elements are held yet, so a
        /// list passed to the constructor takes precedence.
        /// </summary>
        private void ControlLineElements()
        {
            if (this.LineElements.Count() == 0)
            {
                this.LineElements = LineProps.GetAllConnectedElements(this.StarterElement);
            }            
        }

        #region New GetInformations

        

        /// <summary>
        /// Maps a Revit storage type to the CLR type GetInformations reads with; StorageType.None
        /// and any other value throw ArgumentException.
        /// </summary>
        private Type GetTypeByStorageType(StorageType storageType)
        {
            if (storageType == StorageType.Double)
                return typeof(double);
            else if (storageType == StorageType.Integer)
                return typeof(int);
            else if (storageType == StorageType.String)
                return typeof(string);
            else if (storageType == StorageType.ElementId)
                return typeof(ElementId);
            else
                throw new ArgumentException("Unsupported StorageType.");
        }

        /// <summary>
        /// Gives the name of the element type for ducts, and a fixed fallback text when the element
        /// is not a Duct or its type element is not found; GetInformations stores the result as the
        /// product group of non-family elements.
        /// </summary>
        public string GetDuctTypeName(BusbarDirectionInfoBag element)
        {
            // Element'in bir Duct olup olmadığını kontrol et (Duct sınıfı genellikle Autodesk.Revit.DB.Mechanical'da bulunur)
            if (element.Element is Duct duct)
            {
                ElementId typeId = duct.GetTypeId();
                Element ductType = doc.GetElement(typeId);

                if (ductType != null)
                {
                    return ductType.Name;
                }
            }

            return "Duct Tipi Bulunamadı";
        }

        /// <summary>
        /// Builds LineElementInformations and the values of controlledParameters in one pass over
        /// LineElements. Family instances get their family name, product parameters, connector
        /// counts and, per connector, the nearest electrical and neutral directions and points;
        /// other elements only get a product group.
        /// </summary>
        private void GetInformations()
        {
            // Gerekli ortak parametreleri buraya ekliyoruz
            this.controlledParameters = new List<ParameterStructure>
            {
                new ParameterStructure { Name = "LineId", StorageType = StorageType.String },
                new ParameterStructure { Name = "EL_NominalCurrentCode", StorageType = StorageType.Integer },
                new ParameterStructure { Name = "EL_BusbarMaterial", StorageType = StorageType.Integer },
                new ParameterStructure { Name = "EL_IPRate", StorageType = StorageType.Integer },
                new ParameterStructure { Name = "EL_NominalCurrent", StorageType = StorageType.Double },
                new ParameterStructure { Name = "EL_BarCount", StorageType = StorageType.Double },
                new ParameterStructure { Name = "Line Name", StorageType = StorageType.String }
            };

            foreach (Element element in this.LineElements)
            {
                List<Connector> allConnectors = LineProps.ElementConnectors(element);
                BusbarDirectionInfoBag busbarDirectionInfoBag = null;

                // Only family instances get a FamilySymbolName and connector infos; the null name
                // of other elements later keeps them out of both Create and Delete.
                if (element is FamilyInstance)
                {
                    busbarDirectionInfoBag = new BusbarDirectionInfoBag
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

                    foreach (Connector connector in allConnectors)
                    {
                        // Each area is queried twice, with the last argument false and then true,
                        // and the two results are stored as the direction and as the point; the
                        // neutral queries pass both neutral area kinds.
                        XYZ closestElectricalDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, false);
                        XYZ closestElectricalDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, true);
                        XYZ closestNeutralDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, false);
                        XYZ closestNeutralDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, true);

                        var busbarConnectorInfo = new BusbarConnectorInfo
                        {
                            Id = connector.Id,
                            ClosestElectricalDirection = closestElectricalDirection,
                            ClosestElectricalDirectionPoint = closestElectricalDirectionPoint,
                            ClosestNeutralDirection = closestNeutralDirection,
                            ClosestNeutralDirectionPoint = closestNeutralDirectionPoint,
                            Connector = connector
                        };

                        busbarDirectionInfoBag.BusbarConnectorInfos.Add(busbarConnectorInfo);
                    }

                    // controlledParameters içindeki parametrelerin değerlerini alıyoruz
                    foreach (ParameterStructure ps in this.controlledParameters)
                    {
                        // A value is read only while it is still null, so each parameter keeps the
                        // first value it gets. Double and int results are boxed and never null,
                        // which fixes them at the first family instance, while a string can still
                        // be taken from a later element.
                        if (ps.Value == null)
                        {
                            Type type = GetTypeByStorageType(ps.StorageType);

                            if (type == typeof(double))
                            {
                                ps.Value = LineProps.GetParmeterValue<double>(doc, element, ps.Name);
                            }
                            else if (type == typeof(int))
                            {
                                ps.Value = LineProps.GetParmeterValue<int>(doc, element, ps.Name);
                            }
                            else if (type == typeof(string))
                            {
                                ps.Value = LineProps.GetParmeterValue<string>(doc, element, ps.Name);
                            }
                            else
                            {
                                // None of the listed parameters uses ElementId, so this branch is
                                // not reached with the list above.
                                MessageBox.Show("Unsupported type.");
                            }
                        }
                    }

                    
                }
                else
                {
                    // Elements that are not family instances, such as ducts, get no connector
                    // infos and so never produce an end closer.
                    busbarDirectionInfoBag = new BusbarDirectionInfoBag
                    {
                        Element = element,
                        ElementId = element.Id
                    };
                    busbarDirectionInfoBag.Product_Group = GetDuctTypeName(busbarDirectionInfoBag);

                }
                this.LineElementInformations.Add(busbarDirectionInfoBag);
            }
        }

        #endregion


        /// <summary>
        /// True when the element has at least one connector that LineProps reports as empty.
        /// </summary>
        private bool HasBusbarEmptyLeg(Element element)
        {
            int count = LineProps.ElementsEmptyConnectors(element).ToList().Count();
            return (count > 0) ? true : false;
        }

        /// <summary>
        /// Accepts a family instance unless its family name contains any of the listed words; the
        /// check is case-sensitive, and a null name, as on non-family elements, is rejected. For
        /// example, a family whose name contains B10 returns false.
        /// </summary>
        private bool IsBusbarConnectableWithEndCloser(BusbarDirectionInfoBag element)
        {
            string[] notSuitableTypes = { "End", "Closer", "B10", "B11", "Transformer", "Panel" };
            if ((string)element.FamilySymbolName != null && !notSuitableTypes.Any(element.FamilySymbolName.Contains))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chains the two JSON lookups, product group name to group id and then group id to end
        /// closer product name; either step yields an empty string when nothing matches.
        /// </summary>
        private string GetEndCloserName(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {
            string groupId = GetProductGroupId(busbarDirectionInfoBag);
            string endCloserName = GetEndCloserProductName(groupId);

            return endCloserName;
        }

        /// <summary>
        /// Chooses S10 when the nearest electrical direction, normalized, equals the connector's Z
        /// axis and S11 for any other direction; a null info gives None. For example, with a
        /// connector Z axis of (1,0,0), an electrical direction of (2,0,0) gives S10 and (-1,0,0)
        /// gives S11.
        /// </summary>
        private EndCloserType DefineEndCloserType(BusbarConnectorInfo connectorInfo)
        {
            EndCloserType endCloserType = EndCloserType.None;
            if (connectorInfo != null)
            {
                if (connectorInfo.ClosestElectricalDirection.Normalize().IsAlmostEqualTo(connectorInfo.Connector.CoordinateSystem.BasisZ))
                {
                    endCloserType = EndCloserType.S10;
                }
                else
                {
                    endCloserType = EndCloserType.S11;
                }
            }
            return endCloserType;
        }

        /// <summary>
        /// Sets parameter S to 0 and the current direction parameter to 0 for S10 or 1 for S11,
        /// leaving it unchanged for None; the regeneration applies the new values to the geometry
        /// before EndCloserAligner reads connectors and directions.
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
            doc.Regenerate();
        }

        /// <summary>
        /// Moves and turns the new end closer so its chosen connector sits on the busbar connector,
        /// facing it, with a matching neutral direction, and then stores both connectors for
        /// Create.
        /// </summary>
        private void EndCloserAligner(BusbarConnectorInfo refConnectorInfo, Connector refElmentConnector, FamilyInstance endCloser)
        {
            //Busbar'ın Elektrik yönü
            XYZ refConnectorDirection = refElmentConnector.CoordinateSystem.BasisZ;

            //Busbar'ın bağlantı noktasının 3 boyutlu uzaklığı
            XYZ refConnectorWorldPoint = refElmentConnector.CoordinateSystem.Origin;

            //Busbar'ın nötr yönü
            XYZ refNeutralDirection = refConnectorInfo.ClosestNeutralDirection;

            //EndClosur'un bağlantı noktaları
            List<Connector> alllEndCloserConnectors = LineProps.ElementConnectors(endCloser);

            //EndClosur'un 3 boyutlu son noktası
            XYZ endClosurWorldPoint = endCloser.GetTransform().Origin;

            //EndClosur'un nötr yönü
            XYZ endCloserNeutralDirection = LineProps.NoutralDirection(endCloser);

            //Busbar ve EndClosur'un en uzak noktasını ölçmek için temel değer
            double maxDistance = -1;

            //EndClosur'un bağlantı noktası
            Connector endCloserConnector = null;

            //Örnek kod kısmı
            string refElementProductGroupName = LineProps.GetParmeterValue<string>(doc, refConnectorInfo.Connector.Owner, "G_ProductGroup");
            // For product groups containing CCR the end closer connector is the one farthest from
            // the last neutral point of the end closer; for all other groups it is the connector
            // farthest from the instance origin.
            if (refElementProductGroupName.Contains("CCR"))
            {
                List<Connector> alllElementConnectors = LineProps.ElementConnectors(endCloser);
                XYZ neutralDiirectionOrigin = LineProps.NoutralDirections_And_Points(endCloser).Last();
                // OrderByDescending puts the largest distance first, so this picks the farthest
                // connector.
                Connector endCloserClosest = alllElementConnectors.OrderByDescending(c => c.Origin.DistanceTo(neutralDiirectionOrigin)).FirstOrDefault();

                if (endCloserClosest != null)
                {
                    endCloserConnector = endCloserClosest;
                }
            }
            else
            {
                foreach (Connector connector in alllEndCloserConnectors)
                {
                    double distance = endClosurWorldPoint.DistanceTo(connector.Origin);

                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                        endCloserConnector = connector;
                    }
                }
            }
            //Örnek kod kısmı

            XYZ endCloserWorldPoint = endCloserConnector.Origin;
            
            //Busar ve EndClosur'un en uzak noktaları arasındaki vektör
            XYZ vector = refConnectorWorldPoint - endCloserWorldPoint;

            //Busbar ve EndClosur en uzak noktaları öteleniyor
            ElementTransformUtils.MoveElement(doc, endCloser.Id, vector);
            // Regenerates so the move is applied before the rotation helpers read the transform
            // and connector geometry.
            doc.Regenerate();

            //EndClosur'un nötr yönü Busbar'ın nötr yönü ile birleştiriliyor
            NeutralRotateManager(refNeutralDirection, endCloser);

            //EndClosur'un elektrik yönü Busbar'ın elektrik yönü ile birleştiriliyor
            ConnectorRotateManager(refConnectorDirection, endCloserConnector, endCloser);

            //Busbar ve EndClosur tekrar konumlandırılıyor
            endCloserWorldPoint = endCloserConnector.Origin;
            // The rotations turn the family about axes through its origin or the connector, so the
            // connector has drifted from the target point; this second move puts it back onto the
            // busbar connector.
            vector = refConnectorWorldPoint - endCloserWorldPoint;
            ElementTransformUtils.MoveElement(doc, endCloser.Id, vector);
            doc.Regenerate();

            // Create joins these two connectors after copying the parameters.
            this.refElementConnector = refConnectorInfo.Connector;
            this.refEndCloserConnector = endCloserConnector;
        }

        /// <summary>
        /// Turns the end closer in one-degree steps, up to 360 about the connector's X axis, then
        /// its Y axis, then its Z axis, until the connector's Z axis points opposite the busbar
        /// connector direction (dot product within 0.0001 of -1), so the two connectors face each
        /// other. The axis is read again from the connector at every step and each step
        /// regenerates, so a full search runs up to 1080 rotations.
        /// </summary>
        private void ConnectorRotateManager(XYZ refConnectorDirection, Connector endCloserConnector, FamilyInstance familyInstance)
        {
            XYZ norm = refConnectorDirection;
            double angle = Math.PI / 180;
            var Xvectors = new string[] { "BasisX", "BasisY", "BasisZ" };

            for (int j = 0; j < 3; j++)
            {
                for (int i = 1; i <= 360; i++)
                {
                    XYZ ConnectorDirection = endCloserConnector.CoordinateSystem.BasisZ.Normalize();
                    double dotProduct = ConnectorDirection.DotProduct(norm);
                    if (Math.Abs(dotProduct - (-1)) < 0.0001)
                    {
                        return;
                    }

                    XYZ origin = endCloserConnector.Origin;
                    XYZ newVector = null;
                    if (j == 0)
                        newVector = endCloserConnector.CoordinateSystem.BasisX;
                    else if (j == 1)
                        newVector = endCloserConnector.CoordinateSystem.BasisY;
                    else if (j == 2)
                        newVector = endCloserConnector.CoordinateSystem.BasisZ;

                    Line rotateAxis = Line.CreateBound(origin, origin + newVector);

                    ElementTransformUtils.RotateElement(doc, familyInstance.Id, rotateAxis, angle);
                    doc.Regenerate();
                }
            }
        }

        /// <summary>
        /// Turns the element in one-degree steps about its X, then Y, then Z axis, up to 360 steps
        /// each, until its neutral direction matches the reference (dot product within 0.0001 of
        /// 1). Unlike ConnectorRotateManager, the three axes are taken once from the starting
        /// transform, while the rotation point is the current origin at each step. The dot test
        /// needs unit vectors, so both directions are normalized.
        /// </summary>
        private void NeutralRotateManager(XYZ refNeutralDirection, FamilyInstance element)
        {
            refNeutralDirection = refNeutralDirection.Normalize();
            double angle = Math.PI / 180;
            

            Transform transform = element.GetTransform();
            XYZ[] axises = { transform.BasisX, transform.BasisY, transform.BasisZ };

            var Xvectors = new string[] { "BasisX", "BasisY", "BasisZ" };

            for (int j = 0; j < 3; j++)
            {
                XYZ XvectorDirection = axises[j];
                string XvectorName = Xvectors[j];

                for (int i = 1; i <= 360; i++)
                {
                    XYZ NoutralDirection = LineProps.NoutralDirection(element).Normalize();
                    double dotProduct = NoutralDirection.DotProduct(refNeutralDirection);

                    if (Math.Abs(dotProduct - 1) < 0.0001)
                    {
                        return;
                    }

                    XYZ origin = element.GetTransform().Origin;
                    Line rotateAxis = Line.CreateBound(origin, origin + XvectorDirection);

                    ElementTransformUtils.RotateElement(doc, element.Id, rotateAxis, angle);
                    doc.Regenerate();
                }
            }
        }

        /// <summary>
        /// Runs the whole creation inside one transaction, so all end closers of the line are
        /// committed together.
        /// </summary>
        public void Create()
        {
            Transaction tr = new Transaction(doc, "Creation End Closer");
            tr.Start();
            doc.Regenerate();
            uidoc.UpdateAllOpenViews();

            // Order matters: the line must be collected before GetInformations reads it, and
            // GetInformations must run before the loop, which uses its bags and the controlled
            // parameter values.
            ControlLineElements();

            GetInformations();

            foreach (BusbarDirectionInfoBag busbarDirectionInfoBag in LineElementInformations)
            {
                // Only busbars with a free connector and a suitable family get end closers, one
                // for each of their unconnected connectors.
                if (HasBusbarEmptyLeg(busbarDirectionInfoBag.Element) && IsBusbarConnectableWithEndCloser(busbarDirectionInfoBag)) 
                {
                    List<BusbarConnectorInfo> infos = busbarDirectionInfoBag.BusbarConnectorInfos;
                    foreach (BusbarConnectorInfo connectorInfo in infos) 
                    {
                        if (!connectorInfo.Connector.IsConnected)
                        {
                            string endCloserName = GetEndCloserName(busbarDirectionInfoBag);
                            EndCloserType endCloserType = DefineEndCloserType(connectorInfo);

                            // Gets the end closer type by product name with the Standard type;
                            // when none is returned this connector is skipped. A type must be
                            // activated before it can be placed.
                            this.endClserSymbol = Helper.InsertElement(doc, endCloserName, "Standard");

                            if (endClserSymbol != null)
                            {
                                endClserSymbol.Activate();
                            }
                            else
                            {
                                continue;
                            }
                            doc.Regenerate();
                            // Placed at the free connector's origin on the busbar's level; its
                            // orientation is set afterwards by EndCloserAligner.
                            this.newEndCloser = doc.Create.NewFamilyInstance(connectorInfo.Connector.Origin, endClserSymbol, doc.GetElement(busbarDirectionInfoBag.Element.LevelId), StructuralType.NonStructural);


                            doc.Regenerate();

                            // Type parameters are set before aligning, since they change the
                            // geometry the aligner measures.
                            EndCloserPreperationRegardingType(newEndCloser, endCloserType);

                            EndCloserAligner(connectorInfo, connectorInfo.Connector, newEndCloser);

                            Parameter parameter = null;
                            // Copies each controlled line parameter onto the new end closer by
                            // storage type: strings as text, integers and doubles parsed from the
                            // stored value's text. A missing parameter, a null value or a failed
                            // parse throws and is ignored by the empty catch, leaving that
                            // parameter unchanged.
                            foreach (ParameterStructure item in controlledParameters)
                            {
                                var ele = newEndCloser;
                                foreach (ParameterStructure ps in controlledParameters)
                                {
                                    parameter = ele.LookupParameter(ps.Name);
                                    if (ps.StorageType == StorageType.String)
                                    {
                                        try
                                        {
                                            parameter.Set(ps.Value.ToString());
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                    else if (ps.StorageType == StorageType.Integer)
                                    {
                                        try
                                        {
                                            parameter.Set(int.Parse(ps.Value.ToString()));
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                    else if (ps.StorageType == StorageType.Double)
                                    {
                                        try
                                        {
                                            parameter.Set(double.Parse(ps.Value.ToString()));
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                }
                            }

                            // Regenerates so the new parameters and position apply before the
                            // connectors are joined; a failing ConnectTo is ignored and the end
                            // closer stays placed but unconnected.
                            doc.Regenerate();
                            try
                            {
                                this.refElementConnector.ConnectTo(this.refEndCloserConnector);
                            }
                            catch
                            {
                            }

                            
                        }
                    }                              
                }
            }

            tr.Commit();
        }

        /// <summary>
        /// Removes every element of the line whose family name contains End, case-sensitive, in one
        /// transaction; a failure in doc.Delete is ignored and the transaction is still committed.
        /// </summary>
        public void Delete()
        {
            Transaction tr = new Transaction(doc, "Creation End Closer");
            tr.Start();

            ControlLineElements();

            GetInformations();

            // Elements without a family name are never selected, and the IsValidObject check
            // leaves out elements already gone from the document.
            List<ElementId> to_delete = this.LineElementInformations
                .Where(info => !string.IsNullOrEmpty(info.FamilySymbolName) &&
                               info.FamilySymbolName.Contains("End") &&
                               info.Element != null &&
                               info.Element.IsValidObject)
                .Select(info => info.ElementId)
                .ToList();

            try
            {
                if (to_delete.Count > 0)
                {
                    doc.Delete(to_delete);
                }
            }
            catch
            {

            }
            

            doc.Regenerate();
            tr.Commit();
        }

        #region Test Region

        /// <summary>
        /// Draws a temporary pipe from the model origin to the midpoint of each element, shows a
        /// message while it is visible, then deletes it, all within one transaction.
        /// </summary>
        private void Logger(List<Element> elements)
        {
            Transaction tr = new Transaction(doc, "Log Test");
            tr.Start();

            foreach (Element el in elements)
            {
                Pipe pipe = LineProps.CreatePipe(doc, new XYZ(), LineProps.MidPoint(el));
                doc.Regenerate();
                MessageBox.Show($"Log...");
                doc.Delete(pipe.Id);
            }

            tr.Commit();
        }

        /// <summary>
        /// For each gathered element, lists its connector ids with the electrical and neutral
        /// points and draws temporary pipes from each connector to those points. The view is
        /// regenerated and refreshed before the modal message so the pipes can be seen, and they
        /// are deleted afterwards; any exception is shown as a message and the transaction is still
        /// committed.
        /// </summary>
        private void LogConnectorInformations()
        {
            Transaction tr = new Transaction(doc, "Log Detailed Connector Info");
            tr.Start();

            try
            {
                foreach (BusbarDirectionInfoBag info in LineElementInformations)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine($"Element ID: {info.ElementId}");
                    sb.AppendLine($"--------------------------------------------------");

                    // Bu doğrudan bu elementin conenctors ları içiin
                    List<ElementId> tempLogIds = new List<ElementId>();

                    foreach (BusbarConnectorInfo conInfo in info.BusbarConnectorInfos)
                    {
                        // 1. Elektrik Yönü ve Noktası
                        sb.AppendLine($"Connector ID: {conInfo.Id}");
                        XYZ conPoint = conInfo.Connector.Origin;
                        if (conInfo.ClosestElectricalDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Electrical Point]: {PointToString(conInfo.ClosestElectricalDirectionPoint)}");

                            Pipe p1 = LineProps.CreatePipe(doc, conPoint, conInfo.ClosestElectricalDirectionPoint);
                            if (p1 != null) tempLogIds.Add(p1.Id);
                        }
                        else
                        {
                            sb.AppendLine($"  [Electrical Point]: NULL (Bulunamadı)");
                        }

                        // 2. Nötr Yönü ve Noktası
                        if (conInfo.ClosestNeutralDirectionPoint != null)
                        {
                            sb.AppendLine($"  [Neutral Point]   : {PointToString(conInfo.ClosestNeutralDirectionPoint)}");

                            Pipe p2 = LineProps.CreatePipe(doc, conPoint, conInfo.ClosestNeutralDirectionPoint);
                            if (p2 != null) tempLogIds.Add(p2.Id);
                        }
                        else
                        {
                            sb.AppendLine($"  [Neutral Point]   : NULL (Bulunamadı)");
                        }
                        sb.AppendLine($"-");
                    }

                    doc.Regenerate();
                    uidoc.RefreshActiveView(); // Viewı yenile
                    MessageBox.Show(sb.ToString(), "Connector Info Details");

                    // İşlem sonunda logları sil (Gerçek hayatta bunu yapmazdık, ama logluyorsak temizlemeliyiz)
                    if (tempLogIds.Count > 0)
                    {
                        doc.Delete(tempLogIds);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Loglama sırasında hata: " + ex.Message);
            }

            tr.Commit();
        }

        /// <summary>
        /// Marks the starter element with a temporary pipe from the model origin to its midpoint
        /// until the message is closed.
        /// </summary>
        private void LogOfStarterElement()
        {
            Transaction tr = new Transaction(doc, "Log Of Starter Element");
            tr.Start();
            Pipe pipe = LineProps.CreatePipe(doc, new XYZ(), LineProps.MidPoint(StarterElement));
            doc.Regenerate();
            MessageBox.Show("Starter Element", "Starter Info Details");
            doc.Delete(pipe.Id);
            tr.Commit();
        }
        #endregion

        #region Comomon Methodes

        /// <summary>
        /// Scans the product group table for the first entry whose name equals the bag's product
        /// group exactly and returns its id, or an empty string when none matches.
        /// </summary>
        internal static string GetProductGroupId(BusbarDirectionInfoBag info)
        {
            string group_id = string.Empty;
            // Extract the specific element with the given id
            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString() == info.Product_Group)
                {
                    // Add the found element to the result list
                    group_id = item["id"].ToString();
                    break;
                }
            }
            return group_id;
        }

        /// <summary>
        /// Returns the first product of the group whose name contains End or Closer, but only if
        /// its status is 1; the loop stops at that first match either way, so an inactive first
        /// match gives an empty string even when a later active one exists.
        /// </summary>
        internal static string GetEndCloserProductName(string GroupId)
        {
            string product_name = string.Empty;
            // Extract the specific element with the given id
            foreach (var item in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                if (item["products_group_id"].ToString() == GroupId)
                {
                    if (item["product_name"].ToString().Contains("End") || item["product_name"].ToString().Contains("Closer"))
                    {
                        // Active mi bak
                        if (item["status"].ToString() == "1")
                        {
                            product_name = item["product_name"].ToString();
                        }

                        break;
                    }
                }
            }
            return product_name;
        }

        /// <summary>
        /// Formats with two decimals in the current culture, e.g. (1.234, 5, -0.5) gives (1.23,
        /// 5.00, -0.50); null gives the text null.
        /// </summary>
        internal static string PointToString(XYZ point)
        {
            if (point == null) return "null";
            return $"({point.X:F2}, {point.Y:F2}, {point.Z:F2})";
        }

        #endregion
    }
}
