/*
 * Keeps this object in front of the main camera, facing the same way, and scales it so it covers
 * the whole orthographic view plus padding. Start does this once and caches the camera transform.
 * Update repeats it each frame when m_runOnUpdate is set, using that cached transform, and
 * ExecuteInEditMode makes both run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FullScreenQuad : MonoBehaviour
{
    [Header("Camera needs to be orthographic")]
    [SerializeField]
    private bool m_runOnUpdate;

    // Start is called before the first frame update
    private void Start()
    {
        m_cameraTransform = Camera.main.transform;
        transform.position = m_cameraTransform.position;
        transform.rotation = m_cameraTransform.rotation;

        // Translate works in local space by default, so after copying the camera's rotation this
        // moves the quad m_distanceToCamera along the camera's forward axis.
        transform.Translate(0.0f, 0.0f, m_distanceToCamera);
        transform.localScale = CalculateQuadScale();
    }

    private Vector3 CalculateQuadScale()
    {
        // orthographicSize is half the view height, so a size of 5 gives a height of 10.
        float height = Camera.main.orthographicSize * 2.0f;

        float width = height * Screen.width / Screen.height;

        // With a 1920x1080 screen and height 10, the width is about 17.78, so the scale becomes
        // about 18.03 by 10.25.
        return new Vector3(width + m_padding, height + m_padding, 1);
    }

    private Transform m_cameraTransform;

    [SerializeField]
    private float m_distanceToCamera = 100.0f;

    [SerializeField]
    private float m_padding = 0.25f;

    // Update is called once per frame
    void Update()
    {
        if(m_runOnUpdate) {
            transform.position = m_cameraTransform.position;
            transform.rotation = m_cameraTransform.rotation;

            transform.Translate(0.0f, 0.0f, m_distanceToCamera);
            transform.localScale = CalculateQuadScale();
        }
    }
}
