// Part of the Revit stand-in: namespaces the add-in imports but takes no type from (one marker type each).
namespace Autodesk.Revit.DB.ExtensibleStorage { public sealed class Schema { private Schema() { } } }
namespace Autodesk.Revit.DB.Architecture { public sealed class RoomTag { private RoomTag() { } } }
namespace Autodesk.Revit.DB.Analysis { public sealed class AnalysisDisplayStyle { private AnalysisDisplayStyle() { } } }
namespace Autodesk.Revit.DB.Fabrication { public sealed class FabricationConfiguration { private FabricationConfiguration() { } } }
namespace Autodesk.Revit.DB.DirectContext3D { public sealed class DrawContext { private DrawContext() { } } }
namespace Autodesk.Revit.Utility { public sealed class AssetProperty { private AssetProperty() { } } }
