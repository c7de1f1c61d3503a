/*
 * Keeps the player's mission list and moves each mission through start, progress counting,
 * completion and reward. Missions are built from text rows in MissionLoader.GI.MissionStaff,
 * grouped by mission id. StartMission creates or resets a mission and opens its dialogue. CheckGID
 * adds to the counts of needed objects, CheckMissions marks missions finished once every count is
 * met, and GetPrize spawns the rewards. The list is written to PlayerPrefs after most changes;
 * Load reads it back and raises LastID to the highest stored mission id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Linq;

public class MissionsCtl : MonoBehaviour {
    /// <summary>
    /// Raised by StartMission on every call and by Load to at least the highest saved mID; it is
    /// never lowered here.
    /// </summary>
    public int LastID;
    /// <summary>
    /// Can hold more than one entry with the same mID when StartMission is called with cNeedCreate,
    /// and lookups then return the earliest one.
    /// </summary>
    public List<Mission_c> aMission = new List<Mission_c>();

    public GuiMissionCtl MissionsMenu;

    void Start() {
        // Registers this instance globally so other code reaches it through GV.cMissionsCtl;
        // SetRandomMission and the quote methods rely on this too.
        GV.cMissionsCtl = this;
        if (MissionsMenu != null) {
            MissionsMenu.gameObject.SetActive(false);
        }
    }
    void Update() { }
    /// <summary>
    /// Returns the first entry with a matching mID. With OnlyActive set, inactive matches are
    /// skipped and the search goes on to later duplicates. Returns null when nothing matches.
    /// </summary>
    public Mission_c GetMissionByID(int cID, bool OnlyActive = false) {
        foreach (Mission_c g in aMission) {
            if (g.mID == cID) {
                if (!OnlyActive || (OnlyActive && g.bActive)) {
                    return g;
                }
            }
        }
        return null;
    }

    public void Save() {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, aMission);
        // The saved text sits under the save name plus "M", so each save slot keeps its own
        // mission list.
        PlayerPrefs.SetString(GV.SaveName + "M", System.Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();
    }
    public void Load() {
        string tmpStr = PlayerPrefs.GetString(GV.SaveName + "M");
        // A missing or empty entry yields an empty list rather than an error.
        if (!string.IsNullOrEmpty(tmpStr)) {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(System.Convert.FromBase64String(tmpStr));
            aMission = (List<Mission_c>)bf.Deserialize(ms);
        } else {
            aMission = new List<Mission_c>();
        }
        foreach (Mission_c g in aMission) {
            if (g.mID > LastID) {
                LastID = g.mID;
            }
        }
    }
    /// <summary>
    /// Collects every staff row whose key begins with the id and a dot. For id 12, "12.1" and
    /// "12.5" match but "120.1" does not, because of the dot. Rows keep the dictionary's
    /// enumeration order.
    /// </summary>
    public List<MissionString> GetMissionStuffByMid(int mID) {
        List<MissionString> r = new List<MissionString>();
        foreach (KeyValuePair<string, MissionString> kvp in MissionLoader.GI.MissionStaff) {
            
            if (kvp.Key.StartsWith(mID + ".")) {
                r.Add(kvp.Value);
            }
        }
        return r;
    }
    /// <summary>
    /// Builds a new active mission from its staff rows. The row types are compared
    /// case-insensitively. When two rows share a type, the later row overwrites the earlier values.
    /// </summary>
    public Mission_c GetMissionFromStaffByID(int cmID, eMisType cMisType = eMisType.Normal) {
        List<MissionString> tmpM = GetMissionStuffByMid(cmID);
        Mission_c tM = new Mission_c();
        tM.mID = cmID;
        tM.StartInt = 0;
        tM.CurrInt = 0;
        tM.EndInt = 0;
        tM.bActive = true;
        tM.bFinished = false;
        tM.bPrized = false;
        tM.bCorrectAnswer = false;
        tM.bAnswered = false;
        tM.bFailed = false;
        tM.cGoTo_mID = 0;
        tM.cGoTo_CurrInt = 0;
        tM.bQuiz = cMisType == eMisType.Quiz;
        tM.cMissionSprite = "spMissionsign_" + UnityEngine.Random.Range(1, MissionLoader.GI.arrSprites.Length).ToString("D2");

        // Action missions replace the random sign sprite with one named after the mission id.
        if(cMisType == eMisType.Action) {
            tM.cMissionSprite = "spMissionsign_ssi_" + cmID.ToString();
        }

        foreach (MissionString ms in tmpM) {
            if (ms.TypeSay.ToLower() == "старт") {
                tM.StartInt = ms.SubID;
                tM.CurrInt = ms.SubID;
                tM.cMissionName = ms.Says;
                tM.bReplayable = ms.Replayable != string.Empty;
                tM.cObeliskAns = ms.Says;
            } else {
                // Once the description holds a non-empty value, later rows do not replace it.
                if (tM.cMissionDesc == string.Empty) {
                    tM.cMissionDesc = ms.Says;
                }
            }

            if (ms.TypeSay.ToLower() == "выход") {
                tM.EndInt = ms.SubID;
                tM.cMissionSuccess = ms.Says;
                tM.cObeliskDesc = ms.Says;
            }
            if (ms.TypeSay.ToLower() == "провал") {
                tM.cMissionFailed = ms.Says;
            }
            if (ms.TypeSay.ToLower() == "диалог") {
                tM.cObeliskOk = ms.Says;
            }

            if (ms.NeededObj != string.Empty) {
                if (ms != null && ms.NeededObj != null) {
                    // Each entry is "id=count" separated by commas. For example, "5=3,7=1" adds
                    // (5, 0, 3) and (7, 0, 1). A malformed entry makes int.Parse throw.
                    string[] arrNeeded = (ms.NeededObj).Split(',');
                    foreach (string str in arrNeeded) {
                        string[] tmpr = str.Split('=');
                        int trID = int.Parse(tmpr[0]);
                        int trC = int.Parse(tmpr[1]);
                        tM.NeededObj.Add(new GidCtl_c(trID, 0, trC));
                    }
                    // Prize rows are read only on rows that also carry needed objects.
                    if (ms.PrizeObj != string.Empty) {
                        string[] arrPrize = (ms.PrizeObj).Split(',');
                        foreach (string str in arrPrize) {
                            string[] tmpr = str.Split('=');
                            int trID = int.Parse(tmpr[0]);
                            int trC = int.Parse(tmpr[1]);
                            tM.PrizeObj.Add(new GidCtl_c(trID, 0, trC));
                        }
                    }
                }
            }
            // This runs once per row, so the final flag reflects both lists after the last row. It
            // is true only when the mission needs nothing and gives nothing.
            if (tM.NeededObj.Count == 0 && tM.PrizeObj.Count == 0) {
                tM.bOnlySays = true;
            } else {
                tM.bOnlySays = false;
            }
        }
        return tM;
    }
    /// <summary>
    /// If no entry exists, or cNeedCreate is set, a fresh mission is built and appended. Otherwise
    /// the existing entry is used. A prized, non-replayable mission is not reset. An inactive,
    /// replayable mission is fully reset, including its collected counts.
    /// </summary>
    public void StartMission(int mID, bool cNeedDialog = true, bool cNeedCreate = false, eMisType cMisType = eMisType.Normal) {
        LastID++;
        Mission_c tmpM = GetMissionByID(mID);
        if (tmpM == null || cNeedCreate) {
            tmpM = GetMissionFromStaffByID(mID, cMisType);
            aMission.Add(tmpM);
        } else {
            if (tmpM.bPrized && tmpM.bReplayable == false) {
            } else {
                if (tmpM.bActive == false && tmpM.bReplayable) {
                    tmpM.bActive = true;
                    tmpM.CurrInt = tmpM.StartInt;
                    tmpM.bFinished = false;
                    tmpM.bPrized = false;
                    tmpM.bCorrectAnswer = false;
                    tmpM.bAnswered = false;
                    tmpM.bFailed = false;
                    tmpM.cGoTo_mID = 0;
                    tmpM.cGoTo_CurrInt = 0;
                    foreach (GidCtl_c g in tmpM.NeededObj) {
                        g.cCount = 0;
                    }
                    tmpM.bQuiz = cMisType == eMisType.Quiz;
                    tmpM.cMissionSprite = "spMissionsign_" + UnityEngine.Random.Range(1, MissionLoader.GI.arrSprites.Length).ToString("D2");
                    if (cMisType == eMisType.Action) {
                        tmpM.cMissionSprite = "spMissionsign_ssi_" + mID.ToString();
                    }
                    if (tmpM.NeededObj.Count == 0 && tmpM.PrizeObj.Count == 0) {
                        tmpM.bOnlySays = true;
                    } else {
                        tmpM.bOnlySays = false;
                    }
                }
            }

            // This runs for any existing mission, active or not, so its dialogue always restarts
            // from the first step.
            tmpM.CurrInt = tmpM.StartInt;
        }
        tmpM.RereatsNum += 1;
        // The mission is saved before any dialogue opens. Quiz missions open their dialogue even
        // when cNeedDialog is false.
        Save();
        if (tmpM.bQuiz) {
            GV.cDialogueCtl.StartDialogQuiz(tmpM);
        } else {
            if (cNeedDialog) {
                GV.cDialogueCtl.StartDialog(tmpM);
            }
        }
    }
    /// <summary>
    /// Adds one to every matching needed entry in every active mission. The count is not capped at
    /// the needed amount.
    /// </summary>
    public void CheckGID(int gId) {
        foreach (Mission_c m in aMission) {
            if (m.bActive) {
                foreach (GidCtl_c g in m.NeededObj) {
                    if (g.gID == gId) {
                        g.cCount += 1;
                    }
                }
            }
        }
    }
    public void CheckMissions() {
        if (GV.GameStatus != tStatus.run) {
            return;
        }

        // Progress is judged only while both the game and the current room are running.
        if (GV.cDungeon.CurrentRoom.GRStatus != tGameRoomStatus.run) {
            return;
        }
        foreach (Mission_c m in aMission) {
            if (!m.bActive) {
                continue;
            }
            if (m.bPrized) {
                continue;
            }
            if (m.bFinished) {
                continue;
            }
            // A mission with no needed objects counts as complete at once.
            bool bNeed = true;
            foreach (GidCtl_c g in m.NeededObj) {
                if (g.cCount < g.cNeedCount) {
                    bNeed = false;
                }
            }

            // bLogged keeps the achievement count, log entry and notice for ids 20000–20999 to a
            // single time per mission.
            if (bNeed && m.bLogged == false && m.mID >= 20000 && m.mID < 21000) {
                m.bLogged = true;
                AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld, GV.MyHeroWeapon.WeaponType, eSkill.None, 0, eAchCntType.MissionCnt, 1, false);
                AchiveLoader.Save();

                GV.cLogCtl.AddLog(eLogObjType.Mission, m.cMissionSprite, 1, 0, 0);

                GV.cGuiCtl.DoInfo(m.cMissionName, MissionLoader.GetSprite(m.cMissionSprite), GV.cPrefabCtl.InfoBgSprites[3], GV.cPrefabCtl.InfoBgAudio[3], 6f, true, LangLoader.GI.CheckAndReplace("Просьба Выполнена, забери награду в списке Заданий"));
            }
            // Ids 2000–2999 are finished and rewarded at once in this pass; GetPrize saves the
            // list itself.
            if (bNeed && m.mID >= 2000 && m.mID < 3000) {
                AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld, GV.MyHeroWeapon.WeaponType, eSkill.None, 0, eAchCntType.QuizCnt, 1, false);
                AchiveLoader.Save();
                m.bFinished = true; GetPrize(m.mID);
            } else if (bNeed && m.cMissionName != string.Empty && m.cMissionName != "-1" && m.bOnlySays) {
                GV.cGuiCtl.DoInfo(m.cMissionName, MissionLoader.GetSprite(m.cMissionSprite), GV.cPrefabCtl.InfoBgSprites[3], GV.cPrefabCtl.InfoBgAudio[3], 6f, true, LangLoader.GI.CheckAndReplace("Новое откровение в Геофронте!"));
            }
            m.bFinished = bNeed;
        }
        Save();
    }
    /// <summary>
    /// Applies only to a matching mission that is finished but not yet prized.
    /// </summary>
    public void GetPrize(int cmID) {
        foreach (Mission_c m in aMission) {
            if (m.bFinished && !m.bPrized && m.mID == cmID) {
                foreach (GidCtl_c g in m.PrizeObj) {
                    // A prize id of -1 or 0 closes the mission without spawning anything.
                    if (g.gID == -1 || g.gID == 0) {
                        // Этапная Миссия
                        m.bPrized = true;
                        m.bActive = false;
                        m.bOnlySays = true;
                    } else {
                        Vector3 tmpv = GV.cPrefabCtl.GetRandomSp(4, GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs, 0.3f);
                        GameObject tmpGo = GV.cArtefactMngr.GetArt(g.gID, tmpv, GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs);
                        // The mission is marked prized only when the spawn returns an object. If
                        // it returns null, the mission stays finished but unprized, and GetPrize
                        // can try again.
                        if (tmpGo != null) {
                            m.bPrized = true;
                            m.bOnlySays = true;
                            m.bActive = false;
                            if (m.mID == 3) {
                                GV.vSave.isNewBye = false;
                            }
                        }

                    }

                }
            }
        }
        Save();
    }
    public void ShowMissions(bool cShow) {
        // Does nothing until the active scene has loaded. The buttons are refilled whether the
        // menu is shown or hidden.
        if(!UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded) {
            return;
        }
        MissionsMenu.gameObject.SetActive(cShow);
        MissionsMenu.FillMissionsBtn();
    }
    public void SetRandomMission() {
        if (GV.MyHero == null) {
            return;
        }
        GV.MyHero.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // InWorld is used as a one-based index into QuestStaff, so world 1 draws from list 0.
        int tmpM = UnityEngine.Random.Range(0, MissionLoader.GI.QuestStaff[GV.vSave.InWorld - 1].Count);
        tmpM = MissionLoader.GI.QuestStaff[GV.vSave.InWorld - 1][tmpM];
        Mission_c tmp = GV.cMissionsCtl.GetMissionByID(tmpM);
        // A quest that is already active is left alone.
        if (tmp != null && tmp.bActive == true) {
            return;
        }
        // Starts without dialogue, because the needed and prize lists are replaced below. The
        // dialogue opens only after the custom mission is saved.
        GV.cMissionsCtl.StartMission(tmpM, false);
        tmp = GV.cMissionsCtl.GetMissionByID(tmpM);
        tmp.bOnlySays = false;
        tmp.NeededObj.Clear();
        int numCnt = 0;
        // Random.Range with integers excludes the upper bound. This gives 1 to 3 needed entries,
        // each needing 2 to 4.
        int numNeeded = UnityEngine.Random.Range(1, 4);
        for (int i = 0; i < numNeeded; i++) {
            numCnt = UnityEngine.Random.Range(2, 5);
            tmp.NeededObj.Add(new GidCtl_c(DoodlesLoader.GI.GetNextFromDoodleRandom(), 0, numCnt));
        }
        tmp.PrizeObj.Clear();
        for (int i = 0; i < UnityEngine.Random.Range(1, 3); i++) {
            numCnt = 1;
            tmp.PrizeObj.Add(new GidCtl_c(ArtefactLoader.GI.GetNextFromArtRandom(), 0, numCnt));
        }
        Save();
        GV.cDialogueCtl.StartDialog(tmp);
    }

    public string[] GetQuoteNames() {
        string[] r = new string[2];
        for (int i = 0; i < UnityEngine.Random.Range(1, 3); i++) {
            // Only the first quote id after shuffling is used.
            MyTools.reshuffle(MissionLoader.GI.QuoteStaff);
            MyTools.reshuffle(MissionLoader.GI.QuoteStaff);
        }
        List<MissionString> tmpms = GV.cMissionsCtl.GetMissionStuffByMid(MissionLoader.GI.QuoteStaff[0]);
        for (int i = 0; i < tmpms.Count; i++) {
            // These checks match the exact case of the row type. If a row is missing, its slot
            // stays null, and when rows repeat the later one wins.
            if (tmpms[i].TypeSay == "Старт") {
                r[0] = tmpms[i].Says;
            }
            if (tmpms[i].TypeSay == "Выход") {
                r[1] = tmpms[i].Says;
            }
        }
        return r;
    }
    /// <summary>
    /// Returns the start text and exit text of the given mission's rows, matched case-sensitively
    /// as in GetQuoteNames.
    /// </summary>
    public string[] GetObeliskNames(int cMissionID) {
        string[] r = new string[2];
        List<MissionString> tmpms = GV.cMissionsCtl.GetMissionStuffByMid(cMissionID);
        for (int i = 0; i < tmpms.Count; i++) {
            if (tmpms[i].TypeSay == "Старт") {
                r[0] = tmpms[i].Says;
            }
            if (tmpms[i].TypeSay == "Выход") {
                r[1] = tmpms[i].Says;
            }
        }
        return r;
    }
}
