/*
 * Runs one projectile from launch to removal. InitCtls caches components and resets per-shot
 * state, and Init starts the lifetime timer and the DoArc coroutine. OnTriggerEnter records each
 * object hit, applies damage and curses through one of two branches chosen by damage type, then
 * starts DoDeath. DoDeath may spawn fragments and explosions before handing removal to
 * DestroyAfter. Arc copies and fragments are set up through ParamsCopy, which marks them so they
 * never arc or fragment again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletCtl : MonoBehaviour {

	GameObject go;
	Transform tr;

	DamagerCtl cDamagerCtl;
	/// <summary>
	/// Set by DoDeath once the bullet commits to dying; it stops further hits from restarting
	/// DoDeath and makes DoDestroy skip its self-explosion.
	/// </summary>
	[HideInInspector] public bool killed;

	public GameObject cAnimExlode;
	public GameObject cAnimAmmoExlode;
	public GameObject cAnimSelfExlode;
	public AudioCtl cAudioCtl;

	/// <summary>
	/// Set by ParamsCopy when the parent carried FragAmmo4 or FragAmmo8, so fragments do not
	/// fragment again in DoDeath.
	/// </summary>
	public bool isUseFragAmmo4;
	/// <summary>
	/// Set on copies of an Arc bullet so their own DoArc exits at once instead of spawning copies
	/// of copies.
	/// </summary>
	public bool isUseArc;
	/// <summary>
	/// Set on contact with a wall or door layer; it lets repeated contacts through, blocks
	/// fragmenting and overrides Through so the bullet still dies.
	/// </summary>
	public bool isWallKiller;

	public int Level = 1;

	/// <summary>
	/// Four modifier slots that are each tested by equality, so a modifier is active if any slot
	/// holds it. The matching ParamMod supplies ArtDmg for curses on hero bullets.
	/// </summary>
	[HideInInspector] public eMod Mod1;
	[HideInInspector] public eMod Mod2;
	[HideInInspector] public eMod Mod3;
	[HideInInspector] public eMod ModWeapon;

	[HideInInspector] public ArtefactString ParamMod1;
	[HideInInspector] public ArtefactString ParamMod2;
	[HideInInspector] public ArtefactString ParamMod3;
	[HideInInspector] public ArtefactString ParamModWeapon;

	public SpriteRenderer sprBody;

	public Sprite[] arrSpBullets;

	public float cAddForce;

	DestroyAfter CurrDestr;
	PoolCtl CurrPoolCtl;

	/// <summary>
	/// Objects already hit by this bullet; a second contact with one of them is ignored unless it
	/// is a wall.
	/// </summary>
	public List<GameObject> DamagedOBJ = new List<GameObject>();

	/// <summary>
	/// Lifetime in seconds handed to DestroyAfter by each Init.
	/// </summary>
	public float TimeLeft = 2f;

	/// <summary>
	/// Delay between death effects and the removal request in DoDeath.
	/// </summary>
	public float DeathWait = 0.5f;
	/// <summary>
	/// Reset to true by Init; cleared when a hit wall plays its own sound and has a start clip.
	/// </summary>
	public bool bNeedDeathSound = true;
	[HideInInspector] public GameObject LastContacter;
	/// <summary>
	/// Set by ParamsCopy; copies skip the start sound in Init.
	/// </summary>
	[HideInInspector] public bool bIsReplicant;
	/// <summary>
	/// Value that ModWeapon is reset to on every InitCtls.
	/// </summary>
	[HideInInspector] public eMod DefDoodModWeapon;

	void Awake () {

	}

	/// <summary>
	/// Caches components and clears per-shot state. Init calls it only on first use (tr still
	/// null), while ParamsCopy calls it every time before copying.
	/// </summary>
	public void InitCtls () {
		go = gameObject;
		tr = transform;
		cDamagerCtl = go.GetComponent<DamagerCtl>();
		cAudioCtl = go.GetComponent<AudioCtl>();
		CurrDestr = go.GetComponent<DestroyAfter>();
		CurrPoolCtl = go.GetComponent<PoolCtl>();
		isUseFragAmmo4 = false;
		isUseArc = false;
		isWallKiller = false;

		Mod1 = eMod.None;
		Mod2 = eMod.None;
		Mod3 = eMod.None;
		ModWeapon = DefDoodModWeapon;

		DamagedOBJ.Clear();
		killed = false;
		// Guards the empty-array case and restores the first sprite after pool reuse.
		if (sprBody != null && arrSpBullets.Length > 0) {
			sprBody.sprite = arrSpBullets[0];
		}
	}

	public void Init (eDamageType cDamageType) {
		// A null tr means InitCtls has never run on this instance.
		if (tr == null) InitCtls();
		cDamagerCtl.DamageType = cDamageType;
		DamagedOBJ.Clear ();
		killed = false;
		// DoDeath later shortens this with DestrAfter(0).
		CurrDestr.DestrAfter(TimeLeft);
		if (!bIsReplicant) cAudioCtl.PlayStart(0.2f);
		bNeedDeathSound = true;

		// Started on every Init, but DoArc returns at once unless a slot holds Arc and this is not
		// an arc copy.
		StartCoroutine ("DoArc");
	}

	/// <summary>
	/// Spawns the self-explosion only for a bullet that has not died through DoDeath. The explosion
	/// lasts 2 s if it has an ExplotionCtl and 0.5 s otherwise.
	/// </summary>
	public void DoDestroy () {
		if (!killed && cAnimSelfExlode != null) {
			GameObject Expl = GV.cPrefabCtl.SpawnObj(cAnimSelfExlode, tr.position, tr.rotation, Vector3.zero, cAnimSelfExlode.transform.parent);
			Expl.transform.localScale = tr.localScale;
			Expl.transform.Rotate(0, 0, -90);
			if (!Expl.activeSelf) Expl.SetActive (true);
			Expl.GetComponent<Animator>().SetTrigger ("Explode");
			if (Expl.GetComponent<ExplotionCtl>()) {
				Expl.GetComponent<ExplotionCtl>().Init (cDamagerCtl.DamageType);
				Expl.GetComponent<DestroyAfter>().DestrAfter(2f);
			} else Expl.GetComponent<DestroyAfter>().DestrAfter(0.5f);

			DoExplAmmo();

		}
	}

	/// <summary>
	/// InitCtls resets the modifiers to None first, so the parent's flags are read from the parent
	/// and its modifiers are copied last.
	/// </summary>
	public void ParamsCopy (BulletCtl cParentBullet) {
		InitCtls();
		bIsReplicant = true;
		// Init clears this list again afterwards. Arc copies therefore start empty, while DoDeath
		// re-adds the parent's list after Init.
		DamagedOBJ.AddRange(cParentBullet.DamagedOBJ);
		cDamagerCtl.BaseDamage = cParentBullet.cDamagerCtl.BaseDamage;
		cAddForce = cParentBullet.cAddForce;

		ParamMod1 = cParentBullet.ParamMod1;
		ParamMod2 = cParentBullet.ParamMod2;
		ParamMod3 = cParentBullet.ParamMod3;
		ParamModWeapon = cParentBullet.ParamModWeapon;


		if (
			cParentBullet.Mod1 == eMod.Arc ||
			cParentBullet.Mod2 == eMod.Arc ||
			cParentBullet.Mod3 == eMod.Arc || cParentBullet.ModWeapon == eMod.Arc
			) isUseArc = true;
		// FragAmmo8 also sets isUseFragAmmo4, so either kind blocks further fragmenting.
		if (
			cParentBullet.Mod1 == eMod.FragAmmo4 ||
			cParentBullet.Mod2 == eMod.FragAmmo4 ||
			cParentBullet.Mod3 == eMod.FragAmmo4 ||
			cParentBullet.ModWeapon == eMod.FragAmmo4 ||
			cParentBullet.Mod1 == eMod.FragAmmo8 ||
			cParentBullet.Mod2 == eMod.FragAmmo8 ||
			cParentBullet.Mod3 == eMod.FragAmmo8 ||
			cParentBullet.ModWeapon == eMod.FragAmmo8
			) isUseFragAmmo4 = true;

		Mod1 = cParentBullet.Mod1;
		Mod2 = cParentBullet.Mod2;
		Mod3 = cParentBullet.Mod3;
		ModWeapon = cParentBullet.ModWeapon;
		// Overrides the first-sprite reset done in InitCtls so copies look like the parent.
		if (sprBody != null) sprBody.sprite = cParentBullet.sprBody.sprite;
	}

	/// <summary>
	/// The loop runs for i = -1 and i = 1 only, giving two copies rotated -20° and +20°. The
	/// original keeps flying straight, so three bullets travel in total.
	/// </summary>
	IEnumerator DoArc () {
		if (Mod1 != eMod.Arc && Mod2 != eMod.Arc && Mod3 != eMod.Arc && ModWeapon != eMod.Arc) yield break;
		if (isUseArc) yield break;
		float Angle = 20f;
		for (int i = -1; i<= 1; i++) {
			if (i == 0) continue;
			GameObject bullet;
			if (CurrPoolCtl != null) bullet = CurrPoolCtl.GetPooledInstance (CurrPoolCtl);
			else bullet = Instantiate(go, new Vector3(tr.position.x, tr.position.y, tr.position.z), tr.rotation);
			// Clears any velocity left on a pooled instance before new force is added.
			bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
			BulletCtl currBul = bullet.GetComponent<BulletCtl>();
			currBul.ParamsCopy (this);
			// The copy is kept inactive while its transform is set and is activated only
			// afterwards.
			bullet.SetActive(false);

			currBul.tr.rotation = tr.rotation;
			currBul.tr.position = tr.position;
			currBul.tr.parent = tr.parent;
			currBul.tr.localScale = tr.localScale;
			currBul.tr.rotation *= Quaternion.Euler (0, 0, Angle * i);
			// transform.right is read after the rotation, so the 0.1-unit offset follows the
			// copy's new heading.
			currBul.tr.position += bullet.transform.right / 10;
			bullet.SetActive(true);
			currBul.Init (cDamagerCtl.DamageType);
			bullet.GetComponent<Rigidbody>().AddForce(bullet.transform.right * cAddForce);
		}
		yield return new WaitForSeconds (0.01f);
	}

	IEnumerator DoDeath () {
		// Through keeps the bullet alive: effects still play, but killed stays false and no
		// removal is requested. A wall hit clears this flag.
		bool NotDeath = false;
		if (
			Mod1 == eMod.Through ||
			Mod2 == eMod.Through ||
			Mod3 == eMod.Through ||
			ModWeapon == eMod.Through
			) NotDeath = true;
		if (
			Mod1 == eMod.FragAmmo4 ||
			Mod2 == eMod.FragAmmo4 ||
			Mod3 == eMod.FragAmmo4 ||
			ModWeapon == eMod.FragAmmo4 ||
			Mod1 == eMod.FragAmmo8 ||
			Mod2 == eMod.FragAmmo8 ||
			Mod3 == eMod.FragAmmo8 ||
			ModWeapon == eMod.FragAmmo8
			) {

			// Only original bullets that did not hit a wall fragment, giving 4 fragments for
			// FragAmmo4 or 8 for FragAmmo8.
			if (!isUseFragAmmo4 && !isWallKiller) 
			{
				float Angle = 90f;
				int maxFrag = 4;
				if (
					Mod1 == eMod.FragAmmo8 ||
					Mod2 == eMod.FragAmmo8 ||
					Mod3 == eMod.FragAmmo8 ||
					ModWeapon == eMod.FragAmmo8
					) 
				{
					Angle = 45f;
					maxFrag = 8;
				}
				for (int i = 0; i < maxFrag; i++) {
					GameObject bullet;
					if (CurrPoolCtl != null) bullet = CurrPoolCtl.GetPooledInstance (CurrPoolCtl);
					else bullet = Instantiate(go, new Vector3(tr.position.x, tr.position.y, tr.position.z), tr.rotation);
					bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
					BulletCtl currBul = bullet.GetComponent<BulletCtl>();
					currBul.ParamsCopy (this);
					bullet.SetActive(false);
					
					currBul.tr.rotation = tr.rotation;
					currBul.tr.position = tr.position;
					currBul.tr.parent = tr.parent;
					currBul.tr.localScale = tr.localScale;
					// Each fragment gets an integer angle from 0 to 359 times (i+1). For example,
					// i = 2 with a roll of 100 gives 300°.
					currBul.tr.rotation *= Quaternion.Euler (0, 0, UnityEngine.Random.Range (0, 360)*(i+1));
					currBul.tr.position += bullet.transform.right / 10;
					bullet.SetActive(true);
					currBul.Init (cDamagerCtl.DamageType);
					// Added after Init because Init clears the list; fragments then skip
					// everything the parent already hit.
					currBul.DamagedOBJ.AddRange(DamagedOBJ);
					bullet.GetComponent<Rigidbody>().AddForce(bullet.transform.right * cAddForce);
				}
			}
		}

		// Runs on every DoDeath, including hits that Through survives.
		DoExplAmmo();

		if (cAnimExlode != null) {
			Vector3 tmpV3 = tr.position;
			GameObject Expl = GV.cPrefabCtl.SpawnObj(cAnimExlode, tmpV3, tr.rotation, Vector3.zero, cAnimExlode.transform.parent);
			Expl.transform.Rotate(0, 0, 90);
			Expl.transform.localScale = tr.localScale;
			if (!Expl.activeSelf) Expl.SetActive(true);
			Expl.GetComponent<Animator>().SetTrigger ("Explode");
			// The explosion deals the bullet's own BaseDamage.
			if (Expl.GetComponentInChildren<DamagerCtl>() != null) Expl.GetComponentInChildren<DamagerCtl>().BaseDamage = cDamagerCtl.BaseDamage;
			Expl.GetComponent<DestroyAfter>().DestrAfter(0.5f);
			if (Expl.GetComponent<ExplotionCtl>()) Expl.GetComponent<ExplotionCtl>().Init(cDamagerCtl.DamageType);
		}
		if (bNeedDeathSound) cAudioCtl.PlayDeath(0.2f);
		if (isWallKiller) NotDeath = false;
		if (NotDeath) yield break;
		// Set before the wait so contacts during DeathWait cannot start DoDeath again.
		killed = true;
		yield return new WaitForSeconds(DeathWait);
		CurrDestr.DestrAfter(0);
	}

	/// <summary>
	/// Spawns the ammo explosion, lasting 0.6 s and carrying the bullet's damage and damage type,
	/// when any slot holds ExplAmmo and the prefab is set.
	/// </summary>
	void DoExplAmmo () {
		if (
			Mod1 == eMod.ExplAmmo ||
			Mod2 == eMod.ExplAmmo ||
			Mod3 == eMod.ExplAmmo ||
			ModWeapon == eMod.ExplAmmo
			) {
			if (cAnimAmmoExlode != null) {
				Vector3 tmpV3 = tr.position;
				GameObject Expl = GV.cPrefabCtl.SpawnObj(cAnimAmmoExlode, tmpV3, tr.rotation, Vector3.zero, cAnimAmmoExlode.transform.parent);
				Expl.GetComponentInChildren<DamagerCtl>().BaseDamage = cDamagerCtl.BaseDamage;
				Expl.GetComponent<DestroyAfter>().DestrAfter(0.6f);
				Expl.GetComponent<ExplotionCtl>().Init(cDamagerCtl.DamageType);

				if (!Expl.activeSelf) Expl.SetActive(true);

			}
		}
	}

	void OnTriggerEnter (Collider TargetCol) {
		if (
			TargetCol.gameObject.layer == LayerMask.NameToLayer ("Walls") ||
			TargetCol.gameObject.layer == LayerMask.NameToLayer ("DoorUp") ||
			TargetCol.gameObject.layer == LayerMask.NameToLayer ("DoorLeft") ||
			TargetCol.gameObject.layer == LayerMask.NameToLayer ("DoorDown") ||
			TargetCol.gameObject.layer == LayerMask.NameToLayer ("DoorRight")
			) 
		{
			// Stays true until the next InitCtls; Init does not reset it.
			isWallKiller = true;
		}

		// Duplicate contacts are dropped, but walls always go on so a wall can still end the
		// bullet.
		if (DamagedOBJ.Contains(TargetCol.gameObject) && !isWallKiller) return;
		DamagedOBJ.Add(TargetCol.gameObject);
		LastContacter = TargetCol.gameObject;
		if (isWallKiller) {
			WallHolderCtl cWallHolderCtl = TargetCol.GetComponentInParent<WallHolderCtl>();
			if (cWallHolderCtl != null) {
				cWallHolderCtl.RoomWall.cAudioCtl.PlayStart(0.2f);
				// The bullet's own death sound is skipped if the wall has a start clip to play.
				bNeedDeathSound = (cWallHolderCtl.RoomWall.cAudioCtl.aStart == null);
			}
		}

		// Doodledmg branch: damages anything except monsters, spikes, things, poison and the
		// Damage, Bullet and ObstacleHole layers. Its curses read only Mod1, with a fixed 50
		// damage (0 for weak and slowly).
		if (
			cDamagerCtl.DamageType == eDamageType.Doodledmg &&
			!TargetCol.gameObject.CompareTag("MonsterBody") &&
			!TargetCol.gameObject.CompareTag("Spikes") &&
			TargetCol.gameObject.layer != LayerMask.NameToLayer ("Damage") &&
			TargetCol.gameObject.layer != LayerMask.NameToLayer ("Bullet") &&
			TargetCol.gameObject.layer != LayerMask.NameToLayer ("ObstacleHole") &&
			!TargetCol.gameObject.CompareTag("Things") &&
			!TargetCol.gameObject.CompareTag("Poison")
		) {
			HP_ctl cHP_ctl = TargetCol.gameObject.GetComponent<HP_ctl>();
			if (cHP_ctl == null) cHP_ctl = TargetCol.gameObject.GetComponentInParent<HP_ctl>();
			if (cHP_ctl != null) cHP_ctl.ChangeHP (cDamagerCtl.BaseDamage, false, eSkill.None, cDamagerCtl.DamageType);
			if (Mod1 == eMod.Freeze) {
				int CurseTotalDamage = 0;
				if (Mod1 == eMod.Freeze) CurseTotalDamage+= 50;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.freeze, Color.blue, 5);
			}
			if (Mod1 == eMod.Poision) {
				int CurseTotalDamage = 0;
				if (Mod1 == eMod.Poision) CurseTotalDamage+= 50;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.poison, Color.green, 5);
			}
			if (Mod1 == eMod.Stun) {
				int CurseTotalDamage = 0;
				if (Mod1 == eMod.Stun) CurseTotalDamage+= 50;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.stun, Color.yellow, 5);
			}
			if (Mod1 == eMod.weak) {
				int CurseTotalDamage = 0;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.weak, Color.cyan, 5);
			}
			if (Mod1 == eMod.slowly) {
				int CurseTotalDamage = 0;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.slowly, GV.colBrown, 5);
			}
			// Every accepted contact in this branch ends the bullet, walls included.
			if (!killed) StartCoroutine ("DoDeath");
		} else
		if (
			!TargetCol.gameObject.CompareTag("Hero") && 
			!TargetCol.gameObject.CompareTag("HeroKicker") && 
			!TargetCol.gameObject.CompareTag("Poison") && 
			!TargetCol.gameObject.CompareTag("Spikes") && 
			!TargetCol.gameObject.CompareTag("Things") && 
			TargetCol.gameObject.layer != LayerMask.NameToLayer ("Damage") &&
			TargetCol.gameObject.layer != LayerMask.NameToLayer ("Bullet") &&
			TargetCol.gameObject.layer != LayerMask.NameToLayer ("ObstacleHole") &&
			cDamagerCtl.DamageType == eDamageType.HeroDmg
		) {
			MonsterCtl cMonsterCtl = TargetCol.gameObject.GetComponent<MonsterCtl>();
			if (cMonsterCtl != null) {
				// An invulnerable monster plays a sound and returns before DoDeath. Because it is
				// already in DamagedOBJ, later contacts with it are ignored.
				if (!cMonsterCtl.bVulnerable || !cMonsterCtl.bBulletVulnerable) {
					GV.cPrefabCtl.cAudioCtl.PlayAnother(0, 0);
					return;
				}
			}

			HP_ctl cHP_ctl = TargetCol.gameObject.GetComponent<HP_ctl>();
			if (cHP_ctl == null) cHP_ctl = TargetCol.gameObject.GetComponentInParent<HP_ctl>();
			if (cHP_ctl != null) {
				cHP_ctl.ChangeHP (cDamagerCtl.BaseDamage, false, eSkill.None, cDamagerCtl.DamageType);

				// Knocks the monster back along the bullet's heading.
				if (cMonsterCtl) cMonsterCtl.DoKick(tr.right);
			}
			if (
				Mod1 == eMod.Freeze ||
				Mod2 == eMod.Freeze ||
				Mod3 == eMod.Freeze ||
				ModWeapon == eMod.Freeze
				) {
				// Sums ArtDmg over every slot holding Freeze. For example, Mod1 with 10 and
				// ModWeapon with 15 gives a 25-damage curse lasting 5.
				int CurseTotalDamage = 0;
				if (Mod1 == eMod.Freeze) CurseTotalDamage+= ParamMod1.ArtDmg;
				if (Mod2 == eMod.Freeze) CurseTotalDamage+= ParamMod2.ArtDmg;
				if (Mod3 == eMod.Freeze) CurseTotalDamage+= ParamMod3.ArtDmg;
				if (ModWeapon == eMod.Freeze) CurseTotalDamage+= ParamModWeapon.ArtDmg;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.freeze, Color.blue, 5);
			}
			if (
				Mod1 == eMod.Poision ||
				Mod2 == eMod.Poision ||
				Mod3 == eMod.Poision ||
				ModWeapon == eMod.Poision
				) {
				int CurseTotalDamage = 0;
				if (Mod1 == eMod.Poision) CurseTotalDamage+= ParamMod1.ArtDmg;
				if (Mod2 == eMod.Poision) CurseTotalDamage+= ParamMod2.ArtDmg;
				if (Mod3 == eMod.Poision) CurseTotalDamage+= ParamMod3.ArtDmg;
				if (ModWeapon == eMod.Poision) CurseTotalDamage+= ParamModWeapon.ArtDmg;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.poison, Color.green, 5);
			}
			if (
				Mod1 == eMod.Stun ||
				Mod2 == eMod.Stun ||
				Mod3 == eMod.Stun ||
				ModWeapon == eMod.Stun
				) {
				int CurseTotalDamage = 0;
				if (Mod1 == eMod.Stun) CurseTotalDamage+= ParamMod1.ArtDmg;
				if (Mod2 == eMod.Stun) CurseTotalDamage+= ParamMod2.ArtDmg;
				if (Mod3 == eMod.Stun) CurseTotalDamage+= ParamMod3.ArtDmg;
				if (ModWeapon == eMod.Stun) CurseTotalDamage+= ParamModWeapon.ArtDmg;
				CurseCtl CurrCurseCtl = TargetCol.gameObject.GetComponent<CurseCtl>();
				if (CurrCurseCtl != null) CurrCurseCtl.CurseStart (CurseTotalDamage, tCurse.stun, Color.yellow, 5);
			}
			// A Repeller hit kicks the monster, then zeroes its velocity and sets MoveTimer to -1.
			// On a target with HP this is the second kick from this hit.
			if (
				Mod1 == eMod.Repeller ||
				Mod2 == eMod.Repeller ||
				Mod3 == eMod.Repeller ||
				ModWeapon == eMod.Repeller
			) {
				if (cMonsterCtl != null) {
					cMonsterCtl.DoKick(tr.right);
					cMonsterCtl.Rigi.velocity = Vector3.zero;
					cMonsterCtl.MoveTimer = -1;
				}
			}

			if (!killed) StartCoroutine ("DoDeath");
		}
	}
}
