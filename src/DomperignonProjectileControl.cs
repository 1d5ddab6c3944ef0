/*
 * A projectile that keeps a chain going. setData picks lane 0 or 1 and an x position, pushing it
 * forward when it would land just past a boss that is not sliding. FixedUpdate waits until the
 * player is within 2 units. It then plays the attack animation once and spawns the next projectile
 * further ahead, passing on the same boss, prefab and parent.
 */
using System;
using UnityEngine;

public class DomperignonProjectileControl : MonoBehaviour {
    /* Variable */

    private BossControl bossControl;
    bool bl_Attack;
    private UnityEngine.Object oj_DomperignonProjectile;
    private float fl_PosX;
    private Transform tf_Projectiles;

    /* Method */

    private void Start() {
    }

    private void FixedUpdate() {
        if(!bl_Attack) {
            // A difference below 2 also covers a player who has already passed. bl_Attack latches,
            // so the trigger and the spawn happen once per projectile.
            if(transform.position.x - GoToWorkManager.userControl.transform.position.x < 2) {
                bl_Attack = true;
                GetComponent<Animator>().SetTrigger("Attack");
                GameObject go_DomperignonProjectile = Instantiate(oj_DomperignonProjectile, tf_Projectiles) as GameObject;
                // The successor is placed from the stored, possibly shifted, fl_PosX. Each link
                // therefore lands 1.6 times the original max speed ahead of the previous one,
                // before any further shift.
                go_DomperignonProjectile.GetComponent<DomperignonProjectileControl>().setData(fl_PosX + 1.6f * GoToWorkManager.userControl.getOriginMaxSpeed(), bossControl, oj_DomperignonProjectile, tf_Projectiles);
            }
        }
    }

    public void Remove() {
        Destroy(gameObject);
    }

	public void setData(float fl_PosX, BossControl bossControl, UnityEngine.Object oj_DomperignonProjectile, Transform tf_Projectiles) {
        // The integer Range excludes 2, so only lanes 0 and 1 are picked.
        int it_ZPos = UnityEngine.Random.Range(0, 2);

        // A spot inside the 4 units past a boss that is not sliding gets pushed ahead. For
        // example, with the boss at 50 and a speed of 10, a request for 52 becomes 68.
        if (!bossControl.isCrash() && fl_PosX > bossControl.transform.position.x && fl_PosX < bossControl.transform.position.x + 4) this.fl_PosX = fl_PosX + 1.6f * GoToWorkManager.userControl.getOriginMaxSpeed();
        else this.fl_PosX = fl_PosX;
        transform.localPosition = new Vector3(this.fl_PosX, 0, Params.fl_ConstructionObstacleZPosList[it_ZPos]);
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;

        this.bossControl = bossControl;
        this.oj_DomperignonProjectile = oj_DomperignonProjectile;
        this.tf_Projectiles = tf_Projectiles;
	}
}
