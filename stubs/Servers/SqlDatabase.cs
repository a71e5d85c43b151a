// Stand-in for the vendor database behind its SQL Server: the stored procedures the app calls,
// run on in-memory tables (registrations, current versions per application, the server and
// client PID data queues per adapter serial number, and the dash library with its images, empty
// at start). The technician's side (Program's stdin commands, or tests) puts commands into the
// client queue and reads the server queue.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs.Servers
{
	public partial class SqlDatabase
	{
		public class Result
		{
			public string[] Columns;
			public Type[] Types;
			public List<object[]> Rows = new List<object[]>();
			public int ReturnStatus;
			public int RowsAffected;
		}

		public class PidData
		{
			public int SeqNo;
			public long SerialNo;
			public byte[] Data;
		}

		public class Dash
		{
			public Guid Id;
			public string Name, Notes, EmailAddress, DeviceType, DeviceMake, DeviceModel, DashData, ScreenshotExt;
			public byte[] Screenshot;
			public List<KeyValuePair<string, byte[]>> Images = new List<KeyValuePair<string, byte[]>>();
		}

		public List<Dictionary<string, object>> Registrations = new List<Dictionary<string, object>>();
		public Dictionary<byte, byte[]> CurrentVersions = new Dictionary<byte, byte[]>();
		public List<PidData> ServerPidData = new List<PidData>();
		public List<PidData> ClientPidData = new List<PidData>();
		public List<Dash> Dashes = new List<Dash>();	// newest first
		private int NextSeqNo = 1;
		private readonly object Lock = new object();

		public Result Execute(string Procedure, Dictionary<string, object> Parameters)
		{
			Procedure = Procedure.Replace("[", "").Replace("]", "");
			if (Procedure.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) Procedure = Procedure.Substring(4);
			Result Result = new Result();
			lock (Lock)
			{
				switch (Procedure.ToLowerInvariant())
				{
					case "registeruser216":
						Registrations.Add(new Dictionary<string, object>(Parameters, StringComparer.OrdinalIgnoreCase));
						Result.RowsAffected = 1;
						break;
					case "isregistered":
						long SerialNo = Convert.ToInt64(Parameters["SerialNo"]);
						string Email = (string)Parameters["EmailAddress"];
						int Count = Registrations.Count(r => Convert.ToInt64(r["SerialNo"]) == SerialNo && string.Equals(r["EmailAddress"] as string, Email, StringComparison.OrdinalIgnoreCase));
						SetColumns(Result, "Count", typeof(int));
						Result.Rows.Add(new object[] { Count });
						break;
					case "getcurrentversions":
						SetColumns(Result, "FirmwareVersion1", typeof(byte), "FirmwareVersion2", typeof(byte), "AppVersion1", typeof(byte), "AppVersion2", typeof(byte));
						if (CurrentVersions.TryGetValue(Convert.ToByte(Parameters["Application"]), out byte[] Versions))
						{
							Result.Rows.Add(Versions.Cast<object>().ToArray());
						}
						break;
					case "addserverpiddata":
						ServerPidData.Add(new PidData { SeqNo = NextSeqNo++, SerialNo = Convert.ToInt64(Parameters["SerialNo"]), Data = (byte[])Parameters["PidData"] });
						Result.RowsAffected = 1;
						break;
					case "getclientpiddata":
						SetColumns(Result, "SeqNo", typeof(int), "PidData", typeof(byte[]));
						PidData First = ClientPidData.FirstOrDefault(d => d.SerialNo == Convert.ToInt64(Parameters["SerialNo"]));
						if (First != null) Result.Rows.Add(new object[] { First.SeqNo, First.Data });
						break;
					case "deleteclientpiddata":
						Result.RowsAffected = ClientPidData.RemoveAll(d => d.SerialNo == Convert.ToInt64(Parameters["SerialNo"]) && d.SeqNo == Convert.ToInt32(Parameters["SeqNo"]));
						break;
					case "clearclientpiddata":
						Result.RowsAffected = ClientPidData.RemoveAll(d => d.SerialNo == Convert.ToInt64(Parameters["SerialNo"]));
						break;
					case "clearserverpiddata":
						Result.RowsAffected = ServerPidData.RemoveAll(d => d.SerialNo == Convert.ToInt64(Parameters["SerialNo"]));
						break;
					case "getnofdashes":
						SetColumns(Result, "NofDashes", typeof(int));
						Result.Rows.Add(new object[] { Dashes.Count });
						break;
					case "getdashes":
						// Rows StartRow to EndRow, counted from 1.
						int StartRow = Convert.ToInt32(Parameters["StartRow"]);
						SetColumns(Result, "Id", typeof(Guid), "Name", typeof(string), "EmailAddress", typeof(string), "DeviceType", typeof(string),
							"DeviceMake", typeof(string), "DeviceModel", typeof(string), "Notes", typeof(string), "Screenshot", typeof(byte[]));
						foreach (Dash d in Dashes.Skip(StartRow - 1).Take(Convert.ToInt32(Parameters["EndRow"]) - StartRow + 1))
							Result.Rows.Add(new object[] { d.Id, d.Name, d.EmailAddress, d.DeviceType, d.DeviceMake, d.DeviceModel, d.Notes, d.Screenshot });
						break;
					case "getdash":
						SetColumns(Result, "DashData", typeof(string));
						foreach (Dash d in Dashes.Where(d => d.Id == (Guid)Parameters["DashId"]))
							Result.Rows.Add(new object[] { d.DashData });
						break;
					case "getdashimages":
						SetColumns(Result, "FileName", typeof(string), "Image", typeof(byte[]));
						foreach (var Image in Dashes.Where(d => d.Id == (Guid)Parameters["DashId"]).SelectMany(d => d.Images))
							Result.Rows.Add(new object[] { Image.Key, Image.Value });
						break;
					case "adddash":
						Dashes.Insert(0, new Dash
						{
							Id = (Guid)Parameters["DashId"], Name = (string)Parameters["Name"], Notes = (string)Parameters["Notes"],
							EmailAddress = (string)Parameters["EmailAddress"], DeviceType = (string)Parameters["DeviceType"],
							DeviceMake = (string)Parameters["DeviceMake"], DeviceModel = (string)Parameters["DeviceModel"],
							DashData = (string)Parameters["DashData"], Screenshot = (byte[])Parameters["Screenshot"], ScreenshotExt = (string)Parameters["ScreenshotExt"]
						});
						Result.RowsAffected = 1;
						break;
					case "adddashimage":
						Dash Owner = Dashes.FirstOrDefault(d => d.Id == (Guid)Parameters["DashId"]) ?? throw new Exception("No dash " + Parameters["DashId"] + ".");
						Owner.Images.Add(new KeyValuePair<string, byte[]>((string)Parameters["FileName"], (byte[])Parameters["Image"]));
						Result.RowsAffected = 1;
						break;
					case "removedash":
						SetColumns(Result, "Removed", typeof(int));
						Result.Rows.Add(new object[] { Dashes.RemoveAll(d => d.Name == (string)Parameters["Name"] && string.Equals(d.EmailAddress, (string)Parameters["EmailAddress"], StringComparison.OrdinalIgnoreCase)) });
						break;
					default:
						// A missing procedure gets SQL Server's message text here, but SqlServer
						// sends it as error 50000, whereas SQL Server itself raises error 2812 for
						// it.
						throw new Exception("Could not find stored procedure '" + Procedure + "'.");
				}
			}
			return Result;
		}

		private static void SetColumns(Result Result, params object[] NamesAndTypes)
		{
			Result.Columns = new string[NamesAndTypes.Length / 2];
			Result.Types = new Type[NamesAndTypes.Length / 2];
			for (int i = 0; i < Result.Columns.Length; i++)
			{
				Result.Columns[i] = (string)NamesAndTypes[i * 2];
				Result.Types[i] = (Type)NamesAndTypes[i * 2 + 1];
			}
		}

		/// <summary>The technician's side: queues a command for the app of this adapter.</summary>
		public void AddClientPidData(long SerialNo, byte[] Data)
		{
			lock (Lock) ClientPidData.Add(new PidData { SeqNo = NextSeqNo++, SerialNo = SerialNo, Data = Data });
		}

		/// <summary>
		/// The technician's side: frames a command as the app frames what it relays (two length
		/// bytes, their XOR, the payload, then its checksum: a one-byte sum with each carry added
		/// back in, complemented) and queues it.
		/// </summary>
		public void AddClientCommand(long SerialNo, byte[] Payload)
		{
			byte[] Frame = new byte[Payload.Length + 4];
			Frame[0] = (byte)(Payload.Length >> 8);
			Frame[1] = (byte)Payload.Length;
			Frame[2] = (byte)(Frame[0] ^ Frame[1]);
			Array.Copy(Payload, 0, Frame, 3, Payload.Length);
			int Sum = 0;
			foreach (byte B in Payload) Sum = (Sum + B) > 255 ? Sum + B - 255 : Sum + B;
			Frame[Frame.Length - 1] = (byte)~Sum;
			AddClientPidData(SerialNo, Frame);
		}

		/// <summary>The technician's side: takes what the app of this adapter has relayed so far.</summary>
		public List<byte[]> TakeServerPidData(long SerialNo)
		{
			lock (Lock)
			{
				List<byte[]> Data = ServerPidData.Where(d => d.SerialNo == SerialNo).Select(d => d.Data).ToList();
				ServerPidData.RemoveAll(d => d.SerialNo == SerialNo);
				return Data;
			}
		}

		public void SetCurrentVersions(byte Application, byte Firmware1, byte Firmware2, byte App1, byte App2)
		{
			lock (Lock) CurrentVersions[Application] = new byte[] { Firmware1, Firmware2, App1, App2 };
		}

		/// <summary>The library as the vendor sees it, newest first, one line per dash.</summary>
		public List<string> ListDashes()
		{
			lock (Lock)
				return Dashes.Select(d => d.Id + " " + d.Name + ", " + d.EmailAddress + ", " + d.DeviceType + " " + d.DeviceMake + " " + d.DeviceModel
					+ ", " + (d.DashData ?? "").Length + " chars, screenshot " + (d.Screenshot ?? new byte[0]).Length + " bytes, images: " + string.Join(" ", d.Images.Select(i => i.Key))).ToList();
		}

		public int RegistrationCount
		{
			get { lock (Lock) return Registrations.Count; }
		}
	}
}
