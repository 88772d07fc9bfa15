/*
 * Gathers, for one busbar element, a direction and a neutral reading for each of its connectors,
 * plus a set of its named parameters and the ids of connected elements. For each connector,
 * ElementDirectionInformations calls two private searches. They walk the element's instance
 * geometry and keep only planar faces whose area, rounded to 12 decimals, equals one of three
 * fixed reference values. Of those, they take the face closest to the connector origin and return
 * its origin or its normal. Results go into two parallel lists of bags inside a
 * BusbarElementInformationColletion.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Holds the document and element given at construction; every public result comes from that
    /// single element.
    /// </summary>
    public class BusbarInformationCollector
    {
        private Document doc;
        private Element element;

        /// <summary>
        /// Fixed targets compared against rounded face areas: the first two serve neutral mode, the
        /// third serves direction mode.
        /// </summary>
        private double referanceFaceAreaNeutral = 0.000845282515275903;
        private double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        private double referanceFaceAreaDirection = 0.00121720682199729;

        public BusbarInformationCollector(Document document, Element element)
        {
            this.doc = document;
            this.element = element;
        }

        /// <summary>
        /// Builds a fresh collection on each call; geometry is read twice per connector and per
        /// mode, so one connector costs four geometry walks.
        /// </summary>
        public BusbarElementInformationColletion ElementDirectionInformations()
        {
            BusbarElementInformationColletion theColletion = new BusbarElementInformationColletion();

            foreach (Connector connec in LineProps.ElementConnectors(element))
            {
                try
                {
                    ElectricalDirectionBag electricalBag = new ElectricalDirectionBag();
                    electricalBag.IsCorrected = false;
                    electricalBag.Connector = connec;
                    // The true flag selects faces matching referanceFaceAreaDirection; origin and
                    // direction use the same filter and the same tie rule, so they describe one
                    // face as long as geometry enumerates in the same order.
                    electricalBag.ClosestDirectionOrigin = ClosestAreaOrigin(element, true, connec);
                    electricalBag.Direction = ClosestAreaDirection(element, true, connec);
                    NeutralDirectionBag neutralBag = new NeutralDirectionBag();
                    neutralBag.IsCorrected = false;
                    neutralBag.Connector = connec;
                    // The false flag selects faces matching either neutral reference value.
                    neutralBag.ClosestDirectionOrigin = ClosestAreaOrigin(element, false, connec);
                    neutralBag.Direction = ClosestAreaDirection(element, false, connec);
                    // Both bags are added only after all four searches succeed, so index i in
                    // ElectricalDirections and NeutralDirections refers to the same connector.
                    theColletion.ElectricalDirections.Add(electricalBag);
                    theColletion.NeutralDirections.Add(neutralBag);
                }
                catch (Exception ex)
                {
                    // A failing connector is reported in a message box and skipped from both
                    // lists; the loop then continues with the next connector.
                    MessageBox.Show("Hata : " + ex.ToString());
                }
            }

            // Only these twelve properties are filled from parameters here; the other
            // ElementLookupParameters members keep their defaults (0 or null).
            theColletion.ElementLookupParameters = new ElementLookupParameters()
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
                AC_Custom = LineProps.GetParmeterValue<double>(doc, element, "AC custom")
            };

            // Connected element ids are stored as returned, with no deduplication.
            theColletion.ConnectedElementIds = LineProps.ConnectedElementIds(element);

            return theColletion;
        }

        /// <summary>
        /// Returns the origin of the qualifying planar face nearest to refConnector.Origin;
        /// workForWhat picks which reference areas qualify.
        /// </summary>
        private XYZ ClosestAreaOrigin(Element element, bool workForWhat, Connector refConnector) // workForWhat is like direction finder for SpecialEdition or Normal
        {
            XYZ closest_origin = new XYZ();
            // Starts at double.MaxValue so that the first qualifying face always wins the first
            // comparison.
            double minDistance = double.MaxValue;

            // Geometri seçenekleri ayarı
            Options geoOpt = new Options();

            // elementin geometrisinden yüz özelliklerini alıyorum
            foreach (GeometryObject obj in element.get_Geometry(geoOpt))
            {
                // İlk hiyerarşi geometry object is GEOMETRY INSTANCE
                if (obj is GeometryInstance)
                {
                    // Only solids nested inside a GeometryInstance are examined; solids returned
                    // directly at the top level of the element geometry are ignored.
                    GeometryInstance geoInstance = obj as GeometryInstance;
                    foreach (GeometryObject innerObj in geoInstance.GetInstanceGeometry())
                    {
                        // GEOMETRY INSTANCE at geometry object is SOLID
                        if (innerObj is Solid)
                        {
                            Solid solid = innerObj as Solid;

                            foreach (Face face in solid.Faces)
                            {
                                // SOLID at geometry object is PLANARFACE
                                if (face is PlanarFace)
                                {
                                    // Rounding both sides to 12 decimals turns the match into an
                                    // exact equality test; a face area that differs from the
                                    // reference beyond the twelfth decimal does not qualify.
                                    double areaRounded = Math.Round(face.Area, 12);

                                    // The conditional operator binds loosest: true tests only the
                                    // direction area, false tests neutral OR neutral-blend.
                                    // Example: with workForWhat false, a face whose rounded area
                                    // equals Math.Round(referanceFaceAreaNeutralBlend, 12)
                                    // qualifies.
                                    if (workForWhat == true ? areaRounded == Math.Round(referanceFaceAreaDirection, 12) : areaRounded == Math.Round(referanceFaceAreaNeutral, 12) || areaRounded == Math.Round(referanceFaceAreaNeutralBlend, 12))
                                    {
                                        PlanarFace planarFace = face as PlanarFace;

                                        // Ana Menuden secilen 1.element ile 2.element(ana ele bağlı dahil) bağlanım noktasi karşılaştırılması
                                        XYZ origin = planarFace.Origin;
                                        // Distance is measured from the plane's origin, not from
                                        // the face centroid, so the result depends on where Revit
                                        // places the PlanarFace origin.
                                        double distance = origin.DistanceTo(refConnector.Origin);


                                        // Denek mesafe en kısa bulunduğunda etc. winner bağlanmış değişkenlerin atanması
                                        if (distance < minDistance)
                                        {
                                            minDistance = distance;
                                            closest_origin = origin;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // If no face qualifies, this is XYZ(0,0,0), which callers cannot tell apart from a
            // real origin at zero.
            return closest_origin;
        }

        /// <summary>
        /// Same search as ClosestAreaOrigin but returns the winning face's normal instead of its
        /// origin.
        /// </summary>
        private XYZ ClosestAreaDirection(Element element, bool workForWhat, Connector refConnector) // workForWhat is like direction finder for SpecialEdition or Normal
        {
            XYZ closest_direction = new XYZ();
            double minDistance = double.MaxValue;

            // Geometri seçenekleri ayarı
            Options geoOpt = new Options();

            // elementin geometrisinden yüz özelliklerini alıyorum
            foreach (GeometryObject obj in element.get_Geometry(geoOpt))
            {
                // İlk hiyerarşi geometry object is GEOMETRY INSTANCE
                if (obj is GeometryInstance)
                {
                    GeometryInstance geoInstance = obj as GeometryInstance;
                    foreach (GeometryObject innerObj in geoInstance.GetInstanceGeometry())
                    {
                        // GEOMETRY INSTANCE at geometry object is SOLID
                        if (innerObj is Solid)
                        {
                            Solid solid = innerObj as Solid;

                            foreach (Face face in solid.Faces)
                            {
                                // SOLID at geometry object is PLANARFACE
                                if (face is PlanarFace)
                                {
                                    double areaRounded = Math.Round(face.Area, 12);

                                    if (workForWhat == true ? areaRounded == Math.Round(referanceFaceAreaDirection, 12) : areaRounded == Math.Round(referanceFaceAreaNeutral, 12) || areaRounded == Math.Round(referanceFaceAreaNeutralBlend, 12))
                                    {
                                        PlanarFace planarFace = face as PlanarFace;

                                        // Ana Menuden secilen 1.element ile 2.element(ana ele bağlı dahil) bağlanım noktasi karşılaştırılması
                                        double distance = planarFace.Origin.DistanceTo(refConnector.Origin);

                                        // Denek mesafe en kısa bulunduğunda etc. winner bağlanmış değişkenlerin atanması
                                        if (distance < minDistance)
                                        {
                                            minDistance = distance;
                                            // FaceNormal is a unit vector and reflects the face's
                                            // orientation in the instance geometry.
                                            closest_direction = planarFace.FaceNormal;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A zero vector here means no face matched the reference areas.
            return closest_direction;
        }
    }

    /// <summary>
    /// Result for one connector in direction mode; IsCorrected starts false in the collector.
    /// </summary>
    public class ElectricalDirectionBag
    {
        public bool IsCorrected { get; set; }
        public Connector Connector { get; set; }
        public XYZ ClosestDirectionOrigin { get; set; }
        public XYZ Direction { get; set; }
    }

    /// <summary>
    /// Same shape as ElectricalDirectionBag, filled by the neutral-area search.
    /// </summary>
    public class NeutralDirectionBag
    {
        public bool IsCorrected { get; set; }
        public Connector Connector { get; set; }
        public XYZ ClosestDirectionOrigin { get; set; }
        public XYZ Direction { get; set; }
    }

    /// <summary>
    /// Output of ElementDirectionInformations; the two direction lists are index-aligned by
    /// connector.
    /// </summary>
    public class BusbarElementInformationColletion
    {
        public ElementLookupParameters ElementLookupParameters { get; set; }
        /// <summary>
        /// Not set by the collector, so it stays 0 until assigned elsewhere.
        /// </summary>
        public int PositionNumber { get; set; }
        public List<ElectricalDirectionBag> ElectricalDirections = new List<ElectricalDirectionBag>();
        public List<NeutralDirectionBag> NeutralDirections = new List<NeutralDirectionBag>();
        public List<ElementId> ConnectedElementIds = new List<ElementId>();
    }

    public class ElementLookupParameters
    {
        // Directional Parameters
        public int NoutralValue {  get; set; }
        public int ElectricalVal { get; set; }
        public double NominalCurrent { get; set; }
        public int Elbow_ElectricalVal { get; set; }
        public int Special_Edition_C { get; set; }
        public int Special_Edition_O { get; set; }
        public int Special_Edition_AO { get; set; }
        public int Special_Edition_AC { get; set; }
        public double O_Custom { get; set; }
        public double C_Custom { get; set; }
        public double AC_Custom { get; set; }
        public double AO_Custom { get; set; }

        // O Section Parameters
        public double A { get; set; }
        /// <summary>
        /// These section members, through G_Mark, are not filled by BusbarInformationCollector.
        /// </summary>
        public double A1 { get; set; }

        // AO Section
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
    }
}
