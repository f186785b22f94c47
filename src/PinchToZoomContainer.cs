using System;
using Xamarin.Forms;

namespace TelmeNo
{
    /// <summary>
    /// Scales its content with the pinch, never below its own size.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Running && Content != null)
            {
                Content.Scale = Math.Max(1, Content.Scale * e.Scale);
            }
        }
    }
}
