/*
 * One business, as a list page hands it over: its texts, and its phone, e-mail, website,
 * Facebook, map and video links, which open as the list pages open them. Its photos show as
 * thumbnails that open ImageFSView, and the Photos button opens ImageListView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Model;

namespace TelmeNo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BussinessDetailsPage : ContentPage
	{
		/// <summary>
		/// Kept for the tap handlers, which read phones, e-mails and links from it after the
		/// constructor ends.
		/// </summary>
		readonly BusinessApiDTO business;

		public BussinessDetailsPage (BusinessApiDTO business, string title)
		{
			InitializeComponent ();
			this.business = business;
			this.Title = title;

			imgLogo.Source = business.IsDefaultLogoVisible;
			Show (lblName, business.Name);
			Show (lblNameMyanmar, business.Name_Myanmar);
			// The joined CatNames wins over the single CatName whenever it is not null, even if it
			// is blank.
			Show (lblCategories, business.CatNames ?? business.CatName);
			// Blank parts are dropped before joining, so an address without a township has no
			// trailing comma; if both are blank, the text is empty and the label is hidden.
			Show (lblAddress, string.Join (", ", new[] { business.Address, business.Township }.Where (s => !string.IsNullOrWhiteSpace (s))));
			Show (lblPhones, business.Phones);
			Show (lblEmails, business.Emails);
			// The flag is compared with the text "True", and only then is the first Website entry
			// read; otherwise the label stays hidden.
			Show (lblWebsite, business.IsWebSiteVisible == "True" ? business.Website[0].URL : null);
			Show (lblFacebook, business.IsFacebookVisible == "True" ? business.SocialProfile[0].URL : null);
			Show (lblBrands, string.IsNullOrWhiteSpace (business.BrandNames) ? null : "Brands: " + business.BrandNames);
			Show (lblProfile, business.BusinessProfile);
			Show (lblProducts, string.IsNullOrWhiteSpace (business.ProductService) ? null : "Products and Services: " + business.ProductService);

			// A null list counts as empty, here and in the three loops below, so such a business
			// adds nothing.
			foreach (var s in business.Specialization ?? new List<Specialization> ())
				slSpecializations.Children.Add (new Label { Text = "Specialization: " + s.Text });
			// Trim drops the space an empty Remark leaves: Mon, 9:00, 17:00 and no remark give
			// "Mon 9:00 - 17:00".
			foreach (var h in business.WorkingHour ?? new List<OpeningHour> ())
				slHours.Children.Add (new Label { Text = string.Format ("{0} {1} - {2} {3}", h.Day, h.Open, h.Closed, h.Remark).Trim () });
			foreach (var m in business.GoogleMap ?? new List<GoogleMap> ())
				slMaps.Children.Add (Link ("Map: " + m.Title, string.Format ("geo:{0},{1}", m.Lat, m.Lng)));
			foreach (var v in business.VideoLink ?? new List<VideoLink> ())
				slVideos.Children.Add (Link ("Video: " + v.Url, v.Url));

			var photos = business.Photos ?? new List<Photo> ();
			foreach (var p in photos) {
				var image = new Image { Source = p.src, WidthRequest = 80 };
				var tap = new TapGestureRecognizer ();
				// Hands ImageFSView the tapped photo together with the whole list.
				tap.Tapped += (sender, e) => Navigation.PushAsync (new ImageFSView (p, photos));
				image.GestureRecognizers.Add (tap);
				slPhotos.Children.Add (image);
			}
			// Both show only when there is at least one photo, so OnPhotosClicked only runs with a
			// non-empty Photos list.
			svPhotos.IsVisible = btnPhotos.IsVisible = photos.Count > 0;
		}

		/// <summary>
		/// Hides a label whose text is null, empty or whitespace, so missing fields leave no blank
		/// line.
		/// </summary>
		static void Show (Label label, string text)
		{
			label.Text = text;
			label.IsVisible = !string.IsNullOrWhiteSpace (text);
		}

		/// <summary>
		/// The URI is parsed only when the label is tapped, not when the label is built.
		/// </summary>
		static Label Link (string text, string uri)
		{
			var label = new Label { Text = text, TextColor = Color.Blue };
			var tap = new TapGestureRecognizer ();
			tap.Tapped += (sender, e) => Device.OpenUri (new Uri (uri));
			label.GestureRecognizers.Add (tap);
			return label;
		}

		void OnTapPhone (object sender, EventArgs e)
		{
			// The first listed number with dashes removed, as on the list pages.
			string phone = business.Phones.Split (',')[0].Trim ().Replace ("-", "");
			Device.OpenUri (new Uri (string.Format ("tel:{0}", phone)));
		}

		void OnTapEmail (object sender, EventArgs e)
		{
			string email = business.Emails.Trim ().Split (',')[0];
			Device.OpenUri (new Uri (string.Format ("mailto:{0}?subject={1}&body={2}", email, string.Empty, string.Empty)));
		}

		void OnTapWebsite (object sender, EventArgs e)
		{
			string website = business.Website[0].URL.Trim ().Replace ("https://", "").Replace ("http://", "");
			website = website.Split (',')[0].Replace ("https:", "").Replace ("http:", "");
			Device.OpenUri (new Uri ("http://" + website));
		}

		void OnTapFacebook (object sender, EventArgs e)
		{
			string facebook = business.SocialProfile[0].URL.Trim ().Replace ("https://", "").Replace ("http://", "");
			Device.OpenUri (new Uri ("http://" + facebook.Split (',')[0]));
		}

		void OnPhotosClicked (object sender, EventArgs e)
		{
			Navigation.PushAsync (new ImageListView (business.Photos));
		}
	}
}
