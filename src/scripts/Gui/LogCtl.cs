/*
 * Keeps a growing list of log entries and mirrors the newest ones onto a fixed row of preview
 * slots. AddLog and AddLogGL both append an entry numbered by its list position, then redraw the
 * slots with their own renderer. Both renderers fill the slots from the last one backward with the
 * newest entries and hide slots beyond the entry count. Init registers the controller globally,
 * empties the list and hides all slots.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Log_c
{
    public int LogID;
    public eLogObjType LogObjType;
    public int LogObjID;
    public int CntObj;
    public int CntObj2;
    public string SpriteNameObj;
    public string strDescr;

    public Log_c(int cLogID, eLogObjType cLogObjType, int cLogObjID, string cSpriteNameObj, int cCntObj, int cCntObj2, string cstrDescr)
    {
        LogID = cLogID;
        LogObjType = cLogObjType;
        LogObjID = cLogObjID;
        SpriteNameObj = cSpriteNameObj;
        CntObj = cCntObj;
        CntObj2 = cCntObj2;
        strDescr = cstrDescr;
    }
}

public class LogCtl : MonoBehaviour {
    public List<Log_c> aLog_c;
    /// <summary>
    /// Preview slots; the last index holds the newest entry.
    /// </summary>
    public  GuiPreviewLogCtl[] aLogPreview;

    void Start() {
        // Start overwrites the global reference, while Init sets it only when it is still empty.
        GV.cLogCtl = this;
    }

    public void Init() {
        if (GV.cLogCtl == null) {
            GV.cLogCtl = this;
        }
        // Init discards all earlier entries, and the refresh then hides every slot.
        aLog_c = new List<Log_c>();
        RefreshLogPreview();
    }

    public void AddLog(eLogObjType cLogObjType, string cSpriteNameObj, int cCntObj = 1, int cLogObjID = 0, int cCntObj2 = 0, string cstrDescr = "") {
        // LogID is the 1-based position: the third entry added gets 3.
        aLog_c.Add(new Log_c(aLog_c.Count+1, cLogObjType, cLogObjID, cSpriteNameObj, cCntObj, cCntObj2, cstrDescr));
        RefreshLogPreview();
    }


    public void AddLogGL(eLogObjType cLogObjType, string cSpriteNameObj, int cCntObj = 1, int cLogObjID = 0, int cCntObj2 = 0, string cstrDescr = "") {
        aLog_c.Add(new Log_c(aLog_c.Count + 1, cLogObjType, cLogObjID, cSpriteNameObj, cCntObj, cCntObj2, cstrDescr));
        RefreshLogPreviewGL();
    }


    public void RefreshLogPreview() {
        int idx = aLog_c.Count - 1;
        for (int i = 0; i < aLogPreview.Length; i++) {
            // Slots fill backward: with 5 slots and 2 entries, slot 4 shows the newest entry, slot
            // 3 the one before it, and slots 0 to 2 are cleared and hidden.
            int tmpIdx = (aLogPreview.Length - i) - 1;
            if (i >= aLog_c.Count) {
                aLogPreview[tmpIdx].PreviewArtefactImage.sprite = GV.cPrefabCtl.ClearSprite;
                aLogPreview[tmpIdx].PreviewArtefactCnt.text = string.Empty;
                aLogPreview[tmpIdx].gameObject.SetActive(false);
            } else {
                aLogPreview[tmpIdx].gameObject.SetActive(true);
                // Artefacts and things look up their sprite by LogObjID; missions and all other
                // types use SpriteNameObj.
                if (aLog_c[idx].LogObjType == eLogObjType.Artefact || aLog_c[idx].LogObjType == eLogObjType.Thing)
                {
                    aLogPreview[tmpIdx].PreviewArtefactImage.sprite = GV.cArtefactMngr.GetArtSprite(GV.cArtefactMngr.GetArtStrById(aLog_c[idx].LogObjID));
                }else if (aLog_c[idx].LogObjType == eLogObjType.Mission)
                {
                    aLogPreview[tmpIdx].PreviewArtefactImage.sprite = MissionLoader.GetSprite(aLog_c[idx].SpriteNameObj);
                }else
                {
                    aLogPreview[tmpIdx].PreviewArtefactImage.sprite = GV.cPrefabCtl.GetSprite(aLog_c[idx].SpriteNameObj);
                }

                // Counts of 0 or 1 show no label; larger counts show as "x5".
                if ((aLog_c[idx].CntObj == 0) || (aLog_c[idx].CntObj == 1))
                {
                    aLogPreview[tmpIdx].PreviewArtefactCnt.text = string.Empty;
                }
                else
                {
                    aLogPreview[tmpIdx].PreviewArtefactCnt.text = "x" + aLog_c[idx].CntObj;
                }
                // Only these four types set the background colour; other types leave the slot's
                // previous colour.
                if (aLog_c[idx].LogObjType == eLogObjType.Artefact)
                {
                    aLogPreview[tmpIdx].PreviewBGImage.color = GV.colLogArtefact;
                }
                if (aLog_c[idx].LogObjType == eLogObjType.Thing)
                {
                    aLogPreview[tmpIdx].PreviewBGImage.color = GV.colLogThing;
                }
                if (aLog_c[idx].LogObjType == eLogObjType.Achive)
                {
                    aLogPreview[tmpIdx].PreviewBGImage.color = GV.colLogAchive;
                }
                if (aLog_c[idx].LogObjType == eLogObjType.Mission)
                {
                    aLogPreview[tmpIdx].PreviewBGImage.color = GV.colLogMission;
                }
                
                
            }
            // idx moves back alongside i, so it goes negative only in slots already handled by the
            // empty branch.
            idx--;
        }
    }

    public void RefreshLogPreviewGL() {
        int idx = aLog_c.Count - 1;
        for (int i = 0; i < aLogPreview.Length; i++) {
            int tmpIdx = (aLogPreview.Length - i) - 1;
            if (i >= aLog_c.Count) {
                aLogPreview[tmpIdx].PreviewArtefactImage.sprite = GV.cPrefabCtl.ClearSprite;
                aLogPreview[tmpIdx].PreviewArtefactCnt.text = string.Empty;
                aLogPreview[tmpIdx].gameObject.SetActive(false);
            } else {
                aLogPreview[tmpIdx].gameObject.SetActive(true);
                // Entries with LogObjID 0 still activate the slot but leave its earlier sprite and
                // texts in place.
                if (aLog_c[idx].LogObjID != 0)
                {
                    aLogPreview[tmpIdx].PreviewArtefactImage.sprite = GV.cPrefabCtl.GetSprite(aLog_c[idx].SpriteNameObj);
                    aLogPreview[tmpIdx].PreviewArtefactDesc.text = aLog_c[idx].strDescr;
                    aLogPreview[tmpIdx].PreviewArtefactCnt.text = aLog_c[idx].CntObj.ToString();
                    // Positive counts are drawn in the access colour, and zero or negative ones in
                    // the denied colour; the same rule applies to CntObj2 below.
                    if (aLog_c[idx].CntObj > 0)
                    {
                        aLogPreview[tmpIdx].PreviewArtefactCnt.color = GV.colAccess;
                    }
                    else
                    {
                        aLogPreview[tmpIdx].PreviewArtefactCnt.color = GV.colAccessDenied;
                    }
                    aLogPreview[tmpIdx].PreviewArtefactName.text = aLog_c[idx].CntObj2.ToString();
                    if (aLog_c[idx].CntObj2 > 0)
                    {
                        aLogPreview[tmpIdx].PreviewArtefactName.color = GV.colAccess;
                    }
                    else
                    {
                        aLogPreview[tmpIdx].PreviewArtefactName.color = GV.colAccessDenied;
                    }
                    // A zero CntObj blanks the text set above, after its colour has already been
                    // chosen.
                    if (aLog_c[idx].CntObj == 0)
                    {
                        aLogPreview[tmpIdx].PreviewArtefactCnt.text = string.Empty;
                    }
                }
            }
            idx--;
        }
    }
}
