/*
 * An empty internal class with no fields, properties or methods.
 */
namespace TelmeNo.Model
{
    class LastModified
    {
    }
}
