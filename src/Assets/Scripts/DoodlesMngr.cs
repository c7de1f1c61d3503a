/*
 * Builds monster instances for rooms from numeric IDs. GetDoodle looks the ID up in the loader's
 * DoodlesStaff table, picks a prefab by ID range, instantiates it under a parent, and sets its
 * speed, attack, damage and HP from the table entry and the current world. The random, mini-boss
 * and boss spawners choose an ID, then wire BossCtl and head parts around GetDoodle's result.
 * GetDoodSprite resolves portrait sprites. Start publishes the instance as GV.cDoodlesMngr, which
 * GetBoss itself calls through.
 */
using UnityEngine;

public class DoodlesMngr : MonoBehaviour {

    public DoodlesMngr() {

    }

    /// <summary>
    /// Returns null when the ID is absent from DoodlesStaff or the chosen prefab slot is null;
    /// otherwise the new object is already registered with csRoom.
    /// </summary>
    public GameObject GetDoodle(int DoodID, Vector3 DoodPos,Transform trParent,Room csRoom) {
        GameObject cDoodle = null;
        DoodlesString cDoodlesString;
        if (DoodlesLoader.GI.DoodlesStaff.TryGetValue(DoodID, out cDoodlesString)) {
            // Dropping the first digit gives the group index, e.g. 10512 becomes 512 and 20803
            // becomes 803.
            int cDoodGroupIndex = int.Parse(DoodID.ToString().Substring(1));
            GameObject TargetPrefab= null;
            // 10512 maps to MiniBosses[12] and 20803 to Bosses[3]; any other ID indexes the
            // current world's Monsters list directly, e.g. 10012 gives Monsters[12].
            if (DoodID >= 10500 && DoodID < 20800)
                TargetPrefab = GV.cPrefabCtl.MiniBosses[(cDoodGroupIndex - 500)];
            else if (DoodID >= 20800 && DoodID < 20900)
                TargetPrefab = GV.cPrefabCtl.Bosses[(cDoodGroupIndex - 800)];
            else {
                // CurrWorld is one-based here, so world 1 uses Worlds[0].
                PrefabContainer cCurWorldPrefabs = GV.cPrefabCtl.Worlds[GV.vSave.CurrWorld-1];
                TargetPrefab = cCurWorldPrefabs.Monsters[(cDoodGroupIndex)];
            }
            if (TargetPrefab != null) {
                cDoodle = GameObject.Instantiate(TargetPrefab, TargetPrefab.transform.position, TargetPrefab.transform.rotation);
                cDoodle.SetActive(true);
                cDoodle.transform.parent = trParent;
                // Assigning transform.parent keeps the world scale, so the prefab's scale is
                // reapplied as the local scale; DoodPos is likewise taken relative to trParent.
                cDoodle.transform.localScale = TargetPrefab.transform.localScale;
                cDoodle.transform.localPosition = DoodPos;

                MonsterCtl cMonsterCtl = cDoodle.GetComponent<MonsterCtl>();
                cMonsterCtl.DoodStr = cDoodlesString;
                cMonsterCtl.cLevel = cDoodlesString.DoodLvl;
                cMonsterCtl.MaxSpeed = cDoodlesString.DoodMove / 2.0f;
                // A longer attack range shortens the reload, e.g. range 4 gives 3 plus a random
                // offset in [-1, 1]; only a negative result is replaced by 1.
                cMonsterCtl.BulletReloadCooldown = 5 - cDoodlesString.DoodAttackRange / 2.0f + Random.Range(-1.0f, 1.0f);
                if (cMonsterCtl.BulletReloadCooldown < 0)
                    cMonsterCtl.BulletReloadCooldown = 1;
                cMonsterCtl.BulletStartSpeed = cDoodlesString.DoodAttackRange * 2.0f;
                // Damage grows with the hero's max HP, e.g. attack 3 and MaxHP 70 give (3 + 10) *
                // 50 = 650.
                cDoodle.GetComponent<DamagerCtl>().BaseDamage = (cDoodlesString.DoodAttackDamage+GV.MyHero.HeroParam.MaxHP/7) * 50;
                cMonsterCtl.cRoom = csRoom;
                // The first move timer is picked between 1 and the prefab's value plus one.
                cMonsterCtl.MoveTimer = Random.Range(1.0f, cMonsterCtl.MoveTimer+1);
                csRoom.currMonsters++;
                csRoom.cGameRoom.arrMonster.Add(cMonsterCtl);

                HP_ctl cMonsterHP = cDoodle.GetComponent<HP_ctl>();
                cMonsterHP.cRoom = csRoom;
                // The table HP and the world number add to the prefab's HP, e.g. DoodMaxHP 4 in
                // world 2 adds (4 + 1) * 50 = 250.
                cMonsterHP.maxHP = cMonsterHP.maxHP + (cDoodlesString.DoodMaxHP + GV.vSave.CurrWorld - 1) * 50;
                cMonsterHP.currHP = cMonsterHP.maxHP;
                cMonsterHP.ChangeHP(0, false, eSkill.None, eDamageType.none);

                // The shield bar starts empty, so only shielded monsters show it filled.
                if(cMonsterHP.HPShieldBarSprite)
                    cMonsterHP.HPShieldBarSprite.transform.localScale= new Vector3(0, cMonsterHP.HPShieldBarSprite.transform.localScale.y);
                // Two independent rolls from 0..4 match in 5 of 25 cases, so one monster in five
                // gets a shield.
                if ((Random.Range(0, 5) == Random.Range(0, 5))) {
                    // The shield is half the old max and is added to it, e.g. 600 becomes 900 with
                    // a 300 shield, and the bar below is filled to 300 / 900.
                    cMonsterHP.currShieldHP = cMonsterHP.maxHP*0.5f;
                    cMonsterHP.maxHP+= cMonsterHP.currShieldHP;
                    cMonsterHP.currHP = cMonsterHP.maxHP;
                    cMonsterHP.bShielded = true;
                    cMonsterHP.ChangeHP(0, false, eSkill.None, eDamageType.none);
                    if (cMonsterHP.ShieldSP != null) {
                        if (cMonsterHP.HPShieldBarSprite)
                            cMonsterHP.HPShieldBarSprite.transform.localScale = new Vector3(cMonsterHP.currShieldHP/ cMonsterHP.currHP, cMonsterHP.HPShieldBarSprite.transform.localScale.y);
                        cMonsterHP.ShieldBody = GameObject.Instantiate(GV.cPrefabCtl.Shield, cMonsterHP.ShieldSP.position, cMonsterHP.ShieldSP.rotation);
                        cMonsterHP.ShieldBody.transform.parent = cMonsterHP.ShieldSP;
                        cMonsterHP.ShieldBody.transform.localScale = cMonsterHP.ShieldSP.localScale;
                        cMonsterHP.ShieldBody.transform.localRotation = cMonsterHP.ShieldSP.localRotation;
                        cMonsterHP.ShieldBody.SetActive(true);
                    }
                }
                // Init runs last, after every stat and room link above is set.
                cMonsterCtl.Init();
            }
        }
        return cDoodle;
    }

    /// <summary>
    /// Under game type SI the sprite is named from the ID and SpriteType, otherwise from
    /// DoodFaceName. A missing sprite falls back to DefSpite, and null is returned if both are
    /// missing.
    /// </summary>
    public Sprite GetDoodSprite(DoodlesString TmpDoodStr, string SpriteType, Sprite DefSpite) {
        Sprite vret;
        if (GV.cGT==eGT.SI)
            vret = Resources.Load<Sprite>("spSsi_" + TmpDoodStr.DoodID.ToString() + "_" + SpriteType);
        else
            vret = Resources.Load<Sprite>(TmpDoodStr.DoodFaceName);
        if (vret != null)
            return vret;
        if (DefSpite != null)
            return DefSpite;
        return vret;
    }

    public GameObject GetRandomDood(Vector3 DoodPos, Transform trParent,Room csRoom) {
        int cDoodId= DoodlesLoader.GI.GetNextFromDoodleRandom();
        return GetDoodle(cDoodId, DoodPos, trParent, csRoom);
    }

    public GameObject GetRandomMiniBoss(Vector3 DoodPos, Transform trParent, Room csRoom) {
        int cDoodId = DoodlesLoader.GI.GetNextFromMiniBossMove();
        GameObject cMiniBoss = GetDoodle(cDoodId, DoodPos, trParent, csRoom);
        // An ID that yields no object falls back to an ordinary random monster, which gets no boss
        // wiring.
        if (cMiniBoss == null)
            return GetRandomDood(DoodPos, trParent, csRoom);

        MonsterCtl cMonsterCtl = cMiniBoss.GetComponent<MonsterCtl>();

        BossCtl cBossCtl = cMiniBoss.GetComponent<BossCtl>();
        cMonsterCtl.cBossCtl = cBossCtl;
        // The body is listed first, then one head per BossSP spawn point, each placed at its spawn
        // point's origin; BossCtl.Init runs only after the list is complete.
        cBossCtl.MiniBossHolded.Add(cMiniBoss.transform);
        csRoom.BossRoom = cMonsterCtl;
        for(int i=0; i<cMonsterCtl.BossSP.Length; i++) {
            GameObject cMiniBossHead = GetHeadMiniBoss(Vector3.zero, cMonsterCtl.BossSP[i], csRoom, cBossCtl);
            cBossCtl.MiniBossHolded.Add(cMiniBossHead.transform);
        }
        cBossCtl.Init(true);

        return cMiniBoss;
    }

    public GameObject GetHeadMiniBoss(Vector3 DoodPos, Transform trParent, Room csRoom, BossCtl pBossCtl, int cDoodID=-1) {
        int cHeadId;
        if (cDoodID != -1)
            cHeadId = cDoodID;
        else
            cHeadId = DoodlesLoader.GI.GetNextFromMiniBossShot();
        GameObject cMiniMiniBoss = GetDoodle(cHeadId, DoodPos, trParent, csRoom);
        MonsterCtl cMonsterCtl = cMiniMiniBoss.GetComponent<MonsterCtl>();
        cMonsterCtl.cBossCtl = pBossCtl;
        cMiniMiniBoss.transform.parent = trParent;
        return cMiniMiniBoss;
    }


    public GameObject GetBoss(Vector3 DoodPos, Transform trParent, Room csRoom) {
        // The world number picks the boss, e.g. world 3 gives ID 20803 and so Bosses[3].
        int cDoodId = GV.vSave.CurrWorld+20800;
        GameObject cBossDood = GetDoodle(cDoodId, DoodPos, trParent, csRoom);
        MonsterCtl cMonsterCtl = cBossDood.GetComponent<MonsterCtl>();

        BossCtl cBossCtl = cBossDood.GetComponent<BossCtl>();
        cMonsterCtl.cBossCtl = cBossCtl;
        cBossCtl.MiniBossHolded.Add(cBossDood.transform);
        // Only the Calypso boss type gets heads, and null spawn points are skipped.
        if (cBossCtl.cBossType== eBossType.Calypso) {
            foreach (Transform cSP in cMonsterCtl.BossSP) {
                if (cSP != null) {
                    GameObject cMiniBossHead = GV.cDoodlesMngr.GetHeadMiniBoss(Vector3.zero, cSP, cMonsterCtl.cRoom, cBossCtl);
                    cBossCtl.MiniBossHolded.Add(cMiniBossHead.transform);
                }
            }
        }
        cBossCtl.Init(true);
        return cBossDood;
    }


    /// <summary>
    /// Returns null for an ID missing from DoodlesStaff.
    /// </summary>
    public DoodlesString GetDoodStrById(int DoodID) {
        DoodlesString cDoodlesString;
        if (DoodlesLoader.GI.DoodlesStaff.TryGetValue(DoodID, out cDoodlesString))
            return cDoodlesString;
        return null;
    }


    void Start () {
        // Registers this instance globally; GetBoss spawns heads through this reference.
        GV.cDoodlesMngr = this;
	}

}
