/*
 * A MonoBehaviour whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MyLogDialog : MonoBehaviour
{
    void Start() {
    }
    void Update() {
    }
}
