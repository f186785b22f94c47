using Xamarin.Forms;
using TelmeNo.Contracts;

namespace TelmeNo.Helper
{
	public static class StorageHelper
	{
		public static string GetLocalDBPath()
		{
			var localPath = DependencyService.Get<IFileAccessHelper>().GetLocalFilePath("Directory.db3");
			return localPath;
		}
	}
}
