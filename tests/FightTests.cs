/*
 * Tests combat and movement in world 2 with seed 1. World2 builds the profile from the title
 * screen, and EnterBattle walks the hero from the first room into a connected battle room. The
 * remaining helpers turn directions into axis commands, place monsters or obstacles next to the
 * hero, or fire until a target loses HP. Tests then advance time with TestGame.Run waits or single
 * Engine.Frame calls and assert on positions, HP, curses, bullets, save values and Look text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests {
	//Профиль с титульного экрана (язык кнопкой), затем забег во втором мире
	static void World2(string lang = "EN", bool robot = false) {
		TestGame.Fresh(1);
		Host.Start(GV.cStartScene);
		Run("click Button" + lang, "click ButtonRun", "wait 0.2");
		GV.vSave.CurrWorld = 2;
		if (robot) GV.vSave.currSuitIdx = 1;
		GV.Save();
		Host.Start(GV.cRunScene);
		Run("wait 0.5");
	}

	//Из первой комнаты в дверь соседнего боя
	static Room EnterBattle() {
		Room r0 = GV.cDungeon.CurrentRoom;
		// Checks right, left, top and bottom in that order. First throws if none of them is a
		// connected battle room.
		Room r = new[] { r0.GetRight(), r0.GetLeft(), r0.GetTop(), r0.GetBottom() }.First(n => r0.IsConnectedTo(n) && n.cRoomType == eRoomType.battle_room);
		Run(Axis("MoveH", r.x - r0.x), Axis("MoveV", r.y - r0.y));
		for (int i = 0; i < 100 && GV.cDungeon.CurrentRoom == r0; i++) Engine.Frame();
		Run("axis MoveH 0", "axis MoveV 0");
		Assert.Same(r, GV.cDungeon.CurrentRoom);
		return r;
	}

	static string Run(params string[] l) { return TestGame.Run(l); }
	static string Doors(string look) { return look.Split('\n').First(l => l.StartsWith("doors:")); }
	static MonsterCtl[] Monsters() { return GV.cDungeon.CurrentRoom.cGameRoom.arrMonster.ToArray(); }
	/// <summary>
	/// Invariant culture writes 0.5 as 0.5, not 0,5, on machines with a comma culture.
	/// </summary>
	static string Axis(string a, float v) { return "axis " + a + " " + v.ToString(CultureInfo.InvariantCulture); }

	//Точка рядом с героем (к центру комнаты)
	static Vector3 Near(float dx, float dy) {
		// Takes the hero position in the local space of RoomObjs, and each offset points toward
		// the room centre. From local (3, -1), Near(0.6, 0) gives (2.4, -1).
		Vector3 h = GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs.InverseTransformPoint(GV.MyHero.transform.position);
		return h + new Vector3(h.x > 0 ? -dx : dx, h.y > 0 ? -dy : dy, 0f);
	}

	//Стреляет в цель осями ShootH/ShootV, пока не попадет
	static void ShootAt(HP_ctl t) {
		float hp = t.currHP;
		// Re-aims on every pass from the current positions. It stops when the target's HP changes
		// or after 50 passes, and returns without failing if HP never changed.
		for (int i = 0; i < 50 && t.currHP == hp; i++) {
			Vector2 d = ((Vector2)(t.transform.position - GV.MyHero.transform.position)).normalized;
			Run(Axis("ShootH", d.x), Axis("ShootV", d.y));
		}
		Run("axis ShootH 0", "axis ShootV 0");
	}

	//Монстр вплотную к герою: удар (MonsterKicker)
	static void Bite(MonsterCtl m) {
		m.transform.localPosition = Near(0.6f, 0f);
		Run("wait 0.1");
	}

	//Препятствие рядом с героем (как Dungeon.GenerateGameRooms)
	static GameObject Put(eCellType t, float dx) {
		Room r = GV.cDungeon.CurrentRoom;
		return GV.cPrefabCtl.GetRandomObstacle(t, Near(dx, 0f), Quaternion.identity, Vector3.one, r.cGameRoom.RoomObjs, r);
	}

	//Мод оружия героя (Pen) на время теста
	static void Weapon(eMod mod, System.Action a) {
		// The mod is set on the record for ID 2001 and reset to None in finally, even when the
		// test body throws.
		ArtefactString s = GV.cArtefactMngr.GetArtStrById(2001);
		try {
			s.ArtTypeMod = mod;
			GV.MyHero.EquipArt[9] = 2001;
			GV.MyHero.RecalcParam();
			a();
		}
		finally { s.ArtTypeMod = eMod.None; }
	}

	[Fact]
	public void HeroMovesAtMaxSpeedSlowedByCurseStoppedByFreeze() {
		World2();
		HeroCtl h = GV.MyHero;
		float x = h.transform.position.x;
		Run("axis MoveH 1", "wait 0.5");
		// 0.5 s at MaxSpeed covers 0.5 × MaxSpeed, and the range allows 10% either way.
		Assert.InRange(h.transform.position.x - x, h.MaxSpeed * 0.45f, h.MaxSpeed * 0.55f);
		foreach (tCurse c in new[] { tCurse.slowly, tCurse.freeze }) {
			h.GetComponent<CurseCtl>().CurseStart(0, c, Color.gray, 4);
			// One 0.02 s frame lets the curse take hold before the start point is read. MoveH 1
			// stays set, so slowly must give 5% of MaxSpeed over 0.5 s and freeze must give no
			// movement.
			Run("wait 0.02");
			x = h.transform.position.x;
			Run("wait 0.5");
			Assert.Equal(c == tCurse.slowly ? h.MaxSpeed * 0.05f : 0f, h.transform.position.x - x, 2);
		}
	}

	[Fact]
	public void OpenDoorLeadsToNextRoomWhichClosesForBattle() {
		World2();
		Room r0 = GV.cDungeon.CurrentRoom, r = EnterBattle();
		// Right after the door the status is CamMove. One second later the camera must sit within
		// 0.1 of the room and the battle must have started.
		Assert.Equal(tStatus.CamMove, GV.GameStatus);
		string s = Run("wait 1", "look");
		Assert.Equal(tStatus.run, GV.GameStatus);
		Assert.Equal(tGameRoomStatus.battle, r.GRStatus);
		Assert.InRange(((Vector2)(r.go.transform.position - Camera.main.transform.parent.position)).magnitude, 0f, 0.1f);
		Assert.DoesNotContain("open", Doors(s));
		Assert.Contains(r0.x + " " + r0.y + " room_mini_14", s);
		Assert.Contains(r.x + " " + r.y + " room_mini_7", s);
		//В закрытую дверь обратно не выйти
		Run(Axis("MoveH", r0.x - r.x), Axis("MoveV", r0.y - r.y), "wait 1", "axis MoveH 0", "axis MoveV 0");
		Assert.Same(r, GV.cDungeon.CurrentRoom);
	}

	[Fact]
	public void ShotKillsMonsterAndLastOneOpensDoors() {
		World2();
		Room r = EnterBattle();
		Run("wait 1");
		// Sorted by distance, so m[0] is the nearest monster. The others lose their shields and
		// take 1000 each, and m[0], set to 50 HP, falls to the shot.
		HP_ctl[] m = Monsters().Select(c => c.cHPCtl).OrderBy(c => Vector3.Distance(c.transform.position, GV.MyHero.transform.position)).ToArray();
		foreach (HP_ctl c in m.Skip(1)) {
			c.currShieldHP = 0;
			c.ChangeHP(1000);
		}
		m[0].currHP = 50;
		m[0].currMonster.bChosen = true; //роняет наверняка
		ShootAt(m[0]);
		Assert.True(m[0].killed);
		string s = Run("wait 1", "look");
		Assert.Equal(new object[] { 0, tGameRoomStatus.run }, new object[] { r.currMonsters, r.GRStatus });
		Assert.DoesNotContain("closed", Doors(s));
		// The run counter must include every monster of the room, both the one that was shot and
		// the ones hit directly.
		Assert.Equal(m.Length, AchiveLoader.GetCntValueRun(eLocType.None, eWeapon.None, eSkill.None, 0, eAchCntType.DoodCnt));
		//Выпавшее лежит в комнате
		Vector3[] a = r.cGameRoom.RoomObjs.GetComponentsInChildren<ArtefatCtl>().Select(c => c.transform.localPosition).ToArray();
		Assert.True(a.Length >= 2);
		Assert.All(a, v => Assert.True(Mathf.Abs(v.x) < 6f && Mathf.Abs(v.y) < 3f));
	}

	[Fact]
	public void MonstersMoveAndTheirHitsShowInHud() {
		World2();
		EnterBattle();
		MonsterCtl[] m = Monsters();
		Vector3[] p = m.Select(c => c.transform.position).ToArray();
		Run("wait 2");
		Assert.Contains(m, c => Vector3.Distance(c.transform.position, p[System.Array.IndexOf(m, c)]) > 0.3f);
		Bite(m[0]);
		string s = Run("look");
		Assert.Equal(100f, GV.MyHero.cHPCtl.currHP);
		Assert.Contains("image HpFull1", s);
		Assert.Contains("image HpEmpty2", s);
	}

	[Fact]
	public void HeroCapturedGoesBackToWorldOneWithKillCounted() {
		World2("RU");
		EnterBattle();
		GV.MyHero.cHPCtl.currHP = 50;
		Bite(Monsters()[0]);
		string s = Run("wait 2", "look");
		Assert.Contains("scene: SceneRun, status end", s);
		Assert.Contains("text lang_TheEnd: СХВАЧЕН!", s);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { GV.vSave.CurrWorld, GV.vSave.CurrLevel, GV.vSave.CntKills });
		Assert.True(GV.vSave.isHeroKilled);
	}

	[Fact]
	public void RobotSuitIsLostInsteadOfLife() {
		World2(robot: true);
		EnterBattle();
		GV.MyHero.cHPCtl.currHP = 50;
		Bite(Monsters()[0]);
		Run("wait 3.5");
		Assert.Equal(new[] { 0, 2 }, new[] { GV.vSave.currSuitIdx, GV.vSave.CurrWorld });
		Assert.Equal(tStatus.run, GV.GameStatus);
		Assert.Equal(GV.MyHero.cHPCtl.maxHP, GV.MyHero.cHPCtl.currHP);
		Assert.False(GV.cGuiCtl.GuiTheEnd.gameObject.activeSelf);
	}

	//Arc на оружии: три пули за выстрел, выстрел раз в перезарядку (было: пули без конца)
	[Fact]
	public void ArcWeaponFiresThreeBulletsPerReload() {
		World2();
		Weapon(eMod.Arc, () => {
			HashSet<BulletCtl> b = new HashSet<BulletCtl>();
			Run("axis ShootH 1");
			// 55 frames of 0.02 s make 1.1 s. The HashSet counts each bullet once however many
			// frames it lives, so 6 means two shots of three bullets.
			for (int i = 0; i < 55; i++) {
				Engine.Frame();
				b.UnionWith(Object.FindObjectsOfType<BulletCtl>());
			}
			Assert.Equal(6, b.Count); //выстрелы через 0.1 и 0.6 с
		});
	}

	//Осколки на оружии: пуля в монстре - четыре осколка, осколки в соседях больше не делятся
	[Fact]
	public void FragWeaponBulletSplitsOnce() {
		World2();
		Room r = EnterBattle();
		Run("wait 1");
		Vector3 p = Near(2.5f, 0f);
		HP_ctl t = GV.cDoodlesMngr.GetDoodle(2001, p, r.cGameRoom.RoomObjs, r).GetComponent<HP_ctl>();
		// Places twelve more doodles at 30° steps on a ring of radius 0.9 around p. Euler(0, 0,
		// 30i) turns right toward up, so i = 3 gives p + (0, 0.9, 0).
		for (int i = 0; i < 12; i++) GV.cDoodlesMngr.GetDoodle(2001, p + Quaternion.Euler(0f, 0f, 30f * i) * Vector3.right * 0.9f, r.cGameRoom.RoomObjs, r);
		// The huge HP keeps every monster alive, so no hit removes a target during the count.
		foreach (MonsterCtl c in Monsters()) c.cHPCtl.maxHP = c.cHPCtl.currHP = 100000;
		Weapon(eMod.FragAmmo4, () => {
			HashSet<BulletCtl> b = new HashSet<BulletCtl>();
			ShootAt(t);
			for (int i = 0; i < 100; i++) {
				Engine.Frame();
				b.UnionWith(Object.FindObjectsOfType<BulletCtl>());
			}
			// One bullet plus four fragments; any further split would raise the count.
			Assert.Equal(5, b.Count);
		});
	}

	[Fact]
	public void FreezeWeaponFreezesHitMonster() {
		World2();
		EnterBattle();
		MonsterCtl m = Monsters()[0];
		Weapon(eMod.Freeze, () => ShootAt(m.cHPCtl));
		Assert.Equal(1000, m.GetComponent<CurseCtl>().aCurse[(int)tCurse.freeze].MoveWeakness);
	}

	//Отброс (каждое попадание) у стены: монстр не пролетает сквозь стену
	[Fact]
	public void KickedMonsterStaysInsideRoom() {
		World2();
		Room r = EnterBattle();
		MonsterCtl m = Monsters()[0];
		// The monster is placed 4.6 right of the room centre and kicked right. After 0.3 s its
		// offset must stay within 0 to 5.8.
		m.transform.position = r.go.transform.position + new Vector3(4.6f, 0f, 0f);
		m.DoKick(Vector3.right);
		Run("wait 0.3");
		Assert.InRange(m.transform.position.x - r.go.transform.position.x, 0f, 5.8f);
	}

	//Диагональный монстр идет на героя по прямой (Sin/Cos от 45 градусов)
	[Fact]
	public void DiagonalMonsterChasesStraightAtHero() {
		World2();
		Room r = EnterBattle();
		Run("wait 1");
		MonsterCtl m = GV.cDoodlesMngr.GetDoodle(2002, Near(2.5f, 2f), r.cGameRoom.RoomObjs, r).GetComponent<MonsterCtl>();
		m.MoveTimer = 0;
		for (int i = 0; i < 60 && m.Rigi.velocity == Vector3.zero; i++) Engine.Frame();
		// Both vectors pass through Vector2, which drops z, so the angle is measured in the XY
		// plane.
		Assert.InRange(Vector3.Angle((Vector2)m.Rigi.velocity, (Vector2)(GV.MyHero.transform.position - m.transform.position)), 0f, 7f);
	}

	[Fact]
	public void SpikesStunAndPoisonSlowAndHurtHero() {
		World2();
		Put(eCellType.Spikes, 0.8f);
		Put(eCellType.Poison, 0.8f);
		Run("axis MoveH 1", "wait 0.2");
		CurseCtl c = GV.MyHero.GetComponent<CurseCtl>();
		Assert.Equal(new[] { 1000, 10 }, new[] { c.aCurse[(int)tCurse.stun].MoveWeakness, c.aCurse[(int)tCurse.poison].MoveWeakness });
		Run("wait 1");
		Assert.Equal(100f, GV.MyHero.cHPCtl.currHP);
	}

	[Fact]
	public void ShotBarrelBreaks() {
		World2();
		HP_ctl b = Put(eCellType.Exploded, 3f).GetComponent<HP_ctl>();
		Run("wait 0.1");
		b.currHP = 50;
		ShootAt(b);
		Run("wait 1");
		Assert.True(b.killed);
		// The component compares equal to null once the barrel's object is destroyed, as
		// UnityEngine.Object equality reports.
		Assert.True(b == null);
	}
}
