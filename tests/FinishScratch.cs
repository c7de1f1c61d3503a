using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FinishScratch {
	ITestOutputHelper o;
	public FinishScratch(ITestOutputHelper o) { this.o = o; }
	static void Reach(Room r) {
		if (r.parent == null) return;
		Reach(r.parent);
		DungeonTests.WalkInto(r);
		if (r.currMonsters > 0) DungeonTests.ClearRoom(r);
	}
	string L() { string s = Host.Look(); return string.Join("\n", s.Split('\n').Where(l => !l.StartsWith("image") && !l.StartsWith("text"))); }
	[Fact]
	public void Kick() {
		DungeonTests.Profile(2);
		Room r = DungeonTests.Rooms().First(x => x.cRoomType == eRoomType.battle_room && x.cGameRoom.RoomObjs.GetComponentsInChildren<KickCtl>().Any(k => k.CompareTag("Exploded")));
		Reach(r);
		Transform tr = r.cGameRoom.RoomObjs;
		GV.cArtefactMngr.GetArt(4001, tr.InverseTransformPoint(GV.MyHero.transform.position), tr);
		TestGame.Run("wait 1");
		o.WriteLine("weapon " + GV.MyHeroWeapon.WeaponType);
		KickCtl b = tr.GetComponentsInChildren<KickCtl>().First(k => k.CompareTag("Exploded"));
		GV.MyHero.transform.position = b.transform.position + new Vector3(-1.5f, 0f, 0f);
		o.WriteLine(L());
		for (int i = 0; i < 15; i++) { TestGame.Run("axis MoveH 1", "wait 0.02"); o.WriteLine(GV.MyHero.transform.position + " v " + GV.MyHero.Rigi.velocity + " w " + GV.MyHero.CurrWeapon.transform.position + " att " + (GV.MyHeroWeapon.Attached != null) + " col " + GV.MyHero.CurrWeapon.GetComponent<BoxCollider>()); }
		TestGame.Run("axis MoveH 0");
		foreach (Collider c in Physics.OverlapSphere(GV.MyHero.transform.position, 1f)) o.WriteLine("near " + c.name + " " + c.transform.position + " trig " + c.isTrigger + " layer " + LayerMask.LayerToName(c.gameObject.layer) + " size " + ((BoxCollider)c).size + " parent " + (c.transform.parent ? c.transform.parent.name : "-"));
		o.WriteLine("attached " + (GV.MyHeroWeapon.Attached == b) + " " + b.transform.position);
		o.WriteLine(L());
		TestGame.Run("wait 0.5");
		o.WriteLine(L());
		TestGame.Run("axis ShootH 1", "wait 0.3", "axis ShootH 0");
		o.WriteLine("attached " + (GV.MyHeroWeapon.Attached == b) + " " + b.transform.position + " kin " + b.Rigi.isKinematic + " v " + b.Rigi.velocity);
		TestGame.Run("wait 0.5");
		o.WriteLine(L());
	}
}
