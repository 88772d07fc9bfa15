using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025;
using Busbar_2025.Commands;
using Busbar_2025.UserForms;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Busbar lines as the program leaves them once drawn and split, placed here directly
    /// rather than through the drawing and the split: STD feeder modules that the program downloaded
    /// (Helper.DownladFile) and Revit loaded, placed at their pieces' middles end to end along X with the updaters off as the split does, connected,
    /// each with the line's LineId, Line Name, size and EL_* values (KX 1250 A aluminium), Straight = 1 and "A custom" its length (STDFeederGenerator).</summary>
    public static class BusbarLine
    {
        public const double Mm = 304.8;
        const string Feeder = "1 631_VELVEREN_KX_STD_X_Feeder";

        /// <summary>A new project made the active one, its {3D} view open (the user's, for the commands that make 3D views).</summary>
        public static Document NewActiveDocument(Session session)
        {
            Document doc = session.UIApplication.Application.NewProjectDocument(UnitSystem.Metric);
            var uidoc = new UIDocument(doc);
            session.UIApplication.ActiveUIDocument = uidoc;
            uidoc.ActiveView = new FilteredElementCollector(doc).OfClass(typeof(View3D)).Cast<View3D>().First(v => v.Name == "{3D}");
            return doc;
        }

        public static List<FamilyInstance> Place(Document doc, string lineName, double y, params double[] piecesMm)
        {
            Helper.DownladFile(Feeder);
            string rfa = Path.Combine(@"C:\Users\" + App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + App.revitversion
                                      + @"\VELVEREN Busbar\" + Helper.GetSelectedProductName() + @"\Families\", Feeder + ".rfa");
            var placed = new List<FamilyInstance>();
            DuctUpdater.Unregister();
            InstanceUpdater.Unregister();
            using (var t = new Transaction(doc, "Split Method"))
            {
                t.Start();
                FamilySymbol symbol = Helper.GetSymbol(doc, Feeder, "Standard");
                if (symbol == null) Assert.True(doc.LoadFamilySymbol(rfa, "Standard", out symbol), rfa);
                if (!symbol.IsActive) symbol.Activate();
                double x = 0;
                foreach (double mm in piecesMm)
                {
                    FamilyInstance fi = doc.Create.NewFamilyInstance(new XYZ(x + mm / Mm / 2, y, 0), symbol, StructuralType.NonStructural);
                    fi.LookupParameter("A custom").Set(mm / Mm);
                    fi.LookupParameter("Special edition A").Set(mm < 3000 ? 1 : 0);
                    fi.LookupParameter("LineId").Set("id-" + lineName);
                    fi.LookupParameter("Line Name").Set(lineName);
                    fi.LookupParameter("D_Width").Set(182 / Mm);
                    fi.LookupParameter("D_Height").Set(150 / Mm);
                    fi.LookupParameter("EL_NominalCurrentCode").Set(12);
                    fi.LookupParameter("EL_NominalCurrent").Set(1250 / Mm);
                    fi.LookupParameter("Straight").Set(1);
                    if (placed.Count > 0) End(placed.Last(), 1).ConnectTo(End(fi, 0));
                    placed.Add(fi);
                    x += mm / Mm;
                }
                t.Commit();
            }
            DuctUpdater.Register();
            InstanceUpdater.Register();
            return placed;
        }

        public static Connector End(FamilyInstance fi, int id) => fi.MEPModel.ConnectorManager.Connectors.Cast<Connector>().First(c => c.Id == id);
    }

    /// <summary>Tests on lines of a new project of their own, made the active one while they run (logged in, the ribbon's
    /// product group chosen); the forms they leave open are closed after.</summary>
    public abstract class LineDocumentTests : IDisposable
    {
        protected readonly Session session;
        protected readonly Document doc;
        private readonly UIDocument previous;

        protected LineDocumentTests(Session session)
        {
            this.session = session;
            previous = session.UIApplication.ActiveUIDocument;
            doc = BusbarLine.NewActiveDocument(session);
            session.LogIn(); // the account command makes it the program's App.doc (whose families need no download)
            session.EnsureRibbon();
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Namespace.StartsWith("Busbar_2025")).ToList()) form.Close();
            session.UIApplication.ActiveUIDocument = previous;
        }
    }
}
