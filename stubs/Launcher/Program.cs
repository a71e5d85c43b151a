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
			return 0;
		}
	}
}
