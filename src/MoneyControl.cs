/*
 * Coin pickup that setData places at a given height and lane, or that setGoldGoblin throws along
 * the same arc item boxes use. When it is not flying, it destroys itself once the player is more
 * than 10 units past it. GetItem collects it once with a coin sound, and getMoneySort returns the
 * kind given to setData.
 */
using UnityEngine;

public class MoneyControl : MonoBehaviour
{
    private int it_MoneySort;

    private bool bl_Get;

    private bool bl_GoldGoblin;
    private int it_InitPosZ;
    private int it_NewZPos;

    private float fl_SpeedY;
    private float fl_SpeedX;
    private float fl_Time;
    private float fl_MaxTime;

    // Use this for initialization
    void Start()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);
    }

    // Update is called once per frame
    void Update()
    {
        if (bl_GoldGoblin && !bl_Get)
        {
            float fl_XPos = transform.localPosition.x + (fl_SpeedX * Time.deltaTime);
            float fl_YPos = 1.15F + (fl_SpeedY * fl_Time) + (-20 * fl_Time * fl_Time / 2);
            // z moves linearly between the two lane depths, so halfway through the flight it lies
            // halfway between the start lane and the landing lane.
            float fl_ZPos = Params.fl_ZPosList[it_InitPosZ] + (Params.fl_ZPosList[it_NewZPos] - Params.fl_ZPosList[it_InitPosZ]) / fl_MaxTime * fl_Time;

            transform.localPosition = new Vector3(fl_XPos, fl_YPos, fl_ZPos);

            fl_Time += Time.deltaTime;

            fl_SpeedX -= 5 * Time.deltaTime;

            if (fl_Time >= fl_MaxTime)
            {
                // On landing the coin is snapped to the ground on its new lane, and the flight
                // ends.
                transform.localPosition = new Vector3(fl_XPos, 0, Params.fl_ZPosList[it_NewZPos]);
                bl_GoldGoblin = false;
            }
        }
        else
        {
            // This branch also runs after the coin is collected, so a collected coin is destroyed
            // once left behind. A coin collected mid-flight stops where it was.
            if (GoToWorkManager.userControl.transform.localPosition.x - transform.localPosition.x > 10)
                Destroy(gameObject);
        }
    }

    public void setData(int it_MoneySort, float fl_PosX, float fl_PosY, int it_PosZ)
    {
        transform.localPosition = new Vector3(fl_PosX, fl_PosY, Params.fl_ZPosList[it_PosZ]);

        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_PosZ;

        this.it_MoneySort = it_MoneySort;
    }

    public void setGoldGoblin(float fl_InitPosX, int it_InitPosZ)
    {
        bl_GoldGoblin = true;

        this.it_InitPosZ = it_InitPosZ;

        transform.localPosition = new Vector3(fl_InitPosX + .8F, 1.15F, Params.fl_ZPosList[it_InitPosZ]);

        it_NewZPos = Random.Range(0, 3);

        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_NewZPos;

        fl_SpeedX = 20;
        fl_SpeedY = 10;
        // The landing time is the same as for the item box: (10 + √146) / 20 ≈ 1.10 s.
        fl_MaxTime = (Mathf.Pow(46F + (fl_SpeedY * fl_SpeedY), .5F) + fl_SpeedY) / 20;
    }

    public void GetItem()
    {
        if (!bl_Get)
        {
            bl_Get = true;
            GetComponent<Animator>().SetTrigger("GetItem");
            GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.Coin, .8F);
        }
    }

    public bool isGet()
    {
        return bl_Get;
    }

    public int getMoneySort()
    {
        return it_MoneySort;
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
