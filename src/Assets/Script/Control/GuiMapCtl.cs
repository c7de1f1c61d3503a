using UnityEngine;

public class GuiMapCtl : MonoBehaviour
{

	public void Init ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
        if (GV.GameStatus != tStatus.pause) return;

        if (GV.cAllControllers.pInGame.GetButtonDown("ButtonSpace")) GV.cMentorCtl.ShowMap(false);
	}
}
