using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025;
using Busbar_2025.Commands;
using Busbar_2025.SapExport;
using Busbar_2025.SapExport.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>SAP export. The ribbon offers the button only with the SAP authority, which the server never grants,
    /// so the tests call what SapExporter and SapExportForm call: AutoBusbarDataExtractor, then SapClientService.</summary>
    [Collection("session")]
    public class SapExportTests
    {
        const string Feeder = "1 631_VELVEREN_KX_STD_X_Feeder", KxCode = "000000000003015005";
        private readonly Session session;
        public SapExportTests(Session session) { this.session = session; }

        [Fact]
        public async Task Split_line_is_quoted_in_SAP_and_its_status_read_back()
        {
            Assert.False(GetUserInformations.SAP_Authority());
            Document doc = NewDocument(out FamilySymbol symbol);
            PlaceSplitLine(doc, symbol, "line-1", "BB-1", 3000, 3000, 1850);

            var extracted = await new AutoBusbarDataExtractor(doc).ExtractGroupedQuotationItemsAsync();
            Assert.True(extracted.IsSuccess, extracted.ErrorMessage);

            // SapExportForm.SendDataToSap with the form's default quotation number and user
            var config = AppConfiguration.CreateSapClientConfig("DEMOUSER", "secret");
            using (var client = new SapClientService(config, AppConfiguration.PreValidationApiUrl))
            {
                var request = new CreateQuotationRequest
                {
                    QuotationNumber = AppConfiguration.FormDefaults.DefaultQuotationNumber,
                    Items = extracted.QuotationItems.Where(x => !x.IsLineSeparator).ToList(),
                    SapCredentials = new SapCredentials { Username = "DEMOUSER", Password = "secret" }
                };
                var validated = await client.PreValidateQuotationAsync(request);
                var created = await client.CreateQuotationAsync(validated.Data);
                Assert.True(created.IsSuccess && created.Data.Success, created.ErrorMessage);
                Assert.Equal("11376002", created.Data.QuotationNumber);
                Assert.Empty(created.Data.Messages);
            }

            JArray received = ServerQuotationItems("11376002");
            Assert.Equal(new[] { KxCode + " 2", KxCode + " 1" }, received.Select(i => (string)i["MaterialNumber"] + " " + (int)i["Quantity"]));
            Assert.All(received, i => Assert.Equal("line-1", (string)i["PartNumber"]));
            var custom = extracted.QuotationItems[1].Characteristics.Single();
            Assert.Equal("UZUNLUK=1850", custom.Name + "=" + custom.Value);

            var status = await new CompleteSapIntegration().CheckQuotationStatusAsync("11376002", "DEMOUSER", "secret", AppConfiguration.SapApiBaseUrl);
            Assert.True(status.IsSuccess, status.ErrorMessage);
            Assert.Equal("CREATED", status.Data.Status);
            Assert.Equal("Quotation created with 2 items", status.Data.StatusDescription);
        }

        [Fact]
        public async Task Items_are_grouped_by_line_and_only_split_busbars_count()
        {
            Document doc = NewDocument(out FamilySymbol symbol);
            PlaceSplitLine(doc, symbol, "line-a", "A", 3000);
            PlaceSplitLine(doc, symbol, "line-b", "B", 3000, 3000);
            FamilyInstance notSplit = PlaceSplitLine(doc, symbol, "line-c", "C", 3000)[0];
            Set(doc, notSplit, "Straight", 0);

            var result = await new AutoBusbarDataExtractor(doc).ExtractGroupedQuotationItemsAsync();

            Assert.Equal(3, result.TotalElementCount);
            Assert.Equal(2, result.LineCount);
            Assert.Equal(new[] { "line-a 1 Line: A", "|=== HAT SONU: line-a ===", "line-b 2 Line: B" },
                result.QuotationItems.Select(i => i.IsLineSeparator ? "|" + i.Description : i.PartNumber + " " + i.Quantity + " " + i.ItemNote));
        }

        [Fact]
        public async Task Unknown_material_is_refused_and_a_quotation_needs_SAP_credentials()
        {
            Document doc = NewDocument(out FamilySymbol symbol);
            List<FamilyInstance> line = PlaceSplitLine(doc, symbol, "line-x", "X", 3000, 3000);
            Set(doc, line[1], "G_ProductCode", "3999999");

            var result = await new RevitToSapDataExtractor().ExtractQuotationItemsAsync(line);

            Assert.True(result.IsSuccess);
            Assert.Equal(new[] { "3999999" }, result.ValidationResult.NotFoundCodes);
            Assert.Contains("3999999", result.WarningMessage);
            Assert.Equal(KxCode, result.QuotationItems.Single().MaterialNumber);
            Assert.Equal("Malzeme veritabanında bulunamadı", result.ProcessedElements.Single(p => !p.IsProcessed).ErrorMessage);

            using (var client = new SapClientService(AppConfiguration.CreateSapClientConfig("DEMOUSER", ""), AppConfiguration.PreValidationApiUrl))
            {
                var refused = await client.CreateQuotationAsync(new CreateQuotationRequest { QuotationNumber = "1", Items = result.QuotationItems, SapCredentials = new SapCredentials { Username = "DEMOUSER" } });
                Assert.False(refused.IsSuccess);
                Assert.Equal("SAP kullanıcı bilgileri gereklidir.", refused.ErrorMessage);
            }
        }

        [Fact]
        public void A_converted_quantity_is_rounded_in_the_vendors_turkish_culture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                // a sales unit other than the base unit, 5 to 2: 1 becomes 2.5 ("2,5" in Turkish)
                using (var service = new MaterialValidationService())
                    Assert.Equal(3m, service.CalculateQuantity(1m, new MalzemeDto { Vrkme = "ST", Meins = "M", Katsy = 5, Umrez = 2 }));
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public async Task The_material_catalog_connection_test_fails_when_the_server_is_unreachable()
        {
            System.Environment.SetEnvironmentVariable("BUSBAR_SERVER", "http://127.0.0.1:1");
            try { Assert.False(await new RevitToSapDataExtractor().TestValidationConnectionAsync()); }
            finally { System.Environment.SetEnvironmentVariable("BUSBAR_SERVER", session.BaseUrl); }
        }

        // A new project whose STD feeder family the program downloaded from the server (Helper.DownladFile) and Revit loaded.
        // The ribbon's "Products" split button (which CreateI would build) names the product group the download folder is for.
        Document NewDocument(out FamilySymbol symbol)
        {
            session.EnsureRibbon(); // its "Products" button names the download folder (E-LINE KX first)
            Document doc = session.UIApplication.Application.NewProjectDocument(UnitSystem.Metric);
            App.doc = doc; // as every command does before it downloads
            Session.Console(() => Helper.DownladFile(Feeder));
            // where the program unzipped it: ZipFile.ExtractToDirectory joins its Windows-named folder and the entry with Path.Combine
            string rfa = Path.Combine("C:\\Users\\" + App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + App.revitversion
                         + "\\VELVEREN Busbar\\E-LINE KX\\Families\\", Feeder + ".rfa");
            using (var t = new Transaction(doc, "Load"))
            {
                t.Start();
                Assert.True(doc.LoadFamilySymbol(rfa, "Standard", out symbol), rfa);
                t.Commit();
            }
            return doc;
        }

        // The modules of one line placed as the split places them (STDFeederGenerator): one instance per piece along X,
        // "Special edition A"/"A custom" for a piece shorter than 3000 mm, the line's LineId and Line Name, Straight = 1.
        static List<FamilyInstance> PlaceSplitLine(Document doc, FamilySymbol symbol, string lineId, string lineName, params double[] piecesMm)
        {
            var placed = new List<FamilyInstance>();
            Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().First();
            double x = 0;
            Busbar_2025.Commands.App.UI.Split.SplitUsingNow = true; // the split's own edits are left alone by the updaters
            using (var t = new Transaction(doc, "Split Method"))
            {
                t.Start();
                if (!symbol.IsActive) symbol.Activate();
                foreach (double mm in piecesMm)
                {
                    double length = mm / BusbarLine.Mm;
                    FamilyInstance fi = doc.Create.NewFamilyInstance(new XYZ(x + length / 2, 0, 0), symbol, level, StructuralType.NonStructural);
                    fi.LookupParameter("Special edition A").Set(mm < 3000 ? 1 : 0);
                    if (mm < 3000) fi.LookupParameter("A custom").Set(length);
                    fi.LookupParameter("LineId").Set(lineId);
                    fi.LookupParameter("Line Name").Set(lineName);
                    fi.LookupParameter("Straight").Set(1);
                    placed.Add(fi);
                    x += length;
                }
                t.Commit();
            }
            Busbar_2025.Commands.App.UI.Split.SplitUsingNow = false;
            return placed;
        }

        static void Set(Document doc, Element e, string name, object value)
        {
            using (var t = new Transaction(doc, "Edit"))
            {
                t.Start();
                if (value is int i) e.LookupParameter(name).Set(i); else e.LookupParameter(name).Set((string)value);
                t.Commit();
            }
        }

        JArray ServerQuotationItems(string number) =>
            (JArray)JObject.Parse(File.ReadAllText(Path.Combine(session.Server.StateDir, "quotations.json")))["Quotations"][number]["Items"];
    }
}
