/*
 * Runs a Revit ribbon command in one of two modes, chosen by InterfaceItems.ClickedButtonsName. In
 * Build mode it loads and activates fitting families for the selected product group, finds or
 * duplicates a rectangular duct type named after that group, and points its routing preferences at
 * those fittings, all inside one transaction, before opening a form. In any other mode the user
 * picks a placed element, which is checked and then opened for editing in a modal form. The
 * private helpers read the doc field, so Execute must set uiapp, uidoc and doc before it calls
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.UserForms;
using Newtonsoft.Json.Linq;

namespace Busbar_2025.Commands.App.UI;

/// <summary>
/// Manual transaction mode is what lets Execute open its own Transaction objects. With manual
/// regeneration, GetAndActivateFamilys has to call Regenerate itself after activating a symbol.
/// </summary>
[Transaction(TransactionMode.Manual)]
[Regeneration(RegenerationOption.Manual)]
public class Build : IExternalCommand
{
    #region  "Variables"
    /// <summary>
    /// Logs each accepted click, in either mode, before any model change starts.
    /// </summary>
    UsageCalculater click_calculator = new UsageCalculater();
    /// <summary>
    /// These fields are set in Execute, in both branches, and then read by the helper methods
    /// below; the document is also copied into the static App fields.
    /// </summary>
    private UIApplication? uiapp;
    private UIDocument? uidoc;
    private Document? doc;

    #endregion




    /// <summary>
    /// Every return path gives Result.Succeeded. Failures are reported through task dialogs, not
    /// through message or the result. If the document is not a project, the command does nothing.
    /// </summary>
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {


        if (Helper.DocumentIsRevitProject(commandData))
        {
            // The product group is read before the mode check, so both branches start from the
            // same Main_Group. The edit branch reads it again after the user picks an element.
            ProductStandarts.Main_Group = Helper.GetSelectedProductName();
            // Only an exact "Build" name takes the build path. Every other button name falls
            // through to the edit path in the else branch.
            if (InterfaceItems.ClickedButtonsName.Equals("Build"))
            {
                // The command goes on only when Helper.Query_of_User returns "1". Any other value
                // shows a message and opens a LoginForm.
                if (Helper.Query_of_User() == "1")
                {

                    click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email,
                        InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                        ProductStandarts.Main_Group,
                        ActiveProject.Id,
                        PlugIn_Info.Panel_Name);

                    // The rule group download happens before the document fields are set, and
                    // before the check for an open form.
                    Helper.Download_RoutingPreferenceRuleGroup(ProductStandarts.Main_Group);




                    uiapp = commandData.Application;
                    uidoc = uiapp.ActiveUIDocument;
                    doc = uidoc.Document;

                    Busbar_2025.App.doc = doc;
                    Busbar_2025.App.uiapp = uiapp;

                    // The build count is raised before the open-form check, so it goes up even
                    // when the form is already open and no build runs.
                    UI_Manager.IncreaseBuildCount();

                    // Groups whose name contains "KD" get their own UI refresh and button state.
                    // All other groups have every button enabled.
                    if (ProductStandarts.Main_Group.Contains("KD"))
                    {
                        UI_Manager.RefreshTextBoxesForKd();
                        UI_Manager.DisableUnnessearyButtonsForKd();
                    }
                    else
                    {
                        Buttons.DisableOrEnableAllButtons(true);
                    }

                    // Only one BusbarCombinationForm may be open at a time. A second click just
                    // shows the "Form already opened!" dialog.
                    if (System.Windows.Forms.Application.OpenForms.OfType<BusbarCombinationForm>().Count() == 0)
                    {
                        try
                        {
                            
                            // Called before the transaction starts, with the document passed in
                            // directly.
                            UnitType.SetDuctSizeMilimeters(doc);
                            using Transaction transaction = new Transaction(doc, "EditTypeAdded");
                            // Every model change below sits in this one transaction. An exception
                            // skips Commit, so disposing the started transaction at the end of the
                            // using scope rolls the changes back.
                            transaction.Start();

                            // Searches the product group list for the entry whose name equals
                            // Main_Group and whose status is "1".
                            foreach (var product in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
                            {
                                string productGroupName = product.Value<string>("product_group_name");
                                string status = product.Value<string>("status");
                                if (productGroupName != null && productGroupName.Equals(ProductStandarts.Main_Group) &&
                                    status == "1")
                                {
                                    var productId = product.Value<int>("id");

                                    // A fitting id that is missing or null becomes 0.
                                    // GetProductName turns 0 into null, and the IsNullOrEmpty
                                    // checks below then drop it. So a group with only elbow_id and
                                    // union_id set gives a two-item list.
                                    int elbowProductId = product.Value<int?>("elbow_id") ?? 0;
                                    int junctionProductId = product.Value<int?>("junction_id") ?? 0;
                                    int transitionProductId = product.Value<int?>("transition_id") ?? 0;
                                    int unionProductId = product.Value<int?>("union_id") ?? 0;

                                    string elbowName = GetProductName(elbowProductId);
                                    string junctionName = GetProductName(junctionProductId);
                                    string transitionName = GetProductName(transitionProductId);
                                    string unionName = GetProductName(unionProductId);

                                    // The list keeps the fixed order elbow, junction, transition,
                                    // union. Only names that resolved are included.
                                    List<string> values = new List<string>();
                                    if (!String.IsNullOrEmpty(elbowName)) values.Add(elbowName);
                                    if (!String.IsNullOrEmpty(junctionName)) values.Add(junctionName);
                                    if (!String.IsNullOrEmpty(transitionName)) values.Add(transitionName);
                                    if (!String.IsNullOrEmpty(unionName)) values.Add(unionName);


                                    // The folder path ends with a backslash, so
                                    // GetAndActivateFamilys can append "<name>.rfa" straight onto
                                    // it. It depends on the user name, the Revit version and the
                                    // product group name.
                                    var file = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" +
                                               Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + productGroupName + "\\Families\\";

                                    // The families are loaded and activated for every group,
                                    // including "KD" groups.
                                    var families = GetAndActivateFamilys(values, file);

                                    // For "KD" groups the work stops after the families are
                                    // loaded. No duct type is created and no routing rule is set.
                                    if (ProductStandarts.Main_Group.Contains("KD")) break;


                                    // Finds, or creates, a duct type named after the product
                                    // group. The result is stored where the forms can reach it.
                                    ProductFormSelectedValues.ProductType = ProductDublicate(productGroupName); 

                                    // A map value can be null when no loaded symbol has the
                                    // expected family name. FamilyEditTypeInputValues skips such
                                    // entries.
                                    var fittingMap = new Dictionary<RoutingPreferenceRuleGroupType, FamilySymbol>();

                                    if (!string.IsNullOrEmpty(elbowName))
                                        fittingMap[RoutingPreferenceRuleGroupType.Elbows] =
                                            families.FirstOrDefault(s => s.FamilyName == elbowName);

                                    if (!string.IsNullOrEmpty(junctionName))
                                        fittingMap[RoutingPreferenceRuleGroupType.Junctions] =
                                            families.FirstOrDefault(s => s.FamilyName == junctionName);

                                    if (!string.IsNullOrEmpty(transitionName))
                                        fittingMap[RoutingPreferenceRuleGroupType.Transitions] =
                                            families.FirstOrDefault(s => s.FamilyName == transitionName);

                                    if (!string.IsNullOrEmpty(unionName))
                                        fittingMap[RoutingPreferenceRuleGroupType.Unions] =
                                            families.FirstOrDefault(s => s.FamilyName == unionName);

                                    // Applies the mapped fittings as routing rules on the duct
                                    // type chosen above.
                                    FamilyEditTypeInputValues(
                                        fittingMap,
                                        ProductFormSelectedValues.ProductType
                                    );
                                    // Only the first active entry that matches is processed.
                                    break;
                                }
                            }

                            // Shared parameters and duct sizes are set up inside the same
                            // transaction. This happens even when no product group matched.
                            SharedParameters sharedParameters = new SharedParameters(doc, commandData);
                            sharedParameters.GenerateDefinitionGroup();
                            Helper.SetDuctSizes(doc);
                            Helper.UserLog();
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            // Any failure in the build steps is shown as full exception text. The
                            // form-opening code below still runs afterwards.
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                e.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }

                        // When ActiveProject.Name is empty, a project selection form opens instead
                        // of the busbar form.
                        if (ActiveProject.Name == "")
                        {
                            if (System.Windows.Forms.Application.OpenForms.OfType<UserProjectsForm>().Count() == 0)
                            {
                                UIApplication app = commandData.Application;
                                ExHandlerActiveProject handler = new ExHandlerActiveProject();
                                ExternalEvent exEvent = ExternalEvent.Create(handler);
                                UserProjectsForm frm = new UserProjectsForm(exEvent, app);
                                frm.Show();
                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                    Language.Query("Information"), Language.Query("Form already opened!"),
                                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            }
                        }
                        else
                        {
                            // Each form gets a fresh handler wrapped in an ExternalEvent, so the
                            // modeless form can ask Revit to run model changes later, in a valid
                            // API context.
                            UIApplication app = commandData.Application;
                            ExHandlerBusbar handler = new ExHandlerBusbar();
                            ExternalEvent exEvent = ExternalEvent.Create(handler);

                            BusbarCombinationForm form = new BusbarCombinationForm(exEvent, app);
                            form.Show();
                        }
                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                            Language.Query("Form already opened!"),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                        Language.Query("Please create LoginForm or Login"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    // The login form is shown modeless, and the command returns at once.
                    var form = new LoginForm();
                    form.Show();
                }
            }
            else
            {
                // The edit path sets the document fields before the login check, so they are set
                // even for a user who is refused.
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;

                Busbar_2025.App.doc = doc;
                Busbar_2025.App.uiapp = uiapp;
                if (Helper.Query_of_User() == "1")
                {
                    if (System.Windows.Forms.Application.OpenForms.OfType<BusbarCombinationForm>().Count() == 0)
                    {
                        try
                        {
                            click_calculator.ClickLog_R2(Busbar_2025.App.user_Informations.Email,
                        InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                        ProductStandarts.Main_Group,
                        ActiveProject.Id,
                        PlugIn_Info.Panel_Name);

                            using Transaction transaction = new Transaction(doc, "Edit Method");
                            // The transaction stays open while the user picks an element and while
                            // the modal edit form is shown.
                            transaction.Start();

                            Element el = null;
                            try
                            {
                                // PickObject throws when the user cancels. The catch then commits,
                                // el stays null, the branches below are skipped, and the method
                                // reaches its final return.
                                Reference selected = uidoc.Selection.PickObject(ObjectType.Element);
                                el = doc.GetElement(selected);
                            }
                            catch
                            {
                                transaction.Commit();
                            }

                            if (el != null)
                            {
                                // Elements that fail Helper.ElementControl get a message and no
                                // form. The transaction is still committed.
                                if (Helper.ElementControl(el))
                                {
                                    // The element must also match the current main product.
                                    // Otherwise the user is asked to select the right product
                                    // first.
                                    bool match = LineProps.MainProductMatch(doc, el);

                                    if (!match)
                                    {
                                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                        Language.Query("Please select the correct Main Product and then Edit the Busbar line !"),
                                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                                        transaction.Commit();
                                        return Result.Succeeded;
                                    }

                                    // The form is prefilled with values read from the picked
                                    // element. It receives that element and a second event for
                                    // changing the main product group.
                                    List<string> values = LineProps.EditFormValues(el);
                                    ProductStandarts.Main_Group = Helper.GetSelectedProductName();
                                    UIApplication app = commandData.Application;
                                    ExternalEvent exEvent = ExternalEvent.Create(new ExHandlerBusbar());
                                    ExternalEvent exEvent_ = ExternalEvent.Create(new ExHandlerChangeMainproductGroup());

                                    BusbarCombinationForm form =
                                        new BusbarCombinationForm(exEvent, exEvent_, app, values, el);
                                    // ShowDialog blocks until the user closes the form, so Commit
                                    // runs only after editing is done.
                                    form.ShowDialog();
                                    transaction.Commit();
                                    return Result.Succeeded;
                                }
                                else
                                {
                                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,
                                        Language.Query("Information"),
                                        Language.Query("Please Select an Elemenet which created by the VELVEREN Bubar PlugIn!"),
                                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                                    transaction.Commit();
                                    return Result.Succeeded;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The message adds the exception text under the selection hint, so
                            // failures other than a bad selection show here too.
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                                Language.Query("Please Select a Line which created by the VELVEREN Bubar PlugIn!") + Environment.NewLine + e.ToString(),
                                Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        }
                    }
                    else
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                            Language.Query("Form already opened!"),
                            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
                else
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                        Language.Query("Please create LoginForm or Login"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    var form = new LoginForm();
                    form.Show();
                }
            }
        }

        // Reached when the document is not a project, when a form or login dialog was shown, or
        // after the Build path ends.
        return Result.Succeeded;
    }

    /// <summary>
    /// Get product name by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private string GetProductName(int id)
    {
        // Ids of zero or below never exist in the product list, so they map straight to null.
        if (id <= 0) return null;

        // FirstOrDefault returns null when no product has this id, and the null-conditional on the
        // next line then returns null too.
        var product = ImportantJsons.busbar_products["Busbar_PlugIn_Products"]
            .FirstOrDefault(x => x.Value<int>("id") == id);

        return product?.Value<string>("product_name");
    }

    /// <summary>
    /// Ensure correct routing preferences of duct type
    /// </summary>
    /// <param name="fittingMap"></param>
    /// <param name="ductType"></param>
    private void FamilyEditTypeInputValues(
        Dictionary<RoutingPreferenceRuleGroupType, FamilySymbol> fittingMap,
        DuctType ductType)
    {
        try
        {
            // Every failure in this method is caught and ignored. A fitting that cannot be applied
            // leaves the duct type's rules for that group as they were.
            RoutingPreferenceManager manager = ductType.RoutingPreferenceManager;

            foreach (var kvp in fittingMap)
            {
                var groupType = kvp.Key;
                var symbol = kvp.Value;

                // This skips groups whose family was not found among the loaded symbols.
                if (symbol == null) continue;

                try
                {
                    // This matches by substring: it takes the first FamilySymbol in the document
                    // whose family name contains the mapped family's name. The id used may
                    // therefore belong to a different symbol than the mapped one.
                    var fittingType = new FilteredElementCollector(doc)
                        .OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                        .Where(xx => xx.FamilyName.Contains(symbol.FamilyName)).FirstOrDefault();

                    if (fittingType != null)
                    {
                        // The rule's description string is the name of the duct fitting category,
                        // as looked up through RevitElementCategories.
                        manager.AddRule(
                            groupType,
                            new RoutingPreferenceRule(
                                fittingType.Id,
                                RevitElementCategories.GetCategoryById(doc, ((int)BuiltInCategory.OST_DuctFitting).ToString()).Name.ToString()
                            )
                        );

                        // AddRule appends at the end. Removing index 0 numRules - 1 times leaves
                        // only the new rule: with two old rules plus the new one, numRules is 3,
                        // and two removals leave the appended rule.
                        var numRules = manager.GetNumberOfRules(groupType);
                        if (numRules > 1)
                        {
                            for (var i = 0; i < numRules - 1; i++)
                                manager.RemoveRule(groupType, 0);
                        }
                    }
                }
                catch
                {
                }
            }

            try
            {
                // Sets junctions to tees. A failure here is caught separately, so it doesn't undo
                // the rules already added.
                ductType.RoutingPreferenceManager.PreferredJunctionType = PreferredJunctionType.Tee;
            }
            catch { }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Find existing product or create new one when it not exist
    /// </summary>
    /// <param name="productName"></param>
    /// <returns></returns>
    private DuctType ProductDublicate(string productName)
    {
        // The first rectangular duct type is the default. If none of the names below match, it is
        // the template that gets duplicated. ElementAt(0) throws when no family name contains the
        // string Language.Query returns for "Rectangular".
        DuctType ductType = new FilteredElementCollector(doc)
            .OfClass(typeof(DuctType)).Cast<DuctType>()
            .Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(0);

        int length = new FilteredElementCollector(doc)
                .OfClass(typeof(DuctType)).Cast<DuctType>()
                .Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).Count();

        bool createNew = false;

        // Compares each rectangular type's Name exactly with productName. For example, with types
        // "A" and "B" and productName "B", the match is at i = 1 and that type is reused. With no
        // match, the first type is duplicated under productName.
        for (int i = 0; i < length; i++)
        {
            string itemName = new FilteredElementCollector(doc).OfClass(typeof(DuctType)).Cast<DuctType>()
                .Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(i).Name;

            if (itemName == productName)
            {
                ductType = new FilteredElementCollector(doc).OfClass(typeof(DuctType))
                    .Cast<DuctType>().Where(a => a.FamilyName.Contains(Language.Query("Rectangular"))).ElementAt(i);
                // Setting createNew to true here means a match was found, which skips the
                // duplication below.
                createNew = true;
                break;
            }
        }

        if (!createNew)
        {
            string dublicateName = productName;
            ductType = ductType.Duplicate(dublicateName) as DuctType;
        }

        return ductType;
    }

    /// <summary>
    /// Get and activate familys from app directory files
    /// </summary>
    /// <param name="familyName"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private List<FamilySymbol> GetAndActivateFamilys(List<string> familyName, string fileName)
    {
        List<FamilySymbol> families = new List<FamilySymbol>();

        for (int i = 0; i < familyName.Count; i++)
        {
            FamilySymbol familySymbol = null;
            // Each family is looked up by its "Standard" type first. Only when that is missing is
            // "<folder><name>.rfa" loaded.
            if (GetSymbol(doc, familyName[i], "Standard") == null)
            {
                // If the load returns no symbol, familySymbol stays null and this family is left
                // out of the list. That later gives a null entry in the fitting map.
                doc.LoadFamilySymbol(fileName + familyName[i] + ".rfa", "Standard",
                    new FamilyLoadingOverwriteOption(), out familySymbol);
            }
            else
            {
                familySymbol = GetSymbol(doc, familyName[i], "Standard");
            }

            if (familySymbol != null)
            {
                families.Add(familySymbol);
            }
        }

        foreach (var item in families)
        {
            // Each inactive symbol is activated and regenerated at once, because manual
            // regeneration mode would otherwise leave the activation unapplied.
            if (!item.IsActive)
            {
                item.Activate();
                doc.Regenerate();
            }
        }

        return families;
    }

    /// <summary>
    /// Get FamilySymbol By name
    /// </summary>
    /// <param name="document"></param>
    /// <param name="familyName"></param>
    /// <param name="symbolName"></param>
    /// <returns></returns>
    public FamilySymbol GetSymbol(Document document, string familyName, string symbolName)
    {
        // Scans every Family in the document. It returns the first type with the exact symbol name
        // in the first family with the exact family name.
        using (var families = new FilteredElementCollector(document).OfClass(typeof(Family)))
        {
            foreach (Family f in families)
            {
                if (f.Name == familyName)
                {
                    var symbolIds = f.GetFamilySymbolIds();
                    foreach (var symbolId in symbolIds)
                    {
                        var symbol = document.GetElement(symbolId) as FamilySymbol;
                        if (symbol.Name == symbolName)
                        {
                            return symbol;
                        }
                    }
                }
            }
        }

        // Null tells GetAndActivateFamilys that the family or its type is not in the document yet,
        // and must be loaded.
        return null;
    }
}
