/*
 * Runs the character customization panel. Each button handler changes one part of the character
 * through CharCustomization, then refreshes the buy button from the customization held in the
 * player data. LoadUICustomizeCharacter or SetupCustomization must run first: they bind the
 * character and take the snapshot that CancelCustomization restores. The button shows the summed
 * price of any unowned hair and clothing and buys them, or shows Select when everything is owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICustomizeCharacterController : MonoBehaviour
{
	[SerializeField]
	private Button m_buyButton;

	private UIController m_uiController;
	private CharCustomization m_characterCustomization;
	private CustomizationData m_currentCustomizationData;
	/// <summary>
	/// Snapshot taken on load or setup. Cancelling, and a purchase that fails at click time, put
	/// this setup back.
	/// </summary>
	private CustomizationData m_previousCustomizationData;
	private PlayerData m_playerData;

	private void Start()
	{
		m_playerData = MonoSingleton<GameSettings>.Instance.PlayerData;
	}

	public void LoadUICustomizeCharacter(UIController ui, PlayerManager player)
	{
		m_characterCustomization = player.GetComponent<CharCustomization>();
		// Only logs the missing component; the method carries on and binds the UI controller
		// anyway.
		if (m_characterCustomization == null)
		{
			Debug.LogError("Could not find character.");
		}

		m_uiController = ui;

		// Both fields start from the same saved setup. The current one is replaced on every
		// refresh, while the previous one stays as the cancel target.
		m_currentCustomizationData = m_playerData.GetCustomizationData();
		m_previousCustomizationData = m_playerData.GetCustomizationData();
	}

	public void UpdateDataAndUI()
	{
		// Re-reads the setup from the player data on every refresh.
		m_currentCustomizationData = m_playerData.GetCustomizationData();

		Debug.Log(string.Format("- UPDATE DATA AND UI - HairID: {0}, HairColorId: {1}, SkinAndClothes: {2}",
			m_currentCustomizationData.HairId, m_currentCustomizationData.HairColorId, m_currentCustomizationData.SkinAndClothId));

		// The price sums only the parts not yet owned. An unowned cloth at 100 with owned hair
		// gives 100; both unowned at 100 and 50 gives 150.
		int price = 0;
		if (!m_playerData.HasPurchasedCloth(m_currentCustomizationData.SkinAndClothId))
		{
			price += m_characterCustomization.GetCustomizationDatabase().FindClothAndSkin(m_currentCustomizationData.SkinAndClothId).Price;
		}

		if (!m_playerData.HasPurchasedHair(m_currentCustomizationData.HairId))
		{
			price += m_characterCustomization.GetCustomizationDatabase().FindHair(m_currentCustomizationData.HairId).Price;
		}

		// A positive price turns the button into a buy button labelled with the amount. It is
		// enabled only when the player can afford that amount; otherwise its listeners are removed
		// and it is disabled.
		if (price > 0)
		{
			m_buyButton.GetComponentInChildren<Text>().text = string.Format("{0} {1}", price, SmartLocalization.LanguageManager.Instance.GetTextValue("Coins"));
			
			if (m_playerData.CanPurchase(price))
			{
				m_buyButton.interactable = true;

				m_buyButton.onClick.RemoveAllListeners();
				m_buyButton.onClick.AddListener(
					() => {
						// The lambda captures this refresh's price, and the RemoveAllListeners
						// above keeps only that one.
						BuyCustomizationSetup(price);
					}
				);
			}
			else
			{
				m_buyButton.onClick.RemoveAllListeners();
				m_buyButton.interactable = false;
			}
		}
		else
		{
			// A price of 0 means every shown part is owned, so the button only selects the setup.
			m_buyButton.interactable = true;
			m_buyButton.GetComponentInChildren<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("Select");

			m_buyButton.onClick.RemoveAllListeners();
			m_buyButton.onClick.AddListener(
				() => {
					SelectCustomizationSetup();
				}
			);
		}
	}

	/// <summary>
	/// Restores the snapshot, reloads the character's props and closes the panel.
	/// </summary>
	public void CancelCustomization()
	{
		m_playerData.SelectCustomization(m_previousCustomizationData);
		m_characterCustomization.LoadCharacterProps();

		m_uiController.ShowCharacterCustomization(false);
	}

	private void SelectCustomizationSetup()
	{
		m_playerData.SelectCustomization(m_currentCustomizationData);

		m_uiController.ShowCharacterCustomization(false);

		UpdateDataAndUI();
	}

	private void BuyCustomizationSetup(int price)
	{
		// Affordability is checked again at click time. If the coins no longer cover the price,
		// the whole edit is cancelled.
		if (m_playerData.CanPurchase(price))
		{
			m_playerData.Buy(price);
			m_playerData.PurchaseCustomization(m_currentCustomizationData);

			m_uiController.ShowCharacterCustomization(false);
		}
		else
		{
			CancelCustomization();
		}

		// The refresh runs in both branches, so newly owned parts show Select afterwards.
		UpdateDataAndUI();
	}

	/// <summary>
	/// Each editing method changes one part and then recomputes the price and the button.
	/// </summary>
	public void SetSex(bool isMale)
	{
		m_characterCustomization.SetSex(isMale);
		UpdateDataAndUI();
	}

	public void SetSkin(bool isWhite)
	{
		m_characterCustomization.SetSkinColor(isWhite);
		UpdateDataAndUI();
	}

	public void NextHair()
	{
		m_characterCustomization.NextHair();
		UpdateDataAndUI();
	}

	public void PreviousHair()
	{
		m_characterCustomization.PreviousHair();
		UpdateDataAndUI();
	}

	public void NextClothes()
	{
		m_characterCustomization.NextClothing();
		UpdateDataAndUI();
	}

	public void PreviousClothes()
	{
		m_characterCustomization.PreviousClothing();
		UpdateDataAndUI();
	}

	public void NextHairColor()
	{
		m_characterCustomization.NextHairColor();
		UpdateDataAndUI();
	}

	public void PreviousHairColor()
	{
		m_characterCustomization.PreviousHairColor();
		UpdateDataAndUI();
	}

	public void SetupCustomization()
	{
		m_currentCustomizationData = m_playerData.GetCustomizationData();
		m_previousCustomizationData = m_playerData.GetCustomizationData();

		UpdateDataAndUI();
	}
}
