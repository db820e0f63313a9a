using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using UnityEngine.AI;

/// <summary>
/// Arena picker built like the character carousel, with extra unlock-by-coins and select logic.
/// </summary>
public class EnvironmentSelectionScroll : MonoBehaviour
{
    [SerializeField] float m_scrollSpeed = 10f;
    [SerializeField] float m_scrollSnapSpeed = 2f;
    [SerializeField] Vector3 m_objectSpacing;
    [Range(0, 1)] [SerializeField] float m_scrollInertia = 0.75f;

    [SerializeField] bool m_isLooping;

    [SerializeField][Header("Canvas UI")] Text m_characterName;
    [SerializeField] Text m_characterDescription;
    [SerializeField] Button m_selectButton;
    [SerializeField] Button m_previousButton;
    [SerializeField] Button m_nextButton;
    [SerializeField] Button m_backButton;
    [SerializeField] Text m_paginationText;

    GameObject[] m_arenaGameObjects;
    Vector3[] m_positionTranslations;

    Vector3 m_minPosition;
    Vector3 m_maxPosition;

    int m_currentSelectedIndex;
    WorldData m_currentUnlockableSelection;
    PlayerData m_playerData;
    float m_currentScrollSpeed;
    bool m_needsObjectCentering;
    bool m_isSnappingToPosition;

    Vector3 m_targetSnapPosition;
    int m_fingerId;

    void Awake()
    {
        m_playerData = MonoSingleton<GameSettings>.Instance.PlayerData;

        // Pushes the current coin and score values out so this scene's displays show them straight
        // away.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Coin, m_playerData);
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Score, m_playerData);
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Highscore, m_playerData);
    }

    void Start()
    {
        m_isSnappingToPosition = false;
        m_currentSelectedIndex = 0;
        m_arenaGameObjects = new GameObject[MonoSingleton<GameSettings>.Instance.Data.Arenas.Length];
        m_positionTranslations = new Vector3[m_arenaGameObjects.Length];

        Vector3 initialPosition = transform.position;

        for (int i = 0; i < MonoSingleton<GameSettings>.Instance.Data.Arenas.Length; i++)
        {
            GameObject arena = (GameObject)Instantiate(MonoSingleton<GameSettings>.Instance.Data.Arenas[i].Prefab, initialPosition, Quaternion.LookRotation(-transform.forward));
            // Prefabs may be marked static; clearing the flag on the whole hierarchy lets the
            // Rotator spin them.
            arena.SetStatic(false, true);

            Rotator rotator = arena.AddComponent<Rotator>();
            rotator.SetupRotation(65f, Vector3.up, Space.Self);
            // The rotation is set again after the Rotator is added, so every arena starts facing
            // the same way.
            arena.transform.rotation = Quaternion.LookRotation(-transform.forward);
            arena.transform.SetParent(transform, true);

            m_positionTranslations[i] = transform.position;
            m_arenaGameObjects[i] = arena;

            transform.position = transform.position - m_objectSpacing;
        }

        //reset position
        transform.position = initialPosition;
        m_currentUnlockableSelection = MonoSingleton<GameSettings>.Instance.Data.Arenas[m_currentSelectedIndex];
        // Opens on the player's current arena instead of index 0.
        this.SetInitialEnvironment(m_playerData.CurrentEnvironmentId);
        this.UpdateUI();
        this.UpdateNavigationUI();
    }

    /// <summary>
    /// Unlike the character carousel, touch scrolling here is always on.
    /// </summary>
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                {
                    m_fingerId = touch.fingerId;
                }
            }
            else if (m_fingerId == touch.fingerId)
            {
                m_isSnappingToPosition = false;
                m_currentScrollSpeed = touch.deltaPosition.x * m_scrollSpeed * m_objectSpacing.x * Time.deltaTime;
                m_needsObjectCentering = true;
            }
        }
        else
        {
            m_fingerId = -1;
            m_currentScrollSpeed *= m_scrollInertia;
            this.FindClosestObjectAndSnapToIt();
        }

        if (m_isSnappingToPosition == true)
        {
            transform.position = Vector3.Lerp(transform.position, m_targetSnapPosition, Time.deltaTime * m_scrollSnapSpeed);

            if (Vector3.Distance(transform.position, m_targetSnapPosition) < 0.05f)
            {
                transform.position = m_targetSnapPosition;
                m_targetSnapPosition = transform.position;
                m_isSnappingToPosition = false;
            }
        }

        gameObject.transform.Translate(m_currentScrollSpeed, 0, 0);
    }

    public void GoToNext()
    {
        m_currentScrollSpeed = 0f;
        m_needsObjectCentering = false;
        m_currentSelectedIndex++;

        if (m_currentSelectedIndex > m_arenaGameObjects.Length - 1)
        {
            m_currentSelectedIndex = m_isLooping ? 0 : m_arenaGameObjects.Length - 1;
        }
        
        SnapToArenaIndex();
    }

    public void GoToPrevious()
    {
        m_currentScrollSpeed = 0f;
        m_needsObjectCentering = false;
        m_currentSelectedIndex--;

        if (m_currentSelectedIndex < 0)
        {
            m_currentSelectedIndex = m_isLooping ? m_arenaGameObjects.Length - 1 : 0;
        }
        SnapToArenaIndex();
    }

    public void UpdateNavigationUI()
    {
        if (m_currentSelectedIndex == m_arenaGameObjects.Length - 1)
        {
            m_nextButton.interactable = m_isLooping;
            m_previousButton.interactable = true;
        }
        else if (m_currentSelectedIndex == 0)
        {
            m_previousButton.interactable = m_isLooping;
            m_nextButton.interactable = true;
        }
        else
        {
            m_nextButton.interactable = true;
            m_previousButton.interactable = true;
        }

        m_paginationText.text = string.Format("{0} / {1}", m_currentSelectedIndex + 1, m_arenaGameObjects.Length);
    }

    private void FindClosestObjectAndSnapToIt()
    {
        if (Mathf.Abs(m_currentScrollSpeed) < 0.05f && m_needsObjectCentering == true)
        {
            m_needsObjectCentering = false;
            float distance = float.MaxValue;
            int objectIndexFound = -1;

            for (int i = 0; i < m_arenaGameObjects.Length; i++)
            {
                // The distance is measured to the world origin, not to the starting position, so
                // the layout assumes the carousel centre is at the origin.
                float currentDistance = Vector3.Distance(Vector3.zero, m_arenaGameObjects[i].transform.position);
                if (currentDistance < distance)
                {
                    distance = currentDistance;
                    objectIndexFound = i;
                }
            }

            m_currentSelectedIndex = objectIndexFound >= 0 ? objectIndexFound : 0;
            SnapToArenaIndex();
        }
    }

    public void SnapToArenaIndex()
    {
        m_isSnappingToPosition = true;
        m_currentScrollSpeed = 0f;
        m_targetSnapPosition = m_positionTranslations[m_currentSelectedIndex];
        m_currentUnlockableSelection = MonoSingleton<GameSettings>.Instance.Data.Arenas[m_currentSelectedIndex];
        this.UpdateUI();
        this.UpdateNavigationUI();
    }

    private void UpdateUI()
    {
        m_characterName.text = LanguageManager.Instance.GetTextValue(m_currentUnlockableSelection.Name);
        m_characterDescription.text = LanguageManager.Instance.GetTextValue(m_currentUnlockableSelection.Description);

        // Clears the old handler first; otherwise each refresh would stack another buy or select
        // action on the button.
        m_selectButton.onClick.RemoveAllListeners();

        //check if player has it unlocked
        if (m_playerData.HasPurchasedEnvironment(m_currentUnlockableSelection.Id) || m_currentUnlockableSelection.UnlockedByDefault)
        {
            m_selectButton.interactable = true;
            m_selectButton.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("Select");
            m_selectButton.onClick.AddListener(() => { SelectEnvironment(); });
        }
        else if (m_playerData.Coins >= m_currentUnlockableSelection.PriceToUnlock)
        {
            m_selectButton.interactable = true;
            m_selectButton.GetComponentInChildren<Text>().text = string.Format("{0} Coins", m_currentUnlockableSelection.PriceToUnlock);
            m_selectButton.onClick.AddListener(() => 
            {
                if(m_playerData.Buy(m_currentUnlockableSelection.PriceToUnlock))
                {
                    m_playerData.PurchaseEnvironment(m_currentUnlockableSelection.Id);
                }

                // Refreshing after a buy turns the button into "Select" for the arena just bought.
                this.UpdateUI();
            });
        }
        else
        {
            m_selectButton.interactable = false;
            m_selectButton.GetComponentInChildren<Text>().text = string.Format("{0} Coins", m_currentUnlockableSelection.PriceToUnlock);
        }
    }

    /// <summary>
    /// The button is disabled before the save and scene load, so a second tap cannot start them
    /// twice.
    /// </summary>
    public void SelectEnvironment()
    {
        m_selectButton.interactable = false;
        m_selectButton.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("Loading");

        m_playerData.SelectEnvironment(m_currentUnlockableSelection.Id);
        MonoSingleton<GameSettings>.Instance.SavePlayerData();
        this.ReloadToMainGame();
    }

    public void SetInitialEnvironment(int envId)
    {
        for (int i = 0; i < MonoSingleton<GameSettings>.Instance.Data.Arenas.Length; i++)
        {
            if (MonoSingleton<GameSettings>.Instance.Data.Arenas[i].Id == envId)
            {
                m_currentSelectedIndex = i;
                break;
            }
        }

        m_currentUnlockableSelection = MonoSingleton<GameSettings>.Instance.Data.Arenas[m_currentSelectedIndex];
        transform.position = m_positionTranslations[m_currentSelectedIndex];
        this.UpdateUI();
    }

    public void ReloadToMainGame()
    {
        m_backButton.interactable = false;
        MonoSingleton<GameScenesManager>.Instance.LoadScene(ScenesNames.MainGame);
    }

    public void ButtonGoBack()
    {
        m_backButton.interactable = false;
        this.ReloadToMainGame();
    }
}
