/*
 * Opens the ShaftControl form for the active project inside a transaction named "Voltage Drop
 * Calculation", then logs the click through UsageCalculater. Show opens the form modeless, so the
 * transaction is committed as soon as Show returns. Private helpers for direction vectors, points
 * along a direction and line-color overrides sit alongside.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Busbar_2019_2020_2021.Class;
using Busbar_2019_2020_2021.UserForms;
using Busbar_2019_2020_2021.Utils;
using System;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Check : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Autodesk.Revit.DB.Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message,
                                    ElementSet elements)
        {

            // A non-project document returns Succeeded without opening the form or logging the
            // click.
            if (!Helper.DocumentIsRevitProject(commandData)) return Result.Succeeded;

            uiapp = commandData.Application;
            uidoc = uiapp.ActiveUIDocument;
            doc = uidoc.Document;

            Transaction trans = new Transaction(doc, "Voltage Drop Calculation");
            trans.Start();
            ShaftControl f1 = new ShaftControl(commandData, doc, uidoc);
            f1.Show();
            trans.Commit();
            UsageCalculater usageCalculater = new UsageCalculater();
            usageCalculater.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email, Busbar_2019_2020_2021.Utils.InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), Busbar_2019_2020_2021.Utils.ProductStandarts.Main_Group, Busbar_2019_2020_2021.Utils.ActiveProject.Id, Busbar_2019_2020_2021.Utils.PlugIn_Info.Panel_Name);

            return Result.Succeeded;
        }

        /// <summary>
        /// Unit vector pointing from start toward end; from (0,0,0) to (2,0,0) it gives (1,0,0).
        /// </summary>
        private XYZ Directionn(XYZ start,XYZ end)
        {
            return end.Subtract(start).Normalize();
        }

        /// <summary>
        /// Returns the point reached by moving distance along direction from startpoint. The
        /// direction is normalized first, so its length does not matter: start (1,1,0), direction
        /// (0,3,4) and distance 10 give (1,7,8). A zero direction divides 0 by 0, giving NaN
        /// coordinates.
        /// </summary>
        private XYZ Coordinatee(XYZ startpoint, XYZ direction, double distance)
        {
            // Başlangıç noktası koordinatları
            double x1 = startpoint.X;
            double y1 = startpoint.Y;
            double z1 = startpoint.Z;

            // Yön vektörü koordinatları
            double xDir = direction.X;
            double yDir = direction.Y;
            double zDir = direction.Z;

            // mesafe
            double k = distance;

            // Yön vektörünün uzunluğu
            double magnitude = Math.Sqrt(xDir * xDir + yDir * yDir + zDir * zDir);

            // Yön vektörünün birim vektöre dönüştürülmesi
            double unitXDir = xDir / magnitude;
            double unitYDir = yDir / magnitude;
            double unitZDir = zDir / magnitude;

            // k mesafesi boyunca yol alırken yeni koordinatların hesaplanması
            double xK = x1 + k * unitXDir;
            double yK = y1 + k * unitYDir;
            double zK = z1 + k * unitZDir;

            return new XYZ(xK, yK, zK);
        }

        /// <summary>
        /// Overrides the element's projection line color with RGB (232,56,28) in the active view
        /// only. This changes the view, so it needs an open transaction.
        /// </summary>
        private void ChangeElementColor(Document doc, ElementId id)
        {
            Color newcolor = new Color(232, 56, 28);

            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
            ogs.SetProjectionLineColor(newcolor);

            doc.ActiveView.SetElementOverrides(id, ogs);
        }

    }
}
