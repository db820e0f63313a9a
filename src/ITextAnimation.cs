/*
 * A text animation played as a coroutine.
 */
using System.Collections;

public interface ITextAnimation
{
	IEnumerator PlayAnimation();
}
