/*
 * Converts a selected Revit element into its counterpart in another busbar product group, chosen
 * by the group name given to the constructor. The constructor loads the shared JSON tables through
 * ImportantJsons, so it must run before Convert. When the element's "Product Number" maps to a
 * product in the target group, Convert places a family instance of that product at the element's
 * location point. InsertElement and DownladFile load or fetch that family. Otherwise, a duct of
 * our own is redrawn with a duplicated rectangular duct type, sized from the specification table,
 * and turned until its largest face normal matches the original. Any other family instance becomes
 * a flex pipe. Element creation and Regenerate calls need an open transaction from the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.Commands.App.UI;
using Newtonsoft.Json;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Fabrication;
using Autodesk.Revit.DB.Analysis;
using System.IO;


namespace Busbar_2019_2020_2021.Commands

{

    /// <summary>
    /// Holds one reference element and one target product group, so each conversion needs its own
    /// instance.
    /// </summary>
    public class BusbarConverter
    {

        /// <summary>
        /// Document in which every lookup, load, creation and rotation happens.
        /// </summary>
        Document doc;
        UIDocument uidoc;
        /// <summary>
        /// Element being converted. It is read but never changed, and its connector points also set
        /// the rotation axis of a converted duct.
        /// </summary>
        Autodesk.Revit.DB.Element refElement;
        /// <summary>
        /// Target product group name, matched exactly against "product_group_name" in the JSON
        /// tables and also used as a folder name under the add-in directory.
        /// </summary>
        string desiredMainProductName;

        /// <summary>
        /// Its UnitFactor scales the spec table's amper and width values to and from the element's
        /// parameter values.
        /// </summary>
        UnitType unitType;
        public BusbarConverter(Autodesk.Revit.DB.Document doc, UIDocument uidoc, Autodesk.Revit.DB.Element element, string desiredMainProductName)
        {
            this.doc = doc;
            this.uidoc = uidoc;
            refElement = element;
            this.desiredMainProductName = desiredMainProductName;

            unitType = new UnitType(this.doc);

            // Fills the static JSON tables read by GetNewProductName, ProductDublicate's caller
            // and the two specification lookups in Convert.
            ImportantJsons.GetInformations();
        }

        /// <summary>
        /// Returns the new element, or null when nothing was created. Exceptions are shown in a
        /// message box instead of being thrown, so a failure partway can still return an element
        /// that was created but not fully sized.
        /// </summary>
        public Autodesk.Revit.DB.Element Convert()
        {
            Autodesk.Revit.DB.Element convertedElement = null;
            try
            {
                // GetProductNumber gives null when the parameter is missing. GetNewProductName
                // gives an empty string when the target group has no product with this number, and
                // either case sends control to the duct/flex-pipe branch.
                string productNum = GetProductNumber(refElement);
                string newProductName = GetNewProductName(productNum);

                if (string.IsNullOrEmpty(productNum) || string.IsNullOrEmpty(newProductName))
                {
                    if (ElementIsDuct(refElement))
                    {
                        // Only elements that Helper accepts as ours are redrawn; other ducts fall
                        // through and the method returns null.
                        if (Helper.IsElementOurs(refElement))
                        {
                            DuctType outputDuctType = null;

                            // Only the group whose name matches and whose status is "1" prepares a
                            // duct type. If none matches, outputDuctType stays null, Duct.Create
                            // below throws, and the message box in the inner catch reports it.
                            foreach (Newtonsoft.Json.Linq.JToken productGroup in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                            {
                                if (productGroup["product_group_name"].ToString().Equals(desiredMainProductName))
                                {
                                    if (productGroup["status"].ToString().Equals("1"))
                                    {
                                        List<string> ListDownloadedFamilyNames = new List<string>();
                                        List<FamilySymbol> listOfDownloadedFamilies = new List<FamilySymbol>();

                                        // Lists every file in the per-user add-in folder for this
                                        // Revit version and group. Only the last path segment of
                                        // each is kept, and the folder path ending in a backslash
                                        // is passed along so the two can be joined again when
                                        // loading.
                                        string[] downloadedFamilyNames = Directory.GetFiles(@"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\" + productGroup["product_group_name"].ToString());
                                        string fileName = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\" + productGroup["product_group_name"].ToString() + "\\";

                                        foreach (var downloadedFamilyName in downloadedFamilyNames)
                                        {
                                            ListDownloadedFamilyNames.Add(downloadedFamilyName.Split('\\').Last());
                                        }

                                        listOfDownloadedFamilies.AddRange(GetAndActivateFamilys(ListDownloadedFamilyNames, fileName));

                                        // Reuses a rectangular duct type already named after the
                                        // group, or duplicates one under that name.
                                        outputDuctType = ProductDublicate(productGroup["product_group_name"].ToString());

                                        // Points the duct type's routing rules at the loaded
                                        // fitting families, in the order in which the files were
                                        // listed.
                                        FamilyEditTypeInputValues(listOfDownloadedFamilies, outputDuctType);

                                        break;
                                    }
                                }
                            }


                            try
                            {
                                List<XYZ> points = LineProps.ElementConnectorPoints(refElement);

                                // The first duct system element found is used as the system type
                                // id for Duct.Create.
                                List<ElementId> elementId_DuctType = new FilteredElementCollector(doc)
                                            .OfCategory(BuiltInCategory.OST_DuctSystem)
                                            .ToElementIds().ToList();

                                ElementId typeId = elementId_DuctType.FirstOrDefault<ElementId>();

                                Autodesk.Revit.DB.Level level = GetRefElementsLevel(doc, refElement);

                                // The new duct runs between the first and last connector points of
                                // the reference element.
                                convertedElement = Duct.Create(doc, typeId, outputDuctType.Id, level.Id, points.First(), points.Last());

                                double ductWidth = refElement.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsDouble();
                                double ductDepth = refElement.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsDouble();
                                string productGroupName = refElement.Name;
                                int productMaterial = LineProps.GetParmeterValue<int>(doc, refElement, "EL_BusbarMaterial");
                                double productAmper = LineProps.GetParmeterValue<double>(doc, refElement, "EL_NominalCurrent");
                                int productBusbarCode = LineProps.GetParmeterValue<int>(doc, refElement, "EL_NominalCurrentCode");

                                // Search key in fixed order: group name, material text, amper as
                                // text, busbar code. The spec loop compares exactly these four
                                // positions with the JSON fields "product_group_name", "material",
                                // "amper" and "busbar_code".
                                List<string> getProductSpesificationProperties = new List<string>();
                                getProductSpesificationProperties.Add(productGroupName);
                                getProductSpesificationProperties.Add(Material(productMaterial));
                                // The amper is multiplied by UnitFactor and turned into text with
                                // the current culture's formatting. It must equal the "amper"
                                // string exactly, so 1000 matches "1000" but not "1000.0".
                                getProductSpesificationProperties.Add((productAmper * unitType.UnitFactor).ToString());
                                getProductSpesificationProperties.Add(productBusbarCode.ToString());

                                List<double> inputValues = new List<double>();

                                foreach (Newtonsoft.Json.Linq.JToken newProductSpecification in ImportantJsons.productSpecifications["Busbar_PlugIn_Specifications"])
                                {
                                    if (newProductSpecification["product_group_name"].ToString().Equals(getProductSpesificationProperties[0])
                                        && newProductSpecification["material"].ToString().Equals(getProductSpesificationProperties[1].ToString())
                                        && newProductSpecification["amper"].ToString().Equals(getProductSpesificationProperties[2].ToString())
                                        && newProductSpecification["busbar_code"].ToString().Equals(getProductSpesificationProperties[3].ToString()))
                                    {
                                        // The "width" field holds two numbers joined by '-'. For
                                        // example, "120-60" with a UnitFactor of 2 adds 60 and
                                        // then 30.
                                        string[] width = newProductSpecification["width"].ToString().Split('-');

                                        inputValues.Add((double.Parse(width[0]) / unitType.UnitFactor));
                                        inputValues.Add((double.Parse(width[1]) / unitType.UnitFactor));

                                        break;
                                    }
                                }

                                // If the original width is not the first spec value, within
                                // 0.0001, the original was drawn with its two sizes swapped, so
                                // the new sizes are swapped too. With no matching spec,
                                // inputValues is empty, First throws and the catch below reports
                                // it.
                                bool directionChanged = false;

                                if (Math.Abs(ductWidth - inputValues.First()) > 0.0001)
                                {
                                    directionChanged = true;
                                }

                                getProductSpesificationProperties.Clear();
                                inputValues.Clear();

                                // The second lookup uses the target group and the material, amper
                                // and code picked in the product form. The amper is divided here
                                // and multiplied back when the key is built, so the key carries
                                // the form's value.
                                productGroupName = desiredMainProductName;
                                productMaterial = ProductFormSelectedValues.ProductMaterial;
                                productAmper = ProductFormSelectedValues.ProductAmper / unitType.UnitFactor;
                                productBusbarCode = ProductFormSelectedValues.ProductBusbarCode;

                                getProductSpesificationProperties.Add(productGroupName);
                                getProductSpesificationProperties.Add(Material(productMaterial));
                                getProductSpesificationProperties.Add((productAmper * unitType.UnitFactor).ToString());
                                getProductSpesificationProperties.Add(productBusbarCode.ToString());


                                foreach (Newtonsoft.Json.Linq.JToken newProductSpecification in ImportantJsons.productSpecifications["Busbar_PlugIn_Specifications"])
                                {
                                    if (newProductSpecification["product_group_name"].ToString().Equals(getProductSpesificationProperties[0])
                                        && newProductSpecification["material"].ToString().Equals(getProductSpesificationProperties[1].ToString())
                                        && newProductSpecification["amper"].ToString().Equals(getProductSpesificationProperties[2].ToString())
                                        && newProductSpecification["busbar_code"].ToString().Equals(getProductSpesificationProperties[3].ToString()))
                                    {
                                        string[] width = newProductSpecification["width"].ToString().Split('-');

                                        // Swapped order keeps the new duct's orientation the same
                                        // as the original's. For "120-60" and a factor of 2, width
                                        // becomes 30 and height 60.
                                        if (directionChanged)
                                        {
                                            inputValues.Add((double.Parse(width[1]) / unitType.UnitFactor));
                                            inputValues.Add((double.Parse(width[0]) / unitType.UnitFactor));
                                        }
                                        else
                                        {
                                            inputValues.Add((double.Parse(width[0]) / unitType.UnitFactor));
                                            inputValues.Add((double.Parse(width[1]) / unitType.UnitFactor));
                                        }

                                        break;
                                    }
                                }

                                // Index 0 always goes to width and index 1 to height, whatever
                                // order the list was filled in.
                                convertedElement.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).Set(inputValues[0]);
                                convertedElement.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).Set(inputValues[1]);



                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                            }

                            // Regenerate so the new duct's geometry reflects its set size before
                            // its faces are measured.
                            doc.Regenerate();

                            XYZ refFaceNormal = GetBiggestFaceOfDuct(refElement);
                            XYZ convElementFaceNormal = GetBiggestFaceOfDuct(convertedElement);

                            // Compares the normals of the largest planar faces. If they differ,
                            // the new duct is turned about the reference element's connector line
                            // by the angle between them.
                            if (!refFaceNormal.IsAlmostEqualTo(convElementFaceNormal))
                            {
                                double angle = refFaceNormal.AngleTo(convElementFaceNormal);
                                List<XYZ> convElementPoints = LineProps.ElementConnectorPoints(refElement);
                                Autodesk.Revit.DB.Line rotationAxis = Autodesk.Revit.DB.Line.CreateBound(convElementPoints.First(), convElementPoints.Last());
                                ElementTransformUtils.RotateElement(doc, convertedElement.Id, rotationAxis, angle);
                                doc.Regenerate();
                                convElementFaceNormal = GetBiggestFaceOfDuct(convertedElement);

                                // Sum of all six normal components. It is zero when the two
                                // normals point exactly opposite each other, for example (0,0,1)
                                // and (0,0,-1).
                                double control1 = SumXYZ(refFaceNormal) + SumXYZ(convElementFaceNormal);
                                // Near-zero sums such as 1E-17 print in exponent notation with "E"
                                // and are treated as exactly zero.
                                if (control1.ToString().Contains("E"))
                                {
                                    control1 = 0;
                                }

                                if (!refFaceNormal.IsAlmostEqualTo(convElementFaceNormal))
                                {
                                    // If the first turn went the wrong way and the normals are not
                                    // opposite, turning by -2 times the angle gives a net turn of
                                    // minus the angle. A zero sum leaves the duct as already
                                    // turned.
                                    if (!control1.Equals(0))
                                    {
                                        ElementTransformUtils.RotateElement(doc, convertedElement.Id, rotationAxis, ((-2) * angle));
                                        doc.Regenerate();
                                        System.Threading.Thread.Sleep(100);
                                        doc.Regenerate();
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // A reference that is not a FamilyInstance throws on this cast and is
                        // reported by the outer catch.
                        string convertElementName = ((FamilyInstance)refElement).Symbol.FamilyName;
                        string productGroup = LineProps.GetParmeterValue<string>(doc, refElement, "G_ProductGroup");

                        if (!string.IsNullOrEmpty(convertElementName))
                        {
                            // Family instances of our own are replaced by a flex pipe between
                            // their end connectors, using their D_Width and D_Height values.
                            if (!string.IsNullOrEmpty(productGroup) && Helper.IsElementOurs(productGroup))
                            {
                                List<XYZ> points = LineProps.ElementConnectorPoints(refElement);
                                double width = LineProps.GetParmeterValue<double>(doc, refElement, "D_Width");
                                double height = LineProps.GetParmeterValue<double>(doc, refElement, "D_Height");

                                convertedElement = LineProps.CreateFlexPipe(doc, points.First(), points.Last(), width, height);
                            }
                        }
                    }

                }
                else
                {
                    try
                    {
                        // Only point-based elements have a LocationPoint. For others this is null,
                        // and reading Point throws into the catch below.
                        Autodesk.Revit.DB.LocationPoint locationPoint = refElement.Location as Autodesk.Revit.DB.LocationPoint;

                        Autodesk.Revit.DB.Transform transform = Autodesk.Revit.DB.Transform.Identity;
                        transform.Origin = locationPoint.Point;

                        // Always asks for the "Standard" type of the product's family, loading or
                        // downloading the family first if the document lacks it.
                        Autodesk.Revit.DB.FamilySymbol fs = InsertElement(doc, newProductName, "Standard", desiredMainProductName);
                        // Revit refuses to place an instance of an inactive symbol, so it is
                        // activated first.
                        if (!fs.IsActive)
                        {
                            fs.Activate();
                        }

                        convertedElement = doc.Create.NewFamilyInstance(transform.Origin, fs, GetRefElementsLevel(doc, refElement), StructuralType.NonStructural);

                        doc.Regenerate();
                    }

                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return convertedElement;
        }
        /// <summary>
        /// Used only as the zero test in the rotation check of Convert.
        /// </summary>
        private double SumXYZ(XYZ point)
        {
            return point.X + point.Y + point.Z;
        }
        /// <summary>
        /// Maps the EL_BusbarMaterial code to the spec table's "material" text. 1 gives Aluminium,
        /// and any other value, including 0, gives Copper.
        /// </summary>
        private string Material(int materialNumber)
        {
            if (materialNumber.Equals(1))
            {
                return "Aluminium";
            }
            else
            {
                return "Copper";
            }
        }
        /// <summary>
        /// Returns the normal of the largest-area face across all solids in the default geometry.
        /// It gives null when that face is not planar, when there is no solid, or when an error
        /// occurs. Ties keep the first face found, because the area test is strict.
        /// </summary>
        public XYZ GetBiggestFaceOfDuct(Autodesk.Revit.DB.Element element)
        {
            List<Autodesk.Revit.DB.Face> allFaces = new List<Autodesk.Revit.DB.Face>();
            try
            {
                Autodesk.Revit.DB.Options geometryOptions = new Options();
                GeometryElement geometryElement = element.get_Geometry(geometryOptions);
                Autodesk.Revit.DB.Face myFace = null;
                double myArea = 0;

                foreach (GeometryObject geometryObject in geometryElement)
                {
                    Autodesk.Revit.DB.Solid solid = geometryObject as Autodesk.Revit.DB.Solid;
                    if (solid != null)
                    {
                        foreach (Autodesk.Revit.DB.Face face in solid.Faces)
                        {
                            bool check = allFaces.Any(f => Math.Abs(f.Area - face.Area) < 0.0001);
                            if (!check)
                            {
                                allFaces.Add(face);
                            }

                            double area = face.Area;
                            if (area > myArea)
                            {
                                myArea = area;
                                myFace = face;
                            }
                        }
                    }
                }
                allFaces = allFaces.OrderByDescending(f => f.Area).ToList();

                PlanarFace pf = myFace as PlanarFace;
                XYZ target;
                if (pf != null)
                {
                    target = pf.FaceNormal;
                }
                else
                {
                    target = null;
                }
                return target;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }


        /// <summary>
        /// Finds a family by exact name, then a type in it by exact name. Returns the first match,
        /// or null if either name is absent.
        /// </summary>
        public FamilySymbol GetSymbol(Autodesk.Revit.DB.Document document, string familyName, string symbolName)
        {
            using (FilteredElementCollector ductFamilies = new FilteredElementCollector(document))
            {
                using (FilteredElementCollector ductElements = ductFamilies.OfClass(typeof(Family)))

                    foreach (Family family in ductElements)
                    {
                        if (family.Name == familyName)
                        {
                            // If the family was found, bind out a symbol
                            foreach (ElementId eleId in family.GetFamilySymbolIds())
                            {
                                FamilySymbol symbol = document.GetElement(eleId) as FamilySymbol;
                                if (symbol.Name == symbolName)
                                {
                                    return symbol;
                                }
                            }
                        }
                    }
            }
            return null;
        }

        /// <summary>
        /// Ensures the "Standard" type of each listed family file is in the document and active.
        /// Returns the types in file order and skips any that could not be loaded.
        /// </summary>
        private List<FamilySymbol> GetAndActivateFamilys(List<string> familyName, string fileName)
        {
            List<FamilySymbol> list = new List<FamilySymbol>();

            for (int i = 0; i < familyName.Count; i++)
            {
                FamilySymbol tagType = null;

                // The family name is the text before the first '.', so "Elbow.rfa" looks up the
                // family "Elbow".
                if (GetSymbol(doc, familyName[i].Split('.').First(), "Standard") == null)
                {
                    // Loads with an overwrite option. If the file lacks a "Standard" type, tagType
                    // stays null and the entry is skipped below.
                    doc.LoadFamilySymbol(fileName + familyName[i], "Standard", new FamilyLoadingOverwriteOption(), out tagType);
                }
                else
                {
                    tagType = GetSymbol(doc, familyName[i].Split('.').First(), "Standard");
                }

                if (tagType != null)
                {
                    list.Add(tagType);
                }
            }

            foreach (var item in list)
            {
                // Each activation is followed by a Regenerate before the next symbol is handled.
                if (item.IsActive == false)
                {
                    item.Activate();
                    doc.Regenerate();
                }
            }

            return list;
        }

        /// <summary>
        /// Adds one routing rule per symbol from index 1 onward. Symbol 1 goes to Elbows, 2 to
        /// Junctions, 3 to Transitions, 4 to Unions and 5 to Caps. Symbol 0 is not used. Errors on
        /// any one symbol, including an index past Caps, are swallowed, and the loop goes on.
        /// </summary>
        private void FamilyEditTypeInputValues(List<FamilySymbol> familySymbols, DuctType ductType)
        {
            try
            {
                List<RoutingPreferenceRuleGroupType> routinTypes = new List<RoutingPreferenceRuleGroupType>()
                    { RoutingPreferenceRuleGroupType.Elbows,
                        RoutingPreferenceRuleGroupType.Junctions,
                        RoutingPreferenceRuleGroupType.Transitions,
                        RoutingPreferenceRuleGroupType.Unions,
                        RoutingPreferenceRuleGroupType.Caps};

                for (int i = 1; i < familySymbols.Count; i++)
                {
                    try
                    {
                        // Takes the first symbol in the document whose family name contains the
                        // target family name, so this is a substring match, not an equality match.
                        var elementType = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                            .Where(xx => xx.FamilyName.Contains(familySymbols[i].FamilyName)).FirstOrDefault();

                        RoutingPreferenceManager routingPreferenceManager = ductType.RoutingPreferenceManager;

                        // The rule's description is the name of the duct fitting category, looked
                        // up by its built-in id through RevitElementCategories.
                        routingPreferenceManager.AddRule(routinTypes[i - 1], new RoutingPreferenceRule(elementType.Id, RevitElementCategories.GetCategoryById(doc, ((int)BuiltInCategory.OST_DuctFitting).ToString()).Name.ToString()));

                        var test = routingPreferenceManager.GetNumberOfRules(routinTypes[i - 1]);

                        // AddRule appends to the end, so removing index 0 count-1 times leaves
                        // only the rule just added. For example, three old rules plus one new one
                        // means three removals.
                        if (test > 1)
                        {
                            for (int j = 0; j < test - 1; j++)
                            {
                                routingPreferenceManager.RemoveRule(routinTypes[i - 1], 0);
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }
                }

                try
                {
                    // Tee junctions are preferred. Any error setting this is ignored.
                    ductType.RoutingPreferenceManager.PreferredJunctionType = PreferredJunctionType.Tee;
                }
                catch { }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Returns the duct type of the localized "Rectangular" family whose name equals
        /// productName. Otherwise it duplicates the first such type under that name. ElementAt(0)
        /// throws when the document has no rectangular duct type.
        /// </summary>
        private DuctType ProductDublicate(string productName)
        {
            DuctType outputDuctType =
                    new FilteredElementCollector(doc)
                    .OfClass(typeof(DuctType))
                    .Cast<DuctType>()
                    .Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(0);

            int totalDuctTypeCount =
                    new FilteredElementCollector(doc)
                        .OfClass(typeof(DuctType))
                        .Cast<DuctType>()
                        .Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).Count();

            bool elementExists = false;

            for (int i = 0; i < totalDuctTypeCount; i++)
            {
                DuctType ductType = new FilteredElementCollector(doc)
                    .OfClass(typeof(DuctType))
                    .Cast<DuctType>()
                    .Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(i);

                if (ductType.Name == productName)
                {
                    outputDuctType = new FilteredElementCollector(doc)
                    .OfClass(typeof(DuctType))
                    .Cast<DuctType>()
                    .Where(a => a.FamilyName.Contains(Language.Query("Rectangular")))
                    .ElementAt(i);

                    elementExists = true;
                    break;
                }
            }

            // Duplicate makes a new type only when no existing type has this exact name, so
            // repeated conversions reuse the same type.
            if (!elementExists)
            {
                string yeniTema = productName;

                outputDuctType = outputDuctType.Duplicate(yeniTema) as DuctType;
            }

            return outputDuctType;
        }
        private bool ElementIsDuct(Autodesk.Revit.DB.Element element)
        {

            if (element is Autodesk.Revit.DB.Mechanical.Duct)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Family instances use their LevelId. Other elements use the parameter named "Reference
        /// Level". Returns null when neither gives a level or when an error occurs.
        /// </summary>
        private Autodesk.Revit.DB.Level GetRefElementsLevel(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element element)
        {
            Autodesk.Revit.DB.Level refElementsLevel = null;
            try
            {
                if (element is FamilyInstance)
                {
                    refElementsLevel = doc.GetElement(element.LevelId) as Autodesk.Revit.DB.Level;
                }
                else
                {
                    Parameter parameter = element.LookupParameter("Reference Level");

                    if (parameter != null)
                    {
                        ElementId levelId = parameter.AsElementId();
                        refElementsLevel = doc.GetElement(levelId) as Autodesk.Revit.DB.Level;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                refElementsLevel = null;
            }

            return refElementsLevel;
        }

        /// <summary>
        /// Two steps: find the target group's id by its exact name, then find the first product
        /// with that group id and this productNumber. Returns an empty string when either step
        /// finds nothing.
        /// </summary>
        private string GetNewProductName(string productNumber)
        {
            string outputProductName = string.Empty;

            string mainProductGroupId = string.Empty;

            foreach (Newtonsoft.Json.Linq.JToken productGroup in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (productGroup["product_group_name"].ToString() == desiredMainProductName)
                {
                    mainProductGroupId = productGroup["id"].ToString();
                    break;
                }
            }

            foreach (Newtonsoft.Json.Linq.JToken product in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                if (product["products_group_id"].ToString() == mainProductGroupId)
                {
                    if (product["productNumber"].ToString().Equals(productNumber))
                    {
                        outputProductName = product["product_name"].ToString();
                        break;
                    }
                }
            }

            return outputProductName;
        }
        /// <summary>
        /// A missing parameter makes AsString throw and gives null here. A parameter that is
        /// present but empty can also give null or empty, and Convert treats both alike.
        /// </summary>
        private string GetProductNumber(Autodesk.Revit.DB.Element element)
        {
            string outputString = string.Empty;

            try
            {
                outputString = element.LookupParameter("Product Number").AsString();
            }
            catch
            {
                outputString = null;
            }

            return outputString;

        }
        /// <summary>
        /// Returns the family symbol with the given family and type name, loading it from the
        /// group's Families folder or, after a failed download, from any .rfa in the group folder.
        /// The result travels through ElbowElements.family. Returns null when no symbol was found.
        /// </summary>
        private FamilySymbol InsertElement(Autodesk.Revit.DB.Document doc, string familyname, string family_symbolname,string newPrGroupName)
        {
            bool checkUsage = false;

            // Downloads only when the document lacks the symbol. checkUsage becomes true only if
            // the download or extraction threw.
            if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
            {
                checkUsage = DownladFile(familyname, newPrGroupName);

            }

            #region variables
            ElbowElements.ClearAll();
            UsageCalculater usage;
            #endregion


            // Normal path: load the extracted .rfa from the Families folder, or reuse the symbol
            // if it is already present. Load errors are swallowed and leave the shared field as it
            // was.
            if (!checkUsage)
            {

                string fileName = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\" + newPrGroupName + @"\Families\" + familyname + ".rfa";

                try
                {
                    if (Helper.GetSymbol(doc, familyname, family_symbolname) == null)
                    {
                        doc.LoadFamilySymbol(fileName, family_symbolname, out ElbowElements.family);
                    }
                    else
                    {

                        ElbowElements.family = Helper.GetSymbol(doc, familyname, family_symbolname);

                    }
                }
                catch
                {

                }
            }
            else
            {
                // Fallback path after a failed download: load every .rfa in the group folder that
                // is not yet in the document. Then look up the requested family by name.
                string fileName = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\" + newPrGroupName;

                string[] downloadedFileNames = Directory.GetFiles(fileName, "*.rfa");

                foreach (string downloadedFileName in downloadedFileNames)
                {
                    if (Helper.IsFamilyExist(doc, downloadedFileName))
                    {
                        continue;
                    }

                    try
                    {
                        string famName = System.IO.Path.GetFileNameWithoutExtension(downloadedFileName);

                        if (Helper.GetSymbol(doc, famName, family_symbolname) == null)
                        {
                            doc.LoadFamilySymbol(downloadedFileName, family_symbolname, out ElbowElements.family);
                        }
                        else
                        {
                            ElbowElements.family = Helper.GetSymbol(doc, famName, family_symbolname);
                        }
                    }
                    catch
                    {

                    }
                }

                ElbowElements.family = Helper.GetSymbol(doc, familyname, family_symbolname);
            }

            // A usage record with the family name is written whether or not a symbol was found.
            usage = new UsageCalculater();
            usage.InsertElementLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name, familyname);
            if (ElbowElements.family != null)
            {
                return ElbowElements.family;
            }



            return null;
        }


        /// <summary>
        /// Fetches "&lt;family&gt;.zip" into the group's Families folder and extracts it there.
        /// Returns true only when the download or extraction threw, and false in every other case,
        /// including when a zip was already present.
        /// </summary>
        private bool DownladFile(string filename, string changedMainPrName)
        {
            try
            {
                string url = @"https://busbar-families.example/busbar/structures/families/all_families/" + filename + ".zip";

                string outputHub = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\" + changedMainPrName + @"\Families\";
                // If a local zip or rfa exists and Helper.ModifiedTimeControl returns 2 for it
                // against the URL, both files are deleted so that a fresh copy is fetched. Delete
                // errors are ignored.
                if (System.IO.File.Exists(outputHub + filename + ".zip") || System.IO.File.Exists(outputHub + filename + ".rfa"))
                {
                    if (Helper.ModifiedTimeControl(url, outputHub + filename + ".zip").Equals(2))
                    {
                        try { System.IO.File.Delete(outputHub + filename + ".zip"); } catch (Exception) { }
                        try { System.IO.File.Delete(outputHub + filename + ".rfa"); } catch (Exception) { }
                    }
                }

                // Only a missing zip triggers a download. An extracted .rfa on its own does not
                // stop it.
                if (!File.Exists(outputHub + filename + ".zip"))
                {


                    WebClient MyWebClient = new WebClient();
                    bool internetFailure = false;
                    try
                    {
                        MyWebClient.DownloadFile(url, outputHub + filename + ".zip");
                        MyWebClient.Dispose();
                        System.IO.Compression.ZipFile.ExtractToDirectory(outputHub + filename + ".zip", outputHub);


                    }
                    catch
                    {
                        internetFailure = true;
                        MyWebClient.Dispose();
                    }
                    return internetFailure;
                }


            }
            catch (Exception ex)
            {

                // Errors outside the download attempt go to an information task dialog, and the
                // method then returns false.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

            }
            return false;
        }



    }
}
