/*
 * Lists townships from the repository, filters them as the search text changes and returns the
 * chosen one to the previous page. The list is loaded in the constructor and again each time the
 * page appears. A selection writes the township's ID and name into static fields on
 * TownshipPopupModel, then pops the page.
 */
using System;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;
using SQLite;
using Xamarin.Forms.Xaml;

using TelmeNo.Model;
using TelmeNo.Repositories;

namespace TelmeNo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TownshipsList : ContentPage
    {
        TownshipRepository tspRepository = new TownshipRepository();

        public TownshipsList()
        {
            InitializeComponent();
            
            BindTownshipList();
        }

        protected override void OnAppearing()
        {
            searchBar.Focus();

            BindTownshipList();
        }

        private async void BindTownshipList()
        {
            var allTownships = (await tspRepository.GetAllTownshipsAsyncApi("")).ToList();
            // Puts a synthetic "All Townships" row with ID "0" first so that it can be picked like
            // any township.
            allTownships.Insert(0, new Township() { Township_ID = "0", Name = "All Townships", Name_Myanmar = "", Name_Myanmar3 = "" });

            this.townshipList.ItemsSource = allTownships;
        }

        async void searchTownship_TextChanged(object sender, TextChangedEventArgs e)
        {
            var allTownships = (await tspRepository.GetAllTownshipsAsyncApi(e.NewTextValue)).ToList();
            // Drops this result if the search text changed while the request was running, so a
            // slower, older reply cannot replace newer results.
            if (e.NewTextValue != searchBar.Text) return;

            // Keeps the "All Townships" row only for empty text or text starting with lowercase
            // "al", such as "al" or "all".
            if (e.NewTextValue.StartsWith("al") || e.NewTextValue.Length == 0)
            {
                allTownships.Insert(0, new Township() { Township_ID = "0", Name = "All Townships", Name_Myanmar = "", Name_Myanmar3 = "" });
            }
            this.townshipList.ItemsSource = allTownships;
        }

        private void townshipList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection is ignored.
            if (e.SelectedItem != null)
            {
                // Static fields carry the choice to whatever reads TownshipPopupModel after this
                // page closes.
                TownshipPopupModel.selectedTownshipID = ((Township)e.SelectedItem).Township_ID;
                TownshipPopupModel.selectedTownshipName = ((Township)e.SelectedItem).Name;

                Navigation.PopAsync();
            }
        }
	}
}
