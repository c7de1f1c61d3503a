using System;
using UnityEngine;
using UnityEngine.UI;

//Сцены игры, собранные в коде: объекты, компоненты и поля инспектора, которые ищут скрипты
public static partial class Scenes {
	public static void Build(string name) {
		switch (name) {
			case "SceneStart_01": SceneStart_01(); break;
			case "SceneWorlds": SceneWorlds(); break;
			case "SceneRun": SceneRun(); break;
			default: throw new ArgumentException("no scene " + name);
		}
		//Загрузка сцены в Unity: поля инспектора не бывают null
		foreach (GameObject go in Engine.Objects()) if (go.transform.parent == null) Serialized(go);
		foreach (GameObject go in prefabs.Values) if (go != null) Serialized(go);
	}

	//Главная камера под родителем (Dungeon и HeroCtl двигают родителя)
	static Camera MainCamera() {
		GameObject goCam = Obj("Main Camera", Obj("CameraHolder", (Transform)null), typeof(Camera));
		goCam.tag = "MainCamera";
		return goCam.GetComponent<Camera>();
	}

	//Переживают загрузку сцен (DontDestroyOnLoad): ставятся один раз
	static void PersistentControllers() {
		if (GV.cControlCaptionCTL == null) {
			ControlCaptionCTL cc = Obj("ControlCaptionCTL", (Transform)null, typeof(ControlCaptionCTL)).GetComponent<ControlCaptionCTL>();
			cc.Android = Sprs("btn_android_", Enum.GetValues(typeof(eControlBtnType)).Length);
		}
		if (GV.cAllControllers == null) Obj("AllControllers", (Transform)null, typeof(AllControllers));
	}

	//Сохранение GV.Save/GV.Load доходит до миссий и наставников
	static GameObject SaveControllers() {
		//Значки миссий (MissionLoader грузит папку MissionSigns в GV.Load)
		for (int i = 1; i <= 5; i++) Resources.Register("MissionSigns/spMissionsign_" + i.ToString("D2"), Spr("spMissionsign_" + i.ToString("D2")));
		//Картинки артефактов по умолчанию (ArtefactLoader грузит папку Sprites в GV.Load)
		Resources.Register("Sprites/spDefArt", Spr("spDefArt"));
		Resources.Register("Sprites/spDefWeapon", Spr("spDefWeapon"));
		return Obj("Controllers", (Transform)null, typeof(MissionsCtl), typeof(MentorCtl));
	}
}
