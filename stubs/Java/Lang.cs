// Stands in for Java's base object, threads and throwables (Java.Lang) and files (Java.IO) as
// Mono.Android binds them: there is no Java VM off the phone, so no Java thread ever ends with an
// uncaught throwable; the handlers the app sets are kept and never called.
using System;

namespace Java.Lang
{
	public partial class Object : IDisposable
	{
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			IsDisposed = true;
		}
	}

	public partial class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception inner) : base(message, inner) { }
	}

	public partial class Thread : Object
	{
		public partial interface IUncaughtExceptionHandler : IDisposable
		{
			void UncaughtException(Thread thread, Throwable ex);
		}

		[ThreadStatic]
		private static Thread Current;

		/// <summary>Handler for throwables that end a thread that has no handler of its own.</summary>
		public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }

		/// <summary>Handler for throwables that end this thread.</summary>
		public IUncaughtExceptionHandler UncaughtExceptionHandler { get; set; }

		public static Thread CurrentThread()
		{
			return Current ?? (Current = new Thread());
		}
	}
}

namespace Java.IO
{
	public partial class File : Java.Lang.Object
	{
		public File(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }

		public string AbsolutePath
		{
			get { return System.IO.Path.GetFullPath(Path); }
		}
	}
}
