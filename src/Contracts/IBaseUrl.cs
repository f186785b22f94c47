/*
 * Declares a single method returning a base URL as a string.
 */
namespace TelmeNo.Contracts
{
    public interface IBaseUrl
    {
        string Get();
    }
}
