using System;
using System.IO;
using System.Linq;
using System.Threading;
using FennoVan;
using Launcher;
using Xamarin.Forms;
using Xunit;

// The pages, driven through the launcher's host as a user would: each
// opens from Home with its demo values when no adapter answers, and with the sample vehicle file
// (stubs/vehicle.txt) Drive, Repair, Trip, Faults and Info show the values the app decoded from it.
// The places stand-in for the dealer search listens on 127.0.0.1:18091.
public class PageTests
{
	private static readonly string Storage = Path.Combine(Path.GetTempPath(), "fennovan-pages-" + Environment.ProcessId);
	private static Host Running;
	private static StorageXml RunningStorage;
	private static bool RunningDemo;
	private static Stubs.Servers.PlacesServer Places;

	private static ILanguage Text
	{
		get { return Language.Base; }
	}

	private static string Title(string page)
	{
		return "== " + AppData.Title + " - " + page + " ==";
	}

	// The app on Home, in demo mode (no vehicle file) or connected to the simulated adapter. It is
	// kept running between tests, and started again when another test has started the app since.
	private static Host Start(bool demo)
	{
		if (Running != null && !Running.Ended && AppData.Storage == RunningStorage && RunningDemo == demo)
		{
			GoHome();
			return Running;
		}
		// The app is ended as a user ends it, by Back on Home, which shuts its (static) messaging down;
		// finishing only the activity would leave it to the next start, still reconnecting.
		if (Running != null && !Running.Ended)
		{
			GoHome();
			Running.Command("back");
			if (!SpinWait.SpinUntil(() => Running.Ended, 10000)) Running.Quit();
		}

		string[] options =
		{
			"--storage", Storage, "--gps", "46.8772,-96.7898", "--set", "EmailAddress=driver@example.com", "--set", "EmailAddressValidated=true",
			"--set", "DBServer=127.0.0.1,14339", "--set", "DBServerAlt=127.0.0.1,14339", "--set", "DiscoveryTimeout=5", "--set", "Metric=false"
		};
		if (!demo) options = options.Concat(new[] { "--vehicle", Path.Combine(AppContext.BaseDirectory, "vehicle.txt") }).ToArray();
		Running = Host.Start(options);
		RunningDemo = demo;

		// The EULA shows unless it was accepted before in this storage; alerts are closed as they come
		// until the app is in demo mode or the adapter's data flows.
		DateTime end = DateTime.UtcNow.AddSeconds(60);
		DateTime connect = DateTime.UtcNow.AddSeconds(20);
		while (DateTime.UtcNow < end)
		{
			// A user whose Home sits idle without the adapter taps Connect once.
			if (!demo && DateTime.UtcNow > connect && !(HomeBase.CommMessaging != null && HomeBase.CommMessaging.IsConnected))
			{
				connect = DateTime.MaxValue;
				if (Running.Screen().Contains("Label: " + Text.Home_Connect + "\n")) Running.Command("tap connect48.png");
			}
			string screen = Running.Screen();
			if (screen.Contains(Text.EULA_Agree))
			{
				Running.Command("tap " + Text.EULA_Agree);
				Running.Command("tap " + Text.EULA_Accept);
			}
			else if (screen.Contains("! Alert: ")) Running.Command("answer " + Text.Alert_OK);
			else if (screen.Contains(Title(Text.Home_Home)) && (demo ? App.IsDemoMode : HomeBase.CommMessaging != null && HomeBase.CommMessaging.IsConnected)) break;
			else Running.Command("wait 0.2");
		}
		Assert.True(demo ? App.IsDemoMode : HomeBase.CommMessaging != null && HomeBase.CommMessaging.IsConnected, Running.Screen());
		RunningStorage = AppData.Storage;
		return Running;
	}

	// Back (and closing alerts) until Home shows; Back on Home itself would end the app.
	private static void GoHome()
	{
		for (int i = 0; i < 10; i++)
		{
			string screen = Running.Screen();
			if (screen.Contains("! Alert: ")) { Running.Command("answer " + Text.Alert_OK); continue; }
			if (screen.Contains(Title(Text.Home_Home))) return;
			Running.Command("back");
		}
	}

	// Opens a page by its Home tile and waits until the page shows Expected.
	private static string Open(Host host, string tile, string expected)
	{
		host.Command("tap " + tile + "48.png");
		Assert.True(host.WaitFor(expected, 30), host.Screen());
		// A notice that comes in meanwhile (such as the demo mode's) is closed first.
		for (int i = 0; i < 5 && host.Screen().Contains("! Alert: "); i++) host.Command("answer " + Text.Alert_OK);
		return host.Screen();
	}

	private static T Shown<T>() where T : Page
	{
		return Assert.IsType<T>(AppBase.CurrentPage);
	}

	[Fact]
	public void TripShowsItsDemoFiguresAndStartingOneNeedsTheAdapter()
	{
		Host host = Start(true);
		string screen = Open(host, "trip", Text.Trip_StartButton);
		Assert.Contains("Label: 1,792,038.1 mi", screen);
		Assert.Contains("Label: 5.73 mpg", screen);
		screen = host.Command("tap " + Text.Trip_StartButton);
		Assert.Contains(Text.Alert_DemoFeature, screen);
		Assert.IsType<Trip>(AppBase.CurrentPage);
	}

	[Fact]
	public void DriveAndRepairShowDemoValuesWithTheOdometerWarning()
	{
		Host host = Start(true);
		string screen = Open(host, "drive", "18,321.7 gal");
		Assert.Contains("Label: 10:48 (h:mm)", screen);
		Assert.Contains("Label: 620 mi", screen);

		GoHome();
		screen = Open(host, "repair", "14.5 v");
		Assert.Contains("Label: 730", screen);
		// The demo odometer is 4001 miles off the engine distance: more than the warning limit, less
		// than the alert limit.
		Assert.Equal(DataColor.Warn, Shown<Repair>().FindByName<Label>("OdometerText").TextColor);
	}

	[Fact]
	public void FaultsListDemoFaultsAndOneOpensWithItsFreezeFrame()
	{
		Host host = Start(true);
		string screen = Open(host, "faults", "97-0");
		Assert.Contains("Label: 629-19", screen);
		screen = host.Command("tap 97-0");
		Assert.True(host.WaitFor(Text.Faults_FreezeFrame, 10), screen);
		screen = host.Screen();
		Assert.Contains("Label: 97", screen);
		Assert.Contains("Label: 730", screen);
	}

	[Fact]
	public void DealersAreFoundAroundTheGpsPositionAndOneShowsItsDetail()
	{
		if (Places == null)
		{
			Places = new Stubs.Servers.PlacesServer(18091);
			Places.Start();
		}
		Host host = Start(true);
		AppData.Storage.Data.PlacesURL = "http://127.0.0.1:18091/";
		App.Settings.Data.DealerSearchRadius = 100;
		App.Settings.Data.DealerOrder = DealerSearch.DealerOrder = new int[DealerSearch.MaxDealers];

		// Settings' dealer rows open their (hidden) picker's list; the first dealer is Peterbilt.
		// Only one is set: in demo mode the list shows it alone.
		PickDealer(host, 1, "Peterbilt");
		Open(host, "faults", Text.Faults_LocateButton);
		host.Command("tap " + Text.Faults_LocateButton);
		Assert.True(host.WaitFor("Peterbilt of Fargo", 20), host.Screen());
		Assert.DoesNotContain("Freightliner of Fargo", host.Screen());

		PickDealer(host, 2, "Freightliner");
		Open(host, "faults", Text.Faults_LocateButton);
		host.Command("tap " + Text.Faults_LocateButton);
		Assert.True(host.WaitFor("Freightliner of Fargo", 20), host.Screen());
		string screen = host.Screen();
		// In demo mode the list stops after the first two dealers, in the dealer order.
		Assert.True(screen.IndexOf("Peterbilt of Fargo") < screen.IndexOf("Freightliner of Fargo"), screen);
		Assert.DoesNotContain("Grand Forks", screen);

		host.Command("tap Freightliner of Fargo");
		Assert.True(host.WaitFor("(701) 555-0101", 20), host.Screen());
		Assert.Contains("Label: http://freightliner-fargo.example", host.Screen());

		// A radius that is not a number is refused with an alert.
		host.Command("back");
		screen = host.Command("type " + RadiusLine(host) + " ten");
		Assert.Contains(Text.Settings_NumericError, screen);
	}

	// Settings, Dealer Search Order, the row of this position (1 = first), and the dealer in the
	// list that opens.
	private static void PickDealer(Host host, int position, string dealer)
	{
		GoHome();
		Open(host, "settings", Text.Settings_DealerSearch);
		host.Command("tap " + Text.Settings_DealerSearch);
		Assert.True(host.WaitFor(Text.Settings_DealerOrderTitle.Split('\n')[1], 10), host.Screen());
		string screen = host.Command("tap " + (position + 1));
		Assert.Contains("! Picker: ", screen);
		screen = host.Command("pick " + Array.IndexOf(DealerSearch.DealerNames, dealer));
		Assert.Equal(Array.IndexOf(DealerSearch.DealerNames, dealer), App.Settings.Data.DealerOrder[position - 1]);
		Assert.Contains("Label: " + dealer, screen);
		GoHome();
	}

	private static string RadiusLine(Host host)
	{
		string line = host.Screen().Split('\n').First(l => l.Contains(" Entry: "));
		return line.Trim().Split(' ')[0];
	}

	[Fact]
	public void InfoShowsTheDemoIds()
	{
		Host host = Start(true);
		string screen = Open(host, "info", "1FUJBBCK37PX18496");
		Assert.Contains("Label: Detroit Diesel", screen);
		Assert.Contains("Label: 03882010*00056952*2126*06610928", screen);
	}

	[Fact]
	public void IftaShowsTheDemoStateTotals()
	{
		Host host = Start(true);
		string screen = Open(host, "ifta", "Massachusetts");
		Assert.Contains("Label: 387.0 mi", screen);
		Assert.Contains("Label: 12:45 (h:mm)", screen);
	}

	[Fact]
	public void SettingsPagesOpenAndARowIsSavedOnLeaving()
	{
		Host host = Start(true);
		try
		{
			Open(host, "settings", Text.Settings_GeneralTitle);
			Assert.False(AppData.Storage.Data.Metric);
			string screen = host.Command("tap " + Text.Settings_Metric);
			Assert.Contains("CheckBox: [x] " + Text.Settings_Metric, screen);

			// Each sub-page opens from its row; leaving a settings page saves the storage.
			host.Command("tap " + Text.Settings_DealerSearch);
			Assert.True(host.WaitFor(Text.Settings_DealerOrderTitle.Split('\n')[1], 10), host.Screen());
			Assert.True(AppData.Storage.Data.Metric);
			Assert.True(new StorageXml(AppData.AppPath).Data.Metric);
			GoHome();
			Open(host, "settings", Text.Settings_GeneralTitle);
			host.Command("tap " + Text.Settings_FuelTanks);
			Assert.True(host.WaitFor(Text.Settings_FuelTanksTitle, 10), host.Screen());
			GoHome();
			Open(host, "settings", Text.Settings_GeneralTitle);
			host.Command("tap " + Text.Settings_System);
			Assert.True(host.WaitFor(Text.Settings_SystemTitle, 10), host.Screen());
			host.Command("tap " + Text.Settings_AdvancedFunctions);
			Assert.True(host.WaitFor("Send PGN", 10), host.Screen());
			Assert.IsType<Settings5>(AppBase.CurrentPage);

			GoHome();
			screen = Open(host, "drive", "18,321.7");
			Assert.Contains(" km", screen);
		}
		finally
		{
			// Back to miles for the other tests.
			AppData.Storage.Data.Metric = false;
			GoHome();
		}
	}

	[Fact]
	public void AboutShowsTheAppVersionAndTheDemoAdapter()
	{
		Host host = Start(true);
		string screen = Open(host, "about", Text.About_SWVersion);
		Assert.Contains("Label: " + AppData.Version, screen);
		Assert.Contains("Label: 0000000000", screen);
	}

	[Fact]
	public void DriveRepairAndInfoShowValuesDecodedFromTheVehicleFile()
	{
		Host host = Start(false);
		// EEC1: 1200 rpm; vehicle speed 100 km/h is 62 mph.
		Open(host, "drive", "Label: 1,200");
		Assert.True(host.WaitFor("Label: 62 mph", 30), host.Screen());

		GoHome();
		// Battery 13.8 V.
		Open(host, "repair", "Label: 13.8 v");

		GoHome();
		Open(host, "info", "CASCADIA");
		Assert.True(host.WaitFor("1FUJGLDR5CLBP8834", 15), host.Screen());
		Assert.True(host.WaitFor("ISX15", 15), host.Screen());
		Assert.True(host.WaitFor("EATON", 15), host.Screen());
	}

	[Fact]
	public void FaultsShowTheTrucksActiveAndInactiveCodes()
	{
		Host host = Start(false);
		// DM1: SPN 100 FMI 1 active; DM2: SPN 110 FMI 0 previously active.
		string screen = Open(host, "faults", "100-1");
		Assert.DoesNotContain("110-0", screen);
		host.Command("tap " + Text.Faults_InActiveButton);
		Assert.True(host.WaitFor("110-0", 30), host.Screen());
	}

	[Fact]
	public void TripStartsWithTheTruckAndEndsSavedOrTooShort()
	{
		Host host = Start(false);
		// High resolution distance 123456.5 km is 76,711.x miles.
		Open(host, "trip", "Label: 76,71");
		Assert.True(host.WaitFor(Text.Trip_StartButton, 10), host.Screen());
		host.Command("tap " + Text.Trip_StartButton);
		Assert.True(host.WaitFor(Text.Trip_Info, 10), host.Screen());
		// Trip Info shows its Start Trip once the truck's data has come in again.
		Assert.True(host.WaitFor(Text.Trip_StartButton, 10), host.Screen());
		string tapped = host.Command("tap " + Text.Trip_StartButton);
		Assert.False(tapped.StartsWith("?"), tapped);
		Assert.True(host.WaitFor(Text.Trip_EndButton, 10), host.Screen());
		Assert.True(App.Settings.Data.TripStarted);

		// A trip of no distance is too short to keep.
		string screen = host.Command("tap " + Text.Trip_EndButton);
		Assert.False(App.Settings.Data.TripStarted);
		Assert.Contains(Text.Trip_TooShort, screen);

		// One of 30 km is saved and listed, and opens; Delete Trip removes it.
		host.Command("tap " + Text.Trip_StartButton);
		Assert.True(host.WaitFor(Text.Trip_Info, 10), host.Screen());
		Assert.True(host.WaitFor(Text.Trip_StartButton, 10), host.Screen());
		host.Command("tap " + Text.Trip_StartButton);
		Assert.True(host.WaitFor(Text.Trip_EndButton, 10), host.Screen());
		string name = App.Settings.Data.TripName;
		host.Command("drive 30");
		Assert.True(SpinWait.SpinUntil(() => Truck.Odometer > App.Settings.Data.TripDistance + 18, 20000), Truck.Odometer.ToString());
		screen = host.Command("tap " + Text.Trip_EndButton);
		Assert.Contains(Text.Trip_Saved, screen);
		Assert.True(File.Exists(Path.Combine(AppData.AppPath, "Trips", name + ".bin")));
		Assert.Contains("Label: " + name, screen);
		Assert.Contains("Label: 19 mi", host.Command("tap " + name));
		host.Command("tap " + Text.Trip_DeleteButton);
		Assert.False(File.Exists(Path.Combine(AppData.AppPath, "Trips", name + ".bin")));
		Assert.DoesNotContain("Label: " + name, host.Screen());
	}

	[Fact]
	public void TheKeyTurnedAndTheAdapterOutOfRangeAndBackAreHandled()
	{
		Host host = Start(false);
		host.Command("key off");
		Assert.True(host.WaitFor(Text.Alert_KeyIsOff, 10), host.Screen());
		Assert.False(HomeBase.KeyIsOn);
		host.Command("key on");
		Assert.True(host.WaitFor(Text.Alert_KeyIsOn, 10), host.Screen());

		// Out of range the link is lost and the app keeps trying; back in range it reconnects.
		host.Command("adapter off");
		Assert.True(SpinWait.SpinUntil(() => !HomeBase.CommMessaging.IsConnected, 20000));
		host.Command("adapter on");
		Assert.True(host.WaitFor(Text.Alert_Reconnected, 60), host.Screen());
		Assert.True(HomeBase.CommMessaging.IsConnected);

		// Back on Home ends the program, so the next test starts it afresh and not on the rebuilt link.
		GoHome();
		host.Command("back");
		if (!SpinWait.SpinUntil(() => host.Ended, 10000)) host.Quit();
	}

	[Fact]
	public void LoggingWritesTheChosenValuesToACsvFileUntilStopped()
	{
		Host host = Start(false);
		string screen = Open(host, "logging", Text.Logging_Title);
		string name = "pages-" + Guid.NewGuid().ToString("N").Substring(0, 6);
		host.Command("type " + EntryLine(screen, 1) + " " + name);
		host.Command("type " + EntryLine(screen, 3) + " 1");
		screen = host.Command("tap RPM");
		Assert.Contains("CheckBox: [x] RPM", screen);
		host.Command("tap " + Text.Logging_StartLogging);
		Assert.True(host.WaitFor(Text.Logging_StopLogging, 10), host.Screen());
		string file = Path.Combine(AppData.AppPath, DataLogging.FolderName, name + DataLogging.FileExt);
		Assert.True(SpinWait.SpinUntil(() => File.Exists(file), 10000), file);
		// Once the engine speed has come in, two more one-second rows are written.
		Assert.True(SpinWait.SpinUntil(() => Truck.RPM == 1200, 20000), Truck.RPM.ToString());
		host.Command("wait 2.5");
		while (host.Screen().Contains("! Alert: ")) host.Command("answer " + Text.Alert_OK);
		host.Command("tap " + Text.Logging_StopLogging);
		Assert.True(host.WaitFor(Text.Logging_StartLogging, 10), host.Screen());
		Assert.False(DataLogging.IsLogging);
		// The file holds a header and at least one row of readings, the RPM of the vehicle file.
		string[] lines = File.ReadAllLines(file);
		Assert.True(lines.Length >= 2 && lines.Skip(1).Any(line => line.Contains("1200")), string.Join("\n", lines));
	}

	// The number of the Nth entry line (1 = first) on a screen.
	private static string EntryLine(string screen, int nth)
	{
		string line = screen.Split('\n').Where(l => l.Contains(" Entry: ")).ElementAt(nth - 1);
		return line.Trim().Split(' ')[0];
	}
}
