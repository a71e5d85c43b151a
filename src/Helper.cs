/*
 * Gathers the app's static helpers: unit labels; number, date and duration formatting; byte
 * packing; file, timer and embedded-resource access; stored-procedure calls; and error logging and
 * notification. The plain Bytes and UInt conversions are big-endian, while the CAN ones are
 * little-endian. Much of the code reads or writes app-wide statics in AppData, Adapter, Truck and
 * App instead of taking them as arguments. Error text passes through GetUserMessage, which adds a
 * block of GPS, owner, adapter, device and app details. LogException also keeps the last report in
 * Exception.txt, which SendException later mails and deletes. OpenDatabase hands an open
 * connection to its callers, and they close it.
 */
using Acr.UserDialogs;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace FennoVan
{
	/// <summary>
	/// All members are static and the class has no fields, so its only state is the app-wide
	/// statics it reads and sets.
	/// </summary>
	public class Helper
	{
		/// <summary>
		/// The other version's units follow App.Settings.Data.Metric, as App.Vehicle's values do.
		/// IsLongName spells the distance unit out (" mile"), for texts that add the plural s.
		/// </summary>
		public static string GetUM(UnitOfMeasures UM, bool IsLongName)
		{
			// App.Settings.Data.Metric is read at each call, so a settings change shows in the
			// next label with nothing cached.
			return GetUM(UM, App.Settings.Data.Metric, IsLongName);
		}

		/// <summary>
		/// As FormatDuration(Duration); IsGrouped puts thousands separators in the hours.
		/// </summary>
		public static string FormatDuration(long Duration, bool IsGrouped)
		{
			// A negative duration falls back to the ungrouped form, which returns "NA". With
			// IsGrouped false the text is the same as from the one-argument form.
			if (!IsGrouped || Duration < 0)
			{
				return FormatDuration(Duration);
			}
			// Works in whole minutes, dropping seconds. A duration of 100,000 minutes gives 1666
			// hours and 40 minutes, shown as "1,666:40" with the current culture's group
			// separator.
			long Minutes = Duration / TimeSpan.TicksPerMinute;
			return (Minutes / 60).ToString("N0") + ":" + (Minutes % 60).ToString("00");
		}

		/// <summary>
		/// A text, or the not-available text when there is none ("" or "NA").
		/// </summary>
		public static string FormatStringNA(string Text)
		{
			return string.IsNullOrEmpty(Text) || Text == Const.NA ? App.Settings.Data.NotAvailable : Text;
		}

		/// <summary>
		/// Text from the web or the keyboard in plain English letters: HTML entities decoded and
		/// accents dropped ("Montr&amp;eacute;al" and "Montréal" give "Montreal").
		/// </summary>
		public static string WebToEnglish(string Text)
		{
			StringBuilder English = new StringBuilder();
			// FormD splits an accented letter into its base letter and combining marks, so "é"
			// becomes "e" plus a mark that the filter drops. Letters with no decomposition, such
			// as "ø", pass through unchanged.
			foreach (char Letter in System.Net.WebUtility.HtmlDecode(Text).Normalize(NormalizationForm.FormD))
			{
				if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(Letter) != System.Globalization.UnicodeCategory.NonSpacingMark)
				{
					English.Append(Letter);
				}
			}
			// FormC recomposes whatever remains, so the returned text is in composed form.
			return English.ToString().Normalize(NormalizationForm.FormC);
		}

		#region Private

		/// <summary>
		/// Gives labels for the vehicle's own readings: units follow Truck.IsMetric and the short
		/// distance name is used.
		/// </summary>
		public static string GetUM(UnitOfMeasures UM)
		{
			return GetUM(UM, Truck.IsMetric, false);
		}

		/// <summary>
		/// Every case returns. A value not listed gets "" from the default case.
		/// </summary>
		private static string GetUM(UnitOfMeasures UM, bool IsMetric, bool IsLongName)
		{
			switch (UM)
			{
				case UnitOfMeasures.Speed:
					// Units follow IsMetric (Truck.IsMetric in main) at call time and carry a
					// leading space, except Percent.
					return IsMetric ? " kph" : " mph";
				case UnitOfMeasures.Distance:
					if (IsLongName)
						return IsMetric ? " kilometer" : " mile";
					return IsMetric ? " km" : " mi";
				case UnitOfMeasures.FuelEcon:
					return IsMetric ? " kpl" : " mpg";
				case UnitOfMeasures.Weight:
					return IsMetric ? " kg" : " lbs";
				case UnitOfMeasures.Percent:
					return "%";
				case UnitOfMeasures.Volume:
					return IsMetric ? " ltr" : " gal";
				case UnitOfMeasures.FuelRate:
					return IsMetric ? " lph" : " gph";
				case UnitOfMeasures.Temp:
					return IsMetric ? " C" : " F";
				case UnitOfMeasures.Pressure:
					return IsMetric ? " kPa" : " psi";
				case UnitOfMeasures.Torque:
					// Torque has no unit text in either system.
					return IsMetric ? "" : "";
				case UnitOfMeasures.Volts:
					return " v";
				case UnitOfMeasures.Inches:
					return IsMetric ? " mm" : " in";
				case UnitOfMeasures.Hours:
					return " hr";
				case UnitOfMeasures.Time:
				// Durations of a day or more are still hours and minutes (FormatDuration).
				case UnitOfMeasures.DayTime:
					return " (h:mm)";

				case UnitOfMeasures.RPM:
					return " rpm";
				case UnitOfMeasures.Barometer:
					return IsMetric ? " kPa" : " inHg";
				case UnitOfMeasures.PerMinute:
					return "/min";
				case UnitOfMeasures.Elevation:
					return IsMetric ? " m" : " ft";
				default:
					return "";
			}
		}

		/// <summary>
		/// Members take their numbers from their order (Speed 0, Distance 1, FuelEcon 2 and so on).
		/// Inserting one in the middle renumbers every member after it.
		/// </summary>
		public enum UnitOfMeasures
		{
			Speed,
			Distance,
			FuelEcon,
			Weight,
			Percent,
			Volume,
			FuelRate,
			Hours,
			Temp,
			Pressure,
			Torque,
			Volts,
			Inches,
			Time,
			DayTime,
			RPM,
			Barometer,
			PerMinute,
			Elevation,
		}

		#endregion Private

		#region Byte Conversions

		/// <summary>
		/// Wraps the byte in a one-element array and appends it, so each call allocates a new array
		/// one longer than SourceArray.
		/// </summary>
		public static byte[] ArrayAdd(byte[] SourceArray, byte DataByte)
		{
			byte[] DataArray = new byte[1];
			DataArray[0] = DataByte;
			return ArrayAdd(SourceArray, DataArray);
		}

		public static byte[] ArrayAdd(byte[] SourceArray, byte[] DataArray)
		{
			return ArrayAdd(SourceArray, DataArray, (short)DataArray.Length);
		}

		/// <summary>
		/// Copies SourceArray and then the first DataLength bytes of DataArray into a fresh array:
		/// {1,2} plus {3,4,5} with length 2 gives {1,2,3,4}. With DataLength 0 the same SourceArray
		/// instance comes back, not a copy, so later writes to the result also change the source.
		/// </summary>
		public static byte[] ArrayAdd(byte[] SourceArray, byte[] DataArray, short DataLength)
		{
			if (DataLength == 0)
			{
				return SourceArray;
			}

			byte[] ByteArray = new byte[SourceArray.Length + DataLength];
			Array.Copy(SourceArray, ByteArray, SourceArray.Length);
			Array.Copy(DataArray, 0, ByteArray, SourceArray.Length, DataLength);
			return ByteArray;
		}

		/// <summary>
		/// Null equals only null. Two non-null arrays are equal only with equal lengths and equal
		/// bytes at each index.
		/// </summary>
		public static bool ArrayEquals(byte[] Array1, byte[] Array2)
		{
			if (Array1 == null && Array2 == null)
			{
				return true;
			}
			else if (Array1 == null || Array2 == null)
			{
				return false;
			}
			if (Array1.Length != Array2.Length)
			{
				return false;
			}
			if (Array1.Length == 0)
			{
				return true;
			}
			for (int Index = 0; Index < Array1.Length; Index++)
			{
				if (Array1[Index] != Array2[Index])
				{
					return false;
				}
			}
			return true;
		}

		public static byte[] ArrayInitialize(int DataLength)
		{
			return ArrayInitialize(DataLength, 0);
		}

		/// <summary>
		/// Sets every byte to FillByte. The one-argument overload asks for 0, which a new byte
		/// array already holds.
		/// </summary>
		public static byte[] ArrayInitialize(int DataLength, byte FillByte)
		{
			byte[] ByteArray = new byte[DataLength];
			for (int index = 0; index < ByteArray.Length; index++)
			{
				ByteArray[index] = FillByte;
			}
			return ByteArray;
		}

		/// <summary>
		/// Puts the most significant byte first: 0x1234 gives {0x12, 0x34}, which BytesToUInt16
		/// reads back.
		/// </summary>
		public static byte[] UInt16ToBytes(UInt16 Value)
		{
			return new[] { (byte)((Value & 0xFF00) >> 8), (byte)((Value & 0x00FF)) };
		}

		/// <summary>
		/// Big-endian as well: 0x12345678 gives {0x12, 0x34, 0x56, 0x78}, the order BytesToUInt32
		/// reads.
		/// </summary>
		public static byte[] UInt32ToBytes(UInt32 Value)
		{
			return new[] { (byte)((Value & 0xFF000000) >> 24), (byte)((Value & 0x00FF0000) >> 16), (byte)((Value & 0x0000FF00) >> 8), (byte)((Value & 0x000000FF)) };
		}

		/// <summary>
		/// Packs a number as two big-endian UInt32 halves. Bytes 0–3 hold the integer part, and
		/// bytes 4–7 hold the digits after the decimal point read as an integer. So 12.5 gives 12
		/// and 5, and 7 has no "." so its second half is 0. The invariant culture keeps the
		/// separator a "." in any device language.
		/// </summary>
		public static byte[] DoubleToBytes(double Value)
		{
			byte[] Bytes = new byte[8];
			string[] NumberString = Convert.ToString(Value, CultureInfo.InvariantCulture).Split('.');
			Array.Copy(UInt32ToBytes((uint)Convert.ToInt32(NumberString[0])), 0, Bytes, 0, 4);
			if (NumberString.Length == 1) // Integer
			{
				Array.Copy(UInt32ToBytes(0), 0, Bytes, 4, 4);
			}
			else
			{
				// A UInt32 holds nine digits at most; a GPS position's further digits are dropped.
				Array.Copy(UInt32ToBytes((uint)Convert.ToInt32(NumberString[1].Substring(0, Math.Min(9, NumberString[1].Length)))), 0, Bytes, 4, 4);
			}
			return Bytes;
		}

		/// <summary>
		/// Writes a one-byte length prefix, then the UTF-8 bytes: "abc" gives {3, 'a', 'b', 'c'}.
		/// The prefix counts encoded bytes, not characters, so an accented letter counts as two.
		/// BytesToString reads this layout.
		/// </summary>
		public static byte[] StringToBytes(string StringData)
		{
			byte[] Utf8 = Encoding.UTF8.GetBytes(StringData);
			byte[] Bytes = new byte[Utf8.Length + 1];
			Bytes[0] = (byte)Utf8.Length;
			Array.Copy(Utf8, 0, Bytes, 1, Utf8.Length);
			return Bytes;
		}

		public static string BytesToString(byte[] StringBytes)
		{
			return BytesToString(StringBytes, 0);
		}

		/// <summary>
		/// Offset points at the length byte; the text starts one byte later and runs for that many
		/// bytes.
		/// </summary>
		public static string BytesToString(byte[] StringBytes, int Offset)
		{
			byte StringLength = StringBytes[Offset];
			return Encoding.UTF8.GetString(StringBytes, Offset + 1, StringLength);
		}

		/// <summary>
		/// Each byte becomes two uppercase hex digits and a space, the last byte included: {0x0A,
		/// 0xFF} gives "0A FF ". An empty array gives "".
		/// </summary>
		public static string Bytes2HexString(byte[] HexBytes)
		{
			string HexString = "";

			for (int index = 0; index < HexBytes.Length; index++)
			{
				HexString += HexBytes[index].ToString("X2") + " ";
			}

			return HexString;
		}

		/// <summary>
		/// Big-endian read matching UInt16ToBytes. This method, BytesToUInt32 and BytesToUInt64
		/// need 2, 4 or 8 bytes from Offset, or the indexing throws.
		/// </summary>
		public static UInt16 BytesToUInt16(byte[] ByteArray, int Offset)
		{
			return (UInt16)((ByteArray[Offset] << 8) | ByteArray[Offset + 1]);
		}

		public static UInt32 BytesToUInt32(byte[] ByteArray, int Offset)
		{
			return (UInt32)((ByteArray[Offset] << 24) | (ByteArray[Offset + 1] << 16) | (ByteArray[Offset + 2] << 8) | (ByteArray[Offset + 3]));
		}

		public static UInt64 BytesToUInt64(byte[] ByteArray, int Offset)
		{
			// Each byte is widened to UInt64 before shifting, so shifts of 32 bits and more keep
			// their bits.
			return ((UInt64)ByteArray[Offset] << 56) | ((UInt64)ByteArray[Offset + 1] << 48) | ((UInt64)ByteArray[Offset + 2] << 40) | ((UInt64)ByteArray[Offset + 3] << 32) | ((UInt64)ByteArray[Offset + 4] << 24) | ((UInt64)ByteArray[Offset + 5] << 16) | ((UInt64)ByteArray[Offset + 6] << 8) | (UInt64)ByteArray[Offset + 7];
		}

		/// <summary>
		/// Keeps only printable ASCII, 0x20 (space) to 0x7E, and drops control and high bytes
		/// instead of replacing them. The result can therefore be shorter than the buffer.
		/// </summary>
		public static string GetASCII(byte[] DataBuffer)
		{
			string ASCIIString = "";

			for (int Index = 0; Index < DataBuffer.Length; Index++)
			{
				if (DataBuffer[Index] >= 0x20 && DataBuffer[Index] <= 0x7E)
				{
					ASCIIString += ((char)DataBuffer[Index]).ToString();
				}
			}

			return ASCIIString;
		}

		#endregion Byte Conversions

		#region Time Functions

		// Endian is 4 byte Big Endian
		// Bit Offsets are from LSB to MSB
		// Bit Counts Years 0-63, Month 0-15, Day 0-31, Hour 0-31, Minute 0-63, Seconds 0-63
		public static DateTime GetTime(byte[] Bytes, int Offset)
		{
			// Reads four bytes big-endian. An all-zero value gives Const.DefaultDate instead of a
			// decoded time.
			long Date = BytesToUInt32(Bytes, Offset);
			if (Date == 0)
			{
				return Const.DefaultDate;
			}

			// The year offset from 2000 sits in the top 6 bits from bit 26, then month in 4 bits
			// from 22, day in 5 from 17, hour in 5 from 12, minute in 6 from 6, and seconds in 6
			// from 0. A field the DateTime constructor rejects, such as month 0 or 13 or hour 24
			// or above, makes it throw ArgumentOutOfRangeException.
			int Year = (int)((Date >> 26) + 2000);
			int Month = (int)((Date >> 22) & 0x0F);
			int Day = (int)((Date >> 17) & 0x1F);
			int Hour = (int)((Date >> 12) & 0x1F);
			int Minute = (int)((Date >> 6) & 0x3F);
			int Seconds = (int)(Date & 0x3F);

			return new DateTime(Year, Month, Day, Hour, Minute, Seconds);
		}

		/// <summary>
		/// The time now in the home time zone chosen in Settings, as the data log's home time.
		/// </summary>
		public static DateTime GetHomeTime()
		{
			// Converts from UtcNow, so the result does not depend on the phone's own zone.
			// TimeZoneIndex must be a valid index into AppData.TimeZones.
			return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, AppData.TimeZones[AppData.Storage.Data.TimeZoneIndex].Info);
		}

		public static long TimeDiff(long PrevTime)
		{
			// PrevTime must come from local DateTime.Now ticks; UtcNow ticks would shift the
			// result by the zone offset. The result is in milliseconds, truncated toward zero.
			return (DateTime.Now.Ticks - PrevTime) / TimeSpan.TicksPerMillisecond;
		}

		public static long UtcTimeDiff(long PrevTime)
		{
			// Counterpart of TimeDiff for a PrevTime taken from DateTime.UtcNow.Ticks.
			return (DateTime.UtcNow.Ticks - PrevTime) / TimeSpan.TicksPerMillisecond;
		}

		#endregion Time Functions

		#region CAN Message Conversions

		public static bool IsHexFF16(byte[] Bytes)
		{
			return IsHexFF(Bytes, 0, 2);
		}

		public static bool IsHexFF16(byte[] Bytes, int Offset)
		{
			return IsHexFF(Bytes, Offset, 2);
		}

		public static bool IsHexFF32(byte[] Bytes)
		{
			return IsHexFF(Bytes, 0, 4);
		}

		public static bool IsHexFF32(byte[] Bytes, int Offset)
		{
			return IsHexFF(Bytes, Offset, 4);
		}

		/// <summary>
		/// A field that runs past the array end returns true, the same answer as a field filled
		/// with 0xFF.
		/// </summary>
		private static bool IsHexFF(byte[] Bytes, int Offset, int Length)
		{
			if (Offset + Length > Bytes.Length)
			{
				return true;
			}

			for (int Index = Offset; Index < Offset + Length; Index++)
			{
				if (Bytes[Index] != 0xFF)
				{
					return false;
				}
			}
			return true;
		}

		public static UInt16 CAN2Int16(byte[] Bytes)
		{
			return CAN2Int16(Bytes, 0);
		}

		public static UInt16 CAN2Int16(byte[] Bytes, int Offset)
		{
			// Little-endian, low byte first: {0x34, 0x12} gives 0x1234. There is no length check
			// here, so a buffer shorter than Offset + 2 throws IndexOutOfRangeException, unlike
			// CAN2Int32.
			return (UInt16)(Bytes[Offset + 1] << 8 | Bytes[Offset]);
		}

		public static UInt32 CAN2Int32(byte[] Bytes)
		{
			return CAN2Int32(Bytes, 0);
		}

		public static UInt32 CAN2Int32(byte[] Bytes, int Offset)
		{
			// A buffer too short for four bytes from Offset returns 0 instead of throwing.
			// Otherwise the low byte comes first: {0x78,0x56,0x34,0x12} gives 0x12345678.
			if (Offset + 4 > Bytes.Length)
			{
				return 0;
			}
			return (UInt32)(Bytes[Offset + 3] << 24 | Bytes[Offset + 2] << 16 | Bytes[Offset + 1] << 8 | Bytes[Offset]);
		}

		public static bool CAN2Bool(byte ByteData)
		{
			// Only exactly 1 is true; 0, 2 and 0xFF are all false.
			return (ByteData == 1);
		}

		public static byte Bool2CAN(bool BoolValue)
		{
			return (byte)(BoolValue ? 1 : 0);
		}

		public static string CAN2String(byte[] DataBytes)
		{
			return CAN2String(DataBytes, DataBytes.Length);
		}

		/// <summary>
		/// Applies the same printable filter as GetASCII over the first DataLength bytes, then
		/// drops one trailing "*": "VIN*" gives "VIN", and "A**" gives "A*".
		/// </summary>
		public static string CAN2String(byte[] DataBytes, int DataLength)
		{
			string S = "";
			for (int Index = 0; Index < DataLength; Index++)
			{
				if (DataBytes[Index] >= 0x20 && DataBytes[Index] <= 0x7E)
				{
					S += ((char)DataBytes[Index]).ToString();
				}
			}
			if (S.EndsWith("*"))
			{
				S = S.Substring(0, S.Length - 1);
			}
			return S;
		}

		// The other version's names for the CAN conversions above: J1587/J1939 fields are
		// little-endian, and the Int16/Int32 forms are signed.
		public static Int16 CANToInt16(byte[] Bytes)
		{
			// Reinterprets the unsigned bits as signed: 0xFFFE comes back as -2.
			return (Int16)CAN2Int16(Bytes);
		}

		public static Int32 CANToInt32(byte[] Bytes)
		{
			// Reinterprets the bits the same way: 0xFFFFFFFF gives -1, and a short buffer still
			// gives 0.
			return (Int32)CAN2Int32(Bytes);
		}

		public static string CANToString(byte[] DataBytes)
		{
			return CAN2String(DataBytes);
		}

		public static string CANToString(byte[] DataBytes, int Offset, int DataLength)
		{
			// Skip and Take clip to the array, so a range past the end yields fewer bytes rather
			// than an exception.
			return CAN2String(DataBytes.Skip(Offset).Take(DataLength).ToArray());
		}

		/// <summary>
		/// OBD2 mode 1 values are big-endian: A * 256 + B.
		/// </summary>
		public static UInt16 OBDToInt16(byte[] Bytes, int Offset)
		{
			// High byte first, unlike CAN2Int16: {0x1A, 0xF8} gives 0x1AF8, which is 6904.
			return (UInt16)(Bytes[Offset] << 8 | Bytes[Offset + 1]);
		}

		/// <summary>
		/// Hex digits from Offset on, each byte followed by a space when Spaced.
		/// </summary>
		public static string BytesToHexString(byte[] HexBytes, bool Spaced, int Offset = 0)
		{
			// Bytes before Offset are skipped. Without Spaced, every space is removed, including
			// the trailing one from Bytes2HexString: {0x0A,0xFF} gives "0AFF".
			string HexString = Bytes2HexString(HexBytes.Skip(Offset).ToArray());
			return Spaced ? HexString : HexString.Replace(" ", "");
		}

		public static byte[] BytesToUTF8(byte[] ByteContent)
		{
			return BytesToUTF8(ByteContent, ByteContent.Length);
		}

		public static byte[] BytesToUTF8(byte[] ByteContent, int ContentLength)
		{
			// Treats each of the first ContentLength bytes as the character with that code (0–255)
			// and encodes the result as UTF-8. Bytes above 0x7F therefore grow to two bytes: 0xE9
			// becomes C3 A9.
			char[] CharContent = new char[ContentLength];
			for (int index = 0; index < CharContent.Length; index++)
			{
				CharContent[index] = Convert.ToChar(ByteContent[index]);
			}
			return Encoding.UTF8.GetBytes(CharContent);
		}

		public static byte[] UTF8ToBytes(byte[] UTF8Content)
		{
			// Reverses BytesToUTF8 by decoding the UTF-8 and storing each character's code as one
			// byte. A character above 255 makes Convert.ToByte throw OverflowException.
			char[] CharContent = Encoding.UTF8.GetString(UTF8Content).ToCharArray();
			byte[] ByteContent = new byte[CharContent.Length];
			for (int index = 0; index < CharContent.Length; index++)
			{
				ByteContent[index] = Convert.ToByte(CharContent[index]);
			}
			return ByteContent;
		}

		#endregion CAN Message Conversions

		#region Number Formatting

		public static float CelciusToFarenheit(float Temp)
		{
			// Any input below zero returns -1 without conversion. Otherwise 100 gives 212.
			if (Temp < 0)
			{
				return -1;
			}

			// F = 9/5 * C + 32
			return Temp * 1.8f + 32;
		}

		public static float FarenheitToCelcius(float Temp)
		{
			// The same below-zero rule applies to the Fahrenheit input; 212 gives 100.
			if (Temp < 0)
			{
				return -1;
			}

			// C = 5/9 * (F - 32)
			return (Temp - 32) / 1.8f;
		}

		public static float Round(double Value, int Precision)
		{
			// Narrows to float before rounding, so digits past float precision are lost first.
			return Round((float)Value, Precision);
		}

		public static int Round(float Value)
		{
			// Rounds to whole units, then casts the float to int.
			return (int)Round(Value, 0);
		}

		public static float Round(float Value, int Precision)
		{
			// Scales to one digit past the wanted precision and rounds on that digit. At precision
			// 2, 2.346 gives R 2346 and Remainder 6, R becomes 2356, and (2356 - 6) / 1000 = 2.35.
			// Likewise 2.344 gives (2344 - 4) / 1000 = 2.34. Any fraction of R below that digit
			// sits in Remainder and is removed with it.
			float Factor = (float)Math.Pow(10, (Precision + 1));
			float R = Value * (int)Factor;
			float Remainder = R % 10;

			if (Remainder >= 5)
			{
				R += 10;
			}

			return ((R - Remainder) / Factor);
		}

		public static string FormatEnum(Enum Value)
		{
			// Returns the enum's name text; a value with no name gives its number.
			return Convert.ToString(Value);
		}

		public static string FormatDate(Int64 Time)
		{
			return FormatDate(Time, "M-dd h:mm tt");
		}

		public static string FormatDate(Int64 Time, string Format)
		{
			// Time is in ticks, and zero or less gives "NA". The new DateTime has Unspecified
			// kind, which ToLocalTime treats as UTC, so the ticks passed in are read as UTC. The
			// text is lower-cased, so an AM/PM marker comes out as "am" or "pm".
			if (Time <= 0)
			{
				return "NA";
			}
			DateTime Date = new DateTime(Time);
			Date = Date.ToLocalTime();
			return Date.ToString(Format).ToLower();
		}

		public static string FormatNumber(int Number)
		{
			// Negative numbers give "NA". Other numbers get the current culture's group
			// separators: 12345 gives "12,345" in English cultures.
			if (Number < 0)
			{
				return "NA";
			}
			return Number.ToString("N0");
		}

		public static string FormatNumber(float Number)
		{
			return FormatNumber(Number, 0);
		}

		public static string FormatNumber(float Number, int Decimals)
		{
			// Rounds with Round, then formats with exactly Decimals places and separators. So
			// 1234.567 with 1 gives 1234.6, shown as "1,234.6" in English cultures, while -0.5
			// gives "NA".
			if (Number < 0)
			{
				return "NA";
			}
			return Round(Number, Decimals).ToString("N" + Decimals);
		}

		/// <summary>
		/// As FormatNumber(Number, Decimals); AllowNegative shows a negative number (a signal in
		/// dBm, a temperature below zero) instead of NA.
		/// </summary>
		public static string FormatNumber(float Number, int Decimals, bool AllowNegative)
		{
			// A negative value skips the NA check but still goes through Round and the same
			// format.
			if (AllowNegative && Number < 0)
			{
				return Round(Number, Decimals).ToString("N" + Decimals);
			}
			return FormatNumber(Number, Decimals);
		}

		public static string FormatDuration(long Duration)
		{
			if (Duration < 0)
			{
				return "NA";
			}
			// Duration is in ticks; only whole seconds are passed on.
			return FormatDurationSeconds(Duration / TimeSpan.TicksPerSecond);
		}

		public static string FormatDurationSeconds(long Time)
		{
			if (Time < 0)
			{
				return "NA";
			}

			// Seconds here ends up holding the minutes within the hour, so the text is hours and
			// minutes. For 3725 seconds: 62 minutes, Seconds = 62 % 60 = 2, Time = 1, giving
			// "1:02". Leftover seconds are dropped, and hours are not wrapped at 24.
			Time = Time / 60;
			long Seconds = Time % 60;
			Time = Time / 60;
			return Time + ":" + Seconds.ToString("00");
		}

		#endregion Number Formatting

		#region File Functions

		public static byte CalcChecksum(byte[] Buffer)
		{
			return CalcChecksum(Buffer, 0);
		}

		public static byte CalcChecksum(byte[] Buffer, int Offset)
		{
			return CalcChecksum(Buffer, Offset, Buffer.Length - Offset);
		}

		public static byte CalcChecksum(byte[] Buffer, int Offset, int BufferLength)
		{
			// Adds the bytes in 8 bits with end-around carry, a ones' complement sum, and returns
			// its complement. Example: 0xF0 then 0x20 sums to 0x110, which wraps to 0x10 and
			// becomes 0x11; the result is ~0x11 = 0xEE. An empty range returns 0xFF.
			byte LastCount = 0;
			byte LastSum = 0;
			byte MSCAN = 0;

			// BufferLength counts bytes from Offset, so Offset + BufferLength must not pass the
			// array end. The two-argument overload passes the length remaining after the offset.
			for (int Index = Offset; Index < BufferLength + Offset; Index++)
			{
				LastCount = (byte)(LastSum + Buffer[Index]);
				// The right side is computed as int, so the comparison fails only when the byte
				// addition wrapped past 0xFF.
				if (LastCount == LastSum + Buffer[Index])
				{
					LastSum = LastCount;
				}
				else
				{
					LastSum = (byte)(LastCount + 1);
				}
			}

			MSCAN = (byte)(~LastSum & 0xFF);
			return MSCAN;
		}

		public static SqlConnection OpenDatabase()
		{
			// Returns null without trying when either network flag is off. Otherwise it tries
			// DBConnectionString and, on any exception, DBConnectionStringAlt. When both fail,
			// IsDBAvailable is set false, so later calls return null at once until that flag is
			// set again; both errors also go through SendNotification.
			SqlConnection Connection = null;

			try
			{
				if (AppData.Network.IsAvailable == false || AppData.Network.IsDBAvailable == false)
				{
					return null;
				}
				Connection = new SqlConnection(AppBase.DBConnectionString);
				Connection.Open();
			}
			catch (Exception Ex)
			{
				try
				{
					Connection = new SqlConnection(AppBase.DBConnectionStringAlt);
					Connection.Open();
				}
				catch (Exception Ex1)
				{
					AppData.Network.IsDBAvailable = false;
					Helper.SendNotification("OpenDatabase - with normal Connection String.", Ex);
					Helper.SendNotification("OpenDatabase - with alternate Connection String.", Ex1);
					return null;
				}
			}
			return Connection;
		}

		public static bool GetCurrentVersions(AppData.Applications Application)
		{
			// Reads the first row of the GetCurrentVersions procedure. Columns 0 and 1 go into
			// Adapter.CFWVersion and columns 2 and 3 into AppData.CurrentSWVersion, each as a
			// byte. An empty result still returns true with the stored versions unchanged. False
			// means no connection or an exception, which is swallowed after closing the reader and
			// connection.
			SqlConnection Connection = null;
			SqlDataReader DataReader = null;

			try
			{
				Connection = OpenDatabase();
				if (Connection == null)
				{
					return false;
				}

				SqlCommand Command = new SqlCommand("GetCurrentVersions", Connection);
				Command.CommandType = CommandType.StoredProcedure;
				Command.Parameters.Clear();
				Command.Parameters.Add("@Application", SqlDbType.TinyInt).Value = Application;

				DataReader = Command.ExecuteReader();
				if (DataReader.HasRows)
				{
					DataReader.Read();
					Adapter.CFWVersion[0] = DataReader.GetByte(0);
					Adapter.CFWVersion[1] = DataReader.GetByte(1);
					AppData.CurrentSWVersion[0] = DataReader.GetByte(2);
					AppData.CurrentSWVersion[1] = DataReader.GetByte(3);
				}
				DataReader.Close();
				Command.Dispose();
				Connection.Close();
				return true;
			}
			catch (Exception)
			{
				if (DataReader != null)
				{
					DataReader.Close();
				}
				if (Connection != null)
				{
					Connection.Close();
				}
				return false;
			}
		}

		public static bool ClearRemoteData()
		{
			// Runs ClearClientPidData, then ClearServerPidData, for Adapter.iSerialNumber on one
			// connection. It returns false only when no connection opens. Any database error
			// closes the connection and is thrown on, so callers must catch it.
			SqlConnection Connection = null;

			try
			{
				Connection = OpenDatabase();
				if (Connection == null)
				{
					return false;
				}

				SqlCommand Command = new SqlCommand("ClearClientPidData", Connection);
				Command.CommandType = CommandType.StoredProcedure;
				Command.Parameters.Clear();
				Command.Parameters.Add("@SerialNo", SqlDbType.BigInt).Value = Adapter.iSerialNumber;
				Command.ExecuteNonQuery();

				Command = new SqlCommand("ClearServerPidData", Connection);
				Command.CommandType = CommandType.StoredProcedure;
				Command.Parameters.Clear();
				Command.Parameters.Add("@SerialNo", SqlDbType.BigInt).Value = Adapter.iSerialNumber;
				Command.ExecuteReader();

				Command.Dispose();
				Connection.Close();
				return true;
			}
			catch (Exception Ex)
			{
				if (Connection != null)
				{
					Connection.Close();
				}
				throw Ex;
			}
		}

		public static bool IsValidSerialNo()
		{
			// If Serial Number is empty, this is probably blank phone so request new serial no.
			if (Adapter.iSerialNumber == 0)
			{
				Adapter.CreateSerialNo(Adapter.BuildLocation);
				if (Adapter.BuildLocation == Adapter.BuildLocations.Device)
				{
					SendNotification("Adapter Serial Number is missing. New Serial Number is " + Adapter.SerialNumber);
				}
				return false;
			}

			if (!Adapter.IsValidSerialNo)
			{
				// Read before CreateSerialNo so the message can still show the rejected number
				// after it is replaced.
				string InvalidSerial = Adapter.SerialNumber;
				Adapter.CreateSerialNo(Adapter.BuildLocation);
				if (Adapter.BuildLocation == Adapter.BuildLocations.Device)
				{
					SendNotification("Adapter Serial Number " + InvalidSerial + " is invalid. New Serial Number is " + Adapter.SerialNumber);
				}
				return false;
			}

			return true;
		}

		public static void GetBuildDate()
		{
			// Reads the first line of the embedded BuildDate.txt and parses it with the current
			// culture. A missing resource, an empty file or unparsable text leaves
			// Const.DefaultDate.
			try
			{
				StreamReader Reader = GetAppFileStream("BuildDate.txt");
				string TimeString = Reader.ReadLine();
				Reader.Close();
				AppData.BuildDate = DateTime.Parse(TimeString);
			}
			catch
			{
				AppData.BuildDate = Const.DefaultDate;
			}
		}

		public static void SaveSniffData()
		{
			// Writes every line with CRLF into AppPath/SniffData, in a file named for the current
			// UTC minute (yyyyMMdd-HHmm.csv), then empties Adapter.SniffData. The write appends,
			// so two saves within the same minute end up in one file.
			string Data = "";

			foreach (string S in Adapter.SniffData)
			{
				Data += S + "\r\n";
			}

			WriteFile(Path.Combine(AppData.AppPath, "SniffData"), DateTime.UtcNow.ToString("yyyyMMdd-HHmm") + ".csv", Data, false);
			Adapter.SniffData.Clear();
		}

		public static StreamReader GetAppFileStream(string FilePath)
		{
			// The caller owns the returned reader and must close it.
			return new StreamReader(GetEmbeddedResourceStream(FilePath));
		}

		public static bool FileExists(string DirectoryPath, string FileName)
		{
			return System.IO.File.Exists(Path.Combine(DirectoryPath, FileName));
		}

		public static string ReadFile(string DirectoryPath, string FileName)
		{
			// A missing file gives "" rather than an exception.
			string FilePath = Path.Combine(DirectoryPath, FileName);

			if (System.IO.File.Exists(FilePath))
			{
				return System.IO.File.ReadAllText(FilePath);
			}
			return "";
		}

		public static byte[] ReadFileBytes(string DirectoryPath, string FileName)
		{
			// A missing file gives null, unlike ReadFile's "".
			string FilePath = Path.Combine(DirectoryPath, FileName);

			if (System.IO.File.Exists(FilePath))
			{
				return System.IO.File.ReadAllBytes(FilePath);
			}
			return null;
		}

		public static Stream GetInputStream(string DirectoryPath, string FileName)
		{
			// A missing file gives null. An existing one opens with read/write access and no
			// sharing, so other opens of it fail until this stream is disposed.
			string FilePath = Path.Combine(DirectoryPath, FileName);
			if (!System.IO.File.Exists(FilePath))
			{
				return null;
			}
			return System.IO.File.Open(FilePath, FileMode.Open);
		}

		public static Stream GetOutputStream(string DirectoryPath, string FileName)
		{
			return GetOutputStream(DirectoryPath, FileName, false);
		}

		public static Stream GetOutputStream(string DirectoryPath, string FileName, bool Open)
		{
			// Open true keeps an existing file and moves to its end for appending. Open false
			// deletes any file of that name first, which lets FileMode.CreateNew succeed.
			// FileShare.Read lets others read while the file is written.
			string FilePath = GetOutputFilePath(DirectoryPath, FileName, !Open);
			if (Open)
			{
				FileStream Stream = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
				Stream.Position = Stream.Length;
				return Stream;
			}

			return new FileStream(FilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read);
		}

		public static string GetOutputFilePath(string DirectoryPath, string FileName)
		{
			return GetOutputFilePath(DirectoryPath, FileName, true);
		}

		public static string GetOutputFilePath(string DirectoryPath, string FileName, bool DeleteFile)
		{
			// Creates the folder when missing. DeleteFile removes any file already at the path,
			// and the combined path is returned either way.
			if (!Directory.Exists(DirectoryPath))
			{
				Directory.CreateDirectory(DirectoryPath);
			}

			string FilePath = Path.Combine(DirectoryPath, FileName);
			if (System.IO.File.Exists(FilePath) & DeleteFile)
			{
				System.IO.File.Delete(FilePath);
			}
			return FilePath;
		}

		public static string[] GetFileNames(string DirectoryPath)
		{
			// Strips the folder by removing DirectoryPath and every "/" from each full path. A
			// missing folder gives an empty array.
			if (!Directory.Exists(DirectoryPath))
			{
				return new string[0];
			}

			string[] FileNames = Directory.GetFiles(DirectoryPath);
			for (int Index = 0; Index < FileNames.Length; Index++)
			{
				FileNames[Index] = FileNames[Index].Replace(DirectoryPath, "").Replace("/", "");
			}

			return FileNames;
		}

		public static void WriteFile(string DirectoryPath, string FileName, string FileText)
		{
			WriteFile(DirectoryPath, FileName, FileText, true);
		}

		public static void WriteFile(string DirectoryPath, string FileName, string FileText, bool DeleteFile)
		{
			// The writer always appends, so DeleteFile true means replace and false means add to
			// the end. The three-argument overload replaces.
			StreamWriter Writer = new StreamWriter(GetOutputFilePath(DirectoryPath, FileName, DeleteFile), true);
			Writer.Write(FileText);
			Writer.Close();
		}

		public static void DeleteDirectory(string DirectoryPath)
		{
			// Removes the folder with everything in it; a missing folder is not an error.
			if (Directory.Exists(DirectoryPath))
			{
				Directory.Delete(DirectoryPath, true);
			}
		}

		public static void DeleteFile(string DirectoryPath, string FileName)
		{
			// A missing file is skipped; other IO errors reach the caller.
			string FilePath = Path.Combine(DirectoryPath, FileName);
			if (System.IO.File.Exists(FilePath))
			{
				System.IO.File.Delete(FilePath);
			}
		}

		/// <summary>
		/// False when the file is there but cannot be deleted; LogError writes why to the event log.
		/// </summary>
		public static bool DeleteFile(string DirectoryPath, string FileName, bool LogError)
		{
			// Any exception from the delete is caught, such as a locked file or denied access.
			try
			{
				DeleteFile(DirectoryPath, FileName);
				return true;
			}
			catch (Exception ex)
			{
				if (LogError)
					LogMessage("DeleteFile " + FileName, ex);
				return false;
			}
		}

		public static System.Threading.Tasks.Task SleepAsync(int Milliseconds)
		{
			// Waits without blocking the thread, unlike Sleep, which blocks.
			return System.Threading.Tasks.Task.Delay(Milliseconds);
		}

		/// <summary>
		/// Starts a timer made with its callback: after Interval ms, then every Interval ms unless
		/// IsOneShot.
		/// </summary>
		public static void StartTimer(ref System.Threading.Timer Timer, int Interval, bool IsOneShot = false)
		{
			StartTimer(ref Timer, Interval, Interval, IsOneShot);
		}

		public static void StartTimer(ref System.Threading.Timer Timer, int DueTime, int Period, bool IsOneShot = false)
		{
			// A null timer is ignored. IsOneShot sets the period to Infinite, so the callback runs
			// once after DueTime.
			Timer?.Change(DueTime, IsOneShot ? System.Threading.Timeout.Infinite : Period);
		}

		/// <summary>
		/// Stops the timer; Dispose also releases it and clears the reference.
		/// </summary>
		public static void StopTimer(ref System.Threading.Timer Timer, bool Dispose = false)
		{
			if (Timer == null)
				return;
			// Setting both times to Infinite stops further callbacks while leaving the timer
			// usable by StartTimer.
			Timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
			if (Dispose)
			{
				Timer.Dispose();
				// Clearing through ref makes later Start and Stop calls see null and do nothing.
				Timer = null;
			}
		}

		/// <summary>
		/// The text of a file that comes with the app (an embedded resource).
		/// </summary>
		public static string GetAppFile(string FileName)
		{
			using (StreamReader Reader = GetAppFileStream(FileName))
			{
				return Reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Copies a file of the folder under a new name, replacing one of that name; false when the
		/// file is not there.
		/// </summary>
		public static bool CopyFile(string DirectoryPath, string FileName, string NewFileName)
		{
			if (!FileExists(DirectoryPath, FileName))
			{
				return false;
			}
			File.Copy(Path.Combine(DirectoryPath, FileName), Path.Combine(DirectoryPath, NewFileName), true);
			return true;
		}

		public static Stream GetEmbeddedResourceStream(string resourceFileName)
		{
			// Searches the manifest resources of the assembly whose code called this method,
			// matching the end of the name and ignoring case: "Date.txt" matches any resource
			// whose name ends that way. No match, or more than one, throws, so the suffix must be
			// unique.
			Assembly assembly = Assembly.GetCallingAssembly();
			var resourceNames = Assembly.GetCallingAssembly().GetManifestResourceNames().Where(x => x.EndsWith(resourceFileName, StringComparison.CurrentCultureIgnoreCase)).ToArray();

			if (!resourceNames.Any())
			{
				throw new Exception(string.Format("Resource ending with {0} not found.", resourceFileName));
			}
			if (resourceNames.Count() > 1)
			{
				throw new Exception(string.Format("Multiple resources ending with {0} found: {1}{2}", resourceFileName, Environment.NewLine, string.Join(Environment.NewLine, resourceNames)));
			}

			return assembly.GetManifestResourceStream(resourceNames.Single());
		}
		#endregion File Functions

		#region Exception and Message Functions

		public static void OpenEventLog()
		{
			EventLog.Open();
		}

		public static void OpenEventLog(string Source)
		{
			// Opens the log named "FennoVan" whatever Source is. Source and MachineName are set
			// afterwards, and the machine name is read from AppData.Device.
			EventLog.Open("FennoVan");
			EventLog.Source = Source;
			EventLog.MachineName = AppData.Device.MachineName;
		}

		public static void LogMessage(string Message, Exception ex)
		{
			// Builds the exception text, appends the GetUserMessage details and writes an
			// Information entry. Every failure is swallowed, so logging never throws into callers.
			try
			{
				string ExMessage = "";
				if (ex != null)
				{
					ExMessage = GetExceptionMessage(ExMessage, ex);
				}

				Message = GetUserMessage(Message, ExMessage);
				LogMessage(Message, EventLog.EntryTypes.Information);
			}
			catch { }
		}

		public static void LogMessage(string Message)
		{
			try
			{
				LogMessage(Message, EventLog.EntryTypes.Information);
			}
			catch { }
		}

		public static void LogMessage(string Message, EventLog.EntryTypes EntryType)
		{
			try
			{
				EventLog.Write(Message, EntryType);
			}
			catch { }
		}

		public static void LogException(string Message)
		{
			LogException(Message, "");
		}

		public static void LogException(string Message, Exception ex)
		{
			// A null exception logs only the message and the details block.
			string ExMessage = "";
			if (ex != null)
			{
				ExMessage = GetExceptionMessage(ExMessage, ex);
			}
			LogException(Message, ExMessage);
		}

		public static void LogException(string Message, string ExMessage)
		{
			// Writes the report to Exception.txt in AppPath, replacing any earlier one, then
			// writes an Error entry. The steps sit in separate try blocks, so a failed file write
			// still reaches the event log. Nothing goes to the file while AppPath is "".
			try
			{
				Message = GetUserMessage(Message, ExMessage);

				if (AppData.AppPath != "")
				{
					WriteFile(AppData.AppPath, "Exception.txt", Message);
				}
			}
			catch { }

			try
			{
				LogMessage(Message, EventLog.EntryTypes.Error);
			}
			catch { }
		}

		public static string GetCurrentDates()
		{
			// Includes both local and UTC times to the millisecond, so a report shows both.
			return "" + DateTime.Now.ToString("M/d/yyyy HH:mm:ss.fff") + " (Local), " + DateTime.UtcNow.ToString("M/d/yyyy HH:mm:ss.fff") + " (UTC)";
		}

		public static string GetUserMessage()
		{
			// GPS listening runs from here until the GPS section has read GPSData. The sections
			// are joined in order with blank lines: rule, log time, GPS, owner, adapter, device
			// and app.
			if (AppData.GPS != null)
			{
				AppData.GPS.StartListening();
			}

			string DashLine = "------------------------------------------------------------------------------";
			string LogDate = "Log Date: " + GetCurrentDates();

			string AdapterInfo = "Adapter Information:" +
				"\r\nHW Version:\t" + Adapter.HardwareVersion +
				"\r\nFW Version:\t" + Adapter.FirmwareVersion +
				"\r\nBuild Date:\t" + Adapter.BuildDate.ToShortDateString() +
				"\r\nSerial No:\t" + Adapter.SerialNumber;

			string OwnerInfo = "";
			// The owner section needs an Owner and either a name or an email. Each of those
			// appears only when non-empty, and the email comes from Storage, not from Owner.
			if (AppData.Owner == null)
			{
				OwnerInfo = "No Owner Information";
			}
			else if (AppData.Owner.Name == "" && AppData.Storage.Data.EmailAddress == "")
			{
				OwnerInfo = "No Owner Information";
			}
			else
			{
				OwnerInfo = "Owner Information:";

				if (AppData.Owner.Name != "")
				{
					OwnerInfo += "\r\nName:\t\t" + AppData.Owner.Name;
				}
				if (AppData.Storage.Data.EmailAddress != "")
				{
					OwnerInfo += "\r\nEmail:\t\t" + AppData.Storage.Data.EmailAddress;
				}
			}

			string DeviceInfo = "";
			if (AppData.Device == null)
			{
				DeviceInfo = "No Device Information";
			}
			else
			{
				DeviceInfo = "Device Information:" +
					"\r\nType:\t\t" + AppData.Device.Type +
					"\r\nMake:\t\t" + AppData.Device.Make +
					"\r\nModel:\t\t" + AppData.Device.Model +
					"\r\nVersion:\t" + AppData.Device.Version;
			}

			string AppInfo =
				"Application Information:" +
				"\r\nApp Version:\t" + AppData.Version +
				"\r\nBuild Date:\t" + AppData.BuildDate.ToString("G") +
                "\r\nIgnore CAN:\t" + CANData.IgnoreCAN +
                "\r\nIgnore J1708:\t" + J1587.IgnoreJ1708 +
				"\r\nTruck VIN:\t" + Truck.VIN;

			string GPSInfo = "";
			// A latitude of exactly 0 counts as no position. Otherwise a map link is built from
			// the latitude and longitude strings.
			if (GPSData.Latitude == 0)
			{
				GPSInfo = "No GPS Data";
			}
			else
			{
				GPSInfo = "GPS location:\thttps://maps.google.com/maps?q=" + GPSData.LatitudeString + "," + GPSData.LongitudeString;
			}

			if (AppData.GPS != null)
			{
				AppData.GPS.StopListening();
			}

			return DashLine + "\r\n\r\n" + LogDate + "\r\n\r\n" + GPSInfo + "\r\n\r\n" + OwnerInfo + "\r\n\r\n" + AdapterInfo + "\r\n\r\n" + DeviceInfo + "\r\n\r\n" + AppInfo + "\r\n\r\n";
		}

		private static string GetUserMessage(string Message, string ExMessage)
		{
			// A null ExMessage is treated as "". The order is message, blank line, the exception
			// text and a blank line when present, then the details.
			if (ExMessage == null)
			{
				ExMessage = "";
			}

			Message = Message + "\r\n\r\n";
			if (ExMessage != "")
			{
				Message = Message + ExMessage + "\r\n\r\n";
			}
			Message += GetUserMessage();

			return Message;
		}

		public static string GetExceptionMessage(string Message, Exception ex)
		{
			// The first part covers the innermost exception where it was thrown. The method stack
			// comes from Environment.StackTrace, the stack at the moment this text is built rather
			// than the exception's own.
			string InnerEx = "Exception Stack Trace:\r\n" + GetInnerExceptions(Message, ex);
			// Frames are split on the runtime's " \n  at " separator. Only frames in the FennoVan
			// namespace are kept, and the first one is skipped.
			string StackTrace = Environment.StackTrace.Replace(" \n  at ", "~");
			string[] StackInfo = StackTrace.Split('~');
			StackTrace = "Method Stack Trace:\r\n";
			bool FirstMethod = true;
			foreach (string S in StackInfo)
			{
				if (S.StartsWith("FennoVan"))
				{
					if (FirstMethod)
					{
						FirstMethod = false;
					}
					else
					{
						StackTrace += S + "\r\n";
					}
				}
			}
			Message = InnerEx + "\r\n\r\n" + StackTrace;
			return Message;
		}

		public static string GetInnerExceptions(string Message, Exception ex)
		{
			// Follows InnerException to the innermost exception and writes only that one: Message,
			// " (Source)" when a source exists, "-", its message, CRLF and its stack trace. Outer
			// exceptions' messages are not included. A null exception returns Message unchanged.
			if (ex == null)
			{
				return Message;
			}
			else if (ex.InnerException != null)
			{
				return GetInnerExceptions(Message, ex.InnerException);
			}

			string Source = ex.Source;
			string exMessage = ex.Message;
			string StackTrace = ex.StackTrace;
			if (Source == null)
			{
				Source = "";
			}
			else
			{
				Source = " (" + Source + ")";
			}
			if (exMessage == null)
			{
				exMessage = "";
			}
			if (StackTrace == null)
			{
				StackTrace = "";
			}

			Message = Message + Source + "-" + exMessage + "\r\n";
			Message += StackTrace;
			return Message;
		}

		public static string RetrieveExceptionMessage()
		{
			string Message = "";

			try
			{
				Message = ReadFile(AppData.AppPath, "Exception.txt");
			}
			catch { }

			return Message;
		}

		public static void SendException()
		{
			// Logs and mails the stored report, then deletes Exception.txt whether or not it held
			// one.
			string Message = RetrieveExceptionMessage();
			if (Message != "")
			{
				LogMessage(Message);
				Email.SendMail("", AppData.Storage.Data.EmailAddress, AppData.Title + " Exception", Message);
			}
			DeleteFile(AppData.AppPath, "Exception.txt");
		}

		public static void SendNotification(string Message)
		{
			SendNotification(Message, "");
		}

		public static void SendNotification(string Message, Exception ex)
		{
			SendNotification(Message, GetExceptionMessage("", ex));
		}

		public static void SendNotification(string Message, string ExMessage)
		{
			// Logs the full message with details and mails it. The address passed is "" when
			// AppData.Owner is null, even if Storage holds one.
			Message = GetUserMessage(Message, ExMessage);
			LogMessage(Message);
			string EmailAddress = "";
			if (AppData.Owner != null)
			{
				EmailAddress = AppData.Storage.Data.EmailAddress;
			}
			Email.SendMail("", EmailAddress, AppData.Title + " Notification", Message);
		}

		#endregion Exception and Message Functions

		#region Web Functions

		public static XmlDocument GetWebResults(StringBuilder Url)
		{
			// XmlReader.Create treats the string as a URI and fetches it, and Load runs
			// synchronously on the calling thread. Errors reach the caller.
			XmlDocument XMLDoc = new XmlDocument();

			try
			{
				// The string is the URL of the results, which XmlReader.Create loads.
				XmlReader Reader = XmlReader.Create(Url.ToString());
				XMLDoc.Load(Reader);
			}
			catch (Exception Ex)
			{
				throw Ex;
			}

			return XMLDoc;
		}

		#endregion Web Functions

		#region Other version's helpers

		/// <summary>
		/// A whole number, as FormatNumber(Number, 0, AllowNegative).
		/// </summary>
		public static string FormatNumber(double Number, bool AllowNegative)
		{
			// Narrows to float first, so large doubles lose digits past float precision.
			return FormatNumber((float)Number, 0, AllowNegative);
		}

		/// <summary>
		/// A number as an entry shows it: up to Decimals decimals, no separators.
		/// </summary>
		public static string NumericToString(double Number, int Decimals)
		{
			// Math.Round rounds a midpoint to even. The "0.##"-style format drops trailing zeros
			// and uses no separators: 1234.5 with 2 gives "1234.5", and 3.14159 gives "3.14".
			return Math.Round(Number, Decimals).ToString("0." + new string('#', Decimals));
		}

		public static double RoundUp(double Number)
		{
			// Rounds toward positive infinity: 2.1 gives 3 and -1.5 gives -1.
			return Math.Ceiling(Number);
		}

		/// <summary>
		/// A size of a view that sizes itself (-1) kept as 0, the gauges' own mark for it.
		/// </summary>
		public static double AutoSizeToZero(double Size)
		{
			return Size < 0 ? 0 : Size;
		}

		public static double Remainder(double Number, double Divisor)
		{
			// The sign follows Number: -7 % 3 gives -1.
			return Number % Divisor;
		}

		/// <summary>
		/// The other version's further options (what to add to the message) have no counterpart
		/// here.
		/// </summary>
		public static string GetExceptionMessage(string Message, Exception ex, params bool[] Options)
		{
			return GetExceptionMessage(Message, ex);
		}

		public static bool FileExists(string FilePath)
		{
			// Splits the path, then recombines it inside FileExists.
			return FileExists(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath));
		}

		public static byte[] ReadFileBytes(string FilePath)
		{
			return ReadFileBytes(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath));
		}

		/// <summary>
		/// Writes the bytes as the file of the folder, which is made if missing; DeleteFile replaces
		/// a file of that name, otherwise the bytes are added to it.
		/// </summary>
		public static void WriteFileBytes(string DirectoryPath, string FileName, byte[] FileBytes, bool DeleteFile)
		{
			// FileMode.Append creates the file when missing and writes at its end. With DeleteFile
			// true, GetOutputFilePath has already removed the old file.
			using (FileStream Stream = new FileStream(GetOutputFilePath(DirectoryPath, FileName, DeleteFile), FileMode.Append))
			{
				Stream.Write(FileBytes, 0, FileBytes.Length);
			}
		}

		public static byte[] GetEmbeddedResourceBytes(string ResourceFileName)
		{
			// Called from here, GetEmbeddedResourceStream searches this class's own assembly,
			// since this method is its caller.
			using (Stream Resource = GetEmbeddedResourceStream(ResourceFileName))
			using (MemoryStream Bytes = new MemoryStream())
			{
				Resource.CopyTo(Bytes);
				return Bytes.ToArray();
			}
		}

		/// <summary>
		/// An image file of the app's folders, or of the app's own images by its name.
		/// </summary>
		public static Xamarin.Forms.ImageSource GetImageSource(string FilePath)
		{
			return Xamarin.Forms.ImageSource.FromFile(FilePath);
		}

		/// <summary>
		/// The file the user picks with the phone's file picker, read in: Cancel when none is
		/// picked, Error when it cannot be read. App.IsBrowsing is set while the picker is open.
		/// </summary>
		public static async System.Threading.Tasks.Task<App.FileDataContents> Browse()
		{
			App.FileDataContents FileData = new App.FileDataContents();
			// Set before awaiting the picker and cleared in finally, so it returns to false after
			// a pick, a cancel or an exception.
			App.IsBrowsing = true;
			try
			{
				Xamarin.Essentials.FileResult File = await Xamarin.Essentials.FilePicker.PickAsync();
				// A null result, with nothing picked, returns the FileDataContents as newly
				// constructed.
				if (File != null)
				{
					FileData = await ReadFileData(File);
				}
			}
			catch (Exception ex)
			{
				LogMessage("Helper Browse", ex);
				FileData.Status = App.FileDataStatus.Error;
			}
			finally
			{
				App.IsBrowsing = false;
			}
			return FileData;
		}

		private static async System.Threading.Tasks.Task<App.FileDataContents> ReadFileData(Xamarin.Essentials.FileResult File)
		{
			App.FileDataContents FileData = new App.FileDataContents();
			// Copies the whole file into memory. The extension is lower-cased and keeps its dot,
			// so ".CSV" gives ".csv". Status becomes Read only after every step has succeeded.
			using (Stream Input = await File.OpenReadAsync())
			using (MemoryStream Bytes = new MemoryStream())
			{
				await Input.CopyToAsync(Bytes);
				FileData.DataArray = Bytes.ToArray();
			}
			FileData.FileName = File.FileName;
			FileData.FileExt = Path.GetExtension(File.FileName).ToLower();
			FileData.Status = App.FileDataStatus.Read;
			return FileData;
		}

		/// <summary>
		/// As Browse, for the files the user picks; the first entry says Cancel or Error when none
		/// was read.
		/// </summary>
		public static async System.Threading.Tasks.Task<App.FileDataContents[]> BrowseMultiple()
		{
			// Starts as one fresh entry, so a cancel or an empty pick returns a one-element array.
			App.FileDataContents[] FilesData = { new App.FileDataContents() };
			App.IsBrowsing = true;
			try
			{
				var Files = await Xamarin.Essentials.FilePicker.PickMultipleAsync();
				if (Files != null && Files.Any())
				{
					// All files are read concurrently and the results keep the picked order. A
					// single failed read replaces the whole result with the one Error entry.
					FilesData = await System.Threading.Tasks.Task.WhenAll(Files.Select(ReadFileData));
				}
			}
			catch (Exception ex)
			{
				LogMessage("Helper BrowseMultiple", ex);
				FilesData = new App.FileDataContents[] { new App.FileDataContents { Status = App.FileDataStatus.Error } };
			}
			finally
			{
				App.IsBrowsing = false;
			}
			return FilesData;
		}

		/// <summary>
		/// As DeleteFile(DirectoryPath, FileName, LogError), for the file's full path.
		/// </summary>
		public static bool DeleteFile(string FilePath, bool LogError)
		{
			return DeleteFile(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath), LogError);
		}

		public static string ReadFile(string FilePath)
		{
			return ReadFile(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath));
		}

		/// <summary>
		/// As NumericToString(Number, Decimals); a negative number, an unset value unless
		/// AllowNegative, leaves the entry empty.
		/// </summary>
		public static string NumericToString(double Number, int Decimals, bool AllowNegative)
		{
			// With AllowNegative false, -1 gives "" while 0 still shows "0".
			return (AllowNegative || Number >= 0) ? NumericToString(Number, Decimals) : "";
		}

		public static string NumericToString(double Number, bool AllowNegative = false)
		{
			// Uses two decimals.
			return NumericToString(Number, 2, AllowNegative);
		}

		public static void Sleep(int Milliseconds)
		{
			// Blocks the calling thread for the whole wait.
			System.Threading.Thread.Sleep(Milliseconds);
		}

		/// <summary>
		/// A version as its parts joined by dots ("9.7.0").
		/// </summary>
		public static string GetVersion(int[] Version)
		{
			return string.Join(".", Version);
		}

		public static string GetPath(string DirectoryPath, string FileName)
		{
			return Path.Combine(DirectoryPath, FileName);
		}

		public enum GetFilesOrderBy { Name, DateDescending }

		/// <summary>
		/// The names of the folder's files with that extension, in that order; RemoveExt leaves
		/// the extension off.
		/// </summary>
		public static string[] GetFileNames(string DirectoryPath, string FileExt, bool RemoveExt, GetFilesOrderBy OrderBy)
		{
			if (!Directory.Exists(DirectoryPath))
			{
				return new string[0];
			}

			// FileExt must carry its dot, such as ".xml", as FileInfo.Extension does, and it
			// matches ignoring case. DateDescending puts the newest last-write time first; Name
			// sorts ordinally ignoring case.
			var Files = new DirectoryInfo(DirectoryPath).GetFiles().Where(File => File.Extension.Equals(FileExt, StringComparison.OrdinalIgnoreCase));
			Files = OrderBy == GetFilesOrderBy.DateDescending ? Files.OrderByDescending(File => File.LastWriteTimeUtc) : Files.OrderBy(File => File.Name, StringComparer.OrdinalIgnoreCase);
			return Files.Select(File => RemoveExt ? Path.GetFileNameWithoutExtension(File.Name) : File.Name).ToArray();
		}

		/// <summary>
		/// The settings file Name (under the app folder, without its extension) read as Data's
		/// type; null when it cannot be read, which LogError writes to the event log.
		/// </summary>
		public static object GetSerializedData(object Data, string Name, bool LogError)
		{
			try
			{
				// Data only supplies the type: a new object is returned, Data stays unchanged and
				// the caller casts the result. The path is AppPath plus Name plus
				// SettingsBaseAsync.FileExt.
				using (Stream Input = File.OpenRead(Path.Combine(AppData.AppPath, Name + SettingsBaseAsync.FileExt)))
				{
					return new System.Xml.Serialization.XmlSerializer(Data.GetType()).Deserialize(Input);
				}
			}
			catch (Exception ex)
			{
				if (LogError)
					LogMessage("GetSerializedData " + Name, ex);
				return null;
			}
		}

		public static string GetUserMessage(string Message)
		{
			return GetUserMessage(Message, "");
		}

		/// <summary>
		/// As CopyFile, into another folder (made if missing).
		/// </summary>
		public static bool CopyFile(string DirectoryPath, string FileName, string NewDirectoryPath, string NewFileName)
		{
			if (!FileExists(DirectoryPath, FileName))
			{
				return false;
			}
			// GetOutputFilePath creates the target folder when missing and deletes any file
			// already at the target before the copy.
			File.Copy(Path.Combine(DirectoryPath, FileName), GetOutputFilePath(NewDirectoryPath, NewFileName), true);
			return true;
		}

		#endregion Other version's helpers
	}
}
