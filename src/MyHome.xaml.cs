/*
 * Home search page. On construction it starts a version check against the server and a refresh of
 * business ads, and it wires taps on the category, township and brand entries to open list pages.
 * The search filters are kept in string fields. These are set either by the pickers' selection
 * handlers or, each time the page appears, from the static CategoryPopupModel, TownshipPopupModel
 * and BrandPopupModel values. The search button sends the typed text and these filters to
 * SearchPage. The fixed shortcut tiles open BusinessListPage with a category ID and title written
 * in the code. Each navigation handler first checks connectivity and shows the ConnectionModel
 * alert when offline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelmeNo.Model;
using TelmeNo.Repositories;
using TelmeNo.View;
using TelmeNo.Contracts;
using Plugin.Connectivity;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelmeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyHome : ContentPage
    {
        private int timeInterval = 3000;
        private DateTime lastDateTime = DateTime.Now;

        private BizAdsNewRespository vBizAdsNewRespository = new BizAdsNewRespository();

        // Other variables
        string cat_selected, name_searched, township_selected,brand_selected,selected_cat_name;

        /// <summary>
        /// These repositories are read only by BindPicker to fill the category and township
        /// pickers.
        /// </summary>
        CategoryRepository catRepository = new CategoryRepository();
        TownshipRepository townshipRepository = new TownshipRepository();

        public MyHome()
        {
            InitializeComponent();

            // Both calls are async void, so the constructor does not wait for them. The gesture
            // wiring below runs while the network requests are still pending.
            CheckVersion();
            CheckUpdatedAds();

            //If Category Entry is clicked, Invoke Method : catEntry_Focused
            var tapGestureCat = new TapGestureRecognizer();
            // The Entry fields are opened through tap gestures rather than keyboard focus, so a
            // tap pushes a list page instead of starting text input.
            tapGestureCat.Command = new Command(() =>
            {
                catEntry_Focused();
            });

            catEntry.GestureRecognizers.Add(tapGestureCat);

            //If Township Entry is clicked, Invoke Method : tspEntry_Focused
            var tapGestureTsp = new TapGestureRecognizer();
            tapGestureTsp.Command = new Command(() =>
            {
                tspEntry_Focused();
            });

            tspEntry.GestureRecognizers.Add(tapGestureTsp);

            //If Brand Entry is clicked, Invoke Method : bEntry_Focused
            var tapGestureBrand = new TapGestureRecognizer();
            tapGestureBrand.Command = new Command(() =>
            {
                bEntry_Focused();
            });

            bEntry.GestureRecognizers.Add(tapGestureBrand);
        }

        /// <summary>
        /// This method uses its own repository instance rather than the vBizAdsNewRespository
        /// field. The await only orders work inside this method, not relative to the constructor.
        /// </summary>
        private async void CheckUpdatedAds()
        {
            var vUpdatedBizRepository = new BizAdsNewRespository();
            await vUpdatedBizRepository.UpdateBusinessByAPI();
        }

        private async void CheckVersion()
        {

            // When offline, the free listing button is hidden and the version check is skipped
            // entirely, so no update prompt can appear.
            if (CrossConnectivity.Current.IsConnected)
            {
                btnFreeListing.IsVisible = true;

                var versionRepository = new VersionRepository();
                // The server version is fetched first, because the comparison below needs it.
                YDVersion response = await versionRepository.GetVersion();

                var appVersionProvider = DependencyService.Get<IAppVersionProvider>();

                var appUrl = "";
                // Picks the store page matching the running platform. Any platform other than iOS
                // and Android falls back to the web page.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        appUrl = @"https://itunes.apple.com/us/app/business-directory-app/id0000000000?mt=8";
                        break;
                    case Device.Android:
                        appUrl = @"https://play.google.com/store/apps/details?id=com.example.directory.release";
                        break;
                    default:
                        appUrl = @"http://www.directory.example/en/mobile-app.html#";
                        break;
                }

                // The comparison runs only when the server returned a non-empty version string.
                if (!string.IsNullOrEmpty(response.Version))
                {
                    // This is a plain string comparison after upper-casing and trimming, not an
                    // ordered version check. For example, "1.2 " and "1.2" count as equal, while
                    // "1.3" and "1.2" differ. The prompt therefore appears for any difference, in
                    // either direction.
                    if (appVersionProvider.AppVersion.ToUpper().Trim() != response.Version.ToUpper().Trim())
                    {
                        // The alert is marshalled onto the UI thread and shown on the
                        // application's MainPage, not necessarily on this page.
                        Device.BeginInvokeOnMainThread(async () => {

                            if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("New Version Available !", "Update your current version ?", "Update", "Cancel"))
                            {
                                // If the user accepts, the store link is opened and this page is
                                // then popped from the navigation stack.
                                OnBackButtonPressed();
                                Device.OpenUri(new Uri(appUrl));
                                await Navigation.PopAsync();
                            }
                        });
                    }
                }
            }
            else
            {
                btnFreeListing.IsVisible = false;
                await DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }


        }

        /// <summary>
        /// Loads categories and townships and inserts an "All" entry with ID "0" at the start of
        /// each list. Index 0 then stands for "no filter" in the SelectedIndexChanged handlers.
        /// </summary>
        private async void BindPicker()
        {
            IEnumerable<Categories> categories = await catRepository.GetAllCategoryAsync();

            pickerCat.ItemsSource = categories.ToList();

            List<Categories> cats = categories.ToList();

            //Insert or Add data to cat list
            cats.Insert(0, new Categories
            {
                Category_ID = "0",
                Name = "All Categories",
                Name_Myanmar = "",
                Name_Myanmar3 = ""
            });

            // The second assignment replaces the list set above, so the picker shows the list that
            // includes the "All Categories" entry at index 0.
            pickerCat.ItemsSource = cats;
            pickerCat.SelectedIndex = 0;

            //Bind Township
            IEnumerable<Townships> townships = await townshipRepository.GetAllTownshipAsync();
            List<Townships> tspList = townships.ToList();
            tspList.Insert(0, new Townships
            {
                Township_ID = "0",
                Name = "All Townships",
                Name_Myanmar = "",
                Name_Myanmar3 = ""

            });
            pickerTownship.ItemsSource = tspList;
            pickerTownship.SelectedIndex = 0;
        }

        /// <summary>
        /// Resetting to -1 fires SelectedIndexChanged, which ignores -1. As a result, cat_selected
        /// and selected_cat_name keep their previous values.
        /// </summary>
        void pickerCat_Cancel(object sender, EventArgs e)
        {
            var catPicker = sender as Picker;
            catPicker.SelectedIndex = -1;
        }

        /// <summary>
        /// Index 0 (the "All Categories" entry) clears cat_selected to null, and any other index
        /// stores that item's Category_ID. The name is stored in both cases, so index 0 gives
        /// selected_cat_name = "All Categories".
        /// </summary>
        void pickerCat_SelectedIndexChanged(object sender, EventArgs e)
        {
            var catPicker = sender as Picker;
            var selectedIndex = catPicker.SelectedIndex;

            if (selectedIndex != -1)
            {
                var vSelectedCategories = ((Categories)catPicker.SelectedItem);
                if (selectedIndex == 0)
                {
                    cat_selected = null;
                }
                else
                {
                    cat_selected = vSelectedCategories.Category_ID;
                }
                selected_cat_name = vSelectedCategories.Name;

            }
        }

        /// <summary>
        /// Runs each time the page becomes visible, including when the list pages pushed by the
        /// entry taps are popped. It overwrites any filter set by the pickers with the static popup
        /// values.
        /// </summary>
        protected override void OnAppearing()
        {


            //popup category
            selected_cat_name = CategoryPopupModel.selectedCategoryName;
            catEntry.Text = CategoryPopupModel.selectedCategoryName;
            // An ID of "0" means "all" and maps to an empty string here, whereas the picker
            // handlers use null for the same case. SearchPage can therefore receive either value.
            if (CategoryPopupModel.selectedCategoryID == "0")
            {
                cat_selected = "";
            }
            else
            {
                cat_selected = CategoryPopupModel.selectedCategoryID;
            }


            //tspEntry
            tspEntry.Text = TownshipPopupModel.selectedTownshipName;
            if (TownshipPopupModel.selectedTownshipID == "0")
            {
                township_selected = "";
            }
            else
            {
                township_selected = TownshipPopupModel.selectedTownshipID;
            }

            //popup Brand
            bEntry.Text = BrandPopupModel.selectedBrandName;
            // For brand, brand_selected is set to the brand's name rather than its ID, and ID "0"
            // maps to an empty string.
            if(BrandPopupModel.selectedBrandID  == "0")
            {
                brand_selected = "";
            }
            else
            {
                brand_selected = BrandPopupModel.selectedBrandName;
            }

        }

        /// <summary>
        /// Mirrors the category picker: index 0 ("All Townships") sets township_selected to null,
        /// and any other index stores that Township_ID. An index of -1 is ignored.
        /// </summary>
        void pickerTownship_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tspPicker = sender as Picker;
            var selectedIndex = tspPicker.SelectedIndex;

            if (selectedIndex != -1)
            {
                var vSelectedTownship = ((Townships)tspPicker.SelectedItem);
                if (selectedIndex == 0)
                {
                    township_selected = null;
                }
                else
                {
                    township_selected = vSelectedTownship.Township_ID;
                }

            }
        }

        /// <summary>
        /// PushAsync is not awaited, so the handler returns before the BusinessInfo page has
        /// finished opening.
        /// </summary>
        void FreeListing_FreeListingPressed(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                var listingPage = new BusinessInfo();
                Navigation.PushAsync(listingPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }

        /// <summary>
        /// The search text is read at the moment the button is pressed. The filters are passed as
        /// they currently stand, which may be null, empty, or an ID depending on which path set
        /// them last.
        /// </summary>
        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                name_searched = this.searchBar.Text;
                var searchPage = new SearchPage(name_searched, 0, cat_selected, township_selected,brand_selected,selected_cat_name);
                Navigation.PushAsync(searchPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }

        //With Cat Id
        void OnTapFashion(object sender, EventArgs e)
        {
            // The category ID and display title are fixed in code. The other tile handlers below
            // differ only in these two arguments.
            if (CrossConnectivity.Current.IsConnected)
            {
                var bizList = new BusinessListPage("c1ea4f1b-3fe8-43f2-b697-dc17582399d3","Fashion Shops");
                Navigation.PushAsync(bizList);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }

        }

        void OnTapBeauty(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Like OnTapFashion, opens a business list for a fixed category ID with the title
                // "Beauty Parlours".
                var bizList = new BusinessListPage("5295f581-115b-44c6-85d8-26c0da5e4e45","Beauty Parlours");
                Navigation.PushAsync(bizList);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }

        }

        void OnTapHotel(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Opens the fixed category list titled "Hotels".
                var bizList = new BusinessListPage("89428f54-8d4b-4b97-b2d9-add7e0f3a991","Hotels");
                Navigation.PushAsync(bizList);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }

        }

        void OnTapExport(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Opens the fixed category list titled "Export & Import Companies".
                var bizList = new BusinessListPage("f89081ea-6ecb-46a1-a90a-63a7570e3595","Export & Import Companies");
                Navigation.PushAsync(bizList);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }

        }

        void OnTapConstruction(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Opens the fixed category list titled "Construction Services".
                var bizList = new BusinessListPage("ca9381c7-0379-4a72-80df-270287954164","Construction Services");
                Navigation.PushAsync(bizList);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }

        }

        void OnTapCarServicing(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Opens the fixed category list titled "Car Servicings".
                var bizList = new BusinessListPage("a043fef2-d70d-45a7-86eb-e9ba08158b34","Car Servicings");
                Navigation.PushAsync(bizList);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }

        }

        //If Category's Entry Field is Clicked, Popup categories
        void catEntry_Focused()
        {
            // Nothing is returned from CategoriesList. When this page reappears, OnAppearing reads
            // the choice from CategoryPopupModel.
            if (CrossConnectivity.Current.IsConnected)
            {
                var catsListPage = new CategoriesList();
                Navigation.PushAsync(catsListPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }

        //If Township's Entry Field is Clicked, Popup Townships
        void tspEntry_Focused()
        {
            // The township choice comes back the same way, through TownshipPopupModel in
            // OnAppearing.
            if (CrossConnectivity.Current.IsConnected)
            {
                var tspListPage = new TownshipsList();
                Navigation.PushAsync(tspListPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }

        //If Brand Entry's Entry Field is Clicked, Popup Brands
        void bEntry_Focused()
        {
            // The brand choice comes back through BrandPopupModel, which OnAppearing copies into
            // bEntry and brand_selected.
            if (CrossConnectivity.Current.IsConnected)
            {
                var brandsListPage = new BrandList();
                Navigation.PushAsync(brandsListPage);
            }
            else
            {
                DisplayAlert(ConnectionModel.Title, ConnectionModel.Message, ConnectionModel.Cancel);
            }
        }
    }
}
