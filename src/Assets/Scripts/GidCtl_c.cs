/*
 * Serializable data record for one mission: state flags, lists of GidCtl_c objects needed and
 * awarded, progress integers and display strings. It has no logic, and its empty constructor
 * leaves every field at its initializer.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Mission_c {
    public int mID;

    public bool bActive;
    public bool bFinished;
    public bool bPrized;
    public bool bReplayable;
    public bool bOnlySays;
    public bool bCorrectAnswer;
    public bool bAnswered;
    public bool bQuiz;
    public bool bLogged;
    public bool bFailed;

    /// <summary>
    /// Both lists start empty rather than null, so callers can add to them without a null check.
    /// </summary>
    public List<GidCtl_c> NeededObj = new List<GidCtl_c>();
    public List<GidCtl_c> PrizeObj = new List<GidCtl_c>();

    public int StartInt = 0;
    public int CurrInt = 0;
    public int EndInt = 0;
    public int cGoTo_mID = 0;
    public int cGoTo_CurrInt = 0;

    public string BG = string.Empty;
    public int RereatsNum;

    public string cMissionName = string.Empty;
    public string cMissionDesc = string.Empty;
    public string cMissionSprite = string.Empty;
    public string cMissionFailed = string.Empty;
    public string cMissionSuccess = string.Empty;

    public string cObeliskAns = string.Empty;
    public string cObeliskOk = string.Empty;
    public string cObeliskDesc = string.Empty;

    public Mission_c() {
    }
}
