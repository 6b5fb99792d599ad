/*
 * While Highlight is set, the x and y scale pulse between 1 and scale at rate Speed, and z is left
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHighlighter : MonoBehaviour
{
    public bool Highlight;
    public float Speed = 0.8f;
    public float scale = 1.5f;

    void Update()
    {
        // Example: scale 1.5 makes PingPong run from 0 to 0.5, so the size swings between 1 and
        // 1.5.
        if (Highlight)
            transform.localScale = new Vector3(Mathf.PingPong(Time.time * Speed, scale - 1) + 1, Mathf.PingPong(Time.time * Speed, scale - 1) + 1, transform.localScale.z);
    }
}
