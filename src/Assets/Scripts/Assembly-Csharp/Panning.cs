/*
 * Moves the object over the X-Z plane while the first touch begins or moves, within set limits. It
 * also switches object dragging on the shared EnvironmentSpawner: Pan turns dragging off, and the
 * touch ending turns it back on.
 */
using UnityEngine;

public class Panning : MonoBehaviour {

    float x;
    float y;
    public float horizontalSpeed = 2f;
    public float verticalSpeed = 2f;
    public float minX_PanLimit;	
	public float maxX_PanLimit;
	public float minY_PanLimit;
	public float maxY_PanLimit;

    // Update is called once per frame
    private void Update () 
    {
		if (Input.touchCount > 0)
		{
			if ( Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved)
			{
        		Pan();
			}

		}
		if (Input.touchCount > 0)
		{
			if ( Input.GetTouch(0).phase == TouchPhase.Ended )
			{
                if( EnvironmentSpawner.Env_Spawner )
                {
		            EnvironmentSpawner.Env_Spawner.ObjectDragging(true);
                }
			}	
		}
				
    }

	private void Pan()
	{
        if( EnvironmentSpawner.Env_Spawner )
        {
		    EnvironmentSpawner.Env_Spawner.ObjectDragging(false);
        }

		// Subtracting the axis delta moves the object against the finger, and Mouse Y drives world
		// Z. For example, an axis value of 0.5 at speed 2 over 0.02 s shifts the object by 0.02.
		x = transform.position.x - Input.GetAxis("Mouse X") * horizontalSpeed * Time.deltaTime;
        y = transform.position.z - Input.GetAxis("Mouse Y") * verticalSpeed * Time.deltaTime;
            
		x = Mathf.Clamp(x, minX_PanLimit, maxX_PanLimit);
        y = Mathf.Clamp(y, minY_PanLimit, maxY_PanLimit);	
        
		// Height is kept as it is, so only X and Z pan.
		transform.position = new Vector3(x,transform.position.y, y);
	}
}
