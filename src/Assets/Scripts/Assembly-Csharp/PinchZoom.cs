/*
 * With exactly two touches, changes the attached camera's field of view by how much the gap
 * between the fingers changed this frame, then clamps it to min..max.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour 
{
    public float ZoomSpeed = 0.5f;
	public float min;
	public float max;

    // Update is called once per frame
    private void Update () 
    {
        if (Input.touchCount == 2) 
        {
			Touch touch0 = Input.GetTouch (0);
			Touch touch1 = Input.GetTouch (1);
			
			Vector2 touchZeroPrevPos = touch0.position - touch0.deltaPosition;
			Vector2 touchOnePrevPos = touch1.position - touch1.deltaPosition;

			float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float currentMagnitude = (touch0.position - touch1.position).magnitude;

			// Positive when the fingers move closer, which widens the view; e.g. a gap shrinking
			// from 300 to 280 with ZoomSpeed 0.5 adds 10 degrees.
			float difference = prevMagnitude - currentMagnitude;

			transform.GetComponent<Camera> ().fieldOfView += difference * ZoomSpeed;

			transform.GetComponent<Camera>().fieldOfView = Mathf.Clamp(transform.GetComponent<Camera>().fieldOfView , min ,max);			
		}
    }
}
