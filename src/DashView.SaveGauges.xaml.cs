/*
 * Checks a circular gauge's four alert ranges and raises a notification plus a yes/no alert for
 * the first one that is due. It also copies the live state of each on-screen gauge back into the
 * App.VehicleDash parameter lists and saves them, and reacts to gauge size changes by recording
 * rounded sizes and pinning absolute layout bounds. The page-wide flags DashUpdated, GaugesUpdated
 * and GaugesUpdatedInternal link these parts: alerts and size handlers set them, and SaveDash
 * reads them. SaveDash then calls SaveAbsoluteGauges or SaveStackedGauges, which feed the
 * SaveGauge overloads, before clearing the flags and awaiting App.VehicleDash.Save. Layout changes
 * go through ForceLayout, which moves itself onto the main thread.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class DashView : AsyncBasePage
    {
        /// <summary>
        /// Raises at most one alert per call, checking danger low, danger high, warning low, then
        /// warning high. A range qualifies only if Show and IsShowAlert are set, Shown is not, and
        /// the warm-up value has reached the range's WarmUpTime. The prompt's result is written
        /// back into Show, so a false result stops that range from qualifying again.
        /// </summary>
        private async Task CheckCircularGaugeRanges(BfCircularGauge CircularGauge)
        {
            // The page's IsInitialStartup member is passed in, and any failed guard in IsOkToAlert
            // ends the check without touching a range.
            if (!IsOkToAlert(IsInitialStartup)) return;

            // Recomputed on every call from the vehicle's EngineStartTime and compared against
            // each range's WarmUpTime below. For example, a TimeDiff of 45000 gives 45, which
            // passes a WarmUpTime of 30 but not one of 60.
            EngineWarmUpTime = Helper.TimeDiff(App.Vehicle.EngineStartTime) / 1000;

            string GaugeName = CircularGauge.DisplayName;

            if (CircularGauge.DangerLowRange.Show && !CircularGauge.DangerLowRange.Shown && CircularGauge.DangerLowRange.IsShowAlert && EngineWarmUpTime >= CircularGauge.DangerLowRange.WarmUpTime)
            {
                // Shown is set before the await, so a call arriving while this alert is still open
                // sees the range as already shown and does not stack a second alert for it.
                CircularGauge.DangerLowRange.Shown = true;
                AlertTTS = CircularGauge.DangerLowRange.Alert.GetTTSText(TTSGaugeName);
                CircularGauge.DangerLowRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, CircularGauge.DangerLowRange.Alert.File, AlertTTS, CircularGauge.DangerLowRange.Alert.Pitch, CircularGauge.DangerLowRange.Alert.AudioVolume, CircularGauge.DangerLowRange.Alert.AlertCount, CircularGauge.DangerLowRange.Alert.AlertTimeout, CircularGauge.DangerLowRange.Alert.TTSVolume);
                // Marks the gauges dirty so the next SaveDash persists the new Shown flag, which
                // SaveGauge copies into the saved parameters.
                GaugesUpdated = true;
                // Returning here keeps danger ranges ahead of warning ranges; a lower-priority
                // range can only fire on a later call.
                return;
            }

            if (CircularGauge.DangerHighRange.Show && !CircularGauge.DangerHighRange.Shown && CircularGauge.DangerHighRange.IsShowAlert && EngineWarmUpTime >= CircularGauge.DangerHighRange.WarmUpTime)
            {
                CircularGauge.DangerHighRange.Shown = true;
                AlertTTS = CircularGauge.DangerHighRange.Alert.GetTTSText(TTSGaugeName);
                CircularGauge.DangerHighRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Danger, CircularGauge.DangerHighRange.Alert.File, AlertTTS, CircularGauge.DangerHighRange.Alert.Pitch, CircularGauge.DangerHighRange.Alert.AudioVolume, CircularGauge.DangerHighRange.Alert.AlertCount, CircularGauge.DangerHighRange.Alert.AlertTimeout, CircularGauge.DangerHighRange.Alert.TTSVolume);
                GaugesUpdated = true;
                return;
            }

            if (CircularGauge.WarningLowRange.Show && !CircularGauge.WarningLowRange.Shown && CircularGauge.WarningLowRange.IsShowAlert && EngineWarmUpTime >= CircularGauge.WarningLowRange.WarmUpTime)
            {
                CircularGauge.WarningLowRange.Shown = true;
                AlertTTS = CircularGauge.WarningLowRange.Alert.GetTTSText(TTSGaugeName);
                CircularGauge.WarningLowRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, CircularGauge.WarningLowRange.Alert.File, AlertTTS, CircularGauge.WarningLowRange.Alert.Pitch, CircularGauge.WarningLowRange.Alert.AudioVolume, CircularGauge.WarningLowRange.Alert.AlertCount, CircularGauge.WarningLowRange.Alert.AlertTimeout, CircularGauge.WarningLowRange.Alert.TTSVolume);
                GaugesUpdated = true;
                return;
            }

            // This is the last range in the order, so no early return is needed after it.
            if (CircularGauge.WarningHighRange.Show && !CircularGauge.WarningHighRange.Shown && CircularGauge.WarningHighRange.IsShowAlert && EngineWarmUpTime >= CircularGauge.WarningHighRange.WarmUpTime)
            {
                CircularGauge.WarningHighRange.Shown = true;
                AlertTTS = CircularGauge.WarningHighRange.Alert.GetTTSText(TTSGaugeName);
                CircularGauge.WarningHighRange.Show = await ShowRangeAlert(GaugeName, Language.Base.Gauges_Common_Warning, CircularGauge.WarningHighRange.Alert.File, AlertTTS, CircularGauge.WarningHighRange.Alert.Pitch, CircularGauge.WarningHighRange.Alert.AudioVolume, CircularGauge.WarningHighRange.Alert.AlertCount, CircularGauge.WarningHighRange.Alert.AlertTimeout, CircularGauge.WarningHighRange.Alert.TTSVolume);
                GaugesUpdated = true;
            }
        }

        /// <summary>
        /// Shared by the range alerts. It builds the title as gauge name, dash, range label: a
        /// gauge named Oil with the danger label gives "Oil - " followed by that label. It then
        /// posts a device notification and awaits the Alerts yes/no prompt with the range's sound
        /// file, volumes, TTS text, pitch, repeat count and timeout, returning the prompt's result.
        /// </summary>
        private async Task<bool> ShowRangeAlert(string GaugeName, string RangeAlert, string AlertFile, string AlertTTS, float AlertPitch, float AlertVolume, int AlertCount, int AlertTimeout, float TTSVolume)
        {
            // This assigns rather than combines. In the background it clears any pending internal
            // change flag; in the foreground it sets the flag, so the next SaveDash writes the
            // gauges.
            GaugesUpdatedInternal = App.IsForeground;

            string Title = $"{GaugeName} - {RangeAlert}";
            // The #GaugeName# and #Range# placeholders in the localized template are replaced with
            // the two arguments.
            string AlertText = Language.Base.Dash_View_RangeAlert.Replace("#GaugeName#", GaugeName).Replace("#Range#", RangeAlert);
            // The notification is posted before the continue text is appended, so only the
            // on-screen alert carries that prompt.
            DalleLor.DeviceHelper.ShowNotification(Title, AlertText);
            AlertText += Language.Base.Dash_View_AlertContinue;

            var AlertsManager = new Alerts(this);
            return await AlertsManager.ShowConfirmAlertYesNo(Title, AlertText, AlertCount, AlertTimeout, AlertFile, AlertVolume, AlertTTS, AlertPitch, TTSVolume);
        }

        /// <summary>
        /// General variant with no sound file or TTS, and it sets GaugesUpdatedInternal the same
        /// way as ShowRangeAlert. The notification gets the bare text, while the alert text gains
        /// the tap-for-more-info and continue suffixes; AlertTimeout defaults to 0.
        /// </summary>
        private async Task<bool> ShowAlert(string AlertTitle, string AlertText, int PlayAlertCount, int AlertTimeout = 0)
        {
            GaugesUpdatedInternal = App.IsForeground;
            DalleLor.DeviceHelper.ShowNotification(AlertTitle, AlertText);
            AlertText += Language.Base.Gauges_View_TapMoreInfo;
            AlertText += Language.Base.Dash_View_AlertContinue;

            var AlertsManager = new Alerts(this);
            return await AlertsManager.ShowConfirmAlertYesNo(AlertTitle, AlertText, PlayAlertCount, AlertTimeout);
        }

        /// <summary>
        /// Every guard that fails returns false. The parameter hides the page member of the same
        /// name, so callers decide which startup value is checked.
        /// </summary>
        private bool IsOkToAlert(bool IsInitialStartup)
        {
            if (IsExiting)
            {
                return false;
            }

            if (!IsPageLoaded)
            {
                return false;
            }

            // A pending screenshot blocks alerts the same way as initial startup.
            if (IsInitialStartup || TakeScreenShot)
            {
                return false;
            }

            // Demo mode skips the checks that depend on live data (page loading, data retrieval,
            // authentication and key-off). Alerts there can fire once the page is loaded and is
            // not exiting, starting up or taking a screenshot.
            if (!App.IsDemoMode)
            {
                if (IsLoadingPage)
                {
                    return false;
                }

                if (!IsRetrievedData)
                {
                    return false;
                }

                if (!App.IsAuthenticated)
                {
                    return false;
                }

                if (App.Vehicle.IsKeyOff)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Persists the dash only when one of the three flags is set. DashUpdated covers the dash's
        /// stored size. GaugesUpdated is set by alerts and map zoom changes. GaugesUpdatedInternal
        /// is set by the SizeChanged handlers and the alert helpers. Either gauge flag triggers a
        /// full pass over the on-screen gauges before the save.
        /// </summary>
        private async Task SaveDash()
        {
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                // A stored Width or Height that differs from the layout's current size marks the
                // dash itself dirty.
                if (App.VehicleDash.Data.Width != GaugesAbsoluteLayout.Width || App.VehicleDash.Data.Height != GaugesAbsoluteLayout.Height) DashUpdated = true;
                // A map whose live ZoomLevel differs from the gauge's MapZoomLevel forces a gauge
                // save; SaveGauge for a text gauge with IsMapGauge then copies the live zoom.
                if (MapGauge is not null && MapGauge.DashMap is not null && (MapGauge.MapZoomLevel != MapGauge.DashMap.ZoomLevel)) GaugesUpdated = true;
            }

            if (!DashUpdated && !GaugesUpdated && !GaugesUpdatedInternal) return;

            // UpdateAutoSaveDash follows GaugesUpdated only, so a save triggered just by
            // GaugesUpdatedInternal or DashUpdated runs with it false.
            UpdateAutoSaveDash = GaugesUpdated;
            if (GaugesUpdated || GaugesUpdatedInternal)
            {
                if (App.VehicleDash.Data.IsAbsoluteLayout)
                {
                    SaveAbsoluteGauges();
                }
                else
                {
                    SaveStackedGauges();
                }
            }

            // Stored after the gauge pass, so on the next call the size comparison above sees this
            // size as current.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                App.VehicleDash.Data.Width = GaugesAbsoluteLayout.Width;
                App.VehicleDash.Data.Height = GaugesAbsoluteLayout.Height;
            }

            // Flags are cleared before the awaited save, so any flag set while the save is in
            // progress stays set for the next SaveDash call.
            DashUpdated = false;
            GaugesUpdated = false;
            GaugesUpdatedInternal = false;

            await App.VehicleDash.Save("Dash");
        }

        /// <summary>
        /// Walks the absolute layout's direct children and sends each text, linear or circular
        /// gauge to its SaveGauge overload; other children are ignored. The text check comes first,
        /// so a child matching more than one of these types is saved as a text gauge.
        /// </summary>
        private void SaveAbsoluteGauges()
        {
            for (int idx = 0; idx < GaugesAbsoluteLayout.Children.Count; idx++)
            {
                var element = GaugesAbsoluteLayout.Children[idx];

                if (element is BfTextGauge TextGauge)
                {
                    SaveGauge(TextGauge);
                }
                else if (element is BfLinearGauge Linear)
                {
                    // Besides saving, this branch leaves the page's LinearGauge field pointing at
                    // the last linear gauge in child order.
                    LinearGauge = Linear;
                    SaveGauge(LinearGauge);
                }
                else if (element is BfCircularGauge CircularGauge)
                {
                    SaveGauge(CircularGauge);
                }
            }
        }

        /// <summary>
        /// Each child of GaugesStackLayout is cast to StackLayout. The linear and circular gauges
        /// inside each stack get absolute coordinates computed from that stack before being saved;
        /// text gauges are not visited here.
        /// </summary>
        private void SaveStackedGauges()
        {
            for (int Stack = 0; Stack < GaugesStackLayout.Children.Count; Stack++)
            {
                StackLayout Stacks = (StackLayout)GaugesStackLayout.Children[Stack];

                for (int Child = 0; Child < Stacks.Children.Count; Child++)
                {
                    if (Stacks.Children[Child] is BfLinearGauge LinearGauge)
                    {
                        // X is the stack's own X plus the gauge's X inside it.
                        LinearGauge.AbsoluteX = Stacks.X + LinearGauge.X;
                        // Y comes from the stack's index and the gauge's own height plus 0.5, not
                        // from its laid-out Y. For Stack 2 and a height of 100, this gives 2 *
                        // 100.5 = 201.
                        LinearGauge.AbsoluteY = Stack * (LinearGauge.Height + 0.5);
                        SaveGauge(LinearGauge);
                    }
                    else if (Stacks.Children[Child] is BfCircularGauge CircularGauge)
                    {
                        CircularGauge.AbsoluteX = Stacks.X + CircularGauge.X;
                        CircularGauge.AbsoluteY = Stack * (CircularGauge.Height + 0.5);
                        SaveGauge(CircularGauge);
                    }
                }
            }
        }

        /// <summary>
        /// Copies a text gauge into App.VehicleDash.TextParameters at the gauge's Index. Sizes,
        /// positions, fonts and margins go through Math.Round, which by default rounds halves to
        /// even: 12.5 becomes 12 and 13.5 becomes 14.
        /// </summary>
        private void SaveGauge(BfTextGauge TextGauge, bool Force = false)
        {
            int idx = TextGauge.Index;

            // An Index at or beyond the list's count makes the call return without saving
            // anything.
            if (idx >= App.VehicleDash.TextParameters.Count) return;

            var TextParameter = App.VehicleDash.TextParameters[idx];

            // Cleared on every save, so a saved gauge is no longer marked new, grid-sized or due
            // for a backdrop resize.
            TextParameter.IsNew = false;
            TextParameter.SizeToGrid = false;
            TextParameter.IsResizeBackDrop = false;

            TextParameter.GaugePercent = Math.Round(TextGauge.GaugePercent);
            TextParameter.GaugeWidth = Helper.AutoSizeToZero(TextGauge.GaugeWidth);
            TextParameter.GaugeHeight = Helper.AutoSizeToZero(TextGauge.GaugeHeight);

            TextParameter.ActualWidth = Math.Round(TextGauge.ActualWidth);
            TextParameter.ActualHeight = Math.Round(TextGauge.ActualHeight);

            // This is equivalent to not (IsLocked and IsNextPrev): the previously saved position
            // is kept only when the gauge is both locked and IsNextPrev.
            if (!TextGauge.IsLocked || !TextGauge.IsNextPrev)
            {
                TextParameter.AbsoluteX = Math.Round(TextGauge.AbsoluteX);
                TextParameter.AbsoluteY = Math.Round(TextGauge.AbsoluteY);
            }

            TextParameter.NameFontSize = Math.Round(TextGauge.NameFontSize);
            TextParameter.ValueFontSize = Math.Round(TextGauge.ValueFontSize);

            TextParameter.MarginTop = Math.Round(TextGauge.MarginTop);
            TextParameter.MarginBottom = Math.Round(TextGauge.MarginBottom);
            TextParameter.MarginLeft = Math.Round(TextGauge.MarginLeft);
            TextParameter.MarginRight = Math.Round(TextGauge.MarginRight);
            TextParameter.MarginMiddle = Math.Round(TextGauge.MarginMiddle);

            // Shown flags are copied so that ranges already alerted stay marked in the saved
            // parameters.
            TextParameter.WarningLowRange.Shown = TextGauge.WarningLowRange.Shown;
            TextParameter.WarningHighRange.Shown = TextGauge.WarningHighRange.Shown;
            TextParameter.DangerLowRange.Shown = TextGauge.DangerLowRange.Shown;
            TextParameter.DangerHighRange.Shown = TextGauge.DangerHighRange.Shown;

            // Counter and trip values are written only outside demo mode. The counter branch takes
            // precedence over the trip branch, and IsMilesCounter decides whether Value goes to
            // MilesCounter or HoursCounter.
            if (!App.IsDemoMode)
            {
                if (TextGauge.IsCounterGauge)
                {
                    if (TextGauge.IsMilesCounter)
                    {
                        TextParameter.MilesCounter = TextGauge.Value;
                        TextParameter.MilesCounterOdometer = TextGauge.MilesCounterOdometer;
                    }
                    else
                    {
                        TextParameter.HoursCounter = TextGauge.Value;
                        TextParameter.HoursCounterTotalHours = TextGauge.HoursCounterTotalHours;
                    }
                }
                else if (TextGauge.IsTripMeter)
                {
                    TextParameter.TripMeterSetDistance = TextGauge.TripMeterSetDistance;
                    TextParameter.TripMeterSetFuelUsed = TextGauge.TripMeterSetFuelUsed;
                }
            }

            // The zoom is read from the page's MapGauge field, not from this text gauge, and is
            // copied only when its DashMap exists.
            if (TextGauge.IsMapGauge && (MapGauge.DashMap is not null))
            {
                TextParameter.MapZoomLevel = MapGauge.DashMap.ZoomLevel;
            }
        }

        /// <summary>
        /// Linear counterpart of the text overload: it indexes GaugeParameters by the gauge's Index
        /// and also clears SizeToGrid.
        /// </summary>
        private void SaveGauge(BfLinearGauge LinearGauge)
        {
            int idx = LinearGauge.Index;

            var GaugeParameter = App.VehicleDash.GaugeParameters[idx];

            GaugeParameter.IsNew = false;
            GaugeParameter.SizeToGrid = false;

            GaugeParameter.GaugePercent = Math.Round(LinearGauge.GaugePercent);
            GaugeParameter.GaugeWidth = Helper.AutoSizeToZero(LinearGauge.GaugeWidth);
            GaugeParameter.GaugeHeight = Helper.AutoSizeToZero(LinearGauge.GaugeHeight);
            GaugeParameter.ActualWidth = Math.Round(LinearGauge.ActualWidth);
            GaugeParameter.ActualHeight = Math.Round(LinearGauge.ActualHeight);

            // In absolute layout the saved position subtracts the gauge's OffsetX/OffsetY, so
            // AbsoluteX 120.4 with OffsetX 10 saves 110. In stacked layout AbsoluteX/Y were just
            // computed by SaveStackedGauges and are saved rounded as they are.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                GaugeParameter.AbsoluteX = Math.Round(LinearGauge.AbsoluteX - LinearGauge.OffsetX);
                GaugeParameter.AbsoluteY = Math.Round(LinearGauge.AbsoluteY - LinearGauge.OffsetY);
            }
            else
            {
                GaugeParameter.AbsoluteX = Math.Round(LinearGauge.AbsoluteX);
                GaugeParameter.AbsoluteY = Math.Round(LinearGauge.AbsoluteY);
            }

            GaugeParameter.NameFontSize = Math.Round(LinearGauge.NameFontSize);
            GaugeParameter.ValueFontSize = Math.Round(LinearGauge.ValueFontSize);

            GaugeParameter.MarginTop = Math.Round(LinearGauge.MarginTop);
            GaugeParameter.MarginBottom = Math.Round(LinearGauge.MarginBottom);
            GaugeParameter.MarginLeft = Math.Round(LinearGauge.MarginLeft);
            GaugeParameter.MarginRight = Math.Round(LinearGauge.MarginRight);
            GaugeParameter.MarginMiddle = Math.Round(LinearGauge.MarginMiddle);

            GaugeParameter.WarningLowRange.Shown = LinearGauge.WarningLowRange.Shown;
            GaugeParameter.WarningHighRange.Shown = LinearGauge.WarningHighRange.Shown;
            GaugeParameter.DangerLowRange.Shown = LinearGauge.DangerLowRange.Shown;
            GaugeParameter.DangerHighRange.Shown = LinearGauge.DangerHighRange.Shown;

            // Unlike the text overload, the counter flags are read from the saved parameter rather
            // than from the gauge.
            if (!App.IsDemoMode && GaugeParameter.IsCounterGauge)
            {
                if (GaugeParameter.IsMilesCounter)
                {
                    GaugeParameter.MilesCounter = LinearGauge.Value;
                    GaugeParameter.MilesCounterOdometer = LinearGauge.MilesCounterOdometer;
                }
                else
                {
                    GaugeParameter.HoursCounter = LinearGauge.Value;
                    GaugeParameter.HoursCounterTotalHours = LinearGauge.HoursCounterTotalHours;
                }
            }
        }

        /// <summary>
        /// Circular counterpart: it clears only IsNew, leaves SizeToGrid alone, and saves
        /// AbsoluteX/Y without subtracting any offset in either layout.
        /// </summary>
        private void SaveGauge(BfCircularGauge CircularGauge)
        {
            int idx = CircularGauge.Index;

            var GaugeParameter = App.VehicleDash.GaugeParameters[idx];

            GaugeParameter.IsNew = false;

            GaugeParameter.GaugePercent = Math.Round(CircularGauge.GaugePercent);
            GaugeParameter.GaugeWidth = Helper.AutoSizeToZero(CircularGauge.GaugeWidth);
            GaugeParameter.GaugeHeight = Helper.AutoSizeToZero(CircularGauge.GaugeHeight);
            GaugeParameter.ActualWidth = Math.Round(CircularGauge.ActualWidth);
            GaugeParameter.ActualHeight = Math.Round(CircularGauge.ActualHeight);
            GaugeParameter.AbsoluteX = Math.Round(CircularGauge.AbsoluteX);
            GaugeParameter.AbsoluteY = Math.Round(CircularGauge.AbsoluteY);

            GaugeParameter.NameFontSize = Math.Round(CircularGauge.NameFontSize);
            GaugeParameter.ValueFontSize = Math.Round(CircularGauge.ValueFontSize);

            GaugeParameter.MarginTop = Math.Round(CircularGauge.MarginTop);
            GaugeParameter.MarginBottom = Math.Round(CircularGauge.MarginBottom);
            GaugeParameter.MarginLeft = Math.Round(CircularGauge.MarginLeft);
            GaugeParameter.MarginRight = Math.Round(CircularGauge.MarginRight);
            GaugeParameter.MarginMiddle = Math.Round(CircularGauge.MarginMiddle);

            GaugeParameter.WarningLowRange.Shown = CircularGauge.WarningLowRange.Shown;
            GaugeParameter.WarningHighRange.Shown = CircularGauge.WarningHighRange.Shown;
            GaugeParameter.DangerLowRange.Shown = CircularGauge.DangerLowRange.Shown;
            GaugeParameter.DangerHighRange.Shown = CircularGauge.DangerHighRange.Shown;

            if (!App.IsDemoMode && GaugeParameter.IsCounterGauge)
            {
                if (GaugeParameter.IsMilesCounter)
                {
                    GaugeParameter.MilesCounter = CircularGauge.Value;
                    GaugeParameter.MilesCounterOdometer = CircularGauge.MilesCounterOdometer;
                }
                else
                {
                    GaugeParameter.HoursCounter = CircularGauge.Value;
                    GaugeParameter.HoursCounterTotalHours = CircularGauge.HoursCounterTotalHours;
                }
            }
        }

        /// <summary>
        /// Runs on each size change of a text gauge. It records the rounded-up size as
        /// ActualWidth/ActualHeight and re-pins the gauge's layout bounds. A backdrop gauge's image
        /// is grown to the layout height, and the gauge is finally sized to the grid when
        /// IsResizingToGridFonts is set.
        /// </summary>
        private async void TextGauge_SizeChanged(object sender, EventArgs e)
        {
            BfTextGauge TextGauge = (BfTextGauge)sender;

            // Xamarin.Forms reports a size of -1 before a view is laid out, so negative sizes are
            // ignored.
            if (TextGauge.Width < 0 || TextGauge.Height < 0) return;

            // Both flags are set before the early returns below, so they stay set even when sizing
            // is skipped.
            IsPageLoading = true;

            TextGauge.IsRendering = true;

            if (App.IsAuthenticated)
            {
                // While authenticated, a gauge with no recorded width whose value label still
                // shows the NotAvailable setting is left unsized until a later size change.
                if (TextGauge.ActualWidth == 0 && TextGauge.ValueLabel is not null && TextGauge.ValueLabel.Text == App.Settings.Data.NotAvailable)
                {
                    return;
                }
            }

            double Width = Helper.RoundUp(TextGauge.Width);
            double Height = Helper.RoundUp(TextGauge.Height);
            TextGauge.WidthRequest = Helper.RoundUp(TextGauge.WidthRequest);
            TextGauge.HeightRequest = Helper.RoundUp(TextGauge.HeightRequest);

            // A change from the stored ActualWidth/ActualHeight sets GaugesUpdatedInternal, so the
            // next SaveDash writes the new size.
            if (TextGauge.ActualWidth != Width)
            {
                TextGauge.ActualWidth = Width;
                GaugesUpdatedInternal = true;
            }

            if (TextGauge.ActualHeight != Height)
            {
                TextGauge.ActualHeight = Height;
                GaugesUpdatedInternal = true;
            }

            // GaugesUpdatedInternal is page-wide, so a change still pending from another gauge or
            // from an alert also triggers this layout pass.
            if (GaugesUpdatedInternal) ForceLayout(TextGauge, TextGauge.ActualWidth, TextGauge.ActualHeight);

            if (TextGauge.IsBackDrop)
            {
                // Backdrop growth is skipped during an auto-resize or while IsResizeBackDrop is
                // set; SaveGauge clears the latter.
                if (IsAutoResizing || TextGauge.IsResizeBackDrop) return;

                // The image only grows: it is stretched to GaugesAbsoluteLayoutHeight when that is
                // taller than its current HeightRequest, and never shrunk.
                if (TextGauge.BackgroundImage is not null && GaugesAbsoluteLayoutHeight > TextGauge.BackgroundImage.HeightRequest)
                {
                    TextGauge.BackgroundImage.HeightRequest = GaugesAbsoluteLayoutHeight;

                    TextGauge.GaugeHeight = TextGauge.BackgroundImage.HeightRequest;
                    TextGauge.ActualHeight = TextGauge.GaugeHeight;

                    // ImageResized receives GaugeWidth, GaugeHeight and GaugePercent by ref, and
                    // the values it leaves there become the actual size. A false result stops
                    // before anything is stored or laid out.
                    if (!TextGauge.ImageResized(this, TextGauge.ActualWidth, TextGauge.ActualHeight, ref TextGauge.GaugeWidth, ref TextGauge.GaugeHeight, ref TextGauge.GaugePercent)) return;

                    TextGauge.ActualWidth = TextGauge.GaugeWidth;
                    TextGauge.ActualHeight = TextGauge.GaugeHeight;

                    // The parameter is found by TextType, taking the first match in list order.
                    // Its sizes are written straight into TextParameters rather than waiting for
                    // SaveDash.
                    int idx = 0;

                    foreach (var TextParameter in App.VehicleDash.TextParameters)
                    {
                        if (TextParameter.TextType == TextGauge.TextType) break;
                        idx++;
                    }

                    App.VehicleDash.TextParameters[idx].GaugeWidth = Math.Round(TextGauge.GaugeWidth);
                    App.VehicleDash.TextParameters[idx].GaugeHeight = Math.Round(TextGauge.GaugeHeight);

                    App.VehicleDash.TextParameters[idx].ActualWidth = Math.Round(TextGauge.ActualWidth);
                    App.VehicleDash.TextParameters[idx].ActualHeight = Math.Round(TextGauge.ActualHeight);

                    TextGauge.DataBorderLayout.WidthRequest = TextGauge.ActualWidth;
                    TextGauge.DataBorderLayout.HeightRequest = TextGauge.ActualHeight;

                    ForceLayout(TextGauge, TextGauge.ActualWidth, TextGauge.ActualHeight);

                    GaugesUpdatedInternal = true;
                }
            }

            // Grid sizing uses the final actual size, so it runs after any backdrop change above.
            if (IsResizingToGridFonts) await SizeGaugeToGrid(TextGauge, TextGauge.ActualWidth, TextGauge.ActualHeight);
        }

        /// <summary>
        /// Size changes within 4 units of the stored size count as no change, and simple dashes
        /// only record position. Otherwise the stored size is updated, or the requests are pinned
        /// back to it.
        /// </summary>
        private async void LinearGauge_SizeChanged(object sender, EventArgs e)
        {
            BfLinearGauge LinearGauge = (BfLinearGauge)sender;

            if (LinearGauge.Width < 0) return;

            IsPageLoading = true;

            // Example for the snap below: with ActualWidth 200, a rounded-up width of 203 is
            // within 4 and reverts to 200, while 204 is taken as a new width.
            double Width = Helper.RoundUp(LinearGauge.Width);
            double Height = Helper.RoundUp(LinearGauge.Height);
            LinearGauge.WidthRequest = Helper.RoundUp(LinearGauge.WidthRequest);
            LinearGauge.HeightRequest = Helper.RoundUp(LinearGauge.HeightRequest);

            // if close to full gauge width just set it
            if (Math.Abs(Width - LinearGauge.ActualWidth) < 4) Width = LinearGauge.ActualWidth;
            if (Math.Abs(Height - LinearGauge.ActualHeight) < 4) Height = LinearGauge.ActualHeight;

            // A simple dash records the laid-out X/Y as AbsoluteX/Y and marks the gauges dirty on
            // every size change. It skips size tracking, CalculateBottomRight and grid sizing.
            if (App.VehicleDash.Data.IsSimpleDash)
            {
                LinearGauge.AbsoluteX = Math.Round(LinearGauge.X);
                LinearGauge.AbsoluteY = Math.Round(LinearGauge.Y);
                GaugesUpdatedInternal = true;
                return;
            }

            if (LinearGauge.ActualWidth != Width)
            {
                LinearGauge.ActualWidth = Width;
                GaugesUpdatedInternal = true;
            }
            else
            {
                // An unchanged width pins WidthRequest back to the stored width, replacing the
                // rounded-up request set above; height is handled the same way below.
                LinearGauge.WidthRequest = LinearGauge.ActualWidth;
            }

            if (LinearGauge.ActualHeight != Height)
            {
                LinearGauge.ActualHeight = Height;
                GaugesUpdatedInternal = true;
            }
            else
            {
                LinearGauge.HeightRequest = LinearGauge.ActualHeight;
            }

            // CalculateBottomRight runs after the stored size is settled, on every size change
            // outside a simple dash.
            CalculateBottomRight();

            if (IsResizingToGridFonts) await SizeGaugeToGrid(LinearGauge, LinearGauge.ActualWidth, LinearGauge.ActualHeight);
        }

        /// <summary>
        /// The circular gauge is kept square: height always follows the rounded-up width, and
        /// HeightRequest follows WidthRequest. The same 4-unit snap and simple-dash shortcut apply.
        /// </summary>
        private async void CircularGauge_SizeChanged(object sender, EventArgs e)
        {
            BfCircularGauge CircularGauge = (BfCircularGauge)sender;

            if (CircularGauge.Width < 0) return;

            IsPageLoading = true;

            double Width = Helper.RoundUp(CircularGauge.Width);
            double Height = Width;
            CircularGauge.WidthRequest = Helper.RoundUp(CircularGauge.WidthRequest);
            CircularGauge.HeightRequest = CircularGauge.WidthRequest;

            // if close to full gauge width just set it
            if (Math.Abs(Width - CircularGauge.ActualWidth) < 4)
            {
                Width = CircularGauge.ActualWidth;
                Height = Width;
            }

            if (App.VehicleDash.Data.IsSimpleDash)
            {
                CircularGauge.AbsoluteX = Math.Round(CircularGauge.X);
                CircularGauge.AbsoluteY = Math.Round(CircularGauge.Y);
                GaugesUpdatedInternal = true;
                return;
            }

            // Height is tracked only through the width. A width change updates both, and otherwise
            // both requests are pinned to the stored size.
            if (CircularGauge.ActualWidth != Width)
            {
                CircularGauge.ActualWidth = Width;
                CircularGauge.ActualHeight = Height;
                GaugesUpdatedInternal = true;
            }
            else
            {
                CircularGauge.WidthRequest = CircularGauge.ActualWidth;
                CircularGauge.HeightRequest = CircularGauge.ActualHeight;
            }

            if (IsResizingToGridFonts) await SizeGaugeToGrid(CircularGauge, CircularGauge.ActualWidth, CircularGauge.ActualHeight);
        }

        /// <summary>
        /// Picks the target size, with a positive GaugeWidth/GaugeHeight taking precedence over the
        /// passed request. It calls the general overload only when the rounded target bounds differ
        /// from the current ones.
        /// </summary>
        private void ForceLayout(BfTextGauge TextGauge, double WidthRequest = -1, double HeightRequest = -1)
        {
            // Off the main thread the call re-queues itself with the same arguments and returns at
            // once, so the layout happens later rather than before this returns.
            if (!MainThread.IsMainThread)
            {
                MainThread.BeginInvokeOnMainThread(() => ForceLayout(TextGauge, WidthRequest, HeightRequest));
                return;
            }

            if (TextGauge.GaugeWidth > 0)
            {
                TextGauge.WidthRequest = TextGauge.GaugeWidth;
            }
            else
            {
                TextGauge.WidthRequest = WidthRequest;
            }

            if (TextGauge.GaugeHeight > 0)
            {
                TextGauge.HeightRequest = TextGauge.GaugeHeight;
            }
            else
            {
                TextGauge.HeightRequest = HeightRequest;
            }

            // A zero request becomes -1, which Xamarin.Forms treats as no size request, letting
            // the gauge size itself.
            if (TextGauge.WidthRequest == 0)
            {
                TextGauge.WidthRequest = -1;
            }

            if (TextGauge.HeightRequest == 0)
            {
                TextGauge.HeightRequest = -1;
            }

            // Both rectangles are rounded, so sub-unit differences such as X 10.2 against a target
            // of 10.4 both round to 10 and count as unchanged.
            double CurX = Math.Round(TextGauge.Bounds.X);
            double CurY = Math.Round(TextGauge.Bounds.Y);
            double CurWidth = Math.Round(TextGauge.Bounds.Width);
            double CurHeight = Math.Round(TextGauge.Bounds.Height);

            Rectangle CurRect = new Rectangle(CurX, CurY, CurWidth, CurHeight);

            // The target position adds the app's full-screen offsets to the gauge's stored
            // AbsoluteX/Y.
            double NewX = Math.Round(TextGauge.AbsoluteX + App.FullScreenOffsetX);
            double NewY = Math.Round(TextGauge.AbsoluteY + App.FullScreenOffsetY);
            double NewWidth = Math.Round(TextGauge.WidthRequest);
            double NewHeight = Math.Round(TextGauge.HeightRequest);

            Rectangle NewRect = new Rectangle(NewX, NewY, NewWidth, NewHeight);

            bool Changed = CurRect != NewRect;
            if (!Changed) return;

            ForceLayout(TextGauge, TextGauge.WidthRequest, TextGauge.HeightRequest, TextGauge.AbsoluteX + App.FullScreenOffsetX, TextGauge.AbsoluteY + App.FullScreenOffsetY);
        }

        /// <summary>
        /// Pins a gauge to explicit absolute bounds on the main thread. Translation is reset first
        /// so it does not add to the new position. Layout flags are set to None so all four bound
        /// values are absolute units rather than proportions.
        /// </summary>
        private void ForceLayout(View Gauge, double WidthRequest, double HeightRequest, double AbsoluteX, double AbsoluteY, double SnapToGridX = 0, double SnapToGridY = 0)
        {
            if (!MainThread.IsMainThread)
            {
                MainThread.BeginInvokeOnMainThread(() => ForceLayout(Gauge, WidthRequest, HeightRequest, AbsoluteX, AbsoluteY, SnapToGridX, SnapToGridY));
                return;
            }

            Gauge.TranslationX = Gauge.TranslationY = 0;
            Gauge.WidthRequest = WidthRequest;
            Gauge.HeightRequest = HeightRequest;

            AbsoluteLayout.SetLayoutFlags(Gauge, AbsoluteLayoutFlags.None);

            double NewWidthX = Math.Round(AbsoluteX + SnapToGridX);
            double NewWidthY = Math.Round(AbsoluteY + SnapToGridY);
            double NewWidthWidth = Math.Round(WidthRequest);
            double NewWidthHeight = Math.Round(HeightRequest);

            Rectangle NewWidthRect = new Rectangle(NewWidthX, NewWidthY, NewWidthWidth, NewWidthHeight);

            // With a positive snap offset, bounds including it are applied first. The call below
            // always applies the bounds at AbsoluteX/AbsoluteY without the offset, and those are
            // the bounds the gauge keeps.
            if (SnapToGridX > 0 || SnapToGridY > 0)
            {
                AbsoluteLayout.SetLayoutBounds(Gauge, NewWidthRect);
            }

            double NewHeightX = Math.Round(AbsoluteX);
            double NewHeightY = Math.Round(AbsoluteY);
            double NewHeightWidth = Math.Round(WidthRequest);
            double NewHeightHeight = Math.Round(HeightRequest);

            Rectangle NewHeightRect = new Rectangle(NewHeightX, NewHeightY, NewHeightWidth, NewHeightHeight);

            AbsoluteLayout.SetLayoutBounds(Gauge, NewHeightRect);
        }
    }
}
