using System;
using Syncfusion.SfGauge.XForms;
using Xamarin.Forms;

namespace FennoVan
{
    public class BfCircularGauge : Syncfusion.SfGauge.XForms.SfCircularGauge
    {
        //Base gauge
        public const double BaseWidth = 300;
        public const double BaseHeight = 300;
        //
        //Size
        //GaugePercent 13..200 - 300 factored to 39..600
        public const double MinPercentSize = 13;
        public const double MaxPercentSize = 200;
        public static double WidthFactor => BaseWidth / 100;
        public static double HeightFactor => BaseHeight / 100;
        public static double MinWidth => WidthFactor * MinPercentSize;
        public static double MaxWidth(ContentPage AppPage) => AppPage.Content.Width;
        public static double MinHeight => HeightFactor * MinPercentSize;
        public static double MaxHeight(ContentPage AppPage) => AppPage.Content.Height;

        //Font sizes
        public const double MinFontSize = 3.12;
        public const double MaxFontSize = 48;

        //Ranges
        public const double RangeWidthDefault = 20d;
        public const double RangeWidthMin = 1d;
        public const double RangeWidthMax = 20d;

        //Rim width
        public const double RimWidthDefault = 5d;
        public const double RimWidthMin = 0d;
        public const double RimWidthMax = 20d;

        //StartAngle 0..360
        public const double StartAngleMin = 0;
        public const double StartAngleMax = 360;
        public const double StartAngleDefault = 140;

        //SweepAngle 30..360
        public const double SweepAngleMin = 30;
        public const double SweepAngleMax = 360;
        public const double SweepAngleDefault = 260;

        //Knob width
        public const double KnobRadiusMin = 0;
        public const double KnobRadiusMax = 100;
        public const double KnobRadiusDefault = 20;

        //Needle length
        public const double NeedleLengthMin = 0;
        public const double NeedleLengthMax = 15;
        public const double NeedleLengthDefault = 8;

        //Needle thickness
        public const double NeedleThicknessMin = 0;
        public const double NeedleThicknessMax = 100;
        public const double NeedleThicknessDefault = 14;

        //Other values relative to gauge width in Xamarin "points" based on 300 width
        private double ScaleEndOffset = 0.865;      //Ranges outer width start. 0% to 100%
        private double ScaleLabelOffset = 0.65;     //Label start on tick according to OuterEndOffset. 0% to 100%
        private const double StartOffset = 1d;      //Ranges inter width start. 0% to 100%
        private const double EndOffset = 0.865;     //Ranges inter width end. 0% to 100%
        private const double LabelOffset = 0.65;    //Value width in text area 
        private const double CompassOffset = 0.25;  //Offset of the compass value label
        private const double DefaultWidth = 20d;  //Default range width
        private const double ScaleWidth = 0.135;     //Label start on tick according to OuterEndOffset 0.75-0.865 
        private const double MiddleAngle = 90d;     //Angle of the text area

        //Sizes for auto-sizing the scale, Range and needle
        public const double MajorTickLength = 15;   //Length on the tick/ticks
        public const double Compass_LabelFontSize = 26;            //Used to compute compass label angle

        //Compass values are always the same, regarless of gauge size
        /// <summary>Scale - Default label font size</summary>
        public double ScaleLabelFontSizeDefault => IsFuelLevelGauge ? Compass_LabelFontSize : 18d;
        public const double Compass_KnobRadiusDefault = 13;
        public const double Compass_NeedleLengthDefault = 5;
        public const double Compass_NeedleThicknessDefault = 24;

        //Values
        public FontAttributes NameFontAttribute;
        public FontAttributes ValueFontAttribute;
        public double SizeFactor => GaugePercent / 100d;    //100% Standard, decimal scale factory for gauge

        //Gauge control data
        public int Index;               //Index in gauge control
        public long GaugeId;            //SQLite DB Id
        public BfVehicleDash.GaugeTypes GaugeType;      //Gauge type
        public string TypeName => $"{GaugeType}";     //String of gauge type
        /// <summary>Name displayed on gauge</summary>
        public string DisplayName => Name != "" ? Name : BfVehicleDash.GaugeNames[(int)GaugeType];     //Gauge name to display
        public int Decimals;            //Truncate decimals when displaying
        public bool CounterClockwise;   //Gauges counterclockwise 
        public double StartRange;       //Starting scale
        public double EndRange;         //Ending scale
        public double Interval;         //Gauge smallest interval
        public double SubInterval;      //Gauge Subinterval, used for Tickets
        public double GoodRange;         //Good range position
        public int GroupNo;             //Group this gauge belongs to
        public double AbsoluteX;        //Absolute position from upper-left conor of DashPage
        public double AbsoluteY;        //Absolute position from upper-left conor of DashPage
        public double ActualWidth;      //Actual in device units after scaling
        public double ActualHeight;     //Actual in device units after scaling
        public bool ShowUM;             //Show the unit of measure
        public bool IsLocked;           //True=locked in place - don't let user move
        public bool SnapToGrid;         //Snap to grid when PageDesigner is dragging
        public bool SizeToGrid;         //Resize gauge to fit ActualHeight
        public bool IsCircle;           //Only show as a circle
        public bool IsTemplate;         //Whether a template for quick creation
        public bool IsMetric;           //Lat/Long decimal
        public bool IsRendering;        //Is in the process of rendering
        public bool IsCompass;          //Is it a compass, specific rendering logic
        public bool ShowHeading;        //Show the heading in degrees for the compass
        public bool RotateCompass;      //Rotate the compass disk instead of the needle
        public string ValueText = "";   //Value computed in Update
        public bool IsTachometerGauge;  //RPM gauge
        public bool IsSpeedometerGauge;  //In MPH
        public bool IsCountDown;        //True=Count down
        public bool IsCounterGauge;       //True=Miles counter
        public bool IsMilesCounter;       //True=Miles counter
        public float MilesCounterOdometer;   //Total miles option that is summed with local count
        public float HoursCounterTotalHours;   //Total Hours option that is summed with local count
        public bool IsAdapterBuffer;    //True = Adapter connection buffer record
        public bool IsTextGaugeInDash;    //If true, TextGauge is used in the dashboard, not the CircularGauge

        public double StartAngle = StartAngleDefault;      //Scale start angle
        public double SweepAngle = SweepAngleDefault;      //Scale sweep angle
        public double RimWidth = RimWidthDefault;          //Rim thickness
        public double RangeWidth = RangeWidthDefault;       //Range indicator width
        public double GaugePercent = 100;    //Gauge size in percent
        public double GaugeWidth = -999;     //Gauge width before scaling
        public double GaugeHeight = -999;    //Gauge height before scaling
        public double ScaleLabelFontSize = BfVehicleDash.ScaleLabelFontSizeDefault(false, BfVehicleDash.GaugeTypes.None);   //Scale label font size

        public double MarginLeft;       //Left offset of gauge in panel
        public double MarginRight;      //Right offset of gauge in panel
        public double MarginTop;        //Top offset of gauge in panel
        public double MarginMiddle;     //Molds valuel label on gauge
        public double MarginBottom;     //Bottom offset of gauge in panel
        public bool ShowName = true;         //Do we show the name of the gauge
        public bool ShowTopBorder = true;    //Whether to show the top border inclusive of text area
        public bool ShowBottomBorder = true; //Whether to show the bottom border inclusive of text area
        public bool ShowLeftBorder = true;   //Whether to show the left border inclusive of text area
        public bool ShowRightBorder = true;  //Whether to show the right border inclusive of text area
        public double NameFontSize = 24;     //Gauge name font size
        public double ValueFontSize = 24;    //Value font size
        public bool ShowLabels = true;       //Whether to show label lines and text 
        public bool ShowRanges = true;       //Whether to show range color lines
        public bool ShowGoodGreen = true;    //Whether to show Warning color outside of good range
        public bool ShowNameLabel = true;    //Whether to show Name label
        public bool ShowValueLabels = true;  //Whether to show Value label
        public double KnobRadius;            //Radius of knob
        public double NeedleLength;          //Length of needle   in % from center
        public double NeedleThickness;       //Start thickness of needle
        public bool ShowTail;                //Whether to show the gauge needle tail
        public string Name = "";              //Name of the gauge
        public bool MatchNeedleColor;       //Whether to use needle color for text and symbol
        public bool IsDriving;              //True=Driving, False=Not driving
        public bool ShowVisibleAlert;        //Hide gauge if not in alert
        public bool ShowDrivingAlert;        //Hide alerts if not driving
        public int AlertTimeout;                    //Maximum time to show alert in seconds. 0 = forever
        public int AlertCount = 1;                  //Number of alerts to show in a 20 second period and then freeze
        public string DefaultValue = "0";   //Default value when no value loaded in other than the warning range scale value
        public Range WarningLowRange = new Range();     //Warning color
        public Range WarningHighRange = new Range();    //Warning color
        public Range DangerLowRange = new Range();      //Danger color
        public Range DangerHighRange = new Range();     //Danger color

        //Gauge objects
        private Scale CircularScale = new Scale();   //Main scale with ticks, labels, ranges and needle
        private Scale RimScale;            //Yellow outside rim of gauge, where not warning range colors shown
        private GaugeAnnotation LabelAnnotation;  //Added for compass direction label
        public Syncfusion.SfGauge.XForms.Range CircularRange;     //Warning or action range, true indicates range is shown
        private NeedlePointer Needle;      //Analog needle pointer
        private int AnnotationIndex;        //Index for changing Annotation View
        private int CruiseControlIndex = -1;
        private int TransGearIndex = -1;
        private int CompassIndex = -1;
        private bool IsFuelLevelGauge;      //Whether this gauge is a fuel level gauge for adding markers
        private int PreviousValue;          //Previous compass heading

        //Colors
        public double Value;           //Last value on update
        public Label ValueLabel;       //Reference to current value label on gauge
        public double DecimalValue;    //Original decmial value
        public Color RimColor;         //Color of the gauge yellow rim outside good range color indicator
        public Color NameColor;        //Name color
        public Color ValueColor;       //Value color
        public Color TickColor;        //Tick mark color
        public Color ScaleColor;       //Scale color
        public Color LabelColor;       //Label color
        public Color KnobColor;        //Needle knob color
        public Color NameValueColor = AppColor.TextData;   //Additional text lines color
        public Color NeedleColor;      //Needle color
        public Color GoodColor;        //Good range end point color
        public Color DangerColor;      //Danger warning color
        public Color WarningColor;     //Warning color
        public Color ValueWarningColor;     //Value warning color

        //Scale values in gauge units
        public double GaugeStartRange => StartRange / GaugeFactor;
        public double GaugeEndRange => EndRange / GaugeFactor;
        public double GaugeInterval => Interval / GaugeFactor;
        public double GaugeSubInterval => SubInterval / GaugeFactor;
        public double GaugeGoodRange => GoodRange / GaugeFactor;
        private double GaugeFactor => GaugeType == BfVehicleDash.GaugeTypes.RPM ? 100d : 1d;   //RPM is shown x100

        public double ActualGaugeWidth
        {
            get
            {
                if (ActualWidth > 0) return ActualWidth;
                if (GaugeWidth > 0) return GaugeWidth;
                if (base.Width > 0) return base.Width;
                return BaseWidth;
            }
        }
        public double ActualGaugeHeight => ActualGaugeWidth;

        public BfCircularGauge() : base()
        {

        }

        public void Create() //Generate SfGauge
        {
            Label NameLabel;
            double Left = 0;
            double Right = 0;
            double Top = 0;
            double Bottom = 0;
            double Middle = 0;

            //If width wasn't initialized, give it a default
            if (GaugeWidth <= 0) GaugeWidth = BaseWidth;

            GaugeHeight = GaugeWidth;
            Value = 0;
            DecimalValue = 0d;

            //Only show gauge name above value if name defined
            ShowNameLabel = (Name != "") && ShowName;

            Annotations.Clear();
            AnnotationIndex = 0;
            TransGearIndex = -1; //For adding transmission gear annotation
            CruiseControlIndex = -1; //For adding cruise control annotation
            IsFuelLevelGauge = false;
            if (GaugeType == BfVehicleDash.GaugeTypes.FuelLevel || GaugeType == BfVehicleDash.GaugeTypes.FuelTank1 || GaugeType == BfVehicleDash.GaugeTypes.FuelTank2 || GaugeType == BfVehicleDash.GaugeTypes.DefLevel) IsFuelLevelGauge = true;

            IsTachometerGauge = (GaugeType == BfVehicleDash.GaugeTypes.RPM);
            IsSpeedometerGauge = (GaugeType == BfVehicleDash.GaugeTypes.Speedometer); //Test uses this
            if (IsCompass) { ShowNameLabel = false; ShowRanges = false; }
            if (IsCircle) { ShowLabels = false; ShowRanges = true; }

            //Simple dash just uses the Xamarin drawn text (CircularGauge) rather than PNGs and fonts (TextGauge)
            if (App.VehicleDash.Dash != null && App.VehicleDash.Data.IsSimpleDash)
            {
                // -999 marks a margin that is not set; it is left at 0 and not scaled.
                if (MarginLeft != -999) Left = MarginLeft * SizeFactor;
                if (MarginRight != -999) Right = MarginRight * SizeFactor;
                if (MarginTop != -999) Top = MarginTop * SizeFactor;
                if (MarginBottom != -999) Bottom = MarginBottom * SizeFactor;
                Margin = new Thickness(Left, Top, Right, Bottom);
            }

            //Omly set gauge type, scale and size before rendering!
            //Remove old scales, and annotations
            Scales.Clear();

            //Set standard parameters for this value
            CircularScale.StartAngle = StartAngle;
            CircularScale.SweepAngle = SweepAngle;

            // gets or sets a value indicating the radius of this circular scale compared to the gauge.
            //If the scale radius is greater than the gauge radius then the radius factor value can go beyond 1.
            CircularScale.RadiusFactor = 1;    //What circular real estate it's stylized in

            CircularScale.Direction = CounterClockwise ? ScaleDirection.CounterClockwise : ScaleDirection.Clockwise; //0=Clockwise 1=CounterClockwise

            // Range bands narrower than the 20-point default push the scale end and labels
            // outward. Example: RangeWidth 10 gives factor 0.5, so ScaleEndOffset becomes 0.865 +
            // 0.135 * 0.5 = 0.9325. RangeWidth 20 gives factor 0 and changes nothing.
            double szWidthFactor = 1 - (RangeWidth / DefaultWidth);
            ScaleEndOffset = EndOffset;
            ScaleLabelOffset = LabelOffset;
            if (szWidthFactor != 1)
            {
                // These fields are reset to their base values above, so every Create call applies
                // the shift once.
                ScaleEndOffset = ScaleEndOffset + (ScaleWidth * szWidthFactor);
                ScaleLabelOffset = ScaleLabelOffset + (ScaleWidth * szWidthFactor);
            }

            if (IsCircle)
            {
                ScaleEndOffset = 0;
                CircularScale.StartAngle = 0;
                CircularScale.SweepAngle = 360;
            }

            //The scale width. gets or sets a value defining the scale starting point. The start value is of double type and must be specified in percent.
            CircularScale.ScaleStartOffset = StartOffset;

            //The scale width. gets or sets a value defining the scale end point. The end value is of double type and must be specified in percent.
            CircularScale.ScaleEndOffset = ScaleEndOffset;

            //gets or sets a value defining this scale major tick label positions.
            CircularScale.LabelOffset = ScaleLabelOffset;

            //Specifies the lower range of the scale.
            CircularScale.StartValue = GaugeStartRange;
            //Specifies the upper range of the scale.
            CircularScale.EndValue = GaugeEndRange;

            //Rim is the warning colors
            bool AddRim;
            // A rim of width 0 is never drawn. A circle gauge always gets a rim; otherwise the rim
            // only stands in when the good band is not shown.
            if (RimWidth == 0) AddRim = false;
            else if (IsCircle) AddRim = true;
            else AddRim = !ShowRanges || !ShowGoodGreen;

            if (AddRim)
            {
                // creates new scale for rim.
                RimScale = new Scale()
                {
                    // gets or sets a value indicating the angle where the scale starts.
                    StartAngle = CircularScale.StartAngle,
                    // gets or sets a value indicating the sweepAngle of scale.
                    SweepAngle = CircularScale.SweepAngle,
                    // gets or sets a value indicating the radius of this circular scale compared to the gauge.
                    //If the scale radius is greater than the gauge radius then the radius factor value can go beyond 1.
                    RadiusFactor = CircularScale.RadiusFactor,
                    // gets or sets a value indicating whether to show the ticks for rim.
                    ShowTicks = false,
                    // gets or sets a value indicating whether to show the intervalstops for rim.
                    ShowLabels = false,
                    // gets or sets a value indicating whether to show the circular scale rim.
                    ShowRim = true,
                    RimColor = RimColor,
                    RimThickness = RimWidth * SizeFactor,
                };
            }

            //Add tick mark lines to scale
            CircularScale.ShowTicks = ShowLabels;
            
            if (ShowLabels)
            {
                //Ticket lines
                CircularScale.ShowTicks = ShowLabels;

                //gets or sets a value indicating the scale interval between two major ticks.
                //Specifies the scaling sections in the value range: i.e. How many marker ticks to draw around the gauge
                CircularScale.Interval = GaugeInterval;

                double tickWidth;
                if (ShowGoodGreen) tickWidth = 1;
                else
                {
                    tickWidth = 1.075;  //*1.075 long line 
                }

                //Tick end offset, shortened a bit for fuel level gauges
                double tickEnd = 0.75;
                if (IsFuelLevelGauge)
                {
                    // Fuel gauges use slightly shorter ticks: 0.75 * 0.98 = 0.735.
                    tickEnd *= 0.98;
                }
                else if (!ShowGoodGreen)
                {
                    // Without the good band, ticks and labels are lengthened by 7.5%: 0.75 becomes
                    // 0.80625.
                    tickEnd *= tickWidth;
                    CircularScale.LabelOffset *= tickWidth;
                }

                if (szWidthFactor != 1)
                {
                    tickEnd = tickEnd + (ScaleWidth * szWidthFactor);
                }

                if (ShowRanges && ShowGoodGreen)
                {
                    CircularScale.MajorTickSettings.Color = TickColor;
                }
                else CircularScale.MajorTickSettings.Color = TickColor;

                CircularScale.MajorTickSettings.StartOffset = StartOffset;  //Beginning where is starts drawing tick from where is starts on the scale - usually does not change

                //Adjusts tick length
                CircularScale.MajorTickSettings.EndOffset = tickEnd;      //End where is stops drawing tick from where is starts on the scale - changed based on rendering of indicator

                //Tickets
                if (SubInterval > 0)
                {
                    // Minor ticks per major interval come from the ratio of the two intervals
                    // minus one. Example: Interval 10 and SubInterval 2 give 4 minor ticks.
                    CircularScale.MinorTicksPerInterval = (GaugeInterval / GaugeSubInterval) - 1;
                    if (CircularScale.MinorTicksPerInterval > 0)
                    {
                        if (ShowRanges && ShowGoodGreen)
                        {
                            CircularScale.MinorTickSettings.Color = TickColor;
                        }
                        else CircularScale.MinorTickSettings.Color = TickColor;

                        CircularScale.MinorTickSettings.StartOffset = StartOffset;
                        CircularScale.MinorTickSettings.EndOffset = ScaleEndOffset;
                    }
                }
                else CircularScale.MinorTicksPerInterval = 0;
            }

            CircularScale.ShowLabels = ShowLabels;
            if (ShowLabels)
            {
                //Text Labels
                CircularScale.LabelColor = LabelColor;
                CircularScale.LabelFontSize = ScaleLabelFontSize * SizeFactor;
            }

            //Set up one needle with value at lower range
            CircularScale.Pointers.Clear();
            Needle = new NeedlePointer
            {
                //Normal needle
                Type = PointerType.Needle,
            };

            //Compass handling
            if (RotateCompass)
            {
                //Compass
                Needle.Value = GaugeStartRange;
                Needle.Color = TickColor;       //Vertical line color
                Needle.LengthFactor = 1;        //How far line goes up from center of gauge
                Needle.Thickness = 2 * SizeFactor; //Thickness of vertical line
                Needle.KnobColor = App.CurrentPage.BackgroundColor;
                // For a rotating disk, a knob one sixth of the gauge width covers the needle
                // centre.
                Needle.KnobRadius = GaugeWidth / 6; //Center disk covering the needle
                Needle.EnableAnimation = false;
            }
            else
            {
                //Normal single gauge handling
                if (IsCircle)
                {
                    Needle.LengthFactor = 0;
                    Needle.Thickness = 0;
                    Needle.KnobColor = GoodColor;
                    // A circle gauge shows as one filled knob sized to the gauge minus the rim, so
                    // the knob colour carries the state.
                    Needle.KnobRadius = (GaugeWidth - (AddRim ? RimScale.RimThickness : 0)) / 2;
                }
                else
                {
                    Needle.Value = GaugeStartRange;
                    Needle.Color = NeedleColor;
                    Needle.KnobColor = KnobColor;
                    Needle.KnobRadius = KnobRadius * SizeFactor;
                    // NeedleLength is held in tenths. Example: the default 8 gives a length factor
                    // of 0.8.
                    Needle.LengthFactor = NeedleLength / 10;
                    Needle.Thickness = (NeedleThickness * .5) * SizeFactor;
                    Needle.EnableAnimation = true;

                    if (ShowTail)
                    {
                        Needle.TailColor = Needle.Color;
                        Needle.TailLengthFactor = 0.4;
                        Needle.TailStrokeWidth = 0.7;
                        Needle.TailStrokeColor = Needle.Color;
                    }
                }
            }

            CircularScale.Pointers.Add(Needle);

            //Add range pointers
            CircularScale.Ranges.Clear();
            if (ShowRanges)
            {
                if (IsCircle)
                {
                    CircularRange = new Syncfusion.SfGauge.XForms.Range
                    {
                        StartValue = GaugeStartRange,
                        EndValue = GaugeEndRange,
                        Color = GoodColor,
                    };
                    AddRange(CircularRange);
                }
                else
                {
                    //GoodRange green
                    if (GoodRange != -999)
                    {
                        //Light green/red range on scale
                        CircularRange = new Syncfusion.SfGauge.XForms.Range
                        {
                            StartValue = GaugeGoodRange
                        };
                        // The good band runs from GoodRange up to the first alert threshold above
                        // it, checked in the order warning low, warning high, danger low, danger
                        // high, or to the scale end when none is higher. Thresholds are compared
                        // in raw units, but the band ends are set in gauge units through
                        // GaugeRange.
                        if (WarningLowRange.Value > GoodRange) CircularRange.EndValue = WarningLowRange.GaugeRange(GaugeType);
                        else if (WarningHighRange.Value > GoodRange) CircularRange.EndValue = WarningHighRange.GaugeRange(GaugeType);
                        else if (DangerLowRange.Value > GoodRange) CircularRange.EndValue = DangerLowRange.GaugeRange(GaugeType);
                        else if (DangerHighRange.Value > GoodRange) CircularRange.EndValue = DangerHighRange.GaugeRange(GaugeType);
                        else CircularRange.EndValue = GaugeEndRange;
                        if (ShowGoodGreen) CircularRange.Color = GoodColor; else CircularRange.Color = ScaleColor;
                        AddRange(CircularRange);
                    }

                    //Range2 yellow
                    if (WarningLowRange.Value != -999)
                    {
                        //Light yellow range on scale
                        CircularRange = new Syncfusion.SfGauge.XForms.Range
                        {
                            StartValue = WarningLowRange.GaugeRange(GaugeType)
                        };
                        // A warning band below GoodRange ends at the good band; otherwise it ends
                        // at the next danger threshold above it, or at the scale end. This keeps
                        // bands from overlapping so colours do not stack.
                        if (WarningLowRange.Value < GoodRange) CircularRange.EndValue = GaugeGoodRange;
                        else if (WarningLowRange.Value < DangerLowRange.Value) CircularRange.EndValue = DangerLowRange.GaugeRange(GaugeType);
                        else if (WarningLowRange.Value < DangerHighRange.Value) CircularRange.EndValue = DangerHighRange.GaugeRange(GaugeType);
                        else CircularRange.EndValue = GaugeEndRange;
                        CircularRange.Color = WarningColor;
                        AddRange(CircularRange);
                    }

                    //Range yellow
                    if (WarningHighRange.Value != -999)
                    {
                        CircularRange = new Syncfusion.SfGauge.XForms.Range
                        {
                            StartValue = WarningHighRange.GaugeRange(GaugeType)
                        };
                        if (WarningHighRange.Value < GoodRange) CircularRange.EndValue = GaugeGoodRange;
                        else if (WarningHighRange.Value < DangerLowRange.Value) CircularRange.EndValue = DangerLowRange.GaugeRange(GaugeType);
                        else if (WarningHighRange.Value < DangerHighRange.Value) CircularRange.EndValue = DangerHighRange.GaugeRange(GaugeType);
                        else CircularRange.EndValue = GaugeEndRange;
                        CircularRange.Color = WarningColor;
                        AddRange(CircularRange);
                    }

                    //Range7
                    if (DangerLowRange.Value != -999)
                    {
                        CircularRange = new Syncfusion.SfGauge.XForms.Range
                        {
                            StartValue = DangerLowRange.GaugeRange(GaugeType)
                        };
                        // A danger band ends where the low warning band or the good band begins,
                        // otherwise at the scale end.
                        if (DangerLowRange.Value < WarningLowRange.Value) CircularRange.EndValue = WarningLowRange.GaugeRange(GaugeType);
                        else if (DangerLowRange.Value < GoodRange) CircularRange.EndValue = GaugeGoodRange;
                        else CircularRange.EndValue = GaugeEndRange;
                        CircularRange.Color = DangerColor;
                        AddRange(CircularRange);
                    }

                    //Range9
                    if (DangerHighRange.Value != -999)
                    {

                        CircularRange = new Syncfusion.SfGauge.XForms.Range
                        {
                            StartValue = DangerHighRange.GaugeRange(GaugeType)
                        };
                        if (DangerHighRange.Value < WarningLowRange.Value) CircularRange.EndValue = WarningLowRange.GaugeRange(GaugeType);
                        else if (DangerHighRange.Value < GoodRange) CircularRange.EndValue = GaugeGoodRange;
                        else CircularRange.EndValue = GaugeEndRange;
                        CircularRange.Color = DangerColor;
                        AddRange(CircularRange);
                    }
                }
            }

            //Set up a label below name centered by placing in StackLayout and centering the StackLayout
            double MarginAngle;
            // Wider sweeps move the name/value stack further from the centre. Example: a 260 sweep
            // gives x = 80, so the offset is 0.32 + 80 * 0.0045 = 0.68. Sweeps of 180 or less keep
            // 0.32.
            double x = SweepAngle - 180;    //260 degree sweep angle produces 260-180=80 stack angle
            if (x > 0) MarginAngle = 0.32 + (x * 0.0045); else MarginAngle = 0.32;

            //First build a StackLayout that will hold the name and value labels
            var Stack1 = new StackLayout();
            Stack1.Orientation = StackOrientation.Vertical;
            Stack1.WidthRequest = GaugeWidth * SizeFactor;
            Stack1.VerticalOptions = LayoutOptions.CenterAndExpand;
            Stack1.HorizontalOptions = LayoutOptions.CenterAndExpand;

            // A fixed -12 point pull-up is added to the middle margin and then scaled by
            // SizeFactor. Example: MarginMiddle unset at 150% gives (0 - 12) * 1.5 = -18.
            double YPad = -12;
            if (MarginMiddle == -999) Middle = 0;
            else Middle = MarginMiddle;
            Middle = (Middle + YPad) * SizeFactor;
            if (MarginLeft != -999) Left = MarginLeft * SizeFactor;
            if (MarginRight != -999) Right = MarginRight * SizeFactor;
            if (MarginTop != -999) Top = MarginTop * SizeFactor;
            if (MarginBottom != -999) Bottom = MarginBottom * SizeFactor;
            Stack1.Margin = new Thickness(Left, Top, Right, Bottom);

            //2) Now add the Name and Value labels based upon what is needed
            if (ShowNameLabel) //Need to show both lines, Name above double sized value
            {
                NameLabel = new Label();
                NameLabel.Text = Name.Replace("\\n", "\r");
                NameLabel.FontSize = NameFontSize;
                NameLabel.FontAttributes = NameFontAttribute;

                NameValueColor = NameColor;
                if (MatchNeedleColor && !IsCircle) NameLabel.TextColor = Needle.Color;
                else NameLabel.TextColor = NameValueColor;
                NameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                NameLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                NameLabel.IsVisible = true;
                Stack1.Children.Add(NameLabel);
            }
            else
            {
                //Only shoing value, not name
                NameValueColor = ValueColor;
            }

            //Value label
            if (ShowValueLabels)
            {
                ValueLabel = new Label();
                ValueLabel.Text = DefaultValue;
                ValueLabel.FontSize = ValueFontSize;
                ValueLabel.FontAttributes = ValueFontAttribute;
                ValueLabel.Margin = new Thickness(0, Middle, 0, 0);
                if (MatchNeedleColor && !IsCircle) ValueLabel.TextColor = Needle.Color;
                else ValueLabel.TextColor = NameValueColor;
                ValueLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                ValueLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                ValueLabel.IsVisible = true;
                Stack1.Children.Add(ValueLabel);
            }

            var Stack2 = new StackLayout();
            Stack2.VerticalOptions = LayoutOptions.CenterAndExpand;
            Stack2.HorizontalOptions = LayoutOptions.CenterAndExpand;
            Stack2.Children.Add(Stack1);
            if (IsCompass)
            {
                Stack2.IsVisible = false;
            }
            //Add the StackLayout with labels to the scale
            LabelAnnotation = new GaugeAnnotation
            {
                Angle = MiddleAngle,
                Offset = MarginAngle,
                View = Stack2
            };
            Annotations.Add(LabelAnnotation);
            AnnotationIndex++;

            //Add center label x100
            if (!IsCircle)
            {
                // The x100 caption marks the RPM scale, which shows values divided by 100.
                if (IsTachometerGauge && StartAngle <= 270)
                {
                    var XLabel = new Label();
                    XLabel.Text = "x" + 100.ToString();
                    XLabel.TextColor = NameColor;
                    XLabel.FontSize = CircularScale.LabelFontSize;
                    XLabel.WidthRequest = App.ScreenSize.Width();
                    XLabel.HorizontalTextAlignment = TextAlignment.Center;

                    LabelAnnotation = new GaugeAnnotation
                    {
                        Angle = MiddleAngle,
                        Offset = -0.45,
                        View = XLabel
                    };
                    Annotations.Add(LabelAnnotation);
                    AnnotationIndex++;
                }
            }

            //Added labels for gauges at fuel level tank 
            if (!IsCircle && IsFuelLevelGauge && ShowLabels)
            {
                // Fuel gauges replace the numeric labels with E, 1/2 and F at the start, middle
                // and end of the sweep, swapped for counter-clockwise scales.
                CircularScale.ShowLabels = false;
                double fuelSize = ScaleLabelFontSize * SizeFactor;

                //Description included here rather than in English lookup since the Fuel tank payload does not use F and E
                var Label1 = new Label();
                if (CounterClockwise) Label1.Text = "F"; else Label1.Text = "E";
                Label1.TextColor = NameColor;
                Label1.FontSize = fuelSize;

                LabelAnnotation = new GaugeAnnotation
                {
                    Angle = StartAngle,
                    Offset = ScaleLabelOffset,
                    View = Label1
                };
                Annotations.Add(LabelAnnotation);
                AnnotationIndex++;

                var Label2 = new Label();
                Label2.Text = "1/2";
                Label2.TextColor = NameColor;
                Label2.FontSize = fuelSize;

                LabelAnnotation = new GaugeAnnotation
                {
                    Angle = StartAngle + (SweepAngle / 2),
                    Offset = ScaleLabelOffset,
                    View = Label2
                };
                Annotations.Add(LabelAnnotation);
                AnnotationIndex++;

                var Label3 = new Label();
                if (CounterClockwise) Label3.Text = "E"; else Label3.Text = "F";
                Label3.TextColor = NameColor;
                Label3.FontSize = fuelSize;

                LabelAnnotation = new GaugeAnnotation
                {
                    Angle = StartAngle + SweepAngle,
                    Offset = ScaleLabelOffset,
                    View = Label3
                };
                Annotations.Add(LabelAnnotation);
                AnnotationIndex++;
            }

            //Add compass codinals
            if (IsCompass)
            {
                //E = 0   SE=45   S= 90   SW = 135   W=180   NW=225 N=270   NE= 315 
                CircularScale.ShowLabels = false;
                AddCompassLabel("E", 0);        //0
                AddCompassLabel("SE", 45);      //45

                AddCompassLabel("S", 90);       //90
                AddCompassLabel("SW", 135);     //135

                AddCompassLabel("W", 180);      //180
                AddCompassLabel("NW ", 225);    //225

                if (RotateCompass)
                {
                    AddCompassLabel("N", 270, Color.Red.ToHex(), FontAttributes.Bold, 31.2);   //270
                }
                else
                {
                    AddCompassLabel("N", 270);   //270
                }
                AddCompassLabel("NE", 315);   //315

                if (ShowValueLabels)
                {
                    //Direction in digits text value label
                    ValueLabel = new Label();
                    ValueLabel.Text = App.Direction(112, false);
                    ValueLabel.TextColor = NameValueColor;
                    ValueLabel.FontSize = ValueFontSize ;
                    ValueLabel.FontAttributes = ValueFontAttribute;
                    ValueLabel.WidthRequest = GaugeWidth * SizeFactor;  //Need for horizontal centering to Cenater arc
                    ValueLabel.HorizontalTextAlignment = TextAlignment.Center;    //Need so value will be centered like name

                    LabelAnnotation = new GaugeAnnotation
                    {
                        View = ValueLabel,
                        Angle = MiddleAngle,
                        Offset = CompassOffset + (MarginTop / 100),
                    };
                    Annotations.Add(LabelAnnotation);
                    // The annotation index is stored so UpdateCompassValue can reach this label
                    // directly; -1 means no compass value label exists.
                    CompassIndex = AnnotationIndex;   //Add at very begining for more efficieny during update
                    AnnotationIndex++;

                }
            };

            //Create scale to contain rim and labels
            Scales.Add(CircularScale);  

            //Add rim code, even if range, show yellow
            if (AddRim)
            {
                Scales.Add(RimScale);
            }

            //Set gauge size
            SetGaugeSize();
            WidthRequest = Math.Round(GaugeWidth);
            HeightRequest = Math.Round(GaugeHeight);
            // The first update places the needle at StartRange; passing RotateCompass as
            // DoNotRotate keeps a disk compass from animating at start-up.
            UpdateGauge(StartRange, StartRange.ToString(), RotateCompass);
        }

        private void AddCompassLabel(string Heading, double Angle, string HexColor = "", FontAttributes TextFont = FontAttributes.None, double FontSize = Compass_LabelFontSize)
        {
            var CompassLabel = new Label();
            CompassLabel.Text = Heading;
            //Indicate North up red
            if (HexColor != "") CompassLabel.TextColor = Color.FromHex(HexColor);
            else CompassLabel.TextColor = LabelColor;
            CompassLabel.FontAttributes = TextFont;
            CompassLabel.FontSize = FontSize * SizeFactor;

            LabelAnnotation = new GaugeAnnotation
            {
                Angle = Angle,
                Offset = ScaleLabelOffset,
                View = CompassLabel
            };
            Annotations.Add(LabelAnnotation);
            AnnotationIndex++;
        }

        private void AddRange(Syncfusion.SfGauge.XForms.Range CircularRange)
        {

            CircularRange.OuterStartOffset = StartOffset;
            CircularRange.OuterEndOffset = 1;
            CircularRange.InnerStartOffset = ScaleEndOffset;  //This is where indicator bar starts on scale. Adjusted to RangeWidth
            CircularRange.InnerEndOffset = ScaleEndOffset;    //This is where indicator bar starts on scale. Adjusted to RangeWidth
            CircularScale.Ranges.Add(CircularRange);
        }

        public void SetGaugeSize()
        {
            //Set gauge size after any changes
            GaugeWidth = BaseWidth * SizeFactor;
            GaugeHeight = GaugeWidth;

            //On device, snap to grid will leave the gauge up to 3 units off, this adjusts for it
            //This also means that the user can resize the gauge a bit without triggering auto snap when
            //switching to drag mode
            if (SizeToGrid && Math.Abs(GaugeWidth - ActualWidth) < 4)
            {
                GaugeWidth = ActualWidth;
                GaugeHeight = GaugeWidth;
            }
        }

        //Fuel level can be percent or gallon so conversion occurs here or else range alerts don't work
        public void UpdateFuelLevel(double Value, double FuelCapacity, bool IsChanged = true)
        {
            // Without a known capacity (0 or -999) the reading becomes -999, no data. Otherwise,
            // in volume mode, the percent is converted to volume so that range alerts compare in
            // the same units. Example: 50% of 200 gives 100.
            if (FuelCapacity == 0 || FuelCapacity == -999)
            {
                Value = -999;
            }
            else if (App.Settings.Data.ShowFuelLevelVolume && Value != -999) Value = (Value / 100) * FuelCapacity;
            Update(Value, Helper.FormatNumber((float)Value, Decimals, true), IsChanged);
        }

        public void UpdateCruiseSetSpeed(string Text, bool IsCruiseOn, bool IsCruiseActive)
        {
            if (App.IsBackground) return;
            // -1 means the cruise control annotation was not added; Create always resets it to -1.
            if (CruiseControlIndex < 0) //Cruise control annotation not added
            {
                return;
            }
            var ControlImage = (Xamarin.Forms.Image)Annotations[CruiseControlIndex].View;
            ControlImage.IsVisible = IsCruiseOn;
            if (IsCruiseActive) ControlImage.Opacity = 1; else ControlImage.Opacity = 0.5;

            // The label is expected at the annotation right after its image.
            var ControlLabel = (Label)Annotations[CruiseControlIndex + 1].View;   //Index+1 = Label
            ControlLabel.WidthRequest = App.ScreenSize.Width();
            ControlLabel.Text = Text;
            ControlLabel.IsVisible = IsCruiseOn;  //Only show set speed if cruise is on, otherwize just the mediator image
            ControlLabel.HorizontalTextAlignment = TextAlignment.Center;
        }

        public void UpdateTransGear(string Text, bool IsVisible)
        {
            if (App.IsBackground) return;
            if (TransGearIndex < 0) return;
            var ControlImage = (Xamarin.Forms.Image)Annotations[TransGearIndex].View;
            if (!IsVisible)
                ControlImage.Opacity = 0;
            else
                ControlImage.IsVisible = true;

            var ControlLabel = (Label)Annotations[TransGearIndex + 1].View;   //Index+1 = Label
            ControlLabel.WidthRequest = App.ScreenSize.Width();
            ControlLabel.Text = Text;
            ControlLabel.IsVisible = IsVisible;  //Only show the gear if visible
            ControlLabel.HorizontalTextAlignment = TextAlignment.Center;
        }


        public void UpdateCompass(int Value, bool DoNotRotate = false)
        {
            if (App.IsBackground) return;
            double Offset;
            uint RotateSpeed = 0;

            try
            {
                if (RotateCompass)   //Rotate the compass disk
                {
                    // The disk turns opposite to the heading so the heading ends at the top.
                    // Example: heading 90 rotates the gauge to 270.
                    double RangeValue = (360d - Value);
                    if (IsTestRunning)
                        RotateSpeed = 1000;     //1 = 1 second
                    else
                    {
                        //If crossing 0, force a non rotation of correct direction wasn't set - eg: 010 to 350 or 350 to 010
                        if ((PreviousValue < 90 && Value > 270) || (PreviousValue > 270 && Value < 90)) DoNotRotate = true;
                        if (DoNotRotate) RotateSpeed = 0;
                        else RotateSpeed = 500;   //.5 seconds
                    }
                    this.RotateTo(RangeValue, RotateSpeed);
                    if (!IsTestRunning) UpdateValue(Value);       //The label rotates with the gauge
                    PreviousValue = Value;
                    Offset = 0;
                }
                else
                {
                    if (!IsTestRunning)
                    {
                        // Rounded because the animated needle value may not be an exact integer.
                        PreviousValue = (int)Math.Round(Needle.Value);  //Sometimes not exact for disabling animation away 0
                        // When crossing north, the needle jumps without animation between 0 and
                        // 360, so the next animated move is the short one.
                        if (PreviousValue < 90 && Value > 270)
                        {
                            UpdateValue(0);
                            Needle.EnableAnimation = false;
                            UpdateValue(360);
                            Needle.EnableAnimation = true;
                        }
                        else if (PreviousValue > 270 && Value < 90)
                        {
                            UpdateValue(360);
                            Needle.EnableAnimation = false;
                            UpdateValue(0);
                            Needle.EnableAnimation = true;
                        }
                    }
                    UpdateValue(Value);    //Rotate the needle
                    // The heading label moves above or below the centre so it stays clear of the
                    // needle: it goes above for headings toward north and below for headings
                    // toward south.
                    if (Value > 270 || Value < 90) Offset = CompassOffset + (MarginTop / 100);
                    else Offset = -(CompassOffset - (MarginTop / 100));
                }
                if (ShowValueLabels) UpdateCompassValue(Value, Offset, RotateSpeed); //Set offset largely negative for East/West
            }
            catch (Exception e)
            {
                EventLog.LogMessage("CircularGauge UpdateCompass", e);
            }
        }

        private void UpdateCompassValue(int Value, double Offset, uint RotateSpeed)
        {
            var Annotation = Annotations[CompassIndex];
            Annotation.Offset = Offset;
            var Label = (Label)Annotation.View;
            if (ShowHeading) Label.Text = Helper.FormatNumber(Value, true);
            else Label.Text = App.Direction(Value, false);

            // With a rotating disk the label turns with the heading to cancel the gauge rotation,
            // so it stays upright.
            if (RotateCompass) Label.RotateTo(Value, RotateSpeed);
        }

        public void Update(int Value, string ValueText, bool IsChanged = true)
        {
            // While a sweep test is running, live updates are ignored so they do not override the
            // test positions.
            if (IsTesting) return;
            UpdateValue(Value, IsChanged);
            AddValueText(ValueText, IsChanged);
        }

        public void Update(double Value, string ValueText, bool IsChanged = true)
        {
            if (IsTesting) return;
            UpdateValue(Value, IsChanged);
            AddValueText(ValueText, IsChanged);
        }

        private void UpdateValue(double Value, bool IsChanged = true)
        {
            double DisplayValue = Value;
            //Range 0-1000 gets capped to max
            if (Value > EndRange) DisplayValue = EndRange;
            else if (Value < StartRange) DisplayValue = StartRange;

            this.Value = Value;
            if (!IsChanged) return;

            try
            {
                //Rotate needle
                if (!IsCircle)
                {
                    // Raw units are divided by GaugeFactor so RPM lands on the x100 scale.
                    // Example: 2500 RPM sets the needle to 25.
                    Needle.Value = DisplayValue / GaugeFactor;
                }
                if (IsCompass) return;

                if (MatchNeedleColor && !IsCircle) NameValueColor = Needle.Color;
                else NameValueColor = ValueColor;

                if (!ShowValueLabels && !IsCircle) return;
                if (ShowValueLabels)
                {
                    int ValueIndex = 0;
                    if (ShowNameLabel) ValueIndex += 1;
                    // This local shadows the ValueLabel field and is never used; the code below
                    // writes to the field set in Create.
                    var ValueLabel = (Label)((StackLayout)((StackLayout)Annotations[0].View).Children[0]).Children[ValueIndex];
                }
                // -999 is the "no data" marker throughout this class; it greys the value label or,
                // for a circle gauge, the knob.
                if (Value == -999) //Blank out values if not available
                {
                    if (!IsCircle) ValueLabel.TextColor = AppColor.DataNA;
                    //If circle, show the not available color
                    if (IsCircle) Needle.KnobColor = AppColor.DataNA;
                }
                else
                {
                    if (!IsCircle) ValueLabel.TextColor = NameValueColor;
                    if (IsCircle) Needle.KnobColor = GoodColor;
                    if (IsShowAlert) CheckRangeAlerts(Value);
                }
            }
            catch (Exception e)
            {
                EventLog.LogMessage("CircularGauge UpdateValue - Gauge=" + GaugeType.ToString(), e);
            }
        }

        private void AddValueText(string ValueText, bool IsChanged = true)
        {
            if (App.IsBackground) return;
            if (!ShowValueLabels) return;
            // An unchanged value is still rewritten while an alert is showing, so the alert text
            // stays current.
            if (!IsChanged && !IsShowingAlert) return;

            try
            {
                int ValueIndex = 0;
                if (ShowNameLabel) ValueIndex += 1;
                // Annotation 0 is always the outer name/value stack added first in Create; the
                // value label sits after the name label when the name is shown, so index 1,
                // otherwise 0.
                var ValueLabel = (Label)((StackLayout)((StackLayout)Annotations[0].View).Children[0]).Children[ValueIndex];

                // Any text that begins with the not-available marker is reduced to the bare
                // marker, and no unit is appended to it.
                if (ValueText.StartsWith(App.Settings.Data.NotAvailable)) //Blank out values if not available
                {
                    ValueText = App.Settings.Data.NotAvailable;  //Catch a longer N/A
                    ValueLabel.TextColor = AppColor.DataNA;
                }
                if (ShowUM && ValueText != App.Settings.Data.NotAvailable) ValueText += GetUM(GaugeType);

                ValueLabel.Text = ValueText;
                this.ValueText = ValueText;
            }
            catch (Exception e)
            {
                EventLog.LogMessage("CircularGauge AddValueText - Gauge=" + GaugeType.ToString(), e);
            }
        }

        private void UpdateGauge(double Value, string Text1, bool DoNotRotate = false) //Rotate needle to position, called after render
        {
            if (IsCompass)
            {
                //If rotating disk, don'tchange needle direction
                UpdateCompass((int)Value, DoNotRotate);
            }
            else
            {
                Update(Value, Text1);
            }
        }

        public bool IsShowAlert
        {
            get
            {
                //Faster than just checking value since this is in a circular loop
                if (WarningLowRange.HasRange || WarningHighRange.HasRange || DangerLowRange.HasRange || DangerHighRange.HasRange) return true;
                return false;
            }
        }

        public bool IsShowingAlert
        {
            get
            {
                //Faster than just checking value since this is in a circular loop
                if (WarningLowRange.IsShowAlert || WarningHighRange.IsShowAlert || DangerLowRange.IsShowAlert || DangerHighRange.IsShowAlert) return true;
                return false;
            }
        }

        private void CheckRangeAlerts(double Value)
        {
            //Get current alerts
            WarningLowRange.IsShowAlert = false;
            WarningHighRange.IsShowAlert = false;
            DangerLowRange.IsShowAlert = false;
            DangerHighRange.IsShowAlert = false;

            if (ShowValueLabels) ValueLabel.TextColor = NameValueColor; //Reset each time, and alert colors will override reset in this function
            // The reading is clamped to the scale, so a reading beyond the ends still sets off
            // alerts at the ends.
            if (Value < StartRange) Value = StartRange;
            else if (Value > EndRange) Value = EndRange;

            if (!ShowDrivingAlert || (ShowDrivingAlert && IsDriving)) //Only alert if allowed Driving/NotDriving
            {
                //Display low warning, locked and within ranges
                if (WarningLowRange.HasRange && Value < GoodRange && Value >= WarningLowRange.Value)
                {
                    // An alert is only raised on a locked gauge, but the value colour changes
                    // either way.
                    WarningLowRange.IsShowAlert = IsLocked;
                    if (ShowValueLabels) ValueLabel.TextColor = ValueWarningColor;
                    if (IsCircle) Needle.KnobColor = ValueWarningColor;
                }
                else
                {
                    WarningLowRange.Shown = false;
                }
                if (WarningHighRange.HasRange && Value > GoodRange && Value >= WarningHighRange.Value)
                {
                    WarningHighRange.IsShowAlert = IsLocked;
                    if (ShowValueLabels) ValueLabel.TextColor = ValueWarningColor;
                    if (IsCircle) Needle.KnobColor = ValueWarningColor;
                }
                else
                {
                    WarningHighRange.Shown = false;
                }

                //Ensure thee is an off range between warning and danger otherwise a stacking icon that flashes
                //One over the other
                if (DangerLowRange.HasRange && Value < GoodRange)
                {
                    //If no warning range or past the warning range
                    if (Value < WarningLowRange.Value || WarningLowRange.Value == -999)
                    {
                        if (Value >= DangerLowRange.Value)
                        {
                            DangerLowRange.IsShowAlert = IsLocked;
                            if (ShowValueLabels) ValueLabel.TextColor = DangerColor;
                            if (IsCircle) Needle.KnobColor = DangerColor;
                        }
                        else {
                            DangerLowRange.Shown = false;
                        }//If no warning show, we must disable danger icon else it will never go off
                    }
                    else
                    {
                        DangerLowRange.Shown = false;
                    }
                }
                else
                {
                    DangerLowRange.Shown = false;
                }
                if (DangerHighRange.HasRange && Value > GoodRange)
                {
                    // The same rule applies on the high side: danger only fires beyond the high
                    // warning threshold, or when there is none.
                    if (Value > WarningHighRange.Value || WarningHighRange.Value == -999)
                    {
                        if (Value >= DangerHighRange.Value)
                        {
                            DangerHighRange.IsShowAlert = IsLocked;
                            if (ShowValueLabels) ValueLabel.TextColor = DangerColor;
                            if (IsCircle) Needle.KnobColor = DangerColor;
                        }
                        else
                        {
                            DangerHighRange.Shown = false;
                        }	//If no warning show, we must disable danger icon else it will never go off
                    }
                    else
                    {
                        DangerHighRange.Shown = false;
                    }
                }
                else
                {
                    DangerHighRange.Shown = false;
                }
            }
            CheckIsVisible();
        }

        private void CheckIsVisible()
        {
            if (App.IsBackground) return;

            try
            {
                if (IsTestRunning) //Test needs to show gauges and animate for video recording
                {
                    this.IsVisible = true;
                    return;
                }

                bool IsVisible = false;
                // An unlocked gauge, or one not set to show only on alert, is always visible;
                // otherwise it shows only while an alert is raised.
                if (!IsLocked) IsVisible = true;
                else if (!ShowVisibleAlert) IsVisible = true;
                else if (WarningLowRange.IsShowAlert || WarningHighRange.IsShowAlert) IsVisible = true;
                else if (DangerLowRange.IsShowAlert || DangerHighRange.IsShowAlert) IsVisible = true;
                this.IsVisible = IsVisible;
            }
            catch (Exception e)
            {
                EventLog.LogMessage("CircularGauge CheckIsVisible", e);
            }
        }

        public string GetUM(BfVehicleDash.GaugeTypes Type) //Get the Unit of Measure
        {
            bool MetricFlag;

            MetricFlag = App.Settings.Data.Metric;
            // The global metric setting is swapped for this gauge's own setting while the unit is
            // looked up, and the finally block restores it even if the lookup throws.
            App.Settings.Data.Metric = IsMetric;
            try
            {
                switch (Type)
                {
                    case BfVehicleDash.GaugeTypes.RPM: return Helper.GetUM(UnitOfMeasures.RPM, false);
                    case BfVehicleDash.GaugeTypes.Speedometer: return Helper.GetUM(UnitOfMeasures.Speed, false);
                    case BfVehicleDash.GaugeTypes.MilesCounter: return Helper.GetUM(UnitOfMeasures.Distance, false);
                    case BfVehicleDash.GaugeTypes.EngineLoad:
                    case BfVehicleDash.GaugeTypes.DriverTorque:
                    case BfVehicleDash.GaugeTypes.CoolantLevel:
                    case BfVehicleDash.GaugeTypes.FanSpeed:
                    case BfVehicleDash.GaugeTypes.RetarderPercent:
                    case BfVehicleDash.GaugeTypes.DefConcentration:
                    case BfVehicleDash.GaugeTypes.Throttle:
                    case BfVehicleDash.GaugeTypes.AccelPedal:
                    case BfVehicleDash.GaugeTypes.InputBuffer:
                        return Helper.GetUM(UnitOfMeasures.Percent, false);
                    case BfVehicleDash.GaugeTypes.EngineTorque:
                        if (App.Vehicle.IsActualTorque) return Helper.GetUM(UnitOfMeasures.Torque, false);
                        else return Helper.GetUM(UnitOfMeasures.Percent, false);
                    case BfVehicleDash.GaugeTypes.FuelLevel:
                    case BfVehicleDash.GaugeTypes.FuelTank1:
                    case BfVehicleDash.GaugeTypes.FuelTank2:
                    case BfVehicleDash.GaugeTypes.DefLevel:
                        if (App.Settings.Data.ShowFuelLevelVolume) return Helper.GetUM(UnitOfMeasures.Volume, false); else return Helper.GetUM(UnitOfMeasures.Percent, false);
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
                    case BfVehicleDash.GaugeTypes.HoursCounter: return Helper.GetUM(UnitOfMeasures.Hours, false);
                    case BfVehicleDash.GaugeTypes.BarPressure: return Helper.GetUM(UnitOfMeasures.Barometer, false);
                    case BfVehicleDash.GaugeTypes.Battery: return Helper.GetUM(UnitOfMeasures.Volts, false);
                }
            }
            finally
            {
                App.Settings.Data.Metric = MetricFlag;
            }
            // Types not listed have no unit and return an empty string.
            return "";
        }

        public bool IsTestRunning;
        private System.Threading.Timer TestTimer = null;  //Timer for async steps
        //Test routing to cycle through gauge range after a reset
        private const int TestWait = 2000;     //Time to wait before changing gauge
        private bool IsTesting;        //Show data sent for latest record
        private bool TestGaugeMax;     //Max gauge test
        private bool TestGaugeMin;     //Min gauge test

        private int TestDelay;        //Steps before rereading section
        private double TestEndRange;     //Max gauge test
        private double TestStartRange;   //Max gauge test

        public void Test()
        {
            if (IsCircle) return;
            // Test bounds are in raw units, so RPM limits are multiplied back by 100 before
            // UpdateGauge.
            TestEndRange = GaugeEndRange * GaugeFactor;
            TestStartRange = GaugeStartRange * GaugeFactor;

            if (TestTimer == null) TestTimer = new System.Threading.Timer(new System.Threading.TimerCallback(TestGaugeTimer));

            IsTestRunning = true;

            TestGaugeMax = true;
            TestDelay = TestWait;
            // The first tick fires at once and drives the gauge to its maximum, the next one to
            // its minimum, and the third stops the timer and ends the test.
            Helper.StartTimer(ref TestTimer, 0, TestDelay);
        }

        public async System.Threading.Tasks.Task TestAsync()
        {
            // Completes once the third timer step clears IsTestRunning, checking every 100 ms.
            Test();
            while (IsTestRunning) await Helper.SleepAsync(100);
        }

        private void TestGaugeTimer(object obj)  //Fired when timer expires
        {
            // The timer callback runs off the UI thread, so the gauge is changed on the main
            // thread.
            if (IsTestRunning) Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => { TestGauge(); });
        }

        private void TestGauge()  //Escape timer was called from async, invoke this so we're on device thread
        {
            //0=Max 1=Min.
            if (TestGaugeMax)
            {
                // IsTesting is lowered just for this call so that Update is not blocked, then
                // raised again to keep live data out.
                IsTesting = false;
                UpdateGauge(TestEndRange, TestEndRange.ToString(), false);
                IsTesting = true;
                TestGaugeMax = false;
                TestGaugeMin = true;
            }
            else if (TestGaugeMin)
            {
                IsTesting = false;
                UpdateGauge(TestStartRange, TestStartRange.ToString(), false);
                IsTesting = true;
                TestGaugeMin = false;
            }
            else
            {
                Helper.StopTimer(ref TestTimer);

                IsTesting = false;
                IsTestRunning = false;
            }
        }
    }
}
