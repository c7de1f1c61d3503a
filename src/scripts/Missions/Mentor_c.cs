/*
 * Serializable record of a mentor's id and two state flags.
 */
using UnityEngine;


[System.Serializable]
public class Mentor_c {
    public int mID;
    public bool bFinished;
    public bool bOnlySays;
}
