using Xamarin.Forms;

namespace TelmeNo
{
    /// <summary>
    /// The start: the platform project creates it after setting DisplayScreenHeight.
    /// </summary>
    public class App : Application
    {
        public static double DisplayScreenHeight { get; set; }

        public App()
        {
            MainPage = new NavigationPage(new RootPage());
        }
    }
}
