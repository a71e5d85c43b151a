/*
 * Adds two static index fields to the partial GaugeCustomize page, shared by every instance and
 * kept for the life of the process.
 */
using System.Drawing;
using System.IO;
using Acr.UserDialogs;
using Android.App;
using Android.Graphics;
using Java.Lang;
using Syncfusion.SfGauge.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using Font = Xamarin.Forms.Font;
using Path = System.IO.Path;

namespace FennoVan
{
	public partial class GaugeCustomize : AsyncBasePage
	{
		/// <summary>
		/// Both fields start at -1, which is below any zero-based index.
		/// </summary>
		public static int SelectedTextGaugeIndex = -1;
		public static int SelectedGraphicGaugeIndex = -1;
	}
}
