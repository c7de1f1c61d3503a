using UnityEngine;

// Обелиск комнаты: тексты миссии-обелиска, червяки наставников, награда при использовании
public class ObeliskCTL : MonoBehaviour
{
    public int SayObeliskMissionID;                 //миссия с текстами обелиска
    public GameObject[] goWorms;                    //червяки, видны по GV.vSave.WormsVisible
    [HideInInspector] public Transform cParent;     //RoomObjs комнаты
    [HideInInspector] public bool isUsed = false;


    //Инициализация
    public void Init()
    {
        isUsed = false;
        for(int i = 0; i < goWorms.Length; i++)
            if(goWorms[i] != null)
                goWorms[i].SetActive(GV.vSave.WormsVisible[i] == 1);
    }


    //использование: один раз, награда перед обелиском; в научной комнате - случайная викторина
    public void DoUse()
    {
        if(isUsed) return;
        isUsed = true;
        if(GV.cDungeon.CurrentRoom.cRoomType == eRoomType.science_room)
            GV.cMissionsCtl.StartMission(MissionLoader.GI.QuizStaff[Random.Range(0, MissionLoader.GI.QuizStaff.Count)], true, false, eMisType.Quiz);
        else
            GV.cArtefactMngr.GetRandomThing(cParent.InverseTransformPoint(transform.position) + Vector3.down, cParent);
    }
}
