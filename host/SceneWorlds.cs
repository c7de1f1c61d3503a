/*
 * Builds the profile screen: camera, controllers, a sound prefab controller, and a canvas with
 * WorldsCtl, six world images and GuiChangeName. GuiChangeName gets three panels, name choice,
 * language and name entry, which start inactive, while the name slots and language keys sit
 * directly under it and stay active. Key builds one keyboard or language button with caption and
 * selection image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	//Экран профилей: список имен, язык, ввод имени с экранной клавиатурой
	public static void SceneWorlds() {
		MainCamera();
		PersistentControllers();
		SaveControllers();
		SoundPrefabCtl();
		GameObject goCanvas = Obj("Canvas", (Transform)null, typeof(Canvas));
		WorldsCtl cWorlds = Add<WorldsCtl>("WorldsCtl", goCanvas);
		cWorlds.goPortalScreen = Obj("PortalScreen", goCanvas);
		cWorlds.goWorlds = new GameObject[6];
		GameObject goMap = Obj("GlobalMap", goCanvas);
		// World1 to World6 with sprites world_1 to world_6.
		for (int i = 0; i < 6; i++) cWorlds.goWorlds[i] = Img("World" + (i + 1), goMap, "world_" + (i + 1)).gameObject;

		GameObject goChange = Obj("GuiChangeName", goCanvas, typeof(AudioCtl), typeof(Animator));
		GuiChangeName g = goChange.AddComponent<GuiChangeName>();
		cWorlds.cGuiChangeName = g;
		AudioCtl cAudio = goChange.GetComponent<AudioCtl>();
		cAudio.aStart = Clip("name_start");
		cAudio.aAnother = new AudioClip[] { Clip("name_nick") };
		g.auChangeName = Clip("change_name");
		g.auChangeMenu = Clip("change_menu");
		g.auChangeKey = Clip("change_key");
		g.auChangeLang = Clip("change_lang");
		g.KeyBtns = new List<GuiBtnKey>();
		g.LangBtns = new List<GuiBtnKey>();
		g.ListNames = new List<DropZone>();

		//Список имен (вне панелей: собирается, когда панель имен может быть скрыта)
		g.goName = Obj("PanelName", goChange);
		Label("lang_ChooseProfile", g.goName, "Выберите профиль");
		g.PreviewName = Label("PreviewName", g.goName);
		Btn("ButtonPlay", g.goName, "Играть", g.GoOrEnterName);
		g.goDelete = Btn("ButtonDelete", g.goName, "Удалить", g.DeleteName).gameObject;
		g.goName.SetActive(false);
		g.goNames = Obj("Names", goChange);
		// Five name slots with SelIdx 0 to 4, each with text and a selection image.
		for (int i = 0; i < 5; i++) {
			DropZone dz = Add<DropZone>("Name" + i, g.goNames);
			dz.SelIdx = i;
			dz.SomeText = Label("NameText" + i, dz.gameObject);
			dz.spSelect = Img("NameSelect" + i, dz.gameObject, "select");
		}

		//Язык (кнопки языков вне панели по той же причине)
		g.goLang = Obj("PanelLang", goChange);
		g.texLangCaption = Label("LangCaption", g.goLang);
		Btn("ButtonLangNext", g.goLang, "Далее", g.GoEnterName);
		g.goLang.SetActive(false);
		g.goLangs = Obj("Langs", goChange);
		for (int i = 0; i < 2; i++) {
			// Keys for the first two GV.LangTypes entries; isKeySelector is turned off.
			GuiBtnKey k = Key("Lang" + GV.LangTypes[i], g.goLangs);
			k.isKeySelector = false;
		}

		//Ввод имени: клавиатура 4x10
		g.goNewName = Obj("PanelNewName", goChange);
		g.texEnterCaption = Label("EnterCaption", g.goNewName);
		g.PreviewNewName = Label("PreviewNewName", g.goNewName);
		g.goKeyboard = Obj("Keyboard", g.goNewName);
		// '@' becomes KeySpace, '%' KeyBack, and any other character Key plus that character.
		foreach (char c in g.GetLetters()) Key("Key" + (c == '@' ? "Space" : c == '%' ? "Back" : c.ToString()), g.goKeyboard);
		g.goLetterDown = Obj("LetterDown", g.goNewName);
		g.goLetterEnter = Obj("LetterEnter", g.goNewName);
		Btn("ButtonEnterName", g.goNewName, "Далее", g.NewName);
	}

	//Кнопка экранной клавиатуры или языка: подпись и выделение
	static GuiBtnKey Key(string name, GameObject parent) {
		GuiBtnKey k = Add<GuiBtnKey>(name, parent);
		k.Caption = Label(name + "Text", k.gameObject);
		k.spSelect = Img(name + "Select", k.gameObject, "select");
		return k;
	}

	//Звуки AudioCtl идут через PrefabCtl.AudioPrefab
	static PrefabCtl SoundPrefabCtl() {
		PrefabCtl p = Obj("PrefabCtl", (Transform)null, typeof(PrefabCtl)).GetComponent<PrefabCtl>();
		// Ten curse animation slots.
		p.CurseAnim = new GameObject[10];
		p.AudioPrefab = P("AudioPrefab", () => Obj("AudioPrefab", (Transform)null, typeof(AudioSource), typeof(DestroyAfter)));
		return p;
	}
}
