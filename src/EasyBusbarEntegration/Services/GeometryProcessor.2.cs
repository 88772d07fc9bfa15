/*
 * Finds the neutral and direction faces of elbow family instances by matching face areas against
 * fixed reference values, then pairs those faces by distance. ElbowFaceDirectionValues turns an
 * instance's geometry into Data entries; each entry holds a face normal, a face origin and a flag
 * that is true for neutral and false for direction. CalculateDistanceFirstStep picks the neutral
 * and direction entries nearest to one connector point. CalculateDistance matches the entries of
 * two lists, pairing each flag only with the same flag. GetNeutralAndDirectionVectors runs a
 * two-instance pass through StreamWater's methods of the same names.
 */
#nullable disable
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Exceptions;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Services
{
    public class GeometryProcessor
    {
        /// <summary>
        /// Reference areas in the document's internal area units. A face counts only when its area
        /// equals one of them after both values are rounded to 12 decimal places, and either of the
        /// first two marks a neutral face.
        /// </summary>
        private static double referanceFaceAreaNeutral = 0.000845282515275903;
        private static double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        private static double referanceFaceAreaDirection = 0.00121720682199729;


        public static List<Data> ElbowFaceDirectionValues(FamilyInstance element)
        {
            List<Data> neutralAndDirectVectorsList1 = new List<Data>();
            Options options = new Options();
            // Default Options are used, and only GeometryInstance objects are searched, so solids
            // lying directly in the element's geometry are ignored.
            GeometryElement geometryElement = ((Element)element).get_Geometry(options);
            foreach (GeometryObject geometryObject in geometryElement)
            {
                GeometryInstance geometryInstance = geometryObject as GeometryInstance;
                if (geometryInstance == null)
                    continue;
                // GetInstanceGeometry returns the nested geometry already placed at the instance's
                // position, so face origins can be compared with model points.
                GeometryElement geometryElement1 = geometryInstance.GetInstanceGeometry();
                foreach (GeometryObject geometryObject1 in geometryElement1)
                {
                    if (geometryObject1 is Solid)
                    {
                        Solid solid = (Solid)geometryObject1;
                        foreach (Face face in solid.Faces)
                        {
                            BoundingBoxUV boundingBox = face.GetBoundingBox();
                            // The normal is sampled at the centre of the face's UV bounding box;
                            // faces that match are read as PlanarFace for their origin.
                            UV midPoint = (boundingBox.Max + boundingBox.Min) / 2;
                            XYZ neutralVector = face.ComputeNormal(midPoint).Normalize();

                            if (Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaNeutral, 12) || Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaNeutralBlend, 12))
                            {
                                PlanarFace planarNeutralFace = face as PlanarFace;                                
                                neutralAndDirectVectorsList1.Add(new Data(neutralVector, planarNeutralFace.Origin, true));
                            }
                            else if (Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaDirection, 12))
                            {
                                PlanarFace planarDirectFace = face as PlanarFace;
                                neutralAndDirectVectorsList1.Add(new Data(neutralVector, planarDirectFace.Origin, false));   
                            }
                        }
                    }
                }
            }

            return neutralAndDirectVectorsList1;
        }

        /// <summary>
        /// A kind with no entries comes back as null. An empty or null list, or a null point, is
        /// logged and returns (XYZ.Zero, XYZ.Zero) instead, so callers see two different empty
        /// results.
        /// </summary>
        public static (XYZ neutralVector, XYZ directVector) CalculateDistanceFirstStep(List<Data> dataList, XYZ connectorOrigin)
        {
            XYZ neutralVector = null;
            XYZ directVector = null;
            double minDistance = double.MaxValue;
            double minDistanceDirect = double.MaxValue;

            if (dataList == null || dataList.Count == 0 || connectorOrigin == null)
            {
                ErrorLogger.LogElementError(ErrorCode.GeometryProcessingFailed, "Invalid data provided to CalculateDistanceFirstStep", null, null, null, $"DataList count: {dataList?.Count ?? 0}, ConnectorOrigin: {connectorOrigin}");
                return (XYZ.Zero, XYZ.Zero);
            }

            try
            {
                foreach(Data data in dataList)
                {
                    double distance = data.origin.DistanceTo(connectorOrigin);

                    // Each kind keeps its own running minimum. With neutral entries 2 and 5 units
                    // away, the one at 2 wins; on a tie the earlier entry stays because the test
                    // is strict.
                    if(data.flag)
                    {
                        if (distance < minDistance)
                        {
                            neutralVector = data.vector;
                            minDistance = distance;
                        }
                    }
                    else
                    {
                        if (distance < minDistanceDirect)
                        {
                            directVector = data.vector;
                            minDistanceDirect = distance;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception in the loop is logged, and whatever vectors were found before it
                // are returned.
                ErrorLogger.LogElementError(ErrorCode.GeometryProcessingFailed, "Exception in CalculateDistanceFirstStep", null, null, ex, $"DataList count: {dataList.Count}");
            }

            return (neutralVector, directVector);
        }

        /// <summary>
        /// Child data is passed first and parent data second. The first four result entries are
        /// read as child neutral, child direct, parent neutral and parent direct, and a result
        /// shorter than four throws on indexing.
        /// </summary>
        public static (XYZ childNeutral, XYZ childDirect, XYZ parentNeutral, XYZ parentDirect) GetNeutralAndDirectionVectors(
            FamilyInstance parentInstance, FamilyInstance instance)
        {
            List<Data> elbowListParent = StreamWater.ElbowFaceDirectionValues(parentInstance);
            List<Data> elbowListChild = StreamWater.ElbowFaceDirectionValues(instance);
            List<XYZ> resultList = StreamWater.CalculateDistance(elbowListChild, elbowListParent);
            
            return (resultList[0], resultList[1], resultList[2], resultList[3]);
        }

        /// <summary>
        /// Compares every entry of dataFirst with every entry of dataLast, pairing neutral only
        /// with neutral and direction only with direction, and keeps the closest pair of each kind.
        /// The six result slots are: the neutral vectors from dataFirst and dataLast, the direction
        /// vectors from dataFirst and dataLast, then the dataLast and dataFirst origins of the
        /// closest direction pair. A slot stays null when no pair of that kind exists.
        /// </summary>
        public static List<XYZ> CalculateDistance(List<Data> dataLast, List<Data> dataFirst)
        {
            XYZ lastNeutral = null;
            XYZ firstNeutral = null;
            XYZ lastDirect = null;
            XYZ firstDirect = null;
            XYZ parentNeutralttOgin = null;
            XYZ childNeutralttOgin = null;
            double minDistance = double.MaxValue;
            double minDistanceDirect = double.MaxValue;

            foreach (Data dataF in dataFirst)
            {
                foreach (Data dataL in dataLast)
                {
                    if(dataF.flag && dataL.flag)
                    {
                        double distance = dataF.origin.DistanceTo(dataL.origin);

                        if (distance < minDistance)
                        {
                            lastNeutral = dataF.vector;
                            firstNeutral = dataL.vector;
                            minDistance = distance;
                        }
                    }
                    else if(!dataF.flag && !dataL.flag)
                    {
                        double distance = dataF.origin.DistanceTo(dataL.origin);

                        if (distance < minDistanceDirect)
                        {
                            lastDirect = dataF.vector;
                            firstDirect = dataL.vector;
                            childNeutralttOgin = dataF.origin;
                            parentNeutralttOgin = dataL.origin;
                            minDistanceDirect = distance;
                        }
                    }
                }
            }
            return new List<XYZ> { lastNeutral, firstNeutral, lastDirect, firstDirect, parentNeutralttOgin, childNeutralttOgin };
        }
    }
}
