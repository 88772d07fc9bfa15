/*
 * Splits the straight run between a duct's start and end points into segments no longer than a
 * product group's maximum length, places one family instance at each segment's midpoint, then
 * orients, re-centres and sizes it. Generate must run first: GetFeederProperties looks up the min
 * and max lengths for the duct's product group, and CreateSTDFeeders uses them to divide the line
 * and place the instances. Every new instance is appended to the list handed to the constructor,
 * and ConnectInstances later walks that same list to join touching connectors. The methods create
 * elements and call doc.Regenerate, so they need an open Revit transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands
{

    public class STDFeederGenerator
    {
        private Document doc;
        private FamilySymbol familySymbol;
        private FamilyInstance familyInstance;
        /// <summary>
        /// Shared with the caller; CreateSTDFeeders may replace its Level with a level at elevation
        /// zero.
        /// </summary>
        private RectangularDuctInformation rectangularDuctInformation;

        // Properties Structures
        private List<ParameterStructure> parameterStructures = new List<ParameterStructure>();

        // Saved Variables
        private List<FamilyInstance> familyInstances = new List<FamilyInstance>();
        /// <summary>
        /// Lengths in the units used by Line.Length, converted from the raw JSON values by dividing
        /// by unitType.UnitFactor.
        /// </summary>
        private double feederMinLength;
        private double feederMaxLength;
        private int feederMinLengthAsInt;
        private int feederMaxLengthAsInt;

        // Units
        private UnitType unitType;

        /// <summary>
        /// The instance list is stored by reference, so instances added during generation are
        /// visible to the caller.
        /// </summary>
        public STDFeederGenerator(Document document, FamilySymbol familySymbol,
            RectangularDuctInformation rectangularDuctInformation,
            List<ParameterStructure> parameterStructures,
            List<FamilyInstance> familyInstances)
        {
            this.doc = document;
            this.familySymbol = familySymbol;
            this.rectangularDuctInformation = rectangularDuctInformation;
            this.parameterStructures = parameterStructures;
            this.familyInstances = familyInstances;
            this.unitType = new UnitType(doc);
        }

        /// <summary>
        /// Order matters: the feeder lengths must be loaded before the line is divided.
        /// </summary>
        public void Generate()
        {
            GetFeederProperties();
            CreateSTDFeeders();
        }

        /// <summary>
        /// Each instance connects at most once in its own pass: the first free connector pair that
        /// coincides with another instance's connector is joined, then the search for that instance
        /// stops. Afterwards "Straight" is set to 1 when the instance has any "Straight" parameter
        /// with a non-empty value string.
        /// </summary>
        public void ConnectInstances()
        {
            foreach (var item in this.familyInstances)
            {
                bool doSkip = false;
                List<Connector> itemConnectors = LineProps.ElementConnectors(item);
                foreach (var item2 in this.familyInstances)
                {
                    if (item2 != item)
                    {
                        List<Connector> CurItemConnectors = LineProps.ElementConnectors(item2);
                        for (int i = 0; i < itemConnectors.Count(); i++)
                        {
                            for (int j = 0; j < CurItemConnectors.Count(); j++)
                            {
                                // Distances whose string form uses exponent notation count as
                                // zero, so 3E-12 is treated as touching while 0.001 is not.
                                if (ModifyLength(LineProps.Distance(itemConnectors[i].Origin, CurItemConnectors[j].Origin)).Equals(0))
                                {
                                    // Both connectors must still be free, so a connector already
                                    // joined in an earlier pass is not linked again.
                                    if (!itemConnectors[i].IsConnected && !CurItemConnectors[j].IsConnected)
                                    {
                                        itemConnectors[i].ConnectTo(CurItemConnectors[j]);
                                        // doSkip unwinds both inner loops and the loop over other
                                        // instances.
                                        doSkip = true;
                                        break;
                                    }
                                }
                            }
                            if (doSkip)
                            {
                                break;
                            }
                        }
                    }
                    if (doSkip)
                    {
                        break;
                    }
                }

                if (item.GetParameters("Straight").Any(param => !string.IsNullOrEmpty(param.AsValueString())))
                {
                    item.LookupParameter("Straight").Set(1);
                }

                doc.Regenerate();
            }

        }


        //Get Feeder Properties

        private void GetFeederProperties()
        {
            // The first group whose name equals the duct's name wins; if none matches, the length
            // fields keep their current values.
            foreach (var group in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (rectangularDuctInformation.Name.Equals(group["product_group_name"].ToString()))
                {
                    feederMinLength = Double.Parse(group["min_length"].ToString()) / unitType.UnitFactor;
                    feederMaxLength = Double.Parse(group["max_length"].ToString()) / unitType.UnitFactor;
                    feederMinLengthAsInt = int.Parse(group["min_length"].ToString());
                    feederMaxLengthAsInt = int.Parse(group["max_length"].ToString());
                    break;
                }
            }
            doc.Regenerate();
        }


        private void CreateSTDFeeders()
        {


            // Step 1 Extract Maximun Devision Of Curve
            double remainingLength = 0.0;
            // Revit requires a symbol to be active before instances of it can be placed.
            if (!familySymbol.IsActive)
            {
                familySymbol.Activate();
                doc.Regenerate();
            }
            List<Line> lines = new List<Line>();
            Line line = Line.CreateBound(rectangularDuctInformation.StartPoint, rectangularDuctInformation.EndPoint);



            // Step 2 First Divisition
            if (line.Length < feederMaxLength)
            {
                // A run shorter than the maximum becomes one segment, even if it is below the
                // minimum.
                lines.Add(Line.CreateBound(line.GetEndPoint(0), line.GetEndPoint(1)));
            }
            else
            {

                // Example with length 10, max 4, min 1: count 2 and remainder 2, which goes to the
                // else branch and gives [0,4], [4,8] and [8,10]. A length of 9 with max 3 leaves
                // remainder 0 and gives three full segments.
                int divisitionCount = (int)(line.Length / feederMaxLength);
                double remainingDevision = line.Length % feederMaxLength;
                // Step 3 Second Divisition
                // Get Points 
                XYZ prevPoint = line.Evaluate(0, false);
                // A leftover shorter than the minimum is not placed on its own. The last full
                // segment and the leftover are rebalanced into two pieces: half the max, and half
                // the max plus the leftover.
                if (remainingDevision < feederMinLength && remainingDevision != 0)
                {
                    for (int i = 0; i < divisitionCount - 1; i++)
                    {
                        // Evaluate with normalized false takes a distance along the bound line
                        // from its start point.
                        var point1 = line.Evaluate(((remainingLength + feederMaxLength)), false);
                        lines.Add(Line.CreateBound(prevPoint, point1));
                        remainingLength += feederMaxLength;
                        prevPoint = line.Evaluate(remainingLength, false);
                    }

                    // Last Two Elements
                    double firstElement = feederMaxLength / 2;
                    // Example with length 10, max 3, min 2: count 3 and remainder 1, so the loop
                    // makes [0,3] and [3,6], then [6,7.5] and [7.5,10].
                    double secondElement = remainingDevision + feederMaxLength / 2;

                    XYZ point2 = line.Evaluate(remainingLength + firstElement, false);
                    lines.Add(Line.CreateBound(prevPoint, point2));
                    remainingLength += firstElement;
                    prevPoint = line.Evaluate(remainingLength, false);

                    XYZ point3 = line.Evaluate(remainingLength + secondElement, false);
                    lines.Add(Line.CreateBound(prevPoint, point3));


                }
                else
                {
                    for (int i = 0; i < divisitionCount; i++)
                    {
                        var point1 = line.Evaluate(((remainingLength + feederMaxLength)), false);
                        lines.Add(Line.CreateBound(prevPoint, point1));
                        remainingLength += feederMaxLength;
                        prevPoint = line.Evaluate(remainingLength, false);
                    }

                    // Last 
                    if (remainingDevision > 0)
                    {
                        XYZ point1 = line.Evaluate(remainingLength + remainingDevision, false);
                        lines.Add(Line.CreateBound(prevPoint, point1));
                    }

                }
            }



            // Step 4 Place Feeders 

            Parameter parameter = null;
            // Each segment gets one instance, which is placed, rotated to the segment direction,
            // rolled to the neutral direction, re-centred and then parameterised.
            for (int i = 0; i < lines.Count(); i++)
            {
                // get Midpoint
                XYZ midPoint = (lines[i].GetEndPoint(0) + lines[i].GetEndPoint(1)) / 2;

                // Get Direction
                XYZ feederDirection = lines[i].Direction;

                // Get Element Direction
                List<XYZ> directions;

                // Rotation Axis
                Line rotationAxis;

                // Angle
                double angle;
                bool doSkip = false;

                // When the duct's level is not at elevation zero, the lowest level that sits at
                // zero is used; if there is none, one is created and any failure there is ignored.
                // Reassigning the duct's Level means later iterations skip this block.
                if (!ModifyLength(rectangularDuctInformation.Level.Elevation).Equals(0))
                {

                    FilteredElementCollector collector = new FilteredElementCollector(doc);
                    bool isLevelZero = false;
                    Level zeroLevel = null;

                    List<Level> levels = collector.OfClass(typeof(Level))
                        .Cast<Level>()
                        .OrderBy(l => l.Elevation)
                        .ToList();

                    foreach (Level level in levels)
                    {
                        if (ModifyLength(level.Elevation).Equals(0))
                        {
                            isLevelZero = true;
                            zeroLevel = level;
                            break;
                        }
                    }

                    if (!isLevelZero)
                    {
                        try
                        {
                            Level newLevel = Level.Create(doc, 0);
                            newLevel.Name = "Level 0 Created By Contoso Busbar Plug-In";
                            doc.Regenerate();
                            zeroLevel = newLevel;
                        }
                        catch
                        {

                        }
                    }
                    if (zeroLevel != null)
                    {
                        rectangularDuctInformation.Level = zeroLevel;
                    }

                }

                // Create Element
                familyInstance = doc.Create.NewFamilyInstance(midPoint, familySymbol, rectangularDuctInformation.Level, StructuralType.NonStructural);
                // Added before rotation so the caller's list holds the instance even if a later
                // step throws.
                this.familyInstances.Add(familyInstance);
                doc.Regenerate();

                // First Phase 
                directions = ElementDirections(familyInstance);
                // Segments that IsGoingUp reports as rising are turned about a horizontal Y axis
                // through the midpoint; all others are turned about a vertical Z axis.
                rotationAxis = null;

                //Create Line For Rotation Axis

                if (LineProps.IsGoingUp(lines[i].GetEndPoint(0), lines[i].GetEndPoint(1)))
                {
                    rotationAxis = Line.CreateBound(midPoint, midPoint.Add(new XYZ(0, 2, 0)));


                }
                else
                {
                    rotationAxis = Line.CreateBound(midPoint, midPoint.Add(new XYZ(0, 0, 2)));


                }

                // AngleTo gives an unsigned angle between 0 and π, so the direction to rotate is
                // not known beforehand.
                angle = CalculateAngleBetweenDirections(feederDirection, directions.FirstOrDefault());

                ElementTransformUtils.RotateElement(doc, familyInstance.Id, rotationAxis, angle);

                doc.Regenerate();

                directions = ElementDirections(familyInstance);

                doSkip = false;

                // Either connector-to-connector direction may match, because the family is
                // symmetric end to end.
                foreach (var item in directions)
                {
                    if (item.IsAlmostEqualTo(feederDirection))
                    {
                        doSkip = true;
                        break;

                    }
                }

                if (!doSkip)
                {

                    // The first rotation went the wrong way, so turning back by twice the angle
                    // leaves a net rotation of minus the angle; for example, +90° then -180° gives
                    // -90°.
                    ElementTransformUtils.RotateElement(doc, familyInstance.Id, rotationAxis, -2 * angle);
                }
                doc.Regenerate();

                // Second Phase
                directions.Clear();
                // Second phase: the instance is rolled about the segment itself so that its
                // neutral direction matches the duct's closest neutral direction, using the same
                // flip trick when the sign is wrong.
                directions.Add(LineProps.NoutralDirection(familyInstance));

                // The axis lies on the segment, so rolling keeps the instance on the run.
                rotationAxis = Line.CreateBound(lines[i].GetEndPoint(0), lines[i].GetEndPoint(1));

                angle = CalculateAngleBetweenDirections(this.rectangularDuctInformation.closestNeutralDirection, directions.FirstOrDefault());

                ElementTransformUtils.RotateElement(doc, familyInstance.Id, rotationAxis, angle);
                doc.Regenerate();

                directions.Clear();
                directions.Add(LineProps.NoutralDirection(familyInstance));
                if (!directions.FirstOrDefault().IsAlmostEqualTo(this.rectangularDuctInformation.closestNeutralDirection))
                {
                    ElementTransformUtils.RotateElement(doc, familyInstance.Id, rotationAxis, -2 * angle);
                }


                doc.Regenerate();

                // Third Phase 
                try
                {



                    if (familyInstance.Location is LocationPoint locationPoint)
                    {
                        XYZ location = locationPoint.Point; // Access the Point property within the pattern 

                        // Moves the insertion point back onto midPoint, whatever offset placement
                        // and rotation left; failures here are swallowed.
                        XYZ translation = midPoint - location;
                        ElementTransformUtils.MoveElement(doc, familyInstance.Id, translation);
                        doc.Regenerate();

                    }

                }
                catch
                {

                }


                // Full-length segments use the family's standard size; anything else is flagged as
                // special, with its length written to "A custom".
                bool isLineMaximum = Math.Abs(lines[i].Length - feederMaxLength) < 0.000001;




                //Change Paramaters
                parameter = familyInstance.LookupParameter("Special edition A");
                parameter?.Set((!isLineMaximum) == true ? 1 : 0);

                parameter = familyInstance.LookupParameter("A custom");
                if (isLineMaximum == false)
                {
                    parameter?.Set(lines[i].Length);
                }

                // The height and width parameter names are looked up through Language.Query.
                parameter = familyInstance.LookupParameter(Language.Query("D_Height"));
                parameter.Set(rectangularDuctInformation.Height);
                parameter = familyInstance.LookupParameter(Language.Query("D_Width"));
                parameter.Set(rectangularDuctInformation.Width);

                // Extra parameters are copied by storage type, and each value is parsed from its
                // string form; other storage types are skipped.
                foreach (var parameterStructure in parameterStructures)
                {
                    parameter = familyInstance.LookupParameter(parameterStructure.Name);

                    if (parameterStructure.StorageType == StorageType.String)
                    {
                        parameter.Set(parameterStructure.Value.ToString());
                    }
                    else if (parameterStructure.StorageType == StorageType.Integer)
                    {
                        parameter.Set(int.Parse(parameterStructure.Value.ToString()));
                    }
                    else if (parameterStructure.StorageType == StorageType.Double)
                    {


                        parameter.Set(double.Parse(parameterStructure.Value.ToString()));
                    }
                }

                doc.Regenerate();
            }
        }

        // Helper
        private double ModifyLength(double input)
        {
            // Values whose default string contains "E" (exponent notation, such as 1.2E-10) are
            // returned as 0; all others pass through unchanged.
            if (input.ToString().Contains("E")) { return 0.0; } else return input;

        }

        /// <summary>
        /// Both vectors are normalised before AngleTo, so only their directions count.
        /// </summary>
        private double CalculateAngleBetweenDirections(XYZ direction1, XYZ direction2)
        {
            XYZ axis = direction1.Normalize();
            XYZ referenceDirection = direction2.Normalize();

            return axis.AngleTo(referenceDirection);
        }

        /// <summary>
        /// Returns the direction from the first connector to the last, then its reverse, so a
        /// caller can match either orientation.
        /// </summary>
        private List<XYZ> ElementDirections(FamilyInstance familyInstance)
        {
            List<XYZ> directions = new List<XYZ>();
            List<Connector> connectors = LineProps.ElementConnectors(familyInstance);

            directions.Add(Line.CreateBound(connectors.First().Origin, connectors.Last().Origin).Direction);
            directions.Add(Line.CreateBound(connectors.Last().Origin, connectors.First().Origin).Direction);


            return directions;
        }
    }
}
