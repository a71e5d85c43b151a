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

		//-------------------------------------------------------------
		//  ScreenSize Methods
		//-------------------------------------------------------------

		public ScreenSize()
			{
			}
		}
	}
