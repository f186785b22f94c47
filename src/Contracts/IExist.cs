/*
 * Declares a single parameterless method for closing the running application.
 */
namespace TelmeNo.Contracts
{
    public interface IExist
    {
        void Close_App();
    }
}
