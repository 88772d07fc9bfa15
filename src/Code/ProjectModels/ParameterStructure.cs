/*
 * Holds one parameter's name, Revit storage type and boxed value, as ParameterManager fills it.
 */
using Autodesk.Revit.DB;

namespace Busbar_2019_2020_2021.Commands
{
    public class ParameterStructure
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public StorageType StorageType { get; set; }
    }
}
