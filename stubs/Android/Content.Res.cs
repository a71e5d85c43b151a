// Stands in for Android's Resources and DisplayMetrics (Android.Content.Res, Android.Util) and the
// framework theme ids (Android.Resource.Style): the launcher's screen is a phone of 1080 x 1920
// pixels at density 3.0 (360 x 640 density-independent units) unless it sets another. Of the
// system's dimensions it has the status bar's height, Android's 24 units.
namespace Android.Content.Res
{
	public partial class Resources
	{
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		private const int StatusBarHeightId = 0x01050000;

		/// <summary>A system resource's id, 0 when there is none of that name.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			return name == "status_bar_height" && defType == "dimen" && defPackage == "android" ? StatusBarHeightId : 0;
		}

		public int GetDimensionPixelSize(int id)
		{
			if (id != StatusBarHeightId) throw new NotFoundException();
			return (int)(24 * DisplayMetrics.Density);
		}

		public partial class NotFoundException : System.Exception
		{
		}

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
