/*
 * Shows a searchable list of categories from the repository and puts a made-up "All Categories"
 * entry with ID "0" at the top. Picking a row writes its ID and name into static fields of
 * CategoryPopupModel and pops this page off the navigation stack. The caller reads the choice from
 * those fields. The full list is loaded once in the constructor and again every time the page
 * appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Model;
using TelmeNo.Repositories;

namespace TelmeNo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategoriesList : ContentPage
	{
		private CategoryRepository catRepository = new CategoryRepository();

		public CategoriesList ()
		{
			InitializeComponent ();
			BindCategoryList ();
		}
		protected override void OnAppearing() {
			BindCategoryList ();
			searchBar.Focus ();
		}
		private async void searchCategory_TextChanged (object sender, Xamarin.Forms.TextChangedEventArgs e)
		{
			List<Category> lst = (await catRepository.GetAllCategoryAsyncApi(e.NewTextValue)).ToList();
			// Each keystroke starts its own fetch, so results can arrive out of order. Results are
			// dropped when the bar's text has changed during the await, so an older query cannot
			// overwrite a newer one.
			if (e.NewTextValue != searchBar.Text) return;
				// The check is case-sensitive: "all" or "" keeps "All Categories", but "Al" leaves
				// it out.
				if (e.NewTextValue.StartsWith("al") || e.NewTextValue.Length == 0) {
					lst.Insert (0,
						new Category () {
							Category_ID = "0",
							Name = "All Categories",
							Name_Myanmar = "",
							Name_Myanmar3 = ""
					});
				}
			categoryList.ItemsSource = lst; 
		}
		private async void BindCategoryList() 
		{
			List<Category> lst = (await catRepository.GetAllCategoryAsyncApi("")).ToList();
			lst.Insert (0,
				new Category () {
					Category_ID = "0",
					Name = "All Categories",
					Name_Myanmar = "",
					Name_Myanmar3 = ""
				});
			categoryList.ItemsSource = lst; 
		}
		private void categoryList_ItemSelected (object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem != null) {
				CategoryPopupModel.selectedCategoryID = ((Category)e.SelectedItem).Category_ID;
				CategoryPopupModel.selectedCategoryName = ((Category)e.SelectedItem).Name;
				Navigation.PopAsync ();
			}
		}
	}
}
