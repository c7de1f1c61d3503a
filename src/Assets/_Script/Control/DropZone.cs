using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Ячейка: слот экипировки, ячейка инвентаря, строка списка имен
/// </summary>
public class DropZone : MonoBehaviour, IDropHandler
{
    public tDropZone TypeDropZone;              //Слот героя (HeroCtl.EquipArt)
    public int SelIdx;                          //Номер в списке
    public CanvasGroup cCanvasGroup;            //Выделение прозрачностью, может не быть
    public Image spSelect;                      //Выделение
    public Image spEquip;                       //Надето, может не быть
    public Image spNew;                         //Новый, может не быть
    public Image spArtSprite;                   //Картинка артефакта
    public ArtefactString sArtStr;              //Артефакт в ячейке
    public Text texParamCnt;                    //Параметр
    public Text texBuffCnt;                     //Бафф
    public Text texOverCnt;
    public Text SomeText;                       //Текст строки (имя)
    public Draggable cAttached;                 //Предмет в ячейке
    public bool isPossible;                     //Можно бросить перетаскиваемый предмет

    public void OnDrop(PointerEventData eventData)
    {
        if (GV.SelectedItem != null && isPossible)
        {
            GV.SelectedItem.cDropZone = this;
        }
    }
}
