/*
 * Helpers for inspecting levels and elements in a vertical shaft and for opening the shaft busbar
 * form. Level data is read either into a text report or into the LevelInfos list, which
 * SetLevelElevations and NewMethod rely on, so GetLevelInfos must run first; NewMethod calls it
 * itself. Heights shown to the user are multiplied by UnitType.UnitFactor, built once in the
 * constructor from the document. NewMethod finds, for each picked element, levels above its
 * highest connector and places a pipe at the element's middle when such a level lies within 400
 * converted units.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2019_2020_2021.UserForms;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    class ShaftControl
    {
        Document doc;
        UIDocument uidoc;
        ExternalCommandData commandData;
        UnitType _unitType;
        /// <summary>
        /// Filled by GetLevelInfos and never cleared, so calling it twice lists each level twice.
        /// </summary>
        public List<LevelInfos> LevelInfos = new List<LevelInfos>();
        public ShaftControl(ExternalCommandData _commandData, Document document, UIDocument uIDocument) 
        {
            doc = document;
            uidoc = uIDocument;
            commandData = _commandData;
            UnitType unitType = new UnitType(doc);
            _unitType = unitType;
            
        }
        /// <summary>
        /// Builds one report of every level's name and converted elevation, followed by the count,
        /// and shows it in a single TaskDialog.
        /// </summary>
        public void Getinfo_Level()
        {
            StringBuilder warningMessage = new StringBuilder();
            int k = 0;

            FilteredElementCollector levelCollector = new FilteredElementCollector(doc);
            ICollection<Element> levels = levelCollector.OfClass(typeof(Level)).ToElements();

            foreach (Element element in levels)
            {
                Level level = element as Level;
                if (null != level)
                {

                    k++;
                    warningMessage.Append("\nLevel Name: " + level.Name);
                    // Level.Elevation is in Revit internal units; UnitFactor converts it for
                    // display.
                    warningMessage.Append("\n\tElevation: " + (level.Elevation * _unitType.UnitFactor).ToString());

                }
            }
            warningMessage.Append("\n\n There are " + k.ToString() + " levels in the document!");
            TaskDialog.Show("Revit", warningMessage.ToString());
        }
        public void GetLevelInfos()
        {
            FilteredElementCollector levelCollector = new FilteredElementCollector(doc);
            ICollection<Element> levels = levelCollector.OfClass(typeof(Level)).ToElements();
            foreach (Element element in levels)
            {
                Level level = element as Level;
                if (null != level)
                {
                    LevelInfos info = new LevelInfos
                    {
                        Level = level,
                        Name = level.Name,
                        Elevation = level.Elevation
                    };
                    LevelInfos.Add(info);

                }
            }
        }
        public void SetLevelElevations()//Debug üzerine
        {
            for (int i = 0; i < LevelInfos.Count(); i++)
            {
                try
                {
                    // Assigns 5, 10, 15 … internal units in list order; a level whose assignment
                    // throws is reported in a dialog and the loop goes on with the next one.
                    LevelInfos[i].Level.Elevation = 5 * (1 + i);
                }
                catch (System.Exception ex)
                {

                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
                
            }
        }
        /// <summary>
        /// Lets the user pick one element and lists the converted Z height of each of its
        /// connectors, numbered from 0.
        /// </summary>
        public void ElevationOfElement()
        {
            Element element = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            List<Connector> connectors = LineProps.ElementConnectors(element);
            string a = string.Empty;
            for (int i = 0; i < connectors.Count(); i++)
            {
                a = a + "Con " + (i).ToString() + " : " + (connectors[i].Origin.Z * _unitType.UnitFactor).ToString() + "\n";
            }
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), a.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }
        /// <summary>
        /// For each picked element, the highest connector Z is compared with each level elevation
        /// in LevelInfos order.
        /// </summary>
        public void NewMethod()
        {
            GetLevelInfos();
            IList<Reference> pickedElements = uidoc.Selection.PickObjects(ObjectType.Element);
            for (int i = 0; i < pickedElements.Count(); i++)
            {
                List<Connector> connectors = LineProps.ElementConnectors(doc.GetElement(pickedElements[i].ElementId));
                try
                {
                    double MaxZ;
                    // First() throws on an element without connectors; the catch below then skips
                    // to the next picked element.
                    MaxZ = connectors.First().Origin.Z;
                    for (int j = 0; j < connectors.Count(); j++)
                    {
                        if (connectors[j].Origin.Z > MaxZ)
                        {
                            MaxZ = connectors[j].Origin.Z;
                        }
                    }

                    // Both points sit on the Z axis, so the line direction is straight up or down
                    // and only the heights matter.
                    Autodesk.Revit.DB.XYZ xYZ1 = new Autodesk.Revit.DB.XYZ(0, 0, MaxZ);

                    for (int i2 = 0; i2 < LevelInfos.Count(); i2++)
                    {
                        Autodesk.Revit.DB.XYZ xYZ2 = new Autodesk.Revit.DB.XYZ(0, 0, LevelInfos[i2].Elevation);
                        // If a level has the same height as MaxZ the points coincide, CreateBound
                        // throws and the rest of this element is skipped.
                        Line line = Line.CreateBound(xYZ1, xYZ2);

                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Direction : " + line.Direction.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

                        // A positive Z direction means the level is above the element's top
                        // connector; levels below it are ignored.
                        if (line.Direction.Z > 0)
                        {
                            double dis = LineProps.Distance(xYZ1, xYZ2);
                            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Distance to up level : " + (dis * _unitType.UnitFactor).ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                            // Example: a level 300 converted units above the top connector passes
                            // and triggers the pipe; one 500 above does not.
                            if (dis * _unitType.UnitFactor <= 400)
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Eleman floor hizasına çok yakın !", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                // The pipe goes at the midpoint between the first and last
                                // connector origins.
                                LineProps.CreatePipe(doc, (connectors.First().Origin + connectors.Last().Origin) / 2, new XYZ());
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), pickedElements[i].ElementId.IntegerValue.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                // Stops at the first qualifying level, so at most one pipe is
                                // created per picked element.
                                break;
                            }
                        }
                    }
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Bitti", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
                catch (System.Exception)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// The form is shown modeless and receives an ExternalEvent wrapping ShaftHandler, through
        /// which it can request work in Revit's API context after this call returns.
        /// </summary>
        public void Show()
        {
            UIApplication uIApplication = commandData.Application;
            ExternalEvent externalEvent = ExternalEvent.Create(new UserForms.ShaftHandler());
            new ShaftBusbarForm(externalEvent, uIApplication).Show();
        }


    }

    /// <summary>
    /// Snapshot of a level taken by GetLevelInfos; Elevation keeps the internal-unit value, not the
    /// converted one.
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
