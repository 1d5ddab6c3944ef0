/*
 * Places a pickup on one lane from Params.fl_ZPosList and handles collecting it once. setData
 * positions it and GetItem plays the pickup animation and sound. isGet reports whether it was
 * collected, and Remove destroys the object.
 */
using UnityEngine;

public class BonusControl : MonoBehaviour
{
    private bool bl_Get = false;

    void Start()
    {
        Language.changeWords(Language.Scene.Prefabs, transform);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(float fl_PosX, int it_PosZ)
    {
        transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_PosZ]);

        // The sorting layer follows the lane index, so lane 2 draws on layer "Line2".
        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_PosZ;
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
