// Part of the Revit stand-in: reads the stand-in's own family files (.rfa) and loads them into a document.
//
// Family file format (UTF-8 JSON, extension .rfa; lengths in feet, Revit's internal unit):
//   {"Family":"<name; default: the file name>",
//    "Category":"OST_DuctFitting"                       (a BuiltInCategory name),
//    "PartType":"Elbow"                                 (optional, a PartType name),
//    "Parameters":[{"Name":"D_Width","StorageType":"Double"|"String"|"Integer"|"ElementId",
//                   "Value":<json value>,"Instance":true}],
//    "Symbols":[{"Name":"<type name>","Parameters":{"<name>":<value>}}],
//    "Connectors":[{"Origin":[x,y,z],"Direction":[x,y,z],"Shape":"Rectangular"|"Round","Width":0.5,"Height":0.3}]}
// Optional extras read when present: a parameter's "Spec" ("Length", "Angle", "Number", "YesNo", "Text"; a Double
// defaults to Length); a connector's "Width"/"Height"/"Radius" given as a parameter name instead of a number (the
// connector then follows that parameter), likewise a component of a connector's "Origin" (also "<name>*<factor>"); "Box":{"Min":[x,y,z],"Max":[x,y,z]}
// for the instance's solid (otherwise the solid spans the connectors); "Faces":[{"Origin":[x,y,z],"XVector":[..],"YVector":[..],
// "SizeU":u,"SizeV":v}] for small marker faces inside the family (normal X x Y), given as one more solid of the geometry;
// a parameter's "Formula" ("if(<term>, <term>, <term>)" or one term; a term is a number or a parameter's name), which makes it
// computed and read-only, as a formula does in a Revit family (e.g. a feeder's "Length": "if(Special edition A, A custom, 9.84...)").
// Instance parameters take their value from the symbol when the symbol names them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    internal class ParamDef
    {
        internal string Name;
        internal StorageType StorageType;
        internal object Value;
        internal bool Instance;
        internal ForgeTypeId Spec;
        internal string Formula;
        internal ParamDef Clone() => (ParamDef)MemberwiseClone();
    }

    internal class SymbolDef
    {
        internal string Name;
        internal Dictionary<string, object> Values = new Dictionary<string, object>();
        internal SymbolDef Clone() => new SymbolDef { Name = Name, Values = new Dictionary<string, object>(Values) };
    }

    internal class ConnectorDef
    {
        internal XYZ Origin = XYZ.Zero, Direction = XYZ.BasisX;
        internal ConnectorProfileType Shape = ConnectorProfileType.Rectangular;
        internal double Width, Height, Radius;
        internal string WidthParam, HeightParam, RadiusParam;
        internal string[] OriginParams; // per component: a parameter name, or null for the number in Origin
    }

    internal class FamilyDef
    {
        internal string Name;
        internal BuiltInCategory Category = BuiltInCategory.OST_GenericModel;
        internal PartType PartType = PartType.Undefined;
        internal List<ParamDef> Params = new List<ParamDef>();
        internal List<SymbolDef> Symbols = new List<SymbolDef>();
        internal List<ConnectorDef> Connectors = new List<ConnectorDef>();
        internal XYZ BoxMin, BoxMax;
        internal List<PlanarFace> Faces = new List<PlanarFace>();

        internal FamilyDef Clone()
        {
            var d = (FamilyDef)MemberwiseClone();
            d.Params = Params.Select(p => p.Clone()).ToList();
            d.Symbols = Symbols.Select(s => s.Clone()).ToList();
            d.Connectors = Connectors.ToList();
            return d;
        }
    }

    internal static class FamilyFile
    {
        /// <summary>Reads a family file; null when the file is missing or not a family file.</summary>
        internal static FamilyDef TryRead(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string p = path;
            if (!File.Exists(p) && File.Exists(p.Replace('\\', '/'))) p = p.Replace('\\', '/');
            // A Windows path is one file name here; files unzipped into the folder "...\\" lie under that name.
            int cut = path.LastIndexOf('\\');
            if (!File.Exists(p) && cut >= 0 && File.Exists(path.Substring(0, cut + 1) + "/" + path.Substring(cut + 1))) p = path.Substring(0, cut + 1) + "/" + path.Substring(cut + 1);
            if (!File.Exists(p)) return null;
            try
            {
                byte[] bytes = File.ReadAllBytes(p);
                string text;
                if (bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K')
                {
                    using (var zip = new ZipArchive(new MemoryStream(bytes)))
                    {
                        var entry = zip.Entries.FirstOrDefault(e => e.Name.EndsWith(".rfa", StringComparison.OrdinalIgnoreCase)) ?? zip.Entries.First();
                        using (var r = new StreamReader(entry.Open(), Encoding.UTF8)) text = r.ReadToEnd();
                    }
                }
                else text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
                return Parse(JObject.Parse(text), Path.GetFileNameWithoutExtension(p.Replace('\\', '/')));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("[Revit] Could not read family file " + path + ": " + ex.Message);
                return null;
            }
        }

        internal static FamilyDef Parse(JObject o, string fallbackName)
        {
            var d = new FamilyDef { Name = (string)o["Family"] ?? fallbackName };
            if (o["Category"] != null && Enum.TryParse((string)o["Category"], out BuiltInCategory bic)) d.Category = bic;
            if (o["PartType"] != null && Enum.TryParse((string)o["PartType"], out PartType pt)) d.PartType = pt;
            foreach (JObject jp in (o["Parameters"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var st = (StorageType)Enum.Parse(typeof(StorageType), (string)jp["StorageType"] ?? "String");
                var pd = new ParamDef
                {
                    Name = (string)jp["Name"], StorageType = st, Instance = (bool?)jp["Instance"] ?? false,
                    Spec = SpecFor((string)jp["Spec"], st), Formula = (string)jp["Formula"],
                };
                pd.Value = Convert(jp["Value"], st);
                d.Params.Add(pd);
            }
            foreach (JObject js in (o["Symbols"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var sd = new SymbolDef { Name = (string)js["Name"] ?? "Standard" };
                if (js["Parameters"] is JObject vals)
                    foreach (var kv in vals)
                    {
                        ParamDef pd = d.Params.FirstOrDefault(p => p.Name == kv.Key);
                        StorageType st = pd?.StorageType ?? Guess(kv.Value);
                        if (pd == null) d.Params.Add(pd = new ParamDef { Name = kv.Key, StorageType = st, Value = Parameter.DefaultFor(st), Spec = SpecFor(null, st) });
                        sd.Values[kv.Key] = Convert(kv.Value, st);
                    }
                d.Symbols.Add(sd);
            }
            if (d.Symbols.Count == 0) d.Symbols.Add(new SymbolDef { Name = d.Name });
            foreach (JObject jc in (o["Connectors"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var cd = new ConnectorDef
                {
                    Origin = Vec(jc["Origin"]) ?? XYZ.Zero,
                    OriginParams = jc["Origin"] is JArray oa && oa.Any(v => v.Type == JTokenType.String) ? oa.Select(v => v.Type == JTokenType.String ? (string)v : null).ToArray() : null,
                    Direction = Vec(jc["Direction"]) ?? XYZ.BasisX,
                    Shape = string.Equals((string)jc["Shape"], "Round", StringComparison.OrdinalIgnoreCase) ? ConnectorProfileType.Round : ConnectorProfileType.Rectangular,
                };
                Size(jc["Width"], out cd.Width, out cd.WidthParam);
                Size(jc["Height"], out cd.Height, out cd.HeightParam);
                Size(jc["Radius"], out cd.Radius, out cd.RadiusParam);
                if (jc["Radius"] == null && jc["Diameter"] != null) { Size(jc["Diameter"], out double dia, out _); cd.Radius = dia / 2; }
                d.Connectors.Add(cd);
            }
            if (o["Box"] is JObject box) { d.BoxMin = Vec(box["Min"]); d.BoxMax = Vec(box["Max"]); }
            foreach (JObject jf in (o["Faces"] as JArray ?? new JArray()).OfType<JObject>())
                d.Faces.Add(new PlanarFace(Vec(jf["Origin"]), Vec(jf["XVector"]), Vec(jf["YVector"]), (double)jf["SizeU"], (double)jf["SizeV"]));
            return d;
        }

        private static void Size(JToken t, out double value, out string param)
        {
            value = 0; param = null;
            if (t == null) return;
            if (t.Type == JTokenType.String) param = (string)t; else value = (double)t;
        }

        private static XYZ Vec(JToken t)
        {
            if (!(t is JArray a) || a.Count < 3) return null;
            return new XYZ(a[0].Type == JTokenType.String ? 0 : (double)a[0], a[1].Type == JTokenType.String ? 0 : (double)a[1], a[2].Type == JTokenType.String ? 0 : (double)a[2]);
        }

        private static StorageType Guess(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Integer: return StorageType.Integer;
                case JTokenType.Float: return StorageType.Double;
                case JTokenType.Boolean: return StorageType.Integer;
                default: return StorageType.String;
            }
        }

        private static ForgeTypeId SpecFor(string spec, StorageType st)
        {
            switch ((spec ?? "").ToLowerInvariant())
            {
                case "length": return SpecTypeId.Length;
                case "angle": return SpecTypeId.Angle;
                case "number": return SpecTypeId.Number;
                case "yesno": return SpecTypeId.Boolean.YesNo;
                case "text": return SpecTypeId.String.Text;
                case "integer": return SpecTypeId.Int.Integer;
            }
            switch (st)
            {
                case StorageType.Double: return SpecTypeId.Length;
                case StorageType.Integer: return SpecTypeId.Int.Integer;
                case StorageType.String: return SpecTypeId.String.Text;
                default: return new ForgeTypeId("autodesk.spec:spec.reference-1.0.0");
            }
        }

        internal static object Convert(JToken t, StorageType st)
        {
            if (t == null || t.Type == JTokenType.Null) return Parameter.DefaultFor(st);
            switch (st)
            {
                case StorageType.Double: return t.Type == JTokenType.String ? double.Parse((string)t, System.Globalization.CultureInfo.InvariantCulture) : (double)t;
                case StorageType.Integer: return t.Type == JTokenType.Boolean ? ((bool)t ? 1 : 0) : (int)t;
                case StorageType.ElementId: return new ElementId((long)t);
                default: return t.Type == JTokenType.String ? (string)t : t.ToString(Newtonsoft.Json.Formatting.None);
            }
        }

        /// <summary>
        /// Loads a family definition into a project document (or reloads it). Returns what Revit's LoadFamily/LoadFamilySymbol
        /// return: false when nothing was loaded (family and symbols already there and not overwritten).
        /// </summary>
        internal static bool LoadInto(Document doc, FamilyDef def, IFamilyLoadOptions options, out Family family, string onlySymbol, out FamilySymbol symbol)
        {
            symbol = null;
            family = doc.AllElements.OfType<Family>().FirstOrDefault(f => f.Name == def.Name);
            if (family == null)
            {
                family = new Family(def);
                doc.AddElement(family);
                foreach (SymbolDef sd in def.Symbols.Where(s => onlySymbol == null || s.Name == onlySymbol))
                {
                    FamilySymbol fs = NewSymbol(doc, family, sd);
                    if (sd.Name == onlySymbol) symbol = fs;
                }
                return true;
            }

            Family existing = family;
            var existingSymbols = doc.AllElements.OfType<FamilySymbol>().Where(s => s.family == existing).ToList();
            if (onlySymbol != null && existingSymbols.All(s => s.Name != onlySymbol))
            {
                SymbolDef sd = def.Symbols.First(s => s.Name == onlySymbol);
                symbol = NewSymbol(doc, family, sd);
                return true;
            }

            bool inUse = doc.AllElements.OfType<FamilyInstance>().Any(i => i.symbol?.family == existing);
            bool overwriteValues = false;
            if (options == null || !options.OnFamilyFound(inUse, out overwriteValues))
            {
                if (onlySymbol == null) family = null;
                return false;
            }

            // reload: the definition changes, new parameters reach the symbols and instances
            FamilyDef old = family.def;
            family.def = def;
            doc.LogUndo(() => existing.def = old);
            foreach (SymbolDef sd in def.Symbols.Where(s => onlySymbol == null || s.Name == onlySymbol))
            {
                FamilySymbol fs = existingSymbols.FirstOrDefault(s => s.Name == sd.Name);
                if (fs == null) { fs = NewSymbol(doc, family, sd); }
                else
                {
                    AddMissingParams(fs, def, false, sd);
                    if (overwriteValues)
                        foreach (ParamDef pd in def.Params.Where(p => !p.Instance))
                            {
                                Parameter fp = fs.LookupParameter(pd.Name);
                                if (fp != null) StoreValue(fp, sd.Values.TryGetValue(pd.Name, out object v) ? v : pd.Value);
                            }
                    doc.MarkModified(fs, null);
                }
                if (sd.Name == onlySymbol) symbol = fs;
            }
            foreach (FamilyInstance fi in doc.AllElements.OfType<FamilyInstance>().Where(i => i.symbol?.family == existing))
            {
                SymbolDef sd = def.Symbols.FirstOrDefault(s => s.Name == fi.symbol.Name);
                AddMissingParams(fi, def, true, sd);
                RebuildConnectors(fi, def);
                doc.MarkModified(fi, null, geometry: true);
            }
            return true;
        }

        /// <summary>A family formula's value on the element (see the format above).</summary>
        internal static object Evaluate(Element e, string formula)
        {
            string f = formula.Trim();
            if (!f.StartsWith("if(", StringComparison.OrdinalIgnoreCase) || !f.EndsWith(")")) return Term(e, f);
            string[] t = f.Substring(3, f.Length - 4).Split(',');
            return Term(e, t[0]) != 0 ? Term(e, t[1]) : Term(e, t[2]);
        }

        private static double Term(Element e, string term)
        {
            term = term.Trim();
            if (double.TryParse(term, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v)) return v;
            Parameter p = (e as FamilyInstance)?.FindValue(term) ?? e.LookupParameter(term);
            return p == null ? 0 : p.StorageType == StorageType.Integer ? p.AsInteger() : p.AsDouble();
        }

        private static void StoreValue(Parameter p, object v)
        {
            switch (p.StorageType)
            {
                case StorageType.Double: p.Set(System.Convert.ToDouble(v)); break;
                case StorageType.Integer: p.Set(System.Convert.ToInt32(v)); break;
                case StorageType.String: p.Set(v as string); break;
                case StorageType.ElementId: p.Set(v as ElementId); break;
            }
        }

        private static FamilySymbol NewSymbol(Document doc, Family family, SymbolDef sd)
        {
            var fs = new FamilySymbol { family = family, name = sd.Name, bic = family.def.Category };
            fs.AddTypeNameParams();
            AddMissingParams(fs, family.def, false, sd);
            doc.AddElement(fs);
            return fs;
        }

        internal static void AddMissingParams(Element e, FamilyDef def, bool instance, SymbolDef sd)
        {
            foreach (ParamDef pd in def.Params.Where(p => p.Instance == instance))
            {
                if (e.parameters.Any(p => p.Definition.Name == pd.Name && !(p.Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID))) continue;
                object v = sd != null && sd.Values.TryGetValue(pd.Name, out object sv) ? sv : pd.Value;
                var p = new Parameter(e, new InternalDefinition(pd.Name, BuiltInParameter.INVALID, pd.Spec), pd.StorageType, v is null ? null : v) { formula = pd.Formula };
                e.parameters.Add(p);
            }
        }

        internal static void RebuildConnectors(FamilyInstance fi, FamilyDef def)
        {
            var old = fi.connectors;
            fi.connectors = new List<Connector>();
            for (int i = 0; i < def.Connectors.Count; i++)
            {
                ConnectorDef cd = def.Connectors[i];
                var c = new Connector(fi, i) { localOrigin = cd.Origin, localDirection = cd.Direction, shape = cd.Shape };
                ConnectorFactory.BindFamilySizes(c, fi, cd);
                c.placement = () => fi.transform;
                Connector prev = old.FirstOrDefault(o => o.index == i);
                if (prev != null) foreach (Connector r in prev.refs.ToList()) { r.refs.Remove(prev); r.refs.Add(c); c.refs.Add(r); }
                fi.connectors.Add(c);
            }
        }

        /// <summary>Places a family instance of the symbol with the given placement.</summary>
        internal static FamilyInstance Place(Document doc, FamilySymbol symbol, Transform placement, Level level, Element host)
        {
            doc.RequireTransaction();
            if (symbol == null) throw new Exceptions.ArgumentNullException("symbol");
            if (!symbol.IsActive) throw new Exceptions.ArgumentException("The symbol is not active.\r\nParameter name: symbol");
            FamilyDef def = symbol.family.def;
            var fi = new FamilyInstance { symbol = symbol, typeId = symbol.Id, transform = placement, host = host, bic = def.Category };
            if (level == null)
                level = doc.AllElements.OfType<Level>().Where(l => l.Elevation <= placement.Origin.Z + 1e-9).OrderByDescending(l => l.Elevation).FirstOrDefault()
                        ?? doc.AllElements.OfType<Level>().OrderBy(l => l.Elevation).FirstOrDefault();
            fi.levelId = level?.Id ?? ElementId.InvalidElementId;
            fi.AddCommonModelParams();
            fi.AddComputed("Type", BuiltInParameter.ELEM_TYPE_PARAM, StorageType.ElementId, () => fi.typeId);
            fi.AddComputed("Family", BuiltInParameter.ELEM_FAMILY_PARAM, StorageType.ElementId, () => fi.symbol?.family?.Id ?? ElementId.InvalidElementId);
            fi.AddComputed("Family and Type", BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM, StorageType.ElementId, () => fi.typeId);
            fi.AddComputed("Level", BuiltInParameter.FAMILY_LEVEL_PARAM, StorageType.ElementId, () => fi.levelId);
            fi.AddComputed("Reference Level", BuiltInParameter.SCHEDULE_LEVEL_PARAM, StorageType.ElementId, () => fi.levelId);
            fi.AddComputed("Elevation from Level", BuiltInParameter.INSTANCE_ELEVATION_PARAM, StorageType.Double,
                () => fi.transform.Origin.Z - ((fi.doc?.GetElement(fi.levelId) as Level)?.Elevation ?? 0),
                v =>
                {
                    double target = (double)v + ((fi.doc?.GetElement(fi.levelId) as Level)?.Elevation ?? 0);
                    var t = new Transform(fi.transform) { Origin = new XYZ(fi.transform.Origin.X, fi.transform.Origin.Y, target) };
                    fi.transform = t;
                    fi.doc?.MarkModified(fi, null, geometry: true);
                }, SpecTypeId.Length);
            SymbolDef sd = def.Symbols.FirstOrDefault(s => s.Name == symbol.Name);
            AddMissingParams(fi, def, true, sd);
            doc.AddElement(fi);
            RebuildConnectors(fi, def);
            return fi;
        }
    }
}
