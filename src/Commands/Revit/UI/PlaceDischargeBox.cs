/*
 * Places discharge-box family instances along a run of elements at about even spacing and tags
 * each box with the run's LineId. The constructor activates the box symbol, deletes boxes already
 * tagged with the first element's LineId and records that id in a list shared by all instances.
 * PlaceDischargeBoxes then walks the elements, adds up their lengths and places a box each time
 * the sum reaches the spacing. ElementLength supplies each length and also sets the location and
 * direction the next box uses. Both steps change the document, so the caller must hold an open
 * transaction.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using System;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Busbar_2025.Commands.App.UI
{
    public class PlaceDischargeBox
    {
        /// <summary>
        /// This list is static, so every instance shares it for the life of the process. The
        /// Contains check in the constructor keeps duplicates out.
        /// </summary>
        private static List<string> UsedIds = new List<string>();
        /// <summary>
        /// The running sum of ElementLength results, in Revit internal length units, is compared
        /// against this value, which works out to about 49.21.
        /// </summary>
        private const double DISCHARGE_BOX_SPACING = 50.0 / 1.016;
        List<ElementId> elements = new List<ElementId>();
        Document doc;
        XYZ Direction = new XYZ();
        XYZ Location = new XYZ();
        double lineLength;
        FamilySymbol Symbol;
        TypeBinding Box_Type;
        public PlaceDischargeBox(Document document, List<ElementId> _elements)
        {
            doc = document;
            elements = _elements;
            Symbol = Helper.InsertElement(doc, "DischargeBox", "DischargeBox");

            if (!Symbol.IsActive)
            {
                Symbol.Activate();
                // Regenerating after Activate makes the newly activated symbol usable for
                // placement.
                doc.Regenerate();
            }
            DeleteIfExist(doc.GetElement(elements.First()));
            if (!UsedIds.Contains(doc.GetElement(elements.First()).LookupParameter("LineId").AsString()))
            {
                UsedIds.Add(doc.GetElement(elements.First()).LookupParameter("LineId").AsString());
            }
        }
        private void DeleteIfExist(Element element)
        {
            string id = element.LookupParameter("LineId").AsString();
            if (string.IsNullOrEmpty(id)) return;
            for (int i = 0; i < UsedIds.Count(); i++)
            {
                if (element.LookupParameter("LineId").AsString().Equals(UsedIds[i]))
                {
                    id = UsedIds[i];
                    break;
                }
            }
            // Any instance whose Comments parameter, looked up by its translated name, equals the
            // LineId is treated as an earlier box for this run and deleted.
            var elemsToDelete = new FilteredElementCollector(doc)
                   .OfClass(typeof(FamilyInstance))
                   .Where(a => string.Equals(a.LookupParameter(Language.Query("Comments")).AsString(), id))
                   .ToList();
            foreach (var elem in elemsToDelete)
            { doc.Delete(elem.Id); }
            doc.Regenerate();
        }
        public void PlaceDischargeBoxes()
        {
            try
            {
                foreach (ElementId id in elements)
                {
                    var element = doc.GetElement(id);

                    // Example: with lengths 20, 20 and 20, the sum goes 20, 40, 60. The third
                    // element passes 49.21 and gets a box, and the sum restarts at 0 without
                    // carrying over the 10.79 excess.
                    lineLength += ElementLength(element);
                    if (lineLength >= DISCHARGE_BOX_SPACING)
                    {
                        // ElementLength has just set Location and Direction for this element, so
                        // the box is placed at the element's origin, along its connector line, and
                        // hosted on the element.
                        FamilyInstance dischargeBox = (FamilyInstance)doc.Create.NewFamilyInstance(Location, Symbol, Direction, element, StructuralType.NonStructural);
                        Parameter commentsParameter = dischargeBox.LookupParameter(Language.Query("Comments"));
                        commentsParameter.Set(element.LookupParameter("LineId").AsString());
                        lineLength = 0;
                    }
                }
            }
            catch (Exception x)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), x.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        private double ElementLength(Element element)
        {
            var trans = ((Autodesk.Revit.DB.Instance)element).GetTransform();
            var connectors = Helper.GetConnectors(element);
            List<Connector> connectorList = new List<Connector>();
            double length = 0;
            foreach (Connector connector in connectors)
            {
                connectorList.Add(connector);
            }
            for (int i = 0; i < connectorList.Count(); i++)
            {
                // The result is the sum of the distances from the origin to each connector. For a
                // piece with two end connectors and its origin midway, 5 + 5 gives its full length
                // of 10.
                length += trans.Origin.DistanceTo(connectorList[i].Origin);

            }
            Direction = Line.CreateBound(connectorList.First().Origin, connectorList.Last().Origin).Direction;
            Location = trans.Origin;
            return length;
        }

    }
}
