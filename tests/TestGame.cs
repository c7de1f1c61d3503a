using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Rewired;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Каждый тест начинает с чистого профиля: свой файл PlayerPrefs, сброс статики GV, зерно случайностей
public static class TestGame {
	public static void Fresh(int seed = 1) {
		// A new file per test, named by a GUID, so saves never carry over from one test to the
		// next.
		Environment.SetEnvironmentVariable("ZELDATYPE_PREFS", Path.Combine(Path.GetTempPath(), "zeldatype-tests", Guid.NewGuid().ToString("N") + ".txt"));
		GV.vSave = new Save_c();
		GV.vSaveGlobal = new Save_global_c();
		GV.GameStatus = tStatus.SceneWorlds;
		GV.isLoad = false;
		GV.isShuttingDown = false;
		GV.UserName = "FirstUser";
		GV.iUseFarad = 0;
		//загрузчики данных - как в новом процессе
		foreach (Type t in new[] { typeof(LangLoader), typeof(LevelsLoader), typeof(AchiveLoader), typeof(MissionLoader), typeof(DoodlesLoader), typeof(ArtefactLoader), typeof(RandomCTL) })
			t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Player pl = ReInput.players.GetPlayer(0);
		// Zeroed so that a direction left held by an earlier test does not move the hero.
		foreach (string a in new[] { "MoveH", "MoveV", "ShootH", "ShootV" }) pl.SetAxis(a, 0f);
		// A fixed seed keeps dungeon layouts the same from run to run.
		UnityEngine.Random.InitState(seed);
	}

	//Команды, как их набирает игрок
	public static string Run(params string[] lines) {
		string res = string.Empty;
		// Only the last command's output is returned.
		foreach (string l in lines) res = Host.Execute(l);
		return res;
	}
}
