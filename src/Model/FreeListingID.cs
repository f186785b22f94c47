/*
 * Wraps a single integer id in an object with nothing else.
 */
namespace TelmeNo.Model
{
    public class FreeListingID
    {
        public int id { get; set; }
    }
}
