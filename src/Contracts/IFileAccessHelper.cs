/*
 * Maps a file name to a full path in local storage.
 */
namespace TelmeNo.Contracts
{
	public interface IFileAccessHelper
	{
		string GetLocalFilePath(string filename);
	}
}
