/*
 * A titled point whose Lat and Lng are strings, so they need parsing before any numeric use.
 */
namespace TelmeNo.Model
{
    public class GoogleMap
    {
        public string Title { get; set; }

        public string Lat { get; set; }

        public string Lng { get; set; }

    }
}
