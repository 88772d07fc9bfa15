// Part of the Revit stand-in: the base elements of a new empty project (levels, views, types the add-in expects).
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
    internal static class ProjectTemplate
    {
        internal static Document Build(Application app, UnitSystem unitSystem)
        {
            var d = new Document(app, false) { Title = "Project" + (app.documents.Count + 1) };
            d.units = new Units(unitSystem);
            d.lengthUnit = d.units.LengthUnit;

            var info = new ProjectInfo();
            info.AddComputed("Project Name", BuiltInParameter.PROJECT_NAME, StorageType.String, () => info.name, v => info.name = (string)v);
            info.AddParam("Project Number", BuiltInParameter.PROJECT_NUMBER, StorageType.String, "Project Number");
            info.AddParam("Client Name", BuiltInParameter.CLIENT_NAME, StorageType.String, "Owner");
            info.AddParam("Project Address", BuiltInParameter.PROJECT_ADDRESS, StorageType.String, "Enter address here");
            info.AddParam("Project Status", BuiltInParameter.PROJECT_STATUS, StorageType.String, "Project Status");
            info.AddParam("Project Issue Date", BuiltInParameter.PROJECT_ISSUE_DATE, StorageType.String, "Issue Date");
            info.AddParam("Organization Name", BuiltInParameter.PROJECT_ORGANIZATION_NAME, StorageType.String, "");
            info.AddParam("Building Name", BuiltInParameter.PROJECT_BUILDING_NAME, StorageType.String, "");
            info.AddParam("Author", BuiltInParameter.PROJECT_AUTHOR, StorageType.String, "");
            info.name = "Project Name";
            d.AddElement(info, initial: true);
            d.projectInfo = info;

            Level l1 = NewLevel(d, "Level 1", 0.0);
            NewLevel(d, "Level 2", 4000 / 304.8);

            var vft3d = new ViewFamilyType { name = "3D View", familyName = "3D View", viewFamily = ViewFamily.ThreeDimensional };
            d.AddElement(vft3d, initial: true);
            var vftPlan = new ViewFamilyType { name = "Floor Plan", familyName = "Floor Plan", viewFamily = ViewFamily.FloorPlan };
            d.AddElement(vftPlan, initial: true);
            var vftSched = new ViewFamilyType { name = "Schedule", familyName = "Schedule", viewFamily = ViewFamily.Schedule };
            d.AddElement(vftSched, initial: true);
            var vftSheet = new ViewFamilyType { name = "Sheet", familyName = "Sheet", viewFamily = ViewFamily.Sheet };
            d.AddElement(vftSheet, initial: true);

            var plan = new ViewPlan { name = "Level 1", levelId = l1.Id, typeId = vftPlan.Id };
            d.AddElement(plan, initial: true);
            var v3d = new View3D { name = "{3D}", typeId = vft3d.Id };
            d.AddElement(v3d, initial: true);
            d.activeView = plan;

            var tnt = new TextNoteType { name = "2.5mm Arial" };
            tnt.AddTextParams(2.5 / 304.8);
            d.AddElement(tnt, initial: true);
            var tnt2 = new TextNoteType { name = "3.5mm Arial" };
            tnt2.AddTextParams(3.5 / 304.8);
            d.AddElement(tnt2, initial: true);
            d.defaultTypes[ElementTypeGroup.TextNoteType] = tnt.Id;

            var solid = new FillPatternElement { name = "<Solid fill>", pattern = new FillPattern("<Solid fill>", true) };
            d.AddElement(solid, initial: true);
            var hatch = new FillPatternElement { name = "Diagonal crosshatch", pattern = new FillPattern("Diagonal crosshatch", false) };
            d.AddElement(hatch, initial: true);

            var supply = new MechanicalSystemType { name = "Supply Air", familyName = "Duct System", classification = MEPSystemClassification.SupplyAir, Abbreviation = "SA" };
            supply.AddTypeNameParams();
            d.AddElement(supply, initial: true);
            var ret = new MechanicalSystemType { name = "Return Air", familyName = "Duct System", classification = MEPSystemClassification.ReturnAir, Abbreviation = "RA" };
            ret.AddTypeNameParams();
            d.AddElement(ret, initial: true);

            var rect = new DuctType { name = "Default", familyName = "Rectangular Duct", shape = ConnectorProfileType.Rectangular };
            rect.AddTypeNameParams();
            d.AddElement(rect, initial: true);
            var round = new DuctType { name = "Default", familyName = "Round Duct", shape = ConnectorProfileType.Round };
            round.AddTypeNameParams();
            d.AddElement(round, initial: true);
            d.defaultTypes[ElementTypeGroup.DuctType] = rect.Id;
            var flex = new FlexDuctType { name = "Flex - Rectangular", familyName = "Flex Duct Rectangular", shape = ConnectorProfileType.Rectangular };
            flex.AddTypeNameParams();
            d.AddElement(flex, initial: true);

            var otherPipe = new PipingSystemType { name = "Other", familyName = "Piping System", classification = MEPSystemClassification.OtherPipe, Abbreviation = "OTHER" };
            otherPipe.AddTypeNameParams();
            d.AddElement(otherPipe, initial: true);
            var pipeType = new PipeType { name = "Standard", familyName = "Pipe Types" };
            pipeType.AddTypeNameParams();
            d.AddElement(pipeType, initial: true);

            var mat = new Material { name = "Default" };
            d.AddElement(mat, initial: true);

            d.modified = false;
            return d;
        }

        private static Level NewLevel(Document d, string name, double elevation)
        {
            var l = new Level { name = name, elevation = elevation };
            l.AddComputed("Elevation", BuiltInParameter.LEVEL_ELEV, StorageType.Double, () => l.elevation, v => l.elevation = (double)v, SpecTypeId.Length);
            d.AddElement(l, initial: true);
            return l;
        }
    }
}
