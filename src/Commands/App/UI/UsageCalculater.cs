/*
 * Times operations with a Stopwatch and posts usage records as form-encoded HTTP requests.
 * StartTracking, StopTracking, Process_Time and ClearTime drive one stopwatch per instance, so
 * elapsed time adds up across start and stop pairs until ClearTime resets it. The four log methods
 * share one pattern: they build a key=value body ending in a case number (1 for ClickLog_R2, 2 for
 * DrawLog_R2, 3 for InsertElementLog_R2, 4 for ImportLog), post it to the address Helper.ServerUrl
 * returns, and read the reply. They are async void, so callers cannot await them, and exceptions
 * show up as a message box.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.UserForms;


namespace Busbar_2025.Commands.App.UI
{
    public class UsageCalculater
    {
        /// <summary>
        /// Elapsed keeps growing across repeated Start and Stop calls; only Reset in ClearTime sets
        /// it back to zero.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();
        private static readonly HttpClient httpClient = new HttpClient();

        public void StartTracking()
        {
            stopwatch.Start();
        }

        public void StopTracking()
        {
            stopwatch.Stop();
        }

        public void ShowTime()
        {
            // Elapsed uses TimeSpan's default format, for example 00:00:02.5000000 for two and a
            // half seconds.
            LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                 "İşlem Süresi : " + stopwatch.Elapsed.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        }
        public TimeSpan Process_Time()
        {
            return stopwatch.Elapsed;
        }
        public void ClearTime()
        {
            stopwatch.Reset();
        }
        /// <summary>
        /// Control returns to the caller at the first await, and exceptions are caught below rather
        /// than reaching it.
        /// </summary>
        public async void ClickLog_R2(string email, string btn_name, string product_group, string project_id, string plugin_name)
        {
            try
            {
                // Only the email is URL-escaped, with null sent as empty. The other values are
                // inserted into the body as given.
                string postData =
                    $"key=YOUR_LOG_API_KEY&log=log_info" +
                    $"&email={Uri.EscapeDataString(email ?? string.Empty)}&buttonName={btn_name}&productGroupName={product_group}&projectId={project_id}&pluginName={plugin_name}&case=1";

                // Nothing is sent when project_id is null or empty.
                if (!String.IsNullOrEmpty(project_id))
                {
                    var httpClient = new HttpClient();
                    var content = new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await httpClient.PostAsync(Helper.ServerUrl("https://plugins.example/plugin_logs/api/plugin_post_log.php"), content);
                    // The reply body is read, but the method does nothing with it.
                    string responseBody = await response.Content.ReadAsStringAsync();
                    httpClient.Dispose();
                }
            }
            catch (Exception e)
            {
                // Any exception thrown while building, sending or reading the request ends here;
                // nothing is rethrown.
                MessageBox.Show($"Hata: {e.Message}", "Error");
            }
        }
        /// <summary>
        /// Same flow as ClickLog_R2 with case=2. process_Time is sent as drawTime, and the post is
        /// again skipped when project_id is empty.
        /// </summary>
        public async void DrawLog_R2(string email, string product_group, string project_id, string plugin_name, string process_Time)
        {
            try
            {
                string postData =
                    $"key=YOUR_LOG_API_KEY&log=log_info" +
                    $"&email={Uri.EscapeDataString(email ?? string.Empty)}&productGroupName={product_group}&projectId={project_id}&pluginName={plugin_name}&drawTime={process_Time}&case=2";

                if (!String.IsNullOrEmpty(project_id))
                {
                    var httpClient = new HttpClient();
                    var content = new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                    var response = await httpClient.PostAsync(Helper.ServerUrl("https://plugins.example/plugin_logs/api/plugin_post_log.php"), content);
                    string responseBody = await response.Content.ReadAsStringAsync();
                    httpClient.Dispose();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show($"Draw Log Hata: {e.Message}", "Error");
            }
        }
        /// <summary>
        /// Case 3 record. Unlike the click and draw logs, it posts whatever the value of
        /// project_id.
        /// </summary>
        public async void InsertElementLog_R2(string email, string product_group, string project_id, string plugin_name, string productname)
        {
            try
            {
                string postData =
                    $"key=YOUR_LOG_API_KEY&log=log_info" +
                    $"&email={Uri.EscapeDataString(email ?? string.Empty)}&productGroupName={product_group}&projectId={project_id}&productName={productname}&pluginName={plugin_name}&case=3";

                var httpClient = new HttpClient();
                var content = new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                var response = await httpClient.PostAsync(Helper.ServerUrl("https://plugins.example/plugin_logs/api/plugin_post_log.php"), content);
                string responseBody = await response.Content.ReadAsStringAsync();
                httpClient.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show($"Insert Element Log Hata: {e.Message}", "Error");
            }
        }
        /// <summary>
        /// Case 4 summary. Every string is URL-escaped with null sent as empty, and each integer is
        /// written as plain digits, so durationSeconds 42 becomes duration_seconds=42.
        /// </summary>
        public async void ImportLog(
    string email,
    string projectName,
    string pluginName,
    int totalLineCount,
    int totalProductCount,
    int durationSeconds,
    string projectData,
    int errorCount,
    string errorData,
    string revitVersion,
    string pluginVersion,
    int status
)
        {
            try
            {
                string postData =
                     $"key=YOUR_LOG_API_KEY&log=log_info" +
                     $"&email={Uri.EscapeDataString(email ?? "")}" +
                     $"&project_name={Uri.EscapeDataString(projectName ?? "")}" +
                     $"&pluginName={Uri.EscapeDataString(pluginName ?? "")}" +
                     $"&total_line_count={totalLineCount}" +
                     $"&total_product_count={totalProductCount}" +
                     $"&duration_seconds={durationSeconds}" +
                     $"&project_data={Uri.EscapeDataString(projectData ?? "")}" +
                     $"&error_count={errorCount}" +
                     $"&error_data={Uri.EscapeDataString(errorData ?? "")}" +
                     $"&revit_version={Uri.EscapeDataString(revitVersion ?? "")}" +
                     $"&plugin_version={Uri.EscapeDataString(pluginVersion ?? "")}" +
                    $"&status={status}" +
                     $"&case=4";

                var httpClient = new HttpClient();
                var content = new StringContent(postData, Encoding.UTF8, "application/x-www-form-urlencoded");
                var response = await httpClient.PostAsync(Helper.ServerUrl("https://plugins.example/plugin_logs/api/plugin_post_log.php"), content);
                string responseBody = await response.Content.ReadAsStringAsync();
                httpClient.Dispose();
            }
            catch (Exception e)
            {
                // Unlike the other log methods, this dialog includes the stack trace.
                MessageBox.Show($"Import Log Issue: {e.Message}\n\n{e.StackTrace}", "Import Log Error");
            }
        }

    }
}
