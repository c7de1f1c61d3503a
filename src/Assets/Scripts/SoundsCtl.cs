/*
 * Chooses the music mixer snapshot for the current world and room and fades to it. Start registers
 * the component globally, derives fade times from bpm and starts the world's snapshot at index 1.
 * CheckSnapshots maps the current room's type and battle status to a snapshot kind, indexes the
 * world's ssLoops by that kind, and fades only when the snapshot or world has changed.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundsCtl : MonoBehaviour
{
    float fTransitionIn;
    float fTransitionOut;
    float fQuarterNote;
    public float bpm = 4;

    public eRoomType LastGt;
    public AudioMixerSnapshot LastSnapshot;

    void Start()
    {
        GV.cSoundsCtl = this;
        // With the default bpm of 4, fQuarterNote is 12.5, so the two fade times are 12.5 and 400
        // seconds.
        fQuarterNote = 50.0f / bpm;
        fTransitionIn = fQuarterNote;
        fTransitionOut = fQuarterNote * 32f;
        if (GV.cPrefabCtl != null)
        {
            if (GV.cPrefabCtl.Worlds[GV.vSave.InWorld - 1] != null)
            {
                if (GV.cPrefabCtl.Worlds[GV.vSave.InWorld - 1].ssLoops[1] != null)
                {
                    LastSnapshot = GV.cPrefabCtl.Worlds[GV.vSave.InWorld - 1].ssLoops[1];
                    LastSnapshot.TransitionTo(fTransitionIn);
                }
            }
        }
    }
    
    public void CheckSnapshots()
    {
        LastGt = GV.cDungeon.CurrentRoom.cRoomType;

        eSnapshotType tmpType = eSnapshotType.Loop;
        if (GV.cDungeon.CurrentRoom.cRoomType == eRoomType.alchemy_room
            || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.arcade_room
            || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_coins
            || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.lumber_room
            || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.science_room
            || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.secret_room
            || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.shop_room
            || GV.cDungeon.CurrentRoom.cRoomType == eRoomType.quest_room)
        {
            tmpType = eSnapshotType.Obelisks;
        }
        // The miniboss and boss checks come after the obelisk list, so a battle in those rooms
        // replaces the default Loop kind.
        if (GV.cDungeon.CurrentRoom.cRoomType == eRoomType.miniboss_room 
            && GV.cDungeon.CurrentRoom.GRStatus == tGameRoomStatus.battle)
        {
            tmpType = eSnapshotType.Mini;
        }
        if (GV.cDungeon.CurrentRoom.cRoomType == eRoomType.boss_room
            && GV.cDungeon.CurrentRoom.GRStatus == tGameRoomStatus.battle)
        {
            tmpType = eSnapshotType.Boss;
        }
        // InWorld is 1-based, hence the minus one.
        AudioMixerSnapshot tmpSs = GV.cPrefabCtl.Worlds[GV.vSave.InWorld - 1].ssLoops[(int)tmpType];
        // A world mismatch forces a fade even when the snapshot is unchanged; the old snapshot is
        // given the short time first, then the new one the long time.
        if (LastSnapshot != tmpSs || GV.vSave.InWorld != GV.vSave.CurrWorld)
        {
            if (LastSnapshot != null)
            {
                LastSnapshot.TransitionTo(fTransitionIn);
            }
            tmpSs.TransitionTo(fTransitionOut);
        }

        LastSnapshot = tmpSs;
    }
}
