/*
 * Keeps shared game state in one static class: scene controller references, the hero, input
 * values, save data, colours and scene names. Save and load use BinaryFormatter and store the
 * result as Base64 strings in PlayerPrefs, under keys built from the game name, build number, user
 * and difficulty. Load calls LoadGlobal first, then reads the world save, fills in any arrays it
 * lacks, and runs the static loaders before the mission and mentor controllers load. cMissionsCtl
 * and cMentorCtl must be assigned before Save or Load runs. Ends with a serializable id/count
 * record and a MonoBehaviour that compares by gID.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


public static class GV {
	#region Controll Classes
    public static WorldsCtl cWorldsCtl;
	public static Dungeon cDungeon;
	public static MissionsCtl cMissionsCtl;
	public static MentorCtl cMentorCtl;
    public static GuiCtl cGuiCtl;
    public static DialogueCtl cDialogueCtl;
    public static ArtefactMngr cArtefactMngr;
    public static GuiInvCtl cGuiInvCtl;
	public static PrefabCtl cPrefabCtl;
	public static MyMoveFromTo cMyMoveFromTo;
	public static DoodlesMngr cDoodlesMngr;
	public static LogCtl cLogCtl;
	public static ControlCaptionCTL cControlCaptionCTL;
	public static AllControllers cAllControllers;
	public static SoundsCtl cSoundsCtl;
	#endregion Controll Classes
	#region Objects in Game
	public static HeroCtl MyHero;
	public static WeaponCtl MyHeroWeapon;
	public static Draggable SelectedItem;
	#endregion Objects in Game
	#region Game Vars
	public static bool isShuttingDown = false;
	public static bool isLoad = false;
	/// <summary>
	/// Load replaces this object with the deserialized one or a fresh one, so other code should
	/// read it through GV rather than keep its own reference.
	/// </summary>
	public static Save_c vSave = new Save_c();
	public static Save_global_c vSaveGlobal = new Save_global_c();
	/// <summary>
	/// Both storage keys contain this number, so changing it changes the keys and data stored under
	/// the old keys is no longer read.
	/// </summary>
	private static int BuildVertion = 194;
	public static string UserName = "FirstUser";
	public static tGameType GameType = tGameType.easy;
	#region Constants
	public static string cGameName = "ZeldaType";
	public static eGT cGT = eGT.ZT;
	public static string cStartScene = "SceneStart_01";
	public static string cSceneWorlds = "SceneWorlds";
	public static string cSceneWorldsSSI = "SceneWorldsSSI";
	public static string cRunScene = "SceneRun";
	public static string cRunSceneSSI = "SceneRunSSI";
	#endregion Constants
	#region Game Vars
	public static float VelocyMoveX = 0.0f;
	public static float VelocyMoveY = 0.0f;
	public static float FixShoot = 0.0f;
	public static float VelocyShootX = 0.0f;
	public static float VelocyShootY = 0.0f;
	public static Vector3 VectorAIM = Vector3.zero;
	public static bool bShoot = false;
	public static bool bFromRun = false;
	public static int iUseFarad = 0;
	public static int iCntSounds = 0;
	public static string[] LangTypes = new string[] { "EN", "RU", "ES", "FR", "ZH_CN" };
	#endregion Game Vars
	#region Status Vars
	public static tStatus GameStatus = tStatus.SceneWorlds;
	/// <summary>
	/// The initial key uses UserName and cGT, e.g. "ZeldaType_194_UFirstUserZT_Geasy";
	/// RebuildSaveName later builds it without cGT.
	/// </summary>
	public static string SaveName = (cGameName + "_" + BuildVertion.ToString() + "_U" + UserName + cGT.ToString() + "_G" + GameType.ToString());
	/// <summary>
	/// Evaluates to "ZeldaTypeZT_194"; it holds no user or difficulty, so one global record is
	/// shared across users.
	/// </summary>
	public static string GlobalSaveName = (cGameName + cGT.ToString() + "_" + BuildVertion.ToString());
	public static bool isTransition = false;
	#endregion Status Vars	
	#endregion Game Vars
	#region Mission attribute
	public static List<int> aCountArtefacts = new List<int>();//Количество артефактов доступное при поиске
	public static int CountAllArtefact = 0;//Всего доступное количество артефактов
	#endregion Mission attribute
	#region Colors
	public static Color colAccess = Color.green;
	public static Color colAccessDenied = Color.red;
	public static Color colSelect = new Color(1.0f,215.0f/255.0f,0.0f);
	public static Color colSelectEquip = Color.green;
	public static Color colBrown = new Color(115.0f/255.0f, 29.0f/255.0f, 29.0f/255.0f);
	public static Color colLogArtefact = new Color(0.0f, 1.0f, 0.0f); //green
	public static Color colLogThing = new Color(120.0f/255.0f, 120.0f/255.0f, 120.0f/255.0f); // gray
	public static Color colLogMission = new Color(0.0f, 181.0f/255.0f, 1.0f); //cyan
	public static Color colLogAchive = new Color(1.0f,1.0f,0.0f); //yellow		
	public static Color colAlarmBlue = new Color(0.0f, 1.0f, 1.0f, 71.0f / 255.0f);
	public static Color colAlarmRed = new Color(1.0f, 0.0f, 0.0f, 71.0f / 255.0f);
	public static Color colAlarmGreen = new Color(0.0f, 1.0f, 1.0f / 255.0f, 71.0f / 255.0f);
	#endregion Colors
	#region Save & Load & Params
	#region RebuildSaveName
	public static void RebuildSaveName() {
		// Spaces in the name become underscores, so "Player One" on easy gives
		// "ZeldaType_194_UPlayer_One_Geasy". vSaveGlobal.LastName must be set first, as LoadGlobal
		// does.
		SaveName = cGameName + "_" + BuildVertion.ToString() + "_U" + vSaveGlobal.LastName.Replace(" ", "_") + "_G" + GameType.ToString();
	}//End
	#endregion RebuildSaveName
	#region Save_worlds
	public static void Save_worlds() {
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, vSave);
		// GetBuffer returns the stream's whole internal buffer, which can be longer than the
		// written Length, and those extra bytes are encoded too. The "O" suffix is part of the key
		// and must match in Load.
		PlayerPrefs.SetString(SaveName + "O", System.Convert.ToBase64String(ms.GetBuffer()));
		PlayerPrefs.Save();
	}//End
	#endregion Save_worlds
	#region Save
	/// <summary>
	/// The global record is written first, then the world data, then the mission and mentor
	/// controllers, which must be non-null. The hero saves only when one exists.
	/// </summary>
	public static void Save() {
		SaveGlobal();
		Save_worlds();
		cMissionsCtl.Save();
		cMentorCtl.Save();
		if (MyHero != null) { MyHero.Save(); }
	}//End
	#endregion Save
	#region SaveGlobal
	public static void SaveGlobal() {
		BinaryFormatter bf = new BinaryFormatter();
		var ms = new MemoryStream();				
		// DateTime.Today has a zero time, so "HH" and "mm" are always "00". Parsing drops those
		// leading zeros, leaving ddMMyyyy as an integer of at most eight digits, which fits in
		// Int32.
		vSaveGlobal.SaveTime = Int32.Parse(DateTime.Today.ToString("HHmmddMMyyyy"));
		bf.Serialize(ms, vSaveGlobal);
		PlayerPrefs.SetString(GlobalSaveName + "O", System.Convert.ToBase64String(ms.GetBuffer()));
		PlayerPrefs.Save();
	}//End       
	#endregion SaveGlobal
	#region Load
	public static void LoadGlobal() {		
		//Global
		string data_1 = PlayerPrefs.GetString(GlobalSaveName + "O");
		// When a global record is stored, it replaces vSaveGlobal completely.
		if (!String.IsNullOrEmpty(data_1)) {
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(data_1));
			vSaveGlobal = (Save_global_c)bf.Deserialize(ms);
		}
		else {
			// With nothing stored, a fresh record with 100 name slots and an empty LastName is
			// created and written at once, so the next call finds it.
			vSaveGlobal = new Save_global_c(); //Create Global
			vSaveGlobal.Names = new string[100];
			vSaveGlobal.LastName = string.Empty;
			SaveGlobal();
		}			
		// UserName follows the last stored name, so it is empty for a brand-new global record.
		UserName = vSaveGlobal.LastName;
	}//End
	public static void Load() {
		LoadGlobal();
		//World
		string data = PlayerPrefs.GetString(SaveName + "O");
		// The world key depends on SaveName, so RebuildSaveName must have run for the intended
		// user before this read.
		if (!String.IsNullOrEmpty(data)) {
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(data));
			vSave = (Save_c)bf.Deserialize(ms);
		}
		else {
			vSave = new Save_c();
		}
		//Для новичков
		if (vSave.aCollectedArtefacts == null) { vSave.aCollectedArtefacts = new int[10][] { new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100] }; }
		if (vSave.aShowedArtefacts == null) { vSave.aShowedArtefacts = new int[10][] { new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100], new int[100] }; }
		if (vSave.TakenNarrativ == null) { vSave.TakenNarrativ = new int[1000]; }
		if (vSave.GatewaysClass == null) { vSave.GatewaysClass = new int[10]; }
		if (vSave.GatewaysRace == null) { vSave.GatewaysRace = new int[10]; }
		if (vSave.GatewaysStep == null) { vSave.GatewaysStep = new int[10]; }
		if (vSave.GatewaysDamage == null) { vSave.GatewaysDamage = new int[10]; }
		if (vSave.GatewaysMoral == null) { vSave.GatewaysMoral = new int[10]; }
		if (vSave.TakenMissions == null) { vSave.TakenMissions = new int[1000]; }
		// Every race starts at morale 100 except index 6, which starts at 0.
		if (vSave.RaceMoral == null) { vSave.RaceMoral = new int[10] { 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 }; vSave.RaceMoral[6] = 0; }
		if (vSave.GatewaysMission == null) { vSave.GatewaysMission = new int[10][] { new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10], new int[10] }; }
			
		// The static loaders run in this order, and CalcCountArtefacts reads
		// ArtefactLoader.GI.RandomArtsStaff, so it must come after LoadArtefactStaff.
		LangLoader.LoadLangStaff();
		LevelsLoader.LoadLevelsStaff();
		AchiveLoader.LoadAchiveStaff();
		MissionLoader.LoadMissionsStaff();//Грузим предопределенные миссии
		DoodlesLoader.LoadDoodlesStaff(); //Грузим типы врагов
        ArtefactLoader.LoadArtefactStaff();
		CalcCountArtefacts();
		//Грузим миссии игрока
		cMissionsCtl.Load();
		cMentorCtl.Load();

		// isLoad becomes true only after every step above finishes; an exception earlier leaves it
		// false.
		isLoad = true;
	}//End Load
	#endregion Load
	#region CalcCountArtefacts
	/// <summary>
	/// Rebuilds the per-race counts from scratch. The inner loop only increments, so each entry
	/// equals RandomArtsStaff[i].Count: lists of 3 and 5 give [3, 5, ...], and the total adds all
	/// ten. RandomArtsStaff must have at least ten entries.
	/// </summary>
	public static void CalcCountArtefacts() {
		aCountArtefacts = new List<int>();
		CountAllArtefact = 0;
		int cCount = 0;
		for (int i = 0; i < 10; i++) {
			cCount = 0;
			for (int j = 0; j < ArtefactLoader.GI.RandomArtsStaff[i].Count; j++) {
				CountAllArtefact++;
				cCount++;
			}
			aCountArtefacts.Add(cCount);
		}//End Races
	}//End CalcCountArtefacts
	#endregion CalcCountArtefacts
	#endregion Save & Load & Params
	#region GetRaceName
	/// <summary>
	/// Each listed race maps to a Russian key, and any other value leaves an empty string. The key
	/// goes through LangLoader.GI.CheckAndReplace before it is returned.
	/// </summary>
	public static string GetRaceName(eRaceType cRaceType) {		
		string cRaceStr = string.Empty;
		if (cRaceType == eRaceType.AiBots) cRaceStr = "Айботы";
		if (cRaceType == eRaceType.Bugzers) cRaceStr = "Багзеры";
		if (cRaceType == eRaceType.Harmonus) cRaceStr = "Гармонцы";
		if (cRaceType == eRaceType.Tepton) cRaceStr = "Тептонцы";
		if (cRaceType == eRaceType.Warmage) cRaceStr = "Вармаги";
		if (cRaceType == eRaceType.Shaflers) cRaceStr = "Шафлеры";
		return LangLoader.GI.CheckAndReplace(cRaceStr);
	}
	#endregion GetRaceName
	#region ShowCursor
	/// <summary>
	/// The cursor starts hidden and stays hidden if the controller objects are missing. It becomes
	/// visible only with no joysticks connected, and it is hidden again when GuiBody exists, is
	/// inactive and CurrWorld is not 1.
	/// </summary>
	public static void ShowCursor() {
		Cursor.visible = false;
		if (cAllControllers==null)  return;
		if (cAllControllers.pInGame==null) return;
		if (cAllControllers.pInGame.controllers.joystickCount == 0) {
			Cursor.visible = true;
		}
		else { Cursor.visible = false; }
		if (cGuiCtl==null) return;
		if (cGuiCtl.GuiBody != null && !cGuiCtl.GuiBody.activeSelf && vSave.CurrWorld != 1) {
			Cursor.visible = false;
		}
	}//End
	#endregion ShowCursor
	#region HideCursor
	/// <summary>
	/// Reaches the same visibility as ShowCursor, but without its null checks, so cAllControllers,
	/// its pInGame and cGuiCtl must all be assigned before calling.
	/// </summary>
	public static void HideCursor() {		
		if (cAllControllers.pInGame.controllers.joystickCount != 0) {			
			Cursor.visible = false;
		}
		else { Cursor.visible = true; }
		if (cGuiCtl.GuiBody != null && !cGuiCtl.GuiBody.activeSelf && vSave.CurrWorld != 1) {
			Cursor.visible = false;
		}
	}//End
	#endregion HideCursor	
}//End Class GV
/// <summary>
/// Stores an id with a current count and a needed count; both counts default to 0 when omitted.
/// </summary>
[System.Serializable]
public class GidCtl_c {
    public int gID;
    public int cCount;   
	public int cNeedCount;    
	public GidCtl_c(int cgID, int ccCount = 0, int ccNeedCount = 0) {
        gID = cgID;
        cCount = ccCount;
		cNeedCount = ccNeedCount;        
	}
}
/// <summary>
/// Holds an id with a face sprite, name and description for display.
/// </summary>
public class GidCtl : MonoBehaviour {
    public int gID;
    public Sprite cSpriteFace;
    public string cName;
    public string cDesc;
    public GidCtl(int cgID) {
        gID = cgID;
    }
    /// <summary>
    /// Equality depends only on gID, so two objects with different names or sprites still match.
    /// The argument must not be null.
    /// </summary>
    public bool CompareGidCtl(GidCtl cGidCtl) {
        if (cGidCtl.gID == gID) return true;
        return false;
    }
}//End Class
