/*
 * Manhole whose behaviour depends on its ManholeSort. An Obstacle manhole gets another sprite and
 * plays Attack once the player comes within 8 units. An Item manhole plays Active when Crash is
 * called. Every kind destroys itself once the player is more than 10 units past it, and setData
 * places it at construction-obstacle depths.
 */
using UnityEngine;

public class ManholeControl : MonoBehaviour
{
    public enum ManholeSort
    {
        Item,
        Obstacle,
        Normal, // 비 오는 날 맨홀 (GoToWorkManager.LanesAndObstacles.cs): Item 이 아니라 발사하지 않는다
        Moving
    }

    public SpriteRenderer sr_Manhole;

    private ManholeSort manholeSort;

    private bool bl_Attack;
    private bool bl_Crash;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (manholeSort == ManholeSort.Obstacle && !bl_Attack)
        {
            // The difference is signed, so the attack also fires if the player is already past the
            // manhole. bl_Attack limits it to one trigger.
            if (transform.localPosition.x - GoToWorkManager.userControl.transform.localPosition.x < 8f)
            {
                bl_Attack = true;

                GetComponent<Animator>().SetTrigger("Attack");
            }
        }

        if (GoToWorkManager.userControl.transform.localPosition.x - transform.localPosition.x > 10)
            Destroy(gameObject);
    }

    public void setManholeSort(ManholeSort manholeSort)
    {
        this.manholeSort = manholeSort;
        if (manholeSort == ManholeSort.Obstacle)
        {
            sr_Manhole.sprite = Resources.Load("Images/Objects/Manhole1", typeof(Sprite)) as Sprite;
        }
    }

    public ManholeSort getMonholeSort()
    {
        return manholeSort;
    }

    public void Crash()
    {
        bl_Crash = true;

        // Crash always sets the flag that isCrash reads, but only Item manholes animate.
        if (manholeSort == ManholeSort.Item)
        {
            GetComponent<Animator>().SetTrigger("Active");
        }
    }

    public bool isCrash()
    {
        return bl_Crash;
    }

    public void setData(float fl_XPos, int it_ZPos)
    {
        transform.localPosition = new Vector3(fl_XPos, .02f, Params.fl_ConstructionObstacleZPosList[it_ZPos]);
        transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_ZPos;
    }
}
