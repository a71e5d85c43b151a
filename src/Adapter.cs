/*
 * Holds the connected adapter's state in static fields shared by the whole app: version bytes, the
 * five-byte serial number, bus, sleep and LED settings, user-data buffers and flags. Properties
 * turn the version bytes into strings and feature checks, and turn the serial number into a hex
 * string and a build date. CreateSerialNo packs the current UTC time and a build location into
 * SerialNo, and BuildDate unpacks the same decimal layout. Initialize puts the per-connection
 * fields back to their start values, so a new connection starts from defaults.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net.Sockets;

using Xamarin.Forms;

namespace FennoVan
{
  public class Adapter
  {
    // #region Variables
    
    public enum BuildLocations { Internal, QuabeLia, Device, NA };
    /// <summary>
    /// CreateSerialNo takes its own location parameter, which hides this field inside that method.
    /// </summary>
    public static BuildLocations BuildLocation = BuildLocations.Internal;
    /// <summary>
    /// Each version is two bytes, major then minor. IsNewFWVersion compares CFWVersion with
    /// FWVersion, and a zero FWVersion major means no firmware version has been read.
    /// </summary>
    public static byte[] 
      CFWVersion = new byte[2],
      FWVersion = new byte[2],
      HWVersion = new byte[2],
      SerialNo = new byte[5];

    public static MessageIds MessageId = MessageIds.None;
    public static string Message = "";
    public static short BusyWaitTime = 0;

    public static ArrayList SniffData = new ArrayList();
    public static long Memory = 0;

    public static bool
      IsHWVersion_1 = false,   // 0.1 or 0.2 - BlueToothSmartMod files
      IsHWVersion_2 = false,   // 1.1        - Maxim files
      IsHWVersion_3 = false,   // 2.1        - CC2540 files

      IsFWVersion_3_0_Plus = false,
      IsFWVersion_3_3_Plus = false,
      IsFWVersion_3_4_Plus = false,
      IsFWVersion_3_5_Plus = false,
      IsFWVersion_3_6_Plus = false,
      IsFWVersion_3_7_Plus = false,
      IsFWVersion_3_8_Plus = false;

    /// <summary>
    /// Decimal layout of the serial value, from high digits to low: month from 10^10, two day
    /// digits from 10^8, two year digits from 10^6, five seconds digits from 10^1, and the build
    /// location in the last digit.
    /// </summary>
    const long
      MonthFactor = 10000000000L,
      DayFactor = 100000000L,
      YearFactor = 1000000L,
      SecondsFactor = 10L;

    public static DateTime
      Time = Const.DefaultDate;
    
    /// <summary>
    /// Bounds for LedBrightness; the field starts at the maximum and Initialize sets it back there.
    /// </summary>
    public const byte
      LedBrightnessMin = 1,
      LedBrightnessMax = 100;
    public static bool
      Sleep = false,
      WakeUp = false;
    public const byte
      DefaultJ1939Source = 43,
      DefaultJ1708MID = 180;
    /// <summary>
    /// These start at the defaults above, and Initialize sets them back to those defaults.
    /// </summary>
    public static byte
      J1939Source = DefaultJ1939Source,
      J1708MID = DefaultJ1708MID;
    
    public static SleepModes
      SleepMode = SleepModes.NoSleep;
    public static byte
      LedBrightness = LedBrightnessMax;

    public static bool
      IsAppCompatible,
      IsAuthenticated,
      IsHeartbeatOn = false,
      IsNotificationsOn = false,
      PerformanceMode = false;
    public static byte
      HeartbeatTimeout = 0;
    public static ushort
      MaxReplyBuffer = 0,
      PacketTimeout = 0,
      MaxJ1708Buffer = 0;
    public static float
      J1708IdleTime = 0;
    public static ushort
      MinInterval = 0,
      PerformanceInterval = 500;
    public static byte
      IgnoreDataBus = 0;
    public static bool
      J1708KeepPortOpen = false,
      Is500kBus = false,
      IsRebooting = false,
      IsCheckingBLE = false;
    
    public static byte[]
      UserData = new byte[0];
    public static int
      UserDataBlock = 0,
      UserDataLength = 0;
    public const short
      UserBlockSize = 255;
    public const int
      MaxUserDataLength = 131068;

    public static string
      MACAddress = "";
    public static byte
      J1772Settings = 0;

    public static bool
      IsSimulating = false;
    public const string
      IsSimulatingAlert = "App is using the Simulator.";
    // #endregion
    // #region Control Variables
    
    // #endregion
    
    public static string CurrentFirmwareVersion
    {
      get
      {
        // Each byte prints as a decimal number, so {3, 8} gives "3.8".
        return CFWVersion[0] + "." + CFWVersion[1];
      }
    }
    public static string FirmwareVersion
    {
      get
      {
        return FWVersion[0] + "." + FWVersion[1];
      }
    }
    public static string HardwareVersion
    {
      get
      {
        return HWVersion[0] + "." + HWVersion[1];
      }
    }
    public static bool IsNewFWVersion
    {
      get
      {
        // The result is true only when CFWVersion is above FWVersion. Majors are compared first,
        // and minors only when the majors match. CFW 3.8 against FW 3.7 gives true; 3.7 against
        // 3.7 or 3.8 gives false; a zero FW major always gives false.
        bool IsNew = true;             // Assume new version
        
        if (FWVersion[0] == 0)         // No FW version returned
        { 
          IsNew = false;
        }
        else if (CFWVersion[0] > FWVersion[0])
        {
          IsNew = true;
        }
        else if (CFWVersion[0] < FWVersion[0])
        {
          IsNew = false;
        } 
        else if (CFWVersion[1] > FWVersion[1])
        {
          IsNew = true;
        } 
        else
        {
          IsNew = false;               // Firmware is up to date
        }
        return IsNew;
      }
    }
    public static bool IsCompatible
    {
      get
      {
        // Until a firmware version is read the app counts as compatible; after that the 3.0-plus
        // flag decides.
        if (!IsFirmwareRetrieved) return true;
        
        return IsFWVersion_3_0_Plus;
      }
    }
    public static bool IsFirmwareRetrieved
    {
      get
      {
        return FWVersion[0] != 0;
      }
    }
    public static bool IsBLE
    {
      get
      {
        // A hardware major of 3 or higher counts as BLE.
        return HWVersion[0] >= 3;
      }
    }
    public static string SerialNumber
    {
      get
      {
        // Upper-case hex without leading zeros.
        return iSerialNumber.ToString("X");
      }
    }
    public static long iSerialNumber
    {
      get
      {
        // The five serial bytes fill the low end of an eight-byte buffer. On a little-endian
        // platform SerialNo[0] therefore becomes the lowest byte, and the top three bytes stay
        // zero.
        byte[] Number = new byte[8];
        
        System.Array.Copy(Adapter.SerialNo, Number, 5);
        
        return BitConverter.ToInt64(Number, 0);
      }
    }

    public static bool IsValidSerialNo
    {
      get
      {
        // The result is true when the serial decodes to a real build date. A zero value or an
        // undecodable serial gives Const.DefaultDate, and so false.
        if (BuildDate == Const.DefaultDate) return false;
        return true;
      }
    }
    public static void CreateSerialNo(BuildLocations BuildLocation)
    {
      var
        Now = DateTime.UtcNow;

      // Seconds since UTC midnight run from 0 to 86399, so TimeSec times SecondsFactor always
      // stays below YearFactor.
      int TimeSec = (Now.Hour * 60 + Now.Minute) * 60 + Now.Second;
      
      // Example: 15 July 2023 at 01:00:00 from Internal (0) gives 7*10^10 + 15*10^8 + 23*10^6 +
      // 3600*10 + 0 = 71523036000. The largest possible value still fits in five bytes.
      byte[] Value2Bytes = BitConverter.GetBytes((Now.Month * MonthFactor) + (Now.Day * DayFactor) + ((Now.Year - 2000) * YearFactor) + (TimeSec * SecondsFactor) + (short)BuildLocation);
      // On a little-endian platform the reverse gives big-endian order, so bytes 3 to 7 are the
      // low five bytes, most significant first.
      Array.Reverse(Value2Bytes);
      
      Array.Copy(Value2Bytes, 3, Adapter.SerialNo, 0, 5);
    }

    public static DateTime BuildDate
    {
      get
      {
        try
        {
          byte[] Value2Bytes = new byte[8];
          // This undoes CreateSerialNo. The five bytes go back to the low end of a big-endian
          // buffer, and the reverse makes it readable by BitConverter on a little-endian platform.
          System.Array.Copy(SerialNo, 0, Value2Bytes, 3, 5);
          System.Array.Reverse(Value2Bytes);
          
          long LongValue = BitConverter.ToInt64(Value2Bytes, 0);
          
          if (LongValue == 0L) return Const.DefaultDate;
          
          // The decimal fields are peeled off from the top down: 71523036000 gives month 7, then
          // day 15, year 23 and 3600 seconds. Dividing by SecondsFactor drops the build-location
          // digit.
          int Month = (int) (LongValue/MonthFactor);
          long Month2MonthFactor = Month * MonthFactor;
          
          int Day = (int) ((LongValue - Month2MonthFactor) / DayFactor);
          long Day2DayFactor = Day * DayFactor;
          
          int Year = (int) ((LongValue - Month2MonthFactor - Day2DayFactor) / YearFactor);
          long Year2YearFactor = Year*YearFactor;
          
          int Seconds = (int) ((LongValue - Month2MonthFactor - Day2DayFactor - Year2YearFactor) / SecondsFactor);
          
          // An impossible month or day makes the DateTime constructor throw, and the catch turns
          // that into Const.DefaultDate.
          return new DateTime(Year + 2000, Month, Day).AddSeconds(Seconds);
        }
        catch
        {
          return Const.DefaultDate;
        }
      }
    }
    
    // The other version's adapter state. The link kind forwards to AppBase's flags.
    public static string DeviceAddress = "";
    public static bool IsMissingFirmware, IsBluetoothEZBLE, IsBluetoothEZBLEC;
    public static bool IsBluetoothBLE { get { return AppBase.IsUsingBLE; } set { AppBase.IsUsingBLE = value; } }
    public static bool IsBluetoothBT21 { get { return AppBase.IsUsingBT21; } set { AppBase.IsUsingBT21 = value; } }
    /// <summary>
    /// Availability is read live from CANData and J1587, not stored in this class.
    /// </summary>
    public static bool IsCANAvailable { get { return CANData.IsAvailable; } }
    public static bool IsJ1708Available { get { return J1587.IsAvailable; } }
    public static bool IsHWVersion41 { get { return HWVersion[0] == 4 && HWVersion[1] == 1; } }
    /// <summary>
    /// 4.0 and 3.22 give true; 3.21 gives false.
    /// </summary>
    public static bool IsFWVersion_3_22_Plus { get { return FWVersion[0] > 3 || (FWVersion[0] == 3 && FWVersion[1] >= 22); } }

    public static DateTime GetBuildDate()
    {
      return BuildDate;
    }

    public static string CanBusToString()
    {
      // Reads the stored Force500kBus setting, not the Is500kBus field.
      return (AppData.Storage.Data.Force500kBus ? "500K" : "250K") + " CAN Data Bus";
    }

    /// <summary>
    /// The phone's id as the adapter sees it: maker, model and serial number.
    /// </summary>
    public static string CreateDeviceId()
    {
      // With no device the id is an empty string, not an exception.
      if (AppData.Device == null) return "";
      return AppData.Device.Make + "-" + AppData.Device.Model + "-" + AppData.Device.SerialNo;
    }

    public static bool IsBusy
    {
      // Any positive wait time counts as busy; zero or a negative value does not.
      get { return BusyWaitTime > 0; }
    }

    public static void Initialize()
    {
      // New arrays replace the version and serial buffers, so any reference still held to the old
      // arrays keeps the old bytes.
      SerialNo = new byte[5];
      FWVersion = new byte[2];
      HWVersion = new byte[2];

      CFWVersion = new byte[2];
      BuildLocation = BuildLocations.Internal;

      IsHWVersion_1 = false;
      IsHWVersion_2 = false;
      IsHWVersion_3 = false;

      IsFWVersion_3_0_Plus = false;
      IsFWVersion_3_3_Plus = false;
      IsFWVersion_3_4_Plus = false;
      IsFWVersion_3_5_Plus = false;
      IsFWVersion_3_6_Plus = false;
      IsFWVersion_3_7_Plus = false;
      IsFWVersion_3_8_Plus = false;
      
      SleepMode = SleepModes.NoSleep;
      LedBrightness = LedBrightnessMax;

      // Set Message Box variables

      MessageId = MessageIds.None;
      Message = "";
      
      IsAppCompatible = false;
      IsAuthenticated = false;
      
      SleepMode = SleepModes.NoSleep;
      LedBrightness = LedBrightnessMax;
      
      IsHeartbeatOn = false;
      IsNotificationsOn = false;
      HeartbeatTimeout = 0;
      
      MaxReplyBuffer = 0;
      PacketTimeout = 0;
      MaxJ1708Buffer = 0;
      J1708IdleTime = 0;
      MinInterval = 0;
      PerformanceInterval = 500;
      IgnoreDataBus = 0;
      J1708KeepPortOpen = false;
      Is500kBus = false;
      
      MessageId = MessageIds.None;
      Message = "";
      
      BusyWaitTime = 0;
      SniffData = new ArrayList();  // Clear any data in Sniffer Buffer from previous connection
      Memory = 0;
      
      IsRebooting = false;
      IsCheckingBLE = false;

      Time = Const.DefaultDate;
      Sleep = false;
      WakeUp = false;
      
      J1939Source = DefaultJ1939Source;
      J1708MID = DefaultJ1708MID;
      
      // UserData becomes an empty array, and the block counter and length go back to zero.
      UserData = new byte[0];
      UserDataBlock = 0;
      UserDataLength = 0;

      MACAddress = "";
      J1772Settings = 0;

      IsSimulating = false;
    }

    /// <summary>
    /// The adapter gives J1708 data and no CAN data.
    /// </summary>
    public static bool IsJ1708Only { get { return IsJ1708Available && !IsCANAvailable; } }
  }
}
