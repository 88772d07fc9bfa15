using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using Newtonsoft.Json.Linq;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data.Common;
using System.Diagnostics;
using Autodesk.Revit.UI.Selection;
using System.Windows;
using System.Drawing;
using System.Windows.Forms;
using CheckBox = System.Windows.Controls.CheckBox;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// Provides utility methods and properties for interacting with Busbar plugin products, Revit elements,
    /// and related UI operations.
    /// </summary>
    /// <remarks>The Helper class centralizes common operations used throughout the Busbar plugin, including
    /// element validation, certificate management, product standard retrieval, and Revit UI and document manipulation.
    /// Most methods are stateless and can be called statically. This class is not thread-safe unless otherwise
    /// specified; callers should ensure appropriate synchronization if used in a multi-threaded context.</remarks>
    public class Helper
    {
        private static X509Certificate2 cer = null;
        /// <summary>BUSBAR_SERVER (e.g. http://127.0.0.1:8765) points every vendor request at that server; unset, URLs stay as written.</summary>
        public static string ServerUrl(string url)
        {
            string server = Environment.GetEnvironmentVariable("BUSBAR_SERVER");
            return string.IsNullOrEmpty(server) || string.IsNullOrEmpty(url) ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }
        private static double width = 9.84251968503937;
        /// <summary>
        /// Determines whether the specified Revit element is an instance of one of the plugin's product families.
        /// </summary>
        /// <param name="element">The Revit element to evaluate for ownership by the plugin's product family.</param>
        /// <param name="WorksForOnlyFamilySymbolName">Not used; only the family name is compared.</param>
        /// <returns><see langword="true"/> if the element's family name matches a known product name; otherwise,
        /// <see langword="false"/>.</returns>
        public static bool IsElementOurs(Element element, bool WorksForOnlyFamilySymbolName)
        {
            var selected_element = element as FamilyInstance;
            foreach (var product in ImportantJsons.busbar_products["Busbar_PlugIn_Products"])
            {
                try
                {
                    if (selected_element.Symbol.FamilyName.Equals(product["product_name"].ToString()))
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Determines whether the specified Revit document represents a Revit project.
        /// </summary>
        /// <param name="document">The Revit document to evaluate. This parameter must not be null.</param>
        /// <returns>true if the document is a Revit project; otherwise, false.</returns>
        public static Boolean DocumentIsRevitProject(Document document)
        {
            Boolean cond = true;
            try
            {
                if (document.ProjectInformation.Parameters.Size > 0)
                {
                    cond = true;
                }
            }
            catch
            {
                cond = false;
            }
            return cond;
        }
        /// <summary>
        /// Determines whether the specified ExternalCommandData represents a Revit project document.
        /// </summary>
        /// <param name="commandData">The ExternalCommandData instance containing the active document and application context.</param>
        /// <returns>true if the active document contains project information and is a Revit project; otherwise, false.</returns>
        public static Boolean DocumentIsRevitProject(ExternalCommandData commandData)
        {
            Document document = commandData.Application.ActiveUIDocument.Document;

                Boolean cond = true;
            try
            {
                if (document.ProjectInformation.Parameters.Size > 0)
                {
                    cond = true;
                }
            }
            catch
            {
                cond = false;
            }
            return cond;
        }

        public static void UserLog()
        {
            try
            {
                Sorgu("https://busbar-portal.example/busbar/structures/plugin/busbar_plugin_userlog.php", $"key=YOUR_API_KEY&question=userlog&email={Uri.EscapeDataString(Busbar_2025.App.Client_Name ?? string.Empty)}&usedVersion={Commands.App.Version.current_version}&pluginId=1");
            }
            catch { }
        }
        /// <summary>
        /// Opens the specified URL in the default web browser.
        /// </summary>
        /// <remarks>If the URL is invalid or cannot be opened, a message box will be shown with
        /// details of the error. This method supports any URL that the operating system can handle, not just standard
        /// HTTP links.</remarks>
        /// <param name="url">The URL to open. This can be a web address or any string that the operating system can interpret as a
        /// launchable resource. Cannot be null or empty.</param>
        public static void UrlDirector(string url)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                };
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("There is a problem when opening url : " + ex.Message);
            }
        }

        /// <summary>
        /// Closes all currently open Windows Forms.
        /// </summary>
        /// <remarks>The open forms are first copied into a list and then closed one by one.</remarks>
        public static void CloseForms()
        {
            List<System.Windows.Forms.Form> openForms = new List<System.Windows.Forms.Form>();

            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
            {
                openForms.Add(f);
            }

            foreach (System.Windows.Forms.Form f in openForms)
            {
                f.Close();
            }

        }
        /// <summary>
        /// Determines whether the specified Revit element belongs to one of the allowed duct categories.
        /// </summary>
        /// <param name="selectedElement">The Revit element to evaluate. Can be null, in which case the method returns false.</param>
        /// <returns>true if the element's category is duct fitting, duct or duct accessory (for non-family elements of the
        /// last category, only rectangular ducts); otherwise, false.</returns>
        public static Boolean ElementControl(Element selectedElement)
        {
            try
            {
                if (selectedElement.Category != null)
                {
                    if (selectedElement is FamilyInstance)
                    {
                        if (selectedElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting || selectedElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves || selectedElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (selectedElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting || selectedElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctCurves || selectedElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctAccessory && selectedElement is (Autodesk.Revit.DB.Mechanical.Duct) == true && ((Autodesk.Revit.DB.Mechanical.Duct)selectedElement).DuctType.Shape == ConnectorProfileType.Rectangular)

                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        public static void ParameterS_Check_and_Delete()
        {
            string currentUsers = System.Security.Principal.WindowsIdentity.GetCurrent().Name.Split('\\').Last().ToString();
            string parameterS_path = "C:\\Users\\" + currentUsers + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion.ToString() + "\\VELVEREN Busbar\\" + "parameterS.txt";
            if (File.Exists(parameterS_path))
            {
                File.Delete(parameterS_path);
            }
        }

        public static string VersionLabel()
        {
            return $"{Commands.PlugIn_Info.Panel_Name} {Commands.App.Version.current_version}";
        }
        /// <summary>
        /// Inserts all electrical equipment elements into the active Revit document using the specified external command data.
        /// </summary>
        /// <remarks>This method retrieves a list of electrical equipment products based on a remote API
        /// response, downloads each family and inserts it into the Revit project. The method assumes that the API returns a JSON array with
        /// the relevant fields and that the insertion logic is handled in the InsertElement method. Use this method to
        /// automate the placement of standard electrical equipment families in a Revit model.</remarks>
        /// <param name="externalCommandData">An ExternalCommandData instance that provides access to the Revit application and document context required
        /// for element insertion. Cannot be null.</param>
        public static void InsertElectricalEquipmants(ExternalCommandData externalCommandData)
        {
            List<string> electrical_equipment = new List<string>();

            var responseString = Sorgu("https://busbar-portal.example/busbar/structures/plugin/busbar_plugin_products.php", "key=YOUR_API_KEY");

            JObject parse = JObject.Parse(responseString);
            var items = parse["Busbar_PlugIn_Products"];

            foreach (JToken token in items)
            {
                if (token["is_electrical_equipment"].ToString().Equals("1"))
                {
                    electrical_equipment.Add(token["product_name"].ToString());
                }
            }
            for (int i = 0; i < electrical_equipment.Count(); i++)
            {
                DownladFile(electrical_equipment[i]);
                InsertElement(externalCommandData, electrical_equipment[i], "Standard");
            }
        }

        //Duct sizes defined in the revit environment are arranged here
        public static void SetDuctSizes(Document doc)
        {
            UnitType unit = new UnitType(doc);
            DuctSizeSettings ducts = DuctSizeSettings.GetDuctSizeSettings(doc);

            try
            {
                for (var Row = 0; Row < ProductStandarts.ProductValues.Count; Row++)
                {
                    if (ProductStandarts.ProductValues[Row][1].Equals(Buttons.MaingGroupName) &&
                       Buttons.ProductMaterial.Equals(ProductStandarts.ProductValues[Row][2]) &&
                       ProductStandarts.ProductValues[Row][3].Equals(Buttons.ProductAmpere) &&
                       ProductStandarts.ProductValues[Row][4].Equals(Buttons.ProductCode))
                    {
                        MEPSize mEPSize = new MEPSize(Convert.ToDouble(ProductStandarts.ProductValues[Row][5].Split('-')[0]) / unit.UnitFactor, 0.1, 0.1, true, true);
                        ducts.AddSize(DuctShape.Rectangular, mEPSize);
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Determines whether the name of the specified Revit element matches one of the known product group names.
        /// </summary>
        /// <param name="picked_element">The Revit element to evaluate.</param>
        /// <returns>true if the element's name equals a known busbar product group name; otherwise, false.</returns>
        public static Boolean IsElementOurs(Element picked_element)
        {
            for (int i = 0; i < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count(); i++)
            {
                if (ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][i]["product_group_name"].ToString().Equals(picked_element.Name))
                { return true; }

            }
            return false;
        }
        /// <summary>
        /// Determines whether the specified name matches one of the known product group names.
        /// </summary>
        /// <remarks>The comparison is case-sensitive.</remarks>
        /// <param name="name">The name to check.</param>
        /// <returns><see langword="true"/> if the name equals a known product group name; otherwise, <see
        /// langword="false"/>.</returns>
        public static Boolean IsElementOurs(string name)
        {
            for (int i = 0; i < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count(); i++)
            {
                if (ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][i]["product_group_name"].ToString().Equals(name))
                { return true; }
            }
            return false;
        }

        public static void Get_PlugIn_Info()
        {
            var responseString = Sorgu("https://busbar-portal.example/busbar/structures/plugin/plugin_assembly_info.php", "key=YOUR_API_KEY");
            JObject parse = JObject.Parse(responseString);
            Busbar_2025.Commands.PlugIn_Info.Panel_Name = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductName;
            var items = parse["PlugIn_Assembly_Info"];
            foreach (var buildingComponent in items)
            {
                if (buildingComponent["panel_name"].ToString().Equals(Commands.PlugIn_Info.Panel_Name))
                {
                    Busbar_2025.Commands.PlugIn_Info.Tab_Name = buildingComponent["tab_name"].ToString();
                    Busbar_2025.Commands.PlugIn_Info.Setup_Path = buildingComponent["installation_file_path"].ToString();
                    Busbar_2025.Commands.PlugIn_Info.showUpdateInfo = buildingComponent["show_update_info"].ToString();
                    Busbar_2025.Commands.PlugIn_Info.registrationUrl = buildingComponent["registration_url"].ToString();
                    Busbar_2025.Commands.PlugIn_Info.forgotPasswordUrl = buildingComponent["forgot_password_url"].ToString();
                    Busbar_2025.Commands.PlugIn_Info.description = buildingComponent["description"].ToString();
                    Busbar_2025.Commands.App.Version.latest_version = buildingComponent["assembly_version"].ToString();
                    break;
                }
            }
        }
        /// <summary>
        /// Retrieves general product values and conductor specifications from JSON data sources and populates related
        /// collections.
        /// </summary>
        /// <remarks>This method parses product specification and product group JSON data to extract general
        /// product values and conductor specifications. Extracted data is added to the
        /// ProductStandarts.ProductValues collection and also used to initialize
        /// Busbar_2025.Commands.App.UI.BuildClicks.productGroupsBuildCounts and
        /// Busbar_2025.App.busbarProductsConductorSpesifications. Call this method to update in-memory collections with
        /// the latest product data. No data is returned directly; all results are stored in the referenced collections.</remarks>
        public static void GetGeneralValues()
        {

            foreach (JToken token in ImportantJsons.productSpecifications["Busbar_PlugIn_Specifications"])
            {
                List<string> temp = new List<string>
                {
                    token["id"].ToString(),
                    token["product_group_name"].ToString(),
                    token["material"].ToString(),
                    token["amper"].ToString(),
                    token["busbar_code"].ToString(),
                    token["width"].ToString()
                };
                ProductStandarts.ProductValues.Add(temp);
            }

            foreach (JToken token in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                Busbar_2025.Commands.App.UI.BuildClicks.productGroupsBuildCounts
                    .Add(new Busbar_2025.Commands.App.UI.ProductGroupsBuildCount
                {
                    name = token["product_group_name"].ToString(), clickCount = 0
                    });
            }

            foreach (JToken record in ImportantJsons.busbar_plugIn_product_heights_by_conductors["Busbar_PlugIn_Product_Heights_By_Conductors"])
            {
                Busbar_PlugIn_Product_Heights_By_Conductors temp = new Busbar_PlugIn_Product_Heights_By_Conductors
                {
                    productGroupName = record["product_group_name"].ToString(),
                    conductor = record["conductor"].ToString(),
                    busbarHeight = record["busbarHeight"].ToString()
                };
                Busbar_2025.App.busbarProductsConductorSpesifications.Add(temp);
            }
        }
        /// <summary>
        /// Downloads the elbow, junction, transition, union and standard product families linked to the given
        /// product group, if that group is active.
        /// </summary>
        /// <param name="productGroup">The name of the product group whose related families are downloaded.</param>
        public static void Download_RoutingPreferenceRuleGroup(String productGroup)
        {
            foreach (JToken group in ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"])
            {
                if (group["product_group_name"].ToString().Equals(productGroup))
                {
                    if (group["status"].ToString().Equals("1"))
                    {

                        int main_id = group.Value<int>("id");
                        int elbow_id = group.Value<int?>("elbow_id") ?? 0;
                        int junction_id = group.Value<int?>("junction_id") ?? 0;
                        int transition_id = group.Value<int?>("transition_id") ?? 0;
                        int union_id = group.Value<int?>("union_id") ?? 0;
                        int standard_id = group.Value<int?>("std_id") ?? 0;

                        // --- Helper function to fetch product name ---
                        string GetProductName(int id)
                        {
                            if (id <= 0) return null;

                            JToken productObj = ImportantJsons.busbar_products["Busbar_PlugIn_Products"]
                                .FirstOrDefault(x => x.Value<int>("id") == id);

                            return productObj?.Value<string>("product_name");
                        }

                        // --- Fetch all product names ---
                        string elbow = GetProductName(elbow_id);
                        string junction = GetProductName(junction_id);
                        string transition = GetProductName(transition_id);
                        string union = GetProductName(union_id);
                        string standard = GetProductName(standard_id);

                        // --- Collect valid names ---
                        List<string> validProducts = new List<string>();
                        if (!string.IsNullOrEmpty(elbow)) validProducts.Add(elbow);
                        if (!string.IsNullOrEmpty(junction)) validProducts.Add(junction);
                        if (!string.IsNullOrEmpty(transition)) validProducts.Add(transition);
                        if (!string.IsNullOrEmpty(union)) validProducts.Add(union);
                        if (!string.IsNullOrEmpty(standard)) validProducts.Add(standard);
                        // --- Download each product ---
                        foreach (var product in validProducts)
                        {
                            Helper.DownladFile(product);
                        }
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// Compares the last modified time of a file on a server to its local counterpart to determine if they are in
        /// sync, if the local file should be updated, or if the server file is newer.
        /// </summary>
        /// <param name="sunucuDosyaYolu">The URI of the file on the server whose last modified time will be checked. Must not be null or empty.</param>
        /// <param name="lokalDosyaYolu">The full local file system path to the corresponding local file. Must not be null or empty.</param>
        /// <returns>An integer indicating the synchronization status between the server and local file: returns 1 if both
        /// files have the same last modified time, 2 if the local file is older than the server file, or 3 if the local
        /// file is newer. Returns 0 if an error occurs while retrieving the server file's modified time.</returns>
        public static int ModifiedTimeControl(string sunucuDosyaYolu, string lokalDosyaYolu)
        {
            Uri uri = new Uri(ServerUrl(sunucuDosyaYolu));
            DateTime sunucuModifiedTime = DateTime.MinValue;

            try
            {
                WebRequest request = WebRequest.Create(uri);
                request.Method = "HEAD";
                using (WebResponse response = request.GetResponse())
                {
                    if (DateTime.TryParse(response.Headers.Get("Last-Modified"), out DateTime lastModified))
                    {
                        sunucuModifiedTime = lastModified;
                    }
                }
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                return 0;
            }

            FileInfo fi = new FileInfo(lokalDosyaYolu);
            DateTime lokalModifiedTime = fi.LastWriteTime;

            // Compare times of the last change
            int timeCompare = DateTime.Compare(sunucuModifiedTime, lokalModifiedTime);

            if (timeCompare == 0)
            {
                return 1; // The files are in sync.
            }
            else if (timeCompare > 0)
            {
                return 2; // The local file is older. Needs replacement.
            }
            else
            {
                return 3; // The local file is newer.
            }
        }

        public static void DownladFile(string filename, string fileUrl)
        {
            try
            {
                string fileUrl_ = fileUrl + "/" + filename + ".zip";
                string folderpath = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + GetSelectedProductName() + "\\Families\\";

                if (File.Exists(folderpath + filename + ".zip") || File.Exists(folderpath + filename + ".rfa"))
                {
                    if (Helper.ModifiedTimeControl(fileUrl_, folderpath + filename + ".zip").Equals(2))
                    {
                        try
                        {
                            File.Delete(folderpath + filename + ".zip");
                        }
                        catch (Exception)
                        {

                        }
                        try
                        {
                            File.Delete(folderpath + filename + ".rfa");
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                if (!File.Exists(folderpath + filename + ".zip") && !Helper.IsFamilyExist(Busbar_2025.App.doc, filename))
                {
                    WebClient client = new WebClient();
                    client.DownloadFile(ServerUrl(fileUrl_), folderpath + filename + ".zip");
                    client.Dispose();
                    File.Delete(folderpath + filename + ".rfa");
                    ZipFile.ExtractToDirectory(folderpath + filename + ".zip", folderpath);
                }
            }
            catch (Exception error)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// Downloads a family file by name and extracts its contents into the families folder of the selected product.
        /// </summary>
        /// <param name="filename">The name of the family file to download, without the file extension. The file is expected to be available at the configured distributor location.</param>
        public static void DownladFile(string filename)
        {
            try
            {
                string fileUrl = "https://busbar-portal.example/busbar/structures/families/all_families/" + filename + ".zip";

                string folderpath = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + GetSelectedProductName() + "\\Families\\";

                if (File.Exists(folderpath + filename + ".zip") || File.Exists(folderpath + filename + ".rfa"))
                {
                    if (Helper.ModifiedTimeControl(fileUrl, folderpath + filename + ".zip").Equals(2))
                    {
                        try
                        {
                            File.Delete(folderpath + filename + ".zip");
                        }
                        catch (Exception)
                        {

                        }
                        try
                        {
                            File.Delete(folderpath + filename + ".rfa");
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                if (!File.Exists(folderpath + filename + ".zip") && !Helper.IsFamilyExist(Busbar_2025.App.doc, filename))
                {
                    WebClient client = new WebClient();
                    client.DownloadFile(ServerUrl(fileUrl), folderpath + filename + ".zip");
                    client.Dispose();
                    File.Delete(folderpath + filename + ".rfa");
                    ZipFile.ExtractToDirectory(folderpath + filename + ".zip", folderpath);
                }
            }
            catch (Exception error)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }
        /// <summary>
        /// Determines whether a family with the specified name exists in the given Revit document.
        /// </summary>
        /// <param name="doc">The Revit document to search for the family. Cannot be null.</param>
        /// <param name="familyName">The name of the family to check for existence. Is case-sensitive and must not be null or empty.</param>
        /// <returns>true if a family with the specified name exists in the document; otherwise, false.</returns>
        public static Boolean IsFamilyExist(Document doc, string familyName)
        {
            try
            {
                return new FilteredElementCollector(doc)
                    .OfClass(typeof(Family))
                    .Cast<Family>()
                    .Any(family => family.Name.Equals(familyName));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads and loads the specified Revit family and returns its symbol from the active document.
        /// </summary>
        /// <remarks>This method is used for inserting family instances that are part of the plugin's
        /// family set. The method also ensures that any previously cached elements are cleared before insertion. The
        /// inserted family symbol is returned for further use in Revit.</remarks>
        /// <param name="data">The Revit command data containing the active UI application, document, and context for element insertion.</param>
        /// <param name="familyname">The name of the Revit family to load. This parameter identifies the family to be inserted.</param>
        /// <param name="family_symbolname">The name of the family symbol (type) to load within the specified family. This determines which variant of the
        /// family will be placed in the document.</param>
        /// <returns>The loaded <see cref="FamilySymbol"/> representing the inserted element, or <see langword="null"/> if the
        /// insertion fails.</returns>
        public static FamilySymbol InsertElement(ExternalCommandData data, string familyname, string family_symbolname)
        {
            DownladFile(familyname);
            Document doc = data.Application.ActiveUIDocument.Document;
            ElbowElements.ClearAll();

            string path = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + GetSelectedProductName() + "\\Families\\" + familyname + ".rfa";
            using (Transaction transaction = new Transaction(doc, "Inserting Instance"))
            {
                try
                {
                    transaction.Start();

                    if (GetSymbol(doc, familyname, family_symbolname) == null)
                    {
                        doc.LoadFamilySymbol(path, family_symbolname, out ElbowElements.family);
                    }
                    else
                    {
                        ElbowElements.family = GetSymbol(doc, familyname, family_symbolname);
                    }

                    transaction.Commit();
                    DuctFittingController ductFittingController = new DuctFittingController(doc, GetSymbol(doc, familyname, family_symbolname), BuiltInCategory.OST_DuctFitting);
                    ductFittingController.SetCategory();
                }
                catch (Exception error)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }

                UsageCalculater normalLog = new UsageCalculater();
                normalLog.InsertElementLog_R2(Busbar_2025.App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, Commands.PlugIn_Info.Panel_Name, familyname);

                if (ElbowElements.family != null)
                    return ElbowElements.family;
                else
                    return null;
            }

        }

        public static FamilySymbol InsertElement(ExternalCommandData data, string familyname, string family_symbolname, bool insertele)
        {
            DownladFile(familyname);
            UIApplication uiapp = data.Application;
            UIDocument uiDocument = uiapp.ActiveUIDocument;
            Document doc = uiDocument.Document;
            ElbowElements.ClearAll();

            string path = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + GetSelectedProductName() + "\\Families\\" + familyname + ".rfa";
            using (Transaction transaction = new Transaction(doc, "Inserting Instance"))
            {
                try
                {
                    transaction.Start();

                    if (GetSymbol(doc, familyname, family_symbolname) == null)
                    {
                        doc.LoadFamilySymbol(path, family_symbolname, out ElbowElements.family);
                    }
                    else
                    {
                        ElbowElements.family = GetSymbol(doc, familyname, family_symbolname);
                    }

                    transaction.Commit();

                }
                catch (Exception error)
                {
                    LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }

                UsageCalculater normalLog = new UsageCalculater();
                normalLog.InsertElementLog_R2(Busbar_2025.App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, Commands.PlugIn_Info.Panel_Name, familyname);

                DuctFittingController ductFittingController = new DuctFittingController(doc, GetSymbol(doc, familyname, family_symbolname), BuiltInCategory.OST_DuctFitting);
                ductFittingController.SetCategory();

                if (ElbowElements.family != null)
                {
                    ParameterController parameterController = new ParameterController(ElbowElements.family, doc);
                    parameterController.ControlParameters();

                    ElbowElements._addedElementIds.Clear();
                    uiapp.Application.DocumentChanged -= applicationOnDocumentChanged; // the placement posted last time is over
                    uiapp.Application.DocumentChanged += applicationOnDocumentChanged; // kept: the posted placement runs after this command
                    uiDocument.PostRequestForElementTypePlacement(ElbowElements.family); 
                    return ElbowElements.family;
                }
                else
                    return null;
            }

        }

        /// <summary>
        /// Downloads the specified family file and loads it into the given Revit model, returning the family
        /// symbol.
        /// </summary>
        /// <param name="doc">The Revit document into which the family will be inserted. Cannot be null.</param>
        /// <param name="familyname">The name of the family file to download and insert.</param>
        /// <param name="family_symbolname">The name of the family symbol (type) to load.</param>
        /// <returns>The inserted FamilySymbol if the operation succeeds; otherwise, null.</returns>
        public static FamilySymbol InsertElement(Document doc, string familyname, string family_symbolname)
        {
            DownladFile(familyname);
            ElbowElements.ClearAll();

            string path = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + GetSelectedProductName() + "\\Families\\" + familyname + ".rfa";

            try
            {
                if (GetSymbol(doc, familyname, family_symbolname) == null)
                {
                    doc.LoadFamilySymbol(path, family_symbolname, out ElbowElements.family);
                }
                else
                {
                    ElbowElements.family = GetSymbol(doc, familyname, family_symbolname);
                }
            }
            catch (Exception)
            {
            }


            UsageCalculater normalLog = new UsageCalculater();

            normalLog.InsertElementLog_R2(Busbar_2025.App.user_Informations.Email, ProductStandarts.Main_Group, ActiveProject.Id, Commands.PlugIn_Info.Panel_Name, familyname);

            if (ElbowElements.family != null)
                return ElbowElements.family;
            else
                return null;
        }

        private static string UnprotectedPassword(string storedPassword)
        {
            try
            {
                return System.Text.Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(storedPassword), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return storedPassword; // written before the login form protected it
            }
        }

        private static void applicationOnDocumentChanged(object sender, DocumentChangedEventArgs documentChangedEventArgs)
        {
            ElbowElements._addedElementIds.AddRange(documentChangedEventArgs.GetAddedElementIds());
        }
        /// <summary>
        /// Retrieves a specific family symbol (type) from a given family within a Revit document.
        /// </summary>
        /// <param name="document">The Revit document to search for the family symbol. Cannot be null.</param>
        /// <param name="familyName">The name of the family containing the desired symbol. Case-sensitive.</param>
        /// <param name="symbolName">The name of the family symbol (type) to retrieve. Case-sensitive.</param>
        /// <returns>The matching <see cref="FamilySymbol"/> if found; otherwise, <see langword="null"/>.</returns>
        public static FamilySymbol GetSymbol(Document document, string familyName, string symbolName)
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                using (FilteredElementCollector families = collector.OfClass(typeof(Family)))
                {
                    foreach (Family family in families)
                    {
                        if (family.Name == familyName)
                        {
                            foreach (ElementId symbolId in family.GetFamilySymbolIds())
                            {
                                FamilySymbol symbol = document.GetElement(symbolId) as FamilySymbol;
                                if (symbol.Name == symbolName)
                                {
                                    return symbol;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static string Query_of_User()
        {
            FileManager file_user = new FileManager(UserForms.Files.User_path);
            FileManager file_pas = new FileManager(UserForms.Files.Pass_path);
            FileManager file_login = new FileManager(UserForms.Files.Login_path);
            String user_email = file_user.ReadFromFile();
            String user_pass = UnprotectedPassword(file_pas.ReadFromFile());
            String With_me = file_login.ReadFromFile();
            string pluginId = "1";
            string post_Datas = "key=YOUR_API_KEY" + "&question=userQuery" + "&email=" + Uri.EscapeDataString(user_email ?? string.Empty) + "&password=" + Uri.EscapeDataString(user_pass ?? string.Empty) + "&pluginId=" + pluginId + "";
            string result_ = "";
            if (user_email.Length > 0)
            {
                if (user_pass.Length > 0)
                {
                    if (With_me.Length > 0)
                    {
                        if (With_me == "0")
                        {
                            result_ = "0";
                        }
                        else if (With_me == "1")
                        {
                            if (Sorgu("https://busbar-portal.example/registration/account_options/account.php", post_Datas).Contains("Success"))
                            {
                                result_ = "1";
                            }
                            else
                            {
                                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Sorgu("https://busbar-portal.example/registration/account_options/account.php", post_Datas), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                                result_ = "0";
                            }

                        }
                    }
                    else
                    {
                        result_ = "0";
                    }
                }
                else
                {
                    result_ = "0";
                }
            }
            else
            {
                result_ = "0";
            }
            return result_;
        }

        public static String GetSelectedProductName()
        {
            List<RibbonPanel> ribbonPanels = Busbar_2025.App.uiapp2.GetRibbonPanels(Commands.PlugIn_Info.Tab_Name);
            List<RibbonItem> RibbonItemsFromPanel = new List<RibbonItem>();

            foreach (RibbonPanel panel in ribbonPanels)
            {
                if (panel.Name == Commands.PlugIn_Info.Panel_Name)
                {
                    foreach (RibbonItem item in panel.GetItems())
                    {
                        if (item.ItemText == "Products")
                        {
                            SplitButton split = (SplitButton)item;
                            return split.CurrentButton.ItemText.ToString();
                        }
                    }
                }
            }
            return null;
        }

        public static void CloseInterface(String query_text)
        {

            List<RibbonPanel> ribbonPanels = Busbar_2025.App.uiapp2.GetRibbonPanels(Busbar_2025.Commands.PlugIn_Info.Tab_Name);
            List<RibbonItem> RibbonItemsFromPanel = new List<RibbonItem>();

            foreach (PlugInButtons plugInButton in Buttons.AllButtons)
            {
                if (plugInButton.ribbonSeparator != null)
                {
                    plugInButton.ribbonSeparator.IsVisible = false;
                }
            }

            foreach (RibbonPanel panel in ribbonPanels)
            {
                if (panel.Name == Busbar_2025.Commands.PlugIn_Info.Panel_Name)
                {
                    foreach (RibbonItem item in panel.GetItems())
                    {
                        if (item.ItemText != query_text)
                        {
                            item.Visible = false;
                        }
                    }
                }
            }

            try
            {
                Boolean cond = false;
                foreach (Autodesk.Windows.RibbonTab current in CreateInterface._ribbon_control.Tabs)
                {
                    if (!cond.Equals(false)) { break; }
                    foreach (Autodesk.Windows.RibbonPanel pane in current.Panels)
                    {
                        if (pane.Source.Title.ToString().Equals(Busbar_2025.Commands.PlugIn_Info.Panel_Name))
                        {
                            pane.CustomPanelBackground = null;
                            cond = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        public static void OpenInterface()
        {
            List<RibbonPanel> ribbonPanels = Busbar_2025.App.uiapp2.GetRibbonPanels(Busbar_2025.Commands.PlugIn_Info.Tab_Name);
            List<RibbonItem> RibbonItemsFromPanel = new List<RibbonItem>();

            if (Busbar_2025.App.selectedproduct.Equals(ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][0]["product_group_name"].ToString()))
            {
                foreach (RibbonPanel panel_ in ribbonPanels)
                {
                    if (panel_.Name == Busbar_2025.Commands.PlugIn_Info.Panel_Name)
                    {
                        RibbonItemsFromPanel = panel_.GetItems().ToList();
                        foreach (RibbonItem item in RibbonItemsFromPanel)
                        {
                            item.Visible = true;
                        }
                        continue;
                    }

                    RibbonItemsFromPanel = panel_.GetItems().ToList();

                    {
                        Boolean visibilityState = false;
                        foreach (var item in RibbonItemsFromPanel)
                        {
                            if (visibilityState == false)
                            {
                                item.Visible = true;
                                visibilityState = true;
                            }
                            else
                            {
                                item.Visible = false;
                            }
                        }

                    }
                }
            }
            else if (Busbar_2025.App.selectedproduct.Equals(ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][1]["product_group_name"].ToString()))
            {
                foreach (RibbonPanel panel in ribbonPanels)
                {
                    if (panel.Name == Busbar_2025.Commands.PlugIn_Info.Panel_Name)
                    {
                        RibbonItemsFromPanel = panel.GetItems().ToList();
                        foreach (RibbonItem item in RibbonItemsFromPanel)
                        {
                            item.Visible = true;
                        }

                        foreach (RibbonItem item in RibbonItemsFromPanel)
                        {
                            if (item.ItemText == "Additional\r\nElements")
                            {
                                item.Visible = false;
                            }
                            if (item.ItemText == "Feed\r\nUnits")
                            {
                                item.Visible = false;
                            }
                        }
                    }
                }
            }

            foreach (PlugInButtons plugInButton in Buttons.AllButtons)
            {
                if (plugInButton.ribbonSeparator != null)
                {
                    plugInButton.ribbonSeparator.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Makes all ribbon items in the specified panel visible within the current Revit application.
        /// </summary>
        /// <remarks>This method retrieves all ribbon items from the specified panel and sets their Visible
        /// property to true. If the panel cannot be found, no changes are made. This method does not affect item
        /// visibility in other panels or tabs.</remarks>
        /// <param name="panelName">The name of the ribbon panel whose items should be shown. Cannot be null or empty.</param>
        public static void OpenInterface(String panelName)
        {
            List<RibbonPanel> ribbonPanels = Busbar_2025.App.uiapp2.GetRibbonPanels(Busbar_2025.Commands.PlugIn_Info.Tab_Name);
            List<RibbonItem> RibbonItemsFromPanel = new List<RibbonItem>();

            foreach (RibbonPanel panel in ribbonPanels)
            {
                if (panel.Name == panelName)
                {
                    foreach (RibbonItem item in panel.GetItems())
                    {
                        item.Visible = true;
                    }
                }
            }
        }

        private static void EnsureCertificateExists()
        {
            try
            {
                string certificateUrl = "https://busbar-portal.example/busbar/structures/certificates/cer.pfx";

                string passw = "YOUR_CERT_PASSWORD";

                if (cer == null)
                {
                    try
                    {
                        using (WebClient client = new WebClient())
                        {
                            cer = new X509Certificate2(client.DownloadData(ServerUrl(certificateUrl)), passw, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
                        }
                    }
                    catch (Exception error)
                    {
                        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
                }
            }
            catch (Exception error)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
        }

        public static string Sorgu(string Host, string post_Datas)
        {
            EnsureCertificateExists();
            string result = string.Empty;
            try
            {
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(ServerUrl(Host));
                httpWebRequest.AllowAutoRedirect = true;
                httpWebRequest.ClientCertificates.Add(cer);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                string postData = post_Datas;
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postData);
                httpWebRequest.ContentLength = byteArray.Length;
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(byteArray, 0, byteArray.Length);
                }
                using (WebResponse webResponse = httpWebRequest.GetResponse())
                {
                    using (Stream responseStream = webResponse.GetResponseStream())
                    {
                        if (responseStream != null)
                        {
                            using (StreamReader responseReader = new StreamReader(responseStream))
                            {
                                result = responseReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            return result;
        }

        /// <summary>
        /// Ensures that required directories and plugin files exist for the current user and settings.
        /// </summary>
        /// <remarks>Call this method to create any missing folders or initialize required plugin files
        /// before using related features. If any directories already exist, they are left unchanged. Existing image
        /// files are deleted from the product images folder.</remarks>
        public static void CheckFiles()
        {
            string usersession_addins_path = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\UserSession";
            string userSession_path_ = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\UserSession\\" + Busbar_2025.Commands.PlugIn_Info.Panel_Name;
            string user_path = userSession_path_ + "\\User.txt";
            string pass_path = userSession_path_ + "\\Pas.txt";
            string login_path = userSession_path_ + "\\Login.txt";
            string images_path = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar" + "\\Images";
            if (!Directory.Exists(usersession_addins_path))
            { Directory.CreateDirectory(usersession_addins_path); }
            if (!Directory.Exists(userSession_path_))
            { Directory.CreateDirectory(userSession_path_); }
            for (int i = 0; i < ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"].Count(); i++)
            {
                string path = "C:\\Users\\" + Busbar_2025.App.userName_ + "\\AppData\\Roaming\\Autodesk\\Revit\\Addins\\" + Busbar_2025.App.revitversion + "\\VELVEREN Busbar\\" + ImportantJsons.busbar_product_groups["Busbar_PlugIn_Product_Groups"][i]["product_group_name"].ToString();
                string subPath = path + "\\Families";

                if (!Directory.Exists(path))
                { Directory.CreateDirectory(path); }
                if (!Directory.Exists(subPath))
                { Directory.CreateDirectory(subPath); }
            }

            UserForms.Files.User_path = user_path;
            UserForms.Files.Pass_path = pass_path;
            UserForms.Files.Login_path = login_path;

            FileManager file_user = new FileManager(UserForms.Files.User_path);
            FileManager file_pas = new FileManager(UserForms.Files.Pass_path);
            FileManager file_login = new FileManager(UserForms.Files.Login_path);
            Busbar_2025.App.Client_Name = file_user.ReadFromFile();

            file_user.CreateFileIfNotExists();
            file_pas.CreateFileIfNotExists();
            file_login.CreateFileIfNotExists();

            //Section for storing the product images.
            if (!Directory.Exists(images_path))
            { Directory.CreateDirectory(images_path); }
            else
            {
                var dir = new DirectoryInfo(images_path);
                foreach (var fileInfo in dir.GetFiles())
                {
                    fileInfo.Delete();
                }
            }
            //Section for standard parameters
            ParameterS_Check_and_Delete();
        }

        /// <summary>
        /// Retrieves the collection of connectors associated with the specified Revit element, if any exist.
        /// </summary>
        /// <remarks>The returned connector set reflects the connectors present on the provided element at
        /// the time of the call. Subsequent changes to the element may require retrieving the connectors again to
        /// obtain an updated list.</remarks>
        /// <param name="element">The Revit element from which to obtain connector information. Must not be null.</param>
        /// <returns>A <see cref="ConnectorSet"/> containing the connectors of the specified element if available; otherwise, <see
        /// langword="null"/>.</returns>
        public static ConnectorSet GetConnectors(Element element)
        {
            if (element is null) return null;

            try
            {
                // Family Instances
                if (element is FamilyInstance fi && fi.MEPModel != null)
                    return fi.MEPModel.ConnectorManager.Connectors;

                // MEP Systems (Piping, Electrical, etc.)
                if (element is MEPSystem mep)
                    return mep.ConnectorManager.Connectors;

                // MEP Curves (Ducts, Pipes, Conduits)
                if (element is MEPCurve curve)
                    return curve.ConnectorManager.Connectors;
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Assigns a line identifier, line name and the selected busbar parameters to each element in the specified
        /// collection.
        /// </summary>
        /// <remarks>If the elements share exactly one existing line identifier, it is reused together with
        /// the first line name found; otherwise a new GUID is generated and a line name is created if none is set.</remarks>
        /// <param name="newElements">A list of Revit elements to which unique identifiers and selected busbar parameters will be assigned. Cannot
        /// be null.</param>
        public static void GuidControl(List<Element> newElements)
        {
            List<string> element_lineid_params = new List<string>();
            List<string> element_linename_params = new List<string>();

            ProductFormSelectedValues.ProductAmper = double.Parse(Buttons.ProductAmpere);
            ProductFormSelectedValues.ProductConfuguration = int.Parse(Buttons.ProductConductor);
            ProductFormSelectedValues.ProductMaterial = int.Parse(Material(Buttons.ProductMaterial));
            ProductFormSelectedValues.ProductDegree = int.Parse(IpRateParse(Buttons.ProductIPRate));
            ProductFormSelectedValues.ProductBusbarCode = int.Parse(Buttons.ProductCode);

            foreach (Element element in newElements)
            {
                var lineIdparam = element.LookupParameter("LineId")?.AsString();
                var lineNameparam = element.LookupParameter("Line Name")?.AsString();

                if (!string.IsNullOrEmpty(lineIdparam) && !element_lineid_params.Contains(lineIdparam))
                {
                    element_lineid_params.Add(lineIdparam);
                }

                if (!string.IsNullOrEmpty(lineNameparam) && !element_linename_params.Contains(lineNameparam))
                {
                    element_linename_params.Add(lineNameparam);
                }
            }

            if (newElements.FirstOrDefault(x => x.GetType().Name.Equals("FamilyInstance")) == null)
            {
                Element element = newElements.FirstOrDefault();
            }
            if (element_lineid_params.Count == 1)
            {
                ProductFormSelectedValues.LineName = element_linename_params.First();

                for (int para_count = 0; para_count < newElements.Count; para_count++)
                {
                    GuidControlChangeParameters(newElements[para_count], element_lineid_params.First());
                }
            }
            else if (element_lineid_params.Count > 1)
            {
                string Guid = System.Guid.NewGuid().ToString();

                if (string.IsNullOrEmpty(ProductFormSelectedValues.LineName))
                {
                    ProductFormSelectedValues.LineName = "Line" + Busbar_2025.App.count.ToString();
                }
                Busbar_2025.App.count++;

                for (int para_count = 0; para_count < newElements.Count; para_count++)
                {
                    GuidControlChangeParameters(newElements[para_count], Guid);
                }
            }
            else
            {
                string Guid = System.Guid.NewGuid().ToString();

                if (ProductFormSelectedValues.LineName.ToString().Length.Equals(0))
                {
                    ProductFormSelectedValues.LineName = "Line" + Busbar_2025.App.count.ToString();
                }

                Busbar_2025.App.count++;

                for (int para_count = 0; para_count < newElements.Count; para_count++)
                {
                    GuidControlChangeParameters(newElements[para_count], Guid);
                }

            }
        }

        private static void SetPramsFirst(Element owner, Element referans)
        {
            SetParams(owner, referans, 0, "EL_IPRate");
            SetParams(owner, referans, 0, "EL_NominalCurrentCode");
            SetParams(owner, referans, 0, "EL_BusbarMaterial");
            SetParams(owner, referans, 1, "EL_BarCount");
            SetParams(owner, referans, 1, "EL_NominalCurrent");
            SetParams(owner, referans, 2, "LineId");
            SetParams(owner, referans, 2, "Line Name");
        }
        private static void SetParams(Element instance, Element duct, int statu, String LookupParameter_name)
        {
            if (statu.Equals(0))
            {
                foreach (Parameter param in instance.GetParameters(LookupParameter_name))
                {
                    try
                    {
                        param.Set(duct.LookupParameter(LookupParameter_name).AsInteger());
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            if (statu.Equals(1))
            {
                foreach (Parameter param in instance.GetParameters(LookupParameter_name))
                {
                    try
                    {
                        param.Set(duct.LookupParameter(LookupParameter_name).AsDouble());
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            if (statu.Equals(2))
            {
                foreach (Parameter param in instance.GetParameters(LookupParameter_name))
                {
                    try
                    {
                        param.Set(duct.LookupParameter(LookupParameter_name).AsString());
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        private static String Material(string material_name)
        {
            if (material_name.ToString().Equals("Aluminium"))
                return "1";
            else
                return "2";
        }

        private static String IpRateParse(String value)
        {
            string number = string.Empty;

            for (int i = 0; i < value.Length; i++)
            {
                if (char.IsDigit(value[i]))
                {
                    number += value[i];
                }
            }
            return number;
        }

        private static void GuidControlChangeParameters(Element element, String guid)
        {
            foreach (Parameter param in element.GetParameters("LineId"))
            {
                try
                {
                    param.Set(guid);
                }
                catch (Exception)
                {

                }
            }
            foreach (Parameter param in element.GetParameters("Line Name"))
            {
                try
                {
                    param.Set(ProductFormSelectedValues.LineName);
                }
                catch (Exception)
                {

                }
            }

            foreach (Parameter param in element.GetParameters("EL_NominalCurrent"))
            {
                try
                {
                    param.Set(ProductFormSelectedValues.ProductAmper * width / 3000);
                }
                catch (Exception)
                {

                }
            }

            foreach (Parameter param in element.GetParameters("EL_NominalCurrentCode"))
            {
                try
                {
                    param.Set(ProductFormSelectedValues.ProductBusbarCode);
                }
                catch (Exception)
                {

                }
            }

            foreach (Parameter param in element.GetParameters("EL_BusbarMaterial"))
            {
                try
                {
                    param.Set(ProductFormSelectedValues.ProductMaterial);
                }
                catch (Exception)
                {

                }
            }

            foreach (Parameter param in element.GetParameters("EL_IPRate"))
            {
                try
                {
                    param.Set(ProductFormSelectedValues.ProductDegree);
                }
                catch (Exception)
                {

                }
            }

            foreach (Parameter param in element.GetParameters("EL_BarCount"))
            {
                try
                {
                    param.Set(ProductFormSelectedValues.ProductConfuguration);
                }
                catch (Exception)
                {

                }
            }

        }

        public static Bitmap InterfaceWebRequest(string url)
        {
            try
            {
                var request = WebRequest.Create(ServerUrl(url));
                var response = request.GetResponse();
                var stream = response.GetResponseStream();
                var bitmap = (Bitmap)Image.FromStream(stream);
                stream.Close();
                return bitmap;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                return null;
            }
        }

        public static Element NearElement(Element element)
        {
            foreach (Connector connector in GetConnectors(element))
            {
                if (connector.IsConnected)
                {
                    ConnectorSetIterator iter = connector.AllRefs.ForwardIterator();
                    while (iter.MoveNext())
                    {
                        Connector CntRef = iter.Current as Connector;
                        var CompRef = CntRef.Owner;
                        if (CompRef.Id == element.Id)
                            continue;
                        else
                        {
                            return CompRef;
                        }
                    }
                }
            }
            return null;
        }

        public static Element NearInstance(Element element)
        {
            List<Element> connecteds = new List<Element>();
            foreach (Connector connector in Busbar_2025.Commands.LineProps.ElementConnectors(element))
            {
                if (connector.IsConnected)
                {
                    ConnectorSetIterator iter = connector.AllRefs.ForwardIterator();
                    while (iter.MoveNext())
                    {
                        Connector CntRef = iter.Current as Connector;
                        var CompRef = CntRef.Owner;
                        if (CompRef.Id == element.Id)
                        {
                            continue;
                        }
                        else
                        {
                            if (CompRef.GetType().Name.Equals("FamilyInstance") && !((FamilyInstance)CompRef).Symbol.FamilyName.Contains("TransitionAngle"))
                            {
                                return CompRef;
                            }
                            else
                            {
                                connecteds.Add(CompRef);
                            }
                        }
                    }
                }
            }


            foreach (Element item in connecteds)
            {
                foreach (Connector connector_ in Busbar_2025.Commands.LineProps.ElementConnectors(item))
                {
                    if (connector_.IsConnected)
                    {
                        ConnectorSetIterator iter = connector_.AllRefs.ForwardIterator();
                        while (iter.MoveNext())
                        {
                            Connector CntRef = iter.Current as Connector;
                            var CompRef = CntRef.Owner.Id;
                            if (CompRef == item.Id || CompRef == element.Id) continue;

                            if (CntRef.Owner.GetType().Name.Equals("FamilyInstance"))
                            {
                                return CntRef.Owner;
                            }
                            
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adjusts the rotation of the specified element to align its face direction with that of another element, if
        /// necessary.
        /// </summary>
        /// <remarks>This method modifies the rotation of the 'current' element in the Revit model to
        /// match the face orientation of the 'other' element. The operation is only performed if the face directions
        /// differ. Both elements must be FamilyInstance objects and must be present in the provided document. The method
        /// does not change the position of the elements, only their orientation.</remarks>
        /// <param name="current">The element to be rotated if its face direction does not match that of the other element.</param>
        /// <param name="other">The reference element whose face direction is used to determine if rotation is necessary.</param>
        /// <param name="document">The Revit document containing both elements. This is used to perform the rotation operation.</param>
        public static void RotateIfNecessary(Element current, Element other, Document document)
        {
            try
            {
                List<Data> ElbowDatasLast = ElbowFaceDirectionValues(current as FamilyInstance);
                List<Data> ElbowDatasFirst = ElbowFaceDirectionValues(other as FamilyInstance);

                List<XYZ> faceDirection = CalculateDistance(ElbowDatasLast, ElbowDatasFirst);

                string firstVector = faceDirection[0].X.ToString("0.00000000") + faceDirection[0].Y.ToString("0.00000000") + faceDirection[0].Z.ToString("0.00000000");
                string secondVector = faceDirection[1].X.ToString("0.00000000") + faceDirection[1].Y.ToString("0.00000000") + faceDirection[1].Z.ToString("0.00000000");

                XYZ negateVector = faceDirection[1].Negate();

                string negateVectorValue = negateVector.X.ToString("0.00000000") + negateVector.Y.ToString("0.00000000") + negateVector.Z.ToString("0.00000000");

                // If the face directions are equal, no rotation is needed.
                if (firstVector.Equals(secondVector) == false && firstVector.Equals(negateVectorValue) == false)
                {                    
                    ConnectorSet connectors = GetConnectors(current);
                    Connector[] conn = new Connector[2];
                    foreach (Connector c in connectors)
                    {
                        if (c.Id == 1)
                        {
                            conn[0] = c;
                        }
                        else
                        {
                            conn[1] = c;
                        }
                    }
                    Autodesk.Revit.DB.Line rotationAxis = Autodesk.Revit.DB.Line.CreateBound(conn[0].Origin, conn[1].Origin);
                    ElementTransformUtils.RotateElement(document, current.Id, rotationAxis, System.Math.PI / 2);
                }
            }
            catch (Exception)
            {

            }
        }

        private static List<XYZ> CalculateDistance(List<Data> dataLast, List<Data> dataFirst)
        {
            XYZ origin_ = null;
            XYZ vector_ = null;
            double distance = double.MaxValue;
            foreach (var dataFirst_ in dataFirst)
            {
                foreach (var dataLast_ in dataLast)
                {
                    if (dataFirst_.flag && dataLast_.flag)
                    {
                        var originDistance = dataFirst_.origin.DistanceTo(dataLast_.origin);
                        if (originDistance < distance)
                        {
                            origin_ = dataFirst_.vector;
                            vector_ = dataLast_.vector;
                            distance = originDistance;
                        }
                    }
                }
            }
            return new List<XYZ> { origin_, vector_ };
        }

        /// <summary>
        /// Retrieves geometric face data from the specified family instance, focusing on elbow-shaped faces with
        /// certain area and orientation characteristics.
        /// </summary>
        /// <param name="element">The family instance whose geometry is analyzed to identify elbow-shaped faces. Cannot be null.</param>
        /// <returns>A list of Data objects representing faces of the element that match specific elbow geometry criteria. The
        /// list may be empty if no matching faces are found.</returns>
        private static List<Data> ElbowFaceDirectionValues(FamilyInstance element)
        {
            // These values define the area of the planar side of an elbow.
            double value_0 = 0.000845282515275903;
            double value_1 = 0.000717594027780672;
            double value_2 = 0.00121720682199729;

            List<Data> ElbowDatas = new List<Data> { };
            Options options = new Options();
            foreach (GeometryObject geometryObject in element.get_Geometry(options))
            {
                foreach (GeometryObject geometryObject_ in ((GeometryInstance)geometryObject).GetInstanceGeometry())
                {
                    if (geometryObject_ is Solid)
                    {
                        Solid solid = (Solid)geometryObject_;
                        foreach (Face face in solid.Faces)
                        {
                            BoundingBoxUV boundingBoxUV = face.GetBoundingBox();
                            UV mid = (boundingBoxUV.Max + boundingBoxUV.Min) / 2.0;
                            XYZ normal = face.ComputeNormal(mid).Normalize();

                            if (Math.Round(face.Area, 14) == Math.Round(value_0, 14) || Math.Round(face.Area, 14) == Math.Round(value_1, 14))
                            {
                                PlanarFace planarFace__ = face as PlanarFace;
                                ElbowDatas.Add(new Data(normal, planarFace__.Origin, true));
                            }
                            else if (Math.Round(face.Area, 14) == Math.Round(value_2, 14))
                            {
                                PlanarFace planarFace_ = face as PlanarFace;
                                ElbowDatas.Add(new Data(normal, planarFace_.Origin, false));
                            }
                        }
                    }
                }
            }
            return ElbowDatas;
        }
    }
}
