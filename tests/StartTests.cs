using UnityEngine;
using Xunit;

public class StartTests {
	//Новый профиль с титульного экрана, затем сцена забега в мире 2: подземелье из ROOMS_MAX комнат и герой в первой
	[Fact]
	public void RunSceneGeneratesDungeonWithHero() {
		TestGame.Fresh();
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonRun", "wait 2");
		GV.vSave.CurrWorld = 2;
		GV.Save();
		Host.Start(GV.cRunScene);
		Engine.Run(1f);
		// Generation fills exactly ROOMS_MAX rooms, which is 25.
		Assert.Equal(25, GV.cDungeon.ROOMS_MAX);
		Assert.Equal(GV.cDungeon.ROOMS_MAX, GV.cDungeon.GetCountRooms());
		Assert.StartsWith("First room", GV.cDungeon.CurrentRoom.go.name);
		Assert.Contains("hero: at", Host.Look());
	}
}
