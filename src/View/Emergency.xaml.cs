/*
 * Wires taps on four emergency entries in the page layout to phone calls. Three of them go through
 * CallPhone, which checks or requests the phone permission, asks the user to confirm, then dials
 * through an IDialer from the DependencyService. The fourth goes straight to PhoneCall, which
 * opens a tel: URI with no permission check or confirmation.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Contracts;

namespace TelmeNo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Emergency : ContentPage
    {
        public Emergency()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because the layout fields slPS, slFS, slAmb
            // and slEUN are assigned there.
            BindEmergency();
        }

        public void BindEmergency()
        {
            TapGestureRecognizer tapPolice = new TapGestureRecognizer();
            tapPolice.Tapped += (sender, e) => CallPhone("199", "Police Station");
            slPS.GestureRecognizers.Add(tapPolice);

            TapGestureRecognizer tapFireS = new TapGestureRecognizer();
            tapFireS.Tapped += (sender, e) => CallPhone("191", "Fire Station");
            slFS.GestureRecognizers.Add(tapFireS);

            TapGestureRecognizer tapAmb = new TapGestureRecognizer();
            tapAmb.Tapped += (sender, e) => CallPhone("192", "Ambulance");
            slAmb.GestureRecognizers.Add(tapAmb);

            TapGestureRecognizer tapEUN = new TapGestureRecognizer();
            // This entry uses PhoneCall, so tapping it skips both the permission prompt and the
            // Yes/No question.
            tapEUN.Tapped += (sender, e) => PhoneCall("09400000000");
            slEUN.GestureRecognizers.Add(tapEUN);
        }

        /// <summary>
        /// Because this is async void, callers can't await it, so every failure is caught below and
        /// shown as an alert.
        /// </summary>
        public async void CallPhone(string phoneNo, string Name)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
                if (status != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Phone });
                    // If the request result has no Phone entry, status keeps the value from the
                    // earlier check.
                    if (results.ContainsKey(Permission.Phone))
                        status = results[Permission.Phone];
                }

                if (status == PermissionStatus.Granted)
                {
                    var yesno = await DisplayAlert("Question?", "Are you sure want to call this " + Name + " phone!", "Yes", "No");
                    if (yesno)
                    {
                        var dialer = DependencyService.Get<IDialer>();
                        // When no dialer is registered, the call is skipped silently.
                        if (dialer != null)
                        {
                            // For example, " 12-34" becomes "1234".
                            string s = phoneNo.Trim().Replace("-", "");
                            await dialer.DialAsync(s);
                        }
                    }

                }
                else if (status != PermissionStatus.Unknown)
                {
                    // An Unknown status falls through with no message.
                    await DisplayAlert("Permission Denied", "Cannot call this number, try again.", "OK");
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Sorry", "Cannot call this number, try again.", "OK");
            }
        }

        public void PhoneCall(string ph)
        {
            // The number is cleaned the same way as in CallPhone, e.g. "12-34 " becomes "1234".
            string s = ph.Replace("-", "");
            s = s.Trim();
            Device.OpenUri(new Uri(string.Format("tel:{0}", s)));
        }

        /// <summary>
        /// Returns true only when the user taps Yes.
        /// </summary>
        public async Task<bool> OnAlertYesNoClicked()
        {
            return await DisplayAlert("Question?", "Are you sure to call this phone!", "Yes", "No");
        }
    }
}
