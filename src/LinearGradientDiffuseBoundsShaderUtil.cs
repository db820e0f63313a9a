/*
 * Sends the mesh's local-space bounds to the renderer's material as _MinPos and _MaxPos. This
 * happens on each enable and, when m_runOnUpdate is set, every frame, in edit mode as well as play
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(MeshFilter))]

public class LinearGradientDiffuseBoundsShaderUtil : MonoBehaviour {

    [SerializeField]
    private bool m_runOnUpdate;

    private MeshFilter m_meshFilter;
    private Material m_material;
    private Bounds m_meshBounds;


    private void Awake()
    {
        m_meshFilter = GetComponent<MeshFilter>();
        if(m_meshFilter == null)
        {
            Debug.LogError("No Mesh filter found");
        }

        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if(meshRenderer == null)
        {
            Debug.LogError("No mesh renderer found");
            return;
        }

        // Reading material gives this renderer its own copy, so the values set here do not reach
        // other objects.
        m_material = meshRenderer.material;
        // Bounds are read once here, so later mesh edits are not picked up. Example: a mesh
        // centred at the origin with size 2 gives (-1,-1,-1) and (1,1,1).
        m_meshBounds = m_meshFilter.sharedMesh.bounds;
    }

    private void OnEnable()
    {
        if(m_material != null)
        {
            m_material.SetVector("_MinPos", m_meshBounds.min);
            m_material.SetVector("_MaxPos", m_meshBounds.max);
        }
    }

    private void Update()
    {
        if (m_runOnUpdate)
        {
            if (m_material != null)
            {
                m_material.SetVector("_MinPos", m_meshBounds.min);
                m_material.SetVector("_MaxPos", m_meshBounds.max);
            }
        }
    }
}
