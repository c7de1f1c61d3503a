/*
 * Shows how many keys a locked wall needs and opens it. Init stores the WallHolderCtl and fills
 * the text as "x" plus the wall's CntKey. The text is colored with GV.colAccessDenied when the
 * hero holds fewer keys and with GV.colAccess otherwise. Pressing ButtonUse calls DoOpen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui превью артефактов
/// </summary>
public class GuiPreviewDoorCtl : MonoBehaviour
{
    public Text PreviewCntKey;                                     //Число занятых предметов

    private WallHolderCtl tmpOb;

    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Инициализация новых данных превью
    /// </summary>    
    public void Init(WallHolderCtl cOb)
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
            PreviewCntKey.text = "x"+tmpOb.RoomWall.CntKey.ToString();
        }

        // PreviewCntKey is used here without the null check above, so it must be assigned.
        if (tmpOb.RoomWall.CntKey > GV.MyHero.HeroProps.Key)
        {
            PreviewCntKey.color = GV.colAccessDenied;
        }
        else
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
        // Example: a hero with 5 keys and a wall needing 3 ends with 2 keys and the wall at 0.
        // Setting CntKey to 0 makes later presses fail the first check, so keys are spent once;
        // the props GUI and the room state are then refreshed.
        if (tmpOb.RoomWall.CntKey > 0 && GV.MyHero.HeroProps.Key >= tmpOb.RoomWall.CntKey)
        {
            GV.MyHero.HeroProps.Key = GV.MyHero.HeroProps.Key - tmpOb.RoomWall.CntKey;


            tmpOb.RoomWall.CntKey = 0;
            GV.cGuiCtl.GuiProps.CalcProps(GV.MyHero);
            
            GV.cDungeon.CurrentRoom.cGameRoom.CheckState();

            if (tmpOb.RoomWall.cAudioCtl!=null)
            {
                tmpOb.RoomWall.cAudioCtl.PlayDeath(0.2f);
            }
        }
    }

    #endregion
}
