using Xamarin.Forms;

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  Color Class
	//
	//  -- Holds page colors and other global values.
	//----------------------------------------------------------------

	public static class Colors
		{
		public static Color Blue = Color.Blue;
		/// <summary>
		/// Hex string with no alpha, so the colour is fully opaque.
		/// </summary>
		public static Color DarkBlue = Color.FromHex("000080");
		}
	}
