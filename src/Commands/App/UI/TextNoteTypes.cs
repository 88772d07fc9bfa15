namespace Busbar_2025.Commands.App.UI;

/// <summary>
/// This enum specifies the TModule type corresponding to the selected text.
/// </summary>
public enum TModuleDirectionTypes
{
	/// <summary>
	/// TModule type is T0.
	/// </summary>
	TO,
	
	/// <summary>
	/// TModule type is TYR.
	/// </summary>
	TYR,

	/// <summary>
	/// TModule type is TYL.
	/// </summary>
	TYL,
}

/// <summary>
/// This enum is used to determine the type of direction change to be made regarding the direction.
/// </summary>
public enum DirectionType
{
	#region Enums
	/// <summary>
	/// Direction will turn to the right.
	/// </summary>
	Right,

	/// <summary>
	/// Direction will turn to straight.
	/// </summary>
	Straight,

	/// <summary>
	/// Direction will turn to the left.
	/// </summary>
	Left,
	TModule,
	B10,
	#endregion
}

/// <summary>
/// This enum is used to determine the type of the selected TextNote.
/// </summary>
public enum ChoosedTextNoteTypes
{
	#region Enums
	
	/// <summary>
	/// TextNote is StdC Text Type.
	/// </summary>
	Std,

	/// <summary>
	/// TextNote is R Elbow Text Type.
	/// </summary>
	R_Elbow,

	/// <summary>
	/// TextNote is L Elbow Text Type.
	/// </summary>
	L_Elbow,
	To,
	Tyr,
	Tyl,
	B10,
	#endregion
}
