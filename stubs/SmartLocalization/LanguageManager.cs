// Stand-in for the SmartLocalization plugin: loads Resources/Languages/<code>.json and serves their texts.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;
    }

    public class LanguageManager : MonoBehaviour
    {
        private const string kDefaultLanguage = "en";

        private class LanguageFile : SmartCultureInfo
        {
            public Dictionary<string, string> texts = new Dictionary<string, string>();
        }

        private static LanguageManager m_instance;

        private List<LanguageFile> m_languages;
        private LanguageFile m_current;

        public event ChangeLanguageEventHandler OnChangeLanguage;

        #region Instance
        public static LanguageManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                    m_instance.Load();
                }
                return m_instance;
            }
        }

        public static bool HasInstance
        {
            get { return m_instance != null; }
        }

        public static void SetDontDestroyOnLoad()
        {
            DontDestroyOnLoad(Instance.gameObject);
        }

        private void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }

        private void Load()
        {
            m_languages = new List<LanguageFile>();
            string folder = Path.Combine(EngineHost.ResourcesFolder, "Languages");
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*.json");
                System.Array.Sort(files, System.StringComparer.Ordinal);
                foreach (string file in files)
                {
                    LanguageFile language = JsonConvert.DeserializeObject<LanguageFile>(File.ReadAllText(file));
                    if (language != null && !string.IsNullOrEmpty(language.languageCode))
                    {
                        m_languages.Add(language);
                    }
                }
            }
            m_current = Find(kDefaultLanguage) ?? (m_languages.Count > 0 ? m_languages[0] : new LanguageFile());
        }
        #endregion

        #region Languages
        public int NumberOfSupportedLanguages
        {
            get { return m_languages.Count; }
        }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return m_languages.ConvertAll(l => (SmartCultureInfo)l);
        }

        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            return Find(culture.Name) ?? Find(culture.TwoLetterISOLanguageName);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            if (cultureInfo != null)
            {
                ChangeLanguage(cultureInfo.languageCode);
            }
        }

        public void ChangeLanguage(string languageCode)
        {
            LanguageFile language = Find(languageCode);
            if (language == null)
            {
                Debug.LogWarning("Language not supported: " + languageCode);
                return;
            }
            m_current = language;
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        private LanguageFile Find(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
            {
                return null;
            }
            return m_languages.Find(l => string.Equals(l.languageCode, languageCode, System.StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region Texts
        public string GetTextValue(string key)
        {
            string text;
            if (key == null || !m_current.texts.TryGetValue(key, out text))
            {
                return key;
            }
            return text;
        }

        public List<string> GetAllKeys()
        {
            return new List<string>(m_current.texts.Keys);
        }
        #endregion
    }
}
