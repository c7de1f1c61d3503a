/*
 * Keeps timed curses on one unit in ten slots indexed by the tCurse value. Init must run first: it
 * allocates the slots and starts CalcTimer, which ticks once per second while the game runs and
 * the unit is alive. CurseStart fills or refreshes a slot and may spawn its effect. A non-hero
 * unit can get a CurseDef; for that curse, CalcTimer calls ChangeHP with the negated maxHP instead
 * of the curse's damage, and CurseStart spawns no effect.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class cCurseType
{
	public float CurseTime;
	public Color DmgColor;
	/// <summary>
	/// 1000 for freeze and stun, 10 for poison and slowly; zeroed when the curse runs out.
	/// </summary>
	public int MoveWeakness;
	public int BaseDamage;
	/// <summary>
	/// Marks that the one-time damage near the end of the curse has been applied.
	/// </summary>
	public bool bDamaged;
	public eSkill CurseSkill;
}

public class CurseCtl : MonoBehaviour {

	tCurse CurseType;

	public cCurseType[] aCurse;

	public float Weakness;
	public float CurseTimer;
	public float CurseTimerCooldown = 5;
	public Color ColorDamage;

	public Color tmpColorDamage;

	public int needDamage;

	public bool Damaged;
	public bool Cursing;
	public GameObject[] aCurseEffectSpawn;

	AudioCtl cAudioCtl;
	GameObject go;
	Transform tr;
	HP_ctl cHPCtl;
	Animator cAnim;
	public SpriteRenderer spCurseDef;
	public Transform[] aCurseSp;
	public tCurse CurseDef;
	public HeroCtl cHeroCtl;

	public void Init () {
		go = gameObject;
		tr = transform;
		cAudioCtl = go.GetComponent<AudioCtl>();
		cHPCtl = go.GetComponent<HP_ctl>();
		cAnim = go.GetComponent<Animator>();
		cHeroCtl = go.GetComponent<HeroCtl>();
		// Slots are indexed by casting tCurse, so every curse value used must be below 10.
		aCurse = new cCurseType[10];
		for (int i = 0; i < 10; i++) {
			aCurse[i] = new cCurseType();
		}
		aCurseEffectSpawn = new GameObject[10];
		// An inspector-filled array is kept. A fresh one holds only nulls, so CurseStart spawns no
		// effects.
		if (aCurseSp.Length == 0) aCurseSp = new Transform[10];
		if (spCurseDef != null && GV.cPrefabCtl != null) spCurseDef.sprite = GV.cPrefabCtl.ClearSprite;

		// Two independent rolls of 0–2 match in 3 of 9 cases, a one-in-three chance. The cast then
		// picks a tCurse value from 1 to 6, and weak is turned back into none.
		if (Random.Range (0, 3) == Random.Range (0, 3) && cHeroCtl == null) {
			CurseDef = (tCurse) Random.Range (1, 7);
			if (CurseDef != tCurse.weak) {
				Sprite tmpSP = GV.cPrefabCtl.CurseSprites[(int) CurseDef];
				if (tmpSP != null && spCurseDef != null) {
					spCurseDef.sprite = tmpSP;
				}
			} else CurseDef = tCurse.none;
		}

		StartCoroutine (CalcTimer());
	}

	IEnumerator CalcTimer () {
		while (true) {
			if (GV.GameStatus == tStatus.run && !cHPCtl.killed) {
				int i = 0;
				while (i < 10) {
					if (aCurse[i].CurseTime > 0) {
						aCurse[i].CurseTime--;
						// Fires once when time drops below 2. A 5-second curse goes 4, 3, 2, 1 and
						// fires on the fourth tick; slide never fires.
						if (aCurse[i].CurseTime < 2 && !aCurse[i].bDamaged && i != (int) tCurse.slide) {
							if ((int) CurseDef == i) {
								GV.cPrefabCtl.cAudioCtl.PlayAnother (0.2f, 1);
								cHPCtl.ChangeHP (- (int) cHPCtl.maxHP, false, eSkill.None, eDamageType.none);
							}
							else cHPCtl.ChangeHP (aCurse[i].BaseDamage, true, aCurse[i].CurseSkill);
							aCurse[i].bDamaged = true;
						}
						// Poison also deals damage on every tick.
						if (i == (int) tCurse.poison) {
							if ((int) CurseDef == i) {
								cHPCtl.ChangeHP (- (int) cHPCtl.maxHP, false, eSkill.None, eDamageType.none);
							}
							else cHPCtl.ChangeHP (aCurse[i].BaseDamage, true, aCurse[i].CurseSkill);
						}
						// On expiry, movement weakness, the damage multiplier and the effect
						// object are cleared.
						if (aCurse[i].CurseTime <= 0) {
							aCurse[i].MoveWeakness = 0;
							cHPCtl.aDamageMultiplier[i] = 0;
							if (aCurseEffectSpawn[i] != null) DestroyObject (aCurseEffectSpawn[i].gameObject);
						}
					}
					i++;
				}
			}
			yield return new WaitForSeconds (1);
		}
	}

	public void CurseStart (int cDamage, tCurse cCurseType, Color cColorDamage, float cCurseTime, eSkill cSkill = eSkill.None) {
		// The effect is spawned only when the slot is idle, has no effect, has a spawn point and
		// prefab, and is not the CurseDef.
		if (aCurse[(int) cCurseType].CurseTime <= 0 && aCurseEffectSpawn[(int) cCurseType] == null && aCurseSp[(int) cCurseType] != null && GV.cPrefabCtl.CurseAnim[(int) cCurseType] != null && CurseDef != cCurseType) {
			GameObject tmpGO = Instantiate (GV.cPrefabCtl.CurseAnim[(int) cCurseType], aCurseSp[(int) cCurseType].position, aCurseSp[(int) cCurseType].rotation);
			tmpGO.transform.parent = aCurseSp[(int) cCurseType];
			tmpGO.transform.localScale = aCurseSp[(int) cCurseType].localScale;
			if (!tmpGO.activeSelf) tmpGO.SetActive (true);
			if (tmpGO.GetComponent<AudioCtl>()) tmpGO.GetComponent<AudioCtl>().PlayStart (0.2f);
			aCurseEffectSpawn[(int) cCurseType] = tmpGO;
		}

		// Each call restarts the timer and re-arms the one-time damage, so repeated hits extend
		// the curse.
		aCurse[(int) cCurseType].CurseTime = cCurseTime;
		aCurse[(int) cCurseType].DmgColor = cColorDamage;
		aCurse[(int) cCurseType].BaseDamage = cDamage;
		aCurse[(int) cCurseType].CurseSkill = cSkill;
		if (cHPCtl.currMonster != null && cHPCtl.currMonster.cBossCtl != null) {
			// Bosses take half damage for a third of the time. For example, 50 and 5 s become 25
			// and about 1.67 s, so damage fires on the first tick and the curse expires on the
			// second.
			aCurse[(int) cCurseType].BaseDamage = cDamage/2;
			aCurse[(int) cCurseType].CurseTime = cCurseTime/3;
		}
		if (cHeroCtl != null) {
			// Heroes get half the time: 5 s becomes 2.5 s, so damage fires on the first tick.
			aCurse[(int) cCurseType].CurseTime = cCurseTime/2;
		}
		aCurse[(int) cCurseType].bDamaged = false;
		if (cCurseType == tCurse.freeze || cCurseType == tCurse.stun) aCurse[(int) cCurseType].MoveWeakness = 1000;
		if (cCurseType == tCurse.poison || cCurseType == tCurse.slowly) aCurse[(int) cCurseType].MoveWeakness = 10;
		// Weak sets the multiplier to 2 and force sets it to 0.5; CalcTimer zeroes it on expiry.
		if (cCurseType == tCurse.weak) cHPCtl.aDamageMultiplier[(int) cCurseType] = 2;
		if (cCurseType == tCurse.force) cHPCtl.aDamageMultiplier[(int) cCurseType] = 0.5f;

	}
}
