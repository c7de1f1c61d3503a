/*
 * Turns a semicolon-separated text resource of level layouts into grids of cell types.
 * LoadLevelsStaff reads the resource once and takes column names from each line that starts with
 * "ID". It stores every data line as a LevelsString keyed by LevelID*10+LevelRow. IDs with a row 1
 * are also added to RandomLevelsStaff. InitRandomLevels and GetNextLevelFromRandom hand those IDs
 * out in shuffled order. GetCellsFromLevel rebuilds a 13x7 grid from the stored rows of one ID.
 * LoadLevelsStaff must run first, because the other methods only read the collections it fills.
 */
using UnityEngine;
using System.Collections.Generic;


//данные о строке конкретного уровня
[System.Serializable]
public class LevelsString
{
	public int LevelID;
	public int LevelRow;

	/// <summary>
	/// A column that the header never names keeps the enum's default value, because only matching
	/// header names overwrite these fields.
	/// </summary>
	public eCellType Col1 = new eCellType();
	public eCellType Col2 = new eCellType();
	public eCellType Col3 = new eCellType();
	public eCellType Col4 = new eCellType();
	public eCellType Col5 = new eCellType();
	public eCellType Col6 = new eCellType();
	public eCellType Col7 = new eCellType();
	public eCellType Col8 = new eCellType();
	public eCellType Col9 = new eCellType();
	public eCellType Col10 = new eCellType();
	public eCellType Col11 = new eCellType();
	public eCellType Col12 = new eCellType();
	public eCellType Col13 = new eCellType();
	
	//пустой конструктор
	public LevelsString()
	{
		LevelID = -1;
	}
	
	
	//конструктор из csv
	public LevelsString(string cLine, string[] cCols)
	{
		// The header is split the same way, so cell i is read according to header name cCols[i]. A
		// data line needs no more cells than the header has names, or cCols is indexed past its
		// end.
		string[] Cells = cLine.Split(";"[0]);

		for(int i = 0; i < Cells.Length;i++)
		{
			//поиск кода уровня
			if(cCols[i] == "ID") LevelID = int.Parse(Cells[i]);

			//поиск кода строки
			if(cCols[i] == "Номер ячейки") LevelRow = int.Parse(Cells[i]);
			

			//ячейки
			if(cCols[i] == "1") Col1 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "2") Col2 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "3") Col3 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "4") Col4 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "5") Col5 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "6") Col6 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "7") Col7 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "8") Col8 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "9") Col9 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "10") Col10 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "11") Col11 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "12") Col12 = LevelsLoader.GetCellType(Cells[i]); 
			if(cCols[i] == "13") Col13 = LevelsLoader.GetCellType(Cells[i]); 
		}
	}
}




public class LevelsLoader
{
	//структуризация ячеек
	public static eCellType GetCellType(string cCellName)
	{
		eCellType cItemType = eCellType.none;	
		// Each recognised one-letter code maps to one obstacle type. Any other text, including an
		// empty cell, stays none.
		if(cCellName == "Н")cItemType = eCellType.Unbreakable;
		if(cCellName == "Р")cItemType = eCellType.Destroyable;
		
		if(cCellName == "К")cItemType = eCellType.TreasureStone;
		if(cCellName == "З")cItemType = eCellType.TreasureGold; 
		if(cCellName == "П")cItemType = eCellType.TreasureWooden;
		
		if(cCellName == "В")cItemType = eCellType.Exploded;
		
		if(cCellName == "М")cItemType = eCellType.Doodle; 
		if(cCellName == "Ш")cItemType = eCellType.Spikes; 
		if(cCellName == "Я")cItemType = eCellType.Poison;
		if(cCellName == "У")cItemType = eCellType.Killer; 
		
		if(cCellName == "О")cItemType = eCellType.Ravine; 
		if(cCellName == "Л")cItemType = eCellType.Ice; 


		return cItemType;
	}
	
	
	
	//singleton
	private static LevelsLoader instance;	
	/// <summary>
	/// The instance is created on first access, and every static method here works through it.
	/// </summary>
	public static  LevelsLoader GI
	{
		get 
		{
			if (instance == null) instance = new LevelsLoader();
			return instance;
		}
	}

	
	//список уровней
	public Dictionary<int,LevelsString> LevelsStaff = new Dictionary<int, LevelsString>();
	public List<int> RandomLevelsStaff = new List<int>();
	public List<int> RandomLevels = new List<int>();
	


	//загрузка противников
	public static void LoadLevelsStaff()
	{
		// A filled table makes later calls return at once, even if GV.cGT now selects the other
		// resource.
		if(GI.LevelsStaff.Count > 0)return;

		//подгружаем файл
		TextAsset cStaff;
		if(GV.cGT == eGT.SI)
		{
			cStaff = (TextAsset)Resources.Load("Levels_ssi"); 
		}
		else
		{
			cStaff = (TextAsset)Resources.Load("Levels"); 
		}
		string txt = cStaff.text;

		
		//загрузка строк, загрузка отдельных строчек
		string[] delimiters = {"\n"};
		string[] lines = txt.Split(delimiters, System.StringSplitOptions.None);

		GI.LevelsStaff.Clear();
		string[] cCols = new string[0];
		for(int i = 0; i < lines.Length; i++)
		{
			//если описательная строка
			if(lines[i].IndexOf("ID") == 0)
			{
				// A header line can appear more than once, and each one sets the column names for
				// the data lines after it.
				cCols = (lines[i]).Split(";"[0]);
				continue;
			}
			
			//если нормальная строка
			if(lines[i] != string.Empty && lines[i].IndexOf(";") != 0 && lines[i].IndexOf(",") != 0)
			{
				//загружаем новый тип данных
				LevelsString NewLevelStr = new LevelsString(lines[i],cCols);
				
				//!если босс уровням для второго мира (или все уровни для других лаунчеров)
				if((NewLevelStr.LevelID != 72 && NewLevelStr.LevelID != 73) || GV.vSave.CurrWorld != 2)
				{
					//и добавляем в общую базу
					GI.LevelsStaff.Add(NewLevelStr.LevelID*10 + NewLevelStr.LevelRow,NewLevelStr);
				

					// Only row 1 adds the ID to the random pool, so each level enters the pool
					// once however many rows it has.
					if(NewLevelStr.LevelRow == 1)
					GI.RandomLevelsStaff.Add(NewLevelStr.LevelID);
				}
			}
		}
	}
	
	
	
	//init
	public void InitRandomLevels()
	{
		RandomLevels = new List<int>();
		RandomLevels.AddRange(RandomLevelsStaff);
		MyTools.reshuffle(RandomLevels);
	}
	
	
	//get level from random
	public int GetNextLevelFromRandom()
	{
		// IDs are taken from the end of the shuffled list and removed. No ID repeats until the
		// list is empty and is refilled and reshuffled from RandomLevelsStaff. This needs at least
		// one loaded row-1 level, or arr[arr.Count-1] is out of range.
		List<int> arr = RandomLevels;
		if(arr.Count == 0)
		{
			InitRandomLevels();
			arr = RandomLevels;
		}
		
		
		int rVal = arr[arr.Count-1];
		arr.RemoveAt(arr.Count-1);
		
		return rVal;
	}
	
	
	//get
	public eCellType[,] GetCellsFromLevel(int cLevelID)
	{
		// The grid is indexed as [column, y]. Rows missing from the table leave their cells at the
		// enum's default value.
		eCellType[,] rPattern = new eCellType[13,7];
		LevelsString rStr;
		for(int i = 0; i < 7; i++)
		{
			// Rows 1 to 7 are looked up by key ID*10+row; for example, level 12 row 3 is key 123.
			// With j = 6-i, row 1 fills y index 6 and row 7 fills y index 0, so the file's row
			// order is reversed in the grid.
			if(GI.LevelsStaff.TryGetValue(cLevelID*10 + (i+1), out rStr))
			{
				int j = 6-i;
				
				rPattern[0,j] = rStr.Col1;
				rPattern[1,j] = rStr.Col2;
				rPattern[2,j] = rStr.Col3;
				rPattern[3,j] = rStr.Col4;
				rPattern[4,j] = rStr.Col5;
				rPattern[5,j] = rStr.Col6;
				rPattern[6,j] = rStr.Col7;
				rPattern[7,j] = rStr.Col8;
				rPattern[8,j] = rStr.Col9;
				rPattern[9,j] = rStr.Col10;
				rPattern[10,j] = rStr.Col11;
				rPattern[11,j] = rStr.Col12;
				rPattern[12,j] = rStr.Col13;

			}
		}
		
		return rPattern;
	}	
}
