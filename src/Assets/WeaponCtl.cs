/*
 * Fires the hero's weapon. While the shoot flag is set and the reload timer has run out, each
 * frame starts a coroutine that spawns one bullet per spawn point. Each bullet gets damage, push
 * force and modifier effects copied from fields cached by RecalcEffects, so RecalcEffects must run
 * first or force, delay and damage stay at zero. While a KickCtl is held in Attached, it is pinned
 * to the first spawn point and firing is blocked; pressing shoot throws it instead. Game state,
 * hero stats and managers are read through GV.
 */
using UnityEngine;
using System.Collections;
using Rewired;

public class WeaponCtl : MonoBehaviour
{
    private GameObject go;
    private Transform tr;
    private Animator cAnim;

    public Transform[] BulletSpawnPoints;
    public GameObject PreBullet;
    public float BulletDelay;
    public float BulletReloadTimer;
    public float BulletReloadCooldown = 0.5f;
    public eWeapon WeaponType = eWeapon.Punch;
    private float BulletStartSpeed = 10f;
    public KickCtl Attached;

    /// <summary>
    /// Push force applied to each bullet, and the wait between spawn points; both are set only in
    /// RecalcEffects.
    /// </summary>
    private float AttackRangeEffect;
    private float AttackSpawnEffect;

    private ArtefactString ParamMod1;
    private ArtefactString ParamMod2;
    private ArtefactString ParamMod3;
    private ArtefactString ParamModWeapon;

    public int BaseDamageEffect;
    /// <summary>
    /// Base damage plus the unscaled ArtDmg of slot 6 only.
    /// </summary>
    public int TeoreticBaseDamageEffect;
    /// <summary>
    /// Base damage plus the ArtDmg of slots 9, 5, 6 and 7, each scaled by its modifier type.
    /// </summary>
    public int BaseMobHP;
    void Start()
    {
        go = gameObject;
        tr = transform;

        cAnim = gameObject.GetComponent<Animator>();

    }

    public void UnAttach()
    {
        if (Attached != null)
            if (GV.bShoot)
            {
                StartCoroutine(ieUnAttach());
            }
    }

    /// <summary>
    /// Makes the held object's rigidbody dynamic, pushes it along spawn point 0's right axis with
    /// force 10000 and clears its flag. Attached is dropped only after 0.1s, so Update keeps
    /// pinning it and Shoot keeps returning early until then.
    /// </summary>
    IEnumerator ieUnAttach()
    {
        Attached.Rigi.isKinematic = false;
        Attached.Rigi.AddForce(BulletSpawnPoints[0].right * 10000);
        Attached.Attached = false;
        yield return new WaitForSeconds(0.1f);
        Attached = null;
    }
    void Update()
    {
        if (Attached != null)
        {
            Attached.tr.position = BulletSpawnPoints[0].position;

        }
        // Runs before the reload check, so a held object can be thrown even while reloading.
        UnAttach();
        // The timer counts down in seconds; while it is positive the frame ends here and no shot
        // starts.
        if (BulletReloadTimer > 0f) { BulletReloadTimer -= Time.deltaTime; return; }
        if (GV.bShoot) Shoot();
    }

    public void Shoot()
    {

        if (GV.GameStatus != tStatus.run) return;
        // Shots are allowed only while the game runs and the current room is in battle or run
        // status.
        if (GV.cDungeon.CurrentRoom.GRStatus != tGameRoomStatus.battle && GV.cDungeon.CurrentRoom.GRStatus != tGameRoomStatus.run) return;

        // && binds tighter than ||, so this reads: the room is none of the four fighting room
        // types, or InWorld is 1. Either case ends the shoot animation and refuses to fire.
        if (GV.cDungeon.CurrentRoom.cRoomType != eRoomType.battle_room && GV.cDungeon.CurrentRoom.cRoomType != eRoomType.miniboss_room && GV.cDungeon.CurrentRoom.cRoomType != eRoomType.boss_room && GV.cDungeon.CurrentRoom.cRoomType != eRoomType.first_Tutorial || GV.vSave.InWorld==1) {
            GV.MyHero.cAnim.SetBool("EndShoot",true);
            return;
        }
        if (Attached != null)
        {
            return;
        }

        if (BulletReloadTimer > 0f) return;

        StartCoroutine("SpawnBullet");
        // The cooldown shrinks by 0.02s per AttackRange point: with 0.5 and AttackRange 10 the
        // wait is 0.3s, and near 25 it reaches zero.
        BulletReloadTimer = BulletReloadCooldown - (0.02f * GV.MyHero.HeroParam.AttackRange);
    }

    /// <summary>
    /// Derives the cached shot values from hero stats and the artefacts in equip slots 9, 5, 6 and
    /// 7, where 0 means an empty slot.
    /// </summary>
    public void RecalcEffects()
    {
        // AttackRange 5 gives a push force of 10 + 5*2 = 20.
        AttackRangeEffect = BulletStartSpeed + GV.MyHero.HeroParam.AttackRange * 2;
        // BulletDelay 0.1 with AttackRange 5 gives 0.1 - 0.1 = 0 seconds between spawn points.
        AttackSpawnEffect = BulletDelay - GV.MyHero.HeroParam.AttackRange * 0.02f;

        // AttackDamage 3 gives 150; both totals below start from this value.
        BaseDamageEffect = GV.MyHero.HeroParam.AttackDamage * 50;
        BaseMobHP = BaseDamageEffect;
        TeoreticBaseDamageEffect = BaseDamageEffect;
        // Cleared first so that an emptied slot leaves null instead of the previous artefact.
        ParamMod1 = null;
        ParamMod2 = null;
        ParamMod3 = null;
        ParamModWeapon = null;

        if (GV.MyHero.EquipArt[9] != 0)
        {
            ParamModWeapon = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[9]);
            if (ParamModWeapon != null)

            {
                int tmpGainBaseMobHP = ParamModWeapon.ArtDmg;
                // An enum holds one value, so at most one multiplier applies: ArtDmg 20 on
                // FragAmmo8 adds 60, and on Arc it adds 40.
                if (ParamModWeapon.ArtTypeMod == eMod.Arc || ParamModWeapon.ArtTypeMod == eMod.ExplAmmo || ParamModWeapon.ArtTypeMod == eMod.FragAmmo4) tmpGainBaseMobHP *= 2;
                if (ParamModWeapon.ArtTypeMod == eMod.FragAmmo8 || ParamModWeapon.ArtTypeMod == eMod.RandomAmmo) tmpGainBaseMobHP *= 3;
                BaseMobHP += tmpGainBaseMobHP;
            }
        }

        if (GV.MyHero.EquipArt[5] != 0)
        {
            ParamMod1 = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[5]);
            if (ParamMod1 != null)
            {
                int tmpGainBaseMobHP = ParamMod1.ArtDmg;
                if (ParamMod1.ArtTypeMod == eMod.Arc || ParamMod1.ArtTypeMod == eMod.ExplAmmo || ParamMod1.ArtTypeMod == eMod.FragAmmo4) tmpGainBaseMobHP *= 2;
                if (ParamMod1.ArtTypeMod == eMod.FragAmmo8 || ParamMod1.ArtTypeMod == eMod.RandomAmmo) tmpGainBaseMobHP *= 3;
                BaseMobHP += tmpGainBaseMobHP;
            }
        }

        if (GV.MyHero.EquipArt[6] != 0)
        {
            ParamMod2 = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[6]);
            if (ParamMod2 != null)
            {
                TeoreticBaseDamageEffect += ParamMod2.ArtDmg;
                int tmpGainBaseMobHP = ParamMod2.ArtDmg;
                if (ParamMod2.ArtTypeMod == eMod.Arc || ParamMod2.ArtTypeMod == eMod.ExplAmmo || ParamMod2.ArtTypeMod == eMod.FragAmmo4) tmpGainBaseMobHP *= 2;
                if (ParamMod2.ArtTypeMod == eMod.FragAmmo8 || ParamMod2.ArtTypeMod == eMod.RandomAmmo) tmpGainBaseMobHP *= 3;
                BaseMobHP += tmpGainBaseMobHP;
            }
        }

        if (GV.MyHero.EquipArt[7] != 0)
        {
            ParamMod3 = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[7]);
            if (ParamMod3 != null)
            {
                int tmpGainBaseMobHP = ParamMod3.ArtDmg;
                if (ParamMod3.ArtTypeMod == eMod.Arc || ParamMod3.ArtTypeMod == eMod.ExplAmmo || ParamMod3.ArtTypeMod == eMod.FragAmmo4) tmpGainBaseMobHP *= 2;
                if (ParamMod3.ArtTypeMod == eMod.FragAmmo8 || ParamMod3.ArtTypeMod == eMod.RandomAmmo) tmpGainBaseMobHP *= 3;
                BaseMobHP += tmpGainBaseMobHP;
            }
        }

        // A zero or negative total falls back to 50.
        if (BaseDamageEffect <= 0) BaseDamageEffect = 50;
        if (BaseMobHP <= 0) BaseMobHP = 50;
    }

    /// <summary>
    /// Clears EndShoot, waits 0.1s, then walks the spawn points in order, firing one bullet at
    /// each. When all are done, it sets EndShoot again.
    /// </summary>
    IEnumerator SpawnBullet()
    {
        GV.MyHero.cAnim.SetBool("EndShoot", false);
        yield return new WaitForSeconds(0.1f);

        int BulletCnt = 0;
        foreach (Transform CurrSpawnPoint in BulletSpawnPoints)
        {

            // Null points are skipped without counting and without the wait at the end of the
            // loop.
            if (CurrSpawnPoint == null) continue;
            if (cAnim != null) cAnim.SetTrigger("Shoot");
            if (PreBullet != null)
            {
                // Spawned under the spawn point, then detached and placed at its world position
                // and rotation.
                GameObject bullet = GV.cPrefabCtl.SpawnObj(PreBullet, CurrSpawnPoint.localPosition, CurrSpawnPoint.rotation, Vector3.zero, CurrSpawnPoint);
                bullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
                bullet.transform.parent = null;
                bullet.transform.position = CurrSpawnPoint.position;
                bullet.transform.rotation = CurrSpawnPoint.rotation;
                // AttackDamage 10 gives (0.5 + 0.1) * 2 = 1.2 times the spawn point's scale; at 20
                // it gives 2.0.
                bullet.transform.localScale = CurrSpawnPoint.localScale * ((GV.MyHero.HeroParam.AttackDamage / 20f) + 0.01f * (20 - GV.MyHero.HeroParam.AttackDamage)) * 2f;
                if (!bullet.activeSelf) bullet.SetActive(true);
                BulletCtl cBulletCtl = bullet.GetComponent<BulletCtl>();
                cBulletCtl.InitCtls();
                bullet.GetComponent<DamagerCtl>().BaseDamage = BaseDamageEffect;
                if (bullet.GetComponent<DamagerCtl>().BaseDamage <= 0) bullet.GetComponent<DamagerCtl>().BaseDamage = 50;
                cBulletCtl.cAddForce = AttackRangeEffect;

                cBulletCtl.ParamMod1 = ParamMod1;
                cBulletCtl.ParamMod2 = ParamMod2;
                cBulletCtl.ParamMod3 = ParamMod3;
                cBulletCtl.ParamModWeapon = ParamModWeapon;

                // The integer overload gives 0 to 14, so each slot's check below passes on its own
                // number, 1 in 15.
                int RndMod = Random.Range(0, 15);

                if (ParamMod1 != null) {
                    // Poision, Freeze and Stun apply only when RndMod equals the slot number;
                    // every other type always applies.
                    if (RndMod == 1 || (ParamMod1.ArtTypeMod != eMod.Poision && ParamMod1.ArtTypeMod != eMod.Freeze && ParamMod1.ArtTypeMod != eMod.Stun)) {

                    // RandomAmmo picks any index from 0 up to the number of eMod names.
                    if (ParamMod1.ArtTypeMod == eMod.RandomAmmo) cBulletCtl.Mod1 = (eMod)Random.Range(0, System.Enum.GetNames(typeof(eMod)).Length);
                    else cBulletCtl.Mod1 = ParamMod1.ArtTypeMod;
                    // The sprite is indexed by the modifier, so a later slot that applies
                    // overwrites the sprite set by an earlier one.
                    if (cBulletCtl.sprBody != null && cBulletCtl.arrSpBullets.Length > 12) {
                        cBulletCtl.sprBody.sprite = cBulletCtl.arrSpBullets[(int)cBulletCtl.Mod1];
                    }
                    } else cBulletCtl.Mod1 = eMod.None;
                }
                if (ParamMod2 != null) {
                    if (RndMod == 2 || (ParamMod2.ArtTypeMod != eMod.Poision && ParamMod2.ArtTypeMod != eMod.Freeze && ParamMod2.ArtTypeMod != eMod.Stun)) {
                    if (ParamMod2.ArtTypeMod == eMod.RandomAmmo) cBulletCtl.Mod2 = (eMod)Random.Range(0, System.Enum.GetNames(typeof(eMod)).Length);
                    else cBulletCtl.Mod2 = ParamMod2.ArtTypeMod;
                    if (cBulletCtl.sprBody != null && cBulletCtl.arrSpBullets.Length > 12) cBulletCtl.sprBody.sprite = cBulletCtl.arrSpBullets[(int)cBulletCtl.Mod2];
                    } else cBulletCtl.Mod2 = eMod.None;
                }
                if (ParamMod3 != null) {
                    if (RndMod == 3 || (ParamMod3.ArtTypeMod != eMod.Poision && ParamMod3.ArtTypeMod != eMod.Freeze && ParamMod3.ArtTypeMod != eMod.Stun)) {
                    if (ParamMod3.ArtTypeMod == eMod.RandomAmmo) cBulletCtl.Mod3 = (eMod)Random.Range(0, System.Enum.GetNames(typeof(eMod)).Length);
                    else cBulletCtl.Mod3 = ParamMod3.ArtTypeMod;
                    if (cBulletCtl.sprBody != null && cBulletCtl.arrSpBullets.Length > 12) cBulletCtl.sprBody.sprite = cBulletCtl.arrSpBullets[(int)cBulletCtl.Mod3];
                    } else cBulletCtl.Mod3 = eMod.None;
                }
                if (ParamModWeapon != null) cBulletCtl.ModWeapon = ParamModWeapon.ArtTypeMod;
                else cBulletCtl.ModWeapon = eMod.None;

                // The weapon modifier's sprite is shown only when no slot modifier applied.
                if (cBulletCtl.Mod1 == eMod.None && cBulletCtl.Mod2 == eMod.None && cBulletCtl.Mod3 == eMod.None && cBulletCtl.ModWeapon != eMod.None)
                    if (cBulletCtl.sprBody != null && cBulletCtl.arrSpBullets.Length > 12) cBulletCtl.sprBody.sprite = cBulletCtl.arrSpBullets[(int)cBulletCtl.ModWeapon];
                // Runs after the sprite choice, so Punch changes the effect but not the look.
                if (WeaponType == eWeapon.Punch) cBulletCtl.ModWeapon = eMod.Repeller;
                // The first two bullets fired are originals; the third and later are marked as
                // replicants.
                if (BulletCnt < 2) cBulletCtl.bIsReplicant = false; else cBulletCtl.bIsReplicant = true;
                cBulletCtl.Init(eDamageType.HeroDmg);
                bullet.GetComponent<Rigidbody>().AddForce(CurrSpawnPoint.right * AttackRangeEffect);
                // Recoil comes from the first bullet, or the first two for Pen. It is applied only
                // when the hero's speed on both axes is under 1.4, as a push of 250 against the
                // firing direction.
                if ((BulletCnt < 1) || (BulletCnt < 2 && WeaponType == eWeapon.Pen))
                {
                    if (Mathf.Abs(GV.MyHero.Rigi.velocity.x) < 1.4f)
                    {
                        if (Mathf.Abs(GV.MyHero.Rigi.velocity.y) < 1.4f) GV.MyHero.Rigi.AddForce(-1f * CurrSpawnPoint.right * 5f * 50f);
                    }
                };


                BulletCnt++;
            }
            // Waits between spawn points only when BulletDelay is nonzero, and then for
            // AttackSpawnEffect seconds.
            if (BulletDelay != 0f) yield return new WaitForSeconds(AttackSpawnEffect);
        };
        GV.MyHero.cAnim.SetBool("EndShoot", true);
    }

    /// <summary>
    /// Returns on an out-of-range index or a null renderer. Otherwise it resets the sprite to the
    /// clear one and shows a modifier icon only for the five status-type modifiers that have a
    /// sprite.
    /// </summary>
    public void SetSpriteMod(int cIdx, SpriteRenderer[] tmpArrSpr, eMod tmpEmod)
    {
        if (cIdx >= tmpArrSpr.Length) return;
        SpriteRenderer tmpSprRed = tmpArrSpr[cIdx];
        if (tmpSprRed == null) return;
        
        tmpSprRed.sprite = GV.cPrefabCtl.ClearSprite;
        if (tmpEmod == eMod.Freeze || tmpEmod == eMod.Poision || tmpEmod == eMod.Stun || tmpEmod == eMod.Repeller || tmpEmod == eMod.slowly) {
        if(GV.cPrefabCtl.BulletModSprites[(int)tmpEmod] != null) tmpSprRed.sprite = GV.cPrefabCtl.BulletModSprites[(int)tmpEmod];
        }
    }
}
