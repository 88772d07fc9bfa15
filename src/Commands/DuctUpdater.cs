using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Busbar_2025.Commands
{
    /// <summary>Sets up the ducts drawn with the busbar duct type, as InstanceUpdater does for family instances:
    /// a duct joined to a busbar element takes its line values, a new line takes the chosen configuration's.</summary>
    public class DuctUpdater : IUpdater
    {
        static UpdaterId m_updaterId;

        public DuctUpdater(AddInId id)
        {
            m_updaterId = new UpdaterId(id, new Guid("5b0e3c2a-6f1d-4d8e-9a77-2c4b8e1f0d61"));
        }

        public static void Register()
        {
            UpdaterRegistry.EnableUpdater(m_updaterId);
        }

        public static void Unregister()
        {
            UpdaterRegistry.DisableUpdater(m_updaterId);
        }

        public void Execute(UpdaterData data)
        {
            Document doc = data.GetDocument();
            foreach (ElementId id in data.GetAddedElementIds())
            {
                if (!(doc.GetElement(id) is Duct duct) || ProductFormSelectedValues.ProductType == null || duct.DuctType.Id != ProductFormSelectedValues.ProductType.Id)
                    continue;
                if (ReferanceDuct.refDuct != null && ReferanceDuct.refDuct.IsValidObject && duct.Id == ReferanceDuct.refDuct.Id)
                    continue;
                Element near = Helper.NearElement(duct);
                if (near != null && !string.IsNullOrEmpty(near.LookupParameter("LineId")?.AsString()))
                {
                    foreach (string name in new[] { "LineId", "Line Name" })
                        duct.LookupParameter(name)?.Set(near.LookupParameter(name).AsString());
                    foreach (string name in new[] { "EL_IPRate", "EL_NominalCurrentCode", "EL_BusbarMaterial" })
                        duct.LookupParameter(name)?.Set(near.LookupParameter(name)?.AsInteger() ?? 0);
                    foreach (string name in new[] { "EL_BarCount", "EL_NominalCurrent" })
                        duct.LookupParameter(name)?.Set(near.LookupParameter(name)?.AsDouble() ?? 0);
                }
                else
                {
                    duct.LookupParameter("LineId")?.Set(Guid.NewGuid().ToString());
                    duct.LookupParameter("Line Name")?.Set(ProductFormSelectedValues.LineName ?? "");
                    duct.LookupParameter("EL_IPRate")?.Set(ProductFormSelectedValues.ProductDegree);
                    duct.LookupParameter("EL_NominalCurrentCode")?.Set(ProductFormSelectedValues.ProductBusbarCode);
                    duct.LookupParameter("EL_BusbarMaterial")?.Set(ProductFormSelectedValues.ProductMaterial);
                    duct.LookupParameter("EL_BarCount")?.Set((double)ProductFormSelectedValues.ProductConfuguration);
                    duct.LookupParameter("EL_NominalCurrent")?.Set(ProductFormSelectedValues.ProductAmper / new UnitType(doc).UnitFactor);
                }
            }
        }

        public UpdaterId GetUpdaterId() => m_updaterId;
        public ChangePriority GetChangePriority() => ChangePriority.MEPAccessoriesFittingsSegmentsWires;
        public string GetUpdaterName() => "DuctUpdater";
        public string GetAdditionalInformation() => "Sets up the busbar ducts drawn by the user";
    }
}
