using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;

/// <summary>A fresh engine stand-in and a temporary save folder for each test.</summary>
public static class TestWorld
{
	public static string Fresh()
	{
		Engine.Reset();
		// The game's fixed addresses reach no outside server from a test: a closed local port answers.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
		Cache.ForgetAll();
		Achievements.s_state = null;
		for (int i = 0; i < 3; i++) { MissionCounters.missions[i] = null; Timer.set_freeze((Team)i, false); }
		Timer.Paused = false;
		Timer.init();
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		Application.persistentDataPath = path;
		return path;
	}
}
