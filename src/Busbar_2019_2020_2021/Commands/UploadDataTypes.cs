/*
 * Posts the names of all ParameterType enum values except Invalid to a web endpoint as a JSON
 * array of single-field objects. It then reports the server reply, the status code or the
 * exception message in a WPF message box. The list is built completely before a single POST, and
 * network and serialization failures are caught and shown, not rethrown.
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
    /// <summary>
    /// Revit'teki tüm ParameterType enum değerlerini PHP script'ine gönderir.
    /// </summary>
    public class DataTypeUploader
    {
        // PHP script'in URL'si
        private const string PhpApiUrl = "https://busbar-plugin.example/busbar/structures/plugin/upload_data_types.php";

        /// <summary>
        /// Asenkron metodu: async/await
        /// </summary>
        public async Task UploadDataTypesAsync()
        {
            List<DataTypeModel> typeList = new List<DataTypeModel>();
            try
            {
                foreach (ParameterType pType in Enum.GetValues(typeof(ParameterType)))
                {
                    // Because Invalid is skipped, the array holds every other ParameterType name.
                    if (pType == ParameterType.Invalid)
                        continue; // 0, PHP'de de atlanacak, sorun yok.

                    // Only the enum name is sent, not its integer value, unlike the parameter
                    // group upload.
                    var model = new DataTypeModel
                    {
                        name = pType.ToString() // Örn: "Length", "Text", "Area"
                    };
                    typeList.Add(model);
                }

                // JSON'a çevir
                string jsonPayload = JsonConvert.SerializeObject(typeList);

                // PHP'ye POST isteği
                using (var client = new HttpClient())
                {
                    var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(PhpApiUrl, content);

                    // Success is judged by HTTP status alone, and the reply body is read and shown
                    // only in that case.
                    if (response.IsSuccessStatusCode)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        MessageBox.Show($"Data Types Başarılı: {result}");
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

        /// <summary>
        /// ParameterType değerlerini serileştirmek için basit bir model
        /// </summary>
        public class DataTypeModel
        {
            public string name { get; set; }
        }
    }
}
