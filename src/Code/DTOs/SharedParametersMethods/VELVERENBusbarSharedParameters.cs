/*
 * Holds process-wide shared parameter state: the parsed JSON cache, the list built from it, and
 * the group name looked up in the shared parameter file.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    public static class VELVERENBusbarSharedParameters
    {
        public static List<BusbarPlugInSharedParameter> sharedParameters = new List<BusbarPlugInSharedParameter>();
        public static JObject sharedParametersJson = null;
        public static string sharedParameterGroupName = "VELVEREN Busbar Plug-In Shared Parameter Group";

    }
}
