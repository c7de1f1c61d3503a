/*
 * Spawns artefact objects from the ArtefactLoader catalogue, resolving their sprites and filling
 * in ArtefatCtl and GidCtl, and picks the drop zone an artefact belongs to. Start registers the
 * instance in GV.cArtefactMngr so other code can reach it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ArtefactMngr : MonoBehaviour {
	public GameObject PreArt;
	void Start()
	{
		GV.cArtefactMngr = this;
	}
	public GameObject GetArt(int ArtID, Vector3 ArtPos,  Transform trParent)
	{
		// Returns null for an ID that is not in the catalogue.
		GameObject go = null;
		ArtefactString tmpArt;
		if (ArtefactLoader.GI.ArtefactStaff.TryGetValue (ArtID, out tmpArt)) {
			go = Instantiate (PreArt, PreArt.transform.position, PreArt.transform.rotation);
			go.SetActive (true);
			go.transform.parent = trParent;
			go.transform.localScale = PreArt.transform.localScale;
			go.transform.localPosition = ArtPos;
			ArtefatCtl cArtCtl = go.GetComponent<ArtefatCtl> ();
			// ArtStr and the sprite are set before Init because Init copies ArtSprite.sprite to
			// the minimap renderer.
			cArtCtl.ArtStr = tmpArt;
			cArtCtl.ArtSprite.sprite = GetArtSprite (tmpArt);
			cArtCtl.Init();
			GidCtl cgid = go.GetComponent<GidCtl> ();
			cgid.cName = cArtCtl.ArtStr.ArtName;
			cgid.cDesc = cArtCtl.ArtStr.ArtShortDesc;
			cgid.cSpriteFace = cArtCtl.ArtSprite.sprite;
			cgid.gID = cArtCtl.ArtStr.ArtID;
		}
		return go;
	}
	public Sprite GetArtSprite(ArtefactString TmpArtStr)
	{
		// Lookup order is 'sp' plus the record's sprite name, then the bare name (tried first
		// under the SI game type), then a default weapon or artefact sprite; Array.Find gives null
		// when nothing matches.
		Sprite tmpSprite = Array.Find (ArtefactLoader.GI.arrSprites, item => item.name == "sp" +TmpArtStr.ArtSprite);
		if (GV.cGT == eGT.SI) {
			tmpSprite = Array.Find (ArtefactLoader.GI.arrSprites, item => item.name == TmpArtStr.ArtSprite);
		}
		if (tmpSprite == null) {
			tmpSprite = Array.Find (ArtefactLoader.GI.arrSprites, item => item.name == TmpArtStr.ArtSprite);
		}
		if (tmpSprite != null) {
			return tmpSprite;
		}
		if (TmpArtStr.ArtType == eArtefact.Weapon) {
			tmpSprite = Array.Find (ArtefactLoader.GI.arrSprites, item => item.name == "spDefWeapon");
		} else {
			tmpSprite = Array.Find (ArtefactLoader.GI.arrSprites, item => item.name == "spDefArt");
		}
		return tmpSprite;

	}
	public GameObject GetRandomArt(Vector3 ArtPos,  Transform trParent, bool NeedRandom = true)
	{
		// With NeedRandom set, RandomCTL decides whether anything drops; 0 returns null before a
		// deck entry is spent.
		if (NeedRandom && RandomCTL.GI.NeedNextArt() == 0){
			return null;
		}
		int ArtID = ArtefactLoader.GI.GetNextFromArtRandom();
		return GetArt(ArtID, ArtPos, trParent);
	}
	public GameObject GetRandomThing(Vector3 ArtPos,  Transform trParent, bool NeedRandom = true)
	{
		if (NeedRandom && RandomCTL.GI.NeedNextThing() == 0){
			return null;
		}
		int ArtID = ArtefactLoader.GI.GetNextFromThingsRandom();
		return GetArt(ArtID, ArtPos, trParent);
	}
	public ArtefactString GetArtStrById(int ArtID)
	{
		ArtefactString tmpArt;
		if (ArtefactLoader.GI.ArtefactStaff.TryGetValue (ArtID, out tmpArt)) {
			return tmpArt;
		}
		return null;
	}
	public tDropZone CheckDropZone(ArtefactString cArtstr)
	{
		// Picks the stat with the largest positive value, and earlier stats win ties: AttackRange
		// 2 with Luck 2 gives AttackRange. With no positive stat the result is Simple.
		int tmpVal = 0;
		tDropZone tmpRet = tDropZone.Simple;
		if (cArtstr.ArtAttackRange > tmpVal) {
			tmpVal = cArtstr.ArtAttackRange;
			tmpRet = tDropZone.AttackRange;
		}
		if (cArtstr.ArtKnowledge > tmpVal) {
			tmpVal = cArtstr.ArtKnowledge;
			tmpRet = tDropZone.Knowledge;
		}
		if (cArtstr.ArtLuck > tmpVal) {
			tmpVal = cArtstr.ArtLuck;
			tmpRet = tDropZone.Luck;
		}
		if (cArtstr.ArtMaxHP > tmpVal) {
			tmpVal = cArtstr.ArtMaxHP;
			tmpRet = tDropZone.MaxHP;
		}
		if (cArtstr.ArtMove > tmpVal) {
			tmpVal = cArtstr.ArtMove;
			tmpRet = tDropZone.Move;
		}
		// The type checks run after the stats and override them, with Mod checked last.
		if (cArtstr.ArtType == eArtefact.ActiveSkill) {
			tmpRet = tDropZone.SkillActive1;
		}
		if (cArtstr.ArtType == eArtefact.PassiveSkill) {
			tmpRet = tDropZone.SkillPassive1;
		}
		if (cArtstr.ArtType == eArtefact.Weapon) {
			tmpRet = tDropZone.AttackDamage;
		}
		if (cArtstr.ArtType == eArtefact.Mod) {
			tmpRet = tDropZone.Mod1;
		}
		return tmpRet;
	}
}
