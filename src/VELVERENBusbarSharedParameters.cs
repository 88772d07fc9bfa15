/*
 * Static, process-wide state for the shared-parameter feature: the parameter list, the cached JSON
 * (null until fetched) and the group name looked up in Revit's shared parameter file.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Busbar_2025.Commands
{
    public static class VELVERENBusbarSharedParameters
    {
        public static List<BusbarPlugInSharedParameter> sharedParameters = new List<BusbarPlugInSharedParameter>();

        public static JObject sharedParametersJson = null;

        public static string sharedParameterGroupName = "VELVEREN Busbar Plug-In Shared Parameter Group";
    }
}
