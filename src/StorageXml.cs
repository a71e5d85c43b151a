/*
 * Keeps the app's general settings (units, connection, heartbeat, bus, email and server options)
 * in Storage.xml under the given path through SettingsBase. The constructor loads the file into
 * Data and, when loading fails and no file exists, writes one. InitializeSettings supplies the
 * defaults, and Get and Save reread and rewrite the file. Some DataStructure properties also
 * change shared state: Metric sets Truck.IsMetric, and IgnoreDataBus reads and writes the static
 * CANData.IgnoreCAN and J1587.IgnoreJ1708 flags, so loading or resetting settings changes that
 * state too.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace FennoVan
{
    public class StorageXml : SettingsBase
    {
        public string FilePath = "";
        public DataStructure Data = new DataStructure();

        public StorageXml(string RootPath)
        {
            FilePath = Path.Combine(RootPath, "Storage.xml");
            DataSerializer = new XmlSerializer(typeof(DataStructure));
            try
            {
                Data = (DataStructure)BaseSettings(Data, FilePath);
            }
            catch (Exception)
            {
                if (!File.Exists(FilePath))
                {
                    Save();
                }
            }
        }

        public override void InitializeSettings(object SettingsData)
        {
            // The local Data hides the field, so the defaults go to the object SettingsBase passes
            // in, not necessarily this.Data. Metric and IgnoreDataBus are set through their
            // properties, so resetting also clears Truck.IsMetric and both static ignore flags.
            DataStructure Data = (DataStructure)SettingsData;
            Data.Metric = false;
            Data.UseBT21 = false;
            Data.SleepMode = SleepModes.NoSleep;
            Data.LedBrightness = 100;
            Data.UsesGaseousFuel = false;
            Data.EmailAddress = "";
            Data.EmailAddressValidated = false;
            Data.UserName = "";
            Data.Password = "";
            Data.ConnectToLast = false;
            Data.LastConnectedId = "";
            Data.DiscoveryTimeout = 30;
            Data.UseInsecureConnection = false;
            Data.ForceUnPair = false;
            Data.IgnoreDEF = false;
            // IgnoreDEF is cleared first. Setting 0 here can only turn CAN back on, and if CAN had
            // been ignored the setter clears IgnoreDEF as well.
            Data.IgnoreDataBus = 0;
            Data.IgnorePGNFiltering = false;
            Data.IgnoreAutoCommRetrys = false;
            Data.IgnoreAutoUseInsecureConnection = false;
            Data.PerformanceMode = false;
            Data.PerformanceInterval = 500;
            Data.Language = Languages.English;
            Data.IsHeartbeatOn = true;
            Data.HeartbeatTimeout = 5;
            Data.BackgroundHeartbeatTimeout = 15;
            Data.MinInterval = 0;
            Data.IsNotificationsOn = false;
            Data.J1939Source = 0;
            Data.J1708MID = 0;
            Data.SniffPGNs = false;
            Data.MaxCommRetrys = 0;
            Data.MaxCommBuffer = 100;
            Data.MaxReplyBuffer = 0;
            Data.MaxJ1708Buffer = 0;
            Data.J1708IdleTime = 0F;
            Data.EventLogCreateTime = 0;
            Data.IsAutoSendEventLog = false;
            // J1939Source and J1708MID are set twice. The later values, 43 and 180, are the ones
            // kept, and they match the field initializers.
            Data.J1939Source = 43;
            Data.J1708MID = 180;
            Data.Force500kBus = false;
            Data.IgnoreJ1587Filtering = false;
            Data.EmailTimeout = 10;
            Data.J1708KeepPortOpen = true;
            Data.Theme = ControlsBase.Themes.Default;
            Data.OdometerOffset = 0F;
            Data.FuelUsedOffset = 0F;
            Data.TimeZoneIndex = -1;
            Data.DBServer = "db.example";
            Data.DBServerAlt = "203.0.113.10,1433";
            Data.EmailServer = "smtp.vendor.example";
            Data.EmailPort = 587;
            Data.EmailSsl = true;
            Data.WebURL = Const.BaseURL;
            Data.PlacesURL = "https://maps.googleapis.com/maps/api/";
        }

        public void Get()
        {
            Data = (DataStructure)GetSettings();
        }

        public void Save()
        {
            // Uses the same retry pattern as Registration.Storage.Save: up to six SaveSettings
            // attempts with 10 ms pauses between them.
            for (short RetryCount = 5; !SaveSettings(Data) && RetryCount > 0; RetryCount--) { System.Threading.Thread.Sleep(10); }
        }

        public class DataStructure
        {
            public string EmailAddress = "";
            public bool EmailAddressValidated;
            public string UserName = "";
            public string Password = "";
            public bool ConnectToLast;
            public string LastConnectedId = "";
            /// <summary>
            /// Private, so only the DiscoveryTimeout property below is serialized.
            /// </summary>
            private byte _DiscoveryTimeout = 30;
            public bool UseInsecureConnection;
            public bool ForceUnPair;
            public bool SniffPGNs;
            public bool IgnorePGNFiltering;
            public ushort MaxReplyBuffer;
            public ushort MaxJ1708Buffer;
            public ushort PerformanceInterval;
            public float J1708IdleTime;
            public bool IgnoreDEF;
            public bool PerformanceMode;
            public bool IsHeartbeatOn;
            public byte HeartbeatTimeout = 5;
            public byte BackgroundHeartbeatTimeout = 15;
            public bool IsNotificationsOn;
            public Languages Language;
            public byte LedBrightness = 100;
            public bool UseBT21;
            public bool UsesGaseousFuel;
            /// <summary>
            /// Private backing field, so the Metric property is what gets serialized and its setter
            /// runs on load.
            /// </summary>
            private bool _Metric;
            public byte MaxCommRetrys;
            public ushort MaxCommBuffer = 100;
            public bool IgnoreAutoCommRetrys;
            public bool IgnoreAutoUseInsecureConnection;
            public ushort MinInterval;
            public SleepModes SleepMode;
            public long EventLogCreateTime;
            public bool IsAutoSendEventLog;
            public byte J1939Source = 43;
            public byte J1708MID = 180;
            public bool Force500kBus;
            public bool IgnoreJ1587Filtering;
            public ushort EmailTimeout = 10;
            public bool J1708KeepPortOpen = true;
            public ControlsBase.Themes Theme;
            public float OdometerOffset;
            public float FuelUsedOffset;
            public bool UseBLE;
            public int TimeZoneIndex;
            // The vendor database's server and its alternate (host or address, optional ",port").
            public string DBServer = "db.example";
            public string DBServerAlt = "203.0.113.10,1433";
            // The mail server Email sends through (SSL on submission), the vendor's web server
            // (Web.cs) and the places service that DealerSearch asks.
            public string EmailServer = "smtp.vendor.example";
            public int EmailPort = 587;
            public bool EmailSsl = true;
            public string WebURL = Const.BaseURL;
            public string PlacesURL = "https://maps.googleapis.com/maps/api/";

            /// <summary>
            /// Every set, including one made while the file loads, also copies the value to
            /// Truck.IsMetric.
            /// </summary>
            public bool Metric
            {
                get
                {
                    return _Metric;
                }
                set
                {
                    _Metric = value;
                    Truck.IsMetric = _Metric;
                }
            }

            /// <summary>
            /// A stored 0 reads back as 30. Because XmlSerializer writes through this getter, a 0
            /// is saved as 30.
            /// </summary>
            public byte DiscoveryTimeout
            {
                get
                {
                    if (_DiscoveryTimeout == 0)
                    {
                        return 30;
                    }
                    return _DiscoveryTimeout;
                }
                set
                {
                    _DiscoveryTimeout = value;
                }
            }

            /// <summary>
            /// Read-only, so XmlSerializer leaves it out. It returns BackgroundHeartbeatTimeout
            /// (default 15) while AppBase.IsBackground, otherwise HeartbeatTimeout (default 5).
            /// </summary>
            public byte GetHeartbeatTimeout
            {
                get
                {
                    if (AppBase.IsBackground)
                    {
                        return BackgroundHeartbeatTimeout;
                    }
                    return HeartbeatTimeout;
                }
            }

            /// <summary>
            /// Not held in the object: bit 1 is CANData.IgnoreCAN and bit 0 is J1587.IgnoreJ1708,
            /// both static. Example: 2 sets IgnoreCAN and clears IgnoreJ1708, and 3 sets both.
            /// IgnoreDEF follows the CAN flag only when that flag changes, so a separate IgnoreDEF
            /// choice survives a write that leaves CAN as it was.
            /// </summary>
            public byte IgnoreDataBus
            {
                get
                {
                    return (byte)((Helper.Bool2CAN(CANData.IgnoreCAN) << 1) + Helper.Bool2CAN(J1587.IgnoreJ1708));
                }
                set
                {
                    // The old CAN flag is kept so the change can be detected below.
                    bool IgnoreCAN = CANData.IgnoreCAN;
                    J1587.IgnoreJ1708 = ((value & 0x01) > 0);
                    CANData.IgnoreCAN = ((value & 0x02) > 0);
                    if (IgnoreCAN != CANData.IgnoreCAN)
                    {
                        if (CANData.IgnoreCAN)
                        {
                            IgnoreDEF = true;
                        }
                        else
                        {
                            IgnoreDEF = false;
                        }
                    }
                }
            }

            /// <summary>
            /// The inverse of IsHeartbeatOn. Reading and writing it go straight through to that
            /// field.
            /// </summary>
            public bool IsHeartbeatOff
            {
                get
                {
                    return !IsHeartbeatOn;
                }
                set
                {
                    IsHeartbeatOn = !value;
                }
            }
        }
    }
}
