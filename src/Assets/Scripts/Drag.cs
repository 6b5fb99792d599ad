/*
 * Lets a placed object be grabbed and slid across the scene at its current height. A press whose
 * ray hits this object turns off dragging on every spawned object except this one. It also turns
 * off camera panning and this object's own motion components, then makes the object follow the ray
 * hit point. Releasing the button restores those components and stops the following. Entering a
 * track-layer trigger removes the object from the spawner's list and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// this class is a helper class to the developer who wants to dragging a 3D object
/// </summary>
public class Drag : MonoBehaviour
{
    /// <summary>
    /// The state of object draggin, enable or disable
    /// </summary>
    public bool enableDragging = true;

    Ray DragBody_Ray;
    RaycastHit DragBody_Hit;
    bool canmove = false;

    [HideInInspector]
    public Button Current_Spawning_Btn;
    void Update()
    {
        if(enableDragging)
        {
          if(Input.GetMouseButton(0))
          {
             DragBody_Ray=Camera.main.ScreenPointToRay(Input.mousePosition)                                     ;        
             Debug.DrawRay(DragBody_Ray.origin, DragBody_Ray.direction,Color.blue)            ;
             if (Physics.Raycast(DragBody_Ray, out DragBody_Hit))      
             {               
                 if(DragBody_Hit.collider.gameObject==this.gameObject)
                 {
                      EnvironmentSpawner.Env_Spawner. ObjectDragging(false);
                      // ObjectDragging(false) just turned this flag off for every listed object,
                      // including this one, so this line turns it back on for the held object
                      // only.
                      enableDragging=true ;
                      ObjectHeld(false);
                 }
             }
          }
          if(canmove)
          {
             // The hit point is refreshed only while the button is down, and y is kept so the
             // object stays on its plane.
             transform.position= new Vector3(DragBody_Hit.point.x, this.transform.position.y, DragBody_Hit.point.z);
          }
          if(Input.GetMouseButtonUp(0))
          {
             // Release restores panning and motion; the enableDragging flags of the other objects
             // stay as set above.
             ObjectHeld(true);
          }
        }     
    }
    void ObjectHeld(bool status)
    {
        Camera.main.GetComponent<Panning>().enabled = status;
        if (this.GetComponent<PingPongMovement>())
            this.GetComponent<PingPongMovement>().enabled = status;
        if (this.GetComponent<RotatingObjects>())
            this.GetComponent<RotatingObjects>().enabled = status;
        if (this.GetComponent<Animator>())
            this.GetComponent<Animator>().enabled = status;
        if (this.GetComponent<Animation>())
            this.GetComponent<Animation>().enabled = status;
        // holding (status false) starts following the hit point; releasing (true) stops it.
        canmove = !status;

    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer==LayerMask.NameToLayer("TrackLayer"))
        {
            // The object leaves the list before it is destroyed, so Undo and StartTrain, which
            // walk the list, do not reach it.
            EnvironmentSpawner.Env_Spawner.Env_Objects_List.Remove(this.gameObject);
            Destroy(this.gameObject);
        }
    }
}
