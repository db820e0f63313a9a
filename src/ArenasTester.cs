/*
 * A debug harness for trying arenas: the arrow keys move an index through m_gameData.Arenas with
 * wrap-around, and the Load Arena button rebuilds the test world from the selected arena. S
 * toggles a play session. Starting a session subscribes to the rope's revolution and the player's
 * collision events, enables the rope and the player, and zeroes the lap count. A collision records
 * the rope speed and ends the session through the same toggle. OnGUI shows the index, the live
 * rope speed, the laps and the last recorded speed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ArenasTester : MonoBehaviour
{
	public GameData			m_gameData;

	public GameObject		m_actorPrefab;
	public PlayerManager	m_playerManager;
	public Player			m_player;

	public Rope				m_rope;

	private int				m_currentArenaIndex;
	private bool			m_isPlaying;

	private int				m_fullCirles;
	private int				m_topSpeed;

	void Start ()
	{
		//Toggle play
		m_isPlaying = false;
	}
	
	/// <summary>
	/// Counts laps; it is only subscribed while a session is playing, and TogglePlay zeroes the
	/// count when a session starts.
	/// </summary>
	private void M_rope_FullRevolution (object sender, RevolutionsEventArg e)
	{
		m_fullCirles++;
	}

	void Update ()
	{
		//Go to the previous arena
		if (Input.GetKeyDown (KeyCode.LeftArrow))
		{
			// Wraps backwards, e.g. with 4 arenas, index 0 becomes 3.
			m_currentArenaIndex--;
			if (m_currentArenaIndex < 0)
				m_currentArenaIndex = m_gameData.Arenas.Length - 1;
		}

		//Go to the next arena
		if (Input.GetKeyDown (KeyCode.RightArrow))
		{
			// Wraps forwards, e.g. with 4 arenas, index 3 becomes 0.
			m_currentArenaIndex++;
			if (m_currentArenaIndex > m_gameData.Arenas.Length - 1)
				m_currentArenaIndex = 0;
		}

		if (Input.GetKeyDown (KeyCode.S))
		{
			TogglePlay ();
		}
	}

	private void OnGUI ()
	{
		GUI.contentColor = Color.black;
		GUILayout.Label ("Current Arena: " + m_currentArenaIndex);

		if (GUILayout.Button ("Load Arena"))
		{
			CreateTestWorld ();
		}

		if(m_rope != null)
		{
			GUILayout.Label (string.Format ("Current Rope Speed: {0}", m_rope.CurrentSpeed));
			GUILayout.Label (string.Format ("Current Laps: {0}", m_fullCirles));
			GUILayout.Label (string.Format ("Last Rope Speed: {0}", m_topSpeed));
		}
	}

	/// <summary>
	/// Subscribing and unsubscribing hang on m_isPlaying, which flips after either branch, so each
	/// start is paired with the stop that follows it.
	/// </summary>
	private void TogglePlay ()
	{
		if (!m_isPlaying)
		{
			m_player.CollidedWithRope += PlayerCompCollidedWithRope;

			m_rope.FullRevolution += M_rope_FullRevolution;
			m_rope.EnableRope();

			m_playerManager.EnablePlayer ();

			m_fullCirles = 0;
		}
		else
		{
			m_player.CollidedWithRope -= PlayerCompCollidedWithRope;

			m_rope.FullRevolution -= M_rope_FullRevolution;
			m_rope.DisableRope();
			m_rope.ResetRope();

			m_playerManager.DisablePlayer ();
		}
		m_isPlaying = !m_isPlaying;
	}

	/// <summary>
	/// LoadArena and SetRopeSettings both read m_currentArenaIndex, so the prefab and the rope
	/// settings come from the same arena.
	/// </summary>
	private void CreateTestWorld ()
	{
		LoadArena ();
		EnableActors ();
		SetRopeSettings ();
	}

	private void LoadArena ()
	{
		//Destroy previous world
		CleanPreviousWorld ();

		//Create new world
		GameObject instance =
			 (GameObject)UnityEngine.Object.Instantiate (m_gameData.Arenas[m_currentArenaIndex].Prefab,
			 base.transform.position, base.transform.rotation);

		// The instance is parented to this object so that CleanPreviousWorld finds and destroys it
		// on the next load.
		instance.transform.SetParent (this.transform, false);
	}

	private void EnableActors ()
	{
		m_actorPrefab.SetActive (true);
	}

	private void SetRopeSettings ()
	{
		RopeConfig ropeConfig = m_gameData.Arenas[m_currentArenaIndex].RopeConfiguration;
		// The frequency is forced to 3 whatever the arena data holds, before the config is handed
		// to the rope.
		ropeConfig.SpeedChangeFrequency = 3;
		m_rope.ConfigureRope (ropeConfig);
	}

	/// <summary>
	/// Keeps the speed at the moment of collision as "Last Rope Speed", then stops the session,
	/// which also unsubscribes this handler.
	/// </summary>
	private void PlayerCompCollidedWithRope (object sender, EventArgs e)
	{
		m_topSpeed = m_rope.CurrentSpeed;
		TogglePlay ();
	}

	private void CleanPreviousWorld ()
	{
		List<GameObject> toDestroy = new List<GameObject> ();
		// Children are first gathered into a list, so the transform's child collection is not
		// changed while it is being enumerated.
		foreach (Transform t in transform)
		{
			toDestroy.Add (t.gameObject);
		}

		for (int i = 0; i < toDestroy.Count; i++)
		{
			UnityEngine.Object.Destroy (toDestroy[i]);
		}
	}
}
