//	This class sets up min and max values for world position
//	to use in shader to make a gradient attached to an object


using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes OnEnable and Update run in the editor too, so the gradient previews
/// without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class GlobalWorldGradientReferences : MonoBehaviour {
	
	
	public Transform m_min;
	public Transform m_max;
	public bool m_runOnUpdate = false;
	
	
	void OnDrawGizmos () {
		Gizmos.color = Color.blue;
		
		if(m_min != null && m_max != null){
			Gizmos.DrawLine(m_min.position, m_max.position);
		}
	}

	void OnEnable(){
		UpdateGlobalShaders();
	}
	void Update()
	{

		if(m_runOnUpdate){
			UpdateGlobalShaders();
		}
	}


	/// <summary>
	/// These are shader globals shared by every material. With several instances, the last one to
	/// run wins.
	/// </summary>
	void UpdateGlobalShaders(){
		if(m_min && m_max){
			Shader.SetGlobalVector("_WorldMinPos", new Vector4(m_min.position.x, m_min.position.y, m_min.position.z, 1));
			Shader.SetGlobalVector("_WorldMaxPos", new Vector4(m_max.position.x, m_max.position.y, m_max.position.z, 1));
		}
	}

}
