using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using FennoVan;
using Launcher;
using Xunit;

// The program's start: EULA -> Splash -> Home, demo mode with no adapter, the nav bar,
// swipes and Back, and Back on Home ending the program, driven through the launcher's host.
public class StartTests
{
	// The phone's storage for this test run. The app keeps its state in statics, so the first start
	// in the process fixes the folder, as it does in a phone's process.
	private static readonly string Storage = Path.Combine(Path.GetTempPath(), "fennovan-start-" + Environment.ProcessId);

	// A validated e-mail address lets Home try the adapter; the vendor database points at a closed
	// port on this machine; the adapter search gives up after 5 s.
	private static readonly string[] Options =
	{
		"--storage", Storage, "--set", "EmailAddress=driver@example.com", "--set", "EmailAddressValidated=true",
		"--set", "DBServer=127.0.0.1,14339", "--set", "DBServerAlt=127.0.0.1,14339", "--set", "DiscoveryTimeout=5"
	};

	private static string Title(string page)
	{
		return "== " + AppData.Title + " - " + page + " ==";
	}

	private static void AcceptEula(Host host)
	{
		Assert.True(host.WaitFor(Language.Base.EULA_Title, 10), host.Screen());
		host.Command("tap " + Language.Base.EULA_Agree);
		host.Command("tap " + Language.Base.EULA_Accept);
		Assert.True(host.WaitFor(Title(Language.Base.Home_Home), 30), host.Screen());
	}

	// With no vehicle file no adapter answers: Home shows its alerts (first start: the time zone)
	// until the search gives up, and closing the no-adapter alert puts it in demo mode.
	private static Host StartInDemoMode()
	{
		// A fresh start has no adapter link: one left by an earlier start in this process is
		// closed as the app's exit closes it.
		if (HomeBase.CommMessaging != null)
		{
			HomeBase.CommMessaging.Dispose();
			HomeBase.CommMessaging = null;
		}
		Host host = Host.Start(Options);
		AcceptEula(host);
		DateTime end = DateTime.UtcNow.AddSeconds(40);
		bool noAdapter = false;
		while (!noAdapter && DateTime.UtcNow < end)
		{
			string screen = host.Screen();
			noAdapter = screen.Contains(Language.Base.Alert_NoAdapterConnection) || screen.Contains(Language.Base.Alert_NoAdapter);
			if (screen.Contains("! Alert: ")) host.Command("answer " + Language.Base.Alert_OK);
			else host.Command("wait 0.2");
		}
		Assert.True(noAdapter && App.IsDemoMode, host.Screen());
		return host;
	}

	[Fact]
	public void EulaAcceptedLeadsThroughSplashToHome()
	{
		using (Host host = Host.Start(Options))
		{
			Assert.True(host.WaitFor(Title(Language.Base.Home_EULA), 10), host.Screen());
			string screen = host.Screen();
			Assert.Contains("WebView: FennoVan End User License Agreement", screen);
			Assert.Contains("CheckBox: [ ] " + Language.Base.EULA_Agree, screen);
			Assert.Contains("Button: " + Language.Base.EULA_Decline, screen);

			screen = host.Command("tap " + Language.Base.EULA_Agree);
			Assert.Contains("CheckBox: [x] " + Language.Base.EULA_Agree, screen);
			Assert.Contains("Button: " + Language.Base.EULA_Accept, screen);
			screen = host.Command("tap " + Language.Base.EULA_Accept);
			Assert.Contains("Button: [logo.png]", screen);

			Assert.True(host.WaitFor(Title(Language.Base.Home_Home), 30), host.Screen());
			screen = host.Screen();
			foreach (string tile in new[] { "trip48", "drive48", "repair48", "faults48", "info48", "logging48", "ifta48", "remote48", "settings48", "about48", "connect48" })
			{
				Assert.Contains("Button: [" + tile + ".png]", screen);
			}
			Assert.Empty(host.Crashes);
		}
	}

	[Fact]
	public void EulaUnagreedDeclinesAndEndsTheApp()
	{
		using (Host host = Host.Start(Options))
		{
			Assert.True(host.WaitFor(Language.Base.EULA_Title, 10), host.Screen());
			// Agreeing and taking it back turns the button back to Decline.
			host.Command("tap " + Language.Base.EULA_Agree);
			string screen = host.Command("tap " + Language.Base.EULA_Agree);
			Assert.Contains("Button: " + Language.Base.EULA_Decline, screen);
			host.Command("tap " + Language.Base.EULA_Decline);
			Assert.True(host.Ended);
		}
	}

	[Fact]
	public void NoAdapterGoesToDemoMode()
	{
		using (Host host = StartInDemoMode())
		{
			string screen = host.Screen();
			Assert.DoesNotContain("(disabled)", screen);
			screen = host.Command("tap drive48.png");
			Assert.Contains(Title(Language.Base.Home_Drive), screen);
		}
	}

	[Fact]
	public void NavBarSwipesAndBackMoveBetweenPages()
	{
		using (Host host = StartInDemoMode())
		{
			string screen = host.Command("tap trip48.png");
			Assert.Contains(Title(Language.Base.Home_Trip), screen);
			// Trip's left swipe names Trip itself: App.Navigate never stacks a second copy.
			Assert.Contains(Title(Language.Base.Home_Trip), host.Command("swipe left"));

			// The nav bar jumps to a page; Back returns to the page before it, a right swipe too.
			Assert.Contains(Title(Language.Base.Home_About), host.Command("tap " + App.AboutIcon));
			Assert.Contains(Title(Language.Base.Home_Trip), host.Command("back"));
			Assert.Contains(Title(Language.Base.Home_Home), host.Command("swipe right"));

			// The nav bar's Home button strips the stack down to Home, where a right swipe stays.
			host.Command("tap drive48.png");
			host.Command("tap " + App.RepairIcon);
			Assert.Contains(Title(Language.Base.Home_Home), host.Command("tap " + App.HomeIcon));
			Assert.Contains(Title(Language.Base.Home_Home), host.Command("swipe right"));
			Assert.False(host.Ended);
		}
	}

	[Fact]
	public void TheProgramMigratesOldBinarySettingsAsItStarts()
	{
		// The launcher run as its own program (README's start), with its own runtime settings: the
		// app reads the old binary settings (and writes its trips) with BinaryFormatter.
		string storage = Path.Combine(Path.GetTempPath(), "fennovan-program-" + Guid.NewGuid().ToString("N"));
		string appPath = Path.Combine(storage, "FennoVan");
		Directory.CreateDirectory(appPath);
		using (FileStream file = File.Create(Path.Combine(appPath, "Storage.bin")))
		{
			new BinaryFormatter().Serialize(file, new Storage.DataStructure { EmailAddress = "old@example.com" });
		}
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Launcher.dll"), "--storage", storage }) start.ArgumentList.Add(arg);
		using (Process program = Process.Start(start))
		{
			program.StandardInput.WriteLine("quit");
			program.StandardInput.Close();
			string screen = program.StandardOutput.ReadToEnd();
			Assert.True(program.WaitForExit(60000));
			Assert.Contains(Language.Base.EULA_Agree, screen);
		}
		Assert.False(File.Exists(Path.Combine(appPath, "Storage.bin")));
		Assert.Equal("old@example.com", new StorageXml(appPath).Data.EmailAddress);
	}

	[Fact]
	public void BackOnHomeEndsTheProgram()
	{
		Host host = StartInDemoMode();
		host.Command("back");
		Assert.True(host.Ended, host.Screen());
		// The way out saves the storage and lets go of the adapter link and demo mode.
		Assert.True(AppBase.IsEnding);
		Assert.Null(HomeBase.CommMessaging);
		Assert.False(App.IsDemoMode);
		Assert.True(File.Exists(Path.Combine(AppData.AppPath, "Storage.xml")));
	}
}
