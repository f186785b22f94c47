/*
 * Wraps HttpClient for GET calls in three ways. A generic fetch turns any failure into a new
 * default object, a search call builds a query string and throws on a non-success status, and a
 * static call sends a Basic authorization header built from three strings joined by colons. The
 * instance methods get a fresh client that accepts only application/json; the static one builds
 * its own client without that header. No state is shared between calls.
 */
namespace TelmeNo.Repositories
{
    using Model;
    using Newtonsoft.Json;
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;
    using TelmeNo.Helper;

    /// <summary>
    /// Default API service implementation
    /// </summary>
    public class APIServiceRepository
    {
        #region Methods

        /// <summary>
        /// Creates a new instance of the REST client
        /// </summary>
        /// <returns></returns>
        private HttpClient CreateHttpClient()
        {
            HttpClient httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return httpClient;
        }
        #endregion
        #region GET
        /// <summary>
        /// Gets an instance of type T from the specified URL
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="url">The URL</param>
        /// <returns>Instance of T</returns>
        protected async Task<T> GetAsync<T>(string url) where T : new()
        {
            HttpClient httpClient = this.CreateHttpClient();
            try
            {
                // A failure in the request or the JSON parse is caught below and yields new T(),
                // so callers cannot tell an error from an empty result.
                String response = await httpClient.GetStringAsync(url);
                // Deserialization runs on a thread-pool task, off the calling thread.
                return await Task.Run(() =>
                {
                    return JsonConvert.DeserializeObject<T>(response);
                });
            }
            catch
            {
                // The new() constraint on T is what allows this fallback object.
                return new T();
            }
        }

        public static byte[] convertStringtoByteArray(string query, string page, string category_unique_id)
        {
            // Joins with colons: query "pizza", page "2" and id "7" give the UTF-8 bytes of
            // "pizza:2:7". A null argument becomes an empty piece, as in "pizza::7".
            return System.Text.Encoding.UTF8.GetBytes(query + ":" + page + ":" + category_unique_id);
        }
        public static async Task<string> basicAuthTask(string query, string page, string category_unique_id, string apiUrl)
        {
            using (var httpClient = new HttpClient())
            {
                // Base64 of those bytes forms the Basic credentials; for example, "a:1:b" encodes
                // to "YToxOmI=".
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(convertStringtoByteArray(query, page, category_unique_id)));
                using (var httpRequestMessage =
                    new HttpRequestMessage(HttpMethod.Get,
                        apiUrl))
                {
                    // The ApiKey header goes on this request only, not on the client's defaults.
                    httpRequestMessage.Headers.Add("ApiKey", "KeyValue");
                    // The body is returned whatever the status code, so an error response comes
                    // back as an ordinary string. ConfigureAwait(false) lets the continuations run
                    // without the caller's context.
                    using (var httpResponse =
                        await
                            httpClient.SendAsync(httpRequestMessage)
                                .ConfigureAwait(false))
                    {
                        return
                            await
                                httpResponse.Content.ReadAsStringAsync()
                                    .ConfigureAwait(false);
                    }
                }
            }
        }
        public async Task<string> GetSearchResultAsync(string query, string page, string category_unique_id, string apiUrl)
        {
            HttpClient httpClient = this.CreateHttpClient();
            // Only query is escaped, and a null query becomes empty; page and category_unique_id
            // are appended raw. apiUrl is used as a prefix with no separator added, so "…/api/"
            // with query "tea shop", page "1" and id "5" yields
            // "…/api/search?query=tea%20shop&page=1&category_unique_id=5".
            var response = await httpClient.GetAsync(apiUrl + "search?query=" + Uri.EscapeDataString(query ?? "") + "&page=" + page + "&category_unique_id=" + category_unique_id);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }
            // A non-success status throws with the reason phrase, unlike GetAsync, which swallows
            // errors.
            throw new HttpRequestException(response.ReasonPhrase);
        }
        #endregion  
    }
}
