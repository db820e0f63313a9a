/*
 * Drives the rope and speed-sign animators through cached trigger and bool hashes. When the rope's
 * speed changes, it shows an up or down arrow with a matching sound.
 */
using UnityEngine;
using System.Collections;

public class RopeMechanismController : MonoBehaviour
{
    [SerializeField] Animator m_ropeAnimator;
	int m_animHashRewind, m_animHashTurnForward, m_animHashIdle;

	[SerializeField] Animator m_signAnimator;
	[SerializeField] GameObject m_arrowUp;
	[SerializeField] GameObject m_arrowDown;

	[SerializeField, Header("AudioClips")] AudioClip m_speedUpClip;
	[SerializeField] AudioClip m_speedDownClip;
	int m_animHashShowSign;

	AudioSource m_audioSourceComponent;



	void Awake(){

		// Hashes are computed here, so the trigger methods depend on Awake having run.
		m_animHashIdle = Animator.StringToHash("Idle");
		m_animHashRewind = Animator.StringToHash("Rewind");
		m_animHashTurnForward = Animator.StringToHash("TurnForward");
		m_animHashShowSign = Animator.StringToHash("ShowSign");

		m_audioSourceComponent = GetComponent<AudioSource>();
		if(m_audioSourceComponent == null){
			Debug.LogError("No audiosource found");
		}

	}


    public void RewindRope(){
        m_ropeAnimator.SetTrigger(m_animHashRewind);
    }

    public void PlayRopeAnimation(){
        
			m_ropeAnimator.SetTrigger(m_animHashTurnForward);
		
		
    }

    public void PlayIdleAnimation(){
        m_ropeAnimator.SetTrigger(m_animHashIdle);
    }

	/// <summary>
	/// Shows one arrow and hides the other, and plays the matching clip only when sound is enabled.
	/// It sets ShowSign to show, then after duration seconds sets it to the opposite; Rope's call
	/// with true and 1.5 shows the sign for 1.5 seconds.
	/// </summary>
	public IEnumerator ShowSign(bool show, bool isUp, float duration = 2.5f){
		
		 if(isUp){
			 m_arrowUp.SetActive(true);
			 m_arrowDown.SetActive(false);
			 if(MonoSingleton<GameSettings>.Instance.IsSoundOn){
				m_audioSourceComponent.PlayOneShot(m_speedUpClip);
			 }
		 	
		 }else{
			 m_arrowUp.SetActive(false);
			 m_arrowDown.SetActive(true);
			  if(MonoSingleton<GameSettings>.Instance.IsSoundOn){
				m_audioSourceComponent.PlayOneShot(m_speedDownClip);
			 }
		 }

		 

		 m_signAnimator.SetBool(m_animHashShowSign, show);
		 yield return new WaitForSeconds(duration);
		 m_signAnimator.SetBool(m_animHashShowSign, !show);
	}

}
