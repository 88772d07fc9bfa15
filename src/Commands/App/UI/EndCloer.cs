/*
 * Places end-closer fittings on the open ends of a connected busbar run, and can delete them
 * again. InsertEndClosers works in order. It activates the family symbol and, for each connected
 * element with an unconnected connector, collects one record into empty_elements. It then creates
 * one closer per record into EndClosers and commits. A second transaction turns each closer.
 * empty_elements and EndClosers are kept index-aligned, so entry i of one belongs to entry i of
 * the other, and the turning, connecting and parameter-setting loops all depend on that pairing.
 * Parameter values come from the product choices held in Buttons.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands.App.UI
{
    class EndCloser
    {
        /// <summary>
        /// Set by CreateFamilySymbol to whatever Helper.InsertElement returns, activated first when
        /// it is not null.
        /// </summary>
        private FamilySymbol EndCloserSymbol;
        /// <summary>
        /// Filled by GetElements with at most one record per connected element; a record is removed
        /// when its closer cannot be created.
        /// </summary>
        private List<BusbarElement> empty_elements= new List<BusbarElement>(); 
        /// <summary>
        /// Created closers, in the same order as the remaining entries of empty_elements.
        /// </summary>
        private List<Element> EndClosers=new List<Element>();
        /// <summary>
        /// Supplied by the caller and started and committed here more than once, so it must not
        /// already be running when a public method is called.
        /// </summary>
        private Transaction transaction;
        private Document document;
        /// <summary>
        /// Any element of the run; it is the starting point from which every connected element is
        /// collected.
        /// </summary>
        private Element any_element;

        /// <summary>
        /// Divides the chosen ampere value before it is written to a closer.
        /// </summary>
        private double UnitFactor;
        public EndCloser(Transaction trans,Document doc,Element element)
        {
            transaction = trans;
            document = doc;
            any_element = element;
            UnitType _unitType=new UnitType (doc);
            this.UnitFactor = _unitType.UnitFactor;
        }
        public void InsertEndClosers()
        {
            
            // Activation must come before creation, and collection must come before creation,
            // because CreateEndCloser walks empty_elements and uses EndCloserSymbol.
            transaction.Start();
            CreateFamilySymbol();
            GetElements();
            CreateEndCloser();
            transaction.Commit();
           

            // Turning runs in its own transaction after the closers are committed, so it works on
            // instances already in the document.
            transaction.Start();
            RotationControl();
            transaction.Commit();

        }

        /// <summary>
        /// Deletes, in one transaction, every family instance of the end-closer family found among
        /// the elements connected to any_element.
        /// </summary>
        public void RemoveEndClosers()
        {
            transaction.Start();

            List<ElementId> connectedElements= LineProps.GetAllConnectedElements(any_element, true);
            for (int i= 0; i < connectedElements.Count();i++)
            {
                Element element=document.GetElement(connectedElements[i]);
                // The check needs both the runtime type name and the family name, so other
                // fittings in the run are left in place.
                if (element.GetType().Name.Equals("FamilyInstance") && ((FamilyInstance)element).Symbol.FamilyName.Equals("631_VELVEREN_KX_S_End Closer"))
                {
                    document.Delete(element.Id);
                }
            }
            // Regenerates so the document reflects the deletions before the commit.
            document.Regenerate();
            transaction.Commit();
        }
     
        #region FamilySymbol Connection Process
        /// <summary>
        /// Revit requires a symbol to be active before instances of it can be placed, so an
        /// inactive one is activated here.
        /// </summary>
        private void CreateFamilySymbol()
        {
            FamilySymbol familySymbol = Helper.InsertElement(document, "631_VELVEREN_KX_S_End Closer", "Standard");
            if(familySymbol != null)
            {
                if (!familySymbol.IsActive)
                {
                    familySymbol.Activate(); // aktif olmayan ailye aktif ediliyor.
                }
            }
            EndCloserSymbol = familySymbol;
        }
        /// <summary>
        /// For each connected element, the first unconnected connector produces a record and the
        /// loop then breaks. An element with two free ends therefore yields only one record.
        /// </summary>
        private void GetElements()
        {
            List<ElementId> connectedElements=LineProps.GetAllConnectedElements(any_element, true);
            for (int i= 0; i < connectedElements.Count();i++)
            {
                List<Connector> connectors = LineProps.ElementConnectors(document.GetElement(connectedElements[i]));// elements alınıyor 
                for (int j= 0; j < connectors.Count();j++)
                {
                    if (connectors[j].IsConnected.Equals(false)) // bosta konnector bulnduktan sonra onu busbarelement classına aktarıyoruz
                    {
                        BusbarElement busbarElement= new BusbarElement();
                        busbarElement.ElementId = connectors[j].Owner.Id; 
                        busbarElement.connectors = connectors;
                        busbarElement.Element_Direction = LineProps.Direction(connectors[j].Owner);
                        busbarElement.EmptyConnector= LineProps.ElementsEmptyConnectors(connectors[j].Owner).FirstOrDefault();
                        busbarElement.Element_Noutral_Directions = LineProps.NoutralDirections(connectors[j].Owner);
                        busbarElement.NeutralDirection= LineProps.NoutralDirection(connectors[j].Owner);

                        // For example, a direction of (0,0,1) marks the element as going up, and
                        // (1,0,0) leaves it horizontal.
                        if (!Math.Abs(LineProps.ModifyPoint(busbarElement.Element_Direction).Z).Equals(0)) // dikey olup olmadığını denetliyor.
                        {
                            busbarElement.IsGoingUp = true;
                        }
                        empty_elements.Add(busbarElement); // boş olan elemene storedlisteye atılıyor.
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// Places each closer at its record's free-connector origin, hosted on the busbar element
        /// and using the element's direction as reference direction.
        /// </summary>
        private void CreateEndCloser()
        {
            for (int i = 0; i < empty_elements.Count(); i++)
            {
                try
                {
                    FamilyInstance familyInstance = document.Create.NewFamilyInstance(empty_elements[i].EmptyConnector.Origin, EndCloserSymbol, empty_elements[i].Element_Direction, document.GetElement(empty_elements[i].ElementId), StructuralType.NonStructural);
                    EndClosers.Add(familyInstance);                
                }
                catch (Exception ex)
                {
                    // On failure the record is dropped and i is stepped back, so the next record,
                    // which now sits at index i, is not skipped and EndClosers stays aligned with
                    // empty_elements. The exception text is shown in a warning dialog.
                    empty_elements.RemoveAt(i);
                    i--;
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
        }
        private void RotationControl()
        {
            for (int i= 0; i < empty_elements.Count();i++)
            {
                //***** Aynı çizgi üzerindeki busbar elemanının konnektörlerini buluyor
                Line line= Line.CreateBound(empty_elements[i].connectors.First().Origin, empty_elements[i].connectors.Last().Origin);


                //***** Noktalar aynı çizgide ise döndürme işlemi yapılıyor
                if(empty_elements[i].IsGoingUp.Equals(false))
                {
                    // A horizontal busbar's closer is turned a quarter turn (π/2) about the axis
                    // through the busbar's first and last connector origins.
                    ElementTransformUtils.RotateElement(document, EndClosers[i].Id, line, Math.PI / 2);
                }
                else
                {
                    // A vertical busbar's closer is not turned; instead, the angle in degrees
                    // between the busbar's and the closer's neutral directions is computed.
                    XYZ dir1= LineProps.NoutralDirection(document.GetElement(empty_elements[i].ElementId));
                    XYZ dir2= LineProps.NoutralDirection(EndClosers[i]);

                    AngleBetweenDirections(dir1,dir2,true);
                }
            }
        }
        /// <summary>
        /// Joins each record's free connector to the first connector of the closer at the same
        /// index.
        /// </summary>
        private void ConnectElements()
        {
            for (int i= 0; i < empty_elements.Count();i++)
            {
                Connector connector0=empty_elements[i].EmptyConnector;
                Connector connector1= LineProps.ElementConnectors(EndClosers[i]).First();


                connector0.ConnectTo(connector1);
            }
        }
        /// <summary>
        /// Writes the product values to each closer; a failure on one closer is reported in a
        /// dialog and the loop goes on to the next.
        /// </summary>
        private void SetGeneralParameters()
        {
            for (int i= 0; i < EndClosers.Count();i++)
            {

                try
                {
                    SetSelectedCombinationValues(EndClosers[i], empty_elements[i].ElementId);

                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
        }

        /// <summary>
        /// product_variables and mixedliste are parallel: value i is written to parameter i, so
        /// both must keep the same order and length. The ampere value is parsed as double and
        /// divided by UnitFactor, and the next four are parsed as int. A non-numeric choice
        /// therefore throws before any parameter is written.
        /// </summary>
        public void SetSelectedCombinationValues(Element element, ElementId ref_element)
        {
            Autodesk.Revit.DB.Parameter para = null;
            List<String> product_variables = new List<String>() { "Line Name", "EL_NominalCurrent", "EL_BarCount", "EL_BusbarMaterial", "EL_IPRate", "EL_NominalCurrentCode" };
            List<object> mixedliste = new List<object>();
            mixedliste.Add(Buttons.ProductLineName);
            mixedliste.Add(Double.Parse(Buttons.ProductAmpere) / UnitFactor);
            mixedliste.Add(Int32.Parse(Buttons.ProductConductor));
            mixedliste.Add(Int32.Parse(Material(Buttons.ProductMaterial)));
            mixedliste.Add(Int32.Parse(IpRateParse(Buttons.ProductIPRate)));
            mixedliste.Add(Int32.Parse(Buttons.ProductCode));
            for (int i = 0; i < product_variables.Count(); i++)
            {

                para = element.LookupParameter(product_variables[i]);
                SetForDataType(para, mixedliste[i]);
            }
            // The closer's height receives the reference element's D_Width, and its width receives
            // the reference element's D_Height.
            para = element.LookupParameter("Busduct_Height");
            para.Set(document.GetElement(ref_element).LookupParameter("D_Width").AsDouble());
            para = element.LookupParameter("Busduct_Width");
            para.Set(document.GetElement(ref_element).LookupParameter("D_Height").AsDouble());
        }
        /// <summary>
        /// Picks the setter by the runtime type of the value: double and int go through Set, and
        /// string goes through SetValueString, which parses display text. Other types and a null
        /// parameter are skipped without notice, and exceptions are shown in a dialog.
        /// </summary>
        private void SetForDataType(Autodesk.Revit.DB.Parameter parameter, object mixedList_item)
        {
            try
            {
                if (parameter != null)
                {
                    Type type = mixedList_item.GetType();
                    if (type == typeof(double))
                    {
                        parameter.Set((double)mixedList_item);
                    }
                    else if (type == typeof(int))
                    {
                        parameter.Set((int)mixedList_item);
                    }
                    else if (type == typeof(string))
                    {
                        parameter.SetValueString((string)mixedList_item);
                    }
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }


        /// <summary>
        /// Only the exact text "Aluminium" maps to "1"; any other name maps to "2".
        /// </summary>
        private string Material(string material_name)
        {
            if (material_name.ToString().Equals("Aluminium"))
            {
                return "1";
            }
            else
            {
                return "2";
            }
        }
        /// <summary>
        /// Keeps only digit characters: "IP55" gives "55" and "IP 54" gives "54". Input with no
        /// digits gives an empty string, which Int32.Parse in SetSelectedCombinationValues rejects.
        /// </summary>
        private static string IpRateParse(string value)
        {
            string ipRate = string.Empty;
            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsDigit(value[i]))
                {
                    ipRate = ipRate + value[i].ToString();
                }
            }
            return ipRate;
        }

        /// <summary>
        /// Swaps X and Y with a sign change, turning a horizontal direction a quarter turn about Z.
        /// The endpoints are then shifted 2.5 units in opposite senses. For example, the line
        /// (0,0,0)-(10,0,0) has perpendicular (0,1,0) and becomes (0,2.5,0)-(10,-2.5,0).
        /// </summary>
        private Line PrependicularLine(Line line)
        {
            XYZ prependicular = new XYZ(-line.Direction.Y, line.Direction.X, line.Direction.Z);
            double offset = 5;
            XYZ newPoint1 = line.GetEndPoint(0) + offset / 2 * prependicular;
            XYZ newPoint2 = line.GetEndPoint(1) - offset / 2 * prependicular;
            Line newLine = Line.CreateBound(newPoint1, newPoint2);

            return newLine;
        }
        /// <summary>
        /// AngleTo gives radians from 0 to π; when flag is true the result is converted, so π/2
        /// returns 90.
        /// </summary>
        private double AngleBetweenDirections(XYZ Dir1, XYZ Dir2,bool flag)
        {
            double radianAngle=Dir1.AngleTo(Dir2);
            double degreeAngle=radianAngle*(180/Math.PI);
            if(flag==true)
            {
                return degreeAngle;
            }
            else
            {
                return radianAngle;
            }
        }
        #endregion 
    }
}
