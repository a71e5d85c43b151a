/*
 * Reads settings saved in an older binary format and moves them into the XML storage.
 * SettingsBaseOld loads and writes one object at FilePath with BinaryFormatter, resolving types
 * only from the app's own assembly. When the file cannot be read, it falls back to defaults from
 * the overridable InitializeSettings. Storage supplies the settings shape, whose ISerializable
 * keys must match between writing and reading, plus its defaults. Constructing Storage performs
 * the whole migration: an existing Storage.bin is loaded, copied into a new AppData.Storage built
 * on AppData.AppPath, saved, then deleted, so AppData.AppPath must be set first.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

//Use the pre-3.1 storage system for old data
namespace FennoVan
{
    public class SettingsBaseOld
    {
        /// <summary>
        /// The object being loaded or saved; GetSettings replaces it only when deserialization
        /// succeeds.
        /// </summary>
        private object BaseData;
        private string FilePath = "";
        /// <summary>
        /// Stream of the save in progress; SaveSettings polls it so that two saves on this instance
        /// do not open the file at once.
        /// </summary>
        private Stream SaveFile;

        /// <summary>
        /// Set when the file existed but could not be read, in which case the settings were reset
        /// to defaults.
        /// </summary>
        public bool IsCorrupted;

        public SettingsBaseOld() { }

        /// <summary>
        /// Returns the stored settings, or SettingsData filled with defaults when the file is
        /// missing or unreadable. Either way, the returned data is written back to FilePath before
        /// returning.
        /// </summary>
        public virtual object BaseSettings(object SettingsData, string FilePath)
        {
            BaseData = SettingsData;
            this.FilePath = FilePath;

            if (!File.Exists(FilePath))
            {
                // For a missing file the defaults are saved here and again below. FileMode.Create
                // overwrites, so the second write repeats the first.
                InitializeSettings(BaseData);
                SaveSettings(BaseData);
            }
            else
            {
                //setting file exists
                if (GetSettings() == null)
                {
                    IsCorrupted = true;
                    // GetSettings leaves BaseData untouched when it fails, so the defaults go into
                    // the object the caller passed in.
                    InitializeSettings(BaseData);   //takes care if a bad deserialization
                }
            }

            SaveSettings(BaseData); //Save the updated settings

            return BaseData;
        }

        /// <summary>
        /// Deletes the settings file, so the next BaseSettings call starts from defaults.
        /// </summary>
        public virtual void Initialize()
        {
            if (File.Exists(FilePath)) { File.Delete(FilePath); }
        }

        //Override this - initialize SettingsData
        public virtual void InitializeSettings(object SettingsData) { }

        //Saves the serialized data
        public virtual bool SaveSettings(object BaseData)
        {
            // Any failure while opening or serializing is caught and reported as false, so callers
            // see no exception.
            try
            {
                //wait for file access
                while (SaveFile != null && SaveFile.CanWrite) { Thread.Sleep(TimeSpan.FromMilliseconds(10)); }

                //replace the data in the stream
                SaveFile = File.Open(FilePath, FileMode.Create);
                // FileMode.Create truncates an existing file, so each save replaces the whole
                // content. The wait loop above ends once the previous stream is closed, because a
                // closed FileStream reports CanWrite as false.
                BinaryFormatter Bin = new BinaryFormatter();
                Bin.Serialize(SaveFile, BaseData);
                SaveFile.Close();
                return true;    //Worked
            }
            catch (Exception)
            {
                // Closing here matters: a stream left open after a failed write would keep
                // CanWrite true and hold the wait loop of the next save.
                if (SaveFile != null) { SaveFile.Close(); }
                return false;   //failed
            }
        }

        //sets Settings based on the serialized data
        public virtual object GetSettings()
        {
            // BaseSettings checks File.Exists before calling this. Only errors raised during
            // deserialization are turned into a null result.
            Stream SettingsFile = File.Open(FilePath, FileMode.Open);
            BinaryFormatter Bin = new BinaryFormatter();
            // The binder limits which types the stream may create. An unknown name throws
            // SerializationException, which the catch below turns into null.
            Bin.Binder = new AppTypesBinder(GetType().Assembly);

            try { BaseData = Bin.Deserialize(SettingsFile); SettingsFile.Close(); }
            catch (Exception)
            {
                SettingsFile.Close();
                return null; //File is corrupted.
            }

            return BaseData;
        }

        //only allow the app's own types when reading old data
        private class AppTypesBinder : SerializationBinder
        {
            private Assembly AllowedAssembly;

            public AppTypesBinder(Assembly AllowedAssembly) { this.AllowedAssembly = AllowedAssembly; }

            /// <summary>
            /// The assembly name from the stream is ignored. The type name is looked up only in
            /// AllowedAssembly, which GetSettings passes as the assembly of the runtime settings
            /// class.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type Found = AllowedAssembly.GetType(typeName);
                // Throwing, rather than returning null, makes the whole deserialization fail, so
                // GetSettings reports the file as unreadable.
                if (Found == null) { throw new SerializationException(typeName); }
                return Found;
            }
        }
    }

    /// <summary>
    /// Old settings record plus the one-time migration into StorageXml; Data stays null when no
    /// Storage.bin exists.
    /// </summary>
    public class Storage : SettingsBaseOld
    {
        /// <summary>
        /// Written through GetObjectData and read back through the SerializationInfo constructor,
        /// so each key string must be the same in both. Some keys differ from the member name:
        /// IgnorePGNFiltering is stored as IgnoreFiltering, and EventLogCreateTime as
        /// LastEventLogWriteTime.
        /// </summary>
        [Serializable]
        public class DataStructure : ISerializable
        {
            private bool _Metric;
            /// <summary>
            /// Setting Metric also sets Truck.IsMetric, including when the value is read from the
            /// file, so loading settings changes the units in use at once.
            /// </summary>
            public bool Metric
            {
                get { return _Metric; }
                set
                {
                    _Metric = value;
                    Truck.IsMetric = _Metric;
                }
            }

            public bool UseBLE = false;
            public bool UseBT21 = false;
            public SleepModes SleepMode = SleepModes.NoSleep;
            public byte LedBrightness = 100;
            public string EmailAddress = "";    //holds the person logged into the web interface

            public bool EmailAddressValidated = false;
            public string UserName = "";    //user name
            public string Password = "";   //password

            public bool ConnectToLast = false;
            public string LastConnectedId = "";

            private byte _DiscoveryTimeout = 30;
            /// <summary>
            /// Reads 30 whenever the stored value is 0, so a zero from a file or a setter never
            /// reaches a caller, although the backing field itself still holds 0.
            /// </summary>
            public byte DiscoveryTimeout
            {
                get
                {
                    if (_DiscoveryTimeout == 0) return 30;   //never let this be 0 
                    else return _DiscoveryTimeout;
                }
                set
                {
                    _DiscoveryTimeout = value;
                }
            }
            public bool UseInsecureConnection = false;
            public bool ForceUnPair = false;
            public bool IgnoreDEF = false;

            /// <summary>
            /// Packs two shared static flags into one byte: bit 0 is J1587.IgnoreJ1708 and bit 1 is
            /// CANData.IgnoreCAN. It holds no data of its own, so reading it reports the current
            /// static state. Example: setting 2 clears IgnoreJ1708 and sets IgnoreCAN, and if CAN
            /// was not ignored before, IgnoreDEF becomes true.
            /// </summary>
            public byte IgnoreDataBus
            {
                get { return (byte)(((byte)Helper.Bool2CAN(CANData.IgnoreCAN) << 1) + (byte)Helper.Bool2CAN(J1587.IgnoreJ1708)); }
                set
                {
                    bool IgnoredCAN = CANData.IgnoreCAN;

                    J1587.IgnoreJ1708 = ((value & 1) > 0);
                    CANData.IgnoreCAN = ((value & 2) > 0);

                    // IgnoreDEF follows the CAN flag only when that flag actually changes; writing
                    // the same value again leaves the IgnoreDEF choice alone.
                    if (IgnoredCAN != CANData.IgnoreCAN)
                    {
                        if (CANData.IgnoreCAN) { IgnoreDEF = true; }
                        else { IgnoreDEF = false; }
                    }
                }
            }

            public bool IgnorePGNFiltering = false;
            public bool IgnoreAutoCommRetrys = false;
            public bool IgnoreAutoUseInsecureConnection = false;

            private bool _SetPerformance = false;
            public bool SetPerformance { get { return _SetPerformance; } set { _SetPerformance = value; } }

            public bool IsHeartbeatOn = true;
            /// <summary>
            /// Inverse view of IsHeartbeatOn; only IsHeartbeatOn is serialized.
            /// </summary>
            public bool IsHeartbeatOff { get { return !IsHeartbeatOn; } set { IsHeartbeatOn = !value; } }
            public byte HeartbeatTimeout = 5;
            public byte BackgroundHeartbeatTimeout = 15;
            /// <summary>
            /// Returns the background value while AppBase.IsBackground is set, so the timeout in
            /// use changes as the app moves between foreground and background.
            /// </summary>
            public byte GetHeartbeatTimeout
            {
                get
                {
                    if (AppBase.IsBackground) { return BackgroundHeartbeatTimeout; }
                    else { return HeartbeatTimeout; }
                }
            }
            public ushort MinInterval = 0; //ms
            public bool IsNotificationsOn = false;
            public byte MaxCommRetrys = 0;    //max number of comm trys when connecting to the adapter
            public ushort MaxCommBuffer = 100; //max bytes that can exist in the radio rx buffer
            public ushort MaxReplyBuffer = 0;
            public ushort MaxJ1708Buffer = 0;
            public float J1708IdleTime = 0; //seconds
            public bool SniffPGNs = false;  //open up the modules
            public bool IsAutoSendEventLog = false;
            public byte J1939Source = 43;
            public byte J1708MID = 180;
            public bool Force500kBus = false;
            public bool IgnoreJ1587Filtering = false;
            public ushort EmailTimeout = 10;
            public bool J1708KeepPortOpen = true;
            public ControlsBase.Themes Theme = ControlsBase.Themes.Default;
            public float OdometerOffset = 0;


            public Languages Language = Languages.English;
            public bool UsesGaseousFuel = false;
            public long EventLogCreateTime = 0;

            public DataStructure() { }

            /// <summary>
            /// Reads the keys one by one inside a single try. The first missing or unconvertible
            /// key stops the reading, and that field and every later one keep their initializer
            /// defaults. A file lacking a key therefore loads only the fields read before it.
            /// </summary>
            public DataStructure(SerializationInfo Info, StreamingContext Context)
            {
                try
                {
                    Metric = (bool)Info.GetValue("Metric", typeof(bool));
                    UseBT21 = (bool)Info.GetValue("UseBT21", typeof(bool));
                    SleepMode = (SleepModes)Info.GetValue("SleepMode", typeof(SleepModes));
                    LedBrightness = (byte)Info.GetValue("LedBrightness", typeof(byte));
                    UsesGaseousFuel = (bool)Info.GetValue("UsesGaseousFuel", typeof(bool));
                    EmailAddress = (string)Info.GetValue("EmailAddress", typeof(string));
                    EmailAddressValidated = (bool)Info.GetValue("EmailAddressValidated", typeof(bool));
                    ConnectToLast = (bool)Info.GetValue("ConnectToLast", typeof(bool));
                    LastConnectedId = (string)Info.GetValue("LastConnectedId", typeof(string));

                    DiscoveryTimeout = (byte)Info.GetValue("DiscoveryTimeout", typeof(byte));
                    UseInsecureConnection = (bool)Info.GetValue("UseInsecureConnection", typeof(bool));
                    ForceUnPair = (bool)Info.GetValue("ForceUnPair", typeof(bool));
                    IgnoreDEF = (bool)Info.GetValue("IgnoreDEF", typeof(bool));
                    // Read after IgnoreDEF, so when the stored bus flags change the CAN flag, the
                    // setter overwrites the IgnoreDEF value just loaded.
                    IgnoreDataBus = (byte)Info.GetValue("IgnoreDataBus", typeof(byte));
                    IgnorePGNFiltering = (bool)Info.GetValue("IgnoreFiltering", typeof(bool));
                    IgnoreAutoCommRetrys = (bool)Info.GetValue("IgnoreAutoCommRetrys", typeof(bool));
                    IgnoreAutoUseInsecureConnection = (bool)Info.GetValue("IgnoreAutoUseInsecureConnection", typeof(bool));
                    SetPerformance = (bool)Info.GetValue("SetPerformance", typeof(bool));

                    Language = (Languages)Info.GetValue("Language", typeof(Languages));
                    IsHeartbeatOn = (bool)Info.GetValue("IsHeartbeatOn", typeof(bool));
                    HeartbeatTimeout = (byte)Info.GetValue("HeartbeatTimeout", typeof(byte));
                    BackgroundHeartbeatTimeout = (byte)Info.GetValue("BackgroundHeartbeatTimeout", typeof(byte));
                    MinInterval = (ushort)Info.GetValue("MinInterval", typeof(ushort));
                    IsNotificationsOn = (bool)Info.GetValue("IsNotificationsOn", typeof(bool));

                    J1939Source = (byte)Info.GetValue("J1939Source", typeof(byte));
                    J1708MID = (byte)Info.GetValue("J1708MID", typeof(byte));
                    SniffPGNs = (bool)Info.GetValue("SniffPGNs", typeof(bool));
                    MaxCommRetrys = (byte)Info.GetValue("MaxCommRetrys", typeof(byte));
                    MaxCommBuffer = (ushort)Info.GetValue("MaxCommBuffer", typeof(ushort));
                    MaxReplyBuffer = (ushort)Info.GetValue("MaxReplyBuffer", typeof(ushort));
                    MaxJ1708Buffer = (ushort)Info.GetValue("MaxJ1708Buffer", typeof(ushort));
                    J1708IdleTime = (float)Info.GetValue("J1708IdleTime", typeof(float));

                    EventLogCreateTime = (long)Info.GetValue("LastEventLogWriteTime", typeof(long));
                    IsAutoSendEventLog = (bool)Info.GetValue("IsAutoSendEventLog", typeof(bool));
                    Force500kBus = (bool)Info.GetValue("Force500kBus", typeof(bool));
                    IgnoreJ1587Filtering = (bool)Info.GetValue("IgnoreJ1587Filtering", typeof(bool));

                     UserName = (string)Info.GetValue("UserName", typeof(string));
                    Password = (string)Info.GetValue("Password", typeof(string));

                    UseBLE = (bool)Info.GetValue("UseBLE", typeof(bool));

                    EmailTimeout = (ushort)Info.GetValue("EmailTimeout", typeof(ushort));
                    J1708KeepPortOpen = (bool)Info.GetValue("J1708KeepPortOpen", typeof(bool));
                    Theme = (ControlsBase.Themes)Info.GetValue("Theme", typeof(ControlsBase.Themes));
                    OdometerOffset = (float)Info.GetValue("OdometerOffset", typeof(float));
                }
                catch { }
            }

            /// <summary>
            /// The reader looks keys up by name, so the order of these calls does not matter; only
            /// the names must match the constructor above.
            /// </summary>
            public void GetObjectData(SerializationInfo Info, StreamingContext Context)
            {
                Info.AddValue("Metric", Metric);
                Info.AddValue("UseBLE", UseBLE);
                Info.AddValue("UseBT21", UseBT21);
                Info.AddValue("SleepMode", SleepMode);
                Info.AddValue("LedBrightness", LedBrightness);
                Info.AddValue("EmailAddress", EmailAddress);
                Info.AddValue("EmailAddressValidated", EmailAddressValidated);
                Info.AddValue("ConnectToLast", ConnectToLast);
                Info.AddValue("LastConnectedId", LastConnectedId);
                Info.AddValue("ForceUnPair", ForceUnPair);
                Info.AddValue("DiscoveryTimeout", DiscoveryTimeout);
                Info.AddValue("UseInsecureConnection", UseInsecureConnection);

                Info.AddValue("IgnoreAutoCommRetrys", IgnoreAutoCommRetrys);
                Info.AddValue("IgnoreAutoUseInsecureConnection", IgnoreAutoUseInsecureConnection);
                Info.AddValue("HeartbeatTimeout", HeartbeatTimeout);
                Info.AddValue("BackgroundHeartbeatTimeout", BackgroundHeartbeatTimeout);
                Info.AddValue("MinInterval", MinInterval);
                Info.AddValue("MaxReplyBuffer", MaxReplyBuffer);
                Info.AddValue("MaxJ1708Buffer", MaxJ1708Buffer);
                Info.AddValue("J1708IdleTime", J1708IdleTime);

                // Stored as the packed byte, so it records the static CAN and J1708 flags as they
                // are at save time.
                Info.AddValue("IgnoreDataBus", IgnoreDataBus);
                Info.AddValue("IgnoreDEF", IgnoreDEF);
                Info.AddValue("SetPerformance", SetPerformance);
                Info.AddValue("MaxCommBuffer", MaxCommBuffer);
                Info.AddValue("MaxCommRetrys", MaxCommRetrys);
                Info.AddValue("SniffPGNs", SniffPGNs);
                Info.AddValue("IsHeartbeatOn", IsHeartbeatOn);

                Info.AddValue("IsNotificationsOn", IsNotificationsOn);
                Info.AddValue("IgnoreFiltering", IgnorePGNFiltering);
                Info.AddValue("Language", Language);
                Info.AddValue("UsesGaseousFuel", UsesGaseousFuel);

                Info.AddValue("J1939Source", J1939Source);
                Info.AddValue("J1708MID", J1708MID);

                Info.AddValue("LastEventLogWriteTime", EventLogCreateTime);
                Info.AddValue("IsAutoSendEventLog", IsAutoSendEventLog);
                Info.AddValue("Force500kBus", Force500kBus);
                Info.AddValue("IgnoreJ1587Filtering", IgnoreJ1587Filtering);

                Info.AddValue("UserName", UserName);
                Info.AddValue("Password", Password);
                
                Info.AddValue("EmailTimeout", EmailTimeout);
                Info.AddValue("J1708KeepPortOpen", J1708KeepPortOpen);
                Info.AddValue("Theme", Theme);
                Info.AddValue("OdometerOffset", OdometerOffset);
            }
        }

        public string FilePath = "";
        public DataStructure Data;

        /// <summary>
        /// Runs the migration: load Storage.bin, copy it into AppData.Storage, then delete it. When
        /// the file is absent, nothing is loaded and AppData.Storage is left as it was.
        /// </summary>
        public Storage(string RootPath)
        {
            FilePath = Path.Combine(RootPath, "Storage.bin");

            //only do this if there is already data
            if (File.Exists(FilePath))
            {
                // The file exists here, so BaseSettings returns either the stored values or, if
                // they cannot be read, defaults. It also rewrites the file before the delete
                // below.
                Data = (DataStructure)BaseSettings(new DataStructure(), FilePath);

                ConvertSettings(Data);
                // Reached only after ConvertSettings has saved the XML copy; if conversion throws,
                // Storage.bin stays on disk.
                File.Delete(FilePath);  //delete this so we won't get tempted to use it again
            }
        }

        /// <summary>
        /// Defaults for a new or unreadable file, ending at the same values as the DataStructure
        /// field initializers. Setting Metric and IgnoreDataBus also resets Truck.IsMetric and both
        /// shared bus flags as side effects.
        /// </summary>
        public override void InitializeSettings(object SettingsData)
        {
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
            Data.IgnoreDataBus = 0;
            Data.IgnorePGNFiltering = false;
            Data.IgnoreAutoCommRetrys = false;
            Data.IgnoreAutoUseInsecureConnection = false;
            Data.SetPerformance = false;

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
            Data.J1708IdleTime = 0;

            Data.EventLogCreateTime = 0;
            Data.IsAutoSendEventLog = false;
            Data.J1939Source = 43;
            Data.J1708MID = 180;
            Data.Force500kBus = false;
            Data.IgnoreJ1587Filtering = false;
            Data.EmailTimeout = 10;
            Data.J1708KeepPortOpen = true;
            Data.Theme = ControlsBase.Themes.Default;
            Data.OdometerOffset = 0;
        }

        /// <summary>
        /// Builds a new StorageXml on AppData.AppPath, replacing any existing AppData.Storage. It
        /// then copies each old field onto the new Data and saves it; the copied values overwrite
        /// whatever the new object's Data held.
        /// </summary>
        private void ConvertSettings(DataStructure SettingsData)    //Convert old settings to new ones
        {
            AppData.Storage = new StorageXml(AppData.AppPath);

            DataStructure OldSettings = SettingsData;
            StorageXml.DataStructure NewSettings = AppData.Storage.Data;

            //Convert old settings before deletion
            NewSettings.Metric = OldSettings.Metric;
            NewSettings.UseBT21 = OldSettings.UseBT21;
            NewSettings.SleepMode = OldSettings.SleepMode;
            NewSettings.LedBrightness = OldSettings.LedBrightness;
            NewSettings.UsesGaseousFuel = OldSettings.UsesGaseousFuel;
            NewSettings.EmailAddress = OldSettings.EmailAddress;
            NewSettings.EmailAddressValidated = OldSettings.EmailAddressValidated;
            NewSettings.UserName = OldSettings.UserName;
            NewSettings.Password = OldSettings.Password;

            NewSettings.ConnectToLast = OldSettings.ConnectToLast;
            NewSettings.LastConnectedId = OldSettings.LastConnectedId;
            // Goes through the getter, so a stored 0 arrives in the XML settings as 30.
            NewSettings.DiscoveryTimeout = OldSettings.DiscoveryTimeout;
            NewSettings.UseInsecureConnection = OldSettings.UseInsecureConnection;
            NewSettings.ForceUnPair = OldSettings.ForceUnPair;
            NewSettings.IgnoreDEF = OldSettings.IgnoreDEF;
            // The packed byte is read from the shared static flags, which loading the old file has
            // just set, so this carries over the loaded bus state.
            NewSettings.IgnoreDataBus = OldSettings.IgnoreDataBus;
            NewSettings.IgnorePGNFiltering = OldSettings.IgnorePGNFiltering;
            NewSettings.IgnoreAutoCommRetrys = OldSettings.IgnoreAutoCommRetrys;
            NewSettings.IgnoreAutoUseInsecureConnection = OldSettings.IgnoreAutoUseInsecureConnection;
            // SetPerformance maps onto PerformanceMode in the XML settings.
            NewSettings.PerformanceMode = OldSettings.SetPerformance;

            NewSettings.Language = OldSettings.Language;
            NewSettings.IsHeartbeatOn = OldSettings.IsHeartbeatOn;
            NewSettings.HeartbeatTimeout = OldSettings.HeartbeatTimeout;
            NewSettings.BackgroundHeartbeatTimeout = OldSettings.BackgroundHeartbeatTimeout;
            NewSettings.MinInterval = OldSettings.MinInterval;
            NewSettings.IsNotificationsOn = OldSettings.IsNotificationsOn;

            NewSettings.J1939Source = OldSettings.J1939Source;
            NewSettings.J1708MID = OldSettings.J1708MID;
            NewSettings.SniffPGNs = OldSettings.SniffPGNs;
            NewSettings.MaxCommRetrys = OldSettings.MaxCommRetrys;
            NewSettings.MaxCommBuffer = OldSettings.MaxCommBuffer;
            NewSettings.MaxReplyBuffer = OldSettings.MaxReplyBuffer;
            NewSettings.MaxJ1708Buffer = OldSettings.MaxJ1708Buffer;
            NewSettings.J1708IdleTime = OldSettings.J1708IdleTime;

            NewSettings.EventLogCreateTime = OldSettings.EventLogCreateTime;
            NewSettings.IsAutoSendEventLog = OldSettings.IsAutoSendEventLog;
            NewSettings.J1939Source = OldSettings.J1939Source;
            NewSettings.J1708MID = OldSettings.J1708MID;
            NewSettings.Force500kBus = OldSettings.Force500kBus;
            NewSettings.IgnoreJ1587Filtering = OldSettings.IgnoreJ1587Filtering;
            NewSettings.EmailTimeout = OldSettings.EmailTimeout;
            NewSettings.J1708KeepPortOpen = OldSettings.J1708KeepPortOpen;
            NewSettings.Theme = OldSettings.Theme;
            NewSettings.OdometerOffset = OldSettings.OdometerOffset;

            // Writes the converted settings; the Storage constructor deletes Storage.bin only
            // after this returns.
            AppData.Storage.Save();     //initial serialization
        }
    }
}
