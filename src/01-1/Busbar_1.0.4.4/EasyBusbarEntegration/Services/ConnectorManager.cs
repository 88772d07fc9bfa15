/*
 * Picks, matches and connects Revit connectors on busbar family instances, keeping a set of
 * connectors already used. GetUnusedConnector has two modes: without a root connector it matches
 * face-data normals to connector Z axes, and with one it returns the first connector not yet in
 * the used set. ConnectInstances joins coincident free connectors between instances.
 * FindCurrentConnector rotates and realigns an instance against its parent connector until its
 * neutral and direction vectors agree. Most failures are logged through ErrorLogger and end in
 * null or a default rather than an exception. Because ConnectTo, parameter Set and the transforms
 * change the model, these calls run inside an open Revit transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.EasyBusbarEntegration.Exceptions;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Services
{
    /// <summary>
    /// Service class for handling connector operations and connections
    /// </summary>
    public class ConnectorManager
    {
        /// <summary>
        /// Used for Regenerate calls and handed to TransformHelper, so geometry reads after a
        /// change see the updated model.
        /// </summary>
        private Document doc;
        private HashSet<Connector> usedConnectors;

        /// <summary>
        /// Constructor for ConnectorManager
        /// </summary>
        /// <param name="doc">The active document</param>
        /// <param name="usedConnectors">Optional hash set to track used connectors</param>
        public ConnectorManager(Document doc, HashSet<Connector> usedConnectors = null)
        {
            this.doc = doc;
            // A set passed in by the caller is shared: marks made here are seen by the caller, and
            // the reverse. With null, this instance keeps its own new set.
            this.usedConnectors = usedConnectors ?? new HashSet<Connector>();
        }

        /// <summary>
        /// Gets the set of used connectors
        /// </summary>
        public HashSet<Connector> UsedConnectors
        {
            get { return usedConnectors; }
        }

        /// <summary>
        /// Marks a connector as used
        /// </summary>
        /// <param name="connector">The connector to mark as used</param>
        public void MarkConnectorAsUsed(Connector connector)
        {
            // Null is ignored, and adding a connector twice has no effect because the store is a
            // HashSet.
            if (connector != null)
                usedConnectors.Add(connector);
        }

        /// <summary>
        /// Get an unused connector from a set of connectors
        /// </summary>
        /// <param name="connectors">The set of connectors to search through</param>
        /// <param name="instanceFaceData">Optional face data for root element matching</param>
        /// <param name="rootElement">Optional root connector for better matching</param>
        /// <returns>An unused connector or null if none found</returns>
        public Connector GetUnusedConnector(ConnectorSet connectors, List<Data> instanceFaceData, Connector rootElement)
        {
            if (connectors == null || connectors.Size == 0)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                    "No connectors found", 
                    null, null, null, 
                    "ConnectorSet is null or empty");
                return null;
            }

            try
            {
                // The root argument is only tested for null. Its value plays no part in which
                // connector is chosen.
                if (rootElement == null)
                {
                    // The root-less mode can only match against face data, so empty or null face
                    // data ends the search with a logged error.
                    if (instanceFaceData == null || instanceFaceData.Count == 0)
                    {
                        ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                            "No face data available for root element", 
                            null, null, null, 
                            $"InstanceFaceData count: {instanceFaceData?.Count ?? 0}");
                        return null;
                    }
                    
                    foreach (Connector connector in connectors)
                    {
                        foreach (Data data in instanceFaceData)
                        {
                            // A connector matches when a face entry with flag false has a normal
                            // equal to the connector's Z axis within 1e-6 after both are
                            // normalized. The first match in the set's enumeration order wins.
                            // This mode neither reads nor updates usedConnectors, and the entry's
                            // flag is left unchanged.
                            if (!data.flag && 
                                data.vector.Normalize().IsAlmostEqualTo(connector.CoordinateSystem.BasisZ.Normalize(), 0.000001))
                            {
                                return connector;
                            }
                        }
                    }
                }
                else
                {
                    // The connector is returned but not marked. The caller must call
                    // MarkConnectorAsUsed, or the same connector comes back on the next call.
                    foreach (Connector connector in connectors)
                    {
                        if (!usedConnectors.Contains(connector))
                            return connector;
                    }
                }
                
                // Reached when neither mode finds a match. An exception inside the loops is logged
                // and also yields null.
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                    "No unused connector found", 
                    null, null, null, 
                    $"Connectors count: {connectors.Size}, UsedConnectors count: {usedConnectors.Count}");
                return null;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                    "Exception in GetUnusedConnector", 
                    null, null, ex, 
                    $"Connectors count: {connectors.Size}");
                return null;
            }
        }

        /// <summary>
        /// Find a connector by its ID
        /// </summary>
        /// <param name="connectors">The set of connectors to search through</param>
        /// <param name="id">The ID to search for</param>
        /// <returns>The connector with the specified ID or null if not found</returns>
        public Connector FindConnectorById(ConnectorSet connectors, int id)
        {
            if (connectors == null || connectors.Size == 0)
                return null;
                
            try
            {
                foreach (Connector connector in connectors)
                {
                    // Returns the first connector whose Id equals the given id. Null or empty sets
                    // return null without logging.
                    if (connector.Id == id)
                        return connector;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                    "Exception in FindConnectorById", 
                    null, null, ex, 
                    $"ID: {id}, Connectors count: {connectors.Size}");
            }
            
            return null;
        }

        /// <summary>
        /// Find the connector in an instance that is not the current connector
        /// </summary>
        /// <param name="instance">The family instance</param>
        /// <param name="currentConnector">The connector to exclude</param>
        /// <returns>The other connector or null if not found</returns>
        public Connector FindOtherConnector(FamilyInstance instance, Connector currentConnector)
        {
            if (instance == null || currentConnector == null)
                return null;
                
            try
            {
                // An instance without an MEP model throws here. The exception is caught, logged
                // and null is returned.
                ConnectorSet connectors = instance.MEPModel.ConnectorManager.Connectors;
                foreach (Connector connector in connectors)
                {
                    // Returns the first connector whose Id differs from the current one. On an
                    // instance with more than two connectors, which one comes back depends on
                    // enumeration order.
                    if (connector.Id != currentConnector.Id)
                        return connector;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                    "Exception in FindOtherConnector", 
                    null, null, ex, 
                    $"Element ID: {instance?.Id.IntegerValue}, Connector ID: {currentConnector?.Id}");
            }
            
            return null;
        }

        /// <summary>
        /// Connect the instances to each other
        /// </summary>
        /// <param name="familyInstances">List of family instances to connect</param>
        public void ConnectInstances(List<FamilyInstance> familyInstances)
        {
            if (familyInstances == null || familyInstances.Count == 0)
                return;

            try
            {
                // Compares every instance with every other one, so the work grows with the square
                // of the list size.
                foreach (FamilyInstance currentInstance in familyInstances)
                {
                    bool connected = false;
                    List<Connector> currentConnectors = LineProps.ElementConnectors(currentInstance);

                    foreach (FamilyInstance otherInstance in familyInstances)
                    {
                        if (otherInstance == currentInstance)
                            continue;

                        List<Connector> otherConnectors = LineProps.ElementConnectors(otherInstance);

                        for (int i = 0; i < currentConnectors.Count; i++)
                        {
                            for (int j = 0; j < otherConnectors.Count; j++)
                            {
                                // Two connectors pair only if both are free and ModifyLength turns
                                // their distance into exactly 0. That holds for an exact zero or a
                                // distance printed in exponent form, such as 2E-10, but not for
                                // 0.001.
                                if (ModifyLength(LineProps.Distance(currentConnectors[i].Origin, otherConnectors[j].Origin)) == 0 &&
                                    !currentConnectors[i].IsConnected && !otherConnectors[j].IsConnected)
                                {
                                    currentConnectors[i].ConnectTo(otherConnectors[j]);
                                    connected = true;
                                    // Stops at the first pair, so each instance starts at most one
                                    // connection per pass. It can still be the other side of a
                                    // connection that a later instance starts.
                                    break;
                                }
                            }
                            if (connected)
                            {
                                break;
                            }
                        }

                        if (connected)
                        {
                            break;
                        }
                    }

                    // Sets "Straight" to 1 on every instance, connected or not. Instances without
                    // that parameter are skipped by the null-conditional call.
                    currentInstance.LookupParameter("Straight")?.Set(1);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                // An exception stops the rest of the loop, and connections already made stay in
                // the model.
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                    "Exception in ConnectInstances", 
                    null, null, ex, 
                    $"Family instances count: {familyInstances.Count}");
            }
        }

        /// <summary>
        /// Helper method to round small double values
        /// </summary>
        /// <param name="input">The input value to round</param>
        /// <returns>Rounded value</returns>
        private double ModifyLength(double input)
        {
            // Relies on the default double-to-string form: 1.5E-07 contains "E" and becomes 0,
            // while 0.0042 is returned unchanged.
            if (input.ToString().Contains("E"))
            {
                return 0;
            }
            else
            {
                return input;
            }
        }

        /// <summary>
        /// Find the correct connector for the next instance in a chain
        /// </summary>
        /// <param name="instance">The family instance</param>
        /// <param name="parentConnector">The parent connector</param>
        /// <param name="nextConnector">The next connector</param>
        /// <returns>The appropriate connector</returns>
        public Connector FindCurrentConnector(FamilyInstance instance, Connector parentConnector, Connector nextConnector)
        {
            // With any argument missing, the caller's proposed nextConnector is returned and
            // nothing is moved.
            if (instance == null || parentConnector == null || nextConnector == null)
                return nextConnector;

            try
            {
                ConnectorSet connectors = instance.MEPModel.ConnectorManager.Connectors;
                var (parentNeutral, parentDirection, currentNeutral, currentDirection) = 
                    GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                // The instance's neutral and direction vectors already agree, so no geometry
                // change is needed.
                if (VectorsAlmostEqual(currentNeutral, currentDirection))
                {
                    return nextConnector;
                }

                double angleRadians = currentDirection.AngleTo(currentNeutral);
                double angleDegrees = angleRadians * 180.0 / Math.PI;
                // Angles within 5° of 90 take the panel-orientation path. For example, 87° or 94°
                // counts as 90, while 80° does not.
                bool isAngle90Degrees = Math.Abs(angleDegrees - 90) < 5.0;

                foreach (Connector connector in connectors)
                {
                    Transform transform = instance.GetTransform();
                    TransformHelper transformHelper = new TransformHelper(doc);
                    // Each trial aligns the instance to the parent through this connector and
                    // moves it for real. Trials build on each other, and a failed trial is not
                    // undone before the next connector is tried.
                    transformHelper.FaceSync(instance, parentConnector, connector);
                    this.doc.Regenerate();

                    if (isAngle90Degrees)
                    {
                        transformHelper.CorrectPanelOrientation(instance, parentConnector);
                        this.doc.Regenerate();
                    }
                    else if (parentConnector.CoordinateSystem.BasisZ.IsAlmostEqualTo(connector.CoordinateSystem.BasisZ))
                    {
                        transformHelper.Rotate180Degrees(instance, connector, parentConnector, "");
                        this.doc.Regenerate();
                    }

                    var (updatedParentNeutral, updatedParentDirection, updatedCurrentNeutral, updatedCurrentDirection) = 
                        GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);
                    
                    // The vectors are recomputed after the move. The first connector whose trial
                    // makes neutral and direction agree is returned, leaving the instance in that
                    // pose.
                    if (VectorsAlmostEqual(updatedCurrentNeutral, updatedCurrentDirection))
                    {
                        return connector;
                    }

                    this.doc.Regenerate();
                }

                // If no ideal connector was found, try to find the closest one
                Connector fallbackConnector = null;
                double minAngleDifference = double.MaxValue;

                // The fallback measures, in the instance's current pose after the trials, which
                // connector's Z axis has the smallest angle to the parent's Z axis. nextConnector
                // is returned only if the set is empty.
                foreach (Connector connector in connectors)
                {
                    double angleDifference = parentConnector.CoordinateSystem.BasisZ.AngleTo(connector.CoordinateSystem.BasisZ);
                    if (angleDifference < minAngleDifference)
                    {
                        minAngleDifference = angleDifference;
                        fallbackConnector = connector;
                    }
                }

                return fallbackConnector ?? nextConnector;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.ConnectorMatchingFailed, 
                    "Exception in FindCurrentConnector", 
                    null, null, ex, 
                    $"Instance ID: {instance?.Id.IntegerValue}, Parent Connector ID: {parentConnector?.Id}");
                // On exception, the caller's proposed connector is returned, but moves already
                // applied stay in the model.
                return nextConnector;
            }
        }

        /// <summary>
        /// Check if two vectors are almost equal
        /// </summary>
        /// <param name="v1">First vector</param>
        /// <param name="v2">Second vector</param>
        /// <param name="tolerance">Tolerance for comparison</param>
        /// <returns>True if vectors are almost equal within tolerance</returns>
        private bool VectorsAlmostEqual(XYZ v1, XYZ v2, double tolerance = 0.01)
        {
            if (v1 == null || v2 == null)
                return false;
                
            // Each component is compared separately with an absolute tolerance. For example, (1,
            // 0, 0) and (0.995, 0.005, 0) count as equal at 0.01, while a null vector always gives
            // false.
            return Math.Abs(v1.X - v2.X) < tolerance && 
                   Math.Abs(v1.Y - v2.Y) < tolerance && 
                   Math.Abs(v1.Z - v2.Z) < tolerance;
        }
    }
}
