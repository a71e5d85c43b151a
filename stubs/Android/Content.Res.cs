// Stands in for Android's Resources and DisplayMetrics (Android.Content.Res, Android.Util) and the
// framework theme ids (Android.Resource.Style): the launcher's screen is a phone of 1080 x 1920
// pixels at density 3.0 (360 x 640 density-independent units) unless it sets another.
namespace Android.Content.Res
{
	public partial class Resources
	{
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		public partial class Theme
		{
		}
	}
}

namespace Android.Util
{
	public partial class DisplayMetrics
	{
		public static int DefaultWidthPixels = 1080;
		public static int DefaultHeightPixels = 1920;
		public static float DefaultDensity = 3.0f;

		public int WidthPixels { get; set; } = DefaultWidthPixels;
		public int HeightPixels { get; set; } = DefaultHeightPixels;
		public float Density { get; set; } = DefaultDensity;
	}
}

namespace Android
{
	public partial class Resource
	{
		public partial class Style
		{
			public const int ThemeHoloLight = 0x0103006e;
		}
	}
}
