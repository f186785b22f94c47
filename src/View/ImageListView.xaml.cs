/*
 * Lists photo URLs by copying each Photo's src into an ImageUri in an observable collection bound
 * to MyListView. Tapping a row shows a fixed alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Model;
using TelmeNo.Repositories;

namespace TelmeNo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageListView : ContentPage
	{
		public ObservableCollection<ImageUri> Items { get; set; }
		public ImageListView (List<Photo> lst)
		{
			InitializeComponent ();
			bindPhotos (lst);
			// This must run after bindPhotos, because bindPhotos replaces Items with a new
			// collection.
			MyListView.ItemsSource = Items;
		}

		private void bindPhotos(List<Photo> lst)
		{
			Items = new ObservableCollection<ImageUri> ();
			// A null list gives an empty collection rather than an exception.
			if (lst != null) {
				foreach (Photo p in lst) {
					Items.Add (new ImageUri () { uri = p.src });
				}
			}
		}

		async void Handle_ItemTapped (object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			if (e.Item == null) {
				return;
			}
			// The selection is cleared only after the alert is closed.
			await DisplayAlert ("Item Tapped", "An item was tapped.", "OK");
			//Deselect Item
			((ListView)sender).SelectedItem = null;
		}
	}
}
