/*
 * Pushes the latest vehicle readings into the dashboard gauges on this page. ShowTextGaugeData and
 * ShowLinearGaugeData each move onto the UI thread first. They then switch on the gauge's type to
 * pick the page field behind it, pass that stored value to UpdateGauge or a more specific helper,
 * and write the returned value back so the next call starts from it. Text gauges also cover trip,
 * text, time, tire and button entries, may hide themselves at initial startup, and can re-run
 * layout. Both methods route any exception to RaiseSystemError instead of letting it escape.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace FennoVan
    {
    public partial class DashView : AsyncBasePage
        {
        //** Misc

        private async Task ShowTextGaugeData(BfTextGauge TextGauge, bool IsForceLayout = false)
            {
            // Gauge controls must be touched on the UI thread. When called from another thread,
            // the method calls itself again through InvokeOnMainThreadAsync, awaits that call, and
            // returns. The body below therefore runs exactly once, always on the main thread.
            if (!MainThread.IsMainThread)
                {
                // The lambda is async, so the InvokeOnMainThreadAsync overload that takes a
                // Task-returning function is used. The outer await finishes only after the inner
                // pass has completed, not merely after it was scheduled.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                    await ShowTextGaugeData(TextGauge, IsForceLayout);
                    });
                // Without this return the body would run a second time on the calling thread,
                // after the marshalled pass.
                return;
                }

            // Everything after the thread check sits in one try block. A failure in any helper is
            // reported with the gauge's TypeName and does not reach the caller.
            try
                {
                // Marks that a text gauge is the kind handled most recently. ShowLinearGaugeData
                // sets IsLinearGauge the same way.
                IsTextGauge = true;
                // IsDataChanged is cleared before the switch and read by the layout check after
                // it. Its value there therefore reflects only what happened during this call.
                IsDataChanged = false;

                // The gauge gets the page's current driving state before any update runs, so the
                // update helpers called below see it.
                TextGauge.IsDriving = IsDriving;

                // The decimal count is read once from the gauge and passed to each numeric helper
                // in the switch.
                int Decimals = TextGauge.Decimals;
                // Each case pairs one text type with the page field behind it. The stored field
                // goes into UpdateGauge and its return value replaces the field. A text type with
                // no case leaves the gauge and all fields unchanged, although the startup and
                // layout steps below still run.
                switch (TextGauge.TextType)
                    {
                    case BfVehicleDash.TextTypes.RPM:
                        // The (int) cast drops any fractional part of the returned value,
                        // truncating toward zero, so 1499.7 would be stored as 1499. FanSpeed,
                        // EngineLoad, EngineTorque and RetarderPercent are cast the same way.
                        RPM = (int)UpdateGauge(TextGauge, RPM, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.Speedometer:
                        Speed = UpdateGauge(TextGauge, Speed, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.Odometer:
                        // The change flag must be computed before the next line overwrites
                        // OdometerDistance. It compares the value stored on the previous pass with
                        // the dash's current numeric value; if the two lines were swapped, this
                        // comparison would test the new value instead.
                        IsOdometerChanged = OdometerDistance != App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.Odometer);
                        OdometerDistance = UpdateGauge(TextGauge, OdometerDistance, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FuelUsed:
                        // Uses the same before-and-after order as the odometer: the stored
                        // FuelUsed is compared with the dash's value before UpdateGauge replaces
                        // it.
                        IsFuelUsedChanged = FuelUsed != App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.FuelUsed);
                        FuelUsed = UpdateGauge(TextGauge, FuelUsed, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FanSpeed:
                        FanSpeed = (int)UpdateGauge(TextGauge, FanSpeed, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.EngineLoad:
                        EngineLoad = (int)UpdateGauge(TextGauge, EngineLoad, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.EngineTorque:
                        EngineTorque = (int)UpdateGauge(TextGauge, EngineTorque, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DriverTorque:
                        DriverTorque = UpdateGauge(TextGauge, DriverTorque, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.CoolantLevel:
                        CoolantLevel = UpdateGauge(TextGauge, CoolantLevel, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FuelLevel:
                        FuelLevel = UpdateGauge(TextGauge, FuelLevel, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FuelTank1:
                        PrimaryFuelLevel = UpdateGauge(TextGauge, PrimaryFuelLevel, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FuelTank2:
                        SecondaryFuelLevel = UpdateGauge(TextGauge, SecondaryFuelLevel, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DefLevel:
                        DefLevel = UpdateGauge(TextGauge, DefLevel, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.Battery:
                        BatteryPotential = UpdateGauge(TextGauge, BatteryPotential, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.CoolantTemp:
                        // Temperature entries, and CrankcasePressure further down, pass true as
                        // the fourth UpdateGauge argument. The other numeric entries leave it at
                        // its default.
                        CoolantTemp = UpdateGauge(TextGauge, CoolantTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.OilTemp:
                        OilTemp = UpdateGauge(TextGauge, OilTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.TransTemp:
                        TransTemp = UpdateGauge(TextGauge, TransTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.ExhaustTemp:
                        ExhaustTemp = UpdateGauge(TextGauge, ExhaustTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.IntakeTemp:
                        IntakeTemp = UpdateGauge(TextGauge, IntakeTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.OutsideTemp:
                        OutsideTemp = UpdateGauge(TextGauge, OutsideTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.DefTemp:
                        DefTemp = UpdateGauge(TextGauge, DefTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.DPFIntakeTemp:
                        DPFIntakeTemp = UpdateGauge(TextGauge, DPFIntakeTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.DPFExhaustTemp:
                        DPFExhaustTemp = UpdateGauge(TextGauge, DPFExhaustTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.RetarderTemp:
                        RetarderTemp = UpdateGauge(TextGauge, RetarderTemp, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.RetarderPercent:
                        RetarderPercent = (int)UpdateGauge(TextGauge, RetarderPercent, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.OilPressure:
                        OilPressure = UpdateGauge(TextGauge, OilPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FuelPressure:
                        FuelPressure = UpdateGauge(TextGauge, FuelPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.IntakePressure:
                        BoostPressure = UpdateGauge(TextGauge, BoostPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.CoolantPressure:
                        CoolantPressure = UpdateGauge(TextGauge, CoolantPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.CrankcasePressure:
                        CrankcasePressure = UpdateGauge(TextGauge, CrankcasePressure, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.BrakeAppPressure:
                        BrakeAppPressure = UpdateGauge(TextGauge, BrakeAppPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.AirPressure1:
                        BrakePrimaryPressure = UpdateGauge(TextGauge, BrakePrimaryPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.AirPressure2:
                        BrakeSecondaryPressure = UpdateGauge(TextGauge, BrakeSecondaryPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DPFIntakePressure:
                        DPFIntakePressure = UpdateGauge(TextGauge, DPFIntakePressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.BarPressure:
                        BarPressure = UpdateGauge(TextGauge, BarPressure, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FuelRate:
                        FuelRate = UpdateGauge(TextGauge, FuelRate, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.FuelRemaining:
                        FuelRemaining = UpdateGauge(TextGauge, FuelRemaining, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DefRemaining:
                        DefRemaining = UpdateGauge(TextGauge, DefRemaining, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.TotalHours:
                        TotalHours = UpdateGauge(TextGauge, TotalHours, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.HoursRemaining:
                        // This case sets IsTotalHoursChanged by comparing the stored TotalHours
                        // with the dash's TotalHours value. It does not compare HoursRemaining. It
                        // also runs before the HoursRemaining update on the next line.
                        IsTotalHoursChanged = TotalHours != App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TotalHours);
                        HoursRemaining = UpdateGauge(TextGauge, HoursRemaining, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DistanceToEmpty:
                        DistanceRemaining = UpdateGauge(TextGauge, DistanceRemaining, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DefDistRemaining:
                        DefDistRemaining = UpdateGauge(TextGauge, DefDistRemaining, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DefUsed:
                        DefUsed = UpdateGauge(TextGauge, DefUsed, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.AvgFuelEcon:
                        AverageFuelEconomy = UpdateGauge(TextGauge, AverageFuelEconomy, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.InstFuelEcon:
                        InstantFuelEconomy = UpdateGauge(TextGauge, InstantFuelEconomy, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DefEconomy:
                        DefEconomy = UpdateGauge(TextGauge, DefEconomy, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.DefConcentration:
                        DefConcentration = UpdateGauge(TextGauge, DefConcentration, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.Throttle:
                        // Throttle, AccelPedal and the trip entries pass false for both optional
                        // UpdateGauge arguments. Elevation passes true then false.
                        Throttle = UpdateGauge(TextGauge, Throttle, Decimals, false, false);
                        break;

                    case BfVehicleDash.TextTypes.AccelPedal:
                        AccelPedal = UpdateGauge(TextGauge, AccelPedal, Decimals, false, false);
                        break;

                    case BfVehicleDash.TextTypes.Elevation:
                        Elevation = UpdateGauge(TextGauge, Elevation, Decimals, true, false);
                        break;

                    case BfVehicleDash.TextTypes.Direction:
                        // The text is built from the GPSHeading stored on an earlier pass, and the
                        // field is refreshed from App.GPS.Heading only afterwards. A new heading
                        // therefore appears on the gauge one call later.
                        UpdateStringGauge(TextGauge, App.Direction(GPSHeading, TextGauge.ShowDirection));
                        GPSHeading = App.GPS.Heading;
                        break;

                    case BfVehicleDash.TextTypes.Compass:
                        // The compass is drawn entirely by UpdateCompass. No page field is updated
                        // here.
                        UpdateCompass(TextGauge);
                        break;

                    case BfVehicleDash.TextTypes.TripDistance:
                        // A pending reset takes priority over everything else in this case. It
                        // zeroes TripDistance and clears the flag without calling UpdateGauge, so
                        // the gauge is not redrawn on this pass.
                        if (TripDistance_Reset)
                            {
                            TripDistance = 0;
                            TripDistance_Reset = false;
                            }
                        else if (!TripEngine.IsStarted)
                            {
                            // With no trip started, the gauge shows the configured not-available
                            // text with a value of zero, and TripDistance is left as it was.
                            TextGauge.Update(App.Settings.Data.NotAvailable, 0, true);
                            }
                        else if (!TripEngine.IsResettingTrip)
                            {
                            // While a trip reset is in progress, none of these branches runs, so
                            // the gauge keeps whatever it last displayed. Otherwise the change
                            // flag is computed before TripDistance is overwritten, as with the
                            // odometer.
                            IsTripDistanceChanged = TripDistance != App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TripDistance);
                            TripDistance = UpdateGauge(TextGauge, TripDistance, Decimals, false, false);
                            }
                        break;

                    case BfVehicleDash.TextTypes.TripFuelUsed:
                        if (TripEngine.IsStarted)
                            {
                            // Trip fuel is only read while a trip is started. The change flag
                            // compares the stored TripFuelUsed with the dash's value before the
                            // update replaces it.
                            IsTripFuelUsedChanged = TripFuelUsed != App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TripFuelUsed);
                            TripFuelUsed = UpdateGauge(TextGauge, TripFuelUsed, Decimals, false, false);
                            }
                        else
                            {
                            TextGauge.Update(App.Settings.Data.NotAvailable, 0, true);
                            }
                        break;

                    case BfVehicleDash.TextTypes.TripDefUsed:
                        if (TripEngine.IsStarted)
                            {
                            // Unlike TripFuelUsed, this case sets no change flag; it only
                            // refreshes the stored value.
                            TripDefUsed = UpdateGauge(TextGauge, TripDefUsed, Decimals, false, false);
                            }
                        else
                            {
                            TextGauge.Update(App.Settings.Data.NotAvailable, 0, true);
                            }
                        break;

                    case BfVehicleDash.TextTypes.TripFuelEcon:
                        // A started trip passes the economy display to UpdateTripFuelEconomy,
                        // which handles it without a page field being assigned here.
                        if (TripEngine.IsStarted)
                            UpdateTripFuelEconomy(TextGauge, Decimals);
                        else
                            TextGauge.Update(App.Settings.Data.NotAvailable, 0, true);
                        break;

                    case BfVehicleDash.TextTypes.TripDefEcon:
                        // Has three outcomes. No trip gives not-available. A trip with economy not
                        // yet ready gives the calculating text from IsTripCalculating. Only a
                        // ready trip reaches UpdateGauge, and only then does TripDefEcon change.
                        if (!TripEngine.IsStarted)
                            TextGauge.Update(App.Settings.Data.NotAvailable, 0, true);
                        else if (!IsTripCalculating(TextGauge))
                            TripDefEcon = UpdateGauge(TextGauge, TripDefEcon, Decimals, false, false);
                        break;

                    case BfVehicleDash.TextTypes.TripDistRemaining:
                        // Follows the same three-way pattern as TripDefEcon. While the trip is
                        // still calculating, TripDistRemaining keeps its previous value.
                        if (!TripEngine.IsStarted)
                            TextGauge.Update(App.Settings.Data.NotAvailable, 0, true);
                        else if (!IsTripCalculating(TextGauge))
                            TripDistRemaining = UpdateGauge(TextGauge, TripDistRemaining, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.TripDefDistRemaining:
                        // Same pattern again. TripDefDistRemaining is only refreshed once
                        // IsTripCalculating returns false.
                        if (!TripEngine.IsStarted)
                            TextGauge.Update(App.Settings.Data.NotAvailable, 0, true);
                        else if (!IsTripCalculating(TextGauge))
                            TripDefDistRemaining = UpdateGauge(TextGauge, TripDefDistRemaining, Decimals);
                        break;

                    case BfVehicleDash.TextTypes.TripMeter:
                        // The trip meter is handled entirely by UpdateTripMeter, with false as its
                        // third argument. The switch stores nothing for it.
                        UpdateTripMeter(TextGauge, Decimals, false);
                        break;

                    case BfVehicleDash.TextTypes.TPMS:
                        UpdateTPMSStatus(TextGauge);
                        break;

                    case BfVehicleDash.TextTypes.TireTemp:
                        // TireNo is copied from the gauge into a page field and then used as the
                        // index into TPMSStatuses. The tire's stored reading is passed in and
                        // replaced by the awaited result of UpdateTires.
                        TireNo = TextGauge.TireNo;
                        // The final argument is true for temperature and false for pressure in the
                        // next case. This is the only numeric pair that goes through UpdateTires
                        // rather than UpdateGauge.
                        TPMSStatuses[TireNo].TireTemp = await UpdateTires(TextGauge, TPMSStatuses[TireNo].TireTemp, TireNo, Decimals, true);
                        break;

                    case BfVehicleDash.TextTypes.TirePressure:
                        TireNo = TextGauge.TireNo;
                        TPMSStatuses[TireNo].TirePressure = await UpdateTires(TextGauge, TPMSStatuses[TireNo].TirePressure, TireNo, Decimals, false);
                        break;

                    case BfVehicleDash.TextTypes.FanState:
                        // Like Direction, the text comes from the FanState stored on an earlier
                        // pass, and the field is refreshed from App.Vehicle afterwards.
                        UpdateStringGauge(TextGauge, Helper.FormatEnum(FanState));
                        FanState = App.Vehicle.FanState;
                        break;

                    case BfVehicleDash.TextTypes.BrakePedal:
                        // The brake switch is re-read from App.Vehicle, and the alert icon
                        // updated, only when UpdateStringGauge returns true. When it returns
                        // false, BrakeSwitch keeps its earlier state.
                        if (UpdateStringGauge(TextGauge, Helper.FormatEnum(BrakeSwitch)))
                            {
                            BrakeSwitch = App.Vehicle.BrakeSwitch;
                            // IsBrakeSwitchOn is true only for SwitchStates.On, and it drives the
                            // first two icon arguments. When it is true the call passes false then
                            // true; when it is false the call passes true then false.
                            IsBrakeSwitchOn = BrakeSwitch == SwitchStates.On;
                            TextGauge.UpdateAlertIcon(!IsBrakeSwitchOn, IsBrakeSwitchOn, false, IsInitialStartup, true);
                            }

                        break;

                    case BfVehicleDash.TextTypes.CurrentGear:
                    case BfVehicleDash.TextTypes.SelectedGear:
                        // Current and selected gear share a single handler, which tells the two
                        // apart from the gauge itself.
                        UpdateTransmission(TextGauge);
                        break;

                    case BfVehicleDash.TextTypes.EngineStatus:
                        UpdateEngineStatus(TextGauge);
                        break;

                    case BfVehicleDash.TextTypes.RegenState:
                        UpdateRegenState(TextGauge);
                        break;

                    case BfVehicleDash.TextTypes.RetarderState:
                        UpdateRetarderState(TextGauge);
                        break;

                    case BfVehicleDash.TextTypes.LocalTime:
                    case BfVehicleDash.TextTypes.HomeTime:
                        // Local and home time both go through UpdateTimeGauge with false. Only
                        // DualTime passes true.
                        UpdateTimeGauge(TextGauge, false);
                        break;

                    case BfVehicleDash.TextTypes.DualTime:
                        UpdateTimeGauge(TextGauge, true);
                        break;

                    case BfVehicleDash.TextTypes.CruiseState:
                    case BfVehicleDash.TextTypes.CruiseControl:
                    case BfVehicleDash.TextTypes.CruiseSetSpeed:
                        // All three cruise types share one handler, which works on the gauge
                        // passed in.
                        UpdateCruiseControl(TextGauge);
                        break;

                    case BfVehicleDash.TextTypes.Map:
                        // The map refresh takes no gauge argument and is awaited before the
                        // startup and layout steps run.
                        await UpdateMap();
                        break;

                    case BfVehicleDash.TextTypes.Button:
                        // Only the fuel fill-up button does any work here, and only while
                        // App.IsConnected is false. Every other button type leaves the gauge
                        // untouched.
                        if (TextGauge.ButtonType == BfVehicleDash.ButtonTypes.FuelFillUp && !App.IsConnected)
                            await CheckFuelFillUp(false);
                        break;

                    case BfVehicleDash.TextTypes.MilesCounter:
                    case BfVehicleDash.TextTypes.HoursCounter:
                        // Both counter types share one awaited handler, called with false. The
                        // linear method makes the same call for its counter types.
                        await UpdateCounter(TextGauge, false);
                        break;

                    case BfVehicleDash.TextTypes.InputBuffer:
                        // Input buffer gauges are handed to UpdateInputBuffer with the gauge's
                        // decimal count. No page field is stored for them.
                        UpdateInputBuffer(TextGauge, Decimals);
                        break;
                    }

                // During initial startup, a visible gauge with either the visible alert or the
                // driving alert option set is hidden. This runs after the update, so the switch
                // has already written the gauge's value before it is hidden.
                if (IsInitialStartup && TextGauge.IsVisible)
                    {
                    if (TextGauge.ShowVisibleAlert || TextGauge.ShowDrivingAlert)
                        {
                        TextGauge.IsVisible = false;
                        }
                    }

                    bool IsShowBorder = true;
                // A border counts as shown when demo mode is on or any of the four border flags is
                // set. The result only matters for the data-changed branch of the layout check.
                IsShowBorder = App.IsDemoMode || TextGauge.ShowLeftBorder || TextGauge.ShowRightBorder || TextGauge.ShowTopBorder || TextGauge.ShowBottomBorder;

                // The && binds tighter than the ||, so this reads as IsForceLayout ||
                // (IsDataChanged && IsShowBorder). A forced call always re-lays out. Otherwise a
                // change with no border shown and no demo mode skips layout.
                if (IsForceLayout || IsDataChanged && IsShowBorder)
                    {
                    //$ Force the containing stack to get larger if necessary to draw left and bottom borders.

                    if (IsForceLayout)
                        ForceLayout(TextGauge, TextGauge.WidthRequest, TextGauge.HeightRequest);
                    else
                        ForceLayout(TextGauge, -1, -1);

                    // After the first pass with either the requested size or -1 for both
                    // dimensions, layout is run again with the gauge's actual size. The second
                    // call always follows the first in the same pass.
                    ForceLayout(TextGauge, TextGauge.ActualWidth, TextGauge.ActualHeight);
                    }
                }
            catch (Exception Error)
                {
                // The message names the gauge's TypeName, so a failure in a single gauge can be
                // told apart from the rest. The error is awaited and not rethrown.
                await RaiseSystemError("DashView ShowTextGaugeData - TextGauge=" + TextGauge.TypeName, Error);
                }
            }

        /// <summary>
        /// Returns false as soon as TripEngine reports fuel economy ready for the current
        /// TripDistance; the caller then updates the gauge normally. Otherwise it shows the
        /// calculating text and returns true, and the caller skips its UpdateGauge call. That keeps
        /// the stored trip value unchanged until the data is ready.
        /// </summary>
        private bool IsTripCalculating(BfTextGauge TextGauge)
            {
            if (TripEngine.IsFuelEconomyReady(TripDistance))
                return false;

            // The unit display setting is saved, switched off for the calculating message, and put
            // back afterwards. The text is drawn with no unit suffix, and the gauge's own setting
            // survives for later numeric updates.
            bool IsCurrentShowUM = TextGauge.ShowUM;
            TextGauge.ShowUM = false;
            TextGauge.Update(Language.Base.Trip_CalculatingDash, 0, true);
            TextGauge.ShowUM = IsCurrentShowUM;

            return true;
            }

        /// <summary>
        /// Applies the same thread check, flag reset and switch as ShowTextGaugeData to bar-style
        /// gauges, but keyed on GaugeType. It covers only the numeric, counter and input-buffer
        /// entries. It has no trip, text, time or tire cases, no startup hiding and no layout step.
        /// </summary>
        private async Task ShowLinearGaugeData(BfLinearGauge LinearGauge)
            {
            // Moves to the UI thread in the same way as the text method, then returns so the body
            // runs only once.
            if (!MainThread.IsMainThread)
                {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                    await ShowLinearGaugeData(LinearGauge);
                    });
                return;
                }

            try
                {
                // Marks a linear gauge as the kind handled most recently and clears IsDataChanged.
                // Nothing later in this method reads IsDataChanged.
                IsLinearGauge = true;
                IsDataChanged = false;

                LinearGauge.IsDriving = IsDriving;

                int Decimals = LinearGauge.Decimals;
                // Each case reads and writes the same page field as the matching text type. A text
                // gauge and a linear gauge for one reading therefore share a stored value, and
                // whichever is updated later starts from the other's result.
                switch (LinearGauge.GaugeType)
                    {
                    case BfVehicleDash.GaugeTypes.RPM:
                        // Uses the same (int) truncation as the text gauge's RPM case. A returned
                        // 2999.9 would be stored as 2999.
                        RPM = (int)UpdateGauge(LinearGauge, RPM, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.Speedometer:
                        Speed = UpdateGauge(LinearGauge, Speed, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.FanSpeed:
                        FanSpeed = (int)UpdateGauge(LinearGauge, FanSpeed, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.EngineLoad:
                        EngineLoad = (int)UpdateGauge(LinearGauge, EngineLoad, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.EngineTorque:
                        EngineTorque = (int)UpdateGauge(LinearGauge, EngineTorque, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.DriverTorque:
                        DriverTorque = UpdateGauge(LinearGauge, DriverTorque, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.CoolantLevel:
                        CoolantLevel = UpdateGauge(LinearGauge, CoolantLevel, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.FuelLevel:
                        FuelLevel = UpdateGauge(LinearGauge, FuelLevel, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.FuelTank1:
                        PrimaryFuelLevel = UpdateGauge(LinearGauge, PrimaryFuelLevel, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.FuelTank2:
                        SecondaryFuelLevel = UpdateGauge(LinearGauge, SecondaryFuelLevel, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.DefLevel:
                        DefLevel = UpdateGauge(LinearGauge, DefLevel, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.Battery:
                        BatteryPotential = UpdateGauge(LinearGauge, BatteryPotential, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.CoolantTemp:
                        // Temperature entries pass true as the fourth argument here, just as they
                        // do for text gauges.
                        CoolantTemp = UpdateGauge(LinearGauge, CoolantTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.OilTemp:
                        OilTemp = UpdateGauge(LinearGauge, OilTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.TransTemp:
                        TransTemp = UpdateGauge(LinearGauge, TransTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.ExhaustTemp:
                        ExhaustTemp = UpdateGauge(LinearGauge, ExhaustTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.IntakeTemp:
                        IntakeTemp = UpdateGauge(LinearGauge, IntakeTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.OutsideTemp:
                        OutsideTemp = UpdateGauge(LinearGauge, OutsideTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.DefTemp:
                        DefTemp = UpdateGauge(LinearGauge, DefTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.DPFIntakeTemp:
                        DPFIntakeTemp = UpdateGauge(LinearGauge, DPFIntakeTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.DPFExhaustTemp:
                        DPFExhaustTemp = UpdateGauge(LinearGauge, DPFExhaustTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.RetarderTemp:
                        RetarderTemp = UpdateGauge(LinearGauge, RetarderTemp, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.RetarderPercent:
                        RetarderPercent = (int)UpdateGauge(LinearGauge, RetarderPercent, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.OilPressure:
                        OilPressure = UpdateGauge(LinearGauge, OilPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.FuelPressure:
                        FuelPressure = UpdateGauge(LinearGauge, FuelPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.IntakePressure:
                        BoostPressure = UpdateGauge(LinearGauge, BoostPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.CoolantPressure:
                        CoolantPressure = UpdateGauge(LinearGauge, CoolantPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.CrankcasePressure:
                        CrankcasePressure = UpdateGauge(LinearGauge, CrankcasePressure, Decimals, true);
                        break;

                    case BfVehicleDash.GaugeTypes.BrakeAppPressure:
                        BrakeAppPressure = UpdateGauge(LinearGauge, BrakeAppPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.AirPressure1:
                        BrakePrimaryPressure = UpdateGauge(LinearGauge, BrakePrimaryPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.AirPressure2:
                        BrakeSecondaryPressure = UpdateGauge(LinearGauge, BrakeSecondaryPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.DPFIntakePressure:
                        DPFIntakePressure = UpdateGauge(LinearGauge, DPFIntakePressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.BarPressure:
                        BarPressure = UpdateGauge(LinearGauge, BarPressure, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.DefConcentration:
                        DefConcentration = UpdateGauge(LinearGauge, DefConcentration, Decimals);
                        break;

                    case BfVehicleDash.GaugeTypes.Throttle:
                        // Throttle and AccelPedal pass false for both optional arguments, matching
                        // the text gauge calls.
                        Throttle = UpdateGauge(LinearGauge, Throttle, Decimals, false, false);
                        break;

                    case BfVehicleDash.GaugeTypes.AccelPedal:
                        AccelPedal = UpdateGauge(LinearGauge, AccelPedal, Decimals, false, false);
                        break;

                    case BfVehicleDash.GaugeTypes.MilesCounter:
                    case BfVehicleDash.GaugeTypes.HoursCounter:
                        // Counter gauges share the awaited UpdateCounter handler with text
                        // counters, called with false.
                        await UpdateCounter(LinearGauge, false);
                        break;

                    case BfVehicleDash.GaugeTypes.InputBuffer:
                        // Input buffer linear gauges go through the same UpdateInputBuffer helper,
                        // with the gauge's decimal count.
                        UpdateInputBuffer(LinearGauge, Decimals);
                        break;
                    }
                }
            catch (Exception Error)
                {
                // Any failure in the switch is reported with the gauge's TypeName and awaited, and
                // the method then returns normally.
                await RaiseSystemError("DashView ShowLinearGaugeData - LinearGauge=" + LinearGauge.TypeName, Error);
                }
            }

        }
    }
