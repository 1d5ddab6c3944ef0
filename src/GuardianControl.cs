/*
 * Runs the Guardian's lightning as a self-restarting coroutine. While the player is within 20
 * units and the run is active, each round plays the attack animation and lays out six rows of
 * projectiles behind the boss. Per-lane counters guarantee that no lane stays empty for three rows
 * in a row. The remaining lanes are filled at random. Crash and removal stop the loop; the
 * post-crash handler restarts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardianControl : BossControl {
	/* Variable */

	private UnityEngine.Object[] oj_GuardianProjectileList;    // 보스 투사체 오브젝트 리스트

	/* Method */

	public override void LoadData(Params.Boss boss) {
		// 투사체 로드
		oj_GuardianProjectileList = new UnityEngine.Object[Params.getProjectilePath(boss).Length];

		for (int i = 0; i < Params.getProjectilePath(boss).Length; i++) {
			oj_GuardianProjectileList[i] = Resources.Load(Params.getProjectilePath(boss)[i]);
		}

		// 카메라가 충돌했을 시 진행되는 메소드
		setOnCrash(() => {
			StopCoroutine("Attack");
		});

		// 보스가 대시로 인해 제거되었을 시 진행되는 메소드
		setOnRemove(() => {
			StopCoroutine("Attack");
		});

		// 보스가 장애물 충격에 의해 벗어난 후 진행되는 메소드
		setOnCrashAfter(() => {
			// Crash and removal stop the loop by name. It resumes only here, after the boss slides
			// back into place.
			StartCoroutine("Attack");
		});
	}

	/// <summary>
	/// 공격 메소드 (코루틴)
	/// </summary>
	/// <returns></returns>
	public override IEnumerator Attack() {
		// 보스와 플레이어의 거리가 20 이고 런 상태일때
		if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20 && GoToWorkManager.bl_Run) {
			// The attack animation is triggered before the rows are built. The one-second wait
			// below follows the spawning.
			transformControl.AttackStart();

            // Per-lane count of rows since that lane last got a projectile. Every row adds 1, and
            // a projectile resets it to 0.
            int[] it_AttackZPosList = new int[3];
            // Six rows, with row i at boss x - 3.5i - 0.5. That puts them 0.5, 4, 7.5, 11, 14.5
            // and 18 units behind the boss.
            for (int i = 0; i < 6; i++) {
                ArrayList al_ZPosList = new ArrayList();
                al_ZPosList.Add(0);
                al_ZPosList.Add(1);
                al_ZPosList.Add(2);

				// 추가된 항목
				for (int j = 0; j < it_AttackZPosList.Length; j++) it_AttackZPosList[j]++;
				
				GameObject go_GuardianProjectile;
				// Row 0 is skipped because every counter is only 1 there. From row 1 on, a counter
				// of 3 means the lane was empty for the previous two rows, so it is forced to get
				// a projectile.
				if (i > 0) //아무것도 없는 공간은 X
                {
					for (int j = 0; j < it_AttackZPosList.Length; j++) {
						if (it_AttackZPosList[j] == 3) {
                            // 프리팹 생성 및 부모 설정
							go_GuardianProjectile = Instantiate(oj_GuardianProjectileList[0]) as GameObject;
							go_GuardianProjectile.transform.SetParent(tf_Projectiles);

							// 위치 조정
							go_GuardianProjectile.transform.localPosition = new Vector3(transform.localPosition.x - 3.5f * i - 0.5f, 0, Params.fl_ConstructionObstacleZPosList[j]);

							// Z-Index 부여
							go_GuardianProjectile.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + j;
							
							// 딜레이된 라인 갱신 및 리스트에서 삭제
							it_AttackZPosList[j] = 0;
							// Remove compares boxed ints by value, so the forced lane leaves the
							// pool and the random pick below goes elsewhere.
							al_ZPosList.Remove(j);
						}
					}
				}

				// With one lane or none left, the row holds only its forced projectiles. A full
				// pool draws 1 to 3 and so always spawns one. A pool of two draws 0 to 2, where 0
				// leaves both lanes empty.
				if(al_ZPosList.Count > 1) {
                    int it_Count = 0;
                    if (al_ZPosList.Count == 3) it_Count = UnityEngine.Random.Range(1, 4);
                    else if (al_ZPosList.Count == 2) it_Count = UnityEngine.Random.Range(0, 3);

					if(it_Count > 0) {
						go_GuardianProjectile = Instantiate(oj_GuardianProjectileList[0]) as GameObject;
						go_GuardianProjectile.transform.SetParent(tf_Projectiles);

						// For example, if lanes 0 and 2 remain and the draw gives index 1, lane 2
						// gets the projectile and its counter resets.
						int it_ZPos = (int)al_ZPosList[UnityEngine.Random.Range(0, al_ZPosList.Count)];
						go_GuardianProjectile.transform.localPosition = new Vector3(transform.localPosition.x - 3.5f * i - 0.5f, 0, Params.fl_ConstructionObstacleZPosList[it_ZPos]);
						go_GuardianProjectile.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;
						it_AttackZPosList[it_ZPos] = 0;
						al_ZPosList.Remove(it_ZPos);

						if(al_ZPosList.Count == 3 && it_Count > 1) {
							it_ZPos = (int)al_ZPosList[UnityEngine.Random.Range(0, al_ZPosList.Count)];
							go_GuardianProjectile.transform.localPosition = new Vector3(transform.localPosition.x - 3.5f * i - 0.5f, 0, Params.fl_ConstructionObstacleZPosList[it_ZPos]);
							go_GuardianProjectile.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;
							it_AttackZPosList[it_ZPos] = 0;
						}
					}
				}
			}

			yield return new WaitForSeconds(1f);
			GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.BossGuardian);
			yield return new WaitForSeconds(0.7f);
		}
		
		// 보스와 플레이어의 거리가 20이 아니거나 런상태가 아닐 때
		else yield return null;

        // Active rounds are spaced 1.7 s apart, and inactive checks wait one frame. Each restarts
        // by name, so StopCoroutine("Attack") can end the loop.
        StartCoroutine("Attack");
    }
}
