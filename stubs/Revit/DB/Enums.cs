// Part of the Revit stand-in: the enumerations of Autodesk.Revit.DB the add-in uses.
using System;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
        OST_Lines = -2000051,
        OST_IOSModelGroups = -2000095,
        OST_GenericModel = -2000151,
        OST_CLines = -2000192,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_TitleBlocks = -2000280,
        OST_TextNotes = -2000300,
        OST_Viewports = -2000510,
        OST_Schedules = -2000573,
        OST_ScheduleGraphics = -2000570,
        OST_Materials = -2000700,
        OST_ElectricalEquipment = -2001040,
        OST_ElectricalFixtures = -2001060,
        OST_MechanicalEquipment = -2001140,
        OST_Sheets = -2003100,
        OST_ProjectInformation = -2003101,
        OST_DuctCurves = -2008000,
        OST_DuctFitting = -2008010,
        OST_DuctTerminal = -2008013,
        OST_DuctSystem = -2008015,
        OST_DuctAccessory = -2008016,
        OST_FlexDuctCurves = -2008020,
        OST_PipeCurves = -2008044,
        OST_PipeFitting = -2008049,
        OST_PipingSystem = -2008043,
        OST_DuctInsulations = -2008123,
        OST_PlaceHolderDucts = -2008160,
        OST_ElectricalCircuit = -2008037,
        OST_Cameras = -2000500,
        OST_RvtLinks = -2001352,
        OST_SharedBasePoint = -2001271,
        OST_ProjectBasePoint = -2001272,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ALL_MODEL_INSTANCE_COMMENTS = -1010106,
        ALL_MODEL_MARK = -1001203,
        ALL_MODEL_TYPE_NAME = -1002002,
        ALL_MODEL_FAMILY_NAME = -1002003,
        ALL_MODEL_TYPE_COMMENTS = -1010103,
        ALL_MODEL_DESCRIPTION = -1010105,
        SYMBOL_NAME_PARAM = -1002001,
        SYMBOL_FAMILY_NAME_PARAM = -1002000,
        ELEM_FAMILY_PARAM = -1002052,
        ELEM_TYPE_PARAM = -1002051,
        ELEM_FAMILY_AND_TYPE_PARAM = -1002050,
        ELEM_CATEGORY_PARAM = -1140362,
        RBS_CURVE_WIDTH_PARAM = -1114132,
        RBS_CURVE_HEIGHT_PARAM = -1114133,
        RBS_CURVE_DIAMETER_PARAM = -1114134,
        RBS_CALCULATED_SIZE = -1140336,
        RBS_START_LEVEL_PARAM = -1114000,
        RBS_OFFSET_PARAM = -1114003,
        RBS_CONNECTOR_DIAMETER_PARAM = -1140112,
        RBS_DUCT_SYSTEM_TYPE_PARAM = -1140325,
        RBS_SYSTEM_CLASSIFICATION_PARAM = -1140328,
        CURVE_ELEM_LENGTH = -1004005,
        LINE_COLOR = -1006101,
        LINE_PEN = -1006102,
        MATERIAL_ID_PARAM = -1006110,
        FABRICATION_PART_MATERIAL_SHORT_CODE = -1152401,
        TEXT_COLOR = -1001302,
        TEXT_STYLE_BOLD = -1001304,
        TEXT_STYLE_ITALIC = -1001305,
        TEXT_STYLE_UNDERLINE = -1001306,
        TEXT_SIZE = -1001307,
        TEXT_FONT = -1001308,
        TEXT_BACKGROUND = -1001309,
        TEXT_BOX_VISIBILITY = -1001310,
        TEXT_BOX_VISIBLE = -1001311,
        LEADER_COLOR = -1001312,
        LEADER_OFFSET_SHEET = -1001313,
        SCHEDULE_LEVEL_PARAM = -1001350,
        FAMILY_LEVEL_PARAM = -1001352,
        INSTANCE_ELEVATION_PARAM = -1001360,
        INSTANCE_FREE_HOST_OFFSET_PARAM = -1001364,
        STAIRS_ATTR_BASE_LEVEL_PARAM = -1007200,
        GENERIC_WIDTH = -1001500,
        GENERIC_HEIGHT = -1001501,
        GENERIC_DEPTH = -1001502,
        LEVEL_ELEV = -1007000,
        VIEW_NAME = -1005100,
        VIEW_SCALE = -1005101,
        SHEET_NUMBER = -1012000,
        SHEET_NAME = -1012001,
        SHEET_DESIGNED_BY = -1012101,
        SHEET_CHECKED_BY = -1012102,
        SHEET_APPROVED_BY = -1012103,
        SHEET_DRAWN_BY = -1012104,
        PROJECT_NAME = -1006900,
        PROJECT_NUMBER = -1006901,
        CLIENT_NAME = -1006902,
        PROJECT_ADDRESS = -1006903,
        PROJECT_STATUS = -1006904,
        PROJECT_ISSUE_DATE = -1006905,
        PROJECT_ORGANIZATION_NAME = -1006906,
        PROJECT_BUILDING_NAME = -1006907,
        PROJECT_AUTHOR = -1006908,
        DATUM_TEXT = -1007001,
        PHASE_CREATED = -1012101,
    }


    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    public enum ChangePriority { Annotations, DetailComponents, Views, FloorsRoofsStructuralWalls, GridsLevelsReferencePlanes, MEPAccessoriesFittingsSegmentsWires, MEPFixtures, MEPSystems, Rooms, RoofsSlabs, Structure, StructureFraming, Stairs, Conceptual }

    public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }
    public enum ConnectorType { Invalid = 0, End = 1, Curve = 2, Physical = 3, Logical = 4, Reference = 5, Family = 6, EndSurface = 7, NodeReference = 8, MasterSurface = 9, BlankEnd = 10, AnyEnd = 11, Surface = 12, MidPoint = 13 }
    public enum Domain { DomainUndefined = 0, DomainHvac = 1, DomainElectrical = 2, DomainPiping = 3, DomainCableTrayConduit = 4 }
    public enum FlowDirectionType { Bidirectional = 0, In = 1, Out = 2 }
    public enum PartType { Undefined = 0, Normal = 1, DuctMounted = 2, JunctionBox = 3, AttachesTo = 4, BreaksInto = 5, Elbow = 6, Tee = 7, Cross = 8, Transition = 9, Cap = 10, TapPerpendicular = 11, TapAdjustable = 12, Offset = 13, Union = 14, SpudPerpendicular = 15, SpudAdjustable = 16, Damper = 17, InlineSensor = 18, Wye = 19, LateralTee = 20, LateralCross = 21, Pants = 22, MultiPort = 23, ValveNormal = 24, EndCap = 25 }
    public enum MEPSystemClassification { UndefinedSystemClassification = 0, SupplyAir = 1, ReturnAir = 2, ExhaustAir = 3, SupplyHydronic = 7, ReturnHydronic = 8, OtherPipe = 9, PowerCircuit = 10, Global = 20, Fitting = 21, Other = 22 }
    public enum PreferredJunctionType { Tee = 0, Tap = 1 }
    public enum RoutingPreferenceRuleGroupType { Undefined = -1, Segments = 0, Elbows = 1, Junctions = 2, Crosses = 3, Transitions = 4, Unions = 5, MechanicalJoints = 6, TransitionsRectangularToRound = 7, TransitionsRectangularToOval = 8, TransitionsOvalToRound = 9, Caps = 10 }

    public enum DisplayStyle { Undefined = -1, Wireframe = 1, HLR = 2, Shading = 3, ShadingWithEdges = 4, Rendering = 5, Realistic = 6, FlatColors = 7, RealisticWithEdges = 8 }
    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }
    public enum ViewDuplicateOption { Duplicate = 0, AsDependent = 1, WithDetailing = 2 }
    public enum ViewType { Undefined = 0, FloorPlan = 1, CeilingPlan = 2, Elevation = 3, ThreeD = 4, Schedule = 5, DrawingSheet = 6, ProjectBrowser = 7, Report = 8, DraftingView = 10, Legend = 11, EngineeringPlan = 115, AreaPlan = 116, Section = 117, Detail = 118, CostReport = 119, LoadsReport = 120, PresureLossReport = 121, ColumnSchedule = 122, PanelSchedule = 123, Walkthrough = 124, Rendering = 125, SystemsAnalysisReport = 126, Internal = 214 }
    public enum ElementTypeGroup { TextNoteType, DimensionType, ViewType3D, LevelType, DuctType, PipeType, FloorType, WallType }
    public enum HorizontalTextAlignment { Left = 1, Center = 2, Right = 3 }
    public enum VerticalTextAlignment { Top = 1, Middle = 2, Bottom = 3 }
    public enum TextNoteLeaderTypes { TNLT_STRAIGHT_L = 0, TNLT_STRAIGHT_R = 1, TNLT_ARC_L = 2, TNLT_ARC_R = 3 }
    public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3, Pending = 4, Error = 5, Proceed = 6 }
    public enum SolidGeometry { Polymesh = 0, ACIS = 1 }
    public enum ScheduleFilterType { Invalid = -1, Equal = 0, NotEqual = 1, GreaterThan = 2, GreaterThanOrEqual = 3, LessThan = 4, LessThanOrEqual = 5, Contains = 6, NotContains = 7, BeginsWith = 8, NotBeginsWith = 9, EndsWith = 10, NotEndsWith = 11, HasParameter = 12, HasValue = 13, HasNoValue = 14 }
    public enum UnitSystem { Imperial = 0, Metric = 1 }
    public enum FamilySource { Family = 0, Project = 1 }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural = 0, Beam = 1, Brace = 2, Column = 3, Footing = 4, UnknownFraming = 5 }
}
