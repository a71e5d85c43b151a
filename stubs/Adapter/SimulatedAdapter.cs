// Stands in for the truck's Bluetooth data adapter plugged into the diagnostic port, and the truck
// behind it. It is found as "FennoVan LE" (BLE) and "FennoVan" (classic, paired) with a 00:A0:50
// address, speaks the adapter's side of the app's protocol and takes the bus data from a vehicle
// file (format: stubs/vehicle.txt). No vehicle file: no adapter is in range.
//
// Frames from the app: [LenHi LenLo payload checksum] (BLE: after a packet type byte, padded;
// classic: wrapped in +DBEG/+DEND). Frames to the app: [LenHi LenLo LenHi^LenLo payload checksum].
// A payload is one record: a PID byte and its data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Android.Bluetooth;
using Java.Util;

namespace Stubs.Adapter
{
	public partial class SimulatedAdapter
	{
		private static readonly object Lock = new object();
		private static string _VehicleFile;
		private static SimulatedAdapter Instance;

		/// <summary>
		/// Path of the vehicle file the adapter reads; null or a missing file: no adapter in range.
		/// Setting it puts a freshly powered adapter in range (settings back to their defaults).
		/// </summary>
		public static string VehicleFile
		{
			get { return _VehicleFile; }
			set
			{
				lock (Lock)
				{
					if (Instance != null && Instance.Active != null) Instance.Active.Close();
					_VehicleFile = value;
					Instance = (value != null && File.Exists(value)) ? new SimulatedAdapter(value) : null;
				}
			}
		}

		/// <summary>Loses the current link, as when the adapter resets; it stays in range.</summary>
		public static void DropLink()
		{
			Link link = Instance != null ? Instance.Active : null;
			if (link != null) link.Close();
		}

		/// <summary>
		/// Takes the adapter out of the phone's range (its link is lost and no search finds it) or
		/// brings it back; it stays powered, with its settings.
		/// </summary>
		public static void SetInRange(bool inRange)
		{
			SimulatedAdapter adapter = Instance;
			if (adapter == null) return;
			adapter.OutOfRange = !inRange;
			if (!inRange) DropLink();
		}

		/// <summary>
		/// Turns the truck's key: off, its J1939 and J1708 buses go quiet; on, they are live again
		/// as the vehicle file has them. The adapter tells the app, as it does when a bus starts or stops.
		/// </summary>
		public static void SetKey(bool on)
		{
			SimulatedAdapter adapter = Instance;
			if (adapter == null) return;
			adapter.KeyOn = on;
			Link link = adapter.Active;
			if (link != null) adapter.SendBusStates(link);
		}

		private void SendBusStates(Link link)
		{
			link.Send(Record(GetCANAvailable, (byte)(CanLive ? 1 : 0)));
			link.Send(Record(GetJ1708Available, (byte)(J1708Live ? 1 : 0)));
		}

		/// <summary>Line noise: the next frame sent to the app arrives with a wrong checksum.</summary>
		public static void CorruptNextFrame()
		{
			if (Instance != null) Instance.Corrupt = true;
		}

		internal static IList<BluetoothDevice> DevicesInRange()
		{
			SimulatedAdapter adapter = Instance;
			return adapter != null && !adapter.OutOfRange ? adapter.Devices : new List<BluetoothDevice>();
		}

		// The GATT table, as the app's BLE link looks for it.
		private const string AdapterServiceUUID = "B65D50EF-DB0A-4F24-9E32-189BF1D5F6D5";
		private const string J1939DataUUID = "C5A7757D-04E7-410A-AA0F-2614427FB1F6";
		private const string J1708DataUUID = "B972D4E5-238C-43A3-8DAB-C3265268B978";
		private const string ClientServiceUUID = "1D7F10C5-A793-43D5-82B2-464A74E795BE";
		private static readonly string[] ClientPacketUUIDs = { "4526E59B-A6E6-40EA-A842-972883E7FB3C", "DE106755-294C-4B02-8103-06BE37461300", "17E7A79A-9BCC-4F15-9508-C84CC9179101" };
		private const string ClientConfigUUID = "00002902-0000-1000-8000-00805F9B34FB";
		private const string SerialPortUUID = "00001101-0000-1000-8000-00805f9b34fb";

		private readonly List<BluetoothDevice> Devices = new List<BluetoothDevice>();
		private readonly List<Entry> Vehicle = new List<Entry>();
		private readonly Dictionary<byte, byte[]> Settings = new Dictionary<byte, byte[]>();
		private readonly List<Subscription> Subscriptions = new List<Subscription>();
		private byte[] Firmware = { 3, 8 };
		private byte[] Hardware = { 3, 1 };
		private byte[] SerialNo = new byte[5];
		private string User = "", Password = "";
		private bool CanAvailable = true, J1708Available = true, Sniffing, Corrupt, OutOfRange, KeyOn = true;
		private byte[] UserData = new byte[0];
		private int UserDataOffset;
		private Link Active;

		// A bus is live while the file has it and the key is on.
		private bool CanLive { get { return CanAvailable && KeyOn; } }
		private bool J1708Live { get { return J1708Available && KeyOn; } }

		private SimulatedAdapter(string vehicleFile)
		{
			ReadVehicleFile(vehicleFile);
			DefaultSettings();
			Devices.Add(new BluetoothDevice(this, "FennoVan LE", "00:A0:50:1E:42:07", BluetoothDeviceType.Le, false));
			Devices.Add(new BluetoothDevice(this, "FennoVan", "00:A0:50:1E:42:08", BluetoothDeviceType.Classic, true));
		}

		#region Vehicle file

		private class Entry
		{
			public bool IsPid;
			public int Code;      // PGN, or J1587 PID
			public byte Source;   // J1939 source address, or J1587 MID
			public byte[] Data;
		}

		private void ReadVehicleFile(string path)
		{
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw;
				int quote = line.IndexOf('"');
				int comment = line.IndexOf('#');
				if (comment >= 0 && (quote < 0 || comment < quote)) line = line.Substring(0, comment);
				string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length < 2) continue;
				switch (words[0].ToLowerInvariant())
				{
					case "firmware": Firmware = Version(words[1]); break;
					case "hardware": Hardware = Version(words[1]); break;
					case "serial": SerialNo = Hex(words, 1); break;
					case "user": User = words[1]; break;
					case "password": Password = words[1]; break;
					case "can": CanAvailable = words[1] == "1"; break;
					case "j1708": J1708Available = words[1] == "1"; break;
					case "pgn":
						Vehicle.Add(new Entry { Code = int.Parse(words[1], NumberStyles.HexNumber), Source = byte.Parse(words[2]), Data = Data(line, words, 3) });
						break;
					case "pid":
						Vehicle.Add(new Entry { IsPid = true, Source = byte.Parse(words[1]), Code = int.Parse(words[2]), Data = Data(line, words, 3) });
						break;
				}
			}
		}

		/// <summary>
		/// The truck covers this many km: its total distance (VD, VDHR) grows by them, and its total
		/// fuel used (LFC, HRLFC) by the fuel that the file's average economy (LFE) takes for them.
		/// </summary>
		public static void Drive(double km)
		{
			SimulatedAdapter adapter = Instance;
			if (adapter == null) return;
			lock (adapter.Vehicle)
			{
				Entry economy = adapter.Vehicle.Find(e => !e.IsPid && e.Code == 0xFEF2);
				double kmPerLitre = economy != null ? (economy.Data[4] | (economy.Data[5] << 8)) / 512.0 : 0;
				double litres = kmPerLitre > 0 ? km / kmPerLitre : 0;
				foreach (Entry entry in adapter.Vehicle)
				{
					if (entry.IsPid) continue;
					switch (entry.Code)
					{
						case 0xFEE0: Count(entry.Data, 4, km / 0.125); break;
						case 0xFEC1: Count(entry.Data, 0, km * 200); break;
						case 0xFEE9: Count(entry.Data, 4, litres / 0.5); break;
						case 0xFD09: Count(entry.Data, 4, litres * 1000); break;
					}
				}
			}
		}

		// Adds to the 4-byte (low byte first) count at offset.
		private static void Count(byte[] data, int offset, double counts)
		{
			uint value = BitConverter.ToUInt32(data, offset) + (uint)Math.Round(counts);
			BitConverter.GetBytes(value).CopyTo(data, offset);
		}

		private static byte[] Version(string text)
		{
			string[] parts = text.Split('.');
			return new[] { byte.Parse(parts[0]), byte.Parse(parts[1]) };
		}

		private static byte[] Hex(string[] words, int first)
		{
			string hex = string.Join("", words, first, words.Length - first);
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++) bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
			return bytes;
		}

		// Hex bytes, or "text" for ASCII.
		private static byte[] Data(string line, string[] words, int first)
		{
			int quote = line.IndexOf('"');
			if (quote >= 0) return Encoding.ASCII.GetBytes(line.Substring(quote + 1, line.LastIndexOf('"') - quote - 1));
			return Hex(words, first);
		}

		#endregion

		#region Links

		internal abstract class Link
		{
			protected readonly SimulatedAdapter Adapter;
			private readonly Queue<byte[]> Inbox = new Queue<byte[]>();
			private volatile bool Closed;

			protected Link(SimulatedAdapter adapter)
			{
				Adapter = adapter;
			}

			public bool IsClosed { get { return Closed; } }

			/// <summary>Starts the adapter's firmware loop for this link.</summary>
			protected void Start()
			{
				Thread thread = new Thread(() =>
				{
					while (!Closed)
					{
						byte[] payload;
						while ((payload = Take()) != null) Adapter.Handle(this, payload);
						Adapter.Stream(this);
						Thread.Sleep(10);
					}
				});
				thread.IsBackground = true;
				thread.Start();
			}

			private byte[] Take()
			{
				lock (Inbox) return Inbox.Count > 0 ? Inbox.Dequeue() : null;
			}

			/// <summary>One app frame [LenHi LenLo payload checksum] starting at offset; its length, or 0.</summary>
			protected int Receive(byte[] data, int offset)
			{
				if (data.Length - offset < 3) return 0;
				int length = (data[offset] << 8) | data[offset + 1];
				if (data.Length - offset < length + 3) return 0;
				int sum = data[offset] + data[offset + 1];
				byte[] payload = new byte[length];
				Array.Copy(data, offset + 2, payload, 0, length);
				foreach (byte b in payload) sum += b;
				while (sum > 255) sum = sum / 256 + sum % 256;
				// A frame with a wrong checksum is dropped, as the adapter's input check does.
				if (length > 0 && data[offset + 2 + length] == 255 - sum)
				{
					lock (Inbox) Inbox.Enqueue(payload);
				}
				return length + 3;
			}

			public void Send(byte[] payload)
			{
				if (Closed) return;
				byte[] frame = new byte[payload.Length + 4];
				frame[0] = (byte)(payload.Length >> 8);
				frame[1] = (byte)(payload.Length & 255);
				frame[2] = (byte)(frame[0] ^ frame[1]);
				Array.Copy(payload, 0, frame, 3, payload.Length);
				frame[frame.Length - 1] = Checksum(payload);
				if (Adapter.Corrupt)
				{
					Adapter.Corrupt = false;
					frame[frame.Length - 1] ^= 0x5A;
				}
				SendFrame(frame);
			}

			protected abstract void SendFrame(byte[] frame);

			public virtual void Close()
			{
				Closed = true;
				lock (Lock)
				{
					if (Adapter.Active == this) Adapter.Active = null;
				}
			}
		}

		internal class BleLink : Link
		{
			private readonly BluetoothGatt Gatt;
			private readonly BluetoothGattCharacteristic J1939Data;
			private bool Started;

			public BleLink(SimulatedAdapter adapter, BluetoothGatt gatt) : base(adapter)
			{
				Gatt = gatt;
				BluetoothGattService adapterService = new BluetoothGattService(UUID.FromString(AdapterServiceUUID));
				J1939Data = Characteristic(adapterService, J1939DataUUID);
				Characteristic(adapterService, J1708DataUUID);
				BluetoothGattService clientService = new BluetoothGattService(UUID.FromString(ClientServiceUUID));
				foreach (string uuid in ClientPacketUUIDs) Characteristic(clientService, uuid);
				Services = new List<BluetoothGattService> { adapterService, clientService };
			}

			public IList<BluetoothGattService> Services { get; private set; }

			private static BluetoothGattCharacteristic Characteristic(BluetoothGattService service, string uuid)
			{
				BluetoothGattCharacteristic characteristic = new BluetoothGattCharacteristic(UUID.FromString(uuid));
				characteristic.Descriptors.Add(new BluetoothGattDescriptor(UUID.FromString(ClientConfigUUID), characteristic));
				service.Characteristics.Add(characteristic);
				return characteristic;
			}

			/// <summary>The app turned notifications on: the adapter announces itself.</summary>
			public void DescriptorWritten(BluetoothGattDescriptor descriptor)
			{
				if (descriptor.Characteristic != J1939Data || descriptor.GetValue().Length == 0 || descriptor.GetValue()[0] == 0 || Started) return;
				Started = true;
				Start();
				Send(new[] { IsConnected });
			}

			/// <summary>A client packet: [type][frame, padded].</summary>
			public void Written(string uuid, byte[] value)
			{
				if (value != null && value.Length > 1) Receive(value, 1);
			}

			protected override void SendFrame(byte[] frame)
			{
				Gatt.Notify(J1939Data, frame);
			}

			public override void Close()
			{
				if (IsClosed) return;
				base.Close();
				Gatt.LinkLost();
			}
		}

		internal class ClassicLink : Link
		{
			private static readonly byte[] Begin = Encoding.ASCII.GetBytes("+DBEG");
			private readonly List<byte> Input = new List<byte>();

			public ClassicLink(SimulatedAdapter adapter) : base(adapter)
			{
				ToPhone = new ByteStream(null);
				ToAdapter = new ByteStream(Written);
				Start();
				Send(new[] { IsConnected });
			}

			public ByteStream ToPhone { get; private set; }

			public ByteStream ToAdapter { get; private set; }

			// "+DBEG" frame "+DEND"; anything else (such as the +SNIF command) is skipped.
			private void Written(byte[] data)
			{
				lock (Input)
				{
					Input.AddRange(data);
					while (true)
					{
						int begin = IndexOf(Begin);
						if (begin < 0) return;
						byte[] rest = Input.GetRange(begin + Begin.Length, Input.Count - begin - Begin.Length).ToArray();
						int used = Receive(rest, 0);
						if (used == 0 || rest.Length < used + 5) return;
						Input.RemoveRange(0, begin + Begin.Length + used + 5);
					}
				}
			}

			private int IndexOf(byte[] pattern)
			{
				for (int i = 0; i + pattern.Length <= Input.Count; i++)
				{
					int j = 0;
					while (j < pattern.Length && Input[i + j] == pattern[j]) j++;
					if (j == pattern.Length) return i;
				}
				return -1;
			}

			protected override void SendFrame(byte[] frame)
			{
				ToPhone.Write(frame, 0, frame.Length);
			}

			public override void Close()
			{
				base.Close();
				ToPhone.Close();
				ToAdapter.Close();
			}
		}

		internal BleLink OpenBle(BluetoothGatt gatt)
		{
			lock (Lock)
			{
				if (Instance != this || OutOfRange) return null;
				if (Active != null) Active.Close();
				BleLink link = new BleLink(this, gatt);
				Active = link;
				return link;
			}
		}

		internal ClassicLink OpenClassic(string uuid)
		{
			lock (Lock)
			{
				if (Instance != this || OutOfRange || !string.Equals(uuid, SerialPortUUID, StringComparison.OrdinalIgnoreCase)) return null;
				if (Active != null) Active.Close();
				ClassicLink link = new ClassicLink(this);
				Active = link;
				return link;
			}
		}

		private static byte Checksum(byte[] data)
		{
			byte sum = 0;
			foreach (byte b in data)
			{
				int s = sum + b;
				sum = (byte)(s > 255 ? s - 255 : s);
			}
			return (byte)~sum;
		}

		#endregion
	}
}
