using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelmeNo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutUs : ContentPage
	{
		public AboutUs ()
		{
			InitializeComponent ();

            //Make the text label clickable
            var tapMMRDrs= new TapGestureRecognizer();
            tapMMRDrs.Tapped += (s, e) => {
				Device.OpenUri(new Uri("http://www.mmrdrs.example"));
            };
			// add to object, which was defined in .xaml file
			lblmmrd.GestureRecognizers.Add(tapMMRDrs);



            Title = "About Us";




		}
        protected override bool OnBackButtonPressed()
        {
            this.Navigation.PopAsync();
            return true;
        }
	}
}
