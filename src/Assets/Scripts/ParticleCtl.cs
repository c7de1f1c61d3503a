/*
 * Damages each MonsterBody collider the skill particles enter, once per object, with the sibling
 * DamagerCtl's BaseDamage and SkillType, and only while the game status is run.
 */
using UnityEngine;
using System.Collections.Generic;

// Частицы скилла: урон DamagerCtl монстрам, которых касаются (по разу)
public class ParticleCtl : MonoBehaviour {
	public eSkill SkillType;
	List<GameObject> DamagedOBJ = new List<GameObject>();

	void OnTriggerEnter(Collider TargetCol) {
		if(GV.GameStatus != tStatus.run) return;
		if(!TargetCol.gameObject.CompareTag("MonsterBody") || DamagedOBJ.Contains(TargetCol.gameObject)) return;
		MonsterCtl cMonster = TargetCol.gameObject.GetComponent<MonsterCtl>();
		// Invulnerable monsters are not recorded, so a later entry can still hit them.
		if(cMonster != null && (!cMonster.bVulnerable || !cMonster.bBulletVulnerable)) return;
		DamagedOBJ.Add(TargetCol.gameObject);
		HP_ctl cHP = TargetCol.gameObject.GetComponent<HP_ctl>();
		if(cHP != null) cHP.ChangeHP(GetComponent<DamagerCtl>().BaseDamage, false, SkillType);
	}
}
