/*
 * Adds a ribbon command that turns one picked straight busbar line into a drawing sheet. Execute
 * checks that the document is a project and that the user is logged in, logs the click, and hands
 * the picked element to ScheduleCreationForBusbars. Create runs everything inside a single Revit
 * transaction: it collects the connected line and builds a main isometric view plus top and front
 * copies, each filtered down to that line. It then labels each element with a text note, builds a
 * duct-fitting schedule filtered by the line's LineId, and places all of these on a new sheet. A
 * static counter, checked against existing view and sheet names, keeps the generated names unique.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Holds UI state shared between ribbon code and commands.
    /// </summary>
    internal static class InterfaceItems
    {
        /// <summary>
        /// Read by Execute for the usage log. It stays an empty string until something assigns it.
        /// </summary>
        public static string ClickedButtonsName = string.Empty;
    }

    /// <summary>
    /// Manual transaction mode means the command must open its own transactions, which
    /// ScheduleCreationForBusbars.Create does.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CreateSheet : IExternalCommand
    {
        /// <summary>
        /// These are set on each Execute call, and only when the document check passes.
        /// </summary>
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        /// <summary>
        /// Sends the usage record for this command.
        /// </summary>
        UsageCalculater click_calculator = new UsageCalculater();
        /// <summary>
        /// Always returns Succeeded, even when nothing is picked, the pick is rejected or the user
        /// is not logged in.
        /// </summary>
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            #region Activation Code
            // When this check fails, the command does nothing and still returns Succeeded.
            if (Helper.DocumentIsRevitProject(commandData))
            {
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
                // Only the value "1" continues to picking. Any other value shows a login prompt
                // and opens the login form.
                if (Helper.Query_of_User() == "1")
                {
                    Element selection = null;
                    // PickObject throws when the user cancels the pick, for example with Esc. The
                    // empty catch leaves selection null, so the command ends quietly.
                    try
                    {
                        selection = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                    }
                    catch
                    {
                    }
                    if (selection is not null)
                    {
                        // The runtime type name must be exactly "FamilyInstance", so subclasses of
                        // FamilyInstance are rejected here.
                        if (Helper.ElementControl(selection) && selection.GetType().Name.Equals("FamilyInstance"))
                        {
                            // Newlines in the button caption are replaced with spaces, so a
                            // two-line caption is logged as one line.
                            this.click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email, Busbar_2025.Commands.App.UI.InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                            // The rest of the work, including all model changes, happens inside
                            // Create's own transaction.
                            ScheduleCreationForBusbars scheduleCreationForBusbars = new ScheduleCreationForBusbars(doc, uidoc, selection);
                            scheduleCreationForBusbars.Create();
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Element is not usuable !"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }

                    }
                }
                else
                {
                    // The login form is shown without blocking, so Execute returns while the form
                    // is still open.
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    var form = new Busbar_2025.UserForms.LoginForm();
                    form.Show();
                }

            }
            #endregion
            return Result.Succeeded;
        }



    }

    /// <summary>
    /// Builds the views, schedule and sheet for one busbar line. Create is the only public entry
    /// point besides the static helpers, and it fills the fields below in order.
    /// </summary>
    public class ScheduleCreationForBusbars
    {
        private Document doc;
        private UIDocument uidoc;
        private Element selectedElement;
        private FamilySymbol sheetFamilySymbol;

        /// <summary>
        /// Filled from the product list JSON by GetSchedulefieldNames. It drives both the field
        /// order of the schedule and the column widths.
        /// </summary>
        List<string> scheduleColumnNames = new List<string>() { };

        /// <summary>
        /// Family and type names used to find the sheet title-block symbol in the document, or to
        /// load it from disk.
        /// </summary>
        string sheetFamilyName = "VELVEREN_Sheet";
        string sheetFamilySymbolName = "Standard";
        /// <summary>
        /// Built in Create before the text notes are made. AddNewTextNote uses its UnitFactor to
        /// scale the "A custom" length.
        /// </summary>
        UnitType unitType;

        /// <summary>
        /// Only stores references. Nothing is read from the document until Create runs.
        /// </summary>
        public ScheduleCreationForBusbars(Document doc, UIDocument uidoc, Element selectedElement)
        {
            this.doc = doc;
            this.selectedElement = selectedElement;
            this.uidoc = uidoc;
        }

        /// <summary>
        /// Every step runs in one transaction. An exception that reaches the outer catch disposes
        /// the transaction without a commit, which rolls back all views, the schedule and the
        /// sheet. The exception is then shown in a message box.
        /// </summary>
        public void Create()
        {
            try
            {
                // The JSON data must load first, because the schedule field names, the
                // product-group check and the product-family check all read it.
                ImportantJsons.GetInformations();
                GetSchedulefieldNames();
                unitType = new UnitType(doc);

                // Views, schedule, sheet and family loading share this one transaction, so a
                // failure partway through undoes all of them together.
                using (Transaction trans = new Transaction(doc, "Create Sheet with Views and Schedule"))
                {
                    trans.Start();
                    // 1. Kural ailesini yükle
                    sheetFamilySymbol = PrepareSheetFamily(doc, sheetFamilyName, sheetFamilySymbolName);

                    // The line is used only if every connected element passes ElementControl, that
                    // is, each is a FamilyInstance that passes the helper check and has Straight
                    // set to 1.
                    bool check = true;

                    // The list includes the picked element together with everything connected to
                    // it.
                    List<ElementId> busbarLineElements = GetAllConnectedElements(doc, selectedElement);

                    for (int i = 0; i < busbarLineElements.Count(); i++)
                    {
                        if (!ElementControl(doc, busbarLineElements[i]))
                        {
                            check = false;
                            break;
                        }
                    }

                    // When any element fails, no views are made. The counter still moves on and
                    // the transaction commits whatever family loading was done.
                    if (check)
                    {
                        string lineName = "";
                        string lineId = "";
                        // A missing parameter throws on AsString, and the catch leaves the name
                        // empty. The view name then becomes, for example, "..._View_Of__1".
                        try
                        {
                            lineName = doc.GetElement(busbarLineElements.First()).LookupParameter("Line Name").AsString();
                        }
                        catch
                        {
                        }
                        try
                        {
                            lineId = doc.GetElement(busbarLineElements.First()).LookupParameter("LineId").AsString();
                        }
                        catch
                        {
                        }

                        // Advances the static counter past any number already used by an earlier
                        // run. See CountIsTaken for which names are checked.
                        while (CountIsTaken(lineName))
                        {
                            createCount++;
                        }
                        // The main view takes the current counter value. The top view, front view
                        // and sheet all take the next value after the increment below.
                        View3D newView = CreateANewView(doc, "VELVEREN_Busbar_View_Of_" + lineName + "_" + createCount.ToString());
                        newView.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Fine;
                        newView.DisplayStyle = Autodesk.Revit.DB.DisplayStyle.Rendering;
                        newView.Scale = 50;
                        // With the counter at 1, the main view ends in "_1", while the top view,
                        // front view and sheet number all end in "_2".
                        createCount++;
                        #region Top 
                        // The top view duplicates the main view, so it keeps the fine detail and
                        // rendering style. Its eye is placed 100 feet up on the Z axis, looking
                        // straight down, with +Y pointing up on screen.
                        ElementId topP = newView.Duplicate(ViewDuplicateOption.Duplicate);
                        View3D topView = doc.GetElement(topP) as View3D;
                        topView.Name = "VELVEREN_Busbar_Top_View_Of_" + lineName + "_" + createCount.ToString();
                        topView.Scale = 100;

                        // ViewOrientation3D takes the eye position, the up direction and the
                        // forward direction, in that order. These vectors are in Revit internal
                        // units, which are feet.
                        XYZ TopViewTarget = new XYZ(0, 0, 100);
                        XYZ TopViewForward = new XYZ(0, 0, -1);
                        XYZ TopViewUp = new XYZ(0, 1, 0);

                        topView.SetOrientation(new ViewOrientation3D(TopViewTarget, TopViewUp, TopViewForward));
                        #endregion
                        #region Front 
                        // The front copy takes the same counter value as the top view. Its eye
                        // sits 100 feet toward -Y, looking along +Y, with +Z pointing up.
                        ElementId frontP = newView.Duplicate(ViewDuplicateOption.Duplicate);
                        View3D frontView = doc.GetElement(frontP) as View3D;
                        frontView.Name = "VELVEREN_Busbar_Front_View_Of_" + lineName + "_" + createCount.ToString();
                        frontView.Scale = 100;

                        XYZ FrontViewTarget = new XYZ(0, -100, 0);
                        XYZ FrontViewForward = new XYZ(0, 1, 0);
                        XYZ FrontViewUp = new XYZ(0, 0, 1);

                        frontView.SetOrientation(new ViewOrientation3D(FrontViewTarget, FrontViewUp, FrontViewForward));
                        #endregion
                        //3. Görünüm nesnelerini otomatik olarak filtrele
                        FilteringViewFromUnnessesaryObjects(newView, busbarLineElements);
                        // Each view hides the elements and categories that are not part of this
                        // line. Only the front view's result decides whether the schedule and
                        // sheet are built.
                        FilteringViewFromUnnessesaryObjects(topView, busbarLineElements);
                        // A false result here means frontView was null, because the Duplicate
                        // result was not a View3D. The code then commits the views made so far and
                        // stops.
                        bool variableOfFrontView = FilteringViewFromUnnessesaryObjects(frontView, busbarLineElements);

                        // Places one text note per line element in the main view, labeled with its
                        // G_ProductName value.
                        CreateTwoSegmentText(doc, newView, busbarLineElements, "G_ProductName");

                        //4. Çizelge oluştur
                        if (!variableOfFrontView)
                        {
                            trans.Commit();
                            return;
                        }
                        // Locks the main view's orientation before it is placed on the sheet.
                        newView.SaveOrientationAndLock();

                        // The schedule is named after the main view, so it carries the same line
                        // name and counter.
                        ViewSchedule newSchedule = CreateSchedule(doc, BuiltInCategory.OST_DuctFitting);
                        newSchedule.Name = newView.Name;

                        // The order matters: FilteringSchedule looks up LineId among the fields
                        // added here. If LineId was not added, FindField returns null and the
                        // throw rolls back the whole transaction.
                        SetScheduleFields(doc, newSchedule);
                        FilteringSchedule(newSchedule, "LineId", lineId);
                        // Widths are applied only after the fields exist, because FindField must
                        // locate each column.
                        SetScheduleColumnWidths(newSchedule);

                        //5. Sayfa Oluştur
                        ViewSheet newSheet = ViewSheet.Create(doc, sheetFamilySymbol.Id);
                        // A null sheetFamilySymbol, when PrepareSheetFamily failed, makes this
                        // call throw, and the outer catch rolls everything back.
                        newSheet.Name = lineName + "'s Sheet";
                        // The sheet number uses the same counter value as the top and front views.
                        newSheet.SheetNumber = "VELVEREN_" + createCount.ToString();

                        //6. Sayfaya Görünümü yerleştir
                        Viewport.Create(doc, newSheet.Id, topView.Id, new XYZ(0.40, 2, 0));
                        // Viewport and schedule positions are sheet coordinates in feet. The top
                        // and front views are stacked at X 0.40, and the main view sits to the
                        // right at X 2.30.
                        Viewport.Create(doc, newSheet.Id, frontView.Id, new XYZ(0.40, 1, 0));
                        Viewport.Create(doc, newSheet.Id, newView.Id, new XYZ(2.30, 2, 0));
                        //7. Sayfaya Çizelgeyi Yerleştir
                        ScheduleSheetInstance.Create(doc, newSheet.Id, newSchedule.Id, new XYZ(1.20, 1.10, 0));

                        //8. Sayfa Parametrelerini Güncelle
                        SetSheetParameterValue(newSheet, "Approved By", Busbar_2025.App.Client_Name);
                        // SetSheetParameterValue skips parameters that the title block lacks or
                        // that are read-only.
                        SetSheetParameterValue(newSheet, "Designed By", Busbar_2025.App.Client_Name);
                        SetSheetParameterValue(newSheet, "Checked By", Busbar_2025.App.Client_Name);
                        SetSheetParameterValue(newSheet, "Drawn By", "VELVEREN Busbar Plug-In");

                        // Moves the counter past the value used by this sheet, so the next run
                        // starts from a fresh number.
                        createCount++;
                        trans.Commit();

                        // The active view is changed only after Commit, because Revit does not
                        // allow switching the active view while a transaction is open.
                        if (newSheet != null)
                        {
                            uidoc.ActiveView = newSheet;
                        }
                    }

                    else
                    {
                        // The counter also advances on this rejected path.
                        createCount++;
                        trans.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                // Shows the full exception text, including the stack trace.
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Returns the title-block symbol, or null when anything throws, because the catch is
        /// empty. The file download runs before the lookup, on every call.
        /// </summary>
        private FamilySymbol PrepareSheetFamily(Document doc, string familyname,string family_symbolname)
        {
            FamilySymbol ourSymbol = null;
            Helper.DownladFile(familyname, "https://busbar-files.example/busbar/structures/families/sheets");
            // Builds the expected location of the downloaded .rfa file inside the current user's
            // roaming Revit add-ins folder, under the selected product's Families subfolder.
            String designTempSheetPath = @"C:\Users\" + Busbar_2025.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2025.App.revitversion + @"\VELVEREN Busbar" + "\\"+ Helper.GetSelectedProductName() + @"\Families" + "\\" + familyname + ".rfa";
            
            try
            {
                // An existing symbol in the document is reused, so the file on disk is read only
                // when the family is not yet loaded.
                FamilySymbol symbol = Helper.GetSymbol(doc, familyname, family_symbolname);

                if (symbol == null)
                {
                    // Loads only the named type from the file. If the load fails, ourSymbol stays
                    // null and the IsActive check throws into the empty catch.
                    doc.LoadFamilySymbol(designTempSheetPath, family_symbolname, out ourSymbol);
                }
                else
                {
                    ourSymbol = Helper.GetSymbol(doc, familyname, family_symbolname);
                }

                // A symbol must be active before a sheet can be created from it.
                if (!ourSymbol.IsActive)
                {
                    ourSymbol.Activate();
                }
            }
            catch 
            {
            }
            return ourSymbol;
        }

        /// <summary>
        /// Returns true whenever the view is not null, even if hiding the elements failed. False
        /// comes only from a null view.
        /// </summary>
        private bool FilteringViewFromUnnessesaryObjects(View3D newView, List<ElementId> busbarLineElements)
        {
            bool turn = false;
            if (newView != null)
            {
                // Gathers the busbar instances visible in this view that belong to known products
                // and product groups.
                List<Element> busbarElements = GetAllVELVERENBusbars(doc, newView);
                // Hideable element types are tested against the document's active view, not
                // against the view being filtered.
                List<ElementId> hideableElements = GetHideableElements(doc);

                List<ElementId> categoriesToHide = new List<ElementId>();

                // Anything that is not one of the line's own elements goes into the hide list. The
                // list name says categories, but it actually holds element ids.
                for (int n = 0; n < hideableElements.Count(); n++)
                {
                    if (!busbarLineElements.Contains(hideableElements[n]))
                    {
                        categoriesToHide.Add(hideableElements[n]);
                    }
                }

                // Busbars from other lines that appear in this view are hidden as well.
                for (int n = 0; n < busbarElements.Count(); n++)
                {
                    if (!busbarLineElements.Contains(busbarElements[n].Id))
                    {
                        categoriesToHide.Add(busbarElements[n].Id);
                    }
                }

                try
                {
                    // A failure here is reported, and the category hiding below still runs.
                    newView.HideElements(categoriesToHide);
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show("Hata : " + e.ToString());
                }
                // Whatever hiding happened above, all non-duct categories are switched off
                // afterward.
                CloseViewOfOtherCategories(doc, newView);
                turn = true;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("View is null!");
                turn = false;
            }
            return turn;
        }

        /// <summary>
        /// Silently skips a parameter that is missing or read-only.
        /// </summary>
        private void SetSheetParameterValue(ViewSheet sheet, string parameterName, string value)
        {
            Parameter param = sheet.LookupParameter(parameterName);
            if (param != null && !param.IsReadOnly)
            {
                param.Set(value);
            }
        }

        /// <summary>
        /// Searches the fields in column order and returns the first one whose name matches.
        /// Returns null when none does.
        /// </summary>
        private ScheduleField FindField(ViewSchedule schedule, string fieldName)
        {
            ScheduleDefinition definition = schedule.Definition;
            ScheduleField found = null;
            foreach (ScheduleFieldId fieldId in definition.GetFieldOrder())
            {
                found = definition.GetField(fieldId);
                if (found.GetName() == fieldName)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The doc argument is not used. Connection tracing is left to LineProps, with true as its
        /// second argument.
        /// </summary>
        private List<ElementId> GetAllConnectedElements(Document doc, Element selectedElement)
        {
            return LineProps.GetAllConnectedElements(selectedElement, true);
        }

        /// <summary>
        /// An element passes only if it is a FamilyInstance, passes the helper check and has the
        /// integer parameter Straight equal to 1. A missing Straight parameter counts as a failure.
        /// </summary>
        private bool ElementControl(Document doc, ElementId element)
        {
            Element newElement = doc.GetElement(element);

            if (newElement is FamilyInstance)
            {
                if (Helper.ElementControl(newElement))
                {
                    if (newElement.LookupParameter("Straight")?.AsInteger() == 1)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns every sheet in the document.
        /// </summary>
        public static List<ViewSheet> GetAllSheets(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            return collector.OfClass(typeof(ViewSheet)).Cast<ViewSheet>().ToList();
        }

        private View3D CreateANewView(Document doc, string viewName)
        {
            // Uses the first 3D view family type found. If there is none, the Id access throws.
            ViewFamilyType viewFamilyType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);
            View3D newView = View3D.CreateIsometric(doc, viewFamilyType.Id);
            newView.Name = viewName;
            return newView;
        }

        /// <summary>
        /// Hides every category except duct accessories, duct fittings, duct insulation,
        /// placeholder ducts and text notes. The text notes must stay visible so the labels show.
        /// </summary>
        private void CloseViewOfOtherCategories(Document doc, View3D view)
        {
            List<BuiltInCategory> allowedCategories = new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_DuctAccessory,
                BuiltInCategory.OST_DuctFitting,
                BuiltInCategory.OST_DuctInsulations,
                BuiltInCategory.OST_PlaceHolderDucts,
                BuiltInCategory.OST_TextNotes,
            };

            foreach (Category c in doc.Settings.Categories)
            {
                // The category id is cast to BuiltInCategory. Categories whose ids match none of
                // the five allowed values are hidden.
                if (!allowedCategories.Contains((BuiltInCategory)c.Id.IntegerValue))
                {
                    try
                    {
                        // Some categories cannot be hidden in a 3D view. Those throw, and they are
                        // skipped.
                        view.SetCategoryHidden(c.Id, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the instances in the view that pass the helper check, belong to a listed product
        /// family and carry a G_ProductGroup matching a listed product group name.
        /// </summary>
        private List<Element> GetAllVELVERENBusbars(Document doc, View view)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);
            List<Element> elementsWhichIncludedToView = new List<Element>();
            List<Element> selectedElementsWhichIncludedToView = new List<Element>();

            foreach (Element el in collector)
            {
                elementsWhichIncludedToView.Add(el);
            }
            foreach (Element element in elementsWhichIncludedToView)
            {
                // The exact runtime type name is required, and IsElementOurs checks the family
                // name against the products list.
                if (Helper.ElementControl(element) && element.GetType().Name == "FamilyInstance" && IsElementOurs(element))
                {
                    bool IsItUseable = false;
                    // A missing G_ProductGroup parameter throws inside the loop. The swallowed
                    // exception just moves on to the next group, so such elements are never
                    // accepted.
                    for (int i = 0; i < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count(); i++)
                    {
                        try
                        {
                            if (ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][i]["product_group_name"].ToString().Equals(element.LookupParameter("G_ProductGroup").AsString()))
                            {
                                IsItUseable = true;
                                break;
                            }
                        }
                        catch
                        {

                        }
                    }

                    if (IsItUseable)
                    {
                        // The Contains check prevents duplicates, although each element appears in
                        // the collector only once.
                        if (!selectedElementsWhichIncludedToView.Contains(element))
                            selectedElementsWhichIncludedToView.Add(element);
                    }
                }
            }
            return selectedElementsWhichIncludedToView;
        }

        /// <summary>
        /// Collects every element type in the document that can be hidden in the active view.
        /// </summary>
        private List<ElementId> GetHideableElements(Document doc)
        {
            List<ElementId> hideableElements = new List<ElementId>();
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            foreach (Element elem in collector.WhereElementIsElementType().ToElements())
            {
                if (elem.CanBeHidden(doc.ActiveView))
                {
                    hideableElements.Add(elem.Id);
                }
            }
            return hideableElements;
        }
        /// <summary>
        /// Returns true on the first product whose product_name equals the instance's family name.
        /// </summary>
        private bool IsElementOurs(Element element)
        {
            FamilyInstance fam = element as FamilyInstance;
            for (int i = 0; i < ImportantJsons.busbar_products["Busbar_PlugIn_Products"].Count(); i++)
            {
                try
                {
                    if (fam.Symbol.FamilyName.Equals(ImportantJsons.busbar_products["Busbar_PlugIn_Products"][i]["product_name"].ToString()))
                    {
                        return true;
                    }
                }
                catch
                {
                    // Any exception, including element not being a FamilyInstance, ends the search
                    // with false rather than trying later entries.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The schedule is created for the given category. Columns and filters are added separately
        /// afterward.
        /// </summary>
        private ViewSchedule CreateSchedule(Document doc, BuiltInCategory category)
        {
            ElementId categoryId = new ElementId(category);
            ViewSchedule newSchedule = ViewSchedule.CreateSchedule(doc, categoryId);
            return newSchedule;
        }

        /// <summary>
        /// Appends every non-empty parameterName in JSON order. Empty entries are skipped, so the
        /// list can be shorter than the JSON array.
        /// </summary>
        private void GetSchedulefieldNames()
        {
            for (int i = 0; i < ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"].Count(); i++)
            {
                if (ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][i]["parameterName"].ToString().Length > 0)
                {
                    scheduleColumnNames.Add(ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"][i]["parameterName"].ToString());
                }
            }
        }

        /// <summary>
        /// For each configured name, adds the first schedulable field with that name. Names with no
        /// matching field are skipped. A repeated name is added only once, so column order follows
        /// the first appearance in the JSON.
        /// </summary>
        private void SetScheduleFields(Document doc, ViewSchedule schedule)
        {
            List<string> collectedFieldsIds = new List<string>();
            foreach (string text in scheduleColumnNames)
            {
                foreach (SchedulableField field in schedule.Definition.GetSchedulableFields())
                {
                    try
                    {
                        // Comparing field names needs the document, because field names can depend
                        // on parameter definitions.
                        if (text.Equals(field.GetName(doc)) && !collectedFieldsIds.Contains(field.GetName(doc)))
                        {
                            schedule.Definition.AddField(field);
                            collectedFieldsIds.Add(field.GetName(doc));
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void SetScheduleColumnWidths(ViewSchedule schedule)
        {
            for (int i = 0; i < scheduleColumnNames.Count(); i++)
            {
                string unitWidth = string.Empty;
                foreach (JToken t in ImportantJsons.productListForm["Busbar_PlugIn_Product_List_Form"])
                {
                    if (t["parameterName"].ToString().Equals(scheduleColumnNames[i]))
                    {
                        unitWidth = t["scheduleColumnWidth"].ToString();
                        break;
                    }
                }

                // For example, a name found in the JSON with no matching width entry still gets a
                // width of 20.
                if (unitWidth == string.Empty) unitWidth = "20";

                try
                {
                    // Columns that were never added make FindField return null. The resulting
                    // exception is swallowed, so only that column is skipped.
                    ScheduleField foundField = FindField(schedule,scheduleColumnNames[i]);
                    schedule.Definition.GetField(foundField.FieldId).SheetColumnWidth = Convert.ToDouble(unitWidth);

                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Keeps only schedule rows whose field equals equalValue. The field must already be in the
        /// schedule, or FindField returns null and the FieldId access throws.
        /// </summary>
        private void FilteringSchedule(ViewSchedule schedule, string fieldName, string equalValue)
        {
            ScheduleFilter filter1 = new ScheduleFilter(FindField(schedule, fieldName).FieldId, ScheduleFilterType.Equal, equalValue);
            schedule.Definition.AddFilter(filter1);
        }

        /// <summary>
        /// Each element gets its own note. A failure on one element is shown and the loop continues
        /// with the rest.
        /// </summary>
        private void CreateTwoSegmentText(Document doc, View3D view, List<ElementId> busbarElements, string textNoteLookupParameter)
        {
            for (int i = 0; i < busbarElements.Count(); i++)
            {
                try
                {
                    // Elements that are not an Instance make the GetTransform call throw, which is
                    // reported here.
                    AddNewTextNote(doc, view, doc.GetElement(busbarElements[i]), textNoteLookupParameter);
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.ToString());
                }
            }
        }
        /// <summary>
        /// Builds the label text, places the note 7, 10 and 3 feet from the element origin in the
        /// negative X, Y and Z directions, sets its type's color and box, then adds a leader back
        /// to the origin.
        /// </summary>
        private TextNote AddNewTextNote(Document doc, View3D view, Element element, string lookupName)
        {
            #region Variables

            string content = "";
            // A missing parameter leaves content empty, and the note is still created.
            try { content = element.LookupParameter(lookupName).AsString(); } catch { }
            Transform transform;
            ElementId textNoteTypeId;
            double textNoteWidth;
            double minWidth;
            double maxWidth;
            TextNoteOptions textNoteOptions;
            TextNote textNote;
            Parameter textColor;
            #endregion
            #region Line Length
            try
            {
                // The length suffix is added only when G-ProductTypeId has a value and A custom
                // has a value. The length is the A custom value times UnitFactor, rounded to 2
                // decimals.
                if (element.LookupParameter("G-ProductTypeId").HasValue)
                {
                    string lenghtValue = string.Empty;
                    try
                    {
                        if (element.LookupParameter("A custom").HasValue)
                        {
                            lenghtValue = Math.Round(element.LookupParameter("A custom").AsDouble() * unitType.UnitFactor, 2).ToString();
                        }
                    }
                    catch { }

                    if (lenghtValue != string.Empty)
                    {
                        content = content + " | Length : " + lenghtValue  +" mm";
                    }
                }

                // When G-ProductTypeId is 1, the A custom value is appended once more, this time
                // as raw text without a separator. Any throw in this region keeps the content
                // built so far.
                if (LineProps.GetParmeterValue<int>(doc, element, "G-ProductTypeId").Equals(1))
                {
                    content = content + LineProps.GetParmeterValue<double>(doc, element, "A custom").ToString();
                }
            }
            catch
            {
            }
            #endregion
            #region Options

            // The element's transform origin anchors both the note and its leader.
            transform = (element as Instance).GetTransform();
            textNoteTypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
            // The requested width of 0.4 feet is clamped into the range the text type allows.
            textNoteWidth = 0.4;
            minWidth = TextElement.GetMinimumAllowedWidth(doc, textNoteTypeId);
            maxWidth = TextElement.GetMaximumAllowedWidth(doc, textNoteTypeId);

            if (textNoteWidth < minWidth)
                textNoteWidth = minWidth;
            else if (textNoteWidth > maxWidth)
                textNoteWidth = maxWidth;

            textNoteOptions = new TextNoteOptions(textNoteTypeId)
            {
                HorizontalAlignment = HorizontalTextAlignment.Left,
                VerticalAlignment = VerticalTextAlignment.Top
            };

            // TextNote.Create in this view uses the model-space position relative to the element.
            textNote = TextNote.Create(
                    doc,
                    view.Id,
                    transform.Origin + new XYZ(-7, -10, -3),
                    textNoteWidth,
                    content,
                    textNoteOptions
            );

            #region Textnote types colors
            // The note starts with the document's default text type, which then serves as the
            // template for the busbar type.
            TextNoteType textNoteType = doc.GetElement(textNote.GetTypeId()) as TextNoteType;
            if (textNoteType == null)
            {
                TaskDialog.Show("Error", "TextNoteType could not be found.");
            }
            // The named busbar text type is reused if it exists. Otherwise it is copied from the
            // default type. Its settings are shared by every note of that type.
            textNoteType = GetBusbarTextNoteType(doc, textNoteType);
            textNote.ChangeTypeId(textNoteType.Id);
            // Set the text color using the built-in parameter
            textColor = textNoteType.get_Parameter(BuiltInParameter.LINE_COLOR);
            if (textColor != null && !textColor.IsReadOnly)
            {
                int red = 20;   // RGB (20, 52, 164) red value
                int green = 52; // RGB (20, 52, 164) green value
                int blue = 164; // RGB (20, 52, 164) blue value

                // Convert to Revit's color format
                int revitColorValue = red | (green << 8) | (blue << 16);
                // The packed value for RGB (20, 52, 164) is 20 + 52·256 + 164·65536 = 10761236.
                textColor.Set(revitColorValue);
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }
            // Setting TEXT_BOX_VISIBILITY to 1 draws a border around the notes of this type.
            textColor = textNoteType.get_Parameter(BuiltInParameter.TEXT_BOX_VISIBILITY);
            if (textColor != null && !textColor.IsReadOnly)
            {
                textColor.Set(1);
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }

            #endregion
            #endregion

            // The leader bends at 1 foot along +X, 1 foot along -Y and 2 feet along -Z from the
            // origin, then ends at the element origin.
            Leader leader = textNote.AddLeader(TextNoteLeaderTypes.TNLT_STRAIGHT_L);
            leader.Elbow = transform.Origin + new XYZ(1, -1, -2);
            leader.End = transform.Origin;
            return textNote;
        }

        /// <summary>
        /// Reuses an existing text type with this name, or duplicates baseType under the name.
        /// Repeated calls therefore return the same type.
        /// </summary>
        internal static TextNoteType GetBusbarTextNoteType(Document doc, TextNoteType baseType, string typeName = "VELVEREN_Busbar_TextNote")
        {
            // The name comparison is exact and case-sensitive.
            TextNoteType existing = new FilteredElementCollector(doc).OfClass(typeof(TextNoteType)).Cast<TextNoteType>().FirstOrDefault(t => t.Name == typeName);
            return existing ?? baseType.Duplicate(typeName) as TextNoteType;
        }

        /// <summary>
        /// Returns true when a name from the upcoming run already exists. The main view is checked
        /// at the current counter value, and the top view, front view and sheet number at the next
        /// one. Sheet numbers ignore the line name, so any sheet of another line can also push the
        /// counter forward.
        /// </summary>
        private bool CountIsTaken(string lineName)
        {
            // For example, with the counter at 3, the check covers "..._View_Of_<line>_3", the top
            // and front names ending in "_4", and sheet number "..._4".
            string current = createCount.ToString();
            string next = (createCount + 1).ToString();
            return new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>().Any(v =>
                v.Name == "VELVEREN_Busbar_View_Of_" + lineName + "_" + current ||
                v.Name == "VELVEREN_Busbar_Top_View_Of_" + lineName + "_" + next ||
                v.Name == "VELVEREN_Busbar_Front_View_Of_" + lineName + "_" + next ||
                (v is ViewSheet s && s.SheetNumber == "VELVEREN_" + next));
        }

        /// <summary>
        /// Static, so the counter persists across command runs for the whole Revit session and is
        /// shared by all documents.
        /// </summary>
        private static int createCount = 1;
    }
}
