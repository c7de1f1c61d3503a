/*
 * Holds one mission row's requirement and prize button slots.
 */
using UnityEngine;

public class GuiMissionPanel : MonoBehaviour {
    public GuiBtn[] ReqBtns;
    public GuiBtn[] PriBtns;

    void Start () {
	
	}
	
	void Update () {
	
	}
}
