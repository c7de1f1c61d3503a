/*
 * Lets an inventory item be dragged onto an equipment slot. OnBeginDrag takes the artefact, sets
 * GV.SelectedItem, lifts the item out of its cell, turns off its raycasts so the DropZone under
 * the pointer gets OnDrop, and highlights allowed cells. DropZone.OnDrop stores itself in
 * cDropZone when its isPossible is set. OnEndDrag puts the item back and, if a slot was stored,
 * equips through GV.cGuiInvCtl.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Предмет инвентаря, который тащат мышью на ячейку экипировки
/// </summary>
public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GuiBtn cArtBtn;                      //Кнопка предмета с артефактом
    public Transform parentToReturnTo;          //Ячейка, куда предмет вернется
    [HideInInspector]
    public DropZone cDropZone;                  //Ячейка экипировки, принявшая предмет

    /// <summary>
    /// Set only during a valid drag; while it is null, OnDrag and OnEndDrag do nothing.
    /// </summary>
    private ArtefactString cArtStr;
    private CanvasGroup cCanvasGroup;

    void Awake()
    {
        if (cArtBtn == null) cArtBtn = GetComponent<GuiBtn>();
        if (parentToReturnTo == null) parentToReturnTo = transform.parent;
        cCanvasGroup = GetComponent<CanvasGroup>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        cArtStr = GetArtStr();
        // Empty items, with no artefact or an ArtID of 0 or less, are not dragged.
        if (cArtStr == null || cArtStr.ArtID <= 0)
        {
            cArtStr = null;
            return;
        }

        cDropZone = null;
        GV.SelectedItem = this;
        // Moved up to the cell's parent so it can travel over other cells; OnEndDrag reattaches it
        // and centers it.
        transform.parent = parentToReturnTo.parent;
        //Не закрываем ячейку под курсором
        if (cCanvasGroup != null) cCanvasGroup.blocksRaycasts = false;

        //Подсветка ячеек, куда можно надеть
        GV.cGuiInvCtl.CheckCellForArt(cArtStr);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (cArtStr == null) return;

        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (cArtStr == null) return;

        transform.parent = parentToReturnTo;
        transform.localPosition = Vector3.zero;
        if (cCanvasGroup != null) cCanvasGroup.blocksRaycasts = true;
        GV.SelectedItem = null;
        GV.cGuiInvCtl.HideCell();

        if (cDropZone != null) Equip(cDropZone);

        cDropZone = null;
        cArtStr = null;
    }

    //Надеваем как с геймпада: слот, предмет в его списке, экипировка
    void Equip(DropZone cDZ)
    {
        GV.cGuiInvCtl.SelectEquip(cDZ);
        foreach (DropZone cCell in GV.cGuiInvCtl.GridInv)
        {
            // The first inventory cell with the same ArtID is equipped; if there is none, only the
            // slot stays selected.
            if (cCell.sArtStr != null && cCell.sArtStr.ArtID == cArtStr.ArtID)
            {
                GV.cGuiInvCtl.SelectInv(cCell);
                GV.cGuiInvCtl.DoEquip();
                return;
            }
        }
    }

    //Артефакт ячейки инвентаря, иначе кнопки предмета
    ArtefactString GetArtStr()
    {
        DropZone cCell = parentToReturnTo.GetComponent<DropZone>();
        if (cCell != null && cCell.sArtStr != null && cCell.sArtStr.ArtID > 0) return cCell.sArtStr;

        return cArtBtn.cArtefactString;
    }
}
