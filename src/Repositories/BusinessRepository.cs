/*
 * Fetches business listings, their categories and single-business details by combining the
 * inherited conn database connection with a remote JSON API. The API-only methods build a
 * query-string search and ask the server for one 20-item page. The methods in the Old version
 * region page local query results in memory and, when online, top up a short page from the older
 * path-style endpoint. The ID lookups read local tables first and call the API only when no local
 * row exists and the device is connected. Every lookup catches exceptions into StatusMessage and
 * returns an empty or default value.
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
    /// <summary>
    /// Takes conn and StatusMessage from BaseRepository; StatusMessage is the only state shared
    /// between calls and keeps the text of the most recent failure, since nothing here clears it.
    /// </summary>
    public class BusinessRepository
    : BaseRepository
    {
        /// <summary>
        /// Path-style endpoint of the Old version region; GetBusinessFromAPI fills the six segments
        /// in this order: category, township, name, an include-ads number, skip and take.
        /// </summary>
        const string Url = @"http://api.bizlisting.example/api/keyID=YOUR_API_KEY/{0}/{1}/{2}/{3}/{4}/{5}";
        /// <summary>
        /// Query-string endpoint used by GetBusinessFromNewAPI; an unused filter is sent as an
        /// empty value, not left out.
        /// </summary>
        const string NewUrl = @"http://api.bizlisting.example/api/search/?keyID=YOUR_API_KEY&bizname={0}&CatID={1}&TspID={2}&BrandName={3}&skipCount={4}&takeCount={5}";
        const string UrlBiz = @"http://api.bizlisting.example/api/keyID=YOUR_API_KEY/{0}";
        /// <summary>
        /// {0} is the business ID; {1} is "0" from GetAllCategoriesByBussinessID and "1" from
        /// GetMainCategoryByBussinessID.
        /// </summary>
        const string UrlBizCat = @"http://api.bizlisting.example/api/keyID=YOUR_API_KEY/{0}/{1}";
        /// <summary>
        /// Page size for both in-memory paging and API requests: page p means skip 20*p, take 20,
        /// so page 2 covers items 40 to 59.
        /// </summary>
        const int itemCountPerPage = 20;

        /// <summary>
        /// The lookups below read IsConnected directly and do not call this method.
        /// </summary>
        public bool CheckConnection()
        {
            //Determine whether the current device is connected to the internet.
              if(CrossConnectivity.Current.IsConnected){
                return true;
            }
            return false;
        }

        /// <summary>
        /// A new client is built for each request, with application/json as its only Accept header.
        /// </summary>
        HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }

        /// <summary>
        /// Appends each returned item to the caller's selectResult and returns that same list, so
        /// the caller's list is changed. A null or empty filter is sent empty, and a category or
        /// township ID of "0" is also sent empty, so "0" means no filter. Names and brands are
        /// URL-escaped; IDs are not. A network or JSON failure sets StatusMessage and returns an
        /// empty sequence instead of the list.
        /// </summary>
        public async Task<IEnumerable<BusinessApiDTO>> GetBusinessFromNewAPI(List<BusinessApiDTO> selectResult, string catID, string tspID, string bizName,string brandName, int skipCount, int takeCount)
        {
            try
            {
                var httpClient = CreateHttpClient();
                var t = JsonConvert.DeserializeObject<IEnumerable<BusinessApiDTO>>(await httpClient.GetStringAsync(string.Format(NewUrl, 
                                                                                            string.IsNullOrEmpty(bizName) ? "" : Uri.EscapeDataString(bizName), 
                                                                                            string.IsNullOrEmpty(catID) ? "" : (catID == "0" ? "" : catID), 
                                                                                            string.IsNullOrEmpty(tspID) ? "" : (tspID == "0" ? "" : tspID),
                                                                                            string.IsNullOrEmpty(brandName) ? "" : Uri.EscapeDataString(brandName),
                                                                                            skipCount.ToString(), takeCount.ToString())));
                if (t.ToList().Count > 0)
                    foreach (BusinessApiDTO result in t)
                    {
                        selectResult.Add(result);
                    }
                
                return selectResult;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<BusinessApiDTO>();
        }

        /// <summary>
        /// Goes straight to the API. The category is uppercased, with null becoming empty, and each
        /// straight or curly apostrophe in name becomes two straight ones. For example, "Joe’s" on
        /// page 1 is sent as "Joe''s", then URL-escaped, with skip 20 and take 20. When offline it
        /// returns an empty list without making a request.
        /// </summary>
        public async Task<IEnumerable<BusinessApiDTO>> GetBusinessAsyncApiByCategory(string categoryID, int pageCount, string name)
        {
            try
            {
                categoryID = categoryID == null ? "" : categoryID.ToUpper();

                if (!String.IsNullOrEmpty(name))
                {
                    if (name.Contains("'"))
                    {
                        name = name.Replace("'", "''");
                    }
                    if (name.Contains("’"))
                    {
                        name = name.Replace("’", "''");
                    }
                }
                List<BusinessApiDTO> selectResult = new List<BusinessApiDTO>();
                if (CrossConnectivity.Current.IsConnected)
                    {
                        return await GetBusinessFromNewAPI(selectResult, categoryID, "", name, "", (itemCountPerPage * pageCount), itemCountPerPage);
                    }
                
                return selectResult;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<BusinessApiDTO>();
        }

        /// <summary>
        /// Follows the same flow as GetBusinessAsyncApiByCategory, adding a township filter and a
        /// brand. The township ID is uppercased, with null becoming empty; brandName is passed on
        /// unchanged and is escaped only inside GetBusinessFromNewAPI.
        /// </summary>
        public async Task<IEnumerable<BusinessApiDTO>> GetBusinessAsyncApi(string name, string categoryID, string townshipID, string brandName, int pageCount)
        {
            try
            {
                categoryID = categoryID == null ? "" : categoryID.ToUpper();
                townshipID = townshipID == null ? "" : townshipID.ToUpper();
                

                if (!String.IsNullOrEmpty(name))
                {
                    if (name.Contains("'"))
                    {
                        name = name.Replace("'", "''");
                    }
                    if (name.Contains("’"))
                    {
                        name = name.Replace("’", "''");
                    }
                }
                List<BusinessApiDTO> selectResult = new List<BusinessApiDTO>();
                if (CrossConnectivity.Current.IsConnected)
                {
                    return await GetBusinessFromNewAPI(selectResult, categoryID, townshipID, name, brandName,(itemCountPerPage * pageCount), itemCountPerPage);
                }
                return selectResult;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<BusinessApiDTO>();
        }
        #region Old version
        /// <summary>
        /// An empty category, township or name becomes a single space, so none of the six path
        /// segments is empty; only the name is URL-escaped. Items are appended to the caller's
        /// list. On failure it returns an empty sequence, so local rows already in that list are
        /// not returned.
        /// </summary>
        public async Task<IEnumerable<BusinessesDTO>> GetBusinessFromAPI(List<BusinessesDTO> selectResult, string catID, string tspID, string bizName, int inCludeAds, int skipCount, int takeCount)
        {
            try
            {
                var httpClient = CreateHttpClient();
                var t = JsonConvert.DeserializeObject<IEnumerable<BusinessesDTO>>(await httpClient.GetStringAsync(string.Format(Url, String.IsNullOrEmpty(catID) ? " " : catID, String.IsNullOrEmpty(tspID) ? " " : tspID, String.IsNullOrEmpty(bizName) ? " " : Uri.EscapeDataString(bizName), inCludeAds.ToString(), skipCount.ToString(), takeCount.ToString())));
                if (t.ToList().Count > 0)
                    foreach (BusinessesDTO result in t)
                    {
                        selectResult.Add(result);
                    }
                return selectResult;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<BusinessesDTO>();
        }
        
       
        /// <summary>
        /// Matches one exact category, uppercased for the comparison, and orders by Points
        /// descending, then by name. A null categoryID throws inside the try, so the call ends with
        /// an empty sequence.
        /// </summary>
        public async Task<IEnumerable<BusinessesDTO>> GetBusinessAsyncByCategory(string categoryID, int pageCount)
        {
            try
            {
                var result = await conn.QueryAsync<BusinessesDTO>("SELECT B.Business_ID, B.Name, B.Address, B.Logo, B.Phones, B.Points, T.Name || ', ' || D.Name as Township  "
                                                                    + "FROM Businesses B "
                                                                    + "INNER JOIN Townships T ON B.Township_ID = T.Township_ID "
                                                                    + "INNER JOIN Divisions D on T.Division_ID = D.Division_ID "
                                                                    + "INNER JOIN BusinessCategory BC ON B.Business_ID = BC.Business_ID AND BC.Category_ID = ? "
                                                                    + "ORDER BY B.Points DESC , B.Name ASC ",
                                                                    categoryID.ToUpper()
                                                                                    );
                // The whole matching set is loaded and paged in memory; result.Count is still
                // needed below to compute the API offset.
                var selectResult = result.Skip(itemCountPerPage * pageCount).Take(itemCountPerPage).ToList();
                //add api date that exceeds local database count
                if (selectResult.Count < itemCountPerPage)
                {
                    if (selectResult.Count == 0)
                        selectResult = new List<BusinessesDTO>();
                    // takeCount is this page's shortfall. The API skips the page positions that
                    // lie beyond the local rows. With page 2 and 45 local rows, the page holds 5,
                    // so the API gets skip max(0, 40-45)=0 and take 15. With 30 local rows, the
                    // page is empty and the API gets skip 10, take 20.
                    var takeCount = (itemCountPerPage - selectResult.Count);
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        // Township and name go as empty strings, which become spaces in the URL,
                        // and include-ads as 0. When offline, the short local page is returned as
                        // it is.
                        return await GetBusinessFromAPI(selectResult, categoryID, "", "", 0, Math.Max(0, itemCountPerPage * pageCount - result.Count), takeCount);
                    }
                }
                return selectResult;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<BusinessesDTO>();
        }
       
        /// <summary>
        /// Runs a local search by optional category and name, also returning category names and
        /// contact fields. Quotes in name are first doubled for the API; the LIKE pattern then
        /// turns each doubled pair back into one straight apostrophe. So "Joe’s" is matched locally
        /// as %Joe's% and sent remotely as Joe''s.
        /// </summary>
        public async Task<IEnumerable<BusinessesDTO>> GetBusinessAsyncByCategory(string categoryID, int pageCount, string name)
        {
            try
            {
                categoryID = categoryID == null ? "" : categoryID.ToUpper();

                if (!String.IsNullOrEmpty(name))
                {
                    if (name.Contains("'"))
                    {
                        name = name.Replace("'", "''");
                    }
                    if (name.Contains("’"))
                    {
                        name = name.Replace("’", "''");
                    }
                }

                // WHERE 1=1 lets each optional filter be appended with AND. Without DISTINCT, a
                // business appears once for each of its categories that passes the filters.
                var query = "SELECT B.Business_ID, B.Name, B.Address, B.Logo, B.Phones, B.Points, T.Name || ', ' || D.Name AS Township,  "
                          + "    C.Name AS CatName, C.Name_Myanmar AS CatNameMyanmar, C.Name_Myanmar3 AS CatNameMyanmar3,B.Website,B.Emails,B.SocialProfile,B.GoogleMap "
                          + "FROM Businesses B "
                          + "INNER JOIN Townships T ON B.Township_ID = T.Township_ID "
                          + "INNER JOIN Divisions D on T.Division_ID = D.Division_ID "
                          + "INNER JOIN BusinessCategory BC ON B.Business_ID = BC.Business_ID "
                          + "INNER JOIN Categories C ON C.Category_ID = BC.Category_ID "
                          + " WHERE 1=1 ";
                var args = new List<object>();
                if (!String.IsNullOrEmpty(categoryID))
                {
                    // The % on both sides matches any category ID that contains the uppercased
                    // value, not only an exact ID.
                    query = query + " AND C.Category_ID LIKE ? ";
                    args.Add("%" + categoryID.ToUpper() + "%");
                }

                if (!String.IsNullOrEmpty(name))
                {
                    // The pattern is bound twice, for Name and for Name_Myanmar, so args must
                    // follow the order of the ? placeholders.
                    query = query + " AND (B.Name LIKE ? OR B.Name_Myanmar LIKE ?)";
                    var namePattern = "%" + name.Replace("''", "'") + "%";
                    args.Add(namePattern);
                    args.Add(namePattern);
                }

                
                query += " ORDER BY B.Points DESC, B.Name ASC ";

                var result = await conn.QueryAsync<BusinessesDTO>(query, args.ToArray());

                var selectResult = result.Skip(itemCountPerPage * pageCount)
                     .Take(itemCountPerPage).ToList();

                //add api date that exceeds local database count
                if (selectResult.Count < itemCountPerPage)
                {
                    if (selectResult.Count == 0)
                        selectResult = new List<BusinessesDTO>();
                    var takeCount = (itemCountPerPage - selectResult.Count);
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        // Uses the same shortfall arithmetic as the two-argument overload; the API
                        // gets the uppercased category and the doubled-quote name.
                        return await GetBusinessFromAPI(selectResult, categoryID, "", name, 0, Math.Max(0, itemCountPerPage * pageCount - result.Count), takeCount);
                    }
                }

                return selectResult;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<BusinessesDTO>();
        }
       
        /// <summary>
        /// Adds an optional township filter to the search above, uppercased with null becoming
        /// empty, and uses the same paging and API top-up.
        /// </summary>
        public async Task<IEnumerable<BusinessesDTO>> GetBusinessAsync(string categoryID, int pageCount, string name, string townshipID)
        {
            try
            {
                categoryID = categoryID == null ? "" : categoryID.ToUpper();
                townshipID = townshipID == null ? "" : townshipID.ToUpper();

                if (!String.IsNullOrEmpty(name))
                {
                    if (name.Contains("'"))
                    {
                        name = name.Replace("'", "''");
                    }
                    if (name.Contains("’"))
                    {
                        name = name.Replace("’", "''");
                    }
                }

                // DISTINCT drops only rows that are equal in every selected column. Because
                // category names are selected, a business with two matching categories still
                // yields two rows.
                var query = "SELECT DISTINCT B.Business_ID, B.Name, B.Name_Myanmar, B.Name_Myanmar3, B.Address, B.Logo, B.Phones, B.Points, T.Name || ', ' || D.Name as Township "
                          + ", C.Name AS CatName, C.Name_Myanmar AS CatNameMyanmar, C.Name_Myanmar3 AS CatNameMyanmar3,B.Website,B.Emails,B.SocialProfile,B.GoogleMap "
                          + "FROM Businesses B "
                          + "INNER JOIN Townships T ON B.Township_ID = T.Township_ID "
                          + "INNER JOIN Divisions D on T.Division_ID = D.Division_ID "
                          + "INNER JOIN BusinessCategory BC ON B.Business_ID = BC.Business_ID "
                          + "INNER JOIN Categories C ON C.Category_ID = BC.Category_ID "
                          + " WHERE 1=1 ";
                var args = new List<object>();
                if (!String.IsNullOrEmpty(categoryID))
                {
                    query = query + " AND C.Category_ID LIKE ? ";
                    args.Add("%" + categoryID.ToUpper() + "%");
                }

                if (!String.IsNullOrEmpty(name))
                {
                    query = query + " AND (B.Name LIKE ? OR B.Name_Myanmar LIKE ?)";
                    var namePattern = "%" + name.Replace("''", "'") + "%";
                    args.Add(namePattern);
                    args.Add(namePattern);
                }

                if (!String.IsNullOrEmpty(townshipID))
                {
                    // Township matching is also a substring LIKE on the uppercased ID; its value
                    // is added last to args, matching its place in the SQL.
                    query = query + " AND B.Township_ID LIKE ? ";
                    args.Add("%" + townshipID.ToUpper() + "%");
                }

                query += " ORDER BY B.Points DESC, B.Name ASC ";

                var result = await conn.QueryAsync<BusinessesDTO>(query, args.ToArray());

                var selectResult = result.Skip(itemCountPerPage * pageCount)
                     .Take(itemCountPerPage).ToList();

                //add api date that exceeds local database count
                if (selectResult.Count < itemCountPerPage)
                {
                    if (selectResult.Count == 0)
                        selectResult = new List<BusinessesDTO>();
                    var takeCount = (itemCountPerPage - selectResult.Count);
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        return await GetBusinessFromAPI(selectResult, categoryID, townshipID, name, 0, Math.Max(0, itemCountPerPage * pageCount - result.Count), takeCount);
                    }
                }

                return selectResult;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return Enumerable.Empty<BusinessesDTO>();
        }
        #endregion

        /// <summary>
        /// Loads one business with its profile, media and township name. Local data is used when
        /// present; otherwise, when online, the first item from the single-business endpoint is
        /// used. The result is a new empty Businesses when offline with no local row or on failure,
        /// and null if the API returns an empty array.
        /// </summary>
        public async Task<Businesses> GetBusinessAsyncByBussinessID(int bussinessID)
        {
            Businesses busInfo = new Businesses();

            try
            {

                // Because of the township join, a local business with no matching Townships row
                // counts as missing and triggers the API fallback.
                var query = "SELECT B.Business_ID, B.Name,B.Name_Myanmar,B.Name_Myanmar3, B.Phones, B.Emails, B.Address,B.Township_ID,T.Name AS Township, "
                          + " B.Points, B.BusinessProfile,B.Website,B.Logo,B.SocialProfile,B.ProductService,B.Specialization,B.GoogleMap,B.WorkingHour,B.VideoLink,B.Photos "
                          + "FROM Businesses B "
                          + "INNER JOIN Townships T ON B.Township_ID = T.Township_ID "
                          + " WHERE B.Business_ID= " + bussinessID.ToString() ?? "";

                var result = await conn.QueryAsync<Businesses>(query);

                if (result.Count == 0)
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var httpClient = CreateHttpClient();
                        var businInfo = JsonConvert.DeserializeObject<IEnumerable<Businesses>>(await httpClient.GetStringAsync(string.Format(UrlBiz, bussinessID)));
                        busInfo = businInfo.FirstOrDefault();
                    }
                }
                else
                {
                    busInfo = result.First();
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }


            return busInfo;
        }

        /// <summary>
        /// Lists the categories linked to a business through BusinessCategory. When there is no
        /// local link and the device is online, it calls the category endpoint with "0". Offline
        /// with nothing local, or on failure, it returns an empty list.
        /// </summary>
        public async Task<List<Categories>> GetAllCategoriesByBussinessID(int bussinessID)
        {
            List<Categories> catList = new List<Categories>();

            try
            {
                var query = "SELECT C.*"
                          + "FROM BusinessCategory BC "
                          + "INNER JOIN Categories C ON BC.Category_ID = C.Category_ID "
                          + " WHERE BC.Business_ID = " + bussinessID.ToString() ?? "";
                var result = await conn.QueryAsync<Categories>(query);

                if (result.Count == 0)
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var httpClient = CreateHttpClient();
                        var cateInfo = JsonConvert.DeserializeObject<IEnumerable<Categories>>(await httpClient.GetStringAsync(string.Format(UrlBizCat, bussinessID, "0")));
                        catList = cateInfo.ToList();
                    }
                }
                else
                {
                    catList = result.ToList();
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return catList;
        }

        /// <summary>
        /// Works like GetAllCategoriesByBussinessID, but is restricted to Main=1 locally and "1"
        /// remotely, and returns the first match. The result is a new empty Categories when offline
        /// with nothing local or on failure, and null if the API returns an empty array.
        /// </summary>
        public async Task<Categories> GetMainCategoryByBussinessID(int bussinessID)
        {
            Categories catInfo = new Categories();

            try
            {
                var query = "SELECT C.*"
                          + "FROM BusinessCategory BC "
                          + "INNER JOIN Categories C ON BC.Category_ID = C.Category_ID "
                          + " WHERE BC.Main=1 AND BC.Business_ID = " + bussinessID.ToString() ?? "";
                var result = await conn.QueryAsync<Categories>(query);

                if (result.Count == 0)
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        var httpClient = CreateHttpClient();
                        var cateInfo = JsonConvert.DeserializeObject<IEnumerable<Categories>>(await httpClient.GetStringAsync(string.Format(UrlBizCat, bussinessID, "1")));
                        catInfo = cateInfo.FirstOrDefault();
                    }
                }
                else
                {
                    catInfo = result.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return catInfo;
        }
    }
}
