/*
 * Builds a vertical busbar riser through a shaft at a point the user picks, with one storey for
 * each entry in ShaftBusbarForm.levels. Execute places a shaft marker and a DDT unit for each
 * level. It then fills the gap below the first DDT, and the gap between each pair of DDTs, with
 * stacked feeder pieces whose lengths come from Seperator, and flags off-standard pieces for
 * SpecialFeeder. A temporary pipe spans the whole run so TouchedElements can collect the family
 * instances along it; these are sorted by height, connected pairwise and tagged with one shared
 * line id and name, and then the pipe is deleted. The work is split into several commits of one
 * Transaction, and the finally block rolls back only the phase still open when an exception
 * escapes.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.Commands.App.UI;
using Busbar_2019_2020_2021.Commands.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Security.Cryptography;
using static Busbar_2019_2020_2021.Commands.LineProps;

namespace Busbar_2019_2020_2021.UserForms
{

    /// <summary>
    /// Revit calls Execute with the current application when the external event is raised.
    /// </summary>
    public class ShaftHandler : IExternalEventHandler
    {
        /// <summary>
        /// Level heights (Up, Bottom, Thickness) are read in the form's units and divided by
        /// unitType.UnitFactor to get model coordinates. Shafts, DDTs and the pipe use the picked X
        /// and Y. Ids are kept in three lists (group for shafts, shaftxyz for DDTs, plugin_list for
        /// feeders) in level order, and later loops index into them by level.
        /// </summary>
        public void Execute(UIApplication ap)
        {
            UIDocument uIDocument = ap.ActiveUIDocument;
            Document document = ap.ActiveUIDocument.Document;

            UIApplication uiapp = ap;



            Commands.UnitType unitType = new Commands.UnitType(document);
            List<ElementId> group = new List<ElementId>();
            List<ElementId> shaftxyz = new List<ElementId>();
            List<ElementId> plugin_list = new List<ElementId>();
            List<ElementId> plugin_listice = new List<ElementId>();
            // The same Transaction object is committed and started again several times below, so
            // later phases read the connectors and geometry of elements that are already
            // committed.
            Transaction transaction = new Transaction(document, "Creating Busbar Inside Shaft");
            transaction.Start();
            try
            {
            XYZ point = uIDocument.Selection.PickPoint("Pick a point in the model");

            if (point != null)
            {


                // Places one shaft instance per level at that level's Up height; a level whose
                // placement throws is skipped silently and adds nothing to group.
                for (int i = 0; i < ShaftBusbarForm.levels.Count(); i++)
                {
                    try
                    {
                        FamilySymbol famsymb = Helper.InsertElement(document, "Shaft", "Shaft");
                        XYZ xyz_shaft = new XYZ(point.X, point.Y, double.Parse(ShaftBusbarForm.levels[i].Up.ToString()) / unitType.UnitFactor);
                        if (famsymb != null)
                        {
                            if (famsymb != null)
                            {
                                if (!famsymb.IsActive)
                                {
                                    famsymb.Activate();
                                }

                                FamilyInstance instance = document.Create.NewFamilyInstance(xyz_shaft, famsymb, StructuralType.NonStructural);
                                group.Add(instance.Id);
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // Pairs group[i] with levels[i] by index to write the level name and the converted
            // thickness; an error is shown in a dialog and the loop moves on to the next level.
            for (int i = 0; i < ShaftBusbarForm.levels.Count(); i++)
            {
                try
                {
                    Parameter parameter = document.GetElement(group[i]).LookupParameter("Level Name");
                    parameter.Set(ShaftBusbarForm.levels[i].Name.ToString());

                    parameter = document.GetElement(group[i]).LookupParameter("Thickness");
                    parameter.Set(double.Parse(ShaftBusbarForm.levels[i].Thickness.ToString()) / unitType.UnitFactor);
                }
                catch (Exception exp)
                {

                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), exp.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }

            for (int i = 0; i < ShaftBusbarForm.levels.Count(); i++)
            {
                try
                {
                    FamilySymbol ddtsyb = Helper.InsertElement(document, "DDT", "Standard");
                    if (ddtsyb != null)
                    {
                        if (!ddtsyb.IsActive)
                        {
                            ddtsyb.Activate();
                        }
                    }
                    // The height is Up minus Thickness minus 200 minus 350 before conversion; for
                    // example, Up 3000 and Thickness 250 give 2200, which is then divided by
                    // UnitFactor.
                    XYZ xyz_h = new XYZ(point.X, point.Y, double.Parse((ShaftBusbarForm.levels[i].Up - ShaftBusbarForm.levels[i].Thickness - 200 - 350).ToString()) / unitType.UnitFactor);

                    FamilyInstance familyInstance = document.Create.NewFamilyInstance(xyz_h, ddtsyb, StructuralType.NonStructural);
                    shaftxyz.Add(familyInstance.Id);

                }
                catch (Exception exp)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), exp.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }

            // Committing here puts the DDT instances into the model before they are rotated in a
            // separate phase.
            transaction.Commit();
            transaction.Start();

            // Turns each DDT with LineProps.RotateVertically using the up vector, before connector
            // heights are read from them below.
            for (int i = 0; i < shaftxyz.Count(); i++)
            {
                LineProps.RotateVertically(document, document.GetElement(shaftxyz[i]), new XYZ(0, 0, 1));
            }

            transaction.Commit();

            transaction.Start();

            // Only the last DDT in shaftxyz is measured; the highest of its connector heights
            // becomes the top of the reference pipe.
            List<XYZ> xyzs = LineProps.ElementConnectorPoints(document.GetElement(shaftxyz.Last()));


            List<double> connecotr_zs = new List<double>();
            for (int i = 0; i < xyzs.Count(); i++)
            {
                connecotr_zs.Add(xyzs[i].Z);
            }


            // The pipe runs from the first level's Bottom up to that top at the picked X and Y.
            // Its bounding box is used by TouchedElements, and it is deleted before the final
            // commit.
            Pipe pipe = LineProps.CreatePipe(document, new XYZ(point.X, point.Y, double.Parse(ShaftBusbarForm.levels.First().Bottom.ToString()) / unitType.UnitFactor), new XYZ(point.X, point.Y, connecotr_zs.Max()));

            // especial_index and special_segment_lenght are parallel lists: entry k holds a
            // plugin_list index and the length to give that piece.
            List<int> especial_index = new List<int>();
            List<double> special_segment_lenght = new List<double>();
            List<Line> lines = new List<Line>();
            // Carries the highest connector of the previous level's DDT into the next iteration,
            // where the next feeder run starts.
            Connector connector = null;

            for (int i = 0; i < ShaftBusbarForm.levels.Count(); i++)
            {
                FamilySymbol famsymb = Helper.InsertElement(document, "1 631_VELVEREN_KX_STD_X_Feeder", "Standard");

                double segmenth_lenght = 0;

                // Takes max_length from the first product group whose name equals
                // ProductStandarts.Main_Group; with no match, segmenth_lenght stays 0.
                for (int t = 0; t < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count(); t++)
                {
                    if (ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][t]["product_group_name"].ToString().Equals(ProductStandarts.Main_Group.ToString()))
                    {
                        segmenth_lenght = double.Parse(ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][t]["max_length"].ToString()) / unitType.UnitFactor;
                        break;
                    }

                }
                // The first level's run goes from levels[0].Bottom up to the lowest connector of
                // its DDT; each later level starts at the previous DDT's highest connector
                // instead.
                if (i.Equals(0))
                {
                    List<Connector> conectors = LineProps.ElementConnectors(document.GetElement(shaftxyz[i]));
                    List<double> _z_axis = new List<double>();
                    for (int g = 0; g < conectors.Count(); g++)
                    {
                        _z_axis.Add(conectors[g].Origin.Z);
                    }


                    Connector top_start_connector = conectors[_z_axis.IndexOf(_z_axis.Min())];
                    connector = conectors[_z_axis.IndexOf(_z_axis.Max())];

                    XYZ xyz_start = new XYZ(point.X, point.Y, double.Parse(ShaftBusbarForm.levels[i].Bottom.ToString()) / unitType.UnitFactor);

                    try
                    {
                        // When Seperator returns no pieces, the whole distance becomes one piece,
                        // so each run gets at least one feeder.
                        List<double> element = Seperator(xyz_start, top_start_connector.Origin, segmenth_lenght, unitType.UnitFactor);


                        if (element.Count.Equals(0))
                        {
                            element.Add(LineProps.Distance(xyz_start, top_start_connector.Origin));

                        }

                        // dynamic_xyz starts at zero, so adding the first piece's top point makes
                        // it equal to that point. Each later piece is centred half its length
                        // above dynamic_xyz, and dynamic_xyz then moves up by the full length. For
                        // example, a start at Z 0 with pieces 3 and 1 gives centres 1.5 and 3.5.
                        XYZ dynamic_xyz = new XYZ(0, 0, 0);
                        XYZ dynamic_xyz_next = xyz_start;
                        for (int t = 0; t < element.Count(); t++)
                        {

                            if (t.Equals(0))
                            {
                                // The symbol is activated only here, before the first piece of the
                                // first level; later pieces and levels reuse it without activating
                                // it again.
                                if (famsymb != null)
                                {
                                    if (!famsymb.IsActive)
                                    {
                                        famsymb.Activate();
                                    }

                                }



                                XYZ elementxyz = new XYZ(dynamic_xyz_next.X, dynamic_xyz_next.Y, dynamic_xyz_next.Z + element[t] / 2);


                                FamilyInstance instance = document.Create.NewFamilyInstance(elementxyz, famsymb, StructuralType.NonStructural);
                                LineProps.RotateVertically(document, instance, new XYZ(0, 0, 1));

                                plugin_list.Add(instance.Id);
                                // In this first run, a piece counts as special when its length
                                // differs from 3000 divided by UnitFactor.
                                if (!element[t].Equals(3000 / unitType.UnitFactor))
                                {
                                    especial_index.Add(plugin_list.Count - 1);
                                    special_segment_lenght.Add(element[t]);
                                }

                                dynamic_xyz += new XYZ(dynamic_xyz_next.X, dynamic_xyz_next.Y, dynamic_xyz_next.Z + element[t]);

                            }
                            else
                            {
                                XYZ elementxyz = new XYZ(dynamic_xyz.X, dynamic_xyz.Y, dynamic_xyz.Z + element[t] / 2);

                                FamilyInstance instance = document.Create.NewFamilyInstance(elementxyz, famsymb, StructuralType.NonStructural);
                                LineProps.RotateVertically(document, instance, new XYZ(0, 0, 1));
                                plugin_list.Add(instance.Id);
                                dynamic_xyz += new XYZ(0, 0, element[t]);

                                if (!element[t].Equals(3000 / unitType.UnitFactor))
                                {
                                    especial_index.Add(plugin_list.Count - 1);
                                    special_segment_lenght.Add(element[t]);
                                }


                            }




                        }
                    }
                    catch (Exception exp)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), exp.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    List<Connector> conectors = LineProps.ElementConnectors(document.GetElement(shaftxyz[i]));
                    List<double> _z_axis = new List<double>();
                    for (int g = 0; g < conectors.Count(); g++)
                    {
                        _z_axis.Add(conectors[g].Origin.Z);
                    }

                    Connector top_start_connector = conectors[_z_axis.IndexOf(_z_axis.Min())];


                    // Splits the run from the previous DDT's highest connector to this DDT's
                    // lowest one.
                    List<double> element = Seperator(top_start_connector.Origin, connector.Origin, segmenth_lenght, unitType.UnitFactor);


                    if (element.Count.Equals(0))
                    {
                        element.Add(LineProps.Distance(top_start_connector.Origin, connector.Origin));
                    }

                    XYZ dynamic_xyz = new XYZ(0, 0, 0);
                    XYZ dynamic_xyz_next = connector.Origin;
                    for (int t = 0; t < element.Count(); t++)
                    {

                        if (t.Equals(0))
                        {

                            XYZ elementxyz = new XYZ(dynamic_xyz_next.X, dynamic_xyz_next.Y, dynamic_xyz_next.Z + element[t] / 2);

                            FamilyInstance instance = document.Create.NewFamilyInstance(elementxyz, famsymb, StructuralType.NonStructural);
                            LineProps.RotateVertically(document, instance, new XYZ(0, 0, 1));

                            plugin_list.Add(instance.Id);
                            // Here a piece counts as special when its length differs from
                            // segmenth_lenght; the branch below compares the two as strings.
                            if (!element[t].Equals(segmenth_lenght))
                            {
                                especial_index.Add(plugin_list.Count - 1);
                                special_segment_lenght.Add(element[t]);
                            }
                            dynamic_xyz += new XYZ(dynamic_xyz_next.X, dynamic_xyz_next.Y, dynamic_xyz_next.Z + element[t]);

                        }
                        else
                        {
                            XYZ elementxyz = new XYZ(dynamic_xyz.X, dynamic_xyz.Y, dynamic_xyz.Z + element[t] / 2);

                            FamilyInstance instance = document.Create.NewFamilyInstance(elementxyz, famsymb, StructuralType.NonStructural);
                            LineProps.RotateVertically(document, instance, new XYZ(0, 0, 1));
                            plugin_list.Add(instance.Id);
                            dynamic_xyz += new XYZ(0, 0, element[t]);
                            if (!element[t].ToString().Equals(segmenth_lenght.ToString()))
                            {
                                especial_index.Add(plugin_list.Count - 1);
                                special_segment_lenght.Add(element[t]);
                            }
                        }

                    }

                    // Updates connector only after this level's pieces are placed, so the next
                    // level starts from the top of this DDT.
                    connector = conectors[_z_axis.IndexOf(_z_axis.Max())];


                    
                }




            }
            // Commits all feeders before their special lengths are written.
            transaction.Commit();
            transaction.Start();

            //set especial busbar values  

            for (int i = 0; i < especial_index.Count(); i++)
            {

                // Index i walks both parallel lists together, giving each recorded feeder its own
                // length.
                SpecialFeeder(document.GetElement(plugin_list[especial_index[i]]), special_segment_lenght[i]);
            }
           
                          

            document.Regenerate();
            bool rotatation = false;

            try
            {
                if (plugin_list.Count() > 0)
                {

                    // Only the first feeder is checked: if its move direction has any X or Y
                    // component, every feeder is rotated vertically again and the change is
                    // committed.
                    XYZ xyz = LineProps.MoveDirection(document.GetElement(plugin_list[0]));

                    if (Math.Abs(xyz.X) > 0 || Math.Abs(xyz.Y) > 0)
                    {
                        rotatation = true;
                    }


                }
            }
            catch(Exception ep)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), ep.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            


            if (rotatation)
            {
                for (int i = 0; i < plugin_list.Count(); i++)
                {
                   LineProps.RotateVertically(document, document.GetElement(plugin_list[i]), new XYZ(0, 0, 1));
                }

                transaction.Commit();

                transaction.Start();
                document.Regenerate();
            }

            // Collects family instances whose bounding boxes intersect the pipe's; this returns
            // null after reporting an error.
            IList<ElementId> ids = TouchedElements(pipe);

            List<ElementInfo> element_infos = new List<ElementInfo>();
            for (int i = 0; i < ids.Count(); i++)
            {

                // Elements whose name or midpoint can't be read are left out silently.
                try
                {
                    ElementInfo elementInfo = new ElementInfo
                    {
                        Id = ids[i],
                        Name = document.GetElement(ids[i]).Name,
                        MidPoint_X = LineProps.MidPoint(document.GetElement(ids[i])).X,
                        MidPoint_Y = LineProps.MidPoint(document.GetElement(ids[i])).Y,
                        MidPoint_Z = LineProps.MidPoint(document.GetElement(ids[i])).Z,
                        Location = document.GetElement(ids[i]).Location
                    };

                    element_infos.Add(elementInfo);
                }
                catch
                {

                }
            }


            // Sorted from top to bottom, each element's lowest connector is connected to the
            // highest connector of the element just below it. With midpoints at Z 10, 6 and 2, the
            // pairs are (10, 6) and (6, 2); the last element starts no pair.
            element_infos = element_infos.OrderByDescending((info) => info.MidPoint_Z).ToList();
            for (int i = 0; i < element_infos.Count(); i++)
            {
                if (i < element_infos.Count - 1)
                {
                    try
                    {
                        List<Connector> _first_connects_ = LineProps.ElementConnectors(document.GetElement(element_infos[i].Id));
                        Connector _firsttrue_connector = null;
                        Connector _trueconnector = null;

                        List<double> values1 = new List<double>();
                        for (int q = 0; q < _first_connects_.Count(); q++)
                        {
                            values1.Add(_first_connects_[q].Origin.Z);
                        }

                        int index1 = values1.IndexOf(values1.Min());

                        _firsttrue_connector = _first_connects_[index1];

                        List<Connector> _second_connects_ = LineProps.ElementConnectors(document.GetElement(element_infos[i + 1].Id));



                        List<double> values2 = new List<double>();
                        for (int q = 0; q < _second_connects_.Count(); q++)
                        {
                            values2.Add(_second_connects_[q].Origin.Z);
                        }

                        int index2 = values2.IndexOf(values2.Max());

                        _trueconnector = _second_connects_[index2];

                        _firsttrue_connector.ConnectTo(_trueconnector);
                    }
                    catch(Exception ep)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), ep.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }

            }

            // One new GUID and one line name, numbered from App.count, are shared by every
            // collected element, marking them as a single line.
            String guid_number = Guid.NewGuid().ToString();
            String line_name = "Line" + App.count.ToString();


            for (int i = 0; i < ids.Count(); i++)
            {

                SetParameters(guid_number, line_name, document, ids[i]);
            }

            // Removes the pipe in the same phase as the parameter writes.
            document.Delete(pipe.Id);
            document.Regenerate();
            transaction.Commit();


            // OrganiseDirections runs from the first feeder after the commit, while no transaction
            // of this method is open.
            Editor editor = new Editor(document, document.GetElement(plugin_list.First()));
            editor.OrganiseDirections();


            transaction.Start();

            // The final group holds the shafts, DDTs and feeders from the three id lists, not the
            // other elements found by TouchedElements.
            group.AddRange(shaftxyz);
            group.AddRange(plugin_list);
            Group _group = document.Create.NewGroup(group);
            transaction.Commit();
            }
            finally
            {
                // Only the phase still open when an exception escapes is rolled back; phases
                // already committed stay in the model.
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                transaction.Dispose();
            }

        }


        /// <summary>
        /// All writes share one try, so the first missing parameter silently stops the rest. The
        /// order is Straight 1, LineId, Line Name, then D_Width from Busduct_Height and D_Height
        /// from Busduct_Width. Elements whose family is not named DDT also get the localized
        /// Comments parameter set to x. The cast to FamilyInstance holds for ids from
        /// TouchedElements, which filters on that class.
        /// </summary>
        private void SetParameters(string guid,string linename,Document doc,ElementId elementId)
        {
            Element element = doc.GetElement(elementId);
            Parameter parameter = null;
            try
            {
                parameter = element.LookupParameter("Straight");
                parameter.Set(1);

                parameter = element.LookupParameter("LineId");
                parameter.Set(guid);

                parameter = element.LookupParameter("Line Name");
                parameter.Set(linename);

                parameter = element.LookupParameter("D_Width");
                parameter.Set(element.LookupParameter("Busduct_Height").AsDouble());

                parameter = element.LookupParameter("D_Height");
                parameter.Set(element.LookupParameter("Busduct_Width").AsDouble());

            }
            catch
            {

            }

            if (!((FamilyInstance)element).Symbol.FamilyName.Equals("DDT"))
            {
                try
                {
                     parameter = element.LookupParameter(Language.Query("Comments"));
                    parameter.Set("x");
                }
                catch
                {

                }
            }


        }

        /// <summary>
        /// names and the values built below are parallel, so both lists must keep the same order
        /// and length. All parsing happens before any write, so a malformed value from Buttons
        /// throws out of this method and nothing is set.
        /// </summary>
        public void SetSelectedCombinationValues(Element element)
        {
            Parameter parameter = null;
            List<string> names = new List<string> { "Line Name", "EL_NominalCurrent", "EL_BarCount", "EL_BusbarMaterial", "EL_IPRate", "EL_NominalCurrentCode" };
            List<object> mixedList = new List<object>();

            mixedList.Add(Buttons.ProductLineName);
            mixedList.Add(double.Parse(Buttons.ProductAmpere));
            mixedList.Add(int.Parse(Buttons.ProductConductor));
            mixedList.Add(int.Parse(Material(Buttons.ProductMaterial)));
            mixedList.Add(int.Parse(IpRateParse(Buttons.ProductIPRate)));
            mixedList.Add(int.Parse(Buttons.ProductCode));

            for (int i = 0; i < names.Count(); i++)
            {
                parameter = element.LookupParameter(names[i]);
                SetForDataType(parameter, mixedList[i]);
            }
        }

        /// <summary>
        /// Picks the Set overload from the value's runtime type. A null parameter, or a type other
        /// than double, int or string, is skipped; a failing Set is reported in a dialog.
        /// </summary>
        private void SetForDataType(Parameter parameter, object mixedList_item)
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
                        parameter.Set((string)mixedList_item);
                    }
                }


            }
            catch (Exception ep)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), ep.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// Only the exact, case-sensitive text Aluminium maps to 1; any other name gives 2.
        /// </summary>
        private string Material(string material_name)
        {
            if (material_name.ToString().Equals("Aluminium"))
            {
                return "1";
            }

            return "2";
        }

        /// <summary>
        /// Keeps only the digits, in order; for example, IP55 gives 55. With no digits it returns
        /// an empty string, which int.Parse in SetSelectedCombinationValues rejects with an
        /// exception.
        /// </summary>
        private static string IpRateParse(string value)
        {
            string s = string.Empty;

            for (int i = 0; i < value.Length; i++)
            {
                if (Char.IsDigit(value[i]))
                {
                    s += value[i];
                }
            }

            return s;
        }



        /// <summary>
        /// Uses the element's model bounding box (null view) as the filter outline, keeps only
        /// placed family instances, and drops the reference element itself by id. Any exception is
        /// shown in a dialog and null is returned.
        /// </summary>
        public IList<ElementId> TouchedElements(Element referancepipe)
        {
            try
            {
                BoundingBoxXYZ bounding = referancepipe.get_BoundingBox(null);
                Outline outline = new Outline(bounding.Min, bounding.Max);
                BoundingBoxIntersectsFilter filter = new BoundingBoxIntersectsFilter(outline);
                Document doc = referancepipe.Document;


                FilteredElementCollector collector = new FilteredElementCollector(doc)
                 .WhereElementIsNotElementType()
                 .WhereElementIsViewIndependent()
                 .OfClass(typeof(FamilyInstance))
                 .WherePasses(filter);

                IList<ElementId> elementIds = collector.ToElementIds() as IList<ElementId>;
                List<ElementId> ids_ = new List<ElementId>();

                foreach (var item in elementIds)
                {
                    if (!item.IntegerValue.Equals(referancepipe.Id.IntegerValue))
                    {
                        ids_.Add(item);
                    }
                }


                return ids_;
            }
            catch (Exception ep)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), ep.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }


            return null;
        }

        /// <summary>
        /// Marks a feeder as special and writes its custom length in model units; a missing
        /// parameter ends the method silently.
        /// </summary>
        public void SpecialFeeder(Element element, double Lenght)
        {
            try
            {
                Parameter parameter = element.LookupParameter("Special edition A");
                parameter.Set(1);

                parameter = element.LookupParameter("A custom");
                parameter.Set(Lenght);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// This is the name Revit uses for this handler.
        /// </summary>
        public string GetName()
        {
            return "ShaftDesign";
        }


        /// <summary>
        /// Splits the distance between two points into lengths of segmenth_lenght, with the
        /// remainder handled at the end. The 350 and 2000 values are divided by unitfactor to match
        /// the point units. When the distance is under half a segment, rounding gives 0 and the
        /// list comes back empty.
        /// </summary>
        public List<double> Seperator(XYZ point_1, XYZ point_2, double segmenth_lenght, double unitfactor)
        {
            List<double> values = new List<double>();


            double point_distance = LineProps.Distance(point_1, point_2);

            double quantity = point_distance / segmenth_lenght;

            try
            {
                if (double.Parse(Math.Round(quantity).ToString()).Equals(0))
                {

                }


                else
                {
                    // Each pass takes one full segment. If the remainder is negative, the current
                    // distance becomes the last piece: 7000 with segment 3000 and unitfactor 1
                    // gives 3000, 3000, 1000. If the remainder is from 0 up to 350, the previous
                    // full piece, if any, is merged back and the total is split into 2000 plus the
                    // rest: 3200 gives 2000 and 1200.
                    for (int i = 0; i < quantity; i++)
                    {
                        double busbarfeeder_lenght = segmenth_lenght; //creating plugin_in lenght

                        double remaining_lenght = point_distance - busbarfeeder_lenght; //left point distance

                        if (remaining_lenght < 350 / unitfactor)
                        {

                            if (remaining_lenght < 0)
                            {
                                values.Add(point_distance);
                            }
                            else
                            {
                                if (values.Count > 0)
                                {
                                    values.RemoveAt(values.Count - 1);
                                    point_distance += busbarfeeder_lenght;
                                }

                                values.Add(2000 / unitfactor);
                                values.Add(point_distance - 2000 / unitfactor);
                            }

                            break;
                        }
                        else
                        {
                            values.Add(busbarfeeder_lenght);
                            point_distance = remaining_lenght;
                        }
                    }
                }




            }
            catch (Exception exp)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconError, Language.Query("Information"), exp.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            return values;

        }
    }
}
