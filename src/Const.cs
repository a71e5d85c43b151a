using System;
using System.Collections.Generic;

namespace FennoVan
{
	public sealed class Const
	{
		public const string BlueFileLibrary = "FennoVanLib";
		public const string DefaultNamespace = "FennoVanLib";
		public const string BaseURL = "http://vendor.example/";
		public const string AppSupportEmail = "support@vendor.example";
		public const string AppNoReplyEmail = "noreply@vendor.example";
		public const string AppTrucksEmail = "trucks@vendor.example";
		public const string AppFireFightersEmail = "firefighters@vendor.example";
		public const string AppPassword = "<APP_PASSWORD>";

		public const string LogFile = "EventLog.txt";
		public const string ExceptionFile = "Exception.txt";

		public const string Tab = "\t";
		public const string CrLf = "\r\n";
		public const string NA = "NA";

		public const byte EOD = 0x2a;
		public const string EODString = "*";
		public static DateTime DefaultDate = new DateTime(2000, 1, 2, 4, 5, 6);

		public const ushort OneSecond = 1000;
		public const ushort SecondsPerHour = 3600;
		public const ushort OneMinute = 60000;
		public const float GallonToCubicInches = 231f;
		public const short GramsPerPound = 454;

		public const float KgToLbs = 2.2046225f;
		public const float KphToMph = .621371f;
		public const float KmToMiles = .621371f;
		public const float KmToMeters = 1000f;
		public const float MilesToKm = 1.609344f;
		public const float MilesToMeters = 1609.344f;
		public const float MetersToKm = .001f;
		public const float MetersToMiles = .000621371f;

		public const float MmToInches = .03937008f;
		public const float KplToMpg = 2.352146f;
		public const float LphToGalPHr = .26417205f;
		public const float GalToLiters = 3.7854118f;
		public const float LitersToGal = .26417205f;
		public const float KPHStoMPHS = .6213712f;
		public const float KPHStoGs = .02832545f;
		public const float kPaToPSI = .14503774f;
		public const float StoichiometricRatio = 14.75f;
		public const float KgKplToTonMpg = 2.591f;

	}
	/// <summary>
	/// One fault entry. The FaultCodes Update methods fill it from one of three inputs: a
	/// lamp-status message with 4-byte records, an OBD2 code pair, or a J1587 SID/PID.
	/// </summary>
	public class FaultItems
	{
		public int SourceIndex;
		public byte Source;
		public int SPN;
		public int FMI;
		public int Occurrence;
		public bool Conversion;
		public bool IsJ1587;
		public bool IsSID;
		public bool IsExpanded;
		/// <summary>
		/// For J1587 and record-based faults this holds "SPN-FMI" text. For OBD2 faults it holds
		/// the letter-form code such as P0301. The J1587 duplicate check compares this text.
		/// </summary>
		public string Code;
		public string SourceDescription;
		public LampTypes LampType;
		public bool IsDemoData;
	}
	public class FaultCodes
	{
		/// <summary>
		/// Expected to hold only FaultItems objects, because NonInfoCount, GetCounts and Clear cast
		/// every element to that type.
		/// </summary>
		public System.Collections.ArrayList Items;
		public int Count
		{
			get { return Items.Count; }
		}
		public int NonInfoCount
		{
			get
			{
				int n = 0;
				// Entries with LampType NA, which the J1587 Update sets, also count as non-info.
				// If an element is not a FaultItems, the cast throws and the count reached so far
				// is returned.
				try
				{
					foreach (FaultItems f in Items)
					{
						if (f.LampType != LampTypes.Info)
							n++;
					}
				}
				catch { };
				return n;
			}
		}
		/// <summary>
		/// Shallow copy: the new list holds the same FaultItems objects, so a change to an item
		/// through either list shows in both. StopCount, WarningCount and NotAvailable are not
		/// copied and keep their defaults.
		/// </summary>
		public FaultCodes Copy()
		{
			FaultCodes f = new FaultCodes();
			for (int n = 0; n < this.Count; n++)
			{
				f.Items.Add(this.Items[n]);
			}
			return f;
		}
		public FaultCodes()
		{
			Items = new System.Collections.ArrayList();
		}
		public void Clear()
		{
			Items.Clear();
		}
		/// <summary>
		/// Removes every fault from one source but leaves StopCount and WarningCount as they were.
		/// Callers that need fresh counts must call GetCounts afterwards.
		/// </summary>
		public void Clear(byte Source)
		{
			try
			{
				// Enumerates a copy of the list, so that calling Remove on Items does not
				// invalidate the running enumerator.
				foreach (FaultItems fi in new System.Collections.ArrayList(Items))
				{
					if (fi.Source == Source)
					{
						Items.Remove(fi);
					}
				}
			}
			catch (System.Exception Exc)
			{ };
		}
		/// <summary>
		/// Replaces all faults from Source with those decoded from PGNData, which is two
		/// lamp-status bytes followed by 4-byte fault records. Trailing bytes that don't fill a
		/// whole record are ignored, and data shorter than two bytes makes the first Array.Copy
		/// throw.
		/// </summary>
		public void Update(byte Source, byte[] PGNData)
		{
			this.Clear(Source);
			byte[] lampStatus = new byte[2];
			byte[] faultData = new byte[4];
			System.Array.Copy(PGNData, lampStatus, 2);
			int j = 2;
			while ((j + 4) <= PGNData.Length)
			{
				System.Array.Copy(PGNData, j, faultData, 0, 4);
				j = j + 4;
				if (ValidFault(faultData))
				{
					FaultItems fi = new FaultItems();
					fi.Source = Source;
					// Only the first lamp byte is read, so every fault in one message gets the
					// same lamp type. Its four 2-bit fields are tested from the high bits down and
					// the first set one wins: malfunction, red stop, amber warning, protect, else
					// info.
					byte b = lampStatus[0];

					if (Helper.CAN2Bool((byte)((b & 0xc0) >> 6)))
						fi.LampType = LampTypes.Malfunction;
					else if (Helper.CAN2Bool((byte)((b & 0x30) >> 4)))
						fi.LampType = LampTypes.RedStop;
					else if (Helper.CAN2Bool((byte)((b & 0xc) >> 2)))
						fi.LampType = LampTypes.AmberWarn;
					else if (Helper.CAN2Bool((byte)(b & 3)))
						fi.LampType = LampTypes.Protect;
					else
						fi.LampType = LampTypes.Info;

					// SPN is 19 bits: byte 0 is the low part, byte 1 the middle, and the top three
					// bits of byte 2 move up to bits 16-18 through (b & 0xE0) * 2048. Example:
					// record 6E 00 23 01 gives 110 + 0x20 * 2048 = 65646, with FMI 3, Occurrence 1
					// and Code "65646-3".
					int spn = faultData[0] | faultData[1] << 8;
					spn = spn + ((faultData[2] & 0xe0) * 8 * 256);
					fi.SPN = spn;
					fi.FMI = faultData[2] & 0x1f;
					// The top bit of byte 3 is the conversion flag and Occurrence takes the
					// low 7 bits.
					fi.Conversion = (faultData[3] & 0x80) != 0;
					fi.Occurrence = faultData[3] & 0x7f;
					fi.Code = Convert.ToString(fi.SPN) + "-" + Convert.ToString(fi.FMI);
					fi.SourceDescription = GetSourceDescription(Source);
					Items.Add(fi);
				}
			}
			// Set even when every record was rejected, because the message itself arrived.
			NotAvailable = false;
			GetCounts();
		}
		/// <summary>
		/// One OBD2 trouble code (mode 03), two bytes: the top two bits give the system letter
		/// (P, C, B, U), then a digit, and three hex digits, e.g. 0x03 0x01 is P0301. Zero pads the
		/// reply and is skipped. Every stored OBD2 code lights the malfunction lamp.
		/// </summary>
		public void Update(byte DTC1, byte DTC2)
		{
			if (DTC1 != 0 || DTC2 != 0)
			{
				FaultItems fi = new FaultItems();
				fi.SPN = DTC1 << 8 | DTC2;
				// The letter comes from the top two bits, the digit from the next two, then one
				// hex digit from the low nibble and two from DTC2. Example: 0x43 0x00 gives index
				// 1 ('C'), digit 0, "3" and "00", so "C0300". SPN keeps the raw 16-bit pair,
				// repeated calls are not de-duplicated, and Source stays 0.
				fi.Code = "PCBU"[DTC1 >> 6] + ((DTC1 >> 4) & 3).ToString() + (DTC1 & 0xf).ToString("X") + DTC2.ToString("X2");
				fi.LampType = LampTypes.Malfunction;
				fi.SourceDescription = "OBD2";
				Items.Add(fi);
			}
			NotAvailable = false;
			GetCounts();
		}
		/// <summary>
		/// True until a fault message has come in for this list.
		/// </summary>
		public bool NotAvailable = true;
		public int StopCount;
		public int WarningCount;
		/// <summary>
		/// Counts the faults that light the red stop lamp and the amber warning lamp.
		/// </summary>
		public void GetCounts()
		{
			// Recomputed from scratch over Items. Malfunction, Protect, Info and NA faults are
			// counted in neither total.
			StopCount = 0;
			WarningCount = 0;
			foreach (FaultItems f in Items)
			{
				if (f.LampType == LampTypes.RedStop)
					StopCount++;
				else if (f.LampType == LampTypes.AmberWarn)
					WarningCount++;
			}
		}
		/// <summary>
		/// Rejects a record whose first three bytes are all 0x00 or all 0xFF. The fourth byte is
		/// not checked.
		/// </summary>
		private bool ValidFault(byte[] FaultData)
		{
			short b1 = (short)FaultData[0];
			short b2 = (short)FaultData[1];
			short b3 = (short)FaultData[2];
			if (b1 == 0 && b2 == 0 && b3 == 0)
			{
				return false;
			}
			if (b1 == 255 && b2 == 255 && b3 == 255)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Adds one J1587 fault unless an equal one is already listed. Unlike the other Update
		/// overloads, it does not clear the source first, set NotAvailable or recount; its NA lamp
		/// type would leave the counts unchanged anyway.
		/// </summary>
		public void Update(byte Source, int SidPid, int FMI, int Occurrence, bool IsSID, bool IsExpanded)
		{
			FaultItems fi = new FaultItems();
			fi.IsJ1587 = true;
			fi.IsSID = IsSID;
			fi.IsExpanded = IsExpanded;
			fi.LampType = LampTypes.NA;
			fi.Source = Source;
			fi.SPN = SidPid;
			fi.FMI = FMI;
			fi.Occurrence = Occurrence;
			fi.Code = Convert.ToString(fi.SPN) + "-" + Convert.ToString(fi.FMI);
			fi.SourceDescription = GetSourceDescription(Source);
			// Duplicates are matched on Source, Code text and SID/PID kind, so a SID and a PID
			// with the same number and FMI stay distinct.
			foreach (FaultItems fic in Items)
			{
				if (fi.Source == fic.Source && fi.Code == fic.Code && fi.IsSID == fic.IsSID)
				{
					return;
				}
			}
			Items.Add(fi);
			return;
		}
		/// <summary>
		/// NA and any value not listed fall through to the default text.
		/// </summary>
		public static string LampDescription(LampTypes LampType)
		{
			switch (LampType)
			{
				case LampTypes.RedStop:
					return Language.Base.Faults_LampStop;
				case LampTypes.Malfunction:
					return Language.Base.Faults_LampMalfunction;
				case LampTypes.Protect:
					return Language.Base.Faults_LampProtect;
				case LampTypes.AmberWarn:
					return Language.Base.Faults_LampWarning;
				case LampTypes.Info:
					return Language.Base.Faults_LampInfo;
				default:
					return Language.Base.Faults_LampNone;
			}
		}
		/// <summary>
		/// The result reads "&lt;subject&gt;. &lt;FMI text&gt;.", with a "(SID) " or "(PID) "
		/// prefix for J1587 faults. A missing table entry gives an "unknown" text rather than an
		/// error.
		/// </summary>
		public static string FaultDescription(FaultItems FaultItem)
		{
			string tm = "";
			if (FaultItem.IsJ1587)
			{
				if (FaultItem.IsSID)
				{
					tm = "(SID) " + GetSIDDescription(FaultItem.Source, FaultItem.SPN);
				}
				else
				{
					tm = "(PID) " + GetPIDDescription(FaultItem.SPN);
				}
			}
			else
			{
				tm = GetSPNDescription(FaultItem.SPN);
			}
			tm = tm + ". " + GetFMIDescription(FaultItem.FMI) + ".";
			return tm;
		}
		private static string GetSPNDescription(int SPN)
		{
			if (FaultDescriptions.SPNs.ContainsKey(SPN))
			{
				return (string)FaultDescriptions.SPNs[SPN];
			}
			return Language.Base.Unknown + " " + Language.Base.Faults_SPN;
		}
		private static string GetPIDDescription(int PID)
		{
			if (FaultDescriptions.PIDs.ContainsKey(PID))
			{
				return (string)FaultDescriptions.PIDs[PID];
			}
			return Language.Base.Unknown + " " + Language.Base.Faults_PID;
		}
		private static string GetSIDDescription(int MID, int SID)
		{
			// The key is MID * 1000 + SID; for example, MID 128 and SID 5 give 128005. It must
			// stay a uint like the keys built in GetDescriptions, because a boxed int never equals
			// a boxed uint in a Hashtable lookup. A SID of 1000 or more would produce a key that
			// falls into the next MID's range.
			uint m = (uint)((MID * 1000) + SID);
			if (FaultDescriptions.SIDs.ContainsKey(m))
			{
				return (string)FaultDescriptions.SIDs[m];
			}
			return Language.Base.Unknown + " " + Language.Base.Faults_SID;
		}
		private static string GetFMIDescription(int FMI)
		{
			if (FaultDescriptions.FMIs.ContainsKey(FMI))
			{
				return (string)FaultDescriptions.FMIs[FMI];
			}
			return Language.Base.Unknown + " " + Language.Base.Faults_FMI;
		}
		/// <summary>
		/// Takes an int, so a byte argument widens to int and matches the Int32 keys that
		/// GetDescriptions stores.
		/// </summary>
		public static string GetSourceDescription(int Source)
		{
			if (FaultDescriptions.Sources.ContainsKey(Source))
			{
				return (string)FaultDescriptions.Sources[Source];
			}
			return Language.Base.Unknown + " " + Language.Base.Faults_Source + " (" + Source + ")";
		}
	}
	/// <summary>
	/// One decoded freeze frame. Values are stored in metric units, and the getters convert to mph,
	/// Fahrenheit and psi when Truck.IsMetric is false. For example, a stored 100 kph reads back as
	/// 62, because the product is truncated to short.
	/// </summary>
	public class FFItems
	{
		public byte Source;
		public uint SPN;
		public int FMI;
		public short RPM;
		public short PctLoad;
		public TorqueModes TorqueMode;
		short _Speed; //KPH
		float _CoolantTemp; //Celcius
		float _IntakePressure; //Kpa
		public short Speed
		{
			get
			{
				if (Truck.IsMetric) return _Speed;
				return (short)(_Speed * Const.KphToMph);
			}
			set
			{
				_Speed = value;
			}
		}
		public float CoolantTemp
		{
			get
			{
				if (Truck.IsMetric) return _CoolantTemp;
				return Helper.CelciusToFarenheit(_CoolantTemp);
			}
			set
			{
				_CoolantTemp = value;
			}
		}
		public float IntakePressure
		{
			get
			{
				if (Truck.IsMetric) return _IntakePressure;
				return (float)(_IntakePressure * Const.kPaToPSI);
			}
			set
			{
				_IntakePressure = value;
			}
		}
	}
	public class FreezeFrames
	{
		public System.Collections.ArrayList Items;
		public int Count
		{
			get { return Items.Count; }
		}
		public FreezeFrames()
		{
			Items = new System.Collections.ArrayList();
		}
		public void Clear(byte Source)
		{
			try
			{
				foreach (FFItems fi in new System.Collections.ArrayList(Items))
				{
					if (fi.Source == Source)
					{
						Items.Remove(fi);
					}
				}
			}
			catch (System.Exception Exc)
			{ };
		}
		/// <summary>
		/// Replaces all freeze frames from Source. Each frame starts with a length byte at s, and
		/// the next frame begins length + 1 bytes later. A frame needs at least 13 bytes from s;
		/// otherwise parsing stops and keeps the frames already added. Byte s+4 is not read.
		/// </summary>
		public void Update(byte Source, byte[] PGNData)
		{
			Clear(Source);
			// Data of 8 bytes or fewer is treated as holding no frame to decode.
			if (PGNData.Length <= 8) return;
			int freezeFrameLength = PGNData.Length;
			try
			{
				byte[] faultData = new byte[freezeFrameLength];
				System.Array.Copy(PGNData, faultData, freezeFrameLength);
				int s = 0;
				for (int i = s; i < freezeFrameLength; i = s)
				{
					if ((freezeFrameLength - s) < 13) return;
					FFItems ffi = new FFItems();
					ffi.Source = Source;
					uint spn = (uint)(faultData[s + 1] | faultData[s + 2] << 8);
					// SPN and FMI use the same bit layout as the fault records in
					// FaultCodes.Update.
					spn = spn + (((faultData[s + 3] & 0xe0u) * 8u * 256u));
					ffi.SPN = spn;
					ffi.FMI = faultData[s + 3] & 0x1f;
					ffi.TorqueMode = (TorqueModes)faultData[s + 5];
					// Raw values are scaled on the way in: raw pressure 50 gives 100 kPa, raw RPM
					// 6400 gives 800, raw coolant 130 gives 90 °C, and raw speed 25600 gives 100
					// kph. The two-byte values are read through Helper.CAN2Int16.
					ffi.IntakePressure = (float)(faultData[s + 6] * 2);
					ffi.RPM = (short)(Helper.CAN2Int16(faultData, s + 7) * .125f);
					ffi.PctLoad = (short)faultData[s + 9];
					ffi.CoolantTemp = (float)faultData[s + 10] - 40;
					ffi.Speed = (short)(Helper.CAN2Int16(faultData, s + 11) / 256f);
					Items.Add(ffi);
					s += faultData[i] + 1;
				}
			}
			catch (System.Exception Exc)
			{
				// Any failure drops every frame from this source, including those parsed before
				// the error, so frames from a message that fails partway are not kept.
				this.Clear(Source);
				Helper.SendNotification("Freeze Frame Update, FFLength=" + freezeFrameLength, Exc);
			}
		}
	}
	/// <summary>
	/// Lookup tables that FaultCodes uses for description text. They stay empty until
	/// GetDescriptions runs, and until then FaultCodes falls back to its unknown texts.
	/// </summary>
	public static class FaultDescriptions
	{
		public static System.Collections.Hashtable Sources = new System.Collections.Hashtable();
		public static System.Collections.Hashtable FMIs = new System.Collections.Hashtable();
		public static System.Collections.Hashtable SPNs = new System.Collections.Hashtable();
		public static System.Collections.Hashtable PIDs = new System.Collections.Hashtable();
		public static System.Collections.Hashtable SIDs = new System.Collections.Hashtable();
		/// <summary>
		/// Each file has one entry per line, with fields split on '~': a number then text, or for
		/// SIDs the MID, the SID, then text. A line without '~', a non-numeric number, or a
		/// repeated key throws, since Hashtable.Add rejects duplicates. Each table is cleared only
		/// after its file has been fully read, so a failure leaves earlier tables reloaded and
		/// later ones unchanged.
		/// </summary>
		public static void GetDescriptions()
		{
			try
			{
				// SOURCES
				System.IO.StreamReader assetStream = Helper.GetAppFileStream("Faults Sources.csv");
				string strFileLine = null;
				System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
				while ((strFileLine = assetStream.ReadLine()) != null)
				{
					lines.Add(strFileLine);
				}
				assetStream.Close();
				Sources.Clear();
				for (int i = 0; i < lines.Count; i++)
				{
					string[] info = lines[i].Split('~');
					Sources.Add(Convert.ToInt32(info[0]), info[1]);
				}
				// SPNS
				assetStream = Helper.GetAppFileStream("Faults SPNs.csv");
				strFileLine = null;
				lines.Clear();
				while ((strFileLine = assetStream.ReadLine()) != null)
				{
					lines.Add(strFileLine);
				}
				assetStream.Close();
				SPNs.Clear();
				for (int i = 0; i < lines.Count; i++)
				{
					string[] info = lines[i].Split('~');
					SPNs.Add(Convert.ToInt32(info[0]), info[1]);
				}
				// FMIS
				assetStream = Helper.GetAppFileStream("Faults FMIs.csv");
				strFileLine = null;
				lines.Clear();
				while ((strFileLine = assetStream.ReadLine()) != null)
				{
					lines.Add(strFileLine);
				}
				assetStream.Close();
				FMIs.Clear();
				for (int i = 0; i < lines.Count; i++)
				{
					string[] info = lines[i].Split('~');
					FMIs.Add(Convert.ToInt32(info[0]), info[1]);
				}
				// PIDS
				assetStream = Helper.GetAppFileStream("J1587 Pids.csv");
				strFileLine = null;
				lines.Clear();
				while ((strFileLine = assetStream.ReadLine()) != null)
				{
					lines.Add(strFileLine);
				}
				assetStream.Close();
				PIDs.Clear();
				for (int i = 0; i < lines.Count; i++)
				{
					string[] info = lines[i].Split('~');
					PIDs.Add(Convert.ToInt32(info[0]), info[1]);
				}
				// SIDS
				assetStream = Helper.GetAppFileStream("J1587 Sids.csv");
				strFileLine = null;
				lines.Clear();
				while ((strFileLine = assetStream.ReadLine()) != null)
				{
					lines.Add(strFileLine);
				}
				assetStream.Close();
				SIDs.Clear();
				for (int i = 0; i < lines.Count; i++)
				{
					string[] info = lines[i].Split('~');
					int mid = Convert.ToInt32(info[0]);
					int sid = Convert.ToInt32(info[1]);
					uint m = (uint)((mid * 1000) + sid);
					SIDs.Add(m, info[2]);
				}
			}
			catch (Exception objE)
			{
				throw objE;
			}
		}
	}
	public static class GPSData
	{
		public static double Latitude;
		public static double Longitude;
		public static string Addresses;
		public static bool Exists
		{
			get
			{
				// A coordinate of exactly 0 is taken to mean no fix, so a real position on the
				// equator or the prime meridian reports false.
				if (Latitude == 0 || Longitude == 0) return false;
				return true;
			}
		}
		public static string LatitudeString
		{
			get
			{
				return ToString(Latitude);
			}
		}
		public static string LongitudeString
		{
			get
			{
				return ToString(Longitude);
			}
		}
		public static string ToString(double Coordinate)
		{
			// Uses en-US number formatting, so the decimal separator does not follow the current
			// culture.
			return Coordinate.ToString(new System.Globalization.CultureInfo("en-US")); ;
		}
	}
}
