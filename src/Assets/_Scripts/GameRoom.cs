using UnityEngine;
using System.Collections.Generic;
using Rewired;

// Комната-объект
public class GameRoom : MonoBehaviour
{
	/// <summary>
	/// Room component. Init runs once per room; CheckState runs on entering the room and again
	/// after its monsters are counted or cleared.
	/// </summary>
	public GameObject go;
	public Transform tr;

	//порталы
	public GameObject doorPortal;
	public GameObject doorPortalIn;
	//бонус или подсказка
	public Transform doorLeftSpawn;
	public Transform doorDownSpawn;
	public Transform doorRightSpawn;
	public Transform doorUpSpawn;

	//прочие вещи
	public Room room;
	public Transform RoomObjs;
	public SpriteRenderer SprRoom;
	public Sprite SpSignBattleRoom;
	public Sprite SpSignLumberRoom;
	public Sprite SpSignScienceRoom;
	public Sprite SpSignBossRoom;
	public Sprite SpSignShopRoom;
	public Sprite SpSignQuestRoom;

	private Animator cAnim;
	public SpriteRenderer SprMinimap;

	//туман войны
	public SpriteRenderer SprFog;
	public Transform RoomWallsTr;

	//стены с дверями
	public RoomWallCtl[] Doors = new RoomWallCtl[4];
	public List<MonsterCtl> arrMonster = new List<MonsterCtl>();

	public eRoomVisType RoomVisible = eRoomVisType.none;


	//Инициализация
	public void Init()
	{
		// Caches and the monster list are reset on every call. The walls, doors, portals and
		// minimap below are set up only while the game status is init.
		go = gameObject;
		tr = transform;

		//список мобов и их спавнеров
		arrMonster = new List<MonsterCtl>();
		cAnim = go.GetComponent<Animator>();


		//инициализация стен с дверями
		if(GV.GameStatus != tStatus.init)return; //только для первого

		// All holders get Init(room) in a separate pass before any door is read from them.
		WallHolderCtl[] WallHolders = RoomWallsTr.GetComponentsInChildren<WallHolderCtl>();
		foreach(WallHolderCtl HWall in WallHolders)
			HWall.Init(room);

		//сохранение списка дверей
		foreach(WallHolderCtl HWall in WallHolders)
		{
			if(HWall.DoorType == eDoorType.non)continue;

			RoomWallCtl rWall = HWall.GetComponentInChildren<RoomWallCtl>();
			// The slot is the door type minus one, so a door type above 4 would overflow the
			// four-slot array. CheckState calls CheckDoorState on every slot, so all four slots
			// are expected to be filled here.
			Doors[(int)HWall.DoorType-1] = rWall;
		}


		//проверка корректности настройки пов
		doorPortal.SetActive(false);
		doorPortalIn.SetActive(false);
		if(room.cRoomType == eRoomType.first_Tutorial)
		{
			if(GV.vSave.CurrWorld == 3 || 
			   GV.vSave.CurrWorld == 4 ||
			   GV.vSave.CurrWorld == 5)
			{
				var doorSpr = doorPortalIn.GetComponentInChildren<SpriteRenderer>();
				if(doorSpr!=null)
					doorSpr.sprite = GV.cPrefabCtl.GetPortalInSprite();
				doorPortalIn.SetActive(true);
			}
		}

		//инициализация каунта и спрайта на миникарте
		RoomVisible = eRoomVisType.none;
		SprMinimap.sprite = GV.cPrefabCtl.ClearSprite;
		SprFog.gameObject.SetActive(false);
	}


	//CheckState
	public void CheckState()
	{
		//инициализация комнаты
		if(room.GRStatus == tGameRoomStatus.init)
		{
			//включаем комнату
			if(cAnim)cAnim.SetTrigger("Bump"); //анимация открывания
			RoomVisible = eRoomVisType.FullVisible;
			SprMinimap.sprite = GV.cPrefabCtl.RoomMiniSprites[7]; //<---- если начинается игра, то это самое начало

			//загружаем миникарты всех предметов если нужно
			ArtefatCtl[] rArtefacts = RoomObjs.GetComponentsInChildren<ArtefatCtl>();
			foreach(ArtefatCtl rArt in rArtefacts)
				if(rArt!=null)
					rArt.ArtMinimap.gameObject.SetActive(true);


			//если комната не включенна, то включаем (но без иконок)
			if(room.GetLeft() != null)
			if(room.GetLeft().cGameRoom.RoomVisible < eRoomVisType.FullVisible)
			if(room.IsConnectedTo(room.GetLeft()))
			if(room.GetLeft().cRoomType != eRoomType.secret_room)
			{
				// The neighbour's CheckState runs with its own status. This room is already
				// FullVisible, so the guard keeps the neighbour from re-entering it.
				room.GetLeft().cGameRoom.RoomVisible = eRoomVisType.HalfVisible;
				room.GetLeft().cGameRoom.SprMinimap.sprite = GV.cPrefabCtl.RoomMiniSprites[0]; //Короткая стена
				room.GetLeft().cGameRoom.CheckState();
			}

			if(room.GetRight() != null)
			if(room.GetRight().cGameRoom.RoomVisible < eRoomVisType.FullVisible)
			if(room.IsConnectedTo(room.GetRight()))
			if(room.GetRight().cRoomType != eRoomType.secret_room)
			{
				room.GetRight().cGameRoom.RoomVisible = eRoomVisType.HalfVisible;
				room.GetRight().cGameRoom.SprMinimap.sprite = GV.cPrefabCtl.RoomMiniSprites[0]; //Короткая стена
				room.GetRight().cGameRoom.CheckState();
			}

			if(room.GetTop() != null)
			if(room.GetTop().cGameRoom.RoomVisible < eRoomVisType.FullVisible)
			if(room.IsConnectedTo(room.GetTop()))
			if(room.GetTop().cRoomType != eRoomType.secret_room)
			{
				room.GetTop().cGameRoom.RoomVisible = eRoomVisType.HalfVisible;
				room.GetTop().cGameRoom.SprMinimap.sprite = GV.cPrefabCtl.RoomMiniSprites[0]; //Короткая стена
				room.GetTop().cGameRoom.CheckState();
			}

			if(room.GetBottom() != null)
			if(room.GetBottom().cGameRoom.RoomVisible < eRoomVisType.FullVisible)
			if(room.IsConnectedTo(room.GetBottom()))
			if(room.GetBottom().cRoomType != eRoomType.secret_room)
			{
				room.GetBottom().cGameRoom.RoomVisible = eRoomVisType.HalfVisible;
				room.GetBottom().cGameRoom.SprMinimap.sprite = GV.cPrefabCtl.RoomMiniSprites[0]; //Короткая стена
				room.GetBottom().cGameRoom.CheckState();
			}
		}

		//запуск диалога босса в начале
		if(room.GRStatus == tGameRoomStatus.doodleSay)
		{
			// This path returns before doors, boss setup and rewards, and leaves BossRec as it is.
			room.GRStatus = tGameRoomStatus.battle;
			GV.cSoundsCtl.CheckSnapshots();
			return;
		}
		// BossRec is hidden on every other path and shown again only in the boss room of world 5,
		// level 2.
		GV.cGuiCtl.BossRec.gameObject.SetActive(false);


		//проверка статуса комнаты
		if(room.currMonsters > 0)
		{
			//закрытие дверей если есть монстры
			foreach(RoomWallCtl HDoor in Doors)
				HDoor.CheckDoorState();


			//если боссов еще не было, то спавним одного
			if(room.GRStatus == tGameRoomStatus.init)
			{
				//активируем босса
				if(room.cRoomType == eRoomType.boss_room || room.cRoomType == eRoomType.miniboss_room)
				{
					room.GRStatus = tGameRoomStatus.battle;
					GV.cGuiCtl.BossObj.SetActive(true);

					// The HP bonus is added to the existing maxHP, so it must run once. The status
					// switches to battle just above, which guards a repeat. Example: cLevel 2,
					// InWorld 3, CurrLevel 1, DoodMaxHP 4 gives 50*2*4/2 + 4*50 = 400. The Teacher
					// gets 200 + 100 = 300.
					if(room.cRoomType == eRoomType.boss_room && room.BossRoom.GetComponent<BossCtl>().cBossType == eBossType.Teacher)
						room.BossRoom.cHPCtl.maxHP += 50 * room.BossRoom.cLevel * (GV.vSave.InWorld + GV.vSave.CurrLevel)/2f  +  room.BossRoom.DoodStr.DoodMaxHP*50/2f;
					else
						room.BossRoom.cHPCtl.maxHP += 50 * room.BossRoom.cLevel * (GV.vSave.InWorld + GV.vSave.CurrLevel)/2f  +  room.BossRoom.DoodStr.DoodMaxHP*50;


					room.BossRoom.cHPCtl.currHP = room.BossRoom.cHPCtl.maxHP;
					room.BossRoom.cHPCtl.ChangeHP(0);


					room.BossRoom.GetComponent<BossCtl>().maxHP = 0; //<--- сброс хп из узлов инита
					room.BossRoom.GetComponent<BossCtl>().Init(false);

					// This is copied after Init(false), so currHP takes the maxHP that Init has
					// just built.
					room.BossRoom.GetComponent<BossCtl>().currHP = room.BossRoom.GetComponent<BossCtl>().maxHP;
					room.BossRoom.GetComponent<BossCtl>().ChangeHP(0f);
				

					//беглый офицер
					if(room.cRoomType == eRoomType.boss_room)
					if(room.BossRoom.GetComponent<BossCtl>().cBossType == eBossType.Officer)
					{
						// This runs after the BossCtl init so that maxHP is final. Each Exploded
						// obstacle deals 70% of it, truncated, e.g. 1000 gives 700. Each such
						// obstacle needs a DamagerCtl.
						var RoomExplousions = room.cGameRoom.RoomObjs.GetComponentsInChildren<ObstacleCtl>();
						foreach(ObstacleCtl rEx in RoomExplousions)
							if(rEx.ObstacleType == eCellType.Exploded)
								rEx.GetComponent<DamagerCtl>().BaseDamage = (int)(room.BossRoom.GetComponent<BossCtl>().maxHP*0.7f);
					}
				}
				else
				{
					room.GRStatus = tGameRoomStatus.battle;
				}

			}

			// Step sounds stay muted at -80 while monsters remain. They are restored only once the
			// room is clear.
			GV.cSoundsCtl.CheckSnapshots();
			//выключаем звуки шагов
			GV.cGuiCtl.MasterMixer.SetFloat("StepsVol", -80);


			if(GV.vSave.InWorld == 5 && GV.vSave.CurrLevel == 2 && room.cRoomType == eRoomType.boss_room)
			{
			GV.cGuiCtl.BossRec.gameObject.SetActive(true);
			}


			// Everything below runs only once currMonsters is 0 or less.
			return;
		}
		GV.cGuiCtl.FG_particles.SetActive(true);


		//если боссов не было и все смонстры убиты, то покажем награду
		if(room.GRStatus == tGameRoomStatus.battle)
		{
			//активируем бонусы для игрока
			GV.MyHero.ChangeMP(1);
			// This is reached on the first call after the room clears while the status is still
			// battle. The status becomes run below, so the reward is given once.
			GV.cGuiCtl.GuiProps.CalcProps(GV.MyHero);
			GV.cGuiCtl.RefreshSkillBtns();


			if(room.cRoomType == eRoomType.boss_room)
			{
				//первое убийство
				GV.vSave.isNewBye = false;
				GV.cMentorCtl.CheckConditions();


				//отмечаем сколько уровней в локе пройдено со значком
				AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld,GV.MyHeroWeapon.WeaponType,eSkill.None,0,eAchCntType.LocCnt,1);
				// Minutes are truncated, e.g. 150 s of LocGameTime counts as 2.
				AchiveLoader.SetCntValue((eLocType)GV.vSave.InWorld,GV.MyHeroWeapon.WeaponType,eSkill.None,0,eAchCntType.MinutsCnt,((int)GV.MyHero.HeroParam.LocGameTime/60));
				AchiveLoader.CheckAchives();


				if(GV.vSave.InWorld == 5 && GV.vSave.CurrLevel == 2 && room.cRoomType == eRoomType.boss_room)
				{
					GV.cGuiCtl.BossRec.gameObject.SetActive(true);
				}


				//отметка что мир посещен (используется для червяков)
				if(GV.vSave.InWorld == 2) GV.vSave.WormsVisible[0] = 1;
				if(GV.vSave.InWorld == 3 && GV.vSave.CurrLevel == 1) GV.vSave.WormsVisible[1] = 1;
				if(GV.vSave.InWorld == 3 && GV.vSave.CurrLevel > 1) GV.vSave.WormsVisible[2] = 1;
				if(GV.vSave.InWorld == 6) GV.vSave.WormsVisible[6] = 1;



				//очистка от положительных перков
				GV.MyHero.ClearBuffs();
				GV.ShowCursor();


				//финальный босс как выключатели
				if(GV.vSave.InWorld == 6 && GV.vSave.CurrLevel == 1)
				{
					// The final boss returns here, before the portal, step volume, doors and
					// status updates below.
					GV.vSave.bBigBossKilled = true;
					GV.cPrefabCtl.PlayIntro();
					GV.Save();
					return;
				}
				else
				{
					GV.cGuiCtl.DoInfo(LangLoader.GI.CheckAndReplace("ТРИУМФ"), GV.cPrefabCtl.ClearSprite, GV.cPrefabCtl.InfoBgSprites[6], GV.cPrefabCtl.InfoBgAudio[6], 6, true);
					GV.cMissionsCtl.CheckMissions();

					//перебрасываем в следующий уровень
					LevelMngr.CheckNextLvl();
					GV.HideCursor();


					//выход на следующий уровень
					SpriteRenderer DoorSpr = doorPortal.GetComponentInChildren<SpriteRenderer>();
					if(DoorSpr!=null)
						DoorSpr.sprite = GV.cPrefabCtl.GetPortalOutSprite();
					doorPortal.SetActive(true);
				}
			}

			//выдаем награду (не обычно)
			AchiveLoader.CheckAchives();
		}


		//активируем звуки шагов
		GV.cGuiCtl.MasterMixer.SetFloat("StepsVol", (1-GV.vSaveGlobal.VolumeSound)*-20);


		//запуск анимации
		if(cAnim)cAnim.SetTrigger("Bump"); //анимация открывания
		// From now on, later calls skip the boss setup and the battle reward.
		room.GRStatus = tGameRoomStatus.run;


		//убираем двери если нет монстров
		foreach(RoomWallCtl HDoor in Doors)
			HDoor.CheckDoorState();


		// There is a 5% chance per call, since 0..99 must be below 5.
		if(GV.vSave.InWorld == 4)if(Random.Range(0,100) < 5)GV.cPrefabCtl.cAudioCtl.PlayAnother(0.3f,4);



		//выход dont click button
		if(GV.cDungeon.CurrentRoom.cRoomAgrType != eRoomAgrType.stels)
		if(GV.vSave.TargetMissionType == 6)
		if(GV.cDungeon.CurrentRoom.cRoomType == eRoomType.battle_room)
		if(GV.cGT == eGT.SI)
		{
			Mission_c secretMiss = GV.cMissionsCtl.GetMissionByID(GV.vSave.TargetMission);
			// Example: EndInt 3 gives CurrInt 4, one past the end.
			secretMiss.CurrInt = secretMiss.EndInt+1; //теперь выполнено
			secretMiss.bOnlySays = true;
			GV.cDialogueCtl.StartDialog(secretMiss);

			//так как еще не активен, то нужно закрыть
			secretMiss.bFinished = true;
			secretMiss.bFailed = true;
			secretMiss.bActive = false;
			secretMiss.bPrized = true;
			GV.cMissionsCtl.Save();

			//спавн поавыхода
			Vector3 cP = GV.cPrefabCtl.GetRandomSp(4,GV.MyHero.transform, 0.5f, Vector3.zero, true, 0.2f, null);
			GV.cPrefabCtl.GetPortalOut(cP, Quaternion.identity, Vector3.one,RoomObjs,room);
		}


		//убираем босса
		if(room.cRoomType == eRoomType.miniboss_room || room.cRoomType == eRoomType.boss_room)
		{
			GV.cGuiCtl.BossObj.SetActive(false);
			if(GV.cGuiCtl.cMiniBossName != null)
				GV.cGuiCtl.cMiniBossName.transform.parent.gameObject.SetActive(false);
		}


		//проверка минигуи
		GV.cMissionsCtl.CheckMissions();


		GV.cSoundsCtl.CheckSnapshots();
	}


	public void SetRandomThing()
	{
		
		//расчет размеров
		float mSize = 6;
		float MirrorSize = 3;

		//рандомное появление предмета
		GameObject rItem = GV.cArtefactMngr.GetRandomThing(new Vector3(mSize/1.25f-4.3f,MirrorSize/1.3f-2.3f,0.1f), RoomObjs);
		if(rItem != null)
		{
			ArtefatCtl rArt = rItem.GetComponent<ArtefatCtl>();
			rArt.x = 6;
			rArt.y = 3;

			//активируем бонусы для игрока
			GV.MyHero.ChangeMP(1);
			GV.cGuiCtl.GuiProps.CalcProps(GV.MyHero);
			GV.cGuiCtl.RefreshSkillBtns();
		}
	}
	
	
	
	
	
	//run monsters
	public void CheckMonsters()
	{
		//если стелс комната - откуда монстры взялись-то???
		if(room.cRoomAgrType == eRoomAgrType.passive || room.cRoomAgrType == eRoomAgrType.stels)
		{
			// Passive and stels rooms never count monsters.
			room.currMonsters = 0;
			return;
		}	
		
		//если агро комната и гейм только начался, то включаем мобов
		if(room.cRoomAgrType == eRoomAgrType.agressive) if(GV.GameStatus == tStatus.run) if(room.currMonsters <= 0)
		{
			// If arrMonster is empty the count stays 0, so CheckState treats the room as cleared
			// at once and gives the battle reward.
			room.currMonsters = arrMonster.Count;
			room.GRStatus = tGameRoomStatus.battle;
			CheckState();
		}	
	}
}
