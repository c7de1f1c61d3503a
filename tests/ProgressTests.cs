using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests {
	/// <summary>
	/// Wait times are formatted as "1.5" and never "1,5", whatever the machine's locale.
	/// </summary>
	static CultureInfo ci = CultureInfo.InvariantCulture;

	//Новый профиль на экране профилей: "+", язык, имя; мир 1, вступление пролистано
	static void NewProfile(string name, string lang) {
		Host.Start(GV.cSceneWorlds);
		// A non-empty LastName means the list already holds a name, so the cursor is moved to the
		// "+" entry first.
		if (GV.vSaveGlobal.LastName != string.Empty) TestGame.Run("press ButtonDownKey", "press ButtonTake");
		TestGame.Run("click Lang" + lang, "click ButtonLangNext", "type " + name, "click ButtonEnterName", "wait 1.5");
		// Clicks through the intro at most 8 times, 0.4 s apart, and stops as soon as the status
		// is run.
		for (int i = 0; i < 8 && GV.GameStatus != tStatus.run; i++) TestGame.Run("click ButtonSayDialogNext", "wait 0.4");
	}

	//Игрок ведет героя к точке: по горизонтали, потом по вертикали
	static void WalkTo(Vector3 p) {
		foreach (string a in new[] { "MoveH", "MoveV" }) {
			float d = a == "MoveH" ? p.x - GV.MyHero.transform.position.x : p.y - GV.MyHero.transform.position.y;
			// The hold time is distance divided by MaxSpeed. For example, 3 units at speed 6 gives
			// "wait 0.5". The axis is released afterwards so the hero stops.
			TestGame.Run("axis " + a + " " + Math.Sign(d), "wait " + (Math.Abs(d) / GV.MyHero.MaxSpeed).ToString(ci), "axis " + a + " 0");
		}
	}

	//Хаб: герой берет Ручку и идет в портал; открывается мир 2
	static void ToWorld2() {
		// Assumes the first active artefact in the hub is the one to take.
		WalkTo(Engine.Objects().First(g => g.activeInHierarchy && g.GetComponent<ArtefatCtl>() != null).transform.position);
		WalkTo(Engine.Objects().First(g => g.activeInHierarchy && g.name == "PortalNext").transform.position);
		TestGame.Run("wait 1");
	}

	//Статика GV и загрузчиков таблиц с нуля, как в новом процессе
	static void Statics() {
		typeof(GV).TypeInitializer.Invoke(null, null);
		//Invoke не пересоздает сохранения: в новом процессе они пустые до чтения
		GV.vSave = new Save_c();
		GV.vSaveGlobal = new Save_global_c();
		foreach (Type t in typeof(GV).Assembly.GetTypes()) {
			FieldInfo fi = t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
			// Only fields whose type is their own class count as singletons. Other fields named
			// instance are left alone.
			if (fi != null && fi.FieldType == t) fi.SetValue(null, null);
		}
	}
	static void Fresh() {
		TestGame.Fresh(3);
		Statics();
	}

	//Монета или ключ падает к ногам героя, он их подбирает
	static void Drop(int id) {
		Transform tr = GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs;
		// GetArt takes a position local to RoomObjs, so the hero's world position is converted
		// first.
		GV.cArtefactMngr.GetArt(id, tr.InverseTransformPoint(GV.MyHero.transform.position), tr);
		TestGame.Run("wait 0.2");
	}

	//Герой у двери родительской (пройденной) комнаты идет в дверь комнаты r
	static void Enter(Room r) {
		Room p = r.parent;
		// The parent room is made current and running so its doors respond.
		GV.cDungeon.CurrentRoom = p;
		p.GRStatus = tGameRoomStatus.run;
		int dx = r.x - p.x, dy = r.y - p.y;
		// Horizontal offset is checked first. Adjacent rooms differ in only one of dx and dy.
		Transform sp = dx > 0 ? p.cGameRoom.doorRightSpawn : dx < 0 ? p.cGameRoom.doorLeftSpawn : dy > 0 ? p.cGameRoom.doorUpSpawn : p.cGameRoom.doorDownSpawn;
		GV.MyHero.transform.position = new Vector3(sp.position.x, sp.position.y, -.5f);
		// For adjacent rooms dx and dy are -1, 0 or 1. The axis is held 0.3 s, then released, and
		// 1 s is left for the transition.
		TestGame.Run("axis MoveH " + dx, "axis MoveV " + dy, "wait 0.3", "axis MoveH 0", "axis MoveV 0", "wait 1");
		Assert.Same(r, GV.cDungeon.CurrentRoom);
	}

	//Новый запуск программы: тот же файл сохранений (копия: PlayerPrefs читает его заново)
	static void Restart() {
		string f = Environment.GetEnvironmentVariable("ZELDATYPE_PREFS");
		// The original file is left untouched. Calling Restart again copies to ".r.r".
		File.Copy(f, f + ".r", true);
		Environment.SetEnvironmentVariable("ZELDATYPE_PREFS", f + ".r");
		Statics();
	}

	//Профиль выбран в списке экрана профилей (ButtonTake на выделенном имени)
	static void ChooseProfile(params string[] moves) {
		Host.Start(GV.cSceneWorlds);
		TestGame.Run(moves);
		TestGame.Run("press ButtonTake", "wait 1.5");
	}

	static string Label(string name) {
		// FindObjectsOfTypeAll also finds labels that sit in inactive panels.
		return Resources.FindObjectsOfTypeAll<Text>().First(t => t.name == name).text;
	}

	static int Count(eAchCntType t) {
		return AchiveLoader.GetCntValue(eLocType.None, eWeapon.None, eSkill.None, 0, t);
	}

	//Ручка и мир 2: счетчики растут, открыты "Первые шаги" и "Собиратель" (инфо, журнал), остальные нет
	[Fact]
	public void AchievementsUnlockWithInfoAndLog() {
		Fresh();
		NewProfile("BOB", "EN");
		Assert.Equal(1, Count(eAchCntType.LocCnt));
		ToWorld2();
		Assert.Equal(1, Count(eAchCntType.ArtCnt));
		string look = Host.Look();
		Assert.Contains("text InfoDesc: Achievement unlocked", look);
		Assert.Contains("image LogImage3: ach_first_steps", look);
		Assert.Contains("image LogImage4: ach_collector", look);
		// Zeros in TakenAchives are empty slots.
		Assert.Equal(new[] { 1, 2 }, AchiveLoader.GI.TakenAchives.Where(i => i != 0).OrderBy(i => i));
	}

	//Счетчики: без локации каждая ячейка растет раз; счет одного монстра не трогает общий; ID монстра в таблице целиком
	[Fact]
	public void AchievementCountsGoOnceIntoEachCell() {
		Fresh();
		NewProfile("BOB", "EN");
		int all = Count(eAchCntType.DoodCnt), pen = AchiveLoader.GetCntValue(eLocType.None, eWeapon.Pen, eSkill.None, 0, eAchCntType.DoodCnt);
		AchiveLoader.SetCntValue(eLocType.None, eWeapon.Pen, eSkill.None, 1002, eAchCntType.DoodCnt, 1);
		// Two different monster IDs: the total and the Pen count each grow by 2, and each ID's own
		// cell grows by 1.
		AchiveLoader.SetCntValue(eLocType.None, eWeapon.Pen, eSkill.None, 2001, eAchCntType.DoodCnt, 1);
		Assert.Equal(all + 2, Count(eAchCntType.DoodCnt));
		Assert.Equal(pen + 2, AchiveLoader.GetCntValue(eLocType.None, eWeapon.Pen, eSkill.None, 0, eAchCntType.DoodCnt));
		Assert.Equal(1, AchiveLoader.GetCntValue(eLocType.None, eWeapon.None, eSkill.None, 1, eAchCntType.DoodCnt));
		Assert.Equal(1, AchiveLoader.GetCntValue(eLocType.None, eWeapon.None, eSkill.None, 2001, eAchCntType.DoodCnt));
		// Reading the counters does not change them.
		Assert.Equal(all + 2, Count(eAchCntType.DoodCnt));
		// Achievement 4 is pointed at monster 2001, so 3 kills in World2 unlock it on
		// CheckAchives.
		AchiveLoader.GI.AchiveStaff[4].DoodID = 2001;
		AchiveLoader.SetCntValue(eLocType.World2, eWeapon.Pen, eSkill.None, 2001, eAchCntType.DoodCnt, 3);
		AchiveLoader.CheckAchives();
		Assert.Contains(4, AchiveLoader.GI.TakenAchives);
	}

	//Перезапуск, тот же профиль: мир 2, собранное, надетое, монеты, ключи, миссии; достижения не открываются снова
	[Fact]
	public void SavedRunResumesAfterRestart() {
		Fresh();
		NewProfile("BOB", "EN");
		Drop(1);
		Drop(2);
		ToWorld2();
		Restart();
		ChooseProfile();
		string look = Host.Look();
		Assert.Contains("dungeon: 25 rooms, world 2 level 1", look);
		// Drop(1) and Drop(2) end up as one coin and one key.
		Assert.Contains("coins 1, keys 1", look);
		Assert.Equal(new[] { 2001 }, GV.MyHero.CollectedArt);
		Assert.Equal(eWeapon.Pen, GV.MyHeroWeapon.WeaponType);
		Assert.Contains(GV.cMissionsCtl.aMission, m => m.mID == 11);
		// Achievements restored from the save must not show the unlock message again.
		Assert.DoesNotContain("Achievement unlocked", look);
		Assert.Equal(new[] { 1, 2 }, AchiveLoader.GI.TakenAchives.Where(i => i != 0).OrderBy(i => i));
	}

	//Титульный экран: забег кнопкой, мир 2; после перезапуска язык и кнопка забега продолжают мир 2, профили на месте
	[Fact]
	public void TitleScreenRunResumesAfterRestart() {
		Fresh();
		GV.vSaveGlobal.Names[0] = "BOB";
		GV.SaveGlobal();
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonEN", "click ButtonRun", "wait 1.5");
		for (int i = 0; i < 8 && GV.GameStatus != tStatus.run; i++) TestGame.Run("click ButtonSayDialogNext", "wait 0.4");
		ToWorld2();
		Restart();
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonRU", "click ButtonRun", "wait 1.5");
		Assert.Contains("dungeon: 25 rooms, world 2 level 1", Host.Look());
		Assert.Equal("BOB", GV.vSaveGlobal.Names[0]);
	}

	//Два профиля: у каждого свое сохранение (ключи по имени)
	[Fact]
	public void TwoProfilesKeepSeparateSaves() {
		Fresh();
		NewProfile("BOB", "EN");
		ToWorld2();
		Restart();
		NewProfile("ANN", "RU");
		Assert.Contains("world 1 level 1", Host.Look());
		Assert.Empty(GV.MyHero.CollectedArt);
		Restart();
		// With two profiles, one step up selects BOB.
		ChooseProfile("press ButtonUpKey");
		Assert.Equal("BOB", GV.UserName);
		Assert.Equal(2, GV.vSave.CurrWorld);
		Assert.Equal(new[] { 2001 }, GV.MyHero.CollectedArt);
	}

	//Тексты lang_ и сообщения на языке профиля; фразы нет в таблице - "нема"
	[Fact]
	public void LanguageOfProfileTranslatesTextsAndMessages() {
		Fresh();
		NewProfile("ANN", "RU");
		Assert.Equal("Задания", Label("lang_Quests"));
		Assert.Equal("Достижение открыто", LangLoader.GI.CheckAndReplace("Достижение открыто"));
		// A phrase missing from the table comes back with "нема " in front of it.
		Assert.Equal("нема Нет такой фразы", LangLoader.GI.CheckAndReplace("Нет такой фразы"));
		Restart();
		NewProfile("BOB", "EN");
		Assert.Equal("Quests", Label("lang_Quests"));
		// Lookup keys are the Russian phrases, so an English profile gets the English text.
		Assert.Equal("Achievement unlocked", LangLoader.GI.CheckAndReplace("Достижение открыто"));
	}

	//HUD: полосы полны с начала, I прячет и показывает, ButtonM меняет карту, удар монстра - контейнеры и вспышка
	[Fact]
	public void HudFollowsHeroAndKeys() {
		Fresh();
		NewProfile("BOB", "EN");
		string look = Host.Look();
		Assert.DoesNotContain("HeroHpBar: bar_hp fill", look);
		Assert.Contains("image MpFull2: mp_full", look);
		Assert.Contains("image MapSmall: map_small", look);
		Assert.DoesNotContain("text Coins: x0", TestGame.Run("key I", "look"));
		Assert.Contains("text Coins: x0", TestGame.Run("key I", "look"));
		look = TestGame.Run("press ButtonM", "look");
		Assert.Contains("image MapBig: map_big", look);
		Assert.DoesNotContain("MapSmall", look);
		ToWorld2();
		Room r = GV.cDungeon.rooms.Cast<Room>().First(x => x != null && x.parent == GV.cDungeon.CurrentRoom && x.x < x.parent.x);
		Enter(r);
		MonsterCtl m = r.cGameRoom.RoomObjs.GetComponentsInChildren<MonsterCtl>().First(x => x.DoodStr.DoodID == 2001);
		for (int i = 0; i < 4 && GV.MyHero.cHPCtl.currHP == 150; i++) WalkTo(m.transform.position);
		look = Host.Look();
		Assert.Contains("image LowHP: low_hp", look);
		Assert.Contains("image HpEmpty2: hp_empty", look);
		// 0.67 is the HP share left after the hit, for example 100 of 150.
		Assert.Contains("HeroHpBar: bar_hp fill 0.67", look);
		Assert.DoesNotContain("LowHP", TestGame.Run("wait 1.1", "look"));
	}

	//Звуки на громкости профиля; музыка - снимок комнаты (бой, обелиски, босс); шаги - микшер "StepsVol"
	[Fact]
	public void SoundsAtProfileVolumeAndMusicFollowsRoom() {
		Fresh();
		GV.vSaveGlobal.VolumeSound = 0.4f;
		GV.SaveGlobal();
		StringWriter sw = new StringWriter();
		TextWriter old = Console.Out;
		// Output is restored in finally, so a failure inside does not leave the console
		// redirected.
		Console.SetOut(sw);
		try {
			NewProfile("BOB", "EN");
			ToWorld2();
		}
		finally { Console.SetOut(old); }
		Assert.Contains("[sound] change_key vol 0.4", sw.ToString());
		Assert.Contains("[sound] art_start vol 0.2", sw.ToString());
		Assert.Contains("[snapshot] world1_Loop", sw.ToString());
		Assert.Contains("music: world2_Loop, steps volume -12 dB", Host.Look());
		Room[] aRooms = GV.cDungeon.rooms.Cast<Room>().Where(x => x != null).ToArray();
		// A battle room that has a science room as a child, so Enter can reach the science room
		// after the battle room has been passed.
		Room b = aRooms.First(x => x.cRoomType == eRoomType.battle_room && x.children.Any(c => c.cRoomType == eRoomType.science_room));
		Enter(b);
		Assert.Contains("music: world2_Loop, steps volume -80 dB", Host.Look());
		//Пули героя добивают монстров
		foreach (HP_ctl h in b.cGameRoom.RoomObjs.GetComponentsInChildren<HP_ctl>()) for (int i = 0; i < 4 && !h.killed; i++) {
			// Damage of twice maxHP per try, at most 4 tries per monster.
			h.ChangeHP((int)h.maxHP * 2);
			TestGame.Run("wait 0.25");
		}
		Assert.Contains("music: world2_Loop, steps volume -12 dB", TestGame.Run("wait 0.5", "look"));
		Enter(aRooms.First(x => x.cRoomType == eRoomType.science_room));
		Assert.Contains("music: world2_Obelisks", Host.Look());
		Enter(aRooms.First(x => x.cRoomType == eRoomType.boss_room));
		Assert.Contains("music: world2_Boss", Host.Look());
	}
}
