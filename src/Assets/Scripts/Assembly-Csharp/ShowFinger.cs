/*
 * Shows the child named Finger only while EnvironmentSpawner flags a first-time run, and hides it
 * again.
 */
using UnityEngine;

public class ShowFinger : MonoBehaviour {

    private void StartFingerAnim()
    {
        if( EnvironmentSpawner.Env_Spawner.isFirstTime )
        {
            transform.Find("Finger").gameObject.SetActive (true);
        }
    }

    private void HideFinger()
    {
        transform.Find("Finger").gameObject.SetActive (false);
    }
}
