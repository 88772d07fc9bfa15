/*
 * Reads every parameter of one Revit element into a list of records holding the parameter's name,
 * storage type and value.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Busbar_2025.Commands
{
    public class ParameterManager
    {
        private Element refElement;

        public ParameterManager(Element element)
        {
            this.refElement = element;
        }

        public List<ParameterStructure> GetElementParameterAndValues()
        {
            List<ParameterStructure> list = new List<ParameterStructure>();

            foreach (Parameter parameter in refElement.Parameters)
            {
                ParameterStructure structure = new ParameterStructure();

                structure.Name = parameter.Definition.Name;
                structure.StorageType = parameter.StorageType;

                // The value is fetched again by name with LookupParameter, which returns the first
                // parameter with that name. An element with two parameters of the same name
                // therefore reports the first one's value for both.
                try
                {
                    // StorageType None matches no branch, and any exception is swallowed; in both
                    // cases the record is still added with a null Value.
                    if (structure.StorageType.Equals(StorageType.Integer))
                        structure.Value = refElement.LookupParameter(structure.Name).AsInteger();
                    else if (structure.StorageType.Equals(StorageType.Double))
                        structure.Value = refElement.LookupParameter(structure.Name).AsDouble();
                    else if (structure.StorageType.Equals(StorageType.String))
                        structure.Value = refElement.LookupParameter(structure.Name).AsString();
                    else if (structure.StorageType.Equals(StorageType.ElementId))
                        structure.Value = refElement.LookupParameter(structure.Name).AsElementId();
                }
                catch
                {

                }

                list.Add(structure);
            }

            return list;
        }
    }

    public class ParameterStructure
    {
        public string Name { get; set; }
        /// <summary>
        /// Holds a boxed int, a double, a string or an ElementId matching StorageType, or null when
        /// no value was read.
        /// </summary>
        public object Value { get; set; }
        public StorageType StorageType { get; set; }
    }
}
