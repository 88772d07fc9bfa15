/*
 * Reads face normals and origins from family instance geometry and pairs faces by distance to get
 * neutral and direction vectors. Faces are classified only by area: two reference areas mark
 * neutral faces (Data flag true), and a third marks direction faces (flag false).
 * CalculateDistanceFirstStep picks the nearest face of each kind to a connector origin.
 * CalculateDistance picks the closest same-kind face pair between two face lists.
 * GetNeutralAndDirectionVectors calls StreamWater's methods of the same names rather than the ones
 * here.
 */
using Autodesk.Revit.DB;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;

namespace Busbar_2025.EasyBusbarEntegration.Services
{
    public class GeometryProcessor
    {
        /// <summary>
        /// Areas are compared after rounding to 12 decimals, so a face must match to about 1e-12 in
        /// Revit internal area units; faces of any other area are skipped.
        /// </summary>
        private static readonly double referanceFaceAreaNeutral = 0.000845282515275903;
        private static readonly double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        private static readonly double referanceFaceAreaDirection = 0.00121720682199729;

        public static List<Data> ElbowFaceDirectionValues(FamilyInstance element)
        {
            List<Data> dataList = new List<Data>();
            Options options = new Options();
            
            // Uses default Options. Only GeometryInstance entries are walked, so solids at the top
            // level of the element's geometry are not read.
            GeometryElement geometryElement = element.get_Geometry(options);
            if (geometryElement != null)
            {
                foreach (GeometryObject geomObj in geometryElement)
                {
                    GeometryInstance geoInstance = geomObj as GeometryInstance;
                    if (geoInstance != null)
                    {
                        foreach (GeometryObject obj in geoInstance.GetInstanceGeometry())
                        {
                            if (obj is Solid)
                            {
                                Solid solid = obj as Solid;
                                
                                foreach (Face face in solid.Faces)
                                {
                                    BoundingBoxUV boundingBoxUV = face.GetBoundingBox();
                                    // The normal is taken at the centre of the face's UV bounding
                                    // box; for a planar face this equals the normal anywhere on
                                    // it.
                                    UV centerUV = (boundingBoxUV.Max + boundingBoxUV.Min) / 2;
                                    XYZ normal = face.ComputeNormal(centerUV).Normalize();
                                    
                                    if (Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaNeutral, 12) || Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaNeutralBlend, 12))
                                    {
                                        PlanarFace pface = face as PlanarFace;
                                        dataList.Add(new Data(normal, pface.Origin, true));
                                    }
                                    else if (Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaDirection, 12))
                                    {
                                        PlanarFace pface = face as PlanarFace;
                                        dataList.Add(new Data(normal, pface.Origin, false));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return dataList;
        }

        /// <summary>
        /// Picks the nearest neutral face and the nearest direction face to connectorOrigin
        /// independently. Invalid input returns (Zero, Zero). A list with no face of one kind
        /// returns null for that vector, and an exception returns whatever was found so far.
        /// </summary>
        public static (XYZ neutralVector, XYZ directionVector) CalculateDistanceFirstStep(List<Data> dataList, XYZ connectorOrigin)
        {
            XYZ neutralVector = null;
            XYZ directionVector = null;
            double shortestDistance = double.MaxValue;
            double shortestDistanceDirection = double.MaxValue;

            if (dataList == null || dataList.Count == 0 || connectorOrigin == null)
            {
                ErrorLogger.LogElementError(ErrorCode.InvalidGeometry, "Invalid data provided to CalculateDistanceFirstStep", null, null, null, $"DataList count: {dataList?.Count ?? 0}, ConnectorOrigin: {connectorOrigin}");
                return (XYZ.Zero, XYZ.Zero);
            }

            try
            {
                foreach (var item in dataList)
                {
                    double distance = item.origin.DistanceTo(connectorOrigin);
                    if (item.flag)
                    {
                        if (distance < shortestDistance)
                        {
                            neutralVector = item.vector;
                            shortestDistance = distance;
                        }
                    }
                    else
                    {
                        if (distance < shortestDistanceDirection)
                        {
                            directionVector = item.vector;
                            shortestDistanceDirection = distance;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.InvalidGeometry, "Exception in CalculateDistanceFirstStep", null, null, ex, $"DataList count: {dataList.Count}");
            }

            return (neutralVector, directionVector);
        }

        /// <summary>
        /// The parent's face list is passed as the second argument, and the first four entries of
        /// StreamWater.CalculateDistance's result are returned in order.
        /// </summary>
        public static (XYZ neutralVector, XYZ secondNeutralVector, XYZ directionVector, XYZ secondDirectionVector) GetNeutralAndDirectionVectors(FamilyInstance parentInstance, FamilyInstance instance)
        {
            List<Data> dataFirst = StreamWater.ElbowFaceDirectionValues(parentInstance);
            
            List<XYZ> data = StreamWater.CalculateDistance(StreamWater.ElbowFaceDirectionValues(instance), dataFirst);
            return (data[0], data[1], data[2], data[3]);
        }

        /// <summary>
        /// Compares every face of dataFirst with every same-kind face of dataLast and keeps the
        /// closest neutral pair and the closest direction pair; the strict &lt; keeps the earliest
        /// pair on ties. Returns six entries: the first and last neutral vectors, the first and
        /// last direction vectors, then dataLast's direction origin followed by dataFirst's.
        /// Entries stay null when no pair of that kind exists.
        /// </summary>
        public static List<XYZ> CalculateDistance(List<Data> dataLast, List<Data> dataFirst)
        {
            XYZ neutralVector1 = null;
            XYZ neutralVector2 = null;
            XYZ directionVector1 = null;
            XYZ directionVector2 = null;
            XYZ origin = null;
            XYZ origin2 = null;
            double shortestDistance = double.MaxValue;
            double shortestDistanceDirection = double.MaxValue;

            foreach (var dataPair in dataFirst)
            {
                foreach (var dataLastItem in dataLast)
                {
                    if (dataPair.flag && dataLastItem.flag)
                    {
                        //Compute Neutral Vector
                        double distance = dataPair.origin.DistanceTo(dataLastItem.origin);
                        if (distance < shortestDistance)
                        {
                            neutralVector1 = dataPair.vector;
                            neutralVector2 = dataLastItem.vector;

                            shortestDistance = distance;
                        }
                    }
                    else if (!dataPair.flag && !dataLastItem.flag)
                    {
                        //Compare Direction Vector
                        double distance = dataPair.origin.DistanceTo(dataLastItem.origin);
                        if (distance < shortestDistanceDirection)
                        {
                            directionVector1 = dataPair.vector;
                            directionVector2 = dataLastItem.vector;
                            origin = dataPair.origin;
                            origin2 = dataLastItem.origin;
                            shortestDistanceDirection = distance;
                        }
                    }
                }
            }

            return new List<XYZ> { neutralVector1, neutralVector2, directionVector1, directionVector2, origin2, origin };
        }
    }
}
