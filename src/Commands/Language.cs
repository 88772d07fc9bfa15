/*
 * Translates interface texts by looking them up in word and translation tables fetched as JSON and
 * cached in static fields. Query finds a text's word id and returns its translation for Revit's
 * current language, while the two-argument overload maps an already translated text into another
 * language index. Translater applies Query to the texts of a form's controls.
 */
using Autodesk.Revit.ApplicationServices;
using Busbar_2019_2020_2021;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace Busbar_2019_2020_2021.Commands
{
    class Language
    {
        /// <summary>
        /// Read once when the class is first used, so a later change of Revit's language does not
        /// reach LanguageIndex.
        /// </summary>
        private static LanguageType RevitLanguage = Busbar_2019_2020_2021.App.uiapp2.ControlledApplication.Language;

        /// <summary>
        /// Language ids in the tables are this enum index plus one; for example, an index of 0
        /// matches language_id 1.
        /// </summary>
        public static int LanguageIndex = (int)RevitLanguage;
        private static Newtonsoft.Json.Linq.JObject all_words = null;
        private static Newtonsoft.Json.Linq.JObject revit_languages = null;
        private static Newtonsoft.Json.Linq.JObject translated_words = null;

        static List<LanguageType> languages = new List<LanguageType>();

        static List<LanguageType> GetLanguageTypes()
        {
            List<LanguageType> languages = new List<LanguageType>();

            foreach (LanguageType item in System.Enum.GetValues(typeof(LanguageType)))
            {
                languages.Add(item);
            }
            return languages;
        }

        /// <summary>
        /// Replaces the text of each direct child control only; controls nested inside them are
        /// left as they are.
        /// </summary>
        public static void Translater(Control control)
        {
            foreach (Control item in control.Controls)
            {
                item.Text = Query(item.Text);
            }
        }

        /// <summary>
        /// Kelimeyi uygulamanın diline çevirir
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Query(string value)
        {
            if (languages.Count().Equals(0))
            {
                languages = GetLanguageTypes();
            }

            // Deneme değeri ile sorgular
            revit_languages = InsertIfEmpty(revit_languages, "https://busbar-data.example/busbar/structures/plugin/autodesk_revit_languages.php", "key=YOUR_API_KEY");
            all_words = InsertIfEmpty(all_words, "https://busbar-data.example/busbar/structures/plugin/busbar_plugin_words.php", "key=YOUR_API_KEY");
            translated_words = InsertIfEmpty(translated_words, "https://busbar-data.example/busbar/structures/plugin/busbar_plugin_word_translation.php", "key=YOUR_API_KEY");


            // Türkçe evirilmek istenen kelimeyi bulmak için gerekli değişkenler.
            string word = string.Empty;
            string word_id = string.Empty;

            // Kelime bulma işlemi
            foreach (JToken item in all_words["Busbar_PlugIn_Words"])
            {
                // The match is exact and case-sensitive, and the first equal word wins.
                if (value.Equals(item["Word"].ToString()))
                {
                    word = item["Word"].ToString();
                    word_id = item["id"].ToString();
                    break;
                }
            }

            // Dönüşü yapılacak yabancı kelimeyi bulma işlemi
            if (word.Length.Equals(0))
            {
                // Texts not found in the word table come back unchanged; a word without a
                // translation for the current language also falls back to the input below.
                return value;
            }
            else
            {
                foreach (JToken item in translated_words["Busbar_PlugIn_Word_Translation"])
                {
                    // Kelime dönüşümlerini içeren json dosyasını döner.
                    if (word_id.Equals(item["word_id"].ToString()))
                    {
                        //dil id'si ile uıoygulamanın dili aynı ise isteğin sonucunu verir.
                        if ((LanguageIndex + 1).ToString().Equals(item["language_id"].ToString()))
                        {
                            return item["translated_word"].ToString();
                        }
                    }
                }
                return value;
            }
        }


        /// <summary>
        /// Çevrilmiş kelimeyi verilen dil sırasındaki karşılığına çevirir
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Query(string value, int index)
        {
            // Deneme değeri ile sorgular
            revit_languages = InsertIfEmpty(revit_languages, "https://busbar-data.example/busbar/structures/plugin/autodesk_revit_languages.php", "key=YOUR_API_KEY");
            all_words = InsertIfEmpty(all_words, "https://busbar-data.example/busbar/structures/plugin/busbar_plugin_words.php", "key=YOUR_API_KEY");
            translated_words = InsertIfEmpty(translated_words, "https://busbar-data.example/busbar/structures/plugin/busbar_plugin_word_translation.php", "key=YOUR_API_KEY");


            // The input is searched among translated texts of every language and the first match
            // gives its word id; if none matches, word_id stays empty and the lookup below
            // normally finds nothing, so the input is returned.
            string word_id = string.Empty;

            // Kelime id'sini bulma
            foreach (JToken item in translated_words["Busbar_PlugIn_Word_Translation"])
            {
                if (value.Equals(item["translated_word"].ToString()))
                {
                    word_id = item["word_id"].ToString();

                    break;
                }
            }

            // Picks the translation of that word whose language_id equals index plus one, e.g.
            // index 2 looks for language_id 3; without such an entry the input is returned.
            var matchingToken = translated_words["Busbar_PlugIn_Word_Translation"].FirstOrDefault(item => item["word_id"].ToString() == word_id && item["language_id"].ToString() == (index + 1).ToString());

            string translatedWord = matchingToken?["translated_word"].ToString() ?? value;

            return translatedWord;
        }

        /// <summary>
        /// Eğer boş ise json dosyasını want olarak yerleştirir
        /// </summary>
        /// <param name="json"></param>
        /// <param name="parseurl"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static JObject InsertIfEmpty(JObject json, string parseurl, string key)
        {
            // Fetches through Helper.Sorgu only when the cached object is null; JObject.Parse
            // throws when the returned text is not a JSON object, and the field then stays null so
            // the next call tries again.
            if (json == null)
            {
                return JObject.Parse(Helper.Sorgu(parseurl, key));
            }
            else
                return json;
        }
    }
}
