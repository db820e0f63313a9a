/*
 * Swipe handling: a touch, a threshold and a callback for the value.
 */
using UnityEngine;

public delegate void SwipeCallback(float value);

public interface ISwipeMovement
{
	void Swipe(Touch touch, float threshold, SwipeCallback callback);
}
