// Stands in for Android's system settings table (Android.Provider.Settings.System) and the phone
// owner's profile (Android.Provider.ContactsContract.Profile): Mono.Android is not available off the
// phone. The settings table is kept per process; the phone starts with automatic screen brightness
// on. The owner's profile is the file owner.txt in the phone's storage folder, one "Name=",
// "Email=" or "Phone=" line each; no file means an empty profile.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Provider
{
	public partial class Settings
	{
		public partial class SettingNotFoundException : Exception
		{
			public SettingNotFoundException(string name) : base(name) { }
		}

		public partial class System
		{
			public const string ScreenBrightnessMode = "screen_brightness_mode";

			private static readonly Dictionary<string, int> Values = new Dictionary<string, int>
			{
				{ ScreenBrightnessMode, 1 },
			};

			public static int GetInt(Android.Content.ContentResolver resolver, string name)
			{
				lock (Values)
				{
					int value;
					if (!Values.TryGetValue(name, out value)) throw new SettingNotFoundException(name);
					return value;
				}
			}

			public static bool PutInt(Android.Content.ContentResolver resolver, string name, int value)
			{
				lock (Values)
				{
					Values[name] = value;
				}
				return true;
			}
		}
	}

	public static partial class ContactsContract
	{
		public partial class Profile
		{
			public const string FileName = "owner.txt";

			public string DisplayName { get; private set; }
			public string Email { get; private set; }
			public string PhoneNumber { get; private set; }

			public static Profile Read()
			{
				Profile profile = new Profile();
				string path = Path.Combine(Android.OS.Environment.ExternalStoragePath, FileName);
				if (!File.Exists(path)) return profile;
				foreach (string line in File.ReadAllLines(path))
				{
					int equals = line.IndexOf('=');
					if (equals < 0) continue;
					string value = line.Substring(equals + 1).Trim();
					switch (line.Substring(0, equals).Trim())
					{
						case "Name": profile.DisplayName = value; break;
						case "Email": profile.Email = value; break;
						case "Phone": profile.PhoneNumber = value; break;
					}
				}
				return profile;
			}
		}
	}
}
