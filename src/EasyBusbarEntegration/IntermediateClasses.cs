using Busbar_2025.Commands;
using Busbar_2025.EasyBusbarEntegration.Exceptions;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Net.Http;
using System.Security.Policy;

namespace Busbar_2025.EasyBusbarEntegration;

#region Public Enums

/// <summary>
/// This enum is specified to determine the busbar type used in the plugin.
/// </summary>
public enum PluginType
{
	/// <summary>
	/// This plugin type means this plugin uses Neutral Top (Left).
	/// </summary>
	OneWay_NotrLeft = 1,

	/// <summary>
	/// This plugin type means this plugin uses Center Symetric.
	/// </summary>
	TwoWay_Symmetric,

	/// <summary>
	/// This plugin type means this plugin uses Neutral Top (Right).
	/// </summary>
	OneWay_NotrRight,

	/// <summary>
	/// This plugin type means this plugin uses Seperated Neutral.
	/// </summary>
	TwoWay_Asymmetric,
}

/// <summary>
/// This enum is specified to determine the busbar feeder type used in the plugin.
/// </summary>
public enum PluginFeederType
{
	/// <summary>
	/// This feeder type means this plugin uses Neutral Top (Left).
	/// </summary>
	NeutralLeft = 1,

	/// <summary>
	/// This feeder type means this plugin uses Center Symetric.
	/// </summary>
	Symmetrical,

	/// <summary>
	/// This feeder type means this plugin uses Neutral Top (Right).
	/// </summary>
	NeutralRight,

	/// <summary>
	/// This feeder type means this plugin uses Seperated Neutral.
	/// </summary>
	NotSymmetrical,
}

/// <summary>
/// This enum specifies the type of JSON to convert.
/// </summary>
public enum JsonType
{
	/// <summary>
	/// JSON type is project.
	/// </summary>
	Project,
	
	/// <summary>
	/// JSON type is line.	
	/// </summary>
	Line,
	
	/// <summary>
	/// JSON type is different.
	/// </summary>
	Diffrerent,
}
#endregion
