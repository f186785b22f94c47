/*
 * A menu page whose list shows two fixed entries, each tied to a page type. The ListView property
 * exposes that list so an enclosing page can react when a row is chosen.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelmeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPageMaster : ContentPage
    {
        public ListView ListView { get { return MenuItemsListView; } }

        public RootPageMaster()
        {
            InitializeComponent();

            MenuItemsListView.ItemsSource = new List<RootPageMenuItem>
            {
                new RootPageMenuItem { Title = "About Us", TargetType = typeof(View.AboutUs) },
                new RootPageMenuItem { Title = "Contact Us", TargetType = typeof(View.ContactUs) }
            };
        }
    }
}
