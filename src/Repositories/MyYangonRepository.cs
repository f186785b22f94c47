/*
 * Fetches events for a name and date from a path-style JSON endpoint and returns an empty sequence
 * when offline or when the request or parsing fails. It does not derive from BaseRepository and
 * declares its own StatusMessage, which GetAll sets on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Newtonsoft.Json;

using TelmeNo.Model;

namespace TelmeNo.Repositories
{
    public class MyYangonRepository
    {
        const string Url = @"http://api.bizlisting.example/{0}/{1}";

        public string StatusMessage { get; set; }

        public bool CheckConnection()
        {
            //Determine whether the current device is connected to the internet.
            if (CrossConnectivity.Current.IsConnected)
            {
                return true;
            }
            return false;
        }

        public async Task<IEnumerable<MyYangonEvent>> GetAll(string name, string date)
        {
            //if connected to internet
            
            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    var httpClient = CreateHttpClient();
                    // name and date go into the two path segments as given, without URL escaping.
                    return JsonConvert.DeserializeObject<IEnumerable<MyYangonEvent>>(await httpClient.GetStringAsync(string.Format(Url, name, date)));
                }
                catch (Exception ex)
                {
                    StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
                }
            }
            return Enumerable.Empty<MyYangonEvent>();
            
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
