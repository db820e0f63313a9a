/*
 * Plays game sound effects through one AudioSource and keeps the global sound flag in step with
 * its button and PlayerPrefs. Sound on or off is applied as volume 1 or 0. Each effect call sets a
 * fresh random pitch before PlayOneShot, and coin sounds are triggered through the Messenger
 * whenever a coin update is broadcast.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    #region Editor Properties
    [SerializeField]
	ToggleSprite _soundButton;
	
    [SerializeField]
	AudioClip[] _coinPickupSound;

    [SerializeField]
    AudioClip[] _jumpSound;
    
    [SerializeField]
    AudioClip[] _ropeSwooch;

    [SerializeField]
    AudioClip _playerHitGround;

    [Range(0.0f, 0.2f)][SerializeField]
    float _pitchVariations;
    #endregion

    #region Variables
    BufferRing<AudioClip> m_coinPickupClips; 
    BufferRing<AudioClip> m_jumpClips; 
    BufferRing<AudioClip> m_ropeSwoochClips; 

    AudioSource _audioSource;
    System.Action<PlayerData> m_coinListener;
    #endregion

    #region Unity Lifetime
    void Start()
	{
        _audioSource = GetComponent<AudioSource>();
		// Muting sets the volume to 0 rather than disabling the source, so effects still play,
		// only silently.
		_audioSource.volume = (MonoSingleton<GameSettings>.Instance.IsSoundOn) ? 1 : 0;

        if (_soundButton != null)
        {
            _soundButton.Toggle(MonoSingleton<GameSettings>.Instance.IsSoundOn);
        }

        m_coinPickupClips = new BufferRing<AudioClip>(_coinPickupSound);
        m_jumpClips = new BufferRing<AudioClip>(_jumpSound);
        m_ropeSwoochClips = new BufferRing<AudioClip>(_ropeSwooch);
    }

	void OnEnable()
	{
        // The lambda is kept so OnDisable can remove it.
        m_coinListener = (PlayerData data) => PlayCoinPickupSound();
        MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_Update_Coin, m_coinListener);
	}

	void OnDisable()
	{
        MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_Update_Coin, m_coinListener);
	}
	#endregion

    #region Public Methods
    public void PlayRopeSwooch()
    {
        _audioSource.pitch = PitchVariation();
        _audioSource.PlayOneShot(m_ropeSwoochClips.GetNext());
    }

    public void PlayPlayerHitGround()
    {
        _audioSource.pitch = PitchVariation();
        _audioSource.PlayOneShot(_playerHitGround);
    }

    public float PitchVariation()
    {
        // With _pitchVariations at 0.1 the pitch falls between 0.9 and 1.1; the inspector range
        // caps it at 0.8 to 1.2.
        return Random.Range(1.0f - _pitchVariations, 1.0f + _pitchVariations);
    }
    
    public void PlayCoinPickupSound()
    {
        _audioSource.pitch = PitchVariation();
        _audioSource.PlayOneShot(m_coinPickupClips.GetNext());
    }

    public void PlayJumpSound()
    {
        _audioSource.pitch = PitchVariation();
        _audioSource.PlayOneShot(m_jumpClips.GetNext());
    }
    
    public void OnOff()
    {
		MonoSingleton<GameSettings>.Instance.IsSoundOn = !MonoSingleton<GameSettings>.Instance.IsSoundOn;

		_audioSource.volume = (MonoSingleton<GameSettings>.Instance.IsSoundOn) ? 1 : 0;
        if (_soundButton != null)
        {
            _soundButton.Toggle(MonoSingleton<GameSettings>.Instance.IsSoundOn);
        }
		
        // Stored as 1 or 0, the form that GameSettings.Init reads on the next launch.
        PlayerPrefs.SetInt(PlayerPrefsKeys.Settings_SoundOn, MonoSingleton<GameSettings>.Instance.IsSoundOn ? 1 : 0);
    }
    #endregion
}
