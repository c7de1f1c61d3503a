/*
 * Builds the run's prefab templates in code instead of loading them from assets. P caches each
 * template by name in a static dictionary and runs its factory only when no live copy exists, so a
 * name shared by several worlds or callers yields one object. RunPrefabCtl fills the shared
 * PrefabCtl with sprites, clips, materials and effect templates, then builds six world containers
 * through World. World asks Obstacle, Obelisk, WallPlug, Door, Monster and HeroBullet for their
 * templates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scenes {
	//Шаблоны префабов (Engine.MarkPrefab: неактивны, переживают загрузку сцены, Instantiate дает активную копию):
	//строятся один раз (заново после Engine.Reset)
	static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// A cached entry is reused only while the object is still alive: Unity's overloaded != treats
	/// a destroyed object as null, so the factory runs again. The key is only the name. A later
	/// call with the same name but different arguments returns the first template unchanged. The
	/// name is always reassigned after make, so key and object name match; for example,
	/// P("PortalOut3", ...) renames the "PortalOut" object it built.
	/// </summary>
	static GameObject P(string name, Func<GameObject> make) {
		GameObject go;
		if (prefabs.TryGetValue(name, out go) && go != null) return go;
		go = make();
		go.name = name;
		Engine.MarkPrefab(go);
		prefabs[name] = go;
		return go;
	}

	//Объект-эффект, который исчезает по DestroyAfter
	static GameObject Effect(string name, params Type[] comps) {
		// Not cached by itself, so callers wrap it in P. DestroyAfter is added only when comps did
		// not already include it, so there is never a second copy. The child "Sprite" renderer
		// takes the sprite with the effect's own name.
		GameObject go = Obj(name, (Transform)null, comps);
		if (go.GetComponent<DestroyAfter>() == null) go.AddComponent<DestroyAfter>();
		Add<SpriteRenderer>("Sprite", go).sprite = Spr(name);
		return go;
	}

	/// <summary>
	/// Reuses an AudioCtl that Obj already attached, as Obelisk does, instead of adding a second
	/// one. Clips are looked up as name_start, name_death and name_another; for example, "shield"
	/// gives shield_start, shield_death and a one-element aAnother holding shield_another.
	/// </summary>
	static AudioCtl Sound(GameObject go, string name) {
		AudioCtl a = go.GetComponent<AudioCtl>();
		if (a == null) a = go.AddComponent<AudioCtl>();
		a.aStart = Clip(name + "_start");
		a.aDeath = Clip(name + "_death");
		a.aAnother = new AudioClip[] { Clip(name + "_another") };
		return a;
	}

	#region PrefabCtl
	static PrefabCtl RunPrefabCtl() {
		PrefabCtl p = SoundPrefabCtl();
		//Общие звуки (проклятие, покупка, эмбиент): поле скрыто в инспекторе, но его читают CurseCtl, GuiPreviewCtl, GameRoom
		p.cAudioCtl = p.gameObject.AddComponent<AudioCtl>();
		// Five common clips, common_0 through common_4 if Clips numbers from zero.
		p.cAudioCtl.aAnother = Clips("common_", 5);
		p.ClearSprite = Spr("clear");
		p.QuestionMark = Spr("question");
		// One mini sprite per eRoomType value, so the count follows the enum.
		p.RoomMiniSprites = Sprs("room_mini_", Enum.GetValues(typeof(eRoomType)).Length);
		p.CurseSprites = Sprs("curse_", 10);
		p.InfoBgSprites = Sprs("info_bg_", 7);
		p.InfoBgAudio = Clips("info_", 7);
		// Six plain materials named destr_0 to destr_5.
		p.DestrMaterials = new Material[6];
		for (int i = 0; i < 6; i++) p.DestrMaterials[i] = new Material { name = "destr_" + i };
		p.DefaultSpriteMat = new Material { name = "sprite_default" };
		p.RedSpriteMat = new Material { name = "sprite_red" };
		p.KilledSpriteMat = new Material { name = "sprite_killed" };
		// Empty arrays rather than null, so code that loops over these fields finds no entries.
		p.IntoCache = new GameObject[0];
		p.CamParticlesTop = new GameObject[0];
		p.CamParticlesDown = new GameObject[0];
		p.goLoops = new GameObject[0];
		p.Bullets = new GameObject[0];
		p.Shield = P("Shield", () => Effect("Shield"));
		p.ShieldEffect = P("ShieldEffect", () => { GameObject go = Effect("ShieldEffect"); Sound(go, "shield"); return go; });
		p.TeleportEffectOut = P("TeleportEffectOut", () => Effect("TeleportEffectOut", typeof(Animator)));
		p.DeathGG = P("DeathGG", () => Effect("DeathGG", typeof(Animator)));
		p.HeroExpl = P("HeroExpl", () => Effect("HeroExpl", typeof(Animator)));
		p.PreHealEffect = P("PreHealEffect", () => Effect("PreHealEffect"));
		p.OAETrail = P("OAETrail", () => Effect("OAETrail"));
		p.BombExpl = Explosion("BombExpl", 1.5f);
		// The body is a miniboss with BossCtl and two spawn points. The head has no BossCtl and is
		// a shooter.
		p.MiniBosses = new GameObject[] { Monster("MiniBossBody", true, eBossType.None, 2), Monster("MiniBossHead", false, eBossType.None, 0, true) };
		//Боссы по ID 20800 + мир
		p.Bosses = new GameObject[7];
		eBossType[] aBossTypes = { eBossType.None, eBossType.None, eBossType.Monk, eBossType.Librarian, eBossType.Officer, eBossType.Calypso, eBossType.Teacher };
		// Only indices 2 to 6 are filled; 0 and 1 stay null. For example, w = 3 builds "Boss3"
		// with aBossTypes[3], which is Librarian.
		for (int w = 2; w <= 6; w++) p.Bosses[w] = Monster("Boss" + w, true, aBossTypes[w], 2, true);
		p.Portals_out = new GameObject[6];
		// Each world gets its own cached template, PortalOut1 to PortalOut6. Each is built by
		// Portal and rescaled to one.
		for (int w = 0; w < 6; w++) p.Portals_out[w] = P("PortalOut" + (w + 1), () => { GameObject go = Portal("PortalOut", null, Vector3.zero); go.transform.localScale = Vector3.one; return go; });
		p.Worlds = new PrefabContainer[6];
		// Worlds are numbered from 1, so index 0 holds world 1.
		for (int w = 0; w < 6; w++) p.Worlds[w] = World(p.gameObject, w + 1);
		return p;
	}

	//Набор префабов мира (одни и те же шаблоны; хаб с наставниками только в первом мире)
	static PrefabContainer World(GameObject parent, int w) {
		// Obstacle and explosion arrays are indexed by (int)eCellType; room arrays by
		// (int)eRoomType. Templates come through P, so all six worlds share the same obstacle,
		// door and monster objects.
		PrefabContainer c = Add<PrefabContainer>("World" + w, parent);
		int nCells = Enum.GetValues(typeof(eCellType)).Length, nRooms = Enum.GetValues(typeof(eRoomType)).Length;
		c.Obstacles = new GameObjContainer[nCells];
		c.ObstaclesExpl = new GameObjContainer[nCells];
		foreach (eCellType t in Enum.GetValues(typeof(eCellType))) {
			GameObject go = Obstacle(t);
			// Obstacle returns null for none, Doodle and noNo, so those slots stay null instead of
			// holding an empty container.
			if (go != null) c.Obstacles[(int)t] = Cont(c.gameObject, "Obstacles" + t, go);
			// Every cell type gets an explosion container. The conditional has type GameObject, so
			// the other types get a one-element array holding null, not an empty array. Exploded
			// has radius 1.5 and deals damage; Destroyable and Poison have radius 0 and only show
			// the effect.
			c.ObstaclesExpl[(int)t] = Cont(c.gameObject, "ObstaclesExpl" + t, t == eCellType.Destroyable || t == eCellType.Exploded || t == eCellType.Poison ? Explosion("Expl" + t, t == eCellType.Exploded ? 1.5f : 0f) : null);
		}
		c.Obelisks = new GameObjContainer[nRooms];
		c.RoomWalls = new GameObjContainer[nRooms];
		foreach (eRoomType t in Enum.GetValues(typeof(eRoomType))) {
			// first_Tutorial holds the hub only in world 1 and a single null elsewhere. Types that
			// Obelisk rejects also end up as a single null.
			c.Obelisks[(int)t] = Cont(c.gameObject, "Obelisks" + t, t == eRoomType.first_Tutorial ? (w == 1 ? Hub() : null) : Obelisk(t));
			GameObjContainer cw = Cont(c.gameObject, "RoomWalls" + t);
			c.RoomWalls[(int)t] = cw;
			cw.GameObjContainers = new GameObjContainer[2];
			cw.GameObjContainers[(int)eRoomWallType.wall] = Cont(cw.gameObject, "wall", WallPlug());
			// Secret rooms get the one-key door template "Door1"; every other room type shares
			// "Door0".
			cw.GameObjContainers[(int)eRoomWallType.door] = Cont(cw.gameObject, "door", Door(t == eRoomType.secret_room ? 1 : 0));
		}
		c.Ships = new GameObject[0];
		//Монстры по ID: мир*1000 + номер
		c.Monsters = new GameObject[18];
		// Only slots 1, 2 and 17 are filled; the other entries of the 18 stay null.
		c.Monsters[1] = Monster("Biter", false, eBossType.None, 0);
		c.Monsters[2] = Monster("Shooter", false, eBossType.None, 0, true);
		c.Monsters[17] = Monster("Cadet", false, eBossType.None, 0);
		c.MonstersExpl = new GameObject[0];
		string[] aWeapons = Enum.GetNames(typeof(eWeapon));
		c.Bullets = new GameObject[aWeapons.Length];
		c.BulletsFire = new Sprite[aWeapons.Length];
		// Starts at 1, so eWeapon index 0 has no bullet and no fire sprite. The fire sprite is
		// named after the weapon, as in fire_<name>.
		for (int i = 1; i < aWeapons.Length; i++) {
			c.Bullets[i] = HeroBullet((eWeapon)i);
			c.BulletsFire[i] = Spr("fire_" + aWeapons[i]);
		}
		c.PortalsOutSprites = Sprs("portal_out_" + w + "_", 4);
		c.PortalsInSprites = Sprs("portal_in_" + w + "_", 4);
		// One slot longer than the enum count. The extra last slot is never filled here and stays
		// null.
		c.ssLoops = new AudioMixerSnapshot[Enum.GetValues(typeof(eSnapshotType)).Length + 1];
		foreach (eSnapshotType s in Enum.GetValues(typeof(eSnapshotType))) c.ssLoops[(int)s] = new AudioMixerSnapshot { name = "world" + w + "_" + s };
		return c;
	}

	/// <summary>
	/// The nested list starts empty; RoomWalls replaces it with its two sub-containers afterwards.
	/// </summary>
	static GameObjContainer Cont(GameObject parent, string name, params GameObject[] gos) {
		GameObjContainer c = Add<GameObjContainer>(name, parent);
		c.GameObjs = gos;
		c.GameObjContainers = new GameObjContainer[0];
		return c;
	}
	#endregion

	#region Предметы, пули, скиллы
	//Артефакт на полу (ArtefactMngr.GetArt)
	static GameObject ArtPrefab() {
		// The trigger box on the Things layer is what the hero touches. ArtSprite and ArtMinimap
		// are created without sprites.
		return P("Artefact", () => {
			GameObject go = Obj("Artefact", (Transform)null, typeof(GidCtl), typeof(DestroyAfter));
			go.tag = "Things";
			go.layer = LayerMask.NameToLayer("Things");
			Box(go, 0.5f, 0.5f, true);
			Sound(go, "art");
			ArtefatCtl a = go.AddComponent<ArtefatCtl>();
			a.ArtSprite = Add<SpriteRenderer>("ArtSprite", go);
			a.ArtMinimap = Add<SpriteRenderer>("ArtMinimap", go);
			return go;
		});
	}

	static GameObject HeroBullet(eWeapon w) {
		// One cached template per weapon, all of them dealing HeroDmg.
		return P("HeroBullet" + w, () => Bullet("HeroBullet" + w, eDamageType.HeroDmg));
	}

	static GameObject Bullet(string name, eDamageType t) {
		// Not cached itself; HeroBullet and the shared "DoodBullet" wrap it in P. Only the damage
		// type differs between hero and monster bullets.
		GameObject go = Obj(name, (Transform)null, typeof(DamagerCtl), typeof(DestroyAfter), typeof(PoolCtl));
		go.layer = LayerMask.NameToLayer("Bullet");
		go.GetComponent<DamagerCtl>().DamageType = t;
		Body(go).mass = 0.02f; //легкая: сила выстрела (10-20) дает 10-20 м/с
		Box(go, 0.3f, 0.3f, true);
		Sound(go, "bullet");
		BulletCtl b = go.AddComponent<BulletCtl>();
		b.sprBody = Add<SpriteRenderer>("Body", go);
		b.arrSpBullets = new Sprite[0];
		return go;
	}

	//Взрыв: урон в радиусе (ExplotionCtl), без урона - только картинка
	static GameObject Explosion(string name, float radius) {
		// Cached by name, so the radius given in the first call for that name wins.
		return P(name, () => {
			GameObject go = Effect(name, typeof(Animator));
			Sound(go, "expl");
			if (radius > 0f) {
				go.AddComponent<DamagerCtl>();
				go.AddComponent<ExplotionCtl>().fRadius = radius;
			}
			return go;
		});
	}

	//Скиллы героя по eSkill (HeroCtl.newSkillsList)
	static GameObject[] SkillPrefabs() {
		// Indexed by (int)eSkill, with the None slot left null. Bomb and Mines get an area effect
		// and a bomb. Any other skill without "Pass" in its name, except Taser, gets a 2x2 trigger
		// area. Passive skills and Taser get neither.
		Array aSkills = Enum.GetValues(typeof(eSkill));
		GameObject[] a = new GameObject[aSkills.Length];
		foreach (eSkill s in aSkills) {
			if (s == eSkill.None) continue;
			a[(int)s] = P("Skill" + s, () => {
				GameObject go = Obj("Skill" + s, (Transform)null, typeof(GidCtl), typeof(DamagerCtl));
				Sound(go, "skill");
				SkillCtl k = go.AddComponent<SkillCtl>();
				k.SkillType = s;
				k.SpPoints = new Transform[] { Obj("SpPoint", go).transform };
				k.OverlapRadius = 3f;
				// One "DmgLine" template is shared by every skill and by the Tesla area.
				k.lineRendererPrefab = P("DmgLine", () => Obj("DmgLine", (Transform)null, typeof(LineRenderer), typeof(DestroyAfter)));
				if (s == eSkill.Bomb || s == eSkill.Mines) {
					k.PreAOE = P("AOE" + s, () => {
						GameObject goA = Effect("AOE" + s, typeof(DamagerCtl), typeof(ParticleCtl));
						DropItemCtl di = goA.AddComponent<DropItemCtl>();
						di.SpawnPoints = new Transform[4];
						for (int i = 0; i < 4; i++) {
							di.SpawnPoints[i] = Obj("SpawnPoint" + i, goA).transform;
							// The four points sit at the corners. i=0 gives (-0.8,-0.8), 1 gives
							// (0.8,-0.8), 2 gives (-0.8,0.8) and 3 gives (0.8,0.8).
							di.SpawnPoints[i].localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, i < 2 ? -0.8f : 0.8f, 0f);
						}
						return goA;
					});
					k.PreBombMine = P("BombMine" + s, () => {
						GameObject goB = Effect("BombMine" + s, typeof(DamagerCtl));
						Sound(goB, "bomb");
						Box(goB, 0.4f, 0.4f, true);
						goB.AddComponent<BombCtl>().SkillType = s;
						return goB;
					});
				}
				else if (s.ToString().IndexOf("Pass") == -1 && s != eSkill.Taser) {
					k.PreAOE = P("AOE" + s, () => {
						GameObject goA = Effect("AOE" + s, typeof(DamagerCtl), typeof(ParticleCtl));
						Box(goA, 2f, 2f, true);
						Body(goA, true); //свое тело: касания - эффекта (ParticleCtl), не героя
						//Башня Теслы сама бьет монстров рядом
						if (s == eSkill.TeslaTower) {
							Sound(goA, "tesla");
							// The area carries its own SkillCtl with no spawn points, so the tower
							// strikes from where it stands.
							SkillCtl kt = goA.AddComponent<SkillCtl>();
							kt.SkillType = s;
							kt.SpPoints = new Transform[0];
							kt.OverlapRadius = 3f;
							kt.lineRendererPrefab = P("DmgLine", () => Obj("DmgLine", (Transform)null, typeof(LineRenderer), typeof(DestroyAfter)));
						}
						return goA;
					});
				}
				return go;
			});
		}
		return a;
	}
	#endregion

	#region Монстры
	//Монстр (и минибосс/босс с BossCtl): тело, HP, проклятия, удар вблизи, стрельба
	static GameObject Monster(string name, bool bBoss, eBossType tBoss, int nSP, bool bShooter = false) {
		// Cached by name, so bBoss, tBoss, nSP and bShooter take effect only on the first build
		// for that name.
		return P(name, () => {
			GameObject go = Obj(name, (Transform)null, typeof(Animator), typeof(DamagerCtl), typeof(DepthCtl), typeof(CurseCtl));
			go.tag = "MonsterBody";
			go.GetComponent<DamagerCtl>().DamageType = eDamageType.Doodledmg;
			Body(go);
			Box(go, 0.6f, 0.6f);
			Sound(go, "monster");
			HP_ctl hp = Hp(go, name);
			hp.AnimDeathDelay = 0.2f;
			hp.damagebreaktimertotal = 0.2f; //неуязвим, пока мигает от удара
			hp.ShieldSP = Obj("ShieldSP", go).transform;
			CurseCtl c = go.GetComponent<CurseCtl>();
			Fill(c, "aCurseSp[10] spCurseDef");
			// The kicker is a separate, larger 0.8 trigger on the Damage layer. It hurts on
			// contact, while the 0.6 body box handles physics.
			GameObject goKick = Obj("Kicker", go);
			goKick.tag = "MonsterKicker";
			goKick.layer = LayerMask.NameToLayer("Damage");
			Box(goKick, 0.8f, 0.8f, true);
			MonsterCtl m = go.AddComponent<MonsterCtl>();
			// Takes the first renderer that Hp registered, so that array must not be empty at this
			// point.
			m.BodyTr = hp.SpriteRenderers[0].transform;
			GameObject goW = Obj("WeaponHolder", go);
			m.WeaponTr = goW.transform;
			m.BulletSpawnPoints = bShooter ? new Transform[] { Obj("BulletSp", goW).transform } : new Transform[0];
			m.bShoot = bShooter;
			m.NeedRandomMove = false; //в агрессивной комнате идет на героя (стрелок при малом HP - вразброд)
			// All monsters share one "DoodBullet" template.
			m.PreBullet = P("DoodBullet", () => Bullet("DoodBullet", eDamageType.Doodledmg));
			m.BossSP = new Transform[nSP];
			for (int i = 0; i < nSP; i++) {
				m.BossSP[i] = Obj("BossSP" + i, go).transform;
				// Index 0 sits on the left at (-0.8, 0.6) and every later index at (0.8, 0.6).
				// With nSP = 2 this gives one point on each side.
				m.BossSP[i].localPosition = new Vector3(i == 0 ? -0.8f : 0.8f, 0.6f, 0f);
			}
			if (bBoss) {
				BossCtl b = go.AddComponent<BossCtl>();
				b.cBossType = tBoss;
				b.MiniBossHolded = new List<Transform>();
				b.Survivors = new List<GameObject>();
				//Монах стреляет пулями, Библиотекарь призывает "выживших"
				b.BossBullets = new GameObject[] { tBoss == eBossType.Monk ? m.PreBullet : Survivor() };
				b.BossPhase1 = new GameObject[] { Obstacle(eCellType.Unbreakable) };
				b.BossPhase2 = new GameObject[] { Explosion("BossExpl", 1.5f), Explosion("BossExplSmall", 0.8f) };
				b.BossPhase3 = new GameObject[0];
				b.SpawnPointsDoodle = new Transform[0];
				b.SpawnDelay = 2f;
			}
			return go;
		});
	}

	//"Выживший" Библиотекаря: не монстр комнаты, бьет героя касанием, пока босс не сменит его дудлом
	static GameObject Survivor() {
		// A trigger capsule with radius 0.4 on the Damage layer hurts on touch. It has HP but no
		// rigidbody.
		return P("Survivor", () => {
			GameObject go = Obj("Survivor", (Transform)null, typeof(DamagerCtl));
			go.tag = "MonsterKicker";
			go.layer = LayerMask.NameToLayer("Damage");
			go.GetComponent<DamagerCtl>().DamageType = eDamageType.Doodledmg;
			CapsuleCollider c = go.AddComponent<CapsuleCollider>();
			c.radius = 0.4f;
			c.isTrigger = true;
			Sound(go, "survivor");
			HP_ctl hp = go.AddComponent<HP_ctl>();
			hp.SpriteRenderers = new SpriteRenderer[] { Add<SpriteRenderer>("Body", go) };
			hp.SpriteRenderers[0].sprite = Spr("survivor");
			hp.HpAnimExplode = new GameObject[0];
			hp.HpAnimParts = new GameObject[0];
			hp.cAudioClips = new AudioClip[0];
			hp.ColorDamage = Color.red;
			return go;
		});
	}
	#endregion

	#region Препятствия, стены, обелиски
	//Препятствие по типу клетки уровня (Levels)
	static GameObject Obstacle(eCellType t) {
		if (t == eCellType.none || t == eCellType.Doodle || t == eCellType.noNo) return null;
		return P("Obstacle" + t, () => {
			GameObject go = Obj("Obstacle" + t, (Transform)null, typeof(Animator), typeof(DepthCtl));
			Add<SpriteRenderer>("Sprite", go).sprite = Spr(t.ToString().ToLower());
			Sound(go, "obstacle");
			// Solid types get a non-trigger box that blocks movement. The others, such as Poison,
			// get a trigger.
			bool bSolid = t == eCellType.Unbreakable || t == eCellType.Ravine || t == eCellType.Destroyable || t == eCellType.Exploded || t == eCellType.TreasureGold || t == eCellType.TreasureStone || t == eCellType.TreasureWooden;
			Box(go, 0.8f, 0.8f, !bSolid);
			if (t == eCellType.Ravine) go.layer = LayerMask.NameToLayer("ObstacleHole");
			else if (bSolid) go.layer = LayerMask.NameToLayer("Obstacle");
			// Chests move to the Chest layer, which overrides Obstacle, and add a larger 1.1
			// trigger for interaction. Wooden maps to opened, Gold to one_key and Stone to stone.
			// The early return leaves chests without a tag, HP, DamagerCtl or ObstacleCtl.
			if (t == eCellType.TreasureGold || t == eCellType.TreasureStone || t == eCellType.TreasureWooden) {
				go.layer = LayerMask.NameToLayer("Chest");
				Box(go, 1.1f, 1.1f, true);
				ChestCtl ch = go.AddComponent<ChestCtl>();
				ch.Chest_type = t == eCellType.TreasureWooden ? tChests.opened : t == eCellType.TreasureGold ? tChests.one_key : tChests.stone;
				ch.Chest_close = Spr("chest_close");
				ch.Chest_open = Spr("chest_open");
				ch.Chest_state = go.GetComponentInChildren<SpriteRenderer>();
				ch.Chest_state.sprite = ch.Chest_close;
				return go;
			}
			// The tag is the enum name, so every type except Unbreakable needs a tag of that exact
			// name.
			if (t != eCellType.Unbreakable) go.tag = t.ToString();
			if (t == eCellType.Destroyable || t == eCellType.Exploded || t == eCellType.Poison) {
				HP_ctl hp = go.AddComponent<HP_ctl>();
				// The renderers are collected from children, which here means the "Sprite" child.
				hp.SpriteRenderers = go.GetComponentsInChildren<SpriteRenderer>();
				hp.HpAnimExplode = new GameObject[0];
				hp.HpAnimParts = new GameObject[0];
				hp.cAudioClips = new AudioClip[0];
				hp.ColorDamage = Color.red;
			}
			//Бочка и ящик: пинок цепляет и бросает (KickCtl)
			if (t == eCellType.Destroyable || t == eCellType.Exploded) {
				Body(go, true);
				go.AddComponent<KickCtl>();
			}
			// Every non-chest obstacle, Unbreakable included, gets a BurrelDmg damager.
			go.AddComponent<DamagerCtl>().DamageType = eDamageType.BurrelDmg;
			go.AddComponent<ObstacleCtl>().ObstacleType = t;
			return go;
		});
	}

	//Заглушка проема: стена без двери
	static GameObject WallPlug() {
		// A solid 1.6 box on the Walls layer fills the doorway.
		return P("WallPlug", () => {
			GameObject go = Obj("WallPlug", (Transform)null, typeof(RoomWallCtl));
			go.layer = LayerMask.NameToLayer("Walls");
			Box(go, 1.6f, 1.6f);
			Sound(go, "wall");
			return go;
		});
	}

	//Дверь в проеме: закрыта (goDoor), пока в комнате монстры или нужны ключи
	static GameObject Door(int nKeys) {
		// Cached per key count. The root is only a trigger tagged Doors; the child "DoorClosed" is
		// the solid part on the Walls layer that blocks the way.
		return P("Door" + nKeys, () => {
			GameObject go = Obj("Door", (Transform)null, typeof(RoomWallCtl));
			go.tag = "Doors";
			Box(go, 1.6f, 1.6f, true);
			Sound(go, "door");
			RoomWallCtl r = go.GetComponent<RoomWallCtl>();
			r.CntKey = nKeys;
			r.goDoor = Obj("DoorClosed", go);
			r.goDoor.layer = LayerMask.NameToLayer("Walls");
			Box(r.goDoor, 1.6f, 1.6f);
			Add<SpriteRenderer>("Sprite", r.goDoor).sprite = Spr("door_closed");
			return go;
		});
	}

	//Обелиск комнаты: тексты миссии 2000NN (NN - номер обелиска)
	static GameObject Obelisk(eRoomType t) {
		if (t == eRoomType.none || t == eRoomType.battle_room || t == eRoomType.boss_room || t == eRoomType.miniboss_room || t == eRoomType.library_room) return null;
		return P("Obelisk" + t, () => {
			GameObject go = Obj("Obelisk" + t, (Transform)null, typeof(AudioCtl));
			go.tag = "Obelisk";
			Box(go, 0.8f, 0.8f);
			Add<SpriteRenderer>("Sprite", go).sprite = Spr("obelisk");
			ObeliskCTL o = go.AddComponent<ObeliskCTL>();
			// The ID wraps every seven room types. For example, (int)t = 9 gives 9 % 7 = 2 and
			// 200001 + 200 = 200201, and types 2 and 9 share that ID.
			o.SayObeliskMissionID = 200001 + 100 * ((int)t % 7);
			o.goWorms = new GameObject[0];
			//Лавка: товары лежат у обелиска, с ценой, не проданы (ArtefatCtl.isSold)
			if (t == eRoomType.shop_room) {
				// Artefact 2 costs 3 and lies to the left; artefact 2102 costs 5 and lies to the
				// right.
				ShopItem(go, 2, 3, new Vector3(-2.5f, -1f, 0f));
				ShopItem(go, 2102, 5, new Vector3(2.5f, -1f, 0f));
			}
			//Комната заданий: случайное задание мира (MissionsCtl.SetRandomMission, в инспекторе - на кнопке)
			if (t == eRoomType.quest_room) Btn("QuestGiver", go, null, () => GV.cMissionsCtl.SetRandomMission());
			return go;
		});
	}

	//Товар лавки: артефакт со строкой данных, ценой и gID, как их хранит префаб (Init - в ArtefatCtl.Start)
	static void ShopItem(GameObject parent, int id, int price, Vector3 pos) {
		GameObject go = Obj("ShopItem" + id, parent, typeof(GidCtl), typeof(DestroyAfter));
		go.transform.localPosition = pos;
		go.tag = "Things";
		go.layer = LayerMask.NameToLayer("Things");
		Box(go, 0.5f, 0.5f, true);
		Sound(go, "art");
		ArtefatCtl a = go.AddComponent<ArtefatCtl>();
		// Reloads and splits the Artefacts text on every call. The first line is passed as the
		// column headers. The ";" after the ID keeps 2 from matching a line that starts with 21.
		// Array.Find gives null if no line matches.
		string[] aLines = Resources.Load<TextAsset>("Artefacts").text.Split('\n');
		a.ArtStr = new ArtefactString(Array.Find(aLines, l => l.StartsWith(id + ";")), aLines[0].Split(';'));
		a.price = price;
		a.isSold = false;
		a.ArtSprite = Add<SpriteRenderer>("ArtSprite", go);
		a.ArtSprite.sprite = Spr("sp" + a.ArtStr.ArtSprite);
		a.ArtMinimap = Add<SpriteRenderer>("ArtMinimap", go);
		go.GetComponent<GidCtl>().gID = id;
	}

	//Хаб первого мира: наставники (видны по GV.vSave.WormsVisible), сова обучения
	static GameObject Hub() {
		return P("Hub", () => {
			GameObject go = Obj("Hub", (Transform)null);
			ObeliskCTL o = go.AddComponent<ObeliskCTL>();
			string[] aTags = { "Warm1", "Warm2", "Warm3", "TheMap", "", "TheRobot", "Warm4" };
			string[] aNames = { "Warm1", "Warm2", "Warm3", "TheMap", "RobotPieces", "TheRobot", "Warm4" };
			o.goWorms = new GameObject[aTags.Length];
			// Mentors stand in a row at x = -3.5 + 1.4*i, from -3.5 to 4.9 at y 1.8. goWorms
			// follows the aTags order. Index 4 has an empty tag and keeps its default tag.
			for (int i = 0; i < aTags.Length; i++) o.goWorms[i] = Mentor(aNames[i], aTags[i], go, new Vector3(-3.5f + 1.4f * i, 1.8f, 0f));
			// The owl is not stored in goWorms.
			Mentor("TheOwl", "TheOwl", go, new Vector3(4.5f, -1.5f, 0f));
			//Выход во второй мир
			Portal("PortalNext", go, new Vector3(0f, -2.2f, 0f));
			return go;
		});
	}

	/// <summary>
	/// An empty tag leaves the default tag in place. The sprite uses the lower-cased name; for
	/// example, "RobotPieces" gives "robotpieces".
	/// </summary>
	static GameObject Mentor(string name, string tag, GameObject parent, Vector3 pos) {
		GameObject go = Obj(name, parent);
		if (tag != "") go.tag = tag;
		go.transform.localPosition = pos;
		Box(go, 0.8f, 0.8f);
		Sound(go, "mentor");
		Add<SpriteRenderer>("Sprite", go).sprite = Spr(name.ToLower());
		return go;
	}
	#endregion
}
