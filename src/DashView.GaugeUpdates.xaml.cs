/*
 * Refreshes the dashboard's gauges from live vehicle data and raises status alerts.
 * ShowCircularGaugeData moves onto the main thread, picks an updater by gauge type, and stores
 * each fresh reading in a page field. The UpdateGauge overloads fetch the reading from
 * App.VehicleDash, compare it with what the control shows, and push rounded, formatted values into
 * the text, linear or circular control. A text gauge and its linked graphic gauge then update each
 * other once, with IgnoreSisterGauge stopping the echo. Page flags IsDrivingStarted, IsShowingDash
 * and IsEngineStarting force redraws, and any redraw sets IsDataChanged.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfGauge.XForms;
using Syncfusion.SfMaps.XForms;
using System.Runtime.CompilerServices;

namespace FennoVan
{
	public partial class DashView : AsyncBasePage
	{
		/// <summary>
		/// Updates one circular gauge by its GaugeType. Gauge types not listed in the switch are
		/// ignored without error.
		/// </summary>
		private async Task ShowCircularGaugeData(BfCircularGauge CircularGauge)
		{
			// The updaters touch UI controls, so a call from a background thread re-enters this
			// method on the main thread and returns once that run finishes. The second run passes
			// this check.
			if (!MainThread.IsMainThread)
			{
				await MainThread.InvokeOnMainThreadAsync(async () => await ShowCircularGaugeData(CircularGauge));
				return;
			}
			try
			{
				IsCircularGauge = true;
				// IsDataChanged is cleared first, so after this call it is true only if one of the
				// updaters below redrew something.
				IsDataChanged = false;
				CircularGauge.IsDriving = IsDriving;
				var Decimals = CircularGauge.Decimals;
				// For each listed gauge type, the value passed in is not what gets shown:
				// UpdateGauge re-reads the reading from App.VehicleDash and returns it, and the
				// page field keeps that result. The int casts truncate, so an RPM of 2150.7 is
				// stored as 2150. Temperature and crankcase calls pass AllowNegative true.
				// Throttle and AccelPedal pass CheckEngineStarting false, so an engine start alone
				// does not force them to redraw.
				switch (CircularGauge.GaugeType)
				{
					case BfVehicleDash.GaugeTypes.RPM:
						RPM = (int)UpdateGauge(CircularGauge, RPM, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.Speedometer:
						Speed = UpdateGauge(CircularGauge, Speed, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.FanSpeed:
						FanSpeed = (int)UpdateGauge(CircularGauge, FanSpeed, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.EngineLoad:
						EngineLoad = (int)UpdateGauge(CircularGauge, EngineLoad, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.EngineTorque:
						EngineTorque = (int)UpdateGauge(CircularGauge, EngineTorque, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.DriverTorque:
						DriverTorque = UpdateGauge(CircularGauge, DriverTorque, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.CoolantLevel:
						CoolantLevel = UpdateGauge(CircularGauge, CoolantLevel, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.FuelLevel:
						FuelLevel = UpdateGauge(CircularGauge, FuelLevel, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.FuelTank1:
						PrimaryFuelLevel = UpdateGauge(CircularGauge, PrimaryFuelLevel, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.FuelTank2:
						SecondaryFuelLevel = UpdateGauge(CircularGauge, SecondaryFuelLevel, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.DefLevel:
						DefLevel = UpdateGauge(CircularGauge, DefLevel, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.Battery:
						BatteryPotential = UpdateGauge(CircularGauge, BatteryPotential, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.CoolantTemp:
						CoolantTemp = UpdateGauge(CircularGauge, CoolantTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.OilTemp:
						OilTemp = UpdateGauge(CircularGauge, OilTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.TransTemp:
						TransTemp = UpdateGauge(CircularGauge, TransTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.ExhaustTemp:
						ExhaustTemp = UpdateGauge(CircularGauge, ExhaustTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.IntakeTemp:
						IntakeTemp = UpdateGauge(CircularGauge, IntakeTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.OutsideTemp:
						OutsideTemp = UpdateGauge(CircularGauge, OutsideTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.DefTemp:
						DefTemp = UpdateGauge(CircularGauge, DefTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.DPFIntakeTemp:
						DPFIntakeTemp = UpdateGauge(CircularGauge, DPFIntakeTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.DPFExhaustTemp:
						DPFExhaustTemp = UpdateGauge(CircularGauge, DPFExhaustTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.RetarderTemp:
						RetarderTemp = UpdateGauge(CircularGauge, RetarderTemp, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.RetarderPercent:
						RetarderPercent = (int)UpdateGauge(CircularGauge, RetarderPercent, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.OilPressure:
						OilPressure = UpdateGauge(CircularGauge, OilPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.FuelPressure:
						FuelPressure = UpdateGauge(CircularGauge, FuelPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.IntakePressure:
						BoostPressure = UpdateGauge(CircularGauge, BoostPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.CoolantPressure:
						CoolantPressure = UpdateGauge(CircularGauge, CoolantPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.CrankcasePressure:
						CrankcasePressure = UpdateGauge(CircularGauge, CrankcasePressure, Decimals, true);
						break;
					case BfVehicleDash.GaugeTypes.BrakeAppPressure:
						BrakeAppPressure = UpdateGauge(CircularGauge, BrakeAppPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.AirPressure1:
						BrakePrimaryPressure = UpdateGauge(CircularGauge, BrakePrimaryPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.AirPressure2:
						BrakeSecondaryPressure = UpdateGauge(CircularGauge, BrakeSecondaryPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.DPFIntakePressure:
						DPFIntakePressure = UpdateGauge(CircularGauge, DPFIntakePressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.BarPressure:
						BarPressure = UpdateGauge(CircularGauge, BarPressure, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.DefConcentration:
						DefConcentration = UpdateGauge(CircularGauge, DefConcentration, Decimals);
						break;
					case BfVehicleDash.GaugeTypes.Throttle:
						Throttle = UpdateGauge(CircularGauge, Throttle, Decimals, false, false);
						break;
					case BfVehicleDash.GaugeTypes.AccelPedal:
						AccelPedal = UpdateGauge(CircularGauge, AccelPedal, Decimals, false, false);
						break;
					case BfVehicleDash.GaugeTypes.Compass:
						// The compass needle moves only while the gauge is locked.
						if (CircularGauge.IsLocked)
							UpdateCompass(CircularGauge);
						break;
					case BfVehicleDash.GaugeTypes.MilesCounter:
						await UpdateCounter(CircularGauge, false);
						break;
					case BfVehicleDash.GaugeTypes.HoursCounter:
						await UpdateCounter(CircularGauge, false);
						break;
					case BfVehicleDash.GaugeTypes.InputBuffer:
						UpdateInputBuffer(CircularGauge, Decimals);
						break;
				}
			}
			catch (Exception ex)
			{
				// Failures are reported with the gauge's TypeName and are not rethrown, so one bad
				// gauge does not stop the caller's update loop.
				await RaiseSystemError("DashView ShowCircularGaugeData - CircularGauge=" + CircularGauge.TypeName, ex);
			}
		}
		/// <summary>
		/// Scans only GaugesAbsoluteLayout and returns the first text gauge whose GraphicGaugeId
		/// matches, or null if none does.
		/// </summary>
		private BfTextGauge GetTextGauge(long GraphicGaugeId)
		{
			for (int i = 0; i < GaugesAbsoluteLayout.Children.Count; i++)
			{
				var Child = GaugesAbsoluteLayout.Children[i];
				if (Child is BfTextGauge)
				{
					var TextGauge = (BfTextGauge)Child;
					if (TextGauge.GraphicGaugeId == GraphicGaugeId)
					{
						return TextGauge;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Linear scan of GaugesAbsoluteLayout for the first linear gauge with this GaugeId.
		/// Returns null when nothing matches.
		/// </summary>
		private BfLinearGauge GetLinearGauge(long GaugeId)
		{
			for (int i = 0; i < GaugesAbsoluteLayout.Children.Count; i++)
			{
				var Child = GaugesAbsoluteLayout.Children[i];
				if (Child is BfLinearGauge)
				{
					LinearGauge = (BfLinearGauge)Child;
					if (LinearGauge.GaugeId == GaugeId)
					{
						return LinearGauge;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Same search as GetLinearGauge, but for circular gauges.
		/// </summary>
		private BfCircularGauge GetCircularGauge(long GaugeId)
		{
			for (int i = 0; i < GaugesAbsoluteLayout.Children.Count; i++)
			{
				var Child = GaugesAbsoluteLayout.Children[i];
				if (Child is BfCircularGauge)
				{
					CircularGauge = (BfCircularGauge)Child;
					if (CircularGauge.GaugeId == GaugeId)
					{
						return CircularGauge;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Three-argument form: negatives are disallowed and an engine start forces a redraw. C#
		/// picks this overload over the ones below because it needs no default values.
		/// </summary>
		private float UpdateGauge(object Gauge, float Data, int Decimals)
		{
			return UpdateGauge(Gauge, Data, Decimals, false, true);
		}
		/// <summary>
		/// Four-argument form. CheckEngineStarting stays true.
		/// </summary>
		private float UpdateGauge(object Gauge, float Data, int Decimals, bool AllowNegative = false)
		{
			return UpdateGauge(Gauge, Data, Decimals, AllowNegative, true);
		}
		/// <summary>
		/// Reads the control's current Value, then asks App.VehicleDash for the fresh reading that
		/// matches the control's exact runtime type. The Data argument is not used. It returns the
		/// fresh reading so the caller can store it.
		/// </summary>
		private float UpdateGauge(object Gauge, float Data, int Decimals, bool AllowNegative = false, bool CheckEngineStarting = true)
		{
			float DashData;
			double OldData;
			// GetType equality is an exact match, so any type other than BfTextGauge and
			// BfLinearGauge goes to the BfCircularGauge cast.
			if (Gauge.GetType() == typeof(BfTextGauge))
			{
				var TextGauge = (BfTextGauge)Gauge;
				OldData = TextGauge.Value;
				DashData = App.VehicleDash.GetTextNumericData(TextGauge);
			}
			else if (Gauge.GetType() == typeof(BfLinearGauge))
			{
				var LinearGauge = (BfLinearGauge)Gauge;
				OldData = LinearGauge.Value;
				DashData = App.VehicleDash.GetLinearData(LinearGauge);
			}
			else
			{
				var CGauge = (BfCircularGauge)Gauge;
				OldData = CGauge.Value;
				DashData = App.VehicleDash.GetCircularData(CGauge);
			}
			// The double and float values are compared exactly: 12.5 against 12.5 gives false, and
			// 12.5 against 12.6 gives true.
			var IsChanged = OldData != DashData;
			UpdateGauge(Gauge, DashData, Decimals, IsChanged, AllowNegative, CheckEngineStarting);
			return DashData;
		}
		/// <summary>
		/// Core redraw step. DataText lets a caller supply preformatted text, and IgnoreSisterGauge
		/// blocks the linked-gauge update.
		/// </summary>
		private void UpdateGauge(object Gauge, float Data, int Decimals, bool IsChanged, bool AllowNegative = false, bool CheckEngineStarting = true, bool IgnoreSisterGauge = false, string DataText = "")
		{
			// Redraws when the value changed or when a start-of-drive or show-dash flag forces it.
			// An engine start counts only when CheckEngineStarting is true.
			if (IsChanged || IsDrivingStarted || IsShowingDash || (IsEngineStarting && CheckEngineStarting))
			{
				// IsDataChanged is set before the rounding check below, so it stays true even if
				// that check returns without redrawing.
				IsDataChanged = true;
				if (DataText == "")
				{
					DataText = Helper.FormatNumber(Data, Decimals, AllowNegative);
				}
				// If the rounded value equals the control's stored DecimalValue, the method
				// returns early. Two readings that Helper.Round maps to the same number therefore
				// cause no redraw, even when IsChanged is true.
				var RoundData = (float)Helper.Round(Data, Decimals);
				if (Gauge.GetType() == typeof(BfTextGauge))
				{
					var TextGauge = (BfTextGauge)Gauge;
					if (TextGauge.DecimalValue == RoundData)
						return;
					TextGauge.DecimalValue = RoundData;
					TextGauge.Update(Data, DataText, IsDataChanged);
					// A text gauge pushes its value to its linked graphic gauge. That call passes
					// IgnoreSisterGauge true, so the graphic gauge does not push it back.
					if (TextGauge.IsGraphicGaugeInDash && !IgnoreSisterGauge)
					{
						UpdateGraphicGauge(TextGauge, Data, AllowNegative, CheckEngineStarting);
					}
					// Range checks run only after the new value is stored on the control.
					if (TextGauge.IsShowAlert)
					{
						CheckTextGaugeRanges(TextGauge);
					}
				}
				else if (Gauge.GetType() == typeof(BfLinearGauge))
				{
					var LinearGauge = (BfLinearGauge)Gauge;
					if (LinearGauge.DecimalValue == RoundData)
						return;
					LinearGauge.DecimalValue = RoundData;
					LinearGauge.Update(Data, DataText, IsDataChanged);
					// The graphic gauge copies its value to the text gauge linked by GaugeId. The
					// copy is flagged as a sister update, so it stops there.
					if (LinearGauge.IsTextGaugeInDash && !IgnoreSisterGauge)
					{
						UpdateTextGauge(LinearGauge.GaugeId, Data, Decimals, AllowNegative, CheckEngineStarting);
					}
					if (LinearGauge.IsShowAlert)
					{
						CheckLinearGaugeRanges(LinearGauge);
					}
				}
				else
				{
					var CircularGauge = (BfCircularGauge)Gauge;
					if (CircularGauge.DecimalValue == RoundData)
						return;
					CircularGauge.DecimalValue = RoundData;
					CircularGauge.Update(Data, DataText, IsDataChanged);
					if (CircularGauge.IsTextGaugeInDash && !IgnoreSisterGauge)
					{
						UpdateTextGauge(CircularGauge.GaugeId, Data, Decimals, AllowNegative, CheckEngineStarting);
					}
					if (CircularGauge.IsShowAlert)
					{
						CheckCircularGaugeRanges(CircularGauge);
					}
				}
			}
		}
		/// <summary>
		/// Skipped on a simple dash. Otherwise it finds the text gauge whose GraphicGaugeId matches
		/// and redraws it with IsChanged forced true and IgnoreSisterGauge true.
		/// </summary>
		private void UpdateTextGauge(long GraphicGaugeId, float Data, int Decimals, bool AllowNegative = false, bool CheckEngineStarting = true)
		{
			if (App.VehicleDash.Data.IsSimpleDash)
				return;
			var TextGauge = GetTextGauge(GraphicGaugeId);
			UpdateGauge(TextGauge, Data, Decimals, true, AllowNegative, CheckEngineStarting, true);
		}
		/// <summary>
		/// Finds the graphic gauge linked to a text gauge and redraws it with the graphic gauge's
		/// own Decimals. Decimals stays 0 if no gauge is found in the stack layout.
		/// </summary>
		private void UpdateGraphicGauge(BfTextGauge TextGauge, float Data, bool AllowNegative = false, bool CheckEngineStarting = true)
		{
			int Decimals = 0;
			var IsLinear = false;
			BfLinearGauge LinearGauge = null;
			BfCircularGauge CircularGauge = null;
			// In the absolute layout, a circular match is tried first, then a linear one. For
			// counter gauges, the text gauge's odometer or total hours are copied onto the graphic
			// gauge before the redraw.
			if (App.VehicleDash.Data.IsAbsoluteLayout)
			{
				CircularGauge = GetCircularGauge(TextGauge.GraphicGaugeId);
				if (CircularGauge != null)
				{
					Decimals = CircularGauge.Decimals;
					if (TextGauge.IsCounterGauge)
					{
						if (TextGauge.IsMilesCounter)
						{
							CircularGauge.MilesCounterOdometer = TextGauge.MilesCounterOdometer;
						}
						else
						{
							CircularGauge.HoursCounterTotalHours = TextGauge.HoursCounterTotalHours;
						}
					}
				}
				else
				{
					LinearGauge = GetLinearGauge(TextGauge.GraphicGaugeId);
					IsLinear = true;
					Decimals = LinearGauge.Decimals;
					if (TextGauge.IsCounterGauge)
					{
						if (TextGauge.IsMilesCounter)
						{
							LinearGauge.MilesCounterOdometer = TextGauge.MilesCounterOdometer;
						}
						else
						{
							LinearGauge.HoursCounterTotalHours = TextGauge.HoursCounterTotalHours;
						}
					}
				}
			}
			else
			{
				// The stack layout holds one StackLayout per row. IsFound ends the row loop, and
				// break ends the scan within a row, so the first matching gauge wins. Counter
				// totals are not copied in this branch.
				var IsFound = false;
				for (int i = 0; i < GaugesStackLayout.Children.Count && !IsFound; i++)
				{
					var RowStackLayout = (StackLayout)GaugesStackLayout.Children[i];
					for (int j = 0; j < RowStackLayout.Children.Count; j++)
					{
						if (RowStackLayout.Children[j] is BfLinearGauge)
						{
							LinearGauge = (BfLinearGauge)RowStackLayout.Children[j];
							if (LinearGauge.GaugeId == TextGauge.GraphicGaugeId)
							{
								IsLinear = true;
								Decimals = LinearGauge.Decimals;
								IsFound = true;
								break;
							}
						}
						else if (RowStackLayout.Children[j] is BfCircularGauge)
						{
							CircularGauge = (BfCircularGauge)RowStackLayout.Children[j];
							if (CircularGauge.GaugeId == TextGauge.GraphicGaugeId)
							{
								Decimals = CircularGauge.Decimals;
								IsFound = true;
								break;
							}
						}
					}
				}
			}
			// The redraw is forced and marked as a sister update, so it does not bounce back to
			// the text gauge.
			if (IsLinear)
				UpdateGauge(LinearGauge, Data, Decimals, true, AllowNegative, CheckEngineStarting, true);
			else
				UpdateGauge(CircularGauge, Data, Decimals, true, AllowNegative, CheckEngineStarting, true);
		}
		/// <summary>
		/// Compares the caller's last string with a fresh one from App.VehicleDash. It returns true
		/// only when it redrew, so the caller can keep or refresh its copy.
		/// </summary>
		private bool UpdateStringGauge(BfTextGauge TextGauge, string Data)
		{
			var DashData = App.VehicleDash.GetTextStringData(TextGauge);
            if (Data != DashData || IsDrivingStarted || IsShowingDash)
			{
                IsDataChanged = true;
                TextGauge.Update(DashData, 0, true);
				return true;
            }
			return false;
		}
		/// <summary>
		/// Redraws only when Time_Changed is set or the dash is being shown. ShowHomeTime chooses
		/// which time is fetched and displayed. Unlike the other updaters, this one does not set
		/// IsDataChanged.
		/// </summary>
		private void UpdateTimeGauge(BfTextGauge TextGauge, bool ShowDualTime = false)
		{
			if (Time_Changed || IsShowingDash)
			{
				var DashData = App.VehicleDash.GetTextTimeData(TextGauge.TextType, ShowHomeTime);
				TextGauge.UpdateTime(DashData, ShowDualTime, ShowHomeTime);
			}
		}
		/// <summary>
		/// A CurrentGear gauge shows the current gear. Any other text type shows the selected gear.
		/// The new value is compared with the gauge's displayed text.
		/// </summary>
		private void UpdateTransmission(BfTextGauge TextGauge)
		{
			string DashData;
			var Data = TextGauge.ValueText;
			if (TextGauge.TextType == BfVehicleDash.TextTypes.CurrentGear)
			{
                DashData = App.Vehicle.TransCurrentGear;
			}
            else
            {
                DashData = App.Vehicle.TransSelectedGear;
            }
			if (DashData != Data || IsDrivingStarted || IsShowingDash)
			{
                IsDataChanged = true;
                TextGauge.Update(DashData, 0, true);
            }
		}
		/// <summary>
		/// Drives the cruise text gauges of types CruiseSetSpeed, CruiseControl and CruiseState.
		/// Values for types that do not apply stay at the -999 or empty-string sentinels on both
		/// sides of the comparison, so they never trigger a redraw.
		/// </summary>
		private void UpdateCruiseControl(BfTextGauge TextGauge)
		{
			bool IsOn, Active;
			bool StateOn = false, StateActive = false;
			CruiseStates NewCruiseState;
			var CruiseStateText = "";
			int NewSetSpeed = -999;
			var SetSpeedText = "";
			double Data = -999;
			var DashData = "";
			if (TextGauge.TextType == BfVehicleDash.TextTypes.CruiseSetSpeed)
			{
				Data = TextGauge.Value;
				NewSetSpeed = App.Vehicle.CruiseSpeed;
			}
			// On means the switch is on or cruise is active. Active means any of active, set,
			// resume or accel is on.
			IsOn = App.Vehicle.CruiseSwitch == SwitchStates.On || App.Vehicle.CruiseActive == SwitchStates.On;
			Active = App.Vehicle.CruiseActive == SwitchStates.On || App.Vehicle.CruiseSet == SwitchStates.On || App.Vehicle.CruiseResume == SwitchStates.On || App.Vehicle.CruiseAccel == SwitchStates.On;
			if (TextGauge.TextType == BfVehicleDash.TextTypes.CruiseState)
			{
				DashData = TextGauge.ValueText;
				StateOn = App.Vehicle.CruiseSwitch == SwitchStates.On || App.Vehicle.CruiseActive == SwitchStates.On;
				StateActive = App.Vehicle.CruiseActive == SwitchStates.On || App.Vehicle.CruiseSet == SwitchStates.On || App.Vehicle.CruiseResume == SwitchStates.On || App.Vehicle.CruiseAccel == SwitchStates.On;
				// The state is derived from both flags. On and Active gives On, On alone gives
				// Pause, Active alone gives Ready, and neither gives Off. For example, with the
				// switch on and nothing engaged, the state is Pause.
				if (StateOn)
				{
					if (StateActive)
                        NewCruiseState = CruiseStates.On;
					else
                        NewCruiseState = CruiseStates.Pause;
                }
                else if (StateActive)
                    NewCruiseState = CruiseStates.Ready;
                else
                    NewCruiseState = CruiseStates.Off;
                CruiseStateText = Helper.FormatEnum(NewCruiseState);
			}

			// NewSetSpeed (an int) is compared with the gauge's double Value. The cached On/Active
			// pair is compared too, and it is saved only by the CruiseControl gauge.
			if (IsOn != IsCruiseOn || Active != IsCruiseActive || CruiseStateText != DashData || NewSetSpeed != Data || IsDrivingStarted || IsShowingDash)
			{
				IsDataChanged = true;
				// Each gauge type saves only its own cached values, so the three gauge types keep
				// separate change tracking.
				if (TextGauge.TextType == BfVehicleDash.TextTypes.CruiseSetSpeed)
				{
					CruiseSetSpeed = NewSetSpeed;
					SetSpeedText = Helper.FormatNumber(CruiseSetSpeed, true);
				}
				if (TextGauge.TextType == BfVehicleDash.TextTypes.CruiseControl)
				{
					IsCruiseOn = IsOn;
					IsCruiseActive = Active;
				}
				if (TextGauge.TextType == BfVehicleDash.TextTypes.CruiseState)
				{
                    IsCruiseStateOn = StateOn;
                    IsCruiseStateActive = StateActive;
                }
                TextGauge.UpdateCruiseControl(Active, CruiseStateText, SetSpeedText);
			}
			// Visibility is refreshed on every call, even when nothing was redrawn.
			TextGauge.UpdateCruiseVisibility(IsOn, Active);
		}
		/// <summary>
		/// Fetches the odometer itself only when no odometer gauge exists. Otherwise it relies on
		/// the IsOdometerChanged value already held by the page. Fuel used is fetched only for a
		/// full trip meter. IsReset forces a redraw.
		/// </summary>
		private void UpdateTripMeter(BfTextGauge TextGauge, int Decimals, bool IsReset = false)
		{
			if (!HasOdometerGauge)
			{
                var NewOdometer = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.Odometer);
				IsOdometerChanged = OdometerDistance != NewOdometer;
                OdometerDistance = NewOdometer;
			}
			if (!HasFuelUsedGauge && TextGauge.IsFullTripMeter)
			{
                var NewFuelUsed = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.FuelUsed);
				IsFuelUsedChanged = FuelUsed != NewFuelUsed;
                FuelUsed = NewFuelUsed;
			}
			if (IsOdometerChanged || IsFuelUsedChanged || IsDrivingStarted || IsShowingDash || IsReset)
			{
				IsDataChanged = true;
				// GetTripMeterData must run before the TripMeter values are passed on, because the
				// gauge is drawn from the page's TripMeterDistance, TripMeterFuelUsed and
				// TripMeterFuelEconomy.
				GetTripMeterData(TextGauge);
				TextGauge.UpdateTripMeter(TripMeterDistance, TripMeterFuelUsed, TripMeterFuelEconomy, Decimals, true);
			}
		}
		/// <summary>
		/// Same fallback pattern as the trip meter: trip distance and trip fuel used are fetched
		/// here only when no gauge of their own exists.
		/// </summary>
		private void UpdateTripFuelEconomy(BfTextGauge TextGauge, int Decimals)
		{
			if (!HasTripDistanceGauge)
			{
                var NewTripDistance = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TripDistance);
				IsTripDistanceChanged = TripDistance != NewTripDistance;
                TripDistance = NewTripDistance;
            }
			if (!HasTripFuelUsedGauge)
			{
                var NewTripFuelUsed = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TripFuelUsed);
				IsTripFuelUsedChanged = TripFuelUsed != NewTripFuelUsed;
                TripFuelUsed = NewTripFuelUsed;
            }
			// While IsTripCalculating reports true for this gauge, the economy figure is left
			// untouched.
			if (IsTripCalculating(TextGauge))
				return;
			if (IsTripDistanceChanged || IsTripFuelUsedChanged || IsDrivingStarted || IsShowingDash)
			{
				IsDataChanged = true;
				// The five-argument UpdateGauge re-reads the economy from App.VehicleDash. Engine
				// start does not force the redraw.
				TripFuelEconomy = UpdateGauge(TextGauge, TripFuelEconomy, Decimals, false, false);
			}
		}
		/// <summary>
		/// Returns -999 when TPMS is disabled or TireNo is 0. The caller passes the returned value
		/// back as Data next time, so an unchanged reading skips the redraw.
		/// </summary>
		private async Task<float> UpdateTires(BfTextGauge TextGauge, float Data, int TireNo, int Decimals, bool AllowNegative = false)
		{
			// CheckTPMSEnabled is awaited before the setting is read.
			await CheckTPMSEnabled();
			if (!App.Settings.Data.TPMSEnabled)
				return -999;
			float DashData;
			if (TireNo == 0)
			{
				DashData = -999;
			}
			else
			{
				DashData = App.VehicleDash.GetTextNumericData(TextGauge);
			}
			if (Data != DashData || IsDrivingStarted || IsShowingDash)
			{
				IsDataChanged = true;
                var DashText = Helper.FormatNumber(DashData, Decimals, AllowNegative);
                // This Update overload takes the text first and the number second, which is the
                // reverse of the other Update calls in this class.
                TextGauge.Update(DashText, DashData, IsDataChanged);
			}
			return DashData;
		}
		/// <summary>
		/// Heading comes from GPS or the compass, depending on settings. Any gauge that is not a
		/// text gauge is treated as circular.
		/// </summary>
		private void UpdateCompass(object Gauge)
		{
			int NewData;
			if (App.Settings.Data.UseGPSCompass)
				NewData = App.GPS.Heading;
			else
				NewData = App.Compass.Heading;
			double OldData;
			if (Gauge.GetType() == typeof(BfTextGauge))
			{
				OldData = ((BfTextGauge)Gauge).Value;
			}
			else
			{
				OldData = ((BfCircularGauge)Gauge).Value;
			}
			// The int heading is compared with the double Value, so a heading of 90 against 90.0
			// counts as unchanged.
			if (OldData != NewData || IsDrivingStarted || IsShowingDash)
			{
				IsDataChanged = true;
				if (Gauge.GetType() == typeof(BfTextGauge))
				{
					((BfTextGauge)Gauge).UpdateCompass(NewData);
				}
				else
				{
					((BfCircularGauge)Gauge).UpdateCompass(NewData, false);
				}
			}
		}
		/// <summary>
		/// Shows the stop/check-engine icon and may raise one alert. A warning is suppressed while
		/// a stop fault exists, so the two never show together.
		/// </summary>
		private async Task UpdateEngineStatus(BfTextGauge TextGauge)
		{
			// Stop Engine Light
			var StopFault = App.Vehicle.ActiveFaultsStopCount > 0;
			// Check Engine Light
			var WarningFault = App.Vehicle.ActiveFaultsWarningCount > 0;
			WarningFault = WarningFault && !StopFault;

			// When IsOkToAlert(false) is true, the method proceeds only on a change or a forced
			// start, and saves the new states. When it is false, the change test is skipped, the
			// icon is redrawn, and the previously saved IsStopFault and IsWarningFault are used.
			if (IsOkToAlert(false))
			{
				// Only update on change or at start
				if (App.Vehicle.IsKeyChanged || StopFault != IsStopFault || WarningFault != IsWarningFault || IsDrivingStarted || IsEngineStarting || IsShowingDash)
				{
					// Save data
					IsStopFault = StopFault;
					IsWarningFault = WarningFault;
				}
				else
					return;
			}

			IsDataChanged = true;
			// The first argument is true while fault data is available.
			TextGauge.UpdateAlertIcon(!App.Vehicle.IsFaultsNotAvailable, IsWarningFault, IsStopFault, IsInitialStartup, true);

			// With no fault there is nothing to alert. The icon has already been redrawn.
			if (!IsStopFault && !IsWarningFault)
				return;
			// Check for ok to warn
			if (!IsOkToAlert(IsInitialStartup))
			{
				return;
			}
			// Warm-up is Helper.TimeDiff from engine start divided by 1000. For example, a
			// TimeDiff of 45000 gives 45, which meets a WarmUpTime of 30.
			EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;
			// The danger range is checked before the warning range, so a single call raises at
			// most one alert.
			if (TextGauge.DangerLowRange.Show && !TextGauge.DangerLowRange.Shown && TextGauge.DangerLowRange.IsShowAlert && EngineWarmUpTime >= TextGauge.DangerLowRange.WarmUpTime)
			{
				var Title = TextGauge.TypeName + " - " + Language.Base.Gauges_Common_StopFault;
				var Body = Language.Base.Dash_View_EngineAlert.Replace("#Fault#", Language.Base.Gauges_Common_StopFault);
				// Shown is set before awaiting the dialog, so a call arriving while the dialog is
				// open fails the !Shown test. ShowAlert's result then decides whether this range
				// may alert again.
				TextGauge.DangerLowRange.Shown = true;
				TextGauge.DangerLowRange.Show = await ShowAlert(Title, Body, TextGauge.AlertCount, TextGauge.AlertTimeout);
				GaugesUpdated = true;
			}
			else if (TextGauge.WarningLowRange.Show && !TextGauge.WarningLowRange.Shown && TextGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= TextGauge.WarningLowRange.WarmUpTime)
			{
				var Title = TextGauge.TypeName + " - " + Language.Base.Gauges_Common_WarningFault;
				var Body = Language.Base.Dash_View_EngineAlert.Replace("#Fault#", Language.Base.Gauges_Common_WarningFault);
				TextGauge.WarningLowRange.Shown = true;
				TextGauge.WarningLowRange.Show = await ShowAlert(Title, Body, TextGauge.AlertCount, TextGauge.AlertTimeout);
				GaugesUpdated = true;
			}
		}
		/// <summary>
		/// Same pattern as UpdateEngineStatus, for the regeneration state, with only a warning
		/// alert.
		/// </summary>
		private async Task UpdateRegenState(BfTextGauge TextGauge)
		{
			var RegenActive = App.Vehicle.IsRegenActive;

            if (IsOkToAlert(false))
            {
                // Only update on change or at start
                if (App.Vehicle.IsKeyChanged || RegenActive != IsRegenActive || IsDrivingStarted || IsEngineStarting || IsShowingDash)
                {
                    // Save data
                    IsRegenActive = RegenActive;
                }
                else
                    return;
            }

            IsDataChanged = true;
            // The icon's first argument is the vehicle's inactive flag, and the last is
            // RegenState_Changed rather than true.
            TextGauge.UpdateAlertIcon(App.Vehicle.IsRegenInActive, IsRegenActive, false, IsInitialStartup, RegenState_Changed);

			if (!IsRegenActive)
				return;
            // Check for ok to warn
            if (!IsOkToAlert(IsInitialStartup))
            {
                return;
            }
			EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;
			if (TextGauge.WarningLowRange.Show && !TextGauge.WarningLowRange.Shown && TextGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= TextGauge.WarningLowRange.WarmUpTime)
			{
				TextGauge.WarningLowRange.Shown = true;
				TextGauge.WarningLowRange.Show = await ShowAlert(Language.Base.Dash_View_RegenAlert, Language.Base.Dash_View_RegenAlertWarning, TextGauge.AlertCount, TextGauge.AlertTimeout);
				GaugesUpdated = true;
			}
		}
		/// <summary>
		/// Same pattern as UpdateRegenState, for the retarder engaged state.
		/// </summary>
		private async Task UpdateRetarderState(BfTextGauge TextGauge)
		{
			var RetarderEngaged = App.Vehicle.IsRetarderEngaged;

            if (IsOkToAlert(false))
            {
                // Only update on change or at start
                if (App.Vehicle.IsKeyChanged || RetarderEngaged != IsRetarderEngaged || IsDrivingStarted || IsEngineStarting || IsShowingDash)
                {
                    // Save data
                    IsRetarderEngaged = RetarderEngaged;
                }
                else
                    return;
            }

            IsDataChanged = true;
            // The icon's first argument is the vehicle's disengaged flag, and the last is
            // RetarderState_Changed.
            TextGauge.UpdateAlertIcon(App.Vehicle.IsRetarderDisengaged, IsRetarderEngaged, false, IsInitialStartup, RetarderState_Changed);

			if (!IsRetarderEngaged)
				return;
            // Check for ok to warn
            if (!IsOkToAlert(IsInitialStartup))
            {
                return;
            }
			EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;
			if (TextGauge.WarningLowRange.Show && !TextGauge.WarningLowRange.Shown && TextGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= TextGauge.WarningLowRange.WarmUpTime)
			{
				TextGauge.WarningLowRange.Shown = true;
				TextGauge.WarningLowRange.Show = await ShowAlert(Language.Base.Dash_View_RetarderAlert, Language.Base.Dash_View_RetarderAlertWarning, TextGauge.AlertCount, TextGauge.AlertTimeout);
				GaugesUpdated = true;
			}
		}
		/// <summary>
		/// Tracks one tire's alert icon through its own entry in TPMSStatuses, so each tire's gauge
		/// detects changes on its own.
		/// </summary>
		private async Task UpdateTPMSStatus(BfTextGauge TextGauge)
		{
			await CheckTPMSEnabled();
			if (!App.Settings.Data.TPMSEnabled)
				return;
            // This assigns the page's TireNo member, not a local variable.
            TireNo = TextGauge.TireNo;
            var TPMSStatus = TPMSStatuses[TireNo];
			// TPMS Alert
			var TPMSGood = App.Vehicle.HasTireData(TireNo);
			var TPMSDanger = App.Vehicle.TireAlertDanger(TireNo);
			var TPMSWarning = App.Vehicle.TireAlertWarning(TireNo);
			// Precedence is danger, then warning, then good. A tire reporting both danger and
			// warning shows danger only. Good requires tire data and no alert.
			TPMSWarning = TPMSWarning && !TPMSDanger;
			TPMSGood = TPMSGood && !TPMSDanger && !TPMSWarning;

			if (IsOkToAlert(false))
			{
				// Only update on change or at start
				if (TPMSGood != TPMSStatus.IsTPMSGood || TPMSDanger != TPMSStatus.IsTPMSDanger || TPMSWarning != TPMSStatus.IsTPMSWarning || IsDrivingStarted || IsShowingDash)
				{
					// Save data
					TPMSStatus.IsTPMSGood = TPMSGood;
					TPMSStatus.IsTPMSDanger = TPMSDanger;
					TPMSStatus.IsTPMSWarning = TPMSWarning;
				}
				else
					return;
			}

			IsDataChanged = true;
			TextGauge.UpdateAlertIcon(TPMSGood, TPMSWarning, TPMSDanger, IsInitialStartup, true);

			if (!TPMSDanger && !TPMSWarning)
				return;
			// Check for ok to warn
			if (!IsOkToAlert(IsInitialStartup))
			{
				return;
			}
			EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;
			// Danger takes precedence over warning, with the same warm-up and Shown-before-await
			// rules as the engine status alert.
			if (TextGauge.DangerLowRange.Show && !TextGauge.DangerLowRange.Shown && TextGauge.DangerLowRange.IsShowAlert && EngineWarmUpTime >= TextGauge.DangerLowRange.WarmUpTime)
			{
				TextGauge.DangerLowRange.Shown = true;
				TextGauge.DangerLowRange.Show = await ShowAlert(Language.Base.Dash_View_TPMSAlert, Language.Base.Dash_View_TPMSAlertDanger, TextGauge.AlertCount, TextGauge.AlertTimeout);
				GaugesUpdated = true;
			}
			else if (TextGauge.WarningLowRange.Show && !TextGauge.WarningLowRange.Shown && TextGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= TextGauge.WarningLowRange.WarmUpTime)
			{
				TextGauge.WarningLowRange.Shown = true;
				TextGauge.WarningLowRange.Show = await ShowAlert(Language.Base.Dash_View_TPMSAlert, Language.Base.Dash_View_TPMSAlertWarning, TextGauge.AlertCount, TextGauge.AlertTimeout);
				GaugesUpdated = true;
			}
		}
	}
}
