/*
 * Component whose public arrays of prefabs, sprites and audio mixer snapshots are filled in the
 * inspector; obstacle, obelisk and wall sets use the nested container type rather than plain
 * object arrays.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class PrefabContainer : MonoBehaviour {
    public GameObjContainer[] Obstacles;
    public GameObjContainer[] ObstaclesExpl;
    public GameObjContainer[] Obelisks;
    public GameObjContainer[] RoomWalls;
    public GameObject[] Ships;
    public GameObject[] Monsters;
    public GameObject[] MonstersExpl;
    public GameObject[] Bullets;
    public Sprite[] BulletsFire;
    public Sprite[] PortalsOutSprites;
    public Sprite[] PortalsInSprites;
    public AudioMixerSnapshot[] ssLoops;
}
