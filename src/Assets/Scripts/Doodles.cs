/*
 * Reads the monster table from a semicolon-separated text resource into DoodlesString records
 * keyed by ID, then sorts the IDs into per-world pools by their numeric range. DoodlesLoader is a
 * lazily created singleton reached through GI. LoadDoodlesStaff must run first, because it creates
 * the ten slots in every pool list that the GetNext methods index into. The GetNext methods hand
 * out IDs by popping the end of a working list, and they rebuild that list from the matching
 * source pool once it is empty. Boss names come from a second resource and are combined at random
 * unless a fixed name applies.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DoodlesString {
    public int DoodID;
    public string DoodName;
    public string DoodDesc;
    public string DoodFaceName;
    public eDoodAttak tDoodAttak;
    public eDoodMove tDoodMove;
    public eDoodWeak tDoodWeak;
    public eDoodDeath tDoodDeath;
    public int DoodLvl;
    public int DoodDeathIdSpawn;
    public int DoodDeathCntBullet;
    public int DoodCntBullet;
    public int DoodAttackDamage;
    public int DoodMove;
    public int DoodAttackRange;
    public int DoodMaxHP;


    /// <summary>
    /// Splits the row on ';' and fills each field from the header at the same position. cCols must
    /// therefore hold at least as many entries as the row has cells, and the order of columns in
    /// the file does not matter.
    /// </summary>
    public DoodlesString(string cLine,string[] cCols) {

        string[] cells = cLine.Split(";"[0]); ;


        //id;Имя Миньона;Описание;Имя спрайта для миссий;Тип атаки;Тип передвижения;Уязвимость;Тип смерти;
        //Уровень;ИД спавна при смерти;Количество пуль при смерти;Пуль за выстрел;Атака;Скорость;
        //Скорость атаки;Здоровье;
        //l_RU;ld_RU;l_US;ld_US;

        for (int i=0; i<cells.Length; i++) {
            string cStr=string.Empty;
            // The ID cell must be an integer, or Int32.Parse throws. The numeric columns below
            // fall back to 0 through TryParse instead.
            if (cCols[i] == "ID") {
                DoodID = System.Int32.Parse(cells[i]);
            }
            if (cCols[i].IndexOf("Тип атаки") >= 0) {
                cStr = cells[i];
                tDoodAttak = eDoodAttak.None;
                // An empty cell means None. Any other text must name an enum member, ignoring
                // case, or Enum.Parse throws.
                if (cStr != null && cStr != string.Empty)
                    tDoodAttak = (eDoodAttak)System.Enum.Parse(typeof(eDoodAttak), cStr, true);
            }
            if (cCols[i].IndexOf("Тип передвижения") >= 0) {
                cStr = cells[i];
                tDoodMove = eDoodMove.None;
                if (cStr != null && cStr != string.Empty)
                    tDoodMove = (eDoodMove)System.Enum.Parse(typeof(eDoodMove), cStr, true);
            }

            if (cCols[i] == "Уязвимость") {
                cStr = cells[i];
                tDoodWeak =eDoodWeak.None;
                if (cStr != null && cStr != string.Empty)
                    tDoodWeak = (eDoodWeak)System.Enum.Parse(typeof(eDoodWeak), cStr, true);
            }
            if (cCols[i] == "Тип смерти") {
                cStr = cells[i];
                tDoodDeath = eDoodDeath.None;
                if (cStr != null && cStr != string.Empty)
                    tDoodDeath = (eDoodDeath)System.Enum.Parse(typeof(eDoodDeath), cStr, true);
            }
            if (cCols[i].IndexOf("Уровень") >= 0) {
                // TryParse writes 0 when the cell is empty or not a number, so an empty level cell
                // gives DoodLvl 0.
                int.TryParse(cells[i], out DoodLvl);
            }
            if (cCols[i].IndexOf("ИД спавна при смерти") >= 0) {
                int.TryParse(cells[i], out DoodDeathIdSpawn );
            }
            if (cCols[i].IndexOf("Количество пуль при смерти") >= 0) {
                int.TryParse(cells[i], out DoodDeathCntBullet);
            }
            if (cCols[i].IndexOf("Пуль за выстрел") >= 0) {
                int.TryParse(cells[i], out DoodCntBullet);
            }
            if (cCols[i].IndexOf("Атака") >= 0) {
                int.TryParse(cells[i], out DoodAttackDamage);
            }
            // This needs an exact match because the header 'Скорость атаки' also contains
            // 'Скорость' and would otherwise overwrite DoodMove.
            if (cCols[i] == "Скорость") {
                int.TryParse(cells[i], out DoodMove);
            }

            if (cCols[i].IndexOf("Скорость атаки") >= 0) {
                int.TryParse(cells[i], out DoodAttackRange);
            }
            if (cCols[i].IndexOf("Здоровье") >= 0) {
                int.TryParse(cells[i], out DoodMaxHP);
            }
            if (cCols[i].IndexOf("Имя спрайта для миссий") >= 0) {
                DoodFaceName = cells[i];
            }

            // Picks the name and description columns for the saved language. With LangType "ru"
            // the prefix is "l_RU", which an "ld_RU" header does not start with, so the name and
            // description columns never mix.
            if (cCols[i].StartsWith("l_" + GV.vSave.LangType.ToUpper())) {
                DoodName = cells[i];
            }
            if (cCols[i].StartsWith("ld_" + GV.vSave.LangType.ToUpper())) {
                DoodDesc = cells[i];
            }
            
        }

    }

}

public class DoodlesLoader {
    /// <summary>
    /// Backing field for GI. LoadDoodlesStaff replaces it outright when the language or the save
    /// changes.
    /// </summary>
    static private DoodlesLoader instance;

    /// <summary>
    /// Every loaded row, keyed by DoodID.
    /// </summary>
    public Dictionary<int, DoodlesString> DoodlesStaff = new Dictionary<int, DoodlesString>();

    /// <summary>
    /// The lists ending in Staff are source pools, filled once per load. The lists without that
    /// suffix are working copies that the GetNext methods consume.
    /// </summary>
    public List<List<int>> RandomDoodlesStaff= new List<List<int>>();
    public List<List<int>> RandomMiniBossMoveStaff = new List<List<int>>();
    public List<List<int>> RandomMiniBossShotStaff = new List<List<int>>();

    public List<List<int>> RandomDoodles = new List<List<int>>();
    public List<List<int>> RandomMiniBossMove = new List<List<int>>();
    public List<List<int>> RandomMiniBossShot = new List<List<int>>();
    /// <summary>
    /// BossStaff is indexed by boss number and ActionStaff by the third digit of the ID.
    /// </summary>
    public List<List<int>> BossStaff = new List<List<int>>();

    public List<string> BossFirstNames = new List<string>();
    public List<string> BossLastNames = new List<string>();

    public List<List<int>> ActionStaff = new List<List<int>>();
    /// <summary>
    /// Language and save name that the current tables were loaded for.
    /// </summary>
    private string CurrLangType = string.Empty;
    private string CurrSaveName = string.Empty;


    public DoodlesLoader() {
    }

    /// <summary>
    /// Creates the single instance on first access.
    /// </summary>
    static public DoodlesLoader GI {
        get {
            if (instance == null)
                instance = new DoodlesLoader();
            return instance;
        }
    }


    /// <summary>
    /// Refills the current world's working list with a fresh copy of that world's whole pool
    /// (InWorld is 1-based) and hands the copy to MyTools.reshuffle.
    /// </summary>
    public void InitRandomDoodles() {
        RandomDoodles[GV.vSave.InWorld-1]= new List<int>(RandomDoodlesStaff[GV.vSave.InWorld - 1]);
        float cDoodleRatio = RandomDoodles[GV.vSave.InWorld-1].Count / 20.0f;
        int cDoodleCount = (int) (cDoodleRatio * GV.MyHero.MaxAttackInv * 2) + 3 + GV.vSave.CurrLevel + GV.vSave.InWorld;
        MyTools.reshuffle(RandomDoodles[GV.vSave.InWorld - 1]);
    } 

    /// <summary>
    /// Takes the last ID from the current world's working list and removes it, so each pooled ID is
    /// handed out once before the list is rebuilt. The world's pool must not be empty, or the
    /// indexing fails.
    /// </summary>
    public int GetNextFromDoodleRandom() {
        List<int> lRandomDoodles = RandomDoodles[GV.vSave.InWorld - 1];
        if (lRandomDoodles.Count == 0) {
            InitRandomDoodles();
            lRandomDoodles = RandomDoodles[GV.vSave.InWorld - 1];
        }
        int cDoodId = lRandomDoodles[lRandomDoodles.Count - 1]; ;
        lRandomDoodles.RemoveAt(lRandomDoodles.Count - 1);
        return cDoodId;
    }

    /// <summary>
    /// Builds a working list from aSource, trims it to a count that grows with the hero's
    /// MaxAttackInv and the level, then shuffles it. For example, 30 source IDs with MaxAttackInv 4
    /// and CurrLevel 3 give (int)(2 * 4) + 1 + 3/2 = 10 IDs.
    /// </summary>
    public List<int> InitRandom(List<int> aSource) {
        List<int> cRandomDood = new List<int>(aSource);
        float cDoodleRatio = cRandomDood.Count / 15.0f;
        int cDoodleCount = (int)(cDoodleRatio * GV.MyHero.MaxAttackInv) + 1+GV.vSave.CurrLevel/2;
        // Trimming happens before shuffling, so the kept IDs are the first ones in file order.
        // Nothing is removed when the count reaches or exceeds the source size.
        if (cDoodleCount < cRandomDood.Count) {
            cRandomDood.RemoveRange(cDoodleCount, cRandomDood.Count - cDoodleCount);
        }
        MyTools.reshuffle(cRandomDood);
        MyTools.reshuffle(cRandomDood);
        return cRandomDood;
    }

    /// <summary>
    /// The mini-boss pools use only slot 0, which holds the IDs whose movement type is set.
    /// </summary>
    public int GetNextFromMiniBossMove() {
        List<int> lRandomMiniBossMove = RandomMiniBossMove[0];
        if (lRandomMiniBossMove.Count == 0) {
            RandomMiniBossMove[0] = InitRandom(RandomMiniBossMoveStaff[0]);
            lRandomMiniBossMove = RandomMiniBossMove[0];
        }
        int cDoodId = lRandomMiniBossMove[lRandomMiniBossMove.Count - 1]; ;
        lRandomMiniBossMove.RemoveAt(lRandomMiniBossMove.Count - 1);
        return cDoodId;
    }
    /// <summary>
    /// Same pattern as the move pool, but for mini-bosses whose movement is None.
    /// </summary>
    public int GetNextFromMiniBossShot() {
        List<int> lRandomMiniBossShot = RandomMiniBossShot[0];
        if (lRandomMiniBossShot.Count == 0) {
            RandomMiniBossShot[0] = InitRandom(RandomMiniBossShotStaff[0]);
            lRandomMiniBossShot = RandomMiniBossShot[0];
        }
        int cDoodId = lRandomMiniBossShot[lRandomMiniBossShot.Count - 1]; ;
        lRandomMiniBossShot.RemoveAt(lRandomMiniBossShot.Count - 1);
        return cDoodId;
    }



    /// <summary>
    /// Loads all tables once per combination of language and save. A change in either discards the
    /// old instance, so every list is rebuilt from scratch.
    /// </summary>
    static public void LoadDoodlesStaff() {

        if (GI.CurrLangType != GV.vSave.LangType || GI.CurrSaveName != GV.SaveName)
            instance = new DoodlesLoader();

        GI.CurrSaveName = GV.SaveName;
        GI.CurrLangType = GV.vSave.LangType;
        // The tables are already loaded for this language and save, so the pools are kept as they
        // are.
        if (GI.DoodlesStaff.Count>0)
            return;
        // Creates ten slots per list: index 0 is world 1 and index 9 is world 10.
        for (int i = 1; i <= 10; i++) {
            GI.RandomDoodlesStaff.Add(new List<int>());
            GI.RandomDoodles.Add(new List<int>());
            GI.RandomMiniBossMoveStaff.Add(new List<int>());
            GI.RandomMiniBossShotStaff.Add(new List<int>());
            GI.RandomMiniBossMove.Add(new List<int>());
            GI.RandomMiniBossShot.Add(new List<int>());
            GI.BossStaff.Add(new List<int>());
            GI.ActionStaff.Add(new List<int>());
        }

        TextAsset DoodlesCSV;
        // The SI game type reads its own table resource.
        if (GV.cGT == eGT.SI)
            DoodlesCSV = (TextAsset)Resources.Load("Doodles_ssi");
        else
            DoodlesCSV = (TextAsset)Resources.Load("Doodles");

        string DoodlesCSVtxt = DoodlesCSV.text;
        string[] Rows = DoodlesCSVtxt.Split("\n"[0]);
        GI.DoodlesStaff.Clear();
        string[] Cols = new string[0];

        for (int j = 0; j < Rows.Length; j++) {
            // Row 0 is the header that names the columns for every later row.
            if (j == 0) {
                Cols = Rows[j].Split(";"[0]); ;

            } else {
                // Skips empty rows and rows starting with ';' or ','.
                if (Rows[j] != string.Empty && Rows[j].IndexOf(";") != 0 && Rows[j].IndexOf(",") != 0) {
                    DoodlesString TmpStr = new DoodlesString(Rows[j], Cols);
                    // Dictionary.Add throws if an ID appears twice.
                    GI.DoodlesStaff.Add(TmpStr.DoodID, TmpStr);
                    // The first digit of the ID is the world, so 3250 goes to
                    // RandomDoodlesStaff[2].
                    int cWorldId=int.Parse(TmpStr.DoodID.ToString().Substring(0, 1));
                    if (TmpStr.DoodID >= 1000 && TmpStr.DoodID < 10000) {
                        GI.RandomDoodlesStaff[cWorldId-1].Add(TmpStr.DoodID);
                    }
                    // IDs 10000 to 19999 are mini-bosses, split by whether they have a movement
                    // type.
                    if (TmpStr.DoodID >= 10000 && TmpStr.DoodID < 20000) { 
                        if (TmpStr.tDoodMove != eDoodMove.None)
                            GI.RandomMiniBossMoveStaff[0].Add(TmpStr.DoodID);
                        if (TmpStr.tDoodMove == eDoodMove.None)
                            GI.RandomMiniBossShotStaff[0].Add(TmpStr.DoodID);
                    }
                    // Boss IDs map to slots by their last digits, so 20803 goes to BossStaff[2].
                    if (TmpStr.DoodID >= 20800 && TmpStr.DoodID < 20900) {
                        GI.BossStaff[(TmpStr.DoodID)-20800-1].Add(TmpStr.DoodID);
                    }
                    if (GV.cGT == eGT.SI) {
                        // For action IDs the third digit picks the world, so 30412 goes to
                        // ActionStaff[3].
                        cWorldId = int.Parse(TmpStr.DoodID.ToString().Substring(2, 1));
                        if (TmpStr.DoodID >= 30000 && TmpStr.DoodID < 31000) {
                            GI.ActionStaff[cWorldId - 1].Add(TmpStr.DoodID);
                        }
                    }

                }
            }
        }

        GI.LoadBossNames();

    }

    /// <summary>
    /// Reads first names from column 0 and last names from column 1 of the Minibosses resource.
    /// Empty cells are skipped, so the two lists can differ in length. If the resource is missing,
    /// both lists are left as they are.
    /// </summary>
    private void LoadBossNames() {
        TextAsset cMinibossesCSV = (TextAsset)Resources.Load("Minibosses");
        if (cMinibossesCSV == null)
            return;

        string cMinibossesCSVtxt = cMinibossesCSV.text;
        string[] Rows = cMinibossesCSVtxt.Split("\n"[0]);
        GI.BossFirstNames.Clear();
        GI.BossLastNames.Clear();


        for (int j = 0; j < Rows.Length; j++) {
            if (Rows[j] != string.Empty && Rows[j].IndexOf(";") != 0 && Rows[j].IndexOf(",") != 0) {
                string [] cNames = Rows[j].Split(";"[0]); 
                if (cNames[0] != string.Empty)
                    GI.BossFirstNames.Add(cNames[0]);
                if (cNames[1] != string.Empty)
                    GI.BossLastNames.Add(cNames[1]);
            }
        }
    }

    /// <summary>
    /// Returns a fixed name for five specific world and level boss rooms. Otherwise it shuffles
    /// both name lists and joins their first entries, so both lists must be non-empty.
    /// </summary>
    public string GetMiniBossName() {
        if (GV.vSave.CurrLevel==1 && GV.vSave.CurrWorld==2 && GV.cDungeon.CurrentRoom.cRoomType==eRoomType.boss_room)
            return "Edusoft";
        if (GV.vSave.CurrLevel == 2 && GV.vSave.CurrWorld == 3 && GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room)
            return "Hoarding Dragon";
        if (GV.vSave.CurrLevel == 1 && GV.vSave.CurrWorld == 4 && GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room)
            return "Lord of the Wild";
        if (GV.vSave.CurrLevel == 2 && GV.vSave.CurrWorld == 5 && GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room)
            return "Doppelgänger";
        if (GV.vSave.CurrLevel == 1 && GV.vSave.CurrWorld == 6 && GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room)
            return "Alma Mater";
        // The upper bound is drawn again on each check, and Range(1,3) gives 1 or 2, so the lists
        // are shuffled once or twice.
        for (int i = 0; i <UnityEngine.Random.Range(1,3); i++) {
            MyTools.reshuffle(GI.BossFirstNames);
            MyTools.reshuffle(GI.BossLastNames);
        }
        return GI.BossFirstNames[0] + " " + GI.BossLastNames[0];
    }


}
