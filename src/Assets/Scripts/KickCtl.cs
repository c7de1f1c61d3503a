/*
 * Lets the hero's kick weapon pick this object up and the punch weapon knock it away and damage
 * it, then settles the object once it stops moving. Start caches the Rigidbody and the optional
 * MonsterCtl that the other two methods use. Attached and Kicked are the state shared between the
 * trigger handler and FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;


public class KickCtl : MonoBehaviour {
    GameObject go;
    public Transform tr;
    public bool isEnemyObj;
    DamagerCtl cDamagerCtl;

    public Rigidbody Rigi;
    public bool Kicked;
    public bool Attached;
    public MonsterCtl cMonsterCtl;
    List<HP_ctl> DamagedOBJ = new List<HP_ctl>();

    void Start () {
        go = this.gameObject;
        tr = this.transform;
        cDamagerCtl = go.GetComponent<DamagerCtl>();
        Rigi = this.gameObject.GetComponent<Rigidbody>();
        cMonsterCtl = this.gameObject.GetComponent<MonsterCtl>();
    }
	
    /// <summary>
    /// Once both velocity components drop below 0.2 after a kick, clears Kicked. For objects
    /// without MonsterCtl it also makes the body kinematic, which freezes it.
    /// </summary>
    void FixedUpdate () {
        if (Mathf.Abs(Rigi.velocity.x) < 0.2f) {
            if (Mathf.Abs(Rigi.velocity.y) < 0.2f && Attached == false && Kicked == true) {
                Kicked = false;
                if (cMonsterCtl==null)
                    Rigi.isKinematic = true;
            }
        }
    }

    void OnTriggerEnter(Collider TargetCol) {
        // The WeaponCtl may sit on the trigger object or on one of its parents.
        if (TargetCol.gameObject.CompareTag("HeroKicker")) {
            WeaponCtl cWeaponCtl = TargetCol.gameObject.GetComponent<WeaponCtl>();
            if(cWeaponCtl==null)
                cWeaponCtl = TargetCol.gameObject.GetComponentInParent<WeaponCtl>();
            if (cWeaponCtl != null) {

                // A kick weapon holding nothing attaches this object to itself and makes the
                // object kinematic.
                if (cWeaponCtl.Attached == null && cWeaponCtl.WeaponType == eWeapon.Kick) {
                    Attached = true;
                    Kicked = true;
                    cWeaponCtl.Attached = this;
                    Rigi.isKinematic = true;

                }
                // A punch launches the object along the trigger's right axis with force 1000. It
                // then applies the weapon's BaseDamageEffect through HP_ctl, which must be on this
                // object.
                if (cWeaponCtl.WeaponType == eWeapon.Punch) {
                    Debug.Log(cWeaponCtl);
                    Rigi.isKinematic = false;
                    Rigi.AddForce(TargetCol.transform.right * 1000);
                    Attached = false;
                    Kicked = true;
                    go.GetComponent<HP_ctl>().ChangeHP(cWeaponCtl.BaseDamageEffect, false, eSkill.None, eDamageType.none);
                }
            }
            

        }
    }
}
