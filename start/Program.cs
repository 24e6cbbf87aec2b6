// The start: does the engine's part for the first scene, runs frames until SplashLoader asks for level 1,
// prints what the game did, then quits as the player would (the game saves a dirty account).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
		Directory.CreateDirectory(folder);
		Engine.Reset();
		Application.persistentDataPath = folder;
		// The start runs on a connected machine: the game downloads its catalogue and version lines (offline it
		// keeps the file on disk).
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		string user = Environment.GetEnvironmentVariable("GAME_USER") ?? "1";
		bool saved_before = File.Exists(Path.Combine(folder, user + ".db"));

		FirstScene.Build();
		if (!Engine.RunUntil(() => Engine.LoadedLevels.Contains(FirstScene.Levels[1]), 3000))
		{
			Console.WriteLine("level 1 was never asked for");
			return 1;
		}
		// The downloads started on the way (catalogue, version) end in real time; their coroutines then resume.
		for (int i = 0; i < 3000 && Engine.Downloading; i++) System.Threading.Thread.Sleep(10);
		Engine.Frames(2);
		Game game = Game.Instance;
		Grades grades = game.GetComponent<Grades>();
		Console.WriteLine();
		Console.WriteLine("save folder : " + folder + (saved_before ? " (account loaded from its file)" : " (new account)"));
		Console.WriteLine("user        : " + game.m_account.m_user_id);
		Console.WriteLine("coins       : " + game.m_account.Coins);
		Console.WriteLine("attributes  : " + string.Join(", ", game.m_account.m_attribs));
		Console.WriteLine("rank        : " + grades.Rank + " (" + grades.Stars + " stars)");
		for (int i = 0; i < 3; i++)
		{
			Mission m = grades.Missions[i];
			Console.WriteLine("mission " + (i + 1) + "   : " + (m == null ? "-" : m.code + " " + m.description + " (" + MissionCounters.missions[i].counter + ")"));
		}
		if (game.m_catalogue == null) Console.WriteLine("catalogue   : none");
		else foreach (Catalogue.Good g in game.m_catalogue.goods)
			Console.WriteLine("good        : " + g.productcode + " " + g.category + " " + g.price + (g.currencyPapaya ? " (real money)" : " coins"));
		Console.WriteLine("version     : " + (game.NewVersionAvailable ? "new version " + game.NewVersionDisplay : "no new version"));
		Console.WriteLine("level       : " + Application.loadedLevelName);

		Application.Quit();
		return 0;
	}
}
