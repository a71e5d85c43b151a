/*
 * Writes the gauge editor's page state back into the dashboard's stored text-gauge and
 * graphic-gauge parameters, resets a gauge to defaults, shifts grouped gauges together and checks
 * the page's entry fields. SaveGauge runs the full EditPage validation chain first, then copies
 * the page fields into either the text or the graphic parameter record and saves the dashboard.
 * The individual *_Edit methods each read one entry, reject bad input with an alert and return
 * false, and otherwise update the shared page fields (GaugePercent, GaugeWidth, GaugeHeight,
 * GroupNo, Name) and IsGaugeChanged. IsForceEdit, IsEditing and IsClearingPage are shared flags
 * that change how those edit methods behave. ResizeImage and its timer callback redraw a text
 * gauge after its image size changes.
 */
using Syncfusion.SfGauge.XForms;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FennoVan
{
    public partial class GaugeCustomize : AsyncBasePage
    {
        #region GaugeCustomize Methods - Resize

        /// <summary>
        /// Runs only when TextGauge.ImageResized returns true. The values it leaves in the ref
        /// fields GaugeWidth, GaugeHeight and GaugePercent become the page's actual size and are
        /// written into the three size entries, and a timer then triggers a redraw.
        /// </summary>
        void ResizeImage()
        {
            if (TextGauge.ImageResized(
                this,
                Bounds.Width,
                Bounds.Height,
                ref GaugeWidth,
                ref GaugeHeight,
                ref GaugePercent))
            {
                ActualWidth = GaugeWidth;
                ActualHeight = GaugeHeight;
                GaugePercentEntry.Text = Helper.NumericToString(GaugePercent, 0);
                GaugeWidthEntry.Text = Helper.NumericToString(GaugeWidth, 0);
                GaugeHeightEntry.Text = Helper.NumericToString(GaugeHeight, 0);
                // A new Timer is built on each resize and is then armed through Helper.StartTimer
                // with 100 and true.
                ResizeImageTimer = new Timer(new TimerCallback(ResizeImageCallback));
                Helper.StartTimer(ref ResizeImageTimer, 100, true);
            }
        }

        /// <summary>
        /// System.Threading.Timer callbacks run on a thread-pool thread, so the redraw is
        /// marshalled to the UI thread before ShowTextGauge touches any views.
        /// </summary>
        void ResizeImageCallback(object sender)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await ShowTextGauge(false);
            });
        }

        #endregion

        #region GaugeCustomize Methods - Save/Reset Gauge

        /// <summary>
        /// Returns false, with nothing written, if any entry fails validation, if the dashboard
        /// save fails, or if an exception is raised. An exception is also reported through
        /// RaiseSystemError. ShowConfirmation only controls the short "saved" message after a
        /// successful save.
        /// </summary>
        async Task<bool> SaveGauge(bool ShowConfirmation = false)
        {
            try
            {
                // The forced edit pass checks every entry before anything is copied, so a single
                // invalid field stops the whole save.
                if (!(await EditPage(true))) return false;

                // The audio alert's range is written into whichever warning or danger range it is
                // attached to. Low is checked before high, so only one warning range and one
                // danger range can be updated.
                if (IsWarningLowAudioAlert) WarningLowRange = AudioAlert.Range;
                else if (IsWarningHighAudioAlert) WarningHighRange = AudioAlert.Range;

                if (IsDangerLowAudioAlert) DangerLowRange = AudioAlert.Range;
                else if (IsDangerHighAudioAlert) DangerHighRange = AudioAlert.Range;

                // IsGaugeChanged takes the audio alert's update flag here. The save helpers below
                // clear it again, so it stays set only when the gauge is neither a text nor a
                // graphic gauge.
                IsGaugeChanged = AudioAlert.UpdateAudioAlert;

                // Set before the parameter records change. Which picker gets refreshed follows the
                // gauge kind, and only after a name edit has set RefreshPickersNames.
                UpdateAutoSaveDash = true;
                if (IsTextGauge)
                {
                    SaveTextGauge();
                    if (RefreshPickersNames) SetTextGaugePicker();
                }
                else if (IsGraphicGauge)
                {
                    SaveGraphicGauge();
                    if (RefreshPickersNames) SetGraphicGaugePicker();
                }
                // The in-memory records are already updated at this point, so a failed dashboard
                // save returns false but leaves those changes in memory.
                if (!await App.VehicleDash.Save("Dash")) return false;
                if (ShowConfirmation) App.Alert.ShowQuickInfoMessage(Language.Base.Gauges_Customize_Saved, true);

                return true;
            }
            catch (Exception ex)
            {
                await RaiseSystemError("GaugeCustomize SaveGauge", ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the page fields into the text-gauge record at TextGaugeIndex. LoadColors runs on
        /// the previously held record before the field is repointed. Sizes, margins, font sizes and
        /// positions are stored with Math.Round, which uses banker's rounding by default (2.5
        /// becomes 2, 3.5 becomes 4).
        /// </summary>
        void SaveTextGauge()
        {
            App.VehicleDash.LoadColors(TextParameter); // Update current colors
            TextParameter = App.VehicleDash.TextParameters[TextGaugeIndex];

            // The link to a graphic gauge is read from the stored record rather than from the
            // page, so the range sync further down targets the gauge this text gauge is actually
            // attached to.
            GraphicGaugeId = TextParameter.GraphicGaugeId;
            GraphicGaugeType = TextParameter.GraphicGaugeType;
            GraphicGaugeIndex = App.VehicleDash.GetGaugeIndex(GraphicGaugeId);
            IsGraphicTextGauge = TextParameter.IsGraphicGauge;

            // Border-only and image gauges always store zero margins and centred alignment. The
            // page fields themselves are overwritten too, so the page matches what gets saved.
            if (IsBorderOnlyGauge || IsImageGauge)
            {
                MarginLeft = 0;
                MarginRight = 0;
                MarginTop = 0;
                MarginMiddle = 0;
                MarginBottom = 0;
                VerticalAlignment = TextAlignment.Center;
                HorizontalAlignment = TextAlignment.Center;
            }

            TextParameter.IsMapGauge = IsMapOnlyGauge;
            TextParameter.IsTimeGauge = IsTimeGauge;
            TextParameter.IsTripMeter = IsTripMeter;
            // The trip-meter settings are written only while the gauge is a trip meter. Otherwise
            // the stored values are left as they were.
            if (IsTripMeter)
            {
                TextParameter.IsFullTripMeter = IsFullTripMeter;
                TextParameter.TripMeterSetDistance = TripMeterSetDistance;
                TextParameter.TripMeterSetFuelUsed = TripMeterSetFuelUsed;
            }
            TextParameter.IsButton = IsButtonGauge;
            TextParameter.ButtonType = TextButtonType;
            TextParameter.Name = Name;
            TextParameter.Notes = Notes;
            TextParameter.NameFontSize = Math.Round(NameFontSize);
            TextParameter.ValueFontSize = Math.Round(ValueFontSize);
            TextParameter.NameFontAttribute = NameFontAttribute;
            TextParameter.ValueFontAttribute = ValueFontAttribute;
            TextParameter.ShowUM = ShowUM;
            TextParameter.ShowName = ShowName;
            TextParameter.HideCruise = HideCruise;
            TextParameter.ShowHeading = ShowHeading;
            TextParameter.ShowDirection = ShowDirection;
            TextParameter.BorderWidth = Math.Round(BorderWidth);
            TextParameter.ShowBorderTop = ShowTopBorder;
            TextParameter.ShowBorderBottom = ShowBottomBorder;
            TextParameter.ShowBorderLeft = ShowLeftBorder;
            TextParameter.ShowBorderRight = ShowRightBorder;
            TextParameter.MarginLeft = Math.Round(MarginLeft);
            TextParameter.MarginRight = Math.Round(MarginRight);
            TextParameter.MarginTop = Math.Round(MarginTop);
            TextParameter.MarginMiddle = Math.Round(MarginMiddle);
            TextParameter.MarginBottom = Math.Round(MarginBottom);
            TextParameter.VerticalAlignment = VerticalAlignment;
            TextParameter.HorizontalAlignment = HorizontalAlignment;
            TextParameter.TireNo = TireNo;
            TextParameter.GroupNo = GroupNo;
            TextParameter.Decimals = Decimals;
            TextParameter.AbsoluteX = Math.Round(AbsoluteX);
            TextParameter.AbsoluteY = Math.Round(AbsoluteY);
            TextParameter.GaugePercent = Math.Round(GaugePercent);
            // GaugeWidth and GaugeHeight go through Helper.AutoSizeToZero, while the stored actual
            // sizes are cleared only when the page's own ActualWidth or ActualHeight is zero. A
            // non-zero page value leaves the stored actual size untouched.
            TextParameter.GaugeWidth = Helper.AutoSizeToZero(GaugeWidth);
            TextParameter.GaugeHeight = Helper.AutoSizeToZero(GaugeHeight);
            if (ActualWidth == 0) TextParameter.ActualWidth = 0;
            if (ActualHeight == 0) TextParameter.ActualHeight = 0;
            TextParameter.IsMetric = IsMetric;
            TextParameter.IsLocked = IsLocked;
            TextParameter.SnapToGrid = SnapToGrid;
            TextParameter.SizeToGrid = SizeToGrid;
            // Clearing the flag on every text record first means that, after saving with
            // IsTemplate set, this record is the only text record marked as template.
            if (IsTemplate)
            {
                foreach (BfVehicleDash.TextParameter Parameter in App.VehicleDash.TextParameters)
                    Parameter.IsTemplate = false;
            }
            TextParameter.IsTemplate = IsTemplate;
            // Range and alert settings apply only to gauges that show a value against ranges:
            // graphic-text, alert-icon and alert gauges. Other text gauges keep whatever range
            // data they already stored.
            if (IsGraphicTextGauge || IsAlertIconGauge || IsAlertGauge)
            {
                // When the linked graphic gauge is on the dashboard, its ranges, count-down flag
                // and metric flag are overwritten with the same values. This keeps the text and
                // graphic views of one value in agreement.
                if (IsGraphicTextGauge && App.VehicleDash.IsGraphicGaugeInDash(GraphicGaugeId))
                {
                    GaugeParameter = App.VehicleDash.GetGaugeParameter(
                        GraphicGaugeType,
                        GraphicGaugeId);
                    GaugeParameter.IsMetric = IsMetric;
                    GaugeParameter.IsCountDown = IsCountDown;
                    GaugeParameter.StartRange = StartRange;
                    GaugeParameter.EndRange = EndRange;
                    GaugeParameter.GoodRange = GoodRange;
                    GaugeParameter.WarningLowRange.Copy(WarningLowRange);
                    GaugeParameter.WarningHighRange.Copy(WarningHighRange);
                    GaugeParameter.DangerLowRange.Copy(DangerLowRange);
                    GaugeParameter.DangerHighRange.Copy(DangerHighRange);
                }
                TextParameter.IsCountDown = IsCountDown;
                TextParameter.StartRange = StartRange;
                TextParameter.EndRange = EndRange;
                TextParameter.GoodRange = GoodRange;
                TextParameter.WarningLowRange.Copy(WarningLowRange);
                TextParameter.WarningHighRange.Copy(WarningHighRange);
                TextParameter.DangerLowRange.Copy(DangerLowRange);
                TextParameter.DangerHighRange.Copy(DangerHighRange);
                // Show and Shown are assigned explicitly after the Copy calls, so the text record
                // ends up with the page's values for both, whatever Copy transfers.
                TextParameter.WarningLowRange.Show = WarningLowRange.Show;
                TextParameter.WarningHighRange.Show = WarningHighRange.Show;
                TextParameter.DangerLowRange.Show = DangerLowRange.Show;
                TextParameter.DangerHighRange.Show = DangerHighRange.Show;
                TextParameter.WarningLowRange.Shown = WarningLowRange.Shown;
                TextParameter.WarningHighRange.Shown = WarningHighRange.Shown;
                TextParameter.DangerLowRange.Shown = DangerLowRange.Shown;
                TextParameter.DangerHighRange.Shown = DangerHighRange.Shown;
                TextParameter.AlertBackground = AlertBackground;
                TextParameter.ShowVisibleAlert = ShowVisibleAlert;
                TextParameter.ShowDrivingAlert = ShowDrivingAlert;
            }
            TextParameter.DayImage = DayImage;
            TextParameter.DayGoodImage = DayGoodImage;
            TextParameter.DayWarningImage = DayWarningImage;
            TextParameter.DayDangerImage = DayDangerImage;
            TextParameter.NightImage = NightImage;
            TextParameter.NightGoodImage = NightGoodImage;
            TextParameter.NightWarningImage = NightWarningImage;
            TextParameter.NightDangerImage = NightDangerImage;
            TextParameter.IsBehind = IsBehind;
            TextParameter.IsResizeAR = IsResizeAR;
            TextParameter.IsBackDrop = IsBackDrop;
            TextParameter.ImageOpacity = ImageOpacity;
            App.VehicleDash.UpdateColors(TextParameter); // Update current colors
            IsGaugeChanged = false;
        }

        /// <summary>
        /// Graphic counterpart of SaveTextGauge, targeting the record at GraphicGaugeIndex. It also
        /// repoints the shared TextParameter field to the text record for the same gauge type. That
        /// field may become null when no such record exists, which affects later checks such as the
        /// one at the top of EditPage.
        /// </summary>
        void SaveGraphicGauge()
        {
            App.VehicleDash.LoadColors(GaugeParameter);
            GaugeParameter = App.VehicleDash.GaugeParameters[GraphicGaugeIndex];
            GaugeParameter.IsCircle = IsCircleGauge;
            GaugeParameter.IsLinearGauge = IsLinearGauge;
            GaugeParameter.Name = Name;
            GaugeParameter.Notes = Notes;
            GaugeParameter.StartAngle = Math.Round(StartAngle);
            GaugeParameter.SweepAngle = Math.Round(SweepAngle);
            GaugeParameter.KnobRadius = KnobRadius;
            GaugeParameter.NeedleLength = NeedleLength;
            GaugeParameter.NeedleThickness = NeedleThickness;
            GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSize;
            GaugeParameter.ScaleOnTop = ScaleOnTop;
            GaugeParameter.GradientBar = GradientBar;
            GaugeParameter.CounterClockwise = CounterClockwise;
            GaugeParameter.VerticalOrientation = VerticalOrientation;
            GaugeParameter.BarWidth = Math.Round(BarWidth);
            GaugeParameter.RimWidth = Math.Round(RimWidth);
            GaugeParameter.RangeWidth = Math.Round(RangeWidth);
            GaugeParameter.Interval = Interval;
            GaugeParameter.SubInterval = SubInterval;
            GaugeParameter.StartRange = StartRange;
            GaugeParameter.EndRange = EndRange;
            GaugeParameter.GoodRange = GoodRange;
            GaugeParameter.IsCountDown = IsCountDown;
            TextParameter = App.VehicleDash.GetTextParameter(GaugeParameter.GaugeType);
            // A text record that displays the same gauge type gets the same ranges and count-down
            // flag, so both stay consistent. A null result means there is no such text record, and
            // this step is skipped.
            if (TextParameter != null)
			{
                TextParameter.IsMetric = IsMetric;
                TextParameter.IsCountDown = IsCountDown;
                TextParameter.StartRange = StartRange;
                TextParameter.EndRange = EndRange;
                TextParameter.GoodRange = GoodRange;
                TextParameter.WarningLowRange.Copy(WarningLowRange);
                TextParameter.WarningHighRange.Copy(WarningHighRange);
                TextParameter.DangerLowRange.Copy(DangerLowRange);
                TextParameter.DangerHighRange.Copy(DangerHighRange);
            }
            GaugeParameter.WarningLowRange.Copy(WarningLowRange);
            GaugeParameter.WarningHighRange.Copy(WarningHighRange);
            GaugeParameter.DangerLowRange.Copy(DangerLowRange);
            GaugeParameter.DangerHighRange.Copy(DangerHighRange);
            GaugeParameter.ShowVisibleAlert = ShowVisibleAlert;
            GaugeParameter.ShowDrivingAlert = ShowDrivingAlert;
            GaugeParameter.NameFontSize = Math.Round(NameFontSize);
            GaugeParameter.ValueFontSize = Math.Round(ValueFontSize);
            GaugeParameter.NameFontAttribute = NameFontAttribute;
            GaugeParameter.ValueFontAttribute = ValueFontAttribute;
            GaugeParameter.GaugePercent = Math.Round(GaugePercent);
            GaugeParameter.GaugeWidth = Helper.AutoSizeToZero(GaugeWidth);
            GaugeParameter.GaugeHeight = Helper.AutoSizeToZero(GaugeHeight);
            if (ActualWidth == 0) GaugeParameter.ActualWidth = 0;
            if (ActualHeight == 0) GaugeParameter.ActualHeight = 0;
            GaugeParameter.GroupNo = GroupNo;
            GaugeParameter.Decimals = Decimals;
            GaugeParameter.AbsoluteX = Math.Round(AbsoluteX);
            GaugeParameter.AbsoluteY = Math.Round(AbsoluteY);
            GaugeParameter.ShowUM = ShowUM;
            GaugeParameter.ShowName = ShowName;
            GaugeParameter.IsMetric = IsMetric;
            GaugeParameter.IsLocked = IsLocked;
            GaugeParameter.SnapToGrid = SnapToGrid;
            GaugeParameter.SizeToGrid = SizeToGrid;
            GaugeParameter.ShowHeading = ShowHeading;
            GaugeParameter.RotateCompass = RotateCompass;
            // As with text gauges, saving with IsTemplate set leaves this as the only graphic
            // record flagged as template.
            if (IsTemplate)
            {
                foreach (BfVehicleDash.GaugeParameter Parameter in App.VehicleDash.GaugeParameters)
                    Parameter.IsTemplate = false;
            }
            GaugeParameter.IsTemplate = IsTemplate;
            GaugeParameter.MarginLeft = Math.Round(MarginLeft);
            GaugeParameter.MarginRight = Math.Round(MarginRight);
            GaugeParameter.MarginTop = Math.Round(MarginTop);
            GaugeParameter.MarginBottom = Math.Round(MarginBottom);
            GaugeParameter.MarginMiddle = Math.Round(MarginMiddle);
            GaugeParameter.PortraitFiller = PortraitFiller;
            GaugeParameter.LandscapeFiller = LandscapeFiller;
            GaugeParameter.ShowTail = ShowTail;
            GaugeParameter.MatchNeedleColor = MatchNeedleColor;
            GaugeParameter.ShowLabels = ShowLabels;
            GaugeParameter.ShowRanges = ShowRanges;
            GaugeParameter.ShowGoodGreen = ShowGoodGreen;
            GaugeParameter.ShowValueLabels = ShowValueLabels;
            App.VehicleDash.UpdateColors(GaugeParameter); // Update current colors
            IsGaugeChanged = false;
        }


        /// <summary>
        /// Asks for confirmation and returns false if declined. For a text gauge linked to a
        /// graphic gauge on the dashboard, the graphic gauge's defaults are restored and loaded as
        /// well. The text or graphic defaults are then loaded, colours reset, the page reloaded,
        /// saved and redrawn.
        /// </summary>
        async Task<bool> ResetGauge()
        {
            if (!(await App.Alert.ShowConfirmAlert(
                Language.Base.Gauges_Customize_Title,
                Language.Base.Gauges_Customize_ResetWarning))) return false;

            if (IsTextGauge)
			{
                if (App.VehicleDash.IsGraphicGaugeInDash(TextGauge.GraphicGaugeId))
				{
                    int Index = App.VehicleDash.GetGaugeIndex(TextGauge.GraphicGaugeId);
                    App.VehicleDash.LoadDefaultGaugeParameters(Index, false);
                    await LoadGraphicGauge(Index, false);
                    // LoadGraphicGauge runs with the graphic gauge's index. IsTextGauge is put
                    // back to true afterwards so the remaining reset steps take the text-gauge
                    // path.
                    IsTextGauge = true;
                }
                App.VehicleDash.LoadDefaultTextParameters(TextGaugeIndex);
            }
            else App.VehicleDash.LoadDefaultGaugeParameters(GraphicGaugeIndex, IsLinearGauge);

            ResetColors();
            if (IsTextGauge) await LoadTextGauge(TextGaugeIndex);
            else await LoadGraphicGauge(GraphicGaugeIndex, true, false);
            // The reset values are saved right away, so they persist even if the page is left
            // without an explicit save.
            await SaveGauge(); // Useful if we move away before actual save
            App.Alert.ShowQuickInfoMessage(Language.Base.Gauges_Customize_GaugeReset);
            await ShowGauge(true, true);
            return true;
        }

        /// <summary>
        /// Calls ResetGaugeColors with both values of its flag, on the record the page currently
        /// edits. This also repoints the TextParameter or GaugeParameter field to that stored
        /// record.
        /// </summary>
        void ResetColors()
        {
            if (IsTextGauge)
            {
                TextParameter = App.VehicleDash.TextParameters[TextGaugeIndex];
                App.VehicleDash.ResetGaugeColors(true, TextParameter);
                App.VehicleDash.ResetGaugeColors(false, TextParameter);
            }
            else
            {
                GaugeParameter = App.VehicleDash.GaugeParameters[GraphicGaugeIndex];
                App.VehicleDash.ResetGaugeColors(true, GaugeParameter);
                App.VehicleDash.ResetGaugeColors(false, GaugeParameter);
            }
        }
        #endregion

        #region Methods - Move Group

        /// <summary>
        /// Shifts every other member of the edited item's group by the same delta, with each
        /// coordinate rounded, so a MoveX of 2.6 adds 3. A zero delta or group 0 does nothing, so
        /// group 0 acts as "not grouped".
        /// </summary>
        void MoveGroup(double MoveX, double MoveY)
        {
            int GroupNo;
            BfVehicleDash.TextTypes TextType = BfVehicleDash.TextTypes.None;
            BfVehicleDash.GaugeTypes GaugeType = BfVehicleDash.GaugeTypes.None;

            if (MoveX == 0 && MoveY == 0) return;

            if (IsTextGauge)
            {
                TextType = TextParameter.TextType;
                GroupNo = TextParameter.GroupNo;
            }
            else
            {
                GaugeType = GaugeParameter.GaugeType;
                GroupNo = GaugeParameter.GroupNo;
            }
            if (GroupNo == 0) return;

            // When a text gauge is being edited, text records of its own TextType are skipped.
            // When a graphic gauge is edited, TextType stays None and the IsGraphicGauge test
            // moves every text record in the group.
            for (int Index = 0; Index < App.VehicleDash.TextCount; Index++)
            {
                BfVehicleDash.TextParameter GroupTextParameter = App.VehicleDash.TextParameters[Index];
                if (GroupTextParameter.GroupNo == GroupNo)
                {
                    if (GroupTextParameter.TextType != TextType || IsGraphicGauge)
                    {
                        GroupTextParameter.AbsoluteX += Math.Round(MoveX);
                        GroupTextParameter.AbsoluteY += Math.Round(MoveY);
                    }
                }
            }
            // Mirror of the text loop. Graphic records of the edited gauge's type are skipped,
            // except when a text gauge is being edited, in which case all group members move.
            for (int Index = 0; Index < App.VehicleDash.GaugeCount; Index++)
            {
                BfVehicleDash.GaugeParameter GroupGaugeParameter = App.VehicleDash.GaugeParameters[Index];
                if (GroupGaugeParameter.GroupNo == GroupNo)
                {
                    if (GroupGaugeParameter.GaugeType != GaugeType || IsTextGauge)
                    {
                        GroupGaugeParameter.AbsoluteX += Math.Round(MoveX);
                        GroupGaugeParameter.AbsoluteY += Math.Round(MoveY);
                    }
                }
            }
        }

        #endregion

        #region GaugeCustomize Methods - Edit

        /// <summary>
        /// Runs the full edit chain with IsForceEdit set for its duration, then clears the flag.
        /// While the flag is set, the size edits check and warn even for unchanged values but
        /// return before applying them.
        /// </summary>
        async Task<bool> EditPage(bool ForceEdit)
        {
            IsForceEdit = true;
            bool ReturnValue = await EditPage();
            IsForceEdit = false;
            return ReturnValue;
        }
        /// <summary>
        /// Validates and applies each entry in a fixed order and stops at the first one that
        /// returns false, leaving later entries unapplied. Returns true without checking anything
        /// while the page is loading, while edits are ignored, when no parameter record is loaded,
        /// or when Name equals the literal "!#&amp;*".
        /// </summary>
        async Task<bool> EditPage()
        {
            if (IsPageLoading) return true;
            if (IgnoreEdits) return true;
            if (TextParameter == null && GaugeParameter == null) return true;
            if (Name == "!#&*") return true;

            GaugeName_Edit();
            if (!(await NameFontSize_Edit())) return false;
            if (!(await ValueFontSize_Edit())) return false;
            if (IsGraphicGauge)
            {
                if (!(await GaugeStartAngle_Edit())) return false;
                if (!(await GaugeSweepAngle_Edit())) return false;
                if (!(await GaugeBarRimWidth_Edit())) return false;
                if (!(await GaugeRangeWidth_Edit())) return false;
                if (!(await GaugeInterval_Edit())) return false;
                if (!(await GaugeSubInterval_Edit())) return false;
                if (!(await KnobRadius_Edit())) return false;
                if (!(await NeedleLength_Edit())) return false;
                if (!(await NeedleThickness_Edit())) return false;
                if (!(await ScaleLabelFontSize_Edit())) return false;
            }
            // The range entries apply to graphic gauges and to text gauges shown graphically. The
            // start-range result is not checked, so only the edits that follow it can stop the
            // chain here.
            if (IsGraphicGauge || IsGraphicTextGauge)
            {
                await GaugeStart_Edit();
                if (!(await GaugeEnd_Edit())) return false;
                if (!(await GaugeGood_Edit())) return false;
                if (!(await WarningLow_Edit())) return false;
                if (!(await WarningHigh_Edit())) return false;
                if (!(await DangerLow_Edit())) return false;
                if (!(await DangerHigh_Edit())) return false;
            }
            if (!(await GaugePercent_Edit())) return false;
            // Absolute layouts edit group, position and explicit size. Other layouts edit the
            // portrait and landscape fillers instead, so GroupNo and position stay unchanged
            // there.
            if (App.VehicleDash.Data.IsAbsoluteLayout)
            {
                if (!(await GroupNo_Edit())) return false;
                if (!(await GaugeAbsoluteX_Edit())) return false;
                if (!(await GaugeAbsoluteY_Edit())) return false;
                if (!(await GaugeWidth_Edit())) return false;
                if (!(await GaugeHeight_Edit())) return false;
            }
            else
            {
                if (!(await GaugePortraitFiller_Edit())) return false;
                if (!(await GaugeLandscapeFiller_Edit())) return false;
            }
            if (!(await GaugeSpacingLeft_Edit())) return false;
            if (!(await GaugeSpacingRight_Edit())) return false;
            if (!(await GaugeSpacingTop_Edit())) return false;
            if (IsTextGauge)
            {
                if (!(await GaugeSpacingMiddle_Edit())) return false;
                if (!(await ImageOpacity_Edit())) return false;
            }
            if (!(await GaugeSpacingBottom_Edit())) return false;

            return true;
        }

        /// <summary>
        /// Takes the trimmed name entry. Entering the literal "!#&amp;*" restores the current Name
        /// into the entry instead of using it. A real change sets RefreshPickersNames and
        /// IsGaugeChanged, which SaveGauge uses to refresh the gauge picker.
        /// </summary>
        void GaugeName_Edit()
        {
            if (IsClearingPage) return;

            string EntryValue = GaugeNameEntry.Text.Trim();
            if (EntryValue == "!#&*")
            {
                EntryValue = Name;
                GaugeNameEntry.Text = Name;
            }
            // A non-image text-only gauge with an empty name gets all four borders when it has
            // none. It also gets the minimum width and height when both are zero, so it still has
            // an outline and a size on the dashboard.
            if (IsTextOnlyGauge && EntryValue == "" && !IsImageGauge)
            {
                if (!HasBorders)
                {
                    ShowTopBorder = true;
                    ShowBottomBorder = true;
                    ShowLeftBorder = true;
                    ShowRightBorder = true;
                    GaugeBorderTopCheckBox.IsChecked = true;
                    GaugeBorderBottomCheckBox.IsChecked = true;
                    GaugeBorderLeftCheckBox.IsChecked = true;
                    GaugeBorderRightCheckBox.IsChecked = true;
                }
                if ((GaugeWidth == 0) && (GaugeHeight == 0))
                {
                    GaugeWidth = MinGaugeWidth;
                    GaugeHeight = MinGaugeHeight;
                    GaugeWidthEntry.Text = GaugeWidthEntryText;
                    GaugeHeightEntry.Text = GaugeHeightEntryText;
                    GaugeSizeView.IsVisible = true;
                    GaugeSizeLink.LineSeparator.IsVisible = false;
                }
            }
            if (Name == EntryValue) return;
            RefreshPickersNames = true;
            IsGaugeChanged = true;
            Name = EntryValue;
            GaugeNameEntry.Text = Name;
            SetCommonLayouts();
        }

        /// <summary>
        /// Prefixing "0" makes an empty entry parse as 0 (ungrouped) and keeps digit strings
        /// unchanged in value: "12" becomes "012", which is 12. A sign fails, since "-3" becomes
        /// "0-3", and that raises the numeric error alert. The entry is rewritten in normalised
        /// form, so "007" shows as "7".
        /// </summary>
        async Task<bool> GroupNo_Edit()
        {
            if (IsClearingPage) return true;

            int EntryValue;
            string Entry = GroupNoEntry.Text.Trim();
            if (!int.TryParse("0" + Entry, out EntryValue))
            {
                await ShowEditAlert(
                    Language.Base.Gauges_Common_GroupNo,
                    Language.Base.Settings_NumericError);
                return false;
            }
            GroupNoEntry.Text = EntryValue.ToString();
            if (EntryValue != GroupNo)
            {
                GroupNo = EntryValue;
                IsGaugeChanged = true;
            }
            return true;
        }

        /// <summary>
        /// Handles the size-percentage entry. A negative result from EditNumeric is treated as
        /// failed input. The old and new values are compared after rounding, so 99.6 against 100
        /// counts as unchanged. Backdrop gauges skip this edit entirely.
        /// </summary>
        async Task<bool> GaugePercent_Edit()
        {
            if (IsClearingPage) return true;
            if (IsBackDrop) return true;

            double CircularGaugeSizeLimit;
            double MaxSize;
            string SizeText = Language.Base.Gauges_Customize_Size +
                " " + Language.Base.Gauges_Customize_SizePercent;

            double EntryValue = await EditNumeric(GaugePercentEntry, SizeText);
            if (EntryValue < 0) return false;
            Boolean GaugeChanged = !(Math.Round(GaugePercent) == Math.Round(EntryValue));
            if (!GaugeChanged && !IsForceEdit) return true;
            // Zero means default: image gauges keep their current percentage, and every other
            // gauge returns to 100.
            if (EntryValue == 0)
            {
                if (IsImageGauge) EntryValue = GaugePercent;
                else EntryValue = 100;
            }
            // Warning range per gauge kind: text gauges 10 to 1000, linear gauges 25 to 200, other
            // graphic gauges 13 to 200.
            if (IsTextGauge)
            {
                CircularGaugeSizeLimit = 10;
                MaxSize = 1000;
            }
            else if (IsLinearGauge)
            {
                CircularGaugeSizeLimit = 25;
                MaxSize = 200;
            }
            else
            {
                CircularGaugeSizeLimit = 13;
                MaxSize = 200;
            }
            // Circle gauges are checked only when CircleGaugeSizeWarning is set. The warning
            // appears at most once per page through GaugePercentSizeWarning, and never again after
            // the user confirms it, because that choice is stored in the app settings.
            if (!IsCircleGauge || CircleGaugeSizeWarning)
            {
                if (EntryValue < CircularGaugeSizeLimit || EntryValue > MaxSize)
                {
                    if (!App.Settings.Data.GaugePercentSizeWarning && !GaugePercentSizeWarning)
                    {
                        GaugePercentSizeWarning = true;
                        if (await App.Alert.ShowConfirmAlertGotIt(
                            Language.Base.Gauges_Customize_Size,
                            Language.Base.Gauges_Customize_Warning +
                            Language.Base.Gauges_Customize_SizePercentRange.
                                Replace(MinValueToken, CircularGaugeSizeLimit.ToString()).
                                Replace(MaxValueToken, MaxSize.ToString())))
                        {
                            App.Settings.Data.GaugePercentSizeWarning = true;
                            App.Settings.IsUpdated = true;
                        }
                    }
                }
            }
            if (IsForceEdit) return true;
            if (!GaugeChanged) return true;

            IsGaugeChanged = true;
            IsGaugePercent = true;
            // Fonts and spacings are scaled before GaugePercent is overwritten, so these calls
            // still see the previous percentage in the field. Image gauges skip this scaling.
            if (!IsImageGauge)
			{
                AdjustFontSize(EntryValue);
                AdjustSpacings(EntryValue);
            }
            GaugePercent = EntryValue;
            GaugePercentEntry.Text = EntryValue.ToString();
            // A text image gauge drops its explicit width and height so they are recomputed from
            // the percentage. Every gauge clears its actual size.
            if (IsTextGauge)
            {
                if (IsImageGauge)
                {
                    GaugeWidth = 0;
                    GaugeHeight = 0;
                }
                ActualWidth = 0;
                ActualHeight = 0;
            }
            else
            {
                // Graphic gauges pass the new percentage to their gauge control and read the
                // resulting width back from it. For circular gauges the height is set equal to the
                // width.
                if (IsLinearGauge)
                {
                    LinearGauge.GaugePercent = GaugePercent;
                    LinearGauge.SetGaugeSize();
                }
                else
                {
                    CircularGauge.GaugePercent = GaugePercent;
                    CircularGauge.SetGaugeSize();
                }
                ActualWidth = 0;
                ActualHeight = 0;
                if (IsLinearGauge)
				{
                    GaugeWidth = LinearGauge.GaugeWidth;
                    GaugeHeight = LinearGauge.GaugeHeight;
                }
                else
				{
                    GaugeWidth = CircularGauge.GaugeWidth;
                    GaugeHeight = GaugeWidth;
                }
            }

            GaugeWidthEntry.Text = Helper.NumericToString(GaugeWidth, 0);
            GaugeHeightEntry.Text = Helper.NumericToString(GaugeHeight, 0);
            return true;
        }

        /// <summary>
        /// Re-entrancy guard: while a width edit is still awaiting an alert, a second call returns
        /// true at once instead of running the edit twice.
        /// </summary>
        async Task<bool> GaugeWidth_Edit()
        {
            if (IsEditing) return true;
            IsEditing = true;
            bool EditResult = await GaugeWidthEdit();
            IsEditing = false;
            return EditResult;
        }

        /// <summary>
        /// Handles the width entry, with the same rounding comparison and IsForceEdit early return
        /// as the percentage edit. For graphic gauges a changed width also sets the percentage and
        /// makes the height equal to the width.
        /// </summary>
        async Task<bool> GaugeWidthEdit()
        {
            if (IsClearingPage) return true;
            if (IsBackDrop) return true;

            string SizeText = Language.Base.Gauges_Customize_Size +
                " " + Language.Base.Gauges_Customize_SizeWidth;

            double EntryValue = await EditNumeric(GaugeWidthEntry, SizeText);
            if (EntryValue < 0) return false;

            SetGaugeSizeText();
            Boolean GaugeChanged = !(Math.Round(GaugeWidth) == Math.Round(EntryValue));
            if (!GaugeChanged && !IsForceEdit) return true;
            // Zero width means default. Text image gauges keep their width and border-only text
            // gauges take the minimum width. Any other text gauge keeps 0. A graphic gauge with no
            // width yet gets 300, otherwise it keeps its current width.
            if (EntryValue == 0)
            {
                if (IsTextGauge)
                {
                    if (IsImageGauge) EntryValue = GaugeWidth;
                    else if (IsBorderOnlyGauge) EntryValue = MinGaugeWidth;
                }
                else if (GaugeWidth == 0)
                {
                    if (IsLinearGauge)
                        EntryValue = 300;
                    else
                        EntryValue = 300;
                }
                else EntryValue = GaugeWidth;
            }
            // No range warning for text gauges, for circle gauges without CircleGaugeSizeWarning,
            // or for widths within MinGaugeWidth to MaxGaugeWidth. Only an out-of-range width
            // builds the range message shown below.
            bool IgnoreSizeWarning = false;
            if (IsTextGauge)
            {
                IgnoreSizeWarning = true;
            }
            else if (IsCircleGauge && !CircleGaugeSizeWarning)
                IgnoreSizeWarning = true;
            else if ((EntryValue >= MinGaugeWidth) && (EntryValue <= MaxGaugeWidth))
                IgnoreSizeWarning = true;
            else
                Gauges_Customize_SizeWidthRange =
                    Language.Base.Gauges_Customize_SizeWidthRange.
                    Replace(MinValueToken, MinGaugeWidth.ToString()).
                    Replace(MaxValueToken, MaxGaugeWidth.ToString());
            if (!IgnoreSizeWarning)
            {
                // Shown at most once per page, and suppressed for good once the user confirms it,
                // because that choice is stored in the app settings.
                if (!App.Settings.Data.GaugeWidthSizeWarning && !GaugeWidthSizeWarning)
                {
                    GaugeWidthSizeWarning = true;
                    if (await App.Alert.ShowConfirmAlertGotIt(
                        Language.Base.Gauges_Customize_Size,
                        Language.Base.Gauges_Customize_Warning + Gauges_Customize_SizeWidthRange))
                    {
                        App.Settings.Data.GaugeWidthSizeWarning = true;
                        App.Settings.IsUpdated = true;
                    }
                }
            }
            if (IsForceEdit) return true;
            if (!GaugeChanged) return true;

            // IsGaugePercent is cleared because the size now comes from an explicit width rather
            // than from a percentage.
            IsGaugeChanged = true;
            IsGaugePercent = false;
            ActualWidth = 0;
            GaugeWidth = EntryValue;
            GaugeWidthEntry.Text = GaugeWidthEntryText;
            if (IsGraphicGauge)
            {
                // The percentage is derived as width divided by WidthFactor and then drives the
                // font and spacing scaling. A zero width leaves the percentage untouched.
                if (GaugeWidth > 0)
                {
                    double PercentValue = GaugeWidth / WidthFactor;
                    AdjustFontSize(PercentValue);
                    AdjustSpacings(PercentValue);
                    GaugePercent = PercentValue;
                    GaugePercentEntry.Text = GaugeSizeEntryText;
                }
                // Graphic gauges are kept square: the height follows the width, and the height
                // entry copies the width entry's text.
                ActualHeight = 0;
                GaugeHeight = GaugeWidth;
                GaugeHeightEntry.Text = GaugeWidthEntry.Text;
            }
            return true;
        }
        #endregion
    }
}
