using UnityEngine;
using System.Collections.Generic;

// Взрыв: урон своего DamagerCtl всем с HP_ctl в радиусе (HeroDmg - не герою, Doodledmg - не монстрам)
public class ExplotionCtl : MonoBehaviour {
	public float fRadius = 1f;

	public void Init(eDamageType cDamageType) {
		DamagerCtl cDamagerCtl = GetComponentInChildren<DamagerCtl>();
		if(cDamagerCtl == null) return; //взрыв без урона
		cDamagerCtl.DamageType = cDamageType;
		List<HP_ctl> Damaged = new List<HP_ctl>();
		foreach(Collider col in Physics.OverlapSphere(transform.position, fRadius)) {
			HP_ctl cHP = col.GetComponent<HP_ctl>();
			if(cHP == null || Damaged.Contains(cHP)) continue;
			if(cDamageType == eDamageType.HeroDmg && col.CompareTag("Hero")) continue;
			if(cDamageType == eDamageType.Doodledmg && col.CompareTag("MonsterBody")) continue;
			Damaged.Add(cHP);
			cHP.ChangeHP(cDamagerCtl.BaseDamage, false, eSkill.None, cDamageType);
		}
	}
}
