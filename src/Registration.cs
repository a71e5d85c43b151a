/*
 * Registers the app, its phone and the adapter with the vendor database, together with the truck's
 * engine VIN and which components have been identified. It keeps a snapshot of what was last sent
 * in Registration.xml. RegisterUser first checks for a network, an adapter serial number and a
 * call already in progress. It then compares the snapshot with the live Adapter, AppData and Truck
 * values. Only a difference, or no local registration, leads to RegisterUserDB's stored-procedure
 * call. After a successful call the snapshot is refreshed and saved through the nested Storage
 * class, and an email names the first difference that RegisterReason finds.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml.Serialization;

namespace FennoVan
{
    public class Registration
    {
        /// <summary>
        /// Holds the last registered snapshot. It is loaded when the object is built and written
        /// back whenever RegisterUser changes it.
        /// </summary>
        public Storage DataStorage;
        /// <summary>
        /// Set while RegisterUser runs, so a second call made meanwhile returns false at once
        /// instead of registering twice. Every return after the flag is set clears it again.
        /// </summary>
        private bool IsRegisteringUser;

        public Registration(string AppPath)
        {
            DataStorage = new Storage(AppPath);
            GetData();
        }

        public void GetData()
        {
            DataStorage.Get();
        }

        public void SaveData()
        {
            DataStorage.Save();
        }

        /// <summary>
        /// Registers with the real truck details, never as a demo user.
        /// </summary>
        public bool RegisterUser(Web.Applications Application)
        {
            return RegisterUser(Application, false);
        }

        public bool RegisterUser(Web.Applications Application, bool IsDemoUser)
        {
            // Without a network the database cannot be reached, so nothing is attempted and the
            // snapshot stays as it is.
            if (!AppData.Network.IsAvailable)
            {
                return false;
            }

            // With no adapter serial number (0), IsRegistered and RegisterUserDB have no key to
            // send, so registration waits.
            if (Adapter.iSerialNumber == 0)
            {
                return false;
            }

            if (IsRegisteringUser)
            {
                return false;
            }

            bool IsSettingsDirty = false;
            IsRegisteringUser = true;
            // A missing local flag is taken from the server. If the database already knows this
            // serial number and email, the flag is set and marked for saving, so the call below is
            // not made only because the file lacks the flag.
            if (!DataStorage.Data.IsRegistered && IsRegistered())
            {
                DataStorage.Data.IsRegistered = true;
                IsSettingsDirty = true;
            }

            // Everything matches when each item is equal, with two tolerances: a stored VIN still
            // matches when the truck now reports "NA", and a component id stored as seen still
            // matches when it is not seen now. A reading that is merely absent on this connection
            // therefore never triggers registration; only a new or different value does. Example:
            // stored "X" and truck "NA" match, but stored "NA" and truck "X" do not.
            if (
                DataStorage.Data.IsRegistered &&
                DataStorage.Data.AppVersion == AppData.Version &&
                DataStorage.Data.DeviceSerialNo == AppData.Device.SerialNo &&
                DataStorage.Data.SerialNumber == Adapter.SerialNumber &&
                DataStorage.Data.FirmwareVersion == Adapter.FirmwareVersion &&
                DataStorage.Data.HardwareVersion == Adapter.HardwareVersion &&
                DataStorage.Data.IgnoreDataBus == Adapter.IgnoreDataBus &&
                (DataStorage.Data.EngineVIN == Truck.EngineVIN || (DataStorage.Data.EngineVIN != "NA" && Truck.EngineVIN == "NA")) &&
                (DataStorage.Data.CabIdExists == Truck.CabBody.IdExists || (DataStorage.Data.CabIdExists && !Truck.CabBody.IdExists)) &&
                (DataStorage.Data.EngineIdExists == Truck.Engine.IdExists || (DataStorage.Data.EngineIdExists && !Truck.Engine.IdExists)) &&
                (DataStorage.Data.BrakesIdExists == Truck.Brakes.IdExists || (DataStorage.Data.BrakesIdExists && !Truck.Brakes.IdExists)) &&
                (DataStorage.Data.TransmissionIdExists == Truck.Transmission.IdExists || (DataStorage.Data.TransmissionIdExists && !Truck.Transmission.IdExists))
                )
            {
                // Nothing is sent and false is returned, but a flag set from the server check
                // above still has to reach the file.
                if (IsSettingsDirty)
                {
                    DataStorage.Save();
                }
                IsRegisteringUser = false;
                return false;
            }
            else if (Truck.EngineVINExists && DataStorage.Data.EngineVIN != Truck.EngineVIN)
            {
                // A different VIN means a different truck, so component ids recorded for the old
                // one must stop counting as seen. Clearing them lets the tolerant checks and the
                // keep-if-present updates start again from the new truck.
                DataStorage.Data.CabIdExists = false;
                DataStorage.Data.EngineIdExists = false;
                DataStorage.Data.BrakesIdExists = false;
                DataStorage.Data.TransmissionIdExists = false;
                IsSettingsDirty = true;
            }

            // On failure the snapshot keeps its old values, apart from any change already marked
            // dirty, so the next call tries again.
            if (RegisterUserDB(Application, IsDemoUser))
            {
                // The reason is worked out before the snapshot is refreshed below. Afterwards the
                // stored and live values would be equal, and it would return nothing useful.
                string Reason = RegisterReason();

                DataStorage.Data.AppVersion = AppData.Version;
                DataStorage.Data.DeviceSerialNo = AppData.Device.SerialNo;
                DataStorage.Data.SerialNumber = Adapter.SerialNumber;
                DataStorage.Data.FirmwareVersion = Adapter.FirmwareVersion;
                DataStorage.Data.HardwareVersion = Adapter.HardwareVersion;
                DataStorage.Data.IgnoreDataBus = Adapter.IgnoreDataBus;
                // The VIN and the component flags are written only when present, so an absent
                // reading never erases an earlier one. The flags can go back to false only through
                // the VIN reset above.
                if (Truck.EngineVINExists)
                {
                    DataStorage.Data.EngineVIN = Truck.EngineVIN;
                }
                if (Truck.CabBody.IdExists)
                {
                    DataStorage.Data.CabIdExists = Truck.CabBody.IdExists;
                }
                if (Truck.Engine.IdExists)
                {
                    DataStorage.Data.EngineIdExists = Truck.Engine.IdExists;
                }
                if (Truck.Brakes.IdExists)
                {
                    DataStorage.Data.BrakesIdExists = Truck.Brakes.IdExists;
                }
                if (Truck.Transmission.IdExists)
                {
                    DataStorage.Data.TransmissionIdExists = Truck.Transmission.IdExists;
                }
                DataStorage.Save();

                string RegType = "";
                // IsRegistered is not set on this path. The subject says Update only when the
                // local flag was already true, for example after the server check above.
                if (DataStorage.Data.IsRegistered)
                {
                    RegType = " Update";
                }
                string SendTo = AppData.Storage.Data.EmailAddress;
                string Subject = AppData.Title + " Registration" + RegType;
                string Message = "Reason: " + Reason + "\r\n\r\n" + Helper.GetUserMessage();
                // The mail goes to the user's own stored email address, with the reason and
                // Helper.GetUserMessage() in the body.
                Email.SendMail("", SendTo, Subject, Message);

                IsRegisteringUser = false;
                return true;
            }
            else if (IsSettingsDirty)
            {
                // Registration failed, but a flag taken from the server or the VIN reset still has
                // to be kept.
                DataStorage.Save();
            }

            IsRegisteringUser = false;
            return false;
        }

        /// <summary>
        /// Names the first item whose stored value differs from the live one, as "label - stored,
        /// live", checking in the same order and with the same tolerances as the match in
        /// RegisterUser. Example: stored AppVersion "2.1" and running "2.2" give "App Version -
        /// 2.1, 2.2". Returns "" when no item differs.
        /// </summary>
        private string RegisterReason()
        {
            if (!DataStorage.Data.IsRegistered)
            {
                return "Not Registered";
            }
            else if (DataStorage.Data.AppVersion != AppData.Version)
            {
                return "App Version - " + DataStorage.Data.AppVersion + ", " + AppData.Version;
            }
            else if (DataStorage.Data.DeviceSerialNo != AppData.Device.SerialNo)
            {
                return "Device SerialNo - " + DataStorage.Data.DeviceSerialNo + ", " + AppData.Device.SerialNo;
            }
            else if (DataStorage.Data.SerialNumber != Adapter.SerialNumber)
            {
                return "Serial Number - " + DataStorage.Data.SerialNumber + ", " + Adapter.SerialNumber;
            }
            else if (DataStorage.Data.FirmwareVersion != Adapter.FirmwareVersion)
            {
                return "Firmware Version - " + DataStorage.Data.FirmwareVersion + ", " + Adapter.FirmwareVersion;
            }
            else if (DataStorage.Data.HardwareVersion != Adapter.HardwareVersion)
            {
                return "Hardware Version - " + DataStorage.Data.HardwareVersion + ", " + Adapter.HardwareVersion;
            }
            else if (DataStorage.Data.IgnoreDataBus != Adapter.IgnoreDataBus)
            {
                return "Ignore DataBus - " + DataStorage.Data.IgnoreDataBus + ", " + Adapter.IgnoreDataBus;
            }
            else if (DataStorage.Data.EngineVIN != Truck.EngineVIN && !(DataStorage.Data.EngineVIN != "NA" && Truck.EngineVIN == "NA"))
            {
                return "Engine VIN - " + DataStorage.Data.EngineVIN + ", " + Truck.EngineVIN;
            }
            else if (DataStorage.Data.CabIdExists != Truck.CabBody.IdExists && !(DataStorage.Data.CabIdExists && !Truck.CabBody.IdExists))
            {
                return "Cab Id Exists - " + DataStorage.Data.CabIdExists + ", " + Truck.CabBody.IdExists;
            }
            else if (DataStorage.Data.EngineIdExists != Truck.Engine.IdExists && !(DataStorage.Data.EngineIdExists && !Truck.Engine.IdExists))
            {
                return "Engine Id Exists - " + DataStorage.Data.EngineIdExists + ", " + Truck.Engine.IdExists;
            }
            else if (DataStorage.Data.BrakesIdExists != Truck.Brakes.IdExists && !(DataStorage.Data.BrakesIdExists && !Truck.Brakes.IdExists))
            {
                return "Brakes Id Exists - " + DataStorage.Data.BrakesIdExists + ", " + Truck.Brakes.IdExists;
            }
            else if (DataStorage.Data.TransmissionIdExists != Truck.Transmission.IdExists && !(DataStorage.Data.TransmissionIdExists && !Truck.Transmission.IdExists))
            {
                return "Transmission Id Exists - " + DataStorage.Data.TransmissionIdExists + ", " + Truck.Transmission.IdExists;
            }
            return "";
        }

        /// <summary>
        /// Calls the RegisterUser216 stored procedure with app, phone, owner, adapter and truck
        /// details, and succeeds only when its return value is 0. A demo user sends "Demo User" as
        /// the VIN with empty make, model and serial strings, while the four IdExists flags still
        /// come from the truck. Any exception closes the connection, is reported through
        /// Helper.SendNotification and yields false.
        /// </summary>
        private bool RegisterUserDB(Web.Applications Application, bool IsDemoUser)
        {
            SqlConnection Con = null;
            try
            {
                Con = Helper.OpenDatabase();
                // A null connection means the database could not be opened. It counts as failure
                // and sends no notification.
                if (Con == null)
                {
                    return false;
                }

                string EngineVIN = "";
                string CabMake = "";
                string CabModel = "";
                string CabSerialNo = "";
                string EngineMake = "";
                string EngineModel = "";
                string BrakesMake = "";
                string BrakesModel = "";
                string TransmissionMake = "";
                string TransmissionModel = "";
                if (IsDemoUser)
                {
                    EngineVIN = "Demo User";
                }
                else
                {
                    EngineVIN = Truck.EngineVIN;
                    CabMake = Truck.CabBody.Make;
                    CabModel = Truck.CabBody.Model;
                    CabSerialNo = Truck.CabBody.SerialNo;
                    EngineMake = Truck.Engine.Make;
                    EngineModel = Truck.Engine.Model;
                    BrakesMake = Truck.Brakes.Make;
                    BrakesModel = Truck.Brakes.Model;
                    TransmissionMake = Truck.Transmission.Make;
                    TransmissionModel = Truck.Transmission.Model;
                }

                SqlCommand Com = new SqlCommand("RegisterUser216", Con);
                Com.CommandType = CommandType.StoredProcedure;
                Com.Parameters.Clear();
                // This parameter receives the procedure's RETURN code once ExecuteNonQuery has
                // run; it is read below.
                SqlParameter pReturnValue = Com.Parameters.Add("@ReturnValue", System.Data.SqlDbType.Int);
                pReturnValue.Direction = System.Data.ParameterDirection.ReturnValue;
                Com.Parameters.AddWithValue("@Application", Application);
                // Each version is sent as its first two parts, [0] and [1], in separate
                // parameters.
                Com.Parameters.AddWithValue("@AppVersion1", AppData.SWVersion[0]);
                Com.Parameters.AddWithValue("@AppVersion2", AppData.SWVersion[1]);
                Com.Parameters.AddWithValue("@Name", AppData.Owner.Name);
                Com.Parameters.AddWithValue("@PhoneNo", AppData.Owner.PhoneNo);
                Com.Parameters.AddWithValue("@PhoneMake", AppData.Device.Make);
                Com.Parameters.AddWithValue("@PhoneModel", AppData.Device.Model);
                Com.Parameters.AddWithValue("@PhoneVersion", AppData.Device.Version);
                Com.Parameters.AddWithValue("@EmailAddress", AppData.Storage.Data.EmailAddress);
                Com.Parameters.AddWithValue("@SerialNo", Adapter.iSerialNumber);
                Com.Parameters.AddWithValue("@FirmwareVersion1", Adapter.FWVersion[0]);
                Com.Parameters.AddWithValue("@FirmwareVersion2", Adapter.FWVersion[1]);
                Com.Parameters.AddWithValue("@HardwareVersion1", Adapter.HWVersion[0]);
                Com.Parameters.AddWithValue("@HardwareVersion2", Adapter.HWVersion[1]);
                Com.Parameters.AddWithValue("@IgnoreCAN", CANData.IgnoreCAN);
                Com.Parameters.AddWithValue("@IgnoreJ1708", J1587.IgnoreJ1708);
                Com.Parameters.AddWithValue("@VIN", EngineVIN);
                Com.Parameters.AddWithValue("@TruckIdExists", Truck.CabBody.IdExists);
                Com.Parameters.AddWithValue("@TruckMake", CabMake);
                Com.Parameters.AddWithValue("@TruckModel", CabModel);
                Com.Parameters.AddWithValue("@TruckSerialNo", CabSerialNo);
                Com.Parameters.AddWithValue("@EngineIdExists", Truck.Engine.IdExists);
                Com.Parameters.AddWithValue("@EngineMake", EngineMake);
                Com.Parameters.AddWithValue("@EngineModel", EngineModel);
                Com.Parameters.AddWithValue("@BrakesIdExists", Truck.Brakes.IdExists);
                Com.Parameters.AddWithValue("@BrakesMake", BrakesMake);
                Com.Parameters.AddWithValue("@BrakesModel", BrakesModel);
                Com.Parameters.AddWithValue("@TransmissionIdExists", Truck.Transmission.IdExists);
                Com.Parameters.AddWithValue("@TransmissionMake", TransmissionMake);
                Com.Parameters.AddWithValue("@TransmissionModel", TransmissionModel);
                Com.ExecuteNonQuery();
                int ReturnValue = (int)pReturnValue.Value;
                Com.Dispose();
                Con.Close();
                return (ReturnValue == 0);
            }
            catch (Exception Ex)
            {
                if (Con != null)
                {
                    Con.Close();
                }
                Helper.SendNotification("RegisterUserDB", Ex);
                return false;
            }
        }

        /// <summary>
        /// Asks the IsRegistered stored procedure whether the database already holds this adapter
        /// serial number with the stored email address; any count above 0 means yes. A null or
        /// non-int scalar makes the cast throw, which is reported and counts as not registered,
        /// like any other error.
        /// </summary>
        private bool IsRegistered()
        {
            SqlConnection Con = null;
            try
            {
                Con = Helper.OpenDatabase();
                if (Con == null)
                {
                    return false;
                }

                SqlCommand Com = new SqlCommand("IsRegistered", Con);
                Com.CommandType = CommandType.StoredProcedure;
                Com.Parameters.Clear();
                Com.Parameters.Add("@SerialNo", System.Data.SqlDbType.BigInt).Value = Adapter.iSerialNumber;
                Com.Parameters.Add("@EmailAddress", System.Data.SqlDbType.NVarChar).Value = AppData.Storage.Data.EmailAddress;
                bool IsRegistered = ((int)Com.ExecuteScalar() > 0);
                Com.Dispose();
                Con.Close();
                return IsRegistered;
            }
            catch (Exception Ex)
            {
                if (Con != null)
                {
                    Con.Close();
                }
                Helper.SendNotification("IsRegistered", Ex);
                return false;
            }
        }

        /// <summary>
        /// Persists DataStructure as Registration.xml under the given path through SettingsBase,
        /// with DataSerializer set to that type.
        /// </summary>
        public class Storage : SettingsBase
        {
            public string FilePath = "";
            public DataStructure Data = new DataStructure();

            /// <summary>
            /// When the file is missing and can't be read, the current defaults are written so that
            /// a valid file exists from then on; an existing file is kept.
            /// </summary>
            public Storage(string RootPath)
            {
                FilePath = Path.Combine(RootPath, "Registration.xml");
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

            public void Save()
            {
                // Calls SaveSettings up to six times: once at each count from 5 down to 1,
                // sleeping 10 ms after each failure, then a last try when the count reaches 0,
                // which ends the loop whatever its result. A final failure is not reported.
                for (short RetryCount = 5; !SaveSettings(Data) && RetryCount > 0; RetryCount--) { System.Threading.Thread.Sleep(10); }
            }

            public void Get()
            {
                // Replaces Data with what GetSettings returns. Registration's constructor calls
                // this right after the Storage constructor.
                Data = (DataStructure)GetSettings();
            }

            /// <summary>
            /// The snapshot of the values last registered. RegisterUser compares each field with
            /// its live counterpart, and RegisterReason reports the first that differs.
            /// </summary>
            public class DataStructure
            {
                public bool IsRegistered;
                public string AppVersion = "";
                public string SerialNumber = "";
                public string DeviceSerialNo = "";
                public string FirmwareVersion = "";
                public string HardwareVersion = "";
                /// <summary>
                /// Compared with Adapter.IgnoreDataBus, not with the packed StorageXml property of
                /// the same name.
                /// </summary>
                public byte IgnoreDataBus;
                public string EngineVIN = "";
                public bool CabIdExists;
                public bool EngineIdExists;
                public bool BrakesIdExists;
                public bool TransmissionIdExists;
            }
        }
    }
}
