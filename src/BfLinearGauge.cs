/*
 * Builds and drives a bar-style dash gauge on top of the Syncfusion linear gauge. Callers set the
 * public fields (ranges, colors, sizes, orientation, label flags) and then call Create, which
 * rebuilds the scale, a bar pointer with an optional color gradient, colored range bands and a
 * name/value annotation, then sizes the control. Create ends by calling Update, which clamps a
 * reading, converts it to scale units, colors the bar by the band it falls in, checks range alerts
 * and writes the value text into the annotation. Update, UpdateValue and AddValueText use the
 * GaugeBar, LinearScale and Annotations that Create builds, so Create must run first. Test sweeps
 * the bar to the end of the scale and back on a timer, and blocks outside updates while it runs.
 * Throughout, -999 marks a value as not set.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Syncfusion.SfGauge.XForms;
using System.Collections.ObjectModel;

namespace FennoVan
{
	/// <summary>
	/// The public fields are read by Create, so changes to them take effect only when Create runs
	/// again.
	/// </summary>
	public class BfLinearGauge : SfLinearGauge
	{
		public BfLinearGauge() { }

		/// <summary>
		/// Size in pixels at GaugePercent 100. SetGaugeSize scales it by SizeFactor, so 150 percent
		/// gives 450.
		/// </summary>
		public const double BaseWidth = 300;
		public const double BaseHeight = 300;
		/// <summary>
		/// With BaseWidth 300 these bounds give MinWidth 300 * 25 / 100 = 75.
		/// </summary>
		public const double MinPercentSize = 25;
		public const double MaxPercentSize = 200;
		/// <summary>
		/// Unscaled tick length. Create multiplies it by SizeFactor, and CalculateOffsetXY uses it
		/// unscaled.
		/// </summary>
		public const double MajorTickLength = 15;
		public const double MinFontSize = 6;
		public const double MaxFontSize = 48;
		public const double BarWidthDefault = 20;
		public const double BarWidthMin = 1;
		public const double BarWidthMax = 100;
		public const double RangeWidthDefault = 20;
		public const double RangeWidthMin = 1;
		public const double RangeWidthMax = 100;

		// Base Linear Gauge is 300 x 300
		public BfVehicleDash.GaugeTypes GaugeType = BfVehicleDash.GaugeTypes.None;
		/// <summary>
		/// Unscaled size. Create multiplies it by SizeFactor before giving it to the scale.
		/// </summary>
		public double ScaleLabelFontSize = BfVehicleDash.ScaleLabelFontSizeDefault();

		public Boolean ShowName = true;
		public string Name = "";
		public Color NameColor;
		public StackLayout NameValueLayout;
		public FontAttributes NameFontAttribute;
		public double NameFontSize = 24;

		public Color ValueColor;
		public FontAttributes ValueFontAttribute;
		public double ValueFontSize = 24;
		public string DefaultValue = "0";
		public int Index;
		public long GaugeId;
		public int Decimals;
		public bool ScaleOnTop;
		public bool GradientBar;
		public bool ShowAnimation;
		public bool CounterClockwise;
		public bool VerticalOrientation;
		public double BarWidth = BarWidthDefault;
		public double RangeWidth = RangeWidthDefault;
		public double RangeOffset;
		public int GroupNo;
		public double GaugePercent = 100;
		/// <summary>
		/// -999 means not yet sized. Create replaces any value of zero or less with BaseWidth.
		/// </summary>
		public double GaugeWidth = -999;
		public double GaugeHeight = -999;
		public double OffsetX;
		public double OffsetY;
		public double OffsetXY;
		public double AbsoluteX;
		public double AbsoluteY;
		/// <summary>
		/// When positive, these take precedence in ActualGaugeWidth and ActualGaugeHeight, and they
		/// are the snap targets when SizeToGrid is on.
		/// </summary>
		public double ActualWidth;
		public double ActualHeight;
		public bool ShowUM;
		public bool IsLocked;
		public bool SnapToGrid;
		public bool SizeToGrid;
		public bool IsTemplate;
		public bool IsMetric;
		public bool IsRendering;
		public bool IsSpeedometerGauge;
		public bool IsCountDown;
		public bool IsCounterGauge;
		public bool IsMilesCounter;
		public float MilesCounterOdometer;
		public float HoursCounterTotalHours;
		public bool IsAdapterBuffer;
		public bool IsTextGaugeInDash;
		public bool IsDriving;
		public bool IsDangerAlert;
		public bool IsWarningAlert;

		/// <summary>
		/// Each margin may be -999 for unset, which counts as 0. Set values are multiplied by
		/// SizeFactor before use.
		/// </summary>
		public double MarginLeft;
		public double MarginRight;
		public double MarginTop;
		public double MarginMiddle;
		public double MarginBottom;

		public bool ShowTopBorder = true;
		public bool ShowBottomBorder = true;
		public bool ShowLeftBorder = true;
		public bool ShowRightBorder = true;
		public bool ShowLabels = true;
		public bool ShowRanges = true;
		public bool ShowGoodGreen = true;
		public bool ShowNameLabel = true;
		public bool ShowValueLabels = true;
		public bool ShowTail;
		public bool MatchNeedleColor;
		public bool ShowVisibleAlert;
		public bool ShowDrivingAlert;
		public bool IsTestRunning;
		/// <summary>
		/// Test sweep state. TestGauge reads and changes these fields on each timer tick.
		/// </summary>
		private Timer TestTimer;
		private const int TestWait = 2000;
		private const int NeedleWait = 50;
		/// <summary>
		/// While true, both Update overloads return at once, so live data cannot overwrite the test
		/// sweep.
		/// </summary>
		private bool IsTesting;
		private bool IsAnimating;
		private bool TestGaugeMax;
		private bool TestGaugeMin;
		private int TestDelay;
		private double TestEndRange;
		private string TestEndRangeText;

		/// <summary>
		/// A range is absent when its Value is -999. Comparisons use the raw Value, while bands and
		/// gradient stops use GaugeRange(GaugeType).
		/// </summary>
		public Range WarningLowRange = new Range();
		public Range WarningHighRange = new Range();
		public Range DangerLowRange = new Range();
		public Range DangerHighRange = new Range();
		/// <summary>
		/// Padding added to the label side of the gauge in SetGaugeSize, scaled by SizeFactor.
		/// </summary>
		public double WidthHeightOffset = 8;

		public LinearScale LinearScale = new LinearScale();
		/// <summary>
		/// Gap in pixels between the scale bar and the range bands. It is also returned by
		/// WidthFactor and HeightFactor.
		/// </summary>
		public const double ScaleRangeOffset = 3;
		/// <summary>
		/// Both offsets are negated when ScaleOnTop is set, so the labels stay on the scale side.
		/// </summary>
		const double ScaleLabelOffset = -10;
		const double ScaleLabelOffsetVertical = -10;
		public double ScaleBarSize;
		public double ScaledRangeWidth;
		double MarginMiddleOffset;
		/// <summary>
		/// When the good band is hidden, all bands are drawn at half width (RangeWidth * 0.5).
		/// </summary>
		public const double NoGreenRangeFactor = 0.5;

		public LinearGaugeAnnotation LabelAnnotation;
		public BarPointer GaugeBar;
		public Label ValueLabel;
		public Color NameValueColor = AppColor.TextData;

		/// <summary>
		/// When GradientBar is set, UpdateValue draws a reading of exactly 0 with this value
		/// instead.
		/// </summary>
		const double GaugeValueZero = 0.0000001;
		public double Value;
		public double DecimalValue;
		public Color TickColor;
		public Color ScaleColor;
		public Color LabelColor;
		public Color GoodColor;
		public Color DangerColor;
		public Color WarningColor;
		public Color ValueWarningColor;
		public double StartRange;
		public double EndRange;
		public double Interval;
		public double SubInterval;
		public double GoodRange;

		public static double WidthFactor { get { return ScaleRangeOffset; } }

		public static double HeightFactor { get { return ScaleRangeOffset; } }

		/// <summary>
		/// MinWidth is 75 and MinHeight is 75. The maximums are the page content size.
		/// </summary>
		public static double MinWidth { get { return BaseWidth * MinPercentSize / 100; } }

		public static double MaxWidth(ContentPage AppPage) { return AppPage.Content.Width; }

		public static double MinHeight { get { return BaseHeight * MinPercentSize / 100; } }

		public static double MaxHeight(ContentPage AppPage) { return AppPage.Content.Height; }

		public double ShowWidth
		{
			get
			{
				return WidthRequest - Margin.Left - Margin.Right;
			}
		}

		public double ShowHeight
		{
			get
			{
				return HeightRequest + Margin.Top - Margin.Bottom;
			}
		}

		/// <summary>
		/// GaugePercent 150 gives 1.5. This factor scales bar width, ticks, fonts, margins and the
		/// overall size.
		/// </summary>
		public double SizeFactor { get { return GaugePercent / (double)100; } }

		public string TypeName
		{
			get
			{
				return GaugeType.ToString();
			}
		}

		public string DisplayName
		{
			get
			{
				if (Name != "") { return Name; }
				// When no name is set, the default name is looked up by the enum's integer value.
				return BfVehicleDash.GaugeNames[(int)GaugeType];
			}
		}

		public bool IsNameValue
		{
			get
			{
				// Create builds the name/value annotation only when this is true.
				return Name != "" || ShowValueLabels;
			}
		}

		/// <summary>
		/// These convert stored values to scale units by dividing by GaugeFactor. A speedometer
		/// EndRange of 12000 becomes 120 on the scale.
		/// </summary>
		public double GaugeStartRange { get { return StartRange / GaugeFactor; } }
		public double GaugeEndRange { get { return EndRange / GaugeFactor; } }
		public double GaugeInterval { get { return Interval / GaugeFactor; } }
		public double GaugeSubInterval { get { return SubInterval / GaugeFactor; } }
		public double GaugeGoodRange { get { return GoodRange / GaugeFactor; } }

		double GaugeFactor
        {
            get
            {
				if (GaugeType == BfVehicleDash.GaugeTypes.Speedometer) { return 100; } // Speedometer saves as mph x 100
				return 1;
            }
        }
        
		/// <summary>
		/// Uses the first positive value in this order: explicit actual size, configured size,
		/// laid-out size, and finally the 300 base.
		/// </summary>
		public double ActualGaugeWidth
        {
			get
            {
				if (ActualWidth > 0) { return ActualWidth; }
				if (GaugeWidth > 0) { return GaugeWidth; }
				if (Width > 0) { return Width; }
				return BaseWidth;
            }
        }

		public double ActualGaugeHeight
		{
			get
			{
				if (ActualHeight > 0) { return ActualHeight; }
				if (GaugeHeight > 0) { return GaugeHeight; }
				if (Height > 0) { return Height; }
				return BaseHeight;
			}
		}

		/// <summary>
		/// Rebuilds the whole gauge from the fields in this order: size defaults, scale, bar
		/// pointer and gradient, bands, annotation, sizing and offsets, then an initial Update. It
		/// can be called again because every collection is cleared or replaced first.
		/// </summary>
		public void Create()
		{
			Label NameLabel;
			double LeftMargin = 0;
			double RightMargin = 0;
			double TopMargin = 0;
			double BottomMargin = 0;

			// The gauge starts square. SetGaugeSize later adds room for labels.
			if (GaugeWidth <= 0) { GaugeWidth = BaseWidth; } // Default 300 x 300
			GaugeHeight = GaugeWidth;
			Value = 0;
			DecimalValue = 0;
			// Vertical gauges then clear the name and the value labels, which makes IsNameValue
			// false, so no annotation is built for them.
			ShowNameLabel = (Name != "") && ShowName;
			if (VerticalOrientation)
			{
				this.Name = ""; // No Name - just the value
				ShowValueLabels = false;
			}

			// Control margins are applied only on a simple dash. Otherwise the margins are used
			// only inside the annotation.
			if (App.VehicleDash.Dash != null)
			{
				if (App.VehicleDash.Data.IsSimpleDash)
				{
					if (MarginLeft != -999) { LeftMargin = MarginLeft * SizeFactor; }
					if (MarginRight != -999) { RightMargin = MarginRight * SizeFactor; }
					if (MarginTop != -999) { TopMargin = MarginTop * SizeFactor; }
					if (MarginBottom != -999) { BottomMargin = MarginBottom * SizeFactor; }
					this.Margin = new Thickness(LeftMargin, TopMargin, RightMargin, BottomMargin);
				}
			}

			// Fresh scale and annotations, so repeated Create calls do not stack old scales, bands
			// or pointers.
			LinearScale = new LinearScale();
			Annotations = new LinearGaugeAnnotationCollection();
			Scales.Clear();
			LinearScale.Ranges.Clear();
			if (CounterClockwise) { LinearScale.ScalePosition = Syncfusion.SfGauge.XForms.ScalePosition.OutsideScale; }

			// Bar thickness in pixels. BarWidth 20 at 150 percent gives 30. The bar pointer reuses
			// this thickness.
			ScaleBarSize = BarWidth * SizeFactor;
			LinearScale.ScaleBarColor = ScaleColor;

			LinearScale.OpposedPosition = ScaleOnTop;
			LinearScale.ScaleBarSize = ScaleBarSize; // BarWidth * SizeFactor;
			// Uses GaugeWidth as it stands here, before SetGaugeSize adds room for labels.
			LinearScale.ScaleBarLength = GaugeWidth;
			LinearScale.ShowTicks = ShowLabels;
			LinearScale.ShowLabels = ShowLabels;
			if (ShowLabels)
			{
				// Scale bounds and interval are in gauge units, which means divided by
				// GaugeFactor.
				LinearScale.Interval = GaugeInterval;
				LinearScale.MinimumValue = GaugeStartRange;
				LinearScale.MaximumValue = GaugeEndRange;
				LinearScale.MajorTickSettings.Length = MajorTickLength * SizeFactor;
				if (ShowRanges && ShowGoodGreen) 
				{ 
					LinearScale.MajorTickSettings.Color = TickColor; 
				}
				if (SubInterval > 0)
				{
					LinearScale.MinorTickSettings.Length = LinearScale.MajorTickSettings.Length * 0.75;
					// The count of minor ticks between two major ticks. Interval 20 with
					// SubInterval 5 gives 20 / 5 - 1 = 3 minor ticks.
					LinearScale.MinorTicksPerInterval = GaugeInterval / GaugeSubInterval - 1;
					if (LinearScale.MinorTicksPerInterval > 0) { LinearScale.MinorTickSettings.Color = TickColor; }
				}
                else
                {
					LinearScale.MinorTicksPerInterval = 0;
				}
				LinearScale.LabelColor = LabelColor;
				LinearScale.LabelFontSize = ScaleLabelFontSize * SizeFactor;

				double offset = ScaleLabelOffset;
				if (VerticalOrientation)
				{
					offset = ScaleLabelOffsetVertical;
				}
				// When ScaleOnTop is set, the sign is flipped, so -10 becomes 10.
				LinearScale.LabelOffset = offset;
				if (ScaleOnTop) { LinearScale.LabelOffset = -LinearScale.LabelOffset; }
			}

			LinearScale.Pointers.Clear();
			GaugeBar = new BarPointer();
			// The bar starts empty at the bottom of the scale in gauge units.
			GaugeBar.Value = GaugeStartRange;
			GaugeBar.Color = GoodColor;
			GaugeBar.Thickness = LinearScale.ScaleBarSize;
			GaugeBar.EnableAnimation = true;
			GaugeBar.GradientStops.Clear();
			// Gradient stops are built only when a good value exists. Missing ranges (-999)
			// produce no stop.
			if (GradientBar && GoodRange != -999) // If no Good Range, then no Gradient for Gauge Bar
			{
				GaugeGradientStop GoodStop = null;
				GaugeGradientStop WarningStopLow = null;
				GaugeGradientStop DangerStopLow = null;
				GaugeGradientStop WarningStopHigh = null;
				GaugeGradientStop DangerStopHigh = null;
				ObservableCollection<GaugeGradientStop> GradientStops = new ObservableCollection<GaugeGradientStop>();

				double WarningLowGauge = WarningLowRange.GaugeRange(GaugeType);
				double DangerLowGauge = DangerLowRange.GaugeRange(GaugeType);
				double WarningHighGauge = WarningHighRange.GaugeRange(GaugeType);
				double DangerHighGauge = DangerHighRange.GaugeRange(GaugeType);

				GoodStop = new GaugeGradientStop();
				GoodStop.Value = GaugeGoodRange;
				GoodStop.Color = GoodColor;

				if (WarningLowGauge != -999)
				{
					WarningStopLow = new GaugeGradientStop();
					WarningStopLow.Value = WarningLowGauge;
					WarningStopLow.Color = WarningColor;
				}

				if (DangerLowGauge != -999)
				{
					DangerStopLow = new GaugeGradientStop();
					DangerStopLow.Value = DangerLowGauge;
					DangerStopLow.Color = DangerColor;
				}

				if (WarningHighGauge != -999)
				{
					WarningStopHigh = new GaugeGradientStop();
					WarningStopHigh.Value = WarningHighGauge;
					WarningStopHigh.Color = WarningColor;
				}

				if (DangerHighGauge != -999)
				{
					DangerStopHigh = new GaugeGradientStop();
					DangerStopHigh.Value = DangerHighGauge;
					DangerStopHigh.Color = DangerColor;
				}

				// Low is from Green out to Danger first then Warning
				if (GaugeGoodRange > WarningLowGauge || GaugeGoodRange > DangerLowGauge)
				{
					if (DangerStopLow != null) { GradientStops.Add(DangerStopLow); }
					if (WarningStopLow != null) { GradientStops.Add(WarningStopLow); }
					if (DangerStopLow != null || WarningStopLow != null)
					{
						GradientStops.Add(GoodStop);
						GoodStop = null;
					}
				}

				// High is from Green back out opposite way to Warning then Danger
				if (GaugeGoodRange < WarningHighGauge || GaugeGoodRange < DangerHighGauge)
				{
					// Good is added here only if the low side did not add it. This covers gauges
					// that have only high ranges.
					if (GoodStop != null) { GradientStops.Add(GoodStop); }
					if (WarningStopHigh != null) { GradientStops.Add(WarningStopHigh); }
					if (DangerStopHigh != null) { GradientStops.Add(DangerStopHigh); }
				}

				// If no stop was added, the bar keeps its solid GoodColor.
				if (GradientStops.Count > 0) { GaugeBar.GradientStops = GradientStops; }
			}
			LinearScale.Pointers.Add(GaugeBar);
			// Example: RangeWidth 20, BarWidth 20, SizeFactor 1. The bar size is 20 and the width
			// difference is 0, so Offset = 20 * 2 + 0 + 3 = 43 and RangeOffset is -43, or 43 with
			// ScaleOnTop.
			ScaledRangeWidth = RangeWidth * SizeFactor;
			if (!ShowGoodGreen) { ScaledRangeWidth = ScaledRangeWidth * NoGreenRangeFactor; }
			double ScaledWidthDiff = (RangeWidth - BarWidth) * SizeFactor;
			double Offset = LinearScale.ScaleBarSize * 2 + ScaledWidthDiff + ScaleRangeOffset;
			RangeOffset = -Offset; // Range width is centered - so range starts at -2 width + width diff
			if (ScaleOnTop) { RangeOffset = -RangeOffset; }
			LinearRange Arc = null;
			// Bands are added in a fixed order: good, warning low, warning high, danger low,
			// danger high. UpdateValue relies on this order, because the first band containing a
			// value sets the bar color.
			if (ShowRanges)
			{
				// The good band ends at the first threshold above GoodRange, checked in the order
				// warning low, warning high, danger low, danger high. Otherwise it ends at the end
				// of the scale. Example: good 50 and warning high 80 give a green band from 50 to
				// 80.
				if (GoodRange != -999)
				{
					Arc = new LinearRange();
					Arc.StartValue = GaugeGoodRange;
					if (WarningLowRange.Value > GoodRange) // Higher Gauge than Good Range
					{ Arc.EndValue = WarningLowRange.GaugeRange(GaugeType); }
					else if (WarningHighRange.Value > GoodRange) // Higher Gauge than Good Range
					{ Arc.EndValue = WarningHighRange.GaugeRange(GaugeType); }
					else if (DangerLowRange.Value > GoodRange) // Higher Gauge than Good Range
					{ Arc.EndValue = DangerLowRange.GaugeRange(GaugeType); }
					else if (DangerHighRange.Value > GoodRange) // Higher Gauge than Good Range
					{ Arc.EndValue = DangerHighRange.GaugeRange(GaugeType); }
					else { Arc.EndValue = GaugeEndRange; } // No ranges above green range
					// A hidden good band is painted in the page background color rather than
					// omitted, so it still matches readings in UpdateValue.
					if (ShowGoodGreen) { Arc.Color = GoodColor; } else { Arc.Color = AppColor.PageBackground; }
					AddRange(Arc, ScaledRangeWidth);
				}

				// A warning band ends at the good value when it lies below it. Otherwise it ends
				// at the next danger threshold above it, or at the end of the scale.
				if (WarningLowRange.Value != -999)
				{
					Arc = new LinearRange();
					Arc.StartValue = WarningLowRange.GaugeRange(GaugeType);
					if (WarningLowRange.Value < GoodRange) // Lower Gauge than Good Range
					{ Arc.EndValue = GaugeGoodRange; }
					else if (WarningLowRange.Value < DangerLowRange.Value)
					{ Arc.EndValue = DangerLowRange.GaugeRange(GaugeType); }
					else if (WarningLowRange.Value < DangerHighRange.Value)
					{ Arc.EndValue = DangerHighRange.GaugeRange(GaugeType); }
					else { Arc.EndValue = GaugeEndRange; }
					Arc.Color = WarningColor;
					AddRange(Arc, ScaledRangeWidth);
				}

				if (WarningHighRange.Value != -999)
				{
					Arc = new LinearRange();
					Arc.StartValue = WarningHighRange.GaugeRange(GaugeType);
					if (WarningHighRange.Value < GoodRange) // Lower Gauge than Good Range
					{ Arc.EndValue = GaugeGoodRange; }
					else if (WarningHighRange.Value < DangerLowRange.Value)
					{ Arc.EndValue = DangerLowRange.GaugeRange(GaugeType); }
					else if (WarningHighRange.Value < DangerHighRange.Value)
					{ Arc.EndValue = DangerHighRange.GaugeRange(GaugeType); }
					else { Arc.EndValue = GaugeEndRange; }
					Arc.Color = WarningColor;
					AddRange(Arc, ScaledRangeWidth);
				}

				// A danger band ends at warning low when it lies below it, otherwise at good when
				// below good. In any other case it runs to the end of the scale.
				if (DangerLowRange.Value != -999)
				{
					Arc = new LinearRange();
					Arc.StartValue = DangerLowRange.GaugeRange(GaugeType);
					if (DangerLowRange.Value < WarningLowRange.Value) // Lower than Warning
					{ Arc.EndValue = WarningLowRange.GaugeRange(GaugeType); }
					else if (DangerLowRange.Value < GoodRange) // Lower than Good
					{ Arc.EndValue = GaugeGoodRange; }
					else { Arc.EndValue = GaugeEndRange; }
					Arc.Color = DangerColor;
					AddRange(Arc, ScaledRangeWidth);
				}

				if (DangerHighRange.Value != -999)
				{
					Arc = new LinearRange();
					Arc.StartValue = DangerHighRange.GaugeRange(GaugeType);
					if (DangerHighRange.Value < WarningLowRange.Value) // Lower than Warning
					{ Arc.EndValue = WarningLowRange.GaugeRange(GaugeType); }
					else if (DangerHighRange.Value < GoodRange) // Lower than Good
					{ Arc.EndValue = GaugeGoodRange; }
					else { Arc.EndValue = GaugeEndRange; }
					Arc.Color = DangerColor;
					AddRange(Arc, ScaledRangeWidth);
				}
			}

			if (IsNameValue)
			{
				// Vertical stack that holds the optional name label above the value label.
				// AddValueText later finds the value label by its position in this stack.
				NameValueLayout = new StackLayout();
				NameValueLayout.Orientation = StackOrientation.Vertical;
				NameValueLayout.WidthRequest = LinearScale.ScaleBarLength;
				NameValueLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
				NameValueLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;
				LeftMargin = 0;
				RightMargin = 0;
				double ValueMarginMiddle = 0;
				TopMargin = 0;
				BottomMargin = 0;
				// The same scaled margins are used for both labels and again in PositionY below.
				if (MarginLeft != -999) { LeftMargin = MarginLeft * SizeFactor; }
				if (MarginRight != -999) { RightMargin = MarginRight * SizeFactor; }
				if (MarginTop != -999) { TopMargin = MarginTop * SizeFactor; }
				if (MarginBottom != -999) { BottomMargin = MarginBottom * SizeFactor; }

				if (ShowNameLabel)
				{
					NameLabel = new Label();
					if (this.Name == "")
					{
						this.Name = ".";
						NameLabel.FontSize = 1; // Can't be size zero or then label is not visible
						NameValueColor = AppColor.PageBackground; // Make Name not visible
					}
					else
					{
						NameLabel.FontSize = NameFontSize;
						NameLabel.FontAttributes = NameFontAttribute;
						NameValueColor = NameColor;
					}
					// With MatchNeedleColor the label takes the bar's color at creation, which is
					// GoodColor. UpdateValue later recolors only the value label.
					if (MatchNeedleColor)
					{
						NameLabel.TextColor = GaugeBar.Color;
					}
					else
					{
						NameLabel.TextColor = NameValueColor;
					}
					// A literal backslash-n typed in the name becomes a carriage return, so a name
					// can span lines.
					string label = this.Name.Replace("\\n", "\r");
					NameLabel.Text = label;
					NameLabel.IsVisible = true;
					NameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
					NameLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
					NameLabel.Margin = new Thickness(LeftMargin, TopMargin, RightMargin, BottomMargin);
					NameValueLayout.Children.Add(NameLabel);
				}
                else
                {
					// Without a name label, the value text uses ValueColor.
					NameValueColor = ValueColor;
				}

				if (ShowValueLabels)
				{
					// Need to drop text down a little to straddle middle
					MarginMiddleOffset = ValueFontSize / 2;
					MarginMiddleOffset = MarginMiddleOffset - 4;
					if (MarginMiddle == -999) { ValueMarginMiddle = 0; } else { ValueMarginMiddle = MarginMiddle; }
					MarginMiddleOffset = ValueMarginMiddle - MarginMiddleOffset;
					ValueLabel = new Label();
					ValueLabel.Text = DefaultValue;
					ValueLabel.FontSize = ValueFontSize;
					ValueLabel.FontAttributes = ValueFontAttribute;
					ValueLabel.IsVisible = true;
					ValueLabel.Margin = new Thickness(LeftMargin, TopMargin + MarginMiddleOffset, RightMargin, BottomMargin);
					if (MatchNeedleColor)
					{
						ValueLabel.TextColor = GaugeBar.Color;
					}
					else
					{
						ValueLabel.TextColor = NameValueColor;
					}
					ValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
					ValueLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
					NameValueLayout.Children.Add(ValueLabel);
				}

				// OffsetX 0.5 centers the annotation across the gauge. PositionY starts as a pixel
				// distance below the center and becomes a fraction of the height at the end.
				double PositionOffset = 0.5;
				double PositionY;
				if (VerticalOrientation)
				{
					PositionY = GaugeHeight / 2;
				}
                else
                {
					// For horizontal gauges, the label area starts below the bar. Tick and label
					// height are added in full when the scale is below, and half of it when the
					// scale is on top.
					PositionY = LinearScale.ScaleBarSize;
					if (ShowLabels)
					{
						double TickPlusLabel = LinearScale.MajorTickSettings.Length + ScaleLabelFontSize;
						if (!ScaleOnTop)
						{
							PositionY += TickPlusLabel;
						}
						else
						{
							PositionY += TickPlusLabel / 2;
						}
					}
				}

				// Position down by Name
				PositionY += NameFontSize;

				// Position by Value
				if (ShowValueLabels)
				{
					// Position down by Value
					PositionY += BottomMargin;
				}
                else
                {
					// Position up by Value
					PositionY -= (ValueFontSize / 2);
				}
				// Example (horizontal, scale below, SizeFactor 1, bar 20, tick 15, label font 12,
				// name 24, value labels on, no margins): 20 + 27 + 24 = 71 pixels, and OffsetY =
				// (150 + 71) / 300, about 0.737.
				PositionY += TopMargin;
				PositionY += BottomMargin; // Position down by MarginBottom any time either Name or Value are shown
				PositionY += ValueMarginMiddle;
				PositionY = (GaugeHeight / 2 + PositionY) / GaugeHeight; // Position middle down by resultant Name and/or Value 

				LabelAnnotation = new LinearGaugeAnnotation();
				if (VerticalOrientation)
				{
					LabelAnnotation.OffsetX = PositionOffset;
					LabelAnnotation.OffsetY = PositionY;
				}
				else
				{
					LabelAnnotation.OffsetX = PositionOffset;
					LabelAnnotation.OffsetY = PositionY;
				}
				LabelAnnotation.View = NameValueLayout;
				Annotations.Add(LabelAnnotation);
			}

			// Order matters here. SetGaugeSize fixes GaugeWidth and GaugeHeight, the size requests
			// copy them, and CalculateOffsetXY then reads WidthRequest and HeightRequest.
			Scales.Add(LinearScale);

			SetGaugeSize();
			WidthRequest = GaugeWidth;
			// Gauges of type None keep whatever HeightRequest they already had.
			if (GaugeType != BfVehicleDash.GaugeTypes.None) { HeightRequest = GaugeHeight; }
			CalculateOffsetXY();
			if (VerticalOrientation) { Orientation = Syncfusion.SfGauge.XForms.Orientation.Vertical; }

			// IsChanged is true, so the bar, colors and text are drawn once at StartRange even
			// before any data arrives.
			Update(StartRange, StartRange.ToString(), true); // Need to make size appear on edit gauges
			// This runs after the initial Update, so in demo mode animation starts only from the
			// second update.
			if (!ShowAnimation) { ShowAnimation = App.IsDemoMode; }
		}

		/// <summary>
		/// Every band gets the same uniform width and the shared RangeOffset computed in Create.
		/// </summary>
		private void AddRange(LinearRange LinearRange, double ScaledRangeWidth)
		{
			LinearRange.StartWidth = ScaledRangeWidth;
			LinearRange.EndWidth = ScaledRangeWidth;
			LinearRange.Offset = RangeOffset;
			LinearScale.Ranges.Add(LinearRange);
		}

		/// <summary>
		/// Example: SizeFactor 1, a scale end of 120 and label font 12. NumberWidth = 3 characters
		/// * 12 / 2 = 18, so a horizontal gauge becomes 300 + 18 + 8 = 326 by 300. A vertical gauge
		/// becomes 300 by 300 + 12 + 8 = 320.
		/// </summary>
		public void SetGaugeSize()
		{
			GaugeWidth = BaseWidth * SizeFactor;
			GaugeHeight = GaugeWidth;
			double HeightOffset = WidthHeightOffset * SizeFactor;
			double NumberWidth = (GaugeEndRange.ToString()).Length * LinearScale.LabelFontSize / 2;
			if (ShowLabels)
			{
				if (VerticalOrientation)
				{
					GaugeHeight = GaugeHeight + LinearScale.LabelFontSize + HeightOffset;
				}
				else
				{
					GaugeWidth = GaugeWidth + NumberWidth + HeightOffset;
				}
			}

			GaugeWidth = Math.Round(GaugeWidth);
			GaugeHeight = Math.Round(GaugeHeight);

			// With SizeToGrid, a computed size within 4 pixels of the actual size snaps to the
			// actual size.
			if (SizeToGrid)
			{
				if (Math.Abs(GaugeWidth - ActualWidth) < 4) { GaugeWidth = ActualWidth; }
				if (Math.Abs(GaugeHeight - ActualHeight) < 4) { GaugeHeight = ActualHeight; }
			}
		}

		/// <summary>
		/// A capacity of 0 or -999 turns the reading into -999, which is drawn in the not-available
		/// color. With volume display on, a 50 percent reading of a 40 capacity becomes 20.
		/// </summary>
		public void UpdateFuelLevel(double Value, double FuelCapacity, Boolean IsChanged = true)
		{
			if (FuelCapacity == 0 || FuelCapacity == -999) // Cap = 0 or -999 send back -999
			{
				Value = -999;
			}
			else if (App.Settings.Data.ShowFuelLevelVolume && Value != -999)
			{
				Value = Value / 100 * FuelCapacity;
			}
			Update(Value, Helper.FormatNumber((float)Value, Decimals), IsChanged);
		}

		/// <summary>
		/// Both overloads are ignored while a test sweep holds IsTesting. TestGauge clears the flag
		/// around its own calls.
		/// </summary>
		public void Update(int Value, string ValueText, bool IsChanged = true)
		{
			if (IsTesting) { return; }
			UpdateValue(Value, IsChanged);
			AddValueText(ValueText, IsChanged);
		}

		public void Update(double Value, string ValueText, bool IsChanged = true)
		{
			if (IsTesting) { return; }
			UpdateValue(Value, IsChanged);
			AddValueText(ValueText, IsChanged);
		}

		public void UpdateValue(int Value, bool IsChanged = true)
		{
			UpdateValue((double)Value, IsChanged);
		}

		/// <summary>
		/// Clamps the raw value to StartRange..EndRange. When IsChanged is false it returns before
		/// touching the bar or the colors.
		/// </summary>
		public void UpdateValue(double Value, bool IsChanged = true)
		{
			try
			{
				bool EnableAnimation = false;
				double GaugeValue = Value;
				if (GaugeValue > EndRange)
				{
					GaugeValue = EndRange;
				}
                else
                {
					if (GaugeValue < StartRange)
					{
						GaugeValue = StartRange;
					}
				}

				if (!IsChanged) { return; }

				// Outside a test, animation follows ShowAnimation. It is forced on only for a move
				// away from a bar sitting at StartRange, and is set back after the value is
				// assigned.
				if (!IsTestRunning)
				{
					EnableAnimation = ShowAnimation;
					if (GaugeBar.Value == StartRange)
					{
						GaugeBar.EnableAnimation = true;
					}
				}

				// Converts to scale units. A speedometer reading of 6550 becomes 65.5.
				double NewGaugeValue = GaugeValue / GaugeFactor;
				if (GradientBar && NewGaugeValue == 0) { NewGaugeValue = GaugeValueZero; }
				if (ShowRanges)
				{
					// The first band in insertion order whose start is at or below the value, and
					// whose end is above it, sets the bar color. A value exactly at the scale end
					// also matches. If no band matches, the bar keeps its previous color.
					foreach (LinearRange range in LinearScale.Ranges)
					{
						if (NewGaugeValue >= range.StartValue)
						{
							if (NewGaugeValue < range.EndValue || NewGaugeValue == GaugeEndRange)
							{
								GaugeBar.Color = range.Color;
								break;
							}
						}
					}
				}
				GaugeBar.Value = NewGaugeValue;
				// If the pointer does not hold the assigned value, the alert flags are cleared and
				// the mismatch is logged.
				if (GaugeBar.Value != NewGaugeValue)
				{
					IsDangerAlert = false;
					IsWarningAlert = false;
					EventLog.LogMessage("LinearGauge UpdateValue - Gauge=" + GaugeType.ToString() + ", GaugeBar.Value did not update, Value=" + NewGaugeValue.ToString() + ", GaugeBar.Value=" + GaugeBar.Value.ToString(), false);
				}
				// Mirrors what the pointer actually holds, in gauge units.
				this.Value = GaugeBar.Value;
				if (!IsTestRunning) { GaugeBar.EnableAnimation = EnableAnimation; }

				// Value Display Unit
				if (!ShowValueLabels) { return; }

				if (MatchNeedleColor)
				{
					NameValueColor = GaugeBar.Color;
				}
				else
				{
					NameValueColor = ValueColor;
				}

				// Checks the raw value before clamping, so -999 shows the not-available color and
				// skips alerts. CheckRangeAlerts does its own clamping.
				if (Value == -999)
				{
					// Bad data shows N/A color
					ValueLabel.TextColor = AppColor.DataNA;
				}
				else
				{
					ValueLabel.TextColor = NameValueColor;
					if (IsShowAlert) // Only check Range Alerts if one range is present
					{
						CheckRangeAlerts(Value);
					}
				}
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("LinearGauge UpdateValue - Gauge=" + GaugeType.ToString(), ex, false, false, false, false);
			}
		}

		/// <summary>
		/// Skipped in the background or when value labels are off. An unchanged value is rewritten
		/// only while an alert is showing.
		/// </summary>
		private void AddValueText(string ValueText, Boolean IsChanged = true) // Only change Value Data
		{
			try
			{
				if (App.IsBackground) { return; }
				if (!ShowValueLabels) { return; }
				if (!IsChanged && !IsShowingAlert) { return; } // If not alert and value is same as last time, no need to refresh value text
				int ValueIndex = 0;
				if (ShowNameLabel) { ValueIndex++; }
				// The value label is the second child when a name label is present, and the first
				// otherwise. This local hides the ValueLabel field.
				Label ValueLabel = (Label)(((StackLayout)Annotations[0].View).Children[ValueIndex]);
				// Any text that begins with the not-available marker is cut to exactly that marker
				// and colored as not available. The unit suffix is then left off.
				if (ValueText.StartsWith(App.Settings.Data.NotAvailable))
				{
					ValueText = App.Settings.Data.NotAvailable;
					ValueLabel.TextColor = AppColor.DataNA;
				}
				ValueLabel.Text = ValueText;

				// Value Unit
				if (ShowUM)
				{
					if (ValueText != App.Settings.Data.NotAvailable)
					{
						ValueLabel.Text = ValueLabel.Text + GetUM(GaugeType);
					}
				}
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("LinearGauge AddValueText - Gauge=" + GaugeType.ToString(), ex, false, false, false, false);
			}
		}

		/// <summary>
		/// True when any of the four ranges is configured. UpdateValue checks alerts only then.
		/// </summary>
		public Boolean IsShowAlert { get { return WarningLowRange.HasRange || WarningHighRange.HasRange || DangerLowRange.HasRange || DangerHighRange.HasRange; } }

		/// <summary>
		/// True while any range currently has its alert flag set.
		/// </summary>
		public Boolean IsShowingAlert { get { return WarningLowRange.IsShowAlert || WarningHighRange.IsShowAlert || DangerLowRange.IsShowAlert || DangerHighRange.IsShowAlert; } }

		/// <summary>
		/// Resets all four flags and the value color, clamps the value, then tests each range.
		/// Later matches override the color set by earlier ones. Example: good 50, warning low 20,
		/// danger low 10. A value of 25 is a warning, 15 is a danger, and 5 raises nothing.
		/// </summary>
		private void CheckRangeAlerts(double Value)
		{
			WarningLowRange.IsShowAlert = false;
			WarningHighRange.IsShowAlert = false;
			DangerLowRange.IsShowAlert = false;
			DangerHighRange.IsShowAlert = false;
			if (ShowValueLabels)
			{
				ValueLabel.TextColor = NameValueColor;
			}
            if (Value < StartRange)
            {
				Value = StartRange;
            }
            else if (Value > EndRange)
            {
				Value = EndRange;
            }
			// Check Ranges
			// Bottom ranges are below GoodRange, Top ranges are above GoodRange
			if (!ShowDrivingAlert || (ShowDrivingAlert && IsDriving))
			{
				if (WarningLowRange.HasRange && Value < GoodRange && Value >= WarningLowRange.Value)
				{
					// The alert flag is set only on a locked gauge. The warning color still
					// applies when the gauge is unlocked.
					WarningLowRange.IsShowAlert = IsLocked;
					if (ShowValueLabels)
					{
						ValueLabel.TextColor = ValueWarningColor;
					}
				}
				else
				{
					WarningLowRange.Shown = false;
				}

				if (WarningHighRange.HasRange && Value > GoodRange && Value >= WarningHighRange.Value)
				{
					WarningHighRange.IsShowAlert = IsLocked;
					if (ShowValueLabels)
					{
						ValueLabel.TextColor = ValueWarningColor;
					}
				}
				else
				{
					WarningHighRange.Shown = false;
				}

				// Danger low applies only below the warning-low threshold, or when there is no
				// warning low, so one value never matches both low ranges.
				if (DangerLowRange.HasRange && Value < GoodRange && (Value < WarningLowRange.Value || WarningLowRange.Value == -999) && Value >= DangerLowRange.Value)
				{
					DangerLowRange.IsShowAlert = IsLocked;
					if (ShowValueLabels)
					{
						ValueLabel.TextColor = DangerColor;
					}
				}
				else
				{
					DangerLowRange.Shown = false;
				}

				// Danger high applies only above the warning-high threshold, or when there is no
				// warning high.
				if (DangerHighRange.HasRange && Value > GoodRange && (Value > WarningHighRange.Value || WarningHighRange.Value == -999) && Value >= DangerHighRange.Value)
				{
					DangerHighRange.IsShowAlert = IsLocked;
					if (ShowValueLabels)
					{
						ValueLabel.TextColor = DangerColor;
					}
				}
				else
				{
					DangerHighRange.Shown = false;
				}
			}
			CheckIsVisible();
		}

		/// <summary>
		/// The gauge is shown during a test, when unlocked, or when visible alerts are off.
		/// Otherwise, when locked with ShowVisibleAlert, it is shown only while a range alert flag
		/// is set.
		/// </summary>
		private void CheckIsVisible()
		{
			if (App.IsBackground) { return; }
			try
			{
				if (IsTestRunning)
				{
					this.IsVisible = true;
					return;
				}
				Boolean IsVisible = false;
				if (!IsLocked)
				{
					IsVisible = true; // Always visible if Unlocked
				}
				else if(!ShowVisibleAlert)
                {
					IsVisible = true; // Always visible if Locked but no Alerts turned on for this Gauge
                }
				else if (WarningLowRange.IsShowAlert || WarningHighRange.IsShowAlert)
				{
					IsVisible = true;
				}
				else if (DangerLowRange.IsShowAlert || DangerHighRange.IsShowAlert)
				{
					IsVisible = true;
				}
				this.IsVisible = IsVisible;
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("CircularGauge CheckIsVisible", ex, false, false, false, false);
			}
		}

		/// <summary>
		/// Temporarily sets the app-wide Metric setting to this gauge's IsMetric so Helper.GetUM
		/// returns its unit. The finally block restores the setting after every return. Types
		/// without a case get an empty suffix.
		/// </summary>
		public string GetUM(BfVehicleDash.GaugeTypes Type)
		{
			Boolean SetMetric = App.Settings.Data.Metric;
			App.Settings.Data.Metric = IsMetric;
			try
			{
				switch (Type)
				{
					case BfVehicleDash.GaugeTypes.RPM:
						return Helper.GetUM(UnitOfMeasures.RPM, false);

					case BfVehicleDash.GaugeTypes.Speedometer:
						return Helper.GetUM(UnitOfMeasures.Speed, false);

					case BfVehicleDash.GaugeTypes.MilesCounter:
						return Helper.GetUM(UnitOfMeasures.Distance, false);

					case BfVehicleDash.GaugeTypes.EngineLoad:
					case BfVehicleDash.GaugeTypes.DriverTorque:
					case BfVehicleDash.GaugeTypes.CoolantLevel:
					case BfVehicleDash.GaugeTypes.FanSpeed:
					case BfVehicleDash.GaugeTypes.RetarderPercent:
					case BfVehicleDash.GaugeTypes.DefConcentration:
					case BfVehicleDash.GaugeTypes.Throttle:
					case BfVehicleDash.GaugeTypes.AccelPedal:
					case BfVehicleDash.GaugeTypes.InputBuffer: // Brightness Buffer
						return Helper.GetUM(UnitOfMeasures.Percent, false);

					case BfVehicleDash.GaugeTypes.EngineTorque:
						// Engine torque shows a torque unit only when the vehicle reports actual
						// torque, and a percent otherwise.
						if (App.Vehicle.IsActualTorque) { return Helper.GetUM(UnitOfMeasures.Torque, false); } else { return Helper.GetUM(UnitOfMeasures.Percent, false); }

					case BfVehicleDash.GaugeTypes.FuelLevel:
					case BfVehicleDash.GaugeTypes.FuelTank1:
					case BfVehicleDash.GaugeTypes.FuelTank2:
					case BfVehicleDash.GaugeTypes.DefLevel:
						if (App.Settings.Data.ShowFuelLevelVolume) { return Helper.GetUM(UnitOfMeasures.Volume, false); } else { return Helper.GetUM(UnitOfMeasures.Percent, false); }

					case BfVehicleDash.GaugeTypes.OilTemp:
					case BfVehicleDash.GaugeTypes.CoolantTemp:
					case BfVehicleDash.GaugeTypes.ExhaustTemp:
					case BfVehicleDash.GaugeTypes.TransTemp:
					case BfVehicleDash.GaugeTypes.OutsideTemp:
					case BfVehicleDash.GaugeTypes.IntakeTemp:
					case BfVehicleDash.GaugeTypes.RetarderTemp:
					case BfVehicleDash.GaugeTypes.DefTemp:
					case BfVehicleDash.GaugeTypes.DPFIntakeTemp:
					case BfVehicleDash.GaugeTypes.DPFExhaustTemp:
					return Helper.GetUM(UnitOfMeasures.Temp, false);

					case BfVehicleDash.GaugeTypes.OilPressure:
					case BfVehicleDash.GaugeTypes.IntakePressure:
					case BfVehicleDash.GaugeTypes.AirPressure1:
					case BfVehicleDash.GaugeTypes.AirPressure2:
					case BfVehicleDash.GaugeTypes.BrakeAppPressure:
					case BfVehicleDash.GaugeTypes.CoolantPressure:
					case BfVehicleDash.GaugeTypes.FuelPressure:
					case BfVehicleDash.GaugeTypes.DPFIntakePressure:
					case BfVehicleDash.GaugeTypes.CrankcasePressure:
						return Helper.GetUM(UnitOfMeasures.Pressure, false);

					case BfVehicleDash.GaugeTypes.HoursCounter:
						return Helper.GetUM(UnitOfMeasures.Hours, false);

					case BfVehicleDash.GaugeTypes.BarPressure:
						return Helper.GetUM(UnitOfMeasures.Barometer, false);

					case BfVehicleDash.GaugeTypes.Battery:
						return Helper.GetUM(UnitOfMeasures.Volts, false);

					default:
						return "";
				}
			}
			finally
			{
				App.Settings.Data.Metric = SetMetric;
			}
		}

		// Gauge Test
		public void Test()
		{
			if (TestTimer == null) { TestTimer = new Timer(TestGaugeTimer); }
			IsTestRunning = true;
			IsAnimating = ShowAnimation;
			GaugeBar.EnableAnimation = true;
			TestGaugeMax = true;
			TestDelay = TestWait;
			TestEndRange = EndRange;
			TestEndRangeText = TestEndRange.ToString();

			Helper.StartTimer(ref TestTimer, 0, TestDelay);
		}

		/// <summary>
		/// Clears the flag before Test sets it again, then polls every 100 until TestGauge's final
		/// step clears IsTestRunning.
		/// </summary>
		public async Task TestAsync()
		{
			IsTestRunning = false;
			Test();
			while (IsTestRunning)
			{
				await Helper.SleepAsync(100);
			}
		}

		/// <summary>
		/// Timer callbacks run on a thread-pool thread, so the gauge is changed on the main thread.
		/// </summary>
		private void TestGaugeTimer(object obj)
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				TestGauge();
			});
		}

		/// <summary>
		/// Three steps, one per tick: move to the end range, move to the start range, then stop the
		/// timer and restore animation. IsTesting is cleared only around the sweep's own Update
		/// calls, so outside updates stay blocked between ticks.
		/// </summary>
		private void TestGauge()
		{
			if (TestGaugeMax)
			{
				IsTesting = false;
				Update(TestEndRange, TestEndRangeText);
				IsTesting = true;
				TestGaugeMax = false;
				TestGaugeMin = true;
			}
			else if (TestGaugeMin)
			{
				IsTesting = false;
				Update(GaugeStartRange, GaugeStartRange.ToString());
				IsTesting = true;
				TestGaugeMin = false;
			}
			else
			{
				Helper.StopTimer(ref TestTimer);
				IsTesting = false;
				IsTestRunning = false;
				GaugeBar.EnableAnimation = IsAnimating;
			}
		}

		/// <summary>
		/// Computes how far to shift the gauge so its bar sits at the edge. OffsetY is used for
		/// horizontal gauges and OffsetX for vertical ones. Example: horizontal, BarWidth 20,
		/// RangeWidth 20, good band shown, HeightRequest 300, SizeFactor 1. 10 + 20 + 3 = 33, then
		/// 150 - 33 = 117, so OffsetY = -117.
		/// </summary>
		private void CalculateOffsetXY()
		{
			OffsetX = 0;
			OffsetY = 0;
			double MoveXY = BarWidth / 2;
			if (ShowRanges)
			{
				double RangePlusMajorTickLength;
				if (ShowGoodGreen)
				{
					RangePlusMajorTickLength = RangeWidth;
				}
				else
				{
					RangePlusMajorTickLength = RangeWidth * NoGreenRangeFactor;
				}
				MoveXY = MoveXY + RangePlusMajorTickLength + ScaleRangeOffset;
			}
			// With the scale on top, the tick, label offset and label font size are added as well.
			// This runs after Create has already flipped LabelOffset's sign.
			if (ShowLabels && ScaleOnTop)
			{
				double MajorTickLengthPlusLabelOffset = MajorTickLength + LinearScale.LabelOffset + LinearScale.LabelFontSize;
				MoveXY = MoveXY + MajorTickLengthPlusLabelOffset;
			}
			if (VerticalOrientation)
			{
				MoveXY = (WidthRequest / 2) - MoveXY;
			}
			else
			{
				MoveXY = (HeightRequest / 2) - MoveXY;
			}
			// Widths above are unscaled, but the request size is already scaled. The result is
			// multiplied by SizeFactor, rounded and negated.
			MoveXY = -Math.Round(MoveXY * SizeFactor);

			if (VerticalOrientation)
			{
				OffsetX = MoveXY;
			}
			else
			{
				OffsetY = MoveXY;
			}
		}
	}
}
