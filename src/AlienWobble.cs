using UnityEngine;
///
///AlienWobble.cs
///
///AlienWobble Script controls the rotation of the space ship wobbling.
///


public class AlienWobble : MonoBehaviour
{
    #region PitchWobble

    [SerializeField]
    private float           m_PitchForce;
    [SerializeField]
    private AnimationCurve  m_PitchWobble;
    [SerializeField]
    private WrapMode        m_PitchWrapMode;

    #endregion

    #region YawWobble

    [SerializeField]
    private float           m_YawForce;
    [SerializeField]
    private AnimationCurve  m_YawWobble;
    [SerializeField]
    private WrapMode        m_YawWrapMode;

    #endregion

    #region RollWobble

    [SerializeField]
    private float           m_RollForce;
    [SerializeField]
    private AnimationCurve  m_RollWobble;
    [SerializeField]
    private WrapMode        m_RollWrapMode;

    #endregion

    #region Speed Modifiers

    [SerializeField]
    private float           m_PitchSpeed  = 1.0f;
    [SerializeField]
    private float           m_YawSpeed    = 1.0f;
    [SerializeField]
    private float           m_RollSpeed   = 1.0f;

    #endregion
	
    /// <summary>
    /// Initizalise the AlienWobble Script, inside goes 
    /// the UFO presentation.
    /// </summary>
    void Start()
    {
        //Start the world with the wrap mode.
        m_PitchWobble.postWrapMode  = m_PitchWrapMode;
        m_YawWobble.postWrapMode    = m_YawWrapMode;
        m_RollWobble.postWrapMode   = m_RollWrapMode;

    }
	
    /// <summary>
    /// The Update called per frame, this is the main method for processing 
    /// the Transform Animation.
    /// </summary>
	void Update ()
    {
        //Calculate the evaluation of each of the spline curves.
        float _pitchForce   = m_PitchWobble.Evaluate(Time.time * m_PitchSpeed)
                            * m_PitchForce;
        float _yawForce     = m_YawWobble.Evaluate(Time.time * m_YawSpeed)
                            * m_YawForce;
        float _rollForce    = m_RollWobble.Evaluate(Time.time * m_RollSpeed)
                            * m_RollForce;

        //Calculate the current rotation based on our own estimations...
        Vector3 _currentEulerRotation    = new Vector3(_rollForce,
                                                       _pitchForce,
                                                       _yawForce);

        // Identity's Euler angles are zero, so this sets the absolute rotation rather than adding
        // to the current one.
        transform.eulerAngles = Quaternion.identity.eulerAngles 
                                + _currentEulerRotation;
	}
}
