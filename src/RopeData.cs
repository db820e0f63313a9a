using UnityEngine;

/// <summary>
/// Component with no behaviour; its empty Start and Update do nothing.
/// </summary>
public class RopeData : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    
}
