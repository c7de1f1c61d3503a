using System;

//Сохранение профиля игрока (GV.vSave, ключ SaveName + "O")
[Serializable]
public class Save_c {
	public string LangType = "EN";						//Один из GV.LangTypes
	#region World
	public int CurrWorld = 1;
	public int CurrLevel = 1;
	public int InWorld = 1;
	public int OpenedWorld = 1;
	public int MaxOpenLevel;
	public int[][] mLevels = new int[][] { new int[] { 1 }, new int[] { 1 }, new int[] { 1, 2 }, new int[] { 1 }, new int[] { 1, 2 }, new int[] { 1 } }; //Уровни каждого мира, на последнем босс
	public int[] WormsVisible = new int[7];				//Видимые черви-наставники
	public bool bBigBossSaw;
	public bool bBigBossKilled;
	#endregion World
	#region Hero
	public bool isNewBye = true;						//Новичок: вступление еще не показано
	public bool isHeroKilled;
	public int HeroLevel;
	public float currHeroHP;
	public int currSuitIdx;
	public int CntKills;
	public int CntMapPieces;
	public int CntRobotPieces;
	public int[][] aCollectedArtefacts;
	public int[][] aShowedArtefacts;
	public int[] TakenNarrativ;
	public int[] TakenMissions;
	#endregion Hero
	#region Gateways
	public int TargetMission;
	public int TargetMissionType;
	public int TargetGateway;
	public int[] GatewaysClass;
	public int[] GatewaysRace;
	public int[] GatewaysStep;
	public int[] GatewaysDamage;
	public int[] GatewaysMoral;
	public int[][] GatewaysMission;
	public int[] RaceMoral;
	#endregion Gateways
}//End Class

//Общее сохранение для всех профилей (GV.vSaveGlobal, ключ GlobalSaveName + "O")
[Serializable]
public class Save_global_c {
	public string[] Names = new string[100];
	public string LastName;
	public int SaveTime;
	public float VolumeSound = 0.5f;					//0..1
}//End Class
