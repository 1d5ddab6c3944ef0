/*
 * Drives a boss with two attacks, one picked at random whenever none is set. A wave places six
 * rows of projectiles behind the boss at once, and a straight line places lane-wide rows ahead of
 * the player as they advance. LoadData loads the prefabs and registers callbacks: crash clears the
 * choice, records the boss's x and stops the loop; crash-after starts it again; remove stops it.
 * Attack is a coroutine that starts itself again by name at the end of every pass, so stopping it
 * by name ends the loop.
 */
using System.Collections;
using UnityEngine;

public class AngelGuardianControl : BossControl
{
    /// <summary>
    /// Index 0 is the wave projectile prefab and index 1 the straight-line prefab that carries a
    /// GuardianProjectile2Control.
    /// </summary>
    private Object[] oj_GuardianProjectileList;
    /// <summary>
    /// Local x of the last straight-line row; reset to the boss's x on each crash.
    /// </summary>
    private float fl_AttackXPos;
    private int it_AttackSort = -1;

    public AngelGuardianControl()
    {
    }

    public override void LoadData(Params.Boss boss)
    {
        oj_GuardianProjectileList = new Object[Params.getProjectilePath(boss).Length];
        for (int i = 0; i < Params.getProjectilePath(boss).Length; ++i)
        {
            oj_GuardianProjectileList[i] = Resources.Load(Params.getProjectilePath(boss)[i]);
        }

        setOnCrash(delegate ()
        {
            it_AttackSort = -1;
            fl_AttackXPos = transform.localPosition.x;
            StopCoroutine("Attack");
        });
        setOnRemove(delegate ()
        {
            StopCoroutine("Attack");
        });
        setOnCrashAfter(delegate ()
        {
            StartCoroutine("Attack");
        });
    }

    public override IEnumerator Attack()
    {
        if (it_AttackSort == -1)
        {
            // Picks 0 (wave) or 1 (straight line); any value other than 0 takes the straight-line
            // branch below.
            it_AttackSort = Random.Range(0, 2);
            if (it_AttackSort == 1)
            {
                transformControl.AttackStart();
            }
        }

        if (it_AttackSort == 0)
        { //Wave
            if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20.0f &&
                GoToWorkManager.bl_Run)
            {
                transformControl.AttackStart();
                // Per-lane counters of rows since that lane last got a projectile; they carry over
                // across the six rows of one wave.
                int[] it_AttackZPosList = new int[3];
                // Row a sits at the boss's x minus 3.5a minus 0.5, so the rows run from 0.5 to 18
                // units behind it.
                for (int a = 0; a < 6; ++a)
                {
                    ArrayList al_AttackList = new ArrayList();
                    al_AttackList.Add(0);
                    al_AttackList.Add(1);
                    al_AttackList.Add(2);
                    for (int i = 0; i < it_AttackZPosList.Length; ++i)
                    {
                        // Every counter rises by one each row, and placing a projectile in a lane
                        // resets its counter to 0.
                        ++it_AttackZPosList[i];
                    }
                    // A lane whose counter reaches 3 gets a forced projectile, so no lane has more
                    // than two empty rows in a row. For example, a lane never picked counts 1, 2,
                    // 3 over rows 0 to 2 and is forced at row 2. Row 0 is skipped because every
                    // counter is only 1 there.
                    if (a > 0)
                    {
                        for (int i = 0; i < it_AttackZPosList.Length; ++i)
                        {
                            if (it_AttackZPosList[i] == 3)
                            {
                                GameObject go_GuardianProjectile = (GameObject)Instantiate(oj_GuardianProjectileList[0], tf_Projectiles);
                                go_GuardianProjectile.transform.localPosition = new Vector3(transform.localPosition.x - 3.5f * a - 0.5f,
                                                                                            0.0f,
                                                                                            Params.fl_ConstructionObstacleZPosList[i]);
                                // The sprite on child 2 uses sorting layer "Line" plus the lane
                                // index, so it draws with that lane.
                                go_GuardianProjectile.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + i;
                                it_AttackZPosList[i] = 0;
                                // Forced lanes leave this row's free list, so the random pick
                                // below cannot land on them.
                                al_AttackList.Remove(i);
                            }
                        }
                    }
                    // A random projectile is added only while at least two lanes are free; when
                    // two lanes are forced, the remaining lane stays open.
                    if (al_AttackList.Count > 1)
                    {
                        int it_AttackCount = 0;
                        if (al_AttackList.Count == 3)
                        {
                            // With three free lanes the count is 1 to 3, so a projectile always
                            // spawns; with two free lanes it is 0 to 2, a one-in-three chance of
                            // adding none.
                            it_AttackCount = Random.Range(1, 4);
                        }
                        else if (al_AttackList.Count == 2)
                        {
                            it_AttackCount = Random.Range(0, 3);
                        }
                        if (it_AttackCount > 0)
                        {
                            GameObject go_GuardianProjectile = (GameObject)Instantiate(oj_GuardianProjectileList[0], tf_Projectiles);
                            int it_PickNum = (int)al_AttackList[Random.Range(0, al_AttackList.Count)];
                            go_GuardianProjectile.transform.localPosition = new Vector3(transform.localPosition.x - 3.5f * a - 0.5f,
                                                                                        0.0f,
                                                                                        Params.fl_ConstructionObstacleZPosList[it_PickNum]);
                            go_GuardianProjectile.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_PickNum;

                            it_AttackZPosList[it_PickNum] = 0;
                            al_AttackList.Remove(it_PickNum);

                            if (al_AttackList.Count == 3 && it_AttackCount > 1)
                            {
                                it_PickNum = (int)al_AttackList[Random.Range(0, al_AttackList.Count)];
                                go_GuardianProjectile.transform.localPosition = new Vector3(transform.localPosition.x - 3.5f * a - 0.5f,
                                                                                            0.0f,
                                                                                            Params.fl_ConstructionObstacleZPosList[it_PickNum]);
                                go_GuardianProjectile.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_PickNum;

                                it_AttackZPosList[it_PickNum] = 0;
                            }
                        }
                    }
                }

                // The wave's sound plays one second after the rows appear, and 0.7 more seconds
                // pass before the next pass.
                yield return new WaitForSeconds(1.0f);
                gameObject.GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.BossGuardian);
                yield return new WaitForSeconds(0.7f);
            }
            else
            {
                // Out of range, or the run is not active: wait one frame and check again.
                yield return null;
            }
        }
        else
        { //Straight Line
            // A row is placed once the player reaches the last row's x and the next row, 0.85 of
            // the max speed further on, would still be short of the boss. Example: mark 50 and max
            // speed 10; once the player reaches 50, the mark moves to 58.5 and a row spawns there.
            if (GoToWorkManager.userControl.getXPos() >= fl_AttackXPos)
            {
                if ((fl_AttackXPos + GoToWorkManager.userControl.getMaxSpeed() * 0.85f) < transform.localPosition.x)
                {
                    fl_AttackXPos += GoToWorkManager.userControl.getMaxSpeed() * 0.85f;
                    ArrayList al_LoadList = new ArrayList();
                    for (int i = 0; i < 3; ++i)
                    {
                        if (GoToWorkManager.userControl.getZPos() != i)
                        {
                            al_LoadList.Add(i);
                        }
                    }
                    // One random lane other than the player's gets the moving projectile; the
                    // other two lanes, including the player's, stay still.
                    int it_LoadIndex = (int)al_LoadList[Random.Range(0, al_LoadList.Count)];
                    for (int i = 0; i < 3; ++i)
                    {
                        GameObject go_GuardianProjectile = (GameObject)Instantiate(oj_GuardianProjectileList[1], tf_Projectiles);
                        // set takes the lane index and places the projectile at the mark's x in
                        // that lane.
                        go_GuardianProjectile.GetComponent<GuardianProjectile2Control>().set(i == it_LoadIndex,
                                                                                             fl_AttackXPos,
                                                                                             i);
                    }
                }
            }
            yield return null;
        }
        // Both branches end here, starting a fresh Attack coroutine for the next pass.
        StartCoroutine("Attack");
    }
}
