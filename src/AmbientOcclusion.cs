/*
 * For each vertex of the object's shared mesh, casts sampleCount rays from its world position
 * along its world normal plus a random offset, and counts hits within maxDistance. One minus the
 * hit fraction becomes that vertex's ambient value. The value is stored in the vertex color alpha
 * and drawn as a grey pixel at the vertex's UV in a 512x512 texture. The colors are then assigned
 * to the shared mesh, the texture is written as a PNG under Application.dataPath, replacing any
 * file already there, and set on the material's "_Albedo" property.
 */
using System;
using System.IO;
using UnityEngine;

public class AmbientOcclusion
{	
    public static void BakeAO(GameObject gameObject, int sampleCount, float maxDistance)
    {
        Debug.Log("Baking AO..");

        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = null;
		if (! meshFilter)
		{
			Debug.Log("there is no mesh filter on this object.");
			return;
		}
		mesh = meshFilter.sharedMesh;
		if (! mesh)
		{
			Debug.Log("there is no mesh on this object.");
			return;
		}

        Vector3[] verts = mesh.vertices;
        Vector2[] uv = mesh.uv;
        Vector3[] normals = mesh.normals;
        // New colors start as all zero, so only alpha carries the result and RGB stay black.
        Color[] colors = new Color[verts.Length];

        float[] aoValues = new float[mesh.vertexCount];

        Material mat = gameObject.GetComponent<MeshRenderer>().sharedMaterial;
		if (! mat)
        {
            Debug.Log("there is no mesh material on this object.");
            return;
        }

        Texture2D texture = new Texture2D(512, 512);

        Debug.Log("V: " + verts.Length + " . UVs: " + uv.Length + " . Normals: " + normals.Length);

        for (int i = 0; i < verts.Length; i++)
        {
            float raysHit = 0;
            Vector3 origin = gameObject.transform.TransformPoint(verts[i]);
            Vector3 normal = gameObject.transform.TransformDirection(normals[i]);
            for (int j = 0; j < sampleCount; j++)
            {
				Vector3 randPoint = UnityEngine.Random.insideUnitSphere;
                // Zeroing z keeps the random jitter in the local XY plane before it is added to
                // the normal.
                randPoint.z = 0;
                Vector3 direction = (randPoint + normal).normalized;

                Debug.DrawRay(verts[i], direction * maxDistance, Color.green, 15.0f);
                Debug.DrawLine(verts[i], direction * maxDistance, Color.red, 10.0f);

                RaycastHit hit;
				if (Physics.Raycast(origin, direction, out hit, maxDistance))
                {
                    Debug.Log("Hit: " + hit.collider.gameObject.name);
                    raysHit++;
                }
            }
            // raysHit is a float, so this divides as floats: 2 hits out of 8 samples gives 1 -
            // 0.25 = 0.75.
            aoValues[i] = 1.0f - raysHit / sampleCount;
            colors[i].a = aoValues[i];
            
			// UV (0.5, 0.25) lands on pixel (256, 128).
			texture.SetPixel((int)(uv[i].x * 512), (int)(uv[i].y * 512), new Color(aoValues[i], aoValues[i], aoValues[i]));
            Debug.Log("Contribution for " + verts[i] + " vertex > " + aoValues[i]
                + " - UV Contrib: " + uv[i]);
        }

        mesh.colors = colors;
        texture.Apply();
        
        Byte[] bytes = texture.EncodeToPNG();

        string path = Path.Combine(Application.dataPath, "aoTexture.png");
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        File.WriteAllBytes(path, bytes);

        mat.SetTexture("_Albedo", texture);

        Debug.Log("Bake complete..");
	}
}
