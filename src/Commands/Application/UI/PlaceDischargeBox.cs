/*
 * Places discharge box family instances along a run of elements at running-length intervals. The
 * constructor loads and activates the DischargeBox symbol, deletes boxes previously placed for the
 * run's LineId, and records that LineId. PlaceDischargeBoxes then walks the elements in list
 * order, adding each one's length and dropping a box on the element where the total reaches
 * DISCHARGE_BOX_SPACING. Boxes are tagged by writing the LineId into their Comments parameter,
 * which is how DeleteIfExist finds them again.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Busbar_2019_2020_2021.Commands.App.UI
{
    public class PlaceDischargeBox
    {
        /// <summary>
        /// Static, so recorded LineIds are shared by all instances.
        /// </summary>
        private static List<string> UsedIds = new List<string>();

        private const double DISCHARGE_BOX_SPACING = 49.21259842519685; // Yerleştirme aralığı

        Document doc;

        double lineLength = 0.0;

        List<ElementId> elements = new List<ElementId>();

        FamilySymbol Symbol = null;

        XYZ Direction = new XYZ();

        XYZ Location = new XYZ();

        TypeBinding Box_Type = null;

        /// <summary>
        /// Construction deletes and regenerates, so it needs an open transaction; the first element
        /// must carry a LineId parameter.
        /// </summary>
        public PlaceDischargeBox(Document document, List<ElementId> _elements)
        {
            doc = document;
            elements = _elements;
            Symbol = Helper.InsertElement(doc, "DischargeBox", "DischargeBox");

            //Is the symbol active
            if (!Symbol.IsActive)
            {
                // If it's not, activate it
                Symbol.Activate();
                doc.Regenerate();
            }

            DeleteIfExist(doc.GetElement(elements.First()));
            // Get the id if it isnt exist in list
            if (!UsedIds.Contains(doc.GetElement(elements.First()).LookupParameter("LineId").AsString()))
            {
                UsedIds.Add(doc.GetElement(elements.First()).LookupParameter("LineId").AsString());
            }
        }

        void DeleteIfExist(Element element)
        {
            string id = element.LookupParameter("LineId").AsString();
            // An empty LineId returns without deleting anything.
            if (string.IsNullOrEmpty(id)) return;
            for (int i = 0; i < UsedIds.Count(); i++)
            {
                if (element.LookupParameter("LineId").AsString().Equals(UsedIds[i]))
                {
                    id = UsedIds[i];
                    break;
                }
            };
            List<Element> currentElements = new FilteredElementCollector(doc)
                .OfClass(typeof(FamilyInstance))
                .Where(a => string.Equals(a.LookupParameter(Language.Query("Comments"))?.AsString(), id))
                .ToList();
            foreach (Element item in currentElements) { doc.Delete(item.Id); }
            doc.Regenerate();
        }

        public void PlaceDischargeBoxes()
        {
            try
            {
                foreach (ElementId eleId in elements)
                {
                    Element element = doc.GetElement(eleId);
                    // ElementLength also sets Direction and Location, so it must run before
                    // NewFamilyInstance in the same iteration.
                    lineLength += ElementLength(element);
                    // Example: element lengths 20, 20 and 20 accumulate to 20, 40 and 60; the box
                    // goes on the third element and the total resets to 0, dropping the overshoot.
                    if (lineLength >= DISCHARGE_BOX_SPACING)
                    {
                        FamilyInstance newDischargeBox = doc.Create.NewFamilyInstance(Location, Symbol, Direction, element, StructuralType.NonStructural);
                        Parameter param = newDischargeBox.LookupParameter(Language.Query("Comments"));
                        param.Set(element.LookupParameter("LineId").AsString());
                        lineLength = 0.0;
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception ends placement for the remaining elements and is shown in a
                // dialog.
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        double ElementLength(Element element)
        {
            Transform tr = ((Instance)element).GetTransform();
            ConnectorSet conSet = Helper.GetConnectors(element);
            List<Connector> conList = new List<Connector>();
            double TotalDistance = 0.0;
            foreach (Connector con in conSet)
            {
                conList.Add(con);
            }
            for (int i = 0; i < conList.Count(); i++)
            {
                // Sums the distances from the instance origin to each connector; for an origin
                // midway between two connectors 4 apart, this gives 2 + 2 = 4.
                TotalDistance += tr.Origin.DistanceTo(conList[i].Origin);
            }
            Direction = Autodesk.Revit.DB.Line.CreateBound(conList.First().Origin, conList.Last().Origin).Direction;
            Location = tr.Origin;
            return TotalDistance;
        }

    }
}
