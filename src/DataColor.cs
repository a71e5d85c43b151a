/*
 * Holds static data-status colours; ControlsBase reads Ok, NA and Warn to colour values and switch
 * states.
 */
using Xamarin.Forms;
using System.Runtime.CompilerServices;

/*--------------------------------------------------------------------
//
//  DataColor.cs
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  DataColor Class
	//----------------------------------------------------------------

	public class DataColor
		{
		//-------------------------------------------------------------
		//  DataColor Fields
		//-------------------------------------------------------------

		public static Xamarin.Forms.Color Green = Xamarin.Forms.Color.FromHex("#008000");
		public static Xamarin.Forms.Color Blue = Color.Blue;
		public static Xamarin.Forms.Color DarkBlue = Xamarin.Forms.Color.FromHex("#00008b");
		/// <summary>
		/// Color is a struct, so Ok copies Green when the type loads; giving Green a new value
		/// later does not change Ok.
		/// </summary>
		public static Xamarin.Forms.Color Ok = Green;
		public static Xamarin.Forms.Color NA = Color.Gray;
		/// <summary>
		/// ControlsBase.SetSwitchStateColor uses Warn for the Off state, and LampColor.Warning is
		/// copied from it.
		/// </summary>
		public static Xamarin.Forms.Color Warn = Xamarin.Forms.Color.FromHex("#ffa500");
		public static Xamarin.Forms.Color Stop = Color.Red;
		public static Xamarin.Forms.Color Selected = Xamarin.Forms.Color.FromHex("#BFDDFF");
		public static Xamarin.Forms.Color NewVersion = Color.Red;

		//-------------------------------------------------------------
		//  DataColor Methods
		//-------------------------------------------------------------

		public DataColor()
			{
			}
		}
	}
