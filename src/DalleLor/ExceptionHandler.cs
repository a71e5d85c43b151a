/*
 * Sends unhandled exceptions from the .NET domain, the Android runtime and Java threads to
 * Helper.LogException, each under its own label. The constructor hooks all three sources. Dispose
 * unhooks the two .NET events and disposes the default Java handler.
 */
using Android.Runtime;
using FennoVan;
using Java.Lang;
using System;

namespace DalleLor
{
	/// <summary>
	/// Exception handler for Xamarin.Android applications.
	/// </summary>
	public class ExceptionHandler : IDisposable
	{
		public ExceptionHandler()
		{
			AppDomain.CurrentDomain.UnhandledException += HandleXamarinException;
			AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;
			Thread.DefaultUncaughtExceptionHandler = new HandleJavaException();
			// The current thread gets its own instance as well as the process-wide default.
			Thread.CurrentThread().UncaughtExceptionHandler = new HandleJavaException();
		}
		
		protected void HandleXamarinException(object sender, UnhandledExceptionEventArgs args)
		{
			Helper.LogException("Unhandled Xamarin Exception", (System.Exception)args.ExceptionObject);
		}

		protected void HandleAndroidException(object sender, RaiseThrowableEventArgs args)
		{
			// Handled is left unset, so the runtime's usual handling still follows the log.
			Helper.LogException("Unhandled Android Exception", args.Exception);
		}

        private class HandleJavaException : Java.Lang.Object, Thread.IUncaughtExceptionHandler
        {
            public void UncaughtException(Thread thread, Throwable ex)
            {
                Helper.LogException("Unhandled Java Exception", (System.Exception)ex);
            }
        }

		public void Dispose()
		{
			try
			{
				AppDomain.CurrentDomain.UnhandledException -= HandleXamarinException;
				AndroidEnvironment.UnhandledExceptionRaiser -= HandleAndroidException;
				Java.Lang.Thread.DefaultUncaughtExceptionHandler.Dispose();
			}
			catch { }
		}
    }
}
