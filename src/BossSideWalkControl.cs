using UnityEngine;

public class BossSideWalkControl : MonoBehaviour
{
    public ParticleSystem ps_Ashes;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (GoToWorkManager.userControl != null)
            ps_Ashes.gameObject.SetActive(Mathf.Abs(GoToWorkManager.userControl.transform.localPosition.x - transform.localPosition.x) < 30);
    }
}
