/*
 * Connects to an adapter over Bluetooth LE on Android, writes packets to GATT characteristics and
 * queues the values of incoming notifications. StartConnection starts an LE scan and polls until
 * IsAdapterConnected is set, the scan times out or the discovery timeout passes. The scan callback
 * picks a matching device and calls ConnectGatt. The GATT callback discovers services once
 * connected, and GetGattServices stores the adapter and client characteristics. A 200 ms timer
 * then enables notifications on every characteristic of both services and sets IsAdapterConnected.
 * Each descriptor write blocks until OnDescriptorWrite sets DescriptorUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using Android.Bluetooth;
using Android.Content;

namespace FennoVan
{
	public class CommBLE : Bluetooth
	{
		//Constants
		public const ushort MinIntervalDefault = 1000;

        //Class Objects
		private Context Activity;
		public BluetoothDevice BTDevice;
		private BluetoothGatt BLEGatt;
		private GattCallback BLEGattCallback;
		private BLEScanCallbackClass BLEScanCallback;
		/// <summary>
		/// Last profile state reported by OnConnectionStateChange; ConnectGatt closes the current
		/// connection first whenever this is not Disconnected.
		/// </summary>
		private ProfileState ConnectionState;

		//Public Control & Settings
		private bool IsConnectToGatt = true;
		public bool IsScanning=false;
		/// <summary>
		/// Set only by NotificationsTimerElapsed after notifications have been requested;
		/// StartConnection's wait loop and SendClientData both depend on it.
		/// </summary>
		public bool IsAdapterConnected=false;

		/// <summary>
		/// Set by WaitForScanTimeout when a scan is still running after 3 seconds, which ends
		/// StartConnection's wait loop early.
		/// </summary>
		private bool IsScanTimedOut;
		private const int ScanTimeoutInterval = 10000;	//10 seconds

		private int ConnectionTimeoutInterval;

		//Settings
		public BluetoothGattCharacteristic J1939DataCharacteristic;
		public BluetoothGattCharacteristic J1708DataCharacteristic;
        public BluetoothGattCharacteristic ClientPacket1Characteristic;
        public BluetoothGattCharacteristic ClientPacket2Characteristic;
        public BluetoothGattCharacteristic ClientPacket3Characteristic;

		//Settings
		private BluetoothGattService GenericAccess;
		
		private BluetoothGattService GenericAttribute;

		private BluetoothGattService AdapterService;

		private BluetoothGattService ClientService;

		/// <summary>
		/// Type byte placed first in each packet SendClientData writes; only the client values 3 to
		/// 5 are written here.
		/// </summary>
		private const byte J1939Packet = 1;
		private const byte J1708Packet = 2;
		private const byte ClientPacket1 = 3;
		private const byte ClientPacket2 = 4;
		private const byte ClientPacket3 = 5;

		/// <summary>
		/// Payload sizes; SendClientData chooses the smallest client size that holds the data and
		/// pads the rest with zeros.
		/// </summary>
		private const short J1939PacketLength = 24;
		private const short J1708PacketLength = 32;
		private const short ClientPacket1Length = 16;
		private const short ClientPacket2Length = 32;
		private const short ClientPacket3Length = 264;

		private const int WaitForScanInterval = 3000;
		private const int NotificationsInterval = 200;

		/// <summary>
		/// Set by OnDescriptorWrite and polled by WaitForDescriptorUpdate, so each descriptor write
		/// waits for the previous one's callback.
		/// </summary>
		private bool DescriptorUpdated;

        private Queue InputPackets = new Queue();
        private ArrayList SendBuffer = new ArrayList();

        private Timer WaitForScanTimer = new Timer(WaitForScanInterval);
        private Timer NotificationsTimer = new Timer(NotificationsInterval);
       
        
        /// <summary>
        /// Upper-case UUID strings of characteristics whose notifications were enabled;
        /// StopNotification only disables characteristics listed here.
        /// </summary>
        private ArrayList IsCharacteristicNotification=new ArrayList();

		//Constants

        #region Service UUIDS
        public const string GenericAccessServiceUUID = "00001800-0000-1000-8000-00805F9B34FB";
		public const string GenericAttributeServiceUUID = "00001801-0000-1000-8000-00805F9B34FB";

		/// <summary>
		/// Client Characteristic Configuration descriptor, written to turn a characteristic's
		/// notifications on or off.
		/// </summary>
		public const string ClientCharacteristicConfigUUID = "00002902-0000-1000-8000-00805f9b34fb";

		/// <summary>
		/// Kept upper case because discovered UUIDs are upper-cased before they are compared with
		/// these constants.
		/// </summary>
		public const string AdapterServiceUUID = "B65D50EF-DB0A-4F24-9E32-189BF1D5F6D5";
		public const string ClientServiceUUID = "1D7F10C5-A793-43D5-82B2-464A74E795BE";
		public const string J1939DataCharacteristicUUID = "C5A7757D-04E7-410A-AA0F-2614427FB1F6";
		public const string J1708DataCharacteristicUUID = "B972D4E5-238C-43A3-8DAB-C3265268B978";
        public const string ClientPacket1CharacteristicUUID = "4526E59B-A6E6-40EA-A842-972883E7FB3C";
        public const string ClientPacket2CharacteristicUUID = "DE106755-294C-4B02-8103-06BE37461300";
        public const string ClientPacket3CharacteristicUUID = "17E7A79A-9BCC-4F15-9508-C84CC9179101";
        #endregion

		/// <summary>
		/// If the scan callback can't be created, the constructor returns early: IsConnectToGatt is
		/// cleared, no timer handlers are attached and no GATT callback is made. BLEScanCallback
		/// stays null, so StartConnection and Disconnect skip scanning and GATT work.
		/// </summary>
		public CommBLE(CommHandler HandleCommEvent)
		{
			BaseComm(HandleCommEvent);

			try
			{
				//Create Scan Callback
				this.BLEScanCallback = new BLEScanCallbackClass(this);
			}	
			catch
			{
				this.IsConnectToGatt = false;
				return;
			}

			WaitForScanTimer.Elapsed += new ElapsedEventHandler(WaitForScanTimeout);
			
			//Create Gatt Callback
			BLEGattCallback = new GattCallback(this);

            NotificationsTimer.Elapsed +=new ElapsedEventHandler(NotificationsTimerElapsed);
		}

		public override void InitializeComm()
		{
			// ConnectGatt uses this context, so InitializeComm must run before a connection
			// starts.
			Activity = DalleLor.DeviceHelper.Activity;

			IsScanning = false;
			IsAdapterConnected = false;
			this.DeviceName = "";
			this.DeviceAddress = "";

			this.SendBuffer = new ArrayList();

			// The stored timeout is in seconds and is turned into milliseconds for
			// StartConnection's loop; for example, 15 becomes 15000.
			this.ConnectionTimeoutInterval = AppData.Storage.Data.DiscoveryTimeout*1000;

			ClearInputPackets();
		}

		public override void Disconnect()
		{
			this.Disconnect(false);
		}

		public override void Disconnect(bool WaitForDisconnect)
		{
			base.Disconnect(WaitForDisconnect);

			// With no Bluetooth adapter there is nothing to stop, so the state goes straight to
			// NotConnected.
			if (BTAdapter == null)
			{
				State = CommStates.NotConnected;
				return;
			}
			else
			{
				State = CommStates.Disconnecting;
			}

			try
			{
				if (BTAdapter.IsEnabled)
				{
					// Scanning, notifications and GATT are torn down only when the scan callback
					// exists, the same condition under which StartConnection scans.
					if (this.BLEScanCallback != null)
					{
						StopScan();

						StopNotifications();

						ClearInputPackets();

						DisconnectGatt();
					}

					DisableBluetooth();
					IsAdapterConnected = false;
                }

                // With WaitForDisconnect the final state is left to the disconnected timer;
                // otherwise it becomes Disconnected at once. An exception is swallowed and leaves
                // the state at Disconnecting.
                if (WaitForDisconnect)
                {
                	StartDisconnectedTimer();
                }
				else
				{	
					State = CommStates.Disconnected;
				}
			}
			catch
			{
			}

			return;
		}

		/// <summary>
		/// Errors, including a null BLEGatt before any connection was made, are ignored so that
		/// Disconnect can go on.
		/// </summary>
		private void DisconnectGatt()
		{
			//Disconnect Gatt
			try
			{
				this.BLEGatt.Disconnect();
				this.BLEGatt.Close();
			}
			catch
			{
			}

			return;
		}

		public override void StartConnection()
		{
			// Milliseconds waited so far, counted in 10 ms steps as the loop sleeps.
			int ConnectionTestInterval = 0;

			base.StartConnection();

			IsAdapterConnected = false;

			try
			{
				if (this.BLEScanCallback != null)
				{	
					// Stopping first resets any earlier scan and its timer before a fresh scan
					// starts.
					StopScan();
					StartScan();

					// Blocks the calling thread and polls every 10 ms. Once a device is found,
					// StopScan also stops the 3-second scan timer, so from then on only
					// ConnectionTimeoutInterval limits the wait; with 15000 ms the loop breaks
					// after about 1500 passes.
					while (!IsAdapterConnected && !IsScanTimedOut)
					{
						System.Threading.Thread.Sleep(10);
						ConnectionTestInterval += 10;

						if (ConnectionTestInterval > ConnectionTimeoutInterval)
						{
							break;
						}
					}
				}

				IsConnecting = false;

				if (IsAdapterConnected)
				{
					AdapterConnected();
				}
				else
				{
					State = CommStates.NotConnected;
				}
			}
			catch (Exception ex)
			{
				IsConnecting = false;
				RaiseSystemError("CommBLE StartConnection", ex);
			}
		}
		
		private void AdapterConnected()
		{
			base.State = CommStates.Connected;

			// A BLE connection raises the stored MinInterval to at least 1000 and saves it; the
			// warning is shown only when the value was changed.
			if (AppData.Storage.Data.MinInterval < 1000)
			{
				AppData.Storage.Data.MinInterval = 1000;
				AppData.Storage.Save();

				AppBase.Alert.ShowAlert(Language.Base.Alert_AndroidBLEWarning1);
			}
		}

        private void RaiseConnectionError()
        {
			// Every failed GATT status ends here: KillApp is set before AndroidBLEError is raised.
			AppBase.KillApp = true;
            RaiseEvent(CommBase.EventIds.AndroidBLEError);
        }

		public void ConnectGatt(BluetoothDevice Device)
		{
			try
			{
				//Save Device
				this.BTDevice = Device;
				
				// An existing connection is disconnected and closed before BLEGatt is replaced by
				// the new one.
				if (this.ConnectionState != ProfileState.Disconnected)
				{
					DisconnectGatt();
				}

				//Connect Gatt
				this.BLEGatt = Device.ConnectGatt(Activity, true, this.BLEGattCallback);
			}
			catch(Exception ex)
			{
				RaiseSystemError("CommBLE ConnectGatt",ex);
			}
		}

		public void StartScan()
		{
			try
			{
				IsScanning = true;
				// Cleared here so that a timeout from an earlier scan doesn't end the new wait at
				// once.
				IsScanTimedOut = false;

				this.BTAdapter.StartLeScan(this.BLEScanCallback);

				// Fires after 3 seconds; WaitForScanTimeout stops the timer and marks a timeout
				// only if scanning is still going on.
				WaitForScanTimer.Start();
			}
			catch (Exception ex)
			{
				RaiseSystemError("CommBLE StartScan", ex);
			}
		}

		private void StopScan()
		{
			try
			{
				IsScanning = false;
				WaitForScanTimer.Stop();
				this.BTAdapter.StopLeScan(this.BLEScanCallback);
			}
			catch (Exception ex)
			{
				RaiseSystemError("CommBLE StopScan", ex);
			}
		}
		private void WaitForScanTimeout(object sender, ElapsedEventArgs e)
		{
            // Stopped first because a System.Timers.Timer repeats by default.
            WaitForScanTimer.Stop();

			// A scan that was already stopped because a device was found is not marked as timed
			// out.
			if (IsScanning)
            {
                StopScan();
                IsScanTimedOut = true;
            }
        }

		private void GetGattServices()
		{
			IList<BluetoothGattService> Services;
			string uuid;

			try
			{

				//Get Bluetooth Gatt Services
				Services = BLEGatt.Services;

				if (Services == null) return;

				foreach (BluetoothGattService Service in Services)
				{
					// Java UUID strings are lower case, so they are upper-cased to match the
					// constants.
					uuid = Service.Uuid.ToString().ToUpper();

					if (uuid.Equals(GenericAccessServiceUUID))
					{
						this.GenericAccess = Service;
					}
					else if (uuid.Equals(GenericAttributeServiceUUID))
					{
						this.GenericAttribute = Service;
					}
					else if (uuid.Equals(AdapterServiceUUID))
					{
						this.AdapterService = Service;

                        //Get Characteristics
                        BluetoothGattCharacteristic ServiceCharacteristic;

                        // Only the J1939 and J1708 characteristics are stored from the adapter
                        // service, but NotificationsTimerElapsed enables notifications on all of
                        // its characteristics.
                        for (int i = 0; i < AdapterService.Characteristics.Count; i++)
                        {
                            ServiceCharacteristic = AdapterService.Characteristics[i];

                            if (ServiceCharacteristic.Uuid.ToString().ToUpper() == J1939DataCharacteristicUUID)
                            {
                                this.J1939DataCharacteristic = ServiceCharacteristic;
                            }
                            else if (ServiceCharacteristic.Uuid.ToString().ToUpper() == J1708DataCharacteristicUUID)
                            {
                                this.J1708DataCharacteristic = ServiceCharacteristic;
                            }
                        }
                    }
					else if (uuid.Equals(ClientServiceUUID))
					{
						this.ClientService = Service;

						//Get Characteristics
						BluetoothGattCharacteristic ServiceCharacteristic;
					
						for (int i = 0; i < ClientService.Characteristics.Count; i++)
						{
							ServiceCharacteristic = ClientService.Characteristics[i];

							if (ServiceCharacteristic.Uuid.ToString().ToUpper() == ClientPacket1CharacteristicUUID)
							{
								this.ClientPacket1Characteristic = ServiceCharacteristic;
							}
							else if (ServiceCharacteristic.Uuid.ToString().ToUpper() == ClientPacket2CharacteristicUUID)
							{
								this.ClientPacket2Characteristic = ServiceCharacteristic;
							}
							else if (ServiceCharacteristic.Uuid.ToString().ToUpper() == ClientPacket3CharacteristicUUID)
							{
								this.ClientPacket3Characteristic = ServiceCharacteristic;
							}
						}
					}
            	}
				
				// Both services are required. OnServicesDiscovered clears them before this call,
				// so one missing from this discovery is reported, for example as "Failed to
				// Discover Client Service." In that case notifications are never started and
				// IsAdapterConnected stays false.
				if (AdapterService == null || ClientService == null)
				{
					string Service = "";

					if (AdapterService == null && ClientService == null)
                    {
                        Service = "Adapter and Client Services.";
                    }
                    else if (AdapterService == null)
                    {
                        Service += "Adapter Service.";
                    }
                    else if (ClientService == null)
                    {
                        Service += "Client Service.";
                    }

					RaiseDataError("CommBLE GetGattServices, Failed to Discover " + Service);
					return;
				}

				//Start Notifications
				StartNotifications();
			}
			catch (Exception ex)
			{
				RaiseSystemError("CommBLE GetGattServices", ex);
			}
		}
		
		public override void StopReceivingData()
		{
			//Stop Notifications
			StopNotification(J1939DataCharacteristic); 
			StopNotification(J1708DataCharacteristic);
		}
		
		public override void StartReceivingData()
		{
			StartNotification(J1939DataCharacteristic); 
			StartNotification(J1708DataCharacteristic);
		}

		/// <summary>
		/// Enabling notifications runs later in the 200 ms timer's handler rather than inside the
		/// discovery callback; that handler blocks on each descriptor write.
		/// </summary>
		private void StartNotifications()
		{
			this.NotificationsTimer.Start();
		}

		/// <summary>
		/// Null services are skipped, and StopNotification writes only to listed characteristics,
		/// so this does nothing when no notification was enabled.
		/// </summary>
		private void StopNotifications()
		{
            //Get Characteristics
            BluetoothGattCharacteristic ServiceCharacteristic;

			if (AdapterService != null)
			{
	            for (int i = 0; i < AdapterService.Characteristics.Count; i++)
	            {
	                ServiceCharacteristic = AdapterService.Characteristics[i];

					StopNotification(ServiceCharacteristic);
	            }
			}

			if (ClientService != null)
			{
				for (int i = 0; i < ClientService.Characteristics.Count; i++)
				{
					ServiceCharacteristic = ClientService.Characteristics[i];

					StopNotification(ServiceCharacteristic);
				}
			}
        }

        private void NotificationsTimerElapsed(object sender, ElapsedEventArgs e)
        {
        	// Stopped at once so that notifications are enabled a single time for each discovery.
        	NotificationsTimer.Stop();

			// The list is rebuilt as each characteristic is enabled again.
			IsCharacteristicNotification.Clear();

            //Get Characteristics
            BluetoothGattCharacteristic ServiceCharacteristic;

            // Both services are non-null here, because GetGattServices starts the timer only after
            // checking them.
            for (int i = 0; i < AdapterService.Characteristics.Count; i++)
            {
                ServiceCharacteristic = AdapterService.Characteristics[i];

				StartNotification(ServiceCharacteristic);
            }

			for (int i = 0; i < ClientService.Characteristics.Count; i++)
			{
				ServiceCharacteristic = ClientService.Characteristics[i];

				StartNotification(ServiceCharacteristic);
			}

            // Set after every characteristic has been tried, including any that raised an error,
            // and this ends StartConnection's wait.
            IsAdapterConnected = true;
        }

		public void StartNotification(BluetoothGattCharacteristic ServiceCharacteristic)
		{
			string uuid;

			try
			{
				uuid = ServiceCharacteristic.Uuid.ToString().ToUpper();
				// The UUID is removed first, so a failed or descriptor-less enable leaves it off
				// the list, and repeated calls never add it twice.
				IsCharacteristicNotification.Remove(uuid);

				//Start Notifications
				BLEGatt.SetCharacteristicNotification(ServiceCharacteristic, true);
				// Copies the platform's enable value into a new byte array for SetValue.
				byte[] EnableNotification = new System.Collections.Generic.List<byte>(Android.Bluetooth.BluetoothGattDescriptor.EnableNotificationValue).ToArray();

				BluetoothGattDescriptor Descriptor = ServiceCharacteristic.GetDescriptor(Java.Util.UUID.FromString(ClientCharacteristicConfigUUID));
				// Without a configuration descriptor, only the local notification flag is set and
				// the characteristic is not added to the list.
				if (Descriptor == null) return;
				Descriptor.SetValue(EnableNotification);

				BLEGatt.WriteDescriptor(Descriptor);

				// Waits up to about 700 ms for OnDescriptorWrite; the UUID is added even if the
				// wait ran out.
				WaitForDescriptorUpdate();
				IsCharacteristicNotification.Add(uuid);
			}
			catch (Exception ex)
			{
				RaiseSystemError("CommBLE StartAdapterNotification", ex);
			}
		}

		public void StopNotification(BluetoothGattCharacteristic ServiceCharacteristic)
		{
			string uuid;

			try
			{
				if (ServiceCharacteristic == null)  return;

				uuid = ServiceCharacteristic.Uuid.ToString().ToUpper();

				// Characteristics that were never enabled are skipped, so repeated stops write
				// nothing.
				if (!IsCharacteristicNotification.Contains(uuid)) return;

				//Stop Notifications
				BLEGatt.SetCharacteristicNotification(ServiceCharacteristic, false);
				byte[] DisableNotification = new System.Collections.Generic.List<byte>(BluetoothGattDescriptor.DisableNotificationValue).ToArray();

				BluetoothGattDescriptor Descriptor = ServiceCharacteristic.GetDescriptor(Java.Util.UUID.FromString(ClientCharacteristicConfigUUID));
				Descriptor.SetValue(DisableNotification);

				BLEGatt.WriteDescriptor(Descriptor);

				WaitForDescriptorUpdate();
				IsCharacteristicNotification.Remove(uuid);
			}
			catch (Exception ex)
			{
				RaiseSystemError("CommBLE StopAdapterNotification", ex);
			}
		}

		/// <summary>
		/// Polls every 50 ms and gives up once more than 700 ms have passed, which is after 15
		/// sleeps, or 750 ms.
		/// </summary>
		private void WaitForDescriptorUpdate()
		{
			DescriptorUpdated = false;
			int TimeWaited = 0;

			while (DescriptorUpdated==false)
			{
				System.Threading.Thread.Sleep(50);
				TimeWaited += 50;

				if (TimeWaited > 700) break;
			}
		}

		public override bool SendClientData(byte[] DataBuffer, int DataLength)
		{
			// After the base call, the smallest packet that fits is chosen. For example, 20 bytes
			// exceed 16 but fit 32, giving type 4 and a 33-byte buffer: the type in byte 0, the
			// data in bytes 1 to 20 and zeros after that. More than 264 bytes is rejected as a
			// data error.
			byte DataType;
			short DataPacketLength;

			try
			{
				// With no adapter connected it returns true without sending anything.
				if (!IsAdapterConnected) return true;

				base.SendClientData(DataBuffer, DataLength);

				//Determine Data Type and Length
				if (DataLength <= ClientPacket1Length)
				{
					DataType = ClientPacket1;
					DataPacketLength = ClientPacket1Length;
				}
				else if (DataLength <= ClientPacket2Length)
				{
					DataType = ClientPacket2;
					DataPacketLength = ClientPacket2Length;
				}
				else if (DataLength <= ClientPacket3Length)
				{
					DataType = ClientPacket3;
					DataPacketLength = ClientPacket3Length;
				}
				else
				{
					RaiseDataError("CommBLE SendClientData", new Exception("Invalid Client Data Length"));
					return false;
				}

				//Create Packet
				byte[] OutBuffer = new byte[DataPacketLength + 1];
				OutBuffer[0] = DataType;
				// Copies DataLength bytes, so DataBuffer must hold at least that many; otherwise
				// the copy throws and is reported as a data error.
				Array.Copy(DataBuffer, 0, OutBuffer, 1, DataLength);

				//Write to Characteristic
				switch (DataType)
				{
					case ClientPacket1:
						ClientPacket1Characteristic.SetValue(OutBuffer);
						BLEGatt.WriteCharacteristic(ClientPacket1Characteristic);
						break;
					case ClientPacket2:
						ClientPacket2Characteristic.SetValue(OutBuffer);
						BLEGatt.WriteCharacteristic(ClientPacket2Characteristic);
						break;
					case ClientPacket3:
						ClientPacket3Characteristic.SetValue(OutBuffer);
						BLEGatt.WriteCharacteristic(ClientPacket3Characteristic);
						break;
				}

				// Each send blocks the caller for 100 ms after the write is issued.
				System.Threading.Thread.Sleep(100);
				return true;
			}
			catch (Exception ex)
			{
				RaiseDataError("CommBLE SendClientData", ex);
				return false;
			}
		}	
		
		public override void RaiseDataError(string Message, Exception ex)
		{
			// Any data error marks the link Disconnected before the base class reports it.
			State = CommStates.Disconnected;
			base.RaiseDataError(Message, ex);
		}

		//Dispose
		public override void Dispose(bool Internal)
		{
			base.Dispose(Internal);

			// The disconnect and GATT callback disposal run only when a BLE device was found,
			// since OnLeScan sets IsBLE.
			if (IsBLE)
			{
				this.Disconnect();

				if (BLEGattCallback!=null)
				{
					BLEGattCallback.Dispose();
					BLEGattCallback=null;
				}

				// Removing a newly made delegate works because delegates for the same method and
				// target compare equal.
				this.NotificationsTimer.Elapsed -=new ElapsedEventHandler(NotificationsTimerElapsed);
			}

			if (BLEScanCallback != null)
			{
				this.BLEScanCallback.Dispose();
				
				BLEScanCallback=null;

				WaitForScanTimer.Elapsed -= new ElapsedEventHandler(WaitForScanTimeout);
			}
		}

		//Gatt Callback Classes
		#region "Scan Callback"
		public class BLEScanCallbackClass : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
		{
			private CommBLE BLEComm;

			public BLEScanCallbackClass(CommBLE BLEComm)
			{
				this.BLEComm = BLEComm;
			}

			bool IsFennoVanAdapter
			{
				get
				{
					// A match needs the scanned address to contain "00:A0:50:" and the name to be
					// exactly "FennoVan LE".
					return BLEComm.DeviceAddress.Contains("00:A0:50:") && this.BLEComm.DeviceName.Equals("FennoVan LE");
				}
			}

			public void OnLeScan(BluetoothDevice Device, int RSSI, byte[] ScanRecord)
			{
				try
				{
					// Every scanned device overwrites DeviceName and DeviceAddress, so they hold
					// the last device seen, not only a match; a missing name becomes "".
					BLEComm.DeviceName = Device.Name ?? "";
					BLEComm.DeviceAddress = Device.Address;

					// Accepts the last connected adapter, or any matching adapter when
					// connect-to-last is off or no last id is stored.
					if (BLEComm.IsLastConnectedAdapter ||
						(IsFennoVanAdapter &&
						(!AppData.Storage.Data.ConnectToLast || AppData.Storage.Data.LastConnectedId == "")))
					{
						// The scan can report more devices after a match; once IsScanning is
						// false, a second ConnectGatt can't happen.
						if (BLEComm.IsScanning)
						{	
							BLEComm.IsBLE = true;

							BLEComm.StopScan();

							if (BLEComm.IsConnectToGatt)
							{
								BLEComm.ConnectGatt(Device);
							}
						}
					}
				}
				catch(Exception ex)
				{
					BLEComm.RaiseSystemError("CommBLE OnLeScan", ex);
				}
			}

			/// <summary>
			/// Hides Java.Lang.Object.Dispose with an empty body, so CommBLE.Dispose's call
			/// releases nothing here.
			/// </summary>
			public new void Dispose()
			{
			}
		}
		#endregion
		
		#region "Gatt Callback"

		protected class GattCallback : BluetoothGattCallback
		{
			CommBLE BLEComm;

			public GattCallback(CommBLE BLEComm)
			{
				this.BLEComm = BLEComm;
			}

			public override void OnConnectionStateChange(BluetoothGatt Gatt, GattStatus Status, ProfileState NewState)
			{
				try
				{
					base.OnConnectionStateChange(Gatt, Status, NewState);
					// Stored before the status check, so ConnectGatt sees the newest state even
					// after a failure.
					BLEComm.ConnectionState = NewState;

					//Check status
					if(Status != GattStatus.Success)
					{
						// Any non-success status stops scanning, is logged and raises the fatal
						// BLE error, whatever the new state is.
						BLEComm.StopScan();
						Helper.LogMessage("CommBLE OnConnectionStateChange, Gatt Status=" + Status + ", State=" + NewState);
						
						BLEComm.RaiseConnectionError();
                        
                        return;
					}

					switch (NewState)
					{
						case ProfileState.Connected:
							
							BLEComm.StopScan();
							// The result of discovery arrives in OnServicesDiscovered.
							BLEComm.BLEGatt.DiscoverServices();
							break;
						
						case ProfileState.Disconnected:
							
							// A drop counts as an error only when the comm is not already
							// disconnecting or disconnected.
							if (BLEComm.State != CommStates.Disconnecting && 
								BLEComm.State != CommStates.Disconnected)
							{
								Helper.LogMessage("CommBLE OnConnectionStateChange, Gatt Disconnected when Comm State=" + BLEComm.State);
				                BLEComm.RaiseDataError("CommBLE OnConnectionStateChange - Disconnected",null);
				            }
							break;
						
						case ProfileState.Disconnecting:
							break;
					}
				}
				catch(Exception ex)
				{
					BLEComm.RaiseSystemError("CommBLE OnConnectionStateChange", ex);
				}
			}

			public override void OnServicesDiscovered(BluetoothGatt Gatt, GattStatus Status)
			{ 
				base.OnServicesDiscovered(Gatt, Status);

				//Check for success
				if (Status != GattStatus.Success)
				{
					BLEComm.RaiseDataError("CommBLE OnServicesDiscovered, Gatt Status=" + Status);
					return;
				}

				// Cleared so that GetGattServices reflects only this discovery.
				BLEComm.AdapterService = null;
				BLEComm.ClientService = null;

				//Get Characteristics for Services
				BLEComm.GetGattServices();
			}

			public override void OnCharacteristicChanged(BluetoothGatt Gatt, BluetoothGattCharacteristic Characteristic)
			{
				string uuid = Characteristic.Uuid.ToString().ToUpper();
				
				// Values from the five known characteristics are queued; values from others are
				// ignored.
				if (uuid.Equals(J1939DataCharacteristicUUID) ||
					uuid.Equals(J1708DataCharacteristicUUID) ||
					uuid.Equals(ClientPacket1CharacteristicUUID) ||
					uuid.Equals(ClientPacket2CharacteristicUUID) ||
					uuid.Equals(ClientPacket3CharacteristicUUID))
				{
					BLEComm.QueueData(Characteristic.GetValue());
				}
			}	

			public override void OnDescriptorWrite(BluetoothGatt Gatt, BluetoothGattDescriptor Descriptor, GattStatus Status)
			{
				// Any write result, whether it succeeded or not, releases WaitForDescriptorUpdate.
				BLEComm.DescriptorUpdated = true;
			}

			public override void OnReadRemoteRssi(BluetoothGatt Gatt, int Rssi, GattStatus Status)
			{
				// Completes the pending GetSignalStrength; TrySetResult ignores a reading that
				// comes after the source was already completed.
				BLEComm.RssiRead?.TrySetResult(Status == GattStatus.Success ? Rssi : App.SignalStrengthError);
			}
		}	
		#endregion

		/// <summary>
		/// Replaced on each GetSignalStrength call; the RSSI callback completes whichever source is
		/// current.
		/// </summary>
		private System.Threading.Tasks.TaskCompletionSource<int> RssiRead;

		/// <summary>
		/// The signal of the connected adapter as the GATT reads it, waiting a second at most.
		/// </summary>
		public override async System.Threading.Tasks.Task<int> GetSignalStrength()
		{
			if (BLEGatt == null || !IsConnected)
				return App.SignalStrengthNA;

			RssiRead = new System.Threading.Tasks.TaskCompletionSource<int>();
			if (!BLEGatt.ReadRemoteRssi())
				return App.SignalStrengthError;

			// Whichever finishes first decides the result: the RSSI reading, or the 1000 ms delay,
			// which gives SignalStrengthError.
			System.Threading.Tasks.Task Read = await System.Threading.Tasks.Task.WhenAny(RssiRead.Task, System.Threading.Tasks.Task.Delay(1000));
			return Read == RssiRead.Task ? RssiRead.Task.Result : App.SignalStrengthError;
		}
	}
}
