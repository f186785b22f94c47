/*
 * Shows a searchable list of brands from the repository, with an "All Brands" entry (ID "0")
 * placed first when the search is empty. Picking an item stores its ID and name in static fields
 * on BrandPopupModel, then pops this page.
 */
using System;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TelmeNo.Helper;
using TelmeNo.Model;
using TelmeNo.Repositories;

namespace TelmeNo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BrandList : ContentPage
	{
		private BrandRepository bRepository = new BrandRepository();

		public BrandList()
		{
			InitializeComponent();

			BindBrandList();
		}

        protected override void OnAppearing()
        {
			searchBar.Focus();
        }

        private async void BindBrandList()
		{
			var brands = (await bRepository.GetBrandFromAPI("")).ToList();
			brands.Insert(0, new Brand { Brand_ID = "0", BrandName = "All Brands" });
			brandList.ItemsSource = brands;
		}

		async void searchBrand_TextChanged(object sender, TextChangedEventArgs e)
		{
			var brands = (await bRepository.GetBrandFromAPI(e.NewTextValue)).ToList();
			// Discards results for text that has since changed, so a slow earlier request can't
			// overwrite the list for newer input.
			if (e.NewTextValue != searchBar.Text) return;
			if (e.NewTextValue.StartsWith("All") || e.NewTextValue.Length == 0)
			{
				brands.Insert(0, new Brand { Brand_ID = "0", BrandName = "All Brands" });
			}
			brandList.ItemsSource = brands;
		}

		void brandList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem != null)
			{
				// Static fields keep the choice available after this page is popped.
				BrandPopupModel.selectedBrandID = (e.SelectedItem as Brand).Brand_ID;
				BrandPopupModel.selectedBrandName = (e.SelectedItem as Brand).BrandName;
				Navigation.PopAsync();
			}
		}
	}
}
