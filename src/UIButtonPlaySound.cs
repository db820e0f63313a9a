using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class UIButtonPlaySound : MonoBehaviour
{
    AudioSource m_audioSource;

    void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();

        if (m_audioSource == null)
            Debug.LogError("Cannot find audiosource in gameobject");
    }

    /// <summary>
    /// Checks the setting on every click, so muting takes effect at once.
    /// </summary>
    public void PlayAudioClip()
    {
        if (MonoSingleton<GameSettings>.Instance.IsSoundOn)
        {
            m_audioSource.Play();
        }
    }
}
