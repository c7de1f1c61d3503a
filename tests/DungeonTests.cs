/*
 * Drives a seeded game from the title screen into a dungeon and moves the hero around it, and also
 * tests dungeon generation. Profile clicks through the start scene with TestGame.Run, writes the
 * wanted world and level into GV.vSave, saves, and starts the run scene. Rooms, WalkInto, Kill,
 * ClearRoom and EnterPortal then act on that dungeon, so Profile, or TestGame.Fresh plus
 * Host.Start, must come first. BossTests uses the same helpers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests {
	//Профиль, как в игре: новый с титульного экрана (хаб), сохраненный в мире и уровне, затем забег
	internal static void Profile(int world, int level = 1, int seed = 1, string lang = "EN") {
		TestGame.Fresh(seed);
		Host.Start(GV.cStartScene);
		TestGame.Run("click Button" + lang, "click ButtonRun", "wait 1");
		GV.vSave.CurrWorld = world;
		GV.vSave.CurrLevel = level;
		// The hero's HP from the hub is copied into the save along with world and level before the
		// save is written.
		GV.vSave.currHeroHP = GV.MyHero.cHPCtl.currHP;
		GV.Save();
		Host.Start(GV.cRunScene);
		Engine.Run(0.3f);
	}

	/// <summary>
	/// rooms is a grid indexed [x, y]. Cast flattens it, and the null cells, where no room stands,
	/// are dropped.
	/// </summary>
	internal static Room[] Rooms() {
		return GV.cDungeon.rooms.Cast<Room>().Where(r => r != null).ToArray();
	}

	//Герой у двери связанной комнаты идет в дверь (HeroCtl меняет комнату), камера доезжает
	internal static void WalkInto(Room r) {
		Room p = r.parent;
		GameRoom g = p.cGameRoom;
		GV.cDungeon.CurrentRoom = p;
		int dx = r.x - p.x, dy = r.y - p.y;
		Transform sp = dx > 0 ? g.doorRightSpawn : dx < 0 ? g.doorLeftSpawn : dy > 0 ? g.doorUpSpawn : g.doorDownSpawn;
		GV.MyHero.transform.position = new Vector3(sp.position.x, sp.position.y, -.5f);
		Camera.main.transform.parent.position = new Vector3(r.go.transform.position.x, r.go.transform.position.y, -100);
		TestGame.Run("axis MoveH " + dx, "axis MoveV " + dy, "wait 0.3", "axis MoveH 0", "axis MoveV 0", "wait 0.2");
		Assert.Same(r, GV.cDungeon.CurrentRoom);
	}

	//Удары по HP_ctl (как пуля героя), пока не умрет (щит снимается первым ударом)
	internal static void Kill(HP_ctl h) {
		// At most four hits, 0.25 s apart, each of twice maxHP truncated to whole points. The
		// assert fails if the target is still alive after them.
		for (int i = 0; i < 4 && !h.killed; i++) {
			h.ChangeHP((int)h.maxHP * 2);
			Engine.Run(0.25f);
		}
		Assert.True(h.killed);
	}

	//Убивает всех монстров комнаты (и призванных), боссов последними
	internal static void ClearRoom(Room r) {
		// Each of at most 20 passes hits the first living MonsterCtl. OrderBy puts false before
		// true, so monsters with a BossCtl come last. With none alive but currMonsters above zero,
		// the pass waits 0.3 s for more to appear.
		for (int i = 0; i < 20; i++) {
			MonsterCtl m = r.cGameRoom.RoomObjs.GetComponentsInChildren<MonsterCtl>().Where(c => !c.cHPCtl.killed).OrderBy(c => c.GetComponent<BossCtl>() != null).FirstOrDefault();
			if (m != null) Kill(m.cHPCtl);
			else if (r.currMonsters == 0) break;
			else Engine.Run(0.3f);
		}
		Assert.Equal(0, r.currMonsters);
	}

	//Герой входит в портал выхода комнаты; открывается новый забег
	internal static void EnterPortal(Room r) {
		Vector3 v = r.cGameRoom.doorPortal.transform.position;
		// The hero starts 1.2 below the portal. Then 0.4 s of moving up carries the hero into it,
		// and 0.6 s lets the new run start.
		GV.MyHero.transform.position = new Vector3(v.x, v.y - 1.2f, -.5f);
		TestGame.Run("axis MoveV 1", "wait 0.4", "axis MoveV 0", "wait 0.6");
	}

	[Fact]
	public void NewProfileGetsHubWithMentorsAndFirstMission() {
		TestGame.Fresh();
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonRun", "wait 1");
		Room r = GV.cDungeon.CurrentRoom;
		Assert.Equal(1, GV.cDungeon.GetCountRooms());
		Assert.Equal(eRoomType.first_Tutorial, r.cRoomType);
		ObeliskCTL hub = r.cGameRoom.RoomObjs.GetComponentInChildren<ObeliskCTL>();
		// Unity appends (Clone) to the names of instantiated objects, so it is removed before
		// comparing.
		Assert.Equal("Hub", hub.name.Replace("(Clone)", ""));
		//Новичок: червей-наставников еще не видно (WormsVisible), сова обучения на месте
		Assert.True(hub.transform.Find("TheOwl").gameObject.activeSelf);
		Assert.All(hub.goWorms, w => Assert.False(w.activeSelf));
		Assert.True(GV.cMissionsCtl.GetMissionByID(11, false).bActive);
		Assert.False(GV.vSave.isNewBye);
		string look = Host.Look();
		Assert.Contains("text SayDialogStory:", look);
		Assert.Contains("room: First room " + r.x + " " + r.y + ", type first_Tutorial", look);
		Assert.Contains("(room -2.45 1.2), HP 150/150", look);
		foreach (string s in new[] { "text Coins: x0", "text Keys: x0", "text Flasks: 3", "image HpFull2: hp_full" }) Assert.Contains(s, look);
	}

	[Fact]
	public void World2Level1HasRoomsMaxRoomsBossRoomLastAndHeroInFirstRoom() {
		Profile(2);
		Room f = GV.cDungeon.firstRoom, boss = Rooms().Single(r => r.cRoomType == eRoomType.boss_room);
		Assert.Equal(25, GV.cDungeon.ROOMS_MAX);
		Assert.Equal(25, boss.rID);
		Assert.Equal(eRoomType.boss_coins, boss.parent.cRoomType);
		Assert.Equal(20802, boss.BossRoom.DoodStr.DoodID);
		Assert.Same(f, GV.cDungeon.CurrentRoom);
		string look = Host.Look();
		Assert.Contains("dungeon: 25 rooms, world 2 level 1", look);
		Assert.Contains("room: First room " + f.x + " " + f.y + ", type first_Tutorial", look);
		Assert.Contains("(room 0 0)", look);
	}

	[Fact]
	public void NextLevelIsGeneratedAfreshWithItsRoomsMax() {
		Profile(3);
		Assert.Equal(20, GV.cDungeon.GetCountRooms());
		Room boss = Rooms().Single(r => r.cRoomType == eRoomType.boss_room);
		Assert.Equal(10500, boss.BossRoom.DoodStr.DoodID); //не последний уровень мира: минибосс
		WalkInto(boss);
		ClearRoom(boss);
		// Clearing the boss room already raises CurrLevel to 2, before the portal is used.
		Assert.Equal(2, GV.vSave.CurrLevel);
		EnterPortal(boss);
		boss = Rooms().Single(r => r.cRoomType == eRoomType.boss_room);
		Assert.Equal(21, GV.cDungeon.ROOMS_MAX);
		Assert.Equal(21, boss.rID);
		Assert.Equal(20803, boss.BossRoom.DoodStr.DoodID);
		Assert.Contains("dungeon: 21 rooms, world 3 level 2", Host.Look());
	}

	//Дерево на сетке, двери только между связанными комнатами, все достижимы из первой, соседи по сетке, типы комнат
	[Fact]
	public void GenerationRulesTreeDoorsNeighboursAndRoomTypes() {
		Profile(2, 1, 7);
		Dungeon d = GV.cDungeon;
		Room[] all = Rooms();
		Assert.Equal(Enumerable.Range(1, 25), all.Select(r => r.rID).OrderBy(i => i));
		Assert.Single(all, r => r.parent == null);
		foreach (Room r in all) {
			Assert.Same(r, d.rooms[r.x, r.y]);
			// The neighbour getters must agree with the grid and return null past its edges at 0
			// and 19.
			Assert.Same(r.x > 0 ? d.rooms[r.x - 1, r.y] : null, r.GetLeft());
			Assert.Same(r.x < 19 ? d.rooms[r.x + 1, r.y] : null, r.GetRight());
			Assert.Same(r.y < 19 ? d.rooms[r.x, r.y + 1] : null, r.GetTop());
			Assert.Same(r.y > 0 ? d.rooms[r.x, r.y - 1] : null, r.GetBottom());
			if (r.parent != null) {
				Assert.Equal(1, Mathf.Abs(r.x - r.parent.x) + Mathf.Abs(r.y - r.parent.y));
				// Each parent is one grid step away and numbered before its child. Together with
				// the single root, this makes the rooms a tree grown from that root.
				Assert.True(r.parent.rID < r.rID);
			}
			Room[] sides = { r.GetLeft(), r.GetBottom(), r.GetRight(), r.GetTop() };
			// Sides follow the Doors index order: 0 left, 1 bottom, 2 right, 3 top. A door object
			// must exist exactly where the two rooms are connected.
			for (int i = 0; i < 4; i++) Assert.Equal(r.IsConnectedTo(sides[i]), r.cGameRoom.Doors[i].goDoor != null);
			//Коридоры - бои (или квест, первая, монеты босса); магазин, минибосс, наука - тупики
			if (r.HasChildren()) Assert.Contains(r.cRoomType, new[] { eRoomType.battle_room, eRoomType.quest_room, eRoomType.first_Tutorial, eRoomType.boss_coins });
			if (r.cRoomType == eRoomType.shop_room || r.cRoomType == eRoomType.miniboss_room || r.cRoomType == eRoomType.science_room) Assert.False(r.HasChildren());
			if (r.cRoomType == eRoomType.battle_room) {
				Assert.Contains(r.RoomObjects.Cast<tRoomObj>(), o => o != null);
				Assert.InRange(r.currMonsters, 1, 3);
			}
		}
		Assert.InRange(all.Count(r => r.cRoomType == eRoomType.miniboss_room), 0, 3);
		Assert.InRange(all.Count(r => r.cRoomType == eRoomType.shop_room), 0, 2);
		Assert.True(all.Where(r => r.cRoomType == eRoomType.quest_room).All(r => r.rID < 5));
		//Через двери (проходы) доступны все комнаты
		HashSet<Room> seen = new HashSet<Room> { d.firstRoom };
		Queue<Room> q = new Queue<Room>(seen);
		while (q.Count > 0) {
			Room r = q.Dequeue();
			foreach (Room n in new[] { r.GetLeft(), r.GetBottom(), r.GetRight(), r.GetTop() }) if (n != null && r.IsConnectedTo(n) && seen.Add(n)) q.Enqueue(n);
		}
		Assert.Equal(25, seen.Count);
	}

	//ROOMS_MAX по миру и уровню; в мире 6 одна комната - комната босса мира
	[Theory]
	[InlineData(4, 1, 31)]
	[InlineData(5, 2, 15)]
	[InlineData(6, 1, 1)]
	public void RoomsMaxFollowsWorldAndLevel(int world, int level, int rooms) {
		Profile(world, level);
		Assert.Equal(rooms, GV.cDungeon.GetCountRooms());
		Room boss = Rooms().Single(r => r.cRoomType == eRoomType.boss_room);
		Assert.Equal(rooms, boss.rID);
		Assert.Equal(20800 + world, boss.BossRoom.DoodStr.DoodID);
	}
}
