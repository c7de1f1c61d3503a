/*
 * Manages the mentor worms' mission lists and the pause dialogs that show them. Five lists of
 * Mentor_c records are kept, one for each worm, and each record holds a mission ID and whether it
 * is finished. CheckConditions turns the current world, the retreat counts and the share of
 * collected artefacts into numeric windows, and adds every configured mission ID that falls inside
 * a window to the matching list; adding a record also starts that mission. CheckEndMission marks
 * records finished, saves all five lists to PlayerPrefs and refreshes the worm signs through Init.
 * The Show methods pause the game, fill or initialise a dialog and resume on close. MissionString
 * parses one semicolon-separated table row by its header names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Контроллер наставников-NPC
/// </summary>
public class MentorCtl : MonoBehaviour
{
    public GuiMentorDialog MentorDialog;
    public GuiTutorialCtl TutorialDialog;
    public GuiMapCtl MapDialog;
    public GuiRobotCtl RobotDialog;

    public Image cWarningWormImage; //миссии червячка Мэнотавра
    public Image cWarningGlobalWormImage; //глобальные миссии червячка Мистера Фикса
    public Image cWarningWorm2Image; //миссии дитер червячка дока Хауса
    public Image cWarningWorm3Image; //миссии дитера червячка Реверса
    /// <summary>
    /// Init maps these signs by index: 0 to aWormMission, 1 to aWorm2Mission, 2 to aWorm3Mission, 3
    /// to aGlobalWormMission and 4 to aWorm4Mission. A shorter array simply leaves the higher lists
    /// without a sign.
    /// </summary>
    public SpriteRenderer[] WarmsSign; //червячки

    /// <summary>
    /// CheckAddMission fills these lists, and CheckEndMission flips bFinished on their records.
    /// Save and Load keep each list under GV.SaveName plus its own suffix. Load assigns new list
    /// objects rather than refilling the old ones.
    /// </summary>
    public List<Mentor_c> aWormMission = new List<Mentor_c>(); //миссии червячка Мэнотавра
    public List<Mentor_c> aGlobalWormMission = new List<Mentor_c>(); //глобальные миссии червячка Мистера Фикса
    public List<Mentor_c> aWorm2Mission = new List<Mentor_c>(); //миссии дитер червячка дока Хауса
    public List<Mentor_c> aWorm3Mission = new List<Mentor_c>(); //миссии дитера червячка Реверса
    public List<Mentor_c> aWorm4Mission = new List<Mentor_c>(); //миссии дитера червячка Мальчиша Кибальчиша

    public GameObject goCurrentMentor;
    /// <summary>
    /// Holds the status that was in effect when a dialog opened. Within this class it is only
    /// written.
    /// </summary>
    public tStatus tmpStatus;


    /// <summary>
    /// Registers the controller in GV.cMentorCtl and hides every dialog and warning image that is
    /// assigned. The null checks let a scene leave any of them unset. Neither Load nor Init is
    /// called here.
    /// </summary>
    private void Start()
    {
        GV.cMentorCtl = this;
        if (MentorDialog != null)
        {
            MentorDialog.gameObject.SetActive(false);
        }

        if (cWarningWormImage != null)
        {
            cWarningWormImage.gameObject.SetActive(false);
        }
        if (cWarningGlobalWormImage != null)
        {
            cWarningGlobalWormImage.gameObject.SetActive(false);
        }
        if (cWarningWorm2Image != null)
        {
            cWarningWorm2Image.gameObject.SetActive(false);
        }
        if (cWarningWorm3Image != null)
        {
            cWarningWorm3Image.gameObject.SetActive(false);
        }
        if(TutorialDialog != null)
        {
            TutorialDialog.gameObject.SetActive(false);
        }
        if (MapDialog != null)
        {
            MapDialog.gameObject.SetActive(false);
        }
        if (RobotDialog != null)
        {
            RobotDialog.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Диалог с червяком Менотавра.
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowWormMentorMissions(bool cShow)
    {
        // The Show methods do nothing while the active scene is still loading.
        if (!SceneManager.GetActiveScene().isLoaded)
        {
            return;
        }
        // A repeated open of a dialog that is already visible returns early. Otherwise tmpStatus
        // would be overwritten with pause, because the status has already been switched to pause.
        if (cShow && MentorDialog.gameObject.activeSelf)
        {
            return;
        }
        // Outside init and prize status the dialog opens or closes. In those two statuses both
        // open and close requests are ignored.
        if (GV.GameStatus != tStatus.init && GV.GameStatus != tStatus.prize)
        {
            if (cShow)
            {
                // Opening shows the cursor, stores the current status, pauses the game and builds
                // the dialog buttons from this worm's list.
                GV.ShowCursor();
                tmpStatus = GV.GameStatus;
                GV.GameStatus = tStatus.pause;
                MentorDialog.FillMentorBtn(aWormMission);
            }
            else
            {
                // Closing always sets run, whatever tmpStatus holds.
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }

            // The signs are refreshed on both open and close, before the dialog's visibility
            // changes.
            Init();
            MentorDialog.gameObject.SetActive(cShow);
        }
    }

    /// <summary>
    /// Обучение
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowTutorial(bool cShow)
    {
        if (!SceneManager.GetActiveScene().isLoaded)
        {
            return;
        }
        if (cShow && TutorialDialog.gameObject.activeSelf)
        {
            return;
        }
        if (GV.GameStatus != tStatus.init && GV.GameStatus != tStatus.prize)
        {
            if (cShow)
            {
                GV.ShowCursor();
                tmpStatus = GV.GameStatus;
                GV.GameStatus = tStatus.pause;
                // The tutorial dialog is initialised before it is activated. Closing does not call
                // Init on it.
                TutorialDialog.Init();
            }
            else
            {
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }
            TutorialDialog.gameObject.SetActive(cShow);
        }
    }

    /// <summary>
    /// Карта
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowMap(bool cShow)
    {
		if (!SceneManager.GetActiveScene().isLoaded)
		{
			return;
		}
        if (cShow && MapDialog.gameObject.activeSelf)
        {
            return;
        }
        if (GV.GameStatus != tStatus.init && GV.GameStatus != tStatus.prize)
        {
            if (cShow)
            {
                GV.ShowCursor();
                tmpStatus = GV.GameStatus;
                GV.GameStatus = tStatus.pause;
                // Same open and close pattern as the tutorial, applied to the map dialog.
                MapDialog.Init();
            }
            else
            {
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }
            MapDialog.gameObject.SetActive(cShow);
        }
    }

    /// <summary>
    /// Робоводство по паразиту
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowRobot(bool cShow)
    {
        if (!SceneManager.GetActiveScene().isLoaded)
        {
            return;
        }
        if (cShow && RobotDialog.gameObject.activeSelf)
        {
            return;
        }
        if (GV.GameStatus != tStatus.init && GV.GameStatus != tStatus.prize)
        {
            // Unlike the other dialogs, the robot dialog's visibility is set before the status and
            // cursor change.
            RobotDialog.gameObject.SetActive(cShow);
            if (cShow)
            {
                GV.ShowCursor();
                tmpStatus = GV.GameStatus;
                GV.GameStatus = tStatus.pause;
                RobotDialog.Init();
                // Looks for an ObeliskCTL under the current room's objects. GV.cDungeon, its
                // CurrentRoom and the room objects must exist at this point.
                ObeliskCTL c = GV.cDungeon.CurrentRoom.cGameRoom.RoomObjs.gameObject.GetComponentInChildren<ObeliskCTL>();
                if (c != null)
                {
                    // With suit index 1, obelisk worms 4 and 5 are hidden. With any other suit
                    // only worm 5 is shown and worm 4 is left as it was. goWorms therefore needs
                    // at least six entries.
                    if (GV.vSave.currSuitIdx == 1)
                    {
                        c.goWorms[4].SetActive(false);
                        c.goWorms[5].SetActive(false);
                    }
                    else
                    {
                        c.goWorms[5].SetActive(true);
                    }
                }
            }
            else
            {
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }
        }
    }

    /// <summary>
    /// Диалог с червяком Мистера Фикса.
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowGlobalWormMentorMissions(bool cShow)
    {
        if (!SceneManager.GetActiveScene().isLoaded)
        {
            return;
        }
        if (cShow && MentorDialog.gameObject.activeSelf)
        {
            return;
        }
        // This dialog has no status check and does not pause the game or touch the cursor. It only
        // toggles the mentor dialog and fills it with the global list.
        MentorDialog.gameObject.SetActive(cShow);
        if (cShow)
        {
            MentorDialog.FillMentorBtn(aGlobalWormMission);
        }
        Init();
    }

    /// <summary>
    /// Миссии червячка дока Хауса
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowWorm2MentorMissions(bool cShow)
    {
        if (!SceneManager.GetActiveScene().isLoaded)
        {
            return;
        }
        if (cShow && MentorDialog.gameObject.activeSelf)
        {
            return;
        }
        if (GV.GameStatus != tStatus.init && GV.GameStatus != tStatus.prize)
        {
            if (cShow)
            {
                GV.ShowCursor();
                tmpStatus = GV.GameStatus;
                GV.GameStatus = tStatus.pause;
                // Same flow as ShowWormMentorMissions, but the buttons come from aWorm2Mission.
                MentorDialog.FillMentorBtn(aWorm2Mission);
            }
            else
            {
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }
            Init();
            MentorDialog.gameObject.SetActive(cShow);
        }
    }

    /// <summary>
    /// Миссии червячка boss_worm_3 дитера червячка Реверса. 
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowWorm3MentorMissions(bool cShow)
    {
        if (!SceneManager.GetActiveScene().isLoaded)
        {
            return;
        }
        if (cShow && MentorDialog.gameObject.activeSelf)
        {
            return;
        }
        if (GV.GameStatus != tStatus.init && GV.GameStatus != tStatus.prize)
        {
            if (cShow)
            {
                GV.ShowCursor();
                tmpStatus = GV.GameStatus;
                GV.GameStatus = tStatus.pause;
                // Same flow, with the buttons taken from aWorm3Mission.
                MentorDialog.FillMentorBtn(aWorm3Mission);
            }
            else
            {
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }

            Init();
            MentorDialog.gameObject.SetActive(cShow);
        }
    }

    /// <summary>
    /// Миссии червячка boss_worm_4 дитера червячка Мальчиша Кибальчиша
    /// </summary>
    /// <param name="cShow"></param>
    public void ShowWorm4MentorMissions(bool cShow)
    {
        if (!SceneManager.GetActiveScene().isLoaded)
        {
            return;
        }
        if (cShow && MentorDialog.gameObject.activeSelf)
        {
            return;
        }
        if (GV.GameStatus != tStatus.init && GV.GameStatus != tStatus.prize)
        {
            if (cShow)
            {
                GV.ShowCursor();
                tmpStatus = GV.GameStatus;
                GV.GameStatus = tStatus.pause;
                // Same flow, with the buttons taken from aWorm4Mission.
                MentorDialog.FillMentorBtn(aWorm4Mission);
            }
            else
            {
                GV.GameStatus = tStatus.run;
                GV.HideCursor();
            }

            Init();
            MentorDialog.gameObject.SetActive(cShow);
        }
    }





/// <summary>
/// Обновление значков червячков с незавершёнными миссиями
/// </summary>
public void Init()
    {
        // Each block first hides its sign and then shows it again on the first record with
        // bFinished false. An empty list therefore leaves the sign hidden. In SI game type every
        // block is skipped and the signs keep their previous state.
        if (WarmsSign.Length > 0  && GV.cGT != eGT.SI)//worm
        {
            if (WarmsSign[0] != null)
            {
                WarmsSign[0].gameObject.SetActive(false);
                foreach (Mentor_c MEW in aWormMission)
                {
                    if (!MEW.bFinished)
                    {
                        WarmsSign[0].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        if (WarmsSign.Length > 1 && GV.cGT != eGT.SI)//worm_2
        {
            if (WarmsSign[1] != null)
            {
                WarmsSign[1].gameObject.SetActive(false);
                foreach (Mentor_c MEW in aWorm2Mission)
                {
                    if (!MEW.bFinished)
                    {
                        WarmsSign[1].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
        if (WarmsSign.Length > 2 && GV.cGT != eGT.SI)//worm_3
        {
            if (WarmsSign[2] != null)
            {
                WarmsSign[2].gameObject.SetActive(false);
                foreach (Mentor_c MEW in aWorm3Mission)
                {
                    if (!MEW.bFinished)
                    {
                        WarmsSign[2].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
        // This block needs at least five signs. A four-element array still gets the global sign at
        // index 3 below, but gets no worm 4 sign.
        if (WarmsSign.Length > 4 && GV.cGT != eGT.SI)//worm_4
        {
            if (WarmsSign[4] != null)
            {
                WarmsSign[4].gameObject.SetActive(false);
                foreach (Mentor_c MEW in aWorm4Mission)
                {
                    if (!MEW.bFinished)
                    {
                        WarmsSign[4].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        if (WarmsSign.Length > 3 && GV.cGT != eGT.SI)//global worm
        {
            if (WarmsSign[3] != null)
            {
                WarmsSign[3].gameObject.SetActive(false);
                foreach (Mentor_c MEW in aGlobalWormMission)
                {
                    if (!MEW.bFinished)
                    {
                        WarmsSign[3].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Добавление миссии
    /// </summary>
    /// <param name="mID"></param>
    /// <param name="aMentorMissions"></param>
    private void CheckAddMission(int mID, List<Mentor_c> aMentorMissions, bool bOnlySays = true)
    {
        // An ID that is already in the list is ignored, so repeated CheckConditions passes neither
        // duplicate records nor restart the mission.
        foreach (Mentor_c l in aMentorMissions)
        {
            if (l.mID == mID)
            {
                return;
            }
        }
        // The mission is started before its existence is checked. When GetMissionByID then returns
        // null, no record is added, so a later pass will call StartMission for that ID again.
        GV.cMissionsCtl.StartMission(mID, false, false, eMisType.Normal);
        Mission_c m = GV.cMissionsCtl.GetMissionByID(mID, false);
        if (m == null)
        {
            return;
        }
        Mentor_c MEW = new Mentor_c();
        MEW.mID = mID;
        MEW.bFinished = false;
        // bOnlySays defaults to true. All five add wrappers below rely on that default.
        MEW.bOnlySays = bOnlySays;
        aMentorMissions.Add(MEW);
    }

    /// <summary>
    /// Добавление миссии
    /// </summary>
    /// <param name="mID"></param>
    public void aWormAdd(int mID)
    {
        // Adds to the Menotavr worm's list through the shared duplicate check.
        CheckAddMission(mID, aWormMission);
    }

    /// <summary>
    /// Добавление миссии
    /// </summary>
    /// <param name="mID"></param>
    public void aGlobalWormAdd(int mID)
    {
        CheckAddMission(mID, aGlobalWormMission);
    }

    /// <summary>
    /// Добавление миссии
    /// </summary>
    /// <param name="mID"></param>
    public void aWorm2Add(int mID)
    {
        CheckAddMission(mID, aWorm2Mission);
    }

    /// <summary>
    /// Добавление миссии
    /// </summary>
    /// <param name="mID"></param>
    public void aWorm3Add(int mID)
    {
        CheckAddMission(mID, aWorm3Mission);
    }

    /// <summary>
    /// Добавление миссии
    /// </summary>
    /// <param name="mID"></param>
    public void aWorm4Add(int mID)
    {
        CheckAddMission(mID, aWorm4Mission);
    }



    /// <summary>
    /// Завершение миссии !
    /// </summary>
    /// <param name="mID"></param>
    public void CheckEndMission(int mID)
    {
        // An ID is looked up in all five lists, and every matching record in any of them is marked
        // finished.
        foreach (Mentor_c w in aWormMission)
        {
            if (w.mID == mID)
            {
                w.bFinished = true;
            }
        }
        foreach (Mentor_c w in aGlobalWormMission)
        {
            if (w.mID == mID)
            {
                // A match in the global list adds 1 to the narrative achievement counter for the
                // current world and weapon, then saves achievements. bFinished is not checked
                // first.
                AchiveLoader.SetCntValue((eLocType)(GV.vSave.InWorld), GV.MyHeroWeapon.WeaponType, eSkill.None, 0, eAchCntType.NarrativeCnt, 1, false);
                AchiveLoader.Save();
                w.bFinished = true;
            }
        }
        foreach (Mentor_c w in aWorm2Mission)
        {
            if (w.mID == mID)
            {
                w.bFinished = true;
            }
        }
        foreach (Mentor_c w in aWorm3Mission)
        {
            if (w.mID == mID)
            {
                w.bFinished = true;
            }
        }
        foreach (Mentor_c w in aWorm4Mission)
        {
            if (w.mID == mID)
            {
                w.bFinished = true;
            }
        }
        // Saving before Init keeps the stored lists and the signs in step after a mission ends.
        Save();
        Init();
    }


    /// <summary>
    /// Основноной контроллер. Проверяем все
    /// </summary>
    public void CheckConditions()
    {
        // Sums RereatsNum over missions whose ID lies in the current world's hundred-wide band.
        // For world 2 that band is 20200 to 20299. In SI game type the sum stays 0.
        int cRetreat = 0;
        foreach (Mission_c MIS in GV.cMissionsCtl.aMission)
        {
            if (MIS.mID >= 20000 + GV.vSave.InWorld * 100 && MIS.mID < 20000 + (GV.vSave.InWorld + 1) * 100 && GV.cGT != eGT.SI)
            {
                cRetreat += MIS.RereatsNum;
            }
        }

        // The worm 1 window runs from 20000 plus 1000 per world up to that value plus the retreat
        // sum. For example, world 2 with 3 retreats gives 22000 to 22003, so a configured 22002 is
        // added and 22005 is not.
        int cValue = 20000 + 1000 * GV.vSave.InWorld + cRetreat;
        for (int i = 0; i < MissionLoader.GI.Mentor1MissionStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor1MissionStaff[i] <= cValue && MissionLoader.GI.Mentor1MissionStaff[i] >= (20000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWormAdd(MissionLoader.GI.Mentor1MissionStaff[i]);
            }
        }
        // Worm 2 uses base 30000, worm 3 uses 50000 and worm 4 uses 70000. All three share the
        // same retreat sum and the same SI exclusion.
        cValue = 30000 + 1000 * GV.vSave.InWorld + cRetreat;
        for (int i = 0; i < MissionLoader.GI.Mentor2MissionStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor2MissionStaff[i] <= cValue && MissionLoader.GI.Mentor2MissionStaff[i] >= (30000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWorm2Add(MissionLoader.GI.Mentor2MissionStaff[i]);
            }
        }
        cValue = 50000 + 1000 * GV.vSave.InWorld + cRetreat;
        for (int i = 0; i < MissionLoader.GI.Mentor3MissionStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor3MissionStaff[i] <= cValue && MissionLoader.GI.Mentor3MissionStaff[i] >= (50000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWorm3Add(MissionLoader.GI.Mentor3MissionStaff[i]);
            }
        }
        cValue = 70000 + 1000 * GV.vSave.InWorld + cRetreat;
        for (int i = 0; i < MissionLoader.GI.Mentor4MissionStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor4MissionStaff[i] <= cValue && MissionLoader.GI.Mentor4MissionStaff[i] >= (70000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWorm4Add(MissionLoader.GI.Mentor4MissionStaff[i]);
            }
        }
        
        //ищем процент собртаных артефактов
        int cCollectedToWorld = 0, cCollectedToAll = 0;
        // Any non-zero entry counts as collected. The outer index is compared as w + 1 to InWorld,
        // so entry 0 belongs to world 1.
        for (int w = 0; w < GV.vSave.aCollectedArtefacts.Length; w++)
        {
            for (int d = 0; d < GV.vSave.aCollectedArtefacts[w].Length; d++)
            {
                if (GV.vSave.aCollectedArtefacts[w][d] != 0)
                {
                    cCollectedToAll++;
                    if (w + 1 == GV.vSave.InWorld)
                    {
                        cCollectedToWorld++;
                    }
                }
            }
        }
        int cCollectPercentToAll = 0;
        if (GV.CountAllArtefact != 0)
        {
            // Integer division rounds down, so 7 of 30 gives 23 percent. A total of 0 keeps the
            // percentage at 0 instead of dividing by zero.
            cCollectPercentToAll = cCollectedToAll * 100 / GV.CountAllArtefact;
        }
        int cCollectPercentToWorld = 0;
        // InWorld must be at least 1, or the index becomes -1.
        if (GV.aCountArtefacts[GV.vSave.InWorld - 1] != 0)
        {
            cCollectPercentToWorld = cCollectedToWorld * 100 / GV.aCountArtefacts[GV.vSave.InWorld - 1];
        }

        // The global window runs from 1000 up to 1000 plus the overall percentage; 23 percent
        // gives 1000 to 1023. This loop has no SI check, unlike the others.
        cValue = 1000 + cCollectPercentToAll;
        for (int i = 0; i < MissionLoader.GI.MentorGlobalArtStaff.Count; i++)
        {
            if (MissionLoader.GI.MentorGlobalArtStaff[i] <= cValue && MissionLoader.GI.MentorGlobalArtStaff[i] >= 1000 )
            {
                aGlobalWormAdd(MissionLoader.GI.MentorGlobalArtStaff[i]);
            }
        }
        
        // The per-world artefact windows use bases 10000, 40000, 60000 and 80000, each plus 1000
        // per world. The upper end adds the world percentage, so world 2 at 50 percent gives 12000
        // to 12050 for worm 1.
        cValue = 10000 + 1000 * GV.vSave.InWorld + cCollectPercentToWorld;
        for (int i = 0; i < MissionLoader.GI.Mentor1ArtStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor1ArtStaff[i] <= cValue && MissionLoader.GI.Mentor1ArtStaff[i] >= (10000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWormAdd(MissionLoader.GI.Mentor1ArtStaff[i]);
            }
        }
        cValue = 40000 + 1000 * GV.vSave.InWorld + cCollectPercentToWorld;
        for (int i = 0; i < MissionLoader.GI.Mentor2ArtStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor2ArtStaff[i] <= cValue && MissionLoader.GI.Mentor2ArtStaff[i] >= (40000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWorm2Add(MissionLoader.GI.Mentor2ArtStaff[i]);
            }
        }
        cValue = 60000 + 1000 * GV.vSave.InWorld + cCollectPercentToWorld;
        for (int i = 0; i < MissionLoader.GI.Mentor3ArtStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor3ArtStaff[i] <= cValue && MissionLoader.GI.Mentor3ArtStaff[i] >= (60000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWorm3Add(MissionLoader.GI.Mentor3ArtStaff[i]);
            }
        }
        cValue = 80000 + 1000 * GV.vSave.InWorld + cCollectPercentToWorld;
        for (int i = 0; i < MissionLoader.GI.Mentor4ArtStaff.Count; i++)
        {
            if (MissionLoader.GI.Mentor4ArtStaff[i] <= cValue && MissionLoader.GI.Mentor4ArtStaff[i] >= (80000 + 1000 * GV.vSave.InWorld) && GV.cGT != eGT.SI)
            {
                aWorm4Add(MissionLoader.GI.Mentor4ArtStaff[i]);
            }
        }


        // When every counted artefact is collected, mission 2 goes to worm 3's list. With a total
        // of 0 and nothing collected the counts are also equal, so it is added then too. Records
        // added in this method are stored only when Save next runs.
        if (cCollectedToAll == GV.CountAllArtefact && GV.cGT != eGT.SI)
        {
            aWorm3Add(2);
        }
    }


    /// <summary>
    /// Сохранение *
    /// </summary>
    public void Save()
    {
        // Each list is serialized with BinaryFormatter into a fresh MemoryStream, Base64-encoded
        // and stored under its own key. PlayerPrefs.Save is called after every key.
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, aWormMission);
        PlayerPrefs.SetString(GV.SaveName + "MEW", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();
        ms = new MemoryStream();
        bf.Serialize(ms, aGlobalWormMission);
        PlayerPrefs.SetString(GV.SaveName + "MEWG", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();
        ms = new MemoryStream();
        bf.Serialize(ms, aWorm2Mission);
        PlayerPrefs.SetString(GV.SaveName + "MEW2", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();
        ms = new MemoryStream();
        bf.Serialize(ms, aWorm3Mission);
        PlayerPrefs.SetString(GV.SaveName + "MEW3", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();
        ms = new MemoryStream();
        bf.Serialize(ms, aWorm4Mission);
        PlayerPrefs.SetString(GV.SaveName + "MEW4", Convert.ToBase64String(ms.GetBuffer()));
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Загрузка *
    /// </summary>
    public void Load()
    {
        // A missing or empty key yields a new empty list for that worm. Init is not called here,
        // so the signs update only on the next Init.
        string svdGame = PlayerPrefs.GetString(GV.SaveName + "MEW");
        if (!string.IsNullOrEmpty(svdGame))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(svdGame));
            aWormMission = (List<Mentor_c>)bf.Deserialize(ms);
        }
        else
        {
            aWormMission = new List<Mentor_c>();
        }

        svdGame = PlayerPrefs.GetString(GV.SaveName + "MEWG");
        if (!string.IsNullOrEmpty(svdGame))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(svdGame));
            aGlobalWormMission = (List<Mentor_c>)bf.Deserialize(ms);
        }
        else
        {
            aGlobalWormMission = new List<Mentor_c>();
        }
        svdGame = PlayerPrefs.GetString(GV.SaveName + "MEW2");
        if (!string.IsNullOrEmpty(svdGame))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(svdGame));
            aWorm2Mission = (List<Mentor_c>)bf.Deserialize(ms);
        }
        else
        {
            aWorm2Mission = new List<Mentor_c>();
        }
        svdGame = PlayerPrefs.GetString(GV.SaveName + "MEW3");
        if (!string.IsNullOrEmpty(svdGame))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(svdGame));
            aWorm3Mission = (List<Mentor_c>)bf.Deserialize(ms);
        }
        else
        {
            aWorm3Mission = new List<Mentor_c>();
        }
        svdGame = PlayerPrefs.GetString(GV.SaveName + "MEW4");
        if (!string.IsNullOrEmpty(svdGame))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(svdGame));
            aWorm4Mission = (List<Mentor_c>)bf.Deserialize(ms);
        }
        else
        {
            aWorm4Mission = new List<Mentor_c>();
        }
    }
}

/// <summary>
/// One dialogue row of a mission. It is keyed by mission, step and answer IDs, and its columns are
/// matched to fields by header text.
/// </summary>
public class MissionString
{
    public string Key;
    public int mID; //ID миссии в таре
    public int SubID; //ID шага миссии в таре
    public int AnswerID; //ID ответа в таре
    public string IdContinue; //ID продолжения выбора ответа
    public string TypeSay; //Тип Мэна/НПЦ
    public string NPC; //Имя НПЦ(ЕСЛИ НЕ ПУСТО Мэн не видно!)
    public string AnimName; //Название анимации
    public string BgName; //Название фона
    public int ShakeCam; //Встряхнуть камеру
    public int ShakeBg; //Встряхнуть фон
    public string cSound; // Звук
    public int FadeIn; //Плавное затемнение
    public string IdNext; //ID продолжения
    public int IdInit; //ID инициализации
    public string NeededObj;//НЕОБХОДИМЫЙ ID МИССИИ
    public string PrizeObj; //ID ПРИЗОВ МИССИИ
    public string Says; //СЛОВА
    public string Replayable; //Многоразовая
    /// <summary>
    /// cCols holds the header names in row order. The loop runs over the row's fields, so cCols
    /// needs at least that many entries.
    /// </summary>
    public MissionString(string cLine, string[] cCols)
    {
        string[] arrStr = cLine.Split(';');
        for (int c = 0; c < arrStr.Length; c++)
        {
            if (cCols[c] == "ID миссии")
            {
                // The three ID columns use int.Parse and throw on text that is not a number. The
                // TryParse columns below leave 0 instead.
                mID = int.Parse(arrStr[c]);
            }
            if (cCols[c] == "ID шага миссии")
            {
                SubID = int.Parse(arrStr[c]);
            }
            if (cCols[c] == "ID ответа")
            {
                AnswerID = int.Parse(arrStr[c]);
            }
            // Any header containing "Тип " fills TypeSay. If several headers match, the last one
            // wins.
            if (cCols[c].IndexOf("Тип ") >= 0)
            {
                TypeSay = arrStr[c];
            }
            if (cCols[c] == "Имя НПЦ")
            {
                NPC = arrStr[c];
            }
            if (cCols[c] == "Название анимации")
            {
                AnimName = arrStr[c];
            }
            if (cCols[c] == "Название заднего фона")
            {
                BgName = arrStr[c];
            }
            if (cCols[c] == "Встряхнуть камеру,сек")
            {
                int.TryParse(arrStr[c], out ShakeCam);
            }
            if (cCols[c] == "Встряхнуть фон, сек")
            {
                int.TryParse(arrStr[c], out ShakeBg);
            }
            if (cCols[c] == "Звук")
            {
                cSound = arrStr[c];
            }
            if (cCols[c] == "Плавное затемнение, сек")
            {
                int.TryParse(arrStr[c], out FadeIn);
            }
            if (cCols[c] == "ID продолжения")
            {
                IdNext = arrStr[c];
            }
            if (cCols[c] == "ID инициализации")
            {
                int.TryParse(arrStr[c], out IdInit);
            }
            if(cCols[c] == "ID необходимого")
            {
                NeededObj = arrStr[c];
            }
            if(cCols[c] == "ID призов")
            {
                PrizeObj = arrStr[c];
            }
            if(cCols[c] == "Многоразовая")
            {
                Replayable = arrStr[c];
            }
            // Key is rebuilt on every pass, so after the loop it reflects all three IDs in any
            // column order. For example, 20101, 2 and 0 give "20101.2.0".
            Key = mID + "." + SubID + "." + AnswerID;
            // The text column is picked by the prefix "l_" plus the upper-cased language code, so
            // "ru" matches headers starting with "l_RU".
            if (cCols[c].StartsWith("l_" + GV.vSave.LangType.ToUpper()))
            {
                Says = arrStr[c];
            }
        }

    }

}
