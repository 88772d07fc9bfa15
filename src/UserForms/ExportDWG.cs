/*
 * Builds a DWG export of the product-list elements. Execute asks for a name through a modal dialog
 * and opens one transaction. Inside it, it creates a named isometric 3D view, hides everything but
 * the chosen product instances, and adds a labelled text note with a leader to each one. It
 * commits and then writes the view to the desktop as a DWG. The fields are set at the start of
 * every Execute, so the helper methods that read doc depend on Execute having run first. Each
 * outcome, including errors, is reported as a snackbar on QuantityForm.activeForm.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using View = Autodesk.Revit.DB.View;

namespace Busbar_2025.UserForms
{
    public class ExportDWG : IExternalEventHandler
    {
        UIApplication ap;
        UIDocument uidoc;
        Document doc;
        Transaction trans;
        private UnitType unitType;
        /// <summary>
        /// Static, so the counter is shared by every handler instance for the whole session. It
        /// starts at 1 and increases only when a non-empty name is entered. For example, the second
        /// named export called "A" produces the view and file name "&lt;prefix&gt;_2_A".
        /// </summary>
        public static int exportCount = 1;

        public void Execute(UIApplication app)
        {
            ap = app;
            uidoc = ap.ActiveUIDocument;
            doc = ap.ActiveUIDocument.Document;
            trans = new Transaction(doc, "Export DWG");
            // unitType is rebuilt for the current document on each run. Its UnitFactor scales the
            // raw length parameter into the millimetre value shown on the labels.
            unitType = new UnitType(doc);

            bool documentControl = false;
            string dwgDocumentsName;
            // The form only collects input. The name is read afterwards from the static
            // QuestionFormOutPut.TextBoxContent, not from the disposed form.
            using (DwgNameQueryForm queryForm = new DwgNameQueryForm("Please Write DWG Documents Name"))
            {
                queryForm.ShowDialog();
            }

            dwgDocumentsName = string.Empty;
            if (!string.IsNullOrEmpty(QuestionFormOutPut.TextBoxContent))
            {
                dwgDocumentsName = "VELVEREN_DWG_Export_" + exportCount.ToString() + "_" + QuestionFormOutPut.TextBoxContent;
                // The shared static is cleared after use so the next run cannot pick up this name
                // again. An empty or cancelled entry leaves documentControl false, and nothing is
                // created.
                QuestionFormOutPut.TextBoxContent = "";
                exportCount++;

                documentControl = true;
            }

            if (documentControl)
            {
                // Creating the view, hiding elements and adding text notes are all document
                // changes, so they must sit inside this transaction. The export is called only
                // after Commit.
                trans.Start();

                try
                {
                    View3D exportView = CreateANewView(doc, dwgDocumentsName);
                    exportView.DetailLevel = ViewDetailLevel.Fine;
                    exportView.DisplayStyle = DisplayStyle.Realistic;
                    exportView.Scale = 50;
                    if (exportView != null)
                    {
                        List<ElementId> productListElements = ProductListElementIds();

                        /*Hide Unnecessary Objects In View Except Product List Objects */
                        bool filterControl = FilteringViewFromUnnessesaryObjects(exportView, productListElements);

                        // Filtering returns false only when the view is null. The transaction is
                        // then committed with no labels and no export.
                        if (!filterControl)
                        {
                            trans.Commit();
                        }
                        else
                        {
                            CreateTwoSegmentText(doc, exportView, productListElements, "G_ProductName");

                            trans.Commit();

                            ExportViewAsDwg(exportView, dwgDocumentsName);
                        }

                    }
                    else
                    {
                        new MaterialSnackBar("View is null!", 4000).Show(QuantityForm.activeForm);
                        QuantityForm.ChageColorOFDataGridViewText();

                        trans.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // An exception can arrive after Commit, when the status is no longer Started.
                    // Rolling back only in the Started state avoids calling RollBack on a closed
                    // transaction.
                    if (trans.GetStatus() == TransactionStatus.Started)
                    {
                        trans.RollBack();
                    }
                    new MaterialSnackBar(ex.ToString(), 4000).Show(QuantityForm.activeForm);
                    QuantityForm.ChageColorOFDataGridViewText();
                }
            }
            else
            {
                new MaterialSnackBar("Process canceled!", 4000).Show(QuantityForm.activeForm);
                QuantityForm.ChageColorOFDataGridViewText();
            }
        }

        //2.Segment Text İtems Added
        private void CreateTwoSegmentText(Document doc, View3D view, List<ElementId> busbarElements, string textNoteLookupParameter)
        {
            // Each element is labelled on its own. A failure on one element shows a snackbar and
            // the loop moves on to the rest.
            for (int i = 0; i < busbarElements.Count(); i++)
            {
                try
                {
                    AddNewTextNote(doc, view, doc.GetElement(busbarElements[i]), textNoteLookupParameter);
                }
                catch (Exception ex)
                {
                    new MaterialSnackBar(ex.ToString(), 4000).Show(QuantityForm.activeForm);
                }
            }
        }

        //TextNode Added Function Has 2 Segment
        private TextNote AddNewTextNote(Document doc, View3D view, Element element, string lookupName)
        {
            // The label text is assembled in stages. It starts with the lookup parameter's string.
            // If that parameter is missing, the null access is caught and the text stays empty.
            string textNodeParameter = "";
            try
            {
                textNodeParameter = element.LookupParameter(lookupName).AsString();
            }
            catch (Exception ex)
            {
                new MaterialSnackBar(ex.ToString(), 4000).Show(QuantityForm.activeForm);
            }

            try
            {
                if (element.LookupParameter("G-ProductTypeId").HasValue)
                {
                    string busBarLenght = string.Empty;
                    try
                    {
                        if (element.LookupParameter("A custom").HasValue)
                        {
                            // The raw value is multiplied by UnitFactor and rounded to two
                            // decimals. For example, 2.5 with a factor of 304.8 gives 762, shown
                            // as "762".
                            busBarLenght = Math.Round(element.LookupParameter("A custom").AsDouble() * unitType.UnitFactor, 2).ToString();
                        }
                    }
                    catch
                    {
                    }

                    if (busBarLenght != string.Empty)
                    {
                        textNodeParameter = textNodeParameter + " | Length : " + busBarLenght + " mm";
                    }
                }

                // When the product type id equals 1, the raw "A custom" value is also appended
                // directly, with no separator and no unit conversion.
                if (LineProps.GetParmeterValue<int>(doc, element, "G-ProductTypeId").Equals(1))
                {
                    textNodeParameter += LineProps.GetParmeterValue<double>(doc, element, "A custom").ToString();
                }
            }
            catch (Exception ex)
            {
                new MaterialSnackBar(ex.ToString(), 4000).Show(QuantityForm.activeForm);
            }

            // The label is positioned from the instance's transform origin. An element that is not
            // an Instance throws here, and CreateTwoSegmentText catches and reports it.
            Transform XYZTransform = ((Instance)element).GetTransform();

            ElementId textNoteId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);


            // The requested width of 0.4 is clamped into the range the default text note type
            // allows, so TextNote.Create gets a width it accepts.
            double textWidth = 0.4;
            double minTextWidth = TextElement.GetMinimumAllowedWidth(doc, textNoteId);
            double maxTextWidth = TextElement.GetMaximumAllowedWidth(doc, textNoteId);

            // ---- Add Custom Text Node ----
            if (textWidth < minTextWidth)
                textWidth = minTextWidth;
            else if (textWidth > maxTextWidth)
                textWidth = maxTextWidth;

            TextNoteOptions options = new TextNoteOptions(textNoteId);
            options.HorizontalAlignment = HorizontalTextAlignment.Left;
            options.VerticalAlignment = VerticalTextAlignment.Top;

            // The note is placed at a fixed offset of (-7, -10, -3) from the element origin in
            // model coordinates. Every label sits in the same relative spot.
            TextNote textNote = TextNote.Create(doc, view.Id, XYZTransform.Origin + new XYZ(-7, -10, -3), textWidth, textNodeParameter, options);


            TextNoteType textNoteType = doc.GetElement(textNote.GetTypeId()) as TextNoteType;
            if (textNoteType == null)
            {
                // Error handling if TextNoteType is not found
                TaskDialog.Show("Error", "TextNoteType could not be found.");
            }
            // The note is switched to the type returned for the given type name. The colour and
            // background set below are written on that type, so they affect every note that uses
            // it.
            textNoteType = Commands.App.UI.ScheduleCreationForBusbars.GetBusbarTextNoteType(doc, textNoteType, "VELVEREN_DWG_Export_Text");
            textNote.ChangeTypeId(textNoteType.Id);

            // Set the Text Color parameter
            Parameter textColorParam = textNoteType.get_Parameter(BuiltInParameter.LEADER_COLOR);

            if (textColorParam != null && !textColorParam.IsReadOnly)
            {
                int r = 20;    // Example red value
                int g = 52;   // Example green value
                int b = 164;   // Example blue value

                // Convert to an integer
                int rgbColor = r | (g << 8) | (b << 16);

                // Set the parameter
                textColorParam.Set(rgbColor);
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }



            // Set the Text Background Option to 0 (Opaque)
            Parameter textBGOptionParam = textNoteType.get_Parameter(BuiltInParameter.TEXT_BACKGROUND); // Use Text Background Option parameter
            if (textBGOptionParam != null && !textBGOptionParam.IsReadOnly)
            {
                textBGOptionParam.Set(0); // Set to "Opaque Background"
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }



            // The straight leader bends at an elbow offset of (1, -1, -2) and ends exactly at the
            // element origin, so it points back to the tagged instance.
            Leader leaderPro = textNote.AddLeader(TextNoteLeaderTypes.TNLT_STRAIGHT_L);
            leaderPro.Elbow = XYZTransform.Origin + new XYZ(1, -1, -2);
            leaderPro.End = XYZTransform.Origin;


            // ---- Add Custom Text Node End ----

            return textNote;
        }

        //Filtering View From Unnesessary Objects
        private bool FilteringViewFromUnnessesaryObjects(View3D newView, List<ElementId> busbarLineElements)
        {
            // Returns true whenever a view is given, even if hiding elements fails. A false result
            // only signals a null view.
            bool filterControl = false;

            if (newView != null)
            {



                List<Element> busbarElementList = GetAllVELVERENBusbars(doc, newView);
                // The candidates are every element type that can be hidden in the document's
                // active view, not the new view, minus any id that is on the product list.
                List<ElementId> hideableElements = GetHideableElements(doc);

                List<ElementId> filterTypeElementIds = new List<ElementId>();
                for (int i = 0; i < hideableElements.Count(); i++)
                {
                    if (!busbarLineElements.Contains(hideableElements[i]))
                    {
                        filterTypeElementIds.Add(hideableElements[i]);
                    }
                }

                // Plugin busbars visible in the new view but not on the product list are added to
                // the hide set, so only the listed products stay visible.
                for (int i = 0; i < busbarElementList.Count(); i++)
                {
                    if (!busbarLineElements.Contains(busbarElementList[i].Id))
                    {
                        filterTypeElementIds.Add(busbarElementList[i].Id);
                    }
                }

                try
                {
                    // If HideElements throws, the whole batch is skipped silently and nothing is
                    // hidden. The category hiding below still runs.
                    newView.HideElements(filterTypeElementIds);
                }
                catch
                {
                }

                // İstenilen kategoriler için close
                CloseViewOfOtherCategories(doc, newView);
                filterControl = true;
            }
            else
            {
                filterControl = false;
            }

            return filterControl;
        }

        //Product Manager Control
        private bool IsElementOurs(Element element)
        {
            // Checks the family name against each product_name in the loaded product JSON. Any
            // exception, such as a non-FamilyInstance giving a null, or a missing key, returns
            // false at once and ends the scan.
            FamilyInstance familyInstance = element as FamilyInstance;


            foreach (JToken product in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                try
                {
                    if (familyInstance.Symbol.FamilyName.Equals(product["product_name"].ToString()))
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

        //Takes Product List ElementIds
        public List<ElementId> ProductListElementIds()
        {
            List<ElementId> productListIds = new List<ElementId>();

            // The last value in each product-list row is used as a unique-id string for
            // doc.GetElement. An id that resolves to no element throws at the type check.
            for (int i = 0; i < ProductListFormItems.ListProducts.Count(); i++)
            {
                Element element = doc.GetElement(ProductListFormItems.ListProducts[i].Last().ToString());

                // The type name must be exactly "FamilyInstance", so derived element classes are
                // excluded. Duplicate rows are not removed.
                if (element.GetType().Name == "FamilyInstance")
                {
                    if (IsElementOurs(element))
                    {
                        productListIds.Add(element.Id);
                    }

                }
            }

            return productListIds;
        }

        //Its Return All Busbar Components im View
        List<Element> GetAllVELVERENBusbars(Document doc, View view) { //whatever view
            // An element is kept only if it is visible in the given view, passes
            // Helper.ElementControl, is exactly a FamilyInstance, belongs to the product list, and
            // has a G_ProductGroup value matching a product_group_name.
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);
            List<Element> allElements = new List<Element>();
            List<Element> busbarElements = new List<Element>();

            foreach (Element item in collector)
            {
                allElements.Add(item);
            }

            foreach (Element element in allElements)
            {
                if (Helper.ElementControl(element))
                {
                    if (element.GetType().Name == "FamilyInstance")
                    {
                        if (IsElementOurs(element))
                        {
                            bool control = false;

                            for (int i = 0; i < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count(); i++)
                            {
                                try
                                {
                                    if (ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][i]["product_group_name"].ToString().Equals(element.LookupParameter("G_ProductGroup").AsString()))
                                    {
                                        control = true;
                                        break;
                                    }
                                }
                                catch
                                {
                                    // Entries with a missing group name, or elements without
                                    // G_ProductGroup, are skipped instead of stopping the search.
                                    continue;
                                }
                            }
                            if (control)
                            {
                                // The Contains check keeps each element at most once in the
                                // result.
                                if (!busbarElements.Contains(element))
                                {
                                    busbarElements.Add(element);
                                }
                            }
                        }
                    }
                }

            }

            return busbarElements;
        }

        //Take All Hideable ElementIds In Report
        List<ElementId> GetHideableElements(Document doc)
        {
            List<ElementId> allElements = new List<ElementId>();


            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // Only element types are collected here. Instances are handled separately by the
            // busbar collector.
            ICollection<Element> allElementsInDoc = collector.WhereElementIsElementType().ToElements();


            foreach (Element element in allElementsInDoc)
            {
                if (element.CanBeHidden(doc.ActiveView))
                {
                    allElements.Add(element.Id);
                }
            }

            return allElements;
        }

        //Create New View 3D
        public View3D CreateANewView(Document doc, string viewName)
        {
            // Uses the first 3D view family type found. Revit requires view names to be unique, so
            // a name that is already taken makes the assignment below throw. That is caught in
            // Execute and the transaction is rolled back.
            ViewFamilyType viewFamilyType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);
            View3D newView = View3D.CreateIsometric(doc, viewFamilyType.Id);

            newView.Name = viewName;

            return newView;
        }

        //Hide All Categories Except Busbar, Electrical Equipment And Text Note Categories
        private void CloseViewOfOtherCategories(Document doc, View3D view)
        {
            // The categories listed here stay visible, including text notes so the labels show.
            // Every other document category is hidden in the view.
            List<BuiltInCategory> closableCategoryList = new List<BuiltInCategory> {
                BuiltInCategory.OST_DuctAccessory,
                BuiltInCategory.OST_DuctFitting,
                BuiltInCategory.OST_DuctInsulations,
                BuiltInCategory.OST_PlaceHolderDucts,
                BuiltInCategory.OST_DuctCurves,
                BuiltInCategory.OST_TextNotes,
                BuiltInCategory.OST_ElectricalEquipment
            };

            foreach (Category category in doc.Settings.Categories)
            {
                if (!closableCategoryList.Contains((BuiltInCategory)category.Id.IntegerValue))
                {
                    try
                    {
                        // Some categories cannot be hidden in a 3D view. Their exception is
                        // swallowed so the remaining categories are still processed.
                        view.SetCategoryHidden(category.Id, true);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
        }

        //Export View As DWG
        public void ExportViewAsDwg(View view, string dwgName)
        {
            ICollection<ElementId> viewIdList = new List<ElementId>() { view.Id };

            DWGExportOptions dwgExportOptions = new DWGExportOptions();
            // Solids are exported as ACIS geometry rather than polymesh.
            dwgExportOptions.ExportOfSolids = SolidGeometry.ACIS;

            if (viewIdList.Count > 0)
            {
                try
                {
                    // Writes dwgName to the current user's desktop folder. Failures are reported
                    // with both the message and the full exception text.
                    doc.Export(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), dwgName, viewIdList, dwgExportOptions);

                    new MaterialSnackBar("The document has been exported your Destop as DWG format.", 4000).Show(QuantityForm.activeForm);
                    QuantityForm.ChageColorOFDataGridViewText();
                }
                catch (Exception ex)
                {
                    new MaterialSnackBar(ex.Message + "\n\n" + ex.ToString(), 4000).Show(QuantityForm.activeForm);
                }
            }
            else
            {
                new MaterialSnackBar("List is empty!", 4000).Show(QuantityForm.activeForm);
            }
        }

        /// <summary>
        /// IExternalEventHandler requires GetName, and Revit uses this string to identify the
        /// handler.
        /// </summary>
        public string GetName()
        {
            return "Export DWG Process";
        }
    }
}
