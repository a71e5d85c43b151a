/*
 * Builds the app's folder path by appending AppData.Product to Android's external storage root.
 */
using System;

namespace FennoVan
{
	public class ExternalStorage
	{
		public static string GetPath()
		{
			string ExternalPath = Android.OS.Environment.ExternalStorageDirectory.Path;
			
			return System.IO.Path.Combine(ExternalPath, AppData.Product);
		}
	}
}
