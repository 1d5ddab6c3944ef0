/*
 * Runs a lane obstacle. Each fixed step while GoToWorkManager.bl_Run is set, it either drifts left
 * with the global wind or holds its x. It fires addFever(1) once when the player's x gets past it.
 * setData must be called first to store that delegate and place the obstacle on its lane.
 */
using UnityEngine;

public class AngelObstacleControl : MonoBehaviour
{
    public delegate void AddFever(int it_AddFever);

    public Animator am_Active;

    int it_Pos;

    int it_MovePos;

    bool bl_WindMove = true;

    bool bl_AddFever;

    bool bl_FeverCrash;


    AddFever addFever;


    // Start is called before the first frame update
    void Start()
    {

    }

    void FixedUpdate()
    {
        if (GoToWorkManager.bl_Run)
        {
            float fl_PosX = 0;
            float fl_PosY = 0;
            

            if (bl_FeverCrash)
            {
                fl_PosX = transform.localPosition.x + 40 * Time.fixedDeltaTime;
                fl_PosY = transform.localPosition.y + 40 * Time.fixedDeltaTime / 2;
            }
            else
            {
                // With bl_WindMove set, x drops by GoToWorkManager.fl_WindSpeed units per second;
                // otherwise x is kept. In both cases y is held at 0.
                fl_PosX = transform.localPosition.x - ((bl_WindMove) ? GoToWorkManager.fl_WindSpeed * Time.fixedDeltaTime : 0);
                fl_PosY = 0;
            }

            transform.localPosition = new Vector3(fl_PosX, fl_PosY, transform.localPosition.z);

            if (GoToWorkManager.bl_Run)
            {
                if (transform.localPosition.x < GoToWorkManager.userControl.transform.localPosition.x)
                {
                    // bl_AddFever limits this to one reward per obstacle.
                    if (!bl_AddFever)
                    {
                        bl_AddFever = true;
                        addFever(1);
                    }
                }
            }

            if (bl_FeverCrash)
            {
                if (Mathf.Abs(transform.localPosition.x - GoToWorkManager.userControl.transform.localPosition.x) > 20)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// z is the lane depth plus 0.01. Both the root sprite and the first child's sprite get the
    /// lane's sorting layer, so the prefab needs at least one child or GetChild(0) throws.
    /// </summary>
    public void setData(bool bl_WindMove, float fl_XPos, int it_ZPos, AddFever addFever)
    {
        this.bl_WindMove = bl_WindMove;
        this.bl_WindMove = false;
        this.addFever = addFever;
        
        it_Pos = it_ZPos;

        transform.localPosition = new Vector3(fl_XPos, 0, Params.fl_ZPosList[it_Pos] + 0.01f);
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = "Line" + it_Pos;
        }

        spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = "Line" + it_Pos;
        }
    }

    public int getZPos()
    {
        return it_Pos;
    }

    public void Remove()
    {
        Destroy(this.gameObject);
    }

    public void setPosition(float fl_PosX, int it_PosZ)
    {
        it_Pos = it_PosZ;

        transform.localPosition = new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_Pos]);
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = "Line" + it_PosZ;
        }
    }

    /// <summary>
    /// am_Active is optional; without it this does nothing.
    /// </summary>
    public void Active()
    {
        if (am_Active != null)
        {
            am_Active.SetTrigger("Active");
        }
    }
}
