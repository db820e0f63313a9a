/*
 * On Awake, when enabled, collects the direct children and passes them to MeshTools.MergeMeshes.
 * That builds one combined "Baked GameObject" under this transform and deactivates the source
 * children. The children can then be marked static.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCombine : MonoBehaviour
{
	[HeaderAttribute("Combine Children Game Objects")]
	[SerializeField]
	private bool m_combineOnAwake;

	[SerializeField]
	private bool m_setChildrenAsStatic;

	void Awake()
	{
		if (m_combineOnAwake)
		{
			List<GameObject> children = new List<GameObject>();
			for (int i = 0; i < transform.childCount; i ++)
			{
				Transform child = transform.GetChild(i);
				children.Add(child.gameObject);
			}

			MeshTools.MergeMeshes(children.ToArray(), this.transform, true);

			if (m_setChildrenAsStatic)
			{
				// MergeMeshes has already parented the merged object here, so this loop marks it
				// static too.
				for (int i = 0; i < transform.childCount; i ++)
				{
					Transform child = transform.GetChild(i);
					child.gameObject.isStatic = true;
				}
			}
		}
	}
}
