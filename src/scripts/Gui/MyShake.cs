/*
 * Jitters an object's local position for a set time and then puts it back. Shake stores the rest
 * position and the end time. Update then adds a random x/y offset of up to fAmount each frame, and
 * restores the rest position once the time is up.
 */
using UnityEngine;

// Тряска объекта (комнаты, фона диалога, экрана)
public class MyShake : MonoBehaviour {
    [HideInInspector] public bool shaking = false;
    float fShakeEnd;
    float fShakeAmount;
    Vector3 vStartPos;

    //трясём fDuration секунд со смещением до fAmount
    public void Shake(float fDuration = 0.4f, float fAmount = 0.05f) {
        // The rest position is taken only when no shake is running. A repeat call then extends the
        // shake without adopting the displaced position as its new rest point.
        if(!shaking) vStartPos = transform.localPosition;
        shaking = true;
        fShakeEnd = Time.time + fDuration;
        fShakeAmount = fAmount;
    }

    void Update() {
        if(!shaking) return;
        if(Time.time >= fShakeEnd) {
            shaking = false;
            transform.localPosition = vStartPos;
            return;
        }
        transform.localPosition = vStartPos + new Vector3(Random.Range(-fShakeAmount, fShakeAmount), Random.Range(-fShakeAmount, fShakeAmount), 0);
    }
}
