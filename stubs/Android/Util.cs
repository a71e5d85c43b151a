// Stands in for Android.Util's Log: Mono.Android is not available off the phone. Logcat is the
// process's standard error here.
using System;

namespace Android.Util
{
	public static class Log
	{
		public static int Error(string tag, string msg)
		{
			Console.Error.WriteLine("E/" + tag + ": " + msg);
			return 0;
		}
	}
}
