using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    internal class Exchange
    {
        public Exchange(Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;
            UnitType unitType = new UnitType(doc);
            _unitType = unitType;
        }
        #region Globals
        Document doc;
        UIDocument uidoc;
        List<ElementId> Elbows = new List<ElementId>();
        List<ElementId> ElementList = new List<ElementId>();
        List<ElementId> UsedList = new List<ElementId>();
        UnitType _unitType;
        #endregion
        public void VerticalOffsetChange()
        {
            Transaction transaction = new Transaction(doc,"Vertical Offset Changing");
            transaction.Start();
            SeconMethod();
            transaction.Commit();
        }
        static void Debug(Document doc, string messagee, Element element)
        {
            Pipe pipe = LineProps.CreatePipe(doc, LineProps.MidPoint(element), new XYZ(0, 0, 0));
            doc.Regenerate();
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), messagee.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            doc.Delete(pipe.Id);
        }
        static void Debug(Document doc, string messagee, XYZ Point)
        {
            Pipe pipe = LineProps.CreatePipe(doc, Point, new XYZ(0, 0, 0));
            doc.Regenerate();
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), messagee.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            doc.Delete(pipe.Id);
        }
        private List<ElementId> Elbows_in_Line(List<ElementId> elementIds)
        {
            List<ElementId> elbows = new List<ElementId>();
            for (int i = 0; i < elementIds.Count(); i++)
            {
                if (doc.GetElement(elementIds[i]).LookupParameter("G-ProductTypeId").AsValueString().Equals("2"))
                {
                    elbows.Add(elementIds[i]);
                }
            }
            return elbows;
        }
        private bool ElememtTypeId(ElementId currentelement, string value)
        {
            if (doc.GetElement(currentelement).LookupParameter("G-ProductTypeId").AsValueString().Equals(value))
            {
                return true;
            }
            return false;
        }
        private void Method(List<ElementId> elementIds)
        {
            for (int i = 0; i < elementIds.Count(); i++)
            {
                if (ElememtTypeId(elementIds[i], "1"))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "1111", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    List<XYZ> Pointss = LineProps.ElementConnectorPoints(doc.GetElement(elementIds[i]));
                    if (LineProps.IsGoingUp(Pointss.First(), Pointss.Last()))
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "22222 yukari aşaği", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        List<Element> connecteds = LineProps.ConnectedElements(doc.GetElement(elementIds[i]));
                        bool var = true;
                        if (connecteds.Count().Equals(2))
                        {
                            Debug(doc, "elbow1", connecteds.First());
                            Debug(doc, "elbow2", connecteds.Last());
                            for (int a = 0; a < connecteds.Count(); a++)
                            {
                                if (ElememtTypeId(connecteds[a].Id, "2"))
                                {
                                    var = true;
                                }
                                else
                                {
                                    var = false;
                                    break;
                                }
                            }
                            if (var)
                            {
                                try
                                {
                                    Transform el = ((Instance)connecteds.First()).GetTransform();
                                    Transform st = ((Instance)connecteds.Last()).GetTransform();

                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), (LineProps.Distance(new XYZ(0, 0, el.Origin.Z), new XYZ(0, 0, st.Origin.Z)) * _unitType.UnitFactor).ToString() + "\n" + (1000 / _unitType.UnitFactor).ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    if (LineProps.Distance(new XYZ(0, 0, el.Origin.Z), new XYZ(0, 0, st.Origin.Z)) <= (1000 / _unitType.UnitFactor))
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "İstediğim aralıkta", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                        }
                    }
                }
            }
        }
        private void SeconMethod()
        {
            Element ElementA = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            Element ElementB = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            List<Connector> cons1 = LineProps.ElementsEmptyConnectors(ElementA);
            List<Connector> cons2 = LineProps.ElementsEmptyConnectors(ElementB);
            XYZ RevizePoint = (cons1.First().Origin + cons2.Last().Origin) / 2;
            FamilySymbol type = Helper.InsertElement(doc, "631_VELVEREN_KX_UV_DV_Vertical Offset", "Standard");
            FamilyInstance c = null;
            if (!type.IsActive)
            {
                type.Activate();
                
            }
            c = doc.Create.NewFamilyInstance(RevizePoint, type, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                DirectionOfConnectors(c);
                Set_Y_Parameter(c, DistanceBetweenCons(cons1.First(), cons2.First()));
        }
        private void DirectionOfConnectors(Element element)
        {
            List<Connector> connectors = LineProps.ElementConnectors(element);

#if DEBUG
            for (int i = 0; i < connectors.Count(); i++)
            {
                XYZ Origin = LineProps.MidPoint(element);
                Pipe directionPipe = LineProps.CreatePipe(doc, Origin, new XYZ(connectors[i].Origin.X, connectors[i].Origin.Y, Origin.Z));
                Debug(doc, "debug", connectors[i].Origin);
                doc.Delete(directionPipe.Id);
            }
#endif
        }
        private void Rotation(Element element)
        {
            List<Connector> connectors = LineProps.ElementConnectors(element);
            XYZ point2 = LineProps.MidPoint(element);
            try
            {
                Line line = Line.CreateBound(point2, new XYZ(point2.X, point2.Y, connectors.First().Origin.Z));
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Rotation done !", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                ElementTransformUtils.RotateElement(doc, element.Id, line, Math.PI / 2);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        private double DistanceBetweenCons(Element element)
        {
            List<Connector> cons = LineProps.ElementConnectors(element);

            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), (LineProps.Distance(new XYZ(0, 0, cons.First().Origin.Z), new XYZ(0, 0, cons.Last().Origin.Z)) * _unitType.UnitFactor).ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            return LineProps.Distance(new XYZ(0, 0, cons.First().Origin.Z), new XYZ(0, 0, cons.Last().Origin.Z)) * _unitType.UnitFactor;
        }
        private double DistanceBetweenCons(Connector c1, Connector c2)
        {
            return LineProps.Distance(new XYZ(0, 0, c1.Origin.Z), new XYZ(0, 0, c2.Origin.Z));
        }

        private void Set_Y_Parameter(Element element,double value)
        {
            try
            {
                
                Parameter parameter = element.LookupParameter("Y");
                parameter.Set(value);

            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

    }
}
