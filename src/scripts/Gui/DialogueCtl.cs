/*
 * Drives mission dialogue one line at a time. Each call to StartDialog or StartDialogQuiz looks up
 * the line keyed "mission.step.0" in MissionLoader.GI.MissionStaff, advances the mission's CurrInt
 * and plays the line's sound, then fills the say or quiz dialog with text, background, shakes and
 * answer buttons. A line with no text, or of type "Старт", is skipped by calling the same method
 * again, so one call runs forward to the next visible line. Both methods change the Mission_c
 * state directly; on reaching the end they mark the mission inactive, notify GV.cMentorCtl and
 * save. When StartDialog finds no line to show during a pause in the first room, it reopens the
 * current mentor's mission list instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DialogueCtl : MonoBehaviour {
    /// <summary>
    /// Say dialog root; StartDialog fills its MySayDialog component with the text, buttons and
    /// background.
    /// </summary>
    public GameObject cMySayDialog;
    /// <summary>
    /// Quiz dialog root, used only by StartDialogQuiz through the same MySayDialog component, which
    /// here also has an answer text panel.
    /// </summary>
    public GameObject cMyQuizDialog;

    void Start() {
        // GV.cDialogueCtl is only set once Start has run, so other controllers reach this instance
        // through it from then on.
        GV.cDialogueCtl = this;
    }

    public void Init() {
        if (cMySayDialog != null) {
            cMySayDialog.SetActive(false);
        }
    }

    /// <summary>
    /// Auto-advances a voiced line: it waits for the clip length plus 0.1 seconds, then presses
    /// continue on the dialog through OnBtnClick. The cMySayDialog parameter is the component, not
    /// the field of the same name.
    /// </summary>
    IEnumerator AfterSound(float cTime, MySayDialog cMySayDialog, string cTypeSay) {
        yield return new WaitForSeconds(cTime + 0.1f);
        cMySayDialog.OnBtnClick();

    }

    public void StartDialog(Mission_c oMission_c) {
        // The dialog is hidden first, so a call that ends without a visible line leaves it closed.
        this.cMySayDialog.SetActive(false);

        // A pending jump to the same mission moves CurrInt to cGoTo_CurrInt and clears the jump. A
        // jump to another mission starts that mission and stops here, leaving cGoTo_mID set.
        if (oMission_c.cGoTo_mID != 0)
        {
            if (oMission_c.cGoTo_mID == oMission_c.mID) {
                oMission_c.CurrInt = oMission_c.cGoTo_CurrInt;
                oMission_c.cGoTo_mID = 0;
            } else {
                GV.cMissionsCtl.StartMission(oMission_c.cGoTo_mID);
                return;
            }
        }

        // This is the key for the main text row: mission 5 at step 3 gives "5.3.0". Answer rows of
        // the same step use the suffixes 1, 2, 3 and so on.
        string cStr = oMission_c.mID + "." + oMission_c.CurrInt + ".0";
        MissionString oMissionString;
        if (MissionLoader.GI.MissionStaff.TryGetValue(cStr, out oMissionString))
        {
            // With bOnlySays set, lines past EndInt may still play. Otherwise the mission stops
            // showing lines once CurrInt reaches EndInt.
            if (oMission_c.CurrInt < oMission_c.EndInt || oMission_c.bOnlySays){
                if (oMission_c.bActive)
                {
                    // CurrInt is advanced before anything is shown, so the next call reads the
                    // following step. The code below therefore refers to the current step as
                    // CurrInt - 1.
                    oMission_c.CurrInt++;
                    float tmpTime = 0;
                    if (oMissionString.cSound != string.Empty)
                    {
                        AudioClip cClip1 = Resources.Load<AudioClip>("" + oMissionString.cSound);
                        if (cClip1 != null)
                        {
                            // The clip length is kept so the dialog can switch into timed mode
                            // below. A missing clip leaves tmpTime at 0, and the line then waits
                            // for the player.
                            tmpTime = cClip1.length;
                            AudioSource.PlayClipAtPoint(cClip1, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound);
                        }
                    }
                    // For an exit line without text, mission 11 sets the music volume to 0.65
                    // here. Such a line goes through the skip branch and never reaches the volume
                    // change further down.
                    if ((oMissionString.TypeSay == "Выход") && (oMissionString.Says == string.Empty))
                    {
                        if (oMission_c.mID == 11) {
                            GV.cGuiCtl.SetMusicVol(0.65f);
                        }
                    }
                    if ((oMissionString.Says != string.Empty) && (oMissionString.TypeSay != "Старт"))
                    {
                        cMySayDialog.SetActive(true);
                        MySayDialog mMySayDialog = cMySayDialog.GetComponent<MySayDialog>();
                        mMySayDialog.cAnswerObj.SetActive( false);
                        mMySayDialog.cDialogObj.SetActive(true);
                        mMySayDialog.cContinueObj.SetActive(true);
                        mMySayDialog.cLevelCharacterImage.gameObject.SetActive(false);
                        // This is the default layout for a line that waits for the continue
                        // button.
                        mMySayDialog.cDialogObj.transform.localPosition = new Vector2(-99, -377);
                        mMySayDialog.storyText.alignment = TextAnchor.UpperLeft;
                        // A voiced line gets centred text, no continue button, and a coroutine
                        // that advances when the sound ends. Says "-1" also hides the text box.
                        if (tmpTime > 0)
                        {
                            mMySayDialog.storyText.alignment = TextAnchor.UpperCenter;
                            mMySayDialog.cContinueObj.SetActive(false);
                            mMySayDialog.cDialogObj.SetActive(oMissionString.Says != "-1");
                            mMySayDialog.cDialogObj.transform.localPosition = new Vector2(-61, -23);
                            StartCoroutine(AfterSound(tmpTime, mMySayDialog, oMissionString.TypeSay));
                        }
                        if (oMissionString.BgName != string.Empty)
                        {
                            Sprite cFonSprite = Resources.Load<Sprite>("Fones/" + oMissionString.BgName);
                            if (cFonSprite != null)
                            {
                                mMySayDialog.cFonImage.sprite = cFonSprite;
                            }
                        }
                        if (oMissionString.ShakeBg != 0)
                        {
                            mMySayDialog.cFonImage.gameObject.GetComponent<MyShake>().Shake(oMissionString.ShakeBg, 10.0f);
                        }
                        if (oMissionString.ShakeCam != 0)
                        {
                            mMySayDialog.cScreenShake.Shake(oMissionString.ShakeCam, 10.0f);
                        }
                        // A choice line of type "ВопросОбманка" gives its answer buttons only
                        // text, with no target ids, unlike the "Вопрос" branch in StartDialogQuiz.
                        if (oMissionString.TypeSay == "ВопросОбманка")
                        {

                          mMySayDialog.cAnswerObj.SetActive( true);
                            mMySayDialog.cContinueObj.SetActive(false);
                            foreach (Button cButton in mMySayDialog.cAnswerBtns)
                            {
                                cButton.gameObject.SetActive(false);
                            }
                            // Answer rows are read from keys "mID.(CurrInt - 1).1", ".2" and
                            // onward until the first missing key. For step 3 of mission 5 with two
                            // rows, "5.3.1" and "5.3.2" fill two buttons and "5.3.3" ends the
                            // loop.
                            int cQuizBtnCount = 0;
                            mMySayDialog.SelectedBtnIdx = 0;
                            string cStr2 = oMission_c.mID + "." + (oMission_c.CurrInt - 1) + "." + (cQuizBtnCount + 1);
                            MissionString oAnswerString;
                            while (MissionLoader.GI.MissionStaff.TryGetValue(cStr2, out oAnswerString))
                            {
                                mMySayDialog.cAnswerBtns[cQuizBtnCount].gameObject.SetActive( true);
                                mMySayDialog.cAnswerBtns[cQuizBtnCount].gameObject.GetComponent<GuiBtn>().cBtnText.text = oAnswerString.Says;

                                cQuizBtnCount++;
                                cStr2 = oMission_c.mID + "." + (oMission_c.CurrInt - 1) + "." + (cQuizBtnCount + 1);
                            }

                        }
                        // An exit line with no needed objects left ends the mission before its
                        // text is shown. CurrInt jumps to EndInt, bOnlySays is set and bActive
                        // cleared, and the mentor controller is told to check the mission.
                        if ((oMissionString.TypeSay == "Выход") && (oMission_c.NeededObj.Count == 0))
                        {
                            if (oMission_c.mID == 11)
                            {
                                GV.cGuiCtl.SetMusicVol(0.65f);
                            }
                            oMission_c.CurrInt = oMission_c.EndInt;
                            oMission_c.bOnlySays = true;
                            oMission_c.bActive = false;
                            GV.cMentorCtl.CheckEndMission(oMission_c.mID);
                        }

                        mMySayDialog.Say(oMissionString, oMission_c);
                    } else {
                        // This is the skip branch for an empty or "Старт" line. An exit line still
                        // ends the mission here, then the recursive call moves on to the next
                        // step. After an exit, bActive is false, so that call shows nothing and
                        // falls through to the mentor list check.
                        if ((oMissionString.TypeSay == "Выход") && (oMission_c.NeededObj.Count == 0))
                        {
                            oMission_c.CurrInt = oMission_c.EndInt;
                            oMission_c.bOnlySays = true;
                            oMission_c.bActive = false;
                            GV.cMentorCtl.CheckEndMission(oMission_c.mID);
                        }
                        StartDialog(oMission_c);
                        return;
                    }
                    // A replay with bOnlySays resets once CurrInt has gone past EndInt. With
                    // EndInt 4, showing step 4 makes CurrInt 5, so the mission returns to
                    // StartInt, inactive and unfinished, and is saved. An exit line sets CurrInt
                    // to exactly EndInt, so it does not trigger this in the same call.
                    if (oMission_c.bOnlySays)
                    {
                        if (oMission_c.CurrInt > oMission_c.EndInt){
                            oMission_c.bActive = false;
                            oMission_c.CurrInt = oMission_c.StartInt;
                            oMission_c.bFinished = false;
                            oMission_c.bPrized = false;
                            GV.cMentorCtl.CheckEndMission(oMission_c.mID);
                            GV.cMissionsCtl.Save();
                        }
                    }
                    // Returning here keeps a shown line from also reopening the mentor list below.
                    return;
                }
            }
        }
        // This is reached when no line was shown: a missing key, an inactive mission, or CurrInt
        // at EndInt without bOnlySays. During a pause in the dungeon's first room, the current
        // mentor's mission list is reopened, chosen by its tag Warm1 to Warm4.
        if (GV.GameStatus == tStatus.pause)
        {
            if (GV.cDungeon.firstRoom == GV.cDungeon.CurrentRoom)
            {
                if (GV.cMentorCtl.goCurrentMentor.CompareTag("Warm1"))
                {
                    GV.cMentorCtl.ShowWormMentorMissions(true);
                }
                if (GV.cMentorCtl.goCurrentMentor.CompareTag("Warm2"))
                {
                    GV.cMentorCtl.ShowWorm2MentorMissions(true);
                }
                if (GV.cMentorCtl.goCurrentMentor.CompareTag("Warm3"))
                {
                    GV.cMentorCtl.ShowWorm3MentorMissions(true);
                }
                if (GV.cMentorCtl.goCurrentMentor.CompareTag("Warm4"))
                {
                    GV.cMentorCtl.ShowWorm4MentorMissions(true);
                }
            }
        }
    }



    /// <summary>
    /// This is the quiz version of StartDialog, working on cMyQuizDialog. A jump to another mission
    /// does nothing here, and there is no EndInt limit on showing lines. Once an answer has been
    /// recorded, later lines go to the answer text panel instead of through Say.
    /// </summary>
    public void StartDialogQuiz(Mission_c oMission_c)
    {
        this.cMyQuizDialog.SetActive(false);
        if (oMission_c.cGoTo_mID != 0)
        {
            if (oMission_c.cGoTo_mID == oMission_c.mID)
            {
                oMission_c.CurrInt = oMission_c.cGoTo_CurrInt;
                oMission_c.cGoTo_mID = 0;
            }
        }

        string cStr = oMission_c.mID + "." + oMission_c.CurrInt + ".0";
        MissionString oMissionString;
        if (MissionLoader.GI.MissionStaff.TryGetValue(cStr, out oMissionString))
        {
            if (oMission_c.bActive)
            {

                // CurrInt is advanced before display, as in StartDialog. The sound here never
                // moves the dialog forward.
                oMission_c.CurrInt++;
                if (oMissionString.cSound != string.Empty)
                {
                    AudioClip cClip1 = Resources.Load<AudioClip>("" + oMissionString.cSound);
                    if (cClip1 != null)
                    {
                        AudioSource.PlayClipAtPoint(cClip1, Camera.main.transform.position, GV.vSaveGlobal.VolumeSound);
                    }
                }

                if ((oMissionString.Says != string.Empty) && (oMissionString.TypeSay != "Старт"))
                {
                    cMyQuizDialog.SetActive(true);
                    MySayDialog mMySayDialog = cMyQuizDialog.GetComponent<MySayDialog>();
                    mMySayDialog.cAnswerObj.SetActive(false);
                    mMySayDialog.cAnswerTextObj.SetActive(false);
                    mMySayDialog.cContinueObj.SetActive(true);
                    mMySayDialog.cLevelCharacterImage.gameObject.SetActive(false);
                    if (oMissionString.BgName != string.Empty)
                    {
                        Sprite cFonSprite = Resources.Load<Sprite>("Fones/" + oMissionString.BgName);
                        if (cFonSprite != null)
                        {
                            mMySayDialog.cFonImage.sprite = cFonSprite;
                        }
                    }
                    if (oMissionString.ShakeBg != 0)
                    {
                        mMySayDialog.cFonImage.gameObject.GetComponent<MyShake>().Shake(oMissionString.ShakeBg, 10.0f);
                    }
                    if (oMissionString.ShakeCam != 0)
                    {
                        mMySayDialog.cScreenShake.Shake(oMissionString.ShakeCam, 10.0f);
                    }
                    
                    // For a "Вопрос" line, each answer row's IdNext must be two integers joined by
                    // a dot, which go to the button's mID and gID. "7.4" gives mID 7 and gID 4,
                    // and a part that is not a number makes int.Parse throw.
                    if (oMissionString.TypeSay == "Вопрос")
                    {

                        mMySayDialog.cAnswerObj.SetActive( true);
                        mMySayDialog.cContinueObj.SetActive(false);
                        foreach (Button cButton in mMySayDialog.cAnswerBtns)
                        {
                            cButton.gameObject.SetActive(false);
                        }
                        int cQuizBtnCount = 0;
                        mMySayDialog.SelectedBtnIdx = 0;
                        string cStr2 = oMission_c.mID + "." + (oMission_c.CurrInt - 1) + "." + (cQuizBtnCount + 1);
                        MissionString oAnswerString;
                        while (MissionLoader.GI.MissionStaff.TryGetValue(cStr2, out oAnswerString))
                        {
                            mMySayDialog.cAnswerBtns[cQuizBtnCount].gameObject.SetActive( true);
                            string[] nextIDs = oAnswerString.IdNext.Split('.');
                            mMySayDialog.cAnswerBtns[cQuizBtnCount].gameObject.GetComponent<GuiBtn>().mID = int.Parse(nextIDs[0]);
                            mMySayDialog.cAnswerBtns[cQuizBtnCount].gameObject.GetComponent<GuiBtn>().gID = int.Parse(nextIDs[1]);
                            mMySayDialog.cAnswerBtns[cQuizBtnCount].gameObject.GetComponent<GuiBtn>().cBtnText.text = oAnswerString.Says;

                            cQuizBtnCount++;
                            cStr2 = oMission_c.mID + "." + (oMission_c.CurrInt - 1) + "." + (cQuizBtnCount + 1);
                        }
                    }

                    // A non-empty PrizeObj records that the question was answered. "0=0" marks the
                    // answer wrong and any other value marks it right. Nothing here clears
                    // bAnswered, so it stays set for the mission's later lines.
                    if (oMissionString.PrizeObj != string.Empty)
                    {
                        oMission_c.bAnswered = true;
                        if (oMissionString.PrizeObj == "0=0")
                        {
                            oMission_c.bCorrectAnswer = false;
                        } else {
                            oMission_c.bCorrectAnswer = true;
                        }
                    }
                    // After an answer, the quiz dialog's SelectedBtn shows SomeImage if right or
                    // cBtnImage if wrong, and loses its SomeObj. The answer panel then opens with
                    // empty text, for exit or "Диалог" lines to fill.
                    if (oMission_c.bAnswered)
                    {
                        if (oMission_c.bCorrectAnswer)
                        {
                            if (cMyQuizDialog.GetComponent<MySayDialog>().SelectedBtn.GetComponent<GuiBtn>().SomeImage != null)
                            {
                                cMyQuizDialog.GetComponent<MySayDialog>().SelectedBtn.GetComponent<GuiBtn>().SomeImage.gameObject.SetActive(true);
                            }
                        } else {
                            if (cMyQuizDialog.GetComponent<MySayDialog>().SelectedBtn.GetComponent<GuiBtn>().cBtnImage != null)
                            {
                                cMyQuizDialog.GetComponent<MySayDialog>().SelectedBtn.GetComponent<GuiBtn>().cBtnImage.gameObject.SetActive(true);
                            }
                        }
                        mMySayDialog.cAnswerTextObj.GetComponentInChildren<UnityEngine.UI.Text>(true).text = string.Empty;
                        mMySayDialog.cAnswerTextObj.SetActive(true);
                        mMySayDialog.cAnswerObj.SetActive( true);
                        cMyQuizDialog.GetComponent<MySayDialog>().SelectedBtn.GetComponent<GuiBtn>().SomeObj.SetActive(false);
                    }

                    // Exit text goes to the answer panel and the mission ends. Because bOnlySays
                    // is now set and CurrInt equals EndInt, the check at the end resets the
                    // mission in this same call, so CheckEndMission runs twice.
                    if (oMissionString.TypeSay == "Выход")
                    {
                        mMySayDialog.cAnswerTextObj.GetComponentInChildren<UnityEngine.UI.Text>(true).text = oMissionString.Says;
                        oMission_c.CurrInt = oMission_c.EndInt;
                        oMission_c.bOnlySays = true;
                        oMission_c.bActive = false;
                        GV.cMentorCtl.CheckEndMission(oMission_c.mID);

                    }
                    // A "Диалог" line also writes to the answer panel, which is visible only once
                    // bAnswered is set.
                    if (oMissionString.TypeSay == "Диалог")
                    {
                        mMySayDialog.cAnswerTextObj.GetComponentInChildren<UnityEngine.UI.Text>(true).text = oMissionString.Says;
                    }
                    // Before an answer, lines play through Say as in StartDialog; after it, text
                    // appears only through the answer panel.
                    if (!oMission_c.bAnswered)
                    {
                        mMySayDialog.Say(oMissionString, oMission_c);
                    }

                } else {
                    // A line without text or of type "Старт" is skipped by moving straight on to
                    // the next step.
                    StartDialogQuiz(oMission_c);
                    return;
                }

                // Unlike StartDialog, this uses >=, so a replay ends as soon as CurrInt reaches
                // EndInt, including right after an exit line.
                if (oMission_c.bOnlySays) {
                    if (oMission_c.CurrInt >= oMission_c.EndInt) {
                        oMission_c.bActive =false;
                        oMission_c.CurrInt = oMission_c.StartInt;
                        oMission_c.bFinished = false;
                        oMission_c.bPrized = false;
                        GV.cMentorCtl.CheckEndMission(oMission_c.mID);
                        GV.cMissionsCtl.Save();
                    }
                }
            }
        }
    }

}
