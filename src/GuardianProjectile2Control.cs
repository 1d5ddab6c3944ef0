/*
 * Moves one straight-line projectile. set places it in a lane and marks whether it moves. A moving
 * one waits until the player is within 0.85 of the max speed of it, then slides toward lower x at
 * that speed each physics step. Any instance, moving or not, is destroyed once the player is more
 * than 20 units past it.
 */
using UnityEngine;

public class GuardianProjectile2Control : MonoBehaviour
{
    private bool bl_Move;
    private bool bl_Moving;

    public GuardianProjectile2Control()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
        if (bl_Move && !bl_Moving)
        {
            if ((GoToWorkManager.userControl.getXPos() + GoToWorkManager.userControl.getMaxSpeed() * 0.85f) > transform.localPosition.x)
            {
                bl_Moving = true;
            }
        }
        else if (bl_Moving)
        {
            // The step scales 0.85 of the max speed per second by the fixed timestep.
            transform.localPosition -= new Vector3(GoToWorkManager.userControl.getMaxSpeed() * 0.85f * Time.fixedDeltaTime, 0.0f, 0.0f);
        }
        if (GoToWorkManager.userControl.getXPos() - transform.localPosition.x > 20.0f)
        {
            Destroy(gameObject);
        }
    }

    public void set(bool bl_Move, float fl_XPos, int it_ZPos)
    {
        this.bl_Move = bl_Move;
        transform.localPosition = new Vector3(fl_XPos,
                                              0.0f,
                                              Params.fl_ConstructionObstacleZPosList[it_ZPos]);
    }
}
