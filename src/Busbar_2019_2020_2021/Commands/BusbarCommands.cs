/*
 * Declares the shared enums the busbar commands use: the busbar material, which modifier a
 * DirectionModifierProperties run serves, the end closer kind, and RevitCategoryIds, which gives
 * names to fixed Revit category id numbers. BusbarMaterialType pins UnKnown to 0, so a default or
 * unassigned value reads as unknown rather than aluminium. None of these types holds state or
 * calls anything, and the Revit, ribbon and JSON using directives are not used by the declarations
 * themselves.
 */
using System.Windows.Forms;
using Autodesk.Windows;
using Autodesk.Revit.Creation;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using Newtonsoft.Json;

using Busbar_2019_2020_2021.Family_Instance_Editor;
using Busbar_2019_2020_2021.Family_Instance_Editor.FamilyFuncs;
using Busbar_2019_2020_2021.App;
using Busbar_2019_2020_2021.Commands.App;
 
namespace Busbar_2019_2020_2021.Commands
{
	#region Public Enums

	/// <summary>
	/// This enum is specified to determine the busbar material type.
	/// </summary>
	public enum BusbarMaterialType
	{
		/// <summary>
		/// Selected busbar material type is aluminium.
		/// </summary>
		Aluminium = 1,

		/// <summary>
		/// Selected busbar material type is copper.
		/// </summary>
		Copper = 2,

		/// <summary>
		/// Selected busbar material type is unknown.
		/// </summary>
		UnKnown = 0,
	}

	/// <summary>
	/// This enum is specified to the DirectionModifierProperties class, to know which modifier program will work using that class.
	/// </summary>
	public enum DirectionModifyWorkingFor
	{
		/// <summary>
		/// Adjust structural and electrical busbars for splitting operations.
		/// </summary>
		Split_Method,

        /// <summary>
        /// Modifies and adjusts luminaire-connected busbar panels.
        /// </summary>
        Electrical_Direction,
        
		/// <summary>
		/// Modifies and adjusts neutral panels.
		/// </summary>
		Neutral_Direction,
	}

	/// <summary>
	/// This enum is specified to determine using S10 or S11 closer.
	/// </summary>
	public enum EndCloserType
	{
		/// <summary>
		/// No end closer.
		/// </summary>
		None,

		/// <summary>
		/// None is declared first and so equals 0, which makes a default or unassigned
		/// EndCloserType None rather than S10.
		/// </summary>
		S10,
		S11,
	}


	/// <summary>
	/// This enum contains in-built elements of Revit. These ids are belongs to these objects and will not be changed.
	/// </summary>
	public enum RevitCategoryIds
	{
		/// <summary>
		/// Every member has an explicit value, so adding, removing or reordering lines never
		/// renumbers the others; the members are not in numeric order, and Enum.GetValues returns
		/// them sorted by unsigned magnitude, which for these negative ints puts the largest
		/// magnitude first.
		/// </summary>
		PartTags = -2000270,
		MepFabricationHangers = -2008203,
		PipeInsulationTags = -2008155,
		ModelGroups = -2000095,
		AnalyticalFloors = -2009639,
		MechanicalEquipmentTags = -2005009,
		Ramps = -2000180,
		CableTrayFittings = -2008126,
		BridgePiers = -2006131,
		FoundationSpanDirectionSymbol = -2005111,
		CommunicationDeviceTags = -2008082,
		AnalyticalWallTags = -2009653,
		StructuralConnections = -2009030,
		Planting = -2001360,
		CeilingTags = -2005002,
		AnnotationCropBoundary = -2000549,
		AnalyticalWallFoundations = -2009642,
		FurnitureTags = -2005006,
		Mass = -2003400,
		/// <summary>
		/// AirTerminals and AirTerminalTags (-2008014) differ by one, but Doors (-2000023) and
		/// DoorTags (-2000460) do not, so no fixed offset turns an element id into its tag id.
		/// </summary>
		AirTerminals = -2008013,
		PipeAccessoryTags = -2008056,
		SecurityDeviceTags = -2008080,
		WindowTags = -2000450,
		StairTreadRiserNumbers = -2000944,
		MepFabricationDuctworkTags = -2008194,
		CommunicationDevices = -2008081,
		PipingSystems = -2008043,
		PanelScheduleGraphics = -2008151,
		DetailItemTags = -2005028,
		ReferenceLines = -2000083,
		MepFabricationContainment = -2008212,
		AnalyticalSpaces = -2008185,
		PlumbingFixtures = -2001160,
		StructuralFramingTags = -2005015,
		Ceilings = -2000038,
		SectionBoxes = -2000301,
		MepFabricationDuctwork = -2008193,
		BoltTags = -2009056,
		ElevationMarks = -2006045,
		DataDeviceTags = -2008084,
		PipeSegments = -2008163,
		AnchorTags = -2009057,
		CropBoundaries = -2000548,
		ConduitFittings = -2008128,
		Sprinklers = -2008099,
		Doors = -2000023,
		LightingFixtureTags = -2005008,
		LightingDevices = -2008087,
		AssemblyTags = -2000268,
		DuctTags = -2008003,
		RvtLinks = -2001352,
		CurtainSystems = -2000340,
		/// <summary>
		/// MechanicalEquipmentSets, MechanicalEquipmentSetTags and this member hold the consecutive
		/// values -2000985 to -2000987, though they are declared far apart.
		/// </summary>
		MechanicalEquipmentSetBoundaryLines = -2000987,
		StructuralRebarTags = -2009020,
		Parking = -2001180,
		/// <summary>
		/// Ducts, at -2008000, has the smallest magnitude of the -2008xxx band, which also holds
		/// the pipe, wire, conduit and cable tray members.
		/// </summary>
		Ducts = -2008000,
		BridgeTowers = -2006132,
		DoorTags = -2000460,
		InternalAreaLoadTags = -2005255,
		RevisionClouds = -2006060,
		BridgeCables = -2006133,
		MepFabricationHangerTags = -2008204,
		ImportsInFamilies = -2000196,
		Conduits = -2008132,
		MulticategoryTags = -2005022,
		AnalyticalIsolatedFoundations = -2009641,
		FlexPipes = -2008050,
		PropertyLineSegmentTags = -2001269,
		CurtainPanelTags = -2005012,
		AnalyticalLinks = -2009657,
		StructuralTrusses = -2001336,
		HvacZones = -2008107,
		Schedules = -2000573,
		MassFloorTags = -2003410,
		ElectricalSparespaceCircuits = -2008152,
		HoleTags = -2009063,
		Site = -2001260,
		AnalyticalColumns = -2009636,
		DuctSystems = -2008015,
		ZoneTags = -2008115,
		DuctPlaceholders = -2008160,
		ReferencePlanes = -2000530,
		CableTrayTags = -2008131,
		MultirebarAnnotations = -2000970,
		Matchline = -2000193,
		SpecialtyEquipmentTags = -2005014,
		DuctAccessories = -2008016,
		DuctFittingTags = -2008061,
		FurnitureSystemTags = -2005007,
		CalloutHeads = -2000538,
		FurnitureSystems = -2001100,
		TelephoneDevices = -2008075,
		Lines = -2000051,
		Wires = -2008039,
		Pipes = -2008044,
		ProfileTags = -2009064,
		StructuralStiffenerTags = -2001355,
		Topography = -2001340,
		CaseworkTags = -2005001,
		ProjectInformation = -2003101,
		WallTags = -2005011,
		CableTrayFittingTags = -2008127,
		StructuralInternalLoads = -2005204,
		ElectricalCircuits = -2008037,
		AnalysisDisplayStyle = -2000304,
		PipeInsulations = -2008122,
		FlexDucts = -2008020,
		DuctInsulationTags = -2008153,
		PlateTags = -2009055,
		RebarCoverReferences = -2009015,
		Assemblies = -2000267,
		StructuralLoadCases = -2005210,
		StairSupportTags = -2000942,
		StructuralAreaReinforcement = -2009003,
		StructuralTrussTags = -2005030,
		AnalyticalSlabFoundationTags = -2009656,
		PlanRegion = -2000191,
		/// <summary>
		/// StructuralFraming (-2001320), StructuralBeamSystems (-2001327), StructuralColumns
		/// (-2001330) and StructuralTrusses (-2001336) sit close together, while
		/// StructuralFramingTags is at -2005015 among the other -2005xxx tag members.
		/// </summary>
		StructuralFraming = -2001320,
		MechanicalEquipmentSetTags = -2000986,
		ElectricalFixtures = -2001060,
		AirTerminalTags = -2008014,
		DataDevices = -2008083,
		StructuralAnnotations = -2006090,
		LightingFixtures = -2001120,
		DuctInsulations = -2008123,
		SpanDirectionSymbol = -2005110,
		SectionLine = -2000201,
		CableTrayRuns = -2008150,
		SectionMarks = -2000400,
		PipeColorFill = -2008059,
		GenericModels = -2000151,
		LightingDeviceTags = -2008088,
		FloorTags = -2005026,
		SprinklerTags = -2008100,
		AnalysisResults = -2000303,
		ScopeBoxes = -2006000,
		LineLoadTags = -2005251,
		RenderRegions = -2000302,
		StructuralPathReinforcementSymbols = -2009010,
		ElectricalEquipment = -2001040,
		StairLandingTags = -2000941,
		MepFabricationContainmentTags = -2008213,
		CurtainPanels = -2000170,
		FireAlarmDevices = -2008085,
		AnalyticalBraces = -2009633,
		BridgeArches = -2006134,
		DisplacementPath = -2000223,
		Roads = -2001220,
		DuctLiningTags = -2008154,
		Floors = -2000032,
		FlexDuctTags = -2008004,
		/// <summary>
		/// -2010001 is the largest magnitude in the enum; as a uint it is 4292957295, below every
		/// other member, so Enum.GetValues lists PointClouds first.
		/// </summary>
		PointClouds = -2010001,
		AnalyticalWallFoundationTags = -2009655,
		AnalyticalFoundationSlabs = -2009643,
		Windows = -2000014,
		StructuralAreaReinforcementTags = -2009021,
		StructuralPathReinforcement = -2009009,
		StairRunTags = -2000940,
		RebarShape = -2009013,
		Parts = -2000269,
		NurseCallDeviceTags = -2008078,
		Columns = -2000100,
		AreaLoadTags = -2005252,
		RoutingPreferences = -2008125,
		GenericAnnotations = -2000150,
		/// <summary>
		/// The bridge members fill -2006130 to -2006138 one step apart: abutments, piers, towers,
		/// cables, arches, decks, foundations, girders, bearings.
		/// </summary>
		BridgeDecks = -2006135,
		AreaTags = -2005020,
		AnalyticalPipeConnections = -2000983,
		ViewReference = -2000198,
		BridgeAbutments = -2006130,
		BridgeGirders = -2006137,
		FilledRegion = -2000190,
		AnalyticalColumnTags = -2009651,
		StructuralFabricReinforcement = -2009016,
		ConnectionSymbols = -2006100,
		ConduitFittingTags = -2008129,
		RasterImages = -2000560,
		StructuralColumnTags = -2005018,
		AnalyticalBeamTags = -2009649,
		AdaptivePoints = -2000900,
		GridHeads = -2006040,
		Sections = -2000200,
		MechanicalEquipmentSets = -2000985,
		RoomTags = -2000480,
		CurtainWallMullions = -2000171,
		StairTags = -2005023,
		/// <summary>
		/// StructuralLoads (-2005200), StructuralInternalLoads (-2005204) and StructuralLoadCases
		/// (-2005210) are grouped, with the load tag members from PointLoadTags (-2005250) to
		/// InternalAreaLoadTags (-2005255) nearby.
		/// </summary>
		StructuralLoads = -2005200,
		RevisionCloudTags = -2006080,
		/// <summary>
		/// -2000011 is the smallest magnitude here; as a uint it is 4292967285, above every other
		/// member, so Enum.GetValues lists Walls last.
		/// </summary>
		Walls = -2000011,
		ConduitRuns = -2008149,
		DuctAccessoryTags = -2008017,
		SpotSlopes = -2000265,
		KeynoteTags = -2005029,
		SpaceTags = -2000485,
		RebarSetToggle = -2009025,
		PipeColorFillLegends = -2008058,
		PipeFittings = -2008049,
		StructuralColumns = -2001330,
		PipePlaceholders = -2008161,
		GuideGrid = -2000107,
		Grids = -2000220,
		FireAlarmDeviceTags = -2008086,
		PlantingTags = -2005021,
		Callouts = -2000537,
		ScheduleGraphics = -2000570,
		ElectricalFixtureTags = -2005004,
		TelephoneDeviceTags = -2008076,
		StructuralRebarCouplers = -2009060,
		CableTrays = -2008130,
		CurtainSystemTags = -2005025,
		BridgeFoundations = -2006136,
		StructuralStiffeners = -2001354,
		Entourage = -2001370,
		MepFabricationPipework = -2008208,
		BridgeBearings = -2006138,
		InternalLineLoadTags = -2005254,
		StructuralFabricReinforcementSymbols = -2009028,
		MassTags = -2003405,
		AnalyticalNodeTags = -2000956,
		PropertyTags = -2001267,
		StructuralPathReinforcementTags = -2009011,
		CalloutBoundary = -2000539,
		StructuralAreaReinforcementSymbols = -2009005,
		ContourLabels = -2000350,
		NurseCallDevices = -2008077,
		Areas = -2003200,
		Materials = -2000700,
		Roofs = -2000035,
		StructuralFabricAreas = -2009017,
		/// <summary>
		/// StructuralRebar opens the -2009xxx run at -2009000, which the rebar, fabric
		/// reinforcement, connection and structural analytical members share.
		/// </summary>
		StructuralRebar = -2009000,
		ReferencePoints = -2000710,
		ShaftOpenings = -2000996,
		SpotElevationSymbols = -2005100,
		InternalPointLoadTags = -2005253,
		AnalyticalIsolatedFoundationTags = -2009654,
		FlexPipeTags = -2008048,
		DuctFittings = -2008010,
		Cameras = -2000501,
		Elevations = -2000535,
		SpecialtyEquipment = -2001350,
		AnalyticalFloorTags = -2009652,
		PipeAccessories = -2008055,
		StructuralConnectionTags = -2009040,
		MaskingRegion = -2000194,
		StructuralRebarCouplerTags = -2009061,
		StructuralFoundations = -2001300,
		LevelHeads = -2006020,
		DuctColorFillLegends = -2007004,
		/// <summary>
		/// AnalyticalBeams through AnalyticalNodes span -2009630 to -2009645 and their tags
		/// -2009649 to -2009656, but AnalyticalLinks (-2009657), AnalyticalLinkTags (-2000955) and
		/// AnalyticalNodeTags (-2000956) fall outside those runs, so no single range test catches
		/// every analytical member.
		/// </summary>
		AnalyticalBeams = -2009630,
		CurtainGrids = -2000173,
		Levels = -2000240,
		BraceInPlanViewSymbols = -2006110,
		RailingTags = -2000133,
		StructuralFoundationTags = -2005019,
		WireTags = -2008057,
		SecurityDevices = -2008079,
		SiteTags = -2005016,
		PipeTags = -2008047,
		WeldTags = -2009059,
		AnalyticalLinkTags = -2000955,
		SpotCoordinates = -2000264,
		Railings = -2000126,
		Viewports = -2000510,
		TitleBlocks = -2000280,
		ShearStudTags = -2009058,
		PlumbingFixtureTags = -2005010,
		PipeFittingTags = -2008060,
		DuctColorFill = -2008005,
		StairPaths = -2000938,
		MepFabricationPipeworkTags = -2008209,
		DuctLinings = -2008124,
		StructuralBeamSystems = -2001327,
		RoofTags = -2000266,
		/// <summary>
		/// A cast such as (RevitCategoryIds)id compiles and runs for any int, including 0, the
		/// enum's default, which matches no member; Enum.IsDefined separates a named category from
		/// an unnamed number.
		/// </summary>
		Views = -2000279,
		Sheets = -2003100,
		Casework = -2001000,
		ConduitTags = -2008133,
		PointLoadTags = -2005250,
		AnalyticalSurfaces = -2008186,
		StructuralFabricReinforcementTags = -2009022,
		MaterialTags = -2005027,
		ViewTitles = -2000515,
		MechanicalEquipment = -2001140,
		ParkingTags = -2005017,
		StructuralBeamSystemTags = -2005130,
		AnalyticalBraceTags = -2009650,
		ElectricalEquipmentTags = -2005003,
		GenericModelTags = -2005013,
		SwitchSystem = -2008101,
		Furniture = -2000080,
		Rooms = -2000160,
		CoordinationModel = -2000982,
		AnalyticalWalls = -2009640,
		Stairs = -2000120,
		TextNotes = -2000300,
		DetailItems = -2002000,
		SpotElevations = -2000263,
		AnalyticalNodes = -2009645,
		BoundaryConditions = -2005301,
		ColorFillLegends = -2000550,
		Spaces = -2003600,
		/// <summary>
		/// The trailing comma after this last member is legal C#, so a new member can be appended
		/// without editing this line.
		/// </summary>
		Dimensions = -2000260,
	}

	#endregion
}
