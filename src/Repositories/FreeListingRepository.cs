/*
 * Posts a business listing to a web API as a UTF-8 JSON body and reads back the id the answer
 * carries. Any failure, including a non-success status, yields null, with the reason kept in
 * StatusMessage.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

using TelmeNo.Model;

namespace TelmeNo.Repositories
{
    public class FreeListingRepository
    {
        /// <summary>
        /// Unlike the brand URL, this one has no format slot; the whole address is fixed.
        /// </summary>
        const string Url = @"http://api.bizlisting.example/api/keyID=YOUR_API_KEY/freelisting";

        public string StatusMessage { get; set; }

        HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }

        /// <summary>
        /// Sends the listing; null when it fails, with the reason in StatusMessage.
        /// </summary>
        public async Task<FreeListingID> PostFreeListing(BizInfo info)
        {
            try
            {
                var httpClient = CreateHttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(info), Encoding.UTF8, "application/json");
                var response = await httpClient.PostAsync(Url, content);
                // Turns a non-success status into an exception, so it ends in the catch below and
                // the caller gets null instead of a parsed error body.
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<FreeListingID>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to send data. {0}", ex.Message);
            }
            return null;
        }
    }
}
