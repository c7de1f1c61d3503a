using UnityEngine;

// Держатель стены комнаты: ставит на своей стороне стену или дверь
public class WallHolderCtl : MonoBehaviour
{
	public eDoorType DoorType = eDoorType.non;
	[HideInInspector] public RoomWallCtl RoomWall;


	//Инициализация
	public void Init(Room cRoom)
	{
		//соседняя комната с этой стороны
		Room rNext = null;
		if(DoorType == eDoorType.Left) rNext = cRoom.GetLeft();
		if(DoorType == eDoorType.Down) rNext = cRoom.GetBottom();
		if(DoorType == eDoorType.Right) rNext = cRoom.GetRight();
		if(DoorType == eDoorType.Up) rNext = cRoom.GetTop();

		//дверь только в связанную комнату, вид двери - по типу той комнаты
		if(cRoom.IsConnectedTo(rNext))
			GV.cPrefabCtl.GetRandomWall(rNext.cRoomType, eRoomWallType.door, Vector3.zero, Quaternion.identity, Vector3.zero, transform, cRoom);
		else
			GV.cPrefabCtl.GetRandomWall(cRoom.cRoomType, eRoomWallType.wall, Vector3.zero, Quaternion.identity, Vector3.zero, transform, cRoom);

		RoomWall = GetComponentInChildren<RoomWallCtl>();
	}
}
