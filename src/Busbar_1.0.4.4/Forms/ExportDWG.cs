/*
 * Runs as a Revit external event that asks for a name, builds a new isometric 3D view showing only
 * the busbar products listed in the product list form, labels each one with a text note, and
 * writes that view to a DWG file on the desktop. Execute drives the whole path inside one
 * transaction. It reads the typed name from the static QuestionFormOutPut.TextBoxContent, creates
 * the view, hides element types, non-listed busbars and most categories, then adds the notes and
 * commits before exporting. The helper methods read the doc field that Execute sets, so they rely
 * on Execute having run first. Results and errors are reported through snackbars on
 * QuantityForm.activeForm.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using MaterialSkin.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.UserForms
{
    /// <summary>
    /// The only state kept between runs is exportCount; every other field is reassigned at the
    /// start of each Execute.
    /// </summary>
    public class ExportDWG : IExternalEventHandler
    {
        // Start application
        UIApplication ap = null;
        UIDocument uidoc = null;
        /// <summary>
        /// Set by Execute and read directly by FilteringViewFromUnnessesaryObjects,
        /// ProductListElementIds and ExportViewAsDwg instead of being passed in, so calling those
        /// before Execute leaves it null.
        /// </summary>
        Document doc = null;
        Transaction trans = null;
        /// <summary>
        /// Supplies UnitFactor, which scales the 'A custom' parameter into the length printed on
        /// each text note.
        /// </summary>
        Busbar_2019_2020_2021.Commands.UnitType unitType;
        /// <summary>
        /// Static, so one counter is shared by all handler instances while the assembly stays
        /// loaded. It goes into each view and file name and rises only when a name was entered.
        /// </summary>
        public static int exportCount = 1;

        public void Execute(UIApplication app)
        {
            // Initializations
            ap = app;
            uidoc = ap.ActiveUIDocument;
            doc = ap.ActiveUIDocument.Document;
            trans = new Transaction(doc, "Export DWG");
            unitType = new Commands.UnitType(doc);
            // Initializations

            // Variable Initializations
            bool processApproval = false;
            string viewName;
            // The dialog result is not used; the value checked next is the static
            // QuestionFormOutPut.TextBoxContent, not anything read from the dialog object.
            using (DwgNameQueryForm queryForm = new DwgNameQueryForm("Please Write DWG Documents Name"))
            {
                if (queryForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                }
            }
            viewName = string.Empty;

            // An empty or null entry cancels the run. Example: with exportCount at 1 and the entry
            // 'A', the name becomes the fixed prefix followed by '_1_A' and the count moves to 2.
            // The static entry is then cleared so the next run cannot reuse it.
            if (!String.IsNullOrEmpty(QuestionFormOutPut.TextBoxContent))
            {
                viewName = "VELVEREN_DWG_Export_" + exportCount.ToString() + "_" + QuestionFormOutPut.TextBoxContent;
                QuestionFormOutPut.TextBoxContent = "";
                exportCount++;
                processApproval = true;
            }

            if (processApproval)
            {

                // Variable Initializations
                trans.Start();
                try
                {
                    View3D newView = CreateANewView(doc, viewName);
                    newView.DetailLevel = ViewDetailLevel.Fine;
                    newView.DisplayStyle = DisplayStyle.Realistic;
                    newView.Scale = 50;
                    if (newView != null)
                    {
                        // Only these product ids stay visible: rows from the product list form,
                        // filtered to instances of known busbar families.
                        List<ElementId> busbarElements = ProductListElementIds();
                        // eklenen yeni fonksiyon
                        bool filteringAproval = false;
                        // Returns false only for a null view; in that case the transaction is
                        // committed and nothing is exported.
                        filteringAproval = FilteringViewFromUnnessesaryObjects(newView, busbarElements);

                        if (!(filteringAproval))
                        {
                            trans.Commit();
                            return;
                        }
                        else
                        {
                            // Notes are created after the hide lists were built, so they are not
                            // among the hidden elements. Text notes are also one of the categories
                            // left shown.
                            CreateTwoSegmentText(doc, newView, busbarElements, "G_ProductName");
                            trans.Commit();
                            // Export runs after Commit, so the file is written from the view with
                            // its hides and notes already saved in the document.
                            ExportViewAsDwg(newView, viewName);
                        }
                    }
                    else
                    {
                        MaterialSnackBar SnackBarMessage = new MaterialSnackBar("View is null!", 4000);
                        SnackBarMessage.Show(QuantityForm.activeForm);
                        QuantityForm.ChageColorOFDataGridViewText();
                        trans.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from view creation, filtering or note placement ends here with
                    // its full text shown, and the export is skipped.
                    MaterialSnackBar SnackBarMessage = new MaterialSnackBar(ex.ToString(), 4000);
                    SnackBarMessage.Show(QuantityForm.activeForm);
                    QuantityForm.ChageColorOFDataGridViewText();
                }
            }
            else
            {
                // Reached whenever the static name entry was empty or null.
                MaterialSnackBar SnackBarMessage = new MaterialSnackBar("Process canceled!", 4000);
                SnackBarMessage.Show(QuantityForm.activeForm);
                QuantityForm.ChageColorOFDataGridViewText();
            }
        }

        /// <summary>
        /// Adds one note per product id in list order. A failure on one element is reported and the
        /// loop moves on to the next, so one bad element does not stop the rest.
        /// </summary>
        private void CreateTwoSegmentText(Document doc, View3D view, List<ElementId> busbarElements, string textNoteLookupParameter)
        {
            // Take Element Name from ElementId
            for (int i = 0; i < busbarElements.Count(); i++)
            {
                try
                {
                    AddNewTextNote(doc, view, doc.GetElement(busbarElements[i]), textNoteLookupParameter);
                }
                catch (Exception ex)
                {
                    MaterialSnackBar SnackBarMessage = new MaterialSnackBar(ex.ToString(), 4000);
                    SnackBarMessage.Show(QuantityForm.activeForm);
                }

            }
        }

        /// <summary>
        /// Builds the label text and places a note offset from the instance origin, with an arc
        /// leader pointing back to that origin. It then switches the note to a shared export type
        /// that is recoloured and made bold on every call.
        /// </summary>
        private TextNote AddNewTextNote(Document doc, View3D view, Element element, string lookupName)
        {
            string textContent = "";

            try
            {
                // LookupParameter returns null for a missing parameter. The resulting exception is
                // reported, and the text stays empty.
                textContent = element.LookupParameter(lookupName).AsString();
            }
            catch (Exception ex)
            {
                MaterialSnackBar SnackBarMessage = new MaterialSnackBar(ex.ToString(), 4000);
                SnackBarMessage.Show(QuantityForm.activeForm);
            }

            try
            {
                if (element.LookupParameter("G-ProductTypeId").HasValue)
                {
                    string lenghtToText = string.Empty;

                    try
                    {
                        if (element.LookupParameter("A custom").HasValue)
                        {
                            // The length is 'A custom' scaled by UnitFactor and rounded to two
                            // places. For example, a raw 1.23456 with a factor of 1000 gives
                            // '1234.56', and the text becomes 'name | Length : 1234.56 mm'. A
                            // missing parameter is skipped silently.
                            lenghtToText = Math.Round(element.LookupParameter("A custom").AsDouble() * unitType.UnitFactor, 2).ToString();
                        }
                    }
                    catch
                    {

                    }
                    if (lenghtToText != string.Empty)
                    {
                        textContent += " | Length" + " : " + lenghtToText + " mm";
                    }
                }

                // For product type id 1, the value LineProps returns for 'A custom' is appended as
                // well, with no separator.
                if (Commands.LineProps.GetParmeterValue<int>(doc, element, "G-ProductTypeId").Equals(1))
                {
                    textContent += Commands.LineProps.GetParmeterValue<double>(doc, element, "A custom").ToString();
                }
            }
            catch (Exception ex)
            {
                MaterialSnackBar SnackBarMessage = new MaterialSnackBar(ex.ToString(), 4000);
                SnackBarMessage.Show(QuantityForm.activeForm);
            }

            // Get the coordinates where you want to place the text note
            Transform trfUZ = ((Instance)element).GetTransform();
            XYZ location = trfUZ.Origin;

            // Specify the default value for the text note type
            ElementId defaultTypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);

            // Define a text width that fits within the allowed range as a double value
            double desiredWidth = 0.4;

            // Get the minimum and maximum allowed widths as double values
            double minWidth = TextElement.GetMinimumAllowedWidth(doc, defaultTypeId);
            double maxWidth = TextElement.GetMaximumAllowedWidth(doc, defaultTypeId);

            // Ensure the desired width is within the allowed range
            if (desiredWidth < minWidth)
            {
                desiredWidth = minWidth;
            }
            else if (desiredWidth > maxWidth)
            {
                desiredWidth = maxWidth;
            }

            // Use the 'Create' function with TextNoteOptions
            TextNoteOptions options = new TextNoteOptions(defaultTypeId);
            options.HorizontalAlignment = HorizontalTextAlignment.Left;
            options.VerticalAlignment = VerticalTextAlignment.Top;

            // The note is offset from the instance origin by -7, -10 and -3 along X, Y and Z, in
            // Revit internal units.
            TextNote textNote = TextNote.Create(doc, view.Id, location + new XYZ(-7, -10, -3), desiredWidth, textContent, options);

            // Obtain a dedicated TextNoteType for the text note
            TextNoteType textNoteType = GetExportTextNoteType(doc, textNote.GetTypeId());

            // Colour and bold below are set on the shared type, not on the note. Every note using
            // that type, including notes from earlier exports, takes the same look.
            if (textNoteType == null)
            {
                TaskDialog.Show("Error", "TextNoteType could not be found.");
            }
            else
            {
                textNote.ChangeTypeId(textNoteType.Id);
            }

            // Try setting the color
            Parameter colorParam = textNoteType.get_Parameter(BuiltInParameter.TEXT_COLOR);
            if (colorParam != null && !colorParam.IsReadOnly)
            {
                int red = 20; // Intensity of red color (0-255)
                int green = 52; // Intensity of green color (0-255)
                int blue = 164; // Intensity of blue color (0-255)
                // Packs the three channels into one integer: 20·65536 + 52·256 + 164 = 1324196.
                int colorValue = (red << 16) + (green << 8) + blue; // Calculate color value

                colorParam.Set(colorValue);
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }

            // Try setting the thicket
            Parameter boldParam = textNoteType.get_Parameter(BuiltInParameter.TEXT_STYLE_BOLD);
            // Set the bold parameter to value '1'
            if (boldParam != null && !boldParam.IsReadOnly)
            {
                boldParam.Set(1); // Set 1 for true, 0 for false
            }
            else
            {
                TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
            }

            // The arc leader runs from the note to an elbow at origin + (1, -1, -2) and ends at
            // the instance origin itself.
            Leader leader = textNote.AddLeader(TextNoteLeaderTypes.TNLT_ARC_R);

            // Set the positions of the start and end points of the lead
            leader.Elbow = trfUZ.Origin + new XYZ(1, -1, -2);
            leader.End = trfUZ.Origin;

            return textNote;
        }

        /// <summary>
        /// Looks up the text type by its fixed name first, so repeated exports reuse one type. Only
        /// when none exists is the note's current type duplicated under that name. Returns null if
        /// the base id is not a TextNoteType.
        /// </summary>
        private TextNoteType GetExportTextNoteType(Document doc, ElementId baseTypeId)
        {
            string typeName = "VELVEREN_DWG_Export_Text";
            TextNoteType existing = new FilteredElementCollector(doc).OfClass(typeof(TextNoteType)).Cast<TextNoteType>().FirstOrDefault(t => t.Name == typeName);
            if (existing != null)
            {
                return existing;
            }
            TextNoteType baseType = doc.GetElement(baseTypeId) as TextNoteType;
            return baseType == null ? null : baseType.Duplicate(typeName) as TextNoteType;
        }

        /// <summary>
        /// Builds one hide list from two sources, minus the ids in busbarLineElements: every
        /// element type the active view can hide, and every qualifying busbar instance in the new
        /// view. Returns false only when the view is null.
        /// </summary>
        private bool FilteringViewFromUnnessesaryObjects(View3D newView, List<ElementId> busbarLineElements)
        {
            bool approval = false;
            if (newView != null)
            {
                List<Element> elements = GetAllVELVERENBusbars(doc, newView);
                List<ElementId> allElements = GetHideableElements(doc);
                List<ElementId> elementsToHide = new List<ElementId>();

                // Hide allElements that are not in busbarLineElements
                for (int i = 0; i < allElements.Count(); i++)
                {
                    if (!busbarLineElements.Contains(allElements[i]))
                    {
                        elementsToHide.Add(allElements[i]);
                    }
                }

                // Hide elements that are not in busbarLineElements
                for (int element = 0; element < elements.Count(); element++)
                {
                    if (!busbarLineElements.Contains(elements[element].Id))
                    {
                        elementsToHide.Add(elements[element].Id);
                    }
                }

                // Hide elements if they can be hidden
                try
                {
                    // HideElements takes the whole list in one call. If it throws, the exception
                    // is dropped and category hiding still runs.
                    newView.HideElements(elementsToHide);
                }
                catch
                {

                }

                // Hide other categories
                CloseViewOfOtherCategories(doc, newView);
                approval = true;
            }
            else
            {
                approval = false;
            }

            return approval;
        }

        /// <summary>
        /// Returns true when the instance's family name matches any 'product_name' in the product
        /// JSON. An exception on any entry ends the search with false, for example a missing key,
        /// or a non-FamilyInstance element whose cast gave null.
        /// </summary>
        private bool IsElementOurs(Element element)
        {
            FamilyInstance element_new = element as FamilyInstance;
            foreach (JToken jToken in Commands.ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                try
                {
                    if (element_new.Symbol.FamilyName.Equals(jToken["product_name"].ToString()))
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
        /// Reads the last cell of each product list row as a unique id string and resolves it with
        /// doc.GetElement. It keeps only elements whose runtime type is exactly FamilyInstance and
        /// that belong to a known family. Depends on the doc field set by Execute.
        /// </summary>
        public List<ElementId> ProductListElementIds()
        {
            List<ElementId> productList = new List<ElementId>();

            for (int i = 0; i < ProductListFormItems.ListProducts.Count(); i++)
            {
                string elementToHide = ProductListFormItems.ListProducts[i].Last().ToString();
                Element element;

                element = doc.GetElement(elementToHide);
                if (element.GetType().Name == "FamilyInstance")
                {
                    if (IsElementOurs(element))
                    {
                        productList.Add(element.Id);
                    }
                }
            }
            return productList;
        }

        /// <summary>
        /// Collects every element in the view, then keeps those that pass Helper.ElementControl,
        /// are exactly FamilyInstance and belong to a known family. The element's G_ProductGroup
        /// must also equal some 'product_group_name' in the groups JSON. Errors while reading a
        /// group entry or the parameter count as no match, and an element is added at most once.
        /// </summary>
        private List<Element> GetAllVELVERENBusbars(Document doc, View view)
        {
            // Create a Filtered Element Collector of all elements in the view
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);
            List<Element> elements = new List<Element>();
            List<Element> productList = new List<Element>();

            foreach (Element element in collector)
            {
                elements.Add(element);
            }

            foreach (Element element in elements)
            {
                if (Commands.Helper.ElementControl(element))
                {
                    if (element.GetType().Name == "FamilyInstance")
                    {
                        if (IsElementOurs(element))
                        {
                            bool productApprove = false;
                            for (int i = 0; i < Commands.ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count(); i++)
                            {
                                try
                                {
                                    if (Commands.ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][i]["product_group_name"].ToString().Equals(element.LookupParameter("G_ProductGroup").AsString()))
                                    {
                                        productApprove = true;
                                        break;
                                    }
                                }
                                catch
                                {

                                }
                            }
                            if (productApprove)
                            {
                                if (!productList.Contains(element))
                                {
                                    productList.Add(element);
                                }
                            }
                        }
                    }
                }
            }
            return productList;
        }

        /// <summary>
        /// Scans the whole document, but only element types, not placed instances, and keeps each
        /// one the active view reports as hideable.
        /// </summary>
        private List<ElementId> GetHideableElements(Document doc)
        {
            List<ElementId> VisibleElements = new List<ElementId>();
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ICollection<Element> elements = collector.WhereElementIsElementType().ToElements();

            // Get all element IDs and check if they can be hidden
            // "element.CanBeHidden(doc.ActiveView)" dont show hidden object, activeView usage was needed
            foreach (Element element in elements)
            {
                if (element.CanBeHidden(doc.ActiveView))
                {
                    VisibleElements.Add(element.Id);
                }
            }

            return VisibleElements;
        }

        /// <summary>
        /// Hides every category whose id is not one of the seven listed, so only the duct
        /// categories, text notes and electrical equipment stay visible; text notes must stay for
        /// the labels. A category that refuses hiding throws, and each such failure is skipped on
        /// its own.
        /// </summary>
        private void CloseViewOfOtherCategories(Document doc, View3D view)
        {
            List<BuiltInCategory> BIC = new List<BuiltInCategory>
            {
                BuiltInCategory.OST_DuctAccessory,
                BuiltInCategory.OST_DuctFitting,
                BuiltInCategory.OST_DuctInsulations,
                BuiltInCategory.OST_PlaceHolderDucts,
                BuiltInCategory.OST_DuctCurves,
                BuiltInCategory.OST_TextNotes,
                BuiltInCategory.OST_ElectricalEquipment
            };
            Categories categories = doc.Settings.Categories;
            foreach (Category category in categories)
            {
                //Check categories to hide the.
                if (!BIC.Contains((BuiltInCategory)category.Id.IntegerValue))
                {
                    try
                    {
                        view.SetCategoryHidden(category.Id, true);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Uses the first 3D view family type found. Revit requires view names to be unique, so a
        /// name already in the document makes the Name assignment throw.
        /// </summary>
        public View3D CreateANewView(Document doc, string viewName)
        {
            ViewFamilyType viewFamilyType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);
            View3D isometricView = View3D.CreateIsometric(doc, viewFamilyType.Id);

            // Set the name for the view
            isometricView.Name = viewName;

            return isometricView;
        }

        /// <summary>
        /// Writes one DWG file named dwgName into the current user's desktop folder, with solids
        /// exported as ACIS.
        /// </summary>
        public void ExportViewAsDwg(View view, string dwgName)
        {
            // Create a list of ElementIds and add the new view's Id
            ICollection<ElementId> ids = new List<ElementId>() { view.Id };

            DWGExportOptions exportOptions = new DWGExportOptions();
            exportOptions.ExportOfSolids = SolidGeometry.ACIS;

            //Check that we have at least one sheet or view to export
            if (ids.Count > 0)
            {
                try
                {
                    // Export takes the folder and the file name separately. Failures are shown
                    // with both the message and the full exception text.
                    doc.Export(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), dwgName, ids, exportOptions);
                    MaterialSnackBar SnackBarMessage = new MaterialSnackBar("The document has been exported your Destop as DWG format.", 4000);
                    SnackBarMessage.Show(QuantityForm.activeForm);
                    QuantityForm.ChageColorOFDataGridViewText();
                }
                catch (Exception ex)
                {
                    MaterialSnackBar SnackBarMessage = new MaterialSnackBar(ex.Message + "\n\n" + ex.ToString(), 4000);
                    SnackBarMessage.Show(QuantityForm.activeForm);
                }
            }
            else
            {
                MaterialSnackBar SnackBarMessage = new MaterialSnackBar("List is empty!", 4000);
                SnackBarMessage.Show(QuantityForm.activeForm);
            }
        }

        /// <summary>
        /// The name Revit reports for this external event handler.
        /// </summary>
        public string GetName()
        {
            return "Export DWG Process";
        }
    }
}
