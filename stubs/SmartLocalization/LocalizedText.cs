// Stand-in for the SmartLocalization plugin: shows its key's text in the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey;

        private string m_shownKey;

        private void OnEnable()
        {
            LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
            Show();
        }

        private void OnDisable()
        {
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        private void Update()
        {
            if (localizedKey != m_shownKey)
            {
                Show();
            }
        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            Show();
        }

        private void Show()
        {
            m_shownKey = localizedKey;
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(localizedKey))
            {
                text.text = LanguageManager.Instance.GetTextValue(localizedKey);
            }
        }
    }
}
