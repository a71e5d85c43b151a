using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Text;

using Xamarin.Forms;

using Acr.UserDialogs;


namespace FennoVan
{
    /// <summary>
    /// Classic Bluetooth (SPP) link. It has no notifications, so incoming data is read by polling
    /// on a timer. Outgoing data is wrapped in text markers.
    /// </summary>
    public class CommBaseBT2 : Bluetooth
    {
        /// <summary>
        /// Standard Serial Port Profile UUID.
        /// </summary>
        public Guid BluetoothServiceGuid = Guid.Parse(BluetoothServiceUuid);
        public const string BluetoothServiceUuid = "00001101-0000-1000-8000-00805F9B34FB";

        public byte[] MessagePrefix = Encoding.UTF8.GetBytes("+DBEG");
        public byte[] MessageSuffix = Encoding.UTF8.GetBytes("+DEND");

        System.Threading.Timer DataRetrievalTimer;
        bool IsRetrievingPacketData = false;
        public bool IsReceivingData = true;

        public System.Threading.Timer WaitTimer;

        /// <summary>
        /// Seconds. Classic pairing gets twice the BLE timeout.
        /// </summary>
        public const int _PairingTimeout = 20;
        public override int PairingTimeout
        {
            get
            {
                return _PairingTimeout;
            }
        }

        public override bool IsValidAdapter(string BTDeviceName, string BTDeviceAddress)
        {
            // Only an exact, case-sensitive "FennoVan" name passes on to the base validation.
            if (BTDeviceName != "FennoVan")
                return false;

            return base.IsValidAdapter(BTDeviceName, BTDeviceAddress);
        }

        public async override Task<bool> AdapterConnected()
        {
            // update the base
            if (!await base.AdapterConnected())
                return false;

            // The polling starts only after the base has accepted the connection.
            Adapter.IsBluetoothBT21 = true;


            // this is where we start receiving data
            StartDataRetrieval();

            return true;
        }

        /// <summary>
        /// HW Version 2.0 do not have characteristics to support notification of packets received.
        /// We need to check the socket periodically to see if there is data to be retrieved. We
        /// have to poll for packet data periodically.
        /// 
        /// IMPORTANT: TimerCallback Method cannot use async/await (so when method exits, it will not have completed its async tasks)
        /// wo we must retrieve the data in the timer method and process it in the async method.
        /// </summary>
        void StartDataRetrieval()
        {
            // initialize the timer - only if we are on an activity. The app may have been closed by the user.
            if (DataRetrievalTimer == null)
                DataRetrievalTimer = new Timer(RetrievePacketData);

            IsRetrievingPacketData = false;
            // Fires every 10 ms. The busy flag is cleared here so that a flag left set by an
            // earlier session cannot block the new timer.
            Helper.StartTimer(ref DataRetrievalTimer, 10, false);
        }

        void StopDataRetrieval(bool Dispose = false)
        {
            // Dispose is passed as true only from Disconnect. A stop without dispose keeps the
            // timer for reuse by StartDataRetrieval.
            Helper.StopTimer(ref DataRetrievalTimer, Dispose);
        }

        /// <summary>
        ///  Timed async method which triggers when processing of the last timer call is done.
        /// </summary>
        /// <param name="obj"></param>
        async void RetrievePacketData(Object obj)
        {
            // return if already retrieving packets
            if (IsRetrievingPacketData)
                return;

            IsRetrievingPacketData = true;

            try
            {
                // Retrieve data from socket. This will prevent unexpected overruns.
                //
                // Platforms may extend this method to retrieve data from the device
                byte[] DataRetrieved = await GetDataBytes();

                // Empty reads are dropped, so nothing is queued on idle ticks.
                if (DataRetrieved.Length > 0)
                    await QueuePacketData(DataRetrieved);
            }
            catch (Exception)
            {
                // A failed tick is dropped; the next tick polls again.
            }
            finally
            {
                IsRetrievingPacketData = false;
            }
        }

        public override void StartReceivingData()
        {
            base.StartReceivingData();

            // The flag is set only after the base completes. It is cleared after the base stop
            // below.
            IsReceivingData = true;
        }

        public override void StopReceivingData()
        {
            base.StopReceivingData();
            IsReceivingData = false;
        }

        /// <summary>
        /// Platforms extend this base method to retrieve packets from the device.
        /// The data will be returned to this method and then called in an async task.
        /// 
        /// The main objective to to insure that all data is read from the socket to
        /// prevent a buffer overrun. So even if the app is ignoring the data, it must
        /// still all be received.
        /// </summary>
        public virtual async Task<byte[]> GetDataBytes()
        {
            // Platform classes override this. This base version returns no data, so the polling
            // never queues anything.
            return new byte[0];
        }

        /// <summary>
        /// Write a packet to the adapter. Prefix it with "+DBEG" and suffix with "+DEND".
        /// This cannot be overridden by creating new fields in the derived class. These
        /// are base class fields.
        /// </summary>
        /// <param name="DataBuffer"></param>
        public override async Task<bool> SendData(byte[] DataBuffer, int DataLength)
        {
            // check for stream or bluetooth writer being null (IsOpen is broken in BLE-2.4.0, so not using it)
            if (IsWriterNull)
                return false;

            if (!await base.SendData(DataBuffer, DataLength))
                return false;

            if (DataBuffer.Length == 0)
                return true;

            // Example: 10 data bytes give 5 + 10 + 5 = 20 bytes in total, with "+DBEG" at 0, the
            // data at 5 and "+DEND" at 15.
            byte[] buf = new byte[MessagePrefix.Length + DataLength + MessageSuffix.Length];

            Array.Copy(MessagePrefix, 0, buf, 0, MessagePrefix.Length);
            Array.Copy(DataBuffer, 0, buf, MessagePrefix.Length, DataLength);
            Array.Copy(MessageSuffix, 0, buf, MessagePrefix.Length + DataLength, MessageSuffix.Length);

            return await TrySendData(buf);
        }

        public virtual bool IsWriterNull
        {
            get
            {
                // This defaults to true, so the base class never sends. Platform classes must
                // override it to report their writer.
                return true;
            }
        }

        public override async Task<bool> Disconnect(bool WaitForDisconnect = false, bool AppIsEnding = false)
        {
            // call the base class to disconnect any communications between phone and adapter
            if (!await base.Disconnect(WaitForDisconnect, AppIsEnding))
                return false;

            // The socket closes only after the base disconnect succeeds. Polling stops and the
            // timer is disposed after the socket closes. If the base disconnect fails, polling
            // keeps running.
            await DisconnectSocket();

            StopDataRetrieval(true);

            return true;
        }

        public virtual async Task DisconnectSocket()
        {

        }
    }

}
