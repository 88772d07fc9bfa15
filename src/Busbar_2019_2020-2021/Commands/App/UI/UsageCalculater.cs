/*
 * Times operations with a per-instance stopwatch and posts usage events to a logging endpoint. The
 * four log methods share one set of form fields, and a "case" value tells them apart: 1 for button
 * clicks, 2 for draw time, 3 for an inserted product and 4 for an import summary. The first three
 * are async void, so callers continue at once, and any failure is caught inside and shown in a
 * message box. ImportLog instead blocks until its request finishes and ignores failures.
 * StartTracking must run before Process_Time or ShowTime can report a nonzero value.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Net.Http;
using System.Text.Json;
using System.Windows;
using System.Windows.Forms;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    public class UsageCalculater
    {
        /// <summary>
        /// Kept per instance, so timing started on one UsageCalculater is not seen by another.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();
        static readonly HttpClient httpClient = new HttpClient();

        public void StartTracking()
        {
            // Stopwatch.Start resumes without resetting, so repeated start and stop pairs add up
            // until ClearTime is called.
            stopwatch.Start();
        }

        public void StopTracking()
        {
            stopwatch.Stop();
        }
        public void ShowTime()
        {
            // Shows the elapsed TimeSpan in its default text form, for example 00:00:02.5000000
            // for two and a half seconds; the label before it is fixed text rather than looked up
            // through Language.Query.
            LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "İşlem Süresi : " + stopwatch.Elapsed.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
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
        /// Builds the body as key=value pairs joined by ampersands and posts it only when
        /// project_id has text; with a null or empty project id nothing is sent and no error is
        /// shown. Because the method is async void, the caller cannot await it or observe its
        /// exceptions.
        /// </summary>
        public async void ClickLog_R2(string email, string btn_name, string product_group, string project_id, string plugin_name)
        {
            try
            {
                string data = "key=YOUR_LOG_API_KEY"
                              + "&log=log_info"
                              + "&email=" + email
                              + "&buttonName=" + btn_name
                              + "&productGroupName=" + product_group
                              + "&projectId=" + project_id
                              + "&pluginName=" + plugin_name
                              + "&case=1";

                if (!string.IsNullOrEmpty(project_id))
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        // application/x-www-form-urlencoded formatına uygun içerik
                        var content = new StringContent(data, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                        // POST isteği gönder
                        HttpResponseMessage response = await httpClient.PostAsync("https://busbar-plugin.example/plugin_logs/api/plugin_post_log.php", content);
                        // Yanıtı oku
                        string responseContent = await response.Content.ReadAsStringAsync();
                    }
                }


            }
            catch (Exception ex)
            {
                // Hata işleyin
                System.Windows.MessageBox.Show("Hata: " + ex.Message, "Error");
            }
        }

        /// <summary>
        /// Same flow as ClickLog_R2 but without a button name and with the caller's draw time text,
        /// sent as case 2; it also skips sending when project_id is null or empty.
        /// </summary>
        public async void DrawLog_R2(string email, string product_group, string project_id, string plugin_name, string process_Time)
        {
            try
            {
                string data = "key=YOUR_LOG_API_KEY"
                              + "&log=log_info"
                              + "&email=" + email
                              + "&productGroupName=" + product_group
                              + "&projectId=" + project_id
                              + "&pluginName=" + plugin_name
                              + "&drawTime=" + process_Time
                              + "&case=2";

                if (!string.IsNullOrEmpty(project_id))
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        // application/x-www-form-urlencoded formatına uygun içerik
                        var content = new StringContent(data, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                        // POST isteği gönder
                        HttpResponseMessage response = await httpClient.PostAsync("https://busbar-plugin.example/plugin_logs/api/plugin_post_log.php", content);

                        // Yanıtı oku
                        string responseContent = await response.Content.ReadAsStringAsync();
                    }
                }


            }
            catch (Exception ex)
            {
                // Hata işleyin
                System.Windows.MessageBox.Show("Draw Log Hata: " + ex.Message, "Error");
            }
        }



        /// <summary>
        /// Unlike the two methods above, posts case 3 whether or not project_id is empty, so an
        /// entry goes out even with no active project id.
        /// </summary>
        public async void InsertElementLog_R2(string email, string product_group, string project_id, string plugin_name, string productname)
        {
            try
            {
                string data = "key=YOUR_LOG_API_KEY"
                              + "&log=log_info"
                              + "&email=" + email
                              + "&productGroupName=" + product_group
                              + "&projectId=" + project_id
                              + "&productName=" + productname
                              + "&pluginName=" + plugin_name
                              + "&case=3";

                using (HttpClient httpClient = new HttpClient())
                {
                    // application/x-www-form-urlencoded formatına uygun içerik
                    var content = new StringContent(data, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");

                    // POST isteği gönder
                    HttpResponseMessage response = await httpClient.PostAsync("https://busbar-plugin.example/plugin_logs/api/plugin_post_log.php", content);

                    // Yanıtı oku
                    string responseContent = await response.Content.ReadAsStringAsync();
                }

                
            }
            catch (Exception ex)
            {
                // Hata işleyin
                System.Windows.MessageBox.Show("Insert Element Log Hata: " + ex.Message, "Error");
            }
        }

        /// <summary>
        /// Sends an import summary as multipart form data and waits on the result synchronously, so
        /// the calling thread is held until the reply arrives or the 60 second timeout passes.
        /// </summary>
        public void ImportLog(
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
    int status)
        {
            try
            {
                using (MultipartFormDataContent content = new MultipartFormDataContent())
                {
                    content.Add(new StringContent("YOUR_LOG_API_KEY"), "key");
                    content.Add(new StringContent("log_info"), "log");
                    // Null text arguments become empty strings, except error data, which becomes
                    // an empty JSON array, so every field is always present in the request.
                    content.Add(new StringContent(email ?? ""), "email");
                    content.Add(new StringContent(projectName ?? ""), "project_name");
                    content.Add(new StringContent(pluginName ?? ""), "pluginName");
                    content.Add(new StringContent(totalLineCount.ToString()), "total_line_count");
                    content.Add(new StringContent(totalProductCount.ToString()), "total_product_count");
                    content.Add(new StringContent(durationSeconds.ToString()), "duration_seconds");
                    content.Add(new StringContent(projectData ?? ""), "project_data");
                    content.Add(new StringContent(errorCount.ToString()), "error_count");
                    content.Add(new StringContent(errorData ?? "[]"), "error_data");
                    content.Add(new StringContent(revitVersion ?? ""), "revit_version");
                    content.Add(new StringContent(pluginVersion ?? ""), "plugin_version");
                    content.Add(new StringContent(status.ToString()), "status");
                    // Case 4 marks this entry as an import summary among the shared case values.
                    content.Add(new StringContent("4"), "case");

                    HttpClient client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(60);

                    // PostAsync does not throw for non-success status codes, so only transport
                    // errors and the timeout reach the catch below.
                    HttpResponseMessage response = client.PostAsync(
            "https://busbar-plugin.example/plugin_logs/api/plugin_post_log.php",
                        content).Result;

                    client.Dispose();
                }

            }
            catch
            {
                // Bu otomatik log olduğu için sessiz geçiliyor
            }
        }



    }
}
