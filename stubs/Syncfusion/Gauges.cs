// Stands in for Syncfusion's Xamarin.Forms gauges (Syncfusion.SfGauge.XForms: SfCircularGauge,
// SfLinearGauge and their scales, ranges, pointers and annotations): the package is not served. The
// gauges are plain views that keep their scales and annotations as they are set; they draw nothing.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfGauge.XForms
{
	public enum ScaleDirection
	{
		Clockwise,
		CounterClockwise
	}

	public enum PointerType
	{
		Needle
	}

	public enum ScalePosition
	{
		InsideScale,
		OutsideScale
	}

	public enum Orientation
	{
		Horizontal,
		Vertical
	}

	public partial class SfCircularGauge : View
	{
		public ObservableCollection<Scale> Scales { get; } = new ObservableCollection<Scale>();

		public ObservableCollection<GaugeAnnotation> Annotations { get; } = new ObservableCollection<GaugeAnnotation>();
	}

	public partial class SfLinearGauge : View
	{
		public ObservableCollection<LinearScale> Scales { get; } = new ObservableCollection<LinearScale>();

		public LinearGaugeAnnotationCollection Annotations { get; set; } = new LinearGaugeAnnotationCollection();

		public Orientation Orientation { get; set; }
	}

	public partial class LinearGaugeAnnotationCollection : ObservableCollection<LinearGaugeAnnotation>
	{
	}

	/// <summary>What the circular and the linear scale have in common.</summary>
	public abstract partial class GaugeScale<TRange, TPointer> : BindableObject
	{
		public ObservableCollection<TRange> Ranges { get; } = new ObservableCollection<TRange>();

		public ObservableCollection<TPointer> Pointers { get; } = new ObservableCollection<TPointer>();

		public bool ShowTicks { get; set; }

		public bool ShowLabels { get; set; }

		public double Interval { get; set; }

		public double MinorTicksPerInterval { get; set; }

		public TickSettings MajorTickSettings { get; } = new TickSettings();

		public TickSettings MinorTickSettings { get; } = new TickSettings();

		public Color LabelColor { get; set; }

		public double LabelFontSize { get; set; }

		public double LabelOffset { get; set; }
	}

	public partial class Scale : GaugeScale<Range, NeedlePointer>
	{
		public double StartAngle { get; set; }

		public double SweepAngle { get; set; }

		public double RadiusFactor { get; set; }

		public ScaleDirection Direction { get; set; }

		public double ScaleStartOffset { get; set; }

		public double ScaleEndOffset { get; set; }

		public double StartValue { get; set; }

		public double EndValue { get; set; }

		public bool ShowRim { get; set; }

		public Color RimColor { get; set; }

		public double RimThickness { get; set; }
	}

	public partial class LinearScale : GaugeScale<LinearRange, BarPointer>
	{
		public ScalePosition ScalePosition { get; set; }

		public bool OpposedPosition { get; set; }

		public Color ScaleBarColor { get; set; }

		public double ScaleBarSize { get; set; }

		public double ScaleBarLength { get; set; }

		public double MinimumValue { get; set; }

		public double MaximumValue { get; set; }
	}

	public partial class TickSettings : BindableObject
	{
		public Color Color { get; set; }

		public double StartOffset { get; set; }

		public double EndOffset { get; set; }

		public double Length { get; set; }
	}

	/// <summary>What the circular and the linear range have in common.</summary>
	public abstract partial class GaugeRange : BindableObject
	{
		public double StartValue { get; set; }

		public double EndValue { get; set; }

		public Color Color { get; set; }
	}

	public partial class Range : GaugeRange
	{
		public double OuterStartOffset { get; set; }

		public double OuterEndOffset { get; set; }

		public double InnerStartOffset { get; set; }

		public double InnerEndOffset { get; set; }
	}

	public partial class LinearRange : GaugeRange
	{
		public double StartWidth { get; set; }

		public double EndWidth { get; set; }

		public double Offset { get; set; }
	}

	/// <summary>What the needle and the bar pointer have in common.</summary>
	public abstract partial class Pointer : BindableObject
	{
		public double Value { get; set; }

		public Color Color { get; set; }

		public double Thickness { get; set; }

		public bool EnableAnimation { get; set; }
	}

	public partial class NeedlePointer : Pointer
	{
		public PointerType Type { get; set; }

		public double LengthFactor { get; set; }

		public Color KnobColor { get; set; }

		public double KnobRadius { get; set; }

		public Color TailColor { get; set; }

		public double TailLengthFactor { get; set; }

		public double TailStrokeWidth { get; set; }

		public Color TailStrokeColor { get; set; }
	}

	public partial class BarPointer : Pointer
	{
		public ObservableCollection<GaugeGradientStop> GradientStops { get; set; } = new ObservableCollection<GaugeGradientStop>();
	}

	public partial class GaugeGradientStop : BindableObject
	{
		public double Value { get; set; }

		public Color Color { get; set; }
	}

	/// <summary>A view placed on a circular gauge at an angle and an offset from its centre.</summary>
	public partial class GaugeAnnotation : BindableObject
	{
		public double Angle { get; set; }

		public double Offset { get; set; }

		public View View { get; set; }
	}

	/// <summary>A view placed on a linear gauge at offsets that are fractions of its size.</summary>
	public partial class LinearGaugeAnnotation : BindableObject
	{
		public double OffsetX { get; set; }

		public double OffsetY { get; set; }

		public View View { get; set; }
	}
}
