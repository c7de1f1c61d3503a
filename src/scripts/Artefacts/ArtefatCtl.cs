/*
 * Controls one artefact lying in a room. It links itself to its room, audio and GidCtl, and when
 * the hero enters its trigger while the room is active, HeroTake records the pickup, CheckProps
 * applies the item's effects, and DoPrize plays a sound and destroys the object. bUsed stops a
 * second trigger from applying the item again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class ArtefatCtl : MonoBehaviour {
	public int x;
	public int y;
	public ArtefactString ArtStr;
	public SpriteRenderer ArtSprite;
	public int price;
	public bool bUsed;
	public AudioCtl cAudioCtl;
	GameObject go;
	Transform tr;
	GidCtl Gid;
	public SpriteRenderer ArtMinimap;
	public GameRoom cGameRoom;
	/// <summary>
	/// Pickup is refused while this is false.
	/// </summary>
	public bool isSold = true;

	void Start()
	{

		Init ();
	}
	public void Init()
	{
		// Runs from ArtefactMngr.GetArt and again from Start; it only caches components and sets
		// the minimap icon, so a second run repeats the same assignments.
		go = gameObject;
		tr = transform;
		cAudioCtl = gameObject.GetComponent<AudioCtl> ();
		Gid = gameObject.GetComponent<GidCtl> ();
		cGameRoom = gameObject.GetComponentInParent<GameRoom> ();

		if (ArtMinimap != null) {
			ArtMinimap.gameObject.SetActive (false);
			if (cGameRoom != null) {
				// The minimap icon is shown only for artefacts in the room the hero is currently
				// in.
				ArtMinimap.gameObject.SetActive(cGameRoom == GV.cDungeon.CurrentRoom.cGameRoom);
			}
			ArtMinimap.sprite = ArtSprite.sprite;
		}
	}
	void Update()
	{

	}
	void OnTriggerEnter(Collider TargetCol)
	{
		if (bUsed) {return;}
		if (!isSold) {return;}
		if (GV.cDungeon == null) {return;}
		if (GV.cDungeon.CurrentRoom == null) {return;}
		GameRoom tmpGameRoom = GV.cDungeon.CurrentRoom.cGameRoom;
		if (GV.GameStatus != tStatus.run) {return;}
		// Pickups happen only while the game runs and the current room is in run or battle state.
		if (tmpGameRoom.room.GRStatus != tGameRoomStatus.run &&tmpGameRoom.room.GRStatus != tGameRoomStatus.battle) {return;}
		if (TargetCol.gameObject.CompareTag ("Hero")) {
			HeroTake(GV.MyHero);
		}
	}
	void CheckProps(HeroCtl cHero)
	{
		// Because this is set first, the bUsed check near the end always passes, so every pickup
		// recalculates GUI props.
		bUsed = true;
		if (ArtStr.ArtBuffSec > 0) {
			GV.MyHero.AddBuff(new tHeroParam(ArtStr.ArtMove,ArtStr.ArtAttackDamage,
				ArtStr.ArtKnowledge,ArtStr.ArtAttackRange,ArtStr.ArtLuck,ArtStr.ArtMaxHP,ArtStr.ArtBuffSec));
		}
		HP_ctl cHP_ctl = cHero.gameObject.GetComponent<HP_ctl> ();
		// ChangeHP gets the negated amount, and only while the hero is below max HP.
		if (ArtStr.ArtHP_up > 0 && cHP_ctl.currHP<cHP_ctl.maxHP) {
			cHP_ctl.ChangeHP(-1*ArtStr.ArtHP_up,false, eSkill.None, eDamageType.none);
			cAudioCtl.PlayDeath(0.2f);
			bUsed = true;

		}
		if (ArtStr.ArtAdd_coin > 0) {
			cHero.HeroProps.Coints+=ArtStr.ArtAdd_coin;
			if (cHero.HeroProps.Coints < 0) {
				cHero.HeroProps.Coints = 0;
			}
			bUsed = true;
		}
		if (ArtStr.ArtAdd_key > 0) {
			cHero.HeroProps.Key+=ArtStr.ArtAdd_key;
			bUsed = true;
		}
		if (ArtStr.ArtAdd_MP > 0) {
			cHero.ChangeMP(ArtStr.ArtAdd_MP);
			bUsed = true;
		}
		if (bUsed) {
			GV.cGuiCtl.GuiProps.CalcProps(cHero);
			if (ArtStr.ArtType == eArtefact.Thing) {
				gameObject.GetComponent<DestroyAfter>().DestrAfter(0.5f);
			}
		}
	}
	public void HeroTake(HeroCtl cHero)
	{
		if (cHero == null) {return;}
		if (ArtStr.ArtType != eArtefact.Thing) {
			// Non-thing artefacts are counted once per hero in CollectedArt and once per world in
			// the save; the save, world file and achievement counter are written only on the first
			// collection.
			if (cHero != null && !cHero.CollectedArt.Contains (Gid.gID)) {
				cHero.CollectedArt.Add (Gid.gID);
				cHero.CheckAndAutoAddArt(Gid.gID);
				GV.cLogCtl.AddLog(eLogObjType.Artefact, "sp"+ArtStr.ArtSprite, 1, Gid.gID, 0, string.Empty);
				GV.cGuiCtl.Znak.gameObject.SetActive(true);
			}
			if (!MyTools.ArrContains (GV.vSave.aCollectedArtefacts [GV.vSave.InWorld-1], Gid.gID)) {
				MyTools.ArrAdd (GV.vSave.aCollectedArtefacts [GV.vSave.InWorld-1], Gid.gID);
				GV.Save_worlds ();
				AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld, GV.MyHeroWeapon.WeaponType, eSkill.None,0, eAchCntType.ArtCnt, 1,false);
				AchiveLoader.Save();
			}

		} else {
			// Narrative pieces go into TakenNarrativ, which also keeps them out of later thing
			// decks. 6 map pieces set WormsVisible[3], 5 robot pieces set [4], and 10 robot pieces
			// swap [4] for [5].
			if (ArtStr.ArtTypeMod == eMod.Narrativ || ArtStr.ArtTypeMod == eMod.NarrativMap) {
				MyTools.ArrAdd (GV.vSave.TakenNarrativ, ArtStr.ArtID);
				if (ArtStr.ArtTypeMod == eMod.Narrativ) {
					GV.vSave.CntRobotPieces++;
				} else {
					GV.vSave.CntMapPieces++;
				}
				if (GV.vSave.CntMapPieces >= 6) {
					GV.vSave.WormsVisible[3] = 1;
				}
				if (GV.vSave.CntRobotPieces >= 5) {
					GV.vSave.WormsVisible[4] = 1;
				}
				if (GV.vSave.CntRobotPieces >= 10) {
					GV.vSave.WormsVisible[5] = 1;
					GV.vSave.WormsVisible[4] = 0;
				}
			}
			// The log count is the last non-zero of coin, key and MP, then HP divided by 50 with
			// integer division, so HP_up 120 gives 2.
			int cnt = 0;
			if (ArtStr.ArtAdd_coin != 0) {
				cnt = ArtStr.ArtAdd_coin;
			}
			if (ArtStr.ArtAdd_key != 0) {
				cnt = ArtStr.ArtAdd_key;
			}
			if (ArtStr.ArtAdd_MP != 0) {
				cnt = ArtStr.ArtAdd_MP;
			}
			if (ArtStr.ArtHP_up != 0) {
				cnt = ArtStr.ArtHP_up/50;
			}
			GV.cLogCtl.AddLog(eLogObjType.Thing, "sp"+ArtStr.ArtSprite, cnt, Gid.gID, 0, string.Empty);

		}
		if (ArtStr.ArtAdd_coin != 0) {
			AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld, GV.MyHeroWeapon.WeaponType, eSkill.None,0, eAchCntType.DoodcoinCnt, ArtStr.ArtAdd_coin,false);
		}
		if (ArtStr.ArtLuck > 0) {
			// A luck item makes RandomCTL re-initialise.
			RandomCTL.InitAll();
		}
		CheckProps (cHero);
		StartCoroutine ("DoPrize");
	}
	/// <summary>
	/// Plays the pickup sound, then after 0.3 s schedules destruction if a DestroyAfter is
	/// attached.
	/// </summary>
	IEnumerator DoPrize()
	{
		cAudioCtl.PlayStart(-0.2f);
		yield return new WaitForSeconds (0.3f);
		if (gameObject.GetComponent<DestroyAfter>())
		{
			gameObject.GetComponent<DestroyAfter>().DestrAfter(0.2f);
		}
	}
}
