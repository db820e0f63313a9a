using UnityEngine;

public class FloatableAnimation : MonoBehaviour, IAnimate
{
    [SerializeField]
    private float _animSpeed;

    [SerializeField]
    private Vector3 _direction;

    [SerializeField]
    private float _amplitude; 

    [SerializeField]
    private float _frequency;

    [SerializeField]
    private float _phase;  

    [SerializeField]
    private float _angularFrequency;

    [SerializeField]
    private float m_RotationAmmount;

    public void Animate()
    {
        // Sine offset along the normalized direction, between -_amplitude and +_amplitude.
        Vector3 offset = _amplitude * Mathf.Sin(2f * Mathf.PI * _frequency * Time.time + _phase)
                                           * _direction.normalized;

        // offset minus half of itself is half the offset, and Lerp by deltaTime moves only
        // that fraction of it each frame, e.g. 0.5 x 0.016.
        Vector3 reachedPosition = Vector3.Lerp(transform.position, 
                                               transform.position + (offset - (offset / 2.0f)), 
                                               Time.deltaTime);
      
        transform.position      = reachedPosition;
        // Rotation is added every frame, so the tilt builds up and swings back following
        // Sin(Time.time).
        transform.RotateAround(transform.position, Vector3.forward, Mathf.Sin(Time.time) * m_RotationAmmount);
    }

    private void Update()
    {
        Animate();
    }
}
