/*
 * Sends every BuiltInParameterGroup member to a web endpoint as a JSON array of name and integer
 * id pairs, then shows the server reply or error in a WPF message box. UploadGroupsAsync builds
 * the whole list first, serializes it with Json.NET and posts it once. Any exception, including a
 * network failure, ends in a single message box and does not propagate.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace Busbar_2019_2020_2021.Commands
{
    public class BuiltInParameterGroupUploader
    {
        // Revit Built-In Parameter Group'ları
        public class ParameterGroupModel
        {
            public string name { get; set; }
            /// <summary>
            /// Holds the enum value cast to int. The lower camel case property names become the
            /// JSON keys exactly as written.
            /// </summary>
            public int parameterGroupId { get; set; }
        }

        // PHP script'in tam yolu
        private const string PhpApiUrl = "https://busbar-plugin.example/busbar/structures/plugin/upload_builtin_parameter_groups.php";

        public async Task UploadGroupsAsync()
        {
            // 1) C# List<ParameterGroupModel> oluştur
            var groupList = new List<ParameterGroupModel>();
            try
            {
                // Built-In Enum’undaki tüm group'ları dön
                foreach (BuiltInParameterGroup group in Enum.GetValues(typeof(BuiltInParameterGroup)))
                {
                    // group.ToString() -> "PG_ELECTRICAL" gibi string
                    // int'e cast
                    var model = new ParameterGroupModel
                    {
                        name = group.ToString(),
                        parameterGroupId = (int)group
                    };

                    groupList.Add(model);
                }

                // 2) JSON'a çevir
                string jsonPayload = JsonConvert.SerializeObject(groupList);

                // 3) PHP'ye POST
                using (var client = new HttpClient())
                {
                    var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");
                    // PostAsync is awaited, so the message boxes below appear only after the
                    // request has completed.
                    var response = await client.PostAsync(PhpApiUrl, content);

                    // A non-success status does not throw. Only the status code is shown, and the
                    // response body is read only on success.
                    if (response.IsSuccessStatusCode)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        MessageBox.Show($"Başarılı: {result}");
                    }
                    else
                    {
                        MessageBox.Show($"Sunucu Hatası: {response.StatusCode}");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Hata oluştu: {ex.Message}");
            }
        }
    }

}
