/*
 * Moves a particle system through fixed offsets around this object every 0.05 seconds, restarting
 * it at each spot so its emissions appear in turn at each place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleTest : MonoBehaviour {

    public ParticleSystem ParticleSystem1;
    public List<Vector3> Locations = new List<Vector3>();
    public int Current = -1;
	void Start () {
        Locations.Add(Vector3.zero);
        Locations.Add(Vector3.up * 5);
        Locations.Add(Vector3.down * 5);

        StartCoroutine(MoveAround());
        // The coroutine runs up to its first yield before this line, so the system is stopped
        // after its simulation space is set and stays off until the first tick.
        ParticleSystem1.Stop();

	}

    public IEnumerator MoveAround() {
        // World space leaves particles already emitted where they were when the system jumps to
        // the next offset.
        ParticleSystem1.simulationSpace = ParticleSystemSimulationSpace.World;
        while (true) {
            yield return new WaitForSeconds(0.05f);
            // Current starts at -1, so the first tick lands on index 0; the check below wraps 3
            // back to 0.
            Current++;
            if (Current >= Locations.Count) {
                Current = 0;
            }
            ParticleSystem1.Stop();
            ParticleSystem1.transform.position = this.transform.position +  Locations[Current];
            ParticleSystem1.Play();

        }
    }
}
