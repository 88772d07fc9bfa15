/*
 * Places one family instance at the far end of a T-module direction line and then sets its
 * direction flags from the branch that line stands for. ParameterCaseCreation turns the line's
 * Name into name/value pairs, and CreateModule writes each pair onto the new instance through
 * LookupParameter. Both steps change the model, so the caller needs an open transaction.
 */
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;

namespace Busbar_2025.Commands.App.UI
{
    public class TModuleCreationManager
    {
        Autodesk.Revit.DB.Document document;
        Autodesk.Revit.DB.FamilySymbol familySymbol;
        TModuleDirecionLine directionLine;


        public TModuleCreationManager(Autodesk.Revit.DB.Document document, Autodesk.Revit.DB.FamilySymbol symbol
            , TModuleDirecionLine moduleDirecionLine)
        {
            this.document = document;
            this.familySymbol = symbol;
            this.directionLine = moduleDirecionLine;
        }

        /// <summary>
        /// At most one of the two direction flags becomes 1. TO sets the elbow flag, TYR sets the
        /// electric flag, and any other name such as TYL leaves both at 0; the neutral flag is 1 in
        /// every case.
        /// </summary>
        private List<TModuleParameterStructure> ParameterCaseCreation()
        {
            List<TModuleParameterStructure> list = new List<TModuleParameterStructure>();

            int electric_current_direction = 0;
            int elbow_current_direction = 0;
            int neutral_inside = 1;

            if (this.directionLine.Name.Equals(TModuleDirectionTypes.TO))
            {
                elbow_current_direction = 1;
            }

            else if (this.directionLine.Name.Equals(TModuleDirectionTypes.TYR))
            {
                electric_current_direction = 1;
            }

            list.Add(new TModuleParameterStructure { Name = "Electric current direction", Value = electric_current_direction });
            list.Add(new TModuleParameterStructure { Name = "Elbow current direction", Value = elbow_current_direction });
            list.Add(new TModuleParameterStructure { Name = "Neutral inside", Value = neutral_inside });

            return list;
        }
        public Autodesk.Revit.DB.Element CreateModule()
        {
            // Endpoint 1 of the line's curve is the insertion point, so Line must hold a
            // ModelCurve.
            var element = document.Create.NewFamilyInstance((directionLine.Line as Autodesk.Revit.DB.ModelCurve)
                .GeometryCurve.GetEndPoint(1), familySymbol, StructuralType.NonStructural);
            document.Regenerate();

            var list = ParameterCaseCreation();

            foreach (var item in list)
            {
                var parameter = element.LookupParameter(item.Name);

                try
                {
                    // Missing or read-only parameters are passed over, and an exception from Set
                    // skips only that pair, so the remaining pairs are still written.
                    if (parameter != null && !parameter.IsReadOnly)
                    {
                        // Values are matched by runtime type, and a value of any other type is
                        // left unwritten.
                        if (item.Value is int intValue)
                        {
                            parameter.Set(intValue);
                        }
                        else if (item.Value is double doubleValue)
                        {
                            parameter.Set(doubleValue);
                        }
                        else if (item.Value is string stringValue)
                        {
                            parameter.Set(stringValue);
                        }
                        else if (item.Value is Autodesk.Revit.DB.ElementId elementIdValue)
                        {
                            parameter.Set(elementIdValue); // If the parameter accepts ElementId directly
                        }
                    }
                }

                catch
                {
                    continue;
                }
            }

            // Regenerating again makes the returned instance reflect the values just written.
            document.Regenerate();

            return element;
        }
    }

    /// <summary>
    /// Name is matched against parameter names with LookupParameter, and Value is boxed so one list
    /// can carry ints, doubles, strings or ElementIds.
    /// </summary>
    public class TModuleParameterStructure
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
