using UnityEngine;

// Стена комнаты (с дверью или без): дверь закрыта, пока в комнате есть монстры или не отданы ключи
public class RoomWallCtl : MonoBehaviour
{
	public int CntKey = 0;			//сколько ключей нужно, чтобы открыть дверь
	public GameObject goDoor;		//закрытая дверь (у стены без двери - null)
	[HideInInspector] public AudioCtl cAudioCtl;
	[HideInInspector] public Room room;


	//Инициализация
	public void Init(Room cRoom)
	{
		// room must be set before CheckDoorState, which reads its monster count.
		room = cRoom;
		cAudioCtl = gameObject.GetComponent<AudioCtl>();
		CheckDoorState();
	}


	//закрываем дверь, если есть монстры или нужен ключ, иначе открываем
	public void CheckDoorState()
	{
		// A wall without a door has nothing to toggle; an active door means closed.
		if(goDoor != null)
			goDoor.SetActive(room.currMonsters > 0 || CntKey > 0);
	}
}
