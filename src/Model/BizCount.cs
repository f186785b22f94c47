/*
 * Wraps a single integer TotalCount in an object with no other members.
 */
namespace TelmeNo.Model
{
    public class BizCount
    {
        public int TotalCount { get; set; }
    }
}
