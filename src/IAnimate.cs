/// <summary>
/// Anything that plays its own animation when Animate is called.
/// </summary>
public interface IAnimate
{
	void Animate();
}
