/*
 * Looks up brands by name through a web API that answers in JSON. Any failure gives an empty
 * sequence and leaves the error text in StatusMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

using TelmeNo.Model;

namespace TelmeNo.Repositories
{
    public class BrandRepository
    {
        const string Url = @"http://api.bizlisting.example/api/Brand/?keyID=YOUR_API_KEY&Name={0}";

        public string StatusMessage { get; set; }

        HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }

        public async Task<IEnumerable<Brand>> GetBrandFromAPI(string brandName)
        {
            try
            {
                var httpClient = CreateHttpClient();
                // The name is URL-escaped before it fills {0}, so "A&B" is sent as "A%26B"; a null
                // or empty name leaves that parameter empty.
                return JsonConvert.DeserializeObject<IEnumerable<Brand>>(await httpClient.GetStringAsync(string.Format(Url, string.IsNullOrEmpty(brandName) ? "" : Uri.EscapeDataString(brandName))));
            }
            catch (Exception ex)
            {
                // StatusMessage keeps only the latest failure, and a later success does not clear
                // it.
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Brand>();
        }
    }
}
