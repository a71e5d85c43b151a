/*
 * Connects the app to a vehicle-data adapter through a CommBLE or CommBT2 transport and runs a
 * background polling thread. That thread parses adapter replies into adapter state, J1939 and
 * J1587 values. The class also manages the heartbeat, reconnects and an optional relay to a remote
 * client. The constructor starts the thread, and Connect picks a transport and lets the thread
 * poll. The handshake runs IsConnected, AppVersion, Authenticate, then GetVersion, whose reply
 * calls AdapterConnected. Errors go either to RaiseDataError, which reconnects, or to
 * RaiseSystemError, which disconnects.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using Timer = System.Threading.Timer;

namespace FennoVan
{
    public partial class CommData
    {        
        public const ushort MaxBufferDefault = 100;

        /// <summary>
        /// The active transport. ConnectComm may dispose it and replace it with the other type, so
        /// do not keep a reference to an old one.
        /// </summary>
        public CommBase Comm;
        /// <summary>
        /// Created only by StartRemoting; while remoting, adapter buffers are forwarded through it.
        /// </summary>
        public CommClient RemoteComm;
        /// <summary>
        /// Refreshed from Comm.State on every UpdateStatus event.
        /// </summary>
        public CommStates CommState;

        public bool AdapterNameRetrieved;
        public bool PasswordRetrieved;

        /// <summary>
        /// Created once, in the constructor. ThreadRunning keeps its outer loop alive until Dispose
        /// clears it.
        /// </summary>
        private Thread GetDataThread;
        private bool ThreadRunning;

        /// <summary>
        /// Set when a Get/SetVariables reply has been parsed.
        /// </summary>
        public bool VariableDataRetrieved;
        /// <summary>
        /// Set once SetAdpterVariables has pushed stored values; SetAdpterVariables returns it when
        /// nothing was filled from the adapter.
        /// </summary>
        public bool VariableDataInitialized;
        public bool J1708VariableDataRetrieved;

        /// <summary>
        /// True while SendData builds a frame; SendHeartbeat skips its beat while it is set.
        /// </summary>
        private bool IsSendingData;
        private bool IsSendingSyncPid;
        /// <summary>
        /// Set by ResetFactorySettings; Disconnect then does not send its own Disconnect command.
        /// </summary>
        private bool IsFactoryResetting;
        /// <summary>
        /// Set when the transport reports Connected and cleared when the adapter completes the
        /// handshake. If it is still set after DataWaitTime, the data thread raises AdapterTimeout.
        /// </summary>
        private bool WaitForConnection;

        /// <summary>
        /// Limit for the adapter to answer after the transport link is up, measured with
        /// Helper.TimeDiff from WaitTime.
        /// </summary>
        private const long DataWaitTime = 20000;

        private Thread ReconnectThread;
        /// <summary>
        /// One field serves two timers in turn. It first holds the 5000 ms delay before
        /// StartReconnecting, then the 30000 ms ReconnectTimeout. When it is null, no reconnect is
        /// pending.
        /// </summary>
        private Timer ReconnectTimer;
        /// <summary>
        /// Prefix for the log line written when a reconnect ends. It stays "" for reconnects
        /// started without a reason.
        /// </summary>
        private string ReconnectReason;

        /// <summary>
        /// True when Reconnect was called with no reason, false when a reason was given.
        /// </summary>
        public bool IsInternalReconnect;
        private const long ReconnectAdapterValue = 5000;
        private const long ReconnectTimeoutValue = 30000;

        /// <summary>
        /// The sniff state last sent to the adapter, compared with the stored setting by
        /// CheckSniffPGNs.
        /// </summary>
        private bool _IsSniffing;
        
        /// <summary>
        /// Set by callers; GetData then pauses 100 ms after the first buffer that yields data and
        /// clears the flag.
        /// </summary>
        public bool DataRetrieved1Time;
        
        /// <summary>
        /// App callbacks for data events and transport events, set through SetHandler and invoked
        /// synchronously by RaiseEvent and RaiseCommEvent.
        /// </summary>
        private CommData.CommDataHandler HandleDataMessage;
        private CommData.CommHandler HandleCommMessage;
       
        /// <summary>
        /// Drives SendHeartbeat. It is created stopped and armed only by StartHeartbeat.
        /// </summary>
        private Timer HeartbeatTimer;
        /// <summary>
        /// Also the unit for stored heartbeat timeout counts: one count is 1000 ms of transport
        /// timeout.
        /// </summary>
        private const int MinHeartbeatInterval = 1000;        
        public const int DefaultHeartbeatTimeout = 5;
        public const int DefaultBackgroundtHeartbeatTimeout = 15;

        /// <summary>
        /// Chooses which kind of round CheckJ1587FaultReset repeats: reset when true, clear when
        /// false.
        /// </summary>
        private bool IsResettingFaults;
        /// <summary>
        /// Retries left in the current J1587 fault round; each fresh round starts at
        /// ResettingFaultsCountMax.
        /// </summary>
        private int ResettingFaultsCount;
        private const int ResettingFaultsCountMax = 10;
        private const int J1587FaultResetTimerInterval = 1000;
        /// <summary>
        /// One-shot retry check for J1587 fault rounds: rounds enable it, and its handler disables
        /// it before deciding.
        /// </summary>
        public System.Timers.Timer J1587FaultResetTimer;
        /// <summary>
        /// Fallback timer armed by SendAppVersion; an AppVersion reply stops and disposes it.
        /// </summary>
        private Timer AppVersionTimer;       

        /// <summary>
        /// In the background the heartbeat period is capped at this, whatever the stored timeout
        /// count.
        /// </summary>
        private const int MaxBackgroundHeartbeatInterval = 4000;
        /// <summary>
        /// Time SendSyncPID has waited so far, in PidSyncWaitInterval steps, until it passes
        /// PidSyncMaxWaitTime.
        /// </summary>
        private int PidSyncWaitTime;
        private const int PidSyncWaitInterval = 10;
        private const int PidSyncMaxWaitTime = 5000;

        /// <summary>
        /// Reassembly state for multi-packet J1939 messages, one Packets set per source. Separate
        /// instances for broadcast (BAM) and connection-mode (RTS) transfers let both run from the
        /// same source at once.
        /// </summary>
        private class BAMRTS
        {
            public Dictionary<CANData.Sources, Packets> SourcePackets;

            public BAMRTS()
            {
                SourcePackets = new Dictionary<CANData.Sources, Packets>();
            }

            /// <summary>
            /// Always starts a fresh set, discarding any partial transfer from that source, and
            /// returns it.
            /// </summary>
            public Packets AddPacket(CANData.Sources Source)
            {
                Packets IsPacket = new Packets();

                if (SourcePackets.ContainsKey(Source))
                    SourcePackets[Source] = IsPacket;
                else
                    SourcePackets.Add(Source, IsPacket);

                return SourcePackets[Source];
            }

            /// <summary>
            /// Returns null when no announcement has been seen from that source, so data packets
            /// are ignored.
            /// </summary>
            public Packets GetPacket(CANData.Sources Source)
            {
                if (SourcePackets.ContainsKey(Source))
                    return SourcePackets[Source];
                else
                    return null;                
            }

            /// <summary>
            /// NofPackets and DataLength come from the announcement. NextPacketNo is the next
            /// sequence number expected, starting at 1.
            /// </summary>
            public class Packets
            {
                public CANData.PGNs PGN;
                public byte NofPackets;
                public short DataLength;
                public byte NextPacketNo;
                /// <summary>
                /// Keyed by packet number, so enumerating Values returns the 7-byte chunks in
                /// sequence order.
                /// </summary>
                public SortedList DataPackets = new SortedList();

                public Packets() {}
            }
        }

        /// <summary>
        /// The set being worked on, reassigned on every transport message, so it refers to the last
        /// source seen.
        /// </summary>
        private BAMRTS.Packets BAM;
        private BAMRTS.Packets RTS; 
        private BAMRTS BAMPackets = new BAMRTS();
        private BAMRTS RTSPackets = new BAMRTS();

        public delegate void CommDataHandler(CommData.EventIds EventId);
        public delegate void CommHandler(CommBase.EventIds EventId);

        /// <summary>
        /// Subscribed to CommEventHandler in the constructor and passed to each new transport,
        /// which raises it.
        /// </summary>
        private event CommBase.CommHandler CommHandlerEvent;
        private event CommClient.RemoteHandler RemoteHandlerEvent;

        /// <summary>
        /// Maps a raw PID byte to its enum name by range: below 128 is a PID, 128–195 is
        /// PIDCommands and 196 or more is PIDExt. Examples: 131 gives BusyWait and 200 gives
        /// SetNotificationsOnOff. An undefined value prints as its number.
        /// </summary>
        public static string GetPidString(byte Pid)
        {
            if (Pid < (byte)PIDCommands._First)
                return ((PID)Pid).ToString();
            else if (Pid < (byte)PIDExt._First)
                return ((PIDCommands)Pid).ToString();
            else
                return ((PIDExt)Pid).ToString();
        }
        
        private bool _IsConnected;
        /// <summary>
        /// The setter also mirrors the value into AppBase. It becomes true only in
        /// AdapterConnected, after the handshake, not when the transport links.
        /// </summary>
        public bool IsConnected 
        { 
            get { return _IsConnected; } 
            set { _IsConnected = value; AppBase.IsConnected = value; } 
        }

        private bool _IsReconnecting;
        /// <summary>
        /// Mirrored into AppBase. While it is true, Disconnect keeps the reconnect timer and skips
        /// the adapter clean-up and the Disconnect command.
        /// </summary>
        public bool IsReconnecting 
        { 
            get { return _IsReconnecting; } 
            set { _IsReconnecting = value; AppBase.IsReconnecting = value; } 
        }

        public bool IsBusAvailable 
        { 
            get { return (CANData.IsAvailable || J1587.IsAvailable); }
        }

        /// <summary>
        /// Set by the data thread when its inner loop exits and in its finally block;
        /// StopDataThread waits for it.
        /// </summary>
        private bool ThreadStopped = true;
        /// <summary>
        /// Start of the adapter-response wait, reset in ticks on each transport Connected event.
        /// </summary>
        private long WaitTime = DateTime.Now.Ticks;

        /// <summary>
        /// Heartbeat period in ms, recomputed by SetHeartbeatInterval.
        /// </summary>
        public int HeartbeatInterval = CommData.MinHeartbeatInterval;

        /// <summary>
        /// The last PGN processed, with its source and data below; set at the start of
        /// ProcessJ1939PGN, including for reassembled messages.
        /// </summary>
        private CANData.PGNs _PGN;
        public CANData.PGNs PGN
        {
            get { return _PGN; }
        }

        private CANData.Sources _PGNSource = CANData.Sources.TestNoECU;
        public CANData.Sources PGNSource 
        {
            get { return _PGNSource; }
        }

        private byte[] _PGNData = new byte[0];
        public byte[] PGNData 
        {
            get { return _PGNData; }
        }              
        
        /// <summary>
        /// Buffer for user-data transfers to or from the adapter, moved in blocks of UserBlockSize
        /// bytes.
        /// </summary>
        public byte[] UserData;
        private int UserDataBlock;
        private int UserDataLength;
        private const short UserBlockSize = 255;
        
        /// <summary>
        /// Controls whether parsed data raises UpdateUI; the data thread still parses when it is
        /// false.
        /// </summary>
        public bool ReceivedMessageUpdate = true;
        /// <summary>
        /// Controls whether a remote timeout found by the data thread raises RemoteTimeout.
        /// </summary>
        public bool ReceivedRemoteMessageTimeout = true;

        /// <summary>
        /// RaiseEvent resets it to -1 before calling the handler.
        /// </summary>
        public EventIds LastEventId = (EventIds)(-1);
        public string ErrorMessage = "";
        public Exception ErrorException;

        /// <summary>
        /// Handlers are set first, so failures later in construction can be reported. Both timers
        /// are created inactive. The data thread starts at once but idles until Connect sets
        /// ThreadStarted.
        /// </summary>
        public CommData(CommData.CommDataHandler HandleCommDataEvent,
                        CommData.CommHandler HandleCommEvent)
        {
            try
            {      
                SetHandler(HandleCommDataEvent, HandleCommEvent);

                CommHandlerEvent += CommEventHandler;

                ReceivedMessageUpdate = true;
                ReceivedRemoteMessageTimeout = true;

                J1587.Initialize();
                CANData.Initialize();

                HeartbeatTimer = new Timer(SendHeartbeat, null, Timeout.Infinite, Timeout.Infinite);

                // Created disabled; fault rounds enable it when they send messages.
                J1587FaultResetTimer = new System.Timers.Timer(J1587FaultResetTimerInterval);
                J1587FaultResetTimer.Elapsed += new System.Timers.ElapsedEventHandler(CheckJ1587FaultReset);

                if (GetDataThread == null)
                {
                    GetDataThread = new Thread(GetDataThreading);
                    GetDataThread.Start();
                }
            }
            catch (Exception ex)
            {
                RaiseSystemError("CommData Constructor", ex);
            }
        }               

        /// <summary>
        /// With a transport present and either preference set, the existing object reconnects.
        /// Otherwise, unless UseBT21 is set, a CommBLE (replacing a CommBT2) is tried first.
        /// CommBT2 is tried when UseBT21 is set, or when UseBLE is not set and BLE failed. Example:
        /// with neither flag and no transport, a failed BLE link is disposed and CommBT2 is tried.
        /// </summary>
        private bool ConnectComm()
        {
            bool Connected = false;
            
            if (Comm != null)
            {
                // This early return skips handler registration and SetHeartbeatInterval.
                if (AppData.Storage.Data.UseBLE || AppData.Storage.Data.UseBT21)
                    return Comm.Connect();
            }

            if (! AppData.Storage.Data.UseBT21)
            {
                if ((Comm == null) || (Comm.GetType() == typeof(CommBT2)))
                {
                    if (Comm != null)
                        Comm.Dispose(true);                    

                    AppBase.IsUsingBLE = true;
                    Comm = new CommBLE(CommHandlerEvent);
                }

                Connected = Comm.Connect();
            }

            if (AppData.Storage.Data.UseBT21 || ((!AppData.Storage.Data.UseBLE) && Connected == false))
            {
                if ((Comm == null) || (Comm.GetType() == typeof(CommBLE)))
                {
                    if (Comm != null)
                        Comm.Dispose(true);

                    AppBase.IsUsingBT21 = true;
                    Comm = new CommBT2(CommHandlerEvent);
                }

                Connected = Comm.Connect();
            }

            // Registers the handler again on whichever transport survived the choice above.
            Comm.SetHandler(CommHandlerEvent);

            // Sets Comm.DataTimeoutInterval on the chosen transport.
            SetHeartbeatInterval();            

            return Connected;
        }

        /// <summary>
        /// True means the transport linked, not that the adapter answered; IsConnected waits for
        /// the handshake. A reconnect in progress keeps its timer running so ReconnectTimeout can
        /// still end it.
        /// </summary>
        public bool Connect()
        {
            IsConnected = false;
            ClearLocalData();

            if (!IsReconnecting)
                StopReconnectTimer();

            if (!ConnectComm())
                return false;

            StartDataThread();

            // Over BLE this blocks for up to 5000 ms for the Heartbeat echo. The Heartbeat case in
            // CheckPidExt may start the handshake by sending AppVersion.
            if (AppBase.IsUsingBLE)
                SendSyncPID(PIDExt.Heartbeat);

            return true;
        }        

        /// <summary>
        /// Called from the GetVersion reply on the first valid version. Sends ClearData, starts the
        /// heartbeat, raises Connected and, during a reconnect, raises Reconnected too.
        /// </summary>
        private void AdapterConnected()
        {
            IsConnected = true;
            DataRetrieved = false;
            WaitForConnection = false;

            ClearAdapterData();
            StartHeartbeat();
            
            RaiseEvent(CommData.EventIds.Connected);

            if (IsReconnecting)
                AdapterReconnected();
        }        

        public void Disconnect()
        {                        
            Disconnect(false);
        }

        /// <summary>
        /// Full teardown unless a reconnect is running: stop the reconnect timer and clear adapter
        /// streams. Then the fault timer and heartbeat are stopped, buses are marked unavailable,
        /// and the adapter is told to disconnect if appropriate. Finally the data loop and the
        /// transport are stopped.
        /// </summary>
        public void Disconnect(bool WaitForDisconnect)
        {
            if (!IsReconnecting)
            {
                StopReconnectTimer();
                ClearAdapterData();
            }

            if (J1587FaultResetTimer != null)
                J1587FaultResetTimer.Enabled = false;

            InitializeData();

            // While remoting, the remote session is closed instead of sending Disconnect. During a
            // factory reset, a reconnect or adapter testing, no command is sent.
            if (RemoteComm != null)
                DisconnectRemoting();
            else if (!IsFactoryResetting && !IsReconnecting && !AppBase.IsTestingAdapter)
            {
                // A connected adapter gets a synchronous Disconnect, blocking up to 5000 ms.
                // Otherwise the command is sent without waiting.
                if (IsConnected)
                    SendSyncPID((byte)PIDCommands.Disconnect);
                else
                    SendPID(PIDCommands.Disconnect);
            }

            IsConnected = false;

            // Done after the command so the data loop could still run while the Disconnect was
            // sent.
            StopDataThread();
            StopHeartbeat();
            
            if (Comm != null)
                Comm.Disconnect(WaitForDisconnect);
        }

        public bool IsLastConnectedAdapter 
        { 
            get { return Comm.IsLastConnectedAdapter; }
        }
                               
        /// <summary>
        /// Writes storage only when the address changed.
        /// </summary>
        public void SetLastConnectedAdapter()
        {
            if (AppData.Storage.Data.LastConnectedId != Comm.DeviceAddress)
            {
                AppData.Storage.Data.LastConnectedId = Comm.DeviceAddress;
                AppData.Storage.Save();
            }
        }

        /// <summary>
        /// Clears the transport's input and all CAN PGN state, including user-added PGNs, before a
        /// new connection.
        /// </summary>
        public virtual void ClearLocalData()
        {            
            if (Comm != null)
                Comm.ClearInputPackets();
           
            CANData.CleanPGNs();
            CANData.RemoveAllUserPGNs();
        }

        /// <summary>
        /// Also stops the heartbeat. Marking both buses unavailable makes SendPIDs skip PGN and
        /// J1587 subscriptions until availability replies arrive.
        /// </summary>
        public void InitializeData()
        {
            StopHeartbeat();

            if (Comm != null)
                Comm.InitializeData();

            J1587.IsAvailable = false;
            CANData.IsAvailable = false;
        }
     
        /// <summary>
        /// Calls the app's handler synchronously on the caller's thread, which may be the data
        /// thread or a timer thread.
        /// </summary>
        public void RaiseEvent(CommData.EventIds EventId)
        {
           LastEventId = (EventIds)(-1);
           HandleDataMessage.Invoke(EventId);
        }

        private void RaiseCommEvent(CommBase.EventIds EventId)
        {
            Comm.LastEventId = CommBase.EventIds.None;
            HandleCommMessage.Invoke(EventId);
        }

        /// <summary>
        /// Used for adapter-reported failures; the text says the adapter is rebooting, and
        /// RaiseDataError reconnects.
        /// </summary>
        private void RaiseAdapterError(string Message)
        {
            RaiseDataError("Adapter " + Message + ". Adapter is Rebooting.");
        }

        private void RaiseDataError(string Message, Exception ex)
        {
            ErrorMessage = Message;
            ErrorException = ex;
            RaiseDataError(Helper.GetExceptionMessage(Message, ex));
        }

        /// <summary>
        /// Data errors do not disconnect for good: they start a reconnect (subject to Reconnect's
        /// guards) and log the message.
        /// </summary>
        private void RaiseDataError(string Message)
        {
            ReconnectAdapter("Adapter Data Error");
            Helper.LogMessage(Message + "\r\n\r\nRe-establishing the connection.");
        }

        /// <summary>
        /// Logs and raises the given event without touching the connection.
        /// </summary>
        private void RaiseNotificationError(string Message, EventIds EventId)
        {
            ErrorMessage = Message;
            ErrorException = null;
            Helper.LogMessage(Message);            
            RaiseEvent(EventId);
        }
        
        /// <summary>
        /// Disconnects first, so the SystemError event fires with the link already down.
        /// </summary>
        private void RaiseSystemError(string Message, Exception ex)
        {
            ErrorMessage = Message;
            ErrorException = ex;

            Disconnect();
            Helper.LogException(Message, ex);

            RaiseEvent(EventIds.SystemError);            
        }

        /// <summary>
        /// This overload leaves ErrorMessage and ErrorException unchanged.
        /// </summary>
        private void RaiseSystemError(string Message, string ExMessage)
        {
            Disconnect();
            Helper.LogException(Message, ExMessage);

            RaiseEvent(EventIds.SystemError);
        }

        public void Reconnect()
        {
            Reconnect("");
        }

        private void ReconnectAdapter(string Reason)
        {
            Reconnect("Adapter Rebooting - " + Reason);
        }        

        /// <summary>
        /// Ignored while the app is ending, the user is connecting, the adapter is being tested, or
        /// the adapter is incompatible. Otherwise it disconnects in reconnect mode and schedules
        /// StartReconnecting after 5000 ms.
        /// </summary>
        private void Reconnect(string Reason)
        {
            if (AppBase.IsEnding)
                return;

            if ((AppBase.IsUserConnecting) || (AppBase.IsTestingAdapter))
                return;

            if (! Adapter.IsCompatible)
                return;

            // IsReconnecting must be set before Disconnect, so Disconnect keeps the timer and
            // skips ClearData and the Disconnect command.
            Comm.IsTimedOut = true;
            IsReconnecting = true;
            Disconnect();

            // Example: a reason of "Adapter Rebooting - X" is stored with a timestamp and appears
            // at the start of the log line when the reconnect succeeds or fails.
            if (Reason == "")
            {
                ReconnectReason = "";
                
                IsInternalReconnect = true;
            }
            else
            {
                IsInternalReconnect = false;
                ReconnectReason = Reason + ".\r\n\r\n" + 
                                  "Reconnecting at " + Helper.GetCurrentDates() + ".\r\n\r\n";
            }

            ReconnectTimer = new Timer(StartReconnecting, null, ReconnectAdapterValue, Timeout.Infinite);
            RaiseEvent(CommData.EventIds.Reconnecting);
        }
        
        /// <summary>
        /// Runs on a timer thread. It starts the connect attempt on a new thread, then reuses
        /// ReconnectTimer for a 30000 ms give-up timer.
        /// </summary>
        private void StartReconnecting(object obj)
        {
            if (AppBase.IsEnding)
                return;

            StartReconnection();
            ReconnectTimer = new Timer(ReconnectTimeout, null, ReconnectTimeoutValue, Timeout.Infinite);
        }

        private void StartReconnection()
        {
            ReconnectThread = new Thread(ReconnectAdapterThread);
            ReconnectThread.Start();
        }

        /// <summary>
        /// Connect failing outright ends the reconnect at once, unless the timer has already been
        /// stopped. A successful link is judged later, by AdapterConnected or ReconnectTimeout.
        /// </summary>
        private void ReconnectAdapterThread()
        {
            if (!Connect())
                if (ReconnectTimer != null)
                    AdapterNotReconnected();
        }

        private void ReconnectTimeout(object obj)
        {
            if (AppBase.IsEnding)
                return;

            // While the transport is still connecting, another 30000 ms is granted, with no limit
            // on extensions.
            if ((Comm.IsConnecting) && (ReconnectTimer != null))
                ReconnectTimer.Change(CommData.ReconnectTimeoutValue, Timeout.Infinite);
            else
                AdapterNotReconnected();
        }

        /// <summary>
        /// Clears the reconnect state first, so the Reconnected handler sees IsReconnecting as
        /// false.
        /// </summary>
        private void AdapterReconnected()
        {
            StopReconnectTimer();

            if (AppBase.IsEnding)
                return;

            if (ReconnectReason != "")
            {
                Helper.LogMessage(ReconnectReason + "Adapter Reconnected.");
                ReconnectReason = "";
            }
            
            RaiseEvent(CommData.EventIds.Reconnected);
        }

        /// <summary>
        /// Clears IsReconnecting before Disconnect, so this Disconnect does the full teardown,
        /// including ClearData and the Disconnect command.
        /// </summary>
        private void AdapterNotReconnected()
        {
            StopReconnectTimer();

            if (AppBase.IsEnding)
                return;
            
            Disconnect();
            Helper.LogMessage(ReconnectReason + "Adapter Did Not Reconnect.");
            ReconnectReason = "";
            RaiseEvent(CommData.EventIds.NotReconnected);
        }

        /// <summary>
        /// Clears IsReconnecting even when no timer exists.
        /// </summary>
        private void StopReconnectTimer()
        {
            IsReconnecting = false;

            if (ReconnectTimer != null)
            {
                ReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                ReconnectTimer.Dispose();
                ReconnectTimer = null;
            }
        }

        /// <summary>
        /// The outer loop lives until Dispose clears ThreadRunning. The inner loop runs while
        /// ThreadStarted is set, one pass every 10 ms. Each pass checks sniffing, the
        /// adapter-response timeout, incoming data or a data timeout, the send buffer and remote
        /// relay.
        /// </summary>
        private void GetDataThreading()
        {
            try
            {                
                ThreadRunning = true;

                while (ThreadRunning)
                {
                    while (ThreadStarted)
                    {                    
                        if (IsConnected)
                            CheckSniffPGNs();

                        // The adapter did not complete the handshake within DataWaitTime after the
                        // transport connected. This reports it once and leaves the link up.
                        if (WaitForConnection && Helper.TimeDiff(WaitTime) > CommData.DataWaitTime)
                        {
                            WaitForConnection = false;
                            RaiseNotificationError("Bluetooth is Connected but the Adapter is Not Responding.", 
                                                    CommData.EventIds.AdapterTimeout);
                        }

                        if (Comm != null)
                        {
                            // The data timeout is checked only on passes with no data waiting, and
                            // only after the handshake.
                            if (Comm.IsDataAvailable)
                            {
                                if (GetData() && ReceivedMessageUpdate)
                                    RaiseEvent(CommData.EventIds.UpdateUI);
                            }
                            else if (IsConnected && Comm.TimedOut())
                            {
                                // Starts a reconnect; the break leaves the inner loop, and the
                                // outer loop enters it again only while ThreadStarted is still
                                // set.
                                RaiseDataError("CommData GetDataThreading - Timeout");
                                break;
                            }                       

                            Comm.CheckSendBuffer();
                        }

                        // A timed-out or dropped remote session ends remoting. GetRemoteData still
                        // runs this pass.
                        if (IsClientRemoting && RemoteComm.IsRemoting)
                        {                        
                            if (RemoteComm.IsTimedOut)
                            {
                                DisconnectRemoting();
                                
                                if (ReceivedRemoteMessageTimeout)
                                    RaiseEvent(CommData.EventIds.RemoteTimeout);
                            }
                            else if (!RemoteComm.IsConnected)
                                DisconnectRemoting();

                            GetRemoteData();
                        }

                        Thread.Sleep(10);
                    }

                    // Reached whenever the inner loop exits; StopDataThread waits for this flag.
                    ThreadStopped = true;
                    Thread.Sleep(10);
                }
            }
            catch (ThreadAbortException)
            {
               return;
            }
            catch (Exception ex)
            {
                RaiseSystemError("CommData GetDataThreading", ex);
            }
            finally
            {
                // Marks the thread finished on every exit path, so Dispose and StopDataThread do
                // not wait on it.
                ThreadStopped = true;
                ThreadRunning = false;
            }
        }       

        public void SetHandler(CommData.CommDataHandler HandleCommDataEvent,
                               CommData.CommHandler HandleCommEvent)
        {
           HandleDataMessage = HandleCommDataEvent;
           HandleCommMessage = HandleCommEvent;
        }

        /// <summary>
        /// Handles events from the local transport and, after StartRemoting, the remote client.
        /// Every event, handled or not, is passed on to the app's CommHandler afterwards.
        /// </summary>
        private void CommEventHandler(CommBase.EventIds EventId)
        {
           try
           {                         
              switch(EventId)
              {
                  // The transport linked: start the adapter-response window and the data timeout
                  // from now.
                  case CommBase.EventIds.Connected :
                      WaitTime = DateTime.Now.Ticks;
                      WaitForConnection = true;
                      Comm.ResetTimeOut();
                      break;

                  case CommBase.EventIds.UpdateStatus :
                      CommState = Comm.State;                      
                      break;
                              
                  case CommBase.EventIds.Disconnected :
                  case CommBase.EventIds.NoAdapter :
                  case CommBase.EventIds.ConnectError :
                  case CommBase.EventIds.RemoteError :              
                      WaitForConnection = false;
                      break;

                 // Transport data errors reconnect and system errors disconnect, both through the
                 // same paths as parser errors.
                 case CommBase.EventIds.DataError :
                    WaitForConnection = false;
                    RaiseDataError(Comm.ErrorMessage, Comm.ErrorException);
                    break;

                 case CommBase.EventIds.SystemError :
                    WaitForConnection = false;
                    RaiseSystemError(Comm.ErrorMessage, Comm.ErrorException);
                    break;
                                
                  // The transport can request a beat or a timer restart; these go through the same
                  // checks as timer beats.
                  case CommBase.EventIds.SendHeartbeat :
                      SendHeartbeat(null);
                      break;
                  
                  case CommBase.EventIds.ResetHeartbeat :
                      ResetHeartbeat();
                      break;
              }

              RaiseCommEvent(EventId);
           }
           catch (ThreadAbortException)  {}
           catch (Exception ex)
           {
               RaiseSystemError("CommData HandleMessage", ex);
           }
       }        

        /// <summary>
        /// Handles the data-request PID range. Returns false for other codes so GetData tries
        /// CheckPidCommands. Apart from GetVersion, these replies are read only once the firmware
        /// version has been retrieved.
        /// </summary>
        private bool CheckPids(int pid, ref byte[] DataBuffer, ref int BufferPtr, ref int BufferLen)
        {
            switch ((PID)pid)
            {
                // Version reply layout: firmware bytes, hardware bytes, serial bytes. The last
                // field is skipped by GetData through BufferLen.
                case PID.GetVersion:
                    
                    BufferLen = PidSizes.Firmware;
                    Array.Copy(DataBuffer, BufferPtr, Adapter.FWVersion, 0, BufferLen);
                    BufferPtr += BufferLen;

                    BufferLen = PidSizes.Hardware;
                    Array.Copy(DataBuffer, BufferPtr, Adapter.HWVersion, 0, BufferLen); 
                    BufferPtr += BufferLen;

                    BufferLen = PidSizes.SerialNo;
                    Array.Copy(DataBuffer, BufferPtr, Adapter.SerialNo, 0, BufferLen);                    

                    // A 0.0 firmware version is treated as invalid: the user is notified, the
                    // adapter is rebooted, and no flags are set or connection made.
                    if ((Adapter.FWVersion[0] == 0) && (Adapter.FWVersion[1] == 0))
                    {
                        Helper.SendNotification("Invalid Adapter Firmware. Adapter is Rebooting.");
                        RebootAdapter();
                    }
                    else
                    {
                        Adapter.IsHWVersion_1 = (Adapter.HWVersion[0] == 1);
                        Adapter.IsHWVersion_2 = (Adapter.HWVersion[0] == 2);
                        Adapter.IsHWVersion_3 = (Adapter.HWVersion[0] == 3);                    

                        Adapter.IsFWVersion_3_0_Plus = false;                    
                        Adapter.IsFWVersion_3_3_Plus = false;
                        Adapter.IsFWVersion_3_4_Plus = false;                    
                        Adapter.IsFWVersion_3_5_Plus = false;                    
                        Adapter.IsFWVersion_3_6_Plus = false;

                        // Only the minor byte is compared once the major byte is at least 3.
                        // Example: firmware 3.6 sets flags 3.0 to 3.6 and clears 3.7 and 3.8.
                        if (Adapter.FWVersion[0] >= 3)
                        {
                            Adapter.IsFWVersion_3_0_Plus = true;
                            Adapter.IsFWVersion_3_3_Plus = (Adapter.FWVersion[1] >= 3);
                            Adapter.IsFWVersion_3_4_Plus = (Adapter.FWVersion[1] >= 4);
                            Adapter.IsFWVersion_3_5_Plus = (Adapter.FWVersion[1] >= 5);
                            Adapter.IsFWVersion_3_6_Plus = (Adapter.FWVersion[1] >= 6);
                            Adapter.IsFWVersion_3_7_Plus = (Adapter.FWVersion[1] >= 7);
                            Adapter.IsFWVersion_3_8_Plus = (Adapter.FWVersion[1] >= 8);
                        }                    
                                               
                        if (! Helper.IsValidSerialNo())
                            SendSerialNo();

                        // A later version reply on a live connection only refreshes the flags.
                        if (! IsConnected)
                            AdapterConnected();
                    }

                    break;

                case PID.GetCANAvailable:
                    if (Adapter.IsFirmwareRetrieved)
                    {
                        BufferLen = PidSizes.Boolean;
                        CANData.IsAvailable = Helper.CAN2Bool(DataBuffer[BufferPtr]);
                        DataRetrieved = true;
                    }
                    break;

                case PID.GetSleepMode:
                    if (Adapter.IsFirmwareRetrieved)
                    {
                        BufferLen = PidSizes.Byte;
                        Adapter.SleepMode = (SleepModes)DataBuffer[BufferPtr]; 
                        DataRetrieved = true;
                    }
                    break;

                case PID.GetLedBrightness :
                    if (Adapter.IsFirmwareRetrieved)
                    {
                        BufferLen = PidSizes.Byte;
                        Adapter.LedBrightness = DataBuffer[BufferPtr]; 
                        DataRetrieved = true;
                    }
                    break;

                case PID.GetPerformanceMode :
                    if (Adapter.IsFirmwareRetrieved)
                    {
                        BufferLen = PidSizes.Boolean;
                        Adapter.PerformanceMode = Helper.CAN2Bool(DataBuffer[BufferPtr]); 
                        DataRetrieved = true;
                    }
                    break;
                
                case PID.GetMessages :
                    if (Adapter.IsFirmwareRetrieved)
                    {
                        GetMessages(ref DataBuffer, ref BufferPtr, ref BufferLen);
                        CheckMessages();
                    }                  
                    break;

                // When J1708 is available, the adapter is sent the frame from J1587.AddValidMIDs.
                case PID.GetJ1708Available :
                    if (Adapter.IsFirmwareRetrieved)
                    {
                        BufferLen = 1;
                        J1587.IsAvailable = Helper.CAN2Bool(DataBuffer[BufferPtr]);

                        if (J1587.IsAvailable)
                            SendData(J1587.AddValidMIDs());

                        DataRetrieved = true;
                    }
                    break;

                default :
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Layout: message id byte, then a length-prefixed string, so GetData skips the text by its
        /// length.
        /// </summary>
        private void GetMessages(ref byte[] DataBuffer, ref int BufferPtr, ref int BufferLen)
        {
            BufferLen = PidSizes.Byte;
            Adapter.MessageId = (MessageIds)DataBuffer[BufferPtr];
            BufferPtr += BufferLen;
            Adapter.Message = PutStringBuffer(ref DataBuffer, ref BufferPtr);
            BufferLen = Adapter.Message.Length;

            DataRetrieved = true; 
        }

        /// <summary>
        /// Handles PIDCommands replies: the handshake chain, user-data transfer, adapter source,
        /// and J1939/J1587 data packets. Returns false for other codes so GetData tries
        /// CheckPidExt.
        /// </summary>
        private bool CheckPidCommands(int Pid, ref byte[] DataBuffer, ref int BufferPtr, ref int BufferLen)
        {
            byte DataLength;
            byte[] TempData = new byte [8];
            PIDCommands Command = (PIDCommands)Pid;            

            switch (Command)
            {
                // First step of the handshake; the adapter announces itself and the app answers
                // with its version.
                case PIDCommands.IsConnected:
                   SendAppVersion();
                   break;

                // Compatibility flag from the adapter. The fallback timer is stopped, so
                // Authenticate is sent only once through this path.
                case PIDCommands.AppVersion :
                    Adapter.IsAppCompatible = Helper.CAN2Bool(DataBuffer[BufferPtr]);
                    BufferPtr += PidSizes.Boolean;                    

                    if (AppVersionTimer != null)                    
                    {
                        AppVersionTimer.Change(Timeout.Infinite, Timeout.Infinite);                                    
                        AppVersionTimer.Dispose();
                        AppVersionTimer = null;
                    }                    

                    Authenticate();
                    break;

                // The result is stored, and the handshake continues to GetVersion whatever it
                // says.
                case PIDCommands.Authenticate :

                    Adapter.IsAuthenticated = Helper.CAN2Bool(DataBuffer[BufferPtr]);
                    BufferPtr += PidSizes.Boolean;
                    GetVersion();
                    break;

                case PIDCommands.BusyWait :
                    Adapter.BusyWaitTime = (short)Helper.BytesToUInt16(DataBuffer, BufferPtr);
                    BufferPtr += PidSizes.Short;

                    DataRetrieved = true;
                    break;

                // First block of a user-data download: a 4-byte total length, then data. A value
                // above int.MaxValue turns negative in the int cast and is clamped to 0 here.
                case PIDCommands.GetUserData :
                    UserDataBlock = 0;
                    UserDataLength = (int)Helper.BytesToUInt32(DataBuffer, BufferPtr);
                    BufferPtr += PidSizes.Int;

                    if (UserDataLength < 0)
                        UserDataLength = 0;

                    UserData = new byte[UserDataLength];

                    GetUserData(ref DataBuffer, ref BufferPtr, ref BufferLen);
                    break;

                case PIDCommands.GetNextData :               
                    GetUserData(ref DataBuffer, ref BufferPtr, ref BufferLen);
                    break;

                // The adapter acknowledges each uploaded block; each acknowledgement sends the
                // next block.
                case PIDCommands.SaveUserData :
                    SaveNextUserData();                  
                    break;
                
                case PIDCommands.GetAdapterSource :
                case PIDCommands.SetAdapterSource :
                    Adapter.J1939Source = DataBuffer[BufferPtr];
                    BufferPtr += PidSizes.Byte;
                    Adapter.J1708MID = DataBuffer[BufferPtr];                      
                    BufferPtr += PidSizes.J1587MID;
                    break;

                // Layout: source, PGN as two bytes, one skipped byte, data page, length, data.
                // Because the whole packet is consumed here, BufferLen is set to 0 afterwards.
                case PIDCommands.PGNData :
                    byte Source = DataBuffer[BufferPtr];  
                    BufferPtr += 1;
                    int PGN = Helper.BytesToUInt16(DataBuffer, BufferPtr);
                    BufferPtr += 2;        
                    BufferPtr += 1;
                    byte DataPage = DataBuffer[BufferPtr];
                    BufferPtr += 1; 
                    DataLength = DataBuffer[BufferPtr];
                    BufferPtr += 1;
                    TempData = new byte [DataLength];
                    Array.Copy(DataBuffer, BufferPtr, TempData, 0, DataLength);
                    BufferPtr += DataLength;
                    ProcessJ1939PGN((CANData.Sources)Source, (CANData.PGNs)PGN, TempData, DataPage);
                    DataRetrieved = true;
                    BufferLen = 0;
                    break;

                // Layout: MID, PID as two bytes, length, data. DataRetrieved follows
                // J1587.ProcessPid's result, so a rejected PID does not trigger a UI update.
                case PIDCommands.PIDData :
                    byte MID = DataBuffer[BufferPtr];                    
                    BufferPtr += 1;
                    int PidCode = Helper.BytesToUInt16(DataBuffer, BufferPtr);
                    BufferPtr += 2;
                    DataLength = DataBuffer[BufferPtr];                   
                    BufferPtr += 1;
                    TempData = new byte [DataLength];
                    Array.Copy(DataBuffer, BufferPtr, TempData, 0, DataLength);
                    BufferPtr += DataLength;

                    bool RetrieveOK = true;

                    if (! J1587.ProcessPid(MID, PidCode, DataLength, TempData))
                        RetrieveOK = false;

                    DataRetrieved = RetrieveOK;
                    BufferLen = 0;
                    break;

                // Echo of a ClearData command; it has no payload.
                case PIDCommands.ClearData :
                    break;

                default :
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Handles PIDExt replies: adapter settings echoes, statistics, sniffed text, variables,
        /// reboot notices, remote requests and heartbeats. Only Heartbeat and the listed codes
        /// return true.
        /// </summary>
        private bool CheckPidExt(int pid, ref byte[] DataBuffer, ref int BufferPtr, ref int BufferLen)
        {            
            PIDExt FennovanPid = (PIDExt)pid;

            switch (FennovanPid)
            {           
                   // Get and Set replies share a layout, so the echo of a Set command updates
                   // Adapter the same way.
                   case PIDExt.GetHeartbeatOnOff :
                   case PIDExt.SetHeartbeatOnOff :
                      BufferLen = PidSizes.Boolean;
                      Adapter.IsHeartbeatOn = Helper.CAN2Bool(DataBuffer[BufferPtr]); 
                      break;                           

                   case PIDExt.GetNotificationsOnOff :
                   case PIDExt.SetNotificationsOnOff :
                      BufferLen = PidSizes.Boolean;
                      Adapter.IsNotificationsOn = Helper.CAN2Bool(DataBuffer[BufferPtr]); 
                      break;

                   // Moves the pointer itself and leaves BufferLen unchanged.
                   case PIDExt.ArbId :
                      CANData.ArbId = Helper.BytesToUInt32(DataBuffer, BufferPtr);
                      BufferPtr += PidSizes.Int;
                      DataRetrieved = true;
                      break;

                   // Requested PGN count (one byte), then adapter memory. The memory field is
                   // skipped through BufferLen.
                   case PIDExt.GetStats :

                      BufferLen = PidSizes.Byte;
                      CANData.RequestedPGNs = DataBuffer[BufferPtr];                      
                      BufferPtr += BufferLen;

                      BufferLen = PidSizes.Int;
                      Adapter.Memory = Helper.BytesToUInt32(DataBuffer, BufferPtr);                      
                      DataRetrieved = true;
                      break;

                   // Each sniffed line is queued on Adapter.SniffData; its length tells GetData
                   // how far to skip.
                   case PIDExt.SniffData :
                      string Sniff = PutStringBuffer(ref DataBuffer, ref BufferPtr);
                      BufferLen = Sniff.Length;
                      Adapter.SniffData.Add(Sniff);
                      DataRetrieved = true;
                     break;

                   case PIDExt.GetVariables :
                   case PIDExt.SetVariables:
                       GetVariables(ref DataBuffer, ref BufferPtr, ref BufferLen);
                       break;

                   case PIDExt.GetIgnoreDataBus :
                   case PIDExt.SetIgnoreDataBus :
                       GetIgnoreDataBus(ref DataBuffer, ref BufferPtr, ref BufferLen);
                       break;

                   // No payload; the app data is marked as belonging to a new adapter.
                   case PIDExt.FactorySettingsReset :
                       AppData.IsNewAdapter = true;
                       break;

                   case PIDExt.J1708Restarting :
                       J1587.IsRestarting = true;
                       DataRetrieved = true;
                       break;

                   // Reason code byte, then optional text. Example: with empty text, the code's
                   // enum name becomes the reason. Otherwise the reason is the code, a blank line,
                   // then the text, and it is passed to ReconnectAdapter.
                   case PIDExt.IsRebooting :
                       BufferLen = PidSizes.Byte;
                       RebootReasons code = (RebootReasons)DataBuffer[BufferPtr];
                       BufferPtr += BufferLen;
                       string Reason = PutStringBuffer(ref DataBuffer, ref BufferPtr);
                       BufferLen = Reason.Length;

                       if (Reason == "")
                           Reason = code.ToString();
                       else
                           Reason = code.ToString() + ".\r\n\r\n" + Reason;

                       ReconnectAdapter(Reason);
                       break;
    
                   case PIDExt.Get500kBus :
                   case PIDExt.Set500kBus :
                       BufferLen = 2;
                       Adapter.Is500kBus = Helper.CAN2Bool(DataBuffer[BufferPtr]); 
                       break;

                   // Requests from the adapter side to push GPS or driver details; the replies go
                   // out over RemoteComm.
                   case PIDExt.SendGPS :
                       SendGPS();
                       break;

                   case PIDExt.SendDriverInfo :
                       SendDriverInfo();                     
                       break;

                   case PIDExt.AdapterMACAddress :
                       Adapter.MACAddress = PutStringBuffer(ref DataBuffer, ref BufferPtr);
                       BufferLen = Adapter.MACAddress.Length;
                       break;

                   case PIDExt.J1772Settings :
                       BufferLen = PidSizes.Byte;
                       Adapter.J1772Settings = DataBuffer[BufferPtr];
                       break;

                   case PIDExt.GetJ1708KeepPortOpen :
                   case PIDExt.SetJ1708KeepPortOpen :
                       BufferLen = PidSizes.Boolean;
                       Adapter.J1708KeepPortOpen = Helper.CAN2Bool(DataBuffer[BufferPtr]); 
                       break;                   
                
                   // Treated as unrecognized, so GetData stops parsing the rest of that buffer.
                   case PIDExt.AddValidMIDs :
                      return false;

                   // Echoes of commands this app sends; they have no payload and parsing
                   // continues.
                   case PIDExt.SniffOn :
                   case PIDExt.SniffOff :
                   case PIDExt.ResetFactorySettings :
                   case PIDExt.SetCanAvailablePGN :
                   case PIDExt.Reboot :
                   case PIDExt.FlashTest :
                   case PIDExt.Test :
                      break;
                                 
                   // Heartbeat is the only other code accepted. It can restart the handshake for
                   // an adapter not yet known to be compatible, and it drives the notification
                   // check.
                   default :
                      if (FennovanPid != PIDExt.Heartbeat)
                         return false;

                      if ((!IsConnected) && (! Adapter.IsAppCompatible))
                          SendAppVersion();

                      CheckAdapterNotifications();
                      break;
             }

           return true;
        }               

        /// <summary>
        /// Keeps stored settings in step with the adapter, which is treated as the source of truth:
        /// a differing adapter value is saved locally.
        /// </summary>
        private void GetIgnoreDataBus(ref byte[] DataBuffer, ref int BufferPtr, ref int BufferLen)
        {
            BufferLen = PidSizes.Byte;
            Adapter.IgnoreDataBus = DataBuffer[BufferPtr];

            if (Adapter.IgnoreDataBus != AppData.Storage.Data.IgnoreDataBus)
            {
                AppData.Storage.Data.IgnoreDataBus = Adapter.IgnoreDataBus;
                AppData.Storage.Save();

                if (CANData.IgnoreCAN)                
                    AppData.Storage.Data.IgnoreDEF = true;
                else
                    AppData.Storage.Data.IgnoreDEF = false;                
            }

            DataRetrieved = true; 
        }

        /// <summary>
        /// Rebooting rule: 4 or more notifications within a window of 10 adapter heartbeats.
        /// </summary>
        private const int MaxAdapterNotifications = 4;
        private const int AdapterNotificationInterval = 10;
        private int AdapterNotificationCount;
        private int LastAdapterNotificationCount;
        private int HeartbeatNotificationInterval;

        /// <summary>
        /// Logs the adapter's pending message and clears it; an empty text is replaced by the
        /// message id's name. Notification messages also count toward the reboot rule.
        /// </summary>
        private void CheckMessages()
        {
           if ((Adapter.MessageId == MessageIds.None) && (Adapter.Message == ""))
              return;

           string Message = Adapter.Message;
           
           if (Message == "")
               Message = Adapter.MessageId.ToString();

           switch (Adapter.MessageId)
           {
               case MessageIds.Reboot :
                   Message = "Adapter Rebooted - " + Message;
                   break;

               case MessageIds.Notification :
                   AdapterNotificationCount++;
                   break;
           }             

            ClearMessages();
            Helper.LogMessage(Message);            
        }

        /// <summary>
        /// Runs on each adapter heartbeat once a notification is pending. After 10 heartbeats the
        /// window and count reset. Reaching 4 notifications before that sends the event log and
        /// reboots the adapter. Example: four notifications within 3 heartbeats cause a reboot at
        /// the next heartbeat.
        /// </summary>
        private void CheckAdapterNotifications()
        {            
            if (AdapterNotificationCount == 0)
                return;

            if (HeartbeatNotificationInterval >= AdapterNotificationInterval)
            {                
                AdapterNotificationCount = 0;
                HeartbeatNotificationInterval = 0;
            }
            else if (AdapterNotificationCount >= MaxAdapterNotifications)
            {
                AdapterNotificationCount = 0;
                HeartbeatNotificationInterval = 0;

                Helper.SendNotification("Too many Adapter Notificatons. Adapter is Rebooting.");
                EventLog.Send();
                RebootAdapter();
            }
            else
                HeartbeatNotificationInterval++;

            LastAdapterNotificationCount = AdapterNotificationCount;
        }
       
        private void ProcessJ1939PGN(CANData.Sources Source, CANData.PGNs PGN, byte[] PGNData)
        {
            ProcessJ1939PGN(Source, PGN, PGNData, 0);
        }

        /// <summary>
        /// Records the last PGN, passes it to J1939.ProcessPGN, then decodes known PGNs into
        /// J1939.Data. A field equal to PidSizes.J1939NA, an all-FF multi-byte value or a switch
        /// state NA is skipped, so the previous reading stays. Transport-protocol PGNs are routed
        /// to reassembly, and a finished message comes back here.
        /// </summary>
        private void ProcessJ1939PGN(CANData.Sources Source, CANData.PGNs PGN, byte[] PGNData, byte DataPage)
        {
            _PGN = PGN;
            _PGNData = PGNData;
            _PGNSource = Source;            
            J1939.ProcessPGN(Source, PGN, PGNData);

            SwitchState Switch;

            switch (PGN)
            {
                //Cab Message
                case CANData.PGNs.CabMessage :
                    // Two-bit switch fields in byte 5: bits 0–1 and bits 2–3.
                    Switch = (SwitchState)(PGNData[5] & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.RegenInhibitSwitch = Switch;

                    Switch = (SwitchState)((PGNData[5] >> 2) & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.RegenForceSwitch = Switch;
                    break;

                //Electronic Engine Controller 1
                case CANData.PGNs.EEC1 :
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.TorqueMode = (TorqueModes)(PGNData[0] & 0xf);

                    // Offset −125 for percent torque: a raw 150 gives 25, and a raw 0 gives −125.
                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.DrvPctTorque = (short)((float)PGNData[1] - 125);

                    if (PGNData[2] != PidSizes.J1939NA)
                        J1939.Data.PctTorque = (short)((float)PGNData[2] - 125);

                    // 0.125 per bit: a raw 6400 gives 800 RPM.
                    if (! Helper.IsHexFF16(PGNData, 3))
                        J1939.Data.RPM = (short)((float)Helper.CAN2Int16(PGNData, 3) * 0.125f);
                    break;

                //Electronic Engine Controller 2
                case CANData.PGNs.EEC2 :
                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.AccPedPos = (short)((float)PGNData[1] * 0.4f);

                    if (PGNData[2] != PidSizes.J1939NA)
                        J1939.Data.PctLoad = PGNData[2];
                    break;

                //High Resolution Fuel Consumption (Liquid)
                case CANData.PGNs.HiResFuelConsumption :
                    // 0.001 per bit over a 32-bit value at offset 4: a raw 12345 gives 12.345.
                    if (! Helper.IsHexFF32(PGNData, 4))
                        J1939.Data.HiResFuelUsed = (float)Helper.CAN2Int32(PGNData, 4) * 0.001f;
                    break;

                //Gaseous Fuel Consumption
                case CANData.PGNs.GaseousFuelConsumption :
                    if (! Helper.IsHexFF32(PGNData, 4))
                        J1939.Data.GaseousFuelUsed = (float)Helper.CAN2Int32(PGNData, 4) * 0.001f;
                    break;                

                //Diesel Exhaust Fluid Tank 1 Information
                case CANData.PGNs.DEFTank :
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.DefLevel = (short)((float)PGNData[0] * 0.4f);

                    // Offset −40: a raw 130 gives 90.
                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.DefTemp = (float)PGNData[1] - 40f;

                    if (! Helper.IsHexFF16(PGNData, 2))
                        J1939.Data.DefLevelMeasure = (float)Helper.CAN2Int16(PGNData, 2) * 0.1f;
                    break;

                //Fan Drive State
                case CANData.PGNs.FanDrive :
                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.FanState = (FanStates)(PGNData[1] & 0xf);
                    break;

                //After Treatment 1 Gas Sensor 1 Information
                case CANData.PGNs.AfterTreatmentGas :
                    if (! Helper.IsHexFF16(PGNData, 0))
                        J1939.Data.DPFIntakePressureHiRes = (float)Helper.CAN2Int16(PGNData, 0) * 0.1f;
                    break;

                //Air Pressure
                case CANData.PGNs.AirPressure :
                    if (PGNData[2] != PidSizes.J1939NA)
                        J1939.Data.SvcBrake1AirPressure = (float)PGNData[2] * 8f;

                    if (PGNData[3] != PidSizes.J1939NA)
                        J1939.Data.SvcBrake2AirPressure = (float)PGNData[3] * 8f;            
                    break;

                //Aftertreatment Information
                case CANData.PGNs.AfterTreatmentInfo :
                    // Offsets 32 and 36 are only present in reassembled multi-packet messages. The
                    // first source giving a valid value is locked in by SetSingleSourcePGN.
                    if (! Helper.IsHexFF32(PGNData, 0))
                    {
                        J1939.Data.DefTotalUsed = (float)Helper.CAN2Int32(PGNData, 0) * 0.5f;
                        SetSingleSourcePGN(Source);
                    }

                    if (! Helper.IsHexFF32(PGNData, 32))
                    {
                        J1939.Data.DPFRegenDuration = (int)Helper.CAN2Int32(PGNData, 32);
                        SetSingleSourcePGN(Source);
                    }

                    if (! Helper.IsHexFF32(PGNData, 36))
                    {
                        J1939.Data.DPFRegenDistance = (float)Helper.CAN2Int32(PGNData, 36) * 0.125f;
                        SetSingleSourcePGN(Source);
                    }
                    break;

                //Aftertreatment 1 Service
                case CANData.PGNs.AfterTreatmentService :
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.DPFSootPercent = PGNData[0];

                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.DPFAshPercent = PGNData[1]; 
                    break;

                case CANData.PGNs.TP_CM_BAM :
                    Get_BAM(Source, PGNData);
                    break;

                case CANData.PGNs.TP_DT_BAM :
                    Get_BAM_Data(Source, PGNData);
                    break;

                // Two following pids are used for J1939 multipart messages
                case CANData.PGNs.TP_CM_RTS :
                    Get_RTS(Source, PGNData);
                    break;

                case CANData.PGNs.TP_DT_RTS :
                    Get_RTS_Data(Source, PGNData);
                    break;

                // Vehicle Distance
                case CANData.PGNs.VehicleDist :                    
                    if (! Helper.IsHexFF32(PGNData, 4))
                        J1939.Data.LoResDistance = (float)Helper.CAN2Int32(PGNData, 4) * 0.125f;
                    break;

                // High Resolution Vehicle Distance
                case CANData.PGNs.HiResVehicleDist :
                    // Source 0 fills HiResDistance and any other source fills HiResOdometer; both
                    // use 5 per bit.
                    if (Source == 0)
                    {
                        if (! Helper.IsHexFF32(PGNData, 0))
                            J1939.Data.HiResDistance = (float)Helper.CAN2Int32(PGNData, 0) * 5f;
                    }
                    else if (! Helper.IsHexFF32(PGNData, 0))
                        J1939.Data.HiResOdometer = (float)Helper.CAN2Int32(PGNData, 0) * 5f;
                    break;

                // Idle Operation
                case CANData.PGNs.IdleOperation :
                    if (! Helper.IsHexFF32(PGNData, 0))
                        J1939.Data.IdleFuelUsed = (float)Helper.CAN2Int32(PGNData, 0) * 0.5f; 

                    if (! Helper.IsHexFF32(PGNData, 4))
                        J1939.Data.IdleHours = (float)Helper.CAN2Int32(PGNData, 4) * 0.05f; 
                    break;

                //Engine Hours, Revolutions
                case CANData.PGNs.EngineHoursRevolutions :
                    if (! Helper.IsHexFF32(PGNData, 0))
                        J1939.Data.TotalHours = (float)Helper.CAN2Int32(PGNData, 0) * 0.05f; 
                    break;

                //Fuel Consumption (Liquid)
                case CANData.PGNs.FuelConsumption :
                    if (! Helper.IsHexFF32(PGNData, 4))
                        J1939.Data.NormalFuelUsed = (float)Helper.CAN2Int32(PGNData, 4) * 0.5f; 
                    break;

                //Engine Temperature 1
                case CANData.PGNs.EngineTemp :
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.CoolantTemp = (float)PGNData[0] - 40f;

                    // 0.03125 per bit minus 273: a raw 11000 gives 70.75.
                    if (! Helper.IsHexFF16(PGNData, 2))
                        J1939.Data.OilTemp = (float)Helper.CAN2Int16(PGNData, 2) * 0.03125f - 273f;
                    break;

                //Engine Fluid Level/Pressure
                case CANData.PGNs.EngineFluidLevPres :
                    if (PGNData[3] != PidSizes.J1939NA)
                       J1939.Data.OilPressure = (short)((float)PGNData[3] * 4);

                    if (PGNData[6] != PidSizes.J1939NA)
                        J1939.Data.CoolantPressure = (short)((float)PGNData[6] * 2);

                    if (PGNData[7] != PidSizes.J1939NA)
                        J1939.Data.CoolantLevel = (short)((float)PGNData[7] * 0.4f);
                    break;

                //Cruise Control Speed Setup
                case CANData.PGNs.CruiseControlSpeedSetup :
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.LoResMaxSpeed = PGNData[0];

                    // 1/256 per bit: a raw 25600 gives 100. The cast drops the fraction.
                    if (! Helper.IsHexFF16(PGNData, 3))
                        J1939.Data.HiResMaxSpeed = (short)((float)Helper.CAN2Int16(PGNData, 3) / 256f);
                    break;

                //Cruise Control/Vehicle Speed
                case CANData.PGNs.CruiseControlVehSpeed :
                    // Byte 0 bits 2–3 give the park brake. Byte 3 packs four 2-bit switches (bits
                    // 0–1 active, 2–3 cruise, 4–5 brake, 6–7 clutch) and byte 4 packs four more.
                    Switch = (SwitchState)((PGNData[0] >> 2) & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.ParkBrakeSwitch = Switch;

                    if (! Helper.IsHexFF16(PGNData, 1))
                        J1939.Data.Speed = (short)((float)Helper.CAN2Int16(PGNData, 1) / 256f);

                    Switch = (SwitchState)((PGNData[3] >> 2) & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.CruiseSwitch = Switch;

                    Switch = (SwitchState)((PGNData[3] >> 4) & 3);
                    
                    if (Switch != SwitchState.NA)
                        J1939.Data.BrakeSwitch = Switch;

                    Switch = (SwitchState)((PGNData[3] >> 6) & 3); 
                    
                    if (Switch != SwitchState.NA)
                        J1939.Data.ClutchSwitch = Switch;

                    Switch = (SwitchState)(PGNData[3] & 3);
                    
                    if (Switch != SwitchState.NA)
                        J1939.Data.CruiseActive = Switch;

                    Switch = (SwitchState)(PGNData[4] & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.CruiseSet = Switch;

                    Switch = (SwitchState)((PGNData[4] >> 2) & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.CruiseCoast = Switch;

                    Switch = (SwitchState)((PGNData[4] >> 4) & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.CruiseResume = Switch;

                    Switch = (SwitchState)((PGNData[4] >> 6) & 3);

                    if (Switch != SwitchState.NA)
                        J1939.Data.CruiseAccel = Switch;

                    if (PGNData[5] != PidSizes.J1939NA)
                        J1939.Data.CruiseSpeed = PGNData[5];

                    // Cruise state is the top three bits of byte 6: a byte of 0xA0 gives 5.
                    CruiseControlState State = (CruiseControlState)((PGNData[6] >> 5) & 7);

                    if (State != CruiseControlState.NA)
                        J1939.Data.CruiseState = State;
                    break;

                // Fuel Economy
                case CANData.PGNs.FuelEconomy :                    
                    if (! Helper.IsHexFF16(PGNData, 0))
                        J1939.Data.FuelRate = (float)Helper.CAN2Int16(PGNData, 0) * 0.05f;

                    // Fuel economy values are 1/512 per bit: a raw 5120 gives 10.
                    if (! Helper.IsHexFF16(PGNData, 2))
                        J1939.Data.InstFuelEcon = (float)Helper.CAN2Int16(PGNData, 2) / 512;

                    if (! Helper.IsHexFF16(PGNData, 4))
                        J1939.Data.InternalAvgFuelEcon = (float)Helper.CAN2Int16(PGNData, 4) / 512;

                    if (PGNData[6] != PidSizes.J1939NA)
                        J1939.Data.ThrottlePos = (short)((float)PGNData[6] * 0.4f);
                    break;

                //Ambient Conditions
                case CANData.PGNs.AmbientConditions :
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.BarPressure = (float)PGNData[0] * 0.5f;
                    break;

                //Inlet/Exhaust Conditions
                case CANData.PGNs.InletExhaustCond :
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.DPFIntakePressureLoRes = (float)PGNData[0] * 0.5f;

                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.IntakePressure = (float)PGNData[1] * 2f;
                    
                    if (PGNData[2] != PidSizes.J1939NA)
                        J1939.Data.IntakeTemp = (float)PGNData[2] - 40f;

                    if (! Helper.IsHexFF16(PGNData, 5))
                        J1939.Data.ExhaustTemp = (float)Helper.CAN2Int16(PGNData, 5) * 0.03125f - 273f;
                    break;

                //Vehicle Electrical Power
                case CANData.PGNs.VehicleElectricalPower :
                    if (! Helper.IsHexFF16(PGNData, 4))
                        J1939.Data.BatteryPotential = (float)Helper.CAN2Int16(PGNData, 4) * 0.05f;
                    break;

                //Dash Display
                case CANData.PGNs.DashDisplay :
                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.PrimaryFuelLevel = (float)PGNData[1] * 0.4f;

                    if (PGNData[7] != PidSizes.J1939NA)
                        J1939.Data.SecondaryFuelLevel = (float)PGNData[7] * 0.4f;
                    break;

                //Transmission Fluids
                case CANData.PGNs.TransmissionFluids :                    
                    if (! Helper.IsHexFF16(PGNData, 4))
                        J1939.Data.TransTemp = (float)Helper.CAN2Int16(PGNData, 4) * 0.03125f - 273f;
                   break;

                //Brakes
                case CANData.PGNs.Brakes :                    
                    if (PGNData[0] != PidSizes.J1939NA)
                        J1939.Data.BrakeApplicationPressure = (float)PGNData[0] * 4f;

                    if (PGNData[1] != PidSizes.J1939NA)
                        J1939.Data.Brake1AirPressure = (float)PGNData[1] * 4f;

                    if (PGNData[2] != PidSizes.J1939NA)
                        J1939.Data.Brake2AirPressure = (float)PGNData[2] * 4f;
                    break;

                //ECU Data
                case CANData.PGNs.ComponentId :
                    // Component and software ids are routed by source: 0 is Engine, Cab and Body
                    // share one record, and Brakes and Transmission have their own. Other sources
                    // are dropped.
                    if (Source == 0)
                       J1939.Data.Engine.Update(PGNData);
                    else if ((Source == CANData.Sources.Cab) || (Source == CANData.Sources.Body))
                       J1939.Data.CabBody.Update(PGNData);
                    else if (Source == CANData.Sources.Brakes)
                       J1939.Data.Brakes.Update(PGNData);
                    else if (Source == CANData.Sources.Transmission)
                        J1939.Data.Transmission.Update(PGNData);            
                   break;

                //ECU Software Name
                case CANData.PGNs.SoftwareId :
                    if (Source == 0)
                       J1939.Data.Engine.SetSoftwareId(PGNData);
                    else if ((Source == CANData.Sources.Cab) || (Source == CANData.Sources.Body))
                       J1939.Data.CabBody.SetSoftwareId(PGNData);
                    else if (Source == CANData.Sources.Brakes)
                       J1939.Data.Brakes.SetSoftwareId(PGNData);
                    else if (Source == CANData.Sources.Transmission)
                        J1939.Data.Transmission.SetSoftwareId(PGNData);            
                   break;

                //ECU VIN
                case CANData.PGNs.VehicleId :
                    // VINs are kept only for source 0 and for Cab/Body, trimmed of surrounding
                    // spaces.
                    if (Source == 0)
                        J1939.Data.EngineVIN = Helper.CAN2String(PGNData).Trim();
                    else if ((Source == CANData.Sources.Cab) || (Source == CANData.Sources.Body))
                        J1939.Data.CabBodyVIN = Helper.CAN2String(PGNData).Trim();
                   break;

                case CANData.PGNs.DM1 :
                   // The first DM1 from the Simulator source switches the app into simulator mode.
                   // That message itself is not stored as a fault.
                   if ((Source == CANData.Sources.Simulator) && (! Adapter.IsSimulating))
                   {
                       Adapter.IsSimulating = true;
                       AppBase.Alert.ShowQuickInfoMessage("App is using the Simulator.");
                       break;
                   }

                   J1939.Data.ActiveFaults.Update((byte)Source, PGNData);
                   break;

                case CANData.PGNs.DM2 :
                   J1939.Data.InActiveFaults.Update((byte)Source, PGNData);
                   break;

                case CANData.PGNs.DM4 :
                   J1939.Data.FreezeFrames.Update((byte)Source, PGNData);
                   break;                 
            }
        }              

        private static CANData.Sources AfterTreatmentSource = CANData.Sources.Global;

        /// <summary>
        /// Static, so it runs once per process: the first source to send valid aftertreatment info
        /// is kept. The AfterTreatmentInfo PID's other candidate sources are then removed, and
        /// later subscriptions ask only that source. The Engine entry is kept only when the
        /// answering source is 0.
        /// </summary>
        private static void SetSingleSourcePGN(CANData.Sources Source)
        {
            if (AfterTreatmentSource != CANData.Sources.Global)
                return;

            AfterTreatmentSource = Source;

            if (Source != 0)
                CANData.PidSources.Remove(PID.AfterTreatmentInfo, CANData.Sources.Engine);

            if (Source != CANData.Sources.Cab)
                CANData.PidSources.Remove(PID.AfterTreatmentInfo, CANData.Sources.Cab);

            if (Source != CANData.Sources.Body)
                CANData.PidSources.Remove(PID.AfterTreatmentInfo, CANData.Sources.Body);

            if (Source != CANData.Sources.Instruments)
                CANData.PidSources.Remove(PID.AfterTreatmentInfo, CANData.Sources.Instruments);

            if (Source != CANData.Sources.AfterTreatment)
                CANData.PidSources.Remove(PID.AfterTreatmentInfo, CANData.Sources.AfterTreatment);
        }

        /// <summary>
        /// Masks the low two bits; the value 3 becomes NA. Example: 0x0E gives 2.
        /// </summary>
        private static SwitchState CheckSwitch(int Switch)
        {
            Switch = (byte)(Switch & 3);

            if (Switch != 3)
                return (SwitchState)Switch;

            return SwitchState.NA;
        }

        /// <summary>
        /// Copies one block of a download into UserData at block × 255 and asks for the next block
        /// unless this one completes the total. Example for 600 bytes: offsets 0, 255 and 510, with
        /// 90 bytes remaining in the last block.
        /// </summary>
        public void GetUserData(ref byte[] DataBuffer, ref int BufferPtr, ref int BufferLen)
        {
            bool LastBlock = false;
            int Offset = UserDataBlock * UserBlockSize;

            // All bytes after BufferPtr except the buffer's final byte count as block data.
            BufferLen = (short)(DataBuffer.Length - 1 - BufferPtr);

            int Remaining = UserDataLength - Offset;

            if (BufferLen >= Remaining)
            {
                LastBlock = true;
                BufferLen = (short)Remaining;
            }

            // Sizes outside either buffer skip the copy. BufferLen is set to the rest of the
            // buffer, so GetData ends parsing.
            if ((UserData == null) || (BufferLen < 0) || (Offset < 0) ||
                ((long)Offset + BufferLen > UserData.Length) ||
                ((long)BufferPtr + BufferLen > DataBuffer.Length))
            {
                BufferLen = Math.Max(0, DataBuffer.Length - BufferPtr);
                return;
            }

            Array.Copy(DataBuffer, BufferPtr, UserData, Offset, BufferLen);

            if (LastBlock)
                return;

            // Sent through the app-PID path, which sends the code as a single byte unless
            // CANData.PidPGNs maps it.
            UserDataBlock++;
            SendPID((PID)PIDCommands.GetNextData);
        }

        /// <summary>
        /// Starts an upload in 255-byte blocks. The first frame carries the 4-byte total from
        /// Helper.UInt32ToBytes and up to 255 bytes. Each SaveUserData acknowledgement sends the
        /// next block. Example: 600 bytes go as 255, 255 and 90.
        /// </summary>
        public void SaveUserData()
        {
            UserDataBlock = 0;
            UserDataLength = UserData.Length;

            int BlockLength = UserDataLength;

            if (BlockLength > UserBlockSize)
                BlockLength = UserBlockSize;

            byte[] Pids = new byte[5 + BlockLength];
            Pids[0] = (byte)PIDCommands.SaveUserData;

            byte[] Length = Helper.UInt32ToBytes((uint)UserDataLength);
            Pids[1] = Length[0];
            Pids[2] = Length[1];
            Pids[3] = Length[2];
            Pids[4] = Length[3];

            SendUserData(ref Pids, 5, BlockLength);
        }

        private void SaveNextUserData()
        {
            // Bytes left after the blocks already sent, capped at one block.
            int BlockLength = UserDataLength - UserDataBlock * UserBlockSize;

            if (BlockLength > UserBlockSize)
                BlockLength = UserBlockSize;

            byte[] Pids = new byte[1 + BlockLength];
            Pids[0] = (byte)PIDCommands.SaveUserData;

            SendUserData(ref Pids, 1, BlockLength);
        }

        /// <summary>
        /// Copies the current block after the header, advances the block counter and sends.
        /// </summary>
        private void SendUserData(ref byte[] Pids, short PidOffset, int DataLength)
        {
            int Offset = UserDataBlock * UserBlockSize;

            Array.Copy(UserData, Offset, Pids, PidOffset, DataLength);
            UserDataBlock++;

            SendData(Pids);
        }

        /// <summary>
        /// Starts a broadcast reassembly for the source. Bytes 1–2 hold the total length, low byte
        /// first; byte 3 the packet count; bytes 5–6 the carried PGN, low byte first. Example:
        /// bytes 1–3 of 0x14, 0x00, 3 mean 20 bytes in 3 packets.
        /// </summary>
        private void Get_BAM(CANData.Sources Source, byte[] PGNData)
        {
            if (PGNData.Length < 7)
                return;

            // If control byte is set to 255 then not a BAM packet, ignore it.
            if (PGNData[0] == 255)
                return;

            BAM = BAMPackets.AddPacket(Source);

            BAM.PGN = (CANData.PGNs)((PGNData[6] << 8) + PGNData[5]);
            BAM.NofPackets = PGNData[3];
            BAM.DataLength = (short)((PGNData[2] << 8) | PGNData[1]);
            BAM.NextPacketNo = 1;
            BAM.DataPackets.Clear();
        }

        private void Get_BAM_Data(CANData.Sources Source, byte[] PGNData)
        {
            BAM = BAMPackets.GetPacket(Source);

            if ((BAM == null) || (PGNData.Length < 8))
                return;

            byte PacketNo = PGNData[0];

            // Packets must arrive exactly in order. A repeated, skipped or stray packet is
            // dropped, and the transfer waits until the next announcement replaces it.
            if (PacketNo != BAM.NextPacketNo) 
                return;

            if (PacketNo > BAM.NofPackets)
                return;

            // Byte 0 is the sequence number; the other 7 bytes are payload.
            byte[] CleanData = new byte[7];
            Array.Copy(PGNData, 1, CleanData, 0, 7);
            
            BAM.DataPackets.Add(BAM.NextPacketNo, CleanData);            

            BAM.NextPacketNo++;

            // After the last packet, the chunks are joined in sequence order and trimmed to the
            // announced length. Example: 3 packets give 21 bytes, trimmed to 20.
            if (BAM.NextPacketNo > BAM.NofPackets)
            {             
                byte[] TemptPacket = new byte[BAM.NofPackets * 7];
                int TemptPacketPtr = 0;

                foreach (byte[] Packet in BAM.DataPackets.Values)
                {
                    Array.Copy(Packet, 0, TemptPacket, TemptPacketPtr, Packet.Length);
                    TemptPacketPtr += Packet.Length;
                }

                // A length beyond packets × 7, or one made negative by the short cast, drops the
                // message.
                if ((BAM.DataLength < 0) || (BAM.DataLength > TemptPacket.Length))
                    return;

                // Now re-build the entire message and give it back to the handles
                PGNData = new byte[BAM.DataLength];
                Array.Copy(TemptPacket, PGNData, PGNData.Length);
                ProcessJ1939PGN (Source, BAM.PGN, PGNData);
            }               
        }  

        /// <summary>
        /// Starts a connection-mode reassembly using the same field layout as Get_BAM and grants
        /// packet 1 with a CTS. A control byte of 255 makes it re-request the PGN instead.
        /// </summary>
        private void Get_RTS(CANData.Sources Source, byte[] PGNData)
        {
           if (PGNData.Length < 7)
               return;

           RTS = RTSPackets.AddPacket(Source);

           RTS.PGN = (CANData.PGNs)((PGNData[6] << 8) + PGNData[5]);

           if (PGNData[0] == 255) 
           {
               RequestPGN(Source, RTS.PGN);
               return;
           }

           // Save RTS data 
           RTS.NofPackets = PGNData[3];
           RTS.DataLength = (short)((PGNData[2] << 8) | PGNData[1]);
           RTS.NextPacketNo = 1;
           RTS.DataPackets.Clear();           
                
           // Send back CTS
           SendCTS(Source, RTS.PGN, RTS.NextPacketNo);
       }
       
       private void Get_RTS_Data(CANData.Sources Source, byte[] PGNData)
       {
           RTS = RTSPackets.GetPacket(Source);

           if ((RTS == null) || (PGNData.Length < 8))
              return;

           byte PacketNo = PGNData[0];

           // Lower numbers are repeats of packets already stored; they are logged and ignored.
           if (PacketNo < RTS.NextPacketNo) 
           {
               Helper.LogMessage("CommData Get_RTS_Data - Ignoring Duplicate Packet, PGN=" + RTS.PGN +
                                 ", Source=" + Source + ", PacketNo=" + PacketNo + 
                                 ", NofPackets=" + RTS.NofPackets + ", NextPacketNo=" + RTS.NextPacketNo);

               return;
           }

           // A gap or a number past the count aborts, logs and re-requests the whole PGN from that
           // source.
           if ((PacketNo != RTS.NextPacketNo) || (PacketNo > RTS.NofPackets))
           {
               SendAbort(Source, RTS.PGN);

               Helper.LogMessage("CommData Get_RTS_Data - Packet Out of Sequence, PGN=" + RTS.PGN +
                                 ", Source=" + Source + ", PacketNo=" + PacketNo + 
                                 ", NofPackets=" + RTS.NofPackets + ", NextPacketNo=" + RTS.NextPacketNo);
               
               // With 0 expected, any later packet numbered 1 or more fails this test again.
               RTS.NextPacketNo = 0;
               RequestPGN(Source, RTS.PGN);
               return;
           }           

           byte[] CleanData = new byte[7];
           Array.Copy(PGNData, 1, CleanData, 0, 7);
            
           RTS.DataPackets.Add(RTS.NextPacketNo, CleanData);
                      
           RTS.NextPacketNo++;

           // Each CTS grants a single packet, so the sender waits for a grant before each packet.
           if (RTS.NextPacketNo <= RTS.NofPackets)
               SendCTS(Source, RTS.PGN, RTS.NextPacketNo);
           else
           {               
               // EOM is sent with the announced length and count before the message is rebuilt and
               // processed.
               SendEOM (Source, RTS.PGN, RTS.DataLength, RTS.NofPackets);  

               byte[] TemptData = new byte[RTS.NofPackets * 7];
               int TemptDataPtr = 0;

               foreach (byte[] DataPacket in RTS.DataPackets.Values)
               {
                  Array.Copy(DataPacket, 0, TemptData, TemptDataPtr, DataPacket.Length);
                  TemptDataPtr += DataPacket.Length;
               }

               if ((RTS.DataLength < 0) || (RTS.DataLength > TemptData.Length))
                   return;

               // Now re-build the entire message and give it back to the handler
               PGNData = new byte[RTS.DataLength];
               Array.Copy(TemptData, PGNData, PGNData.Length);
               ProcessJ1939PGN (Source, RTS.PGN, PGNData);               
           }
       }

        /// <summary>
        /// Transport control messages are addressed by offsetting TP_CM by the source's number. The
        /// requested PGN is written low byte first in bytes 5–6.
        /// </summary>
        private void SendCTS(CANData.Sources Source, CANData.PGNs RequestedPGN, byte PacketNo)
        {
            CANData.PGNs Dest = CANData.PGNs.TP_CM + (byte)Source;
            byte[] PktData = new byte[8];

            PktData[0] = 0x11; // CTS
            PktData[1] = 1; // Number of packets to send
            PktData[2] = PacketNo; // Next packet number
            PktData[3] = 0xff; // Reserved
            PktData[4] = 0xff; // Reserved
            PktData[5] = (byte)((int)RequestedPGN & 255);
            PktData[6] = (byte)((int)RequestedPGN >> 8);

            SendPGN(Dest, PktData);
        }
                    
        private void SendEOM(CANData.Sources Source, CANData.PGNs RequestedPGN, short Length, byte PacketCount)
        {
            CANData.PGNs Dest = CANData.PGNs.TP_CM + (byte)Source;
            byte[] PktData = new byte[8];

            PktData[0] = 0x13; // EOM
            PktData[1] = (byte)((int)Length & 255);
            PktData[2] = (byte)((int)Length >> 8);
            PktData[3] = PacketCount;
            PktData[4] = 0xff; // Reserved
            PktData[5] = (byte)((int)RequestedPGN & 255);
            PktData[6] = (byte)((int)RequestedPGN >> 8);

            SendPGN(Dest, PktData);
        }

        /// <summary>
        /// Abort with byte 1 set to 2, labelled Busy in the code's own comments.
        /// </summary>
        public void SendAbort(CANData.Sources Source, CANData.PGNs RequestedPGN)
        {
            CANData.PGNs Dest = CANData.PGNs.TP_CM + (byte)Source;
            byte[] PktData = new byte[8];

            PktData[0] = byte.MaxValue; // Abort
            PktData[1] = 2; // Busy
            PktData[2] = 0xff; // Reserved
            PktData[3] = 0xff; // Reserved
            PktData[4] = 0xff; // Reserved
            PktData[5] = (byte)((int)RequestedPGN & 255);
            PktData[6] = (byte)((int)RequestedPGN >> 8);
            SendPGN(Dest, PktData);
        }      

        /// <summary>
        /// Interval 0 and not on request, so the request type is Always.
        /// </summary>
        public void AddMSPID(J1587.MIDs Mid)
        {
            if (!J1587.IgnoreJ1708)
                AddPID(Mid, J1587.PIDs.MultiSection, false, 0);
        }

        public void AddFaultResponsePID(J1587.MIDs Mid)
        {
            if (!J1587.IgnoreJ1708)                
                AddPID(Mid, J1587.PIDs.ClearFaultResponse, false, 0);
        }

        /// <summary>
        /// J1587.J1939Pids maps an app PID to its J1587 counterparts. Each counterpart gets a
        /// RemovePID frame: command, MID, PID as two bytes. J1587.J1587Pids is overwritten as a
        /// scratch list.
        /// </summary>
        private void RemoveMIDPid(PID Pid)
        {
           byte MID;    
           byte PidCount = 0;

           if (J1587.J1939Pids.Contains(Pid))
           {
               J1587.J1587Pids = (ArrayList)J1587.J1939Pids[Pid];           
               PidCount += (byte)J1587.J1587Pids.Count;
           }

            if (PidCount == 0)
                return;

            if (J1587.J1939Pids.Contains(Pid))
            {
                byte[] PktData;

                J1587.J1587Pids = (ArrayList)J1587.J1939Pids[Pid];

                foreach (J1587.J1587PID J1587Pid in J1587.J1587Pids)
                {
                    MID = (byte)J1587Pid.MID;
                    ushort PidCode = (ushort)J1587Pid.PID;

                    PktData = new byte[PidSizes.Pid + PidSizes.J1587MID + PidSizes.J1587PID];
                    PktData[0] = (byte)PIDCommands.RemovePID;
                    PktData[1] = MID;

                    byte[] PidBytes = Helper.UInt16ToBytes(PidCode);
                    PktData[2] = PidBytes[0];
                    PktData[3] = PidBytes[1];                                                                    

                    SendData(PktData);
                }
            }
        }

        /// <summary>
        /// Each J1587 counterpart is added with its own OnRequest flag and the caller's interval.
        /// Unlike PGNs, there is no minimum-interval or performance substitution here.
        /// </summary>
        private void SendMIDPids(PID[] Pids, int Interval)
        {
            byte PidCount = 0;
            
            foreach (PID Pid in Pids)
            {                
                if (J1587.J1939Pids.Contains(Pid))
                {                   
                     J1587.J1587Pids = (ArrayList)J1587.J1939Pids[Pid];
                     PidCount += (byte)J1587.J1587Pids.Count;
                }
            }        

            if (PidCount == 0)
                return;

            foreach (PID Pid in Pids)
            {
                if (J1587.J1939Pids.Contains(Pid))
                {
                    J1587.J1587Pids = (ArrayList)J1587.J1939Pids[Pid];

                    foreach (J1587.J1587PID J1587Pid in J1587.J1587Pids)
                        AddPID(J1587Pid.MID, J1587Pid.PID, J1587Pid.OnRequest, Interval);
                }
            }
        }
        
        /// <summary>
        /// Examples: firmware before 3.7 with OnRequest gives OnceOnly. Interval 0 gives Always,
        /// 1000 gives OnInterval, and -1 gives OnChange.
        /// </summary>
        private RequestTypes GetRequestType(int Interval, bool OnRequest)
        {
            if ((OnRequest) && (! Adapter.IsFWVersion_3_7_Plus))
                return RequestTypes.OnceOnly;
            else if (Interval == 0)
                return RequestTypes.Always;
            else if (Interval > 0)
                return RequestTypes.OnInterval;
            else
                return RequestTypes.OnChange;
        }       

        /*************************************************

        Remote Communications Area

        **************************************************/

        public bool IsClientRemoting;
        public bool IsServerRemoting;

        private byte[] RemoteDataBuffer;

        /// <summary>
        /// Remote events go through the same CommEventHandler as local transport events.
        /// </summary>
        public void StartRemoting()
        {
            RemoteHandlerEvent += CommEventHandler;
            RemoteComm = new CommClient(RemoteHandlerEvent);
        }       

        /// <summary>
        /// IsClientRemoting becomes true only after the remote session is up. The local transport
        /// timeout is then ignored.
        /// </summary>
        public virtual void ConnectRemoting()
        {
            IsClientRemoting = false;

            RemoteComm.Connect();

            if (!RemoteComm.IsRemoting)
                return;

            ClearAdapterData();
            ReceivedRemoteMessageTimeout = true;

            IsClientRemoting = true;
            Comm.IgnoreTimeout = true;
        }

        /// <summary>
        /// Restores the local transport's timeout checking, starting from now.
        /// </summary>
        public virtual void DisconnectRemoting()
        {            
            IsClientRemoting = false;

            if (RemoteComm != null)
            {
                RemoteComm.IsRemoting = false;
                RemoteComm.Disconnect();
            }

            Comm.ResetTimeOut();
            Comm.IgnoreTimeout = false;
        }

        /// <summary>
        /// Byte 2 of a remote buffer is read as its command. Connect restarts the handshake,
        /// Disconnect clears adapter streams and ResetFaults runs a fault reset. Anything else is
        /// sent to the adapter as a new framed payload.
        /// </summary>
        private void GetRemoteData()
        {
            byte[] DataBuffer = RemoteComm.GetData();

            if ((DataBuffer == null) || (DataBuffer.Length == 0))
                return;

            switch ((PIDRemote)DataBuffer[2])
            {
                case PIDRemote.Connect :
                    SendAppVersion();
                    break;

                case PIDRemote.Disconnect :
                    ClearAdapterData();
                    break;

                case PIDRemote.ResetFaults :
                    ResetFaults();
                    break;

                default:                    
                    SendData(DataBuffer);
                    break;
            }
        }

        /// <summary>
        /// 17 bytes: command, latitude as 8 bytes, longitude as 8 bytes, from Helper.DoubleToBytes.
        /// </summary>
        private void SendGPS() 
        {
            RemoteDataBuffer = new byte[17];
            RemoteDataBuffer[0] = (byte)PIDExt.GPS;

            byte[] PidData = Helper.DoubleToBytes(GPSData.Latitude);
            Array.Copy(PidData, 0, RemoteDataBuffer, 1, PidData.Length);

            PidData = Helper.DoubleToBytes(GPSData.Longitude);
            Array.Copy(PidData, 0, RemoteDataBuffer, 9, PidData.Length);

            RemoteComm.SendData(RemoteDataBuffer);                                    
        }

        /// <summary>
        /// Command, then name, phone and email as length-prefixed strings. Example: 4-, 10- and
        /// 0-byte strings give 1 + 5 + 11 + 1 = 18 bytes.
        /// </summary>
        private void SendDriverInfo()
        {
            byte[] DriverName = GetStringBuffer(AppData.Owner.Name);
            byte[] DriverPhoneNo = GetStringBuffer(AppData.Owner.PhoneNo);
            byte[] DriverEmail = GetStringBuffer(AppData.Storage.Data.EmailAddress);

            int BufferLen = 1 + DriverName.Length + DriverPhoneNo.Length + DriverEmail.Length;

            RemoteDataBuffer = new byte[BufferLen];
            RemoteDataBuffer[0] = (byte)PIDExt.DriverInfo;                       
            Array.Copy(DriverName, 0, RemoteDataBuffer, 1, DriverName.Length);
            Array.Copy(DriverPhoneNo, 0, RemoteDataBuffer, DriverName.Length + 1, DriverPhoneNo.Length);
            Array.Copy(DriverEmail, 0, RemoteDataBuffer, DriverName.Length + DriverPhoneNo.Length + 1, DriverEmail.Length);

            RemoteComm.SendData(RemoteDataBuffer);
        }
        
        /*************************************************

        Comm Communications Area

        **************************************************/

        private bool ThreadStarted;
        /// <summary>
        /// Set by reply handlers when new data was stored; GetData resets it per buffer and returns
        /// it.
        /// </summary>
        private bool DataRetrieved;
       
        /// <summary>
        /// Clears IsReconnecting so Disconnect tears everything down. It then ends the data
        /// thread's outer loop, waits 100 ms and disposes the transport.
        /// </summary>
        public virtual bool Dispose()
        {
            IsReconnecting = false;

            Disconnect();

            ThreadRunning = false;

            System.Threading.Thread.Sleep(100);

            if (Comm != null)
                Comm.Dispose();

            GetDataThread = null;

            return true;
        }

        public enum EventIds : int
        {
            Nothing = -1,
            Connected = 0,
            Reconnecting = 1,
            Reconnected = 2,
            NotReconnected = 3,
            UpdateUI = 4,
            ConnectTimeout = 5,
            AdapterTimeout = 6,
            SystemError = 7,
            RemoteTimeout = 8,
        }

        /// <summary>
        /// Codes below 128. SendAdapterPids sends a value raw only when CANData.PidPGNs has no
        /// mapping for it. CheckPids parses replies for GetVersion through GetJ1708Available.
        /// </summary>
        public enum PID : byte
        {
            GetVersion = 0,
            GetCANAvailable = 1,
            GetSleepMode = 2,
            GetLedBrightness = 3,
            GetPerformanceMode = 4,
            Spare_1 = 5,
            GetMessages = 6,
            GetJ1708Available = 7,
            EngineId = 8,
            TruckId = 9,
            TransId = 10,
            BrakesId = 11,
            EngineSoftwareId = 12,
            TruckSoftwareId = 13,
            TransSoftwareId = 14,
            BrakesSoftwareId = 15,
            VIN = 16,
            RPM = 17,
            Speed = 18,
            MaxSpeed = 19,
            CruiseControl = 20,
            Odometer = 21,
            Distance = 22,
            HiResDistance = 23,
            FuelUsed = 24,
            HiResFuelUsed = 25,
            GaseousFuelUsed = 26,
            IdleFuelUsed = 27,
            DEFTank = 28,
            DPFIntakePressureLoRes = 29,
            DPFIntakePressureHiRes = 30,
            AfterTreatmentInfo = 31,
            AfterTreatmentService = 32,
            AvgFuelEcon = 33,
            InstFuelEcon = 34,
            FuelRate = 35,
            FuelLevel = 36,
            FuelLevelTank1 = 37,
            FuelLevelTank2 = 38,
            TotalHours = 39,
            IdleHours = 40,
            CoolantTemp = 41,
            CoolantLevel = 42,
            CoolantPressure = 43,
            IntakeTemp = 44,
            ExhaustTemp = 45,
            OilTemp = 46,
            TransTemp = 47,
            OilPressure = 48,
            BarPressure = 49,
            IntakePressure = 50,
            BrakeSwitch = 51,
            BrakeAirPressure = 52,
            ParkingBrake = 53,
            ClutchSwitch = 54,
            FanState = 55,
            RegenInhibit = 56,
            RegenForce = 57,
            PctLoad = 58,
            PctTorque = 59,
            DrvPctTorque = 60,
            AccPedPos = 61,
            ThrottlePos = 62,
            Charging = 63,
            AirPressure = 64,
            ActiveFaults = 65,
            FreezeFrames = 66,
            InActiveFaults = 67,
            J2012Faults = 68,
            RetarderPercent = 69,
            RetarderTemp = 70,
            TransGear = 71,
            DefConcentration = 72,
            DPFIntakeTemp = 73,
            DPFExhaustTemp = 74,
            RegenState = 75,
        }

        /// <summary>
        /// Codes from 128 up to PIDExt._First; _First marks the range start used by GetPidString.
        /// </summary>
        public enum PIDCommands : byte
        {
            _First = 128,
            IsConnected = 129,
            Authenticate = 130,
            BusyWait = 131,
            Disconnect = 132,
            SendPGN = 133,
            ClearData = 134,
            SetPerformanceMode = 135,
            StopPGNFiltering = 136,
            RestartPGNFiltering = 137,
            SetSerialNo = 138,
            SetSecurity = 139,
            SetSleepMode = 140,
            SetLedBrightness = 141,
            SetHeartbeatTimeout = 142,
            GetAdapterSource = 143,
            SetAdapterSource = 144,
            GetUserData = 145,
            GetNextData = 146,
            SaveUserData = 147,
            AddPGN = 148,
            RemovePGN = 149,
            Spare_4 = 150,
            PGNData = 151,
            SendPID = 152,
            Spare_5 = 153,
            PIDData = 154,
            AddPID = 155,
            RemovePID = 156,
            AppVersion = 157,
        }

        /// <summary>
        /// Codes from 196 up; Heartbeat is 255, the highest byte value.
        /// </summary>
        public enum PIDExt : byte
        {
            _First = 196,
            GetHeartbeatOnOff = 197,
            SetHeartbeatOnOff = 198,
            GetNotificationsOnOff = 199,
            SetNotificationsOnOff = 200,
            ArbId = 201,
            GetStats = 202,
            SniffOn = 203,
            SniffOff = 204,
            SniffData = 205,
            GetVariables = 206,
            SetVariables = 207,
            GetIgnoreDataBus = 208,
            SetIgnoreDataBus = 209,
            AddValidMIDs = 210,
            ResetFactorySettings = 211,
            FactorySettingsReset = 212,
            SetCanAvailablePGN = 213,
            J1708Restarting = 214,
            Reboot = 215,
            IsRebooting = 216,
            Get500kBus = 217,
            Set500kBus = 218,
            FlashTest = 219,
            GetJ1708KeepPortOpen = 220,
            SetJ1708KeepPortOpen = 221,
            SendGPS = 222,
            SendDriverInfo = 223,
            GPS = 224,
            DriverInfo = 225,
            AdapterMACAddress = 229,
            J1772Settings = 230,
            Test = 254,
            Heartbeat = 255,
        }

        /// <summary>
        /// Commands read from byte 2 of a remote buffer in GetRemoteData.
        /// </summary>
        public enum PIDRemote : byte
        {
            _First = 225,
            Connect = 226,
            Disconnect = 227,
            ResetFaults = 228,
        }

        /// <summary>
        /// Cast to a byte in AddPGN, SendPGN, SendPID and AddPID frames.
        /// </summary>
        public enum RequestTypes : int
        {
            Always = 0,
            OnceOnly = 1,
            OnInterval = 2,
            OnChange = 3,
        }
    }
}
