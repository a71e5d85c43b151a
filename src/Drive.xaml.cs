/*
 * Shows a page of live engine, fuel, engine-hour and aftertreatment readings, and asks the
 * communication layer for the data behind them. The constructor loads the XAML and styles every
 * title and value label. ConnectData subscribes to one list of streamed PIDs, adds DPF and
 * aftertreatment PIDs unless DEF is ignored, and then sets up repeated requests for a slower list.
 * UpdateGUI copies values from Truck into the page's fields, and ShowDemo fills the same fields
 * with fixed sample numbers; both end in RefreshUI, which formats and colors every value label.
 * The request timer runs only when Adapter.IsFWVersion_3_7_Plus is false, and OnDisappearing stops
 * it.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
	public partial class Drive : BasePage
	{
		/// <summary>
		/// These fields hold the readings last shown. Only UpdateGUI (from Truck) and ShowDemo
		/// (fixed samples) write them, and only RefreshUI reads them to build label text and
		/// colors.
		/// </summary>
		short RPM;
		short Speed;
		short MaxSpeed;
		short CruiseSpeed;
		SwitchState CruiseSwitch;
		float BoostPressure;
		short LoadPercent;
		short DriverTorque;
		short TorquePercent;
		short AcceleratorPosition;

		float FuelGauge1;
		float FuelGauge2;
		float FuelRate;
		float InstantFuelEconomy;
		float AverageFuelEconomy;
		float FuelUsed;
		float IdleFuelUsed;

		float FuelLevel;
		float FuelCapacity;
		float FuelRemaining;
		float DistanceRemaining;

		float TotalHours;
		float IdleHours;

		float DefTemp;
		float DefLevel;
		float DefTotalUsed;
		float DPFPressure;
		short DPFAshPercent;
		short DPFSootPercent;
		/// <summary>
		/// Passed to Helper.FormatDurationSeconds instead of FormatNumber, so it is the only
		/// reading here with its own formatter.
		/// </summary>
		int DPFRegenDuration;
		float DPFRegenDistance;

		/// <summary>
		/// Has two uses: the period in milliseconds of RequestTimer, and the interval argument to
		/// SendPIDs when the adapter repeats requests itself.
		/// </summary>
		const int RequestInterval = 1000;
		/// <summary>
		/// Null means no timer is running. SendOnRequestPids checks this before it starts one, and
		/// StopRequestTimer sets it back to null.
		/// </summary>
		Timer RequestTimer;
		/// <summary>
		/// ConnectData rebuilds this list. It has 5 entries when DEF is ignored and 6 otherwise. A
		/// running timer reads the field on every tick, so it picks up a rebuilt array.
		/// </summary>
		CommData.PID[] RequestPids;

		public Drive()
		{
			// A failure while loading the XAML or styling labels is reported through
			// ShowSystemError and not rethrown. The page can therefore exist with only some labels
			// set up.
			try
			{
				InitializeComponent();
				InitializeComponents();
			}
			catch (Exception ex)
			{
				AppBase.Alert.ShowSystemError($"Constructor - {AppBase.CurrentPage.ToString()}", ex);
			}
		}

		protected override void OnDisappearing()
		{
			try
			{
				base.OnDisappearing();
				// Stops the periodic requests once the page leaves the screen. Only a later
				// ConnectData, through SendOnRequestPids, starts them again.
				StopRequestTimer();
			}
			catch (Exception ex)
			{
				Helper.LogException($"OnDisappearing - {AppBase.CurrentPage.ToString()}", ex);
			}
		}

		protected internal override void OnResume()
		{
			base.OnResume();
			// Sets the swipe-left target and re-applies the aftertreatment visibility, because the
			// IgnoreDEF setting may have changed while the page was away.
			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Drive;
			DisplayData();
		}


		protected internal override void InitializeComponents()
		{
			base.InitializeComponents(this, App.Pages.Drive);

			// Section headings use SetRowHeader and single rows use SetRowTitle. Each title takes
			// its text from Language.Base.
			ShowNavBar(NavLayout);

			// Data
			ControlsBase.SetRowHeader(PerformanceTitle, Language.Base.Drive_Performance, TextSizes.TextBody);
			ControlsBase.SetRowTitle(RPMTitle, Language.Base.Drive_RPM, TextSizes.TextBody);
			ControlsBase.SetRowTitle(SpeedTitle, Language.Base.Drive_Speed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(MaxSpeedTitle, Language.Base.Drive_MaxSpeed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseSpeedTitle, Language.Base.Drive_CruiseSpeed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseSwitchTitle, Language.Base.Drive_CruiseSwitch, TextSizes.TextBody);
			ControlsBase.SetRowTitle(BoostPressureTitle, Language.Base.Drive_BoostPressure, TextSizes.TextBody);
			ControlsBase.SetRowTitle(LoadPercentTitle, Language.Base.Drive_LoadPercent, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DriverTorqueTitle, Language.Base.Drive_DriverTorque, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TorquePercentTitle, Language.Base.Drive_TorquePercent, TextSizes.TextBody);
			ControlsBase.SetRowTitle(AcceleratorTitle, Language.Base.Drive_Accelerator, TextSizes.TextBody);

			ControlsBase.SetRowHeader(FuelEconomyTitle, Language.Base.Drive_FuelEconomy, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelGauge1Title, Language.Base.Drive_FuelGauge1, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelGauge2Title, Language.Base.Drive_FuelGauge2, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelRateTitle, Language.Base.Drive_FuelRate, TextSizes.TextBody);
			ControlsBase.SetRowTitle(InstantFuelEconomyTitle, Language.Base.Drive_InstantFuelEconomy, TextSizes.TextBody);
			ControlsBase.SetRowTitle(AverageFuelEconomyTitle, Language.Base.Drive_AverageFuelEconomy, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelUsedTitle, Language.Base.Drive_FuelUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(IdleFuelUsedTitle, Language.Base.Drive_IdleFuelUsed, TextSizes.TextBody);
			
			ControlsBase.SetRowTitle(FuelLevelTitle, Language.Base.Drive_FuelLevel, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelCapacityTitle, Language.Base.Drive_FuelCapacity, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FuelRemainingTitle, Language.Base.Drive_FuelRemaining, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DistanceRemainingTitle, Language.Base.Drive_DistanceRemaining, TextSizes.TextBody);

			ControlsBase.SetRowHeader(EngineHoursTitle, Language.Base.Drive_EngineHours, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TotalHoursTitle, Language.Base.Drive_TotalHours, TextSizes.TextBody);
			ControlsBase.SetRowTitle(IdleHoursTitle, Language.Base.Drive_IdleHours, TextSizes.TextBody);

			ControlsBase.SetRowHeader(AftertreatmentTitle, Language.Base.Drive_Aftertreatment, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DefTempTitle, Language.Base.Drive_DefTemp, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DefLevelTitle, Language.Base.Drive_DefLevel, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DefTotalUsedTitle, Language.Base.Drive_DefTotalUsed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DPFPressureTitle, Language.Base.Drive_DPFPressure, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DPFAshPercentTitle, Language.Base.Drive_DPFAshPercent, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DPFSootPercentTitle, Language.Base.Drive_DPFSootPercent, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DPFRegenDurationTitle, Language.Base.Drive_DPFRegenDuration, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DPFRegenDistanceTitle, Language.Base.Drive_DPFRegenDistance, TextSizes.TextBody);

			// Only size is set on the value labels here. Their text and color are filled in later
			// by RefreshUI.
			ControlsBase.SetRowText(RPMText, TextSizes.TextBody);
			ControlsBase.SetRowText(SpeedText, TextSizes.TextBody);
			ControlsBase.SetRowText(MaxSpeedText, TextSizes.TextBody);
			ControlsBase.SetRowText(CruiseSpeedText, TextSizes.TextBody);
			ControlsBase.SetRowText(CruiseSwitchText, TextSizes.TextBody);
			ControlsBase.SetRowText(BoostPressureText, TextSizes.TextBody);
			ControlsBase.SetRowText(LoadPercentText, TextSizes.TextBody);
			ControlsBase.SetRowText(DriverTorqueText, TextSizes.TextBody);
			ControlsBase.SetRowText(TorquePercentText, TextSizes.TextBody);
			ControlsBase.SetRowText(AcceleratorText, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelGauge1Text, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelGauge2Text, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelRateText, TextSizes.TextBody);
			ControlsBase.SetRowText(InstantFuelEconomyText, TextSizes.TextBody);
			ControlsBase.SetRowText(AverageFuelEconomyText, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(IdleFuelUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelLevelText, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelCapacityText, TextSizes.TextBody);
			ControlsBase.SetRowText(FuelRemainingText, TextSizes.TextBody);
			ControlsBase.SetRowText(DistanceRemainingText, TextSizes.TextBody);
			ControlsBase.SetRowText(TotalHoursText, TextSizes.TextBody);
			ControlsBase.SetRowText(IdleHoursText, TextSizes.TextBody);
			ControlsBase.SetRowText(DefTempText, TextSizes.TextBody);
			ControlsBase.SetRowText(DefLevelText, TextSizes.TextBody);
			ControlsBase.SetRowText(DefTotalUsedText, TextSizes.TextBody);
			ControlsBase.SetRowText(DPFPressureText, TextSizes.TextBody);
			ControlsBase.SetRowText(DPFAshPercentText, TextSizes.TextBody);
			ControlsBase.SetRowText(DPFSootPercentText, TextSizes.TextBody);
			ControlsBase.SetRowText(DPFRegenDurationText, TextSizes.TextBody);
			ControlsBase.SetRowText(DPFRegenDistanceText, TextSizes.TextBody);
		}

		protected internal override void ConnectData()
		{
			base.ConnectData();
			// Fault monitoring starts even in the background. All PID subscriptions and the
			// request setup below are skipped while the app is in the background.
			MonitorFaults();

			if (AppBase.IsBackground)
				return;

			// HomeBase.Pids is replaced, not extended. The size 13 must match indexes 0 to 12
			// below, so a new PID needs the array size raised as well.
			HomeBase.Pids = new CommData.PID[13];
			HomeBase.Pids[0] = CommData.PID.RPM;
			HomeBase.Pids[1] = CommData.PID.Speed;
			HomeBase.Pids[2] = CommData.PID.PctLoad;
			HomeBase.Pids[3] = CommData.PID.AccPedPos;
			HomeBase.Pids[4] = CommData.PID.PctTorque;
			HomeBase.Pids[5] = CommData.PID.DrvPctTorque;
			HomeBase.Pids[6] = CommData.PID.AvgFuelEcon;
			HomeBase.Pids[7] = CommData.PID.InstFuelEcon;
			HomeBase.Pids[8] = CommData.PID.HiResFuelUsed;
			HomeBase.Pids[9] = CommData.PID.IntakePressure;
			HomeBase.Pids[10] = CommData.PID.CruiseControl;
			HomeBase.Pids[11] = CommData.PID.FuelRate;
			HomeBase.Pids[12] = CommData.PID.FuelLevel;

			HomeBase.CommMessaging.SendPIDs(HomeBase.Pids);

			if (!AppData.Storage.Data.IgnoreDEF)
			{
				// HomeBase.Pids is reassigned again. After ConnectData it holds this two-entry DPF
				// list when DEF is used, and the 13-entry list when DEF is ignored.
				HomeBase.Pids = new CommData.PID[2];
				HomeBase.Pids[0] = CommData.PID.DPFIntakePressureLoRes;
				HomeBase.Pids[1] = CommData.PID.DPFIntakePressureHiRes;
				HomeBase.CommMessaging.SendPIDs(HomeBase.Pids);

				// AfterTreatmentInfo is sent twice, with two different second arguments, and only
				// when DEF is not ignored.
				HomeBase.CommMessaging.SendPID(CommData.PID.AfterTreatmentInfo, 0);
				HomeBase.CommMessaging.SendPID(CommData.PID.AfterTreatmentInfo, 30000);
			}

			// IgnoreDEF sets the array length. Slot 5 exists and is filled only in the six-entry
			// case. Slots 0 to 4 are filled below in both cases.
			if (AppData.Storage.Data.IgnoreDEF)
			{
				RequestPids = new CommData.PID[5];
			}
			else
			{
				RequestPids = new CommData.PID[6];
				RequestPids[5] = CommData.PID.AfterTreatmentService;
			}

			RequestPids[0] = CommData.PID.MaxSpeed;
			// Slot 1 holds gaseous or liquid fuel used. RefreshUI checks the same UsesGaseousFuel
			// flag to choose a weight or volume unit for FuelUsed.
			if (AppData.Storage.Data.UsesGaseousFuel)
				RequestPids[1] = CommData.PID.GaseousFuelUsed;
			else
				RequestPids[1] = CommData.PID.FuelUsed;
			RequestPids[2] = CommData.PID.IdleFuelUsed;
			RequestPids[3] = CommData.PID.IdleHours;
			RequestPids[4] = CommData.PID.TotalHours;

			// Must come after RequestPids is fully built, because both the direct send and the
			// timer callback read the field.
			SendOnRequestPids();
		}

		void SendOnRequestPids()
		{
			// When the flag is false, the page repeats the request itself with a timer every
			// RequestInterval. When it is true, the list is sent once along with the interval. The
			// null check stops repeated ConnectData calls from stacking timers.
			if (!Adapter.IsFWVersion_3_7_Plus)
			{
				if (RequestTimer == null)
				{
					StartRequestTimer();
				}
			}
			else
			{
				SendOnRequestPids(null);
			}
		}

		/// <summary>
		/// Matches the TimerCallback signature, so it runs on a thread-pool thread when the timer
		/// calls it. The obj argument is not used. Nothing is sent once the app is ending.
		/// </summary>
		void SendOnRequestPids(object obj)
		{
			if (AppBase.IsEnding)
				return;

			HomeBase.CommMessaging.SendPIDs(RequestPids, RequestInterval);
		}

		void StartRequestTimer()
		{
			// A due time of 0 sends the first request right away. The following requests go out
			// every 1000 ms.
			RequestTimer = new Timer(SendOnRequestPids, null, 0, RequestInterval);
		}

		void StopRequestTimer()
		{
			if (RequestTimer != null)
			{
				// Disables further callbacks before the reference is dropped. A callback that has
				// already started can still finish its send.
				RequestTimer.Change(Timeout.Infinite, Timeout.Infinite);
				RequestTimer = null;
			}
		}

		void DisplayData()
		{
			// Hiding this section follows ConnectData, which skips the DPF and aftertreatment PIDs
			// when DEF is ignored.
			if (AppData.Storage.Data.IgnoreDEF)
			{
				AftertreatmentLayout.IsVisible = false;
			}
			else
			{
				AftertreatmentLayout.IsVisible = true;
			}
		}

		protected internal override void ShowDemo()
		{
			// Fills every field with fixed values and does not read Truck. For example, RPM 1730
			// and Speed 58 appear as they are, with the speed unit added by RefreshUI.
			base.ShowDemo();
			RPM = 1730;
			Speed = 58;
			MaxSpeed = 65;
			CruiseSpeed = 65;
			CruiseSwitch = SwitchState.On;
			BoostPressure = 2.61f;
			LoadPercent = 54;
			DriverTorque = 41;
			TorquePercent = 45;
			AcceleratorPosition = 10;

			FuelGauge1 = 100;
			FuelGauge2 = 100;
			FuelRate = 8.6f;
			InstantFuelEconomy = 4.16f;
			AverageFuelEconomy = 5.73f;
			FuelUsed = 18321.7f;
			IdleFuelUsed = 407.3f;

			FuelLevel = 100;
			FuelCapacity = 100;
			FuelRemaining = 128;
			DistanceRemaining = 733;

			TotalHours = 472916;
			IdleHours = 19372;

			DefLevel = 25;
			DefTemp = 150;
			DefTotalUsed = 1736;
			DPFPressure = 37.2f;
			DPFAshPercent = 10;
			DPFSootPercent = 20;
			DPFRegenDuration = 38880;
			DPFRegenDistance = 620;

			RefreshUI();
		}

		protected internal override void UpdateGUI()
		{
			base.UpdateGUI();

			// Takes one snapshot of Truck per call, so RefreshUI renders consistent fields even if
			// Truck changes during formatting.
			RPM = Truck.RPM;
			Speed = Truck.Speed;
			MaxSpeed = Truck.MaxSpeed;
			CruiseSpeed = Truck.CruiseSpeed;
			CruiseSwitch = Truck.CruiseSwitch;
			BoostPressure = Truck.BoostPressure;
			LoadPercent = Truck.PctLoad;
			DriverTorque = Truck.DrvPctTorque;
			TorquePercent = Truck.PctTorque;
			AcceleratorPosition = Truck.AccPedPos;

			FuelGauge1 = Truck.PrimaryFuelLevel;
			FuelGauge2 = Truck.SecondaryFuelLevel;
			FuelRate = Truck.FuelRate;
			InstantFuelEconomy = Truck.InstFuelEcon;
			AverageFuelEconomy = Truck.AvgFuelEcon;
			FuelUsed = Truck.TotalFuelUsed;
			IdleFuelUsed = Truck.IdleFuelUsed;

			FuelLevel = Truck.GaugeFuelLevel;
			FuelCapacity = Truck.FuelCapacity;
			FuelRemaining = Truck.FuelRemaining;
			DistanceRemaining = Truck.DistanceRemaining;

			TotalHours = Truck.TotalHours;
			IdleHours = Truck.IdleHours;

			DefTemp = Truck.DefTemp;
			DefLevel = Truck.DefLevel;
			DefTotalUsed = Truck.DefTotalUsed;
			DPFPressure = Truck.DPFIntakePressure;
			DPFAshPercent = Truck.DPFAshPercent;
			DPFSootPercent = Truck.DPFSootPercent;
			DPFRegenDuration = Truck.DefRegenDuration;
			DPFRegenDistance = Truck.DefRegenDistance;

			RefreshUI();
		}

		void RefreshUI()
		{
			// Each value is formatted and then its unit suffix is added. Calls with a second
			// argument of 1 are used for the readings that carry fractions, such as boost pressure
			// and fuel rate.
			RPMText.Text = Helper.FormatNumber(RPM);
			SpeedText.Text = Helper.FormatNumber(Speed) + Helper.GetUM(Helper.UnitOfMeasures.Speed);
			MaxSpeedText.Text = Helper.FormatNumber(MaxSpeed) + Helper.GetUM(Helper.UnitOfMeasures.Speed);
			CruiseSpeedText.Text = Helper.FormatNumber(CruiseSpeed) + Helper.GetUM(Helper.UnitOfMeasures.Speed);
			CruiseSwitchText.Text = Helper.FormatEnum(CruiseSwitch);
			BoostPressureText.Text = Helper.FormatNumber(BoostPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			LoadPercentText.Text = Helper.FormatNumber(LoadPercent) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			DriverTorqueText.Text = Helper.FormatNumber(DriverTorque) + Helper.GetUM(Helper.UnitOfMeasures.Torque);
			TorquePercentText.Text = Helper.FormatNumber(TorquePercent) + Helper.GetUM(Helper.UnitOfMeasures.Torque);
			AcceleratorText.Text = Helper.FormatNumber(AcceleratorPosition) + Helper.GetUM(Helper.UnitOfMeasures.Percent);

			FuelGauge1Text.Text = Helper.FormatNumber(FuelGauge1) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			FuelGauge2Text.Text = Helper.FormatNumber(FuelGauge2) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			FuelRateText.Text = Helper.FormatNumber(FuelRate, 1) + Helper.GetUM(Helper.UnitOfMeasures.FuelRate);
			InstantFuelEconomyText.Text = Helper.FormatNumber(InstantFuelEconomy, 1) + Helper.GetUM(Helper.UnitOfMeasures.FuelEcon);
			AverageFuelEconomyText.Text = Helper.FormatNumber(AverageFuelEconomy, 1) + Helper.GetUM(Helper.UnitOfMeasures.FuelEcon);
			// Only total fuel used switches unit with UsesGaseousFuel. Idle fuel used always shows
			// the volume unit.
			if (AppData.Storage.Data.UsesGaseousFuel)
				FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Weight);
			else
				FuelUsedText.Text = Helper.FormatNumber(FuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			IdleFuelUsedText.Text = Helper.FormatNumber(IdleFuelUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);

			FuelLevelText.Text = Helper.FormatNumber(FuelLevel) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			FuelCapacityText.Text = Helper.FormatNumber(FuelCapacity) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			FuelRemainingText.Text = Helper.FormatNumber(FuelRemaining) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			DistanceRemainingText.Text = Helper.FormatNumber(DistanceRemaining) + Helper.GetUM(Helper.UnitOfMeasures.Distance);

			// The two hour readings are the only numbers shown with no unit suffix.
			TotalHoursText.Text = Helper.FormatNumber(TotalHours, 1);
			IdleHoursText.Text = Helper.FormatNumber(IdleHours, 1);

			DefLevelText.Text = Helper.FormatNumber(DefLevel) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			DefTempText.Text = Helper.FormatNumber(DefTemp) + Helper.GetUM(Helper.UnitOfMeasures.Temp);
			DefTotalUsedText.Text = Helper.FormatNumber(DefTotalUsed, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volume);
			DPFPressureText.Text = Helper.FormatNumber(DPFPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			// Ash and soot are stored as short, but here they are cast to float and formatted with
			// 1, unlike the other short percentages.
			DPFAshPercentText.Text = Helper.FormatNumber((float)DPFAshPercent, 1) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			DPFSootPercentText.Text = Helper.FormatNumber((float)DPFSootPercent, 1) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			DPFRegenDurationText.Text = Helper.FormatDurationSeconds(DPFRegenDuration) + Helper.GetUM(Helper.UnitOfMeasures.Time);
			DPFRegenDistanceText.Text = Helper.FormatNumber(DPFRegenDistance) + Helper.GetUM(Helper.UnitOfMeasures.Distance);

			// Second pass: colors each label from its value. Short fields are cast to int, while
			// float fields and the int regen duration are passed directly.
			ControlsBase.SetTextColor((int)RPM, RPMText);
			ControlsBase.SetTextColor((int)Speed, SpeedText);
			ControlsBase.SetTextColor((int)MaxSpeed, MaxSpeedText);
			ControlsBase.SetTextColor((int)CruiseSpeed, CruiseSpeedText);
			// The cruise switch is colored from its label alone, with no value passed in.
			ControlsBase.SetSwitchStateColor(CruiseSwitchText);
			ControlsBase.SetTextColor(BoostPressure, BoostPressureText);
			ControlsBase.SetTextColor((int)LoadPercent, LoadPercentText);
			ControlsBase.SetTextColor((int)DriverTorque, DriverTorqueText);
			ControlsBase.SetTextColor((int)TorquePercent, TorquePercentText);
			ControlsBase.SetTextColor((int)AcceleratorPosition, AcceleratorText);
			ControlsBase.SetTextColor(FuelGauge1, FuelGauge1Text);
			ControlsBase.SetTextColor(FuelGauge2, FuelGauge2Text);
			ControlsBase.SetTextColor(FuelRate, FuelRateText);
			ControlsBase.SetTextColor(FuelLevel, FuelLevelText);
			ControlsBase.SetTextColor(InstantFuelEconomy, InstantFuelEconomyText);
			ControlsBase.SetTextColor(FuelRemaining, FuelRemainingText);
			// Uses Truck.FuelCapacity, not the FuelCapacity field. In demo mode this color
			// therefore follows the live value, while the text shows the sample 100.
			ControlsBase.SetTextColor(Truck.FuelCapacity, FuelCapacityText);
			ControlsBase.SetTextColor(AverageFuelEconomy, AverageFuelEconomyText);
			ControlsBase.SetTextColor(DistanceRemaining, DistanceRemainingText);
			ControlsBase.SetTextColor(TotalHours, TotalHoursText);
			ControlsBase.SetTextColor(IdleHours, IdleHoursText);
			ControlsBase.SetTextColor(DefLevel, DefLevelText);
			ControlsBase.SetTextColor(DefTemp, DefTempText);
			ControlsBase.SetTextColor(DefTotalUsed, DefTotalUsedText);
			ControlsBase.SetTextColor(DPFPressure, DPFPressureText);
			ControlsBase.SetTextColor((int)DPFAshPercent, DPFAshPercentText);
			ControlsBase.SetTextColor((int)DPFSootPercent, DPFSootPercentText);
			ControlsBase.SetTextColor(DPFRegenDuration, DPFRegenDurationText);
			ControlsBase.SetTextColor(DPFRegenDistance, DPFRegenDistanceText);

			// Runs after the color pass so that a zero RPM always ends as Warn, whatever
			// SetTextColor chose. With the demo's 1730 RPM, the color from SetTextColor stays.
			if (RPM == 0)
			{
				RPMText.TextColor = DataColor.Warn;
			}
		}
	}
}
