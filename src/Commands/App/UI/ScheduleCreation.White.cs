/*
 * Builds a drawing sheet for the chain of elements connected to one selected element, with an
 * isometric, a top and a front 3D view, a schedule filtered to that chain, and labelled text
 * notes. Create drives everything inside one transaction: it loads the JSON settings and column
 * names, loads the sheet family, checks that every connected element is straight, then creates and
 * filters the views, labels the elements, builds the schedule and places it all on a new sheet.
 * The static createCount is shared by all instances and sets the numeric suffix of view names and
 * sheet numbers. scheduleColumnNames is filled once at the start of Create and then drives both
 * the schedule fields and their widths.
 */
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Commands.App.ElementInformation;
using Busbar_2019_2020_2021.Commands.App.UI.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using Document = Autodesk.Revit.DB.Document;
using View = Autodesk.Revit.DB.View;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Holds the document, the selection and the collected column names for a single sheet-building
    /// run started by Create.
    /// </summary>
    public class ScheduleCreationForBusbars
    {
        Document doc;
        UIDocument uidoc;
        Element selectedElement;
        UnitType unitType;
        /// <summary>
        /// Appended to by GetSchedulefieldNames on each Create call; SetScheduleFields skips names
        /// it has already added, so a repeated name does not produce a second column.
        /// </summary>
        List<string> scheduleColumnNames = new List<string> { };
        FamilySymbol sheetFamilySymbol = null;
        string sheetFamilyName = "VELVEREN_Sheet";
        string sheetFamilySymbolName = "Standard";
        /// <summary>
        /// Static, so the counter carries on across instances for the life of the loaded add-in.
        /// Each successful run advances it by two: once after the isometric view is named and once
        /// after the sheet is numbered.
        /// </summary>
        private static int createCount = 1;

        public ScheduleCreationForBusbars(Document doc, UIDocument uidoc, Element selectedElement)
        {
            this.doc = doc;
            this.selectedElement = selectedElement;
            this.uidoc = uidoc;
        }
        /// <summary>
        /// Catches any exception and shows it in a message box. The transaction stays open if the
        /// failure happens after Start.
        /// </summary>
        public void Create()
        {
            try
            {
                // Must run first, because GetSchedulefieldNames, GetAllVELVERENBusbars and
                // IsElementOurs all read the JSON objects it fills.
                ImportantJsons.GetInformations();
                GetSchedulefieldNames();
                #region Tanımlamalar

                unitType = new UnitType(doc);
                #endregion
                Transaction t = new Transaction(doc, "Create Sheet with Views and Schedule");
                // Started before PrepareSheetFamily because loading and activating a family symbol
                // changes the document and needs an open transaction.
                t.Start();
                /*
                 * Family Symbolun Atanması
                 */
                sheetFamilySymbol = PrepareSheetFamily(doc, sheetFamilyName, sheetFamilySymbolName);
                #region Create VELVEREN-Busbar 3D View and Schedule View : Isometric + Top + Front View

                bool control = true;
                // Every connected element must pass ElementControl. A single non-straight or
                // non-matching element skips all view and sheet creation, though the counter still
                // advances and the transaction is still committed.
                List<ElementId> elements = GetAllConnectedElements(doc,selectedElement);
                for (int i = 0; i < elements.Count(); i++)
                {
                    if (!ElementControl(doc, elements[i]))
                    {
                        control = false;
                        break;
                    }
                }
                if(control)
                {
                    var lineName = "";
                    var lineId = "";

                    try
                    {
                        // Both values come from the first connected element. If a parameter is
                        // missing, LookupParameter returns null, the call throws, the catch
                        // swallows it, and the value stays an empty string.
                        lineName = doc.GetElement(elements.First()).LookupParameter("Line Name").AsString();
                    }
                    catch { }

                    try
                    {
                        lineId = doc.GetElement(elements.First()).LookupParameter("LineId").AsString();
                    }
                    catch { }

                    // Moves past any suffix already taken. For example, with createCount 3, the
                    // check looks for isometric view _3, top and front views _4 and sheet number
                    // _4, which are exactly the names this run would create.
                    while (IsCountInUse(doc, lineName, createCount))
                        createCount++;
                    View3D newView = CreateANewView(doc, "VELVEREN_Busbar_View_Of_" + lineName + "_" + createCount);
                    newView.DetailLevel = ViewDetailLevel.Fine;
                    newView.DisplayStyle = DisplayStyle.HLR;
                    newView.Scale = 50;
                    // The top and front views and the sheet number use this incremented value,
                    // which is why IsCountInUse checks count + 1 for them.
                    createCount++;
                    ElementId copyIds = newView.Duplicate(ViewDuplicateOption.Duplicate);
                    View3D newTopView = (doc.GetElement(copyIds) as View3D);
                    newTopView.Name = "VELVEREN_Busbar_Top_View_Of_" + lineName + "_" + createCount;
                    newTopView.Scale = 100;
                    XYZ direction = new XYZ(0, 0, 100);
                    XYZ noZ = new XYZ(0, 0, -1);
                    XYZ noX = new XYZ(0,1,0);
                    // The eye point is above the model, the up direction is +Y and the forward
                    // direction is -Z, so the duplicate looks straight down.
                    newTopView.SetOrientation(new ViewOrientation3D(direction,noX,noZ));
                    ElementId copyIds2 = newView.Duplicate(ViewDuplicateOption.Duplicate);
                    View3D newFrontView = (doc.GetElement(copyIds2) as View3D);
                    newFrontView.Name = "VELVEREN_Busbar_Front_View_Of_" + lineName + "_" + createCount;
                    newFrontView.Scale = 100;
                    XYZ direction2 = new XYZ(0, -100, 0);
                    XYZ noY = new XYZ(0,1,0);
                    XYZ noZ2 = new XYZ(0,0,1);
                    // The eye point is on the -Y side, the up direction is +Z and the forward
                    // direction is +Y, giving an elevation looking along +Y.
                    newFrontView.SetOrientation(new ViewOrientation3D(direction2, noZ2, noY));
                    bool flag = false;
                    // Each call hides unrelated elements and categories in one view. flag ends up
                    // holding the result of the last call.
                    flag = FilteringViewFromUnnessesaryObjects(newView, elements);
                    flag = FilteringViewFromUnnessesaryObjects(newTopView, elements);
                    flag = FilteringViewFromUnnessesaryObjects(newFrontView, elements);
                    // Labels are added only to the isometric view.
                    CreateTwoSegmentText(doc, newView, elements, "G_ProductName");
                    if (flag)
                    {
                        // Locks the isometric view's orientation so its tagged 3D view cannot be
                        // rotated afterwards.
                        newView.SaveOrientationAndLock();
                        ViewSchedule schedule = CreateSchedule(doc, BuiltInCategory.OST_DuctFitting);
                        schedule.Name = newView.Name;
                        SetScheduleFields(doc, schedule);
                        // Precondition: a field named "LineId" must have been added by
                        // SetScheduleFields, or FindField returns null and the filter throws into
                        // the outer catch.
                        FilteringSchedule(schedule, "LineId", lineId);
                        SetScheduleColumnWidths(schedule);
                        // Uses the symbol from PrepareSheetFamily. If loading failed,
                        // sheetFamilySymbol is null and this throws into the outer catch.
                        ViewSheet sheet_model = ViewSheet.Create(doc, sheetFamilySymbol.Id);
                        sheet_model.Name = lineName + "'s Sheet";
                        sheet_model.SheetNumber = "VELVEREN_" + createCount;
                        // Sheet coordinates are in feet. The top view and the isometric view share
                        // the upper row at Y = 2, with the front view below at Y = 1.
                        Viewport.Create(doc, sheet_model.Id, newTopView.Id, new XYZ(0.4, 2f, 0.0));
                        Viewport.Create(doc, sheet_model.Id, newFrontView.Id, new XYZ(0.4, 1.0, 0.0));

                        Viewport.Create(doc, sheet_model.Id, newView.Id, new XYZ(2.3, 2f, 0.0));

                        ScheduleSheetInstance.Create(doc, sheet_model.Id, schedule.Id, new XYZ(1.2, 1.1, 0.0));
                        SetSheetParameterValue(sheet_model, "Approved By", Busbar_2019_2020_2021.App.Client_Name);
                        SetSheetParameterValue(sheet_model, "Designed By", Busbar_2019_2020_2021.App.Client_Name);
                        SetSheetParameterValue(sheet_model, "Checked By", Busbar_2019_2020_2021.App.Client_Name);
                        SetSheetParameterValue(sheet_model, "Drawn By", "VELVEREN Busbar Plug-In");
                        
                        // Second increment, so the next run starts two past this run's isometric
                        // suffix.
                        createCount++;
                        t.Commit();
                        if (sheet_model != null)
                        {
                            // Set after Commit so that no transaction is open when the active view
                            // is switched.
                            uidoc.ActiveView = sheet_model;
                        }
                    }
                    else
                    {
                        t.Commit();
                    }
                }
                else
                {
                    createCount++;
                    t.Commit();
                }

                #endregion
            }
            catch (Exception ee) { System.Windows.Forms.MessageBox.Show(ee.ToString()); }
        }

        /// <summary>
        /// Downloads the family file, then either reuses the symbol already in the document or
        /// loads it from the local add-in folder. Any exception is swallowed, so the caller can
        /// receive null.
        /// </summary>
        private FamilySymbol PrepareSheetFamily(Document doc, string familyname, string family_symbolname)
        {
            FamilySymbol symbol = null;
            Helper.DownladFile(familyname, "https://downloads.example/busbar/structures/families/sheets");
            // The path is built from the user name, the Revit version and the selected product
            // name. It must match the folder where the download is saved, or LoadFamilySymbol
            // fails.
            string familyFilePath = "C:\\Users\\" + Busbar_2019_2020_2021.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2019_2020_2021.App.revitversion + "\\VELVEREN Busbar\\" + Helper.GetSelectedProductName() + "\\Families\\" + familyname + ".rfa";
            try
            {
                if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
                {
                    doc.LoadFamilySymbol(familyFilePath, family_symbolname, out symbol);
                }
                else
                {
                    symbol = Helper.GetSymbol(doc, familyname, family_symbolname);
                }
                // A loaded but inactive symbol cannot be used to create a sheet, so it is
                // activated here.
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }

            }
            catch { }
            return symbol;
        }

        /// <summary>
        /// Hides element types that can be hidden, and product instances in the view that are
        /// outside the connected chain, then hides every category outside an allowed list. Returns
        /// true whenever the view is not null, even if hiding the elements failed.
        /// </summary>
        private bool FilteringViewFromUnnessesaryObjects(View3D newView, List<ElementId> busbarLineElements)
        {
            bool flag = false;
            if (newView != null)
            {
                List<Element> busbarEelements = GetAllVELVERENBusbars(doc, newView);
                // Hideability is tested against the document's active view, not against newView.
                List<ElementId> hideAbleElements = GetHideableElements(doc);
                List<ElementId> hideIds = new List<ElementId>();
                for (int i = 0; i < hideAbleElements.Count(); i++)
                {
                    if (!busbarLineElements.Contains(hideAbleElements[i]))
                    {
                        hideIds.Add(hideAbleElements[i]);
                    }
                }
                // Instances in the view that match the product lists but are not part of the chain
                // are hidden, so only the selected line remains visible.
                for (int i = 0; i < busbarEelements.Count(); i++)
                {
                    if (!busbarLineElements.Contains(busbarEelements[i].Id))
                    {
                        hideIds.Add(busbarEelements[i].Id);
                    }
                }
                try
                {
                    newView.HideElements(hideIds);
                }
                catch (Exception ee) { System.Windows.Forms.MessageBox.Show("Hata : " + ee.ToString()); }
                // Runs even if HideElements threw, because that exception is caught and only
                // shown.
                CloseViewOfOtherCategories(doc, newView);
                flag = true;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("View is null!");
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Does nothing if the sheet's title block has no parameter with this name, or if the
        /// parameter is read-only.
        /// </summary>
        private void SetSheetParameterValue(ViewSheet sheet, string parameterName, string value)
        {
            // Get the parameter by name
            Parameter parameter = sheet.LookupParameter(parameterName);
            // Ensure the parameter exists and is not read-only
            if (parameter != null && !parameter.IsReadOnly)
            {
                // Set the parameter value
                parameter.Set(value);
            }
        }

        /// <summary>
        ///Gets a field with a specified name from a view schedule.
        /// </summary>
        /// <param name="schedule">The view schedule.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>The schedule field for the specified field name.</returns>
        private ScheduleField FindField(ViewSchedule schedule, string fieldName) {
            ScheduleDefinition definition = schedule.Definition;
            ScheduleField found_field = null;
            // Walks the fields in display order and returns the first one whose name matches
            // exactly. Returns null if no field matches.
            foreach (ScheduleFieldId fieldId in definition.GetFieldOrder()) {
                found_field = definition.GetField(fieldId);
                if (found_field.GetName() == fieldName) {
                    return found_field;
                }
            }

            return null;
        }

        /// <summary>
        /// The doc argument is not used. The chain comes from LineProps with the flag set to true.
        /// </summary>
        private List<ElementId> GetAllConnectedElements(Document doc, Element selectedElement)
        {
            List<ElementId> busbarElementIds = LineProps.GetAllConnectedElements(selectedElement, true);
            return busbarElementIds;
        }

        /// <summary>
        /// True only for a FamilyInstance that passes Helper.ElementControl and has an integer
        /// "Straight" parameter equal to 1. A missing parameter gives false rather than an
        /// exception.
        /// </summary>
        private bool ElementControl(Document doc, ElementId element)
        {
            Element connectorElement = doc.GetElement(element);
            if (connectorElement is FamilyInstance && Helper.ElementControl(connectorElement))
            {
                return (connectorElement.LookupParameter("Straight") != null) && (connectorElement.LookupParameter("Straight").AsInteger() == 1);
            }
            else return false;
        }

        public static List<ViewSheet> GetAllSheets(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            List<ViewSheet> sheetList = collector.OfClass(typeof(ViewSheet)).Cast<ViewSheet>().ToList();
            return sheetList;
        }

        /// <summary>
        /// Builds the set of all view names in the document once, then checks the four names a run
        /// would use for this count. A name clash on any of them makes the count unusable.
        /// </summary>
        private bool IsCountInUse(Document doc, string lineName, int count)
        {
            HashSet<string> viewNames = new HashSet<string>(new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>().Select(v => v.Name));
            return viewNames.Contains("VELVEREN_Busbar_View_Of_" + lineName + "_" + count)
                || viewNames.Contains("VELVEREN_Busbar_Top_View_Of_" + lineName + "_" + (count + 1))
                || viewNames.Contains("VELVEREN_Busbar_Front_View_Of_" + lineName + "_" + (count + 1))
                || GetAllSheets(doc).Any(s => s.SheetNumber == "VELVEREN_" + (count + 1));
        }

        private View3D CreateANewView(Document doc, string viewName)
        {
            // Uses the view type of the document's active view, so the active view must have a
            // type that is valid for an isometric 3D view.
            View3D view = View3D.CreateIsometric(doc, doc.ActiveView.GetTypeId());
            view.Name = viewName;
            return view;
        }

        private void CloseViewOfOtherCategories(Document doc, View3D view)
        {
            // Only these categories stay visible. Every other category in the document is hidden
            // in the view.
            List<BuiltInCategory> visibleCategories = new List<BuiltInCategory>
            {
                BuiltInCategory.OST_DuctAccessory,
                BuiltInCategory.OST_DuctFitting,
                BuiltInCategory.OST_DuctInsulations,
                BuiltInCategory.OST_PlaceHolderDucts,
                BuiltInCategory.OST_TextNotes,
            };
            Categories categories = doc.Settings.Categories;
            foreach (Category category in categories)
            {
                // Casts the category id to a built-in category. Categories that have no match in
                // the list are hidden.
                if (!visibleCategories.Contains((BuiltInCategory)category.Id.IntegerValue))
                {
                    try
                    {
                        // Some categories cannot be hidden in a 3D view and throw here. The empty
                        // catch skips them so the loop continues.
                        view.SetCategoryHidden(category.Id, true);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns the instances visible in the view that pass Helper.ElementControl, have a family
        /// name listed in the product JSON, and have a G_ProductGroup listed in the product group
        /// JSON.
        /// </summary>
        private List<Element> GetAllVELVERENBusbars(Document doc, View view)
        {
            //Tüm Elementleri View içinde al
            FilteredElementCollector collector = new FilteredElementCollector(doc,view.Id);
            List<Element> elementList = new List<Element>();
            List<Element> busbarList = new List<Element>();
            foreach (Element element in collector)
            {
                elementList.Add(element);
            }
            // Tüm Elementleri filtrele
            foreach (var element in elementList)
            {
                //Filtreler
                if (Helper.ElementControl(element))
                {
                    // Compares the exact runtime type name, so only plain FamilyInstance objects
                    // pass.
                    if (element.GetType().Name == "FamilyInstance")
                    {
                        if (IsElementOurs(element))//Ürün grubuna ait mi kontrolu
                        {
                            bool businformationexists = false;
                            //Ürün Grubu Tipine ait mi?
                            int prdctgr = 0;
                            // Linear search through the product groups. A missing G_ProductGroup
                            // parameter throws inside the try, so that element is not counted as
                            // matching any group.
                            while (prdctgr < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count())
                            {
                                try
                                {
                                    if (ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][prdctgr]["product_group_name"].ToString().Equals(element.LookupParameter("G_ProductGroup").AsString()))
                                    {
                                        businformationexists = true;
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                                prdctgr++;
                            }
                            if (businformationexists)
                            {
                                // Contains guards against adding the same element twice, since the
                                // collector gives each element once anyway.
                                if(!busbarList.Contains(element))
                                    busbarList.Add(element);
                            }
                        }
                    }
                }
            }
            return busbarList;
        }

        /// <summary>
        /// Bütün Kategorileri Gizlenebilir Element Seçmek için.
        /// </summary>
        private List<ElementId> GetHideableElements(Document doc)
        {
            List<ElementId> idList = new List<ElementId> { };
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // Collects element types only, not placed instances. These are the ids that
            // FilteringViewFromUnnessesaryObjects may hide.
            ICollection<Element> elements = collector.WhereElementIsElementType().ToElements();
            foreach (Element element in elements)
            {
                if (element.CanBeHidden(doc.ActiveView))
                {
                    idList.Add(element.Id);
                }
            }
            return idList;
        }

        private bool IsElementOurs(Element element)
        {
            FamilyInstance family = element as FamilyInstance;
            // Returns true on the first product_name that equals the symbol's family name. Any
            // exception while checking an item ends the search with false, without trying the
            // later items.
            foreach (var item in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                try
                {
                    if (family.Symbol.FamilyName.Equals(item["product_name"].ToString()))
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a schedule of the given category. Create passes duct fittings.
        /// </summary>
        private ViewSchedule CreateSchedule(Document doc, BuiltInCategory category)
        {
            ElementId catid = new ElementId(category);
            ViewSchedule schedule = ViewSchedule.CreateSchedule(doc, catid);
            return schedule;
        }
       private void GetSchedulefieldNames()
        {
            // Keeps the order of the JSON form list and skips entries with an empty parameterName.
            // That order becomes the column order of the schedule.
            foreach (var item in ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"])
            {
                if (item["parameterName"].ToString().Length > 0)
                {
                    scheduleColumnNames.Add(item["parameterName"].ToString());
                }
            }
        }
        /// <summary>
        /// For each wanted name, finds the first schedulable field with that exact name and adds it
        /// once. Names with no matching field are skipped silently.
        /// </summary>
        private void SetScheduleFields(Document doc, ViewSchedule schedule)
        {
            List<string> addedItems = new List<string> { };
            foreach (string name in scheduleColumnNames)
            {
                foreach (SchedulableField field in schedule.Definition.GetSchedulableFields())
                {
                    try
                    {
                        if (name.Equals(field.GetName(doc)) && !addedItems.Contains(field.GetName(doc)))
                        {
                            schedule.Definition.AddField(field);
                            addedItems.Add(field.GetName(doc));
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Looks up scheduleColumnWidth for each column in the JSON form list, falling back to "20"
        /// when no entry matches.
        /// </summary>
        private void SetScheduleColumnWidths(ViewSchedule schedule)
        {
            for (int i = 0; i < scheduleColumnNames.Count(); i++)
            {
                string columnWidthForParameter = string.Empty;
                foreach (var item in ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"])
                {
                    if (item["parameterName"].ToString().Equals(scheduleColumnNames[i]))
                    {
                        columnWidthForParameter = item["scheduleColumnWidth"].ToString();
                        break;
                    }
                }
                if (columnWidthForParameter == string.Empty)
                    columnWidthForParameter = "20";
                try
                {
                    // If the column was never added, FindField returns null and the next line
                    // throws. The catch skips that column. A width string that cannot be parsed is
                    // skipped the same way.
                    ScheduleField sifield1 = FindField(schedule, scheduleColumnNames[i]);
                    ScheduleField sifield2 = schedule.Definition.GetField(sifield1.FieldId);
                    sifield2.SheetColumnWidth = Convert.ToDouble(columnWidthForParameter);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Adds an Equal filter, so the schedule shows only rows whose field value matches
        /// equalValue. Here that is the lineId of the first chain element.
        /// </summary>
        private void FilteringSchedule(ViewSchedule schedule, string fieldName, string equalValue)
        {
            // Kanat Id'sinden farklıysa ekranda gözükmemesi için-
            ScheduleField fieldKanatID = FindField(schedule, fieldName);
            ScheduleFilter filter = new ScheduleFilter(fieldKanatID.FieldId, ScheduleFilterType.Equal, equalValue);
            schedule.Definition.AddFilter(filter);
        }

        /// <summary>
        /// Adds one note per chain element. A failure on one element is shown in a message box and
        /// the loop moves on to the next element.
        /// </summary>
        private void CreateTwoSegmentText(Document doc, View3D view, List<ElementId> busbarElements, string textNoteLookupParameter)
        {
            for (int i = 0; i < busbarElements.Count(); i++)
            {
                try
                {
                    AddNewTextNote(doc, view, doc.GetElement(busbarElements[i]), textNoteLookupParameter);
                }
                catch (Exception ee) { MessageBox.Show(ee.ToString()); }
            }
        }
        /// <summary>
        /// The label starts as the lookup parameter's text. When G-ProductTypeId has a value, " |
        /// Length : x mm" is appended, where x is "A custom" scaled by unitType.UnitFactor and
        /// rounded to two decimals. For example, a scaled value of 1234.5678 shows as 1234.57.
        /// </summary>
        private TextNote AddNewTextNote(Document doc, View3D view, Element element, string lookupName)
        {
            string value = "";
            try
            {
                value = element.LookupParameter(lookupName).AsString();
            }
            catch { }
            try
            {
                if (element.LookupParameter("G-ProductTypeId").HasValue)
                {
                    string lineLength = string.Empty;
                    try
                    {
                        if (element.LookupParameter("A custom").HasValue)
                        {
                            lineLength = Math.Round((element.LookupParameter("A custom").AsDouble() * unitType.UnitFactor), 2).ToString();
                        }
                    }
                    catch { }
                    if (lineLength != string.Empty)
                    {
                        value += " | Length : " + lineLength + " mm";
                    }
                }
                // For product type id 1, the raw "A custom" value is also appended directly, with
                // no separator.
                if (LineProps.GetParmeterValue<int>(doc, element, "G-ProductTypeId").Equals(1))
                    {
                    value += LineProps.GetParmeterValue<double>(doc, element, "A custom");
                }
            }
            catch { }
            // transform ile göre yönlendir
            Transform transform = ((Instance)element).GetTransform();
            ElementId default3DViewTypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);

            // A requested width of 0.4 feet, clamped into the minimum and maximum widths allowed
            // for the default text note type.
            double textBoxWidth = 0.4;



            // Determine valid text box width
            double minAllowedWidth = TextElement.GetMinimumAllowedWidth(doc, default3DViewTypeId);
            double maxAllowedWidth = TextElement.GetMaximumAllowedWidth(doc, default3DViewTypeId);
            if (textBoxWidth < minAllowedWidth)
            {
                textBoxWidth = minAllowedWidth;
            }
            else if (textBoxWidth > maxAllowedWidth)
            {
                textBoxWidth = maxAllowedWidth;
            }

            TextNoteOptions textOptions = new TextNoteOptions(default3DViewTypeId);
            textOptions.HorizontalAlignment = HorizontalTextAlignment.Left;
            textOptions.VerticalAlignment = VerticalTextAlignment.Top;
            // Placed at a fixed offset of (-7, -10, -3) feet from the instance origin, with the
            // text anchored at its top-left corner.
            TextNote textNote = TextNote.Create(doc, view.Id, transform.Origin + new XYZ(-7, -10, -3), textBoxWidth, value, textOptions);
            // TextNoteType'i alma ve düzenleme işlemi
            TextNoteType textNoteType = new FilteredElementCollector(doc).OfClass(typeof(TextNoteType)).Cast<TextNoteType>().FirstOrDefault(x => x.Name == "VELVEREN_Busbar_Text")
                ?? (doc.GetElement(textNote.GetTypeId()) as TextNoteType)?.Duplicate("VELVEREN_Busbar_Text") as TextNoteType;
            if (textNoteType == null)
            {
                TaskDialog.Show("Error", "TextNoteType could not be found.");
            }
            else
            {
                textNote.ChangeTypeId(textNoteType.Id);
            }
            Parameter textColorParameter = textNoteType.get_Parameter(BuiltInParameter.LINE_COLOR);
            // Text Color parametresini değiştirme
            if (textColorParameter != null && !textColorParameter.IsReadOnly)
            {
                int redColorValue = 20;
                int greenColorValue = 52;
                int blueColorValue = 164;
                // Packs the components into one integer, one byte each: 20 << 16 is 1310720, 52 <<
                // 8 is 13312, plus 164, giving 1324196.
                int colorValue = (redColorValue << 16) | (greenColorValue << 8) | blueColorValue;

                textColorParameter.Set(colorValue);
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }

            // Text Border Style parametresini değiştirme
            // Text Border Style parametresini değiştirme
            Parameter textBorder_Style = textNoteType.get_Parameter(BuiltInParameter.TEXT_BOX_VISIBLE);
            if (textBorder_Style != null && !textBorder_Style.IsReadOnly)
            {
                // Turns on the text box border for the shared text type.
                textBorder_Style.Set(1);
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }


            // The straight leader's elbow is offset (1, -1, -2) feet from the instance origin, and
            // its end points exactly at the origin.
            Leader leader = textNote.AddLeader(TextNoteLeaderTypes.TNLT_STRAIGHT_L);
            leader.Elbow = transform.Origin + new XYZ(1, -1, -2);
            leader.End = transform.Origin;
            return textNote;
        }
    }
}
