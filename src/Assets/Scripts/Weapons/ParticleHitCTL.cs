/*
 * Moves this object toward target every DelaySpawn seconds while keeping its own z. It stops once
 * target is gone or the computed position no longer changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleHitCTL : MonoBehaviour {
    GameObject go;
    Transform tr;

    public Transform target;
    Vector3 Mytarget;
    float Dist;

    public float DelaySpawn = 0.01f;
    public float Step = 10f;
    public void Init() {
        go = this.gameObject;
        tr = this.transform;
        StartCoroutine(MoveToTarget());
    }

    public IEnumerator MoveToTarget() {
        while (true) {
            if (target == null) yield break;
            // The point is measured from the parent's position. Mathf.Lerp clamps Step to 0..1, so
            // the default 10 gives target's x and y exactly.
            Mytarget = new Vector3(
                Mathf.Lerp(tr.parent.position.x, target.position.x, Step),
                Mathf.Lerp(tr.parent.position.y, target.position.y, Step),
                tr.position.z);

            if (tr.position == Mytarget) {
                yield break;
            }
            tr.position = Mytarget;
            yield return new WaitForSeconds(DelaySpawn);
        }
    }
}
