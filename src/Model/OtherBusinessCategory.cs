/*
 * A Text and Value string pair, the same shape as Specialization.
 */
namespace TelmeNo.Model
{
    public class OtherBusinessCategory
    {
       public string Text {get;set; }
       public string Value { get; set; }

    }
}
