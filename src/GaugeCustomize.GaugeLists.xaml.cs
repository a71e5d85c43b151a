/*
 * Nests two plain data classes in the gauge page, each holding a numeric id, a BfVehicleDash type
 * value and a name string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Syncfusion.SfGauge.XForms;


namespace FennoVan
{
	public partial class GaugeCustomize : AsyncBasePage
	{
		#region Classes

		/// <summary>
		/// Its setters do no checks, so the id, type and name may be left at their defaults,
		/// including a null name.
		/// </summary>
		public class TextGaugeList
		{
			public long TextId { get; set; }
			public BfVehicleDash.TextTypes TextType { get; set; }
			public string TextName { get; set; }
		}

		public class GraphicGaugeList
		{
			public long GaugeId { get; set; }
			public BfVehicleDash.GaugeTypes GaugeType { get; set; }
			public string GaugeName { get; set; }
		}
		#endregion
	}
}
