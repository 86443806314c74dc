using UnityEngine;

/// <summary>
/// Scales a transform uniformly from 0 up to 1 and back down over a fixed duration.
/// </summary>
public class ScaleTransition : ITransition
{
    private Transform targetTransform;  // Object to do the transition
    private float duration;				// Amount of time the transition takes
    private float timeElapsed;          // Amount of time that has passed in the transition

    /*** Constructor ***/
    public ScaleTransition(Transform transform, float totalTime)
    {
        targetTransform    = transform;
        duration           = totalTime;
    }

    /*** ITransition Interface ***/
    // Function to handle the incoming transition
    public bool TransitionIn(float dt)
    {
        // Returns true while the transition is running and false once it has finished.
        bool incoming = true;   // fx are still running

        // If there is time in the transition, adjust the target
        if (timeElapsed < duration)
        {
            // The scale is set before the time advances, so it lags one step and the final frame
            // snaps to exactly 1.
            UpdateScale();      // Adjust target
            timeElapsed += dt;  // Move along timeline
        }
        // If the time is up, stop scaling up
        else
        {
            targetTransform.localScale = Vector3.one; // Ensure final size
            incoming                   = false;
            timeElapsed                = duration;
        }
        return incoming;
    }

    // Function to handle the outgoing transition
    public bool TransitionOut(float dt)
    {
        bool outgoing = true;   // fx are still running

        // If there is time in the transition, adjust the target
        if (timeElapsed > 0f)
        {
            UpdateScale();      // Adjust target
            // Runs the same timeline backwards; with duration 0 the scale would divide by zero.
            timeElapsed -= dt;  // Move along timeline 
        }
        // If the time is up, stop scaling down
        else
        {
            targetTransform.localScale = Vector3.zero; // Ensure final size
            timeElapsed                = 0f;
            outgoing                   = false;
        }
        return outgoing;
    }

    /*** Utilities ***/
    // Scale the target based on the transition
    private void UpdateScale()
    {
        float t = timeElapsed / duration;
        targetTransform.localScale = new Vector3(t, t, t);
    }
}
