/*
 * Plays the object's particle system together with a random clip from m_clips, optionally on
 * enable. It can also schedule the object's destruction after the root system's duration.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]

public class ParticleSystemController : MonoBehaviour {

    [SerializeField]
    private bool m_startOnEnabled;
    [SerializeField]
    private bool m_destroyOnFinished;
    [SerializeField]
    [Header("AudioClips")]
    private AudioClip[] m_clips;

    private ParticleSystem m_particleSystem;
    private AudioSource m_audioSource;
    private float m_rootPSDuration;


    private void Awake()
    {
        // RequireComponent guarantees only the AudioSource; a missing ParticleSystem is only
        // logged.
        m_particleSystem = GetComponent<ParticleSystem>();
        if(m_particleSystem == null)
        {
            Debug.LogError("Particle System not found.");
        }

        m_audioSource = GetComponent<AudioSource>();
        if(m_audioSource == null)
        {
            Debug.LogError("AudioSource not found.");
        }
    }

    private void OnEnable()
    {
        if(m_startOnEnabled)
        {
            PlayParticleSytem();
            DestroyParticleSystems();
        }
    }

    private void DestroyParticleSystems()
    {
        if(m_destroyOnFinished)
        {
            Destroy(gameObject, m_particleSystem.duration);
        }
    }

    public void PlayParticleSytem()
    {
        // Passing true also plays every child particle system.
        m_particleSystem.Play(true);

        if(m_clips != null && m_clips.Length > 0)
        {
            // The int Random.Range excludes its upper bound: with three clips, index is 0, 1 or 2.
            int index = Random.Range(0, m_clips.Length);
            m_audioSource.PlayOneShot(m_clips[index]);
        }

        DestroyParticleSystems();
    }
}
