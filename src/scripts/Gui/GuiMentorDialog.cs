/*
 * Lists a mentor's missions in a twelve-row scrolling window of buttons, unfinished ones first and
 * finished ones after, and starts the chosen mission. FillMentorBtn builds the ordered list and
 * resets the view. NextBtn and PriorBtn move the selection with wrap-around and scroll the window,
 * RefreshBtn redraws the visible slice, and SelectBtn highlights one button and updates the
 * counter. Choosing a mission starts it, marks it and its mentor entry finished, saves both
 * controllers and closes the window; input is read only while the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiMentorDialog : MonoBehaviour {
    public GuiBtn[] MentBtns;
    public UnityEngine.UI.Text teCnt;

    /// <summary>
    /// This is the list passed to FillMentorBtn, kept as given, and OnButtonsClick sets bFinished
    /// on its entries. A missing or empty list turns off navigation and selection.
    /// </summary>
    private List<Mentor_c> aLastMentorMissions;

    /// <summary>
    /// SelectedIdx is the selected position in WorkList; SelectedGrdIdx is the WorkList index shown
    /// on the first button.
    /// </summary>
    private int SelectedIdx;
    private int SelectedGrdIdx;
    /// <summary>
    /// Holds the non-null mentor entries, unfinished before finished, each group in its original
    /// order.
    /// </summary>
    private List<Mentor_c> WorkList;
    public GuiBtn LastSelBtn;
    /// <summary>
    /// This is the alpha for unselected buttons, which are also scaled to 0.9.
    /// </summary>
    private float fAlphaUnselected =.5f;

    public void FillMentorBtn(List <Mentor_c> aMentorMissions) {
        WorkList = new List<Mentor_c>();
        aLastMentorMissions = aMentorMissions;
        for (int i = 0; i < aMentorMissions.Count; i++) {
            if (aMentorMissions[i] != null) {
                if (!aMentorMissions[i].bFinished)
                {
                    WorkList.Add(aMentorMissions[i]);
                }
            } 
        }
        for (int i = 0; i < aMentorMissions.Count; i++)
        {
            if (aMentorMissions[i] != null)
            {
                if (aMentorMissions[i].bFinished) {
                    WorkList.Add(aMentorMissions[i]);
                }
            }
        }
        SelectedGrdIdx = 0;
        SelectedIdx = 0;
        RefreshBtn();
        SelectBtn(SelectedIdx);
    }

    /// <summary>
    /// Starts the mission on the clicked button and marks it finished, both in the mission data and
    /// in every mentor entry with the same mID. The next FillMentorBtn therefore puts it in the
    /// gray finished group.
    /// </summary>
    public void OnButtonsClick(GuiBtn cGuiBtn) {
        if (aLastMentorMissions == null) { return; }
        if (aLastMentorMissions.Count == 0) { return; }

        GV.cMissionsCtl.StartMission(cGuiBtn.mID);
        Mission_c cMission = GV.cMissionsCtl.GetMissionByID(cGuiBtn.mID);
        cMission.bFinished = true;

        foreach (Mentor_c cMentor_c in aLastMentorMissions)
        {
            if (cMentor_c != null)
            {
                if (cMentor_c.mID == cGuiBtn.mID)
                {
                    cMentor_c.bFinished = true;
                }
            }
        }
        GV.cMentorCtl.Save();
        GV.cMissionsCtl.Save();

        gameObject.SetActive(false);
    }

    public void RefreshBtn() {
        foreach (GuiBtn cButton in MentBtns) {
            cButton.gameObject.SetActive(false);
        }
        int BtnIdx = 0;
        // Twelve rows are drawn from SelectedGrdIdx: button BtnIdx shows WorkList entry
        // SelectedGrdIdx + BtnIdx. Rows past the end of WorkList stay hidden.
        for (int i = SelectedGrdIdx; i < SelectedGrdIdx + 12; i++) {
            if (i < WorkList.Count)
            {
                GuiBtn cButton = MentBtns[BtnIdx];
                // A mission not found among the controller's missions is read from the staff data,
                // so its name can still be shown.
                Mission_c cMission = GV.cMissionsCtl.GetMissionByID(WorkList[i].mID);
                if (cMission == null)
                {
                    cMission = GV.cMissionsCtl.GetMissionFromStaffByID(WorkList[i].mID);
                }
                cButton.gameObject.SetActive(true);
                cButton.cBtnText.text = cMission.cMissionName;
                cButton.mID = cMission.mID;
                // iIdx stores the row, so SelectBtn can later be called with the button's
                // position.
                cButton.iIdx = BtnIdx;
                cButton.SomeObj.SetActive(!WorkList[i].bFinished);
                if (!WorkList[i].bFinished) {
                    cButton.cBtnText.color = Color.white;
                } else {
                    cButton.cBtnText.color = Color.gray;
                }
                if (cButton.cCanvasGroup != null)
                {
                    cButton.cCanvasGroup.alpha = fAlphaUnselected;
                    cButton.transform.localScale = Vector3.one * 0.9f;
                }
            }
            BtnIdx++;
        }
    }

    public void SelectBtn(int BtnIdx) {
        if (aLastMentorMissions == null) { return; }
        if (aLastMentorMissions.Count == 0) { return; }

        // BtnIdx is a row on screen. With SelectedGrdIdx 3 and row 2, the selection is entry 5 and
        // the counter reads "6/" followed by the list size.
        SelectedIdx = BtnIdx + SelectedGrdIdx;

        if ((LastSelBtn != null) && (LastSelBtn.cCanvasGroup != null))
        {
            LastSelBtn.cCanvasGroup.alpha = fAlphaUnselected;
            LastSelBtn.transform.localScale = Vector3.one * 0.9f;
        }
        LastSelBtn = MentBtns[SelectedIdx - SelectedGrdIdx];
        if (LastSelBtn.cCanvasGroup != null)
        {
            LastSelBtn.cCanvasGroup.alpha = 1.0f;
            LastSelBtn.transform.localScale = Vector3.one;
        }

        teCnt.text = (SelectedIdx + 1).ToString() + "/" + (WorkList.Count).ToString();
    }

    public void NextBtn() {
        if (aLastMentorMissions == null) { return; }
        if (aLastMentorMissions.Count == 0) { return; }

        SelectedIdx++;
        if (SelectedIdx >= WorkList.Count) {
            SelectedIdx = 0;
            SelectedGrdIdx = SelectedIdx;
        } else {
            // The window scrolls by one when the selection passes the last button. With 12 buttons
            // at offset 0, moving from entry 11 to 12 sets SelectedGrdIdx to 1, so entry 12 sits
            // on the last row.
            if ((SelectedIdx - SelectedGrdIdx) >= MentBtns.Length) {
                SelectedGrdIdx++;
            }
        }
        RefreshBtn();
        SelectBtn(MentBtns[SelectedIdx - SelectedGrdIdx].iIdx);
    }
    public void PriorBtn() {
        if (aLastMentorMissions == null) { return; }
        if (aLastMentorMissions.Count == 0) { return; }

        SelectedIdx--;
        // Wrapping from the top selects the last entry and places it on the bottom row. With 20
        // entries, SelectedGrdIdx becomes 8, showing entries 8 to 19.
        if (SelectedIdx < 0) {
            SelectedIdx = WorkList.Count - 1;
            SelectedGrdIdx = SelectedIdx - 11;
            if (SelectedGrdIdx < 0) { SelectedGrdIdx = 0; }
        } else {
            if ((SelectedIdx - SelectedGrdIdx) < 0) {
                SelectedGrdIdx = SelectedIdx;
            }
        }
        RefreshBtn();
        SelectBtn(MentBtns[SelectedIdx - SelectedGrdIdx].iIdx);
    }

    void Update() {
        if (GV.GameStatus != tStatus.pause) { return; }
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextName")) {
            NextBtn();
        }
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPriorName"))
        {
            PriorBtn();
        }
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonX"))
        {
            OnUse();
        }
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonSpace"))
        {
            // Space closes the list through ShowWormMentorMissions(false), whichever mentor opened
            // it.
            GV.cMentorCtl.ShowWormMentorMissions(false);
        }

    }

    /// <summary>
    /// Activates the highlighted button as if it had been clicked.
    /// </summary>
    public void OnUse()
    {
        if (LastSelBtn != null)
        {
            OnButtonsClick(LastSelBtn);
        }
    }

}
