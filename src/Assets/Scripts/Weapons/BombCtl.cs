/*
 * A bomb that explodes after a delay or on first contact. Init caches components and starts the
 * countdown for the Bomb skill type only. OnTriggerEnter explodes it at once, whatever the skill
 * type, when a monster body or a bullet-layer object touches it. The explosion spawns the BombExpl
 * prefab carrying this bomb's damage, then destroys the bomb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombCtl : MonoBehaviour {
    GameObject go;
    Transform tr;
    DamagerCtl cDamagerCtl;
    AudioCtl cAudioCtl;
    public eSkill SkillType;
    float TimeExpl;
    List<GameObject> DamagedOBJ = new List<GameObject>();
    public void Init(float cTimeExpl) {
        go = this.gameObject;
        tr = transform;
        TimeExpl = cTimeExpl;
        cDamagerCtl = go.GetComponent<DamagerCtl>();
        cAudioCtl = go.GetComponent<AudioCtl>();
        if (SkillType == eSkill.Bomb)
            StartCoroutine(ieExplotion(cTimeExpl));

    }

    private void OnTriggerEnter(Collider TargetCol) {
        // Each touching object is recorded on its first entry, whatever its tag, so it can never
        // trigger the bomb again.
        if (DamagedOBJ.Contains(TargetCol.gameObject)) return;
        DamagedOBJ.Add(TargetCol.gameObject);
        if (TargetCol.gameObject.CompareTag("MonsterBody") || TargetCol.gameObject.layer == LayerMask.NameToLayer("Bullet")) {
            // Stopping the running countdown keeps it from spawning a second explosion.
            StopAllCoroutines();
            StartCoroutine(ieExplotion(0));
        }
    }

#region For Bomb
    IEnumerator ieExplotion(float cTimeExpl) {
        cAudioCtl.PlayStart(0.2f);
        yield return new WaitForSeconds(cTimeExpl);
        GameObject Expl = Instantiate(GV.cPrefabCtl.BombExpl, transform.position, transform.rotation);
        Expl.transform.rotation = Quaternion.Euler(0, 0, 0);
        Expl.GetComponentInChildren<DamagerCtl>().BaseDamage = cDamagerCtl.BaseDamage;
        Expl.GetComponent<DestroyAfter>().DestrAfter(0.6f);
        Expl.GetComponent<ExplotionCtl>().Init(eDamageType.BurrelDmg);
        if (!Expl.activeSelf) Expl.SetActive(true);
        Destroy(go);
    }
#endregion
}
