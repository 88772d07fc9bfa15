/*
 * Converts a busbar element in a Revit document into the matching element of another product group
 * and returns the new element. Convert takes one of three paths. A fitting whose product number
 * maps to a product of the target group is replaced by a family instance of that product. A
 * recognised duct is rebuilt as a duct of a rectangular duct type, sized from the specification
 * table and turned to match the original. Any other recognised family instance becomes a flex
 * pipe. Callers must have a transaction open, since every path creates elements or regenerates the
 * document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Busbar_2025.Commands.App.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Document = Autodesk.Revit.DB.Document;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// Holds the reference element and target group for one conversion. Convert does the work, and
    /// the public helpers GetBiggestFaceOfDuct and GetSymbol are also used by it.
    /// </summary>
    public class BusbarConverter
    {
        #region Fields and Constructor
        Document doc;
        UIDocument uidoc;
        Element refElement;
        /// <summary>
        /// Name of the target product group. It is matched against product_group_name in the JSON
        /// tables and also used as a folder name when family files are read or downloaded.
        /// </summary>
        string desiredMainProductName;
        /// <summary>
        /// Supplies UnitFactor, which scales currents before they are compared with the catalogue's
        /// amper strings and scales catalogue widths back to model lengths.
        /// </summary>
        UnitType unitType;
        /// <summary>
        /// Stores the inputs and runs ImportantJsons.GetInformations before Convert reads the
        /// busbar_product_groups, busbar_products and productSpecifications tables.
        /// </summary>
        public BusbarConverter(Document doc, UIDocument uidoc, Element element, string desiredMainProductName)
        {
            this.doc = doc; this.uidoc = uidoc; this.refElement = element; this.desiredMainProductName = desiredMainProductName; this.unitType = new UnitType(this.doc);
            ImportantJsons.GetInformations();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns the new element, or null when no path applies or creation throws. Exceptions are
        /// shown in a message box instead of being rethrown, so if the duct is created and only the
        /// sizing step fails, that duct is still returned.
        /// </summary>
        public Element Convert()
        {
            Element newElement = null;
            try
            {
                // A product number that maps to a product of the target group selects the
                // fitting-replacement path in the else branch. A missing number, or one with no
                // match, falls through to the duct and flex-pipe paths.
                string productNumber = GetProductNumber(refElement);
                string newProductName = GetNewProductName(productNumber);
                if (string.IsNullOrEmpty(productNumber) || string.IsNullOrEmpty(newProductName))
                {
                    if (ElementIsDuct(refElement))
                    {
                        if (Helper.IsElementOurs(refElement))
                        {
                            DuctType ductType = null;
                            // Only the first group entry whose name equals the target and whose
                            // status is "1" is used. If no entry matches, ductType stays null.
                            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                            {
                                if (item["product_group_name"].ToString().Equals(desiredMainProductName) && item["status"].ToString().Equals("1"))
                                {
                                    List<string> familyFileNames = new List<string>();
                                    List<FamilySymbol> familySymbols = new List<FamilySymbol>();
                                    // Lists every file in the group's folder under the user's
                                    // roaming Revit add-ins directory for the running Revit
                                    // version. readFilePath is the same folder with a trailing
                                    // separator, so file names can be appended to it.
                                    string[] familys = System.IO.Directory.GetFiles("C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + item["product_group_name"].ToString());
                                    string readFilePath = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + item["product_group_name"].ToString() + "\\";
                                    foreach (string family in familys)
                                    {
                                        // Keeps only the file name, e.g. a path ending in
                                        // Elbow.rfa yields Elbow.rfa.
                                        familyFileNames.Add(family.Split('\\').Last());
                                    }
                                    // The list keeps the order of the folder listing, and that
                                    // order decides which routing rule group each symbol is
                                    // assigned to.
                                    familySymbols.AddRange(GetAndActivateFamilys(familyFileNames, readFilePath));
                                    // Reuses or creates the rectangular duct type named after the
                                    // group, then installs the loaded fittings as its routing
                                    // preferences.
                                    ductType = ProductDublicate(item["product_group_name"].ToString());
                                    FamilyEditTypeInputValues(familySymbols, ductType);
                                    break;
                                }
                            }
                            #region Oval
                            try
                            {
                                #region Grounding Property
                                // The first duct system type found in the document becomes the
                                // system of the new duct.
                                FilteredElementCollector collector = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_DuctSystem);
                                ElementId typeId = collector.ToElementIds().ToList().FirstOrDefault();
                                #endregion
                                #region Original Element Property
                                // The new duct runs between the first and last connector points of
                                // the original, so it follows the same path and length.
                                List<XYZ> points = LineProps.ElementConnectorPoints(refElement);
                                Level level = GetRefElementsLevel(doc, refElement);
                                #endregion
                                #region Create New Element
                                newElement = Duct.Create(doc, typeId, ductType.Id, level.Id, points.First(), points.Last());
                                #endregion
                                #region Set New Element Properties
                                // The original's width is read so its orientation can be checked
                                // against its own catalogue entry.
                                double maxWidth = refElement.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsDouble();
                                double maxHeight = refElement.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsDouble();
                                string productName = refElement.Name;
                                int material = LineProps.GetParmeterValue<int>(doc, refElement, "EL_BusbarMaterial");
                                double nominalCurrent = LineProps.GetParmeterValue<double>(doc, refElement, "EL_NominalCurrent");
                                int nominalCurrentCode = LineProps.GetParmeterValue<int>(doc, refElement, "EL_NominalCurrentCode");
                                List<string> designValues = new List<string>();
                                List<double> newMaxWidthHeight = new List<double>();
                                // Lookup key for the original: group name from refElement.Name,
                                // material text, current times UnitFactor as a string, and busbar
                                // code. Each part must equal the catalogue field's string exactly.
                                designValues.Add(productName); designValues.Add(Material(material)); designValues.Add((nominalCurrent * unitType.UnitFactor).ToString()); designValues.Add(nominalCurrentCode.ToString());
                                foreach (var item in ImportantJsons.productSpecifications["Busbar_PlugIn_Specifications"])
                                {
                                    if (item["product_group_name"].ToString().Equals(designValues[0])
                                        && item["material"].ToString().Equals(designValues[1].ToString())
                                        && item["amper"].ToString().Equals(designValues[2].ToString())
                                        && item["busbar_code"].ToString().Equals(designValues[3].ToString()))
                                    {
                                        // The catalogue stores width as two numbers joined by a
                                        // hyphen, e.g. "100-200" gives 100 and then 200, and each
                                        // is divided by UnitFactor.
                                        string[] width = item["width"].ToString().Split('-');
                                        newMaxWidthHeight.Add((double.Parse(width[0]) / unitType.UnitFactor));
                                        newMaxWidthHeight.Add((double.Parse(width[1]) / unitType.UnitFactor));
                                        break;
                                    }
                                }
                                // True when the original's width differs from the first catalogue
                                // number by more than the vertex tolerance, meaning the original
                                // has width and height swapped. Example: catalogue "100-200" with
                                // an original width of 200 / UnitFactor gives true.
                                bool differentDirection = Math.Abs(maxWidth - newMaxWidthHeight.First()) > doc.Application.VertexTolerance;
                                designValues.Clear(); newMaxWidthHeight.Clear();
                                // Second key, for the target product: group from
                                // desiredMainProductName, and material, current and code from
                                // ProductFormSelectedValues. The current is divided and then
                                // multiplied by UnitFactor, so it is formatted the same way as the
                                // first key.
                                productName = desiredMainProductName; material = ProductFormSelectedValues.ProductMaterial; nominalCurrent = ProductFormSelectedValues.ProductAmper / unitType.UnitFactor; nominalCurrentCode = ProductFormSelectedValues.ProductBusbarCode;
                                designValues.Add(productName); designValues.Add(Material(material)); designValues.Add((nominalCurrent * unitType.UnitFactor).ToString()); designValues.Add(nominalCurrentCode.ToString());
                                foreach (var item in ImportantJsons.productSpecifications["Busbar_PlugIn_Specifications"])
                                {
                                    if (item["product_group_name"].ToString().Equals(designValues[0])
                                        && item["material"].ToString().Equals(designValues[1].ToString())
                                        && item["amper"].ToString().Equals(designValues[2].ToString())
                                        && item["busbar_code"].ToString().Equals(designValues[3].ToString()))
                                    {
                                        string[] width = item["width"].ToString().Split('-');
                                        #region Different Direction
                                        // For a swapped original the catalogue pair is reversed,
                                        // so the new duct keeps the same orientation. With
                                        // "100-200" the new width becomes 200 and the height 100,
                                        // before scaling.
                                        if (differentDirection)
                                        {
                                            newMaxWidthHeight.Add((double.Parse(width[1]) / unitType.UnitFactor));
                                            newMaxWidthHeight.Add((double.Parse(width[0]) / unitType.UnitFactor));
                                            break;
                                        }
                                        #endregion
                                        newMaxWidthHeight.Add((double.Parse(width[0]) / unitType.UnitFactor));
                                        newMaxWidthHeight.Add((double.Parse(width[1]) / unitType.UnitFactor));
                                        break;
                                    }
                                }
                                // Width is the first entry in the list and height the last.
                                newElement.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).Set(newMaxWidthHeight.First());
                                newElement.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).Set(newMaxWidthHeight.Last());
                                #endregion
                            }
                            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
                            #endregion
                            // Regenerates so the new duct's geometry exists before its faces are
                            // read below.
                            doc.Regenerate();
                            #region Rotate_Butterfly
                            // Compares the normals of each duct's largest planar face. For a
                            // non-square section, this face shows how the section is turned about
                            // the duct axis.
                            XYZ originalDir = GetBiggestFaceOfDuct(refElement);
                            XYZ newDir = GetBiggestFaceOfDuct(newElement);
                            if (!originalDir.IsAlmostEqualTo(newDir))
                            {
                                // AngleTo returns an unsigned angle between 0 and π, so this first
                                // rotation may turn the duct the wrong way.
                                double angle = originalDir.AngleTo(newDir);
                                List<XYZ> connectorPoints = LineProps.ElementConnectorPoints(refElement);
                                Line line = Line.CreateBound(connectorPoints.First(), connectorPoints.Last());
                                // The rotation axis is the line between the original's end
                                // connectors, which the new duct shares.
                                ElementTransformUtils.RotateElement(doc, newElement.Id, line, angle);
                                doc.Regenerate();
                                //If its rotated over 180 degree
                                { newDir = GetBiggestFaceOfDuct(newElement); }
                                // Opposite normals, e.g. (0,0,1) and (0,0,-1), sum to zero and are
                                // accepted, because the faces are then parallel. A sum small
                                // enough to print in exponent form, such as 1E-16, is also treated
                                // as zero.
                                double total = SumXYZ(originalDir) + SumXYZ(newDir);
                                if (total.ToString().Contains("E")) { total = 0; }
                                if (!originalDir.IsAlmostEqualTo(newDir) && !total.Equals(0))
                                {
                                    // Rotating by minus twice the angle undoes the first turn and
                                    // then turns the same amount the other way.
                                    ElementTransformUtils.RotateElement(doc, newElement.Id, line, -2 * angle);
                                    doc.Regenerate();
                                    System.Threading.Thread.Sleep(100);
                                    doc.Regenerate();
                                }
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // Anything that is not a duct is handled as a family instance. Its
                        // G_ProductGroup value decides whether it is recognised.
                        string familyName = ((FamilyInstance)refElement).Symbol.FamilyName;
                        string productGroup = LineProps.GetParmeterValue<string>(doc, refElement, "G_ProductGroup");
                        if (!string.IsNullOrEmpty(familyName) && !string.IsNullOrEmpty(productGroup))
                        {
                            if (Helper.IsElementOurs(productGroup))
                            {
                                // The flex pipe runs between the first and last connector points
                                // and takes the original's D_Width and D_Height values.
                                List<XYZ> points = LineProps.ElementConnectorPoints(refElement);
                                double width = LineProps.GetParmeterValue<double>(doc, refElement, "D_Width");
                                double height = LineProps.GetParmeterValue<double>(doc, refElement, "D_Height");
                                newElement = LineProps.CreateFlexPipe(doc, points.First(), points.Last(), width, height);
                            }
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Fitting path. The new instance uses the Standard type of the target
                        // product family and is placed on the original's level. Only the
                        // original's location point is passed to NewFamilyInstance.
                        LocationPoint locationPoint = refElement.Location as LocationPoint;
                        Autodesk.Revit.DB.Transform transform = Autodesk.Revit.DB.Transform.Identity;
                        transform.Origin = locationPoint.Point;
                        FamilySymbol newFamilySymbol = InsertElement(doc, newProductName, "Standard", desiredMainProductName);
                        // A symbol must be active before instances of it can be placed.
                        if (!newFamilySymbol.IsActive)
                        {
                            newFamilySymbol.Activate();
                        }
                        newElement = doc.Create.NewFamilyInstance(transform.Origin, newFamilySymbol, GetRefElementsLevel(doc, refElement), Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                        doc.Regenerate();
                    }
                    catch (Exception ex) { MessageBox.Show(ex.ToString()); }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
            return newElement;
        }
        /// <summary>
        /// Sum of the components, used only in Convert to recognise opposite unit normals.
        /// </summary>
        private double SumXYZ(XYZ point)
        {
            return point.X + point.Y + point.Z;
        }
        /// <summary>
        /// Maps the material code to the catalogue text. 1 gives Aluminium, and every other value,
        /// including 0, gives Copper.
        /// </summary>
        private string Material(int materialNumber)
        {
            if (materialNumber.Equals(1))
            {
                return "Aluminium";
            }
            return "Copper";
        }
        /// <summary>
        /// Returns the normal of the largest face over all solids in the element's geometry.
        /// Returns null when that face is not planar or reading the geometry fails.
        /// </summary>
        public XYZ GetBiggestFaceOfDuct(Element element)
        {
            List<Face> allFaces = new List<Face>(); // Tüm yüzeyleri depolamak için bir liste oluştur
            try
            {
                Options options = new Options();
                GeometryElement geometryElement = element.get_Geometry(options);
                Face largestFace = null;
                // Starting at zero means a face needs a positive area to be chosen. With no
                // solids, largestFace stays null.
                double largestArea = 0.0;
                foreach (GeometryObject geomObj in geometryElement)
                {
                    Solid solid = geomObj as Solid;
                    if (solid != null)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            // Tüm yüzeyi ekleme
                            if (allFaces.Any(f => Math.Abs(f.Area - face.Area) < 0.0001) == false)
                            {
                                allFaces.Add(face);
                            }

                            // En büyük yüzeyi bulma
                            double area = face.Area;
                            // The strict comparison keeps the first of several equally large
                            // faces, such as the two wide sides of a rectangular duct.
                            if (area > largestArea)
                            {
                                largestArea = area;
                                largestFace = face;
                            }
                        }
                    }
                }

                // Listedeki tüm yüzeyleri büyükten küçüğe sırala
                allFaces = allFaces.OrderByDescending(f => f.Area).ToList();

                // En büyük yüzeyin normalini al (Plane Face)
                if (largestFace is PlanarFace planarFace)
                {
                    return planarFace.FaceNormal;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString());return null; }
        }
        /// <summary>
        /// Returns the first symbol whose family name and symbol name both equal the arguments
        /// exactly, or null when none is loaded.
        /// </summary>
        public FamilySymbol GetSymbol(Document document, string familyName, string symbolName)
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            using (FilteredElementCollector collectorFamilies = collector.OfClass(typeof(Family)))
            {
                foreach (Family family in collectorFamilies)
                {
                    if (family.Name == familyName)
                    {
                        foreach (ElementId symbolId in family.GetFamilySymbolIds())
                        {
                            var famSymbol = document.GetElement(symbolId) as FamilySymbol;
                            if (famSymbol.Name == symbolName)
                            {
                                return famSymbol;
                            }
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// familyName holds file names and fileName holds the folder path. For each file, the
        /// family name is the text before the first dot, e.g. Elbow.rfa gives Elbow. The Standard
        /// symbol is loaded from the folder when the document lacks it and reused otherwise.
        /// </summary>
        private List<FamilySymbol> GetAndActivateFamilys(List<string> familyName, string fileName)
        {
            #region Read And Place The File
            List<FamilySymbol> family = new List<FamilySymbol>();
            for (int i = 0; i < familyName.Count; i++)
            {
                FamilySymbol fs = null;
                if (GetSymbol(doc, familyName[i].Split('.').First(), "Standard") == null)
                {
                    doc.LoadFamilySymbol(fileName + familyName[i], "Standard", new FamilyLoadingOverwriteOption(), out fs);
                }
                else
                {
                    fs = GetSymbol(doc, familyName[i].Split('.').First(), "Standard");
                }
                // Entries for which no symbol was obtained are left out of the result.
                if (fs != null)
                {
                    family.Add(fs);
                }
            }
            // Activation runs after all loads, with a regenerate after each symbol that was
            // inactive.
            foreach (FamilySymbol fs in family)
            {
                if (!fs.IsActive)
                {
                    fs.Activate();
                    doc.Regenerate();
                }
            }
            #endregion
            return family;
        }
        /// <summary>
        /// Adds each symbol after the first to the duct type's routing preferences. Index 1 goes to
        /// Elbows, 2 to Junctions, 3 to Transitions, 4 to Unions and 5 to Caps. Later symbols, and
        /// any step that throws, are skipped by the inner catch.
        /// </summary>
        private void FamilyEditTypeInputValues(List<FamilySymbol> familySymbols, DuctType ductType)
        {
            try
            {
                List<RoutingPreferenceRuleGroupType> ruleGroups = new List<RoutingPreferenceRuleGroupType> { RoutingPreferenceRuleGroupType.Elbows, RoutingPreferenceRuleGroupType.Junctions, RoutingPreferenceRuleGroupType.Transitions, RoutingPreferenceRuleGroupType.Unions, RoutingPreferenceRuleGroupType.Caps };
                for (int i = 1; i < familySymbols.Count; i++)
                {
                    try
                    {
                        // The rule uses the first loaded symbol whose family name contains this
                        // symbol's family name, which need not be the symbol itself.
                        var item = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                        .Where(xx => xx.FamilyName.Contains(familySymbols[i].FamilyName)).FirstOrDefault();
                        var routingPreferenceManager = ductType.RoutingPreferenceManager;
                        // The rule is added at the end of the group's rule list.
                        routingPreferenceManager.AddRule(ruleGroups[i - 1], new RoutingPreferenceRule(item.Id, RevitElementCategories.GetCategoryById(doc, ((int)BuiltInCategory.OST_DuctFitting).ToString()).Name.ToString()));
                        int sayi = routingPreferenceManager.GetNumberOfRules(ruleGroups[i - 1]);
                        // Removing the first rule count-minus-one times leaves only the rule just
                        // added. For example, with three rules, two removals keep the third.
                        if (sayi > 1)
                        {
                            for (int j = 0; j < sayi - 1; j++)
                            {
                                routingPreferenceManager.RemoveRule(ruleGroups[i - 1], 0);
                            }
                        }
                    }
                    catch (Exception) { }
                }
                try
                {
                    // Tee junctions are preferred; a failure to set this is ignored.
                    ductType.RoutingPreferenceManager.PreferredJunctionType = PreferredJunctionType.Tee;
                }
                catch { }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Needs at least one duct type whose family name contains the localised word for
        /// Rectangular, and the first such type is the template. Returns the existing type named
        /// productName, or a duplicate of the template under that name, so repeated conversions to
        /// one group share a type.
        /// </summary>
        private DuctType ProductDublicate(string productName)
        {
            DuctType ductTypeDublicated = new FilteredElementCollector(doc)
                .OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(0);
            int count2 = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).Count();
            bool Yes = false;
            for (int i = 0; i < count2; i++)
            {
                if (new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(i).Name == productName)
                {
                    ductTypeDublicated = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(i);
                    Yes = true;
                    break;
                }
            }
            if (!Yes)
            {
                var NewDuctTypeName = productName;
                ductTypeDublicated = ductTypeDublicated.Duplicate(NewDuctTypeName) as DuctType;
            }
            return ductTypeDublicated;
        }
        private bool ElementIsDuct(Element element)
        {
            if (element is Duct)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Family instances give their level through LevelId. Other elements are read through the
        /// parameter named Reference Level, so the lookup depends on that display name. Returns
        /// null when neither gives a level.
        /// </summary>
        private Level GetRefElementsLevel(Document doc, Element element)
        {
            Level level = null;
            try
            {
                if (element is FamilyInstance)
                {
                    level = doc.GetElement(element.LevelId) as Level;
                }
                else
                {
                    Parameter param = element.LookupParameter("Reference Level");
                    if (param != null)
                    {
                        ElementId elementId = param.AsElementId();
                        level = doc.GetElement(elementId) as Level;
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); level = null; }
            return level;
        }
        /// <summary>
        /// Performs two lookups: the id of the group named desiredMainProductName, then the first
        /// product in that group with the given productNumber. Returns an empty string when no
        /// product matches.
        /// </summary>
        private string GetNewProductName(string productNumber)
        {
            string newProductName = string.Empty;
            string newPrGroupId = string.Empty;
            foreach (var item in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (item["product_group_name"].ToString() == desiredMainProductName)
                {
                    newPrGroupId = item["id"].ToString();
                    break;
                }
            }
            foreach (var item in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                if (item["products_group_id"].ToString() == newPrGroupId && item["productNumber"].ToString().Equals(productNumber))
                {
                    newProductName = item["product_name"].ToString();
                    break;
                }
            }
            return newProductName;
        }
        /// <summary>
        /// Returns null when the element has no Product Number parameter, because the call on the
        /// missing parameter throws and is caught.
        /// </summary>
        private string GetProductNumber(Element element)
        {
            string value = string.Empty;
            try { value = element.LookupParameter("Product Number").AsString(); }
            catch { value = null; }
            return value;
        }
        /// <summary>
        /// The result is also kept in the shared ElbowElements.family field, which is cleared
        /// first. If the family is not loaded, DownladFile runs first. On success the family is
        /// loaded from the group's Families subfolder. On failure, every .rfa in the group folder
        /// not yet in the document is loaded, and then the symbol is looked up by name.
        /// </summary>
        private FamilySymbol InsertElement(Document doc, string familyname, string family_symbolname, string newPrGroupName)
        {
            bool downloadFailed = false;
            if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
            {
                downloadFailed = DownladFile(familyname, newPrGroupName);
            }
            App.UI.ElbowElements.ClearAll();
            if (!downloadFailed)
            {
                string filePath = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + newPrGroupName + "\\Families\\" + familyname + ".rfa";
                try
                {
                    if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
                    {
                        doc.LoadFamilySymbol(filePath, family_symbolname, out App.UI.ElbowElements.family);
                    }
                    else
                    {
                        App.UI.ElbowElements.family = Helper.GetSymbol(doc, familyname, family_symbolname);
                    }
                }
                catch { }
            }
            else
            {
                string[] familys = System.IO.Directory.GetFiles("C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + newPrGroupName, "*.rfa");
                foreach (string family in familys)
                {
                    if (Helper.IsFamilyExist(doc, family))
                    {
                        continue;
                    }
                    try
                    {
                        string fileName = System.IO.Path.GetFileNameWithoutExtension(family);
                        if (Helper.GetSymbol(doc, fileName, family_symbolname) == null)
                        {
                            doc.LoadFamilySymbol(family, family_symbolname, out App.UI.ElbowElements.family);
                        }
                        else
                        {
                            App.UI.ElbowElements.family = Helper.GetSymbol(doc, fileName, family_symbolname);
                        }
                    }
                    catch { }
                }
                App.UI.ElbowElements.family = Helper.GetSymbol(doc, familyname, family_symbolname);
            }
            // Logs every call through UsageCalculater with the user, group, project, panel and
            // family name, whether or not a symbol was found.
            UsageCalculater usageCalculater = new UsageCalculater();
            usageCalculater.InsertElementLog_R2(Busbar_2025.App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name, familyname);
            if (App.UI.ElbowElements.family != null)
            {
                return App.UI.ElbowElements.family;
            }
            return null;
        }
        /// <summary>
        /// Returns true only when downloading or extracting fails. Returns false on success, when
        /// the zip already exists, or after an outer exception is shown in a task dialog.
        /// </summary>
        private bool DownladFile(string filename, string changedMainPrName)
        {
            try
            {
                string URL = "https://files.example/busbar/structures/families/all_families/" + filename + ".zip";
                string filePath = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + changedMainPrName + "\\Families\\";
                // Both local copies are deleted when Helper.ModifiedTimeControl, given the remote
                // address and the local zip path, returns 2. That deletion forces a fresh download
                // below.
                if (System.IO.File.Exists(filePath + filename + ".zip") || System.IO.File.Exists(filePath + filename + ".rfa"))
                {
                    if (Helper.ModifiedTimeControl(URL, filePath + filename + ".zip").Equals(2))
                    {
                        try
                        {
                            System.IO.File.Delete(filePath + filename + ".zip");
                        }
                        catch (Exception) { }
                        try
                        {
                            System.IO.File.Delete(filePath + filename + ".rfa");
                        }
                        catch (Exception) { }
                    }
                }
                // An existing zip skips the download. If only the .rfa is present, the package is
                // downloaded again.
                if (!System.IO.File.Exists(filePath + filename + ".zip"))
                {
                    System.Net.WebClient client = new System.Net.WebClient();
                    bool downloadFailed = false;
                    try
                    {
                        client.DownloadFile(URL, filePath + filename + ".zip");
                        client.Dispose();
                        // The old .rfa is deleted before extracting, because ExtractToDirectory
                        // throws when a target file already exists.
                        System.IO.File.Delete(filePath + filename + ".rfa");
                        System.IO.Compression.ZipFile.ExtractToDirectory(filePath + filename + ".zip", filePath);
                    }
                    catch
                    {
                        downloadFailed = true;
                        client.Dispose();
                    }
                    return downloadFailed;
                }
            }
            catch (Exception ex) { LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.")); }
            return false;
        }
        #endregion
    }
}
