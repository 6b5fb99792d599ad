using UnityEngine;
using UnityEngine.UI;

public class SetLimit : MonoBehaviour {

    public int Max;

    // Update is called once per frame
    private void Update () 
    {
        transform.GetChild(0).GetComponent<Text>().text = Max.ToString();
    }
}
