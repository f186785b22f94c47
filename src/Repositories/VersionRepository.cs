/*
 * Reads version information from a fixed JSON endpoint into YDVersion when the device is online.
 * When offline, and on any failure, it returns a new empty YDVersion. StatusMessage is set only on
 * failure, so going by the return value alone, offline looks the same as an empty reply.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Plugin.Connectivity;

using Newtonsoft.Json;

using TelmeNo.Model;
namespace TelmeNo.Repositories
{
    public class VersionRepository
    {
        const string Url = @"http://api.bizlisting.example/api/keyID=YOUR_API_KEY/version";

        public string StatusMessage { get; set; }


        public async Task<YDVersion> GetVersion()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var httpClient = CreateHttpClient();
                    return JsonConvert.DeserializeObject<YDVersion>(await httpClient.GetStringAsync(Url));
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return new YDVersion();
        }
        HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            
            return client;
        }
    }
}
