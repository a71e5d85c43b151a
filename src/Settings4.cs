/*
 * Provides a settings page for an adapter connection: the Bluetooth link mode, CAN and J1708 bus
 * options, heartbeat, buffer sizes and event-log email. The constructor builds the row controls
 * once and hides rows the adapter's hardware or firmware version can't use. It then loads checkbox
 * states from AppData.Storage.Data and from the CANData and J1587 ignore flags. Checkbox handlers
 * flip their own box and apply the value at once where the firmware allows, telling the adapter
 * through HomeBase.CommMessaging only while AppBase.IsConnected; the two Bluetooth mode boxes are
 * saved only when the page is left. Numeric rows open an entry when tapped and validate it through
 * the matching _Edit method when closed. EditPage runs all of those checks in a fixed order on
 * leaving the page or pressing back, and a failed check blocks back navigation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using DalleLor;

namespace FennoVan
{
	public partial class Settings4 : SettingsPage
	{
		/// <summary>
		/// Row checkboxes are created once in InitializeComponents. Each handler below flips its
		/// box by hand and copies IsChecked into a stored setting or bus flag, so box and setting
		/// stay in step only through those handlers and DisplayData.
		/// </summary>
		CheckBox UseBLECheckBox;
		CheckBox UseBT21CheckBox;
		CheckBox BTConnectionCheckBox;
		CheckBox BTForceUnPairCheckBox;
		CheckBox IgnoreCANCheckBox;
		CheckBox IgnoreJ1708CheckBox;
		CheckBox IgnoreJ1587FilteringCheckBox;
		CheckBox J1708KeepPortOpenCheckBox;
		CheckBox Force500kBusCheckBox;
		CheckBox IgnorePGNFilteringCheckBox;
		CheckBox IgnoreHeartbeatCheckBox;
		CheckBox SniffPGNsCheckBox;
		CheckBox NotificationsCheckBox;
		CheckBox AutoSendEventLogCheckBox;
		/// <summary>
		/// Tappable rows. Most numeric ones open an entry view beneath them, while
		/// RequestedPGNsLink and AdapterMemoryLink show counts that ShowStats appends to their
		/// titles.
		/// </summary>
		PageLink RequestedPGNsLink;
		PageLink AdapterMemoryLink;
		PageLink BTRetrysLink;
		PageLink BTTimeoutLink;
		PageLink HeartbeatTimeoutLink;
		PageLink BGHeartbeatTimeoutLink;
		PageLink MaxReplyBufferLink;
		PageLink MaxJ1708BufferLink;
		PageLink J1708IdleTimeLink;
		PageLink PerformanceIntervalLink;
		PageLink MinIntervalLink;
		PageLink MaxCommBufferLink;
		PageLink EmailTimeoutLink;
		PageLink SendEventLogLink;
		PageLink TestAdapterLink;
		PageLink AdvancedFunctionsLink;
		/// <summary>
		/// Holds the most recent event-log send thread. Each tap of the send row replaces it with a
		/// new thread.
		/// </summary>
		Thread SendEmailThread;

		#region Initialization
		public Settings4()
		{
			// InitializeComponent must run first so the named layouts and entries exist.
			// InitializeComponents then builds controls inside them, and DisplayData needs those
			// checkboxes to be non-null.
			InitializeComponent();
			InitializeComponents();
			DisplayData();
		}

		/// <summary>
		/// Sets up the page and decides which rows the adapter can use. The base setup and nav bar
		/// run on every call, but the block below runs only while UseBLECheckBox is still null, so
		/// controls are built once per page instance.
		/// </summary>
		protected internal override void InitializeComponents()
		{
			InitializeComponents(this, App.Pages.Settings);
			ShowNavBar(NavLayout);

			if (UseBLECheckBox == null)
			{
				ControlsBase.SetRowHeader(SettingsTitle, Language.Base.Settings_SystemTitle, TextSizes.TextBody);

				UseBLECheckBox = ControlsBase.GetCheckBoxRight(UseBLELayout, Language.Base.Settings_UseBLE, Language.Base.Settings_UseBLEText, TextSizes.TextToast);
				UseBT21CheckBox = ControlsBase.GetCheckBoxRight(UseBT21Layout, Language.Base.Settings_UseBT21, Language.Base.Settings_UseBT21Text, TextSizes.TextToast);
				BTConnectionCheckBox = ControlsBase.GetCheckBoxRight(BTConnectionLayout, Language.Base.Settings_BTConnection, Language.Base.Settings_BTConnectionText, TextSizes.TextToast);
				BTForceUnPairCheckBox = ControlsBase.GetCheckBoxRight(BTForceUnPairLayout, Language.Base.Settings_BTForceUnPair, Language.Base.Settings_BTForceUnPairText, TextSizes.TextToast);
				IgnoreCANCheckBox = ControlsBase.GetCheckBoxRight(IgnoreCANLayout, Language.Base.Settings_IgnoreCAN, Language.Base.Settings_IgnoreCANText, TextSizes.TextToast);
				IgnoreJ1708CheckBox = ControlsBase.GetCheckBoxRight(IgnoreJ1708Layout, Language.Base.Settings_IgnoreJ1708, Language.Base.Settings_IgnoreJ1708Text, TextSizes.TextToast);
				IgnoreJ1587FilteringCheckBox = ControlsBase.GetCheckBoxRight(IgnoreJ1587FilteringLayout, Language.Base.Settings_IgnoreJ1587Filtering, Language.Base.Settings_IgnoreJ1587FilteringText, TextSizes.TextToast);
				J1708KeepPortOpenCheckBox = ControlsBase.GetCheckBoxRight(J1708KeepPortOpenLayout, Language.Base.Settings_J1708KeepPortOpen, Language.Base.Settings_J1708KeepPortOpenText, TextSizes.TextToast);
				Force500kBusCheckBox = ControlsBase.GetCheckBoxRight(Force500kBusLayout, Language.Base.Settings_Force500kBus, Language.Base.Settings_Force500kBusText, TextSizes.TextToast);
				IgnorePGNFilteringCheckBox = ControlsBase.GetCheckBoxRight(IgnorePGNFilteringLayout, Language.Base.Settings_IgnorePGNFiltering, Language.Base.Settings_IgnorePGNFilteringText, TextSizes.TextToast);
				IgnoreHeartbeatCheckBox = ControlsBase.GetCheckBoxRight(IgnoreHeartbeatLayout, Language.Base.Settings_IgnoreHeartbeat, Language.Base.Settings_IgnoreHeartbeatText, TextSizes.TextToast);
				SniffPGNsCheckBox = ControlsBase.GetCheckBoxRight(SniffPGNsLayout, Language.Base.Settings_SniffPGNs, Language.Base.Settings_SniffPGNsText, TextSizes.TextToast);
				NotificationsCheckBox = ControlsBase.GetCheckBoxRight(NotificationsLayout, Language.Base.Settings_Notifications, Language.Base.Settings_NotificationsText, TextSizes.TextToast);
				AutoSendEventLogCheckBox = ControlsBase.GetCheckBoxRight(AutoSendEventLogLayout, Language.Base.Settings_AutoSendEventLog, Language.Base.Settings_AutoSendEventLogText, TextSizes.TextToast);

				RequestedPGNsLink = ControlsBase.GetPageLink(RequestedPGNsLayout, Language.Base.Settings_RequestedPGNs, Language.Base.Settings_RequestedPGNsText, TextSizes.TextToast);
				AdapterMemoryLink = ControlsBase.GetPageLink(AdapterMemoryLayout, Language.Base.Settings_AdapterMemory, Language.Base.Settings_AdapterMemoryText, TextSizes.TextToast);
				BTRetrysLink = ControlsBase.GetPageLink(BTRetrysLayout, Language.Base.Settings_BTRetrys, Language.Base.Settings_BTRetrysText, TextSizes.TextToast);
				BTTimeoutLink = ControlsBase.GetPageLink(BTTimeoutLayout, Language.Base.Settings_BTTimeout, Language.Base.Settings_BTTimeoutText, TextSizes.TextToast);
				HeartbeatTimeoutLink = ControlsBase.GetPageLink(HeartbeatTimeoutLayout, Language.Base.Settings_HeartbeatTimeout, Language.Base.Settings_HeartbeatTimeoutText, TextSizes.TextToast);
				BGHeartbeatTimeoutLink = ControlsBase.GetPageLink(BGHeartbeatTimeoutLayout, Language.Base.Settings_BGHeartbeatTimeout, Language.Base.Settings_BGHeartbeatTimeoutText, TextSizes.TextToast);
				MaxReplyBufferLink = ControlsBase.GetPageLink(MaxReplyBufferLayout, Language.Base.Settings_MaxReplyBuffer, Language.Base.Settings_MaxReplyBufferText, TextSizes.TextToast);
				MaxJ1708BufferLink = ControlsBase.GetPageLink(MaxJ1708BufferLayout, Language.Base.Settings_MaxJ1708Buffer, Language.Base.Settings_MaxJ1708BufferText, TextSizes.TextToast);
				J1708IdleTimeLink = ControlsBase.GetPageLink(J1708IdleTimeLayout, Language.Base.Settings_J1708IdleTime, Language.Base.Settings_J1708IdleTimeText, TextSizes.TextToast);
				PerformanceIntervalLink = ControlsBase.GetPageLink(PerformanceIntervalLayout, Language.Base.Settings_PerformanceInterval, Language.Base.Settings_PerformanceIntervalText, TextSizes.TextToast);
				MinIntervalLink = ControlsBase.GetPageLink(MinIntervalLayout, Language.Base.Settings_MinInterval, Language.Base.Settings_MinIntervalText, TextSizes.TextToast);
				MaxCommBufferLink = ControlsBase.GetPageLink(MaxCommBufferLayout, Language.Base.Settings_MaxCommBuffer, Language.Base.Settings_MaxCommBufferText, TextSizes.TextToast);
				EmailTimeoutLink = ControlsBase.GetPageLink(EmailTimeoutLayout, Language.Base.Settings_EmailTimeout, Language.Base.Settings_EmailTimeoutText, TextSizes.TextToast);
				SendEventLogLink = ControlsBase.GetPageLink(SendEventLogLayout, Language.Base.Settings_SendEventLog, Language.Base.Settings_SendEventLogText, TextSizes.TextToast);
				TestAdapterLink = ControlsBase.GetPageLink(TestAdapterLayout, Language.Base.Settings_TestAdapter, Language.Base.Settings_TestAdapterText, TextSizes.TextToast);
				AdvancedFunctionsLink = ControlsBase.GetPageLink(AdvancedFunctionsLayout, Language.Base.Settings_AdvancedFunctions, Language.Base.Settings_AdvancedFunctionsText, TextSizes.TextToast);

				// Entries start empty with a numeric keyboard and are then filled from the stored
				// values, so each shows the saved setting until edited.
				ControlsBase.SetRowEntry(BTRetrysEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(BTTimeoutEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(HeartbeatTimeoutEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(BGHeartbeatTimeoutEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(MaxReplyBufferEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(MaxJ1708BufferEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(J1708IdleTimeEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(PerformanceIntervalEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(MinIntervalEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(EmailTimeoutEntry, "", Keyboard.Numeric);
				ControlsBase.SetRowEntry(MaxCommBufferEntry, "", Keyboard.Numeric);

				BTRetrysEntry.Text = AppData.Storage.Data.MaxCommRetrys.ToString();
				BTTimeoutEntry.Text = AppData.Storage.Data.DiscoveryTimeout.ToString();
				HeartbeatTimeoutEntry.Text = AppData.Storage.Data.HeartbeatTimeout.ToString();
				BGHeartbeatTimeoutEntry.Text = AppData.Storage.Data.BackgroundHeartbeatTimeout.ToString();
				MaxReplyBufferEntry.Text = AppData.Storage.Data.MaxReplyBuffer.ToString();
				MaxJ1708BufferEntry.Text = AppData.Storage.Data.MaxJ1708Buffer.ToString();
				J1708IdleTimeEntry.Text = AppData.Storage.Data.J1708IdleTime.ToString();
				PerformanceIntervalEntry.Text = AppData.Storage.Data.PerformanceInterval.ToString();
				MinIntervalEntry.Text = AppData.Storage.Data.MinInterval.ToString();
				MaxCommBufferEntry.Text = AppData.Storage.Data.MaxCommBuffer.ToString();
				EmailTimeoutEntry.Text = AppData.Storage.Data.EmailTimeout.ToString();

				// Version 1 hardware hides the BLE/BT21 choice and every CAN speed and J1708 row.
				// The firmware checks in the else branch are skipped for it, but the two link
				// checks further down apply to all hardware.
				if (Adapter.IsHWVersion_1)
				{
					UseBLELayout.IsVisible = false;
					UseBT21Layout.IsVisible = false;
					IgnoreCANLayout.IsVisible = false;
					IgnoreJ1708Layout.IsVisible = false;
					IgnoreJ1587FilteringLayout.IsVisible = false;
					J1708KeepPortOpenLayout.IsVisible = false;
					Force500kBusLayout.IsVisible = false;
					MaxJ1708BufferLayout.IsVisible = false;
					J1708IdleTimeLayout.IsVisible = false;
				}
				else
				{
					// Demo mode keeps firmware-gated rows visible. For example, Force500kBus stays
					// shown on firmware older than 3.3 only when App.IsDemoMode is set.
					if (!Adapter.IsFWVersion_3_3_Plus && !App.IsDemoMode)
					{
						Force500kBusLayout.IsVisible = false;
					}
					if (!Adapter.IsFWVersion_3_6_Plus && !App.IsDemoMode)
					{
						J1708KeepPortOpenLayout.IsVisible = false;
					}
					// Sending the event log needs a validated email address and an existing log;
					// otherwise the row is hidden. This check is made only for hardware other than
					// version 1.
					if (!AppData.Storage.Data.EmailAddressValidated || !EventLog.Exists)
					{
						SendEventLogLayout.IsVisible = false;
					}
					// A device without BLE support has the BLE box forced off and both mode rows
					// hidden. SetUseBLE and SetUseBT21 then run only on compatible devices,
					// because they would make those rows visible again.
					if (AppData.Device.IsBLECompatible)
					{
						UseBLELayout.IsVisible = true;
						UseBT21Layout.IsVisible = true;
					}
					else
					{
						UseBLELayout.IsVisible = false;
						UseBLECheckBox.IsChecked = false;
						UseBT21Layout.IsVisible = false;
					}
					if (AppData.Device.IsBLECompatible)
					{
						// The boxes still hold their initial state here, not the stored one.
						// DisplayData runs both methods again after loading UseBLE and UseBT21.
						SetUseBLE();
						SetUseBT21();
					}
				}

				// The test row needs firmware 3.5 or later and the performance interval row needs
				// 3.8 or later, unless in demo mode. Both checks apply to every hardware version.
				if (!Adapter.IsFWVersion_3_5_Plus && !App.IsDemoMode)
				{
					TestAdapterLink.IsVisible = false;
				}
				if (!Adapter.IsFWVersion_3_8_Plus && !App.IsDemoMode)
				{
					PerformanceIntervalLink.IsVisible = false;
				}
			}
		}

		/// <summary>
		/// Shows or hides the classic Bluetooth rows from the BLE box. With BLE checked, the BT21
		/// choice, connection mode, force-unpair, retry and timeout rows disappear; unchecking
		/// brings all five back.
		/// </summary>
		void SetUseBLE()
		{
			if (UseBLECheckBox.IsChecked)
			{
				UseBT21Layout.IsVisible = false;
				BTConnectionLayout.IsVisible = false;
				BTForceUnPairLayout.IsVisible = false;
				BTRetrysLayout.IsVisible = false;
				BTTimeoutLink.IsVisible = false;
			}
			else
			{
				UseBT21Layout.IsVisible = true;
				BTConnectionLayout.IsVisible = true;
				BTForceUnPairLayout.IsVisible = true;
				BTRetrysLayout.IsVisible = true;
				BTTimeoutLink.IsVisible = true;
			}
		}

		/// <summary>
		/// Hides the BLE choice while BT21 is checked. Together with SetUseBLE, whichever mode is
		/// checked hides the other mode's box, so the two can't both be switched on from the page.
		/// </summary>
		void SetUseBT21()
		{
			if (UseBT21CheckBox.IsChecked)
			{
				UseBLELayout.IsVisible = false;
			}
			else
			{
				UseBLELayout.IsVisible = true;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		/// <summary>
		/// Leaving saves the entries through EditPage, but its result is ignored here. A field that
		/// fails its check therefore leaves itself and every later field in EditPage's order
		/// unsaved. The loop then removes the first stacked page whose type name matches
		/// AppBase.PreviousPage, stops right after that removal, and swallows any exception.
		/// </summary>
		protected override void OnDisappearing()
		{
			EditPage();
			base.OnDisappearing();
			try
			{
				foreach (Page page in Navigation.NavigationStack)
				{
					if (page.GetType().ToString() == AppBase.PreviousPage.ToString())
					{
						Navigation.RemovePage(page);
						break;
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Returning true keeps the page open after a field fails, with that field's alert already
		/// shown. Otherwise the base handler runs and false lets normal back navigation go ahead.
		/// Example in demo mode: a changed MaxReplyBuffer blocks the first press and resets the
		/// entry to the stored value, so the second press passes.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (!EditPage()) return true;
			base.OnBackButtonPressed();
			return false;
		}

		/// <summary>
		/// Validates and stores every numeric entry in a fixed order and stops at the first
		/// failure. For example, a bad BTTimeout leaves HeartbeatTimeout through EmailTimeout
		/// unsaved. The two Bluetooth mode boxes are saved only after all eleven entries pass.
		/// </summary>
		bool EditPage()
		{
			if (!BTRetrys_Edit()) return false;
			if (!BTTimeout_Edit()) return false;
			if (!HeartbeatTimeout_Edit()) return false;
			if (!BGHeartbeatTimeout_Edit()) return false;
			if (!MaxReplyBuffer_Edit()) return false;
			if (!MaxJ1708Buffer_Edit()) return false;
			if (!J1708IdleTime_Edit()) return false;
			if (!PerformanceInterval_Edit()) return false;
			if (!MinInterval_Edit()) return false;
			if (!MaxCommBuffer_Edit()) return false;
			if (!EmailTimeout_Edit()) return false;
			UseBLE_Edit();
			UseBT21_Edit();
			return true;
		}

		protected internal override void OnResume()
		{
			base.OnResume();
			// Sets the left-swipe gesture target back to the Settings4 value each time the page
			// resumes.
			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Settings4;
		}

		protected internal override void ConnectData()
		{
			// Sends the same GetStats request that tapping either stats row sends.
			HomeBase.CommMessaging.SendPID(CommData.PIDExt.GetStats);
		}

		protected internal override void ShowDemo()
		{
			base.ShowDemo();
		}

		protected internal override void UpdateGUI()
		{
			base.UpdateGUI();
		}

		/// <summary>
		/// Copies stored settings into the checkboxes, then works out row visibility again.
		/// SetUseBLE and SetUseBT21 run only under the same hardware and BLE checks used in
		/// InitializeComponents, so rows hidden there stay hidden.
		/// </summary>
		void DisplayData()
		{
			ShowStats();
			UseBLECheckBox.IsChecked = AppData.Storage.Data.UseBLE;
			UseBT21CheckBox.IsChecked = AppData.Storage.Data.UseBT21;
			if (!Adapter.IsHWVersion_1 && AppData.Device.IsBLECompatible)
			{
				SetUseBLE();
				SetUseBT21();
			}
			BTConnectionCheckBox.IsChecked = AppData.Storage.Data.UseInsecureConnection;
			BTForceUnPairCheckBox.IsChecked = AppData.Storage.Data.ForceUnPair;
			// The CAN and J1708 ignore flags come from CANData and J1587 rather than
			// AppData.Storage.Data. Their toggle handlers write back to those same places.
			IgnoreCANCheckBox.IsChecked = CANData.IgnoreCAN;
			IgnoreJ1708CheckBox.IsChecked = J1587.IgnoreJ1708;
			IgnoreJ1587FilteringCheckBox.IsChecked = AppData.Storage.Data.IgnoreJ1587Filtering;
			J1708KeepPortOpenCheckBox.IsChecked = AppData.Storage.Data.J1708KeepPortOpen;
			Force500kBusCheckBox.IsChecked = AppData.Storage.Data.Force500kBus;
			IgnorePGNFilteringCheckBox.IsChecked = AppData.Storage.Data.IgnorePGNFiltering;
			IgnoreHeartbeatCheckBox.IsChecked = AppData.Storage.Data.IsHeartbeatOff;
			SniffPGNsCheckBox.IsChecked = AppData.Storage.Data.SniffPGNs;
			NotificationsCheckBox.IsChecked = AppData.Storage.Data.IsNotificationsOn;
			AutoSendEventLogCheckBox.IsChecked = AppData.Storage.Data.IsAutoSendEventLog;
			// Runs last so the two bus flags can hide rows that the version checks left visible.
			// It also shows again any rows those checks allow.
			SetIgnoreCANJ1708();
		}

		/// <summary>
		/// Sets these rows visible or hidden from the two ignore flags, keeping rows hidden that
		/// the hardware or firmware does not support.
		/// </summary>
		void SetIgnoreCANJ1708()
		{
			if (CANData.IgnoreCAN)
			{
				Force500kBusLayout.IsVisible = false;
				IgnorePGNFilteringLayout.IsVisible = false;
				SniffPGNsLayout.IsVisible = false;
			}
			else
			{
				// Repeats the rule used in InitializeComponents: not version 1 hardware, plus
				// firmware 3.3 or later or demo mode. For example, version 2 hardware on firmware
				// 3.2 outside demo mode gives false.
				Force500kBusLayout.IsVisible = !Adapter.IsHWVersion_1 && (Adapter.IsFWVersion_3_3_Plus || App.IsDemoMode);
				IgnorePGNFilteringLayout.IsVisible = true;
				SniffPGNsLayout.IsVisible = true;
			}
			if (J1587.IgnoreJ1708)
			{
				IgnoreJ1587FilteringLayout.IsVisible = false;
				MaxJ1708BufferLayout.IsVisible = false;
				J1708IdleTimeLayout.IsVisible = false;
			}
			else
			{
				// J1708 rows reappear only on hardware other than version 1.
				// J1708KeepPortOpenLayout isn't touched here, so its firmware-based visibility
				// from InitializeComponents stands whatever the J1708 flag is.
				IgnoreJ1587FilteringLayout.IsVisible = !Adapter.IsHWVersion_1;
				MaxJ1708BufferLayout.IsVisible = !Adapter.IsHWVersion_1;
				J1708IdleTimeLayout.IsVisible = !Adapter.IsHWVersion_1;
			}
		}

		/// <summary>
		/// Appends the current counts in parentheses to the localized titles. For example, a
		/// RequestedPGNs value of 12 gives the title followed by " (12)".
		/// </summary>
		void ShowStats()
		{
			RequestedPGNsLink.Title.Text = Language.Base.Settings_RequestedPGNs + " (" + CANData.RequestedPGNs + ")";
			AdapterMemoryLink.Title.Text = Language.Base.Settings_AdapterMemory + " (" + Adapter.Memory + ")";
		}
		#endregion

		#region Check values
		/// <summary>
		/// The "0" prefix makes an empty entry parse as 0 while keeping the byte range check. So ""
		/// becomes "0" → 0, "7" becomes "07" → 7, "300" becomes "0300" and overflows to the numeric
		/// error, and "-1" becomes "0-1" and fails. Every success also sets IgnoreAutoCommRetrys,
		/// even when the count is unchanged, and EditPage calls this on every leave.
		/// </summary>
		bool BTRetrys_Edit()
		{
			byte temp;
			if (!byte.TryParse("0" + BTRetrysEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_BTRetrys, Language.Base.Settings_NumericError);
				return false;
			}
			AppData.Storage.Data.MaxCommRetrys = temp;
			AppData.Storage.Data.IgnoreAutoCommRetrys = true;
			BTRetrysEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// A timeout of 0, including an empty entry, becomes 30 before being stored in
		/// DiscoveryTimeout. Values from 1 to 255 are stored as typed.
		/// </summary>
		bool BTTimeout_Edit()
		{
			byte temp;
			if (!byte.TryParse("0" + BTTimeoutEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_BTTimeout, Language.Base.Settings_NumericError);
				return false;
			}
			if (temp == 0)
			{
				temp = 30;
				BTTimeoutEntry.Text = temp.ToString();
			}
			AppData.Storage.Data.DiscoveryTimeout = temp;
			BTTimeoutEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// Only a changed value is stored. After a change, the variables are sent while connected,
		/// and the heartbeat is restarted even when disconnected. A value of 0 is accepted as is.
		/// </summary>
		bool HeartbeatTimeout_Edit()
		{
			byte temp;
			if (!byte.TryParse("0" + HeartbeatTimeoutEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_HeartbeatTimeout, Language.Base.Settings_NumericError);
				return false;
			}
			if (!AppData.Storage.Data.HeartbeatTimeout.Equals(temp))
			{
				AppData.Storage.Data.HeartbeatTimeout = temp;
				if (AppBase.IsConnected)
				{
					HomeBase.CommMessaging.SendVariables();
				}
				HomeBase.CommMessaging.StartHeartbeat();
			}
			HeartbeatTimeoutEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// Follows the HeartbeatTimeout rules, except that a change only restarts the heartbeat and
		/// sends no variables to the adapter.
		/// </summary>
		bool BGHeartbeatTimeout_Edit()
		{
			byte temp;
			if (!byte.TryParse("0" + BGHeartbeatTimeoutEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_BGHeartbeatTimeout, Language.Base.Settings_NumericError);
				return false;
			}
			if (!AppData.Storage.Data.BackgroundHeartbeatTimeout.Equals(temp))
			{
				AppData.Storage.Data.BackgroundHeartbeatTimeout = temp;
				HomeBase.CommMessaging.StartHeartbeat();
			}
			BGHeartbeatTimeoutEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// The ushort parse allows 0 to 65535. In demo mode a changed value is refused: the entry
		/// is reset to the stored value and false is returned. Once reset, the next check sees an
		/// unchanged value and passes.
		/// </summary>
		bool MaxReplyBuffer_Edit()
		{
			ushort temp;
			if (!ushort.TryParse("0" + MaxReplyBufferEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_MaxReplyBuffer, Language.Base.Settings_NumericError);
				return false;
			}
			if (!AppData.Storage.Data.MaxReplyBuffer.Equals(temp))
			{
				if (App.IsDemoMode)
				{
					MaxReplyBufferEntry.Text = AppData.Storage.Data.MaxReplyBuffer.ToString();
					Xamarin.Helper.ShowAlert(Language.Base.Settings_MaxReplyBuffer, Language.Base.Settings_DemoMode);
					return false;
				}
				AppData.Storage.Data.MaxReplyBuffer = temp;
				if (AppBase.IsConnected)
				{
					HomeBase.CommMessaging.SendVariables();
				}
			}
			MaxReplyBufferEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// Uses the same demo-mode and send rules as MaxReplyBuffer, for the J1708 buffer size.
		/// </summary>
		bool MaxJ1708Buffer_Edit()
		{
			ushort temp;
			if (!ushort.TryParse("0" + MaxJ1708BufferEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_MaxJ1708Buffer, Language.Base.Settings_NumericError);
				return false;
			}
			if (!AppData.Storage.Data.MaxJ1708Buffer.Equals(temp))
			{
				if (App.IsDemoMode)
				{
					MaxJ1708BufferEntry.Text = AppData.Storage.Data.MaxJ1708Buffer.ToString();
					Xamarin.Helper.ShowAlert(Language.Base.Settings_MaxJ1708Buffer, Language.Base.Settings_DemoMode);
					return false;
				}
				AppData.Storage.Data.MaxJ1708Buffer = temp;
				if (AppBase.IsConnected)
				{
					HomeBase.CommMessaging.SendVariables();
				}
			}
			MaxJ1708BufferEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// A float parse keeps fractions and follows the current culture's decimal separator. For
		/// example, "1.5" becomes "01.5" → 1.5 and ".5" becomes "0.5". Equals compares exact float
		/// values, and the entry is rewritten from the parsed value, so "1.50" is shown back as
		/// "1.5".
		/// </summary>
		bool J1708IdleTime_Edit()
		{
			float temp;
			if (!float.TryParse("0" + J1708IdleTimeEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_J1708IdleTime, Language.Base.Settings_NumericError);
				return false;
			}
			if (!AppData.Storage.Data.J1708IdleTime.Equals(temp))
			{
				if (App.IsDemoMode)
				{
					J1708IdleTimeEntry.Text = AppData.Storage.Data.J1708IdleTime.ToString();
					Xamarin.Helper.ShowAlert(Language.Base.Settings_J1708IdleTime, Language.Base.Settings_DemoMode);
					return false;
				}
				AppData.Storage.Data.J1708IdleTime = temp;
				if (AppBase.IsConnected)
				{
					HomeBase.CommMessaging.SendVariables();
				}
			}
			J1708IdleTimeEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// A 0 is replaced by 500 only inside the changed-value branch. With 250 stored, an empty
		/// entry parses as 0, differs, becomes 500, is stored and is sent while connected. Demo
		/// mode refuses any change before that replacement.
		/// </summary>
		bool PerformanceInterval_Edit()
		{
			ushort temp;
			if (!ushort.TryParse("0" + PerformanceIntervalEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_PerformanceInterval, Language.Base.Settings_NumericError);
				return false;
			}
			if (!AppData.Storage.Data.PerformanceInterval.Equals(temp))
			{
				if (App.IsDemoMode)
				{
					PerformanceIntervalEntry.Text = AppData.Storage.Data.PerformanceInterval.ToString();
					Xamarin.Helper.ShowAlert(Language.Base.Settings_PerformanceInterval, Language.Base.Settings_DemoMode);
					return false;
				}
				if (temp == 0)
				{
					temp = 500;
				}
				AppData.Storage.Data.PerformanceInterval = temp;
				if (AppBase.IsConnected)
				{
					HomeBase.CommMessaging.SendVariables();
				}
			}
			PerformanceIntervalEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// On a BLE link, 0 becomes 1000. On BLE, a changed value below 1000 shows a warning but is
		/// still stored and returns true; for example, 500 warns and saves 500. Off BLE, 0 is
		/// stored as is, and nothing is sent to the adapter here.
		/// </summary>
		bool MinInterval_Edit()
		{
			ushort temp;
			if (!ushort.TryParse("0" + MinIntervalEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_MinInterval, Language.Base.Settings_NumericError);
				return false;
			}
			if (HomeBase.CommMessaging.Comm.IsBLE && temp == 0)
			{
				temp = 1000;
			}
			if (!AppData.Storage.Data.MinInterval.Equals(temp) && HomeBase.CommMessaging.Comm.IsBLE && temp < 1000)
			{
				AppBase.Alert.ShowAlert(Language.Base.Alert_AndroidBLEWarning2);
			}
			if (!AppData.Storage.Data.MinInterval.Equals(temp))
			{
				AppData.Storage.Data.MinInterval = temp;
			}
			MinIntervalEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// A 0 becomes 100, and the value is stored every time, changed or not, without telling the
		/// adapter.
		/// </summary>
		bool MaxCommBuffer_Edit()
		{
			ushort temp;
			if (!ushort.TryParse("0" + MaxCommBufferEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_MaxCommBuffer, Language.Base.Settings_NumericError);
				return false;
			}
			if (temp == 0)
			{
				temp = 100;
			}
			AppData.Storage.Data.MaxCommBuffer = temp;
			MaxCommBufferEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// A 0, including an empty entry, becomes 10 before being stored in EmailTimeout.
		/// </summary>
		bool EmailTimeout_Edit()
		{
			ushort temp;
			if (!ushort.TryParse("0" + EmailTimeoutEntry.Text, out temp))
			{
				Xamarin.Helper.ShowAlert(Language.Base.Settings_EmailTimeout, Language.Base.Settings_NumericError);
				return false;
			}
			if (temp == 0)
			{
				temp = 10;
			}
			AppData.Storage.Data.EmailTimeout = temp;
			EmailTimeoutEntry.Text = temp.ToString();
			return true;
		}

		/// <summary>
		/// The BLE choice is written to storage only here, when the page is left, and an alert is
		/// shown when it changed. The tap handler only changes the box and row visibility.
		/// </summary>
		void UseBLE_Edit()
		{
			if (AppData.Storage.Data.UseBLE != UseBLECheckBox.IsChecked)
			{
				AppData.Storage.Data.UseBLE = UseBLECheckBox.IsChecked;
				Xamarin.Helper.ShowAlert(Language.Base.Settings_UseBT21, Language.Base.Settings_UseBLE21EditText);
			}
		}

		/// <summary>
		/// Saves the BT21 choice the same way as UseBLE_Edit and shows the same alert text on a
		/// change.
		/// </summary>
		void UseBT21_Edit()
		{
			if (AppData.Storage.Data.UseBT21 != UseBT21CheckBox.IsChecked)
			{
				AppData.Storage.Data.UseBT21 = UseBT21CheckBox.IsChecked;
				Xamarin.Helper.ShowAlert(Language.Base.Settings_UseBT21, Language.Base.Settings_UseBLE21EditText);
			}
		}
		#endregion

		#region On Page Click
		/// <summary>
		/// Flips the box and updates row visibility only. The stored value is written later by
		/// UseBLE_Edit.
		/// </summary>
		void UseBLE_Checked(Object sender, EventArgs e)
		{
			UseBLECheckBox.IsChecked = !UseBLECheckBox.IsChecked;
			SetUseBLE();
		}

		void UseBT21_Checked(Object sender, EventArgs e)
		{
			UseBT21CheckBox.IsChecked = !UseBT21CheckBox.IsChecked;
			SetUseBT21();
		}

		/// <summary>
		/// Stored at once. Turning the option off also sets IgnoreAutoUseInsecureConnection, and
		/// turning it back on leaves that flag set.
		/// </summary>
		void BTConnection_Checked(Object sender, EventArgs e)
		{
			BTConnectionCheckBox.IsChecked = !BTConnectionCheckBox.IsChecked;
			AppData.Storage.Data.UseInsecureConnection = BTConnectionCheckBox.IsChecked;
			if (!BTConnectionCheckBox.IsChecked)
			{
				AppData.Storage.Data.IgnoreAutoUseInsecureConnection = true;
			}
		}

		void BTForceUnPair_Checked(Object sender, EventArgs e)
		{
			BTForceUnPairCheckBox.IsChecked = !BTForceUnPairCheckBox.IsChecked;
			AppData.Storage.Data.ForceUnPair = BTForceUnPairCheckBox.IsChecked;
		}

		/// <summary>
		/// IgnoreDEF follows IgnoreCAN on every toggle. Row visibility is updated first, and the
		/// adapter is told only while connected, so a change made offline lives only in
		/// CANData.IgnoreCAN.
		/// </summary>
		void IgnoreCAN_Checked(Object sender, EventArgs e)
		{
			IgnoreCANCheckBox.IsChecked = !IgnoreCANCheckBox.IsChecked;
			CANData.IgnoreCAN = IgnoreCANCheckBox.IsChecked;
			if (CANData.IgnoreCAN)
			{
				AppData.Storage.Data.IgnoreDEF = true;
			}
			else
			{
				AppData.Storage.Data.IgnoreDEF = false;
			}
			SetIgnoreCANJ1708();
			if (AppBase.IsConnected)
			{ 
				HomeBase.CommMessaging.SendIgnoreDataBus();
			}
		}

		/// <summary>
		/// Follows the CAN toggle pattern for J1708, with no second flag to mirror.
		/// </summary>
		void IgnoreJ1708_Checked(Object sender, EventArgs e)
		{
			IgnoreJ1708CheckBox.IsChecked = !IgnoreJ1708CheckBox.IsChecked;
			J1587.IgnoreJ1708 = IgnoreJ1708CheckBox.IsChecked;
			SetIgnoreCANJ1708();
			if (AppBase.IsConnected)
			{
				HomeBase.CommMessaging.SendIgnoreDataBus();
			}
		}

		void IgnoreJ1587Filtering_Checked(Object sender, EventArgs e)
		{
			IgnoreJ1587FilteringCheckBox.IsChecked = !IgnoreJ1587FilteringCheckBox.IsChecked;
			AppData.Storage.Data.IgnoreJ1587Filtering = IgnoreJ1587FilteringCheckBox.IsChecked;
		}

		/// <summary>
		/// The box flips first. Without firmware 3.3 or later the method returns before storing or
		/// sending, so in demo mode on older firmware the box changes while Force500kBus keeps its
		/// stored value.
		/// </summary>
		void Force500kBus_Checked(Object sender, EventArgs e)
		{
			Force500kBusCheckBox.IsChecked = !Force500kBusCheckBox.IsChecked;
			if (!Adapter.IsFWVersion_3_3_Plus) return;
			AppData.Storage.Data.Force500kBus = Force500kBusCheckBox.IsChecked;
			if (AppBase.IsConnected)
			{
				HomeBase.CommMessaging.SendForce500kBus();
			}
		}

		/// <summary>
		/// Follows Force500kBus_Checked, gated on firmware 3.6 or later and sending the
		/// keep-port-open setting.
		/// </summary>
		void J1708KeepPortOpen_Checked(Object sender, EventArgs e)
		{
			J1708KeepPortOpenCheckBox.IsChecked = !J1708KeepPortOpenCheckBox.IsChecked;
			if (!Adapter.IsFWVersion_3_6_Plus) return;
			AppData.Storage.Data.J1708KeepPortOpen = J1708KeepPortOpenCheckBox.IsChecked;
			if (AppBase.IsConnected)
			{
				HomeBase.CommMessaging.SendJ1708KeepPortOpen();
			}
		}

		/// <summary>
		/// Stored at once. While connected, the adapter gets StopPGNFiltering when filtering is now
		/// ignored, and RestartPGNFiltering when it is not.
		/// </summary>
		void IgnorePGNFiltering_Checked(Object sender, EventArgs e)
		{
			IgnorePGNFilteringCheckBox.IsChecked = !IgnorePGNFilteringCheckBox.IsChecked;
			AppData.Storage.Data.IgnorePGNFiltering = IgnorePGNFilteringCheckBox.IsChecked;
			if (AppBase.IsConnected)
			{
				if (AppData.Storage.Data.IgnorePGNFiltering)
				{
					HomeBase.CommMessaging.SendPID(CommData.PIDCommands.StopPGNFiltering);
				}
				else
				{
					HomeBase.CommMessaging.SendPID(CommData.PIDCommands.RestartPGNFiltering);
				}
			}
		}

		/// <summary>
		/// The local heartbeat is stopped or started whether or not a connection exists. The
		/// adapter is told only while connected.
		/// </summary>
		void IgnoreHeartbeat_Checked(Object sender, EventArgs e)
		{
			IgnoreHeartbeatCheckBox.IsChecked = !IgnoreHeartbeatCheckBox.IsChecked;
			AppData.Storage.Data.IsHeartbeatOff = IgnoreHeartbeatCheckBox.IsChecked;
			if (AppData.Storage.Data.IsHeartbeatOff)
			{
				HomeBase.CommMessaging.StopHeartbeat();
			}
			else
			{
				HomeBase.CommMessaging.StartHeartbeat();
			}
			if (AppBase.IsConnected)
			{
				HomeBase.CommMessaging.SendHeartbeatOnOff();
			}
		}

		/// <summary>
		/// Turning sniffing off saves the collected data through Helper.SaveSniffData; turning it
		/// on only sets the flag.
		/// </summary>
		void SniffPGNs_Checked(Object sender, EventArgs e)
		{
			SniffPGNsCheckBox.IsChecked = !SniffPGNsCheckBox.IsChecked;
			AppData.Storage.Data.SniffPGNs = SniffPGNsCheckBox.IsChecked;
			if (!AppData.Storage.Data.SniffPGNs)
			{
				Helper.SaveSniffData();
			}
		}

		void Notifications_Checked(Object sender, EventArgs e)
		{
			NotificationsCheckBox.IsChecked = !NotificationsCheckBox.IsChecked;
			AppData.Storage.Data.IsNotificationsOn = NotificationsCheckBox.IsChecked;
			if (AppBase.IsConnected)
			{
				HomeBase.CommMessaging.SendNotificatonsOnOff();
			}
		}

		/// <summary>
		/// Does nothing offline. When connected, it requests stats and then refreshes both titles
		/// from CANData.RequestedPGNs and Adapter.Memory as they stand when SendPID returns.
		/// </summary>
		void RequestedPGNs_Clicked(Object sender, EventArgs e)
		{
			if (!AppBase.IsConnected) return;
			HomeBase.CommMessaging.SendPID(CommData.PIDExt.GetStats);
			ShowStats();
		}

		/// <summary>
		/// Behaves like RequestedPGNs_Clicked; both rows refresh both titles.
		/// </summary>
		void AdapterMemory_Clicked(Object sender, EventArgs e)
		{
			if (!AppBase.IsConnected) return;
			HomeBase.CommMessaging.SendPID(CommData.PIDExt.GetStats);
			ShowStats();
		}

		/// <summary>
		/// Tapping the row switches the entry view and its separator line to opposite states, and
		/// closing the view runs BTRetrys_Completed to validate. The CurrentPage check ignores taps
		/// while another page is current. Every numeric row below uses this same pattern.
		/// </summary>
		void BTRetrys_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			BTRetrysView.IsVisible = !BTRetrysView.IsVisible;
			BTRetrysLink.LineSeparator.IsVisible = !BTRetrysLink.LineSeparator.IsVisible;
			if (BTRetrysView.IsVisible)
			{
				BTRetrysEntry.Focus();
			}
			else
			{
				BTRetrys_Completed(sender, e);
			}
		}

		/// <summary>
		/// On a failed check the view is forced open, the separator hidden and focus returned to
		/// the entry, so the row stays in edit state until a valid value is given. On success the
		/// row closes and the keyboard is hidden.
		/// </summary>
		void BTRetrys_Completed(Object sender, EventArgs e)
		{
			if (!BTRetrys_Edit())
			{
				BTRetrysView.IsVisible = true;
				BTRetrysLink.LineSeparator.IsVisible = false;
				BTRetrysEntry.Focus();
				return;
			}
			BTRetrysView.IsVisible = false;
			BTRetrysLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void BTTimeout_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			BTTimeoutView.IsVisible = !BTTimeoutView.IsVisible;
			BTTimeoutLink.LineSeparator.IsVisible = !BTTimeoutLink.LineSeparator.IsVisible;
			if (BTTimeoutView.IsVisible)
			{
				BTTimeoutEntry.Focus();
			}
			else
			{
				BTTimeout_Completed(sender, e);
			}
		}

		/// <summary>
		/// Validates through BTTimeout_Edit, so closing on an empty entry shows 30.
		/// </summary>
		void BTTimeout_Completed(Object sender, EventArgs e)
		{
			if (!BTTimeout_Edit())
			{
				BTTimeoutView.IsVisible = true;
				BTTimeoutLink.LineSeparator.IsVisible = false;
				BTTimeoutEntry.Focus();
				return;
			}
			BTTimeoutView.IsVisible = false;
			BTTimeoutLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void HeartbeatTimeout_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			HeartbeatTimeoutView.IsVisible = !HeartbeatTimeoutView.IsVisible;
			HeartbeatTimeoutLink.LineSeparator.IsVisible = !HeartbeatTimeoutLink.LineSeparator.IsVisible;
			if (HeartbeatTimeoutView.IsVisible)
			{
				HeartbeatTimeoutEntry.Focus();
			}
			else
			{
				HeartbeatTimeout_Completed(sender, e);
			}
		}

		/// <summary>
		/// A changed value here can restart the heartbeat through HeartbeatTimeout_Edit before the
		/// row closes.
		/// </summary>
		void HeartbeatTimeout_Completed(Object sender, EventArgs e)
		{
			if (!HeartbeatTimeout_Edit())
			{
				HeartbeatTimeoutView.IsVisible = true;
				HeartbeatTimeoutLink.LineSeparator.IsVisible = false;
				HeartbeatTimeoutEntry.Focus();
				return;
			}
			HeartbeatTimeoutView.IsVisible = false;
			HeartbeatTimeoutLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void BGHeartbeatTimeout_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			BGHeartbeatTimeoutView.IsVisible = !BGHeartbeatTimeoutView.IsVisible;
			BGHeartbeatTimeoutLink.LineSeparator.IsVisible = !BGHeartbeatTimeoutLink.LineSeparator.IsVisible;
			if (BGHeartbeatTimeoutView.IsVisible)
			{
				BGHeartbeatTimeoutEntry.Focus();
			}
			else
			{
				BGHeartbeatTimeout_Completed(sender, e);
			}
		}

		void BGHeartbeatTimeout_Completed(Object sender, EventArgs e)
		{
			if (!BGHeartbeatTimeout_Edit())
			{
				BGHeartbeatTimeoutView.IsVisible = true;
				BGHeartbeatTimeoutLink.LineSeparator.IsVisible = false;
				BGHeartbeatTimeoutEntry.Focus();
				return;
			}
			BGHeartbeatTimeoutView.IsVisible = false;
			BGHeartbeatTimeoutLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void MaxReplyBuffer_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			MaxReplyBufferView.IsVisible = !MaxReplyBufferView.IsVisible;
			MaxReplyBufferLink.LineSeparator.IsVisible = !MaxReplyBufferLink.LineSeparator.IsVisible;
			if (MaxReplyBufferView.IsVisible)
			{
				MaxReplyBufferEntry.Focus();
			}
			else
			{
				MaxReplyBuffer_Completed(sender, e);
			}
		}

		/// <summary>
		/// In demo mode a changed value keeps the view open, with the stored value already put back
		/// in the entry.
		/// </summary>
		void MaxReplyBuffer_Completed(Object sender, EventArgs e)
		{
			if (!MaxReplyBuffer_Edit())
			{
				MaxReplyBufferView.IsVisible = true;
				MaxReplyBufferLink.LineSeparator.IsVisible = false;
				MaxReplyBufferEntry.Focus();
				return;
			}
			MaxReplyBufferView.IsVisible = false;
			MaxReplyBufferLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void MaxJ1708Buffer_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			MaxJ1708BufferView.IsVisible = !MaxJ1708BufferView.IsVisible;
			MaxJ1708BufferLink.LineSeparator.IsVisible = !MaxJ1708BufferLink.LineSeparator.IsVisible;
			if (MaxJ1708BufferView.IsVisible)
			{
				MaxJ1708BufferEntry.Focus();
			}
			else
			{
				MaxJ1708Buffer_Completed(sender, e);
			}
		}

		void MaxJ1708Buffer_Completed(Object sender, EventArgs e)
		{
			if (!MaxJ1708Buffer_Edit())
			{
				MaxJ1708BufferView.IsVisible = true;
				MaxJ1708BufferLink.LineSeparator.IsVisible = false;
				MaxJ1708BufferEntry.Focus();
				return;
			}
			MaxJ1708BufferView.IsVisible = false;
			MaxJ1708BufferLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void J1708IdleTime_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			J1708IdleTimeView.IsVisible = !J1708IdleTimeView.IsVisible;
			J1708IdleTimeLink.LineSeparator.IsVisible = !J1708IdleTimeLink.LineSeparator.IsVisible;
			if (J1708IdleTimeView.IsVisible)
			{
				J1708IdleTimeEntry.Focus();
			}
			else
			{
				J1708IdleTime_Completed(sender, e);
			}
		}

		/// <summary>
		/// A text that doesn't parse as a float for the current culture keeps the row open on the
		/// numeric error.
		/// </summary>
		void J1708IdleTime_Completed(Object sender, EventArgs e)
		{
			if (!J1708IdleTime_Edit())
			{
				J1708IdleTimeView.IsVisible = true;
				J1708IdleTimeLink.LineSeparator.IsVisible = false;
				J1708IdleTimeEntry.Focus();
				return;
			}
			J1708IdleTimeView.IsVisible = false;
			J1708IdleTimeLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void PerformanceInterval_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			PerformanceIntervalView.IsVisible = !PerformanceIntervalView.IsVisible;
			PerformanceIntervalLink.LineSeparator.IsVisible = !PerformanceIntervalLink.LineSeparator.IsVisible;
			if (PerformanceIntervalView.IsVisible)
			{
				PerformanceIntervalEntry.Focus();
			}
			else
			{
				PerformanceInterval_Completed(sender, e);
			}
		}

		/// <summary>
		/// Closing on an empty entry can store and show 500, through PerformanceInterval_Edit.
		/// </summary>
		void PerformanceInterval_Completed(Object sender, EventArgs e)
		{
			if (!PerformanceInterval_Edit())
			{
				PerformanceIntervalView.IsVisible = true;
				PerformanceIntervalLink.LineSeparator.IsVisible = false;
				PerformanceIntervalEntry.Focus();
				return;
			}
			PerformanceIntervalView.IsVisible = false;
			PerformanceIntervalLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void MinInterval_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			MinIntervalView.IsVisible = !MinIntervalView.IsVisible;
			MinIntervalLink.LineSeparator.IsVisible = !MinIntervalLink.LineSeparator.IsVisible;
			if (MinIntervalView.IsVisible)
			{
				MinIntervalEntry.Focus();
			}
			else
			{
				MinInterval_Completed(sender, e);
			}
		}

		/// <summary>
		/// MinInterval_Edit never returns false after a successful parse, so a BLE warning alert
		/// still lets the row close.
		/// </summary>
		void MinInterval_Completed(Object sender, EventArgs e)
		{
			if (!MinInterval_Edit())
			{
				MinIntervalView.IsVisible = true;
				MinIntervalLink.LineSeparator.IsVisible = false;
				MinIntervalEntry.Focus();
				return;
			}
			MinIntervalView.IsVisible = false;
			MinIntervalLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void MaxCommBuffer_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			MaxCommBufferView.IsVisible = !MaxCommBufferView.IsVisible;
			MaxCommBufferLink.LineSeparator.IsVisible = !MaxCommBufferLink.LineSeparator.IsVisible;
			if (MaxCommBufferView.IsVisible)
			{
				MaxCommBufferEntry.Focus();
			}
			else
			{
				MaxCommBuffer_Completed(sender, e);
			}
		}

		/// <summary>
		/// Closing on an empty entry shows 100, through MaxCommBuffer_Edit.
		/// </summary>
		void MaxCommBuffer_Completed(Object sender, EventArgs e)
		{
			if (!MaxCommBuffer_Edit())
			{
				MaxCommBufferView.IsVisible = true;
				MaxCommBufferLink.LineSeparator.IsVisible = false;
				MaxCommBufferEntry.Focus();
				return;
			}
			MaxCommBufferView.IsVisible = false;
			MaxCommBufferLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		void EmailTimeout_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			EmailTimeoutView.IsVisible = !EmailTimeoutView.IsVisible;
			EmailTimeoutLink.LineSeparator.IsVisible = !EmailTimeoutLink.LineSeparator.IsVisible;
			if (EmailTimeoutView.IsVisible)
			{
				EmailTimeoutEntry.Focus();
			}
			else
			{
				EmailTimeout_Completed(sender, e);
			}
		}

		/// <summary>
		/// Closing on an empty entry shows 10, through EmailTimeout_Edit.
		/// </summary>
		void EmailTimeout_Completed(Object sender, EventArgs e)
		{
			if (!EmailTimeout_Edit())
			{
				EmailTimeoutView.IsVisible = true;
				EmailTimeoutLink.LineSeparator.IsVisible = false;
				EmailTimeoutEntry.Focus();
				return;
			}
			EmailTimeoutView.IsVisible = false;
			EmailTimeoutLink.LineSeparator.IsVisible = true;
			DeviceHelper.HideKeyboard();
		}

		/// <summary>
		/// Sets Email.IsAvailable and shows an info message, then runs the send on a new thread
		/// rather than on the caller's.
		/// </summary>
		void SendEventLog_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			Email.IsAvailable = true;
			AppBase.Alert.ShowQuickInfoMessage(Language.Base.Alert_EmailEventLog);
			SendEmailThread = new Thread(SendEventLog);
			SendEmailThread.Start();
		}

		/// <summary>
		/// Picks one message from the Email state after EventLog.Send returns, checking sent, busy
		/// and timed out in that order and reporting failure otherwise. A state with both IsSent
		/// and IsBusy set therefore reports success. The method is static and uses no page fields.
		/// </summary>
		static void SendEventLog()
		{
			EventLog.Send();
			if (Email.IsSent)
			{
				AppBase.Alert.ShowQuickSuccessMessage(Language.Base.Alert_EmailSuccess);
			}
			else if (Email.IsBusy)
			{
				AppBase.Alert.ShowInfoMessage(Language.Base.Alert_EmailIsBusy);
			}
			else if (Email.IsTimedOut)
			{
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailTimedOut);
			}
			else
			{
				AppBase.Alert.ShowQuickErrorMessage(Language.Base.Alert_EmailFailed);
			}
		}

		/// <summary>
		/// Stores the auto-send flag at once; nothing is sent from this handler.
		/// </summary>
		void AutoSendEventLog_Checked(Object sender, EventArgs e)
		{
			AutoSendEventLogCheckBox.IsChecked = !AutoSendEventLogCheckBox.IsChecked;
			AppData.Storage.Data.IsAutoSendEventLog = AutoSendEventLogCheckBox.IsChecked;
		}

		void TestAdapter_Clicked(Object sender, EventArgs e)
		{
			TestAdapter();
		}

		/// <summary>
		/// Does nothing offline. Otherwise it sets AppBase.IsTestingAdapter, awaits the alert task,
		/// sends the Test request and calls Disconnect 200 ms later. A null task from ShowAlertWait
		/// ends the method without sending anything.
		/// </summary>
		async void TestAdapter()
		{
			if (!AppBase.IsConnected) return;
			AppBase.IsTestingAdapter = true;
			Task AlertTask = AppBase.Alert.ShowAlertWait(Language.Base.Alert_TestAdapter);
			if (AlertTask == null) return;
			await AlertTask;
			HomeBase.CommMessaging.SendPID(CommData.PIDExt.Test);
			Thread.Sleep(200);
			HomeBase.CommMessaging.Disconnect();
		}

		/// <summary>
		/// Ignores taps while another page is current; otherwise it pushes a new Settings5 page
		/// without awaiting the push.
		/// </summary>
		void AdvancedFunctions_Clicked(Object sender, EventArgs e)
		{
			if (AppBase.CurrentPage != this) return;
			Navigation.PushAsync(new Settings5());
		}
		#endregion
	}
}
