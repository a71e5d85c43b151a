/*
 * Tests the app's base services against a new temporary folder for each test. The constructor
 * points external storage, the app path and the XML store at that folder and resets the language,
 * so every test starts with no settings files; Dispose deletes the folder. Most tests write
 * settings either through the stores or as raw files, then read them back with new instances and
 * compare the values. Some tests change shared static stubs (network state, Android version,
 * device position, geocoder places) and restore them in finally blocks, because other tests read
 * the same statics.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using FennoVan;
using Xunit;

namespace FennoVan.Tests
{
    /// <summary>
    /// The app's base services: settings files (XML, and the older binary ones migrated once),
    /// language, event log, GPS distance and address, the phone's owner and power state.
    /// </summary>
    public class BaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder.
        /// </summary>
        readonly string Dir;

        public BaseTests()
        {
            // The "N" format gives 32 hex digits with no hyphens, so repeated or parallel runs
            // never share a folder.
            Dir = Path.Combine(Path.GetTempPath(), "fennovan-base-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            // Storage paths are set before the store is built, and AppData.Storage is replaced, so
            // code that reads the static store sees this folder and not a previous test's.
            Android.OS.Environment.ExternalStoragePath = Dir;
            AppData.AppPath = Dir;
            Language.Base = new ILanguage();
            AppData.Storage = new StorageXml(Dir);
        }

        public void Dispose()
        {
            // Errors while deleting are swallowed so that a file still held open does not fail an
            // otherwise passing test.
            try { Directory.Delete(Dir, true); } catch (Exception) { }
        }

        [Fact]
        public void SettingsSavedByAppSettingsXmlAndStorageXmlLoadBack()
        {
            var Settings = new AppSettingsXml(Dir);
            // The folder is empty at this point, so the loaded value can only be the default.
            Assert.Equal(AppSettingsXml.DealerSearchRadiusDefault, Settings.Data.DealerSearchRadius);
            Settings.Data.TripName = "Fargo run";
            Settings.Data.DealerSearchRadius = 50;
            Settings.Save();

            AppData.Storage.Data.EmailAddress = "driver@example.com";
            AppData.Storage.Data.Language = Languages.Spanish;
            AppData.Storage.Save();

            // New instances are built over the same folder so the values must come from the files,
            // not from the objects that saved them.
            Settings = new AppSettingsXml(Dir);
            var Storage = new StorageXml(Dir);
            Assert.Equal("Fargo run", Settings.Data.TripName);
            Assert.Equal(50, Settings.Data.DealerSearchRadius);
            Assert.Equal("driver@example.com", Storage.Data.EmailAddress);
            Assert.Equal(Languages.Spanish, Storage.Data.Language);
            Assert.False(Settings.IsCorrupted || Storage.IsCorrupted);
        }

        [Fact]
        public void TodaysAppSettingsFileLoadsUnchangedAndSavesBack()
        {
            // A file as today's AppSettingsXml writes it, one field of each kind.
            string Order = string.Concat(Enumerable.Repeat("<int>2</int>", DealerSearch.DealerNames.Length - 1));
            // The raw XML uses one field of each kind, written the way the current store writes
            // it. DealerOrder gets one fewer entry than DealerSearch.DealerNames; for example,
            // five names would give four elements, each holding 2.
            File.WriteAllText(Path.Combine(Dir, "AppSettings.xml"), "<?xml version=\"1.0\"?><DataStructure>" +
                "<ShowInfoFaults>false</ShowInfoFaults><TripName>Fargo run</TripName><TripStartDate>638000000000</TripStartDate>" +
                "<TripDistance>123.5</TripDistance><LoggingPIDs>9</LoggingPIDs><DealerOrder>" + Order + "</DealerOrder>" +
                "<DealerSearchRadius>50</DealerSearchRadius><FuelTankType>Dual</FuelTankType><PrimaryFuelCapacity>150</PrimaryFuelCapacity>" +
                "<SecondaryFuelCapacity>150</SecondaryFuelCapacity><CurrentFWVersion>AwU=</CurrentFWVersion><IFTALatitude>46.875</IFTALatitude>" +
                "</DataStructure>");

            var Settings = new AppSettingsXml(Dir);
            var Data = Settings.Data;
            Assert.False(Settings.IsCorrupted);
            Assert.False(Data.ShowInfoFaults);
            Assert.Equal("Fargo run", Data.TripName);
            Assert.Equal(638000000000L, Data.TripStartDate);
            Assert.Equal(123.5f, Data.TripDistance);
            Assert.Equal(9UL, Data.LoggingPIDs);
            Assert.All(Data.DealerOrder, d => Assert.Equal(2, d));
            Assert.Equal(50, Data.DealerSearchRadius);
            Assert.Equal(App.FuelTankTypes.Dual, Data.FuelTankType);
            Assert.Equal((short)150, Data.SecondaryFuelCapacity);
            Assert.Equal(new byte[] { 3, 5 }, Data.CurrentFWVersion);
            Assert.Equal(46.875, Data.IFTALatitude);

            // Every field of AppSettingsXml's own data comes back as it was saved.
            Settings.Save();
            // The data is saved and loaded a second time. Then every public instance field
            // declared on DataStructure itself is compared, using reflection; DeclaredOnly leaves
            // out inherited fields. xUnit compares arrays such as DealerOrder element by element.
            var Again = new AppSettingsXml(Dir).Data;
            foreach (var Field in typeof(AppSettingsXml.DataStructure).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                Assert.Equal(Field.GetValue(Data), Field.GetValue(Again));
        }

        [Fact]
        public void OldBinarySettingsAreMigratedOnceAndDeleted()
        {
            // The legacy files are serialized with BinaryFormatter through WriteBinary, which is
            // the format the old Storage and AppSettings readers load. DealerOrder is sized to
            // MaxDealers.
            WriteBinary("Storage.bin", new Storage.DataStructure { EmailAddress = "old@example.com", SetPerformance = true, J1939Source = 49 });
            WriteBinary("AppSettings.bin", new AppSettings.DataStructure { TripName = "Old trip", DealerOrder = new int[DealerSearch.MaxDealers] });

            // The start-up order: old readers first, then the XML stores read what they wrote.
            App.SettingsOld = new AppSettings(Dir);
            AppData.StorageOld = new Storage(Dir);
            App.Settings = new AppSettingsXml(Dir);
            AppData.Storage = new StorageXml(Dir);

            // Once the XML stores have read the old data, both binary files are expected to be
            // gone.
            Assert.False(File.Exists(Path.Combine(Dir, "Storage.bin")));
            Assert.False(File.Exists(Path.Combine(Dir, "AppSettings.bin")));
            Assert.Equal("old@example.com", AppData.Storage.Data.EmailAddress);
            // The old SetPerformance value is expected to come back under the XML store's
            // PerformanceMode field.
            Assert.True(AppData.Storage.Data.PerformanceMode);
            Assert.Equal(49, AppData.Storage.Data.J1939Source);
            Assert.Equal("Old trip", App.Settings.Data.TripName);

            // Next start: nothing left to migrate, and the XML values stay.
            AppData.Storage.Data.EmailAddress = "new@example.com";
            AppData.Storage.Save();
            // With no .bin file left, the old reader is expected to have null Data, so a second
            // start finds nothing to migrate and the newer XML value stays.
            Assert.Null(new Storage(Dir).Data);
            Assert.Equal("new@example.com", new StorageXml(Dir).Data.EmailAddress);
        }

        [Fact]
        public void DamagedXmlIsReportedThroughIsCorruptedAndResetToDefaults()
        {
            // A valid file is saved first and then overwritten. Storage.xml gets XML that is cut
            // off in the middle of an element, and AppSettings.xml gets text that is not XML at
            // all.
            AppData.Storage.Data.J1939Source = 12;
            AppData.Storage.Save();
            File.WriteAllText(Path.Combine(Dir, "Storage.xml"), "<?xml version=\"1.0\"?><DataStructure><J1939Source>12");
            File.WriteAllText(Path.Combine(Dir, "AppSettings.xml"), "not xml at all");

            var Storage = new StorageXml(Dir);
            var Settings = new AppSettingsXml(Dir);
            Assert.True(Storage.IsCorrupted);
            Assert.True(Settings.IsCorrupted);
            // The expected value is the store's default, not the 12 left in the truncated file.
            Assert.Equal(43, Storage.Data.J1939Source);
            Assert.Equal(AppSettingsXml.DealerSearchRadiusDefault, Settings.Data.DealerSearchRadius);

            // The defaults were written back, so the next load is clean.
            Assert.False(new StorageXml(Dir).IsCorrupted);
            Assert.False(new AppSettingsXml(Dir).IsCorrupted);
        }

        [Fact]
        public void SetLanguageSwitchesToFrenchAndBack()
        {
            AppData.Storage.Data.Language = Languages.French;
            AppBase.SetLanguage();
            Assert.IsType<Language_French>(Language.Base);
            Assert.Equal("Voyage", Language.Base.Home_Trip);

            AppData.Storage.Data.Language = Languages.English;
            AppBase.SetLanguage();
            // The check compares the exact type, so a language subclass left over from the French
            // switch would fail it.
            Assert.Equal(typeof(ILanguage), Language.Base.GetType());
            Assert.Equal("Trip", Language.Base.Home_Trip);
        }

        [Fact]
        public void EventLogWritesEntriesAndDeletesAnOldLogAfter14Days()
        {
            // The network is turned off and auto-send is disabled, so an expired log cannot be
            // sent. The finally block puts connectivity back because the ConnectivityManager stub
            // is static.
            Android.Net.ConnectivityManager.IsNetworkConnected = false;
            AppData.Network = new Network();
            AppData.Storage.Data.IsAutoSendEventLog = false;
            string LogFile = Path.Combine(Dir, "EventLog.txt");
            try
            {
                EventLog.Open();
                Assert.True(File.Exists(LogFile));
                EventLog.Write("Adapter connected");
                EventLog.Write("Adapter lost", EventLog.EntryTypes.Error);
                string Text = File.ReadAllText(LogFile);
                Assert.Contains("Adapter connected", Text);
                Assert.Contains("Adapter lost", Text);

                // 13 days old: kept.
                AppData.Storage.Data.EventLogCreateTime = DateTime.UtcNow.AddDays(-13).Ticks;
                EventLog.Open();
                Assert.Contains("Adapter lost", File.ReadAllText(LogFile));

                // 15 days old: deleted (even though it can't be sent) and started afresh.
                AppData.Storage.Data.EventLogCreateTime = DateTime.UtcNow.AddDays(-15).Ticks;
                EventLog.Open();
                Assert.True(File.Exists(LogFile));
                // After the 15-day case, the log file still exists but is empty.
                Assert.Equal("", File.ReadAllText(LogFile));
                // The store is read from disk again, so this checks that the new creation time was
                // saved as well as set.
                Assert.True(Helper.UtcTimeDiff(new StorageXml(Dir).Data.EventLogCreateTime) < 60000);
            }
            finally
            {
                Android.Net.ConnectivityManager.IsNetworkConnected = true;
            }
        }

        [Fact]
        public void GpsDistanceBetweenTwoPositionsAndNoneWithoutAFix()
        {
            // Vincenty's own test line, Flinders Peak to Buninyong: 54972.271 m on the ellipsoid.
            GPSData.Latitude = -37.95103342;
            GPSData.Longitude = 144.42486789;
            // A precision of 0 rounds both values to whole metres before comparing. The second
            // call checks that the string overload parses the coordinates to the same result.
            Assert.Equal(54972.271, GPS.GetDistance(-37.65282114, 143.92649554), 0);
            Assert.Equal(54972.271, GPS.GetDistance("-37.65282114", "143.92649554"), 0);

            // A position of 0,0 stands for having no fix, so the distance is expected to be 0
            // instead of a real distance.
            GPSData.Latitude = 0;
            GPSData.Longitude = 0;
            Assert.Equal(0, GPS.GetDistance(-37.65282114, 143.92649554));
        }

        [Fact]
        public void GpsPositionIsReverseGeocodedToItsState()
        {
            // The geocoder stub is given one place, and the device is put at that position. The
            // GPS data is cleared so the wait loop can tell when a new address arrives.
            Xamarin.Forms.Maps.Geocoder.ClearPlaces();
            Xamarin.Forms.Maps.Geocoder.AddPlace(46.8772, -96.7898, "1st Ave S\nFargo, ND 58103\nUSA");
            Xamarin.Geolocation.Geolocator.SetDevicePosition(46.8772, -96.7898);
            GPSData.Latitude = 0;
            GPSData.Longitude = 0;
            GPSData.Addresses = "";
            var Gps = new GPS();
            try
            {
                Gps.GetCurrentLocation(GPSBase.WaitInterval);
                // The address is filled in later than the fix, so the loop polls up to 100 times
                // at 50 ms, which is about 5 seconds.
                for (int i = 0; i < 100 && string.IsNullOrEmpty(GPSData.Addresses); i++) Thread.Sleep(50);

                Assert.Equal(46.8772, GPSData.Latitude);
                Assert.Equal("1st Ave S\nFargo, ND 58103\nUSA", GPSData.Addresses);
                Assert.Equal("ND", Gps.ParseState());
                // Given an address string, ParseState uses that instead of GPSData.Addresses; here
                // a Canadian address is expected to give "CN".
                Assert.Equal("CN", Gps.ParseState("100 Queen St W\nToronto, ON M5H 2N2\nCanada"));
            }
            finally
            {
                // The GPS is disposed and the stubs are cleared even if an assert fails, so later
                // tests don't inherit this position.
                Gps.Dispose();
                Xamarin.Geolocation.Geolocator.SetDevicePosition(null);
                Xamarin.Forms.Maps.Geocoder.ClearPlaces();
            }
        }

        [Fact]
        public void OwnerIsReadFromThePhonesProfile()
        {
            // Before owner.txt exists, the email address is expected to be empty, not null.
            Assert.Equal("", new Owner().EmailAddress);

            // The owner file holds Key=Value lines, one per line.
            File.WriteAllLines(Path.Combine(Dir, "owner.txt"), new[] { "Name=Pat Driver", "Email=pat@example.com", "Phone=701-555-0100" });
            var Owner = new Owner();
            Assert.Equal("Pat Driver", Owner.Name);
            Assert.Equal("pat@example.com", Owner.EmailAddress);
            Assert.Equal("701-555-0100", Owner.PhoneNo);
        }

        [Fact]
        public void DeviceFollowsTheBatteryStateAndAndroidVersion()
        {
            DalleLor.DeviceHelper.Context = Android.App.Application.Context;
            var Context = DalleLor.DeviceHelper.Context;
            string Release = Android.OS.Build.VERSION.Release;
            Device Phone = null;
            try
            {
                // A sticky BATTERY_CHANGED broadcast with plugged set to 2 is sent before the
                // Device is built, so the device is expected to read it as powered.
                Context.SendStickyBroadcast(new Android.Content.Intent("android.intent.action.BATTERY_CHANGED").PutExtra("plugged", 2));
                Phone = new Device(DeviceBase.Types.Android);
                Assert.True(Phone.IsPowered);
                Assert.True(Phone.IsBLECompatible);

                Context.SendStickyBroadcast(new Android.Content.Intent("android.intent.action.BATTERY_CHANGED").PutExtra("plugged", 0));
                Assert.False(Phone.IsPowered);

                // After Dispose the receiver is gone and the state no longer follows.
                Phone.Dispose();
                // Plugged set to 1 would mean powered, so a false result shows the receiver was
                // removed by Dispose.
                Context.SendStickyBroadcast(new Android.Content.Intent("android.intent.action.BATTERY_CHANGED").PutExtra("plugged", 1));
                Assert.False(Phone.IsPowered);

                // An Android release of 4.4.2 is expected to rule out BLE for a new Device. The
                // original release is restored in finally.
                Android.OS.Build.VERSION.Release = "4.4.2";
                Assert.False(new Device(DeviceBase.Types.Android).IsBLECompatible);
            }
            finally
            {
                Android.OS.Build.VERSION.Release = Release;
            }
        }

        void WriteBinary(string FileName, object Data)
        {
            using (var Stream = File.Create(Path.Combine(Dir, FileName)))
            {
                new BinaryFormatter().Serialize(Stream, Data);
            }
        }
    }
}
