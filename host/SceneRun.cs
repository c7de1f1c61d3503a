/*
 * Builds the run scene: camera, lasting and save controllers, run managers on one Controllers
 * object, a GUI, then a Dungeon with disabled templates and finally RunCtl. RoomTemplate lays out
 * a room with a wall holder on each side, an entry point inside each door and two portals.
 * WallHolder makes two solid wall parts with a 1.6 gap and a trigger exit in that gap.
 * HeroTemplate builds a hero with body, HP, curses, one weapon object per eWeapon name, sprite
 * sets and skill anchors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	//Забег: подземелье, герой, контроллеры, префабы, Gui
	public static void SceneRun() {
		MainCamera();
		PersistentControllers();
		// The run managers below are added to this same Controllers object.
		GameObject goCtl = SaveControllers();
		RunPrefabCtl();
		goCtl.AddComponent<ArtefactMngr>().PreArt = ArtPrefab();
		goCtl.AddComponent<DoodlesMngr>();
		goCtl.AddComponent<DialogueCtl>();
		goCtl.AddComponent<LogCtl>();
		goCtl.AddComponent<SoundsCtl>();
		goCtl.AddComponent<MyMoveFromTo>();
		GuiCtl cGui = RunGui(goCtl);

		Dungeon d = Obj("Dungeon", (Transform)null, typeof(Dungeon)).GetComponent<Dungeon>();
		// The GUI needs a child named PortalScreen; otherwise .gameObject throws here.
		d.goPortalScreen = cGui.transform.Find("PortalScreen").gameObject;
		d.Heroes = new GameObject[10];
		//Шаблоны сцены, выключенные (Dungeon.Init выключает PrefabsObj)
		GameObject goPrefabs = Obj("PrefabsObj", d.gameObject);
		// The holder is off, so components on templates under it stay inactive.
		goPrefabs.SetActive(false);
		d.PrefabsObj = goPrefabs.transform;
		d.RoomBasicPrefab = RoomTemplate(goPrefabs);
		// Two hero variants: "Hero" with max HP 3 and "HeroRobot" with max HP 5.
		d.AvaibleHeroes = new GameObject[] { HeroTemplate("Hero", goPrefabs, 3), HeroTemplate("HeroRobot", goPrefabs, 5) };
		// RunCtl comes last, once the dungeon and templates exist.
		Obj("RunCtl", (Transform)null, typeof(RunCtl));
	}

	#region Комната
	//Комната 14x9: стены с дверями по сторонам, объекты, миникарта, туман
	static GameObject RoomTemplate(GameObject parent) {
		GameObject goRoom = Obj("RoomBasic", parent, typeof(Animator), typeof(MyShake));
		GameRoom r = goRoom.AddComponent<GameRoom>();
		r.RoomObjs = Obj("RoomObjs", goRoom).transform;
		r.SprRoom = Add<SpriteRenderer>("SprRoom", goRoom);
		r.SprMinimap = Add<SpriteRenderer>("SprMinimap", goRoom);
		r.SprFog = Add<SpriteRenderer>("SprFog", goRoom);
		// The exit portal is at x 0.5, the room's horizontal centre, and 1 up.
		r.doorPortal = Portal("doorPortal", goRoom, new Vector3(0.5f, 1f, 0f)); //не задевает героя у входа верхней двери (doorUpSpawn)
		//Портал, из которого пришли: только картинка
		r.doorPortalIn = Obj("doorPortalIn", goRoom);
		r.doorPortalIn.transform.localPosition = new Vector3(0.5f, -1.5f, 0f);
		Add<SpriteRenderer>("PortalSprite", r.doorPortalIn);
		r.RoomWallsTr = Obj("RoomWalls", goRoom).transform;
		// Sides lie at x -5.6 and 6.6 and y -3.4 and 3.4, so the room centre is at x 0.5.
		WallHolder(r.RoomWallsTr, eDoorType.Left, new Vector3(-5.6f, 0f, 0f));
		WallHolder(r.RoomWallsTr, eDoorType.Down, new Vector3(0.5f, -3.4f, 0f));
		WallHolder(r.RoomWallsTr, eDoorType.Right, new Vector3(6.6f, 0f, 0f));
		WallHolder(r.RoomWallsTr, eDoorType.Up, new Vector3(0.5f, 3.4f, 0f));
		//Точки входа у каждой двери
		r.doorLeftSpawn = Obj("doorLeftSpawn", goRoom).transform;
		// Each entry point is 1.3 inside its wall: -5.6 + 1.3 = -4.3, 6.6 - 1.3 = 5.3, 3.4 - 1.3 =
		// 2.1.
		r.doorLeftSpawn.localPosition = new Vector3(-4.3f, 0f, 0f);
		r.doorRightSpawn = Obj("doorRightSpawn", goRoom).transform;
		r.doorRightSpawn.localPosition = new Vector3(5.3f, 0f, 0f);
		r.doorDownSpawn = Obj("doorDownSpawn", goRoom).transform;
		r.doorDownSpawn.localPosition = new Vector3(0.5f, -2.1f, 0f);
		r.doorUpSpawn = Obj("doorUpSpawn", goRoom).transform;
		r.doorUpSpawn.localPosition = new Vector3(0.5f, 2.1f, 0f);
		return goRoom;
	}

	//Сторона комнаты: стена с проемом 1.6, в проеме стена или дверь (PrefabCtl.GetRandomWall) и выход
	static void WallHolder(Transform parent, eDoorType t, Vector3 pos) {
		GameObject go = Obj("Wall" + t, parent.gameObject);
		go.transform.localPosition = pos;
		go.AddComponent<WallHolderCtl>().DoorType = t;
		// Up and down sides run horizontally; left and right vertically.
		bool bHor = t == eDoorType.Up || t == eDoorType.Down;
		// i takes -1 and 1, giving parts A and B.
		for (int i = -1; i <= 1; i += 2) {
			GameObject goPart = Obj("WallPart" + (i < 0 ? "A" : "B"), go);
			goPart.layer = LayerMask.NameToLayer("Walls");
			// Horizontal parts at ±3.7 with width 5.8 cover 0.8 to 6.6, and vertical parts at
			// ±2.35 with height 3.1 cover 0.8 to 3.9, so each leaves a gap from -0.8 to 0.8.
			goPart.transform.localPosition = bHor ? new Vector3(i * 3.7f, 0f, 0f) : new Vector3(0f, i * 2.35f, 0f);
			if (bHor) Box(goPart, 5.8f, 1.6f); else Box(goPart, 1.6f, 3.1f);
		}
		//Выход в середине проема: закрытая дверь его загораживает, выход соседней комнаты не задевает
		GameObject goExit = Obj("Exit", go);
		// The layer name carries the side, e.g. "DoorLeft".
		goExit.layer = LayerMask.NameToLayer("Door" + t);
		// A trigger as wide as the gap and 0.6 thick.
		if (bHor) Box(goExit, 1.6f, 0.6f, true); else Box(goExit, 0.6f, 1.6f, true);
	}

	//Портал на следующий уровень (слой Portal)
	static GameObject Portal(string name, GameObject parent, Vector3 pos) {
		GameObject go = Obj(name, parent);
		go.transform.localPosition = pos;
		go.layer = LayerMask.NameToLayer("Portal");
		// A 1 by 1 trigger, the part the Portal layer detects.
		Box(go, 1f, 1f, true);
		Add<SpriteRenderer>("PortalSprite", go);
		return go;
	}
	#endregion

	#region Герой
	//Костюм героя: тело, HP, проклятия, оружие в руке, точки скиллов
	static GameObject HeroTemplate(string name, GameObject parent, int maxHP) {
		GameObject go = Obj(name, parent, typeof(Animator), typeof(AudioCtl), typeof(CurseCtl));
		go.tag = "Hero";
		go.layer = LayerMask.NameToLayer("Hero");
		// A dynamic body and a 0.6 box collider.
		Body(go);
		Box(go, 0.6f, 0.6f);
		AudioCtl a = go.GetComponent<AudioCtl>();
		a.aStart = Clip("hero_hit");
		a.aDeath = Clip("hero_death");
		// Twelve step clips, step_0 to step_11.
		a.aAnother = Clips("step_", 12);
		HP_ctl hp = Hp(go, name);
		CurseCtl c = go.GetComponent<CurseCtl>();
		// Ten curse sprites, aCurseSp0 to aCurseSp9.
		Fill(c, "aCurseSp[10]");

		HeroCtl h = go.AddComponent<HeroCtl>();
		h.StartParamMove = 5;
		h.StartParamAttackDamage = 1;
		h.StartParamKnowledge = 3;
		h.StartParamAttackRange = 1;
		h.StartParamMaxHP = maxHP;
		h.StartParamLuck = 1;
		GameObject goW = Obj("WeaponHolder", go);
		h.TrWeapon = goW.transform;
		h.WeaponSp = Obj("WeaponSp", goW).transform;
		//Оружие по eWeapon: None, Punch, Sword, Pen, Kick
		string[] aWeapons = Enum.GetNames(typeof(eWeapon));
		// Slot i holds the weapon whose eWeapon value is i.
		h.WeaponsList = new GameObject[aWeapons.Length];
		// Ten sprite controller slots; only the first aWeapons.Length are filled.
		h.arrWeaponSrpiteCtl = new WeaponSrpiteCtl[10];
		GameObject goSprites = Obj("WeaponSprites", go);
		for (int i = 0; i < aWeapons.Length; i++) {
			GameObject goWeapon = Obj("Weapon" + aWeapons[i], goW, typeof(Animator));
			//Пинок: касание (триггер "HeroKicker") цепляет KickCtl
			if (i == (int)eWeapon.Kick) { goWeapon.tag = "HeroKicker"; Box(goWeapon, 1f, 1f, true); }
			WeaponCtl w = goWeapon.AddComponent<WeaponCtl>();
			w.WeaponType = (eWeapon)i;
			w.BulletReloadCooldown = 0.5f;
			w.BulletSpawnPoints = new Transform[] { Obj("BulletSp", goWeapon).transform };
			//HeroCtl наводит на прицел up держателя, пуля летит по right точки (пойманное пинком держится там же, не задевая героя)
			w.BulletSpawnPoints[0].localPosition = new Vector3(0f, i == (int)eWeapon.Kick ? 1f : 0.4f, 0f);
			// Turned 90 degrees about z, so the point's right axis follows the holder's up.
			w.BulletSpawnPoints[0].localRotation = Quaternion.Euler(0f, 0f, 90f);
			w.PreBullet = HeroBullet((eWeapon)i);
			// Every weapon starts inactive.
			goWeapon.SetActive(false);
			h.WeaponsList[i] = goWeapon;
			WeaponSrpiteCtl ws = Add<WeaponSrpiteCtl>("Sprites" + aWeapons[i], goSprites);
			// Ten sprites SprArr0 to SprArr9 and two fire sprites SprArrFire0 and SprArrFire1.
			Fill(ws, "SprArr[10] SprArrFire[2]");
			h.arrWeaponSrpiteCtl[i] = ws;
		}
		h.SkillsParent = Obj("Skills", go).transform;
		h.PassSkilSp = Obj("PassSkilSp", h.SkillsParent.gameObject).transform;
		h.ActSkilSp = Obj("ActSkilSp", h.SkillsParent.gameObject).transform;
		h.ActSkilSpCentr = Obj("ActSkilSpCentr", h.SkillsParent.gameObject).transform;
		h.newSkillsList = SkillPrefabs();
		h.cSkillIco = Obj("SkillIco", go);
		h.cSkillIcoSprite = Add<SpriteRenderer>("SkillIcoSprite", h.cSkillIco);
		h.AttachHolder = Obj("AttachHolder", go).transform;
		// Carried objects sit 0.5 above the hero.
		h.AttachHolder.localPosition = new Vector3(0f, 0.5f, 0f);
		h.asLeftStep = Add<AudioSource>("LeftStep", go);
		h.asRightStep = Add<AudioSource>("RightStep", go);
		return go;
	}
	#endregion
}
