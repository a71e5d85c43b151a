/*
 * Plays an alert as a sound file, spoken text, or both, repeated a set number of times. Every Play
 * overload funnels into the six-argument Play, which fills in default volumes and the default
 * ringtone path, then loops while PlayerCount is above zero. PlayerCount only falls in
 * PlayerEnded, which runs either from the Ended event the device player raises into EventHandler
 * or directly after speech when no file is played. IsPlayingAlert is the shared busy flag: a
 * second Play waits on it, and Stop clears it together with PlayerCount to end the loop.
 */
namespace FennoVan;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using DalleLor;

public class Audio
	{
	public enum Events { Started, Paused, Ended };
	/// <summary>
	/// Handed to each DeviceHelper.AudioPlayer this class creates; the constructor subscribes
	/// EventHandler, so the player's Ended event drives the repeat count.
	/// </summary>
	public event DeviceHelper.AudioPlayer.EventHandler HandlerEvent;

	/// <summary>
	/// Token in alert text that GetTTSText replaces with the gauge name; both spellings exist
	/// because the Contains check is case-sensitive.
	/// </summary>
	public const string TTSGaugeToken = "@Gauge";
	public const string TTSGaugeTokenLower = "@gauge";

	public const string AlertFileFolder = "Ringtones";
	public const string AlertFileExt = ".mp3";
	public const string AlertFileDefault = "Ringtone.mp3";
	public const int AlertCountDefault = 1;
	public const int AlertTimeoutDefault = 0;
	public const int AlertWarmUpDefault = 0;

	/// <summary>
	/// Pitch is kept on a scale up to 20 and divided by PitchDefault in Speak, so 10 speaks at
	/// pitch 1.0 and 20 at 2.0.
	/// </summary>
	public const float PitchMax = 20;
	public const float PitchDefault = 10;
	/// <summary>
	/// VolumeMax is the player's volume scale and VolumeDefault the percentage scale used in
	/// settings; AlertVolume converts from one to the other.
	/// </summary>
	public const float VolumeMax = 15;
	public const float VolumeDefault = 100;

	/// <summary>
	/// Folder of the default ringtone; Play combines it with AlertFileDefault when given neither a
	/// file nor text.
	/// </summary>
	public static string AlertFilePath = "";

	public static List<string> AlertExtensions = new List<string> { ".aac", ".adts", ".ac3", ".aif", ".au", ".mp3", ".mp4", ".m4a", ".m4r", ".snd", ".wav" };

	/// <summary>
	/// Plays still owed in the running Play loop; lowered by PlayerEnded and zeroed by Stop.
	/// </summary>
	private int PlayerCount;
	private DeviceHelper.AudioPlayer? Player;
	/// <summary>
	/// Player volume from before Play changed it; put back only when it is above zero.
	/// </summary>
	private double SaveVolume = -1;
	/// <summary>
	/// Milliseconds a waiting Play sleeps per step; replaced by Player.Duration after each file
	/// play.
	/// </summary>
	private int AudioDuration = 1000;
	private bool IsPlayingAlert;
	/// <summary>
	/// Set while Speak awaits speech so StopSpeaking can cancel it.
	/// </summary>
	private CancellationTokenSource? SpeechToken;

//===================================================================================
	public static float AlertVolume { get { return Audio.VolumeMax * (App.Settings.Data.AudioAlert.AudioVolume / VolumeDefault); } }

//===================================================================================
	public class Alert
		{
		/// <summary>
		/// Alert settings record; a new instance starts from the global AudioAlert settings when
		/// those exist.
		/// </summary>
		public string File = AlertFileDefault;
		public int AlertCount = AlertCountDefault; // Number of times to play the alert
		public int AlertTimeout = 0; // Number of seconds between plays
		public float AudioVolume = VolumeDefault;
		public string TTSText = ""; // Text to convert to speech
		public float Pitch = PitchDefault; // Voice pitch
		public float TTSVolume = VolumeDefault;

		public Alert()
			{
			// If no global alert settings exist yet, or the settings file is still loading (its
			// <AudioAlert> element is read through this constructor), the field defaults stay.
			if (App.Settings?.Data?.AudioAlert == null)
				return;

			Copy(App.Settings.Data.AudioAlert);
			}

		/// <summary>
		/// Copies all seven fields; each is a string or a number.
		/// </summary>
		public void Copy(Alert CopyFrom)
			{
			File = CopyFrom.File;
			AlertCount = CopyFrom.AlertCount;
			AlertTimeout = CopyFrom.AlertTimeout;
			AudioVolume = CopyFrom.AudioVolume;
			TTSText = CopyFrom.TTSText;
			Pitch = CopyFrom.Pitch;
			TTSVolume = CopyFrom.TTSVolume;
			}

		public void Reset()
			{
			File = AlertFileDefault;
			AlertCount = 1;
			AlertTimeout = 0;
			AudioVolume = VolumeDefault;
			TTSText = "";
			Pitch = PitchDefault;
			TTSVolume = VolumeDefault;
			}

		public string GetTTSText(string GaugeName = "", string TTSText = "")
			{
			// An empty gauge name becomes the localized unknown-gauge text.
			if (GaugeName == "")
				GaugeName = Language.Base.AudioAlert_UnknowGauge;

			if (TTSText == "")
				return App.Settings.Data.AudioAlert.TTSText;

			if (TTSText.Contains(TTSGaugeToken))
				return TTSText.Replace(TTSGaugeToken, GaugeName);

			if (TTSText.Contains(TTSGaugeTokenLower))
				return TTSText.Replace(TTSGaugeTokenLower, GaugeName);

			return TTSText;
			}
		}

//===================================================================================
	public Audio()
		{
		// Subscribed here because the player reports Ended through HandlerEvent.
		HandlerEvent += EventHandler;
		}

//===================================================================================
	public async Task<bool> Play(int PlayCount = 1)
		{
		// Empty path and no text make Play use the default ringtone with default volumes.
		return await Play("", PlayCount);
		}

//===================================================================================
	public async Task<bool> Play(string FilePath, int PlayCount)
		{
		return await Play(FilePath, PlayCount, -1, "", PitchDefault, -1);
		}

//===================================================================================
	public async Task<bool> Play(string FilePath, float AudioVolume = -1, string TTSText = "", float AudioPitch = PitchDefault, float TTSVolume = -1)
		{
		return await Play(FilePath, 1, AudioVolume, TTSText, AudioPitch, TTSVolume);
		}

//===================================================================================
	public async Task<bool> Play(string FilePath, int PlayCount = 1, float AudioVolume = -1, string TTSText = "", float AudioPitch = PitchDefault, float TTSVolume = -1)
		{
		bool IsPlayingFile = false;

		if (App.IsEnding)
			return false;

		try
			{
			// Another Play is running: wait one AudioDuration per step, using up this call's
			// PlayCount while the other keeps playing. If it still plays once the count runs out,
			// this call counts as heard and returns true; with PlayCount 2 and 1000 ms it waits at
			// most about 2 seconds.
			if (IsPlayingAlert)
				{
				while (PlayCount > 0 && IsPlayingAlert)
					{
					await Helper.SleepAsync(AudioDuration);
					if (IsPlayingAlert)
						PlayCount--;
					}

				if (IsPlayingAlert)
					{
					// If still playing, return else played successfully already
					return true;
					}
				}

			// Take over the loop; PlayerCount is shared with PlayerEnded and Stop.
			PlayerCount = PlayCount;
			IsPlayingAlert = true;

			// With the setting at 50, AlertVolume is 15 * 50 / 100 = 7.5, and TTSVolume then
			// becomes 7.5 / 15 * 100 = 50 on the percentage scale.
			if (AudioVolume < 0)
				AudioVolume = AlertVolume;

			if (TTSVolume < 0)
				TTSVolume = AudioVolume / VolumeMax * VolumeDefault;

			if (FilePath == "" && TTSText == "")
				FilePath = Path.Combine(AlertFilePath, AlertFileDefault);

			IsPlayingFile = FilePath != "";
			if (IsPlayingFile)
				{
				// A missing file ends the call with false and frees the busy flag for the next
				// Play.
				if (!File.Exists(FilePath))
					{
					IsPlayingAlert = false;
					return false;
					}

				Player = new DeviceHelper.AudioPlayer(FilePath, HandlerEvent);
				SaveVolume = Player.Volume;
				Player.Volume = AudioVolume;
				}

			// Each pass plays the file, then speaks the text. In the background without
			// SilentBackground, PlayerEnded only sleeps, so the alert repeats until the app
			// returns to the foreground or Stop runs.
			while (PlayerCount > 0)
				{
				if (App.IsEnding)
					break;

				if (IsPlayingFile)
					{
					await Player.Play();
					AudioDuration = Player.Duration;
					}

				// A Stop between the file and the speech clears IsPlayingAlert and skips the text.
				if (IsPlayingAlert && TTSText != "")
					{
					await Speak(TTSText, AudioPitch, TTSVolume);
					if (!IsPlayingFile)
						await PlayerEnded();
					}
				}

			if (IsPlayingFile && SaveVolume > 0)
				Player.Volume = SaveVolume;

			IsPlayingAlert = false;
			return true;
			}
		catch (Exception ex)
			{
			// After logging, control falls through to restore the volume and return false.
			EventLog.LogMessage("AudioPlayer Play Exception", ex);
			}

		if (IsPlayingFile && SaveVolume > 0)
			Player.Volume = SaveVolume;

		IsPlayingAlert = false;
		return false;
		}

//===================================================================================
	private async Task PlayerEnded ()
		{
		// App ending or a silent background ends the loop, the foreground uses up one play, and a
		// background app without SilentBackground waits 1000 ms with the count unchanged.
		if (App.IsEnding)
			PlayerCount = 0;

		else if (App.IsForeground)
			PlayerCount--;

		else if (App.Settings.Data.SilentBackground) // App is backgrounded
			PlayerCount = 0;

		else
			await Helper.SleepAsync(1000);
		}

//===================================================================================
	public void Stop()
		{
		// Errors while stopping are swallowed so PlayerCount and IsPlayingAlert are reset in every
		// case, ending a running Play loop.
		try
			{
			if (Player != null)
				Player.Stop();

			StopSpeaking();
			}
		catch
			{
			}

		PlayerCount = 0;
		IsPlayingAlert = false;
		}

//===================================================================================
	public async void EventHandler(Audio.Events EventId)
		{
		// Only Ended does anything; it advances the repeat count.
		switch(EventId)
			{
			case Audio.Events.Ended:
				await PlayerEnded();
				break;

			case Audio.Events.Started:
				break;

			case Audio.Events.Paused:
				break;
			}
		}

//===================================================================================
	public async Task Speak(string Text, float Pitch = PitchDefault, float Volume = VolumeDefault)
	{
		// Empty text speaks nothing and leaves SpeechToken as it was.
		if (Text == "")
			return;

		SpeechToken = new CancellationTokenSource();
		// Pitch 10 and volume 100 both map to 1.0 for TextToSpeech.
		SpeechOptions Options = new SpeechOptions()
			{
			Pitch = Pitch / PitchDefault,
			Volume = Volume / VolumeDefault
			};
		await TextToSpeech.SpeakAsync(Text, Options, SpeechToken.Token);
		// Cleared once speech completes, so StopSpeaking then has nothing to cancel.
		SpeechToken = null;
	}

//===================================================================================
	public void StopSpeaking()
		{
		if (SpeechToken != null)
			SpeechToken.Cancel();
		}

//===================================================================================
	public void Dispose()
		{
		// Stop first so the loop ends before the player is released; the unsubscribe mirrors the
		// constructor.
		Stop();
		if (Player != null)
			Player.Dispose();

		HandlerEvent -= EventHandler;
		}
	}
