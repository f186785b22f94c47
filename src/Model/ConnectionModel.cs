/*
 * Static, mutable title, message and button text for a network-unavailable notice.
 */
namespace TelmeNo.Model
{
    class ConnectionModel
    {
        public static string Title = "Information";
        public static string Message = "Network is unavailable.\n Please check your internet connection.";
        public static string Cancel = "OK";
    }
}
