/*
 * Keeps a tunnel effect on the player's position every frame and scales it with the player's
 * speed. Its sorting layer is set only once, when the object starts.
 */
using UnityEngine;

public class TunnelMoveControl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + GoToWorkManager.userControl.getZPos();
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = new Vector3(GoToWorkManager.userControl.getXPos(), 0, Params.fl_ConstructionObstacleZPosList[GoToWorkManager.userControl.getZPos()]);

        float fl_SpeedX = GoToWorkManager.userControl.getCurrentSpeed().x;

        // The scale is 0.5 at rest and 1 at maximum speed, so half of maximum speed gives 0.75.
        float fl_Scale = fl_SpeedX / GoToWorkManager.userControl.getMaxSpeed() / 2 + .5F;

        transform.GetChild(0).localScale = new Vector3(fl_Scale, fl_Scale, fl_Scale);
    }
}
