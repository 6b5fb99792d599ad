/*
 * Orbits the camera around target at a fixed distance. Each LateUpdate places it distance units
 * behind target along its current rotation. A single moving touch turns it using the mouse axes.
 * While rotating, it sets the SpeedController's canRotate to false, and any touch count other than
 * one sets it back to true.
 */
using UnityEngine;

public class MouseRotating : MonoBehaviour {

    public Transform target ;
	public SpeedController speedcontroller;
	public float distance = 10.0f;

	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;

	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;

	float x = 5.0f;
	float y = 5.0f;

    [HideInInspector]
    public bool canRotate = true;

	void Start () 
	{
	   Vector2 angles = transform.eulerAngles;
	   x = angles.y;
	   y = angles.x;
	
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	   
		// x and y were read before this pitch change, so the first Rotate call uses the earlier
		// pitch. For example, a starting pitch of 10 gives y = 10, not 25.
		transform.eulerAngles=new Vector3( 25, transform.eulerAngles.y, transform.eulerAngles.z);
	}
	
	void  LateUpdate (){
		if(!target) return;

	   Quaternion rotation = transform.rotation;
	   // Example: with distance 10 and no rotation, the camera sits at target plus (0, 0, -10).
	   Vector3 position =rotation*new Vector3(0,0,-distance)+target.position;
        transform.position =position;

        if (canRotate)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Rotate();

                }
            }
            else
            {
                speedcontroller.canRotate = true;
            }


        }
    }

    void Rotate()
    {
        
        speedcontroller.canRotate = false;
        x += Input.GetAxis("Mouse X") * xSpeed * Time.deltaTime;
        y -= Input.GetAxis("Mouse Y") * ySpeed * Time.deltaTime;

        y = ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);

        Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
        transform.rotation = rotation;
        transform.position =position;
    }

    static float ClampAngle (float angle, float min, float max) 
	{
		
		// Only one full turn past ±360 is unwound before clamping. With limits of -20 and 80, an
		// angle of 100 returns 80.
		if(angle < -360)
		{
			angle += 360;
		}
		if(angle > 360)
		{
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}
}
