/*
 * Turtle boss that fires projectiles at the player from a self-restarting Attack coroutine.
 * LoadData loads every projectile prefab for the boss and sets base-class hooks: removing or
 * crashing the boss stops Attack, and recovering from a crash starts it again. Each Attack run
 * fires at most one projectile, waits, and then starts a new run of itself.
 */
using System.Collections;
using UnityEngine;

public class TurtleControl : BossControl
{
    private Object[] oj_TurtleProjectileList;

    private bool bl_AttackStart;

    public override void LoadData(Params.Boss boss)
    {
        oj_TurtleProjectileList = new Object[Params.getProjectilePath(boss).Length];
        for (int i = 0; i < Params.getProjectilePath(boss).Length; i++)
        {
            oj_TurtleProjectileList[i] = Resources.Load(Params.getProjectilePath(boss)[i]);
        }
        // StopCoroutine with a string stops only coroutines started by that name, which matches
        // the StartCoroutine("Attack") calls here.
        setOnRemove(() => StopCoroutine("Attack"));
        setOnCrash(() => StopCoroutine("Attack"));
        setOnCrashAfter(() =>
        {
            // Clearing the flag makes the next Attack run call AttackStart on transformControl
            // again.
            bl_AttackStart = false;
            StartCoroutine("Attack");
        });
    }

    private IEnumerator StartAttack()
    {
        yield return new WaitForSeconds(.5f);

        StartCoroutine("Attack");
    }

    public override IEnumerator Attack()
    {
        if (!bl_AttackStart)
        {
            transformControl.AttackStart();
            bl_AttackStart = true;
        }

        // Fires only while the player is within 20 units and the game is running. Otherwise the
        // loop checks again on the next frame.
        if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20f && GoToWorkManager.bl_Run)
        {
            GameObject go_TurtleProjectile = Instantiate(oj_TurtleProjectileList[0], tf_Projectiles) as GameObject;

            // setData returns false and destroys the projectile when the landing spot would be too
            // close. The loop then retries after 0.1 s instead of 1.2 s.
            if (go_TurtleProjectile.GetComponent<TurtleProjectileControl>().setData(transform.localPosition.x + 5, 1.2f))
            {
                yield return new WaitForSeconds(1.2f);
            }
            else
            {
                yield return new WaitForSeconds(.1f);
            }
        }
        else
            yield return null;

        StartCoroutine("Attack");
    }
}
