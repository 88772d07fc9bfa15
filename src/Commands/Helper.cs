/*
 * Declares static string fields for plug-in ribbon, setup and link settings, a static table of
 * product values with a main group name, and a plain data shape that ties a product group and
 * conductor to a busbar height.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO.Compression;
using Newtonsoft.Json;

namespace Busbar_2019_2020_2021.Commands
{
    internal class PlugIn_Info
    {
        /// <summary>
        /// The constructors do nothing. All state lives in static fields shared by every caller.
        /// </summary>
        public PlugIn_Info(){}
        public static string Tab_Name = string.Empty;
        public static string Panel_Name = string.Empty;
        public static string Setup_Path = string.Empty;

        public static string registrationUrl = string.Empty;
        public static string forgotPasswordUrl = string.Empty;
        public static string showUpdateInfo = string.Empty;

        public static string description = string.Empty;
    }
    internal class ProductStandarts
    {
        public ProductStandarts() { }
        /// <summary>
        /// Starts empty. Its contents and Main_Group are shared process-wide.
        /// </summary>
        public static List<List<string>> ProductValues = new List<List<string>>();
        public static string Main_Group = string.Empty;
    }
    /// <summary>
    /// All three properties are strings, so a height such as 120 is held as the text "120" and
    /// needs parsing before any numeric use.
    /// </summary>
    public class Busbar_PlugIn_Product_Heights_By_Conductors
    {
        public string productGroupName { get; set; }
        public string conductor { get; set; }
        public string busbarHeight { get; set; }
    }
}
