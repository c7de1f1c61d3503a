/*
 * Builds the mission list UI from the global mission controller and tracks which mission row is
 * selected. FillMissionsBtn hides every row, then fills rows in order for the current world's
 * missions and those numbered 300000 to 309999. It counts the filled rows in tmpNumCount and
 * selects the first. SelectEquip moves the highlight and shows the take button only for rows whose
 * finished image is on, and scrolling wraps within tmpNumCount. OnTakeClick claims the selected
 * row's prize and rebuilds the whole list.
 */
using UnityEngine;

public class GuiMissionCtl : MonoBehaviour
{
    public GameObject[] aButtons;
    public UnityEngine.UI.Text cMissionName;
    public UnityEngine.UI.Text cMissionDesc;
    public UnityEngine.UI.Image cMissionImage;
    public GuiBtn[] MisBtns;
    /// <summary>
    /// Index into MisBtns of the highlighted row; SelectEquip reads it before overwriting it, so it
    /// has to stay a valid index.
    /// </summary>
    public int SelectedIdx;
    public GameObject TakeBtn;
    /// <summary>
    /// Number of rows filled by the last FillMissionsBtn; rows from this index onward stay hidden.
    /// </summary>
    public int tmpNumCount = 0;


    public void SelectEquip(int SelIdx)
    {
        // Clearing the old row first leaves a single highlighted row as the selection moves.
        MisBtns[SelectedIdx].SomeObj.SetActive(false);
        SelectedIdx = SelIdx;
        MisBtns[SelectedIdx].SomeObj.SetActive(true);
        // SomeImage is active only when the mission was finished (set in FillMissionsBtn), so the
        // take button appears only for finished missions.
        TakeBtn.SetActive(MisBtns[SelectedIdx].SomeImage.gameObject.activeSelf);

    }

    public void ScrollUp()
    {
        if (tmpNumCount == 0) { return; }
        int tmpIdx = SelectedIdx - 1;
        // Wraps from the first row to the last: with 4 rows and SelectedIdx 0, row 3 is selected.
        if (tmpIdx < 0)
        {
            SelectEquip(tmpNumCount - 1);
        }
        else
        {
            SelectEquip(tmpIdx);
        }
    }

    public void ScrollDown()
    {
        if (tmpNumCount == 0) { return; }
        int tmpIdx = SelectedIdx + 1;
        // Wraps past the last row back to the first: SelectedIdx 3 of 4 rows selects 0.
        if (tmpIdx >= tmpNumCount)
        {
            SelectEquip(0);
        }
        else
        {
            SelectEquip(tmpIdx);
        }

    }

    public void FillMissionsBtn()
    {
        foreach (GuiBtn cButton in MisBtns)
        {
            cButton.gameObject.SetActive(false);
        }
        tmpNumCount = 0;
        foreach (Mission_c cMission in GV.cMissionsCtl.aMission)
        {
            if (!cMission.bActive) { continue; }
            // Keeps missions whose mID lies in the current world's block of 100 starting at 20000;
            // with InWorld 2 that is 20200 to 20299. Missions outside that block survive only if
            // they are 11 or lie in 300000 to 309999.
            if ((cMission.mID < 20000 + GV.vSave.InWorld * 100) || (cMission.mID >= 20000 + (GV.vSave.InWorld + 1) * 100))
            {
                if ((cMission.mID != 11) && ((cMission.mID < 300000) || (cMission.mID >= 310000))) { continue; }
            }
            if (cMission.cMissionDesc == "-1") { continue; }
            // mID 11 passes the range test above but is still never listed.
            if (cMission.mID == 11) { continue; }
            MisBtns[tmpNumCount].gameObject.SetActive(true);
            MisBtns[tmpNumCount].cBtnText.text = cMission.cMissionName;
            MisBtns[tmpNumCount].SomeText.text = cMission.cMissionDesc;
            MisBtns[tmpNumCount].mID = cMission.mID;
            // gID records the row index so OnButtonsClick can select this row.
            MisBtns[tmpNumCount].gID = tmpNumCount;
            MisBtns[tmpNumCount].SomeImage.gameObject.SetActive(cMission.bFinished);
            MisBtns[tmpNumCount].cBtnImage.sprite = MissionLoader.GetSprite(cMission.cMissionSprite);
            GuiMissionPanel tmpGuiMissionPanel = MisBtns[tmpNumCount].GetComponent<GuiMissionPanel>();
            foreach (GuiBtn cButton in tmpGuiMissionPanel.PriBtns)
            {
                cButton.gameObject.SetActive(false);
            }
            int tmpIdx = 0;
            foreach (GidCtl_c cGidCtl_c in cMission.PrizeObj)
            {
                if (tmpIdx >= cMission.PrizeObj.Count)
                {
                    break;
                }
                tmpGuiMissionPanel.PriBtns[tmpIdx].gameObject.SetActive(true);
                tmpGuiMissionPanel.PriBtns[tmpIdx].cBtnText.text = string.Empty;
                tmpGuiMissionPanel.PriBtns[tmpIdx].cBtnImage.sprite = GV.cArtefactMngr.GetArtSprite(GV.cArtefactMngr.GetArtStrById(cGidCtl_c.gID));
                tmpGuiMissionPanel.PriBtns[tmpIdx].mID = cMission.mID;
                tmpIdx++;
            }
            foreach (GuiBtn cButton in tmpGuiMissionPanel.ReqBtns)
            {
                cButton.gameObject.SetActive(false);
            }
            tmpIdx = 0;
            foreach (GidCtl_c cGidCtl_c in cMission.NeededObj)
            {
                if (tmpIdx >= cMission.NeededObj.Count)
                {
                    break;
                }
                tmpGuiMissionPanel.ReqBtns[tmpIdx].gameObject.SetActive(true);
                // Shows progress as the current count over the needed count, e.g. "3/5".
                tmpGuiMissionPanel.ReqBtns[tmpIdx].cBtnText.text = string.Empty + cGidCtl_c.cCount + "/" + cGidCtl_c.cNeedCount;
                tmpGuiMissionPanel.ReqBtns[tmpIdx].cBtnImage.sprite = GV.cDoodlesMngr.GetDoodSprite(GV.cDoodlesMngr.GetDoodStrById(cGidCtl_c.gID), "face", tmpGuiMissionPanel.ReqBtns[tmpIdx].cBtnImage.sprite);
                tmpGuiMissionPanel.ReqBtns[tmpIdx].mID = cMission.mID;
                tmpIdx++;
            }
            tmpNumCount++;
        }
        // With no rows, nothing is selected and the take button is hidden.
        if (tmpNumCount != 0)
        {
            SelectEquip(0);
        }
        else
        {
            TakeBtn.SetActive(false);
        }
    }

    public void OnButtonsClick(GuiBtn cGuiBtn)
    {
        SelectEquip(cGuiBtn.gID);
    }



    public void OnTakeClick()
    {
        if (tmpNumCount == 0) { return; }
        if (!TakeBtn.activeSelf) { return; }
        GV.cMissionsCtl.GetPrize(MisBtns[SelectedIdx].mID);
        // Rebuilding after the claim refreshes the finished marks and selects row 0 again.
        FillMissionsBtn();
    }




}
