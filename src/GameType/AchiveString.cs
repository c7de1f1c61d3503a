/*
 * Turns one semicolon-separated row of the achievement table into fields, pairing each cell with
 * the header at the same index in cCols. ID, sprite name and the current-language name are read
 * even when empty; every other column is skipped on an empty cell. Enum columns are parsed
 * case-insensitively and throw on unknown text, while count columns fall back to 0 on text that is
 * not a number.
 */
using System;

//Строка таблицы достижений (Achivments / Achivments_ssi); пороги - сколько нужно набрать
public class AchiveString
{
	public int AchID;
	public string AchName;
	public string AchSpriteName;
	public eLocType LocType;
	public eWeapon AchTypeWeapon;
	public eSkill AchSkill;
	public int DoodID;						//Последние две цифры ID монстра (для DoodCnt)
	public SaveNames SaveName;
	public int ArtCnt;
	public int ArtPercentCnt;
	public int BossCnt;
	public int DestroyedCnt;
	public int DoodCnt;
	public int DoodcoinCnt;
	public int LocCnt;
	public int LostHpCnt;
	public int MinibossCnt;
	public int MinutsCnt;
	public int MinutsAllCnt;
	public int MissionCnt;
	public int NarrativePercentCnt;
	public int QuizCnt;
	public int SecretsCnt;
	public int RunsCnt;

	public AchiveString(string cLine, string[] cCols)
	{
		string[] cAch = cLine.Split(";"[0]);
		// The loop runs over the row's cells, so cCols must have at least as many entries as the
		// row; a shorter row leaves the remaining fields at their defaults.
		for (int i = 0; i < cAch.Length; i++)
		{
			string cCol = cCols[i].Trim();
			string curStr = cAch[i].Trim();
			// This runs before the empty check, so an empty or non-numeric ID throws.
			if (cCol == "ID") { this.AchID = int.Parse(curStr); }
			if (cCol == "Имя спрайта") { this.AchSpriteName = curStr; }
			// The language column is matched by prefix: with LangType "en" the name comes from a
			// column starting with "l_EN". If several columns match, the last one wins.
			if (cCol.StartsWith("l_" + GV.vSave.LangType.ToUpper())) { this.AchName = curStr; }
			// Placed after the three always-read columns, so an empty cell can only skip the enum
			// and count columns.
			if (curStr == string.Empty) { continue; }
			if (cCol == "Локация") { this.LocType = (eLocType)Enum.Parse(typeof(eLocType), curStr, true); }
			if (cCol == "Тип оружия") { this.AchTypeWeapon = (eWeapon)Enum.Parse(typeof(eWeapon), curStr, true); }
			if (cCol == "Тип скилла") { this.AchSkill = (eSkill)Enum.Parse(typeof(eSkill), curStr, true); }
			if (cCol == "Имя игрока") { this.SaveName = (SaveNames)Enum.Parse(typeof(SaveNames), curStr, true); }
			// TryParse writes 0 on failure, so a bad number reads as a threshold of 0.
			if (cCol == "ID монстра") { int.TryParse(curStr, out this.DoodID); }
			if (cCol == "Артефакты") { int.TryParse(curStr, out this.ArtCnt); }
			if (cCol == "Артефакты %") { int.TryParse(curStr, out this.ArtPercentCnt); }
			if (cCol == "Боссы") { int.TryParse(curStr, out this.BossCnt); }
			if (cCol == "Разрушено") { int.TryParse(curStr, out this.DestroyedCnt); }
			if (cCol == "Монстры") { int.TryParse(curStr, out this.DoodCnt); }
			if (cCol == "Монеты") { int.TryParse(curStr, out this.DoodcoinCnt); }
			if (cCol == "Локации") { int.TryParse(curStr, out this.LocCnt); }
			if (cCol == "Потеряно здоровья") { int.TryParse(curStr, out this.LostHpCnt); }
			if (cCol == "Минибоссы") { int.TryParse(curStr, out this.MinibossCnt); }
			if (cCol == "Минуты") { int.TryParse(curStr, out this.MinutsCnt); }
			if (cCol == "Минуты всего") { int.TryParse(curStr, out this.MinutsAllCnt); }
			if (cCol == "Миссии") { int.TryParse(curStr, out this.MissionCnt); }
			if (cCol == "Сюжет %") { int.TryParse(curStr, out this.NarrativePercentCnt); }
			if (cCol == "Викторины") { int.TryParse(curStr, out this.QuizCnt); }
			if (cCol == "Секреты") { int.TryParse(curStr, out this.SecretsCnt); }
			if (cCol == "Забеги") { int.TryParse(curStr, out this.RunsCnt); }
		}
	}
}

//Счетчики достижений (ключи SaveName + "ACH" за все время и "ACR" за забег)
[Serializable]
public class tAchiveSaves
{
	/// <summary>
	/// Example of the first index: World2 (2), Bomb (2) and Sword (2) give 2*1000 + 2*10 + 2 =
	/// 2022. Weapons stay below 10 and skills below 100, so the parts never overlap.
	/// </summary>
	public int[][] CalcStats;				//[loc*1000 + skill*10 + weapon][eAchCntType, 30 + монстр]
	public int[] MaxMiniBoss;
	public int[] MaxQuiz;
}
