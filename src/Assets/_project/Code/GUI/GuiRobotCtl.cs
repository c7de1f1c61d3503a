/*
 * Toggles the hero's suit. Init flips GV.vSave.currSuitIdx between 0 and 1 and fires the matching
 * Equip or Unequip animator trigger. It then tells the dungeon through ChangeSuit, passing true
 * when the new index is 0. It also plays the start sound if an AudioCtl exists, and closes the
 * robot window five seconds later.
 */
using UnityEngine;

public class GuiRobotCtl : MonoBehaviour
{

    private Animator cAnim;
    
    public void Init()
    {
        if (cAnim == null)
        {
            cAnim = gameObject.GetComponent<Animator>();
        }

        if (GV.vSave.currSuitIdx == 0)
        {
            cAnim.SetTrigger("Equip");
            GV.vSave.currSuitIdx = 1;
        }
        else
        {
            cAnim.SetTrigger("Unequip");
            GV.vSave.currSuitIdx = 0;
        }

        if (GV.vSave.currSuitIdx == 0)
        {
            GV.cDungeon.ChangeSuit(true);
        }
        else
        {
            GV.cDungeon.ChangeSuit(false);
        }

        if (gameObject.GetComponent<AudioCtl>() != null)
        {
            gameObject.GetComponent<AudioCtl>().PlayStart(0.2f);
        }

        StartCoroutine(ChangeSuit());
    }

    private System.Collections.IEnumerator ChangeSuit()
    {
        yield return new WaitForSeconds(5f);

        GV.cMentorCtl.ShowRobot(false);
    }
}
