/*
 * Compares level heights with busbar connector heights in a Revit document. ShaftControl can list
 * levels with scaled elevations, list the connector heights of a picked element, and collect
 * levels into LevelInfos. In NewMethod it checks each picked element's highest connector against
 * the levels above it and creates a pipe where a level lies within 400 scaled units. Lengths are
 * multiplied by UnitType.UnitFactor before display or comparison. SetLevelElevations and NewMethod
 * read LevelInfos, which only GetLevelInfos fills.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UIFramework;

namespace Busbar_2025._06_Shaft_Control
{
    class ShaftControl
    {
        Document doc;
        UIDocument uidoc;
        ExternalCommandData commandData;
        /// <summary>
        /// Factor every internal length is multiplied by before it is shown or compared with 400.
        /// It is built once from the document in the constructor.
        /// </summary>
        UnitType _unitType;
        public List<LevelInfos> LevelInfos = new List<LevelInfos>();
        public ShaftControl(ExternalCommandData _commandData, Document document, UIDocument uIDocument)
        {
            doc = document;
            uidoc = uIDocument;
            commandData = _commandData;
            UnitType unitType = new(doc);
            _unitType = unitType;
        }

        /// <summary>
        /// Lists every Level's name and scaled elevation, adds a count, and shows the result in a
        /// TaskDialog. It does not touch LevelInfos.
        /// </summary>
        public void Getinfo_Level()
        {
            StringBuilder levelString = new StringBuilder();

            int num = 0;
            var lvls = new FilteredElementCollector(doc);

            foreach (Element e in lvls.OfClass(typeof(Level)).ToElements())
            {
                Level level = e as Level;
                if (level != null)
                {
                    num++;

                    levelString.Append("\nLevel Name: " + level.Name);
                    levelString.Append("\n\tElevation: " + (level.Elevation * _unitType.UnitFactor));
                }
            }

            levelString.Append("\n\n There are " + num + " levels in the document!");

            TaskDialog.Show("Revit", levelString.ToString());
        }

        /// <summary>
        /// Appends one entry per Level without clearing the list first, so each call adds another
        /// full set of levels.
        /// </summary>
        public void GetLevelInfos()
        {
            FilteredElementCollector lvls = new FilteredElementCollector(doc);
            foreach (Element e in lvls.OfClass(typeof(Level)).ToElements())
            {
                Level level = e as Level;
                if (level != null)
                {
                    LevelInfos _info = new LevelInfos
                    {
                        Level = level,
                        Name = level.Name,
                        Elevation = level.Elevation,
                    };
                    LevelInfos.Add(_info);
                }
            }
        }

        /// <summary>
        /// Overwrites each collected level's elevation with 5, 10, 15, ... internal units in list
        /// order: index 0 gets 5*(1+0)=5, and index 2 gets 15. A failure on one level is shown in a
        /// dialog, and the loop moves on.
        /// </summary>
        public void SetLevelElevations()
        {

            for (int i = 0; i < LevelInfos.Count(); i++)
            {
                try
                {
                    LevelInfos[i].Level.Elevation = 5 * (1 + i);

                }
                catch (Exception e)
                {

                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), e.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }

            }
        }
        /// <summary>
        /// Asks the user to pick one element and lists each connector's Z coordinate, scaled by
        /// UnitFactor, one per line.
        /// </summary>
        public void ElevationOfElement()
        {

            Element element = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            List<Connector> connectors = LineProps.ElementConnectors(element);
            string elevation = string.Empty;
            for (int i = 0; i < connectors.Count(); i++)
            {
                elevation += "Con " + i.ToString() + " : " + (connectors[i].Origin.Z * _unitType.UnitFactor) + "\n";
            }
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), elevation.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

        }


        /// <summary>
        /// For each picked element, takes the highest connector Z as p1 and walks LevelInfos. The
        /// first level above p1 within 400 scaled units gets a pipe created, and the level loop for
        /// that element stops.
        /// </summary>
        public void NewMethod()
        {
            GetLevelInfos();
            IList<Reference> element = uidoc.Selection.PickObjects(ObjectType.Element);
            int num = element.Count;
            for (int i = 0; i < num; i++)
            {
                List<Connector> connectors = LineProps.ElementConnectors(doc.GetElement(element[i].ElementId));
                try
                {
                    // An element with no connectors makes First throw; that exception, or any
                    // other, silently skips the rest of that element.
                    double maxelevation = connectors.First().Origin.Z;
                    for (int j = 0; j < connectors.Count(); j++)
                    {
                        if (connectors[j].Origin.Z > maxelevation)
                        {
                            maxelevation = connectors[j].Origin.Z;
                        }
                    }

                    XYZ p1 = new XYZ(0, 0, maxelevation);
                    for (int k = 0; k < LevelInfos.Count; k++)
                    {

                        XYZ p2 = new XYZ(0, 0, LevelInfos[k].Elevation);
                        // Both points have X and Y at 0, so the line is vertical. A level exactly
                        // at p1 gives a zero-length line, which Line.CreateBound rejects with an
                        // exception.
                        Line line = Line.CreateBound(p1, p2);
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Direction : " + line.Direction, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                        // Z > 0 means the level lies above the highest connector, so levels below
                        // are skipped.
                        if (line.Direction.Z > 0)
                        {
                            double distance = LineProps.Distance(p1, p2);
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Distance to up level : " + (distance * _unitType.UnitFactor).ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            // If UnitFactor were 100, a gap of 3.5 gives 350, which is within 400,
                            // while a gap of 4.5 gives 450 and is passed over.
                            if ((distance * _unitType.UnitFactor) <= 400)
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Eleman floor hizasına çok yakın !", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                // Places the pipe at the midpoint of the first and last connector
                                // origins.
                                LineProps.CreatePipe(doc, (connectors.First().Origin + connectors.Last().Origin) / 2, new XYZ());
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), element[i].ElementId.IntegerValue.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                break;

                            }
                        }

                    }
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Bitti", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
                catch (Exception)
                {


                }

            }
        }
        /// <summary>
        /// Opens the modeless ShaftBusbarForm with an ExternalEvent for ShaftHandler. It does not
        /// use the level data gathered in this class.
        /// </summary>
        public void Show()
        {
            UIApplication uiapp = commandData.Application;
            UserForms.ShaftBusbarForm Form = new(ExternalEvent.Create(new UserForms.ShaftHandler()), uiapp);
            Form.Show();
        }
    }

    /// <summary>
    /// Snapshot of one Level: Name and Elevation are copied at collection time and are not
    /// refreshed when the level changes.
    /// </summary>
    class LevelInfos
    {
        public Level Level { get; set; }
        public string Name { get; set; }
        public double Elevation { get; set; }
    }

    public class FictiveLevel
    {
        public string Name { get; set; }
        public int Elevation { get; set; }
        public int Thickness { get; set; }
        public int Bottom { get; set; }
        public int Up { get; set; }
        public int FloorHeight { get; set; }
    }

    public class ElementInfo
    {
        public string Name { get; set; }
        public ElementId Id { get; set; }
        public double MidPoint_X { get; set; }
        public double MidPoint_Y { get; set; }
        public double MidPoint_Z { get; set; }
        public Location Location { get; set; }

    }
}
