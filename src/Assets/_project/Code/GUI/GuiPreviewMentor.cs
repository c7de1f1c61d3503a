/*
 * Shows the action prompt for a nearby mentor-like object and opens its window. Init stores the
 * object and its optional AudioCtl and picks the prompt text by tag. Pressing ButtonSpace calls
 * Do_, which records the object as the current mentor in GV.cMentorCtl and opens the screen that
 * matches the tag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gui превью артефактов
/// </summary>
public class GuiPreviewMentor : MonoBehaviour
{
    public Text tePreview;                                     //Число занятых предметов

    private GameObject currObj;
    public AudioCtl cAudioCtl;

    #region Системные функции  

    #endregion

    #region Функции

    /// <summary>
    /// Инициализация новых данных превью
    /// </summary>    
    public void Init(GameObject oObj)
    {
        currObj = oObj;
        cAudioCtl = oObj.GetComponent<AudioCtl>();
        FillPreviewNew();
    }
    /// <summary>
    /// Заполнение превью новыми данными
    /// </summary>
    public void FillPreviewNew()
    {
        ClearPreview();

        // The talk prompt is the default for any tag not tested below. TheMap, TheOwl and TheRobot
        // overwrite it, and every string goes through LangLoader.GI.CheckAndReplace.
        tePreview.text = LangLoader.GI.CheckAndReplace("Говорить");

        if (currObj.CompareTag("TheMap"))
        {
            tePreview.text = LangLoader.GI.CheckAndReplace("Осмотреть");
        }

        if (currObj.CompareTag("TheOwl"))
        {
            tePreview.text = LangLoader.GI.CheckAndReplace("Изучить");            
        }

        if (currObj.CompareTag("TheRobot"))
        {
            // The robot prompt follows the same GV.vSave.currSuitIdx that GuiRobotCtl toggles
            // between 0 and 1, so it matches the current suit state.
            if (GV.vSave.currSuitIdx == 0)
            {
                tePreview.text = LangLoader.GI.CheckAndReplace("АНУБИС РЗК");            
            }
            else
            {
                tePreview.text = LangLoader.GI.CheckAndReplace("Переодеться");            
            }
        }
    }

    /// <summary>
    /// Полная очистка превью
    /// </summary>
    private void ClearPreview()
    {
        tePreview.text = string.Empty;
    }

    void Update()
    {

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonSpace"))
        {

            Do_();
        }
    }

    public void Do_()
    {
        if (GV.GameStatus == tStatus.pause)
        {
            return;
        }

        // The sound and the goCurrentMentor assignment happen for any tag, including one that
        // opens no window.
        if (cAudioCtl!=null)
        {
            cAudioCtl.PlayDeath(0.2f);
        }

        GV.cMentorCtl.goCurrentMentor = currObj;

        if (currObj.CompareTag("TheOwl"))
        {
            GV.cMentorCtl.ShowTutorial(true);
            return;
        }

        if (currObj.CompareTag("TheMap"))
        {
            GV.cMentorCtl.ShowMap(true);
            return;
        }

        if (currObj.CompareTag("TheRobot"))
        {
            GV.cMentorCtl.ShowRobot(true);
            return;
        }

        // The worm tags do not return early, but an object has only one tag, so at most one of
        // these windows opens.
        if (currObj.CompareTag("Warm1"))
        {
            GV.cMentorCtl.ShowWormMentorMissions(true);
        }

        if (currObj.CompareTag("Warm2"))
        {
            GV.cMentorCtl.ShowWorm2MentorMissions(true);
        }
        if (currObj.CompareTag("Warm3"))
        {
            GV.cMentorCtl.ShowWorm3MentorMissions(true);
        }

        if (currObj.CompareTag("Warm4"))
        {
            GV.cMentorCtl.ShowWorm4MentorMissions(true);
        }


    }

    #endregion
}
