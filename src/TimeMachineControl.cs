/*
 * Time pickup that reports its own collection. setData stores an index and an OnAddTime callback.
 * The first GetItem plays the pickup animation and sound and then calls that callback with the
 * index and this object.
 */
using UnityEngine;

public class TimeMachineControl : MonoBehaviour
{
    public delegate void OnAddTime(int it_Index, GameObject go_This);

    private OnAddTime onAddTime;

    private int it_Index;

    private bool bl_Get;

    // Use this for initialization
    void Start()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(int it_Index, float fl_PosX, int it_PosZ, OnAddTime onAddTime)
    {
        this.it_Index = it_Index;

        transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_PosZ]);

        this.onAddTime = onAddTime;
    }

    public void GetItem()
    {
        if (!bl_Get)
        {
            bl_Get = true;
            GetComponent<Animator>().SetTrigger("GetItem");
            GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.TimeMachineGet);
            // The callback sits inside the bl_Get guard, so it fires at most once. setData must
            // run first, or onAddTime is unset.
            onAddTime(it_Index, gameObject);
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
