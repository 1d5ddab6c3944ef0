/*
 * Drives a boss whose attack type is picked at random from the number of loaded prefabs: a spin
 * projectile launched ahead of the boss, or rock drops that leave one lane open. The player's x is
 * recorded on load and on each crash as the mark that drops are measured from. Attack starts
 * itself again by name after every pass, and the remove callback stops it.
 */
using System.Collections;
using UnityEngine;

public class AngelTurtleControl : BossControl
{
    private Object[] oj_TurtleProjectileList;
    /// <summary>
    /// Player x that the next drop is measured from; it moves forward by half the max speed with
    /// each drop.
    /// </summary>
    private float fl_UserPos;
    private int it_AttackSort = -1;
    /// <summary>
    /// Lane left open by the last drop; it is -1 before the first drop, so all three lanes can be
    /// picked then.
    /// </summary>
    private int it_PassPos = -1;

    public AngelTurtleControl()
    {
    }

    public override void LoadData(Params.Boss boss)
    {
        oj_TurtleProjectileList = new Object[Params.getProjectilePath(boss).Length];
        for (int i = 0; i < Params.getProjectilePath(boss).Length; ++i)
        {
            oj_TurtleProjectileList[i] = Resources.Load(Params.getProjectilePath(boss)[i]);
        }

        fl_UserPos = GoToWorkManager.userControl.getXPos();

        setOnRemove(delegate ()
        {
            StopCoroutine("Attack");
        });
        setOnCrash(delegate ()
        {
            fl_UserPos = GoToWorkManager.userControl.getXPos();
            it_AttackSort = -1;
        });
        setOnCrashAfter(delegate ()
        {
            transformControl.AttackStart();
        });
    }

    public override IEnumerator Attack()
    {
        if (it_AttackSort == -1)
        {
            transformControl.AttackStart();
            // The upper bound is the prefab count, so the number of loaded prefabs sets how many
            // attack types can be picked.
            it_AttackSort = Random.Range(0, oj_TurtleProjectileList.Length);
        }

        if (it_AttackSort == 0)
        { //Spin
            if (Mathf.Abs(transform.position.x - GoToWorkManager.userControl.transform.position.x) <= 20.0f &&
                GoToWorkManager.bl_Run)
            {
                GameObject go_TurtleProjectile = (GameObject)Instantiate(oj_TurtleProjectileList[0], tf_Projectiles);
                // setData's result sets the delay: 0.8 seconds when it returns true, 0.1
                // otherwise.
                if (go_TurtleProjectile.GetComponent<TurtleProjectileControl>().setData(transform.localPosition.x + 5.0f, 0.8f))
                {
                    yield return new WaitForSeconds(0.8f);
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                // Out of range, or the run is not active: wait one frame.
                yield return null;
            }
        }
        else if (it_AttackSort == 1)
        { //Drop
            if (GoToWorkManager.userControl.getXPos() >= fl_UserPos)
            {
                // Rocks land 0.8 max speed past the mark, but the mark moves only 0.5, so drops
                // repeat every half max speed. Example: mark 0 and max speed 10 give rocks at 8
                // and a mark of 5; the next drop comes when the player passes 5, with rocks at 13.
                float fl_NewPos = fl_UserPos + GoToWorkManager.userControl.getMaxSpeed() * 0.8f;
                if (fl_NewPos < transform.localPosition.x - 1.0f)
                {
                    fl_UserPos += GoToWorkManager.userControl.getMaxSpeed() * 0.5f;

                    ArrayList al_AttackList = new ArrayList();
                    for (int i = 0; i < 3; ++i)
                    {
                        if (it_PassPos != i)
                        {
                            al_AttackList.Add(i);
                        }
                    }
                    // The open lane always differs from the previous one, so consecutive drops
                    // never leave the same lane open.
                    it_PassPos = (int)al_AttackList[Random.Range(0, al_AttackList.Count)];

                    for (int i = 0; i < 3; ++i)
                    {
                        if (i != it_PassPos)
                        {
                            GameObject go_TurtleProjectile = (GameObject)Instantiate(oj_TurtleProjectileList[1], tf_Projectiles);
                            go_TurtleProjectile.GetComponent<AngelTurtleDropRockControl>().setData(fl_NewPos, i);
                        }
                    }
                }
            }
            yield return null;
        }
        StartCoroutine("Attack");
    }
}
