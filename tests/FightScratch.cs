using System.IO;
using UnityEngine;
using Xunit;

public class FightScratch {
	static string Map() {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (Room r in GV.cDungeon.rooms) if (r != null) {
			string o = "";
			foreach (ObstacleCtl oc in r.cGameRoom.RoomObjs.GetComponentsInChildren<ObstacleCtl>()) o += " " + oc.ObstacleType + "@" + oc.transform.localPosition.x.ToString("0.#") + "," + oc.transform.localPosition.y.ToString("0.#");
			foreach (MonsterCtl m in r.cGameRoom.RoomObjs.GetComponentsInChildren<MonsterCtl>()) o += " M" + m.DoodStr.DoodID + "@" + m.transform.localPosition.x.ToString("0.#") + "," + m.transform.localPosition.y.ToString("0.#");
			sb.AppendLine(r.x + " " + r.y + " " + r.cRoomType + " parent " + (r.parent == null ? "-" : r.parent.x + " " + r.parent.y) + " monsters " + r.currMonsters + " " + r.GRStatus + o);
		}
		return sb.ToString();
	}
	static string Prof() {
		System.Type e = typeof(Engine);
		var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
		var call = e.GetMethod("Call", bf);
		var step = typeof(Physics).GetMethod("Step", bf);
		string res = "mbs " + ((System.Collections.ICollection)e.GetField("mbs", bf).GetValue(null)).Count + " cols " + ((System.Collections.ICollection)e.GetField("cols", bf).GetValue(null)).Count + " bodies " + ((System.Collections.ICollection)e.GetField("bodies", bf).GetValue(null)).Count;
		foreach (string m in new[] { "FixedUpdate", "Update", "LateUpdate", "step" }) {
			var st0 = System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime;
			for (int i = 0; i < 20; i++) { if (m == "step") step.Invoke(null, null); else call.Invoke(null, new object[] { m }); }
			res += "\n" + m + " " + (System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime - st0).TotalMilliseconds / 20.0 + " ms cpu";
		}
		var cols = (System.Collections.Generic.List<Collider>)e.GetField("cols", bf).GetValue(null);
		var bounds = typeof(Collider).GetMethod("Bounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		var st2 = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < 20; i++) foreach (Collider c in cols) { bounds.Invoke(c, null); var r = c.attachedRigidbody; bool b = c.gameObject.activeInHierarchy; }
		res += "\nbounds " + st2.ElapsedMilliseconds / 20.0 + " ms";
		return res;
	}
	[Fact]
	public void Explore() {
		if (!File.Exists("/tmp/fight/cmd.txt")) return;
		string[] lines = File.ReadAllLines("/tmp/fight/cmd.txt");
		TestGame.Fresh(int.Parse(lines[0].Split(' ')[0]));
		Host.Start(GV.cStartScene);
		TestGame.Run("click ButtonRun", "wait 0.2");
		GV.vSave.CurrWorld = 2;
		if (lines[0].EndsWith("suit")) GV.vSave.currSuitIdx = 1;
		GV.Save();
		Host.Start(GV.cRunScene);
		StringWriter sw = new StringWriter();
		System.IO.TextWriter old = System.Console.Out;
		System.Console.SetOut(sw);
		try {
			for (int i = 1; i < lines.Length; i++) {
				if (lines[i].StartsWith("#")) continue;
				sw.WriteLine("> " + lines[i]);
				if (lines[i].StartsWith("hp ")) { GV.MyHero.cHPCtl.currHP = float.Parse(lines[i].Substring(3)); continue; }
				if (lines[i] == "arc") { GV.MyHero.EquipArt[9] = 2001; GV.cArtefactMngr.GetArtStrById(2001).ArtTypeMod = eMod.Arc; GV.MyHero.RecalcParam(); continue; }
				if (lines[i] == "nbul") { sw.WriteLine("bullets: " + Object.FindObjectsOfType<BulletCtl>().Length); continue; }
				if (lines[i] == "arts") { foreach (ArtefatCtl a in Object.FindObjectsOfType<ArtefatCtl>()) sw.WriteLine(a.ArtStr.ArtID + " room " + (a.GetComponentInParent<GameRoom>() != null ? a.GetComponentInParent<GameRoom>().name : "-") + " mini " + a.ArtMinimap.gameObject.activeSelf); continue; }
				if (lines[i] == "map") { sw.WriteLine(Map()); continue; }
				if (lines[i] == "prof") { sw.WriteLine(Prof()); continue; }
				if (lines[i] == "bullets") { foreach (BulletCtl b in Object.FindObjectsOfType<BulletCtl>()) sw.WriteLine(b.name + " " + b.transform.position + " v " + b.GetComponent<Rigidbody>().velocity + " m " + b.GetComponent<Rigidbody>().mass); continue; }
				if (lines[i] == "mons") { foreach (MonsterCtl b in Object.FindObjectsOfType<MonsterCtl>()) if (b.cRoom == GV.cDungeon.CurrentRoom) sw.WriteLine(b.name + " " + b.transform.position + " v " + b.Rigi.velocity + " " + b.DoodStr.tDoodAttak + " " + b.DoodStr.tDoodMove + " hp " + b.cHPCtl.currHP); continue; }
				System.Diagnostics.Stopwatch st = System.Diagnostics.Stopwatch.StartNew();
				sw.WriteLine(Host.Execute(lines[i]));
				if (st.ElapsedMilliseconds > 500) sw.WriteLine("[took " + st.ElapsedMilliseconds + " ms]");
			}
		}
		catch (System.Exception e) { sw.WriteLine(e.ToString()); }
		finally { System.Console.SetOut(old); File.WriteAllText("/tmp/fight/out.txt", sw.ToString()); }
	}
}
