using System;
using Xamarin.Forms;
using Plugin.Toasts;
using Acr.UserDialogs;
using System.Threading.Tasks;

//--------------------------------------------------------------------
//
//  AlertsBase.cs
//
//  Windows toast and Android pop-up messages
//
//--------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  AlertsBase Class
	//----------------------------------------------------------------

	public class AlertsBase
		{
		//-------------------------------------------------------------
		//  AlertsBase Fields
		//-------------------------------------------------------------

		public ContentPage AppPage;
		/// <summary>
		/// Set only while the alert dialog is being started, so a second alert requested at the
		/// same moment is dropped rather than stacked.
		/// </summary>
		public bool AlertShowing;
		bool SystemAlert;
		bool NoAdapterAlert;
		/// <summary>
		/// Called after every alert closes, so it must be set through BaseAlerts or SetHandler
		/// before the first alert is shown.
		/// </summary>
		public AlertHandler HandleAlert;

		/// <summary>
		/// Toast durations in seconds, passed through TimeSpan.FromSeconds.
		/// </summary>
		const double QuickDuration = 2;
		const double LongDuration = 4;

		public void ShowQuickSuccessMessage(string Message, bool IsQuick, bool IsLongDelay)
			{
			if (IsQuick && !IsLongDelay)
				ShowQuickSuccessMessage(Message);
			else
				ShowSuccessMessage(Message);
			}

		public Task<bool> ShowConfirmAlertGotIt(string Title, string Message, int AlertCount, int AlertTimeout, string AlertFile, float AlertVolume, string AlertTTS, float AlertPitch, float TTSVolume)
			{
			return PlayAlert(ShowConfirmAlertGotIt(Title, Message), AlertCount, AlertTimeout, AlertFile, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
			}

		Task<bool> PlayAlert(Task<bool> Closed, int AlertCount, int AlertTimeout, string AlertFile, float AlertVolume, string AlertTTS, float AlertPitch, float TTSVolume)
			{
			string FilePath = AlertFile == "" ? "" : System.IO.Path.Combine(Audio.AlertFilePath, AlertFile);
			PlayAlert(AlertCount, AlertTimeout, Closed, FilePath, AlertVolume, AlertTTS, AlertPitch < 0 ? Audio.PitchDefault : AlertPitch, TTSVolume);
			return Closed;
			}

		public bool IsBaseAlert
			{
			get
				{
				return SystemAlert || NoAdapterAlert;
				}
			}

		// App alerts codes
		public enum EventIds
			{
			Closed,
			NoAdapter,
			SystemError,
			AdapterError,
			/// <summary>
			/// Keep this entry last; its numeric value is the count of the entries before it, so a
			/// new code must go above it.
			/// </summary>
			LastEventId, // Must be last. This is used to register page alerts.

			// Page alerts (Alerts.EventIds) under the names the page handlers use.
			Acknowledge = (int)Alerts.EventIds.ResetFactorySettings,
			AlertRemoteConnection = (int)Alerts.EventIds.NoRemoteConnection,
			RemoteTimeout = (int)Alerts.EventIds.NoRemoteConnection
			}

		//-------------------------------------------------------------
		// AlertsBase Delegates
		//-------------------------------------------------------------

		public delegate void AlertHandler(EventIds AlertCode);

		//-------------------------------------------------------------
		//  AlertsBase Methods
		//-------------------------------------------------------------

		public AlertsBase()
			{
			}

		/// <summary>
		/// Also sets the library's default OK button text, so calling this once at start is enough
		/// for every dialog.
		/// </summary>
		public void BaseAlerts(ContentPage AppPage, AlertHandler HandleAlertEvent)
			{
			this.AppPage = AppPage;
			SetHandler(HandleAlertEvent);

			AlertConfig.DefaultOkText = Language.Base.Alert_OK;
			}

		public void SetHandler(AlertHandler HandleAlertEvent)
			{
			HandleAlert = HandleAlertEvent;
			}

		public void ShowQuickInfoMessage(string Message)
			{
			ShowQuickMessage(Plugin.Toasts.ToastNotificationType.Info, Message);
			}

		/// <summary>
		/// IsLongDelay, or a message that is not quick, shows it for the long duration.
		/// </summary>
		public void ShowQuickInfoMessage(string Message, bool IsQuick, bool IsLongDelay = false)
			{
			if (IsQuick && !IsLongDelay)
				ShowQuickInfoMessage(Message);
			else
				ShowInfoMessage(Message);
			}

		public void ShowQuickErrorMessage(string Message)
			{
			ShowQuickMessage(Plugin.Toasts.ToastNotificationType.Error, Message);
			}

		public void ShowQuickSuccessMessage(string Message)
			{
			ShowQuickMessage(Plugin.Toasts.ToastNotificationType.Success, Message);
			}

		public void ShowQuickMessage(Plugin.Toasts.ToastNotificationType NotificationType, string Message)
			{
			// Toasts are marshalled to the UI thread, so these methods may be called from
			// background threads.
			Device.BeginInvokeOnMainThread(() =>
				{
				ShowMessage(NotificationType, Message, QuickDuration);
				});
			}

		public void ShowInfoMessage(string Message)
			{
			ShowLongMessage(Plugin.Toasts.ToastNotificationType.Info, Message);
			}

		public void ShowErrorMessage(string Message)
			{
			ShowLongMessage(Plugin.Toasts.ToastNotificationType.Error, Message);
			}

		public void ShowSuccessMessage(string Message)
			{
			ShowLongMessage(Plugin.Toasts.ToastNotificationType.Success, Message);
			}

		public void ShowLongMessage(Plugin.Toasts.ToastNotificationType NotificationType, string Message)
			{
			Device.BeginInvokeOnMainThread(() =>
				{
				ShowMessage(NotificationType, Message, LongDuration);
				});
			}

		/// <summary>
		/// Being async void, any exception here would go unobserved, so all failures are swallowed
		/// and a missing toast service just shows nothing.
		/// </summary>
		async void ShowMessage(Plugin.Toasts.ToastNotificationType NotificationType, string Message, double Duration)
			{
			try
				{
				if (AppBase.IsEnding)
					return;

				var Notificator = DependencyService.Get<IToastNotificator>();

				if (Notificator != null)
					{
					bool Tapped = await Notificator.Notify(NotificationType, AppData.Title, Message, TimeSpan.FromSeconds(Duration));
					}
				}

			catch
				{
				}
			}

		public void ShowAlert(string Message)
			{
			Device.BeginInvokeOnMainThread(() =>
				{
				ShowAlertUI(Message);
				});
			}

		public Task ShowAlertWait(string Message)
			{
			try
				{
				// A null return means no dialog was shown, while the app is ending or an alert is
				// up; callers check for it before they await.
				if (AppBase.IsEnding)
					return null;

				if (AlertShowing)
					return null;

				// The flag is cleared as soon as the dialog task is created, not when the user
				// closes the dialog.
				AlertShowing = true;
				Task Tsk = UserDialogs.Instance.AlertAsync(Message, AppData.Title);
				AlertShowing = false;
				return Tsk;
				}

			catch
				{
				return null;
				}
			}

		public virtual async void ShowAlertUI(string Message)
			{
			if (AppBase.IsEnding)
				return;
			
			// The flags are read only after the dialog closes, so the handler sees the reason for
			// the alert that was just dismissed.
			Task AlertTask = ShowAlertWait(Message);
			if (AlertTask == null) return;
			await AlertTask;

			// A system error wins over a missing adapter when both flags are set; each flag is
			// cleared before the handler runs so it fires once.
			if (SystemAlert)
				{
				SystemAlert = false;
				HandleAlert(AlertsBase.EventIds.SystemError);
				}

			else if (NoAdapterAlert)
				{
				NoAdapterAlert = false;
				HandleAlert(AlertsBase.EventIds.NoAdapter);
				}

			else
				HandleAlert(AlertsBase.EventIds.Closed);
			}

		/// <summary>
		/// A titled alert; the task ends when it is closed.
		/// </summary>
		public Task ShowAlert(string Title, string Message)
			{
			return ShowAlert(Title, Message, 0, 0, true);
			}

		/// <summary>
		/// While the alert shows, the alert sound plays AlertCount times, AlertTimeout seconds apart.
		/// IsWaiting ends the task when the alert is closed, otherwise once it shows.
		/// </summary>
		public async Task ShowAlert(string Title, string Message, int AlertCount, int AlertTimeout, bool IsWaiting)
			{
			Task<bool> Closed = ShowDialog(Title, Message, Language.Base.Alert_OK, null);
			PlayAlert(AlertCount, AlertTimeout, Closed);

			if (IsWaiting)
				await Closed;
			}

		/// <summary>
		/// True for OK, false for Cancel.
		/// </summary>
		public Task<bool> ShowConfirmAlert(string Title, string Message)
			{
			return ShowDialog(Title, Message, Language.Base.Alert_OK, Language.Base.Alert_Cancel);
			}

		public Task<bool> ShowConfirmAlertYesNo(string Title, string Message)
			{
			return ShowDialog(Title, Message, Language.Base.Alert_Yes, Language.Base.Alert_No);
			}

		/// <summary>
		/// True for Got It (the notice need not show again), false for OK.
		/// </summary>
		public Task<bool> ShowConfirmAlertGotIt(string Title, string Message)
			{
			return ShowDialog(Title, Message, Language.Base.Alert_GotIt, Language.Base.Alert_OK);
			}

		/// <summary>
		/// Stops the sound of the alert shown.
		/// </summary>
		public Task CancelAlert()
			{
			AlertAudio?.Stop();
			return Task.CompletedTask;
			}

		Audio AlertAudio;

		async void PlayAlert(int AlertCount, int AlertTimeout, Task Closed, string AlertFile = "", float AlertVolume = -1, string AlertTTS = "", float AlertPitch = Audio.PitchDefault, float TTSVolume = -1)
			{
			for (int Count = 0; Count < AlertCount && !Closed.IsCompleted; Count++)
				{
				if (Count > 0)
					await Task.Delay(AlertTimeout * 1000);

				AlertAudio ??= new Audio();
				await AlertAudio.Play(AlertFile, 1, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
				}
			}

		/// <summary>
		/// The dialog on the page shown; with no Cancel text it has one button and gives true.
		/// </summary>
		Task<bool> ShowDialog(string Title, string Message, string Accept, string Cancel)
			{
			if (AppBase.IsEnding)
				return Task.FromResult(false);

			return Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
				{
				if (Cancel != null)
					return await AppBase.CurrentPage.DisplayAlert(Title, Message, Accept, Cancel);

				await AppBase.CurrentPage.DisplayAlert(Title, Message, Accept);
				return true;
				});
			}

		public void ShowNoAdapterAlert()
			{
			// Every adapter and Bluetooth alert sets the same flag, so the handler always receives
			// NoAdapter for all of them.
			NoAdapterAlert = true;
			ShowAlert(Language.Base.Alert_NoAdapter);
			}

		public void ShowBluetoothOffAlert()
			{
			NoAdapterAlert = true;
			ShowAlert(Language.Base.Alert_BluetoothOff);
			}

		public void ShowNoConnectionAlert()
			{
			NoAdapterAlert = true;
			ShowAlert(Language.Base.Alert_NoAdapterConnection);
			}

		public void ShowNoAdapterConnectionAlert()
			{
			NoAdapterAlert = true;
			ShowAlert(Language.Base.Alert_NoAdapterConnection);
			}

		public void ShowLostAdapterConnectionAlert()
			{
			NoAdapterAlert = true;
			ShowAlert(Language.Base.Alert_LostAdapterConnection);
			}

		public void ShowSystemError(string Message)
			{
			Helper.LogException(Message);
			ShowSystemError();
			}

		public void ShowSystemError(string Message, Exception ex)
			{
			Helper.LogException(Message, ex);
			ShowSystemError();
			}

		/// <summary>
		/// The flag must be set before ShowAlert queues the dialog, since ShowAlertUI reads it once
		/// the dialog closes.
		/// </summary>
		public void ShowSystemError()
			{
			SystemAlert = true;
			Helper.SendException();
			ShowAlert(Language.Base.Alert_SystemError);
			}

		public void Dispose()
			{
			}

		//-------------------------------------------------------------
		//  The other version's alerts
		//-------------------------------------------------------------

		/// <summary>
		/// An alert under the app's title, as ShowAlert(Message) shows it, with its sound.
		/// </summary>
		public Task ShowAlert(string Message, int AlertCount, int AlertTimeout, bool IsWaiting)
			{
			return ShowAlert(AppData.Title, Message, AlertCount, AlertTimeout, IsWaiting);
			}

		/// <summary>
		/// With IgnoreError an alert that cannot be shown (no page is up yet) is passed over.
		/// </summary>
		public async Task ShowAlert(string Title, string Message, int AlertCount = 0, int AlertTimeout = 0, bool IsWaiting = true, bool IgnoreError = false)
			{
			try
				{
				await ShowAlert(Title, Message, AlertCount, AlertTimeout, IsWaiting);
				}
			catch (Exception) when (IgnoreError)
				{
				}
			}

		public void ShowInfoMessage(string Message, bool IsQuick, bool IsLongDelay = false)
			{
			ShowQuickInfoMessage(Message, IsQuick, IsLongDelay);
			}

		/// <summary>
		/// As ShowConfirmAlertYesNo; while it shows, AlertFile (a file of Audio.AlertFilePath; the
		/// default sound when it and AlertTTS are empty) and the spoken AlertTTS play AlertCount
		/// times, AlertTimeout seconds apart. A negative volume or pitch is the default.
		/// </summary>
		public Task<bool> ShowConfirmAlertYesNo(string Title, string Message, int AlertCount, int AlertTimeout, string AlertFile = "", float AlertVolume = -1, string AlertTTS = "", float AlertPitch = -1, float TTSVolume = -1)
			{
			return PlayAlert(ShowConfirmAlertYesNo(Title, Message), AlertCount, AlertTimeout, AlertFile, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
			}

		public Task<bool> ShowConfirmAlert(string Title, string Message, int AlertCount, int AlertTimeout, string AlertFile = "", float AlertVolume = -1, string AlertTTS = "", float AlertPitch = -1, float TTSVolume = -1)
			{
			return PlayAlert(ShowConfirmAlert(Title, Message), AlertCount, AlertTimeout, AlertFile, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
			}
		}
	}
