/*
 * Builds the run's UI canvas in code and writes every created element into fields of GuiCtl and of
 * controllers on goCtl. RunGui goes from the HUD through the menus, previews, info and transition
 * panels and the end screen, then adds mentor and say dialogs. Small builders return pieces or
 * fill out parameters. goCtl must already carry LogCtl, MissionsCtl, MentorCtl and DialogueCtl,
 * because they are fetched and written without null checks. Each panel is hidden only after it is
 * filled.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes {
	//Gui забега: HUD, меню, превью, инфо, диалоги; панели с Update на кнопках изначально скрыты
	static GuiCtl RunGui(GameObject goCtl) {
		GameObject goCanvas = Obj("Canvas", (Transform)null, typeof(Canvas));
		GuiCtl g = goCanvas.AddComponent<GuiCtl>();
		// Created by name only; nothing keeps a reference to it.
		Obj("PortalScreen", goCanvas);
		g.EmptyImage = Spr("empty");
		g.MasterMixer = Resources.Load<AudioMixer>("MasterMixer");

		//HUD
		g.GuiBody = Obj("GuiBody", goCanvas);
		GameObject goB = g.GuiBody;
		g.GuiProps = Add<GuiPropsCtl>("Props", goB);
		Img("CoinsIcon", g.GuiProps.gameObject, "coin");
		g.GuiProps.CoinsText = Label("Coins", g.GuiProps.gameObject);
		Img("FlasksIcon", g.GuiProps.gameObject, "flask");
		g.GuiProps.FlasksText = Label("Flasks", g.GuiProps.gameObject);
		Img("KeysIcon", g.GuiProps.gameObject, "key");
		g.GuiProps.KeysText = Label("Keys", g.GuiProps.gameObject);
		g.GuiHpBar = Add<GuiHpBarCtl>("HpBar", goB);
		// The out arguments write straight into the bar's fields; each bar gets 10 filled and 10
		// empty images.
		Containers(g.GuiHpBar, "Hp", out g.GuiHpBar.HpSprites3_Filled, out g.GuiHpBar.HpSprites3_Empty);
		g.GuiMpBar = Add<GuiHpBarCtl>("MpBar", goB);
		Containers(g.GuiMpBar, "Mp", out g.GuiMpBar.MpSprites3_Filled, out g.GuiMpBar.MpSprites3_Empty);
		g.HeroHpBar = Img("HeroHpBar", goB, "bar_hp");
		g.HeroMPBar = Img("HeroMpBar", goB, "bar_mp");
		g.LowHP = Img("LowHP", goB, "low_hp").gameObject;
		g.BossObj = Obj("BossObj", goB);
		Label("lang_Boss", g.BossObj, "Босс");
		g.BossHp = Img("BossHp", g.BossObj, "bar_boss");
		g.cMiniBossName = Label("MiniBossName", Obj("MiniBossPlate", goB));
		g.BossRec = Img("BossRec", goB, "rec");
		g.GuiCross = Img("GuiCross", goB, "cross");
		g.Znak = Img("Znak", goB, "new");
		g.SkillsBtns = new GuiBtn[2];
		for (int i = 0; i < 2; i++) {
			GuiBtn b = GBtn("SkillBtn" + (i + 1), goB);
			b.cCanvasGroup = b.gameObject.AddComponent<CanvasGroup>();
			// b is declared inside the loop, so each listener captures its own button.
			b.OnBtnClick.AddListener(() => g.OnSkillBtnClick(b));
			g.SkillsBtns[i] = b;
		}
		// Index 0 is the small map and index 1 the big one.
		g.goMapStates = new GameObject[] { Img("MapSmall", goB, "map_small").gameObject, Img("MapBig", goB, "map_big").gameObject };
		LogCtl cLog = goCtl.GetComponent<LogCtl>();
		// Five log rows, each with a background, an artefact image and a count, are written into
		// LogCtl on goCtl rather than into GuiCtl.
		cLog.aLogPreview = new GuiPreviewLogCtl[5];
		GameObject goLog = Obj("Log", goB);
		for (int i = 0; i < 5; i++) {
			GuiPreviewLogCtl l = Add<GuiPreviewLogCtl>("Log" + i, goLog);
			l.PreviewBGImage = Img("LogBg" + i, l.gameObject, "log_bg");
			l.PreviewArtefactImage = Img("LogImage" + i, l.gameObject);
			l.PreviewArtefactCnt = Label("LogCnt" + i, l.gameObject);
			cLog.aLogPreview[i] = l;
		}
		g.FG_particles = Obj("FG_particles", goCanvas);

		//Меню: пауза с миссиями, инвентарь, система
		g.GuiPause = Add<GuiPauseCtl>("GuiPause", goCanvas);
		Label("lang_Quests", g.GuiPause.gameObject, "Задания");
		g.GuiPause.MissionsMenu = MissionList(g.GuiPause.gameObject);
		// Pause and MissionsCtl share one mission list object.
		goCtl.GetComponent<MissionsCtl>().MissionsMenu = g.GuiPause.MissionsMenu;
		g.GuiPause.gameObject.SetActive(false);
		g.GuiInv = Inventory(goCanvas);
		g.goSystem = Obj("System", goCanvas);
		Label("lang_MainMenu", g.goSystem, "Главное меню");
		Label("lang_Sound", g.goSystem, "Звук");
		Label("lang_Music", g.goSystem, "Музыка");
		g.goSystem.SetActive(false);

		//Превью у героя
		g.PreviewArt = Add<GuiPreviewCtl>("PreviewArt", goCanvas);
		ArtPreview(g.PreviewArt, "Art", out g.PreviewArt.PreviewParams, out g.PreviewArt.PreviewArtefactName, out g.PreviewArt.PreviewArtefactDesc, out g.PreviewArt.PreviewArtefactFullDesc, out g.PreviewArt.PreviewArtefactImage);
		g.PreviewArt.PreviewEqualsParams = Params("PreviewArtEquals", g.PreviewArt.gameObject);
		g.PreviewArt.BuyHelper = Obj("BuyHelper", g.PreviewArt.gameObject);
		// The method group binds DoBuy to this PreviewArt instance.
		Btn("ButtonBuy", g.PreviewArt.BuyHelper, "Купить", g.PreviewArt.DoBuy);
		g.PreviewArt.BuyText = Label("BuyPrice", g.PreviewArt.BuyHelper);
		g.PreviewObelisk = Add<GuiObeliskPreviewCtl>("PreviewObelisk", goCanvas);
		g.PreviewObelisk.PreviewName = Label("ObeliskName", g.PreviewObelisk.gameObject);
		g.PreviewObelisk.PreviewDesc = Label("ObeliskDesc", g.PreviewObelisk.gameObject);
		Btn("ButtonObelisk", g.PreviewObelisk.gameObject, "Открыть", g.PreviewObelisk.btnClick);
		g.PreviewDoor = Add<GuiPreviewDoorCtl>("PreviewDoor", goCanvas);
		g.PreviewDoor.PreviewCntKey = Label("DoorKeys", g.PreviewDoor.gameObject);
		Btn("ButtonDoor", g.PreviewDoor.gameObject, "Открыть", g.PreviewDoor.DoOpen);
		g.PreviewChest = Add<GuiPreviewChest>("PreviewChest", goCanvas);
		g.PreviewChest.PreviewCntKey = Label("ChestKeys", g.PreviewChest.gameObject);
		Btn("ButtonChest", g.PreviewChest.gameObject, "Открыть", g.PreviewChest.DoOpen);
		g.PreviewPickUp = Add<GuiPreviewPickUp>("PreviewPickUp", goCanvas);
		g.PreviewPickUp.PreviewCntKey = Label("PickUpCnt", g.PreviewPickUp.gameObject);
		g.PreviewMentor = Add<GuiPreviewMentor>("PreviewMentor", goCanvas);
		g.PreviewMentor.tePreview = Label("MentorAction", g.PreviewMentor.gameObject);
		Btn("ButtonMentor", g.PreviewMentor.gameObject, null, g.PreviewMentor.Do_);
		// All six previews start hidden once their children exist.
		foreach (MonoBehaviour m in new MonoBehaviour[] { g.PreviewArt, g.PreviewObelisk, g.PreviewDoor, g.PreviewChest, g.PreviewPickUp, g.PreviewMentor }) m.gameObject.SetActive(false);

		//Инфо и переход
		g.goInfo = Obj("Info", goCanvas);
		g.imInfoBg = Img("InfoBg", g.goInfo);
		g.imInfoIcon = Img("InfoIcon", g.goInfo);
		g.teInfoName = Label("InfoName", g.goInfo);
		g.teInfoDesc = Label("InfoDesc", g.goInfo);
		g.goInfo.SetActive(false);
		g.goTransition = Obj("Transition", goCanvas);
		Label("lang_World", g.goTransition, "Мир");
		g.teTransition = Label("TransitionText", g.goTransition);
		g.goTransition.SetActive(false);
		g.GuiTheEnd = Add<GuiTheEndCtl>("GuiTheEnd", goCanvas);
		g.GuiTheEnd.TheEndText = Label("lang_TheEnd", g.GuiTheEnd.gameObject, "СХВАЧЕН!"); //переводится при старте сцены
		Fill(g.GuiTheEnd, "texCntItems texCntMonsters texCntMissions");
		g.GuiTheEnd.gameObject.SetActive(false);

		// goCtl must carry a MentorCtl; it is passed on without a check.
		MentorDialogs(goCanvas, goCtl.GetComponent<MentorCtl>());
		DialogueCtl d = goCtl.GetComponent<DialogueCtl>();
		// Both dialogs come from the same builder and differ only in object names.
		d.cMySayDialog = SayDialog("SayDialog", goCanvas);
		d.cMyQuizDialog = SayDialog("QuizDialog", goCanvas);
		return g;
	}

	//Кнопка Gui: подпись, картинка, событие OnBtnClick
	static GuiBtn GBtn(string name, GameObject parent) {
		// Adds an image child and a text child named after the button.
		GuiBtn b = Add<GuiBtn>(name, parent);
		b.cBtnImage = Img(name + "Image", b.gameObject);
		b.cBtnText = Label(name + "Text", b.gameObject);
		return b;
	}

	//10 контейнеров HP/MP: полные и пустые
	static void Containers(GuiHpBarCtl c, string name, out Image[] full, out Image[] empty) {
		// The lower-cased name picks the sprites; for example, "Hp" uses hp_full and hp_empty.
		// Each pair sits under its own group object, Hp0 to Hp9.
		full = new Image[10];
		empty = new Image[10];
		for (int i = 0; i < 10; i++) {
			GameObject go = Obj(name + i, c.gameObject);
			full[i] = Img(name + "Full" + i, go, name.ToLower() + "_full");
			empty[i] = Img(name + "Empty" + i, go, name.ToLower() + "_empty");
		}
	}

	//Шесть параметров, каждый в своей строке (строку прячут, когда параметр 0)
	static GuiParamCtl Params(string name, GameObject parent) {
		GuiParamCtl p = Add<GuiParamCtl>(name, parent);
		// The three arrays are matched by index. The lang keys differ from the row names for
		// AttackDamage (Attack), AttackRange (Range) and HP (Health).
		string[] aRows = { "Move", "AttackDamage", "Knowledge", "AttackRange", "Luck", "HP" };
		string[] aCaptions = { "Скорость", "Атака", "Знания", "Дальность", "Удача", "Здоровье" };
		string[] aLang = { "Speed", "Attack", "Knowledge", "Range", "Luck", "Health" };
		for (int i = 0; i < aRows.Length; i++) {
			GameObject goRow = Obj(name + aRows[i], p.gameObject);
			Label("lang_" + aLang[i], goRow, aCaptions[i]);
			// Each row name must match a public field on GuiParamCtl; for example, Move maps to
			// paramMoveText. If it does not, GetField gives null and the call throws.
			typeof(GuiParamCtl).GetField("param" + aRows[i] + "Text").SetValue(p, Label(name + aRows[i] + "Value", goRow));
		}
		return p;
	}

	/// <summary>
	/// The name prefix keeps the "Art" and "Inv" preview objects apart.
	/// </summary>
	static void ArtPreview(Component c, string name, out GuiParamCtl pars, out Text artName, out Text desc, out Text fullDesc, out Image img) {
		pars = Params("Preview" + name + "Params", c.gameObject);
		artName = Label("Preview" + name + "Name", c.gameObject);
		desc = Label("Preview" + name + "Desc", c.gameObject);
		fullDesc = Label("Preview" + name + "FullDesc", c.gameObject);
		img = Img("Preview" + name + "Image", c.gameObject);
	}

	//Список миссий в паузе
	static GuiMissionCtl MissionList(GameObject parent) {
		GuiMissionCtl m = Add<GuiMissionCtl>("MissionList", parent);
		m.MisBtns = new GuiBtn[6];
		for (int i = 0; i < 6; i++) {
			GuiBtn b = GBtn("Mission" + i, m.gameObject);
			b.SomeObj = Img("MissionSelect" + i, b.gameObject, "select").gameObject;
			b.SomeImage = Img("MissionDone" + i, b.gameObject, "done");
			b.SomeText = Label("MissionDesc" + i, b.gameObject);
			// Each of the six missions gets three requirement and three prize buttons inside its
			// own button.
			GuiMissionPanel mp = b.gameObject.AddComponent<GuiMissionPanel>();
			mp.ReqBtns = new GuiBtn[3];
			mp.PriBtns = new GuiBtn[3];
			for (int k = 0; k < 3; k++) {
				mp.ReqBtns[k] = GBtn("Mission" + i + "Need" + k, b.gameObject);
				mp.PriBtns[k] = GBtn("Mission" + i + "Prize" + k, b.gameObject);
			}
			b.OnBtnClick.AddListener(() => m.OnButtonsClick(b));
			m.MisBtns[i] = b;
		}
		m.TakeBtn = Btn("ButtonTakePrize", m.gameObject, "Забрать награду", m.OnTakeClick).gameObject;
		return m;
	}

	//Инвентарь: ячейки экипировки по слотам героя, сетка собранного, превью
	static GuiInvCtl Inventory(GameObject parent) {
		GuiInvCtl v = Add<GuiInvCtl>("GuiInv", parent);
		Label("lang_Inventory", v.gameObject, "Инвентарь");
		v.InvParams = Params("InvParams", v.gameObject);
		v.DzParent = Obj("Equip", v.gameObject);
		// Thirteen equipment slots. SelIdx is the slot's position in this array; for example, Mod1
		// has index 4.
		tDropZone[] aSlots = { tDropZone.SkillActive1, tDropZone.SkillActive2, tDropZone.SkillPassive1, tDropZone.Simple, tDropZone.Mod1, tDropZone.Mod2, tDropZone.Mod3,
			tDropZone.Move, tDropZone.AttackDamage, tDropZone.AttackRange, tDropZone.Knowledge, tDropZone.Luck, tDropZone.MaxHP };
		v.ListDZ = new DropZone[aSlots.Length];
		for (int i = 0; i < aSlots.Length; i++) {
			DropZone dz = Cell("Slot" + aSlots[i], v.DzParent);
			dz.TypeDropZone = aSlots[i];
			dz.SelIdx = i;
			dz.texParamCnt = Label("Slot" + aSlots[i] + "Param", dz.gameObject);
			dz.texBuffCnt = Label("Slot" + aSlots[i] + "Buff", dz.gameObject);
			dz.texOverCnt = Label("Slot" + aSlots[i] + "Over", dz.gameObject);
			// dz is declared per iteration, so each click selects its own slot.
			dz.gameObject.AddComponent<Button>().onClick.AddListener(() => v.SelectEquip(dz));
			v.ListDZ[i] = dz;
		}
		v.InvParent = Obj("Grid", v.gameObject);
		v.GridInv = new DropZone[16];
		for (int i = 0; i < 16; i++) {
			DropZone dz = Cell("Cell" + i, v.InvParent);
			dz.cCanvasGroup = dz.gameObject.AddComponent<CanvasGroup>();
			// Each of the 16 grid cells holds one Draggable item that also carries a GuiBtn.
			Draggable dr = Add<Draggable>("Item" + i, dz.gameObject);
			dr.gameObject.AddComponent<GuiBtn>();
			v.GridInv[i] = dz;
		}
		v.ListInv = new DropZone[0];
		v.goWeapon = new GameObject[0];
		v.goMagic = new GameObject[0];
		v.ArtPreview = Add<GuiArtPreviewCtl>("InvPreview", v.gameObject);
		ArtPreview(v.ArtPreview, "Inv", out v.ArtPreview.PreviewParams, out v.ArtPreview.PreviewArtefactName, out v.ArtPreview.PreviewArtefactDesc, out v.ArtPreview.PreviewArtefactFullDesc, out v.ArtPreview.PreviewArtefactImage);
		v.PreviewCnt = Label("InvCnt", v.gameObject);
		v.RealHP = Label("RealHP", v.gameObject);
		v.RealMP = Label("RealMP", v.gameObject);
		v.RealAttack = Label("RealAttack", v.gameObject);
		v.auChangeEquip = Clip("inv_change_equip");
		v.auChangeInv = Clip("inv_change");
		v.auEquip = Clip("inv_equip");
		v.auUnEquip = Clip("inv_unequip");
		v.gameObject.SetActive(false);
		return v;
	}

	static DropZone Cell(string name, GameObject parent) {
		DropZone dz = Add<DropZone>(name, parent);
		dz.spSelect = Img(name + "Select", dz.gameObject, "select");
		dz.spNew = Img(name + "New", dz.gameObject, "new");
		dz.spArtSprite = Img(name + "Art", dz.gameObject);
		return dz;
	}

	//Наставники: миссии червяков, обучение, карта, робот
	static void MentorDialogs(GameObject parent, MentorCtl c) {
		// Twelve mentor mission buttons, each with a "new" mark and a CanvasGroup.
		c.MentorDialog = Add<GuiMentorDialog>("MentorDialog", parent);
		c.MentorDialog.MentBtns = new GuiBtn[12];
		for (int i = 0; i < 12; i++) {
			GuiBtn b = GBtn("MentorMission" + i, c.MentorDialog.gameObject);
			b.SomeObj = Img("MentorMissionNew" + i, b.gameObject, "new").gameObject;
			b.cCanvasGroup = b.gameObject.AddComponent<CanvasGroup>();
			b.OnBtnClick.AddListener(() => c.MentorDialog.OnButtonsClick(b));
			c.MentorDialog.MentBtns[i] = b;
		}
		c.MentorDialog.teCnt = Label("MentorCnt", c.MentorDialog.gameObject);
		c.TutorialDialog = Add<GuiTutorialCtl>("TutorialDialog", parent);
		Img("Tutorial", c.TutorialDialog.gameObject, "tutorial");
		c.MapDialog = Add<GuiMapCtl>("MapDialog", parent);
		Img("Map", c.MapDialog.gameObject, "map");
		// The robot dialog gets an Animator and its own sounds.
		c.RobotDialog = Obj("RobotDialog", parent, typeof(Animator)).AddComponent<GuiRobotCtl>();
		Sound(c.RobotDialog.gameObject, "robot");
		Img("Robot", c.RobotDialog.gameObject, "robot");
		c.WarmsSign = new SpriteRenderer[0];
		foreach (MonoBehaviour m in new MonoBehaviour[] { c.MentorDialog, c.TutorialDialog, c.MapDialog, c.RobotDialog }) m.gameObject.SetActive(false);
	}

	//Окно диалога миссии: реплика, далее, ответы
	static GameObject SayDialog(string name, GameObject parent) {
		GameObject go = Obj(name, parent);
		MySayDialog s = go.AddComponent<MySayDialog>();
		s.cFonImage = Img(name + "Fon", go);
		s.cFonImage.gameObject.AddComponent<MyShake>();
		// Both dialogs share one MyShake on the parent. The first call adds it and the second
		// finds it.
		s.cScreenShake = parent.GetComponent<MyShake>();
		if (s.cScreenShake == null) s.cScreenShake = parent.AddComponent<MyShake>();
		s.cLevelCharacterImage = Img(name + "Character", go);
		s.cDialogObj = Obj(name + "Text", go);
		s.storyText = Label(name + "Story", s.cDialogObj);
		s.cContinueObj = Btn("Button" + name + "Next", go, "Далее", s.OnBtnClick).gameObject;
		s.cAnswerObj = Obj(name + "Answers", go);
		s.cAnswerTextObj = Obj(name + "AnswerResult", go);
		Label(name + "AnswerResultText", s.cAnswerTextObj);
		s.cAnswerBtns = new Button[4];
		for (int i = 0; i < 4; i++) {
			GuiBtn b = GBtn(name + "Answer" + i, s.cAnswerObj);
			b.cCanvasGroup = b.gameObject.AddComponent<CanvasGroup>();
			b.SomeObj = Obj(name + "AnswerMark" + i, b.gameObject);
			// cBtnImage becomes the "wrong" mark, and SomeImage the "right" mark.
			b.SomeImage = Img(name + "AnswerRight" + i, b.gameObject, "right");
			//Отметки верного (SomeImage) и неверного (cBtnImage) ответа видны после ответа
			b.SomeImage.gameObject.SetActive(false);
			b.cBtnImage.sprite = Spr("wrong");
			b.cBtnImage.gameObject.SetActive(false);
			b.OnBtnClick.AddListener(() => s.OnButtonsClick(b));
			// Each answer has both a GuiBtn, whose click goes to s.OnButtonsClick, and a separate
			// Button, which is the one stored in cAnswerBtns.
			s.cAnswerBtns[i] = b.gameObject.AddComponent<Button>();
		}
		go.SetActive(false);
		return go;
	}
}
