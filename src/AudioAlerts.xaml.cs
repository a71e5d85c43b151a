/*
 * Edits the audio alert settings held in AudioAlert.Range for one of three contexts: app-wide
 * alerts, dash alerts or a gauge alert. OnAppearingAsync picks the context from the previous page,
 * ShowPage builds the rows, and OnResume calls ShowAlertData to copy the stored values into page
 * fields and entries. Each row's link toggles an edit view, and closing it or completing the entry
 * runs a matching Edit_ parser. On leaving, EditPage parses every entry, and SaveAlertData raises
 * Update flags for changed values before writing them back. Browse copies a picked file into the
 * alert folder, Play previews the alert through App.AudioPlayer, and Reset or Restore reload the
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

using DalleLor;

namespace FennoVan
	{
	public partial class AudioAlerts : AsyncBasePage
		{
		PageLink AlertWarmUpLink = null;
		PageLink AlertCountLink = null;
		PageLink AlertTimeoutLink = null;
		CheckBox AlertShowCheckBox = null;
		PageLink AlertFileLink = null;
		PageLink AlertVolumeLink = null;
		PageLink AlertTTSTextLink = null;
		PageLink AlertTTSPitchLink = null;
		PageLink AlertTTSVolumeLink = null;
		CheckBox SilentBackgroundCheckBox = null;
		CheckBox SilentReconnectionCheckBox = null;

		/// <summary>
		/// GetAlertData repoints these at AudioAlert.Range and its Alert. SaveAlertData compares
		/// the edited fields against them to detect changes, then writes the new values into them.
		/// </summary>
		Audio.Alert RangeAlert = new Audio.Alert();
		Range Range = new Range();
		string TTSGaugeName = "";

		/// <summary>
		/// Working copies of the alert values. The Edit_ methods fill them from the entries, and
		/// ShowAlertData fills them from the stored alert.
		/// </summary>
		bool ShowAlert = false;
		int WarmUpTime = 0;
		int AlertCount = 0;
		int AlertTimeout = 0;
		string AlertFileName = "";
		float AlertAudioVolume = 0;
		string AlertTTSText = "";
		float AlertPitch = 0;
		float AlertTTSVolume = 0;

		/// <summary>
		/// Lets the Play button act as a toggle: PlayAlert sets it before playing, and
		/// StopPlayingAlert clears it.
		/// </summary>
		bool IsPlayingAlert = false;

		/// <summary>
		/// OnAppearingAsync sets one of these from the previous page. They choose which rows
		/// SetControlLayouts shows and which reset AlertReset_Clicked applies.
		/// </summary>
		bool IsAppAlerts = false;
		bool IsDashAlerts = false;
		bool IsGaugeAlerts = false;

		/// <summary>
		/// Supplies the title, range, stored alert and gauge name the page reads. It also receives
		/// the Update flags that SaveAlertData and AlertBrowse_Clicked raise.
		/// </summary>
		public AudioAlert AudioAlert = new AudioAlert();

		public AudioAlerts()
			{
			InitializeComponent();
			}

		public override async Task<bool> OnStart()
			{
			if (!await base.OnStart()) return false;
			await OnResume();
			return true;
			}

		public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true, bool DelayConnectData = false)
			{
			// Skipped on return from the background, so the context chosen on first appearance
			// stays set. These flags are never cleared. Any previous page other than Settings1 or
			// DashCustomize counts as a gauge.
			if (!App.IsWasBackground)
				if (App.PreviousPageId == App.ClassId(App.Pages.Settings1)) IsAppAlerts = true;
				else if (App.PreviousPageId == App.ClassId(App.Pages.DashCustomize)) IsDashAlerts = true;
				else IsGaugeAlerts = true;
			// The base is called with fixed arguments rather than the ones passed in.
			if (!await base.OnAppearingAsync(true, false)) return false;
			return true;
			}

		const string RangeValueToken = "#RangeValue#";
		string AlertEditShowText = "";

		public override async Task<bool> OnDisappearingAsync()
			{
			try
				{
				// Nothing is parsed or saved while the file picker is open (App.IsBrowsing).
				// OnResume likewise skips reloading then, so unsaved entries survive the round
				// trip to the picker.
				if (!App.IgnoreDisappearing(IsPageLoaded) && !App.IsBrowsing)
					{
					// EditPage must run first so the fields hold the parsed entry values that
					// SaveAlertData copies out.
					await EditPage();
					SaveAlertData();

					await ClosePage();
					}
				if (!await base.OnDisappearingAsync()) return false;
				return true;
				}
			catch (Exception Exception)
				{
				// Errors are reported through RaiseSystemError, and the method returns false
				// instead of throwing.
				await RaiseSystemError("DashAlerts OnDisappearingAsync - " + App.CurrentPage.ClassId, Exception);
				return false;
				}
			}

		public override async Task OnClosingAsync()
			{
			await ClosePage();
			await base.OnClosingAsync();
			}

		async Task ClosePage()
			{
			await EditPage();
			}

		public override async Task ShowPage(ContentPage ContentPage)
			{
			await base.ShowPage(this);

			// Numeric entries below get width 60. The file and spoken-text entries pass 0.
			Controls.SetRowHeader(AlertTitle, AudioAlert.Title, TextSizes.TextBody, 35);

			AlertShowCheckBox = Controls.GetCheckBoxLeft(AlertShowLayout, ShowAlert, Language.Base.AudioAlert_Show, AudioAlert.AlertShowText, TextSizes.TextSettings, false, 30);

			AlertWarmUpLink = Controls.GetPageLink(AlertWarmUpLayout, Language.Base.AudioAlert_WarmUp, Language.Base.AudioAlert_WarmUpText, TextSizes.TextSettings);
			AlertWarmUpEntry.SetProperties(WarmUpTime.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
			AlertCountLink = Controls.GetPageLink(AlertCountLayout, Language.Base.AudioAlert_Count, Language.Base.AudioAlert_CountText + Language.Base.AudioAlert_CountText1, TextSizes.TextSettings);
			AlertCountEntry.SetProperties(AlertCount.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);
			AlertTimeoutLink = Controls.GetPageLink(AlertTimeoutLayout, Language.Base.AudioAlert_Timeout, Language.Base.AudioAlert_TimeoutText, TextSizes.TextSettings);
			AlertTimeoutEntry.SetProperties(AlertTimeout.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);

			AlertFileLink = Controls.GetPageLink(AlertFileLayout, Language.Base.AudioAlert_File, Language.Base.AudioAlert_FileText, TextSizes.TextSettings);
			AlertFileEntry.SetProperties(AlertFileName, TextSizes.TextSettings, "", 0);
			// The file name can't be typed. It only changes through BrowseAlertFile or
			// ShowAlertData.
			AlertFileEntry.IsEnabled = false;

			AlertVolumeLink = Controls.GetPageLink(AlertVolumeLayout, Language.Base.AudioAlert_Volume, Language.Base.AudioAlert_VolumeText, TextSizes.TextSettings);
			AlertVolumeEntry.SetProperties(AlertAudioVolume.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);

			AlertTTSTextLink = Controls.GetPageLink(AlertTTSTextLayout, Language.Base.AudioAlert_TTS, 
				Language.Base.AudioAlert_TTSText, TextSizes.TextSettings);
			AlertTTSTextEntry.SetProperties(AlertTTSText, TextSizes.TextSettings, Language.Base.AudioAlert_TTSPlaceHolder, 0);

			AlertTTSPitchLink = Controls.GetPageLink(AlertTTSPitchLayout, Language.Base.AudioAlert_TTSPitch, 
				Language.Base.AudioAlert_TTSPitchText, TextSizes.TextSettings);
			AlertTTSPitchEntry.SetProperties(AlertPitch.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);

			AlertTTSVolumeLink = Controls.GetPageLink(AlertTTSVolumeLayout, Language.Base.AudioAlert_TTSVolume, 
				Language.Base.AudioAlert_TTSVolumeText, TextSizes.TextSettings);
			AlertTTSVolumeEntry.SetProperties(AlertTTSVolume.ToString(), KeyboardTypes.Numeric, TextSizes.TextSettings, "", 60);

			// These two checkboxes are bound to App.Settings.Data rather than to AudioAlert.
			// SetControlLayouts hides them except for app-wide alerts.
			SilentBackgroundCheckBox = Controls.GetCheckBoxLeft(SilentBackgroundLayout, App.Settings.Data.SilentBackground, 
				Language.Base.Settings_SilentBackground, Language.Base.Settings_SilentBackgroundText, TextSizes.TextSettings, false, -1);
			SilentReconnectionCheckBox = Controls.GetCheckBoxLeft(SilentReconnectionLayout, App.Settings.Data.SilentReconnection, 
				Language.Base.Settings_SilentReconnection, Language.Base.Settings_SilentReconnectionText, TextSizes.TextSettings, false, -1);

			AlertBrowse.Text = Language.Base.AudioAlert_BrowseButton;
			AlertPlay.Text = Language.Base.AudioAlert_PlayButton;
			AlertReset.Text = Language.Base.AudioAlert_ResetButton;
			AlertRestore.Text = Language.Base.AudioAlert_RestoreButton;

			// Must follow the control creation above, because SetControlLayouts reads the
			// checkboxes created here.
			SetControlTexts();
			SetControlLayouts();
			}

		public override async Task<bool> ConnectData(bool ForceMonitoring = false, bool ForceShowVehicleVIN = false, bool IsReconnectingData = false, bool IsMoreDataToConnect = true)
			{
			// Passes false for IsMoreDataToConnect whatever the caller passed.
			if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false)) return false;
			return true;
			}

		private void SetControlTexts()
			{
			if (AudioAlert.IsAlertIconGauge) AlertEditShowText = Language.Base.AudioAlert_RangeValue1;
			else AlertEditShowText = Language.Base.AudioAlert_RangeValue1.Replace(RangeValueToken, Language.Base.AudioAlert_RangeValue2);
			}

		private void SetControlLayouts()
			{
			// App-wide alerts hide warm-up, count and timeout. The other contexts hide the silent
			// checkboxes, and dash alerts also hide warm-up, so warm-up is visible only for gauge
			// alerts.
			if (IsAppAlerts)
				{
				AlertWarmUpLayout.IsVisible = false;
				AlertCountLayout.IsVisible = false;
				AlertTimeoutLayout.IsVisible = false;
				}
			else
				{
				SilentBackgroundCheckBox.IsVisible = false;
				SilentReconnectionCheckBox.IsVisible = false;

				if (IsDashAlerts) AlertWarmUpLayout.IsVisible = false;
				}

			// The show row is always visible for a TPMS gauge icon. Otherwise it hides only when
			// this is app-wide alerts and Range.Value equals -999. For example, a gauge context
			// shows it, and an app context with Value -999 hides it.
			if (AudioAlert.IsAlertIconTPMSGauge) AlertShowLayout.IsVisible = true;
			else AlertShowLayout.IsVisible = !IsAppAlerts || AudioAlert.Range.Value != -999;
			AlertShowSeparator.IsVisible = AlertShowLayout.IsVisible;

			// Play starts enabled only if a file name or spoken text was loaded.
			AlertPlay.IsEnabled = AlertFileName != "" || AlertTTSText != "";
			}

		/// <summary>
		/// Refreshes only the Play button's enabled state, from the stored alert.
		/// </summary>
		public override async Task DisplayData()
			{
			SetPlayButton();
			}

		/// <summary>
		/// While the picker is open the entries are left alone. Otherwise ShowAlertData reloads
		/// them from AudioAlert.
		/// </summary>
		public override async Task OnResume()
			{
			if (App.IsBrowsing) return;
			await base.OnResume();
			ShowAlertData();
			}

		/// <summary>
		/// Parses entries in a fixed order and stops at the first failure, whose parser has already
		/// shown an error. Spoken text is not parsed here. During an app reset, nothing is parsed
		/// and the result is true.
		/// </summary>
		async Task<bool> EditPage()
			{
			if (App.ResetApp) return true;
			if (!await Edit_AlertWarmUp()) return false;
			if (!await Edit_AlertCount()) return false;
			if (!await Edit_AlertTimeout()) return false;
			if (!await Edit_AlertAudioFile()) return false;
			if (!await Edit_AlertAudioVolume()) return false;
			if (!await Edit_AlertPitch()) return false;
			if (!await Edit_AlertTTSVolume()) return false;

			return true;
			}

		async Task<bool> Edit_AlertShow(string EditShowText, CheckBox AlertShowCheckBox, DataEntry AlertFileEntry, DataEntry AlertTTSEntry)
			{
			ShowAlert = AlertShowCheckBox.IsChecked;
			if (AlertFileEntry.Text.Trim() == "" && AlertTTSEntry.Text.Trim() == "")
				{
				AlertFileEntry.Text = AudioAlert.Range.Alert.File;
				AlertTTSEntry.Text = AudioAlert.Range.Alert.TTSText;
				await App.Alert.ShowAlert(Language.Base.AudioAlert_Show, EditShowText, 0, 0, true);
				return false;
				}
			return true;
			}

		/// <summary>
		/// An empty entry takes the warm-up from App.VehicleDash.Data.RangeAlert. The "0" prefix
		/// turns "15" into "015", which parses as 15. A negative such as "-5" becomes "0-5" and
		/// fails. TryParse then leaves WarmUpTime at 0, and that is what the entry shows.
		/// </summary>
		async Task<bool> Edit_AlertWarmUp()
			{
			string Input = AlertWarmUpEntry.Text.Trim();
			if (Input == "") WarmUpTime = App.VehicleDash.Data.RangeAlert.WarmUpTime;
			else
				{
				if (!int.TryParse("0" + Input, out WarmUpTime))
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_WarmUp, Language.Base.Settings_NumericError, 0, 0, true);
					AlertWarmUpEntry.Text = Helper.NumericToString(WarmUpTime, 2);
					return false;
					}
				}
			AlertWarmUpEntry.Text = WarmUpTime.ToString();
			return true;
			}

		/// <summary>
		/// Empty input means one alert. Because of the "0" prefix negatives fail to parse, so the
		/// smallest parsed value is 0, and the floor below lifts it to 1.
		/// </summary>
		async Task<bool> Edit_AlertCount()
			{
			string Input = AlertCountEntry.Text.Trim();
			if (Input == "") AlertCount = 1;
			else
				{
				if (!int.TryParse("0" + Input, out AlertCount))
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_Count, Language.Base.Settings_NumericError, 0, 0, true);
					AlertCountEntry.Text = Helper.NumericToString(AlertCount, 2);
					return false;
					}
				}
			if (AlertCount < 1) AlertCount = 1;
			AlertCountEntry.Text = AlertCount.ToString();
			return true;
			}

		/// <summary>
		/// Empty input means a timeout of 0. A failed parse leaves AlertTimeout at 0 and shows 0 in
		/// the entry.
		/// </summary>
		async Task<bool> Edit_AlertTimeout()
			{
			string Input = AlertTimeoutEntry.Text.Trim();
			if (Input == "")
				{
				AlertTimeout = 0;
				return true;
				}
			if (!int.TryParse("0" + Input, out AlertTimeout))
				{
				await App.Alert.ShowAlert(Language.Base.AudioAlert_Timeout, Language.Base.Settings_NumericError, 0, 0, true);
				AlertTimeoutEntry.Text = Helper.NumericToString(AlertTimeout, 2);
				return false;
				}
			return true;
			}

		async Task<bool> Edit_AlertAudioFile()
			{
			// An empty name skips the existence check, since spoken text alone can make an alert.
			AlertFileName = AlertFileEntry.Text.Trim();

			// A named file must already exist in Audio.AlertFilePath, where BrowseAlertFile copies
			// picked files.
			if (AlertFileName != "" && !Helper.FileExists(Audio.AlertFilePath, AlertFileName))
				{
				await App.Alert.ShowAlert(Language.Base.AudioAlert_File, Language.Base.AudioAlert_FileMissing, 0, 0, true);
				return false;
				}
			return true;
			}

		/// <summary>
		/// Empty input, 0, or anything over 100 becomes 100. The "0" prefix lets ".5" parse as
		/// "0.5", which is kept. "150" becomes 100. The decimal separator follows the current
		/// culture, since no format provider is given.
		/// </summary>
		async Task<bool> Edit_AlertAudioVolume()
			{
			string Input = AlertVolumeEntry.Text.Trim();
			if (Input == "") AlertAudioVolume = 100;
			else
				{
				if (!float.TryParse("0" + Input, NumberStyles.AllowDecimalPoint, null, out AlertAudioVolume))
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_Volume, Language.Base.Settings_NumericError, 0, 0, true);
					AlertVolumeEntry.Text = Helper.NumericToString(AlertAudioVolume, 2);
					return false;
					}
				}
			if (AlertAudioVolume == 0 || AlertAudioVolume > 100) AlertAudioVolume = 100;
			AlertVolumeEntry.Text = AlertAudioVolume.ToString();
			return true;
			}

		/// <summary>
		/// Pitch keeps values above 0 up to 20. Empty input, 0, or anything over 20 becomes 10, so
		/// "25" gives 10 and "1.5" stays 1.5.
		/// </summary>
		async Task<bool> Edit_AlertPitch()
			{
			string Input = AlertTTSPitchEntry.Text.Trim();
			if (Input == "") AlertPitch = 10;
			else
				{
				if (!float.TryParse("0" + Input, NumberStyles.AllowDecimalPoint, null, out AlertPitch))
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_TTSPitch, Language.Base.Settings_NumericError, 0, 0, true);
					AlertTTSPitchEntry.Text = Helper.NumericToString(AlertPitch, 2);
					return false;
					}
				}
			if (AlertPitch == 0 || AlertPitch > 20) AlertPitch = 10;
			AlertTTSPitchEntry.Text = AlertPitch.ToString();
			return true;
			}

		/// <summary>
		/// Uses the same 0-to-100 rule as the audio volume: empty input, 0 or over 100 gives 100.
		/// </summary>
		async Task<bool> Edit_AlertTTSVolume()
			{
			string Input = AlertTTSVolumeEntry.Text.Trim();
			if (Input == "") AlertTTSVolume = 100;
			else
				{
				if (!float.TryParse(Input, NumberStyles.AllowDecimalPoint, null, out AlertTTSVolume))
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_Volume, Language.Base.Settings_NumericError, 0, 0, true);
					AlertTTSVolumeEntry.Text = Helper.NumericToString(AlertTTSVolume, 2);
					return false;
					}
				}
			if (AlertTTSVolume == 0 || AlertTTSVolume > 100) AlertTTSVolume = 100;
			AlertTTSVolumeEntry.Text = AlertTTSVolume.ToString();
			return true;
			}

		/// <summary>
		/// Sets the baseline that SaveAlertData compares against, taken from the alert currently
		/// held in AudioAlert.
		/// </summary>
		private void GetAlertData()
			{
			TTSGaugeName = this.AudioAlert.TTSGaugeName;
			Range = AudioAlert.Range;
			RangeAlert = Range.Alert;

			ShowAlert = Range.Show;
			WarmUpTime = Range.WarmUpTime;
			AlertCount = RangeAlert.AlertCount;
			AlertTimeout = RangeAlert.AlertTimeout;
			AlertFileName = RangeAlert.File;
			AlertAudioVolume = RangeAlert.AudioVolume;
			AlertTTSText = RangeAlert.TTSText;
			AlertPitch = RangeAlert.Pitch;
			AlertTTSVolume = RangeAlert.TTSVolume;
			}

		/// <summary>
		/// Overwrites every entry and the checkbox from the stored alert, discarding unsaved edits.
		/// Whole numbers go through Helper.NumericToString with 2, and floats through ToString.
		/// </summary>
		private void ShowAlertData()
			{
			GetAlertData();

			AlertShowCheckBox.IsChecked = ShowAlert;
			AlertWarmUpEntry.Text = Helper.NumericToString(WarmUpTime, 2);
			AlertCountEntry.Text = Helper.NumericToString(AlertCount, 2);
			AlertTimeoutEntry.Text = Helper.NumericToString(AlertTimeout, 2);
			AlertFileEntry.Text = AlertFileName;
			AlertVolumeEntry.Text = AlertAudioVolume.ToString();
			AlertTTSTextEntry.Text = AlertTTSText;
			AlertTTSPitchEntry.Text = AlertPitch.ToString();
			AlertTTSVolumeEntry.Text = AlertTTSVolume.ToString();
			}

		/// <summary>
		/// Each changed value raises its own Update flag plus UpdateAudioAlert. Flags are only ever
		/// set here, never cleared. The comparison must come before the writes at the end, or no
		/// change would be seen.
		/// </summary>
		private void SaveAlertData()
			{
			if (ShowAlert != Range.Show)
				{
				AudioAlert.UpdateAlertShow = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (WarmUpTime != Range.WarmUpTime)
				{
				AudioAlert.UpdateAlertWarmUp = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (AlertCount != RangeAlert.AlertCount)
				{
				AudioAlert.UpdateAlertCount = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (AlertTimeout != RangeAlert.AlertTimeout)
				{
				AudioAlert.UpdateAlertTimeout = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (AlertFileName != RangeAlert.File)
				{
				AudioAlert.UpdateAlertFile = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (AlertAudioVolume != RangeAlert.AudioVolume)
				{
				AudioAlert.UpdateAudioVolume = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (AlertTTSText != RangeAlert.TTSText)
				{
				AudioAlert.UpdateAlertTTS = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (AlertPitch != RangeAlert.Pitch)
				{
				AudioAlert.UpdateAlertPitch = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			if (AlertTTSVolume != RangeAlert.TTSVolume)
				{
				AudioAlert.UpdateTTSVolume = true;
				AudioAlert.UpdateAudioAlert = true;
				}

			Range.Show = ShowAlert;
			Range.WarmUpTime = WarmUpTime;
			RangeAlert.AlertCount = AlertCount;
			RangeAlert.AlertTimeout = AlertTimeout;
			RangeAlert.File = AlertFileName;
			RangeAlert.AudioVolume = AlertAudioVolume;
			RangeAlert.TTSText = AlertTTSText;
			RangeAlert.Pitch = AlertPitch;
			RangeAlert.TTSVolume = AlertTTSVolume;
			}

		async Task<bool> ResetAppAlerts()
			{
			// Declining the confirmation returns false, and the caller then skips reloading the
			// entries.
			if (!await App.Alert.ShowConfirmAlertYesNo(Language.Base.AudioAlert_ResetButton, Language.Base.AudioAlert_ResetWarning)) return false;

			AudioAlert.Range.Alert.Reset();

			List<string> FileNames = new List<string>(Helper.GetFileNames(Audio.AlertFilePath));
			foreach (string FileName in FileNames)
				{
				// Every file in the alert folder except Ringtone.mp3 is deleted. That is the name
				// BrowseAlertFile refuses, so a picked file never replaces it.
				if (FileName != "Ringtone.mp3") Helper.DeleteFile(Audio.AlertFilePath, FileName);
				}

			return true;
			}

		/// <summary>
		/// Dash alerts reset to hidden, with every other alert value taken from the app-wide
		/// defaults in App.Settings.Data.AudioAlert. WarmUpTime is not touched.
		/// </summary>
		void ResetDashAlerts()
			{
			AudioAlert.Range.Show = false;
			AudioAlert.Range.Alert.AlertCount = App.Settings.Data.AudioAlert.AlertCount;
			AudioAlert.Range.Alert.AlertTimeout = App.Settings.Data.AudioAlert.AlertTimeout;
			AudioAlert.Range.Alert.File = App.Settings.Data.AudioAlert.File;
			AudioAlert.Range.Alert.AudioVolume = App.Settings.Data.AudioAlert.AudioVolume;
			AudioAlert.Range.Alert.TTSText = App.Settings.Data.AudioAlert.TTSText;
			AudioAlert.Range.Alert.Pitch = App.Settings.Data.AudioAlert.Pitch;
			AudioAlert.Range.Alert.TTSVolume = App.Settings.Data.AudioAlert.TTSVolume;
			}

		/// <summary>
		/// Gauge alerts reset to the vehicle dash's RangeAlert, including its Show flag. WarmUpTime
		/// is not touched.
		/// </summary>
		private void ResetGaugeAlerts()
			{
			AudioAlert.Range.Show = App.VehicleDash.Data.RangeAlert.Show;
			AudioAlert.Range.Alert.AlertCount = App.VehicleDash.Data.RangeAlert.Alert.AlertCount;
			AudioAlert.Range.Alert.AlertTimeout = App.VehicleDash.Data.RangeAlert.Alert.AlertTimeout;
			AudioAlert.Range.Alert.File = App.VehicleDash.Data.RangeAlert.Alert.File;
			AudioAlert.Range.Alert.AudioVolume = App.VehicleDash.Data.RangeAlert.Alert.AudioVolume;
			AudioAlert.Range.Alert.TTSText = App.VehicleDash.Data.RangeAlert.Alert.TTSText;
			AudioAlert.Range.Alert.Pitch = App.VehicleDash.Data.RangeAlert.Alert.Pitch;
			AudioAlert.Range.Alert.TTSVolume = App.VehicleDash.Data.RangeAlert.Alert.TTSVolume;
			}

		/// <summary>
		/// The handler flips the checkbox itself. Only the page field changes here, and it is
		/// stored on leaving through SaveAlertData.
		/// </summary>
		private void AlertShow_Checked(object sender, EventArgs e)
			{
			AlertShowCheckBox.IsChecked = !AlertShowCheckBox.IsChecked;
			ShowAlert = AlertShowCheckBox.IsChecked;
			}

		/// <summary>
		/// Each row follows this pattern: the edit view and its link separator toggle in opposite
		/// states. Opening focuses the entry, and closing runs the row's completion handler to
		/// parse it.
		/// </summary>
		private void AlertWarmUp_Clicked(object sender, EventArgs e)
			{
			AlertWarmUpView.IsVisible = !AlertWarmUpView.IsVisible;
			AlertWarmUpLink.LineSeparator.IsVisible = !AlertWarmUpLink.LineSeparator.IsVisible;
			if (AlertWarmUpView.IsVisible) AlertWarmUpEntry.Focus();
			else AlertWarmUpEntry_Completed(sender, e);
			}

		/// <summary>
		/// On a parse failure the keyboard stays up and the entry shows the reset value.
		/// </summary>
		private async void AlertWarmUpEntry_Completed(object sender, EventArgs e)
			{
			if (!await Edit_AlertWarmUp()) return;
			DeviceHelper.HideKeyboard();
			}

		private void AlertCount_Clicked(object sender, EventArgs e)
			{
			AlertCountView.IsVisible = !AlertCountView.IsVisible;
			AlertCountLink.LineSeparator.IsVisible = !AlertCountLink.LineSeparator.IsVisible;
			if (AlertCountView.IsVisible) AlertCountEntry.Focus();
			else AlertCountEntry_Completed(sender, e);
			}

		private async void AlertCountEntry_Completed(object sender, EventArgs e)
			{
			if (!await Edit_AlertCount()) return;
			DeviceHelper.HideKeyboard();
			}

		private void AlertTimeout_Clicked(object sender, EventArgs e)
			{
			AlertTimeoutView.IsVisible = !AlertTimeoutView.IsVisible;
			AlertTimeoutLink.LineSeparator.IsVisible = !AlertTimeoutLink.LineSeparator.IsVisible;
			if (AlertTimeoutView.IsVisible) AlertTimeoutEntry.Focus();
			else AlertTimeoutEntry_Completed(sender, e);
			}

		private async void AlertTimeoutEntry_Completed(object sender, EventArgs e)
			{
			if (!await Edit_AlertTimeout()) return;
			DeviceHelper.HideKeyboard();
			}

		private void AlertFile_Clicked(object sender, EventArgs e)
			{
			AlertFileView.IsVisible = !AlertFileView.IsVisible;
			AlertFileLink.LineSeparator.IsVisible = !AlertFileLink.LineSeparator.IsVisible;
			// Opening the file view resets the Play label, and closing it stops any preview before
			// the name is checked.
			if (AlertFileView.IsVisible)
				{
				AlertFileEntry.Focus();
				AlertPlay.Text = Language.Base.AudioAlert_PlayButton;
				}
			else
				{
				StopPlayingAlert(AlertPlay);
				AlertFileEntry_Completed(sender, e);
				}
			}

		private async void AlertFileEntry_Completed(object sender, EventArgs e)
			{
			// The view collapses only when the file check passes. Otherwise it stays open with the
			// error shown.
			if (!await Edit_AlertAudioFile()) return;
			AlertFileView.IsVisible = false;
			AlertFileLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
			}

		private void AlertVolume_Clicked(object sender, EventArgs e)
			{
			AlertVolumeView.IsVisible = !AlertVolumeView.IsVisible;
			AlertVolumeLink.LineSeparator.IsVisible = !AlertVolumeLink.LineSeparator.IsVisible;
			if (AlertVolumeView.IsVisible) AlertVolumeEntry.Focus();
			else AlertVolumeEntry_Completed(sender, e);
			}

		private async void AlertVolumeEntry_Completed(object sender, EventArgs e)
			{
			if (!await Edit_AlertAudioVolume()) return;
			AlertVolumeView.IsVisible = false;
			AlertVolumeLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
			}

		private void AlertTTSText_Clicked(object sender, EventArgs e)
			{
			AlertTTSTextView.IsVisible = !AlertTTSTextView.IsVisible;
			AlertTTSTextLink.LineSeparator.IsVisible = !AlertTTSTextLink.LineSeparator.IsVisible;

			if (AlertTTSTextView.IsVisible) AlertTTSTextEntry.Focus();
			else AlertTTSTextEntry_Completed(sender, e);
			}

		/// <summary>
		/// Spoken text is taken as typed, with no checks, and may be empty.
		/// </summary>
		private void AlertTTSTextEntry_Completed(object sender, EventArgs e)
			{
			AlertTTSText = AlertTTSTextEntry.Text.Trim();
			SetPlayButton();

			AlertTTSTextView.IsVisible = false;
			AlertTTSTextLink.LineSeparator.IsVisible = true;

			DeviceHelper.HideKeyboard();
			}

		private void AlertTTSPitch_Clicked(object sender, EventArgs e)
			{
			AlertTTSPitchView.IsVisible = !AlertTTSPitchView.IsVisible;
			AlertTTSPitchLink.LineSeparator.IsVisible = !AlertTTSPitchLink.LineSeparator.IsVisible;

			if (AlertTTSPitchView.IsVisible) AlertTTSPitchEntry.Focus();
			else AlertTTSPitchEntry_Completed(sender, e);
			}

		private async void AlertTTSPitchEntry_Completed(object sender, EventArgs e)
			{
			if (!await Edit_AlertPitch()) return;

			AlertTTSPitchView.IsVisible = false;
			AlertTTSPitchLink.LineSeparator.IsVisible = true;

			DeviceHelper.HideKeyboard();
			}

		private void AlertTTSVolume_Clicked(object sender, EventArgs e)
			{
			AlertTTSVolumeView.IsVisible = !AlertTTSVolumeView.IsVisible;
			AlertTTSVolumeLink.LineSeparator.IsVisible = !AlertTTSVolumeLink.LineSeparator.IsVisible;

			if (AlertTTSVolumeView.IsVisible) AlertTTSVolumeEntry.Focus();
			else AlertTTSVolumeEntry_Completed(sender, e);
			}

		private async void AlertTTSVolumeEntry_Completed(object sender, EventArgs e)
			{
			if (!await Edit_AlertTTSVolume()) return;

			AlertTTSVolumeView.IsVisible = false;
			AlertTTSVolumeLink.LineSeparator.IsVisible = true;

			DeviceHelper.HideKeyboard();
			}

		/// <summary>
		/// Unlike the alert values, the silent options go straight into App.Settings, marked by
		/// IsUpdated, rather than being saved on leaving.
		/// </summary>
		private void SilentBackground_Checked(object sender, EventArgs e)
			{
			SilentBackgroundCheckBox.IsChecked = !SilentBackgroundCheckBox.IsChecked;
			App.Settings.Data.SilentBackground = SilentBackgroundCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
			}

		private void SilentReconnection_Checked(object sender, EventArgs e)
			{
			SilentReconnectionCheckBox.IsChecked = !SilentReconnectionCheckBox.IsChecked;
			App.Settings.Data.SilentReconnection = SilentReconnectionCheckBox.IsChecked;
			App.Settings.IsUpdated = true;
			}

		private async void AlertBrowse_Clicked(object sender, EventArgs e)
			{
			// Play stays disabled while browsing. SetPlayButton re-enables it only after a
			// successful pick.
			AlertPlay.IsEnabled = false;
			if (!await BrowseAlertFile(AlertFileEntry)) return;
			// A new file name is written into the stored alert immediately, with its flags raised.
			// SaveAlertData would otherwise see AlertFileName equal to RangeAlert.File and record
			// no change.
			if (AlertFileData.FileName != RangeAlert.File)
				{
				RangeAlert.File = AlertFileData.FileName;
				AudioAlert.UpdateAlertFile = true;
				AudioAlert.UpdateAudioAlert = true;
				}
			SetPlayButton();
			}

		/// <summary>
		/// Holds the last Helper.Browse result. AlertBrowse_Clicked reads its FileName after
		/// BrowseAlertFile returns true.
		/// </summary>
		private App.FileDataContents AlertFileData = null;
		/// <summary>
		/// Clears the current name and stops playback before opening the picker. It then rejects,
		/// in order, a cancel, a picker error, empty data, an extension not in
		/// Audio.AlertExtensions, and the reserved Ringtone.mp3. Only then are the bytes written
		/// into the alert folder.
		/// </summary>
		async Task<bool> BrowseAlertFile(DataEntry AlertFileEntry)
			{
			try
				{
				AlertFileName = "";
				StopPlayingAlert();
				AlertFileData = await Helper.Browse();
				if (AlertFileData.Status == App.FileDataStatus.Cancel) return false;
				if (AlertFileData.Status == App.FileDataStatus.Error)
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_BrowseError + Language.Base.Common_ContactSupport, 0, 0, true);
					return false;
					}
				if (AlertFileData.DataArray.Length == 0)
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_FileEmpty, 0, 0, true);
					return false;
					}
				if (!Audio.AlertExtensions.Contains(AlertFileData.FileExt))
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_FileExtension, 0, 0, true);
					return false;
					}
				if (AlertFileData.FileName == "Ringtone.mp3")
					{
					await App.Alert.ShowAlert(Language.Base.AudioAlert_FileReserved.Replace("#AlertName#", "Ringtone.mp3"), 0, 0, true);
					return false;
					}

				AlertFileName = AlertFileData.FileName;
				AlertFileEntry.Text = AlertFileName;
				Helper.WriteFileBytes(Audio.AlertFilePath, AlertFileName, AlertFileData.DataArray, true);

				return true;
				}
			catch (Exception Exception)
				{
				await RaiseSystemError("DashAlerts BrowseAlertFile", Exception);
				return false;
				}
			}

		/// <summary>
		/// Enables Play when the stored alert has a file name or spoken text.
		/// </summary>
		void SetPlayButton()
			{
			AlertPlay.IsEnabled = RangeAlert.File != "" || RangeAlert.TTSText != "";
			}

		private async void AlertPlay_Clicked(object sender, EventArgs e)
			{
			await PlayAlert(RangeAlert, AlertFileEntry, AlertVolumeEntry, AlertTTSVolumeEntry, AlertPlay, AlertFileData);
			}

		/// <summary>
		/// A press during playback only stops it. Otherwise the file, volume, pitch and spoken
		/// volume are parsed first. Playback uses the stored file name, the page's volume and pitch
		/// values, and text from Alert.GetTTSText built with the gauge name.
		/// </summary>
		async Task PlayAlert(Audio.Alert Alert, DataEntry AlertFileEntry, DataEntry AlertVolumeEntry, DataEntry TTSAlertVolumeEntry, AppButton AlertPlayButton, App.FileDataContents FileData)
			{
			try
				{
				if (IsPlayingAlert)
					{
					StopPlayingAlert(AlertPlayButton);
					return;
					}
				if (!await Edit_AlertAudioFile())
					{
					AlertVolumeEntry.Focus();
					return;
					}
				if (!await Edit_AlertAudioVolume())
					{
					AlertVolumeEntry.Focus();
					return;
					}
				if (!await Edit_AlertPitch())
					{
					TTSAlertVolumeEntry.Focus();
					return;
					}
				if (!await Edit_AlertTTSVolume())
					{
					TTSAlertVolumeEntry.Focus();
					return;
					}

				// The flag is set before awaiting Play, so a second press re-enters here and takes
				// the stop branch above.
				IsPlayingAlert = true;
				AlertPlayButton.Text = Language.Base.AudioAlert_StopButton;

				string AlertFilePath = Path.Combine(Audio.AlertFilePath, Alert.File);
				if (!await App.AudioPlayer.Play(AlertFilePath, AlertAudioVolume, Alert.GetTTSText(TTSGaugeName, AlertTTSText), AlertPitch, AlertTTSVolume))
					await App.Alert.ShowAlert(Language.Base.AudioAlert_PlayError, 0, 0, true);
				}
			catch (Exception Exception)
				{
				await RaiseSystemError("DashAlerts PlayAlert", Exception);
				}
			// Runs once Play's task completes or an exception is caught, resetting the flag and
			// the button label.
			StopPlayingAlert(AlertPlayButton);
			}

		/// <summary>
		/// With no button passed, playback stops but the button label is left as it is.
		/// </summary>
		void StopPlayingAlert(AppButton AlertPlayButton = null)
			{
			App.AudioPlayer.Stop();
			IsPlayingAlert = false;
			if (AlertPlayButton != null) AlertPlayButton.Text = Language.Base.AudioAlert_PlayButton;
			}

		private async void AlertReset_Clicked(object sender, EventArgs e)
			{
			try
				{
				StopPlayingAlert();

				// The reset depends on the context chosen in OnAppearingAsync. ShowAlertData then
				// reloads the entries from the values the reset just wrote.
				if (IsAppAlerts)
					{
					if (!await ResetAppAlerts()) return;
					}
				else if (IsDashAlerts) ResetDashAlerts();
				else ResetGaugeAlerts();

				ShowAlertData();
				}
			catch (Exception Exception)
				{
				await RaiseSystemError("DashAlerts ResetAlerts", Exception);
				}
			}

		/// <summary>
		/// Restore drops unsaved entry edits by reloading them from the stored alert.
		/// </summary>
		private void AlertRestore_Clicked(object sender, EventArgs e)
			{
			StopPlayingAlert();
			ShowAlertData();
			}
		}
	}
