/*
 * Resolves the platform file-access service and asks it for the local database file's path.
 */
using Xamarin.Forms;
using TelmeNo.Contracts;

namespace TelmeNo.Helper
{
	public static class StorageHelper
	{
		public static string GetLocalDBPath()
		{
			return DependencyService.Get<IFileAccessHelper>().GetLocalFilePath("Directory.db3");
		}
	}
}
