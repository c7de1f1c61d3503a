using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Экран конца игры: заголовок и счетчики забега
/// </summary>
public class GuiTheEndCtl : MonoBehaviour
{
    public Text TheEndText;                     //Заголовок
    public Text texCntItems;                    //Собрано артефактов
    public Text texCntMonsters;                 //Убито монстров
    public Text texCntMissions;                 //Выполнено миссий

    /// <summary>
    /// Заполнение счетчиков из статистики забега
    /// </summary>
    public void Init()
    {
        texCntItems.text = AchiveLoader.GetCntValueRun(eLocType.None, eWeapon.None, eSkill.None, 0, eAchCntType.ArtCnt).ToString();
        texCntMonsters.text = AchiveLoader.GetCntValueRun(eLocType.None, eWeapon.None, eSkill.None, 0, eAchCntType.DoodCnt).ToString();
        texCntMissions.text = AchiveLoader.GetCntValueRun(eLocType.None, eWeapon.None, eSkill.None, 0, eAchCntType.MissionCnt).ToString();
    }
}
