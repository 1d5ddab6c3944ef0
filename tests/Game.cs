// Test helper: the server stand-in in-process on a free loopback port, and the player as its own
// process (a fresh game start, as a user runs it) driven by a script of player commands.
using System;
using System.Diagnostics;
using System.IO;
using GameServer;

public sealed class Game : IDisposable
{
	public readonly ServerHost Server = ServerHost.Start("http://127.0.0.1:0");
	readonly string st_Root = Directory.CreateTempSubdirectory("player-").FullName;
	public string DataDir;

	public Game() { NewDevice(); }

	// Another phone: a fresh data folder against the same server.
	public void NewDevice() { DataDir = Directory.CreateDirectory(Path.Combine(st_Root, Guid.NewGuid().ToString("N"))).FullName; }

	public string Run(params string[] commands)
	{
		string script = Path.Combine(DataDir, "script.txt");
		File.WriteAllLines(script, commands);
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
		psi.ArgumentList.Add(typeof(GamePlayer).Assembly.Location);
		psi.ArgumentList.Add(script);
		psi.Environment["GAME_SERVER_URL"] = Server.Url;
		psi.Environment["PLAYER_DATA_DIR"] = DataDir;
		psi.Environment["LANG"] = "ko_KR.UTF-8";
		psi.Environment["PLAYER_SEED"] = "1";
		using Process p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		string output = p.StandardOutput.ReadToEnd();
		if (!p.WaitForExit(120000)) p.Kill(true);
		return output + err.Result;
	}

	// A player who signed up as a guest on this device, named the devil king and watched the intro:
	// the next Run starts at Loading and, with "call LoadingManager.OnClickLoginGuest", reaches Main2.
	public User NewPlayer(string st_Name)
	{
		Run("call LoadingManager.OnClickAgree", "wait 1", "call LoadingManager.OnClickLoginGuest", "wait 1",
			"set LoadingManager.tx_DevilkingName.text " + st_Name, "call LoadingManager.OnClickDuplicateCheck", "wait 1",
			"call LoadingManager.OnClickDevilkingNameSet", "wait 1", "call IntroManager.OnClickIntroSkip", "wait 1");
		return Server.State.ByName(st_Name);
	}

	public void Dispose() { Server.Dispose(); Directory.Delete(st_Root, true); }
}
