/*
 * Shows the shaft control window inside a transaction and then logs the button usage, for project
 * documents only. The private helpers compute a unit direction between two points, a point offset
 * along a direction, and a red projection-line override in the active view. Execute does not call
 * them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using Autodesk.Revit.Attributes;
using Busbar_2025._06_Shaft_Control;


namespace Busbar_2025.Commands.App.UI
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class Check : IExternalCommand
    {
        UIApplication uiapp;
        UIDocument uidoc;
        Document doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Helper.DocumentIsRevitProject(commandData) == true)
            {
                uiapp = commandData.Application;
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;
                // The transaction is committed right after Show returns; changes made later from
                // the window fall outside it.
                Transaction transaction = new Transaction(doc, "Voltage Drop Calculation");
                transaction.Start();
                ShaftControl shaftControl = new ShaftControl(commandData, doc, uidoc);
                shaftControl.Show();
                transaction.Commit();

                UsageCalculater usg = new UsageCalculater();
                usg.ClickLog_R2(
                        Busbar_2025.App.user_Informations.Email,
                        InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "),
                        ProductStandarts.Main_Group,
                        ActiveProject.Id,
                        PlugIn_Info.Panel_Name
                    );
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Returns the unit vector from start toward end; equal points give a zero-length vector to
        /// normalize.
        /// </summary>
        private XYZ Directionn(XYZ start, XYZ end)
        {
            return end.Subtract(start).Normalize();
        }

        /// <summary>
        /// Moves from startpoint by distance along direction after normalizing it. Example: start
        /// (1,2,3), direction (0,3,4), magnitude 5, distance 10 gives (1,8,11). A zero direction
        /// divides 0 by 0 and yields NaN coordinates.
        /// </summary>
        private XYZ Coordinatee(XYZ startpoint, XYZ direction, double distance)
        {
            double x0 = startpoint.X;
            double y0 = startpoint.Y;
            double z0 = startpoint.Z;

            double a = direction.X;
            double b = direction.Y;
            double c = direction.Z;

            double d = distance;

            // Yönlü vektörün vektör büyüklüğünü hesaplayarak normalize edelim
            double magnitude = Math.Sqrt(a * a + b * b + c * c);
            double normalizedDirectionX = a / magnitude;
            double normalizedDirectionY = b / magnitude;
            double normalizedDirectionZ = c / magnitude;

            // Hedef noktanın koordinatlarını hesaplayalım
            double targetX = x0 + d * normalizedDirectionX;
            double targetY = y0 + d * normalizedDirectionY;
            double targetZ = z0 + d * normalizedDirectionZ;

            XYZ xyz = new XYZ(targetX, targetY, targetZ);
            return xyz;
        }


        /// <summary>
        /// Overrides only the projection line color to RGB (232,56,28) in the active view. As a
        /// model change, it needs an open transaction.
        /// </summary>
        private void ChangeElementColor(Document doc, ElementId id)
        {
            Color color = new Color(232, 56, 28);
            OverrideGraphicSettings settings = new OverrideGraphicSettings();
            settings.SetProjectionLineColor(color);
            doc.ActiveView.SetElementOverrides(id, settings);
        }
    }
}
