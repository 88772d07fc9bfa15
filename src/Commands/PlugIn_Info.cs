/*
 * Process-wide static strings for the tab, panel, setup path and account texts. All start empty,
 * and this class neither reads nor checks them.
 */
using Autodesk.Revit.DB;
using Busbar_2025.Forms;
using System.Windows.Forms;

#nullable disable
namespace Busbar_2025.Commands
{
  internal class PlugIn_Info
  {
    public static string Tab_Name = string.Empty;
    public static string Panel_Name = string.Empty;
    public static string Setup_Path = string.Empty;

    // Yeni parametreler
    public static string registrationUrl = string.Empty;
    public static string forgotPasswordUrl = string.Empty;
    public static string showUpdateInfo = string.Empty;
    public static string description = string.Empty;
  }
}
