/*
 * Chooses the game language at start and builds the language picker. Start applies the device
 * culture if it is supported, then overrides it with a language code saved in PlayerPrefs. It
 * caches the translation keys and supported languages, subscribes to language changes to refresh
 * the keys, and creates one button per supported language. Clicking a button switches language,
 * saves its code for the next launch and closes the language panel through the parent
 * UIController.
 */
using UnityEngine;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine.UI;


public class SmartLocalizationIntegration : MonoBehaviour
{
    [SerializeField]
    private GameObject m_languageGrid;

    [SerializeField]
    private GameObject m_buttonPrefab;

    private List<string> m_currentLanguageKeys;
    private List<SmartCultureInfo> m_availableLanguages;
    private LanguageManager m_languageManager;

    private UIController m_uiController;

    // Use this for initialization
    void Start()
    {
        m_languageManager = LanguageManager.Instance;

        SmartCultureInfo deviceCulture = m_languageManager.GetDeviceCultureIfSupported();

        if (deviceCulture != null)
        {
            //Get the device language if available
            m_languageManager.ChangeLanguage(deviceCulture);
        }
        else
        {
            Debug.Log("The device language is not available in the current application. Loading default.");
        }

        // With no supported languages both lists stay null; CreateUIButtons checks the same count,
        // so it never iterates a null list.
        if (m_languageManager.NumberOfSupportedLanguages > 0)
        {
            m_currentLanguageKeys = m_languageManager.GetAllKeys();
            m_availableLanguages = m_languageManager.GetSupportedLanguages();
        }
        else
        {
            Debug.LogError("No languages are created!, Open the Smart Localization plugin at Window->Smart Localization and create your language!");
        }

        //Have we set up the game before?
        if (PlayerPrefs.HasKey(PlayerPrefsKeys.Language))
        {
            Debug.Log("Has Language already set: " + PlayerPrefs.GetString(PlayerPrefsKeys.Language));
            m_languageManager.ChangeLanguage(PlayerPrefs.GetString(PlayerPrefsKeys.Language));
        }

        // Only the keys are refreshed on a change; the cached language list and the buttons stay
        // as built.
        LanguageManager.Instance.OnChangeLanguage += new ChangeLanguageEventHandler(OnLanguageChanged);

        m_uiController = GetComponentInParent<UIController>();
        if (m_uiController == null)
        {
            Debug.LogError("No UI Controller found here.");
        }  

        CreateUIButtons();
    }

    private void OnLanguageChanged(LanguageManager languageManager)
    {
        m_currentLanguageKeys = languageManager.GetAllKeys();
    }
    
    private void OnDestroy()
    {
        // Unsubscribing stops the manager from calling back into a destroyed component.
        if(LanguageManager.HasInstance)
            LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
    }

    private void CreateUIButtons()
    {
        if(m_languageManager.NumberOfSupportedLanguages > 0)
        {
            foreach(SmartCultureInfo info in m_availableLanguages)
            {
                GameObject newButtonObject = Instantiate(m_buttonPrefab);
                newButtonObject.transform.SetParent(m_languageGrid.transform);

                Button buttonComponent = newButtonObject.GetComponent<Button>();
                // A per-iteration local makes each listener keep its own culture, however the
                // compiler scopes the foreach variable.
                SmartCultureInfo currentLang = info;

                buttonComponent.onClick.AddListener(() =>
                {
                    if(m_languageManager != null)
                    {
                        m_languageManager.ChangeLanguage(currentLang);
                        // The saved language code is what Start reads back on the next launch,
                        // where it overrides the device culture.
                        PlayerPrefs.SetString(PlayerPrefsKeys.Language, currentLang.languageCode);
                        Debug.Log("Changed Language to: " + currentLang.nativeName);
                        m_uiController.ShowLanguages(false);
                    }
                });

                Text txtComponent = newButtonObject.GetComponentInChildren<Text>();
                if(txtComponent != null)
                {
                    // Buttons are labelled with each language's native name; a prefab without a
                    // Text child keeps its default label.
                    txtComponent.text = info.nativeName;
                }
            }
        }
    }

}
