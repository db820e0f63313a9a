using UnityEngine;
using System.Collections;

///
///AlienAbduct.cs
///
///This prototype simulates a very simple AI that hunts down humans for abduction purposes.
///

[RequireComponent(typeof(LightBeam))]
public class AlienAbduct : MonoBehaviour
{
    //Public movement controls for the space ship that this script was attached to.
    [SerializeField]
    private float m_ShipSpeed;
    [SerializeField]
    private float m_DistanceRadius;

    //Private movement controls for the space ship that this script was attached to.
    private bool m_IsTargeting;
    private Vector3 m_ShipMovement;
    private Vector3 m_ShipTargetPosition;

    //Private current objects for the Alien behaviour...
    private int m_CurrentPreyIndex;
    /// <summary>
    /// Handed in by the scene; while null or empty AbductNext does nothing and the ship stays idle.
    /// </summary>
    [SerializeField]
    private GameObject[] m_PreysGameObjects;
    
    //A reference to the light beam that this script manages.
    private LightBeam m_LightBeam;

    void Awake()
    {
        m_CurrentPreyIndex	= 0;

        //Attach the light beam object, check that's attached too... because this is the most important part...
        m_LightBeam         = GetComponent<LightBeam>();
        if(m_LightBeam == null)
        {
            Debug.LogError("No light beam found in this crappy space ship!");
        }
    }

    void Start()
    {
        // First hunt starts after a two-second delay.
        Invoke("AbductNext", 2.0f);
    }

	/// <summary>
	/// Used for processing and updating the alien abduct light beam machine.
	/// </summary>
	void Update ()
    {
        //If this alien thingy ship is targeting, then go there and abduct some human.
        if(m_IsTargeting)
        {
            //Calculate the direction from current well to the position that this 
            //there is a prey to abduct.
            Vector3 _normalizedDirection = m_ShipTargetPosition - transform.position;
            // Normalized so the ship moves at m_ShipSpeed units per second whatever the distance.
            _normalizedDirection.Normalize();

            //Move towards the prey and ... ready to abduct him.
            transform.position += _normalizedDirection * Time.deltaTime * m_ShipSpeed;

            //Check if the distance is smaller than the radius, if so... ready to abduct!
            if(Vector3.Distance(transform.position,m_ShipTargetPosition)
               < m_DistanceRadius)
            {
                //Stop going there and start the proper abduction routine.
                m_IsTargeting = false;
                // Targeting is cleared first so the coroutine is started only once per arrival.
                StartCoroutine(AbductPrey());
            }
        }
	}

    /// <summary>
    /// Method for abducting the next human in the list, also known as prey.
    /// </summary>
    public void AbductNext()
    {
        if(m_PreysGameObjects != null && m_PreysGameObjects.Length > 0 )
        {
            //Grab the next game object, based on our current prey index and the 
            //amount of preys in the game level.
            GameObject _nextPreyGameObject
                                    = m_PreysGameObjects[m_CurrentPreyIndex 
                                                % m_PreysGameObjects.Length];

            //Move the space ship to that position, and then at a distance,
            //send the Light Beam to destroy it... I mean abduct it.
            NavigateTo(_nextPreyGameObject.transform.position);

            //Increase the current prey index...
            m_CurrentPreyIndex++;
        }
    }

    /// <summary>
    /// Use this method to navigate the alien space ship to a certain 
    /// position in the space-time continuum.
    /// </summary>
    /// <param name="position">
    /// Place the alien space ship wants to go to.
    /// </param>
    public void NavigateTo(Vector3 position)
    {
        //Ignore the position in the Y point...
        position.y = transform.position.y;

        //Configure this position in the target position...
        m_ShipTargetPosition = position;
        m_IsTargeting        = true;
    }

    /// <summary>
    /// This coroutine waits for the light beam animation to be finished, then it
    /// waits a moment and then turns off the Light beam animation so it's 
    /// continuing to the next step.
    /// </summary>
    /// <returns>
    /// Coroutine animation.
    /// </returns>
    public IEnumerator AbductPrey()
    {
        //Play the light beam...
        yield return m_LightBeam.ActivateLightBeam();

        //Waits until the activation animation is done...
        yield return new WaitForSeconds(m_LightBeam.AnimationDuration);

        Debug.Log("Wob wob wob wob");
        yield return new WaitForSeconds(2.0f);

        //Turns off the light beam and waits for the animation to end.
        yield return m_LightBeam.DeactivateLightBeam();
        yield return new WaitForSeconds(m_LightBeam.AnimationDuration);

        //Abduct the next prey, path is already configured at this point.
        AbductNext();
    }
}
