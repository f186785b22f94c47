/*
 * Copies business records and business-category links from a remote JSON API into the local SQLite
 * tables, one date window at a time. UpdateBusinessByAPI runs the business pass and then the
 * category pass. Each pass reads its BackgroundSync row, walks date windows from the saved range
 * up to today, asks the API for a record count, then pages through the records with skip/take,
 * upserting each row and saving progress after every page. The fields curFromDate, curToDate,
 * totalCount, curCount, fdt and tdt carry the current window between the loop and the count and
 * fetch methods, so those methods depend on the loop having set them first.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using TelmeNo.Model;

namespace TelmeNo.Repositories
{
    public class BizAdsNewRespository : BaseRepository
    {
        /// <summary>
        /// Current window start as a "yyyy-MM-dd" style string, set by the pass loops and read by
        /// GetAdsCountByDate and GetAdsBizCatCountByDate.
        /// </summary>
        private string curFromDate;
        private string curToDate;
        /// <summary>
        /// Record count the API reports for the current window; reset to 0 at the start of each
        /// window.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Skip offset of the next page within the current window; it advances by adsCount after
        /// each page is saved.
        /// </summary>
        private int curCount;

        /// <summary>
        /// Holds the last error text; callers read it after a 0 result because most failures are
        /// caught here.
        /// </summary>
        public string StatusMessage { get; set; }
        /// <summary>
        /// The count templates take {0} from-date and {1} to-date; the list templates add {2} skip
        /// and {3} take.
        /// </summary>
        private const string UrlAdsCatCount = "http://api.listings.example/api/KeyID=YOUR_API_KEY/cats-count/{0}/{1}/";
        private const string UrlAdsBizCat = "http://api.listings.example/api/KeyID=YOUR_API_KEY/cats/{0}/{1}/{2}/{3}";
        private const string UrlAdsCount = "http://api.listings.example/api/KeyID=YOUR_API_KEY/modifiedcount/{0}/{1}/";
        private const string UrlAdsBiz = "http://api.listings.example/api/KeyID=YOUR_API_KEY/modifieddate/{0}/{1}/{2}/{3}";

        /// <summary>
        /// Page size used for both the business and the category paging loops.
        /// </summary>
        const int adsCount = 500;
        const int bizCatCount = 1000; 

        /// <summary>
        /// Builds a new client on each call that asks for JSON through the Accept header.
        /// </summary>
        System.Net.Http.HttpClient CreateHttpClient()
        {
            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
                new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }
                
        /// <summary>
        /// Returns the category pass result: 1 when a category sync row exists and its windows were
        /// walked, 0 when offline, when that row is missing, or on a caught error. The business
        /// pass result is ignored, so a failed business pass still lets the category pass run.
        /// </summary>
        public async Task<int> UpdateBusinessByAPI()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    //Business										
                    await PostGetLastUpdatedBiz();

                    //Category Business
                    return await PostGetLastUpdatedBizCat();
                }
            }
            catch (Exception ex)
            {
                // Reached only by errors raised outside the two passes, because each pass catches
                // its own exceptions.
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Business and AdsInformation
        /// </summary>
        /// <returns></returns>
        private DateTime fdt = DateTime.Now;
        /// <summary>
        /// Window bounds shared by both passes; each pass overwrites them from its own
        /// BackgroundSync row before looping.
        /// </summary>
        private DateTime tdt = DateTime.Now;
        /// <summary>
        /// Business pass: uses the BackgroundSync row with UpdatedType 1. Without that row it
        /// returns 0 and syncs nothing.
        /// </summary>
        private async Task<int> PostGetLastUpdatedBiz()
        {
            try
            {
                BackgroundSync lud = await conn.Table<BackgroundSync>().Where(l => l.UpdatedType == 1).FirstOrDefaultAsync();
                if (lud != null )
                {
                    string[] fd = lud.FromDate.Split('-');
                    // The stored date must have at least three '-' separated numeric parts;
                    // anything else throws, which the catch below turns into a StatusMessage and a
                    // 0 result.
                    fdt = new DateTime(int.Parse(fd[0]), int.Parse(fd[1]), int.Parse(fd[2]));                    
                    string[] td = lud.ToDate.Split('-');
                    tdt = new DateTime(int.Parse(td[0]), int.Parse(td[1]), int.Parse(td[2]));                    

                    // Windows keep coming while the start day is not after today, so the last
                    // window's end may lie past today.
                    while (fdt.Date <= DateTime.Now.Date)
                    {
                        totalCount = 0;
                        curCount = 0;

                        // Month and day are zero-padded; for example, year 5, month 3 and day 7
                        // give "5-03-07".
                        curFromDate = fdt.Year.ToString() + "-" + fdt.Month.ToString("00") + "-" + fdt.Day.ToString("00");
                        curToDate = tdt.Year.ToString() + "-" + tdt.Month.ToString("00") + "-" + tdt.Day.ToString("00");

                        // The row takes the current window so saving it records how far the sync
                        // got.
                        lud.FromDate = curFromDate;
                        lud.ToDate = curToDate;
                                                
                        //Get business list by fromdate,todate and count
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            // Reads curFromDate and curToDate from the fields set just above; a
                            // failure here is rethrown and ends the pass in the catch.
                            totalCount = await GetAdsCountByDate();
                            if (totalCount > 0)
                            {
                                // Pages until the offset reaches the count: with 1200 records,
                                // pages start at 0, 500 and 1000, and UpdatedCount goes 500, 1000,
                                // 1500, which stops the loop.
                                while (curCount < totalCount)
                                {
                                    //Check Record Exist by Bizcount & Business
                                    await GetAdsBusinessFromAPI(curFromDate, curToDate, curCount, adsCount);

                                    lud.TotalCount = totalCount;
                                    // UpdatedCount may pass TotalCount on the last page, as in the
                                    // 1500 of 1200 case above.
                                    lud.UpdatedCount = curCount + adsCount;
                                    // Saving after every page keeps the recorded progress when a
                                    // later page fails or the connection drops.
                                    await SaveLastUpdatedDate(lud);
                                    curCount = lud.UpdatedCount;
                                }
                            }
                            else
                            {
                                // An empty window is still saved, so the row moves on to the next
                                // range.
                                lud.TotalCount = 0;
                                lud.UpdatedCount = 0;
                                await SaveLastUpdatedDate(lud);
                            }
                        }
                        else
                        {
                            //No Internet
                            return 0;
                        }                                                                                                                       
                        // The next window starts the day after the current end and spans 11 days,
                        // for example from day D+1 to day D+11 after a window ending on day D.
                        fdt = tdt.AddDays(1);
                        tdt = fdt.AddDays(10);
                    }
                    return 1;
                }

            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Returns TotalCount of the first element in the JSON array, or 0 for an empty array;
        /// errors are rethrown to the pass loop.
        /// </summary>
        public async Task<int> GetAdsCountByDate()
        {
            try
            {
                var httpClient = CreateHttpClient();

                var content = await httpClient.GetStringAsync(string.Format(UrlAdsCount, curFromDate, curToDate));

                var items = JsonConvert.DeserializeObject<IEnumerable<BizCount>>(content);
                foreach (var item in items)
                {
                    return item.TotalCount;
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
                throw;
            }
            return 0;
        }

        /// <summary>
        /// Fetches one page of business records, maps each to a Businesses row and upserts it. It
        /// returns the last save's row count, or 0 when offline or when the page is empty.
        /// </summary>
        public async Task<int> GetAdsBusinessFromAPI(string strFromDate, string strToDate, int skipCount, int takeCount)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var httpClient = CreateHttpClient();

                    var content = await httpClient.GetStringAsync(string.Format(UrlAdsBiz,strFromDate,strToDate,skipCount,takeCount));

                    var items = JsonConvert.DeserializeObject<IEnumerable<AdsBiz>>(content);
                    List<Businesses> lstBusiness = new List<Businesses>();

                    foreach (var item in items)
                    {
                        //Textual Detail

                        var aStr = Regex.Split(item.PackageInfo ?? "", "}, ");
                        var bObj = new Businesses();

                        bObj.Business_ID = item.Advertisement_ID;
                        bObj.Name = (item.Name == null ? "" : item.Name);
                        bObj.Name_Myanmar = (item.Name_Myanmar == null ? "" : item.Name_Myanmar);
                        bObj.Name_Myanmar3 = (item.Name_Myanmar3 == null ? "" : item.Name_Myanmar3);
                        bObj.Address = (item.Address == null ? "" : item.Address);
                        bObj.Township_ID = (item.Township_ID == null ? "" : item.Township_ID);
                        bObj.Township = (item.Township == null ? "" : item.Township);
                        // Negative points are stored as 0.
                        bObj.Points = (item.Point < 0 ? 0 : item.Point);
                        bObj.Website = (item.Website == null ? "" : item.Website);
                        bObj.Logo = (item.Logo == null ? "" : item.Logo);
                        bObj.Phones = (item.Phones == null ? "" : item.Phones);
                        bObj.Emails = (item.Emails == null ? "" : item.Emails);
                        // These extended fields default to empty and are filled only from matching
                        // PackageInfo pieces below.
                        bObj.Photos = "";
                        bObj.Specialization = "";
                        bObj.WorkingHour = "";
                        bObj.SocialProfile = "";
                        bObj.GoogleMap = "";
                        bObj.VideoLink = "";
                        bObj.ProductService = "";
                        bObj.BusinessProfile = "";
                    
                        //Extended Dynamic Detail
                        if (aStr.Length > 1)
                        {                            
                            // Rebuilds each object: "[{a", "{b", "{c}]" becomes "{a}", "{b}",
                            // "{c}". The first piece drops its leading "[" and gains "}", middle
                            // pieces gain "}", and the last is cut before its final "]".
                            for (int i = 0; i < aStr.Length; i++)
                            {
                                string strTmp;
                                if (i == 0){
                                    strTmp = aStr[i];
                                    strTmp = strTmp.Substring(1, strTmp.Length - 1) + "}";                                  
                                }
                                else if (i + 1 == aStr.Length)
                                {
                                    strTmp = aStr[i].Substring(0, aStr[i].LastIndexOf("]"));
                                }
                                else
                                {
                                    strTmp = aStr[i] + "}";                                    
                                }

                                //Check values                             
                                if (strTmp.Contains("A002"))
                                {
                                    bObj.Photos = strTmp;
                                }
                                else if (strTmp.Contains("A003"))
                                {
                                    bObj.Specialization = strTmp;
                                }
                                else if (strTmp.Contains("A005"))
                                {
                                    bObj.WorkingHour = strTmp;
                                }
                                else if (strTmp.Contains("A008") && strTmp.Contains("www"))
                                {
                                    bObj.Website = strTmp;
                                }
                                else if (strTmp.Contains("A009"))
                                {
                                    bObj.SocialProfile = strTmp;
                                }
                                else if (strTmp.Contains("A010"))
                                {
                                    bObj.GoogleMap = strTmp;
                                }
                                else if (strTmp.Contains("A011"))
                                {
                                    bObj.VideoLink = strTmp;
                                }
                                else if (strTmp.Contains("A013"))
                                {
                                    bObj.ProductService = strTmp;
                                }
                                else if (strTmp.Contains("A014"))
                                {
                                    bObj.BusinessProfile = strTmp;
                                }
                            }                                                        
                        }
                        lstBusiness.Add(bObj);
                    }
                    int i1 = 0;
                    if (lstBusiness.Count > 0)
                    {
                        // Saves one row at a time; a failing save throws, so rows saved earlier in
                        // the page stay stored.
                        foreach (var l in lstBusiness)
                        {
                            i1 = await SaveItemAsync(l);
                        }
                        return i1;
                    }
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
                throw;
            }
            return 0;
        }

        /// <summary>
        /// Upsert keyed on Business_ID: updates the stored row when one with that ID exists,
        /// otherwise inserts, and returns the affected row count.
        /// </summary>
        public async Task<int> SaveItemAsync(Businesses item)
        {
            try{
                var biz = await conn.Table<Businesses>().Where(b => b.Business_ID == item.Business_ID).FirstOrDefaultAsync();

                if (biz != null)
                {
                    if(biz.Business_ID == item.Business_ID)
                    {
                        return await conn.UpdateAsync(item);
                    }
                    else
                    {
                        return await conn.InsertAsync(item);
                    }
                }
                return await conn.InsertAsync(item);

                
            }catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Save BusinessCategory
        /// </summary>
        /// <returns></returns>
        private async Task<int> PostGetLastUpdatedBizCat()
        {
            try
            {
                BackgroundSync lud = await conn.Table<BackgroundSync>().Where(l => l.UpdatedType == 2).FirstOrDefaultAsync();
                if (lud != null)
                {
                    string[] fd = lud.FromDate.Split('-');
                    fdt = new DateTime(int.Parse(fd[0]), int.Parse(fd[1]), int.Parse(fd[2]));

                    string[] td = lud.ToDate.Split('-');
                    tdt = new DateTime(int.Parse(td[0]), int.Parse(td[1]), int.Parse(td[2]));

                    while (fdt.Date <= DateTime.Now.Date)
                    {
                        totalCount = 0;
                        curCount = 0;

                        curFromDate = fdt.Year.ToString() + "-" + fdt.Month.ToString("00") + "-" + fdt.Day.ToString("00");
                        curToDate = tdt.Year.ToString() + "-" + tdt.Month.ToString("00") + "-" + tdt.Day.ToString("00");

                        lud.FromDate = curFromDate;
                        lud.ToDate = curToDate;

                        //Get business list by fromdate,todate and count
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            //For Business Category List                 
                            totalCount = await GetAdsBizCatCountByDate();
                            if (totalCount > 0)
                            {
                                while (curCount < totalCount)
                                {
                                    //Check Record Exist by Bizcount & Business
                                    await GetAdsBizCatFromAPI(curFromDate, curToDate, curCount, adsCount);

                                    lud.TotalCount = totalCount;
                                    lud.UpdatedCount = curCount + adsCount;
                                    await SaveLastUpdatedDate(lud);
                                    curCount = lud.UpdatedCount;
                                }
                            }
                            else
                            {
                                lud.TotalCount = 0;
                                lud.UpdatedCount = 0;
                                await SaveLastUpdatedDate(lud);
                            }
                        }
                        else
                        {
                            //No Internet
                            return 0;
                        }

                        fdt = tdt.AddDays(1);
                        tdt = fdt.AddDays(10);                        
                    }
                    return 1;
                }
                // No category sync row means nothing is synced and 0 is returned.
                return 0;
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return 0;
        }
        
        /// <summary>
        /// Same as GetAdsCountByDate but against the category count endpoint; it also reads the
        /// window fields set by the pass loop.
        /// </summary>
        public async Task<int> GetAdsBizCatCountByDate()
        {
            try
            {
                var httpClient = CreateHttpClient();

                var content = await httpClient.GetStringAsync(string.Format(UrlAdsCatCount, curFromDate, curToDate));

                var items = JsonConvert.DeserializeObject<IEnumerable<BizCount>>(content);
                foreach (var item in items)
                {
                    return item.TotalCount;
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
                throw;
            }
            return 0;
        }

        /// <summary>
        /// Fetches one page of business-category links and upserts each; it always returns 0 on
        /// success, and errors are rethrown to the pass loop.
        /// </summary>
        public async Task<int> GetAdsBizCatFromAPI(string strFromDate, string strToDate, int skipCount, int takeCount)
        {
            try
            {
                var httpClient = CreateHttpClient();

                var content = await httpClient.GetStringAsync(string.Format(UrlAdsBizCat,strFromDate,strToDate,skipCount,takeCount));

                var items = JsonConvert.DeserializeObject<IEnumerable<BusinessCategory>>(content);
                List<BusinessCategory> lstBusCat = new List<BusinessCategory>();

                foreach (var item in items)
                {
                    // Copies the four ID fields into a fresh object before saving.
                    var bcObj = new BusinessCategory();

                    bcObj.BizCat_ID = item.BizCat_ID;
                    bcObj.Business_ID = item.Business_ID;
                    bcObj.Category_ID = item.Category_ID;
                    bcObj.Main = item.Main;

                    lstBusCat.Add(bcObj);
                }

                //Insert new 
                if (lstBusCat.Count > 0)
                {
                    foreach (var l in lstBusCat)
                    {
                        await SaveBizCatAsync(l);
                    }
                }
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
                throw;
            }
            return 0;
        }

        /// <summary>
        /// Upsert keyed on BizCat_ID: updates when a row with that ID exists, otherwise inserts.
        /// </summary>
        public async Task<int> SaveBizCatAsync(BusinessCategory item)
        {
            try
            {
                var bc = await conn.Table<BusinessCategory>().Where(b => b.BizCat_ID == item.BizCat_ID).FirstOrDefaultAsync();

                if(bc != null)
                {
                    if(bc.BizCat_ID == item.BizCat_ID)
                    {
                        return await conn.UpdateAsync(item);
                    }
                    else
                    {
                        return await conn.InsertAsync(item);
                    }
                }
                return await conn.InsertAsync(item);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes the sync row back with UpdateAsync, so the row must already exist; errors are
        /// swallowed and yield 0 without stopping the paging loop.
        /// </summary>
        public async Task<int> SaveLastUpdatedDate(BackgroundSync item)
        {
            try
            {
                return await conn.UpdateAsync(item);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to retrieve data. {0}", ex.Message);
            }
            return 0;
        }

    }
}
