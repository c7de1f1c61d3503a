/*
 * Shows the obelisk prompt for one ObeliskCTL. Init stores the obelisk and fills the two texts
 * from the Normal mission whose ID the obelisk reports, and keeps that mission's cObeliskDesc in
 * LogMsg. Pressing ButtonUse, or calling btnClick directly, shows LogMsg as an info popup when it
 * is non-empty, then calls DoUse on the obelisk.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui превью артефактов
/// </summary>
public class GuiObeliskPreviewCtl : MonoBehaviour
{
    public Text PreviewName;                                     //Название превью
    public Text PreviewDesc;                                     //Описание превью
    private ObeliskCTL tmpOb;

    public string LogMsg;

    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Инициализация новых данных превью
    /// </summary>    
    public void Init(ObeliskCTL cOb)
    {
        tmpOb = cOb;

        FillPreviewNew();
    }
    /// <summary>
    /// Заполнение превью новыми данными
    /// </summary>
    public void FillPreviewNew()
    {
        // Only the two texts are cleared here. LogMsg is not, so when no mission matches it keeps
        // the value from the previous fill.
        ClearPreview();

        Mission_c tmpMis = GV.cMissionsCtl.GetMissionFromStaffByID(tmpOb.SayObeliskMissionID, eMisType.Normal);
        if (tmpMis != null)
        {
            if (PreviewName)
            {
                PreviewName.text = tmpMis.cObeliskOk;
            }

            if (PreviewDesc)
            {
                PreviewDesc.text = tmpMis.cObeliskAns;
            }

            LogMsg = tmpMis.cObeliskDesc;


        }
    }


    /// <summary>
    /// Полная очистка превью
    /// </summary>
    private void ClearPreview()
    {
        if (PreviewName)
        {
            PreviewName.text = string.Empty;
        }

        if (PreviewDesc)
        {
            PreviewDesc.text = string.Empty;
        }
    }

    public void btnClick()
    {

        if (LogMsg != string.Empty)
        {
            GV.cGuiCtl.DoInfo(LogMsg, GV.cPrefabCtl.ClearSprite, GV.cPrefabCtl.InfoBgSprites[5], GV.cPrefabCtl.InfoBgAudio[5], 6f, false, string.Empty);
        }


        tmpOb.DoUse();

    }

    void Update()
    {

        if (tmpOb == null)
        {
            return;
        }

        // The isUsed check stops repeated presses from using the same obelisk again through the
        // input path.
        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUse") && !tmpOb.isUsed)
        {
            btnClick();
        }
    }

    #endregion
}
