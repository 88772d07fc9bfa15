/*
 * Builds or updates a Revit parameter filter from settings the user picked, then colors matching
 * elements in one or many views. RouteFilterData carries those settings, and the handler reads
 * them from Form.FilterData only when Revit calls Execute, so the form must fill them in before
 * raising the event. Execute finds or creates the filter, resolves the parameter to an id, sets a
 * text rule, adds the filter and a solid color override to the chosen views, and can also write
 * the value onto connected elements. All model changes share one transaction, which is rolled back
 * when no parameter is found or an exception escapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Busbar_2019_2020_2021.UserForms
{
    /// <summary>
    /// Holds the form's choices; Execute reads one instance of it per run and does not change it.
    /// </summary>
    public class RouteFilterData
    {
        /// <summary>
        /// When null, Execute returns before opening a transaction. It is the only target view
        /// unless ApplyToAllViews is set.
        /// </summary>
        public Autodesk.Revit.DB.View SelectedView { get; set; }
        public string ParameterName { get; set; }
        /// <summary>
        /// Only "Equals", "Contains", "Begins with" and "Ends with" build a rule. Any other text
        /// leaves the filter's current rule unchanged.
        /// </summary>
        public string Condition { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Only the R, G and B channels reach the Revit color; alpha is dropped.
        /// </summary>
        public System.Drawing.Color Color { get; set; }
        public string FilterName { get; set; }
        public bool ApplyToConnected { get; set; }
        public bool ApplyToAllViews { get; set; }
        /// <summary>
        /// Starting element for propagation, used only when ApplyToConnected is true.
        /// </summary>
        public Autodesk.Revit.DB.Element BaseElement { get; set; }
    }

    /// <summary>
    /// Form must be set before the external event is raised, because Execute takes every input from
    /// it.
    /// </summary>
    public class RouteFilterEventHandler : IExternalEventHandler
    {
        public RouteFilterForm Form { get; set; }

        public void Execute(UIApplication app)
        {
            if (Form == null)
            {
                Autodesk.Revit.UI.TaskDialog.Show("Critical Error", "The form object was not assigned to the EventHandler! Execution cancelled.");
                return;
            }

            Document doc = app.ActiveUIDocument.Document;
            RouteFilterData data = Form.FilterData;

            // Returns without any dialog and before any change is made.
            if (data.SelectedView == null) return;

            using (Transaction t = new Transaction(doc, "Create Route Filter"))
            {
                t.Start();
                try
                {
                    // 1. Obter ou Criar o Filtro
                    string filterName = data.FilterName;
                    if (string.IsNullOrEmpty(filterName))
                    {
                        // Gera um nome automático se estiver vazio (ex: EAE_BB_Filtro)
                        int autoCount = new FilteredElementCollector(doc).OfClass(typeof(ParameterFilterElement)).Cast<ParameterFilterElement>().Count(f => f.Name.StartsWith("EAE_BB_"));
                        filterName = $"EAE_BB_{autoCount + 1}";
                    }

                    // A filter that already has this exact name is reused, so a second run updates
                    // its rule and overrides. Its category list stays as it was.
                    ParameterFilterElement filter = new FilteredElementCollector(doc)
                        .OfClass(typeof(ParameterFilterElement))
                        .Cast<ParameterFilterElement>()
                        .FirstOrDefault(f => f.Name == filterName);

                    // Categorias Independentes de Host
                    List<ElementId> catIds = new List<ElementId>
                    {
                        new ElementId(BuiltInCategory.OST_DuctSystem),
                        new ElementId(BuiltInCategory.OST_DuctCurves),
                        new ElementId(BuiltInCategory.OST_DuctFitting),
                        new ElementId(BuiltInCategory.OST_DuctAccessory),
                        new ElementId(BuiltInCategory.OST_DuctTerminal),
                        new ElementId(BuiltInCategory.OST_FlexDuctCurves),
                        new ElementId(BuiltInCategory.OST_ElectricalEquipment),
                        new ElementId(BuiltInCategory.OST_ElectricalFixtures)
                    };

                    if (filter == null)
                    {
                        filter = ParameterFilterElement.Create(doc, filterName, catIds);
                    }

                    // 2. Definir a Regra de Parâmetro
                    ElementId paramId = GetParameterId(doc, data.ParameterName);
                    
                    // Fallback: Se GetParameterId trouxer InvalidElementId (ex: parâmetro nativo como Notes), procure na categoria primária
                    if (paramId == ElementId.InvalidElementId)
                    {
                        foreach (ElementId catId in catIds)
                        {
                            // Looks only at the first non-type instance of each category, in list
                            // order. A category with no placed elements is skipped.
                            Element sampleElem = new FilteredElementCollector(doc).OfCategoryId(catId).WhereElementIsNotElementType().FirstOrDefault();
                            if (sampleElem != null)
                            {
                                // Matches the parameter name exactly and case-sensitively, and
                                // takes the first parameter that matches.
                                Parameter testParam = sampleElem.Parameters.Cast<Parameter>().FirstOrDefault(x => x.Definition.Name == data.ParameterName);
                                if (testParam != null)
                                {
                                    paramId = testParam.Id;
                                    break; // Achamos em uma categoria válida, abortar o loop!
                                }
                            }
                        }
                    }

                    // Rolling back here also discards a filter created earlier in this run, and
                    // the user gets no message.
                    if (paramId == ElementId.InvalidElementId)
                    {
                        t.RollBack();
                        return;
                    }

                    ElementParameterFilter elemFilter = null;
                    // Every rule passes false as the case-sensitivity flag, so "abc" matches
                    // "ABC".
                    if (data.Condition == "Equals")
                        elemFilter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateEqualsRule(paramId, data.Value, false));
                    else if (data.Condition == "Contains")
                        elemFilter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateContainsRule(paramId, data.Value, false));
                    else if (data.Condition == "Begins with")
                        elemFilter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateBeginsWithRule(paramId, data.Value, false));
                    else if (data.Condition == "Ends with")
                        elemFilter = new ElementParameterFilter(ParameterFilterRuleFactory.CreateEndsWithRule(paramId, data.Value, false));

                    if (elemFilter != null)
                    {
                        // Replaces any rule the reused filter already had.
                        filter.SetElementFilter(elemFilter);
                    }

                    // 3. Aplicar na(s) View(s)
                    List<View> targetViews = new List<View>();
                    if (data.ApplyToAllViews)
                    {
                        // Collects every non-template floor plan, ceiling plan, elevation, section
                        // and 3D view in the document, not only open ones.
                        targetViews = new FilteredElementCollector(doc)
                            .OfClass(typeof(View))
                            .Cast<View>()
                            .Where(v => !v.IsTemplate && (v.ViewType == ViewType.FloorPlan || 
                                                          v.ViewType == ViewType.CeilingPlan ||
                                                          v.ViewType == ViewType.Elevation || 
                                                          v.ViewType == ViewType.Section ||
                                                          v.ViewType == ViewType.ThreeD))
                            .ToList();
                    }
                    else
                    {
                        targetViews.Add(data.SelectedView);
                    }

                    // Encontrar um FillPattern Sólido
                    var solidPattern = new FilteredElementCollector(doc)
                        .OfClass(typeof(FillPatternElement))
                        .Cast<FillPatternElement>()
                        .FirstOrDefault(fp => fp.GetFillPattern().IsSolidFill);

                    // Each view gets its own try block, so one view that throws is skipped and the
                    // rest are still updated.
                    foreach (View v in targetViews)
                    {
                        try
                        {
                            // Checks first so the filter is not added twice to a view that already
                            // has it.
                            if (!v.IsFilterApplied(filter.Id))
                            {
                                v.AddFilter(filter.Id);
                            }

                            // Configurar Sobrescrita (Cores e Plano de Fundo Sólido)
                            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
                            // With no solid fill pattern in the document, an empty override is
                            // set, so the filter is applied without any color.
                            if (solidPattern != null)
                            {
                                ogs.SetSurfaceForegroundPatternId(solidPattern.Id);
                                ogs.SetSurfaceForegroundPatternColor(new Autodesk.Revit.DB.Color(data.Color.R, data.Color.G, data.Color.B));
                            }
                            // Replaces any overrides this filter already had in the view.
                            v.SetFilterOverrides(filter.Id, ogs);
                        }
                        catch (Exception)
                        {
                            // Ignorar views incompatíveis.
                            // Não queremos travar toda a transação se um view falhar.
                        }
                    }

                    // 4. Aplicar propagação opcional de segmentos conexos
                    if (data.ApplyToConnected && data.BaseElement != null)
                    {
                        // Writes the value onto each element in the returned list, inside the same
                        // transaction, so a failure here undoes the filter work as well.
                        List<Element> connectedElements = Commands.LineProps.GetAllConnectedElements(data.BaseElement);
                        foreach (Element e in connectedElements)
                        {
                            Commands.LineProps.SetParameterValue(e, data.ParameterName, data.Value);
                        }
                        // Setar no Elemento base iniciador por segurança (caso seja o único ou ele tiver sido omitido do grafo)
                        Commands.LineProps.SetParameterValue(data.BaseElement, data.ParameterName, data.Value);
                    }

                    // Reached only after views and propagation succeed; per-view failures do not
                    // stop it.
                    t.Commit();
                }
                catch (Exception ex)
                {
                    // Evita RollBack em transação já revertida
                    if (t.HasStarted() && t.GetStatus() != TransactionStatus.RolledBack)
                    {
                        // Runs only if the transaction started and is not already rolled back, so
                        // RollBack is not called twice.
                        t.RollBack();
                    }
                    // Shows the exception message and stack trace after the rollback, so the user
                    // knows nothing was saved.
                    Autodesk.Revit.UI.TaskDialog.Show("General Error (Rollback)", "An error occurred while creating the filter:\n" + ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Resolves only shared parameters, matching the name exactly and taking the first match.
        /// For any other name it returns InvalidElementId, and Execute then uses its category scan.
        /// </summary>
        private ElementId GetParameterId(Document doc, string paramName)
        {
            SharedParameterElement sharedParam = new FilteredElementCollector(doc)
                .OfClass(typeof(SharedParameterElement))
                .Cast<SharedParameterElement>()
                .FirstOrDefault(x => x.Name == paramName);

            if (sharedParam != null) return sharedParam.Id;

            return ElementId.InvalidElementId;
        }

        /// <summary>
        /// Returns the fixed name Revit uses to identify this handler.
        /// </summary>
        public string GetName()
        {
            return "RouteFilterEventHandler";
        }
    }
}
