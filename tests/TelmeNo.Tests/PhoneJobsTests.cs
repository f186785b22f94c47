using Xunit;

namespace TelmeNo.Tests
{
    /// <summary>The jobs that need no web API: the start, the menu's pages, the emergency tab and
    /// the offline alerts.</summary>
    [Collection("app")]
    public class PhoneJobsTests
    {
        /// <summary>
        /// The offline alert line is matched whole, so any change to its wording or its "(OK)"
        /// button list fails every offline check.
        /// </summary>
        const string Offline = "[alert] Information: Network is unavailable. Please check your internet connection. (OK)";

        [Fact]
        public void StartShowsTheHomeTabsAndTheMenu()
        {
            using var session = new Session();
            // The asterisk marks the selected tab, and StartsWith pins the heading and tab row as
            // the screen's first two lines.
            Assert.StartsWith("== Home ==\ntabs: Home* | Categories | My Yangon | Emergency\n", session.Start);
            Assert.Contains("button:  Add your business listing in here!", session.Start);
            var menu = session.Do("menu");
            Assert.Contains("row 1: About Us\nrow 2: Contact Us\n", menu);
        }

        [Fact]
        public void AboutUsAndContactUsOpenTheirLinksAndDial()
        {
            using var session = new Session();
            // The screen that Do returns begins with the typed command after "> ", followed
            // directly by the page it opened.
            Assert.StartsWith("> menu 1\n== About Us ==", session.Do("menu 1"));
            Assert.Contains("[open] http://www.mmrdrs.example/", session.Do("tap mmrdrs"));
            Assert.Contains("== Home ==", session.Do("back"));

            Assert.Contains("== Contact Us ==", session.Do("menu 2"));
            // Tapping a number raises a phone permission prompt, and the dial shows only after
            // "allow".
            Assert.Contains("[permission] Phone: allow or deny", session.Do("tap 09-555010000"));
            Assert.Contains("[dial] 09555010000", session.Do("allow"));
            Assert.Contains("[open] http://www.listings.example/en/", session.Do("tap www.listings"));
            Assert.Contains("== Home ==", session.Do("back"));
        }

        [Fact]
        public void EmergencyAsksThenDialsOnlyOnYes()
        {
            using var session = new Session();
            // Do returns only the last screen, so this pair just reaches the permission prompt
            // that is answered next.
            session.Do("tab 4", "tap Police Station");
            var asked = session.Do("allow");
            Assert.Contains("[alert] Question?: Are you sure want to call this Police Station phone! (Yes / No)", asked);
            Assert.Contains("[dial] 199", session.Do("answer Yes"));

            // Permission was already granted in this session, so the later taps go straight to the
            // question alert.
            session.Do("tap Fire Station");
            Assert.DoesNotContain("[dial]", session.Do("answer No"));
            session.Do("tap Ambulance");
            // A lowercase "yes" also dials.
            Assert.Contains("[dial] 192", session.Do("answer yes"));
            // This entry opens a tel: link instead of asking and dialing.
            Assert.Contains("[open] tel:09400000000", session.Do("tap Everything U Need"));
        }

        [Fact]
        public void EmergencyDeniedShowsPermissionDenied()
        {
            using var session = new Session();
            session.Do("tab 4", "tap Fire Station");
            var denied = session.Do("deny");
            Assert.Contains("[alert] Permission Denied: Cannot call this number, try again. (OK)", denied);
            Assert.DoesNotContain("[dial]", denied);
        }

        [Fact]
        public void OfflineEveryWayOutShowsTheNetworkAlert()
        {
            using var session = new Session();
            // Switches a running session offline, unlike Session(offline: true), which starts the
            // app offline.
            session.Do("offline");
            // Each of these leaves the user on Home with the alert, which is dismissed before the
            // next tap.
            foreach (var tap in new[] { "tap fashion_shop", "search", "tap All Categories", "tap All Townships", "tap All Brands", "tap Add your business" })
            {
                var screen = session.Do(tap);
                Assert.Contains("== Home ==", screen);
                Assert.Contains(Offline, screen);
                session.Do("answer OK");
            }
            Assert.Contains(Offline, session.Do("tab 2"));
            session.Do("answer OK");
            Assert.Contains(Offline, session.Do("tab 3"));
            session.Do("answer OK");
            // Unlike the others, this tile opens its own page and shows the alert there.
            var tile = session.Do("tap my_yangon_event");
            Assert.Contains("== My Yangon ==", tile);
            Assert.Contains(Offline, tile);
        }

        [Fact]
        public void StartedOfflineHomeAlertsAndHidesTheFreeListing()
        {
            using var session = new Session(offline: true);
            Assert.Contains(Offline, session.Start);
            Assert.DoesNotContain("Add your business listing", session.Start);
        }
    }
}
