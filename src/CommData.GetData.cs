/*
 * Builds and sends the adapter's setting, heartbeat, variable and J1587 fault-clearing commands,
 * and parses each buffer of replies read by the data thread. GetData walks a buffer one PID byte
 * at a time and offers each PID to CheckPids, CheckPidCommands and CheckPidExt in turn. Those
 * handlers share a read pointer and a trailing length with the loop. Most senders fill a small
 * array with a command byte and values from AppData.Storage, then hand it to SendData. Heartbeat
 * timing is derived from a stored timeout count. J1587 fault resets are re-sent on a timer until
 * the adapter reports 128 or the retry budget runs out.
 */
using System;
using System.Threading;

namespace FennoVan
{
    public partial class CommData
    {
        /// <summary>
        /// Reads one buffer from the transport and parses every reply in it. Returns true only when
        /// some handler set DataRetrieved; GetDataThreading uses that result to raise UpdateUI. A
        /// null buffer is taken as a lost link and disconnects, while an empty buffer just returns
        /// false.
        /// </summary>
        private bool GetData()
        {
            try
            {
                byte[] DataBuffer = Comm.GetData();

                if (DataBuffer == null)
                {
                    Disconnect();
                    return false;
                }

                int DataLen = DataBuffer.Length;

                if (DataLen == 0)
                    return false;

                // Reset for each buffer, so the result reflects only this buffer's replies.
                // Handlers set it to true when they store new values.
                DataRetrieved = false;
                // Handlers share Packetlen and bptr by ref. A handler either leaves bptr at the
                // start of its last field and sets Packetlen to that field's size, or moves bptr
                // past everything and sets Packetlen to 0. Example: for a GetSleepMode reply at
                // index 0, bptr becomes 1, the handler reads index 1 and sets Packetlen to
                // PidSizes.Byte, so the next PID is read at 1 + PidSizes.Byte.
                int Packetlen = 0;
                int bptr = 0;
                while (bptr < DataLen)
                {
                    int pid = DataBuffer[bptr++];

                    // The handlers cover separate PID ranges and return false for codes they do
                    // not know. A code rejected by all three ends parsing and drops the rest of
                    // the buffer, because its payload length cannot be worked out.
                    if ((! CheckPids(pid, ref DataBuffer, ref bptr, ref Packetlen)) &&
                        (! CheckPidCommands(pid, ref DataBuffer, ref bptr, ref Packetlen)) &&
                        (! CheckPidExt(pid, ref DataBuffer, ref bptr, ref Packetlen)))
                            return false;

                    bptr += Packetlen;
                }

                // While relaying to a remote client, the raw buffer is forwarded unchanged, and
                // local UI updates are suppressed by clearing DataRetrieved below.
                if ((IsClientRemoting) && (RemoteComm.IsRemoting))
                {
                    // Adapter traffic is arriving, so the local transport's timeout is restarted
                    // even though remoting normally sets Comm.IgnoreTimeout.
                    Comm.ResetTimeOut();
                    RemoteComm.SendData(DataBuffer);
                    
                    // If forwarding leaves the remote client disconnected, the adapter's data
                    // streams are cleared and the app is told the remote side timed out.
                    if ((IsClientRemoting) && (!RemoteComm.IsConnected))
                    {
                        ClearAdapterData();
                        RaiseEvent(CommData.EventIds.RemoteTimeout);
                    }

                    DataRetrieved = false;
                }

                // One-time pause after the first buffer that produced data, for callers that set
                // DataRetrieved1Time. The flag is cleared here, so later buffers are not delayed.
                if ((DataRetrieved) && (DataRetrieved1Time))
                {
                    DataRetrieved1Time = false;
                    Thread.Sleep(100);
                }

                return DataRetrieved;
            }
            catch (Exception ex)
            {                
                // Any parse error, such as reading past the end of a short reply, tears the link
                // down. RaiseSystemError also disconnects, logs the error and raises SystemError.
                Disconnect();
                RaiseSystemError("CommData GetData", ex);
                return false;
            }
        }

        /// <summary>
        /// App-version step of the handshake, run when the adapter sends IsConnected, or sends a
        /// Heartbeat before compatibility is known. Sends the app's two software-version bytes and
        /// arms a one-shot 1000 ms timer. If no AppVersion reply cancels that timer first,
        /// CheckAppVersion authenticates anyway, so the handshake moves on either way.
        /// </summary>
        private void SendAppVersion()
        {
            AppVersionTimer = new Timer(CheckAppVersion);
            AppVersionTimer.Change(1000, Timeout.Infinite);

            byte[] Pids = new byte[PidSizes.Pid + 2];

            Pids[0] = (byte)CommData.PIDCommands.AppVersion;
            Pids[1] = AppData.SWVersion[0];
            Pids[2] = AppData.SWVersion[1];

            SendData(Pids);
        }

        /// <summary>
        /// Timer callback on a pool thread: the fallback path to Authenticate when the adapter
        /// never answered AppVersion.
        /// </summary>
        private void CheckAppVersion(object obj)
        {
            Authenticate();
        }

        /// <summary>
        /// Sends the stored user name and password as length-prefixed UTF-8 strings.
        /// GetSecurityPids leaves index 0 free for the command byte. The adapter's Authenticate
        /// reply triggers GetVersion, whose reply completes the connection in CheckPids.
        /// </summary>
        public void Authenticate()
        {
            byte[] Pids = GetSecurityPids(AppData.Storage.Data.UserName,
                                          AppData.Storage.Data.Password);
            Pids[0] = (byte)CommData.PIDCommands.Authenticate;
            SendData(Pids);
        }

        /// <summary>
        /// Goes through the app-PID path, so GetVersion is sent as a one-byte request unless
        /// CANData.PidPGNs maps it to a PGN.
        /// </summary>
        public void GetVersion() 
        {
            SendPID(CommData.PID.GetVersion);
        }

        /// <summary>
        /// Writes Adapter.SerialNo back to the adapter. CheckPids calls this after a version reply
        /// when Helper.IsValidSerialNo rejects the serial just read. Bytes 1 to 5 carry the first
        /// five serial bytes.
        /// </summary>
        public void SendSerialNo()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.SerialNo];

            Pids[0] = (byte)CommData.PIDCommands.SetSerialNo;
            Pids[1] = Adapter.SerialNo[0];            
            Pids[2] = Adapter.SerialNo[1];
            Pids[3] = Adapter.SerialNo[2];
            Pids[4] = Adapter.SerialNo[3];
            Pids[5] = Adapter.SerialNo[4];

            SendData(Pids);
        }

        /// <summary>
        /// Only persists the unit preference; nothing is sent to the adapter.
        /// </summary>
        public void SaveMetric(bool IsMetric)
        {
            AppData.Storage.Data.Metric = IsMetric;
            AppData.Storage.Save();
        }

        /// <summary>
        /// Like the other single-setting senders here, this builds a frame of the command code plus
        /// one value byte taken from stored settings. Boolean settings are converted with
        /// Helper.Bool2CAN.
        /// </summary>
        public void SendSleepMode()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];
            Pids[0] = (byte)CommData.PIDCommands.SetSleepMode;
            Pids[1] = (byte)AppData.Storage.Data.SleepMode;

            SendData(Pids);
        }

        public void SendLedBrightness()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];
            Pids[0] = (byte)CommData.PIDCommands.SetLedBrightness;
            Pids[1] = AppData.Storage.Data.LedBrightness;

            SendData(Pids);
        }

        public void SendPerformanceMode()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];
            Pids[0] = (byte)CommData.PIDCommands.SetPerformanceMode;
            Pids[1] = Helper.Bool2CAN(AppData.Storage.Data.PerformanceMode);

            SendData(Pids);
        }

        /// <summary>
        /// The adapter's Set/GetIgnoreDataBus reply is handled by GetIgnoreDataBus. That handler
        /// updates Adapter.IgnoreDataBus and overwrites the stored value when the two differ.
        /// </summary>
        public void SendIgnoreDataBus()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];
            Pids[0] = (byte)CommData.PIDExt.SetIgnoreDataBus;
            Pids[1] = AppData.Storage.Data.IgnoreDataBus;

            SendData(Pids);
        }

        /// <summary>
        /// The SetHeartbeatOnOff reply is parsed like GetHeartbeatOnOff and updates
        /// Adapter.IsHeartbeatOn.
        /// </summary>
        public void SendHeartbeatOnOff()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];

            Pids[0] = (byte)PIDExt.SetHeartbeatOnOff;
            Pids[1] = Helper.Bool2CAN(AppData.Storage.Data.IsHeartbeatOn);

            SendData(Pids);
        }

        public void SendNotificatonsOnOff()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];
            Pids[0] = (byte)CommData.PIDExt.SetNotificationsOnOff;
            Pids[1] = Helper.Bool2CAN(AppData.Storage.Data.IsNotificationsOn);

            SendData(Pids);
        }

        /// <summary>
        /// Frame layout: command, J1939 source address, J1708 MID. The Get/SetAdapterSource reply
        /// case in CheckPidCommands copies both values back into Adapter.
        /// </summary>
        public void SendAdapterSource()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte + PidSizes.J1587MID];
            Pids[0] = (byte)CommData.PIDCommands.SetAdapterSource;
            Pids[1] = AppData.Storage.Data.J1939Source;
            Pids[2] = AppData.Storage.Data.J1708MID;

            SendData(Pids);
        }

        public void SendJ1708KeepPortOpen()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];
            Pids[0] = (byte)CommData.PIDExt.SetJ1708KeepPortOpen;
            Pids[1] = Helper.Bool2CAN(AppData.Storage.Data.J1708KeepPortOpen);

            SendData(Pids);
        }

        public void SendForce500kBus()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.Byte];
            Pids[0] = (byte)CommData.PIDExt.Set500kBus;
            Pids[1] = Helper.Bool2CAN(AppData.Storage.Data.Force500kBus);

            SendData(Pids);
        }

        /// <summary>
        /// Default form: sends ClearData without waiting for the adapter's echo.
        /// </summary>
        public virtual void ClearAdapterData()
        {
            ClearAdapterData(false);
        }

        /// <summary>
        /// With SyncPid true, the call blocks in SendSyncPID until the ClearData echo clears
        /// Comm.SyncPid or 5000 ms pass. Local J1587 data is reset only when J1708 is not ignored.
        /// </summary>
        public virtual void ClearAdapterData(bool SyncPid)
        {
            if (SyncPid)
                SendSyncPID((byte)CommData.PIDCommands.ClearData);
            else
                SendPID(CommData.PIDCommands.ClearData);

            if (! J1587.IgnoreJ1708)
                J1587.Data.Initialize();
        }

        /// <summary>
        /// Called after each message is logged, so CheckMessages does not log the same message
        /// again.
        /// </summary>
        public virtual void ClearMessages()
        {
            Adapter.MessageId = MessageIds.None;
            Adapter.Message = "";
        }

        /// <summary>
        /// When the adapter answers with IsRebooting, CheckPidExt starts a reconnect that carries
        /// the reason.
        /// </summary>
        public virtual void RebootAdapter() 
        {
            SendPID(CommData.PIDExt.Reboot);
        }

        /// <summary>
        /// IsFactoryResetting makes Disconnect skip its Disconnect command. The call waits for the
        /// echo through SendSyncPID.
        /// </summary>
        public virtual void ResetFactorySettings() 
        {
            IsFactoryResetting = true;
            SendSyncPID((byte)CommData.PIDExt.ResetFactorySettings);
        }        

        /// <summary>
        /// Frame layout: command, source, BAM flag, then the PGN as two bytes from
        /// Helper.UInt16ToBytes. The flag comes before the PGN here, unlike AddPGN.
        /// </summary>
        public void SendCanAvailablePGN(CANData.Sources Source, CANData.PGNs PGN, bool IsBAM)
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.CANSource + PidSizes.CANPGN + PidSizes.CANBAM];

            Pids[0] = (byte)CommData.PIDExt.SetCanAvailablePGN;
            Pids[1] = (byte)Source;
            Pids[2] = Helper.Bool2CAN(IsBAM);

            byte[] PGNBytes = Helper.UInt16ToBytes((ushort)PGN);
            Pids[3] = PGNBytes[0];
            Pids[4] = PGNBytes[1];

            SendData(Pids);
        }

        public void SendHeartbeatTimeout()
        {
            byte[] Pids = new byte[PidSizes.Pid + PidSizes.HeartbeatTimeout];
            Pids[0] = (byte)CommData.PIDCommands.SetHeartbeatTimeout;
            Pids[1] = AppData.Storage.Data.GetHeartbeatTimeout;

            SendData(Pids);
        }

        /// <summary>
        /// Chooses the foreground or background timeout count, derives the send period from it, and
        /// gives the transport the full timeout. Examples with integer division: a count of 5 gives
        /// (4/2)×1000 = 2000 ms and a 5000 ms timeout. A background count of 15 gives 7000 ms,
        /// capped to 4000. A count of 1 or 2 gives 0, which is raised to 1000.
        /// </summary>
        private void SetHeartbeatInterval()
        {
            byte HeartbeatTimeout;

            if (AppBase.IsBackground)
                HeartbeatTimeout = AppData.Storage.Data.BackgroundHeartbeatTimeout;
            else
                HeartbeatTimeout = AppData.Storage.Data.HeartbeatTimeout;

            HeartbeatInterval = ((HeartbeatTimeout - 1) / 2) * CommData.MinHeartbeatInterval;

            if (HeartbeatInterval <= 0)
                HeartbeatInterval = CommData.MinHeartbeatInterval;
            else if (AppBase.IsBackground && HeartbeatInterval > MaxBackgroundHeartbeatInterval)
                HeartbeatInterval = MaxBackgroundHeartbeatInterval;

            // The transport's silence limit is the whole count in seconds, so at least one beat
            // fits inside it.
            Comm.DataTimeoutInterval = HeartbeatTimeout * CommData.MinHeartbeatInterval;
        }

        /// <summary>
        /// Public start with the first beat sent at once.
        /// </summary>
        public void StartHeartbeat()
        {
           StartHeartbeat(0);
        }

        /// <summary>
        /// Does nothing unless connected and heartbeats are enabled in storage. The interval is
        /// recomputed on every start, so a foreground/background switch takes effect the next time
        /// this runs.
        /// </summary>
        private void StartHeartbeat(int DueTime)
        {
            if ((IsConnected) && (AppData.Storage.Data.IsHeartbeatOn))
            {
                Comm.IgnoreTimeout = false;                
                SetHeartbeatInterval();
                Comm.ResetTimeOut();                
                HeartbeatTimer.Change(DueTime, HeartbeatInterval);                
            }            
        }

        /// <summary>
        /// Restarts the timer with the first beat a full interval away. Runs when the transport
        /// raises ResetHeartbeat.
        /// </summary>
        private void ResetHeartbeat()
        {
            StartHeartbeat(HeartbeatInterval);
        }

        public void StopHeartbeat()
        {
            HeartbeatTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }               
        
        /// <summary>
        /// HeartbeatTimer callback on a pool thread, also called directly for the transport's
        /// SendHeartbeat event. A beat is skipped while a frame is being built, while the adapter
        /// is busy, while another beat is in progress, or when heartbeats are off.
        /// </summary>
        public virtual void SendHeartbeat(object obj)
        {            
            if ((! IsConnected) || 
                (IsSendingData) || 
                (Adapter.IsBusy) || 
                (Comm.IsSendingHeartbeat) || 
                (AppData.Storage.Data.IsHeartbeatOff))
                    return;

            Comm.IsSendingHeartbeat = true;
            SendPID(PIDExt.Heartbeat);
            Comm.IsSendingHeartbeat = false;
        }

        /// <summary>
        /// Parses a Get/SetVariables reply in wire order: heartbeat timeout, max reply buffer,
        /// performance interval, sleep timer, max J1708 buffer, J1708 idle time. Each field except
        /// the last moves the pointer itself. Afterwards, stored settings that are still 0 take the
        /// adapter's values.
        /// </summary>
        private void GetVariables(ref byte[] DataBuffer, ref int BufferPtr, ref int BufferLen)
        {
            BufferLen = PidSizes.HeartbeatTimeout;
            Adapter.HeartbeatTimeout = DataBuffer[BufferPtr];
            BufferPtr += BufferLen;

            BufferLen = PidSizes.MaxReplyBuffer;
            Adapter.MaxReplyBuffer = Helper.BytesToUInt16(DataBuffer, BufferPtr);
            BufferPtr += BufferLen;

            BufferLen = PidSizes.PerformanceInterval;
            Adapter.PerformanceInterval = Helper.BytesToUInt16(DataBuffer, BufferPtr);
            BufferPtr += BufferLen;

            BufferLen = PidSizes.SleepTimer;
            // The sleep-timer field is stepped over unread; SendVariables writes zeros in its
            // place.
            BufferPtr += BufferLen;

            BufferLen = PidSizes.MaxJ1708Buffer;
            Adapter.MaxJ1708Buffer = Helper.BytesToUInt16(DataBuffer, BufferPtr);
            BufferPtr += BufferLen;

            // The last field is left for GetData to skip through BufferLen. Idle time arrives in
            // hundredths, so a raw 250 becomes 2.5.
            BufferLen = PidSizes.J1708IdleTime;
            Adapter.J1708IdleTime = (float)(Helper.BytesToUInt16(DataBuffer, BufferPtr) / 100f);            

            ResetVariables();

            DataRetrieved = true;
            VariableDataRetrieved = true;
        }

        /// <summary>
        /// Compares each stored setting that is non-zero with the adapter's value. Any mismatch
        /// pushes all stored values with SendVariables and marks them as initialized. Stored zeros
        /// are never compared here; ResetVariables fills them from the adapter.
        /// </summary>
        public bool SetAdpterVariables()
        {
            bool CorrectionsMade = false;

            if ((AppData.Storage.Data.HeartbeatTimeout > 0) &&
                (Adapter.HeartbeatTimeout != AppData.Storage.Data.HeartbeatTimeout))
                CorrectionsMade = true;

            if ((AppData.Storage.Data.MaxReplyBuffer > 0) &&
                (Adapter.MaxReplyBuffer != AppData.Storage.Data.MaxReplyBuffer))
                CorrectionsMade = true;          

            if ((AppData.Storage.Data.MaxJ1708Buffer > 0) &&
                (Adapter.MaxJ1708Buffer != AppData.Storage.Data.MaxJ1708Buffer))
                CorrectionsMade = true;

            if ((AppData.Storage.Data.J1708IdleTime > 0) &&
                (Adapter.J1708IdleTime != AppData.Storage.Data.J1708IdleTime))
                CorrectionsMade = true;

            if ((AppData.Storage.Data.PerformanceInterval > 0) &&
                (Adapter.PerformanceInterval != AppData.Storage.Data.PerformanceInterval))
                CorrectionsMade = true;            

            if (CorrectionsMade)
            {
                VariableDataInitialized = true;                     
                SendVariables();
            }
            
            // Returns true when some stored value was just taken from the adapter. Otherwise it
            // returns whether variables have ever been pushed, and that flag stays true once set
            // here.
            if (ResetVariables())
                return true;            
            
            return VariableDataInitialized;
        }

        /// <summary>
        /// Copies each adapter value into any stored setting that is still 0, and saves storage
        /// only when something changed. Returns whether any copy happened.
        /// </summary>
        private bool ResetVariables()
        {
            bool VariablesReset = false;

            if (AppData.Storage.Data.HeartbeatTimeout == 0)
            {
                AppData.Storage.Data.HeartbeatTimeout = Adapter.HeartbeatTimeout;
                VariablesReset = true;
            }

            if (AppData.Storage.Data.MaxReplyBuffer == 0)
            {
                AppData.Storage.Data.MaxReplyBuffer = Adapter.MaxReplyBuffer;
                VariablesReset = true;
            }            

            if (AppData.Storage.Data.MaxJ1708Buffer == 0)
            {
                AppData.Storage.Data.MaxJ1708Buffer = Adapter.MaxJ1708Buffer;
                VariablesReset = true;
            }

            if (AppData.Storage.Data.J1708IdleTime == 0)
            {
                AppData.Storage.Data.J1708IdleTime = Adapter.J1708IdleTime;
                VariablesReset = true;
            }

            if (AppData.Storage.Data.PerformanceInterval == 0)
            {
                AppData.Storage.Data.PerformanceInterval = Adapter.PerformanceInterval;
                VariablesReset = true;
            }

            if (VariablesReset)
                AppData.Storage.Save();

            return VariablesReset;
        }

        /// <summary>
        /// Frame, assuming the index layout below: 0 command, 1 heartbeat timeout, 2–3 max reply
        /// buffer, 4–5 performance interval, 6–7 sleep timer (zero), 8–9 max J1708 buffer, 10–11
        /// idle time in hundredths. Multi-byte values use Helper.UInt16ToBytes order.
        /// </summary>
        public void SendVariables()
        {
            byte[] Pids = new byte[PidSizes.Pid + 
                                   PidSizes.HeartbeatTimeout +
                                   PidSizes.MaxReplyBuffer +
                                   PidSizes.PerformanceInterval +
                                   PidSizes.SleepTimer +
                                   PidSizes.MaxJ1708Buffer +
                                   PidSizes.J1708IdleTime];

            Pids[0] = (byte)CommData.PIDExt.SetVariables;
            Pids[1] = AppData.Storage.Data.GetHeartbeatTimeout;

            byte[] Value = Helper.UInt16ToBytes(AppData.Storage.Data.MaxReplyBuffer);
            Pids[2] = Value[0];
            Pids[3] = Value[1];

            Value = Helper.UInt16ToBytes(AppData.Storage.Data.PerformanceInterval);
            Pids[4] = Value[0];
            Pids[5] = Value[1];            

            Pids[6] = 0;
            Pids[7] = 0;
          
            Value = Helper.UInt16ToBytes(AppData.Storage.Data.MaxJ1708Buffer);
            Pids[8] = Value[0];
            Pids[9] = Value[1];

            // Idle time is sent in rounded hundredths: 2.5 becomes 250, and 0.004 becomes 0.
            Value = Helper.UInt16ToBytes(
                   (UInt16)Helper.Round(AppData.Storage.Data.J1708IdleTime * 100f, 0));

            Pids[10] = Value[0];
            Pids[11] = Value[1];

            SendData(Pids);
        }

        /// <summary>
        /// CAN faults: one request for DM11 to the global address. J1708 faults: a per-fault reset
        /// round with timed retries.
        /// </summary>
        public virtual void ResetFaults()
        {
            if (! CANData.IgnoreCAN)
                RequestPGN(CANData.Sources.Global, CANData.PGNs.DM11);

            if (!J1587.IgnoreJ1708)
                ResetJ1587Faults();
        }

        /// <summary>
        /// Same split as ResetFaults, but requests DM3 on CAN and sends per-MID clear-all messages
        /// on J1708.
        /// </summary>
        public virtual void ClearFaults()
        {
            if (!CANData.IgnoreCAN)
                RequestPGN(CANData.Sources.Global, CANData.PGNs.DM3);

            if (!J1587.IgnoreJ1708)
                ClearJ1587Faults();
        }

        /// <summary>
        /// Cancels any pending retry check and starts a fresh round with the full retry budget.
        /// </summary>
        private void ResetJ1587Faults()
        {            
            J1587FaultResetTimer.Enabled = false;
            ResetJ1587Faults(false);
        }
        
        /// <summary>
        /// A first call sets the budget to 10; each reissue uses one, and reissues stop at 0, so
        /// there are at most 11 rounds. Every active fault whose source matches a positive MID gets
        /// its own reset message. The retry timer is armed only if some message was sent.
        /// </summary>
        private void ResetJ1587Faults(bool Reissue)
        {            
            if (Reissue)
            {
                if (ResettingFaultsCount == 0)
                    return;
                else
                    ResettingFaultsCount--;
            }
            else
                ResettingFaultsCount = ResettingFaultsCountMax;

            bool FaultsToReset = false;
            J1587.ClearFaultsResponse = 0;

            foreach (J1587.MIDs Mid in Enum.GetValues(typeof(J1587.MIDs)))
            {
                if ((int)Mid > 0)
                {
                    foreach (FaultItems Fault in J1587.Data.ActiveFaults.Items)
                    {
                        if (J1587.GetSource(Mid) == Fault.Source) 
                        {
                            FaultsToReset = true;                            

                            // Sends block the calling thread 200 ms apiece, so 5 matching faults
                            // take at least 1 s.
                            ResetJ1587Faults((byte)Mid, (byte)Fault.SPN, Fault.IsSID, Fault.IsExpanded);
                            Thread.Sleep(200);
                        }
                    }
                }
            }

            if (FaultsToReset)
            {
                IsResettingFaults = true;
                J1587FaultResetTimer.Enabled = true;
            }            
        }

        private void ResetJ1587Faults(byte MID, byte PID, bool IsSID, bool IsExpanded)
        {           
            // Three-byte J1587 ClearFault payload: MID, fault PID and a control byte. The control
            // byte starts at 64, adds 32 when the fault is not expanded and adds 16 for an SID.
            // Example: a non-expanded SID fault gives 64|32|16 = 112, and an expanded PID fault
            // gives 64.
            byte[] PidData = new byte[3];            
            
            PidData[0] = MID;
            PidData[1] = PID;

            byte Ctrl = 64;

            if (! IsExpanded)
                Ctrl |= 32;

            if (IsSID)
                Ctrl |= 16;
            
            PidData[2] = Ctrl;

            SendPID(J1587.PIDs.ClearFault, 0, PidData);        
        }

        private void ClearJ1587Faults()
        {
            J1587FaultResetTimer.Enabled = false;
            ClearJ1587Faults(false);
        }

        /// <summary>
        /// Same retry rules as the reset round. A MID is sent at most one clear-all message, chosen
        /// by its first active fault or, if it has none, its first inactive fault.
        /// IsResettingFaults is set to false, so CheckJ1587FaultReset retries clearing rather than
        /// resetting.
        /// </summary>
        private void ClearJ1587Faults(bool Reissue)
        {
            if (Reissue)
            {
                if (ResettingFaultsCount == 0)
                    return;
                else
                    ResettingFaultsCount--;
            }
            else
                ResettingFaultsCount = ResettingFaultsCountMax;

            bool FaultsToClear = false;
            J1587.ClearFaultsResponse = 0;

            foreach (J1587.MIDs Mid in Enum.GetValues(typeof(J1587.MIDs)))
            {
                if ((int)Mid > 0)
                {
                    bool ActiveFaultsToClear = false;
                    foreach (FaultItems Fault in J1587.Data.ActiveFaults.Items)
                    {
                        if (J1587.GetSource(Mid) == Fault.Source)
                        {
                            FaultsToClear = true;                            
                            ActiveFaultsToClear = true;
                            ClearJ1587Faults((byte)Mid);
                            break;
                        }
                    }

                    if (! ActiveFaultsToClear)
                        foreach (FaultItems Fault in J1587.Data.InActiveFaults.Items)
                        {
                            if (J1587.GetSource(Mid) == Fault.Source)
                            {
                                FaultsToClear = true;                                
                                ClearJ1587Faults((byte)Mid);
                                break;
                            }
                        }
                }
            }

            if (FaultsToClear)
            {
                IsResettingFaults = false;
                J1587FaultResetTimer.Enabled = true;
            }            
        }
     
        /// <summary>
        /// Clear-all form: PID 0 with control byte 128.
        /// </summary>
        private void ClearJ1587Faults(byte MID)
        {            
            byte[] PidData = new byte[3];

            PidData[0] = MID;            
            PidData[1] = 0;

            byte Ctrl = 128;

            PidData[2] = Ctrl;

            SendPID(J1587.PIDs.ClearFault, 0, PidData);
        }

        /// <summary>
        /// Runs on a timer thread 1000 ms after a round was armed. Disabling the timer makes it
        /// fire once per round. Any ClearFaultsResponse other than 128 starts another round of the
        /// same kind while the budget lasts, and that round re-arms the timer only if it still sent
        /// something.
        /// </summary>
        private void CheckJ1587FaultReset(Object sender, System.Timers.ElapsedEventArgs e)
        {
            J1587FaultResetTimer.Enabled = false;

            if (J1587.ClearFaultsResponse != 128)
            {
                if (IsResettingFaults)
                    ResetJ1587Faults(true);
                else
                    ClearJ1587Faults(true);
            }
        }
    }
}
