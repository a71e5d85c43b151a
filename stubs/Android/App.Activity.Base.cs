// Stands in for the parts of Android's Activity and Resources that the app's screen code calls
// (requested orientation, the window and its brightness, the focused view, the current
// configuration): Mono.Android is not available off the phone.
namespace Android.App
{
	public partial class Activity
	{
		/// <summary>The orientation the app asked for (the launcher's screen does not rotate).</summary>
		public virtual Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; } = Android.Content.PM.ScreenOrientation.Unspecified;

		private Android.Views.Window _Window;

		public virtual Android.Views.Window Window
		{
			get { return _Window ?? (_Window = new Android.Views.Window()); }
		}

		private Android.Views.View _ContentView;

		/// <summary>The view with the focus: the activity's content, which holds every page.</summary>
		public virtual Android.Views.View CurrentFocus
		{
			get { return _ContentView ?? (_ContentView = new Android.Views.View()); }
		}
	}
}

namespace Android.Content.Res
{
	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2
	}

	public partial class Configuration
	{
		public Orientation Orientation { get; set; }
	}

	public partial class Resources
	{
		/// <summary>The current configuration, its orientation taken from the screen's size.</summary>
		public Configuration Configuration
		{
			get
			{
				return new Configuration
				{
					Orientation = DisplayMetrics.WidthPixels > DisplayMetrics.HeightPixels ? Orientation.Landscape : Orientation.Portrait
				};
			}
		}
	}
}
