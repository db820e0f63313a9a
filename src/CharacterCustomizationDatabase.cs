using System;
using UnityEngine;

/// <summary>
/// Every hair, hair colour and clothes-and-skin choice with its price. One clothes-and-skin entry
/// holds both the outfit and the skin it is drawn on.
/// </summary>
public class CharacterCustomizationDatabase : ScriptableObject
{
	[Serializable]
	public class CustomizationItem
	{
		public int Id;
		public int Price;
	}

	[Serializable]
	public class HairColorItem : CustomizationItem
	{
		public Color Color;
	}

	[Serializable]
	public class ClothAndSkinItem : CustomizationItem
	{
		public SexType Sex;
		public SkinType SkinType;
	}

	public CustomizationItem[] Hairs;
	public HairColorItem[] HairColors;
	public ClothAndSkinItem[] ClothesAndSkins;

	public CustomizationItem FindHair(int id)
	{
		return Find(Hairs, id);
	}

	public HairColorItem FindHairColor(int id)
	{
		return Find(HairColors, id);
	}

	public ClothAndSkinItem FindClothAndSkin(int id)
	{
		return Find(ClothesAndSkins, id);
	}

	/// <summary>
	/// Position of the entry with that id, or -1.
	/// </summary>
	public static int IndexOf(CustomizationItem[] items, int id)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].Id == id)
			{
				return i;
			}
		}
		return -1;
	}

	static T Find<T>(T[] items, int id) where T : CustomizationItem
	{
		int index = IndexOf(items, id);
		return index < 0 ? null : items[index];
	}
}
