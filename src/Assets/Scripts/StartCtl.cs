/*
 * Drives the start menu: it keeps the screen awake and loads the save on start, sets camera zoom
 * from the aspect ratio, toggles a set of buttons, and stores the language choice. It also saves
 * before loading the run scene for the current game type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

public class StartCtl : MonoBehaviour
{

    public Button[] DisabledButtons;
    public bool disabled = false;

    public SpriteRenderer SprStart;

    public Text cCntArt;
    public Text cCntMini;
    public Text cCntQuiz;

    public GameObject goPortalScreen;

    bool IsShowing;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GV.Load(); //Сохранение читается до выбора языка и старта забега

    }

    // Update is called once per frame
    void FixedUpdate()
    {
    }

    IEnumerator WaitForScreenChange(bool fullscreen)
    {
        int width = Screen.currentResolution.width;
        int height = Screen.currentResolution.height;

        // Wide screens such as 16:9 (1.78) get the tighter size 2.7, while 4:3 (1.33) gets 3.2;
        // the resolution is read before waiting a frame and reapplied afterwards only in
        // fullscreen.
        if ((float)Screen.width / (float)Screen.height >= 1.55f)
        {
            Camera.main.orthographicSize = 2.7f;
        }
        else
        {
            Camera.main.orthographicSize = 3.2f;
        }

        yield return new WaitForEndOfFrame();

        if (Screen.fullScreen)
        {
            Screen.SetResolution(width, height, Screen.fullScreen);
        }
    }

    public void DisableButtons()
    {
        // Only the Button component's enabled flag changes; the buttons' game objects stay active.
        foreach (var b in DisabledButtons)
        {
            b.enabled = false;
        }
    }


    public void EnableButtons()
    {
        foreach (var b in DisabledButtons)
        {
            b.enabled = true;
        }
    }

    public void GetRun()
    {
        GV.GameStatus = tStatus.none;
        GV.isShuttingDown = false;

        // The save is written before the scene switch; the SI game type loads its own run scene.
        GV.Save();
        GV.isLoad = false;

        if (GV.cGT == eGT.SI)
        {
            SceneManager.LoadScene(GV.cRunSceneSSI);
        }
        else
        {
            SceneManager.LoadScene(GV.cRunScene);
        }
    }

    public void SetLang(string cLangType)
    {
        GV.vSave.LangType = cLangType;
        GV.Save();
    }


}
