using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Busbar_2025.Commands;
using Newtonsoft.Json;

namespace Busbar_2025.SapDataManagerAPI.Service
{
    /// <summary>Client of the SAP data manager's product service: finds the SAP product of a module.</summary>
    public class ApiClient
    {
        private const string apiBaseUrl = "http://203.0.113.10:5021/api/products";
        private readonly HttpClient httpClient;

        public ApiClient(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<Product> SearchProductAsync(ProductSearchRequest request)
        {
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await httpClient.PostAsync(Helper.ServerUrl(apiBaseUrl + "/search"), content))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<Product>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
