using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

//Играет роль Unity: грузит сцену, гоняет кадры, выполняет набранные команды (руки) и описывает экран (глаза)
public static class Host {
	static CultureInfo ci = CultureInfo.InvariantCulture;

	public static void Start(string scene) {
		Engine.Reset();
		Engine.SceneBuilder = Scenes.Build;
		if (scene == GV.cRunScene && GV.GameStatus == tStatus.SceneWorlds) GV.GameStatus = tStatus.none; //в забег, как кнопка запуска титульного экрана
		SceneManager.LoadScene(scene);
		for (int i = 0; i < 5; i++) Engine.Frame();
	}

	public static string Execute(string line) {
		string[] p = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0) return string.Empty;
		string cArg = p.Length > 1 ? p[1].Trim() : string.Empty;
		Player pl = ReInput.players.GetPlayer(0);
		switch (p[0]) {
			case "press":
				pl.PressButton(cArg);
				Engine.Frame();
				return "pressed " + cArg;
			case "axis": {
				string[] a = cArg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				float v;
				if (a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, ci, out v)) return "usage: axis <Action> <value>";
				pl.SetAxis(a[0], v);
				Engine.Frame();
				return "axis " + a[0] + " = " + v.ToString(ci);
			}
			case "key": {
				KeyCode k;
				if (!Enum.TryParse(cArg, true, out k)) return "no such key: " + cArg;
				Input.PressKey(k);
				Engine.Frame();
				return "key " + k;
			}
			case "type":
				foreach (char c in cArg) {
					Input.TypeText(c.ToString());
					Engine.Frame();
				}
				return "typed " + cArg;
			case "click":
				return Click(cArg);
			case "wait": {
				float t;
				if (!float.TryParse(cArg, NumberStyles.Float, ci, out t)) return "usage: wait <seconds>";
				Engine.Run(t);
				return "waited " + t.ToString(ci) + " s";
			}
			case "look":
				return Look();
			case "quit":
				return "bye";
		}
		return "unknown command: " + p[0] + " (press, axis, key, type, click, wait, look, quit)";
	}

	static string Click(string name) {
		GameObject go = Engine.Objects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		if (go == null) return "no active object named " + name;
		foreach (IPointerClickHandler h in go.GetComponents<MonoBehaviour>().OfType<IPointerClickHandler>().ToArray()) {
			h.OnPointerClick(new PointerEventData(EventSystem.current));
		}
		Engine.Frame();
		return "clicked " + name;
	}

	public static string Look() {
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + SceneManager.GetActiveScene().name + ", status " + GV.GameStatus);
		GameObject[] all = Engine.Objects().Where(o => o.activeInHierarchy).ToArray();
		foreach (GameObject go in all) {
			if (Hidden(go.transform)) continue;
			foreach (Text t in go.GetComponents<Text>()) {
				if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + go.name + ": " + t.text.Replace("\n", " / "));
			}
		}
		foreach (GameObject go in all) {
			if (Hidden(go.transform)) continue;
			foreach (Image im in go.GetComponents<Image>()) {
				if (!im.enabled) continue;
				string s = "image " + go.name + ": " + (im.sprite != null ? im.sprite.name : "-");
				if (im.fillAmount != 1f) s += " fill " + im.fillAmount.ToString("0.##", ci);
				sb.AppendLine(s);
			}
		}
		Dungeon d = GV.cDungeon;
		Transform trRoom = d != null && d.CurrentRoom != null && d.CurrentRoom.go != null ? d.CurrentRoom.go.transform : null;
		if (d != null && d.CurrentRoom != null) {
			Room r = d.CurrentRoom;
			if (d.rooms != null) sb.AppendLine("dungeon: " + d.GetCountRooms() + " rooms, world " + GV.vSave.CurrWorld + " level " + GV.vSave.CurrLevel);
			sb.AppendLine("room: " + (r.go != null ? r.go.name : "?") + ", type " + r.cRoomType + ", status " + r.GRStatus + ", grid " + r.x + " " + r.y + ", monsters left " + r.currMonsters);
		}
		HeroCtl h = GV.MyHero;
		if (h != null) {
			string hp = h.cHPCtl != null ? h.cHPCtl.currHP.ToString("0.#", ci) + "/" + h.cHPCtl.maxHP.ToString("0.#", ci) : "?";
			sb.AppendLine("hero: at " + Pos(h.transform.position, trRoom) + ", HP " + hp + ", mana " + h.HeroProps.MP + ", coins " + h.HeroProps.Coints + ", keys " + h.HeroProps.Key);
		}
		//Монстры и артефакты текущей комнаты (без подземелья - все)
		if (trRoom != null) all = all.Where(o => In(o.transform, trRoom)).ToArray();
		foreach (GameObject go in all) {
			MonsterCtl m = go.GetComponent<MonsterCtl>();
			BossCtl b = go.GetComponent<BossCtl>();
			if (m == null && b == null) continue;
			HP_ctl hc = go.GetComponent<HP_ctl>();
			string n = m != null && m.DoodStr != null ? m.DoodStr.DoodName + " (" + m.DoodStr.DoodID + ")" : go.name;
			sb.AppendLine((b != null ? "boss " : "monster ") + n + ": at " + Pos(go.transform.position, trRoom) + (hc != null ? ", HP " + hc.currHP.ToString("0.#", ci) + "/" + hc.maxHP.ToString("0.#", ci) : ""));
		}
		foreach (GameObject go in all) {
			ArtefatCtl a = go.GetComponent<ArtefatCtl>();
			if (a == null || a.bUsed) continue;
			string n = a.ArtStr != null ? a.ArtStr.ArtID + " " + a.ArtStr.ArtName : go.name;
			sb.AppendLine("artefact " + n + ": at " + Pos(go.transform.position, trRoom) + (a.price > 0 ? ", price " + a.price : ""));
		}
		return sb.ToString().TrimEnd();
	}

	//Прозрачный CanvasGroup прячет Gui под собой
	static bool Hidden(Transform t) {
		for (; t != null; t = t.parent) {
			CanvasGroup cg = t.GetComponent<CanvasGroup>();
			if (cg != null && cg.enabled && cg.alpha <= 0f) return true;
		}
		return false;
	}

	static bool In(Transform t, Transform root) {
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	//Мировые координаты и (в подземелье) от центра комнаты
	static string Pos(Vector3 v, Transform trRoom) {
		string s = v.x.ToString("0.##", ci) + " " + v.y.ToString("0.##", ci);
		if (trRoom != null) s += " (room " + (v.x - trRoom.position.x).ToString("0.##", ci) + " " + (v.y - trRoom.position.y).ToString("0.##", ci) + ")";
		return s;
	}
}
