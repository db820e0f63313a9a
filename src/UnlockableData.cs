/*
 * Shared serialized fields for unlockable content: name, description, id, prefab and a
 * default-unlock flag. Read-only properties expose them, and their values come from serialized
 * data edited in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class UnlockableData
{

    [SerializeField]
    private string m_name;
    [SerializeField]
    private string m_description;

    [SerializeField]
    private int m_id;

    [SerializeField]
    private GameObject m_prefab;

    [SerializeField]
    private bool m_unlockedByDefault;

    public int Id
    {
        get { return m_id; }
    }

    public string Name
    {
        get { return m_name; }
    }

    public string Description
    {
        get { return m_description; }
    }

    public GameObject Prefab
    {
        get { return m_prefab; }
    }

    public bool UnlockedByDefault
    {
        get { return m_unlockedByDefault; }
    }
}
