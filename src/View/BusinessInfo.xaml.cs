/*
 * The free listing form: a business fills in its details, picks its township and category, and
 * Submit sends them as a BizInfo; the answer's id is shown and the page goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Model;
using TelmeNo.Repositories;

namespace TelmeNo.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessInfo : ContentPage
    {
        /// <summary>
        /// The first two fill the township and category pickers; the third sends the finished form.
        /// </summary>
        TownshipRepository tspRepository = new TownshipRepository();
        CategoryRepository catRepository = new CategoryRepository();
        FreeListingRepository listingRepository = new FreeListingRepository();

        public BusinessInfo()
        {
            InitializeComponent();
            // An async void call that is not awaited, so the constructor returns before the
            // pickers get their items, and they stay empty until both answers arrive.
            BindPickers();
        }

        private async void BindPickers()
        {
            // The two lists are fetched one after the other; the category request starts only
            // after the townships have arrived.
            pickerTownship.ItemsSource = (await tspRepository.GetAllTownshipsAsyncApi("")).ToList();
            pickerCategory.ItemsSource = (await catRepository.GetAllCategoryAsyncApi("")).ToList();
        }

        async void OnSubmitClicked(object sender, EventArgs e)
        {
            // Name and phones are the only required fields; if both are blank, the alert reads
            // "Please fill in Business Name and Phones."
            var missing = new List<string>();
            if (string.IsNullOrWhiteSpace(entName.Text))
                missing.Add("Business Name");
            if (string.IsNullOrWhiteSpace(entPhones.Text))
                missing.Add("Phones");
            if (missing.Count > 0)
            {
                await DisplayAlert("Required", "Please fill in " + string.Join(" and ", missing) + ".", "OK");
                return;
            }
            // This check runs after validation, so an offline user with blank fields sees the
            // missing-field alert first.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
                return;
            }

            // A picker with nothing chosen gives null here, and the ?. operators then send null
            // ids and names instead of failing.
            var township = pickerTownship.SelectedItem as Township;
            var category = pickerCategory.SelectedItem as Category;
            var info = new BizInfo
            {
                business_name = entName.Text,
                business_name_mm = entNameMyanmar.Text,
                business_name_mm3 = entNameMyanmar3.Text,
                phones = entPhones.Text,
                emails = entEmails.Text,
                website = entWebsite.Text,
                address = entAddress.Text,
                township_id = township?.Township_ID,
                township = township?.Name,
                category_id = category?.Category_ID,
                category_name = category?.Name,
                postalcode = entPostalCode.Text,
                contact_person = entContactPerson.Text,
                contact_phones = entContactPhones.Text,
                contact_email = entContactEmail.Text,
                user_platform = Device.RuntimePlatform
            };

            // A null result means the post failed; the repository's StatusMessage is not shown to
            // the user.
            var result = await listingRepository.PostFreeListing(info);
            if (result == null)
            {
                await DisplayAlert("Sorry", "Your listing could not be sent. Please try again.", "OK");
                return;
            }
            await DisplayAlert("Thank you", "Your listing has been sent. Listing ID: " + result.id, "OK");
            // The page leaves the navigation stack only after the user dismisses the thank-you
            // alert.
            await Navigation.PopAsync();
        }
    }
}
