/*
 * Works out an element's weight from a weight table that is downloaded once as JSON and cached for
 * the process. GetWeight copies the element's bar count, current, current code and material into
 * fields, chooses the four- or five-conductor column, finds the matching table row, and multiplies
 * its weight by the element's length divided by 1000. The steps share those fields, so they must
 * run in this order. The last result stays in TotalWeight for ShowWeight. Missing parameters read
 * as 0, and a missing table row yields a weight of 0.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Parameter = Autodesk.Revit.DB.Parameter;
using Line = Autodesk.Revit.DB.Line;



namespace Busbar_2025.Commands
{
    public class WeightCalculator
    {
        private Element sample_element;
        private Document doc;
        private double conductor_Count;
        private int elements_Ampere;
        private int elements_Code;
        /// <summary>
        /// A multiplier from UnitType that scales both the current reading and the length.
        /// </summary>
        private double factor;

        private int UseConductor;
        private int ElementMaterial;
        private double UnitWeight;
        private double TotalWeight;


        public WeightCalculator(Document document)
        {
            // UnitFactor is read once here and reused for every element this instance weighs.
            UnitType type = new UnitType(document);
            factor = type.UnitFactor;
            doc = document;
        }
        public double GetWeight(Element element)
        {
            // The element is kept in a field because every helper below reads it from there.
            sample_element = element;
            GetElementInfos();
            ConductorCase(conductor_Count);
            ElementUnitWeight();
            return ElementWeight();
        }
        public double GetWeight(ElementId element)
        {
            sample_element = doc.GetElement(element);
            GetElementInfos();
            ConductorCase(conductor_Count);
            ElementUnitWeight();
            return ElementWeight();
        }
        private void GetElementInfos()
        {
            conductor_Count = GetParameterDoubleValue("EL_BarCount");
            // The current is scaled and rounded to a whole number so it can equal the table's
            // integer RatedCurrent. A scaled 2499.9 becomes 2500, and Math.Round's half-to-even
            // rule turns 2500.5 into 2500.
            elements_Ampere = (int)Math.Round(GetParameterDoubleValue("EL_NominalCurrent") * factor, 0);
            elements_Code = GetParameterIntegerValue("EL_NominalCurrentCode");
            ElementMaterial = GetParameterIntegerValue("EL_BusbarMaterial");
        }
        private void ConductorCase(double code)
        {
            // More than four bars, such as 5 or 6, selects the five-conductor weight. Four or
            // fewer, including a missing parameter read as 0, selects the four-conductor weight.
            if (code > 4)
            {
                UseConductor = 5;
            }
            else
            {
                UseConductor = 4;
            }
        }
        private double GetParameterDoubleValue(string paramName)
        {
            Parameter param = sample_element.LookupParameter(paramName);
            // A missing parameter reads as 0 instead of throwing; the integer reader below behaves
            // the same way.
            return param == null ? 0 : param.AsDouble();
        }
        private int GetParameterIntegerValue(string paramName)
        {
            Parameter param = sample_element.LookupParameter(paramName);
            return param == null ? 0 : param.AsInteger();
        }
        private double ElementUnitWeight()
        {
            UnitWeight = GetWeightBasedOnConductor();
            return UnitWeight;
        }
        private double GetWeightBasedOnConductor()
        {
            // The first row whose current, code and material all match exactly is used. The first
            // call may block while the table downloads.
            var weightData = BusbarWeightData.GetWeightData().FirstOrDefault(x => x.RatedCurrent == elements_Ampere &&
            x.BusbarCode == elements_Code && ElementMaterial == x.Material);

            if (weightData == null)
            {
                // With no matching row the unit weight is 0, so the element weighs 0.
                return 0;
            }
            if (UseConductor == 4)
            {
                return weightData.Weight4Conductors;
            }
            else if (UseConductor == 5)
            {
                return weightData.Weight5Conductors;
            }
            return 0;
        }
        private double ElementWeight()
        {
            // Unit weight times length, divided by 1000. For example, 12.5 with a length of 3.2
            // gives 0.04.
            TotalWeight = (UnitWeight * CalculateLenght(LineProps.MidPoint(sample_element), LineProps.ElementConnectors(sample_element))) / 1000d;
            return TotalWeight;
        }
        private double CalculateLenght(XYZ Location, List<Connector> connectors)
        {
            // Sums the straight distances from the point LineProps.MidPoint returns to each
            // connector. If that point lies between two end connectors, the sum is their
            // separation. The sum is scaled by factor and rounded to two decimals, so distances
            // 1.5 and 1.5 with factor 10 give 30.
            double lenght = 0;
            var cons = connectors;
            foreach (var item in cons)
            {
                lenght += Math.Sqrt(Math.Pow(item.Origin.X - Location.X, 2) +
                    Math.Pow(item.Origin.Y - Location.Y, 2) +
                    Math.Pow(item.Origin.Z - Location.Z, 2));
            }
            return Math.Round((lenght * factor), 2);
        }
        /// <summary>
        /// Shows the result of the latest GetWeight call, or 0 before any call.
        /// </summary>
        public void ShowWeight()
        {
            LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                TotalWeight.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }
    }
    /// <summary>
    /// A process-wide cache, filled by the first call that finds it empty and returned unchanged
    /// afterwards.
    /// </summary>
    public static class BusbarWeightData
    {
        private static List<WeightData> weightDatas = new List<WeightData>();

        public static List<WeightData> GetWeightData()
        {
            // An empty cache triggers a download, so a feed with no rows leaves it empty and the
            // next call downloads again.
            if (!weightDatas.Any())
            {
                using (var httpClient = new HttpClient())
                {
                    // .Result blocks the calling thread until the JSON arrives. A network error
                    // surfaces as an AggregateException thrown out of GetWeight.
                    var response = httpClient.GetStringAsync("https://plugins.example/busbar/structures/plugin/json_files/busbar_weights.json").Result;
                    // Expects a top-level BusbarWeights array. Each field is read through ToString
                    // and parsed, so a missing field or non-numeric text throws, and the cache
                    // stays empty.
                    var jsonObject = JObject.Parse(response);

                    // Load weight data from the JSON
                    weightDatas = jsonObject["BusbarWeights"].Select(item => new WeightData
                    {
                        Material = int.Parse(item["Material"].ToString()),
                        RatedCurrent = int.Parse(item["RatedCurrent"].ToString()),
                        BusbarCode = int.Parse(item["BusbarCode"].ToString()),
                        Weight4Conductors = double.Parse(item["Weight4Conductors"].ToString()),
                        Weight5Conductors = double.Parse(item["Weight5Conductors"].ToString()),

                    }).ToList();
                }
            }

            return weightDatas;
        }
    }
    /// <summary>
    /// One table row: material, rated current and code as lookup keys, plus the weight for four and
    /// for five conductors.
    /// </summary>
    public class WeightData
    {
        public int Material { get; set; }
        public int RatedCurrent { get; set; }
        public int BusbarCode { get; set; }
        public double Weight4Conductors { get; set; }
        public double Weight5Conductors { get; set; }
    }

}
