// Part of the Revit stand-in: units, spec/group type ids, unit conversion and labels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class UnitTypeId
    {
        public static ForgeTypeId Millimeters => new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1");
        public static ForgeTypeId Centimeters => new ForgeTypeId("autodesk.unit.unit:centimeters-1.0.1");
        public static ForgeTypeId Meters => new ForgeTypeId("autodesk.unit.unit:meters-1.0.1");
        public static ForgeTypeId Feet => new ForgeTypeId("autodesk.unit.unit:feet-1.0.1");
        public static ForgeTypeId Inches => new ForgeTypeId("autodesk.unit.unit:inches-1.0.1");
        public static ForgeTypeId FeetFractionalInches => new ForgeTypeId("autodesk.unit.unit:feetFractionalInches-1.0.0");
        public static ForgeTypeId SquareMeters => new ForgeTypeId("autodesk.unit.unit:squareMeters-1.0.1");
        public static ForgeTypeId SquareFeet => new ForgeTypeId("autodesk.unit.unit:squareFeet-1.0.1");
        public static ForgeTypeId SquareMillimeters => new ForgeTypeId("autodesk.unit.unit:squareMillimeters-1.0.1");
        public static ForgeTypeId CubicMeters => new ForgeTypeId("autodesk.unit.unit:cubicMeters-1.0.1");
        public static ForgeTypeId CubicFeet => new ForgeTypeId("autodesk.unit.unit:cubicFeet-1.0.1");
        public static ForgeTypeId Degrees => new ForgeTypeId("autodesk.unit.unit:degrees-1.0.1");
        public static ForgeTypeId Radians => new ForgeTypeId("autodesk.unit.unit:radians-1.0.1");
        public static ForgeTypeId General => new ForgeTypeId("autodesk.unit.unit:general-1.0.1");
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Length => new ForgeTypeId("autodesk.spec.aec:length-2.0.0");
        public static ForgeTypeId Number => new ForgeTypeId("autodesk.spec.aec:number-2.0.0");
        public static ForgeTypeId Area => new ForgeTypeId("autodesk.spec.aec:area-2.0.0");
        public static ForgeTypeId Volume => new ForgeTypeId("autodesk.spec.aec:volume-2.0.0");
        public static ForgeTypeId Angle => new ForgeTypeId("autodesk.spec.aec:angle-2.0.0");
        public static ForgeTypeId DuctSize => new ForgeTypeId("autodesk.spec.aec.hvac:ductSize-2.0.0");
        public static ForgeTypeId Currency => new ForgeTypeId("autodesk.spec.aec:currency-2.0.0");
        public static ForgeTypeId Custom => new ForgeTypeId("autodesk.spec:custom-1.0.0");
        public static class String
        {
            public static ForgeTypeId Text => new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
            public static ForgeTypeId MultilineText => new ForgeTypeId("autodesk.spec.string:multilineText-2.0.0");
            public static ForgeTypeId Url => new ForgeTypeId("autodesk.spec.string:url-2.0.0");
        }
        public static class Int
        {
            public static ForgeTypeId Integer => new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
        }
        public static class Boolean
        {
            public static ForgeTypeId YesNo => new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }
        public static class Reference
        {
            public static ForgeTypeId Material => new ForgeTypeId("autodesk.spec.aec:reference.material-1.0.0");
        }
    }

    public static class GroupTypeId
    {
        public static ForgeTypeId Electrical => new ForgeTypeId("autodesk.parameter.group:electrical-1.0.0");
        public static ForgeTypeId Data => new ForgeTypeId("autodesk.parameter.group:data-1.0.0");
        public static ForgeTypeId Geometry => new ForgeTypeId("autodesk.parameter.group:geometry-1.0.0");
        public static ForgeTypeId Text => new ForgeTypeId("autodesk.parameter.group:text-1.0.0");
        public static ForgeTypeId IdentityData => new ForgeTypeId("autodesk.parameter.group:identityData-1.0.0");
        public static ForgeTypeId Constraints => new ForgeTypeId("autodesk.parameter.group:constraints-1.0.0");
        public static ForgeTypeId Mechanical => new ForgeTypeId("autodesk.parameter.group:mechanical-1.0.0");
        public static ForgeTypeId General => new ForgeTypeId("autodesk.parameter.group:general-1.0.0");
        public static ForgeTypeId Materials => new ForgeTypeId("autodesk.parameter.group:materials-1.0.0");
        internal static readonly string[] All = { "electrical", "data", "geometry", "text", "identityData", "constraints", "mechanical", "general", "materials" };
    }

    public static class UnitUtils
    {
        private static double PerFoot(ForgeTypeId unit)
        {
            string id = unit?.TypeId ?? "";
            if (id.Contains(":millimeters")) return 304.8;
            if (id.Contains(":centimeters")) return 30.48;
            if (id.Contains(":meters")) return 0.3048;
            if (id.Contains(":inches")) return 12.0;
            if (id.Contains(":feet")) return 1.0;
            if (id.Contains(":squareMeters")) return 0.09290304;
            if (id.Contains(":squareMillimeters")) return 92903.04;
            if (id.Contains(":squareFeet")) return 1.0;
            if (id.Contains(":cubicMeters")) return 0.028316846592;
            if (id.Contains(":cubicFeet")) return 1.0;
            if (id.Contains(":degrees")) return 180.0 / Math.PI;
            return 1.0;
        }
        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => value / PerFoot(unitTypeId);
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) => value * PerFoot(unitTypeId);
        public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId)
            => ConvertFromInternalUnits(ConvertToInternalUnits(value, currentUnitTypeId), desiredUnitTypeId);
        public static bool IsUnit(ForgeTypeId typeId) => typeId != null && typeId.TypeId.StartsWith("autodesk.unit.unit:");
        public static bool IsMeasurableSpec(ForgeTypeId specTypeId) => specTypeId != null && specTypeId.TypeId.StartsWith("autodesk.spec.aec");
        public static string GetTypeCatalogStringForUnit(ForgeTypeId unitTypeId) => unitTypeId.TypeId.Contains("millimeters") ? "MILLIMETERS" : "FEET";
    }

    public class FormatOptions : IDisposable
    {
        internal ForgeTypeId unit = UnitTypeId.Millimeters;
        public FormatOptions() { }
        public FormatOptions(ForgeTypeId unitTypeId) { unit = unitTypeId; UseDefault = false; }
        public bool UseDefault { get; set; } = true;
        public double Accuracy { get; set; } = 1.0;
        public ForgeTypeId GetUnitTypeId() => unit;
        public void SetUnitTypeId(ForgeTypeId unitTypeId) { unit = unitTypeId; }
        public ForgeTypeId GetSymbolTypeId() => new ForgeTypeId();
        public void SetSymbolTypeId(ForgeTypeId symbolTypeId) { }
        public void Dispose() { }
    }

    public class Units : IDisposable
    {
        internal readonly Dictionary<string, FormatOptions> options = new Dictionary<string, FormatOptions>();
        public Units(UnitSystem unitSystem)
        {
            ForgeTypeId len = unitSystem == UnitSystem.Metric ? UnitTypeId.Millimeters : UnitTypeId.FeetFractionalInches;
            options[SpecTypeId.Length.TypeId] = new FormatOptions(len);
            options[SpecTypeId.DuctSize.TypeId] = new FormatOptions(unitSystem == UnitSystem.Metric ? UnitTypeId.Millimeters : UnitTypeId.Inches);
        }
        internal ForgeTypeId LengthUnit => options[SpecTypeId.Length.TypeId].unit;
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId)
            => options.TryGetValue(specTypeId.TypeId, out var f) ? new FormatOptions(f.unit) { UseDefault = f.UseDefault, Accuracy = f.Accuracy } : new FormatOptions();
        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions formatOptions)
        {
            var f = new FormatOptions(formatOptions.unit) { UseDefault = false, Accuracy = formatOptions.Accuracy };
            options[specTypeId.TypeId] = f;
        }
        internal Units Copy()
        {
            var u = new Units(UnitSystem.Metric);
            u.options.Clear();
            foreach (var kv in options) u.options[kv.Key] = new FormatOptions(kv.Value.unit) { UseDefault = kv.Value.UseDefault, Accuracy = kv.Value.Accuracy };
            return u;
        }
        public void Dispose() { }
    }

    public static class LabelUtils
    {
        public static string GetLabelFor(BuiltInParameter parameterId)
        {
            switch (parameterId)
            {
                case BuiltInParameter.RBS_CURVE_WIDTH_PARAM: return "Width";
                case BuiltInParameter.RBS_CURVE_HEIGHT_PARAM: return "Height";
                case BuiltInParameter.RBS_CURVE_DIAMETER_PARAM: return "Diameter";
                case BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS: return "Comments";
                case BuiltInParameter.ALL_MODEL_MARK: return "Mark";
                case BuiltInParameter.CURVE_ELEM_LENGTH: return "Length";
                case BuiltInParameter.ALL_MODEL_TYPE_NAME: return "Type Name";
                case BuiltInParameter.SYMBOL_NAME_PARAM: return "Type Name";
                case BuiltInParameter.ALL_MODEL_FAMILY_NAME: return "Family Name";
                case BuiltInParameter.ELEM_FAMILY_PARAM: return "Family";
                case BuiltInParameter.ELEM_TYPE_PARAM: return "Type";
                case BuiltInParameter.FAMILY_LEVEL_PARAM: return "Level";
                case BuiltInParameter.SCHEDULE_LEVEL_PARAM: return "Reference Level";
                case BuiltInParameter.RBS_START_LEVEL_PARAM: return "Reference Level";
                case BuiltInParameter.STAIRS_ATTR_BASE_LEVEL_PARAM: return "Reference Level"; // read as a duct's level (CommonParameters.RefLevel)
                case BuiltInParameter.RBS_CALCULATED_SIZE: return "Size";
                case BuiltInParameter.GENERIC_WIDTH: return "Width";
                case BuiltInParameter.GENERIC_HEIGHT: return "Height";
                case BuiltInParameter.MATERIAL_ID_PARAM: return "Material";
                case BuiltInParameter.LINE_COLOR: return "Color";
                case BuiltInParameter.TEXT_SIZE: return "Text Size";
                case BuiltInParameter.TEXT_FONT: return "Text Font";
                case BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM: return "Diameter";
            }
            string s = parameterId.ToString().Replace("_PARAM", "").Replace('_', ' ').ToLowerInvariant();
            return System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(s);
        }
        public static string GetLabelFor(BuiltInCategory category) => Category.DefaultName(category);
        public static string GetLabelForGroup(ForgeTypeId groupTypeId)
        {
            string id = groupTypeId?.TypeId ?? "";
            int c = id.IndexOf(':'); int dash = id.LastIndexOf('-');
            if (c < 0 || dash < c) return "Other";
            string n = id.Substring(c + 1, dash - c - 1);
            if (n == "identityData") return "Identity Data";
            return char.ToUpperInvariant(n[0]) + n.Substring(1);
        }
        public static string GetLabelForSpec(ForgeTypeId specTypeId)
        {
            string id = specTypeId?.TypeId ?? "";
            int c = id.IndexOf(':'); int dash = id.LastIndexOf('-');
            return c < 0 || dash < c ? "" : id.Substring(c + 1, dash - c - 1);
        }
        public static string GetLabelForUnit(ForgeTypeId unitTypeId) => GetLabelForSpec(unitTypeId);
    }

    public static class ParameterUtils
    {
        public static IList<ForgeTypeId> GetAllBuiltInGroups()
            => GroupTypeId.All.Select(n => new ForgeTypeId("autodesk.parameter.group:" + n + "-1.0.0")).ToList();
        public static IList<ForgeTypeId> GetAllBuiltInParameters() => new List<ForgeTypeId>();
        public static bool IsBuiltInGroup(ForgeTypeId groupTypeId) => groupTypeId != null && groupTypeId.TypeId.StartsWith("autodesk.parameter.group:");
    }
}
