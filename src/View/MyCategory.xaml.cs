/*
 * Lists categories from the repository, filters them as the user types, and opens a
 * BusinessListPage for the tapped category. BindCategoryList loads the whole list when the page is
 * built and each time it appears, showing an alert instead when there is no connection.
 */
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Repositories;

namespace TelmeNo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCategory : ContentPage
    {
        private CategoryRepository catRepository = new CategoryRepository();

        public MyCategory()
        {
            InitializeComponent();
            BindCategoryList();
        }

        /// <summary>
        /// Runs every time the page comes into view, including on return from a pushed
        /// BusinessListPage, so the list is fetched again.
        /// </summary>
        protected override void OnAppearing()
        {
            BindCategoryList();
        }

        private async void searchCategory_TextChanged(object sender, TextChangedEventArgs e)
        {
            var categories = await catRepository.GetAllCategoryAsyncApi(e.NewTextValue);
            if (e.NewTextValue != searchBar.Text) return;
            categoryList.ItemsSource = categories;
        }

        public async void BindCategoryList()
        {
            // Cleared first so an offline page shows no earlier rows.
            this.categoryList.ItemsSource = null;
            if (CrossConnectivity.Current.IsConnected)
            {
                var categories = await catRepository.GetAllCategoryAsyncApi("");
                this.categoryList.ItemsSource = categories;
            }
            else
            {
                await DisplayAlert(Model.ConnectionModel.Title, Model.ConnectionModel.Message, Model.ConnectionModel.Cancel);
            }
        }

        private void categoryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem back to null below raises this event again with a null item,
            // which this check ignores; clearing it also lets the same row be tapped again.
            if (e.SelectedItem != null)
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    BusinessListPage selectedbusinesslist = new BusinessListPage(((Model.Category)e.SelectedItem).Category_ID, ((Model.Category)e.SelectedItem).Name);
                    ((ListView)sender).SelectedItem = null;
                    Navigation.PushAsync(selectedbusinesslist);
                }
                else
                {
                    DisplayAlert(Model.ConnectionModel.Title, Model.ConnectionModel.Message, Model.ConnectionModel.Cancel);
                }
            }
        }
    }
}
