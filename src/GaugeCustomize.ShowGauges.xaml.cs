/*
 * Builds the live preview of the gauge being customized on this page: the text gauge goes in the
 * left layout, and a linear or circular graphic gauge goes in the right one. Each Show routine can
 * ask EditPage first. It then creates a new gauge object from the page's current settings, applies
 * day or night colours from App.VehicleDash, calls Create, feeds the gauge a current value, and
 * sizes and shows the surrounding layouts. ShowGraphicGauge resets the right-side sizes and hands
 * off to the linear, circle or circular builder; the circle builder runs the circular builder
 * twice to fill both sides. The SizeChanged handlers keep the location text and the left layout
 * size in step with the rendered gauge, and ConvertDemoData turns demo strings into rounded
 * numbers.
 */
using Syncfusion.SfMaps.XForms;
using System;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.SfListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FennoVan
{
    public partial class GaugeCustomize : AsyncBasePage
    {
        #region Full Gauge Routines

        /// <summary>
        /// Rebuilds TextGauge from the page's settings and shows it in the left layout. When
        /// EditThePage is set, EditPage(IsForceEdit) runs first, and a false result returns before
        /// anything is rebuilt, so the previous preview stays. Any exception is reported through
        /// RaiseSystemError instead of propagating to the caller.
        /// </summary>
        private async Task ShowTextGauge(bool IsScrollToGauge = false, bool EditThePage = false, bool IsForceEdit = false)
        {
            try
            {
                if (EditThePage)
                {
                    if (!(await EditPage(IsForceEdit))) return;
                }

                // A new BfTextGauge is built on each call and replaces the field, which is why the
                // left layout is cleared and refilled with this instance further down.
                TextGauge = new BfTextGauge();
                TextGauge.TextType = TextType;
                TextGauge.IsMapGauge = IsMapOnlyGauge;
                TextGauge.IsTextOnly = IsTextOnlyGauge;
                TextGauge.IsIconOnly = IsIconOnlyGauge;
                TextGauge.IsAlertIcon = IsAlertIconGauge;
                TextGauge.IsAlertGauge = IsAlertGauge;
                TextGauge.IsTPMSGauge = IsTPMSGauge;
                TextGauge.IsTimeGauge = IsTimeGauge;
                TextGauge.IsTripMeter = IsTripMeter;
                TextGauge.IsTripMeter = IsTripMeter;
                TextGauge.IsCountDown = IsCountDown;
                TextGauge.IsCounterGauge = IsCounterGauge;
                TextGauge.IsAdapterBuffer = IsAdapterBuffer;
                TextGauge.IsButton = IsButtonGauge;
                TextGauge.ButtonType = TextButtonType;
                TextGauge.GraphicGaugeId = GraphicGaugeId;
                TextGauge.GraphicGaugeType = GraphicGaugeType;
                TextGauge.Name = Name;
                TextGauge.NameFontSize = NameFontSize;
                TextGauge.ValueFontSize = ValueFontSize;
                TextGauge.NameFontAttribute = NameFontAttribute;
                TextGauge.ValueFontAttribute = ValueFontAttribute;
                TextGauge.ShowUM = ShowUM;
                TextGauge.ShowName = ShowName;
                TextGauge.HideCruise = HideCruise;
                TextGauge.IsFullTripMeter = IsFullTripMeter;
                TextGauge.ShowHeading = ShowHeading;
                TextGauge.ShowDirection = ShowDirection;
                TextGauge.BorderWidth = BorderWidth;
                TextGauge.ShowTopBorder = ShowTopBorder;
                TextGauge.ShowBottomBorder = ShowBottomBorder;
                TextGauge.ShowLeftBorder = ShowLeftBorder;
                TextGauge.ShowRightBorder = ShowRightBorder;
                TextGauge.VerticalAlignment = VerticalAlignment;
                TextGauge.HorizontalAlignment = HorizontalAlignment;
                TextGauge.TireNo = TireNo;
                TextGauge.GroupNo = GroupNo;
                TextGauge.Decimals = Decimals;
                TextGauge.AbsoluteX = AbsoluteX;
                TextGauge.AbsoluteY = AbsoluteY;
                TextGauge.StartRange = StartRange;
                TextGauge.EndRange = EndRange;
                TextGauge.GoodRange = GoodRange;
                // The four alert ranges go through Copy on the gauge's existing range objects
                // rather than replacing those objects.
                TextGauge.WarningLowRange.Copy(this.WarningLowRange);
                TextGauge.WarningHighRange.Copy(this.WarningHighRange);
                TextGauge.DangerLowRange.Copy(this.DangerLowRange);
                TextGauge.DangerHighRange.Copy(this.DangerHighRange);

                // For image gauges the size source depends on the mode. A backdrop takes half the
                // set size with no percent, so 400 x 300 becomes 200 x 150. Percent sizing applies
                // only when IsGaugePercent is on and GaugeWidth is zero, and then width and height
                // are zeroed. Otherwise the fixed width and height apply with no percent.
                // Non-image gauges pass all three values through unchanged.
                if (IsImageGauge)
                {
                    if (IsBackDrop)
                    {
                        TextGauge.GaugePercent = 0.0;
                        TextGauge.GaugeWidth = GaugeWidth / 2.0;
                        TextGauge.GaugeHeight = GaugeHeight / 2.0;
                    }
                    else if (IsGaugePercent && GaugeWidth == 0.0)
                    {
                        TextGauge.GaugePercent = GaugePercent;
                        TextGauge.GaugeWidth = 0.0;
                        TextGauge.GaugeHeight = 0.0;
                    }
                    else
                    {
                        TextGauge.GaugePercent = 0.0;
                        TextGauge.GaugeWidth = GaugeWidth;
                        TextGauge.GaugeHeight = GaugeHeight;
                    }
                }
                else
                {
                    TextGauge.GaugePercent = GaugePercent;
                    TextGauge.GaugeWidth = GaugeWidth;
                    TextGauge.GaugeHeight = GaugeHeight;
                }

                // While the page's ActualWidth or ActualHeight is still zero, the matching gauge
                // value is zeroed as well; a nonzero page value leaves the gauge's own value as it
                // is.
                if (this.ActualWidth == 0.0)
                {
                    TextGauge.ActualWidth = 0.0;
                }

                if (this.ActualHeight == 0.0)
                {
                    TextGauge.ActualHeight = 0.0;
                }


                // Only map gauges take the page's IsLocked setting; every other kind is shown
                // unlocked in the preview.
                if (TextGauge.IsMapGauge)
                {
                    TextGauge.IsLocked = IsLocked;
                }
                else
                {
                    TextGauge.IsLocked = false;
                }

                TextGauge.IsMetric = IsMetric;
                TextGauge.IsTemplate = IsTemplate;
                TextGauge.SnapToGrid = SnapToGrid;
                TextGauge.SizeToGrid = SizeToGrid;
                TextGauge.AlertBackground = AlertBackground;
                TextGauge.ShowVisibleAlert = ShowVisibleAlert;
                TextGauge.ShowDrivingAlert = ShowDrivingAlert;
                TextGauge.MarginLeft = MarginLeft;
                TextGauge.MarginRight = MarginRight;
                TextGauge.MarginTop = MarginTop;
                TextGauge.MarginMiddle = MarginMiddle;
                TextGauge.MarginBottom = MarginBottom;
                TextGauge.DayImage = DayImage;
                TextGauge.DayGoodImage = DayGoodImage;
                TextGauge.DayWarningImage = DayWarningImage;
                TextGauge.DayDangerImage = DayDangerImage;
                TextGauge.NightImage = NightImage;
                TextGauge.NightGoodImage = NightGoodImage;
                TextGauge.NightWarningImage = NightWarningImage;
                TextGauge.NightDangerImage = NightDangerImage;
                TextGauge.IsBehind = IsBehind;
                TextGauge.IsBackDrop = IsBackDrop;
                TextGauge.IsResizeAR = IsResizeAR;
                TextGauge.ImageOpacity = ImageOpacity;

                // Text colours are applied before Create builds the gauge and the background
                // colour after it. Both come from App.IsDashDayTime, so the preview follows the
                // dash's current day or night mode.
                await App.VehicleDash.SetTextColors(App.IsDashDayTime, TextGauge, TextParameter, true);
                await TextGauge.Create();

                TextGauge.BackgroundColor = await App.VehicleDash.GetBackgroundColor(App.IsDashDayTime, true);
                // Each text type gets its first value from a different source. Trip meters use the
                // vehicle totals, cruise types use the dash's string data, compass and direction
                // use numeric data cast to int, and time types use the current clock (dual time
                // with both flags set). Other types get a value only when they are alert-icon or
                // data gauges.
                switch (TextGauge.TextType)
                {
                    case BfVehicleDash.TextTypes.TripMeter:
                        TextGauge.UpdateTripMeter(App.Vehicle.OdometerDistance, App.Vehicle.TotalFuelUsed, App.Vehicle.AvgFuelEcon, Decimals);
                        break;
                    case BfVehicleDash.TextTypes.CruiseControl:
                        TextGauge.UpdateCruiseControl(true);
                        break;
                    case BfVehicleDash.TextTypes.CruiseState:
                        TextGauge.UpdateCruiseControl(true, App.VehicleDash.GetTextStringData(TextGauge));
                        break;
                    case BfVehicleDash.TextTypes.CruiseSetSpeed:
                        TextGauge.UpdateCruiseControl(true, "", App.VehicleDash.GetTextStringData(TextGauge));
                        break;
                    case BfVehicleDash.TextTypes.Compass:
                        TextGauge.UpdateCompass((int)App.VehicleDash.GetTextNumericData(TextGauge));
                        break;
                    case BfVehicleDash.TextTypes.Direction:
                        TextGauge.Update(App.Direction((int)(App.VehicleDash.GetTextNumericData(TextGauge)), ShowDirection), 0, true);
                        break;
                    case BfVehicleDash.TextTypes.LocalTime:
                    case BfVehicleDash.TextTypes.HomeTime:
                        TextGauge.UpdateTime(DateTime.Now, false, false);
                        break;
                    case BfVehicleDash.TextTypes.DualTime:
                        TextGauge.UpdateTime(DateTime.Now, true, true);
                        break;
                    default:
                        // The alert icon is drawn with the gauge locked and visible alerts off.
                        // Both flags are then put back to their saved values, so the gauge keeps
                        // its configured settings.
                        if (IsAlertIconGauge)
                        {
                            var SavedLock = TextGauge.IsLocked;
                            var SavedAlert = TextGauge.ShowVisibleAlert;
                            TextGauge.IsLocked = true;
                            TextGauge.ShowVisibleAlert = false;
                            TextGauge.UpdateAlertIcon(true, false, false, true);
                            TextGauge.IsLocked = SavedLock;
                            TextGauge.ShowVisibleAlert = SavedAlert;
                        }
                        else if (IsDataGauge)
                        {
                            // Data gauges show the dash's current numeric reading formatted to
                            // Decimals places, passing both the text and the raw number to Update.
                            float Value = App.VehicleDash.GetTextNumericData(TextGauge);
                            string ValueText = Helper.FormatNumber(Value, Decimals);
                            TextGauge.Update(ValueText, Value, true);
                        }
                        break;
                }

                // LoadColors runs after the gauge is created and given its value, and before it is
                // placed in the layout.
                await LoadColors();

                // The left layout holds only this gauge. Its height follows ActualGaugeHeight when
                // that is positive, and otherwise -1, which in Xamarin.Forms means no explicit
                // request.
                LeftGaugeLayout.Children.Clear();
                LeftGaugeLayout.Children.Add(TextGauge);
                if (TextGauge.ActualGaugeHeight > 0.0)
                {
                    LeftGaugeLayout.HeightRequest = TextGauge.ActualGaugeHeight;
                }
                else
                {
                    LeftGaugeLayout.HeightRequest = -1;
                }
                LeftGaugeLayout.BackgroundColor = await App.VehicleDash.GetBackgroundColor(App.IsDashDayTime, true);

                LeftGaugeVScrollLayout.IsVisible = true;
                // A text-only gauge with a visible name label gets a scroll height scaled from
                // NameFontSize against 24, so size 48 gives twice BfTextGauge.BaseTextOnlyHeight.
                // This is set only when the left layout has an explicit height and the scroll view
                // still has none, so an earlier value is kept. All other gauges clear the scroll
                // height to -1.
                if (IsTextOnlyGauge && TextGauge.ShowNameLabel)
                {
                    if (LeftGaugeLayout.HeightRequest != -1.0 && LeftGaugeVScrollLayout.HeightRequest == -1.0)
                    {
                        LeftGaugeVScrollLayout.HeightRequest = (NameFontSize / 24) * BfTextGauge.BaseTextOnlyHeight;
                    }
                }
                else
                {
                    LeftGaugeVScrollLayout.HeightRequest = -1;
                }

                // When the text gauge is tied to a graphic gauge, the right side and the separator
                // are shown and both sides drop their width requests so they share the row;
                // otherwise the right side is hidden.
                bool HasGraphicGauge = TextGauge.IsGraphicGauge;
                RightGaugeLayout.IsVisible = HasGraphicGauge;
                RightGaugeVScrollLayout.IsVisible = HasGraphicGauge;
                GaugeLayoutSeparator.IsVisible = HasGraphicGauge;
                // The size handler is attached to this new instance after it is in the layout, so
                // the handler can grow the left layout to fit what is rendered.
                TextGauge.SizeChanged += TextGauge_SizeChanged;

                LeftGaugeLayout.IsVisible = true;
                if (HasGraphicGauge)
                {
                    LeftGaugeLayout.WidthRequest = -1;
                    RightGaugeVScrollLayout.WidthRequest = -1;
                }

                // Scrolling waits until the gauge is placed, sized and made visible.
                if (IsScrollToGauge)
                {
                    await ScrollToGauge();
                }

            }
            catch (Exception ex)
            {
                await RaiseSystemError("GaugeCustomize ShowTextGauge", ex);
            }
        }

        /// <summary>
        /// Shows the linear, circle or circular preview, chosen by IsLinearGauge and then
        /// IsCircleGauge, after the optional EditPage check. The right layout and its scroll view
        /// are reset to -1 first, so sizes left from a previously shown gauge do not carry over.
        /// Exceptions from any of the builders are reported here through RaiseSystemError.
        /// </summary>
        private async Task ShowGraphicGauge(bool IsScrollToGauge = false, bool IsTestingGauge = false, bool EditThePage = false, bool IsForceEdit = false, bool ShowBothGauges = false)
        {
            try
            {
                if (EditThePage)
                {
                    if (!(await EditPage(IsForceEdit))) return;
                }

                RightGaugeLayout.WidthRequest = -1;
                RightGaugeLayout.HeightRequest = -1;
                RightGaugeVScrollLayout.WidthRequest = -1;
                RightGaugeVScrollLayout.HeightRequest = -1;


                if (IsLinearGauge)
                {
                    await ShowLinearGauge(IsScrollToGauge, IsTestingGauge, EditThePage, IsForceEdit, ShowBothGauges);
                }
                else if (IsCircleGauge)
                {
                    await ShowCircleGauge(IsScrollToGauge, EditThePage, IsForceEdit, ShowBothGauges);
                }
                else
                {
                    await ShowCircularGauge(IsScrollToGauge, IsTestingGauge, EditThePage, IsForceEdit, ShowBothGauges);
                }

                // LoadColors(true) runs only after the chosen builder has finished and placed its
                // gauge.
                await LoadColors(true);
            }
            catch (Exception ex)
            {
                await RaiseSystemError("GaugeCustomize ShowGraphicGauge", ex);
            }
        }

        /// <summary>
        /// Builds a new LinearGauge from the page settings, places it in the right layout and shows
        /// its current value. It has no try block of its own, so exceptions reach the caller; when
        /// called through ShowGraphicGauge they are reported there.
        /// </summary>
        private async Task ShowLinearGauge(bool IsScrollToGauge = false, bool IsTestingGauge = false, bool EditThePage = false, bool IsForceEdit = false, bool ShowBothGauges = false)
        {
            LinearGauge = new BfLinearGauge();
            LinearGauge.GaugeId = GaugeId;
            LinearGauge.GaugeType = GaugeType;
            LinearGauge.Name = Name;
            LinearGauge.ScaleOnTop = ScaleOnTop;
            LinearGauge.GradientBar = GradientBar;
            LinearGauge.CounterClockwise = CounterClockwise;
            LinearGauge.VerticalOrientation = VerticalOrientation;

            LinearGauge.ScaleLabelFontSize = ScaleLabelFontSize;
            LinearGauge.BarWidth = BarWidth;
            LinearGauge.RangeWidth = RangeWidth;
            LinearGauge.StartRange = StartRange;
            LinearGauge.EndRange = EndRange;
            LinearGauge.Interval = Interval;
            LinearGauge.SubInterval = SubInterval;
            LinearGauge.GoodRange = GoodRange;
            // Gauges already in the dash take their alert ranges from the page's own range fields;
            // otherwise the ranges come from TextParameter.
            if (App.VehicleDash.IsGraphicGaugeInDash(GaugeId))
            {
                LinearGauge.WarningLowRange.Copy(this.WarningLowRange);
                LinearGauge.WarningHighRange.Copy(this.WarningHighRange);
                LinearGauge.DangerLowRange.Copy(this.DangerLowRange);
                LinearGauge.DangerHighRange.Copy(this.DangerHighRange);
            }
            else
            {
                LinearGauge.WarningLowRange.Copy(this.TextParameter.WarningLowRange);
                LinearGauge.WarningHighRange.Copy(this.TextParameter.WarningHighRange);
                LinearGauge.DangerLowRange.Copy(this.TextParameter.DangerLowRange);
                LinearGauge.DangerHighRange.Copy(this.TextParameter.DangerHighRange);
            }
            LinearGauge.IsCountDown = IsCountDown;
            LinearGauge.IsCounterGauge = IsCounterGauge;
            LinearGauge.ShowVisibleAlert = ShowVisibleAlert;
            LinearGauge.ShowDrivingAlert = ShowDrivingAlert;
            LinearGauge.GaugePercent = GaugePercent;
            LinearGauge.GaugeWidth = GaugeWidth;
            LinearGauge.GaugeHeight = GaugeHeight;
            LinearGauge.NameFontSize = NameFontSize;
            LinearGauge.ValueFontSize = ValueFontSize;
            LinearGauge.NameFontAttribute = NameFontAttribute;
            LinearGauge.ValueFontAttribute = ValueFontAttribute;
            LinearGauge.MarginLeft = MarginLeft;
            LinearGauge.MarginRight = MarginRight;
            LinearGauge.MarginTop = MarginTop;
            LinearGauge.MarginBottom = MarginBottom;
            LinearGauge.MarginMiddle = MarginMiddle;
            LinearGauge.IsMetric = IsMetric;
            LinearGauge.IsAdapterBuffer = IsAdapterBuffer;
            // When both gauges share the screen, the percent is replaced by ShowBothGaugesPercent
            // and sizes, fonts and margins are halved; for example, GaugeWidth 300 becomes 150 and
            // NameFontSize 20 becomes 10.
            if (ShowBothGauges)
            {
                LinearGauge.GaugePercent = ShowBothGaugesPercent;
                LinearGauge.GaugeWidth *= 0.5;
                LinearGauge.GaugeHeight *= 0.5;
                LinearGauge.NameFontSize *= 0.5;
                LinearGauge.ValueFontSize *= 0.5;
                LinearGauge.MarginLeft *= 0.5;
                LinearGauge.MarginRight *= 0.5;
                LinearGauge.MarginTop *= 0.5;
                LinearGauge.MarginBottom *= 0.5;
                LinearGauge.MarginMiddle *= 0.5;
            }

            // As with the text gauge, the gauge's ActualWidth and ActualHeight are written only
            // while the page's value is zero.
            if (this.ActualWidth == 0.0)
            {
                LinearGauge.ActualWidth = this.ActualWidth;
            }

            if (this.ActualHeight == 0.0)
            {
                LinearGauge.ActualHeight = this.ActualHeight;
            }

            LinearGauge.GroupNo = GroupNo;
            LinearGauge.Decimals = Decimals;
            LinearGauge.AbsoluteX = AbsoluteX;
            LinearGauge.AbsoluteY = AbsoluteY;
            LinearGauge.ShowUM = ShowUM;
            LinearGauge.ShowName = ShowName;
            // The graphic preview is always unlocked, whatever the page's IsLocked setting.
            LinearGauge.IsLocked = false;
            LinearGauge.SnapToGrid = SnapToGrid;
            LinearGauge.SizeToGrid = SizeToGrid;
            LinearGauge.IsTemplate = IsTemplate;
            LinearGauge.ShowTail = ShowTail;
            LinearGauge.MatchNeedleColor = MatchNeedleColor;
            LinearGauge.ShowLabels = ShowLabels;
            LinearGauge.ShowRanges = ShowRanges;
            LinearGauge.ShowGoodGreen = ShowGoodGreen;
            LinearGauge.ShowValueLabels = ShowValueLabels;

            // Colours are set before Create. SizeChanged is also hooked before Create, so size
            // changes from creation onward refresh the location text.
            await App.VehicleDash.SetLinearColors(App.IsDashDayTime, LinearGauge, GaugeParameter, true);

            LinearGauge.SizeChanged += GraphicGauge_SizeChanged;
            LinearGauge.Create();
            LinearGauge.BackgroundColor = await App.VehicleDash.GetBackgroundColor(App.IsDashDayTime, true);

            // The left side and the separator are shown only when both gauges are displayed.
            RightGaugeVScrollLayout.IsVisible = true;
            GaugeLayoutSeparator.IsVisible = ShowBothGauges;
            LeftGaugeVScrollLayout.IsVisible = ShowBothGauges;
            RightGaugeLayout.IsVisible = true;


            // The right layout copies the gauge's size requests. A vertical gauge with labels gets
            // one scale-label font size of extra height, for example 14 more for a 14-point font.
            RightGaugeLayout.WidthRequest = LinearGauge.WidthRequest;
            RightGaugeLayout.HeightRequest = LinearGauge.HeightRequest;
            if (LinearGauge.ShowLabels && LinearGauge.VerticalOrientation)
            {
                double LabelRoom = LinearGauge.ScaleLabelFontSize;
                RightGaugeLayout.HeightRequest += LabelRoom;
            }

            // With both gauges, the scroll height is the layout height plus four label font sizes
            // (200 + 4 x 14 = 256). Alone, the scroll view takes BfLinearGauge.MaxWidth(this) as
            // its width and is at least 300 high. A vertical name-value gauge instead gets
            // SizeFactor times 600, since (SizeFactor - 1) x 600 + 600 reduces to that; SizeFactor
            // 1.5 gives 900.
            if (ShowBothGauges)
            {
                double LabelRoom = LinearGauge.ScaleLabelFontSize * 4;
                RightGaugeVScrollLayout.HeightRequest = RightGaugeLayout.HeightRequest + LabelRoom;
            }
            else
            {
                RightGaugeVScrollLayout.WidthRequest = BfLinearGauge.MaxWidth(this);
                RightGaugeVScrollLayout.HeightRequest = Math.Max(300.0, LinearGauge.HeightRequest);
                if (LinearGauge.IsNameValue && VerticalOrientation)
                {
                    double BaseHeight = 600.0;
                    double ScrollHeight = (SizeFactor - 1.0) * BaseHeight + BaseHeight;
                    RightGaugeVScrollLayout.HeightRequest = ScrollHeight;
                }
            }

            RightGaugeLayout.Children.Clear();
            RightGaugeLayout.Children.Add(LinearGauge);

            // Scrolling, the optional TestAsync run and the final update all come after the gauge
            // is in the layout. The update follows the test, so the preview ends on the dash's
            // current linear reading.
            if (IsScrollToGauge)
            {
                await ScrollToGauge();
            }

            if (IsTestingGauge)
            {
                await LinearGauge.TestAsync();
            }

            float Value = App.VehicleDash.GetLinearData(LinearGauge);
            string ValueText = Helper.FormatNumber(Value, Decimals);
            LinearGauge.Update(Value, ValueText, true);

        }

        /// <summary>
        /// Builds a new CircularGauge in the same way as the linear builder, adding angle, needle,
        /// rim, knob and compass settings. When both gauges are shown, IsCircle is false while the
        /// gauge is built and created, and it is set back to IsCircleGauge only at the end of the
        /// final try block.
        /// </summary>
        private async Task ShowCircularGauge(bool IsScrollToGauge = false, bool IsTestingGauge = false, bool EditThePage = false, bool IsForceEdit = false, bool ShowBothGauges = false)
        {
            CircularGauge = new BfCircularGauge();
            CircularGauge.GaugeId = GaugeId;
            CircularGauge.GaugeType = GaugeType;
            CircularGauge.Name = Name;
            if (ShowBothGauges)
            {
                CircularGauge.IsCircle = false;
            }
            else
            {
                CircularGauge.IsCircle = IsCircleGauge;
            }
            CircularGauge.StartAngle = StartAngle;
            CircularGauge.SweepAngle = SweepAngle;
            CircularGauge.KnobRadius = KnobRadius;
            CircularGauge.NeedleLength = NeedleLength;
            CircularGauge.NeedleThickness = NeedleThickness;
            CircularGauge.ScaleLabelFontSize = ScaleLabelFontSize;
            CircularGauge.CounterClockwise = CounterClockwise;
            CircularGauge.RimWidth = RimWidth;
            CircularGauge.RangeWidth = RangeWidth;
            CircularGauge.StartRange = StartRange;
            CircularGauge.EndRange = EndRange;
            CircularGauge.Interval = Interval;
            CircularGauge.SubInterval = SubInterval;
            CircularGauge.GoodRange = GoodRange;
            // The range source rule matches the linear gauge: page ranges for a gauge already in
            // the dash, TextParameter ranges otherwise.
            if (App.VehicleDash.IsGraphicGaugeInDash(GaugeId))
            {
                CircularGauge.WarningLowRange.Copy(this.WarningLowRange);
                CircularGauge.WarningHighRange.Copy(this.WarningHighRange);
                CircularGauge.DangerLowRange.Copy(this.DangerLowRange);
                CircularGauge.DangerHighRange.Copy(this.DangerHighRange);
            }
            else
            {
                CircularGauge.WarningLowRange.Copy(this.TextParameter.WarningLowRange);
                CircularGauge.WarningHighRange.Copy(this.TextParameter.WarningHighRange);
                CircularGauge.DangerLowRange.Copy(this.TextParameter.DangerLowRange);
                CircularGauge.DangerHighRange.Copy(this.TextParameter.DangerHighRange);
            }
            CircularGauge.IsCountDown = IsCountDown;
            CircularGauge.IsCounterGauge = IsCounterGauge;
            CircularGauge.ShowVisibleAlert = ShowVisibleAlert;
            CircularGauge.ShowDrivingAlert = ShowDrivingAlert;
            CircularGauge.GaugePercent = GaugePercent;
            CircularGauge.GaugeWidth = GaugeWidth;
            CircularGauge.GaugeHeight = GaugeHeight;
            CircularGauge.NameFontSize = NameFontSize;
            CircularGauge.ValueFontSize = ValueFontSize;
            CircularGauge.NameFontAttribute = NameFontAttribute;
            CircularGauge.ValueFontAttribute = ValueFontAttribute;
            CircularGauge.MarginLeft = MarginLeft;
            CircularGauge.MarginRight = MarginRight;
            CircularGauge.MarginTop = MarginTop;
            CircularGauge.MarginBottom = MarginBottom;
            CircularGauge.MarginMiddle = MarginMiddle;
            CircularGauge.IsMetric = IsMetric;
            CircularGauge.IsAdapterBuffer = IsAdapterBuffer;
            // Sharing the screen halves sizes, fonts and margins and swaps in
            // ShowBothGaugesPercent, exactly as for the linear gauge.
            if (ShowBothGauges)
            {
                CircularGauge.GaugePercent = ShowBothGaugesPercent;
                CircularGauge.GaugeWidth *= 0.5;
                CircularGauge.GaugeHeight *= 0.5;
                CircularGauge.NameFontSize *= 0.5;
                CircularGauge.ValueFontSize *= 0.5;
                CircularGauge.MarginLeft *= 0.5;
                CircularGauge.MarginRight *= 0.5;
                CircularGauge.MarginTop *= 0.5;
                CircularGauge.MarginBottom *= 0.5;
                CircularGauge.MarginMiddle *= 0.5;
            }

            if (this.ActualWidth == 0.0)
            {
                CircularGauge.ActualWidth = this.ActualWidth;
            }

            if (this.ActualHeight == 0.0)
            {
                CircularGauge.ActualHeight = this.ActualHeight;
            }

            CircularGauge.GroupNo = GroupNo;
            CircularGauge.Decimals = Decimals;
            CircularGauge.AbsoluteX = AbsoluteX;
            CircularGauge.AbsoluteY = AbsoluteY;
            CircularGauge.ShowUM = ShowUM;
            CircularGauge.ShowName = ShowName;
            CircularGauge.IsLocked = false;
            CircularGauge.SnapToGrid = SnapToGrid;
            CircularGauge.SizeToGrid = SizeToGrid;
            CircularGauge.IsTemplate = IsTemplate;
            CircularGauge.IsCompass = IsCompass;
            CircularGauge.ShowHeading = ShowHeading;
            CircularGauge.RotateCompass = RotateCompass;
            CircularGauge.ShowTail = ShowTail;
            CircularGauge.MatchNeedleColor = MatchNeedleColor;
            CircularGauge.ShowLabels = ShowLabels;
            CircularGauge.ShowRanges = ShowRanges;
            CircularGauge.ShowGoodGreen = ShowGoodGreen;
            CircularGauge.ShowValueLabels = ShowValueLabels;

            await App.VehicleDash.SetCircularColors(App.IsDashDayTime, CircularGauge, GaugeParameter, true);


            CircularGauge.SizeChanged += GraphicGauge_SizeChanged;
            CircularGauge.Create();
            CircularGauge.BackgroundColor = await App.VehicleDash.GetBackgroundColor(App.IsDashDayTime, true);

            RightGaugeVScrollLayout.IsVisible = true;
            LeftGaugeVScrollLayout.IsVisible = ShowBothGauges;
            GaugeLayoutSeparator.IsVisible = ShowBothGauges;
            RightGaugeLayout.IsVisible = true;
            // A positive top margin is added to the layout height; for example, a request of 250
            // with margin 20 gives 270. Otherwise the layout's height request is left as it was.
            if (CircularGauge.MarginTop > 0)
            {
                RightGaugeLayout.HeightRequest = CircularGauge.HeightRequest + CircularGauge.MarginTop;
            }

            RightGaugeLayout.Children.Clear();
            RightGaugeLayout.Children.Add(CircularGauge);

            if (IsScrollToGauge)
            {
                await ScrollToGauge();
            }

            // Exceptions from the test run, the data read, the update or the IsCircle reset are
            // caught and dropped here, so the gauge already placed in the layout stays on screen.
            try
            {
                if (IsTestingGauge)
                {
                    await CircularGauge.TestAsync();
                }

                float Value = App.VehicleDash.GetCircularData(CircularGauge);
                string ValueText = Helper.FormatNumber(Value, Decimals);
                // Compass-type gauges get the reading truncated to an int heading through
                // UpdateCompass, so 271.8 becomes 271; all others get the value and its
                // Decimals-formatted text.
                if (CircularGauge.GaugeType == BfVehicleDash.GaugeTypes.Compass)
                {
                    CircularGauge.UpdateCompass((int)Value);
                }
                else
                {
                    CircularGauge.Update(Value, ValueText, true);
                }

                CircularGauge.IsCircle = IsCircleGauge;
            }
            catch { }
        }

        /// <summary>
        /// Fills both sides with circular gauges. The first ShowCircularGauge call builds a gauge
        /// into the right layout, and that gauge is then added to the left layout. The second call,
        /// with ShowBothGauges forced true, builds a new CircularGauge for the right side and
        /// replaces the field. Only the second call passes IsScrollToGauge, so scrolling happens
        /// once both sides are placed.
        /// </summary>
        private async Task ShowCircleGauge(bool IsScrollToGauge = false, bool EditThePage = false, bool IsForceEdit = false, bool ShowBothGauges = false)
        {
            await ShowCircularGauge(false, false, EditThePage, IsForceEdit, ShowBothGauges);
            LeftGaugeLayout.Children.Clear();
            LeftGaugeLayout.Children.Add(CircularGauge);
            LeftGaugeLayout.IsVisible = true;
            LeftGaugeLayout.WidthRequest = -1;
            LeftGaugeLayout.HeightRequest = -1;
            LeftGaugeLayout.BackgroundColor = await App.VehicleDash.GetBackgroundColor(App.IsDashDayTime, true);

            LeftGaugeVScrollLayout.IsVisible = true;
            // Forcing this flag makes the second build use the halved shared-screen sizes and show
            // the left side and the separator.
            ShowBothGauges = true;
            RightGaugeLayout.IsVisible = true;
            RightGaugeVScrollLayout.IsVisible = true;
            RightGaugeLayout.WidthRequest = -1;
            RightGaugeLayout.HeightRequest = -1;
            RightGaugeVScrollLayout.WidthRequest = -1;
            GaugeLayoutSeparator.IsVisible = true;

            // The size handler is attached to the first gauge while the field still refers to it,
            // before the second build replaces the field.
            CircularGauge.SizeChanged += GraphicGauge_SizeChanged;

            await ShowCircularGauge(IsScrollToGauge, false, EditThePage, IsForceEdit, ShowBothGauges);
        }

        /// <summary>
        /// Keeps the left layout at least as big as the rendered text gauge. It does nothing unless
        /// the page is in text mode, and nothing while the gauge's width is at most 40 and its
        /// height under 40. Image-only gauges also need a height above 40 before ResizeImage runs.
        /// Sizes only grow: a gauge 180 wide against a request of -1 sets both width requests to
        /// 180, and a later smaller size leaves them unchanged.
        /// </summary>
        private void TextGauge_SizeChanged(object sender, EventArgs e)
        {
            if (!IsTextGauge) return;
            if (TextGauge.Width <= 40 && TextGauge.Height < 40)
            {
                return;
            }

            if (TextGauge.IsImageOnly)
            {
                if (TextGauge.Height <= 40) return;
                ResizeImage();
            }

            SetLocationText();
            if (TextGauge.Width > LeftGaugeLayout.WidthRequest)
            {
                TextGauge.WidthRequest = TextGauge.Width;
                LeftGaugeLayout.WidthRequest = TextGauge.Width;
            }

            if (TextGauge.Height > LeftGaugeLayout.HeightRequest)
            {
                TextGauge.HeightRequest = TextGauge.Height;
                LeftGaugeLayout.HeightRequest = TextGauge.Height;
            }
        }

        /// <summary>
        /// Refreshes the location text only while the page is in graphic-gauge mode, so size
        /// changes are ignored when the page is in text mode.
        /// </summary>
        private void GraphicGauge_SizeChanged(object sender, EventArgs e)
        {
            if (IsGraphicGauge)
            {
                SetLocationText();
            }
        }

        /// <summary>
        /// Turns a demo string into a float rounded to Decimals places, treating a negative count
        /// as zero. Text that float.TryParse cannot read in the current culture gives -999;
        /// "3.14159" with 2 decimals gives 3.14. Math.Round accepts at most 15 decimals.
        /// </summary>
        private float ConvertDemoData(string DemoData, int Decimals)
        {
            if (Decimals < 0) Decimals = 0;
            if (!float.TryParse(DemoData, out var Value))
            {
                Value = -999;
            }
            else
            {
                Value = (float)Math.Round(Value, Decimals);
            }

            return Value;
        }
        #endregion
    }
}
