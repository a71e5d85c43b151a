/*
 * Integration tests for the app's services, run against one launched app instance and local
 * servers standing in for the outside services. The constructor runs before every test. It starts
 * the places and web servers once per process and starts the app through the launcher when there
 * is no live host or another class has replaced AppData.Storage. It then resets the mail, URL and
 * unit settings and the GPS fix, because several tests change them. Tests call the service classes
 * directly, feed truck totals through SetTotals, and check the results in mail files (via
 * ReceivedMail), log files on disk, or the records the web server keeps.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using FennoVan;
using Xunit;

namespace FennoVan.Tests
{
    /// <summary>
    /// The services the pages call: e-mail (local aiosmtpd on 127.0.0.1:2525, started by .ci/run,
    /// keeping mail in /tmp/fennovan-mail), dealer search (places stand-in on 18081), the IFTA log,
    /// saved trips, data log files and the vendor's web server (stand-in on 18080).
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// ReceivedMail looks in the "new" subfolder of this folder, where each file holds one
        /// whole message with its headers.
        /// </summary>
        const string MailDir = "/tmp/fennovan-mail";
        /// <summary>
        /// These match the --gps option given at start. The air distances and the search radius the
        /// dealer tests check are measured from here.
        /// </summary>
        const double Fargo_Lat = 46.8772, Fargo_Lng = -96.7898;
        /// <summary>
        /// These are static because xUnit builds a new instance of the class for each test, and the
        /// app and the servers must outlive them.
        /// </summary>
        static Launcher.Host Host;
        static StorageXml Storage;
        static Stubs.Servers.PlacesServer Places;
        static Stubs.Servers.WebServer WebServer;

        public ServicesTests()
        {
            // Places is null only at the first construction in this process. Both servers start
            // together, so this one check covers WebServer too.
            if (Places == null)
            {
                // The ports match PlacesURL and WebURL, which are set below on every construction.
                Places = new Stubs.Servers.PlacesServer(18081);
                Places.Start();
                WebServer = new Stubs.Servers.WebServer(18080);
                WebServer.Start();
            }
            // The app started here (again, if another test started it since), with an adapter that
            // reports only engine speed and road speed, so the totals the tests set stay put.
            if (Host == null || Host.Ended || AppData.Storage != Storage)
            {
                // A new unique folder, so a restart never reads storage left by an earlier start.
                string Dir = Path.Combine(Path.GetTempPath(), "fennovan-services-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Dir);
                string Vehicle = Path.Combine(Dir, "vehicle.txt");
                // The data log test waits for these frames to show as 1200 rpm and a nonzero
                // speed.
                File.WriteAllText(Vehicle, "serial 07 56 FA 9D A1\nfirmware 3.8\nhardware 3.1\ncan 1\nj1708 0\n" +
                    "pgn F004 0 FF 7D 8C 80 25 FF FF FF\npgn FEF1 0 F3 00 64 00 00 FF FF FF\n");
                // Home connects at first start only with a validated e-mail address.
                Host = Launcher.Host.Start("--storage", Dir, "--vehicle", Vehicle, "--gps", "46.8772,-96.7898",
                    "--set", "EmailAddress=driver@fleet.example", "--set", "EmailAddressValidated=true",
                    "--set", "EmailServer=127.0.0.1", "--set", "EmailPort=2525", "--set", "EmailSsl=false");
                ILanguage English = new ILanguage();
                // If the EULA page does not appear within 10 s, the taps are skipped and setup
                // goes on.
                if (Host.WaitFor(English.EULA_Agree, 10))
                {
                    Host.Command("tap " + English.EULA_Agree);
                    Host.Command("tap " + English.EULA_Accept);
                }
                // Home's first-start notices (time zone) are answered.
                if (Host.WaitFor("! Alert", 10))
                    for (int i = 0; i < 5 && Host.Screen().Contains("! Alert"); i++)
                        Host.Command("answer OK");
                // Gives Home up to 20 s to set up its alert and its adapter link; the test fails
                // otherwise.
                Assert.True(SpinWait.SpinUntil(() => AppBase.Alert != null && HomeBase.CommMessaging != null, 20000));
                // Remembered so that a later construction can tell whether another test class has
                // replaced AppData.Storage, which forces a restart.
                Storage = AppData.Storage;
            }
            // Reset for every test: tests point the port at 2599, the places URL at a closed port,
            // and clear the address or its validation.
            AppData.Storage.Data.EmailServer = "127.0.0.1";
            AppData.Storage.Data.EmailPort = 2525;
            AppData.Storage.Data.EmailSsl = false;
            AppData.Storage.Data.EmailTimeout = 10;
            AppData.Storage.Data.EmailAddress = "driver@fleet.example";
            AppData.Storage.Data.EmailAddressValidated = true;
            AppData.Storage.Data.WebURL = "http://127.0.0.1:18080/";
            AppData.Storage.Data.PlacesURL = "http://127.0.0.1:18081/";
            AppData.Storage.Data.Metric = false;
            // The registration test turns web mail on; this puts SendMail back on SMTP.
            AppBase.UseWebEmail = false;
            Email.Initialize();
            GPSData.Latitude = Fargo_Lat;
            GPSData.Longitude = Fargo_Lng;
        }

        // The message the mail server kept whose subject is Subject, or null.
        static string ReceivedMail(string Subject)
        {
            string Found = null;
            // Polls up to 10 s and gives null on timeout. The folder may not exist until the first
            // message arrives. A whole header line is compared (the CR trimmed), so a subject that
            // is only a prefix of another does not match.
            SpinWait.SpinUntil(() =>
            {
                string New = Path.Combine(MailDir, "new");
                Found = Directory.Exists(New) ? Directory.GetFiles(New).Select(File.ReadAllText).FirstOrDefault(m => m.Split('\n').Any(l => l.TrimEnd('\r') == "Subject: " + Subject)) : null;
                return Found != null;
            }, 10000);
            return Found;
        }

        // Truck totals as the adapter would report them: metres, litres and hours.
        static void SetTotals(float Meters, float Liters, float IdleLiters, float Hours, float IdleHours)
        {
            J1939.Data.HiResOdometer = Meters;
            J1939.Data.HiResFuelUsed = Liters;
            J1939.Data.IdleFuelUsed = IdleLiters;
            J1939.Data.TotalHours = Hours;
            J1939.Data.IdleHours = IdleHours;
        }

        [Fact]
        public void LogFileIsEmailedWithItsAttachment()
        {
            DataLogging.Initialize();
            string Name = "mail-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string Csv = "RPM,Speed\r\n1200,55\r\n";
            Directory.CreateDirectory(Path.Combine(AppData.AppPath, DataLogging.FolderName));
            // Written straight into the logging folder with the app's own extension, so
            // EmailLogFile finds it by its bare name.
            File.WriteAllText(Path.Combine(AppData.AppPath, DataLogging.FolderName, Name + DataLogging.FileExt), Csv);
            App.Settings.Data.DeleteLoggingFile = false;

            Assert.True(DataLogging.EmailLogFile(Name));

            // The subject is the language's log-mail subject, a space, and the file name.
            string Mail = ReceivedMail(Language.Base.Logging_EmailSubject + " " + Name);
            Assert.NotNull(Mail);
            Assert.Contains("To: driver@fleet.example", Mail);
            Assert.Contains(Language.Base.Logging_EmailBody, Mail);
            Assert.Contains("name=" + Name + DataLogging.FileExt, Mail);
            // The CSV is short enough that its base64 text fits on one line of the message, so it
            // appears unbroken.
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Csv)), Mail);
        }

        [Fact]
        public void ValidationMessageNamesWhatIsWrongWithTheStoredAddress()
        {
            AppData.Storage.Data.EmailAddress = "";
            // An empty address gets the enter-address message before any format check.
            Assert.Equal(Language.Base.Alert_EnterEmailAddress, Email.GetValidationMessage());
            // Three bad forms: no @ at all, no dot in the domain, and nothing after the last dot.
            foreach (string Bad in new[] { "driver at fleet.example", "driver@fleet", "driver@fleet." })
            {
                AppData.Storage.Data.EmailAddress = Bad;
                Assert.Equal(Language.Base.Settings_EmailAddressError, Email.GetValidationMessage());
            }
            AppData.Storage.Data.EmailAddress = "driver@fleet.example";
            AppData.Storage.Data.EmailAddressValidated = false;
            // A well-formed address that is not validated gets a third message; only when both
            // checks pass is the message empty.
            Assert.Equal(Language.Base.Alert_ValidateEmailAddress, Email.GetValidationMessage());
            AppData.Storage.Data.EmailAddressValidated = true;
            Assert.Equal("", Email.GetValidationMessage());
        }

        [Fact]
        public void FailedSendIsReportedAndHoldsBackLaterBackgroundSends()
        {
            AppData.Storage.Data.EmailPort = 2599;  // nothing listens there
            // A refused connection on a closed local port comes back well inside the 10 s
            // EmailTimeout, so it is told apart from a timeout.
            Email.SendMail("", "driver@fleet.example", "Unreachable", "Body");
            Assert.False(Email.IsSent);
            Assert.False(Email.IsTimedOut);
            Assert.False(Email.IsAvailable);

            // A notification after the failure is not sent until a user send marks mail available.
            AppData.Storage.Data.EmailPort = 2525;
            Email.SendMail("", "driver@fleet.example", "Held back", "Body");
            Assert.False(Email.IsSent);
            // Setting IsAvailable by hand plays the part of a user send.
            Email.IsAvailable = true;
            // A fresh subject, so ReceivedMail cannot match a message left in the folder by an
            // earlier run.
            string Subject = "Sent again " + Guid.NewGuid().ToString("N");
            Email.SendMail("", "driver@fleet.example", Subject, "Body");
            Assert.True(Email.IsSent);
            string Mail = ReceivedMail(Subject);
            // An empty first argument sends to the support address, with the driver's address as
            // Reply-To.
            Assert.Contains("To: " + Const.AppSupportEmail, Mail);
            Assert.Contains("Reply-To: driver@fleet.example", Mail);
        }

        [Fact]
        public void DealersAreFoundWithinTheRadiusInTheDealerOrder()
        {
            // The radius is in miles. Grand Forks, about 70 air miles away, is found at 100 but
            // not at 50.
            App.Settings.Data.DealerSearchRadius = 100;  // miles
            DealerSearch.FindDealers(new[] { "Peterbilt", "Freightliner", null }, true);
            // The results follow the order of the names given (Peterbilt before both
            // Freightliners); the null entry adds none.
            Assert.Equal(new[] { "Peterbilt of Fargo", "Freightliner of Fargo", "Freightliner of Grand Forks" }, DealerSearch.SearchResults.Select(r => r.Name));
            Assert.InRange(DealerSearch.SearchResults[2].AirDistance, 65, 75);

            App.Settings.Data.DealerSearchRadius = 50;
            DealerSearch.FindDealers(new[] { "Freightliner" }, true);
            Assert.Equal(new[] { "Freightliner of Fargo" }, DealerSearch.SearchResults.Select(r => r.Name));
        }

        [Fact]
        public void DealerDetailGivesPhoneWebsiteAndRoadDistance()
        {
            App.Settings.Data.DealerSearchRadius = 100;
            DealerSearch.FindDealers(new[] { "Western Star" }, true);
            DealerSearch.SearchResult Dealer = DealerSearch.SearchResults.Single();
            // Fills PhoneNo and Website on the same object; the website is empty when the service
            // has none.
            DealerSearch.GetDealerDetail(Dealer);
            Assert.Equal("(701) 555-0102", Dealer.PhoneNo);
            Assert.Equal("", Dealer.Website);
            // The road distance is expected to be longer than the straight line.
            Assert.True(DealerSearch.GetDistance(Dealer) > Dealer.AirDistance);

            // No road distance from an unreachable service: 0, and the page shows the air distance.
            AppData.Storage.Data.PlacesURL = "http://127.0.0.1:2599/";
            // Nothing listens on 2599, and GetDistance gives 0 instead of failing. The constructor
            // restores PlacesURL for the next test.
            Assert.Equal(0, DealerSearch.GetDistance(Dealer));
        }

        [Fact]
        public void IftaLogRecordsARowPerStateAndItsTotalsAddUp()
        {
            // The log is deleted first so the file holds only this test's rows.
            IFTALogging.DeleteLogFile();
            IFTALogging.InitializeSettings();
            // The starting totals are 1000 km, 500000 L of fuel and 10000 h.
            SetTotals(1000000, 500000, 20000, 10000, 1000);
            GPSData.Addresses = "Main Ave\nFargo\nND\nUSA";

            IFTALogging.StartLogging();
            Assert.True(IFTALogging.IsLogging);
            SetTotals(1100000, 500040, 20002, 10001.5f, 1000.2f);
            // GetState is called here as a periodic check would call it. The state is unchanged,
            // so no row is added.
            IFTALogging.GetState(null);  // still North Dakota: no row
            GPSData.Addresses = "Main Ave\nMoorhead\nMN\nUSA";
            // The move to MN closes the ND row at 100 km and 40 L.
            IFTALogging.GetState(null);
            SetTotals(1300000, 500120, 20003, 10004, 1000.5f);
            GPSData.Addresses = "Main St\nHudson\nWI\nUSA";
            IFTALogging.GetState(null);
            SetTotals(1350000, 500140, 20004, 10005, 1000.6f);
            // Stopping closes the last (WI) row at the final totals.
            IFTALogging.StopLogging();
            Assert.False(IFTALogging.IsLogging);

            string[] Rows = File.ReadAllLines(Path.Combine(AppData.AppPath, IFTALogging.FolderName, IFTALogging.FileName));
            // The header row is skipped. Column 0 is the state, 4 miles, 5 gallons, 7 hours.
            string[][] Data = Rows.Skip(1).Select(r => r.Split(',')).ToArray();
            Assert.Equal(new[] { "ND", "MN", "WI" }, Data.Select(d => d[0]));
            // Distance (miles) and fuel (gallons) since each state began add up to the truck's totals.
            Assert.Equal(350 * 0.621371, Data.Sum(d => double.Parse(d[4])), 1);
            Assert.Equal(140 * 0.264172, Data.Sum(d => double.Parse(d[5])), 1);
            Assert.Equal(5, Data.Sum(d => double.Parse(d[7])), 1);
        }

        [Fact]
        public void SavedTripLoadsBackAndAShortTripIsDropped()
        {
            App.Settings.Data.TripName = "Fargo run";
            SetTotals(1000000, 500000, 20000, 10000, 1000);
            TripData.StartTrip();
            // This trip covers 80 km and uses 30 L.
            SetTotals(1080000, 500030, 20001, 10001, 1000.1f);
            Assert.True(TripData.EndTrip());
            Assert.Contains("Fargo run" + TripData.FileExt, TripData.GetTrips());

            // Zeroed so the value checked after GetTrip must come from the file.
            App.Settings.Data.TripDistance = 0;
            TripData.GetTrip("Fargo run");
            Assert.Equal(80 * 0.621371, App.Settings.Data.TripDistance, 1);
            Assert.Equal(30 * 0.264172, App.Settings.Data.TripFuelUsed, 1);
            // The odometer at the trip's end: 1080 km ≈ 671.1 mi.
            Assert.Equal(1080 * 0.621371, TripData.TripFileData.Odometer, 1);

            App.Settings.Data.TripName = "Short";
            TripData.StartTrip();
            // The second trip starts at 1080 km and covers only 5 km and 1 L. EndTrip refuses it
            // and no file is written.
            SetTotals(1085000, 500031, 20001, 10001, 1000.1f);
            Assert.False(TripData.EndTrip());
            Assert.DoesNotContain("Short" + TripData.FileExt, TripData.GetTrips());
        }

        [Fact]
        public void DataLogFileGetsARowPerIntervalWithTheChosenValues()
        {
            // One bit per PID. With only RPM and Speed set, each row has three cells, the UTC time
            // first.
            App.Settings.Data.LoggingPIDs = (1UL << (int)DataLogging.PID.RPM) | (1UL << (int)DataLogging.PID.Speed);
            // A half-second interval is what gives the millisecond stamps checked below.
            App.Settings.Data.LoggingInterval = 0.5f;
            App.Settings.Data.UTCDateLogging = true;
            App.Settings.Data.LocalDateLogging = false;
            App.Settings.Data.HomeDateLogging = false;
            App.Settings.Data.TruckInfoLogging = false;
            App.Settings.Data.AutoEmailLogging = false;
            App.Settings.Data.EmailStopLoggingFile = false;
            // The adapter from the vehicle file gets up to 30 s to connect.
            Assert.True(SpinWait.SpinUntil(() => AppBase.IsConnected, 30000), "adapter not connected");

            Assert.True(DataLogging.StartAutoLogging());
            string FilePath = DataLogging.LogFilePath;
            // Rows start at once; the values come when the adapter sends what logging asked for.
            // The file is buffered until logging stops, so it is read after a few intervals more.
            Assert.True(SpinWait.SpinUntil(() => Truck.RPM == 1200 && Truck.Speed > 0, 20000));
            Thread.Sleep(2000);
            DataLogging.StopLogging();
            Assert.False(DataLogging.IsLogging);

            string[] Lines = File.ReadAllText(FilePath).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains(Lines, r => r.Contains(",1200,"));
            Assert.Equal(Language.Base.Logging_DateTimeUtc + "," + Language.Base.Logging_RPM + "," + Language.Base.Logging_Speed, Lines[0]);
            DateTime Last = DateTime.MinValue;
            foreach (string Row in Lines.Skip(1))
            {
                string[] Cells = Row.Split(',');
                Assert.Equal(3, Cells.Length);
                // Sub-second intervals are stamped to the millisecond, one row per tick.
                DateTime Time = DateTime.ParseExact(Cells[0], "M/d/yyyy H:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                Assert.True(Time > Last);
                Last = Time;
                // Rows written before the adapter answers hold -1.
                if (Cells[1] != "-1")
                {
                    Assert.Equal("1200", Cells[1]);
                    // 100 km/h = 62.14 mph, written as "62".
                    Assert.Equal("62", Cells[2]);  // 100 km/h in whole mph
                }
            }
        }

        [Fact]
        public void RegistrationAndWebEmailArePostedToTheWebServer()
        {
            // A beta build ("2.1 Beta 6") has no record version: nothing is posted.
            string Version = AppData.Version;
            int Before = WebServer.Registrations.Count;
            AppData.Version = "2.1 Beta 6";
            // A beta version gives false and posts nothing.
            Assert.False(new Web(Web.Applications.Trucks).Register(true));
            AppData.Version = "2.1";
            try { Assert.True(new Web(Web.Applications.Trucks).Register(true)); }
            finally { AppData.Version = Version; }
            // The server's record may arrive after Register returns, so the count is polled.
            Assert.True(SpinWait.SpinUntil(() => WebServer.Registrations.Count > Before, 10000));
            // Exactly one new record, which shows the beta call posted nothing.
            Assert.Equal(Before + 1, WebServer.Registrations.Count);
            var Registration = WebServer.Registrations.Last();
            Assert.Equal(((int)Web.Applications.Trucks).ToString(), Registration["Application"]);
            Assert.Equal("2.1", Registration["Version"]);
            Assert.Equal("driver@fleet.example", Registration["EmailAddress"]);
            Assert.Equal("Demo User", Registration["VIN"]);

            // With web mail on, SendMail posts to the web server. The constructor turns it off
            // again.
            AppBase.UseWebEmail = true;
            // Here the first argument is the recipient, and it appears as To in the posted record.
            Email.SendMail("fleet@fleet.example", "", "Web mail", "Sent by the web server");
            Assert.True(Email.IsSent);
            var Posted = WebServer.Emails.Last();
            Assert.Equal("fleet@fleet.example", Posted["To"]);
            Assert.Equal("Sent by the web server", Posted["Body"]);
        }
    }
}
