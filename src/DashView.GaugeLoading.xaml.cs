/*
 * Builds the dashboard's gauge controls from saved parameter records and configures them on the
 * DashView page. LoadTextGauge copies a TextParameter into a new BfTextGauge, replaces marker
 * sizes, and sets page-wide flags that record which kinds of gauges are present. It then builds
 * the gauge, attaches tap and pan gestures, checks its position and adds it to
 * GaugesAbsoluteLayout. LoadLinearGauge does the same for a BfLinearGauge from a GaugeParameter:
 * it copies settings, builds the gauge, applies offsets and filler counts, and wires gestures.
 * Both methods store the new gauge in a page field that each call overwrites, and most presence
 * flags are only ever set to true, so they add up across a batch of loads.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Syncfusion.SfGauge.XForms;

namespace FennoVan
{
    public partial class DashView : AsyncBasePage
    {
        /// <summary>
        /// Fills the TextGauge field from TextParameter, awaits LoadColors and Create, and only
        /// then attaches gestures and handlers and adds the control to the layout. Index is stored
        /// on the gauge unchanged. TextParameter's AbsoluteX and AbsoluteY can be written back when
        /// the position check moves the gauge.
        /// </summary>
        async Task LoadTextGauge(BfVehicleDash.TextParameter TextParameter, int Index)
        {
            // TextGauge is a page field, not a local, so after this call it refers to the last
            // text gauge loaded; UpdateTimeGauge below receives it explicitly.
            TextGauge = new BfTextGauge();
            TextGauge.Index = Index;
            TextGauge.TextId = TextParameter.TextId;
            TextGauge.TextType = TextParameter.TextType;
            TextGauge.IsTextOnly = TextParameter.IsTextOnly;
            TextGauge.IsIconOnly = TextParameter.IsIconOnly;
            TextGauge.IsAlertIcon = TextParameter.IsAlertIcon;
            TextGauge.IsAlertGauge = TextParameter.IsAlertGauge;
            TextGauge.IsTPMSGauge = TextParameter.IsTPMSGauge;
            TextGauge.IsImageOnly = TextParameter.IsImageOnly;
            TextGauge.IsBorderOnly = TextParameter.IsBorderOnly;
            TextGauge.IsLocked = TextParameter.IsLocked;
            TextGauge.IsBehind = TextParameter.IsBehind;
            TextGauge.IsTimeGauge = TextParameter.IsTimeGauge;
            TextGauge.IsTripMeter = TextParameter.IsTripMeter;
            TextGauge.IsFullTripMeter = TextParameter.IsFullTripMeter;
            TextGauge.IsCountDown = TextParameter.IsCountDown;
            TextGauge.IsCounterGauge = TextParameter.IsCounterGauge;
            TextGauge.IsMilesCounter = TextParameter.IsMilesCounter;
            TextGauge.IsMetric = TextParameter.IsMetric;
            TextGauge.IsAdapterBuffer = TextParameter.IsAdapterBuffer;

            TextGauge.IsCompass = TextParameter.IsCompass;
            TextGauge.IsMapGauge = TextParameter.IsMapGauge;
            TextGauge.IsDirectionGauge = TextParameter.IsDirectionGauge;
            TextGauge.IsElevationGauge = TextParameter.IsElevationGauge;
            TextGauge.IsSpeedometerGauge = TextParameter.IsSpeedometerGauge;
            TextGauge.IsGPSRequired = TextParameter.IsGPSRequired;
            TextGauge.IsBackDrop = TextParameter.IsBackDrop;
            TextGauge.ImageOpacity = TextParameter.ImageOpacity;
            TextGauge.IsResizeAR = TextParameter.IsResizeAR;
            TextGauge.IsResizeBackDrop = TextParameter.IsResizeBackDrop;
            TextGauge.IsButton = TextParameter.IsButton;
            TextGauge.ButtonType = TextParameter.ButtonType;

            // This is the only place here that changes IsGaugesAllLocked, and it only clears it.
            // The flag stays true after a batch of loads only if it was true before and every
            // loaded gauge was locked.
            if (!TextGauge.IsLocked)
                IsGaugesAllLocked = false;

            TextGauge.GraphicGaugeId = TextParameter.GraphicGaugeId;
            TextGauge.GraphicGaugeType = TextParameter.GraphicGaugeType;
            // Records whether the linked graphic gauge, found by GraphicGaugeId, is also on the
            // current dash.
            TextGauge.IsGraphicGaugeInDash = App.VehicleDash.IsGraphicGaugeInDash(TextGauge.GraphicGaugeId);

            TextGauge.Name = TextParameter.Name;
            TextGauge.Decimals = TextParameter.Decimals;
            TextGauge.ShowUM = TextParameter.ShowUM;
            TextGauge.ShowName = TextParameter.ShowName;
            TextGauge.HideCruise = TextParameter.HideCruise;
            TextGauge.ShowHeading = TextParameter.ShowHeading;
            TextGauge.ShowDirection = TextParameter.ShowDirection;
            TextGauge.MapZoomLevel = TextParameter.MapZoomLevel;
            TextGauge.BorderWidth = TextParameter.BorderWidth;
            TextGauge.ShowTopBorder = TextParameter.ShowBorderTop;
            TextGauge.ShowBottomBorder = TextParameter.ShowBorderBottom;
            TextGauge.ShowLeftBorder = TextParameter.ShowBorderLeft;
            TextGauge.ShowRightBorder = TextParameter.ShowBorderRight;

            TextGauge.NameFontSize = TextParameter.NameFontSize;
            TextGauge.ValueFontSize = TextParameter.ValueFontSize;
            TextGauge.NameFontAttribute = TextParameter.NameFontAttribute;
            TextGauge.ValueFontAttribute = TextParameter.ValueFontAttribute;

            TextGauge.VerticalAlignment = TextParameter.VerticalAlignment;
            TextGauge.HorizontalAlignment = TextParameter.HorizontalAlignment;
            TextGauge.TireNo = TextParameter.TireNo;
            TextGauge.GroupNo = TextParameter.GroupNo;
            TextGauge.AbsoluteX = TextParameter.AbsoluteX;
            TextGauge.AbsoluteY = TextParameter.AbsoluteY;
            TextGauge.GaugePercent = TextParameter.GaugePercent;
            // A saved percent of 0 is treated as full size, so 0 becomes 100; any other value is
            // kept.
            if (TextGauge.GaugePercent == 0)
                TextGauge.GaugePercent = 100;

            TextGauge.GaugeWidth = TextParameter.GaugeWidth;
            // The value -999 is replaced by 0 for width, and the same is done for height just
            // below.
            if (TextGauge.GaugeWidth == -999)
                TextGauge.GaugeWidth = 0;

            TextGauge.GaugeHeight = TextParameter.GaugeHeight;
            if (TextGauge.GaugeHeight == -999)
                TextGauge.GaugeHeight = 0;

            TextGauge.StartRange = TextParameter.StartRange;
            TextGauge.EndRange = TextParameter.EndRange;
            TextGauge.GoodRange = TextParameter.GoodRange;

            // Range settings are copied into the gauge's own range objects rather than assigned,
            // and their Shown state is then overridden by the branch that follows.
            TextGauge.WarningLowRange.Copy(TextParameter.WarningLowRange);
            TextGauge.DangerLowRange.Copy(TextParameter.DangerLowRange);
            TextGauge.WarningHighRange.Copy(TextParameter.WarningHighRange);
            TextGauge.DangerHighRange.Copy(TextParameter.DangerHighRange);

            // On initial startup, or when returning from the gauge customize page, all four range
            // alerts start hidden, unless the page is reloading. In every other case the Shown
            // state saved in the parameter is kept.
            if ((IsInitialStartup == true || App.PreviousPageId == App.ClassId(App.Pages.GaugeCustomize))
                && App.IsReloadingPage == false)
            {
                TextGauge.WarningLowRange.Shown = false;
                TextGauge.DangerLowRange.Shown = false;
                TextGauge.WarningHighRange.Shown = false;
                TextGauge.DangerHighRange.Shown = false;
            }
            else
            {
                TextGauge.WarningLowRange.Shown = TextParameter.WarningLowRange.Shown;
                TextGauge.DangerLowRange.Shown = TextParameter.DangerLowRange.Shown;
                TextGauge.WarningHighRange.Shown = TextParameter.WarningHighRange.Shown;
                TextGauge.DangerHighRange.Shown = TextParameter.DangerHighRange.Shown;
            }

            // While taking a screenshot, the alert background and both alert kinds are turned off,
            // so no alert styling appears in the capture.
            if (TakeScreenShot)
            {
                TextGauge.AlertBackground = false;
                TextGauge.ShowVisibleAlert = false;
                TextGauge.ShowDrivingAlert = false;
            }
            else
            {
                TextGauge.AlertBackground = TextParameter.AlertBackground;
                TextGauge.ShowVisibleAlert = TextParameter.ShowVisibleAlert;
                TextGauge.ShowDrivingAlert = TextParameter.ShowDrivingAlert;
            }

            TextGauge.MarginLeft = TextParameter.MarginLeft;
            TextGauge.MarginRight = TextParameter.MarginRight;
            TextGauge.MarginTop = TextParameter.MarginTop;
            TextGauge.MarginMiddle = TextParameter.MarginMiddle;
            TextGauge.MarginBottom = TextParameter.MarginBottom;

            TextGauge.SnapToGrid = TextParameter.SnapToGrid;
            TextGauge.SizeToGrid = TextParameter.SizeToGrid;

            TextGauge.DayImage = TextParameter.DayImage;
            TextGauge.DayGoodImage = TextParameter.DayGoodImage;
            TextGauge.DayWarningImage = TextParameter.DayWarningImage;
            TextGauge.DayDangerImage = TextParameter.DayDangerImage;
            TextGauge.NightImage = TextParameter.NightImage;
            TextGauge.NightGoodImage = TextParameter.NightGoodImage;
            TextGauge.NightWarningImage = TextParameter.NightWarningImage;
            TextGauge.NightDangerImage = TextParameter.NightDangerImage;

            // Each text type of interest sets its own Has flag. The flags are never cleared here,
            // so one matching gauge in the batch is enough to turn one on.
            if (TextGauge.TextType == BfVehicleDash.TextTypes.Odometer)
                HasOdometerGauge = true;

            if (TextGauge.TextType == BfVehicleDash.TextTypes.FuelUsed)
                HasFuelUsedGauge = true;

            if (TextGauge.TextType == BfVehicleDash.TextTypes.TripDistance)
                HasTripDistanceGauge = true;

            if (TextGauge.TextType == BfVehicleDash.TextTypes.TripFuelUsed)
                HasTripFuelUsedGauge = true;

            if (TextGauge.IsDirectionGauge)
                HasDirectionGauge = true;

            if (TextGauge.IsElevationGauge)
                HasElevationGauge = true;

            // IsGPSRequired can also be set by the speedometer and compass branches below. Once
            // any gauge sets it to true, it stays true.
            if (TextGauge.IsGPSRequired)
                IsGPSRequired = true;

            // This is an else-if chain, so a gauge gets only the first special setup that matches.
            // For example, a gauge flagged as both speedometer and compass never sets
            // HasCompassGauge. A speedometer needs GPS only when the GPS speed setting is on.
            if (TextGauge.IsSpeedometerGauge)
            {
                if (App.Settings.Data.UseGPSSpeed)
                    IsGPSRequired = true;
            }
            else if (TextGauge.IsCompass)
            {
                // A compass reads heading from GPS when UseGPSCompass is set; otherwise
                // IsUsingCompass marks that the device compass is needed.
                HasCompassGauge = true;

                if (App.Settings.Data.UseGPSCompass)
                    IsGPSRequired = true;
                else
                    IsUsingCompass = true;
            }
            else if (TextGauge.IsTripMeter)
            {
                // Demo mode uses fixed trip distance and fuel values instead of the saved trip
                // settings.
                if (App.IsDemoMode)
                {
                    TextGauge.TripMeterSetDistance = 134308L;
                    TextGauge.TripMeterSetFuelUsed = 20973.5F;
                }
                else
                {
                    TextGauge.TripMeterSetDistance = TextParameter.TripMeterSetDistance;
                    TextGauge.TripMeterSetFuelUsed = TextParameter.TripMeterSetFuelUsed;
                }
            }
            else if (TextGauge.IsCounterGauge)
            {
                // Counter gauges are either miles counters or hours counters. Demo mode uses fixed
                // values, and otherwise the saved counter and its total are used, with the total
                // cast to float.
                if (App.IsDemoMode)
                {
                    if (TextGauge.IsMilesCounter)
                    {
                        TextGauge.Value = 2700.9199218750;
                        TextGauge.MilesCounterOdometer = 135046;
                    }
                    else
                    {
                        TextGauge.Value = 1458.3199462890625;
                        TextGauge.HoursCounterTotalHours = 72916;
                    }
                }
                else
                {
                    if (TextGauge.IsMilesCounter)
                    {
                        TextGauge.Value = TextParameter.MilesCounter;
                        TextGauge.MilesCounterOdometer = (float)TextParameter.MilesCounterOdometer;
                    }
                    else
                    {
                        TextGauge.Value = TextParameter.HoursCounter;
                        TextGauge.HoursCounterTotalHours = (float)TextParameter.HoursCounterTotalHours;
                    }
                }
            }
            else if (TextGauge.IsMapGauge)
            {
                // MapGauge keeps the map gauge for later use; if more than one is loaded, the last
                // one wins.
                HasMapGauge = true;
                MapGauge = TextGauge;

                // During auto-resizing the map gauge is unlocked, which also gives it the pan
                // gesture added further down.
                if (IsAutoResizing)
                    TextGauge.IsLocked = false;
            }
            else if (TextGauge.IsNextPrev)
            {
                // Any ButtonType other than NextPage is handled as the previous-page button. Each
                // button's position and lock state are saved in separate page fields.
                if (TextGauge.ButtonType == BfVehicleDash.ButtonTypes.NextPage)
                {
                    NextGauge = TextGauge;
                    NextAbsoluteX = NextGauge.AbsoluteX;
                    NextAbsoluteY = NextGauge.AbsoluteY;
                    IsLockedNextGauge = NextGauge.IsLocked;
                }
                else
                {
                    IsLockedPrevGauge = TextGauge.IsLocked;
                    PrevGauge = TextGauge;
                    PrevAbsoluteX = PrevGauge.AbsoluteX;
                    PrevAbsoluteY = PrevGauge.AbsoluteY;
                    IsLockedPrevGauge = PrevGauge.IsLocked;
                }
            }
            else if (TextGauge.IsBackDrop)
            {
                // A backdrop is pinned to the top-left corner with no borders and grown to at
                // least the screen size. For example, a width of 300 on a 400-wide screen becomes
                // 400, while 600 stays 600. ActualWidth and ActualHeight are set directly to the
                // result.
                TextGauge.AbsoluteX = 0;
                TextGauge.AbsoluteY = 0;
                TextGauge.ShowTopBorder = false;
                TextGauge.ShowBottomBorder = false;
                TextGauge.ShowLeftBorder = false;
                TextGauge.ShowRightBorder = false;

                if (TextGauge.GaugeWidth < App.ScreenSize.Width(this))
                    TextGauge.GaugeWidth = App.ScreenSize.Width(this);

                if (TextGauge.GaugeHeight < App.ScreenSize.Height(this))
                    TextGauge.GaugeHeight = App.ScreenSize.Height(this);

                TextGauge.ActualWidth = TextGauge.GaugeWidth;
                TextGauge.ActualHeight = TextGauge.GaugeHeight;
            }

            // Colours are loaded for day or night before Create builds the visuals. The linear
            // gauge below passes the negation of IsDashNightTime instead of IsDashDayTime.
            await App.VehicleDash.LoadColors(App.IsDashDayTime, TextGauge, TextParameter);
            await TextGauge.Create();

            //Buttons
            if (TextGauge.IsNextPrev && App.VehicleDash.Data.IsHorizontalScrolling)
                await TextGauge.RotateIcon(-90);

            // A time gauge marks the time as changed and is drawn with the current time at once,
            // and the clock timer is started. StartClockTimer is called for every time gauge
            // loaded.
            if (TextGauge.IsTimeGauge)
            {
                HasTimeGauges = true;
                Time_Changed = true;
                UpdateTimeGauge(TextGauge);
                StartClockTimer();
            }

            // Unlike the Has flags, IsTPMSGauge and TireNo are overwritten on every call, so they
            // keep only the last gauge's values. TireNo is shifted down by one, so a gauge TireNo
            // of 3 is stored as 2.
            IsTPMSGauge = TextGauge.IsTPMSGauge;
            TireNo = TextGauge.TireNo - 1;

            // Any trip distance, fuel or DEF gauge sets HasTripGauges.
            if (TextGauge.TextType == BfVehicleDash.TextTypes.TripDistance
                || TextGauge.TextType == BfVehicleDash.TextTypes.TripFuelUsed
                || TextGauge.TextType == BfVehicleDash.TextTypes.TripFuelEcon
                || TextGauge.TextType == BfVehicleDash.TextTypes.TripDefUsed
                || TextGauge.TextType == BfVehicleDash.TextTypes.TripDefEcon)
            {
                HasTripGauges = true;
            }

            // Gauges that show remaining fuel, hours or range set IsCheckFuelTankCapacity.
            if (TextGauge.TextType == BfVehicleDash.TextTypes.FuelRemaining
                || TextGauge.TextType == BfVehicleDash.TextTypes.HoursRemaining
                || TextGauge.TextType == BfVehicleDash.TextTypes.DistanceToEmpty
                || TextGauge.TextType == BfVehicleDash.TextTypes.TripDistRemaining)
            {
                IsCheckFuelTankCapacity = true;
            }

            if (TextGauge.TextType == BfVehicleDash.TextTypes.DefRemaining
                || TextGauge.TextType == BfVehicleDash.TextTypes.DefDistRemaining
                || TextGauge.TextType == BfVehicleDash.TextTypes.TripDefDistRemaining)
            {
                // Gauges that show remaining DEF or DEF range set IsCheckDefTankCapacity.
                IsCheckDefTankCapacity = true;
            }

            // A single tap opens the gauge when ScrollPanSwitching is on, or when a locked gauge
            // is a backdrop or one of the listed interactive types. Other gauges get a double tap
            // instead. The only case that gets neither is a locked map gauge whose text type is
            // not Map.
            if (ScrollPanSwitching
                || (TextGauge.IsLocked
                    && (TextGauge.IsBackDrop
                        || TextGauge.TextType == BfVehicleDash.TextTypes.DualTime
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripMeter
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripDistance
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripFuelUsed
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripFuelEcon
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripDefUsed
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripDistRemaining
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripDefDistRemaining
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TripDefEcon
                        || TextGauge.TextType == BfVehicleDash.TextTypes.FuelRemaining
                        || TextGauge.TextType == BfVehicleDash.TextTypes.HoursRemaining
                        || TextGauge.TextType == BfVehicleDash.TextTypes.DistanceToEmpty
                        || TextGauge.TextType == BfVehicleDash.TextTypes.EngineStatus
                        || TextGauge.TextType == BfVehicleDash.TextTypes.RegenState
                        || TextGauge.TextType == BfVehicleDash.TextTypes.RetarderState
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TPMS
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TireTemp
                        || TextGauge.TextType == BfVehicleDash.TextTypes.TirePressure
                        || TextGauge.TextType == BfVehicleDash.TextTypes.Map
                        || TextGauge.TextType == BfVehicleDash.TextTypes.Speedometer
                        || TextGauge.TextType == BfVehicleDash.TextTypes.Direction
                        || TextGauge.TextType == BfVehicleDash.TextTypes.Elevation
                        || TextGauge.TextType == BfVehicleDash.TextTypes.MilesCounter
                        || TextGauge.TextType == BfVehicleDash.TextTypes.HoursCounter
                        || TextGauge.TextType == BfVehicleDash.TextTypes.InputBuffer
                        || TextGauge.TextType == BfVehicleDash.TextTypes.Button)))
            {
                // The single tap is routed to TextGauge_Clicked.
                var oneTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };

                oneTap.Tapped += TextGauge_Clicked;
                TextGauge.GestureRecognizers.Add(oneTap);
            }
            else if (!TextGauge.IsLocked || !TextGauge.IsMapGauge)
            {
                // The double tap is routed to TextGauge_DoubleClicked.
                var doubleTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 2
                };

                doubleTap.Tapped += TextGauge_DoubleClicked;
                TextGauge.GestureRecognizers.Add(doubleTap);
            }

            // Only unlocked gauges get a pan recognizer, so locked gauges cannot be dragged.
            if (!TextGauge.IsLocked)
            {
                var panGesture = new PanGestureRecognizer();
                panGesture.PanUpdated += PanGesture_PanUpdated;
                TextGauge.GestureRecognizers.Add(panGesture);
            }

            // The position check runs unless both coordinates are set (neither is -999) and
            // auto-resizing is active. Put another way, it runs when a coordinate is -999 or when
            // the page is not auto-resizing.
            if (!(TextGauge.AbsoluteX != -999 && TextGauge.AbsoluteY != -999 && IsAutoResizing))
            {
                // When CheckTextGaugeXY returns true, the gauge's position is written back to the
                // parameter rounded. For example, an AbsoluteX of 120.6 is stored as 121, and
                // GaugesUpdated is set.
                if (CheckTextGaugeXY())
                {
                    GaugeChanged = false;
                    GaugesUpdated = true;
                    TextParameter.AbsoluteX = Math.Round(TextGauge.AbsoluteX);
                    TextParameter.AbsoluteY = Math.Round(TextGauge.AbsoluteY);
                }
            }

            // The size handler is attached after the gauge has been created and positioned.
            TextGauge.SizeChanged += TextGauge_SizeChanged;

            // Each gauge sets at most one layering flag. Backdrop takes priority over behind, and
            // behind over border-only.
            if (TextGauge.IsBackDrop)
                IsBackDropGauges = true;
            else if (TextGauge.IsBehind)
                IsBehindGauges = true;
            else if (TextGauge.IsBorderOnly)
                IsBorderOnlyGauges = true;

            //Remove white alert from initialization
            if (TextGauge.IsAlertIcon)
            {
                // The user's visible-alert setting is saved, turned off for the first icon update,
                // and restored afterwards, so only this first draw is affected.
                bool ShowVisibleAlert = TextGauge.ShowVisibleAlert;
                TextGauge.ShowVisibleAlert = false;
                TextGauge.UpdateAlertIcon(true, false, false, true, true);
                TextGauge.ShowVisibleAlert = ShowVisibleAlert;
            }
            else
            {
                // Non-icon gauges start out showing the configured not-available text until data
                // arrives.
                TextGauge.Update(App.Settings.Data.NotAvailable);
            }

            // The gauge is added to the layout only after all setup is done, and a layout pass is
            // forced for it right away.
            GaugesAbsoluteLayout.Children.Add(TextGauge);
            ForceLayout(TextGauge);
        }

        /// <summary>
        /// Builds the LinearGauge field from GaugeParameter in the same order as LoadTextGauge:
        /// copy settings, load colours, create, then position and wire gestures. Create is not
        /// awaited here. The method also advances the filler counters.
        /// </summary>
        async Task LoadLinearGauge(BfVehicleDash.GaugeParameter GaugeParameter, int Index)
        {
            // IsLinearGauge is set on every call and never cleared here.
            IsLinearGauge = true;
            LinearGauge = new BfLinearGauge();
            LinearGauge.Index = Index;
            LinearGauge.GaugeId = GaugeParameter.GaugeId;
            LinearGauge.GaugeType = GaugeParameter.GaugeType;
            LinearGauge.Name = GaugeParameter.Name;
            LinearGauge.Decimals = GaugeParameter.Decimals;
            LinearGauge.IsLocked = GaugeParameter.IsLocked;

            if (!LinearGauge.IsLocked)
                IsGaugesAllLocked = false;

            LinearGauge.IsSpeedometerGauge = GaugeParameter.IsSpeedometerGauge;
            // Records whether a text gauge with the same GaugeId is also on the dash.
            LinearGauge.IsTextGaugeInDash = App.VehicleDash.IsTextGaugeInDash(LinearGauge.GaugeId);
            LinearGauge.ScaleLabelFontSize = GaugeParameter.ScaleLabelFontSize;
            LinearGauge.ScaleOnTop = GaugeParameter.ScaleOnTop;
            LinearGauge.GradientBar = GaugeParameter.GradientBar;
            LinearGauge.CounterClockwise = GaugeParameter.CounterClockwise;
            LinearGauge.VerticalOrientation = GaugeParameter.VerticalOrientation;
            LinearGauge.BarWidth = GaugeParameter.BarWidth;
            LinearGauge.RangeWidth = GaugeParameter.RangeWidth;
            LinearGauge.StartRange = GaugeParameter.StartRange;
            LinearGauge.EndRange = GaugeParameter.EndRange;
            LinearGauge.Interval = GaugeParameter.Interval;
            LinearGauge.SubInterval = GaugeParameter.SubInterval;
            LinearGauge.IsMetric = GaugeParameter.IsMetric;
            LinearGauge.IsAdapterBuffer = GaugeParameter.IsAdapterBuffer;

            // For an adapter buffer, the end of the scale follows the MessageQueueMax setting. An
            // interval of exactly 10 is then recomputed as a tenth of that end, so a queue max of
            // 500 gives an interval of 50. Any other saved interval is kept.
            if (LinearGauge.IsAdapterBuffer)
            {
                LinearGauge.EndRange = App.Settings.Data.MessageQueueMax;

                if (LinearGauge.Interval == 10)
                    LinearGauge.Interval = LinearGauge.EndRange / 10;
            }

            LinearGauge.GoodRange = GaugeParameter.GoodRange;

            LinearGauge.NameFontSize = GaugeParameter.NameFontSize;
            LinearGauge.ValueFontSize = GaugeParameter.ValueFontSize;
            LinearGauge.NameFontAttribute = GaugeParameter.NameFontAttribute;
            LinearGauge.ValueFontAttribute = GaugeParameter.ValueFontAttribute;

            // As with text gauges, a percent of 0 becomes 100, and a width or height of -999
            // becomes 0.
            LinearGauge.GaugePercent = GaugeParameter.GaugePercent;
            if (LinearGauge.GaugePercent == 0)
                LinearGauge.GaugePercent = 100;

            LinearGauge.GaugeWidth = GaugeParameter.GaugeWidth;
            if (LinearGauge.GaugeWidth == -999)
                LinearGauge.GaugeWidth = 0;

            LinearGauge.GaugeHeight = GaugeParameter.GaugeHeight;
            if (LinearGauge.GaugeHeight == -999)
                LinearGauge.GaugeHeight = 0;

            // The ranges are copied into the gauge's own objects; their Shown state is then chosen
            // with the same startup, customize-page and reload rule as for text gauges.
            LinearGauge.WarningLowRange.Copy(GaugeParameter.WarningLowRange);
            LinearGauge.WarningHighRange.Copy(GaugeParameter.WarningHighRange);
            LinearGauge.DangerLowRange.Copy(GaugeParameter.DangerLowRange);
            LinearGauge.DangerHighRange.Copy(GaugeParameter.DangerHighRange);

            if ((IsInitialStartup == true || App.PreviousPageId == App.ClassId(App.Pages.GaugeCustomize))
                && App.IsReloadingPage == false)
            {
                LinearGauge.WarningLowRange.Shown = false;
                LinearGauge.WarningHighRange.Shown = false;
                LinearGauge.DangerLowRange.Shown = false;
                LinearGauge.DangerHighRange.Shown = false;
            }
            else
            {
                LinearGauge.WarningLowRange.Shown = GaugeParameter.WarningLowRange.Shown;
                LinearGauge.WarningHighRange.Shown = GaugeParameter.WarningHighRange.Shown;
                LinearGauge.DangerLowRange.Shown = GaugeParameter.DangerLowRange.Shown;
                LinearGauge.DangerHighRange.Shown = GaugeParameter.DangerHighRange.Shown;
            }

            // Screenshot mode turns off both alert kinds so that no alert appears in the capture.
            if (TakeScreenShot)
            {
                LinearGauge.ShowVisibleAlert = false;
                LinearGauge.ShowDrivingAlert = false;
            }
            else
            {
                LinearGauge.ShowVisibleAlert = GaugeParameter.ShowVisibleAlert;
                LinearGauge.ShowDrivingAlert = GaugeParameter.ShowDrivingAlert;
            }

            LinearGauge.SnapToGrid = GaugeParameter.SnapToGrid;
            LinearGauge.SizeToGrid = GaugeParameter.SizeToGrid;
            LinearGauge.ShowUM = GaugeParameter.ShowUM;
            LinearGauge.ShowName = GaugeParameter.ShowName;
            LinearGauge.GroupNo = GaugeParameter.GroupNo;
            LinearGauge.MarginLeft = GaugeParameter.MarginLeft;
            LinearGauge.MarginRight = GaugeParameter.MarginRight;
            LinearGauge.MarginTop = GaugeParameter.MarginTop;
            LinearGauge.MarginMiddle = GaugeParameter.MarginMiddle;
            LinearGauge.MarginBottom = GaugeParameter.MarginBottom;
            // ActualWidth and ActualHeight come straight from the parameter here, whereas text
            // gauges set them only for backdrops.
            LinearGauge.ActualWidth = GaugeParameter.ActualWidth;
            LinearGauge.ActualHeight = GaugeParameter.ActualHeight;
            LinearGauge.ShowTail = GaugeParameter.ShowTail;
            LinearGauge.MatchNeedleColor = GaugeParameter.MatchNeedleColor;
            LinearGauge.ShowRanges = GaugeParameter.ShowRanges;
            LinearGauge.ShowLabels = GaugeParameter.ShowLabels;
            LinearGauge.ShowGoodGreen = GaugeParameter.ShowGoodGreen;
            LinearGauge.ShowValueLabels = GaugeParameter.ShowValueLabels;
            LinearGauge.IsCountDown = GaugeParameter.IsCountDown;
            LinearGauge.IsCounterGauge = GaugeParameter.IsCounterGauge;
            LinearGauge.IsMilesCounter = GaugeParameter.IsMilesCounter;

            // Counter values follow the same demo and saved-value rules as for text gauges.
            if (LinearGauge.IsCounterGauge)
            {
                if (App.IsDemoMode)
                {
                    if (LinearGauge.IsMilesCounter)
                    {
                        LinearGauge.Value = 2700.9199218750;
                        LinearGauge.MilesCounterOdometer = 135046;
                    }
                    else
                    {
                        LinearGauge.Value = 1458.3199462890625;
                        LinearGauge.HoursCounterTotalHours = 72916;
                    }
                }
                else
                {
                    if (LinearGauge.IsMilesCounter)
                    {
                        LinearGauge.Value = GaugeParameter.MilesCounter;
                        LinearGauge.MilesCounterOdometer = (float)GaugeParameter.MilesCounterOdometer;
                    }
                    else
                    {
                        LinearGauge.Value = GaugeParameter.HoursCounter;
                        LinearGauge.HoursCounterTotalHours = (float)GaugeParameter.HoursCounterTotalHours;
                    }
                }
            }

            // Colours must be loaded before Create.
            await App.VehicleDash.LoadColors(!App.IsDashNightTime, LinearGauge, GaugeParameter);
            LinearGauge.Create();

            // The saved position is shifted by the gauge's OffsetX and OffsetY, which are read
            // after Create. For example, a saved X of 100 with an OffsetX of 8 gives 108.
            LinearGauge.AbsoluteX = GaugeParameter.AbsoluteX;
            LinearGauge.AbsoluteY = GaugeParameter.AbsoluteY;
            LinearGauge.AbsoluteX += LinearGauge.OffsetX;
            LinearGauge.AbsoluteY += LinearGauge.OffsetY;

            LinearGauge.SizeChanged += LinearGauge_SizeChanged;

            // FillerCount is a running total of the filler for the current orientation.
            // FillerIndex grows by one plus that running total. Starting from 0, fillers of 2 and
            // then 1 give FillerCount values of 2 and 3, and add 3 and then 4 to FillerIndex.
            if (App.IsLandscape)
                FillerCount += GaugeParameter.LandscapeFiller;
            else
                FillerCount += GaugeParameter.PortraitFiller;

            FillerIndex += 1 + FillerCount;

            // Existing recognizers are cleared, so only those added below remain on the gauge.
            LinearGauge.GestureRecognizers.Clear();

            // A single tap goes to GraphicGauge_Clicked when ScrollPanSwitching is on, or for
            // locked counter and input-buffer gauges. A locked speedometer gets it only when GPS
            // speed is in use. All other linear gauges get a double tap.
            if (ScrollPanSwitching
                || (LinearGauge.IsLocked
                    && (LinearGauge.GaugeType == BfVehicleDash.GaugeTypes.MilesCounter
                        || LinearGauge.GaugeType == BfVehicleDash.GaugeTypes.HoursCounter
                        || LinearGauge.GaugeType == BfVehicleDash.GaugeTypes.InputBuffer
                        || (LinearGauge.GaugeType == BfVehicleDash.GaugeTypes.Speedometer && App.Settings.Data.UseGPSSpeed))))
            {
                var oneTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };

                oneTap.Tapped += GraphicGauge_Clicked;
                LinearGauge.GestureRecognizers.Add(oneTap);
            }
            else
            {
                var doubleTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 2
                };

                doubleTap.Tapped += GraphicGauge_DoubleClicked;
                LinearGauge.GestureRecognizers.Add(doubleTap);
            }

            // Dragging is possible only in absolute-layout dashes, and only for unlocked gauges;
            // PanGesture_PanUpdated is shared with the text gauges.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                if (!LinearGauge.IsLocked)
                {
                    var panGesture = new PanGestureRecognizer();
                    panGesture.PanUpdated += PanGesture_PanUpdated;
                    LinearGauge.GestureRecognizers.Add(panGesture);
                }
            }
        }
    }
}
