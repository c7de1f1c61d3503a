/*
 * Unity component that only stores a damage type and a base damage amount.
 */
using UnityEngine;

public class DamagerCtl : MonoBehaviour
{
    public eDamageType DamageType;
    public int BaseDamage = 50;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
