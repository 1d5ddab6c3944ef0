using UnityEngine;

public class GroundControl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (GoToWorkManager.userControl != null)
        {
            // Every child uses the ground's own distance, so they show or hide together.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(Mathf.Abs(GoToWorkManager.userControl.transform.localPosition.x - transform.localPosition.x) < 30);
            }
        }
    }
}
