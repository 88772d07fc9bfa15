/*
 * Places Revit family instances to match a layout given as 16-value world matrices. It turns such
 * a matrix into a Transform, moves and rotates the first product onto it, and rotates and moves a
 * following product so its connector meets the parent's connector. Rotations compare face
 * direction vectors read through GeometryProcessor and connector coordinate systems, turn the
 * instance about a line through a connector or its own origin, and call doc.Regenerate between
 * steps so the next reading sees the rotated geometry. Elements are changed through
 * ElementTransformUtils, so callers need an open transaction. Most move and rotate methods log
 * failures via ErrorLogger and return normally, while MatrixToTransform and CalculateTransform
 * rethrow after logging.
 */
using Autodesk.Revit.DB;
using Busbar_2026.Commands;
using Busbar_2026.EasyBusbarEntegration.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2026.EasyBusbarEntegration.Services
{
    public class TransformHelper
    {
        /// <summary>
        /// Document that every move, rotation and Regenerate acts on. Its
        /// Application.ShortCurveTolerance is also the threshold below which moves and angles are
        /// skipped.
        /// </summary>
        Document doc;
        public TransformHelper(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Matrix word from JSON file try to convert to transform.
        /// </summary>
        /// <param name="matrixWorld"></param>
        /// <returns></returns>
        public Transform MatrixToTransform(List<double> matrixWorld, ElementJsonDatas elementData)
        {
            // A null list or any count other than 16 throws before the try block, so this case is
            // not logged.
            if (matrixWorld == null || matrixWorld.Count != 16)
            {
                throw new ArgumentException("Matrix must contain 16 elements.");
            }

            try
            {
                // Create a new transform object and set matrix values to identity.
                Transform transForm = Transform.Identity;

                // The values are rounded in place, so the caller's list is changed and the logged
                // context shows the rounded values.
                for (int i = 0; i < matrixWorld.Count; i++)
                {
                    matrixWorld[i] = ToleranceValue(matrixWorld[i]);
                }

                // Set the transform basis and origin.
                transForm.BasisX = new XYZ(matrixWorld[8], matrixWorld[9], matrixWorld[10]) * -1;
                // The list is read in groups of four: elements 8–10 negated give BasisX, 4–6 give
                // BasisY, and 0–2 give BasisZ. For the identity list 1,0,0,0, 0,1,0,0, 0,0,1,0,
                // 0,0,0,1 this yields BasisX (0,0,-1), BasisY (0,1,0) and BasisZ (1,0,0).
                transForm.BasisY = new XYZ(matrixWorld[4], matrixWorld[5], matrixWorld[6]);
                // The two negations cancel, so BasisZ equals elements 0–2 as given.
                transForm.BasisZ = new XYZ(-matrixWorld[0], -matrixWorld[1], -matrixWorld[2]) * -1;
                // The translation comes from elements 12–14; elements 3, 7, 11 and 15 are not
                // read.
                transForm.Origin = EasyBusbarFactors.ConvertToCentimeters(new XYZ(matrixWorld[12], matrixWorld[13], matrixWorld[14]));

                return transForm;
            }
            catch (Exception ex)
            {
                // Logs with the element data and the already rounded matrix values, then rethrows
                // so the caller still sees the failure.
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Failed to convert matrix to transform",
                    elementData: elementData,
                    exception: ex,
                    context: $"Matrix elements: {string.Join(", ", matrixWorld)}");
                throw;
            }
        }

        /// <summary>
        /// Helper Function try to set tolerance for matrix values.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double ToleranceValue(double value)
        {
            // Values within 0.001 of zero snap to 0 and others round to four decimals, e.g. 0.0004
            // → 0, -0.0009 → 0, 0.70710678 → 0.7071.
            double tolerance = 0.001;

            if (Math.Abs(value) < tolerance)
            {
                return 0;
            }

            return Math.Round(value, 4); // Round to 4 decimal places.
        }

        /// <summary>
        /// Translate instance element's transform Matrix3x4
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="jsonMatrixWorld"></param>
        /// <param name="firstConnector"></param>
        public void FirstProductMove(
            FamilyInstance instance,
            Transform jsonMatrixWorld,
            Connector firstConnector)
        {
            try
            {
                // This is the vector from the first connector to the JSON origin, so moving the
                // whole instance by it puts that connector on the target point. For example, a
                // connector at (2,0,0) and an origin at (5,1,0) give a move of (3,1,0).
                XYZ translate = jsonMatrixWorld.Origin - firstConnector.Origin;

                // Moves no longer than the application's short-curve tolerance are skipped, but
                // Regenerate still runs.
                if (translate.GetLength() > doc.Application.ShortCurveTolerance)
                {
                    ElementTransformUtils.MoveElement(doc, instance.Id, translate);
                }
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller continues with the instance
                // where it is.
                ErrorLogger.LogElementError(ErrorCode.ElementMoveFailed,
                    $"Failed to move first product",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}, Translation length: {(jsonMatrixWorld.Origin - firstConnector.Origin).GetLength()}");
            }
        }

        /// <summary>
        /// Helper Function try to rotate instance element with face BasisX(normalized), BasisY(normalized), BasisZ(normalized) values.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="lineMatrixWorld"></param>
        /// <param name="cabinetMatrixWorld"></param>
        /// <param name="firstConnector"></param>
        /// <param name="firstProduct"></param>
        /// <param name="rotationAxe"></param>
        /// <param name="control"></param>
        public void FirstProductRotation(
         FamilyInstance instance,
         Transform lineMatrixWorld,
         Transform cabinetMatrixWorld,
         Connector firstConnector,
         ElementJsonDatas firstProduct,
         double? rotationAxe,
         bool control)
        {
            // Aligns the instance's face frame to the line frame in passes: the second face vector
            // onto BasisY, the first onto BasisX, then their cross product onto BasisZ, followed
            // by a possible 180° flip and a final X check. The face vectors are read from the
            // instance again before every pass because each rotation changes them.
            try
            {
                // Calculate face transformations
                (XYZ vectorNeutral, XYZ vectorDirection, XYZ vectorCross) =
                    CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance),
                        CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);

                XYZ ıneutral = vectorDirection;
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisY, instanceFace: ıneutral, firstConnector);
                // Regenerate so that the next ElbowFaceDirectionValues call reads the rotated
                // geometry rather than the faces from before the rotation.
                doc.Regenerate();

                // Recalculate for next axis
                (XYZ neutral, XYZ direction, XYZ cross) =
                    CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance),
                        CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);

                // The first vector of the newly read pair is now the one matched to the line's
                // BasisX.
                XYZ idirection = neutral;
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisX, instanceFace: idirection, firstConnector);
                doc.Regenerate();

                // Final axis recalculation
                (_, _, XYZ icross) =
                   CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance),
                        CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);
                // The cross product is passed without normalizing; RotateElementIfNecessary
                // normalizes both vectors itself.
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisZ, instanceFace: icross, firstConnector);
                doc.Regenerate();

                // Alignment last step
                (_, _, XYZ ııcross) = CalculateTransform(
                    GeometryProcessor.ElbowFaceDirectionValues(instance),
                    CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);

                // If the line's BasisY points the same way as the connector's Z axis, the instance
                // gets a half turn about the connector's X axis through the connector origin.
                if (lineMatrixWorld.BasisY.IsAlmostEqualTo(firstConnector.CoordinateSystem.BasisZ.Normalize()))
                {
                    Rotate180Degrees(instance, firstConnector, null, firstProduct.MODUL_KODU);
                }

                doc.Regenerate();

                // Calculate final alignment
                (XYZ icineutral, _, _) = CalculateTransform(
                    GeometryProcessor.ElbowFaceDirectionValues(instance),
                    CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);

                // The flip can disturb the X match, so the first face vector is read again and
                // turned onto BasisX only when it differs.
                if (!lineMatrixWorld.BasisX.IsAlmostEqualTo(icineutral))
                {
                    RotateElementIfNecessary(instance, lineMatrixWorld.BasisX, instanceFace: icineutral, firstConnector);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the instance stays in whatever orientation the last
                // completed pass left it.
                ErrorLogger.LogElementError(ErrorCode.ElementRotationFailed,
                    $"Failed to rotate first product",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}, Module Code: {firstProduct.MODUL_KODU}");
            }
        }

        /// <summary>
        /// Rotates a FamilyInstance element ninety degree around the X axis passing through its origin.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="cabinetTransform"></param>
        public void RotateElementForCabinetLine(
            FamilyInstance instance,
            Transform cabinetTransform)
        {
            // Turns the instance by π/2 about the world X axis through its own origin. No
            // Regenerate follows, so callers regenerate before reading the new geometry.
            Transform instanceTransform = instance.GetTransform();

            Line line = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + XYZ.BasisX);

            ElementTransformUtils.RotateElement(doc, instance.Id, line, Math.PI / 2);
        }

        /// <summary>
        /// Rotate element with 180 degrees at first.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="cabinetTransform"></param>
        public void RotateElementForCabinetLine180(FamilyInstance instance, Transform cabinetTransform)
        {
            Transform instanceTransform = instance.GetTransform();
            // Half turn about the world Z axis through the instance origin, so each direction (x,
            // y, z) of the instance becomes (-x, -y, z). No Regenerate follows.
            Line line = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + XYZ.BasisZ);

            ElementTransformUtils.RotateElement(doc, instance.Id, line, Math.PI);
        }

        /// <summary>
        /// Main Rotating function for panel, pbr, cabinet etc items.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="lineMatrixWorld"></param>
        /// <param name="cabinetMatrixWorld"></param>
        public void RotateElementToStandardOrientation(
       FamilyInstance instance,
       Transform lineMatrixWorld,
       Transform cabinetMatrixWorld,
       ElementJsonDatas elementData)
        {
            try
            {
                Transform instanceTransform = instance.GetTransform();

                XYZ lineX = lineMatrixWorld.BasisX, lineY = lineMatrixWorld.BasisY, lineZ = lineMatrixWorld.BasisZ;
                XYZ cabinetX = cabinetMatrixWorld.BasisX, cabinetY = cabinetMatrixWorld.BasisY, cabinetZ = cabinetMatrixWorld.BasisZ;

                // With no mismatch, axis stays world X and angle stays 0, so nothing is rotated.
                XYZ axis = XYZ.BasisX;
                double angle = 0.0;

                // Only the first mismatching basis pair, checked in the order X, Y, Z, decides the
                // single rotation; later pairs are not compared once one differs.
                if (!lineX.IsAlmostEqualTo(cabinetX))
                {
                    axis = lineZ;
                    // AngleTo gives 0..π, and the sign comes from whether lineX × cabinetX points
                    // along the axis. Example: lineX (1,0,0), cabinetX (0,1,0) and lineZ (0,0,1)
                    // give cross (0,0,1), dot 1 and angle +π/2, while cabinetX (0,-1,0) gives dot
                    // -1 and -π/2.
                    angle = lineX.CrossProduct(cabinetX).DotProduct(axis) < 0 ? -lineX.AngleTo(cabinetX) : lineX.AngleTo(cabinetX);
                }
                else if (!lineY.IsAlmostEqualTo(cabinetY))
                {
                    // Same signed-angle rule for the Y pair, turning about lineX.
                    axis = lineX;
                    angle = lineY.CrossProduct(cabinetY).DotProduct(axis) < 0 ? -lineY.AngleTo(cabinetY) : lineY.AngleTo(cabinetY);
                }
                else if (!lineZ.IsAlmostEqualTo(cabinetZ))
                {
                    // Same signed-angle rule for the Z pair, turning about lineY.
                    axis = lineY;
                    angle = lineZ.CrossProduct(cabinetZ).DotProduct(axis) < 0 ? -lineZ.AngleTo(cabinetZ) : lineZ.AngleTo(cabinetZ);
                }

                if (Math.Abs(angle) > doc.Application.ShortCurveTolerance)
                {
                    // The rotation line runs through the instance origin, not a connector, so the
                    // instance turns in place.
                    Line rotationAxis = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + axis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotationAxis, angle);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                // Logged with the element data and swallowed; the instance keeps its current
                // orientation.
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Failed to rotate element to standard orientation",
                    elementData: elementData,
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}");
            }
        }

        /// <param name="instance"></param>
        /// <param name="firstConnector"></param>
        /// <param name="rotationAxe">Rotation angle in degrees</param>
        private void RotationAxe(FamilyInstance instance, Connector firstConnector, double? rotationAxe)
        {
            // Converts degrees to radians, e.g. 90 → π/2. The cast throws
            // InvalidOperationException when rotationAxe has no value.
            double axe = (double)rotationAxe * Math.PI / 180;

            // Turns about the connector's own Z axis through its origin, so that connector's
            // position stays fixed.
            Line line = Line.CreateBound(firstConnector.Origin, firstConnector.Origin + firstConnector.CoordinateSystem.BasisZ);

            ElementTransformUtils.RotateElement(doc, instance.Id, line, axe);
        }

        /// <summary>
        /// Function returns vectorNeutral and direction values for a given element and connector.
        /// It also calculates the cross product of these values.
        /// </summary>
        /// <param name="faceDatas"></param>
        /// <param name="faceList"></param>
        /// <param name="firstConnector"></param>
        /// <returns></returns>
        public (XYZ, XYZ, XYZ) CalculateTransform(List<Commands.Data> faceDatas, (XYZ, XYZ) faceList, Connector firstConnector)
        {
            XYZ vectorNeutral = XYZ.Zero;
            XYZ vectorDirection = XYZ.Zero;
            XYZ vectorCross = XYZ.Zero;
            try
            {
                // Retrieve neutral and direction vectors using the helper methods
                vectorNeutral = faceList.Item1;
                vectorDirection = faceList.Item2;

                // A null in either slot of the pair becomes an InvalidOperationException, which is
                // logged with both vectors and the connector id and then rethrown to the caller.
                if (vectorNeutral == null || vectorDirection == null)
                {
                    throw new InvalidOperationException("vectorNeutral or vectorDirection is null!");
                }

                // The third vector is neutral × direction without normalizing. For example,
                // (1,0,0) and (0,1,0) give (0,0,1), while non-perpendicular or non-unit inputs
                // give a shorter or longer vector.
                vectorCross = vectorNeutral.CrossProduct(vectorDirection);

                return (vectorNeutral, vectorDirection, vectorCross);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed, "Neutral and direction parts are missing in the product.",
                    exception: ex,
                    context: $"ConnectorID: {firstConnector?.Id}, vectorNeutral: {vectorNeutral}, vectorDirection: {vectorDirection}");
                throw;
            }
        }

        /// <summary>
        /// Returns the neutral and direction vectors for the given face data and connector origin.
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="connectorOrigin"></param>
        public (XYZ, XYZ) CalculateDistanceFirstStep(List<Commands.Data> dataList, XYZ connectorOrigin)
        {
            return GeometryProcessor.CalculateDistanceFirstStep(dataList, connectorOrigin);
        }

        /// <summary>
        /// Synchronize Panel Orientation to ParentConnector for next connected neighbour element.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="parentConnector"></param>
        /// <param name="nextConnector"></param>
        public void FaceSync(FamilyInstance instance, Connector parentConnector, Connector nextConnector)
        {
            try
            {
                // Turns the instance so its connector faces opposite the parent connector, then
                // slides it so the two connector origins meet.
                XYZ parentOrigin = parentConnector.Origin;
                XYZ parentDir = parentConnector.CoordinateSystem.BasisZ;

                XYZ childOrigin = nextConnector.Origin;
                XYZ childDir = nextConnector.CoordinateSystem.BasisZ;

                // Calculate the angle between the parent's direction and the negated child's direction
                double angle = parentDir.AngleTo(childDir.Negate());

                // Calculate the cross product to determine the rotation axis
                XYZ cross = parentDir.CrossProduct(childDir).Normalize();

                // If the rotation axis is not zero, proceed with rotation
                if (!cross.IsZeroLength() && Math.Abs(angle) > doc.Application.ShortCurveTolerance)
                {
                    // Example: parent Z (1,0,0) and child Z (0,1,0) give an angle to (0,-1,0) of
                    // π/2 and an axis of (0,0,1). Turning by +π/2 takes the child Z to (-1,0,0),
                    // opposite the parent. The axis passes through the parent origin.
                    Line rotationAxis = Line.CreateBound(parentOrigin, parentOrigin + cross);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotationAxis, angle);
                }
                // When the two Z axes are parallel, the cross product has zero length and no
                // rotation happens. Same-direction connectors are left to the 180° step in
                // RotateInstanceToMatchConnector.
                doc.Regenerate();

                // The child origin is read after Regenerate, so the translation uses its rotated
                // position; the move runs even when that vector is zero.
                XYZ connectors = nextConnector.Origin;
                XYZ translationVector = parentConnector.Origin - connectors;
                // Move the element by the translation vector
                ElementTransformUtils.MoveElement(doc, instance.Id, translationVector);
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the instance may be rotated but not yet moved.
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Failed to sync faces",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}, Parent Connector ID: {parentConnector.Id}, Next Connector ID: {nextConnector.Id}");
            }
        }

        /// <summary>
        /// Function Rotates the instance element if necessary based on the direction values of the connectors.
        /// It checks the angle and alignment between the current direction of the instance and the desired direction vector.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="parentFace"></param>
        /// <param name="instanceFace"></param>
        /// <param name="nextConnector"></param>
        public void RotateElementIfNecessary(
            FamilyInstance instance,
            XYZ parentFace,
            XYZ instanceFace,
            Connector nextConnector)
        {
            try
            {
                // Both vectors are normalized so that AngleTo and the cross product depend only on
                // direction.
                parentFace = parentFace.Normalize();
                instanceFace = instanceFace.Normalize();
                // Calculate the cross product for rotation axis
                XYZ axis = instanceFace.CrossProduct(parentFace).Normalize();
                // Rotating by this angle (0..π) about instanceFace × parentFace carries
                // instanceFace onto parentFace. For example, instance (1,0,0) and parent (0,1,0)
                // give axis (0,0,1) and angle π/2.
                double angle = instanceFace.AngleTo(parentFace);

                // Check if the angle is close to PI
                double targetAngle = Math.PI;
                double tolerance = doc.Application.ShortCurveTolerance;

                // If the angle is approximately PI, apply a 180-degree rotation
                if (Math.Abs(angle - targetAngle) < tolerance)
                {
                    // Near π the faces are opposite and their cross product nearly vanishes,
                    // giving no usable axis, so a half turn about the connector's Z axis is used
                    // instead.
                    axis = nextConnector.CoordinateSystem.BasisZ; // Rotate around the Z-axis
                    angle = Math.PI; // Rotate 180 degrees
                }

                // Faces that already match give angle 0 and no rotation. No Regenerate follows
                // here, so callers regenerate before reading vectors again.
                if (!axis.IsZeroLength() && Math.Abs(angle) > doc.Application.ShortCurveTolerance)
                {
                    Line rotationLine = Line.CreateBound(nextConnector.Origin, nextConnector.Origin + axis);
                    try
                    {
                        // A failed rotation is logged and the method returns normally.
                        ElementTransformUtils.RotateElement(doc, instance.Id, rotationLine, angle);
                    }
                    catch (Exception ex)
                    {
                        // Log: Rotation operation failed
                        ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                            $"Failed to rotate element",
                            exception: ex,
                            context: $"Element ID: {instance.Id.Value}, Angle: {angle}, Rotation Axis: {axis}");
                    }
                }
            }
            catch (Exception ex)
            {
                // General exception handling with minimal logging
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Exception in RotateElementIfNecessary",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}");
            }
        }

        /// <summary>
        /// Rotates the instance element 180 degrees around its X-axis at the specified connector's origin.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="connector"></param>
        /// <param name="parentConnector"></param>
        /// <param name="modulKodu"></param>
        public void Rotate180Degrees(
            FamilyInstance instance,
            Connector connector,
            Connector parentConnector,
            string modulKodu)
        {
            try
            {
                // Half turn about the connector's X axis through the connector origin, so that
                // origin stays fixed while the connector's Y and Z directions reverse. modulKodu
                // appears only in the log context.
                XYZ directionVector = connector.CoordinateSystem.BasisX;
                Line rotationLine = Line.CreateBound(connector.Origin, connector.Origin + directionVector);

                ElementTransformUtils.RotateElement(doc, instance.Id, rotationLine, Math.PI);
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Failed to rotate 180 degrees",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}, Module Code: {modulKodu}");
            }
        }

        /// <summary>
        /// Rotates the element with offsets and rotation angle between instance transform and the downloaded product.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="connector"></param>
        /// <param name="modulKodu"></param>
        public void Rotate180DegreesOffsets(FamilyInstance instance, Connector connector, string modulKodu)
        {
            try
            {
                Transform instanceWorldTransform = instance.GetTransform();
                // The instance basis becomes a Quaternion, which is combined with a fixed one; the
                // product is read back as an axis and angle that turn the instance about a line
                // through the connector origin.
                Quaternion rotation = new Quaternion(0, 0, 1, 0) * Quaternion.FromRotationMatrix(instanceWorldTransform.BasisX, instanceWorldTransform.BasisY, instanceWorldTransform.BasisZ);
                Quaternion.QuaternionToAxisAngle(rotation, out XYZ axis, out double angle);

                // Zero-length axes and angles up to 0.001 are skipped. This threshold is fixed
                // rather than the application tolerance.
                if (!axis.IsZeroLength() && Math.Abs(angle) > 0.001)
                {
                    Line tangentAxis = Line.CreateBound(connector.Origin, connector.Origin + axis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, tangentAxis, angle);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                // Log: Rotation operation with offsets failed
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Failed to rotate with offsets",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}, Module Code: {modulKodu}");
            }
            // Regenerate also runs after a logged failure, so the success path regenerates twice.
            doc.Regenerate();
        }

        /// <summary>
        /// Rotates the element 180 degrees if its module code does not match the expected one.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="connector"></param>
        /// <param name="modulKodu"></param>
        public bool Last180DegreeRotate(FamilyInstance instance, Connector connector, string modulKodu)
        {
            try
            {
                // LookupParameter returns null when the instance has no "Ref" parameter. The
                // resulting exception lands in the outer catch, and the method returns false.
                string modulKoduP = instance.LookupParameter("Ref").AsString();
                XYZ directionVector = connector.CoordinateSystem.BasisZ;

                // Only a module code that differs from the instance's Ref value triggers the half
                // turn about the connector's Z axis through its origin; matching codes return
                // false.
                if (modulKoduP != modulKodu)
                {
                    // With the angle fixed at π, only a zero-length connector Z axis can skip the
                    // rotation.
                    XYZ axis = directionVector;
                    double angle = Math.PI;

                    // Perform rotation only if the angle is significant
                    if (!axis.IsZeroLength() && Math.Abs(angle) > doc.Application.ShortCurveTolerance)
                    {
                        Line straightenAxis = Line.CreateBound(connector.Origin, connector.Origin + axis);
                        try
                        {
                            ElementTransformUtils.RotateElement(doc, instance.Id, straightenAxis, angle);
                            // True means a rotation was actually applied; both catch paths fall
                            // through to false.
                            return true;
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                                $"Failed in Last180DegreeRotate",
                                exception: ex,
                                context: $"Element ID: {instance.Id.Value}, Module Code: {modulKodu}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Exception in Last180DegreeRotate",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}, Module Code: {modulKodu}");
            }
            return false;
        }

        /// <summary>
        /// Exceptional panel orientation helper method.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="parentConnector"></param>
        public void CorrectPanelOrientation(FamilyInstance instance, Connector parentConnector)
        {
            try
            {
                Transform transform = instance.GetTransform();
                // Quarter turn of -π/2 about the instance's own X axis, with the line placed
                // through the parent connector origin rather than the instance origin.
                XYZ rotationAxis = transform.BasisX;

                Line axis = Line.CreateBound(parentConnector.Origin, parentConnector.Origin + rotationAxis);
                ElementTransformUtils.RotateElement(doc, instance.Id, axis, -Math.PI / 2);

                doc.Regenerate();
            }
            catch (Exception ex)
            {
                // log: Panel orientation failed
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Failed to correct panel orientation",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}");
            }
        }

        /// <summary>
        /// Main rotating function for second and after products.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="parentConnector"></param>
        /// <param name="nextConnector"></param>
        /// <param name="modulKodu"></param>
        /// <returns></returns>
        public Connector RotateInstanceToMatchConnector(
            FamilyInstance instance,
            Connector parentConnector,
            Connector nextConnector,
            string modulKodu)
        {
            try
            {
                // Order matters: connectors are faced and joined first, then a same-direction case
                // is flipped and the connector is looked up again. Neutral/direction vectors are
                // aligned after that, and a Ref-based half turn is applied last, possibly toggling
                // Neutral inside.
                FaceSync(instance, parentConnector, nextConnector);
                doc.Regenerate();


                // FaceSync cannot turn connectors whose Z axes point the same way because their
                // cross product is zero. This case gets a half turn about the next connector's X
                // axis, which reverses its Z.
                if (parentConnector.CoordinateSystem.BasisZ.IsAlmostEqualTo(nextConnector.CoordinateSystem.BasisZ))
                {
                    Rotate180Degrees(instance, connector: nextConnector, parentConnector, modulKodu);
                }
                doc.Regenerate();

                GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                // Update next connector after rotation
                ConnectorManager connectorManager = new ConnectorManager(doc);
                // The connector is looked up again after the rotations; the result is the pivot
                // for the remaining rotations and is the value returned.
                nextConnector = connectorManager.FindCurrentConnector(instance, parentConnector, nextConnector);

                doc.Regenerate();

                // Initial alignment
                (XYZ neutral, XYZ direction, _, _) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                // The first vector is the target, and the second is turned onto it about a line
                // through the refreshed connector; matching vectors skip the step.
                if (!neutral.IsAlmostEqualTo(direction))
                    RotateElementIfNecessary(instance, parentFace: neutral, instanceFace: direction, nextConnector);

                doc.Regenerate();

                // Alignment second step
                (XYZ neutral1, XYZ direction1, XYZ icneutral, XYZ icdirection) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);
                bool control = false;
                // The Ref half turn is tried only when both vector pairs already match, and
                // control records whether it actually rotated.
                if (neutral1.IsAlmostEqualTo(direction1) && icneutral.IsAlmostEqualTo(icdirection))
                {
                    control = Last180DegreeRotate(instance, nextConnector, modulKodu);
                }
                doc.Regenerate();

                (XYZ neutral2, XYZ direction2, XYZ icneutral2, XYZ icdirection2) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                // After that half turn, if the first pair no longer matches, the "Neutral inside"
                // integer is toggled: 1 becomes 0 and any other value becomes 1.
                if (control && (!neutral2.IsAlmostEqualTo(direction2)))
                {
                    var newNeutralInside = instance.LookupParameter("Neutral inside");
                    var newValue = newNeutralInside.AsInteger().Equals(1) ? 0 : 1;
                    newNeutralInside.Set(newValue);
                }
                doc.Regenerate();

                return nextConnector;
            }
            catch (Exception ex)
            {
                // log: Main Rotate operation failed
                ErrorLogger.LogElementError(ErrorCode.TransformationFailed,
                    $"Failed to rotate instance to match connector",
                    exception: ex,
                    context: $"Element ID: {instance.Id.Value}, Module Code: {modulKodu}");

                // On failure the connector returned is whichever one nextConnector held at the
                // time: the argument, or the result of the lookup if that had already run.
                return nextConnector;
            }
        }
    }
}
