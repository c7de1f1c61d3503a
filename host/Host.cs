/*
 * Runs the game without a window: Start resets Engine, installs Scenes.Build as the scene builder,
 * loads a scene and runs five frames. Execute splits one text command, turns it into simulated
 * input through Rewired, Input or EventSystems handlers, advances frames so the game reacts, and
 * returns one line of result. Look reads the live objects and the GV globals and returns a text
 * picture of the screen, the dungeon, the hero, the music and the objects in the current room.
 * Click and Drag look objects up by exact name among active objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

//Играет роль Unity: грузит сцену, гоняет кадры, выполняет набранные команды (руки) и описывает экран (глаза)
public static class Host {
	/// <summary>
	/// Invariant culture, so numbers parse and print with '.' whatever the machine locale.
	/// </summary>
	static CultureInfo ci = CultureInfo.InvariantCulture;

	public static void Start(string scene) {
		Engine.Reset();
		Engine.SceneBuilder = Scenes.Build;
		// Leaving SceneWorlds for the run scene resets the status to none.
		if (scene == GV.cRunScene && GV.GameStatus == tStatus.SceneWorlds) GV.GameStatus = tStatus.none; //в забег, как кнопка запуска титульного экрана
		SceneManager.LoadScene(scene);
		// Five frames let Awake, Start and the first Updates run before any command arrives.
		for (int i = 0; i < 5; i++) Engine.Frame();
	}

	public static string Execute(string line) {
		// At most two parts: "axis MoveH -1" gives "axis" and "MoveH -1".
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
				// Exactly two words and a number are needed, e.g. "axis MoveH -1" sets MoveH to
				// -1.
				if (a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, ci, out v)) return "usage: axis <Action> <value>";
				pl.SetAxis(a[0], v);
				Engine.Frame();
				return "axis " + a[0] + " = " + v.ToString(ci);
			}
			case "key": {
				//Несколько клавиш - зажаты вместе в одном кадре
				string[] a = cArg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				KeyCode[] ks = new KeyCode[a.Length];
				// Names are case-insensitive; one unknown name returns before any key is pressed.
				for (int i = 0; i < a.Length; i++) if (!Enum.TryParse(a[i], true, out ks[i])) return "no such key: " + a[i];
				foreach (KeyCode k in ks) Input.PressKey(k);
				Engine.Frame();
				return "key " + string.Join(" ", ks);
			}
			case "type":
				// One frame per character, so each character arrives in its own frame.
				foreach (char c in cArg) {
					Input.TypeText(c.ToString());
					Engine.Frame();
				}
				return "typed " + cArg;
			case "click":
				return Click(cArg);
			case "drag":
				return Drag(cArg);
			case "wait": {
				float t;
				if (!float.TryParse(cArg, NumberStyles.Float, ci, out t)) return "usage: wait <seconds>";
				// Runs the game for t seconds of game time.
				Engine.Run(t);
				return "waited " + t.ToString(ci) + " s";
			}
			case "look":
				return Look();
			case "quit":
				return "bye";
		}
		return "unknown command: " + p[0] + " (press, axis, key, type, click, drag, wait, look, quit)";
	}

	static string Click(string name) {
		// If names repeat, the first active match in Engine.Objects order wins.
		GameObject go = Engine.Objects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		if (go == null) return "no active object named " + name;
		// ToArray takes the handler list before any handler runs.
		foreach (IPointerClickHandler h in go.GetComponents<MonoBehaviour>().OfType<IPointerClickHandler>().ToArray()) {
			//Как ExecuteEvents в Unity: исключение обработчика пишется в лог, игра идет дальше
			try { h.OnPointerClick(new PointerEventData(EventSystem.current)); }
			catch (Exception e) { Debug.LogException(e); }
		}
		Engine.Frame();
		return "clicked " + name;
	}

	//Мышью тащим предмет на цель: начало, движение, бросок, конец перетаскивания (EventSystems)
	static string Drag(string args) {
		string[] a = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length != 2) return "usage: drag <from object> <to object>";
		// Both names are resolved first, so a missing target aborts before any drag event.
		GameObject[] gos = a.Select(n => Engine.Objects().FirstOrDefault(o => o.activeInHierarchy && o.name == n)).ToArray();
		// Reports the first name that was not found.
		if (gos.Contains(null)) return "no active object named " + a[Array.IndexOf(gos, null)];
		// The pointer position is the target's world position, e.g. where OnDrop reads it.
		PointerEventData e = new PointerEventData(EventSystem.current) { position = gos[1].transform.position };
		// The source components are read once and used for the begin, drag and end phases.
		MonoBehaviour[] from = gos[0].GetComponents<MonoBehaviour>();
		Engine.Frame(); //кнопка мыши нажата над предметом: события идут в кадре, после Start
		foreach (IBeginDragHandler h in from.OfType<IBeginDragHandler>()) h.OnBeginDrag(e);
		foreach (IDragHandler h in from.OfType<IDragHandler>()) h.OnDrag(e);
		Engine.Frame();
		//Отмеченные ячейки, куда можно бросить
		string cMarked = string.Join(", ", Engine.Objects().Select(o => o.GetComponent<DropZone>()).Where(z => z != null && z.isPossible && z.spSelect.gameObject.activeInHierarchy).Select(z => z.name));
		// Drop handlers on the target run before end-drag handlers on the source.
		foreach (IDropHandler h in gos[1].GetComponents<MonoBehaviour>().OfType<IDropHandler>()) h.OnDrop(e);
		foreach (IEndDragHandler h in from.OfType<IEndDragHandler>()) h.OnEndDrag(e);
		Engine.Frame();
		return "dragged " + a[0] + " onto " + a[1] + ", marked while dragging: " + cMarked;
	}

	public static string Look() {
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + SceneManager.GetActiveScene().name + ", status " + GV.GameStatus);
		// One snapshot of active objects serves every section below.
		GameObject[] all = Engine.Objects().Where(o => o.activeInHierarchy).ToArray();
		foreach (GameObject go in all) {
			if (Hidden(go.transform)) continue;
			foreach (Text t in go.GetComponents<Text>()) {
				// Only enabled, non-empty texts; line breaks print as " / ".
				if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + go.name + ": " + t.text.Replace("\n", " / "));
			}
		}
		foreach (GameObject go in all) {
			if (Hidden(go.transform)) continue;
			foreach (Image im in go.GetComponents<Image>()) {
				if (!im.enabled) continue;
				string s = "image " + go.name + ": " + (im.sprite != null ? im.sprite.name : "-");
				// Fill is shown only when not full, e.g. 0.5 prints "fill 0.5".
				if (im.fillAmount != 1f) s += " fill " + im.fillAmount.ToString("0.##", ci);
				sb.AppendLine(s);
			}
		}
		Dungeon d = GV.cDungeon;
		// trRoom stays null without a dungeon, room or room object, and then positions carry no
		// room offset.
		Transform trRoom = d != null && d.CurrentRoom != null && d.CurrentRoom.go != null ? d.CurrentRoom.go.transform : null;
		if (d != null && d.CurrentRoom != null) {
			Room r = d.CurrentRoom;
			if (d.rooms != null) sb.AppendLine("dungeon: " + d.GetCountRooms() + " rooms, world " + GV.vSave.CurrWorld + " level " + GV.vSave.CurrLevel);
			sb.AppendLine("room: " + (r.go != null ? r.go.name : "?") + ", type " + r.cRoomType + ", status " + r.GRStatus + ", grid " + r.x + " " + r.y + ", monsters left " + r.currMonsters);
			//Двери комнаты и отметки миникарты (комнаты, что видел герой)
			if (r.cGameRoom != null) sb.AppendLine("doors: " + string.Join(", ", r.cGameRoom.Doors.Where(w => w != null).Select(w => w.GetComponentInParent<WallHolderCtl>().DoorType + (w.goDoor == null ? " wall" : w.goDoor.activeSelf ? " closed" : " open"))));
			// Lists rooms whose minimap sprite is not ClearSprite, as "x y spritename".
			if (d.rooms != null) sb.AppendLine("minimap: " + string.Join(", ", d.rooms.Cast<Room>().Where(m => m != null && m.cGameRoom != null && m.cGameRoom.SprMinimap.sprite != GV.cPrefabCtl.ClearSprite).Select(m => m.x + " " + m.y + " " + m.cGameRoom.SprMinimap.sprite.name)));
		}
		HeroCtl h = GV.MyHero;
		if (h != null) {
			// HP prints with one decimal at most, e.g. "2.5/3".
			string hp = h.cHPCtl != null ? h.cHPCtl.currHP.ToString("0.#", ci) + "/" + h.cHPCtl.maxHP.ToString("0.#", ci) : "?";
			sb.AppendLine("hero: at " + Pos(h.transform.position, trRoom) + ", HP " + hp + ", mana " + h.HeroProps.MP + ", coins " + h.HeroProps.Coints + ", keys " + h.HeroProps.Key);
		}
		//Музыка: снимок микшера комнаты; громкость шагов (микшер, "StepsVol")
		if (GV.cGuiCtl != null && AudioMixerSnapshot.Current != null) {
			float fSteps;
			GV.cGuiCtl.MasterMixer.GetFloat("StepsVol", out fSteps);
			sb.AppendLine("music: " + AudioMixerSnapshot.Current.name + ", steps volume " + fSteps.ToString("0.#", ci) + " dB");
		}
		//Монстры и артефакты текущей комнаты (без подземелья - все)
		if (trRoom != null) all = all.Where(o => In(o.transform, trRoom)).ToArray();
		// Any object with MonsterCtl or BossCtl; BossCtl decides the "boss" label.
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
			// Used artefacts are left out.
			if (a == null || a.bUsed) continue;
			string n = a.ArtStr != null ? a.ArtStr.ArtID + " " + a.ArtStr.ArtName : go.name;
			sb.AppendLine("artefact " + n + ": at " + Pos(go.transform.position, trRoom) + (a.price > 0 ? ", price " + a.price : ""));
		}
		//Сундуки, обелиски, бочки (их носят) и ноша героя
		foreach (GameObject go in all) {
			ChestCtl c = go.GetComponent<ChestCtl>();
			ObeliskCTL o = go.GetComponent<ObeliskCTL>();
			if (c != null) sb.AppendLine("chest " + c.Chest_type + ": at " + Pos(go.transform.position, trRoom) + (c.Used ? ", open" : ", closed"));
			// An ObeliskCTL counts only on an object tagged "Obelisk".
			if (o != null && go.CompareTag("Obelisk")) sb.AppendLine("obelisk: at " + Pos(go.transform.position, trRoom) + (o.isUsed ? ", used" : ""));
			// A barrel is an object tagged "Exploded" that carries ObstacleCtl.
			if (go.CompareTag("Exploded") && go.GetComponent<ObstacleCtl>() != null) sb.AppendLine("barrel: at " + Pos(go.transform.position, trRoom));
		}
		if (h != null && h.AttachedTr != null) sb.AppendLine("hero carries " + h.AttachedTr.name);
		// TrimEnd drops the final line break.
		return sb.ToString().TrimEnd();
	}

	//Прозрачный CanvasGroup прячет Gui под собой
	static bool Hidden(Transform t) {
		// Walks to the root; any ancestor with an enabled CanvasGroup at alpha 0 or below hides t.
		for (; t != null; t = t.parent) {
			CanvasGroup cg = t.GetComponent<CanvasGroup>();
			if (cg != null && cg.enabled && cg.alpha <= 0f) return true;
		}
		return false;
	}

	static bool In(Transform t, Transform root) {
		// t counts as inside itself.
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	//Мировые координаты и (в подземелье) от центра комнаты
	static string Pos(Vector3 v, Transform trRoom) {
		string s = v.x.ToString("0.##", ci) + " " + v.y.ToString("0.##", ci);
		// Hero at 10.5 3 in a room at 10 0 prints "10.5 3 (room 0.5 3)".
		if (trRoom != null) s += " (room " + (v.x - trRoom.position.x).ToString("0.##", ci) + " " + (v.y - trRoom.position.y).ToString("0.##", ci) + ")";
		return s;
	}
}
