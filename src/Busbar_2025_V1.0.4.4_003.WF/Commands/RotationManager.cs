/*
 * Turns a second element about axes through its own origin until the directions from its origin to
 * its connectors agree with those of a reference element. Rotate first records, for both elements,
 * the direction from the element origin to each connector, with connectors sorted by Id so index i
 * pairs slots across the two elements. RotationProcess then spins the new element in one-degree
 * steps, either about the arm of a connector that already matches or about six world axes, and
 * rechecks the matches after each pass. A last turn about the arm between the first two connectors
 * aligns the directions LineProps.NoutralDirection reports. The state lives in fields that
 * GetInformations fills by appending and the rotation methods read, so GetInformations must run
 * before RotationProcess.
 */
#region Autodesk.Revit.DB Namespaces
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Busbar_2025;
#endregion
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands
{
    public class RotationManager
    {
        private Document doc;
        /// <summary>
        /// Neutral directions stored with every component made non-negative by
        /// MakeDirectionPositive.
        /// </summary>
        private XYZ refElementNoutralDirection = new XYZ(), newElementNoutralDirection = new XYZ();
        private XYZ refElementOrigin = new XYZ(), newElementOrigin = new XYZ();
        private Element element1, element2;
        private List<XYZ> refElementConnectorDirections = new List<XYZ>();
        private List<XYZ> newElementConnectorDirections = new List<XYZ>();
        private List<XYZ> refElementConnectorOrigins = new List<XYZ>();
        private List<XYZ> newElementConnectorOrigins = new List<XYZ>();
        private int connectorCount;
        /// <summary>
        /// One flag per reference connector index: true where the new element's direction to that
        /// connector has the same text as the reference one.
        /// </summary>
        private List<bool> areconnectorDirectionsCorrect = new List<bool>();


        /// <summary>
        /// element1 is only measured; element2 is the one that gets rotated. Nothing is read or
        /// moved until Rotate is called.
        /// </summary>
        public RotationManager(Document doc, Element element1, Element element2)
        {
            this.doc = doc;
            this.element1 = element1;   //refence Element
            this.element2 = element2;   //new Element;
        }
        public void Rotate()
        {
            // Must come first: RotationProcess works only from the lists and flags this call
            // fills.
            GetInformations();
            RotationProcess();
        }
        private void GetInformations()
        {
            // Taking absolute components makes opposite directions equal, e.g. (0,-1,0) and
            // (0,1,0) both become (0,1,0).
            refElementNoutralDirection = MakeDirectionPositive(LineProps.NoutralDirection(element1));
            newElementNoutralDirection = MakeDirectionPositive(LineProps.NoutralDirection(element2));
            connectorCount = LineProps.ElementConnectors(element1).Count();
            refElementOrigin = GetOriginOfElement(element1);
            newElementOrigin = GetOriginOfElement(element2);
            // Sorting by Id lets index i mean the same connector slot on both elements. The loops
            // below index the new element's list by the reference element's count, so both
            // elements are expected to have the same number of connectors.
            List<Connector> refConnectors = LineProps.ElementConnectors(element1).OrderBy(c => c.Id).ToList();
            List<Connector> newConnectors = LineProps.ElementConnectors(element2).OrderBy(c => c.Id).ToList();
            
            for (int i = 0; i < refConnectors.Count(); i++)
            {
                // Revit's Line.CreateBound throws when its two points are too close together, so a
                // connector sitting on the element origin stops this step.
                Line refLine = Line.CreateBound(refElementOrigin, refConnectors[i].Origin);
                refElementConnectorDirections.Add(LineProps.ModifyPoint((refLine.Direction)));
                refElementConnectorOrigins.Add(refConnectors[i].Origin);
            }
            for (int i = 0; i < newConnectors.Count(); i++)
            {
                Line newLine = Line.CreateBound(newElementOrigin, newConnectors[i].Origin);
                newElementConnectorDirections.Add(LineProps.ModifyPoint((newLine.Direction)));
                newElementConnectorOrigins.Add(newConnectors[i].Origin);
            }
            for (int i = 0; i < refElementConnectorDirections.Count(); i++)
            {
                // Directions match only when their text forms are identical, so a difference that
                // shows in the printed digits counts as a mismatch.
                if (refElementConnectorDirections[i].ToString().Equals(newElementConnectorDirections[i].ToString()))
                {
                    areconnectorDirectionsCorrect.Add(true);

                }
                else
                {
                    areconnectorDirectionsCorrect.Add(false);
                }
            }

        }
        /// <summary>
        /// Runs the direction through LineProps.ModifyPoint before dropping the signs, so the sign
        /// removal applies to the value ModifyPoint returns.
        /// </summary>
        private XYZ MakeDirectionPositive(XYZ input)
        {
            XYZ newDirection = new XYZ();
            newDirection = LineProps.ModifyPoint(input);
            return new XYZ(Math.Abs(newDirection.X), Math.Abs(newDirection.Y), Math.Abs(newDirection.Z));
        }
        private double ConvertDegreesToRadians(int degrees)
        {
            // For example, 1 degree gives π/180, about 0.01745 radians.
            return degrees * Math.PI / 180;
        }

        /// <summary>
        /// A FamilyInstance uses its transform origin; any other element uses the mean of its
        /// connector origins, e.g. connectors at (0,0,0) and (10,0,0) give (5,0,0). The check
        /// compares the exact runtime type name, so only that exact type takes the transform path.
        /// </summary>
        private XYZ GetOriginOfElement(Element element)
        {
            Transform elementTransform = null;
            if (element.GetType().Name == "FamilyInstance")
                elementTransform = (element as FamilyInstance)?.GetTransform();
            else
            {
                List<Connector> connectors = LineProps.ElementConnectors(element);
                XYZ elementOrigin = new XYZ();
                for (int i = 0; i < connectors.Count; i++)
                {
                    elementOrigin += connectors[i].Origin;
                }
                return elementOrigin / connectors.Count;
            }

            return elementTransform.Origin;
        }
        /// <summary>
        /// Turns the element by angleIncrement degrees per step until some connector other than
        /// controlConnectorId matches the reference text, or until totalRotationDegree steps have
        /// run. The counter counts steps, so with 1 and 360 the search covers one full turn and,
        /// without a match, ends back at the start pose.
        /// </summary>
        private void RotateElement(Element element, Line axis, int angleIncrement, int totalRotationDegree, int controlConnectorId)
        {

            int counter = 0;
            double radians = ConvertDegreesToRadians(angleIncrement);

            while (counter < totalRotationDegree)
            {
                ElementTransformUtils.RotateElement(doc, element.Id, axis, radians);
                // Regeneration is needed so the connector origins read next reflect the rotation
                // just applied.
                doc.Regenerate();
                List<Connector> newElementConnectors = LineProps.ElementConnectors(element).OrderBy(c => c.Id).ToList();
                XYZ newElementorigin = GetOriginOfElement(element);
                List<XYZ> newConOrigins = new List<XYZ>();
                List<XYZ> newConDirections = new List<XYZ>();
                for (int i = 0; i < newElementConnectors.Count(); i++)
                {
                    Line newLine = Line.CreateBound(newElementorigin, newElementConnectors[i].Origin);
                    newConDirections.Add(LineProps.ModifyPoint((newLine.Direction)));

                }
                bool isMatch = false;
                for (int i = 0; i < refElementConnectorDirections.Count(); i++)
                {
                    // The control connector lies on the rotation axis, so its direction never
                    // changes and always matches. Skipping it keeps the loop from stopping on the
                    // first step.
                    if (i != controlConnectorId && refElementConnectorDirections[i].ToString().Equals(newConDirections[i].ToString()))
                    {
                        isMatch = true;
                        break;
                    }
                }
                if (isMatch)
                {
                    break;
                }
                counter++;
            }
        }
        /// <summary>
        /// Same stepping search, but any matching connector stops it. It is used with the world
        /// axes, where no connector is known to lie on the axis.
        /// </summary>
        private void RotateElement(Element element, Line axis, int angleIncrement, int totalRotationDegree)
        {
            int counter = 0;
            double radians = ConvertDegreesToRadians(angleIncrement);

            while (counter < totalRotationDegree)
            {
                ElementTransformUtils.RotateElement(doc, element.Id, axis, radians);
                doc.Regenerate();
                List<Connector> newElementConnectors = LineProps.ElementConnectors(element).OrderBy(c => c.Id).ToList();
                XYZ newElementorigin = GetOriginOfElement(element);
                List<XYZ> newConOrigins = new List<XYZ>();
                List<XYZ> newConDirections = new List<XYZ>();
                for (int i = 0; i < newElementConnectors.Count(); i++)
                {
                    Line newLine = Line.CreateBound(newElementorigin, newElementConnectors[i].Origin);
                    newConDirections.Add(LineProps.ModifyPoint((newLine.Direction)));

                }
                bool isMatch = false;
                for (int i = 0; i < refElementConnectorDirections.Count(); i++)
                {
                    if (refElementConnectorDirections[i].ToString().Equals(newConDirections[i].ToString()))
                    {
                        isMatch = true;
                        break;
                    }
                }
                if (isMatch)
                {
                    break;
                }
                counter++;
            }
        }
        /// <summary>
        /// Six unit axes through the element origin, in opposite pairs, so a full-turn search runs
        /// about Z, X and Y in both senses.
        /// </summary>
        private List<Line> RotatableAxises(Element element)
        {
            XYZ origin = GetOriginOfElement(element);
            List<Line> lineAxises = new List<Line>
            {
               Line.CreateBound(origin, origin + new XYZ(0,0,1)),//0
               Line.CreateBound(origin, origin + new XYZ(0,0,-1)),//1
               Line.CreateBound(origin, origin + new XYZ(1 ,0 ,0)),//2
               Line.CreateBound(origin, origin + new XYZ(-1 ,0,0)),//3
               Line.CreateBound(origin, origin + new XYZ(0,1,0)),//4
               Line.CreateBound(origin, origin + new XYZ(0,-1,0))//5
            };
            return lineAxises;
        }
        private double DotProductResult(XYZ Direction1, XYZ Direction2)
        {
            return Direction1.DotProduct(Direction2);
        }
        /// <summary>
        /// Needs a dot product of exactly 1, so nearly parallel directions do not count. The result
        /// picks the branch RotationProcess takes.
        /// </summary>
        private bool IsAnyConnectorDirectionsMatched()
        {
            bool result = false;
            for (int i = 0; i < refElementConnectorDirections.Count(); i++)
            {
                if (DotProductResult(refElementConnectorDirections[i], newElementConnectorDirections[i]) == 1)
                {
                    result = true;
                    break;
                }
            }
            return result;

        }
        /// <summary>
        /// Both branches loop until every flag is true, or until a pass leaves the flags unchanged,
        /// which ends the loop when rotation makes no progress.
        /// </summary>
        private void RotationProcess()
        {
            if (IsAnyConnectorDirectionsMatched())
            {
                while (true)
                {
                    bool areConnectorsCorrect = true;
                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (!areconnectorDirectionsCorrect[i])
                        {
                            areConnectorsCorrect = false;
                            break;
                        }
                    }
                    if (areConnectorsCorrect)
                    {
                        break;
                    }
                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (areconnectorDirectionsCorrect[i])
                        {
                            // The axis runs from the element origin through the first matching
                            // connector, so that connector stays put while the others sweep around
                            // it.
                            Line rotationAxis = Line.CreateBound(newElementOrigin, newElementConnectorOrigins[i]);
                            RotateElement(element2, rotationAxis, 1, 360, i);
                            break;
                        }
                    }
                    // This keeps the old list object; ConnectorDirectionStatues returns a new
                    // list, so the comparison below sees the flags from before and after the pass.
                    var previousDirectionStatues = areconnectorDirectionsCorrect;
                    // This call also replaces newElementConnectorOrigins with the current
                    // connector positions, which the next axis and the final arm use.
                    areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                    if (previousDirectionStatues.SequenceEqual(areconnectorDirectionsCorrect))
                        break;
                }
            }
            else
            {
                while (true)
                {
                    bool areConnectorsCorrect = true;
                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (!areconnectorDirectionsCorrect[i])
                        {
                            areConnectorsCorrect = false;
                            break;
                        }
                    }
                    if (areConnectorsCorrect)
                    {
                        break;
                    }
                    // Taken before any rotation so the end of the pass can tell whether anything
                    // changed.
                    var previousDirectionStatues = areconnectorDirectionsCorrect;
                    bool isThereAnyCorrectConnector = false;
                    int controlConnectorId = 0;
                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (areconnectorDirectionsCorrect[i])
                        {
                            isThereAnyCorrectConnector = true;
                            controlConnectorId = i;
                            break;
                        }
                    }
                    // With a matching connector, spin about its arm; without one, try the world
                    // axes until some connector matches.
                    if (isThereAnyCorrectConnector)
                    {

                        for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                        {
                            if (areconnectorDirectionsCorrect[i])
                            {
                                Line rotationAxis = Line.CreateBound(newElementOrigin, newElementConnectorOrigins[i]);
                                RotateElement(element2, rotationAxis, 1, 360, controlConnectorId);
                                areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                                doc.Regenerate();
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Axes are tried in list order; the first one whose full-turn search
                        // yields any matching connector ends the search.
                        List<Line> RotatableAxis = RotatableAxises(element2);
                        for (int i = 0; i < RotatableAxis.Count(); i++)
                        {
                            bool isItFixed = false;
                            RotateElement(element2, RotatableAxis[i], 1, 360);
                            doc.Regenerate();
                            areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                            for (int j = 0; j < areconnectorDirectionsCorrect.Count(); j++)
                            {
                                if (areconnectorDirectionsCorrect[j])
                                {
                                    isThereAnyCorrectConnector = true;
                                    isItFixed = true;
                                    break;
                                }
                            }
                            if (isItFixed)
                            {
                                doc.Regenerate();
                                newElementConnectorDirections.Clear();
                                newElementConnectorOrigins.Clear();
                                List<Connector> newElementConnectors = LineProps.ElementConnectors(element2).OrderBy(c => c.Id).ToList();
                                for (int j = 0; j < newElementConnectors.Count(); j++)
                                {
                                    // Rotation about axes through newElementOrigin leaves that
                                    // point in place, so the stored origin is still valid here.
                                    Line newLine = Line.CreateBound(newElementOrigin, newElementConnectors[j].Origin);
                                    newElementConnectorDirections.Add(LineProps.ModifyPoint((newLine.Direction)));
                                    newElementConnectorOrigins.Add(newElementConnectors[j].Origin);
                                }
                                break;
                            }
                        }
                        // No world axis gave a match, so the process stops with the element where
                        // the last search left it.
                        if (!isThereAnyCorrectConnector)
                            break;
                    }
                    areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                    if (previousDirectionStatues.SequenceEqual(areconnectorDirectionsCorrect))
                        break;
                }
            }
            // Final alignment: angle is the arccosine of the dot product of the two neutral
            // directions, and the turn is about the arm between the new element's first two
            // connector origins, so at least two connectors are needed.
            XYZ refDirection = LineProps.NoutralDirection(element1);
            XYZ newDirection = LineProps.NoutralDirection(element2);
            Line targetArm = Line.CreateBound(newElementConnectorOrigins[0], newElementConnectorOrigins[1]);
            double angle = AngleBetweenDirections(refDirection, newDirection);
            // Math.Acos returns NaN when the dot product lies outside -1 to 1, and in that case no
            // turn is made.
            if (!double.IsNaN(angle))
            {
                ElementTransformUtils.RotateElement(doc, element2.Id, targetArm, angle);
                if (LineProps.IsGoingUp(refElementConnectorOrigins[0], refElementConnectorOrigins[1]))
                {
                    doc.Regenerate();
                    if (AngleBetweenDirections(refDirection, LineProps.NoutralDirection(element2)) > 0)
                        ElementTransformUtils.RotateElement(doc, element2.Id, targetArm, -2 * angle);
                }
            }
            doc.Regenerate();
        }
        /// <summary>
        /// Rebuilds the match flags from the element's current pose and, as a side effect, replaces
        /// newElementConnectorOrigins. Callers pass element2, which is also where the origin is
        /// taken from.
        /// </summary>
        private List<bool> ConnectorDirectionStatues(Element element)
        {
            List<bool> controlStatues = new List<bool>();
            List<Connector> newElementConnectors = LineProps.ElementConnectors(element).OrderBy(c => c.Id).ToList();
            XYZ newElementorigin = GetOriginOfElement(element2);
            List<XYZ> newConOrigins = new List<XYZ>();
            List<XYZ> newConDirections = new List<XYZ>();
            for (int i = 0; i < newElementConnectors.Count(); i++)
            {
                Line newLine = Line.CreateBound(newElementorigin, newElementConnectors[i].Origin);
                newConDirections.Add(LineProps.ModifyPoint((newLine.Direction)));
                newConOrigins.Add(newElementConnectors[i].Origin);
            }
            newElementConnectorOrigins = newConOrigins;
            for (int i = 0; i < refElementConnectorDirections.Count(); i++)
            {
                if (refElementConnectorDirections[i].ToString().Equals(newConDirections[i].ToString()))
                {
                    controlStatues.Add(true);
                }
                else
                {
                    controlStatues.Add(false);
                }
            }
            return controlStatues;
        }
        private double AngleBetweenDirections(XYZ First, XYZ Second)
        {
            XYZ refDirection = LineProps.ModifyPoint(First);
            XYZ newDirection = LineProps.ModifyPoint(Second);
            // For unit inputs this gives 0 to π radians; e.g. a dot product of 0 gives π/2.
            return Math.Acos(refDirection.DotProduct(newDirection));
        }
    }
}
