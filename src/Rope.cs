/*
 * Spins the rope each frame about a configured axis at a speed shaped by an acceleration curve
 * over the current turn, counts full turns and raises FullRevolution on each one. Every few turns
 * it takes the next speed-up or slow-down from the configured pattern, shows the matching sign and
 * ramps the speed toward the new target. ConfigureRope must run before the first counted turn, as
 * it creates the pattern ring.
 */
using UnityEngine;


public class Rope : MonoBehaviour
{
	[SerializeField] bool m_isDebuging;
	[SerializeField] RopeMechanismController m_ropeMechanismController;
	[SerializeField, Header("Rope Config")] AnimationCurve m_accelerationCurve;
	[SerializeField] RopeConfig m_config;
	[SerializeField] AudioSource m_audioSourceSwoosh;
	
	Vector3 _defaultPosition;
	Quaternion _defaultRotation;

	[SerializeField]
	Vector3 _rotationAxis;

    [SerializeField]
     Space _space;

	int m_fullRevolutions;
	bool m_changeRopeSpeed;
	float m_currentSpeed, m_angleAccumulation, m_nextSpeed;

	AudioPlayer m_audioPlayerComp;

	BufferRing<EnumRopeSpeedPattern> m_ropePatternsBufferRing;

	public event System.EventHandler<RevolutionsEventArg> FullRevolution;
    public float AngleAccumulation{
		get { return m_angleAccumulation;}
	}

	public int CurrentSpeed{
		get { return Mathf.FloorToInt(m_currentSpeed); }
	}

	protected virtual void RaiseFullRevolution(int revolutions)
    {
        if (FullRevolution != null)
        {
            FullRevolution(this, new RevolutionsEventArg(revolutions));

            // The next audio clip plays only when the event has subscribers.
            m_audioPlayerComp.PlayNextClip();
        }
    }
	void Awake(){
		_defaultPosition = transform.position;
		_defaultRotation = transform.rotation;
		m_fullRevolutions = 0;
		m_angleAccumulation = 0f;



		m_audioPlayerComp = GetComponent<AudioPlayer>();
		if(m_audioPlayerComp == null){
			Debug.LogError("No audioplayer found");
		}
        
	}
    void Start()
    {
		m_ropeMechanismController.PlayIdleAnimation();
	}

	void Update(){
		// Only the x component feeds the angle count, so turn counting assumes a rotation axis
		// along x.
		Vector3 rotationStep = _rotationAxis * m_currentSpeed * m_accelerationCurve.Evaluate(m_angleAccumulation / 360f) * Time.deltaTime;
        m_angleAccumulation += rotationStep.x;
		transform.Rotate(rotationStep, _space);
		
		if(m_angleAccumulation > 360f){
			// Subtracting 360 keeps the overshoot, e.g. 363 becomes 3, so no angle is lost between
			// turns.
			m_angleAccumulation -= 360f;
			m_fullRevolutions++;
            //update speed
            UpdateRopeSpeed();


			//raise an event to let us know the rope completed a revolution
			RaiseFullRevolution(m_fullRevolutions);
		}


		if(m_changeRopeSpeed){

			
			
			float speedDifference =  m_currentSpeed - m_nextSpeed;
			// Speed moves toward the target at 10 units per second and snaps once within 10; from
			// 100 to 130 it climbs for about 2 seconds, then jumps to 130.
			if(Mathf.Abs(speedDifference) <= 10f){
				m_currentSpeed = m_nextSpeed;
				m_changeRopeSpeed = false;
			}else{
				int direction = speedDifference < 0 ? 1 : -1;

				m_currentSpeed += Time.deltaTime * 10f * direction;
			}
		}
	}

	public void UpdateRopeSpeed(){
         // With a frequency of 3 a change happens on turns 3, 6 and 9; a frequency of 0 throws on
         // the modulo.
         if(m_fullRevolutions % m_config.SpeedChangeFrequency == 0){
                 bool increment = m_ropePatternsBufferRing.GetNext() == EnumRopeSpeedPattern.SpeedUp ? true : false;
				 StartCoroutine(m_ropeMechanismController.ShowSign(true, increment, 1.5f));
                ChangeSpeed(increment);
         }
    }

	

	
    public void ChangeSpeed(bool increment)
    {
        // Only the decreased speed is truncated to an integer: 107.5 minus 20 gives 87.
        m_nextSpeed = increment ? m_currentSpeed + m_config.SpeedIncrease : (int)(m_currentSpeed - m_config.SpeedDecrease);
        m_changeRopeSpeed = true;
    }
	public void EnableRope(){
		m_fullRevolutions = 0;
		m_angleAccumulation = 0f;
		// The rope starts one increase above the configured start speed.
		m_currentSpeed = m_config.StartSpeed + m_config.SpeedIncrease;
		
		if(m_ropeMechanismController){
			m_ropeMechanismController.PlayRopeAnimation();
		}
	}

	public void DisableRope(){
		
		m_changeRopeSpeed = false;
		m_angleAccumulation = 0f;
		m_currentSpeed = 0f;

		if(m_ropeMechanismController){
			m_ropeMechanismController.PlayIdleAnimation();
		}
	}

	public void ResetRope(){
		m_currentSpeed = 0;
		m_angleAccumulation = 0f;
		transform.position = _defaultPosition;
		transform.rotation = _defaultRotation;
		if(m_ropeMechanismController){
			m_ropeMechanismController.RewindRope();
		}
	}


	public void ConfigureRope(RopeConfig config){
		m_config = config;
		m_ropePatternsBufferRing = new BufferRing<EnumRopeSpeedPattern>(config.SpeedPattern);
	}
}
