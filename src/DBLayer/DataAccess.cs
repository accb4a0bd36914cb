using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace DBLayer
{
    /// <summary>
    /// Client of the API server. Each call posts JSON to the route named as the method, under the
    /// base address in the API_BASE_URL setting, and returns the reply text. A reply that is not a
    /// success throws.
    /// </summary>
    public class DataAccess : IDisposable
    {
        private readonly HttpClient client;

        public DataAccess()
        {
            string baseUrl = Environment.GetEnvironmentVariable("API_BASE_URL");
            if (string.IsNullOrEmpty(baseUrl))
            {
                baseUrl = "http://localhost:5000/";
            }
            client = new HttpClient();
            client.BaseAddress = new Uri(baseUrl.TrimEnd('/') + "/");
        }

        public Task<string> saveScreenData(object data)
        {
            return post("saveScreenData", data);
        }

        public Task<string> getActiveTasks(int userid, string companyids)
        {
            return post("getActiveTasks", new { userid, companyids });
        }

        public Task<string> getDesktopAppVersion(int userid)
        {
            return post("getDesktopAppVersion", new { userid });
        }

        /// <summary>
        /// Finishes the request before it returns, as its caller neither awaits nor waits.
        /// </summary>
        public void updateDesktopAppVersion(int userid, string version)
        {
            Task.Run(() => post("updateDesktopAppVersion", new { userid, version })).GetAwaiter().GetResult();
        }

        private async Task<string> post(string route, object body)
        {
            StringContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await client.PostAsync(route, content))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
