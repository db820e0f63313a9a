/*
 * Serialized description of a purchasable powerup, found by Id, whose value change applies either
 * to an action or to the score.
 */
using System;
using UnityEngine;


[Serializable]
public class PowerupData
{
	[Serializable]
	public enum EnumValueChangeType
	{
		Action,
		Score
	}
    public int Id;
    public bool IsReadyForSale;
    public string Name;
    public string Description;
    public int Price;
    public int ValueChange;
    public string ValueLabel;
    public int Cooldown;
    public int ExpirationDuration;
    public GameObject Prefab;
	public EnumValueChangeType ChangeType;
}
