/*
 * Builds dashboard gauges, places them on the page and refreshes their readings. LoadCircularGauge
 * fills the shared CircularGauge field from a stored gauge parameter set and updates page-wide
 * flags and filler counters. AddLinearGauge and AddCircularGauge then read the LinearGauge or
 * CircularGauge field, correct its position through the matching Check method, write any corrected
 * position back to App.VehicleDash.GaugeParameters and put the gauge into GaugesAbsoluteLayout.
 * ForceZOrderGauges reorders text gauges within that layout afterwards, and ShowGaugeData walks
 * whichever layout is in use and pushes current data into each gauge it finds.
 */
using FennoVan;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    public partial class DashView : AsyncBasePage
    {
        /// <summary>
        /// Replaces whatever the CircularGauge field held with a new gauge, so AddCircularGauge,
        /// CheckCircularGaugeXY and the SizeChanged handler see this gauge only after the call.
        /// Index is stored on the gauge and is also the slot AddCircularGauge later writes
        /// corrected coordinates into.
        /// </summary>
        async Task LoadCircularGauge(BfVehicleDash.GaugeParameter GaugeParameter, int Index)
        {
            IsCircularGauge = true;
            CircularGauge = new BfCircularGauge();
            CircularGauge.Index = Index;
            CircularGauge.GaugeId = GaugeParameter.GaugeId;
            CircularGauge.GaugeType = GaugeParameter.GaugeType;
            CircularGauge.Name = GaugeParameter.Name;
            CircularGauge.Decimals = GaugeParameter.Decimals;

            // An unlocked gauge clears IsGaugesAllLocked. This method only clears the flag and
            // never sets it back to true.
            CircularGauge.IsLocked = GaugeParameter.IsLocked;
            if (!CircularGauge.IsLocked)
                IsGaugesAllLocked = false;
            CircularGauge.IsCircle = GaugeParameter.IsCircle;
            CircularGauge.IsSpeedometerGauge = GaugeParameter.IsSpeedometerGauge;
            CircularGauge.IsTextGaugeInDash = App.VehicleDash.IsTextGaugeInDash(CircularGauge.GaugeId);
            CircularGauge.IsCompass = GaugeParameter.IsCompass;
            CircularGauge.ShowHeading = GaugeParameter.ShowHeading;
            CircularGauge.RotateCompass = GaugeParameter.RotateCompass;
            CircularGauge.StartAngle = GaugeParameter.StartAngle;
            CircularGauge.SweepAngle = GaugeParameter.SweepAngle;
            CircularGauge.CounterClockwise = GaugeParameter.CounterClockwise;
            CircularGauge.KnobRadius = GaugeParameter.KnobRadius;
            CircularGauge.NeedleLength = GaugeParameter.NeedleLength;
            CircularGauge.NeedleThickness = GaugeParameter.NeedleThickness;
            CircularGauge.ScaleLabelFontSize = GaugeParameter.ScaleLabelFontSize;
            CircularGauge.RimWidth = GaugeParameter.RimWidth;
            CircularGauge.RangeWidth = GaugeParameter.RangeWidth;
            CircularGauge.StartRange = GaugeParameter.StartRange;
            CircularGauge.EndRange = GaugeParameter.EndRange;
            CircularGauge.Interval = GaugeParameter.Interval;
            CircularGauge.SubInterval = GaugeParameter.SubInterval;
            CircularGauge.IsMetric = GaugeParameter.IsMetric;
            CircularGauge.IsAdapterBuffer = GaugeParameter.IsAdapterBuffer;
            // For an adapter buffer gauge, the stored end range is replaced by the MessageQueueMax
            // setting. An interval still at 10.0 is rescaled to a tenth of that range, so a
            // MessageQueueMax of 500 gives an interval of 50. Any other stored interval is kept as
            // it is.
            if (CircularGauge.IsAdapterBuffer)
            {
                CircularGauge.EndRange = App.Settings.Data.MessageQueueMax;
                if (CircularGauge.Interval == 10.0)
                    CircularGauge.Interval = CircularGauge.EndRange / 10;
            }
            CircularGauge.GoodRange = GaugeParameter.GoodRange;
            CircularGauge.NameFontSize = GaugeParameter.NameFontSize;
            CircularGauge.ValueFontSize = GaugeParameter.ValueFontSize;
            CircularGauge.NameFontAttribute = GaugeParameter.NameFontAttribute;
            CircularGauge.ValueFontAttribute = GaugeParameter.ValueFontAttribute;
            CircularGauge.GaugePercent = GaugeParameter.GaugePercent;
            // A stored percent of 0 is treated as full size, 100.
            if (CircularGauge.GaugePercent == 0)
                CircularGauge.GaugePercent = 100.0;
            CircularGauge.GaugeWidth = GaugeParameter.GaugeWidth;
            // A stored width or height of -999 becomes 0 on the gauge; any other value passes
            // through unchanged.
            if (CircularGauge.GaugeWidth == -999)
                CircularGauge.GaugeWidth = 0;
            CircularGauge.GaugeHeight = GaugeParameter.GaugeHeight;
            if (CircularGauge.GaugeHeight == -999)
                CircularGauge.GaugeHeight = 0;
            // The four range objects already on the gauge are filled by Copy from the stored
            // ranges. The Shown flags copied along with them are overwritten just below.
            CircularGauge.WarningLowRange.Copy(GaugeParameter.WarningLowRange);
            CircularGauge.WarningHighRange.Copy(GaugeParameter.WarningHighRange);
            CircularGauge.DangerLowRange.Copy(GaugeParameter.DangerLowRange);
            CircularGauge.DangerHighRange.Copy(GaugeParameter.DangerHighRange);
            // The ranges start hidden on initial startup or when coming back from the gauge
            // customize page, unless the page is being reloaded. In every other case the stored
            // Shown flags are restored.
            if (IsInitialStartup || App.PreviousPageId == App.ClassId(App.Pages.GaugeCustomize))
            {
                if (!App.IsReloadingPage)
                {
                    CircularGauge.WarningLowRange.Shown = false;
                    CircularGauge.WarningHighRange.Shown = false;
                    CircularGauge.DangerLowRange.Shown = false;
                    CircularGauge.DangerHighRange.Shown = false;
                }
                else
                {
                    CircularGauge.WarningLowRange.Shown = GaugeParameter.WarningLowRange.Shown;
                    CircularGauge.WarningHighRange.Shown = GaugeParameter.WarningHighRange.Shown;
                    CircularGauge.DangerLowRange.Shown = GaugeParameter.DangerLowRange.Shown;
                    CircularGauge.DangerHighRange.Shown = GaugeParameter.DangerHighRange.Shown;
                }
            }
            else
            {
                CircularGauge.WarningLowRange.Shown = GaugeParameter.WarningLowRange.Shown;
                CircularGauge.WarningHighRange.Shown = GaugeParameter.WarningHighRange.Shown;
                CircularGauge.DangerLowRange.Shown = GaugeParameter.DangerLowRange.Shown;
                CircularGauge.DangerHighRange.Shown = GaugeParameter.DangerHighRange.Shown;
            }

            // During a screenshot both alert kinds are switched off for this gauge, whatever the
            // stored settings say.
            if (TakeScreenShot)
            {
                CircularGauge.ShowVisibleAlert = false;
                CircularGauge.ShowDrivingAlert = false;
            }
            else
            {
                CircularGauge.ShowVisibleAlert = GaugeParameter.ShowVisibleAlert;
                CircularGauge.ShowDrivingAlert = GaugeParameter.ShowDrivingAlert;
            }

            CircularGauge.SnapToGrid = GaugeParameter.SnapToGrid;
            CircularGauge.SizeToGrid = GaugeParameter.SizeToGrid;
            CircularGauge.ShowUM = GaugeParameter.ShowUM;
            CircularGauge.ShowName = GaugeParameter.ShowName;
            CircularGauge.GroupNo = GaugeParameter.GroupNo;
            CircularGauge.MarginLeft = GaugeParameter.MarginLeft;
            CircularGauge.MarginRight = GaugeParameter.MarginRight;
            CircularGauge.MarginTop = GaugeParameter.MarginTop;
            CircularGauge.MarginMiddle = GaugeParameter.MarginMiddle;
            CircularGauge.MarginBottom = GaugeParameter.MarginBottom;
            CircularGauge.AbsoluteX = GaugeParameter.AbsoluteX;
            CircularGauge.AbsoluteY = GaugeParameter.AbsoluteY;
            CircularGauge.ActualWidth = GaugeParameter.ActualWidth;
            CircularGauge.ActualHeight = GaugeParameter.ActualHeight;
            CircularGauge.ShowTail = GaugeParameter.ShowTail;
            CircularGauge.MatchNeedleColor = GaugeParameter.MatchNeedleColor;
            CircularGauge.ShowRanges = GaugeParameter.ShowRanges;
            CircularGauge.ShowLabels = GaugeParameter.ShowLabels;
            CircularGauge.ShowGoodGreen = GaugeParameter.ShowGoodGreen;
            CircularGauge.ShowValueLabels = GaugeParameter.ShowValueLabels;
            CircularGauge.IsCountDown = GaugeParameter.IsCountDown;
            CircularGauge.IsCounterGauge = GaugeParameter.IsCounterGauge;
            CircularGauge.IsMilesCounter = GaugeParameter.IsMilesCounter;
            // Counter gauges get their value and total from fixed demo figures in demo mode and
            // from the stored counters otherwise. The else-if means the compass flags below are
            // only set for a gauge that is not a counter.
            if (CircularGauge.IsCounterGauge)
            {
                if (App.IsDemoMode)
                {
                    if (CircularGauge.IsMilesCounter)
                    {
                        CircularGauge.Value = 2700.9199219f;
                        CircularGauge.MilesCounterOdometer = (float)135046;
                    }
                    else
                    {
                        CircularGauge.Value = 1458.32f;
                        CircularGauge.HoursCounterTotalHours = (float)72916;
                    }
                }
                else
                {
                    if (CircularGauge.IsMilesCounter)
                    {
                        CircularGauge.Value = (float)GaugeParameter.MilesCounter;
                        CircularGauge.MilesCounterOdometer = (float)GaugeParameter.MilesCounterOdometer;
                    }
                    else
                    {
                        CircularGauge.Value = (float)GaugeParameter.HoursCounter;
                        CircularGauge.HoursCounterTotalHours = (float)GaugeParameter.HoursCounterTotalHours;
                    }
                }
            }
            else if (CircularGauge.IsCompass)
            {
                // A compass gauge makes the page require GPS when the GPS compass setting is on;
                // otherwise it sets IsUsingCompass instead.
                HasCompassGauge = true;
                if (App.Settings.Data.UseGPSCompass)
                    IsGPSRequired = true;
                else
                    IsUsingCompass = true;
            }
            // Colors are loaded for day when App.IsDashNightTime is false, and this happens before
            // Create() is called on the gauge.
            await App.VehicleDash.LoadColors(!App.IsDashNightTime, CircularGauge, GaugeParameter);

            CircularGauge.Create();
            CircularGauge.SizeChanged += CircularGauge_SizeChanged;
            // FillerCount is a running total across gauges, and FillerIndex advances by one plus
            // that total. Example: starting from 0 with a filler of 2, FillerCount becomes 2 and
            // FillerIndex grows by 3. A following gauge with no filler still adds 1 + 2.
            if (App.IsLandscape)
                FillerCount += GaugeParameter.LandscapeFiller;
            else
                FillerCount += GaugeParameter.PortraitFiller;
            FillerIndex += 1 + FillerCount;

            // After clearing, exactly one tap recognizer is attached. It is a single tap when
            // ScrollPanSwitching is on, or when a locked gauge is a miles or hours counter, an
            // input buffer, a compass using the GPS compass, or a speedometer using GPS speed.
            // Every other gauge gets a double tap.
            CircularGauge.GestureRecognizers.Clear();
            if (ScrollPanSwitching ||
                (CircularGauge.IsLocked &&
                    (
                        CircularGauge.GaugeType == BfVehicleDash.GaugeTypes.MilesCounter ||
                        CircularGauge.GaugeType == BfVehicleDash.GaugeTypes.HoursCounter ||
                        CircularGauge.GaugeType == BfVehicleDash.GaugeTypes.InputBuffer ||
                        (CircularGauge.GaugeType == BfVehicleDash.GaugeTypes.Compass && App.Settings.Data.UseGPSCompass) ||
                        (CircularGauge.GaugeType == BfVehicleDash.GaugeTypes.Speedometer && App.Settings.Data.UseGPSSpeed)
                    )
                )
            )
            {
                TapGestureRecognizer ClickedTapGestureRecognizer = new TapGestureRecognizer();
                ClickedTapGestureRecognizer.NumberOfTapsRequired = 1;
                ClickedTapGestureRecognizer.Tapped += GraphicGauge_Clicked;
                CircularGauge.GestureRecognizers.Add(ClickedTapGestureRecognizer);
            }
            else
            {
                TapGestureRecognizer DoubleClickedTapGestureRecognizer = new TapGestureRecognizer();
                DoubleClickedTapGestureRecognizer.NumberOfTapsRequired = 2;
                DoubleClickedTapGestureRecognizer.Tapped += GraphicGauge_DoubleClicked;
                CircularGauge.GestureRecognizers.Add(DoubleClickedTapGestureRecognizer);
            }

            // Dragging is offered only in absolute layout and only for unlocked gauges.
            if (App.VehicleDash.Data.IsAbsoluteLayout && !CircularGauge.IsLocked)
            {
                PanGestureRecognizer PanGesture = new PanGestureRecognizer();
                PanGesture.PanUpdated += PanGesture_PanUpdated;
                CircularGauge.GestureRecognizers.Add(PanGesture);
            }
        }

        /// <summary>
        /// Reads the shared LinearGauge field. The position check runs when either coordinate is
        /// -999 or when auto-resizing is off. If the check corrected anything, the rounded
        /// coordinates are saved to GaugeParameters[Index], GaugesUpdated is set and GaugeChanged
        /// is cleared.
        /// </summary>
        void AddLinearGauge(int Index)
        {
            if (LinearGauge.AbsoluteX == -999 || LinearGauge.AbsoluteY == -999 || !IsAutoResizing)
            {
                if (CheckLinearGaugeXY())
                {
                    GaugeChanged = false;
                    GaugesUpdated = true;
                    App.VehicleDash.GaugeParameters[Index].AbsoluteX = Math.Round(LinearGauge.AbsoluteX);
                    App.VehicleDash.GaugeParameters[Index].AbsoluteY = Math.Round(LinearGauge.AbsoluteY);
                }
            }
            // Flags 0 means the bounds are plain device units. They are shifted by the full-screen
            // offsets, and the gauge keeps its requested size.
            AbsoluteLayout.SetLayoutFlags(LinearGauge, 0);
            AbsoluteLayout.SetLayoutBounds(LinearGauge, new Rectangle(LinearGauge.AbsoluteX + App.FullScreenOffsetX, LinearGauge.AbsoluteY + App.FullScreenOffsetY, LinearGauge.WidthRequest, LinearGauge.HeightRequest));
            // Inserted at index 0, so a linear gauge sits beneath every child already in the
            // layout.
            GaugesAbsoluteLayout.Children.Insert(0, LinearGauge);
        }

        /// <summary>
        /// Same position check and write-back as AddLinearGauge, applied to the shared
        /// CircularGauge field.
        /// </summary>
        void AddCircularGauge(int Index)
        {
            if (CircularGauge.AbsoluteX == -999 || CircularGauge.AbsoluteY == -999 || !IsAutoResizing)
            {
                if (CheckCircularGaugeXY())
                {
                    GaugeChanged = false;
                    GaugesUpdated = true;
                    App.VehicleDash.GaugeParameters[Index].AbsoluteX = Math.Round(CircularGauge.AbsoluteX);
                    App.VehicleDash.GaugeParameters[Index].AbsoluteY = Math.Round(CircularGauge.AbsoluteY);
                }
            }
            AbsoluteLayout.SetLayoutFlags(CircularGauge, 0);
            AbsoluteLayout.SetLayoutBounds(CircularGauge, new Rectangle(CircularGauge.AbsoluteX + App.FullScreenOffsetX, CircularGauge.AbsoluteY + App.FullScreenOffsetY, CircularGauge.WidthRequest, CircularGauge.HeightRequest));
            // Appended at the end, so a circular gauge sits above the children added before it.
            GaugesAbsoluteLayout.Children.Add(CircularGauge);
        }

        /// <summary>
        /// Sets RightOffset and BottomOffset for the shared LinearGauge. Only the offset across the
        /// bar's direction starts at 150 minus half the bar width. Label allowance is subtracted
        /// when the scale is not on top, and the name/value height comes off the bottom. Both are
        /// then scaled by SizeFactor and rounded.
        /// </summary>
        void CalculateBottomRight()
        {
            RightOffset = 0;
            BottomOffset = 0;
            // Example: a vertical gauge with BarWidth 40 starts with RightOffset 130 and
            // BottomOffset 0.
            if (LinearGauge.VerticalOrientation)
                RightOffset = 150 - (LinearGauge.BarWidth / 2);
            else
                BottomOffset = 150 - (LinearGauge.BarWidth / 2);

            double Allowance = 0;
            if (LinearGauge.ShowLabels)
            {
                // Allowance is 15 plus the label offset, plus a text size, plus WidthHeightOffset
                // times SizeFactor. For vertical gauges the text size is half the character count
                // of the end range times the font size: an end range of 100 with font 12 gives 3 ×
                // 12 / 2 = 18. Horizontal gauges use the scale label font size directly.
                double TextWidth = 0;
                Allowance = 15 + LinearGauge.LinearScale.LabelOffset;
                double WidthHeightOffset = LinearGauge.WidthHeightOffset * LinearGauge.SizeFactor;
                if (LinearGauge.VerticalOrientation)
                    TextWidth = (LinearGauge.GaugeEndRange.ToString().Length * LinearGauge.LinearScale.LabelFontSize) / 2;
                else
                    TextWidth = LinearGauge.ScaleLabelFontSize;
                Allowance += TextWidth + WidthHeightOffset;
            }

            // Continuing the example with LabelOffset 5, WidthHeightOffset 10 and SizeFactor 1,
            // Allowance is 15 + 5 + 18 + 10 = 48, and RightOffset drops from 130 to 82.
            if (!LinearGauge.ScaleOnTop)
            {
                if (LinearGauge.VerticalOrientation)
                    RightOffset -= Allowance;
                else
                    BottomOffset -= Allowance;
            }
            if (LinearGauge.IsNameValue)
                BottomOffset -= LinearGauge.NameValueLayout.Height;

            // This is a second SizeFactor multiplication, applied after WidthHeightOffset was
            // already multiplied by it inside Allowance.
            RightOffset = Math.Round(RightOffset * LinearGauge.SizeFactor);
            BottomOffset = Math.Round(BottomOffset * LinearGauge.SizeFactor);
        }

        /// <summary>
        /// Corrects the shared TextGauge's position and returns true when a correction counts as an
        /// issue.
        /// </summary>
        bool CheckTextGaugeXY()
        {
            bool WasIssue = false;
            double Width;
            // The size falls back from the measured gauge size, to the requested size, to the base
            // size times SizeFactor; each step is taken only when the previous value is not
            // positive.
            if (TextGauge.ActualGaugeWidth > 0)
                Width = TextGauge.ActualGaugeWidth;
            else
                Width = TextGauge.WidthRequest;
            if (Width <= 0)
                Width = BfTextGauge.BaseWidth * TextGauge.SizeFactor;
            double Height;
            if (TextGauge.ActualGaugeHeight > 0)
                Height = TextGauge.ActualGaugeHeight;
            else
                Height = TextGauge.HeightRequest;
            if (Height <= 0)
                Height = BfTextGauge.BaseHeight * TextGauge.SizeFactor;
            // A negative coordinate is always reset to 0, but -999 is not reported as an issue.
            // The layout methods use that value to mean no position is set.
            if (TextGauge.AbsoluteX < 0)
            {
                if (TextGauge.AbsoluteX != -999)
                    WasIssue = true;
                TextGauge.AbsoluteX = 0;
            }
            if (TextGauge.AbsoluteY < 0)
            {
                if (TextGauge.AbsoluteY != -999)
                    WasIssue = true;
                TextGauge.AbsoluteY = 0;
            }
            // Going past the first limit (image width at maximum width, minus the gauge width) is
            // tolerated. Only a coordinate beyond ten times the screen width is clamped to that
            // figure and reported.
            if (TextGauge.AbsoluteX > 0)
            {
                double MaxX = TextGauge.GetImageWidth(BfTextGauge.MaxWidth(this)) - Width;
                if (TextGauge.AbsoluteX > MaxX)
                {
                    MaxX = App.ScreenSize.Width(this) * 10;
                    if (TextGauge.AbsoluteX > MaxX)
                    {
                        WasIssue = true;
                        TextGauge.AbsoluteX = (int)Math.Round(MaxX);
                    }
                }
            }
            // The vertical check mirrors the horizontal one, but its fallback limit is ten times
            // BfTextGauge.MaxHeight rather than a screen height.
            if (TextGauge.AbsoluteY > 0)
            {
                double MaxY = TextGauge.GetImageHeight(BfTextGauge.MaxHeight(this)) - Height;
                if (TextGauge.AbsoluteY > MaxY)
                {
                    MaxY = BfTextGauge.MaxHeight(this) * 10;
                    if (TextGauge.AbsoluteY > MaxY)
                    {
                        WasIssue = true;
                        TextGauge.AbsoluteY = (int)Math.Round(MaxY);
                    }
                }
            }
            return WasIssue;
        }

        /// <summary>
        /// Corrects the shared LinearGauge's position against its OffsetX and OffsetY, returning
        /// true on any change. Unlike the text gauge check, a -999 coordinate is raised to the
        /// offset and reported as an issue.
        /// </summary>
        bool CheckLinearGaugeXY()
        {
            bool WasIssue = false;
            if (LinearGauge.AbsoluteX < LinearGauge.OffsetX)
            {
                WasIssue = true;
                LinearGauge.AbsoluteX = LinearGauge.OffsetX;
            }
            if (LinearGauge.AbsoluteY < LinearGauge.OffsetY)
            {
                WasIssue = true;
                LinearGauge.AbsoluteY = LinearGauge.OffsetY;
            }
            // The first limit counts the offset on top of the position. As with text gauges, a
            // position past it is left alone unless it also exceeds ten times the screen size, in
            // which case it is clamped to that figure.
            if (LinearGauge.AbsoluteX > 0)
            {
                double MaxX = App.ScreenSize.Width(this) - LinearGauge.WidthRequest;
                if (LinearGauge.AbsoluteX + LinearGauge.OffsetX > MaxX)
                {
                    MaxX = App.ScreenSize.Width(this) * 10;
                    if (LinearGauge.AbsoluteX > MaxX)
                    {
                        WasIssue = true;
                        LinearGauge.AbsoluteX = (int)Math.Round(MaxX);
                    }
                }
            }
            if (LinearGauge.AbsoluteY > 0)
            {
                double MaxY = App.ScreenSize.Height(this) - LinearGauge.HeightRequest;
                if (LinearGauge.AbsoluteY + LinearGauge.OffsetY > MaxY)
                {
                    MaxY = App.ScreenSize.Height(this) * 10;
                    if (LinearGauge.AbsoluteY > MaxY)
                    {
                        WasIssue = true;
                        LinearGauge.AbsoluteY = (int)Math.Round(MaxY);
                    }
                }
            }
            return WasIssue;
        }

        /// <summary>
        /// Corrects the shared CircularGauge's position while allowing for its Scale, returning
        /// true on any change.
        /// </summary>
        bool CheckCircularGaugeXY()
        {
            bool WasIssue = false;
            // OffsetWidth is half the requested width times (Scale - 1). Example: width 200 at
            // Scale 1.2 gives 20, so an AbsoluteX of 10 yields CenterX -10 and X is reset to 0. A
            // Scale below 1 makes the offset negative, so a slightly negative AbsoluteX can pass.
            double OffsetWidth = (CircularGauge.WidthRequest / 2) * (CircularGauge.Scale - 1);
            double OffsetHeight = (CircularGauge.HeightRequest / 2) * (CircularGauge.Scale - 1);
            double CenterX = CircularGauge.AbsoluteX - OffsetWidth;
            double CenterY = CircularGauge.AbsoluteY - OffsetHeight;
            if (CenterX < 0)
            {
                WasIssue = true;
                CircularGauge.AbsoluteX = 0;
            }
            if (CenterY < 0)
            {
                WasIssue = true;
                CircularGauge.AbsoluteY = 0;
            }
            // The upper limits ignore Scale. A position past screen size minus requested size is
            // clamped only beyond ten times the screen size.
            if (CircularGauge.AbsoluteX > 0)
            {
                double MaxX = App.ScreenSize.Width(this) - CircularGauge.WidthRequest;
                if (CircularGauge.AbsoluteX > MaxX)
                {
                    MaxX = App.ScreenSize.Width(this) * 10;
                    if (CircularGauge.AbsoluteX > MaxX)
                    {
                        WasIssue = true;
                        CircularGauge.AbsoluteX = (int)Math.Round(MaxX);
                    }
                }
            }
            if (CircularGauge.AbsoluteY > 0)
            {
                double MaxY = App.ScreenSize.Height(this) - CircularGauge.HeightRequest;
                if (CircularGauge.AbsoluteY > MaxY)
                {
                    MaxY = App.ScreenSize.Height(this) * 10;
                    if (CircularGauge.AbsoluteY > MaxY)
                    {
                        WasIssue = true;
                        CircularGauge.AbsoluteY = (int)Math.Round(MaxY);
                    }
                }
            }
            return WasIssue;
        }

        /// <summary>
        /// Moves flagged text gauges to index 0, drawing them below the others. It does nothing
        /// when there is only one graphic gauge, checked by GaugeCount alone.
        /// </summary>
        void ForceZOrderGauges()
        {
            if (App.VehicleDash.GaugeCount == 1)
                return;

            // The three passes run in order: border-only, then behind, then backdrop. Each later
            // pass pushes its gauges further back, so backdrop gauges end up lowest. A gauge with
            // several flags is moved once per matching pass.
            if (IsBorderOnlyGauges)
            {
                for (int Index = 0; Index < GaugesAbsoluteLayout.Children.Count; Index++)
                {
                    if (GaugesAbsoluteLayout.Children[Index] is BfTextGauge)
                    {
                        BfTextGauge TempTextGauge = (BfTextGauge)GaugesAbsoluteLayout.Children[Index];
                        if (TempTextGauge.IsBorderOnly)
                        {
                            // Removing at Index and then inserting at 0 leaves every later child
                            // at its old index, so the forward loop skips nothing. Flagged gauges
                            // within one pass reverse their relative order.
                            GaugesAbsoluteLayout.Children.Remove(TempTextGauge);
                            GaugesAbsoluteLayout.Children.Insert(0, TempTextGauge);
                        }
                    }
                }
            }
            if (IsBehindGauges)
            {
                for (int Index = 0; Index < GaugesAbsoluteLayout.Children.Count; Index++)
                {
                    if (GaugesAbsoluteLayout.Children[Index] is BfTextGauge)
                    {
                        BfTextGauge TempTextGauge = (BfTextGauge)GaugesAbsoluteLayout.Children[Index];
                        if (TempTextGauge.IsBehind)
                        {
                            GaugesAbsoluteLayout.Children.Remove(TempTextGauge);
                            GaugesAbsoluteLayout.Children.Insert(0, TempTextGauge);
                        }
                    }
                }
            }
            if (IsBackDropGauges)
            {
                for (int Index = 0; Index < GaugesAbsoluteLayout.Children.Count; Index++)
                {
                    if (GaugesAbsoluteLayout.Children[Index] is BfTextGauge)
                    {
                        BfTextGauge TempTextGauge = (BfTextGauge)GaugesAbsoluteLayout.Children[Index];
                        if (TempTextGauge.IsBackDrop)
                        {
                            GaugesAbsoluteLayout.Children.Remove(TempTextGauge);
                            GaugesAbsoluteLayout.Children.Insert(0, TempTextGauge);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every gauge in the active layout, stopping as soon as IsExiting is seen. Index
        /// starts at -1 so an error raised before the loop reports that no child was reached.
        /// </summary>
        async Task ShowGaugeData()
        {
            int Index = -1;
            try
            {
                if (App.VehicleDash.Data.IsAbsoluteLayout)
                {
                    // A missing layout is reported by email only while TempShowError is still
                    // false, which stops repeat notices.
                    if (GaugesAbsoluteLayout == null)
                    {
                        if (!TempShowError)
                        {
                            TempShowError = true;
                            await Email.SendNotification("DashView ShowGaugeData - GaugesAbsoluteLayout is null, Text Gauges=" + App.VehicleDash.TextCount.ToString() + "Graphic Gauges=" + App.VehicleDash.GaugeCount.ToString(), true);
                        }
                        return;
                    }
                    // Absolute layout holds all gauge kinds directly, including text gauges. Other
                    // children are skipped.
                    for (Index = 0; Index < GaugesAbsoluteLayout.Children.Count; Index++)
                    {
                        if (IsExiting)
                            return;
                        if (GaugesAbsoluteLayout.Children[Index] is BfTextGauge)
                        {
                            BfTextGauge TempTextGauge = (BfTextGauge)GaugesAbsoluteLayout.Children[Index];
                            await ShowTextGaugeData(TempTextGauge, false);
                        }
                        else if (GaugesAbsoluteLayout.Children[Index] is BfLinearGauge)
                        {
                            BfLinearGauge TempLinearGauge = (BfLinearGauge)GaugesAbsoluteLayout.Children[Index];
                            await ShowLinearGaugeData(TempLinearGauge);
                        }
                        else if (GaugesAbsoluteLayout.Children[Index] is BfCircularGauge)
                        {
                            BfCircularGauge TempCircularGauge = (BfCircularGauge)GaugesAbsoluteLayout.Children[Index];
                            await ShowCircularGaugeData(TempCircularGauge);
                        }
                    }
                }
                else
                {
                    if (GaugesStackLayout == null)
                    {
                        if (!TempShowError)
                        {
                            TempShowError = true;
                            await Email.SendNotification("DashView ShowGaugeData - GaugesStackLayout is null, Text Gauges=" + App.VehicleDash.TextCount.ToString() + "Graphic Gauges=" + App.VehicleDash.GaugeCount.ToString(), true);
                        }
                        return;
                    }
                    // Stack layout is two levels deep: each child is treated as a row StackLayout
                    // holding linear and circular gauges, and text gauges are not refreshed here.
                    // A child that is not a StackLayout makes the cast throw, which lands in the
                    // catch below.
                    for (Index = 0; Index < GaugesStackLayout.Children.Count; Index++)
                    {
                        if (IsExiting)
                            return;
                        StackLayout GaugeRowLayout = (StackLayout)GaugesStackLayout.Children[Index];
                        for (int RowIndex = 0; RowIndex < GaugeRowLayout.Children.Count; RowIndex++)
                        {
                            if (GaugeRowLayout.Children[RowIndex] is BfLinearGauge)
                            {
                                BfLinearGauge TempLinearGauge = (BfLinearGauge)GaugeRowLayout.Children[RowIndex];
                                await ShowLinearGaugeData(TempLinearGauge);
                            }
                            else if (GaugeRowLayout.Children[RowIndex] is BfCircularGauge)
                            {
                                BfCircularGauge TempCircularGauge = (BfCircularGauge)GaugeRowLayout.Children[RowIndex];
                                await ShowCircularGaugeData(TempCircularGauge);
                            }
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                // Index here is the child index in absolute layout or the row index in stack
                // layout, which points the error report at the item that failed.
                await RaiseSystemError("DashView ShowGaugeData - IsAbsoluteLayout=" + App.VehicleDash.Data.IsAbsoluteLayout.ToString() + ", Index = " + Index.ToString() + ", IsPageLoaded=" + IsPageLoaded.ToString(), Exc);
            }
        }
    }
}
