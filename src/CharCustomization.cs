using System;
using UnityEngine;

/// <summary>
/// Puts the chosen character under the model root and shows the player's look on it: the
/// character's child objects named Hair{id} and Cloth{id} are shown only for the current ids, and
/// the hair takes the current hair colour. Changes go straight into the shared PlayerData.
/// </summary>
public class CharCustomization : MonoBehaviour
{
	const string kHairPrefix = "Hair";
	const string kClothPrefix = "Cloth";

	#region Editor Properties
	[SerializeField]
	Transform m_modelRoot;

	/// <summary>
	/// PlayerOne and PlayerTwo take their pick from the local game cache; any other value takes the
	/// player's own character.
	/// </summary>
	[SerializeField]
	EnumGameMode m_player = EnumGameMode.SinglePlayer;
	#endregion

	#region Variables
	GameObject m_characterInstance;
	#endregion

	#region Properties
	PlayerData Data
	{
		get { return MonoSingleton<GameSettings>.Instance.PlayerData; }
	}
	#endregion

	#region Public Methods
	public CharacterCustomizationDatabase GetCustomizationDatabase()
	{
		return MonoSingleton<GameSettings>.Instance.CharacterCustomization;
	}

	public void LoadCharacterProps()
	{
		CharacterData character = FindCharacter(GetCharacterId());
		if (character == null || character.Prefab == null)
		{
			Debug.LogError("No character to load.");
			return;
		}

		if (m_characterInstance != null)
		{
			Destroy(m_characterInstance);
		}

		Transform root = m_modelRoot != null ? m_modelRoot : transform;
		m_characterInstance = (GameObject)Instantiate(character.Prefab, root.position, root.rotation);
		m_characterInstance.transform.SetParent(root, true);

		ShowLook();
	}

	public void NextHair()
	{
		Data.CurrentHairId = Step(GetCustomizationDatabase().Hairs, Data.CurrentHairId, 1);
		ShowLook();
	}

	public void PreviousHair()
	{
		Data.CurrentHairId = Step(GetCustomizationDatabase().Hairs, Data.CurrentHairId, -1);
		ShowLook();
	}

	public void NextHairColor()
	{
		Data.CurrentHairColorId = Step(GetCustomizationDatabase().HairColors, Data.CurrentHairColorId, 1);
		ShowLook();
	}

	public void PreviousHairColor()
	{
		Data.CurrentHairColorId = Step(GetCustomizationDatabase().HairColors, Data.CurrentHairColorId, -1);
		ShowLook();
	}

	public void NextClothing()
	{
		SelectClothing(Data.CurrentSex, CurrentSkin(), 1);
	}

	public void PreviousClothing()
	{
		SelectClothing(Data.CurrentSex, CurrentSkin(), -1);
	}

	public void SetSex(bool isMale)
	{
		SelectClothing(isMale ? SexType.Male : SexType.Female, CurrentSkin(), 0);
	}

	public void SetSkinColor(bool isWhite)
	{
		SelectClothing(Data.CurrentSex, isWhite ? SkinType.White : SkinType.Dark, 0);
	}
	#endregion

	#region Private Methods
	int GetCharacterId()
	{
		if (m_player == EnumGameMode.PlayerOne)
		{
			return MonoSingleton<GameSettings>.Instance.LocalCache.PlayerOneCharacterId;
		}
		if (m_player == EnumGameMode.PlayerTwo)
		{
			return MonoSingleton<GameSettings>.Instance.LocalCache.PlayerTwoCharacterId;
		}
		return Data.CurrentCharacterId;
	}

	/// <summary>
	/// An unknown id falls back to the first character.
	/// </summary>
	CharacterData FindCharacter(int id)
	{
		CharacterData[] chars = MonoSingleton<GameSettings>.Instance.Data.Chars;
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i].Id == id)
			{
				return chars[i];
			}
		}
		return chars.Length > 0 ? chars[0] : null;
	}

	SkinType CurrentSkin()
	{
		CharacterCustomizationDatabase.ClothAndSkinItem cloth = GetCustomizationDatabase().FindClothAndSkin(Data.CurrentClothId);
		return cloth != null ? cloth.SkinType : SkinType.White;
	}

	/// <summary>
	/// Id of the entry step places away from the current one, wrapping around.
	/// </summary>
	static int Step(CharacterCustomizationDatabase.CustomizationItem[] items, int currentId, int step)
	{
		if (items.Length == 0)
		{
			return currentId;
		}
		int index = CharacterCustomizationDatabase.IndexOf(items, currentId);
		return items[Wrap(index + step, items.Length)].Id;
	}

	static int Wrap(int index, int count)
	{
		return ((index % count) + count) % count;
	}

	/// <summary>
	/// Takes the nearest outfit in the step's direction drawn for that sex and skin; a step of 0
	/// keeps the current outfit when it fits.
	/// </summary>
	void SelectClothing(SexType sex, SkinType skin, int step)
	{
		CharacterCustomizationDatabase.ClothAndSkinItem[] items = GetCustomizationDatabase().ClothesAndSkins;
		int index = CharacterCustomizationDatabase.IndexOf(items, Data.CurrentClothId);
		int direction = step < 0 ? -1 : 1;

		for (int i = Math.Abs(step); i <= items.Length; i++)
		{
			CharacterCustomizationDatabase.ClothAndSkinItem item = items[Wrap(index + direction * i, items.Length)];
			if (item.Sex == sex && item.SkinType == skin)
			{
				Data.CurrentSex = sex;
				Data.CurrentClothId = item.Id;
				break;
			}
		}

		ShowLook();
	}

	void ShowLook()
	{
		if (m_characterInstance == null)
		{
			return;
		}

		CharacterCustomizationDatabase.HairColorItem hairColor = GetCustomizationDatabase().FindHairColor(Data.CurrentHairColorId);
		ShowParts(m_characterInstance.transform, hairColor);
	}

	void ShowParts(Transform parent, CharacterCustomizationDatabase.HairColorItem hairColor)
	{
		foreach (Transform part in parent)
		{
			if (part.name.StartsWith(kHairPrefix))
			{
				bool isCurrent = part.name == kHairPrefix + Data.CurrentHairId;
				part.gameObject.SetActive(isCurrent);
				if (isCurrent && hairColor != null)
				{
					foreach (MeshRenderer hairRenderer in part.GetComponentsInChildren<MeshRenderer>())
					{
						if (hairRenderer.sharedMaterial != null)
						{
							hairRenderer.material.color = hairColor.Color;
						}
					}
				}
			}
			else if (part.name.StartsWith(kClothPrefix))
			{
				part.gameObject.SetActive(part.name == kClothPrefix + Data.CurrentClothId);
			}
			else
			{
				ShowParts(part, hairColor);
			}
		}
	}
	#endregion
}
