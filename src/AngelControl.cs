/*
 * Drives one angel on a lane. Each fixed step it computes a new local position from the active
 * mode: fever-crash flight, knock-back arc, or standing on the ground. It pays addFever(1) once
 * when the player's x passes it, and drags any tracked skill object along. setData must be called
 * first, because it stores the fever and combo delegates and the lane index that the indicator,
 * setPosition and the skill sprites read. Hits arrive as calls (KnockBack, Crash, FeverCrash,
 * Stun) or as "Skill5"/"Skill7" trigger contacts, and nothing moves while GoToWorkManager.bl_Run
 * is false.
 */
using UnityEngine;

public class AngelControl : MonoBehaviour
{

    public delegate void AddCombo();

    public delegate void AddFever(int it_AddFever);

    Params.AngelSort angelSort;

    int it_Pos;

    int it_MovePos;

    Params.UnitState unitState;

    float fl_SpeedX;
    float fl_SpeedY = 5;
    float fl_Gravity = 40;

    bool bl_AddFever;
    /// <summary>
    /// Gates trigger reactions: Stop clears it, and Run, FinishStune and FeverCrash set it again.
    /// </summary>
    bool bl_Run = true;

    float fl_SkillTime;

    bool bl_FeverCrash;
    bool bl_KnockBack;
    bool bl_Crash;

    bool bl_SkillSet;

    AddFever addFever;
    AddCombo addCombo;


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


            // A fever crash overrides every other mode. The angel flies up and to the right at 40
            // units per second in x and 20 in y, and it is destroyed below once it is more than 20
            // units from the player in x.
            if (bl_FeverCrash)
            {
                fl_PosX = transform.localPosition.x + 40 * Time.fixedDeltaTime;
                fl_PosY = transform.localPosition.y + 40 * Time.fixedDeltaTime / 2;
            }
            else
            {
                if (unitState == Params.UnitState.Normal)
                {
                    // Knock-back arc: x moves at fl_SpeedX, and y starts at 5 units per second
                    // while losing 40 per second. For example, KnockBack(2) gives fl_SpeedX 8, the
                    // flight lasts about 2 × 5 / 40 = 0.25 s, and the angel lands roughly 8 × 0.25
                    // = 2 units away.
                    if (bl_KnockBack)
                    {
                        // fl_SpeedY is reset by KnockBack, so every knock-back starts with the
                        // full upward speed.
                        fl_PosX = transform.localPosition.x + fl_SpeedX * Time.fixedDeltaTime;
                        fl_PosY = transform.localPosition.y + fl_SpeedY * Time.fixedDeltaTime;

                        fl_SpeedY -= fl_Gravity * Time.fixedDeltaTime;

                        // Landing clamps y to exactly 0 and ends the knock-back, so the next step
                        // takes the grounded branch.
                        if (fl_PosY <= 0)
                        {
                            fl_PosY = 0;
                            bl_KnockBack = false;
                        }
                    }
                    else
                    {
                        fl_PosX = transform.localPosition.x;
                        fl_PosY = 0;
                    }
                }
                else if (unitState == Params.UnitState.Stun)
                {
                    fl_PosX = transform.localPosition.x;
                    fl_PosY = 0;
                }
            }

            transform.localPosition = new Vector3(fl_PosX, fl_PosY, transform.localPosition.z);

            if (GoToWorkManager.bl_Run)
            {
                // One-time pass reward. FeverCrash and the skill triggers set bl_AddFever
                // beforehand, so an angel handled that way never also pays this point.
                if (transform.localPosition.x < GoToWorkManager.userControl.transform.localPosition.x)
                {
                    if (!bl_AddFever)
                    {
                        bl_AddFever = true;
                        addFever(1);
                    }
                }
            }

            // Runs after the position write, so the skill object follows the new x in the same
            // step.
            SkillMoveControl();

            if (bl_FeverCrash)
            {
                if (Mathf.Abs(transform.localPosition.x - GoToWorkManager.userControl.transform.localPosition.x) > 20)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }

    float fl_WindSpeed;


    /// <summary>
    /// Must run before any FixedUpdate or trigger reaches addFever/addCombo, since both delegates
    /// are invoked without a null check. z is the lane depth plus 0.01, while setPosition uses the
    /// bare lane depth.
    /// </summary>
    public void setData(Params.AngelSort angelSort, float fl_XPos, int it_ZPos, AddFever addFever, AddCombo addCombo)
    {
        this.addFever = addFever;
        this.addCombo = addCombo;

        this.angelSort = angelSort;

        

        it_Pos = it_ZPos;

        transform.localPosition = new Vector3(fl_XPos, 0, Params.fl_ZPosList[it_Pos] + 0.01f);
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = "Line" + it_Pos;
        }
    }

    Transform tf_LineIndicator;
    GameObject go_Skill;

    void Update()
    {
        if (GoToWorkManager.bl_Run)
        {
            LineIndicatorControl();
        }
    }

    /// <summary>
    /// Instantiates the marker prefab, which must be a GameObject, and parents it under tf_Parent.
    /// It then adds (-180, 180, 0) to the Euler rotation and tints it Color32(136, 0, 2). Update
    /// moves the marker every frame without a null check, so this must run before Update does while
    /// GoToWorkManager.bl_Run is true.
    /// </summary>
    public void setLineIndicator(Object oj_LineIndicator, Transform tf_Parent)
    {
        tf_LineIndicator = (Instantiate(oj_LineIndicator) as GameObject).transform;

        tf_LineIndicator.SetParent(tf_Parent);

        tf_LineIndicator.localRotation = Quaternion.Euler(tf_LineIndicator.localRotation.eulerAngles + new Vector3(-180, 180, 0));
        tf_LineIndicator.GetComponent<SpriteRenderer>().color = new Color32(136, 00, 2, 255);
        tf_LineIndicator.localPosition = new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
    }

    public void LineIndicatorControl()
    {
        tf_LineIndicator.localPosition = new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
    }

    /// <summary>
    /// The marker lives under another parent, so it has to be destroyed explicitly together with
    /// the angel.
    /// </summary>
    public void OnDestroy()
    {
        if(tf_LineIndicator != null)
        {
            Destroy(tf_LineIndicator.gameObject);
        }
    }

    public int getZPos()
    {
        return it_Pos;
    }


    public void Run()
    {
        bl_Run = true;
    }

    public void Stop()
    {
        bl_Run = false;
    }

    public void KnockBack(float fl_Distance)
    {
        GetComponent<Animator>().SetTrigger("Crash");
        bl_KnockBack = true;
        fl_SpeedX = fl_Distance * 4;
        fl_SpeedY = 5;
    }

    /// <summary>
    /// Only plays "Attack" and flags the angel for isCrash; the position is untouched.
    /// </summary>
    public void Crash()
    {
        GetComponent<Animator>().SetTrigger("Attack");
        bl_Crash = true;
    }

    public void Remove()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Does anything only while the player isRun. bl_AddFever is set here so the pass reward is
    /// skipped. The +6 fever is withheld while the player is in Fever, but the combo is always
    /// added.
    /// </summary>
    public void FeverCrash()
    {
        if (GoToWorkManager.userControl.isRun())
        {


            Run();
            bl_FeverCrash = true;
            GetComponent<Animator>().SetTrigger("Crash");
            GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.Hit);

            bl_AddFever = true;
            if (GoToWorkManager.userControl.getUserState() != Params.UnitState.Fever)
            {
                addFever(6);
            }

            addCombo();
        }
    }


    public bool isCrash()
    {
        return (bl_Crash || bl_FeverCrash);
    }

    

    /// <summary>
    /// Ignored while this angel is stopped or the game is paused. Skill5 pays +6 fever and a combo
    /// and removes the angel at once. Skill7 goes through FeverCrash, so its isRun and Fever checks
    /// apply.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (bl_Run && GoToWorkManager.bl_Run)
        {
            if (col.tag == "Skill5")
            {
                bl_AddFever = true;
                addFever(6);
                addCombo();
                Destroy(this.gameObject);
            }
            else if (col.tag == "Skill7")
            {
                bl_AddFever = true;
                FeverCrash();
            }
        }
    }

    private void OnTriggerStay(Collider col)
    {

    }

    private void OnTriggerExit(Collider col)
    {

    }

    

    public void setAngelState(Params.UnitState unitState)
    {
        this.unitState = unitState;
    }

    public Params.UnitState getAngelState()
    {
        return unitState;
    }

    public Params.AngelSort getAngelSort()
    {
        return angelSort;
    }

    public void Stun()
    {
        setAngelState(Params.UnitState.Stun);
        GetComponent<Animator>().SetTrigger("Stun");
    }

    /// <summary>
    /// Only sets bl_Run; unitState stays whatever Stun or setAngelState left it.
    /// </summary>
    public void FinishStune()
    {
        bl_Run = true;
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
    /// Keeps a reference so SkillMoveControl repositions the skill every fixed step, whereas
    /// setSkill places it once without tracking it. The skill object itself or its first child must
    /// carry a SpriteRenderer.
    /// </summary>
    public void setSkillMove(GameObject go_Skill)
    {
        bl_SkillSet = true;
        this.go_Skill = go_Skill;
        if (go_Skill.transform.GetComponent<SpriteRenderer>() != null)
        {
            go_Skill.transform.GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Pos;
        }
        else
        {
            go_Skill.transform.GetChild(0).GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Pos;
        }

        SkillMoveControl();
    }

    /// <summary>
    /// Places the tracked skill at the angel's x, on the ground, 0.01 below the current lane depth.
    /// </summary>
    public void SkillMoveControl()
    {
        if (go_Skill != null)
        {
            go_Skill.transform.localPosition = new Vector3(transform.localPosition.x, 0, Params.fl_ZPosList[getZPos()] - 0.01f);
        }

    }

    public void setSkill(GameObject go_Skill)
    {
        bl_SkillSet = true;

        if (go_Skill.transform.GetComponent<SpriteRenderer>() != null)
        {
            go_Skill.transform.GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Pos;
        }
        else
        {
            go_Skill.transform.GetChild(0).GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Pos;
        }

        go_Skill.transform.localPosition = new Vector3(transform.localPosition.x, 0, Params.fl_ZPosList[getZPos()] - 0.01f);
    }

    public bool isSkillSet()
    {
        return bl_SkillSet;
    }
}
