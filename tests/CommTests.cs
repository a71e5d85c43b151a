/*
 * Tests the adapter link by connecting the app's CommData to the simulated adapter described by a
 * vehicle file. The test then sends PIDs and polls the decoded static state (Adapter, CANData,
 * Truck, J1939.Data) until it matches or a timeout passes. The constructor resets static app flags
 * and the decoders so state from an earlier test does not leak in; Dispose closes the link and
 * clears the vehicle file. Data events from CommData are collected under a lock, because the
 * callback can run while a test is reading them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FennoVan;
using Stubs.Adapter;
using Xunit;

namespace FennoVan.Tests
{
    /// <summary>
    /// The adapter link through the app's own CommData: BLE and classic Bluetooth to the simulated
    /// adapter, the handshake, subscribed data decoded into Truck, frame checks and reconnecting.
    /// </summary>
    public class CommTests : IDisposable
    {
        readonly string Dir;
        /// <summary>
        /// Every event id CommData reports through its first callback, in the order received.
        /// </summary>
        readonly List<CommData.EventIds> DataEvents = new List<CommData.EventIds>();
        CommData Comm;

        public CommTests()
        {
            Dir = Path.Combine(Path.GetTempPath(), "fennovan-comm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Android.OS.Environment.ExternalStoragePath = Dir;
            AppData.AppPath = Dir;
            Language.Base = new ILanguage();
            AppData.Storage = new StorageXml(Dir);
            // BLE raises a lower minimum interval to 1000 ms with an alert; none is shown here.
            AppData.Storage.Data.MinInterval = 1000;
            // These static flags outlive a test, so they are reset to give each test a fresh
            // start.
            AppBase.IsEnding = false;
            AppBase.IsUserConnecting = false;
            AppBase.IsTestingAdapter = false;
            AppBase.IsUsingBLE = false;
            AppBase.IsUsingBT21 = false;
            Adapter.Initialize();
            J1939.Data.Initialize();
            J1587.Data.Initialize();
            // The default vehicle file sits next to the test binaries; some tests copy and edit it
            // before connecting.
            SimulatedAdapter.VehicleFile = Path.Combine(AppContext.BaseDirectory, "vehicle.txt");
        }

        public void Dispose()
        {
            // Comm is still null if a test failed before Connect, so it is checked first.
            if (Comm != null) Comm.Dispose();
            SimulatedAdapter.VehicleFile = null;
            try { Directory.Delete(Dir, true); } catch (Exception) { }
        }

        void Connect()
        {
            // The first callback records data events and the second ignores its events. The
            // connect call must succeed and the handshake must then finish within WaitFor's
            // default 20 seconds.
            Comm = new CommData(EventId => { lock (DataEvents) DataEvents.Add(EventId); }, EventId => { });
            Assert.True(Comm.Connect());
            Assert.True(WaitFor(() => Comm.IsConnected), "handshake did not complete");
        }

        /// <summary>
        /// Polls every 50 ms until the condition holds or the time runs out. The default of 20
        /// seconds allows about 400 checks.
        /// </summary>
        static bool WaitFor(Func<bool> Condition, int Seconds = 20)
        {
            DateTime End = DateTime.Now.AddSeconds(Seconds);
            while (!Condition())
            {
                if (DateTime.Now > End) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        bool Raised(CommData.EventIds EventId)
        {
            lock (DataEvents) return DataEvents.Contains(EventId);
        }

        [Fact]
        public void BleConnectCompletesTheHandshakeAndReadsTheAdapterVersions()
        {
            Connect();

            Assert.IsType<CommBLE>(Comm.Comm);
            Assert.True(Adapter.IsAuthenticated);
            Assert.Equal("3.8", Adapter.FirmwareVersion);
            Assert.Equal("3.1", Adapter.HardwareVersion);
            Assert.Equal(new byte[] { 0x07, 0x56, 0xFA, 0x9D, 0xA0 }, Adapter.SerialNo);
            Assert.True(Adapter.IsFWVersion_3_8_Plus);
            Assert.True(Raised(CommData.EventIds.Connected));
        }

        [Fact]
        public void ASubscribedPgnIsDecodedAndShownByTruck()
        {
            Connect();
            // CAN availability is confirmed before subscribing, so decoded PGNs have a bus to come
            // from.
            Comm.SendPID(CommData.PID.GetCANAvailable);
            Assert.True(WaitFor(() => CANData.IsAvailable));

            Comm.SendPIDs(new[] { CommData.PID.RPM, CommData.PID.Speed });

            Assert.True(WaitFor(() => Truck.RPM == 1200 && J1939.Data.Speed == 100), "RPM " + Truck.RPM);
        }

        [Fact]
        public void ActiveFaultsFromTheAdapterGetTheirEmbeddedDescriptions()
        {
            // The embedded fault descriptions are loaded before connecting, so they are there when
            // the fault arrives.
            FaultDescriptions.GetDescriptions();
            Connect();
            Comm.SendPID(CommData.PID.GetCANAvailable);
            Assert.True(WaitFor(() => CANData.IsAvailable));

            Comm.SendPID(CommData.PID.ActiveFaults);

            Assert.True(WaitFor(() => J1939.Data.ActiveFaults.Items.Count == 1));
            FaultItems Fault = (FaultItems)J1939.Data.ActiveFaults.Items[0];
            Assert.Equal("100-1", Fault.Code);
            Assert.Equal("Engine #1", Fault.SourceDescription);
            Assert.Equal("Engine Oil Pressure. Data Valid But Below Normal Operational Range - Most Severe Level.", FaultCodes.FaultDescription(Fault));
        }

        [Fact]
        public void ClassicBluetoothConnectsAndStreamsTheSameData()
        {
            // Setting UseBT21 picks classic Bluetooth, which the test checks through the CommBT2
            // type.
            AppData.Storage.Data.UseBT21 = true;
            Connect();

            Assert.IsType<CommBT2>(Comm.Comm);
            Assert.Equal("3.8", Adapter.FirmwareVersion);
            Comm.SendPID(CommData.PID.GetCANAvailable);
            Assert.True(WaitFor(() => CANData.IsAvailable));
            Comm.SendPID(CommData.PID.CoolantTemp);
            Assert.True(WaitFor(() => J1939.Data.CoolantTemp == 90f));
        }

        [Fact]
        public void AnOlderAdapterOverBleIsReadWhileDrivesRequestsGoOutAgainEachSecond()
        {
            // Firmware 3.6: Drive sends its on-request list again each second, and BLE writes it
            // 100 ms a packet; what the adapter sends must still be read in between.
            string File36 = Path.Combine(Dir, "vehicle-3.6.txt");
            // A copy of the vehicle file with the firmware line changed makes the simulator report
            // 3.6, which is below the 3.7 check.
            File.WriteAllText(File36, File.ReadAllText(SimulatedAdapter.VehicleFile).Replace("firmware 3.8", "firmware 3.6"));
            SimulatedAdapter.VehicleFile = File36;
            Connect();
            Assert.False(Adapter.IsFWVersion_3_7_Plus);
            Comm.SendPIDs(new[] { CommData.PID.GetCANAvailable, CommData.PID.GetJ1708Available });
            Assert.True(WaitFor(() => CANData.IsAvailable && J1587.IsAvailable));

            CommData.PID[] OnRequest = { CommData.PID.MaxSpeed, CommData.PID.FuelUsed, CommData.PID.IdleFuelUsed, CommData.PID.IdleHours, CommData.PID.TotalHours, CommData.PID.AfterTreatmentService };
            // The timer fires at once and then every 1000 ms, resending the on-request list while
            // the test waits for RPM and speed. Disposing it through using stops the resends.
            using (new Timer(State => Comm.SendPIDs(OnRequest, 1000), null, 0, 1000))
            {
                Comm.SendPIDs(new[] { CommData.PID.RPM, CommData.PID.Speed });
                Assert.True(WaitFor(() => Truck.RPM == 1200 && J1939.Data.Speed == 100), "RPM " + Truck.RPM);
            }
        }

        [Fact]
        public void WrongAuthenticationIsReportedAndTheAdapterStaysLocked()
        {
            string File = Path.Combine(Dir, "locked.txt");
            // The copied vehicle file gets a user and password appended, which locks the simulated
            // adapter. The stored password does not match it.
            System.IO.File.WriteAllText(File, System.IO.File.ReadAllText(SimulatedAdapter.VehicleFile) + "\nuser fleet\npassword s3cret\n");
            SimulatedAdapter.VehicleFile = File;
            AppData.Storage.Data.UserName = "fleet";
            AppData.Storage.Data.Password = "wrong";

            Connect();

            Assert.False(Adapter.IsAuthenticated);
        }

        [Fact]
        public void ACorruptFrameIsRefusedAndTheLinkIsClosed()
        {
            Connect();

            // A corrupt frame is expected to close the link without starting a reconnect, so no
            // Reconnecting event should be seen.
            SimulatedAdapter.CorruptNextFrame();
            Comm.SendPID(CommData.PID.GetCANAvailable);

            Assert.True(WaitFor(() => !Comm.IsConnected));
            Assert.False(CANData.IsAvailable);
            Assert.False(Raised(CommData.EventIds.Reconnecting));
        }

        [Fact]
        public void ALostAdapterIsReconnected()
        {
            Connect();

            // After the link drops, Reconnecting should be raised first, and then Reconnected
            // within a longer 40-second wait.
            SimulatedAdapter.DropLink();

            Assert.True(WaitFor(() => Raised(CommData.EventIds.Reconnecting)));
            Assert.True(WaitFor(() => Raised(CommData.EventIds.Reconnected), 40), "not reconnected");
            Assert.True(Comm.IsConnected);
        }
    }
}
