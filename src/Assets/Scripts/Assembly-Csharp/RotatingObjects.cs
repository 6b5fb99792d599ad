using UnityEngine;

public class RotatingObjects : MonoBehaviour {

    public Vector3 axis;

    // Update is called once per frame
    private void Update () 
    {
        transform.Rotate(axis * Time.deltaTime);    
    }
}
