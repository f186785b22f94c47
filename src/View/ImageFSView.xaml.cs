/*
 * Full-screen photo viewer. The chosen photo takes 75% of the screen height. The other 25% holds a
 * strip of every photo in phoList, each inside a PinchToZoomContainer. Tapping a strip photo
 * replaces the large image. Every image is cached for five days.
 */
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
			double screenHeight = App.DisplayScreenHeight;
			bImg.HeightRequest = (screenHeight*.75);
			bImg.Aspect = Aspect.AspectFit;
			// A src that is not an absolute URI makes the Uri constructor throw here, and the page
			// then fails to build.
			bImg.Source = new UriImageSource
			{
				Uri = new Uri(sPhoto.src.Trim()),
				CachingEnabled = true,
				CacheValidity = new TimeSpan(5, 0, 0, 0)
			};

			slImage.HeightRequest = (screenHeight*.25);
			if (phoList !=null) {
				foreach (Photo p in phoList) {
					Image image = new Image ();
					image.Source = new UriImageSource
					{
						Uri = new Uri(p.src.Trim()),
						CachingEnabled = true,
						CacheValidity = new TimeSpan(5, 0, 0, 0)
					};
					var tapGestureRecognizer = new TapGestureRecognizer ();
					// Since C# 5 each foreach pass gets a fresh p, so each tap handler shows its
					// own photo rather than the last one in the list.
					tapGestureRecognizer.Tapped += (object sender, EventArgs e) => {
						bImg.Source = new UriImageSource
						{
							Uri = new Uri(p.src.Trim()),
							CachingEnabled = true,
							CacheValidity = new TimeSpan(5, 0, 0, 0)
						};
					};
					image.VerticalOptions = LayoutOptions.FillAndExpand;
					image.GestureRecognizers.Add (tapGestureRecognizer);
					slImage.Children.Add(new PinchToZoomContainer (){ Content = image});
				}
			}
		}
	}
}
