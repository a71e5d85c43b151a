// Stands in for Android's ringtones (Android.Media.RingtoneManager, Ringtone): Mono.Android is not
// available off the phone. Playing a ringtone raises Ringtone.Played, which the launcher may show.
using System;

namespace Android.Media
{
	public enum RingtoneType
	{
		Ringtone = 1,
		Notification = 2,
		Alarm = 4
	}

	public partial class RingtoneManager : Java.Lang.Object
	{
		public static Android.Net.Uri GetDefaultUri(RingtoneType type)
		{
			return Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
		}

		public static Ringtone GetRingtone(Android.Content.Context context, Android.Net.Uri uri)
		{
			return new Ringtone(uri);
		}
	}

	public partial class Ringtone : Java.Lang.Object
	{
		/// <summary>Raised with the sound's uri each time a ringtone plays.</summary>
		public static event Action<Android.Net.Uri> Played;

		private readonly Android.Net.Uri Uri;

		public Ringtone(Android.Net.Uri uri)
		{
			Uri = uri;
		}

		public void Play()
		{
			var handler = Played;
			if (handler != null) handler(Uri);
		}
	}
}
