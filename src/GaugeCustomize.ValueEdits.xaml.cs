/*
 * Validates and applies what the user types into the gauge customisation entries: sizes,
 * locations, scale range and ticks, angles, needle and bar dimensions, font sizes, spacings,
 * fillers, tire number, decimals and image opacity. Each handler returns true at once while
 * IsClearingPage is set. Otherwise it reads or prompts for a value, rejects bad input with
 * ShowEditAlert and a false result, and on success stores the value, rewrites the entry in
 * normalised form and sets IsGaugeChanged. The shared helpers signal outcomes with sentinels: -999
 * for cancel or cleared, and -1000 or -1 for rejected. A height change on a graphic gauge also
 * rescales fonts and spacings and keeps width equal to height.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
 
namespace FennoVan
{
	public partial class GaugeCustomize: AsyncBasePage
	{
        /// <summary>
        /// Returns false only when EditNumeric gives a negative result, which means the edit was
        /// cancelled. Every other path returns true, including the IsForceEdit path, which stores
        /// nothing.
        /// </summary>
        private async Task<bool> GaugeHeight_Edit()
        {
            // While the page is being cleared, the edit counts as accepted, with no prompt and no
            // state change.
            if (IsClearingPage)
                return true;

            // With the backdrop showing, the edit is likewise accepted without touching any state.
            if (IsBackDrop)
                return true;

            string NameLabel = Language.Base.Gauges_Customize_Size + " " + Language.Base.Gauges_Customize_SizeHeight;
            double NewValue = await EditNumeric(GaugeHeightEntry, NameLabel);
            if (NewValue < 0)// Cancel Edit
                return false;
            SetGaugeSizeText();
            // Both sides are rounded to whole numbers before comparing, so 100.2 against 100.4
            // counts as unchanged. Math.Round rounds halves to even, so 100.5 becomes 100 and
            // 101.5 becomes 102.
            bool GaugeChanged = !(Math.Round(GaugeHeight) == Math.Round(NewValue));
            if (!GaugeChanged && !IsForceEdit)
                return true;

            // A zero entry is replaced by the current height on image gauges and by MinGaugeHeight
            // on border-only gauges; other kinds keep 0. GaugeChanged was computed before this
            // step. So an image gauge at height 120 given 0 still counts as changed, and 120 is
            // stored again.
            if (NewValue == 0)
            {
                if (IsImageGauge)
                    NewValue = GaugeHeight;
                else if (IsBorderOnlyGauge)
                    NewValue = MinGaugeHeight;
            }

            if (IsForceEdit)
                return true;

            if (GaugeChanged)
            {
                IsGaugeChanged = true;
                // The size is now an absolute height rather than a percentage.
                IsGaugePercent = false;

                ActualHeight = 0;
                GaugeHeight = NewValue;
                GaugeHeightEntry.Text = GaugeHeightEntryText;

                // Graphic gauges are kept square. A new height also becomes the width, and the
                // width entry copies the height entry's text.
                if (IsGraphicGauge)
                {
                    if (GaugeHeight > 0)
                    {
                        // Converts the height to a percentage, for example height 200 with
                        // HeightFactor 4 gives 50.
                        double NewPercent = GaugeHeight / HeightFactor;
                        // AdjustFontSize and AdjustSpacings scale by NewPercent divided by the
                        // current GaugePercent. They must run before GaugePercent is overwritten
                        // below, or the ratio would be 1 and nothing would scale.
                        AdjustFontSize(NewPercent);
                        AdjustSpacings(NewPercent);
                        GaugePercent = NewPercent;
                        GaugePercentEntry.Text = GaugeSizeEntryText;
                    }

                    ActualWidth = 0;
                    GaugeWidth = GaugeHeight;
                    GaugeWidthEntry.Text = GaugeHeightEntry.Text;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks that the width and height combination is usable before the size is accepted.
        /// Error holds true while the sizes are acceptable and is set false on failure. An image
        /// gauge with no percent fails if either width or height is 0. A border-only gauge fails
        /// only when both are 0. All other gauge kinds pass.
        /// </summary>
        private async Task<bool> EditGaugeWidthHeight()
        {
            string ErrorText = "";
            bool Error = true;
            if (IsImageGauge)
            {
                if (GaugePercent == 0)
                {
                    if (GaugeWidth == 0 || GaugeHeight == 0)
                    {
                        Error = false;
                        ErrorText = Language.Base.Gauges_Customize_SizeWidthHeightEdit;
                    }
                }
            }
            else if (IsBorderOnlyGauge)
            {
                if (GaugeWidth == 0 && GaugeHeight == 0)
                {
                    Error = false;
                    ErrorText = Language.Base.Gauges_Customize_SizeWidthHeightEdit;
                }
            }

            if (!Error)
            {
                string NameLabel = Language.Base.Gauges_Customize_Size;
                await ShowEditAlert(NameLabel, ErrorText);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reduces a text gauge width by half the border width, truncated to an int, for each shown
        /// side border. The left side counts only when BorderWidth exceeds 1. For example,
        /// BorderWidth 5 with both sides shown gives an offset of 2 + 2 = 4, so 100 becomes 96.
        /// </summary>
        private double GetTextGaugeWidth(double TextGaugeWidth)
        {
            // -1 marks a gauge that is not shown and is passed back unchanged, with no border
            // offset.
            if (TextGaugeWidth == -1) //not showing gauge. slightly different border calculation
                return TextGaugeWidth;

            int Offset = 0;
            if (ShowLeftBorder && (BorderWidth > 1))
                Offset += (int)(BorderWidth / 2);
            if (ShowRightBorder)            
                Offset += (int)(BorderWidth / 2);

            TextGaugeWidth -= Offset;
            return TextGaugeWidth;
        }

        /// <summary>
        /// Same calculation as GetTextGaugeWidth, using the top and bottom borders. The top border
        /// counts only when BorderWidth exceeds 1.
        /// </summary>
        private double GetTextGaugeHeight(double TextGaugeHeight)
        {
            if (TextGaugeHeight == -1)  //not showing gauge. slightly different border calculation
                return TextGaugeHeight;

            int Offset = 0;
            if (ShowTopBorder && (BorderWidth > 1))
                Offset += (int)(BorderWidth / 2);
            if (ShowBottomBorder)
                Offset += (int)(BorderWidth / 2);

            TextGaugeHeight -= Offset;
            return TextGaugeHeight;
        }

        /// <summary>
        /// AbsoluteXY keeps the previous X. A cancel can then restore it, and the move delta can be
        /// taken from it afterwards.
        /// </summary>
        private async Task<bool> GaugeAbsoluteX_Edit()
        {
            if (IsClearingPage)
                return true;
            AbsoluteXY = AbsoluteX;
            AbsoluteX = await EditLocation(AbsoluteX, GaugeAbsoluteXEntry, Language.Base.Gauges_Customize_Location + " " + Language.Base.Gauges_Customize_AbsoluteX);
            // EditLocation returns -999 only when the edit is cancelled.
            if (AbsoluteX == -999)  //Cancel Exit
            {
                AbsoluteX = AbsoluteXY;
                return false;
            }

            // Going past MaxLocationX only raises a warning and never rejects the value. The
            // warning is shown only when the dash does not scroll horizontally and the user has
            // not already acknowledged it. Confirming stores that acknowledgement and marks the
            // settings as updated so they are saved.
            if (AbsoluteX > MaxLocationX)
                if (!App.VehicleDash.Data.ScrollHorizontal && !App.Settings.Data.GaugeLocationXWarning)                
                    if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Gauges_Customize_Location, Language.Base.Gauges_Customize_Warning + Language.Base.Gauges_Customize_AbsoluteX + Language.Base.Gauges_Customize_LocationEdit.Replace(MaxValueToken, MaxLocationX.ToString())))
                    {
                        App.Settings.Data.GaugeLocationXWarning = true;
                        App.Settings.IsUpdated = true;
                    }


            // Moves the gauge group by the difference, for example from 50 to 80 calls
            // MoveGroup(30, 0).
            MoveGroup(AbsoluteX - AbsoluteXY, 0);
            return true;
        }

        /// <summary>
        /// Mirror of GaugeAbsoluteX_Edit for the vertical axis. It uses MaxLocationY, vertical
        /// scrolling and its own acknowledgement flag, and moves the group by (0, new Y minus old
        /// Y).
        /// </summary>
        private async Task<bool> GaugeAbsoluteY_Edit()
        {
            if (IsClearingPage)
                return true;
            AbsoluteXY = AbsoluteY;
            AbsoluteY = await EditLocation(AbsoluteY, GaugeAbsoluteYEntry, Language.Base.Gauges_Customize_Location + " " + Language.Base.Gauges_Customize_AbsoluteY);
            if (AbsoluteY == -999)  //Cancel Exit
            {
                AbsoluteY = AbsoluteXY;
                return false;
            }

            if (AbsoluteY > MaxLocationY)
                if (!App.VehicleDash.Data.ScrollVertical && !App.Settings.Data.GaugeLocationYWarning)
                    if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Gauges_Customize_Location, Language.Base.Gauges_Customize_Warning + Language.Base.Gauges_Customize_AbsoluteY + Language.Base.Gauges_Customize_LocationEdit.Replace(MaxValueToken, MaxLocationY.ToString())))
                    {
                        App.Settings.Data.GaugeLocationYWarning = true;
                        App.Settings.IsUpdated = true;
                    }

            MoveGroup(0, AbsoluteY - AbsoluteXY);
            return true;
        }

        /// <summary>
        /// Prompts for a location and returns the new number, or -999 on cancel. A stored -999 is
        /// compared as 0, so a gauge with no location set counts as changed unless 0 is entered.
        /// </summary>
        private async Task<double> EditLocation(double Value, Entry Control, string EntryName)
        {
            if (Value == -999)
                Value = 0;
            double NewValue = await EditNumeric(Control, EntryName);
            if (NewValue == -999)// Cancel Edit
                return -999;

            Control.Text = NewValue.ToString();
            if (NewValue != Value)
                IsGaugeChanged = true;
            return NewValue;
        }

        /// <summary>
        /// float.TryParse writes 0 when it fails, so unreadable or empty text becomes a start of 0
        /// rather than staying -999. Any parsed value is accepted, and the gauge is redrawn when it
        /// differs.
        /// </summary>
        private async Task GaugeStart_Edit()
        {
            if (IsClearingPage)
                return;
            float NewStartRange = -999;
            float.TryParse(GaugeStartEntry.Text.Trim(), out NewStartRange);
            if (StartRange == NewStartRange)
                return;

            IsGaugeChanged = true;
            StartRange = NewStartRange;
            GaugeStartEntry.Text = StartRange.ToString();
            await ShowGauge(false, false, true, false, true);
        }
        /// <summary>
        /// The end must not be below StartRange. For example, with start 0 an end of -5 brings up
        /// the alert and returns false. Unreadable text parses to 0 and is accepted when StartRange
        /// is 0 or less. An accepted change redraws the gauge.
        /// </summary>
        private async Task<bool> GaugeEnd_Edit()
        {
            if (IsClearingPage)
                return true;
            float NewEndRange = -999;
            float.TryParse(GaugeEndEntry.Text.Trim(), out NewEndRange);
            if (NewEndRange == -999 || NewEndRange < StartRange)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_End, Language.Base.Gauges_Customize_EndEdit);
                return false;
            }
            if (EndRange == NewEndRange)
                return true;

            IsGaugeChanged = true;
            EndRange = NewEndRange;
            GaugeEndEntry.Text = EndRange.ToString();
            await ShowGauge(false, false, true, false, true);
            return true;
        }
        private async Task<bool> GaugeGood_Edit()
        {
            if (IsClearingPage)
                return true;
            // EditRange returns -1000 for a rejected value and -999 when the entry is left empty
            // or cancelled. In the -999 case the good range falls back to StartRange.
            GoodRange = await EditRange(GoodRange, GaugeGoodEntry, Language.Base.Gauges_Customize_Good);
            if (GoodRange == -1000)
                return false;
            else if (GoodRange == -999)
                GoodRange = StartRange;
            return true;
        }

        /// <summary>
        /// The major interval must be above 0 and no larger than EndRange. With EndRange 100, 0 and
        /// 150 are rejected and 10 is accepted. Unlike start and end, a change here does not redraw
        /// the gauge.
        /// </summary>
        private async Task<bool> GaugeInterval_Edit()
        {
            if (IsClearingPage)
                return true;
            float NewInterval = -999;
            float.TryParse(GaugeIntervalEntry.Text.Trim(), out NewInterval);
            if (NewInterval == -999 || NewInterval <= 0 || NewInterval > EndRange)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_Interval, Language.Base.Gauges_Customize_IntervalEdit);
                return false;
            }
            if (Interval == NewInterval)
                return true;
            IsGaugeChanged = true;
            Interval = NewInterval;
            GaugeIntervalEntry.Text = Interval.ToString();
            return true;
        }

        /// <summary>
        /// The minor interval must be at least 0 and strictly below Interval. With Interval 10,
        /// both 0 and 9.5 are accepted but 10 is rejected.
        /// </summary>
        private async Task<bool> GaugeSubInterval_Edit()
        {
            if (IsClearingPage)
                return true;

            float NewSubInterval = -999;
            float.TryParse(GaugeSubIntervalEntry.Text.Trim(), out NewSubInterval);
            if (NewSubInterval == -999 || NewSubInterval < 0 || NewSubInterval >= Interval)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_SubInterval, Language.Base.Gauges_Customize_SubIntervalEdit);
                return false;
            }
            if (SubInterval == NewSubInterval)
                return true;
            IsGaugeChanged = true;
            SubInterval = NewSubInterval;
            GaugeSubIntervalEntry.Text = SubInterval.ToString();
            return true;
        }

        /// <summary>
        /// Clearing the entry resets the start angle to 140 and always marks the gauge changed. The
        /// equality test runs before the 0 to 360 range check, so re-entering the current value is
        /// accepted even if it lies outside the range.
        /// </summary>
        private async Task<bool> GaugeStartAngle_Edit()
        {
            if (IsClearingPage)
                return true;

            string Value = GaugeStartAngleEntry.Text.Trim();
            if (Value == "")
            {
                StartAngle = 140;
                GaugeStartAngleEntry.Text = StartAngle.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewStartAngle = -999;
            float.TryParse(Value, out NewStartAngle);
            if (StartAngle == NewStartAngle)
                return true;
            if (NewStartAngle == -999 || NewStartAngle < 0 || NewStartAngle > 360)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_StartAngle, Language.Base.Gauges_Customize_StartAngleEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 360.ToString()));
                return false;
            }
            IsGaugeChanged = true;
            StartAngle = NewStartAngle;
            GaugeStartAngleEntry.Text = StartAngle.ToString();
            return true;
        }

        /// <summary>
        /// Clearing resets the sweep to 260. Otherwise the sweep must lie between 30 and 360
        /// inclusive, with the same order of equality test then range check as the start angle.
        /// </summary>
        private async Task<bool> GaugeSweepAngle_Edit()
        {
            if (IsClearingPage)
                return true;

            string Value = GaugeSweepAngleEntry.Text.Trim();
            if (Value == "")
            {
                SweepAngle = 260;
                GaugeSweepAngleEntry.Text = SweepAngle.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewSweepAngle = -999;
            float.TryParse(Value, out NewSweepAngle);
            if (SweepAngle == NewSweepAngle)
                return true;
            if (NewSweepAngle == -999 || NewSweepAngle < 30 || NewSweepAngle > 360)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_SweepAngle, Language.Base.Gauges_Customize_SweepAngleEdit.Replace(MinValueToken, 30.ToString()).Replace(MaxValueToken, 360.ToString()));
                return false;
            }
            IsGaugeChanged = true;
            SweepAngle = NewSweepAngle;
            GaugeSweepAngleEntry.Text = SweepAngle.ToString();
            return true;
        }

        /// <summary>
        /// Clearing restores KnobRadiusDefault. Otherwise the radius must lie between 0 and 100
        /// inclusive.
        /// </summary>
        private async Task<bool> KnobRadius_Edit()
        {
            if (IsClearingPage)
                return true;

            string Value = KnobRadiusEntry.Text.Trim();
            if (Value == "")
            {
                KnobRadius = KnobRadiusDefault;
                KnobRadiusEntry.Text = KnobRadius.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewKnobRadius = -999;
            float.TryParse(Value, out NewKnobRadius);
            if (KnobRadius == NewKnobRadius)
                return true;

            if (NewKnobRadius == -999 || NewKnobRadius < 0 || NewKnobRadius > 100)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_KnobRadius, Language.Base.Gauges_Customize_KnobRadiusEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 100.ToString()));
                return false;
            }

            IsGaugeChanged = true;
            KnobRadius = NewKnobRadius;
            KnobRadiusEntry.Text = KnobRadius.ToString();
            return true;
        }

        /// <summary>
        /// Clearing restores NeedleLengthDefault. Otherwise the length must lie between 0 and 15
        /// inclusive.
        /// </summary>
        private async Task<bool> NeedleLength_Edit()
        {
            if (IsClearingPage)
                return true;

            string Value = NeedleLengthEntry.Text.Trim();
            if (Value == "")
            {
                NeedleLength = NeedleLengthDefault;
                NeedleLengthEntry.Text = NeedleLength.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewNeedleLength = -999;
            float.TryParse(Value, out NewNeedleLength);
            if (NeedleLength == NewNeedleLength)
                return true;

            if (NewNeedleLength == -999 || NewNeedleLength < 0 || NewNeedleLength > 15)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_NeedleLength, Language.Base.Gauges_Customize_NeedleLengthEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 15.ToString()));
                return false;
            }

            IsGaugeChanged = true;
            NeedleLength = NewNeedleLength;
            NeedleLengthEntry.Text = NeedleLength.ToString();
            return true;
        }

        /// <summary>
        /// Clearing restores NeedleThicknessDefault. Otherwise the thickness must lie between 0 and
        /// 100 inclusive.
        /// </summary>
        private async Task<bool> NeedleThickness_Edit()
        {
            if (IsClearingPage)
                return true;

            string Value = NeedleThicknessEntry.Text.Trim();
            if (Value == "")
            {
                NeedleThickness = NeedleThicknessDefault;
                NeedleThicknessEntry.Text = NeedleThickness.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewNeedleThickness = -999;
            float.TryParse(Value, out NewNeedleThickness);
            if (NeedleThickness == NewNeedleThickness)
                return true;

            if (NewNeedleThickness == -999 || NewNeedleThickness < 0 || NewNeedleThickness > 100)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_NeedleThickness, Language.Base.Gauges_Customize_NeedleThicknessEdit.Replace(MinValueToken, 0.ToString()).Replace(MaxValueToken, 100.ToString()));
                return false;
            }

            IsGaugeChanged = true;
            NeedleThickness = NewNeedleThickness;
            NeedleThicknessEntry.Text = NeedleThickness.ToString();
            return true;
        }

        /// <summary>
        /// Clearing restores ScaleLabelFontSizeDefault. Otherwise only 0 and the literal -999 are
        /// refused, so there is no upper or lower bound.
        /// </summary>
        private async Task<bool> ScaleLabelFontSize_Edit()
        {
            if (IsClearingPage)
                return true;

            string Value = ScaleLabelFontSizeEntry.Text.Trim();
            if (Value == "")
            {
                ScaleLabelFontSize = ScaleLabelFontSizeDefault;
                ScaleLabelFontSizeEntry.Text = ScaleLabelFontSize.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewScaleLabelFontSize = -999;
            float.TryParse(Value, out NewScaleLabelFontSize);
            if (ScaleLabelFontSize == NewScaleLabelFontSize)
                return true;

            if (NewScaleLabelFontSize == -999 || NewScaleLabelFontSize == 0)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_ScaleLabelFontSize, Language.Base.Gauges_Customize_ScaleLabelFontSizeEdit);
                return false;
            }

            IsGaugeChanged = true;
            ScaleLabelFontSize = NewScaleLabelFontSize;
            ScaleLabelFontSizeEntry.Text = ScaleLabelFontSize.ToString();
            return true;
        }

        /// <summary>
        /// Linear and round gauges share one entry. It edits the bar width on linear gauges and the
        /// rim width on all others, and the clearing guard is applied here for both.
        /// </summary>
        private async Task<bool> GaugeBarRimWidth_Edit()
        {
            if (IsClearingPage)
                return true;

            if (IsLinearGauge)
                return await GaugeBarWidth_Edit();
            else
                return await GaugeRimWidth_Edit();
        }

        /// <summary>
        /// Clearing resets the bar width to 20. Otherwise it must lie between 1 and 100 inclusive.
        /// </summary>
        private async Task<bool> GaugeBarWidth_Edit()
        {
            string Value = GaugeBarRimWidthEntry.Text.Trim();
            if (Value == "")
            {
                BarWidth = 20;
                GaugeBarRimWidthEntry.Text = BarWidth.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewBarWidth = -999;
            float.TryParse(Value, out NewBarWidth);
            if (BarWidth == NewBarWidth)
                return true;

            if (NewBarWidth == -999 || NewBarWidth < 1 || NewBarWidth > 100)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_BarWidth, Language.Base.Gauges_Customize_BarWidthEdit.Replace(MinValueToken, 1.ToString()).Replace(MaxValueToken, 100.ToString()));
                return false;
            }

            IsGaugeChanged = true;
            BarWidth = NewBarWidth;
            GaugeBarRimWidthEntry.Text = BarWidth.ToString();
            return true;
        }

        /// <summary>
        /// Clearing resets the rim width to 5. Otherwise it must lie between 0 and 20. The alert
        /// fills the rim-specific placeholder tokens rather than the general ones.
        /// </summary>
        private async Task<bool> GaugeRimWidth_Edit()
        {
            string Value = GaugeBarRimWidthEntry.Text.Trim();
            if (Value == "")
            {
                RimWidth = 5;
                GaugeBarRimWidthEntry.Text = RimWidth.ToString();
                IsGaugeChanged = true;
                return true;
            }

            float NewRimWidth = -999;
            float.TryParse(Value, out NewRimWidth);
            if (RimWidth == NewRimWidth)
                return true;

            if (NewRimWidth == -999 || NewRimWidth < 0 || NewRimWidth > 20)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_RimWidth, Language.Base.Gauges_Customize_RimWidthEdit.Replace(MinRimValueToken, 0.ToString()).Replace(MaxRimValueToken, 20.ToString()));
                return false;
            }

            IsGaugeChanged = true;
            RimWidth = NewRimWidth;
            GaugeBarRimWidthEntry.Text = RimWidth.ToString();
            return true;
        }

        /// <summary>
        /// The bounds depend on the gauge kind: 1 to 100 for linear gauges and 1 to 20 otherwise,
        /// with a default of 20 for both. Clearing the entry applies the default and marks the
        /// gauge changed.
        /// </summary>
        private async Task<bool> GaugeRangeWidth_Edit()
        {
            if (IsClearingPage)
                return true;

            double MinValue = 0;
            double MaxValue = 0;
            double DefValue = 0;

            if (IsLinearGauge)
            {
                MinValue = 1;
                MaxValue = 100;
                DefValue = 20;
            }
            else
            {
                MinValue = 1;
                MaxValue = 20;
                DefValue = 20;
            }

            string Value = GaugeRangeWidthEntry.Text.Trim();
            if (Value == "")
            {
                RangeWidth = DefValue;
                IsGaugeChanged = true;
                return true;
            }

            float NewRangeWidth = -999;
            float.TryParse(Value, out NewRangeWidth);
            if (RangeWidth == NewRangeWidth)
                return true;

            if (NewRangeWidth == -999 || NewRangeWidth < MinValue || NewRangeWidth > MaxValue)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_RangeWidth, Language.Base.Gauges_Customize_RangeWidthEdit.Replace(MinValueToken, MinValue.ToString()).Replace(MaxValueToken, MaxValue.ToString()));
                return false;
            }

            IsGaugeChanged = true;
            RangeWidth = NewRangeWidth;
            GaugeRangeWidthEntry.Text = RangeWidth.ToString();
            return true;
        }

        /// <summary>
        /// Each of these four handlers only adds the clearing guard and passes through the result
        /// of the matching warning or danger range edit.
        /// </summary>
        private async Task<bool> WarningLow_Edit()
        {
            if (IsClearingPage)
                return true;
            if (!await Edit_WarningLowRange())
                return false;
            return true;
        }
        private async Task<bool> WarningHigh_Edit()
        {
            if (IsClearingPage)
                return true;
            if (!await Edit_WarningHighRange())
                return false;
            return true;
        }
        private async Task<bool> DangerLow_Edit()
        {
            if (IsClearingPage)
                return true;
            if (!await Edit_DangerLowRange())
                return false;
            return true;
        }
        private async Task<bool> DangerHigh_Edit()
        {
            if (IsClearingPage)
                return true;
            if (!await Edit_DangerHighRange())
                return false;
            return true;
        }
        /// <summary>
        /// Prompts for a value inside the gauge scale. It returns -999 when cancelled or when the
        /// entry is left empty, -1000 when the value is refused, and the parsed value otherwise.
        /// </summary>
        private async Task<double> EditRange(double Value, Entry Control, string EntryName)
        {
            double NewValue = await EditNumeric(Control, EntryName);
            if (NewValue == -999)// Cancel Edit
                return -999;

            string Num = Control.Text.Trim();
            // An empty entry clears the range. The gauge is marked changed only if a value was set
            // before, meaning the old value was not -999.
            if (Num == "")
            {
                if (Value != -999)
                    IsGaugeChanged = true;
                return -999;
            }

            NewValue = -1000;
            double.TryParse(Num, out NewValue);
            // Countdown gauges skip the scale check entirely. Otherwise, with StartRange 0 and
            // EndRange 100, an entry of 150 brings up the alert and returns -1000.
            if (!IsCountDown)
            {
                if (NewValue < StartRange || NewValue > EndRange)
                {
                    await ShowEditAlert(EntryName, EntryName + Language.Base.Gauges_Customize_RangeEdit);
                    return -1000;
                }
            }
            Control.Text = Num;

            if (NewValue != Value)
                IsGaugeChanged = true;
            return NewValue;
        }

        /// <summary>
        /// Clearing gives 24. The "0" prefix lets ".5" parse as 0.5, and makes "-3" into "0-3",
        /// which fails to parse and brings up the numeric error.
        /// </summary>
        private async Task<bool> NameFontSize_Edit()
        {
            if (IsClearingPage)
                return true;
            string Num = NameFontSizeEntry.Text.Trim();
            double FontSize;
            if (Num == "")
                FontSize = 24;
            else if (!double.TryParse("0" + Num, out FontSize))
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_FontSize, Language.Base.Settings_NumericError);
                return false;
            }

            // Both sides are rounded to two decimals before comparing, and the stored size is
            // rounded in place. An unchanged size returns true before the range check.
            FontSize = Math.Round(FontSize, 2);
            NameFontSize = Math.Round(NameFontSize, 2);
            if (NameFontSize == FontSize)
                return true;

            if (!await EditFontSize(FontSize))
                return false;
            NameFontSizeEntry.Text = FontSize.ToString();
            if (FontSize != NameFontSize)
            {
                NameFontSize = FontSize;
                IsGaugeChanged = true;
            }
            return true;
        }
        /// <summary>
        /// Same flow as NameFontSize_Edit, applied to the value text's font size.
        /// </summary>
        private async Task<bool> ValueFontSize_Edit()
        {
            if (IsClearingPage)
                return true;
            string Num = ValueFontSizeEntry.Text.Trim();
            double FontSize;
            if (Num == "")
                FontSize = 24;
            else if (!double.TryParse("0" + Num, out FontSize))
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_FontSize, Language.Base.Settings_NumericError);
                return false;
            }

            FontSize = Math.Round(FontSize, 2);
            ValueFontSize = Math.Round(ValueFontSize, 2);
            if (ValueFontSize == FontSize)
                return true;

            if (!await EditFontSize(FontSize))
                return false;
            ValueFontSizeEntry.Text = FontSize.ToString();
            if (FontSize != ValueFontSize)
            {
                ValueFontSize = FontSize;
                IsGaugeChanged = true;
            }
            return true;
        }
        /// <summary>
        /// Checks a font size against inclusive bounds that depend on the gauge kind: the wider
        /// range for text gauges, and 3.12 to 48 for all others. The alert shows the bounds in the
        /// text.
        /// </summary>
        private async Task<bool> EditFontSize(double FontSize)
        {
            double MinValue;
            double MaxValue;
            if (IsTextGauge)
            {
                MinValue = 2.4000000000000004;
                MaxValue = 240;
            }
            else
            {
                MinValue = 3.12;
                MaxValue = 48;
            }
            if (FontSize < MinValue || FontSize > MaxValue)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_NameFontLabel, Language.Base.Gauges_Customize_FontSizeEdit.Replace(MinValueToken, MinValue.ToString()).Replace(MaxValueToken, MaxValue.ToString()));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Scales both font sizes by the ratio of the new percent to the current GaugePercent and
        /// rounds to whole numbers. For example, going from 100 to 50 turns 24 into 12 and 15 into
        /// 7.5, which rounds to 8.
        /// </summary>
        private void AdjustFontSize(double NewPercent)
        {
            double Percent = NewPercent / GaugePercent;
            NameFontSize = Math.Round(NameFontSize * Percent);
            ValueFontSize = Math.Round(ValueFontSize * Percent);
            NameFontSizeEntry.Text = Helper.NumericToString(NameFontSize);
            ValueFontSizeEntry.Text = Helper.NumericToString(ValueFontSize);
        }

        /// <summary>
        /// A cancelled edit leaves the margin field at -999. EditMargin reads that as 0 on the next
        /// edit. The other four spacing handlers below work the same way.
        /// </summary>
        private async Task<bool> GaugeSpacingLeft_Edit()
        {
            if (IsClearingPage)
                return true;
            MarginLeft = await EditMargin(MarginLeft, GaugeSpacingLeftEntry, Language.Base.Gauges_Customize_Spacing + " " + Language.Base.Gauges_Customize_SpacingLeft);
            if (MarginLeft == -999)
                return false;
            return true;
        }
        private async Task<bool> GaugeSpacingRight_Edit()
        {
            if (IsClearingPage)
                return true;
            MarginRight = await EditMargin(MarginRight, GaugeSpacingRightEntry, Language.Base.Gauges_Customize_Spacing + " " + Language.Base.Gauges_Customize_SpacingRight);
            if (MarginRight == -999)
                return false;
            return true;
        }
        private async Task<bool> GaugeSpacingTop_Edit()
        {
            if (IsClearingPage)
                return true;
            MarginTop = await EditMargin(MarginTop, GaugeSpacingTopEntry, Language.Base.Gauges_Customize_Spacing + " " + Language.Base.Gauges_Customize_SpacingTop);
            if (MarginTop == -999)
                return false;
            return true;
        }
        private async Task<bool> GaugeSpacingMiddle_Edit()
        {
            if (IsClearingPage)
                return true;
            MarginMiddle = await EditMargin(MarginMiddle, GaugeSpacingMiddleEntry, Language.Base.Gauges_Customize_Spacing + " " + Language.Base.Gauges_Customize_SpacingMiddle);
            if (MarginMiddle == -999)
                return false;
            return true;
        }
        private async Task<bool> GaugeSpacingBottom_Edit()
        {
            if (IsClearingPage)
                return true;
            MarginBottom = await EditMargin(MarginBottom, GaugeSpacingBottomEntry, Language.Base.Gauges_Customize_Spacing + " " + Language.Base.Gauges_Customize_SpacingBottom);
            if (MarginBottom == -999)
                return false;
            return true;
        }
        /// <summary>
        /// Like EditLocation, but the comparison is made at two decimals, so 5.004 against 5 does
        /// not mark the gauge changed.
        /// </summary>
        private async Task<double> EditMargin(double Value, Entry Control, string EntryName)
        {
            if (Value == -999)
                Value = 0;
            double NewValue = await EditNumeric(Control, EntryName);
            if (NewValue == -999)// Cancel Edit
                return -999;

            Control.Text = NewValue.ToString();
            if (Math.Round(NewValue, 2) != Math.Round(Value, 2))
                IsGaugeChanged = true;
            return NewValue;
        }
        /// <summary>
        /// Rescales all five margins by the ratio of the new percent to the current GaugePercent,
        /// rounded to whole numbers. For example, going from 100 to 150 turns a margin of 10 into
        /// 15.
        /// </summary>
        private void AdjustSpacings(double NewPercent)
        {
            double Percent = NewPercent / GaugePercent;
            MarginLeft = Math.Round(MarginLeft * Percent);
            MarginRight = Math.Round(MarginRight * Percent);
            MarginTop = Math.Round(MarginTop * Percent);
            MarginMiddle = Math.Round(MarginMiddle * Percent);
            MarginBottom = Math.Round(MarginBottom * Percent);
            GaugeSpacingLeftEntry.Text = Helper.NumericToString(MarginLeft);
            GaugeSpacingRightEntry.Text = Helper.NumericToString(MarginRight);
            GaugeSpacingTopEntry.Text = Helper.NumericToString(MarginTop);
            GaugeSpacingMiddleEntry.Text = Helper.NumericToString(MarginMiddle);
            GaugeSpacingBottomEntry.Text = Helper.NumericToString(MarginBottom);
        }

        /// <summary>
        /// EditFiller returns -1 for a cancelled or refused filler, and that -1 is stored in the
        /// field before the false result.
        /// </summary>
        private async Task<bool> GaugePortraitFiller_Edit()
        {
            if (IsClearingPage)
                return true;
            PortraitFiller = await EditFiller(PortraitFiller, GaugePortraitFillerEntry, App.VehicleDash.Data.GaugesPerRowPortrait, Language.Base.Gauges_Customize_PortraitFiller);
            if (PortraitFiller < 0)
                return false;
            return true;
        }
        private async Task<bool> GaugeLandscapeFiller_Edit()
        {
            if (IsClearingPage)
                return true;
            LandscapeFiller = await EditFiller(LandscapeFiller, GaugeLandscapeFillerEntry, App.VehicleDash.Data.GaugesPerRowLandscape, Language.Base.Gauges_Customize_LandscapeFiller);
            if (LandscapeFiller < 0)
                return false;
            return true;
        }
        /// <summary>
        /// The prompt result is truncated to an int, so 2.7 becomes 2. A filler must be below the
        /// gauges per row: with 4 per row, 0 to 3 are accepted and 4 is refused.
        /// </summary>
        private async Task<int> EditFiller(int Value, Entry Control, int GaugesPerRow, string EntryName)
        {
            int NewValue = (int)await EditNumeric(Control, EntryName);
            if (NewValue < 0)
                return -1;
            if (NewValue >= GaugesPerRow)
            {
                await ShowEditAlert(EntryName, Language.Base.Gauges_Customize_FillerEdit);
                return -1;
            }

            Control.Text = NewValue.ToString();

            if (NewValue != Value)
                IsGaugeChanged = true;
            return NewValue;
        }

        /// <summary>
        /// The "0" prefix makes an empty entry parse as 0 and "3" as "03", which is 3. A minus sign
        /// makes the parse fail. The number may not exceed App.TPMSTires.
        /// </summary>
        private async Task<bool> TireNo_Edit()
        {
            if (IsClearingPage)
                return true;
            int NewNo;
            string Num = TireNoEntry.Text.Trim();
            if (!int.TryParse("0" + Num, out NewNo))
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_TireNo, Language.Base.Settings_NumericError);
                return false;
            }
            if (NewNo > App.TPMSTires)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_TireNo, Language.Base.Gauges_Customize_TireNoEdit);
                return false;
            }

            TireNoEntry.Text = NewNo.ToString();
            if (NewNo != TireNo)
            {
                TireNo = NewNo;
                IsGaugeChanged = true;
            }
            return true;
        }

        /// <summary>
        /// An empty entry means 0 decimals. Up to 15 are allowed, and a minus sign fails the parse.
        /// </summary>
        private async Task<bool> Decimals_Edit()
        {
            if (IsClearingPage)
                return true;
            int NewDecimals;
            string Num = DecimalsEntry.Text.Trim();
            if (!int.TryParse("0" + Num, out NewDecimals))
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_Decimals, Language.Base.Settings_NumericError);
                return false;
            }
            if (NewDecimals > 15)
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_Decimals, Language.Base.Gauges_Customize_DecimalsEdit);
                return false;
            }

            DecimalsEntry.Text = NewDecimals.ToString();
            if (NewDecimals != Decimals)
            {
                Decimals = NewDecimals;
                IsGaugeChanged = true;
            }
            return true;
        }
        /// <summary>
        /// Clearing gives full opacity of 1. Otherwise the value must be above 0 and no more than
        /// 1, and ".5" parses as 0.5 through the "0" prefix.
        /// </summary>
        private async Task<bool> ImageOpacity_Edit()
        {
            if (IsClearingPage)
                return true;
            double NewOpacity;
            string Num = ImageOpacityEntry.Text.Trim();
            if (Num == "")
                NewOpacity = 1;
            else if (!double.TryParse("0" + Num, out NewOpacity) || (NewOpacity == 0) || (NewOpacity > 1))
            {
                await ShowEditAlert(Language.Base.Gauges_Customize_ImageOpacity, Language.Base.Settings_NumericError);
                return false;
            }

            ImageOpacityEntry.Text = NewOpacity.ToString();
            if (NewOpacity != ImageOpacity)
            {
                ImageOpacity = NewOpacity;
                IsGaugeChanged = true;
            }
            return true;
        }
	}
}
