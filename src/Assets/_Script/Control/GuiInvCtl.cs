/*
 * Runs the equipment-and-inventory panel, with a column of equip slots (ListDZ) and a grid
 * (GridInv) showing the collected artefacts that fit the selected slot. Selection flows Init →
 * SelectEquip → ReloadListInv → RefreshListInv → SelectInv, each step rebuilding the state the
 * next reads. Equipping or unequipping writes GV.MyHero.EquipArt, recalculates the hero, redraws
 * the slots with RefreshEquipList and then calls SelectEquip again to rebuild the grid.
 * SelectedDZ, SelectedIdx, CollectedArtByDZ and SelectedListInvIdx are shared by most methods, so
 * Init must run before any selection or equip call. Viewed artefacts are stored per world in
 * GV.vSave.aShowedArtefacts, and that list drives the "new" badges on cells and slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GuiInvCtl : MonoBehaviour
{
    //PREVIEW ART + SCROLLER

    //FIELD FOR ALL
    public GuiParamCtl InvParams;
    public GuiGridCtl cInvGrid;
    public Transform trEquip;
    public ScrollRect cScrollRect;
    public DropZone[] ListDZ;       //Equip
    public DropZone[] ListInv;      //Inventar
    /// <summary>
    /// Artefact IDs that fit the selected slot, in display order; entry i is shown in the GridInv
    /// cell whose sibling index is i, and SelectedListInvIdx indexes this list.
    /// </summary>
    List<int> CollectedArtByDZ;     //Собранные артами
    DropZone SelectedDZ;            //Selected Equip

    /// <summary>
    /// Kept in range by wrapping in EquipScrollUp and EquipScrollDown, and overwritten from
    /// DropZone.SelIdx in SelectEquip.
    /// </summary>
    int SelectedIdx;                //Выбранный экип (который смотрим). Ссылается на ListDZ. This.Idx
    /// <summary>
    /// Currently highlighted grid cell; ReloadListInv sets it to null so the next SelectInv has no
    /// previous cell to dim.
    /// </summary>
    public DropZone SelectedListInvDZ;
    int SelectedListInvIdx;         //Выбранный в списке
    int SelectedListInvGridIdx;     //Выбранный в списке в GridListInv

    public GameObject InvPrefab;

    //*********
    public Text PreviewCnt;         //Кол-во
    public Scrollbar PreviewScroll; //Описание
    //*********

    public Text RealHP;              //Реальное HP
    public Text RealMP;              //Реальное MP
    public Text RealAttack;          //Реальная атака

    public GameObject DzParent;     //Контейнер со всем экипом. По нему быстрый поиск

    public GameObject InvParent;    //Контейнер со всем инвентарем. По нему быстрый поиск

    /// <summary>
    /// Filled from InvParent's children in OnEnable when empty; SelectInv and RefreshListInv index
    /// it by sibling index, so array order must match child order.
    /// </summary>
    public DropZone[] GridInv;      //Grid Для всего инвентаря

    public GuiArtPreviewCtl ArtPreview;

    //Скрыть оружие, доспех, энергия
    public GameObject[] goWeapon;
    /// <summary>
    /// goWeapon is shown only for the weapon and Mod slots and goMagic only for the Knowledge and
    /// skill slots, see CheckWeapon and CheckMagic.
    /// </summary>
    public GameObject[] goMagic;

    //Звуки
    public AudioClip auChangeEquip; // - Изменение сета
    public AudioClip auChangeInv;   // - Изменение инвентаря
    public AudioClip auEquip;       // - Экипировал
    public AudioClip auUnEquip;     // - Снял

    /// <summary>
    /// Registers this panel globally so other controllers reach it through GV.cGuiInvCtl.
    /// </summary>
    void Start()
    {
        GV.cGuiInvCtl = this;

        // GetComponentsInChildren without includeInactive skips inactive objects, so the weapon
        // and magic groups are switched on briefly to let their slots be collected into ListDZ,
        // then hidden again.
        SetWeaponActive(true);
        SetMagicActive(true);
        //АКТИВИРОВАННЫЕ ОБЪЕКТЫ НЕ ОБНАРУЖИВАЮТСЯ В ПАНЕЛИ SHOW_INV

        ListDZ = DzParent.GetComponentsInChildren<DropZone>();

        SetWeaponActive(false);
        SetMagicActive(false);
    }
    //--------------------------------------------------------------------------------

    void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, so the slot list may be gathered
        // here first, using the same activate-collect-deactivate steps as Start.
        if (ListDZ.Length == 0)
        {
            SetWeaponActive(true);
            SetMagicActive(true);
            ListDZ = DzParent.GetComponentsInChildren<DropZone>();
            SetWeaponActive(false);
            SetMagicActive(false);
        }

        // The grid is collected only once; its children are assumed not to change afterwards.
        if (GridInv.Length == 0)
        {
            GridInv = InvParent.GetComponentsInChildren<DropZone>();
        }
    }

    //---------------------------------------------------------------------------------
    IEnumerator CheckState()
    {
        while (true)
        {
            // Polls the stick every 0.09 seconds; only a full deflection of exactly ±1 moves the
            // selection, so partial tilts do nothing.
            GV.VelocyMoveY = Input.GetAxis("Vertical");
            GV.VelocyMoveX = Input.GetAxis("Horizontal");


            // Horizontal input steps through equip slots; vertical input steps the grid one cell,
            // and up (+1) calls ScrollUp, which lowers the index.
            if (GV.VelocyMoveX == 1) EquipScrollUp();   //Вправо
            if (GV.VelocyMoveX == -1) EquipScrollDown();   //Влево

            if (GV.VelocyMoveY == 1) ScrollUp(1);
            if (GV.VelocyMoveY == -1) ScrollDown(1);

            //==================================
            yield return new WaitForSeconds(0.09f);
            //==================================
        }

    }

    /// <summary>
    /// Steps to the next slot and wraps past the end to 0; SelectEquip then rebuilds the grid for
    /// the new slot.
    /// </summary>
    public void EquipScrollUp()
    {
        SelectedIdx++;
        if (SelectedIdx >= ListDZ.Length) SelectedIdx = 0;
        SelectEquip(ListDZ[SelectedIdx]);
    }
    public void EquipScrollDown()
    {
        SelectedIdx--;
        if (SelectedIdx < 0) SelectedIdx = ListDZ.Length - 1;
        SelectEquip(ListDZ[SelectedIdx]);
    }

    /// <summary>
    /// Wraps to the last item rather than by modulo: with 20 items, ScrollUp(8) from index 3 gives
    /// -5, which becomes 19.
    /// </summary>
    public void ScrollUp(int cCnt)
    {
        SelectedListInvIdx -= cCnt;
        if (SelectedListInvIdx < 0) SelectedListInvIdx = CollectedArtByDZ.Count - 1;
        // With an empty list the index has just become -1; returning here leaves nothing selected
        // until a list is loaded.
        if (CollectedArtByDZ.Count == 0) return;

        // Indices beyond the grid's cell count are kept but select nothing.
        if (SelectedListInvIdx < GridInv.Length) SelectInv(GridInv[SelectedListInvIdx]);
    }
    /// <summary>
    /// Wraps to 0 rather than by modulo: with 20 items, ScrollDown(8) from 15 gives 23, which
    /// becomes 0.
    /// </summary>
    public void ScrollDown(int cCnt)
    {
        SelectedListInvIdx += cCnt;
        if (SelectedListInvIdx >= CollectedArtByDZ.Count) SelectedListInvIdx = 0;
        if (CollectedArtByDZ.Count == 0) return;

        if (SelectedListInvIdx < GridInv.Length) SelectInv(GridInv[SelectedListInvIdx]);

    }

    //========================================================================================
    void Update()
    {
        //Закрыть
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonY")) GV.cGuiCtl.ShowPause(false);

        //Снять
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonB")) DoUnEquip();

        //Надеть
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonA")) DoEquip();

        //Скролю инвентарь
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextKey")) ScrollDown(1);
        // Up and down keys move eight cells at a time; next and prior keys move one.
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonDownKey")) ScrollDown(8);
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUpKey")) ScrollUp(8);
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPriorKey")) ScrollUp(1);

        //Таб, Страницы
        //Пауза, Система
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPrevMenu")) GV.cGuiCtl.ShowPause(true);
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextMenu")) GV.cGuiCtl.ShowSystem(true);

        //Слоты
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPrevSlot")) EquipScrollDown();
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextSlot")) EquipScrollUp();
    }

    //=====================================================================================
    public void SelectInv(DropZone SelDZ)
    {
        // The cell's sibling index becomes the list index, so mouse and keyboard selection share
        // SelectedListInvIdx.
        SelectedListInvIdx = SelDZ.transform.GetSiblingIndex();

        //Отмечу
        if (SelectedListInvDZ != null)
        {
            if (SelectedListInvDZ.cCanvasGroup != null)
            {
                SelectedListInvDZ.cCanvasGroup.alpha = 0.2f;
            }
            else
            {
                SelectedListInvDZ.spSelect.gameObject.SetActive(false);
            }
        }

        // The previous cell was dimmed to 0.2 above; the new one is drawn at full alpha or with
        // its select sprite.
        SelectedListInvDZ = GridInv[SelectedListInvIdx];
        if (SelectedListInvDZ.cCanvasGroup != null)
        {
            SelectedListInvDZ.cCanvasGroup.alpha = 1;
        }
        else
        {
            SelectedListInvDZ.spSelect.gameObject.SetActive(true);
        }

        // Equipped marker is cleared first and shown again only if this cell's artefact is the one
        // equipped in the selected slot; cells without an spEquip sprite use the equip colour
        // instead.
        if (SelectedListInvDZ.spEquip != null) SelectedListInvDZ.spEquip.gameObject.SetActive(false);
        SelectedListInvDZ.spSelect.color = GV.colSelect;

        if (GV.MyHero.EquipArt[(int)SelectedDZ.TypeDropZone] == SelectedListInvDZ.sArtStr.ArtID)
        {
            if (SelectedListInvDZ.spEquip != null) SelectedListInvDZ.spEquip.gameObject.SetActive(true);
            else SelectedListInvDZ.spSelect.color = GV.colSelectEquip;
        }
        ShowPreview(SelDZ.sArtStr);

        // First view of an artefact in the current world (InWorld is 1-based, hence -1): its ID is
        // recorded and saved at once, and its "new" badge is removed.
        if (SelDZ != null && SelDZ.sArtStr != null && !MyTools.ArrContains(GV.vSave.aShowedArtefacts[GV.vSave.InWorld-1], SelDZ.sArtStr.ArtID) && SelDZ.sArtStr.ArtID > 0)
        {
            MyTools.ArrAdd(GV.vSave.aShowedArtefacts[GV.vSave.InWorld - 1], SelDZ.sArtStr.ArtID);
            GV.Save_worlds();

            if (SelectedListInvDZ.spNew != null) SelectedListInvDZ.spNew.gameObject.SetActive(false);


            // The selected slot's badge is recomputed because this artefact may have been the last
            // unseen one for that slot.
            CheckNewArt(SelectedDZ);
        }

    }
    //======================================================================================
    void CheckNewArt(DropZone sDZ)
    {
        //Если арт есть. и арт не просмотрен и есть New
        // и он пренадлежит to это DropZone sDZ == то new.SetEnable(true)

        sDZ.spNew.gameObject.SetActive(false);

        //Собранные
        foreach (int _cArt in GV.MyHero.CollectedArt)
        {
            //Его еще не видели
            if (_cArt > 0 && !MyTools.ArrContains(GV.vSave.aShowedArtefacts[GV.vSave.InWorld - 1], _cArt))
            {

                // Maps the artefact to the slot type it belongs to; a match sets the slot's badge.
                tDropZone td = GV.cArtefactMngr.CheckDropZone(GV.cArtefactMngr.GetArtStrById(_cArt));

                if (td == sDZ.TypeDropZone)
                {
                    sDZ.spNew.gameObject.SetActive(true);
                }

                //MOD1, MOD2, MOD3
                if (td == tDropZone.Mod1 || td == tDropZone.Mod2 || td == tDropZone.Mod3)
                {
                    // Mod1, Mod2 and Mod3 share one pool, so an unseen Mod artefact badges all
                    // three; SkillActive1 and SkillActive2 are grouped the same way below.
                    if (sDZ.TypeDropZone == tDropZone.Mod1 || sDZ.TypeDropZone == tDropZone.Mod2 || sDZ.TypeDropZone == tDropZone.Mod3)
                    {
                        sDZ.spNew.gameObject.SetActive(true);
                    }
                }

                //SKILL_ACTIVE1 = SKILL_ACTIVE2
                if (td == tDropZone.SkillActive1 || td == tDropZone.SkillActive2)
                {
                    if (sDZ.TypeDropZone == tDropZone.SkillActive1 || sDZ.TypeDropZone == tDropZone.SkillActive2)
                    {
                        sDZ.spNew.gameObject.SetActive(true);
                    }
                }

            }
        }
    }



    public void RefreshListInv()
    {
        // Clears the preview before the grid is refilled, so no stale artefact stays on show.
        ShowPreview(new ArtefactString());

        // Every cell is reset to hidden, non-interactive and empty first, so cells beyond the new
        // list's length stay blank.
        foreach (DropZone _cDZ in GridInv)
        {
            //Отчиск перед заполнением
            if (_cDZ.cCanvasGroup != null)
            {
                _cDZ.cCanvasGroup.alpha = 0;
                _cDZ.cCanvasGroup.blocksRaycasts = false;
                _cDZ.cCanvasGroup.interactable = false;
            }
            else
            {
                _cDZ.spSelect.gameObject.SetActive(false);
            }
            _cDZ.spArtSprite.sprite = GV.cPrefabCtl.ClearSprite;
            _cDZ.sArtStr = new ArtefactString();
            if (_cDZ.spEquip != null)
            {
                _cDZ.spEquip.gameObject.SetActive(false);
            }

            if (_cDZ.spNew != null)
            {
                _cDZ.spNew.gameObject.SetActive(false);
            }

            //Собранные по группе
            //Вывожу все. Пустоту отключаю (_cDZ.cCanvasGroup.alpha = 0);
            if (_cDZ.transform.GetSiblingIndex() < CollectedArtByDZ.Count)
            {
                if (_cDZ.cCanvasGroup != null)
                {
                    _cDZ.cCanvasGroup.alpha = 0.2f;
                    _cDZ.cCanvasGroup.blocksRaycasts = true;
                    _cDZ.cCanvasGroup.interactable = true;
                }

                // Cell i receives CollectedArtByDZ[i]; for example, with 3 artefacts, cells 0 to 2
                // are filled and dimmed to 0.2, and the rest stay at alpha 0.
                GridInv[_cDZ.transform.GetSiblingIndex()].sArtStr = GV.cArtefactMngr.GetArtStrById(CollectedArtByDZ[_cDZ.transform.GetSiblingIndex()]);
                GridInv[_cDZ.transform.GetSiblingIndex()].spArtSprite.sprite = GV.cArtefactMngr.GetArtSprite(GridInv[_cDZ.transform.GetSiblingIndex()].sArtStr);

                //Если он еще не просмотрен в этом мире, то отметить его в инвентаре как новый
                int CurrennInvWorld = GV.vSave.InWorld - 1;
                // The "new" badge shows when the artefact's ID is not yet in the viewed list for
                // the current world.
                if (!MyTools.ArrContains(GV.vSave.aShowedArtefacts[CurrennInvWorld], GridInv[_cDZ.transform.GetSiblingIndex()].sArtStr.ArtID)
                    && _cDZ.spNew != null)
                {
                    _cDZ.spNew.gameObject.SetActive(true);
                }
            }
        }

    }

    /// <summary>
    /// Rebuilds CollectedArtByDZ for the given slot and resets the selection to index 0 with no
    /// highlighted cell.
    /// </summary>
    public void ReloadListInv(DropZone cDropZone)
    {
        SelectedListInvDZ = null;
        SelectedListInvIdx = 0;

        CollectedArtByDZ = new List<int>();

        //Собранные
        foreach (int _cArt in GV.MyHero.CollectedArt)
        {
            tDropZone td = GV.cArtefactMngr.CheckDropZone(GV.cArtefactMngr.GetArtStrById(_cArt));
            // Insert(0) reverses collection order: if CollectedArt is [3, 7, 9] and all three fit,
            // the list becomes [9, 7, 3].
            if (td == cDropZone.TypeDropZone) CollectedArtByDZ.Insert(0, _cArt);

            //MOD1, MOD2, MOD3
            if (td == tDropZone.Mod1 || td == tDropZone.Mod2 || td == tDropZone.Mod3)
            {
                if (cDropZone.TypeDropZone == tDropZone.Mod1 || cDropZone.TypeDropZone == tDropZone.Mod2 || cDropZone.TypeDropZone == tDropZone.Mod3)
                {
                    // A Mod artefact placed in a Mod slot of its own type was already added by the
                    // exact-type check above; Contains prevents a second entry.
                    if (!CollectedArtByDZ.Contains(_cArt)) CollectedArtByDZ.Insert(0, _cArt);
                }
            }

            //SKILL_ACTIVE1 = SKILL_ACTIVE2
            if (td == tDropZone.SkillActive1 || td == tDropZone.SkillActive2)
            {
                if (cDropZone.TypeDropZone == tDropZone.SkillActive1 || cDropZone.TypeDropZone == tDropZone.SkillActive2)
                {
                    if (!CollectedArtByDZ.Contains(_cArt)) CollectedArtByDZ.Insert(0, _cArt);
                }
            }
        }

        // Redraws the grid from the new list; callers then choose which cell to select.
        RefreshListInv();

    }

    //=========================================================================================
    public void SelectEquip(DropZone SelDZ)
    {
        // SelIdx, set in Init, maps the slot back to its position in ListDZ.
        SelectedIdx = SelDZ.SelIdx;
        tDropZone LastedType = SelectedDZ.TypeDropZone;
        //Отмечу
        if (SelectedDZ.cCanvasGroup != null)
        {
            SelectedDZ.cCanvasGroup.alpha = 0.2f;
        }
        else
        {
            SelectedDZ.spSelect.gameObject.SetActive(false);
        }


        // The previous SelectedDZ must already be set before this call, because it is dimmed just
        // above.
        SelectedDZ = ListDZ[SelDZ.SelIdx];
        //Отмечу
        if (SelectedDZ.cCanvasGroup != null)
        {
            SelectedDZ.cCanvasGroup.alpha = 1;
        }
        else
        {
            SelectedDZ.spSelect.gameObject.SetActive(true);
        }


        // ReloadListInv resets SelectedListInvIdx to 0, so that becomes the default when nothing
        // is equipped in the slot.
        ReloadListInv(SelDZ);

        //=======================================================================================
        int cIdx = 0;

        SelectedListInvGridIdx = 0;

        foreach (int iArt in CollectedArtByDZ)
        {
            // Finds the equipped artefact's position in the list; if the ID appeared twice, the
            // last match would win.
            if (iArt == GV.MyHero.EquipArt[(int) SelDZ.TypeDropZone]) SelectedListInvIdx = cIdx;
            cIdx++;
        }

        //============
        cIdx = SelectedListInvIdx;
        // The index found above is saved and restored around this refresh, so the grid cell that
        // gets selected is the equipped artefact's.
        RefreshListInv();
        SelectedListInvIdx = cIdx;

        CheckMagic();
        CheckWeapon();

        // Slot change sound plays at the global sound volume minus 0.4.
        AudioSource.PlayClipAtPoint(auChangeEquip, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound - 0.4f);

        // Selects the equipped artefact's cell, or cell 0 when nothing is equipped; empty lists
        // skip selection, so the preview stays cleared.
        if (CollectedArtByDZ.Count > 0)
        {
            SelectInv(GridInv[SelectedListInvIdx]);
        }
    }

    /// <summary>
    /// Dims and deactivates every ListInv cell and dims every equip slot without touching their
    /// contents.
    /// </summary>
    public void Hide()
    {
        foreach (DropZone _cDZ in ListInv)
        {
            if (_cDZ.cCanvasGroup != null)
            {
                _cDZ.cCanvasGroup.alpha = 0.2f;
            }
            else
            {
                _cDZ.spSelect.gameObject.SetActive(false);
            }
            _cDZ.gameObject.SetActive(false);
        }

        foreach (DropZone _cDZ in ListDZ)
        {
            if (_cDZ.cCanvasGroup != null)
            {
                _cDZ.cCanvasGroup.alpha = 0.2f;
            }
            else
            {
                _cDZ.spSelect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Both guards keep the CollectedArtByDZ lookup in range.
    /// </summary>
    public void DoEquip()
    {

        if (CollectedArtByDZ.Count == 0) return;  
        if (SelectedListInvIdx >= CollectedArtByDZ.Count) return;

        //Если такой арт был уже надет, то снимаю его там
        for (int i = 0; i < GV.MyHero.EquipArt.Length; i++)
        {
            // An artefact can sit in only one slot, so any other slot holding it is emptied (0)
            // before it goes into the selected slot.
            if (GV.MyHero.EquipArt[i] == CollectedArtByDZ[SelectedListInvIdx]) GV.MyHero.EquipArt[i] = 0;
        }

        // Order matters: write EquipArt, recalculate hero stats, redraw slot icons and numbers,
        // then reselect the same slot to rebuild the grid and equip marker.
        GV.MyHero.EquipArt[(int)SelectedDZ.TypeDropZone] = CollectedArtByDZ[SelectedListInvIdx];
        GV.MyHero.RecalcParam(false);
        RefreshEquipList();
        SelectEquip(SelectedDZ);
        AudioSource.PlayClipAtPoint(auEquip, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound + 0.2f);

    }

    /// <summary>
    /// Toggles the selected artefact: unequips it if the selected slot already holds it, otherwise
    /// equips it.
    /// </summary>
    public void CheckEquipUnequip()
    {
        if (CollectedArtByDZ.Count == 0) return;
        if (SelectedListInvIdx >= CollectedArtByDZ.Count) return;

        // Slot types beyond EquipArt's length have no equip entry, so nothing happens for them.
        if ((int)SelectedDZ.TypeDropZone >= GV.MyHero.EquipArt.Length) return;
        if (GV.MyHero.EquipArt[(int)SelectedDZ.TypeDropZone] == CollectedArtByDZ[SelectedListInvIdx])
        {
            DoUnEquip();
        }
        else
        {
            DoEquip();
        }
    }

    public void SetRealParam()
    {
        // Current HP is divided by 50 for display: currHP 250 with MaxHP 10 shows "5/10".
        RealHP.text = (GV.MyHero.cHPCtl.currHP / 50f).ToString() + "/" + GV.MyHero.HeroParam.MaxHP;
        RealMP.text = GV.MyHero.HeroProps.MP + "/" + GV.MyHero.maxMP;
        RealAttack.text = GV.MyHeroWeapon.TeoreticBaseDamageEffect.ToString();
    }

    /// <summary>
    /// Clears the selected slot and runs the same recalc, redraw and reselect sequence as DoEquip;
    /// nothing happens while the grid list is empty.
    /// </summary>
    public void DoUnEquip()
    {
        if (CollectedArtByDZ.Count == 0) return;    //ОШИБКА UNIDENDED EXCEPTION

        // 0 marks an empty slot; RefreshEquipList then shows the clear sprite for it.
        GV.MyHero.EquipArt[(int)SelectedDZ.TypeDropZone] = 0;
        GV.MyHero.RecalcParam(false);
        RefreshEquipList();
        SelectEquip(SelectedDZ);
        AudioSource.PlayClipAtPoint(auUnEquip, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound + 0.2f);
    }

    void SetWeaponActive(bool bActive)
    {
        foreach (GameObject _g in goWeapon) if (_g != null) _g.SetActive(bActive);
    }


    void SetMagicActive(bool bActive)
    {
        foreach (GameObject _g in goMagic) if (_g != null) _g.SetActive(bActive);
    }

    /// <summary>
    /// Shows the magic objects only while a Knowledge, SkillActive or SkillPassive1 slot is
    /// selected; a missing array or selection hides them.
    /// </summary>
    void CheckMagic()
    {
        if (goMagic != null && SelectedDZ != null)
        {
            if (SelectedDZ.TypeDropZone == tDropZone.Knowledge ||
                SelectedDZ.TypeDropZone == tDropZone.SkillActive1 ||
                SelectedDZ.TypeDropZone == tDropZone.SkillActive2 ||
                SelectedDZ.TypeDropZone == tDropZone.SkillPassive1)
            {
                SetMagicActive(true);
            }
            else
            {
                SetMagicActive(false);
            }
        }
        else
        {
            SetMagicActive(false);
        }
    }

    /// <summary>
    /// Shows the weapon objects only while the AttackDamage slot or a Mod slot is selected.
    /// </summary>
    void CheckWeapon()
    {
        if (goWeapon != null && SelectedDZ != null)
        {
            if (SelectedDZ.TypeDropZone == tDropZone.AttackDamage ||
                SelectedDZ.TypeDropZone == tDropZone.Mod1 ||
                SelectedDZ.TypeDropZone == tDropZone.Mod2 ||
                SelectedDZ.TypeDropZone == tDropZone.Mod3)
            {
                SetWeaponActive(true);
            }
            else
            {
                SetWeaponActive(false);
            }
        }
        else
        {
            SetWeaponActive(false);
        }
    }

    /// <summary>
    /// Redraws every equip slot from EquipArt, and for the six stat slots also shows base value and
    /// buff.
    /// </summary>
    public void RefreshEquipList()
    {
        foreach (DropZone _cDZ in ListDZ)
        {
            // A nonzero ID loads that artefact's data and sprite; 0 clears the slot, leaving
            // sArtStr null.
            if (GV.MyHero.EquipArt[(int)_cDZ.TypeDropZone] != 0)
            {
                _cDZ.sArtStr = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[(int)_cDZ.TypeDropZone]);
                _cDZ.spArtSprite.sprite = GV.cArtefactMngr.GetArtSprite(_cDZ.sArtStr);
            }
            else
            {
                _cDZ.sArtStr = null;
                _cDZ.spArtSprite.sprite = GV.cPrefabCtl.ClearSprite;
            }

            _cDZ.texParamCnt.text = string.Empty;
            _cDZ.texBuffCnt.text = string.Empty;
            _cDZ.texOverCnt.text = string.Empty;

            // CheckMagic and CheckWeapon depend on SelectedDZ, not on this slot, so they give the
            // same result on every pass.
            CheckMagic();
            CheckWeapon();
            CheckNewArt(_cDZ);

            if (_cDZ.TypeDropZone == tDropZone.AttackDamage)
            {
                // Only HeroBuffs[0] is used; the number shown is the stat minus its buff. Example:
                // AttackDamage 12 with buff 3 shows "9" and "+3" in colAccess; a buff of -2 on 8
                // shows "10" and "-2" in colAccessDenied.
                int _baf = GV.MyHero.HeroBuffs[0].AttackDamage;
                _cDZ.texParamCnt.text = (GV.MyHero.HeroParam.AttackDamage - _baf).ToString();
                if (_baf != 0)
                {
                    if (_baf > 0) _cDZ.texBuffCnt.text = "+" + _baf.ToString();
                    else _cDZ.texBuffCnt.text = _baf.ToString();
                }

                _cDZ.texBuffCnt.color = Color.white;
                if (_baf > 0) _cDZ.texBuffCnt.color = GV.colAccess;
                if (_baf < 0) _cDZ.texBuffCnt.color = GV.colAccessDenied;
            }

            if (_cDZ.TypeDropZone == tDropZone.Knowledge)
            {
                int _baf = GV.MyHero.HeroBuffs[0].Knowledge;
                _cDZ.texParamCnt.text = (GV.MyHero.HeroParam.Knowledge - _baf).ToString();
                if (_baf != 0)
                {
                    if (_baf > 0) _cDZ.texBuffCnt.text = "+" + _baf.ToString();
                    else _cDZ.texBuffCnt.text = _baf.ToString();
                }

                _cDZ.texBuffCnt.color = Color.white;
                if (_baf > 0) _cDZ.texBuffCnt.color = GV.colAccess;
                if (_baf < 0) _cDZ.texBuffCnt.color = GV.colAccessDenied;
            }

            if (_cDZ.TypeDropZone == tDropZone.MaxHP)
            {
                int _baf = GV.MyHero.HeroBuffs[0].MaxHP;
                _cDZ.texParamCnt.text = (GV.MyHero.HeroParam.MaxHP - _baf).ToString();
                if (_baf != 0)
                {
                    if (_baf > 0) _cDZ.texBuffCnt.text = "+" + _baf.ToString();
                    else _cDZ.texBuffCnt.text = _baf.ToString();
                }

                _cDZ.texBuffCnt.color = Color.white;
                if (_baf > 0) _cDZ.texBuffCnt.color = GV.colAccess;
                if (_baf < 0) _cDZ.texBuffCnt.color = GV.colAccessDenied;
            }

            if (_cDZ.TypeDropZone == tDropZone.AttackRange)
            {
                int _baf = GV.MyHero.HeroBuffs[0].AttackRange;
                _cDZ.texParamCnt.text = (GV.MyHero.HeroParam.AttackRange - _baf).ToString();
                if (_baf != 0)
                {
                    if (_baf > 0) _cDZ.texBuffCnt.text = "+" + _baf.ToString();
                    else _cDZ.texBuffCnt.text = _baf.ToString();
                }

                _cDZ.texBuffCnt.color = Color.white;
                if (_baf > 0) _cDZ.texBuffCnt.color = GV.colAccess;
                if (_baf < 0) _cDZ.texBuffCnt.color = GV.colAccessDenied;
            }

            if (_cDZ.TypeDropZone == tDropZone.Luck)
            {
                int _baf = GV.MyHero.HeroBuffs[0].Luck;
                _cDZ.texParamCnt.text = (GV.MyHero.HeroParam.Luck - _baf).ToString();
                if (_baf != 0)
                {
                    if (_baf > 0) _cDZ.texBuffCnt.text = "+" + _baf.ToString();
                    else _cDZ.texBuffCnt.text = _baf.ToString();
                }

                _cDZ.texBuffCnt.color = Color.white;
                if (_baf > 0) _cDZ.texBuffCnt.color = GV.colAccess;
                if (_baf < 0) _cDZ.texBuffCnt.color = GV.colAccessDenied;
            }

            if (_cDZ.TypeDropZone == tDropZone.Move)
            {
                int _baf = GV.MyHero.HeroBuffs[0].Move;
                _cDZ.texParamCnt.text = (GV.MyHero.HeroParam.Move - _baf).ToString();
                if (_baf != 0)
                {
                    if (_baf > 0) _cDZ.texBuffCnt.text = "+" + _baf.ToString();
                    else _cDZ.texBuffCnt.text = _baf.ToString();
                }

                _cDZ.texBuffCnt.color = Color.white;
                if (_baf > 0) _cDZ.texBuffCnt.color = GV.colAccess;
                if (_baf < 0) _cDZ.texBuffCnt.color = GV.colAccessDenied;
            }
        }//foreach (DropZone _cDZ in listDZ)
    }

    /// <summary>
    /// Sets up the panel: numbers the slots, sets their badges, hides the cells, draws the slots,
    /// then selects the first slot.
    /// </summary>
    public void Init()
    {
        if (ListDZ.Length == 0) ListDZ = DzParent.GetComponentsInChildren<DropZone>();

        for (int iDZ = 0; iDZ < ListDZ.Length; iDZ++)
        {
            // SelectEquip reads SelIdx to find a slot's position in ListDZ, so it must be set here
            // first.
            ListDZ[iDZ].SelIdx = iDZ;
            CheckNewArt(ListDZ[iDZ]);
        }
        Hide();
        RefreshEquipList();
        // SelectedDZ must be set before SelectEquip, which dims the previous selection without a
        // null check.
        SelectedDZ = ListDZ[0];
        SelectedIdx = 0;
        PreviewCnt.text = string.Empty;
        SelectEquip(SelectedDZ);
    }

    /// <summary>
    /// Dims every equip slot and clears isPossible on each, for example to undo CheckCellForArt's
    /// highlighting.
    /// </summary>
    public void HideCell()
    {
        //Загасить все
        foreach (DropZone _cDZ in ListDZ)
        {
            if (_cDZ.cCanvasGroup != null)
            {
                _cDZ.cCanvasGroup.alpha = 0.2f;
            }
            else
            {
                _cDZ.spSelect.gameObject.SetActive(false);
            }

            _cDZ.isPossible = false;
        }
    }

    /// <summary>
    /// Highlights the slots that can take the given artefact and sets isPossible on each of them.
    /// </summary>
    public void CheckCellForArt(ArtefactString cArtstr)
    {
        //Какой атрибут больше, тот срез и покажется
        int weight = 0;
        tDropZone weighType = tDropZone.Simple;
        // Strict > keeps the first of tied stats in this order, and all-zero stats leave Simple.
        // Example: damage 5, luck 5, HP 3 gives AttackDamage, because luck is not greater than 5.
        if (cArtstr.ArtAttackDamage > weight) { weight = cArtstr.ArtAttackDamage; weighType = tDropZone.AttackDamage; }
        if (cArtstr.ArtAttackRange > weight) { weight = cArtstr.ArtAttackRange; weighType = tDropZone.AttackRange; }
        if (cArtstr.ArtKnowledge > weight) { weight = cArtstr.ArtKnowledge; weighType = tDropZone.Knowledge; }
        if (cArtstr.ArtLuck > weight) { weight = cArtstr.ArtLuck; weighType = tDropZone.Luck; }
        if (cArtstr.ArtMaxHP > weight) { weight = cArtstr.ArtMaxHP; weighType = tDropZone.MaxHP; }
        if (cArtstr.ArtMove > weight) { weight = cArtstr.ArtMove; weighType = tDropZone.Move; }

        bool isSuitable = false;

        foreach (DropZone _cDZ in ListDZ)
        {
            if (_cDZ.cCanvasGroup != null)
            {
                _cDZ.cCanvasGroup.alpha = 0.2f;
            }
            else
            {
                _cDZ.spSelect.gameObject.SetActive(false);
            }
            if (_cDZ.spEquip != null)
            {
                _cDZ.spEquip.gameObject.SetActive(false);
            }
            _cDZ.isPossible = false;
            isSuitable = false;

            // Artefact type opens its own slot family: active skills to SkillActive1/2, passive to
            // SkillPassive1/2, weapons to AttackDamage, mods to Mod1 to Mod3.
            if (cArtstr.ArtType == eArtefact.ActiveSkill)
            {
                if (_cDZ.TypeDropZone == tDropZone.SkillActive1 || _cDZ.TypeDropZone == tDropZone.SkillActive2)
                {
                    isSuitable = true;
                }
            }

            if (cArtstr.ArtType == eArtefact.PassiveSkill)
            {
                if (_cDZ.TypeDropZone == tDropZone.SkillPassive1 || _cDZ.TypeDropZone == tDropZone.SkillPassive2)
                {
                    isSuitable = true;
                }
            }

            if (cArtstr.ArtType == eArtefact.Weapon && _cDZ.TypeDropZone == tDropZone.AttackDamage)
            {
                isSuitable = true;
            }

            if (cArtstr.ArtType == eArtefact.Mod)
            {
                if (_cDZ.TypeDropZone == tDropZone.Mod1 || _cDZ.TypeDropZone == tDropZone.Mod2 || _cDZ.TypeDropZone == tDropZone.Mod3)
                {
                    isSuitable = true;
                }
            }

            // The dominant stat's slot is also suitable: a Mod artefact with only Luck 4 lights
            // Mod1 to Mod3 and the Luck slot.
            if (_cDZ.TypeDropZone == weighType) isSuitable = true;

            // When all six stats are equal and positive, no stat dominates, so every stat slot
            // with nothing in cAttached becomes suitable.
            if (cArtstr.ArtAttackDamage == cArtstr.ArtAttackRange &&
                cArtstr.ArtAttackDamage == cArtstr.ArtKnowledge &&
                cArtstr.ArtAttackDamage == cArtstr.ArtLuck &&
                cArtstr.ArtAttackDamage == cArtstr.ArtMaxHP &&
                cArtstr.ArtAttackDamage == cArtstr.ArtMove &&
                cArtstr.ArtAttackDamage > 0)
            {
                if (_cDZ.TypeDropZone == tDropZone.AttackDamage ||
                    _cDZ.TypeDropZone == tDropZone.AttackRange ||
                    _cDZ.TypeDropZone == tDropZone.Knowledge ||
                    _cDZ.TypeDropZone == tDropZone.Luck ||
                    _cDZ.TypeDropZone == tDropZone.MaxHP ||
                    _cDZ.TypeDropZone == tDropZone.Move
                    )
                {
                    if (!_cDZ.cAttached) isSuitable = true;
                }
            }

            // Whatever was decided above, the AttackDamage slot accepts only weapons.
            if (cArtstr.ArtType == eArtefact.Weapon && _cDZ.TypeDropZone == tDropZone.AttackDamage) isSuitable = true;
            else if (_cDZ.TypeDropZone == tDropZone.AttackDamage) isSuitable = false;

            if (isSuitable)
            {
                if (_cDZ.TypeDropZone != tDropZone.Simple)
                {
                    if (_cDZ.cCanvasGroup != null)
                    {
                        _cDZ.cCanvasGroup.alpha = 1;
                    }
                    else
                    {
                        _cDZ.spSelect.gameObject.SetActive(true);
                    }
                    if (_cDZ.spEquip != null)
                    {
                        _cDZ.spEquip.gameObject.SetActive(true);
                    }
                    else
                    {
                        _cDZ.spSelect.canvasRenderer.SetColor(GV.colSelect);
                    }
                    _cDZ.isPossible = true;
                }
            }
            // Simple slots are always flagged possible, whatever the artefact, but are never
            // highlighted.
            if (_cDZ.TypeDropZone == tDropZone.Simple) _cDZ.isPossible = true;
        }//foreach (DropZone _cDZ in ListDZ)
    }

    /// <summary>
    /// Passes the artefact to the preview panel; RefreshListInv passes a new empty ArtefactString
    /// to clear it.
    /// </summary>
    public void ShowPreview(ArtefactString tmpArtStr)
    {
        ArtPreview.Init(tmpArtStr);
    }
}
