/*
 * Holds two serializable data classes for a hero: tHeroParam keeps stats and time values, and
 * tHeroProps keeps the Coints, Key and MP counts, each filled by its constructor.
 */
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine;
using System.Security.Cryptography;
using System;
using UnityEngine.Audio;

[System.Serializable]
public class tHeroParam
{
	public int Move;
	public int AttackDamage;
	public int Knowledge;
	public int AttackRange;
	public int Luck;
	public int MaxHP;
	public float GameTime;
	public float LocGameTime;
	public float BuffRoom = -1;
	/// <summary>
	/// GameTime and LocGameTime are not set here, so they start at 0. BuffRoom stays -1 unless the
	/// last argument is passed.
	/// </summary>
	public tHeroParam(int cMove, int cAttackDamage, int cKnowledge, int cAttackRange, int cLuck, int cMaxHP, float cBuffRoom = -1)
	{
		this.Move = cMove;
		this.AttackDamage = cAttackDamage;
		this.Knowledge = cKnowledge;
		this.AttackRange = cAttackRange;
		this.Luck = cLuck;
		this.MaxHP = cMaxHP;
		this.BuffRoom = cBuffRoom;
	}
}

[System.Serializable]
public class tHeroProps
{
	public int Coints;
	public int Key;
	public int MP;
	public tHeroProps(int cCoints, int cKey, int cMP)
	{
		this.Coints = cCoints;
		this.Key = cKey;
		this.MP = cMP;
	}
}
