/*
 * Drives boss and miniboss fights on seeded dungeons. Each test builds a profile with
 * DungeonTests.Profile, enters a boss room with DungeonTests.WalkInto, and then damages the HP_ctl
 * of r.BossRoom through input commands, direct ChangeHP calls, or the Kill and ClearRoom helpers.
 * Engine.Run advances time between steps. Asserts read BossCtl state, GUI objects, Host.Look text
 * and achievement counters, and the last two tests also reload the save to check what the fight
 * stored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests {
	/// <summary>
	/// Passes None and 0 for every filter except the counter type. Tests read it before a kill and
	/// expect it to be exactly one higher afterwards.
	/// </summary>
	static int Count(eAchCntType t) {
		return AchiveLoader.GetCntValue(eLocType.None, eWeapon.None, eSkill.None, 0, t);
	}

	/// <summary>
	/// First throws if the dungeon has no room of type t, so callers must know that one exists.
	/// </summary>
	static Room RoomOf(eRoomType t) {
		return DungeonTests.Rooms().First(r => r.cRoomType == t);
	}

	[Fact]
	public void MinibossBodyIsHurtOnlyAfterItsHeads() {
		//Подземелье с комнатой минибосса (их 0..3 на уровень)
		int seed = 3;
		// Seeds from 3 upward rebuild world 2 level 1 until a layout holds a miniboss room, since
		// the test needs one and not every seed gives one.
		DungeonTests.Profile(2, 1, seed);
		while (!DungeonTests.Rooms().Any(x => x.cRoomType == eRoomType.miniboss_room)) DungeonTests.Profile(2, 1, ++seed);
		Room r = RoomOf(eRoomType.miniboss_room);
		DungeonTests.WalkInto(r);
		BossCtl b = r.BossRoom.GetComponent<BossCtl>();
		string look = Host.Look();
		Assert.Contains("text lang_Boss:", look);
		Assert.Matches("text MiniBossName: \\w+ \\w+", look);
		Assert.True(GV.cGuiCtl.BossObj.activeSelf);
		Assert.Equal(3, b.MiniBossHolded.Count);
		HP_ctl body = r.BossRoom.cHPCtl;
		int nKills = Count(eAchCntType.MinibossCnt);
		// A positive ChangeHP is a hit, as Kill uses it to kill. While the three held entries
		// remain, a 100-point hit must leave the body at full HP.
		body.ChangeHP(100);
		Assert.Equal(body.maxHP, body.currHP);
		// ClearRoom kills monsters without a BossCtl before those with one, so the other monsters
		// die before the body is hit.
		DungeonTests.ClearRoom(r);
		Assert.True(body.killed);
		Assert.False(GV.cGuiCtl.BossObj.activeSelf);
		Assert.Equal(nKills + 1, Count(eAchCntType.MinibossCnt));
		Assert.Equal(tGameRoomStatus.run, r.GRStatus);
		Assert.DoesNotContain(" closed", Host.Look());
		Assert.Contains(" open", Host.Look());
	}

	[Fact]
	public void BossFightsThroughStagesAndItsDeathOpensThePortal() {
		DungeonTests.Profile(2, 1, 3);
		Room r = RoomOf(eRoomType.boss_room);
		Assert.False(r.cGameRoom.doorPortal.activeSelf);
		DungeonTests.WalkInto(r);
		BossCtl b = r.BossRoom.GetComponent<BossCtl>();
		HP_ctl h = r.BossRoom.cHPCtl;
		int nKills = Count(eAchCntType.BossCnt);
		Assert.Equal(eBossState.FullLife, b.cBossState);
		Assert.Contains("text MiniBossName: Edusoft", Host.Look());
		Assert.Contains(" closed", Host.Look());
		//Первые удары - выстрелы героя (кулак) осями в сторону босса
		Vector2 v = ((Vector2)(h.transform.position - GV.MyHero.transform.position)).normalized;
		// FormattableString.Invariant keeps a '.' decimal separator in any culture, so the command
		// reads e.g. "axis ShootH -0.8", not "-0,8". Fire is held for 1 s, released, and then 0.5
		// s pass.
		TestGame.Run(FormattableString.Invariant($"axis ShootH {v.x}"), FormattableString.Invariant($"axis ShootV {v.y}"), "wait 1", "axis ShootH 0", "axis ShootV 0", "wait 0.5");
		Assert.InRange(h.currHP, 1f, h.maxHP - 100f);
		Assert.Equal(h.currHP, b.currHP);
		// Contains matches any fill printed starting with 0.9, such as 0.9 or 0.93.
		Assert.Contains("image BossHp: bar_boss fill 0.9", Host.Look());
		h.bShielded = false;
		// currHP is at most maxHP − 100 here, so keeping 45% of it always leaves less than half of
		// maxHP. With maxHP 1000 and currHP 900, the hit is 495 and 405 remain.
		h.ChangeHP((int)(h.currHP * 0.55f));
		Engine.Run(0.25f);
		Assert.Equal(eBossState.HalfLife, b.cBossState);
		Assert.Equal(2, r.BossRoom.cAnim.GetInteger("Phase"));
		h.ChangeHP((int)(h.maxHP * 0.2f));
		Engine.Run(0.1f);
		Assert.Equal(eBossState.LittleLife, b.cBossState);
		Assert.Contains(r.cGameRoom.RoomObjs.GetComponentsInChildren<ExplotionCtl>(), e => e.name.StartsWith("BossExpl"));
		Assert.Equal(b.currHP / b.maxHP, GV.cGuiCtl.BossHp.fillAmount, 3);
		DungeonTests.Kill(h);
		Engine.Run(0.5f);
		Assert.Equal(0, r.currMonsters);
		Assert.False(GV.cGuiCtl.BossObj.activeSelf);
		Assert.Equal(nKills + 1, Count(eAchCntType.BossCnt));
		Assert.True(r.cGameRoom.doorPortal.activeSelf);
	}

	//Призванные Библиотекарем дудлы входят в его запас HP (полоса босса не проваливается)
	[Fact]
	public void LibrarianSummonsJoinItsHpPool() {
		DungeonTests.Profile(3, 2);
		Room r = RoomOf(eRoomType.boss_room);
		DungeonTests.WalkInto(r);
		BossCtl b = r.BossRoom.GetComponent<BossCtl>();
		Assert.Equal(eBossType.Librarian, b.cBossType);
		// Polls for up to 3 s in 0.1 s steps and stops early once Survivors has an entry. Nothing
		// asserts on it here, so a timeout shows up only in later asserts.
		for (int i = 0; i < 30 && b.Survivors.Count == 0; i++) Engine.Run(0.1f);
		HP_ctl h = r.BossRoom.cHPCtl;
		h.bShielded = false;
		h.ChangeHP((int)(h.currHP * 0.55f));
		for (int i = 0; i < 30 && b.MiniBossHolded.Count < 2; i++) Engine.Run(0.1f);
		Assert.Equal(eBossState.HalfLife, b.cBossState);
		Assert.Equal(b.MiniBossHolded.Sum(t => t.GetComponent<HP_ctl>().maxHP), b.maxHP);
		Assert.InRange(b.currHP / b.maxHP, 0.3f, 0.5f);
	}

	[Fact]
	public void ExitPortalAfterTheWorldsLastLevelOpensTheNextWorld() {
		DungeonTests.Profile(2, 1, 3);
		Room r = RoomOf(eRoomType.boss_room);
		DungeonTests.WalkInto(r);
		//Герой стоит у входа верхней двери: портал открылся не под ним
		GV.MyHero.transform.position = r.cGameRoom.doorUpSpawn.position + new Vector3(0f, 0f, -.5f);
		DungeonTests.ClearRoom(r);
		Engine.Run(0.5f);
		Assert.True(r.cGameRoom.doorPortal.activeSelf);
		Assert.Same(r, GV.cDungeon.CurrentRoom);
		DungeonTests.EnterPortal(r);
		Assert.Equal(GV.cRunScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(20, GV.cDungeon.GetCountRooms());
		Assert.Contains("dungeon: 20 rooms, world 3 level 1", Host.Look());
		//Сохранено: мир 3, пройденных миров больше, наставники получили миссии нового мира, червяк мира 2 виден
		GV.vSave = new Save_c();
		GV.Load();
		Assert.Equal(3, GV.vSave.CurrWorld);
		Assert.Equal(1, GV.vSave.CurrLevel);
		Assert.Equal(2, GV.vSave.OpenedWorld);
		Assert.Equal(1, GV.vSave.WormsVisible[0]);
		Assert.Contains(GV.cMentorCtl.aGlobalWormMission, m => m.mID == 22);
	}

	[Fact]
	public void WorldSixBossEndsTheGameWithTriumphAndSaveBackInWorldOne() {
		DungeonTests.Profile(6, 1, 1, "RU");
		//Первый визит: диалог 71 на паузе, затем бой с боссом мира в единственной комнате
		TestGame.Run("wait 2", "click ButtonSayDialogNext", "click ButtonSayDialogNext", "wait 0.5");
		Assert.Equal(tStatus.run, GV.GameStatus);
		Room r = GV.cDungeon.CurrentRoom;
		BossCtl b = r.BossRoom.GetComponent<BossCtl>();
		Assert.Equal(eBossType.Teacher, b.cBossType);
		//Учитель призывает дудлов; урон по ним идет и в его HP
		MonsterCtl m = null;
		// Polls for up to 2 s in 0.1 s steps for a monster tied to b through cBossCtl that has no
		// BossCtl of its own. If none appears, m stays null and the Kill call throws.
		for (int i = 0; i < 20 && m == null; i++) {
			Engine.Run(0.1f);
			m = r.cGameRoom.RoomObjs.GetComponentsInChildren<MonsterCtl>().FirstOrDefault(c => c.cBossCtl == b && c.GetComponent<BossCtl>() == null);
		}
		DungeonTests.Kill(m.cHPCtl);
		Assert.True(r.BossRoom.cHPCtl.currHP < r.BossRoom.cHPCtl.maxHP);
		DungeonTests.ClearRoom(r);
		Assert.True(GV.vSave.bBigBossKilled);
		TestGame.Run("wait 1");
		Assert.Contains("text SayDialogStory: Альма-матер пала.", Host.Look());
		TestGame.Run("click ButtonSayDialogNext", "click ButtonSayDialogNext", "wait 0.5");
		Assert.True(GV.cGuiCtl.GuiTheEnd.gameObject.activeSelf);
		Assert.Equal("ТРИУМФ", GV.cGuiCtl.GuiTheEnd.TheEndText.text);
		Assert.Contains(": ТРИУМФ", Host.Look());
		Assert.Equal(tStatus.pause, GV.GameStatus);
		// Reloads as above: after the ending, the stored run is back in world 1 level 1 while
		// bBigBossKilled stays set.
		GV.vSave = new Save_c();
		GV.Load();
		Assert.Equal(1, GV.vSave.CurrWorld);
		Assert.Equal(1, GV.vSave.CurrLevel);
		Assert.True(GV.vSave.bBigBossKilled);
		Assert.Contains(400001, GV.vSave.TakenMissions);
	}
}
