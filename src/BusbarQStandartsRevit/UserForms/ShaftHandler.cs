/*
 * Builds a vertical busbar riser in the active Revit document when the external event runs. For
 * each level in ShaftBusbarForm it places a shaft and a DDT above a picked point, then fills each
 * vertical gap between DDT connectors with busbar pieces whose lengths come from Seperator. A
 * temporary pipe spanning the riser gives a bounding box; TouchedElements uses it to gather the
 * placed family instances, which are sorted by height and connected end to end. SetParameters then
 * tags them with a shared line id, and the pipe is deleted. One Transaction object is committed
 * and restarted between stages, and the finally block rolls back whichever stage is still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Newtonsoft.Json.Linq;
using Busbar_2025._06_Shaft_Control;

namespace Busbar_2025.UserForms;

/// <summary>
/// Event handler whose Execute runs the whole riser build and whose GetName supplies the event
/// name; the other public methods are helpers it calls or that can be called on a single element.
/// </summary>
public class ShaftHandler : IExternalEventHandler
{
    /// <summary>
    /// Stages run in a fixed order: place shafts, place DDTs, rotate DDTs, build the reference pipe
    /// and busbars, apply special lengths, fix orientation, connect, tag, delete the pipe, organise
    /// directions, group. Each stage reads element ids collected by the stages before it.
    /// </summary>
    public void Execute(UIApplication ap)
    {
        var uidoc = ap.ActiveUIDocument;
        var doc_ = ap.ActiveUIDocument.Document;
        // UnitFactor divides every length taken from the form or the JSON before it becomes a
        // model coordinate.
        var unit_mgr = new UnitType(doc_);
        var group_members = new List<ElementId>();
        var family_ListShaft = new List<ElementId>();
        var ddtInstanceIds = new List<ElementId>();
        var group_elements = new List<ElementId>();
        // The same Transaction object is started and committed several times below; the finally
        // block only rolls back a start that was never committed.
        var transactions = new Transaction(doc_, "Creating Busbar Inside Shaft");
        transactions.Start();
        try
        {
        // Every later stage places elements at this X and Y, so the whole riser is one vertical
        // line through the picked point.
        var pickedPoint = uidoc.Selection.PickPoint("Pick a point in the model");
        if (pickedPoint != null)
        {
            //----> 1.SHAFT
            for (var i = 0; i < ShaftBusbarForm.levels.Count(); i++)
                try
                {
                    var family_shaft = Helper.InsertElement(doc_, "Shaft", "Shaft");
                    // The shaft sits at the level's Up value converted by UnitFactor; a failure
                    // for one level is swallowed, so family_ListShaft can end up with fewer
                    // entries than there are levels.
                    var loc_base_shaf = new XYZ(pickedPoint.X, pickedPoint.Y,
                        double.Parse(ShaftBusbarForm.levels[i].Up.ToString()) / unit_mgr.UnitFactor);

                    if (family_shaft != null)
                    {
                        if (!family_shaft.IsActive)
                            family_shaft.Activate();
                        var shaftInstance = doc_.Create.NewFamilyInstance(
                            loc_base_shaf, family_shaft, StructuralType.NonStructural);
                        family_ListShaft.Add(shaftInstance.Id);
                    }
                }
                catch
                {
                    // ignored
                }
        }

        // Indexes family_ListShaft by the level index, so it relies on one shaft having been
        // placed per level in the same order; an exception is shown in a dialog and the loop moves
        // to the next level.
        for (var i = 0; i < ShaftBusbarForm.levels.Count(); i++)
            try
            {
                doc_.GetElement(family_ListShaft[i]).LookupParameter("Level Name")
                    .Set(ShaftBusbarForm.levels[i].Name.ToString());
                doc_.GetElement(family_ListShaft[i]).LookupParameter("Thickness")
                    .Set(double.Parse(ShaftBusbarForm.levels[i].Thickness.ToString()) / unit_mgr.UnitFactor);
            }
            catch (Exception eq)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                    eq.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

        for (var i = 0; i < ShaftBusbarForm.levels.Count(); i++)
            try
            {
                var ddtSymbol = Helper.InsertElement(doc_, "DDT",
                    "Standard");

                if (ddtSymbol != null)
                    if (!ddtSymbol.IsActive)
                        ddtSymbol.Activate();

                // Elevation is Up minus Thickness minus 200 minus 350, in form units; for Up 3000
                // and Thickness 200 that is 2250 before dividing by UnitFactor.
                var loc_distbox = new XYZ(pickedPoint.X, pickedPoint.Y,
                    double.Parse((ShaftBusbarForm.levels[i].Up - ShaftBusbarForm.levels[i].Thickness - 200 - 350)
                        .ToString()) / unit_mgr.UnitFactor);
                var ddtInstance = doc_.Create.NewFamilyInstance(
                    loc_distbox, ddtSymbol, StructuralType.NonStructural);
                ddtInstanceIds.Add(ddtInstance.Id);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                    ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

        // DDTs are committed first so that they exist before they are rotated, and the rotation is
        // committed again before their connector positions are read.
        transactions.Commit();
        transactions.Start();
        for (var i = 0; i < ddtInstanceIds.Count(); i++)
            LineProps.RotateVertically(doc_, doc_.GetElement(ddtInstanceIds[i]), new XYZ(0, 0, 1));
        transactions.Commit();
        transactions.Start();

        // The pipe runs from the first level's Bottom up to the highest connector of the last DDT,
        // so its bounding box covers every busbar placed below.
        var ddtConnectorPoints = LineProps.ElementConnectorPoints(doc_.GetElement(ddtInstanceIds.Last()));
        var conector_heightAll = new List<double>();
        for (var j = 0; j < ddtConnectorPoints.Count(); j++) conector_heightAll.Add(ddtConnectorPoints[j].Z);
        var pipe = LineProps.CreatePipe(doc_,
            new XYZ(pickedPoint.X, pickedPoint.Y,
                double.Parse(ShaftBusbarForm.levels.First().Bottom.ToString()) / unit_mgr.UnitFactor),
            new XYZ(pickedPoint.X, pickedPoint.Y, conector_heightAll.Max()));
        var busbar_indexs = new List<int>();
        var bus_leng = new List<double>();
        Connector s_con = null;
        for (var i = 0; i < ShaftBusbarForm.levels.Count(); i++)
        {
            // max_leght is taken from the product group whose name equals
            // ProductStandarts.Main_Group; it stays 0 when no group matches.
            var family_bus = Helper.InsertElement(doc_, "1 631_VELVEREN_KX_STD_X_Feeder",
                "Standard");
            double max_leght = 0;
            for (var j = 0; j < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count();
                 j++)
            {
                if (ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][j]["product_group_name"]
                    .ToString().Equals(ProductStandarts.Main_Group.ToString()))
                {
                    max_leght = double.Parse(
                                        ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][j]["max_length"]
                                            .ToString()) / unit_mgr.UnitFactor;
                    break;
                }
            }

            // The first level starts the run at its own Bottom, while every later level starts at
            // the top connector of the previous DDT.
            if (i.Equals(0))
            {
                var ddtConnectors = LineProps.ElementConnectors(doc_.GetElement(ddtInstanceIds[i]));
                var conector_height = new List<double>();
                for (var j = 0; j < ddtConnectors.Count(); j++) conector_height.Add(ddtConnectors[j].Origin.Z);
                // The lowest connector is where the incoming busbar must end, and the highest
                // (s_con) is carried to the next level as its starting point.
                var main_connect_down = ddtConnectors[conector_height.IndexOf(conector_height.Min())];
                s_con = ddtConnectors[conector_height.IndexOf(conector_height.Max())];
                var con_point = new XYZ(pickedPoint.X, pickedPoint.Y,
                    double.Parse(ShaftBusbarForm.levels[i].Bottom.ToString()) / unit_mgr.UnitFactor);

                try
                {
                    var distances = Seperator(
                        con_point, main_connect_down.Origin,
                        max_leght, unit_mgr.UnitFactor);

                    // Seperator returns an empty list when the gap is short relative to the
                    // segment length, so the whole gap becomes one piece.
                    if (distances.Count.Equals(0))
                        distances.Add(LineProps.Distance(con_point,
                            main_connect_down.Origin));

                    // t_xyz starts at zero and is set from point_start after the first piece, then
                    // only its Z grows, so it always holds the top of the last placed piece.
                    var t_xyz = new XYZ(0, 0, 0);
                    var point_start = con_point;
                    for (var k = 0; k < distances.Count(); k++)
                        if (k.Equals(0))
                        {
                            if (family_bus != null && !family_bus.IsActive)
                                family_bus.Activate();
                            // A piece is placed at its centre, half its length above its bottom;
                            // for a gap of 6200 split into 2000 and 4200, the centres sit 1000 and
                            // 4200 above the start.
                            var busbar_Xyz = new XYZ(point_start.X,
                                point_start.Y, point_start.Z + distances[k] / 2);
                            var busbar_Xyz_fi = doc_.Create.NewFamilyInstance(
                                busbar_Xyz, family_bus, StructuralType.NonStructural);
                            LineProps.RotateVertically(doc_, busbar_Xyz_fi,
                                new XYZ(0, 0, 1));
                            group_elements.Add(busbar_Xyz_fi.Id);
                            // Pieces whose length differs from 3000 converted by UnitFactor are
                            // remembered by their position in group_elements so SpecialFeeder can
                            // set their custom length later.
                            if (!distances[k].Equals(3000 / unit_mgr.UnitFactor))
                            {
                                busbar_indexs.Add(group_elements.Count - 1);
                                bus_leng.Add(distances[k]);
                            }

                            t_xyz += new XYZ(point_start.X, point_start.Y,
                                point_start.Z + distances[k]);
                        }
                        else
                        {
                            var origin_locpoint = new XYZ(t_xyz.X, t_xyz.Y,
                                t_xyz.Z + distances[k] / 2);
                            var origin_locpoint_fi = doc_.Create.NewFamilyInstance(
                                origin_locpoint, family_bus, StructuralType.NonStructural);
                            LineProps.RotateVertically(doc_, origin_locpoint_fi,
                                new XYZ(0, 0, 1));
                            group_elements.Add(origin_locpoint_fi.Id);
                            t_xyz += new XYZ(0, 0, distances[k]);
                            if (!distances[k].Equals(3000 / unit_mgr.UnitFactor))
                            {
                                busbar_indexs.Add(group_elements.Count - 1);
                                bus_leng.Add(distances[k]);
                            }
                        }
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                        ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            else
            {
                var ddtConnectors = LineProps.ElementConnectors(doc_.GetElement(ddtInstanceIds[i]));
                var conector_height = new List<double>();
                for (var j = 0; j < ddtConnectors.Count(); j++) conector_height.Add(ddtConnectors[j].Origin.Z);
                var main_connect_down = ddtConnectors[conector_height.IndexOf(conector_height.Min())];
                // Distance is symmetric, so the argument order does not change the pieces;
                // placement below still starts at s_con and builds upward.
                var distances = Seperator(
                    main_connect_down.Origin, s_con.Origin,
                    max_leght, unit_mgr.UnitFactor);
                if (distances.Count.Equals(0))
                    distances.Add(LineProps.Distance(main_connect_down.Origin, s_con.Origin));

                var t_xyz = new XYZ(0, 0, 0);
                var point_start = s_con.Origin;
                for (var k = 0; k < distances.Count(); k++)
                    if (k.Equals(0))
                    {
                        var busbar_Xyz = new XYZ(point_start.X, point_start.Y,
                            point_start.Z + distances[k] / 2);
                        var busbar_Xyz_fi = doc_.Create.NewFamilyInstance(
                            busbar_Xyz, family_bus, StructuralType.NonStructural);
                        LineProps.RotateVertically(doc_, busbar_Xyz_fi,
                            new XYZ(0, 0, 1));
                        group_elements.Add(busbar_Xyz_fi.Id);
                        // This branch treats pieces equal to max_leght as standard, comparing with
                        // Equals on the first piece and with string forms on later ones.
                        if (!distances[k].Equals(max_leght))
                        {
                            busbar_indexs.Add(group_elements.Count - 1);
                            bus_leng.Add(distances[k]);
                        }

                        t_xyz += new XYZ(point_start.X, point_start.Y,
                            point_start.Z + distances[k]);
                    }
                    else
                    {
                        var origin_locpoint = new XYZ(t_xyz.X, t_xyz.Y,
                            t_xyz.Z + distances[k] / 2);
                        var origin_locpoint_fi = doc_.Create.NewFamilyInstance(
                            origin_locpoint, family_bus, StructuralType.NonStructural);
                        LineProps.RotateVertically(doc_, origin_locpoint_fi,
                            new XYZ(0, 0, 1));
                        group_elements.Add(origin_locpoint_fi.Id);
                        t_xyz += new XYZ(0, 0, distances[k]);
                        if (!distances[k].ToString().Equals(max_leght.ToString()))
                        {
                            busbar_indexs.Add(group_elements.Count - 1);
                            bus_leng.Add(distances[k]);
                        }
                    }

                // Updated only after this level's pieces are placed, so the next level starts from
                // this DDT's top connector.
                s_con = ddtConnectors[conector_height.IndexOf(conector_height.Max())];
            }
        }


        // Busbars are committed before their parameters are changed, and the parameter changes are
        // regenerated before their direction is read.
        transactions.Commit();
        transactions.Start();
        for (var i = 0; i < busbar_indexs.Count(); i++)
            SpecialFeeder(doc_.GetElement(group_elements[busbar_indexs[i]]), bus_leng[i]);

        doc_.Regenerate();
        // If the first busbar's move direction has any X or Y part, every busbar is rotated
        // vertically again and the result is committed before the connection stage.
        var needsVerticalTurn = false;
        try
        {
            if (group_elements.Count > 0)
            {
                var moveDirection = LineProps.MoveDirection(doc_.GetElement(group_elements[0]));
                if (Math.Abs(moveDirection.X) > 0 || Math.Abs(moveDirection.Y) > 0) needsVerticalTurn = true;
            }
        }
        catch (Exception ex)
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }

        if (needsVerticalTurn)
        {
            for (var i = 0; i < group_elements.Count(); i++)
                LineProps.RotateVertically(doc_, doc_.GetElement(group_elements[i]), new XYZ(0, 0, 1));

            transactions.Commit();
            transactions.Start();
            doc_.Regenerate();
        }

        // Collects every family instance whose bounding box meets the pipe's box, which can
        // include the shafts and DDTs as well as the busbars.
        var ElementsInside = TouchedElements(pipe);
        var insideElementInfos = new List<ElementInfo>();
        for (var i = 0; i < ElementsInside.Count(); i++)
            try
            {
                var neweledata = new ElementInfo()
                {
                    Id = ElementsInside[i],
                    Name = doc_.GetElement(ElementsInside[i]).Name,
                    MidPoint_X = LineProps.MidPoint(doc_.GetElement(ElementsInside[i])).X,
                    MidPoint_Y = LineProps.MidPoint(doc_.GetElement(ElementsInside[i])).Y,
                    MidPoint_Z = LineProps.MidPoint(doc_.GetElement(ElementsInside[i])).Z,
                    Location = doc_.GetElement(ElementsInside[i]).Location
                };
                insideElementInfos.Add(neweledata);
            }
            catch
            {
                // ignored
            }

        // Sorting top to bottom makes neighbouring entries adjacent pieces of the riser, so each
        // pair can be joined.
        insideElementInfos = insideElementInfos.OrderByDescending(info => info.MidPoint_Z).ToList();

        // Each element except the last is paired with the one below it; a failure on one pair is
        // shown in a dialog and does not stop the others.
        for (var i = 0; i < insideElementInfos.Count(); i++)
            if (i < insideElementInfos.Count - 1)
                try
                {
                    var upperConnectors = LineProps.ElementConnectors(doc_.GetElement(insideElementInfos[i].Id));

                    Connector first_busbar = null;
                    Connector second_busbar = null;
                    var conector_height = new List<double>();
                    for (var j = 0; j < upperConnectors.Count(); j++) conector_height.Add(upperConnectors[j].Origin.Z);
                    var lowestIndex = conector_height.IndexOf(conector_height.Min());
                    first_busbar = upperConnectors[lowestIndex];

                    var lowerConnectors = LineProps.ElementConnectors(doc_.GetElement(insideElementInfos[i + 1].Id));
                    var conector_height2 = new List<double>();
                    for (var j = 0; j < lowerConnectors.Count(); j++) conector_height2.Add(lowerConnectors[j].Origin.Z);
                    var highestIndex = conector_height2.IndexOf(conector_height2.Max());
                    second_busbar = lowerConnectors[highestIndex];

                    // The upper element's lowest connector is joined to the lower element's
                    // highest connector, linking the riser from top to bottom.
                    first_busbar.ConnectTo(second_busbar);
                }
                catch (Exception ex)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                        ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }


        // Every collected element receives the same new GUID and a line name built from App.count,
        // marking them as one line.
        var guidvalue = Guid.NewGuid().ToString();
        var linename = "Line" + App.count;
        for (var i = 0; i < ElementsInside.Count(); i++) SetParameters(guidvalue, linename, doc_, ElementsInside[i]);


        // The pipe is only a reference for the bounding-box search, so it is removed before the
        // transaction commits.
        doc_.Delete(pipe.Id);
        doc_.Regenerate();
        transactions.Commit();

        // Editor runs after the commit, starting from the first busbar, with no transaction open
        // in this method.
        Editor editor = new Editor(doc_, doc_.GetElement(group_elements.First()));
        editor.OrganiseDirections();
        transactions.Start();
        // The group holds shafts, DDTs and busbars in that order; the deleted pipe is not part of
        // it.
        group_members.AddRange(family_ListShaft);
        group_members.AddRange(ddtInstanceIds);
        group_members.AddRange(group_elements);
        doc_.Create.NewGroup(group_members);
        transactions.Commit();
        }
        finally
        {
            if (transactions.GetStatus() == TransactionStatus.Started)
            {
                transactions.RollBack();
            }
            transactions.Dispose();
        }
    }


    /// <summary>
    /// Each Set runs in order inside one try, so a missing parameter silently skips the ones after
    /// it. Elements without the DDT family also get the localized Comments parameter set to "x".
    /// </summary>
    private void SetParameters(string guid, string linename, Document doc, ElementId elementId)
    {
        var element = doc.GetElement(elementId);
        try
        {
            element.LookupParameter("Straight").Set(1);
            element.LookupParameter("LineId").Set(guid);
            element.LookupParameter("Line Name").Set(linename);
            // D_Width takes the value of Busduct_Height and D_Height takes Busduct_Width.
            element.LookupParameter("D_Width")
                .Set(element.LookupParameter("Busduct_Height").AsDouble());
            element.LookupParameter("D_Height")
                .Set(element.LookupParameter("Busduct_Width").AsDouble());
        }
        catch
        {
            // ignored
        }

        // The cast holds for ids from TouchedElements, which only collects FamilyInstance
        // elements.
        if (!((FamilyInstance)element).Symbol.FamilyName.Equals("DDT"))
            try
            {
                element.LookupParameter(Language.Query("Comments")).Set("x");
            }
            catch
            {
                // ignored
            }
    }

    /// <summary>
    /// Pairs each parameter name in packageList with the value at the same index in mixedList, so
    /// both lists must stay in the same order and length.
    /// </summary>
    public void
        SetSelectedCombinationValues(Element element)
    {
        Parameter par = null;
        var packageList = new List<string>();
        packageList.Add("Line Name");
        packageList.Add("EL_NominalCurrent");
        packageList.Add("EL_BarCount");
        packageList.Add("EL_BusbarMaterial");
        packageList.Add("EL_IPRate");
        packageList.Add("EL_NominalCurrentCode");
        var mixedList = new List<object>();
        mixedList.Add(Buttons.ProductLineName);
        mixedList.Add(double.Parse(Buttons.ProductAmpere));
        mixedList.Add(int.Parse(Buttons.ProductConductor));
        // Material yields 1 for "Aluminium" and 2 for any other name; IpRateParse keeps only the
        // digits, so "IP55" becomes 55, and int.Parse throws when no digits remain.
        mixedList.Add(int.Parse(Material(Buttons.ProductMaterial)));
        mixedList.Add(int.Parse(IpRateParse(Buttons.ProductIPRate)));
        mixedList.Add(int.Parse(Buttons.ProductCode));
        for (var i = 0; i < packageList.Count(); i++)
        {
            par = element.LookupParameter(packageList[i]);
            SetForDataType(par, mixedList[i]);
        }
    }

    /// <summary>
    /// Chooses the Set overload from the runtime type of the value; a null parameter or a value of
    /// any other type leaves the parameter unchanged, and a failing Set is shown in a dialog.
    /// </summary>
    private void SetForDataType(Parameter parameter, object mixedList_item)
    {
        try
        {
            if (parameter != null)
            {
                var t_type = mixedList_item.GetType();
                if (t_type == typeof(double))
                    parameter.Set((double)mixedList_item);
                else if (t_type == typeof(int))
                    parameter.Set((int)mixedList_item);
                else if (t_type == typeof(string))
                    parameter.Set((string)mixedList_item);
            }
        }
        catch (Exception ex)
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }
    }

    private string Material(string material_name)
    {
        if (material_name.ToString().Equals("Aluminium"))
            return "1";
        return "2";
    }

    private static string IpRateParse(string value)
    {
        var st = string.Empty;
        for (var j = 0; j < value.Length; j++)
            if (char.IsDigit(value[j]))
                st += value[j];
        return st;
    }


    /// <summary>
    /// Returns the ids of non-type, view-independent family instances whose bounding boxes
    /// intersect the given element's box, excluding that element. On an exception it shows a dialog
    /// and returns null.
    /// </summary>
    public IList<ElementId> TouchedElements(Element referancepipe)
    {
        try
        {
            var solidOption = new Options();
            // A null view asks for the model bounding box rather than one for a particular view.
            var box_ = referancepipe.get_BoundingBox(null);
            var intersects = new BoundingBoxIntersectsFilter(new Outline(box_.Min, box_.Max));
            var touchingElements =
                new FilteredElementCollector(referancepipe.Document).WhereElementIsNotElementType()
                    .WhereElementIsViewIndependent().OfClass(typeof(FamilyInstance))
                    .WherePasses(intersects)
                    .ToElementIds() as IList<ElementId>;

            IList<ElementId> collectedElements = new List<ElementId>();
            foreach (var id in touchingElements)
                if (id.IntegerValue != referancepipe.Id.IntegerValue)
                    collectedElements.Add(id);
            return collectedElements;
        }
        catch (Exception ex)
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
               ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }

        return null;
    }

    /// <summary>
    /// Marks a busbar as a special edition and writes its custom length; a missing parameter is
    /// ignored.
    /// </summary>
    public void SpecialFeeder(Element element, double Lenght)
    {
        try
        {
            element.LookupParameter("Special edition A").Set(1);
            element.LookupParameter("A custom").Set(Lenght);
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Name Revit reports for this external event handler.
    /// </summary>
    public string GetName()
    {
        return "ShaftDesign";
    }

    /// <summary>
    /// Splits the distance between two points into pieces of segmenth_lenght, reworking the tail so
    /// no leftover is shorter than 350 form units. Examples with a segment of 3000 and a unitfactor
    /// of 1: 7000 gives 3000, 3000, 1000; 6200 gives 2000, 4200; 2000 gives a single 2000; 1400
    /// gives an empty list.
    /// </summary>
    public List<double> Seperator(XYZ point_1, XYZ point_2, double segmenth_lenght, double unitfactor)
    {
        var distanceList = new List<double>();
        var remainingLength = LineProps.Distance(point_1, point_2);
        var istenenboy = remainingLength / segmenth_lenght;
        try
        {
            // When the rounded ratio is 0 nothing is added; Math.Round rounds a ratio of exactly
            // 0.5 to the even value 0.
            if (double.Parse(Math.Round(istenenboy).ToString()) != 0)
                for (var i = 0; i < istenenboy; i++)
                {
                    var segmentLength = segmenth_lenght;
                    var tempValue = remainingLength - segmentLength;
                    // A negative leftover means the remaining length is itself the last piece and
                    // is added whole.
                    if (tempValue < 350 / unitfactor)
                    {
                        if (tempValue < 0)
                        {
                            distanceList.Add(remainingLength);
                            break;
                        }

                        // A short non-negative leftover is merged with the previous full piece,
                        // and that sum is re-split into two thirds of a segment plus the rest.
                        var remaining = remainingLength;
                        if (distanceList.Count > 0)
                        {
                            remaining += distanceList[distanceList.Count - 1];
                            distanceList.RemoveAt(distanceList.Count - 1);
                        }

                        var firstPart = segmenth_lenght * 2 / 3;
                        distanceList.Add(firstPart);
                        distanceList.Add(remaining - firstPart);
                        break;
                    }

                    distanceList.Add(segmentLength);
                    remainingLength = tempValue;
                }
        }
        catch (Exception ex)
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }

        // Any exception is shown in a dialog, and the pieces added up to that point are still
        // returned.
        return distanceList;
    }
}
