/*
 * Advances saved progress after a level is completed, saving only while the hero is not killed. In
 * the SI game type, the level cap is the class of the target gateway, and reaching it opens a
 * further world. In other game types, the cap is the level count of the current 1-based world in
 * mLevels. At that cap, the level resets to 1, mentor rewards are granted and the world advances.
 */
using UnityEngine;

public static class LevelMngr
{
    public static void CheckNextLvl()
    {
        if (GV.cGT == eGT.SI)
        {
            if (GV.vSave.CurrLevel < GV.vSave.GatewaysClass[GV.vSave.TargetGateway])
            {
                GV.vSave.CurrLevel += 1;
                if (!GV.vSave.isHeroKilled) GV.Save();
            }
            else
            {
                if (GV.vSave.OpenedWorld <= GV.vSave.CurrWorld) GV.vSave.OpenedWorld += 1;
                if (GV.vSave.CurrWorld > 2) GV.vSave.CurrWorld = 2;
                if (!GV.vSave.isHeroKilled) GV.Save();
                if (!GV.vSave.isHeroKilled) GV.Save();

            }
        }
        else
        {
            if (GV.vSave.CurrLevel < GV.vSave.mLevels[GV.vSave.CurrWorld - 1].Length)
            {
                GV.vSave.CurrLevel += 1;
                if (!GV.vSave.isHeroKilled) GV.Save();
            }
            else
            {
                if (GV.vSave.OpenedWorld <= GV.vSave.CurrWorld) GV.vSave.OpenedWorld += 1;
                GV.vSave.CurrLevel = 1;
                if (!GV.vSave.isHeroKilled) GV.Save();
                // The id is world*10 + level count + 1, so world 2 with 5 levels gives 26.
                GV.cMentorCtl.aGlobalWormAdd(GV.vSave.CurrWorld * 10 + GV.vSave.mLevels[GV.vSave.CurrWorld - 1].Length + 1);
                if (GV.vSave.CurrWorld == 1) GV.cMentorCtl.aWorm3Add(1);
                GV.vSave.CurrWorld++;
                if (!GV.vSave.isHeroKilled) GV.Save();
            }
        }
    }
}
