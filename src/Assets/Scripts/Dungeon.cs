/*
 * Builds and starts one level of a room-based dungeon. Init prepares the display, loads the save,
 * recreates the hero and sizes the level from the saved world and level. It then calls
 * GenerateDungeon, which lays out Room nodes on a grid and gives each a type and aggression. Last,
 * GenerateGameRooms creates a scene object per room and fills it with obstacles, monsters and
 * bosses. The max_ and curr_ fields are caps and counters that GenerateDungeon resets and
 * GetValidRomType uses up, so types must be set before rooms are built. State is shared through
 * the GV globals, and Start registers this component as GV.cDungeon.
 */
using UnityEngine;
using System.Collections;
 

public class Dungeon : MonoBehaviour {
	//BOLD Configurations
	public int DUNGEON_SIZE_X = 20;
	public int DUNGEON_SIZE_Y = 20;
	/// <summary>
	/// Spacing between room centres in world units: a room at grid cell (3, 2) is placed at (42,
	/// 18).
	/// </summary>
	public int ROOM_SIZE_X = 14;
	public int ROOM_SIZE_Y = 9;
	/// <summary>
	/// Init overwrites this from the saved world and level; GetValidRomType turns the room whose
	/// rID equals it into the boss room.
	/// </summary>
	public int ROOMS_MAX = 4;
	public int DungeonLevel = 1;
	/// <summary>
	/// GetValidRomType starts at try 1 and returns eRoomType.none once the count passes this, so
	/// each room gets at most 8 random draws.
	/// </summary>
	int MAX_TRIES = 8;
	
	public GameObject RoomBasicPrefab;
	
	/// <summary>
	/// Indexed [x, y]; empty cells are null, and every loop over the grid skips them.
	/// </summary>
	public Room[,] rooms;
	/// <summary>
	/// Slot 0 holds the live hero; ChangeSuit destroys every entry and rebuilds the array.
	/// </summary>
	public GameObject[] Heroes;
	public GameObject[] AvaibleHeroes;
	public Room bossRoom;
	public Room questRoom;
	public Room firstRoom;
	
	public Room CurrentRoom;
	public Transform PrefabsObj;

    /// <summary>
    /// Per-type caps drawn in GenerateDungeon; the matching curr_ counters below record how many
    /// rooms of each type GetValidRomType has handed out.
    /// </summary>
    public int max_battle_room = 0;
    public int max_lumber_room = 0;
    public int max_science_room = 0;
    public int max_shop_room = 0;
    public int max_boss_room = 0;
    public int max_alchemy_room = 0;
    public int max_library_room = 0;
    public int max_arcade_room = 0;
    public int max_secret_room = 0;
    public int max_miniboss_room = 0;
    public int max_quest_room = 0;
    public int max_quest_end_room = 0;

    public int curr_battle_room = 0;
    public int curr_lumber_room = 0;
    public int curr_science_room = 0;
    public int curr_shop_room = 0;
    public int curr_boss_room = 0;
    public int curr_alchemy_room = 0;
    public int curr_library_room = 0;
    public int curr_arcade_room = 0;
    public int curr_secret_room = 0;
    public int curr_miniboss_room = 0;
    public int curr_quest_room = 0;
    public int curr_quest_end_room = 0;

    public GameObject cControllsHelp;
    public GameObject cGG;
    public GameObject goPortalScreen;
    public GameObject goPortalScreenSSI;
    
    /// <summary>
    /// Shows the loading screen that fits the game mode; Init hides it again once the level is
    /// built.
    /// </summary>
    void Start() {
        GV.cDungeon = this;
        if(GV.cGT == eGT.SI) {
            if(goPortalScreenSSI) {
                goPortalScreenSSI.SetActive(true);
            }
        }
        else {
            if(goPortalScreen) {
                goPortalScreen.SetActive(true);
            }
        }
    }
    public void Init() {
        GV.GameStatus = tStatus.init;
        foreach(GameObject go in GV.cPrefabCtl.goLoops) {
            if(go != null)
                go.SetActive(false);
        }
        if(GV.cGT == eGT.SI) {
            goPortalScreenSSI.SetActive(true);
        }
        else
            goPortalScreen.SetActive(true);
        // Fixes the frame rate at 30 with vsync off, which Unity needs for targetFrameRate to take
        // effect, and drops anti-aliasing and shadow cascades.
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;
        QualitySettings.antiAliasing = 0;
        QualitySettings.shadowCascades = 0;
        QualitySettings.shadowDistance = 15;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        PrefabsObj.gameObject.SetActive(false);
        GV.cAllControllers.Init();

        // Picks the world loop from the world value held before GV.Load; InWorld is set again
        // after the load.
        GV.vSave.InWorld = GV.vSave.CurrWorld;
        if(GV.vSave.InWorld < GV.cPrefabCtl.goLoops.Length)
            if(GV.cPrefabCtl.goLoops[GV.vSave.InWorld] != null)
                GV.cPrefabCtl.goLoops[GV.vSave.InWorld].SetActive(true);

        // Runs up to its first yield here, setting the camera size; the rest runs at end of frame,
        // after Init has created the hero it reads.
        StartCoroutine(WaitForScreenChange(false));

        GV.Load();
        GV.vSave.InWorld = GV.vSave.CurrWorld;

        GV.cLogCtl.Init();

        ChangeSuit();

        // Room target by world and level, e.g. world 3 level 2 gives 15 + 4 + 2 = 21; world 4
        // level 2 gives 23 + 6 + 6 = 35; world 5 level 1 gives 24 - 10 = 14; world 2 level 1 gives
        // 18 + 7 = 25; worlds 1 and 6 get 1.
        ROOMS_MAX = 15 + (GV.vSave.CurrWorld - 1) * 2 + GV.vSave.CurrLevel;
        if(GV.vSave.CurrWorld == 1 || GV.vSave.CurrWorld == 6)
            ROOMS_MAX = 1;
        if(GV.vSave.CurrWorld == 4)
            ROOMS_MAX += (GV.vSave.CurrWorld - 1) * 2 + (GV.vSave.CurrLevel * 3);
        if(GV.vSave.CurrWorld == 5)
            ROOMS_MAX -= 10;
        if(GV.vSave.CurrWorld == 2)
            ROOMS_MAX += 7;
        
        // Types must be assigned before GenerateGameRooms, which names and fills each room by its
        // type.
        GenerateDungeon();
        GenerateGameRooms();
        
        // Hero and camera rig start at the first room's centre; the hero's z of -0.5 and the
        // camera's z of -100 keep their depth order.
        GV.MyHero.transform.position = new Vector3(GV.cDungeon.firstRoom.go.transform.position.x, GV.cDungeon.firstRoom.go.transform.position.y, -.5f);

        Camera.main.transform.parent.position = new Vector3(firstRoom.go.transform.position.x, firstRoom.go.transform.position.y, -100);

        GV.cGuiCtl.Init();
        GV.cDialogueCtl.Init();
        GV.cPrefabCtl.Init();
        GV.cControlCaptionCTL.Init();
        
        LangLoader.GI.FindAndReplace();
        
        GV.GameStatus = tStatus.run;
        
        // The starting room is put back into its init state so CheckState runs its entry logic
        // once the game status is run.
        CurrentRoom.GRStatus = tGameRoomStatus.init;
        CurrentRoom.cGameRoom.CheckState();

        if(GV.cGT == eGT.SI) {
            goPortalScreenSSI.SetActive(false);
        }
        else
            goPortalScreen.SetActive(false);

        // Only a fresh run in world 1 starts the intro mission with music muted, e.g. world 1
        // level 1 starts mission 11. It also shifts the hero 2.45 left and 1.2 up inside the room.
        if(GV.vSave.isNewBye && GV.vSave.CurrWorld == 1) {
            GV.cGuiCtl.SetMusicVol(0);
            GV.cMissionsCtl.StartMission(GV.vSave.CurrWorld * 10 + GV.vSave.CurrLevel, true, false, eMisType.Normal);            
            GV.MyHero.Tr.localPosition = new Vector3(CurrentRoom.cGameRoom.tr.localPosition.x - 2.45f, CurrentRoom.cGameRoom.tr.localPosition.y + 1.2f, GV.MyHero.Tr.localPosition.z);
        }
        else {
            GV.cGuiCtl.ShowTransition();
        }

        if(GV.vSave.isNewBye) {
            GV.vSave.isNewBye = false;
            Vector3 vVector = new Vector3(Random.Range(-4.5f, 4.5f), Random.Range(-2.3f,2.3f), .1f);
            GV.cArtefactMngr.GetArt(GV.MyHero.DefWeaponId, vVector, CurrentRoom.cGameRoom.RoomObjs);

            AchiveLoader.SetCntValue((eLocType)GV.vSave.CurrWorld, GV.MyHeroWeapon.WeaponType, eSkill.None, 0, eAchCntType.LocCnt, 1, false);

            GV.Save();
        }

        if(GV.vSave.CurrWorld == 2) {
            AchiveLoader.CheckAchives();
            GV.Save();
        }

        // The big boss dialog plays only while bBigBossSaw is false; the flag is set before the
        // coroutine starts.
        if(GV.vSave.CurrWorld == 6) {
            if(!GV.vSave.bBigBossSaw) {
                GV.vSave.bBigBossSaw = true;
                StartCoroutine(ShowAndWaitDialog());
            }
        }
        GV.ShowCursor();
	}
    /// <summary>
    /// Hides the GUI, pauses after half a second, and after 1.5 more seconds starts mission 71. It
    /// polls every 0.3 seconds until that mission is inactive, then saves missions and restores the
    /// GUI and run state.
    /// </summary>
    IEnumerator ShowAndWaitDialog() {
        GV.cGuiCtl.GuiBody.SetActive(false);
        yield return new WaitForSeconds(.5f);
        GV.GameStatus = tStatus.pause;
        yield return new WaitForSeconds(1.5f);
        GV.cMissionsCtl.StartMission(71, true, false, eMisType.Normal);
        Mission_c tmpM = GV.cMissionsCtl.GetMissionByID(71, false);
        while (tmpM.bActive == true) {
            yield return new WaitForSeconds(.3f);
        }
        yield return null;
        GV.cMissionsCtl.Save();
        GV.cGuiCtl.GuiBody.SetActive(true);
        GV.GameStatus = tStatus.run;
    }
    /// <summary>
    /// Replaces the hero with the prefab chosen by the saved suit index, keeping its position and
    /// optionally saving the old hero first. It rewires the HP and MP bars from the GUI controller,
    /// then calls Init on the new hero.
    /// </summary>
    public void ChangeSuit(bool bNeedClone = false) {
        Vector3 HeroPos = Vector3.zero;
        if(GV.MyHero != null) {
            HeroPos = GV.MyHero.transform.position;
            if(bNeedClone)
                GV.MyHero.Save();
        }
        // Destroys every hero in the array, not only slot 0.
        foreach(GameObject go in GV.cDungeon.Heroes) {
            if(go != null) {
                Destroy(go);
            }
        }
        cGG = AvaibleHeroes[GV.vSave.currSuitIdx];

        GameObject HeroObj =Instantiate(cGG, Vector3.zero, Quaternion.identity);
        if(!HeroObj.activeSelf)
            HeroObj.SetActive(true);
        // The array is rebuilt with 10 slots and only slot 0 filled.
        GV.cDungeon.Heroes = new GameObject[10];
        GV.cDungeon.Heroes[0] = HeroObj;
        GV.MyHero = GV.cDungeon.Heroes[0].GetComponent<HeroCtl>();
        HeroObj.GetComponent<HP_ctl>().currHpBar = GV.cGuiCtl.GuiHpBar;
        GV.MyHero.currMpBar = GV.cGuiCtl.GuiMpBar;
        HeroObj.GetComponent<HP_ctl>().HPBarImage = GV.cGuiCtl.HeroHpBar;
        HeroObj.GetComponent<HP_ctl>().MPBarImage = GV.cGuiCtl.HeroMPBar;
		

        // The clone was created at the origin, so a zero position needs no restore; on the first
        // call from Init, GV.MyHero is null and the hero stays at the origin until Init moves it.
        if (HeroPos != Vector3.zero) {
            GV.MyHero.transform.position = HeroPos;}
        GV.MyHero.Init();
    }

    public void DoChangeStatus() {
        StartCoroutine(ieDoChangeStatus());
    }

    /// <summary>
    /// After 3 seconds the hero is healed to full HP, the save is written and the game resumes.
    /// </summary>
    IEnumerator ieDoChangeStatus() {
        yield return new WaitForSeconds(3);
        GV.MyHero.cHPCtl.currHP = GV.MyHero.cHPCtl.maxHP;
        GV.Save();
        GV.GameStatus = tStatus.run;
    }
    
    /// <summary>
    /// Drops 100 random artefacts at random points within ±4.5 by ±2.7 of the current room.
    /// </summary>
    public void GiveMeArts() {
        for(int i = 0; i < 100; i++) {
            Vector3 vVector = new Vector3(Random.Range(-4.5f, 4.5f), Random.Range(-2.7f, 2.7f), .1f);
            GV.cArtefactMngr.GetRandomArt(vVector, CurrentRoom.cGameRoom.RoomObjs,true);
        }
    }

    /// <summary>
    /// Sets the orthographic camera size from the aspect ratio, then reapplies the resolution
    /// captured at the start if fullscreen. It also refreshes skill buttons, hero stats and sound
    /// snapshots.
    /// </summary>
    IEnumerator WaitForScreenChange(bool fullscreen) {
        int width = Screen.currentResolution.width;
        int height = Screen.currentResolution.height;

        // Aspect 1.55 and wider gives 3.8 and narrower than 1.34 gives 4.6. Between them the size
        // is 3.8 - (aspect - 1.55) / 2, e.g. 1.45 gives 3.85.
        if((float)Screen.width / (float)Screen.height >= 1.55f) {
            Camera.main.orthographicSize = 3.8f;
        }
        else if((float)Screen.width / (float)Screen.height < (1.34f)) {
            Camera.main.orthographicSize = 4.6f;
        }
        else {
            Camera.main.orthographicSize = 3.8f - ((((float)Screen.width / (float)Screen.height)) - (1.55f)) / 2;
        }
        // Everything after this yield runs a frame later, once Init has finished and GV.MyHero
        // exists.
        yield return new WaitForEndOfFrame();
        if(Screen.fullScreen)
            Screen.SetResolution(width, height, Screen.fullScreen);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GV.cGuiCtl.RefreshSkillBtns();
        GV.cGuiCtl.GuiProps.CalcProps(GV.MyHero);
        
        GV.cSoundsCtl.CheckSnapshots();
    }

    /// <summary>
    /// Resets caps and counters, places the first room in a random cell and has it generate its
    /// children. It then walks the whole grid to give each room a type and an aggression mode.
    /// </summary>
    public void GenerateDungeon() {
        
        // Integer Random.Range excludes its upper bound, so (1, 3) yields 1 or 2, (5, 9) yields 5
        // to 8, and (4, 7) yields 4 to 6; a cap of 1000 battle rooms never binds on a 400-cell
        // grid.
        max_battle_room = 1000;
        max_lumber_room = Random.Range(1, 3);
        max_science_room = Random.Range(1, 3);
        max_shop_room = Random.Range(1, 3);
        max_boss_room = 1;
        max_alchemy_room = Random.Range(5, 9);
        max_library_room = 1;
        max_arcade_room = Random.Range(4, 7);
        max_secret_room = Random.Range(1, 3);
        // With equal bounds Random.Range returns the bound, so the miniboss cap is always 3.
        max_miniboss_room = Random.Range(3, 3);
        max_quest_room = 1;
        max_quest_end_room = 1;

        curr_battle_room = 0;
        curr_lumber_room = 0;
        curr_science_room = 0;
        curr_shop_room = 0;
        curr_boss_room = 0;
        curr_alchemy_room = 0;
        curr_library_room = 0;
        curr_arcade_room = 0;
        curr_secret_room = 0;
        curr_miniboss_room = 0;
        curr_quest_room = 0;
        curr_quest_end_room = 0;

        // A new grid drops any rooms from a previous generation.
        rooms = new Room[DUNGEON_SIZE_X, DUNGEON_SIZE_Y];
        int x = Random.Range(0, DUNGEON_SIZE_X);
        int y = Random.Range(0, DUNGEON_SIZE_Y);
        firstRoom = AddRoom(null, x, y);
        CurrentRoom = firstRoom;
        firstRoom.GenerateChildren();
#region generateBOSS
        // Rooms are visited in grid order, not in creation order.
        foreach(Room room in rooms) {
            if(room == null)
                continue;
            
            // A boss room marks its parent as boss_coins; skipping such rooms keeps that mark when
            // the parent is visited after the child.
            if(room.cRoomType == eRoomType.boss_coins)
                continue;
            
            room.cRoomType = GetValidRomType(1, room);
            if(room.IsFirstNode())
                room.cRoomType = eRoomType.first_Tutorial;
            // In world 6 every room becomes a boss room, including the first, because this check
            // comes after the first-room override.
            if(GV.vSave.CurrWorld == 6)
                room.cRoomType = eRoomType.boss_room;


            // The boss room's parent is marked only outside world 6.
            if(room.cRoomType == eRoomType.boss_room && GV.vSave.CurrWorld != 6) {
                room.parent.cRoomType = eRoomType.boss_coins;
            }
            // Only battle rooms get object layouts; GenerateGameRooms later spawns from
            // RoomObjects.
            if(room.cRoomType == eRoomType.battle_room) {
                room.GenerateRoomObj();
            }
            // In SI mode aggression follows the mission type: 3, 4, 5 and 7 give a coin flip, 2 is
            // aggressive and 6 is stealth. Other types leave the room's current value. Boss and
            // miniboss rooms are set to aggressive last.
            if(GV.cGT == eGT.SI) {
                if(GV.vSave.TargetMissionType == 4 || GV.vSave.TargetMissionType == 3 || GV.vSave.TargetMissionType == 5 || GV.vSave.TargetMissionType == 7) {
                    if(Random.Range(0, 100) < 50)
                        room.cRoomAgrType = eRoomAgrType.agressive;
                    else
                        room.cRoomAgrType = eRoomAgrType.passive;
                }
                if(GV.vSave.TargetMissionType == 2)
                    room.cRoomAgrType = eRoomAgrType.agressive;

                if(GV.vSave.TargetMissionType == 6) {
                    room.cRoomAgrType = eRoomAgrType.stels;
                }

                if(room.cRoomType == eRoomType.boss_room || room.cRoomType == eRoomType.miniboss_room) {
                    room.cRoomAgrType = eRoomAgrType.agressive;
                }
            }
            else
                room.cRoomAgrType = eRoomAgrType.agressive;
        }
#endregion generateBOSS
    }

	/// <summary>
	/// Draws a random room type and applies rID slots, leaf rules, game-mode rules and per-type
	/// caps. If the result is none, it retries with try count + 1.
	/// </summary>
	public eRoomType GetValidRomType(int num_tries, Room cRoom) {
        if(num_tries > MAX_TRIES) {
			return eRoomType.none;
		} else {
			eRoomType type = MyTools.GetRandomEnum<eRoomType>(1);

            // Rooms with children are forced to battle rooms; the rID branches below can still
            // override this.
            if(cRoom.HasChildren()) 
                type = eRoomType.battle_room;
            if(type == eRoomType.quest_end && GV.cGT == eGT.SI)
                type = eRoomType.battle_room;

            // One quest room, on a non-first room with rID 1 to 4 that has children.
            if(cRoom.parent != null && cRoom.rID < 5 && curr_quest_room == 0 && cRoom.HasChildren()) {
                curr_quest_room++;
                type = eRoomType.quest_room;
            }
            else if(cRoom.rID > 5 && cRoom.rID < 10 && curr_science_room == 0 && (cRoom.HasChildren() == false && GV.cGT != eGT.SI)) {
                // One science room, on a leaf with rID 6 to 9, outside SI mode.
                curr_science_room++;
                type = eRoomType.science_room;
            }
            else if(cRoom.rID > 10 && cRoom.rID < 15 && curr_quest_end_room == 0 && (cRoom.HasChildren() == false) && 
                (GV.cGT == eGT.SI && GV.vSave.TargetMissionType > 2)) {
                // For an SI leaf with rID 11 to 14 and mission type above 2, quest_end is placed
                // on the gateway's class level, else with a 2 in 5 chance (1 or 2 out of 1 to 5).
                // If that fails, the drawn type is kept without the cap checks below.
                if(GV.vSave.CurrLevel == GV.vSave.GatewaysClass[GV.vSave.TargetGateway] || Random.Range(1, 6) < 3) {
                    curr_quest_end_room++;
                    type = eRoomType.quest_end;
                }
            }
            else
                switch(type) {
                    // Each capped type counts itself or becomes none to force a retry; shop and
                    // miniboss rooms also need a leaf.
                    case eRoomType.battle_room:
                        if(curr_battle_room < max_battle_room) curr_battle_room++;
						else type = eRoomType.none;
						break;
					case eRoomType.lumber_room:
                        if(curr_lumber_room < max_lumber_room) curr_lumber_room++;
						else type = eRoomType.none;
						break;
					case eRoomType.science_room:
                        if(curr_science_room < max_science_room && GV.cGT != eGT.SI) curr_science_room++;
						else type = eRoomType.none;
						break;
					case eRoomType.alchemy_room:
                        if(curr_alchemy_room < max_alchemy_room) curr_alchemy_room++;
						else type = eRoomType.none;
						break;
                    case eRoomType.secret_room:
                        if(curr_secret_room < max_secret_room) curr_secret_room++;
                        else type = eRoomType.none;
                        break;
                    case eRoomType.arcade_room:
                        if(curr_arcade_room < max_arcade_room) curr_arcade_room++;
                        else type = eRoomType.none;
                        break;
                    case eRoomType.shop_room:
                        if(curr_shop_room < max_shop_room && cRoom.HasChildren() == false) curr_shop_room++;
                        else type = eRoomType.none;
                        break;
                    case eRoomType.miniboss_room:
                        if((curr_miniboss_room < max_miniboss_room) && cRoom.HasChildren() == false) curr_miniboss_room++;
                        else type = eRoomType.none;
                        break;
                    // Any type without a case, such as library, quest or boss, falls back to
                    // battle.
                    default:
                        type = eRoomType.battle_room;
                        break;
                }
            
            // Only drawn boss types are converted; the rID check below comes after this, so SI
            // still gets its boss room.
            if(type == eRoomType.boss_room && GV.cGT == eGT.SI)
                type = eRoomType.battle_room;
            
            // The room with rID equal to ROOMS_MAX becomes the single boss room, except in world
            // 1. If it had just taken the quest slot, the quest counter is given back so another
            // room can claim it.
            if((cRoom.rID == ROOMS_MAX && curr_boss_room == 0 && GV.vSave.CurrWorld != 1)) {
                if(type == eRoomType.quest_room) curr_quest_room--;
				curr_boss_room++;
				type = eRoomType.boss_room;
			}            
            if(type == eRoomType.science_room && GV.cGT == eGT.SI)
                type = eRoomType.battle_room;
            
            // After 8 rejected draws the room keeps eRoomType.none, and GenerateGameRooms names it
            // by the default case.
            if(type != eRoomType.none)
                return type;
			return GetValidRomType(num_tries+1,cRoom);
		}
	}
    
    /// <summary>
    /// Instantiates the room prefab at each room's grid position and links GameRoom and Room both
    /// ways. It then names the room, spawns obstacles, doodles, bosses and an obelisk, and marks
    /// rooms without monsters as clear.
    /// </summary>
    void GenerateGameRooms() {
        if(!RoomBasicPrefab.activeSelf)
            RoomBasicPrefab.SetActive(true);
        foreach(Room room in rooms) {
            if(room == null)
                continue;
            // Grid cell times room size gives the world position.
            float roomX = room.x * ROOM_SIZE_X;
            float roomY = room.y * ROOM_SIZE_Y;

            GameObject goRoom =	Instantiate(RoomBasicPrefab, new Vector3(roomX, roomY, 0), Quaternion.identity);
            GameRoom cGameRoom = goRoom.GetComponent<GameRoom>();

            cGameRoom.room = room;

            room.cGameRoom = cGameRoom;
            room.go = goRoom;
            // When several rooms share a type, bossRoom and questRoom end up as the last such room
            // in grid order.
            switch(room.cRoomType) {
                case eRoomType.battle_room:
                    goRoom.name = "Battle Room " + room.x + " " + room.y;
					break;
				case eRoomType.lumber_room:
                    goRoom.name = "Lumber Room";
					break;
				case eRoomType.science_room:
                    goRoom.name = "Science Room";
					break;
				case eRoomType.shop_room:
                    goRoom.name = "Shop Room";
                    break;
                case eRoomType.quest_room:
                    questRoom = room;
                    goRoom.name = "Quest Room";
                    break;
                case eRoomType.quest_end:
                    questRoom = room;
                    goRoom.name = "Quest Room end";
                    break;
                case eRoomType.miniboss_room:
                    goRoom.name = "Miniboss Room";
                    break;
                case eRoomType.secret_room:
                    goRoom.name = "Secret Room";
                    break;
                case eRoomType.alchemy_room:
                    goRoom.name = "Alchemy Room";
                    break;
                case eRoomType.arcade_room:
                    goRoom.name = "Arcade Room";
                    break;
				case eRoomType.boss_room:
					bossRoom = room;
                    goRoom.name = "Boss Room";
					break;
                case eRoomType.boss_coins:
					bossRoom = room;
                    goRoom.name = "Boss Coins Room";
					break;
				default :
                    goRoom.name = "Room " + room.x + " " + room.y;
					break;
			}
            if(room.IsFirstNode())
                goRoom.name = "First room " + room.x + " " + room.y;
            // Init runs before any object is spawned into the room.
            cGameRoom.Init();

            // Doodle budget, e.g. world 2 level 3 gives Random.Range(2, 6), so 2 to 5 doodles;
            // world 1 level 1 always gives 2.
            int iObx = Random.Range(2, GV.vSave.CurrWorld + GV.vSave.CurrLevel + 1);
            // Boss-coins and quest rooms get no layout objects.
            if(room.cRoomType != eRoomType.boss_coins && room.cRoomType != eRoomType.quest_room) {
                foreach(tRoomObj rObject in room.RoomObjects) {
                    if(rObject == null)
                        continue;
                    // Once the budget is spent, further doodle cells are skipped; other cells
                    // still spawn.
                    if(iObx <= 0 && rObject.TypeRoomObj == eCellType.Doodle)
                        continue;

                    // Layout cells map to room-local coordinates, e.g. cell (0, 0) becomes (-4.51,
                    // -2.55) and cell (8, 0) about (2.10, -2.55).
                    Vector3 vVector = new Vector3((rObject.x / 1.21f) - 4.51f, (rObject.y / 1.18f) - 2.55f, .1f);
                    if(rObject.TypeRoomObj != eCellType.Doodle && rObject.TypeRoomObj != eCellType.noNo) {
                        GV.cPrefabCtl.GetRandomObstacle(rObject.TypeRoomObj, vVector, Quaternion.identity, Vector3.one, cGameRoom.RoomObjs, room);
                    }

                    if(rObject.TypeRoomObj == eCellType.Doodle) {
                        GameObject goObj = GV.cDoodlesMngr.GetRandomDood(vVector, cGameRoom.RoomObjs, room);
                        if(goObj != null) {
                            MonsterCtl mcTmp = goObj.GetComponent<MonsterCtl>();
                            // BossRoom keeps the highest-level doodle, and the earlier one wins a
                            // tie; a boss or miniboss room replaces it below.
                            if(room.BossRoom != null) {
                                if(room.BossRoom.cLevel < mcTmp.cLevel) {
                                    room.BossRoom = mcTmp;
                                }
                            }
                            else {
                                room.BossRoom = mcTmp;
                            }

                            iObx--;
                        }
                    }
                }
            }
            // In SI mode a miniboss appears below the gateway's class level and the boss at it.
            // Elsewhere a miniboss appears before the world's last level and the boss on it, e.g.
            // level 5 of a 5-level world.
            if(room.cRoomType == eRoomType.boss_room) {
                GameObject goObs;
                if(GV.cGT == eGT.SI) {
                    if(GV.vSave.CurrLevel < GV.vSave.GatewaysClass[GV.vSave.TargetGateway]) {
                        goObs = GV.cDoodlesMngr.GetRandomMiniBoss(new Vector3(.5f, 0f, .1f), cGameRoom.RoomObjs, room);
                    }
                    else {
                        goObs = GV.cDoodlesMngr.GetBoss(new Vector3(.5f, 0f, .1f), cGameRoom.RoomObjs, room);
                    }
                }
                else {
                    if(GV.vSave.CurrLevel < GV.vSave.mLevels[GV.vSave.CurrWorld-1].Length) {
                        goObs = GV.cDoodlesMngr.GetRandomMiniBoss(new Vector3(.5f, 0f, .1f), cGameRoom.RoomObjs, room);
                    }
                    else {
                        goObs = GV.cDoodlesMngr.GetBoss(new Vector3(.5f, 0f, .1f), cGameRoom.RoomObjs, room);
                    }
                }
                MonsterCtl mcTmp = goObs.GetComponent<MonsterCtl>();
                room.BossRoom = mcTmp;
            }

            if(room.cRoomType == eRoomType.miniboss_room) {
                GameObject goObs = GV.cDoodlesMngr.GetRandomMiniBoss(new Vector3(.5f, 0f, .1f), cGameRoom.RoomObjs, room);
                MonsterCtl mcTmp = goObs.GetComponent<MonsterCtl>();
                room.BossRoom = mcTmp;
            }

            // Every room gets an obelisk for its type, placed in front at z -0.5.
            GV.cPrefabCtl.GetRandomObelisk(room.cRoomType, new Vector3(.5f, 0f, -.5f), Quaternion.identity, Vector3.one, cGameRoom.RoomObjs, room);
            if(GV.cGT == eGT.SI) { 
                cGameRoom.CheckMonsters();
            }
            // A room whose monster count is still zero here starts out clear.
            room.isClear = room.currMonsters == 0;
        }
        // The template is active only while it is cloned, so the copies start active and the
        // template itself stays hidden.
        if(RoomBasicPrefab.activeSelf)
            RoomBasicPrefab.SetActive(false);
    }
    
    /// <summary>
    /// Stores the room in its cell, replacing whatever was there, and numbers it by the room count
    /// after insertion.
    /// </summary>
    public Room AddRoom(Room parent, int x, int y) {
		Room temp = new Room(parent, x, y);
		rooms[x,y] = temp;
		// rID is 1-based creation order: the first room gets 1. If the cell was already occupied,
		// the count does not grow and the new room repeats the last rID.
		temp.rID = GetCountRooms();
		return temp;
	}
	
	/// <summary>
	/// Scans every cell, so each AddRoom costs DUNGEON_SIZE_X * DUNGEON_SIZE_Y checks (400 on the
	/// default grid).
	/// </summary>
	public int GetCountRooms() {
		int count = 0;
		foreach(Room room in rooms) {
			if(room!=null)
				count++;
		}
		return count;
	}

    /// <summary>
    /// Sets the global shutdown flag when the application quits.
    /// </summary>
    void OnApplicationQuit() {
        GV.isShuttingDown = true;
    }
}
