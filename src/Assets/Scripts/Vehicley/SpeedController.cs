/*
 * Lets the player drag a speed lever that sets the train's animation speed and its wheels' spin.
 * While the mouse button is held over the collider named meter500, the arrow turns toward the
 * pointer and disables mouserotating. The arrow's z angle then picks a multiple of the base speeds
 * read in Start. Releasing the button re-enables mouserotating.
 */
using UnityEngine;

public class SpeedController : MonoBehaviour {

    public Camera levercam;

    [HideInInspector]
    public GameObject Train;

    [HideInInspector]
    public RotatingObjects[] Wheels;

    public Transform SpeedArrow;
    private float TrainSpeed;
    public float WheelSpeed;
    [HideInInspector]
    public bool canRotate = true;
    public MouseRotating mouserotating;

    private void Start()
    {
        TrainSpeed = Train.GetComponent<AnimatedTrainController>().startSpeed;
        // Base speeds must be read before ChangeSpeed runs, because it overwrites every wheel's
        // axis.x.
        WheelSpeed = Wheels[0].axis.x;

        // Train and wheels start stopped until the lever is moved.
        ChangeSpeed(0f, 0f);
    }

    // Update is called once per frame
    private void Update () 
    {
        if( canRotate )
        {
            if( Input.GetMouseButton(0) )
            {
                Ray ray = levercam.ScreenPointToRay(Input.mousePosition);

                // A zero-direction 2D raycast tests only the point under the cursor.
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, Vector2.zero);

                if ( hit.collider != null &&  hit.collider.name == "meter500" )
                {
                    mouserotating.canRotate = false;
                
                    Vector3 mousePosition = levercam.ScreenToWorldPoint(Input.mousePosition);

                    Vector3 up = new Vector3(0.0f, 0.0f, mousePosition.y);
                
                    Quaternion toRotation = Quaternion.LookRotation(-up, mousePosition - SpeedArrow.transform.position);

                    SpeedArrow.transform.rotation = toRotation;

                    // The z-angle bands are 330–358 for double speed, 300–330 for base, 280–300
                    // for half and 270–280 for stop; e.g. 310° runs at base speed. Angles outside
                    // these bands leave the speed unchanged.
                    if( SpeedArrow.transform.eulerAngles.z >= 330f )
                    {
                        if( SpeedArrow.transform.eulerAngles.z < 358f )
                        {
                            ChangeSpeed( TrainSpeed * 2f, WheelSpeed * 2f );                    
                        }
                    }

                    else if( SpeedArrow.transform.eulerAngles.z >= 300f )
                    {
                        if( SpeedArrow.transform.eulerAngles.z < 330f )
                        {
                            ChangeSpeed( TrainSpeed, WheelSpeed );    
                        }
                    }

                    else if( SpeedArrow.transform.eulerAngles.z >= 280f )
                    {
                        if( SpeedArrow.transform.eulerAngles.z < 300f )
                        {
                            ChangeSpeed( TrainSpeed / 2f, WheelSpeed / 2f );    
                        }
                    }

                    else if( SpeedArrow.transform.eulerAngles.z >= 270f )
                    {
                        if( SpeedArrow.transform.eulerAngles.z < 280f )
                        {
                            ChangeSpeed( 0f, 0f );    
                        }
                    }

                }
            }

            else if( Input.GetMouseButtonUp(0) )
            {
                mouserotating.canRotate = true;
            }
        }
    }

    /// <summary>
    /// Sets the speed of the default clip's animation state and every wheel's x spin. The
    /// TrainSpeed parameter shadows the field, and neither base field is written here, so each band
    /// scales from the values captured in Start.
    /// </summary>
    private void ChangeSpeed( float TrainSpeed, float WheelsSpeed )
    {
        Train.GetComponent<Animation>()[ Train.GetComponent<Animation>().clip.name ].speed = TrainSpeed;

        for(int i=0;i < Wheels.Length; i++)
        {
            Wheels[i].axis.x = WheelsSpeed;
        }
    }

}
