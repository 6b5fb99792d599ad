/*
 * Moves the object up and down through the heights of Points' children, running to the last one
 * and back to the first over and over. Start caches one waypoint per child at the object's own x
 * and z; Update steps toward the current target and NextPoint picks the next index, reversing at
 * either end.
 */
using UnityEngine;

public class PingPongMovement : MonoBehaviour {

	public Transform Points;	
	private Vector3 nextPos;
    private Vector3[] LocalWayPoints;
	public float Speed = 2f;
	/// <summary>
	/// Starts at 1, so the first leg goes to the second child's height.
	/// </summary>
	private int index = 1;
    private int Direction = 1;

    // Use this for initialization
    private void Start () {

        LocalWayPoints = new Vector3[Points.childCount];

        for(int i=0;i<LocalWayPoints.Length;i++)
        {
            LocalWayPoints[i] = new Vector3 (transform.position.x, Points.GetChild (i).position.y, transform.position.z);           	
        }
	}
    
	private void NextPoint()
    {
        if (index == 0)
        {
            Direction = 1;
        }

        else if (index == LocalWayPoints.Length - 1)
        {
            Direction = -1;
        }
		index = index + Direction;	        
    }

    // Update is called once per frame
    private void Update () 
    {
        if( Points && Points.childCount > 0 )
        {
            // Refreshes the target's x and z to the current position, so only the y coordinate is
            // chased even if the object is moved sideways.
            LocalWayPoints[index] = new Vector3(transform.position.x,
                LocalWayPoints[index].y, transform.position.z);

			transform.position = Vector3.MoveTowards (transform.position, LocalWayPoints [index],
				Speed * Time.deltaTime);

			if (Vector3.Distance (transform.position, LocalWayPoints [index]) <= 0.01f) 
			{
                NextPoint();            
			}
        }     
    }

    private void OnDrawGizmos()
    {
        if (LocalWayPoints != null)
        {
            for(int i=0;i<LocalWayPoints.Length;i++)
            {
                Gizmos.DrawSphere(LocalWayPoints[i], 0.02f);
            }
        }
    }
}
