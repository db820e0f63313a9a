using System;

/// <summary>
/// One recorded jump: when the touch began and how long it was held.
/// </summary>
[Serializable]
public class RecordingInputData
{
	public float TimePush;
	public float TimeHeld;
}
