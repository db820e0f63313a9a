using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using UnityEngine.AI;
using System;

public class CharacterIdEventArgs : EventArgs
{
    public int CharacterIndex;
    public CharacterData Character;

    public CharacterIdEventArgs(int charIndex, CharacterData character)
    {
        this.CharacterIndex = charIndex;
        this.Character = character;
    }
}

/// <summary>
/// Characters sit in a row spaced by m_objectSpacing, and the container slides so the chosen one
/// lands on the starting centre.
/// </summary>
public class CharacterSelectionScroll : MonoBehaviour
{
    [SerializeField] float m_scrollSpeed = 10f;
    [SerializeField] float m_scrollSnapSpeed = 2f;
    [SerializeField] Vector3 m_objectSpacing;
    [Range(0,1)][SerializeField] float m_scrollInertia = 0.75f;

    [SerializeField] bool m_isLooping;

    [SerializeField][Header("Canvas UI")] Text m_characterName;
    [SerializeField] Text m_characterDescription;
    [SerializeField] Button m_previousButton;
    [SerializeField] Button m_nextButton;
    [SerializeField] Text m_paginationText;

    GameObject[] m_characterGameObjects;
    Vector3[] m_positionTranslations;

    int m_currentSelectedIndex;
    CharacterData m_currentSelectedCharacter;
    PlayerData m_playerData;
    float m_currentScrollSpeed;
    bool m_needsObjectCentering;
    bool m_isSnappingToPosition;

    public event EventHandler<CharacterIdEventArgs> SnapOnCharacter;

    protected virtual void RaiseSnapOnCharacter(int charIndex, CharacterData character)
    {
        if (SnapOnCharacter != null)
            SnapOnCharacter(this, new CharacterIdEventArgs(charIndex, character));
    }

    Vector3 m_targetSnapPosition;
    bool m_allowTouchInput;
    Vector3 m_initialCenterPosition;
    int m_animHashIdleBreakTrigger;
    int m_fingerId;

    void Awake()
    {
        m_playerData = MonoSingleton<GameSettings>.Instance.LoadPlayerData();
        m_animHashIdleBreakTrigger = Animator.StringToHash("IdleBreakTrigger");
    }

    void Start()
    {
        m_isSnappingToPosition = false;
        m_currentSelectedIndex = 0;
        m_characterGameObjects = new GameObject[MonoSingleton<GameSettings>.Instance.Data.Chars.Length];
        m_positionTranslations = new Vector3[m_characterGameObjects.Length];

        Vector3 initialPosition = transform.position;
        m_initialCenterPosition = initialPosition;

        for (int i = 0; i < MonoSingleton<GameSettings>.Instance.Data.Chars.Length; i++)
        {
            // Every character is spawned at the same point and takes its offset from the moving
            // parent, because the parent is shifted after each spawn.
            GameObject character = (GameObject)Instantiate(MonoSingleton<GameSettings>.Instance.Data.Chars[i].Prefab, initialPosition, Quaternion.LookRotation(-transform.forward));

            // Records the parent position that brings character i to the centre: index 0 at the
            // start, index 1 one spacing back, and so on.
            m_positionTranslations[i] = transform.position;
            m_characterGameObjects[i] = character;

            character.transform.SetParent(transform, true);

            transform.position = transform.position - m_objectSpacing;
        }

        //reset position
        transform.position = initialPosition;
        m_currentSelectedCharacter = MonoSingleton<GameSettings>.Instance.Data.Chars[m_currentSelectedIndex];
        UpdateNavigationUI();
    }

    public void SetTouchScroll(bool enabled)
    {
        m_allowTouchInput = enabled;
    }

    void Update()
    {
        if (m_allowTouchInput)
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                // A touch that begins over a UI element is never taken as the drag finger, so
                // buttons do not scroll the carousel.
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
                    // Swipe speed scales with the spacing, so wider rows scroll proportionally
                    // faster.
                    m_currentScrollSpeed = touch.deltaPosition.x * m_scrollSpeed * m_objectSpacing.x * Time.deltaTime;
                    m_needsObjectCentering = true;
                }
            }
            else
            {
                // After release the speed decays by the inertia factor each frame, e.g. 0.75
                // leaves about 0.1 of it after 7 frames, and then snapping begins.
                m_fingerId = -1;
                m_currentScrollSpeed *= m_scrollInertia;
                FindClosestObjectAndSnapToIt();
            }
        }

        if (m_isSnappingToPosition == true)
        {
            transform.position = Vector3.Lerp(transform.position, m_targetSnapPosition, Time.deltaTime * m_scrollSnapSpeed);

            // Lerp only approaches the target, so it is clamped once within 0.05 units to end the
            // snap.
            if (Vector3.Distance(transform.position, m_targetSnapPosition) < 0.05f)
            {
                transform.position = m_targetSnapPosition;
                m_targetSnapPosition = transform.position;
                m_isSnappingToPosition = false;
            }
        }

        // Applied every frame in local space; snapping sets the speed to zero so the two do not
        // fight.
        gameObject.transform.Translate(m_currentScrollSpeed, 0, 0);
    }

    public void UpdateUI()
    {
        m_characterName.text = m_currentSelectedCharacter.Name;
        m_characterDescription.text = LanguageManager.Instance.GetTextValue(m_currentSelectedCharacter.Description);

        RaiseSnapOnCharacter(m_currentSelectedIndex, m_currentSelectedCharacter);
    }

    /// <summary>
    /// Button navigation cancels any pending auto-centering so the swipe snap does not override the
    /// chosen index.
    /// </summary>
    public void GoToNext()
    {
        m_currentScrollSpeed = 0f;
        m_needsObjectCentering = false;
        m_currentSelectedIndex++;

        if (m_currentSelectedIndex > m_characterGameObjects.Length - 1)
        {
            m_currentSelectedIndex = m_isLooping ? 0 : m_characterGameObjects.Length - 1;
        }
        UpdateNavigationUI();
        SnapToCharacterIndex();
    }

    public void GoToPrevious()
    {
        m_currentScrollSpeed = 0f;
        m_needsObjectCentering = false;
        m_currentSelectedIndex--;

        if (m_currentSelectedIndex < 0)
        {
            m_currentSelectedIndex = m_isLooping ? m_characterGameObjects.Length - 1 : 0;
        }
        UpdateNavigationUI();
        SnapToCharacterIndex();
    }

    public void UpdateNavigationUI()
    {
        // With only one character, the first branch enables "previous" even at index 0.
        if (m_currentSelectedIndex == m_characterGameObjects.Length - 1)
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

        m_paginationText.text = string.Format("{0} / {1}", m_currentSelectedIndex + 1, m_characterGameObjects.Length);
    }

    /// <summary>
    /// Waits until the glide has nearly stopped, then picks the character closest to the original
    /// centre point.
    /// </summary>
    private void FindClosestObjectAndSnapToIt()
    {
        if (Mathf.Abs(m_currentScrollSpeed) < 0.05f && m_needsObjectCentering == true)
        {
            m_needsObjectCentering = false;
            float distance = float.MaxValue;
            int objectIndexFound = -1;

            for (int i = 0; i < m_characterGameObjects.Length; i++)
            {
                Vector3 objectPosition = m_characterGameObjects[i].transform.position;

                float currentDistance = Vector3.Distance(m_initialCenterPosition, objectPosition);
                if (currentDistance < distance)
                {
                    distance = currentDistance;
                    objectIndexFound = i;
                }
            }

            m_currentSelectedIndex = objectIndexFound >= 0 ? objectIndexFound : 0;
            SnapToCharacterIndex();
        }
    }

    public void SnapToCharacterIndex()
    {
        m_isSnappingToPosition = true;
        m_currentScrollSpeed = 0f;
        m_targetSnapPosition = m_positionTranslations[m_currentSelectedIndex];

        m_currentSelectedCharacter = MonoSingleton<GameSettings>.Instance.Data.Chars[m_currentSelectedIndex];
        UpdateUI();
        UpdateNavigationUI();
    }

    /// <summary>
    /// If no character has the id, the current index is kept as it is.
    /// </summary>
    public void SetInitialCharacter(int charId)
    {
        for (int i = 0; i < MonoSingleton<GameSettings>.Instance.Data.Chars.Length; i++)
        {
            if (MonoSingleton<GameSettings>.Instance.Data.Chars[i].Id == charId)
            {
                m_currentSelectedIndex = i;
                break;
            }
        }

        m_currentSelectedCharacter = MonoSingleton<GameSettings>.Instance.Data.Chars[m_currentSelectedIndex];
        transform.position = m_positionTranslations[m_currentSelectedIndex];
        UpdateUI();
    }

    public void PlaySelectedAnimation()
    {
        Animator animator = m_characterGameObjects[m_currentSelectedIndex].GetComponentInChildren<Animator>();

        if (animator != null)
        {
            animator.SetTrigger(m_animHashIdleBreakTrigger);
        }
    }
}
