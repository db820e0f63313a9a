/*
 * Drives the character selection screen for either one player or two local players, depending on
 * the last game mode saved in PlayerPrefs. Awake reads that mode and sets up the cameras,
 * viewports, field of view and scroll widgets. Start then places each scroll on its stored
 * character. Each scroll raises SnapOnCharacter when it settles, and the handlers store the
 * snapped character and rebuild the select button. In single player the button selects an owned
 * character or buys a locked one; in local multiplayer it saves both picks. Every confirming path
 * ends in ReloadToMainGame, which loads the main game scene after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterSelectionController : MonoBehaviour
{
	[SerializeField]
	private Camera m_playerOneCamera;
	[SerializeField]
	private Rect m_viewPortRectFullP1;
	[SerializeField]
	private Rect m_viewPortRectPartialP1;

	[SerializeField]
	private Camera m_playerTwoCamera;
	[SerializeField]
	private Rect m_viewPortRectFullP2;
	[SerializeField]
	private Rect m_viewPortRectPartialP2;

	[SerializeField]
	private CharacterSelectionScroll m_playerOneCharacterSelection;

	[SerializeField]
	private GameObject m_playerTwoCharacterSelectionUI;
	[SerializeField]
	private CharacterSelectionScroll m_playerTwoCharacterSelection;

	[Header("UI")]
	[SerializeField]
	private GameObject[] m_disableWhenMultiplayer;
	[SerializeField]
	private Button m_selectButton;
	[SerializeField]
	private Button m_backButton;

	[SerializeField]
	private float m_singlePlayerFov = 35.0f;
	[SerializeField]
	private float m_multiPlayerFov = 55.0f;

	/// <summary>
	/// Shared player data from GameSettings. Purchases and selection write into it before
	/// SavePlayerData persists it.
	/// </summary>
	private PlayerData m_playerData;
	private EnumGameMode m_gameMode;
	/// <summary>
	/// Filled only by the snap handlers. The select button's actions read these fields, so they
	/// rely on a snap having happened for each active scroll.
	/// </summary>
	private CharacterData m_currentSelectedCharacterP1;
	private CharacterData m_currentSelectedCharacterP2;

	private void Awake()
	{
		Input.multiTouchEnabled = true;

		m_playerData = MonoSingleton<GameSettings>.Instance.PlayerData;

		// Broadcasts the player data under the coin, score and highscore keys so that listeners
		// can refresh what they display.
		MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Coin, m_playerData);
		MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Score, m_playerData);
		MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Highscore, m_playerData);

		// Player one's scroll is subscribed in every mode; player two's only in local multiplayer,
		// below.
		m_playerOneCharacterSelection.SnapOnCharacter += PlayerOneCharacterSelection_SnapOnCharacter;

		// PlayerPrefs.GetInt returns 0 for an unset key, and the cast turns that into whichever
		// mode has value 0. A mode other than the two handled here leaves the scene as it was laid
		// out.
		m_gameMode = (EnumGameMode)PlayerPrefs.GetInt(PlayerPrefsKeys.LastGameMode);

		if (m_gameMode == EnumGameMode.SinglePlayer)
		{
			// Touch scrolling is turned on only in single player; in split screen both scrolls
			// have it turned off.
			m_playerOneCharacterSelection.SetTouchScroll(true);

			m_playerTwoCharacterSelection.gameObject.SetActive(false);
			m_playerTwoCharacterSelectionUI.SetActive(false);

			// Camera one gets the full viewport and camera two is deactivated.
			m_playerOneCamera.rect = m_viewPortRectFullP1;
			m_playerTwoCamera.gameObject.SetActive(false);

			m_playerOneCamera.fieldOfView = m_singlePlayerFov;
		}
		else if (m_gameMode == EnumGameMode.LocalMultiplayer)
		{
			m_playerOneCharacterSelection.SetTouchScroll(false);
			m_playerTwoCharacterSelection.SetTouchScroll(false);

			m_playerTwoCharacterSelection.gameObject.SetActive(true);
			m_playerTwoCharacterSelectionUI.SetActive(true);
			m_playerTwoCharacterSelection.SnapOnCharacter += PlayerTwoCharacterSelection_SnapOnCharacter;

			// Each camera gets its partial viewport and the multiplayer field of view, 55 by
			// default against 35 for single player.
			m_playerOneCamera.rect = m_viewPortRectPartialP1;
			m_playerOneCamera.fieldOfView = m_multiPlayerFov;

			m_playerTwoCamera.gameObject.SetActive(true);

			m_playerTwoCamera.rect = m_viewPortRectPartialP2;
			m_playerTwoCamera.fieldOfView = m_multiPlayerFov;

			// Hides every object listed as single-player only.
			for (int i = 0; i < m_disableWhenMultiplayer.Length; i++)
			{
				m_disableWhenMultiplayer[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Runs after Awake has set the mode, so these checks see the value read from PlayerPrefs.
	/// </summary>
	private void Start()
	{
		if (m_gameMode == EnumGameMode.SinglePlayer)
		{
			m_playerOneCharacterSelection.SetInitialCharacter(m_playerData.CurrentCharacterId);
			m_playerOneCharacterSelection.UpdateNavigationUI();
		}
		else if (m_gameMode == EnumGameMode.LocalMultiplayer)
		{
			// Local multiplayer starts each scroll on the ids held in the local cache, which
			// SetLocalMultiplayerCharacters writes.
			m_playerOneCharacterSelection.SetInitialCharacter(MonoSingleton<GameSettings>.Instance.LocalCache.PlayerOneCharacterId);
			m_playerTwoCharacterSelection.SetInitialCharacter(MonoSingleton<GameSettings>.Instance.LocalCache.PlayerTwoCharacterId);

			m_playerOneCharacterSelection.UpdateNavigationUI();
			m_playerTwoCharacterSelection.UpdateNavigationUI();
		}
	}

	/// <summary>
	/// Both snap handlers record their player's pick and then rebuild the button from the latest
	/// picks.
	/// </summary>
	private void PlayerTwoCharacterSelection_SnapOnCharacter(object sender, CharacterIdEventArgs e)
	{
		m_currentSelectedCharacterP2 = e.Character;

		UpdateCharacterScreenButtons();
	}

	private void PlayerOneCharacterSelection_SnapOnCharacter(object sender, CharacterIdEventArgs e)
	{
		m_currentSelectedCharacterP1 = e.Character;

		UpdateCharacterScreenButtons();
	}

	/// <summary>
	/// Listeners are cleared first so that each snap leaves exactly one click action on the select
	/// button.
	/// </summary>
	private void UpdateCharacterScreenButtons()
	{
		m_selectButton.onClick.RemoveAllListeners();

		if (m_gameMode == EnumGameMode.SinglePlayer)
		{
			// A character counts as owned when it is unlocked by default or its id is among the
			// player's purchases.
			if (m_currentSelectedCharacterP1.UnlockedByDefault ||
				(!m_currentSelectedCharacterP1.UnlockedByDefault && m_playerData.HasPurchasedCharacter(m_currentSelectedCharacterP1.Id)))
			{
				m_selectButton.interactable = true;
				m_selectButton.GetComponentInChildren<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("Select");
				m_selectButton.onClick.AddListener(
					() => {
						SelectCharacter();
					}
				);
			}
			else
			{
				string buyText = SmartLocalization.LanguageManager.Instance.GetTextValue("Buy");

				// The buy button stays visible but is disabled when the coins don't cover the
				// price. With "Buy" and a price of 500, the label reads "Buy 500c".
				m_selectButton.interactable = m_playerData.CanPurchase(m_currentSelectedCharacterP1.PriceToUnlock);
				m_selectButton.GetComponentInChildren<Text>().text = string.Format("{0} {1}c", buyText, m_currentSelectedCharacterP1.PriceToUnlock);
				m_selectButton.onClick.AddListener(
					() => {
						UnlockCharacter();
					}
				);
			}
		}
		else
		{
			// In local multiplayer only the save-both action is attached; the label and
			// interactable state are left as they are.
			m_selectButton.onClick.AddListener(
				() => {
					SetLocalMultiplayerCharacters();
				}
			);
		}
	}

	/// <summary>
	/// Disables the button and shows the loading text, stores both ids in the local cache and saves
	/// it, then plays both selected animations before the delayed reload.
	/// </summary>
	public void SetLocalMultiplayerCharacters()
	{
		m_selectButton.interactable = false;
		m_selectButton.GetComponentInChildren<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("Loading");

		MonoSingleton<GameSettings>.Instance.LocalCache.PlayerOneCharacterId = m_currentSelectedCharacterP1.Id;
		MonoSingleton<GameSettings>.Instance.LocalCache.PlayerTwoCharacterId = m_currentSelectedCharacterP2.Id;
		MonoSingleton<GameSettings>.Instance.LocalCache.SaveData();

		m_playerOneCharacterSelection.PlaySelectedAnimation();
		m_playerTwoCharacterSelection.PlaySelectedAnimation();

		ReloadToMainGame();
	}

	public void SelectCharacter()
	{
		m_selectButton.interactable = false;
		m_selectButton.GetComponentInChildren<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("Loading");

		// Marks the character as current in the player data before saving, so the saved data holds
		// the new choice.
		m_playerData.SelectCharacter(m_currentSelectedCharacterP1.Id);

		m_playerOneCharacterSelection.PlaySelectedAnimation();

		MonoSingleton<GameSettings>.Instance.SavePlayerData();

		ReloadToMainGame();
	}

	public void UnlockCharacter()
	{
		// If Buy returns false, nothing changes. On success, PurchaseCharacter records ownership,
		// and rebuilding the button turns it from Buy into Select for the same character.
		if (m_playerData.Buy(m_currentSelectedCharacterP1.PriceToUnlock))
		{
			m_playerData.PurchaseCharacter(m_currentSelectedCharacterP1.Id);

			UpdateCharacterScreenButtons();

			MonoSingleton<GameSettings>.Instance.SavePlayerData();
		}
	}

	/// <summary>
	/// Disables the back button as well, then loads the main game scene after 1.2 seconds.
	/// </summary>
	public void ReloadToMainGame()
	{
		m_backButton.interactable = false;

		MonoSingleton<GameScenesManager>.Instance.LoadSceneDelay(ScenesNames.MainGame, 1.2f);
	}

	/// <summary>
	/// Going back uses the same delayed reload as confirming, but saves no selection.
	/// </summary>
	public void ButtonGoBack()
	{
		ReloadToMainGame();
	}
}
