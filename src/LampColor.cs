/*
 * Holds static lamp colours, two of them copied from DataColor when this type loads.
 */
using Xamarin.Forms;

/*--------------------------------------------------------------------
//
//  LampColor.cs
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  LampColor Class
	//----------------------------------------------------------------

	public class LampColor
		{
		//-------------------------------------------------------------
		//  LampColor Fields
		//-------------------------------------------------------------

		public static Xamarin.Forms.Color Stop = DataColor.Stop;
		/// <summary>
		/// Stop and Warning take DataColor's values at that moment as struct copies; later
		/// assignments to DataColor.Stop or DataColor.Warn do not reach these fields.
		/// </summary>
		public static Xamarin.Forms.Color Warning = DataColor.Warn;
		public static Xamarin.Forms.Color Protect = Color.FromHex("#40e0d0");
		public static Xamarin.Forms.Color Malfunction = Color.Purple;
		public static Xamarin.Forms.Color Info = Color.Gray;

		//-------------------------------------------------------------
		//  LampColor Methods
		//-------------------------------------------------------------

		public LampColor()
			{
			}

		}
	}
