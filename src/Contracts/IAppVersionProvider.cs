/*
 * Declares a read-only property exposing the application's version string.
 */
namespace TelmeNo.Contracts
{
    public interface IAppVersionProvider
    {
        string AppVersion { get; }
    }
}
