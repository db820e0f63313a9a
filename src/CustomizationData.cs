using System;

/// <summary>
/// The player's look; SkinAndClothId names one clothes-and-skin entry of the database.
/// </summary>
[Serializable]
public class CustomizationData
{
	public int HairId;
	public int HairColorId;
	public int SkinAndClothId;
	public SexType Sex;
	public SkinType SkinType;
}
