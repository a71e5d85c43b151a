using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FennoVan
{
    /// <summary>
    /// The other version asks for data by BFPIDs; main's PID list does the same work, so each
    /// BFPID goes through the PID of the same value (by name, or through the table below for the
    /// names that differ). A BFPID main cannot request sends nothing and returns false.
    /// </summary>
    public partial class CommData
    {
        /// <summary>
        /// Set while recorded data is played back in place of a live adapter.
        /// </summary>
        public bool IsPlayingData;

        private static readonly Dictionary<BFPIDs, PID> BFPIDsToPIDs = new Dictionary<BFPIDs, PID>
        {
            { BFPIDs.EngineRPM, PID.RPM }, { BFPIDs.VehicleSpeed, PID.Speed }, { BFPIDs.WheelBasedVehicleSpeed, PID.Speed },
            { BFPIDs.CruiseSpeed, PID.CruiseControl }, { BFPIDs.OdometerKilometers, PID.Odometer }, { BFPIDs.EngineHours, PID.TotalHours },
            { BFPIDs.EngineLoad, PID.PctLoad }, { BFPIDs.EngineTorque, PID.PctTorque }, { BFPIDs.DriverTorque, PID.DrvPctTorque },
            { BFPIDs.AccPedal, PID.AccPedPos }, { BFPIDs.AccPedalPos, PID.AccPedPos }, { BFPIDs.ParkBrakeSwitch, PID.ParkingBrake },
            { BFPIDs.BatteryPotential, PID.Charging }, { BFPIDs.BatteryVoltage, PID.Charging }, { BFPIDs.DefLevel, PID.DEFTank },
            { BFPIDs.DefTemp, PID.DEFTank }, { BFPIDs.DefUsed, PID.AfterTreatmentInfo }, { BFPIDs.DPFPressureLoRes, PID.DPFIntakePressureLoRes },
            { BFPIDs.Faults, PID.ActiveFaults }, { BFPIDs.EngineVIN, PID.VIN }, { BFPIDs.CabBodyVIN, PID.VIN },
            { BFPIDs.VehicleId, PID.TruckId }, { BFPIDs.VehicleSoftwareId, PID.TruckSoftwareId },
            { BFPIDs.FanSpeed, PID.FanState }, { BFPIDs.AmbientAirTemp, PID.BarPressure }, { BFPIDs.OutsideTemperature, PID.BarPressure },
            { BFPIDs.FuelPressure, PID.OilPressure }, { BFPIDs.CrankcasePressure, PID.OilPressure }, { BFPIDs.Transmission2, PID.TransGear },
            { BFPIDs.DPFExhaustTemperature, PID.DPFExhaustTemp },
        };

        public static bool GetPID(BFPIDs Pid, out PID MainPid)
        {
            return BFPIDsToPIDs.TryGetValue(Pid, out MainPid) || Enum.TryParse(Pid.ToString(), out MainPid);
        }

        public Task<bool> SendPid(BFPIDs Pid, int Interval = -1)
        {
            if (!GetPID(Pid, out PID MainPid))
                return Task.FromResult(false);
            SendPID(MainPid, Interval);
            return Task.FromResult(true);
        }

        public Task<bool> RemovePid(BFPIDs Pid)
        {
            if (!GetPID(Pid, out PID MainPid))
                return Task.FromResult(false);
            RemovePID(MainPid);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Subscribes to the J1939 transport messages from every source: broadcast (BAM) and
        /// connection mode (RTS) ones, for multi-packet replies such as the VIN.
        /// </summary>
        public Task AddBAMRTS(bool AddBAM, bool AddRTS)
        {
            if (AddBAM)
            {
                AddPGN(CANData.Sources.Global, CANData.PGNs.TP_CM_BAM);
                AddPGN(CANData.Sources.Global, CANData.PGNs.TP_DT_BAM);
            }
            if (AddRTS)
            {
                AddPGN(CANData.Sources.Global, CANData.PGNs.TP_CM_RTS);
                AddPGN(CANData.Sources.Global, CANData.PGNs.TP_DT_RTS);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Connects the adapter (Connect) and waits, up to the connection timeout setting, for its
        /// handshake.
        /// </summary>
        public async Task<bool> ConnectAdapter()
        {
            if (!await Task.Run(() => Connect()))
                return false;

            for (int Wait = 0; !IsConnected && Wait < App.Settings.Data.ConnectionTimeout * 10; Wait++)
                await Task.Delay(100);

            return IsConnected;
        }

        /// <summary>
        /// Disconnects the adapter and waits for the link to close.
        /// </summary>
        public Task StopConnection()
        {
            return Task.Run(() => Disconnect(true));
        }

        /// <summary>
        /// As ClearAdapterData(SyncPid); IsClearingLocalData also clears the app's own request
        /// lists.
        /// </summary>
        public Task ClearAdapterData(bool SyncPid, bool IsClearingLocalData)
        {
            return Task.Run(() =>
            {
                ClearAdapterData(SyncPid);
                if (IsClearingLocalData)
                    ClearLocalData();
            });
        }

        /// <summary>
        /// Sends the command and waits for the adapter's answer (SendSyncPID); false when none came.
        /// </summary>
        public Task<bool> SendSyncPid(global::FennoVan.PIDCommands Pid)
        {
            return Task.Run(() =>
            {
                SendSyncPID((byte)Pid);
                return IsConnected && PidSyncWaitTime <= PidSyncMaxWaitTime;
            });
        }

        // The VIN request (J1939 vehicle id and the J1587 multi-section VIN) and its removal.
        public void AddRequestedVINPID()
        {
            SendPID(PID.VIN);
        }

        public void RemoveRequestedMSPID()
        {
            RemovePID(PID.VIN);
        }

        /// <summary>
        /// The other version makes the one CommData before any page: the pages give their handlers
        /// as they come (HomeBase).
        /// </summary>
        public CommData() : this(null, null)
        {
        }

        /// <summary>
        /// Makes the link the storage settings ask for (BLE first, as ConnectComm tries them) and
        /// sets it up, without connecting.
        /// </summary>
        public Task InitializeComm()
        {
            if (Comm == null)
            {
                if (AppData.Storage.Data.UseBT21)
                {
                    AppBase.IsUsingBT21 = true;
                    Comm = new CommBT2(CommHandlerEvent);
                }
                else
                {
                    AppBase.IsUsingBLE = true;
                    Comm = new CommBLE(CommHandlerEvent);
                }
            }
            Comm.InitializeComm();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Requests the BFPIDs at once, as SendPIDs does; those main cannot request are left out.
        /// </summary>
        public Task<bool> SendPids(BFPIDs[] Pids)
        {
            List<PID> MainPids = new List<PID>();
            foreach (BFPIDs Pid in Pids)
            {
                if (GetPID(Pid, out PID MainPid) && !MainPids.Contains(MainPid))
                    MainPids.Add(MainPid);
            }
            SendPIDs(MainPids.ToArray());
            return Task.FromResult(MainPids.Count == Pids.Length);
        }
    }
}
