/*
 * Holds per-element busbar data classes, a Closest helper that finds where two elements meet and
 * which direction each points at that meeting, and a simple heat formula. Closest stores the two
 * elements once, and Closest_Connectors finds a touching connector pair and keeps it in the
 * Connectors field. Both Closest_*_Directions methods then read that field, so Closest_Connectors
 * must run first on the same instance; otherwise Connectors is empty and First throws
 * InvalidOperationException. FindNearestElectricalPart_Direction is the static, single-element
 * form of the same nearest-point lookup, keyed on one given connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Plain data holder for one element's current, voltage, usage count and direction lists;
    /// UsageCount starts at 0, and the lists stay null until assigned.
    /// </summary>
    internal class Triple
    {
        public double Ampere { get; set; }  // In Ampere
        public ElementId ElementId { get; set; }
        public double Voltage { get; set; } // In Volts
        public int UsageCount { get; set; } = 0;
        public List<XYZ> Element_Noutral_Directions { get; set; }
        public List<XYZ> Element_Electrical_Directions { get; set; }
    }
    /// <summary>
    /// Plain data holder for per-element split state; Used starts false and UsageCount at 0, while
    /// the lists and single directions stay null until the caller sets them.
    /// </summary>
    internal class SplitHelper
    {
        public bool Used { get; set; } = false;
        public ElementId ElementId { get; set; }
        public int NoutralValue { get; set; }
        public int ElectricalVal { get; set; }
        public int Elbow_ElectricalVal { get; set; }
        public int UsageCount { get; set; } = 0;
        public int ConnectorCount { get; set; }
        public List<Connector> connectors { get; set; }
        public List<XYZ> Element_Noutral_Directions { get; set; }
        public List<XYZ> Element_Electrical_Directions { get; set; }
        public List<XYZ> Element_Electrical_Direction_Points { get; set; }
        public List<XYZ> Element_Noutral_Direction_Points { get; set; }
        public XYZ Element_Electrical_Direction { get; set; }
        public XYZ Element_Noutral_Direction { get; set; }
    }
    internal class Closest
    {
        private Element Element_1 { get; set; }
        private Element Element_2 { get; set; }
        Document doc;
        List<Connector> Connectors = new List<Connector>();

        /// <summary>
        /// Both constructors only store the two elements; no connectors are read until
        /// Closest_Connectors runs.
        /// </summary>
        public Closest(Document _doc, Element firstelement, Element secondelement)
        {
            doc = _doc;
            Element_1 = firstelement;
            Element_2 = secondelement;
        }
        public Closest(Document _doc, ElementId firstelement, ElementId secondelement)
        {
            doc = _doc;
            Element_1 = doc.GetElement(firstelement);
            Element_2 = doc.GetElement(secondelement);
        }

        /// <summary>
        /// Returns the first connector pair, one from each element, whose origins coincide, ordered
        /// as element 1's connector then element 2's, or an empty list if none touch.
        /// </summary>
        public List<Connector> Closest_Connectors()
        {
            List<Connector> connectors_1 = LineProps.ElementConnectors(Element_1);
            List<Connector> connectors_2 = LineProps.ElementConnectors(Element_2);

            List<Connector> closestdistance = new List<Connector>();


            for (int i = 0; i < connectors_1.Count(); i++)
            {
                bool closestfound = false;
                for (int o = 0; o < connectors_2.Count(); o++)
                {
                    try
                    {
                        // Line.CreateBound throws when the two points are closer than Revit's
                        // short-curve tolerance, so that exception serves as the test for
                        // coinciding origins; the created line itself is discarded.
                        Line line = Line.CreateBound(connectors_1[i].Origin, connectors_2[o].Origin);
                    }
                    catch (Exception)
                    {

                        closestfound = true;
                        closestdistance.Add(connectors_1[i]);
                        closestdistance.Add(connectors_2[o]);
                        break;
                    }
                }
                // Stops at the first match, so if several pairs touch, only the earliest in
                // connector order is kept.
                if (closestfound) { break; }
            }

            Connectors.Clear();
            // Stored so the direction methods can read the matched pair; an empty result is stored
            // too.
            Connectors = closestdistance;
            return closestdistance;
        }


        /// <summary>
        /// Reads each element's electrical list as directions in its first half and their matching
        /// points in its second half. For each element it returns the direction whose point is
        /// nearest that element's matched connector. For example, six items give three directions
        /// and three points, and if point 2 is closest, direction 2 is returned. An odd last item
        /// is dropped by the integer halving, and a list with fewer than two items makes Min throw.
        /// </summary>
        public List<XYZ> Closest_Electrical_Directions()
        {
            List<XYZ> direction_points_1 = LineProps.ElectricalDirections_And_Points(Element_1);
            List<XYZ> direction_points_2 = LineProps.ElectricalDirections_And_Points(Element_2);
            List<XYZ> point_directions_1 = new List<XYZ>();
            List<XYZ> point_directions_2 = new List<XYZ>();
            List<XYZ> points_1 = new List<XYZ>();
            List<XYZ> points_2 = new List<XYZ>();

            int totalcount1 = direction_points_1.Count() / 2;
            int totalcount2 = direction_points_2.Count() / 2;


            for (int i = 0; i < totalcount1; i++)
            {
                point_directions_1.Add(direction_points_1[i]);
            }

            for (int i = totalcount1; i < totalcount1 * 2; i++)
            {
                points_1.Add(direction_points_1[i]);
            }

            for (int i = 0; i < totalcount2; i++)
            {
                point_directions_2.Add(direction_points_2[i]);
            }

            for (int i = totalcount2; i < totalcount2 * 2; i++)
            {
                points_2.Add(direction_points_2[i]);
            }

            List<XYZ> closest_directions = new List<XYZ>();

            List<double> closestpoints_1 = new List<double>();
            for (int i = 0; i < points_1.Count(); i++)
            {
                // First is element 1's connector and Last is element 2's, in the order
                // Closest_Connectors added them.
                closestpoints_1.Add(LineProps.Distance(Connectors.First(), points_1[i]));
            }
            // IndexOf finds the first minimum, so ties go to the earlier point.
            int position1 = closestpoints_1.IndexOf(closestpoints_1.Min());
            closest_directions.Add(point_directions_1[position1]);

            List<double> closestpoints_2 = new List<double>();
            for (int i = 0; i < points_2.Count(); i++)
            {
                closestpoints_2.Add(LineProps.Distance(Connectors.Last(), points_2[i]));
            }
            int position2 = closestpoints_2.IndexOf(closestpoints_2.Min());
            closest_directions.Add(point_directions_2[position2]);


            return closest_directions;
        }

        /// <summary>
        /// Same nearest-point selection as the electrical version, applied to the neutral direction
        /// lists.
        /// </summary>
        public List<XYZ> Closest_Noutral_Directions()
        {
            List<XYZ> direction_points_1 = LineProps.NoutralDirections_And_Points(Element_1);
            List<XYZ> direction_points_2 = LineProps.NoutralDirections_And_Points(Element_2);
            List<XYZ> point_directions_1 = new List<XYZ>();
            List<XYZ> point_directions_2 = new List<XYZ>();
            List<XYZ> points_1 = new List<XYZ>();
            List<XYZ> points_2 = new List<XYZ>();

            int totalcount1 = direction_points_1.Count() / 2;
            int totalcount2 = direction_points_2.Count() / 2;


            for (int i = 0; i < totalcount1; i++)
            {
                point_directions_1.Add(direction_points_1[i]);
            }

            for (int i = totalcount1; i < totalcount1 * 2; i++)
            {
                points_1.Add(direction_points_1[i]);
            }

            for (int i = 0; i < totalcount2; i++)
            {
                point_directions_2.Add(direction_points_2[i]);
            }

            for (int i = totalcount2; i < totalcount2 * 2; i++)
            {
                points_2.Add(direction_points_2[i]);
            }

            List<XYZ> closest_directions = new List<XYZ>();

            List<double> closestpoints_1 = new List<double>();
            for (int i = 0; i < points_1.Count(); i++)
            {
                closestpoints_1.Add(LineProps.Distance(Connectors.First(), points_1[i]));
            }
            int position1 = closestpoints_1.IndexOf(closestpoints_1.Min());
            closest_directions.Add(point_directions_1[position1]);

            List<double> closestpoints_2 = new List<double>();
            for (int i = 0; i < points_2.Count(); i++)
            {
                closestpoints_2.Add(LineProps.Distance(Connectors.Last(), points_2[i]));
            }
            int position2 = closestpoints_2.IndexOf(closestpoints_2.Min());
            closest_directions.Add(point_directions_2[position2]);


            return closest_directions;
        }

        /// <summary>
        /// Splits one element's electrical list into directions and points the same way, and
        /// returns the direction whose point is nearest con's origin.
        /// </summary>
        public static XYZ FindNearestElectricalPart_Direction(Element element, Connector con)
        {
            List<XYZ> direction_points = LineProps.ElectricalDirections_And_Points(element);
            List<XYZ> point_directions = new List<XYZ>();
            List<XYZ> points = new List<XYZ>();
            int totalcount = direction_points.Count() / 2;

            for (int i = 0; i < totalcount; i++)
            {
                point_directions.Add(direction_points[i]);
            }
            for (int i = totalcount; i < totalcount * 2; i++)
            {
                points.Add(direction_points[i]);
            }

            List<double> closestpoints = new List<double>();
            for (int i = 0; i < points.Count(); i++)
            {
                closestpoints.Add(LineProps.Distance(con.Origin, points[i]));
            }
            int position = closestpoints.IndexOf(closestpoints.Min());

            return point_directions[position];
        }
    }
    public class HeatCalculator
    {
        /// <summary>
        /// Returns the Joule heat I²·R·t minus that heat divided by thermalCapacity·coolingRate.
        /// For example, current 10, resistance 0.01 and time 60 give 60; with a
        /// thermalCapacity·coolingRate of 4 the dissipated part is 15 and the result is 45. A zero
        /// product makes the division infinite, or NaN when the Joule heat is also zero.
        /// </summary>
        public static double CalculateHeat(double current, double resistance, double time, double thermalCapacity, double coolingRate)
        {
            double joulHeat = current * current * resistance * time;
            double dissipatedHeat = joulHeat / (thermalCapacity * coolingRate);

            return joulHeat - dissipatedHeat;
        }
    }
}
