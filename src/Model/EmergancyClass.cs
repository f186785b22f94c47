/*
 * Holds four strings, Logo, CodeEng, CodeMM and Img, with no behaviour.
 */
namespace TelmeNo.Model
{
    public class EmergancyClass
    {
        public string Logo { get; set; }
        public string CodeEng { get; set; }
        public string CodeMM { get; set; }
        public string Img { get; set; }
    }

}
