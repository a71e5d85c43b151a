/*
 * Decodes OBD-II replies received over CAN into one shared VehicleData record and holds the table
 * of readings to request. Initialize must run before any reply arrives: it builds BFPids, which
 * maps each reading to one or more source/mode/PID requests, and it creates Data, which ProcessPid
 * writes into. Current-data replies are scaled field by field. VIN and active-fault replies go
 * through GetExtendedData, which reassembles single- and multi-frame transfers in the static
 * ExtFrame across calls before the result is stored. Bus and CAN choices come from the application
 * settings.
 */
using System;
using System.Collections.Generic;

namespace FennoVan
{
    public class OBD2
    {
        /// <summary>
        /// Starts as TestNoECU and is overwritten with the source of each reply that ProcessPid
        /// handles without an exception, so together with Mode and PID it records the last decoded
        /// reply.
        /// </summary>
        public static Sources Source = Sources.TestNoECU;
        public const CANSettings DefaultCANSetting = CANSettings.NoEID_500K;
        public static Modes Mode;
        public static PIDs PID;

        /// <summary>
        /// One reading can map to several requests, and several readings can share one request:
        /// Odometer, Distance and HiResDistance all request PID Distance.
        /// </summary>
        public static Dictionary<BFPIDs, List<OBD2PID>> BFPids = new Dictionary<BFPIDs, List<OBD2PID>>();
        /// <summary>
        /// Working variable for InitializePid; after initialization it still points at the last
        /// list that was added to.
        /// </summary>
        public static List<OBD2PID> OBD2Pids;
        public const PIDs CANAvailablePID = PIDs.FaultStatus;

        public static VehicleData Data;
        public static byte FaultCount;
        private static bool IsLampOn = false;
        private static bool IsDieselEngine = false;

        public static CANSettings CANSetting
        {
            // Read from the settings on every access, so it assumes App.Settings has been loaded.
            get { return App.Settings.Data.OBD2CANSetting; }
        }

        public static bool IgnoreBus
        {
            // Reports the bus as ignored until settings exist, so nothing is processed before they
            // load.
            get
            {
                if (App.Settings == null)
                    return true;

                return App.Settings.Data.IgnoreOBD2;
            }
            set
            {
                // Marks the settings as changed only on a real change, so setting the same value
                // again does not mark them as updated.
                if (value != App.Settings.Data.IgnoreOBD2)
                {
                    App.Settings.Data.IgnoreOBD2 = value;
                    App.Settings.IsUpdated = true;
                }
            }
        }

        /// <summary>
        /// Carries a multi-frame transfer between calls; a first frame or a single frame replaces
        /// it.
        /// </summary>
        private static ExtendedFrame ExtFrame;

        public static void Initialize()
        {
            InitializePIDs();
            Data = new VehicleData();
        }

        private static void InitializePIDs()
        {
            // Clearing first lets this run again without doubling each list.
            BFPids.Clear();
            InitializePid(BFPIDs.RPM, Sources.Engine, Modes.CurrentData, PIDs.RPM, 100);
            InitializePid(BFPIDs.Speed, Sources.Engine, Modes.CurrentData, PIDs.Speed, 100);
            InitializePid(BFPIDs.Odometer, Sources.Engine, Modes.CurrentData, PIDs.Distance, 1000);
            InitializePid(BFPIDs.Distance, Sources.Engine, Modes.CurrentData, PIDs.Distance, 1000);
            InitializePid(BFPIDs.HiResDistance, Sources.Engine, Modes.CurrentData, PIDs.Distance, 1000);

            InitializePid(BFPIDs.TotalHours, Sources.Engine, Modes.CurrentData, PIDs.TotalHours, 1000);
            
            InitializePid(BFPIDs.EngineLoad, Sources.Engine, Modes.CurrentData, PIDs.EngineLoad, 100);
            InitializePid(BFPIDs.EngineTorque, Sources.Engine, Modes.CurrentData, PIDs.EngineTorque, 100);
            InitializePid(BFPIDs.FuelRate, Sources.Engine, Modes.CurrentData, PIDs.FuelRate, 100);
            InitializePid(BFPIDs.FuelUsed, Sources.Engine, Modes.CurrentData, PIDs.MAFRate, 1000);
            InitializePid(BFPIDs.FuelLevel, Sources.Engine, Modes.CurrentData, PIDs.FuelLevel, 1000);
            InitializePid(BFPIDs.ThrottlePos, Sources.Engine, Modes.CurrentData, PIDs.ThrottlePos, 100);
            InitializePid(BFPIDs.AccPedalPos, Sources.Engine, Modes.CurrentData, PIDs.AccPedalPos, 100);

            InitializePid(BFPIDs.OilTemp, Sources.Engine, Modes.CurrentData, PIDs.OilTemp, 1000);
            InitializePid(BFPIDs.IntakeTemp, Sources.Engine, Modes.CurrentData, PIDs.IntakeTemp, 1000);
            InitializePid(BFPIDs.CoolantTemp, Sources.Engine, Modes.CurrentData, PIDs.CoolantTemp, 1000);
            InitializePid(BFPIDs.IntakePressure, Sources.Engine, Modes.CurrentData, PIDs.IntakePressure, 1000);
            InitializePid(BFPIDs.BatteryVoltage, Sources.Engine, Modes.CurrentData, PIDs.BatteryPotential, 1000);

            // VIN and active faults use -1 as their interval, where the others use 100 or 1000;
            // each interval is stored as given.
            InitializePid(BFPIDs.EngineVIN, Sources.Engine, Modes.VIN, PIDs.FreezeFault_VIN, -1);
            InitializePid(BFPIDs.ActiveFaults, Sources.Engine, Modes.ActiveFaults, PIDs.NA, -1);
        }

        private static void InitializePid(BFPIDs BFPid, Sources Source, Modes Mode, PIDs Pid, int Interval)
        {
            OBD2PID item = new OBD2PID(Source, Mode, Pid, Interval);
            // Appends to the existing list for a repeated reading; the reassignment stores the
            // same list object back.
            if (BFPids.ContainsKey(BFPid))
            {
                OBD2Pids = BFPids[BFPid];
                OBD2Pids.Add(item);
                BFPids[BFPid] = OBD2Pids;
            }
            else
            {
                OBD2Pids = new List<OBD2PID>();
                OBD2Pids.Add(item);
                BFPids.Add(BFPid, OBD2Pids);
            }
        }

        /// <summary>
        /// Returns false only when decoding throws. In that case an exception report with the reply
        /// bytes in hex is sent and the last-reply fields are left unchanged. An incomplete
        /// multi-frame transfer still returns true.
        /// </summary>
        public static bool ProcessPid(Sources Source, Modes Mode, PIDs Pid, byte[] OBDData)
        {
            try
            {
                int Ptr;

                if (Mode == Modes.CurrentData)
                {
                    Ptr = 3; /* Always 0x41 0x<PID> in Bytes 1 and 2 */
                    switch (Pid)
                    {
                        case PIDs.RPM:
                            // The 16-bit value counts quarter revolutions, so a raw 6904 gives
                            // 1726 rpm, which is also passed on to the engine-start check.
                            Data.RPM = (short)((float)Helper.OBDToInt16(OBDData, Ptr) * 0.25f);
                            App.Vehicle.CheckEngineStarted(Data.RPM);
                            break;

                        case PIDs.Speed:
                            Data.Speed = OBDData[Ptr];
                            break;

                        case PIDs.Distance:
                            Data.LoResDistance = (uint)Helper.OBDToInt16(OBDData, Ptr);
                            break;

                        case PIDs.OilTemp:
                            // Temperatures carry a 40-degree offset: a raw 130 gives 90.
                            Data.OilTemp = (float)(OBDData[Ptr] - 40);
                            break;

                        case PIDs.IntakeTemp:
                            Data.IntakeTemp = (float)(OBDData[Ptr] - 40);
                            break;

                        case PIDs.CoolantTemp:
                            Data.CoolantTemp = (float)(OBDData[Ptr] - 40);
                            break;

                        case PIDs.IntakePressure:
                            Data.IntakePressure = OBDData[Ptr];
                            break;

                        case PIDs.FuelLevel:
                            // Scales 0..255 to 0..100 percent, so a raw 255 gives 100.
                            Data.PrimaryFuelLevel = (float)OBDData[Ptr] * 100f / 255f;
                            break;

                        case PIDs.FuelRate:
                            // A raw 400 gives 20.
                            Data.FuelRate = (float)Helper.OBDToInt16(OBDData, Ptr) / 20f;
                            break;

                        case PIDs.TotalHours:
                            // Divides by 60, so a raw 120 gives 2 hours.
                            Data.TotalHours = (float)Helper.OBDToInt16(OBDData, Ptr) / 60f;
                            break;

                        case PIDs.EngineLoad:
                            // The truncating cast means a raw 128 gives 50, not 50.2.
                            Data.EngineLoad = (short)((float)OBDData[Ptr] * 100f / 255f);
                            break;

                        case PIDs.EngineTorque:
                            // Torque bytes carry an offset of 125, so a raw 200 gives 75 and a raw
                            // 0 gives -125.
                            Data.EngineTorque = (short)(OBDData[Ptr] - 125);
                            break;

                        case PIDs.DriverTorque:
                            Data.DriverTorque = (short)(OBDData[Ptr] - 125);
                            break;

                        case PIDs.AccPedalPos:
                            Data.AccPedalPos = (short)((float)OBDData[Ptr] * 100f / 255f);
                            break;

                        case PIDs.ThrottlePos:
                            Data.ThrottlePos = (short)((float)OBDData[Ptr] * 100f / 255f);
                            break;

                        case PIDs.BatteryPotential:
                            // The raw value is in millivolts: 13800 gives 13.8.
                            Data.BatteryPotential = (float)Helper.OBDToInt16(OBDData, Ptr) / 1000f;
                            break;

                        case PIDs.FaultStatus:
                            // The top bit is the lamp flag and the low seven bits are the count,
                            // so 0x83 means lamp on with 3 faults.
                            IsLampOn = ((OBDData[Ptr] & 0x80) > 0);
                            FaultCount = (byte)(OBDData[Ptr] & 0x7F);
                            IsDieselEngine = ((OBDData[Ptr + 1] & 0x04) > 0);
                            break;
                    }
                }
                else if (Mode == Modes.VIN)
                {
                    Ptr = 3;
                    if (Pid == PIDs.FreezeFault_VIN)
                    {
                        // Stores the VIN only on the call that completes the transfer; earlier
                        // frames only fill ExtFrame.
                        if (GetExtendedData(OBDData, Ptr))
                        {
                            Data.Engine.VIN = Helper.CANToString(ExtFrame.Data);
                        }
                    }
                }
                else if (Mode == Modes.ActiveFaults)
                {
                    // Fault replies have no PID byte but carry a fault count byte, so single-frame
                    // data starts after the count.
                    Ptr = 3;
                    if (GetExtendedData(OBDData, Ptr))
                    {
                        UpdateDiagnostics(ExtFrame.Data);
                    }
                }

                // Reached only if decoding did not throw.
                OBD2.Source = Source;
                OBD2.Mode = Mode;
                OBD2.PID = Pid;

                return true;
            }
            catch (Exception ex)
            {
                Email.SendException("OBD2 ProcessPid Exception - Source=" + Source.ToString() + ", Mode=" + Mode.ToString() + ", Pid=" + Pid.ToString() + ", Data=" + Helper.BytesToHexString(OBDData, true), ex, false, false, false, false);
                return false;
            }
        }

        /// <summary>
        /// Returns true once ExtFrame.Data holds a complete payload. Byte 0 of a frame selects the
        /// path: 0x10 starts a multi-frame transfer, 0x21 to 0x2F continues one, and anything else
        /// is treated as a single frame whose data starts at DataPtr.
        /// </summary>
        private static bool GetExtendedData(byte[] OBDData, int DataPtr)
        {
            int FrameSeq, Length;
            Modes Mode;

            byte Cmd = OBDData[0];
            if (Cmd == 0x10)
            {
                byte ExtLength = OBDData[1];
                // Reply mode bytes are the request mode plus 0x40, so 0x49 gives VIN and 0x43
                // gives ActiveFaults.
                Mode = (Modes)(OBDData[2] - 0x40);
                ExtFrame = new ExtendedFrame(ExtLength);
                ExtFrame.Sequence = 1;
                // Data in a first frame starts after the headers, at byte 5 for VIN and byte 4 for
                // faults. Any other mode throws, and ProcessPid reports it.
                if (Mode == Modes.ActiveFaults)
                    ExtFrame.OBDPtr = 4;
                else if (Mode == Modes.VIN)
                    ExtFrame.OBDPtr = 5;
                else
                    throw (new Exception("GetExtendedData - Missing Code for Mode=" + Mode.ToString()));

                ExtFrame.Mode = Mode;
                // Six payload bytes of the first frame count toward ExtLength.
                ExtFrame.ExtCount = 6;

                Length = 8 - ExtFrame.OBDPtr;
                Array.Copy(OBDData, ExtFrame.OBDPtr, ExtFrame.Data, ExtFrame.ExtPtr, Length);
                ExtFrame.ExtPtr += Length;

                return false;
            }

            // Consecutive frames that arrive with no first frame seen are ignored.
            if ((Cmd >= 0x21) && (Cmd <= 0x2f))
            {
                if (ExtFrame == null)
                    return false;

                // 0x21 maps to sequence 2, following the first frame's 1, and each frame must be
                // exactly one past the previous, otherwise an exception is thrown.
                FrameSeq = ((Cmd - 0x21) + 2);
                if (FrameSeq != (ExtFrame.Sequence + 1))
                    throw (new Exception("GetExtendedData - Frame Out of Sequence. Mode=" + ExtFrame.Mode.ToString() + ", Frame Sequence=" + FrameSeq.ToString() + ", Previous Sequence=" + ExtFrame.Sequence.ToString()));

                ExtFrame.Sequence = FrameSeq;
                ExtFrame.OBDPtr = 1;
                ExtFrame.ExtCount += 7;

                // Copies up to seven bytes, clamped so the last frame cannot write past Data.
                Length = Math.Min(8 - ExtFrame.OBDPtr, ExtFrame.Data.Length - ExtFrame.ExtPtr);
                Array.Copy(OBDData, ExtFrame.OBDPtr, ExtFrame.Data, ExtFrame.ExtPtr, Length);
                ExtFrame.ExtPtr += Length;

                // Example: a VIN with ExtLength 20 counts 6, then 13, then 20, so it completes on
                // the second consecutive frame.
                if (ExtFrame.ExtCount >= ExtFrame.ExtLength)
                    return true;

                return false;
            }

            // A single frame with DataPtr 3 gives a five-byte buffer holding bytes 3 to 7; any
            // transfer in progress is dropped.
            Length = 8 - DataPtr;
            ExtFrame = new ExtendedFrame(Length);
            ExtFrame.OBDPtr = DataPtr;

            Array.Copy(OBDData, ExtFrame.OBDPtr, ExtFrame.Data, ExtFrame.ExtPtr, Length);
            return true;
        }

        private static void UpdateDiagnostics(byte[] OBDData)
        {
            // Faults are read as byte pairs; a trailing odd byte is skipped, so five bytes give
            // two pairs.
            for (int Ptr = 0; Ptr < OBDData.Length; Ptr += 2)
            {
                if ((Ptr + 1) >= OBDData.Length)
                    return;

                Data.ActiveFaults.Update(OBDData[Ptr], OBDData[Ptr + 1]);
            }
        }

        private class ExtendedFrame
        {
            /// <summary>
            /// Sequence number of the last frame accepted, used to reject frames that arrive out of
            /// order.
            /// </summary>
            public int Sequence;
            public Modes Mode;
            /// <summary>
            /// Next write position in Data.
            /// </summary>
            public int ExtPtr;
            /// <summary>
            /// Read offset within the current CAN frame.
            /// </summary>
            public int OBDPtr;
            /// <summary>
            /// Payload bytes received so far, compared against ExtLength to detect completion.
            /// </summary>
            public int ExtCount;
            public int ExtLength;
            public byte[] Data;

            public ExtendedFrame(int ExtLength)
            {
                this.ExtLength = ExtLength;
                Data = new byte[ExtLength];
            }
        }

        /// <summary>
        /// Holds one request for a reading: where to send it, which mode and PID, and the interval
        /// stored by InitializePid.
        /// </summary>
        public class OBD2PID
        {
            public Sources Source;
            public Modes Mode;
            public PIDs Pid;
            public int Interval;

            public OBD2PID(Sources Source, Modes Mode, PIDs Pid, int Interval)
            {
                this.Source = Source;
                this.Mode = Mode;
                this.Pid = Pid;
                this.Interval = Interval;
            }
        }

        public enum CANSettings : byte
        {
            NoEID_500K = 0,
            NoEID_250K = 1,
            EID_500K = 2,
            EID_250K = 3
        }

        /// <summary>
        /// The values are 11-bit CAN identifiers: 0x7DF is the OBD-II broadcast request address and
        /// 0x7E0 to 0x7E7 address individual ECUs.
        /// </summary>
        public enum Sources : ushort
        {
            Global = 0x7DF,
            Engine = 0x7E0,
            Transmission = 0x7E1,
            Brakes = 0x7E2,
            ECM3 = 0x7E3,
            ECM4 = 0x7E4,
            ECM5 = 0x7E5,
            ECM6 = 0x7E6,
            ECM7 = 0x7E7,

            ELD = 0x7f0,
            FennoVan = 0x7F1,
            TestNoECU = 0x7F2,
            FlashTester = 0x7f3,
            Simulator = 0x7f4
        }

        /// <summary>
        /// The values are OBD-II service numbers. PermFaults and Standard share 0x0A, so a value of
        /// 0x0A equals both.
        /// </summary>
        public enum Modes : byte
        {
            NA = 0x00,
            CurrentData = 0x01,
            FreezeFrames = 0x02,
            ActiveFaults = 0x03,
            ResetFaults = 0x04,
            Test1 = 0x05,
            Test2 = 0x06,
            PendingFaults = 0x07,
            Control = 0x08,
            VIN = 0x09,
            PermFaults = 0x0A,

            Standard = 0x0A,

            Invalid = 0x1F,
        }

        public enum PIDs : ushort
        {
            SupportedPIDs1 = 0,
            FaultStatus = 1,
            FreezeFault_VIN = 2,
            FuelStatus = 3,
            EngineLoad = 4,
            CoolantTemp = 5,
            FuelPressure = 0x0A,
            IntakePressure = 0x0B,
            RPM = 0x0C,
            Speed = 0x0D,
            IntakeTemp = 0x0F,
            MAFRate = 0x10,
            ThrottlePos = 0x11,
            SupportedPIDs2 = 0x20,
            FuelLevel = 0x2F,
            Distance = 0x31,
            BarametricPressure = 0x33,
            SupportedPIDs3 = 0x40,
            BatteryPotential = 0x42,
            AmbientTemp = 0x46,
            TotalHours = 0x4E,
            AccPedalPos = 0x5A,
            OilTemp = 0x5C,
            FuelRate = 0x5E,
            SupportedPIDs4 = 0x60,
            DriverTorque = 0x61,
            EngineTorque = 0x62,
            CoolantTemp1 = 0x67,
            SupportedPIDs6 = 0x80,
            SupportedPIDs7 = 0xA0,
            SupportedPIDs8 = 0xC0,
            /// <summary>
            /// Lies outside the one-byte PID range, so it marks requests that have no PID, such as
            /// active faults.
            /// </summary>
            NA = 0xffff,
        }
    }
}
