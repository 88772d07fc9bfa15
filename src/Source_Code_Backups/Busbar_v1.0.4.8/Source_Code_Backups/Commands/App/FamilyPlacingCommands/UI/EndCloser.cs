/*
 * Puts end-closer fittings on the open ends of a run of connected busbar elements, and can take
 * them off again. InsertEndClosers fetches and activates the closer type through
 * Helper.InsertElement, records each connected element that has a free connector, and places a
 * closer on each, all within one start/commit of the given transaction. It then turns the closers
 * in a second start/commit. empty_elements and EndClosers are index-matched lists filled across
 * these calls, and the other helpers read them by that shared index. RemoveEndClosers deletes
 * fittings of the closer family from the same run.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    internal class EndCloser

    {
        private FamilySymbol EndCloserSymbol = null;

        private Transaction transaction = null;
        private Document document = null;
        private Element any_element = null;

        /// <summary>
        /// Entry i describes the host whose free end closer i sits on. Both lists live as long as
        /// the object and are not cleared between calls.
        /// </summary>
        List<BusbarElement> empty_elements = new List<BusbarElement>();
        List<Element> EndClosers = new List<Element>();

        /// <summary>
        /// Set from UnitType in the constructor; the nominal current is divided by it before being
        /// written.
        /// </summary>
        double UnitFactor = 0;

        public EndCloser(Transaction trans, Document doc, Element element)
        {
            transaction = trans;
            document = doc;
            any_element = element;

            UnitType unit = new UnitType(doc);
            UnitFactor = unit.UnitFactor;
        }

        public void InsertEndClosers()
        {
            // Activating the type and placing instances both change the document, so they happen
            // between Start and Commit. The type must be active before CreateEndCloser uses it.
            transaction.Start();

            CreateFamilySymbol();
            GetElements();
            CreateEndCloser();

            transaction.Commit();

            transaction.Start();
            RotationControl();
            transaction.Commit();

        }

        public void RemoveEndClosers()
        {
            transaction.Start();

            // Only family instances of the end-closer family among the connected elements are
            // deleted; other connected elements are left alone.
            var connected_elements = LineProps.GetAllConnectedElements(any_element, true);

            for (int i = 0; i < connected_elements.Count(); i++)
            {
                Element elem = document.GetElement(connected_elements[i]);
                // Comparing the runtime type name matches only objects whose exact class is
                // FamilyInstance.
                if (elem.GetType().Name.Equals("FamilyInstance"))
                {
                    if (((FamilyInstance)elem).Symbol.FamilyName.Equals("631_VELVEREN_KX_S_End Closer"))
                        document.Delete(elem.Id);
                }

            }
            document.Regenerate();
            transaction.Commit();
        }

        private void CreateFamilySymbol()
        {
            FamilySymbol familySymbol = Helper.InsertElement(document, "631_VELVEREN_KX_S_End Closer", "Standard");

            if (familySymbol != null)
            {
                // Check if the symbol is not already active
                if (!familySymbol.IsActive)
                {
                    // Activate the family symbol
                    familySymbol.Activate();
                }
            }

            EndCloserSymbol = familySymbol;
        }

        /// <summary>
        /// Each connected element contributes at most one entry, because the break stops at its
        /// first unconnected connector however many it has.
        /// </summary>
        private void GetElements()
        {
            var connected_elements = LineProps.GetAllConnectedElements(any_element, true);

            for (int i = 0; i < connected_elements.Count(); i++)
            {
                var connectors = LineProps.ElementConnectors(document.GetElement(connected_elements[i]));

                for (int j = 0; j < connectors.Count(); j++)
                {
                    if (connectors[j].IsConnected.Equals(false))
                    {

                        BusbarElement refElement = new BusbarElement
                        {
                            ElementId = connectors[j].Owner.Id,
                            connectors = connectors,
                            Element_Direction = LineProps.Direction(connectors[j].Owner),
                            EmptyConnector = LineProps.ElementsEmptyConnectors(connectors[j].Owner).FirstOrDefault(),
                            Element_Noutral_Directions = LineProps.NoutralDirections(connectors[j].Owner),
                            NeutralDirection = LineProps.NoutralDirection(connectors[j].Owner)
                        };


                        // IsGoingUp is set when the adjusted direction has any nonzero Z, which
                        // sends the element down the other branch of RotationControl.
                        if (!Math.Abs(LineProps.ModifyPoint(refElement.Element_Direction).Z).Equals(0.0))
                            refElement.IsGoingUp = true;

                        empty_elements.Add(refElement);
                        break;

                    }
                }
            }
        }
        private void CreateEndCloser()
        {
            for (int i = 0; i < empty_elements.Count(); i++)
            {
                try
                {
                    // The closer is hosted on the element at the free connector's origin, with the
                    // element's direction as the reference direction.
                    FamilyInstance Closer = document.Create.NewFamilyInstance(empty_elements[i].EmptyConnector.Origin,
                        EndCloserSymbol, empty_elements[i].Element_Direction, document.GetElement(empty_elements[i].ElementId),
                         Autodesk.Revit.DB.Structure.StructuralType.NonStructural
                        );
                    // On failure the entry is removed and i stepped back, so the next entry is
                    // retried at the same index and EndClosers stays aligned with empty_elements.
                    // With three entries and the second failing, the old third moves to index 1
                    // and pairs with the second closer.
                    EndClosers.Add(Closer);
                }

                catch (Exception message) { LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); empty_elements.RemoveAt(i); i--; }

            }
        }

        private void RotationControl()
        {

            for (int i = 0; i < empty_elements.Count(); i++)
            {



                // The axis runs between the origins of the element's first and last connectors, so
                // those two must be apart for CreateBound to succeed.
                var axe = Autodesk.Revit.DB.Line.CreateBound(empty_elements[i].connectors.First().Origin, empty_elements[i].connectors.Last().Origin);

                if (empty_elements[i].IsGoingUp.Equals(false))
                {
                    // When IsGoingUp is false, the closer gets a quarter turn about that axis.
                    ElementTransformUtils.RotateElement(document, EndClosers[i].Id, axe, System.Math.PI / 2);

                }

                else
                {

                    Autodesk.Revit.DB.XYZ dir1 = LineProps.NoutralDirection(document.GetElement(empty_elements[i].ElementId));
                    Autodesk.Revit.DB.XYZ dir2 = LineProps.NoutralDirection(EndClosers[i]);


                    double angle1 = AngleBetweenDirections(dir1, dir2, true);

                }
            }

        }

        /// <summary>
        /// Joins each recorded free connector to the first connector of its closer, relying on the
        /// index match between the two lists.
        /// </summary>
        private void ConnectElements()
        {
            for (int i = 0; i < empty_elements.Count(); i++)
            {
                var refEmptyConnector = empty_elements[i].EmptyConnector;
                var Connector = LineProps.ElementConnectors(EndClosers[i]).First();
                refEmptyConnector.ConnectTo(Connector);
            }
        }

        /// <summary>
        /// A failure while writing one closer's values shows its message and moves on to the next
        /// closer.
        /// </summary>
        private void SetGeneralParameters()
        {

            for (int i = 0; i < EndClosers.Count(); i++)
            {

                try
                {
                    SetSelectedCombinationValues(EndClosers[i], empty_elements[i].ElementId);
                }

                catch (Exception message) { LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
            }
        }

        /// <summary>
        /// name_list and mixedItems are read in pairs by index, so each value must be added in the
        /// same order as its parameter name. Parse failures, such as an IP rate with no digits,
        /// throw out of this method to the caller.
        /// </summary>
        public void SetSelectedCombinationValues(Element element, ElementId ref_element)
        {

            Parameter cur_param = null;

            List<string> name_list = new List<string> { "Line Name", "EL_NominalCurrent", "EL_BarCount", "EL_BusbarMaterial", "EL_IPRate", "EL_NominalCurrentCode" };
            List<object> mixedItems = new List<object>();

            mixedItems.Add(Buttons.ProductLineName);


            mixedItems.Add(double.Parse(Buttons.ProductAmpere) / UnitFactor);
            mixedItems.Add(int.Parse(Buttons.ProductConductor));
            mixedItems.Add(int.Parse(Material(Buttons.ProductMaterial)));

            mixedItems.Add(int.Parse(IpRateParse(Buttons.ProductIPRate)));

            mixedItems.Add(int.Parse(Buttons.ProductCode));



            for (int i = 0; i < name_list.Count(); i++)
            {
                cur_param = element.LookupParameter(name_list[i]);
                SetForDataType(cur_param, mixedItems[i]);
            }

            cur_param = element.LookupParameter("Busduct_Height");
            cur_param.Set(document.GetElement(ref_element).LookupParameter("D_Width").AsDouble());

            cur_param = element.LookupParameter("Busduct_Width");
            cur_param.Set(document.GetElement(ref_element).LookupParameter("D_Height").AsDouble());
        }

        /// <summary>
        /// Dispatch is on the exact runtime type. Strings go through SetValueString, which parses
        /// the text as a user-entered value, while other types or a null parameter write nothing.
        /// Exceptions are shown and swallowed here.
        /// </summary>
        private void SetForDataType(Autodesk.Revit.DB.Parameter parameter, Object mixedList_item)
        {
            try
            {
                if (parameter != null)
                {
                    var type = mixedList_item.GetType();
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

            catch (Exception message) { LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
        }

        /// <summary>
        /// Any name other than exactly "Aluminium" maps to "2", including the same word in a
        /// different casing.
        /// </summary>
        private string Material(string material_name)
        {

            if (material_name.ToString().Equals("Aluminium"))
            {
                return "1";
            }

            else return "2";

        }

        /// <summary>
        /// Keeps only the digit characters, so "IP55" becomes "55", and a value with no digits
        /// returns an empty string.
        /// </summary>
        private static string IpRateParse(string value)
        {
            string result = string.Empty;

            for (int i = 0; i < value.Length; i++)
            {
                if (Char.IsDigit(value[i]))
                {
                    result += value[i];
                }
            }

            return result;
        }



        /// <summary>
        /// Each endpoint is moved 2.5 units along (−Y, X, Z) of the line's direction, the start one
        /// way and the end the other.
        /// </summary>
        private Autodesk.Revit.DB.Line PrependicularLine(Autodesk.Revit.DB.Line line)
        {
            // Calculate the perpendicular vector
            Autodesk.Revit.DB.XYZ perpendicularVector = new Autodesk.Revit.DB.XYZ(-line.Direction.Y, line.Direction.X, line.Direction.Z);

            // Calculate the offset for the perpendicular line
            double offset = 5;

            // Calculate the start and end points of the perpendicular line
            Autodesk.Revit.DB.XYZ perpendicularLineStartPoint = line.GetEndPoint(0) + perpendicularVector * (offset / 2.0);
            Autodesk.Revit.DB.XYZ perpendicularLineEndPoint = line.GetEndPoint(1) - perpendicularVector * (offset / 2.0);

            // Create the perpendicular line
            return Autodesk.Revit.DB.Line.CreateBound(perpendicularLineStartPoint, perpendicularLineEndPoint);
        }

        /// <summary>
        /// AngleTo gives radians from 0 to π, and flag true converts them to degrees, so π/2
        /// returns 90.
        /// </summary>
        private double AngleBetweenDirections(Autodesk.Revit.DB.XYZ Dir1, Autodesk.Revit.DB.XYZ Dir2, bool flag)
        {
            double angle = Dir1.AngleTo(Dir2);
            double angleDegrees = angle * 180 / Math.PI;

            if (flag)
                return angleDegrees;

            else return angle;
        }


    }
}
