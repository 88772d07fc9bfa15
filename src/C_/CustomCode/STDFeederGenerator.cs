/*
 * Places standard feeder family instances along a duct: the duct is split into pieces no longer
 * than its product group's maximum length, and one instance is placed at each piece's midpoint,
 * turned to lie along the piece and match the neighbouring busbar's neutral direction, then sized
 * and filled with parameters. Generate first reads the lengths from the product-group JSON, then
 * creates the instances and appends them to the list given to the constructor. ConnectInstances is
 * a separate call that joins instances in that shared list whose connectors coincide. The steps
 * regenerate the document so later reads see updated geometry, so calls must run inside an open
 * transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Busbar_2019_2020_2021.Commands.App.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    public class STDFeederGenerator
    {
        private UnitType unitType;
        private Autodesk.Revit.DB.Document doc = null;
        private FamilySymbol familySymbol = null;
        private FamilyInstance familyInstance = null;
        private RectangularDuctInformation rectangularDuctInformation = null;
        /// <summary>
        /// The double lengths are the JSON values divided by the unit factor and are what the
        /// splitting compares with Line lengths; the int fields keep the raw JSON numbers.
        /// </summary>
        private double feederMinLength = 0;
        private double feederMaxLength = 0;
        private int feederMinLengthAsInt = 0;
        private int feederMaxLengthAsInt = 0;
        private List<ParameterStructure> parameterStructures = new List<ParameterStructure>();
        /// <summary>
        /// This is the caller's list: new instances are appended to it and ConnectInstances walks
        /// it.
        /// </summary>
        private List<FamilyInstance> familyInstances = new List<FamilyInstance>();
        public STDFeederGenerator(Document document,FamilySymbol familySymbol,RectangularDuctInformation rectangularDuctInformation, List<ParameterStructure> parameterStructures, List<FamilyInstance> familyInstances)
        {
            doc = document;
            this.familySymbol = familySymbol;
            this.rectangularDuctInformation = rectangularDuctInformation;
            this.parameterStructures = parameterStructures;
            this.familyInstances = familyInstances;
            unitType = new UnitType(doc);
        }
        public void Generate()
        {
            GetFeederProperties();
            CreateSTDFeeders();
        }
        public void ConnectInstances()
        {
            Parameter parameter = null;
            // Each instance is compared with every other instance, and at most one new link is
            // made for it per pass, because the flag stops all three loops after the first link.
            foreach (FamilyInstance familyInstance in familyInstances)
            {
                bool flag = false;
                List<Connector> mainCon = familyInstance.ElementConnectors();


                foreach (FamilyInstance otherInstance in familyInstances)
                {
                    if (otherInstance != familyInstance)
                    {
                        List<Connector> con2 = otherInstance.ElementConnectors();

                        for (int i = 0; i < mainCon.Count(); i++)
                        {
                            for (int j = 0; j < con2.Count(); j++)
                            {
                                // The distance goes through ModifyLength, which turns values
                                // printed in exponent form, such as 3E-12, into 0, so only
                                // coinciding origins count.
                                if (ModifyLength(mainCon[i].Origin.Distance(con2[j].Origin)).Equals(0))
                                {
                                    // Both connectors must be free, so an already linked connector
                                    // is never linked again.
                                    if ((!mainCon[i].IsConnected) && (!con2[j].IsConnected))
                                    {
                                        mainCon[i].ConnectTo(con2[j]);
                                        flag = true;
                                        break;
                                    }
                                }
                            }
                            if (flag)
                            {
                                break;
                            }
                        }
                        if (flag)
                        {
                            break;
                        }
                    }
                }
                // Straight is set to 1 only when the instance has a Straight parameter with a
                // non-empty displayed value.
                bool hasParam = familyInstance.GetParameters("Straight").Any(param => !string.IsNullOrEmpty(param.AsValueString()));
                if (hasParam)
                {
                    parameter = familyInstance.LookupParameter("Straight");
                    parameter.Set(1);
                }
                // Regenerating after each instance lets the next instances see the links just
                // made.
                doc.Regenerate();
            }
        }
        private void GetFeederProperties()
        {
            // The first product group whose name equals the duct name supplies the lengths; with
            // no match, all four length fields stay 0.
            foreach (var group in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (rectangularDuctInformation.Name.Equals(group["product_group_name"].ToString()))
                {
                    feederMinLength = double.Parse(group["min_length"].ToString()) / unitType.UnitFactor;
                    feederMaxLength = double.Parse(group["max_length"].ToString()) / unitType.UnitFactor;
                    feederMinLengthAsInt = int.Parse(group["min_length"].ToString());
                    feederMaxLengthAsInt = int.Parse(group["max_length"].ToString());
                    break;
                }
            }
            doc.Regenerate();
        }
        private void CreateSTDFeeders()
        {
            // A family symbol must be active before instances of it can be placed, and
            // regeneration follows activation.
            if (!this.familySymbol.IsActive)
            {
                this.familySymbol.Activate();
                doc.Regenerate();
            }
            double alreadyTraveledSum = 0;
            List<Line> plugInlines = new List<Line>();
            Line wholeDuctSize = Line.CreateBound(rectangularDuctInformation.StartPoint, rectangularDuctInformation.EndPoint);
            // A duct shorter than the maximum becomes a single piece of its full length.
            if (wholeDuctSize.Length < feederMaxLength)
            {
                plugInlines.Add(Line.CreateBound(wholeDuctSize.GetEndPoint(0), wholeDuctSize.GetEndPoint(1)));
            }
            else
            {
                // Otherwise the length is split into whole maximum pieces plus a remainder; for
                // example length 10 with maximum 4 and minimum 1.5 gives 2 pieces and remainder 2,
                // which is not below the minimum, so the pieces are 4, 4 and 2.
                int iterator = (int)(wholeDuctSize.Length / feederMaxLength);
                double remainder = (wholeDuctSize.Length % feederMaxLength);
                // Running distances along the line are passed to Evaluate as raw parameters, with
                // alreadyTraveledSum tracking where the next piece begins.
                XYZ beginPoint = wholeDuctSize.Evaluate(0, false);

                // A remainder shorter than the minimum is not left as its own piece: one full
                // piece is dropped and that full length plus the remainder becomes half the
                // maximum and half the maximum plus the remainder; for example length 9 with
                // maximum 4 and minimum 1.5 gives remainder 1, so the pieces are 4, 2 and 3.
                if (remainder < feederMinLength && remainder != 0)
                {
                    for (int i = 0; i < iterator - 1; i++)
                    {
                        XYZ end = wholeDuctSize.Evaluate(alreadyTraveledSum + feederMaxLength, false);
                        plugInlines.Add(Line.CreateBound(beginPoint, end));
                        alreadyTraveledSum += feederMaxLength;
                        beginPoint = wholeDuctSize.Evaluate(alreadyTraveledSum, false);

                    }
                    double value1 = feederMaxLength / 2;
                    double value2 = remainder + feederMaxLength / 2;
                    XYZ end1 = wholeDuctSize.Evaluate(alreadyTraveledSum + value1, false);
                    plugInlines.Add(Line.CreateBound(beginPoint, end1));
                    alreadyTraveledSum += value1;
                    beginPoint = wholeDuctSize.Evaluate(alreadyTraveledSum, false);
                    XYZ end2 = wholeDuctSize.Evaluate(alreadyTraveledSum + value2, false);
                    plugInlines.Add(Line.CreateBound(beginPoint, end2));
                }
                else
                {
                    for (int i = 0; i < iterator; i++)
                    {
                        XYZ end = wholeDuctSize.Evaluate(alreadyTraveledSum + feederMaxLength, false);
                        plugInlines.Add(Line.CreateBound(beginPoint, end));
                        alreadyTraveledSum += feederMaxLength;
                        beginPoint = wholeDuctSize.Evaluate(alreadyTraveledSum, false);
                    }
                    // A remainder of exactly zero adds no extra piece.
                    if (remainder > 0)
                    {
                        XYZ finalEnd = wholeDuctSize.Evaluate(alreadyTraveledSum + remainder, false);
                        plugInlines.Add(Line.CreateBound(beginPoint, finalEnd));
                    }
                }
            }
            Parameter familySymbolparameter = null;
            for (int i = 0; i < plugInlines.Count(); i++)
            {
                // Each instance is placed at the midpoint of its piece.
                XYZ forInstancePoint = (plugInlines[i].GetEndPoint(0) + plugInlines[i].GetEndPoint(1)) / 2;
                XYZ lineforfamDirection = plugInlines[i].Direction;
                
                if (this.rectangularDuctInformation.Level != null)
                {
                    // When the duct's level is not at elevation 0 (tiny values count as 0), a
                    // level at 0 is looked up, or created if none exists, and used as the host
                    // level instead.
                    if (!(ModifyLength(this.rectangularDuctInformation.Level.Elevation) == 0))
                    {
                        bool foundLevel = false;
                        Level modifiableLevel = null;
                        List<Level> levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>()
                         .OrderBy(l => l.Elevation).ToList();

                        foreach (var l in levels)
                        {
                            if (ModifyLength(l.Elevation).Equals(0))
                            {
                                foundLevel = true;
                                modifiableLevel = l;
                                break;
                            }
                        }
                        if (!foundLevel)
                        {
                            try
                            {
                                // If creating the level fails, the error is ignored and the duct's
                                // own level stays the host.
                                Level newLevel = Level.Create(doc, 0);
                                newLevel.Name = "Level 0 Created By VELVEREN Busbar Plug-In";
                                doc.Regenerate();
                                modifiableLevel = newLevel;
                            }
                            catch
                            {
                            }
                        }
                        if (modifiableLevel != null)
                        {
                            this.rectangularDuctInformation.Level = modifiableLevel;
                        }
                    }
                }


                familyInstance = doc.Create.NewFamilyInstance(forInstancePoint, familySymbol, rectangularDuctInformation.Level, StructuralType.NonStructural);
                familyInstances.Add(familyInstance);
                doc.Regenerate();
                List<XYZ> famDirections = ElementDirections(familyInstance);
                Line axis = null;
                // Pieces that go up are turned about a Y-direction axis and others about a
                // vertical Z axis, both through the midpoint; only the axis direction matters, not
                // its length.
                if (plugInlines[i].GetEndPoint(0).IsGoingUp(plugInlines[i].GetEndPoint(1)))
                {
                    axis = Line.CreateBound(forInstancePoint, forInstancePoint.Add(new XYZ(0, 2, 0)));
                }
                else
                {
                    axis = Line.CreateBound(forInstancePoint, forInstancePoint.Add(new XYZ(0, 0, 2)));
                }
                // AngleTo gives an unsigned angle from 0 to pi, so the turn may go the wrong way;
                // after turning, the instance's axis is checked in both senses against the piece
                // direction.
                double angle = CalculateAngleBetweenDirections(lineforfamDirection, famDirections.FirstOrDefault());
                ElementTransformUtils.RotateElement(doc, familyInstance.Id, axis, angle);
                doc.Regenerate();
                famDirections = ElementDirections(familyInstance);
                bool forCheck = false;
                foreach (XYZ direc in famDirections)
                {
                    if (direc.IsAlmostEqualTo(lineforfamDirection))
                    {
                        forCheck = true;
                        break;
                    }
                }

                if (!forCheck)
                {
                    // Turning back by twice the angle gives the same angle in the other direction.
                    ElementTransformUtils.RotateElement(doc, familyInstance.Id, axis, -2 * angle);
                }
                doc.Regenerate();


                famDirections.Clear();
                famDirections.Add(familyInstance.NoutralDirection());
                axis = Line.CreateBound(plugInlines[i].GetEndPoint(0), plugInlines[i].GetEndPoint(1));
                // The second turn is about the piece itself and brings the instance's neutral
                // direction onto the neutral direction read from the neighbouring busbar, followed
                // by the same check-and-reverse step.
                angle = CalculateAngleBetweenDirections(this.rectangularDuctInformation.closestNeutralDirection, famDirections.FirstOrDefault());
                ElementTransformUtils.RotateElement(doc, familyInstance.Id, axis, angle);
                doc.Regenerate();


                famDirections.Clear();
                famDirections.Add(familyInstance.NoutralDirection());
                if (!famDirections.FirstOrDefault().IsAlmostEqualTo(this.rectangularDuctInformation.closestNeutralDirection))
                {
                    ElementTransformUtils.RotateElement(doc, familyInstance.Id, axis, -2 * angle);
                }
                doc.Regenerate();

                try
                {
                    // The instance is moved so its location point is on the piece midpoint again;
                    // any error in this step is ignored.
                    LocationPoint location = familyInstance.Location as LocationPoint;
                    if (location != null)
                    {
                        XYZ lastLocation = location.Point;
                        XYZ difference = forInstancePoint - lastLocation;
                        ElementTransformUtils.MoveElement(doc, familyInstance.Id, difference);
                        doc.Regenerate();
                    }

                }
                catch 
                {
                }
                // A piece counts as standard when its length equals the maximum within 0.000001;
                // for example pieces 4, 2 and 3 with maximum 4 mark only the first as standard.
                bool equalLengths = Math.Abs(plugInlines[i].Length - feederMaxLength) < 0.000001;


                familySymbolparameter = familyInstance.LookupParameter("Special edition A");
                if (familySymbolparameter != null)
                {
                    // Special edition A is 0 for standard-length pieces and 1 otherwise, and A
                    // custom gets the piece length only for non-standard pieces.
                    familySymbolparameter.Set(equalLengths ? 0 : 1);
                }
                familySymbolparameter = familyInstance.LookupParameter("A custom");
                if (familySymbolparameter != null)
                {
                    if (!equalLengths)
                    {
                        familySymbolparameter.Set(plugInlines[i].Length);
                    }
                }
                // The height and width parameter names come from Language.Query, and both are set
                // from the duct's dimensions.
                familySymbolparameter = familyInstance.LookupParameter(Language.Query("D_Height"));
                familySymbolparameter.Set(rectangularDuctInformation.Height);
                familySymbolparameter = familyInstance.LookupParameter(Language.Query("D_Width"));
                familySymbolparameter.Set(rectangularDuctInformation.Width);

                // Each extra value is converted according to its storage type with the current
                // culture; other storage types are skipped.
                foreach (var paramInfo in parameterStructures)
                {
                    familySymbolparameter = familyInstance.LookupParameter(paramInfo.Name);
                    if (paramInfo.StorageType == StorageType.String)
                    {
                        familySymbolparameter.Set(paramInfo.Value.ToString());
                    }
                    else if (paramInfo.StorageType == StorageType.Integer)
                    {
                        familySymbolparameter.Set(int.Parse(paramInfo.Value.ToString()));
                    }
                    else if (paramInfo.StorageType == StorageType.Double)
                    {
                        familySymbolparameter.Set(double.Parse(paramInfo.Value.ToString()));
                    }
                }
                doc.Regenerate();
            }
        }
        /// <summary>
        /// Returns 0 for null and for any value whose round-trip G17 text uses an exponent, which
        /// covers very small and very large magnitudes; for example 2.5E-9 gives 0 while 0.25 is
        /// returned unchanged.
        /// </summary>
        private double ModifyLength(double? input)
        {
            if (input == null)
            {
                return 0;
            }
            string formattedValue = input.Value.ToString("G17", CultureInfo.InvariantCulture);
            bool isAnyEValueExist = formattedValue.IndexOf('E') >= 0 || formattedValue.IndexOf('e') >= 0;
            if (isAnyEValueExist)
            {
                return 0;
            }
            else
            {
                return input.Value;
            }
        }
        private double CalculateAngleBetweenDirections(XYZ direction1, XYZ direction2)
        {
            // Both directions are normalized before AngleTo, and the result is the unsigned angle
            // between them.
            XYZ normalizedDirection1 = direction1.Normalize();
            XYZ normalizedDirection2 = direction2.Normalize();
            double angle = normalizedDirection1.AngleTo(normalizedDirection2);
            return angle;
        }
        private List<XYZ> ElementDirections(FamilyInstance familyInstance)
        {
            List<Connector> famcon = familyInstance.ElementConnectors();
            // Gives the line from the first connector to the last and its reverse, so both senses
            // of the instance's axis can be compared; the two origins must be far enough apart for
            // CreateBound.
            List<XYZ> result = new List<XYZ>() {Line.CreateBound(famcon.First().Origin, famcon.Last().Origin).Direction,
                Line.CreateBound(famcon.Last().Origin,famcon.First().Origin).Direction};
            return result;
        }
    }
}
