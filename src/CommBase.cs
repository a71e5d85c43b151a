using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;

namespace FennoVan
{
	/// <summary>
	/// Base of every link to the adapter (Bluetooth, CommBLE, CommBT2, CommClient): connection state
	/// and events, the send buffer, time-outs, and the receive side that joins the queued bytes into
	/// adapter frames. An adapter frame is two length bytes (high, low), their XOR as a check, the
	/// payload and a checksum of the payload (Helper.CalcChecksum).
	/// </summary>
	public class CommBase
	{
		public delegate void CommHandler(EventIds EventId);

		public enum EventIds : int
		{
			None = 0,
			Connected = 1,
			UpdateStatus = 2,
			Disconnected = 3,
			NoAdapter = 4,
			ConnectError = 5,
			RemoteError = 6,
			DataError = 7,
			SystemError = 8,
			SendHeartbeat = 9,
			ResetHeartbeat = 10,
			AndroidBLEError = 11,
		}

		/// <summary>
		/// Name the classic Bluetooth adapter advertises.
		/// </summary>
		public const string BT2DeviceName = "FennoVan";

		private const int NofLengthBytes = 3;
		private const int DefaultTimeoutInterval = 5000;
		private const int DisconnectedInterval = 1000;

		private event CommHandler HandleCommEvent;

		private List<byte> InputBuffer = new List<byte>();
		private List<byte[]> SendBuffer = new List<byte[]>();
		private object SendLock = new object();
		private long LastDataTime = DateTime.Now.Ticks;
		private Timer DisconnectedTimer;

		public EventIds LastEventId = EventIds.None;
		public string ErrorMessage = "";
		public Exception ErrorException;

		public string DeviceName = "";
		public string DeviceAddress = "";

		public bool IsConnecting;
		public bool IsBLE;
		public bool IsCustomSniffRequired;
		public bool IsSendingHeartbeat;
		public bool IsSendingData;

		/// <summary>
		/// The PID a synchronous send waits for; set back to -1 when a reply starting with it
		/// arrives.
		/// </summary>
		public int SyncPid = -1;

		public bool IgnoreTimeout;
		public bool IsTimedOut;
		public int DataTimeoutInterval = DefaultTimeoutInterval;

		private CommStates _State = CommStates.Initializing;
		public CommStates State
		{
			get { return _State; }
			set
			{
				_State = value;
				RaiseEvent(EventIds.UpdateStatus);
			}
		}

		public bool IsConnected
		{
			get { return _State == CommStates.Connected; }
		}

		public bool IsLastConnectedAdapter
		{
			get { return (DeviceAddress != "") && (DeviceAddress == AppData.Storage.Data.LastConnectedId); }
		}

		protected void BaseComm(CommHandler HandleCommEvent)
		{
			BaseComm(HandleCommEvent, DefaultTimeoutInterval);
		}

		protected void BaseComm(CommHandler HandleCommEvent, long Timeout)
		{
			SetHandler(HandleCommEvent);
			DataTimeoutInterval = (int)Timeout;
			_State = CommStates.Initialized;
		}

		public void SetHandler(CommHandler HandleCommEvent)
		{
			this.HandleCommEvent = HandleCommEvent;
		}

		public virtual void InitializeComm()
		{
		}

		public virtual bool EnableBluetooth()
		{
			return true;
		}

		/// <summary>
		/// Finds and opens the link; true once it is connected, when Connected is raised.
		/// </summary>
		public virtual bool Connect()
		{
			try
			{
				IsTimedOut = false;
				InitializeComm();

				if (!EnableBluetooth())
					return false;

				StartConnection();
				IsConnecting = false;

				if (!IsConnected)
				{
					if ((State == CommStates.Connecting) || (State == CommStates.Discovering))
						State = CommStates.NotConnected;

					return false;
				}

				ResetTimeOut();
				RaiseEvent(EventIds.Connected);
				return true;
			}
			catch (Exception ex)
			{
				IsConnecting = false;
				RaiseSystemError("CommBase Connect", ex);
				return false;
			}
		}

		public virtual void StartConnection()
		{
			IsConnecting = true;
			State = CommStates.Connecting;
		}

		public virtual void Disconnect()
		{
			Disconnect(false);
		}

		/// <summary>
		/// Sends what is still buffered (such as the Disconnect PID) before the link goes down.
		/// </summary>
		public virtual void Disconnect(bool WaitForDisconnect)
		{
			IsConnecting = false;
			while (CheckSendBuffer())
			{
			}
			ClearSendBuffer();
		}

		#region The other version's link (CommBaseBLE, CommBaseBT2)

		public const string BLEDeviceName = "FennoVan LE";
		public const string BLEDeviceNameEZ = "FennoVan EZ";
		public const string BLEDeviceNameEZC = "FennoVan EZC";

		/// <summary>
		/// Set for an adapter whose BLE module takes raw serial writes (EZ-Serial).
		/// </summary>
		public static bool IsEZSerial;

		// The largest client packet the adapter takes (UDP packet with its headers).
		public short MaxReceiveLength = 264;

		// The device the last scan found.
		public string BTDeviceName = "";
		public string BTDeviceAddress = "";

		// Seconds a scan waits for the adapter: the link's data time-out.
		public virtual int PairingTimeout { get { return DataTimeoutInterval / 1000; } }

		public bool IsAdapterConnected { get { return IsConnected; } }

		/// <summary>
		/// The platform's scan fills BTDeviceName and BTDeviceAddress when it finds a device;
		/// ConnectLastAdapter keeps the device found last, so the wait ends on it at once.
		/// </summary>
		public virtual Task StartScanning(bool ConnectLastAdapter)
		{
			if (!ConnectLastAdapter)
			{
				BTDeviceName = "";
				BTDeviceAddress = "";
			}
			State = CommStates.Discovering;
			return Task.CompletedTask;
		}

		public async Task WaitForAdapter()
		{
			DateTime End = DateTime.Now.AddSeconds(PairingTimeout);
			while (BTDeviceName == "" && State == CommStates.Discovering && DateTime.Now < End)
				await Task.Delay(100);
		}

		public virtual Task StopScanning()
		{
			if (State == CommStates.Discovering)
				State = CommStates.Connecting;
			return Task.CompletedTask;
		}

		/// <summary>
		/// One of the adapter's names: classic Bluetooth, BLE or EZ-Serial BLE.
		/// </summary>
		public virtual bool IsValidAdapter(string BTDeviceName, string BTDeviceAddress)
		{
			return BTDeviceAddress != "" && (BTDeviceName == BT2DeviceName || BTDeviceName == BLEDeviceName || BTDeviceName.StartsWith(BLEDeviceNameEZ));
		}

		public bool IsValidAdapter()
		{
			return IsValidAdapter(BTDeviceName, BTDeviceAddress);
		}

		/// <summary>
		/// The link is up: as Connect does once StartConnection has connected.
		/// </summary>
		public virtual Task<bool> AdapterConnected()
		{
			IsConnecting = false;
			State = CommStates.Connected;
			ResetTimeOut();
			RaiseEvent(EventIds.Connected);
			return Task.FromResult(true);
		}

		/// <summary>
		/// Checks that there is a connected link and a buffer holding DataLength bytes; the link
		/// classes then frame and send it.
		/// </summary>
		public virtual Task<bool> SendData(byte[] DataBuffer, int DataLength)
		{
			return Task.FromResult(IsConnected && DataBuffer != null && DataLength <= DataBuffer.Length);
		}

		public Task<bool> TrySendData(byte[] DataBuffer)
		{
			try
			{
				return Task.FromResult(SendClientData(DataBuffer, DataBuffer.Length));
			}
			catch (Exception ex)
			{
				RaiseDataError("CommBase TrySendData", ex);
				return Task.FromResult(false);
			}
		}

		public Task QueuePacketData(byte[] DataBuffer)
		{
			QueueData(DataBuffer);
			return Task.CompletedTask;
		}

		public Task EmptySendQueue()
		{
			ClearSendBuffer();
			return Task.CompletedTask;
		}

		/// <summary>
		/// Main's disconnect; unless the app is ending, the link reports Disconnected a second
		/// later.
		/// </summary>
		public virtual Task<bool> Disconnect(bool WaitForDisconnect, bool AppIsEnding)
		{
			Disconnect(WaitForDisconnect);
			State = CommStates.Disconnecting;
			if (!AppIsEnding)
				StartDisconnectedTimer();
			return Task.FromResult(true);
		}

		#endregion

		public void StartDisconnectedTimer()
		{
			DisconnectedTimer = new Timer(Disconnected, null, DisconnectedInterval, Timeout.Infinite);
		}

		private void Disconnected(object obj)
		{
			State = CommStates.Disconnected;
			RaiseEvent(EventIds.Disconnected);
		}

		public virtual void StartReceivingData()
		{
		}

		public virtual void StopReceivingData()
		{
		}

		public void InitializeData()
		{
			SyncPid = -1;
			IsTimedOut = false;
			ClearInputPackets();
		}

		#region Receive

		public void QueueData(byte[] DataBuffer)
		{
			if (DataBuffer == null)
				return;

			lock (InputBuffer)
				InputBuffer.AddRange(DataBuffer);
		}

		public void ClearInputPackets()
		{
			lock (InputBuffer)
				InputBuffer.Clear();
		}

		/// <summary>
		/// Payload length from the first three bytes of a frame, or -1 when the check byte does not
		/// match.
		/// </summary>
		public int GetDataLength(byte[] DataBuffer)
		{
			if ((DataBuffer[0] ^ DataBuffer[1]) != DataBuffer[2])
				return -1;

			return (DataBuffer[0] << 8) | DataBuffer[1];
		}

		/// <summary>
		/// True when a whole frame (or a broken header) is waiting.
		/// </summary>
		public virtual bool IsDataAvailable
		{
			get
			{
				lock (InputBuffer)
				{
					if (InputBuffer.Count < NofLengthBytes)
						return false;

					int DataLength = GetDataLength(InputBuffer.GetRange(0, NofLengthBytes).ToArray());

					return (DataLength < 0) || (InputBuffer.Count >= NofLengthBytes + DataLength + 1);
				}
			}
		}

		/// <summary>
		/// One payload: empty when no whole frame is waiting, null on a protocol error (bad length
		/// check or checksum), after which the queued bytes are dropped.
		/// </summary>
		public virtual byte[] GetData()
		{
			byte[] DataBuffer;

			lock (InputBuffer)
			{
				if (InputBuffer.Count < NofLengthBytes)
					return new byte[0];

				int DataLength = GetDataLength(InputBuffer.GetRange(0, NofLengthBytes).ToArray());

				if (DataLength < 0)
				{
					InputBuffer.Clear();
					ErrorMessage = "CommBase GetData - Invalid Data Length";
					ErrorException = null;
					return null;
				}

				if (InputBuffer.Count < NofLengthBytes + DataLength + 1)
					return new byte[0];

				DataBuffer = InputBuffer.GetRange(NofLengthBytes, DataLength).ToArray();
				byte Checksum = InputBuffer[NofLengthBytes + DataLength];
				InputBuffer.RemoveRange(0, NofLengthBytes + DataLength + 1);

				if (Helper.CalcChecksum(DataBuffer) != Checksum)
				{
					InputBuffer.Clear();
					ErrorMessage = "CommBase GetData - Invalid Checksum";
					ErrorException = null;
					return null;
				}
			}

			ResetTimeOut();

			if ((DataBuffer.Length > 0) && (DataBuffer[0] == SyncPid))
				SyncPid = -1;

			return DataBuffer;
		}

		#endregion

		#region Send

		public void AddSendBuffer(byte[] DataBuffer)
		{
			lock (SendBuffer)
				SendBuffer.Add(DataBuffer);
		}

		public void ClearSendBuffer()
		{
			lock (SendBuffer)
				SendBuffer.Clear();
		}

		/// <summary>
		/// Sends the oldest buffered packet; false when none is waiting. The data thread calls it
		/// once a pass, so what the adapter sends is read between writes.
		/// </summary>
		public bool CheckSendBuffer()
		{
			lock (SendLock)
			{
				byte[] DataBuffer;

				lock (SendBuffer)
				{
					if (SendBuffer.Count == 0)
						return false;

					DataBuffer = SendBuffer[0];
					SendBuffer.RemoveAt(0);
				}

				IsSendingData = true;
				SendClientData(DataBuffer, DataBuffer.Length);
				IsSendingData = false;
				return true;
			}
		}

		public virtual bool SendClientData(byte[] DataBuffer, int DataLength)
		{
			return true;
		}

		#endregion

		#region Time-outs

		public void ResetTimeOut()
		{
			LastDataTime = DateTime.Now.Ticks;
			IsTimedOut = false;
		}

		/// <summary>
		/// True when nothing has come for DataTimeoutInterval milliseconds.
		/// </summary>
		public bool TimedOut()
		{
			if (IgnoreTimeout)
				return false;

			if (Helper.TimeDiff(LastDataTime) > DataTimeoutInterval)
				IsTimedOut = true;

			return IsTimedOut;
		}

		#endregion

		#region Events

		public void RaiseEvent(EventIds EventId)
		{
			LastEventId = EventId;

			if (HandleCommEvent != null)
				HandleCommEvent(EventId);
		}

		public void LogNotificationError(string Message, EventIds EventId)
		{
			ErrorMessage = Message;
			ErrorException = null;
			Helper.LogMessage(Message);
			RaiseEvent(EventId);
		}

		public virtual void RaiseDataError(string Message)
		{
			RaiseDataError(Message, null);
		}

		public virtual void RaiseDataError(string Message, Exception ex)
		{
			ErrorMessage = Message;
			ErrorException = ex;
			RaiseEvent(EventIds.DataError);
		}

		public void RaiseSystemError(string Message, Exception ex)
		{
			ErrorMessage = Message;
			ErrorException = ex;
			RaiseEvent(EventIds.SystemError);
		}

		#endregion

		public void Dispose()
		{
			Dispose(false);
		}

		public virtual void Dispose(bool Internal)
		{
			if (DisconnectedTimer != null)
			{
				DisconnectedTimer.Dispose();
				DisconnectedTimer = null;
			}
		}

		#region The other version's queues and signal

		/// <summary>
		/// The packets waiting to go to the adapter.
		/// </summary>
		public IReadOnlyCollection<byte[]> PacketQueue
		{
			get
			{
				lock (SendBuffer)
					return SendBuffer.ToArray();
			}
		}

		/// <summary>
		/// The payloads of the whole frames received and waiting to be read.
		/// </summary>
		public IReadOnlyCollection<byte[]> MessageQueue
		{
			get
			{
				List<byte[]> Messages = new List<byte[]>();
				lock (InputBuffer)
				{
					int Start = 0;
					while (Start + NofLengthBytes <= InputBuffer.Count)
					{
						int DataLength = GetDataLength(InputBuffer.GetRange(Start, NofLengthBytes).ToArray());
						if (DataLength < 0 || Start + NofLengthBytes + DataLength + 1 > InputBuffer.Count)
							break;
						Messages.Add(InputBuffer.GetRange(Start + NofLengthBytes, DataLength).ToArray());
						Start += NofLengthBytes + DataLength + 1;
					}
				}
				return Messages;
			}
		}

		/// <summary>
		/// The link's signal in dBm: App.SignalStrengthNA on a link that gives none (a classic
		/// Bluetooth socket), App.SignalStrengthError when the reading fails.
		/// </summary>
		public virtual Task<int> GetSignalStrength()
		{
			return Task.FromResult(App.SignalStrengthNA);
		}

		#endregion
	}
}
