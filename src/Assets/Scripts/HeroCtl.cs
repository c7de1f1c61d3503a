/*
 * Drives the player hero: Init builds a new run or loads the saved one, a half-second coroutine
 * shows dialogs for nearby objects and counts play time, and Update turns Rewired input into
 * Rigidbody movement, weapon aim and Animator values. RecalcParam rebuilds the stats from start
 * values, equipped artifacts and active buffs through ChangeParams, which clamps each stat to
 * 0..20 and updates the speed, HP and mana limits, then re-creates the weapon and skill objects.
 * OnTriggerEnter handles room changes, monster hits and portals, and passes the camera move to
 * MoveCamera through GV.GameStatus. Save and Load keep four data sets in PlayerPrefs.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

// Управление Героем
public class HeroCtl : MonoBehaviour
{
    public Animator cAnim;                                          // Компонент анимации Героя.
    public Transform Tr;                                                // Опорный объект Героя.

    public float MaxSpeed = 5f;                                         // максимальная скорость.
    /// <summary>
    /// Holds the current mana (MP) among its values; it is reset to zeros on a new run and
    /// otherwise reloaded from the HPS key.
    /// </summary>
    public tHeroProps HeroProps = new tHeroProps(0, 0, 0);          // Последняя сохраненка Новый - 100%.
    /// <summary>
    /// Derived stats, rebuilt from zero by RecalcParam; only GameTime and LocGameTime survive a
    /// rebuild.
    /// </summary>
    public tHeroParam HeroParam = new tHeroParam(0, 0, 0, 0, 0, 0, -1); // Последняя сохраненка Новый - 1000.
    /// <summary>
    /// Ten buff slots. AddBuff only ever writes slot 0, and RecalcParam counts a slot only while
    /// its BuffRoom is above zero.
    /// </summary>
    public tHeroParam[] HeroBuffs = new tHeroParam[10];                 // Последняя сохраненка Новый - 100.

    /// <summary>
    /// Target of the room-change camera move; OnTriggerEnter sets it and MoveCamera consumes it.
    /// </summary>
    private Vector3 NewCamPosition;             // Новое положение камеры.
    private bool CameraMoving = false;          // Движение камеры.

    public Rigidbody Rigi;                      // Компонент Heroкого тела - Rigidbody.
    /// <summary>
    /// Half of this width on each side of the weapon's local X axis counts as aiming straight ahead
    /// when Update picks the turn direction.
    /// </summary>
    public float deadZone = 0.1f;               // Зона нечувствительности прицела героя.

    public Transform TrWeapon;                  // Рабочий объект Оружия.
    public HP_ctl cHPCtl;                       // Компонент контроля здоровья и монстров в комнате
    private CurseCtl cCurse;                    // Компонент контроля проклятий героя.

    /// <summary>
    /// Base stats that a new run and every RecalcParam apply first; Init overwrites them from the
    /// NamesStaff entry matching GV.UserName when that entry's ArtID is not -1.
    /// </summary>
    public int StartParamMove;                        // Стартовый параметр героя Передвижение - slow speed 1-->20 fast speed.
    public int StartParamAttackDamage;                // Стартовый параметр героя Урон от атаки - 1-20.
    public int StartParamKnowledge;                   // Стартовый параметр героя Знания - 1-->20 начальный запас магии.
    public int StartParamAttackRange;                 // Стартовый параметр героя Дальность атаки - 1-->10 далеко-->близко.
    public int StartParamMaxHP;                       // Стартовый параметр героя Здоровье - 1-->20 = 50xp.
    public int StartParamLuck;                        // Стартовый параметр героя Удача - 1-->20.
    
    /// <summary>
    /// Ids of every artifact picked up; serialized under the CPA key.
    /// </summary>
    public List<int> CollectedArt = new List<int>();  // Список собранных артефактов.
    /// <summary>
    /// Artifact ids per equipment slot, with 0 meaning empty; a new run creates 14 slots.
    /// ChangeSkill reads 1 and 2 as active skills and 3 as the passive skill, ChangeWeapon reads 9
    /// as the weapon, and 5 to 7 take mods.
    /// </summary>
    public int[] EquipArt;                            // Массив текущих одетых артефактов: 9 Оружие, 5,6,7 мод.

    public Transform SkillsParent;                              // Корневой объект скиллов.
    public Transform WeaponSp;                                  // Точка спавна оружия.
    public GameObject CurrWeapon;                               // Текущее оружие.
    public GameObject[] WeaponsList;                            // Лист оружий.
    /// <summary>
    /// Index into WeaponsList and arrWeaponSrpiteCtl, taken from the eWeapon value and reset to 0
    /// when it is past the end of WeaponsList.
    /// </summary>
    public int CurrWeaponIdx = -1;                              // Номер текущего оружия.
    public Transform PassSkilSp;                                // Точка спавна пассивного скилла.
    public Transform ActSkilSp;                                 // Точка спавна активного снизу скилла.
    public Transform ActSkilSpCentr;                            // Точка спавна активного в центре скилла.
    /// <summary>
    /// Artifact id currently instantiated for each skill slot, so ChangeSkill rebuilds only a slot
    /// whose equipped id has changed.
    /// </summary>
    private int[] CurrSkillsIdx;                                // Список текущих скиллов.
    /// <summary>
    /// Skill prefabs indexed by eSkill value; currSkills below holds the live instances indexed by
    /// equipment slot.
    /// </summary>
    public GameObject[] newSkillsList;                          // Лист "новых" скиллов - префабы.
    public GameObject[] currSkills;                             // Лист "рабочих" скиллов - объекты

    public tSuit cSuit = tSuit.none;                            // Тип костюма
    public GameObject cSkillIco;                                // скин костюма.
    public SpriteRenderer cSkillIcoSprite;                      // скин костюма.
    
    /// <summary>
    /// Room GameObjects already counted by CheckBuffs, so entering the same room again does not
    /// tick the buffs a second time.
    /// </summary>
    private List<GameObject> RoomBuffed = new List<GameObject>();   // Комнаты еды

    /// <summary>
    /// Starting weapon artifact id: 2001, or 3001 when the save's WormsVisible[2] is 1, or the Slot
    /// of the NamesStaff entry matching the user name.
    /// </summary>
    public int DefWeaponId;
    public int MaxAttackInv = 1;

    public AudioSource asLeftStep;
    public AudioSource asRightStep;

    /// <summary>
    /// Sprite holders per weapon, indexed by eWeapon value; entry 0 is blanked on every weapon
    /// change before the new weapon's entry is filled.
    /// </summary>
    public WeaponSrpiteCtl[] arrWeaponSrpiteCtl = new WeaponSrpiteCtl[10];

    /// <summary>
    /// Optional mana bar that ChangeMP refreshes.
    /// </summary>
    public GuiHpBarCtl currMpBar;

    // Use this for initialization.
    // =============================================================
    public void Init()
    {
        // Init must run before the other methods here: it caches the Animator, Transform and
        // Rigidbody that Update, StopHero and OnTriggerEnter use, and the HP_ctl that ChangeParams
        // writes into.
        cAnim = gameObject.GetComponent<Animator>();
        Tr = transform;
        Rigi = gameObject.GetComponent<Rigidbody>();

        cSuit = tSuit.none;

        // ---
        cHPCtl = gameObject.GetComponent<HP_ctl>();
        // The curse component is optional; Update skips the curse slowdown when it is absent.
        cCurse = gameObject.GetComponent<CurseCtl>();
        if (cCurse)
            cCurse.Init();

        // Начальные параметры Героя.
        DefWeaponId = 2001;
        if (GV.vSave.WormsVisible[2] == 1)
        {
            DefWeaponId = 3001;
        }

        ArtefactString CurArt = new ArtefactString();
        // Every NamesStaff entry is checked, so when several match GV.UserName the last one
        // supplies both the stats and DefWeaponId.
        for (int i = 0; i < ArtefactLoader.GI.NamesStaff.Count; i++)
        {
            if (ArtefactLoader.GI.NamesStaff[i].ArtName == GV.UserName)
            {
                CurArt = ArtefactLoader.GI.NamesStaff[i];
                DefWeaponId = ArtefactLoader.GI.NamesStaff[i].Slot;
            }
        }
        // Only an entry whose ArtID is not -1 replaces the six start stats; otherwise the values
        // set on the component stay.
        if (CurArt.ArtID != -1)
        {
            StartParamMove = CurArt.ArtMove;
            StartParamAttackDamage = CurArt.ArtAttackDamage;
            StartParamKnowledge = CurArt.ArtKnowledge;
            StartParamAttackRange = CurArt.ArtAttackRange;
            StartParamLuck = CurArt.ArtLuck;
            StartParamMaxHP = CurArt.ArtMaxHP;
        }

        //--
        bool WasKilled = GV.vSave.isHeroKilled;
        // By operator precedence this reads (level 1 and world 1 and not killed and not SI mode)
        // or killed. A killed hero therefore always starts over, while a living one starts over
        // only at level 1 of world 1 outside SI mode; every other case loads the save.
        if (GV.vSave.CurrLevel == 1 && GV.vSave.CurrWorld == 1 && (WasKilled == false && GV.cGT != eGT.SI) || WasKilled == true )
        {
            // Обнуляем параметры.
            HeroProps = new tHeroProps(0, 0, 0);
            CollectedArt = new List<int>();
            // Fourteen empty slots; 0 marks an empty slot throughout the class.
            EquipArt = new int[14];

            // Нет сейв с кем он провел инопланетян.
            if (GV.vSave.isNewBye == false)
            {
                // Даем пукалку.
                if (CurArt.ArtID == -1)
                {
                    CollectedArt.Add(DefWeaponId);
                    EquipArt[9] = DefWeaponId;
                }
                else
                {
                    CollectedArt.Add(CurArt.Slot);
                    EquipArt[9] = CurArt.Slot;
                }
            }

            // Adds the start stats onto the current HeroParam through the clamped ChangeParams
            // path; RecalcParam further down rebuilds the stats from zero anyway.
            ChangeParams(new tHeroParam(StartParamMove, StartParamAttackDamage, StartParamKnowledge, StartParamAttackRange, StartParamLuck, StartParamMaxHP, -1));
            GV.vSave.CurrLevel = 1;
            GV.vSave.MaxOpenLevel = 1;
            GV.vSave.HeroLevel = 1;
            // A saved HP of zero does no harm here, because at level 1 the HP restore below uses
            // maxHP instead.
            GV.vSave.currHeroHP = 0;
            // In SI mode the world progress is kept and only the level counters reset.
            if (GV.cGT != eGT.SI)
            {
                GV.vSave.CurrWorld = 1;
                GV.vSave.OpenedWorld = 1;
            }

            // Зачищаем баффы.
            for (int i = 0; i < 10; i++)
                HeroBuffs[i] = new tHeroParam(0, 0, 0, 0, 0, 0, -1);
            // GameTime restarts here; LocGameTime is zeroed further down because CurrLevel is now
            // 1.
            HeroParam.GameTime = 0;


            // The mission list is emptied before the global save, so the new run begins with no
            // missions.
            GV.cMissionsCtl.aMission = new List<Mission_c>();
            GV.Save();
            GV.vSave.isHeroKilled = false;
            AchiveLoader.WipeRuns();
            // Writes the freshly reset hero data, so any later Load reads the new run and not the
            // old one.
            Save();
        }
        else
        {
            // Загружаем.
            Load();
        }


        MaxAttackInv = 1;
        foreach (int ArtId in CollectedArt)
        {
            ArtefactString AS = GV.cArtefactMngr.GetArtStrById(ArtId);
            if (AS.ArtAttackDamage > MaxAttackInv)
                MaxAttackInv = AS.ArtAttackDamage;
        }
        // MaxAttackInv ends up equal to HeroParam.AttackDamage as it stands before RecalcParam
        // runs below.
        MaxAttackInv = HeroParam.AttackDamage;

        // LocGameTime resets only at level 1; deeper levels keep counting from the loaded value.
        if (GV.vSave.CurrLevel == 1)
            HeroParam.LocGameTime = 0;

        // Рабочие скиллы.
        CurrSkillsIdx = new int[14];
        // Both caches start out all zero, so the first ChangeSkill call inside RecalcParam spawns
        // a skill object for every occupied slot from 1 to 3.
        currSkills = new GameObject[14];

        // Направление выстрела по умолчанию.
        GV.VectorAIM = Vector3.down * 3f;

        // Runs before RecalcParam, so the collision layers are checked even when no passive skill
        // changes.
        SetIgnoreColl();

        // Пересчет параметров.
        RecalcParam();

        // Востанавливаем Кол-Во HP.
        if (GV.vSave.CurrLevel != 1)
            cHPCtl.currHP = GV.vSave.currHeroHP;
        else
            cHPCtl.currHP = cHPCtl.maxHP;

        // востанавливаем кол-во MP = Stat_maxMP.
        HeroProps.MP = maxMP; ChangeMP(0); cHPCtl.ChangeHP(0);

        // Обновляем индикаторы скилов.
        GV.cGuiCtl.RefreshSkillBtns();
        // The GUI property panel reads the rebuilt stats, so it has to come after RecalcParam.
        GV.cGuiCtl.GuiProps.CalcProps(this);

        // --- Переписываем степы ---
        AudioCtl aaTargetCtl = gameObject.GetComponent<AudioCtl>();
        // Footsteps depend on the world: world N uses aAnother[2N-2] for the left foot and
        // aAnother[2N-1] for the right, so world 3 picks clips 4 and 5.
        if (aaTargetCtl != null)
        {
            if ((asLeftStep != null) && (aaTargetCtl.aAnother.Length > 10))
            {
                asLeftStep.clip = aaTargetCtl.aAnother[GV.vSave.CurrWorld * 2 - 2];
            }
            if ((asRightStep != null) && (aaTargetCtl.aAnother.Length > 10))
            {
                asRightStep.clip = aaTargetCtl.aAnother[GV.vSave.CurrWorld * 2 - 1];
            }
        }

        // Перефкетный скилл.
        if (cSkillIco)
            cSkillIco.SetActive(false);

        // Starts the proximity scan; each call to Init starts one more copy of it.
        StartCoroutine(ieCheckArt());
        GV.iCntSounds = 0;
    }

    /// <summary>
    /// Endless half-second loop. While the game runs it finds the nearest usable artifact and
    /// obelisk within 1.5 units, then the nearest door, chest, carryable object and mentor within 1
    /// unit, shows one dialog per kind through GV.cGuiCtl, hides the kinds with nothing near, and
    /// adds 0.5 to both play-time counters. In any other status it hides the item, obelisk, door,
    /// chest and pick-up previews.
    /// </summary>
    private IEnumerator ieCheckArt()
    {
        while (true)
        {
            if (GV.GameStatus == tStatus.run)
            {
                // No layer mask is passed, so colliders on every layer come back and are filtered
                // by layer or tag below.
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, 1.5f);
                int i = 0;

                // Предь показы предметов.
                Collider LastCol = new Collider();
                // A fresh placeholder on each pass, so it never equals a found collider and the
                // show call repeats on every tick while a target stays in range.
                Collider LastPreview = new Collider();
                // 1000 means nothing found; the first candidate closer than that replaces it and
                // later ones must be closer still, so the nearest one wins.
                float LastDir = 1000;

                // Предь показы диалогов.
                Collider LastColObelisk = new Collider();
                Collider LastPreviewObelisk = new Collider();
                float LastDirObelisk = 1000;

                while (i < hitColliders.Length)
                {
                    // Items count only on the Things layer, with an ArtefatCtl that is not marked
                    // used.
                    if (hitColliders[i].gameObject.layer == LayerMask.NameToLayer("Things"))
                    {
                        ArtefatCtl Art = hitColliders[i].gameObject.GetComponent<ArtefatCtl>();
                        if ((Art != null) && (Art.bUsed == false))
                        {
                            if (Vector3.Distance(hitColliders[i].transform.position, Tr.position) < LastDir)
                            {
                                LastDir = Vector3.Distance(hitColliders[i].transform.position, Tr.position);
                                LastCol = hitColliders[i];
                            }
                        }
                    }

                    // Обелиск.
                    if (hitColliders[i].gameObject.CompareTag("Obelisk"))
                    {
                        ObeliskCTL Ob = hitColliders[i].gameObject.GetComponent<ObeliskCTL>();
                        // Obelisks already used are ignored.
                        if ((Ob != null) && (Ob.isUsed == false))
                        {
                            if (Vector3.Distance(hitColliders[i].transform.position, Tr.position) < LastDirObelisk)
                            {
                                LastDirObelisk = Vector3.Distance(hitColliders[i].transform.position, Tr.position);
                                LastColObelisk = hitColliders[i];
                            }
                        }
                    }



                    i++;
                }

                // Show or hide runs on every tick, so the preview follows the hero as items come
                // into and go out of range.
                if ((LastDir != 1000) && (LastPreview != LastCol))
                {
                    GV.cGuiCtl.ShowPreview(LastCol.gameObject);
                    LastPreview = LastCol;
                }
                else
                    GV.cGuiCtl.HidePreview();

                // Обелиск.
                if ((LastDirObelisk != 1000) && (LastPreviewObelisk != LastColObelisk))
                {
                    GV.cGuiCtl.ShowObeliskDialog(LastColObelisk.gameObject);
                    LastPreviewObelisk = LastColObelisk;
                }
                else
                    GV.cGuiCtl.HideObeliskPreview();



                // ======= Определяем дверь ==============
                hitColliders = Physics.OverlapSphere(transform.position, 1f);
                i = 0;

                Collider LastColDoor = new Collider();
                Collider LastPreviewDoor = new Collider();
                float LastDirDoor = 1000;

                // Предь показы меню сундука.
                Collider LastColChest = new Collider();
                Collider LastPreviewChest = new Collider();
                float LastDirChest = 1000;

                // Предь показы меню подбора.
                Collider LastColPickUp = new Collider();
                Collider LastPreviewPickUp = new Collider();
                float LastDirPickUp = 1000;

                // Предь показы меню наставника.
                Collider LastColMentor = new Collider();
                Collider LastPreviewMentor = new Collider();
                float LastDirMentor = 1000;


                while (i < hitColliders.Length)
                {
                    if (hitColliders[i].gameObject.CompareTag("Doors"))
                    {
                        // Door colliders are children: the WallHolderCtl on their parent is the
                        // filter, and that parent is the object later passed to the door dialog.
                        WallHolderCtl Ob = hitColliders[i].transform.parent.GetComponent<WallHolderCtl>();
                        if (Ob != null)
                        {
                            if (Vector3.Distance(hitColliders[i].transform.position, Tr.position) < LastDirDoor)
                            {
                                LastDirDoor = Vector3.Distance(hitColliders[i].transform.position, Tr.position);
                                LastColDoor = hitColliders[i];
                            }
                        }
                    }
                    // Chests are recognised by layer, not tag, and need no component.
                    if ((hitColliders[i].gameObject.layer == LayerMask.NameToLayer("Chest")))
                    {
                        if (Vector3.Distance(hitColliders[i].transform.position, Tr.position) < LastDirChest)
                        {
                            LastDirChest = Vector3.Distance(hitColliders[i].transform.position, Tr.position);
                            LastColChest = hitColliders[i];
                        }
                    }

                    // Меню подбора.
                    if (hitColliders[i].gameObject.CompareTag("Exploded") || (hitColliders[i].gameObject.CompareTag("Unbreakable") && (GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room)))
                    {
                        // Same rule that DoAttach uses to pick something up: Exploded objects
                        // anywhere, Unbreakable ones only in a boss room.
                        if (Vector3.Distance(hitColliders[i].transform.position, Tr.position) < LastDirPickUp)
                        {
                            LastDirPickUp = Vector3.Distance(hitColliders[i].transform.position, Tr.position);
                            LastColPickUp = hitColliders[i];
                        }
                    }

                    // Меню наставника.
                    if ((hitColliders[i].gameObject.CompareTag("Warm1") || hitColliders[i].gameObject.CompareTag("Warm2") || hitColliders[i].gameObject.CompareTag("Warm3") || 
                        hitColliders[i].gameObject.CompareTag("Warm4") || hitColliders[i].gameObject.CompareTag("TheMap") || hitColliders[i].gameObject.CompareTag("TheOwl") || hitColliders[i].gameObject.CompareTag("TheRobot")))
                    {
                        // Any of the seven mentor tags qualifies, and the nearest one wins as with
                        // the other kinds.
                        if (Vector3.Distance(hitColliders[i].transform.position, Tr.position) < LastDirMentor)
                        {
                            LastDirMentor = Vector3.Distance(hitColliders[i].transform.position, Tr.position);
                            LastColMentor = hitColliders[i];
                        }
                    }


                    i++;
                }

                // Door, chest and mentor dialogs appear only while the current room's status is
                // run, so they stay hidden during a battle.
                if ((LastDirDoor != 1000) && (LastPreviewDoor != LastColDoor) && (GV.cDungeon.CurrentRoom.GRStatus == tGameRoomStatus.run))
                {
                    GV.cGuiCtl.ShowDoorDialog(LastColDoor.transform.parent.gameObject);
                    LastPreviewDoor = LastColDoor;
                }
                else
                    GV.cGuiCtl.HideDoorPreview();

                if ((LastDirChest != 1000) && (LastPreviewChest != LastColChest) && (GV.cDungeon.CurrentRoom.GRStatus == tGameRoomStatus.run))
                {
                    GV.cGuiCtl.ShowChestDialog(LastColChest.transform.gameObject);
                    LastPreviewChest = LastColChest;
                }
                else
                    GV.cGuiCtl.HideChestPreview();

                // Меню подбора.
                if ((LastDirPickUp != 1000) && (LastPreviewPickUp != LastColPickUp) && (GV.MyHero.AttachedTr == null))
                {
                    // The pick-up dialog is suppressed while the hero already carries something.
                    GV.cGuiCtl.ShowPickUpDialog(LastColPickUp.transform.gameObject);
                    LastPreviewPickUp = LastColPickUp;
                }
                else
                    GV.cGuiCtl.HidePickUpPreview();

                // Меню наставника.
                if ((LastDirMentor != 1000) && (LastPreviewMentor != LastColMentor) && (GV.cDungeon.CurrentRoom.GRStatus == tGameRoomStatus.run))
                {
                    GV.cGuiCtl.ShowMentorDialog(LastColMentor.gameObject);
                    LastPreviewMentor = LastColMentor;
                }
                else
                    GV.cGuiCtl.HideMentorPreview();

                // Считаем игровое время.
                HeroParam.GameTime += 0.5f;
                // Each tick matches the half-second wait below, so both counters are in seconds of
                // running play; time spent paused or moving the camera is not counted.
                HeroParam.LocGameTime += 0.5f;
            }
            else
            {
                // Outside the run status all previews except the mentor dialog are forced hidden.
                GV.cGuiCtl.HidePreview();
                GV.cGuiCtl.HideObeliskPreview();
                GV.cGuiCtl.HideDoorPreview();
                GV.cGuiCtl.HideChestPreview();
                GV.cGuiCtl.HidePickUpPreview();
            }
            // The same half-second wait runs in both branches, so the loop never spins without
            // yielding.
            yield return new WaitForSeconds(0.5f);
        }
    }

    // Проверяем баффы
    public void CheckBuffs()
    {
        // Buffs tick once per distinct room: the current room's GameObject is recorded, and a room
        // already in the list returns at once.
        if (RoomBuffed.Contains(GV.cDungeon.CurrentRoom.cGameRoom.go))
            return;
        RoomBuffed.Add(GV.cDungeon.CurrentRoom.cGameRoom.go);

        bool BuffChanged = false;
        // Each positive BuffRoom loses one, and a value now in (-0.5, 0] counts as just run out.
        // For example BuffRoom 1 becomes 0 and triggers a rebuild, while a slot cleared to -1 does
        // not.
        for (int i = 0; i < 10; i++)
        {
            if (HeroBuffs[i].BuffRoom > 0)
                HeroBuffs[i].BuffRoom -= 1;

            if ((HeroBuffs[i].BuffRoom <= 0) && ((HeroBuffs[i].BuffRoom + 0.5f) > 0))
                BuffChanged = true;
        }

        // Stats are rebuilt only when some buff ran out, not on every room change.
        if (BuffChanged)
            RecalcParam();
    }
    /// <summary>
    /// Ends every active buff by setting it to -1 rather than 0, which RecalcParam skips and
    /// CheckBuffs' run-out test ignores, then rebuilds the stats once.
    /// </summary>
    public void ClearBuffs()
    {
        for (int i = 0; i < 10; i++)
        {
            if (HeroBuffs[i].BuffRoom > 0)
                HeroBuffs[i].BuffRoom = -1;
        }
        RecalcParam();
    }

    /// <summary>
    /// Merges the buff into slot 0 only: each stat is added and floored at 0, so stacked buffs
    /// share one countdown. For example AttackDamage 2 plus a -5 buff gives 0. The total stat is
    /// still capped at 20 later by CalcParam.
    /// </summary>
    public void AddBuff(tHeroParam cBuffParam)
    {
        HeroBuffs[0].AttackDamage += cBuffParam.AttackDamage;
        if (HeroBuffs[0].AttackDamage < 0)
            HeroBuffs[0].AttackDamage = 0;

        HeroBuffs[0].AttackRange += cBuffParam.AttackRange;
        if (HeroBuffs[0].AttackRange < 0)
            HeroBuffs[0].AttackRange = 0;

        HeroBuffs[0].Knowledge += cBuffParam.Knowledge;
        if (HeroBuffs[0].Knowledge < 0)
            HeroBuffs[0].Knowledge = 0;

        HeroBuffs[0].Luck += cBuffParam.Luck;
        if (HeroBuffs[0].Luck < 0)
            HeroBuffs[0].Luck = 0;
        // Априорицируем рандом.
        if (cBuffParam.Luck > 0)
            RandomCTL.InitAll();

        HeroBuffs[0].MaxHP += cBuffParam.MaxHP;
        if (HeroBuffs[0].MaxHP < 0)
            HeroBuffs[0].MaxHP = 0;

        HeroBuffs[0].Move += cBuffParam.Move;
        if (HeroBuffs[0].Move < 0)
            HeroBuffs[0].Move = 0;

        // The countdown restarts at 100 rooms even if the slot still had rooms left; CheckBuffs
        // then lowers it by one per new room.
        HeroBuffs[0].BuffRoom = 100;
        RecalcParam();
    }

    // Добавляем артифакт.
    public void CheckAndAutoAddArt(int ArtId)
    {
        // Works out where the artifact may go; a None result leaves the equipment untouched.
        tDropZone Type = GV.cArtefactMngr.CheckDropZone(GV.cArtefactMngr.GetArtStrById(ArtId));
        if (Type == tDropZone.None)
            return;
        // Walks the slots in index order and equips at the first fit: an empty slot whose index
        // equals the zone's enum value, otherwise the first empty of 5, 6, 7 for Mod1, the first
        // empty of 1, 2 for SkillActive1, or slot 9 for AttackDamage. For example, a Mod1 item
        // with slot 5 full and slot 6 empty lands in 6. With no fit nothing changes and no rebuild
        // runs.
        for (int i = 0; i < GV.MyHero.EquipArt.Length; i++)
        {
            if ((Type == (tDropZone)i) && (GV.MyHero.EquipArt[i] == 0))
            {
                GV.MyHero.EquipArt[i] = ArtId;
                RecalcParam();
                return;
            }
            if (Type == tDropZone.Mod1)
            {
                if ((i == 5) || (i == 6) || (i == 7))
                {
                    if (GV.MyHero.EquipArt[i] == 0)
                    {
                        GV.MyHero.EquipArt[i] = ArtId;
                        RecalcParam();
                        return;
                    }
                }
            }
            if (Type == tDropZone.SkillActive1)
            {
                if ((i == 1) || (i == 2))
                {
                    if (GV.MyHero.EquipArt[i] == 0)
                    {
                        GV.MyHero.EquipArt[i] = ArtId;
                        RecalcParam();
                        return;
                    }
                }
            }
            if (Type == tDropZone.AttackDamage)
            {
                if (i == 9)
                {
                    // This branch handles only an occupied weapon slot, comparing the old and new
                    // artifacts.
                    if (GV.MyHero.EquipArt[i] != 0)
                    {
                        ArtefactString curArt = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[i]);
                        ArtefactString newArt = GV.cArtefactMngr.GetArtStrById(ArtId);

                        // Ties also replace, so a weapon of equal damage swaps in the newer one.
                        if (newArt.ArtAttackDamage >= curArt.ArtAttackDamage)
                        {
                            GV.MyHero.EquipArt[i] = ArtId;
                            RecalcParam();
                            return;
                        }
                    }
                }
            }

        }
    }

    // Пересчет параметров с учетом одежды. Параметры и скиллы.
    // ==========================================
    public void RecalcParam(bool bOnlystats = false)
    {
        // The rebuild starts from zero stats and carries only the two time counters across, so
        // nothing from earlier ChangeParams calls leaks in.
        tHeroParam tmpOldParam = HeroParam;
        HeroParam = new tHeroParam(0, 0, 0, 0, 0, 0, -1);
        HeroParam.GameTime = tmpOldParam.GameTime;
        HeroParam.LocGameTime = tmpOldParam.LocGameTime;

        // Stats are added one source at a time and CalcParam clamps after each step, so order
        // matters. Start Move 2, an artifact with -5 and a buff with +3 give 0 and then 3, whereas
        // the plain sum would be 0.
        ChangeParams(new tHeroParam(StartParamMove, StartParamAttackDamage, StartParamKnowledge, StartParamAttackRange, StartParamLuck, StartParamMaxHP, -1));


        // Собираем статы.
        for (int i = 1; i < GV.MyHero.EquipArt.Length; i++)
        {
            // Проверяем пустой слот.
            if (GV.MyHero.EquipArt[i] == 0)
                continue;

            // Добавляем их к текущим.
            ArtefactString CurArt = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[i]);
            // Slot 0 is never read; every occupied slot from 1 up, including the weapon and skill
            // slots, adds its artifact's stats.
            ChangeParams(new tHeroParam(CurArt.ArtMove, CurArt.ArtAttackDamage, CurArt.ArtKnowledge, CurArt.ArtAttackRange, CurArt.ArtLuck, CurArt.ArtMaxHP, -1));
        }

        // Собираем статы баффов.
        for (int i = 0; i < 10; i++)
        {
            // Проверяем баффы.
            if (HeroBuffs[i].BuffRoom > 0)
            {
                // Добавляем их к текущим.
                ChangeParams(HeroBuffs[i]);
            }
        }

        // The inventory stats panel is refreshed only while it is open.
        if ((GV.cGuiInvCtl) && (GV.cGuiInvCtl.gameObject.activeSelf))
            GV.cGuiInvCtl.InvParams.CalcProps(GV.MyHero.HeroParam);

        // Меняем оружие.
        if (GV.MyHero.EquipArt[9] == 0)
        {
            // An empty weapon slot falls back to bare hands.
            ChangeWeapon(eWeapon.Punch);
        }
        else
        {
            ChangeWeapon(GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[9]).ArtTypeWeapon);
        }
        // Применяем эфекты.
        GV.MyHeroWeapon.RecalcEffects();

        // Меняем скиллы.
        ChangeSkill();
    }



    // Сейв/Загрузка.
    // ==========================================
    // Записываем.
    public void Save()
    {
        // Writes four BinaryFormatter blobs as Base64 strings into PlayerPrefs under GV.SaveName
        // plus HPS, HPM, CPA and CEA, flushing after each one; Load reads the same keys.
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();

        // Сохраняем HeroProps.
        bf.Serialize(ms, HeroProps);
        PlayerPrefs.SetString(GV.SaveName + "HPS", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();

        // Сохраняем HeroParam.
        ms = new MemoryStream();
        bf.Serialize(ms, HeroParam);
        PlayerPrefs.SetString(GV.SaveName + "HPM", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();

        // Сохраняем CollectedArt.
        ms = new MemoryStream();
        bf.Serialize(ms, CollectedArt);
        PlayerPrefs.SetString(GV.SaveName + "CPA", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();

        // Сохраняем EquipArt.
        ms = new MemoryStream();
        bf.Serialize(ms, EquipArt);
        PlayerPrefs.SetString(GV.SaveName + "CEA", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();
    }

    // Загружаем.
    public void Load()
    {
        // Each key is optional: a missing or empty string leaves the matching field as it was.
        string ss;
        // Загружаем HeroProps.
        ss = PlayerPrefs.GetString(GV.SaveName + "HPS");
        if (!String.IsNullOrEmpty(ss))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(ss));
            HeroProps = (tHeroProps)bf.Deserialize(ms);
        }

        // Загружаем HeroParam.
        ss = PlayerPrefs.GetString(GV.SaveName + "HPM");
        if (!String.IsNullOrEmpty(ss))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(ss));
            // The saved stats are added onto the current HeroParam through ChangeParams instead of
            // being assigned, which also refreshes the HP, speed and mana limits. Init's later
            // RecalcParam rebuilds the stats anyway and keeps only the two time counters copied
            // next.
            tHeroParam tmpHP = (tHeroParam)bf.Deserialize(ms);

            // Заливаем доп данные.
            ChangeParams(tmpHP);
            HeroParam.GameTime = tmpHP.GameTime;
            HeroParam.LocGameTime = tmpHP.LocGameTime;
        }

        // Загружаем CollectedArt.
        ss = PlayerPrefs.GetString(GV.SaveName + "CPA");
        if (!String.IsNullOrEmpty(ss))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(ss));
            CollectedArt = (List<int>)bf.Deserialize(ms);
        }

        // Загружаем EquipArt.
        ss = PlayerPrefs.GetString(GV.SaveName + "CEA");
        if (!String.IsNullOrEmpty(ss))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(ss));
            // EquipArt takes whatever length was saved; the new-run path creates 14 slots.
            EquipArt = (int[])bf.Deserialize(ms);
        }
    }

    // Выбираем оружие.
    private void ChangeWeapon(eWeapon tWeapon)
    {
        // Deactivates every object in WeaponsList and destroys the previous instance before
        // spawning the weapon for tWeapon, so only one spawned weapon exists at a time.
        foreach (GameObject g in WeaponsList)
            g.SetActive(false);
        if (CurrWeapon != null)
            Destroy(CurrWeapon);
        CurrWeaponIdx = (int)tWeapon;
        // Enum values past the end of the list fall back to index 0.
        if (CurrWeaponIdx >= WeaponsList.Length) CurrWeaponIdx = 0;
        if (WeaponsList[CurrWeaponIdx] != null)
        {
            // Spawned at WeaponSp but parented to WeaponSp's parent, so it moves with the hero.
            CurrWeapon = Instantiate(WeaponsList[CurrWeaponIdx], WeaponSp.position, WeaponSp.rotation);
            CurrWeapon.transform.parent = WeaponSp.parent;
            CurrWeapon.SetActive(true);
        }
        // GV.MyHeroWeapon is what Update and RecalcEffects work on, so it is switched here before
        // any caller uses it.
        GV.MyHeroWeapon = CurrWeapon.GetComponent<WeaponCtl>();

        // Выбираем пулю.
        int WeaponArtId = GV.MyHero.EquipArt[9];
        // The bullet set comes from the world given by the first digit of the weapon id, minus
        // one: id 3001 gives "3" and world index 2. Bare hands use world 0.
        int MiniCity = int.Parse(WeaponArtId.ToString().Substring(0, 1));
        MiniCity--;

        if (tWeapon == eWeapon.Punch)
            MiniCity = 0;

        // When the world has no bullet prefab for this weapon, the new instance keeps the
        // PreBullet it already had.
        if (GV.cPrefabCtl.Worlds[MiniCity].Bullets[(int)tWeapon] != null)
            GV.MyHeroWeapon.PreBullet = GV.cPrefabCtl.Worlds[MiniCity].Bullets[(int)tWeapon];

        // Назначаем спрайты анимации от текущего оружия
        // ------
        ArtefactString CurArt = GV.cArtefactMngr.GetArtStrById(WeaponArtId);

        // Обнуляем.
        SpriteRenderer[] S = arrWeaponSrpiteCtl[0].SprArr;
        // Entry 0's renderers are blanked with ClearSprite first; when tWeapon maps to 0 they are
        // filled again below.
        for (int i = 0; i < S.Length; i++)
            S[i].sprite = GV.cPrefabCtl.ClearSprite;

        // Устанавливаем.
        S = arrWeaponSrpiteCtl[(int)tWeapon].SprArr;
        // Renderers 2, 3, 8 and 9 take the artifact's down-facing sprite, 6 and 7 the up-facing
        // one, and all others the right-facing one; bare hands put the empty artifact sprite
        // everywhere.
        if ((S != null) && (S.Length > 0))
        {
            for (int i = 0; i < S.Length; i++)
            {
                if (S[i] != null)
                {
                    if ((tWeapon != eWeapon.Punch) && (CurArt != null))
                    {
                        if ((i == 2) || (i == 3) || (i == 8) || (i == 9))
                            S[i].sprite = GV.cPrefabCtl.GetSprite("Sprites/" + CurArt.ArtSpriteDown, string.Empty);
                        else
                            if ((i == 6) || (i == 7))
                                S[i].sprite = GV.cPrefabCtl.GetSprite("Sprites/" + CurArt.ArtSpriteUp, string.Empty);
                            else
                                S[i].sprite = GV.cPrefabCtl.GetSprite("Sprites/" + CurArt.ArtSpriteRight, string.Empty);
                    }
                    else if (tWeapon == eWeapon.Punch)
                    {
                        if ((i == 2) || (i == 3) || (i == 8) || (i == 9))
                            S[i].sprite = GV.cPrefabCtl.GetSprite("Sprites/artefact_empty", string.Empty);
                        else
                            if ((i == 6) || (i == 7))
                                S[i].sprite = GV.cPrefabCtl.GetSprite("Sprites/artefact_empty", string.Empty);
                            else
                                S[i].sprite = GV.cPrefabCtl.GetSprite("Sprites/artefact_empty", string.Empty);
                    }
                }
            }
        }

        // Огонь
        S = arrWeaponSrpiteCtl[(int)tWeapon].SprArrFire;
        // Muzzle-fire renderers take this world's BulletsFire sprite for the weapon, but only when
        // the matching bullet prefab exists.
        if ((S != null) && (S.Length > 0))
        {
            for (int i = 0; i < S.Length; i++)
            {
                if ((S[i] != null) && (GV.cPrefabCtl.Worlds[MiniCity].Bullets[(int)tWeapon] != null))
                    S[i].sprite = GV.cPrefabCtl.Worlds[MiniCity].BulletsFire[(int)tWeapon];
            }
        }
    }

    /// <summary>
    /// Replaces the skill object for one equipment slot. The old instance is destroyed, and if the
    /// slot's artifact has a prefab in newSkillsList it is spawned under SkilSp, or under
    /// ActSkilSpCentr for Shield, Bomb, Mines and TeslaTower. It then receives its artifact, hero
    /// and HP controller before SkillCtl.Init is called.
    /// </summary>
    private void PrepareSkill(int CurrSkillIdx, Transform SkilSp)
    {
        // Устанавливаем скил.
        if (currSkills[CurrSkillIdx] != null)
        {
            Destroy(currSkills[CurrSkillIdx]);
        }

        ArtefactString SA = GV.cArtefactMngr.GetArtStrById(EquipArt[CurrSkillIdx]);
        Transform SkTr = SkilSp;
        if ((SA != null) && (newSkillsList[(int)SA.ArtSkill]) != null)
        {
            // Меняем точку размещения скиллов.
            if ((SA.ArtSkill == eSkill.Shield) || (SA.ArtSkill == eSkill.Bomb) || (SA.ArtSkill == eSkill.Mines) || (SA.ArtSkill == eSkill.TeslaTower))
                SkTr = ActSkilSpCentr;

            currSkills[CurrSkillIdx] = Instantiate(newSkillsList[(int)SA.ArtSkill], SkTr.position, SkTr.rotation);
            currSkills[CurrSkillIdx].transform.parent = SkTr;
            // Local position is zeroed after parenting, so the skill sits exactly on the chosen
            // point.
            currSkills[CurrSkillIdx].transform.localPosition = Vector3.zero;
            currSkills[CurrSkillIdx].SetActive(true);
            currSkills[CurrSkillIdx].GetComponent<SkillCtl>().SkillArt = SA;
            currSkills[CurrSkillIdx].GetComponent<SkillCtl>().MyHero = this;
            currSkills[CurrSkillIdx].GetComponent<SkillCtl>().MyHpCtl = cHPCtl;
            currSkills[CurrSkillIdx].GetComponent<SkillCtl>().Init();
        }
    }


    /// <summary>
    /// When Hero–Obstacle collisions are ignored, switches Hero–ObstacleHole collisions back on;
    /// otherwise it changes nothing.
    /// </summary>
    private void SetIgnoreColl()
    {
        if (Physics.GetIgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("Obstacle")))
        {
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Hero"), LayerMask.NameToLayer("ObstacleHole"), false);
        }
    }
    // Меняем скиллы.
    private void ChangeSkill()
    {
        // Only slots 1, 2 and 3 spawn skill objects, and only when the equipped id differs from
        // the cached CurrSkillsIdx entry. The cache is updated right after, so repeated
        // RecalcParam calls leave unchanged skills alive.
        int i = 0;
        foreach (int q in EquipArt)
        {
            // Before its object is rebuilt at PassSkilSp, passive slot 3 resets GV.iUseFarad and
            // rechecks the collision layers.
            if ((i == 3) && (EquipArt[i] != CurrSkillsIdx[i]))
            {
                GV.iUseFarad = 0;
                SetIgnoreColl();

                // Пассивный скилл.
                PrepareSkill(i, PassSkilSp);
                CurrSkillsIdx[i] = EquipArt[i];
            }
            if ((i == 1) && (EquipArt[i] != CurrSkillsIdx[i]))
            {
                // Активный скилл в ногах.
                PrepareSkill(i, ActSkilSp);
                CurrSkillsIdx[i] = EquipArt[i];
            }
            // Slot 2 passes ActSkilSp just like slot 1; the centre point is chosen only inside
            // PrepareSkill, from the skill type.
            if ((i == 2) && (EquipArt[i] != CurrSkillsIdx[i]))
            {
                // Активный скилл в центре.
                PrepareSkill(i, ActSkilSp);
                CurrSkillsIdx[i] = EquipArt[i];
            }
            i++;
        }

        // Обновляем индикаторы скилов.
        GV.cGuiCtl.RefreshSkillBtns();
    }

    // Считаем стат героя.
    // ============================
    private int CalcParam(int ParamVal, int AddVal)
    {
        // Adds AddVal and clamps the result to 0..20, with any sum below 1 giving 0. So 5 + (-7) =
        // -2 gives 0, 18 + 5 = 23 gives 20, and 4 + 3 gives 7.
        if (ParamVal + AddVal < 1)
            ParamVal = 0;
        else if (ParamVal + AddVal > 20)
            ParamVal = 20;
        else
            ParamVal += AddVal;

        return ParamVal;
    }


    // Меняем параметры и скиллы.
    // ==========================================
    public void ChangeParams(tHeroParam cHeroParam)
    {
        // Меняем Move.
        int TrmMove = CalcParam(HeroParam.Move, cHeroParam.Move);
        // Меняем AttackDamage.
        int TrmAttackDamage = CalcParam(HeroParam.AttackDamage, cHeroParam.AttackDamage);
        // Меняем Knowledge.
        int TrmKnowledge = CalcParam(HeroParam.Knowledge, cHeroParam.Knowledge);
        // Меняем AttackRange.
        int TrmAttackRange = CalcParam(HeroParam.AttackRange, cHeroParam.AttackRange);
        // Меняем Размер HP.
        int TrmMaxHP = CalcParam(HeroParam.MaxHP, cHeroParam.MaxHP);
        // Меняем Удачу.
        int TrmLuck = CalcParam(HeroParam.Luck, cHeroParam.Luck);
        
        // Проверяем размер.
        bool LocChange = false;
        // Derived values are pushed only for stats that actually changed. MaxHP times 50 becomes
        // the HP controller's maximum, so 6 gives 300, and ChangeHP(0) refreshes its display.
        if (TrmMaxHP != HeroParam.MaxHP)
        {
            HeroParam.MaxHP = TrmMaxHP;
            cHPCtl.maxHP = HeroParam.MaxHP * 50;
            cHPCtl.ChangeHP(0);
            LocChange = true;
        }


        if (TrmMove != HeroParam.Move)
        {
            HeroParam.Move = TrmMove;
            // Speed scales linearly from 3 at Move 0 to 6 at Move 20; Move 10 gives 3 + 30/20 =
            // 4.5.
            MaxSpeed = 3f + (3f * HeroParam.Move) / 20;
            LocChange = true;
        }

        if (TrmAttackDamage != HeroParam.AttackDamage)
        {
            HeroParam.AttackDamage = TrmAttackDamage;
            LocChange = true;
        }

        if (TrmKnowledge != HeroParam.Knowledge)
        {
            HeroParam.Knowledge = TrmKnowledge;
            // Knowledge sets the mana cap one to one; ChangeMP(0) only redraws and does not trim
            // MP down to the new cap.
            maxMP = HeroParam.Knowledge;
            ChangeMP(0);
            LocChange = true;
        }

        if (TrmAttackRange != HeroParam.AttackRange)
        {
            HeroParam.AttackRange = TrmAttackRange;
            LocChange = true;
        }

        if (TrmLuck != HeroParam.Luck)
        {
            HeroParam.Luck = TrmLuck;
            // Зачищаем рандом.
            RandomCTL.InitAll();
            LocChange = true;
        }
    }


    // ==========================================
    private void OnTriggerEnter(Collider TargetCol)
    {
        // Dispatches on what the hero touched: a door layer moves to the neighbouring room, a
        // MonsterKicker tag deals damage, a MonsterBody in a stealth room of mission type 6 alerts
        // the room, and the Portal layer ends the level by saving and loading a scene.
        Room CurRoom = GV.cDungeon.CurrentRoom;
        Vector3 NewHeroPos = Vector3.zero;

        if (TargetCol.gameObject.layer == LayerMask.NameToLayer("DoorUp"))
        {
            CurRoom = CurRoom.GetTop();
            // The hero arrives at the opposite door's spawn point in the new room; leaving through
            // DoorUp places him at the new room's bottom door.
            NewHeroPos = CurRoom.go.GetComponent<GameRoom>().doorDownSpawn.position;
        }
        if (TargetCol.gameObject.layer == LayerMask.NameToLayer("DoorRight"))
        {
            CurRoom = CurRoom.GetRight();
            NewHeroPos = CurRoom.go.GetComponent<GameRoom>().doorLeftSpawn.position;
        }
        if (TargetCol.gameObject.layer == LayerMask.NameToLayer("DoorDown"))
        {
            CurRoom = CurRoom.GetBottom();
            NewHeroPos = CurRoom.go.GetComponent<GameRoom>().doorUpSpawn.position;
        }
        if (TargetCol.gameObject.layer == LayerMask.NameToLayer("DoorLeft"))
        {
            CurRoom = CurRoom.GetLeft();
            NewHeroPos = CurRoom.go.GetComponent<GameRoom>().doorRightSpawn.position;
        }

        // True only when a door layer was hit. The camera target uses z -100 and the hero z -0.5.
        if (CurRoom != GV.cDungeon.CurrentRoom)
        {
            // Зачищаем скорость.
            speedVector = Vector3.zero;
            Rigi.velocity = Vector3.zero;

            // Двигаем камеру.
            NewCamPosition = new Vector3(CurRoom.go.transform.position.x, CurRoom.go.transform.position.y, -100);
            // Двигаем Героя.
            Tr.position = new Vector3(NewHeroPos.x, NewHeroPos.y, -0.5f);

            // Скрываем комнату.
            GV.cDungeon.CurrentRoom.cGameRoom.RoomVisible = eRoomVisType.Hidden;

            // Прозрачная комната на мини-карте.
            GV.cDungeon.CurrentRoom.cGameRoom.SprMinimap.sprite = GV.cPrefabCtl.RoomMiniSprites[(int)GV.cDungeon.CurrentRoom.cRoomType];
            GV.cDungeon.CurrentRoom.cGameRoom.SprFog.gameObject.SetActive(false);

            // Текущая комната завершила прохождение.
            GV.cDungeon.CurrentRoom.GRStatus = tGameRoomStatus.end;
            // Переходим в новую комнату.
            GV.cDungeon.CurrentRoom = CurRoom;
            // Новая комната заходит в начало.
            GV.cDungeon.CurrentRoom.GRStatus = tGameRoomStatus.init;
            // CheckBuffs runs after CurrentRoom has switched, so it records the room just entered.
            // The CamMove status set next keeps the hero stopped in Update until MoveCamera
            // finishes.
            CheckBuffs();
            // Двигаем камеру в новую комнату.
            GV.GameStatus = tStatus.CamMove;
        }
        // Удар монстра.
        if ((TargetCol.CompareTag("MonsterKicker")) && (cHPCtl.bShielded == false))
        {
            // получаем урон.
            cHPCtl.ChangeHP(TargetCol.gameObject.GetComponentInParent<DamagerCtl>().BaseDamage);
        }

        // Монстры замечают героя.
        if ((TargetCol.CompareTag("MonsterBody")) && (GV.vSave.TargetMissionType == 6) && (GV.cDungeon.CurrentRoom.cRoomAgrType == eRoomAgrType.stels))
        {
            // Touching a monster turns a stealth room aggressive and restarts it from init so that
            // its monsters are checked again.
            GV.cDungeon.CurrentRoom.GRStatus = tGameRoomStatus.init;
            GV.cDungeon.CurrentRoom.cRoomAgrType = eRoomAgrType.agressive;
            GV.cDungeon.CurrentRoom.cGameRoom.CheckMonsters();
        }

        // ------
        if (TargetCol.gameObject.layer == LayerMask.NameToLayer("Portal"))
        {
            // Конечные игры и цели.
            if (GV.cGT == eGT.SI)
            {
                // Переходим в локацию.
                Mission_c cMission = GV.cMissionsCtl.GetMissionByID(GV.vSave.TargetMission, false);
                // In SI mode the run returns to the worlds scene when the level passes the target
                // gateway's class, the portal is tagged MissionEnd, or the mission is finished.
                // Otherwise HP is stored and the run scene reloads.
                if ((GV.vSave.CurrLevel > GV.vSave.GatewaysClass[GV.vSave.TargetGateway]) || TargetCol.CompareTag("MissionEnd") || cMission.bFinished)
                {
                    // Идем в город.
                    GV.GameStatus = tStatus.SceneWorlds;
                    GV.isLoad = false;
                    // Returning at level 1 makes the next Init restore full HP and zero
                    // LocGameTime.
                    GV.vSave.CurrLevel = 1;
                    GV.Save();
                    SceneManager.LoadScene(GV.cSceneWorldsSSI, LoadSceneMode.Single);
                }
                else
                {
                    // Паркуемся в сейве.
                    GV.GameStatus = tStatus.none;
                    GV.isShuttingDown = false;
                    // This saved HP is what Init restores when CurrLevel is not 1.
                    GV.vSave.currHeroHP = GV.MyHero.cHPCtl.currHP;
                    GV.Save();
                    GV.isLoad = false;
                    SceneManager.LoadScene(GV.cRunSceneSSI, LoadSceneMode.Single);
                }
            }
            else
            {
                // Переходим в следующий мир.
                // Финиш.
                if (TargetCol.CompareTag("Finish"))
                {
                    // Each special portal tag jumps straight to a fixed world, saves and reloads
                    // the run scene, and returns before the general progression below.
                    GV.vSave.CurrWorld = 4;
                    GV.vSave.MaxOpenLevel = 4;
                    GV.cGuiCtl.ShowTransition();
                    GV.GameStatus = tStatus.none;
                    GV.isShuttingDown = false;
                    GV.Save();
                    GV.isLoad = false;
                    SceneManager.LoadScene(GV.cRunScene, LoadSceneMode.Single);
                    return;
                }
                // Лаборатория.
                if (TargetCol.CompareTag("Lang"))
                {
                    GV.vSave.CurrWorld = 5;
                    GV.vSave.CurrLevel = 2;
                    GV.vSave.MaxOpenLevel = 5;
                    GV.cGuiCtl.ShowTransition();
                    GV.GameStatus = tStatus.none;
                    GV.isShuttingDown = false;
                    GV.Save();
                    GV.isLoad = false;
                    SceneManager.LoadScene(GV.cRunScene, LoadSceneMode.Single);
                    return;
                }
                // BDB-e.
                if (TargetCol.CompareTag("TheBib"))
                {
                    GV.vSave.CurrWorld = 3;
                    GV.vSave.CurrLevel = 1;
                    GV.vSave.MaxOpenLevel = 5;
                    GV.cGuiCtl.ShowTransition();
                    GV.GameStatus = tStatus.none;
                    GV.isShuttingDown = false;
                    GV.Save();
                    GV.isLoad = false;
                    SceneManager.LoadScene(GV.cRunScene, LoadSceneMode.Single);
                    return;
                }
                // Большной Босс.
                if (TargetCol.CompareTag("TheBigBoss"))
                {
                    GV.vSave.CurrWorld = 6;
                    GV.vSave.MaxOpenLevel = 6;
                    GV.cGuiCtl.ShowTransition();
                    GV.GameStatus = tStatus.none;
                    GV.isShuttingDown = false;
                    GV.Save();
                    GV.isLoad = false;
                    SceneManager.LoadScene(GV.cRunScene, LoadSceneMode.Single);
                    return;
                }


                // Открываем вторую локацию
                if ((GV.vSave.CurrLevel == 1) && (GV.vSave.CurrWorld == 1) && (GV.vSave.InWorld == 1))
                {
                    // Only a portal taken at level 1 of world 1 with InWorld 1 moves on to world 2
                    // here.
                    GV.vSave.CurrWorld++;
                    GV.vSave.MaxOpenLevel = 2;
                }

                // Past world 6 the run wraps to world 1, level 1 and is flagged as killed, which
                // makes the next Init start a fresh run.
                if (GV.vSave.CurrWorld > 6)
                {
                    GV.vSave.CurrWorld = 1;
                    GV.vSave.CurrLevel = 1;
                    // Конец.
                    GV.vSave.isHeroKilled = true;
                }
                else
                {
                    // Запоминаем здоровье.
                    GV.vSave.currHeroHP = GV.MyHero.cHPCtl.currHP;
                }
                GV.cGuiCtl.ShowTransition();
                GV.GameStatus = tStatus.none;
                GV.isShuttingDown = false;
                GV.Save();
                GV.isLoad = false;
                SceneManager.LoadScene(GV.cRunScene, LoadSceneMode.Single);
            }
        }
    }

    // Движение камеры.
    private void MoveCamera()
    {
        // Called on every Update; it acts only while GameStatus is CamMove, which OnTriggerEnter
        // sets.
        if ((GV.GameStatus != tStatus.CamMove))
            return;

        // Движем камеру.
        CameraMoving = true;
        GV.cGuiCtl.FG_particles.SetActive(false);
        Vector3 CurPos = Camera.main.transform.parent.position;

        if (Vector3.Distance(CurPos, new Vector3(NewCamPosition.x, NewCamPosition.y, NewCamPosition.z)) > 0.1f)
        {
            // Each frame covers 7 × deltaTime of the remaining x and y distance. At 60 fps that is
            // about 11.7%, so a 10-unit move gets within the 0.1 threshold in roughly 37 frames. Z
            // snaps to the target at once.
            Camera.main.transform.parent.position = new Vector3(Mathf.Lerp(CurPos.x, NewCamPosition.x, 7 * Time.deltaTime), Mathf.Lerp(CurPos.y, NewCamPosition.y, 7 * Time.deltaTime), NewCamPosition.z);
        }
        else
        {
            // Arrival gives control back to the hero and lets the new room check its state.
            GV.GameStatus = tStatus.run;
            GV.cDungeon.CurrentRoom.cGameRoom.CheckState();
            GV.cGuiCtl.HidePreview();
        }
        CameraMoving = false;
    }

    // Обрабатываем мана.
    public int maxMP = 20;
    /// <summary>
    /// Adds cVolume to MP and caps at maxMP only when cVolume is not zero, so ChangeMP(0) just
    /// redraws; there is no lower bound here. With maxMP 8 and MP 6, ChangeMP(5) gives 8 and a full
    /// bar.
    /// </summary>
    public void ChangeMP(int cVolume)
    {
        HeroProps.MP += cVolume;
        if ((HeroProps.MP > maxMP) && (cVolume != 0))
        {
            HeroProps.MP = maxMP;
        }

        if (currMpBar != null)
            currMpBar.CalcMP3(this);

        // Пересчитываем ману для ГУИ.
        if (cHPCtl.MPBarImage != null)
            cHPCtl.MPBarImage.fillAmount = (float)HeroProps.MP / maxMP;

        // Skill buttons are not refreshed during init or pause.
        if ((GV.GameStatus != tStatus.init) && (GV.GameStatus != tStatus.pause))
            GV.cGuiCtl.RefreshSkillBtns();
    }

    // Немедленная остановка Героя.
    // ============================
    Vector3 speedVector = new Vector3(0, 0, 0);
    bool triggerShoot = true;
    /// <summary>
    /// Clears both the stored and the physical velocity and pulses the NeedIdle animator flag; it
    /// does nothing else.
    /// </summary>
    public void StopHero()
    {
        speedVector = Vector3.zero;
        if (Rigi)
            Rigi.velocity = Vector3.zero;
        cAnim.SetBool("NeedIdle", true);
        cAnim.SetBool("NeedIdle", false);
    }
    /// <summary>
    /// Returns its input unchanged.
    /// </summary>
    private float GetDir(float Delta)
    {
        return Delta;
    }

    /// <summary>
    /// Set while DoAttach runs; Update stops the hero whenever it is true.
    /// </summary>
    public bool Attaching = false;
    public Transform AttachHolder;
    /// <summary>
    /// The carried object, parented under AttachHolder, or null when nothing is carried; while set
    /// it blocks shooting and the pick-up dialog.
    /// </summary>
    public Transform AttachedTr;
    /// <summary>
    /// The parent the carried object had when it was picked up.
    /// </summary>
    public Transform tmpParentAttachTr;

    // ///////////////////////////////////////////
    // Обработчики событий.
    // Физика
    void FixedUpdate()
    {
    }
    // ***************************************************************************
    // Update is called once per frame.
    // ***************************************************************************
    public bool bWorkPickUp = false;
    float horiz = 0;
    float vert = 0;

    float deltaMouseX;
    float deltaMouseY;

    Vector3 MousePos;
    /// <summary>
    /// Strongest curse slowdown found this frame: 0 means none, and 1000 stops both movement and
    /// aiming.
    /// </summary>
    private float Weakness = 0;

    /// <summary>
    /// Per-frame input. After a chain of early exits it moves the Rigidbody from the Rewired move
    /// axes, applies the curse slowdown, aims from the shoot axes, sets GV.bShoot, and feeds
    /// movement and shooting values to the Animator.
    /// </summary>
    void Update()
    {
        // Pick-up work freezes all input, even the map toggle below.
        if (bWorkPickUp == true)
            return;

        // Показать входы/выходы на карте.
        if (Input.GetKeyDown(KeyCode.I))
        {
            GV.cGuiCtl.GuiBody.SetActive(!GV.cGuiCtl.GuiBody.activeSelf);
        }

        // Картинка загрузки сцены.
        if (GV.isShuttingDown)
            return;

        if (GV.cDungeon == null)
            return;
        if (GV.cDungeon.CurrentRoom == null)
            return;

        // Двигаем камеру.
        MoveCamera();

        // Останавливаем работу Героя.
        if ((GV.GameStatus != tStatus.run) || Attaching)
        {
            // MoveCamera has already run above, so the camera keeps moving while the hero is held
            // still.
            StopHero();
            return;
        }

        // The hero can act only while the room's status is battle or run; any other status stops
        // him.
        if ((GV.cDungeon.CurrentRoom.GRStatus != tGameRoomStatus.battle) && (GV.cDungeon.CurrentRoom.GRStatus != tGameRoomStatus.run))
        {
            StopHero();
            return;
        }

        if (!GV.cAllControllers.isReady)
        {
            StopHero();
            return;
        }


        // ==========================================
        // Обработка ввода кнопок.
        // ---
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonM"))
            GV.cGuiCtl.NextMapState();

        // Выбираем скилл.
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonSkill1"))
        {
            GV.cGuiCtl.OnSkillBtnClick(GV.cGuiCtl.SkillsBtns[0]);
        }

        // Выбираем скилл.
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonSkill2"))
        {
            GV.cGuiCtl.OnSkillBtnClick(GV.cGuiCtl.SkillsBtns[1]);
        }

        // Открываем инвентарь.
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonY"))
        {
            StopHero();
            GV.cGuiCtl.ShowInv(true);
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonSpace"))
        {
            StopHero();
            // Space picks up or drops, then ends the frame, so no movement is applied this frame.
            DoAttach();
            return;
        }


        // ==========================================
        // Обработка ввода от джоустика.
        if (GV.isShuttingDown)
        {
            StopHero();
            return;
        }

        horiz = GV.cAllControllers.pInGame.GetAxis("MoveH");
        vert = GV.cAllControllers.pInGame.GetAxis("MoveV");

        // The move axes scale MaxSpeed; with Move 10 and horiz 1 the x speed is 4.5.
        speedVector = new Vector3(horiz * MaxSpeed, vert * MaxSpeed, 0f);

        // [Stat] Замедляем в зависимости от проклятий.
        // Перебираем все проклятья.
        Weakness = 0;
        // The strongest MoveWeakness among the first ten curses divides the speed, so MaxSpeed 4.5
        // with weakness 2 gives 2.25.
        if (cCurse != null)
        {
            for (int i = 0; i < 10; i++)
            {
                if (cCurse.aCurse[i].MoveWeakness > Weakness)
                    Weakness = cCurse.aCurse[i].MoveWeakness;
            }

            // While the slide curse has time left, the method returns before writing the velocity,
            // so the Rigidbody keeps its previous velocity and the aiming and animation code is
            // skipped.
            if (cCurse.aCurse[(int)tCurse.slide].CurseTime > 0)
            {
                // Ручное торможение.
                return;
            }
        }

        if (Weakness != 0)
            speedVector /= Weakness;

        // A weakness of exactly 1000 zeroes the speed, and the return further down then also skips
        // aiming and shooting.
        if (Weakness == 1000)
            speedVector = Vector2.zero;


        GV.bShoot = false;

        // Останавливаем.
        if (horiz == 0)
            speedVector = new Vector3(0, speedVector.y, 0);
        if (vert == 0)
            speedVector = new Vector3(speedVector.x, 0, 0);

        // Двигаем Героя.
        Rigi.velocity = speedVector;

        if (Weakness == 1000)
            return;


        // ==========================================
        // Обработка ввода от клавиатуры.
        bool RulkaVisible = true;
        Vector3 RulkaWorld = Vector3.zero;

        // Выключаем курсор игрока.
        bool bAimWithoutJoystick = true;
        // bAimWithoutJoystick is true, so this block runs with or without a joystick.
        if ((GV.cAllControllers.pInGame.controllers.joystickCount != 0) || (bAimWithoutJoystick == true))
        {
            // Направление выстрела.
            float ShootH = -GV.cAllControllers.pInGame.GetAxis("ShootH");
            float ShootV = -GV.cAllControllers.pInGame.GetAxis("ShootV");
            if ((ShootH != 0) || (ShootV != 0))
            {
                // The shoot axes are negated on read and subtracted here, so the aim point is the
                // hero position plus the raw axis times 20; a raw ShootH of 1 aims 20 units along
                // +x. The crosshair sits 1.2 units out and 0.3 higher.
                GV.VectorAIM = new Vector3(Tr.position.x - ShootH * 20, Tr.position.y - ShootV * 20, Tr.position.z);
                RulkaWorld = new Vector3(Tr.position.x - ShootH * 1.2f, Tr.position.y - ShootV * 1.2f + 0.3f, Tr.position.z);

                // Переписываем параметры выстрела.
                deltaMouseX = GetDir(ShootH);
                deltaMouseY = GetDir(ShootV);
                RulkaVisible = true;
            }
            else
            {
                // Holding the left mouse button keeps the last shoot direction, so firing
                // continues without stick input.
                if (!Input.GetMouseButton(0))
                {
                    deltaMouseX = 0;
                    deltaMouseY = 0;
                    RulkaVisible = false;
                }
            }
            // ---
            GV.VectorAIM.z = TrWeapon.position.z;
        }


        // Рабочий объект прицела на ГУИ.
        // Указатель и прицел переводим в позицию на Канвасе.
        Vector2 PosOnCanvas = RectTransformUtility.WorldToScreenPoint(Camera.main, RulkaWorld);
        // The crosshair is shown only while aiming and when InWorld is not 1; the OS cursor is
        // hidden or shown only when no joystick is connected.
        if ((RulkaVisible) && (GV.vSave.InWorld != 1))
        {
            if (GV.cAllControllers.pInGame.controllers.joystickCount == 0)
            {
                Cursor.visible = false;
            }

            GV.cGuiCtl.GuiCross.transform.position = PosOnCanvas;
        }
        else
        {
            if (GV.cAllControllers.pInGame.controllers.joystickCount == 0)
            {
                Cursor.visible = true;
            }

            GV.cGuiCtl.GuiCross.transform.position = Vector2.zero;
        }


        // Any non-zero shoot direction fires, and it is remembered for the animator fallback
        // below.
        if ((deltaMouseX != 0) || (deltaMouseY != 0))
        {
            GV.bShoot = true;
            LastShootPos = new Vector2(deltaMouseX, deltaMouseY);
        }
        else
        {
            GV.bShoot = false;
        }

        // Carrying an object disables shooting.
        if (AttachedTr != null)
            GV.bShoot = false;

        if (GV.bShoot == false)
            triggerShoot = true;

        // For Punch and Sword, the first shooting frame clears triggerShoot and zeroes the reload
        // timer; the latch re-arms only when GV.bShoot goes false, so the reset happens once per
        // press.
        if (GV.bShoot && triggerShoot)
        {
            if ((GV.MyHeroWeapon.WeaponType == eWeapon.Punch) || (GV.MyHeroWeapon.WeaponType == eWeapon.Sword))
            {
                // Одиночный выстрел.
                triggerShoot = false;
                GV.MyHeroWeapon.BulletReloadTimer = 0;
            }
        }

        if ((Rigi.velocity.x != 0) || (Rigi.velocity.y != 0))
            cAnim.SetBool("Move", true);
        else
            cAnim.SetBool("Move", false);

        // Both direction floats are zeroed and only the dominant axis is written back. DoAttach
        // reads these same floats to choose where to drop an object.
        cAnim.SetFloat("MoveH", 0);
        cAnim.SetFloat("MoveV", 0);
        cAnim.SetFloat("MoveAbsH", Mathf.Abs(Rigi.velocity.x));
        cAnim.SetFloat("MoveAbsV", Mathf.Abs(Rigi.velocity.y));

        if (Mathf.Abs(Rigi.velocity.x) > Mathf.Abs(Rigi.velocity.y))
        {
            cAnim.SetBool("MoveHV", true);
            cAnim.SetFloat("MoveAbsHV", Mathf.Abs(Rigi.velocity.x));
            cAnim.SetFloat("MoveH", Rigi.velocity.x);
        }
        else
        {
            cAnim.SetBool("MoveHV", false);
            cAnim.SetFloat("MoveAbsHV", Mathf.Abs(Rigi.velocity.y));
            cAnim.SetFloat("MoveV", Rigi.velocity.y);
        }

        // Выключаем атаку се после окончания.
        if ((GV.bShoot) && (cAnim.GetBool("Shoot") == false))
            cAnim.SetBool("NeedIdle", true);
        else
            cAnim.SetBool("NeedIdle", false);
        // NeedIdle is true only on the frame shooting starts, because Shoot is read above before
        // it is updated here.
        cAnim.SetBool("Shoot", GV.bShoot);


        cAnim.SetInteger("WeaponType", (int)GV.MyHeroWeapon.WeaponType);

        cAnim.SetFloat("ShootH", 0);
        cAnim.SetFloat("ShootV", 0);
        Vector2 ShootToAnim = new Vector2(deltaMouseX, deltaMouseY);
        // Until the animator reports EndShoot, a frame without aim input reuses the last shoot
        // direction, so the attack keeps its facing.
        if ((cAnim.GetBool("EndShoot") == false) && (ShootToAnim == Vector2.zero))
            ShootToAnim = LastShootPos;

        // The unit direction goes in negated: deltas (0.6, 0.8) set ShootHTrue to -0.6 and
        // ShootVTrue to -0.8.
        Vector2 ShootHVTrue = new Vector2(ShootToAnim.x, ShootToAnim.y).normalized;
        cAnim.SetFloat("ShootHTrue", -ShootHVTrue.x);
        cAnim.SetFloat("ShootVTrue", -ShootHVTrue.y);
        if (Mathf.Abs(ShootToAnim.x) > Mathf.Abs(ShootToAnim.y))
        {
            cAnim.SetBool("ShootHV", true);
            cAnim.SetFloat("ShootH", -ShootToAnim.x);
        }
        else
        {
            cAnim.SetBool("ShootHV", false);
            cAnim.SetFloat("ShootV", -ShootToAnim.y);
        }

        // Устанавливаем оружие к прицелу.
        float rotationModifier = 0f;

        // The aim point in the weapon's local space sets the turn direction: right of the dead
        // zone turns by -1 and left by +1. Inside the dead zone a point behind the weapon (y below
        // 0) still turns by +1; otherwise there is no turn.
        if (TrWeapon.InverseTransformPoint(GV.VectorAIM).x > deadZone / 2)
        {
            rotationModifier = -1f;
        }
        else if (TrWeapon.InverseTransformPoint(GV.VectorAIM).x < -deadZone / 2)
        {
            rotationModifier = 1f;
        }
        // Для точного совпадения считаем относительно видимой линии.
        else if (TrWeapon.InverseTransformPoint(GV.VectorAIM).y < 0)
        {
            rotationModifier = 1f;
        }
        else
        {
            rotationModifier = 0f;
        }

        //*** Получаем вектор к прицелу и новый угол в области 360 при начальном в 0.
        float angle = Vector3.Angle(TrWeapon.up, GV.VectorAIM - TrWeapon.position);

        // Mathf.LerpAngle clamps t to 1, so the weapon turns by the full angle in one frame;
        // angles of 1 degree or less are left alone.
        if (angle > 1)
            TrWeapon.Rotate(new Vector3(0, 0, 1), Mathf.LerpAngle(0f, angle * rotationModifier, 100f));
    }

    /// <summary>
    /// Last non-zero shoot direction, used while the attack animation has not ended.
    /// </summary>
    private Vector2 LastShootPos = Vector2.zero;


    /// <summary>
    /// Toggles carrying. With nothing held, it grabs the first Exploded object (or Unbreakable one
    /// in a boss room) within 1 unit of AttachHolder and switches to bare hands. With something
    /// held, it drops it next to the hero and re-equips the weapon from slot 9. Either way it
    /// resets the movement animation.
    /// </summary>
    public void DoAttach()
    {
        Attaching = true;
        if (AttachedTr == null)
        {

            // Проверяем близь лежащее.
            Collider[] hitColliders = Physics.OverlapSphere(AttachHolder.position, 1f);
            int i = 0;
            bool NeedSetWeapon = true;
            while (i < hitColliders.Length)
            {
                if ((hitColliders[i].gameObject.CompareTag("Exploded")) || (hitColliders[i].gameObject.CompareTag("Unbreakable") && (GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room)))
                {
                    // Прикрепляем героя к носорожке.
                    ChangeWeapon(eWeapon.Punch);
                    // While held, the object is made a trigger and its DepthCtl is disabled; the
                    // drop branch restores both.
                    hitColliders[i].GetComponent<BoxCollider>().isTrigger = true;
                    hitColliders[i].GetComponent<DepthCtl>().enabled = false;
                    AttachedTr = hitColliders[i].transform;
                    tmpParentAttachTr = hitColliders[i].transform.parent;
                    hitColliders[i].transform.parent = AttachHolder;
                    AttachedTr.localPosition = Vector3.zero;
                    NeedSetWeapon = false;

                    break;
                }
                i++;
            }
            // With nothing to grab, the press just re-equips the weapon from slot 9.
            if (NeedSetWeapon)
            {
                // Выбираем оружие.
                if (GV.MyHero.EquipArt[9] == 0)
                {
                    ChangeWeapon(eWeapon.Punch);
                }
                else
                {
                    ChangeWeapon(GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[9]).ArtTypeWeapon);
                }
                // Применяем эфекты.
                GV.MyHeroWeapon.RecalcEffects();
            }
        }
        else
        {

            // The drop direction comes from the animator floats Update wrote last: down by
            // default, right or left from MoveH, and MoveV above 0 checked last, so up wins over a
            // sideways value.
            int SpId = 4;   // down
            Vector3 AttVecCorr = new Vector3(0, -0.7f, 0f);
            if (cAnim.GetFloat("MoveH") > 0)
            {
                SpId = 2;   // right
                AttVecCorr = new Vector3(0.3f, 0, 0);
            }
            if (cAnim.GetFloat("MoveH") < 0)
            {
                SpId = 6;   // left
                AttVecCorr = new Vector3(-0.3f, 0, 0);
            }
            if (cAnim.GetFloat("MoveV") > 0)
            {
                SpId = 0;   // up
                AttVecCorr = new Vector3(0, 0.3f, 0);
            }

            Collider[] hitColliders = Physics.OverlapSphere(AttachedTr.position, 0.1f);

            // The object goes under the room's RoomObjs rather than the parent saved at pickup,
            // then shifts by the offset, for example 0.7 lower for a downward drop.
            AttachedTr.parent = GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs;
            AttachedTr.localPosition += AttVecCorr;
            AttachedTr.GetComponent<BoxCollider>().isTrigger = false;
            AttachedTr.GetComponent<DepthCtl>().enabled = true;
            AttachedTr = null;
            tmpParentAttachTr = null;

            // Выбираем оружие.
            if (GV.MyHero.EquipArt[9] == 0)
            {
                ChangeWeapon(eWeapon.Punch);
            }
            else
            {
                ChangeWeapon(GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[9]).ArtTypeWeapon);
            }
            // Применяем эфекты.
            GV.MyHeroWeapon.RecalcEffects();
        }
        // Attached tells the Animator whether the hero now carries something.
        cAnim.SetBool("Attached", (AttachedTr != null));

        cAnim.SetFloat("MoveH", 0);
        cAnim.SetFloat("MoveV", 0);
        cAnim.SetBool("Move", false);
        cAnim.SetBool("NeedIdle", true);
        // Cleared at the end; Update stops the hero whenever this flag is set.
        Attaching = false;
    }
}
