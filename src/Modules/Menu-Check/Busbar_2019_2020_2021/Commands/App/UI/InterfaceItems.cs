/*
 * Revit ribbon commands for the busbar add-in, plus a helper that turns a GDI bitmap into a WPF
 * BitmapSource. BusbarSelection and Collapse only check that the active document is a project.
 * Build and the three link commands also require the user query to return "1"; otherwise they show
 * a message and open a login form. Build does most of the work: the shared
 * InterfaceItems.ClickedButtonsName picks its path. One path prepares the document in a single
 * transaction and opens the combination form for a new line; the other lets the user pick an
 * existing element and opens that form modally to edit it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Forms;
using Busbar_2019_2020_2021.UserForms;
using System;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Static holder for the name of the ribbon button behind the current command; Build reads it
    /// to choose between its build and edit paths.
    /// </summary>
    static class InterfaceItems
    {
        /// <summary>
        /// Starts empty, so until something assigns exactly "Build", Build.Execute takes the edit
        /// path. The name may contain line breaks, which Build replaces with spaces before logging
        /// a click.
        /// </summary>
        public static string ClickedButtonsName = string.Empty;
    }

    // Busbar Selection
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual), Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class BusbarSelection : IExternalCommand
    {
        /// <summary>
        /// Opens the selection form modelessly. The form gets an ExternalEvent wrapping
        /// ExHandlerGenericForm because a modeless form cannot call the Revit API directly and must
        /// raise the event to run API work. Nothing happens for non-project documents, and the
        /// command returns Succeeded either way.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                CombData.WhichOne = 2;
                UIApplication uiapp = commandData.Application;
                ExternalEvent exEvent = ExternalEvent.Create(new ExHandlerGenericForm());
                empty_form selectionForm = new empty_form(exEvent, uiapp, commandData);
                selectionForm.Show();
            }

            return Result.Succeeded;
        }
    }

    // Extra functions
    public static class BitmapSourceConverter
    {
        /// <summary>
        /// Wraps the bitmap's GDI handle in a BitmapSource that covers the whole image
        /// (Int32Rect.Empty selects the full area), using default size options.
        /// </summary>
        public static BitmapSource ConvertFromImage(System.Drawing.Bitmap image)
        {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(image.GetHbitmap(), IntPtr.Zero,
                    System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }

    // Edit Form
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual), Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class Build : IExternalCommand
    {
        /// <summary>
        /// Used only to send the click log for the button that ran Build, once per path.
        /// </summary>
        private UsageCalculater click_calculator = new UsageCalculater();
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;
        /// <summary>
        /// Returns Succeeded on every path, including a cancelled pick, a rejected element, a
        /// closed login prompt and errors that were shown in a dialog.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {                


                // Read before the branch, so the click log, the family data download and the KD
                // check all use the product name selected at the moment the button was pressed.
                ProductStandarts.Main_Group = Helper.GetSelectedProductName();
                // The comparison is exact and case-sensitive. Any other value, including the empty
                // default, leads to the edit path below.
                if (InterfaceItems.ClickedButtonsName.Equals("Build"))
                {

                    #region Login 
                    // The command goes on only when the user query returns "1"; any other result
                    // shows a message and opens a login form instead.
                    if (Helper.Query_of_User() == "1")
                    {
                        click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                        Helper.Download_RoutingPreferenceRuleGroup(ProductStandarts.Main_Group);
                        uiapp = commandData.Application;
                        uidoc = uiapp.ActiveUIDocument;
                        doc = uidoc.Document;
                        // The document and application are stored in App's static fields, so code
                        // outside this command can use the document that is active now.
                        Busbar_2019_2020_2021.App.doc = doc;
                        Busbar_2019_2020_2021.App.uiapp = uiapp;
                        UI_Manager.IncreaseBuildCount();
                        // Groups whose name contains "KD" get their own text-box refresh and
                        // button restrictions. Further down they also skip the duct type and
                        // routing rule setup. Every other group has all of its buttons enabled.
                        if (ProductStandarts.Main_Group.Contains("KD"))
                        {
                            UI_Manager.RefreshTextBoxesForKd();
                            UI_Manager.DisableUnnessearyButtonsForKd();
                        }
                        else
                        {
                            Buttons.DisableOrEnableAllButtons(true);
                        }
                        
                        // Counts the open BusbarCombinationForm instances so that only one can be
                        // open; a second click shows the already-opened message instead.
                        var formCount = System.Windows.Forms.Application.OpenForms.OfType<BusbarCombinationForm>().Count();
                        if (formCount == 0)
                        {
                            #region Main Code
                            try
                            {
                                UnitType.SetDuctSizeMilimeters(doc);
                                // One manual transaction covers family loading, duct type
                                // duplication, routing rules, shared parameters and duct sizes,
                                // and they are committed together. If any step throws, Commit is
                                // not reached and the catch shows the exception text.
                                Transaction tr = new Transaction(doc, "EditTypeAdded");
                                tr.Start();
                                #region set Line name
                                // Scans the product group table for the entry whose name equals
                                // the main group. An entry with a matching name but a status other
                                // than "1" is skipped and the scan goes on. The first active match
                                // is processed, then the loop breaks, so later entries with the
                                // same name are ignored.
                                foreach (var product_Group in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                                {
                                    string productGroupName = product_Group.Value<string>("product_group_name");
                                    string status = product_Group.Value<string>("status");
                                    if (productGroupName != null && productGroupName.Equals(ProductStandarts.Main_Group))
                                    {
                                        if (status == "1")
                                        {
                                            int id = product_Group.Value<int>("id");
                                            // A missing or null id becomes 0, which GetProductName
                                            // turns into null. For example, a group without a
                                            // union_id ends up with no union family and no union
                                            // rule.
                                            int elbowId = product_Group.Value<int?>("elbow_id") ?? 0;
                                            int junctionId = product_Group.Value<int?>("junction_id") ?? 0;
                                            int transitionId = product_Group.Value<int?>("transition_id") ?? 0;
                                            int unionId = product_Group.Value<int?>("union_id") ?? 0;

                                            string elbowName = GetProductName(elbowId);
                                            string junctionName = GetProductName(junctionId);
                                            string transitionName = GetProductName(transitionId);
                                            string unionName = GetProductName(unionId);

                                            // Only fittings whose id resolved to a non-empty
                                            // product name are loaded, in the order elbow,
                                            // junction, transition, union.
                                            List<string> _familyNames = new List<string>();
                                            if (!string.IsNullOrEmpty(elbowName)) _familyNames.Add(elbowName);
                                            if (!string.IsNullOrEmpty(junctionName)) _familyNames.Add(junctionName);
                                            if (!string.IsNullOrEmpty(transitionName)) _familyNames.Add(transitionName);
                                            if (!string.IsNullOrEmpty(unionName)) _familyNames.Add(unionName);

                                            // Family files are looked up in the user's Revit
                                            // add-ins folder for the running version, in a
                                            // subfolder named after the product group.
                                            // GetAndActivateFamilys adds each family name plus
                                            // ".rfa" to this folder path.
                                            string fileName = @"C:\Users\" + Busbar_2019_2020_2021.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2019_2020_2021.App.revitversion + @"\EAE Busbar\" + productGroupName + @"\Families\";

                                            List<FamilySymbol> SelectedFamilys = GetAndActivateFamilys(_familyNames, fileName);

                                            // Non-KD groups get a duct type named after the group,
                                            // with routing rules that point at the loaded
                                            // fittings; KD groups only load and activate the
                                            // families.
                                            if (!ProductStandarts.Main_Group.Contains("KD"))
                                            {
                                                // The duct type, found or newly duplicated, is kept
                                                // in ProductFormSelectedValues.ProductType and is
                                                // also the type whose routing rules are set next.
                                                ProductFormSelectedValues.ProductType = ProductDublicate(productGroupName);
                                                // Keyed by rule group, so each fitting kind has at
                                                // most one entry. FirstOrDefault leaves a null value
                                                // when that family failed to load, and
                                                // FamilyEditTypeInputValues skips such entries.
                                                Dictionary<RoutingPreferenceRuleGroupType, FamilySymbol> fittingMap = new Dictionary<RoutingPreferenceRuleGroupType, FamilySymbol>();
                                                if (!string.IsNullOrEmpty(elbowName)) fittingMap[RoutingPreferenceRuleGroupType.Elbows] = SelectedFamilys.FirstOrDefault(s => s.FamilyName == elbowName);
                                                if (!string.IsNullOrEmpty(junctionName)) fittingMap[RoutingPreferenceRuleGroupType.Junctions] = SelectedFamilys.FirstOrDefault(s => s.FamilyName == junctionName);
                                                if (!string.IsNullOrEmpty(transitionName)) fittingMap[RoutingPreferenceRuleGroupType.Transitions] = SelectedFamilys.FirstOrDefault(s => s.FamilyName == transitionName);
                                                if (!string.IsNullOrEmpty(unionName)) fittingMap[RoutingPreferenceRuleGroupType.Unions] = SelectedFamilys.FirstOrDefault(s => s.FamilyName == unionName);
                                                FamilyEditTypeInputValues(fittingMap, ProductFormSelectedValues.ProductType);
                                            }

                                            break;
                                        }
                                    }
                                }
                                #endregion
                                // Runs after the product group loop and still inside the
                                // transaction, whether or not an active matching group was found.
                                SharedParameters sharedParameters = new SharedParameters(doc, commandData);
                                sharedParameters.GenerateDefinitionGroup();
                                Helper.SetDuctSizes(doc);
                                Helper.UserLog();
                                tr.Commit();
                            }
                            catch (Exception ec)
                            {
                                // The dialog body is the full exception text, including the stack
                                // trace.
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ec.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }

                            // This check runs even after an exception was caught above. When
                            // ActiveProject.Name is empty, the user must first choose a project in
                            // UserProjectsForm, again limited to one open instance. Otherwise the
                            // combination form opens modelessly with an ExHandlerBusbar event.
                            if (ActiveProject.Name == "")
                            {
                                var projectformCount = System.Windows.Forms.Application.OpenForms.OfType<UserProjectsForm>().Count();
                                if (projectformCount == 0)
                                {
                                    UIApplication uiapp = commandData.Application;
                                    ExternalEvent exEvent = ExternalEvent.Create(new ExHandlerActiveProject());
                                    UserProjectsForm addprojectform = new UserProjectsForm(exEvent, uiapp);
                                    addprojectform.Show();
                                }
                                else
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                }
                            }
                            else
                            {
                                UIApplication uiapp = commandData.Application;
                                ExternalEvent exEvent = ExternalEvent.Create(new ExHandlerBusbar());
                                BusbarCombinationForm ahu_main_form = new BusbarCombinationForm(exEvent, uiapp);
                                ahu_main_form.Show();
                            }
                            #endregion
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }

                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create LoginForm or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        LoginForm loginForm = new LoginForm();
                        loginForm.Show();
                    }
                    #endregion
                }
                else
                {

                    #region Login
                    // Unlike the build path, the edit path stores the document and application
                    // before the login check, so they are set even when the user is not logged in.
                    uiapp = commandData.Application;
                    uidoc = uiapp.ActiveUIDocument;
                    doc = uidoc.Document;
                    Busbar_2019_2020_2021.App.doc = doc;
                    Busbar_2019_2020_2021.App.uiapp = uiapp;

                    if (Helper.Query_of_User() == "1")
                    {
                        var formCount = System.Windows.Forms.Application.OpenForms.OfType<BusbarCombinationForm>().Count();
                        if (formCount == 0)
                        {
                            try
                            {
                                // The click is logged before the pick, so it is recorded even if
                                // the user then cancels the selection.
                                click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
                                // The transaction is opened before the pick. It is committed on
                                // the cancelled-pick, main-product-mismatch, rejected-element and
                                // form-closed paths below.
                                Transaction tr = new Transaction(doc, "Edit Method");
                                tr.Start();
                                Element selectedElement = null;
                                #region User try-catch case
                                try
                                {
                                    // PickObject throws when the user cancels the pick, for
                                    // example with Esc. The catch commits the transaction and
                                    // leaves selectedElement null, so the command ends without any
                                    // message.
                                    selectedElement = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                                }
                                catch
                                {
                                    tr.Commit();
                                };
                               
                                #endregion
                                if(selectedElement != null)
                                {
                                    // When Helper.ElementControl rejects the picked element, the
                                    // user is asked to select an element created by the add-in and
                                    // the command ends.
                                    if (Helper.ElementControl(selectedElement))
                                    {
                                        // mainproductgroup match or not
                                        if (!LineProps.MainProductMatch(doc, selectedElement))
                                        {
                                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please select the correct Main Product and then Edit the Busbar line !"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                            tr.Commit();
                                            return Result.Succeeded;
                                        }

                                        // Values read from the picked element fill in the form.
                                        // The main group is read again after the match check, so
                                        // the form opens with the product selected now.
                                        List<string> _tempValues = LineProps.EditFormValues(selectedElement);
                                        ProductStandarts.Main_Group = Helper.GetSelectedProductName();
                                        UIApplication uiapp = commandData.Application;
                                        ExternalEvent exEvent = ExternalEvent.Create(new ExHandlerBusbar());
                                        ExternalEvent exEventMainProductGroup = ExternalEvent.Create(new ExHandlerChangeMainproductGroup());
                                        BusbarCombinationForm ahu_main_form = new BusbarCombinationForm(exEvent, exEventMainProductGroup, uiapp, _tempValues, selectedElement);
                                        // ShowDialog blocks until the form closes, so the
                                        // transaction commits only after editing ends. The form
                                        // gets two events, one for ExHandlerBusbar and one for
                                        // ExHandlerChangeMainproductGroup.
                                        ahu_main_form.ShowDialog();
                                        tr.Commit();
                                    }
                                    else
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select an Elemenet which created by the VELVEREN Bubar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                        tr.Commit();
                                        return Result.Succeeded;
                                    }
                                }
                                
                                
                            }
                            catch (Exception ec)
                            {
                                // Any other failure in the edit path shows the select-a-line
                                // message followed by the exception text.
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select a Line which created by the VELVEREN Bubar PlugIn!") + Environment.NewLine + ec.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }
                        }
                        else
                        {
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Form already opened!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }

                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create LoginForm or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        LoginForm loginForm = new LoginForm();
                        loginForm.Show();
                    }
                    #endregion
                }
            }

            return Result.Succeeded;
        }


        /// <summary>
        /// Maps a fitting id from a group entry to its product_name in the product table. An id of
        /// zero or less returns null without reading the table, and so does an id with no matching
        /// product. Callers treat null or empty as "no fitting of this kind".
        /// </summary>
        private string GetProductName(int id)
        {
            if (id <= 0) return null;

            var product = ImportantJsons.busbar_products["Busbar_PlugIn_Products"]
                .FirstOrDefault(x => x.Value<int>("id") == id);

            return product?.Value<string>("product_name");
        }



        /// <summary>
        /// For each fitting kind, puts one routing preference rule on the duct type, pointing at
        /// the loaded family, then sets tees as the preferred junction type. Each rule is tried on
        /// its own and its failure is ignored. The outer catch swallows any other exception, so
        /// this method never throws into the build transaction.
        /// </summary>
        private void FamilyEditTypeInputValues(Dictionary<RoutingPreferenceRuleGroupType, FamilySymbol> fittingMap, DuctType ductType)
        {
            try
            {
                RoutingPreferenceManager _routingPreferenceManager = ductType.RoutingPreferenceManager;

                foreach (var kvp in fittingMap)
                {
                    // A collector of every family symbol in the document, built again for each map
                    // entry.
                    var fittings = new FilteredElementCollector(doc)
                                       .OfClass(typeof(FamilySymbol))
                                       .Cast<FamilySymbol>();

                    RoutingPreferenceRuleGroupType routing = kvp.Key;
                    FamilySymbol symbol = kvp.Value;

                    // A null value comes from a fitting that failed to load. No rule is added for
                    // it, so any rules already in that group on the duct type are left as they
                    // are.
                    if (symbol == null) continue; // no rule if fitting selection not select
                    try
                    {
                        // The map's symbol is looked up again in the document by substring match
                        // on its family name, and the first symbol found is used.
                        var _family = (from FamilySymbol xx in fittings where xx.FamilyName.Contains(symbol.FamilyName) select xx).FirstOrDefault();

                        if (_family != null)
                        {
                            // The rule description is the name of the Duct Fittings category,
                            // looked up through RevitElementCategories.
                            _routingPreferenceManager.AddRule(routing, new RoutingPreferenceRule(_family.Id, RevitElementCategories.GetCategoryById(doc, ((int)BuiltInCategory.OST_DuctFitting).ToString()).Name.ToString()));
                            // AddRule without an index appends the new rule at the end of the
                            // group, so trimming from index 0 leaves only the newest rule. For
                            // example, with 2 existing rules the count becomes 3, index 0 is
                            // removed twice, and only the rule just added is left.
                            int numberOfRules = _routingPreferenceManager.GetNumberOfRules(routing);

                            if (numberOfRules > 1)
                            {
                                // Eğer kuralların sayısı 1'den fazlaysa, fazladan kuralları kaldır
                                for (int i = 0; i < numberOfRules - 1; i++)
                                {
                                    _routingPreferenceManager.RemoveRule(routing, 0);
                                }
                            }
                        }
                    }
                    catch{}
                }


                try
                {
                    // Set in its own try, so a failure here is swallowed without undoing the rules
                    // already added.
                    ductType.RoutingPreferenceManager.PreferredJunctionType = PreferredJunctionType.Tee;
                }
                catch{}
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Returns the rectangular duct type named productName, creating it if needed. Candidates
        /// are duct types whose family name contains the localized "Rectangular" text, and the
        /// first candidate is the fallback. Example: candidates "Default" and "Mitered" with
        /// product name "G1" give no name match, so "Default" is duplicated as "G1". A second build
        /// then finds "G1" and reuses it. ElementAt(0) throws when there is no candidate, and the
        /// exception reaches the catch dialog in Execute.
        /// </summary>
        private DuctType ProductDublicate(string productName)
        {
            DuctType ductType = new FilteredElementCollector(doc)
                .OfClass(typeof(DuctType))
                .Cast<DuctType>()
                .Where(a => (a.FamilyName).Contains(Language.Query("Rectangular")))
                .ElementAt(0);


            int howmanyProduct = new FilteredElementCollector(doc)
                .OfClass(typeof(DuctType))
                .Cast<DuctType>()
                .Where(a => (a.FamilyName).Contains(Language.Query("Rectangular"))).Count();

            bool pdriri = false;
            // Each pass runs the same filter again and takes the i-th candidate, stopping at the
            // first whose type name equals productName exactly.
            for (int i = 0; i < howmanyProduct; i++)
            {
                DuctType _ductType = new FilteredElementCollector(doc)
                .OfClass(typeof(DuctType))
                .Cast<DuctType>()
                .Where(a => (a.FamilyName).Contains(Language.Query("Rectangular")))
                .ElementAt(i);
                if (_ductType.Name == productName)
                {
                    ductType = new FilteredElementCollector(doc)
                .OfClass(typeof(DuctType))
                .Cast<DuctType>()
                .Where(a => (a.FamilyName).Contains(Language.Query("Rectangular")))
                .ElementAt(i);
                    pdriri = true;
                    break;
                }
            }

            if (!pdriri)
            {
                // Call the Duplicate method to create a copy of the selected Duct type
                string newTypeName = productName;
                // Duplicate needs the open transaction that Execute provides. The copy starts with
                // the fallback's properties and then gets its new routing rules from
                // FamilyEditTypeInputValues.
                ElementType newDuctType = ductType.Duplicate(newTypeName);
                ductType = newDuctType as DuctType;
            }

            return ductType;
        }

        /// <summary>
        /// Returns the "Standard" symbol of each named family, loading it from fileName + name +
        /// ".rfa" when the document has no such symbol yet. Names that neither exist nor load are
        /// left out, so the result can be shorter than the input and lose the position match with
        /// it. Each inactive symbol is then activated, with the document regenerated after each
        /// activation.
        /// </summary>
        private List<FamilySymbol> GetAndActivateFamilys(List<string> familyName, string fileName)
        {
            List<FamilySymbol> SelectedFamily = new List<FamilySymbol>();

            for (int i = 0; i < familyName.Count; i++)
            {
                FamilySymbol chosenFamilySymbol = null;

                // GetSymbol is called again in the else branch instead of reusing this result, so
                // an existing family is scanned for twice.
                if(GetSymbol(doc, familyName[i], "Standard") == null)
                {
                    // LoadFamilySymbol loads only the named symbol. The out value stays null if
                    // the file is missing or has no "Standard" type, and such names are dropped.
                    doc.LoadFamilySymbol(fileName + familyName[i] + ".rfa", "Standard", new FamilyLoadingOverwriteOption(), out chosenFamilySymbol);
                }
                else
                {
                    chosenFamilySymbol = GetSymbol(doc, familyName[i], "Standard");
                }
                
                if (chosenFamilySymbol != null)
                {
                    SelectedFamily.Add(chosenFamilySymbol);
                }
                               
            }


            foreach (FamilySymbol symbol in SelectedFamily)
            {
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                    doc.Regenerate();
                }
            }

            return SelectedFamily;
        }
        /// <summary>
        /// Scans every Family in the document for an exact, case-sensitive name match, then returns
        /// the first of its symbols whose name equals symbolName. It returns null when no family or
        /// no symbol matches. Both collectors are disposed when the method returns.
        /// </summary>
        public FamilySymbol GetSymbol(Document document, string familyName, string symbolName)
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                using (FilteredElementCollector families = collector.OfClass(typeof(Family)))
                {
                    foreach (Family family in families)
                    {
                        if (family.Name == familyName)
                        {
                            foreach (ElementId id in family.GetFamilySymbolIds())
                            {
                                FamilySymbol symbol = document.GetElement(id) as FamilySymbol;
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
        }
    }

    /// <summary>
    /// Collapse closes the add-in's interface through Helper.CloseInterface, passing
    /// CreateInterface.first_item; non-project documents are ignored.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual), Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    internal class Collapse : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData))
            {
                Helper.CloseInterface(CreateInterface.first_item);
            }

            return Result.Succeeded;
        }
    }

    // Help PDF
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual), Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class GoToPdf : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;

        /// <summary>
        /// Opens the guide link from PageLinks through the shell. The active document is stored in
        /// App.doc before the project check, so this happens for non-project documents too.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            PageLinks links = new PageLinks();


            
            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            Busbar_2019_2020_2021.App.doc = doc;
            if (Helper.DocumentIsRevitProject(commandData))
            {
                #region Login 
                if (Helper.Query_of_User() == "1")
                {
                    string url = PageLinks.GetUrlByEnum(PageLinks.BusbarPlugInLinks.Guide);
                    // UseShellExecute set to true lets the system open the URL with its registered
                    // handler instead of starting it as a program.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm loginForm = new LoginForm();
                    loginForm.Show();
                }
                #endregion

            }

            return Result.Succeeded;
        }
    }

    // Help Video
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual), Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class GoToVideo : IExternalCommand
    {
        private UIApplication uiapp;
        private UIDocument uidoc;
        private Document doc;

        /// <summary>
        /// Same flow as GoToPdf, but opens the video link.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            PageLinks links = new PageLinks();


            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;
            Busbar_2019_2020_2021.App.doc = doc;
            if (Helper.DocumentIsRevitProject(commandData))
            {
                #region Login 
                if (Helper.Query_of_User() == "1")
                {
                    string url = PageLinks.GetUrlByEnum(PageLinks.BusbarPlugInLinks.Video);
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    LoginForm loginForm = new LoginForm();
                    loginForm.Show();
                }
                #endregion

            }

            return Result.Succeeded;;
        }
    }

    // Go Web Page
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual), Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class GoWebPage : IExternalCommand
    {
        /// <summary>
        /// Checks only the user query, not whether the document is a project, and opens a fixed web
        /// page through Process.Start.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            #region Login 
            if (Helper.Query_of_User() == "1")
            {
                System.Diagnostics.Process.Start("https://www.vendor.example");
            }
            else
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please create account or Login"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                LoginForm loginForm = new LoginForm();
                loginForm.Show();
            }
            #endregion




            return Result.Succeeded;
        }
    }


}
