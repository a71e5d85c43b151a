// Stands in for Xamarin.Forms' Android platform start (Xamarin.Forms.Forms.Init) and for
// Xamarin.FormsMaps.Init: the Android platform assemblies are not available off the phone. Init
// installs a headless platform: one main thread with its queue (BeginInvokeOnMainThread and the
// await continuations of code started on it), working timers and the animation ticker, Android's
// named font sizes, the system resources Application asks for and the store of Application.Properties.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static partial class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static global::Android.Content.Context Context { get; private set; }

		public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
		{
			Context = activity;
			if (IsInitialized) return;

			Device.PlatformServices = new HeadlessPlatformServices();
			Device.SetIdiom(TargetIdiom.Phone);
			Device.Info = new HeadlessDeviceInfo();
			DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResourcesProvider>();
			DependencyService.Register<IDeserializer, HeadlessDeserializer>();
			IsInitialized = true;
		}
	}

	/// <summary>
	/// The app's main (UI) thread: one thread that runs posted work in order, as Android's main
	/// looper does. Code that runs on it resumes its awaits on it.
	/// </summary>
	public static class MainThread
	{
		private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
		private static Thread Thread;
		private static int Busy;

		/// <summary>Raised (on the main thread) for an exception that no app code caught.</summary>
		public static event Action<Exception> UnhandledException;

		public static bool IsMainThread
		{
			get { return Thread.CurrentThread == Thread; }
		}

		public static void Start()
		{
			lock (Queue)
			{
				if (Thread != null) return;
				Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
				Thread.Start();
			}
		}

		private static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
			foreach (Action action in Queue.GetConsumingEnumerable())
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					var handler = UnhandledException;
					if (handler != null) handler(e);
					else Console.Error.WriteLine(e);
				}
				finally
				{
					Interlocked.Decrement(ref Busy);
				}
			}
		}

		public static void Post(Action action)
		{
			Start();
			Interlocked.Increment(ref Busy);
			Queue.Add(action);
		}

		/// <summary>Runs the action on the main thread and waits for it; its exception is rethrown.</summary>
		public static void Invoke(Action action)
		{
			Invoke(action, Timeout.InfiniteTimeSpan);
		}

		/// <summary>
		/// Runs the action on the main thread and waits for it at most the timeout; false if it has
		/// not run by then (the app is not responding). Its exception is rethrown.
		/// </summary>
		public static bool Invoke(Action action, TimeSpan timeout)
		{
			if (IsMainThread) { action(); return true; }
			Exception error = null;
			ManualResetEventSlim done = new ManualResetEventSlim();
			Post(() =>
			{
				try { action(); }
				catch (Exception e) { error = e; }
				finally { done.Set(); }
			});
			if (!done.Wait(timeout)) return false;
			if (error != null) throw new TargetInvocationException(error);
			return true;
		}

		/// <summary>True while nothing is queued or running on the main thread.</summary>
		public static bool IsIdle
		{
			get { return Volatile.Read(ref Busy) == 0; }
		}

		/// <summary>Waits until the main thread has run everything queued so far and nothing follows.</summary>
		public static bool WaitIdle(TimeSpan timeout)
		{
			DateTime end = DateTime.UtcNow + timeout;
			while (!IsIdle)
			{
				if (DateTime.UtcNow > end) return false;
				Thread.Sleep(5);
			}
			return true;
		}

		private class MainThreadSynchronizationContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state)
			{
				MainThread.Post(() => d(state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				MainThread.Invoke(() => d(state));
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}
	}

	internal class HeadlessPlatformServices : IPlatformServices
	{
		public bool IsInvokeRequired
		{
			get { return !MainThread.IsMainThread; }
		}

		public void BeginInvokeOnMainThread(Action action)
		{
			MainThread.Post(action);
		}

		public Ticker CreateTicker()
		{
			return new HeadlessTicker();
		}

		public Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input)
		{
			return GetMD5Hash(input);
		}

		public string GetMD5Hash(string input)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
			StringBuilder text = new StringBuilder();
			foreach (byte b in hash) text.Append(b.ToString("x2"));
			return text.ToString();
		}

		// Android's sizes in scaled pixels.
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Title: return 24;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name)
		{
			return Color.Default;
		}

		public OSAppTheme RequestedTheme
		{
			get { return OSAppTheme.Light; }
		}

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			using (HttpClient client = new HttpClient())
			{
				byte[] data = await client.GetByteArrayAsync(uri, cancellationToken);
				return new MemoryStream(data);
			}
		}

		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			throw new NotSupportedException("No isolated storage on the headless platform.");
		}

		/// <summary>Raised for every address the app opens with Device.OpenUri.</summary>
		public static event Action<Uri> UriOpened;

		public void OpenUriAction(Uri uri)
		{
			var handler = UriOpened;
			if (handler != null) handler(uri);
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(state =>
			{
				MainThread.Post(() =>
				{
					if (!callback()) timer.Dispose();
					else timer.Change(interval, Timeout.InfiniteTimeSpan);
				});
			}, null, interval, Timeout.InfiniteTimeSpan);
		}

		public string RuntimePlatform
		{
			get { return Device.Android; }
		}

		public void QuitApplication()
		{
			(Forms.Context as global::Android.App.Activity)?.Finish();
		}

		/// <summary>
		/// The size a native control would ask for: text at its font size (about half an em per
		/// character), an image at 48 units, with Android's button padding and minimum size.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			string text = null;
			double fontSize = 14;
			if (view is Label label) { text = label.Text; fontSize = label.FontSize; }
			else if (view is Button button) { text = button.Text; fontSize = button.FontSize; }
			else if (view is Entry entry) { text = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text; fontSize = entry.FontSize; }
			else if (view is Editor editor) { text = editor.Text; fontSize = editor.FontSize; }
			else if (view is Picker picker) { text = picker.SelectedItem?.ToString(); fontSize = picker.FontSize; }

			if (fontSize <= 0) fontSize = 14;
			double width = 0, height = 0;
			if (!string.IsNullOrEmpty(text))
			{
				int lines = 1;
				double lineWidth = text.Length * fontSize * 0.5;
				if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && lineWidth > widthConstraint)
				{
					lines = (int)Math.Ceiling(lineWidth / widthConstraint);
					lineWidth = widthConstraint;
				}
				width = lineWidth;
				height = lines * fontSize * 1.2;
			}
			if (view is Image || (view is Button b && b.ImageSource != null))
			{
				width = Math.Max(width, 48);
				height = Math.Max(height, 48);
			}
			if (view is Button || view is Entry || view is Picker || view is Switch)
			{
				width = Math.Max(width + 32, 88);
				height = Math.Max(height + 16, 48);
			}
			if (view is Editor) height = Math.Max(height + 16, 48);
			return new SizeRequest(new Size(width, height));
		}
	}

	/// <summary>The animation clock: while animations run it signals them every 16 ms on the main thread.</summary>
	internal class HeadlessTicker : Ticker
	{
		private Timer Timer;
		private readonly Stopwatch Clock = Stopwatch.StartNew();
		private int Pending;

		protected override void EnableTimer()
		{
			if (Timer != null) return;
			Timer = new Timer(state =>
			{
				// One signal at a time in the queue, so a busy main thread is not flooded.
				if (Interlocked.Exchange(ref Pending, 1) == 1) return;
				MainThread.Post(() =>
				{
					Pending = 0;
					SendSignals((int)Clock.ElapsedMilliseconds);
				});
			}, null, 16, 16);
		}

		protected override void DisableTimer()
		{
			Timer?.Dispose();
			Timer = null;
		}
	}

	internal class HeadlessDeviceInfo : DeviceInfo
	{
		public override Size PixelScreenSize
		{
			get
			{
				var metrics = new global::Android.Util.DisplayMetrics();
				return new Size(metrics.WidthPixels, metrics.HeightPixels);
			}
		}

		public override Size ScaledScreenSize
		{
			get
			{
				var metrics = new global::Android.Util.DisplayMetrics();
				return new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
			}
		}

		public override double ScalingFactor
		{
			get { return new global::Android.Util.DisplayMetrics().Density; }
		}
	}

	/// <summary>Keeps Application.Properties between starts of the app in this process.</summary>
	internal class HeadlessDeserializer : IDeserializer
	{
		private static readonly Dictionary<string, object> Saved = new Dictionary<string, object>();

		public Task<IDictionary<string, object>> DeserializePropertiesAsync()
		{
			lock (Saved) return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(Saved));
		}

		public Task SerializePropertiesAsync(IDictionary<string, object> properties)
		{
			lock (Saved)
			{
				Saved.Clear();
				foreach (var pair in properties) Saved[pair.Key] = pair.Value;
			}
			return Task.CompletedTask;
		}
	}

	/// <summary>The platform's own resources: Android's theme adds no styles of its own here.</summary>
	internal class HeadlessSystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			return new ResourceDictionary();
		}
	}
}

namespace Xamarin
{
	public static partial class FormsMaps
	{
		public static bool IsInitialized { get; private set; }

		/// <summary>Maps need no map service until a map is shown; geocoding has its own stand-in.</summary>
		public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
		{
			IsInitialized = true;
		}
	}
}
