/*
 * Holds one event as snake_case strings, with start and end dates as text and a single latlng
 * string rather than separate numbers.
 */
namespace TelmeNo.Model
{
    public class MyYangonEvent
    {
        public string event_id { get; set; }
        public string event_name { get; set; }
        public string category_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string image { get; set; }
        public string address { get; set; }
        public string latlng { get; set; }
    }
}
