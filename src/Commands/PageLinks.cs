/*
 * Resolves web page URLs from a link list that is fetched once from a remote endpoint. A URL can
 * be looked up by enum member name or by display name. Both lookups scan the
 * Busbar_PlugIn_Page_Links array and fall back to about:blank when nothing matches.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Busbar_2019_2020_2021.Commands
{
    public class PageLinks
    {
        /// <summary>
        /// Lazy defers the request and JSON parse until the first lookup, then reuses the result
        /// for the life of the process. In its default mode, Lazy also caches an exception thrown
        /// by the factory, so a failed first fetch makes every later lookup throw the same error.
        /// </summary>
        private static readonly Lazy<JObject> BusbarPlugInWebLinks = new Lazy<JObject>(() => JObject.Parse(Helper.Sorgu("https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_links.php", "key=YOUR_API_KEY")));
        /// <summary>
        /// Member names act as lookup keys, so renaming a member changes which remote entry it
        /// matches.
        /// </summary>
        public enum BusbarPlugInLinks
        {
            WebPage, Guide, Video,
            KX_Catalog, KXII_Catalog, KXIII_Catalog, MV_Catalog, CR_Catalog, CCR_Catalog, KD_Catalog, KOII_Catalog, KL_Catalog, MK_Catalog, DL_SL_Catalog, KAP_Catalog, FL_FLD_Catalog, KYS_Catalog, Dabline_Catalog, KAM_Catalog,
            Registration
        }
        public static string GetUrlByEnum(BusbarPlugInLinks nickNameOfLink)
        {
            // The entry's enumName must equal the member name exactly, with case-sensitive ordinal
            // comparison. For example, KX_Catalog matches only an entry whose enumName is
            // KX_Catalog.
            string linkName = nickNameOfLink.ToString();

            foreach (JToken parcaBilgileri in BusbarPlugInWebLinks.Value["Busbar_PlugIn_Page_Links"])
            {
                if (parcaBilgileri["enumName"].ToString().Equals(linkName))
                {
                    return parcaBilgileri["url"].ToString();
                }
            }
            // Returned instead of null when no entry matches.
            return "about:blank";
        }
        public static string GetUrlByName(string mainGroupName)
        {
            foreach (JToken parcaBilgileri in BusbarPlugInWebLinks.Value["Busbar_PlugIn_Page_Links"])
            {
                // This is an exact, case-sensitive match against each entry's name. A null
                // mainGroupName throws here.
                if (mainGroupName.Equals(parcaBilgileri["name"].ToString()))
                {
                    return parcaBilgileri["url"].ToString();
                }
            }
            return "about:blank";
        }
    }
}
