/*
 * Runs the in-game GUI and registers itself as GV.cGuiCtl in Awake. Init resets the HUD after the
 * hero appears: menus, previews, info and transition panels are hidden, the map goes to its first
 * state, and skill buttons and props are filled. The pause, system and inventory menus go through
 * HideMenus, which closes all three and stamps the frame in iMenuFrame, then SetMenuStatus, which
 * pauses the game with the cursor shown while a menu is open and resumes on close. Info and
 * transition panels are hidden by coroutines that check a counter, so an older timer never hides a
 * newer panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Gui игры: HUD, меню, превью, инфо
/// </summary>
public class GuiCtl : MonoBehaviour
{
    public GameObject GuiBody;                  //HUD. Прячется в заставках
    public GuiPropsCtl GuiProps;                //Монеты, фласки, ключи
    public GuiTheEndCtl GuiTheEnd;              //Экран конца игры
    public Sprite EmptyImage;                   //Пустая картинка
    /// <summary>
    /// SetMusicVol converts a 0..1 volume to decibels and writes it to the "MusicVol" parameter.
    /// </summary>
    public AudioMixer MasterMixer;              //Параметры "MusicVol", "StepsVol"

    //HUD
    public GuiHpBarCtl GuiHpBar;                //Контейнеры HP
    public GuiHpBarCtl GuiMpBar;                //Контейнеры MP
    public Image HeroHpBar;                     //Полоса HP
    public Image HeroMPBar;                     //Полоса MP
    public GameObject LowHP;                    //Мало HP
    public GameObject BossObj;                  //HP босса
    public Image BossHp;                        //Полоса HP босса
    public Image BossRec;                       //REC в бою с боссом
    public Text cMiniBossName;                  //Имя минибосса (родитель - табличка)
    public GameObject FG_particles;             //Частицы переднего плана
    public Image GuiCross;                      //Прицел
    public Image Znak;                          //Новый предмет
    /// <summary>
    /// Button i shows the artefact in hero slot SkillActive1 + i, so the array order must follow
    /// the slot order.
    /// </summary>
    public GuiBtn[] SkillsBtns;                 //Кнопки активных скиллов: слоты SkillActive1, SkillActive2
    /// <summary>
    /// One entry is active at a time; NextMapState wraps the index to 0 after the last.
    /// </summary>
    public GameObject[] goMapStates;            //Состояния карты, по кругу

    //Меню
    public GuiPauseCtl GuiPause;                //Пауза со списком миссий
    public GuiInvCtl GuiInv;                    //Инвентарь
    public GameObject goSystem;                 //Системное меню

    //Превью
    public GuiPreviewCtl PreviewArt;
    public GuiObeliskPreviewCtl PreviewObelisk;
    public GuiPreviewDoorCtl PreviewDoor;
    public GuiPreviewChest PreviewChest;
    public GuiPreviewPickUp PreviewPickUp;
    public GuiPreviewMentor PreviewMentor;

    //Инфо
    public GameObject goInfo;
    public Text teInfoName;
    public Text teInfoDesc;
    public Image imInfoIcon;
    public Image imInfoBg;

    //Переход
    public GameObject goTransition;
    public Text teTransition;
    public float fTransitionTime = 2f;

    /// <summary>
    /// Index of the active map state; Init sets it to -1 so NextMapState starts at 0.
    /// </summary>
    private int iMapState;
    /// <summary>
    /// Frame of the last HideMenus; -1 matches no frame, so the first menu change is never blocked.
    /// </summary>
    private int iMenuFrame = -1;
    /// <summary>
    /// Raised by DoInfo and ShowTransition respectively; a hide coroutine acts only if its number
    /// is still the latest.
    /// </summary>
    private int iInfoNum;
    private int iTransitionNum;

    #region Системные функции

    void Awake()
    {
        GV.cGuiCtl = this;
    }

    void Update()
    {
        // With no input player yet, there are no buttons to read.
        if (GV.cAllControllers == null || GV.cAllControllers.pInGame == null) return;
        // Only the system menu reads buttons here; skipping the frame of a menu change keeps the
        // press that opened the system menu from also closing it or moving on.
        if (!goSystem.activeSelf || Time.frameCount == iMenuFrame) return;

        //Системное меню: закрыть, по кругу Инвентарь <- Система -> Пауза
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonY")) ShowPause(false);
        else if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPrevMenu")) ShowInv(true);
        else if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextMenu")) ShowPause(true);
    }

    //Реальные HP, MP и атака в инвентаре - сразу после смены экипировки
    void LateUpdate()
    {
        if (GuiInv.gameObject.activeSelf) GuiInv.SetRealParam();
    }

    #endregion

    #region Функции

    /// <summary>
    /// Подготовка HUD после появления героя
    /// </summary>
    public void Init()
    {
        GuiBody.SetActive(true);
        HideMenus();
        HidePreview();
        HideObeliskPreview();
        HideDoorPreview();
        HideChestPreview();
        HidePickUpPreview();
        HideMentorPreview();
        goInfo.SetActive(false);
        goTransition.SetActive(false);
        LowHP.SetActive(false);
        BossObj.SetActive(false);
        BossRec.gameObject.SetActive(false);
        if (cMiniBossName != null)
        {
            cMiniBossName.transform.parent.gameObject.SetActive(false);
        }
        Znak.gameObject.SetActive(false);
        iMapState = -1;
        NextMapState();
        RefreshSkillBtns();
        GuiProps.CalcProps(GV.MyHero);
    }

    /// <summary>
    /// Громкость музыки 0..1
    /// </summary>
    public void SetMusicVol(float cVol)
    {
        // Linear volume to decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1 gives -20 dB; 0 would give
        // negative infinity from Log10, so -80 dB is used instead.
        MasterMixer.SetFloat("MusicVol", cVol > 0 ? Mathf.Log10(cVol) * 20f : -80f);
    }

    /// <summary>
    /// Всплывающее инфо на время
    /// </summary>
    public void DoInfo(string cName, Sprite cIcon, Sprite cBg, AudioClip cClip, float cTime, bool bShowIcon, string cDesc = "")
    {
        teInfoName.text = cName;
        teInfoDesc.text = cDesc;
        imInfoIcon.sprite = cIcon;
        imInfoIcon.gameObject.SetActive(bShowIcon);
        imInfoBg.sprite = cBg;
        goInfo.SetActive(true);

        if (cClip != null)
        {
            // Played at the main camera's position with the saved sound volume; Camera.main needs
            // a camera tagged MainCamera.
            AudioSource.PlayClipAtPoint(cClip, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound);
        }

        iInfoNum++;
        // Example: two DoInfo calls 1 s apart, both with cTime 3. The first coroutine holds 1
        // while iInfoNum is 2, so only the second hides the panel, 3 s after it appeared.
        StartCoroutine(ieHideInfo(cTime, iInfoNum));
    }

    IEnumerator ieHideInfo(float cTime, int cNum)
    {
        yield return new WaitForSeconds(cTime);
        //Скрываем, если не показали новое
        if (cNum == iInfoNum)
        {
            goInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Экран перехода на уровень
    /// </summary>
    public void ShowTransition()
    {
        // Shown as world and level, for example world 2, level 3 gives "2 - 3".
        teTransition.text = GV.vSave.CurrWorld.ToString() + " - " + GV.vSave.CurrLevel.ToString();
        goTransition.SetActive(true);

        iTransitionNum++;
        StartCoroutine(ieHideTransition(iTransitionNum));
    }

    IEnumerator ieHideTransition(int cNum)
    {
        yield return new WaitForSeconds(fTransitionTime);
        // A newer ShowTransition gets its full fTransitionTime instead of being cut short by the
        // older timer.
        if (cNum == iTransitionNum)
        {
            goTransition.SetActive(false);
        }
    }

    /// <summary>
    /// Следующее состояние карты
    /// </summary>
    public void NextMapState()
    {
        iMapState++;
        // With three states the index goes 0, 1, 2, 0; every other state object is switched off.
        if (iMapState >= goMapStates.Length) iMapState = 0;

        for (int i = 0; i < goMapStates.Length; i++)
        {
            goMapStates[i].SetActive(i == iMapState);
        }
    }

    #endregion

    #region Скиллы

    /// <summary>
    /// Иконки, мана и доступность активных скиллов
    /// </summary>
    public void RefreshSkillBtns()
    {
        for (int i = 0; i < SkillsBtns.Length; i++)
        {
            GuiBtn cBtn = SkillsBtns[i];
            ArtefactString cArtStr = GV.cArtefactMngr.GetArtStrById(GV.MyHero.EquipArt[(int)tDropZone.SkillActive1 + i]);
            cBtn.cArtefactString = cArtStr;

            // With no artefact found, the button is emptied: id 0, empty image, no mana text and
            // half transparency.
            if (cArtStr == null)
            {
                cBtn.gID = 0;
                cBtn.cBtnImage.sprite = EmptyImage;
                cBtn.cBtnText.text = string.Empty;
                if (cBtn.cCanvasGroup != null) cBtn.cCanvasGroup.alpha = 0.5f;
                continue;
            }

            cBtn.gID = cArtStr.ArtID;
            cBtn.cBtnImage.sprite = GV.cArtefactMngr.GetArtSprite(cArtStr);
            cBtn.cBtnText.text = cArtStr.ArtActiveSkillMana.ToString();

            //Хватает маны - кнопка яркая
            if (cBtn.cCanvasGroup != null)
            {
                // Cost is reduced by GV.iUseFarad: with cost 10 and iUseFarad 2, the button is
                // bright from 8 MP.
                if (GV.MyHero.HeroProps.MP >= cArtStr.ArtActiveSkillMana - GV.iUseFarad)
                {
                    cBtn.cCanvasGroup.alpha = 1f;
                }
                else
                {
                    cBtn.cCanvasGroup.alpha = 0.5f;
                }
            }
        }
    }

    /// <summary>
    /// Применить скилл кнопки
    /// </summary>
    public void OnSkillBtnClick(GuiBtn cBtn)
    {
        // The slot comes from the button's place in SkillsBtns, the same mapping RefreshSkillBtns
        // uses; an empty slot does nothing.
        int iSlot = (int)tDropZone.SkillActive1 + System.Array.IndexOf(SkillsBtns, cBtn);
        GameObject goSkill = GV.MyHero.currSkills[iSlot];
        if (goSkill == null) return;

        goSkill.GetComponent<SkillCtl>().CheckAOE(true);
        // Refreshed right after use so brightness and mana text follow the hero's current MP.
        RefreshSkillBtns();
    }

    #endregion

    #region Меню
    //Одна смена меню за кадр: та же кнопка не откроет/закроет следующее

    /// <summary>
    /// Пауза со списком миссий. false - закрыть меню
    /// </summary>
    public void ShowPause(bool cShow)
    {
        // HideMenus in an earlier Show call this frame set iMenuFrame, so a second menu change in
        // the same frame is dropped.
        if (Time.frameCount == iMenuFrame) return;

        HideMenus();
        if (cShow)
        {
            GuiPause.gameObject.SetActive(true);
            GuiPause.MissionsMenu.gameObject.SetActive(true);
            GuiPause.Init();
        }
        // false closes every menu and returns the game to run with the cursor hidden.
        SetMenuStatus(cShow);
    }

    /// <summary>
    /// Системное меню. false - закрыть меню
    /// </summary>
    public void ShowSystem(bool cShow)
    {
        if (Time.frameCount == iMenuFrame) return;

        HideMenus();
        if (cShow)
        {
            goSystem.SetActive(true);
        }
        SetMenuStatus(cShow);
    }

    /// <summary>
    /// Инвентарь. false - закрыть меню
    /// </summary>
    public void ShowInv(bool cShow)
    {
        if (Time.frameCount == iMenuFrame) return;

        HideMenus();
        if (cShow)
        {
            Znak.gameObject.SetActive(false);
            GuiInv.gameObject.SetActive(true);
            GuiInv.Init();
            // Base hero parameters first, then SetRealParam, so the real values show in the first
            // frame too, before LateUpdate.
            GuiInv.InvParams.CalcProps(GV.MyHero.HeroParam);
            GuiInv.SetRealParam();
        }
        SetMenuStatus(cShow);
    }

    void HideMenus()
    {
        // This also blocks Update in this frame, so the system menu's buttons aren't read on the
        // frame it opens.
        iMenuFrame = Time.frameCount;
        GuiPause.Hide();
        GuiPause.gameObject.SetActive(false);
        GuiInv.gameObject.SetActive(false);
        goSystem.SetActive(false);
    }

    //Пока открыто меню - пауза
    void SetMenuStatus(bool cShow)
    {
        if (cShow)
        {
            // Only when not already paused, so switching from one menu to another doesn't show the
            // cursor again.
            if (GV.GameStatus != tStatus.pause)
            {
                GV.ShowCursor();
                GV.GameStatus = tStatus.pause;
            }
        }
        else
        {
            // Closing always sets run, whatever the status was before the menu opened.
            GV.GameStatus = tStatus.run;
            GV.HideCursor();
        }
    }

    #endregion

    #region Превью

    public void ShowPreview(GameObject oObj)
    {
        ArtefatCtl cArt = oObj.GetComponent<ArtefatCtl>();
        PreviewArt.gameObject.SetActive(true);
        //Покупка только для непроданного
        if (cArt.isSold)
        {
            PreviewArt.Init(cArt.ArtStr);
        }
        else
        {
            PreviewArt.Init(cArt.ArtStr, cArt, true);
        }
    }

    public void HidePreview()
    {
        PreviewArt.gameObject.SetActive(false);
    }

    public void ShowObeliskDialog(GameObject oObj)
    {
        PreviewObelisk.gameObject.SetActive(true);
        PreviewObelisk.Init(oObj.GetComponent<ObeliskCTL>());
    }

    public void HideObeliskPreview()
    {
        PreviewObelisk.gameObject.SetActive(false);
    }

    public void ShowDoorDialog(GameObject oObj)
    {
        WallHolderCtl cWall = oObj.GetComponent<WallHolderCtl>();
        //Только запертая дверь
        if (cWall.RoomWall.CntKey <= 0)
        {
            HideDoorPreview();
            return;
        }
        PreviewDoor.gameObject.SetActive(true);
        PreviewDoor.Init(cWall);
    }

    public void HideDoorPreview()
    {
        PreviewDoor.gameObject.SetActive(false);
    }

    public void ShowChestDialog(GameObject oObj)
    {
        ChestCtl cChest = oObj.GetComponent<ChestCtl>();
        //Открытый сундук не предлагаем
        if (cChest.Used)
        {
            HideChestPreview();
            return;
        }
        PreviewChest.gameObject.SetActive(true);
        PreviewChest.Init(cChest);
    }

    public void HideChestPreview()
    {
        PreviewChest.gameObject.SetActive(false);
    }

    public void ShowPickUpDialog(GameObject oObj)
    {
        PreviewPickUp.gameObject.SetActive(true);
        PreviewPickUp.Init();
    }

    public void HidePickUpPreview()
    {
        PreviewPickUp.gameObject.SetActive(false);
    }

    public void ShowMentorDialog(GameObject oObj)
    {
        PreviewMentor.gameObject.SetActive(true);
        PreviewMentor.Init(oObj);
    }

    public void HideMentorPreview()
    {
        PreviewMentor.gameObject.SetActive(false);
    }

    #endregion
}
