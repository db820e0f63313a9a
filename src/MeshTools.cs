using UnityEngine;
using System.Collections.Generic;

public class MeshTools : MonoBehaviour
{
	/// <summary>
	/// Darkens vertex alpha on the shared meshes of every MeshFilter under gameObject. Every other
	/// user of those meshes sees the change.
	/// </summary>
	public static void BakeVertexAmbienOcclusion (GameObject gameObject, int sampleCount, float minRange, float maxRange, float intensity, bool resetAlphaChannel = true, bool averageNormals = false, bool averageColors = false, bool createMeshColliders = false) 
	{
		RaycastHit hit = new RaycastHit();
		
		MeshCollider[] colliders = gameObject.GetComponentsInChildren<MeshCollider>();
		bool collidersForBake = false;
		// Temporary colliders are added only when no MeshCollider exists anywhere in the
		// hierarchy. They go on the root and its direct children only.
		if (colliders == null || colliders.Length == 0)
		{
			if (createMeshColliders)
			{
				gameObject.AddComponent<MeshCollider>();
				foreach(Transform child in gameObject.transform)
				{
					child.gameObject.AddComponent<MeshCollider>();
				}
				
				collidersForBake = true;
			}
		}
		
		MeshFilter[] filters = gameObject.GetComponentsInChildren<MeshFilter>();
		
		for (int i = 0; i < filters.Length; ++i) 
		{
			Mesh mesh = filters[i].sharedMesh;
			Vector3[] verts = mesh.vertices;
			
			Color[] colors = mesh.colors;
			if(colors.Length == 0)
			{
				// New colors default to alpha 0. Without resetAlphaChannel, the multiply below
				// keeps every alpha at 0.
				colors = new Color[verts.Length];
				Debug.Log("Mesh was supplied with colors");
			}
			if (resetAlphaChannel)
			{
				for (int j = 0; j < colors.Length; ++j) 
				{
					colors[j].a = 1;
				}
			}
			
			// Only the length is used here. Normals are recalculated when the mesh has none, so
			// normalsCopy can be indexed per vertex.
			Vector3[] normalsCopy = new Vector3[mesh.normals.Length];
			
			if(normalsCopy.Length == 0) {
				mesh.RecalculateNormals ();
			}
			
			
			// Normals are recomputed on a throwaway mesh so the source mesh's stored normals stay
			// unchanged. The temp mesh is destroyed right after.
			if (averageNormals)
			{
				// Create temp mesh for recalculated normals
				Mesh tempMesh = new Mesh();
				tempMesh.vertices = mesh.vertices;
				tempMesh.normals = mesh.normals;
				tempMesh.tangents = mesh.tangents;
				tempMesh.triangles = mesh.triangles;
				tempMesh.RecalculateBounds ();
				tempMesh.RecalculateNormals ();
				normalsCopy = tempMesh.normals;
				
				DestroyImmediate(tempMesh);
			}
			else
			{
				normalsCopy = mesh.normals;
			}
			
			for (int vit = 0; vit < verts.Length; ++vit) 
			{
				Vector3 normal = normalsCopy[vit];
				
				Vector3 origin = filters[i].transform.TransformPoint(verts[vit]);
				
				// Transforming vertex + normal as a point and subtracting gives the world
				// direction with object scale applied. Normalizing then drops the length.
				Vector3 dest = filters[i].transform.TransformPoint(verts[vit]+normal);
				Vector3 direction = dest-origin;
				direction.Normalize();
				
				float openess = 0f;
				for (int j = 0; j < sampleCount; j++) 
				{
					float range = 180;
					float half = range / 2;
					// Each Euler angle is drawn from [-90, 90] degrees and applied to Vector3.up.
					Vector3 randomRotation = new Vector3( range * Random.value - half, range * Random.value - half, range * Random.value - half);
					
					Vector3 randomDirection = Quaternion.Euler(randomRotation) * Vector3.up;
					
					
					// Maps up onto the vertex direction, so the random samples are centred on the
					// normal.
					Quaternion rotation = Quaternion.FromToRotation(Vector3.up, direction);
					
					Vector3 rotatedRay = rotation * randomDirection;
					// The reflected ray is used only to pull the linecast start 0.1 units back
					// from the vertex.
					Vector3 outRay = Vector3.Reflect(rotatedRay, direction);
					
					bool init = false;
					
					// Scales the ray to length maxRange.
					rotatedRay *= maxRange/rotatedRay.magnitude;
					
					// Vertex position's offset is important, as this with the smaller than value checks if we passed the colliding object.
					// In some cases, the offset puts the vertex below 0.
					// if the vertex position is below zero with the collider this will still act as an open vertex
					// Lowering this value may cause some artifacts
					if (Physics.Linecast (origin - outRay*0.1f, origin + rotatedRay, out hit))
					{
						
						// Hits at or closer than minRange are ignored.
						if (hit.distance > minRange)
						{
							// Closer hits occlude more. With maxRange 10, a hit at 2.5 adds 0.75.
							openess += Mathf.Clamp01(1f - (hit.distance / maxRange));
							init = true;
						}
					}
				}
				
				// With 8 samples, a summed occlusion of 2 and intensity 2, the result is 1 - 2*2/8
				// = 0.5. The clamp keeps it in 0..1.
				openess = Mathf.Clamp01 (1f - openess * intensity/sampleCount);
				colors[vit].a = colors[vit].a * openess;
			}
			
			//averages the vertex colors together based on each triangle
			if (averageColors) {
				int[] triangles = mesh.triangles;
				// Reads indices in triples, which assumes a triangle topology.
				for (int t = 0; t < triangles.Length; t+= 3) {
					int index1 = triangles[t];
					int index2 = triangles[t+1];
					int index3 = triangles[t+2];
					Color color1 = colors[index1];
					Color color2 = colors[index2];
					Color color3 = colors[index3];
					
					Color averageColor;
					averageColor = new Color();
					averageColor.a = (color1.a + color2.a + color3.a) / 3;
					// Each vertex moves halfway toward the triangle's mean. Alphas 1, 1, 0.4 give
					// a mean of 0.8, which becomes 0.9, 0.9, 0.6. A shared vertex is pulled once
					// for every triangle it belongs to, in index order.
					color1.a = color1.a+(averageColor.a-color1.a)/2;
					color2.a =color2.a+(averageColor.a-color2.a)/2;
					color3.a = color3.a+(averageColor.a-color3.a)/2;
					colors[index1] = color1;
					colors[index2] = color2;
					colors[index3] = color3;
				}
			}
			mesh.colors = colors;
		}
		
		// Removes only the colliders this method added.
		if (collidersForBake)
		{
			foreach(Transform child in gameObject.transform)
			{
				MeshCollider childCollider = child.gameObject.GetComponent<MeshCollider>();
				if (childCollider)
				{
					Destroy(childCollider);
				}
			}
			
			MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
			if (meshCollider)
			{
				Destroy(meshCollider);
			}
		}
	}
	
	/// <summary>
	/// Instantiates the object, then gives each copied filter its own mesh so later edits leave the
	/// source untouched. This relies on GetComponentsInChildren returning matching orders on source
	/// and copy.
	/// </summary>
	public static void DeepCopyObject(GameObject selectedGo)
	{
		// Create copy of currently selected GameObject
		GameObject copy = Instantiate(selectedGo) as GameObject;
		
		// Get all the mesh filters matching on both the copy and source GameObject
		MeshFilter[] filters = selectedGo.GetComponentsInChildren<MeshFilter>();
		MeshFilter[] copyFilters = copy.GetComponentsInChildren<MeshFilter>();
		
		// Get all the mesh colliders matching on both the copy and source GameObject
		MeshCollider[] colliders = copy.GetComponentsInChildren<MeshCollider>();
		// Both arrays come from the copy. Its colliders still reference the source meshes until
		// reassigned, so comparing against m finds them.
		MeshCollider[] copyColliders = copy.GetComponentsInChildren<MeshCollider>();
		
		for (int i = 0; i < filters.Length; i ++)
		{
			MeshFilter filter = filters[i];
			MeshFilter copyFilter = copyFilters[i];
			
			Mesh m = filter.sharedMesh; //Get the Shared Mesh from the MeshFilter
			Mesh m2 = new Mesh (); //Create a new Mesh
			
			//Copy all vertex, uv, color and triangle information into the new mesh
			m2.vertices = m.vertices;
			// Vertices are assigned first. The other channels must match the vertex count, and
			// triangle indices must be in range.
			m2.uv3 = m.uv3;
			m2.uv2 = m.uv2;
			m2.uv = m.uv;
			m2.normals = m.normals;
			m2.tangents = m.tangents;
			m2.colors = m.colors;
			m2.triangles = m.triangles;
			m2.boneWeights = m.boneWeights;
			m2.bindposes = m.bindposes;
			
			m2.name = m.name+"_copy"; //Rename New Mesh
			m2.RecalculateBounds (); //Recalculate New Mesh bounds
			
			copyFilter.sharedMesh = m2; //Set the new MeshFilter.sharedMesh to the new mesh
			
			for (int j = 0; j < copyColliders.Length; j ++)
			{
				MeshCollider meshCollider = colliders[j];
				MeshCollider copyCollider = copyColliders[j];
				
				if (meshCollider.sharedMesh == m) //Get the Shared Mesh from the MeshCollider
				{
					copyCollider.sharedMesh = m2; //Set the new MeshColldier.sharedMesh to the new mesh
				}
			}
		}
	}

	/// <summary>
	/// A cleared channel is set to 1, not 0. Meshes with an empty color array are left as they are.
	/// </summary>
	public static void ClearVertexColors(GameObject selectedGameObject, bool clearR, bool clearG, bool clearB, bool clearA)
	{
		MeshFilter[] filters = selectedGameObject.GetComponentsInChildren<MeshFilter>();
		for (int i = 0; i < filters.Length; i ++)
		{
			Mesh mesh = filters[i].sharedMesh;
			Color[] colors = mesh.colors;
			for (int j = 0; j < colors.Length; j ++)
			{
				Color c = colors[j];
				if (clearR)
				{
					c.r = 1f;
				}
				if (clearG)
				{
					c.g = 1f;
				}
				if (clearB)
				{
					c.b = 1f;
				}
				if (clearA)
				{
					c.a = 1f;
				}
				
				colors[j] = c;
			}
			mesh.colors = colors;
		}
		
		Debug.Log ("Cleared vertex colors");
	}

	/// <summary>
	/// Combines every MeshFilter under the given objects into one new mesh. The result uses the
	/// material of the first MeshRenderer found.
	/// </summary>
	public static void MergeMeshes (GameObject[] gameobjects, Transform parentTo = null, bool disableGameobject = true)
	{
		// Create empty new parent for new merged mesh
		GameObject mergedGameObject = new GameObject ("Baked GameObject");
		if (parentTo)
		{
			// worldPositionStays keeps the merged object's world transform as created, with
			// identity rotation and scale at the origin. The world-space vertices below rely on
			// that.
			mergedGameObject.transform.SetParent (parentTo, true);
		}
		
		List<MeshFilter> meshFilters = new List<MeshFilter> (); //Create empty list of MeshFilter(s)
		int count = gameobjects.Length; //Get count of GameObject(s)
		Material mat = null; //Create empty Material for result mesh
		
		// Loop through all GameObject(s) 
		for (int i = 0; i < count; i ++)
		{
			// Get all MeshFilter(s) from the current GameObject
			MeshFilter[] filters = gameobjects[i].GetComponentsInChildren<MeshFilter>();
			
			// Add them to the list of MeshFilter(s)
			if (filters != null && filters.Length > 0)
			{
				foreach (MeshFilter f in filters)
				{
				    meshFilters.Add (f);
				}
			}
			
			// Get the material from the first GameObject
			if (mat == null)
			{
				MeshRenderer mr = gameobjects[i].GetComponentInChildren<MeshRenderer> ();
				if (mr != null)
				{
					mat = mr.sharedMaterial;
				}
			}
		}
		
		int meshCount = meshFilters.Count; //Get the amount of meshes in the MeshFilter(s)
		CombineInstance[] combine = new CombineInstance[meshCount]; //Create array for all combine instances (meshes) to be placed together
		
		// Loop through all meshes 
		for (int i = 0; i < meshCount; i ++)
		{
			combine[i] = new CombineInstance (); //Create new Combine Instance
			combine[i].mesh = meshFilters[i].sharedMesh; //Add mesh to combine instance array
			// localToWorldMatrix bakes the vertices in world space.
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix; //Add mesh transform to combine instance array
		}
		
		// Add mesh filter to new GameObject
		MeshFilter mergedMeshFilter = mergedGameObject.AddComponent<MeshFilter> ();
		
		// Create new mesh, give it a name, and then combine all combine instances into the new mesh
		mergedMeshFilter.sharedMesh = new Mesh ();
		mergedMeshFilter.sharedMesh.name = "new_mesh_";
		mergedMeshFilter.sharedMesh.CombineMeshes (combine);
		
		// Add a mesh renderer with the material supplied from the first mesh
		MeshRenderer mergedMeshRenderer = mergedGameObject.AddComponent<MeshRenderer> ();
		mergedMeshRenderer.sharedMaterial = mat;
		
		// Disable all GameObject(s) merged
		if (disableGameobject == true)
		{
			for (int i = 0; i < count; i ++)
			{
				// Deactivates the whole source object, not just its renderer.
				gameobjects[i].SetActive (false);
			}
		}
	}
}
