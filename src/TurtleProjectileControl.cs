/*
 * Projectile thrown from the turtle onto one of the first two construction lanes, aimed at where
 * the player should be after fl_Time seconds. The warning marker and collider sit at the landing
 * point from the start. FixedUpdate moves only the projectile child under gravity -60; on reaching
 * the ground it enables the collider and plays Attack.
 */
using UnityEngine;

public class TurtleProjectileControl : MonoBehaviour
{
    public Transform tf_TurtleProjectileCollider;
    public Transform tf_TurtleWarning;
    public Transform tf_TurtleProjectile;

    private bool bl_Attack;

    private float fl_Gravity = -60.0F;

    private float fl_DistanceX;

    private Vector3 v3_Velocity;

    void Start()
    {

    }

    private void FixedUpdate()
    {
        if (!bl_Attack)
        {
            v3_Velocity += new Vector3(0, fl_Gravity * Time.fixedDeltaTime, 0);
            tf_TurtleProjectile.localPosition += v3_Velocity * Time.fixedDeltaTime;

            if (tf_TurtleProjectile.localPosition.y <= 0)
            {
                bl_Attack = true;
                // The projectile is snapped to height 0, because the last step usually overshoots
                // below the ground.
                tf_TurtleProjectile.localPosition = new Vector3(tf_TurtleProjectile.localPosition.x, 0, tf_TurtleProjectile.localPosition.z);

                tf_TurtleProjectileCollider.gameObject.SetActive(true);

                GetComponent<Animator>().SetTrigger("Attack");
            }
        }
    }

    public bool setData(float fl_InitialXPos, float fl_Time)
    {
        int it_Index = Random.Range(0, 2);

        transform.localPosition = new Vector3(fl_InitialXPos, 0, Params.fl_ConstructionObstacleZPosList[it_Index]);

        transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Index;

        // The player's position is projected with at least half of maximum speed. With max 10 and
        // current 3 it uses 5, so with fl_Time 1.2 the player moves 6. A launch 20 units ahead of
        // the player then leaves a distance of 14.
        fl_DistanceX = fl_InitialXPos - (GoToWorkManager.userControl.transform.localPosition.x + (GoToWorkManager.userControl.getCurrentSpeed().x < GoToWorkManager.userControl.getMaxSpeed() / 2 ? GoToWorkManager.userControl.getMaxSpeed() / 2 : GoToWorkManager.userControl.getCurrentSpeed().x) * fl_Time);

        // When the landing spot is 5 units or less ahead of the projected player, the throw is
        // dropped: the object destroys itself and the caller gets false.
        if (fl_DistanceX > 5f)
        {
            // The collider and warning are offset by -fl_DistanceX from the launch x, which puts
            // them at the predicted landing x.
            tf_TurtleProjectileCollider.localPosition = new Vector3(-fl_DistanceX, tf_TurtleProjectileCollider.localPosition.y, tf_TurtleProjectileCollider.localPosition.z);
            tf_TurtleWarning.localPosition = new Vector3(-fl_DistanceX, tf_TurtleWarning.localPosition.y, tf_TurtleWarning.localPosition.z);

            // The vertical start speed is 30·fl_Time, so y = 30·t·T - 30T² returns to 0 at T =
            // fl_Time. For fl_Time 1.2 and distance 14 this gives vx ≈ -11.7 and vy = 36.
            v3_Velocity = new Vector3(-fl_DistanceX / fl_Time, -fl_Gravity * fl_Time / 2, 0);

            return true;
        }
        else
        {
            Remove();
            return false;
        }
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
