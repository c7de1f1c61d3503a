/*
 * Tests for the inventory screen and skills. Each test first sets up the world-2 profile through
 * World2, spawns artefacts under the hero with Take, and spawns monsters with Monster and Near. It
 * then drives input through TestGame.Run command strings and checks the global GV state and the
 * text dump from Host.Look. World2 must run before the other helpers, because they read
 * GV.cDungeon.CurrentRoom and GV.MyHero.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests {
	//Профиль мира 2, герой в первой комнате
	static void World2() {
		DungeonTests.Profile(2);
		// Letting 0.7 s of game time run settles the freshly loaded scene, so CurrentRoom and the
		// hero exist before anything is spawned.
		Engine.Run(0.7f);
	}

	//Артефакт появляется под героем, герой его берет (свободный слот надевает сам)
	static void Take(params int[] ids) {
		foreach (int id in ids) {
			// GetArt takes a point local to the parent it is given, so the hero's world position
			// is converted into RoomObjs space before the call.
			Transform tr = GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs;
			GV.cArtefactMngr.GetArt(id, tr.InverseTransformPoint(GV.MyHero.transform.position), tr);
			// The 0.1 s step after each spawn lets the hero take that item before the next one
			// appears, so the order of ids decides the order they fill slots in.
			Engine.Run(0.1f);
		}
	}

	/// <summary>
	/// Spawns doodle 2001 at a world position, converting it into room-local space as Take does,
	/// and returns its HP_ctl so tests can read currHP against maxHP.
	/// </summary>
	static HP_ctl Monster(Vector3 pos) {
		Room r = GV.cDungeon.CurrentRoom;
		return GV.cDoodlesMngr.GetDoodle(2001, r.cGameRoom.RoomObjs.InverseTransformPoint(pos), r.cGameRoom.RoomObjs, r).GetComponent<HP_ctl>();
	}

	static Vector3 Near(float x) { return GV.MyHero.transform.position + new Vector3(x, 0f, 0f); }

	[Fact]
	public void InventoryEquipsAndTakesOffWithButtons() {
		World2();
		Take(3001, 5001);
		TestGame.Run("press ButtonY", "press ButtonPrevSlot", "press ButtonPrevSlot", "press ButtonPrevSlot", "press ButtonPrevSlot", "press ButtonPrevSlot");
		Assert.Equal(tStatus.pause, GV.GameStatus);
		Assert.Contains("text PreviewInvName: Golden pen", Host.Look());
		TestGame.Run("press ButtonNextKey", "press ButtonA");
		// Equipping puts the id at EquipArt index 9 and switches the weapon type, and pressing B
		// empties that index and falls back to Punch with attack 1.
		Assert.Equal(3001, GV.MyHero.EquipArt[9]);
		Assert.Equal(eWeapon.Sword, GV.MyHeroWeapon.WeaponType);
		string l = Host.Look();
		Assert.Contains("text InvParamsAttackDamageValue: +3", l);
		Assert.Contains("text RealAttack: 150", l);
		TestGame.Run("press ButtonB");
		Assert.Equal(0, GV.MyHero.EquipArt[9]);
		Assert.Equal(eWeapon.Punch, GV.MyHeroWeapon.WeaponType);
		Assert.Equal(1, GV.MyHero.HeroParam.AttackDamage);
		TestGame.Run("press ButtonY");
		Assert.False(GV.cGuiCtl.GuiInv.gameObject.activeSelf);
		Assert.Equal(tStatus.run, GV.GameStatus);
	}

	[Fact]
	public void DraggedItemIsEquippedOnlyOnCellThatAcceptsIt() {
		World2();
		Take(2301, 3301, 2302);
		TestGame.Run("press ButtonY");
		// Dragging onto SlotMove lists the cells highlighted as accepting the item; SlotMove is
		// not one of them, so the item goes back to Cell0 and is not equipped.
		Assert.EndsWith("marked while dragging: SlotSkillActive1, SlotSkillActive2", TestGame.Run("drag Item0 SlotMove"));
		Assert.DoesNotContain(2302, GV.MyHero.EquipArt);
		Assert.Equal("Cell0", Engine.Objects().First(g => g.name == "Item0").transform.parent.name);
		TestGame.Run("drag Item0 SlotSkillActive2");
		// EquipArt indices 1 and 2 back the two active skill slots; dropping the item on the
		// second slot puts 2302 there next to 2301.
		Assert.Equal(new[] { 2301, 2302 }, GV.MyHero.EquipArt.Skip(1).Take(2));
		Assert.Contains("text SkillBtn2Text: 1", Host.Look());
	}

	[Fact]
	public void MenusGoRoundAndPauseTheGame() {
		World2();
		Vector3 v = GV.MyHero.transform.position;
		TestGame.Run("press ButtonY", "press ButtonPrevMenu");
		Assert.Contains("text lang_Quests", Host.Look());
		TestGame.Run("press ButtonPrevMenu");
		Assert.Contains("text lang_MainMenu", Host.Look());
		TestGame.Run("press ButtonPrevMenu", "press ButtonNextMenu", "press ButtonNextMenu");
		Assert.True(GV.cGuiCtl.GuiPause.gameObject.activeSelf);
		TestGame.Run("axis MoveH 1", "wait 0.5", "axis MoveH 0");
		// The position is compared exactly: with the pause menu open, half a second of full
		// horizontal input must not move the hero at all.
		Assert.Equal(v, GV.MyHero.transform.position);
		TestGame.Run("press ButtonY");
		Assert.False(GV.cGuiCtl.GuiPause.gameObject.activeSelf);
		Assert.Equal(tStatus.run, GV.GameStatus);
	}

	//Лечение за ману; выше четырех пятых здоровья стадия снова полная
	[Fact]
	public void SkillButtonHealsForMana() {
		World2();
		Take(2301);
		GV.MyHero.cHPCtl.ChangeHP(70);
		TestGame.Run("wait 3.1", "click SkillBtn1");
		// The heal leaves 130 HP, which is above 120 (four fifths of the 150 the other tests
		// expect as full), so the stage is FullLife again.
		Assert.Equal(130f, GV.MyHero.cHPCtl.currHP);
		Assert.Equal(eHpStage.FullLife, GV.MyHero.cHPCtl.HpStage);
		Assert.Contains("mana 1", Host.Look());
	}

	//Лечение у двери, в которую вошел, рядом с монстром: эффект не ведет героя в дверь, удары по эффекту не достаются герою
	[Fact]
	public void HealEffectNeitherPassesDoorsNorTakesHits() {
		World2();
		Take(2301);
		Room r = DungeonTests.Rooms().First(x => x.parent == GV.cDungeon.CurrentRoom);
		DungeonTests.WalkInto(r);
		GV.MyHero.cHPCtl.ChangeHP(50);
		TestGame.Run("wait 3.1");
		GameRoom g = r.cGameRoom;
		// The signs of the parent-minus-room offset choose the spawn point of the door that leads
		// back to the parent room; the hero is then set 0.5 units along -z from it.
		int dx = r.parent.x - r.x, dy = r.parent.y - r.y;
		GV.MyHero.transform.position = (dx > 0 ? g.doorRightSpawn : dx < 0 ? g.doorLeftSpawn : dy > 0 ? g.doorUpSpawn : g.doorDownSpawn).position + new Vector3(0f, 0f, -.5f);
		// The monster is placed 1.3 units from the hero in the direction of the room's centre, so
		// it is in reach of the heal effect and not on the door side.
		Monster(GV.MyHero.transform.position + (r.go.transform.position - GV.MyHero.transform.position).normalized * 1.3f);
		TestGame.Run("press ButtonSkill1", "wait 0.3");
		Assert.Same(r, GV.cDungeon.CurrentRoom);
		Assert.Equal(150f, GV.MyHero.cHPCtl.currHP);
	}

	//Мало маны: ни лечения, ни траты
	[Fact]
	public void SkillWithTooLittleManaDoesNothing() {
		World2();
		Take(2301);
		// The first use spends mana, and 2.5 s is not enough to refill it, so after the later wait
		// the second press finds MP at 1 and must neither heal nor spend.
		TestGame.Run("press ButtonSkill1", "wait 2.5");
		GV.MyHero.cHPCtl.ChangeHP(50);
		TestGame.Run("wait 3.1", "press ButtonSkill1");
		Assert.Equal(100f, GV.MyHero.cHPCtl.currHP);
		Assert.Equal(1, GV.MyHero.HeroProps.MP);
	}

	//Каждый скилл выпадает в мирах 1-6 (мир 6 дает только диплом): мины, Тесла, шокер и гипноз - в мирах 2-5
	[Fact]
	public void EverySkillDropsInSomeWorld() {
		TestGame.Fresh();
		ArtefactLoader.LoadArtefactStaff();
		var drawn = new System.Collections.Generic.List<int>();
		for (int w = 1; w <= 6; w++) {
			GV.vSave.CurrWorld = GV.vSave.InWorld = w;
			// For each world the test draws as many artefacts as that world's random pool holds,
			// with CurrWorld and InWorld set first so the draw reads that world's pool.
			for (int i = 0; i < ArtefactLoader.GI.RandomArtsStaff[w - 1].Count; i++) drawn.Add(ArtefactLoader.GI.GetNextFromArtRandom());
		}
		foreach (eSkill sk in new[] { eSkill.Mines, eSkill.TeslaTower, eSkill.Taser, eSkill.PassTesla, eSkill.PassNLP })
			Assert.Contains(drawn, id => ArtefactLoader.GI.ArtefactStaff[id].ArtSkill == sk);
	}

	//Бомба и мина взрываются на монстре, башня Теслы и шокер бьют током рядом
	[Theory]
	[InlineData(3301)]
	[InlineData(3302)]
	[InlineData(4301)]
	[InlineData(2302)]
	public void AttackSkillsHurtMonstersNearHero(int id) {
		World2();
		Take(id);
		HP_ctl m = Monster(Near(2f));
		TestGame.Run("press ButtonSkill1", "wait 0.6");
		BombCtl b = Engine.Objects().Select(g => g.GetComponent<BombCtl>()).FirstOrDefault(c => c != null);
		// Bomb-type skills leave a BombCtl; a second monster is spawned on the bomb and becomes m,
		// so the damage check targets what the blast can reach.
		if (b != null) m = Monster(b.transform.position);
		TestGame.Run("wait 1");
		Assert.True(m.currHP < m.maxHP);
		// MP below 3 shows the skill spent mana; the other tests expect the hero to start this
		// profile with 3.
		Assert.True(GV.MyHero.HeroProps.MP < 3);
	}

	[Fact]
	public void ShieldBlocksMonsterHits() {
		World2();
		Take(5301);
		TestGame.Run("press ButtonSkill1");
		// The shield is raised before the monster appears 0.5 units away, so every hit lands while
		// it is up and HP stays at 150.
		Monster(Near(0.5f));
		TestGame.Run("wait 1");
		Assert.Equal(150f, GV.MyHero.cHPCtl.currHP);
	}

	//Скилл надет в один слот: надели во второй - снят с первого
	[Fact]
	public void SkillEquippedInOtherSlotLeavesTheFirst() {
		World2();
		Take(2301, 3301);
		TestGame.Run("press ButtonY", "press ButtonNextSlot", "press ButtonNextKey", "press ButtonA", "press ButtonY");
		Assert.Equal(new[] { 0, 2301 }, GV.MyHero.EquipArt.Skip(1).Take(2));
		TestGame.Run("press ButtonSkill1");
		// Slot 1 is now empty, so pressing it spends nothing; the second slot holds 2301, which
		// costs 2 (3 to 1).
		Assert.Equal(3, GV.MyHero.HeroProps.MP);
		TestGame.Run("press ButtonSkill2");
		Assert.Equal(1, GV.MyHero.HeroProps.MP);
	}

	[Fact]
	public void PassiveSkillShocksMonstersNearHero() {
		World2();
		Take(4401);
		HP_ctl m = Monster(Near(2f));
		TestGame.Run("wait 1.2");
		// One tick of the passive is expected about every second and takes 20 HP each time: after
		// 1.2 s the monster has lost 20, and after 2.2 s it has lost 40, with no mana spent.
		Assert.Equal(m.maxHP - 20f, m.currHP);
		TestGame.Run("wait 1");
		Assert.Equal(m.maxHP - 40f, m.currHP);
		Assert.Equal(3, GV.MyHero.HeroProps.MP);
	}

	//Спрятавшийся (неуязвимый) монстр не прерывает удар током по соседу
	[Fact]
	public void PassiveSkillShocksPastHidingMonster() {
		World2();
		Take(4401);
		HP_ctl hid = Monster(Near(1.5f)), m = Monster(Near(2f));
		// A monster that is not vulnerable keeps full HP, while the one behind it still takes the
		// 20-point shock.
		hid.GetComponent<MonsterCtl>().bVulnerable = false;
		TestGame.Run("wait 1.2");
		Assert.Equal(hid.maxHP, hid.currHP);
		Assert.Equal(m.maxHP - 20f, m.currHP);
	}

	[Fact]
	public void PassiveCurseStunsMonstersNearHero() {
		World2();
		Take(5401);
		HP_ctl m = Monster(Near(2f));
		TestGame.Run("wait 1.2");
		Assert.True(m.GetComponent<CurseCtl>().aCurse[(int)tCurse.stun].MoveWeakness > 0);
	}

	//Клетка Фарадея: скиллы на единицу маны дешевле
	[Fact]
	public void PassiveFaradMakesSkillsCheaper() {
		World2();
		Take(2401, 2301);
		TestGame.Run("press ButtonSkill1");
		// iUseFarad is a global in GV, so it is reset here; the expected MP is 3 minus 1, because
		// 2301 costs 2 without the cage.
		GV.iUseFarad = 0;
		Assert.Equal(2, GV.MyHero.HeroProps.MP);
	}
}
