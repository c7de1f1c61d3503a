using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui превью ихиды
/// </summary>
public class GuiPreviewPickUp : MonoBehaviour
{
    public Text PreviewCntKey;                                     //Число занятых предметов

    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Инициализация новых данных превью
    /// </summary>    
    public void Init()
    {
        FillPreviewNew();
    }
    /// <summary>
    /// Заполнение превью новыми данными
    /// </summary>
    public void FillPreviewNew()
    {
        ClearPreview();
    }

    /// <summary>
    /// Полная очистка превью
    /// </summary>
    private void ClearPreview()
    {
    }

    void Update()
    {
    }

    public void DoOpen()
    {
    }

    #endregion
}
