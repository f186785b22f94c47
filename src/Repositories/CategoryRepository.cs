using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelmeNo.Helper;
using TelmeNo.Model;
using Plugin.Connectivity;

namespace TelmeNo.Repositories
{
    public class CategoryRepository : BaseRepository
    {
        #region Constants

        private const string Url = "http://api.directory.example/api/Categories/?keyID=YOUR_KEY_ID&catName={0}";

        #endregion
        /// <summary>
        /// Checks the connection.
        /// </summary>
        /// <returns><c>true</c>, if connection was checked, <c>false</c> otherwise.</returns>
        public bool CheckConnection()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Creates the http client.
        /// </summary>
        /// <returns>The http client.</returns>
        private HttpClient CreateHttpClient()
        {

            var httpClient = new HttpClient();

            // Define what you expect to get back from API
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return httpClient;
        }
        /// <summary>
        /// Gets all category api async.
        /// </summary>
        /// <returns>The all category async API.</returns>
        public async Task<IEnumerable<Category>> GetAllCategoryAsyncApi(string catName)
        {
            try
            {

                var httpClient = CreateHttpClient();
                string data = await httpClient.GetStringAsync(string.Format(Url, string.IsNullOrEmpty(catName) ? "" : Uri.EscapeDataString(catName)));
                return JsonConvert.DeserializeObject<IEnumerable<Category>>(data);

            }
            catch (Exception ex)
            {
                this.StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Category>();
        }
        /// <summary>
        /// Gets all category  async.
        /// </summary>
        /// <returns>The all category async.</returns>
        public async Task<IEnumerable<Categories>> GetAllCategoryAsync()
        {
            try
            {
                return await conn.Table<Categories>().ToListAsync();
            }
            catch (Exception ex)
            {
                this.StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Categories>();
        }
        /// <summary>
        /// Gets all category async by name.
        /// </summary>
        /// <returns>The all category async by name.</returns>
        /// <param name="name">Name.</param>
        public async Task<IEnumerable<Categories>> GetCategoryAsyncByName(string name)
        {
            try
            {
                return await conn.Table<Categories>().Where(v => v.Name.ToUpper().Contains(name.ToUpper())).ToListAsync();
            }
            catch (Exception ex)
            {
                this.StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<Categories>();
        }
    }
}
