// Stands in for Android's broadcast delivery (Android.Content: BroadcastReceiver, Intent,
// IntentFilter, ActivityFlags): Mono.Android is not available off the phone. Context.RegisterReceiver
// keeps the receivers with their filters, Context.SendBroadcast hands an intent to every receiver
// whose filter names its action, and a sticky broadcast (such as the battery state) is also kept and
// delivered at once to a receiver registered later, as Android does.
using System;
using System.Collections.Generic;

namespace Android.Content
{
	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000
	}

	public partial class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";

		private readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

		public Intent() { }

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public ActivityFlags Flags { get; private set; }

		/// <summary>Package of the app this intent starts (set by PackageManager).</summary>
		public string Package { get; set; }

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent PutExtra(string name, object value)
		{
			Extras[name] = value;
			return this;
		}

		public bool HasExtra(string name)
		{
			return Extras.ContainsKey(name);
		}

		public int GetIntExtra(string name, int defaultValue)
		{
			object value;
			return Extras.TryGetValue(name, out value) && value is int ? (int)value : defaultValue;
		}

		public string GetStringExtra(string name)
		{
			object value;
			return Extras.TryGetValue(name, out value) ? value as string : null;
		}

		public object GetParcelableExtra(string name)
		{
			object value;
			return Extras.TryGetValue(name, out value) ? value : null;
		}
	}

	public partial class IntentFilter : Java.Lang.Object
	{
		private readonly List<string> Actions = new List<string>();

		public IntentFilter() { }

		public IntentFilter(string action)
		{
			AddAction(action);
		}

		public void AddAction(string action)
		{
			Actions.Add(action);
		}

		public bool HasAction(string action)
		{
			return Actions.Contains(action);
		}
	}
}
