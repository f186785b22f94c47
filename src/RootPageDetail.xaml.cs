/*
 * This is the code-behind for a page whose XAML holds only a static label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelmeNo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPageDetail : ContentPage
    {
        public RootPageDetail()
        {
            InitializeComponent();
        }
    }
}
