// Stands in for the parts of Android's Context that the app's device, network, storage and screen
// code calls (receivers and broadcasts, system services, the cache folder, the content resolver,
// the package manager and starting other activities): Mono.Android is not available off the phone.
// Receivers and sticky broadcasts are kept per process, as the system keeps them per phone.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
	public partial class Context
	{
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string SensorService = "sensor";

		private static readonly object BroadcastLock = new object();
		private static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
		private static readonly Dictionary<string, Intent> StickyIntents = new Dictionary<string, Intent>();

		/// <summary>
		/// The system services by name. Each stand-in service registers how it is made.
		/// </summary>
		public static readonly Dictionary<string, Func<Context, Java.Lang.Object>> SystemServices = new Dictionary<string, Func<Context, Java.Lang.Object>>
		{
			{ ConnectivityService, context => new Android.Net.ConnectivityManager() },
			{ InputMethodService, context => new Android.Views.InputMethods.InputMethodManager() },
			{ SensorService, context => new Android.Hardware.SensorManager() },
		};

		/// <summary>Raised for every activity the app starts (dialer, browser, another app).</summary>
		public static event Action<Intent> ActivityStarted;

		static Context()
		{
			// The battery state is a sticky broadcast: plugged is 0 on battery, 1 on an AC charger.
			StickyIntents[Intent.ActionBatteryChanged] = new Intent(Intent.ActionBatteryChanged).PutExtra("plugged", IsHostOnBattery() ? 0 : 1);
		}

		// The machine the app runs on is the phone: it is on battery only when a battery says it
		// is discharging.
		private static bool IsHostOnBattery()
		{
			try
			{
				foreach (string supply in Directory.GetDirectories("/sys/class/power_supply"))
				{
					string status = Path.Combine(supply, "status");
					if (File.Exists(status) && File.ReadAllText(status).Trim() == "Discharging") return true;
				}
			}
			catch (Exception) { }
			return false;
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			Intent sticky = null;
			lock (BroadcastLock)
			{
				Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
				foreach (var pair in StickyIntents)
				{
					if (filter.HasAction(pair.Key)) sticky = pair.Value;
				}
			}
			if (sticky != null && receiver != null)
			{
				receiver.OnReceive(this, sticky);
			}
			return sticky;
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (BroadcastLock)
			{
				if (Receivers.RemoveAll(pair => pair.Key == receiver) == 0)
				{
					throw new ArgumentException("Receiver not registered: " + receiver);
				}
			}
		}

		public virtual void SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> targets = new List<BroadcastReceiver>();
			lock (BroadcastLock)
			{
				foreach (var pair in Receivers)
				{
					if (pair.Value.HasAction(intent.Action)) targets.Add(pair.Key);
				}
			}
			foreach (BroadcastReceiver receiver in targets)
			{
				receiver.OnReceive(this, intent);
			}
		}

		public virtual void SendStickyBroadcast(Intent intent)
		{
			lock (BroadcastLock)
			{
				StickyIntents[intent.Action] = intent;
			}
			SendBroadcast(intent);
		}

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			Func<Context, Java.Lang.Object> factory;
			return SystemServices.TryGetValue(name, out factory) ? factory(this) : null;
		}

		/// <summary>The app's private cache folder, beside the external storage folder.</summary>
		public virtual Java.IO.File CacheDir
		{
			get
			{
				string path = Path.Combine(Android.OS.Environment.ExternalStoragePath, "Android", "cache");
				Directory.CreateDirectory(path);
				return new Java.IO.File(path);
			}
		}

		public virtual ContentResolver ContentResolver
		{
			get { return ContentResolver.Instance; }
		}

		public virtual Android.Content.PM.PackageManager PackageManager
		{
			get { return Android.Content.PM.PackageManager.Instance; }
		}

		public virtual void StartActivity(Intent intent)
		{
			var handler = ActivityStarted;
			if (handler != null) handler(intent);
		}
	}

	/// <summary>The phone's content resolver: the system settings it holds live in Settings.System.</summary>
	public partial class ContentResolver : Java.Lang.Object
	{
		public static readonly ContentResolver Instance = new ContentResolver();
	}
}

namespace Android.Content.PM
{
	/// <summary>The phone's installed apps, by package name (none but those the launcher adds).</summary>
	public partial class PackageManager : Java.Lang.Object
	{
		public static readonly PackageManager Instance = new PackageManager();

		public static readonly HashSet<string> InstalledPackages = new HashSet<string>();

		public virtual Intent GetLaunchIntentForPackage(string packageName)
		{
			lock (InstalledPackages)
			{
				if (!InstalledPackages.Contains(packageName)) return null;
			}
			return new Intent("android.intent.action.MAIN") { Package = packageName };
		}
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		User = 2
	}
}
