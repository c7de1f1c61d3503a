//Режим игры: имя входит в ключи сохранений (GV.SaveName, GV.GlobalSaveName)
public enum eGT { ZT, SI, single }
public enum tGameType { easy }
public enum tStatus { none, init, run, pause, prize, end, CamMove, SceneWorlds, SceneWorldsRun, Computer }
public enum eNameStatsType { SelectName, SelectLang, EnterName, ExitGame }
public enum tSuit { none }
public enum TypeOption { MainHero, Shoot }

#region Rooms
//Порядок как в Dungeon.max_*: индекс в RoomMiniSprites, Obelisks, RoomWalls
public enum eRoomType { none, battle_room, lumber_room, science_room, shop_room, boss_room, alchemy_room, library_room, arcade_room, secret_room, miniboss_room, quest_room, quest_end, boss_coins, first_Tutorial }
public enum eRoomAgrType { agressive, passive, stels }
//none и HalfVisible меньше 2
public enum eRoomVisType { none, HalfVisible, FullVisible, Hidden }
//Индекс в GameObjContainers стены комнаты
public enum eRoomWallType { wall, door }
//GameRoom.Doors[(int)DoorType - 1]
public enum eDoorType { non, Left, Down, Right, Up }
//Индекс в Obstacles / ObstaclesExpl
public enum eCellType { none, Unbreakable, Destroyable, TreasureStone, TreasureGold, TreasureWooden, Exploded, Doodle, Spikes, Poison, Killer, Ravine, Ice, noNo }
public enum tGameRoomStatus { run, init, battle, doodleSay, end }
public enum tChests { opened, one_key, stone, quiz }
public enum eSnapshotType { Loop = 1, Obelisks, Mini, Boss }
#endregion Rooms

#region Artefacts
public enum eArtefact { Simple, Thing, Rare, Weapon, Mod, ActiveSkill, PassiveSkill }
//Активные без "Pass" в имени, пассивные с "Pass"
public enum eSkill { None, TeslaTower, Bomb, Mines, Shield, Heal, Flamethrower, Taser, BlackHole, PassWeak, PassTime, PassTesla, PassNLP, PassFly, PassFarad }
public enum eWeapon { None, Punch, Sword, Pen, Kick }
//Значения подряд с 0 (RandomAmmo)
public enum eMod { None, Stun, Poision, Freeze, FragAmmo4, FragAmmo8, Arc, ExplAmmo, RandomAmmo, Repeller, Through, slowly, weak, Narrativ, NarrativMap }
//Слоты HeroCtl.EquipArt[14]: 1,2 активные скиллы, 3 пассивный, 5,6,7 моды, 9 оружие
public enum tDropZone { None = 0, SkillActive1 = 1, SkillActive2 = 2, SkillPassive1 = 3, Simple = 4, Mod1 = 5, Mod2 = 6, Mod3 = 7, Move = 8, AttackDamage = 9, AttackRange = 10, Knowledge = 11, Luck = 12, MaxHP = 13, SkillPassive2 = 14 }
public enum eDamageType { none, HeroDmg, Doodledmg, BurrelDmg }
//Индекс в массивах из 10: 3 - урон каждую секунду, 9 - без урона в конце (торможение)
public enum tCurse { none = 0, freeze = 1, stun = 2, poison = 3, slowly = 4, weak = 5, force = 6, slide = 9 }
#endregion Artefacts

#region Doodles
public enum eHpStage { FullLife, GoodLife, HalfLife, LittleLife }
public enum eBossType { None, Officer, Teacher, Monk, Librarian, Calypso }
public enum eBossState { None, FullLife, HalfLife, LittleLife }
public enum eDoodAttak { None, ShotRotate, ShotExpl, Kick, Punch, Jump, Spawn, Skill, MassSkill, Glue }
public enum eDoodMove { None, Diagonal, Teleport }
public enum eDoodWeak { None, Show }
public enum eDoodDeath { None, Spawn }
#endregion Doodles

#region Missions & Achives
//Номер мира
public enum eLocType { None, World1, World2, World3, World4, World5, World6 }
//Все значения меньше 30 (с 30 счетчики монстров)
public enum eAchCntType { none, ArtCnt, ArtPercentCnt, BossCnt, DestroyedCnt, DoodCnt, DoodcoinCnt, LocCnt, LostHpCnt, MinibossCnt, MinutsCnt, MinutsAll, MissionCnt, NarrativeCnt, NarrativePercentCnt, QuizCnt, RunsCnt, SecretsCnt }
public enum eLogObjType { Artefact, Thing, Mission, Achive }
public enum eMisType { Normal, Quiz, Action }
public enum eInfoBg { Artefact }
public enum SaveNames { none }
#endregion Missions & Achives

#region Worlds
//Worlds[(int)race - 1]
public enum eRaceType { none, AiBots, Bugzers, Harmonus, Tepton, Warmage, Shaflers }
public enum eShipClass { }
public enum eControlBtnType { }
#endregion Worlds
