/*
 * Shows a live diagnostics page of truck readings in five sections: engine, truck, coolant, brakes
 * and cruise. ConnectData asks the comm layer for a fixed set of PIDs and starts receiving data.
 * UpdateGUI copies the latest values from Truck into private fields, and ShowDemo fills the same
 * fields with fixed sample values. Both then call RefreshUI, which writes each label's text and
 * picks its color. Colors are set in a fixed order: a default color from the value, then threshold
 * overrides, then colors based on the label text.
 */
using System;

using Xamarin.Forms;

namespace FennoVan
{
    public partial class Repair : BasePage
    {
        // Data holders
        private int RPM;
        /// <summary>
        /// Filled by UpdateGUI from Truck or by ShowDemo with sample values, and read only by
        /// RefreshUI. Each field keeps its last value until one of those two runs again.
        /// </summary>
        private int Speed;
        private float BoostPressure;
        private Int16 PctLoad;
        private float OilPressure;
        private float OilTemp;
        private float TransTemp;
        private float ExhaustTemp;
		private float DPFPressure;
		private SwitchState ClutchSwitch;
		private SwitchState BrakeSwitch;
		private Int16 AcceleratorPosition;
		private SwitchState ParkBrakeSwitch;
		private float BatteryPotential;
		private Int16 DefLevel;
		private float Distance;
		private float Odometer;
		private float CoolantLevel;
		private float CoolantTemp;
		private float CoolantPressure;
		private FanStates FanState;
		private float BrakeAppPressure;
		private float BrakePrimaryPressure;
		private float BrakeSecondaryPressure;
		private Int16 CruiseSpeed;
		private SwitchState CruiseActive;
		private SwitchState CruiseSwitch;
		private SwitchState CruiseSet;
		private SwitchState CruiseCoast;
		private SwitchState CruiseResume;
		private SwitchState CruiseAccel;

		// variables used as an indication of odometer deviations
		private int OdometerWarning = 4000;
		/// <summary>
		/// OdometerWarning and OdometerAlert are limits on the absolute gap between Odometer and
		/// Distance in RefreshUI. A gap above 4000 colors the odometer Warn, and above 10000 colors
		/// it Stop.
		/// </summary>
		private int OdometerAlert = 10000;

        public Repair()
        {
			// Any exception from building the page is shown through AppBase.Alert with the current
			// page's name, rather than being thrown out of the constructor.
			try
			{
				InitializeComponent();
				// The generated XAML setup runs first, because InitializeComponents then styles
				// the named labels that it creates.
				InitializeComponents();
			}
			catch (Exception ex)
			{
				AppBase.Alert.ShowSystemError("Constructor - " + AppBase.CurrentPage.ToString(), ex);
			}
		}
        protected internal override void InitializeComponents()
        {
            // Registers the page with the base class under App.Pages.Repair before any section
            // rows are styled.
            base.InitializeComponents(this, App.Pages.Repair);

			ShowNavBar(NavLayout);

			// Engine section
			ControlsBase.SetRowHeader(EngineTitle, Language.Base.Repair_Engine, TextSizes.TextBody);
			ControlsBase.SetRowTitle(RPMTitle, Language.Base.Repair_RPM, TextSizes.TextBody);
			ControlsBase.SetRowTitle(SpeedTitle, Language.Base.Repair_Speed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(BoostPressureTitle, Language.Base.Repair_BoostPressure, TextSizes.TextBody);
			ControlsBase.SetRowTitle(PCTLoadTitle, Language.Base.Repair_LoadPercent, TextSizes.TextBody);
			ControlsBase.SetRowTitle(OilPressureTitle, Language.Base.Repair_OilPressure, TextSizes.TextBody);
			ControlsBase.SetRowTitle(OilTempTitle, Language.Base.Repair_OilTemp, TextSizes.TextBody);
			ControlsBase.SetRowTitle(TransTempTitle, Language.Base.Repair_TransTemp, TextSizes.TextBody);
			ControlsBase.SetRowTitle(ExhaustTempTitle, Language.Base.Repair_ExhaustTemp, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DPFPressureTitle, Language.Base.Repair_DPFPressure, TextSizes.TextBody);

			// Truck section
			ControlsBase.SetRowHeader(TruckTitle, Language.Base.Repair_Truck, TextSizes.TextBody);
			ControlsBase.SetRowTitle(ClutchSwitchTitle, Language.Base.Repair_Clutch, TextSizes.TextBody);
			ControlsBase.SetRowTitle(BrakeSwitchTitle, Language.Base.Repair_Brake, TextSizes.TextBody);
			ControlsBase.SetRowTitle(AcceleratorTitle, Language.Base.Repair_Accelerator, TextSizes.TextBody);
			ControlsBase.SetRowTitle(ParkBrakeTitle, Language.Base.Repair_ParkBrake, TextSizes.TextBody);
			ControlsBase.SetRowTitle(BatteryTitle, Language.Base.Repair_Battery, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DefLevelTitle, Language.Base.Repair_DEFLevel, TextSizes.TextBody);
			ControlsBase.SetRowTitle(DistanceTitle, Language.Base.Repair_Distance, TextSizes.TextBody);
			ControlsBase.SetRowTitle(OdometerTitle, Language.Base.Repair_Odometer, TextSizes.TextBody);

			// Coolant section
			ControlsBase.SetRowHeader(CoolantTitle, Language.Base.Repair_Coolant, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CoolantTempTitle, Language.Base.Repair_CoolantTemp, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CoolantLevelTitle, Language.Base.Repair_CoolantLevel, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CoolantPressureTitle, Language.Base.Repair_CoolantPressure, TextSizes.TextBody);
			ControlsBase.SetRowTitle(FanStateTitle, Language.Base.Repair_FanState, TextSizes.TextBody);

			// Brakes section
			ControlsBase.SetRowHeader(BrakesTitle, Language.Base.Repair_Brakes, TextSizes.TextBody);
			ControlsBase.SetRowTitle(BrakePressureTitle, Language.Base.Repair_BrakePressure, TextSizes.TextBody);
			ControlsBase.SetRowTitle(BrakePrimaryTitle, Language.Base.Repair_BrakePrimary, TextSizes.TextBody);
			ControlsBase.SetRowTitle(BrakeSecondaryTitle, Language.Base.Repair_BrakeSecondary, TextSizes.TextBody);

			// Cruise section
			ControlsBase.SetRowHeader(CruiseTitle, Language.Base.Repair_Cruise, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseSpeedTitle, Language.Base.Repair_CruiseSpeed, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseActiveTitle, Language.Base.Repair_CruiseActive, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseSwitchTitle, Language.Base.Repair_CruiseOn, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseSetTitle, Language.Base.Repair_CruiseSet, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseCoastTitle, Language.Base.Repair_CruiseCoast, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseResumeTitle, Language.Base.Repair_CruiseResume, TextSizes.TextBody);
			ControlsBase.SetRowTitle(CruiseAccelTitle, Language.Base.Repair_CruiseAccel, TextSizes.TextBody);

			// Format the value labels
			Label[] rowTexts =
			{
				RPMText, SpeedText, BoostPressureText, PCTLoadText, OilPressureText, OilTempText,
				TransTempText, ExhaustTempText, DPFPressureText, ClutchSwitchText, BrakeSwitchText,
				AcceleratorText, ParkBrakeText, BatteryText, DefLevelText, DistanceText, OdometerText,
				CoolantTempText, CoolantLevelText, CoolantPressureText, FanStateText,
				BrakePressureText, BrakePrimaryText, BrakeSecondaryText,
				CruiseSpeedText, CruiseActiveText, CruiseSwitchText, CruiseSetText,
				CruiseCoastText, CruiseResumeText, CruiseAccelText
			};
			// Every value label gets the same body text styling. A new row needs its label added
			// to this array, or it keeps its default look.
			foreach (Label rowText in rowTexts)
				ControlsBase.SetRowText(rowText, TextSizes.TextBody);
        }
		protected internal override void OnResume()
		{
			base.OnResume();

			// The swipe-left target is assigned again on every resume, so it holds while this page
			// is shown.
			OnGestureDetector.SwipeLeft = GesturesBase.SwipesLeft.Repair;
		}
		protected internal override void ConnectData()
		{
			base.ConnectData();
			// Base setup and fault monitoring run before the background check, so they still
			// happen when the app is in the background. Only the PID request and data start are
			// skipped then.
			base.MonitorFaults();

			if (AppBase.IsBackground)
				return;

			// Call up a copy of PIDs being used
			HomeBase.Pids = new CommData.PID[ 24 ];
			HomeBase.Pids[ 0 ] = CommData.PID.RPM;
			HomeBase.Pids[ 1 ] = CommData.PID.Speed;
			HomeBase.Pids[ 2 ] = CommData.PID.PctLoad;
			HomeBase.Pids[ 3 ] = CommData.PID.CruiseControl;
			HomeBase.Pids[ 4 ] = CommData.PID.BrakeSwitch;
			HomeBase.Pids[ 5 ] = CommData.PID.ClutchSwitch;
			HomeBase.Pids[ 6 ] = CommData.PID.FanState;
			HomeBase.Pids[ 7 ] = CommData.PID.OilTemp;
			HomeBase.Pids[ 8 ] = CommData.PID.CoolantLevel;
			HomeBase.Pids[ 9 ] = CommData.PID.CoolantTemp;
			HomeBase.Pids[ 10 ] = CommData.PID.CoolantPressure;
			HomeBase.Pids[ 11 ] = CommData.PID.OilPressure;
			HomeBase.Pids[ 12 ] = CommData.PID.IntakePressure;
			HomeBase.Pids[ 13 ] = CommData.PID.AccPedPos;
			HomeBase.Pids[ 14 ] = CommData.PID.ParkingBrake;
			HomeBase.Pids[ 15 ] = CommData.PID.Charging;
			HomeBase.Pids[ 16 ] = CommData.PID.AirPressure;
			HomeBase.Pids[ 17 ] = CommData.PID.BrakeAirPressure;
			HomeBase.Pids[ 18 ] = CommData.PID.Odometer;
			HomeBase.Pids[ 19 ] = CommData.PID.Distance;
			HomeBase.Pids[ 20 ] = CommData.PID.HiResDistance;
			HomeBase.Pids[ 21 ] = CommData.PID.ExhaustTemp;
			HomeBase.Pids[ 22 ] = CommData.PID.DPFIntakePressureLoRes;
			HomeBase.Pids[ 23 ] = CommData.PID.DPFIntakePressureHiRes;
			// The full PID list is sent in one call before receiving starts. Without it, the comm
			// layer would not be asked for the readings this page displays.
			HomeBase.CommMessaging.SendPIDs( HomeBase.Pids );

			// Send over request to monitor faults
			HomeBase.CommMessaging.SendPID((CommData.PID)(byte)47, 5000);

			// Start receiving data
			HomeBase.CommMessaging.Comm.StartReceivingData();
		}
		protected internal override void ShowDemo()
		{
			// Demo mode bypasses Truck completely, so these values come only from this method.
			base.ShowDemo();

			// Simulate random data being displayed on the screen
			RPM = 730;
			Speed = 58;
			BoostPressure = 2.61f;
			PctLoad = 54;
			OilPressure = 10.7f;
			OilTemp = 150;
			TransTemp = 200;
			ExhaustTemp = 300;
			DPFPressure = 37.2f;
			ClutchSwitch = SwitchState.Off;
			BrakeSwitch = SwitchState.Off;
			AcceleratorPosition = 10;
			ParkBrakeSwitch = SwitchState.Off;
			BatteryPotential = 14.5f;
			DefLevel = 25;
			Distance = 1792038f;
			// Set so the odometer check trips just the warning level: 1792038 - 4000 - 1 =
			// 1788037, a gap of 4001. That is above OdometerWarning (4000) but not above
			// OdometerAlert (10000), so the label turns Warn.
			Odometer = Distance - OdometerWarning - 1;
			CoolantLevel = 90;
			CoolantTemp = 180;
			CoolantPressure = 10;
			FanState = FanStates.Engine;
			BrakeAppPressure = 43.7f;
			BrakePrimaryPressure = 121f;
			BrakeSecondaryPressure = 123f;
			CruiseSpeed = 65;
			CruiseActive = SwitchState.NA;
			CruiseSwitch = SwitchState.On;
			CruiseSet = SwitchState.NA;
			CruiseCoast = SwitchState.Off;
			CruiseResume = SwitchState.NA;
			CruiseAccel = SwitchState.Off;

			// The demo values are drawn the same way as live data, so each color rule is exercised
			// on screen.
			RefreshUI();
		}
		protected internal override void UpdateGUI()
		{
			// The base update runs before the fields are read from Truck.
			base.UpdateGUI();

			// retrieve data values
			RPM = Truck.RPM;
			Speed = Truck.Speed;
			BoostPressure = Truck.BoostPressure;
			PctLoad = Truck.PctLoad;
			OilPressure = Truck.OilPressure;
			OilTemp = Truck.OilTemp;
			TransTemp = Truck.TransTemp;
			ExhaustTemp = Truck.ExhaustTemp;
			DPFPressure = Truck.DPFIntakePressure;
			ClutchSwitch = Truck.ClutchSwitch;
			BrakeSwitch = Truck.BrakeSwitch;
			AcceleratorPosition = Truck.AccPedPos;
			ParkBrakeSwitch = Truck.ParkBrakeSwitch;
			BatteryPotential = Truck.BatteryPotential;
			DefLevel = Truck.DefLevel;
			Distance = Truck.Distance;
			// Odometer and Distance are both copied from the same Truck read, so RefreshUI
			// compares values taken in one pass.
			Odometer = Truck.Odometer;
			CoolantLevel = Truck.CoolantLevel;
			CoolantTemp = Truck.CoolantTemp;
			CoolantPressure = Truck.CoolantPressure;
			FanState = Truck.FanState;
			BrakeAppPressure = Truck.BrakeApplicationPressure;
			BrakePrimaryPressure = Truck.BrakePrimaryPressure;
			BrakeSecondaryPressure = Truck.BrakeSecondaryPressure;
			CruiseSpeed = Truck.CruiseSpeed;
			CruiseActive = Truck.CruiseActive;
			CruiseSwitch = Truck.CruiseSwitch;
			CruiseSet = Truck.CruiseSet;
			CruiseCoast = Truck.CruiseCoast;
			CruiseResume = Truck.CruiseResume;
			CruiseAccel = Truck.CruiseAccel;
			// update GUI
			RefreshUI();
		}
		/// <summary>
		/// All label text is written first, then default colors, then threshold overrides, then
		/// text-based colors. Later steps overwrite earlier ones, so a threshold rule only wins if
		/// it comes after the matching SetTextColor call.
		/// </summary>
		private void RefreshUI()
		{
			// update labels of data values
			RPMText.Text = Helper.FormatNumber(RPM);
			SpeedText.Text = Helper.FormatNumber(Speed) + Helper.GetUM(Helper.UnitOfMeasures.Speed);
			BoostPressureText.Text = Helper.FormatNumber(BoostPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			// The Int16 fields are cast to int when passed to FormatNumber and SetTextColor, here
			// and on the other rows.
			PCTLoadText.Text = Helper.FormatNumber((int)PctLoad) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			OilPressureText.Text = Helper.FormatNumber(OilPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			OilTempText.Text = Helper.FormatNumber(OilTemp) + Helper.GetUM(Helper.UnitOfMeasures.Temp);
			TransTempText.Text = Helper.FormatNumber(TransTemp) + Helper.GetUM(Helper.UnitOfMeasures.Temp);
			ExhaustTempText.Text = Helper.FormatNumber(ExhaustTemp) + Helper.GetUM(Helper.UnitOfMeasures.Temp);
			DPFPressureText.Text = Helper.FormatNumber(DPFPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			// Switch and fan states are shown as formatted enum text. Later color steps compare
			// against this text, so those steps must run after it is set.
			ClutchSwitchText.Text = Helper.FormatEnum((Enum)ClutchSwitch);
			BrakeSwitchText.Text = Helper.FormatEnum((Enum)BrakeSwitch);
			AcceleratorText.Text = Helper.FormatNumber((int)AcceleratorPosition) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			ParkBrakeText.Text = Helper.FormatEnum((Enum)ParkBrakeSwitch);
			BatteryText.Text = Helper.FormatNumber(BatteryPotential, 1) + Helper.GetUM(Helper.UnitOfMeasures.Volts);
			DefLevelText.Text = Helper.FormatNumber((int)DefLevel) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			DistanceText.Text = Helper.FormatNumber(Distance, 1) + Helper.GetUM(Helper.UnitOfMeasures.Distance);
			OdometerText.Text = Helper.FormatNumber(Odometer, 1) + Helper.GetUM(Helper.UnitOfMeasures.Distance);
			CoolantTempText.Text = Helper.FormatNumber(CoolantTemp) + Helper.GetUM(Helper.UnitOfMeasures.Temp);
			CoolantLevelText.Text = Helper.FormatNumber(CoolantLevel) + Helper.GetUM(Helper.UnitOfMeasures.Percent);
			CoolantPressureText.Text = Helper.FormatNumber(CoolantPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			FanStateText.Text = Helper.FormatEnum((Enum)FanState);
			BrakePressureText.Text = Helper.FormatNumber(BrakeAppPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			BrakePrimaryText.Text = Helper.FormatNumber(BrakePrimaryPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			BrakeSecondaryText.Text = Helper.FormatNumber(BrakeSecondaryPressure, 1) + Helper.GetUM(Helper.UnitOfMeasures.Pressure);
			CruiseSpeedText.Text = Helper.FormatNumber((int)CruiseSpeed) + Helper.GetUM(Helper.UnitOfMeasures.Speed);
			CruiseActiveText.Text = Helper.FormatEnum((Enum)CruiseActive);
			CruiseSwitchText.Text = Helper.FormatEnum((Enum)CruiseSwitch);
			CruiseSetText.Text = Helper.FormatEnum((Enum)CruiseSet);
			CruiseCoastText.Text = Helper.FormatEnum((Enum)CruiseCoast);
			CruiseResumeText.Text = Helper.FormatEnum((Enum)CruiseResume);
			CruiseAccelText.Text = Helper.FormatEnum((Enum)CruiseAccel);

			// SetTextColor gives each numeric label its default color from its value. The custom
			// rules below run afterwards and can overwrite it.
			ControlsBase.SetTextColor(RPM, RPMText);
			ControlsBase.SetTextColor(Speed, SpeedText);
			ControlsBase.SetTextColor((int)CruiseSpeed,CruiseSpeedText);
			ControlsBase.SetTextColor(CoolantTemp, CoolantTempText);
			ControlsBase.SetTextColor(CoolantLevel, CoolantLevelText);
			ControlsBase.SetTextColor(CoolantPressure, CoolantPressureText);
			ControlsBase.SetTextColor((int)AcceleratorPosition, AcceleratorText);
			ControlsBase.SetTextColor((int)DefLevel, DefLevelText);
			ControlsBase.SetTextColor(BatteryPotential, BatteryText);
			ControlsBase.SetTextColor(OilPressure, OilPressureText);
			ControlsBase.SetTextColor(OilTemp, OilTempText);
			ControlsBase.SetTextColor(TransTemp, TransTempText);
			ControlsBase.SetTextColor(ExhaustTemp, ExhaustTempText);
			ControlsBase.SetTextColor(DPFPressure, DPFPressureText);
			ControlsBase.SetTextColor(BrakeAppPressure, BrakePressureText);
			ControlsBase.SetTextColor(BrakePrimaryPressure, BrakePrimaryText);
			ControlsBase.SetTextColor(BrakeSecondaryPressure, BrakeSecondaryText);
			ControlsBase.SetTextColor(BoostPressure, BoostPressureText);
			ControlsBase.SetTextColor((int)PctLoad, PCTLoadText);
			ControlsBase.SetTextColor(Distance, DistanceText);
			ControlsBase.SetTextColor(Odometer, OdometerText);

			// Custom color only logic
			if (RPM == 0)
				RPMText.TextColor = DataColor.Warn;

			if (Speed == 0)
				SpeedText.TextColor = DataColor.Warn;

			if (CruiseSpeed == 0)
				CruiseSpeedText.TextColor = DataColor.Warn;

			// Only values strictly above 280 turn Stop. The demo value of 180 keeps its default
			// color.
			if (CoolantTemp > 280 )
				CoolantTempText.TextColor = DataColor.Stop;

			// Any level from 0 up to but not including 100 turns Stop. For example, the demo level
			// of 90 turns Stop, while 100 or a negative value keeps its default color.
			if ((CoolantLevel >= 0) && (CoolantLevel < 100))
				CoolantLevelText.TextColor = DataColor.Stop;

			// Exactly 0 is Warn and above 10 is Stop. The demo value of 10 matches neither rule
			// and keeps its default color.
			if (CoolantPressure == 0)
				CoolantPressureText.TextColor = DataColor.Warn;
            else if (CoolantPressure > 10)
                CoolantPressureText.TextColor = DataColor.Stop;

			if (AcceleratorPosition == 0)
				AcceleratorText.TextColor = DataColor.Warn;

			if (DefLevel == 0)
				DefLevelText.TextColor = DataColor.Stop;

			// Any voltage in the range 0 to under 12 turns Stop. The demo value of 14.5 does not.
			if ((BatteryPotential >= 0 ) && (BatteryPotential < 12))
				BatteryText.TextColor = DataColor.Stop;

			// Exactly 0 is Warn; otherwise under 20 or above 100 is Stop. The demo value of 10.7
			// falls in the low band, so it turns Stop. The single | evaluates both comparisons,
			// which only read fields.
			if (OilPressure == 0)
				OilPressureText.TextColor = DataColor.Warn;
			else if ((OilPressure >= 0 && OilPressure < 20) | OilPressure > 100)
				OilPressureText.TextColor = DataColor.Stop;

			if (OilTemp > 250)
				OilTempText.TextColor = DataColor.Stop;

			if (TransTemp > 250)
				TransTempText.TextColor = DataColor.Stop;

			if (ExhaustTemp > 500)
				ExhaustTempText.TextColor = DataColor.Stop;

			// Above 150 is Stop and above 50 up to 150 is Warn. The demo value of 37.2 keeps its
			// default color.
			if (DPFPressure > 150)
				DPFPressureText.TextColor = DataColor.Stop;
			else if (DPFPressure > 50)
				DPFPressureText.TextColor = DataColor.Warn;

			if (BrakeAppPressure == 0)
				BrakePressureText.TextColor = DataColor.Warn;

			// Exactly 0 is Warn; any other value below 65 is Stop. The demo primary and secondary
			// pressures of 121 and 123 are left alone.
			if (BrakePrimaryPressure == 0)
				BrakePrimaryText.TextColor = DataColor.Warn;
			else if (BrakePrimaryPressure >= 0 && BrakePrimaryPressure < 65)
				BrakePrimaryText.TextColor = DataColor.Stop;

			if (BrakeSecondaryPressure == 0)
				BrakeSecondaryText.TextColor = DataColor.Warn;
			else if (BrakeSecondaryPressure >= 0 && BrakeSecondaryPressure < 65)
				BrakeSecondaryText.TextColor = DataColor.Stop;

			// Exactly 0 is Warn and above 50 is Stop. The demo value of 2.61 matches neither rule.
			if (BoostPressure == 0)
				BoostPressureText.TextColor = DataColor.Warn;
			else if (BoostPressure > 50)
				BoostPressureText.TextColor = DataColor.Stop;

			if (PctLoad == 0)
				PCTLoadText.TextColor = DataColor.Warn;

			// Validate odometer value

			if (Odometer >= 0)
			{
				// determine difference for validation
				float Diff = Math.Abs(Odometer - Distance);

				// if difference is greater than the limits
				if (Diff > OdometerAlert)
					OdometerText.TextColor = DataColor.Stop;
				else if (Diff > OdometerWarning)
					OdometerText.TextColor = DataColor.Warn;
			}

			// set color in case value equals 'off' or 'on'
			ControlsBase.SetSwitchStateColor(BrakeSwitchText);
			ControlsBase.SetSwitchStateColor(ClutchSwitchText);
			ControlsBase.SetSwitchStateColor(ParkBrakeText);
			ControlsBase.SetSwitchStateColor(CruiseActiveText);
			ControlsBase.SetSwitchStateColor(CruiseSwitchText);
			ControlsBase.SetSwitchStateColor(CruiseSetText);
			ControlsBase.SetSwitchStateColor(CruiseCoastText);
			ControlsBase.SetSwitchStateColor(CruiseResumeText);
			ControlsBase.SetSwitchStateColor(CruiseAccelText);

			// The fan label is colored from its text as the last step, so nothing earlier in
			// RefreshUI overrides it.
			SetFanStateColor(FanStateText);
		}
		/// <summary>
		/// Compares the label's text to the formatted FanStates.Off and SwitchState.NA, so the
		/// label must already hold formatted text. Off gives Warn and NA gives the NA color. Any
		/// other text, such as the demo's FanStates.Engine, gives Ok.
		/// </summary>
		private void SetFanStateColor(Label Control)
		{
			// Validate the fan status
			// Set the color indicator accordingly
			if (Control.Text == Helper.FormatEnum((Enum)FanStates.Off))
				Control.TextColor = DataColor.Warn;
			else if (Control.Text == Helper.FormatEnum((Enum)SwitchState.NA))
				Control.TextColor = DataColor.NA;
			else
				Control.TextColor = DataColor.Ok;
		}
	}
}
