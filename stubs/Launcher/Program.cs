// The program's start (stands in for Android starting the app): runs the app in the Host with the
// options given, prints its screen, then reads one command a line from stdin and prints the screen
// after each, until the app ends, quit or the end of input. See Host.cs for options and commands.
using System;

namespace Launcher
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host host;
			try
			{
				host = Host.Start(args);
			}
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(e.Message);
				return 2;
			}
			Console.Write(host.Screen());

			string line;
			while (!host.Ended && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				Console.Write(host.Command(line));
			}
			if (!host.Ended) host.Quit();
			// As Android does once the app is gone, the process ends with whatever threads the app
			// left running.
			Environment.Exit(0);
			return 0;
		}
	}
}
