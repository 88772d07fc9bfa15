// Part of the stand-in of the vendor's back end: the SAP and module services, computed from the server's own tables.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VelverenServer
{
    static class Sap
    {
        public static Reply Handle(Server server, Store store, Request r)
        {
            string p = r.Path.TrimEnd('/').ToLowerInvariant();
            JObject body;
            try { body = string.IsNullOrWhiteSpace(r.Body) ? new JObject() : JObject.Parse(r.Body); }
            catch { return Reply.Json(new JObject { ["message"] = "Body is not a JSON object." }, 400); }
            store.Log("sap.log", r.Path + "\t" + r.Body);

            if (p == "/api/product/pre-validate") return Reply.Json(body);
            if (p == "/api/quotation/create") return Create(server, store, body);
            if (p == "/api/quotation/status")
                return Reply.Json(new JObject { ["Results"] = new JArray(((body["QuotationNumbers"] as JArray) ?? new JArray()).Select(n => Status(store, (string)n) ?? Missing((string)n))) });
            if (p.StartsWith("/api/quotation/status/"))
            {
                var st = Status(store, r.Path.TrimEnd('/').Substring("/api/quotation/status/".Length));
                return st != null ? Reply.Json(st) : Reply.Json(new JObject { ["message"] = "Quotation not found." }, 404);
            }
            if (p == "/api/malzemeler/validate")
            {
                var wanted = ((body["MaterialCodes"] as JArray) ?? new JArray()).Select(x => ((string)x ?? "").Trim()).ToList();
                var rows = Materials(server).Where(m => wanted.Contains((string)m["Matnr"])).GroupBy(m => (string)m["Matnr"]).Select(g => g.First());
                return Reply.Json(new JArray(rows));
            }
            if (p == "/api/products/rmodule" || p == "/api/product/rmodule")
            {
                var m = server.Table("sap_modules")["Modules"]?.FirstOrDefault(x => (string)x["sapCode"] == ((string)body["sapCode"] ?? "").Trim());
                return m == null ? Reply.Json(new JObject { ["message"] = "Module not found." }, 404)
                    : Reply.Json(new JObject { ["ANMA_AKIMI"] = m.Value<int>("ANMA_AKIMI"), ["AKIM_TANIMI"] = m.Value<int>("AKIM_TANIMI") });
            }
            if (p == "/api/products/width-height" || p == "/api/product/width-height") return WidthHeight(server, body);
            if (p == "/api/products/search") return Search(server, body);
            return Reply.Json(new JObject { ["message"] = "Not found." }, 404);
        }

        static JObject[] Materials(Server server) => server.Table("sap_materials")["Materials"]?.OfType<JObject>().ToArray() ?? new JObject[0];

        static Reply Create(Server server, Store store, JObject req)
        {
            var known = Materials(server).ToDictionary(m => (string)m["Matnr"]);
            var items = (req["Items"] as JArray) ?? new JArray();
            var messages = new JArray();
            var processed = new JArray();
            foreach (JObject it in items.OfType<JObject>())
            {
                if ((bool?)it["IsLineSeparator"] == true) continue;
                string matnr = (string)it["MaterialNumber"] ?? "";
                if (!known.TryGetValue(matnr.TrimStart('0'), out var mat)) // SAP sends MATNR padded to 18 digits
                    messages.Add(new JObject { ["Type"] = "W", ["Id"] = "ZSD", ["Number"] = "014", ["Message"] = "Material " + matnr + " is not maintained.", ["Parameter"] = "", ["Field"] = "MATNR", ["System"] = "S4D" });
                processed.Add(new JObject
                {
                    ["MaterialNumber"] = matnr,
                    ["Description"] = string.IsNullOrEmpty((string)it["Description"]) ? (string)mat?["En"] ?? "" : (string)it["Description"],
                    ["Quantity"] = it["Quantity"] ?? 0,
                    ["PartNumber"] = it["PartNumber"] ?? "",
                    ["EasyPosition"] = it["EasyPosition"] ?? "",
                });
            }
            string number = store.Change("quotations", s =>
            {
                string n = ((string)req["QuotationNumber"] ?? "").Trim();
                if (n.Length == 0) { int next = (s["last"]?.Value<int>() ?? 20000000) + 1; s["last"] = next; n = next.ToString(); }
                var q = (JObject)(s["Quotations"] ?? (s["Quotations"] = new JObject()));
                q[n] = new JObject { ["Items"] = processed, ["CreatedAt"] = DateTime.UtcNow.ToString("o") };
                return n;
            });
            return Reply.Json(new JObject { ["Success"] = true, ["QuotationNumber"] = number, ["ReturnValue"] = "", ["Messages"] = messages, ["ProcessedItems"] = processed });
        }

        static JObject Status(Store store, string number) => store.Read("quotations", s =>
            s["Quotations"]?[number] is JObject q
                ? new JObject { ["QuotationNumber"] = number, ["Status"] = "CREATED", ["StatusDescription"] = "Quotation created with " + ((q["Items"] as JArray)?.Count ?? 0) + " items", ["Messages"] = new JArray(), ["HasError"] = false }
                : null);

        static JObject Missing(string number) =>
            new JObject { ["QuotationNumber"] = number, ["Status"] = "NOT_FOUND", ["StatusDescription"] = "Quotation not found", ["Messages"] = new JArray(), ["HasError"] = true };

        // the module's product (data/sap_products.json); its flange width (FLANS_ENI) is the busbar's width for the asked current and conductor
        static Reply Search(Server server, JObject b)
        {
            var row = server.Table("sap_products")["Products"]?.OfType<JObject>().FirstOrDefault(x => (string)x["ModulKodu"] == ((string)b["ModulKodu"] ?? "").Trim());
            if (row == null) return Reply.Json(new JObject { ["message"] = "Product not found." }, 404);
            string amp = ((string)b["AkimTanimi"] ?? "").Replace("A", "").Trim(), material = ((string)b["IletkenCinsi"] ?? "").StartsWith("Al") ? "Aluminium" : "Copper";
            var specs = server.Table("busbar_plugin_specifications")["Busbar_PlugIn_Specifications"]?.OfType<JObject>().Where(s => (string)s["amper"] == amp && (string)s["material"] == material).ToList()
                        ?? new System.Collections.Generic.List<JObject>();
            var spec = specs.FirstOrDefault(s => (string)s["product_group_name"] == (string)row["ANA_URUN_GRUBU"]) ?? specs.FirstOrDefault();
            var rows = ((JArray)row["Characteristics"]).OfType<JObject>().ToList();
            if (spec != null)
            {
                string width = ((string)spec["width"]).Split('-')[0].Trim();
                rows.Insert(0, new JObject { ["ATNAM"] = "FLANS_ENI", ["ATWRT"] = width, ["MIN_D"] = width, ["MAX_D"] = width });
            }
            int productId = row.Value<int>("MATNR") % 100000, id = productId * 100;
            var characteristics = new JArray(rows.Select(c => { int cid = ++id; return new JObject
            {
                ["CharacteristicID"] = cid, ["ProductID"] = productId, ["ATNAM"] = c["ATNAM"], ["ATINN"] = cid.ToString(), ["ATWRT"] = c["ATWRT"], ["ATWTB"] = c["ATWRT"],
                ["ATFLV"] = c["ATWRT"], ["ATFOR"] = "NUM", ["KISIT_VAR"] = "X", ["ZLOJ"] = "", ["NO_INPUT"] = "", ["KARAK_GRUP"] = "",
                ["Constraints"] = new JArray(new JObject { ["ConstraintID"] = cid, ["CharacteristicID"] = cid, ["KOL_SIRASI"] = "1", ["MIN_D"] = c["MIN_D"], ["MAX_D"] = c["MAX_D"] }),
            }; }));
            return Reply.Json(new JObject { ["ProductID"] = productId, ["MATNR"] = row["MATNR"], ["SPART"] = row["SPART"], ["ANA_URUN_GRUBU"] = row["ANA_URUN_GRUBU"], ["ALT_URUN_GRUBU"] = row["ALT_URUN_GRUBU"], ["Characteristics"] = characteristics });
        }

        // width from the specifications (amper + material [+ group]), height from the heights by conductor count.
        static Reply WidthHeight(Server server, JObject b)
        {
            string amp = ((string)b["AKIM_TANIMI"] ?? "").Trim(), group = ((string)b["ANA_URUN_GRUBU"] ?? "").Trim();
            string cins = ((string)b["ILETKEN_CINSI"] ?? "").Trim().ToLowerInvariant();
            string material = cins.StartsWith("al") ? "Aluminium" : cins.StartsWith("bak") || cins.StartsWith("cu") || cins.StartsWith("cop") ? "Copper" : "";
            string conductors = ((string)b["ILETKEN_SAYISI"] ?? "").Trim().TrimStart('0').PadLeft(2, '0');
            var specs = server.Table("busbar_plugin_specifications")["Busbar_PlugIn_Specifications"]?.OfType<JObject>().Where(s => (string)s["amper"] == amp).ToList()
                        ?? new System.Collections.Generic.List<JObject>();
            var spec = specs.FirstOrDefault(s => (group.Length == 0 || (string)s["product_group_name"] == group) && (material.Length == 0 || (string)s["material"] == material))
                       ?? specs.FirstOrDefault(s => material.Length == 0 || (string)s["material"] == material) ?? specs.FirstOrDefault();
            if (spec == null) return Reply.Json(new JObject { ["message"] = "No busbar for " + amp + " A." }, 404);
            string width = ((string)spec["width"]).Split('-')[0].Trim();
            var heights = server.Table("busbar_plugin_product_heights_by_conductors")["Busbar_PlugIn_Product_Heights_By_Conductors"]?.OfType<JObject>().ToList()
                          ?? new System.Collections.Generic.List<JObject>();
            var h = heights.FirstOrDefault(x => (string)x["product_group_name"] == (string)spec["product_group_name"] && (string)x["conductor"] == conductors)
                    ?? heights.FirstOrDefault(x => (string)x["product_group_name"] == (string)spec["product_group_name"]);
            return Reply.Json(new JObject { ["BUSBAR_GENISLIK"] = width, ["BUSBAR_YUKSEKLIK"] = (string)h?["busbarHeight"] ?? "150" });
        }
    }
}
