/*
 * Serializable record of one placed family instance: ids, positions, orientation, level, linked
 * element ids and a flat name-to-string map of its parameters. SetParameters fills the map, the
 * location point, the transform basis vectors and the level id from a live instance; the start,
 * end and middle positions, the product name and the linked ids are not set here.
 */
using Newtonsoft.Json;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HWND = System.IntPtr;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Transform = Autodesk.Revit.DB.Transform;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Save Drawed Elements
    /// </summary>
    
 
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
        /// Excluded from JSON so the document itself is not serialized with the record.
        /// </summary>
        [JsonIgnore]
        public Document doc { get; set; }

        /// <summary>
        /// Starts with an empty list so ids can be added without a null check; Parameters stays
        /// null until SetParameters runs.
        /// </summary>
        public Project_Saver_ElementJsonDatas()
        {
            ConnectedElements = new List<int>();
        }

        public void SetParameters(FamilyInstance instance, double unitFactor)
        {
            // Each call replaces the map; if two parameters share a definition name, the later one
            // overwrites the earlier.
            Parameters = new Dictionary<string, string>();

            foreach (Parameter param in instance.Parameters)
            {
                string defName = param.Definition.Name;

                // These three names are skipped and not stored.
                if (defName == "Family and Type" ||
                    defName == "Family" ||
                    defName == "Type")
                {
                    continue;
                }

                switch (param.StorageType)
                {
                    case StorageType.Double:
                        // Doubles are scaled by unitFactor before text conversion, so an internal
                        // 2.0 with factor 10 is stored as "20".
                        Parameters[defName] = (param.AsDouble() * unitFactor).ToString();
                        break;
                    case StorageType.Integer:
                        Parameters[defName] = param.AsInteger().ToString();
                        break;
                    case StorageType.String:
                        Parameters[defName] = param.AsString();
                        break;
                    case StorageType.ElementId:
                        // Element ids are stored as their integer value.
                        Parameters[defName] = param.AsElementId().IntegerValue.ToString();
                        break;
                    default:
                        Parameters[defName] = param.AsValueString();
                        break;
                }
            }

            // Only point-located instances set Position; for others it keeps its previous value.
            if (instance.Location is LocationPoint locationPoint)
            {
                Position = locationPoint.Point;
            }
            // Basis vectors come from the instance's full transform, recording its orientation.
            Transform transform = instance.GetTransform();

            BasisX = transform.BasisX;
            BasisY = transform.BasisY;
            BasisZ = transform.BasisZ;

            LevelId = instance.LevelId.IntegerValue;
        }
    }
}
