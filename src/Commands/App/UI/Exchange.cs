using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

using Pipe = Autodesk.Revit.DB.Plumbing.Pipe;

namespace Busbar_2025.Commands.App.UI
{
    class Exchange
    {
        private Document doc;
        private UIDocument uidoc;
        private UnitType _unitType;
        private List<ElementId> Elbows = new List<ElementId>();
        private List<ElementId> ElementList = new List<ElementId>();
        private List<ElementId> UsedList= new List<ElementId>();


        public Exchange(Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;

            UnitType unitType = new UnitType(doc);
            this._unitType = unitType;
            
        }
        public void VerticalOffsetChange()
        {
            Transaction trans= new Transaction(doc);

            trans.Start("Vertical Offset Changing");

            PlaceVerticalOffset();
            trans.Commit();

        }

        private static void Debug(Document doc, string messagee, Element element)
        {

            XYZ midPoint = LineProps.MidPoint(element);

            Pipe pipe = LineProps.CreatePipe(doc, midPoint, new XYZ(0, 0, 0));
            doc.Regenerate();

            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), messagee.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

            doc.Delete(pipe.Id);
        }
        private static void Debug(Document doc, string messagee, XYZ Point)
        {

            Pipe pipe = LineProps.CreatePipe(doc, Point, new XYZ(0,0,0));
            doc.Regenerate();

            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), messagee.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

            doc.Delete(pipe.Id);
        }
        #region Calculating Methods
        private List<ElementId> Elbows_in_Line(List<ElementId> elementIds)
        {
            List<ElementId> Elbows=new List<ElementId>();
            for (int i= 0; i < elementIds.Count();i++)
            {
                if (doc.GetElement(elementIds[i]).LookupParameter("G-ProductTypeId").AsValueString().Equals("2"))
                {
                    Elbows.Add(elementIds[i]);
                }
            }
            return Elbows;
        }
        private Boolean ElememtTypeId(ElementId currentelement,string value)
        {
            if (doc.GetElement(currentelement).LookupParameter("G-ProductTypeId").AsValueString().Equals(value))
            {
                return true;
            }
            else { return false; }

        }
        private void Method(List<ElementId> elementIds)
        {

            for (int i= 0; i < elementIds.Count();i++)
            {
                if(ElememtTypeId(elementIds[i],"1"))
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), "1111", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    List<XYZ> connectorPoints = LineProps.ElementConnectorPoints(doc.GetElement(elementIds[i]));
                    if (LineProps.IsGoingUp(connectorPoints.First(),connectorPoints.Last())) // dikey busbar olup olmadığı denetleniyor.
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), "22222 yukari aşaği", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        List<Element> connectedelements = LineProps.ConnectedElements(doc.GetElement(elementIds[i]));

                        Boolean flag=true;
                        if (connectedelements.Count().Equals(2))
                        {
                            Debug(doc, "elbow1", connectedelements.First());
                            Debug(doc, "elbow2", connectedelements.Last());
                            for (int j = 0; j < connectedelements.Count(); j++)
                            {
                                if (ElememtTypeId(connectedelements[j].Id, "2")) // eğer o busbarın bağlı elemanları elbowsa
                                {
                                    flag = true;
                                }
                                else
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            if (flag)
                            {
                                try
                                {
                                    Transform transform0= ((FamilyInstance)connectedelements.First()).GetTransform(); // yakın busbarın koordinatları alındı
                                    Transform transform1 = ((FamilyInstance)connectedelements.Last()).GetTransform();

                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), (LineProps.Distance(new XYZ(0, 0, transform0.Origin.Z), new XYZ(0, 0, transform1.Origin.Z)) * _unitType.UnitFactor).ToString() + "\n" + (1000 / (_unitType.UnitFactor)).ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                
                                    if(LineProps.Distance(new XYZ(0, 0, transform0.Origin.Z), new XYZ(0, 0,transform1.Origin.Z))<=(1000)/(_unitType.UnitFactor))
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), "İstediğim aralıkta", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                                
                            }
                        }
                    }
                }
            }
        }
        #endregion
        private void PlaceVerticalOffset()
        {
            Element element0= doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            Element element1=doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            List<Connector> element0_connectors = LineProps.ElementsEmptyConnectors(element0);
            List<Connector> element1_connectors = LineProps.ElementsEmptyConnectors(element1);
            XYZ MidPointXYZ= (element0_connectors.First().Origin + element1_connectors.Last().Origin) / 2;
            FamilySymbol VerticalOffsetSymbol = Helper.InsertElement(doc, "631_VELVEREN_KX_UV_DV_Vertical Offset", "Standard");
            FamilyInstance verticalOffsetIns = null;
            if(!VerticalOffsetSymbol.IsActive)
            {
                VerticalOffsetSymbol.Activate();
            }
            verticalOffsetIns = doc.Create.NewFamilyInstance(MidPointXYZ, VerticalOffsetSymbol, StructuralType.NonStructural);
            DirectionOfConnectors(verticalOffsetIns);

            Set_Y_Parameter(verticalOffsetIns, DistanceBetweenCons(element0_connectors.First(), element1_connectors.First()));
        }
        private void DirectionOfConnectors(Element element)
        {
            List<Connector> connectors= LineProps.ElementConnectors(element);
#if DEBUG
            for (int i =0;i < connectors.Count();i++)
            {
                XYZ midpoint = LineProps.MidPoint(element);
                Pipe directionPipe = LineProps.CreatePipe(doc, midpoint, new XYZ(connectors[i].Origin.X, connectors[i].Origin.Y, midpoint.Z));
                Debug(doc, "debug", connectors[i].Origin);
                doc.Delete(directionPipe.Id);
            }
#endif
        }
        private void Rotation(Element element)
        {
            List<Connector> connectors = LineProps.ElementConnectors(element);
            XYZ pointxyz= LineProps.MidPoint(element);
            try
            {
                Line line = Line.CreateBound(pointxyz, new XYZ(pointxyz.X,pointxyz.Y,connectors.First().Origin.Z));
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), "Rotation done !", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                ElementTransformUtils.RotateElement(doc, element.Id, line, (Math.PI / 2));
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            
        }
        private double DistanceBetweenCons(Element element)
        {
            List<Connector> connectors = LineProps.ElementConnectors(element);
            
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), (LineProps.Distance(new XYZ(0, 0, connectors.First().Origin.Z), new XYZ(0, 0,connectors.Last().Origin.Z)) * _unitType.UnitFactor).ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

            return LineProps.Distance(new XYZ(0, 0, connectors.First().Origin.Z), new XYZ(0, 0, connectors.Last().Origin.Z))*_unitType.UnitFactor;
        }

        private double DistanceBetweenCons(Connector c1, Connector c2)
        {
            return LineProps.Distance(new XYZ(0, 0, c1.Origin.Z), new XYZ(0, 0, c2.Origin.Z));
        }
        private void Set_Y_Parameter(Element element,double value)
        {
            try
            {
                element.LookupParameter("Y").Set(value);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

        }
    }
} 
