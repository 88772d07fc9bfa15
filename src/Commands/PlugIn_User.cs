/*
 * Holds a user record and static readers that take user fields from
 * ImportantJsons.User_Infos["UserInfos"]. Each reader walks that array anew on every call, without
 * caching, and returns a default when nothing matches. The flag readers and RegisteredAt look at
 * the first entry only, and the text readers take the first entry whose value is present and
 * non-empty. GetFullUserInfo fills one record from the first entry. Any exception while reading is
 * shown in a message box, and the default is returned instead of the exception being thrown.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;
using Busbar_2025.Forms;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;

namespace Busbar_2025.Commands
{
  /// <summary>
  /// Flat copy of one user entry, filled by GetFullUserInfo.
  /// </summary>
  public class PlugIn_User
  {
    /// <summary>
    /// Text properties start empty, so an absent key yields "" rather than null.
    /// </summary>
    public string Email { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Company { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public string Country { get; set; } = string.Empty;
    /// <summary>
    /// Stays 0 when the id text does not parse as an int.
    /// </summary>
    public int Id { get; set; }
    public bool AllowMessages { get; set; }
    /// <summary>
    /// Stays DateTime.MinValue when the date text does not parse.
    /// </summary>
    public DateTime RegisteredAt { get; set; }
    /// <summary>
    /// Starts true. A record read from an empty array, or one that fails before reaching the first
    /// entry, reports true. Any entry that is read replaces this value with that entry's own flag.
    /// </summary>
    public bool BusbarPluginUser { get; set; } = true;
    public bool CabletrayPluginUser { get; set; }
    public bool ElektroteknikPluginUser { get; set; }
    public bool FitOutSolutionsPluginUser { get; set; }
    public bool SupportPluginUser { get; set; }
    public bool LightingPluginUser { get; set; }
    public bool HasEasyBusbarAuthority { get; set; }
    public bool SapAuthority { get; set; }
    public bool Status { get; set; }
  }
  public static class GetUserInformations
  {
    //Get only the SAP authority string
    public static bool SAP_Authority()
    {
      // Only the first entry decides, since both branches break: for entries with sapAuthority "0"
      // then "1", the result is false. The text must be exactly "1" or "true"; "True", "yes" or a
      // missing key all give false.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var sapValue = item["sapAuthority"]?.ToString();
          if (sapValue == "1" || sapValue == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    //Get only the Id string
    public static string Id()
    {
      // Skips entries whose id is missing or empty, so for ids "" then "42" the result is "42". An
      // array with no usable id returns "". The id is returned as unparsed text.
      string str = string.Empty;

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (item["id"] != null && item["id"].ToString() != string.Empty)
          {
            str = item["id"].ToString();
            break;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      return str;
    }

    //Get only the Mail string
    public static string Email()
    {
      // Same first-non-empty scan as Id, on the "email" key.
      string str = string.Empty;

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (item["email"] != null && item["email"].ToString() != string.Empty)
          {
            str = item["email"].ToString();
            break;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      return str;
    }

    //Get only the Name string
    public static string Name()
    {
      // Same first-non-empty scan as Id, on the "name" key.
      string str = string.Empty;

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (item["name"] != null && item["name"].ToString() != string.Empty)
          {
            str = item["name"].ToString();
            break;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      return str;
    }

    //Get only the Company string
    public static string Company()
    {
      // Same first-non-empty scan as Id, on the "company" key.
      string str = string.Empty;

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (item["company"] != null && item["company"].ToString() != string.Empty)
          {
            str = item["company"].ToString();
            break;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      return str;
    }

    //Get only the City string
    public static string City()
    {
      // Same first-non-empty scan as Id, on the "city" key.
      string str = string.Empty;

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (item["city"] != null && item["city"].ToString() != string.Empty)
          {
            str = item["city"].ToString();
            break;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      return str;
    }

    //Get only the Country string
    public static string Country()
    {
      // Same first-non-empty scan as Id, on the "country" key.
      string str = string.Empty;

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (item["country"] != null && item["country"].ToString() != string.Empty)
          {
            str = item["country"].ToString();
            break;
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      return str;
    }

    //Get only the AllowMessages bool
    public static bool AllowMessages()
    {
      // Same first-entry rule as SAP_Authority, on the "allow_messages" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["allow_messages"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    //Get only the RegisteredAt date
    public static DateTime RegisteredAt()
    {
      // Reads the "registreted_at" key, which the JSON must spell the same way. Only the first
      // entry counts: a missing or unparseable date there returns DateTime.MinValue even if a
      // later entry holds a valid one. DateTime.TryParse uses the current culture.
      DateTime date = DateTime.MinValue;

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (item["registreted_at"] != null && DateTime.TryParse(item["registreted_at"].ToString(), out DateTime parsedDate))
          {
            date = parsedDate;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }

      return date;
    }

    //Licence checker

    public static bool BusbarPluginUser()
    {
      // Unlike the PlugIn_User default, this returns false when the array is empty or the first
      // entry lacks the key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["busbar_plugin_user"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool CabletrayPluginUser()
    {
      // First-entry rule, on the "cabletray_plugin_user" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["cabletray_plugin_user"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool ElektroteknikPluginUser()
    {
      // First-entry rule, on the "elektroteknik_plugin_user" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["elektroteknik_plugin_user"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool FitOutSolutionsPluginUser()
    {
      // First-entry rule, on the "fit_out_solutions_plugin_user" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["fit_out_solutions_plugin_user"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool SupportPluginUser()
    {
      // First-entry rule, on the "support_plugin_user" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["support_plugin_user"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool LightingPluginUser()
    {
      // First-entry rule, on the "lighting_plugin_user" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["lighting_plugin_user"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool HasEasyBusbarAuthority()
    {
      // First-entry rule, on the "hasEasyBusbarAuthority" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["hasEasyBusbarAuthority"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool HasSupportAuthority()
    {
      // Reads "hasSupportAppAuthority" with the first-entry rule. PlugIn_User has no property for
      // this flag, so GetFullUserInfo does not carry it.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["hasSupportAppAuthority"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }
    public static bool Status()
    {
      // First-entry rule, on the "status" key.
      bool flag = false;
      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          var allowMsgStr = item["status"]?.ToString();
          if (allowMsgStr == "1" || allowMsgStr == "true")
          {
            flag = true;
            break;
          }
          else
            break;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString());
      }
      return flag;
    }

    //Get full object
    public static PlugIn_User GetFullUserInfo()
    {
      // The unconditional break at the end means only the first entry is read. Absent text keys
      // become "", and absent or unrecognised flags become false. An unparseable id or date leaves
      // 0 or DateTime.MinValue. If an exception occurs part-way, the record is returned with only
      // the fields set before it.
      PlugIn_User user = new PlugIn_User();

      try
      {
        foreach (var item in ImportantJsons.User_Infos["UserInfos"])
        {
          if (int.TryParse(item["id"]?.ToString(), out int idVal)) user.Id = idVal;
          user.Email = item["email"]?.ToString() ?? string.Empty;
          user.Name = item["name"]?.ToString() ?? string.Empty;
          user.Company = item["company"]?.ToString() ?? string.Empty;
          user.City = item["city"]?.ToString() ?? string.Empty;
          user.Country = item["country"]?.ToString() ?? string.Empty;

          if (DateTime.TryParse(item["registreted_at"]?.ToString(), out DateTime regDate))
            user.RegisteredAt = regDate;

          var allowMsgStr = item["allow_messages"]?.ToString();
          user.AllowMessages = (allowMsgStr == "1" || allowMsgStr == "true");

          var busbarStr = item["busbar_plugin_user"]?.ToString();
          user.BusbarPluginUser = (busbarStr == "1" || busbarStr == "true");

          var cabletrayStr = item["cabletray_plugin_user"]?.ToString();
          user.CabletrayPluginUser = (cabletrayStr == "1" || cabletrayStr == "true");

          var elektroStr = item["elektroteknik_plugin_user"]?.ToString();
          user.ElektroteknikPluginUser = (elektroStr == "1" || elektroStr == "true");

          var fitOutStr = item["fit_out_solutions_plugin_user"]?.ToString();
          user.FitOutSolutionsPluginUser = (fitOutStr == "1" || fitOutStr == "true");

          var supportStr = item["support_plugin_user"]?.ToString();
          user.SupportPluginUser = (supportStr == "1" || supportStr == "true");

          var lightStr = item["lighting_plugin_user"]?.ToString();
          user.LightingPluginUser = (lightStr == "1" || lightStr == "true");

          var easyStr = item["hasEasyBusbarAuthority"]?.ToString();
          user.HasEasyBusbarAuthority = (easyStr == "1" || easyStr == "true");

          var sapStr = item["sapAuthority"]?.ToString();
          user.SapAuthority = (sapStr == "1" || sapStr == "true");

          var statusStr = item["status"]?.ToString();
          user.Status = (statusStr == "1" || statusStr == "true");

          break;
        }
      }
      catch (Exception ex)
      {
        System.Windows.Forms.MessageBox.Show("GetFullUserInfo Error: " + ex.ToString());
      }

      return user;
    }
  }
}
