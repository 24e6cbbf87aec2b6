using System.IO;
using UnityEngine;

/// <summary>A fresh engine stand-in and a temporary save folder for each test.</summary>
public static class TestWorld
{
	public static string Fresh()
	{
		Engine.Reset();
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
