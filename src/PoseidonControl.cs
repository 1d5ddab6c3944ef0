/*
 * Runs Poseidon's lane attacks as a self-restarting coroutine. Each round warns one or two lanes,
 * always including the player's lane. It then spawns projectiles at the boss's x on those lanes if
 * the player is still within 20 units and the run is active. Only removal stops the loop. After a
 * crash, the boss just replays its attack start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoseidonControl : BossControl {
	/* Variable */

	public Animator[] am_WarningList;   // 경고 리스트

	private UnityEngine.Object[] oj_PoseidonProjectileList; // 투사체 리스트

	/* Method */

	public override void LoadData(Params.Boss boss) {
		// 투사체 로드
		oj_PoseidonProjectileList = new UnityEngine.Object[Params.getProjectilePath(boss).Length];

		for (int i = 0; i < Params.getProjectilePath(boss).Length; i++) {
			oj_PoseidonProjectileList[i] = Resources.Load(Params.getProjectilePath(boss)[i]);
		}

		// 보스가 대시로 인해 제거되었을 시 진행되는 메소드
		setOnRemove(() => {
			// Only removal stops the loop. No crash handler is registered, so attacks keep cycling
			// while the boss slides.
			StopCoroutine("Attack");
		});

		// 보스가 크래시로 인해 벗어난 후 진행되는 메소드
		setOnCrashAfter(() => {
			// Fires AttackStart's animation and listeners. The coroutine is not restarted here
			// because crashes never stop it.
			transformControl.AttackStart();
		});
	}

	/// <summary>
	/// 공격 메소드 (코루틴)
	/// </summary>
	/// <returns></returns>
	public override IEnumerator Attack() {
		if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20 && GoToWorkManager.bl_Run) {
			// The integer Range excludes 3, so this picks one or two lanes.
			int it_ProjectileCount = UnityEngine.Random.Range(1, 3);
			ArrayList al_ProjectileZPosList = new ArrayList();

			// 공격 라인 설정
			if(it_ProjectileCount == 1) al_ProjectileZPosList.Add(GoToWorkManager.userControl.getZPos());
			else {
				al_ProjectileZPosList.Add(GoToWorkManager.userControl.getZPos());

				// 라인 중복 방지를 위한 리스트
				ArrayList al_AttackZPosList = new ArrayList();
				for (int i = 0; i < 3; i++) {
					// Collects the other two lanes. For example, a player in lane 0 gives {1, 2},
					// so the second lane never equals the first.
					if (i != GoToWorkManager.userControl.getZPos()) al_AttackZPosList.Add(i);
				}

				// 공격 라인 추가
				al_ProjectileZPosList.Add((int)al_AttackZPosList[UnityEngine.Random.Range(0, al_AttackZPosList.Count)]);
			}

			// 경고 트리거
			for (int i = 0; i < al_ProjectileZPosList.Count; i++) {
				am_WarningList[(int)al_ProjectileZPosList[i]].SetTrigger("Warning");
			}

			yield return new WaitForSeconds(1f);

			// Checked again after the warning. If the player moved away or the run stopped, the
			// warned lanes get no projectile and only one frame passes.
			if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20 && GoToWorkManager.bl_Run) {
				for (int i = 0; i < it_ProjectileCount; i++) {
					GameObject go_PoseidonProjectile = Instantiate(oj_PoseidonProjectileList[0]) as GameObject;
					go_PoseidonProjectile.transform.SetParent(tf_Projectiles);
					go_PoseidonProjectile.transform.localPosition = new Vector3(transform.localPosition.x, 0, Params.fl_ConstructionObstacleZPosList[(int)al_ProjectileZPosList[i]]);
					// setLine moves the projectile's canvas and sprites onto the sorting layer of
					// its lane.
					go_PoseidonProjectile.GetComponent<PoseidonProjectileControl>().setLine((int)al_ProjectileZPosList[i]);
				}

				yield return new WaitForSeconds(0.5f);
			}
            
            else yield return null;
        } else yield return null;

        // Every round ends by restarting itself by name, so the loop runs until
        // StopCoroutine("Attack") on removal.
        StartCoroutine("Attack");
    }
}
