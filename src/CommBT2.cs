/*
 * Connects to a device over a classic Bluetooth RFCOMM socket and exchanges framed packets with
 * it. StartConnection first tries bonded devices, then falls back to discovery: a background
 * thread registers a broadcast receiver and starts scanning while the caller blocks until State
 * leaves Discovering. Found devices arrive through HandleAction, which connects to a matching one,
 * and a repeating timer ends a scan that finds nothing. Once connected, IsDataAvailable reads
 * length-prefixed packets into the base queue, and SendClientData writes outgoing data between a
 * fixed prefix and suffix.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;
using Android.Bluetooth;
using Android.Content;
using Java.Util;
using DalleLor;

namespace FennoVan
{
	public class CommBT2 : Bluetooth
	{
		/// <summary>
		/// Service record UUID used for both secure and insecure socket creation.
		/// </summary>
		private readonly UUID BT_UUID = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
		private BluetoothSocket Socket;
        private ArrayList SendBuffer = new ArrayList();
        private byte[] MessagePrefix = Encoding.UTF8.GetBytes("+DBEG");
        private byte[] MessageSuffix = Encoding.UTF8.GetBytes("+DEND");
        private const string CustomSniffCommand = "+SNIF";
        /// <summary>
        /// Tick timestamp of the last sniff command; IsDataAvailable compares it through
        /// Helper.TimeDiff with CustomSniffWaitTime to throttle these sends.
        /// </summary>
        private long CustomSniffTime = DateTime.Now.Ticks;
        private long CustomSniffWaitTime = 1000;
        /// <summary>
        /// Ceiling for the automatic growth of the stored MaxCommRetrys in ConnectDevice.
        /// </summary>
        private const short MaxAutoRetrys = 50;
		
		/// <summary>
		/// BTPairing and BTReceiving are set while a connect attempt or a found-device broadcast is
		/// in progress; DiscoveryTimedOut clears one per tick instead of ending the scan, so
		/// activity extends discovery by a timer period.
		/// </summary>
		private bool BTPairing = false;
		private bool BTReceiving = false;
        private bool FoundDevice = false;
		private Thread DiscoveryThread;
		private System.Timers.Timer DiscoveryTimer;
		public BroadcastReceiver DiscoveryReceiver;
        /// <summary>
        /// Static so the nested receiver can read it; once set, OnReceive ignores broadcasts that
        /// arrive after unregistering. It is reset before each registration.
        /// </summary>
        private static bool ReceiverUnregistered = false;

        /// <summary>
        /// Packet layout read by GetPacketData: NofLengthBytes header bytes, DataLength data bytes,
        /// then one trailing byte; StreamBuffer holds one packet at a time.
        /// </summary>
        private const int NofLengthBytes = 3;
        private const int MaxMessageData = 259;
        private const int MaxMessageSize = 264;
        private byte[] StreamBuffer = new byte[MaxMessageSize];
        private Stream BaseStream;
		private int DataByte;
		private int BufferIndex;
		private int DataLength;
		private int MessageLength;
        private Stream OutStream;

		public CommBT2(CommHandler HandleCommEvent)
		{
			BaseComm(HandleCommEvent);
		}

		/// <summary>
		/// Must run before a connection needs discovery, because StartDiscovery returns at once
		/// when DiscoveryReceiver is null. Subscribes HandleAction and wraps the event in a new
		/// receiver.
		/// </summary>
		public override void InitializeComm()
		{
			BTPairing = false;
			BTReceiving = false;
            FoundDevice = false;
            ReceiverUnregistered = false;
            HandleReceiverEvent += new BroadcastReceiverClass.HandleReceiverDelegate(HandleAction);
			DiscoveryReceiver = new BroadcastReceiverClass(HandleReceiverEvent);
            BTReceiving = true;
        }

        /// <summary>
        /// Falls back to Classic when reading Type throws, so such devices still pass the
        /// classic-only filters.
        /// </summary>
        private BluetoothDeviceType GetDeviceType(BluetoothDevice Device)
        {
			try
			{
				return Device.Type;
			}
			catch
			{
                return BluetoothDeviceType.Classic;
			}
        }

        public override void Disconnect()
        {
            Disconnect(false);
        }

        /// <summary>
        /// Tears down in order: discovery timer, streams and socket, then scan and receiver, then
        /// the adapter if this object enabled it. Exceptions are swallowed, and DiscoveryReceiver
        /// is cleared whether or not teardown finished.
        /// </summary>
        public override void Disconnect(bool WaitForDisconnect)
        {
            base.Disconnect(WaitForDisconnect);
			if (BTAdapter == null)
			{
				State = CommStates.NotConnected;
				return;
			}
            State = CommStates.Disconnecting;
			try
			{
                if (DiscoveryTimer != null)
                {
					StopDiscoveryTimer();
				}
				DisconnectSocket();
                if (DiscoveryReceiver != null)
                {
					CancelDiscovery();
                    // Removing a newly created delegate works because delegate equality compares
                    // target and method, so this detaches the HandleAction handler added in
                    // InitializeComm.
                    HandleReceiverEvent -= new BroadcastReceiverClass.HandleReceiverDelegate(HandleAction);
                    DiscoveryReceiver.Dispose();
                    DiscoveryReceiver = null;
                }
				DisableBluetooth();
                if (WaitForDisconnect)
                {
                    StartDisconnectedTimer();
                }
                else
                {
                    State = CommStates.Disconnected;
                }
            }
			catch (Exception)
			{
			}
            DiscoveryReceiver = null;
        }

        /// <summary>
        /// Closes input, output, then socket, nulling each so GetPacketData and SendClientData see
        /// null and stop.
        /// </summary>
        private void DisconnectSocket()
        {
            if (BaseStream != null)
            {
                BaseStream.Close();
                BaseStream = null;
            }
            if (OutStream != null)
            {
                OutStream.Close();
                OutStream = null;
            }
			if (Socket != null)
			{
				Socket.Close();
				Socket = null;
			}
		}

        /// <summary>
        /// Order of attempts: optional forced unpair and repair, then a direct connect to a bonded
        /// match, then a stop if the remembered device is bonded, and only while State is still
        /// Connecting a blocking discovery.
        /// </summary>
        public override void StartConnection()
		{
			base.StartConnection();
            try
			{
				if (AppData.Storage.Data.ForceUnPair)
				{
					UnPairDevices();
				}
				if (IsPairedConnected())
				{
					return;
				}
                if (IsLastConnectedDevice())
				{
					return;
				}
				if (State != CommStates.Connecting)
				{
				    return;
				}
				StartDiscovery();
			}
			catch (Exception ex)
			{
				RaiseSystemError("CommBT2 StartConnection", ex);
			}
		}

        /// <summary>
        /// A device matches when ConnectToLast is on and its address equals LastConnectedId, or
        /// when its name equals BT2DeviceName and no remembered address is pinned. Example:
        /// ConnectToLast on with an empty LastConnectedId lets any device with that name match.
        /// </summary>
        private bool IsFennoVanAdapter(BluetoothDevice BTDevice)
        {
			return (AppData.Storage.Data.ConnectToLast && BTDevice.Address.Equals(AppData.Storage.Data.LastConnectedId)) ||
				(BTDevice.Name.Equals(BT2DeviceName) && !(AppData.Storage.Data.ConnectToLast && AppData.Storage.Data.LastConnectedId != ""));
        }
        
        /// <summary>
        /// Returns true on the first bonded classic match that connects; a match that fails to
        /// connect moves on to the next bonded device.
        /// </summary>
        private bool IsPairedConnected()
		{
			foreach (BluetoothDevice Device in BTAdapter.BondedDevices)
			{
                if (GetDeviceType(Device) == BluetoothDeviceType.Classic && IsFennoVanAdapter(Device))
                {
					if (ConnectDevice(Device))
					{
						return true;
					}
				}
			}
			return false;
		}

        private bool IsLastConnectedDevice()
		{
			foreach (BluetoothDevice Device in BTAdapter.BondedDevices)
			{
                if (GetDeviceType(Device) == BluetoothDeviceType.Classic && AppData.Storage.Data.ConnectToLast && Device.Address.Equals(AppData.Storage.Data.LastConnectedId))
                {
                    return true;
                }
            }
            return false;
		}

		/// <summary>
		/// Creates an RFCOMM socket, secure or insecure per settings, falling back to insecure if
		/// creation throws, then loops on Connect until the socket reports connected. On success it
		/// stores the streams, device name and address and sets Connected; a null Socket, which
		/// Disconnect can cause from another thread, ends the attempt with false.
		/// </summary>
		private bool ConnectDevice(BluetoothDevice BTDevice)
		{
			try
			{
				BTPairing = true;
				IsConnecting = true;
				var UsedInsecure = AppData.Storage.Data.UseInsecureConnection;
                try
				{
                    if (AppData.Storage.Data.UseInsecureConnection)
					{
						Socket = BTDevice.CreateInsecureRfcommSocketToServiceRecord(BT_UUID);
					}
					else
					{
						Socket = BTDevice.CreateRfcommSocketToServiceRecord(BT_UUID);
					}
                }
				catch (Exception)
				{
					try
					{
						UsedInsecure = true;
						Socket = BTDevice.CreateInsecureRfcommSocketToServiceRecord(BT_UUID);
                    }
					catch (Exception ex2)
					{
						RaiseSystemError("CommBT2 ConnectDevice-1", ex2);
                        BTPairing = false;
                        IsConnecting = false;
                        return false;
					}
                }
			
				// The scan and its timer are stopped first so a timeout cannot fire during the
				// connect loop.
				if (BTAdapter.IsDiscovering)
				{
					BTAdapter.CancelDiscovery();
				}
				StopDiscoveryTimer();
				var NumberRetries = (short)0;
				try
				{
					while (!Socket.IsConnected)
					{
						Thread.Sleep(100);
						try
						{
						    if (IsSocketNull())
						    {
						        return false;
						    }
                            Socket.Connect();
						}
                        catch (Exception ex1)
						{
						    if (IsSocketNull())
						    {
						        return false;
						    }
						    try
						    {
						        // Switches once to an insecure socket for a first-time connection
						        // when allowed. Dropping NumberRetries from 0 to -1 lets the
						        // increment below bring it back to 0, so the switch is not counted
						        // as a retry.
						        if (!UsedInsecure && !AppData.Storage.Data.IgnoreAutoUseInsecureConnection &&
						            AppData.Storage.Data.LastConnectedId == "")
						        {
						            UsedInsecure = true;
						            Socket.Close();
						            Thread.Sleep(2000);
						            Socket = BTDevice.CreateInsecureRfcommSocketToServiceRecord(BT_UUID);
						            Thread.Sleep(2000);
                                    if (NumberRetries == 0)
						            {
                                        NumberRetries--;
						            }
						        }
						        // Retry limit: with MaxCommRetrys 3 and auto growth off, failures
						        // see NumberRetries 0, 1, 2, then 3, so the fourth failed Connect
						        // gives up. With auto growth on and the count below MaxAutoRetrys,
						        // the stored limit is raised by one and saved instead, and the
						        // loop continues.
						        if (NumberRetries == AppData.Storage.Data.MaxCommRetrys)
						        {
						            if (!AppData.Storage.Data.IgnoreAutoCommRetrys && NumberRetries < MaxAutoRetrys)
						            {
						                AppData.Storage.Data.MaxCommRetrys++;
						                AppData.Storage.Save();
						            }
						            else
						            {
						                BTPairing = false;
						                IsConnecting = false;
						                if (NumberRetries > 0 && AppData.Storage.Data.LastConnectedId == "")
						                {
						                    Helper.LogMessage("CommAdapter ConnectDevice - Connection failed after " +
						                                   NumberRetries + " retries.", ex1);
						                }
						                return false;
						            }
						        }
						    }
						    catch (Exception ex2)
						    {
						        if (IsSocketNull())
						        {
						            return false;
						        }
						        RaiseSystemError("CommBT2 ConnectDevice-3", ex2);
                            }
						    NumberRetries++;
						}
					}
				}
				catch (Exception ex)
				{
				    if (IsSocketNull())
				    {
				        return false;
				    }
				    RaiseSystemError("CommBT2 ConnectDevice-4", ex);
				}
				// An insecure fallback that worked is saved, so later connections start insecure.
				if (UsedInsecure && !AppData.Storage.Data.UseInsecureConnection)
				{
					AppData.Storage.Data.UseInsecureConnection = UsedInsecure;
					AppData.Storage.Save();
                    Helper.LogMessage("CommBT2 ConnectDevice - Setting UseInsecureConnection after " + NumberRetries +
                                    " retries.");
                }
                else if (NumberRetries > 0 && AppData.Storage.Data.LastConnectedId == "")
                {
                    Helper.LogMessage("CommAdapter ConnectDevice - Connection succeeded after " + NumberRetries +
                                    " retries.");
                }
                BaseStream = Socket.InputStream;
				OutStream = Socket.OutputStream;
				BTPairing = false;
				IsConnecting = false;
                DeviceName = BTDevice.Name ?? "";
                DeviceAddress = BTDevice.Address;
				State = CommStates.Connected;
				return true;
			}
			catch (Exception ex)
			{
			    if (IsSocketNull())
			    {
			        return false;
			    }
			    RaiseSystemError("CommBT2 ConnectDevice-5", ex);
			}
			BTPairing = false;
			return false;
		}

		/// <summary>
		/// Also clears the pairing and connecting flags, so callers can return false directly.
		/// </summary>
		private bool IsSocketNull()
		{
			if (Socket == null)
			{
				BTPairing = false;
				IsConnecting = false;
			    return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the bond of the first bonded device named BT2DeviceName by invoking the Java
		/// removeBond method through reflection, waits a second, then pairs it again. Returns true
		/// once one device is handled, whether or not the repair succeeded.
		/// </summary>
		private bool UnPairDevices()
		{
			foreach (BluetoothDevice Device in BTAdapter.BondedDevices)
			{
				if (Device.Name.Equals(BT2DeviceName))
				{
                    try
					{
						Device.Class.GetMethod("removeBond", null).Invoke(Device, null);
						Thread.Sleep(1000);
						PairDevice(Device);
						return true;
					}
					catch (Exception)
					{
						continue;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Starts pairing, then tries up to 20 times, a second apart, until UnPairDevices finds a
		/// bonded device with the expected name.
		/// </summary>
		private bool DiscoverPair(BluetoothDevice BTDevice)
		{
			PairDevice(BTDevice);
			for (int Retries = 20; Retries > 0; Retries--)
			{
				if (UnPairDevices())
				{
					return true;
				}
				Thread.Sleep(1000);
			}
			return false;
		}

		/// <summary>
		/// Calls createBond by reflection, then checks the bonded list once a second for up to ten
		/// seconds; any bonded device named BT2DeviceName counts, not only BTDevice. Exceptions
		/// yield false.
		/// </summary>
		private bool PairDevice(BluetoothDevice BTDevice)
        {
            try
            {
                BTDevice.Class.GetMethod("createBond", null).Invoke(BTDevice, null);
                for (int Retries = 10; Retries > 0; Retries--)
                {
                    Thread.Sleep(1000);
                    foreach (BluetoothDevice Device in BTAdapter.BondedDevices)
                    {
                        if (Device.Name.Equals(BT2DeviceName))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
		}
		
		/// <summary>
		/// Blocks the calling thread, polling every 100 ms, until the timer, HandleAction or an
		/// error handler moves State away from Discovering.
		/// </summary>
		private void StartDiscovery()
		{
            if (DiscoveryReceiver == null)
			{
				return;
			}
			DiscoveryThread = new Thread(DiscoverAdapter);
			DiscoveryThread.Start();
			State = CommStates.Discovering;
			while (State == CommStates.Discovering)
			{
				Thread.Sleep(100);
			}
		}
		
		/// <summary>
		/// Runs on DiscoveryThread: resets the activity flags, starts a repeating timer of
		/// DiscoveryTimeout seconds, registers the receiver for ActionFound and starts the scan.
		/// </summary>
		private void DiscoverAdapter()
		{
			try
			{
                if (DiscoveryTimer != null)
				{
					StopDiscoveryTimer();
				}
				BTPairing = false;
				BTReceiving = false;
				ReceiverUnregistered = false;
				DiscoveryTimer = new System.Timers.Timer(AppData.Storage.Data.DiscoveryTimeout * 1000);
                DiscoveryTimer.Elapsed += DiscoveryTimedOut;
				DiscoveryTimer.Start();
				var Filter = new IntentFilter(BluetoothDevice.ActionFound);
                DeviceHelper.Context.RegisterReceiver(DiscoveryReceiver, Filter);
                BTAdapter.StartDiscovery();
			}
			catch (Exception ex)
			{
                State = CommStates.NotConnected;
				RaiseSystemError("CommBT2 StartDiscovery", ex);
			}
		}

		/// <summary>
		/// Runs on a timer thread. A tick that finds BTReceiving or BTPairing set only clears it,
		/// so the scan ends on the first quiet tick; it then retries bonded devices and otherwise
		/// sets NotConnected, which releases StartDiscovery.
		/// </summary>
		private void DiscoveryTimedOut(System.Object sender, ElapsedEventArgs e)
		{
			try
			{
                if (BTReceiving)
				{
					BTReceiving = false;
					return;
				}
				if (BTPairing)
				{
					BTPairing = false;
					return;
				}
				DiscoveryTimer.Stop();
				CancelDiscovery();
			    if (IsPairedConnected())
			    {
			        return;
			    }
			    State = CommStates.NotConnected;
			}
			catch (Exception ex)
			{
                State = CommStates.NotConnected;
                RaiseSystemError("CommBT2 DiscoveryTimedOut", ex);
            }
		}
		
        private void StopDiscoveryTimer()
        {
            if (DiscoveryTimer != null)
            {
                DiscoveryTimer.Stop();
                DiscoveryTimer.Elapsed -= DiscoveryTimedOut;
				DiscoveryTimer.Dispose();
                DiscoveryTimer = null;
            }
        }
        
        /// <summary>
        /// Forwards ActionFound broadcasts to the delegate; an exception is passed on with a fixed
        /// source text in place of the action.
        /// </summary>
        private class BroadcastReceiverClass : BroadcastReceiver
		{
            public delegate void HandleReceiverDelegate(string Action, Intent intent, Exception ex);

            private HandleReceiverDelegate HandleReceiver;

            public BroadcastReceiverClass(HandleReceiverDelegate HandleReceiverEvent)
			{
                HandleReceiver = HandleReceiverEvent;
			}

			public override void OnReceive(Context context, Intent intent)
            {
				try
				{
				    if (ReceiverUnregistered)
				    {
				        return;
				    }
					var action = intent.Action;
					if (action.Equals(BluetoothDevice.ActionFound))
					{
                        HandleReceiver(action, intent, null);
                    }
				}
				catch (Exception ex)
				{
                    HandleReceiver("CommBT2 OnReceive", intent, ex);
				}
			}
		}

		private event BroadcastReceiverClass.HandleReceiverDelegate HandleReceiverEvent;

		/// <summary>
		/// Handles one found device at a time through FoundDevice. Missing, unnamed or non-classic
		/// devices are ignored; a match stops the scan, optionally repairs, then connects, and a
		/// failed connect during discovery sets NotConnected to release StartDiscovery.
		/// </summary>
		private void HandleAction(string Action, Intent intent, Exception OnReceiveException)
		{
			try
			{
                if (OnReceiveException != null)
				{
					CancelDiscovery();
                    State = CommStates.NotConnected;
                    RaiseSystemError(Action, OnReceiveException);
					return;
				}
	            if (Action.Equals(BluetoothDevice.ActionFound))
	            {
                    if (!FoundDevice)
                    {
                        // Marks scan activity so the next timer tick does not end discovery.
                        BTReceiving = true;
                        var BTDevice = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        if (BTDevice == null)
                        {
                            return;
                        }
                        if (BTDevice.Name == null)
                        {
                            return;
                        }
                        if (GetDeviceType(BTDevice) != BluetoothDeviceType.Classic)
                        {
                            return;
                        }
                        if (IsFennoVanAdapter(BTDevice))
                        {
                            FoundDevice = true;
                            CancelDiscovery();
                            if (!IsConnected)
                            {
                                if (AppData.Storage.Data.ForceUnPair)
                                {
                                    DiscoverPair(BTDevice);
                                }
                                if (!ConnectDevice(BTDevice) && State == CommStates.Discovering)
                                {
                                    State = CommStates.NotConnected;
                                }
                            }
                            FoundDevice = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
                CancelDiscovery();
				State = CommStates.NotConnected;
				RaiseSystemError("CommBT2 HandleAction", ex);
			}
		}
    
        /// <summary>
        /// Waits in 100 ms steps until the adapter stops scanning, then unregisters the receiver;
        /// all failures are swallowed, so it can be called when nothing is registered.
        /// </summary>
        private void CancelDiscovery()
		{
			try
			{
				BTAdapter.CancelDiscovery();
				Thread.Sleep(100);
				while (BTAdapter.IsDiscovering)
				{
					Thread.Sleep(100);
				}
                UnregisterReceiver();
            }
            catch
            {
            }
		}

        private void UnregisterReceiver()
        {
			try
			{
                ReceiverUnregistered = true;
                DeviceHelper.Context.UnregisterReceiver(DiscoveryReceiver);
			}
			catch
			{
			}
		}

        /// <summary>
        /// Queued data is reported first; otherwise one full packet is read from the stream, queued
        /// through QueueData, and may trigger a throttled sniff send when IsCustomSniffRequired is
        /// set.
        /// </summary>
        public override bool IsDataAvailable
		{
            get
			{
				if (base.IsDataAvailable)
				{
					return true;
				}
                if (BaseStream == null)
                {
                    return false;
                }
                if (!BaseStream.IsDataAvailable())
                {
                    return false;
                }
				byte[] DataBuffer = GetPacketData();
				if (DataBuffer.Length == 0)
				{
					return false;
				}
				QueueData(DataBuffer);
                if (IsCustomSniffRequired && IsConnected && Helper.TimeDiff(CustomSniffTime) > CustomSniffWaitTime)
				{
					CustomSniffTime = DateTime.Now.Ticks;
					SendCustomSniff();
				}
				return true;
			}
		}

		/// <summary>
		/// Sends a six-byte buffer, the five command bytes plus a trailing zero, without prefix and
		/// suffix; skipped while another send is running.
		/// </summary>
		private void SendCustomSniff()
		{
			if (IsSendingData)
			{
				return;
			}
			byte[] Data = new byte[6];
			Array.Copy(Encoding.UTF8.GetBytes(CustomSniffCommand), Data, 5);
			SendClientData(Data, Data.Length, false);
		}

		/// <summary>
		/// Reads byte by byte until a full packet is in StreamBuffer. When the third byte arrives
		/// GetDataLength gives the data length and MessageLength becomes 3 + DataLength + 1; it
		/// stays -1 until then, so the end check cannot match early. Example: DataLength 5 gives
		/// MessageLength 9, returned when BufferIndex reaches 8. A zero or invalid length, timeout,
		/// reboot or missing stream returns an empty array.
		/// </summary>
		private byte[] GetPacketData()
		{
			DataLength = 0;
			BufferIndex = 0;
			MessageLength = -1;
			ErrorMessage = "";
			try
			{
				while (true)
				{
				    if (BaseStream == null)
				    {
				        return new byte[0];
				    }
					if (Adapter.IsRebooting)
					{
						return new byte[0];
					}
				    if (BaseStream.IsDataAvailable())
				    {
                        DataByte = BaseStream.ReadByte();
                    }
                    else
                    {
                        DataByte = -1;
                    }
				    // No byte available: keep polling until TimedOut reports the wait is over.
				    if (DataByte < 0)
				    {
				        if (TimedOut())
				        {
				            RaiseDataError("CommBT2 GetData - Data Timeout");
				            return new byte[0];
				        }
				        continue;
				    }
				    StreamBuffer[BufferIndex] = (byte)DataByte;
				    if (BufferIndex == NofLengthBytes - 1)
				    {
				        DataLength = GetDataLength(StreamBuffer);
				        if (DataLength == 0)
				        {
				            return new byte[0];
				        }
				        // Rejects lengths that would not fit StreamBuffer together with the header
				        // and the trailing byte.
				        if (DataLength < 0 || DataLength > StreamBuffer.Length - NofLengthBytes - 1)
				        {
				            RaiseDataError("CommBT2 GetData - Invalid Data Length");
				            return new byte[0];
				        }
				        MessageLength = NofLengthBytes + DataLength + 1;
				    }
				    else if (BufferIndex == MessageLength - 1)
				    {
				        var DataBuffer = new byte[MessageLength];
				        Array.Copy(StreamBuffer, DataBuffer, MessageLength);
				        return DataBuffer;
				    }
				    BufferIndex += 1;
				}
			}
			catch (Exception ex)
			{
			    if (BaseStream == null)
			    {
			        return new byte[0];
			    }
			    RaiseDataError("CommBT2 GetData", ex);
			    return new byte[0];
			}
        }

        public override bool SendClientData(byte[] DataBuffer, int DataLength)
        {
            return SendClientData(DataBuffer, DataLength, true);
        }

        /// <summary>
        /// With AddPrefix the data is copied between MessagePrefix and MessageSuffix, so the
        /// written size is DataLength plus ten bytes. A missing stream or empty buffer reports
        /// success without writing; IO exceptions return false without raising an error.
        /// </summary>
        private bool SendClientData(byte[] DataBuffer, int DataLength, bool AddPrefix)
		{
			try
			{
			    if (OutStream == null || DataBuffer.Length == 0)
			    {
			        return true;
			    }
				base.SendClientData(DataBuffer, DataLength);
                if (AddPrefix)
                {
                    var Data = new byte[MessagePrefix.Length + DataLength + MessageSuffix.Length];
                    Array.Copy(MessagePrefix, 0, Data, 0, MessagePrefix.Length);
                    Array.Copy(DataBuffer, 0, Data, MessagePrefix.Length, DataBuffer.Length);
                    Array.Copy(MessageSuffix, 0, Data, MessagePrefix.Length + DataLength, MessageSuffix.Length);
                    OutStream.Write(Data, 0, Data.Length);
                }
                else
                {
                    OutStream.Write(DataBuffer, 0, DataLength);
                }
                return true;
			}
			catch (System.IO.IOException) { }
			catch (Java.IO.IOException) { }
			catch (Exception ex)
			{
				RaiseDataError("CommBT2 SendClientData", ex);
			}
			return false;
		}

        /// <summary>
        /// Marks the link Disconnected before the base handler runs, so any data error also ends
        /// the connection state.
        /// </summary>
        public override void RaiseDataError(string Message, Exception ex)
        {
            State = CommStates.Disconnected;
            base.RaiseDataError(Message, ex);
		}

		/// <summary>
		/// Base disposal runs first, then the full disconnect without waiting.
		/// </summary>
		public override void Dispose(bool Internal)
		{
            base.Dispose(Internal);
            Disconnect();
		}
	}
}
