/*
 * Runs a boss enemy's health, phases and summons. Init adds the maxHP of every held mini boss to
 * the boss's maxHP. On a new init it also fills the health bar, caches the sibling MonsterCtl and
 * AudioCtl and lays out a per-type set of obstacles in the room. ChangeHP clamps health, redraws
 * the bar and, for non-Officer types while the player is in the boss room, calls CheckState.
 * CheckState moves the boss through None, FullLife, HalfLife and LittleLife and starts one
 * coroutine per phase. Each phase coroutine loops only while cBossState still names its phase.
 * Teacher and Officer spawns go through GetRandomDood, whose spawning flag allows one spawn at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Shares its GameObject with a MonsterCtl, which supplies the room, animator, spawn points and
/// HP_ctl. Init must run before ChangeHP or FixedUpdate, because both read tr and currMonster.
/// </summary>
public class BossCtl : MonoBehaviour
{
    /// <summary>
    /// Every entry must carry an HP_ctl, because Init reads its maxHP on every call. For the
    /// Librarian, GoHalfLife appends its freshly spawned doodles here.
    /// </summary>
    public List<Transform> MiniBossHolded;

    /// <summary>
    /// Starts from the inspector value and grows on each Init by the held mini bosses' maxHP. For
    /// the Librarian, GoHalfLife sets it to 0 before calling Init(false), so afterwards it is just
    /// the held mini bosses' sum.
    /// </summary>
    public float maxHP = 100;
    /// <summary>
    /// ChangeHP keeps this between 0 and maxHP.
    /// </summary>
    public float currHP;
    /// <summary>
    /// Its fillAmount is set to currHP / maxHP on every ChangeHP call that gets that far.
    /// </summary>
    public Image HPBarImage;

    /// <summary>
    /// Wait between firing the DoSummon animation trigger and actually spawning the summon or
    /// bullet.
    /// </summary>
    public float AnimShootDelay = 1f;
    /// <summary>
    /// Pause after each Librarian summon or Monk bullet. GetRandomDood also holds its spawning flag
    /// for this long.
    /// </summary>
    public float BulletDelay = 1f;

    /// <summary>
    /// Only CheckState moves this forward, and only one way. Because each phase loop tests it on
    /// every pass, advancing it ends the previous phase's loop at that loop's next check.
    /// </summary>
    public eBossState cBossState;
    /// <summary>
    /// Picks the obstacle layout in Init and the behaviour in every phase coroutine.
    /// </summary>
    public eBossType cBossType;

    public Transform tr;
    private GameObject go;
    /// <summary>
    /// BossBullets entries are picked at random for Librarian summons and Monk bullets.
    /// BossPhase1[0] is the Monk's obstacle prefab, and BossPhase2[0] and [1] are spawned as phase
    /// effects.
    /// </summary>
    public GameObject[] BossBullets, BossPhase1, BossPhase2, BossPhase3;
    /// <summary>
    /// Rebuilt empty at the start of GoFullLife. For the Librarian it is filled with summons, which
    /// GoHalfLife then turns into doodles.
    /// </summary>
    public List<GameObject> Survivors;

    public MonsterCtl currMonster;
    public AudioCtl cAudioCtl;
    /// <summary>
    /// Set at the start of GetRandomDood and cleared only after BulletDelay plus SpawnDelay. Any
    /// call that arrives meanwhile exits at once.
    /// </summary>
    public bool spawning; //заспавнен
    /// <summary>
    /// Only its length is read. When it is empty, spawns use the monster's random spawn point;
    /// otherwise one of three fixed local positions is used.
    /// </summary>
    public Transform[] SpawnPointsDoodle;
    public float SpawnDelay;

    /// <summary>
    /// Pass false to re-add the held mini bosses' HP to maxHP without redoing the health bar,
    /// state, component lookups or room layout.
    /// </summary>
    public void Init(bool bNewInit = true)
    {
        tr = transform;
        go = gameObject;
        //check mini boss
        foreach (Transform t in MiniBossHolded)
        {
            // Example: a base maxHP of 100 plus two held mini bosses of 50 each gives 200.
            maxHP += t.GetComponent<HP_ctl>().maxHP;
        }
        if (bNewInit)
        {
            HPBarImage = GV.cGuiCtl.BossHp;
            // Healing by more than maxHP lets the clamp set currHP to exactly maxHP whatever it
            // was before, e.g. 0 + 201 becomes 200. This call comes before currMonster is fetched,
            // so unless currMonster was already set, ChangeHP stops after the bar update and
            // starts no phase.
            ChangeHP(-maxHP - 1f);
            // Returning to None makes the next ChangeHP in the boss room start FullLife again.
            cBossState = eBossState.None;
            currMonster = go.GetComponent<MonsterCtl>();
            Survivors = new List<GameObject>();
            cAudioCtl = go.GetComponent<AudioCtl>();
            // Places obstacles at fixed local positions under the room's RoomObjs, then moves the
            // boss to its own fixed spot. The two Exploded obstacles get damage tied to the boss's
            // health.
            if (cBossType == eBossType.Officer)
            {
                Vector3 tmpPos = new Vector3(-3.683554f, -2.55f, 0.1f);
                GameObject tmpGo = GV.cPrefabCtl.GetRandomObstacle(eCellType.Exploded, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);
                // The cast truncates, so a maxHP of 201 gives (int)140.7 = 140.
                tmpGo.GetComponent<DamagerCtl>().BaseDamage = (int)(maxHP * 0.7f);

                tmpPos = new Vector3(-3.683554f, -1.7025423f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-2.8571076f, -1.7025423f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-2.0306616f, -2.55f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-3.683554f, 2.534746f, 0.1f);
                tmpGo = GV.cPrefabCtl.GetRandomObstacle(eCellType.Exploded, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);
                tmpGo.GetComponent<DamagerCtl>().BaseDamage = (int)(maxHP * 0.7f);

                tmpPos = new Vector3(-2.8571076f, 1.6872885f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Unbreakable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, 2.534746f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Unbreakable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(4.580909f, -2.55f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Unbreakable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-1.2042153f, 0.83983064f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Unbreakable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, 1.6872885f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Spikes, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, 0.83983064f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Spikes, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, -0.0076270103f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Spikes, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(4.580909f, 1.6872885f, 0.1f);
                tr.localPosition = tmpPos;
            }
            // The second Teacher block below sets tr.localPosition again, so its value is the one
            // that remains.
            if (cBossType == eBossType.Teacher)
            {
                Vector3 tmpPos = new Vector3(4.580909f, 1.6872885f, 0.1f);
                tr.localPosition = tmpPos;
            }
            // Each obstacle is a BossPhase1[0] copy whose ObstacleCtl is initialised with the boss
            // room, so that prefab must carry an ObstacleCtl.
            if (cBossType == eBossType.Monk)
            {
                Vector3 tmpPos = new Vector3(-3.683554f, -2.55f, 0.1f);
                GameObject tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(-3.683554f, -1.7025423f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(-2.8571076f, -1.7025423f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(-2.0306616f, -2.55f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(-3.683554f, 2.534746f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(-2.8571076f, 1.6872885f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, 2.534746f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(4.580909f, -2.55f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(-1.2042153f, 0.83983064f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, 1.6872885f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(3.7544622f, 0.83983064f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);

                tmpPos = new Vector3(5.4073544f, -0.0076270103f, 0.1f);
                tmpGo = GV.cPrefabCtl.SpawnObj(BossPhase1[0], tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs);
                tmpGo.GetComponent<ObstacleCtl>().Init(currMonster.cRoom);
            }
            // Lays out only Destroyable obstacles, then places the boss.
            if (cBossType == eBossType.Teacher)
            {
                Vector3 tmpPos = new Vector3(-3.683554f, -2.55f, 0.1f);
                GameObject tmpGo = GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-3.683554f, -1.7025423f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-2.8571076f, -1.7025423f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-2.0306616f, -2.55f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-3.683554f, 2.534746f, 0.1f);
                tmpGo = GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-2.8571076f, 1.6872885f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, 2.534746f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(4.580909f, -2.55f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(-1.2042153f, 0.83983064f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(2.1015697f, 1.6872885f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(3.7544622f, 0.83983064f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(5.4073544f, -0.0076270103f, 0.1f);
                GV.cPrefabCtl.GetRandomObstacle(eCellType.Destroyable, tmpPos, Quaternion.identity, Vector3.one, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);

                tmpPos = new Vector3(0.44867706f, -0.85508466f, 0.1f);

                // When the saved flag is set, DepthCtl is switched off and z is set to 10000. This
                // pairs with ChangeHP, which in that case, during battle, skips the phases and
                // starts KillBill.
                if (GV.vSave.bBigBossKilled)
                {
                    gameObject.GetComponent<DepthCtl>().enabled = false;
                    tmpPos = new Vector3(0.44867706f, -0.85508466f, 10000f);
                }
                tr.localPosition = tmpPos;

            }
        }
    }

    /// <summary>
    /// After one second, sets the monster's HP_ctl value to 1 and then passes a hit the size of
    /// maxHP through HP_ctl.ChangeHP with false.
    /// </summary>
    public IEnumerator KillBill()
    {
        yield return new WaitForSeconds(1f);
        currHP = 0;
        if (currHP <= 0)
        {
            currMonster.cHPCtl.currHP = 1;
        }
        currMonster.cHPCtl.ChangeHP((int)maxHP, false);
    }

    /// <summary>
    /// A positive cDamage lowers health and a negative one heals. For example, with maxHP 100 and
    /// currHP 60, a cDamage of 25 leaves 35, and a cDamage of -60 gives 120, clamped to 100.
    /// </summary>
    public void ChangeHP(float cDamage)
    {
        currHP = currHP - cDamage;
        if (currHP > maxHP) currHP = maxHP;
        if (currHP < 0) currHP = 0;

        // A Teacher with the saved flag set, whose room is in battle and whose monster has an
        // HP_ctl, skips the bar and phases. Each such call starts its own KillBill.
        if (GV.vSave.bBigBossKilled && cBossType == eBossType.Teacher)
        {
            if (currMonster != null && currMonster.cRoom.GRStatus == tGameRoomStatus.battle )
            {
                if (currMonster.cHPCtl != null)
                {
                    StartCoroutine(KillBill());
                    return;
                }
            }
        }


        if (HPBarImage != null) HPBarImage.fillAmount = currHP / maxHP;

        // Unity's overloaded bool check, so a destroyed MonsterCtl also stops here.
        if (!currMonster) return;

        // True for every non-Teacher type, and for a Teacher only while the saved flag is unset.
        if ((GV.vSave.bBigBossKilled == false && cBossType == eBossType.Teacher) || cBossType != eBossType.Teacher)
        {
            // Non-Officer bosses advance phases only while the player's current room is the boss
            // room.
            if (cBossType != eBossType.Officer)
            {
                if (GV.cDungeon.CurrentRoom == currMonster.cRoom)
                {
                    CheckState();
                }
            }
            if (cBossType == eBossType.Officer)
            {
                // Officers never reach CheckState. Their first qualifying hit only shows the name
                // and sets FullLife, and only when this is the monster's own boss controller.
                if (GV.cDungeon.CurrentRoom == currMonster.cRoom && tr == currMonster.cBossCtl.tr && cBossState == eBossState.None)
                {
                    StartCoroutine(ShowMininBossName());
                    cBossState = eBossState.FullLife;
                }
            }

            // A Teacher forwards only positive damage to the monster's HP_ctl, and heals are not
            // mirrored. Once the boss is at 0, the HP_ctl value is set to 1 before the hit.
            if (cBossType == eBossType.Teacher && cDamage > 0)
            {
                if (currHP <= 0)
                {
                    currMonster.cHPCtl.currHP = 1;
                }
                currMonster.cHPCtl.ChangeHP((int)cDamage, false);
            }
        }
    }
    /// <summary>
    /// Shows the name panel for three seconds, only when the label exists and GV.cGT is eGT.ZT. The
    /// same test is repeated after the wait before the panel is hidden.
    /// </summary>
    public IEnumerator ShowMininBossName()
    {

        if (GV.cGuiCtl.cMiniBossName != null && GV.cGT == eGT.ZT)
        {
            GV.cGuiCtl.cMiniBossName.text = DoodlesLoader.GI.GetMiniBossName();
            GV.cGuiCtl.cMiniBossName.transform.parent.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(3f);
        if (GV.cGuiCtl.cMiniBossName != null && GV.cGT == eGT.ZT)
        {
            GV.cGuiCtl.cMiniBossName.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The three checks run in order within one call, so a single large hit can pass through every
    /// phase at once. Example: maxHP 100, one hit from 100 down to 20 gives a ratio of 0.2, which
    /// sets FullLife, then HalfLife, then LittleLife and starts all three coroutines.
    /// </summary>
    public void CheckState()
    {
        if (cBossState == eBossState.None)
        {
            StartCoroutine(ShowMininBossName());
            cBossState = eBossState.FullLife;
            if (cAudioCtl)
            {
                cAudioCtl.PlayStart(-0.3f);
            }
            // The animator's Phase integer follows the state: 1, 2, then 3.
            currMonster.cAnim.SetInteger("Phase", 1);
            StartCoroutine(GoFullLife());
        }
        if (currHP / maxHP <= 0.5 && cBossState == eBossState.FullLife)
        {
            cBossState = eBossState.HalfLife;
            currMonster.cAnim.SetInteger("Phase", 2);
            StartCoroutine(GoHalfLife());
        }
        if (currHP / maxHP <= 0.3 && cBossState == eBossState.HalfLife)
        {
            cBossState = eBossState.LittleLife;
            currMonster.cAnim.SetInteger("Phase", 3);
            StartCoroutine(GoLittleLife());
        }
    }

    /// <summary>
    /// Chooses a spot, shows a teleport effect for half a second, waits 0.2 s and spawns there.
    /// Officers get a specific doodle with scaled damage plus an artefact; other types get a random
    /// doodle linked back to this boss. The spawning flag then stays set for BulletDelay plus
    /// SpawnDelay.
    /// </summary>
    public IEnumerator GetRandomDood()
    {
        if (spawning) yield break;
        if (GV.GameStatus != tStatus.run) yield break;
        // A dead boss never spawns, and a paused game skips the spawn entirely instead of delaying
        // it.
        if (currHP <= 0) yield break;
        spawning = true;
        Vector3 tmpLocalPos;
        if (SpawnPointsDoodle.Length == 0)
        {
            tmpLocalPos = currMonster.GetRandomSp();
        }
        else
        {
            // Random.Range with ints excludes the maximum, so iRND is 0, 1 or 2. A result of 0
            // keeps the first position.
            int iRND = Random.Range(0, 3);
            tmpLocalPos = new Vector3(2.1015697f, -0.0076270103f, 0.1f);
            if (iRND == 1) { tmpLocalPos = new Vector3(2.1015697f, -0.85508466f, 0.1f); }
            if (iRND == 2) { tmpLocalPos = new Vector3(2.9280162f, -1.7025423f, 0.1f); }
        }

        GameObject TpObj = GV.cPrefabCtl.SpawnObj(GV.cPrefabCtl.TeleportEffectOut, tmpLocalPos, Quaternion.identity, Vector3.zero, currMonster.cRoom.cGameRoom.RoomObjs);
        TpObj.GetComponent<DestroyAfter>().DestrAfter(0.5f);
        yield return new WaitForSeconds(0.2f);


        GameObject currRoomObj;
        int tmpDoodId = 4017;
        if (cBossType == eBossType.Officer)
        {
            currRoomObj = GV.cDoodlesMngr.GetDoodle(tmpDoodId, tmpLocalPos, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);
            // Example: a maxHP of 200 gives (int)58.0 = 58.
            currRoomObj.GetComponent<DamagerCtl>().BaseDamage = (int)(maxHP * 0.29f);
            GV.cArtefactMngr.GetArt(2, tmpLocalPos, currMonster.cRoom.cGameRoom.RoomObjs);
        }
        else
        {
            currRoomObj = GV.cDoodlesMngr.GetRandomDood(tmpLocalPos, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);
            // Linking back through cBossCtl lets the spawned monster refer to this boss.
            currRoomObj.GetComponent<MonsterCtl>().cBossCtl = this;
        }
        currRoomObj.SetActive(true);
        // Example: BulletDelay 1 and SpawnDelay 2 keep spawning set for 3 s. The once-a-second
        // phase loops therefore get a new spawn roughly every 3.2 s.
        yield return new WaitForSeconds(BulletDelay);

        yield return new WaitForSeconds(SpawnDelay);
        spawning = false;
    }

    /// <summary>
    /// Shakes the room, waits one second, applies the Monk's movement settings and then loops while
    /// the state stays FullLife. Librarians summon here, and Teachers and Officers request doodles.
    /// </summary>
    public IEnumerator GoFullLife()
    {
        if (currHP <= 0) yield break;
        Survivors = new List<GameObject>();
        GV.cDungeon.CurrentRoom.cGameRoom.GetComponentInChildren<MyShake>().Shake(1f, 0.05f);
        yield return new WaitForSeconds(1);
        if (cBossType == eBossType.Monk)
        {
            currMonster.DoodStr.DoodMove = 6;
            currMonster.MaxSpeed = 3;
        }
        while (cBossState == eBossState.FullLife)
        {
            // Rechecked on every pass because the loop only ends on a state change.
            if (currHP <= 0) yield break;
            if (cBossType == eBossType.Librarian)
            {
                currMonster.cAnim.SetTrigger("DoSummon");
                yield return new WaitForSeconds(AnimShootDelay);
                Vector3 tmpLocalPos = currMonster.GetRandomSp();
                GameObject TpPre = BossBullets[Random.Range(0, BossBullets.Length)];
                // The damage is written onto the chosen BossBullets entry itself before it is
                // passed to SpawnObj.
                TpPre.GetComponent<DamagerCtl>().BaseDamage = currMonster.DoodStr.DoodAttackDamage * 50;
                GameObject TpObj = GV.cPrefabCtl.SpawnObj(TpPre, tmpLocalPos, Quaternion.identity, Vector3.zero, currMonster.cRoom.cGameRoom.RoomObjs);
                TpObj.transform.localScale = Vector3.one;
                HP_ctl tmpHP = TpObj.GetComponent<HP_ctl>();
                tmpHP.cRoom = currMonster.cRoom;
                // Example: a prefab maxHP of 100 with a BaseMobHP of 50 gives 200. currHP is then
                // filled, and ChangeHP(0) applies the new values without damage.
                tmpHP.maxHP += GV.MyHeroWeapon.BaseMobHP * 2;
                tmpHP.currHP = tmpHP.maxHP;
                tmpHP.ChangeHP(0);
                if (tmpHP.GetComponent<AudioCtl>())
                {
                    tmpHP.GetComponent<AudioCtl>().PlayStart(0.2f);
                }
                // GoHalfLife turns the summons recorded here into doodles.
                Survivors.Add(TpObj);
                yield return new WaitForSeconds(BulletDelay);
            }

            if (cBossType == eBossType.Teacher)
            {
                StartCoroutine(GetRandomDood());
            }
            if (cBossType == eBossType.Officer)
            {
                StartCoroutine(GetRandomDood());
            }

            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// After a shake and a one-second wait, the Monk slows its own firing, the Calypso drops a
    /// phase effect, and the Librarian converts its summons. Then the loop runs while the state
    /// stays HalfLife.
    /// </summary>
    public IEnumerator GoHalfLife()
    {
        if (currHP <= 0) yield break;
        GV.cDungeon.CurrentRoom.cGameRoom.GetComponentInChildren<MyShake>().Shake(1f, 0.05f);
        yield return new WaitForSeconds(1);
        if (cBossType == eBossType.Monk)
        {
            currMonster.BulletDelay = 5;
        }
        if (cBossType == eBossType.Calypso)
        {
            Vector3 tmpV3 = tr.localPosition;
            GameObject tmpExpl = GV.cPrefabCtl.SpawnObj(BossPhase2[0], tmpV3, tr.localRotation, tr.localScale, tr.parent);
            if (tmpExpl.GetComponent<AudioCtl>())
            {
                tmpExpl.GetComponent<AudioCtl>().PlayStart(0.2f);
            }
            if (!tmpExpl.gameObject.activeSelf)
            {
                tmpExpl.gameObject.SetActive(true);
            }
            if (tmpExpl.GetComponent<DestroyAfter>() != null)
            {
                tmpExpl.GetComponent<DestroyAfter>().DestrAfter(10f);
            }
        }

        if (cBossType == eBossType.Librarian)
        {
            // All capsule colliders are disabled before any conversion starts, because the loop
            // below yields between summons.
            for (int i = 0; i < Survivors.Count; i++)
            {
                if (Survivors[i] != null)
                {
                    CapsuleCollider[] tmpCCs = Survivors[i].GetComponents<CapsuleCollider>();
                    foreach (CapsuleCollider t in tmpCCs)
                    {
                        if (t != null) t.enabled = false;
                    }
                }
            }

            for (int i = 0; i < Survivors.Count; i++)
            {
                if (Survivors[i] != null)
                {
                    Vector3 tmpV3 = Survivors[i].transform.localPosition;
                    HP_ctl tmpHP = Survivors[i].GetComponent<HP_ctl>();
                    // The cast applies to maxHP before the multiply, e.g. 250.7 becomes 250 and
                    // then 1250 damage.
                    tmpHP.ChangeHP((int)tmpHP.maxHP * 5);
                    yield return new WaitForSeconds(0.1f);
                    GameObject goAttacker = GV.cDoodlesMngr.GetRandomDood(tmpV3, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom);
                    goAttacker.GetComponent<MonsterCtl>().cBossCtl = this;
                    MiniBossHolded.Add(goAttacker.transform);
                    // This heal is clamped to the current maxHP, which only grows when Init runs
                    // below.
                    ChangeHP(-goAttacker.GetComponent<MonsterCtl>().cHPCtl.maxHP);
                }
            }
            if (Survivors.Count > 0)
            {
                // maxHP becomes just the held mini bosses' sum while currHP stays put. Example: a
                // sum of 300 with currHP 50 gives a ratio of about 0.17, so the next CheckState
                // moves to LittleLife.
                maxHP = 0; Init(false);
            }
        }


        while (cBossState == eBossState.HalfLife)
        {
            if (cBossType == eBossType.Monk)
            {
                // Fires one bullet per active, non-null boss spawn point, waiting AnimShootDelay
                // before each bullet and BulletDelay after it.
                foreach (Transform CurrSpawnPoint in currMonster.BossSP)
                {
                    if (CurrSpawnPoint == null) continue;
                    if (CurrSpawnPoint.gameObject.activeSelf == false) continue;

                    currMonster.cAnim.SetTrigger("DoSummon");
                    yield return new WaitForSeconds(AnimShootDelay);
                    GameObject PreBullet = BossBullets[Random.Range(0, BossBullets.Length)];
                    GameObject bullet = GV.cPrefabCtl.SpawnObj(PreBullet, CurrSpawnPoint.localPosition, CurrSpawnPoint.localRotation, Vector3.zero, CurrSpawnPoint);
                    bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    // Detaching to world space makes the position and scale set next use world
                    // values.
                    bullet.transform.parent = null;
                    bullet.transform.position = CurrSpawnPoint.position;
                    bullet.transform.localScale = CurrSpawnPoint.localScale;
                    if (!bullet.gameObject.activeSelf) bullet.SetActive(true);
                    BulletCtl cBulletCtl = bullet.GetComponent<BulletCtl>();
                    cBulletCtl.InitCtls();
                    bullet.GetComponent<DamagerCtl>().BaseDamage = currMonster.DoodStr.DoodAttackDamage * 50;
                    bullet.GetComponent<DamagerCtl>().DamageType = eDamageType.Doodledmg;
                    bullet.GetComponent<BulletCtl>().Init(eDamageType.Doodledmg);
                    bullet.transform.parent = null;
                    // After init, the bullet is moved onto the hero's position.
                    bullet.transform.position = GV.MyHero.transform.position;
                    yield return new WaitForSeconds(BulletDelay);
                }
            }
            if (cBossType == eBossType.Teacher)
            {
                StartCoroutine(GetRandomDood());
            }
            if (cBossType == eBossType.Officer)
            {
                StartCoroutine(GetRandomDood());
            }

            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// The Monk resets its firing and speed and spawns two BossPhase2 effects with doodle damage;
    /// its coroutine then ends without a loop. Teachers and Officers shake the room, and a living
    /// Teacher summons head mini bosses. Teachers and Officers then loop on GetRandomDood while the
    /// state stays LittleLife.
    /// </summary>
    public IEnumerator GoLittleLife()
    {
        if (currHP <= 0) yield break;
        if (cBossType == eBossType.Monk)
        {
            currMonster.BulletDelay = 0f;
            currMonster.DoodStr.DoodMove = 6;
            currMonster.MaxSpeed = 2;

            Vector3 tmpV3 = tr.localPosition;
            GameObject tmpExpl = GV.cPrefabCtl.SpawnObj(BossPhase2[0], tmpV3, tr.localRotation, tr.localScale, tr.parent);
            if (tmpExpl.GetComponent<AudioCtl>())
            {
                tmpExpl.GetComponent<AudioCtl>().PlayStart(0.2f);
            }
            if (!tmpExpl.gameObject.activeSelf)
            {
                tmpExpl.gameObject.SetActive(true);
            }
            if (tmpExpl.GetComponent<DestroyAfter>() != null)
            {
                tmpExpl.GetComponent<DestroyAfter>().DestrAfter(10f);
            }
            if (tmpExpl.GetComponent<ExplotionCtl>() != null)
            {
                tmpExpl.GetComponent<ExplotionCtl>().Init(eDamageType.Doodledmg);
            }
            tmpExpl = GV.cPrefabCtl.SpawnObj(BossPhase2[1], tmpV3, tr.localRotation, tr.localScale, tr.parent);
            if (tmpExpl.GetComponent<AudioCtl>())
            {
                tmpExpl.GetComponent<AudioCtl>().PlayStart(0.2f);
            }
            if (!tmpExpl.gameObject.activeSelf)
            {
                tmpExpl.gameObject.SetActive(true);
            }
            if (tmpExpl.GetComponent<DestroyAfter>() != null)
            {
                // This second effect lasts 1 s, against the 10 s of the first.
                tmpExpl.GetComponent<DestroyAfter>().DestrAfter(1f);
            }
            if (tmpExpl.GetComponent<ExplotionCtl>() != null)
            {
                tmpExpl.GetComponent<ExplotionCtl>().Init(eDamageType.Doodledmg);
            }
        }
        if (cBossType == eBossType.Teacher || cBossType == eBossType.Officer)
        {
            GV.cDungeon.CurrentRoom.cGameRoom.GetComponentInChildren<MyShake>().Shake(1f, 0.05f);
            yield return new WaitForSeconds(1);
            if (currHP <= 0) yield break;
            if (cBossType == eBossType.Teacher)
            {
                currMonster.cBossCtl = this;
                // The summon count grows with BaseMobHP, e.g. a BaseMobHP of 200 gives 200 / 100 +
                // 1 = 3 mini bosses.
                for (int i = 0; i < (GV.MyHeroWeapon.BaseMobHP / 100 + 1); i++)
                {
                    Vector3 tmpLocalPos = currMonster.GetRandomSp();
                    GameObject TpObj = GV.cPrefabCtl.SpawnObj(GV.cPrefabCtl.TeleportEffectOut, tmpLocalPos, Quaternion.identity, Vector3.zero, currMonster.cRoom.cGameRoom.RoomObjs);
                    TpObj.GetComponent<DestroyAfter>().DestrAfter(0.5f);
                    yield return new WaitForSeconds(0.2f);
                    GameObject goAttacker = GV.cDoodlesMngr.GetHeadMiniBoss(tmpLocalPos, currMonster.cRoom.cGameRoom.RoomObjs, currMonster.cRoom, this);
                    goAttacker.GetComponent<DepthCtl>().enabled = true;
                }
                // maxHP is not reset here before Init(false), unlike the Librarian path, so the
                // held mini bosses' HP is added on top of the current value.
                if (Survivors.Count > 0)
                {
                    Init(false);
                }
            }
            yield return new WaitForSeconds(1);
            while (cBossState == eBossState.LittleLife)
            {
                if (cBossType == eBossType.Teacher)
                {
                    StartCoroutine(GetRandomDood());
                }
                if (cBossType == eBossType.Officer)
                {
                    StartCoroutine(GetRandomDood());
                }

                yield return new WaitForSeconds(1f);
            }
        }
    }
    /// <summary>
    /// Runs only while the scene is loaded, the game is running and the player is in the boss room.
    /// </summary>
    void FixedUpdate()
    {
        if (!SceneManager.GetActiveScene().isLoaded) return;
        if (GV.GameStatus != tStatus.run) return;
        if (GV.cDungeon.CurrentRoom != currMonster.cRoom) return;

        Vector3 direction = GV.MyHero.transform.position - tr.position;
        // With a = atan2 in degrees, this is (180 - |a|) * sign(a), and Unity's Mathf.Sign returns
        // 1 for 0. So a hero to the right gives 180, above gives 90, to the left gives 0 and below
        // gives -90.
        float tmpAngle = ((180f) - (Mathf.Abs(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg))) * Mathf.Sign(Mathf.Atan2(direction.y, direction.x));
        if (currMonster != null && currMonster.cAnim != null)
            currMonster.cAnim.SetFloat("WeaponY", tmpAngle);
    }
}
