/*
 * Gathers what feeder placement needs about one duct element: its name, id, end points and unit
 * direction, reference level, width and height, and the neutral and electrical directions of the
 * busbar element connected to it. GetInformationOfDuct runs the steps in order, filling the name
 * and connector fields first because the later steps read them. Direction fields that find no
 * matching connector keep their zero-vector defaults.
 */
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.Commands.App.UI;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Busbar_2019_2020_2021.Commands
{
    public class RectangularDuctInformationCollector
    {
        private Document doc;
        private Element systemDuct;
        private string systemDuctName = null;
        private List<Connector> connectors = null;
        public RectangularDuctInformationCollector(Document doc, Element systemDuct)
        {
            this.doc = doc;
            this.systemDuct = systemDuct;
        }
        public RectangularDuctInformation GetInformationOfDuct()
        {
            GetNameOfSystemDuct();
            GetConnectorsOfDuct();
            RectangularDuctInformation newRectangularInfo = new RectangularDuctInformation();
            if (!string.IsNullOrEmpty(systemDuctName))
            {
                newRectangularInfo.Name = systemDuctName;
            }
            newRectangularInfo.Id = systemDuct.Id;
            // The first two connectors are taken as start and end, so the duct must expose at
            // least two, and their order sets the sign of Direction.
            newRectangularInfo.StartPoint = connectors[0].Origin;
            newRectangularInfo.EndPoint = connectors[1].Origin;
            // Direction is end minus start, normalized; for example a start of (0,0,0) and an end
            // of (10,0,0) give (1,0,0).
            newRectangularInfo.Direction = DirectionOfDuct(newRectangularInfo.StartPoint,newRectangularInfo.EndPoint);
            newRectangularInfo.Level = GetRefElementsLevel();
            FindClosestDirections(newRectangularInfo);
            GetDimensionProperties(newRectangularInfo);
            return newRectangularInfo;
        }
        private void GetDimensionProperties(RectangularDuctInformation ductInformation)
        {
            ductInformation.Height = LineProps.GetParmeterValue<double>(doc, systemDuct, CommonParameters.Height);
            ductInformation.Width = LineProps.GetParmeterValue<double>(doc, systemDuct, CommonParameters.Width);
        }
        private void GetNameOfSystemDuct()
        {
            systemDuctName = this.systemDuct.Name;
        }
        private void GetConnectorsOfDuct()
        {
            connectors = systemDuct.ElementConnectors();
        }
        private XYZ DirectionOfDuct(XYZ startPoint, XYZ endPoint)
        {
            XYZ difference = endPoint - startPoint;
            XYZ normalizedDifference = difference.Normalize();
            return normalizedDifference;
        }
        private void FindClosestDirections(RectangularDuctInformation ductInformation)
        {
            // Only the first connected element is used, and it is read as a busbar element whose
            // direction data is matched below.
            Element celectricalElement = systemDuct.ConnectedElements().FirstOrDefault();
            List<Connector> connectors1 = celectricalElement.ElementConnectors();
            List<Connector> connectors2 = systemDuct.ElementConnectors();

            Connector connector1 = null;


            // Finds the duct connector linked to any connector of that element; the two breaks
            // stop at the first match.
            for (int i = 0; i < connectors2.Count; i++)
            {
                for (int j = 0; j < connectors1.Count; j++)
                {
                    if (connectors2[i].IsConnectedTo(connectors1[j]))
                    {
                        connector1 = connectors2[i];
                        break;
                    }
                }
                if (connector1 != null)
                {
                    break;
                }
            }
            BusbarInformationCollector busbarInformationCollector = new BusbarInformationCollector(this.doc, celectricalElement);
            BusbarElementInformationColletion busbarElementProperty = busbarInformationCollector.ElementDirectionInformations();
           


            // Direction entries are matched to that connector by origin within Revit's
            // almost-equal tolerance, and the first match of each kind is kept.
            foreach (ElectricalDirectionBag item in busbarElementProperty.ElectricalDirections)
            {
                if (item.Connector.Origin.IsAlmostEqualTo(connector1.Origin))
                {
                    ductInformation.closestElectricalDirection = item.Direction;
                    break;
                }
            }
            foreach (NeutralDirectionBag item in busbarElementProperty.NeutralDirections)
            {
                if (item.Connector.Origin.IsAlmostEqualTo(connector1.Origin))
                {
                    ductInformation.closestNeutralDirection = item.Direction;
                    break;
                }
            }
        }
        private Level GetRefElementsLevel()
        {
            Level level = null;
            try
            {
                Parameter parameter = systemDuct.LookupParameter(CommonParameters.RefLevel);
                string levelName = parameter.AsValueString();
                // The level is found by comparing the parameter's displayed text with each level
                // name, taking the first exact match.
                List<Level> levels = new FilteredElementCollector(this.doc).OfClass(typeof(Level)).Cast<Level>().ToList();
                if (!string.IsNullOrEmpty(parameter.AsValueString()))
                {
                    foreach (var l in levels)
                    {
                        if (l.Name.Equals(levelName))
                        {
                            level = l;
                            break;
                        }
                    }
                }
            }
            catch
            {
                level = null;
            }
            return level;
        }
    }
    /// <summary>
    /// Plain data holder filled by the collector and read by STDFeederGenerator, which may replace
    /// its Level.
    /// </summary>
    public class RectangularDuctInformation
    {
        public Autodesk.Revit.DB.Level Level;
        public string Name = string.Empty;
        public ElementId Id = null;
        public XYZ StartPoint = new XYZ();
        public XYZ EndPoint = new XYZ();
        public XYZ Direction = new XYZ();
        public XYZ closestNeutralDirection = new XYZ();
        public XYZ closestElectricalDirection = new XYZ();
        public double Width = 0,Height = 0;
    }
}
