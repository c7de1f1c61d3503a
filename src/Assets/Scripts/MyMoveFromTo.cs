/*
 * Runs coroutine tweens that move a Transform's world position to a target over a given duration
 * with SmoothStep easing, and registers itself in Start as GV.cMyMoveFromTo so other code can
 * reach it. Each call starts an independent coroutine, and the start position is read when that
 * coroutine begins. The second variant also disables the moved object's DepthCtl for the duration,
 * turns it back on when done, and stops early if the Transform is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyMoveFromTo : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GV.cMyMoveFromTo = this;
    }

    //-------------------------------------------------------------------------

    public void MoveFromTo(Transform cMovedTr, Vector3 cDest, float cDuration)
    {
        StartCoroutine(ieMoveTo(cMovedTr, cDest, cDuration));
    }

    IEnumerator ieMoveTo(Transform cMovedTr, Vector3 cDest, float cDuration)
    {
        float timer = 0;
        bool arrived = false;
        Vector3 startPos = cMovedTr.position;
        Vector3 endPos = cDest;
        while (!arrived)
        {
            timer += Time.deltaTime;
            // On the last frame timer is clamped to cDuration, so t is exactly 1 and the object
            // lands on cDest.
            if (timer > cDuration)
            {
                arrived = true;
                timer = cDuration;
            }
            float t = timer / cDuration;
            // Example: cDuration 1, timer 0.25 gives t 0.25, SmoothStep 0.15625 of the way; timer
            // 0.5 gives exactly half.
            cMovedTr.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }
    }

    public void MoveFromToParabola(Transform cMovedTr, Vector3 cDest, float cDuration, float cMoveZ = 2f)
    {
        StartCoroutine(ieMoveToParabola(cMovedTr, cDest, cDuration, cMoveZ));
    }

    IEnumerator ieMoveToParabola(Transform cMovedTr, Vector3 cDest, float cDuration, float cMoveZ)
    {
        var tmpD = cMovedTr.GetComponent<DepthCtl>();
        if (tmpD != null)
        {
            tmpD.enabled = false;
        }
        float timer = 0;
        bool arrived = false;

        Vector3 startPos = cMovedTr.position;
        Vector3 endPos = cDest;
        float StartY = startPos.y;
        float EndY = endPos.y;
        float StartDist = Vector3.Distance(startPos, endPos);
        while (!arrived)
        {
            timer += Time.deltaTime;
            if (timer > cDuration)
            {
                arrived = true;
                timer = cDuration;
            }
            // A destroyed Transform compares equal to null in Unity, so the coroutine ends instead
            // of touching it.
            if (cMovedTr == null)
                yield break;
            float currY = Mathf.Pow(Vector3.Distance(cMovedTr.position, endPos) - StartDist / 2, 2);
            float t = timer / cDuration;
            cMovedTr.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }
        if (tmpD != null)
        {
            tmpD.enabled = true;
        }
    }
}
