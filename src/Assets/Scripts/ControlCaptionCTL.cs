/*
 * Holds one sprite array per input device, makes one array current, then gives each loaded
 * btnCotroller's image the sprite at its button type's index; Init runs these steps in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ControlCaptionCTL : MonoBehaviour {

	public Sprite[] Keyboard;
	public Sprite[] Xbox360;
	public Sprite[] PS4;
	public Sprite[] PS3;
	public Sprite[] Android;
	public Sprite[] iOS;
	public Sprite[] Steam;

	public Sprite[] CurrentCotrollers;

	void Awake () {
		GV.cControlCaptionCTL = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Init () {
		CheckAndSetCurr();
		FindAndReplace();
	}

	public void CheckAndSetCurr () {
		CurrentCotrollers = Android;
	}

	public void FindAndReplace () {
		btnCotroller[] aButtons = Resources.FindObjectsOfTypeAll<btnCotroller>();
		foreach(btnCotroller currBtn in aButtons) {
			// The enum value is the array index, so each array's order must follow
			// eControlBtnType.
			currBtn.btnSprite.sprite = CurrentCotrollers[(int) currBtn.ControlBtnType];
		}
	}
}
