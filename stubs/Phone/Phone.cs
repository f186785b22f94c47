// Stand-in for the phone that hosts TelmeNo: the platform's services, the platform project's part
// (its contracts, then App), a main loop, a text screen and typed touches. Program.Main and the
// tests drive the app through it as a person does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using SQLite;
using TelmeNo.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TelmeNo.Phone
{
    public class Phone : IPlatformServices, ISystemResourcesProvider, IFileAccessHelper, IAppVersionProvider, IDialer, IDisposable
    {
        /// <summary>One element on the screen: its printed line (none within a row), the text or
        /// image source a tap looks for, and the list row it stands in.</summary>
        class Node
        {
            public string Line;
            public string Text;
            public Element Element;
            public ListView List;
            public int Row = -1;
        }

        /// <summary>A command that the screen does not allow, such as a row that is not there.</summary>
        class Mistake : Exception
        {
            public Mistake(string message) : base(message) { }
        }

        /// <summary>
        /// A fixed 1080 by 1920 screen at scale 3, whatever the host, unlike Device.Info on a
        /// phone, which reports the actual display.
        /// </summary>
        class Screen : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        readonly TextWriter console;
        readonly StringBuilder said = new StringBuilder();
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly MainLoop loop;
        readonly bool offline;
        TaskCompletionSource<PermissionStatus> permission;
        Page shown;
        App app;

        public Phone(TextWriter console, bool offline = false)
        {
            this.console = console;
            this.offline = offline;
            loop = new MainLoop(ex => Say("[error] " + ex.GetType().Name + ": " + ex.Message));
        }

        /// <summary>Starts the app as Android's LoadApplication does, and gives the first screen.</summary>
        public string Start()
        {
            loop.Invoke(() =>
            {
                Device.PlatformServices = this;
                Device.Info = new Screen();
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
                DependencyService.RegisterSingleton<IFileAccessHelper>(this);
                DependencyService.RegisterSingleton<IAppVersionProvider>(this);
                DependencyService.RegisterSingleton<IDialer>(this);
                CrossConnectivity.Current.IsConnected = !offline;
                // Permission requests wait for a typed allow or deny, unlike Android, which shows
                // its own permission dialog.
                CrossPermissions.Current = new Permissions { Ask = Ask };
                // Alerts are queued here and drawn as text until the answer command, unlike
                // Xamarin.Forms on Android, which shows a dialog for each one.
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
                App.DisplayScreenHeight = Device.Info.ScaledScreenSize.Height;
                app = new App();
                return 0;
            });
            return Settle();
        }

        /// <summary>Does what one typed command says, and gives what the phone showed meanwhile
        /// and the screen once the app is idle.</summary>
        public string Do(string command)
        {
            Say("> " + command);
            loop.Invoke(() =>
            {
                try { Run(command.Trim()); }
                catch (Exception mistake) when (mistake is Mistake || mistake is FormatException) { Say("[?] " + mistake.Message); }
                catch (Exception ex) { Say("[error] " + ex.GetType().Name + ": " + ex.Message); }
                return 0;
            });
            return Settle();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            loop.Stop();
        }

        void Say(string line)
        {
            lock (said)
            {
                said.AppendLine(line);
                console.WriteLine(line);
            }
        }

        bool WaitingForUser() => alerts.Count > 0 || permission != null;

        string Settle()
        {
            bool changed;
            do
            {
                loop.WaitIdle(WaitingForUser, TimeSpan.FromSeconds(30));
                changed = loop.Invoke(() => EnablePages(app.MainPage) | ShowPage());
            } while (changed);
            var screen = loop.Invoke(Render);
            lock (said)
            {
                console.Write(screen);
                said.Append(screen);
                var text = said.ToString();
                said.Clear();
                return text;
            }
        }

        // A renderer enables a page when it shows it; till then DisplayAlert waits.
        static bool EnablePages(Page page)
        {
            if (page == null)
                return false;
            var changed = !page.IsPlatformEnabled;
            page.IsPlatformEnabled = true;
            IEnumerable<Page> inner = page.Navigation.ModalStack;
            if (page is NavigationPage navigation)
                inner = inner.Concat(navigation.Navigation.NavigationStack);
            if (page is MasterDetailPage root)
                inner = inner.Concat(new[] { root.Master, root.Detail });
            if (page is TabbedPage tabs)
                inner = inner.Concat(tabs.Children);
            foreach (var p in inner.ToList())
                changed |= EnablePages(p);
            return changed;
        }

        Page Shown(bool menu)
        {
            Page page = app.MainPage;
            if (page.Navigation.ModalStack.Count > 0)
                page = page.Navigation.ModalStack.Last();
            while (true)
            {
                if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                else if (page is MasterDetailPage root)
                    page = menu && root.IsPresented ? root.Master : root.Detail;
                else if (page is TabbedPage tabs)
                    page = tabs.CurrentPage;
                else
                    return page;
            }
        }

        MasterDetailPage Root => (app.MainPage as NavigationPage)?.CurrentPage as MasterDetailPage;

        TabbedPage Tabs => Root?.IsPresented == false ? Root.Detail as TabbedPage : null;

        // A phone sends Appearing to the page that comes on screen, Disappearing to the one that leaves.
        bool ShowPage()
        {
            var page = Shown(false);
            if (page == shown)
                return false;
            shown?.SendDisappearing();
            shown = page;
            page.SendAppearing();
            return true;
        }

        string Render()
        {
            var text = new StringBuilder();
            var page = Shown(true);
            text.AppendLine("== " + page.Title + " ==");
            var tabs = Tabs;
            if (tabs != null)
                text.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c.Title + (c == tabs.CurrentPage ? "*" : ""))));
            foreach (var node in Nodes(page).Where(n => n.Line != null))
                text.AppendLine(node.Line);
            if (alerts.Count > 0)
            {
                var alert = alerts[0];
                var buttons = alert.Accept == null ? alert.Cancel : alert.Accept + " / " + alert.Cancel;
                text.AppendLine("[alert] " + alert.Title + ": " + Regex.Replace(alert.Message ?? "", @"\s*\n\s*", " ") + " (" + buttons + ")");
            }
            if (permission != null)
                text.AppendLine("[permission] Phone: allow or deny");
            return text.ToString();
        }

        List<Node> Nodes(Page page)
        {
            var nodes = new List<Node>();
            if (page is ContentPage content)
                Walk(content.Content, nodes, null);
            return nodes;
        }

        static string SourceOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                default: return source?.ToString();
            }
        }

        void Walk(Element element, List<Node> nodes, Node row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            void Add(string kind, string line, string text)
            {
                nodes.Add(new Node { Line = row == null ? kind + ": " + line : null, Text = text, Element = element, List = row?.List, Row = row?.Row ?? -1 });
            }
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        Add("label", label.Text, label.Text);
                    break;
                case Button button:
                    Add("button", button.Text, button.Text);
                    break;
                case SearchBar search:
                    Add("search", string.IsNullOrEmpty(search.Text) ? "[" + search.Placeholder + "]" : search.Text, search.Text);
                    break;
                case Entry entry:
                    Add("entry " + (nodes.Count(n => n.Element is Entry) + 1), string.IsNullOrEmpty(entry.Text) ? "[" + entry.Placeholder + "]" : entry.Text, entry.Text ?? entry.Placeholder);
                    break;
                case Picker picker:
                    var item = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "[" + picker.Title + "]";
                    Add("picker " + (nodes.Count(n => n.Element is Picker) + 1), item, item);
                    break;
                case Image image:
                    var source = SourceOf(image.Source);
                    if (source != null)
                        Add("image", source + (image.Scale != 1 ? " x" + image.Scale.ToString(CultureInfo.InvariantCulture) : ""), source);
                    break;
                case ListView list:
                    var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    nodes.Add(new Node { Element = list, List = list });
                    for (int i = 0; i < items.Count; i++)
                    {
                        var rowNode = new Node { List = list, Row = i };
                        nodes.Add(rowNode);
                        var inRow = new List<Node>();
                        var cell = items[i];
                        if (cell is TextCell textCell)
                            inRow.Add(new Node { Text = textCell.Text, Element = cell, List = list, Row = i });
                        else if (cell is ViewCell viewCell)
                            Walk(viewCell.View, inRow, rowNode);
                        var texts = inRow.Where(n => !(n.Element is Image)).Select(n => n.Text);
                        var images = inRow.Where(n => n.Element is Image).Select(n => n.Text).ToList();
                        rowNode.Line = "row " + (i + 1) + ": " + string.Join(" | ", texts) + (images.Count > 0 ? " [" + string.Join(", ", images) + "]" : "");
                        nodes.AddRange(inRow);
                    }
                    break;
                case ScrollView scroll:
                    Walk(scroll.Content, nodes, row);
                    break;
                case ContentView view:
                    Walk(view.Content, nodes, row);
                    break;
                case Grid grid:
                    foreach (var child in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).ToList())
                        Walk(child, nodes, row);
                    break;
                case Layout<Xamarin.Forms.View> layout:
                    foreach (var child in layout.Children.ToList())
                        Walk(child, nodes, row);
                    break;
            }
        }

        List<Node> OnScreen() => Nodes(Shown(true));

        ListView List() => OnScreen().Select(n => n.List).FirstOrDefault(l => l != null)
            ?? throw new Mistake("no list on screen");

        T Nth<T>(string n) where T : Element
        {
            var all = OnScreen().Select(x => x.Element).OfType<T>().Distinct().ToList();
            var i = int.Parse(n) - 1;
            if (i < 0 || i >= all.Count)
                throw new Mistake("no " + typeof(T).Name.ToLowerInvariant() + " " + n + " on screen");
            return all[i];
        }

        static bool Contains(string text, string part) => text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;

        void Tap(IEnumerable<Node> nodes, string text)
        {
            var node = nodes.FirstOrDefault(n => Contains(n.Text, text))
                ?? throw new Mistake("nothing to tap that shows \"" + text + "\"");
            // Raises only Clicked, unlike a real touch, which also raises Pressed and Released.
            if (node.Element is Button button)
            {
                ((IButtonController)button).SendClicked();
                return;
            }
            for (var e = node.Element; e != null && !(e is Page); e = e.Parent)
            {
                var tap = (e as Xamarin.Forms.View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((Xamarin.Forms.View)e);
                    return;
                }
            }
            if (node.List != null)
                SelectRow(node.List, node.Row);
        }

        static void SelectRow(ListView list, int index)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (index < 0 || index >= items.Count)
                throw new Mistake("no row " + (index + 1));
            list.NotifyRowTapped(index, items[index]);
        }

        void Run(string command)
        {
            var words = command.Split(new[] { ' ' }, 2);
            var verb = words[0].ToLowerInvariant();
            var rest = words.Length > 1 ? words[1].Trim() : "";
            var args = rest.Split(new[] { ' ' }, 2);
            if (verb == "offline" || verb == "online")
            {
                CrossConnectivity.Current.IsConnected = verb == "online";
                return;
            }
            if (verb == "allow" || verb == "deny")
            {
                var asked = permission ?? throw new Mistake("no permission asked");
                permission = null;
                asked.SetResult(verb == "allow" ? PermissionStatus.Granted : PermissionStatus.Denied);
                return;
            }
            if (verb == "answer")
            {
                var alert = alerts.FirstOrDefault() ?? throw new Mistake("no alert on screen");
                var accept = alert.Accept != null && string.Equals(rest, alert.Accept, StringComparison.OrdinalIgnoreCase);
                if (!accept && !string.Equals(rest, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                    throw new Mistake("the alert has no button \"" + rest + "\"");
                alerts.RemoveAt(0);
                alert.SetResult(accept);
                return;
            }
            if (WaitingForUser())
                throw new Mistake("answer the alert first");
            switch (verb)
            {
                case "tap":
                    Tap(OnScreen(), rest);
                    break;
                case "row":
                    var list = List();
                    if (args.Length > 1)
                        Tap(OnScreen().Where(n => n.List == list && n.Row == int.Parse(args[0]) - 1 && n.Line == null), args[1]);
                    else
                        SelectRow(list, int.Parse(args[0]) - 1);
                    break;
                case "scroll":
                    var scrolled = List();
                    var cells = ((ITemplatedItemsView<Cell>)scrolled).TemplatedItems;
                    // Only the last cell gets ItemAppearing, unlike a scrolling ListView, which
                    // raises it for each cell as that cell comes into view.
                    if (cells.Count > 0)
                        scrolled.SendCellAppearing(cells[cells.Count - 1]);
                    break;
                case "type":
                    // The whole text is set at once, so TextChanged fires a single time, unlike
                    // typing on a keyboard, which changes the text one character at a time.
                    Nth<SearchBar>("1").Text = rest;
                    break;
                case "search":
                    ((ISearchBarController)Nth<SearchBar>("1")).OnSearchButtonPressed();
                    break;
                case "enter":
                    // Sets Text directly, with no Focused, Unfocused or Completed events, unlike
                    // typing into an entry on a phone.
                    Nth<Entry>(args[0]).Text = args.Length > 1 ? args[1] : "";
                    break;
                case "pick":
                    Nth<Picker>(args[0]).SelectedIndex = int.Parse(args[1]) - 1;
                    break;
                case "tab":
                    var tabs = Tabs ?? throw new Mistake("no tabs on screen");
                    tabs.CurrentPage = tabs.Children.ElementAtOrDefault(int.Parse(rest) - 1) ?? throw new Mistake("no tab " + rest);
                    break;
                case "menu":
                    var root = Root ?? throw new Mistake("no menu on this page");
                    root.IsPresented = true;
                    if (rest.Length > 0)
                        SelectRow(((RootPageMaster)root.Master).ListView, int.Parse(rest) - 1);
                    break;
                case "back":
                    if (Root?.IsPresented == true)
                        Root.IsPresented = false;
                    else
                        app.MainPage.SendBackButtonPressed();
                    break;
                case "pinch":
                    var scale = double.Parse(rest, CultureInfo.InvariantCulture);
                    var pinched = OnScreen().Select(n => n.Element as Xamarin.Forms.View).FirstOrDefault(v => v?.Parent is Xamarin.Forms.View p && p.GestureRecognizers.OfType<PinchGestureRecognizer>().Any())
                        ?? throw new Mistake("nothing to pinch on screen");
                    var container = (Xamarin.Forms.View)pinched.Parent;
                    var pinch = container.GestureRecognizers.OfType<PinchGestureRecognizer>().First();
                    // One update at the whole scale, unlike a real gesture, which sends many small
                    // Running updates.
                    pinch.SendPinchStarted(container, Point.Zero);
                    pinch.SendPinch(container, scale, Point.Zero);
                    pinch.SendPinchEnded(container);
                    break;
                default:
                    throw new Mistake("unknown command \"" + verb + "\"");
            }
        }

        Task<PermissionStatus> Ask(Permission asked)
        {
            permission = new TaskCompletionSource<PermissionStatus>();
            return permission.Task;
        }

        // The platform project's part.
        public string GetLocalFilePath(string filename)
        {
            var folder = Environment.GetEnvironmentVariable("TELMENO_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelmeNo");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, filename);
            if (filename == "Directory.db3" && !File.Exists(path))
            {
                // As the platform project copies its bundled database on first run.
                var building = path + ".new";
                File.Delete(building);
                using (var db = new SQLiteConnection(building))
                    foreach (var statement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Directory.sql")).Split(';').Where(s => s.Trim().Length > 0))
                        db.Execute(statement);
                File.Move(building, path);
            }
            return path;
        }

        public string AppVersion => typeof(App).Assembly.GetName().Version.ToString(3);

        public Task<bool> DialAsync(string number)
        {
            Say("[dial] " + number);
            return Task.FromResult(true);
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // The platform's services.
        public bool IsInvokeRequired => !loop.IsMainThread;
        /// <summary>
        /// Always Light, unlike Android, which reports the dark theme when the system uses it.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => loop.Enqueue(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
        /// <summary>
        /// Only prints the URI, unlike Android, which hands it to an app that can open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Say("[open] " + uri);
        /// <summary>
        /// This ticker never starts its timer, so no ticks are sent, unlike Android's ticker, which
        /// ticks with the display.
        /// </summary>
        public Ticker CreateTicker() => new StillTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Throws for every URI, unlike Android, which downloads the stream.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("the phone stand-in loads no images");
        /// <summary>
        /// Reports no file or folder and opens none, unlike the isolated storage Android provides.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new NoStore();
        public void QuitApplication() { }
        /// <summary>
        /// Every view measures 100 by 20, unlike a renderer, which measures its native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        // UriImageSource keeps its image cache here; the phone stand-in loads no images.
        class NoStore : IIsolatedStorageFile
        {
            public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(false);
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new FileNotFoundException(path);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException("no image cache");
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException("no image cache");
        }

        // Nothing here animates.
        class StillTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }
}
