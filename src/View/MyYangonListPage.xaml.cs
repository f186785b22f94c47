/*
 * Shows the events of one type as of today. The constructor titles the page and starts loading
 * without waiting. It binds the page to an observable collection, so rows appear in the list as
 * the loader adds events. Each event's image and date text is rewritten for display, and the page
 * goes back with an alert when none return.
 */
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Model;
using TelmeNo.Repositories;

namespace TelmeNo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyYangonListPage : ContentPage
    {
        private MyYangonRepository myYangonRepository = new MyYangonRepository();
        private readonly ObservableCollection<MyYangonEvent> lstMyYangon = new ObservableCollection<MyYangonEvent>();
        public MyYangonListPage(string eventType)
        {
            InitializeComponent();
            // Capitalises the first letter, so "concert" gives "Concert"; an empty eventType would
            // throw here.
            this.Title = char.ToUpper(eventType[0]) + eventType.Substring(1);
            BindSearchList(eventType);
            this.BindingContext = lstMyYangon;
        }

        private async void BindSearchList(string eventType)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // The date string has no zero padding, so month 3 and day 7 end in "-3-7".
                var myYangonList = await myYangonRepository.GetAll(eventType, DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString());
                if (myYangonList.Count() == 0)
                {
                    await DisplayAlert(char.ToUpper(eventType[0]) + eventType.Substring(1), "Currently, there is no " + eventType + ".\n Please check back later.", "OK");
                    await Navigation.PopAsync();
                }
                else
                {
                    foreach (var item in myYangonList)
                    {
                        item.image = "http://www.directory.example/components/com_rseventspro/assets/images/events/" + item.image;
                        // Overwrites start_date with the full range, so the page binds one label
                        // to both dates.
                        item.start_date = "From " + Convert.ToDateTime(item.start_date).ToString("MMMM dd, yyyy hh:mm tt") + " until " + Convert.ToDateTime(item.end_date).ToString("MMMM dd, yyyy hh:mm tt");
                        lstMyYangon.Add(item);
                    }
                }
            }
        }
    }
}
