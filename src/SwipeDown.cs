using UnityEngine;

public class SwipeDown : ISwipeMovement
{
    /// <summary>
    /// The start point is stored per instance, so one instance handles a single touch stream.
    /// </summary>
    private Vector2 m_InitialTouchPosition;
    public void Swipe(Touch touch, float threshold, SwipeCallback callback)
    {
        

        if (touch.phase == TouchPhase.Began)
        {
            m_InitialTouchPosition = touch.position;
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            // Initial minus current, so a downward drag gives positive y. For example, 500 to 300
            // gives 200, which fires when threshold is 100.
            Vector2 touchMove = m_InitialTouchPosition - touch.position;

            if (Mathf.Abs(touchMove.y) > Mathf.Abs(touchMove.x) && touchMove.y > threshold)
            {
                // take into account only the value of the Y axis
                // the travel made by the finger must be bigger than the threshold
                touchMove.x = 0f;

                // finally, fire the event!
                callback(touchMove.y);
            }
        }
    }
}
