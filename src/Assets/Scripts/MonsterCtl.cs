/*
 * Drives one monster. Init caches sibling components and starts the CheckState coroutine, which
 * wakes about once a second to pick a movement vector, count down the move and reload timers, and
 * call Shoot. FixedUpdate zeroes velocity whenever the game, room or monster state forbids motion,
 * and otherwise feeds velocity to the animator and flips the sprite. Shoot starts SpawnBullet,
 * which fires volleys or summons and clears bShooting when it finishes. The trigger callbacks
 * react to contact by rewriting MoveTimer and Kicking, which CheckState reads along with bShooting
 * and isKicked to decide whether the monster may move or fire.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MonsterCtl : MonoBehaviour
{
    /// <summary>
    /// CheckState lowers this by one per tick, about once a second, and picks a new move once it is
    /// no longer positive. The trigger callbacks set it to -1 to force a move on the next tick, or
    /// to 10000000 to hold the monster in place.
    /// </summary>
    public float MoveTimer;
    /// <summary>
    /// MoveTimer is reset to this after each move. With 3 it goes 3, 2, 1, 0, so the next move
    /// comes on the fourth tick, about every four seconds.
    /// </summary>
    public float MoveTimerCooldown = 3f;
    /// <summary>
    /// Axis moves use this speed and random diagonal moves use half of it on each axis. Chase
    /// vectors are normalized to it before any multipliers.
    /// </summary>
    public float MaxSpeed = 5;

    private Transform tr;
    private GameObject go;

    public Room cRoom;
    public AudioCtl cAudioCtl;
    public HP_ctl cHPCtl;
    public Rigidbody Rigi;
    public Animator cAnim;
    private CurseCtl cCurse;
    private DamagerCtl cDamagerCtl;

    /// <summary>
    /// Set only during the 0.1 s window in ieDoKick. While it is set, FixedUpdate, CheckState,
    /// RotateWeapon and SpawnBullet all treat the monster as halted.
    /// </summary>
    public bool isKicked;
    public int mID;

    public int cLevel = 1;
    /// <summary>
    /// When true, random moves include the four diagonals and chasing the hero is off. This class
    /// only ever switches it to true, which it does at low health for shooting monsters.
    /// </summary>
    public bool NeedRandomMove = true;

    public DoodlesString DoodStr;
    public Transform WeaponHolder;

    public Transform[] BossSP;
    public BossCtl cBossCtl;

    public Transform SpawnSP;
    public Transform BodyTr;
    public Transform WeaponTr;
    public Transform SpawnHolder;

    /// <summary>
    /// Hidden in Init, then shown or hidden on each active CheckState tick depending on whether the
    /// room's aggression type is stels.
    /// </summary>
    public GameObject goStelsSeaker;

    //Default monster Steal and Pros ...
    public SpriteRenderer sprAgr;
    public Sprite spArg;
    public Sprite spStels;
    public Sprite spPass;

    /// <summary>
    /// When zero, CheckState writes the chosen vector straight into velocity. Any other value
    /// applies the vector as a force scaled by this factor.
    /// </summary>
    public float fForceAdd = 0;

    public GameObject oChosen;
    /// <summary>
    /// Rolled once in Init: two independent picks from 0 to 19 match with probability 1/20.
    /// </summary>
    public bool bChosen = false;
    // -1,-1 ; -1,0 ; -1,1 ; 0,-1 ; 0,1 ; 1,-1 ; 1,0 ; 1, 1   
    public float horiz;
    public float vert;
    /// <summary>
    /// Counts consecutive chase moves toward the first hero. After three it falls through to the
    /// else branch, which keeps one random move and resets the count to 0.
    /// </summary>
    public int isHeroLine;

    /// <summary>
    /// The largest MoveWeakness among the curse slots, recomputed before each move. A nonzero value
    /// divides the move speed, stops non-boss monsters from shooting and prevents teleport moves.
    /// </summary>
    public float Weakness;

    /// <summary>
    /// One hidden helper object per monster, created in Init and destroyed in OnDestroy.
    /// GetRandomSp reparents it under the room's RoomObjs so a random local position can be turned
    /// into a world position for the overlap test.
    /// </summary>
    private GameObject tmpPlaceHolder;
    /// <summary>
    /// The rest rotation of SpawnHolder, captured in Init. CheckState restores it between shots
    /// after aiming has turned the holder toward the hero.
    /// </summary>
    private Quaternion tmpSpawnHolderRot;

    /// <summary>
    /// Must run before the monster acts, because FixedUpdate and the coroutines use the Rigidbody,
    /// Animator and HP_ctl cached here. It also arms both timers and starts CheckState, plus
    /// RotateWeapon for rotating shooters.
    /// </summary>
    public void Init()
    {
        tr = transform;
        go = gameObject;

        cAnim = go.GetComponent<Animator>();
        Rigi = go.GetComponent<Rigidbody>();

        cBossCtl = go.GetComponent<BossCtl>();

        cHPCtl = go.GetComponent<HP_ctl>();

        if (SpawnSP == null)
            SpawnSP = tr;

        if (SpawnHolder)
            tmpSpawnHolderRot = SpawnHolder.localRotation;

        if (GV.cGT == eGT.SI && sprAgr != null && spPass != null)
            sprAgr.sprite = spPass;

        if (goStelsSeaker !=null)
            goStelsSeaker.SetActive(false);

        // Half a cooldown brings the first move forward. With 3 the timer goes 1.5, 0.5, -0.5, so
        // the first move is chosen on the third tick.
        MoveTimer = MoveTimerCooldown / 2;

        // Reload is also counted in CheckState ticks. A value of 0.5 drops to -0.5 after one tick,
        // so the first shot can come on the second tick.
        BulletReloadTimer = BulletReloadCooldown;

        cAudioCtl = go.GetComponent<AudioCtl>();
        cCurse = go.GetComponent<CurseCtl>();
        if (cCurse)
            cCurse.Init();
        cDamagerCtl = go.GetComponent<DamagerCtl>();

        // Show-type monsters start invulnerable and open up only while shooting or while touching
        // the hero.
        if(DoodStr.tDoodWeak == eDoodWeak.Show)
            bVulnerable = false;

        if (tmpPlaceHolder == null)
        {
            tmpPlaceHolder = new GameObject();
            tmpPlaceHolder.name = name + "_PH";
        }

        // Rotating shooters spin the common parent of their spawn points, taken from the first
        // point, so all points turn together.
        if (BulletSpawnPoints.Length != 0)
            if (DoodStr.tDoodAttak == eDoodAttak.ShotRotate)
            {
                WeaponHolder = BulletSpawnPoints[0].parent;
                StartCoroutine("RotateWeapon");
            }

        bChosen = Random.Range(0, 20) == Random.Range(0, 20);

        // The marker is parented to the monster at its local origin so it follows it.
        if (bChosen && oChosen != null)
        {
            GameObject goChosen = Instantiate(oChosen, tr.position, tr.rotation);
            goChosen.transform.parent = tr;
            goChosen.transform.localPosition = Vector3.zero;
            goChosen.SetActive(true);
        }

        // CheckState loops until the monster is killed and makes the once-a-second movement and
        // shooting decisions.
        StartCoroutine("CheckState");
    }

    /// <summary>
    /// The placeholder lives under the room's RoomObjs, not under the monster, so it has to be
    /// destroyed explicitly.
    /// </summary>
    private void OnDestroy()
    {
        if (tmpPlaceHolder)
            Destroy(tmpPlaceHolder);
    }

    // проверка допустимого передвижения в зависимости от текущей комнаты после кика
    public void DoKick(Vector3 KickDir)
    {
        StartCoroutine(ieDoKick(KickDir));
    }

    /// <summary>
    /// Kicks are ignored for bosses, for every monster while the current room is a boss or miniboss
    /// room, and while a kick is already running. The force is 30000 times KickDir. After 0.1 s the
    /// velocity saved before the kick is restored and isKicked is cleared.
    /// </summary>
    public IEnumerator ieDoKick(Vector3 KickDir)
    {
        if (isKicked) yield break;
        if (cBossCtl != null) yield break;
        if (GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.miniboss_room) yield break;

        isKicked = true;
        Vector3 tmpV = Rigi.velocity;
        Rigi.AddForce(KickDir * 30000);
        yield return new WaitForSeconds(0.1f);
        Rigi.velocity = tmpV;
        isKicked = false;
    }

    // Поворот оружия
    private IEnumerator RotateWeapon()
    {
        // The speed is fixed per monster when the coroutine starts: between -7 and 7 degrees every
        // 0.2 s, so at most 35 degrees per second, with the sign choosing the spin direction.
        float RotateSpead = Random.Range(-7f,7f);
        while (true)
        {
            // Rotation pauses outside battle and while the monster is kicked or dead, but the loop
            // itself keeps running.
            if (GV.GameStatus == tStatus.run
                && (cRoom.GRStatus == tGameRoomStatus.battle)
                && !isKicked
                && !cHPCtl.killed
                )
                WeaponHolder.Rotate(Vector3.forward, RotateSpead);
            yield return new WaitForSeconds(0.2f);
        }
    }

    // обновление информации по скорости
    void FixedUpdate()
    {
        // Nothing can be decided until the monster has a room and the dungeon has a current room.
        if (cRoom == null || GV.cDungeon == null)
            return;

        if (GV.cDungeon.CurrentRoom == null)
            return;

        // Halts the monster unless the game is running, the monster is alive and not kicked, and
        // either the room is in battle or, in SI mode, the room is passive or stels and is the
        // current room. Halting also zeroes MoveTimer, so a new move is picked on the first
        // CheckState tick after the halt ends.
        if (GV.GameStatus != tStatus.run
            || ((cRoom.GRStatus != tGameRoomStatus.battle) && (GV.cGT != eGT.SI || ((cRoom.cRoomAgrType != eRoomAgrType.passive) && (cRoom.cRoomAgrType != eRoomAgrType.stels)) || cRoom != GV.cDungeon.CurrentRoom))
            || cHPCtl.killed
            || isKicked
            )
        {
            MoveTimer = 0;
            if (Rigi)
            {
                Rigi.velocity = Vector3.zero;
            }
            return;
        }

        // The animator gets the raw velocity. MoveAbsHV is half of the larger axis speed, so
        // velocity (4, -6) gives 3.
        cAnim.SetFloat("VelocyX", Rigi.velocity.x);
        cAnim.SetFloat("VelocyY", Rigi.velocity.y);
        if (Mathf.Abs(Rigi.velocity.x) > Mathf.Abs(Rigi.velocity.y))
            cAnim.SetFloat("MoveAbsHV", Mathf.Abs(Rigi.velocity.x) / 2);
        else
            cAnim.SetFloat("MoveAbsHV", Mathf.Abs(Rigi.velocity.y) / 2);

        cAnim.SetBool("Move", Rigi.velocity != Vector3.zero);

        // Facing is set by the sign of the body's x scale: moving right gives a negative scale and
        // moving left a positive one. Mathf.Sign(0) is 1, so a purely vertical move faces the same
        // way as moving right. The weapon copies the body's sign.
        if (BodyTr != null && Rigi.velocity != Vector3.zero)
        {
            BodyTr.localScale = new Vector3(
                -Mathf.Sign(Rigi.velocity.x) * Mathf.Abs(BodyTr.localScale.x),
                BodyTr.localScale.y,
                BodyTr.localScale.z);
            if (WeaponTr != null)
                WeaponTr.localScale = new Vector3(
                    Mathf.Sign(BodyTr.localScale.x) * Mathf.Abs(WeaponTr.localScale.x),
                    WeaponTr.localScale.y,
                    WeaponTr.localScale.z);
        }
    }

    /// <summary>
    /// Because the check is num_tries &gt; MAX_TRIES, GetRandomSp makes up to 21 attempts (tries 0
    /// to 20) before giving up.
    /// </summary>
    private int MAX_TRIES = 20;

    /// <summary>
    /// Returns a position local to the room's RoomObjs, or Vector3.zero when every try hit a
    /// collider; callers treat zero as failure. With cNotNeedCheck set, the first random point is
    /// returned without any check.
    /// </summary>
    public Vector3 GetRandomSp(int num_tries = 0, bool cNotNeedCheck = false)
    {
        if (num_tries > MAX_TRIES)
        {
            return Vector3.zero;
        }

        tmpPlaceHolder.transform.parent = cRoom.cGameRoom.RoomObjs;

        // X spans 1/1.25 - 4.3 = -3.5 to 13/1.25 - 4.3 = 6.1, and Y spans about -0.76 to 3.85,
        // both in RoomObjs local units.
        tmpPlaceHolder.transform.localPosition = new Vector2(
            UnityEngine.Random.Range(1f, 13f) / 1.25f - 4.3f,
            UnityEngine.Random.Range(2f, 8f) / 1.3f - 2.3f);

        if (cNotNeedCheck)
            return tmpPlaceHolder.transform.localPosition;

        //Tryng
        Collider[] CurrCol = Physics.OverlapSphere(tmpPlaceHolder.transform.position, 0.5f);
        if (CurrCol.Length == 0)
        {
            return tmpPlaceHolder.transform.localPosition;
        }
        else
        {
            return GetRandomSp(num_tries + 1, false);
        }
    }

    /// <summary>
    /// For Show-type monsters this class sets it true during SpawnBullet and hero contact, and
    /// false otherwise.
    /// </summary>
    public bool bVulnerable = true;

    public bool bBulletVulnerable = true;
    /// <summary>
    /// Measured in CheckState ticks, not seconds, because BulletReloadTimer drops by one per tick.
    /// </summary>
    public float BulletReloadCooldown = 0.5f;
    public float BulletStartSpeed = 10;
    /// <summary>
    /// The number of volley rounds in SpawnBullet. Since it is a float, 1.5 still gives two rounds,
    /// because the loop runs while the counter is below it.
    /// </summary>
    public float ReapeatCnt = 1;
    /// <summary>
    /// The pause in seconds after each round, including the last one.
    /// </summary>
    public float ReapeatDelay = 0.2f;

    /// <summary>
    /// One iteration per second. Waits inside a move (the 0.5 s jump wind-up, the 0.4 s teleport)
    /// stretch that tick. The loop ends for good once the monster is killed, after zeroing its
    /// velocity and the animator speeds.
    /// </summary>
    private IEnumerator CheckState()
    {
        while (true)
        {
            if (cHPCtl.killed)
            {
                Rigi.velocity = Vector2.zero;
                cAnim.SetFloat("VelocyX", Rigi.velocity.x);
                cAnim.SetFloat("VelocyY", Rigi.velocity.y);
                yield break;
            }

            if (GV.GameStatus == tStatus.run)
            {
                // The same activity rule as FixedUpdate: the room is in battle, or SI mode with a
                // passive or stels current room.
                if ((cRoom.GRStatus == tGameRoomStatus.battle)
                    || (GV.cGT == eGT.SI && ((cRoom.cRoomAgrType == eRoomAgrType.passive) || (cRoom.cRoomAgrType == eRoomAgrType.stels)) && cRoom == GV.cDungeon.CurrentRoom))
                {
                    // Kicking stays set while the hero is in the trigger, so contact blocks move
                    // choice, animator updates and shooting for that tick.
                    if (!isKicked
                        && !cHPCtl.killed
                        && !Kicking
                        )
                    {
                        // A monster mid-volley (bShooting) keeps its timer at zero or below and
                        // picks no new move until SpawnBullet ends.
                        if (MoveTimer > 0)
                            MoveTimer--;
                        else if (!bShooting)
                        {
                            Weakness = 0;
                            if (cCurse != null)
                            {
                                // Expects aCurse to have at least ten entries. Only the strongest
                                // MoveWeakness counts; the values are not summed.
                                for(int i = 0; i < 10; ++i)
                                    if (cCurse.aCurse[i].MoveWeakness > Weakness)
                                        Weakness = cCurse.aCurse[i].MoveWeakness;
                            }

                            // Without NeedRandomMove only 0 to 4 are drawn: stop or one of four
                            // axis moves, each 1 in 5. With it, 0 to 8 adds the four diagonals at
                            // half speed per axis, so a diagonal move is about 0.71 of MaxSpeed
                            // long.
                            int cDir = Random.Range(0, 5);
                            if(NeedRandomMove)
                                cDir = Random.Range(0, 9);
                            Vector2 vDir = Vector2.zero;
                            switch (cDir)
                            {
                                case 1:
                                    vDir = new Vector2(MaxSpeed, 0);
                                    break;
                                case 2:
                                    vDir = new Vector2(0, -MaxSpeed);
                                    break;
                                case 3:
                                    vDir = new Vector2(-MaxSpeed, 0);
                                    break;
                                case 4:
                                    vDir = new Vector2(0, MaxSpeed);
                                    break;
        
                                case 5:
                                    vDir = new Vector2(MaxSpeed / 2, MaxSpeed / 2);
                                    break;
                                case 6:
                                    vDir = new Vector2(-MaxSpeed / 2, MaxSpeed / 2);
                                    break;                       
                                case 7:
                                    vDir = new Vector2(MaxSpeed / 2, -MaxSpeed / 2);
                                    break;
                                case 8:
                                    vDir = new Vector2(-MaxSpeed / 2, -MaxSpeed / 2);
                                    break;


                                case 0:
                                default:
                                    vDir = Vector2.zero;
                                    break;
                            }

                            // The vector starts as monster minus hero and is negated, which points
                            // it toward the first hero, then normalized to MaxSpeed. Only monsters
                            // with NeedRandomMove off in an aggressive room chase, and only for
                            // three moves in a row.
                            if (isHeroLine < 3 && !NeedRandomMove
                                && (cRoom.cRoomAgrType == eRoomAgrType.agressive))
                            {
                                isHeroLine++;
                                float tmpX = tr.position.x - GV.cDungeon.Heroes[0].transform.position.x;
                                float tmpY = tr.position.y - GV.cDungeon.Heroes[0].transform.position.y;
                                tmpX *= -1;
                                tmpY *= -1;

                                vDir = new Vector2(tmpX, tmpY).normalized * MaxSpeed;

                                // Below half health, shooters (any attack whose enum name contains
                                // Shot) wander randomly from then on, Kick and Punch attackers
                                // rush at 1.5 times speed, and bosses at 3 times. A boss with a
                                // Kick attack gets both, so MaxSpeed 5 becomes 22.5.
                                if (cHPCtl.currHP / cHPCtl.maxHP < 0.5)
                                {
                                    if (DoodStr.tDoodAttak.ToString().IndexOf("Shot") >= 0)
                                        NeedRandomMove = true;
                                    if (DoodStr.tDoodAttak == eDoodAttak.Kick
                                        || DoodStr.tDoodAttak == eDoodAttak.Punch)
                                    {
                                        vDir *= 1.5f;//Спешит подойти
                                    }

                                    if (cBossCtl != null)
                                    {
                                        vDir *= 3;
                                    }
                                }
                            }
                            else
                            {
                                isHeroLine = 0;
                            }

                            cAnim.SetFloat("Jump", 0);
                            // Jump attackers level with MyHero (within 0.5 in y) set Kick to the x
                            // offset, wind up for 0.5 s, then dash horizontally toward the hero at
                            // five times MaxSpeed.
                            if (DoodStr.tDoodAttak == eDoodAttak.Jump)
                                if (Mathf.Abs(tr.position.y - GV.MyHero.transform.position.y) < 0.5f)
                                {
                                    cAnim.SetFloat("Kick", GV.MyHero.transform.position.x - tr.position.x);
                                    cAnim.SetTrigger("PrepareShoot");
                                    yield return new WaitForSeconds(0.5f);                                    
                                    vDir = new Vector2(5 * MaxSpeed * Mathf.Sign(GV.MyHero.transform.position.x - tr.position.x), 0);
                                }

                            // Scales x and y by sin 45 and cos 45, both about 0.707, so (5, 0)
                            // becomes about (3.54, 0). This shrinks the vector rather than turning
                            // it.
                            if (DoodStr.tDoodMove == eDoodMove.Diagonal)//по диагонали
                                vDir = new Vector2(Mathf.Sin(45 * Mathf.Deg2Rad) * vDir.x, Mathf.Cos(45 * Mathf.Deg2Rad) * vDir.y);

                            // Weakness 2 halves the speed. The value 1000 stops the monster
                            // outright instead of dividing.
                            if (Weakness != 0)
                                vDir /= Weakness;

                            if (Weakness == 1000)
                                vDir =  Vector2.zero;


                            // Teleporters do not walk: they play the hide animation, wait 0.4 s
                            // and jump to a free random spot. The point is local to RoomObjs and
                            // is written into the monster's local position. If GetRandomSp fails,
                            // the monster stays where it is. A cursed teleporter skips this and
                            // moves normally at reduced speed.
                            if (DoodStr.tDoodMove == eDoodMove.Teleport && Weakness == 0)
                            {
                                vDir = Vector2.zero;
                                cAnim.SetTrigger("HideMonster");
                                yield return new WaitForSeconds(0.4f);
                                Vector3 tmpLocalPos = GetRandomSp(0);
                                if (tmpLocalPos != Vector3.zero)
                                    tr.localPosition = tmpLocalPos;
                            }

                            if(fForceAdd == 0)
                                Rigi.velocity = vDir;
                            else
                                Rigi.AddForce(fForceAdd * vDir);

                            // Because the cooldown restarts here, MoveTimerCooldown counts from
                            // the end of any jump or teleport wait.
                            MoveTimer = MoveTimerCooldown;
                        }

                        cAnim.SetFloat("VelocyX", Rigi.velocity.x);
                        cAnim.SetFloat("VelocyY", Rigi.velocity.y);
                        if (Mathf.Abs(Rigi.velocity.x) > Mathf.Abs(Rigi.velocity.y))
                            cAnim.SetFloat("MoveAbsHV", Mathf.Abs(Rigi.velocity.x) / 2);
                        else
                            cAnim.SetFloat("MoveAbsHV", Mathf.Abs(Rigi.velocity.y) / 2);

                        cAnim.SetBool("Move", Rigi.velocity != Vector3.zero);

                        if (BodyTr != null && Rigi.velocity != Vector3.zero)
                        {
                            BodyTr.localScale = new Vector3(
                                -Mathf.Sign(Rigi.velocity.x) * Mathf.Abs(BodyTr.localScale.x),
                                BodyTr.localScale.y,
                                BodyTr.localScale.z);
                            if (WeaponTr != null)
                                WeaponTr.localScale = new Vector3(

                                    Mathf.Sign(BodyTr.localScale.x) * Mathf.Abs(WeaponTr.localScale.x),
                                    WeaponTr.localScale.y,
                                    WeaponTr.localScale.z);
                        }

                        // In SI mode the indicator sprite follows the room's aggression type each
                        // tick. A missing sprite leaves the previous one in place.
                        if (GV.cGT == eGT.SI && sprAgr != null)
                        {
                            if (spPass != null && cRoom.cRoomAgrType == eRoomAgrType.passive)
                                sprAgr.sprite = spPass;
                            if (spArg != null && cRoom.cRoomAgrType == eRoomAgrType.agressive)
                                sprAgr.sprite = spArg;
                            if (spStels != null && cRoom.cRoomAgrType == eRoomAgrType.stels)
                                sprAgr.sprite = spStels;
                        }

                        if (goStelsSeaker != null)
                            goStelsSeaker.SetActive(cRoom.cRoomAgrType == eRoomAgrType.stels);

                        // The reload timer counts down by one per tick. Once it is not positive, a
                        // shooter fires only in an aggressive room and only if uncursed, unless it
                        // is a boss.
                        if (BulletReloadTimer > 0)
                            BulletReloadTimer--;
                        else
                            if (bShoot)
                            if (Weakness == 0 || (cBossCtl != null))
                        {
                            if (cRoom.cRoomAgrType == eRoomAgrType.agressive)
                                Shoot();
                        }

                        // The Platform animator flag is true only on the boss's own transform, and
                        // only while it holds more than one miniboss.
                        if (cBossCtl != null)
                        {
                            cAnim.SetBool("Platform", cBossCtl.MiniBossHolded.Count > 1 && tr == cBossCtl.tr);
                        }
                    }
                }
            }

            // Runs on every tick, even when the monster is inactive. Only the smaller axis is
            // jittered, by up to 20% of its own value: (5, 1) gets a y between 0.8 and 1.2, while
            // a pure axis move like (5, 0) stays straight.
            if (Rigi.velocity != Vector3.zero)
            {
                //Make monster a little nonlinear
                if (Mathf.Abs(Rigi.velocity.x) > Mathf.Abs(Rigi.velocity.y))
                    Rigi.velocity = new Vector2(Rigi.velocity.x, Rigi.velocity.y + Rigi.velocity.y * Random.Range(-20f, 20f) / 100);
                else
                    Rigi.velocity = new Vector2(Rigi.velocity.x + Rigi.velocity.x * Random.Range(-20f, 20f) / 100, Rigi.velocity.y);
            }

            // Between shots, SI shooters that aim at the hero get their SpawnHolder back to the
            // rotation saved in Init.
            if (!bShooting && bShoot && GV.cGT == eGT.SI && bShootIntoHero && SpawnHolder != null)
            {
                SpawnHolder.localRotation = tmpSpawnHolderRot;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    // монстр начал стрелять
    public float BulletReloadTimer;
    /// <summary>
    /// Called from CheckState. It returns early when the game is not running or the reload is not
    /// done. Otherwise it stops the monster and sets bShooting, which blocks new moves until
    /// SpawnBullet finishes. The reload restarts at once, so it counts down during the volley.
    /// </summary>
    public void Shoot()
    {
        if (GV.GameStatus != tStatus.run)
            return;

        if (BulletReloadTimer > 0)//0 это когда не нужно перезаряжаться
            return;

        bShooting = true;
        Rigi.velocity = Vector3.zero;

        cAnim.SetFloat("VelocyX", Rigi.velocity.x);
        cAnim.SetFloat("VelocyY", Rigi.velocity.y);

        StartCoroutine("SpawnBullet");
        BulletReloadTimer = BulletReloadCooldown;

    }

    // монстр умер, выстрелил несколько раз
    public void KilledShoot()
    {
        // Starts DoodDeathCntBullet SpawnBullet coroutines at once, so they overlap instead of
        // running in sequence. Each still applies its own state checks.
        for (int iter = 0; iter < DoodStr.DoodDeathCntBullet; ++iter)
        {
            StartCoroutine("SpawnBullet");
        }
    }

    /// <summary>
    /// Only active, non-null points fire, and each bullet is launched along its point's right axis.
    /// </summary>
    public Transform[] BulletSpawnPoints;
    public GameObject PreBullet;

    /// <summary>
    /// The pause in seconds after each bullet. Zero fires every point of a pass in the same frame.
    /// </summary>
    public float BulletDelay;
    /// <summary>
    /// The wait between the Shoot animation trigger and the first bullet.
    /// </summary>
    public float AnimShootDelay;
    /// <summary>
    /// Without a SpawnHolder, turns each spawn point toward the hero before it fires. In SI mode it
    /// also enables aiming the holder during hero contact.
    /// </summary>
    public bool bShootIntoHero = false;
    public bool bShoot;
    /// <summary>
    /// True from Shoot until SpawnBullet completes; CheckState picks no new move in the meantime.
    /// </summary>
    public bool bShooting;

    //Спавн пули
    IEnumerator SpawnBullet()
    {
        // Show-type monsters become vulnerable for the whole volley and close up again at the end.
        if (DoodStr.tDoodWeak == eDoodWeak.Show)
            bVulnerable = true;

        cAnim.SetTrigger("Shoot");

        yield return new WaitForSeconds(AnimShootDelay);

        // Fires ReapeatCnt rounds, each with DoodCntBullet passes over every spawn point. For
        // example, 2 rounds, 3 bullets and 2 points give 12 shots.
        for (int Cnt = 0; Cnt < ReapeatCnt; ++Cnt)
        {
            for (int iter = 0; iter < DoodStr.DoodCntBullet; ++iter)
            {
                foreach (Transform CurrSpawnPoint in BulletSpawnPoints)
                {
                    if (CurrSpawnPoint == null) continue;
                    if (!CurrSpawnPoint.gameObject.activeSelf)
                        continue;

                    // Checked before every shot, so a volley stops as soon as the room leaves
                    // battle or the monster dies or is kicked. The monster is halted and its next
                    // move is due at once. Unlike FixedUpdate, there is no SI passive exception
                    // here.
                    if (GV.GameStatus != tStatus.run
                        || (cRoom.GRStatus != tGameRoomStatus.battle)
                        || cHPCtl.killed
                        || isKicked
                        )
                    {
                        MoveTimer = 0;
                        Rigi.velocity = Vector3.zero;
                        yield break;
                    }

                    cAnim.SetTrigger("Shoot");

                    // Spawn attackers summon instead of firing. The spawn point's world position
                    // is converted into RoomObjs local space, a teleport effect appears there for
                    // 0.5 s, and 0.2 s later the object from GetRandomDood is placed there and
                    // activated.
                    if (DoodStr.tDoodAttak == eDoodAttak.Spawn)//Призыв новых доодлят в комнату
                    {
                        Vector3 tmpLocalPos = GetRandomSp(0);
                        tmpLocalPos = CurrSpawnPoint.position;
                        tmpLocalPos = cRoom.cGameRoom.RoomObjs.InverseTransformPoint(tmpLocalPos);

                        GameObject TpObj = GV.cPrefabCtl.SpawnObj(GV.cPrefabCtl.TeleportEffectOut,
                            tmpLocalPos,
                            Quaternion.identity,
                            Vector3.zero,
                            cRoom.cGameRoom.RoomObjs);

                        TpObj.GetComponent<DestroyAfter>().DestrAfter(0.5f);

                        yield return new WaitForSeconds(0.2f);

                        GameObject currRoomObj = GV.cDoodlesMngr.GetRandomDood(tmpLocalPos, cRoom.cGameRoom.RoomObjs, cRoom);
                        currRoomObj.SetActive(true);
                    }
                    else
                    {
                        //Направляем вектор пуль в героя для некоторых классов монстров
                        if (bShootIntoHero && SpawnHolder == null)
                        {
                            // Atan2 turns the offset to the hero into a z angle so the point's
                            // right axis faces the hero. A hero straight above gives 90 degrees.
                            Vector3 dir = GV.MyHero.transform.position - CurrSpawnPoint.position;
                            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                            CurrSpawnPoint.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                        }
                        // When a SpawnHolder exists, it is turned toward the hero before every
                        // shot, whether or not bShootIntoHero is set.
                        if (SpawnHolder != null)
                        {
                            Vector3 dir = GV.MyHero.transform.position - SpawnHolder.position;
                            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                            SpawnHolder.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                        }
                        // The bullet is spawned under the spawn point, then detached into world
                        // space at the point's position. With no parent, setting localRotation
                        // gives the bullet the point's local rotation as its world rotation.
                        GameObject bullet = GV.cPrefabCtl.SpawnObj(PreBullet, CurrSpawnPoint.localPosition, CurrSpawnPoint.localRotation, Vector3.zero, CurrSpawnPoint);
                        bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        bullet.transform.parent = null;
                        bullet.transform.position = CurrSpawnPoint.position;
                        bullet.transform.localRotation = CurrSpawnPoint.localRotation;
                        bullet.transform.localScale = CurrSpawnPoint.localScale;

                        if (!bullet.activeSelf)
                            bullet.SetActive(true);

                        BulletCtl cBulletCtl = bullet.GetComponent<BulletCtl>();

                        cBulletCtl.InitCtls();
                        // Damage is scaled by 50, so DoodAttackDamage 2 gives 100.
                        bullet.GetComponent<DamagerCtl>().BaseDamage = DoodStr.DoodAttackDamage * 50;
                        bullet.GetComponent<DamagerCtl>().DamageType = eDamageType.Doodledmg;

                        // The modifier chance falls as attack range and bullet count rise. With
                        // range 3 and 2 bullets, the roll from 0 to 19 must be below 10, a 50%
                        // chance. When range plus count is 15 or more, it never happens.
                        if ((Random.Range(0, 20) + DoodStr.DoodAttackRange + DoodStr.DoodCntBullet) < 15)
                        {
                            // The curse type picks the modifier. For ShotExpl attackers the
                            // explosive modifier overrides it, because it is assigned last.
                            if (cCurse != null && cCurse.CurseDef == tCurse.poison)
                                cBulletCtl.Mod1 = eMod.Poision;
                            if (cCurse != null && cCurse.CurseDef == tCurse.freeze)
                                cBulletCtl.Mod1 = eMod.Freeze;
                            if (cCurse != null && cCurse.CurseDef == tCurse.stun)
                                cBulletCtl.Mod1 = eMod.Stun;
                            if (cCurse != null && cCurse.CurseDef == tCurse.slowly)
                                cBulletCtl.Mod1 = eMod.slowly;
                            if (cCurse != null && cCurse.CurseDef == tCurse.weak)
                                cBulletCtl.Mod1 = eMod.weak;
                            
                            if (DoodStr.tDoodAttak == eDoodAttak.ShotExpl)
                                cBulletCtl.Mod1 = eMod.ExplAmmo;
                        }

                        // Init runs only after the damage and Mod1 have been set, while InitCtls
                        // ran before them.
                        bullet.GetComponent<BulletCtl>().Init(eDamageType.Doodledmg);

                        // Skill bullets appear at the hero and MassSkill bullets at an unchecked
                        // random spot in the room. Glue bullets stay where they were spawned, and
                        // all others are pushed along the spawn point's right axis with
                        // BulletStartSpeed.
                        if (DoodStr.tDoodAttak == eDoodAttak.Skill)
                        {
                            bullet.transform.parent = null;
                            bullet.transform.position = GV.MyHero.transform.position;
                        }
                        else
                            if (DoodStr.tDoodAttak == eDoodAttak.MassSkill)
                        {
                            bullet.transform.parent = cRoom.cGameRoom.RoomObjs;
                            Vector3 tmpLocalPos = GetRandomSp(0, true);
                            if (tmpLocalPos != Vector3.zero)
                                bullet.transform.localPosition = tmpLocalPos;
                        }
                        else
                            if (DoodStr.tDoodAttak != eDoodAttak.Glue)//Бахилы анимируются не пулевым сопротивлением, а сами
                                bullet.GetComponent<Rigidbody>().AddForce(CurrSpawnPoint.right * BulletStartSpeed);//полет пули

                        if (BulletDelay != 0)//спавн новой пули
                            yield return new WaitForSeconds(BulletDelay);
                    }
                }
            }

            if (ReapeatDelay != 0)//длинная задержка перед повторным предыдущим выстрелом
                yield return new WaitForSeconds(ReapeatDelay);
        }

        // Clearing bShooting lets CheckState choose moves again.
        bShooting = false;

        if (DoodStr.tDoodWeak == eDoodWeak.Show)
            bVulnerable = false;
    }

    /// <summary>
    /// Hero contact in an aggressive room stops the monster and parks MoveTimer at 10000000, which
    /// at one per tick takes about 115 days to run out. OnTriggerExit sets it back to -1.
    /// </summary>
    private void OnTriggerEnter(Collider TargetCol)
    {
        if (GV.GameStatus != tStatus.run)
            return;
        if (cRoom == null)
            return;

        if (TargetCol.gameObject.CompareTag("Hero") && cRoom.cRoomAgrType == eRoomAgrType.agressive)
        {
            Rigi.velocity = Vector3.zero;
            MoveTimer = 10000000;
            cAnim.SetFloat("VelocyX", Rigi.velocity.x);
            cAnim.SetFloat("VelocyY", Rigi.velocity.y);
            cAnim.SetBool("Move", Rigi.velocity != Vector3.zero);
        }

        // Touching anything other than the hero, the hero kicker, or the Damage and Bullet layers
        // forces a new direction on the next tick. Teleporters, and monsters still parked at the
        // hero-contact value, keep their timer.
        if (!TargetCol.gameObject.CompareTag("Hero")
            && !TargetCol.gameObject.CompareTag("HeroKicker")
            && TargetCol.gameObject.layer != LayerMask.NameToLayer("Damage")
            && TargetCol.gameObject.layer != LayerMask.NameToLayer("Bullet"))//Если не Хиро или урон, то при телепортации это запрещено
            if (DoodStr.tDoodMove != eDoodMove.Teleport && MoveTimer != 10000000)
            {
                MoveTimer = -1;
            }

    }

    /// <summary>
    /// True while the hero is in the trigger and during PrepareShoot's wind-down. CheckState makes
    /// no move or shot decision while it is set.
    /// </summary>
    private bool Kicking = false;
    /// <summary>
    /// Extra seconds added after PrepareShoot's fixed 1.1 s before Kicking is cleared.
    /// </summary>
    public float AnimKickDelay;
    /// <summary>
    /// Runs every physics step while the hero overlaps, so the Kick parameter and aiming keep
    /// following the hero. The Kicking guard keeps only one PrepareShoot running per contact.
    /// </summary>
    private void OnTriggerStay(Collider TargetCol)
    {
        if (GV.GameStatus != tStatus.run)
            return;
        if (cRoom == null)
            return;
        if (TargetCol.gameObject.CompareTag("Hero"))
        {
            if (cRoom.cRoomAgrType == eRoomAgrType.stels || cRoom.cRoomAgrType == eRoomAgrType.passive)
                return;

            cAnim.SetFloat("Kick", TargetCol.transform.position.x - tr.position.x);

            //Направляем вектор пуль в героя для некоторых классов монстров
            if (bShootIntoHero && SpawnHolder != null && GV.cGT == eGT.SI)
            {
                Vector3 dir = GV.MyHero.transform.position - SpawnHolder.position;
                float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                if (Mathf.Abs(angle) > 60)
                    SpawnHolder.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
            }


            if (!Kicking)
            {
                Kicking = true;
                StartCoroutine(PrepareShoot());
            }

            if (DoodStr.tDoodWeak == eDoodWeak.Show)
                bVulnerable = true;

            HP_ctl cTargetHP = TargetCol.gameObject.GetComponent<HP_ctl>();
            // A shielded hero knocks the monster back. The direction is monster minus hero, which
            // pushes the monster away from the hero.
            if (cTargetHP != null && cTargetHP.bShielded)
            {
                DoKick(-(TargetCol.transform.position - tr.position));
            }
        }
    }

    /// <summary>
    /// After 0.1 s it fires the PrepareShoot trigger only if contact has not ended, then holds
    /// Kicking for another 1 s plus AnimKickDelay. If the hero leaves, OnTriggerExit clears Kicking
    /// early, and a new contact can start a second PrepareShoot that overlaps this one.
    /// </summary>
    private IEnumerator PrepareShoot()
    {
        yield return new WaitForSeconds(0.1f);
        if (Kicking) cAnim.SetTrigger("PrepareShoot");

        yield return new WaitForSeconds(1f);

        if (AnimKickDelay != 0)
            yield return new WaitForSeconds(AnimKickDelay);
        Kicking = false;
    }
    /// <summary>
    /// Unlike the other trigger callbacks, this one does not check the game status. When hero
    /// contact ends it resumes movement on the next tick through MoveTimer -1, closes Show-type
    /// monsters and resets the Kick parameter.
    /// </summary>
    private void OnTriggerExit(Collider TargetCol)
    {
        if (cRoom == null)
            return;
        if (TargetCol.gameObject.CompareTag("Hero"))
        {
            if (cRoom.cRoomAgrType == eRoomAgrType.stels || cRoom.cRoomAgrType == eRoomAgrType.passive)
                return;
            MoveTimer = -1;
            if (DoodStr.tDoodWeak == eDoodWeak.Show)
                bVulnerable = false;
            cAnim.SetFloat("Kick", 0);
            Kicking = false;
        }
    }
}
