using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Boss2Scratch {
	ITestOutputHelper o;
	public Boss2Scratch(ITestOutputHelper o) { this.o = o; }
	void Fire(HP_ctl h, int n) {
		BossCtl b = h.GetComponent<BossCtl>();
		MonsterCtl m = h.GetComponent<MonsterCtl>();
		for (int i = 0; i < n; i++) {
			Vector2 d = ((Vector2)(h.transform.position - GV.MyHero.transform.position)).normalized;
			TestGame.Run("axis ShootH " + d.x.ToString(System.Globalization.CultureInfo.InvariantCulture), "axis ShootV " + d.y.ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 0.2");
			o.WriteLine("t " + i + " hp " + h.currHP + " shield " + h.bShielded + " " + h.currShieldHP + " pos " + h.transform.position + " hero " + GV.MyHero.transform.position + " vuln " + m.bVulnerable + " " + m.bBulletVulnerable + " dbt " + h.damagebreaktimer + (b != null ? " state " + b.cBossState + " bhp " + b.currHP : ""));
		}
		TestGame.Run("axis ShootH 0", "axis ShootV 0");
	}
	void Pen() {
		Transform tr = GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs;
		GV.cArtefactMngr.GetArt(2001, tr.InverseTransformPoint(GV.MyHero.transform.position), tr);
		TestGame.Run("wait 1");
		o.WriteLine("weapon " + GV.MyHeroWeapon.WeaponType + " equip9 " + GV.MyHero.EquipArt[9]);
	}
	[Fact]
	public void ShootPen() {
		DungeonTests.Profile(2, 1, 3);
		Pen();
		Room r = DungeonTests.Rooms().First(x => x.cRoomType == eRoomType.boss_room);
		DungeonTests.WalkInto(r);
		Fire(r.BossRoom.cHPCtl, 20);
	}
	[Fact]
	public void World6() {
		DungeonTests.Profile(6, 1, 1);
		TestGame.Run("wait 2", "click ButtonSayDialogNext", "click ButtonSayDialogNext", "wait 0.5");
		Pen();
		Room r = GV.cDungeon.CurrentRoom;
		Fire(r.BossRoom.cHPCtl, 20);
		o.WriteLine(Host.Look());
	}
	[Fact]
	public void Mini() {
		int seed = 3;
		DungeonTests.Profile(2, 1, seed);
		while (!DungeonTests.Rooms().Any(x => x.cRoomType == eRoomType.miniboss_room)) DungeonTests.Profile(2, 1, ++seed);
		Pen();
		Room r = DungeonTests.Rooms().First(x => x.cRoomType == eRoomType.miniboss_room);
		DungeonTests.WalkInto(r);
		BossCtl b = r.BossRoom.GetComponent<BossCtl>();
		foreach (Transform t in b.MiniBossHolded.ToArray()) if (t != b.transform) Fire(t.GetComponent<HP_ctl>(), 10);
		o.WriteLine("holded " + b.MiniBossHolded.Count + " " + string.Join(",", b.MiniBossHolded.Select(t => t.name)));
		HP_ctl h = r.BossRoom.cHPCtl;
		o.WriteLine("body killed " + h.killed + " hp " + h.currHP + " dbreak " + h.damagebreak + " col " + string.Join(",", h.GetComponents<Collider>().Select(c => c.GetType().Name + c.enabled + c.isTrigger)) + " layer " + h.gameObject.layer + " tag " + h.tag + " active " + h.gameObject.activeInHierarchy);
		for (int f = 0; f < 40; f++) {
			Vector2 d = ((Vector2)(h.transform.position - GV.MyHero.transform.position)).normalized;
			TestGame.Run("axis ShootH " + d.x.ToString(System.Globalization.CultureInfo.InvariantCulture), "axis ShootV " + d.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Engine.Frame();
			foreach (BulletCtl bc in Object.FindObjectsOfType<BulletCtl>()) if (bc.GetComponent<DamagerCtl>().DamageType == eDamageType.HeroDmg) o.WriteLine("f " + f + " bullet " + bc.transform.position + " v " + bc.GetComponent<Rigidbody>().velocity + " killed " + bc.killed + " last " + (bc.LastContacter ? bc.LastContacter.name : "-"));
			o.WriteLine("f " + f + " hp " + h.currHP + " dbreak " + h.damagebreak + " body " + h.transform.position + " hero " + GV.MyHero.transform.position);
		}
	}
}
