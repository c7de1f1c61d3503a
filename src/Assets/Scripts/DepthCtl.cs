/*
 * Sets this object's z depth from its vertical distance to the current room's baseline,
 * recomputing only after the object moves or while the room initializes, and only in the run or
 * camera-move states.
 */
using UnityEngine;

public class DepthCtl : MonoBehaviour
{
    GameObject go;
    Transform tr;
    Vector3 OldPosition;
    public Transform GroundTr;

    // Use this for initialization
    void Start()
    {
        go = gameObject;
        tr = transform;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (GV.GameStatus != tStatus.run && GV.GameStatus != tStatus.CamMove)
        {
            return;
        }
        if (GV.cDungeon == null || tr == null) return;

        if (GV.cDungeon.CurrentRoom == null) return;
        if (OldPosition != tr.position || GV.cDungeon.CurrentRoom.GRStatus == tGameRoomStatus.init)
        {
            OldPosition = tr.position;
            if (GroundTr != null)
            {
                // Depth is -70 plus twice the distance below the room's y minus 5.5; for example,
                // a room at y 10 and ground at y 2 give |10-5.5-2| = 2.5, so z = -65.
                tr.position = new Vector3(tr.position.x, tr.position.y, -70f + 2f * Mathf.Abs(
                    GV.cDungeon.CurrentRoom.cGameRoom.tr.position.y - 5.5f - GroundTr.position.y));
            }
            else
            {
                tr.position = new Vector3(tr.position.x, tr.position.y, -70f + 2f * Mathf.Abs(
                    GV.cDungeon.CurrentRoom.cGameRoom.tr.position.y - 5.5f - tr.position.y));
            }
        }
    }

}
