/*
 * Parses the mission table text asset into a lazily created singleton. Each row is stored by key
 * in MissionStaff, and the start rows' mission IDs are also sorted into lists by numeric range.
 * The same load fills the mission sign sprites. LoadMissionsStaff must run before GetSprite or any
 * reads of the lists, and it rebuilds everything when the language or save name changes. GetSprite
 * looks up a loaded sprite by name with a fallback, and DebugOutputGrid dumps the parsed rows to
 * the log.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;


public class MissionLoader {
    static MissionLoader instance;
    public Sprite[] arrSprites;

    /// <summary>
    /// Every parsed row by its Key; a non-empty dictionary is what tells LoadMissionsStaff the data
    /// is already loaded.
    /// </summary>
    public Dictionary<string, MissionString> MissionStaff = new Dictionary<string, MissionString>();
    public List<int> QuizStaff = new List<int>();
    public List<int> MentorGlobalArtStaff = new List<int>();
    public List<int> MentorGlobalMissionStaff = new List<int>();

    public List<int> Mentor1ArtStaff = new List<int>();
    public List<int> Mentor1MissionStaff = new List<int>();
    public List<int> Mentor2ArtStaff = new List<int>();
    public List<int> Mentor2MissionStaff = new List<int>();
    public List<int> Mentor3ArtStaff = new List<int>();
    public List<int> Mentor3MissionStaff = new List<int>();
    public List<int> Mentor4ArtStaff = new List<int>();
    public List<int> Mentor4MissionStaff = new List<int>();

    /// <summary>
    /// LoadMissionsStaff gives these 20 outer entries each; QuestStaff is indexed by a digit minus
    /// one, ObeliskStaff by a two-digit number used as is.
    /// </summary>
    public List<List<int>> QuestStaff = new List<List<int>>();
    public List<List<int>> ObeliskStaff = new List<List<int>>();
    public List<int> QuoteStaff = new List<int>();

    public List<List<int>> ActionStaff = new List<List<int>>();

    /// <summary>
    /// Indexed [rId - 1][rNum - 1]; each of the 20 outer entries holds exactly two inner lists.
    /// </summary>
    public List<List<List<int>>> TransitionStaff = new List<List<List<int>>>();

    public List<int> TheEndStaff = new List<int>();

    /// <summary>
    /// Language and save name seen at the last load, compared in LoadMissionsStaff to decide
    /// whether to discard the cached data.
    /// </summary>
    string CurrLangType = string.Empty;
    string CurrSaveName = string.Empty;
    public MissionLoader() {
    }
    public static MissionLoader GI {
        get {
            // Created on first access; LoadMissionsStaff may later replace it, so a reference kept
            // from before keeps the old data.
            if (instance == null) { instance = new MissionLoader(); }
            return instance;
        }
    }
    public static void LoadMissionsStaff() {
        // Swapping in a fresh instance empties MissionStaff, which forces the full reload below.
        if (GI.CurrLangType != GV.vSave.LangType || GI.CurrSaveName != GV.SaveName) {
            instance = new MissionLoader();
        }
        GI.CurrLangType = GV.vSave.LangType;
        GI.CurrSaveName = GV.SaveName;

        // Already loaded for this language and save, so the lists are reused and TheEndStaff still
        // reflects TakenMissions as they stood at that load.
        if (GI.MissionStaff.Count > 0) { return; }

        // Creates the 20 buckets before parsing, because the ID sorting below indexes into them
        // rather than adding outer entries.
        for (int i = 1; i <= 20; i++) {
            GI.QuestStaff.Add(new List<int>());
            GI.ObeliskStaff.Add(new List<int>());

            GI.ActionStaff.Add(new List<int>());

            GI.TransitionStaff.Add(new List<List<int>>());
            GI.TransitionStaff[i - 1].Add(new List<int>());
            GI.TransitionStaff[i - 1].Add(new List<int>());
        }

        TextAsset tmptext;

        // The eGT.SI game type reads a separate mission table from Resources; every other type
        // uses Missions/Missions.
        if (GV.cGT == eGT.SI) {
            tmptext = (TextAsset)Resources.Load("Missions_ssi");
        } else {
            tmptext = (TextAsset)Resources.Load("Missions/Missions");
        }
        string s = tmptext.text;

        // Splitting on '\n' only leaves any '\r' at the end of each line in place for
        // MissionString to receive.
        string[] strArray = s.Split("\n"[0]);

        GI.MissionStaff.Clear();
        string[] HeaderFields = new string[0];
        for (int i = 0; i < strArray.Length; i++) {
            if (i == 0) {
                // The first line is the header; its semicolon-separated names are handed to every
                // MissionString so it can map columns.
                HeaderFields = strArray[i].Split(';');
            } else {
                if (strArray[i] != string.Empty) {
                    // Lines starting with ';' or ',' are skipped, as are blank lines above.
                    if (strArray[i].IndexOf(";") != 0 && strArray[i].IndexOf(",") != 0) {
                        MissionString tmpMS = new MissionString(strArray[i], HeaderFields);
                        // Dictionary.Add throws on a repeated Key, so two rows with the same key
                        // stop the load.
                        GI.MissionStaff.Add(tmpMS.Key, tmpMS);
                        // Only rows whose TypeSay equals this literal go into the ID lists; every
                        // row is still in MissionStaff. Mentor pairs use non-adjacent ranges, e.g.
                        // Mentor2 missions are 31000-39999 while its art is 41000-49999.
                        if (tmpMS.TypeSay == "Старт") {
                            if (tmpMS.mID >= 2000 && tmpMS.mID < 3000) {
                                GI.QuizStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 1000 && tmpMS.mID < 2000) {
                                GI.MentorGlobalArtStaff.Add(tmpMS.mID);
                            }

                            if (tmpMS.mID >= 11000 && tmpMS.mID < 20000) {
                                GI.Mentor1ArtStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 21000 && tmpMS.mID < 30000) {
                                GI.Mentor1MissionStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 41000 && tmpMS.mID < 50000) {
                                GI.Mentor2ArtStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 31000 && tmpMS.mID < 40000) {
                                GI.Mentor2MissionStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 61000 && tmpMS.mID < 70000) {
                                GI.Mentor3ArtStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 51000 && tmpMS.mID < 60000) {
                                GI.Mentor3MissionStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 81000 && tmpMS.mID < 90000) {
                                GI.Mentor4ArtStaff.Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 71000 && tmpMS.mID < 80000) {
                                GI.Mentor4MissionStaff.Add(tmpMS.mID);
                            }

                            if (tmpMS.mID >= 20000 && tmpMS.mID < 21000) {
                                // The third digit picks the quest bucket: 20305 gives "20305"[2] =
                                // '3', so it goes to QuestStaff[2].
                                int wID = int.Parse((tmpMS.mID).ToString().Substring(2, 1));
                                GI.QuestStaff[wID - 1].Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 100000 && tmpMS.mID < 200000) {
                                GI.QuoteStaff.Add(tmpMS.mID);
                            }

                            if (tmpMS.mID >= 200000 && tmpMS.mID < 300000) {
                                // Digits three and four form the index with no minus one: 201512
                                // gives "15", so ObeliskStaff[15]; only indexes 0 to 19 have
                                // lists.
                                int oNum = int.Parse((tmpMS.mID).ToString().Substring(2, 2));
                                GI.ObeliskStaff[oNum].Add(tmpMS.mID);
                            }
                            if (tmpMS.mID >= 310000 && tmpMS.mID < 390000) {
                                // The second digit picks the transition group and the third the
                                // sublist: 352100 gives rId 5 and rNum 2, so
                                // TransitionStaff[4][1]; rNum must be 1 or 2.
                                int rId = int.Parse((tmpMS.mID).ToString().Substring(1, 1));
                                int rNum = int.Parse((tmpMS.mID).ToString().Substring(2, 1));
                                GI.TransitionStaff[rId - 1][rNum - 1].Add(tmpMS.mID);
                            }

                            // End entries already listed in the save's TakenMissions are left out.
                            if (tmpMS.mID >= 400000 && tmpMS.mID < 500000 && !MyTools.ArrContains(GV.vSave.TakenMissions, tmpMS.mID)) {
                                GI.TheEndStaff.Add(tmpMS.mID);
                            }
                        }
                    }
                }
            }
        }

        // Loads every Sprite under the MissionSigns resources folder; the cast with as yields null
        // for anything else.
        UnityEngine.Object[] sprites = Resources.LoadAll("MissionSigns/", typeof(Sprite));
        int count = sprites.Length;
        GI.arrSprites = new Sprite[count];
        for (int i = 0; i < count; i++) {
            GI.arrSprites[i] = sprites[i] as Sprite;
        }


    }
    /// <summary>
    /// Returns the first loaded sprite whose name matches exactly, or PrefabCtl's ClearSprite when
    /// none does; arrSprites must already be filled by LoadMissionsStaff.
    /// </summary>
    public static Sprite GetSprite(string SpriteName) {
        Sprite tmpS = Array.Find(GI.arrSprites, delegate (Sprite item) {
            return item.name == SpriteName;
        });
        if(tmpS == null) {
            tmpS = GV.cPrefabCtl.ClearSprite;
        }
        return tmpS;
    }
    /// <summary>
    /// Writes one pipe-separated line per MissionStaff entry in a single Debug.Log call, building
    /// the text by repeated concatenation.
    /// </summary>
    public static void DebugOutputGrid() {
        string msg = string.Empty;

        foreach (KeyValuePair<string, MissionString> kvp in GI.MissionStaff) {
            msg += kvp.Key + "|";
            msg += kvp.Value.mID + "|";
            msg += kvp.Value.SubID + "|";
            msg += kvp.Value.AnswerID + "|";
            msg += kvp.Value.IdContinue + "|";
            msg += kvp.Value.TypeSay + "|";

            msg += kvp.Value.NPC + "|";
            msg += kvp.Value.AnimName + "|";
            msg += kvp.Value.BgName + "|";
            msg += kvp.Value.ShakeCam + "|";
            msg += kvp.Value.ShakeBg + "|";
            msg += kvp.Value.cSound + "|";
            msg += kvp.Value.FadeIn + "|";

            msg += kvp.Value.IdNext + "|";
            msg += kvp.Value.IdInit + "|";

            msg += kvp.Value.NeededObj + "|";
            msg += kvp.Value.PrizeObj + "|";

            msg += kvp.Value.Says + "|";

            msg += "\n";
        }

        Debug.Log(msg);

    }
}
