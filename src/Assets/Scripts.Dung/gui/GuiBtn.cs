/*
 * Forwards pointer events on a UI element to UnityEvents set in the inspector: entering raises
 * OnBtnDrag with this button, and clicking raises OnBtnClick with no argument.
 */
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.EventSystems;
using UnityEngine.Events;




public class GuiBtn : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler {
	public Text			cBtnText;
	public Image 		cBtnImage;

	public int 			mID;
	public int 			gID;


	public GameObject	SomeObj;
	public Image		SomeImage;
	public Text			SomeText;

	public ArtefactString	cArtefactString;
	public tDropZone		BtnDropZone;
	public int				iIdx;
	public CanvasGroup		cCanvasGroup;

	[System.Serializable]
	public class MyDragEvent : UnityEvent<GuiBtn> { }
	[SerializeField]
	public MyDragEvent OnBtnDrag = new MyDragEvent();

	[SerializeField]
	public UnityEvent OnBtnClick = new UnityEvent();


	/// <summary>
	/// Passing this lets one listener shared by many buttons read the entering button's own fields,
	/// such as iIdx or mID.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData) {
		if( OnBtnDrag != null ) {
			OnBtnDrag.Invoke(this);
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		if( OnBtnClick != null ) {
			OnBtnClick.Invoke();
		}
	}

}
