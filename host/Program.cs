// The start program: `dotnet run --project host -- [--data DIR] [--server HOST[:PORT]] [commands-file]`.
// Builds the main scene, then runs the commands of the file (or stdin) on the frame loop.
// Environment: LUDO_DATA (data folder, default ./data), LUDO_SERVER (game server, default 127.0.0.1:30100).
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Environment.GetEnvironmentVariable("LUDO_DATA") ?? "data";
			string server = Environment.GetEnvironmentVariable("LUDO_SERVER") ?? "127.0.0.1:30100";
			string file = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
				else if (args[i] == "-h" || args[i] == "--help")
				{
					Console.WriteLine("usage: Host [--data DIR] [--server HOST[:PORT]] [commands-file]");
					return 0;
				}
				else file = args[i];
			}
			int colon = server.LastIndexOf(':');
			string address = colon < 0 ? server : server.Substring(0, colon);
			int port = colon < 0 ? 30100 : int.Parse(server.Substring(colon + 1));

			Engine.Echo = true;
			MainScene.Build(data, address, port);
			using (TextReader input = file == null ? Console.In : new StreamReader(file))
				Runner.Run(input);
			return 0;
		}
	}
}
