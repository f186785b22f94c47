/*
 * Downloads the latest currency exchange rates from one fixed JSON endpoint into
 * CurrencyAPIResult. GetLatestCER_FromAPI does not check connectivity first. Any network or parse
 * failure is caught into the inherited StatusMessage and a new empty CurrencyAPIResult is
 * returned, so callers must check StatusMessage to detect failure.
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
    public class ExchangeRateRepository
        :BaseRepository
    {
        const string Url = @"http://forex.cbm.gov.mm/api/latest";

        

        /// <summary>
        /// GetLatestCER_FromAPI does not call this; callers can use it before requesting.
        /// </summary>
        public bool CheckConnection()
        {
            //Determine whether the current device is connected to the internet.
            if (CrossConnectivity.Current.IsConnected)
            {
                return true;
            }
            return false;
        }

        HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }

        public async Task<CurrencyAPIResult> GetLatestCER_FromAPI()
        {
            try
            {
                
                var httpClient = CreateHttpClient();
                return JsonConvert.DeserializeObject<CurrencyAPIResult>(await httpClient.GetStringAsync(Url));
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }

            return new CurrencyAPIResult();
        }
    }
}
