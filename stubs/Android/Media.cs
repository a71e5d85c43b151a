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

namespace Android.Media
{
	/// <summary>
	/// Stands in for Android's MediaPlayer: no sound device here, so playing a file raises Played
	/// with its path and then Completion, as the end of the sound would.
	/// </summary>
	public partial class MediaPlayer : Java.Lang.Object
	{
		public static event Action<string> Played;
		public event EventHandler Completion;

		private string DataSource;
		public float LeftVolume = 1, RightVolume = 1;
		public int Duration { get; private set; }
		public bool IsPlaying { get; private set; }

		public void SetDataSource(string path)
		{
			DataSource = path;
		}

		public void Prepare()
		{
			if (!System.IO.File.Exists(DataSource)) throw new System.IO.FileNotFoundException(DataSource);
		}

		public void SetVolume(float leftVolume, float rightVolume)
		{
			LeftVolume = leftVolume;
			RightVolume = rightVolume;
		}

		public void Start()
		{
			IsPlaying = true;
			Played?.Invoke(DataSource);
			IsPlaying = false;
			Completion?.Invoke(this, EventArgs.Empty);
		}

		public void Stop()
		{
			IsPlaying = false;
		}

		public void Release()
		{
			DataSource = null;
		}
	}
}
