/*
 * Places and orients Revit family instances from a 16-number world matrix and from connector
 * geometry. MatrixToTransform builds the target Transform. FirstProductMove and
 * FirstProductRotation bring the first product onto it. RotateInstanceToMatchConnector joins each
 * later instance to its parent connector through FaceSync, the 180-degree flips and
 * RotateElementIfNecessary. The only shared state is the document. Moves and rotations are
 * followed by doc.Regenerate so that connector origins and face vectors read afterwards reflect
 * the new position. Because ElementTransformUtils and parameter changes edit the model, callers
 * need an open transaction on that document.
 */
using Autodesk.Revit.DB;
using Busbar_2025.Commands;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.EasyBusbarEntegration.Services
{
    /// <summary>
    /// Every move, rotation and Regenerate below goes to the single document passed in, so an
    /// instance of this class serves one document only.
    /// </summary>
    public class TransformHelper
    {
        private Document doc;

        public TransformHelper(Document doc)
        { this.doc = doc; }

        /// <summary>
        /// Reads the list as a column-major 4x4 matrix, with the translation in elements 12 to 14.
        /// BasisX is the negated third column, BasisY is the second column, and BasisZ is the first
        /// column, because its two negations cancel. For the identity list this gives BasisX
        /// (0,0,-1), BasisY (0,1,0) and BasisZ (1,0,0), which is a right-handed set. Only the
        /// origin goes through ConvertToCentimeters; the basis vectors are used unscaled.
        /// </summary>
        public Transform MatrixToTransform(List<double> matrixWorld, ElementJsonDatas elementData)
        {
            // This check sits outside the try, so a null or wrong-sized list throws without being
            // logged.
            if (matrixWorld == null || matrixWorld.Count != 16)
                throw new ArgumentException("Matrix must contain 16 elements.");
                
            try
            {
                Transform transform = Transform.Identity;

                for (int i = 0; i < matrixWorld.Count; i++)
                {
                    // Writes the rounded values back into the caller's list, so the caller sees
                    // them changed after the call. The error detail below also prints these
                    // rounded values.
                    matrixWorld[i] = ToleranceValue(matrixWorld[i]);
                }
                transform.BasisX = new XYZ(matrixWorld[8], matrixWorld[9], matrixWorld[10]) * -1; // Kesiciler için
                transform.BasisY = new XYZ(matrixWorld[4], matrixWorld[5], matrixWorld[6]); 
                transform.BasisZ = new XYZ(-matrixWorld[0], -matrixWorld[1], -matrixWorld[2]) * -1; // Kesiciler için

                transform.Origin = EasyBusbarFactors.ConvertToCentimeters(new XYZ(matrixWorld[12], matrixWorld[13], matrixWorld[14]));
                return transform;
            }
            catch (Exception ex)
            {
                // Logs and then rethrows, so the caller still has to handle the failure.
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed,
                    $"Failed to convert matrix to transform",
                    elementData,
                    null,
                    ex,
                    $"Matrix elements: {string.Join(", ", matrixWorld)}"
                );
                throw;
            }
        }

        /// <summary>
        /// Snaps near-zero matrix entries to exactly zero and rounds the rest to four decimals. For
        /// example, -0.0009 becomes 0, while 0.001 is not below the tolerance and stays 0.001.
        /// 1.234567 becomes 1.2346.
        /// </summary>
        private double ToleranceValue(double value)
        {
            double tolerance = 0.001;
            if (Math.Abs(value) < tolerance)
            {
                return 0;
            }
            return Math.Round(value, 4);
        }

        /// <summary>
        /// Translates the instance by target origin minus connector origin, so that the connector
        /// lands on the matrix origin. For example, a target at (10,0,0) and a connector at (4,0,0)
        /// move the instance by (6,0,0).
        /// </summary>
        public void FirstProductMove(FamilyInstance instance, Transform jsonMatrixWorld, Connector firstConnector)
        {
            try
            {
                XYZ translation = jsonMatrixWorld.Origin - firstConnector.Origin;
                // The if has no braces, so it guards only the move; a shift no longer than
                // ShortCurveTolerance is skipped, and Regenerate runs either way.
                if(translation.GetLength() > doc.Application.ShortCurveTolerance)
                ElementTransformUtils.MoveElement(doc, instance.Id, translation);
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                // Failures are logged but not rethrown, so the caller continues with the instance
                // wherever it is. The detail recomputes the translation length.
                ErrorLogger.LogElementError(
                    ErrorCode.ElementMoveFailed,
                    "Failed to move first product",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Translation length: {(jsonMatrixWorld.Origin - firstConnector.Origin).GetLength()}"
                );
            }
        }

        /// <summary>
        /// Aligns the instance's face vectors to the line matrix in three passes, all turning about
        /// axes through the first connector's origin. Direction goes to BasisY, neutral to BasisX,
        /// and cross to BasisZ. Then it flips 180 degrees if the line's BasisY matches the
        /// connector's BasisZ, and corrects neutral once more.
        /// </summary>
        public void FirstProductRotation(FamilyInstance instance, Transform lineMatrixWorld, Transform cabinetMatrixWorld, Connector firstConnector, ElementJsonDatas firstProduct, double? rotationAxe, bool control)
        {
            try
            {
                // Face vectors are recomputed from the instance's current geometry before every
                // pass, because the previous rotation changed them; reusing earlier vectors would
                // aim each pass at a stale orientation.
                XYZ vectorDirection = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector).vectorDirection;
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisY, vectorDirection, firstConnector);
                
                doc.Regenerate();

                XYZ vectorNeutral = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector).vectorNeutral;
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisX, vectorNeutral, firstConnector);
                                
                doc.Regenerate();

                XYZ vectorCross = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector).vectorCross;
                RotateElementIfNecessary(instance, lineMatrixWorld.BasisZ, vectorCross, firstConnector);

                doc.Regenerate();
                var results = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector);
                // If the connector's Z points along the line's BasisY, a half turn about the
                // connector's BasisX reverses that Z.
                if (lineMatrixWorld.BasisY.IsAlmostEqualTo(firstConnector.CoordinateSystem.BasisZ.Normalize()))
                {
                    Rotate180Degrees(instance, firstConnector,null,firstProduct.MODUL_KODU);
                }
                doc.Regenerate();
                var cosVector = CalculateTransform(GeometryProcessor.ElbowFaceDirectionValues(instance), CalculateDistanceFirstStep(GeometryProcessor.ElbowFaceDirectionValues(instance), firstConnector.Origin), firstConnector).vectorNeutral;
                // Neutral can drift after the flip, so one more rotation brings it back onto the
                // line's BasisX if it no longer matches.
                if(!lineMatrixWorld.BasisX.IsAlmostEqualTo((cosVector)))
                {
                    RotateElementIfNecessary(instance, lineMatrixWorld.BasisX, cosVector, firstConnector);
                    doc.Regenerate();
                }

                
            }
            catch (Exception ex)
            {
                // Errors from CalculateTransform, which rethrows, also end here. They are logged
                // and the method returns normally.
                ErrorLogger.LogElementError(
                    ErrorCode.ElementRotationFailed,
                    "Failed to rotate first product",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {firstProduct.MODUL_KODU}"
                );
            }
        }

        /// <summary>
        /// Turns a quarter turn about world X through the instance origin, whatever the instance's
        /// own axes are. No Regenerate follows, so geometry read afterwards needs one.
        /// </summary>
        public void RotateElementForCabinetLine(FamilyInstance instance, Transform cabinetTransform)
        {
            var instanceTransform = instance.GetTransform();
            Line axis = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + XYZ.BasisX);
            ElementTransformUtils.RotateElement(doc, instance.Id, axis, Math.PI/2);
        }
        /// <summary>
        /// Half turn about world Z through the instance origin. Like the quarter-turn variant, it
        /// does not regenerate.
        /// </summary>
        public void RotateElementForCabinetLine180(FamilyInstance instance, Transform cabinetTransform)
        {
            var instanceTransform = instance.GetTransform();
            Line axis = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + XYZ.BasisZ);
            ElementTransformUtils.RotateElement(doc, instance.Id, axis, Math.PI);
        }

        /// <summary>
        /// Corrects at most one axis per call, checking X first, then Y, then Z. For example, if
        /// the line's X is (1,0,0), the cabinet's X is (0,1,0) and the line's Z is (0,0,1), it
        /// rotates pi/2 about the line's Z.
        /// </summary>
        public void RotateElementToStandardOrientation(FamilyInstance instance, Transform lineMatrixWorld, Transform cabinetMatrixWorld, ElementJsonDatas elementData)
        {
            try
            { 
                var instanceTransform = instance.GetTransform();
                XYZ lineBasisX = lineMatrixWorld.BasisX;
                XYZ lineBasisY = lineMatrixWorld.BasisY;
                XYZ lineBasisZ = lineMatrixWorld.BasisZ;
                XYZ cabinetBasisX = cabinetMatrixWorld.BasisX;
                XYZ cabinetBasisY = cabinetMatrixWorld.BasisY;
                XYZ cabinetBasisZ = cabinetMatrixWorld.BasisZ;

                // With these defaults, a line and cabinet whose bases all match give angle 0, and
                // nothing rotates.
                XYZ axis = XYZ.BasisX;
                double angle = 0.0;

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

                // AngleOnPlaneTo returns a value from 0 up to 2*pi, so only positive angles above
                // ShortCurveTolerance cause a rotation.
                if (angle > doc.Application.ShortCurveTolerance)
                {
                    Line rotationAxis = Line.CreateBound(instanceTransform.Origin, instanceTransform.Origin + axis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotationAxis, angle);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed,
                    "Failed to rotate element to standard orientation",
                    elementData,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}"
                );
            }
        }

        /// <summary>
        /// Converts degrees to radians, for example 90 to pi/2, and turns about the connector's Z
        /// through its origin. Casting a null double? throws InvalidOperationException. No
        /// Regenerate follows.
        /// </summary>
        private void RotationAxe(FamilyInstance instance, Connector firstConnector, double? rotationAxe)
        {
            double rotationAngle = ((double)rotationAxe * Math.PI) / 180;
            Line rotationAxis = Line.CreateBound(firstConnector.Origin, firstConnector.Origin + firstConnector.CoordinateSystem.BasisZ);
            ElementTransformUtils.RotateElement(doc, instance.Id, rotationAxis, rotationAngle);
        }

        #region Element Rotation 

        /// <summary>
        /// Returns the neutral and direction vectors together with their cross product.
        /// </summary>
        /// <param name="faceDatas">List containing Face and Product information.</param>
        /// <param name="faceList">Vector Neutral and direction (calculate)</param>
        /// <param name="firstConnector">Connector used for error reporting.</param>
        /// <returns>Returns the neutral, direction and cross vectors.</returns>
        /// <exception cref="InvalidOperationException"></exception>
        public (XYZ vectorNeutral, XYZ vectorDirection, XYZ vectorCross) CalculateTransform(List<Data> faceDatas, (XYZ vectorNeutral, XYZ vectorDirection) faceList, Connector firstConnector)
        {
            // Starts at Zero so the catch block can print whatever values were reached.
            XYZ jsonVectorNeutral = XYZ.Zero;
            XYZ jsonVectorDirection = XYZ.Zero;
            XYZ jsonVectorCross = XYZ.Zero;

            try
            {
                jsonVectorNeutral = faceList.vectorNeutral; // First Neutral Point.
                jsonVectorDirection = faceList.vectorDirection; // First Direction Point.
            
                // XYZ is a reference type, so either tuple member can be null; that case is turned
                // into an exception, which is logged and rethrown.
                if (jsonVectorNeutral == null || jsonVectorDirection == null)
                {
                    throw new InvalidOperationException("vectorNeutral or vectorDirection is null!");
                }

                // The cross vector is neutral x direction and is not normalized. For example,
                // neutral (1,0,0) and direction (0,1,0) give (0,0,1).
                jsonVectorCross = jsonVectorNeutral.CrossProduct(jsonVectorDirection);

                return (jsonVectorNeutral, jsonVectorDirection, jsonVectorCross);
             }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed,
                    "Neutral and direction parts are missing in the product.",
                    null,
                    null,
                    ex,
                    $"ConnectorID: {firstConnector?.Id}, vectorNeutral: {jsonVectorNeutral}, vectorDirection: {jsonVectorDirection}"
                );
                throw;
            }
        }

        /// <summary>
        /// Passes straight through to GeometryProcessor.CalculateDistanceFirstStep;
        /// FirstProductRotation uses it to get the vectors that CalculateTransform takes.
        /// </summary>
        public (XYZ vectorNeutral, XYZ vectorDirection) CalculateDistanceFirstStep(List<Data> dataList, XYZ connectorOrigin)
        {
            return GeometryProcessor.CalculateDistanceFirstStep(dataList, connectorOrigin);

        }

        #endregion Element Rotation


        #region Element Sync

        /// <summary>
        /// Turns the instance so that the next connector's Z faces opposite the parent's Z, then
        /// moves it so the two origins meet. For example, parent Z (1,0,0) and next Z (0,1,0) give
        /// axis (0,0,1) and angle pi/2, which turns next Z to (-1,0,0).
        /// </summary>
        public void FaceSync(FamilyInstance instance, Connector parentConnector, Connector nextConnector)
        {
            try
            {
                XYZ motherOrigin = parentConnector.Origin;
                XYZ motherVectorZ = parentConnector.CoordinateSystem.BasisZ;

                XYZ nextOrigin = nextConnector.Origin;
                XYZ nextVectorZ = nextConnector.CoordinateSystem.BasisZ;

                double angle = motherVectorZ.AngleTo(nextVectorZ.Negate());

                XYZ rotationAxis = motherVectorZ.CrossProduct(nextVectorZ).Normalize();
                // When the two Z vectors are parallel, the cross-product axis has zero length and
                // no rotation happens here. RotateInstanceToMatchConnector handles the
                // same-direction case with a separate 180-degree flip.
                if (!rotationAxis.IsZeroLength() && Math.Abs(angle) > doc.Application.ShortCurveTolerance)
                {
                    Line rotateLine = Line.CreateBound(motherOrigin, motherOrigin + rotationAxis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotateLine, angle);
                }
                doc.Regenerate();
                // The origin is read after Regenerate because the rotation moved the connector;
                // the offset must use its new position.
                var connectorOrigin = nextConnector.Origin;
                var offset=  parentConnector.Origin - connectorOrigin;
                ElementTransformUtils.MoveElement(doc, instance.Id, offset);
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed,
                    "Failed to sync faces",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}, Parent Connector ID: {parentConnector.Id}, Next Connector ID: {nextConnector.Id}"
                );
            }
        }

        /// <summary>
        /// Turns instanceFace onto parentFace about the axis instanceFace x parentFace, through the
        /// connector's origin. For example, instanceFace (1,0,0) and parentFace (0,1,0) give axis
        /// (0,0,1) and angle pi/2.
        /// </summary>
        public void RotateElementIfNecessary(FamilyInstance instance, XYZ parentFace, XYZ instanceFace, Connector nextConnector)
        {
            try
            {
                parentFace = parentFace.Normalize();
                instanceFace = instanceFace.Normalize();

                XYZ rotationAxis = instanceFace.CrossProduct(parentFace).Normalize();
                double angle = instanceFace.AngleTo(parentFace);
                // Opposite vectors have a zero cross product, so in that case the connector's Z
                // serves as the axis for a half turn.
                if (Math.Abs(angle - Math.PI) < doc.Application.ShortCurveTolerance)
                {
                    rotationAxis = nextConnector.CoordinateSystem.BasisZ;
                    angle = Math.PI;
                }
                // Parallel vectors, or an angle within tolerance, need no turn. No Regenerate is
                // done here, so callers regenerate afterwards.
                if (rotationAxis.IsZeroLength() || Math.Abs(angle) <= doc.Application.ShortCurveTolerance)
                {
                    return;
                }

                Line rotateLine = Line.CreateBound(nextConnector.Origin, nextConnector.Origin + rotationAxis);

                // Rotation failures are logged here and other failures in the outer catch; neither
                // rethrows.
                try
                {
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotateLine, angle);
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogElementError(
                        ErrorCode.TransformationFailed,
                        $"Failed to rotate element",
                        null,
                        null,
                        ex,
                        $"Element ID: {instance.Id.IntegerValue}, Angle: {angle}, Rotation Axis: {rotationAxis}"
                    );
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed,
                    "Exception in RotateElementIfNecessary",
                    null,
                    null,
                    ex,
                    $"Element ID: {instance.Id.IntegerValue}"
                );
            }
        }


        /// <summary>
        /// A half turn about the connector's own X keeps its origin fixed and reverses its Y and Z,
        /// so the connector's face points the other way.
        /// </summary>
        public void Rotate180Degrees(FamilyInstance instance, Connector connector, Connector parentConnector, string modulKodu)
        {
            try
            {
                XYZ nextBasisX = connector.CoordinateSystem.BasisX;
                Line axis = Line.CreateBound(connector.Origin, connector.Origin + nextBasisX);
                
                ElementTransformUtils.RotateElement(doc, instance.Id, axis, Math.PI);
                doc.Regenerate();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed, 
                    $"Failed to rotate 180 degrees",  
                    null,  
                    null, 
                    ex,  
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}"
                );
            }
        }

        /// <summary>
        /// Turns a half turn about an axis taken from QuaternionToAxisAngle on a fixed quaternion,
        /// so the turn applied does not depend on the instance's current rotation. The turn passes
        /// through the connector's origin.
        /// </summary>
        public void Rotate180DegreesOffsets(FamilyInstance instance, Connector connector, string modulKodu)
        {
            try
            {
                var instanceTransform = instance.GetTransform();
                Quaternion pastRotation = Quaternion.FromRotationMatrix(instanceTransform.BasisX, instanceTransform.BasisY, instanceTransform.BasisZ);

                Quaternion rotate180 = new Quaternion(0, 0, 1, 0);
                Quaternion resultRotate = rotate180;

                Quaternion.QuaternionToAxisAngle(resultRotate, out XYZ axis, out double angle);
                if ((!axis.IsZeroLength() && Math.Abs(angle) > 0.001))
                {
                    Line rotateLine = Line.CreateBound(connector.Origin, connector.Origin + axis);
                    ElementTransformUtils.RotateElement(doc, instance.Id, rotateLine, angle);
                    doc.Regenerate();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed, 
                    $"Failed to rotate with offsets",  
                    null,  
                    null, 
                    ex,  
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}"
                );
            }
            // Runs even after a logged failure, so the document is regenerated on every path.
            doc.Regenerate();

        }

        /// <summary>
        /// Returns true only when the instance's "Ref" text differs from modulKodu and the half
        /// turn about the connector's Z succeeds. It returns false when they match or when anything
        /// fails. If the "Ref" parameter is missing, LookupParameter gives null; the resulting
        /// exception is logged and the method returns false.
        /// </summary>
        public bool Last180DegreeRotate(FamilyInstance instance, Connector connector, string modulKodu)
        {
            try
            {
                string sapCode = instance.LookupParameter("Ref").AsString();
                XYZ nextBasisZ = connector.CoordinateSystem.BasisZ;
                if (sapCode != modulKodu)
                {
                    XYZ axis = nextBasisZ;
                    double angle = Math.PI;

                    if (!axis.IsZeroLength() && Math.Abs(angle) > doc.Application.ShortCurveTolerance)
                    {
                        Line rotateLine = Line.CreateBound(connector.Origin, connector.Origin + axis);

                        try
                        {
                            ElementTransformUtils.RotateElement(doc, instance.Id, rotateLine, angle);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogElementError(
                                ErrorCode.TransformationFailed, 
                                $"Failed in Last180DegreeRotate",  
                                null,  
                                null, 
                                ex,  
                                $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}"
                            );
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed, 
                    $"Exception in Last180DegreeRotate",  
                    null,  
                    null, 
                    ex,  
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}"
                );
            }
            return false;
        }

        /// <summary>
        /// A quarter turn in the negative sense about the instance's own X, through the parent
        /// connector's origin.
        /// </summary>
        public void CorrectPanelOrientation(FamilyInstance instance, Connector parentConnector)
        {
            try
            {
                var instanceTransform = instance.GetTransform();
                XYZ basisX = instanceTransform.BasisX;

                Line axis = Line.CreateBound(parentConnector.Origin, parentConnector.Origin + basisX);
                ElementTransformUtils.RotateElement(doc, instance.Id, axis, -(Math.PI/2));

                doc.Regenerate();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed, 
                    $"Failed to correct panel orientation",  
                    null,  
                    null, 
                    ex,  
                    $"Element ID: {instance.Id.IntegerValue}"
                );
            }
        }

        /// <summary>
        /// Joins the instance to the parent connector in stages, regenerating between them.
        /// FaceSync comes first, then a flip if both Z vectors still point the same way. Next it
        /// re-finds the connector, aligns neutral, and may do a last half turn. It returns the
        /// connector found after the moves so that callers keep working with it.
        /// </summary>
        public Connector RotateInstanceToMatchConnector(FamilyInstance instance, Connector parentConnector, Connector nextConnector, string modulKodu)
        {
            try
            {
                FaceSync(instance, parentConnector, nextConnector);
                doc.Regenerate();
                // FaceSync cannot fix Z vectors that point the same way, because their cross axis
                // is zero; a half turn about the next connector's X reverses its Z.
                if (parentConnector.CoordinateSystem.BasisZ.IsAlmostEqualTo(nextConnector.CoordinateSystem.BasisZ))
                {
                    Rotate180Degrees(instance, nextConnector, parentConnector, modulKodu);
                }
                doc.Regenerate();
                GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);
                ConnectorManager cbc =  new ConnectorManager(doc, null);
                // The re-found connector replaces nextConnector; the neutral rotation and the
                // return value use it from here on.
                nextConnector = cbc.FindCurrentConnector(instance, parentConnector, nextConnector);
                doc.Regenerate();
                //!SECTION Neutrality 
                (XYZ vectorNeutralOne, XYZ vectorNeutralTwo, _, _) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                if (!vectorNeutralOne.IsAlmostEqualTo(vectorNeutralTwo))
                {
                    RotateElementIfNecessary(instance, vectorNeutralOne, vectorNeutralTwo, nextConnector);
                }
                doc.Regenerate();
                (XYZ computedVectorNeutral, XYZ productVectorNeutral, XYZ instanceDirectionVector, XYZ parentDirectionVector) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                bool control= false;
                // The last half turn is tried only when both neutral vectors and both direction
                // vectors already match.
                if (computedVectorNeutral.IsAlmostEqualTo(productVectorNeutral) && instanceDirectionVector.IsAlmostEqualTo(parentDirectionVector))
                {
                    control = Last180DegreeRotate(instance, nextConnector, modulKodu);
                }
                doc.Regenerate();
                (XYZ computedVector, XYZ productVector, _, _) = GeometryProcessor.GetNeutralAndDirectionVectors(parentConnector.Owner as FamilyInstance, instance);

                // If the half turn left the neutral vectors apart, the "Neutral inside" value is
                // toggled rather than rotated again: 1 becomes 0, and any other value becomes 1.
                if (control && !computedVector.IsAlmostEqualTo(productVector))
                {
                    Parameter neutralInside = instance.LookupParameter("Neutral inside");
                    int newValue = neutralInside.AsInteger().Equals(1) ? 0 : 1;
                    neutralInside.Set(newValue);
                }

                doc.Regenerate();
                return nextConnector;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogElementError(
                    ErrorCode.TransformationFailed, 
                    $"Failed to rotate instance to match connector",  
                    null,  
                    null, 
                    ex,  
                    $"Element ID: {instance.Id.IntegerValue}, Module Code: {modulKodu}"
                );
                // On failure it returns whichever connector was current, which may already be the
                // re-found one.
                return nextConnector;
            }
        }
        #endregion
    }
}
