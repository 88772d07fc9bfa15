/*
 * Reads per-connector geometry and stored busbar parameters from one Revit element and packs them
 * into a BusbarElementInformationColletion. For each connector returned by
 * LineProps.ElementConnectors, ElementDirectionInformations asks ClosestAreaOrigin and
 * ClosestAreaDirection for the planar face nearest that connector among faces whose rounded area
 * equals a reference value. It does this once with the direction reference and once with the two
 * neutral references. It then reads the element's integer and double parameters through
 * LineProps.GetParmeterValue and stores the connected element ids. The document and element are
 * fixed at construction and shared by every call.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    #region Class Info
    /// <summary>
    /// <para>Only use for busbars created by rounting by BusBar15/17 plugins </para>
    /// <b>Finds data stored for Busbar.</b>
    /// </summary>
    public class BusbarInformationCollector
    {
        #region Variables
        /// <summary>
        /// Used for the parameter reads. The geometry searches receive the element as an argument,
        /// and ElementDirectionInformations passes this same field.
        /// </summary>
        private Document doc;
        private Element element;
        #region Reference Area Values
        /// <summary>
        /// Face areas that a planar face must equal once both values are rounded to 12 decimal
        /// places. The two neutral values are alternatives, so matching either one is enough. The
        /// direction value is used alone.
        /// </summary>
        private double referanceFaceAreaNeutral = 0.000845282515275903;
        private double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        private double referanceFaceAreaDirection = 0.00121720682199729;
        #endregion
        #endregion

        /// <summary>
        /// Keeps both arguments without checking them. A null element only fails later, when its
        /// connectors, parameters or geometry are read.
        /// </summary>
        public BusbarInformationCollector(Document document, Element element)
        {
            doc = document;
            this.element = element;
        }

        /// <summary>
        /// Collects the electrical and neutral directions for each connector and the busbar parameter values of the element.
        /// </summary>
        /// <returns></returns>
        public BusbarElementInformationColletion ElementDirectionInformations()
        {
            BusbarElementInformationColletion busbarElementInformationColletion = new BusbarElementInformationColletion();

            //Find element connectors
            List<Connector> connectors = LineProps.ElementConnectors(element);

            //Set directions for all connectors.
            foreach (var refConnector in connectors)
            {
                try
                {
                    // The origin and the normal come from two separate geometry passes that use
                    // identical filters and the same distance rule. When the faces come back in
                    // the same order, both values belong to the same face. Every bag starts with
                    // IsCorrected set to false.
                    ElectricalDirectionBag electricalDirectionBag = new ElectricalDirectionBag() { IsCorrected = false, Connector = refConnector, ClosestDirectionOrigin = ClosestAreaOrigin(element, true, refConnector), Direction = ClosestAreaDirection(element, true, refConnector) };
                    NeutralDirectionBag neutralDirectionBag = new NeutralDirectionBag() { IsCorrected = false, Connector = refConnector, ClosestDirectionOrigin = ClosestAreaOrigin(element, false, refConnector), Direction = ClosestAreaDirection(element, false, refConnector) };
                    // Both bags are built before either is added. If any of the four searches
                    // fails, neither list gets an entry for this connector, so index i of
                    // ElectricalDirections and index i of NeutralDirections always refer to the
                    // same connector.
                    busbarElementInformationColletion.ElectricalDirections.Add(electricalDirectionBag);
                    busbarElementInformationColletion.NeutralDirections.Add(neutralDirectionBag);
                }
                catch (Exception E)
                {
                    // Shows the exception text and moves on to the next connector. The parameters
                    // and connected ids are still filled, and the method still returns normally.
                    MessageBox.Show("Hata : " + E.ToString());
                    continue;
                }
            }

            //Set all values that use busbar.
            busbarElementInformationColletion.ElementLookupParameters = new ElementLookupParameters()
            {
                Special_Edition_O = LineProps.GetParmeterValue<int>(doc, element, "Special edition O"),
                Special_Edition_C = LineProps.GetParmeterValue<int>(doc, element, "Special edition C"),
                Special_Edition_AO = LineProps.GetParmeterValue<int>(doc, element, "Special edition AO"),
                Special_Edition_AC = LineProps.GetParmeterValue<int>(doc, element, "Special edition AC"),
                NoutralValue = LineProps.GetParmeterValue<int>(doc, element, "Neutral inside"),
                ElectricalVal = LineProps.GetParmeterValue<int>(doc, element, "Electric current direction"),
                NominalCurrent = LineProps.GetParmeterValue<double>(doc, element, "EL_NominalCurrent"),
                Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc, element, "Elbow current direction"),
                O_Custom = LineProps.GetParmeterValue<double>(doc, element, "O custom"),
                C_Custom = LineProps.GetParmeterValue<double>(doc, element, "C custom"),
                AO_Custom = LineProps.GetParmeterValue<double>(doc, element, "AO custom"),
                AC_Custom = LineProps.GetParmeterValue<double>(doc, element, "AC custom"),
            };

            // The whole list is replaced by the one from LineProps. PositionNumber is never set
            // here, so it stays 0.
            busbarElementInformationColletion.ConnectedElementIds = LineProps.ConnectedElementIds(element);
            return busbarElementInformationColletion;
        }

        /// <summary>
        /// Determine the origin of the face, which works in Busbar line Data.
        /// 
        /// By factors specified in the Revit editor, we retrieve only the correct ones.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="workForWhat"></param>
        /// <param name="refConnector"></param>
        /// <returns></returns>
        private XYZ ClosestAreaOrigin(Element element, bool workForWhat, Connector refConnector)
        {
            // Stays the zero vector when no planar face inside a geometry instance has a matching
            // area.
            XYZ closestOrigin = new XYZ();
            double closestDistance = double.MaxValue; // Trick ensuring that the smallest value will always be returned.
            Options opt = new Options();
            // Uses default Options and reads the geometry again on every call. Each connector
            // therefore costs four geometry reads: two here and two in ClosestAreaDirection.
            GeometryElement geomElement = element.get_Geometry(opt);

            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                // Only solids nested in geometry instances are searched. GetInstanceGeometry
                // returns them already placed in model coordinates. Solids at the top level of the
                // geometry are skipped.
                if (geomInst != null)
                {
                    GeometryElement geomElemInst = geomInst.GetInstanceGeometry();
                    foreach (GeometryObject geomObjInst in geomElemInst)
                    {
                        Solid solid = geomObjInst as Solid;
                        if (solid != null)
                        {
                            foreach (Face f in solid.Faces)
                            {
                                PlanarFace pFace = f as PlanarFace;
                                if (pFace != null)
                                {
                                    // Rounding both the measured area and the reference to 12
                                    // decimals lets two values that differ only beyond the twelfth
                                    // decimal place compare as equal under ==.
                                    double currentFaceArea = Math.Round(f.Area, 12);
                                    // A workForWhat of true accepts only the direction area. A
                                    // value of false accepts either of the two neutral areas.
                                    bool pass = workForWhat ? (currentFaceArea == Math.Round(referanceFaceAreaDirection, 12)) : (currentFaceArea == Math.Round(referanceFaceAreaNeutral, 12) || currentFaceArea == Math.Round(referanceFaceAreaNeutralBlend, 12));
                                    if (pass)
                                    {
                                        XYZ currentOrigin = pFace.Origin;
                                        double distance = currentOrigin.DistanceTo(refConnector.Origin);
                                        // The strict less-than keeps the first face found when two
                                        // faces are equally close. For example, with matching
                                        // faces at distances 2.0 and 0.5, closestDistance goes
                                        // from MaxValue to 2.0 to 0.5, and the second face's
                                        // origin is returned.
                                        if (distance < closestDistance)
                                        {
                                            closestDistance = distance;
                                            closestOrigin = currentOrigin;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return closestOrigin;
        }

        /// <summary>
        /// Determines the direction of the face, which works in Busbar line Data.
        /// 
        /// By factors specified in the Revit editor, we retrieve only the correct ones.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="workForWhat"></param>
        /// <param name="refConnector"></param>
        /// <returns></returns>
        private XYZ ClosestAreaDirection(Element element, bool workForWhat, Connector refConnector)
        {
            // Runs the same search as ClosestAreaOrigin but records the winning face's FaceNormal
            // instead of its origin. The result is the zero vector when no face matches.
            XYZ closestDirection = new XYZ();
            double closestDistance = double.MaxValue; // Trick ensuring that the smallest value will always be returned.
            Options opt = new Options();
            GeometryElement geomElement = element.get_Geometry(opt);

            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst != null)
                {
                    GeometryElement geomElemInst = geomInst.GetInstanceGeometry();
                    foreach (GeometryObject geomObjInst in geomElemInst)
                    {
                        Solid solid = geomObjInst as Solid;
                        if (solid != null)
                        {
                            foreach (Face f in solid.Faces)
                            {
                                PlanarFace pFace = f as PlanarFace;
                                if (pFace != null)
                                {
                                    double currentFaceArea = Math.Round(f.Area, 12);
                                    bool pass = workForWhat ? (currentFaceArea == Math.Round(referanceFaceAreaDirection, 12)) : (currentFaceArea == Math.Round(referanceFaceAreaNeutral, 12) || currentFaceArea == Math.Round(referanceFaceAreaNeutralBlend, 12));
                                    if (pass)
                                    {
                                        XYZ currentOrigin = pFace.Origin;
                                        double distance = currentOrigin.DistanceTo(refConnector.Origin);
                                        if (distance < closestDistance)
                                        {
                                            closestDistance = distance;
                                            // The face is chosen because its origin is nearest the
                                            // connector; its orientation plays no part in the
                                            // choice.
                                            closestDirection = pFace.FaceNormal;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Callers store this vector in the Direction property of a bag without further checks.
            return closestDirection;
        }
    }

    /// <summary>
    /// Electrical-direction result for one connector. ElementDirectionInformations fills the
    /// connector, origin and direction, and leaves IsCorrected false.
    /// </summary>
    public class ElectricalDirectionBag
    {
        #region General
        // Geometric factor
        public bool IsCorrected { get; set; }
        public Connector Connector { get; set; }
        public XYZ ClosestDirectionOrigin { get; set; }
        public XYZ Direction { get; set; }
        #endregion
    }

    /// <summary>
    /// Has the same shape as ElectricalDirectionBag but is filled from faces that match one of the
    /// neutral reference areas.
    /// </summary>
    public class NeutralDirectionBag
    {
        #region General
        // Geometric factor
        public bool IsCorrected { get; set; }
        public Connector Connector { get; set; }
        public XYZ ClosestDirectionOrigin { get; set; }
        public XYZ Direction { get; set; }
        #endregion
    }

    /// <summary>
    /// Result of ElementDirectionInformations. Each direction list holds one entry per connector
    /// whose searches succeeded, in the order the connectors were returned.
    /// </summary>
    public class BusbarElementInformationColletion
    {
        #region Geometry
        // Collection of electrical directions for each connector.
        public List<ElectricalDirectionBag> ElectricalDirections = new List<ElectricalDirectionBag>();
        // Collection of neutral directions for each connector.
        public List<NeutralDirectionBag> NeutralDirections = new List<NeutralDirectionBag>();
        public List<ElementId> ConnectedElementIds = new List<ElementId>();
        #endregion
        // Contains specific parameters for looking up and configuring the element.
        public ElementLookupParameters ElementLookupParameters { get; set; }
        // Represents the position number associated with this item.
        public int PositionNumber { get; set; }
    }

    /// <summary>
    /// Contains settings or parameters required to determine the existence of an element in a specific context
    /// </summary>
    public class ElementLookupParameters
    {
        /// <summary>
        /// ElementDirectionInformations fills these four members together with the special edition
        /// and custom values. PositionNumberGenerator.GetInformation instead fills the dimensional
        /// members below, so each producer leaves the other's members at their defaults.
        /// </summary>
        public int NoutralValue { get; set; }
        public int ElectricalVal { get; set; }
        public double NominalCurrent { get; set; }
        public int Elbow_ElectricalVal { get; set; }

        #region Specific to PositionNumberGenerator.cs
        public int Special_Edition_C { get; set; }
        public int Special_Edition_O { get; set; }
        public int Special_Edition_AO { get; set; }
        public int Special_Edition_AC { get; set; }
        public double O_Custom { get; set; }
        public double C_Custom { get; set; }
        public double AC_Custom { get; set; }
        public double AO_Custom { get; set; }
        /// <summary>
        /// Filled only by PositionNumberGenerator.GetInformation, which substitutes an empty string
        /// for a null G_Mark.
        /// </summary>
        public double A { get; set; }
        public double A1 { get; set; }
        public double AO { get; set; }
        public double AC { get; set; }
        public double Angle1_Custom { get; set; }
        public double Angle2_Custom { get; set; }
        public double B { get; set; }
        public double B1 { get; set; }
        public double C { get; set; }
        public double H { get; set; }
        public double O_Dimen { get; set; }
        public double O_Dim { get; set; }
        public double C_Dimen { get; set; }
        public double C_Dim { get; set; }
        public double D_RotationAngle { get; set; }
        public string G_Mark { get; set; }
        #endregion
    }
    #endregion
}
