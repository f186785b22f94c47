/*
 * One day's open and closed times plus a remark, all kept as strings.
 */
namespace TelmeNo.Model
{
    public class OpeningHour
    {
        public string Day {get;set; }
        public string Open {get;set; }
        public string Closed {get;set; }
        public string Remark {get;set; }


    }
}
