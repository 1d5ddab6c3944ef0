/*
 * Hides a cat in a bush. While idle, the bush x is compared with a randomized look-ahead from the
 * player, and the first time it is in reach the CatBushStart animation starts. Once CatOut or Run
 * sets bl_Run, the cat moves along z at 2 units per second until z reaches 4.8.
 */
using UnityEngine;

public class CatObstacleControl : MonoBehaviour
{
    public Transform tf_Cat;
    public Transform tf_CatObstacle;

    bool bl_Run;

    bool bl_BushMove;

    // Start is called before the first frame update
    void Start()
    {

    }

    void FixedUpdate()
    {
        if(bl_Run)
        {
            tf_Cat.localPosition = new Vector3(tf_Cat.localPosition.x, 0, tf_Cat.localPosition.z + 2 * Time.fixedDeltaTime);

            if (tf_Cat.localPosition.z >= 4.8f)
            {
                bl_Run = false;
            }
        }
        else
        {
            if(!bl_BushMove)
            {
                // The factor is drawn anew each step from 0.5 to 2.5. For example, player x 10,
                // max speed 8 and factor 1.5 give 22, so a bush at x 20 triggers.
                if(GoToWorkManager.userControl.transform.localPosition.x+ GoToWorkManager.userControl.getMaxSpeed() * Random.Range(0.5f, 2.5f) > tf_CatObstacle.localPosition.x)
                {
                    CatBushMove();
                }
            }
        }
    }

    public void setData(float fl_PosX)
    {
        tf_CatObstacle.localPosition = new Vector3(fl_PosX, 0, tf_CatObstacle.localPosition.z);
    }

    public void Run()
    {
        bl_Run = true;
    }

    public void Stop()
    {
        bl_Run = false;
    }

    public void CatBushMove()
    {
        bl_BushMove = true;
        GetComponent<Animator>().SetTrigger("CatBushStart");
    }

    public void CatOut()
    {
        bl_Run = true;
    }
}
