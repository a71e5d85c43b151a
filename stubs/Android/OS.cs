// Stands in for Android.OS's Build (the phone's maker, model, serial and Android version),
// Environment (the external storage folder) and Process (ending the app's process): Mono.Android is
// not available off the phone. The launcher sets the storage folder (and may set the phone's
// identity) before the app starts.
using System;

namespace Android.OS
{
	public static partial class Build
	{
		public static string Manufacturer = "Generic";
		public static string Model = System.Environment.MachineName;
		public static string Serial = "unknown";

		public static partial class VERSION
		{
			/// <summary>The Android version as the phone reports it, e.g. "8.1.0".</summary>
			public static string Release = "8.1.0";
		}
	}

	public static partial class Environment
	{
		/// <summary>
		/// The folder that plays the phone's external storage (the launcher's storage option).
		/// </summary>
		public static string ExternalStoragePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sdcard");

		public static Java.IO.File ExternalStorageDirectory
		{
			get { return new Java.IO.File(ExternalStoragePath); }
		}
	}

	public static partial class Process
	{
		/// <summary>
		/// Raised with the process id when the app kills its own process; the launcher ends the
		/// program (or, in tests, the app) there. With no handler the process exits as on a phone.
		/// </summary>
		public static event Action<int> Killed;

		public static int MyPid()
		{
			return System.Environment.ProcessId;
		}

		public static void KillProcess(int pid)
		{
			var handler = Killed;
			if (handler != null)
			{
				handler(pid);
			}
			else if (pid == MyPid())
			{
				System.Environment.Exit(0);
			}
		}
	}
}
