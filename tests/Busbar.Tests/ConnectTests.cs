using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Busbar_2025.Commands.App.UI;
using Xunit;

namespace Busbar.Tests
{
    /// <summary>Connect and disconnect elements of drawn lines.</summary>
    [Collection("session")]
    public class ConnectTests
    {
        private readonly Session session;
        public ConnectTests(Session session) { this.session = session; }

        private Duct[] Ducts(string lineName) => new FilteredElementCollector(session.UIApplication.ActiveUIDocument.Document)
            .OfClass(typeof(Duct)).Cast<Duct>().Where(d => d.LookupParameter("Line Name")?.AsString() == lineName).ToArray();

        [Fact]
        public void Multi_connect_joins_the_next_line_at_the_nearest_ends_and_gives_both_one_LineId()
        {
            DrawLine("C1", "0 100 0\n10 100 0\n\n");
            DrawLine("C2", "10 100 0\n20 100 0\n\n");
            Duct a = Ducts("C1").Single(), b = Ducts("C2").Single();
            InterfaceItems.ClickedButtonsName = "Connect";
            string output = session.Run(new ConnectElement(), "CommandLink2\n" + a.Id.Value + "\n" + b.Id.Value + "\n\n");
            Assert.True(a.ConnectorManager.Connectors.Cast<Connector>().Any(c => c.IsConnected && c.AllRefs.Cast<Connector>().Any(r => r.Owner.Id == b.Id)), output);
            Assert.Equal(a.LookupParameter("LineId").AsString(), b.LookupParameter("LineId").AsString());
        }

        [Fact]
        public void Single_disconnect_frees_every_connector_of_the_picked_element()
        {
            DrawLine("C3", "0 120 0\n10 120 0\n10 130 0\n\n");
            Duct first = Ducts("C3").First();
            InterfaceItems.ClickedButtonsName = "Disconnect";
            string output = session.Run(new DisconnectElement(), "CommandLink1\n" + first.Id.Value + "\n");
            Assert.True(first.ConnectorManager.Connectors.Cast<Connector>().All(c => !c.IsConnected), output);
        }

        private void DrawLine(string name, string route) => LineTests.DrawLine(session, name, route);
    }
}
