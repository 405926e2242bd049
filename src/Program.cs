// The start: does the Unity player's part and no more (folders, settings, first scene, frames and the console).
// Everything else happens through the game's own classes, from the first scene's components on.
//
//   dotnet run --project src -- --server 127.0.0.1 [--http 12080] [--port 12001] [--data DIR] [--script FILE]
//
//   --server ADDR   the machine the game talks to: BiDefine.IP (the gateway) and DqGlobal.FtpRoot
//                   (version file and patches) = http://ADDR:HTTP. Without it the game keeps the addresses in its code.
//   --http PORT     the web/patch port of that machine (default 12080, the server stand-in's).
//   --port PORT     the gateway port (default BiDefine.PORT).
//   --data DIR      the device's own folder: persistentDataPath and PlayerPrefs live under it (default ./PlayerData).
//   --script FILE   console commands from a file (else standard input); the run ends with the file.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public const string FirstScene = "Start";

	public static int Main(string[] args)
	{
		Settings s;
		string error = Settings.Parse(args, out s);
		if (error != null)
		{
			Console.Error.WriteLine(error);
			Console.Error.WriteLine("usage: Game [--server ADDR] [--http PORT] [--port PORT] [--data DIR] [--script FILE]");
			return 2;
		}
		Apply(s);
		TextReader commands = s.Script != null ? new StreamReader(s.Script) : Console.In;
		// Frames are paced to the clock, as on the device: the game's sockets and web requests run in real time.
		int code = UnityEngine.Player.Run(FirstScene, commands, true);
		// As the player does on quit: the game's socket threads end with the process.
		Environment.Exit(code);
		return code;
	}

	/// <summary>The settings of one run, as the command line gives them.</summary>
	public sealed class Settings
	{
		public string Server;
		public int HttpPort = 12080;
		public int GatewayPort = -1;
		public string Data = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
		public string Script;

		public static string Parse(string[] args, out Settings s)
		{
			s = new Settings();
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i];
				if (i + 1 >= args.Length) return "missing value for " + a;
				string v = args[++i];
				switch (a)
				{
					case "--server": s.Server = v; break;
					case "--http": if (!int.TryParse(v, out s.HttpPort)) return "bad port " + v; break;
					case "--port": if (!int.TryParse(v, out s.GatewayPort)) return "bad port " + v; break;
					case "--data": s.Data = Path.GetFullPath(v); break;
					case "--script": s.Script = v; break;
					default: return "unknown argument " + a;
				}
			}
			return null;
		}
	}

	/// <summary>What the player sets before the first scene: culture, folders, and where the game's servers are.</summary>
	public static void Apply(Settings s)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

		Directory.CreateDirectory(s.Data);
		UnityEngine.Player.DataPath = s.Data;

		if (s.Server != null)
		{
			BiDefine.IP = s.Server;
			DqGlobal.FtpRoot = "http://" + s.Server + ":" + s.HttpPort;
		}
		if (s.GatewayPort > 0) BiDefine.PORT = (ushort)s.GatewayPort;
	}
}
