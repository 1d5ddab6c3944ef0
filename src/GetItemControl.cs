/*
 * Item box pickup that setData places on a lane, or that setGoldGoblin throws in an arc from the
 * goblin onto a random lane. Update runs the flight only while bl_GoldGoblin is set and the item
 * is not collected. GetItem collects it once, isGet reports that, and Remove destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetItemControl : MonoBehaviour
{
    public Animator am_GetItem;
    public SpriteRenderer sprite;
    public Text tx_Get;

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
            // Each frame x advances by a speed that drops by 5 per second. y follows a throw from
            // 1.15 with upward speed fl_SpeedY and gravity 20. z moves linearly from the start
            // lane to the landing lane over fl_MaxTime.
            float fl_XPos = transform.localPosition.x + (fl_SpeedX * Time.deltaTime);
            float fl_YPos = 1.15F + (fl_SpeedY * fl_Time) + (-20 * fl_Time * fl_Time / 2);
            float fl_ZPos = Params.fl_ZPosList[it_InitPosZ] + (Params.fl_ZPosList[it_NewZPos] - Params.fl_ZPosList[it_InitPosZ]) / fl_MaxTime * fl_Time;

            transform.localPosition = new Vector3(fl_XPos, fl_YPos, fl_ZPos);

            fl_Time += Time.deltaTime;

            fl_SpeedX -= 5 * Time.deltaTime;

            // On landing, y is snapped to 0 and z to the landing lane. The flight flag is then
            // cleared so Update stops moving the item.
            if (fl_Time >= fl_MaxTime)
            {
                transform.localPosition = new Vector3(fl_XPos, 0, Params.fl_ZPosList[it_NewZPos]);
                bl_GoldGoblin = false;
            }
        }
    }

    public void setData(float fl_PosX, int it_PosZ)
    {
        transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_PosZ]);

        tx_Get.text = Language.getWord(Language.Scene.Prefabs, "아이템 박스 획득!");

        SpriteRenderer sr_Temp = transform.GetChild(0).GetComponent<SpriteRenderer>();

        // The first child may lack a SpriteRenderer, so the layer is set only when one is found.
        if (sr_Temp != null)
        {
            sr_Temp.sortingLayerName = "Line" + it_PosZ;
        }
    }

    public void setGoldGoblin(float fl_InitPosX, int it_InitPosZ)
    {
        bl_GoldGoblin = true;

        this.it_InitPosZ = it_InitPosZ;

        transform.localPosition = new Vector3(fl_InitPosX + .8F, 1.15F, Params.fl_ZPosList[it_InitPosZ]);

        // With int bounds this picks lane 0, 1 or 2. The sorting layer is set at once for the
        // landing lane, not the start lane.
        it_NewZPos = Random.Range(0, 3);

        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_NewZPos;

        fl_SpeedX = 20;
        fl_SpeedY = 10;
        // This solves 1.15 + 10t - 10t² = 0 for the landing time: t = (10 + √(100 + 46)) / 20 ≈
        // 1.10 s.
        fl_MaxTime = (Mathf.Pow(46F + (fl_SpeedY * fl_SpeedY), .5F) + fl_SpeedY) / 20;
    }

    public void GetItem()
    {
        if (!bl_Get)
        {
            bl_Get = true;
            GetComponent<Animator>().SetTrigger("GetItem");
            GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.TimeMachineGet);
        }
    }

    public bool isGet()
    {
        return bl_Get;
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
