/*
 * Builds the title screen: camera, save controllers, and a canvas with StartCtl and its run,
 * Russian and English buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	//Титульный экран: язык и старт забега
	public static void SceneStart_01() {
		MainCamera();
		SaveControllers();
		GameObject goCanvas = Obj("Canvas", (Transform)null, typeof(Canvas));
		StartCtl cStart = Add<StartCtl>("StartCtl", goCanvas);
		cStart.DisabledButtons = new Button[] {
			Btn("ButtonRun", goCanvas, "Играть", cStart.GetRun),
			Btn("ButtonRU", goCanvas, "Русский", () => cStart.SetLang("RU")),
			Btn("ButtonEN", goCanvas, "Английский", () => cStart.SetLang("EN"))
		};
	}
}
