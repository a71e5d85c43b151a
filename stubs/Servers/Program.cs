// Stand-in for the servers the app reaches (the vendor's SQL Server, web server and the dealer
// places service): starts each one asked for on 127.0.0.1 and takes the technician's commands on
// stdin.
//   dotnet run --project stubs/Servers -- --sql 14330 --web 18080 --places 18081
// stdin commands:
//   remote SERIAL HEX      queue a command (payload bytes, framed here) for the app of adapter
//                          SERIAL (hex, as the app shows it)
//   server SERIAL          print and take what the app of adapter SERIAL has relayed
//   versions APP FW1 FW2 APP1 APP2   current adapter firmware and app versions for application APP
//   registrations          print the stored registrations
//   dashes                 print the dash library (uploaded dashes), newest first
//   posts                  print what was posted to the web server (registrations, e-mails)
//   quit
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Stubs.Servers
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			SqlDatabase Database = new SqlDatabase();
			WebServer Web = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				int Port = int.Parse(args[i + 1]);
				switch (args[i])
				{
					case "--sql":
						SqlServer Sql = new SqlServer(Port, Database);
						Sql.Start();
						Console.WriteLine("sql listening on 127.0.0.1:" + Sql.Port);
						break;
					case "--web":
						Web = new WebServer(Port);
						Web.Start();
						Console.WriteLine("web listening on 127.0.0.1:" + Web.Port);
						break;
					case "--places":
						PlacesServer Places = new PlacesServer(Port);
						Places.Start();
						Console.WriteLine("places listening on 127.0.0.1:" + Places.Port);
						break;
					default:
						Console.WriteLine("unknown option " + args[i]);
						break;
				}
			}

			string Line;
			while ((Line = Console.ReadLine()) != null)
			{
				string[] Words = Line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (Words.Length == 0) continue;
				try
				{
					switch (Words[0])
					{
						case "remote":
							Database.AddClientCommand(long.Parse(Words[1], NumberStyles.HexNumber), Convert.FromHexString(string.Concat(Words.Skip(2))));
							Console.WriteLine("queued");
							break;
						case "server":
							foreach (byte[] Data in Database.TakeServerPidData(long.Parse(Words[1], NumberStyles.HexNumber)))
								Console.WriteLine(Convert.ToHexString(Data));
							break;
						case "versions":
							byte[] V = Words.Skip(1).Select(byte.Parse).ToArray();
							Database.SetCurrentVersions(V[0], V[1], V[2], V[3], V[4]);
							Console.WriteLine("ok");
							break;
						case "registrations":
							foreach (var Registration in Database.Registrations.ToArray())
								Console.WriteLine(string.Join(", ", Registration.Select(p => p.Key + "=" + p.Value)));
							break;
						case "dashes":
							foreach (string Dash in Database.ListDashes())
								Console.WriteLine(Dash);
							break;
						case "posts":
							foreach (var Post in Web.Registrations.Concat(Web.Emails).ToArray())
								Console.WriteLine(string.Join(", ", Post.Select(p => p.Key + "=" + p.Value)));
							break;
						case "quit":
							return;
						default:
							Console.WriteLine("unknown command " + Words[0]);
							break;
					}
				}
				catch (Exception Ex)
				{
					Console.WriteLine("error: " + Ex.Message);
				}
			}
			// stdin closed (started in the background): keep serving.
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
