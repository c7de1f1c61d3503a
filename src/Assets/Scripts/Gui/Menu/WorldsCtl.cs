using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Сцена миров: выбор профиля и старт мира
/// </summary>
public class WorldsCtl : MonoBehaviour
{
    public GuiChangeName cGuiChangeName;        //Выбор имени и языка
    public GameObject goPortalScreen;           //Экран загрузки перед стартом
    public GameObject[] goWorlds;               //Миры на глобальной карте, по порядку

    void Awake()
    {
        // Registered in Awake so other objects can reach it through GV before any Start runs.
        GV.cWorldsCtl = this;
    }

    void Start()
    {
        GV.GameStatus = tStatus.SceneWorldsRun;
        if (goPortalScreen != null)
        {
            goPortalScreen.SetActive(false);
        }

        // Controllers and the global save must load before the map and name screen read them.
        // Staff names must load before a typed nickname is checked.
        GV.cAllControllers.Init();
        GV.LoadGlobal();
        ArtefactLoader.LoadArtefactStaff(); //Для проверки ников
        InitGlobalMap();
        cGuiChangeName.Init();
    }

    /// <summary>
    /// Открытые миры на глобальной карте
    /// </summary>
    public void InitGlobalMap()
    {
        for (int i = 0; i < goWorlds.Length; i++)
        {
            // World 0 is always shown. Others are shown while their index is below OpenedWorld, so
            // OpenedWorld 3 shows worlds 0, 1 and 2.
            goWorlds[i].SetActive(i == 0 || i < GV.vSave.OpenedWorld);
        }
    }

    /// <summary>
    /// Старт мира с первого уровня: сцена забега строит подземелье (RunCtl ждет tStatus.Computer)
    /// </summary>
    public void GetStart(int cWorld)
    {
        // Always restarts at level 1 and saves before switching scene.
        GV.vSave.CurrWorld = cWorld;
        GV.vSave.InWorld = cWorld;
        GV.vSave.CurrLevel = 1;
        GV.Save_worlds();

        GV.GameStatus = tStatus.Computer;
        GV.isShuttingDown = false;
        GV.isLoad = false;

        if (GV.cGT == eGT.SI)
        {
            SceneManager.LoadScene(GV.cRunSceneSSI);
        }
        else
        {
            SceneManager.LoadScene(GV.cRunScene);
        }
    }
}
