/*
 * Holds the plugin's reference data as static JSON objects, each loaded once from a remote
 * endpoint and then reused for the life of the process. The loader methods fill their own groups
 * of fields. Each assignment goes through InsertIfEmpty, so a field is fetched only while it is
 * still null, and calling a loader again retries just the fields that are still missing. The
 * loaders can run in any order, and they share the User_Infos field.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Busbar_2025.Commands
{
    public static class ImportantJsons
    {
        public static JObject TOB_Main_Groups;
        public static JObject busbar_product_groups;
        public static JObject busbar_products;
        public static JObject TOB_Products;
        public static JObject TOB_Using_Areas;
        /// <summary>
        /// Per-user data. It is fetched with the current App.Client_Name in the query, and once set
        /// it is not fetched again for a different name.
        /// </summary>
        public static JObject previous_messages;
        public static JObject interfacebuttons;
        public static JObject productListForm;

        public static JObject important_lookupparameters;
        public static JObject productSpecifications;
        public static JObject busbar_plugIn_product_heights_by_conductors;
        public static JObject busbar_plugin_supportTypes;
        public static JObject busbar_plugin_supportTypeContents;

        public static JObject busbar_plugin_material_types;

        public static JObject busbar_plugin_tansitionModule_BusbarGroups;
        public static JObject busbar_plugin_transitionmodule_convertcodes_table;


        public static JObject User_Projects;
        public static JObject Project_Cities;
        public static JObject Project_Countries;
        public static JObject Project_Sectors;
        public static JObject User_Infos;

        /// <summary>
        /// Fills the product group and product tables only. Fields already loaded by an earlier
        /// call are left as they are.
        /// </summary>
        public static void GetProductInformations()
        {
            busbar_product_groups = InsertIfEmpty(busbar_product_groups, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_main_product_groups.php", "key=YOUR_API_KEY");
            busbar_products = InsertIfEmpty(busbar_products, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_products.php", "key=YOUR_API_KEY");
        }
        /// <summary>
        /// Loads the remaining lookup tables in sequence. If one fetch or parse throws, the fields
        /// assigned before it keep their values, and the later ones stay null until the next call.
        /// </summary>
        public static void GetInformations()
        {
            busbar_plugin_supportTypes = InsertIfEmpty(busbar_plugin_supportTypes, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_supportTypes.php", "key=YOUR_API_KEY");
            busbar_plugin_supportTypeContents = InsertIfEmpty(busbar_plugin_supportTypeContents, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_supportTypeContents.php", "key=YOUR_API_KEY");

            busbar_plugIn_product_heights_by_conductors = InsertIfEmpty(busbar_plugIn_product_heights_by_conductors, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_product_heights_by_conductors.php", "key=YOUR_API_KEY");
            productSpecifications = InsertIfEmpty(productSpecifications, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_specifications.php", "key=YOUR_API_KEY");
            productListForm = InsertIfEmpty(productListForm, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_product_list_form.php", "key=YOUR_API_KEY");
            TOB_Main_Groups = InsertIfEmpty(TOB_Main_Groups, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_tob_main_groups.php", "key=YOUR_API_KEY");
            TOB_Products = InsertIfEmpty(TOB_Products, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_tob_products.php", "key=YOUR_API_KEY");
            TOB_Using_Areas = InsertIfEmpty(TOB_Using_Areas, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_tob_using_areas.php", "key=YOUR_API_KEY");


            important_lookupparameters = InsertIfEmpty(important_lookupparameters, "https://plugin-api.example/busbar/structures/plugin/busbar_plugIn_important_lookupparameters.php", "key=YOUR_API_KEY");
            // A null Client_Name becomes an empty email value, and other values are
            // percent-escaped, so "user@host" is sent as "user%40host".
            previous_messages = InsertIfEmpty(previous_messages, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_user_messages.php", "key=YOUR_API_KEY&email="+Uri.EscapeDataString(Busbar_2025.App.Client_Name ?? string.Empty));
            busbar_plugin_tansitionModule_BusbarGroups = InsertIfEmpty(busbar_plugin_tansitionModule_BusbarGroups, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_transitionmodule_busbargroups.php", "key=YOUR_API_KEY");
            busbar_plugin_material_types = InsertIfEmpty(busbar_plugin_material_types, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_materialtypes.php", "key=YOUR_API_KEY");
            busbar_plugin_transitionmodule_convertcodes_table = InsertIfEmpty(busbar_plugin_transitionmodule_convertcodes_table, "https://plugin-api.example/busbar/structures/plugin/busbar_plugin_transitionmodule_convertcodes_table.php", "key=YOUR_API_KEY");
            Project_Countries = InsertIfEmpty(Project_Countries, "https://plugin-api.example/plugin_projects/api/get_project_countries.php", "key=YOUR_API_KEY" );
            Project_Cities = InsertIfEmpty(Project_Cities, "https://plugin-api.example/plugin_projects/api/get_project_cities.php", "key=YOUR_API_KEY" );
            Project_Sectors = InsertIfEmpty(Project_Sectors, "https://plugin-api.example/plugin_projects/api/get_project_sectors.php", "key=YOUR_API_KEY" );
            User_Infos = InsertIfEmpty(User_Infos, "https://plugin-api.example/plugin_general/api/get_user_infos.php", "key=YOUR_API_KEY&email="+Uri.EscapeDataString(Busbar_2025.App.Client_Name ?? string.Empty) );
        }

        /// <summary>
        /// The cache check: only null counts as empty, so an object that was parsed but has no
        /// properties is kept and never refetched.
        /// </summary>
        private static JObject InsertIfEmpty(JObject json, string parseurl, string key)
        {

            // The ?? operator skips the request entirely when json is already set. JObject.Parse
            // throws on text that is not a JSON object, and that exception propagates to the
            // caller without assigning anything.
            return json ?? JObject.Parse(Helper.Sorgu(parseurl, key));
        }


        /// <summary>
        /// Loads only User_Infos, using the same request as GetInformations. Whichever of the two
        /// runs first fills the field, and the other reuses it.
        /// </summary>
        public static void GettingBIMUserId()
        {
            User_Infos = InsertIfEmpty(User_Infos, "https://plugin-api.example/plugin_general/api/get_user_infos.php", "key=YOUR_API_KEY&email=" + Uri.EscapeDataString(Busbar_2025.App.Client_Name ?? string.Empty));
        }
        /// <summary>
        /// Loads the interface button data on its own. GetInformations does not fill this field, so
        /// this method must have run before interfacebuttons is read.
        /// </summary>
        public static void InterfaceButtons()
        {
            interfacebuttons = InsertIfEmpty(interfacebuttons, "https://plugin-api.example/busbar/structures/plugin/busbar_plugIn_interface.php", "key=YOUR_API_KEY");
        }

    }



}
