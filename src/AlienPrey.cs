using UnityEngine;

///
///AlienPrey.cs
///
///This prototype can simulate the behaviour of a prey waiting in the middle of
///the forest to be abducted.
///

[RequireComponent(typeof(Animator))]
public class AlienPrey : MonoBehaviour
{
    //Private animator controller attached to the prey.
    private Animator m_AnimatorController;

    void Awake()
    {
        //Set the current animator to be the one directly attached to this object,
        //so no need to change in the inspector.
        m_AnimatorController = GetComponent<Animator>();
        if(m_AnimatorController == null)
        {
            Debug.LogError("Kaboom mothafucka.");
        }
    }
	
	/// <summary>
	/// Update is called once per frame.
	/// This will update the prey animation to a sinus wave thingy makes 
	/// it looks like coming from another race.
	/// </summary>
	void Update ()
    {
        //Updates the animation...
        m_AnimatorController
                    .SetFloat("JumpVelocity", Mathf.Sin(Time.time));
	    
	}
}
