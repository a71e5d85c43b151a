/*
 * Holds three static button colours that any code may read or reassign; nothing here applies them
 * to a control.
 */
using Xamarin.Forms;

/*--------------------------------------------------------------------
//
//  ButtonColor.cs
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	//----------------------------------------------------------------
	//  ButtonColor Class
	//----------------------------------------------------------------

	public class ButtonColor
		{
		//-------------------------------------------------------------
		//  ButtonColor Fields
		//-------------------------------------------------------------

		public static Xamarin.Forms.Color Red = Color.Red;
		public static Xamarin.Forms.Color Blue = Color.Blue;
		/// <summary>
		/// Green comes from hex text rather than a named colour, the same text DataColor.Green
		/// uses, so button and data greens agree.
		/// </summary>
		public static Xamarin.Forms.Color Green = Color.FromHex("#008000");

		//-------------------------------------------------------------
		//  ButtonColor Methods
		//-------------------------------------------------------------

		public ButtonColor()
			{
			}

		}
	}
