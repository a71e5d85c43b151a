using Xamarin.Forms;
using System.Runtime.CompilerServices;

/*--------------------------------------------------------------------
//
//  AppColor.cs
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  AppColor Class
	//----------------------------------------------------------------

	public class AppColor
		{
		//-------------------------------------------------------------
		//  AppColor Fields
		//-------------------------------------------------------------

		public static Xamarin.Forms.Color DayBackground = Color.White;
		/// <summary>
		/// Background starts as the day colour; switching modes means assigning one of these two to
		/// Background.
		/// </summary>
		public static Xamarin.Forms.Color NightBackground = Color.Blue;
		/// <summary>
		/// Copied once at type load, so later changes to DayBackground do not reach Background.
		/// </summary>
		public static Xamarin.Forms.Color Background = DayBackground;
		//-------------------------------------------------------------
		//  AppColor Methods
		//-------------------------------------------------------------

		public AppColor()
			{
			}
		}
	}
