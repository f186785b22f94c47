/*
 * An image's src, title and alt; BusinessApiDTO shows only the first one's src.
 */
namespace TelmeNo.Model
{
    public class Logo
    {
        public string src { get; set; }
        public string title { get; set; }
        public string alt { get; set; }

    }
}
