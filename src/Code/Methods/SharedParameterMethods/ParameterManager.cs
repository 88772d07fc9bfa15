/*
 * Snapshots every parameter of one element into ParameterStructure entries holding its name,
 * storage type and value.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace Busbar_2019_2020_2021.Commands
{
    public class ParameterManager
    {
        private Element refElement = null;
        public ParameterManager(Element element)
        {
            refElement = element;
        }


        public List<ParameterStructure> GetElementParameterAndValues()
        {
            List<ParameterStructure> structure = new List<ParameterStructure>();

            // Every parameter yields one entry, even when its value cannot be read.
            foreach (Parameter param in refElement.Parameters)
            {
                ParameterStructure pStructure = new ParameterStructure();
                pStructure.Name = param.Definition.Name;
                pStructure.StorageType = param.StorageType;


                // Parametrenin değerini almak için daha güvenli bir yöntem
                try
                {
                    // The value is read from the parameter that LookupParameter finds by the same
                    // name, boxed as int, double, string or ElementId. StorageType.None leaves
                    // Value null.
                    if (pStructure.StorageType.Equals(StorageType.Integer))
                    {
                        pStructure.Value = refElement.LookupParameter(pStructure.Name).AsInteger();

                    }
                    else if (pStructure.StorageType.Equals(StorageType.Double))
                    {
                        pStructure.Value = refElement.LookupParameter(pStructure.Name).AsDouble();
                    }
                    else if (pStructure.StorageType.Equals(StorageType.String))
                    {
                        pStructure.Value = refElement.LookupParameter(pStructure.Name).AsString();
                    }
                    else if (pStructure.StorageType.Equals(StorageType.ElementId))
                    {
                        pStructure.Value = refElement.LookupParameter(pStructure.Name).AsElementId();
                    }

                }
                catch
                {
                    // Hata olduğunda boş bırak

                }

                // Also reached after a failed read, so such an entry keeps Value null.
                structure.Add(pStructure);

            }

            return structure;

        }

    }
}
