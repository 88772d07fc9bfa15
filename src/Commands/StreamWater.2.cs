/*
 * Walks a connected run of Revit elements from a start element, following connectors and skipping
 * elements already on its visited list. Along the way it brings each family instance's Neutral
 * inside and Electric current direction parameters into line with the previous instance by
 * comparing face normals. Face data comes from solid faces recognised by area. Neutral faces and
 * direction faces of consecutive instances are paired by nearest origins, and when a pair's
 * normals differ, the parameter is toggled and the stored normals are flipped. Elements with three
 * connectors are queued as branch points, and Start resumes from their unvisited neighbours until
 * none remain. Parameter writes need an open transaction on the document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    internal class StreamWater
    {
        Element firstElement = null;
        private Element firstInstance = null;
        private Element _middleDuct;
        private readonly Document _document;

        /// <summary>
        /// Branch elements are queued in TModule in order found. Values and Values2 hold each
        /// branch's saved values at the same index. idSsProcess is the visited list.
        /// </summary>
        private List<ElementId> Elements = new List<ElementId>();
        private List<Element> TModule = new List<Element>();
        private List<ElementId> idSsProcess = new List<ElementId>();

        private List<int> Values = new List<int>();
        private List<int> Values2 = new List<int>();

        private int value = 1;
        private int value2 = 1;
        private int value3 = 1;

        /// <summary>
        /// Faces are recognised only when their area equals one of these values after both are
        /// rounded to 12 decimals.
        /// </summary>
        private static double referanceFaceAreaNeutral = 0.000845282515275903;
        private static double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        private static double referanceFaceAreaDirection = 0.00121720682199729;

        public StreamWater(Element _firstElement, Document _document)
        {
            // The static face cache is emptied so data from an earlier run is not reused.
            try { ElementData.datas.Clear(); } catch { }
            this._document = _document;
            firstElement = _firstElement;
        }

        public void Start()
        {
            idSsProcess.Add(firstElement.Id);
            while (true)
            {
                var t = TModProcces();
                if (t != null)
                {
                    TMod(t);
                }
                else
                {
                    // Nothing is queued. If more than one element has been visited, a walk has
                    // already run and every branch is exhausted. Otherwise this is the first pass,
                    // and the walk begins at the start element.
                    if (idSsProcess.Count > 1) return;
                    TMod(firstElement);
                }
                // The last walk left no branch queued, so there is nothing to resume.
                if (TModule.Count == 0)
                    return;
            }
        }

        /// <summary>
        /// Follows a chain from item until it reaches a three-connector element, which it returns,
        /// or a dead end, where it returns null. Each visited family instance is compared with the
        /// previous one.
        /// </summary>
        private Element TMod(Element item)
        {
            firstElement = item;
            while (true)
            {
                // Only elements whose runtime type is exactly FamilyInstance are checked. Ducts
                // and other elements are stepped through untouched.
                if (firstElement.GetType().Name == "FamilyInstance")
                {
                    if (firstInstance == null)
                    {
                        firstInstance = firstElement;
                        value = firstInstance.LookupParameter("Neutral inside").AsInteger();
                        value2 = firstInstance.LookupParameter("Electric current direction").AsInteger();
                        // The first instance's face data is stored without comparison and becomes
                        // the baseline for the next instance.
                        List<Data> data = ElbowFaceDirectionValues(firstInstance as FamilyInstance);
                        ElementData.datas.Add(firstInstance, data);
                    }
                    else
                    {
                        // The comparison must happen before firstInstance moves forward. Swapping
                        // these lines would compare the instance with itself.
                        CalculateNeutralAndDirection();
                        firstInstance = firstElement;
                    }
                }
                ConnectorSet con = Helper.GetConnectors(firstElement);
                // A three-connector element is a branch point. It is queued with the current
                // values and ends this walk, and its other outlets are picked up later through
                // TModProcces.
                if (con.Size.Equals(3))
                {
                    TModule.Add(firstElement);
                    Values.Add(value);
                    Values2.Add(value2);
                    idSsProcess.Add(firstElement.Id);
                    var result = firstElement;
                    return result;
                }
                else
                {
                    bool iscompleted = false;
                    // The walk steps to the first connected neighbour that is neither this element
                    // nor already visited. That neighbour is marked visited before the walk moves
                    // on.
                    foreach (Connector c1 in con)
                    {
                        if (c1.IsConnected)
                        {
                            ConnectorSet set = c1.AllRefs;
                            ConnectorSetIterator iter = set.ForwardIterator();
                            int result = 0;

                            while (iter.MoveNext())
                            {
                                Connector refConn = iter.Current as Connector;
                                if (firstElement.Id == refConn.Owner.Id) { continue; }
                                else
                                {
                                    foreach (ElementId id in idSsProcess)
                                    {
                                        if (refConn.Owner.Id == id)
                                            result = 1;
                                    }
                                    if (!(result == 1))
                                    {
                                        idSsProcess.Add(refConn.Owner.Id);
                                        firstElement = refConn.Owner;
                                        iscompleted = true;
                                        break;
                                    }
                                }
                            }
                            if (iscompleted)
                            {
                                break;
                            }
                        }
                    }
                    // Every connector is either free or leads only to visited elements, so the
                    // chain ends here.
                    if (!iscompleted)
                    {
                        Element result = null;
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first unvisited neighbour of the oldest queued branch. Branches with no
        /// unvisited neighbours left are dequeued, and null is returned once the queue is empty.
        /// </summary>
        private Element TModProcces()
        {
            while (true)
            {
                if (TModule.Count != 0)
                {
                    ConnectorSet Con = Helper.GetConnectors(TModule.First());
                    foreach (Connector C1 in Con)
                    {
                        if (C1.IsConnected)
                        {
                            ConnectorSet set = C1.AllRefs;
                            ConnectorSetIterator iter = set.ForwardIterator();
                            int result = 0;

                            while (iter.MoveNext())
                            {
                                Connector refConn = iter.Current as Connector;
                                ElementId id = refConn.Owner.Id;
                                if (id == TModule.First().Id)
                                { continue; }
                                else
                                {
                                    foreach (ElementId idd in idSsProcess)
                                    {
                                        if (id == idd)
                                            result = 1;
                                    }
                                    if (!(result == 1))
                                    {
                                        // firstInstance is reset to the branch element so that the
                                        // first instance on the new chain is compared with the
                                        // branch. The branch's saved values are restored at the
                                        // same time.
                                        firstInstance = TModule.First();
                                        value = Values.First();
                                        value2 = Values2.First();
                                        idSsProcess.Add(refConn.Owner.Id);
                                        var returnResult = refConn.Owner;
                                        return returnResult;
                                    }
                                }
                            }
                        }

                    }
                    try
                    {
                        // The three lists are dequeued together to keep them aligned by index.
                        TModule.Remove(TModule.First());
                        Values.RemoveAt(0);
                        Values2.RemoveAt(0);
                    }
                    catch (Exception ex)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    Element Result = null;
                    return Result;
                }
            }
        }

        private int NotSame()
        {
            Parameter param = firstElement.LookupParameter("Neutral inside");
            // Toggles the value: 1 becomes 0, and any other value, including 0, becomes 1. The
            // written value is returned.
            int result = param.AsInteger().Equals(1) ? 0 : 1;
            param.Set(result);
            return result;
        }
        private int NotSame(bool direction)
        {
            Parameter param = firstElement.LookupParameter("Electric current direction");
            int result = param.AsInteger().Equals(1) ? 0 : 1;
            param.Set(result);
            return result;
        }
        private int NotSame(XYZ lastDirection)
        {
            Parameter parameterCurrnetDirection = firstElement.LookupParameter("Electric current direction");
            Parameter parameterElbowDirection = firstElement.LookupParameter("Elbow current direction");
            // If the connector nearest the point has Id 2, current direction is set to 0 and the
            // method returns 1. If it has Id 1 or any other Id, current direction is set to 1 and
            // the method returns 2. For Ids 1 and 2, the return value is therefore the other
            // connector's Id. Elbow current direction is always reset to 0.
            Connector current = NearDirection(lastDirection);
            int result = 0;
            if (current.Id == 1)
            {
                parameterCurrnetDirection.Set(1);
                parameterElbowDirection.Set(0);
                result = 2;
            }
            else if (current.Id == 2)
            {
                parameterCurrnetDirection.Set(0);
                parameterElbowDirection.Set(0);
                result = 1;
            }
            else
            {
                parameterCurrnetDirection.Set(1);
                parameterElbowDirection.Set(0);
                result = 2;
            }
            return result;
        }

        private void CalculateNeutralAndDirection()
        {
            // Any exception is swallowed, leaving earlier parameter writes in place and storing no
            // data for this element. One example is a null vector when either element has no
            // matched neutral or direction face.
            try
            {
                List<Data> firstData = null, lastData = null;
                // Cached data is reused where it exists, and otherwise it is read from geometry.
                // The previous instance's list is only read, while the current element's list is
                // changed below and then stored.
                if (ElementData.GetElementData(firstInstance) == null) { lastData = ElbowFaceDirectionValues(firstInstance as FamilyInstance); }
                else { lastData = ElementData.GetElementData(firstInstance); }
                if (ElementData.GetElementData(firstElement) == null) { firstData = ElbowFaceDirectionValues(firstElement as FamilyInstance); }
                else { firstData = ElementData.GetElementData(firstElement); }
                bool assertion = false, assertion2 = false;
                // The arguments land reversed relative to the parameter names. Indexes 0 and 2 are
                // the previous instance's neutral and direction normals, 1 and 3 are the current
                // element's, and index 4 is the current element's matched direction-face origin.
                List<XYZ> distances = CalculateDistance(firstData, lastData);
                // Vectors are compared as text with each component formatted to eight decimals.
                // For example, (0,0,1) and (0,0,-1) give different strings, while normals that
                // differ only beyond the eighth decimal count as equal.
                string stringForNeutral = distances[0].X.ToString("0.00000000") + distances[0].Y.ToString("0.00000000") + distances[0].Z.ToString("0.00000000");
                string stringForNeutral2 = distances[1].X.ToString("0.00000000") + distances[1].Y.ToString("0.00000000") + distances[1].Z.ToString("0.00000000");
                string stringForDirection = distances[2].X.ToString("0.00000000") + distances[2].Y.ToString("0.00000000") + distances[2].Z.ToString("0.00000000");
                string stringForDirection2 = distances[3].X.ToString("0.00000000") + distances[3].Y.ToString("0.00000000") + distances[3].Z.ToString("0.00000000");
                if (stringForNeutral.Equals(stringForNeutral2)) assertion = true;

                // The neutral normals disagree. Every neutral normal of the current element is
                // reversed, so the stored data matches the toggled Neutral inside value.
                if (!assertion)
                {
                    for (int i = 0; i < firstData.Count; i++)
                    {
                        if (firstData[i].flag)
                            firstData[i].vector = new XYZ(firstData[i].vector.X * (-1), firstData[i].vector.Y * (-1), firstData[i].vector.Z * (-1));
                    }
                    NotSame();
                }

                if (stringForDirection.Equals(stringForDirection2)) assertion2 = true;

                if (!assertion2)
                {
                    ConnectorSet firstConnectorSet = Helper.GetConnectors(firstElement);
                    // An element with fewer than three connectors has its direction normals
                    // reversed and its current direction toggled.
                    if (firstConnectorSet.Size < 3)
                    {
                        for (int i = 0; i < firstData.Count; i++)
                        {
                            if (!firstData[i].flag)
                                firstData[i].vector = new XYZ(firstData[i].vector.X * (-1), firstData[i].vector.Y * (-1), firstData[i].vector.Z * (-1));
                        }
                        NotSame(false);
                    }
                    else
                    {
                        // On a three-connector element, the direction comes from the connector
                        // nearest the matched face origin. Only direction faces whose nearest
                        // connector differs from the returned Id are reversed.
                        int resultOfNear = NotSame(distances[4]);
                        for (int i = 0; i < firstData.Count; i++)
                        {
                            if (!firstData[i].flag && !(resultOfNear == NearDirection(firstData[i].origin).Id))
                            {
                                firstData[i].vector = new XYZ(firstData[i].vector.X * (-1), firstData[i].vector.Y * (-1), firstData[i].vector.Z * (-1));
                            }
                        }
                    }
                }
                ElementData.datas.Add(firstElement, firstData);
            }
            catch (Exception) { }
        }
        private Connector NearDirection(XYZ selected)
        {
            ConnectorSet firstConnectorSet = Helper.GetConnectors(firstElement);
            Connector result = null;
            // Strict less-than keeps the first connector on ties. An empty connector set returns
            // null.
            double Min = double.MaxValue;
            foreach (Connector item in firstConnectorSet)
            {
                double distance = item.Origin.DistanceTo(selected);
                if (distance < Min)
                {
                    result = item;
                    Min = distance;
                }
            }
            return result;
        }
        public static List<XYZ> CalculateDistance(List<Data> dataLast, List<Data> dataFirst)
        {
            XYZ vectorNeutral = null, vectorNeutral2 = null, vectorDirection = null,
                vectorDirection2 = null, originOfDirection = null, originOfDirection2 = null;
            // Two separate minimums are tracked: neutral faces pair only with neutral faces, and
            // direction faces only with direction faces. Mixed pairs are ignored, and entries stay
            // null when no pair of a kind exists.
            double Min = double.MaxValue, Min2 = double.MaxValue;
            foreach (Data item1 in dataFirst)
            {
                foreach (Data item2 in dataLast)
                {
                    if (item1.flag && item2.flag)
                    {
                        double distance = item1.origin.DistanceTo(item2.origin);
                        if (distance < Min)
                        {
                            vectorNeutral = item1.vector;
                            vectorNeutral2 = item2.vector;
                            Min = distance;
                        }
                    }
                    else if (!item1.flag && !item2.flag)
                    {
                        double distance = item1.origin.DistanceTo(item2.origin);
                        if (distance < Min2)
                        {
                            vectorDirection = item1.vector;
                            vectorDirection2 = item2.vector;
                            originOfDirection = item1.origin;
                            originOfDirection2 = item2.origin;
                            Min2 = distance;
                        }
                    }
                }
            }
            // The return order is: dataFirst neutral, dataLast neutral, dataFirst direction,
            // dataLast direction, then the dataLast origin before the dataFirst origin.
            return new List<XYZ>() { vectorNeutral, vectorNeutral2, vectorDirection, vectorDirection2, originOfDirection2, originOfDirection };
        }
        private void CreateDuct(XYZ bir)
        {
            try
            {
                // The first element in the duct-system category and the first level in the
                // document are used. With no level present, First throws and the dialog shows the
                // exception.
                List<ElementId> myAllDucts = new FilteredElementCollector(_document).OfCategory(BuiltInCategory.OST_DuctSystem).ToElementIds().ToList();
                ElementId id = myAllDucts.FirstOrDefault();
                Level l = new FilteredElementCollector(_document).OfClass(typeof(Level)).First() as Level;
                // The duct runs from the given point to the model origin, using the product type
                // chosen in ProductFormSelectedValues.
                Duct TDuct = Duct.Create(_document, id, ProductFormSelectedValues.ProductType.Id, l.Id, bir, new XYZ(0, 0, 0));
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        public static List<Data> ElbowFaceDirectionValues(FamilyInstance element)
        {
            List<Data> data = new List<Data>();
            Options op = new Options();
            GeometryElement gt = element.get_Geometry(op);
            foreach (GeometryObject obj in gt)
            {
                GeometryInstance gi = obj as GeometryInstance;
                // Geometry wrapped in a GeometryInstance is expanded into instance geometry, which
                // is in model coordinates. This lets normals and origins from different elements
                // be compared directly. Other objects are examined as they are.
                IEnumerable<GeometryObject> ge1 = gi != null ? (IEnumerable<GeometryObject>)gi.GetInstanceGeometry() : new[] { obj };
                foreach (GeometryObject obj2 in ge1)
                {
                    if (obj2 is Solid)
                    {
                        Solid solid = (Solid)obj2;
                        foreach (Face face in solid.Faces)
                        {
                            BoundingBoxUV bounbox = face.GetBoundingBox();
                            // The normal is taken at the centre of the face's UV bounding box and
                            // scaled to unit length.
                            UV uv = (bounbox.Max + bounbox.Min) / 2.0;
                            XYZ normal = face.ComputeNormal(uv).Normalize();
                            // Faces with either neutral area are marked true. A face with the
                            // direction area is marked false, and all other faces are ignored.
                            if (Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaNeutral, 12) || Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaNeutralBlend, 12))
                            {
                                PlanarFace pr1 = (face as PlanarFace);
                                data.Add(new Data(normal, pr1.Origin, true));
                            }
                            else if (Math.Round(face.Area, 12) == Math.Round(referanceFaceAreaDirection, 12)) 
                            {
                                PlanarFace pr1 = (face as PlanarFace);
                                data.Add(new Data(normal, pr1.Origin, false));
                            }
                        }
                    }
                }
            }
            return data;
        }

    }
    public class ElementData
    {
        /// <summary>
        /// A static map shared across runs. Lookups go through GetElementData, which matches
        /// entries by ElementId.
        /// </summary>
        public static IDictionary<Element, List<Data>> datas = new Dictionary<Element, List<Data>>();

        public static List<Data> GetElementData(Element element)
        {
            // Scans linearly and returns the first entry with the same Id, or null if none has it.
            foreach (var data in datas)
            {
                if (data.Key.Id == element.Id) 
                    return data.Value;
            }
            return null;
        }
    }

    /// <summary>
    /// Holds one recognised face. flag is true for a neutral face and false for a direction face,
    /// vector is the unit normal, and origin is the planar face origin. The vector is replaced when
    /// flipped.
    /// </summary>
    public class Data
    {
        public Data(XYZ _neutralVector, XYZ _origin, bool _flag)
        {
            vector = _neutralVector;
            origin = _origin;
            flag = _flag;
        }
        public bool flag { get; set; }
        public XYZ vector { get; set; }
        public XYZ origin { get; set; }
    }
}
