/*
 * Moves a particle system to where a new touch ray hits scene geometry and restarts it, ignoring
 * touches over UI.
 */
using UnityEngine;


public class TouchParticleEffect : MonoBehaviour
{
	[SerializeField] ParticleSystem m_particleSystem;
	[SerializeField] float m_minHeight = 0.01f;

	void Update(){
		if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() &&Input.touchCount > 0){
			for(int i = 0; i < Input.touchCount; i++){
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Began && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId)){
					Ray touchRay = Camera.main.ScreenPointToRay(touch.position);
					RaycastHit hit;
					// Rays reach 100 units; with several new touches in one frame the last hit
					// wins, and Stop before Play restarts an effect already running.
					if(Physics.Raycast(touchRay, out hit, 100f)){
						if(m_particleSystem.isPlaying){
							m_particleSystem.Stop();
						}
						m_particleSystem.transform.position = hit.point + new Vector3(0, m_minHeight, 0);
						m_particleSystem.Play();
					}
				}
			}
		}
	}
}
