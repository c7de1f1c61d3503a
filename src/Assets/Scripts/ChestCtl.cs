/*
 * Runs a chest that can be used only once. When a hero enters its trigger, an opened-type chest is
 * used while Chest_locked is set. DoUse can also be called from outside: it marks the chest used,
 * plays a sound, rolls loot and shows the open particles. GetRandomThings switches the sprite to
 * open and spawns random things and artefacts into the current room around the chest.
 */
using UnityEngine;

public class ChestCtl : MonoBehaviour {
    public Sprite Chest_close;
    public Sprite Chest_open;
    public tChests Chest_type;
    public SpriteRenderer Chest_state;

    private DamagerCtl cDamagerCtl;
    public AudioCtl cAudioCtl;
    public bool Chest_locked = true;
    public bool Used;
    public GameObject goParticleOpen;

    // Use this for initialization
    void Start() {
        // Both components are read from this same object, so any Inspector value set for cAudioCtl
        // is replaced here.
        cDamagerCtl = gameObject.GetComponent<DamagerCtl>();
        cAudioCtl = gameObject.GetComponent<AudioCtl>();
        Used = false;
        if (goParticleOpen != null) goParticleOpen.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

    }
    void OnTriggerEnter(Collider TargetCol) {
        // Used makes the chest single-use, and DoUse checks it again for callers outside this
        // class.
        if(Used) return;
        GameRoom cGameRoom = GV.cDungeon.CurrentRoom.cGameRoom;
        if(TargetCol.gameObject.CompareTag("Hero")) {
            // Hero contact never opens stone or one_key chests, because those return here, so only
            // the opened type can set needUse.
            if(Chest_type == tChests.stone || Chest_type == tChests.one_key)
                return;

            HeroCtl cHero = TargetCol.gameObject.GetComponent<HeroCtl>();
            HP_ctl cHP = TargetCol.gameObject.GetComponent<HP_ctl>();
            
            bool needUse = false;
            if(Chest_type == tChests.opened && Chest_locked) {
                needUse = true;
            }
            if(Chest_type == tChests.one_key && cHero.HeroProps.Key > 0 && Chest_locked) {
                cHero.HeroProps.Key--;
                needUse = true;
            }
            if(needUse)
                DoUse();
        }
    }
    public void DoUse() {
        if(Used) return;
        Used = true;
        cAudioCtl.PlayStart(0.2f);
        // Loot goes to GV.MyHero, which may not be the hero that touched the trigger.
        GetRandomThings(Chest_type, GV.MyHero);
        if(goParticleOpen != null) goParticleOpen.SetActive(true);
    }
    public void GetRandomThings(tChests cChests, HeroCtl cHero) {
        int istuff = 0;
        GameRoom cGameRoom = GV.cDungeon.CurrentRoom.cGameRoom;
        Chest_state.sprite = Chest_open;

        GV.cGuiCtl.GuiProps.CalcProps(cHero);

        // Integer Random.Range excludes its maximum, so opened rolls 0 to 3 and the other listed
        // types roll 0 to 6; any other type leaves istuff at 0.
        switch(cChests) {
            case tChests.opened:
                istuff = Random.Range(0, 4);
                break;
            case tChests.one_key:
                istuff = Random.Range(0, 7);
                break;
            case tChests.stone:
                istuff = Random.Range(0, 7);
                break;
            case tChests.quiz:
                istuff = Random.Range(0, 7);
                break;
        }

        // An opened chest that rolls 0 (one chance in four) gives nothing, though its sprite has
        // already changed to open.
        if(istuff < 1 && cChests == tChests.opened)
            return;

        if(istuff < 5 && cChests != tChests.quiz) {
            // Random.Range(1, 2) always returns 1, so each loop spawns exactly one item at a
            // random point near the chest.
            for(int i = 0; i < Random.Range(1, 2); i++) {
                Vector3 vVector = GV.cPrefabCtl.GetRandomSp(4, transform, .3f, Vector3.zero, true, 0.7f, null);
                GV.cArtefactMngr.GetRandomThing(vVector, cGameRoom.RoomObjs, false);
            }
        }
        // istuff never exceeds 6, so every type except opened gets an artefact; for example,
        // one_key rolling 3 gets a thing and an artefact, while quiz gets only an artefact.
        if(istuff < 8 && cChests != tChests.opened) {
            for(int i = 0; i < Random.Range(1, 2); i++) {
                Vector3 vVector = GV.cPrefabCtl.GetRandomSp(4, transform, .3f, Vector3.zero, true, 0.7f, null);
                GV.cArtefactMngr.GetRandomArt(vVector, cGameRoom.RoomObjs , false);
            }
            return;
        }
    }
}
