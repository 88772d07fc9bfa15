using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025;
using Busbar_2025.EasyBusbarEntegration;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using Busbar_2025.EasyBusbarEntegration.Services;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>ImportEasyBusbarFile, run by class name (its button needs the EasyBusbar authority, which the server never grants).</summary>
    [Collection("session")]
    public class EasyBusbarImportTests
    {
        private readonly Session session;

        public EasyBusbarImportTests(Session session)
        {
            this.session = session;
            // The import's error log goes to LocalApplicationData; keep it in the session's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(session.WorkDir, "local"));
            // Helper.CheckFiles makes the families folder under its Windows name; FamilyLoader names it through Path.Combine,
            // which under Mono is another (nested) folder: make that one as Windows has it.
            Directory.CreateDirectory(Path.Combine(@"C:\Users", App.userName_, "AppData", "Roaming", "Autodesk", "Revit", "Addins", App.revitversion, "VELVEREN Busbar", "E-LINE KX", "Families"));
        }

        // The file dialog is answered through FileDialogSelector's own seam (SetMockedFilePath).
        private Result Import(string path, out string message, out string output)
        {
            FileDialogSelector.SetMockedFilePath(path);
            string msg = "";
            Result result = Result.Failed;
            output = Session.Console(() => result = new ImportEasyBusbarFile().Execute(new ExternalCommandData(session.UIApplication), ref msg, new ElementSet()));
            message = msg;
            return result;
        }

        private static Connector End(FamilyInstance fi, int id) => fi.MEPModel.ConnectorManager.Connectors.Cast<Connector>().First(c => c.Id == id);
        private static void Near(XYZ expected, XYZ actual) => Assert.True(expected.IsAlmostEqualTo(actual), expected + " != " + actual);
        private static double Number(Element e, string name) => e.LookupParameter(name).StorageType == StorageType.Double ? e.LookupParameter(name).AsDouble() : e.LookupParameter(name).AsInteger();

        [Fact]
        public void Import_places_turns_connects_and_sets_a_line_and_logs_the_product_with_no_family()
        {
            var before = new FilteredElementCollector(session.Document).OfClass(typeof(FamilyInstance)).ToElementIds();
            string file = Path.Combine(Path.GetDirectoryName(typeof(EasyBusbarImportTests).Assembly.Location), "EasyBusbarLine.json");

            Assert.Equal(Result.Succeeded, Import(file, out _, out string output));

            // straight, straight, elbow L, (FDM: no family), reduction R08, plug-in feeder, in the order of the file's tree
            List<FamilyInstance> placed = new FilteredElementCollector(session.Document).OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>().Where(i => !before.Contains(i.Id)).OrderBy(i => i.Id.Value).ToList();
            Assert.Equal(new[] { "1 631_VELVEREN_KX_STD_X_Feeder", "1 631_VELVEREN_KX_STD_X_Feeder", "2 631_VELVEREN_KX_RLUD_Elbow",
                "631_VELVEREN_KX_RD_Reduction", "631_VELVEREN_KX_P_STD_X_Plug-In Feeder_One Way Notr Left" }, placed.Select(i => i.Symbol.FamilyName));
            FamilyInstance first = placed[0], second = placed[1], elbow = placed[2], reduction = placed[3], feeder = placed[4];

            // The line starts at matrixWorld's origin (cm) and runs along its Y axis, neutral on its -Z side (world -X);
            // each product takes its length (UZUNLUK, mm); the L elbow turns to the neutral side, the rest runs on.
            Near(new XYZ(10, 20, 0), End(first, 0).Origin);
            Near(XYZ.BasisY, first.GetTransform().BasisX);
            Near(new XYZ(10, 20 + 3000 / BusbarLine.Mm, 0), End(second, 1).Origin);
            Near(new XYZ(9, 21 + 3000 / BusbarLine.Mm, 0), End(elbow, 1).Origin);
            Near(-XYZ.BasisX, End(elbow, 1).CoordinateSystem.BasisZ);
            Near(-XYZ.BasisX, feeder.GetTransform().BasisX);
            Near(-XYZ.BasisY, feeder.GetTransform().BasisY);
            Near(new XYZ(9 - 1.64 - 1500 / BusbarLine.Mm, 21 + 3000 / BusbarLine.Mm, 0), End(feeder, 1).Origin);
            Assert.All(placed.Skip(1), i => Assert.True(End(placed[placed.IndexOf(i) - 1], 1).IsConnectedTo(End(i, 0))));

            // the line's values on every product (mm to feet, material and current codes), each product's own on it;
            // after the reduction, its 800 A from the module services (8, width 122 mm for 800 A aluminium KX)
            Assert.All(placed, i =>
            {
                bool reduced = i == reduction || i == feeder;
                Assert.Equal("L1", i.LookupParameter("Line Name").AsString());
                Assert.Equal((reduced ? 122 : 182) / BusbarLine.Mm, Number(i, "D_Width"), 9);
                Assert.Equal(i == feeder ? 8 : 12, Number(i, "EL_NominalCurrentCode"));
                Assert.Equal(1, Number(i, "EL_BusbarMaterial"));
            });
            Assert.Equal(8, Number(reduction, "NominalCurrentCode_Output"));
            Assert.Equal(2000 / BusbarLine.Mm, Number(first, "A custom"), 9);
            Assert.Equal(1, Number(first, "Special edition A"));
            Assert.Equal("3016103", elbow.LookupParameter("G_ProductCode").AsString());
            Assert.Equal(400 / BusbarLine.Mm, Number(feeder, "PA custom"), 9);
            Assert.Equal(new[] { 1.0, 1, 1, 0 }, new[] { "Plugin_Type", "Special Edition PA", "1. window", "2. window" }.Select(n => Number(feeder, n)));

            // the product with no family: its download fails, it is logged (and written to the day's log) and skipped
            List<ErrorInfo> errors = ErrorLogger.GetErrors();
            Assert.Equal(new[] { ErrorCode.DownloadFailed, ErrorCode.FamilyLoadFailed, ErrorCode.ElementProcessingFailed }, errors.Select(e => e.Code).ToArray());
            Assert.Contains("Family: 631_VELVEREN_KX_FDM_Phase Transposition Module", errors[1].Details);
            Assert.Equal(("3016104", "L1"), (errors[2].SAPCode, errors[2].LineName));
            Assert.Contains("Toplam hata: 3", output);
            string log = Path.Combine(session.WorkDir, "local", "VELVEREN Busbar", "Logs", "ErrorLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            Assert.Contains("[FamilyLoadFailed] Could not download family file", File.ReadAllText(log));
        }

        [Fact]
        public void Import_without_a_file_fails_before_touching_the_document()
        {
            int count = new FilteredElementCollector(session.Document).WhereElementIsNotElementType().GetElementCount();

            Assert.Equal(Result.Failed, Import(Path.Combine(session.WorkDir, "none.json"), out string message, out _));

            Assert.Equal("JSON file not found.", message);
            Assert.Equal(ErrorCode.FileNotFound, ErrorLogger.GetErrors().Single().Code);
            Assert.Equal(count, new FilteredElementCollector(session.Document).WhereElementIsNotElementType().GetElementCount());
        }

        [Fact]
        public void Reduction_module_the_services_do_not_know_takes_its_values_from_the_built_in_table()
        {
            var line = new Dictionary<string, object> { ["ANA_URUN_GRUBU"] = "KX", ["ILETKEN_CINSI"] = "Al", ["ILETKEN_SAYISI"] = "05" };
            var values = new Dictionary<string, object>();

            Assert.True(ModuleCodeConfigHelper.AddRdValues(3015780, values, line)); // R12 in the code's table, not in the server's

            Assert.Equal(new object[] { 12, "1250", 182, 150 }, new[] { "ANMA_AKIMI_RD", "AKIM_TANIMI_RD", "BUSBAR_GENISLIK_RD", "BUSBAR_YUKSEKLIK_RD" }.Select(k => values[k]));
        }
    }
}
