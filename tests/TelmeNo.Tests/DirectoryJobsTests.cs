/*
 * Drives the app's screens through a Session and asserts on the text and the number of rows they
 * show. Home-search tests leave the category, township and brand pickers on their "All" choices,
 * and the version test clears LATEST_APP_VERSION in a finally block, since later sessions would
 * otherwise start with different state.
 */
using TelmeNo.Repositories;
using Xunit;

namespace TelmeNo.Tests
{
    /// <summary>The jobs that read the web APIs: the version check, the searches, the lists, the
    /// listing buttons, My Yangon and the exchange rates.</summary>
    [Collection("app")]
    public class DirectoryJobsTests
    {
        /// <summary>
        /// Counts lines starting with "row ", the list rows of a screen: "row 1: a\nlabel: b\nrow
        /// 2: c" gives 2.
        /// </summary>
        static int Rows(string screen) => screen.Split('\n').Count(l => l.StartsWith("row "));

        [Fact]
        public void VersionCheckAsksOnlyWhenTheLatestDiffers()
        {
            // With LATEST_APP_VERSION unset, start-up shows no alert.
            using (var same = new Session())
                Assert.DoesNotContain("[alert]", same.Start);

            // A different latest version makes the next session ask to update at start-up.
            Environment.SetEnvironmentVariable("LATEST_APP_VERSION", "1.1.0");
            try
            {
                using var session = new Session();
                Assert.Contains("[alert] New Version Available !: Update your current version ? (Update / Cancel)", session.Start);
                Assert.Contains("[open] https://play.google.com/store/apps/details?id=com.example.directory.release", session.Do("answer Update"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LATEST_APP_VERSION", null);
            }
        }

        [Fact]
        public void HomeSearchUsesTheChosenCategoryTownshipAndBrand()
        {
            using var session = new Session();
            var categories = session.Do("tap All Categories");
            Assert.Contains("row 1: All Categories\nrow 2: Fashion Shops", categories);
            // Typing in a picker filters its rows; "car" leaves one category, which "row 1" then
            // chooses.
            Assert.Equal(1, Rows(session.Do("type car")));
            session.Do("row 1");
            Assert.Equal(1, Rows(session.Do("tap All Townships", "type ba")));
            session.Do("row 1");
            var brands = session.Do("tap All Brands", "type Toy");
            Assert.Contains("row 1: Toyota\n", brands);
            var home = session.Do("row 1");
            Assert.Contains("label: Car Servicing\nlabel: Where\nlabel: Bahan\nlabel: Brand\nlabel: Toyota\n", home);

            // The search uses all three choices, so only Bahan Auto Care matches, and call_now
            // dials its number without the dashes.
            var found = session.Do("search");
            Assert.Contains("== Car Servicing ==\nrow 1: Bahan Auto Care | Car Servicing | No. 31, Kaba Aye Road | Bahan Tsp, Yangon. | 09-555310", found);
            Assert.Equal(1, Rows(found));
            Assert.Contains("[open] tel:09555310", session.Do("row 1 call_now"));
            // Typing zzz on the results page narrows the same search to nothing and shows the
            // empty-result label.
            Assert.Contains("label: No record found!", session.Do("back", "type zzz", "search"));

            // Back to all categories, townships and brands, which the later tests expect.
            var all = session.Do("back", "tap Car Servicing", "row 1", "tap Bahan", "row 1", "tap Toyota", "row 1");
            Assert.Contains("label: All Categories\nlabel: Where\nlabel: All Townships\nlabel: Brand\nlabel: All Brands\n", all);
            // With every picker back on All, the heading reads Search Result, and text with an
            // apostrophe still finds Daw Mya's Kitchen.
            var apostrophe = session.Do("type Mya's", "search");
            Assert.Contains("== Search Result ==\nrow 1: Daw Mya's Kitchen | Restaurants", apostrophe);
        }

        [Fact]
        public void SearchPagesTwentyAtATime()
        {
            using var session = new Session();
            session.Do("tap All Categories", "type Hotels", "row 1");
            // A page holds at most 20 rows; the Hotels list has 22, so one scroll loads the other
            // 2.
            var first = session.Do("search");
            Assert.Contains("== Hotels ==", first);
            Assert.Equal(20, Rows(first));
            var more = session.Do("scroll");
            Assert.Equal(22, Rows(more));
            Assert.Contains("row 22: Park Hotel | Hotels | No. 30, Park Street | Bahan Tsp, Yangon. | 01-550220", more);
            // Puts the category back to All Categories for the later tests.
            Assert.Contains("label: All Categories", session.Do("back", "tap Hotels", "row 1"));
        }

        [Fact]
        public void HomeTileListsItsCategoryAndItsSearchNarrows()
        {
            using var session = new Session();
            var hotels = session.Do("tap hotels.png");
            Assert.Contains("== Hotels ==\nsearch: [Search Everything U Need]\nrow 1: Golden Hotel | Hotels | No. 5, Inya Road | Bahan Tsp, Yangon. | 01-555101, 09-555102", hotels);
            Assert.Equal(20, Rows(hotels));
            var jade = session.Do("type jade", "search");
            Assert.Equal(1, Rows(jade));
            Assert.Contains("row 1: Jade Hotel", jade);
            // An ampersand in the text still finds Star B&B as the only row.
            var ampersand = session.Do("type B&B", "search");
            Assert.Equal(1, Rows(ampersand));
            Assert.Contains("row 1: Star B&B", ampersand);
            // Typing nothing brings back the first page of 20, and scrolling still adds the last
            // 2.
            Assert.Equal(20, Rows(session.Do("type")));
            Assert.Equal(22, Rows(session.Do("scroll")));
            Assert.Contains("label: No record found!", session.Do("type zzz", "search"));
        }

        [Fact]
        public void ListingButtonsOpenTheFirstAddressAndShowOnlyWhereThereIsOne()
        {
            using var session = new Session();
            var hotels = session.Do("tap Hotels");
            // The bracketed items are each row's image and buttons: Golden Hotel has its own logo
            // and call, web, Facebook and mail buttons, while Royal Hotel shows guide_logo.jpg and
            // a call button only.
            Assert.Contains("row 1: Golden Hotel | Hotels | No. 5, Inya Road | Bahan Tsp, Yangon. | 01-555101, 09-555102 [http://img.example/golden.png, call_now.png, web.png, fb.png, mail.png]", hotels);
            Assert.Contains("row 2: Royal Hotel | Hotels | No. 10, Royal Street | Bahan Tsp, Yangon. | 01-550200 [guide_logo.jpg, call_now.png]", hotels);
            // Each button opens the first entry of its list, as on the business page.
            Assert.Contains("[open] tel:01555101\n", session.Do("row 1 call_now"));
            Assert.Contains("[open] http://www.golden.example/\n", session.Do("row 1 web.png"));
            Assert.Contains("[open] http://facebook.example/goldenhotel\n", session.Do("row 1 fb.png"));
            Assert.Contains("[open] mailto:stay@golden.example?subject=&body=\n", session.Do("row 1 mail.png"));
            // Empty lists, or an address that is null, show no button.
            Assert.Contains("row 2: Speed Motors | Car Servicing | No. 32, Pyay Road | Mayangone Tsp, Yangon. | 09-555320 [guide_logo.jpg, call_now.png]\n", session.Do("back", "tap car_servicing"));
        }

        [Fact]
        public void CategoriesTabNarrowsAndOpensTheCategory()
        {
            using var session = new Session();
            // The Categories tab shows 8 rows; typing "ho" keeps Fashion Shops and Hotels, and
            // tapping one opens its first 20 businesses.
            Assert.Equal(8, Rows(session.Do("tab 2")));
            var narrowed = session.Do("type ho");
            Assert.Contains("row 1: Fashion Shops\nrow 2: Hotels\n", narrowed);
            Assert.Equal(2, Rows(narrowed));
            var list = session.Do("tap Hotels");
            Assert.Contains("== Hotels ==", list);
            Assert.Equal(20, Rows(list));
        }

        [Fact]
        public void MyYangonListsWhatRunsAndGoesBackWhenNothingDoes()
        {
            using var session = new Session();
            session.Do("tab 3");
            var events = session.Do("tap my_yangon_event");
            // Each event row gives its name, its time range written out in full, its township and
            // its image.
            Assert.Contains("== Events ==\nrow 1: Yangon Jazz Night | From January 10, 2026 07:00 PM until December 31, 2029 11:00 PM | Bahan [http://www.directory.example/components/com_rseventspro/assets/images/events/jazz.jpg]", events);
            Assert.Equal(2, Rows(events));
            var promotions = session.Do("back", "tap my_yangon_promos");
            Assert.Contains("== Promotions ==\nrow 1: Half Price Rooms", promotions);
            Assert.Equal(1, Rows(promotions));
            var movies = session.Do("back", "tap my_yangon_flim");
            // The movies list comes back empty, so an alert replaces the list and OK goes back to
            // My Yangon.
            Assert.Contains("[alert] Movies: Currently, there is no movies. Please check back later. (OK)", movies);
            Assert.Contains("== My Yangon ==", session.Do("answer OK"));
            // When the events request fails, the page shows the same no-events alert as an empty
            // list and no error line.
            new Dropping("/events/").While(() =>
            {
                var failed = session.Do("tap my_yangon_event");
                Assert.DoesNotContain("[error]", failed);
                Assert.Contains("[alert] Events: Currently, there is no events. Please check back later. (OK)", failed);
            });
        }

        [Fact]
        public async Task ExchangeRatesComeFromTheApi()
        {
            using var session = new Session();
            // The repository is called directly rather than through a screen; rates arrive as
            // formatted strings, and GBP, which the API gives no value for, is null.
            var result = await new ExchangeRateRepository().GetLatestCER_FromAPI();
            Assert.Equal("2,100.0", result.rates.USD);
            Assert.Equal("64.12", result.rates.THB);
            Assert.Null(result.rates.GBP);
        }
    }
}
