/*
 * Looks up web links by enum name or by product-group name in a JSON list that is downloaded once,
 * on first use, and shared by all callers.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    public class PageLinks
    {
        /// <summary>
        /// Lazy in its default thread-safe mode runs the download and parse once. If that first
        /// attempt throws, the same exception is rethrown on every later access.
        /// </summary>
        private static readonly Lazy<JObject> BusbarPlugInWebLinks = new Lazy<JObject>(() =>
        {
            return JObject.Parse(Helper.Sorgu("https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_links.php", "key=YOUR_API_KEY"));
        });

        //Bu enum'ın string karakterli tüm değerleri biral (link) dosyasındaki ilgili alanların isimleri ile birebir aynı olmak zorundadır.
        public enum BusbarPlugInLinks
        {
            WebPage,
            Guide,
            Video,
            KX_Catalog,
            KXII_Catalog,
            KXIII_Catalog,
            MV_Catalog,
            CR_Catalog,
            CCR_Catalog,
            KD_Catalog,
            KOII_Catalog,
            KL_Catalog,
            MK_Catalog,
            DL_SL_Catalog,
            KAP_Catalog,
            FL_FLD_Catalog,
            KYS_Catalog,
            Dabline_Catalog,
            KAM_Catalog,
            Registration
        }

        public static string GetUrlByEnum(BusbarPlugInLinks nickNameOfLink)
        {
            string keyName = nickNameOfLink.ToString();

            // Entries are matched on the enumName field by exact, case-sensitive comparison, and
            // the first match wins; with no match the method returns the blank-page string.
            // Example: KXII_Catalog looks for the enumName "KXII_Catalog".
            foreach (JToken link in BusbarPlugInWebLinks.Value["Busbar_PlugIn_Page_Links"])
            {
                if (link["enumName"].ToString().Equals(keyName))
                    return link["url"].ToString();
            }

            return "about:blank";
        }

        public static string GetUrlByName(string mainGroupName)
        {
            foreach (JToken link in BusbarPlugInWebLinks.Value["Busbar_PlugIn_Page_Links"])
            {
                // Compares against the name field instead, so a product main-group name maps
                // straight to its page; a null mainGroupName throws.
                if (mainGroupName.Equals(link["name"].ToString()))
                    return link["url"].ToString();
            }

            return "about:blank";
        }

    }
}
