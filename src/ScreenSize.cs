/*--------------------------------------------------------------------
//
//  ScreenSize.cs
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  ScreenSize Class
	//----------------------------------------------------------------

	public class ScreenSize
		{
		//-------------------------------------------------------------
		//  ScreenSize Fields
		//-------------------------------------------------------------

		public double Width;
		/// <summary>
		/// Width and Height are filled elsewhere; TrueWidth and TrueHeight are set in
		/// ControlsBase.GetTheme as the portrait short and long sides, rounded down to whole
		/// numbers.
		/// </summary>
		public double Height;
		public double WidthPixels;
		public double HeightPixels;
		public double TrueWidth;
		public double TrueHeight;
		/// <summary>
		/// The screen's size in its current orientation, as the other version names it.
		/// </summary>
		public double BaseWidth { get { return Width; } }
		public double BaseHeight { get { return Height; } }

		//-------------------------------------------------------------
		//  ScreenSize Methods
		//-------------------------------------------------------------

		public ScreenSize()
			{
			}
		}

	/// <summary>
	/// The other version reads the sizes as methods: the page's width when it has one, the screen's
	/// otherwise.
	/// </summary>
	public static class ScreenSizeExtensions
		{
		public static double Width(this ScreenSize Size, Xamarin.Forms.VisualElement Page = null)
			{
			return (Page != null && Page.Width > 0) ? Page.Width : Size.Width;
			}

		public static double Height(this ScreenSize Size, Xamarin.Forms.VisualElement Page = null)
			{
			return (Page != null && Page.Height > 0) ? Page.Height : Size.Height;
			}
		}

	/// <summary>
	/// A phone screen the app can be resized to (DashCustomize), in units, landscape.
	/// </summary>
	public class AppDevices
		{
		public string Name { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		}
	}
