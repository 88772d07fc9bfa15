/*
 * Pairs a parameter name with a delegate that applies a value to an element.
 */
using Autodesk.Revit.DB;
using System;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration
{
    public class ParameterConfig
    {
        public string ParameterName { get; set; }
        public Action<Element, object, double, ElementJsonDatas, Document> Action { get; set; }
    }
}
