/*
 * Drives the pause screen, which holds the missions menu. Init resets CurrentSkillID to 0 and
 * rebuilds the mission buttons. After that, Update polls the in-game input player every frame: Y
 * closes the pause, A takes the selected mission, up and down scroll, and the previous and next
 * menu buttons switch to the system screen or the inventory. The checks are independent ifs, so
 * several can act in the same frame.
 */
using Rewired;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuiPauseCtl : MonoBehaviour
{
    public GuiParamCtl PauseParams;
    public GuiParamCtl PreviewParams;
    public int CurrentSkillID;

    public GuiMissionCtl MissionsMenu;

    public Text JoyName;
    public Text JoySysName;
    public Text JoyUnityName;

    
    //Системные функции
    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnBtnAttachClick(GuiBtn cBtn)
    {
    }


    /// <summary>
    /// Показать меню
    /// </summary>
    public void Init()
    {
        CurrentSkillID = 0;
        MissionsMenu.FillMissionsBtn();

    }

    /// <summary>
    /// Скрыть меню
    /// </summary>
    public void Hide()
    {
    }
    /// <summary>
    /// Reads the Unity Vertical and Horizontal axes into GV every 0.09 seconds and scrolls only at
    /// full deflection, exactly 1 or -1; a partial tilt such as 0.7 does nothing.
    /// </summary>
    private IEnumerator CheckState()
    {
        while (true)
        {
            GV.VelocyMoveY = Input.GetAxis("Vertical");
            GV.VelocyMoveX = Input.GetAxis("Horizontal");

            if (GV.VelocyMoveY == 1f || GV.VelocyMoveX == 1f)
            {
                MissionsMenu.ScrollUp();
            }

            if (GV.VelocyMoveY == -1f || GV.VelocyMoveX == -1f)
            {
                MissionsMenu.ScrollDown();
            }


            yield return new WaitForSeconds(0.09f);
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonY"))
        {
            GV.cGuiCtl.ShowPause(false);
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonA"))
        {
            MissionsMenu.OnTakeClick();
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonUp"))
        {
            MissionsMenu.ScrollUp();
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonDown"))
        {
            MissionsMenu.ScrollDown();
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonPrevMenu"))
        {
            GV.cGuiCtl.ShowSystem(true);
        }

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonNextMenu"))
        {
            GV.cGuiCtl.ShowInv(true);
        }

    }
}
