/*
 * Puts the menu in Master and a home page in Detail, then opens a menu item's page by creating its
 * TargetType by reflection.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelmeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : MasterDetailPage
    {
        public RootPage()
        {
            InitializeComponent();

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            Title = "TelmeNo";
			Detail = new HomePage();
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as RootPageMenuItem;

            if (item == null)
                return;

			if (item != null)
			{
				Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
				// This clears the selection so the same item can fire again, and the early return
				// skips the null this causes.
				MasterPage.ListView.SelectedItem = null;
				IsPresented = false;
			}
        }
    }
}
