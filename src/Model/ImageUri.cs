/*
 * Wraps a single uri string in an object with no other members.
 */
namespace TelmeNo.Model
{
    public class ImageUri
    {
        public string uri { get; set; }
    }
}
