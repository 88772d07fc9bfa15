using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// "product_id" + "parameters[]" JSON'unu oluşturup PHP script'e gönderir.
    /// Tekrar çalışan param isimleri eklenmez (HashSet ile).
    /// </summary>
    public class ElementParameterUploader
    {
        // PHP'nin tam dosya yolu
        private const string PhpApiUrl = "https://busbar-plugin.example/busbar/structures/plugin/upload_element_parameters.php";

        /// <summary>
        /// C# → product_id + parameters[] → JSON → PHP
        /// Tekrarlayan param isimleri HashSet ile filtrelenir.
        /// </summary>
        public async Task SendElementParametersAsync(int productId, Element element)
        {
            // 1) PHP'ye göndereceğimiz payload hazır
            var payload = new PayloadModel
            {
                product_id = productId
            };

            // 2) Tekrarları önlemek için bir HashSet
            var uniqueParamNames = new HashSet<string>();

            // Instance parametreleri
            foreach (Parameter param in element.Parameters)
            {
                if (param != null && param.Definition != null)
                {
                    uniqueParamNames.Add(param.Definition.Name);
                }
            }

            // Type parametreleri
            FamilyInstance familyInstance = element as FamilyInstance;
            if (familyInstance != null && familyInstance.Symbol != null)
            {
                foreach (Parameter param in familyInstance.Symbol.Parameters)
                {
                    if (param != null && param.Definition != null)
                    {
                        uniqueParamNames.Add(param.Definition.Name);
                    }
                }
            }

            // 3) Bu HashSet'teki isimleri payload.parameters listesine aktar
            payload.parameters = uniqueParamNames.ToList();

            // Eğer en az 1 param varsa devam, yoksa boş geçelim
            if (payload.parameters.Count > 0)
            {
                try
                {
                    // (A) JSON'a çevir
                    string jsonPayload = JsonConvert.SerializeObject(payload);

                    // (B) HttpClient ile PHP'e gönder
                    using (var client = new HttpClient())
                    {
                        var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");
                        var response = await client.PostAsync(PhpApiUrl, content);

                        string responseBody = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show($"C# İstek Hatası (ID {productId}): " + ex.Message);
                }
            }
        }

        /// <summary>
        /// PHP tarafına göndereceğimiz nesne
        /// </summary>
        public class PayloadModel
        {
            public int product_id { get; set; }
            public List<string> parameters { get; set; } = new List<string>();
        }
    }
}
