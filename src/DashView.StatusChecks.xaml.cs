/*
 * Runs the dash page's recurring checks and small updates: one-time notice dialogs, counter gauges
 * that track distance or engine hours from a stored baseline, a gauge showing how full the input
 * queue is, a clock timer that refreshes the UI when the minute changes, map marker updates, and
 * range alerts for gauges. Most notice checks return early while IsInitialStartup or
 * TakeScreenShot is set. Once the user acknowledges a notice, the check sets a settings flag and
 * App.Settings.IsUpdated so the notice is not shown again. The range alert checks set the Shown
 * flags on each range, and ResetShownAlerts clears them.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable CA1416, RECS0063

namespace FennoVan
{
    public partial class DashView : AsyncBasePage
    {
        /// <summary>
        /// Shows a TPMS-not-enabled alert when not connected and TPMS is turned off in settings.
        /// The alert appears at most once while ShownTPMSNotEnabled stays true; that flag lives on
        /// the page, not in settings. The #TPMSSettings# and #TPMSGauge# placeholders in the
        /// message are replaced with the localized settings and gauge names.
        /// </summary>
        private async Task CheckTPMSEnabled()
        {
            // The check only applies while there is no connection.
            if (App.IsConnected)
            {
                return;
            }

            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (!ShownTPMSNotEnabled && !App.Settings.Data.TPMSEnabled)
            {
                // The flag is set before the await, so a second call made while the alert is open
                // finds it true and does not open another alert.
                ShownTPMSNotEnabled = true;
                await App.Alert.ShowAlert(Language.Base.Gauges_Common_TPMS, Language.Base.Gauges_Common_TPMSNotEnabled.Replace("#TPMSSettings#", Language.Base.Settings_TPMS).Replace("#TPMSGauge#", Language.Base.Gauges_TPMS));
            }
        }

        /// <summary>
        /// Works out a counter value as the change in odometer (miles counter) or total engine
        /// hours (hours counter) since a baseline stored on the gauge. The value counts up from
        /// StartRange or down from EndRange, and the result goes to UpdateGauge. Gauge must be a
        /// BfTextGauge, BfLinearGauge or BfCircularGauge: any type other than the first two is cast
        /// to BfCircularGauge. The type check uses the exact type, so a subclass of the first two
        /// also falls through to that cast.
        /// </summary>
        private async Task UpdateCounter(Object Gauge, Boolean Reset = false)
        {
            int Decimals;
            float Value;
            float ToRange;
            float FromRange;
            bool CountDown;
            bool IsMilesCounter;

            // NewCounter stays 0 when no baseline or current reading is available, so the gauge
            // then shows 0.
            float NewCounter = 0;
            float TotalHours = 0;
            float OdometerDistance = 0;
            float MilesCounterOdometer = 0;
            float HoursCounterTotalHours = 0;

            // When Reset is true the user must confirm; declining returns before any baseline or
            // gauge value changes.
            if (Reset)
            {
                if (!await App.Alert.ShowConfirmAlertYesNo(Language.Base.Dash_View_CounterReset, Language.Base.Dash_View_CounterResetText))
                {
                    return;
                }
            }

            if (Gauge.GetType() == typeof(BfTextGauge))
            {
                BfTextGauge ThisGauge = (BfTextGauge)Gauge;

                Decimals = ThisGauge.Decimals;
                Value = (float)ThisGauge.Value;
                ToRange = (float)ThisGauge.EndRange;
                FromRange = (float)ThisGauge.StartRange;
                CountDown = ThisGauge.IsCountDown;
                IsMilesCounter = ThisGauge.IsMilesCounter;

                // The three branches below do the same work and differ only in the gauge type they
                // cast to.
                if (IsMilesCounter)
                {
                    OdometerDistance = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.Odometer);
                    // The baseline is taken on an explicit reset, or the first time the vehicle is
                    // driving while no positive baseline is stored. After that it stays fixed, so
                    // the difference grows with distance.
                    if (Reset || (IsDriving && ThisGauge.MilesCounterOdometer <= 0))
                    {
                        ThisGauge.MilesCounterOdometer = OdometerDistance;
                    }
                    MilesCounterOdometer = ThisGauge.MilesCounterOdometer;
                }
                else
                {
                    TotalHours = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TotalHours);
                    // The hours baseline is captured the same way, but it waits for the engine to
                    // be started rather than for driving.
                    if (Reset || (IsEngineStarted && ThisGauge.HoursCounterTotalHours <= 0))
                    {
                        ThisGauge.HoursCounterTotalHours = TotalHours;
                    }
                    HoursCounterTotalHours = ThisGauge.HoursCounterTotalHours;
                }
            }
            else if (Gauge.GetType() == typeof(BfLinearGauge))
            {
                BfLinearGauge ThisGauge = (BfLinearGauge)Gauge;

                Decimals = ThisGauge.Decimals;
                Value = (float)ThisGauge.Value;
                ToRange = (float)ThisGauge.EndRange;
                FromRange = (float)ThisGauge.StartRange;
                CountDown = ThisGauge.IsCountDown;
                IsMilesCounter = ThisGauge.IsMilesCounter;

                if (IsMilesCounter)
                {
                    OdometerDistance = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.Odometer);
                    if (Reset || (IsDriving && ThisGauge.MilesCounterOdometer <= 0))
                    {
                        ThisGauge.MilesCounterOdometer = OdometerDistance;
                    }
                    MilesCounterOdometer = ThisGauge.MilesCounterOdometer;
                }
                else
                {
                    TotalHours = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TotalHours);
                    if (Reset || (IsEngineStarted && ThisGauge.HoursCounterTotalHours <= 0))
                    {
                        ThisGauge.HoursCounterTotalHours = TotalHours;
                    }
                    HoursCounterTotalHours = ThisGauge.HoursCounterTotalHours;
                }
            }
            else
            {
                BfCircularGauge ThisGauge = (BfCircularGauge)Gauge;

                Decimals = ThisGauge.Decimals;
                Value = (float)ThisGauge.Value;
                ToRange = (float)ThisGauge.EndRange;
                FromRange = (float)ThisGauge.StartRange;
                CountDown = ThisGauge.IsCountDown;
                IsMilesCounter = ThisGauge.IsMilesCounter;

                if (IsMilesCounter)
                {
                    OdometerDistance = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.Odometer);
                    if (Reset || (IsDriving && ThisGauge.MilesCounterOdometer <= 0))
                    {
                        ThisGauge.MilesCounterOdometer = OdometerDistance;
                    }
                    MilesCounterOdometer = ThisGauge.MilesCounterOdometer;
                }
                else
                {
                    TotalHours = App.VehicleDash.GetTextNumericData(BfVehicleDash.TextTypes.TotalHours);
                    if (Reset || (IsEngineStarted && ThisGauge.HoursCounterTotalHours <= 0))
                    {
                        ThisGauge.HoursCounterTotalHours = TotalHours;
                    }
                    HoursCounterTotalHours = ThisGauge.HoursCounterTotalHours;
                }
            }

            if (IsMilesCounter)
            {
                // Both readings must be positive. A zero odometer or a zero baseline leaves
                // NewCounter at 0 rather than producing a value measured from zero.
                if (OdometerDistance > 0 && MilesCounterOdometer > 0)
                {
                    // Example: odometer 1250.5 with baseline 1200 gives Miles 50.5. A count-up
                    // gauge with StartRange 0 shows 50.5; a countdown gauge with EndRange 500
                    // shows 449.5.
                    float Miles = OdometerDistance - MilesCounterOdometer;

                    if (CountDown)
                    {
                        NewCounter = ToRange - Miles;
                    }
                    else
                    {
                        NewCounter = FromRange + Miles;
                    }
                }
            }
            else
            {
                // The hours counter follows the same rule: total hours 812 with baseline 800 gives
                // Hours 12, so a countdown gauge with EndRange 250 shows 238.
                if (TotalHours > 0 && HoursCounterTotalHours > 0)
                {
                    float Hours = TotalHours - HoursCounterTotalHours;

                    if (CountDown)
                    {
                        NewCounter = ToRange - Hours;
                    }
                    else
                    {
                        NewCounter = FromRange + Hours;
                    }
                }
            }

            // Skips the redraw when the value is unchanged, but only while IsEnabled is true;
            // otherwise the gauge is redrawn even with the same value.
            if (NewCounter == Value && IsEnabled)
            {
                return;
            }

            // In demo mode the gauge keeps the value it already shows, unless this call is a
            // reset. It is still redrawn.
            if (App.IsDemoMode && !Reset)
            {
                NewCounter = Value;
            }

            IsDataChanged = true;
            UpdateGauge(Gauge, NewCounter, Decimals, true);
            // Demo mode updates do not set GaugesUpdatedInternal.
            GaugesUpdatedInternal = !App.IsDemoMode;
        }

        /// <summary>
        /// Shows how full the packet queue or the message queue is, chosen by ShowPacketQueue, as a
        /// percentage with a "P " or "M " prefix. Two early returns avoid redrawing when neither
        /// the count nor the whole percentage has changed. A switch of ShowPacketQueue against
        /// PrevShowPacketQueue forces a redraw past both checks.
        /// </summary>
        private void UpdateInputBuffer(Object Gauge, int Decimals)
        {
            int QueueMax;
            int QueueCount;
            string QueueIndicator;

            if (ShowPacketQueue)
            {
                QueueMax = App.Settings.Data.PacketQueueMax;
                QueueCount = App.CommData.Comm.PacketQueue.Count;
                QueueIndicator = "P ";
            }
            else
            {
                QueueMax = App.Settings.Data.MessageQueueMax;
                QueueCount = App.CommData.Comm.MessageQueue.Count;
                QueueIndicator = "M ";
            }

            // An unchanged queue count with no switch of queue type means nothing new to show.
            if (InputBufferCount == QueueCount && ShowPacketQueue == PrevShowPacketQueue)
            {
                return;
            }

            // The count is stored before the percentage check, so a count change too small to move
            // the percentage is still recorded for the next call.
            InputBufferCount = QueueCount;

            // Integer division truncates: 37 queued items with QueueMax 200 gives 3700 / 200 = 18
            // percent. QueueMax must be non-zero for this division.
            int Percent = InputBufferCount * 100 / QueueMax;
            if (Percent == InputBufferPercent && ShowPacketQueue == PrevShowPacketQueue)
            {
                return;
            }

            // PrevShowPacketQueue is only updated when a redraw happens, so a queue-type switch
            // keeps forcing redraws until one is drawn.
            PrevShowPacketQueue = ShowPacketQueue;
            InputBufferPercent = Percent;
            // The label is the prefix followed by the formatted percentage, for example "P 18".
            QueueIndicator += Helper.FormatNumber(InputBufferPercent, Decimals, true);
            UpdateGauge(Gauge, InputBufferPercent, Decimals, true, false, false, false, QueueIndicator);
        }

        /// <summary>
        /// Clears the Shown flag on the warning and danger ranges of each gauge it visits, so
        /// CheckTextGaugeRanges and CheckLinearGaugeRanges can alert for those ranges again.
        /// </summary>
        private void ResetShownAlerts()
        {
            // In the absolute layout the gauges are direct children, and text, linear and circular
            // gauges are all reset. Other child types are skipped.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                for (int Gauge = 0; Gauge < GaugesAbsoluteLayout.Children.Count; Gauge++)
                {
                    if (GaugesAbsoluteLayout.Children[Gauge] is BfTextGauge)
                    {
                        BfTextGauge ThisGauge = (BfTextGauge)GaugesAbsoluteLayout.Children[Gauge];
                        ThisGauge.WarningLowRange.Shown = false;
                        ThisGauge.DangerLowRange.Shown = false;
                        ThisGauge.WarningHighRange.Shown = false;
                        ThisGauge.DangerHighRange.Shown = false;
                    }
                    else if (GaugesAbsoluteLayout.Children[Gauge] is BfLinearGauge)
                    {
                        BfLinearGauge ThisGauge = (BfLinearGauge)GaugesAbsoluteLayout.Children[Gauge];
                        ThisGauge.WarningLowRange.Shown = false;
                        ThisGauge.DangerLowRange.Shown = false;
                        ThisGauge.WarningHighRange.Shown = false;
                        ThisGauge.DangerHighRange.Shown = false;
                    }
                    else if (GaugesAbsoluteLayout.Children[Gauge] is BfCircularGauge)
                    {
                        BfCircularGauge ThisGauge = (BfCircularGauge)GaugesAbsoluteLayout.Children[Gauge];
                        ThisGauge.WarningLowRange.Shown = false;
                        ThisGauge.DangerLowRange.Shown = false;
                        ThisGauge.WarningHighRange.Shown = false;
                        ThisGauge.DangerHighRange.Shown = false;
                    }
                }

                return;
            }

            // In the stack layout each child of GaugesStackLayout is cast to a StackLayout, so
            // every child must be one. Within each, only linear and circular gauges are reset;
            // text gauges there keep their Shown flags.
            for (int StackLayout = 0; StackLayout < GaugesStackLayout.Children.Count; StackLayout++)
            {
                Xamarin.Forms.StackLayout ThisStackLayout = (Xamarin.Forms.StackLayout)GaugesStackLayout.Children[StackLayout];
                for (int Gauge = 0; Gauge < ThisStackLayout.Children.Count; Gauge++)
                {
                    if (ThisStackLayout.Children[Gauge] is BfLinearGauge)
                    {
                        BfLinearGauge ThisGauge = (BfLinearGauge)ThisStackLayout.Children[Gauge];
                        ThisGauge.WarningLowRange.Shown = false;
                        ThisGauge.DangerLowRange.Shown = false;
                        ThisGauge.WarningHighRange.Shown = false;
                        ThisGauge.DangerHighRange.Shown = false;
                    }
                    else if (ThisStackLayout.Children[Gauge] is BfCircularGauge)
                    {
                        BfCircularGauge ThisGauge = (BfCircularGauge)ThisStackLayout.Children[Gauge];
                        ThisGauge.WarningLowRange.Shown = false;
                        ThisGauge.DangerLowRange.Shown = false;
                        ThisGauge.WarningHighRange.Shown = false;
                        ThisGauge.DangerHighRange.Shown = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the clock timer that drives ClockTimer_UpdateUI. The call is a no-op while
        /// IsClockTimerRunning is set. The timer object is created once and reused on later starts.
        /// </summary>
        private void StartClockTimer()
        {
            if (IsClockTimerRunning)
            {
                return;
            }

            if (ClockTimer == null)
            {
                // The timer is built with only a callback and no due time, so it does not fire
                // until Helper.StartTimer schedules it.
                ClockTimer = new System.Threading.Timer(new TimerCallback(ClockTimer_UpdateUI));
            }

            Helper.StartTimer(ref ClockTimer, 1000);
            IsClockTimerRunning = true;
        }

        /// <summary>
        /// The running flag is cleared before the timer is stopped, so a callback already in flight
        /// returns at its first check and does no UI work.
        /// </summary>
        private void StopClockTimer()
        {
            IsClockTimerRunning = false;
            Helper.StopTimer(ref ClockTimer);
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. It compares the current UTC minute (0 to 59)
        /// with the last one seen. On a change it raises Time_Changed for the length of an
        /// UpdateGUI run on the main thread. Example: TimeMinute 59 and a new reading of 0 differ,
        /// so the update runs.
        /// </summary>
        private async void ClockTimer_UpdateUI(object sender)
        {
            if (!IsClockTimerRunning)
            {
                return;
            }

            // Only the minute field is compared, so a change is detected whenever the minute value
            // differs, whatever the hour.
            long NewTimeMinute = DateTime.UtcNow.Minute;
            if (TimeMinute != NewTimeMinute)
            {
                TimeMinute = NewTimeMinute;
                Time_Changed = true;
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    return await UpdateGUI();
                });
                // Time_Changed is cleared only after UpdateGUI has completed on the main thread,
                // so UpdateGUI sees it set for its whole run.
                Time_Changed = false;
            }
        }

        /// <summary>
        /// Updates the map gauge when the location has changed. The map is created on first use
        /// once TextGauge is locked and the GPS reports a valid location. IsUpdatingMap blocks
        /// overlapping updates from the moment the work is queued until UpdateMapThread finishes.
        /// </summary>
        private async Task UpdateMap()
        {
            if (IsUpdatingMap)
            {
                return;
            }

            if (!Location_Changed)
            {
                return;
            }

            // Here TextGauge is the page member, not a method parameter.
            if (TextGauge.IsLocked && App.GPS.IsValidLocation() && MapGauge.DashMap == null)
            {
                await MapGauge.Create();
            }

            if (MapGauge.DashMap == null)
            {
                return;
            }

            // Set before the work is queued, so later calls return at the first check until
            // UpdateMapThread clears it.
            IsUpdatingMap = true;

            // The task is not awaited: this method returns before the marker update runs, and the
            // update itself is posted to the main thread.
            Task.Run(() =>
            {
                MainThread.BeginInvokeOnMainThread(() => UpdateMapThread());
            });
        }

        /// <summary>
        /// Runs on the main thread. It adds the trip start marker once per IsTripMarker cycle, when
        /// a trip is started and its start coordinates are valid. It then records the current GPS
        /// position as the map position, shows the current-position marker, and releases
        /// IsUpdatingMap.
        /// </summary>
        private void UpdateMapThread()
        {
            if (TripEngine.IsStarted && !IsTripMarker && App.GPS.IsValidLocation(TripEngine.Data.StartLatitude, TripEngine.Data.StartLongitude))
            {
                IsTripMarker = true;
                MapGauge.DashMap.AddTripMarker(Language.Base.Dash_View_TripStart, TripEngine.Data.StartLatitude, TripEngine.Data.StartLongitude);
            }

            MapLatitude = App.GPS.Latitude;
            MapLongitude = App.GPS.Longitude;

            MapGauge.DashMap.ShowCurrentMarker();
            // IsUpdatingMap is cleared last, so UpdateMap cannot queue another update while this
            // one is still changing markers.
            IsUpdatingMap = false;
        }

        /// <summary>
        /// Shows the scroll and pan notice until the user confirms it. The second message part is
        /// added only when the next and previous gauges are not locked.
        /// </summary>
        private async Task CheckAndroidPan()
        {
            if (TakeScreenShot) { return; }

            if (!App.Settings.Data.ShowAndroidScrollPanNotice)
            {
                String Msg = Language.Base.Dash_View_AndroidScrollPan1;
                if (!IsLockedNextPrevGauges) { Msg = Msg + Language.Base.Dash_View_AndroidScrollPan2; }
                // Declining leaves the settings flag unset, so the notice appears again on the
                // next call.
                if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Msg))
                {
                    App.Settings.Data.ShowAndroidScrollPanNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Shows the next and previous gauge notice until it is confirmed, with the same
        /// acknowledgement rule as CheckAndroidPan.
        /// </summary>
        private async Task CheckAndroidNextPrevGauges()
        {
            if (TakeScreenShot) { return; }

            if (!App.Settings.Data.ShowAndroidNextPrevPanNotice)
            {
                if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Language.Base.Dash_View_AndroidNextPrevPan))
                {
                    App.Settings.Data.ShowAndroidNextPrevPanNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Shows the fuel tank notice while App.Vehicle.FuelCapacity equals -999f and the notice
        /// has not been confirmed. The #FuelTanks# placeholder becomes the localized settings name.
        /// </summary>
        private async Task CheckFuelTankCapacity()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (App.Vehicle.FuelCapacity == -999f && !App.Settings.Data.FuelTankNotice)
            {
                if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Settings_FuelTanks, Language.Base.Alert_FuelTankNotice.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks)))
                {
                    App.Settings.Data.FuelTankNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Same as CheckFuelTankCapacity but for DefCapacity and the DefTankNotice flag. It reuses
        /// the fuel tank title and placeholder.
        /// </summary>
        private async Task CheckDefTankCapacity()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (App.Vehicle.DefCapacity == -999f && !App.Settings.Data.DefTankNotice)
            {
                if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Settings_FuelTanks, Language.Base.Alert_DefTankNotice.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks)))
                {
                    App.Settings.Data.DefTankNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Returns whether a fuel fill-up can go ahead. It returns false during initial startup or
        /// screenshots, and false when the tank capacity equals -999f or the calculated fuel level
        /// is turned off. Both alerts can appear in one call.
        /// </summary>
        private async Task<Boolean> CheckFuelFillUp(Boolean ForceCheck = false)
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return false;
            }

            Boolean AlertOK = true;

            // Once ShownFuelFillUp is set, later calls skip both checks and return true unless
            // ForceCheck is passed. ShownFuelFillUp is only set when an alert is shown, so a
            // passing check leaves later calls still checking.
            if (!ShownFuelFillUp || ForceCheck)
            {
                // These alerts use a new Alerts instance bound to this page, not App.Alert.
                Alerts Alert = new Alerts(this);
                if (App.Vehicle.FuelCapacity == -999f)
                {
                    ShownFuelFillUp = true;
                    await Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Dash_View_FuelTankCapacities.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks));
                    AlertOK = false;
                }

                if (!App.Settings.Data.CalculateFuelLevel)
                {
                    ShownFuelFillUp = true;
                    await Alert.ShowAlert(Language.Base.Trip_FuelFillUp, Language.Base.Dash_View_ShowCalcFuelLevel.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks).Replace("#CalculateFuelLevel#", Language.Base.Settings_CalculateFuelLevel));
                    AlertOK = false;
                }
            }

            return AlertOK;
        }

        /// <summary>
        /// Picks one of two GPS notices. With IgnoreLocation on, it explains that some gauges need
        /// location. Otherwise, when GPS is unavailable, it shows a message that depends on whether
        /// a GPS provider exists. Each notice has its own acknowledgement flag.
        /// </summary>
        private async Task CheckGPSRequired()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (App.Settings.Data.IgnoreLocation)
            {
                if (!App.Settings.Data.ShowDashGPSRequiredNotice1)
                {
                    if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Language.Base.Dash_View_GPSRequiredGauges1.Replace("#IgnoreLocation#", Language.Base.Settings_IgnoreLocation)))
                    {
                        App.Settings.Data.ShowDashGPSRequiredNotice1 = true;
                        App.Settings.IsUpdated = true;
                    }
                }
            }
            else
            {
                if (!App.GPS.IsAvailable && !App.Settings.Data.ShowDashGPSRequiredNotice2)
                {
                    String Msg;
                    if (App.GPS.HasGPSProvider)
                    {
                        Msg = Language.Base.Dash_View_GPSRequiredGauges2;
                    }
                    else
                    {
                        Msg = Language.Base.Dash_View_GPSRequiredGaugesNoGPS;
                    }

                    if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_Customize_Title, Msg))
                    {
                        App.Settings.Data.ShowDashGPSRequiredNotice2 = true;
                        App.Settings.IsUpdated = true;
                    }
                }
            }
        }

        /// <summary>
        /// When the GPS compass is in use, shows a one-time heading notice titled with the compass
        /// gauge's name.
        /// </summary>
        private async Task CheckGPSHeading()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (App.Settings.Data.UseGPSCompass && !App.Settings.Data.ShowGPSHeadingNotice)
            {
                String Title = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Compass) + Language.Base.Dash_View_Gauge;
                if (await App.Alert.ShowConfirmAlertGotIt(Title, Language.Base.Dash_View_GPSHeading))
                {
                    App.Settings.Data.ShowGPSHeadingNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Shows a one-time direction gauge notice. The message depends on whether GPS is available
        /// at the time, but both messages share one acknowledgement flag.
        /// </summary>
        private async Task CheckGPSDirection()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (!App.Settings.Data.ShowGPSDirectionNotice)
            {
                String Title = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Direction) + Language.Base.Dash_View_Gauge;
                String Msg;
                if (App.GPS.IsAvailable)
                {
                    Msg = Language.Base.Dash_View_GPSDirection;
                }
                else
                {
                    Msg = Language.Base.Dash_View_GPSGaugeNoGPS;
                }

                if (await App.Alert.ShowConfirmAlertGotIt(Title, Msg))
                {
                    App.Settings.Data.ShowGPSDirectionNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Shows a one-time elevation gauge notice, only while GPS is unavailable.
        /// </summary>
        private async Task CheckGPSElevation()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (!App.GPS.IsAvailable && !App.Settings.Data.ShowGPSElevationNotice)
            {
                String Title = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Elevation) + Language.Base.Dash_View_Gauge;
                if (await App.Alert.ShowConfirmAlertGotIt(Title, Language.Base.Dash_View_GPSGaugeNoGPS))
                {
                    App.Settings.Data.ShowGPSElevationNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Shows a one-time map gauge notice while location is unavailable. It checks
        /// IsLocationAvailable rather than IsAvailable, unlike the other GPS checks.
        /// </summary>
        private async Task CheckMap()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (!App.GPS.IsLocationAvailable && !App.Settings.Data.ShowGPSMapNotice)
            {
                String Title = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Map) + Language.Base.Dash_View_Gauge;
                if (await App.Alert.ShowConfirmAlertGotIt(Title, Language.Base.Dash_View_GPSGaugeNoGPS))
                {
                    App.Settings.Data.ShowGPSMapNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Does nothing when the GPS compass is selected. Otherwise it initializes the compass
        /// sensor on every call where one is available, or shows a one-time notice when none is.
        /// </summary>
        private async Task CheckCompass()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (App.Settings.Data.UseGPSCompass)
            {
                return;
            }

            if (App.Compass.IsAvailable)
            {
                App.Compass.Initialize();
            }
            else if (!App.Settings.Data.ShowDashCompassNotice)
            {
                String Title = App.VehicleDash.GetTextGaugeName(BfVehicleDash.TextTypes.Compass) + Language.Base.Dash_View_Gauge;
                if (await App.Alert.ShowConfirmAlertGotIt(Title, Language.Base.Alert_CompassNotAvailable + Language.Base.Alert_CompassNotAvailableNoGPS))
                {
                    App.Settings.Data.ShowDashCompassNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Runs only when not all gauges are locked. While connected it shows the
        /// connected-but-not-locked notice. While disconnected it shows the not-fully-locked notice
        /// only if LockGauges is set for the dash. Each notice has its own flag.
        /// </summary>
        private async Task CheckDashNotFullyLocked()
        {
            if (IsInitialStartup || TakeScreenShot)
            {
                return;
            }

            if (IsGaugesAllLocked) { return; }

            if (App.IsConnected)
            {
                if (!App.Settings.Data.ShowDashConnectedNotLockedNotice)
                {
                    if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Language.Base.Dash_View_ConnectedNotLocked))
                    {
                        App.Settings.Data.ShowDashConnectedNotLockedNotice = true;
                        App.Settings.IsUpdated = true;
                    }
                }
            }
            else if (App.VehicleDash.Data.LockGauges && !App.Settings.Data.ShowDashNotFullyLockedNotice)
            {
                if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Dash_View_Title, Language.Base.Dash_View_NotFullyLocked))
                {
                    App.Settings.Data.ShowDashNotFullyLockedNotice = true;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Raises at most one range alert per call for a text gauge. Priority is danger low, danger
        /// high, warning low, then warning high. A range qualifies when it is active (Show), not
        /// yet alerted (Shown), has alerting turned on, and the engine warm-up value has reached
        /// its WarmUpTime.
        /// </summary>
        private async Task CheckTextGaugeRanges(BfTextGauge TextGauge)
        {
            if (!IsOkToAlert(IsInitialStartup))
            {
                return;
            }

            // EngineWarmUpTime is a shared member and is refreshed here even when the gauge check
            // below returns early. A range with WarmUpTime 60 cannot alert until this scaled value
            // reaches 60.
            EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;
            String GaugeName = TextGauge.DisplayName;

            // Text gauges only alert when IsGraphicGaugeInDash is true; CheckLinearGaugeRanges has
            // no such check.
            if (!TextGauge.IsGraphicGaugeInDash)
            {
                return;
            }

            if (TextGauge.DangerLowRange.Show
               && !TextGauge.DangerLowRange.Shown
               && TextGauge.DangerLowRange.IsShowAlert
               && EngineWarmUpTime >= TextGauge.DangerLowRange.WarmUpTime)
            {
                // Shown is set before the await so a call made while this alert plays does not
                // alert again for the same range. Only ResetShownAlerts clears it.
                TextGauge.DangerLowRange.Shown = true;
                // The spoken text is built from TTSGaugeName, while the displayed title uses
                // DisplayName.
                AlertTTS = TextGauge.DangerLowRange.Alert.GetTTSText(TTSGaugeName);
                // The range's Show flag is replaced by the result of ShowRangeAlert, so that
                // result decides whether the range stays active.
                TextGauge.DangerLowRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, TextGauge.DangerLowRange.Alert.File, AlertTTS, TextGauge.DangerLowRange.Alert.Pitch, TextGauge.DangerLowRange.Alert.AudioVolume, TextGauge.DangerLowRange.Alert.AlertCount, TextGauge.DangerLowRange.Alert.AlertTimeout, TextGauge.DangerLowRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
            else if (TextGauge.DangerHighRange.Show
                    && !TextGauge.DangerHighRange.Shown
                    && TextGauge.DangerHighRange.IsShowAlert
                    && EngineWarmUpTime >= TextGauge.DangerHighRange.WarmUpTime)
            {
                TextGauge.DangerHighRange.Shown = true;
                AlertTTS = TextGauge.DangerHighRange.Alert.GetTTSText(TTSGaugeName);
                TextGauge.DangerHighRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, TextGauge.DangerHighRange.Alert.File, AlertTTS, TextGauge.DangerHighRange.Alert.Pitch, TextGauge.DangerHighRange.Alert.AudioVolume, TextGauge.DangerHighRange.Alert.AlertCount, TextGauge.DangerHighRange.Alert.AlertTimeout, TextGauge.DangerHighRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
            else if (TextGauge.WarningLowRange.Show
                    && !TextGauge.WarningLowRange.Shown
                    && TextGauge.WarningLowRange.IsShowAlert
                    && EngineWarmUpTime >= TextGauge.WarningLowRange.WarmUpTime)
            {
                TextGauge.WarningLowRange.Shown = true;
                AlertTTS = TextGauge.WarningLowRange.Alert.GetTTSText(TTSGaugeName);
                TextGauge.WarningLowRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, TextGauge.WarningLowRange.Alert.File, AlertTTS, TextGauge.WarningLowRange.Alert.Pitch, TextGauge.WarningLowRange.Alert.AudioVolume, TextGauge.WarningLowRange.Alert.AlertCount, TextGauge.WarningLowRange.Alert.AlertTimeout, TextGauge.WarningLowRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
            else if (TextGauge.WarningHighRange.Show
                    && !TextGauge.WarningHighRange.Shown
                    && TextGauge.WarningHighRange.IsShowAlert
                    && EngineWarmUpTime >= TextGauge.WarningHighRange.WarmUpTime)
            {
                TextGauge.WarningHighRange.Shown = true;
                AlertTTS = TextGauge.WarningHighRange.Alert.GetTTSText(TTSGaugeName);
                TextGauge.WarningHighRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, TextGauge.WarningHighRange.Alert.File, AlertTTS, TextGauge.WarningHighRange.Alert.Pitch, TextGauge.WarningHighRange.Alert.AudioVolume, TextGauge.WarningHighRange.Alert.AlertCount, TextGauge.WarningHighRange.Alert.AlertTimeout, TextGauge.WarningHighRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
        }

        /// <summary>
        /// Raises at most one range alert per call for a linear gauge, with the same priority
        /// order, qualifying rules and Shown and Show handling as CheckTextGaugeRanges, but without
        /// the in-dash check.
        /// </summary>
        private async Task CheckLinearGaugeRanges(BfLinearGauge LinearGauge)
        {
            if (!IsOkToAlert(IsInitialStartup))
            {
                return;
            }

            EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;
            String GaugeName = LinearGauge.DisplayName;

            if (LinearGauge.DangerLowRange.Show
               && !LinearGauge.DangerLowRange.Shown
               && LinearGauge.DangerLowRange.IsShowAlert
               && EngineWarmUpTime >= LinearGauge.DangerLowRange.WarmUpTime)
            {
                // Set before the await for the same reason as in the text gauge check;
                // GaugesUpdated then marks the gauges for redraw after the alert returns.
                LinearGauge.DangerLowRange.Shown = true;
                AlertTTS = LinearGauge.DangerLowRange.Alert.GetTTSText(TTSGaugeName);
                LinearGauge.DangerLowRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, LinearGauge.DangerLowRange.Alert.File, AlertTTS, LinearGauge.DangerLowRange.Alert.Pitch, LinearGauge.DangerLowRange.Alert.AudioVolume, LinearGauge.DangerLowRange.Alert.AlertCount, LinearGauge.DangerLowRange.Alert.AlertTimeout, LinearGauge.DangerLowRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
            else if (LinearGauge.DangerHighRange.Show
                    && !LinearGauge.DangerHighRange.Shown
                    && LinearGauge.DangerHighRange.IsShowAlert
                    && EngineWarmUpTime >= LinearGauge.DangerHighRange.WarmUpTime)
            {
                LinearGauge.DangerHighRange.Shown = true;
                AlertTTS = LinearGauge.DangerHighRange.Alert.GetTTSText(TTSGaugeName);
                LinearGauge.DangerHighRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, LinearGauge.DangerHighRange.Alert.File, AlertTTS, LinearGauge.DangerHighRange.Alert.Pitch, LinearGauge.DangerHighRange.Alert.AudioVolume, LinearGauge.DangerHighRange.Alert.AlertCount, LinearGauge.DangerHighRange.Alert.AlertTimeout, LinearGauge.DangerHighRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
            else if (LinearGauge.WarningLowRange.Show
                    && !LinearGauge.WarningLowRange.Shown
                    && LinearGauge.WarningLowRange.IsShowAlert
                    && EngineWarmUpTime >= LinearGauge.WarningLowRange.WarmUpTime)
            {
                LinearGauge.WarningLowRange.Shown = true;
                AlertTTS = LinearGauge.WarningLowRange.Alert.GetTTSText(TTSGaugeName);
                LinearGauge.WarningLowRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, LinearGauge.WarningLowRange.Alert.File, AlertTTS, LinearGauge.WarningLowRange.Alert.Pitch, LinearGauge.WarningLowRange.Alert.AudioVolume, LinearGauge.WarningLowRange.Alert.AlertCount, LinearGauge.WarningLowRange.Alert.AlertTimeout, LinearGauge.WarningLowRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
            else if (LinearGauge.WarningHighRange.Show
                    && !LinearGauge.WarningHighRange.Shown
                    && LinearGauge.WarningHighRange.IsShowAlert
                    && EngineWarmUpTime >= LinearGauge.WarningHighRange.WarmUpTime)
            {
                LinearGauge.WarningHighRange.Shown = true;
                AlertTTS = LinearGauge.WarningHighRange.Alert.GetTTSText(TTSGaugeName);
                LinearGauge.WarningHighRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, LinearGauge.WarningHighRange.Alert.File, AlertTTS, LinearGauge.WarningHighRange.Alert.Pitch, LinearGauge.WarningHighRange.Alert.AudioVolume, LinearGauge.WarningHighRange.Alert.AlertCount, LinearGauge.WarningHighRange.Alert.AlertTimeout, LinearGauge.WarningHighRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
        }
    }
}
