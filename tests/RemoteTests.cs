using System;
using System.IO;
using System.Linq;
using System.Threading;
using FennoVan;
using Xunit;

namespace FennoVan.Tests
{
    /// <summary>
    /// The vendor database (stand-in TDS server started here on 127.0.0.1:14330): registration,
    /// the new-version check and remote diagnostics relayed through it, with the app connected to
    /// the simulated adapter.
    /// </summary>
    public class RemoteTests
    {
        const int SqlPort = 14330;
        const string DBServer = "127.0.0.1,14330";
        /// <summary>
        /// Shared across tests: xUnit builds a new class instance per test, so instance fields
        /// would relaunch the app every time.
        /// </summary>
        static Launcher.Host Host;
        static Stubs.Servers.SqlServer Sql;
        static Stubs.Servers.SqlDatabase Db;
        /// <summary>
        /// A fresh base language gives the English texts that the screen and alerts are matched
        /// against.
        /// </summary>
        static readonly ILanguage English = new ILanguage();

        public RemoteTests()
        {
            // Started once per test run; later tests reuse the server and see the rows earlier
            // tests left in Db.
            if (Sql == null)
            {
                Db = new Stubs.Servers.SqlDatabase();
                Sql = new Stubs.Servers.SqlServer(SqlPort, Db);
                Sql.Start();
            }
            // Relaunched when never started or when the app ended, as Back on Home ends it.
            if (Host == null || Host.Ended)
            {
                string Dir = Path.Combine(Path.GetTempPath(), "fennovan-remote-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Dir);
                string Vehicle = Path.Combine(Dir, "vehicle.txt");
                File.WriteAllText(Vehicle, "serial 00 00 12 34 56\nfirmware 3.8\nhardware 3.1\n");
                Host = Launcher.Host.Start("--storage", Dir, "--vehicle", Vehicle, "--set", "DBServer=" + DBServer, "--set", "DBServerAlt=" + DBServer,
                    "--set", "EmailAddress=driver@fleet.example", "--set", "EmailAddressValidated=true", "--set", "DiscoveryTimeout=2");
                // The EULA shows only for a storage that has not accepted it yet; WaitFor gives
                // false after 10 seconds and the taps are skipped.
                if (Host.WaitFor(English.EULA_Agree, 10))
                {
                    Host.Command("tap " + English.EULA_Agree);
                    Host.Command("tap " + English.EULA_Accept);
                }
                // Registration and remoting key their rows on Adapter.iSerialNumber, so the tests
                // need a live link and a nonzero serial before they run.
                Assert.True(SpinWait.SpinUntil(() => HomeBase.CommMessaging != null && HomeBase.CommMessaging.IsConnected && Adapter.iSerialNumber != 0, 30000));
            }
            // Start-up notices (time zone, e-mail, versions) are answered first.
            for (int i = 0; i < 5 && Host.Screen().Contains("! Alert:"); i++)
            {
                Host.Command("answer OK");
            }
            // Rewritten before every test; SetDBConnectionStrings must follow the writes so the
            // connection strings pick them up.
            AppData.Storage.Data.DBServer = DBServer;
            AppData.Storage.Data.DBServerAlt = DBServer;
            AppData.Storage.Data.EmailAddress = "driver@fleet.example";
            AppBase.SetDBConnectionStrings();
            AppData.Network.IsDBAvailable = true;
        }

        /// <summary>
        /// Each Registration gets an empty folder, so it starts with no stored Registration.xml.
        /// </summary>
        static string NewDir()
        {
            string Dir = Path.Combine(Path.GetTempPath(), "fennovan-reg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            return Dir;
        }

        [Fact]
        public void RegisterUserStoresTheRegistrationAndIsRegisteredThenAnswersTrue()
        {
            // Counted relative to the current total because other tests may already have
            // registered against the shared Db.
            int Before = Db.RegistrationCount;
            Registration First = new Registration(NewDir());
            Assert.True(First.RegisterUser(Web.Applications.Trucks));
            Assert.Equal(Before + 1, Db.RegistrationCount);
            var Stored = Db.Registrations.Last();
            Assert.Equal(Adapter.iSerialNumber, Convert.ToInt64(Stored["SerialNo"]));
            Assert.Equal("driver@fleet.example", Stored["EmailAddress"]);
            Assert.Equal((int)Web.Applications.Trucks, Stored["Application"]);

            // Nothing changed since: no second registration.
            Assert.False(First.RegisterUser(Web.Applications.Trucks));
            Assert.Equal(Before + 1, Db.RegistrationCount);

            // A phone that lost its Registration.xml learns from the server that it is registered.
            string Dir = NewDir();
            // The server already holds this serial and address from the registration above, so
            // this new folder's first call finds it and records IsRegistered.
            new Registration(Dir).RegisterUser(Web.Applications.Trucks);
            Assert.True(new Registration(Dir).DataStorage.Data.IsRegistered);
        }

        [Fact]
        public void GetCurrentVersionsSetsTheNewVersionFlagsAboutReads()
        {
            // No row for the application: true, and the versions stay as they were.
            AppData.CurrentSWVersion[0] = 0;
            AppData.CurrentSWVersion[1] = 0;
            Adapter.CFWVersion[0] = 0;
            Adapter.CFWVersion[1] = 0;
            Assert.True(Helper.GetCurrentVersions(AppData.Applications.FireFighters));
            Assert.False(AppData.IsNewSWVersion);
            Assert.False(Adapter.IsNewFWVersion);

            // One major above the app's and adapter's own versions, so both flags turn on; with
            // SWVersion[0] = 3 the text reads "4.0".
            Db.SetCurrentVersions((byte)AppData.Applications.TrucksV3, (byte)(Adapter.FWVersion[0] + 1), 0, (byte)(AppData.SWVersion[0] + 1), 0);
            Assert.True(Helper.GetCurrentVersions(AppData.Applications.TrucksV3));
            Assert.True(AppData.IsNewSWVersion);
            Assert.True(Adapter.IsNewFWVersion);
            Assert.Equal((AppData.SWVersion[0] + 1) + ".0", AppData.CurrentSoftwareVersion);
        }

        [Fact]
        public void RemotingRelaysAdapterDataAndTheTechniciansCommandAndFailsWithTheServerDown()
        {
            long Serial = Adapter.iSerialNumber;
            Host.Command("tap remote48");
            string Screen = Host.Command("tap Start a Remote");
            Assert.Contains(English.Remoting_Started, Screen);
            Assert.True(Home.IsRemoting);

            // Starting clears the adapter's data; its answer is relayed in the app's frame.
            var Relayed = new System.Collections.Generic.List<byte[]>();
            // Taking data drains it from Db, so frames are collected into Relayed to keep earlier
            // ones checkable; byte 3 of a frame is its PID.
            Func<byte, bool> HasRelayed = Pid =>
            {
                Relayed.AddRange(Db.TakeServerPidData(Serial));
                return Relayed.Any(f => f.Length > 4 && f[3] == Pid);
            };
            Assert.True(SpinWait.SpinUntil(() => HasRelayed((byte)CommData.PIDCommands.ClearData), 10000));
            // Frame header: bytes 0-1 give the big-endian payload length, byte 2 is their XOR, and
            // byte 3 begins the payload. A 6-byte payload is 0x00 0x06 0x06 and 10 bytes in all.
            Assert.All(Relayed, f => Assert.Equal(f[0] ^ f[1], f[2]));
            Assert.All(Relayed, f => Assert.Equal((f[0] << 8) | f[1], f.Length - 4));

            // The technician sets the adapter's J1939 source and J1708 MID; the command reaches
            // CommData, goes on to the adapter, and the adapter's answer is relayed back.
            Db.AddClientCommand(Serial, new byte[] { (byte)CommData.PIDCommands.SetAdapterSource, 49, 128 });
            Assert.True(SpinWait.SpinUntil(() => Adapter.J1939Source == 49 && Adapter.J1708MID == 128, 10000));
            Assert.True(SpinWait.SpinUntil(() => HasRelayed((byte)CommData.PIDCommands.SetAdapterSource), 10000));
            // An empty client queue shows the app took the command off the server.
            Assert.Empty(Db.ClientPidData);

            Screen = Host.Command("tap Stop the Remote");
            Assert.False(Home.IsRemoting);
            Assert.Contains(English.Remoting_Stopped, Screen);

            // With the server down the session does not start (last: the error also drops the
            // adapter link).
            AppData.Storage.Data.DBServer = "127.0.0.1,1";
            AppData.Storage.Data.DBServerAlt = "127.0.0.1,1";
            AppBase.SetDBConnectionStrings();
            Screen = Host.Command("tap Start a Remote");
            Assert.Contains(English.Remoting_Failed, Screen);
            Assert.False(Home.IsRemoting);
            Host.Command("back");
        }
    }
}
