/*
 * Sends a click on a key or language choice button to the matching handler on the name-change
 * screen, passing the button itself.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

using Rewired;

public class GuiBtnKey : MonoBehaviour, IPointerClickHandler {
	public Text Caption;
	public Image spSelect;

	public int	 SelIdx = -1;
	public bool isKeySelector = true;

	public void OnPointerClick(PointerEventData eventData) {
		// A SelIdx of -1, the default, means clicks are ignored.
		if (SelIdx == -1)
			return;

		if (isKeySelector) {
			GV.cWorldsCtl.cGuiChangeName.KeySelectorClick( this );
		}
		else {
			GV.cWorldsCtl.cGuiChangeName.LangSelectorClick( this );
		}
	}
}
