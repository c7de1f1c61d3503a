using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests {
	//Профили в глобальном сохранении, последний выбран
	static void Profiles(params string[] names) {
		// Names fill from index 0. The last one given becomes the selected profile.
		for (int i = 0; i < names.Length; i++) GV.vSaveGlobal.Names[i] = names[i];
		GV.vSaveGlobal.LastName = names[names.Length - 1];
		GV.SaveGlobal();
	}

	static string Scene() {
		return SceneManager.GetActiveScene().name;
	}

	//Титульный экран: язык в сохранение, затем забег с текстами lang_ на этом языке
	[Fact]
	public void TitleLanguageThenRunShowsDungeonInThatLanguage() {
		TestGame.Fresh();
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonRU", "click ButtonRun", "wait 2");
		Assert.Equal("RU", GV.vSave.LangType);
		Assert.Equal(GV.cRunScene, Scene());
		Assert.NotNull(GV.cDungeon.CurrentRoom);
		Assert.Contains("lang_SayDialogNext: Далее", Host.Look());
	}

	//Новый профиль: "+" -> язык -> имя с клавиатуры и экранных клавиш -> мир 1 на выбранном языке
	[Fact]
	public void NewProfileSavesNameAndStartsWorldOne() {
		TestGame.Fresh();
		Profiles("BOB");
		Host.Start(GV.cSceneWorlds);
		// Down then Take picks "+", which starts a new profile.
		TestGame.Run("press ButtonDownKey", "press ButtonTake");
		Assert.Contains("LangCaption: WHAT LANGUAGE DO YOU SPEAK?", Host.Look());
		TestGame.Run("press ButtonNextKey");
		Assert.Contains("LangCaption: НА КАКОМ ЯЗЫКЕ К ТЕБЕ ОБРАЩАТЬСЯ?", Host.Look());
		// "An x" minus two Backspaces is "AN". KeyN adds N, and Space followed by Backspace adds
		// nothing. The name shows upper case as ANN.
		TestGame.Run("press ButtonTake", "type An x", "key Backspace", "key Backspace", "click KeyN", "key Space", "key Backspace");
		Assert.Contains("PreviewNewName: ANN", Host.Look());
		TestGame.Run("click ButtonEnterName", "wait 2");
		Assert.Equal(new[] { "BOB", "ANN" }, GV.vSaveGlobal.Names.Where(n => n != null));
		Assert.Equal("ANN", GV.vSaveGlobal.LastName);
		// The save name ends with _U plus the name and _G plus the difficulty.
		Assert.EndsWith("_UANN_Geasy", GV.SaveName);
		Assert.Equal("RU", GV.vSave.LangType);
		Assert.Equal(GV.cRunScene, Scene());
		Assert.Equal(1, GV.vSave.CurrWorld);
		Assert.NotNull(GV.cDungeon.CurrentRoom);
	}

	//Существующий профиль: выбор в списке и забег с его мира и уровня (сохраненных в прошлом забеге)
	[Fact]
	public void ExistingProfileOpensRunAtItsWorldAndLevel() {
		TestGame.Fresh();
		Profiles("ANN", "BOB");
		Host.Start(GV.cSceneWorlds);
		TestGame.Run("press ButtonUpKey");
		Assert.Contains("PreviewName: ANN", Host.Look());
		TestGame.Run("press ButtonTake", "wait 1");
		GV.vSave.CurrWorld = 2;
		GV.vSave.CurrLevel = 3;
		GV.Save();
		Host.Start(GV.cSceneWorlds);
		// The second Take without moving opens ANN, the last profile used, at the saved world and
		// level.
		TestGame.Run("press ButtonTake", "wait 1");
		Assert.Equal(GV.cRunScene, Scene());
		Assert.Equal("ANN", GV.UserName);
		Assert.Equal(2, GV.vSave.CurrWorld);
		Assert.Equal(3, GV.vSave.CurrLevel);
		Assert.NotNull(GV.cDungeon.CurrentRoom);
	}

	//Пять имен: Right Ctrl + Left Shift + Delete удаляет выбранное, экран открывается заново без него
	[Fact]
	public void FiveNamesKeyComboDeletesSelectedName() {
		TestGame.Fresh();
		Profiles("ANN", "BOB", "CID", "DAN", "EVE");
		Host.Start(GV.cSceneWorlds);
		TestGame.Run("press ButtonUpKey", "press ButtonUpKey", "key RightControl LeftShift Delete", "wait 0.1");
		Assert.Equal(new[] { "ANN", "BOB", "DAN", "EVE" }, GV.vSaveGlobal.Names.Where(n => n != null));
		Assert.Equal(GV.cSceneWorlds, Scene());
		string look = Host.Look();
		Assert.Contains("NameText2: DAN", look);
		Assert.Contains("NameText4: +", look);
	}

	//Esc: ввод имени -> язык -> список имен -> выход из игры
	[Fact]
	public void EscGoesBackThenQuits() {
		TestGame.Fresh();
		Profiles("ANN");
		Host.Start(GV.cSceneWorlds);
		// Down and Take pick "+", the second Take confirms the language, and Esc then leaves name
		// entry.
		TestGame.Run("press ButtonDownKey", "press ButtonTake", "press ButtonTake", "press ButtonEsc");
		Assert.Contains("LangCaption", Host.Look());
		TestGame.Run("press ButtonEsc");
		Assert.Contains("lang_ChooseProfile", Host.Look());
		Assert.False(Engine.QuitRequested);
		TestGame.Run("press ButtonEsc");
		Assert.True(Engine.QuitRequested);
	}

	//Пустое или из пробелов имя, или ButtonTake без джойстика, ничего не запускают; имя не длиннее 26 знаков
	[Fact]
	public void NameEntryStartsNothingWithoutNameOrConfirm() {
		TestGame.Fresh();
		Host.Start(GV.cSceneWorlds);
		TestGame.Run("press ButtonTake", "key Space", "key Space", "click ButtonEnterName", "wait 1.5");
		Assert.Equal(GV.cSceneWorlds, Scene());
		Assert.Contains("EnterCaption", Host.Look());
		Assert.All(GV.vSaveGlobal.Names, n => Assert.Null(n));
		// 31 characters are typed. Two leading spaces plus 24 letters reach the 26-character
		// limit.
		TestGame.Run("type ABCDEFGHIJKLMNOPQRSTUVWXYZ12345", "press ButtonTake", "wait 1.5");
		Assert.Equal(GV.cSceneWorlds, Scene());
		Assert.Contains("PreviewNewName:   ABCDEFGHIJKLMNOPQRSTUVWX", Host.Look());
		Assert.DoesNotContain("WXY", Host.Look());
		Assert.All(GV.vSaveGlobal.Names, n => Assert.Null(n));
		//С джойстиком ButtonTake подтверждает имя
		Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount = 1;
		TestGame.Run("press ButtonTake", "wait 1.5");
		Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount = 0;
		Assert.Equal("  ABCDEFGHIJKLMNOPQRSTUVWX", GV.vSaveGlobal.LastName);
		Assert.Equal(GV.cRunScene, Scene());
	}

	//Меньше пяти имен: кнопки удаления нет, комбинация ничего не удаляет
	[Fact]
	public void FewerThanFiveNamesNothingDeleted() {
		TestGame.Fresh();
		Profiles("ANN", "BOB", "CID", "DAN");
		Host.Start(GV.cSceneWorlds);
		TestGame.Run("key RightControl LeftShift Delete", "wait 0.1");
		Assert.Equal(new[] { "ANN", "BOB", "CID", "DAN" }, GV.vSaveGlobal.Names.Where(n => n != null));
		Assert.DoesNotContain("lang_Delete", Host.Look());
		Assert.Equal("no active object named ButtonDelete", TestGame.Run("click ButtonDelete"));
	}
}
