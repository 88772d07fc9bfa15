/*
 * Walks a run of connected MEP elements from a starting element and aligns each family instance's
 * "Neutral inside" and "Electric current direction" with the previous instance. Start drives TMod,
 * which steps to unvisited connector neighbours and stops at any three-connector element, queuing
 * it in TModule; TModProcces later returns the queued elements' remaining unvisited neighbours so
 * every branch is walked. For each instance, ElbowFaceDirectionValues finds marker faces by area
 * and CalculateNeutralAndDirection compares their normals with the previous instance's, toggling
 * parameters and stored normals where they differ. Corrected face data is cached in the static
 * ElementData.datas; the Parameter.Set calls need a transaction opened by the caller.
 */
using System;
using Autodesk.Revit.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Busbar_2025.UserForms;

namespace Busbar_2025.Commands
{
    internal class StreamWater
    {
        /// <summary>
        /// Element currently reached by the walk; TMod advances it, and NotSame and NearDirection
        /// read and write its parameters and connectors.
        /// </summary>
        private Autodesk.Revit.DB.Element firstElement;
        /// <summary>
        /// Last family instance processed, which the next instance is compared with; TModProcces
        /// resets it to the queued element before a branch is walked.
        /// </summary>
        private Autodesk.Revit.DB.Element firstInstance;
        private Autodesk.Revit.DB.Element middleDuct;

        private List<Autodesk.Revit.DB.ElementId> elements = new List<Autodesk.Revit.DB.ElementId>();
        /// <summary>
        /// Three-connector elements whose branches are still being walked, used first in first out;
        /// values and values2 hold, at the same index, the parameter values current when each
        /// element was queued.
        /// </summary>
        private List<Autodesk.Revit.DB.Element> TModule = new List<Autodesk.Revit.DB.Element>();
        /// <summary>
        /// Ids already reached by the walk; a neighbour listed here is not entered again, which
        /// prevents walking back along the run.
        /// </summary>
        private List<Autodesk.Revit.DB.ElementId> idSsProcess = new List<Autodesk.Revit.DB.ElementId>();
        private List<int> values = new List<int>();
        private List<int> values2 = new List<int>();

        private Document document;

        private int value = 1;
        private int value2 = 1;
        private int value3 = 1;
        /// <summary>
        /// Clears the shared face-data cache so data from an earlier walk is not compared with this
        /// one; any exception from the clear is ignored.
        /// </summary>
        public StreamWater(Autodesk.Revit.DB.Element _firstElement, Document _document)
        {
            try
            {
                ElementData.datas.Clear();
            }
            catch { }

            document = _document;
            firstElement = _firstElement;
            
        }
        /// <summary>
        /// On the first pass the queue is empty, so TModProcces returns null and the walk begins at
        /// the starting element. TModProcces returns null only once the queue is empty, which is
        /// also what ends the loop.
        /// </summary>
        public void Start() 
        {
            idSsProcess.Add(firstElement.Id);
            var started = false;
            do
            {
                var element = TModProcces();
                if (element != null)
                {
                    TMod(element);
                }
                else if (!started)
                {
                    TMod(firstElement);
                }
                started = true;
            } while (TModule.Count !=0);
        }
        /// <summary>
        /// Walks one unbranched run from item, one element per outer iteration, moving to the first
        /// connected unvisited neighbour found. Returns the element after queuing it when it has
        /// exactly three connectors, or null when no unvisited neighbour remains.
        /// </summary>
        private Autodesk.Revit.DB.Element TMod(Autodesk.Revit.DB.Element item)
        {
            firstElement = item;
            bool steppedToNext;

            do 
            {
                // Only family instances carry the parameters and marker faces; other elements are
                // passed through unchanged.
                if (firstElement.GetType().Name == "FamilyInstance")
                {
                    // The first instance of the whole walk is the reference: its parameter values
                    // are taken as they are and its face data is cached without comparison.
                    if(firstInstance == null)
                    {
                        firstInstance = firstElement;
                        value = firstInstance.LookupParameter("Neutral inside").AsInteger();
                        value2 = firstInstance.LookupParameter("Electric current direction").AsInteger();
                        var _data = ElbowFaceDirectionValues(firstInstance as FamilyInstance);
                        ElementData.datas.Add(firstInstance, _data);                    
                    }
                    else 
                    {                        
                        // Later instances are aligned with the previous one before they become the
                        // new reference.
                        CalculateNeutralAndDirection();
                        firstInstance = firstElement;
                    }                    
                }
                
                var c = Helper.GetConnectors(firstElement);
                // A three-connector element ends this run; it is marked visited and queued with
                // the current values so its other branches are walked later.
                if (c.Size.Equals(3))
                {
                    TModule.Add(firstElement);
                    values.Add(value);
                    values2.Add(value2);
                    idSsProcess.Add(firstElement.Id);
                    return firstElement;
                }

                steppedToNext = false;                   
                foreach (Connector connector in c)
                {
                    if (connector.IsConnected) 
                    {
                        var connectorSetIterator = connector.AllRefs.ForwardIterator();
                                         
                        var alreadyVisited = 0; 
                        while (connectorSetIterator.MoveNext())
                        {
                            var connection = connectorSetIterator.Current as Autodesk.Revit.DB.Connector;                           
                            // References back to the element itself are skipped.
                            if (firstElement.Id == connection.Owner.Id)                                                                    
                                continue;
                            
                            foreach (var id in idSsProcess)
                            {
                                if (connection.Owner.Id == id)
                                    alreadyVisited = 1;                                
                            }                            
                            
                            // The first unvisited neighbour wins and both loops are left, so each
                            // outer iteration moves exactly one step; steppedToNext repeats the
                            // outer loop on the new element.
                            if (alreadyVisited != 1) 
                            {
                                idSsProcess.Add(connection.Owner.Id);
                                firstElement = connection.Owner;
                                steppedToNext = true;                                                                                    
                                break;
                            }                                                    
                        }
                        if (steppedToNext)                        
                            break;                                                   
                    }
                }                           
            } while (steppedToNext);
            return null;
        }    
        /// <summary>
        /// Takes the oldest queued element and returns its first unvisited neighbour. Before
        /// returning, it restores firstInstance, value and value2 to their state when that element
        /// was queued, so the branch is compared against it. The queued element stays until it has
        /// no unvisited neighbour left; then it and its saved values are removed and the next one
        /// is tried.
        /// </summary>
        private Autodesk.Revit.DB.Element TModProcces()
        {
            while (true)
            {
                if (TModule.Count == 0)
                    break;

                var c = Helper.GetConnectors(TModule.First());

                foreach (Connector connector in c)
                {
                    if (connector.IsConnected)
                    {
                        var connectorSetIterator = connector.AllRefs.ForwardIterator();

                        var alreadyVisited = 0;

                        while (connectorSetIterator.MoveNext())
                        {
                            var connection = connectorSetIterator.Current as Autodesk.Revit.DB.Connector;
                            var val = connection.Owner.Id;

                            if (val == TModule.First().Id)
                                continue;

                            foreach (var id in idSsProcess)
                            {
                                if (val == id)
                                    alreadyVisited = 1;                                
                            }
                            if (alreadyVisited != 1)
                            {
                                firstInstance = TModule.First();
                                value = values.First();
                                value2 = values2.First();
                                idSsProcess.Add(connection.Owner.Id);
                                return connection.Owner;
                            }                           
                        }
                    }
                }
                try
                {
                    // Removing from all three lists together keeps them index-aligned; an
                    // exception is shown in a dialog and the loop goes on.
                    TModule.Remove(TModule.First());
                    values.RemoveAt(0);
                    values2.RemoveAt(0);
                }
                catch (Exception exc)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), exc.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            return null;
        }        
        /// <summary>
        /// Toggles "Neutral inside" on the current element: 1 becomes 0 and any other value becomes
        /// 1; the new value is returned.
        /// </summary>
        private int NotSame()
        {
            var param = firstElement.LookupParameter("Neutral inside");
            var value = param.AsInteger().Equals(1) ? 0 : 1;
            param.Set(value);
            return value;
        }
        /// <summary>
        /// Same toggle for "Electric current direction"; the bool only selects this overload and
        /// its value is not read.
        /// </summary>
        private int NotSame(bool direction)
        {
            var param = firstElement.LookupParameter("Electric current direction");
            var value = param.AsInteger().Equals(1) ? 0 : 1;
            param.Set(value);
            return value;
        }
        /// <summary>
        /// Picks the current element's connector nearest to the point. Connector Id 2 sets
        /// direction 0 and returns 1; Id 1 or any other Id sets direction 1 and returns 2. "Elbow
        /// current direction" is set to 0 in every case.
        /// </summary>
        private int NotSame(XYZ lastDirection) 
        {
            var paramDirection = firstElement.LookupParameter("Electric current direction");
            var paramElbow = firstElement.LookupParameter("Elbow current direction");            
            var direction = NearDirection(lastDirection);
            var value = 0;

            if (direction.Id == 1)
            {
                paramDirection.Set(1);
                paramElbow.Set(0);
                value = 2;
            }
            else if (direction.Id == 2)
            {
                paramDirection.Set(0);
                paramElbow.Set(0);
                value = 1;
            }
            else
            {
                paramDirection.Set(1);
                paramElbow.Set(0);
                value = 2;
            }
            return value;
        }
        /// <summary>
        /// Reference face areas in the model's internal units; ElbowFaceDirectionValues records
        /// faces whose area equals one of these after rounding to 12 decimals, the first two as
        /// flagged and the third as unflagged.
        /// </summary>
        static double referanceFaceAreaNeutral = 0.000845282515275903;
        static double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        static double referanceFaceAreaDirection = 0.00121720682199729;
        /// <summary>
        /// Compares the current element with firstInstance using marker faces taken from the cache
        /// or computed from geometry. Normals are compared as strings of their coordinates
        /// formatted to 8 decimals, so they match only when all three coordinates agree to that
        /// precision. Each mismatch toggles a parameter on the current element and negates the
        /// matching normals, so the cached data agrees with the new parameter values.
        /// </summary>
        private void CalculateNeutralAndDirection()
        {
            try 
            {
                List<Data> elementFirst;
                List<Data> elementLast;
                                          
                if (ElementData.GetElementData(firstInstance) == null)
                {                                        
                    elementLast = ElbowFaceDirectionValues(firstInstance as FamilyInstance);                    
                }
                else
                {
                    elementLast = ElementData.GetElementData(firstInstance);                    
                }
                
                if (ElementData.GetElementData(firstElement) == null)
                {                                        
                    elementFirst = ElbowFaceDirectionValues(firstElement as FamilyInstance);                    
                }
                else
                {
                    elementFirst = ElementData.GetElementData(firstElement);
                    
                }
                
                var firstMatches = false;
                var secondMatches = false;

                // The current element is passed first, so the entries are: 0 and 1 are the
                // previous and current flagged normals of the closest flagged pair. 2 and 3 are
                // the previous and current unflagged normals, and 4 and 5 the current and previous
                // unflagged origins, of the closest unflagged pair. If either element lacks a face
                // of a kind, those entries are null, the formatting throws and the catch reports
                // it without caching data.
                var vectorsAndPoints = CalculateDistance(elementFirst, elementLast);
                
                var first = vectorsAndPoints[0].X.ToString("0.00000000") + vectorsAndPoints[0].Y.ToString("0.00000000") + vectorsAndPoints[0].Z.ToString("0.00000000");
                var directionFirst = vectorsAndPoints[1].X.ToString("0.00000000") + vectorsAndPoints[1].Y.ToString("0.00000000") + vectorsAndPoints[1].Z.ToString("0.00000000");

                var directionSecond = vectorsAndPoints[2].X.ToString("0.00000000") + vectorsAndPoints[2].Y.ToString("0.00000000") + vectorsAndPoints[2].Z.ToString("0.00000000");
                var second = vectorsAndPoints[3].X.ToString("0.00000000") + vectorsAndPoints[3].Y.ToString("0.00000000") + vectorsAndPoints[3].Z.ToString("0.00000000");

                if (first.Equals(directionFirst))                                                    
                    firstMatches = true;

                // Example: a previous flagged normal (0,1,0) and a current one (0,-1,0) give
                // different strings, so every flagged normal of the current element is negated and
                // "Neutral inside" is toggled.
                if (!firstMatches) 
                {
                    for (int i = 0; i < elementFirst.Count; i++)
                    {
                        if (elementFirst[i].flag)
                            elementFirst[i].vector = new XYZ(elementFirst[i].vector.X * -1, elementFirst[i].vector.Y * -1, elementFirst[i].vector.Z * -1);
                    }
                    NotSame();
                }

                if (directionSecond.Equals(second))
                    secondMatches = true;
                
                if (!secondMatches) 
                {
                    var firstConnectors = Helper.GetConnectors(firstElement);
                    
                    // With fewer than three connectors, every unflagged normal is negated and the
                    // direction toggled.
                    if (firstConnectors.Size < 3)
                    {                                                           
                        for (int i = 0; i < elementFirst.Count; i++)
                        {
                            if (!elementFirst[i].flag)
                                elementFirst[i].vector = new XYZ(elementFirst[i].vector.X * -1, elementFirst[i].vector.Y * -1, elementFirst[i].vector.Z * -1);
                        }                                              
                        NotSame(false);
                    }                     
                    else
                    {
                        // For a three-connector element, the direction comes from the connector
                        // nearest its own closest unflagged face. Unflagged normals are then
                        // negated unless their origin is nearest the connector whose Id equals the
                        // result. Example: a result of 2 keeps the faces nearest connector 2 and
                        // negates those nearest connectors 1 or 3.
                        var result = NotSame(vectorsAndPoints[4]);
                        for (int i = 0; i < elementFirst.Count; i++)
                        {
                            if (!elementFirst[i].flag)
                                if (result != (NearDirection(elementFirst[i].origin).Id))                                                                
                                    elementFirst[i].vector = new XYZ(elementFirst[i].vector.X * -1, elementFirst[i].vector.Y * -1, elementFirst[i].vector.Z * -1);
                        }
                    }                    
                }                                                         
                // Caches the corrected data for the next comparison; Dictionary.Add throws if this
                // element is already a key, and the catch then reports it.
                ElementData.datas.Add(firstElement, elementFirst);
            }            
            catch (Exception exc) 
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), exc.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }                        
        }
        /// <summary>
        /// Linear scan for the current element's connector closest to the point; null when it has
        /// no connectors, and the first of equally close connectors is kept.
        /// </summary>
        private Autodesk.Revit.DB.Connector NearDirection(XYZ selected) 
        {
            var element = Helper.GetConnectors(firstElement);
            Autodesk.Revit.DB.Connector nearestConnector = null;
            double minDistance = double.MaxValue;
            
            foreach (Autodesk.Revit.DB.Connector connector in element)
            {
                var distance = connector.Origin.DistanceTo(selected);
                
                if (distance < minDistance)
                {
                    nearestConnector = connector;
                    minDistance = distance;
                }
            }

            return nearestConnector;
        }
        /// <summary>
        /// Pairs faces only with faces of the same kind and keeps, for each kind, the pair whose
        /// origins are closest. The outer loop runs over the second argument, whose values end up
        /// at indexes 0, 2 and 5.
        /// </summary>
        public static List<XYZ> CalculateDistance(List<Data> dataLast, List<Data> dataFirst) 
        {
            Autodesk.Revit.DB.XYZ _dataFaceVectors = null;
            Autodesk.Revit.DB.XYZ _neutralFaceVectors = null;
            
            XYZ _dataVectors = null;
            XYZ _neutralVectors = null;

            XYZ _dataOrigin = null;
            XYZ _neutralOrigin = null;

            double minDistance = double.MaxValue;
            double minDistance2 = double.MaxValue;

            foreach (var elementFirst in dataFirst)
            {
                foreach (var elementLast in dataLast)
                {
                    if (elementFirst.flag && elementLast.flag)
                    {
                        var distance = elementFirst.origin.DistanceTo(elementLast.origin);
                        if (distance < minDistance)
                        {
                            _neutralVectors = elementFirst.vector;
                            _dataVectors = elementLast.vector;
                            minDistance = distance;
                        }
                    }
                    else if(!elementFirst.flag && !elementLast.flag)
                    {
                        var distance = elementFirst.origin.DistanceTo(elementLast.origin);
                        if (distance < minDistance2)
                        {
                            _neutralFaceVectors = elementFirst.vector;
                            _dataFaceVectors = elementLast.vector;
                            _neutralOrigin = elementFirst.origin;
                            _dataOrigin = elementLast.origin;
                            minDistance2 = distance;
                        }
                    }                    
                }
            }
            return new List<XYZ> { _neutralVectors, _dataVectors, _neutralFaceVectors, _dataFaceVectors, _dataOrigin, _neutralOrigin};
        }        
        /// <summary>
        /// Creates a duct from point to the model origin, using the first duct-system element
        /// found, the product type chosen in the product form and the first level. It changes the
        /// model, so a transaction must be open; failures are shown in a dialog.
        /// </summary>
        private void CreateDuct(XYZ point)
        {
            try
            {
                var id = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_DuctSystem).ToElementIds().ToList().FirstOrDefault();
                var level = new FilteredElementCollector(document).OfClass(typeof(Level)).First() as Level;
                
                Duct.Create(document, id, ProductFormSelectedValues.ProductType.Id, level.Id, point, new XYZ(0, 0, 0));
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// Reads every solid in the instance geometry, expanding geometry instances, and takes each
        /// face's normal at the centre of its UV bounding box. Only faces whose area matches a
        /// reference area are kept, with their normal, planar origin and kind flag. An instance
        /// with no such faces gives an empty list.
        /// </summary>
        public static List<Data> ElbowFaceDirectionValues(Autodesk.Revit.DB.FamilyInstance element)
        {
            List<Data> data = new List<Data>();
            Options opt = new Options();

            foreach (var geometry in element.get_Geometry(opt))
            {
                var gi = geometry as Autodesk.Revit.DB.GeometryInstance;
                IEnumerable<Autodesk.Revit.DB.GeometryObject> x = gi != null ? (IEnumerable<Autodesk.Revit.DB.GeometryObject>)gi.GetInstanceGeometry() : new[] { geometry };
                foreach (var item in x)
                {
                    if (item is Autodesk.Revit.DB.Solid)
                    {
                        foreach (Autodesk.Revit.DB.Face item1 in (item as Autodesk.Revit.DB.Solid).Faces as Autodesk.Revit.DB.FaceArray)
                        {
                            var uv_boundingBox = item1.GetBoundingBox();
                            var midUv = (uv_boundingBox.Max + uv_boundingBox.Min) / 2;
                            var normValue = item1.ComputeNormal(midUv).Normalize();
                            
                            if (Math.Round(item1.Area, 12) == Math.Round(referanceFaceAreaNeutral, 12) || Math.Round(item1.Area, 12) == Math.Round(referanceFaceAreaNeutralBlend, 12))
                            {                                
                                var data2 = item1 as PlanarFace;
                                data.Add(new Data(normValue, data2.Origin, true));
                            }
                            else if (Math.Round(item1.Area, 12) == Math.Round(referanceFaceAreaDirection, 12))
                            {
                                var data2 = item1 as PlanarFace;
                                data.Add(new Data(normValue, data2.Origin, false));
                            }
                        }
                    }
                }
            }
            return data;
        }
    }
    /// <summary>
    /// Static cache from element to its face data, shared by every StreamWater and cleared when one
    /// is constructed.
    /// </summary>
    public class ElementData
    {
        /// <summary>
        /// Dict ile element ve o elementin neutral inside dataları tutuluyor
        /// </summary>
        public static IDictionary<Element, List<Data>> datas = new Dictionary<Element, List<Data>>();
        /// <summary>
        /// Matches by element Id rather than by object reference, so another Element object for the
        /// same model element finds the data; returns null when nothing is cached.
        /// </summary>
        public static List<Data> GetElementData(Autodesk.Revit.DB.Element element)
        {
            foreach (var x in datas)
            {
                if (x.Key.Id == element.Id)
                    return x.Value;
            }
            return null;
        }
    }
    /// <summary>
    /// One marker face: its unit normal, its planar origin, and true for a flagged or false for an
    /// unflagged reference area; vector is replaced when the normal is negated.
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
