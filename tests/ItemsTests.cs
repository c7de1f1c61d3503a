/*
 * Tests for pickups, chests, key doors, the shop, obelisks and carried or kicked barrels. World2
 * regenerates world-2 dungeons until one has a room matching the test's condition, and Reach walks
 * the hero there from the first room. Near and Drop then put the hero next to an object or spawn
 * an item at the hero's feet. Input goes through TestGame.Run commands, and results are read from
 * GV globals and the Host.Look text dump, so the helpers depend on the order World2 then Reach.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemsTests {
	//Забег мира 2 с комнатой по условию: другое зерно - другое подземелье (раскладка зависит и от прошлых тестов)
	static Room World2(System.Func<Room, bool> f) {
		DungeonTests.Profile(2);
		// The current dungeon is checked before any reseeding. Seeds 2 to 39 are then tried one by
		// one, and each one restarts the run scene so a new layout is built, and null comes back
		// if none of them matches.
		for (int seed = 2; seed < 40; seed++) {
			Room r = DungeonTests.Rooms().FirstOrDefault(f);
			if (r != null) return r;
			Random.InitState(seed);
			Host.Start(GV.cRunScene);
			Engine.Run(0.3f);
		}
		return null;
	}

	//Герой дошел до комнаты от первой: через двери, бои по пути зачищены
	static void Reach(Room r) {
		// The room with no parent is the first room, where the hero already stands; the recursion
		// reaches each ancestor before walking into the room itself.
		if (r.parent == null) return;
		Reach(r.parent);
		DungeonTests.WalkInto(r);
		// Rooms that still hold monsters are cleared before the walk goes on.
		if (r.currMonsters > 0) DungeonTests.ClearRoom(r);
	}

	static T[] In<T>(Room r) where T : Component {
		// GetComponentsInChildren without includeInactive returns only components on active
		// objects under RoomObjs, so used or hidden objects drop out of the count.
		return r.cGameRoom.RoomObjs.GetComponentsInChildren<T>();
	}

	static ChestCtl Chest(Room r, tChests t) {
		// Returns the first chest of the given type, or null when the room has none; World2
		// conditions rely on that null.
		return In<ChestCtl>(r).FirstOrDefault(c => c.Chest_type == t);
	}

	//Герой подошел к объекту (встал рядом)
	static void Near(Component c, float dx = -0.8f) {
		// The default offset of -0.8 puts the hero just left of the object, and the 0.6 s run lets
		// the preview panel react before tests read it.
		GV.MyHero.transform.position = c.transform.position + new Vector3(dx, 0f, 0f);
		Engine.Run(0.6f);
	}

	//Предмет выпал в комнате, где стоит герой
	static ArtefatCtl Drop(int id, float dx = 0f) {
		Transform tr = GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs;
		// dx shifts the spawn point along room-local x, so an item can be placed beside the hero
		// instead of under it.
		return GV.cArtefactMngr.GetArt(id, tr.InverseTransformPoint(GV.MyHero.transform.position) + new Vector3(dx, 0f, 0f), tr).GetComponent<ArtefatCtl>();
	}

	[Fact]
	public void WalkingOverArtefactTakesEquipsLogsAndCountsIt() {
		TestGame.Fresh();
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonRun", "wait 1");
		// Space is pressed at most six times, 0.3 s apart, until the game status becomes run.
		for (int i = 0; i < 6 && GV.GameStatus != tStatus.run; i++) TestGame.Run("press ButtonSpace", "wait 0.3");
		ArtefatCtl pen = Object.FindObjectOfType<ArtefatCtl>();
		// A 1.2-unit offset is close enough for the preview but not on the pen, so it is shown and
		// not yet taken.
		Near(pen, -1.2f);
		Assert.Contains("text PreviewArtName: Pen", Host.Look());
		GV.MyHero.transform.position = pen.transform.position;
		TestGame.Run("wait 1");
		HeroCtl h = GV.MyHero;
		Assert.Contains(2001, h.CollectedArt);
		Assert.Equal(2001, h.EquipArt[(int)tDropZone.AttackDamage]);
		Assert.Equal(2, h.HeroParam.AttackDamage);
		Assert.Equal(2001, GV.cLogCtl.aLog_c.Last().LogObjID);
		Assert.Contains(2001, GV.vSave.aCollectedArtefacts[0]);
		// The World1 artefact counter for the current weapon counts exactly this first pickup.
		Assert.Equal(1, AchiveLoader.GetCntValue(eLocType.World1, GV.MyHeroWeapon.WeaponType, eSkill.None, 0, eAchCntType.ArtCnt));
		string look = Host.Look();
		Assert.Contains("image Znak: new", look);
		Assert.DoesNotContain("artefact 2001", look);
		//Меч рядом: превью сравнивает с надетой ручкой (атака 2 против 1 - зеленая)
		Drop(3001, 1.2f);
		TestGame.Run("wait 0.6");
		look = Host.Look();
		Assert.Contains("text PreviewArtName: Sword", look);
		Assert.Contains("text PreviewArtParamsAttackDamageValue: +2", look);
		Assert.Contains("text PreviewArtEqualsAttackDamageValue: +1", look);
		Assert.Equal(Color.green, GV.cGuiCtl.PreviewArt.PreviewParams.paramAttackDamageText.color);
	}

	[Fact]
	public void CoinKeyPotionAndManaChangeHeroAndHud() {
		DungeonTests.Profile(2);
		HeroCtl h = GV.MyHero;
		// Fixed starting values make each change exact: coins and keys go from 0 to 1, MP from 1
		// to 2, and HP from 100 to the full 150.
		h.cHPCtl.currHP = 100;
		h.HeroProps.MP = 1;
		foreach (int id in new[] { 1, 2, 3, 4 }) {
			Drop(id);
			TestGame.Run("wait 0.1");
		}
		TestGame.Run("wait 1");
		Assert.Equal(new[] { 1, 1, 2 }, new[] { h.HeroProps.Coints, h.HeroProps.Key, h.HeroProps.MP });
		Assert.Equal(150f, h.cHPCtl.currHP);
		Assert.Contains(GV.cLogCtl.aLog_c, l => l.LogObjType == eLogObjType.Thing && l.LogObjID == 1 && l.SpriteNameObj == "spCoin" && l.CntObj == 1);
		string look = Host.Look();
		foreach (string s in new[] { "text Coins: x1", "text Keys: x1", "text Flasks: 2", "image HpFull2: hp_full", "mana 2, coins 1, keys 1" }) Assert.Contains(s, look);
		// No "artefact " entry in the dump means all four drops were taken off the floor.
		Assert.DoesNotContain("artefact ", look);
	}

	//Бафф кофе: каждая новая комната - на одну меньше, в последней бафф кончается
	[Fact]
	public void CoffeeBuffRaisesMoveAndLastsIntoNextRooms() {
		// The room must be a child of the first room and have a child of its own, so the buff can
		// be watched across two room changes.
		Room r = World2(x => x.parent != null && x.parent.parent == null && x.children.Count > 0);
		int move = GV.MyHero.HeroParam.Move;
		Drop(5);
		TestGame.Run("wait 1");
		Assert.Equal(move + 2, GV.MyHero.HeroParam.Move);
		DungeonTests.WalkInto(r);
		Assert.Equal(move + 2, GV.MyHero.HeroParam.Move);
		Assert.Equal(99f, GV.MyHero.HeroBuffs[0].BuffRoom);
		if (r.currMonsters > 0) DungeonTests.ClearRoom(r);
		// BuffRoom is set to 1 so the next room entered is the last one, and Move must fall back
		// to the value it had before the buff.
		GV.MyHero.HeroBuffs[0].BuffRoom = 1;
		DungeonTests.WalkInto(r.children[0]);
		Assert.Equal(move, GV.MyHero.HeroParam.Move);
	}

	//Время уровня: бафф и новый запуск уровня его не обнуляют
	[Fact]
	public void LevelTimeSurvivesBuffAndReload() {
		DungeonTests.Profile(2, 2);
		TestGame.Run("wait 2");
		float t = GV.MyHero.HeroParam.LocGameTime;
		Assert.True(t > 0);
		Drop(5);
		TestGame.Run("wait 0.2");
		Assert.True(GV.MyHero.HeroParam.LocGameTime >= t);
		// Saving and restarting the run scene must keep LocGameTime at no less than the time it
		// had before.
		GV.Save();
		Host.Start(GV.cRunScene);
		Engine.Run(0.3f);
		Assert.True(GV.MyHero.HeroParam.LocGameTime >= t);
	}

	[Fact]
	public void OpenChestGivesThingsWhenTouched() {
		Room r = World2(x => Chest(x, tChests.opened) != null);
		Reach(r);
		ChestCtl c = Chest(r, tChests.opened);
		int n = In<ArtefatCtl>(r).Length;
		// The random state is fixed just before the chest is touched, so what it drops does not
		// depend on earlier tests.
		Random.InitState(3);
		Near(c);
		Assert.Matches("chest opened: at [^\n]*, open", Host.Look());
		Assert.Equal(c.Chest_open, c.Chest_state.sprite);
		Assert.True(In<ArtefatCtl>(r).Length > n);
	}

	[Fact]
	public void OneKeyChestShowsX1AndOpensWithKey() {
		Room r = World2(x => Chest(x, tChests.one_key) != null);
		Reach(r);
		ChestCtl c = Chest(r, tChests.one_key);
		Near(c);
		Assert.Contains("text ChestKeys: x1", Host.Look());
		Assert.Equal(GV.colAccessDenied, GV.cGuiCtl.PreviewChest.PreviewCntKey.color);
		int n = In<ArtefatCtl>(r).Length;
		TestGame.Run("press ButtonUse", "wait 0.1");
		// With no key, Use leaves the chest closed.
		Assert.False(c.Used);
		// Two keys are given, so 1 left afterwards proves the repeated press did not take a second
		// key.
		GV.MyHero.HeroProps.Key = 2;
		TestGame.Run("wait 0.6");
		Assert.Equal(GV.colAccess, GV.cGuiCtl.PreviewChest.PreviewCntKey.color);
		//Второе нажатие (превью еще открыто) открытый сундук ключа не берет
		TestGame.Run("press ButtonUse", "press ButtonUse", "wait 0.1");
		Assert.True(c.Used);
		Assert.Equal(1, GV.MyHero.HeroProps.Key);
		Assert.True(In<ArtefatCtl>(r).Length > n);
		string look = Host.Look();
		Assert.Contains("text Keys: x1", look);
		Assert.Matches("chest one_key: at [^\n]*, open", look);
	}

	[Fact]
	public void KeyDoorShowsKeysNeededAndOpensTakingThem() {
		Room s = World2(x => x.cRoomType == eRoomType.secret_room);
		Reach(s.parent);
		// The secret room's parent is the room holding the door that needs keys; the hero stays on
		// the parent's side of it.
		RoomWallCtl d = s.parent.cGameRoom.Doors.First(w => w != null && w.CntKey > 0);
		Vector3 v = d.transform.position;
		// The hero is set 0.8 units from the door toward the parent room's centre.
		GV.MyHero.transform.position = v + (s.parent.go.transform.position - v).normalized * 0.8f;
		TestGame.Run("wait 0.6");
		Assert.Contains("text DoorKeys: x1", Host.Look());
		Assert.Equal(GV.colAccessDenied, GV.cGuiCtl.PreviewDoor.PreviewCntKey.color);
		TestGame.Run("press ButtonUse", "wait 0.1");
		Assert.True(d.CntKey == 1 && d.goDoor.activeSelf);
		GV.MyHero.HeroProps.Key = 1;
		TestGame.Run("wait 0.6");
		Assert.Equal(GV.colAccess, GV.cGuiCtl.PreviewDoor.PreviewCntKey.color);
		TestGame.Run("press ButtonUse", "wait 0.1");
		Assert.True(d.CntKey == 0 && !d.goDoor.activeSelf);
		Assert.Contains("keys 0", Host.Look());
	}

	[Fact]
	public void ShopShowsPriceAndBuysWhenCoinsSuffice() {
		Room r = World2(x => x.cRoomType == eRoomType.shop_room);
		Reach(r);
		HeroCtl h = GV.MyHero;
		Assert.Contains("artefact 2102 Boots: at", Host.Look());
		// Four coins are below the shown price of 5: the text is the denied colour and Use changes
		// nothing. With 6 coins the purchase leaves 6 - 5 = 1.
		h.HeroProps.Coints = 4;
		Near(In<ArtefatCtl>(r).First(a => a.ArtStr.ArtID == 2102));
		Assert.Contains("text BuyPrice: 5", Host.Look());
		Assert.Equal(GV.colAccessDenied, GV.cGuiCtl.PreviewArt.BuyText.color);
		TestGame.Run("press ButtonUse", "wait 0.1");
		Assert.Equal(4, h.HeroProps.Coints);
		h.HeroProps.Coints = 6;
		TestGame.Run("wait 0.6");
		Assert.Equal(GV.colAccess, GV.cGuiCtl.PreviewArt.BuyText.color);
		TestGame.Run("press ButtonUse", "wait 0.6");
		Assert.Equal(1, h.HeroProps.Coints);
		Assert.Contains(2102, h.CollectedArt);
		Assert.DoesNotContain("artefact 2102", Host.Look());
	}

	[Fact]
	public void ObeliskShowsMissionTextAndIsUsedOnce() {
		Room r = World2(x => x.parent != null && x.parent.parent == null && In<ObeliskCTL>(x).Length > 0);
		Reach(r);
		ObeliskCTL o = In<ObeliskCTL>(r)[0];
		Near(o);
		string look = Host.Look();
		Assert.Contains("text ObeliskName: Obelisk", look);
		Assert.Contains("text ObeliskDesc: An ancient obelisk keeps the memory of the world.", look);
		TestGame.Run("click ButtonObelisk");
		look = Host.Look();
		Assert.Contains("text InfoName: You touched the obelisk. The world became a little clearer.", look);
		Assert.Matches("obelisk: at [^\n]*, used", look);
		//Использованный обелиск больше не предлагается
		TestGame.Run("wait 0.6");
		Assert.DoesNotContain("text ObeliskName", Host.Look());
		// TestGame.Run returns this message when no active object has that name, which shows the
		// button is gone after one use.
		Assert.Equal("no active object named ButtonObelisk", TestGame.Run("click ButtonObelisk"));
	}

	[Fact]
	public void SpacePicksUpBarrelAndPutsItDown() {
		// The room must be a battle room holding an ObstacleCtl tagged "Exploded", so there is a
		// barrel that can be picked up.
		Room r = World2(x => x.cRoomType == eRoomType.battle_room && In<ObstacleCtl>(x).Any(o => o.CompareTag("Exploded")));
		Reach(r);
		ObstacleCtl b = In<ObstacleCtl>(r).First(o => o.CompareTag("Exploded"));
		Near(b);
		TestGame.Run("press ButtonSpace", "wait 0.1");
		Assert.Contains("hero carries ObstacleExploded", Host.Look());
		// A carried barrel is re-parented under the hero's AttachHolder.
		Assert.Same(GV.MyHero.AttachHolder, b.transform.parent);
		//С ношей герой не стреляет
		TestGame.Run("axis ShootH 1", "wait 0.5", "axis ShootH 0");
		// Half a second of shooting input while carrying must create no BulletCtl, and the barrel
		// stays attached.
		Assert.Empty(Object.FindObjectsOfType<BulletCtl>());
		Assert.Same(b.transform, GV.MyHero.AttachedTr);
		TestGame.Run("press ButtonSpace", "wait 0.1");
		Assert.Null(GV.MyHero.AttachedTr);
		Assert.Same(r.cGameRoom.RoomObjs, b.transform.parent);
		// Putting it down returns the barrel under RoomObjs with a solid, non-trigger collider.
		Assert.False(b.GetComponent<BoxCollider>().isTrigger);
	}

	//Пинок цепляет бочку, в которую уперся герой; выстрел ее бросает
	[Fact]
	public void KickCatchesBarrelAndShootingThrowsIt() {
		DungeonTests.Profile(2);
		Room r = DungeonTests.Rooms().First(x => x.parent == GV.cDungeon.firstRoom && Left(x) != null);
		DungeonTests.WalkInto(r);
		// The dropped item 4001 is taken during the 1 s wait that follows.
		Drop(4001);
		KickCtl k = Left(r);
		TestGame.Run("wait 1");
		// The hero starts 1.2 units right of the barrel, and 0.3 s of leftward input pushes it
		// into the barrel, which the weapon then holds as Attached.
		GV.MyHero.transform.position = k.transform.position + Vector3.right * 1.2f;
		TestGame.Run("axis MoveH -1", "wait 0.3", "axis MoveH 0");
		Assert.Same(k, GV.MyHeroWeapon.Attached);
		float x = k.transform.position.x;
		TestGame.Run("axis ShootH 1", "wait 0.1", "axis ShootH 0", "wait 0.5");
		Assert.Null(GV.MyHeroWeapon.Attached);
		// Shooting to the right releases it, and it must travel more than 3 units in x.
		Assert.True(k.transform.position.x > x + 3f);
	}

	static KickCtl Left(Room r) {
		// Picks the first KickCtl whose x is left of the room's centre, or null, which lets the
		// room search in the test skip rooms without one.
		return In<KickCtl>(r).FirstOrDefault(k => k.transform.position.x < r.go.transform.position.x);
	}

	//Непроданный товар не берут, наступив; второе нажатие, пока превью открыто, не продает его второй раз
	[Fact]
	public void UnsoldItemStaysWhenWalkedOverAndSellsOnce() {
		Room r = World2(x => x.cRoomType == eRoomType.shop_room);
		Reach(r);
		ArtefatCtl key = In<ArtefatCtl>(r).First(a => a.ArtStr.ArtID == 2);
		// Standing on unsold shop stock for 0.6 s must not take it; bUsed stays false.
		GV.MyHero.transform.position = key.transform.position;
		TestGame.Run("wait 0.6");
		Assert.False(key.bUsed);
		GV.MyHero.HeroProps.Coints = 7;
		Near(key);
		// With 7 coins, two quick Use presses must end at 4 coins and 1 key, which is a single
		// purchase costing 3.
		TestGame.Run("press ButtonUse", "press ButtonUse", "wait 0.1");
		Assert.Equal(new[] { 4, 1 }, new[] { GV.MyHero.HeroProps.Coints, GV.MyHero.HeroProps.Key });
	}

	//Такой же артефакт второй раз подбирается, но в лог, собранные и счетчик достижений не идет
	[Fact]
	public void SameArtefactAgainIsNotLoggedOrCountedTwice() {
		DungeonTests.Profile(2);
		// Baselines are read first, because the log and the World2 counter may already hold
		// entries from the profile.
		int logs = GV.cLogCtl.aLog_c.Count, cnt = AchiveLoader.GetCntValue(eLocType.World2, GV.MyHeroWeapon.WeaponType, eSkill.None, 0, eAchCntType.ArtCnt);
		for (int i = 0; i < 2; i++) {
			Drop(2102);
			TestGame.Run("wait 1");
		}
		// Picking the same id twice adds one log entry, one count and one CollectedArt entry,
		// though both copies leave the floor.
		Assert.Equal(logs + 1, GV.cLogCtl.aLog_c.Count);
		Assert.Equal(cnt + 1, AchiveLoader.GetCntValue(eLocType.World2, GV.MyHeroWeapon.WeaponType, eSkill.None, 0, eAchCntType.ArtCnt));
		Assert.Single(GV.MyHero.CollectedArt, 2102);
		Assert.DoesNotContain("artefact ", Host.Look());
	}
}
