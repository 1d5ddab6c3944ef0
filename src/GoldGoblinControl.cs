/*
 * Goblin that falls into the middle lane (fl_ZPosList[1]) and then runs right. Each hit throws out
 * a coin, and every 15th hit throws an item box instead. setData must run first, because it sets
 * the spawn x and the parent transform that Hit puts drops under. Movement happens only while
 * GoToWorkManager.bl_Run is set, and Crash stops it.
 */
using UnityEngine;

public class GoldGoblinControl : MonoBehaviour
{
    private Transform tf_Items;

    private bool bl_Crash;
    private bool bl_Finish;

    private float fl_PosX;
    private float fl_WindSpeed = 0.0F;

    private Object oj_Money;
    private Object oj_GetItem;

    private int it_Hit;

    // Use this for initialization
    void Start()
    {
        // Hit instantiates these prefabs, which are loaded once when the object starts.
        oj_Money = Resources.Load("Prefabs/Items/Money");
        oj_GetItem = Resources.Load("Prefabs/Items/GetItem");
    }

    // Update is called once per frame
    void Update()
    {
        if (!bl_Crash)
        {
            if (GoToWorkManager.bl_Run)
            {
                // setData spawns the goblin at height 10, so falling at 100 units per second it
                // lands in about 0.1 s. The height is clamped at 0, and from then on the run
                // branch moves it.
                if (transform.localPosition.y != 0.0F)
                {
                    float fl_YPos = transform.localPosition.y - 100 * Time.deltaTime;

                    if (fl_YPos <= 0)
                    {
                        fl_YPos = 0F;
                    }

                    transform.localPosition = new Vector3(fl_PosX, fl_YPos, Params.fl_ZPosList[1]);
                }
                else
                {
                    // In windy weather the goblin copies the global wind speed and plays WindRun
                    // when that speed is negative. In other weather the last stored wind value is
                    // kept, and it starts at 0.
                    if (GoToWorkManager.weatherSort == Params.WeatherSort.Wind)
                    {
                        if (GoToWorkManager.fl_WindSpeed < 0.0F)
                            GetComponent<Animator>().SetTrigger("WindRun");
                        else
                            GetComponent<Animator>().SetTrigger("Run");
                        fl_WindSpeed = GoToWorkManager.fl_WindSpeed;
                    }

                    // The base speed is 3 per second plus wind, so a wind of -1 gives 2 per
                    // second.
                    fl_PosX = transform.localPosition.x + (3.0F + fl_WindSpeed) * Time.deltaTime;

                    transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[1]);
                }
            }
        }
    }

    public void setData(float fl_PosX, Transform tf_Items)
    {
        this.fl_PosX = fl_PosX;
        this.tf_Items = tf_Items;

        transform.localPosition = new Vector3(fl_PosX, 10F, Params.fl_ZPosList[1]);
    }

    public void Crash()
    {
        GetComponent<Animator>().SetTrigger("Initial");
        bl_Crash = true;
    }

    public bool isCrash()
    {
        return bl_Crash;
    }

    public void Hit()
    {
        it_Hit++;

        // The hit count starts at 0, so hits 15, 30 and so on spawn an item box and the others
        // spawn money. Both are thrown from the goblin's x on lane 1.
        if (it_Hit % 15 == 0)
        {
            GameObject go_GetItem = Instantiate(oj_GetItem, tf_Items) as GameObject;
            go_GetItem.GetComponent<GetItemControl>().setGoldGoblin(transform.localPosition.x, 1);
        }
        else
        {
            GameObject go_Money = Instantiate(oj_Money, tf_Items) as GameObject;
            go_Money.GetComponent<MoneyControl>().setGoldGoblin(transform.localPosition.x, 1);
        }

        GetComponent<Animator>().SetTrigger("Crash");
    }

    public void Finish()
    {
        bl_Finish = true;

        GetComponent<Animator>().SetTrigger("Disappear");
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
