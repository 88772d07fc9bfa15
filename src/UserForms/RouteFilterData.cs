/*
 * Applies a colour view filter to a Revit document when an external event fires, using the request
 * the form stored in RouteFilterData. Inside one transaction the handler finds or creates a named
 * parameter filter over eight duct and electrical categories. It resolves the parameter id and
 * sets one string rule from the chosen condition. It then adds the filter with a solid-fill colour
 * override to the selected view, or to every non-template plan, ceiling, section, 3D and elevation
 * view. Optionally it writes the filter value onto elements connected to a base element, and any
 * exception rolls the whole transaction back.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Linq;
using Busbar_2025.Commands;

namespace Busbar_2025.UserForms
{
    /// <summary>
    /// The form fills this and Execute reads it; Color is converted to a Revit colour from its R, G
    /// and B only, so any alpha is dropped.
    /// </summary>
    public class RouteFilterData
    {
        public View SelectedView { get; set; }
        public string ParameterName { get; set; }
        public string Condition { get; set; }
        public string Value { get; set; }
        public System.Drawing.Color Color { get; set; }
        public string FilterName { get; set; }
        public bool ApplyToConnected { get; set; }
        /// <summary>
        /// When true, SelectedView is not itself used to pick views, though Execute still returns
        /// early if it is null.
        /// </summary>
        public bool ApplyToAllViews { get; set; }
        /// <summary>
        /// Only read when ApplyToConnected is true; a null value skips the connected-element
        /// update.
        /// </summary>
        public Element BaseElement { get; set; }
    }

    /// <summary>
    /// Revit runs Execute on its API thread when the paired ExternalEvent is raised, so Form must
    /// be assigned before raising it.
    /// </summary>
    public class RouteFilterEventHandler : IExternalEventHandler
    {
        public RouteFilterForm Form { get; set; }

        public void Execute(UIApplication app)
        {
            if (Form == null)
            {
                TaskDialog.Show("Critical Error", "The form object was not assigned to the EventHandler! Execution cancelled.");
                return;
            }

            Document doc = app.ActiveUIDocument.Document;
            RouteFilterData data = Form.FilterData;

            // Returns before any transaction starts, so nothing is created even when
            // ApplyToAllViews is set.
            if (data.SelectedView == null) return;

            using (Transaction t = new Transaction(doc, "Create Route Filter"))
            {
                t.Start();
                try
                {
                    // Filtre Adını Hazırla (Otomatik Üretme - VELVEREN_BB_)
                    string filterName = data.FilterName;
                    // The generated name counts filters with the prefix, then steps past taken
                    // names: with three prefixed filters and "_4" already used, count goes 3 to 4
                    // and the name becomes "_5".
                    if (string.IsNullOrEmpty(filterName))
                    {
                        var allFilters = new FilteredElementCollector(doc).OfClass(typeof(ParameterFilterElement)).Cast<ParameterFilterElement>().ToList();
                        int count = allFilters.Count(f => f.Name.StartsWith("VELVEREN_BB_"));
                        while (allFilters.Any(f => f.Name == $"VELVEREN_BB_{count + 1}")) count++;
                        filterName = $"VELVEREN_BB_{count + 1}";
                    }

                    // Filtreyi Bul veya Oluştur
                    ParameterFilterElement paramFilter = new FilteredElementCollector(doc)
                        .OfClass(typeof(ParameterFilterElement))
                        .Cast<ParameterFilterElement>()
                        .FirstOrDefault(f => f.Name == filterName);

                    var cat1 = new ElementId(BuiltInCategory.OST_DuctSystem);
                    var cat2 = new ElementId(BuiltInCategory.OST_DuctCurves);
                    var cat3 = new ElementId(BuiltInCategory.OST_DuctFitting);
                    var cat4 = new ElementId(BuiltInCategory.OST_DuctAccessory);
                    var cat5 = new ElementId(BuiltInCategory.OST_DuctTerminal);
                    var cat6 = new ElementId(BuiltInCategory.OST_FlexDuctCurves);
                    var cat7 = new ElementId(BuiltInCategory.OST_ElectricalEquipment);
                    var cat8 = new ElementId(BuiltInCategory.OST_ElectricalFixtures);

                    List<ElementId> cats = new List<ElementId>() { cat1, cat2, cat3, cat4, cat5, cat6, cat7, cat8 };

                    // An existing filter keeps its own categories; this list only sets categories
                    // on creation and drives the fallback parameter search below.
                    if (paramFilter == null)
                    {
                        paramFilter = ParameterFilterElement.Create(doc, filterName, cats);
                    }

                    // ParameterId Tespiti
                    ElementId paramId = GetParameterId(doc, data.ParameterName);
                    // GetParameterId finds only shared parameters, so other names are looked up on
                    // the first instance element of each category, matching the definition name.
                    if (paramId == ElementId.InvalidElementId)
                    {
                        foreach (ElementId catId in cats)
                        {
                            Element sampleElem = new FilteredElementCollector(doc).OfCategoryId(catId).WhereElementIsNotElementType().FirstOrDefault();
                            if (sampleElem != null)
                            {
                                Parameter p = sampleElem.Parameters.Cast<Parameter>().FirstOrDefault(x => x.Definition.Name == data.ParameterName);
                                if (p != null) { paramId = p.Id; break; }
                            }
                        }
                    }

                    // Rolling back here also discards a filter created above in this transaction.
                    if (paramId == ElementId.InvalidElementId)
                    {
                        t.RollBack();
                        return;
                    }

                    // Kural Oluşturma
                    ElementParameterFilter filter = null;
                    // Condition must match one of these strings exactly; any other value leaves
                    // filter null, so an existing filter keeps its old rule and a new one gets
                    // none.
                    if (data.Condition == "Equals")
                        filter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateEqualsRule(paramId, data.Value));
                    else if (data.Condition == "Contains")
                        filter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateContainsRule(paramId, data.Value));
                    else if (data.Condition == "Begins with")
                        filter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateBeginsWithRule(paramId, data.Value));
                    else if (data.Condition == "Ends with")
                        filter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateEndsWithRule(paramId, data.Value));

                    // Replaces any rule the filter already had.
                    if (filter != null) paramFilter.SetElementFilter(filter);

                    // Hedef Görünümleri Belirleme
                    List<View> viewsToApply = new List<View>();
                    // With this flag the selected view is ignored and every view of the listed
                    // types gets the filter.
                    if (data.ApplyToAllViews)
                    {
                        viewsToApply = new FilteredElementCollector(doc)
                            .OfClass(typeof(View))
                            .Cast<View>()
                            .Where(v => !v.IsTemplate && (v.ViewType == ViewType.FloorPlan ||
                                                          v.ViewType == ViewType.CeilingPlan ||
                                                          v.ViewType == ViewType.Section ||
                                                          v.ViewType == ViewType.ThreeD ||
                                                          v.ViewType == ViewType.Elevation))
                            .ToList();
                    }
                    else
                    {
                        viewsToApply.Add(data.SelectedView);
                    }

                    // Dolgu Deseni
                    FillPatternElement solidFill = new FilteredElementCollector(doc)
                        .OfClass(typeof(FillPatternElement))
                        .Cast<FillPatternElement>()
                        .FirstOrDefault(fp => fp.GetFillPattern().IsSolidFill);

                    // Uygulama Döngüsü
                    foreach (View v in viewsToApply)
                    {
                        // A failure on one view skips just that view, so the remaining views and
                        // the commit still go ahead.
                        try
                        {
                            if (!v.IsFilterApplied(paramFilter.Id)) v.AddFilter(paramFilter.Id);

                            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
                            // Without a solid fill pattern in the document the overrides stay
                            // empty, so the filter is applied with no colour.
                            if (solidFill != null)
                            {
                                ogs.SetSurfaceForegroundPatternId(solidFill.Id);
                                ogs.SetSurfaceForegroundPatternColor(new Autodesk.Revit.DB.Color(data.Color.R, data.Color.G, data.Color.B));
                            }

                            // Overwrites any overrides this filter already had in the view.
                            v.SetFilterOverrides(paramFilter.Id, ogs);
                        }
                        catch (Exception) { }
                    }

                    // --- BAĞLI PARÇALARI DA GÜNCELLE ---
                    if (data.ApplyToConnected && data.BaseElement != null)
                    {
                        // Each connected element gets the filter value written to the named
                        // parameter, so the filter's rule then matches them.
                        List<Element> allConnected = LineProps.GetAllConnectedElements(data.BaseElement);
                        foreach (Element el in allConnected)
                        {
                            LineProps.SetParameterValue(el, data.ParameterName, data.Value);
                        }
                        // Seçili olanı da güncelle (Garanti olsun)
                        LineProps.SetParameterValue(data.BaseElement, data.ParameterName, data.Value);
                    }

                    // Commits the filter, its rule, the view changes and the parameter writes
                    // together.
                    t.Commit();
                }
                catch (Exception ex)
                {
                    // Guards against rolling back a transaction already rolled back, for example
                    // by an exception thrown after the early rollback path.
                    if (t.HasStarted() && t.GetStatus() != TransactionStatus.RolledBack)
                        t.RollBack();

                    TaskDialog.Show("General Error (Rollback)", "An error occurred while creating the filter:\n" + ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Returns the first shared parameter element with that exact name, or InvalidElementId
        /// when none matches, which Execute treats as not found.
        /// </summary>
        private ElementId GetParameterId(Document doc, string paramName)
        {
            var sharedParam = new FilteredElementCollector(doc)
                .OfClass(typeof(SharedParameterElement))
                .Cast<SharedParameterElement>()
                .FirstOrDefault(x => x.Name == paramName);

            if (sharedParam != null) return sharedParam.Id;
            return ElementId.InvalidElementId;
        }

        /// <summary>
        /// Name Revit reports for this handler, as IExternalEventHandler requires.
        /// </summary>
        public string GetName() => "RouteFilterEventHandler";
    }
}
