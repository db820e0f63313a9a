/*
 * Replays a recorded run in place of live input. A recording is loaded by filename on Start, and
 * once interaction is enabled a coroutine chain presses and releases jump at the recorded times.
 * HoldJump and ReleaseJump call each other, moving through KeyFrames one index at a time until the
 * list runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PlayerPlayback))]
public class PlayerPlayback : Player
{
	#region Properties
	public bool CanPlayback
	{
		get;
		set;
	}
	#endregion

	#region Editor Properties
	[SerializeField]
	string m_replayFilename;
	[SerializeField]
	bool m_playBackOnStart;
	#endregion

	#region Variables
	int m_currentIndex;
	[SerializeField]
	PlayerGameRecordingData m_playBackData;
	RecordingInputData m_currentFrameData;
	#endregion

	#region Unity Lifetime
	public override void Awake()
	{
		base.Awake();

		m_playerId = EnumGameMode.PlayerPlayback;
		m_currentIndex = 0;
		m_playBackData = null;
	}

	void Start()
	{
		m_playBackData = PlayerGameRecordingData.Load(m_replayFilename);
		// Playback is switched on only when the inspector flag is set and the recording loaded.
		if (m_playBackOnStart && (m_playBackData != null))
			CanPlayback = true;
	}
	#endregion

	#region Inherited Method
	public override void HandleInput()
	{
		// Do nothing, use it just as a playback data
	}

	public override void EnableInteraction()
	{
		base.EnableInteraction();

		if (CanPlayback)
			StartCoroutine(HoldJump());
	}
	#endregion

	#region Methods
	public System.Collections.IEnumerator HoldJump()
	{
		Debug.Log("Current Index: " + m_currentIndex);
		if (m_playBackData.KeyFrames.Count > m_currentIndex)
		{
			m_currentFrameData = m_playBackData.KeyFrames[m_currentIndex];
			m_touchBeginTime = m_currentFrameData.TimePush;
			// TimePush is compared with Time.time, so the wait is the gap until that moment; a key
			// frame at 12.5 with Time.time at 10 waits 2.5 seconds.
			yield return new WaitForSeconds(m_touchBeginTime - Time.time);
			Debug.Log("Pushing Jump at " + Time.time);
			m_isJumping = false;
			
			m_touchHoldTime = m_currentFrameData.TimeHeld;
			yield return new WaitForSeconds(m_touchHoldTime);
			Debug.Log("Wait for " + m_touchHoldTime + " at " + Time.time);
			yield return StartCoroutine(ReleaseJump());
		}
	}

	public System.Collections.IEnumerator ReleaseJump()
	{
		m_isJumping = true;
		Debug.Log("Current Index: " + m_currentIndex);
		// Advancing the index before calling HoldJump again is what ends the chain once every key
		// frame has played.
		m_currentIndex++;
		yield return StartCoroutine(HoldJump());
	}
	#endregion
}
