/*
 * Provides township lists from two sources: the remote township search, which returns Township
 * objects, and the local Townships table through the inherited conn, which returns Townships rows.
 * The local queries differ only in their filter: townships in one fixed division, those plus any
 * township a business uses, or a name match that ignores case. Each method catches failures into
 * StatusMessage and returns an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using SQLite;
using Plugin.Connectivity;
using Newtonsoft.Json;

using TelmeNo.Model;

namespace TelmeNo.Repositories
{
    public class TownshipRepository
    : BaseRepository
    {
        const string Url = @"http://api.bizlisting.example/api/Township/?keyID=YOUR_API_KEY&Name={0}";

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

        /// <summary>
        /// A null or empty name is sent as an empty Name value; other names are URL-escaped. There
        /// is no connectivity check, so when offline the request fails and an empty sequence comes
        /// back.
        /// </summary>
        public async Task<IEnumerable<Township>> GetAllTownshipsAsyncApi(string tspName)
        {
            try
            {
                var httpClient = CreateHttpClient();
                return JsonConvert.DeserializeObject<IEnumerable<Township>>(await httpClient.GetStringAsync(string.Format(Url, string.IsNullOrEmpty(tspName) ? "" : Uri.EscapeDataString(tspName))));
            }
            catch(Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Township>();
        }
        public async Task<IEnumerable<Townships>> GetAllTownshipAsync() 
        {
            try
            {
                // string.Format gets no arguments and the text has no braces, so the SQL is used
                // as written. The subquery adds townships used by any business outside the fixed
                // division, and the OR returns each township only once.
                var query = string.Format("SELECT * FROM Townships WHERE Division_ID='DEBA42FF-8B7D-43B1-BF2C-828D8C8416F9' "
                                            +" OR Township_ID IN(SELECT DISTINCT Township_ID FROM Businesses) "
                                            + " ORDER BY Name ASC");
                return await conn.QueryAsync<Townships>(query);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Townships>();
        }

        public async Task<IEnumerable<Townships>> GetYDTspAsync() 
        {
            try
            {
                // Only the fixed Division_ID filter applies, sorted by name.
                var query = string.Format("SELECT * FROM Townships WHERE Division_ID='DEBA42FF-8B7D-43B1-BF2C-828D8C8416F9' "
                                            + " ORDER BY Name ASC");
                return await conn.QueryAsync<Townships>(query);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Townships>();
        }

        public async Task<IEnumerable<Townships>> GetTownshipAsyncByName(string name)
        {
            try
            {
                // Both sides are uppercased, so "abc" matches a name that contains "ABC".
                return await conn.Table<Townships>().Where(v => v.Name.ToUpper().Contains(name.ToUpper())).ToListAsync();
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Townships>();
        }


    }
}
