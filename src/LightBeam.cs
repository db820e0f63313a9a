/*
 * Fades a beam's material alpha in or out over a set duration. Each coroutine steps a normalized
 * time from 0 past 1, samples the on or off curve and writes the result into the material color's
 * alpha once per frame.
 */
using UnityEngine;
using System.Collections;

public class LightBeam : MonoBehaviour
{
    [SerializeField] MeshRenderer m_LightBeamMeshRenderer;
    [SerializeField, Range(0.1f, 5f)] float m_AnimationDuration;
    [SerializeField] AnimationCurve m_LightBeamAnimationOn;
    [SerializeField] AnimationCurve m_LightBeamAnimationOff;

    float m_AnimationStartTime;

    Material m_LightBeamMaterial;

    public float AnimationDuration{
        get { return m_AnimationDuration;}
    }


    void Awake()
    {
        // This edits the shared material, so every renderer using it fades together.
        m_LightBeamMaterial = m_LightBeamMeshRenderer.sharedMaterial;	
    
    
        if(m_LightBeamMaterial == null){
            Debug.LogError("There is no shared material on this mesh renderer.");
        }
    }

	
	public IEnumerator ActivateLightBeam(){
        float timeStep;
        float currentTime = 0f;

        Debug.Log("start light beam");

        while(currentTime <= 1){

            Debug.Log(".");

            float alphaValue = m_LightBeamAnimationOn.Evaluate(currentTime);
            Color matColor = m_LightBeamMaterial.color;
            matColor.a = alphaValue;
            m_LightBeamMaterial.color = matColor;

            // Time advances by deltaTime over duration: with a 2 second duration at 60 fps each
            // frame adds about 0.0083, so the loop runs about 120 frames and stops at the last
            // sample not above 1.
            timeStep = Time.deltaTime / m_AnimationDuration;
            currentTime += timeStep;
            yield return new WaitForEndOfFrame();
        }
    }
    

    public IEnumerator DeactivateLightBeam(){
        float timeStep;
        float currentTime = 0f;

        while(currentTime <= 1){
             float alphaValue = m_LightBeamAnimationOff.Evaluate(currentTime);
            Color matColor = m_LightBeamMaterial.color;
            matColor.a = alphaValue;
            m_LightBeamMaterial.color = matColor;

            timeStep = Time.deltaTime / m_AnimationDuration;
            currentTime += timeStep;
            yield return new WaitForEndOfFrame();
        }
    }
    
}
