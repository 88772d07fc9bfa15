/*
 * Finds, pairs and orients Revit MEP connectors between busbar family instances, logging failures
 * through ErrorLogger and returning null or a fallback connector instead of letting exceptions
 * escape. A set of used connectors is shared across calls: callers add to it with
 * MarkConnectorAsUsed, and GetUnusedConnector skips those connectors when it is given a root
 * connector. ConnectInstances joins instances whose connector origins coincide.
 * FindCurrentConnector moves an instance, trying each of its connectors against a parent connector
 * until the face direction vectors agree. Connecting and moving elements change the model, so
 * these calls need an open Revit transaction.
 */
using Autodesk.Revit.DB;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using Busbar_2025.Commands;
namespace Busbar_2025.EasyBusbarEntegration.Services
{
    public class ConnectorManager
    {
        private readonly Document doc;
        /// <summary>
        /// When the constructor receives a set, that same set object is kept, so marks made here
        /// and by the caller are seen by both.
        /// </summary>
        private HashSet<Connector> usedConnectors;

        public ConnectorManager(Document doc, HashSet<Connector> usedConnectors = null)
        {
            this.doc = doc;
            this.usedConnectors = usedConnectors ?? new HashSet<Connector>();
        }

        public HashSet<Connector> UsedConnectors => usedConnectors;

        public void MarkConnectorAsUsed(Connector connector)
        {
            // Null is ignored, and adding a connector that is already in the set has no effect.
            if (connector != null)
            {
                usedConnectors.Add(connector);
            }
        }

        /// <summary>
        /// Without a root connector, returns the first connector in set order whose BasisZ matches
        /// the normal of a direction face (flag false) in instanceFaceData, and ignores the used
        /// set. With a root connector, returns the first connector not in usedConnectors;
        /// rootElement is only tested for null. Logs and returns null when nothing qualifies.
        /// </summary>
        public Connector GetUnusedConnector(ConnectorSet connectors, List<Data> instanceFaceData, Connector rootElement)
        {
            if (connectors == null || connectors.Size == 0)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "No connectors found", null, null, null, "ConnectorSet is null or empty");
                return null;
            }

            try
            {
                if (rootElement == null)
                {
                    if (instanceFaceData == null || instanceFaceData.Count == 0)
                    {
                        ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "No face data available for root element", null, null, null, $"InstanceFaceData count: {instanceFaceData?.Count ?? 0}");
                        return null;
                    }

                    foreach (Connector conn in connectors)
                    {
                        foreach (Data data in instanceFaceData)
                        {
                            // Both vectors are normalized before the 1e-06 comparison, so only
                            // direction counts, and a normal opposite to BasisZ does not match.
                            if (!data.flag && data.vector.Normalize().IsAlmostEqualTo(conn.CoordinateSystem.BasisZ.Normalize(), 1e-06))
                            {
                                return conn;
                            }
                        }
                    }
                }
                else
                {
                    foreach (Connector conn in connectors)
                    {
                        if (!usedConnectors.Contains(conn))
                        {
                            return conn;
                        }
                    }
                }
                
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "No unused connector found", null, null, null, $"Connectors count: {connectors.Size}, UsedConnectors count: {usedConnectors.Count}");
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "Exception in GetUnusedConnector", null, null, ex, $"Connectors count: {connectors.Size}");
                return null;
            }
        }

        /// <summary>
        /// Returns the first connector whose Id equals id. A null or empty set returns null without
        /// logging.
        /// </summary>
        public Connector FindConnectorById(ConnectorSet connectors, int id)
        {
            if (connectors == null || connectors.Size == 0)
            {
                return null;
            }

            try
            {
                foreach (Connector conn in connectors)
                {
                    if (conn.Id == id)
                    {
                        return conn;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "Exception in FindConnectorById", null, null, ex, $"ID: {id}, Connectors count: {connectors.Size}");
            }
            
            return null;
        }

        /// <summary>
        /// For a two-connector family this is the opposite end; with more connectors the result
        /// follows enumeration order. An exception, such as one from an instance with a null
        /// MEPModel, is logged and gives null.
        /// </summary>
        public Connector FindOtherConnector(FamilyInstance instance, Connector currentConnector)
        {
            if (instance == null || currentConnector == null)
            {
                return null;
            }

            try
            {
                foreach (Connector conn in instance.MEPModel.ConnectorManager.Connectors)
                {
                    if (conn.Id != currentConnector.Id)
                    {
                        return conn;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "Exception in FindOtherConnector", null, null, ex, $"Element ID: {instance?.Id.IntegerValue}, Connector ID: {currentConnector?.Id}");
            }
            
            return null;
        }

        /// <summary>
        /// Each instance, as the active side, connects only its first coincident pair where both
        /// connectors are unconnected, and then stops searching. Its connectors can still be joined
        /// later during other instances' passes. An exception logs and skips the remaining
        /// instances.
        /// </summary>
        public void ConnectInstances(List<FamilyInstance> familyInstances)
        {
            if (familyInstances == null || familyInstances.Count == 0)
            {
                return;
            }

            try
            {
                foreach (var instance in familyInstances)
                {
                    bool shouldBreak = false;
                    var activeInstanceConnectors = LineProps.ElementConnectors(instance);

                    foreach (var pair in familyInstances)
                    {
                        if (pair != instance)
                        {
                            var pairInstanceConnectors = LineProps.ElementConnectors(pair);
                            for (int i = 0; i < activeInstanceConnectors.Count; i++)
                            {
                                for (int k = 0; k < pairInstanceConnectors.Count; k++)
                                {
                                    // ModifyLength turns exponent-form distances such as 2.3E-10
                                    // into 0, so origins that differ only by rounding noise count
                                    // as coincident.
                                    if (ModifyLength(LineProps.Distance(activeInstanceConnectors[i].Origin, pairInstanceConnectors[k].Origin)) == 0)
                                    {
                                        if (!activeInstanceConnectors[i].IsConnected && !pairInstanceConnectors[k].IsConnected)
                                        {
                                            activeInstanceConnectors[i].ConnectTo(pairInstanceConnectors[k]);
                                            shouldBreak = true;
                                            break;
                                        }
                                    }
                                }

                                if (shouldBreak)
                                {
                                    break;
                                }
                            }

                            if (shouldBreak)
                            {
                                break;
                            }
                        }
                    }

                    // Element'i straight olarak işaretle
                    instance.LookupParameter("Straight")?.Set(1);
                    // Runs for every instance, whether or not a connection was made, after
                    // Straight is set to 1 where that parameter exists.
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "Exception in ConnectInstances", null, null, ex, $"Family instances count: {familyInstances.Count}");
            }
        }

        /// <summary>
        /// Any double whose default string form uses exponent notation returns 0. For example,
        /// 4.1E-08 gives 0, while 0.05 is returned unchanged and fails the == 0 test.
        /// </summary>
        private double ModifyLength(double input)
        {
            if (!input.ToString().Contains("E"))
            {
                return input;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns nextConnector without moving anything if an argument is null or if the direction
        /// vectors already agree. Otherwise it tries each connector by transforming the instance,
        /// and returns the first connector after which the vectors agree; the instance stays in
        /// that placement. If none agrees, it returns the connector with the smallest BasisZ angle
        /// to the parent, and the instance keeps the placement from the last attempt.
        /// </summary>
        public Connector FindCurrentConnector(FamilyInstance instance, Connector parentConnector, Connector nextConnector)
        {
            if (instance == null || parentConnector == null || nextConnector == null)
            {
                return nextConnector;
            }

            try
            {
                // En yakın connector'u bul
                ConnectorSet connectors = instance.MEPModel.ConnectorManager.Connectors;
                double minAngle = double.MaxValue;
                Connector bestMatch = null;

                (XYZ _, XYZ _, XYZ directionVectorParent, XYZ directionVectorInstance) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                if (VectorsAlmostEqual(directionVectorParent, directionVectorInstance))
                {
                    return nextConnector;
                }
                // True within 5 degrees of perpendicular. For example, 88.2 degrees gives |88.2 -
                // 90| = 1.8 < 5, so CorrectPanelOrientation is used instead of the 180 degree
                // test.
                bool shouldRotate = Math.Abs(directionVectorParent.AngleTo(directionVectorInstance) * (180 / Math.PI) - 90) < 5.0;

                foreach (Connector connector in connectors)
                {
                    TransformHelper transformHelper = new TransformHelper(doc);
                    Transform fitting2Trans = instance.GetTransform();
                    
                    transformHelper.FaceSync(instance, parentConnector, connector);
                    doc.Regenerate();
                    
                    if (shouldRotate)
                    {
                        transformHelper.CorrectPanelOrientation(instance, parentConnector);
                        doc.Regenerate();
                    }
                    else
                    {
                        // Only a candidate whose BasisZ matches the parent's, using the default
                        // IsAlmostEqualTo tolerance, is passed to Rotate180Degrees.
                        if (parentConnector.CoordinateSystem.BasisZ.IsAlmostEqualTo(connector.CoordinateSystem.BasisZ))
                        {
                            transformHelper.Rotate180Degrees(instance, connector, parentConnector,"");
                            doc.Regenerate();
                        }
                    }

                    (XYZ _, XYZ _, XYZ directionVectorParenttemp, XYZ directionVectorInstancetemp) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);
                    // The vectors are recomputed from the moved geometry, which is why each
                    // transform step is followed by Regenerate.
                    if (VectorsAlmostEqual(directionVectorParenttemp, directionVectorInstancetemp))
                    {
                        return connector;
                    }

                    doc.Regenerate();
                }

                // Eğer tam uyum yoksa en yakın açıyı bul
                foreach (Connector connector in connectors)
                {
                    // AngleTo ranges over 0 to pi. A connector facing the same way as the parent
                    // scores 0, and the strict < keeps the first of equal angles.
                    double angle = parentConnector.CoordinateSystem.BasisZ.AngleTo(connector.CoordinateSystem.BasisZ);

                    if (angle < minAngle)
                    {
                        minAngle = angle;
                        bestMatch = connector;
                    }
                }

                return bestMatch ?? nextConnector;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, "Exception in FindCurrentConnector", null, null, ex, $"Instance ID: {instance?.Id.IntegerValue}, Parent Connector ID: {parentConnector?.Id}");
                return nextConnector;
            }
        }
        
        /// <summary>
        /// Compares component by component with an absolute tolerance. For example, (1, 0, 0) and
        /// (0.995, 0.004, 0) are equal, but opposite vectors are not, and a null vector never
        /// counts as equal.
        /// </summary>
        private bool VectorsAlmostEqual(XYZ v1, XYZ v2, double tolerance = 0.01)
        {
            if (v1 == null || v2 == null) return false;
            
            return Math.Abs(v1.X - v2.X) < tolerance &&
                   Math.Abs(v1.Y - v2.Y) < tolerance &&
                   Math.Abs(v1.Z - v2.Z) < tolerance;
        }
    }
}
