using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelmeNo.Model;

namespace TelmeNo.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageFSView : ContentPage
	{
		
		public ImageFSView(Photo sPhoto,List<Photo> phoList)
		{
			InitializeComponent ();
			double s = App.DisplayScreenHeight;
			bImg.HeightRequest = (s*.75);
			bImg.Aspect = Aspect.AspectFit;
			bImg.Source = new UriImageSource
			{
				Uri = new Uri(sPhoto.src.Trim()),
				CachingEnabled = true,
				CacheValidity = new TimeSpan(5, 0, 0, 0)
			};

			slImage.HeightRequest = (s*.25);
			if (phoList !=null) {
				foreach (Photo p in phoList) {
					Image i = new Image ();
					i.Source = new UriImageSource
					{
						Uri = new Uri(p.src.Trim()),
						CachingEnabled = true,
						CacheValidity = new TimeSpan(5, 0, 0, 0)
					};
					var tapGestureRecognizer = new TapGestureRecognizer ();
					tapGestureRecognizer.Tapped += (object sender, EventArgs e) => {
						bImg.Source = new UriImageSource
						{
							Uri = new Uri(p.src.Trim()),
							CachingEnabled = true,
							CacheValidity = new TimeSpan(5, 0, 0, 0)
						};
					};
					i.VerticalOptions = LayoutOptions.FillAndExpand;
					i.GestureRecognizers.Add (tapGestureRecognizer);
					slImage.Children.Add(new PinchToZoomContainer (){ Content = i});
				}
			}
		}
	}
}
