/*
 * A tabbed page built wholly from its XAML by InitializeComponent; this code adds no tabs of its
 * own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelmeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : TabbedPage
    {
        public HomePage()
        {
            InitializeComponent();
        }
    }
}
