/*
 * Keeps one rate entry as four strings, so Rate is text, not a number.
 */
namespace TelmeNo.Model
{
    public class ExchangeRate
    {
        public string Img { get; set; }
        public string Desc { get; set; }
        public string Code { get; set; }
        public string Rate { get; set; }

    }
}
