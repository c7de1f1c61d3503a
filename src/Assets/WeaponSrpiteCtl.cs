/*
 * Holds two serialized arrays of weapon sprite renderers, normal and firing.
 */
using UnityEngine;

public class WeaponSrpiteCtl : MonoBehaviour
{

    public SpriteRenderer[] SprArr = new SpriteRenderer[10];
    public SpriteRenderer[] SprArrFire = new SpriteRenderer[10];
}
