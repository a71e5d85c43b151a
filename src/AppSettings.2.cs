using System;

namespace FennoVan
{
	// The other version reads its settings (SettingsXml.mx) through App.Settings.Data: they are
	// joined here, and main's fields of the same name keep their types (the mx ones of another type
	// are [XmlIgnore]).
	public partial class AppSettingsXml
	{
		/// <summary>
		/// Five miles, or its 8 km when the settings are metric.
		/// </summary>
		public int FuelEconDistanceDefault
		{
			get { return Data.Metric ? (int)Math.Round(SettingsXml.FuelEconDistanceDefaultMiles * 1.609344f) : SettingsXml.FuelEconDistanceDefaultMiles; }
		}

		public partial class DataStructure : SettingsXml.mx
		{
		}
	}
}
