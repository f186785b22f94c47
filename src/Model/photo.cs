/*
 * An image's src, title and alt text, the same shape as Logo.
 */
namespace TelmeNo.Model
{
    public class Photo
    {
        public string src { get; set; }
        public string title { get; set; }
        public string alt { get; set; }

    }
}
