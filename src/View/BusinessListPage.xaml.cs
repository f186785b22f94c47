/*
 * Lists businesses for a category and optional search text, one page at a time. The constructor
 * loads page 0 and binds the page to the shared collection that feeds the ListView. When the last
 * row appears, LoadItems advances the page and, after a short timer, appends the next page to the
 * same collection. BindList clears the collection and restarts at page 0 for a new search. The tap
 * handlers read the entry bound to the tapped image and open a tel, web or mailto URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelmeNo.Repositories;
using TelmeNo.Model;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;

namespace TelmeNo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BusinessListPage : ContentPage
	{
		/// <summary>
		/// Set while a next-page timer is pending, so scrolling cannot queue a second request.
		/// </summary>
		bool isLoading;
		/// <summary>
		/// Zero-based page index sent to the repository; only BindList resets it.
		/// </summary>
		int page_count = 0;
		BusinessRepository businessRepository = new BusinessRepository ();
		/// <summary>
		/// Appending or clearing here updates the ListView, because the page's binding context is
		/// this collection.
		/// </summary>
		readonly ObservableCollection<BusinessApiDTO> lstBussiness = new ObservableCollection<BusinessApiDTO>();
		string category_ID = string.Empty;

		public BusinessListPage (string categoryID, string categoryName)
		{
			InitializeComponent ();

			// An empty name or "All Categories" in any letter case gives the generic title.
			if (string.IsNullOrEmpty(categoryName) || categoryName.ToUpper().Equals("ALL CATEGORIES")) {
				this.Title = "Search Result";
			} else {
				this.Title = categoryName;
			}

			lblMsg.IsVisible = false;
			category_ID = categoryID;

			BindSearchList (category_ID, page_count,searchBar.Text);
			this.BindingContext = lstBussiness;

			businessList.ItemAppearing += (sender, e) => 
			{

				// The count check keeps the last-item index below from becoming -1.
				if (isLoading || lstBussiness.Count == 0) return;
				if (e.Item == lstBussiness[lstBussiness.Count - 1])
				{
				    LoadItems();
				}
			};

			if (CrossConnectivity.Current.IsConnected)
                lblMessage.IsVisible = false;
			else
                lblMessage.IsVisible = true;

            isLoading = false;
        }

		/// <summary>
		/// The constructor and BindList don't await this, so rows arrive after they return; the
		/// next-page timer awaits it.
		/// </summary>
		async Task BindSearchList(string categoryID,int pageCount,string name)
		{
			var businesses = await businessRepository.GetBusinessAsyncApiByCategory (categoryID, pageCount,name);
			// Only an empty first page shows a message; an empty later page just adds nothing.
			if(businesses.Count()==0 && pageCount==0){
				if (businessRepository.CheckConnection ())
					lblMsg.IsVisible = true;
				else{
                    lblMessage.IsVisible = false;
                    await DisplayAlert (ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
				}
			}

			else{
			    lblMsg.IsVisible = false;
			}


			// Each entry's Township is rewritten once before it is added, e.g. "A" with State "B"
			// becomes "A Tsp, B.".
			foreach(var business in businesses)
			{
				business.Township = business.Township+" Tsp, "+business.State+".";

				lstBussiness.Add (business);
			}

		}

		async Task LoadItems()
        {
            page_count++;
            isLoading=true;

			actLoading.IsRunning=true;
			// Returning false makes the timer fire once. isLoading is cleared when the page's
			// rows have arrived.
			Device.StartTimer (TimeSpan.FromSeconds (2.0), () =>
				{
					Device.BeginInvokeOnMainThread (async () =>
						{
							await BindSearchList (category_ID, page_count, searchBar.Text);
							actLoading.IsRunning=false;
							isLoading=false;
						});
					return false;
				});
			
        } 

		public void OnTapGestureRecognizerTapped (object sender, EventArgs args)
		{
			var image = (Image)sender;
			var bussines=(BusinessApiDTO)image.BindingContext;

			// Dials only the first listed number with dashes removed, e.g. "01-234, 09-5" gives
			// "01234".
			string phone = bussines.Phones.Split(',')[0].Trim();
			phone=phone.Replace("-","");

			Device.OpenUri(new Uri(string.Format("tel:{0}", phone)));
		}

		public void BindList()
		{
			lstBussiness.Clear ();
			page_count = 0;

			BindSearchList (category_ID, page_count, searchBar.Text);

		}

		void SearchBar_TextChanged (object sender, EventArgs e)
		{
			// The list reloads only when the text becomes empty.
			if (searchBar.Text == "") {
				BindList ();
			}
		}

		void SearchBar_SearchButtonPressed (object sender, EventArgs e)
		{
			BindList ();
		}

		void businessList_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below raises this event again with null, which returns here.
			if (e.SelectedItem == null) {return;}
            BussinessDetailsPage detailsPage = new BussinessDetailsPage ((BusinessApiDTO)e.SelectedItem, this.Title);
            ((ListView)sender).SelectedItem = null;
            Navigation.PushAsync (detailsPage);
		}

        void OnTapGestureRecognizerTappedWebsite (object sender, EventArgs e)
        {
			var image = (Image)sender;
			var bussines=(BusinessApiDTO)image.BindingContext;

			List<Website> websites = bussines.Website;
			string website = "";
			try
			{
				if(websites != null)
				{
					website= bussines.Website[0].URL.Trim();
					website = website.Replace ("https://", "").Replace ("http://", "");
					website = website.Split(',')[0].Replace("https:","").Replace("http:","");
				}
				Device.OpenUri (new Uri ("http://" + website));
			}
			catch (Exception)
			{
			}
		}
        void OnTapGestureRecognizerTappedEmail (object sender, EventArgs e)
        {
			var image = (Image)sender;
			var bussines=(BusinessApiDTO)image.BindingContext;
			string email = bussines.Emails.Trim ();
			// Only the first comma-separated address is used.
			email = email.Split(',')[0];
			try
			{
				var subject = string.Empty;
				var body= string.Empty;

				Device.OpenUri (new Uri(string.Format("mailto:{0}?subject={1}&body={2}",email,subject,body)));
			}
			catch (Exception)
			{
			}
		}

        void OnTapGestureRecognizerTappedFacebook (object sender, EventArgs e)
        {
			var image = (Image)sender;
			var bussines=(BusinessApiDTO)image.BindingContext;
			List<SocialProfile> profiles = bussines.SocialProfile;
			string facebook="";
			try
			{
				if(profiles != null){
					 facebook = bussines.SocialProfile [0].URL.Trim();
					facebook = facebook.Replace ("https://", "").Replace ("http://", "");
					// Only the part before the first comma is opened.
					facebook = facebook.Split(',')[0];
				}
				
				Device.OpenUri (new Uri("http://" + facebook));
			}
			catch (Exception)
			{
			}
		}
	}
}
