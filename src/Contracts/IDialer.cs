/*
 * Asynchronously requests dialing a phone number and returns a boolean result.
 */
using System.Threading.Tasks;

namespace TelmeNo.Contracts
{
    public interface IDialer
    {
        Task<bool> DialAsync(string number);
    }
}
