using System;

namespace FennoVan
{
	/// <summary>
	/// The phone the app runs on: its kind, maker, model, serial number and OS version, and whether
	/// it is on external power. The platform's Device class fills it in.
	/// </summary>
	public abstract class DeviceBase
	{
		public enum Types
		{
			Android
		}

		public Types Type;
		public string Make = "";
		public string Model = "";
		public string SerialNo = "";
		public string Version = "";
		public byte[] VersionBytes = new byte[0];

		public string MachineName { get { return Environment.MachineName; } }

		/// <summary>
		/// The phone's language when the app has it, English otherwise.
		/// </summary>
		public static Languages UserLanguage
		{
			get
			{
				switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "fr": return Languages.French;
					case "es": return Languages.Spanish;
					default: return Languages.English;
				}
			}
		}

		public abstract bool IsPowered { get; }
		public abstract bool IsBLECompatible { get; }

		public abstract void Dispose();
	}
}
