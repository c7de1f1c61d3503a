/*
 * Holds the prefabs, sprites, materials and audio set in the inspector, and registers itself as
 * GV.cPrefabCtl in Start so other code spawns through it. The Get methods pick a prefab from a
 * per-world PrefabContainer in Worlds, indexed by the saved world number minus one and by enum
 * values for room, wall or cell type. They hand it to SpawnObj, which reuses a pooled instance or
 * instantiates one and places it in the parent's local space. GetRandomSp searches outward in a
 * spiral for a free spot, Init pre-fills instances ahead of use, and the intro coroutine plays a
 * pending ending mission before showing the end screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class PrefabCtl : MonoBehaviour {
    public Sprite[] BulletModSprites = new Sprite[30];
    //=========Разный стафф=====
    public GameObject OAETrail;
    public GameObject AudioPrefab;
    public GameObject DropItem;
    public GameObject BombExpl;
    public GameObject HeroExpl;
    public GameObject[] CurseAnim;
    public Sprite[] CurseSprites;
    public Sprite ClearSprite;
    public GameObject Shield;
    public GameObject ShieldEffect;
    public GameObject[] MiniBosses;
    public GameObject[] Bosses;
    public GameObject TeleportEffectOut;
    public GameObject DeathGG;
    public PrefabContainer[] Worlds;
    public GameObject[] Bullets;
    /// <summary>
    /// Init spawns and deactivates 20 instances of each prefab listed here.
    /// </summary>
    public GameObject[] IntoCache; //для переноса в кэш
    //=========Материалы=====
    public Material[] DestrMaterials;
    public Material DefaultSpriteMat;
    public Material RedSpriteMat;
    public Material KilledSpriteMat;
    //=====Объекты для одного мира (word)=====
    public GameObject[] Portals_out;
    public GameObject PreHealEffect;
    public Sprite QuestionMark;
    public Sprite[] RoomMiniSprites;
    //=====Объекты для разных эл.энергии=====
    public GameObject[] CamParticlesTop;
    public GameObject[] CamParticlesDown;
    //=====INTRO======
    public Sprite[] InfoBgSprites;
    public AudioClip[] InfoBgAudio;
    public GameObject[] goLoops;
    [HideInInspector]
    public AudioCtl cAudioCtl;
    public GameObject goIntroRender;
    public AudioClip LastClip = null;
    /// <summary>
    /// Set by GetRandomSp to one past the last attempt it checked.
    /// </summary>
    public int lastIdx;
#region InPrefabCtl
    /// <summary>
    /// Checked in both PlayIntro and the coroutine so only one intro runs at a time. It is cleared
    /// when the coroutine finishes.
    /// </summary>
    private bool PlayingIntro = false;
    public void PlayIntro() {
        if (PlayingIntro) return;
        StartCoroutine(iePlayIntro());
    }

    /// <summary>
    /// Hides the GUI and lowers the music, then pauses the game after 0.5 seconds. tmpMId stays 0,
    /// so it starts the first TheEndStaff mission and polls every 0.3 seconds until that mission is
    /// no longer active. It then records the mission ID in TakenMissions, removes it with
    /// RemoveAt(0) and saves. The GUI comes back, the music is set to 0.65, and the end screen
    /// follows whether or not a mission ran.
    /// </summary>
    IEnumerator iePlayIntro() {
        if (PlayingIntro) yield break;
        PlayingIntro = true;
        GV.cGuiCtl.GuiBody.SetActive(false);
        GV.cGuiCtl.SetMusicVol(0.4f);
        yield return new WaitForSeconds(0.5f);
        GV.GameStatus = tStatus.pause;
        int tmpMId = 0;
        if (MissionLoader.GI.TheEndStaff.Count != 0) {  
            tmpMId = 0;
            GV.cMissionsCtl.StartMission(MissionLoader.GI.TheEndStaff[tmpMId], true, false, eMisType.Normal);
            var tmpM = GV.cMissionsCtl.GetMissionByID(MissionLoader.GI.TheEndStaff[tmpMId], false);
            while (tmpM.bActive) {
                yield return new WaitForSeconds(0.3f);
                if (tmpM == null) break;
            }
            MyTools.ArrAdd(GV.vSave.TakenMissions, MissionLoader.GI.TheEndStaff[tmpMId]);
            MissionLoader.GI.TheEndStaff.RemoveAt(0);
            GV.Save();
        }
        GV.cGuiCtl.GuiBody.SetActive(true);
        PlayingIntro = false;
        CheckTheEnd();
        GV.cGuiCtl.SetMusicVol(0.65f);
    }
    
    /// <summary>
    /// Re-checks missions and achievements, resets saved progress to world 1 level 1 and saves. It
    /// then pauses and shows the end panel with its localized title and a visible cursor.
    /// </summary>
    public void CheckTheEnd() {
        GV.cMissionsCtl.CheckMissions();
        AchiveLoader.CheckAchives();
        GV.vSave.CurrWorld = 1;
        GV.vSave.CurrLevel = 1;
        GV.Save();
        GV.GameStatus = tStatus.pause;
        GV.cGuiCtl.GuiTheEnd.TheEndText.text = LangLoader.GI.CheckAndReplace("ТРИУМФ");
        GV.cGuiCtl.GuiTheEnd.Init();
        GV.ShowCursor();
        GV.cGuiCtl.GuiTheEnd.gameObject.SetActive(true);
    }
#endregion
    /// <summary>
    /// World numbers start at 1 but Worlds starts at 0, while CurrLevel indexes the sprite array
    /// directly: world 2, level 3 reads Worlds[1].PortalsOutSprites[3].
    /// </summary>
    public Sprite GetPortalOutSprite() {
        int n = GV.vSave.CurrWorld - 1;
        PrefabContainer cPrefabContainer = Worlds[n];
        return cPrefabContainer.PortalsOutSprites[GV.vSave.CurrLevel];
    }
    public Sprite GetPortalInSprite() {
        int n = GV.vSave.CurrWorld - 1;
        PrefabContainer cPrefabContainer = Worlds[n];
        return cPrefabContainer.PortalsInSprites[GV.vSave.CurrLevel];
    }
    void Start () {
        GV.cPrefabCtl = this;
        // An empty inspector array becomes 10 null slots, so index lookups below 10 get null
        // instead of an out-of-range error.
        if (CurseAnim.Length == 0) CurseAnim = new GameObject[10];
    }
	
    /// <summary>
    /// A zero scale or an identity rotation means the prefab's own local scale or rotation is used,
    /// so identity cannot be forced through this method. Prefabs with a PoolCtl come from their
    /// pool and all others are instantiated. The instance is activated and parented, then its
    /// position, rotation and scale are set as local values under cParent, or as world values when
    /// cParent is null.
    /// </summary>
    public GameObject SpawnObj(GameObject cPrefab, Vector3 cPos, Quaternion cRot, Vector3 clocalScale, Transform cParent) {
        Vector3 _localScale = clocalScale;
        if (_localScale == Vector3.zero) _localScale = cPrefab.transform.localScale;
        Quaternion _rot = cRot;
        if (_rot == Quaternion.identity) _rot = cPrefab.transform.localRotation;
        GameObject cGO;
        var tmpPool = cPrefab.GetComponent<PoolCtl>();
        if (tmpPool != null) {
            cGO = tmpPool.GetPooledInstance(null);
        }
        else {
            cGO = Instantiate(cPrefab);
        }
        cGO.SetActive(true);
        cGO.transform.parent = cParent;
        cGO.transform.localScale = _localScale;
        cGO.transform.localPosition = cPos;
        cGO.transform.localRotation = _rot;
        return cGO;
    }

    /// <summary>
    /// Starting from 0, GetRandomSp makes at most 401 attempts (0 to 400) and then returns
    /// Vector3.zero.
    /// </summary>
    int MAX_TRIES = 400; //для рандомного места, если занято тоже место
    /// <summary>
    /// A deterministic spiral search, not a random one. Candidates start from TrFrom.localPosition
    /// plus cOffSet and are tried in order of num_tries until one is both free and in bounds.
    /// </summary>
    public Vector3 GetRandomSp(int num_tries, Transform TrFrom, float fRadius, Vector3 cOffSet = default, bool bNeedLocal = true, float fRadiusOverlap = 0.35f, Transform TrCheck = null) {
        if (num_tries > MAX_TRIES) return Vector3.zero;
        int n = num_tries;
        Vector3 cPos = TrFrom.localPosition;
        int _addCoef = num_tries;
        // Attempt k sits at an angle of 10k degrees from +y toward +x. The radius factor 1 + k/20
        // uses integer division, so the ring grows by fRadius every 20 attempts while a full turn
        // takes 36. For example, k = 9 gives sin 1 and cos 0, an offset of (fRadius, 0); k = 40
        // gives 3 × fRadius at 400°, that is 40°.
        float _locSin = Mathf.Sin(num_tries*10 * Mathf.Deg2Rad);
        float _locCos = Mathf.Cos(num_tries*10 * Mathf.Deg2Rad);
        cPos.x = cPos.x + fRadius * (1 + (_addCoef /20)) * _locSin + cOffSet.x;
        cPos.y = cPos.y + fRadius * (1 + (_addCoef /20)) * _locCos + cOffSet.y;
        // The candidate is mapped through TrFrom into world space and flattened to TrFrom's z
        // before the overlap test. A capsule with equal ends is a sphere of radius fRadiusOverlap.
        Vector3 cPosWord = TrFrom.TransformPoint(cPos);
        cPosWord.z = TrFrom.position.z;
        Collider[] hitColliders = Physics.OverlapCapsule(cPosWord, cPosWord, fRadiusOverlap);
        lastIdx = num_tries + 1;
        // A spot counts as free when nothing is hit, or when the only hit belongs to TrCheck. It
        // is accepted only if its local x lies in (-4.6, 5.6) and y in (-2.5, 2.3); otherwise the
        // next attempt follows by recursion.
        if (hitColliders.Length == 0 || (hitColliders.Length == 1 && hitColliders[0].transform == TrCheck)) {
            if (cPos.x < 5.6f && cPos.x > -4.6f && cPos.y < 2.3f && cPos.y > -2.5f) {
                // With bNeedLocal the candidate is returned as computed; otherwise it is mapped
                // through TrFrom to world space without the z flattening.
                return bNeedLocal ? cPos : TrFrom.TransformPoint(cPos);
            }
        }
        return GetRandomSp(num_tries + 1, TrFrom, fRadius, cOffSet, bNeedLocal, fRadiusOverlap, TrCheck);
    }

    public GameObject GetPortalOut(Vector3 cPos, Quaternion cRot, Vector3 clocalScale, Transform cParent, Room cRoom, int cCurrWorld = -1) {
        // The default -1 means the saved world, turned into an index into Portals_out that starts
        // at 0. An empty slot returns null.
        if (cCurrWorld == -1) cCurrWorld = GV.vSave.CurrWorld - 1;
        GameObject cPrefab = Portals_out[cCurrWorld];
        if (cPrefab == null) return null;
        return SpawnObj(cPrefab, cPos, cRot, clocalScale, cParent);
    }
    /// <summary>
    /// Выбирает обелиск для типа комнаты
    /// </summary>
    /// <param name="cRoomType">Тип комнаты</param>
    /// <param name="cPos">Позиция координаты в локальных координатах</param>
    /// <param name="cRot">Вращение в локальной системе координат</param>
    /// <param name="clocalScale">Размер в локальной системе координат</param>
    /// <param name="cParent">Трансформ Objs</param>
    /// <param name="cRoom">Пробрасываем комнату</param>
    /// <param name="cCurrWorld">Если -1, то текущий, если больше или рано 0, то дя конкретного Word</param>
    public GameObject GetRandomObelisk(eRoomType cRoomType, Vector3 cPos, Quaternion cRot, Vector3 clocalScale, Transform cParent, Room cRoom, int cCurrWorld = -1) {
        if (cRoomType == eRoomType.none || cRoomType == eRoomType.battle_room || cRoomType == eRoomType.boss_room || cRoomType == eRoomType.miniboss_room || cRoomType == eRoomType.library_room) return null;
        if (cCurrWorld == -1) cCurrWorld = GV.vSave.CurrWorld - 1; //Если -1, то подбераем текущий, если больше, то указанный в Worlds - массиве
        PrefabContainer cPrefabContainer = Worlds[cCurrWorld];
        GameObjContainer cGOContainer = cPrefabContainer.Obelisks[(int)cRoomType];
        // Random.Range with ints excludes its upper bound, so with 15 entries the pick comes from
        // indexes 0 to 10.
        GameObject cPrefab = cGOContainer.GameObjs[Random.Range(0, Mathf.Min(11, cGOContainer.GameObjs.Length))]; //ограничен 11 - это текущие обелиски

        // In SI mode, a quest_end room with a nonzero TargetMissionType uses that value as the
        // index instead, and it is not limited to 11.
        if (GV.cGT == eGT.SI && cRoomType == eRoomType.quest_end && GV.vSave.TargetMissionType != 0) {
            cPrefab = cGOContainer.GameObjs[GV.vSave.TargetMissionType];
        }
        if (cPrefab == null) return null;
        GameObject cGO = SpawnObj(cPrefab, cPos, cRot, clocalScale, cParent);
        var cObelisk =  cGO.GetComponent<ObeliskCTL>();
        if (cObelisk != null) {
            cObelisk.cParent = cParent;
            cObelisk.Init();
        }
        // boss_coins prefabs carry obelisks in their children, and each one gets the same parent
        // and an Init call.
        if (cRoomType == eRoomType.boss_coins) {
            ObeliskCTL[] cObelisks = cGO.GetComponentsInChildren<ObeliskCTL>();
            foreach (ObeliskCTL rObelisk in cObelisks) {
                if (rObelisk != null) {
                    rObelisk.cParent = cParent;
                    rObelisk.Init();
                }
            }
        }
        return cGO;
    }
    /// <summary>
    /// Выбирает стену для типа комнаты и типа стены
    /// </summary>
    /// <param name="cRoomType">Тип комнаты</param>
    /// <param name="cRoomWallType">Тип стены</param>
    /// <param name="cPos">Позиция координаты в локальных координатах</param>
    /// <param name="cRot">Вращение в локальной системе координат</param>
    /// <param name="clocalScale">Размер в локальной системе координат</param>
    /// <param name="cParent">Трансформ Objs</param>
    /// <param name="cRoom">Пробрасываем комнату</param>
    /// <param name="cCurrWorld">Если -1, то текущий, если больше или рано 0, то дя конкретного Word</param>
    public GameObject GetRandomWall(eRoomType cRoomType, eRoomWallType cRoomWallType, Vector3 cPos, Quaternion cRot, Vector3 clocalScale, Transform cParent, Room cRoom, int cCurrWorld = -1) {
        if (cRoomType == eRoomType.none) return null;
        if (cCurrWorld == -1) cCurrWorld = GV.vSave.CurrWorld - 1; //Если -1, то подбераем текущий, если больше, то указанный в Worlds - массиве
        PrefabContainer cPrefabContainer = Worlds[cCurrWorld];
        // Walls are looked up in two levels: RoomWalls by room type, then its GameObjContainers by
        // wall type, with a uniform pick from that list.
        GameObjContainer cGOContainer = cPrefabContainer.RoomWalls[(int)cRoomType];
        GameObjContainer cGOCont = cGOContainer.GameObjContainers[(int)cRoomWallType];
        GameObject cPrefab = cGOCont.GameObjs[Random.Range(0, cGOCont.GameObjs.Length)];
        if (cPrefab == null) return null;
        GameObject cGO = SpawnObj(cPrefab, cPos, cRot, clocalScale, cParent);
        var cRoomWall = cGO.GetComponent<RoomWallCtl>();
        if (cRoomWall != null) {
            cRoomWall.Init(cRoom);
        }
        return cGO;
    }
    /// <summary>
    /// Выбират любой препядствие, либо точно по количеству
    /// </summary>
    /// <param name="cObstacleType">Тип препядствия eCellType</param>
    /// <param name="cPos">Позиция координаты в локальных координатах</param>
    /// <param name="cRot">Вращение в локальной системе координат</param>
    /// <param name="clocalScale">Размер в локальной системе координат</param>
    /// <param name="cParent">Трансформ Objs</param>
    /// <param name="cRoom">Пробрасываем комнату</param>
    /// <param name="cCurrWorld">Если -1, то текущий, если больше или рано 0, то дя конкретного Word</param>
    public GameObject GetRandomObstacle(eCellType cObstacleType, Vector3 cPos, Quaternion cRot, Vector3 clocalScale, Transform cParent, Room cRoom, int cCurrWorld = -1) {
        if (cCurrWorld == -1) cCurrWorld = GV.vSave.CurrWorld - 1; //Если -1, то подбераем текущий, если больше, то указанный в Worlds - массиве
        PrefabContainer cPrefabContainer = Worlds[cCurrWorld];
        GameObjContainer cGOContainer  = cPrefabContainer.Obstacles[(int)cObstacleType];
        // A cell type with no obstacle container returns null before any pick is made.
        if (cGOContainer == null) return null;
        GameObject cPrefab = cGOContainer.GameObjs[Random.Range(0, cGOContainer.GameObjs.Length)];
        if (cPrefab == null) return null;
        GameObject cGO = SpawnObj(cPrefab, cPos, cRot, clocalScale, cParent);
        var cObst = cGO.GetComponent<ObstacleCtl>();
        if (cObst != null) {
            cObst.Init(cRoom);
        }
        return cGO;
    }
    public GameObject GetObstacleExpl(eCellType cObstacleType, Vector3 cPos, Quaternion cRot, Vector3 clocalScale, Transform cParent, int cCurrWorld = -1) {
        // Unlike the other lookups, the default index here comes from GV.vSave.InWorld rather than
        // CurrWorld.
        if (cCurrWorld == -1) cCurrWorld = GV.vSave.InWorld - 1; //Если -1, то подбераем текущий, если больше, то указанный в Worlds - массиве
        PrefabContainer cPrefabContainer = Worlds[cCurrWorld];
        GameObjContainer cGOContainer = cPrefabContainer.ObstaclesExpl[(int)cObstacleType];
        GameObject cPrefab = cGOContainer.GameObjs[Random.Range(0, cGOContainer.GameObjs.Length)];
        if (cPrefab == null) return null;
        return SpawnObj(cPrefab, cPos, cRot, clocalScale, cParent);
    }
    /// <summary>
    /// Tries the Resources path SpriteName, then defSpriteName, and falls back to ClearSprite. A
    /// missing sprite therefore yields ClearSprite rather than null, as long as ClearSprite is set.
    /// </summary>
    public Sprite GetSprite(string SpriteName, string defSpriteName = "") {
        Sprite cSprite = Resources.Load<Sprite>(SpriteName);
        if (cSprite != null) {
            return cSprite;
        } else {
            cSprite = Resources.Load<Sprite>(defSpriteName);
            if (cSprite != null) {
                return cSprite;
            } else {
                return ClearSprite;
            }
        }
    }

    public GameObject GetShip(eRaceType cRaceType, eShipClass cShipClass, Vector3 cPos, Quaternion cRot, Vector3 clocalScale, Transform cParent, int cCurrWorld = -1) {
        if (cRaceType == eRaceType.none) return null;
        // Here Worlds is indexed by race type minus one, and the ship by its class, not by the
        // saved world.
        PrefabContainer cPrefabContainer = Worlds[(int)cRaceType - 1];  //Поидее займёт меньше памяти, чем список в корабле
        GameObject cPrefab = cPrefabContainer.Ships[(int)cShipClass];
        if (cPrefab == null) return null;
        return SpawnObj(cPrefab, cPos, cRot, clocalScale, cParent);
    }
    
    /// <summary>
    /// Pre-fills instances by spawning, and at once deactivating, 20 of each IntoCache prefab and
    /// 30 of the hero weapon's PreBullet. Zero scale and identity rotation are passed so prefab
    /// defaults apply. It then turns on only the camera particle objects whose index equals
    /// CurrWorld, used here without the minus one, so world 2 activates element 2.
    /// </summary>
    public void Init() {
        GameObject cGO;
        foreach (GameObject go in IntoCache) {
            for (int i = 0; i < 20; i++) {
                cGO = SpawnObj(go, Vector3.zero, Quaternion.identity, Vector3.zero, null);
                cGO.SetActive(false);
            }
        }
        for (int i = 0; i < 30; i++) {
            cGO = SpawnObj(GV.MyHeroWeapon.PreBullet, Vector3.zero, Quaternion.identity, Vector3.zero, null);
            cGO.SetActive(false);
        }
        for (int i = 0; i < CamParticlesDown.Length; i++) {
            if (CamParticlesDown[i] != null) {
                CamParticlesDown[i].SetActive(i == GV.vSave.CurrWorld);
            }
        }
        for (int i = 0; i < CamParticlesTop.Length; i++) {
            if (CamParticlesTop[i] != null) {
                CamParticlesTop[i].SetActive(i == GV.vSave.CurrWorld);
            }
        }
    }
}
