/*
 * Random box that carries one of four boosts. setData places it on a lane, stores its
 * RandomBoxSort and sets the localized pickup text for it. GetItem collects it once with animation
 * and sound. isGet and getRandomBoxSort let the caller read its state, and Remove destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBoxControl : MonoBehaviour
{
    public enum RandomBoxSort { MaxSpeed, Accel, Mana, Avoid }

    public MeshRenderer mr_Box;
    public Text tx_Get;

    private RandomBoxSort randomBoxSort = RandomBoxSort.MaxSpeed;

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

    public void setData(RandomBoxSort randomBoxSort, float fl_PosX, int it_PosZ)
    {
        transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_PosZ]);

        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_PosZ;

        this.randomBoxSort = randomBoxSort;

        // The keys passed to Language.getWord are the Korean source strings. The four cases cover
        // every RandomBoxSort value, so tx_Get is always set.
        switch (randomBoxSort)
        {
            case RandomBoxSort.MaxSpeed:
                tx_Get.text = Language.getWord(Language.Scene.Prefabs, "최고속도 증가!");
                break;
            case RandomBoxSort.Accel:
                tx_Get.text = Language.getWord(Language.Scene.Prefabs, "가속도 증가!");
                break;
            case RandomBoxSort.Mana:
                tx_Get.text = Language.getWord(Language.Scene.Prefabs, "마나회복량 증가!");
                break;
            case RandomBoxSort.Avoid:
                tx_Get.text = Language.getWord(Language.Scene.Prefabs, "회피율 증가!");
                break;
        }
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

    public RandomBoxSort getRandomBoxSort()
    {
        return randomBoxSort;
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
