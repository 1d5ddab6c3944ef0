/*
 * Loads Domperignon's projectile prefabs and seeds a chain of projectiles ahead of the player.
 * Attack runs a single pass that places two of them. After that, each projectile spawns its own
 * successor as the player approaches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DomperignonControl : BossControl {
    /* Variable */

    private UnityEngine.Object[] oj_DomperignonProjectileList;
    private float fl_ProectilePosX;

    /* Method */

    public override void LoadData(Params.Boss boss) {
        // 투사체 로드
        oj_DomperignonProjectileList = new UnityEngine.Object[Params.getProjectilePath(boss).Length];

        // Array size and entries come from the same path list, one prefab per path. Attack uses
        // only index 0.
        for(int i = 0; i < Params.getProjectilePath(boss).Length; i++) {
            oj_DomperignonProjectileList[i] = Resources.Load(Params.getProjectilePath(boss)[i]);
        }

        // AttackStart only fires the boss animator and its listeners; it does not start the
        // coroutine.
        setOnCrashAfter(() => {
            transformControl.AttackStart();
        });
    }

    public override IEnumerator Attack() {
        GameObject go_DomperignonProjectile = Instantiate(oj_DomperignonProjectileList[0], tf_Projectiles) as GameObject;
        // The two projectiles sit 0.8 and 1.6 times the player's original max speed ahead. With a
        // speed of 10, that is 8 and 16 units ahead.
        go_DomperignonProjectile.GetComponent<DomperignonProjectileControl>().setData(GoToWorkManager.userControl.transform.position.x + GoToWorkManager.userControl.getOriginMaxSpeed() * 0.8f, this, oj_DomperignonProjectileList[0], tf_Projectiles);

        go_DomperignonProjectile = Instantiate(oj_DomperignonProjectileList[0], tf_Projectiles) as GameObject;
        go_DomperignonProjectile.GetComponent<DomperignonProjectileControl>().setData(GoToWorkManager.userControl.transform.position.x + GoToWorkManager.userControl.getOriginMaxSpeed() * 1.6f, this, oj_DomperignonProjectileList[0], tf_Projectiles);

        

        // There is no restart. Further projectiles come only from the chain in each projectile's
        // FixedUpdate.
        yield return null;
    }
}
