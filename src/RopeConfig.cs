using System;

/// <summary>
/// Speeds in degrees a second; every SpeedChangeFrequency revolutions the next SpeedPattern entry
/// speeds the rope up or down.
/// </summary>
[Serializable]
public class RopeConfig
{
	public float StartSpeed;
	public float SpeedIncrease;
	public float SpeedDecrease;
	public int SpeedChangeFrequency;
	public EnumRopeSpeedPattern[] SpeedPattern;
}
