/*
 * Fills a grid of drop-zone cells with draggable artefact buttons, one id per cell in list order.
 * A cell's existing button is reused when it already shows the same artefact; otherwise a copy of
 * the template is made. Init may run before Start, so it collects the cells itself when the array
 * is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuiGridCtl : MonoBehaviour
{
    public DropZone[] Cells;
    public Transform CellsParent;
    public GameObject goNext;
    public GameObject goPrior;
    public GameObject preItem;
    public Text teCount;
    /// <summary>
    /// Index of the cell for the current id; Init resets it to -1 so the first increment yields 0.
    /// </summary>
    private int LastCellId = 0;
    public int CurrPage = 0;
    public int CountPage = 0;

    // Use this for initialization
    void Start()
    {
        CellInit();
    }

    void CellInit()
    {
        Cells = CellsParent.GetComponentsInChildren<DropZone>();
        CurrPage = 1;
    }

    public void Init(List<int> aItems, int[] aNotItems)
    {
        LastCellId = -1;
        if (Cells.Length == 0)
        {
            CellInit();
        }

        // Hide every attached button first, so cells not refilled below stay blank.
        foreach (var cell in this.Cells)
        {
            if (cell.cAttached)
            {
                cell.cAttached.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < aItems.Count; i++)
        {
            // The index advances even for excluded ids, leaving their cell empty; ids beyond the
            // last cell are skipped, e.g. 5 ids and 3 cells show only the first 3.
            LastCellId++;
            if (LastCellId >= Cells.Length)
            {
                continue;
            }
            if (MyTools.ArrContains(aNotItems, aItems[i]))
            {
                continue;
            }

            ArtefactString artstring = GV.cArtefactMngr.GetArtStrById(aItems[i]);

            GameObject NewItem;
            bool existAlready = false;
            if (Cells[LastCellId].cAttached && Cells[LastCellId].cAttached.cArtBtn.cArtefactString.ArtID == aItems[i])
            {
                existAlready = true;
            }
            if (!existAlready)
            {
                NewItem = Instantiate(preItem);
                NewItem.SetActive(true);
                // Parenting under the cell and zeroing local position centres the button in it.
                NewItem.transform.parent = Cells[LastCellId].transform;
                NewItem.transform.localPosition = Vector2.zero;
                NewItem.transform.localScale = preItem.transform.localScale;
            }
            else
            {
                NewItem = Cells[LastCellId].cAttached.gameObject;
                NewItem.SetActive(true);
            }
            NewItem.GetComponent<GuiBtn>().gID = artstring.ArtID;
            NewItem.GetComponent<GuiBtn>().cBtnImage.sprite = GV.cArtefactMngr.GetArtSprite(artstring);
            NewItem.GetComponent<GuiBtn>().cArtefactString = artstring;

            Cells[LastCellId].cAttached = NewItem.GetComponent<Draggable>();
            // Tells the drag code which cell to return the button to.
            NewItem.GetComponent<Draggable>().parentToReturnTo = Cells[LastCellId].transform;
        }
    }

    public void OnNextClick()
    {
    }

    public void OnPriorClick()
    {
    }
}
