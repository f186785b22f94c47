/*
 * Shows paged business search results and loads further pages as the user scrolls. The constructor
 * stores the search filters and starts loading the first page from
 * BusinessRepository.GetBusinessAsyncApi. When the last list item appears, LoadItems raises the
 * page number and, after a two-second timer, appends that page on the main thread while isLoading
 * blocks repeat triggers. Tap handlers read the tapped row's BusinessApiDTO to open the dialer, a
 * browser or a mail client, or to push the details page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using TelmeNo.Model;
using TelmeNo.ViewModel;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TelmeNo.Repositories;
using Plugin.Connectivity;

namespace TelmeNo.View
{
    public partial class SearchPage : ContentPage
    {
        string name;
        string categoryID;
        string townshipID;
        string brand;
        string strCategory;
        /// <summary>
        /// True while a delayed page load is pending; it stops ItemAppearing from queuing another
        /// load.
        /// </summary>
        bool isLoading;
        /// <summary>
        /// Zero-based page index sent to the repository; it is incremented before each extra page
        /// loads.
        /// </summary>
        int page_count;
        readonly ObservableCollection<BusinessApiDTO> lstBusiness = new ObservableCollection<BusinessApiDTO>();
        BusinessRepository businessRepository = new BusinessRepository();

        public SearchPage(string name, int page, string category, string township, string Brand, string catName)
        {
            this.BindingContext = this;

            this.name = name;
            this.page_count = page;
            this.categoryID = category;
            this.townshipID = township;
            this.brand = Brand;
            this.strCategory = catName;
            // The comparison ignores case, so "all categories" also gives the generic title.
            if (string.IsNullOrEmpty(catName) || catName.ToUpper().Equals("ALL CATEGORIES"))
            {
                this.Title = "Search Result";
            }
            else
            {
                this.Title = catName;
            }

            // Starts the first page load without awaiting it, so the constructor carries on before
            // results arrive.
            BindSearchList();
            // Replaces the earlier self binding; the page binds to the result collection, which
            // fills in as pages arrive.
            this.BindingContext = lstBusiness;
            InitializeComponent();

            businessList.ItemAppearing += (sender, e) =>
            {
                if (isLoading || lstBusiness.Count == 0)
                    return;

                // Reference comparison: only the item currently last in the collection triggers
                // the next page.
                if (e.Item == lstBusiness[lstBusiness.Count - 1])
                {
                    LoadItems();
                }
            };
        }	

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            await Navigation.PushModalAsync(new RootPageDetail());
        }

        private async Task BindSearchList()
        {
            // Get all  list by name and category			
            var slist = await businessRepository.GetBusinessAsyncApi(name, categoryID, townshipID, brand, page_count);
            // The empty-result label shows only when the first page is empty; an empty later page
            // just adds nothing.
            if (slist.Count() == 0 && page_count == 0)
            {
                lblMsg.IsVisible = true;
            }

            foreach (BusinessApiDTO s in slist)
            {
                // Rows without a category-name list fall back to the single category name.
                if (s.CatNames == null)
                {
                    s.CatNames = s.CatName;
                }
                // Township is rewritten for display, for example township "X" and state "Y" become
                // "X Tsp, Y.".
                s.Township = s.Township + " Tsp, " + s.State + ".";
                lstBusiness.Add(s);
            }
            this.IsBusy = false;
        }

        async Task LoadItems()
        {
            // Incremented before the load, so the page requested is the one after the last page
            // shown.
            page_count++;

            isLoading = true;
            this.Title = "Loading";
            actLoading.IsRunning = true;
            // The timer callback returns false, so it fires once; the list is changed on the main
            // thread.
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await BindSearchList();
                    this.Title = "Done";
                    isLoading = false;
                    actLoading.IsRunning = false;
                });
                return false;
            });
        }

        public void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            var businessObj = (BusinessApiDTO)((Image)sender).BindingContext;
            
            // Dials the first comma-separated number with dashes removed, for example "12-34, 56"
            // becomes "1234".
            string number = businessObj.Phones.Split(',')[0].Trim();
            number = number.Replace("-", "");
            Device.OpenUri(new Uri(string.Format("tel:{0}", number)));
            
        }
        void businessList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var page = new BussinessDetailsPage((BusinessApiDTO)e.SelectedItem,this.strCategory);

                ((ListView)sender).SelectedItem = null;//remove selection
                Navigation.PushAsync(page);

            }

        }

        private void OnTapGestureRecognizerTappedWebsite(object sender, System.EventArgs e)
        {
            var businessObj = (BusinessApiDTO)((Image)sender).BindingContext;

            List<Website> lstWebsite = businessObj.Website;
            string url = "";
            try
            {
                if (lstWebsite != null)
                {
                    url = lstWebsite[0].URL.Trim();
                    url = url.Replace("https://", "").Replace("http://", "");
                    url = url.Split(',')[0].Replace("https:", "").Replace("http:", "");
                }

                Device.OpenUri(new Uri("http://" + url));
            }
            catch (Exception ex)
            {
            }
        }

        private void OnTapGestureRecognizerTappedEmail(object sender, System.EventArgs e)
        {
            var businessObj = (BusinessApiDTO)((Image)sender).BindingContext;

            string email = businessObj.Emails.Trim();

            // Uses only the first comma-separated address, with an empty subject and body.
            email = email.Split(',')[0];
            try
            {
                string subject = string.Empty;
                string body = string.Empty;
                Device.OpenUri(new Uri(string.Format("mailto:{0}?subject={1}&body={2}", email, subject, body)));
            }
            catch (Exception ex)
            {
            }
        }

        private void OnTapGestureRecognizerTappedFacebook(object sender, System.EventArgs e)
        {
            var businessObj = (BusinessApiDTO)((Image)sender).BindingContext;

            List<SocialProfile> lstFacebook = businessObj.SocialProfile;
            string url = "";
            try
            {
                if (lstFacebook != null)
                {
                    url = lstFacebook[0].URL.Trim();
                    url = url.Replace("https://", "").Replace("http://", "");
                    // Like the website handler, but without stripping a bare scheme left after the
                    // comma split.
                    url = url.Split(',')[0];
                }

                Device.OpenUri(new Uri("http://" + url));
            }
            catch (Exception ex)
            {
            }
        }
    }
}
