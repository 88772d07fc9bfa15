/*
 * Places and orients Revit family instances for busbar runs: a 16-value world matrix from the
 * element data becomes a Revit Transform, and instances are then moved and rotated about connector
 * origins until their connectors and neutral/direction face vectors line up with a line matrix or
 * with a parent element's connector. Every helper changes the Document given to the constructor
 * through ElementTransformUtils. Most steps end with Regenerate, so the next step reads updated
 * connector positions and face data. Most methods log failures through ErrorLogger.LogElementError
 * and return normally; MatrixToTransform and CalculateTransform rethrow after logging. These calls
 * modify the model, which Revit allows only inside an open transaction.
 */
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Services
{
    public class TransformHelper
    {
        /// <summary>
        /// Document that every move, rotate and regenerate call in this class acts on, and whose
        /// ShortCurveTolerance serves as the threshold for skipping tiny moves and rotations.
        /// </summary>
        private readonly Document doc;

        public TransformHelper(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Reads the list as a 4x4 matrix whose first three columns are at indices 0-2, 4-6 and
        /// 8-10 and whose translation is at 12-14; indices 3, 7, 11 and 15 are ignored. elementData
        /// is used only for the error log.
        /// </summary>
        public Transform MatrixToTransform(List<double> matrixWorld, ElementJsonDatas elementData)
        {
            // This check sits outside the try, so a null or wrongly sized list throws
            // ArgumentException without being logged.
            if (matrixWorld == null || matrixWorld.Count != 16)
            {
                throw new ArgumentException("Matrix must contain 16 elements.");
            }

            try
            {
                Transform transform = Transform.Identity;

                for (int i = 0; i < matrixWorld.Count; i++)
                {
                    // The caller's list is changed in place, so it holds the rounded values after
                    // the call and in the logged message.
                    matrixWorld[i] = ToleranceValue(matrixWorld[i]);
                }

                // The axes are remapped, not copied: for an identity matrix the result is BasisX
                // (0,0,-1), BasisY (0,1,0), BasisZ (1,0,0).
                transform.BasisX = ( new XYZ(matrixWorld[8], matrixWorld[9], matrixWorld[10]) * -1);
                transform.BasisY = new XYZ(matrixWorld[4], matrixWorld[5], matrixWorld[6]);
                // The two negations cancel, so BasisZ equals the first column unchanged.
                transform.BasisZ = (new XYZ(-matrixWorld[0], -matrixWorld[1], -matrixWorld[2]) * -1);
                // Only the translation passes through EasyBusbarFactors.ConvertToCentimeters; the
                // basis vectors keep their values.
                transform.Origin = EasyBusbarFactors.ConvertToCentimeters(new XYZ(matrixWorld[12], matrixWorld[13], matrixWorld[14]));
                return transform;
            }
            catch (Exception ex)
            {
                // Logs the matrix values and rethrows, so the caller still has to handle the
                // failure.
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Failed to convert matrix to transform",
                    elementData,
                    null,
                    ex,
                    $"Matrix elements: {string.Join(", ", matrixWorld)}");
                throw;
            }
        }

        /// <summary>
        /// Snaps near-zero noise to exact zero so that later IsAlmostEqualTo and cross-product
        /// checks are not spoiled by tiny components. Example: -0.0009 becomes 0 and 2.71828
        /// becomes 2.7183; Math.Round rounds midpoints to even by default.
        /// </summary>
        private double ToleranceValue(double value)
        {
            double t = 0.001;
            if (Math.Abs(value) < t)
            {
                return 0;
            }
            return Math.Round(value, 4);
        }   

        #region Transform Methods

        /// <summary>
        /// Translates the instance so its first connector lands on the origin of the given
        /// transform. Only the origin is used; orientation is handled separately by
        /// FirstProductRotation.
        /// </summary>
        public void FirstProductMove(FamilyInstance instance, Transform jsonMatrixWorld, Connector firstConnector)
        {
            try
            {
                // Target minus current position, so adding this vector to the connector origin
                // gives the matrix origin.
                XYZ translation = jsonMatrixWorld.Origin - firstConnector.Origin;
                // Moves shorter than the application's ShortCurveTolerance are skipped.
                if (translation.GetLength() > doc.Application.ShortCurveTolerance)
                {
                    ElementTransformUtils.MoveElement(doc, instance.Id, translation);
                }
                // Regenerates even when no move happened, so connector data read afterwards is
                // current.
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                // The error is only logged; the caller continues with the element where it was.
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.ElementMoveFailed,
                    "Failed to move first product",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Translation length: {(jsonMatrixWorld.Origin - firstConnector.Origin).GetLength()}");
            }
        }

        /// <summary>
        /// Aligns the first product to the line matrix in passes: direction vector to BasisY,
        /// neutral vector to BasisX, then their cross product to BasisZ. The face vectors are
        /// recomputed from ElbowFaceDirectionValues before each pass because every rotation changes
        /// them. All rotations pivot on the first connector's origin, so the position set by
        /// FirstProductMove is kept.
        /// </summary>
        public void FirstProductRotation(FamilyInstance instance, Transform lineMatrixWorld, Transform cabinetMatrixWorld, Connector firstConnector, ElementJsonDatas firstProduct, double? rotationAxe, bool control)
        {
            try
            {
                (XYZ vectorNeutral, XYZ vectorDirection, XYZ absoluteCrossVectorX) = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);
                // First pass: turns the element so its direction face matches the line's BasisY.
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisY, vectorDirection, firstConnector);
                doc.Regenerate();

                (vectorNeutral, vectorDirection, absoluteCrossVectorX) = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);
                // Second pass: with direction set, turns the neutral face onto the line's BasisX.
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisX, vectorNeutral, firstConnector);
                doc.Regenerate();

                (vectorNeutral, vectorDirection, absoluteCrossVectorX) = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);
                // Third pass: aligns neutral × direction with BasisZ, which settles any remaining
                // mirrored orientation.
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisZ, absoluteCrossVectorX, firstConnector);
                doc.Regenerate();

                // Son kontroller ve dönüşler
                (vectorNeutral, vectorDirection, absoluteCrossVectorX) = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);

                // If the line's BasisY equals the connector's outward normal, the element is
                // flipped half a turn about the connector's local X axis.
                if (lineMatrixWorld.BasisY.IsAlmostEqualTo(firstConnector.CoordinateSystem.BasisZ.Normalize()))
                {
                    Rotate180Degrees(instance, firstConnector, null, firstProduct.MODUL_KODU);
                }
                doc.Regenerate();

                (vectorNeutral, vectorDirection, absoluteCrossVectorX) = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);
                // Final check: any neutral drift left by the flip is corrected once more against
                // BasisX.
                if (!lineMatrixWorld.BasisX.IsAlmostEqualTo(vectorNeutral))
                {
                    RotateElementIfNecessary(instance, lineMatrixWorld.BasisX, vectorNeutral, firstConnector);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.ElementRotationFailed,
                    "Failed to rotate first product",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {firstProduct.MODUL_KODU}");
            }
        }

        /// <summary>
        /// Quarter-turn about the global X axis through the instance origin. Unlike most methods
        /// here it has no try/catch, so Revit exceptions reach the caller, and it does not
        /// regenerate.
        /// </summary>
        public void RotateElementForCabinetLine(FamilyInstance instance, Transform cabinetTransform)
        {
            Transform instanceTransform = instance.GetTransform();
            Line axisLine = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + XYZ.BasisX);
            const double angleInRadians = Math.PI / 2.0;
            ElementTransformUtils.RotateElement(doc, instance.Id, axisLine, angleInRadians);
        }

        /// <summary>
        /// Half-turn about the global Z axis through the instance origin; like the quarter-turn
        /// version it neither catches nor regenerates.
        /// </summary>
        public void RotateElementForCabinetLine180(FamilyInstance instance, Transform cabinetTransform)
        {
            Transform instanceTransform = instance.GetTransform();
            Line axisLine = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + XYZ.BasisZ);
            const double angleInRadians = Math.PI;
            ElementTransformUtils.RotateElement(doc, instance.Id, axisLine, angleInRadians);
        }

        /// <summary>
        /// Checks line and cabinet bases in the order X, Y, Z and corrects only the first mismatch
        /// found, using one rotation per call. AngleOnPlaneTo gives a signed angle from 0 to 2π
        /// about the chosen axis. Example: line X (1,0,0), cabinet X (0,1,0), line Z (0,0,1) gives
        /// a rotation of π/2 about line Z.
        /// </summary>
        public void RotateElementToStandardOrientation(FamilyInstance instance, Transform lineMatrixWorld, Transform cabinetMatrixWorld, ElementJsonDatas elementData)
        {
            try
            {
                Transform instanceTransform = instance.GetTransform();
                XYZ lineBasisX = lineMatrixWorld.BasisX;
                XYZ lineBasisY = lineMatrixWorld.BasisY;
                XYZ lineBasisZ = lineMatrixWorld.BasisZ;

                XYZ cabinetBasisX = cabinetMatrixWorld.BasisX;
                XYZ cabinetBasisY = cabinetMatrixWorld.BasisY;
                XYZ cabinetBasisZ = cabinetMatrixWorld.BasisZ;

                // These defaults leave angle at 0 when all three bases match, so the rotation
                // below is skipped.
                XYZ axis = XYZ.BasisX;
                double angle = 0.0;

                // Identify the misaligned axis
                if (!lineBasisX.IsAlmostEqualTo(cabinetBasisX))
                {
                    axis = lineBasisZ;
                    angle = lineBasisX.AngleOnPlaneTo(cabinetBasisX, lineBasisZ);
                }
                else if (!lineBasisY.IsAlmostEqualTo(cabinetBasisY))
                {
                    axis = lineBasisX;
                    angle = lineBasisY.AngleOnPlaneTo(cabinetBasisY, lineBasisX);
                }
                else if (!lineBasisZ.IsAlmostEqualTo(cabinetBasisZ))
                {
                    axis = lineBasisY;
                    angle = lineBasisZ.AngleOnPlaneTo(cabinetBasisZ, lineBasisY);
                }

                // Apply rotation if needed
                if (angle > doc.Application.ShortCurveTolerance)
                {
                    // The pivot is the instance origin, not a connector, so connector positions
                    // may shift.
                    Line rotationAxis = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + axis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotationAxis, angle);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Failed to rotate element to standard orientation",
                    elementData,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}");
            }
        }

        /// <summary>
        /// Converts degrees to radians, e.g. 90 gives π/2, and spins the instance about its first
        /// connector's own normal. Casting a null rotationAxe throws InvalidOperationException.
        /// </summary>
        private void RotationAxe(FamilyInstance instance, Connector firstConnector, double? rotationAxe)
        {
            double angleInRadians = (double)rotationAxe * Math.PI / 180.0;
            Line axisLine = Line.CreateBound(firstConnector.Origin, firstConnector.Origin + firstConnector.CoordinateSystem.BasisZ); // Dönüş eksenini oluştur
            ElementTransformUtils.RotateElement(doc, instance.Id, axisLine, angleInRadians); // Elemanı döndür
        }

        /// <summary>
        /// Returns the neutral and direction vectors from faceList together with their cross
        /// product neutral × direction; e.g. (1,0,0) and (0,1,0) give (0,0,1). A null vector is
        /// logged and rethrown, so callers' catch blocks see the failure.
        /// </summary>
        public (XYZ vectorNeutral, XYZ vectorDirection, XYZ crossVectorX) CalculateTransform(List<Data> faceDatas, (XYZ vectorNeutral, XYZ vectorDirection) faceList, Connector firstConnector)
        {
            XYZ vectorNeutral = XYZ.Zero;
            XYZ vectorDirection = XYZ.Zero;
            XYZ crossVectorX = XYZ.Zero;

            try
            {
                vectorNeutral = faceList.vectorNeutral;    // Nötr vektör
                vectorDirection = faceList.vectorDirection; // Yön vektörü

                // Null kontrolü
                if (vectorNeutral == null || vectorDirection == null)
                {
                    throw new InvalidOperationException("vectorNeutral or vectorDirection is null!");
                }

                // Çapraz çarpımı hesapla
                crossVectorX = vectorNeutral.CrossProduct(vectorDirection);

                return (vectorNeutral, vectorDirection, crossVectorX);
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.FamilyNeutralDirectionParts,
                    "Neutral and direction parts are missing in the product.",
                    null,
                    null,
                    ex,
                    $"ConnectorID: {firstConnector?.Id}, vectorNeutral: {vectorNeutral}, vectorDirection: {vectorDirection}");
                throw;
            }
        }

        /// <summary>
        /// Thin wrapper so callers of this class can reach GeometryProcessor's nearest-face
        /// calculation through the same object.
        /// </summary>
        public (XYZ vectorNeutral, XYZ vectorDirection) CalculateDistanceFirstStep(List<Data> dataList, XYZ connectorOrigin)
        {
            return GeometryProcessor.CalculateDistanceFirstStep(dataList, connectorOrigin);
        }
        /// <summary>
        /// Turns the instance so its connector faces the parent connector, then translates it so
        /// both origins meet. The rotation pivots on the parent connector origin. When the two
        /// normals are parallel the cross product has zero length and no rotation happens;
        /// RotateInstanceToMatchConnector handles that case afterwards with a 180° flip.
        /// </summary>
        public void FaceSync(FamilyInstance instance, Connector parentConnector, Connector nextConnector)
        {
            try
            {
                XYZ instanceSelectedFaceOrigin = parentConnector.Origin;
                XYZ instanceSelectedFaceNormal = parentConnector.CoordinateSystem.BasisZ;
                XYZ parentConnectorOriginForSync = nextConnector.Origin;
                XYZ secondproductNormal = nextConnector.CoordinateSystem.BasisZ;

                // Measures against the negated normal because mated connectors point in opposite
                // directions.
                double angleInRadians = instanceSelectedFaceNormal.AngleTo(secondproductNormal.Negate());
                XYZ rotationAxis = instanceSelectedFaceNormal.CrossProduct(secondproductNormal).Normalize();

                if (!rotationAxis.IsZeroLength() && Math.Abs(angleInRadians) > doc.Application.ShortCurveTolerance)
                {
                    Line rotationLine = Line.CreateBound(instanceSelectedFaceOrigin, instanceSelectedFaceOrigin + rotationAxis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotationLine, angleInRadians);
                }
                doc.Regenerate();
                // Re-read after Regenerate because the rotation has moved the instance's
                // connector.
                parentConnectorOriginForSync = nextConnector.Origin;
                // Parent minus next, so the move brings the next connector onto the parent
                // connector's origin.
                XYZ movingVector = parentConnector.Origin - parentConnectorOriginForSync;
                ElementTransformUtils.MoveElement(doc, instance.Id, movingVector);
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Failed to sync faces",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Parent Connector ID: {parentConnector.Id}, Next Connector ID: {nextConnector.Id}");
            }
        }
        /// <summary>
        /// Rotates the instance so instanceFace turns onto parentFace, pivoting on nextConnector's
        /// origin. The axis is instanceFace × parentFace and the angle comes from AngleTo (0 to π).
        /// Example: instanceFace (1,0,0) and parentFace (0,1,0) give axis (0,0,1) and π/2, which
        /// turns X onto Y. Parallel faces give angle 0 and no rotation.
        /// </summary>
        public void RotateElementIfNecessary(FamilyInstance instance, XYZ parentFace, XYZ instanceFace, Connector nextConnector)
        {
            try
            {
                parentFace = parentFace.Normalize();
                instanceFace = instanceFace.Normalize();
                
                XYZ rotationAxis = instanceFace.CrossProduct(parentFace).Normalize();
                double angleInRadians = instanceFace.AngleTo(parentFace);
                
                // Opposite faces leave the cross product with no usable length, so the connector's
                // normal is used as the axis for a half-turn instead.
                if (Math.Abs(angleInRadians - Math.PI) < doc.Application.ShortCurveTolerance)
                {
                    rotationAxis = nextConnector.CoordinateSystem.BasisZ;
                    angleInRadians = Math.PI;
                }
                
                if (!rotationAxis.IsZeroLength() && Math.Abs(angleInRadians) > doc.Application.ShortCurveTolerance) 
                {
                    Line rotationLine = Line.CreateBound(nextConnector.Origin, nextConnector.Origin + rotationAxis);
                    try
                    {
                        ElementTransformUtils.RotateElement(doc, instance.Id, rotationLine, angleInRadians);
                    }
                    catch (Exception ex)
                    {
                        // A failed rotation is logged separately and the method returns normally
                        // without rotating.
                        Exceptions.ErrorLogger.LogElementError(
                            Exceptions.ErrorCode.TransformationFailed,
                            "Failed to rotate element",
                            null,
                            null,
                            ex,
                            $"Element ID: {instance.Id.IntegerValue}, Angle: {angleInRadians}, Rotation Axis: {rotationAxis}");
                    }
                }
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Exception in RotateElementIfNecessary",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}");
            }
        }
        /// <summary>
        /// Half-turn about the connector's local X axis through its origin, keeping the connector
        /// in place while reversing its normal. The connector reference is read at call time.
        /// </summary>
        public void Rotate180Degrees(FamilyInstance instance, Connector connector, Connector parentConnector, string modulKodu)
        {
            try
            {
                XYZ basisX = connector.CoordinateSystem.BasisX;
                Line axisLine = Line.CreateBound(connector.Origin, connector.Origin + basisX);
                double angleInRadians = Math.PI;
                ElementTransformUtils.RotateElement(doc, instance.Id, axisLine, angleInRadians);
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Failed to rotate 180 degrees",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}");
            }
        }
        /// <summary>
        /// Converts a fixed quaternion to an axis and angle with QuaternionToAxisAngle and applies
        /// it about the connector origin when the axis is non-zero and the angle exceeds 0.001
        /// radians. The rotation does not depend on the instance's current transform.
        /// </summary>
        public void Rotate180DegreesOffsets(FamilyInstance instance, Connector connector, string modulKodu)
        {
            try
            {
                Transform transform = instance.GetTransform();
                Quaternion rotationR = Quaternion.FromRotationMatrix(transform.BasisX, transform.BasisY, transform.BasisZ);
                Quaternion rotationX180Degrees = new Quaternion(0, 0, 1, 0);
                Quaternion combinedRotation = rotationX180Degrees;
                Quaternion.QuaternionToAxisAngle(combinedRotation, out XYZ combinedRotationAxis, out double combinedRotationAngle);
                if (!combinedRotationAxis.IsZeroLength() && Math.Abs(combinedRotationAngle) > 0.001)
                {
                    Line rotationLine = Line.CreateBound(connector.Origin, connector.Origin + combinedRotationAxis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotationLine, combinedRotationAngle);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Failed to rotate with offsets",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}");
            }
            // Runs after the catch as well, so the document is regenerated even when the rotation
            // failed.
            doc.Regenerate();
        }
        /// <summary>
        /// Returns true only when it actually rotated. A half-turn about the connector normal is
        /// applied when the instance's "Ref" text differs from modulKodu. If the instance has no
        /// "Ref" parameter, LookupParameter returns null, the resulting exception is logged, and
        /// the result is false.
        /// </summary>
        public bool Last180DegreeRotate(FamilyInstance instance, Connector connector, string modulKodu)
        {
            try
            {
                string refValue = instance.LookupParameter("Ref").AsString();
                XYZ connectorDirection = connector.CoordinateSystem.BasisZ;
                if (refValue != modulKodu)
                {
                    XYZ rotationAxis = connectorDirection;
                    double angleInRadians = Math.PI;
                    // The angle is always π, so in practice only the axis length decides this
                    // test.
                    if (!rotationAxis.IsZeroLength() && Math.Abs(angleInRadians) > doc.Application.ShortCurveTolerance)
                    {
                        Line rotationLine = Line.CreateBound(connector.Origin, connector.Origin + rotationAxis);
                        try
                        {
                            ElementTransformUtils.RotateElement(doc, instance.Id, rotationLine, angleInRadians);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Exceptions.ErrorLogger.LogElementError(
                                Exceptions.ErrorCode.TransformationFailed,
                                "Failed in Last180DegreeRotate",
                                null,
                                null,
                                ex,
                                $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Exception in Last180DegreeRotate",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}");
            }
            return false;
        }
        /// <summary>
        /// Rotates the instance by -90° about its own X direction, with the axis placed through the
        /// parent connector origin, then regenerates.
        /// </summary>
        public void CorrectPanelOrientation(FamilyInstance instance, Connector parentConnector)
        {
            try
            {
                Transform instanceTransform = instance.GetTransform(); // Elemanın dönüşümünü al
                XYZ axisBasisX = instanceTransform.BasisX; // Elemanın X ekseni
                Line axis = Line.CreateBound(parentConnector.Origin, parentConnector.Origin + axisBasisX); // Dönüş eksenini oluştur
                double angleInRadians = -Math.PI / 2.0; // 90 derece dönüş açısı (radyan cinsinden)

                // Elemanı döndür
                ElementTransformUtils.RotateElement(doc, instance.Id, axis, angleInRadians);

                // Dokümanı yenile
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Failed to correct panel orientation",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}");
            }
        }

        /// <summary>
        /// Attaches an instance to its parent in order: face sync, a flip when the normals are
        /// still parallel, connector lookup, alignment of the instance's front to its neutral
        /// vector, and a final Ref-based half-turn. It returns the connector to use for the next
        /// element, and returns the current value even on failure.
        /// </summary>
        public Connector RotateInstanceToMatchConnector(FamilyInstance instance, Connector parentConnector, Connector nextConnector, string modulKodu)
        {
            try
            {
                FaceSync(instance, parentConnector, nextConnector);
                doc.Regenerate();

                // Equal normals after FaceSync mean the parallel case it cannot rotate, so a
                // half-turn reverses the connector.
                if (parentConnector.CoordinateSystem.BasisZ.IsAlmostEqualTo(nextConnector.CoordinateSystem.BasisZ))
                {
                    Rotate180Degrees(instance, nextConnector, parentConnector, modulKodu);
                }

                doc.Regenerate();

                var (ppf_N, ppf_F, nextvectorNeutral, nextvectorFront) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                ConnectorManager connectorManager = new ConnectorManager(doc, null);
                // Looks up the connector again through ConnectorManager; the returned connector
                // replaces nextConnector in every later step and becomes the return value.
                nextConnector = connectorManager.FindCurrentConnector(instance, parentConnector, nextConnector);


                doc.Regenerate();

                (ppf_N, ppf_F, nextvectorNeutral, nextvectorFront) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                // Rotates the instance only when the first two vectors returned by
                // GetNeutralAndDirectionVectors differ, turning the second onto the first.
                if (!ppf_N.IsAlmostEqualTo(ppf_F))
                {
                    RotateElementIfNecessary(instance, ppf_N, ppf_F, nextConnector);
                }

                doc.Regenerate();

                var (pppf_N, pppf_F, pnextvectorNeutral, pnextvectorFront) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);


                bool controlflag = false;
                // Tries the Ref-based half-turn only when both returned vector pairs already
                // agree.
                if (pppf_N.IsAlmostEqualTo(pppf_F) && pnextvectorNeutral.IsAlmostEqualTo(pnextvectorFront))
                {
                    controlflag = Last180DegreeRotate(instance, nextConnector, modulKodu);
                }
                doc.Regenerate();
                var (Nppf_N, Nppf_F, Nnextvector, NnextvectorFront) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);
                // After that half-turn, a front vector that no longer matches the neutral vector
                // is handled by toggling the "Neutral inside" parameter instead of rotating again.
                if (controlflag == true)
                {
                    if (!Nppf_N.IsAlmostEqualTo(Nppf_F))
                    {
                        Parameter parameter = instance.LookupParameter("Neutral inside");
                        // Toggles the value: 1 becomes 0, and any other value, including 0,
                        // becomes 1.
                        int inverse = parameter.AsInteger().Equals(1) ? 0 : 1;
                        parameter.Set(inverse);
                    }
                }

                doc.Regenerate();
                return nextConnector;
            }
            catch (Exception ex)
            {
                Exceptions.ErrorLogger.LogElementError(
                    Exceptions.ErrorCode.TransformationFailed,
                    "Failed to rotate instance to match connector",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}");
                // On failure the caller still gets a connector: the looked-up one if the lookup
                // finished, otherwise the one passed in.
                return nextConnector;
            }
        }
        #endregion
    }
}
