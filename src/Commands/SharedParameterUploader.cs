using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Busbar_2025.Commands
{
    public class SharedParameterUploader
    {
        private const string PhpApiUrl = "https://busbar-plugin.example/busbar/structures/plugin/upload_parameters.php";

        public async Task UploadParametersAsync(string txtFilePath)
        {
            // C# içindeki liste
            List<ParameterModel> parameters = new List<ParameterModel>();

            // Örnek olarak aynı tüm parametreler için:
            string targetCategories = "Ducts,Duct Fittings,Duct Accessories,Duct Systems";
            string targetCategoryIds = "-2008000,-2008010,-2008016,-2008015"; // For Mechanical Duct Category
            string defaultParamGroup = "PG_ELECTRICAL"; // Burada sizinki PG_ELECRICAL
            try
            {
                // 1) TXT’yi satır satır oku
                string[] lines = File.ReadAllLines(txtFilePath);
                foreach (var line in lines)
                {
                    if (line.StartsWith("PARAM"))
                    {
                        // Tab ile ayır
                        // Format: PARAM \t guid \t name \t dataType \t dataCategory ...
                        string[] parts = line.Split('\t');
                        if (parts.Length < 4) continue; // formatı kaçırmışsak atla

                        // Sadece GUID, name, type parse addError
                        ParameterModel param = new ParameterModel
                        {
                            guid = parts[1].Trim(),
                            name = parts[2].Trim(),
                            // type = Autodesk.Revit.DB.ParameterType.HVAC_Airflow içeriyor, parse ediyoruz
                            type = parts[3].Trim(),
                            // Kategori, Category GUID, Group, Default value vb. elinizde varsa ekleyin:
                            category = targetCategories,
                            category_id = targetCategoryIds,
                            parameterGroup = defaultParamGroup,
                            default_value = "",
                            enable = 1
                        };

                        parameters.Add(param);
                    }
                }

                // 2) C# listeyi JSON’a çevir
                string jsonPayload = JsonConvert.SerializeObject(parameters);

                // 3) HttpClient ile PHP script’e POST et
                using (var client = new HttpClient())
                {
                    var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(PhpApiUrl, content);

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

        /// <summary>
        /// PHP tarafına göndereceğimiz JSON nesnesinin yapısı
        /// </summary>
        public class ParameterModel
        {
            public string guid { get; set; }
            public string name { get; set; }
            public string type { get; set; }
            public string category { get; set; }
            public string category_id { get; set; }
            public string parameterGroup { get; set; }
            public string default_value { get; set; }
            public int enable { get; set; }
        }

    }
}
