/*
 * Specialises the Bluetooth transport for BLE adapters. It scans for an adapter, records its name
 * and address, and picks the GATT service and characteristic GUIDs for either the EZ serial
 * variant or the standard adapter. SetGuids sets CommBase.IsEZSerial, and that flag decides
 * whether SendData passes bytes through as they are or wraps them in a tagged, fixed-length client
 * packet. WaitForConnection polls until the connection attempt settles. Disconnect empties the
 * send queue and stops notifications, then orders the base disconnect and the adapter teardown by
 * hardware version.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Linq;

using Acr.UserDialogs;

using Xamarin.Forms;

namespace FennoVan
{
    public class CommBaseBLE : Bluetooth
    {
        const byte J1939Packet = 1;
        const byte J1708Packet = 2;
        /// <summary>
        /// Client packet tags that SendData writes into byte 0 of each non-EZ frame: 3 covers
        /// payloads up to 16 bytes and 4 covers payloads up to 32.
        /// </summary>
        public const byte ClientPacket1 = 3;    // 384 bit
        public const byte ClientPacket2 = 4;    // 768 bit
        public const byte ClientPacket3 = 5;    // wifi
        public const byte SerialPacket = 6;

        public const short J1939PacketLength = 24;  //0x18 = 24
        public const short J1708PacketLength = 32;  //0x20 = 32
        /// <summary>
        /// Sizes that client payloads are padded to; SendData allocates one extra byte for the tag,
        /// so a ClientPacket1 frame is 17 bytes and a ClientPacket2 frame is 33.
        /// </summary>
        public const short ClientPacket1Length = 16;
        public const short ClientPacket2Length = 32;
        public const short ClientPacket3Length = 264;   //0x108 = 264 (UDP packets are 256 bytes max + IP header ( 20 bytes as a minimum), UDP header (8 bytes) = 264)
        const short ClientMaxLength = 264;

        /// <summary>
        /// Standard Bluetooth SIG 16-bit assigned numbers in base-UUID form: the Generic Access
        /// service, the Generic Attribute service, and the Client Characteristic Configuration
        /// descriptor that is written to turn on notifications.
        /// </summary>
        public const string GenericAccessServiceUUID = "00001800-0000-1000-8000-00805F9B34FB";
        public const string GenericAttributeServiceUUID = "00001801-0000-1000-8000-00805F9B34FB";
        public const string ClientCharacteristicConfigUUID = "00002902-0000-1000-8000-00805F9B34FB";


        public const int FennoVan_GAP_ManufacturerId = 0xFFFF;  //65535
        public const int FennoVan_GAP_ManufacturerData = 0xFF;    //255

        public const string EZAdapterServiceUUID = "65333333-A115-11E2-9E9A-0800200CA100";
        public const string EZAdapterCharacteristicUUID = "65333333-A115-11E2-9E9A-0800200CA102";

        /// <summary>
        /// This string equals the EZ adapter service string, so on the EZ path SetGuids gives
        /// AdapterServiceGuid and ClientServiceGuid the same value; only the characteristics
        /// differ.
        /// </summary>
        public const string EZClientServiceUUID = "65333333-A115-11E2-9E9A-0800200CA100";
        public const string EZClientCharacteristicUUID = "65333333-A115-11E2-9E9A-0800200CA101";

        public const string AdapterServiceUUID = "B65D50EF-DB0A-4F24-9E32-189BF1D5F6D5";
        public const string J1939DataCharacteristicUUID = "C5A7757D-04E7-410A-AA0F-2614427FB1F6";
        public const string J1708DataCharacteristicUUID = "B972D4E5-238C-43A3-8DAB-C3265268B978";

        public const string ClientServiceUUID = "1D7F10C5-A793-43D5-82B2-464A74E795BE";
        public const string ClientPacket1CharacteristicUUID = "4526E59B-A6E6-40EA-A842-972883E7FB3C";
        public const string ClientPacket2CharacteristicUUID = "DE106755-294C-4B02-8103-06BE37461300";
        public const string ClientPacket3CharacteristicUUID = "17E7A79A-9BCC-4F15-9508-C84CC9179101";


        /// <summary>
        /// Filled by SetGuids from the constants above. Any GUID the chosen variant does not set
        /// keeps its prior value, which is Guid.Empty on a fresh object.
        /// </summary>
        public Guid AdapterServiceGuid;
        public Guid ClientServiceGuid;

        public Guid J1939DataCharacteristicGuid;
        public Guid J1708DataCharacteristicGuid;
        public Guid ClientPacket1CharacteristicGuid;
        public Guid ClientPacket2CharacteristicGuid;
        public Guid ClientPacket3CharacteristicGuid;






        public byte[] MessagePrefix = Encoding.UTF8.GetBytes("+DBEG");
        public byte[] MessageSuffix = Encoding.UTF8.GetBytes("+DEND");

        public CommBaseBLE()
        {

        }

        /// <summary>
        /// These strings match the key names of CoreBluetooth's advertisement-data dictionary for
        /// manufacturer data and the advertised local name.
        /// </summary>
        public static string ManufacturerDataKey = "kCBAdvDataManufacturerData";
        public static string DeviceNameKey = "kCBAdvDataLocalName";

        public const int _PairingTimeout = 10;
        /// <summary>
        /// Fixed at 10 for BLE; CommBaseBT2 in this document returns 20.
        /// </summary>
        public override int PairingTimeout
        {
            get
            {
                return _PairingTimeout;
            }
        }

        /// <summary>
        /// Runs one scan cycle in order: start, wait for WaitForAdapter, stop, so scanning has
        /// stopped before any result is returned. Success requires a non-empty BTDeviceName,
        /// present firmware and IsValidAdapter returning true. DeviceName and the adapter address
        /// are recorded before the last two checks, so they stay set even when false is returned.
        /// </summary>
        public async Task<bool> ScanForAdapter()
        {
            await StartScanning(false);
            await WaitForAdapter();
            await StopScanning();
            if (BTDeviceName == "")   // nothing found
                return false;

            DeviceName = BTDeviceName;
            Adapter.DeviceAddress = BTDeviceAddress;

            // check to see if missing firmware - ignore if we are in firmware update mode
            if (Adapter.IsMissingFirmware)
                return false;

            // check to see that it is a valid FennoVan adapter (could be an IOS device)
            if (!IsValidAdapter())
                return false;

            // Reached only for an accepted adapter, so the GUID set and the EZ flag match the
            // device just found.
            SetGuids();
            return true;
        }

        /// <summary>
        /// Polls every 100 ms and ends on whichever comes first: the adapter connects,
        /// App.IsConnectionTimedOut turns true, or State leaves Discovering/Connecting. The method
        /// has no timeout of its own, so it depends on one of those values changing. Its result is
        /// IsAdapterConnected as read after the loop.
        /// </summary>
        public async Task<bool> WaitForConnection()
        {
            // check to see if adapter is connected
            while (!IsAdapterConnected && 
                !App.IsConnectionTimedOut &&
                (State == CommStates.Discovering || State == CommStates.Connecting))
                await Helper.SleepAsync(100);


            return IsAdapterConnected;
        }

        public void SetGuids()
        {
            // The EZ choice rests on the device-name prefix, while the EZ-C flag needs the exact
            // full name. The EZ path sets only four GUIDs; the J1708 and client packet 2/3 GUIDs
            // are left unchanged.
            CommBase.IsEZSerial = DeviceName.StartsWith(CommBase.BLEDeviceNameEZ);
            if (CommBase.IsEZSerial)
            {
                Adapter.IsBluetoothEZBLE = true;
                Adapter.IsBluetoothEZBLEC = DeviceName == CommBase.BLEDeviceNameEZC;
                AdapterServiceGuid = Guid.Parse(CommBaseBLE.EZAdapterServiceUUID);
                J1939DataCharacteristicGuid = Guid.Parse(CommBaseBLE.EZAdapterCharacteristicUUID);
                ClientServiceGuid = Guid.Parse(CommBaseBLE.EZClientServiceUUID);
                ClientPacket1CharacteristicGuid = Guid.Parse(CommBaseBLE.EZClientCharacteristicUUID);
            }
            else
            {
                Adapter.IsBluetoothBLE = true;
                AdapterServiceGuid = Guid.Parse(CommBaseBLE.AdapterServiceUUID);
                J1939DataCharacteristicGuid = Guid.Parse(CommBaseBLE.J1939DataCharacteristicUUID);
                J1708DataCharacteristicGuid = Guid.Parse(CommBaseBLE.J1708DataCharacteristicUUID);
                ClientServiceGuid = Guid.Parse(CommBaseBLE.ClientServiceUUID);
                ClientPacket1CharacteristicGuid = Guid.Parse(CommBaseBLE.ClientPacket1CharacteristicUUID);
                ClientPacket2CharacteristicGuid = Guid.Parse(CommBaseBLE.ClientPacket2CharacteristicUUID);
                ClientPacket3CharacteristicGuid = Guid.Parse(CommBaseBLE.ClientPacket3CharacteristicUUID);
            }
        }




        /// <summary>
        /// The base check runs first, and a false from it ends the call. An empty DataBuffer
        /// (tested by Length, not DataLength) counts as success without sending anything. EZ
        /// adapters get the whole buffer as it is, with no tag or padding and without DataLength
        /// applied.
        /// </summary>
        public override async Task<bool> SendData(byte[] DataBuffer, int DataLength)
        {
            try
            {
                if (!await base.SendData(DataBuffer, DataLength))
                    return false;
                if (DataBuffer.Length == 0)
                    return true;

                if (CommBase.IsEZSerial)
                    return await TrySendData(DataBuffer);


                byte PacketType;
                byte[] buf;
                short length;
                // The smallest fitting size wins. For example, DataLength 10 gives tag 3 and
                // length 16, and DataLength 20 gives tag 4 and length 32.
                if (DataLength <= ClientPacket1Length)
                {
                    PacketType = ClientPacket1;
                    length = ClientPacket1Length;
                }
                else if (DataLength <= ClientPacket2Length)
                {
                    PacketType = ClientPacket2;
                    length = ClientPacket2Length;
                }
                else if (DataLength <= MaxReceiveLength)
                {
                    if (DataLength <= MaxReceiveLength)
                    {
                        RaiseSystemError("CommBaseBLE SendData", new Exception("Client Packet 3 is too large for BLE."));
                        return false;
                    }

                    PacketType = ClientPacket3;
                    length = MaxReceiveLength;
                }
                else
                {
                    RaiseSystemError("CommBaseBLE SendData", new Exception("Invalid Client Data Length"));
                    return false;
                }

                // The frame is one tag byte plus the padded length; the payload goes after the tag
                // and the remaining bytes stay zero. For DataLength 10 that is 17 bytes: byte 0 =
                // 3, bytes 1–10 hold the data, bytes 11–16 are zero. If DataBuffer holds fewer
                // than DataLength bytes, Array.Copy throws, and the catch turns that into a system
                // error and false.
                buf = new byte[length + 1];
                buf[ 0] = PacketType;
                Array.Copy(DataBuffer, 0, buf, 1, DataLength);

                // send the data packet
                return await TrySendData(buf);
            }
            catch (Exception ex)
            {
                RaiseSystemError("CommBaseBLE SendData", ex);
                return false;
            }
        }

        /// <summary>
        /// Stop all notifications from the adapter
        /// </summary>
        public virtual async Task<bool> StopAllNotifications()
        {
            // The default does nothing and reports success; Disconnect calls it after emptying the
            // send queue.
            return true;
        }

        /// <summary>
        /// Pending sends are dropped and notifications stopped before any base disconnect runs. On
        /// HW 4.1 the base disconnect runs once without waiting, then the adapter is disposed, then
        /// the base disconnect runs again with the caller's WaitForDisconnect. On other hardware
        /// the adapter is disposed only after that base call and the Disconnected check. The method
        /// returns true only when the base calls succeed and State is not already Disconnected
        /// afterwards.
        /// </summary>
        public override async Task<bool> Disconnect(bool WaitForDisconnect = false, bool AppIsEnding = false)
        {
            // remove any pending data to be transmitted
            await EmptySendQueue();

            // shut down any notifications
            await StopAllNotifications();


            // check for hardware HW4&1
            if (Adapter.IsHWVersion41)
            {
                // call the base class first to allow serial communication to be disconnected
                if (!await base.Disconnect(false, AppIsEnding))
                    return false;

                // disconnect/dispose the adapter
                await DisconnectAdapter(true);
            }


            // call the base class
            if (!await base.Disconnect(WaitForDisconnect, AppIsEnding))
                return false;


            // we need to see if an unexpected disconnect occurred due to adapter and if so
            // the adapter state is already Disconnected
            if (State == CommStates.Disconnected)
                return false;


            // check for not hardware 4&1 (HW other than 4&1)
            if (!Adapter.IsHWVersion41)
            {
                // disconnect/dispose the adapter
                await DisconnectAdapter(true);
            }


            return true;
        }

        /// <summary>
        /// Empty overridable hook. Disconnect calls it with true, at a point that depends on
        /// Adapter.IsHWVersion41.
        /// </summary>
        public virtual async Task DisconnectAdapter(bool Dispose = true)
        {

        }
    }
}
