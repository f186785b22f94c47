/*
 * A Label subclass that adds nothing, so it behaves as a plain Label.
 */
using Xamarin.Forms;

namespace TelmeNo.View
{
    public class MyLabel : Label
    {
    }
}
