/*
 * Turns a second element until its connectors line up with those of a reference element. Rotate
 * first takes a snapshot of both elements: their neutral directions, their origins, their
 * connectors ordered by Id, and the unit direction from the origin to each connector. It also
 * records, for each index, whether the two elements' directions print the same. RotationProcess
 * then turns element2 in one-degree steps, either about an axis through an already matching
 * connector or, when none matches, about fixed axes. After each attempt it re-reads the match
 * flags, and it stops once all flags are true or a pass leaves them unchanged. A last rotation
 * about element2's first two connectors aligns the neutral directions.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    public class RotationManager
    {
        Document doc;
        /// <summary>
        /// element1 is the reference and is never moved here; only element2 is rotated.
        /// </summary>
        Element element1;
        Element element2;

        /// <summary>
        /// Direction of First(Reference)
        /// </summary>
        XYZ refElementNoutralDirection = new XYZ();

        /// <summary>
        /// Direction of Second(New)
        /// </summary>
        XYZ newElementNoutralDirection = new XYZ();

        /// <summary>
        /// Reference Element Initial Point
        /// </summary>
        XYZ refElementOrigin = new XYZ();

        /// <summary>
        /// New Element Initial Point
        /// </summary>
        XYZ newElementOrigin = new XYZ();

        /// <summary>
        /// Reference Element Connector Directions
        /// </summary>
        List<XYZ> refElementConnectorDirections = new List<XYZ>();

        /// <summary>
        /// New Element Connector Directions
        /// </summary>
        List<XYZ> newElementConnectorDirections = new List<XYZ>();

        /// <summary>
        /// Reference Element Connector Origins
        /// </summary>
        List<XYZ> refElementConnectorOrigins = new List<XYZ>();

        /// <summary>
        /// New Element Connector Origins
        /// </summary>
        List<XYZ> newElementConnectorOrigins = new List<XYZ>();

        /// <summary>
        /// Reference and New Element Connector Count
        /// </summary>
        int connectorCount = 0;

        /// <summary>
        /// Staues of directions are matching or not
        /// true = Connector Directions are matched
        /// False = Connector Directions are not matched
        /// </summary>
        List<bool> areconnectorDirectionsCorrect = new List<bool>();


        public RotationManager(Document doc, Element element1, Element element2)
        {
            this.doc = doc;
            this.element1 = element1;
            this.element2 = element2;
        }

        /// <summary>
        /// GetInformations must run first, because every check in RotationProcess reads the lists
        /// it fills. These lists are only appended to, so each Rotate call adds to what an earlier
        /// call stored.
        /// </summary>
        public void Rotate()
        {
            GetInformations();
            RotationProcess();
        }

        /// <summary>
        /// Gets all necessary informations
        /// </summary>
        private void GetInformations()
        {
            /// Neutural Directions of Elements
            refElementNoutralDirection = MakeDirectionPositive(LineProps.NoutralDirection(element1));
            // Each axis is made non-negative, so directions that differ only in sign produce the
            // same stored value.
            newElementNoutralDirection = MakeDirectionPositive(LineProps.NoutralDirection(element2));

            /// Connector Count of Element
            connectorCount = LineProps.ElementConnectors(element1).Count();

            /// Origin of the Elements !Origin is not connection point!
            refElementOrigin = GetOriginOfElement(element1);
            newElementOrigin = GetOriginOfElement(element2);

            /// Connectors ordered by Id. Originaly Connectors has random order 
            /// So get them ordered and then retrieve Directions and alike others
            var refElementConnectors = LineProps.ElementConnectors(element1).OrderBy(c => c.Id).ToList();
            var newElementConnectors = LineProps.ElementConnectors(element2).OrderBy(c => c.Id).ToList();

            // Each direction is the unit vector from the element origin to a connector, passed
            // through LineProps.ModifyPoint. Line.CreateBound throws if a connector lies on the
            // origin or too close to it.
            for (int i = 0; i < refElementConnectors.Count(); i++)
            {
                var baseLine = Line.CreateBound(refElementOrigin, refElementConnectors[i].Origin);
                refElementConnectorDirections.Add(LineProps.ModifyPoint(baseLine.Direction));
                refElementConnectorOrigins.Add(refElementConnectors[i].Origin);
            }

            for (int i = 0; i < newElementConnectors.Count(); i++)
            {
                var baseLine = Line.CreateBound(newElementOrigin, newElementConnectors[i].Origin);
                newElementConnectorDirections.Add(LineProps.ModifyPoint(baseLine.Direction));
                newElementConnectorOrigins.Add(newElementConnectors[i].Origin);
            }

            // Directions are compared by their ToString text, so they match only when they print
            // identically. Index i pairs the i-th connector by Id of each element, which requires
            // element2 to have at least as many connectors as element1.
            for (int i = 0; i < refElementConnectorDirections.Count(); i++)
            {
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

        private XYZ MakeDirectionPositive(XYZ input)
        {
            // The absolute value of each component of ModifyPoint's result is taken; for example a
            // result of (-0.5, 0, 0.8) becomes (0.5, 0, 0.8).
            XYZ start = LineProps.ModifyPoint(input);
            var result = new XYZ(Math.Abs(start.X), Math.Abs(start.Y), Math.Abs(start.Z));
            return result;
        }

        /// <summary>
        /// Converts Degrees To Radians
        /// </summary>
        /// <param name="degrees"></param>
        /// <returns></returns>
        private double ConvertDegreesToRadians(int degrees)
        {
            // For example 1 degree gives about 0.01745 radians, which is the step every rotation
            // call in this class uses.
            double radians = (Math.PI / 180) * degrees;
            return radians;
        }

        /// <summary>
        /// Gets origin of the Elements !Origin is not connection point!
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private XYZ GetOriginOfElement(Element element)
        {
            // A family instance uses its transform origin. Any other element uses the average of
            // its connector origins; for example, connectors at (0,0,0) and (2,0,0) give (1,0,0).
            // The type test compares the exact runtime type name.
            Transform transform = null;
            if (element.GetType().Name == "FamilyInstance")
            {
                transform = ((Instance)element).GetTransform();
            }
            else
            {
                var connectors = LineProps.ElementConnectors(element);
                XYZ leftPoint = new XYZ();
                for (int i = 0; i < connectors.Count(); i++)
                {
                    leftPoint = leftPoint + connectors[i].Origin;
                }
                return leftPoint / connectors.Count;
            }
            return transform.Origin;
        }

        /// <summary>
        /// Rotates element each rotation angle when meet controls before complete 360 degrees rotation
        /// </summary>
        /// <param name="element"></param>
        /// <param name="axis"></param>
        /// <param name="angleIncrement"></param>
        /// <param name="totalRotationDegree"></param>
        /// <param name="controlConnectorId"></param>
        private void RotateElement(Element element, Line axis, int angleIncrement, int totalRotationDegree, int controlConnectorId)
        {
            // Each pass turns the element by angleIncrement degrees about axis, regenerates, and
            // recomputes the connector directions from the new origin. The loop stops at the first
            // pass where any connector other than controlConnectorId matches the reference
            // direction at the same index, or after totalRotationDegree passes.
            int currentRotationDegree = 0;
            double radians = ConvertDegreesToRadians(angleIncrement);

            while (currentRotationDegree < totalRotationDegree)
            {
                // Regenerate is needed before the connectors are read again; otherwise their
                // origins would still reflect the geometry from before the rotation.
                ElementTransformUtils.RotateElement(doc, element.Id, axis, radians);
                doc.Regenerate();

                var tempConnectors = LineProps.ElementConnectors(element).OrderBy(c => c.Id).ToList();
                var tempOrigin = GetOriginOfElement(element);
                var tempDirections = new List<XYZ>();
                var tempOrigins = new List<XYZ>();
                for (int i = 0; i < tempConnectors.Count(); i++)
                {
                    var baseLine = Line.CreateBound(tempOrigin, tempConnectors[i].Origin);
                    tempDirections.Add(LineProps.ModifyPoint(baseLine.Direction));
                }
                bool isMatched = false;
                for (int i = 0; i < refElementConnectorDirections.Count(); i++)
                {
                    // The connector at controlConnectorId is left out because it is the
                    // already-matched one the caller draws the axis through.
                    if (i != controlConnectorId)
                    {
                        if (refElementConnectorDirections[i].ToString().Equals(tempDirections[i].ToString()))
                        {
                            isMatched = true;
                            break;
                        }
                    }
                }
                if (isMatched)
                {
                    break;
                }
                // The loop counts passes, not degrees: an increment of 2 with a total of 360 could
                // turn the element through up to 720 degrees.
                currentRotationDegree++;
            }
        }

        /// <summary>
        /// Rotates element each rotation angle when meet ALL CONTROLS before complete 360 degrees rotation
        /// </summary>
        /// <param name="element"></param>
        /// <param name="axis"></param>
        /// <param name="angleIncrement"></param>
        /// <param name="totalRotationDegree"></param>
        private void RotateElement(Element element, Line axis, int angleIncrement, int totalRotationDegree)
        {
            // The same loop as the overload above, except that every index takes part, so it stops
            // at the first pass where any connector direction matches the reference.
            int currentRotationDegree = 0;
            double radians = ConvertDegreesToRadians(angleIncrement);

            while (currentRotationDegree < totalRotationDegree)
            {
                ElementTransformUtils.RotateElement(doc, element.Id, axis, radians);
                doc.Regenerate();

                var tempConnectors = LineProps.ElementConnectors(element).OrderBy(c => c.Id).ToList();
                var tempOrigin = GetOriginOfElement(element);
                var tempDirections = new List<XYZ>();
                var tempOrigins = new List<XYZ>();
                for (int i = 0; i < tempConnectors.Count(); i++)
                {
                    var baseLine = Line.CreateBound(tempOrigin, tempConnectors[i].Origin);
                    tempDirections.Add(LineProps.ModifyPoint(baseLine.Direction));
                }
                bool isMatched = false;
                for (int i = 0; i < refElementConnectorDirections.Count(); i++)
                {
                    if (refElementConnectorDirections[i].ToString().Equals(tempDirections[i].ToString()))
                    {
                        isMatched = true;
                        break;
                    }
                }
                if (isMatched)
                {
                    break;
                }
                currentRotationDegree++;
            }
        }

        /// <summary>
        /// Retrieve possible rotation axises
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private List<Line> RotatableAxises(Element element)
        {
            // Each axis starts at the element origin and runs one unit along its direction.
            // RotationProcess tries them in list order.
            var origin = GetOriginOfElement(element);
            var axis = new List<Line>
            {
                Line.CreateBound(origin,origin + new XYZ(0,0,1)),
                Line.CreateBound(origin,origin + new XYZ(0,0,-1)),
                Line.CreateBound(origin,origin + new XYZ(1,0,0)),
                Line.CreateBound(origin,origin + new XYZ(-1,0,0)),
                Line.CreateBound(origin,origin + new XYZ(0,1,0)),
                Line.CreateBound(origin,origin + new XYZ(0,-1,1)),
            };
            return axis;
        }

        private double DotProductResult(XYZ Direction1, XYZ Direction2)
        {
            return Direction1.DotProduct(Direction2);
        }

        /// <summary>
        /// Needs a dot product of exactly 1, i.e. identical unit vectors within exact
        /// floating-point equality; a result such as 0.9999999 does not count.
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

        private void RotationProcess()
        {
            // The branch depends on the snapshot taken in GetInformations: whether some connector
            // pair was already identical before any rotation.
            if (IsAnyConnectorDirectionsMatched())
            {
                while (true)
                {
                    var conditionMeet = true;

                    // Stops as soon as every flag is true.
                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (!areconnectorDirectionsCorrect[i])
                        {
                            conditionMeet = false;
                        }
                    }

                    if (conditionMeet) 
                    {
                        break;
                    }

                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (areconnectorDirectionsCorrect[i])
                        {
                            // The axis runs from the stored origin to the first matching
                            // connector's stored position. Passing i as the control index keeps
                            // that connector out of the stop test.
                            var lAxis = Line.CreateBound(newElementOrigin, newElementConnectorOrigins[i]);
                            RotateElement(element2, lAxis, 1, 360, i);
                            break;
                        }
                    }

                    // This keeps a reference, not a copy. The comparison still works because
                    // ConnectorDirectionStatues returns a new list and leaves the old one
                    // untouched, so a pass that changes no flag ends the loop.
                    var previousDirectionStatues = areconnectorDirectionsCorrect;
                    areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                    if (previousDirectionStatues.SequenceEqual(areconnectorDirectionsCorrect))
                    {
                        break;
                    }
                }
            }
            else
            {
                while (true)
                {
                    /// Bu kısımda checkliyorum connectorlar doğru dirctaion a sahipmi.
                    var keepRotation = true;
                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (!areconnectorDirectionsCorrect[i])
                        {
                            keepRotation = false;
                        }
                    }

                    if (keepRotation)
                    {
                        break;
                    }

                    var previousDirectionStatues = areconnectorDirectionsCorrect;
                    /// Bu kısımda bir connectorın aynı directiona sahip olduğunu kontrol ediyorum.
                    /// Öncelikle controller değişkenlerimi varsayılan değerlerle initialize ediyorum.
                    var rotateAxisSet = false;
                    // Stays at 0 unless a matching connector is found, and is only used in that
                    // case.
                    var controlConnectorIndex = 0;
                    for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                    {
                        if (areconnectorDirectionsCorrect[i])
                        {
                            rotateAxisSet = true;
                            controlConnectorIndex = i;
                            break;
                        }
                    }

                    if (rotateAxisSet)
                    {
                        for (int i = 0; i < areconnectorDirectionsCorrect.Count(); i++)
                        {
                            if (areconnectorDirectionsCorrect[i])
                            {
                                var lAxis = Line.CreateBound(newElementOrigin, newElementConnectorOrigins[i]);
                                // The axis index and controlConnectorIndex are the same here,
                                // since both loops stop at the first true flag.
                                RotateElement(element2, lAxis, 1, 360, controlConnectorIndex);
                                areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                                doc.Regenerate();
                                break;
                            }
                        }
                    }
                    else
                    {
                        // No connector matches, so each fixed axis is tried with up to a full
                        // turn. An axis that never produces a match turns the element 360 degrees,
                        // back to where it started, and the next axis is then tried. The first
                        // axis that leaves at least one true flag ends the search.
                        var rotatableAxises = RotatableAxises(element2);
                        for (int i = 0; i < rotatableAxises.Count(); i++)
                        {
                            var completeConditionSet = false;
                            RotateElement(element2, rotatableAxises[i], 1, 360); 
                            doc.Regenerate();
                            areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                            for (int j = 0; j < areconnectorDirectionsCorrect.Count(); j++)
                            {
                                if (areconnectorDirectionsCorrect[j])
                                {
                                    rotateAxisSet = true;
                                    completeConditionSet = true;
                                    break;
                                }
                            }
                            if (completeConditionSet)
                            {                                
                                doc.Regenerate();
                                // After a match, element2's stored connector directions and
                                // positions are rebuilt from the rotated connectors, still
                                // measured from the origin captured at the start. Later axes drawn
                                // through newElementConnectorOrigins therefore use the rotated
                                // positions.
                                newElementConnectorDirections.Clear();
                                newElementConnectorOrigins.Clear();
                                var tempConnectors = LineProps.ElementConnectors(element2).OrderBy(c => c.Id).ToList();
                                for (int j = 0; j < tempConnectors.Count(); j++)
                                {
                                    var baseLine = Line.CreateBound(newElementOrigin, tempConnectors[j].Origin);
                                    newElementConnectorDirections.Add(LineProps.ModifyPoint(baseLine.Direction));
                                    newElementConnectorOrigins.Add(tempConnectors[j].Origin);
                                }
                                break;
                            }
                        }
                    }
                    // The flags are re-read after either strategy, and a pass that leaves them
                    // unchanged ends the loop.
                    areconnectorDirectionsCorrect = ConnectorDirectionStatues(element2);
                    if (previousDirectionStatues.SequenceEqual(areconnectorDirectionsCorrect))
                    {
                        break;
                    }
                }
            }

            // The neutral directions are read again here, without the sign removal used in
            // GetInformations.
            XYZ A = LineProps.NoutralDirection(element1);
            XYZ B = LineProps.NoutralDirection(element2);

            var currentConnectors = LineProps.ElementConnectors(element2).OrderBy(c => c.Id).ToList();
            // This needs at least two connectors; the turning axis is the line from element2's
            // first connector to its second, by Id.
            var rotationLine = Line.CreateBound(currentConnectors[0].Origin, currentConnectors[1].Origin);

            var radians = AngleBetweenDirections(A, B);

            // Acos gives NaN when rounding pushes the dot product just outside the range -1 to 1,
            // and in that case the final rotation is skipped.
            if (!Double.IsNaN(radians))
            {
                ElementTransformUtils.RotateElement(doc, element2.Id, rotationLine, radians);
                // When LineProps.IsGoingUp holds for the reference's first two connectors, the
                // result is checked. If the neutral directions still differ by more than the
                // application's angle tolerance, the turn is reversed by rotating -2 times the
                // angle; for example, +0.3 rad followed by -0.6 rad gives a net -0.3 rad.
                if (LineProps.IsGoingUp(refElementConnectorOrigins[0], refElementConnectorOrigins[1]))
                {
                    doc.Regenerate();
                    var tempNoutralDirection = AngleBetweenDirections(A, LineProps.NoutralDirection(element2));
                    if (Math.Abs(tempNoutralDirection) > doc.Application.AngleTolerance)
                    {
                        ElementTransformUtils.RotateElement(doc, element2.Id, rotationLine, -2 * radians);
                    }
                }
            }

            doc.Regenerate();
        }

        /// <summary>
        /// Check all connector directions to reveal statues of connector directions
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private List<bool> ConnectorDirectionStatues(Element element)
        {
            // Rebuilds the match flags the way GetInformations does: one flag per reference
            // connector index, using ToString equality. The origin is taken from element2 whatever
            // element is passed in.
            var directionStatues = new List<bool>();

            var tempConnectors = LineProps.ElementConnectors(element).OrderBy(c => c.Id).ToList();
            var tempOrigin = GetOriginOfElement(element2);
            var tempDirections = new List<XYZ>();
            var tempOrigins = new List<XYZ>();
            for (int i = 0; i < tempConnectors.Count(); i++)
            {
                var baseLine = Line.CreateBound(tempOrigin, tempConnectors[i].Origin);
                tempDirections.Add(LineProps.ModifyPoint(baseLine.Direction));
                tempOrigins.Add(tempConnectors[i].Origin);
            }

            for (int i = 0; i < refElementConnectorDirections.Count(); i++)
            {
                if (refElementConnectorDirections[i].ToString().Equals(tempDirections[i].ToString()) )
                {
                    directionStatues.Add(true);
                }
                else
                {
                    directionStatues.Add(false);
                }
            }


            return directionStatues;
        }

        /// <summary>
        /// Acos of the dot product gives an unsigned angle from 0 to π; for example, (1,0,0) and
        /// (0,1,0) give a dot product of 0 and π/2. The sign of the turn is left to the caller, and
        /// the dot product equals the cosine only when both vectors have unit length.
        /// </summary>
        private double AngleBetweenDirections(XYZ First, XYZ Second)
        {
            var fModifyied = LineProps.ModifyPoint(First);
            var sModifyied = LineProps.ModifyPoint(Second);
            double dotProduct = fModifyied.DotProduct(sModifyied);
            double radians = Math.Acos(dotProduct);
            return radians;
        }
    }

    /// <summary>
    /// One entry of the shared-parameter JSON. Identity is the Name alone, compared ignoring case,
    /// so List.Contains treats "LineId" and "lineid" as one parameter. GetHashCode lower-cases the
    /// name in the same way so that equal objects hash alike, and a null Name hashes to 0.
    /// </summary>
    public class BusbarPlugInSharedParameter
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Categories { get; set; }
        public string CategoryIds { get; set; }
        public string DefaultValue { get; set; }
        public BuiltInParameterGroup BuiltInParameterGroup { get; set; }
        public bool IsEnable { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as BusbarPlugInSharedParameter;
            return (other != null) && String.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Name?.ToLowerInvariant().GetHashCode() ?? 0;
        }
    }
}
