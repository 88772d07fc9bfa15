/*
 * Translates interface text using three JSON tables, each fetched through Helper.Sorgu on the
 * first query and then cached in static fields for the rest of the process. Query(value) finds the
 * base word that exactly matches value, then returns its translation for the current Revit
 * language, whose id is the language enum value plus one. Query(value, index) works in reverse: it
 * finds a word id from any translated text and returns the translation for the given index.
 * Translater applies Query to a control's children. Every lookup falls back to returning the input
 * unchanged.
 */
using Autodesk.Revit.ApplicationServices;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    internal class Language 
    {
        /// <summary>
        /// Runs on the first use of the class, so App.uiapp2 must already be set.
        /// </summary>
        static LanguageType RevitLanguage = Busbar_2025.App.uiapp2.ControlledApplication.Language;
        public static int LanguageIndex = (int)RevitLanguage;
        static JObject all_words = null;
        static JObject revit_languages = null;
        static JObject translated_words = null;

        static List<LanguageType> languages = new List<LanguageType>();
        private static List<LanguageType> GetLanguageTypes()
        {
            List<LanguageType> array = new List<LanguageType>();

            foreach (LanguageType languageType in System.Enum.GetValues(typeof(LanguageType)))
            {
                array.Add(languageType);
            }
            return array;
        }

        public static void Translater(Control control)
        {
            // Only direct children are translated; nested controls keep their text.
            foreach (Control item in control.Controls)
            {
                item.Text = Query(item.Text);
            }
        }
        public static string Query(string value)
        {
            string word = string.Empty;
            string id = string.Empty;

            int count = languages.Count();
            if (count.Equals(0))
            {
                languages = GetLanguageTypes();
            }

            revit_languages = InsertIfEmpty(revit_languages, "https://busbar-plugin.example/busbar/structures/plugin/autodesk_revit_languages.php",  "key=YOUR_API_KEY");

            all_words = InsertIfEmpty(all_words, "https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_words.php",  "key=YOUR_API_KEY");

            translated_words = InsertIfEmpty(translated_words, "https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_word_translation.php",  "key=YOUR_API_KEY");

            foreach (JToken x in all_words["Busbar_PlugIn_Words"])
            {
                // The comparison is exact and case-sensitive, and the first match wins.
                if (value.Equals(((string)x["Word"]).ToString()))
                {
                    word = ((string)x["Word"]).ToString();
                    id = ((string)x["id"]).ToString();
                    break;
                }
            }

            count = word.Length;

            if (count.Equals(0))
            {
                // Text with no base word is returned unchanged.
                return value;
            }
            foreach (JToken x in translated_words["Busbar_PlugIn_Word_Translation"])
            {
                if (id.Equals(((string)x["word_id"]).ToString()))
                {
                    // For example, a LanguageIndex of 0 is matched against language_id "1"; ids
                    // are compared as strings.
                    count = LanguageIndex + 1;
                    if (count.ToString().Equals(((string)x["language_id"]).ToString()))
                    {
                        return ((string)x["translated_word"]).ToString();
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// The index is zero-based, like LanguageIndex, and is shifted by one in the same way.
        /// </summary>
        public static string Query(string value, int index)
        {
            revit_languages = InsertIfEmpty(revit_languages, "https://busbar-plugin.example/busbar/structures/plugin/autodesk_revit_languages.php",  "key=YOUR_API_KEY");

            all_words = InsertIfEmpty(all_words, "https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_words.php", "key=YOUR_API_KEY");

            translated_words = InsertIfEmpty(translated_words, "https://busbar-plugin.example/busbar/structures/plugin/busbar_plugin_word_translation.php",  "key=YOUR_API_KEY");

            string word_id = string.Empty;

            foreach (JToken x in translated_words["Busbar_PlugIn_Word_Translation"])
            {
                // Searches translations in all languages, so text already translated into any
                // language can be translated again.
                if (value.Equals(((string)x["translated_word"]).ToString())) { word_id = ((string)x["word_id"]).ToString();  break; }
            }
            var data = translated_words["Busbar_PlugIn_Word_Translation"].FirstOrDefault(item => ((string)item["word_id"]).ToString() == word_id && ((string)item["language_id"]).ToString() == (index + 1).ToString());

            // When no row matches, data is null and the original value is returned.
            return data?["translated_word"].ToString() ?? value;
        }
        static JObject InsertIfEmpty(JObject json, string parseurl, string key)
        {
            // A table is fetched only while its field is null, so after one successful parse it is
            // reused; a parse failure throws to the caller.
            if (json == null)
            {
                return JObject.Parse(Helper.Sorgu(parseurl, key));
            }
            return json;
        }
    }
}
