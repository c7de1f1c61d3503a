/*
 * Creates its single instance on the first read of GI and returns that same instance afterwards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader {
    private static SceneLoader instance;
    public static SceneLoader GI {
        get {
            if (instance == null) {
                instance = new SceneLoader();
            }
            return instance;
        }
    }

    
}
