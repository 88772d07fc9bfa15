/*
 * Plain property bag that groups a newly created element with direction records for a first part,
 * a last part and the parts between them, plus a list of end points; it does no work itself.
 */
using System.Collections.Generic;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Newtonsoft.Json;

namespace Busbar_2019_2020_2021.Commands
{
    public class JoinInformationBag
    {
        public Element NewDuct { get; set; }
        public BusbarDirectionInfoBag FirstElement { get; set; }
        public BusbarDirectionInfoBag LastElement { get; set; }
        public List<BusbarDirectionInfoBag> PartElements { get; set; }
        public List<XYZ> EndPointOfNewDuct { get; set; }
    }
}
