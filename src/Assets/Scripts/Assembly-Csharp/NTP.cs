/*
 * Each frame, moves the object so its screen x sits a fixed pixel distance from the right edge,
 * keeping its screen height and depth.
 */
using UnityEngine;

public class NTP : MonoBehaviour {

    public Texture2D spritetexture;
    public Camera cam;
    public int size;
    public float offset;

    // Use this for initialization
    private void Start () {

    }
		
    // Update is called once per frame
    private void Update () {

        // E.g. screen width 1920, texture 256 wide, offset 1 and size 2 give x = 1920 - 128 =
        // 1792.
        float rightx = Screen.width - (spritetexture.width * offset / size);

        Vector3 TargetScreenPosition = cam.WorldToScreenPoint(transform.position);

        Vector3 Worldposition = cam.ScreenToWorldPoint(new Vector3(rightx,TargetScreenPosition.y,TargetScreenPosition.z));

        transform.position = Worldposition;
		
    }
}
