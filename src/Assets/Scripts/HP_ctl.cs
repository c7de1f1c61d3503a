/*
 * Tracks health for the hero, monsters and destroyable obstacles, and drives what happens when
 * health changes. ChangeHP is the entry point: it scales the hit by the damage multipliers, caps
 * it by the shield, clamps health and sorts it into a health stage. It then starts the flash,
 * death or suit-change coroutines, plays sounds, records achievements, shows heal effects, wakes
 * passive rooms, forwards damage to a boss, swaps damage materials and redraws the bars. Update
 * runs the cooldown that makes ChangeHP ignore further calls for a few seconds after a hit.
 * DoDeath sets killed first, so later ChangeHP calls return at once, then plays the tag-specific
 * death and removes the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HP_ctl : MonoBehaviour
{
    GameObject go;
    Transform tr;

    /// <summary>
    /// For objects tagged Hero, Start leaves this at whatever value it already holds; every other
    /// object starts at maxHP.
    /// </summary>
    public float currHP;
    public float maxHP = 100.0f;
    public Room cRoom;
    public Image HPBarImage;
    public Image MPBarImage;
    public SpriteRenderer HPBarSprite;
    public SpriteRenderer HPShieldBarSprite;
    public SpriteRenderer[] SpriteRenderers;
    public Color ColorDamage;
    public Color StartColorDamage;
    public MonsterCtl currMonster;
    public bool killed = false;
    public GuiHpBarCtl currHpBar;

    /// <summary>
    /// Start replaces this with ten zero slots. ChangeHP multiplies only the non-zero slots, so a
    /// slot left at 0 means no effect rather than zero damage.
    /// </summary>
    public float[] aDamageMultiplier;

    public bool bShielded = false;
    /// <summary>
    /// ChangeHP never lowers this value; it only caps a single hit at it and compares it against
    /// the health total to decide when the shield breaks.
    /// </summary>
    public float currShieldHP;
    public Transform ShieldSP;
    public GameObject ShieldBody;
    public AudioCtl cAudioCtl;

    /// <summary>
    /// Counted down by Update; once it reaches zero, damagebreak is cleared and ChangeHP accepts
    /// hits again. ChangeHP resets it to damagebreaktimertotal on every accepted call.
    /// </summary>
    public float damagebreaktimer = 3.0f;
    public float damagebreaktimertotal = 3.0f;

    public eSkill SkillDmg = eSkill.None;
    public eHpStage HpStage;
    /// <summary>
    /// Stage whose materials were last applied, so materials are only reassigned when the stage
    /// actually changes.
    /// </summary>
    public eHpStage HpStageLast;
    public GameObject[] HpAnimExplode;
    public GameObject[] HpAnimParts;
    public AudioClip[] cAudioClips;

    /// <summary>
    /// While true, ChangeHP returns immediately, giving a window of invulnerability after each hit.
    /// </summary>
    public bool damagebreak = false;
    /// <summary>
    /// Set while DoDamage is tinting the sprites, so overlapping hits do not start a second flash.
    /// </summary>
    public bool bDamaged = false;

    /// <summary>
    /// Seconds DoDeath waits after starting a monster's kill animation before spawning its
    /// explosion and loot.
    /// </summary>
    public float AnimDeathDelay;
    /// <summary>
    /// Final delay in DoDeath before the object is destroyed.
    /// </summary>
    public float DeathWait = 0.5f;

    // Use this for initialization
    void Start()
    {
        // Timer starts full, but damagebreak starts false, so the first hit is not blocked.
        damagebreaktimer = damagebreaktimertotal;
        go = this.gameObject;
        if (!go.CompareTag("Hero"))
        {
            // The hero's health is left as it is.
            currHP = maxHP;
        }

        tr = transform;
        currMonster = go.GetComponent<MonsterCtl>();

        // Draws the bar once with the starting health so it does not stay empty until the first
        // hit.
        if (currHpBar != null)
        {
            currHpBar.CalcHP3(this);
        }        

        StartColorDamage = ColorDamage;
        // Any multipliers set in the Inspector are discarded here.
        aDamageMultiplier = new float[10];
        if (HPBarSprite)
        {
            // The sprite bar grows as health falls (see ChangeHP), so a width of 0 matches full
            // health.
            HPBarSprite.transform.localScale = new Vector3(0.0f, HPBarSprite.transform.localScale.y);
        }

        cAudioCtl = go.GetComponent<AudioCtl>();      
    }

    void OnEnable()
    {
        // OnEnable runs before Start on first activation and again on every re-enable, so these
        // references are cached before any hit can arrive.
        go = this.gameObject;
        cAudioCtl = go.GetComponent<AudioCtl>();
    }

    // Update is called once per frame
    void Update()
    {
        if (damagebreaktimer > 0)
        {
            // Example: with a total of 3 and about 60 frames per second, the window closes about
            // 180 frames after the last accepted hit.
            damagebreaktimer -= 1.0f * Time.deltaTime;
        }
        else
        {
            damagebreak = false;
        }
    }

    /// <summary>
    /// Positive cDamage is damage and negative cDamage heals. NeedBlinking forces the flash and
    /// death check even when cDamage is not positive. cDamageType only matters for the room-aggro
    /// check below.
    /// </summary>
    public void ChangeHP(int cDamage, bool NeedBlinking = false, eSkill cSkill = eSkill.None, eDamageType cDamageType = eDamageType.none)
    {
        // Every call is dropped during the cooldown, heals included.
        if (damagebreak)
        {
            return;
        }

        if (killed)
        {
            return;
        }

        SkillDmg = cSkill;

        if (currMonster != null)
        {
            if (currMonster.cBossCtl != null)
            {
                if (currMonster.cBossCtl.MiniBossHolded.Count > 1)
                {
                    // While the boss still holds more than one entry in MiniBossHolded, hits on
                    // the boss's own transform are ignored.
                    if (tr == currMonster.cBossCtl.tr)
                    {

                        return;
                    }
                }
            }
        }

        // Example: slots 1.5 and 0.5 with the rest zero give 0.75, so a hit of 40 becomes 30.
        float DamageMultiplier = 1.0f;       
        foreach(float tmpDM in aDamageMultiplier)
        {
            if (tmpDM != 0)
            {
                DamageMultiplier *= tmpDM;
            }
        }

        float tmpDmg = cDamage * DamageMultiplier;
        // A shielded target never loses more than currShieldHP in one hit: with a shield of 20, a
        // hit of 50 becomes 20. A shield value of 0 disables the cap.
        if (tmpDmg > currShieldHP && currShieldHP != 0 && bShielded)
        {
            tmpDmg = currShieldHP;
        }
        currHP -= tmpDmg;
       
        // Only clamped when cDamage is non-zero, so a zero-damage call leaves health above maxHP
        // untouched.
        if (currHP > maxHP && cDamage != 0)
        {
            currHP = maxHP;
        }

        if (currHP < 0)
        {
            currHP = 0;
        }

        // These checks run in order and the last one that matches wins. Example: 45 of 100 is
        // 0.45, which passes the 0.8 and 0.5 checks but not 0.2, giving HalfLife. Exactly 0.8
        // gives GoodLife.
        if (currHP / maxHP > 0.8f)
        {
            HpStage = eHpStage.FullLife;
        }

        if (currHP / maxHP <= 0.8f)
        {
            HpStage = eHpStage.GoodLife;
        }

        if (currHP / maxHP <= 0.5f)
        {
            HpStage = eHpStage.HalfLife;
        }

        if (currHP / maxHP <= 0.2f)
        {
            HpStage = eHpStage.LittleLife;
        }

        // Starts the cooldown for any accepted call. The else branch below clears it again when
        // cDamage is not positive and no blink was asked for, so heals and zero hits do not block
        // the next hit.
        damagebreak = true;
        damagebreaktimer = damagebreaktimertotal;

        if (cDamage > 0 || NeedBlinking)
        {
            // DoDamage runs up to its first yield right away and already sees the new health, so a
            // killing blow skips the tint.
            StartCoroutine(DoDamage());
            // Death is only checked on this branch, so a heal or a zero hit without NeedBlinking
            // never kills. The return skips sounds, bars and materials for the killing blow.
            if (currHP <= 0 && !killed)
            {                
                // A hero wearing suit 1 loses the suit instead of dying; killed stays false and
                // health stays at 0.
                if(GV.vSave.currSuitIdx == 1 && go.CompareTag("Hero"))
                {
                    StartCoroutine(DoChangeSuit());
                }
                else
                {
                    StartCoroutine(DoDeath());
                }
                return;
            }
        }
        else
        {
            damagebreak = false;
        }

        if (cDamage > 0 && cAudioClips.Length > 0 && cAudioCtl != null)
        {
            // Picks one clip at random, since Random.Range with ints excludes the upper bound.
            cAudioCtl.aStart = cAudioClips[Random.Range(0, cAudioClips.Length)];
            cAudioCtl.PlayStart(0.2f);
        }

        if (go.CompareTag("Hero") && tmpDmg > 0)
        {
            StartCoroutine(ShowLowHP());
            if (GV.GameStatus == tStatus.run)
            {
                // Counts lost health in units of 50 with integer division: a hit of 120 adds 2,
                // and a hit of 49 adds 0.
                AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld, GV.MyHeroWeapon.WeaponType, SkillDmg, 0, eAchCntType.LostHpCnt, (int)(tmpDmg) / 50);
            }
        }

        if (go.CompareTag("Hero") || currMonster != null)
        {
            if (cDamage < 0)
            {
                CurseCtl tmpCur;
                if (currMonster != null)
                {
                    tmpCur = currMonster.GetComponent<CurseCtl>();
                }
                else
                {
                    tmpCur = GV.MyHero.GetComponent<CurseCtl>();
                }

                // The heal effect is parented under the fifth curse spawn point of the monster or
                // the hero, and only appears for negative cDamage.
                if (tmpCur != null && tmpCur.aCurseSp[4] != null)
                {
                    GameObject tmpGO = GV.cPrefabCtl.SpawnObj(GV.cPrefabCtl.PreHealEffect, tmpCur.aCurseSp[4].localPosition, tr.rotation, Vector3.zero, tmpCur.aCurseSp[4].transform.parent);

                    if (!tmpGO.activeSelf)
                    {
                        tmpGO.SetActive(true);
                    }
                    if (tmpGO.GetComponent<DestroyAfter>() != null)
                    {
                        tmpGO.GetComponent<DestroyAfter>().DestrAfter(4.0f);
                    }
                }
            }
        }

        if (currMonster != null && GV.cDungeon != null && GV.cDungeon.CurrentRoom != null)
        {
            // In a passive or stealth room, a positive hero hit during a running SI game turns the
            // room aggressive and battle-ready, then rechecks its monsters.
            if (GV.cDungeon.CurrentRoom.cRoomAgrType == eRoomAgrType.passive || GV.cDungeon.CurrentRoom.cRoomAgrType == eRoomAgrType.stels)
            {
                if (cDamage > 0)
                {
                    if(GV.GameStatus == tStatus.run)
                    {
                        if(GV.cGT == eGT.SI)
                        {
                            if(cDamageType == eDamageType.HeroDmg)
                            {
                                GV.cDungeon.CurrentRoom.GRStatus = tGameRoomStatus.battle;
                                GV.cDungeon.CurrentRoom.cRoomAgrType = eRoomAgrType.agressive;
                                GV.cDungeon.CurrentRoom.cGameRoom.CheckMonsters();
                            }
                        }
                    }
                }
            }

            if (currMonster.cBossCtl != null)
            {
                // The boss receives the scaled amount, so heals reach it as negative values.
                if (tmpDmg != 0)
                {
                    currMonster.cBossCtl.ChangeHP(tmpDmg);
                }
            }

            // Monster stages use DestrMaterials 2, 1 and 0 from healthy to nearly dead;
            // DefaultSpriteMat returns when health climbs back above 0.8.
            if(HpStage == eHpStage.FullLife && HpStageLast != eHpStage.FullLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DefaultSpriteMat;
                }
                HpStageLast = eHpStage.FullLife;
            }

            if (HpStage == eHpStage.GoodLife && HpStageLast != eHpStage.GoodLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DestrMaterials[2];
                }
                HpStageLast = eHpStage.GoodLife;
            }

            if (HpStage == eHpStage.HalfLife && HpStageLast != eHpStage.HalfLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DestrMaterials[1];
                }
                HpStageLast = eHpStage.HalfLife;
            }

            if (HpStage == eHpStage.LittleLife && HpStageLast != eHpStage.LittleLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DestrMaterials[0];
                }
                HpStageLast = eHpStage.LittleLife;
            }

            // Part effects spawn on every accepted call for a monster, heals included, not only on
            // stage changes.
            if (HpAnimParts.Length > 0)
            {
                foreach (GameObject goExpl in HpAnimParts)
                {
                    DoExplParts(goExpl);
                }
            }
        }

        // Obstacles use DestrMaterials 5, 4 and 3. If such an object also has a MonsterCtl, the
        // block above has already updated HpStageLast, so these checks see no change and the
        // monster materials stay.
        if (go.CompareTag("Destroyable") || go.CompareTag("Exploded") || go.CompareTag("MonsterKicker"))
        {
            if (HpStage == eHpStage.FullLife && HpStageLast != eHpStage.FullLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DefaultSpriteMat;
                }
                HpStageLast = eHpStage.FullLife;
            }

            if (HpStage == eHpStage.GoodLife && HpStageLast != eHpStage.GoodLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DestrMaterials[5];
                }
                HpStageLast = eHpStage.GoodLife;
            }

            if (HpStage == eHpStage.HalfLife && HpStageLast != eHpStage.HalfLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DestrMaterials[4];
                }
                HpStageLast = eHpStage.HalfLife;
            }

            if (HpStage == eHpStage.LittleLife && HpStageLast != eHpStage.LittleLife)
            {
                foreach (SpriteRenderer Spr in SpriteRenderers)
                {
                    Spr.material = GV.cPrefabCtl.DestrMaterials[3];
                }
                HpStageLast = eHpStage.LittleLife;
            }
        }

        if (currHpBar != null)
        {
            currHpBar.CalcHP3(this);
        }

        if (HPBarImage != null)
        {
            // Example: 75 of 100 fills the image to 0.75 and scales the sprite bar to 0.25.
            HPBarImage.fillAmount = currHP / maxHP;
        }

        if (HPBarSprite != null)
        {
            HPBarSprite.transform.localScale = new Vector3(1.0f - currHP / maxHP, HPBarSprite.transform.localScale.y);
        }

        if (currMonster != null && ShieldSP != null && bShielded)
        {
            // The shield breaks once health plus shield value is no more than maxHP. The shield
            // body is destroyed and a one-shot effect with sound plays at ShieldSP for 4 seconds.
            if (currHP + currShieldHP <= maxHP)
            {
                bShielded = false;
                DestroyObject(ShieldBody);

                GameObject tmpMonst = GV.cPrefabCtl.SpawnObj(GV.cPrefabCtl.ShieldEffect, ShieldSP.localPosition, ShieldSP.localRotation, ShieldSP.localScale, ShieldSP);
                if(tmpMonst.GetComponent<AudioCtl>())
                {
                    tmpMonst.GetComponent<AudioCtl>().PlayStart(0.2f);
                }

                if (!tmpMonst.activeSelf)
                {
                    tmpMonst.SetActive(true);
                }

                if (tmpMonst.GetComponent<DestroyAfter>() != null)
                {
                    tmpMonst.GetComponent<DestroyAfter>().DestrAfter(4.0f);
                }
            }
        }
    }

    /// <summary>
    /// Plays the hero explosion, pauses the game, sets the save to suit 0 and asks the dungeon to
    /// swap the suit. The final one-second wait is followed by nothing.
    /// </summary>
    IEnumerator DoChangeSuit()
    {
        DoExplRobot(GV.cPrefabCtl.HeroExpl);

        GV.GameStatus = tStatus.pause;
        GV.vSave.currSuitIdx = 0;
        GV.cDungeon.DoChangeStatus();
        GV.cDungeon.ChangeSuit(true);

        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator ShowLowHP()
    {
        // Each call hides the warning one second after its own start, so overlapping hits can hide
        // it early.
        GV.cGuiCtl.LowHP.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        GV.cGuiCtl.LowHP.SetActive(false);
    }

    IEnumerator DoDamage()
    {
        // An already running flash is not restarted.
        if(bDamaged)
        {
            yield break;
        }
        bDamaged = true;
        // Returning here leaves bDamaged set, so no later flash runs on a target at zero health.
        if (currHP <= 0 && !killed)
        {            
            yield break;
        }

        foreach (SpriteRenderer currSprite in SpriteRenderers)
        {
            if (currSprite)
            {
                currSprite.color = ColorDamage;
            }
        }
        // The tint lasts 0.2 seconds; afterwards the sprites are set to plain white, not back to
        // their earlier colour.
        yield return new WaitForSeconds(0.2f);

        foreach (SpriteRenderer currSprite in SpriteRenderers)
        {
            if (currSprite)
            {
                currSprite.color = Color.white;
            }
        }

        bDamaged = false;
    }

    /// <summary>
    /// Spawns one hit effect at this object's position with z pinned to -1, under the prefab's own
    /// parent. The effect gets a 1-second lifetime, this object's DamagerCtl base damage, a
    /// barrel-damage explosion setup and a random extra sound.
    /// </summary>
    void DoExplParts(GameObject cAnimExlode)
    {
        Vector3 tmpV = tr.position;
        tmpV.z = -1;

        GameObject tmpMonst = GV.cPrefabCtl.SpawnObj(cAnimExlode, tmpV, tr.rotation, Vector3.zero, cAnimExlode.transform.parent);
        if (!tmpMonst.activeSelf)
        {
            tmpMonst.SetActive(true);
        }
        if (tmpMonst.GetComponent<Animator>() != null)
        {
            tmpMonst.GetComponent<Animator>().SetTrigger("Explode");
        }
        if (tmpMonst.GetComponent<DestroyAfter>() != null)
        {
            tmpMonst.GetComponent<DestroyAfter>().DestrAfter(1.0f);
        }
        if (tmpMonst.GetComponent<DamagerCtl>() != null)
        {
            tmpMonst.GetComponent<DamagerCtl>().BaseDamage = this.GetComponent<DamagerCtl>().BaseDamage;
        }
        if (tmpMonst.GetComponent<ExplotionCtl>() != null)
        {
            tmpMonst.GetComponent<ExplotionCtl>().Init(eDamageType.BurrelDmg);
        }

        if (tmpMonst.GetComponent<AudioCtl>() != null)
        {
            if(tmpMonst.GetComponent<AudioCtl>().aAnother.Length != 0)
            {
                int j = Random.Range(0, tmpMonst.GetComponent<AudioCtl>().aAnother.Length);
                tmpMonst.GetComponent<AudioCtl>().PlayAnother(0.2f, j);
            }
        }
    }

    /// <summary>
    /// Same setup as DoExplParts but with a 60-second lifetime; used for the hero's suit loss.
    /// </summary>
    void DoExplRobot(GameObject cAnimExlode)
    {
        Vector3 tmpV = tr.position;
        tmpV.z = -1;

        GameObject tmpMonst = GV.cPrefabCtl.SpawnObj(cAnimExlode, tmpV, tr.rotation, Vector3.zero, cAnimExlode.transform.parent);
        if (!tmpMonst.activeSelf)
        {
            tmpMonst.SetActive(true);
        }
        if (tmpMonst.GetComponent<Animator>() != null)
        {
            tmpMonst.GetComponent<Animator>().SetTrigger("Explode");
        }
        if (tmpMonst.GetComponent<DestroyAfter>() != null)
        {
            tmpMonst.GetComponent<DestroyAfter>().DestrAfter(60.0f);
        }
        if (tmpMonst.GetComponent<DamagerCtl>() != null)
        {
            tmpMonst.GetComponent<DamagerCtl>().BaseDamage = this.GetComponent<DamagerCtl>().BaseDamage;
        }
        if (tmpMonst.GetComponent<ExplotionCtl>() != null)
        {
            tmpMonst.GetComponent<ExplotionCtl>().Init(eDamageType.BurrelDmg);
        }

        if (tmpMonst.GetComponent<AudioCtl>() != null)
        {
            if (tmpMonst.GetComponent<AudioCtl>().aAnother.Length != 0)
            {
                int j = Random.Range(0, tmpMonst.GetComponent<AudioCtl>().aAnother.Length);
                tmpMonst.GetComponent<AudioCtl>().PlayAnother(0.2f, j);
            }
        }
    }

    /// <summary>
    /// Death explosion for monsters. The lifetime is 100 seconds for a boss effect without
    /// ExplotionCtl and 2.6 seconds for any effect with ExplotionCtl; otherwise DestrAfter is not
    /// called here.
    /// </summary>
    void DoExpl(GameObject cAnimExlode)
    {
        Vector3 tmpV = tr.position;
        tmpV.z = -1;

        GameObject tmpMonst = GV.cPrefabCtl.SpawnObj(cAnimExlode, tmpV, tr.rotation, Vector3.zero, cAnimExlode.transform.parent);
        if (!tmpMonst.activeSelf)
        {
            tmpMonst.SetActive(true);
        }
        if (tmpMonst.GetComponent<Animator>() != null)
        {
            tmpMonst.GetComponent<Animator>().SetTrigger("Explode");
        }
        if (tmpMonst.GetComponent<DestroyAfter>() != null)
        {
            if (currMonster.cBossCtl != null && tmpMonst.GetComponent<ExplotionCtl>() == null)
            {
                tmpMonst.GetComponent<DestroyAfter>().DestrAfter(100.0f);
            }
            else if (tmpMonst.GetComponent<ExplotionCtl>() != null)
            {
                tmpMonst.GetComponent<DestroyAfter>().DestrAfter(2.6f);
            }
        }
        if (tmpMonst.GetComponent<DamagerCtl>() != null)
        {
            tmpMonst.GetComponent<DamagerCtl>().BaseDamage = this.GetComponent<DamagerCtl>().BaseDamage;
        }
        if (tmpMonst.GetComponent<ExplotionCtl>() != null)
        {
            tmpMonst.GetComponent<ExplotionCtl>().Init(eDamageType.BurrelDmg);
        }

        if (tmpMonst.GetComponent<AudioCtl>() != null)
        {
            if (tmpMonst.GetComponent<AudioCtl>().aAnother.Length != 0)
            {
                int j = Random.Range(0, tmpMonst.GetComponent<AudioCtl>().aAnother.Length);
                tmpMonst.GetComponent<AudioCtl>().PlayAnother(0.2f, j);
            }
        }
    }

    IEnumerator DoDeath()
    {
        // Set before anything else so that ChangeHP rejects every call while the death sequence
        // runs.
        killed = true;

        Vector3 tmpV3;
        // Obstacles play their death sound, switch their animator to the destroyed state and spawn
        // an explosion, either their own goExpl or one chosen by obstacle type.
        if (go.CompareTag("Destroyable") || go.CompareTag("Exploded") || go.CompareTag("Poison"))
        {
            tmpV3 = tr.localPosition;

            if (cAudioCtl)
            {
                cAudioCtl.PlayDeath(0.2f);
            }

            ObstacleCtl tmpObsCtl = go.GetComponent<ObstacleCtl>();

            if(go.GetComponent<Animator>() != null)
            {
                go.GetComponent<Animator>().SetInteger("Destr", 1);
            }

            tmpV3.z = -1;

            GameObject Expl;

            if(tmpObsCtl.goExpl != null)
            {
                Expl = GV.cPrefabCtl.SpawnObj(tmpObsCtl.goExpl, tmpV3, tr.localRotation, tr.localScale, tr.parent);
            }
            else
            {
                Expl = GV.cPrefabCtl.GetObstacleExpl(tmpObsCtl.ObstacleType, tmpV3, tr.localRotation, tr.localScale, tr.parent);
            }

            if (Expl != null)
            {
                if (!Expl.activeSelf)
                {
                    Expl.SetActive(true);
                }
                if (Expl.GetComponent<Animator>() != null)
                {
                    Expl.GetComponent<Animator>().SetTrigger("Explode");
                }
                if (Expl.GetComponent<DestroyAfter>() != null)
                {
                    Expl.GetComponent<DestroyAfter>().DestrAfter(10.0f);
                }
                if (Expl.GetComponent<DamagerCtl>() != null && go.GetComponent<DamagerCtl>() != null)
                {
                    Expl.GetComponent<DamagerCtl>().BaseDamage = go.GetComponent<DamagerCtl>().BaseDamage;
                }
                // Exploding obstacles get a 1.7 times larger blast set up to deal damage, and
                // DestrAfter is called again with 0.6 seconds.
                if (go.CompareTag("Exploded"))
                {
                    Expl.transform.localScale *= 1.7f;
                    if (Expl.GetComponent<ExplotionCtl>() != null)
                    {
                        Expl.GetComponent<ExplotionCtl>().Init(eDamageType.BurrelDmg);
                    }
                    if (Expl.GetComponent<DestroyAfter>() != null)
                    {
                        Expl.GetComponent<DestroyAfter>().DestrAfter(0.6f);
                    }
                }
            }

            // art
            tmpV3 = GV.cPrefabCtl.GetRandomSp(4, tr, 0.3f);
            // A zero vector from GetRandomSp is treated as no free point found, so nothing drops;
            // the same test guards every loot and spawn call below.
            if (tmpV3 != Vector3.zero)
            {
                GV.cArtefactMngr.GetRandomThing(tmpV3, GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs, true);
            }
            // allboom
            if(go.CompareTag("Destroyable"))
            {
                AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld, GV.MyHeroWeapon.WeaponType, SkillDmg, 0, eAchCntType.DestroyedCnt, 1);
            }
        }

        if(go.CompareTag("MonsterKicker"))
        {
            if (currMonster != null)
            {
                tmpV3 = tr.position;

                if (cAudioCtl)
                {
                    cAudioCtl.PlayDeath(0.2f);
                }

                GameObject cAnimExlode = null;
                // Drops the first digit of the ID and parses the rest: an ID of 2015 gives "015",
                // which is 15, used as an index into the current world's explosion list (InWorld
                // is 1-based).
                int tmpID = int.Parse(currMonster.DoodStr.DoodID.ToString().Substring(1));
                PrefabContainer tmpWorld = GV.cPrefabCtl.Worlds[GV.vSave.InWorld - 1];
                if (tmpID < tmpWorld.MonstersExpl.Length)
                {
                    if (tmpWorld.MonstersExpl[tmpID] != null)
                    {
                        cAnimExlode = tmpWorld.MonstersExpl[tmpID];
                    }
                }
                tmpV3.z = -1;

                // Kicker monsters always use the generic destroyable explosion with a 10-second
                // lifetime.
                GameObject Expl = GV.cPrefabCtl.GetObstacleExpl(eCellType.Destroyable, tmpV3, tr.localRotation, tr.localScale, tr.parent);
                if (Expl != null)
                {
                    if (!Expl.activeSelf)
                    {
                        Expl.SetActive(true);
                    }
                    if (Expl.GetComponent<Animator>() != null)
                    {
                        Expl.GetComponent<Animator>().SetTrigger("Explode");
                    }
                    if (Expl.GetComponent<DestroyAfter>() != null)
                    {
                        Expl.GetComponent<DestroyAfter>().DestrAfter(10.0f);
                    }
                }
            }
        }

        // Monster death: swap to the killed material, play sound, fire the death shot and start
        // the kill animation, then wait AnimDeathDelay before the explosion.
        if (go.CompareTag("MonsterBody"))
        {
            foreach (SpriteRenderer Spr in SpriteRenderers)
            {
                Spr.material = GV.cPrefabCtl.KilledSpriteMat;
            }

            if (currMonster.cAudioCtl != null)
            {
                currMonster.cAudioCtl.PlayDeath(0.2f);
            }
            currMonster.KilledShoot();
            if (currMonster.cAnim)
            {
                currMonster.cAnim.SetBool("Killed", true);
            }
            if (currMonster.cAnim)
            {
                currMonster.cAnim.SetTrigger("trKilled");
            }
            yield return new WaitForSeconds(AnimDeathDelay);

            GameObject cAnimExlode = null;
            int tmpID = int.Parse(currMonster.DoodStr.DoodID.ToString().Substring(1));
            PrefabContainer tmpWorld = GV.cPrefabCtl.Worlds[GV.vSave.InWorld - 1];
            if (tmpID < tmpWorld.MonstersExpl.Length)
            {
                if (tmpWorld.MonstersExpl[tmpID] != null)
                {
                    cAnimExlode = tmpWorld.MonstersExpl[tmpID];
                }
            }

            // Explosions set on this component take priority; each one is spawned. The world's
            // per-monster explosion is only used when none are set.
            if (HpAnimExplode.Length > 0)
            {
                foreach (GameObject goExpl in HpAnimExplode)
                {
                    cAnimExlode = goExpl;
                    DoExpl(cAnimExlode);
                }
            }
            else if (cAnimExlode != null)
            {
                DoExpl(cAnimExlode);
            }

            GV.cMissionsCtl.CheckGID(currMonster.DoodStr.DoodID);

            // Removes the monster from the room's count and list before loot, so the room's state
            // check at the end sees it as gone.
            cRoom.currMonsters -= 1;

            cRoom.cGameRoom.arrMonster.Remove(currMonster);

            if (currMonster.DoodStr.tDoodDeath == eDoodDeath.Spawn)
            {
                int i = 0;
                // Spawns DoodDeathCntBullet monsters 0.05 seconds apart at random points 0 to 8.
                // Example: world 2 and spawn id 5 give doodle id 2005.
                while (i < currMonster.DoodStr.DoodDeathCntBullet)
                {
                    Vector3 tmpOldV3 = GV.cPrefabCtl.GetRandomSp(Random.Range(0, 9), tr, 0.5f);
                    if (tmpOldV3 != Vector3.zero)
                    {
                        GV.cDoodlesMngr.GetDoodle(1000 * GV.vSave.InWorld + currMonster.DoodStr.DoodDeathIdSpawn, tmpOldV3, cRoom.cGameRoom.RoomObjs, cRoom);
                    }
                    yield return new WaitForSeconds(0.05f);
                    i++;
                }
            }

            // chance for art & doods
            int MaxTry = currMonster.DoodStr.DoodLvl / 4;
            if (currMonster.cBossCtl != null)
            {
                MaxTry += 2 + GV.MyHero.HeroParam.Luck / 4;
            }
            int i2 = 0;
            while (i2 < (MaxTry))
            {
                Vector3 tmpV3_1 = GV.cPrefabCtl.GetRandomSp(4, tr, 0.3f);
                if (tmpV3_1 != Vector3.zero)
                {
                    GV.cArtefactMngr.GetRandomArt(tmpV3_1, cRoom.cGameRoom.RoomObjs, true);
                }
                Vector3 tmpV3_2 = GV.cPrefabCtl.GetRandomSp(4, tr, 0.3f);
                if (tmpV3_2 != Vector3.zero)
                {
                    GV.cArtefactMngr.GetRandomThing(tmpV3_2, cRoom.cGameRoom.RoomObjs, true);
                }
                i2++;
            }

            // Chosen monsters drop one extra artefact and one extra thing, with the last argument
            // false instead of true.
            if (currMonster.bChosen)
            {
                Vector3 tmpV3_1 = GV.cPrefabCtl.GetRandomSp(4, tr, 0.3f);
                if (tmpV3_1 != Vector3.zero)
                {
                    GV.cArtefactMngr.GetRandomArt(tmpV3_1, cRoom.cGameRoom.RoomObjs, false);
                }
                Vector3 tmpV3_2 = GV.cPrefabCtl.GetRandomSp(4, tr, 0.3f);
                if (tmpV3_2 != Vector3.zero)
                {
                    GV.cArtefactMngr.GetRandomThing(tmpV3_2, cRoom.cGameRoom.RoomObjs, false);
                }
            }

            eAchCntType tmpCnt = eAchCntType.DoodCnt;
            int IdDood = currMonster.DoodStr.DoodID;

            if (currMonster != null)
            {
                if (currMonster.cBossCtl != null)
                {
                    if (currMonster.cBossCtl.MiniBossHolded.Contains(tr))
                    {
                        currMonster.cBossCtl.MiniBossHolded.Remove(tr);

                        // When the last held entry is removed, the boss bar hides and the kill
                        // counts as a miniboss. A boss type other than None turns it into a boss
                        // kill instead. In both cases the ID is recorded as 0.
                        if (currMonster.cBossCtl.MiniBossHolded.Count == 0)
                        {
                            GV.cGuiCtl.BossObj.SetActive(false);
                            tmpCnt = eAchCntType.MinibossCnt;
                            IdDood = 0;
                        }

                        if (currMonster.cBossCtl.cBossType != eBossType.None)
                        {
                            tmpCnt = eAchCntType.BossCnt;
                            IdDood = 0;
                        }
                    }
                }
            }

            AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld, GV.MyHeroWeapon.WeaponType, SkillDmg, IdDood, tmpCnt, 1);

            // Shakes the room through its MyShake child, then lets the room re-evaluate its state
            // now that this monster is gone.
            GV.cDungeon.CurrentRoom.cGameRoom.GetComponentInChildren<MyShake>().Shake(0.4f, 0.05f);

            cRoom.cGameRoom.CheckState();

            yield return new WaitForSeconds(0.2f);
        }

        // Hero death spawns the death effect and resets the save to level 1, world 1 with two
        // levels open, marks the hero killed, counts the death and saves before ending the game.
        if (go.CompareTag("Hero"))
        {
            tmpV3 = tr.position;
            GameObject Expl = Instantiate(GV.cPrefabCtl.DeathGG, tmpV3, tr.rotation);
            if (!Expl.activeSelf)
            {
                Expl.SetActive(true);
            }

            GV.vSave.CurrLevel = 1;
            GV.vSave.CurrWorld = 1;
            GV.vSave.MaxOpenLevel = 2;
            GV.vSave.isHeroKilled = true;
            GV.bFromRun = false;
            GV.vSave.CntKills += 1;
            GV.Save();

            GV.GameStatus = tStatus.end;

            // mission
            Mission_c tmpMis = GV.cMissionsCtl.GetMissionByID(GV.vSave.TargetMission, true);
            // In SI games the target mission is closed as failed and prized, and the end screen
            // shows the run's artefact, monster and mission counts for the target gateway's
            // location.
            if (GV.cGT == eGT.SI)
            {
                if (tmpMis != null)
                {
                    tmpMis.bFinished = true;
                    tmpMis.bFailed = true;
                    tmpMis.bActive = false;
                    tmpMis.bPrized = true;
                    GV.cGuiCtl.GuiTheEnd.TheEndText.text = tmpMis.cMissionFailed;

                    int tmpArt = AchiveLoader.GetCntValueRun((eLocType)GV.vSave.GatewaysRace[GV.vSave.TargetGateway], eWeapon.None, eSkill.None, 0, eAchCntType.ArtCnt);
                    GV.cGuiCtl.GuiTheEnd.texCntItems.text = tmpArt.ToString();

                    tmpArt = AchiveLoader.GetCntValueRun((eLocType)GV.vSave.GatewaysRace[GV.vSave.TargetGateway], eWeapon.None, eSkill.None, 0, eAchCntType.DoodCnt);
                    GV.cGuiCtl.GuiTheEnd.texCntMonsters.text = tmpArt.ToString();

                    tmpArt = AchiveLoader.GetCntValueRun((eLocType)GV.vSave.GatewaysRace[GV.vSave.TargetGateway], eWeapon.None, eSkill.None, 0, eAchCntType.MissionCnt);
                    GV.cGuiCtl.GuiTheEnd.texCntMissions.text = tmpArt.ToString();

                    GV.cMissionsCtl.Save();
                }
            }

            if (GV.cGT == eGT.single)
            {
                // Single-player games show a fixed localized caption instead of mission text.
                GV.cGuiCtl.GuiTheEnd.TheEndText.text = LangLoader.GI.CheckAndReplace("СХВАЧЕН!");
                GV.cGuiCtl.GuiTheEnd.Init();
            }

            GV.ShowCursor();
            GV.cGuiCtl.GuiTheEnd.gameObject.SetActive(true);
        }

        // Destroyable obstacles are not destroyed and stay in the scene in their destroyed
        // animator state; every other tag is destroyed after DeathWait.
        yield return new WaitForSeconds(DeathWait);
        if (!go.CompareTag("Destroyable"))
        {
            Destroy(go);
        }
    }
}
