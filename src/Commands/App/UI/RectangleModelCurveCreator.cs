/*
 * Draws a rectangle as four model lines on one sketch plane. The constructor fixes the document
 * and plane, and CreateRectangle turns a center, size and heading into corners and joins them in
 * order, with CreateModelCurve making each edge. The lines are added to the model, so the caller
 * needs an open transaction.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands.App.UI
{
    public class RectangleModelCurveCreator
    {
        private Document _document;
        private SketchPlane _sketchPlane;

        public RectangleModelCurveCreator(Document document, SketchPlane sketchPlane)
        {
            _document = document;
            _sketchPlane = sketchPlane;
        }


        public List<ModelCurve> CreateRectangle(Autodesk.Revit.DB.XYZ centerPoint, double width, double height, Autodesk.Revit.DB.XYZ direction)
        {
            // Normalize the direction vector
            XYZ directionNormalized = direction.Normalize();

            // Calculate the vectors from the center to the corners
            XYZ widthVector = directionNormalized * width;
            // Height runs across the heading in the horizontal plane. With center (0,0,0), width
            // 4, height 2 and direction (1,0,0), direction × Z is (0,-1,0), so the corners come
            // out as (-2,1,0), (2,1,0), (2,-1,0) and (-2,-1,0); a vertical direction gives a zero
            // cross product and so no height vector.
            XYZ heightVector = directionNormalized.CrossProduct(XYZ.BasisZ).Normalize() * height;

            // Calculate the corner points
            XYZ topLeft = centerPoint - widthVector / 2.0 - heightVector / 2.0;
            XYZ topLeftt = topLeft;
            XYZ topRight = topLeft + widthVector;
            XYZ bottomRight  = topRight + heightVector;
            XYZ bottomLeft= topLeft + heightVector;

            // Create ModelCurve lines
            var rectangleStructure = new List<ModelCurve>();

            rectangleStructure.Add(CreateModelCurve(topLeftt, topRight));
            rectangleStructure.Add(CreateModelCurve(topRight, bottomRight));
            rectangleStructure.Add(CreateModelCurve(bottomRight, bottomLeft));
            rectangleStructure.Add(CreateModelCurve(bottomLeft, topLeftt));

            return rectangleStructure;
        }

        private ModelCurve CreateModelCurve(XYZ start, XYZ end)
        {
            Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(start, end);
            return _document.Create.NewModelCurve(line, _sketchPlane);
        }
    }
}
