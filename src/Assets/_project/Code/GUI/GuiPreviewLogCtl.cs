/*
 * Shows a compact log entry for an artefact with its name, short description, sprite and an "x"
 * count. Init stores the artefact data and calls FillPreviewNew, which clears every field before
 * refilling. The count comes from whichever resource field is nonzero; a later field overrides an
 * earlier one, and the HP gain is scaled by 50.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui превью артефактов
/// </summary>
public class GuiPreviewLogCtl : MonoBehaviour
{
    public Text PreviewArtefactName;                                     //Название превью
    public Text PreviewArtefactDesc;                                     //Описание превью
    public Text PreviewArtefactCnt;                                      //количество
    public Image PreviewArtefactImage;                                   //Изображение превью
    public Image PreviewBGImage;                                         //Задник
    /// <summary>
    /// Set by Init. FillPreviewNew reads it without a null check, so Init must receive an artefact.
    /// </summary>
    private ArtefactString tmpArtStr;

    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Инициализация новых данных превью
    /// </summary>
    public void Init(ArtefactString ArtStr)
    {
        tmpArtStr = ArtStr;

        FillPreviewNew();
    }


    /// <summary>
    /// Заполнение превью новыми данными
    /// </summary>
    public void FillPreviewNew()
    {
        // Clearing first resets any field whose reference is assigned before the new values are
        // written.
        ClearPreview();

        if (PreviewArtefactName)
        {
            PreviewArtefactName.text = tmpArtStr.ArtName;
        }

        if (PreviewArtefactDesc)
        {
            PreviewArtefactDesc.text = tmpArtStr.ArtShortDesc;
        }

        if (PreviewArtefactImage)
        {
            PreviewArtefactImage.sprite = GV.cArtefactMngr.GetArtSprite(tmpArtStr);
        }

        // Fields are checked in the order coin, key, MP, then HP_up times 50, and the last nonzero
        // one wins. For example, ArtAdd_coin 3 with ArtHP_up 2 shows "x100". If every field is
        // zero, the text is "x0".
        int tmpCnt = 0;
        if (tmpArtStr.ArtAdd_coin != 0)
        {
            tmpCnt = tmpArtStr.ArtAdd_coin;
        }

        if (tmpArtStr.ArtAdd_key != 0)
        {
            tmpCnt = tmpArtStr.ArtAdd_key;
        }

        if (tmpArtStr.ArtAdd_MP != 0)
        {
            tmpCnt = tmpArtStr.ArtAdd_MP;
        }

        if (tmpArtStr.ArtHP_up != 0)
        {
            tmpCnt = tmpArtStr.ArtHP_up*50;
        }

        if (PreviewArtefactCnt)
        {
            PreviewArtefactCnt.text = "x" + tmpCnt;
        }
    }

    /// <summary>
    /// Полная очистка превью
    /// </summary>
    private void ClearPreview()
    {
        if (PreviewArtefactName)
        {
            PreviewArtefactName.text = string.Empty;
        }

        if (PreviewArtefactImage)
        {
            // The image is reset to the GUI controller's EmptyImage.
            PreviewArtefactImage.sprite = GV.cGuiCtl.EmptyImage;
        }

        if (PreviewArtefactDesc)
        {
            PreviewArtefactDesc.text = string.Empty;
        }

        if (PreviewArtefactCnt)
        {
            PreviewArtefactCnt.text = string.Empty;
        }
    }

    #endregion
}
