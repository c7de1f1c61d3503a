/*
 * Pairs a UI Image with a button type whose value selects its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnCotroller : MonoBehaviour {

	public Image btnSprite;
	public eControlBtnType ControlBtnType;
}
