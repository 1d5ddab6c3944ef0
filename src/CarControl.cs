/*
 * Moves a car leftward past the player while the global GoToWorkManager.bl_Run flag is set. setPos
 * spawns it 15 units ahead of the player, and the car destroys itself once it is more than 20
 * units from the player on the x axis.
 */
using UnityEngine;

public class CarControl : MonoBehaviour
{
    private int it_Pos;

    private float fl_CarSpeed;

    private bool bl_Run = true;

    void Start()
    {

    }

    private void FixedUpdate()
    {
        if (GoToWorkManager.bl_Run)
        {
            // Speed is in units per second, so a small car at speed 10 moves 0.2 units per 0.02 s
            // fixed step.
            float fl_PosX = transform.localPosition.x - fl_CarSpeed * Time.fixedDeltaTime;

            transform.localPosition = new Vector3(fl_PosX, transform.localPosition.y, transform.localPosition.z);
            if (Mathf.Abs(transform.localPosition.x - GoToWorkManager.userControl.transform.localPosition.x) > 20f)
            {
                Destroy(gameObject);
            }
        }
    }

    public void setPos(bool bl_Small)
    {
        if (bl_Small)
        {
            // A small car moves at speed 10 on one of the first two entries of
            // fl_CarSmallZPosList, because Random.Range with int bounds excludes 2. A large car
            // moves at 15 on the fixed depth 2.8.
            fl_CarSpeed = 10;
            transform.localPosition = new Vector3(GoToWorkManager.userControl.transform.localPosition.x + 15, 0, Params.fl_CarSmallZPosList[Random.Range(0, 2)]);
        }
        else
        {
            fl_CarSpeed = 15;
            transform.localPosition = new Vector3(GoToWorkManager.userControl.transform.localPosition.x + 15f, 0, 2.8f);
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
