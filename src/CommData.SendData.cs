/*
 * Builds outgoing command frames: one-byte PID requests, synchronous PIDs that wait for an echo,
 * J1939 PGN subscriptions and sends, and J1587 PID subscriptions. SendData then adds a two-byte
 * length and a checksum. SendPIDs sends unmapped PIDs to the adapter unchanged, turns PIDs mapped
 * to PGNs into per-source AddPGN frames, and turns PIDs with J1587 counterparts into AddPID
 * frames. Layouts depend on the firmware flags set by the version reply, so frames built before
 * that reply use the oldest layout.
 */
using System;
using System.Threading;
using System.Collections;

namespace FennoVan
{
    public partial class CommData
    {
        /// <summary>
        /// The enum-typed overloads only pick a byte; the frame is the single command byte.
        /// </summary>
        public void SendPID(PIDExt Pid) 
        {
            byte[] Pids = new byte[PidSizes.Pid];

            Pids[0] = (byte)Pid;

            SendData(Pids); 
        }

        public void SendPID(PIDCommands Pid)
        {          
            byte[] Pids = new byte[PidSizes.Pid];

            Pids[0] = (byte)Pid;

            SendData(Pids);        
        }

        /// <summary>
        /// An interval of -1 means no explicit interval. SendPidPGNs may replace it with a
        /// performance interval, and AddPGN turns any negative value into OnChange with 0 sent.
        /// </summary>
        public void SendPID(PID Pid)
        {
            SendPID(Pid, -1);
        }


        public void SendPIDs(PID[] Pids)
        {
            SendPIDs(Pids, -1);
        }

        public void SendPID(PID Pid, int Interval)
        {
            PID[] Pids = { Pid };
            SendPIDs(Pids, Interval);
        }

        /// <summary>
        /// Unmapped PIDs are always sent to the adapter. The CAN and J1587 subscriptions are added
        /// only for buses that are available and not ignored.
        /// </summary>
        public void SendPIDs(PID[] Pids, int Interval)
        {
            SendAdapterPids(Pids);

            if ((CANData.IsAvailable) && (! CANData.IgnoreCAN))
                SendPidPGNs(Pids, Interval);

            if ((J1587.IsAvailable) && (! J1587.IgnoreJ1708))
                SendMIDPids(Pids, Interval);
        }

        /// <summary>
        /// Only PIDs without a PGN mapping are sent raw. SendData copies each byte into a new
        /// frame, so the one-byte array can be reused across the loop.
        /// </summary>
        private void SendAdapterPids(PID[] Pids)      
        {          
            byte [] PidData = new byte [PidSizes.Pid];

            foreach (PID Pid in Pids)
            {
                if (! CANData.PidPGNs.ContainsKey(Pid))
                {
                    PidData[0] = (byte)Pid;
                    SendData(PidData);
                }
            }
        }

        public void SendSyncPID(PID Pid)
        {
            SendSyncPID ((byte)Pid);
        }

        public void SendSyncPID(PIDCommands Pid)
        {
            SendSyncPID ((byte)Pid);
        }

        public void SendSyncPID(PIDExt Pid)
        {
            SendSyncPID ((byte)Pid);
        }

        public void SendSyncPIDs(PID[] Pids)
        {
           foreach (PID Pid in Pids)            
                SendSyncPID ((byte)Pid);
        }

        /// <summary>
        /// Blocks the caller: Comm.SyncPid holds the awaited code, and the loop polls every 10 ms
        /// until it becomes negative. If no echo arrives, it forces -1 once more than 5000 ms have
        /// passed, after about 501 polls. When called on the data thread itself, replies are not
        /// parsed during the wait.
        /// </summary>
        public void SendSyncPID(byte Pid)
        {          
            IsSendingSyncPid = true;
            Comm.SyncPid = Pid;

            byte[] PidData = new byte [PidSizes.Pid];

            PidData[0] = Pid;
            SendData(PidData);

            PidSyncWaitTime = 0;

            while ((Comm.SyncPid >= 0))
            {                
                Thread.Sleep(PidSyncWaitInterval);
                PidSyncWaitTime += PidSyncWaitInterval;

                if (PidSyncWaitTime > PidSyncMaxWaitTime)
                    Comm.SyncPid = -1;
            }

            IsSendingSyncPid = false;
        }

        /// <summary>
        /// The first pass only checks that some PID maps to a PGN. The second adds one AddPGN per
        /// (source, PGN) pair. The string key of source number plus PGN name stops a PGN shared by
        /// several PIDs from being added twice for the same source.
        /// </summary>
        private void SendPidPGNs(PID[] Pids, int Interval)
        {
            CANData.PGNs PGN;
            string PgnSource;
            bool OnRequest;
            int PgnInterval;
          
            byte PidCount = 0;
            ArrayList PgnList = new ArrayList();

            foreach (PID Pid in Pids)
            {
                if (CANData.PidPGNs.ContainsKey(Pid))
                    PidCount ++;
            }            

            if (PidCount == 0)
                return;

            foreach (PID Pid in Pids)
            {
               if (CANData.PidPGNs.ContainsKey(Pid))
               {
                   PGN = CANData.PidPGNs[Pid];
                   OnRequest = CANData.OnRequestPGNs.Contains(PGN);

                   foreach (CANData.Sources Source in CANData.PidSources.Sources(Pid))
                   {
                       PgnSource = ((byte)Source).ToString() + PGN.ToString();
                       
                       if (! PgnList.Contains(PgnSource)) 
                       {
                            PgnList.Add(PgnSource);

                            PgnInterval = Interval;

                            // Performance intervals replace the default only for adapters older
                            // than firmware 3.8. Newer adapters get a performance flag in the
                            // AddPGN frame instead.
                            if (Interval < 0)
                               if ((AppData.Storage.Data.PerformanceMode) && (!Adapter.IsFWVersion_3_8_Plus))
                                  if (CANData.PerformancePGNs.ContainsKey(PGN))
                                     PgnInterval = CANData.PerformancePGNs[PGN];

                            // The stored minimum also lifts negative defaults. Example: Interval
                            // -1 with MinInterval 500 sends 500, so the request type becomes
                            // OnInterval.
                            if ((AppData.Storage.Data.MinInterval > 0) && (PgnInterval < AppData.Storage.Data.MinInterval))
                                PgnInterval = AppData.Storage.Data.MinInterval;

                            AddPGN(Source, PGN, PgnInterval, OnRequest);
                       }
                   }
               }
            }            
        }

        /// <summary>
        /// Uses the same (source, PGN) de-duplication as SendPidPGNs, so each pair is removed once.
        /// </summary>
        private void RemovePidPGN(PID Pid)
        {
            if (! CANData.PidPGNs.ContainsKey(Pid))
                return;

            CANData.PGNs PGN;
            string PgnSource;            
            ArrayList PgnList = new ArrayList();

            PGN = CANData.PidPGNs[Pid];
          
            foreach (CANData.Sources Source in CANData.PidSources.Sources(Pid))
            {
                PgnSource = ((byte)Source).ToString() + PGN.ToString();

                if (! PgnList.Contains(PgnSource)) 
                {
                    PgnList.Add(PgnSource);
                    RemovePGN(Source, PGN);
                }
            }
        }
        
        public void RemovePID(PID Pid)
        {
            if ((CANData.IsAvailable) && (! CANData.IgnoreCAN))
                RemovePidPGN(Pid);

            if ((J1587.IsAvailable) && (! J1587.IgnoreJ1708))
                RemoveMIDPid(Pid);
        }
       
        /// <summary>
        /// Defaults: priority 6, data page 0 and interval 0, so the request type is Always.
        /// </summary>
        public void AddPGN(CANData.Sources Source, CANData.PGNs PGN)
        {
            AddPGN(Source, PGN, (byte)6, (byte)0, 0, false);
        }

        public void AddPGN(CANData.Sources Source, CANData.PGNs PGN, int Interval, bool OnRequest)
        {
            AddPGN(Source, PGN, (byte)6, (byte)0, Interval, OnRequest);
        }

        /// <summary>
        /// The request type is taken from the caller's raw interval before the 7-argument overload
        /// clamps it. Example: -1 gives OnChange, and 0 is then sent as the interval.
        /// </summary>
        public void AddPGN(CANData.Sources Source, CANData.PGNs PGN, byte Priority, byte DataPage,
                           int Interval , bool OnRequest)                           
        {            
            RequestTypes RequestType = GetRequestType(Interval, OnRequest);           
            AddPGN(Source, PGN, 6, DataPage, RequestType, Interval, OnRequest);
        }

        /// <summary>
        /// Frame: 0 AddPGN, 1 source, 2–3 PGN, 4 priority, 5 data page, 6 on-request flag, 7
        /// request type, 8–9 interval. Firmware 3.8+ adds byte 10, the performance flag. The fixed
        /// indices assume the single- and two-byte field sizes shown.
        /// </summary>
        public void AddPGN(CANData.Sources Source, CANData.PGNs PGN, byte Priority, byte DataPage, 
                           RequestTypes RequestType, int Interval , bool OnRequest)                           
        {
            byte[] PktData;
            byte[] Pid;
            byte Size;

            if (Adapter.IsFWVersion_3_8_Plus)
                Size = PidSizes.Pid + PidSizes.CANSource + PidSizes.CANPGN + PidSizes.CANPriority +
                       PidSizes.CANDataPage + PidSizes.CANOnRequest + PidSizes.CANRequestType +
                       PidSizes.CANInterval + PidSizes.CANPerformanceMode;
            else
                Size = PidSizes.Pid + PidSizes.CANSource + PidSizes.CANPGN + PidSizes.CANPriority +
                       PidSizes.CANDataPage + PidSizes.CANOnRequest + PidSizes.CANRequestType +
                       PidSizes.CANInterval;

            PktData = new byte[(int)Size];
            
            PktData[0] = (byte)PIDCommands.AddPGN;
            PktData[1] = (byte)Source;

            Pid = Helper.UInt16ToBytes((ushort)PGN);
            PktData[2] = Pid[0];
            PktData[3] = Pid[1];
            PktData[4] = Priority;
            PktData[5] = DataPage;
            
            PktData[6] = Helper.Bool2CAN(OnRequest);
            PktData[7] = (byte)RequestType;

            if (Interval < 0)
                Interval = 0;

            // An on-request PGN with no interval gets a default interval of 15000 when the
            // simulator is in use, otherwise 1000.
            if ((OnRequest) && (Interval == 0))
                if (Adapter.IsSimulating)
                    Interval = 15000;
                else
                    Interval = 1000;
                
            Pid = Helper.UInt16ToBytes((ushort)Interval);
            PktData[8] = Pid[0];
            PktData[9] = Pid[1];

            if (Adapter.IsFWVersion_3_8_Plus)
            {
               bool PerformanceMode;
              
               // The flag is set only for streamed PGNs listed in CANData.PerformancePGNs.
               PerformanceMode = (! OnRequest) && (CANData.PerformancePGNs.ContainsKey(PGN));
               PktData[10] = Helper.Bool2CAN(PerformanceMode);
            }

            SendData(PktData);          
        }
        
        /// <summary>
        /// Subscribes to the four transport-protocol PGNs from one source, so multi-packet messages
        /// reach Get_BAM, Get_BAM_Data, Get_RTS and Get_RTS_Data.
        /// </summary>
        public void AddBAMRTS(CANData.Sources Source)
        {
            AddPGN(Source, CANData.PGNs.TP_CM_BAM);
            AddPGN(Source, CANData.PGNs.TP_DT_BAM);
            AddPGN(Source, CANData.PGNs.TP_CM_RTS);
            AddPGN(Source, CANData.PGNs.TP_DT_RTS);
        }
        
        public void RemovePGN(CANData.PGNs PGN)
        {
            RemovePGN(CANData.Sources.Global, PGN, 0);
        }

        public void RemovePGN(CANData.Sources Source, CANData.PGNs PGN)
        {
            RemovePGN(Source, PGN, 0);
        }

        /// <summary>
        /// Drops the PGN from CANData's user list before telling the adapter. Frame: command,
        /// source, PGN as two bytes, data page.
        /// </summary>
        public void RemovePGN(CANData.Sources Source, CANData.PGNs PGN, byte DataPage)
        {
            CANData.RemoveUserPGN(Source, PGN);

            byte[] PktData = new byte[PidSizes.Pid + PidSizes.CANSource + 
                                      PidSizes.CANPGN + PidSizes.CANDataPage];

            PktData[0] = (byte)PIDCommands.RemovePGN;
            PktData[1] = (byte)Source;
            
            var Pid = Helper.UInt16ToBytes((ushort)PGN);
            PktData[2] = Pid[0];
            PktData[3] = Pid[1];
            PktData[4] = DataPage;                                                                    

            SendData(PktData);
        }       

        /// <summary>
        /// Sends as source TestNoECU, priority 6, page 0 and interval 0, which sends once with
        /// request type Always.
        /// </summary>
        public virtual void SendPGN(CANData.PGNs PGN, byte[] PGNData)
        {
            SendPGN(CANData.Sources.TestNoECU, PGN, PGNData, 6, 0, 0);            
        }

        /// <summary>
        /// Layout by firmware. Before 3.7: interval at 6–7, length at 8, data from 9. From 3.7:
        /// on-request flag at 6, request type at 7, interval at 8–9. From 3.8 a performance flag
        /// follows, so firmware 3.8+ puts it at 10, length at 11 and data from 12. OnRequest is
        /// always false here.
        /// </summary>
        public virtual void SendPGN(CANData.Sources Source, CANData.PGNs PGN, byte[] PGNData,
                                    byte Priority, byte DataPage, ushort Interval)
        {
            byte DataLen = (byte)PGNData.Length;
            bool OnRequest = false;
            RequestTypes RequestType;
            byte[] Pid;
            
            ushort Size;
            
            if (Adapter.IsFWVersion_3_7_Plus) 
                Size = (ushort)(PidSizes.Pid + PidSizes.CANSource + PidSizes.CANPGN + PidSizes.CANPriority + 
                       PidSizes.CANDataPage + PidSizes.CANOnRequest + PidSizes.CANRequestType + PidSizes.CANInterval +
                       PidSizes.CANLength);
            else
                Size = (ushort)(PidSizes.Pid + PidSizes.CANSource + PidSizes.CANPGN + PidSizes.CANPriority + 
                       PidSizes.CANDataPage + PidSizes.CANInterval + PidSizes.CANLength);   
                     
            if (Adapter.IsFWVersion_3_8_Plus)
                Size++;                       

            byte[] PktData = new byte[Size + DataLen];

            PktData[0] = (byte)PIDCommands.SendPGN;
            PktData[1] = (byte)Source;

            Pid = Helper.UInt16ToBytes((ushort)PGN);
            PktData[2] = Pid[0];
            PktData[3] = Pid[1];

            PktData[4] = Priority;
            PktData[5] = DataPage;

            RequestType = GetRequestType(Interval, OnRequest);

            int Idx = 0;

            if (Adapter.IsFWVersion_3_7_Plus)
            {
                Idx = 2;

                PktData[6] = Helper.Bool2CAN(OnRequest);
                PktData[7] = (byte)RequestType;
            }

            Pid = Helper.UInt16ToBytes(Interval);
            PktData[6 + Idx] = Pid[0];
            PktData[7 + Idx] = Pid[1];

            if (Adapter.IsFWVersion_3_8_Plus)
            {
                bool PerformanceMode;
               
                PerformanceMode = (! OnRequest) && (CANData.PerformancePGNs.ContainsKey(PGN));
                PktData[8 + Idx] = Helper.Bool2CAN(PerformanceMode);
                Idx++;
            }

            PktData[8 + Idx] = DataLen;         

            System.Array.Copy(PGNData, 0, PktData, 9 + Idx, DataLen);

            SendData(PktData);
        }

        /// <summary>
        /// Builds a J1939 request. The destination PGN is the Request value offset by the source's
        /// number, and the payload carries the wanted PGN low byte first, then the next byte,
        /// followed by six zero bytes.
        /// </summary>
        public void RequestPGN(CANData.Sources Source, CANData.PGNs PGN)
        {
          CANData.PGNs Dest = CANData.PGNs.Request + (byte)Source;

          byte[] PktData = new byte[8];
          PktData[0] = (byte)((int)PGN & 255);
          PktData[1] = (byte)((int)PGN >> 8);

          SendPGN(Dest, PktData);
        }        

        /// <summary>
        /// J1587 counterpart of SendPGN. Before firmware 3.8: PID at 1–2, interval at 3–4, length
        /// at 5, data from 6. From 3.8: flag at 3, request type at 4, interval at 5–6, performance
        /// flag at 7, length at 8, data from 9.
        /// </summary>
        public virtual void SendPID(J1587.PIDs PID, ushort Interval, byte[] PidData)
        {
            byte DataLen = (byte)PidData.Length;            
            bool OnRequest = false;
            RequestTypes RequestType;
            byte[] Pid;
            ushort Size;
            
            if (Adapter.IsFWVersion_3_8_Plus)
                Size = (ushort)(PidSizes.Pid + PidSizes.J1587PID + PidSizes.J1587OnRequest + PidSizes.J1587RequestType +
                       PidSizes.J1587Interval + PidSizes.J1587Length + 1);
            else
                Size = (ushort)(PidSizes.Pid + PidSizes.J1587PID + PidSizes.J1587Interval + PidSizes.J1587Length);                

            byte[] PktData = new byte[Size + DataLen];

            PktData[0] = (byte)PIDCommands.SendPID;

            Pid = Helper.UInt16ToBytes((ushort)PID);
            PktData[1] = Pid[0];
            PktData[2] = Pid[1];

            RequestType = GetRequestType(Interval, OnRequest);

            int Idx = 0;

            if (Adapter.IsFWVersion_3_8_Plus)
            {
                Idx = 2;

                PktData[3] = Helper.Bool2CAN(OnRequest);
                PktData[4] = (byte)RequestType;
            }

            Pid = Helper.UInt16ToBytes(Interval);
            PktData[3 + Idx] = Pid[0];
            PktData[4 + Idx] = Pid[1];

            if (Adapter.IsFWVersion_3_8_Plus)
            {
                bool PerformanceMode;                
                PerformanceMode = (! OnRequest) && (J1587.PerformancePIDs.ContainsKey(PID));
                PktData[5 + Idx] = Helper.Bool2CAN(PerformanceMode);
                Idx++;
            }

            PktData[5 + Idx] = DataLen; 

            System.Array.Copy(PidData, 0, PktData, 6 + Idx, DataLen);

            SendData(PktData);
        }

        /// <summary>
        /// Frames a payload as a two-byte length (Helper.UInt16ToBytes), the payload, then
        /// GenerateChecksum over all of those bytes, and queues it on the transport. Example: a
        /// lone Heartbeat byte 255 has length bytes summing to 1. The total of 256 gives checksum
        /// 254, in a 4-byte frame.
        /// </summary>
        public void SendData(byte[] DataBuffer)
        {
            int Idx = 0;

            try 
            {
                // Nothing is queued when there is no transport or the payload is empty.
                if ((Comm == null) || (DataBuffer.Length == 0))
                    return;

                IsSendingData = true;
                int PktLen = DataBuffer.Length;
                byte[] SndData = new byte[2 + PktLen + 1];
                byte[] Size = Helper.UInt16ToBytes((UInt16)PktLen);                                             
                SndData[Idx] = Size[0];
                SndData[Idx + 1] = Size[1];

                int CheckSum;
                CheckSum = SndData[Idx] + SndData[Idx + 1];
                Idx += 2;
                
                for (int i = 0; i < PktLen; i++)
                {
                    SndData[Idx] = DataBuffer[i];
                    CheckSum += DataBuffer[i];
                    Idx++;
                }
                
                SndData[Idx] = (byte)GenerateChecksum(CheckSum);

                Comm.AddSendBuffer(SndData);
                IsSendingData = false;
            } 
            catch (Exception ex) 
            {
                // A failed frame empties the transport's send queue, and RaiseSystemError then
                // disconnects.
                Comm.ClearSendBuffer();
                RaiseSystemError("CommData SendData", ex);
            }
        }

        /// <summary>
        /// Frame: 0 AddPID, 1 MID, 2–3 J1587 PID, 4 on-request flag, 5 request type, 6–7 interval.
        /// Firmware 3.8+ adds byte 8, the performance flag. As with AddPGN, the request type is
        /// taken before a negative interval is clamped to 0. An on-request PID with no interval is
        /// sent with 1000.
        /// </summary>
        public void AddPID (J1587.MIDs MID, J1587.PIDs PID, bool OnRequest, int Interval)
        {
           byte[] PidData;
            
           RequestTypes RequestType = GetRequestType(Interval, OnRequest);           
            byte[] Pid;
            byte Size;
            
            if (Adapter.IsFWVersion_3_8_Plus)
                Size = PidSizes.Pid + PidSizes.J1587MID + PidSizes.J1587PID + PidSizes.J1587OnRequest +
                       PidSizes.J1587RequestType + PidSizes.J1587Interval +
                       PidSizes.J1587PerformanceMode;
            else
                Size = PidSizes.Pid + PidSizes.J1587MID + PidSizes.J1587PID + PidSizes.J1587OnRequest +
                       PidSizes.J1587RequestType + PidSizes.J1587Interval;

            PidData = new byte[(int)Size];
            PidData[0] = (byte)PIDCommands.AddPID;
            PidData[1] = (byte)MID;

            Pid = Helper.UInt16ToBytes((ushort)PID);
            PidData[2] = Pid[0];
            PidData[3] = Pid[1];

            PidData[4] = Helper.Bool2CAN(OnRequest);
            PidData[5] = (byte)RequestType;

            if (Interval < 0)
                Interval = 0;

            if ((OnRequest) && (Interval == 0))
                Interval = 1000;

            Pid = Helper.UInt16ToBytes((ushort)Interval);
            PidData[6] = Pid[0];
            PidData[7] = Pid[1];

            if (Adapter.IsFWVersion_3_8_Plus)
            {
               bool PerformanceMode;
              
               PerformanceMode = (! OnRequest) && (J1587.PerformancePIDs.ContainsKey(PID));
               PidData[8] = Helper.Bool2CAN(PerformanceMode);
            }

            SendData(PidData);
        }
    }
}
