// Stands in for Android.Runtime's AndroidEnvironment: Mono.Android raises UnhandledExceptionRaiser
// for a managed exception thrown back into Java code. There is no Java code here, so it is never
// raised; exceptions that end a thread reach AppDomain.UnhandledException as usual.
using System;

namespace Android.Runtime
{
	public partial class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }

		public bool Handled { get; set; }
	}

	public static partial class AndroidEnvironment
	{
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
	}
}
