/*
 * Finds where two busbar elements meet and, for each element, which direction vector lies nearest
 * that meeting point. Closest_Connectors searches for a connector of the first element and a
 * connector of the second at the same location, and stores that pair in Connectors.
 * Closest_Electrical_Directions and Closest_Noutral_Directions read the stored pair, so they need
 * a successful Closest_Connectors call first. The LineProps lists they use are split in half:
 * entry i in the first half is a direction, and entry i in the second half is its point.
 * FindNearestElectricalPart_Direction applies the same nearest-point choice to one element and a
 * given connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Architecture;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms;


namespace Busbar_2025.Commands
{
    class Closest
    {
        Document doc;
        /// <summary>
        /// Both constructors only store the elements; nothing is computed until Closest_Connectors
        /// runs.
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
        Element Element_1 { get; set; }
        Element Element_2 { get; set; }
        /// <summary>
        /// Holds the pair found last: the first element's connector, then the second element's. The
        /// direction methods read First and Last of this list, and First throws when it is empty.
        /// </summary>
        List<Connector> Connectors = new List<Connector>();
        public List<Connector> Closest_Connectors()
        {
            List<Connector> First_Element_Connectors = LineProps.ElementConnectors(Element_1);
            List<Connector> Second_Element_Connectors = LineProps.ElementConnectors(Element_2);
            List<Connector> CloseConnectors = new List<Connector>();
            // Pairs are tried in order, every connector of the second element against connector i
            // of the first. The first match wins and both loops stop.
            for (int i = 0; i < First_Element_Connectors.Count(); i++)
            {
                bool breaker = false;
                for (int j = 0; j < Second_Element_Connectors.Count(); j++)
                {
                    try
                    {
                        // Line.CreateBound throws when its two points are closer than Revit's
                        // short-curve tolerance, so a throw here is treated as the two connectors
                        // coinciding. The line itself is discarded.
                        Line line4 = Line.CreateBound(First_Element_Connectors[i].Origin, Second_Element_Connectors[j].Origin);
                    }
                    catch (Exception)
                    {
                        breaker = true;

                        CloseConnectors.Add(First_Element_Connectors[i]);
                        CloseConnectors.Add(Second_Element_Connectors[j]);
                        break;
                    }
                }
                if (breaker)
                {
                    break;
                }
            }
            // The stored pair is replaced; if no connectors coincide, it becomes empty.
            Connectors.Clear();
            Connectors = CloseConnectors;
            return CloseConnectors;
        }
        public List<XYZ> Closest_Electrical_Directions()
        {
            List<XYZ> First_Element_Directions = LineProps.ElectricalDirections_And_Points(Element_1);
            List<XYZ> Second_Element_Directions = LineProps.ElectricalDirections_And_Points(Element_2);

            List<XYZ> New_First_Dir = new List<XYZ>();
            List<XYZ> New_Second_Dir = new List<XYZ>();
            List<XYZ> New_First_Point = new List<XYZ>();
            List<XYZ> New_Second_Point = new List<XYZ>();


            // This is integer division. With 6 entries, indices 0 to 2 are directions and 3 to 5
            // their points; with 7 entries, index 6 is never read.
            int value_1 = First_Element_Directions.Count() / 2;
            int value_2 = Second_Element_Directions.Count() / 2;

            for (int i = 0; i < value_1; i++)
            {
                New_First_Dir.Add(First_Element_Directions[i]);
            }
            for (int i = value_1; i < value_1 * 2; i++)
            {
                New_First_Point.Add(First_Element_Directions[i]);
            }
            for (int i = 0; i < value_2; i++)
            {
                New_Second_Dir.Add(Second_Element_Directions[i]);
            }
            for (int i = value_2; i < value_2 * 2; i++)
            {
                New_Second_Point.Add(Second_Element_Directions[i]);
            }


            List<XYZ> returnLists = new List<XYZ>();
            List<double> distanceFirst = new List<double>();
            for (int i = 0; i < New_First_Point.Count(); i++)
            {
                // Each point of the first element is measured from that element's connector in the
                // stored pair.
                distanceFirst.Add(LineProps.Distance(Connectors.First(), New_First_Point[i]));
            }
            // On a tie, IndexOf of Min picks the first nearest point, and the same index selects
            // the direction. Min throws if the element yields fewer than two entries.
            int getMinIndex_1 = distanceFirst.IndexOf(distanceFirst.Min());
            returnLists.Add(New_First_Dir[getMinIndex_1]);

            List<double> distanceSecond = new List<double>();
            for (int i = 0; i < New_Second_Point.Count(); i++)
            {
                // The second element is measured from Connectors.Last, its own connector in the
                // pair.
                distanceSecond.Add(LineProps.Distance(Connectors.Last(), New_Second_Point[i]));
            }
            int getMinIndex_2 = distanceSecond.IndexOf(distanceSecond.Min());
            returnLists.Add(New_Second_Dir[getMinIndex_2]);

            // Returns two vectors: the first element's chosen direction, then the second
            // element's.
            return returnLists;
        }
        /// <summary>
        /// Same selection as Closest_Electrical_Directions, applied to the lists from
        /// LineProps.NoutralDirections_And_Points.
        /// </summary>
        public List<XYZ> Closest_Noutral_Directions()
        {
            List<XYZ> First_Element_Directions = LineProps.NoutralDirections_And_Points(Element_1);
            List<XYZ> Second_Element_Directions = LineProps.NoutralDirections_And_Points(Element_2);

            List<XYZ> New_First_Dir = new List<XYZ>();
            List<XYZ> New_Second_Dir = new List<XYZ>();
            List<XYZ> New_First_Point = new List<XYZ>();
            List<XYZ> New_Second_Point = new List<XYZ>();


            int value_1 = First_Element_Directions.Count() / 2;
            int value_2 = Second_Element_Directions.Count() / 2;

            for (int i = 0; i < value_1; i++)
            {
                New_First_Dir.Add(First_Element_Directions[i]);
            }
            for (int i = value_1; i < value_1 * 2; i++)
            {
                New_First_Point.Add(First_Element_Directions[i]);
            }
            for (int i = 0; i < value_2; i++)
            {
                New_Second_Dir.Add(Second_Element_Directions[i]);
            }
            for (int i = value_2; i < value_2 * 2; i++)
            {
                New_Second_Point.Add(Second_Element_Directions[i]);
            }


            List<XYZ> returnLists = new List<XYZ>();
            List<double> distanceFirst = new List<double>();
            for (int i = 0; i < New_First_Point.Count(); i++)
            {
                distanceFirst.Add(LineProps.Distance(Connectors.First(), New_First_Point[i]));
            }
            int getMinIndex_1 = distanceFirst.IndexOf(distanceFirst.Min());
            returnLists.Add(New_First_Dir[getMinIndex_1]);

            List<double> distanceSecond = new List<double>();
            for (int i = 0; i < New_Second_Point.Count(); i++)
            {
                distanceSecond.Add(LineProps.Distance(Connectors.Last(), New_Second_Point[i]));
            }
            int getMinIndex_2 = distanceSecond.IndexOf(distanceSecond.Min());
            returnLists.Add(New_Second_Dir[getMinIndex_2]);

            return returnLists;
        }
        /// <summary>
        /// Static and independent of any stored pair. It measures from con.Origin and returns the
        /// direction whose matching point is nearest.
        /// </summary>
        public static XYZ FindNearestElectricalPart_Direction(Element element, Connector con)
        {
            List<XYZ> Element_Electrical_Directions = LineProps.ElectricalDirections_And_Points(element);
            List<XYZ> Exclusive_Directions = new List<XYZ>();
            List<XYZ> Exclusive_Directions_Points = new List<XYZ>();

            int value_1 = Element_Electrical_Directions.Count() / 2;

            for (int i = 0; i < value_1; i++)
            {
                Exclusive_Directions.Add(Element_Electrical_Directions[i]);
            }
            for (int i = value_1; i < value_1 * 2; i++)
            {
                Exclusive_Directions_Points.Add(Element_Electrical_Directions[i]);
            }

            List<double> distanceFirst = new List<double>();
            for (int i = 0; i < Exclusive_Directions_Points.Count(); i++)
            {
                distanceFirst.Add(LineProps.Distance(con.Origin, Exclusive_Directions_Points[i]));
            }
            // On a tie, the first nearest point wins; fewer than two entries make Min throw.
            int getMinIndex_1 = distanceFirst.IndexOf(distanceFirst.Min());
            return Exclusive_Directions[getMinIndex_1];
        }
    }
}
