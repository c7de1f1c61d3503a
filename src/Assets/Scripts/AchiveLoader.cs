/*
 * Loads the achievement table from a semicolon-separated text resource, keeps progress counters
 * for each location/weapon/skill combination, and grants achievements once all their thresholds
 * are met. All state lives on one lazily created instance reached through GI. LoadAchiveStaff must
 * run first: it rebuilds that instance when the language or save name changes, then reads stored
 * counters and the taken list from PlayerPrefs. SetCntValue writes every update to a per-save
 * store (AchiveSaves) and a per-run store (AchiveRuns). CheckAchives saves both stores, then tests
 * IDs 1000 and up against AchiveRuns and lower IDs against AchiveSaves.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public class AchiveLoader
{
	static AchiveLoader instance;
	/// <summary>
	/// Parsed achievement rows keyed by ID; LoadAchiveStaff treats a non-empty dictionary as
	/// already loaded.
	/// </summary>
	public Dictionary<int, AchiveString> AchiveStaff = new Dictionary<int, AchiveString>();
	/// <summary>
	/// IDs 1–999 from the table, in file order.
	/// </summary>
	public List<int> AchiveListWipe = new List<int>();
	/// <summary>
	/// IDs 1000–1999 from the table, in file order.
	/// </summary>
	public List<int> AchiveListRun = new List<int>();
	/// <summary>
	/// Language and save name this instance was built for; a mismatch makes LoadAchiveStaff start a
	/// fresh instance.
	/// </summary>
	string CurrLangType = string.Empty;
	string CurrSaveName = string.Empty;
	/// <summary>
	/// Per-save counters, stored under SaveName + "ACH" and checked for IDs below 1000.
	/// </summary>
	public tAchiveSaves AchiveSaves = new tAchiveSaves();
	/// <summary>
	/// Per-run counters, stored under SaveName + "ACR" and checked for IDs 1000 and up.
	/// </summary>
	public tAchiveSaves AchiveRuns = new tAchiveSaves();
	/// <summary>
	/// IDs already granted. Kept under a key built from GlobalSaveName, so every save slot shares
	/// them. Membership is tested and added through MyTools.
	/// </summary>
	public int[] TakenAchives = new int[1000];

	/// <summary>
	/// Limits which types the formatter may bind while reading saves. An unknown or disallowed type
	/// name raises SerializationException, and the loading methods catch it by resetting the data.
	/// </summary>
	sealed class SaveBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type cType = Type.GetType(typeName + ", " + assemblyName);
			if (cType == null || !IsAllowed(cType)) { throw new SerializationException("Type not allowed in save data: " + typeName); }
			return cType;
		}

		/// <summary>
		/// Arrays are judged by their element type and generics by their arguments, recursively. A
		/// generic must come from this game's assembly or System.Collections.Generic. Any other
		/// type passes only if it is primitive, an enum, a string, or declared in tAchiveSaves's
		/// assembly; e.g. int[][] passes through int.
		/// </summary>
		static bool IsAllowed(Type cType)
		{
			if (cType.IsArray) { return IsAllowed(cType.GetElementType()); }
			if (cType.IsGenericType)
			{
				if (cType.Assembly != typeof(tAchiveSaves).Assembly && cType.Namespace != "System.Collections.Generic") { return false; }
				foreach (Type cArg in cType.GetGenericArguments())
				{
					if (!IsAllowed(cArg)) { return false; }
				}
				return true;
			}
			return cType.IsPrimitive || cType.IsEnum || cType == typeof(string) || cType.Assembly == typeof(tAchiveSaves).Assembly;
		}
	}

	/// <summary>
	/// Created on first access; LoadAchiveStaff may replace it, so a reference held across loads
	/// can go stale.
	/// </summary>
	public static AchiveLoader GI {
		get {
			if (instance == null) { instance = new AchiveLoader(); }
			return instance;
		}
	}

	public static void LoadAchiveStaff()
	{
		// A changed language or save slot discards all in-memory rows and counters; Load below
		// refills them from the new slot.
		if (GI.CurrLangType != GV.vSave.LangType || GI.CurrSaveName != GV.SaveName) { instance = new AchiveLoader(); }
		GI.CurrLangType = GV.vSave.LangType;
		GI.CurrSaveName = GV.SaveName;
		// Same language and slot with rows already present: nothing more to do.
		if (GI.AchiveStaff.Count > 0) { return; }
		TextAsset bindata;
		// The SI game type reads its own table resource.
		if (GV.cGT == eGT.SI)
        {
			bindata = Resources.Load("Achivments_ssi") as TextAsset;
		}
		else
        {
			bindata = Resources.Load("Achivments") as TextAsset;
		}
		string data = bindata.text;
		// Rows are split on '\n' only, so a trailing '\r' stays in a row's last field.
		string[] rows = data.Split("\n"[0]);
		GI.AchiveStaff.Clear();
		string[] Cols = new string[] {};
		AchiveString TmpAchStr;
		for (int idx = 0; idx < rows.Length; idx++)
        {
			// Row 0, and any later row starting with "ID", becomes the header. Following rows are
			// read against the latest header, so the column layout may change partway through the
			// file.
			if (idx == 0 || rows[idx].IndexOf("ID") == 0)
            {
				Cols = rows[idx].Split(";"[0]);
			}
			else
			{
				// Empty rows are skipped, as are rows starting with ';' (empty first field) or
				// ','.
				if (rows[idx] != string.Empty && rows[idx].IndexOf(";") != 0 && rows[idx].IndexOf(",") != 0)
				{
					TmpAchStr = new AchiveString(rows[idx], Cols);
					// Dictionary.Add throws on a duplicate ID, which ends the load before Load and
					// LoadTaken run.
					GI.AchiveStaff.Add(TmpAchStr.AchID, TmpAchStr);
					// IDs below 1 or at 2000 and above stay in AchiveStaff but appear in neither
					// list.
					if (TmpAchStr.AchID >= 1 && TmpAchStr.AchID < 1000) { GI.AchiveListWipe.Add(TmpAchStr.AchID); }
					if (TmpAchStr.AchID >= 1000 && TmpAchStr.AchID < 2000) { GI.AchiveListRun.Add(TmpAchStr.AchID); }
				}
			}
		}
		// Stored counters are read only after the table, and only on a fresh instance.
		Load();
		LoadTaken();
	}

	public static void SaveTaken()
	{
		BinaryFormatter binFormatter = new BinaryFormatter();
		MemoryStream mStream = new MemoryStream();
		// The whole int[1000] is serialized and Base64-encoded into one PlayerPrefs string.
		binFormatter.Serialize(mStream, GI.TakenAchives);
		PlayerPrefs.SetString(GV.GlobalSaveName + "TAK22", Convert.ToBase64String(mStream.GetBuffer()));
		PlayerPrefs.Save();
	}

	public static void LoadTaken()
	{
		string cSaveString = PlayerPrefs.GetString(GV.GlobalSaveName + "TAK22");
		if (!string.IsNullOrEmpty(cSaveString))
		{
			BinaryFormatter binForm = new BinaryFormatter();
			binForm.Binder = new SaveBinder();
			MemoryStream memStream = new MemoryStream(Convert.FromBase64String(cSaveString));
			// A corrupt or rejected entry keeps the current array, or a new empty one, and
			// rewrites the key so the next load succeeds.
			try { GI.TakenAchives = (int[])binForm.Deserialize(memStream); } catch(Exception) { if (GI.TakenAchives == null) { GI.TakenAchives = new int[1000]; } SaveTaken(); }
		}
		else
        {
			if (GI.TakenAchives == null) { GI.TakenAchives = new int[1000]; }
			SaveTaken();
		}
	}

	public static AchiveString GetAchStrById(int AchID)
	{
		// An unknown ID gives null rather than throwing.
		if (!GI.AchiveStaff.TryGetValue(AchID, out AchiveString cAchiveString)) { return null; }
		return cAchiveString;
	}

	public static Sprite GetAchSprite(AchiveString TmpAchStr)
	{
		// Falls back to Sprites/spDefAch when the named sprite is not in Resources.
		Sprite TmpSprite = Resources.Load<Sprite>(string.Empty + TmpAchStr.AchSpriteName);
		if (TmpSprite != null) { return TmpSprite; }
		TmpSprite = Resources.Load<Sprite>("Sprites/spDefAch");
		return TmpSprite;
	}

	public static void CheckAchives()
    {
		// Counters are saved first; run achievements are then tested before save achievements.
		Save();
		CheckAchiveRuns();
		CheckAchiveSaves();
	}

	public static void CheckAchiveRuns()
    { 
		foreach (KeyValuePair<int, AchiveString> item in GI.AchiveStaff)
		{
			// IDs below 1000 are handled by CheckAchiveSaves.
			if (item.Key < 1000) { }
			else
			{
				if (!MyTools.ArrContains(GI.TakenAchives, item.Key))
				{
					bool IsOk = true;
					AchiveString TmpAchStr = item.Value;
					// Reads the stored AchiveRuns bucket for the achievement's
					// location/weapon/skill combination. Passing eAchCntType.none skips the doodad
					// override, so the per-doodad slot is read directly below.
					int[] arr = GetCntValuesRun(TmpAchStr.LocType, TmpAchStr.AchTypeWeapon, TmpAchStr.AchSkill, TmpAchStr.DoodID, eAchCntType.none);
					// Each field is a minimum: any threshold above its counter blocks the grant.
					if (TmpAchStr.ArtCnt > arr[(int)eAchCntType.ArtCnt]) { IsOk = false; }
					if (TmpAchStr.ArtPercentCnt > arr[(int)eAchCntType.ArtPercentCnt]) { IsOk = false; }
					if (TmpAchStr.BossCnt > arr[(int)eAchCntType.BossCnt]) { IsOk = false; }
					if (TmpAchStr.DestroyedCnt > arr[(int)eAchCntType.DestroyedCnt]) { IsOk = false; }
					if (TmpAchStr.DoodID != 0)
					{
						// Per-doodad counts sit at 30 + DoodID % 100; e.g. DoodID 1207 reads slot
						// 37.
						if (TmpAchStr.DoodCnt > arr[30 + TmpAchStr.DoodID % 100]) { IsOk = false; }
					}
					else
					{
						if (TmpAchStr.DoodCnt > arr[(int)eAchCntType.DoodCnt]) { IsOk = false; }
					}
					if (TmpAchStr.DoodcoinCnt > arr[(int)eAchCntType.DoodcoinCnt]) { IsOk = false; }
					if (TmpAchStr.LocCnt > arr[(int)eAchCntType.LocCnt]) { IsOk = false; }
					if (TmpAchStr.LostHpCnt > arr[(int)eAchCntType.LostHpCnt]) { IsOk = false; }
					if (TmpAchStr.MinibossCnt > arr[(int)eAchCntType.MinibossCnt]) { IsOk = false; }
					if (TmpAchStr.MinutsCnt > arr[(int)eAchCntType.MinutsCnt]) { IsOk = false; }
					if (TmpAchStr.MinutsAllCnt > arr[(int)eAchCntType.MinutsAll]) { IsOk = false; }
					if (TmpAchStr.MissionCnt > arr[(int)eAchCntType.MissionCnt]) { IsOk = false; }
					if (TmpAchStr.NarrativePercentCnt > arr[(int)eAchCntType.NarrativePercentCnt]) { IsOk = false; }
					if (TmpAchStr.QuizCnt > arr[(int)eAchCntType.QuizCnt]) { IsOk = false; }
					if (TmpAchStr.SecretsCnt > arr[(int)eAchCntType.SecretsCnt]) { IsOk = false; }
					if (TmpAchStr.RunsCnt > arr[(int)eAchCntType.RunsCnt]) { IsOk = false; }
					if (TmpAchStr.SaveName != SaveNames.none)
					{
						if (TmpAchStr.SaveName.ToString().ToLower().Replace(" ", string.Empty) == GV.UserName.ToString().ToLower().Replace(" ", string.Empty))
						{
							if (TmpAchStr.RunsCnt > arr[(int)eAchCntType.RunsCnt]) { IsOk = false; }
						}
					}
					if (IsOk)
					{
						// A grant records the ID, logs it, saves the taken list at once and shows
						// a six-second banner. A taken ID is skipped on later checks.
						MyTools.ArrAdd(GI.TakenAchives, item.Key);
						GV.cLogCtl.AddLog(eLogObjType.Achive, TmpAchStr.AchSpriteName, 1, 0, 0, string.Empty);
						SaveTaken();
						GV.cGuiCtl.DoInfo(TmpAchStr.AchName, GV.cPrefabCtl.GetSprite(TmpAchStr.AchSpriteName, string.Empty), GV.cPrefabCtl.InfoBgSprites[(int)eInfoBg.Artefact], GV.cPrefabCtl.InfoBgAudio[(int)eInfoBg.Artefact], 6f, true, LangLoader.GI.CheckAndReplace("Достижение открыто"));
					}
				}
			}
		}
	}

	public static void CheckAchiveSaves()
    {
		foreach (KeyValuePair<int, AchiveString> item in GI.AchiveStaff)
		{
			// IDs 1000 and above are handled by CheckAchiveRuns.
			if (item.Key >= 1000) { }
			else
			{
				if (!MyTools.ArrContains(GI.TakenAchives, item.Key))
				{
					bool IsOk = true;
					AchiveString TmpAchStr = item.Value;
					// Same tests as the run check, but against the per-save counters in
					// AchiveSaves.
					int[] arr = GetCntValues(TmpAchStr.LocType, TmpAchStr.AchTypeWeapon, TmpAchStr.AchSkill, TmpAchStr.DoodID, eAchCntType.none);
					if (TmpAchStr.ArtCnt > arr[(int)eAchCntType.ArtCnt]) { IsOk = false; }
					if (TmpAchStr.ArtPercentCnt > arr[(int)eAchCntType.ArtPercentCnt]) { IsOk = false; }
					if (TmpAchStr.BossCnt > arr[(int)eAchCntType.BossCnt]) { IsOk = false; }
					if (TmpAchStr.DestroyedCnt > arr[(int)eAchCntType.DestroyedCnt]) { IsOk = false; }
					if (TmpAchStr.DoodID != 0)
                    {
						if (TmpAchStr.DoodCnt > arr[30 + TmpAchStr.DoodID % 100]) { IsOk = false; }
					}
					else
                    {
						if (TmpAchStr.DoodCnt > arr[(int)eAchCntType.DoodCnt]) { IsOk = false; }
					}
					if (TmpAchStr.DoodcoinCnt > arr[(int)eAchCntType.DoodcoinCnt]) { IsOk = false; }
					if (TmpAchStr.LocCnt > arr[(int)eAchCntType.LocCnt]) { IsOk = false; }
					if (TmpAchStr.LostHpCnt > arr[(int)eAchCntType.LostHpCnt]) { IsOk = false; }
					if (TmpAchStr.MinibossCnt > arr[(int)eAchCntType.MinibossCnt]) { IsOk = false; }
					if (TmpAchStr.MinutsCnt > arr[(int)eAchCntType.MinutsCnt]) { IsOk = false; }
					if (TmpAchStr.MinutsAllCnt > arr[(int)eAchCntType.MinutsAll]) { IsOk = false; }
					if (TmpAchStr.MissionCnt > arr[(int)eAchCntType.MissionCnt]) { IsOk = false; }
					if (TmpAchStr.NarrativePercentCnt > arr[(int)eAchCntType.NarrativePercentCnt]) { IsOk = false; }
					if (TmpAchStr.QuizCnt > arr[(int)eAchCntType.QuizCnt]) { IsOk = false; }
					if (TmpAchStr.SecretsCnt > arr[(int)eAchCntType.SecretsCnt]) { IsOk = false; }
					// Here RunsCnt is required only when the row's SaveName matches GV.UserName,
					// compared lower-cased with spaces removed; e.g. "Ab Cd" matches "abcd".
					if (TmpAchStr.SaveName != SaveNames.none)
					{
						if (TmpAchStr.SaveName.ToString().ToLower().Replace(" ", string.Empty) == GV.UserName.ToString().ToLower().Replace(" ", string.Empty))
						{
							if (TmpAchStr.RunsCnt > arr[(int)eAchCntType.RunsCnt]) { IsOk = false; }
						}
					}
					if (IsOk)
					{
						MyTools.ArrAdd(GI.TakenAchives, item.Key);
						GV.cLogCtl.AddLog(eLogObjType.Achive, TmpAchStr.AchSpriteName, 1, 0, 0, string.Empty);
						SaveTaken();
						GV.cGuiCtl.DoInfo(TmpAchStr.AchName, GV.cPrefabCtl.GetSprite(TmpAchStr.AchSpriteName, string.Empty), GV.cPrefabCtl.InfoBgSprites[(int)eInfoBg.Artefact], GV.cPrefabCtl.InfoBgAudio[(int)eInfoBg.Artefact], 6f, true, LangLoader.GI.CheckAndReplace("Достижение открыто"));
					}
				}
			}
		}
	}

	public static int[] GetCntValues(eLocType cLocType, eWeapon cWeapon, eSkill cSkill, int cDoodID, eAchCntType AchCntType)
    {
		// The 9999-slot table is created on demand, and each bucket starts as a zeroed int[130] on
		// first touch, so reads never see null.
		if (GI.AchiveSaves.CalcStats == null) { GI.AchiveSaves.CalcStats = new int[9999][]; }
		int idx = CreateIdx(cLocType, cWeapon, cSkill);
		int[] Items = GI.AchiveSaves.CalcStats[idx];
		if (Items == null)
		{
			GI.AchiveSaves.CalcStats[idx] = new int[130];
			Items = GI.AchiveSaves.CalcStats[idx];
		}
		// For a DoodCnt request with a doodad ID, a copy is returned with its DoodCnt slot
		// replaced by that doodad's slot, leaving the stored bucket unchanged. Every other call
		// returns the stored array itself, so writing into it changes the counters.
		if (cDoodID != 0 && AchCntType == eAchCntType.DoodCnt && GI.AchiveSaves.CalcStats[idx].Length > (30 + cDoodID % 100)) { Items = (int[])Items.Clone(); Items[(int)AchCntType] = GI.AchiveSaves.CalcStats[idx][30 + cDoodID % 100]; }
		return Items;
	}

	public static int[] GetCntValuesRun(eLocType cLocType, eWeapon cWeapon, eSkill cSkill, int cDoodID, eAchCntType AchCntType)
	{
		// Run-store twin of GetCntValues, following the same rules.
		if (GI.AchiveRuns.CalcStats == null) { GI.AchiveRuns.CalcStats = new int[9999][]; }
		int idx = CreateIdx(cLocType, cWeapon, cSkill);
		int[] Items = GI.AchiveRuns.CalcStats[idx];
		if (Items == null)
		{
			GI.AchiveRuns.CalcStats[idx] = new int[130];
			Items = GI.AchiveRuns.CalcStats[idx];
		}
		if (cDoodID != 0 && AchCntType == eAchCntType.DoodCnt && GI.AchiveRuns.CalcStats[idx].Length > (30 + cDoodID % 100)) { Items = (int[])Items.Clone(); Items[(int)AchCntType] = GI.AchiveRuns.CalcStats[idx][30 + cDoodID % 100]; }
		return Items;
	}

	public static int GetCntValue(eLocType cLocType, eWeapon cWeapon, eSkill cSkill, int cDoodID, eAchCntType AchCntType)
    {
		// Single-counter read; with a doodad ID and DoodCnt it yields that doodad's count.
		return GetCntValues(cLocType, cWeapon, cSkill, cDoodID, AchCntType)[(int)AchCntType];
	}

	public static int GetCntValueRun(eLocType cLocType, eWeapon cWeapon, eSkill cSkill, int cDoodID, eAchCntType AchCntType)
	{
		return GetCntValuesRun(cLocType, cWeapon, cSkill, cDoodID, AchCntType)[(int)AchCntType];
	}

	private static int CreateIdx(eLocType cLocType, eWeapon cWeapon, eSkill cSkill)
    {
		// Index is location × 1000 + skill × 10 + weapon; e.g. location 2, skill 3, weapon 4 gives
		// 2034. Slots stay distinct only while weapon is below 10 and skill below 100, and
		// location must stay below 10 to fit the 9999 slots.
		return ((int)cLocType * 1000) + ((int)cSkill * 10) + (int)cWeapon;
	}

	public static void SetCntValue(eLocType cLocType, eWeapon cWeapon, eSkill cSkill, int cDoodID, eAchCntType AchCntType, int cVal, bool NeedOne = false)
	{
		// Three-character flag showing which dimensions are set, in the order location, weapon,
		// skill; e.g. location and skill set gives "101".
		string UpdStatus = string.Empty;
		UpdStatus += (cLocType == eLocType.None ? "0" : "1");
		UpdStatus += (cWeapon == eWeapon.None ? "0" : "1");
		UpdStatus += (cSkill == eSkill.None ? "0" : "1");
		if (GI.AchiveSaves.CalcStats == null) { GI.AchiveSaves.CalcStats = new int[9999][]; }
		if (GI.AchiveRuns.CalcStats == null) { GI.AchiveRuns.CalcStats = new int[9999][]; }
		int idx = CreateIdx(cLocType, cWeapon, cSkill);
		int[] AchiveItems = GI.AchiveSaves.CalcStats[idx];
		int[] RunItems = GI.AchiveRuns.CalcStats[idx];
		if (AchiveItems == null)
        {
			GI.AchiveSaves.CalcStats[idx] = new int[130];
			AchiveItems = GI.AchiveSaves.CalcStats[idx];
		}
		if (RunItems == null)
        {
			GI.AchiveRuns.CalcStats[idx] = new int[130];
			RunItems = GI.AchiveRuns.CalcStats[idx];
		}
		int TypeIdx = (int)AchCntType;
		// Every update goes to both the save store and the run store.
		AchiveItems[TypeIdx] += cVal;
		RunItems[TypeIdx] += cVal;
		if (cDoodID != 0 && AchCntType == eAchCntType.DoodCnt)
        {
			// The doodad slot comes from the last two decimal digits of cDoodID, matching the %
			// 100 used on read: 1207 gives 7, so slot 37.
			int DoodIdx = int.Parse(cDoodID.ToString().Substring(cDoodID.ToString().Length - 2, 2));
			AchiveItems[30 + DoodIdx] += cVal;
			RunItems[30 + DoodIdx] += cVal;
		}
		if (AchCntType == eAchCntType.ArtCnt)
        {
			// The percent is recomputed from the running count over all artefacts, or over the
			// location's own total when a location is given; e.g. 7 of 20 gives 35. A total of
			// zero leaves the percent untouched.
			int CntAllArt = GV.CountAllArtefact;
			if (cLocType != eLocType.None) { CntAllArt = GV.aCountArtefacts[(int)cLocType - 1]; }
			if (CntAllArt != 0)
			{
				AchiveItems[(int)eAchCntType.ArtPercentCnt] = AchiveItems[TypeIdx] * 100 / CntAllArt;
				RunItems[(int)eAchCntType.ArtPercentCnt] = RunItems[TypeIdx] * 100 / CntAllArt;
			}
		}
		if (AchCntType == eAchCntType.NarrativeCnt)
        {
			// The narrative percent divides by the mentor artefact count plus the mentor mission
			// count.
			int CntAllMis = MissionLoader.GI.MentorGlobalArtStaff.Count + MissionLoader.GI.MentorGlobalMissionStaff.Count;
			AchiveItems[(int)eAchCntType.NarrativePercentCnt] = AchiveItems[TypeIdx] * 100 / CntAllMis;
			RunItems[(int)eAchCntType.NarrativePercentCnt] = RunItems[TypeIdx] * 100 / CntAllMis;
		}
		if (AchCntType == eAchCntType.MinutsCnt)
        {
			// MinutsCnt keeps the latest value rather than a sum, overwriting the add above, while
			// MinutsAll accumulates. E.g. stored 10 and cVal 3 leave MinutsCnt at 3 and raise
			// MinutsAll by 3.
			AchiveItems[(int)eAchCntType.MinutsCnt] = cVal;
			AchiveItems[(int)eAchCntType.MinutsAll] += cVal;
			RunItems[(int)eAchCntType.MinutsCnt] = cVal;
			RunItems[(int)eAchCntType.MinutsAll] += cVal;
		}
		GI.AchiveSaves.CalcStats[idx] = AchiveItems;
		GI.AchiveRuns.CalcStats[idx] = RunItems;
		// Fan-out calls pass NeedOne, so each updates only its own bucket and recurses no further.
		if (NeedOne) { return; }
		// The same increment reaches every less specific combination: the all-None total, each set
		// dimension alone, and each set pair, skipping the call's own combination. With all three
		// set, eight buckets change; with only a location set, two.
		if (UpdStatus != "000")
		{
			SetCntValue(eLocType.None, eWeapon.None, eSkill.None, cDoodID, AchCntType, cVal, true);
		}
		if (UpdStatus != "100" && cLocType != eLocType.None)
		{
			SetCntValue(cLocType, eWeapon.None, eSkill.None, cDoodID, AchCntType, cVal, true);
		}
		if (UpdStatus != "010" && cWeapon != eWeapon.None)
		{
			SetCntValue(eLocType.None, cWeapon, eSkill.None, cDoodID, AchCntType, cVal, true);
		}
		if (UpdStatus != "001" && cSkill != eSkill.None)
		{
			SetCntValue(eLocType.None, eWeapon.None, cSkill, cDoodID, AchCntType, cVal, true);
		}
		if (UpdStatus != "110" && cLocType != eLocType.None && cWeapon != eWeapon.None)
		{
			SetCntValue(cLocType, cWeapon, eSkill.None, cDoodID, AchCntType, cVal, true);
		}
		if (UpdStatus != "101" && cLocType != eLocType.None && cSkill != eSkill.None)
		{
			SetCntValue(cLocType, eWeapon.None, cSkill, cDoodID, AchCntType, cVal, true);
		}
		if (UpdStatus != "011" && cWeapon != eWeapon.None && cSkill != eSkill.None)
		{
			SetCntValue(eLocType.None, cWeapon, cSkill, cDoodID, AchCntType, cVal, true);
		}
	}

	public static void Wipe()
    {
		// Resets only the per-save store and does not save. The minimum counts are rerolled: 8–19
		// for mini-bosses and 4–9 for quizzes, because integer Random.Range excludes its upper
		// bound.
		GI.AchiveSaves.CalcStats = new int[9999][];
		GI.AchiveSaves.MaxMiniBoss = new int[10];
		for (int i = 0; i < GI.AchiveSaves.MaxMiniBoss.Length; i++) { GI.AchiveSaves.MaxMiniBoss[i] = UnityEngine.Random.Range(8, 20); }
		GI.AchiveSaves.MaxQuiz = new int[10];
		for (int i = 0; i < GI.AchiveSaves.MaxQuiz.Length; i++) { GI.AchiveSaves.MaxQuiz[i] = UnityEngine.Random.Range(4, 10); }
	}

	public static void WipeRuns()
    {
		// Run counters start empty, and both stores are written back at once.
		GI.AchiveRuns = new tAchiveSaves();
		GI.AchiveRuns.CalcStats = new int[9999][];
		Save();
	}

	public static void Save()
    {
		BinaryFormatter binFormatter = new BinaryFormatter();        
		MemoryStream mStream = new MemoryStream();
		binFormatter.Serialize(mStream, GI.AchiveSaves);
		// Keys include SaveName, so each save slot has its own stores, unlike the taken list.
		PlayerPrefs.SetString(GV.SaveName + "ACH", Convert.ToBase64String(mStream.GetBuffer()));
		PlayerPrefs.Save();
		mStream = new MemoryStream();
		binFormatter.Serialize(mStream, GI.AchiveRuns);
		PlayerPrefs.SetString(GV.SaveName + "ACR", Convert.ToBase64String(mStream.GetBuffer()));
		PlayerPrefs.Save();
	}

	public static void Load()
    {
		string cSaveString = PlayerPrefs.GetString(GV.SaveName + "ACH");
		if (!string.IsNullOrEmpty(cSaveString))
		{
			BinaryFormatter binForm = new BinaryFormatter();
			binForm.Binder = new SaveBinder();
			MemoryStream memStream = new MemoryStream(Convert.FromBase64String(cSaveString));
			// Data that fails to deserialize, or that SaveBinder rejects, is replaced by a fresh
			// wipe and saved.
			try { GI.AchiveSaves = (tAchiveSaves)binForm.Deserialize(memStream); } catch { Wipe(); Save(); }
		}
		else
        {
			Wipe();
			Save();
		}
		// The run store loads second; WipeRuns also rewrites the save store.
		cSaveString = PlayerPrefs.GetString(GV.SaveName + "ACR");
		if (!string.IsNullOrEmpty(cSaveString))
		{
			BinaryFormatter binForm = new BinaryFormatter();
			binForm.Binder = new SaveBinder();
			MemoryStream memStream = new MemoryStream(Convert.FromBase64String(cSaveString));
			try { GI.AchiveRuns = (tAchiveSaves)binForm.Deserialize(memStream); } catch { WipeRuns(); }
		}
		else
		{
			WipeRuns();
		}
	}
}
