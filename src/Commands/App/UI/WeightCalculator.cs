/*
 * Estimates a busbar element's weight from its parameters and a shared weight table. GetWeight
 * runs four steps in a fixed order on the instance's fields. It reads the bar count, current,
 * current code and material, picks a 4 or 5 conductor case, looks up the unit weight and
 * multiplies it by the element's length. Each call overwrites those fields, so ShowWeight reports
 * the last computed total. The table comes from BusbarWeightData, which downloads it and caches it
 * on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    public class WeightCalculator
    {
        private Element sample_element;
        private Document doc;

        public WeightCalculator(Document document)
        {
            // The unit factor is applied to both the current and the length values below, and it
            // stays fixed for the instance's lifetime.
            UnitType ut = new UnitType(document);
            factor = ut.UnitFactor;
            doc = document;
        }



        private double conductor_Count, elements_Ampere, elements_Code, factor;



        private int UseConductor, ElementMaterial;
        private double UnitWeight, TotalWeight;





        public double GetWeight(Element element)
        {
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



        /// <summary>
        /// Missing parameters read as 0 instead of throwing, which usually leaves no matching table
        /// row and a weight of 0.
        /// </summary>
        private void GetElementInfos()
        {
            conductor_Count = GetParameterDoubleValue("EL_BarCount");
            // Rounded to a whole number so it can be compared with the integer RatedCurrent in the
            // table; for example, 630.2 becomes 630.
            elements_Ampere = Math.Round(GetParameterDoubleValue("EL_NominalCurrent") * factor, 0);
            elements_Code = GetParameterIntegerValue("EL_NominalCurrentCode");
            ElementMaterial = GetParameterIntegerValue("EL_BusbarMaterial");
        }
        /// <summary>
        /// More than four bars selects the 5 conductor column. Anything else, including 0 from a
        /// missing parameter, selects the 4 conductor column; for example, 5 gives 5 and 3 gives 4.
        /// </summary>
        private void ConductorCase(double code)
        {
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
            return param?.AsDouble() ?? 0.0;
        }
        private int GetParameterIntegerValue(string paramName)
        {
            Parameter param = sample_element.LookupParameter(paramName);
            return param?.AsInteger() ?? 0;
        }

        private double ElementUnitWeight()
        {
            UnitWeight = GetWeightBasedOnConductor();

            return UnitWeight;
        }
        private double GetWeightBasedOnConductor()
        {
            // Only the first row matching current, current code and material counts; any duplicate
            // rows after it are ignored.
            List<WeightData> weightDataList = BusbarWeightData.GetWeightData();

            // Öncelikle RatedCurrent, BusbarCode ve Material değerlerine göre filtreleme yapın
            WeightData matchingWeightData = weightDataList.FirstOrDefault(x =>
                x.RatedCurrent == elements_Ampere &&
                x.BusbarCode == elements_Code &&
                ElementMaterial == x.Material);

            if (matchingWeightData == null)
            {
                return 0; // Eğer uygun bir weightData bulunamazsa 0 değeriyle dön
            }

            if (UseConductor == 4)
            {
                return matchingWeightData.Weight4Conductors;
            }
            else if (UseConductor == 5)
            {
                return matchingWeightData.Weight5Conductors;
            }
            else
            {
                return 0; // Eğer conductor sayısı 4 veya 5 değilse 0 değeriyle dön
            }
        }
        private double ElementWeight()
        {
            // Divides the unit weight times the length by 1000; for example, a unit weight of 12
            // and a length of 2500 give 30.
            TotalWeight = (UnitWeight * CalculateLenght(LineProps.MidPoint(sample_element), LineProps.ElementConnectors(sample_element))) / 1000;
            return TotalWeight;
        }
        /// <summary>
        /// Sums the distances from the midpoint to each connector. For a straight piece with
        /// connectors at both ends, two halves of 1.25 add up to the full length of 2.5 before the
        /// unit factor and rounding to two decimals.
        /// </summary>
        private double CalculateLenght(XYZ Location, List<Connector> connectors)
        {
            double GetLenght = 0;
            foreach (Connector con in connectors)
            {
                GetLenght = GetLenght + Math.Sqrt(Math.Pow(con.Origin.X - Location.X, 2) + Math.Pow(con.Origin.Y - Location.Y, 2) + Math.Pow(con.Origin.Z - Location.Z, 2));
            }
            return Math.Round(GetLenght * factor, 2);
        }


        public void ShowWeight()
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), TotalWeight.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }
    }

    public static class BusbarWeightData
    {
        private static List<WeightData> weightDatas = new List<WeightData>();

        /// <summary>
        /// Downloads the table synchronously on the first call and keeps it in the static list for
        /// later calls; if the download yields no rows, the next call tries again. Network and
        /// parse failures are not caught here and reach the caller.
        /// </summary>
        public static List<WeightData> GetWeightData()
        {
            if (!weightDatas.Any())
            {
                using (var httpClient = new HttpClient())
                {
                    var jsonContent = httpClient.GetStringAsync("https://busbar-plugin.example/busbar/structures/plugin/json_files/busbar_weights.json").Result;
                    var jsonData = JObject.Parse(jsonContent);

                    // Each field is read as text and parsed, so a missing field or a non-numeric
                    // value throws.
                    weightDatas = jsonData["BusbarWeights"].Select(item => new WeightData
                    {
                        Material = int.Parse(item["Material"].ToString()),
                        RatedCurrent = int.Parse(item["RatedCurrent"].ToString()),
                        BusbarCode = int.Parse(item["BusbarCode"].ToString()),
                        Weight4Conductors = double.Parse(item["Weight4Conductors"].ToString()),
                        Weight5Conductors = double.Parse(item["Weight5Conductors"].ToString())
                    }).ToList();
                }
            }

            return weightDatas;
        }
    }

    public class WeightData
    {
        public int Material { get; set; }
        public int RatedCurrent { get; set; }
        public int BusbarCode { get; set; }
        public double Weight4Conductors { get; set; }
        public double Weight5Conductors { get; set; }
    }
}
