using System;
using System.IO;
using FennoVan;
using Launcher;
using Xunit;

// The program's start (issue 6): EULA -> Splash -> Home, demo mode with no adapter, the nav bar,
// swipes and Back, and Back on Home ending the program, driven through the launcher's host.
public class StartTests
{
	// The phone's storage for this test run. The app keeps its state in statics, so the first start
	// in the process fixes the folder, as it does in a phone's process.
	private static readonly string Storage = Path.Combine(Path.GetTempPath(), "fennovan-start-" + Environment.ProcessId);

	private static string PageTitle(string page)
	{
		return AppData.Title + " - " + page;
	}

	// Agrees to the EULA and accepts it; Splash then leads to Home.
	private static Host StartToHome(params string[] options)
	{
		string[] args = new string[options.Length + 2];
		args[0] = "--storage";
		args[1] = Storage;
		options.CopyTo(args, 2);
		Host host = Host.Start(args);
		Assert.True(host.WaitFor(Language.Base.EULA_Title, 10), host.Screen());
		host.Command("tap " + Language.Base.EULA_Agree);
		host.Command("tap " + Language.Base.EULA_Accept);
		Assert.True(host.WaitFor("== " + PageTitle(Language.Base.Home_Home) + " ==", 20), host.Screen());
		return host;
	}

	[Fact]
	public void EulaAcceptedLeadsThroughSplashToHome()
	{
		using (Host host = Host.Start("--storage", Storage))
		{
			Assert.True(host.WaitFor(Language.Base.EULA_Title, 10), host.Screen());
			string screen = host.Screen();
			Assert.Contains("WebView: FennoVan End User License Agreement", screen);
			Assert.Contains("CheckBox: [ ] " + Language.Base.EULA_Agree, screen);
			Assert.Contains("Button: " + Language.Base.EULA_Decline, screen);

			screen = host.Command("tap " + Language.Base.EULA_Agree);
			Assert.Contains("CheckBox: [x] " + Language.Base.EULA_Agree, screen);
			host.Command("tap " + Language.Base.EULA_Accept);

			Assert.True(host.WaitFor("== " + PageTitle(Language.Base.Home_Home) + " ==", 20), host.Screen());
			screen = host.Screen();
			foreach (string tile in new[] { Language.Base.Home_Trip, Language.Base.Home_Drive, Language.Base.Home_Repair, Language.Base.Home_Faults, Language.Base.Home_Info,
				Language.Base.Home_Logging, Language.Base.Home_IFTA, Language.Base.Home_Remoting, Language.Base.Home_Settings, Language.Base.Home_About })
			{
				Assert.Contains("Label: " + tile, screen);
			}
			Assert.Empty(host.Crashes);
		}
	}

	[Fact]
	public void EulaDeclinedEndsTheApp()
	{
		using (Host host = Host.Start("--storage", Storage))
		{
			Assert.True(host.WaitFor(Language.Base.EULA_Title, 10), host.Screen());
			// Untouched, the button declines; the app closes itself.
			host.Command("tap " + Language.Base.EULA_Decline);
			Assert.True(host.Ended);
		}
	}

	[Fact]
	public void NoAdapterGoesToDemoMode()
	{
		using (Host host = StartToHome("--set", "EmailAddress=driver@example.com", "--set", "EmailAddressValidated=true"))
		{
			// No vehicle file: no adapter is found; closing the alert puts Home in demo mode.
			Assert.True(host.WaitFor("! Alert: ", 30), host.Screen());
			host.Command("answer " + Language.Base.Alert_OK);
			Assert.True(App.IsDemoMode);

			string screen = host.Command("tap drive48.png");
			Assert.Contains("== " + PageTitle(Language.Base.Home_Drive) + " ==", screen);
		}
	}

	[Fact]
	public void NavBarSwipesAndBackMoveBetweenPages()
	{
		using (Host host = StartToHome())
		{
			host.Command("answer " + Language.Base.Alert_OK);
			string screen = host.Command("tap trip48.png");
			Assert.Contains("== " + PageTitle(Language.Base.Home_Trip) + " ==", screen);

			// The nav bar jumps to a page; Back returns to the page before it.
			screen = host.Command("tap " + App.AboutIcon);
			Assert.Contains("== " + PageTitle(Language.Base.Home_About) + " ==", screen);
			screen = host.Command("back");
			Assert.Contains("== " + PageTitle(Language.Base.Home_Trip) + " ==", screen);

			// A left swipe opens the page the current one names; a right swipe goes back.
			screen = host.Command("swipe left");
			Assert.DoesNotContain("== " + PageTitle(Language.Base.Home_Trip) + " ==", screen);
			screen = host.Command("swipe right");
			Assert.Contains("== " + PageTitle(Language.Base.Home_Trip) + " ==", screen);

			// The nav bar's Home button strips the stack back to Home, where a right swipe does nothing.
			screen = host.Command("tap " + App.HomeIcon);
			Assert.Contains("== " + PageTitle(Language.Base.Home_Home) + " ==", screen);
			screen = host.Command("swipe right");
			Assert.Contains("== " + PageTitle(Language.Base.Home_Home) + " ==", screen);
			Assert.False(host.Ended);
		}
	}

	[Fact]
	public void BackOnHomeEndsTheProgram()
	{
		Host host = StartToHome();
		host.Command("answer " + Language.Base.Alert_OK);
		host.Command("back");
		Assert.True(host.Ended, host.Screen());
		// The clean-up on the way out saves the storage and drops the adapter link.
		Assert.True(AppBase.IsEnding);
		Assert.Null(HomeBase.CommMessaging);
		Assert.True(File.Exists(Path.Combine(AppData.AppPath, "Storage.xml")));
	}
}
