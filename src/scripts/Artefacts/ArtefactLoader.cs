/*
 * Holds the artefact catalogue as a lazily created singleton. LoadArtefactStaff parses a
 * semicolon-separated text resource into ArtefactString records keyed by ID, sorts each ID into
 * per-world bucket lists, and caches every sprite under Sprites/. The per-world lists have ten
 * slots, and the current world is read from GV.vSave.InWorld minus one. The draw methods copy a
 * pool into a deck, shuffle it and pop from its end, refilling the deck when it is empty, so
 * LoadArtefactStaff must run before them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArtefactLoader
{
	private static ArtefactLoader instance;
	public Sprite[] arrSprites;
	/// <summary>
	/// Every parsed record, keyed by ArtID; Dictionary.Add at load throws if the resource repeats
	/// an ID.
	/// </summary>
	public Dictionary<int,ArtefactString> ArtefactStaff = new Dictionary<int, ArtefactString>();
	/// <summary>
	/// Each List&lt;List&lt;int&gt;&gt; field here gets ten inner lists in LoadArtefactStaff, one
	/// per world, with world N at index N-1.
	/// </summary>
	public List<List<int>> ThingsStaff = new List<List<int>>();
	public List<List<int>> ActiveSkillStaff = new List<List<int>>();
	public List<List<int>> PassiveSkillStaff = new List<List<int>>();
	public List<List<int>> WeaponStaff = new List<List<int>>();
	public List<List<int>> ModStaff = new List<List<int>>();
	public List<List<int>> SimpleStaff = new List<List<int>>();
	public List<List<int>> RareStaff = new List<List<int>>();
	public List<List<int>> RandomArtsStaff = new List<List<int>>();
	/// <summary>
	/// RandomArts and RandomThings are the decks that draws consume; RandomArtsStaff and
	/// ThingsStaff are the full pools they are refilled from.
	/// </summary>
	public List<List<int>> RandomArts = new List<List<int>>();
	public List<List<int>> RandomThings = new List<List<int>>();
	public List<List<int>> ThingsOrder = new List<List<int>>();
	public List<ArtefactString> NamesStaff = new List<ArtefactString>();
	/// <summary>
	/// Language and save name of the loaded data; a change to either makes LoadArtefactStaff
	/// discard the instance and reload.
	/// </summary>
	string CurrLangType = string.Empty;
	string CurrSaveName = string.Empty;
	public static  ArtefactLoader GI
	{
		get {
			if (instance == null) {
				instance = new ArtefactLoader ();
			}
			return instance;
		}
	}
	public void InitRandomArts()
	{
		// Copies the pool so that popping from the deck never empties the pool itself.
		RandomArts[GV.vSave.InWorld-1] = new List<int>( RandomArtsStaff[GV.vSave.InWorld-1]);
		MyTools.reshuffle(RandomArts[GV.vSave.InWorld-1]);
	}
	public int GetNextFromArtRandom()
	{
		// World 6 returns this fixed ID instead of drawing from a deck.
		if (GV.vSave.CurrWorld == 6) {
			return 6122;
		}
		var tmpList =  RandomArts[GV.vSave.InWorld-1];
		if (tmpList.Count == 0) {
			InitRandomArts ();
			tmpList =  RandomArts[GV.vSave.InWorld-1];
		}
		// Taking from the end keeps RemoveAt cheap; each ID comes up once per deck before the
		// refill reshuffles.
		int tmpID = tmpList[tmpList.Count-1];
		tmpList.RemoveAt(tmpList.Count-1);
		return tmpID;
	}
	public void InitRandomThings()
	{
		RandomThings[GV.vSave.InWorld-1] = new List<int>( ThingsStaff[GV.vSave.InWorld-1]);
		// Drops IDs already in GV.vSave.TakenNarrativ; the i-- keeps the index on the element that
		// slid into the removed slot.
		for (int i = 0; i < RandomThings[GV.vSave.InWorld-1].Count; i++) {
			if (MyTools.ArrContains (GV.vSave.TakenNarrativ, RandomThings[GV.vSave.InWorld-1][i])) {
				RandomThings[GV.vSave.InWorld-1].RemoveAt(i);
				i--;
			}
		}
		MyTools.reshuffle(RandomThings[GV.vSave.InWorld-1]);
	}
	public int GetNextFromThingsRandom()
	{
		var tmpList =  RandomThings[GV.vSave.InWorld-1];
		if (tmpList.Count == 0) {
			InitRandomThings ();
			tmpList =  RandomThings[GV.vSave.InWorld-1];
		}
		// All things may already be taken, so an empty refilled deck gives 0, which GetArt returns
		// null for unless 0 is a catalogue key.
		if (tmpList.Count == 0) {
			return 0;
		}
		int tmpID = tmpList[tmpList.Count-1];
		tmpList.RemoveAt(tmpList.Count-1);
		return tmpID;
	}
	public static void LoadArtefactStaff()
	{
		if (GI.CurrLangType != GV.vSave.LangType || GI.CurrSaveName != GV.SaveName) {
			// After this, the GI calls below see the fresh, empty instance, so the data is parsed
			// again for the new language or save.
			instance = new ArtefactLoader ();
		}
		GI.CurrLangType = GV.vSave.LangType;
		GI.CurrSaveName = GV.SaveName;
		// Already loaded for this language and save, so nothing is parsed twice.
		if (GI.ArtefactStaff.Count > 0) {
			return;
		}
		for(int i=0;i<10;i++){
			GI.ThingsStaff.Add(new List<int>());
			GI.ActiveSkillStaff.Add(new List<int>());
			GI.PassiveSkillStaff.Add(new List<int>());
			GI.WeaponStaff.Add(new List<int>());
			GI.ModStaff.Add(new List<int>());
			GI.SimpleStaff.Add(new List<int>());
			GI.RareStaff.Add(new List<int>());
			GI.RandomArtsStaff.Add(new List<int>());
			GI.RandomArts.Add(new List<int>());
			GI.RandomThings.Add(new List<int>());
			GI.ThingsOrder.Add(new List<int>());
		}
		TextAsset bindata;
		// The SI game type reads its own resource; both are parsed the same way.
		if (GV.cGT == eGT.SI) {
			bindata = Resources.Load("Artefacts_ssi") as TextAsset;
		} else {
		bindata = Resources.Load("Artefacts") as TextAsset;
		}
		string data = bindata.text;

		string[] lines = data.Split("\n"[0]);

		GI.ArtefactStaff.Clear();
		string[] cCols = new string[] {};
		for(int i=0;i<lines.Length;i++){
			if (i == 0) {
				// The first line is the header; its column names are passed to every
				// ArtefactString so that fields are read by column.
				cCols = lines [i].Split (";" [0]);
			} else if (lines [i] != string.Empty) {
				// Lines starting with ';' or ',' are skipped, as are empty ones.
				if (lines [i].IndexOf (";") != 0) {
					if (lines [i].IndexOf (",") != 0) {
						ArtefactString tmpStr = new ArtefactString (lines [i], cCols);
						GI.ArtefactStaff.Add (tmpStr.ArtID, tmpStr);
						// The world bucket is the ID's first decimal digit: ID 2345 gives idx 2
						// and goes to index 1, while ID 7 gives idx 7.
						int idx =int.Parse( tmpStr.ArtID.ToString().Substring (0,1));
						GI.ThingsOrder[idx-1].Add(tmpStr.ArtID);

						// Things with IDs 1 to 999 are shared and go into the thing pools of all
						// ten worlds.
						if (tmpStr.ArtID >= 1 && tmpStr.ArtID < 1000) {
							if (tmpStr.ArtType == eArtefact.Thing) {
								for(int j=0;j<10;j++){
									GI.ThingsStaff[j].Add(tmpStr.ArtID);
								}
							}
						}
						if (tmpStr.ArtID >= 1000 && tmpStr.ArtID < 10000) {
							if (tmpStr.ArtType == eArtefact.Thing) {
								GI.ThingsStaff[idx-1].Add(tmpStr.ArtID);
							}
							if (tmpStr.ArtType == eArtefact.ActiveSkill) {
								GI.ActiveSkillStaff[idx-1].Add(tmpStr.ArtID);
							}
							if (tmpStr.ArtType == (eArtefact.PassiveSkill)) {
								GI.PassiveSkillStaff[idx-1].Add(tmpStr.ArtID);
							}
							if (tmpStr.ArtType == eArtefact.Weapon) {
								GI.WeaponStaff[idx-1].Add(tmpStr.ArtID);
							}
							if (tmpStr.ArtType == eArtefact.Mod) {
								GI.ModStaff[idx-1].Add(tmpStr.ArtID);
							}
							if (tmpStr.ArtType == eArtefact.Simple) {
								GI.SimpleStaff[idx-1].Add(tmpStr.ArtID);
							}
							if (tmpStr.ArtType == eArtefact.Rare) {
								GI.RareStaff[idx-1].Add(tmpStr.ArtID);
							}
							// The random artefact pool takes every type in 1000..9999 except Rare
							// and Thing.
							if (tmpStr.ArtType != eArtefact.Rare && tmpStr.ArtType != eArtefact.Thing) {
								GI.RandomArtsStaff[idx-1].Add(tmpStr.ArtID);
							}
						}
						// IDs 7000 to 79999 of any type are also kept in NamesStaff.
						if (tmpStr.ArtID >= 7000 && tmpStr.ArtID < 80000) {
							GI.NamesStaff.Add(tmpStr);
						}
					}
				}
			}
		}
		// Sprites are cached once here; ArtefactMngr.GetArtSprite searches this array by name.
		object[] ObArr = Resources.LoadAll ("Sprites/", typeof(Sprite) );
		int cnt = ObArr.Length;
		GI.arrSprites = new Sprite[cnt];
		for (int j = 0; j < cnt; j++) {
			GI.arrSprites [j] = ObArr [j] as Sprite;
		}
	}
	public static void DebugOutputGrid()
	{
		// Logs one pipe-separated line per catalogue entry; tmpS is reset at the top of each
		// iteration.
		string tmpS = string.Empty;
		foreach (var pair in GI.ArtefactStaff) {
			tmpS = pair.Key+"|";
			tmpS = tmpS + pair.Value.ArtID+"|";
			tmpS = tmpS + pair.Value.ArtName+"|";
			tmpS = tmpS + pair.Value.ArtDesc+"|";
			tmpS = tmpS + pair.Value.ArtSound+"|";
			tmpS = tmpS + pair.Value.ArtSprite+"|";
			tmpS = tmpS + pair.Value.ArtType+"|";
			tmpS = tmpS + pair.Value.ArtTypeMod+"|";
			tmpS = tmpS + pair.Value.ArtDmg+"|";
			tmpS = tmpS + pair.Value.ArtShadowColor+"|";
			tmpS = tmpS + pair.Value.ArtTypeWeapon+"|";
			tmpS = tmpS + pair.Value.ArtSkill+"|";
			tmpS = tmpS + pair.Value.ArtActiveSkillDmg+"|";
			tmpS = tmpS + pair.Value.ArtActiveSkillMana+"|";
			tmpS = tmpS + pair.Value.ArtCountSlots+"|";
			tmpS = tmpS + pair.Value.ArtAttackDamage+"|";
			tmpS = tmpS + pair.Value.ArtMove+"|";
			tmpS = tmpS + pair.Value.ArtKnowledge+"|";
			tmpS = tmpS + pair.Value.ArtAttackRange+"|";
			tmpS = tmpS + pair.Value.ArtMaxHP+"|";
			tmpS = tmpS + pair.Value.ArtLuck+"|";
			tmpS = tmpS + pair.Value.ArtHP_up+"|";
			tmpS = tmpS + pair.Value.ArtAdd_coin+"|";
			tmpS = tmpS + pair.Value.ArtAdd_key+"|";
			tmpS = tmpS + pair.Value.ArtAdd_MP+"|";
			tmpS+="\n";
			Debug.Log(tmpS);
		}

	}
}
