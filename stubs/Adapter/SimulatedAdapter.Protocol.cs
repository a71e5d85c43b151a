// Stands in for the adapter's firmware: answers the app's requests (handshake, versions, settings,
// user data), keeps the settings it is sent, and streams J1939 PGN records and J1587 PID records
// from the vehicle file for what the app subscribes to, at the intervals asked.
using System;
using System.Collections.Generic;
using System.Text;

namespace Stubs.Adapter
{
	public partial class SimulatedAdapter
	{
		// Record codes, as the app's protocol numbers them.
		private const byte GetVersion = 0, GetCANAvailable = 1, GetSleepMode = 2, GetLedBrightness = 3, GetPerformanceMode = 4,
			GetMessages = 6, GetJ1708Available = 7;
		private const byte IsConnected = 129, Authenticate = 130, Disconnect = 132, SendPGN = 133, ClearData = 134,
			SetPerformanceMode = 135, SetSerialNo = 138, SetSecurity = 139, SetSleepMode = 140, SetLedBrightness = 141,
			SetHeartbeatTimeout = 142, GetAdapterSource = 143, SetAdapterSource = 144, GetUserData = 145, GetNextData = 146,
			SaveUserData = 147, AddPGN = 148, RemovePGN = 149, PGNData = 151, SendPID = 152, PIDData = 154, AddPID = 155,
			RemovePID = 156, AppVersion = 157;
		private const byte GetStats = 202, SniffOn = 203, SniffOff = 204, SniffData = 205, ResetFactorySettings = 211,
			FactorySettingsReset = 212, Reboot = 215, IsRebooting = 216, AdapterMACAddress = 229, J1772Settings = 230, Heartbeat = 255;

		// Set record -> the Get record whose value it changes.
		private static readonly Dictionary<byte, byte> SetToGet = new Dictionary<byte, byte>
		{
			{ SetSleepMode, GetSleepMode }, { SetLedBrightness, GetLedBrightness }, { SetPerformanceMode, GetPerformanceMode },
			{ SetAdapterSource, GetAdapterSource }, { 198, 197 }, { 200, 199 }, { 207, 206 }, { 209, 208 }, { 218, 217 }, { 221, 220 },
		};

		private const int BlockSize = 255;
		private static readonly uint FreeMemory = 24576;

		private void DefaultSettings()
		{
			Settings.Clear();
			Settings[GetSleepMode] = new byte[] { 0 };
			Settings[GetLedBrightness] = new byte[] { 100 };
			Settings[GetPerformanceMode] = new byte[] { 0 };
			Settings[GetAdapterSource] = new byte[] { 43, 180 };
			Settings[197] = new byte[] { 1 };      // heartbeat on
			Settings[199] = new byte[] { 0 };      // notifications off
			// Variables: heartbeat timeout 5 s, reply buffer 100, performance interval 500 ms, sleep
			// timer 0, J1708 buffer 200, J1708 idle time 0.50 ms (x100).
			Settings[206] = new byte[] { 5, 0, 100, 1, 244, 0, 0, 0, 200, 0, 50 };
			Settings[208] = new byte[] { 0 };      // ignore no data bus
			Settings[217] = new byte[] { 0, 0 };   // 500k bus off
			Settings[220] = new byte[] { 0 };      // J1708 port closed when idle
		}

		private static byte[] Record(byte pid, params byte[] data)
		{
			byte[] record = new byte[1 + data.Length];
			record[0] = pid;
			Array.Copy(data, 0, record, 1, data.Length);
			return record;
		}

		private static byte[] Text(string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			byte[] data = new byte[bytes.Length + 1];
			data[0] = (byte)bytes.Length;
			Array.Copy(bytes, 0, data, 1, bytes.Length);
			return data;
		}

		private static byte[] Part(byte[] data, int offset)
		{
			byte[] part = new byte[Math.Max(0, data.Length - offset)];
			Array.Copy(data, offset, part, 0, part.Length);
			return part;
		}

		private static string ReadText(byte[] data, ref int offset)
		{
			int length = data[offset++];
			string text = Encoding.UTF8.GetString(data, offset, length);
			offset += length;
			return text;
		}

		private void Handle(Link link, byte[] p)
		{
			byte pid = p[0];
			byte getPid;

			if (SetToGet.TryGetValue(pid, out getPid))
			{
				Settings[getPid] = Part(p, 1);
				link.Send(Record(getPid < 128 ? getPid : pid, Settings[getPid]));
				return;
			}
			if (Settings.ContainsKey(pid))
			{
				link.Send(Record(pid, Settings[pid]));
				return;
			}

			int offset;
			switch (pid)
			{
				case AppVersion:
					link.Send(Record(AppVersion, 1));
					break;

				case Authenticate:
					offset = 1;
					string user = ReadText(p, ref offset);
					string password = ReadText(p, ref offset);
					bool open = User == "" && Password == "";
					link.Send(Record(Authenticate, (byte)(open || (user == User && password == Password) ? 1 : 0)));
					break;

				case SetSecurity:
					offset = 1;
					User = ReadText(p, ref offset);
					Password = ReadText(p, ref offset);
					break;

				case GetVersion:
					byte[] version = new byte[9];
					Array.Copy(Firmware, 0, version, 0, 2);
					Array.Copy(Hardware, 0, version, 2, 2);
					Array.Copy(SerialNo, 0, version, 4, 5);
					link.Send(Record(GetVersion, version));
					break;

				case SetSerialNo:
					SerialNo = Part(p, 1);
					break;

				case GetCANAvailable:
					link.Send(Record(GetCANAvailable, (byte)(CanLive ? 1 : 0)));
					break;

				case GetJ1708Available:
					link.Send(Record(GetJ1708Available, (byte)(J1708Live ? 1 : 0)));
					break;

				case GetMessages:
					link.Send(Record(GetMessages, 0, 0));
					break;

				case SetHeartbeatTimeout:
					Settings[206][0] = p[1];
					break;

				case AddPGN:
				case AddPID:
					Subscribe(p);
					break;

				case RemovePGN:
				case RemovePID:
					lock (Subscriptions)
					{
						bool isPid = pid == RemovePID;
						int code = (p[2] << 8) | p[3];
						Subscriptions.RemoveAll(s => s.IsPid == isPid && s.Source == p[1] && s.Code == code);
					}
					break;

				case SendPGN:
					BusPGN(link, p);
					break;

				case SendPID:
				case 136:
				case 137:
				case 210:
					// J1587 sends, PGN filtering and valid MIDs change nothing the vehicle file holds.
					break;

				case GetUserData:
					UserDataOffset = 0;
					byte[] length = { (byte)(UserData.Length >> 24), (byte)(UserData.Length >> 16), (byte)(UserData.Length >> 8), (byte)UserData.Length };
					link.Send(Record(GetUserData, Concat(length, UserDataBlock())));
					break;

				case GetNextData:
					link.Send(Record(GetNextData, UserDataBlock()));
					break;

				case SaveUserData:
					// The first block carries the total length; each block is answered until all came.
					if (UserDataOffset >= UserData.Length || UserData.Length == 0)
					{
						UserData = new byte[(p[1] << 24) | (p[2] << 16) | (p[3] << 8) | p[4]];
						UserDataOffset = 0;
						offset = 5;
					}
					else
						offset = 1;
					int count = Math.Min(p.Length - offset, UserData.Length - UserDataOffset);
					Array.Copy(p, offset, UserData, UserDataOffset, count);
					UserDataOffset += count;
					if (UserDataOffset < UserData.Length) link.Send(Record(SaveUserData));
					break;

				case GetStats:
					int subscriptions;
					lock (Subscriptions) subscriptions = Subscriptions.Count;
					link.Send(Record(GetStats, (byte)Math.Min(255, subscriptions), 0, 0, (byte)(FreeMemory >> 8), (byte)FreeMemory));
					break;

				case SniffOn:
				case SniffOff:
					Sniffing = pid == SniffOn;
					link.Send(Record(pid));
					break;

				case ClearData:
				case Disconnect:
					lock (Subscriptions) Subscriptions.Clear();
					link.Send(Record(pid));
					// Cleared, the adapter looks at its buses afresh and tells what it finds.
					if (pid == ClearData) SendBusStates(link);
					break;

				case ResetFactorySettings:
					DefaultSettings();
					User = "";
					Password = "";
					link.Send(Record(ResetFactorySettings));
					link.Send(Record(FactorySettingsReset));
					break;

				case Reboot:
					lock (Subscriptions) Subscriptions.Clear();
					link.Send(Record(IsRebooting, 0, 0));
					break;

				case AdapterMACAddress:
					link.Send(Record(AdapterMACAddress, Text(Devices[0].Address)));
					break;

				case J1772Settings:
					link.Send(Record(J1772Settings, 0));
					break;

				default:
					// Anything else (heartbeat, tests, data PIDs it has no record for) is acknowledged.
					link.Send(Record(pid));
					break;
			}
		}

		private byte[] UserDataBlock()
		{
			int count = Math.Min(BlockSize, UserData.Length - UserDataOffset);
			byte[] block = new byte[Math.Max(0, count)];
			Array.Copy(UserData, UserDataOffset, block, 0, block.Length);
			UserDataOffset += block.Length;
			return block;
		}

		private static byte[] Concat(byte[] a, byte[] b)
		{
			byte[] c = new byte[a.Length + b.Length];
			Array.Copy(a, c, a.Length);
			Array.Copy(b, 0, c, a.Length, b.Length);
			return c;
		}

		#region Streaming

		private enum RequestTypes { Always = 0, OnceOnly = 1, OnInterval = 2, OnChange = 3 }

		private class Subscription
		{
			public bool IsPid;
			public byte Source;     // source address or MID; 255 (J1939) / 0 (J1587) for all
			public int Code;
			public RequestTypes Type;
			public int Interval;
			public DateTime Due;
		}

		// AddPGN: [148][source][PGN hi lo][priority][data page][on request][request type][interval hi lo]...
		// AddPID: [155][MID][PID hi lo][on request][request type][interval hi lo]...
		private void Subscribe(byte[] p)
		{
			bool isPid = p[0] == AddPID;
			int at = isPid ? 5 : 7;
			Subscription sub = new Subscription
			{
				IsPid = isPid,
				Source = p[1],
				Code = (p[2] << 8) | p[3],
				Type = (RequestTypes)p[at],
				Interval = (p[at + 1] << 8) | p[at + 2],
				Due = DateTime.Now,
			};
			lock (Subscriptions)
			{
				Subscriptions.RemoveAll(s => s.IsPid == isPid && s.Source == sub.Source && s.Code == sub.Code);
				Subscriptions.Add(sub);
			}
		}

		private DateTime HeartbeatDue;

		/// <summary>Sends its heartbeat (when on) and what is due of each subscription.</summary>
		private void Stream(Link link)
		{
			List<Subscription> due = new List<Subscription>();
			DateTime now = DateTime.Now;
			if (Settings[197][0] == 1 && now >= HeartbeatDue)
			{
				// Twice within the heartbeat time-out the app set, as the app does.
				HeartbeatDue = now.AddMilliseconds(Math.Max(1, (Settings[206][0] - 1) / 2) * 1000);
				link.Send(Record(Heartbeat));
			}
			lock (Subscriptions)
			{
				foreach (Subscription sub in Subscriptions)
				{
					if (sub.Due <= now) due.Add(sub);
				}
				foreach (Subscription sub in due)
				{
					if (sub.Type == RequestTypes.OnceOnly || sub.Type == RequestTypes.OnChange)
						sub.Due = DateTime.MaxValue;    // the file's values never change
					else
						sub.Due = now.AddMilliseconds(sub.Interval > 0 ? sub.Interval : PerformanceInterval);
				}
				Subscriptions.RemoveAll(s => s.Type == RequestTypes.OnceOnly && due.Contains(s));
			}
			foreach (Subscription sub in due) SendEntries(link, sub.IsPid, sub.Source, sub.Code);
		}

		// Broadcast data comes at the performance interval the app set in the variables.
		private int PerformanceInterval
		{
			get { return Math.Max(100, (Settings[206][3] << 8) | Settings[206][4]); }
		}

		private void SendEntries(Link link, bool isPid, byte source, int code)
		{
			List<Entry> entries;
			lock (Vehicle) entries = new List<Entry>(Vehicle);
			foreach (Entry entry in entries)
			{
				if (entry.IsPid != isPid || entry.Code != code) continue;
				if (isPid)
				{
					if (!J1708Live || (source != 0 && source != entry.Source)) continue;
					// [154][MID][PID hi lo][length][data]
					link.Send(Record(PIDData, Concat(new byte[] { entry.Source, (byte)(code >> 8), (byte)code, (byte)entry.Data.Length }, entry.Data)));
				}
				else
				{
					if (!CanLive || (source != 255 && source != entry.Source)) continue;
					// [151][source][PGN hi lo][priority][data page][length][data]
					link.Send(Record(PGNData, Concat(new byte[] { entry.Source, (byte)(code >> 8), (byte)code, 6, 0, (byte)entry.Data.Length }, entry.Data)));
					if (Sniffing) link.Send(Record(SniffData, Text("PGN " + code.ToString("X4") + " SA " + entry.Source + ": " + BitConverter.ToString(entry.Data))));
				}
			}
		}

		/// <summary>
		/// A PGN the app puts on the bus. Requests (0xEA00 + destination) are answered from the file;
		/// DM11 clears the active faults (DM1) and DM3 the previously active ones (DM2).
		/// </summary>
		private void BusPGN(Link link, byte[] p)
		{
			int pgn = (p[2] << 8) | p[3];
			// The header grows with the firmware: request type fields from 3.7, performance mode from 3.8.
			int lengthAt = Firmware[0] >= 3 && Firmware[1] >= 8 ? 11 : Firmware[0] >= 3 && Firmware[1] >= 7 ? 10 : 8;
			byte[] data = Part(p, lengthAt + 1);
			if ((pgn & 0xFF00) != 0xEA00 || data.Length < 3) return;

			byte destination = (byte)(pgn & 0xFF);
			int requested = data[0] | (data[1] << 8) | (data[2] << 16);
			if (requested == 0xFED3 || requested == 0xFECC)
			{
				int cleared = requested == 0xFED3 ? 0xFECA : 0xFECB;
				lock (Vehicle)
				{
					foreach (Entry entry in Vehicle)
					{
						if (!entry.IsPid && entry.Code == cleared && (destination == 255 || destination == entry.Source))
							entry.Data = new byte[] { 0, 0xFF, 0, 0, 0, 0, 0xFF, 0xFF };
					}
				}
				return;
			}
			SendEntries(link, false, destination, requested);
		}

		#endregion
	}
}
