/*
 * Shows a contact page whose phone and website labels respond to taps. Tapping the phone label
 * checks the phone permission and asks for it if needed, then dials through a platform IDialer
 * service, and tapping the website label opens the label's text as a URI. The back button pops
 * this page off the navigation stack.
 */
using System;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TelmeNo.Model;
using TelmeNo.Contracts;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace TelmeNo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUs : ContentPage
    {
        public ContactUs()
        {
            InitializeComponent();
            this.Title = "Contact Us";
            AddGestureRecognizers();
        }

        /// <summary>
        /// Pops the page itself and returns true, so the platform's default back handling does not
        /// run as well.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// Add gesture recognizers for the phone number and website links
        /// </summary>
        private void AddGestureRecognizers()
        {
            this.lblPhone.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => PhoneCall(this.lblPhone.Text))
            });

            // new Uri needs the label text to be an absolute URI that includes a scheme such as
            // http.
            this.lblWS.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => Device.OpenUri(new Uri(this.lblWS.Text)))
            });
        }

        /// <summary>
        /// Runs as async void from the tap command, so no caller sees its errors, and any exception
        /// ends in the apology alert instead.
        /// </summary>
        private async void PhoneCall(string ph)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
                if (status != PermissionStatus.Granted)
                {
                    // The user is asked only when the permission is not already granted, and
                    // status keeps the checked value if the result has no Phone entry.
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Phone);
                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.Phone))
                        status = results[Permission.Phone];
                }

                if (status == PermissionStatus.Granted)
                {
                    var phoneDialer = DependencyService.Get<IDialer>();
                    // If no IDialer is registered, the tap does nothing.
                    if (phoneDialer != null)
                    {
                        // Surrounding spaces and dashes are removed before dialing, so "
                        // 09-123-456 " becomes "09123456".
                        var number = ph.Trim().Replace("-", "");
                        await phoneDialer.DialAsync(number);
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    // An Unknown status gives no alert, and any other status that is not granted
                    // shows this one.
                    await DisplayAlert("Permission Denied", "Cannot call this number, try again.", "OK");
                }
            }
            catch (Exception)
            {
                //Something went wrong
                await DisplayAlert("Sorry", "Cannot call this number, try again.", "OK");
            }
        }
	}
}
