/*
 * On enable, waits in 0.2-second steps until the active scene reports loaded. When GV.GameStatus
 * is SceneWorlds it loads the worlds scene, choosing cSceneWorldsSSI in SI mode. Otherwise, after
 * a further 0.1 seconds, it initializes GV.cDungeon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RunCtl : MonoBehaviour {
    void OnEnable() {
        StartCoroutine(ieLoadScene());
    }



    IEnumerator ieLoadScene() {
        while(SceneManager.GetActiveScene().isLoaded == false) {
            yield return new WaitForSeconds(0.2f);
        }
        if (GV.GameStatus == tStatus.SceneWorlds) {
            if(GV.cGT == eGT.SI) {
                SceneManager.LoadScene(GV.cSceneWorldsSSI);
            } else {
                SceneManager.LoadScene(GV.cSceneWorlds);
            }
        }
        yield return new WaitForSeconds(0.1f);
        if (GV.GameStatus != tStatus.SceneWorlds) {
            GV.cDungeon.Init();
        }
    }
}
