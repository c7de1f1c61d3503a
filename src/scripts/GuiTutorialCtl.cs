using UnityEngine;

/// <summary>
/// Обучение у совы: открывает MentorCtl.ShowTutorial, закрывается ButtonSpace
/// </summary>
public class GuiTutorialCtl : MonoBehaviour
{
	private int iInitFrame = -1;

	public void Init()
	{
		iInitFrame = Time.frameCount;
	}

	void Update()
	{
		if (GV.GameStatus != tStatus.pause) return;
		//Кнопка, которой открыли, не закрывает
		if (Time.frameCount == iInitFrame) return;

		if (GV.cAllControllers.pInGame.GetButtonDown("ButtonSpace")) GV.cMentorCtl.ShowTutorial(false);
	}
}
