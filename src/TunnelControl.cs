/*
 * Tunnel placed on a lane by setData. setData puts both child sprites on that lane's sorting layer
 * when they have a SpriteRenderer. Crash records the hit for isCrash and plays the In animation.
 */
using UnityEngine;

public class TunnelControl : MonoBehaviour
{
    private bool bl_Crash;

    private int it_Pos;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setData(float fl_PosX, int it_PosZ)
    {
        it_Pos = it_PosZ;

        transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_Pos]);

        SpriteRenderer sr_Temp = transform.GetChild(0).GetComponent<SpriteRenderer>();

        if (sr_Temp != null)
        {
            sr_Temp.sortingLayerName = "Line" + it_PosZ;
        }

        sr_Temp = transform.GetChild(1).GetComponent<SpriteRenderer>();

        if (sr_Temp != null)
        {
            sr_Temp.sortingLayerName = "Line" + it_PosZ;
        }
    }

    public void Crash()
    {
        bl_Crash = true;

        GetComponent<Animator>().SetTrigger("In");
    }

    public bool isCrash()
    {
        return bl_Crash;
    }
}
