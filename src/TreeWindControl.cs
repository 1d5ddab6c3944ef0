using UnityEngine;

/// <summary>
/// Start and Update are empty; the component holds no state.
/// </summary>
public class TreeWindControl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
