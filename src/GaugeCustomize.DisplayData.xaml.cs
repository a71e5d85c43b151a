/*
 * Loads a graphic gauge's stored settings into the customize page's own fields, fills the page's
 * entries and check boxes from those fields, and works out the size and position limits shown as
 * help text. LoadGraphicGauge copies a GaugeParameter into page state, fills in defaults for zero
 * sizes and snaps the position to the grid. It then refreshes colors and layouts and, if asked,
 * draws the gauge and fills the form. DisplayTextGaugeData and DisplayGraphicGaugeData write the
 * fields that belong to their gauge kind and then call DisplayCommonGaugeData for the rest.
 * ShowGauge picks text or graphic drawing from the page's type flags and does nothing while the
 * page is being cleared.
 */
using FennoVan;
using Syncfusion.SfGauge.XForms;
using System;
using System.Threading.Tasks;
using Xamarin;
using Xamarin.Forms;

namespace FennoVan
{
  public partial class GaugeCustomize : AsyncBasePage
  {
    /// <summary>
    /// With ShowBothGauges set, the type flags keep their current values, IsCircleGauge is cleared
    /// and range alerts are not copied. Form filling and buttons are also skipped, so a second
    /// gauge can be loaded and drawn without changing the form. Any exception goes to
    /// RaiseSystemError and is not rethrown.
    /// </summary>
    private async Task LoadGraphicGauge(BfVehicleDash.GaugeParameter GaugeParameter, bool ShowGauge = true, bool ShowBothGauges = false)
    {
      try
      {
        // Every type flag is cleared before loading. A flag left over from an earlier gauge, such
        // as IsTextGauge, would otherwise send SetLocationText, SetGaugeSizeText and ShowGauge
        // down the text-gauge path for this graphic gauge.
        if (!ShowBothGauges)
        {
          IsMetric = false;
          IsTextGauge = false;
          IsImageGauge = false;
          IsTextOnlyGauge = false;
          IsIconOnlyGauge = false;
          IsAlertIconGauge = false;
          IsAlertGauge = false;
          IsTPMSGauge = false;
          IsBorderOnlyGauge = false;
          IsTemplate = false;
          IsTimeGauge = false;
          IsTripMeter = false;
          IsMapOnlyGauge = false;
          IsButtonGauge = false;
          IsGraphicTextGauge = false;
          AlertBackground = false;
          IsAdapterBuffer = false;
          IsCountDown = false;
          IsCounterGauge = false;
          IsAlertIconTPMSGauge = false;
          IsCircleGauge = GaugeParameter.IsCircle;
        }
        else
        {
          // When both gauges are shown, the circle shape is forced off whatever the parameter
          // says.
          IsCircleGauge = false;
        }

        App.VehicleDash.UpdateFuelVolume(GaugeParameter);

        GaugeId = GaugeParameter.GaugeId;
        GaugeType = GaugeParameter.GaugeType;
        IsLinearGauge = GaugeParameter.IsLinearGauge;
        Name = GaugeParameter.Name;
        Notes = GaugeParameter.Notes;
        StartAngle = GaugeParameter.StartAngle;
        SweepAngle = GaugeParameter.SweepAngle;
        KnobRadius = GaugeParameter.KnobRadius;
        NeedleLength = GaugeParameter.NeedleLength;
        NeedleThickness = GaugeParameter.NeedleThickness;
        ScaleLabelFontSize = GaugeParameter.ScaleLabelFontSize;
        ScaleOnTop = GaugeParameter.ScaleOnTop;
        GradientBar = GaugeParameter.GradientBar;
        CounterClockwise = GaugeParameter.CounterClockwise;
        VerticalOrientation = GaugeParameter.VerticalOrientation;
        BarWidth = GaugeParameter.BarWidth;
        RimWidth = GaugeParameter.RimWidth;
        RangeWidth = GaugeParameter.RangeWidth;
        NameFontSize = GaugeParameter.NameFontSize;
        ValueFontSize = GaugeParameter.ValueFontSize;
        NameFontAttribute = GaugeParameter.NameFontAttribute;
        ValueFontAttribute = GaugeParameter.ValueFontAttribute;
        SnapToGrid = GaugeParameter.SnapToGrid;
        SizeToGrid = GaugeParameter.SizeToGrid;
        // Grid sizes come from the dashboard data and not from the gauge, so every gauge snaps to
        // the same grid.
        GridSizeVertical = App.VehicleDash.Data.GridSizeVertical;
        GridSizeHorizontal = App.VehicleDash.Data.GridSizeHorizontal;

        // A stored percent of zero counts as unset and becomes 100.
        GaugePercent = GaugeParameter.GaugePercent;
        if (GaugePercent == 0)
          GaugePercent = 100;
        GaugeWidth = GaugeParameter.GaugeWidth;
        // A zero width counts as unset: it becomes 300 when two gauges are shown side by side,
        // otherwise the page's BaseWidth. Height follows the same rule below.
        if (GaugeWidth == 0)
        {
          if (ShowBothGauges)
            GaugeWidth = 300;
          else
            GaugeWidth = BaseWidth;
        }
        GaugeHeight = GaugeParameter.GaugeHeight;
        if (GaugeHeight == 0)
        {
          if (ShowBothGauges)
            GaugeHeight = 300;
          else
            GaugeHeight = BaseHeight;
        }

        ActualWidth = GaugeParameter.ActualWidth;
        ActualHeight = GaugeParameter.ActualHeight;
        // With SizeToGrid, a size within 4 units of the measured actual size is replaced by the
        // actual size. For example, width 298 with ActualWidth 300 becomes 300, while 290 stays
        // 290; a gap of exactly 4 is kept.
        if (SizeToGrid)
        {
          if (Math.Abs(GaugeWidth - ActualWidth) < 4)
            GaugeWidth = ActualWidth;
          if (Math.Abs(GaugeHeight - ActualHeight) < 4)
            GaugeHeight = ActualHeight;
        }

        MarginLeft = GaugeParameter.MarginLeft;
        MarginRight = GaugeParameter.MarginRight;
        MarginTop = GaugeParameter.MarginTop;
        MarginBottom = GaugeParameter.MarginBottom;
        MarginMiddle = GaugeParameter.MarginMiddle;

        ShowUM = GaugeParameter.ShowUM;
        ShowName = GaugeParameter.ShowName;
        GroupNo = GaugeParameter.GroupNo;
        Decimals = GaugeParameter.Decimals;
        IsCompass = GaugeParameter.IsCompass;
        ShowHeading = GaugeParameter.ShowHeading;
        RotateCompass = GaugeParameter.RotateCompass;

        AbsoluteX = GaugeParameter.AbsoluteX;
        AbsoluteY = GaugeParameter.AbsoluteY;
        // SetSnapAbsoluteXY changes AbsoluteX and AbsoluteY in place through ref, so the position
        // shown later is the snapped one.
        if (SnapToGrid)
          App.VehicleDash.SetSnapAbsoluteXY(ref AbsoluteX, ref AbsoluteY);

        IsMetric = GaugeParameter.IsMetric;
        IsLocked = GaugeParameter.IsLocked;
        IsTemplate = GaugeParameter.IsTemplate;
        if (App.VehicleDash.Data.IsAbsoluteLayout)
        {
          SnapToGrid = GaugeParameter.SnapToGrid;
          SizeToGrid = GaugeParameter.SizeToGrid;
        }

        StartRange = GaugeParameter.StartRange;
        EndRange = GaugeParameter.EndRange;
        GoodRange = GaugeParameter.GoodRange;
        Interval = GaugeParameter.Interval;
        SubInterval = GaugeParameter.SubInterval;

        IsCountDown = GaugeParameter.IsCountDown;
        IsCounterGauge = GaugeParameter.IsCounterGauge;
        IsAdapterBuffer = GaugeParameter.IsAdapterBuffer;
        // For an adapter buffer gauge the scale ends at the configured message queue maximum. If
        // Interval is still 10, it becomes a tenth of that end, e.g. a maximum of 500 gives an
        // interval of 50.
        if (IsAdapterBuffer)
        {
          EndRange = App.Settings.Data.MessageQueueMax;
          if (Interval == 10)
            Interval = EndRange / 10;
        }

        // Warning and danger ranges are copied into the range objects the page already holds. This
        // is skipped for side-by-side loading and while IsChangingRangeAlerts is set, so those
        // objects keep their current values.
        if (!ShowBothGauges && !IsChangingRangeAlerts)
        {
          WarningLowRange.Copy(GaugeParameter.WarningLowRange);
          WarningHighRange.Copy(GaugeParameter.WarningHighRange);
          DangerLowRange.Copy(GaugeParameter.DangerLowRange);
          DangerHighRange.Copy(GaugeParameter.DangerHighRange);
        }
        ShowVisibleAlert = GaugeParameter.ShowVisibleAlert;
        ShowDrivingAlert = GaugeParameter.ShowDrivingAlert;

        PortraitFiller = GaugeParameter.PortraitFiller;
        LandscapeFiller = GaugeParameter.LandscapeFiller;

        ShowTail = GaugeParameter.ShowTail;
        MatchNeedleColor = GaugeParameter.MatchNeedleColor;
        ShowLabels = GaugeParameter.ShowLabels;
        ShowRanges = GaugeParameter.ShowRanges;
        ShowGoodGreen = GaugeParameter.ShowGoodGreen;
        ShowValueLabels = GaugeParameter.ShowValueLabels;

        // Colors and layouts are refreshed only after every field above is assigned. The gauge is
        // drawn only when ShowGauge is true, and the form and buttons are filled only for a single
        // gauge.
        await LoadColors(true);
        SetCommonLayouts();

        if (ShowGauge)
        {
          // Drawn without scrolling, testing or edit mode; ShowBothGauges is passed through as the
          // last argument.
          await ShowGraphicGauge(false, false, false, false, ShowBothGauges);
          if (!ShowBothGauges)
          {
            DisplayGraphicGaugeData();
            SetButtons(true);
          }
        }
      }
      catch (Exception e)
      {
        await RaiseSystemError("GaugeCustomize LoadGraphicGauge", e);
      }
    }

    /// <summary>
    /// Computes the largest absolute X and Y a gauge can take on the page: page size minus gauge
    /// size, rounded and clamped at zero. Page height includes the title bar. For example, a page
    /// 400 wide with a gauge 150 wide gives 250; a gauge 500 wide gives -100, which is clamped to
    /// 0.
    /// </summary>
    private void SetLocationText()
    {
      double W, H;
      double PageWidth = App.CurrentPage.Content.Width;
      double PageHeight = App.CurrentPage.Content.Height + App.TitleBarHeight;

      if (IsTextGauge)
      {
        W = TextGauge.WidthRequest;
        H = TextGauge.HeightRequest;
        // A text gauge with no positive requested size falls back to the base text-only
        // dimensions.
        if (W <= 0 || H <= 0)
        {
          W = BfTextGauge.BaseTextOnlyWidth;
          H = BfTextGauge.BaseTextOnlyHeight;
        }
        // For text gauges the usable page height is passed through GetTextGaugeHeight before the
        // limit is computed.
        PageHeight = GetTextGaugeHeight(PageHeight);
      }
      else if (IsLinearGauge)
      {
        // A linear gauge's offset is added to its requested size, so the offset counts toward the
        // space it needs.
        W = LinearGauge.WidthRequest + LinearGauge.OffsetX;
        H = LinearGauge.HeightRequest + LinearGauge.OffsetY;
      }
      else
      {
        W = CircularGauge.WidthRequest;
        H = CircularGauge.HeightRequest;
      }

      MaxLocationX = Math.Round(PageWidth - W);
      MaxLocationY = Math.Round(PageHeight - H);
      if (MaxLocationX < 0)
        MaxLocationX = 0;
      if (MaxLocationY < 0)
        MaxLocationY = 0;

      // The localized message holds tokens that are replaced by the computed limits before it is
      // shown in the location link.
      string new_text = Language.Base.Gauges_Customize_LocationAbsoluteText.Replace(MaxWidthToken, MaxLocationX.ToString()).Replace(MaxHeightToken, MaxLocationY.ToString());
      GaugeLocationLink.Text.Text = new_text;
    }

    /// <summary>
    /// Sets the minimum and maximum width and height for the current gauge kind. Graphic gauge
    /// maxima are scaled by SizeFactor and rounded. Only text gauges get the range text in the size
    /// link; for other kinds the limits are only stored.
    /// </summary>
    private void SetGaugeSizeText()
    {
      if (IsTextGauge)
      {
        // Border-only text gauges have no content to fit, so their minimum size is 1.
        if (IsBorderOnlyGauge)
          MinGaugeWidth = 1;
        else
          MinGaugeWidth = Math.Round(BfTextGauge.MinWidth(IsTextOnlyGauge));
        MaxGaugeWidth = Math.Round(GetTextGaugeWidth(BfTextGauge.MaxWidth(this)));
        if (IsBorderOnlyGauge)
          MinGaugeHeight = 1;
        else
          MinGaugeHeight = Math.Round(BfTextGauge.MinHeight(IsTextOnlyGauge));
        MaxGaugeHeight = Math.Round(GetTextGaugeHeight(BfTextGauge.MaxHeight(this)));
      }
      else if (IsLinearGauge)
      {
        MinGaugeWidth = BfLinearGauge.MinWidth;
        MaxGaugeWidth = Math.Round(BfLinearGauge.MaxWidth(this) * SizeFactor);
        MinGaugeHeight = BfLinearGauge.MinHeight;
        MaxGaugeHeight = Math.Round(BfLinearGauge.MaxHeight(this) * SizeFactor);
      }
      else
      {
        MinGaugeWidth = BfCircularGauge.MinWidth;
        MaxGaugeWidth = Math.Round(BfCircularGauge.MaxWidth(this) * SizeFactor);
        MinGaugeHeight = BfCircularGauge.MinHeight;
        MaxGaugeHeight = Math.Round(BfCircularGauge.MaxHeight(this) * SizeFactor);
      }

      if (IsTextGauge)
      {
        Gauges_Customize_SizeWidthRange = Language.Base.Gauges_Customize_SizeWidthRange.Replace(MinValueToken, MinGaugeWidth.ToString()).Replace(MaxValueToken, MaxGaugeWidth.ToString());
        Gauges_Customize_SizeHeightRange = Language.Base.Gauges_Customize_SizeHeightRange.Replace(MinValueToken, MinGaugeHeight.ToString()).Replace(MaxValueToken, MaxGaugeHeight.ToString());

        GaugeSizeLink.Text.Text = Gauges_Customize_FixedSizeText + " " + Gauges_Customize_SizeWidthRange + " " + Gauges_Customize_SizeHeightRange;
      }
    }

    /// <summary>
    /// IgnoreEdits is stored on the page before any control is written, and stays set after the
    /// method returns.
    /// </summary>
    private void DisplayTextGaugeData(bool IgnoreEdits = false)
    {
      this.IgnoreEdits = IgnoreEdits;

      HideCruiseCheckBox.IsChecked = HideCruise;
      AlertBackgroundCheckBox.IsChecked = AlertBackground;
      ShowFullTripMeterCheckBox.IsChecked = IsFullTripMeter;
      TireNoEntry.Text = Helper.NumericToString(TireNo, 2, false);
      GaugeBorderTopCheckBox.IsChecked = ShowTopBorder;
      GaugeBorderBottomCheckBox.IsChecked = ShowBottomBorder;
      GaugeBorderLeftCheckBox.IsChecked = ShowLeftBorder;
      GaugeBorderRightCheckBox.IsChecked = ShowRightBorder;
      BorderWidthEntry.Text = Helper.NumericToString(BorderWidth, 2, false);
      LeftAlignmentCheckBox.IsChecked = LeftAlignment;
      RightAlignmentCheckBox.IsChecked = RightAlignment;
      CenterAlignmentCheckBox.IsChecked = CenterAlignment;
      TopAlignmentCheckBox.IsChecked = TopAlignment;
      BottomAlignmentCheckBox.IsChecked = BottomAlignment;
      MiddleAlignmentCheckBox.IsChecked = MiddleAlignment;

      // For alert icon gauges the day label always ends in " ...". The night label shows the first
      // non-empty name among the night, good, warning and danger images, with " ..." added. For
      // example, an empty NightImage and a NightGoodImage of "a.png" show "a.png ...". If all four
      // are empty, the label is empty.
      if (IsAlertIconGauge)
      {
        DayImageText.Text = DayImage + " ...";
        string n = "";
        if (NightImage != "")
          n = NightImage;
        else if (NightGoodImage != "")
          n = NightGoodImage;
        else if (NightWarningImage != "")
          n = NightWarningImage;
        else if (NightDangerImage != "")
          n = NightDangerImage;
        if (n != "")
          n += " ...";
        NightImageText.Text = n;
      }
      else
      {
        DayImageText.Text = DayImage;
        NightImageText.Text = NightImage;
      }

      ImageOpacityEntry.Text = Helper.NumericToString(ImageOpacity, 2, false);
      IsBehindCheckBox.IsChecked = IsBehind;
      IsResizeARCheckBox.IsChecked = IsResizeAR;
      IsBackDropCheckBox.IsChecked = IsBackDrop;

      // Range fields are shown only for graphic text, alert icon TPMS and alert gauges.
      bool ShowRanges = IsGraphicTextGauge || IsAlertIconTPMSGauge || IsAlertGauge;
      DisplayCommonGaugeData(ShowRanges); 
    }

    /// <summary>
    /// TextType is always reset to RPM here. The one bar/rim entry shows BarWidth for linear gauges
    /// and RimWidth for circular ones.
    /// </summary>
    private void DisplayGraphicGaugeData(bool IgnoreEdits = false)
    {
      this.IgnoreEdits = IgnoreEdits;
      TextType = BfVehicleDash.TextTypes.RPM;

      GaugeStartAngleEntry.Text = StartAngle.ToString();
      GaugeSweepAngleEntry.Text = SweepAngle.ToString();
      KnobRadiusEntry.Text = KnobRadius.ToString();
      NeedleLengthEntry.Text = NeedleLength.ToString();
      NeedleThicknessEntry.Text = NeedleThickness.ToString();
      ScaleLabelFontSizeEntry.Text = ScaleLabelFontSize.ToString();
      ScaleOnTopCheckBox.IsChecked = ScaleOnTop;
      GradientBarCheckBox.IsChecked = GradientBar;
      CounterClockwiseCheckBox.IsChecked = CounterClockwise;
      VerticalOrientationCheckBox.IsChecked = VerticalOrientation;
      if (IsLinearGauge)
        GaugeBarRimWidthEntry.Text = BarWidth.ToString();
      else
        GaugeBarRimWidthEntry.Text = RimWidth.ToString();
      GaugeRangeWidthEntry.Text = RangeWidth.ToString();
      GaugeIntervalEntry.Text = Interval.ToString();
      GaugeSubIntervalEntry.Text = SubInterval.ToString();
      LinearGaugeCheckBox.IsChecked = IsLinearGauge;
      CircleGaugeCheckBox.IsChecked = IsCircleGauge;

      // This ShowRanges is the page field loaded from the gauge, not the local variable of the
      // text gauge method.
      ShowGreenLayout.IsVisible = ShowRanges;
      ShowGreenCheckBox.IsChecked = ShowGoodGreen;
      ShowTailCheckBox.IsChecked = ShowTail;
      MatchNeedleColorCheckBox.IsChecked = MatchNeedleColor;
      ShowLabelsCheckBox.IsChecked = ShowLabels;
      ShowRangesCheckBox.IsChecked = ShowRanges;
      ShowValueCheckBox.IsChecked = ShowValueLabels;

      // Graphic gauges always show range fields. The decimals layout is hidden after the common
      // fill when the gauge is vertical.
      DisplayCommonGaugeData(true);
      if (VerticalOrientation)
        DecimalsLayouts.IsVisible = false;
    }

    /// <summary>
    /// Writes the fields shared by all gauge kinds. The font attribute pickers take the enum value
    /// cast to int as their index, so enum order must match picker item order. When ShowRanges is
    /// false the range entries are not written and RangeAlertLayouts visibility is left unchanged.
    /// </summary>
    private void DisplayCommonGaugeData(bool ShowRanges)
    {
      GaugeNameEntry.Text = Name;
      NameFontSizeEntry.Text = Helper.NumericToString(NameFontSize, 2, false);
      ValueFontSizeEntry.Text = Helper.NumericToString(ValueFontSize, 2, false);
      NameFontAttributePicker.SelectedIndex = (int)NameFontAttribute;
      ValueFontAttributePicker.SelectedIndex = (int)ValueFontAttribute;
      ShowUMCheckBox.IsChecked = ShowUM;
      ShowNameCheckBox.IsChecked = ShowName;
      ShowHeadingCheckBox.IsChecked = ShowHeading;
      ShowDirectionCheckBox.IsChecked = ShowDirection;
      RotateCompassCheckBox.IsChecked = RotateCompass;
      GaugePercentEntry.Text = GaugeSizeEntryText;
      GaugeWidthEntry.Text = Helper.NumericToString(GaugeWidthEntryValue, 2, false);
      GaugeHeightEntry.Text = Helper.NumericToString(GaugeHeightEntryValue, 2, false);
      GroupNoEntry.Text = Helper.NumericToString(GroupNo, 2, false);
      DecimalsEntry.Text = Helper.NumericToString(Decimals, 2, false);
      GaugeAbsoluteXEntry.Text = Helper.NumericToString(AbsoluteX, true);
      GaugeAbsoluteYEntry.Text = Helper.NumericToString(AbsoluteY, true);
      MetricCheckBox.IsChecked = IsMetric;
      TemplateCheckBox.IsChecked = IsTemplate;
      LockGaugeCheckBox.IsChecked = IsLocked;
      SnapToGridCheckBox.IsChecked = SnapToGrid;
      SizeToGridCheckBox.IsChecked = SizeToGrid;
      CountDownCheckBox.IsChecked = IsCountDown;
      VisibleAlertCheckBox.IsChecked = ShowVisibleAlert;
      DrivingAlertCheckBox.IsChecked = ShowDrivingAlert;

      GaugeSpacingLeftEntry.Text = Helper.NumericToString(MarginLeft, 2, false);
      GaugeSpacingRightEntry.Text = Helper.NumericToString(MarginRight, 2, false);
      GaugeSpacingTopEntry.Text = Helper.NumericToString(MarginTop, 2, false);
      GaugeSpacingMiddleEntry.Text = Helper.NumericToString(MarginMiddle, 2, false);
      GaugeSpacingBottomEntry.Text = Helper.NumericToString(MarginBottom, 2, false);

      GaugePortraitFillerEntry.Text = Helper.NumericToString(PortraitFiller, 2, false);
      GaugeLandscapeFillerEntry.Text = Helper.NumericToString(LandscapeFiller, 2, false);

      if (ShowRanges)
      {
        RangeAlertLayouts.IsVisible = true;
        GaugeStartEntry.Text = StartRange.ToString();
        GaugeEndEntry.Text = EndRange.ToString();
        GaugeGoodEntry.Text = Helper.NumericToString(GoodRange, 2, false);
        WarningLowValueEntry.Text = Helper.NumericToString(WarningLowRange.Value, 2, false);
        WarningHighValueEntry.Text = Helper.NumericToString(WarningHighRange.Value, 2, false);
        DangerLowValueEntry.Text = Helper.NumericToString(DangerLowRange.Value, 2, false);
        DangerHighValueEntry.Text = Helper.NumericToString(DangerHighRange.Value, 2, false);
      }
    }

    /// <summary>
    /// A text gauge whose TextGauge is flagged as graphic is reloaded by index through
    /// LoadTextGauge, with scrolling done separately; other text gauges go to ShowTextGauge. When
    /// neither text nor graphic is set, nothing is drawn, but common layouts are still set when
    /// ShowCommonLayouts is true.
    /// </summary>
    private async Task ShowGauge(bool IsScrollToGauge = false, bool IsTestingGauge = false, bool EditThePage = false, bool IsForceEdit = false, bool ShowCommonLayouts = true)
    {
      // Returning here also skips SetCommonLayouts, so nothing on the page is touched while it is
      // being cleared.
      if (IsClearingPage)
        return;

      if (IsTextGauge)
      {
        if (TextGauge.IsGraphicGauge)
        {
          await LoadTextGauge(TextGaugeIndex);
          if (IsScrollToGauge)
            await ScrollToGauge();
        }
        else
          await ShowTextGauge(IsScrollToGauge, EditThePage, IsForceEdit);
      }
      else if (IsGraphicGauge)
        await ShowGraphicGauge(IsScrollToGauge, IsTestingGauge, EditThePage, IsForceEdit, false);

      // ShowGraphicGauge above is passed false for its last argument, so common layouts are set at
      // most once here.
      if (ShowCommonLayouts)
        SetCommonLayouts();
    }
  }
}
