using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests {
	//Профиль с титульного экрана (язык кнопкой), затем забег во втором мире
	static void World2(string lang = "EN", bool robot = false) {
		TestGame.Fresh(1);
		Host.Start(GV.cStartScene);
		TestGame.Run("click Button" + lang, "click ButtonRun", "wait 0.2");
		GV.vSave.CurrWorld = 2;
		if (robot) GV.vSave.currSuitIdx = 1;
		GV.Save();
		Host.Start(GV.cRunScene);
		TestGame.Run("wait 0.5");
	}

	//Из первой комнаты в открытую дверь соседнего боя; отпускаем, как только сменилась комната, и ждем камеру
	static Room EnterBattle() {
		Room r0 = GV.cDungeon.CurrentRoom;
		Room r = new[] { r0.GetRight(), r0.GetLeft(), r0.GetTop(), r0.GetBottom() }.First(n => r0.IsConnectedTo(n) && n.cRoomType == eRoomType.battle_room);
		TestGame.Run("axis MoveH " + (r.x - r0.x), "axis MoveV " + (r.y - r0.y));
		for (int i = 0; i < 100 && GV.cDungeon.CurrentRoom == r0; i++) Engine.Frame();
		TestGame.Run("axis MoveH 0", "axis MoveV 0");
		Assert.Same(r, GV.cDungeon.CurrentRoom);
		return r;
	}

	static MonsterCtl[] Monsters() {
		return GV.cDungeon.CurrentRoom.cGameRoom.arrMonster.ToArray();
	}

	static string Axis(string a, float v) {
		return "axis " + a + " " + v.ToString(CultureInfo.InvariantCulture);
	}

	//Стреляет в цель осями ShootH/ShootV, пока не попадет
	static void ShootAt(HP_ctl t) {
		float hp = t.currHP;
		for (int i = 0; i < 50 && t.currHP == hp; i++) {
			Vector2 d = ((Vector2)(t.transform.position - GV.MyHero.transform.position)).normalized;
			TestGame.Run(Axis("ShootH", d.x), Axis("ShootV", d.y));
		}
		TestGame.Run("axis ShootH 0", "axis ShootV 0");
	}

	//Монстр рядом с героем - удар (MonsterKicker)
	static void Bite(MonsterCtl m) {
		m.transform.position = GV.MyHero.transform.position + new Vector3(0.6f, 0f, 0f);
		TestGame.Run("wait 0.1");
	}

	[Fact]
	public void HeroMovesAtMaxSpeedSlowedByCurseStoppedByFreeze() {
		World2();
		HeroCtl h = GV.MyHero;
		float x = h.transform.position.x;
		TestGame.Run("axis MoveH 1", "wait 0.5");
		Assert.InRange(h.transform.position.x - x, h.MaxSpeed * 0.45f, h.MaxSpeed * 0.55f);
		foreach (tCurse c in new[] { tCurse.slowly, tCurse.freeze }) {
			h.GetComponent<CurseCtl>().CurseStart(0, c, Color.gray, 4);
			TestGame.Run("wait 0.02");
			x = h.transform.position.x;
			TestGame.Run("wait 0.5");
			Assert.Equal(c == tCurse.slowly ? h.MaxSpeed * 0.05f : 0f, h.transform.position.x - x, 2);
		}
	}

	[Fact]
	public void OpenDoorLeadsToNextRoomWhichClosesForBattle() {
		World2();
		Room r0 = GV.cDungeon.CurrentRoom;
		Room r = EnterBattle();
		Assert.Equal(tStatus.CamMove, GV.GameStatus);
		string s = TestGame.Run("wait 1", "look");
		Assert.Equal(tStatus.run, GV.GameStatus);
		Assert.Equal(tGameRoomStatus.battle, r.GRStatus);
		Assert.InRange(((Vector2)(r.go.transform.position - Camera.main.transform.parent.position)).magnitude, 0f, 0.1f);
		Assert.DoesNotContain("open", s.Split('\n').First(l => l.StartsWith("doors:")));
		Assert.Contains(r0.x + " " + r0.y + " room_mini_14", s);
		Assert.Contains(r.x + " " + r.y + " room_mini_7", s);
		//В закрытую дверь обратно не выйти
		TestGame.Run(Axis("MoveH", r0.x - r.x), Axis("MoveV", r0.y - r.y), "wait 1", "axis MoveH 0", "axis MoveV 0");
		Assert.Same(r, GV.cDungeon.CurrentRoom);
	}

	[Fact]
	public void ShotKillsMonsterAndLastOneOpensDoors() {
		World2();
		Room r = EnterBattle();
		TestGame.Run("wait 1");
		HP_ctl[] m = Monsters().Select(c => c.cHPCtl).OrderBy(c => Vector3.Distance(c.transform.position, GV.MyHero.transform.position)).ToArray();
		foreach (HP_ctl c in m.Skip(1)) {
			c.currShieldHP = 0;
			c.ChangeHP(1000);
		}
		m[0].currHP = 50;
		m[0].currMonster.bChosen = true; //избранный: артефакт и вещь наверняка
		ShootAt(m[0]);
		Assert.True(m[0].killed);
		string s = TestGame.Run("wait 1", "look");
		Assert.Equal(0, r.currMonsters);
		Assert.Equal(tGameRoomStatus.run, r.GRStatus);
		Assert.DoesNotContain("closed", s.Split('\n').First(l => l.StartsWith("doors:")));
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
		TestGame.Run("wait 2");
		Assert.Contains(m, c => Vector3.Distance(c.transform.position, p[System.Array.IndexOf(m, c)]) > 0.3f);
		Bite(m[0]);
		string s = TestGame.Run("look");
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
		string s = TestGame.Run("wait 2", "look");
		Assert.Contains("scene: SceneRun, status end", s);
		Assert.Contains("text lang_TheEnd: СХВАЧЕН!", s);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { GV.vSave.CurrWorld, GV.vSave.CurrLevel, GV.vSave.CntKills });
		Assert.True(GV.vSave.isHeroKilled);
	}

	//Предмет по типу клетки уровня - в комнату героя, рядом с ним (как Dungeon.GenerateGameRooms)
	static GameObject Put(eCellType t, float dx, float dy) {
		Room r = GV.cDungeon.CurrentRoom;
		Vector3 p = r.cGameRoom.RoomObjs.InverseTransformPoint(GV.MyHero.transform.position) + new Vector3(dx, dy, 0f);
		return GV.cPrefabCtl.GetRandomObstacle(t, p, Quaternion.identity, Vector3.one, r.cGameRoom.RoomObjs, r);
	}

	[Fact]
	public void HubHasNoShooting() {
		TestGame.Fresh(1);
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonRun", "wait 0.5", "press ButtonSpace", "wait 0.3", "press ButtonSpace", "wait 0.3", "axis ShootH 1", "wait 0.6");
		Assert.Equal(tStatus.run, GV.GameStatus);
		Assert.Empty(Object.FindObjectsOfType<BulletCtl>());
	}

	//Мод Arc на оружии: три пули за выстрел, выстрел раз в перезарядку (было: пули без конца)
	[Fact]
	public void ArcWeaponFiresThreeBulletsPerReload() {
		World2();
		ArtefactString a = GV.cArtefactMngr.GetArtStrById(2001);
		try {
			a.ArtTypeMod = eMod.Arc;
			GV.MyHero.EquipArt[9] = 2001;
			GV.MyHero.RecalcParam();
			System.Collections.Generic.HashSet<BulletCtl> b = new System.Collections.Generic.HashSet<BulletCtl>();
			TestGame.Run("axis ShootH 1");
			for (int i = 0; i < 55; i++) {
				Engine.Frame();
				b.UnionWith(Object.FindObjectsOfType<BulletCtl>());
			}
			Assert.Equal(6, b.Count); //выстрелы через 0.1 и 0.6 с
		}
		finally { a.ArtTypeMod = eMod.None; }
	}

	//Отброс (Repeller) у стены: монстр не пролетает сквозь стену
	[Fact]
	public void KickedMonsterStaysInsideRoom() {
		World2();
		Room r = EnterBattle();
		MonsterCtl m = Monsters()[0];
		m.transform.position = r.go.transform.position + new Vector3(4.6f, 0f, 0f);
		m.DoKick(Vector3.right);
		TestGame.Run("wait 0.3");
		Assert.InRange(m.transform.position.x - r.go.transform.position.x, 4.6f, 5.8f);
	}

	//Диагональный монстр идет на героя по прямой (Sin/Cos от 45 градусов)
	[Fact]
	public void DiagonalMonsterChasesStraightAtHero() {
		World2();
		Room r = EnterBattle();
		TestGame.Run("wait 1");
		Vector3 p = r.cGameRoom.RoomObjs.InverseTransformPoint(GV.MyHero.transform.position) + new Vector3(2.5f, 2.5f, 0f);
		MonsterCtl m = GV.cDoodlesMngr.GetDoodle(2002, p, r.cGameRoom.RoomObjs, r).GetComponent<MonsterCtl>();
		m.MoveTimer = 0;
		for (int i = 0; i < 60 && m.Rigi.velocity == Vector3.zero; i++) Engine.Frame();
		Assert.InRange(Vector3.Angle((Vector2)m.Rigi.velocity, (Vector2)(GV.MyHero.transform.position - m.transform.position)), 0f, 7f);
	}

	[Fact]
	public void SpikesStunAndPoisonSlowAndHurtHero() {
		World2();
		Put(eCellType.Spikes, 0.8f, 0f);
		Put(eCellType.Poison, 0.8f, 0f);
		TestGame.Run("axis MoveH 1", "wait 0.2");
		CurseCtl c = GV.MyHero.GetComponent<CurseCtl>();
		Assert.Equal(new[] { 1000, 10 }, new[] { c.aCurse[(int)tCurse.stun].MoveWeakness, c.aCurse[(int)tCurse.poison].MoveWeakness });
		TestGame.Run("wait 1");
		Assert.Equal(100f, GV.MyHero.cHPCtl.currHP);
	}

	[Fact]
	public void ShotBarrelBreaks() {
		World2();
		HP_ctl b = Put(eCellType.Exploded, 3f, 0f).GetComponent<HP_ctl>();
		TestGame.Run("wait 0.1");
		b.currHP = 50;
		ShootAt(b);
		TestGame.Run("wait 1");
		Assert.True(b.killed);
		Assert.True(b == null);
	}

	[Fact]
	public void RobotSuitIsLostInsteadOfLife() {
		World2(robot: true);
		EnterBattle();
		GV.MyHero.cHPCtl.currHP = 50;
		Bite(Monsters()[0]);
		TestGame.Run("wait 3.5");
		Assert.Equal(new[] { 0, 2 }, new[] { GV.vSave.currSuitIdx, GV.vSave.CurrWorld });
		Assert.Equal(tStatus.run, GV.GameStatus);
		Assert.Equal(GV.MyHero.cHPCtl.maxHP, GV.MyHero.cHPCtl.currHP);
		Assert.False(GV.cGuiCtl.GuiTheEnd.gameObject.activeSelf);
	}
}
