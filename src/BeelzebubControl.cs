/*
 * Runs Beelzebub's lane blasts as a self-restarting coroutine. While the player is within 20 units
 * and the run is active, each round picks one or two lanes, starting with the player's lane. It
 * shows an alarm spell on them for a second, then fires the blasts with a sound. Crash and removal
 * handlers stop the loop and reset every spell and blast animator. The post-crash handler starts
 * the loop again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeelzebubControl : BossControl {
	/* Variable */

    public Animator[] am_BlastList;
    public Animator[] am_BlastSpellList;

    ArrayList al_AttackList = new ArrayList();

    /* Method */

    public override void LoadData(Params.Boss boss) {
		// 공격 준비 시의 효과
		setOnAttackEffectStart(() => {
            return;
        });

		// 카메라가 충돌했을 시 진행되는 메소드
		setOnCrash(() => {
            // Stopping by name works because every round is started with StartCoroutine("Attack").
            // Setting both arrays to Initial clears any alarm or blast left mid-round.
            StopCoroutine("Attack");
            al_AttackList.Clear();

            for (int i = 0; i < am_BlastList.Length; i++) am_BlastList[i].SetTrigger("Initial");
            for (int i = 0; i < am_BlastSpellList.Length; i++) am_BlastSpellList[i].SetTrigger("Initial");
        });

		// 보스가 대시로 인해 제거되었을 시 진행되는 메소드
		setOnRemove(() => {
            StopCoroutine("Attack");
            al_AttackList.Clear();
            
            for (int i = 0; i < am_BlastList.Length; i++) am_BlastList[i].SetTrigger("Initial");
            for (int i = 0; i < am_BlastSpellList.Length; i++) am_BlastSpellList[i].SetTrigger("Initial");
        });

		// 보스가 충격으로 밀려난 후 진행되는 메소드
		setOnCrashAfter(() => {
            // Crash and removal halt the loop; only this handler restarts it.
            StartCoroutine("Attack");
        });
    }

	/// <summary>
	/// 공격 메소드 (코루틴)
	/// </summary>
	/// <returns></returns>
	public override IEnumerator Attack() {
		// 보스와 캐릭터와의 거리가 20 일 때와 런생태일 때
		if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20 && GoToWorkManager.bl_Run) {
            ArrayList al_NewAttackList = new ArrayList();
            al_NewAttackList.Add(0);
            al_NewAttackList.Add(1);
            al_NewAttackList.Add(2);

			// The list always holds three lanes at this point, so this draws 1 or 2, because the
			// integer upper bound is exclusive.
			int it_AttackCount = UnityEngine.Random.Range(1, al_NewAttackList.Count > 1 ? 3 : 2);
            int[] it_NewAttackList = new int[it_AttackCount];

			// 공격 라인
			if (it_AttackCount == 1) {
                it_NewAttackList[0] = GoToWorkManager.userControl.getZPos();
			}

			else if (it_AttackCount == 2) {
                it_NewAttackList[0] = GoToWorkManager.userControl.getZPos();
                // ArrayList.Remove compares the boxed int by value. For example, a player in lane
                // 1 leaves {0, 2} for the random second lane.
                al_NewAttackList.Remove(it_NewAttackList[0]);
                it_NewAttackList[1] = (int)al_NewAttackList[UnityEngine.Random.Range(0, al_NewAttackList.Count)];
			}

			// 공격 트리거
			for (int i = 0; i < it_NewAttackList.Length; i++) {
				am_BlastSpellList[it_NewAttackList[i]].SetTrigger("Alarm");
			}
			transformControl.AttackStart();

			// The chosen lanes show the Alarm spell for one second before their blasts turn
			// Active.
			yield return new WaitForSeconds(1f);
			for (int i = 0; i < it_NewAttackList.Length; i++) {
				am_BlastSpellList[it_NewAttackList[i]].SetTrigger("Initial");
				am_BlastList[it_NewAttackList[i]].SetTrigger("Active");

				// 사운드 설정
				GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.BossBeelzebub);
			}

			// A random pause of 0.2 s or 0.7 s before the next round.
			if (UnityEngine.Random.Range(0, 2) == 0) yield return new WaitForSeconds(0.2f);
			else yield return new WaitForSeconds(0.7f);
		}

		// 보스와 캐릭터와의 거리가 20 이 아닐 때 혹은 런생태가 아닐 때
		else yield return null;

        // Each round restarts the coroutine by name, including a skipped one that waited a frame.
        // The loop therefore runs until StopCoroutine("Attack") halts it.
        StartCoroutine("Attack");
    }
}
