/*
 * Builds three labeled direction markers in a row past the end of a reference line, for the
 * choices TO, TYR and TYL. The two holder classes carry a marker's model line, its label note, and
 * the host family and connector copied from the reference. For each choice, GetDirections creates
 * a labeled segment along the reference direction plus a short crossbar or side stub turned about
 * a vertical axis. Every element is made in the document, so an open transaction is required, and
 * the returned list holds the six markers in creation order.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Line = Autodesk.Revit.DB.Line;

namespace Busbar_2025.Commands.App.UI
{
    public class DirectionLine
    {
        public DirectionType Name;
        public ChoosedTextNoteTypes choosedTextNote;
        public Element Line=null;
        public Element HostedFamily = null;
        public Connector hostedConnector=null;
        public TextNote textNote=null;
    }

    /// <summary>
    /// Same shape as DirectionLine but keyed by TModuleDirectionTypes. Only the labeled segments
    /// get TextNote and choosedTextNote set; the stubs leave them at null and default.
    /// </summary>
    public class TModuleDirecionLine
    {
        public TModuleDirectionTypes Name;
        public ChoosedTextNoteTypes choosedTextNote;
        public Element Line=null;
        public Element HostedFamily = null;
        public Connector hostedConnector=null;
        public TextNote TextNote=null;

    }

    public class TModuleDirectionLineManager
    {
        private DirectionLine refDirectionLine=null;
        private Document document=null;
        private SketchPlane sketchPlane=null;

        public TModuleDirectionLineManager(Document document,DirectionLine refDirectionLine,SketchPlane sketchPlane)
        {
            this.refDirectionLine = refDirectionLine;
            this.document = document;
            this.sketchPlane = sketchPlane;
        }


        /// <summary>
        /// Let E be the reference line's end and d its unit direction, in internal length units.
        /// The TO segment runs from E+d to E+2d, with a crossbar of length 2 centered on E+2d. The
        /// TYR segment runs from E+3d to E+5d, with a length-1 stub from E+4d. The TYL segment runs
        /// from E+6d to E+8d, with a length-1 stub from E+7d.
        /// </summary>
        public List<TModuleDirecionLine> GetDirections()
        {
            Autodesk.Revit.DB.Color clr = new Color(0x71, 0x79, 0x7E);


            // The reference must hold a ModelCurve, and its endpoint 1 is where the markers start.
            var refModelCurve = this.refDirectionLine.Line as ModelCurve;

            //references line direction
            var direction = Autodesk.Revit.DB.Line.CreateBound(refModelCurve.GeometryCurve.GetEndPoint(0), refModelCurve.GeometryCurve.GetEndPoint(1)).Direction;


            //creation of first line TO
            var startPoint = refModelCurve.GeometryCurve.GetEndPoint(1);
            // The one-unit step leaves a gap between the reference line and the first marker.
            startPoint += direction * 1;

            var tempDirection = direction * 1;
            var endPoint = startPoint + tempDirection;

            List<TModuleDirecionLine> result = new List<TModuleDirecionLine>();

            //creation of arrow sign
            TModuleDirecionLine first_TO_line = new TModuleDirecionLine
            {
                Line = CreateModelLine(document, sketchPlane, startPoint, endPoint),

                Name = TModuleDirectionTypes.TO,
                HostedFamily = refDirectionLine.HostedFamily,
                hostedConnector = refDirectionLine.hostedConnector,

            };


            // Each label is centered on the midpoint of its segment and drawn in clr.
            TextNoteManager textTO1 = new TextNoteManager
                ("TO", startPoint, endPoint, document,clr);

            first_TO_line.TextNote = textTO1.Create();
            first_TO_line.choosedTextNote = ChoosedTextNoteTypes.To;



            tempDirection = direction * 2;
            startPoint = endPoint;
            endPoint = startPoint + (tempDirection);

            // The crossbar is first drawn along the axis, from E+2d to E+4d around midpoint E+3d,
            // and is then turned 90° about the vertical through that midpoint.
            Autodesk.Revit.DB.XYZ lineMidPoint = (startPoint + endPoint) / 2.0;
            Autodesk.Revit.DB.Line axis = Autodesk.Revit.DB.Line.CreateBound(lineMidPoint, lineMidPoint + Autodesk.Revit.DB.XYZ.BasisZ);


            TModuleDirecionLine def_TO_line = new TModuleDirecionLine
            {
                Line = CreateModelLine(document, sketchPlane, startPoint, endPoint),
                Name = TModuleDirectionTypes.TO,
                HostedFamily = refDirectionLine.HostedFamily,
                hostedConnector = refDirectionLine.hostedConnector,
            };


            Autodesk.Revit.DB.ElementTransformUtils.RotateElement(document, def_TO_line.Line.Id, axis, Math.PI / 2.0);

            // Moving by (E+2d) − (E+3d) = −d shifts the turned crossbar so its center sits on the
            // tip of the TO segment, giving a T shape.
            Autodesk.Revit.DB.XYZ translationVector = ((Autodesk.Revit.DB.CurveElement)(first_TO_line.Line as Autodesk.Revit.DB.ModelCurve)).GeometryCurve.GetEndPoint(1) - lineMidPoint;
            Autodesk.Revit.DB.ElementTransformUtils.MoveElement(document, def_TO_line.Line.Id, translationVector);

            document.Regenerate();


            result.Add(first_TO_line);
            result.Add(def_TO_line);




            //TYR
            tempDirection = direction * 2;

            // The TYR segment is placed relative to the TO segment's stored end, not to the
            // current endPoint, which by now is the crossbar's pre-rotation end E+4d.
            startPoint = ((Autodesk.Revit.DB.CurveElement)(first_TO_line.Line as Autodesk.Revit.DB.ModelCurve)).GeometryCurve.GetEndPoint(1) + direction * 1;
            endPoint = startPoint + tempDirection;



            TModuleDirecionLine first_TYR_line = new TModuleDirecionLine
            {
                Line = CreateModelLine(document, sketchPlane, startPoint, endPoint),
                Name = TModuleDirectionTypes.TYR,
                HostedFamily = refDirectionLine.HostedFamily,
                hostedConnector = refDirectionLine.hostedConnector,
            };

            TextNoteManager textTYR1 = new TextNoteManager
                ("TYR", startPoint, endPoint, document,clr);

            first_TYR_line.TextNote = textTYR1.Create();
            first_TYR_line.choosedTextNote = ChoosedTextNoteTypes.Tyr;

            // The stub starts at the segment's midpoint, so it points sideways out of the middle
            // of the label segment.
            lineMidPoint = (((Autodesk.Revit.DB.CurveElement)(first_TYR_line.Line as Autodesk.Revit.DB.ModelCurve)).GeometryCurve.GetEndPoint(0) +
                ((Autodesk.Revit.DB.CurveElement)(first_TYR_line.Line as Autodesk.Revit.DB.ModelCurve)).GeometryCurve.GetEndPoint(1)) / 2.0;


            tempDirection = direction * 1;
            startPoint = lineMidPoint;
            endPoint = startPoint + tempDirection;


            TModuleDirecionLine def_TYR_line = new TModuleDirecionLine
            {
                Line = CreateModelLine(document, sketchPlane, startPoint, endPoint),
                Name = TModuleDirectionTypes.TYR,
                HostedFamily = refDirectionLine.HostedFamily,
                hostedConnector = refDirectionLine.hostedConnector,
            };
            var axis_TYR = Autodesk.Revit.DB.Line.CreateBound(lineMidPoint, lineMidPoint + Autodesk.Revit.DB.XYZ.BasisZ);


            // A −90° turn about +Z swings d clockwise seen from above. For d = (1,0,0) the TYR
            // stub ends at E+4d+(0,−1,0), while the +90° turn for TYL gives E+7d+(0,1,0).
            Autodesk.Revit.DB.ElementTransformUtils.RotateElement(document, def_TYR_line.Line.Id, axis_TYR, -Math.PI / 2.0);
            document.Regenerate();

            result.Add(first_TYR_line);
            result.Add(def_TYR_line);





            //TYL
            tempDirection = direction * 2;

            // TYL follows the same pattern one unit past the TYR segment's end, so the three
            // labeled segments are separated by one-unit gaps.
            startPoint = ((Autodesk.Revit.DB.CurveElement)(first_TYR_line.Line as Autodesk.Revit.DB.ModelCurve)).GeometryCurve.GetEndPoint(1) + direction * 1;
            endPoint = startPoint + tempDirection;

            TModuleDirecionLine first_TYL_line = new TModuleDirecionLine
            {
                Line = CreateModelLine(document, sketchPlane, startPoint, endPoint),
                Name = TModuleDirectionTypes.TYL,
                HostedFamily = refDirectionLine.HostedFamily,
                hostedConnector = refDirectionLine.hostedConnector,
            };

            TextNoteManager textTYL1 = new TextNoteManager
                ("TYL", startPoint, endPoint, document,clr);

            first_TYL_line.TextNote = textTYL1.Create();
            first_TYL_line.choosedTextNote = ChoosedTextNoteTypes.Tyl;

            lineMidPoint=(((Autodesk.Revit.DB.CurveElement)(first_TYL_line.Line as  Autodesk.Revit.DB.ModelCurve)).GeometryCurve.GetEndPoint(0) +
                ((Autodesk.Revit.DB.CurveElement)(first_TYL_line.Line as  Autodesk.Revit.DB.ModelCurve)).GeometryCurve.GetEndPoint(1)) / 2.0;

            tempDirection = direction * 1;
            startPoint = lineMidPoint;
            endPoint = startPoint + tempDirection;


            TModuleDirecionLine def_TYL_line = new TModuleDirecionLine
            {
                Line = CreateModelLine(document, sketchPlane, startPoint, endPoint),
                Name = TModuleDirectionTypes.TYL,
                HostedFamily = refDirectionLine.HostedFamily,
                hostedConnector = refDirectionLine.hostedConnector,
            };

            // axis_TYR is reused here as the vertical axis through the TYL segment's midpoint.
            axis_TYR = Autodesk.Revit.DB.Line.CreateBound(lineMidPoint, lineMidPoint + Autodesk.Revit.DB.XYZ.BasisZ);


            Autodesk.Revit.DB.ElementTransformUtils.RotateElement(document, def_TYL_line.Line.Id, axis_TYR, Math.PI / 2.0);
            document.Regenerate();

            result.Add(first_TYL_line);
            result.Add(def_TYL_line);

            return result;
        }

        /// <summary>
        /// The points must lie on sketchPlane for NewModelCurve to accept the line.
        /// </summary>
        private Autodesk.Revit.DB.ModelCurve CreateModelLine(Autodesk.Revit.DB.Document doc,
            Autodesk.Revit.DB.SketchPlane sketchPlane,
            Autodesk.Revit.DB.XYZ startPoint, Autodesk.Revit.DB.XYZ endPoint)
        {

            var mcLine = Line.CreateBound(startPoint, endPoint);

            return doc.Create.NewModelCurve(mcLine, sketchPlane);
        }
    }
}
