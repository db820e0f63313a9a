/*
 * Serves as the base for components that should exist once. Instance finds a scene object of type
 * T or creates a temporary one, and whichever path gets there first runs Init once and keeps the
 * object across scene loads. Awake makes later duplicates destroy themselves. Static fields are
 * separate for each closed type, so each T has its own instance and flag.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance;
    public static bool m_isInitialized;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null)
                {
                    Debug.Log("No instance of " + typeof(T) + ", a temporary one is created.");
                    // Awake runs while the component is added, so it already sets m_Instance and
                    // calls Init here. m_isInitialized is then true and the block below is
                    // skipped, giving one Init call.
                    m_Instance = new GameObject("Temp Instance of " + typeof(T), typeof(T)).GetComponent<T>();

                    if (m_Instance == null)
                    {
                        throw new UnityException("Mono singleton error. Could not create gameobject instance.");
                    }
                }

                if (!m_isInitialized)
                {
                    // The instance that performs initialisation is kept across scene loads.
                    DontDestroyOnLoad(m_Instance.gameObject);
                    m_Instance.Init();
                    m_isInitialized = true;
                }
            }
            return m_Instance;
        }
    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            // No live instance: this one takes over and is initialised, even where a destroyed
            // one was before it.
            m_Instance = this as T;
            m_isInitialized = false;
        }
        else if (m_Instance != this)
        {
            Debug.Log("Another instance of " + GetType() + " is running. Destroy self..");
            Destroy(gameObject);
            return;
        }

        if (!m_isInitialized)
        {
            DontDestroyOnLoad(gameObject);
            m_Instance.Init();
            m_isInitialized = true;
        }
    }

    public virtual void Init()
    {
    }

    private void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
