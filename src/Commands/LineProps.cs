/*
 * Static helpers for a Revit busbar add-in that walk the connector graph of MEP elements, read
 * seven line parameters into shared static fields, find oriented faces by matching face areas, and
 * create, colour, move, rotate or connect elements. GetLineParameters and EditFormValues both call
 * Clear, fill the fields (GetLineParameters through GetParameterValues for every element reached
 * by GetAllConnectedElements), then call AddValues_Edit_Parameters, so EditFormParameters holds
 * one result at a time. NoutralDirections and ElectricalDirections also leave face origins in
 * public static lists that match their returned normals by index. Methods that create, delete,
 * move or override elements change the document, which Revit only allows inside an open
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2025;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// Every member is static, so the fields below keep their values between calls until Clear
    /// resets them, and each caller sees what the last caller left.
    /// </summary>
    public class LineProps
    {
        #region Variables
        /// <summary>
        /// Empty string here means "not found yet": GetParameterValues and EditFormValues only look
        /// a value up while its field is still empty.
        /// </summary>
        private static string LineId = "";
        private static string Line_Name = "";
        /// <summary>
        /// Holds the converted current as text, not the raw parameter value; see the arithmetic in
        /// GetParameterValues.
        /// </summary>
        private static string EL_NominalCurrent = "";
        /// <summary>
        /// For this and the two int fields below, zero plays the role of "not found yet", so a
        /// parameter whose real value is zero never counts as found.
        /// </summary>
        private static double EL_BarCount = 0;
        private static string EL_NominalCurrentCode = "";
        /// <summary>
        /// Set by GetLineParameters: it ends as "1" unless some connected element has a Straight
        /// value other than 1, in which case the last such value met during the traversal wins.
        /// </summary>
        public static string Straight = "";
        private static int EL_IPRate = 0;
        private static int EL_BusbarMaterial = 0;
        /// <summary>
        /// Filled once by GeneralValues from column 3 of ProductStandarts.ProductValues;
        /// ampere_codes below takes column 4 of the same rows, so the two lists line up by index.
        /// </summary>
        private static List<string> amperes = new List<string>();
        private static List<string> ampere_codes = new List<string>();
        /// <summary>
        /// Counts how many of the seven fields have been filled; at 7 GetParameterValues returns at
        /// once. Clear resets it to zero.
        /// </summary>
        private static int CheckParCount = 0;

        /// <summary>
        /// Reference face areas, compared after rounding to 12 decimals with Face.Area in the
        /// direction methods; the two Neutral values are alternatives for the same search, the
        /// Direction value is used by the Electrical methods.
        /// </summary>
        private static double referanceFaceAreaNeutral = 0.000845282515275903;
        private static double referanceFaceAreaNeutralBlend = 0.000717594027780672;
        private static double referanceFaceAreaDirection = 0.001217206821997;
        /// <summary>
        /// Origins of the faces found by ElectricalDirections, in the same order as the normals it
        /// returns; the list is cleared at the start of each call.
        /// </summary>
        public static List<XYZ> Electrical_Direction_Points = new List<XYZ>();
        /// <summary>
        /// Origins of the faces found by NoutralDirections, index-matched to its returned normals
        /// and cleared at the start of each call.
        /// </summary>
        public static List<XYZ> Noutral_Direction_Points = new List<XYZ>();
        /// <summary>
        /// Clear sets this back to null together with the parameter fields.
        /// </summary>
        public static Element Split_First_Element = null;
        /// <summary>
        /// Seven strings in the fixed order written by AddValues_Edit_Parameters: LineId, current
        /// code, busbar material, IP rate, current, bar count, line name. The same list instance is
        /// returned to callers and cleared on the next Clear.
        /// </summary>
        public static List<string> EditFormParameters = new List<string>();
        #endregion

        #region Parameters
        /// <summary>
        /// Looks through every reference of the connector and returns the first one owned by a
        /// different element whose type is not Logical; returns null when the connector has no such
        /// partner, e.g. when it is free.
        /// </summary>
        public static Connector GetConnectedConnector(Connector connector)
        {
            ConnectorSet allRefs = connector.AllRefs;
            foreach (Connector item in allRefs)
            {
                if (item.Owner.Id != connector.Owner.Id)
                {
                    if (item.ConnectorType != ConnectorType.Logical)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A null or unconnected connector is a no-op; otherwise only the first reference owned by
        /// another element is disconnected, because the loop breaks after one DisconnectFrom call.
        /// </summary>
        public static void DisconnectConnector(Connector connector)
        {
            if (connector == null) return;

            if (connector.IsConnected)
            {
                foreach (Connector connectedConnector in connector.AllRefs)
                {
                    if (connectedConnector.Owner.Id != connector.Owner.Id)
                    {
                        connector.DisconnectFrom(connectedConnector);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the color of a Revit element based on the given color.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="color">The color to set.</param>
        /// <param name="element">The Revit element to change.</param>
        public static void SetColorToElement(Document doc, Autodesk.Revit.DB.Color color, Element element)
        {
            // A fresh OverrideGraphicSettings replaces whatever override the element already had
            // in the active view, so only line colour and weight 6 remain afterwards.
            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
            ogs.SetProjectionLineColor(color);
            ogs.SetProjectionLineWeight(6);
            doc.ActiveView.SetElementOverrides(element.Id, ogs);
        }
        /// <summary>
        /// Draws each connector's local axes as three coloured pipes (X red, Y green, Z blue) and
        /// returns them; two connectors give six pipes. Returns null, not an empty list, when the
        /// element is neither a FamilyInstance with an MEPModel nor an MEPCurve, or has no
        /// connectors.
        /// </summary>
        public static List<Pipe> VisualizeConnectorCoordinates(Document doc, Element element)
        {
            List<Pipe> list = new List<Pipe>();
            // Element'in bağlantı noktalarını al
            ConnectorSet connectors = null;

            // FamilyInstance kontrolü
            FamilyInstance fi = element as FamilyInstance;
            if (fi != null)
            {
                // A FamilyInstance without an MEPModel yields null here through the
                // null-conditional, which leads to the null return below.
                connectors = fi.MEPModel?.ConnectorManager.Connectors;
            }
            else
            {
                // MEPCurve kontrolü
                MEPCurve mepCurve = element as MEPCurve;
                if (mepCurve != null)
                {
                    connectors = mepCurve.ConnectorManager.Connectors;
                }
            }

            if (connectors == null || connectors.IsEmpty)
            {
                return null;
            }

            // Axis length in Revit internal units (feet), used for each of the three pipes per
            // connector.
            double length = 1.5;

            foreach (Connector connector in connectors)
            {
                // Bağlantı noktasının koordinat sistemini al
                Transform coordinateSystem = connector.CoordinateSystem;

                // Bağlantı noktasının orijini ve yönlerini al
                XYZ origin = coordinateSystem.Origin;

                // BasisX, BasisY, BasisZ vektörlerini al
                XYZ basisX = origin + coordinateSystem.BasisX * length;
                XYZ basisY = origin + coordinateSystem.BasisY * length;
                XYZ basisZ = origin + coordinateSystem.BasisZ * length;

                // BasisX yönünde bir çizgi (Pipe) oluştur
                Pipe pipeX = LineProps.CreatePipe(doc, origin, basisX);
                LineProps.SetColorToElement(doc, new Color(255, 0, 0), pipeX); // BasisX için kırmızı
                list.Add(pipeX);

                // BasisY yönünde bir çizgi (Pipe) oluştur
                Pipe pipeY = LineProps.CreatePipe(doc, origin, basisY);
                LineProps.SetColorToElement(doc, new Color(0, 255, 0), pipeY); // BasisY için yeşil
                list.Add(pipeY);

                // BasisZ yönünde bir çizgi (Pipe) oluştur
                Pipe pipeZ = LineProps.CreatePipe(doc, origin, basisZ);
                LineProps.SetColorToElement(doc, new Color(0, 0, 255), pipeZ); // BasisZ için mavi
                list.Add(pipeZ);
            }

            // Regenerating makes the new pipes and their overrides show in the view before the
            // caller continues.
            doc.Regenerate();
            return list;
        }
        /// <summary>
        /// Same drawing as the element overload, but for one connector: always three pipes, and no
        /// null case for empty connector sets.
        /// </summary>
        public static List<Pipe> VisualizeConnectorCoordinates(Document doc ,Connector connector)
        {
            List<Pipe> list = new List<Pipe>();

            double length = 1.5;
            // Bağlantı noktasının koordinat sistemini al
            Transform coordinateSystem = connector.CoordinateSystem;

            // Bağlantı noktasının orijini ve yönlerini al
            XYZ origin = coordinateSystem.Origin;

            // BasisX, BasisY, BasisZ vektörlerini al
            XYZ basisX = origin + coordinateSystem.BasisX * length;
            XYZ basisY = origin + coordinateSystem.BasisY * length;
            XYZ basisZ = origin + coordinateSystem.BasisZ * length;

            // BasisX yönünde bir çizgi (Pipe) oluştur
            Pipe pipeX = LineProps.CreatePipe(doc, origin, basisX);
            LineProps.SetColorToElement(doc, new Color(255, 0, 0), pipeX); // BasisX için kırmızı
            list.Add(pipeX);

            // BasisY yönünde bir çizgi (Pipe) oluştur
            Pipe pipeY = LineProps.CreatePipe(doc, origin, basisY);
            LineProps.SetColorToElement(doc, new Color(0, 255, 0), pipeY); // BasisY için yeşil
            list.Add(pipeY);

            // BasisZ yönünde bir çizgi (Pipe) oluştur
            Pipe pipeZ = LineProps.CreatePipe(doc, origin, basisZ);
            LineProps.SetColorToElement(doc, new Color(0, 0, 255), pipeZ); // BasisZ için mavi
            list.Add(pipeZ);

            doc.Regenerate();
            return list;
        }
        /// <summary>
        /// Shows the instance, then zooms the open UI view of the active view to the instance's
        /// bounding box grown by focus_distance millimetres on every side. Any exception is
        /// swallowed, so a failed zoom leaves the view as ShowElements set it.
        /// </summary>
        public static void FocusOnFamilyInstance(UIDocument uidoc, FamilyInstance familyInstance, double focus_distance)
        {
            try
            {
                // Zoomla elementlerin çalışma masamızın üzerine gelmesini sağlıyoruz
                uidoc.ShowElements(familyInstance.Id);

                // Son durumu yenile
                uidoc.RefreshActiveView();

                // ActiveView üzerinde zoom yap
                View activeView = uidoc.ActiveView;
                if (activeView != null)
                {
                    // FamilyInstance'ın ActiveView üzerindeki BoundingBox'ını al
                    BoundingBoxXYZ boundingBox = familyInstance.get_BoundingBox(activeView);
                    if (boundingBox != null)
                    {
                        // Millimetres are converted to internal units; e.g. focus_distance 500
                        // gives about 1.64 feet, subtracted from Min and added to Max on all three
                        // axes.
                        double offset = UnitUtils.ConvertToInternalUnits(focus_distance, UnitTypeId.Millimeters);

                        // Offseti ekleyip çıkartarak zoom yapılacak alanı oluştur
                        XYZ minPoint = boundingBox.Min - new XYZ(offset, offset, offset);
                        XYZ maxPoint = boundingBox.Max + new XYZ(offset, offset, offset);

                        // View'u bul
                        Autodesk.Revit.UI.UIView uiView = uidoc.GetOpenUIViews()
                            .FirstOrDefault(v => v.ViewId == activeView.Id);

                        if (uiView != null)
                        {
                            // FamilyInstance'ı ortalayıp zoom yap
                            uiView.ZoomAndCenterRectangle(minPoint, maxPoint);
                        }
                    }
                    else
                    {
                        // BoundingBox alınamadıysa tüm View üzerinde zoom yap
                        Autodesk.Revit.UI.UIView uiView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeView.Id);
                        if (uiView != null)
                        {
                            uiView.ZoomToFit();
                        }
                    }
                }
            }
            catch 
            {
            }
        }
        /// <summary>
        /// For each connector draws a temporary pipe from the model origin to the connector,
        /// regenerates so it shows, blocks on a message box with the connector id, then deletes the
        /// pipe. Every connector therefore needs one click, and the whole call needs an open
        /// transaction.
        /// </summary>
        public static void LogOfConnectorIdNumbers(Document doc, Element element)
        {
            foreach (Connector item in ElementConnectors(element))
            {
                Pipe pipeZ = CreatePipe(doc, new XYZ(), item.Origin);
                doc.Regenerate();
                System.Windows.Forms.MessageBox.Show(item.Id.ToString());
                doc.Delete(pipeZ.Id);
            }
        }
        /// <summary>
        /// Writes a value into the first parameter with this name. Missing parameters, null values
        /// and read-only parameters are skipped silently; values of another type are converted
        /// through ToString and TryParse, and text that does not parse is ignored without error.
        /// </summary>
        public static void SetParameterValue(Element element, string parameterName, object value)
        {
            Parameter param = element.LookupParameter(parameterName);
            if (param != null && value != null && param.IsReadOnly == false)
            {
                switch (param.StorageType)
                {
                    case StorageType.Double:
                        // A double is set as-is in internal units; a string such as "12.5" is
                        // parsed with the current culture and then set the same way.
                        if (value is double doubleValue)
                        {
                            param.Set(doubleValue);
                        }
                        else if (double.TryParse(value.ToString(), out double parsedDouble))
                        {
                            param.Set(parsedDouble);
                        }
                        break;
                    case StorageType.Integer:
                        // Integer parameters accept an int directly or any value whose text parses
                        // as an int; "3.0" does not parse and is skipped.
                        if (value is int intValue)
                        {
                            param.Set(intValue);
                        }
                        else if (int.TryParse(value.ToString(), out int parsedInt))
                        {
                            param.Set(parsedInt);
                        }
                        break;
                    case StorageType.String:
                        param.Set(value.ToString());
                        break;
                    case StorageType.ElementId:
                        // An ElementId is set directly; otherwise an integer text is wrapped in a
                        // new ElementId.
                        if (value is ElementId elementIdValue)
                        {
                            param.Set(elementIdValue);
                        }
                        else if (int.TryParse(value.ToString(), out int idValue))
                        {
                            param.Set(new ElementId(idValue));
                        }
                        break;
                    default:
                        // Only StorageType.None reaches here, and it throws instead of being
                        // skipped like the other failure cases.
                        throw new InvalidOperationException("Unsupported parameter storage type.");
                }
            }
        }
        /// <summary>
        /// With setdefault true, an empty OverrideGraphicSettings is applied, which removes every
        /// override on the element in the active view; otherwise only the line colour is set, and
        /// earlier overrides such as line weight are dropped.
        /// </summary>
        public static void SetElementColor(Document doc, Element element, Autodesk.Revit.DB.Color color, bool setdefault)
        {
            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
            if (setdefault)
            {
                doc.ActiveView.SetElementOverrides(element.Id, ogs);
                return;
            }
            ogs.SetProjectionLineColor(color);
            doc.ActiveView.SetElementOverrides(element.Id, ogs);
        }
        /// <summary>
        /// Reads the projection line colour from the element's override in the active view; any
        /// exception yields null.
        /// </summary>
        public static Autodesk.Revit.DB.Color GetElementColor(Document doc, Element element)
        {
            try
            {
                View view = doc.ActiveView;
                OverrideGraphicSettings ogs = view.GetElementOverrides(element.Id);

                if (ogs != null)
                {
                    return ogs.ProjectionLineColor;
                }
                return null;
            }
            catch (System.Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Adds to and returns the same list instance; a null reference element is skipped, while
        /// value types are always added.
        /// </summary>
        public static List<T> AddElementToList<T>(List<T> elementList, T newElement)
        {
            if (newElement == null) return elementList;
            elementList.Add(newElement);
            return elementList;
        }
        /// <summary>
        /// Divides two ints and rounds: exact quotients come from integer division, others from
        /// Math.Round, whose default rounds halves to the even neighbour, so 7/2 gives 4 and 5/2
        /// gives 2. A zero divisor makes the modulo throw, which shows a dialog and returns 0.
        /// </summary>
        public static int CustomRound(int pay, int payda)
        {
            try
            {
                double d = (double)pay / (double)payda;
                if (pay % payda == 0)
                {
                    return pay / payda;
                }
                return (int)Math.Round(d);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            return 0;

        }
        /// <summary>
        /// Scans every parameter with this name and returns the first whose storage type matches T;
        /// only double, string and int are handled. No match gives default(T), so a Double
        /// parameter read as int returns 0 and a missing string returns null.
        /// </summary>
        public static T GetParmeterValue<T>(Document doc, Element element, string parametername)
        {
            try
            {
                foreach (Parameter param in element.GetParameters(parametername))
                {
                    if (param != null)
                    {
                        if (typeof(T) == typeof(double) && param.StorageType == StorageType.Double)
                        {
                            return (T)(object)param.AsDouble();
                        }
                        else if (typeof(T) == typeof(string) && param.StorageType == StorageType.String)
                        {
                            return (T)(object)param.AsString();
                        }
                        else if (typeof(T) == typeof(int) && param.StorageType == StorageType.Integer)
                        {
                            return (T)(object)param.AsInteger();
                        }
                    }
                }
                return default(T); // Eğer başarısız olursa, default değeri dön.
            }
            catch (System.Exception ex)
            {
                // Any exception is shown in a dialog, then default(T) is returned like a normal
                // miss.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                return default(T);
            }
        }
        /// <summary>
        /// Collects line properties for the whole line the element belongs to: fills the ampere
        /// lists once, clears the fields, then reads every element reached through connectors and
        /// returns the seven-value list. For each field the first element in traversal order that
        /// supplies a non-empty, non-zero value wins.
        /// </summary>
        public static List<string> GetLineParameters(Document doc, Element element)
        {
            GeneralValues();
            Clear();

            // The values are read inside a transaction named "Check Parameters" that is committed
            // before returning.
            Transaction tx = new Transaction(doc, "Check Parameters");
            tx.Start();
            Straight = "";
            List<ElementId> AllConnectedElements = GetAllConnectedElements(element, true);
            foreach (ElementId id in AllConnectedElements)
            {
                Element item = doc.GetElement(id);
                GetParameterValues(item);
                // Read as an int and compared as text, so any value other than 1 (including 0)
                // replaces Straight.
                string Straight_Param = item.LookupParameter("Straight").AsInteger().ToString();
                if (!Straight_Param.Equals("1"))
                {
                    Straight = Straight_Param;
                }
            }
            // No element with a value other than 1 means the line is straight.
            if (Straight == "")
            {
                Straight = "1";
            }
            // Runs after the traversal so the list holds the final field values; the returned list
            // is the shared static one.
            AddValues_Edit_Parameters();
            tx.Commit();
            return EditFormParameters;
        }
        /// <summary>
        /// Builds and shows a modal Revit task dialog; the call returns only after the user closes
        /// it.
        /// </summary>
        public static void TaskDialog(TaskDialogIcon taskDialogIcon, string title, string maininstraction, string footertext)
        {
            // TaskDialog oluşturma
            TaskDialog T_D = new TaskDialog("TaskDialog");
            T_D.Id = "id";
            T_D.MainIcon = taskDialogIcon;
            T_D.Title = title;
            T_D.MainInstruction = maininstraction;
            T_D.FooterText = footertext;
            T_D.Show();
        }
        /// <summary>
        /// Finds the product group of the element's line and compares it with
        /// ProductStandarts.Main_Group. A FamilyInstance uses its own first non-empty
        /// G_ProductGroup; any other element uses the first FamilyInstance in its connected set
        /// that has one. With no group found the empty string is compared.
        /// </summary>
        public static bool MainProductMatch(Document doc, Element element)
        {
            string Product_Element_Group_Name = string.Empty;
            // Compares the runtime type name, so only objects whose exact type is FamilyInstance
            // take this branch.
            if (element.GetType().Name.Equals("FamilyInstance"))
            {
                try
                {
                    foreach (Parameter item in element.GetParameters("G_ProductGroup"))
                    {
                        try
                        {
                            // A null string throws on Length; the inner catch skips to the next
                            // parameter with the same name.
                            if (item.AsString().Length > 0)
                            {
                                Product_Element_Group_Name = item.AsString();
                                break;
                            }
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                }
                catch (System.Exception)
                {

                }
            }
            else
            {
                // The traversal includes the element itself and every element linked through its
                // connectors, in depth-first order.
                List<ElementId> ids = GetAllConnectedElements(element, true);
                foreach (var item in ids)
                {
                    Element element1 = doc.GetElement(item);
                    if (element1.GetType().Name.Equals("FamilyInstance"))
                    {
                        bool check = false;
                        try
                        {
                            foreach (Parameter param in element1.GetParameters("G_ProductGroup"))
                            {
                                try
                                {
                                    if (param.AsString().Length > 0)
                                    {
                                        Product_Element_Group_Name = param.AsString();
                                        check = true;
                                        break;
                                    }
                                }
                                catch (System.Exception)
                                {

                                }
                            }
                        }
                        catch (System.Exception)
                        {

                        }
                        // Stops at the first family instance that supplied a group; instances
                        // without one are passed over.
                        if (check)
                        {
                            break;
                        }
                    }
                }
            }
            if (ProductStandarts.Main_Group.Equals(Product_Element_Group_Name))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resets the seven line fields, the fill counter, the output list and Split_First_Element;
        /// Straight and the ampere lists keep their values.
        /// </summary>
        static private void Clear()
        {
            LineId = "";
            Line_Name = "";
            EL_NominalCurrent = "";
            EL_NominalCurrentCode = "";
            EL_BusbarMaterial = 0;
            EL_IPRate = 0;
            EL_BarCount = 0;
            CheckParCount = 0;
            EditFormParameters.Clear();
            Split_First_Element = null;
        }
        /// <summary>
        /// Runs its loops only while amperes is empty, so the lists are built once per session from
        /// ProductStandarts.ProductValues. In each row the value at index 3 goes to amperes and the
        /// one at index 4 to ampere_codes; a row with fewer than four entries adds nothing to
        /// amperes.
        /// </summary>
        static private void GeneralValues()
        {
            if (Enumerable.Count(amperes).Equals(0))
            {
                for (int i = 0; i < Enumerable.Count(ProductStandarts.ProductValues); i++)
                {
                    for (int y = 0; y < Enumerable.Count(ProductStandarts.ProductValues[i]); y++)
                    {
                        if (y.Equals(3))
                        {
                            amperes.Add(ProductStandarts.ProductValues[i][y]);
                        }
                        if (y.Equals(4))
                        {
                            ampere_codes.Add(ProductStandarts.ProductValues[i][y]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills each still-empty field from this element and increments CheckParCount for each one
        /// filled; once all seven are filled, later calls return straight away. A value of zero or
        /// an empty string counts as missing, so the next element is asked again.
        /// </summary>
        static private void GetParameterValues(Element element)
        {
            // Local factor used to convert the raw current value below.
            double VolumeConvert = 9.84251968503937;
            if (CheckParCount == 7)
            {
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(LineId))
                {
                    // Values are read through Busbar_2025.App.doc rather than through the
                    // element's own document.
                    LineId = GetParmeterValue<string>(Busbar_2025.App.doc, element, "LineId");
                    if (!string.IsNullOrEmpty(LineId))
                    {
                        CheckParCount++;
                    }
                }
                if (string.IsNullOrEmpty(Line_Name))
                {
                    Line_Name = GetParmeterValue<string>(Busbar_2025.App.doc, element, "Line Name");
                    if (!string.IsNullOrEmpty(Line_Name))
                    {
                        CheckParCount++;
                    }
                }
                if (string.IsNullOrEmpty(EL_NominalCurrent))
                {
                    double nominalCurrent = GetParmeterValue<double>(Busbar_2025.App.doc, element, "EL_NominalCurrent");
                    if (!nominalCurrent.Equals(0))
                    {
                        // E.g. a raw value of 0.5 gives 0.5 * 3000 / 9.84251968503937 = 152.4,
                        // stored as text in the current culture.
                        EL_NominalCurrent = (nominalCurrent * 3000) / VolumeConvert + "";
                        CheckParCount++;
                    }
                }
                if (string.IsNullOrEmpty(EL_NominalCurrentCode))
                {
                    int nominalCurrentCode = GetParmeterValue<int>(Busbar_2025.App.doc, element, "EL_NominalCurrentCode");
                    if (!nominalCurrentCode.Equals(0))
                    {
                        EL_NominalCurrentCode = nominalCurrentCode.ToString();
                        CheckParCount++;
                    }
                }
                if (EL_IPRate.Equals(0))
                {
                    // An element without the parameter yields 0 here, which leaves the field open
                    // for the next element.
                    EL_IPRate = GetParmeterValue<int>(Busbar_2025.App.doc, element, "EL_IPRate");
                    if (!EL_IPRate.Equals(0))
                    {
                        CheckParCount++;
                    }
                }
                if (EL_BusbarMaterial.Equals(0))
                {
                    EL_BusbarMaterial = GetParmeterValue<int>(Busbar_2025.App.doc, element, "EL_BusbarMaterial");
                    if (!EL_BusbarMaterial.Equals(0))
                    {
                        CheckParCount++;
                    }
                }
                if (EL_BarCount.Equals(0))
                {
                    EL_BarCount = GetParmeterValue<double>(Busbar_2025.App.doc, element, "EL_BarCount");
                    if (!EL_BarCount.Equals(0))
                    {
                        CheckParCount++;
                    }
                }
            }
            catch (System.Exception)
            { }
        }
        /// <summary>
        /// Reads the seven fields from a single element (Line Name may also come from its direct
        /// neighbours), fills in a default line name, and returns the shared list. Each field has
        /// its own try block, so a failure on one parameter does not stop the others.
        /// </summary>
        public static List<string> EditFormValues(Element element)
        {
            Clear();
            double VolumeConvert = 9.84251968503937;
            // Clear has just set the counter to zero, so this block runs on every call.
            if (!CheckParCount.Equals(7))
            {
                try
                {
                    if (LineId.ToString().Length.Equals(0))
                    {
                        foreach (var param in element.GetParameters("LineId"))
                        {
                            // A null string makes Length throw; the catch below then leaves LineId
                            // empty.
                            if (param.AsString().Length > 0)
                            {
                                LineId = param.AsString();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
                try
                {
                    if (Line_Name.ToString().Length.Equals(0))
                    {
                        foreach (var param in element.GetParameters("Line Name"))
                        {
                            if (!string.IsNullOrEmpty(param.AsString()))
                            {
                                Line_Name = param.AsString();
                                CheckParCount++;
                                break;
                            }
                        }
                        // When the element has no name, the direct neighbours reached through its
                        // connectors are tried in turn, and the first non-empty name wins.
                        if (Line_Name.Length.Equals(0))
                        {
                            List<Element> Bus_Elements = ConnectedElements(element);
                            foreach (var item in Bus_Elements)
                            {
                                bool ClickBreak = false;
                                foreach (var item_param in item.GetParameters("Line Name"))
                                {
                                    if (!string.IsNullOrEmpty(item_param.AsString()))
                                    {
                                        Line_Name = item_param.AsString();
                                        CheckParCount++;
                                        ClickBreak = true;
                                        break;
                                    }
                                }
                                // ClickBreak carries the inner loop's success out, so the outer
                                // loop stops at the first neighbour that had a name.
                                if (ClickBreak)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
                try
                {
                    if (EL_NominalCurrent.Length.Equals(0))
                    {
                        foreach (var param in element.GetParameters("EL_NominalCurrent"))
                        {
                            // The text of a double is never empty, so the first EL_NominalCurrent
                            // parameter is always taken here, even at zero, using the same
                            // conversion as GetParameterValues.
                            if ((param.AsDouble()).ToString().Length > 0)
                            {
                                EL_NominalCurrent = ((param.AsDouble() * 3000) / VolumeConvert) + "";
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
                try
                {
                    if (EL_NominalCurrentCode.Length.Equals(0))
                    {
                        foreach (var param in element.GetParameters("EL_NominalCurrentCode"))
                        {
                            // As with the current, any integer passes this length test, so a zero
                            // code becomes "0".
                            if (param.AsInteger().ToString().Length > 0)
                            {
                                EL_NominalCurrentCode = (param.AsInteger()) + "";
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
                try
                {
                    if (EL_IPRate.Equals(0))
                    {
                        foreach (var param in element.GetParameters("EL_IPRate"))
                        {
                            // Unlike the two fields above, IP rate, material and bar count are
                            // only taken when strictly positive.
                            if (param.AsInteger() > 0)
                            {
                                EL_IPRate = element.LookupParameter("EL_IPRate").AsInteger();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
                try
                {
                    if (EL_BusbarMaterial.Equals(0))
                    {
                        foreach (var param in element.GetParameters("EL_BusbarMaterial"))
                        {
                            if (param.AsInteger() > 0)
                            {
                                EL_BusbarMaterial = param.AsInteger();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
                try
                {
                    if (EL_BarCount.Equals(0))
                    {
                        foreach (var param in element.GetParameters("EL_BarCount"))
                        {
                            if (param.AsDouble() > 0)
                            {
                                EL_BarCount = param.AsDouble();
                                CheckParCount++;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
            }
            if (Line_Name.Length.Equals(0))
            {
                Line_Name = "Line " + Busbar_2025.App.count;
            }
            AddValues_Edit_Parameters();
            return EditFormParameters;
        }
        /// <summary>
        /// Appends the fields in the fixed order callers index by; numeric fields are formatted
        /// with the current culture. It does not clear the list first, so Clear has to run before
        /// it.
        /// </summary>
        static private void AddValues_Edit_Parameters()
        {
            EditFormParameters.Add(LineId.ToString());
            EditFormParameters.Add(EL_NominalCurrentCode.ToString());
            EditFormParameters.Add(EL_BusbarMaterial.ToString());
            EditFormParameters.Add(EL_IPRate.ToString());
            EditFormParameters.Add(EL_NominalCurrent.ToString());
            EditFormParameters.Add(EL_BarCount.ToString());
            EditFormParameters.Add(Line_Name);
        }
        #endregion

        #region Family Functions
        /// <summary>
        /// Creates a pipe between two points using the first OtherPipe system type, the first pipe
        /// type and the first level the collectors return. Each lookup has to find something,
        /// otherwise .Id on null throws before the pipe is made.
        /// </summary>
        public static Pipe CreatePipe(Document doc, XYZ start, XYZ end)
        {
            MEPSystemType sysType = new FilteredElementCollector(doc)
            .OfClass(typeof(MEPSystemType))
            .Cast<MEPSystemType>()
            .FirstOrDefault(sysType => sysType.SystemClassification == MEPSystemClassification.OtherPipe);
            PipeType pipeType = new FilteredElementCollector(doc)
            .OfClass(typeof(PipeType))
            .Cast<PipeType>()
            .FirstOrDefault();
            Level level = new FilteredElementCollector(doc)
            .OfClass(typeof(Level))
            .Cast<Level>()
            .FirstOrDefault();

            Pipe pipe = Pipe.Create(doc, sysType.Id, pipeType.Id, level.Id, start, end);
            try
            {
                // Sets the "Dimension" text parameter when the pipe has one; a missing or
                // read-only parameter throws and is ignored.
                pipe.LookupParameter("Dimension").Set("3 mm");
            }
            catch (System.Exception ex)
            { }
            return pipe;
        }
        /// <summary>
        /// Creates a flexible duct, not a pipe, between two points with the first FlexDuctType, the
        /// first SupplyAir system type and the first level. It then colours it red in the active
        /// view, sets width and height in internal units, and assigns a red material.
        /// </summary>
        public static FlexDuct CreateFlexPipe(Document doc, XYZ startPoint, XYZ endPoint, double width, double height)
        {
            // Kırmızı malzemeyi bul, yoksa oluştur
            Material FindOrCreateRedMaterial()
            {
                Material redMaterial = new FilteredElementCollector(doc)
                .OfClass(typeof(Material))
                .Cast<Material>()
                .FirstOrDefault(m => m.Name == "Red Material");
                if (redMaterial == null)
                {
                    ElementId materialId = Material.Create(doc, "Red Material");
                    redMaterial = doc.GetElement(materialId) as Material;
                    redMaterial.Color = new Autodesk.Revit.DB.Color(255, 0, 0);
                }
                return redMaterial;
            }

            // Varsayılan FlexDuctType bulun
            FlexDuctType flexDuctType = new FilteredElementCollector(doc)
            .OfClass(typeof(FlexDuctType))
            .Cast<FlexDuctType>()
            .FirstOrDefault();

            // Sistem tipi bul (Örnek: Supply Air)
            MEPSystemType sysType = new FilteredElementCollector(doc)
            .OfClass(typeof(MEPSystemType))
            .Cast<MEPSystemType>()
            .FirstOrDefault(sysType => sysType.SystemClassification == MEPSystemClassification.SupplyAir);
            Level level = new FilteredElementCollector(doc)
            .OfClass(typeof(Level))
            .Cast<Level>()
            .FirstOrDefault();

            // Konnektör noktalarını belirleyin
            IList<XYZ> connectors = new List<XYZ>
            {
                startPoint,
                endPoint
            };
            // The two points become the duct's end points; there are no intermediate points.
            FlexDuct flexDuct = FlexDuct.Create(doc, sysType.Id, flexDuctType.Id, level.Id, connectors);

            // FlexDuct başarıyla oluşturuldu mu?
            if (flexDuct != null)
            {
                try
                {
                    // Sabit renk: Kırmızı (RGB: 255, 0, 0)
                    // Çiziminin rengini ayarlayın (Sabit RGB: Kırmızı)
                    // Renk atama işlemi
                    OverrideGraphicSettings overrideSettings = new OverrideGraphicSettings();
                    overrideSettings.SetProjectionLineColor(new Autodesk.Revit.DB.Color(255, 0, 0));
                    doc.ActiveView.SetElementOverrides(flexDuct.Id, overrideSettings);
                }
                catch (System.Exception ex)
                {
                    // A failed colour override is shown in a message box, and the method goes on
                    // to set size and material.
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }

                try
                {
                    // FlexDuct çiziminizin parametrelerini ayarlayın

                    Parameter param = flexDuct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                    if (param != null && !param.IsReadOnly)
                    {
                        param.Set(width);
                    }

                    param = flexDuct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);
                    if (param != null && !param.IsReadOnly)
                    {
                        param.Set(height);
                    }

                    // Çizim rengini kırmızı yapın
                    var material = FindOrCreateRedMaterial();
                    if (material != null)
                    {
                        var materialParam = flexDuct.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                        if (materialParam != null && !materialParam.IsReadOnly)
                        {
                            materialParam.Set(material.Id);
                        }
                    }
                    doc.Regenerate();
                    return flexDuct;
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }
        /// <summary>
        /// Moves all elements 0.1 internal units along one world axis and straight back, so their
        /// net position is unchanged. The axis comes from the first element's connector direction
        /// rounded to two decimals: X&gt;0 and Y=0 picks X, X&gt;0 and Y&gt;0 picks Y, anything
        /// else picks Z.
        /// </summary>
        public static void MoveForwardAndBack(Document doc, List<Element> elements)
        {
            if (elements == null || !elements.Any())
                return;
            try
            {
                XYZ YonDoğrultusu1 = MoveDirection(elements.First());
                ElementId[] ids = elements.Select(e => e.Id).ToArray();

                XYZ nudge = new XYZ();
                // E.g. direction (0.7071, 0.7071, 0) rounds to (0.71, 0.71) and takes the Y
                // branch; (-1, 0, 0) fails X>0 and falls to Z.
                if (Math.Round(YonDoğrultusu1.X, 2) > 0 && Math.Round(YonDoğrultusu1.Y, 2) == 0)
                {
                    nudge = new XYZ(0.1, 0, 0);
                }
                else if (Math.Round(YonDoğrultusu1.X, 2) > 0 && Math.Round(YonDoğrultusu1.Y, 2) > 0)
                {
                    nudge = new XYZ(0, 0.1, 0);
                }
                else
                {
                    nudge = new XYZ(0, 0, 0.1);
                }

                // Moving by nudge and then by its negation returns every element to where it
                // started; both moves run as normal move operations on the document.
                ElementTransformUtils.MoveElements(doc, ids, nudge);
                ElementTransformUtils.MoveElements(doc, ids, nudge.Negate());
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// Single-element form of the move-and-return above, with the same axis choice; exceptions,
        /// such as from an element with fewer than two connectors, are swallowed.
        /// </summary>
        public static void MoveForwardAndBack(Document doc, Element first)
        {
            try
            {
                XYZ YonDoğrultusu1 = MoveDirection(first);
                if (Math.Round(YonDoğrultusu1.X, 2) > 0 && Math.Round(YonDoğrultusu1.Y, 2).Equals(0))
                {
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0.1, 0, 0));
                    ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(-0.1, 0, 0));
                }
                else
                {
                    if (Math.Round(YonDoğrultusu1.X, 2) > 0 && Math.Round(YonDoğrultusu1.Y, 2) > 0)
                    {
                        ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, 0.1, 0));
                        ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, -0.1, 0));
                    }
                    else
                    {
                        ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, 0, 0.1));
                        ElementTransformUtils.MoveElement(doc, first.Id, new XYZ(0, 0, -0.1));
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
        }
        /// <summary>
        /// Returns the unit vector from the first to the last connector in enumeration order. It
        /// needs at least two connectors with distinct origins, otherwise Line.CreateBound throws.
        /// </summary>
        public static XYZ MoveDirection(Element element)
        {
            ConnectorSet connec = Helper.GetConnectors(element);
            List<Connector> connectors = new List<Connector>();
            foreach (Connector connector in connec)
            {
                connectors.Add(connector);
            }
            Line line = Line.CreateBound(connectors.First().Origin, connectors.Last().Origin);
            return line.Direction;
        }
        /// <summary>
        /// Returns connector origins in the order Helper.GetConnectors enumerates them.
        /// </summary>
        public static List<XYZ> ElementConnectorPoints(Element element)
        {
            List<XYZ> res = new List<XYZ>();
            ConnectorSet connec = Helper.GetConnectors(element);
            foreach (Connector connector in connec)
            {
                res.Add(connector.Origin);
            }
            return res;
        }
        /// <summary>
        /// Copies the connector set into a list; on an exception it returns whatever was collected
        /// so far, possibly empty, instead of throwing.
        /// </summary>
        public static List<Connector> ElementConnectors(Element element)
        {
            List<Connector> ConnectorList = new List<Connector>();
            try
            {
                ConnectorSet connectors = Helper.GetConnectors(element);
                foreach (Connector item in connectors)
                {
                    ConnectorList.Add(item);
                }
                return ConnectorList;
            }
            catch (System.Exception ex)
            {

            }
            return ConnectorList;

        }
        /// <summary>
        /// Returns only connectors with IsConnected false; an exception returns the partial list.
        /// </summary>
        public static List<Connector> ElementsEmptyConnectors(Element element)
        {
            List<Connector> connectors = new List<Connector>();
            try
            {
                foreach (Connector connector in Helper.GetConnectors(element))
                {
                    if (connector.IsConnected.Equals(false))
                    {
                        connectors.Add(connector);
                    }
                }
                return connectors;
            }
            catch (System.Exception ex)
            {

            }
            return connectors;
        }
        /// <summary>
        /// Lists the owners of all references of every connected connector, except the element
        /// itself. There is no Logical filter as in GetConnectedConnector, and an element reached
        /// through two connectors appears twice.
        /// </summary>
        public static List<Element> ConnectedElements(Element element)
        {
            List<Element> res = new List<Element>();
            foreach (Connector connector in Helper.GetConnectors(element))
            {
                if (connector.IsConnected)
                {
                    ConnectorSetIterator csi = connector.AllRefs.ForwardIterator();
                    while (csi.MoveNext())
                    {
                        Connector connby = csi.Current as Connector;
                        if (element.Id != connby.Owner.Id)
                        {
                            res.Add(connby.Owner);
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Depth-first search over connector references starting at lineElement; the result lists
        /// element ids in pre-order with lineElement first. The visited set stops cycles and
        /// repeats, so each element appears once. A null start shows a dialog and returns an empty
        /// list.
        /// </summary>
        public static List<ElementId> GetAllConnectedElements(Element lineElement, bool returnWithLineId)
        {
            // Tüm bağlantıları saklamak için bir liste
            List<ElementId> connectedElements = new List<ElementId>();
            // Ziyaret edilen elemanları takip eden bir sette
            HashSet<ElementId> visitedElements = new HashSet<ElementId>();

            // DFS başlangıcı
            if (lineElement == null)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Element is null!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            else
            {
                TraverseElement(lineElement);
            }

            // Sonuç: Bağlı tüm elemanlar (LineElement dahil)
            return connectedElements;
            // Derinlemesine arama (DFS) algoritması ile bağlı elemanları bulma
            void TraverseElement(Element element)
            {
                // Marking an element before visiting its neighbours stops loops such as A to B
                // back to A.
                if (visitedElements.Contains(element.Id))
                    return;

                visitedElements.Add(element.Id);
                connectedElements.Add(element.Id);

                // Elemanın tüm bağlantılarını al
                ConnectorSet connectors = Helper.GetConnectors(element);

                if (connectors == null)
                    return;

                foreach (Connector connector in connectors)
                {
                    if (connector.IsConnected)
                    {
                        ConnectorSetIterator iterator = connector.AllRefs.ForwardIterator();
                        while (iterator.MoveNext())
                        {
                            Element connectedElement = (iterator.Current as Connector).Owner;
                            if (connectedElement.Id != element.Id)
                            {
                                TraverseElement(connectedElement);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same traversal as the id overload, but it returns the Element objects themselves, in the
        /// same order.
        /// </summary>
        public static List<Element> GetAllConnectedElements(Element lineElement)
        {
            // Tüm bağlantıları saklamak için bir liste
            List<Element> connectedElements = new List<Element>();
            // Ziyaret edilen elemanları takip eden bir sette
            HashSet<ElementId> visitedElements = new HashSet<ElementId>();

            // DFS başlangıcı
            if (lineElement == null)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Element is null!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            else
            {
                TraverseElement(lineElement);
            }

            // Sonuç: Bağlı tüm elemanlar (LineElement dahil)
            return connectedElements;
            // Derinlemesine arama (DFS) algoritması ile bağlı elemanları bulma
            void TraverseElement(Element element)
            {
                if (visitedElements.Contains(element.Id))
                    return;

                visitedElements.Add(element.Id);
                connectedElements.Add(element);

                // Elemanın tüm bağlantılarını al
                ConnectorSet connectors = Helper.GetConnectors(element);

                if (connectors == null)
                    return;

                foreach (Connector connector in connectors)
                {
                    if (connector.IsConnected)
                    {
                        ConnectorSetIterator iterator = connector.AllRefs.ForwardIterator();
                        while (iterator.MoveNext())
                        {
                            Element connectedElement = (iterator.Current as Connector).Owner;
                            if (connectedElement.Id != element.Id)
                            {
                                TraverseElement(connectedElement);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first element that has an unconnected connector.
        /// </summary>
        /// <param name="lineElements">Connected  Elements</param>
        /// <returns>First Empty Element</returns>
        public static Element GetFirstElementOfConnectedElements(List<Element> lineElements)
        {
            foreach (Element element in lineElements)
            {
                List<Connector> connectors = ElementConnectors(element);
                if (connectors != null)
                {
                    foreach (Connector connector in connectors)
                    {
                        if (!connector.IsConnected) return element;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Keeps one FamilyInstance per family name from the connected line, taking the first in
        /// traversal order; elements that are not family instances are dropped.
        /// </summary>
        public static List<Element> GetUnicInstancesOfLine(Element element)
        {
            var distinctFamilyInstances = GetAllConnectedElements(element)
            .OfType<FamilyInstance>()
            .GroupBy(f => f.Symbol.FamilyName)
            .Select(g => g.First())
            .ToList();
            return distinctFamilyInstances.Cast<Element>().ToList();
        }
        /// <summary>
        /// Returns null for a null element; an exception while reading the category shows an error
        /// dialog and also returns null.
        /// </summary>
        public static Category GetElementCategory(Element element)
        {
            if (element == null)
                return null;

            try
            {
                return element.Category;
            }
            catch (Exception ex)
            {
                Autodesk.Revit.UI.TaskDialog.Show("Error", "There is a problem while getting category: " + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Id form of ConnectedElements: neighbour ids may repeat, and references of any connector
        /// type are included.
        /// </summary>
        public static List<ElementId> ConnectedElementIds(Element element)
        {
            List<ElementId> res = new List<ElementId>();
            foreach (Connector connector in Helper.GetConnectors(element))
            {
                if (connector.IsConnected)
                {
                    ConnectorSetIterator csi = connector.AllRefs.ForwardIterator();
                    while (csi.MoveNext())
                    {
                        Connector connby = csi.Current as Connector;
                        if (element.Id != connby.Owner.Id)
                        {
                            res.Add(connby.Owner.Id);
                        }
                    }
                }
            }
            return res;
        }
        #endregion

        #region Direction
        /// <summary>
        /// Scans solids inside the element's geometry instances (top-level solids are not examined)
        /// for a face whose area, rounded to 12 decimals, equals either neutral reference area, and
        /// returns that face's normal. The break only leaves the face loop, so a match in a later
        /// solid replaces an earlier one. Returns the zero vector when nothing matches.
        /// </summary>
        public static XYZ NoutralDirection(Element element)
        {
            XYZ direction = new XYZ(0, 0, 0);

            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            GeometryElement geomElement = element.get_Geometry(opt);

            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst == null) continue;
                foreach (GeometryObject obj in geomInst.GetInstanceGeometry())
                {
                    if (obj is Solid)
                    {
                        foreach (Face f in ((Solid)obj).Faces)
                        {
                            BoundingBoxUV b = f.GetBoundingBox();
                            UV center = (b.Max + b.Min) / 2;
                            XYZ normal = f.ComputeNormal(center);
                            normal.Normalize();
                            // Both sides are rounded to 12 decimals so tiny floating-point
                            // differences in computed areas do not block an exact match.
                            if (Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaNeutral, 12)) || Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaNeutralBlend, 12)))
                            {
                                direction = (f as PlanarFace).FaceNormal;
                                break;
                            }
                        }
                    }
                }
            }
            return direction;
        }
        /// <summary>
        /// Returns the normals of every face matching a neutral reference area and writes their
        /// origins into Noutral_Direction_Points at the same indexes. The static list is cleared
        /// first, so it reflects only this call.
        /// </summary>
        public static List<XYZ> NoutralDirections(Element element)
        {
            Noutral_Direction_Points.Clear();
            List<XYZ> res = new List<XYZ>();
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            GeometryElement geomElement = element.get_Geometry(opt);
            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst != null)
                {
                    foreach (GeometryObject obj in geomInst.GetInstanceGeometry())
                    {
                        if (obj is Solid solid)
                        {
                            foreach (Face f in solid.Faces)
                            {
                                BoundingBoxUV b = f.GetBoundingBox();
                                UV center = (b.Max + b.Min) / 2;
                                XYZ normal = f.ComputeNormal(center);
                                normal.Normalize();
                                if (Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaNeutral, 12)) || Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaNeutralBlend, 12)))
                                {
                                    PlanarFace pf = f as PlanarFace;
                                    res.Add(pf.FaceNormal);
                                    Noutral_Direction_Points.Add(pf.Origin);
                                }
                            }
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Same search as NoutralDirections, but it returns normals and origins in one list and
        /// leaves the static points list alone. For n matches, indexes 0 to n-1 are normals and n
        /// to 2n-1 the matching origins, e.g. two matches give [N0, N1, O0, O1].
        /// </summary>
        public static List<XYZ> NoutralDirections_And_Points(Element element)
        {
            // Resulting list: will contain all normal vectors and then origins
            List<XYZ> res = new List<XYZ>();
            List<XYZ> origins = new List<XYZ>();

            // Set up geometry options and obtain the geometry element
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            GeometryElement geomElement = element.get_Geometry(opt);

            // Loop over geometry objects
            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst != null)
                {
                    foreach (GeometryObject obj in geomInst.GetInstanceGeometry())
                    {
                        if (obj is Solid solid)
                        {
                            foreach (Face f in solid.Faces)
                            {
                                // Compute the face normal at the center of its bounding box
                                BoundingBoxUV b = f.GetBoundingBox();
                                UV center = (b.Max + b.Min) / 2;
                                XYZ normal = f.ComputeNormal(center);
                                normal.Normalize();

                                // Check that the face area matches the reference values
                                if (Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaNeutral, 12)) ||
                                    Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaNeutralBlend, 12)))
                                {
                                    // Cast the face to a PlanarFace to extract normal and origin
                                    PlanarFace pf = f as PlanarFace;

                                    // Add the normal vector
                                    res.Add(pf.FaceNormal);

                                    // Collect the face origin in a temporary list
                                    origins.Add(pf.Origin);
                                }
                            }
                        }
                    }
                }
            }

            // Append origins after normals in the resulting list
            for (int i = 0; i < Enumerable.Count(origins); i++)
                res.Add(origins[i]);

            return res;
        }
        /// <summary>
        /// Like NoutralDirection but matches the single direction reference area; the zero vector
        /// means no matching face, and a later solid's match replaces an earlier one.
        /// </summary>
        public static XYZ ElectricalDirection(Element element)
        {
            XYZ direction = new XYZ(0, 0, 0);
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            GeometryElement geomElement = element.get_Geometry(opt);
            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst == null) continue;
                foreach (GeometryObject obj in geomInst.GetInstanceGeometry())
                {
                    if (obj is Solid)
                    {
                        foreach (Face f in ((Solid)obj).Faces)
                        {
                            BoundingBoxUV b = f.GetBoundingBox();
                            UV center = (b.Max + b.Min) / 2;
                            XYZ normal = f.ComputeNormal(center);
                            normal.Normalize();
                            if (Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaDirection, 12)))
                            {
                                direction = (f as PlanarFace).FaceNormal;
                                break;
                            }
                        }
                    }
                }
            }
            return direction;
        }
        /// <summary>
        /// Returns every face normal matching the direction area and fills
        /// Electrical_Direction_Points with their origins at the same indexes, after clearing it.
        /// </summary>
        public static List<XYZ> ElectricalDirections(Element element)
        {
            Electrical_Direction_Points.Clear();
            List<XYZ> res = new List<XYZ>();
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            GeometryElement geomElement = element.get_Geometry(opt);
            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst == null) continue;
                foreach (GeometryObject obj in geomInst.GetInstanceGeometry())
                {
                    if (obj is Solid)
                    {
                        foreach (Face f in ((Solid)obj).Faces)
                        {
                            BoundingBoxUV b = f.GetBoundingBox();
                            UV center = (b.Max + b.Min) / 2;
                            XYZ normal = f.ComputeNormal(center);
                            normal.Normalize();
                            if (Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaDirection, 12)))
                            {
                                PlanarFace pf = f as PlanarFace;
                                res.Add(pf.FaceNormal);
                                Electrical_Direction_Points.Add(pf.Origin);
                            }
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Electrical counterpart of NoutralDirections_And_Points: for n matches, normals come
        /// first and the n matching origins follow in the same order.
        /// </summary>
        public static List<XYZ> ElectricalDirections_And_Points(Element element)
        {
            // Resulting list: will contain all normal vectors and then origins
            List<XYZ> res = new List<XYZ>();
            List<XYZ> origins = new List<XYZ>();

            // Set up geometry options and obtain the geometry element
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            GeometryElement geomElement = element.get_Geometry(opt);

            // Loop over geometry objects
            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst != null)
                {
                    foreach (GeometryObject obj in geomInst.GetInstanceGeometry())
                    {
                        if (obj is Solid solid)
                        {
                            foreach (Face f in solid.Faces)
                            {
                                // Compute the face normal at the center of its bounding box
                                BoundingBoxUV b = f.GetBoundingBox();
                                UV center = (b.Max + b.Min) / 2;
                                XYZ normal = f.ComputeNormal(center);
                                normal.Normalize();

                                // Check that the face area matches the reference values
                                if (Math.Round(f.Area, 12).Equals(Math.Round(referanceFaceAreaDirection, 12)))
                                {
                                    // Cast the face to a PlanarFace to extract normal and origin
                                    PlanarFace pf = f as PlanarFace;

                                    // Add the normal vector
                                    res.Add(pf.FaceNormal);

                                    // Collect the face origin in a temporary list
                                    origins.Add(pf.Origin);
                                }
                            }
                        }
                    }
                }
            }

            // Append origins after normals in the resulting list
            for (int i = 0; i < Enumerable.Count(origins); i++)
                res.Add(origins[i]);

            return res;
        }
        #endregion

        #region Position
        /// <summary>
        /// True when the Z values differ after rounding the absolute difference to two decimals;
        /// e.g. 0.004 rounds to 0 (false) and 0.006 to 0.01 (true). Going down also returns true.
        /// </summary>
        public static bool IsGoingUp(XYZ P1, XYZ P2)
        {
            if (Math.Round(Math.Abs(P1.Z - P2.Z), 2) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets to 0 any coordinate whose default text uses exponent notation, such as 3E-09, then
        /// rounds all three to two decimals; e.g. (1.234, 3E-09, 5.678) becomes (1.23, 0, 5.68).
        /// Very large values also print with "E" and are zeroed too.
        /// </summary>
        public static XYZ ModifyPoint(XYZ point)
        {
            double x = point.X;
            double y = point.Y;
            double z = point.Z;
            if (x.ToString().Contains("E")) { x = 0; }
            if (y.ToString().Contains("E")) { y = 0; }
            if (z.ToString().Contains("E")) { z = 0; }
            return new XYZ(Math.Round(x, 2), Math.Round(y, 2), Math.Round(z, 2));
        }
        /// <summary>
        /// Compares points by their coordinates formatted to eight decimals and joined into one
        /// string, so differences below about 5E-09 count as equal. Formatting uses the current
        /// culture.
        /// </summary>
        public static bool DoesPointsEqual(XYZ P1, XYZ P2)
        {
            string p1 = P1.X.ToString("0.00000000") + P1.Y.ToString("0.00000000") + P1.Z.ToString("0.00000000");
            string p2 = P2.X.ToString("0.00000000") + P2.Y.ToString("0.00000000") + P2.Z.ToString("0.00000000");
            if (p1.Equals(p2))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Funcitons
        /// <summary>
        /// Rotates the instance about an axis through its transform origin so its BasisX turns onto
        /// Referance_Direction. The axis is BasisX cross the reference, and the angle is the one
        /// between them (0 to pi). Any exception, including a cast failure for a non-Instance
        /// element, is swallowed and leaves the element unrotated.
        /// </summary>
        public static void RotateVertically(Document document, Element instance, XYZ Referance_Direction)
        {
            try
            {
                ConnectorSet connectorSet = Helper.GetConnectors(instance);
                var connectors = new Connector[2];
                foreach (Connector connector in connectorSet)
                {
                    // The connector with Id 1 goes to slot 0; every other connector goes to slot
                    // 1, so with more than two the last one enumerated remains.
                    if (connector.Id == 1)
                    {
                        connectors[0] = connector;
                    }
                    else
                    {
                        connectors[1] = connector;
                    }
                }
                var transform = ((Instance)instance).GetTransform();
                XYZ basisX = transform.BasisX;
                // When BasisX is already parallel or opposite to the reference, the cross product
                // is zero, Line.CreateBound throws, and the catch leaves the element unrotated.
                XYZ axis = basisX.CrossProduct(Referance_Direction);
                XYZ origin = transform.Origin;
                Line line = Line.CreateBound(origin, origin.Add(axis));
                double degree = Referance_Direction.AngleTo(basisX);
                ElementTransformUtils.RotateElement(document, instance.Id, line, degree);
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// Among planar faces whose area, rounded to 12 decimals, equals targetArea_1 or the
        /// optional targetArea_2, picks the one whose origin is nearest referenceConnector. It
        /// returns that face's origin or its normal, or null when nothing matches.
        /// referenceConnector is read on the first line, so callers have to pass one.
        /// </summary>
        public static XYZ GetFaceDirectionByArea(Element element, double targetArea_1, double? targetArea_2 = null, Connector referenceConnector = null, bool getOriginOfFace = false)
        {
            XYZ referencePoint = referenceConnector.Origin;
            PlanarFace closestFace = null;
            double closestDistance = double.MaxValue;

            // Geometri seçeneklerini ayarla
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            // Fine detail level asks Revit for the most detailed geometry, which the area matching
            // is then run against.
            opt.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Fine;

            // Elemanın geometrisini al
            GeometryElement geomElement = element.get_Geometry(opt);

            if (geomElement == null)
                return null; // Geometri alınamazsa çık

            foreach (GeometryObject geomObj in geomElement)
            {
                GeometryInstance geomInst = geomObj as GeometryInstance;
                if (geomInst == null) continue;

                foreach (GeometryObject obj in geomInst.GetInstanceGeometry())
                {
                    Solid solid = obj as Solid;
                    if (solid == null || solid.Faces.IsEmpty) continue;

                    foreach (Face f in solid.Faces)
                    {
                        double faceArea = Math.Round(f.Area, 12);
                        bool isTargetArea = false;

                        // targetArea_1 üzerinden yüzey kontrolü
                        if (faceArea == Math.Round(targetArea_1, 12))
                        {
                            isTargetArea = true;
                        }
                        // Eğer targetArea_2 dolu ise, ona göre de kontrol et
                        else if (targetArea_2.HasValue && faceArea == Math.Round(targetArea_2.Value, 12))
                        {
                            isTargetArea = true;
                        }

                        if (isTargetArea)
                        {
                            PlanarFace pf = f as PlanarFace;
                            // A matching face that is not planar has no single origin and normal
                            // to return, so it is skipped.
                            if (pf == null) continue;
                            // referenceConnector noktasına olan mesafeyi al
                            double distance = pf.Origin.DistanceTo(referencePoint);
                            // Strict less-than keeps the first face found when two are equally
                            // close.
                            if (distance < closestDistance)
                            {
                                closestDistance = distance;
                                closestFace = pf;
                            }
                        }
                    }
                }
            }

            // getOriginOfFace null kontrolü: getOriginOfFace true ise Origin, false ise FaceNormal döndür
            if (getOriginOfFace)
                return closestFace?.Origin;
            else
                return closestFace?.FaceNormal;
        }
        /// <summary>
        /// Averages the connector origins; e.g. connectors at (0,0,0) and (2,0,0) give (1,0,0).
        /// </summary>
        public static XYZ MidPoint(Element element)
        {
            List<XYZ> xYZs = ElementConnectorPoints(element);
            XYZ res = new XYZ(0, 0, 0);
            for (int i = 0; i < xYZs.Count(); i++)
            {
                res = res + xYZs[i];
            }
            return res / xYZs.Count();
        }
        public static double Distance(XYZ first, XYZ second)
        {
            return first.DistanceTo(second);
        }
        public static double Distance(Connector first, XYZ second)
        {
            return first.Origin.DistanceTo(second);
        }
        /// <summary>
        /// Matches the exact runtime type name, so only objects whose type is FamilyInstance itself
        /// return true; null returns false.
        /// </summary>
        public static bool ElementIsFamilyInstance(Element element)
        {
            if (element != null)
            {
                if (element.GetType().Name.Equals("FamilyInstance"))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// True when the family name contains "Feeder T" (case-sensitive); an element that is not a
        /// FamilyInstance fails the cast and returns false.
        /// </summary>
        public static bool ElementIsTModule(Element element)
        {
            try
            {
                if (((FamilyInstance)element).Symbol.FamilyName.Contains("Feeder T"))
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Same test as ElementIsTModule for family names containing "TransitionAngle".
        /// </summary>
        public static bool ElementIsTransitionAngle(Element element)
        {
            try
            {
                if (((FamilyInstance)element).Symbol.FamilyName.Contains("TransitionAngle"))
                {
                    return true;
                }
            }
            catch (System.Exception e)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// For an element with exactly two connectors, one connected and one free, returns the unit
        /// vector from the connected one to the free one. E.g. connected at (0,0,0) and free at
        /// (0,3,0) gives (0,1,0). Any other connector count, or both connected, or both free,
        /// returns null.
        /// </summary>
        public static XYZ Direction(Element element)
        {
            List<Connector> connectors = ElementConnectors(element);
            if (Enumerable.Count(connectors).Equals(2))
            {
                Connector empty_connector = Enumerable.FirstOrDefault(ElementsEmptyConnectors(element));
                Connector Fill_Connector = null;
                for (int i = 0; i < Enumerable.Count(connectors); i++)
                {
                    if (connectors[i].IsConnected.Equals(true))
                    {
                        Fill_Connector = connectors[i];
                        break;
                    }
                }
                if (Fill_Connector == null || empty_connector == null) return null;
                return (Autodesk.Revit.DB.Line.CreateBound(Fill_Connector.Origin, empty_connector.Origin)).Direction;
            }
            return null;
        }
        /// <summary>
        /// Connects the closest pair of free connectors between the two elements, with no distance
        /// limit, so far-apart connectors are also tried. Nothing happens when either element has
        /// no free connector, and a failed ConnectTo is swallowed.
        /// </summary>
        public static void ConnectElements(Element elem1, Element elem2)
        {
            List<Connector> connectors_1 = ElementConnectors(elem1);
            List<Connector> connectors_2 = ElementConnectors(elem2);
            Connector connector_1 = null;
            Connector connector_2 = null;
            double shortestDistance = double.MaxValue;
            // İlk elemanın bağlantı noktalarıyla ikinci elemanın bağlantı noktaları arasında en yakın olanları bul
            foreach (Connector c1 in connectors_1)
            {
                if (!c1.IsConnected)
                {
                    foreach (Connector c2 in connectors_2)
                    {
                        if (!c2.IsConnected)
                        {
                            XYZ point1 = c1.Origin;
                            XYZ point2 = c2.Origin;
                            double dist = point1.DistanceTo(point2);
                            // Strict less-than keeps the first pair found when several pairs are
                            // equally close.
                            if (dist < shortestDistance)
                            {
                                shortestDistance = dist;
                                connector_1 = c1;
                                connector_2 = c2;
                            }
                        }
                    }
                }
            }

            // En yakın bağlantı noktaları varsa, bağlan
            if (connector_1 != null && connector_2 != null)
            {
                try
                {
                    connector_1.ConnectTo(connector_2);
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
