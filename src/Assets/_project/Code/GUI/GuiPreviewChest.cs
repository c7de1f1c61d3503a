/*
 * Shows the key price for opening a chest and opens it when the use button is pressed. Init stores
 * the chest and fills the counter text. The text is coloured as denied when the hero has no keys.
 * Once a chest is bound, Update polls the use button every frame. DoOpen spends one key, uses the
 * chest, recalculates the props panel and asks the current room to re-check its state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui превью артефактов
/// </summary>
public class GuiPreviewChest : MonoBehaviour
{
    public Text PreviewCntKey;                                     //Число занятых предметов

    /// <summary>
    /// Chest bound by Init. It stays null until then, which keeps Update from reacting to the use
    /// button.
    /// </summary>
    private ChestCtl tmpOb;

    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Инициализация новых данных превью
    /// </summary>    
    public void Init(ChestCtl cOb)
    {
        tmpOb = cOb;

        FillPreviewNew();
    }
    /// <summary>
    /// Заполнение превью новыми данными
    /// </summary>
    public void FillPreviewNew()
    {
        ClearPreview();

        if (PreviewCntKey)
        {
            // The price is fixed at one key, matching the single key that DoOpen removes.
            PreviewCntKey.text = "x1";
        }

        // The colour depends only on the key count: 0 gives the denied colour, and any other count
        // gives the access colour.
        if (PreviewCntKey && GV.MyHero.HeroProps.Key == 0)
        {
            PreviewCntKey.color = GV.colAccessDenied;
        }
        else if (PreviewCntKey)
        {
            PreviewCntKey.color = GV.colAccess;
        }
    }

    /// <summary>
    /// Полная очистка превью
    /// </summary>
    private void ClearPreview()
    {
        if (PreviewCntKey)
        {
            PreviewCntKey.text = "0";
        }
    }

    void Update()
    {

        if (tmpOb == null)
        {
            return;
        }


        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUse"))
        {
            DoOpen();
        }
    }

    public void DoOpen()
    {
        // A chest opens only if it is unused and the hero holds at least one key. For example, Key
        // 2 becomes 1 before DoUse runs.
        if (!tmpOb.Used && GV.MyHero.HeroProps.Key >= 1)
        {
            GV.MyHero.HeroProps.Key = GV.MyHero.HeroProps.Key - 1;


            tmpOb.DoUse();
            // The props panel is recalculated after the key is spent, so it reflects the new
            // count.
            GV.cGuiCtl.GuiProps.CalcProps(GV.MyHero);

            GV.cDungeon.CurrentRoom.cGameRoom.CheckState();
        }
    }

    #endregion
}
