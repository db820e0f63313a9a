/*
 * Plays the inspector's clips, one per call, through the required AudioSource, taking each clip
 * from a BufferRing built in Awake, so PlayNextClip needs Awake to have run first.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour {
    [SerializeField]
    private AudioClip[] m_clips;
    [SerializeField]
    private bool m_addPitchVariation;
    [SerializeField, Range(0, 0.1f)]
    private float m_pitchVariation;

    private BufferRing<AudioClip> m_audioBuffer;
    private AudioSource m_audioSourceComp;
    private float m_initialPitch;

	// Use this for initialization
	void Awake () {
        m_audioSourceComp = GetComponent<AudioSource>();
        if(m_audioSourceComp == null)
        {
            Debug.LogError("No Audiosource found");
        }

        // Stored once, so every variation is measured from the starting pitch and never drifts.
        m_initialPitch = m_audioSourceComp.pitch;

        m_audioBuffer = new BufferRing<AudioClip>(m_clips);
	}

    public void PlayNextClip()
    {
        if (!MonoSingleton<GameSettings>.Instance.IsSoundOn) return;

        var nextClip = m_audioBuffer.GetNext();

        if (m_addPitchVariation)
        {
            // With a pitch of 1 and a variation of 0.05, the pitch lands between 0.95 and 1.05.
            m_audioSourceComp.pitch = m_initialPitch + (Random.Range(-m_pitchVariation, m_pitchVariation));
        }
        m_audioSourceComp.PlayOneShot(nextClip);
    }

}
