/*
 * Drives the app through text commands on a Session and checks the screens it draws, the links it
 * opens, the listing the API receives and the rows the background sync writes to SQLite. Each
 * Session.Do call takes one or more phone commands and returns the screen text they produced, so
 * assertions match exact label, image and row lines. Dropping makes requests to the given paths
 * fail only while its block runs, so one test can show a failed send and then a good one. Being in
 * the "app" collection, these tests never run in parallel with the other classes of that
 * collection.
 */
using SQLite;
using TelmeNo.Api;
using TelmeNo.Model;
using Xunit;

namespace TelmeNo.Tests
{
    /// <summary>The business page with its photo viewers, the free listing form and the
    /// background sync.</summary>
    [Collection("app")]
    public class BusinessPagesTests
    {
        [Fact]
        public void BusinessPageShowsTheBusinessAndItsPhotos()
        {
            using var session = new Session();
            // Opens the Hotels category and then its first row, Golden Hotel, which fills every
            // field, so the whole page can be checked in order.
            var page = session.Do("tap Hotels", "row 1");
            Assert.Contains("== Hotels ==\nimage: http://img.example/golden.png\nlabel: Golden Hotel\nlabel: ေရႊဟိုတယ္\nlabel: Hotels, Restaurants\n"
                + "label: No. 5, Inya Road, Bahan Tsp, Yangon.\nlabel: 01-555101, 09-555102\nlabel: stay@golden.example, desk@golden.example\n"
                + "label: www.golden.example\nlabel: https://facebook.example/goldenhotel\nlabel: A quiet hotel by Inya Lake.\n"
                + "label: Products and Services: Rooms, meetings, airport pick-up\nlabel: Specialization: Lake view\n"
                + "label: Mon 06:00 - 22:00\nlabel: Sun 08:00 - 20:00 Brunch\nlabel: Map: Golden Hotel\nlabel: Video: http://video.example/golden\n"
                + "image: http://img.example/golden-1.jpg\nimage: http://img.example/golden-2.jpg\nbutton: Photos\n", page);
            // Tapping the phone label dials the first number with its dash removed: 01-555101
            // becomes tel:01555101, and the second number is not used.
            Assert.Contains("[open] tel:01555101\n", session.Do("tap 01-555101"));
            Assert.Contains("[open] mailto:stay@golden.example?subject=&body=\n", session.Do("tap stay@"));
            Assert.Contains("[open] http://www.golden.example/\n", session.Do("tap www.golden"));
            Assert.Contains("[open] http://facebook.example/goldenhotel\n", session.Do("tap facebook"));
            // The map label opens a geo URI built from the business's coordinates, not from the
            // name it shows.
            Assert.Contains("[open] geo:16.8123,96.1567\n", session.Do("tap Map:"));
            Assert.Contains("[open] http://video.example/golden\n", session.Do("tap Video:"));

            // Tapping a photo opens the viewer, and its output starts with the tapped photo,
            // golden-2, before the two photos in order.
            var viewer = session.Do("tap golden-2");
            Assert.Contains("image: http://img.example/golden-2.jpg\nimage: http://img.example/golden-1.jpg\nimage: http://img.example/golden-2.jpg\n", viewer);
            // Pinch 2 marks the current photo as zoomed with the x2 suffix; after tapping golden-1
            // that photo shows the x2 mark.
            Assert.Contains("image: http://img.example/golden-2.jpg x2\n", session.Do("pinch 2"));
            Assert.Contains("image: http://img.example/golden-1.jpg x2\nimage: http://img.example/golden-1.jpg\n", session.Do("tap golden-1"));

            // The Photos button on the business page lists each photo as its own row.
            var list = session.Do("back", "tap Photos");
            Assert.Contains("row 1:  [http://img.example/golden-1.jpg]\nrow 2:  [http://img.example/golden-2.jpg]\n", list);

            // Royal Hotel, the second row, has no photos, map, website or video, so those lines
            // and the Photos button must be missing, not shown blank.
            var plain = session.Do("back", "back", "row 2");
            Assert.Contains("label: Royal Hotel\nlabel: Hotels\nlabel: No. 10, Royal Street, Bahan Tsp, Yangon.\nlabel: 01-550200\n", plain);
            foreach (var absent in new[] { "image: http", "Photos", "Map:", "www", "Video:" })
                Assert.DoesNotContain(absent, plain);
        }

        [Fact]
        public void FreeListingSendsTheFormAndRefusesAnEmptyName()
        {
            using var session = new Session();
            // Phone and address are entered by field number before any name, so the first Submit
            // meets only the empty Business Name.
            session.Do("tap Add your business", "enter 4 09-777", "enter 7 No. 9, Bo Aung Kyaw Street");
            var refused = session.Do("tap Submit");
            Assert.Contains("[alert] Required: Please fill in Business Name. (OK)", refused);
            Assert.Contains("== Free Listing ==", session.Do("answer OK"));

            // Listings counts what the API has received; reading it here shows that the offline
            // and failed sends add nothing.
            var before = ApiStandIn.Listings.Count;
            // The two picks become the Latha township and the Restaurants category checked below;
            // offline switches the network off, so Submit stops at the network check.
            session.Do("enter 1 Tea Corner", "enter 5 tea@corner.example", "pick 1 3", "pick 2 7", "offline");
            Assert.Contains("[alert] Information: Network is unavailable.", session.Do("tap Submit"));
            Assert.Equal(before, ApiStandIn.Listings.Count);

            // Every request fails inside this block, so the online Submit gets the sorry alert
            // and, after OK, the form still holds its entries.
            new Dropping("/").While(() =>
            {
                var failed = session.Do("answer OK", "online", "tap Submit");
                Assert.Contains("[alert] Sorry: Your listing could not be sent. Please try again. (OK)", failed);
                Assert.Contains("entry 1: Tea Corner", session.Do("answer OK"));
            });
            Assert.Equal(before, ApiStandIn.Listings.Count);

            // With requests working again the same form is sent; the alert gives the new listing's
            // ID, one more than the count taken before.
            var thanks = session.Do("tap Submit");
            Assert.Contains("[alert] Thank you: Your listing has been sent. Listing ID: " + (before + 1) + " (OK)", thanks);
            var listing = ApiStandIn.Listings.Last();
            Assert.Equal("Tea Corner", (string)listing["business_name"]);
            Assert.Equal("09-777", (string)listing["phones"]);
            Assert.Equal("tea@corner.example", (string)listing["emails"]);
            Assert.Equal("No. 9, Bo Aung Kyaw Street", (string)listing["address"]);
            // The picked township and category are each sent both as an ID and as a name.
            Assert.Equal("1b2c3d4e-5f6a-4b7c-8d9e-0f1a2b3c4d03", (string)listing["township_id"]);
            Assert.Equal("Latha", (string)listing["township"]);
            Assert.Equal("0b7e3c52-6f1d-4a8e-9c1a-3d2f5e7a9b10", (string)listing["category_id"]);
            Assert.Equal("Restaurants", (string)listing["category_name"]);
            Assert.Equal("Android", (string)listing["user_platform"]);
            Assert.Contains("== Home ==", session.Do("answer OK"));
        }

        [Fact]
        public void SyncFillsTheDatabaseOnceAndMovesOn()
        {
            // The first session syncs into a new folder; a second session then reopens that
            // folder, and Check sees the same counts, so a repeat sync adds no duplicate rows.
            string folder;
            using (var first = new Session())
                folder = first.Folder;
            Check();
            using (new Session(folder: folder))
            {
            }
            Check();

            // A sync whose counts or pages fail keeps its place, so that the next one brings them all.
            foreach (var failing in new[] { new[] { "/modifiedcount/", "/cats-count/" }, new[] { "/modifieddate/", "/cats/" } })
            {
                // Each round syncs a fresh folder while the count requests or the page requests
                // fail, then reopens it with requests working, after which Check must find all the
                // data.
                new Dropping(failing).While(() =>
                {
                    using (var cut = new Session())
                        folder = cut.Folder;
                });
                using (new Session(folder: folder))
                {
                }
                Check();
            }

            // Reads the database file directly: ten businesses and eleven categories, with rich
            // fields stored as JSON text holding a Code and a Value.
            void Check()
            {
                using var db = new SQLiteConnection(Path.Combine(folder, "Directory.db3"));
                Assert.Equal(10, db.ExecuteScalar<int>("SELECT count(*) FROM Businesses"));
                Assert.Equal(11, db.ExecuteScalar<int>("SELECT count(*) FROM BusinessCategory"));
                var golden = db.Get<Businesses>(1);
                Assert.Equal("Bahan", golden.Township);
                Assert.StartsWith("{\"Code\":\"A002\",\"Value\":[{\"src\":\"http://img.example/golden-1.jpg\"", golden.Photos);
                Assert.EndsWith("}", golden.Photos);
                Assert.Contains("\"Remark\":\"Brunch\"", golden.WorkingHour);
                Assert.Contains("www.golden.example", golden.Website);
                Assert.Equal("{\"Code\":\"A014\",\"Value\":\"A quiet hotel by Inya Lake.\"}", golden.BusinessProfile);
                // A business without photos, row 2, stores an empty string rather than JSON.
                Assert.Equal("", db.Get<Businesses>(2).Photos);
                Assert.Equal(1, db.Get<BusinessCategory>(11).Main);
                Assert.Equal("0b7e3c52-6f1d-4a8e-9c1a-3d2f5e7a9b10", db.Get<BusinessCategory>(12).Category_ID);
                // Dates are kept as yyyy-MM-dd strings, where ordinal order is date order, so each
                // sync record's range must include today.
                var today = DateTime.Now.ToString("yyyy-MM-dd");
                foreach (var sync in db.Table<BackgroundSync>().ToList())
                {
                    Assert.True(string.CompareOrdinal(sync.FromDate, today) <= 0 && string.CompareOrdinal(sync.ToDate, today) >= 0, sync.FromDate + " " + sync.ToDate);
                }
            }
        }
    }
}
