using UnityEngine;

/// <summary>
/// Test scene: the right arrow alternates between scaling out the current object and switching to
/// the next one, which then scales in.
/// </summary>
public class lbTestTransitions : MonoBehaviour
{
    // Possible transition animations
    public enum eTransitionEffect
    {
        none,
        animation
    }

    public eTransitionEffect transitionEffect; // Choose effect in Unity editor

    public Camera       cam;            // Camera to view fx
    public Transform[]  objectList;     // Objects to cycle through

    private int targetObject;           // Object currently viewing
    private ScaleTransition scaleTransition;
    private ITransition currentTransition;
    public float transitionDuration = 1f; // How long transitions last
    private bool incoming = true;

    /*** MonoBehaviour Class ***/
    void Start()
    {
        // Shut off all objects in the scene (except the first)
        for (int i = 1; i < objectList.Length; i++)
            objectList[i].gameObject.SetActiveRecursively(false);

        currentTransition   = new ScaleTransition(objectList[0], transitionDuration);
    }

    void Update()
    {
        // Rotate fx
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // The next object is only swapped in after the current one has been sent out.
            if(incoming == false)
            {
				// Shut off current fx and turn on
				int lastObject           = targetObject;
				// Wraps back to the first object after the last.
				int nextObject           = (targetObject+1) % objectList.Length;
				objectList[lastObject].gameObject.SetActiveRecursively(false);

				objectList[nextObject].gameObject.SetActiveRecursively(true);

				// Increment target object
				targetObject = nextObject;
			
				// Scale transition
				currentTransition = new ScaleTransition(objectList[targetObject], transitionDuration);
            }

            incoming = !incoming; 
        }
        
        if(Input.GetKeyDown(KeyCode.LeftArrow))
        {
	        objectList[targetObject].gameObject.SetActiveRecursively(false);
	        if ((targetObject -= 1) < 0) {
		        // Wraps a step below 0 to the last index, e.g. 4 objects give (4 - 1) % 4 = 3.
		        targetObject = (objectList.Length - Mathf.Abs(targetObject)) % objectList.Length;
	        }
	        objectList[targetObject].gameObject.SetActiveRecursively(true);
	        currentTransition = new ScaleTransition(objectList[targetObject], transitionDuration);
        }

        if(incoming)
        {
            currentTransition.TransitionIn(Time.deltaTime);
        }
        else
        {
            currentTransition.TransitionOut(Time.deltaTime);
        }
    }
}
