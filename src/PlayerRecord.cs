/*
 * Collects a player's jump inputs as pairs of press time and hold time, and packages them with the
 * player data into a recording.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerRecord : MonoBehaviour
{
	#region Properties
	public string ReplayFilename
	{
		get { return m_replayFilename; }
	}

	public bool CanRecord
	{
		get { return m_isSetup; }
	}
	#endregion

	#region Editor Properties
	[SerializeField]
	string m_replayFilename;
	[SerializeField]
	bool m_recordGameplay;
	#endregion

	#region Variables
	float m_timeline;
	float m_framerate;

	List<RecordingInputData> m_playerKeyframes;

	PlayerData m_playerData;

	bool m_isSetup;
	#endregion

	#region Methods
	public void Setup(PlayerData playerData)
	{
		m_playerData = playerData;
		m_isSetup = true;
	}
	#endregion

	#region Unity Lifetime
	void Awake()
	{
		m_playerKeyframes = new List<RecordingInputData>();
	}
	#endregion

	#region Public Methods
	public void RecordNewFrame(float pressTouchTime, float holdTouchTime)
	{
		// Frames passed in before Setup are dropped. IsRecording reports only the inspector flag
		// and does not depend on Setup.
		if (m_isSetup)
		{
			var recordingData = new RecordingInputData()
			{
				TimePush = pressTouchTime,
				TimeHeld = holdTouchTime
			};

			m_playerKeyframes.Add(recordingData);
		}
	}

	public bool IsRecording()
	{
		return m_recordGameplay;
	}

	public PlayerGameRecordingData GetReplayInfo()
	{
		return new PlayerGameRecordingData(m_playerData, m_framerate, m_playerKeyframes);
	}
	#endregion
}
