/*
 * Exposes the user record held in ImportantJsons.User_Infos["UserInfos"], both through single
 * static getters and as one PlugIn_User object. The text getters scan the entries for the first
 * non-empty value of their key. The flag getters, the date getter and GetFullUserInfo read only
 * the first entry. A flag is true only when its value's text is exactly 1 or true, compared
 * case-sensitively. Every getter catches any exception, shows it in a message box and returns its
 * default: empty text, false, DateTime.MinValue or a PlugIn_User holding whatever was filled in.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows;

namespace Busbar_2019_2020_2021.Commands
{
    using Busbar_2019_2020_2021.Utils;

    /// <summary>
    /// Plain data holder filled by GetFullUserInfo. Its text properties start as empty strings, so
    /// they are not null unless a caller sets them so.
    /// </summary>
    public class PlugIn_User
    {
        public int Id { get; set; }
        public string Email { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string Country { get; set; } = string.Empty;
        public bool AllowMessages { get; set; }
        public DateTime RegisteredAt { get; set; }
        public bool CabletrayPluginUser { get; set; }
        public bool ElektroteknikPluginUser { get; set; }
        public bool FitOutSolutionsPluginUser { get; set; }
        public bool SupportPluginUser { get; set; }
        public bool LightingPluginUser { get; set; }
        /// <summary>
        /// The true default survives only when UserInfos has no entries; otherwise GetFullUserInfo
        /// sets it from busbar_plugin_user, and it becomes false when that key is missing.
        /// </summary>
        public bool BusbarPluginUser { get; set; } = true;
        public bool HasEasyBusbarAuthority { get; set; }
        public bool SapAuthority { get; set; }
        public bool Status { get; set; }
    }
    public static class GetUserInformations
    {
        public static bool SAP_Authority()
        {
            bool authority = false;

            try
            {
                // The unconditional break means only the first entry is read; an empty UserInfos
                // leaves the result false.
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    // The null-conditional yields null for a missing key, which matches neither
                    // text, so a missing flag reads as false.
                    var sap = item["sapAuthority"]?.ToString();
                    if (sap == "1" || sap == "true")
                    {
                        authority = true;
                    }

                    break;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and swallowed, so a caller cannot tell a failure from a false
                // flag.
                MessageBox.Show(ex.ToString());
            }

            return authority;
        }

        /// <summary>
        /// Returns the id as text. Unlike the flag getters, it skips entries whose id is missing or
        /// empty and returns the first non-empty one, or empty text when no entry has one.
        /// </summary>
        public static string Id()
        {
            string name = string.Empty;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    // The null check comes first, so ToString is never called on a missing key.
                    if (item["id"] != null && item["id"].ToString() != string.Empty)
                    {
                        name = item["id"].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return name;
        }
        /// <summary>
        /// Uses the same first-non-empty scan as Id, over the email key.
        /// </summary>
        public static string Email()
        {
            string name = string.Empty;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    if (item["email"] != null && item["email"].ToString() != string.Empty)
                    {
                        name = item["email"].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return name;
        }
        /// <summary>
        /// Uses the same first-non-empty scan, over the name key.
        /// </summary>
        public static string Name()
        {
            string name = string.Empty;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    if (item["name"] != null && item["name"].ToString() != string.Empty)
                    {
                        name = item["name"].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return name;
        }
        /// <summary>
        /// Uses the same first-non-empty scan, over the company key.
        /// </summary>
        public static string Company()
        {
            string name = string.Empty;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    if (item["company"] != null && item["company"].ToString() != string.Empty)
                    {
                        name = item["company"].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return name;
        }
        /// <summary>
        /// Uses the same first-non-empty scan, over the city key.
        /// </summary>
        public static string City()
        {
            string name = string.Empty;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    if (item["city"] != null && item["city"].ToString() != string.Empty)
                    {
                        name = item["city"].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return name;
        }
        /// <summary>
        /// Uses the same first-non-empty scan, over the country key.
        /// </summary>
        public static string Country()
        {
            string name = string.Empty;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    if (item["country"] != null && item["country"].ToString() != string.Empty)
                    {
                        name = item["country"].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return name;
        }
        /// <summary>
        /// Reads allow_messages from the first entry only; later entries are ignored even when the
        /// first one lacks the key.
        /// </summary>
        public static bool AllowMessages()
        {
            bool allow = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var msg = item["allow_messages"]?.ToString();
                    if (msg == "1" || msg == "true")
                    {
                        allow = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return allow;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the first entry lacks registreted_at or its text does not
        /// parse.
        /// </summary>
        public static DateTime RegisteredAt()
        {
            DateTime registered = DateTime.MinValue;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    if (item["registreted_at"] != null)
                    {
                        string dateStr = item["registreted_at"].ToString();
                        // DateTime.TryParse uses the current culture, so the same date text can
                        // parse differently, or fail, on machines with other settings.
                        if (DateTime.TryParse(dateStr, out DateTime parsed))
                        {
                            registered = parsed;
                        }
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return registered;
        }

        /// <summary>
        /// Unlike the PlugIn_User property, this getter defaults to false when the key is missing
        /// or there are no entries.
        /// </summary>
        public static bool BusbarPluginUser()
        {
            bool isBusbar = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var busbar = item["busbar_plugin_user"]?.ToString();
                    if (busbar == "1" || busbar == "true")
                    {
                        isBusbar = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return isBusbar;
        }

        /// <summary>
        /// Reads cabletray_plugin_user from the first entry, with the same 1-or-true rule.
        /// </summary>
        public static bool CabletrayPluginUser()
        {
            bool isCabletray = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var cabletray = item["cabletray_plugin_user"]?.ToString();
                    if (cabletray == "1" || cabletray == "true")
                    {
                        isCabletray = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return isCabletray;
        }

        /// <summary>
        /// Reads elektroteknik_plugin_user from the first entry, with the same 1-or-true rule.
        /// </summary>
        public static bool ElektroteknikPluginUser()
        {
            bool isElektroteknik = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var element = item["elektroteknik_plugin_user"]?.ToString();
                    if (element == "1" || element == "true")
                    {
                        isElektroteknik = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return isElektroteknik;
        }

        /// <summary>
        /// Reads fit_out_solutions_plugin_user from the first entry, with the same 1-or-true rule.
        /// </summary>
        public static bool FitOutSolutionsPluginUser()
        {
            bool isFitout = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var fitout = item["fit_out_solutions_plugin_user"]?.ToString();
                    if (fitout == "1" || fitout == "true")
                    {
                        isFitout = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return isFitout;
        }

        /// <summary>
        /// Reads support_plugin_user from the first entry, with the same 1-or-true rule.
        /// </summary>
        public static bool SupportPluginUser()
        {
            bool isSupport = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var support = item["support_plugin_user"]?.ToString();
                    if (support == "1" || support == "true")
                    {
                        isSupport = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return isSupport;
        }

        /// <summary>
        /// Reads lighting_plugin_user from the first entry, with the same 1-or-true rule.
        /// </summary>
        public static bool LightingPluginUser()
        {
            bool isLighting = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var lighting = item["lighting_plugin_user"]?.ToString();
                    if (lighting == "1" || lighting == "true")
                    {
                        isLighting = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return isLighting;
        }

        /// <summary>
        /// Reads hasEasyBusbarAuthority from the first entry, with the same 1-or-true rule.
        /// </summary>
        public static bool HasEasyBusbarAuthority()
        {
            bool authority = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var easybusbar = item["hasEasyBusbarAuthority"]?.ToString();
                    if (easybusbar == "1" || easybusbar == "true")
                    {
                        authority = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return authority;
        }

        /// <summary>
        /// Reads the hasSupportAppAuthority key. PlugIn_User has no property for this value, so it
        /// is reachable only through this getter.
        /// </summary>
        public static bool HasSupportAuthority()
        {
            bool authority = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var support = item["hasSupportAppAuthority"]?.ToString();
                    if (support == "1" || support == "true")
                    {
                        authority = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return authority;
        }

        /// <summary>
        /// Reads status from the first entry, with the same 1-or-true rule.
        /// </summary>
        public static bool Status()
        {
            bool status = false;

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    var st = item["status"]?.ToString();
                    if (st == "1" || st == "true")
                    {
                        status = true;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return status;
        }

        /// <summary>
        /// Fills every PlugIn_User property from the first entry in one pass, using the single
        /// getters' flag rules. Text differs: a missing key gives empty text here, and the method
        /// never moves on to later entries looking for a non-empty value.
        /// </summary>
        public static PlugIn_User GetFullUserInfo()
        {
            PlugIn_User user = new PlugIn_User();

            try
            {
                foreach (var item in ImportantJsons.User_Infos["UserInfos"])
                {
                    // Id stays 0 when the id text is missing or not an integer, whereas the single
                    // Id getter returns the raw text.
                    if (int.TryParse(item["id"]?.ToString(), out int id)) user.Id = id;
                    user.Email = item["email"]?.ToString() ?? string.Empty;
                    user.Name = item["name"]?.ToString() ?? string.Empty;
                    user.Company = item["company"]?.ToString() ?? string.Empty;
                    user.City = item["city"]?.ToString() ?? string.Empty;
                    user.Country = item["country"]?.ToString() ?? string.Empty;
                    // RegisteredAt keeps its default, DateTime.MinValue, when the date is missing
                    // or unparsable.
                    if (DateTime.TryParse(item["registreted_at"]?.ToString(), out DateTime reg)) user.RegisteredAt = reg;
                    var am = item["allow_messages"]?.ToString();
                    user.AllowMessages = am == "1" || am == "true";
                    var ucab = item["cabletray_plugin_user"]?.ToString();
                    user.CabletrayPluginUser = ucab == "1" || ucab == "true";
                    var ucas = item["busbar_plugin_user"]?.ToString();
                    // Overwrites the true default, so the property becomes false unless the value
                    // is exactly 1 or true.
                    user.BusbarPluginUser = ucas == "1" || ucas == "true";
                    var uman = item["elektroteknik_plugin_user"]?.ToString();
                    user.ElektroteknikPluginUser = uman == "1" || uman == "true";
                    var upan = item["fit_out_solutions_plugin_user"]?.ToString();
                    user.FitOutSolutionsPluginUser = upan == "1" || upan == "true";
                    var upas = item["support_plugin_user"]?.ToString();
                    user.SupportPluginUser = upas == "1" || upas == "true";
                    var upaa = item["lighting_plugin_user"]?.ToString();
                    user.LightingPluginUser = upaa == "1" || upaa == "true";
                    var upwa = item["hasEasyBusbarAuthority"]?.ToString();
                    user.HasEasyBusbarAuthority = upwa == "1" || upwa == "true";
                    var usa = item["sapAuthority"]?.ToString();
                    user.SapAuthority = usa == "1" || usa == "true";
                    var us = item["status"]?.ToString();
                    user.Status = us == "1" || us == "true";
                    // Stops after the first entry, so later entries never contribute.
                    break;
                }
            }
            catch (Exception ex)
            {
                // An exception partway through returns a user with the properties already set and
                // defaults for the rest.
                MessageBox.Show("GetFullUserInfo Error: " + ex.ToString());
            }

            return user;
        }
    }
}
