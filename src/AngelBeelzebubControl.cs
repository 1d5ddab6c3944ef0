/*
 * Drives a boss that keeps running one of two attacks, chosen at random: lane blasts shown through
 * paired warning and blast animators, or pairs of projectiles placed ahead of the player. LoadData
 * loads the projectile prefabs and registers base-class callbacks. The crash callback clears the
 * attack choice, stops the loop and resets the animators. The crash-after callback starts the loop
 * again, and the remove callback stops it. Attack is a coroutine that starts itself again by name
 * after every pass, so StopCoroutine("Attack") is what ends the loop.
 */
using System.Collections;
using UnityEngine;

public class AngelBeelzebubControl : BossControl
{
    /// <summary>
    /// One loaded prefab per path returned for this boss; only index 0 is spawned.
    /// </summary>
    private Object[] oj_BeelzebubProjectileList;
    public Animator[] am_BlastList;
    public Animator[] am_BlastSpellList;
    /// <summary>
    /// Local x where the last projectile pair was placed; set to the boss's own local x on each
    /// crash.
    /// </summary>
    private float fl_AttackPos;
    /// <summary>
    /// -1 means no attack chosen yet; 0 is the blast attack and 1 the projectile attack.
    /// </summary>
    private int it_AttackSort = -1;
    private ArrayList al_AttackList = new ArrayList();

    private static TransformControl.OnAttackEffectStart tv;

    public AngelBeelzebubControl()
    {
    }

    public override void LoadData(Params.Boss boss)
    {
        oj_BeelzebubProjectileList = new Object[Params.getProjectilePath(boss).Length];
        for (int i = 0; i < Params.getProjectilePath(boss).Length; ++i)
        {
            oj_BeelzebubProjectileList[i] = Resources.Load(Params.getProjectilePath(boss)[i]);
        }

        setOnAttackEffectStart(delegate ()
        {
        });
        setOnCrash(delegate ()
        {
            // Clearing the choice makes the next Attack pass pick a new attack type.
            it_AttackSort = -1;
            fl_AttackPos = transform.localPosition.x;
            // Stopping by name halts the self-restarting loop; the Initial triggers put every
            // lane's animators back at rest, so no warning or blast stays visible.
            StopCoroutine("Attack");
            al_AttackList.Clear();
            for (int i = 0; i < am_BlastList.Length; ++i)
            {
                am_BlastList[i].SetTrigger("Initial");
            }
            for (int i = 0; i < am_BlastSpellList.Length; ++i)
            {
                am_BlastSpellList[i].SetTrigger("Initial");
            }
        });
        setOnRemove(delegate ()
        {
            StopCoroutine("Attack");
            al_AttackList.Clear();
            for (int i = 0; i < am_BlastList.Length; ++i)
            {
                am_BlastList[i].SetTrigger("Initial");
            }
            for (int i = 0; i < am_BlastSpellList.Length; ++i)
            {
                am_BlastSpellList[i].SetTrigger("Initial");
            }
        });
        setOnCrashAfter(delegate ()
        {
            // Restarts the attack loop after a crash, with a fresh choice because the crash
            // callback cleared it.
            StartCoroutine("Attack");
        });
    }

    public override IEnumerator Attack()
    {
        // Random.Range excludes its upper bound, so this picks 0 or 1; only the projectile attack
        // calls AttackStart here, while the blast calls it on each volley.
        if (it_AttackSort == -1)
        {
            it_AttackSort = Random.Range(0, 2);
            if (it_AttackSort == 1)
            {
                transformControl.AttackStart();
            }
        }

        if (it_AttackSort == 0)
        { //Blast 
            // Blasts fire only while the boss is within 20 world units of the player horizontally
            // and the run is active; otherwise the pass waits one frame.
            if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20.0f &&
                GoToWorkManager.bl_Run)
            {
                ArrayList al_NewAttackList = new ArrayList();
                al_NewAttackList.Add(0);
                al_NewAttackList.Add(1);
                al_NewAttackList.Add(2);

                // The list always holds three lanes here, so the count is 1 or 2.
                int it_AttackCount = Random.Range(1, al_NewAttackList.Count > 1 ? 3 : 2);
                int[] it_NewAttackList = new int[it_AttackCount];
                if (it_AttackCount == 1)
                {
                    it_NewAttackList[0] = GoToWorkManager.userControl.getZPos();
                }
                else if (it_AttackCount == 2)
                {
                    // With two blasts, one is the player's lane and the other a random remaining
                    // lane; Remove matches the boxed int by value. For example, a player in lane 1
                    // leaves lanes 0 and 2 to pick from.
                    it_NewAttackList[0] = GoToWorkManager.userControl.getZPos();
                    al_NewAttackList.Remove(it_NewAttackList[0]);
                    it_NewAttackList[1] = (int)al_NewAttackList[Random.Range(0, al_NewAttackList.Count)];
                }

                for (int i = 0; i < it_NewAttackList.Length; ++i)
                {
                    // Alarm shows the warning on the chosen lanes; after one second they are reset
                    // and the blasts play, with the sound played once per chosen lane.
                    am_BlastSpellList[it_NewAttackList[i]].SetTrigger("Alarm");
                }
                transformControl.AttackStart();

                yield return new WaitForSeconds(1.0f);

                for (int i = 0; i < it_NewAttackList.Length; ++i)
                {
                    am_BlastSpellList[it_NewAttackList[i]].SetTrigger("Initial");
                    am_BlastList[it_NewAttackList[i]].SetTrigger("Active");
                    gameObject.GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.BossBeelzebub);
                }

                // The pause before the next volley is 0.2 or 0.7 seconds, with equal chance.
                yield return new WaitForSeconds(Random.Range(0, 2) == 0 ? 0.2f : 0.7f);
            }
            else
            {
                yield return null;
            }
            // Each pass starts a new Attack coroutine, and this is how the attack repeats.
            StartCoroutine("Attack");
        }
        else if (it_AttackSort == 1)
        { //Projectile
            // Example with player x 100 and max speed 10: this check passes if the mark is below
            // 105, and if 110 is still short of the boss's x, a pair spawns at 110, which becomes
            // the new mark. The next pair then waits until the player passes 105 and lands near
            // 115, about half the max speed further on.
            if (GoToWorkManager.userControl.getXPos() + GoToWorkManager.userControl.getMaxSpeed() * 0.5f > fl_AttackPos)
            {
                if (GoToWorkManager.userControl.getXPos() + GoToWorkManager.userControl.getMaxSpeed() < transform.localPosition.x &&
                    GoToWorkManager.bl_BossStageStart &&
                    GoToWorkManager.bl_Run)
                {
                    fl_AttackPos = GoToWorkManager.userControl.getXPos() + GoToWorkManager.userControl.getMaxSpeed();
                    int it_AttackCount = Random.Range(1, 3);
                    ArrayList al_NewAttackList = new ArrayList();
                    // Each pair covers the player's lane and one random other lane; the local
                    // it_AttackSort declared below holds that second lane and leaves the field
                    // unchanged.
                    al_NewAttackList.Add(GoToWorkManager.userControl.getZPos());

                    ArrayList al_ShootList = new ArrayList();
                    for (int i = 0; i < 3; ++i)
                    {
                        if (i != GoToWorkManager.userControl.getZPos())
                        {
                            al_ShootList.Add(i);
                        }
                    }
                    int it_AttackSort = (int)al_ShootList[Random.Range(0, al_ShootList.Count)];

                    al_NewAttackList.Add(it_AttackSort);

                    for (int i = 0; i < al_NewAttackList.Count; ++i)
                    {
                        // Projectiles are parented to tf_Projectiles and placed at the mark's x,
                        // using each lane's z from Params.fl_ZPosList.
                        GameObject go_Projectile = (GameObject)Instantiate(oj_BeelzebubProjectileList[0], tf_Projectiles);
                        go_Projectile.transform.localPosition = new Vector3(fl_AttackPos,
                                                                            0.0f,
                                                                            Params.fl_ZPosList[(int)al_NewAttackList[i]]);
                    }
                }
            }

            // The projectile attack checks its conditions once per frame.
            yield return null;
            StartCoroutine("Attack");
        }
    }
}
