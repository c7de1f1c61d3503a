/*
 * Exercises mentors, dialogues, quests, quizzes, the log, the map, the owl and the robot by
 * driving the game with Host and TestGame commands and checking the text of Host.Look and fields
 * of GV. Each test begins with Start, which resets the global state through TestGame.Fresh and
 * clicks through the title screen. Helpers then change the save or the scene directly:
 * AfterWorld2Boss fakes a cleared world 2, Near moves the hero to an object, and Kill spawns
 * monsters and kills them. Rerun writes CurrWorld and reloads the run scene, so any change to
 * GV.vSave must come before it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

//Наставники, диалоги, задания, викторины, журнал, карта, сова и робот
public class MissionsTests {
	//Новый профиль: титульный экран, язык, забег (в хабе); w > 1 - затем забег в мире w
	static void Start(int w = 1, string lang = "ButtonEN") {
		// Gives a new prefs file, empty saves, cleared loader singletons, zeroed move and shoot
		// axes and random seed 1 by default.
		TestGame.Fresh();
		//Загрузчик достижений хранит открытые прошлым тестом
		typeof(AchiveLoader).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host.Start(GV.cStartScene);
		// The language button sets the profile language that later texts are checked in, such as
		// the Russian lines of DialogueShowsLinesInProfileLanguageThenGameRuns.
		TestGame.Run("click " + lang, "click ButtonRun", "wait 0.1");
		// With w = 1 the test stays in the hub reached by ButtonRun.
		if (w > 1) Rerun(w);
	}

	//Хаб после вступления: реплика со звуком идет дальше сама, две - по кнопке
	static void Hub() {
		Start();
		TestGame.Run("wait 1.2", "press ButtonSpace", "press ButtonSpace");
	}

	//Следующий забег профиля в мире w
	static void Rerun(int w) {
		GV.vSave.CurrWorld = w;
		// Saved before the run scene loads, so the new scene starts in world w.
		GV.Save();
		Host.Start(GV.cRunScene);
		// 0.3 s of game time lets the scene build before any assertion reads it.
		Engine.Run(0.3f);
	}

	//Босс мира 2 повержен (как в GameRoom): миссии наставникам, червяк 1 виден; снова хаб
	static void AfterWorld2Boss() {
		GV.vSave.InWorld = 2;
		// With InWorld = 2, CheckConditions adds the mentor missions 22000 and 12000, as
		// BossClearsAddEachMentorMissionOnce shows.
		GV.cMentorCtl.CheckConditions();
		// Index 0 makes the first mentor, Warm1, visible after the reload.
		GV.vSave.WormsVisible[0] = 1;
		Rerun(1);
	}

	//Герой у объекта (превью обновляется раз в 0.5 с)
	static void Near(string name) {
		// Only active objects count, so inactive copies with the same name are skipped; the hero
		// stands 0.9 units below the object.
		GV.MyHero.transform.position = Engine.Objects().First(g => g.name == name && g.activeInHierarchy).transform.position + Vector3.down * 0.9f;
		// 0.6 s is longer than the 0.5 s preview interval, so the action text has refreshed at
		// least once.
		Engine.Run(0.6f);
	}

	//n монстров вида id в комнате гибнут от ударов
	static void Kill(int id, int n) {
		Room r = GV.cDungeon.CurrentRoom;
		List<HP_ctl> l = new List<HP_ctl>();
		// Monsters spawn at x = 2 with y = i - 1, so for n = 3 they stand at y = -1, 0 and 1.
		for (int i = 0; i < n; i++) l.Add(GV.cDoodlesMngr.GetDoodle(id, new Vector3(2f, i - 1f, 0f), r.cGameRoom.RoomObjs, r).GetComponent<HP_ctl>());
		// At most five rounds of 0.25 s; each round hits every living monster for 100000, and the
		// loop stops early once none has HP left.
		for (int k = 0; k < 5 && l.Any(h => h.currHP > 0); k++) {
			Engine.Run(0.25f);
			foreach (HP_ctl h in l) if (h.currHP > 0) h.ChangeHP(100000);
		}
		// Gives the deaths time to be processed, so kill counters and drops are in place before
		// the caller checks them.
		Engine.Run(0.3f);
	}

	//Герой у обелиска научной комнаты мира 2
	static void ScienceObelisk() {
		DungeonTests.Profile(2);
		DungeonTests.WalkInto(DungeonTests.Rooms().First(r => r.cRoomType == eRoomType.science_room));
		Near("Obeliskscience_room(Clone)");
	}

	static Mission_c Quest() {
		TestGame.Run("click QuestGiver", "press ButtonSpace");
		// The mission just taken is expected to be the last one in aMission.
		return GV.cMissionsCtl.aMission.Last();
	}

	[Fact]
	public void MentorListsMissionsAndTakingOnePlaysItsDialogue() {
		Hub();
		AfterWorld2Boss();
		Near("Warm1");
		Assert.Contains("text MentorAction: Talk", Host.Look());
		// Space opens the mentor's mission list at the first entry, 1/2.
		string s = TestGame.Run("press ButtonSpace", "look");
		Assert.Contains("text MentorMission0Text: Menotaur's second advice", s);
		Assert.Contains("text MentorMission1Text: Menotaur's find", s);
		Assert.Contains("text MentorCnt: 1/2", s);
		Assert.Contains("text MentorCnt: 2/2", TestGame.Run("press ButtonNextName", "look"));
		// ButtonX takes the selected mission and starts its dialogue.
		Assert.Contains("text SayDialogStory: This world's artefacts are stronger than the last ones.", TestGame.Run("press ButtonX", "look"));
	}

	[Fact]
	public void DialogueShowsLinesInProfileLanguageThenGameRuns() {
		Start(1, "ButtonRU");
		string s = Host.Look();
		Assert.Contains("text SayDialogStory: Ты очнулся в Геофронте. Здесь живут червячки-наставники.", s);
		Assert.Contains("image SayDialogFon: intro", s);
		Assert.Equal("intro", AudioSource.LastPlayed);
		//Реплика со звуком: "Далее" скрыто, пробел ее не листает
		Assert.Contains("Здесь живут червячки-наставники.", TestGame.Run("press ButtonSpace", "look"));
		Assert.Contains("Подходи к ним и говори", TestGame.Run("wait 1.2", "look"));
		Assert.Contains("Возьми оружие", TestGame.Run("click ButtonSayDialogNext", "look"));
		// The dialogue keeps the game paused until its last line is closed with Space.
		Assert.Equal(tStatus.pause, GV.GameStatus);
		Assert.DoesNotContain("SayDialogStory", TestGame.Run("press ButtonSpace", "look"));
		Assert.Equal(tStatus.run, GV.GameStatus);
		Assert.False(GV.cMissionsCtl.GetMissionByID(11).bActive);
	}

	//Задание из комнаты заданий, убийства засчитываются, награда - из списка в паузе
	[Fact]
	public void QuestCountsKillsAndPrizeIsTakenFromPauseList() {
		Start(2);
		Assert.Contains("text SayDialogStory: Kill two monsters and the reward is yours.", TestGame.Run("click QuestGiver", "look"));
		TestGame.Run("press ButtonSpace");
		Mission_c m = GV.cMissionsCtl.aMission.Last();
		// Spawns and kills exactly the needed count of each required monster kind.
		foreach (GidCtl_c g in m.NeededObj) Kill(g.gID, g.cNeedCount);
		string s = Host.Look();
		Assert.Contains("text InfoName: The hunt", s);
		Assert.Contains("text InfoDesc: Request done, take your reward in the Quest list", s);
		Assert.Contains("image LogImage4: " + m.cMissionSprite, s);
		// ButtonY opens the pause menu and ButtonPrevMenu reaches the quest list, where Mission0
		// is this quest.
		s = TestGame.Run("press ButtonY", "press ButtonPrevMenu", "look");
		Assert.True(m.bFinished);
		Assert.Contains("text Mission0Need0Text: " + m.NeededObj[0].cCount + "/" + m.NeededObj[0].cNeedCount, s);
		Assert.Contains("image MissionDone0: done", s);
		// ButtonA takes the reward and ButtonY closes the menu, so the prize appears in the room.
		s = TestGame.Run("press ButtonA", "press ButtonY", "look");
		Assert.True(m.bPrized);
		//Награда в комнате
		foreach (GidCtl_c g in m.PrizeObj) Assert.Matches("artefact " + g.gID + " .*\\(room -?[0-4][.\\d]* -?[0-2][.\\d]*\\)", s);
	}

	[Fact]
	public void QuizRightAnswerGivesPrize() {
		ScienceObelisk();
		// ButtonUse at the obelisk opens the quiz; answer 1 is labelled Six.
		Assert.Contains("text QuizDialogAnswer1Text: Six", TestGame.Run("press ButtonUse", "look"));
		string s = TestGame.Run("press ButtonX", "look");
		Assert.Contains("text QuizDialogAnswerResultText: Right! Take your reward.", s);
		Assert.Contains("image QuizDialogAnswerRight0: right", s);
		TestGame.Run("press ButtonSpace");
		// After this kill, prize artefact 2101 is expected; the wrong-answer test repeats the kill
		// and expects none.
		Kill(1001, 1);
		Assert.Contains("artefact 2101 Heart", Host.Look());
		Assert.True(GV.cMissionsCtl.GetMissionByID(2001).bPrized);
	}

	[Fact]
	public void LogShowsAchievementsAndArtefactsWithPictures() {
		Start(2);
		Assert.Contains("image LogImage4: ach_first_steps", Host.Look());
		// The hero is placed on the spawned artefact 2102 and picks it up, so its sprite takes log
		// slot 4 and the achievement moves up to slot 3.
		GV.MyHero.transform.position = GV.cArtefactMngr.GetArt(2102, new Vector3(1f, 0f, 0f), GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs).transform.position;
		Engine.Run(0.2f);
		string s = Host.Look();
		Assert.Contains("image LogImage4: " + GV.cArtefactMngr.GetArtSprite(GV.cArtefactMngr.GetArtStrById(2102)).name, s);
		Assert.Contains("image LogImage3: ach_first_steps", s);
	}

	[Fact]
	public void MapTutorialAndRobotSuit() {
		Hub();
		// RobotSuitIsSavedAndTakenOffNextVisit sets only index 5 before it visits TheRobot.
		GV.vSave.WormsVisible[3] = 1;
		GV.vSave.WormsVisible[5] = 1;
		Rerun(1);
		Near("TheMap");
		Assert.Contains("text MentorAction: Examine", Host.Look());
		Assert.Contains("image Map: map", TestGame.Run("press ButtonSpace", "look"));
		Assert.DoesNotContain("image Map: map", TestGame.Run("press ButtonSpace", "look"));
		Near("TheOwl");
		Assert.Contains("image Tutorial: tutorial", TestGame.Run("press ButtonSpace", "look"));
		Assert.DoesNotContain("image Tutorial", TestGame.Run("press ButtonSpace", "look"));
		GV.MyHero.EquipArt[1] = 2301;
		GV.cGuiCtl.RefreshSkillBtns();
		// Art in equipment slot 1 shows on the first skill button.
		Assert.Equal(2301, GV.cGuiCtl.SkillsBtns[0].gID);
		Near("TheRobot");
		Assert.Contains("image Robot: robot", TestGame.Run("press ButtonSpace", "look"));
		Assert.StartsWith("HeroRobot", GV.MyHero.name);
		Assert.Equal(1, GV.vSave.currSuitIdx);
		//Кнопки скиллов - по снаряжению нового героя (Init дошел до конца)
		Assert.Equal(new[] { 0, 0 }, GV.cGuiCtl.SkillsBtns.Select(c => c.gID));
		Assert.Contains("image SkillBtn1Image: empty", Host.Look());
		// 5.1 s after the suit change the game is running again.
		TestGame.Run("wait 5.1");
		Assert.Equal(tStatus.run, GV.GameStatus);
	}

	//Правила и ветки

	[Fact]
	public void FinishedMentorMissionGoesLastAndSpaceClosesList() {
		Hub();
		AfterWorld2Boss();
		Near("Warm1");
		// Opens the list, takes mission 22000 and pages through its dialogue, after which the list
		// shows again.
		TestGame.Run("press ButtonSpace", "press ButtonX", "press ButtonSpace", "press ButtonSpace");
		string s = Host.Look();
		Assert.Contains("text MentorMission0Text: Menotaur's find", s);
		Assert.Contains("text MentorMission1Text: Menotaur's second advice", s);
		Assert.Contains("image MentorMissionNew0", s);
		Assert.DoesNotContain("image MentorMissionNew1", s);
		Assert.True(GV.cMissionsCtl.GetMissionByID(22000).bFinished);
		// The selection starts at 1/2, so PriorName wraps to the last entry, 2/2.
		Assert.Contains("text MentorCnt: 2/2", TestGame.Run("press ButtonPriorName", "look"));
		Assert.DoesNotContain("MentorCnt", TestGame.Run("press ButtonSpace", "look"));
		Assert.Equal(tStatus.run, GV.GameStatus);
	}

	//Миссии наставника - только миссии мира из данных, каждая один раз
	[Fact]
	public void BossClearsAddEachMentorMissionOnce() {
		Start();
		Assert.Empty(GV.cMentorCtl.aWormMission);
		GV.vSave.InWorld = 2;
		GV.cMentorCtl.CheckConditions();
		// The second call must not add the same missions again.
		GV.cMentorCtl.CheckConditions();
		Assert.Equal(new[] { 22000, 12000 }, GV.cMentorCtl.aWormMission.Select(w => w.mID));
	}

	[Fact]
	public void OtherKillsDontCountAndUnmetQuestGivesNoPrize() {
		Start(2);
		Mission_c m = Quest();
		// Monster 1001 is not among this quest's needed kinds, so every counter stays at 0.
		Kill(1001, 1);
		Assert.All(m.NeededObj, g => Assert.Equal(0, g.cCount));
		string s = TestGame.Run("press ButtonY", "press ButtonPrevMenu", "look");
		Assert.Contains("text Mission0Need0Text: 0/", s);
		Assert.DoesNotContain("MissionDone0", s);
		s = TestGame.Run("press ButtonA", "press ButtonY", "look");
		Assert.False(m.bPrized);
		foreach (GidCtl_c g in m.PrizeObj) Assert.DoesNotContain("artefact " + g.gID + " ", s);
	}

	[Fact]
	public void QuizWrongAnswerShowsFailureAndGivesNoPrize() {
		ScienceObelisk();
		// Clicking answer 1, Six, directly gives the wrong result, while ButtonX in
		// QuizRightAnswerGivesPrize gives the right one.
		Assert.Contains("text QuizDialogAnswerResultText: Wrong! The sphinx stays silent.", TestGame.Run("press ButtonUse", "click QuizDialogAnswer1", "look"));
		TestGame.Run("press ButtonSpace");
		Kill(1001, 1);
		Assert.DoesNotContain("artefact 2101", Host.Look());
		Assert.False(GV.cMissionsCtl.GetMissionByID(2001).bPrized);
	}

	//Костюм сохранен; снимают у робота
	[Fact]
	public void RobotSuitIsSavedAndTakenOffNextVisit() {
		Hub();
		GV.vSave.WormsVisible[5] = 1;
		Rerun(1);
		Near("TheRobot");
		TestGame.Run("press ButtonSpace", "wait 5.1");
		// An empty Save_c in memory means the robot suit can only come from the saved prefs file
		// when the scene reloads.
		GV.vSave = new Save_c();
		Host.Start(GV.cRunScene);
		Engine.Run(0.3f);
		Assert.StartsWith("HeroRobot", GV.MyHero.name);
		Near("TheRobot");
		Assert.Contains("text MentorAction: Change suit", Host.Look());
		TestGame.Run("press ButtonSpace");
		Assert.StartsWith("Hero(", GV.MyHero.name);
		// Taking the suit off restores suit index 0 and the plain hero.
		Assert.Equal(0, GV.vSave.currSuitIdx);
	}
}
