/*
 * Runs one hero skill, set by SkillType and its ArtefactString. Init caches components, sets
 * damage from the artefact, and for Tesla-, NLP-, Time- and Weak-type skills starts a loop that
 * periodically hits nearby monsters and draws lines to them. CheckAOE is the activation entry: it
 * checks mana and cooldown, deducts mana and starts DoAOE, which spawns PreAOE copies at spawn
 * points, waits out the reload and then resets. Spawned TeslaTower copies carry their own SkillCtl
 * and are initialised the same way. GV holds the shared hero, dungeon and game state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired; 

public class SkillCtl : MonoBehaviour
{
    public Transform[] SpPoints;
    public GameObject PreAOE;
    public GameObject PreBombMine;
    public float RealoadSec;
    public AudioCtl cAudioCtl;
    GidCtl Gid;
    public eSkill SkillType;
    bool isInit = false;
    GameObject go;
    Transform tr;
    DamagerCtl cDamagerCtl;
    //----------------------------------
    public float WaitDalay = 1f;     // seconds before another check for targets in range
    public float OverlapRadius = 10f; // radius of the sphere to check for targets..
    //------------------------------
    public List<Transform> Targets { get; set; }
    public GameObject lineRendererPrefab;
    public int lineRendererCount = 3;
    int SegmentLength = 5;
    //---------------------------
    //---------------------------
    public ArtefactString SkillArt;
    public Sprite TrailSprite;
    public Color TrailColor;
    public HeroCtl MyHero;
    public HP_ctl MyHpCtl;

    public void Init()
    {
        // Runs before the isInit guard, so the audio reference is refreshed on every call while
        // the rest runs once.
        cAudioCtl = gameObject.GetComponent<AudioCtl>();
        if (isInit) return;
        isInit = true;
        go = gameObject;
        tr = transform;
        Gid = gameObject.GetComponent<GidCtl>();
        cDamagerCtl = gameObject.GetComponent<DamagerCtl>();

        // A TeslaTower with no PreAOE is a spawned tower copy, so it zaps on its own instead of
        // spawning more.
        if ((SkillType == eSkill.PassTesla) || (SkillType == eSkill.TeslaTower && PreAOE == null)
        || (SkillType == eSkill.PassNLP) || (SkillType == eSkill.PassTime) || (SkillType == eSkill.PassWeak))
        {
            StartCoroutine(ieOverlapSphere());
        }
        if (SkillArt != null && cDamagerCtl != null)
        {
            cDamagerCtl.BaseDamage = SkillArt.ArtActiveSkillDmg;
            // Enum names containing "Pass" count as passive; active ones add Knowledge*50, e.g.
            // artefact damage 100 with Knowledge 3 gives 250.
            if (SkillType.ToString().IndexOf("Pass") == -1)
            {
                cDamagerCtl.BaseDamage += GV.MyHero.HeroParam.Knowledge * 50;
            }
        }

        if (SkillType.ToString().IndexOf("Pass") != -1)
        {
            if (SkillType == eSkill.PassFarad)
            {
                // CheckAOE subtracts GV.iUseFarad from every mana cost, so this lowers each
                // activation by 1.
                GV.iUseFarad = 1;
            }

            if (SkillType == eSkill.PassFly)
            {
                // If Hero–Obstacle collisions are not already ignored, Hero is set to ignore the
                // ObstacleHole layer.
                if (!Physics.GetIgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("Obstacle")))
                    Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("ObstacleHole"));
            }
        }
    }

    /// <summary>
    /// Loops for the life of the coroutine, querying only while the game status is run, once every
    /// WaitDalay seconds.
    /// </summary>
    IEnumerator ieOverlapSphere()
    {
        while (true)
        {
            if (GV.GameStatus == tStatus.run)
            {
                OverlapSphere();
            }
            yield return new WaitForSeconds(WaitDalay);
        }
    }

    void OverlapSphere()
    {  // perform the OverlapShpere query..
        // One monster can own several colliders; MyGos ensures each GameObject is handled once per
        // query.
        Collider[] Cols = Physics.OverlapSphere(transform.position, OverlapRadius);
        int i = 0;
        List<GameObject> MyGos = new List<GameObject>();
        // Rebuilt each query, so lines are drawn only to this pass's hits.
        Targets = new List<Transform>();
        // loop through the collider array and assign them as targets..
        for (; i < Cols.Length; i++)
        {
            if (Cols[i].gameObject.CompareTag("MonsterBody") && !MyGos.Contains(Cols[i].gameObject))
            {
                MyGos.Add(Cols[i].gameObject);
                MonsterCtl monsterCtl = Cols[i].gameObject.GetComponent<MonsterCtl>();
                if (monsterCtl != null)
                {
                    // Invulnerable monsters are recorded in MyGos first, so their other colliders
                    // are skipped as well; objects without MonsterCtl are still hit.
                    if (!monsterCtl.bVulnerable) continue;
                    if (!monsterCtl.bBulletVulnerable) continue;
                }
                Targets.Add(Cols[i].transform);

                if (SkillType == eSkill.PassTesla || SkillType == eSkill.TeslaTower || SkillType == eSkill.Taser)
                    Cols[i].GetComponent<HP_ctl>().ChangeHP(cDamagerCtl.BaseDamage, false, SkillType);
                if (SkillType == eSkill.PassNLP)
                    Cols[i].GetComponent<CurseCtl>().CurseStart(cDamagerCtl.BaseDamage, tCurse.stun, Color.cyan, 2f, SkillType);
                if (SkillType == eSkill.PassTime)
                    Cols[i].GetComponent<CurseCtl>().CurseStart(cDamagerCtl.BaseDamage, tCurse.slowly, Color.yellow, 2f, SkillType);
                if (SkillType == eSkill.PassWeak)
                    Cols[i].GetComponent<CurseCtl>().CurseStart(cDamagerCtl.BaseDamage, tCurse.weak, Color.gray, 2f, SkillType);
                // The sound plays once per accepted target.
                cAudioCtl.PlayStart();
            }
        }

        // start the cooroutine to draw attack lines
        if (SkillType != eSkill.PassWeak)
            StartCoroutine(ieDoDrawDmgLine());
    }

    /// <summary>
    /// Draws the lines twice about 0.05 s apart; each line lasts 0.06 s, so they flicker.
    /// </summary>
    IEnumerator ieDoDrawDmgLine()
    {
        int nextRefresh = 2;
        if (Targets.Count == 0)
        {
            yield break;
        }

        while (nextRefresh > 0)
        {
            for (int i = 0; i < Targets.Count; i++)
            {
                if (Targets[i] != null)
                {
                    DrawDmgLine(transform.position, Targets[i].position);
                }
            }

            yield return new WaitForSeconds(0.04f);
            nextRefresh--;
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void DrawDmgLine(Vector3 source, Vector3 target)
    {
        // Each call makes lineRendererCount separate lines, each self-destroying after 0.06 s.
        LineRenderer[] LineArr = new LineRenderer[lineRendererCount];
        // create the lines..
        for (int i = 0; i < lineRendererCount; i++)
        {
            // create the line..
            LineArr[i] = Instantiate(lineRendererPrefab).GetComponent<LineRenderer>();
            // enable the line..
            LineArr[i].enabled = true;
            LineArr[i].gameObject.GetComponent<DestroyAfter>().DestrAfter(0.06f);
        }

        Vector3 TargetPosition;
        float distance = Vector3.Distance(source, target);

        int segments = 5;

        // Point count: distance 12 gives floor(2.4)+2 = 4, distance 23 gives 6, and distance up to
        // 5 always gives 4.
        if (distance > SegmentLength)
        {
            // we need to make line segments with variable delta
            segments = Mathf.FloorToInt(distance / SegmentLength) + 2; // add 2 for 2 end points..
        }
        else
        {
            segments = 4; //th enumber of points in the line.. two end points and two lines segments to be random or moved by script
        }

        for (int j = 0; j < LineArr.Length; j++)
        {
            LineArr[j].SetVertexCount(segments);
            LineArr[j].SetPosition(0, source);   // coordinate of 1st line...
            Vector3 randPoint = source;

            for (int i = 1; i < segments - 1; i++)
            {
                // Interior point i lies at fraction i/segments, e.g. 4 points give source, 0.25,
                // 0.5, then target.
                TargetPosition = Vector3.Lerp(source, target, (float)i / (float)segments);
                if (SkillType == eSkill.PassTesla || SkillType == eSkill.TeslaTower || SkillType == eSkill.Taser)
                {
                    // Electric skills jitter x and y by up to 0.3 so each of the lines takes a
                    // different jagged path.
                    randPoint = new Vector3(TargetPosition.x + Random.Range(-0.3f, 0.3f), TargetPosition.y + Random.Range(-0.3f, 0.3f), TargetPosition.z);

                }
                if (SkillType == eSkill.PassNLP || SkillType == eSkill.PassTime || SkillType == eSkill.PassWeak)
                {
                    
                    randPoint = new Vector3(TargetPosition.x, TargetPosition.y, TargetPosition.z);
                }
                LineArr[j].SetPosition(i, randPoint);
            }

            LineArr[j].SetPosition(segments - 1, target);   // the final coordinate...
        }

    }
    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Cooldown lock: nonzero from activation until DoAOE finishes, so CheckAOE cannot start an
    /// overlapping run.
    /// </summary>
    float RealoadSecTimer;
    bool TurnOn;
    public void CheckAOE(bool cTurnOn = false)//-------------------------------------------------------------------------
    {
        if (GV.GameStatus != tStatus.run) return;
        TurnOn = cTurnOn;
        // Cost is the artefact mana minus GV.iUseFarad, e.g. 20 with Farad active needs and
        // deducts 19.
        if (GV.MyHero.HeroProps.MP >= SkillArt.ArtActiveSkillMana - GV.iUseFarad && RealoadSecTimer <= 0f)
        {
            if (SkillType == eSkill.Shield && cTurnOn)
                MyHpCtl.bShielded = true;
            if (RealoadSec != 0f)
            {
                // The check above requires the timer to be at most 0, so this effectively sets it
                // to RealoadSec; a zero reload becomes 1 second.
                RealoadSecTimer = RealoadSecTimer + RealoadSec;
            }
            else
            {
                RealoadSecTimer = 1f;
            }
            GV.MyHero.ChangeMP(-(SkillArt.ArtActiveSkillMana - GV.iUseFarad));
            // Refreshes the GUI so it reflects the new mana.
            GV.cGuiCtl.GuiProps.CalcProps(GV.MyHero);


            StartCoroutine("DoAOE");

        }
        // Not enough mana for another use clears TurnOn, which stops the repeat at the end of
        // DoAOE.
        if (GV.MyHero.HeroProps.MP < SkillArt.ArtActiveSkillMana - GV.iUseFarad)
        {
            TurnOn = false;
        }
    }

    IEnumerator DoAOE()
    {
        // The room shakes unless it is already shaking or the skill is TeslaTower, Bomb, Mines or
        // Heal.
        if (!GV.cDungeon.CurrentRoom.cGameRoom.GetComponentInChildren<MyShake>().shaking && SkillType != eSkill.TeslaTower
            && SkillType != eSkill.Bomb && SkillType != eSkill.Mines && SkillType != eSkill.Heal)
            GV.cDungeon.CurrentRoom.cGameRoom.GetComponentInChildren<MyShake>().Shake();

        int currI = 1;

        if (SkillType != eSkill.Shield && SkillType != eSkill.Flamethrower && SkillType != eSkill.TeslaTower
            && SkillType != eSkill.Bomb && SkillType != eSkill.Mines)
            GV.cDungeon.CurrentRoom.cGameRoom.SprFog.gameObject.SetActive(true);

        foreach (var t in SpPoints)
        {
            // Spawn points used are Knowledge/5 + 1, capped by SpPoints length; e.g. Knowledge 7
            // allows 2.
            if (currI > GV.MyHero.HeroParam.Knowledge/5 + 1 ) break;
            cAudioCtl.PlayStart();
            // -----------
            if (SkillType == eSkill.Taser)
                OverlapSphere();
            // ---------
            if (PreAOE != null)
            {
                var tmpAOE = Instantiate(PreAOE, t.position, t.rotation);
                // Parenting then zeroing localPosition puts the copy exactly on the point;
                // BlackHole, TeslaTower, Bomb and Mines are detached and stay put in the world,
                // others follow the point.
                tmpAOE.transform.parent = t;
                tmpAOE.transform.localPosition = Vector3.zero;
                if (SkillType == eSkill.BlackHole || SkillType == eSkill.TeslaTower || SkillType == eSkill.Bomb || SkillArt.ArtSkill == eSkill.Mines)
                    tmpAOE.transform.parent = null;
                // Copies carry this skill's computed damage.
                tmpAOE.GetComponent<DamagerCtl>().BaseDamage = cDamagerCtl.BaseDamage;
                tmpAOE.GetComponent<ParticleCtl>().SkillType = SkillArt.ArtSkill;
                
                //-------------- trail
                if (TrailSprite != null)
                {
                    var tmpOAETrail = Instantiate(GV.cPrefabCtl.OAETrail, t.position, t.rotation);
                    var tmpSpr = tmpOAETrail.GetComponentInChildren<SpriteRenderer>();
                    tmpSpr.sprite = TrailSprite;
                    tmpSpr.color = TrailColor;
                    tmpOAETrail.transform.parent = t;
                    tmpOAETrail.transform.localPosition = Vector3.zero;
                    // The trail gets a random spin around z and is then detached to stay in the
                    // world.
                    tmpOAETrail.transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
                    tmpOAETrail.transform.parent = null;
                    tmpOAETrail.GetComponent<DestroyAfter>().DestrAfter(2f);
                }
                //--------------
                if(!tmpAOE.activeSelf)
                    tmpAOE.SetActive(true);
                if (SkillType == eSkill.TeslaTower)
                {
                    // Inits the copy's own SkillCtl, which starts its zap loop when that copy has
                    // no PreAOE.
                    tmpAOE.GetComponent<SkillCtl>().Init();
                    tmpAOE.GetComponent<DestroyAfter>().DestrAfter(3.5f + GV.MyHero.HeroParam.Knowledge/ 5);
                }
                else if (SkillType == eSkill.Bomb)
                {
                    tmpAOE.GetComponent<DestroyAfter>().DestrAfter(3.5f + GV.MyHero.HeroParam.Knowledge / 5);
                }
                else if (SkillType == eSkill.Shield)
                {
                    tmpAOE.GetComponent<DestroyAfter>().DestrAfter(2.5f);
                }
                else if (SkillArt.ArtSkill == eSkill.Mines)
                {
                    // Mines last 103.5 s plus Knowledge/5, far longer than the 3.5 s base of other
                    // skills.
                    tmpAOE.GetComponent<DestroyAfter>().DestrAfter(103.5f + GV.MyHero.HeroParam.Knowledge / 5);
                }
                else
                {
                    tmpAOE.GetComponent<DestroyAfter>().DestrAfter(3.5f + GV.MyHero.HeroParam.Knowledge / 5);
                }
                //--------------
                if(SkillArt.ArtSkill == eSkill.Heal)
                {
                    // Passes the negated artefact damage to the hero's own HP control.
                    MyHpCtl.ChangeHP(-SkillArt.ArtActiveSkillDmg, false);
                }

                if (SkillArt.ArtSkill == eSkill.Bomb || SkillArt.ArtSkill == eSkill.Mines)
                {
                    // The drop list is replaced with a single entry: the bomb or mine spawned
                    // here.
                    DropItemCtl tmpDI = tmpAOE.GetComponent<DropItemCtl>();
                    tmpDI.SpawnItems = new GameObject[1];
                    for (int i = 0; i < 1; i++)
                    {
                        var tmpPreBombMine = Instantiate(PreBombMine, t.position, t.rotation);
                        tmpPreBombMine.transform.parent = tmpAOE.transform;
                        tmpPreBombMine.transform.localPosition = Vector3.zero;
                        tmpPreBombMine.transform.localRotation = Quaternion.identity;
                        tmpPreBombMine.transform.parent = null;
                        var tmpBctl = tmpPreBombMine.GetComponent<BombCtl>();
                        if (tmpBctl != null)
                        {
                            tmpBctl.Init(2f);
                        }

                        tmpDI.SpawnItems[i] = tmpPreBombMine;
                    }
                    tmpDI.Spawn();
                }
            }
            //-------------------
            yield return new WaitForSeconds(WaitDalay);
            currI++;
        }

        // Total run time is roughly spawns*WaitDalay plus the reload.
        yield return new WaitForSeconds(RealoadSecTimer);

        GV.cDungeon.CurrentRoom.cGameRoom.SprFog.gameObject.SetActive(false);
        GV.MyHero.cSkillIco.SetActive(false);

        RealoadSecTimer = 0f;
        // Clears the shield set by CheckAOE for Shield skills; it is cleared at the end of every
        // run.
        MyHpCtl.bShielded = false;

        if (TurnOn)
        {
            if (SkillType == eSkill.Shield || SkillType == eSkill.Flamethrower)
            {
                // Shield and Flamethrower repeat while TurnOn holds; each repeat again passes the
                // mana and cooldown checks.
                CheckAOE(TurnOn);
            }
        }

    }
}
