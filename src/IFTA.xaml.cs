/*
 * Shows live engine totals and per-state IFTA totals, and starts, stops, e-mails and deletes the
 * IFTA log through the static IFTALogging helper. A thread-pool timer polls the GPS address every
 * 30 seconds to detect the current state while logging is off. UpdateGUI copies truck readings and
 * subtracts the baselines stored in settings when a state was entered. SetStartLoggingButton sets
 * the button states from a few flags that only change on transitions. E-mailing runs on a worker
 * thread and hops back to the main thread, where a deferred delete and state reset can run.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading;

namespace FennoVan
{
	public partial class IFTA : BasePage
	{
		private string State = "";
		private float Odometer;
		private float FuelGauge;
		private float FuelUsed;
		private float IdleFuelUsed;
		private float TotalHours;
		private float IdleHours;
		/// <summary>
		/// The State* fields start at -1 and stay there until settings hold a state entry time, so
		/// the display shows -1 values before then.
		/// </summary>
		private long StateDuration = -1;
		private float StateDistance = -1;
		private float StateFuelUsed = -1;
		private float StateIdleFuelUsed = -1;
		private float StateTotalHours = -1;
		private float StateIdleHours = -1;
		private CheckBox TruckInfoCheckBox;
		/// <summary>
		/// Worker thread that e-mails the log, so the UI thread does not block during the send.
		/// </summary>
		private System.Threading.Thread SendEmailThread;
		private bool VinExists;
		private bool EngineIdExists;
		private bool IFTADataAvailable;
		private bool GPSDataExists;
		private bool LoggingStarted;
		private bool IsEmailingFile;
		private bool IsDeletingFile;
		/// <summary>
		/// Created stopped in OnAppearing and disposed in OnDisappearing, so it exists only while
		/// the page is shown.
		/// </summary>
		private System.Threading.Timer StateTimer;
		private const int StateTimerInterval = 30000;	// 30 seconds

		public IFTA()
		{
			InitializeComponent();
			InitializeComponents();
			IFTALogging.Initialize();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if(!IFTALogging.IsLogging) AppData.GPS.StartListening();
			// Create a state timer
			StateTimer = new System.Threading.Timer(GetState, null, Timeout.Infinite, Timeout.Infinite);
			DisplayData();
		}

		protected override void OnDisappearing()
		{
			try
			{
				base.OnDisappearing();
				// The timer is torn down before the IsEnding check, so it stops even when the app
				// is shutting down.
				EndStateTimer();

				if(AppBase.IsEnding)return;

				if(!IFTALogging.IsLogging) AppData.GPS.StopListening();
			}
			catch(Exception ex)
			{
				Helper.LogException("OnDisappearing - " + AppBase.CurrentPage, ex);
			}
		}

		protected internal override void InitializeComponents()
		{
			base.InitializeComponents(this, App.Pages.IFTA);
			ShowNavBar(NavLayout);
			// TruckInfoCheckBox is assigned only below, so a second call returns here after the
			// nav bar setup and skips building the labels again.
			if(TruckInfoCheckBox != null)return;
			//
			// Language
			//
			ControlsBase.SetRowHeader(this.CurrentTitle, Language.Base.IFTA_CurrentTitle, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.StateTitle, Language.Base.IFTA_State, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.OdometerTitle, Language.Base.Trip_Odometer, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.FuelGaugeTitle, Language.Base.Trip_FuelGauge, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.FuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.IdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.TotalHoursTitle, Language.Base.Trip_TotalHours, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.IdleHoursTitle, Language.Base.Trip_IdleHours, TextSizes.TextBody);
			ControlsBase.SetRowHeader(this.StateTotalsTitle, Language.Base.IFTA_StateTitle, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.StateDurationTitle, Language.Base.Trip_Duration, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.StateDistanceTitle, Language.Base.Trip_Distance, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.StateFuelUsedTitle, Language.Base.Trip_FuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.StateIdleFuelUsedTitle, Language.Base.Trip_IdleFuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.StateTotalHoursTitle, Language.Base.Trip_TotalHours, TextSizes.TextBody);
			ControlsBase.SetRowTitle(this.StateIdleHoursTitle, Language.Base.Trip_IdleHours, TextSizes.TextBody);
			ControlsBase.SetRowText(this.StateText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.OdometerText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.FuelGaugeText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.FuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.IdleFuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.TotalHoursText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.IdleHoursText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.StateDurationText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.StateDistanceText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.StateFuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.StateIdleFuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.StateTotalHoursText, TextSizes.TextBody);
			ControlsBase.SetRowText(this.StateIdleHoursText, TextSizes.TextBody);
			ControlsBase.SetRowData(this.IFTADisclaimerText, Language.Base.Logging_IFTADisclaimer, TextSizes.TextBody, 100);
			TruckInfoCheckBox = ControlsBase.GetCheckBoxRowText(this.TruckInfoLayout, Language.Base.Logging_TruckInfo, TextSizes.TextBody);
			ControlsBase.SetButton(this.StartStopButton, Language.Base.IFTA_StartRecording, ButtonColors.Green, 30);
			ControlsBase.SetButton(this.EmailButton, Language.Base.IFTA_EmailButton, ButtonColors.Blue, 30);
			ControlsBase.SetButton(this.DeleteButton, Language.Base.IFTA_DeleteButton, ButtonColors.Red, 30);
			GPSDataExists = GPSData.Exists;
			if(IFTALogging.FileExists())
			{
				this.EmailButton.IsEnabled = true;
				this.DeleteButton.IsEnabled = true;
			}
			else
			{
				this.EmailButton.IsEnabled = false;
				this.DeleteButton.IsEnabled = false;
			}
		}

		protected internal override void OnResume()
		{
			base.OnResume();
			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.IFTA;
		}

		protected internal override void ConnectData()
		{
			base.ConnectData();
			base.MonitorFaults();	// call base because we don't need IFTA to perform this task
			// In the background, the base work still runs but the IFTA PIDs are not requested.
			if(AppBase.IsBackground)return;
			IFTALogging.SendPids();
		}

		/// <summary>
		/// Runs on each appearance: warns when there is no network, checks GPS, starts state
		/// polling unless logging is active, and restores the saved truck-info choice.
		/// </summary>
		void DisplayData()
		{
			if(!AppData.Network.IsAvailable)
			{
				AppBase.Alert.ShowAlert(Language.Base.IFTA_NoNetwork);
			}
			CheckGPS();
			if(!LoggingStarted) StartStateTimer();

			TruckInfoCheckBox.IsChecked = App.Settings.Data.IFTATruckInfo;
			SetStartLoggingButton();
		}

		/// <summary>
		/// async void, so callers do not wait for it. It asks for a location, waits one second,
		/// then alerts if there is still no fix. A cancelled token throws during the wait, and the
		/// empty catch still lets the final check run.
		/// </summary>
		async void CheckGPS()
		{
			if(GPSData.Exists)return;
			try
			{
				AppData.GPS.GetCurrentLocation(1000);
				await System.Threading.Tasks.Task.Delay(1000, AppData.GPS.GetCurrentLocationCancel.Token);
			}
			catch{}
			if(!GPSData.Exists) Xamarin.Helper.ShowAlert(Language.Base.IFTA_Title, Language.Base.IFTA_NoGPS);
		}

		/// <summary>
		/// Fixed sample values. StateDuration is in ticks, so 459000000000 ticks × 100 ns = 45,900
		/// s, which is 12 h 45 min.
		/// </summary>
		protected internal override void ShowDemo()
		{
			base.ShowDemo();
			State = "MA";
			Odometer = 1792038;
			FuelGauge = 100;
			FuelUsed = 18321.7f;
			IdleFuelUsed = 407.3f;
			TotalHours = 472916;
			IdleHours = 19372;
			StateDuration = 459000000000;
			StateDistance = 387;
			StateFuelUsed = 77.4f;
			StateIdleFuelUsed = 9.1f;
			StateTotalHours = 7.9f;
			StateIdleHours = 1.3f;
			RefreshUI();
		}

		protected internal override void UpdateGUI()
		{
			base.UpdateGUI();
			Odometer = Truck.Odometer;
			FuelGauge = Truck.PrimaryFuelLevel;
			FuelUsed = Truck.TotalFuelUsed;
			IdleFuelUsed = Truck.IdleFuelUsed;
			TotalHours = Truck.TotalHours;
			IdleHours = Truck.IdleHours;
			// A positive entry time means a state baseline exists. Each State* value is the
			// current reading minus the one saved on entry: for example, odometer 1,387 minus
			// saved 1,000 gives a distance of 387.
			if(App.Settings.Data.IFTADateUTC > 0)
			{
				State = App.Settings.Data.IFTAState;
				StateDuration = DateTime.UtcNow.Ticks - App.Settings.Data.IFTADateUTC;
				StateDistance = Truck.Odometer - App.Settings.Data.IFTAOdometer;
				StateFuelUsed = Truck.TotalFuelUsed - App.Settings.Data.IFTAFuelUsed;
				StateIdleFuelUsed = Truck.IdleFuelUsed - App.Settings.Data.IFTAIdleFuelUsed;
				StateTotalHours = Truck.TotalHours - App.Settings.Data.IFTATotalHours;
				StateIdleHours = Truck.IdleHours - App.Settings.Data.IFTAIdleHours;
			}
			// Compares against the cached GPS flag, so the button is rebuilt only when a fix
			// appears or is lost.
			if(GPSDataExists != GPSData.Exists)
			{
				GPSDataExists = GPSData.Exists;
				SetStartLoggingButton();
			}
			// Tracks the logger's state so an outside start or stop is noticed. On a start, PIDs
			// are requested again.
			if(!LoggingStarted && IFTALogging.IsLogging)
			{
				LoggingStarted = true;
				IFTALogging.SendPids();
				SetStartLoggingButton();
			}
			else if(LoggingStarted && !IFTALogging.IsLogging)
			{
				LoggingStarted = false;
				SetStartLoggingButton();
			}
			// IFTADataAvailable, VinExists and EngineIdExists are only ever set to true in this
			// code. Each one rebuilds the button once, on its first change.
			if(!IFTADataAvailable && IFTALogging.IsIFTADataAvailable(State))
			{
				IFTADataAvailable = true;
				SetStartLoggingButton();
			}
			// VIN and engine ID are checked only while the truck-info option is checked, because
			// only then do they gate the start button.
			if(TruckInfoCheckBox.IsChecked)
			{
				if(!VinExists && Truck.VINExists)
				{
					VinExists = true;
					SetStartLoggingButton();
				}
				if(!EngineIdExists && Truck.Engine.IdExists)
				{
					EngineIdExists = true;
					SetStartLoggingButton();
				}
			}
			RefreshUI();
		}

		private void RefreshUI()
		{
			// With no state known yet, it asks the logger once more. If that still finds nothing,
			// "NA" is shown.
			if(State == "") GetIFTAState();
			if(State == "") this.StateText.Text = "NA";
			else this.StateText.Text = (string)AppData.GPS.States[State];
			this.OdometerText.Text = Helper.FormatNumber(Odometer, 1) + Helper.GetUM(Helper.UnitOfMeasures.Distance);
			this.FuelGaugeText.Text = Helper.FormatNumber(FuelGauge) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			// FuelUsed
			if(AppData.Storage.Data.UsesGaseousFuel) this.FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Weight);
			else this.FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			this.IdleFuelUsedText.Text = Helper.FormatNumber(IdleFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			this.TotalHoursText.Text = Helper.FormatNumber(TotalHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours);
			this.IdleHoursText.Text = Helper.FormatNumber(IdleHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours);
			this.StateDurationText.Text = Helper.FormatDuration(StateDuration) + Helper.GetUM(Helper.UnitOfMeasures.Time);
			this.StateDistanceText.Text = Helper.FormatNumber(StateDistance, 1) + Helper.GetUM(Helper.UnitOfMeasures.Distance);
			// StateFuelUsed
			this.StateFuelUsedText.Text = Helper.FormatNumber(StateFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			this.StateIdleFuelUsedText.Text = Helper.FormatNumber(StateIdleFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			this.StateTotalHoursText.Text = Helper.FormatNumber(StateTotalHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours);
			this.StateIdleHoursText.Text = Helper.FormatNumber(StateIdleHours, 1) + Helper.GetUM(Helper.UnitOfMeasures.Hours);
			ControlsBase.SetTextColor(Odometer, this.OdometerText);
			ControlsBase.SetTextColor(FuelGauge, this.FuelGaugeText);
			ControlsBase.SetTextColor(FuelUsed, this.FuelUsedText);
			ControlsBase.SetTextColor(IdleFuelUsed, this.IdleFuelUsedText);
			ControlsBase.SetTextColor(TotalHours, this.TotalHoursText);
			ControlsBase.SetTextColor(IdleHours, this.IdleHoursText);
			ControlsBase.SetTextColor(StateDuration, this.StateDurationText);
			ControlsBase.SetTextColor(StateDistance, this.StateDistanceText);
			ControlsBase.SetTextColor(StateFuelUsed, this.StateFuelUsedText);
			ControlsBase.SetTextColor(StateIdleFuelUsed, this.StateIdleFuelUsedText);
			ControlsBase.SetTextColor(StateTotalHours, this.StateTotalHoursText);
			ControlsBase.SetTextColor(StateIdleHours, this.StateIdleHoursText);
		}

		/// <summary>
		/// While logging, only Stop is enabled. Otherwise E-mail and Delete need an existing log
		/// file and no send in progress.
		/// </summary>
		private void SetStartLoggingButton()
		{
			if(IFTALogging.IsLogging)
			{
				this.TruckInfoCheckBox.IsEnabled = false;
				this.StartStopButton.Text = Language.Base.IFTA_StopRecording;
				this.StartStopButton.IsEnabled = true;
				this.EmailButton.IsEnabled = false;
				this.DeleteButton.IsEnabled = false;
				return;
			}
			this.TruckInfoCheckBox.IsEnabled = true;
			if(IFTALogging.FileExists() && !IsEmailingFile)
			{
				this.EmailButton.IsEnabled = true;
				this.DeleteButton.IsEnabled = true;
			}
			else
			{
				this.EmailButton.IsEnabled = false;
				this.DeleteButton.IsEnabled = false;
			}
			// && binds tighter than ||, so the test reads (truck info wanted and VIN or engine ID
			// missing) or no IFTA data or no GPS fix or e-mailing. For example, truck info off
			// with data and GPS present enables Start.
			if(App.Settings.Data.IFTATruckInfo && (!VinExists || !EngineIdExists)
				|| !IFTADataAvailable || !GPSData.Exists || IsEmailingFile)
			{
				this.StartStopButton.Text = Language.Base.Logging_WaitLogging;
				this.StartStopButton.IsEnabled = false;
			}
			else
			{
				this.StartStopButton.Text = Language.Base.IFTA_StartRecording;
				this.StartStopButton.IsEnabled = true;
			}
		}

		/// <summary>
		/// Timer callback on a thread-pool thread. The address lookup runs first so GetIFTAState
		/// sees fresh data. The redraw is sent to the main thread because controls may only be
		/// touched there.
		/// </summary>
		private void GetState(object obj)
		{
			// Update the GPS current address, now
			AppData.GPS.GetCurrentAddress();
			// If the state changed
			if(GetIFTAState())
			{
				Device.BeginInvokeOnMainThread(() => { RefreshUI(); });
			}
		}

		/// <summary>
		/// Returns true only when the logger reports a non-empty state that differs from the cached
		/// one. An empty result keeps the last known state.
		/// </summary>
		private bool GetIFTAState()
		{
			IFTALogging.GetState(null);
			if(IFTALogging.State != "" && State != IFTALogging.State)
			{
				State = IFTALogging.State;
				return true;
			}
			return false;
		}

		void StartStateTimer()
		{
			// Start the state timer immediately (dueTime = 0)
			StateTimer.Change(0, IFTA.StateTimerInterval);
		}

		void StopStateTimer()
		{
			// Stop the state timer
			StateTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// Safe to call repeatedly: after the first call the timer is null and later calls return
		/// at once.
		/// </summary>
		void EndStateTimer()
		{
			if(StateTimer == null) return;
			StopStateTimer();
			StateTimer.Dispose();
			StateTimer = null;
		}

		/// <summary>
		/// Demo mode blocks real logging. The battery and e-mail validation alerts only inform:
		/// logging still starts after them.
		/// </summary>
		private void StartStopLogging()
		{
			if(App.IsDemoMode)
			{
				AppBase.Alert.ShowDemoFeatureWarning();
				return;
			}
			try
			{
				if(!IFTALogging.IsLogging)
				{
					this.EmailButton.IsEnabled = false;
					this.DeleteButton.IsEnabled = false;
					if(!AppData.Device.IsPowered)
					{
						Xamarin.Helper.ShowAlert(Language.Base.IFTA_CurrentTitle, Language.Base.Logging_BatteryPower);
					}
					string ValidationMessage = Email.GetValidationMessage();
					if(ValidationMessage != "") AppBase.Alert.ShowAlert(ValidationMessage);
					StartLogging();
				}
				else
				{
					StopLogging();
					this.EmailButton.IsEnabled = true;
					this.DeleteButton.IsEnabled = true;
				}
			}
			catch(Exception ex)
			{
				Helper.SendNotification("Failed to Start/Stop IFTA Logging", ex);
			}
		}

		private void StartLogging()
		{
			IFTALogging.StartLogging();
			// Polling stops while recording and is restarted in StopLogging.
			StopStateTimer();
			// The logging flag is saved to settings so it is kept across restarts.
			App.Settings.Data.IFTAStartLogging = true;
			App.Settings.Save();
		}

		private void StopLogging()
		{
			IFTALogging.StopLogging();
			StartStateTimer();
			App.Settings.Data.IFTAStartLogging = false;
			App.Settings.Save();
			// PIDs are sent again after stopping, as ConnectData does when not logging.
			IFTALogging.SendPids();
		}

		#region Events

		private void State_Clicked(object sender, EventArgs e)
		{
			// Shows the raw coordinates and address list behind the state detection.
			AppBase.Alert.ShowAlert("Latitude=" + GPSData.Latitude + "\r\nLongitude=" + GPSData.Longitude + "\r\n\r\n" + GPSData.Addresses);
		}

		private void TruckInfo_Checked(object sender, EventArgs e)
		{
			// The handler flips the checkbox itself, then saves the new value and rebuilds the
			// button, since this option gates Start.
			TruckInfoCheckBox.IsChecked = !TruckInfoCheckBox.IsChecked;
			App.Settings.Data.IFTATruckInfo = TruckInfoCheckBox.IsChecked;
			App.Settings.Save();
			SetStartLoggingButton();
		}

		private void StartStopButton_Clicked(object sender, EventArgs e)
		{
			StartStopLogging();
			// Runs after the toggle so the button text follows the new logging state.
			SetStartLoggingButton();
		}

		private void EmailButton_Clicked(object sender, EventArgs e)
		{
			EmailLogFile();
		}

		private void EmailLogFile()
		{
			AppBase.Alert.ShowQuickInfoMessage(Language.Base.IFTA_Emailing);
			SendEmailThread = new System.Threading.Thread(SendLogFile);
			// The flag is set before the thread starts. SendLogFile then overwrites it with the
			// logger's own e-mailing state, so this value holds only until the send finishes.
			IsEmailingFile = true;
			SendEmailThread.Start();
			SetStartLoggingButton();
		}

		/// <summary>
		/// Runs on SendEmailThread. It reads the logger's own e-mailing flag after the send, then
		/// returns to the main thread for UI work.
		/// </summary>
		private void SendLogFile()
		{
			IFTALogging.EmailLogFile();
			IsEmailingFile = IFTALogging.IsEmailingLogFile;
			Device.BeginInvokeOnMainThread(() => { SendLogFileUI(); });
		}

		/// <summary>
		/// Runs on the main thread once the send ends. A pending delete happens only here, so the
		/// file is e-mailed before it is removed.
		/// </summary>
		private void SendLogFileUI()
		{
			if(IsDeletingFile)
			{
				IsDeletingFile = false;
				IFTALogging.DeleteLogFile();
				InitializeState();
			}
			SetStartLoggingButton();
			UpdateGUI();
		}

		/// <summary>
		/// Records one more line into the log before sending. Delete means e-mail then delete: the
		/// flag tells SendLogFileUI to remove the file and reset the state totals after the send.
		/// </summary>
		private void DeleteButton_Clicked(object sender, EventArgs e)
		{
			IFTALogging.OpenLogFile();
			IFTALogging.RecordData();
			IFTALogging.CloseLogFile();
			IsDeletingFile = true;
			EmailLogFile();
			SetStartLoggingButton();
		}

		/// <summary>
		/// Puts the State* fields back to the -1 "no baseline" values and resets the logger's saved
		/// settings. GetState then runs on the calling thread to find the state again.
		/// </summary>
		private void InitializeState()
		{
			State = "";
			StateDuration = -1;
			StateDistance = -1;
			StateFuelUsed = -1;
			StateIdleFuelUsed = -1;
			StateTotalHours = -1;
			StateIdleHours = -1;
			IFTALogging.InitializeSettings();
			GetState(null);
		}

		#endregion EventHandlers
	}
}
