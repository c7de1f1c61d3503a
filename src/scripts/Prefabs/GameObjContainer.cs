/*
 * Component grouping object references with nested containers of the same type, so groups can form
 * a tree.
 */
using UnityEngine;

[System.Serializable]
public class GameObjContainer : MonoBehaviour {
    public GameObject[] GameObjs;
    public GameObjContainer[] GameObjContainers;
}
