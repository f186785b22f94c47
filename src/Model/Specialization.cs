/*
 * A Text and Value string pair with no behaviour.
 */
namespace TelmeNo.Model
{
    public class Specialization
    {
       public string Text {get;set; }
       public string Value { get; set; }

    }
}
