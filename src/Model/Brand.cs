/*
 * Pairs a string brand ID with a brand name, with no mapping attributes.
 */
using SQLite;

namespace TelmeNo.Model
{
    public class Brand
    {
        public string Brand_ID { get; set; }
        public string BrandName { get; set; }

    }
}
