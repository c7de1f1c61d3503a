using UnityEngine;
using System.Collections.Generic;


//Комната подземелья: узел дерева на сетке Dungeon.rooms
public class Room {
	//дерево
	public Room parent;
	public List<Room> children = new List<Room>();
	public int x;
	public int y;
	public int rID;

	//тип и состояние
	public eRoomType cRoomType = eRoomType.none;
	public eRoomAgrType cRoomAgrType = eRoomAgrType.agressive;
	public tGameRoomStatus GRStatus = tGameRoomStatus.run;
	public GameRoom cGameRoom;
	public GameObject go;
	public MonsterCtl BossRoom;
	public int currMonsters = 0;
	public bool isClear = false;

	//ячейки шаблона 13 x 7, пустые - null
	public tRoomObj[,] RoomObjects = new tRoomObj[13, 7];


	//конструктор (только через Dungeon.AddRoom)
	public Room(Room _parent, int _x, int _y) {
		parent = _parent;
		x = _x;
		y = _y;
		if(parent != null)
			parent.children.Add(this);
	}


	//растим дерево от этой комнаты, пока комнат не станет ROOMS_MAX
	public void GenerateChildren() {
		Dungeon cDungeon = GV.cDungeon;
		List<Room> Branches = new List<Room>(); //комнаты, от которых ещё можно расти
		Branches.Add(this);
		while(cDungeon.GetCountRooms() < cDungeon.ROOMS_MAX && Branches.Count > 0) {
			Room cRoom = Branches[Random.Range(0, Branches.Count)];

			//последняя (комната босса) растёт от самой дальней комнаты
			if(cDungeon.GetCountRooms() == cDungeon.ROOMS_MAX - 1)
				foreach(Room r in Branches)
					if(r.GetDepth() > cRoom.GetDepth())
						cRoom = r;

			List<Vector2> FreeCells = cRoom.GetFreeCells();
			if(FreeCells.Count == 0) {
				Branches.Remove(cRoom); //ветка упёрлась, растём от других
				continue;
			}
			Vector2 cCell = FreeCells[Random.Range(0, FreeCells.Count)];
			Branches.Add(cDungeon.AddRoom(cRoom, (int)cCell.x, (int)cCell.y));
		}
	}

	//свободные клетки сетки рядом с комнатой
	List<Vector2> GetFreeCells() {
		List<Vector2> r = new List<Vector2>();
		if(x > 0 && GetLeft() == null) r.Add(new Vector2(x - 1, y));
		if(x < GV.cDungeon.DUNGEON_SIZE_X - 1 && GetRight() == null) r.Add(new Vector2(x + 1, y));
		if(y > 0 && GetBottom() == null) r.Add(new Vector2(x, y - 1));
		if(y < GV.cDungeon.DUNGEON_SIZE_Y - 1 && GetTop() == null) r.Add(new Vector2(x, y + 1));
		return r;
	}

	//сколько комнат до первой
	int GetDepth() {
		int d = 0;
		for(Room r = parent; r != null; r = r.parent)
			d++;
		return d;
	}


	//ячейки комнаты из случайного шаблона уровня
	public void GenerateRoomObj() {
		eCellType[,] Cells = LevelsLoader.GI.GetCellsFromLevel(LevelsLoader.GI.GetNextLevelFromRandom());
		for(int i = 0; i < 13; i++)
			for(int j = 0; j < 7; j++) {
				if(Cells[i, j] == eCellType.none)
					continue;
				RoomObjects[i, j] = new tRoomObj(this, i, j);
				RoomObjects[i, j].TypeRoomObj = Cells[i, j];
			}
	}


	public bool IsFirstNode() {
		return parent == null;
	}

	public bool HasChildren() {
		return children.Count > 0;
	}

	//есть ли дверь между комнатами (ребро дерева)
	public bool IsConnectedTo(Room cRoom) {
		return cRoom != null && (cRoom.parent == this || parent == cRoom);
	}


	//соседи по сетке (связанные или нет), null - пусто или край сетки
	public Room GetLeft() {
		return GetRoom(x - 1, y);
	}

	public Room GetRight() {
		return GetRoom(x + 1, y);
	}

	public Room GetTop() {
		return GetRoom(x, y + 1);
	}

	public Room GetBottom() {
		return GetRoom(x, y - 1);
	}

	Room GetRoom(int cX, int cY) {
		if(cX < 0 || cY < 0 || cX >= GV.cDungeon.DUNGEON_SIZE_X || cY >= GV.cDungeon.DUNGEON_SIZE_Y)
			return null;
		return GV.cDungeon.rooms[cX, cY];
	}
}
