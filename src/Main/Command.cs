using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = Autodesk.Revit.DB.Color;

namespace Busbar_2025.Commands
{
    public class BusbarSwitchManager
    {
        private Document doc;
        private UIDocument uidoc;
        public RefElementInformations refElementForPosition = new RefElementInformations();
        private bool stopProcess = false;
        private List<Element> AllElements = new List<Element>();
        private List<BusbarDirectionInfoBag> switchElements = new List<BusbarDirectionInfoBag>();
        public BusbarSwitchManager(Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;
        }
        private void BusbarModuleSelection()
        {
            LineProps.TaskDialog(
                  TaskDialogIcon.TaskDialogIconInformation,
                  Language.Query("Information"),
                  Language.Query("Select First Element!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
            Reference refer = null;
            try
            {
                refer = uidoc.Selection.PickObject(ObjectType.Element, "Please Select the First Element for Join Method");
            }
            catch
            {
                stopProcess = true;
                return;
            }
            if (refer == null) { stopProcess = true; return; }
            var firstSelection = new BusbarDirectionInfoBag();
            try
            {
                firstSelection.Element = doc.GetElement(refer);
            }
            catch
            {
                stopProcess = true;
                return;
            }
            try
            {
                if (firstSelection.Element == null) { stopProcess = true; return; }
            }
            catch { stopProcess = true; return; }

            switchElements.Add(firstSelection);

            LineProps.TaskDialog(  TaskDialogIcon.TaskDialogIconInformation,  Language.Query("Information"),  Language.Query("Select Second Element!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
            Reference refer2 = null;
            try
            {
                refer2 = uidoc.Selection.PickObject(ObjectType.Element, "Please Select the Second Element for Join Method");
            }
            catch
            {
                stopProcess = true;
                return;
            }
            if (refer2 == null) { stopProcess = true; return; }
            var secondSelection = new BusbarDirectionInfoBag();
            try
            {
                secondSelection.Element = doc.GetElement(refer2);
            }
            catch
            {
                stopProcess = true;
                return;
            }
            try
            {
                if (secondSelection.Element == null) { stopProcess = true; return; }
            }
            catch { stopProcess = true; return; }

            switchElements.Add(secondSelection);
        }
        private void ProcessChecker(Transaction transaction, Boolean endOfProcess)
        {
            if (stopProcess)
                transaction.Commit();
            if (endOfProcess)
            {
                if (stopProcess == false)
                    transaction.Commit();
            }
        }
        private void ElementTypeControl()
        {
            if (Helper.ElementControl(switchElements[0].Element))
            {
                bool isFamilyInstance = LineProps.ElementIsFamilyInstance(switchElements[0].Element);
                if (!isFamilyInstance)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Element is not FamilyInstance,Please Select STD or X Module of Busbar!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
                    stopProcess = true;
                    return;

                }
            }
            else
            {
                stopProcess = true;
                return;
            }
            if (Helper.ElementControl(switchElements[1].Element))
            {
                bool isFamilyInstance = LineProps.ElementIsFamilyInstance(switchElements[1].Element);
                if (!isFamilyInstance)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Element is not FamilyInstance,Please Select STD or X Module of Busbar!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
                    stopProcess = true;
                    return;
                }
            }
            else
            {
                stopProcess = true;
                return;
            }
        }
        private void GetInformations()
        {
            if (stopProcess == false)
            {
                for (int i = 0; i < switchElements.Count(); i++)
                {
                    var connectors = LineProps.ElementConnectors(switchElements[i].Element);
                    switchElements[i].MidPoint = ((Instance)switchElements[i].Element).GetTransform().Origin;
                    switchElements[i].ElementId = switchElements[i].Element.Id;
                    switchElements[i].FamilySymbolName = ((ElementType)(switchElements[i].Element as FamilyInstance).Symbol).FamilyName;
                    switchElements[i].DirectionWasCorrected = false;
                    switchElements[i].Ref = LineProps.GetParmeterValue<String>(doc, switchElements[i].Element, "Ref");
                    switchElements[i].G_ProductTypeId = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "G-ProductTypeId");
                    switchElements[i].Special_Edition_O = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition O");
                    switchElements[i].Special_Edition_C = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition C");
                    switchElements[i].Special_Edition_AO = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition AO");
                    switchElements[i].Special_Edition_AC = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Special edition AC");
                    switchElements[i].NoutralValue = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Neutral inside");
                    switchElements[i].FirstElectricalValue = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Electric current direction");
                    switchElements[i].ElectricalVal = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Electric current direction");
                    switchElements[i].Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc, switchElements[i].Element, "Elbow current direction");
                    switchElements[i].ConnectorCount = LineProps.ElementConnectors(switchElements[i].Element).Count();
                    switchElements[i].EmptyConnectorCount = LineProps.ElementsEmptyConnectors(switchElements[i].Element).Count();
                    switchElements[i].O_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "O custom");
                    switchElements[i].C_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C custom");
                    switchElements[i].AO_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AO custom");
                    switchElements[i].AC_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AC custom");
                    switchElements[i].A = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "A");
                    switchElements[i].A1 = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "A1");
                    switchElements[i].B = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "B");
                    switchElements[i].B1 = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "B1");
                    switchElements[i].C = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C");
                    switchElements[i].H = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "H");
                    switchElements[i].O_Dimen = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "O_Dimen");
                    switchElements[i].C_Dimen = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C_Dimen");
                    switchElements[i].D_RotationAngle = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "D_RotationAngle");
                    switchElements[i].G_Mark = LineProps.GetParmeterValue<String>(doc, switchElements[i].Element, "G_Mark");
                    switchElements[i].AC = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AC");
                    switchElements[i].AO = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "AO");
                    switchElements[i].Angle1_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "Angle 1_custom");
                    switchElements[i].Angle2_Custom = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "Angle 2_custom");
                    switchElements[i].O_Dim = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "O_Dim");
                    switchElements[i].C_Dim = LineProps.GetParmeterValue<double>(doc, switchElements[i].Element, "C_Dim");

                    foreach (var connector in connectors)
                    {
                        var closestElectricalDirection = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.Electrical_Direction,referenceConnector: connector);
                        var closestElectricalDirectionPoint = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.Electrical_Direction, referenceConnector: connector,getOriginOfFace: true);
                        var closestNeutralDirection = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector);
                        var closestNeutralDirectionPoint = LineProps.GetFaceDirectionByArea(switchElements[i].Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector,getOriginOfFace: true);
                        BusbarConnectorInfo info = new BusbarConnectorInfo()
                        {
                            Id = connector.Id,
                            ClosestElectricalDirection = closestElectricalDirection,
                            ClosestElectricalDirectionPoint = closestElectricalDirectionPoint,
                            ClosestNeutralDirection = closestNeutralDirection,
                            ClosestNeutralDirectionPoint = closestNeutralDirectionPoint,
                            Connector = connector
                        };
                        switchElements[i].BusbarConnectorInfos.Add(info);
                    }


                }
                AllElements = LineProps.GetAllConnectedElements(switchElements.First().Element);
                foreach (var ele in AllElements)
                {
                    if (ele.Id != switchElements.First().ElementId && ele.Id != switchElements.Last().ElementId)
                    {
                        refElementForPosition.Element = ele;
                        break;
                    }
                }
                if (refElementForPosition.Element != null)
                    refElementForPosition.MidPoint = LineProps.MidPoint(refElementForPosition.Element);
            }

        }
        private bool IsBusbarXorSTD(BusbarDirectionInfoBag busbarDirectionInfoBag)
        {
            if (busbarDirectionInfoBag.FamilySymbolName != null && (!String.IsNullOrEmpty(busbarDirectionInfoBag.Ref)))
            {
                string referance = busbarDirectionInfoBag.Ref.ToUpper();
                string[] defineValues = { "X", "STD", "UX", "STD10" };
                if (defineValues.Contains(referance))
                    return true;
            }
            return false;
        }
        private void NeutralRotateManager(XYZ targetNeutralDirection, FamilyInstance element)
        {
            targetNeutralDirection = targetNeutralDirection.Normalize();
            XYZ moveDirection = null;
            try
            {
                moveDirection = LineProps.MoveDirection(element).Normalize();
            }
            catch
            {
                moveDirection = ((Instance)element).GetTransform().BasisX.Normalize();
            }
            if (Math.Abs(moveDirection.Z) > 0.99)
            {
                var currentNeutralDirection = LineProps.NoutralDirection(element).Normalize();
                if (Math.Abs(currentNeutralDirection.DotProduct(targetNeutralDirection) - 1) < 0.0001)
                {
                    return;
                }
                var angleToRotate = currentNeutralDirection.AngleTo(targetNeutralDirection);
                var point = ((Instance)element).GetTransform().Origin;
                Line rotationAxis = Line.CreateBound(point, point + moveDirection);
                ElementTransformUtils.RotateElement(doc, element.Id, rotationAxis, angleToRotate);
                doc.Regenerate();
                currentNeutralDirection = LineProps.NoutralDirection(element).Normalize();
                if (Math.Abs(currentNeutralDirection.DotProduct(targetNeutralDirection) - 1) > 0.0001)
                {
                    ElementTransformUtils.RotateElement(doc, element.Id, rotationAxis, -2 * angleToRotate);
                    doc.Regenerate();
                }

                return;
            }

            double angleIncrement = 0.017453292519943295; //1 derece

            var counter = 0;
            while (counter < 3)
            {
                var counter2 = 1;
                while (counter2 <= 360)
                {
                    if ((Math.Abs(LineProps.NoutralDirection(element).Normalize().DotProduct(targetNeutralDirection) - 1) < 0.0001))
                        return;
                    Transform transform = ((Instance)element).GetTransform();
                    XYZ currentAxis = counter switch
                    {
                        0 => transform.BasisX,
                        1 => transform.BasisY,
                        _ => transform.BasisZ
                    };
                    XYZ origin = transform.Origin;
                    Line rotationAxis = Line.CreateBound(origin, origin + currentAxis);
                    ElementTransformUtils.RotateElement(doc, element.Id, rotationAxis, angleIncrement);
                    doc.Regenerate();
                    counter2 = counter2 + 1;
                }
                counter = counter + 1;
            }





        }
        private void ElectricalRotateManager(XYZ targetElectricalDirection, FamilyInstance element)
        {


            targetElectricalDirection = targetElectricalDirection.Normalize();

            double angleIncrement = 0.017453292519943295; //1 derece

            var counter = 0;
            while (counter < 3)
            {
                var counter2 = 1;
                while (counter2 <= 360)
                {

                    if ((Math.Abs(LineProps.ElectricalDirection(element).Normalize().DotProduct(targetElectricalDirection) - 1) < 0.0001))
                        return;
                    else
                    {
                        Transform transform = ((Instance)element).GetTransform();
                        XYZ currentAxis = counter switch
                        {
                            0 => transform.BasisX,
                            1 => transform.BasisY,
                            _ => transform.BasisZ
                        };
                        XYZ origin = transform.Origin;
                        Line rotationAxis = Line.CreateBound(origin, origin + currentAxis);
                        ElementTransformUtils.RotateElement(doc, element.Id, rotationAxis, angleIncrement);
                        doc.Regenerate();
                    }
                    counter2 = counter2 + 1;
                }
                counter = counter + 1;
            }




        }
        private void MakeSwitch()
        {
            if (stopProcess == false)
            {
                //ilk olarak iki bağlandığı elemandan koparma
                List<ElementConnectorProps> elementConnState = new List<ElementConnectorProps>();
                for (int i = 0; i < switchElements.Count(); i++)
                {
                    ElementConnectorProps elementConnectorProps = new ElementConnectorProps();
                    elementConnectorProps.CurrentElement = switchElements[i].Element;
                    var elementConnectors = switchElements[i].BusbarConnectorInfos.Select(x => x.Connector).ToList();
                    if (elementConnectors != null)
                    {
                        foreach (var eleConnector in elementConnectors)
                        {
                            ConnectedConnectorProps connectedProps = new ConnectedConnectorProps();
                            connectedProps.Connector = eleConnector;
                            connectedProps.Id = eleConnector.Id;
                            var ConnectedConnectors = LineProps.GetConnectedConnector(eleConnector);
                            if (ConnectedConnectors != null)
                            {
                                connectedProps.ConnectedConnector = ConnectedConnectors;
                                connectedProps.ConnectedId = ConnectedConnectors.Id;
                            }
                            elementConnectorProps.connectedConnectorProps.Add(connectedProps);
                            LineProps.DisconnectConnector(eleConnector);
                            doc.Regenerate();
                        }
                    }
                    elementConnState.Add(elementConnectorProps);
                }
                //elementlerin birbirinden ayrılmamış bağlı konektörlerinin ayrılması
                for (int i = 0; i < switchElements.Count(); i++)
                {
                    foreach (var connectorInfo in switchElements[i].BusbarConnectorInfos)
                    {
                        LineProps.DisconnectConnector(connectorInfo.Connector);
                        doc.Regenerate();
                    }
                }
                



                XYZ[] elementwidMidPoints = new XYZ[2];
                XYZ[] elementwidNormals = new XYZ[2];
                XYZ[] elementwidElectricalDirections = new XYZ[2];
                List<ConnectedConnectorProps>[] beforeUncouplingConnectedIds = new List<ConnectedConnectorProps>[2];

                for (int i = 0; i < 2; i++)
                {
                    elementwidMidPoints[i] = ((Instance)switchElements[i].Element).GetTransform().Origin;
                    elementwidNormals[i] = LineProps.NoutralDirection(switchElements[i].Element);
                    elementwidElectricalDirections[i] = LineProps.ElectricalDirection(switchElements[i].Element);
                    beforeUncouplingConnectedIds[i] = elementConnState[i].connectedConnectorProps;
                }
                for (int i = 0; i < 2; i++)
                {
                    int diffIndex = (i == 0) ? 1 : 0;
                    var element = switchElements[i].Element as FamilyInstance;
                    XYZ eleMidPoint = ((Instance)element).GetTransform().Origin;
                    XYZ translationVector = elementwidMidPoints[diffIndex] - eleMidPoint;
                    ElementTransformUtils.MoveElement(doc, element.Id, translationVector);
                    doc.Regenerate();
                    NeutralRotateManager(elementwidNormals[diffIndex], element);
                    ElectricalRotateManager(elementwidElectricalDirections[diffIndex], element);
                    eleMidPoint = ((Instance)element).GetTransform().Origin;
                    translationVector = elementwidMidPoints[diffIndex] - eleMidPoint;
                    if (!translationVector.IsAlmostEqualTo(XYZ.Zero))
                    {
                        ElementTransformUtils.MoveElement(doc, element.Id, translationVector);
                        doc.Regenerate();
                    }

                }
                //Parçaları birbirleriyle bağlama
                for (int i = 0; i < elementConnState.Count; i++)
                {

                    int diffIndex = (i == 0) ? 1 : 0;
                    Element currentElement = elementConnState[i].CurrentElement;
                    Element secondElement = elementConnState[diffIndex].CurrentElement;
                    var connectionConnectorProps = elementConnState[i].connectedConnectorProps;
                    List<Connector> secondConnectors = LineProps.ElementConnectors(secondElement);
                    foreach (var connectorProp in connectionConnectorProps)
                    {

                        if (connectorProp.ConnectedConnector != null)
                        {
                            Element element = connectorProp.ConnectedConnector.Owner;
                            if ((element.Id != secondElement.Id) && (element.Id != currentElement.Id))
                            {

                                Connector closestConnector = null;
                                double minDistance = double.MaxValue;



                                // secondElement'in empty connector'larını bul ve en yakınını seç
                                foreach (var connectorSecond in secondConnectors)
                                {
                                    if (!connectorSecond.IsConnected)
                                    {
                                        double distance = connectorSecond.Origin.DistanceTo(connectorProp.ConnectedConnector.Origin);
                                        if (distance < minDistance)
                                        {
                                            minDistance = distance;
                                            closestConnector = connectorSecond;
                                        }
                                    }
                                }

                                if (closestConnector != null)
                                {
                                    XYZ translationVector = closestConnector.Origin - connectorProp.ConnectedConnector.Origin;
                                    if (!translationVector.IsAlmostEqualTo(XYZ.Zero, 0.001))
                                    {
                                        var allConnectedElements = LineProps.GetAllConnectedElements(element, true);
                                        allConnectedElements.Remove(currentElement.Id);
                                        allConnectedElements.Remove(secondElement.Id);
                                        try
                                        {
                                            ElementTransformUtils.MoveElements(doc, allConnectedElements, translationVector);
                                            doc.Regenerate();
                                        }
                                        catch { }

                                    }

                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < AllElements.Count; i++)
                {
                    var connectors1 = LineProps.ElementConnectors(AllElements[i]);
                    for (int j = i + 1; j < AllElements.Count; j++)
                    {
                        var connectors2 = LineProps.ElementConnectors(AllElements[j]);
                        foreach (var conn1 in connectors1)
                        {
                            if (!conn1.IsConnected)
                            {
                                foreach (var conn2 in connectors2)
                                {
                                    if (!conn2.IsConnected)
                                    {
                                        if (conn1.Origin.IsAlmostEqualTo(conn2.Origin))
                                        {
                                            try
                                            {
                                                conn1.ConnectTo(conn2);
                                                doc.Regenerate();
                                                break;
                                            }
                                            catch
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                doc.Regenerate();
                if (refElementForPosition.Element != null)
                {
                    var newMidPoint = LineProps.MidPoint(refElementForPosition.Element);
                    var translationVector2 = refElementForPosition.MidPoint - newMidPoint;
                    ElementTransformUtils.MoveElement(doc, refElementForPosition.Element.Id, translationVector2);
                    doc.Regenerate();
                }
                LineProps.MoveForwardAndBack(doc, AllElements);
                doc.Regenerate();
            }
        }
        private void AreSelectedUsuableRefValue()
        {
            foreach (var element in switchElements)
            {
                if (!IsBusbarXorSTD(element))
                {
                    stopProcess = true;
                    return;
                }
            }
        }
        private void AreElementsInsideSameRoot()
        {

            var firstSelectionConnectorPoints = LineProps.ElementConnectorPoints(switchElements.First().Element);
            var secondSelectionConnectorPoints = LineProps.ElementConnectorPoints(switchElements.Last().Element);
            var firstLine = Line.CreateBound(firstSelectionConnectorPoints.First(), firstSelectionConnectorPoints.Last());
            var firstSelectionDirection = firstLine.Direction;
            var secondSelectionDirection = Line.CreateBound(secondSelectionConnectorPoints.First(), secondSelectionConnectorPoints.Last()).Direction;
            XYZ GetAbsoluteDirection(XYZ direction)
            {
                return new XYZ(Math.Abs(direction.X), Math.Abs(direction.Y), Math.Abs(direction.Z));

            }

            var firstAbsDirection = GetAbsoluteDirection(firstSelectionDirection);
            var secondAbsDirection = GetAbsoluteDirection(secondSelectionDirection);
            if (!firstAbsDirection.IsAlmostEqualTo(secondAbsDirection))
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Elements are not inside a same root!"), Language.Query("Copyrights © 202 All Rights Reserved by VELVEREN Inc."));
                stopProcess = true;
            }


        }
        public void Switch()
        {
            Transaction transaction = new Transaction(doc, "Switch Position of Busbar Elements");
            transaction.Start();
            BusbarModuleSelection();
            if (stopProcess == false)
            {
                ElementTypeControl();
                if (stopProcess == false)
                {
                    GetInformations();
                    AreSelectedUsuableRefValue();
                    if (stopProcess == false)
                    {
                        AreElementsInsideSameRoot();
                        if (stopProcess == false)
                        {

                            MakeSwitch();
                            doc.Regenerate();
                            uidoc.RefreshActiveView();
                            ProcessChecker(transaction, endOfProcess: true);
                        }
                        else
                        {
                            transaction.Commit();
                        }
                    }
                    else
                    {
                        transaction.Commit();
                    }

                }
                else
                {
                    transaction.Commit();
                }

            }
            else
            {
                transaction.Commit();
            }

        }
    }
    public class RefElementInformations
    {
        public Element Element { get; set; }
        public XYZ MidPoint { get; set; }
    }
}
