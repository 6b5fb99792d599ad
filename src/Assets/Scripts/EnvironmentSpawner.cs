using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EnvironmentSpawner : MonoBehaviour {

    public Camera TopViewCam;
    /// <summary>
    /// The list of objects in the environment
    /// </summary>
    public List<GameObject> Env_Objects_List = new List<GameObject>();
  
    RaycastHit Object_hit;
    Ray Object_Ray;
    GameObject Spawned_Object;
    /// <summary>
    /// This variable is a static instance of this class
    /// </summary>
    public static EnvironmentSpawner Env_Spawner;
    /// <summary>
    /// The button that was touched on spawning an environment obejct
    /// </summary>
    Button Spawning_Btn;

    [HideInInspector]
    public bool isFirstTime = true;

    

    void Awake()
    {
        Env_Spawner = this;
    }

    public void SetMySpawningBtn(Button Btn)
    {
        Spawning_Btn = Btn;
    }

    /// <summary>
    /// This function is for spawning an object on the scene
    /// </summary>
    /// <param name="ObjectToSpawn"></param>
    public void Spawn(GameObject ObjectToSpawn)
    {
        if (Spawning_Btn.GetComponent<SetLimit>().Max > 0)
        {

            TopViewCam.GetComponent<Panning>().enabled = false;
            Object_Ray = TopViewCam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(Object_Ray, out Object_hit))
            {
                if (ObjectToSpawn != null)
                {
                    Spawned_Object = Instantiate(ObjectToSpawn, new Vector3(Object_hit.point.x, ObjectToSpawn.transform.position.y, Object_hit.point.z), ObjectToSpawn.transform.rotation) as GameObject;
                    Spawned_Object.GetComponent<Drag>().Current_Spawning_Btn = Spawning_Btn;
                    if (isFirstTime)
                    {
                        Spawned_Object.GetComponent<Drag>().Current_Spawning_Btn.transform.parent.transform.Find("Finger").gameObject.SetActive(false);
                        isFirstTime = false;
                    }
                    Spawned_Object.GetComponent<Drag>().Current_Spawning_Btn.GetComponent<SetLimit>().Max--;
                    Env_Objects_List.Add(Spawned_Object);
                }
            }
        
            
        }
    }

    /// <summary>
    /// Change the state of the object for dragging enble or disable
    /// </summary>
    /// <param name="status">The state of dragging on an object enable or disable</param>
    public void ObjectDragging(bool status)
    {
        for (int i = 0; i < Env_Objects_List.Count; i++)
        {
            Env_Objects_List[i].GetComponent<Drag>().enableDragging = status;
        }
    }

    public void Undo()
    {
        if (Env_Objects_List.Count > 0)
        {
            Env_Objects_List[Env_Objects_List.Count - 1].gameObject.GetComponent<Drag>().Current_Spawning_Btn.GetComponent<SetLimit>().Max++;
            Destroy(Env_Objects_List[Env_Objects_List.Count - 1]);
            Env_Objects_List.Remove(Env_Objects_List[Env_Objects_List.Count - 1]);
        }
    }
}
