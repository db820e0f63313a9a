/*
 * Provides a string-keyed publish/subscribe hub kept as a MonoSingleton. It holds three separate
 * tables, for handlers with no argument, a PlayerData argument or an int argument. Each overload
 * of AddListener, RemoveListener and Broadcast touches only the table matching its handler type,
 * so a key broadcast with an int reaches only int handlers. Cleanup empties every table when the
 * application quits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Messenger : MonoSingleton<Messenger> 
{
	private Dictionary<string, List<Action>> m_eventTable;
    private Dictionary<string, List<Action<PlayerData>>> m_eventTableParam;
    private Dictionary<string, List<Action<int>>> m_eventTableI;

    /// <summary>
    /// The tables are null until this runs. MonoSingleton calls it once per initialisation, and
    /// accessing Instance triggers that.
    /// </summary>
    public override void Init()
    {
        base.Init();
        Debug.Log("Messenger pattern initialized");

        m_eventTable = new Dictionary<string, List<Action>>();
        m_eventTableParam = new Dictionary<string, List<Action<PlayerData>>>();
        m_eventTableI = new Dictionary<string, List<Action<int>>>();

        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.LoadSceneMode arg1)
    {
        Debug.Log("Cleaning tables.");
    }

    private void OnApplicationQuit()
    {
        Debug.Log("Cleaning tables.");
        Cleanup();
    }

    /// <summary>
    /// Duplicates are not filtered: a handler added twice runs twice per broadcast and needs two
    /// removals.
    /// </summary>
    public void AddListener(string key, Action handle)
    {
        if (!m_eventTable.ContainsKey(key))
        {
            m_eventTable.Add(key, new List<Action>());
        }

        m_eventTable[key].Add(handle);
    }

    public void AddListener(string key, Action<PlayerData> handle)
    {
        if (!m_eventTableParam.ContainsKey(key))
        {
            m_eventTableParam.Add(key, new List<Action<PlayerData>>());
        }

        m_eventTableParam[key].Add(handle);
    }

    public void AddListener(string key, Action<int> handle)
    {
        if (!m_eventTableI.ContainsKey(key))
        {
            m_eventTableI.Add(key, new List<Action<int>>());
        }

        m_eventTableI[key].Add(handle);
    }

    /// <summary>
    /// Removes only the first matching entry and drops the key once its list is empty; an unknown
    /// key or handler is ignored.
    /// </summary>
    public void RemoveListener(string key, Action handle)
    {
        List<Action> handleList = null;
        if (m_eventTable.TryGetValue(key, out handleList))
        {
            // IndexOf compares delegates by equality, so removal needs the same method on the same
            // target as when it was added.
            int index = handleList.IndexOf(handle);
            if (index >= 0)
            {
                handleList.RemoveAt(index);
                if (handleList.Count == 0)
                {
                    m_eventTable.Remove(key);
                }
            }
        }
    }

    public void RemoveListener(string key, Action<PlayerData> handle)
    {
        List<Action<PlayerData>> handleList = null;
        if (m_eventTableParam.TryGetValue(key, out handleList))
        {
            int index = handleList.IndexOf(handle);
            if (index >= 0)
            {
                handleList.RemoveAt(index);
                if (handleList.Count == 0)
                {
                    m_eventTableParam.Remove(key);
                }
            }
        }
    }

    public void RemoveListener(string key, Action<int> handle)
    {
        List<Action<int>> handleList = null;
        if (m_eventTableI.TryGetValue(key, out handleList))
        {
            int index = handleList.IndexOf(handle);
            if (index >= 0)
            {
                handleList.RemoveAt(index);
                if (handleList.Count == 0)
                {
                    m_eventTableI.Remove(key);
                }
            }
        }
    }

    /// <summary>
    /// An unknown key does nothing. A handler that throws stops the handlers after it in this pass.
    /// </summary>
    public void Broadcast(string key)
    {
        List<Action> handleList = null;
        if (m_eventTable.TryGetValue(key, out handleList))
        {
            // The list is copied before the loop, so handlers added or removed during a broadcast
            // do not change this pass.
            handleList = new List<Action>(handleList);
            int count = handleList.Count;

            for (int i = 0; i < count; ++i)
            {
                handleList[i].Invoke();
            }
        }
    }

    public void Broadcast(string key, PlayerData param)
    {
        List<Action<PlayerData>> handleList = null;
        if (m_eventTableParam.TryGetValue(key, out handleList))
        {
            // Copied for the same reason as in the parameterless Broadcast.
            handleList = new List<Action<PlayerData>>(handleList);
            int count = handleList.Count;

            for (int i = 0; i < count; ++i)
            {
                handleList[i].Invoke(param);
            }
        }
    }

    public void Broadcast(string key, int param)
    {
        List<Action<int>> handleList = null;
        if (m_eventTableI.TryGetValue(key, out handleList))
        {
            handleList = new List<Action<int>>(handleList);
            int count = handleList.Count;

            for (int i = 0; i < count; ++i)
            {
                handleList[i].Invoke(param);
            }
        }
    }

    /// <summary>
    /// After Cleanup every key is unknown, so broadcasts do nothing until listeners are added
    /// again.
    /// </summary>
    public void Cleanup()
    {
        foreach (var kvp in m_eventTable)
        {
            kvp.Value.Clear();
        }
        m_eventTable.Clear();


        foreach (var kv in m_eventTableParam)
        {
            kv.Value.Clear();
        }
        m_eventTableParam.Clear();


        foreach (var kv in m_eventTableI)
        {
            kv.Value.Clear();
        }
        m_eventTableI.Clear();
    }
}
