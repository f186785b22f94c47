/*
 * Holds a business listing's display fields and builds a fixed in-memory list of six sample
 * entries, each given literal address text and an image name.
 */
using System.Collections.Generic;

namespace TelmeNo.ViewModel
{
    public class Business
    {
        public int id { get; set; }
        public string unique_id { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string imgname { get; set; }

        /// <summary>
        /// Sets only the three display fields, so id stays 0 and unique_id stays null.
        /// </summary>
        public Business(string name, string address, string imgname)
        {
            this.name = name;
            this.address = address;
            this.imgname = imgname;
        }
        /// <summary>
        /// Builds a new list on each call, so changes one caller makes never reach later callers.
        /// </summary>
        public static List<Business> GetList()
        {
            return new List<Business>() {
                new Business("Diamond Star", "address", "my_yangon_deal"),
                new Business("Great Feel Hotel" , "address", "my_yangon_event"),
                new Business("Myittar Yeik" , "address", "my_yangon_flim"),
                new Business("New Tiger Hotel" , "address", "my_yangson_gold_rate"),
                new Business("Ocean Blue" , "address", "my_yangon_promos"),
                new Business("Okkala Hotel" , "address", "my_yangon_fuel"),
            };
        }
    }
}
