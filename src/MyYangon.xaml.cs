/*
 * Shows three tappable category tiles and checks the connection first, using the ConnectionModel
 * text for the alert when the page appears offline and instead of navigating when a tile is tapped
 * offline.
 */
using System;
using Plugin.Connectivity;
using TelmeNo.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelmeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyYangon : ContentPage
    {
        public MyYangon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on each appearance, so the warning repeats whenever the user returns while offline.
        /// </summary>
        protected override void OnAppearing()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
          
        }

        /// <summary>
        /// This handler is wired to the first image in the XAML. Only the category string reaches
        /// the list page, and the other two handlers differ only in that string.
        /// </summary>
        void OnTapEvent(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                var listPage = new View.MyYangonListPage("events");
                Navigation.PushAsync(listPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }

        void OnTapPromo(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                var listPage = new View.MyYangonListPage("promotions");
                Navigation.PushAsync(listPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }

        void OnTapMovies(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                var listPage = new View.MyYangonListPage("movies");
                Navigation.PushAsync(listPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }
    }
}
