/*
 * Places each spawn item at a free spawn point. Spawn scales this object, passes SpawnPoints to
 * MyTools.reshuffle, then for each item asks GetRandomSp for the first point, starting at lastIdx,
 * that has no collider within 0.25 units. It then moves the item there along a parabola through
 * GV.cMyMoveFromTo. lastIdx carries the search position from one item to the next.
 */
using UnityEngine;

public class DropItemCtl : MonoBehaviour {
    public Transform[] SpawnPoints;
    public GameObject[] SpawnItems;
    int MAX_TRIES;
    public int lastIdx = 0;
    public float SpeedTime = 1f;
    public float cLocalScale = 1f;
    public float cMoveZ = 500f;

    public void Spawn() {
        transform.localScale = Vector3.one * cLocalScale;
        MAX_TRIES = SpawnItems.Length; //добавлено для рандом
        MyTools.reshuffle(SpawnPoints);
        foreach (GameObject go in SpawnItems) {
            Vector3 cpos = GetRandomSp(lastIdx);
            // lastIdx wraps to 0 once it reaches the item count, so the next item's search starts
            // again at the first point.
            if ( lastIdx >= MAX_TRIES) lastIdx = 0;
            if(cpos != Vector3.zero) GV.cMyMoveFromTo.MoveFromToParabola(go.transform, cpos, 0.5f, cMoveZ);
        }
	}

    public Vector3 GetRandomSp(int num_tries, bool bNeedLocal = false) {
        // Vector3.zero is the no-free-point result, and Spawn leaves that item where it is.
        if (num_tries > MAX_TRIES || num_tries >= SpawnPoints.Length) return Vector3.zero;
        int n = num_tries;
        Vector3 cPos = SpawnPoints[n].position;
        Collider[] hitColliders = Physics.OverlapSphere(cPos, 0.25f);
        lastIdx = num_tries + 1;
        if (hitColliders.Length == 0) {
            return bNeedLocal ? SpawnPoints[n].localPosition : cPos;
        }
        else {
            return GetRandomSp(num_tries + 1, bNeedLocal);
        }
    }
}
