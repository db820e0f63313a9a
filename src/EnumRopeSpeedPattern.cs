/// <summary>
/// One SpeedPattern step: the rope speeds up or slows down.
/// </summary>
public enum EnumRopeSpeedPattern
{
	SpeedUp,
	SpeedDown
}
