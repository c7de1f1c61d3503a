/*
 * Moves this component's own GameObject, either to a target Transform's world position or to a
 * local position, over a duration with SmoothStep easing. The Moved flag serves as a lock shared
 * by both overloads: a call made while a move is running is ignored, and the flag is cleared only
 * when the coroutine finishes. Both overloads store their arguments in fields that the coroutines
 * read when they start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyMoveTo : MonoBehaviour
{
    Transform cMovedTr;
    Vector3 cDestinationV3;
    Transform cDestinationTr;
    float duration;
    bool Moved;
    //---------------------------------------------------------------------------------------
    public void MoveTo(Transform cDest, float cDuration)
    {
        // A second request during a move is dropped, not queued.
        if (Moved) return;
        Moved = true;
        cDestinationTr = cDest;
        cMovedTr = transform;
        duration = cDuration;

        StartCoroutine(ieMoveTo());
    }

    IEnumerator ieMoveTo()
    {
        float timer = 0;
        bool arrived = false;
        Vector3 startPos = cMovedTr.position;
        // The target's position is captured once, so later movement of the target is not followed.
        Vector3 endPos = cDestinationTr.position;
        while (!arrived)
        {
            timer += Time.deltaTime;
            // Clamping timer to duration makes the final t exactly 1, so the object ends on the
            // destination.
            if (timer > duration)
            {
                arrived = true;
                timer = duration;
            }
            float t = timer / duration;
            cMovedTr.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }

        Moved = false;
    }
    //---------------------------------------------------------------------------------------
    public void MoveTo(Vector3 cDestLocal, float cDuration)
    {
        if (Moved) return;
        Moved = true;
        cDestinationV3 = cDestLocal;
        cMovedTr = transform;
        duration = cDuration;

        StartCoroutine(ieMoveToLocal());
    }

    IEnumerator ieMoveToLocal()
    {
        float timer = 0;
        bool arrived = false;
        // Works in localPosition, so the destination is relative to the parent.
        Vector3 startPos = cMovedTr.localPosition;
        Vector3 endPos = cDestinationV3;
        while (!arrived)
        {
            timer += Time.deltaTime;
            if (timer > duration)
            {
                arrived = true;
                timer = duration;
            }
            float t = timer / duration;
            cMovedTr.localPosition = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0.0f, 1.0f, t));
            yield return null;
        }

        Moved = false;
    }
}
