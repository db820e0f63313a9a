/*
 * Plays the player's particle effects in response to Messenger keys. Listeners are added in
 * OnEnable and removed in OnDisable, so effects fire only while the component is enabled. Each
 * handler plays one serialized ParticleSystem, except confetti, which goes through a
 * ParticleSystemController. PlayerData broadcasts the coin spring key on every coin change.
 */
using UnityEngine;

public class PlayerParticles : MonoBehaviour {

	[SerializeField]
	private ParticleSystem m_smokeJump;
    [SerializeField]
    private ParticleSystem m_coinSpring;
    [SerializeField]
    private ParticleSystem m_smokeFall;
    [SerializeField]
    private ParticleSystemController m_confetisController;
	
    void OnEnable(){
        MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_PS_SmokePuff, PlaySmokePuffParticle);
        MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_Anim_CoinsSpring, PlayCoinSpringParticle);
        MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_FallsDown, PlaySmokeFallParticle);
        MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Player_PS_Confetis, PlayConfetisParticle);
    }

    void OnDisable(){
        // Each removal pairs with an AddListener in OnEnable that uses the same key and method.
        MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_PS_SmokePuff, PlaySmokePuffParticle);
        MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_Anim_CoinsSpring, PlayCoinSpringParticle);
        MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_FallsDown, PlaySmokeFallParticle);
        MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Player_PS_Confetis, PlayConfetisParticle);
    }

    public void PlaySmokeFallParticle(){
        m_smokeFall.Play();
    }

	public void PlaySmokePuffParticle(){
		m_smokeJump.Play ();
	}

	public void PlayCoinSpringParticle(){
		m_coinSpring.Play();
	}

    public void PlayConfetisParticle(){
        m_confetisController.PlayParticleSytem();
    }
}
