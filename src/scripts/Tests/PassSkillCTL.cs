/*
 * Holds an eSkill value; its Init and Update methods do nothing.
 */
using UnityEngine;

public class PassSkillCTL : MonoBehaviour {
    eSkill SkillType;

    void Init() {

    }

    void Update() {

    }
}
