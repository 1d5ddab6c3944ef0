/*
 * Runs a construction drop hazard. When a "User" collider enters the trigger, the alarm and this
 * sprite are hidden and rb_Object is activated. FixedUpdate then drops the object at 100 units per
 * second to fl_OffSet and enables its BoxCollider there.
 */
using UnityEngine;

public class ConstructionObstacleControl : MonoBehaviour
{
    public GameObject Alarm;
    public Rigidbody rb_Object;

    float fl_OffSet;

    bool bl_Run = true;

    // Start is called before the first frame update
    void Start()
    {
        // Half the object's z scale times cos 45°; for example, a z scale of 2 gives about 0.707.
        fl_OffSet = rb_Object.transform.localScale.z / 2 * Mathf.Cos(Mathf.PI / 4);

    }

    void FixedUpdate()
    {
        if (bl_Run)
        {
            if (rb_Object.gameObject.activeSelf)
            {
                if (rb_Object.transform.localPosition.y > fl_OffSet)
                {
                    float fl_PosY = rb_Object.transform.localPosition.y - 100 * Time.fixedDeltaTime;
                    if (fl_PosY <= fl_OffSet)
                    {
                        // Clamping to exactly fl_OffSet is what lets the equality test below match
                        // and turn the collider on.
                        fl_PosY = fl_OffSet;
                    }
                    rb_Object.transform.localPosition = new Vector3(0, fl_PosY, 0);
                }
                else
                {
                    if (rb_Object.transform.localPosition.y == fl_OffSet)
                    {

                        rb_Object.GetComponent<BoxCollider>().enabled = true;

                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "User")
        {
            Alarm.SetActive(false);
            rb_Object.gameObject.SetActive(true);
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }


    public void Run()
    {
        bl_Run = true;
    }

    public void Stop()
    {
        bl_Run = false;
    }
}
