/*
 * Drives a three-panel start menu where the player picks a saved profile name, or chooses a
 * language and types a new name on an on-screen keyboard, then saves the profile and loads the
 * next scene. Init has to run before Update can use the lists. It fills the keyboard and language
 * buttons, builds WorkListNames from up to five saved names plus a "+" entry, and preselects the
 * last used name. Each frame, Update reads Rewired buttons and keyboard keys and, according to
 * NameStats, moves the highlight in the name list, language row or keyboard, or switches panels
 * through CheckNameStats. Confirming calls NewName, whose coroutine writes GV.vSaveGlobal and
 * GV.vSave and loads a scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Rewired;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GuiChangeName : MonoBehaviour
{
    /// <summary>
    /// Marker entry appended to the name list when fewer than five names are saved; selecting it
    /// leads to the language and new-name panels instead of loading a profile.
    /// </summary>
    private String NewNameSymbol = "+";
    public GameObject goName;
    public GameObject goNewName;
    public GameObject goLang;
    
    public GameObject               goKeyboard;
    /// <summary>
    /// Filled by Init from goKeyboard's children; the button at index i shows the i-th character of
    /// GetLetters and has SelIdx set to i.
    /// </summary>
    public List<GuiBtnKey>          KeyBtns;
    public GameObject               goLangs;
    public List<GuiBtnKey>          LangBtns;

    /// <summary>
    /// Index of the highlighted key, shared by KeyBtns and ListLetters.
    /// </summary>
    public int   SelectedKeyIdx;
    public int   SelectedLangIdx;
    public int   SelectedNameIdx;
    /// <summary>
    /// Index of the first name shown in the five-slot window; RefreshListName resets it to 0, so
    /// the window always starts at the first name.
    /// </summary>
    public int   SelectedNameGrdIdx;

    public GameObject       goNames;
    public List<DropZone>   ListNames;
    /// <summary>
    /// Up to five saved names, followed by NewNameSymbol when there are fewer than five; rebuilt by
    /// Init.
    /// </summary>
    public List<String>     WorkListNames;
    public Text             PreviewName;
    public Text             PreviewNewName;
    public Scrollbar        PreviewScroll;
    /// <summary>
    /// One string per keyboard character in GetLetters order, so IndexOf on a character gives the
    /// matching KeyBtns index.
    /// </summary>
    public List<string>     ListLetters;

    public AudioCtl cAudioCtl;
    /// <summary>
    /// Current panel state; Update uses it to route every button press.
    /// </summary>
    public eNameStatsType NameStats = eNameStatsType.SelectName;
    public Text   texLangCaption;
    public Text   texEnterCaption;

    public GameObject goLetterDown;
    public GameObject goLetterEnter;

    public AudioClip auChangeName;
    public AudioClip auChangeMenu;
    public AudioClip auChangeKey;
    public AudioClip auChangeLang;
    public Animator cAnim;

    public GameObject goDelete;

    /// <summary>
    /// Sets the state and shows only the panel that matches it, then plays the menu sound and fires
    /// the ChangeNameMenu trigger on every call, even when the state did not change. ExitGame
    /// matches no panel, so the panels stay as they were.
    /// </summary>
    public void CheckNameStats(eNameStatsType NewNameStats)
    {
        if (NameStats != NewNameStats) {
            NameStats = NewNameStats;
        }

        // When the only entry is "+" at index 0 there is no name to pick, so the name panel is
        // skipped and the language panel opens directly.
        if (NameStats == eNameStatsType.SelectName && WorkListNames[SelectedNameIdx] == NewNameSymbol && SelectedNameIdx == 0)
        {
            NameStats = eNameStatsType.SelectLang;
        }

        if (NameStats == eNameStatsType.SelectName) {
            // Panels are toggled only when the target one is hidden, so repeated calls leave the
            // layout alone.
            if (!goName.activeSelf) {
                goNewName.gameObject.SetActive(false);
                goName.gameObject.SetActive(true);
                goLang.gameObject.SetActive(false);
            }
        }

        if (NameStats == eNameStatsType.EnterName)
        {
            if (!goNewName.activeSelf) {
                goNewName.gameObject.SetActive(true);
                goName.gameObject.SetActive(false);
                goLang.gameObject.SetActive(false);
            }
        }

        if (NameStats == eNameStatsType.SelectLang)
        {
            if (!goLang.activeSelf) {
                goNewName.gameObject.SetActive(false);
                goName.gameObject.SetActive(false);
                goLang.gameObject.SetActive(true);
            }
        }

        AudioSource.PlayClipAtPoint(auChangeMenu, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound);
        cAnim.SetTrigger("ChangeNameMenu");

    }


    public void GoExitGame()
    {
        CheckNameStats(eNameStatsType.ExitGame);
    }


    public void GoEnterName()
    {
        CheckNameStats(eNameStatsType.EnterName);
    }
    public void GoSelectName()
    {
        CheckNameStats(eNameStatsType.SelectName);
    }

    public void GoSelectLang()
    {
        CheckNameStats(eNameStatsType.SelectLang);
    }

    
    /// <summary>
    /// Confirms the name panel: the "+" entry leads on to the language choice, and any other entry
    /// loads that profile through NewName.
    /// </summary>
    public void GoOrEnterName()
    {
        if (WorkListNames[SelectedNameIdx] == NewNameSymbol)
        {
            CheckNameStats(eNameStatsType.SelectLang);
        }
        else
        {
            NewName();
        }
    }

    /// <summary>
    /// Order matters here: the keyboard and language buttons are reset before their captions are
    /// written, and WorkListNames is built before CheckNameStats and the name list read it.
    /// </summary>
    public void Init(bool ReInit = false)
    {
        cAudioCtl = gameObject.GetComponent<AudioCtl>();
        cAnim = gameObject.GetComponent<Animator>();
        
        // Собираем информацию для формы "Клавиатура" (раскладка 4х10)
        goKeyboard.GetComponentsInChildren< GuiBtnKey > (KeyBtns);

        // Every key is cleared first, so buttons beyond the letter count stay blank with SelIdx
        // -1.
        foreach (GuiBtnKey cButton in KeyBtns)
        {
            cButton.Caption.text     = string.Empty;
            cButton.SelIdx           = -1;
            cButton.spSelect.gameObject.SetActive(false);
        }

        SelectedKeyIdx = 0;

        char[] chars = GetLetters();

        ListLetters = new List<string>();

        // The letter is added to ListLetters before the bounds check, so ListLetters keeps every
        // character even if the scene has fewer buttons than letters. With the 4x10 layout and 39
        // letters, the last button stays blank.
        for (int i = 0; i < chars.Length; i++)
        {
            ListLetters.Add(chars[i].ToString());
            if (i >= KeyBtns.Count){
                break;
            }
            KeyBtns[i].Caption.text = chars[i].ToString();
                
            // указываем курсором, как получить специальные символы
            if (chars[i].ToString() == "@"){
                // "@" stands for space and "%" for backspace; EnterKey compares against these
                // captions, so changing a glyph here means changing EnterKey too.
                KeyBtns[i].Caption.text = "˽";
            }
            
            if (chars[i].ToString() == "%"){
                KeyBtns[i].Caption.text = "<-";
            }
            KeyBtns[i].SelIdx       = i;
        }


        goLangs.GetComponentsInChildren<GuiBtnKey>(LangBtns);

        // Buttons past the number of GV.LangTypes are hidden; the rest start blank with SelIdx -1.
        for (int i = 0; i < LangBtns.Count; i++)
        {
            LangBtns[i].Caption.text         = string.Empty;
            LangBtns[i].SelIdx               = -1;
            LangBtns[i].spSelect.gameObject.SetActive(false);
            LangBtns[i].gameObject.SetActive(i < GV.LangTypes.Length);

        }

        for (int i = 0; i < GV.LangTypes.Length; i++)
        {
            // Only the first two languages get a caption, matching the fixed wrap at 2 in NextLang
            // and PriorLang.
            if (i >= 2)
                break;
            LangBtns[i].Caption.text            = GV.LangTypes[i];
            if (LangBtns[i].Caption.text == "EN") {
                LangBtns[i].Caption.text = "ENGLISH";
            }
            if (LangBtns[i].Caption.text == "RU") {
                LangBtns[i].Caption.text = "РУССКИЙ";
            }
            LangBtns[i].SelIdx                  = i;
        }

        SelectedLangIdx = 0;
        WorkListNames = new List<string>();
        // The i < 5 test is on the slot index, not on the count added, so only slots 0 to 4 are
        // read and null slots among them are skipped. For example, names in slots 0, 1 and 3 give
        // a list of three.
        for (int i = 0; i < GV.vSaveGlobal.Names.Length; i++)
        {
            if (GV.vSaveGlobal.Names[i] == null) {
                continue;
            }
            if (i < 5) {
                WorkListNames.Add(GV.vSaveGlobal.Names[i]);
            }
        }

        // The delete hint shows only when five names are listed, which is the same condition
        // DeleteName checks.
        if (goDelete != null) {
            if (WorkListNames.Count >= 5) {
                goDelete.SetActive(true);
            } else {
                goDelete.SetActive(false);
            }
        }
        // Five names leave no room, so the "+" entry is offered only below five, and the list
        // never exceeds five entries.
        if (WorkListNames.Count < 5) {
            WorkListNames.Add(NewNameSymbol);
        }
        

        // This runs before SelectedNameIdx is set from LastName below, so its "+" check uses the
        // index left over from earlier.
        CheckNameStats(eNameStatsType.SelectName);

        // Собираем информацию для формы "Список имён" (список 5шт на экране)
        goNames.GetComponentsInChildren<DropZone>(ListNames);

        // The last used name is preselected; if it is not in the list, the first entry is.
        int FindIdx             = WorkListNames.IndexOf(GV.vSaveGlobal.LastName);

        if (FindIdx == -1) {
            SelectedNameIdx = 0;
        } else {
            SelectedNameIdx         = FindIdx;
        }

        SelectedNameGrdIdx      = 0;
        var tmpSelName          = SelectedNameIdx;
        RefreshListName();
        SelectedNameIdx = tmpSelName;

        SelectName(SelectedNameIdx);
        SelectKey(0);
        SelectLang(0);

        // The joystick hints appear only when Rewired reports a connected joystick.
        goLetterDown.SetActive(GV.cAllControllers.pInGame.controllers.joystickCount != 0);
        goLetterEnter.SetActive(GV.cAllControllers.pInGame.controllers.joystickCount != 0);


        PreviewNewName.text = string.Empty;

        GV.ShowCursor();
    }

    /// <summary>
    /// Moves the highlight down one name and wraps past the end. With three names and "+", index 3
    /// becomes 4, which equals the count, so it wraps to 0. The DropZone at the window position
    /// supplies the new index through its SelIdx, so each DropZone's SelIdx has to equal its slot.
    /// </summary>
    public void NextName()
    {
        SelectedNameIdx++;
        if (SelectedNameIdx >= WorkListNames.Count)
        {
            SelectedNameIdx = 0;
            if (WorkListNames.Count > 5) {
                SelectedNameIdx = 1;
            }
            SelectedNameGrdIdx = SelectedNameIdx;
        }
        RefreshListName();
        SelectName(ListNames[SelectedNameIdx-SelectedNameGrdIdx].SelIdx);
    }

    /// <summary>
    /// Moves the highlight up and wraps below zero to the last entry. With four entries, index 0
    /// becomes -1 and then 3, and the window start 3 - 5 = -2 is clamped to 0.
    /// </summary>
    public void PriorName()
    {
        SelectedNameIdx--;
        if (SelectedNameIdx < 0 || (WorkListNames.Count > 5 && SelectedNameIdx < 1)) {
            SelectedNameIdx = WorkListNames.Count - 1;
            SelectedNameGrdIdx = SelectedNameIdx - 5;
            if (SelectedNameGrdIdx < 0) {
                SelectedNameGrdIdx = 0;
            }
        }
        RefreshListName();
        SelectName(ListNames[SelectedNameIdx-SelectedNameGrdIdx].SelIdx);
    }

    public DropZone LastSelNameDZ;

    /// <summary>
    /// Turns off the previous highlight and highlights the ListNames slot at NameIdx directly,
    /// without subtracting the window start. It also shows the name in PreviewName, which the
    /// existing-name branch of ieNewName reads later.
    /// </summary>
    public void SelectName(int NameIdx)
    {
        SelectedNameIdx     = NameIdx;

        // Если было выделение для другого элемента - отключим
        if (LastSelNameDZ != null) {
            LastSelNameDZ.spSelect.gameObject.SetActive(false);
        }
        LastSelNameDZ = ListNames[SelectedNameIdx];

        // Если есть выделение для выбранного
        if (LastSelNameDZ != null) {
            LastSelNameDZ.spSelect.gameObject.SetActive(true);
        }

        AudioSource.PlayClipAtPoint(auChangeName, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound);
        
        PreviewName.text    = WorkListNames[SelectedNameIdx];
    }


    /// <summary>
    /// Hides every slot, then shows and labels one slot per entry from the window start, at most
    /// five. Because the window start is reset to 0 first, the first five entries are the ones
    /// shown.
    /// </summary>
    public void RefreshListName()
    {
        // Скрываем выделение и элементы
        foreach (var dz in ListNames)
        {
            dz.spSelect.gameObject.SetActive(false);
            dz.gameObject.SetActive(false);
        }

        int Cnt         = 0;
        SelectedNameGrdIdx = 0;

        for (int i = SelectedNameGrdIdx; i < SelectedNameGrdIdx + 5; i++)
        {
            if (i >= WorkListNames.Count) {
                break;
            }

            var cDropZone = ListNames[Cnt];
            cDropZone.gameObject.SetActive(true);
            cDropZone.SomeText.text = WorkListNames[i];
            Cnt++;
        }
    }

    /// <summary>
    /// Moves right by offset, or by one row with offset 10. Overshooting the end jumps to index 0
    /// instead of wrapping by the remainder: from 35 with 39 keys, 35 + 10 = 45 gives 0.
    /// </summary>
    public void NextKey(int offset=1)
    {
        int NewKeyIdx           = SelectedKeyIdx + offset;
        if (NewKeyIdx >= KeyBtns.Count)
        {
            NewKeyIdx   = 0;
        }
        SelectKey(NewKeyIdx);
    }

    /// <summary>
    /// Going below zero lands on the last key, so from index 3 with offset 10 the result is Count -
    /// 1.
    /// </summary>
    public void PriorKey(int offset=1)
    {
        int NewKeyIdx           = SelectedKeyIdx - offset;
        if (NewKeyIdx < 0)
        {
            NewKeyIdx   = KeyBtns.Count - 1;
        }
        SelectKey(NewKeyIdx);
    }

    /// <summary>
    /// The Unity object test skips a destroyed button. The old highlight is cleared before
    /// SelectedKeyIdx changes, because the old index is lost afterwards.
    /// </summary>
    public void SelectKey(int KeyIdx)
    {
        // Убираем старое выделение
        if (KeyBtns[SelectedKeyIdx])
        {
            KeyBtns[SelectedKeyIdx].spSelect.gameObject.SetActive(false);
        }

        SelectedKeyIdx   = KeyIdx;

        // Устанавливаем новое выделение
        if (KeyBtns[SelectedKeyIdx])
        {
            KeyBtns[SelectedKeyIdx].spSelect.gameObject.SetActive(true);
        }

        AudioSource.PlayClipAtPoint(auChangeKey, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound);

    }

    /// <summary>
    /// Acts by the caption of the highlighted key. Once the text exceeds 25 characters only
    /// backspace works, so a name holds at most 26: at length 25 one more letter is accepted, and
    /// at 26 it is refused.
    /// </summary>
    public void EnterKey()
    {
        if (PreviewNewName.text.Length > 25 && KeyBtns[SelectedKeyIdx].Caption.text != "<-") {
            return;
        }
        if (KeyBtns[SelectedKeyIdx].Caption.text == "˽") {
            PreviewNewName.text += " ";
        }
        else if (KeyBtns[SelectedKeyIdx].Caption.text == "<-") {
            if (PreviewNewName.text.Length > 0) {
                PreviewNewName.text = PreviewNewName.text.Remove(PreviewNewName.text.Length - 1);
            }
        } else {
            PreviewNewName.text += KeyBtns[SelectedKeyIdx].Caption.text;
        }
    }

    /// <summary>
    /// Pointer path: the clicked button's SelIdx selects it and types it in one step.
    /// </summary>
    public void KeySelectorClick(GuiBtnKey cSelectZone)
    {
        SelectKey(cSelectZone.SelIdx);
        EnterKey();
    }

    /// <summary>
    /// Wraps at a fixed count of two languages, regardless of GV.LangTypes.Length.
    /// </summary>
    public void NextLang(int offset = 1)
    {
        int NewLangIdx = SelectedLangIdx + offset;
        if (NewLangIdx >= 2)
        {
            NewLangIdx = 0;
        }
        SelectLang(NewLangIdx);
    }

    public void PriorLang(int offset = 1)
    {
        int NewLangIdx = SelectedLangIdx - offset;
        if (NewLangIdx < 0)
        {
            NewLangIdx = 1;
        }
        SelectLang(NewLangIdx);
    }

    /// <summary>
    /// Besides moving the highlight, switches both panel captions. Index 1 shows the Russian
    /// prompts and any other index shows the English ones; the choice goes by position, not by the
    /// language code.
    /// </summary>
    public void SelectLang(int LangIdx)
    {
        // Убираем старое выделение
        if (LangBtns[SelectedLangIdx])
        {
            LangBtns[SelectedLangIdx].spSelect.gameObject.SetActive(false);
        }

        SelectedLangIdx   = LangIdx;

        // Устанавливаем новое выделение
        if (LangBtns[SelectedLangIdx])
        {
            LangBtns[SelectedLangIdx].spSelect.gameObject.SetActive(true);
        }

        if (SelectedLangIdx == 1) {
            texLangCaption.text = "НА КАКОМ ЯЗЫКЕ К ТЕБЕ ОБРАЩАТЬСЯ?";
            texEnterCaption.text = "КАК ТЕБЯ ЗОВУТ, УЗНИК?";
        } else {
            texLangCaption.text = "WHAT LANGUAGE DO YOU SPEAK?";
            texEnterCaption.text = "YOUR NAME, CONVICT?";
        }

        AudioSource.PlayClipAtPoint(auChangeLang, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound);
    }

    public void LangSelectorClick(GuiBtnKey cSelectZone)
    {
        SelectLang(cSelectZone.SelIdx);
    }

    /// <summary>
    /// Keyboard characters in row order, ten per row; "@" and "%" stand for space and backspace and
    /// are shown with other glyphs by Init.
    /// </summary>
    public char[] GetLetters()
    {
        string    letters = "1234567890QWERTYUIOPASDFGHJKL_ZXCVBNM@%";

        return letters.ToCharArray();
    }
    /// <summary>
    /// Runs the confirmation as a coroutine so the timed waits and sounds finish before the scene
    /// changes.
    /// </summary>
    public void NewName()
    {
        StartCoroutine(ieNewName());
    }

    /// <summary>
    /// Has two branches: for "+" it creates a profile from PreviewNewName, and otherwise it opens
    /// the profile named in PreviewName. Both branches record LastName, add it to Names if absent,
    /// save global data, then rebuild the save name and load.
    /// </summary>
    public IEnumerator ieNewName()
    {
        GV.bFromRun = false;
        yield return new WaitForSeconds(0.3f);

        if (WorkListNames[SelectedNameIdx] == NewNameSymbol)
        {
            string tmpName = PreviewNewName.text;
            // A blank or whitespace-only name ends the coroutine without saving, leaving the
            // player in the entry panel.
            if (tmpName.Trim() == string.Empty) {
                yield break;
            }
            ArtefactString _tmpNickName = new ArtefactString();
            // Compares against the trimmed name, and if several entries match, the last one wins.
            // A match whose ArtID is not -1 plays PlayAnother instead of PlayStart.
            foreach (var nick in ArtefactLoader.GI.NamesStaff) {
                if (nick.ArtName == tmpName.Trim ()) {
                    _tmpNickName = nick;
                }
            }

            if (_tmpNickName.ArtID != -1) {
                cAudioCtl.PlayAnother(0.5f, 0);
            }
            else
            {
                cAudioCtl.PlayStart(0.5f);
            }
            yield return new WaitForSeconds(0.6f);

            // The untrimmed text is stored, so leading or trailing spaces become part of the
            // profile name.
            GV.vSaveGlobal.LastName = tmpName;
            if (!MyTools.ArrContains(GV.vSaveGlobal.Names, GV.vSaveGlobal.LastName))
            {
                MyTools.ArrAdd(GV.vSaveGlobal.Names, GV.vSaveGlobal.LastName);
            }

            // UserName is set and global data saved before RebuildSaveName and Load run. The
            // language is written after Load, so the loaded save does not replace the choice.
            GV.UserName = GV.vSaveGlobal.LastName;
            GV.SaveGlobal();

            // reinit
            GV.RebuildSaveName();
            GV.Load();
                
            GV.vSave.LangType = GV.LangTypes[SelectedLangIdx];
            if (GV.cGT != eGT.SI) {
                GV.cWorldsCtl.InitGlobalMap();
            }
                
            GV.vSave.CurrLevel = 1;
            GV.vSave.CurrWorld = 1;

            // Seeds the first gateway mission for eGT.SI. Integer Random.Range excludes its upper
            // bound and returns 2 or 3, so damage is 10 or 15 with class 1, and moral is 20 or 30
            // since 6 - 1 = 5.
            if (GV.cGT == eGT.SI) {
                GV.vSave.TargetMission =  11;
                GV.vSave.TargetGateway =  0;
                GV.vSave.GatewaysMission[0][0] =  11;
                GV.vSave.GatewaysMission[0][1] =  11;
                GV.vSave.GatewaysClass[0] =  1;
                GV.vSave.GatewaysRace[0] =  1;
                GV.vSave.TargetMissionType =  2;
                GV.vSave.isHeroKilled =  true;
                GV.vSave.GatewaysStep[0] =  1;
                GV.vSave.GatewaysDamage[0] =  UnityEngine.Random.Range(2,4) * 5 * GV.vSave.GatewaysClass[0];
                GV.vSave.GatewaysMoral[0] =  UnityEngine.Random.Range(2,4) * 2 * (6-GV.vSave.GatewaysClass[0]);
            }

            if (GV.cWorldsCtl.goPortalScreen != null) {
                GV.cWorldsCtl.goPortalScreen.SetActive(true);
            }

            // Saved before GetStart; CurrWorld was just set to 1, so both calls receive 1.
            GV.Save();
            GV.cWorldsCtl.GetStart(1);
            GV.cWorldsCtl.GetStart(GV.vSave.CurrWorld);
        }
        else
        {
            
            // PreviewName holds the name set by SelectName.
            GV.vSaveGlobal.LastName         = PreviewName.text;
            if (!MyTools.ArrContains(GV.vSaveGlobal.Names, GV.vSaveGlobal.LastName))
            {
                MyTools.ArrAdd(GV.vSaveGlobal.Names, GV.vSaveGlobal.LastName);
            }
            
            GV.UserName                     = GV.vSaveGlobal.LastName;
            GV.SaveGlobal();

            // reinit
            GV.RebuildSaveName();
            GV.Load();
            
            if (GV.cWorldsCtl.goPortalScreen != null) {
                GV.cWorldsCtl.goPortalScreen.SetActive(true);
            }

            GV.GameStatus                   = tStatus.SceneWorlds;
            GV.bFromRun                     = true;
            GV.isLoad= false;
            // eGT.SI goes to the worlds scene with bFromRun true; every other type resets the
            // status and the flag and loads cRunScene.
            if (GV.cGT == eGT.SI) {
                SceneManager.LoadScene(GV.cSceneWorldsSSI);
            } else {
                GV.GameStatus                   = tStatus.none;
                GV.bFromRun                     = false;
                SceneManager.LoadScene(GV.cRunScene);
            }
        }
    }

    public void HideQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Routes Rewired buttons and keyboard keys by NameStats each frame. The returns end the frame
    /// after a panel change, so later checks do not run against the new state.
    /// </summary>
    private void Update()
    {
        if (GV.cAllControllers.pInGame == null) {
            return;
        }
        // Escape or Menu steps back one panel; from the name panel it quits the application.
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonEsc") ||
            GV.cAllControllers.pInGame.GetButtonDown("ButtonMenu")) {

            if (NameStats == eNameStatsType.SelectName) {
                HideQuit();
                return;
            }
            if (NameStats == eNameStatsType.SelectLang) {
                CheckNameStats(eNameStatsType.SelectName);
                return;
            }
            if (NameStats == eNameStatsType.EnterName) {
                CheckNameStats(eNameStatsType.SelectLang);
                return;
            }
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonTake")) {
            if (NameStats == eNameStatsType.SelectName) {
                GoOrEnterName();
                return;
            }
            if (NameStats == eNameStatsType.SelectLang) {
                CheckNameStats(eNameStatsType.EnterName);
                return;
            }
            // Without a joystick, Take does nothing in the entry panel.
            if (NameStats == eNameStatsType.EnterName && GV.cAllControllers.pInGame.controllers.joystickCount > 0) {
                NewName();
                return;
            }
        }

        // Если выбираем имя, то листаем верх низ
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonDownKey") && NameStats == eNameStatsType.SelectName)
        {
            NextName();
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUpKey") && NameStats == eNameStatsType.SelectName)
        {
            PriorName(); 
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextKey") && NameStats == eNameStatsType.SelectLang)
        {
            NextLang();
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPriorKey") && NameStats == eNameStatsType.SelectLang)
        {
            PriorLang();
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextKey") && NameStats == eNameStatsType.EnterName)
        {
            NextKey();
        }


        // Up and down move a whole keyboard row of ten keys.
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonDownKey") && NameStats == eNameStatsType.EnterName)
        {
            NextKey(10);
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUpKey") && NameStats == eNameStatsType.EnterName)
        {
            PriorKey(10);
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPriorKey") && NameStats == eNameStatsType.EnterName)
        {
            PriorKey();
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonX") && NameStats == eNameStatsType.EnterName)
        {
            EnterKey();
        }

        // Если нажали пробел
        if (Input.GetKeyDown(KeyCode.Space) && NameStats == eNameStatsType.EnterName)
        {
            // Space and Backspace select the key for "@" or "%" by its ListLetters index, which
            // matches KeyBtns, and then type it.
            SelectKey(ListLetters.IndexOf("@"));
            EnterKey();
        }

        // Если нажали BackSpace
        if (Input.GetKeyDown(KeyCode.Backspace) && NameStats == eNameStatsType.EnterName)
        {
            SelectKey(ListLetters.IndexOf("%"));
            EnterKey();
        }

        // Любая клавиша на клавиатуре
        if (Input.anyKeyDown && NameStats == eNameStatsType.EnterName)
        {
            // Other keys are matched by their lowercase key name against the letters; the break
            // limits input to one character per frame.
            if (!Input.GetKeyDown(KeyCode.Backspace) && !Input.GetKeyDown(KeyCode.Space) && !Input.GetKeyDown("@"))
            {
                foreach (string vKey in ListLetters){
                    if (vKey != "%" && vKey != "@" && Input.GetKeyDown(vKey.ToLower())) {
                        SelectKey(ListLetters.IndexOf(vKey));
                        EnterKey();
                        break;
                    }
                }
            }
        }
        // Because && binds tighter than ||, either the three held keys or the two buttons pressed
        // in the same frame trigger deletion.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Delete) && Input.GetKey(KeyCode.RightControl) ||
            GV.cAllControllers.pInGame.GetButtonDown("ButtonSpace") && GV.cAllControllers.pInGame.GetButtonDown("ButtonNextMenu")) {
            DeleteName();
        }

    }

    /// <summary>
    /// Acts only when the list holds five names and no "+" entry. It calls ArrDelete on the saved
    /// names with SelectedNameIdx, saves, and reloads the worlds scene.
    /// </summary>
    public void DeleteName()
    {
        if (WorkListNames.Count >= 5 && WorkListNames[4] != NewNameSymbol)
        {
            MyTools.ArrDelete(GV.vSaveGlobal.Names, SelectedNameIdx);
            GV.Save();
            GV.GameStatus = tStatus.none;
            GV.bFromRun = true;
            GV.isLoad = false;
            SceneManager.LoadScene(GV.cSceneWorlds);
        }
    }

}
