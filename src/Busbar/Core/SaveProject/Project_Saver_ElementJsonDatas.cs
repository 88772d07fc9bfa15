/*
 * Holds one element's saved state for JSON: placement vectors, level id, ids of connected elements
 * and a name-to-text parameter map. SetParameters fills the map, point location, transform axes
 * and level from a family instance. The start, end and middle positions, product name and id are
 * left to callers.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Busbar_2025.Commands
{
    public class Project_Saver_ElementJsonDatas
    {
        public int Id { get; set; }
        public string ProductName { get; set; }
        public XYZ StartPosition { get; set; }
        public XYZ EndPosition { get; set; }
        public XYZ MiddlePosition { get; set; }
        public XYZ Position { get; set; } 
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public int LevelId { get; set; }

        public List<int> ConnectedElements { get; set; }
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Excluded from serialization, so the document stays with the object in memory only.
        /// </summary>
        [JsonIgnore]
        public Document doc { get; set; }
        public Project_Saver_ElementJsonDatas()
        {
            // ConnectedElements starts empty rather than null, while Parameters stays null until
            // SetParameters runs.
            ConnectedElements = new List<int>();
        }

        /// <summary>
        /// Each call replaces the map, and the family and type name parameters are skipped. Entries
        /// are keyed by name, so a later same-named parameter overwrites an earlier one. Doubles
        /// are multiplied by unitFactor, so 0.5 with a factor of 2 gives "1".
        /// </summary>
        public void SetParameters(FamilyInstance instance, double unitFactor)
        {
            Parameters = new Dictionary<string, string>();

            foreach (Parameter parameter in instance.Parameters)
            {
                string parameterName = parameter.Definition.Name;
                if (parameterName != "Family and Type" && parameterName != "Family" && parameterName != "Type")
                {
                    switch (parameter.StorageType)
                    {
                        case StorageType.Double:
                            Parameters[parameterName] = (parameter.AsDouble() * unitFactor).ToString();
                            break;
                        case StorageType.Integer:
                            Parameters[parameterName] = parameter.AsInteger().ToString();
                            break;
                        case StorageType.String:
                            Parameters[parameterName] = parameter.AsString();
                            break;
                        case StorageType.ElementId:
                            Parameters[parameterName] = parameter.AsElementId().IntegerValue.ToString();
                            break;
                        default:
                            Parameters[parameterName] = parameter.AsValueString();
                            break;
                    }
                }
            }


            // Set other properties
            if (instance.Location is LocationPoint location)
            {
                Position = location.Point;
            }

            var transform = instance.GetTransform();
            BasisX = transform.BasisX;
            BasisY = transform.BasisY;
            BasisZ = transform.BasisZ;

            LevelId = instance.LevelId.IntegerValue;
        }
    }
}
