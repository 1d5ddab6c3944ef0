/*
 * Drives one monster while GoToWorkManager.bl_Run is set. In Normal state it walks left, faster
 * for Skater, with the wind speed taken off. In Skill state it holds still until fl_SkillTime runs
 * out, and after a crash it flies off. It is destroyed once it is more than 20 units from the
 * player in x. setData spawns it 15 units ahead of the player and, for Mosquito, starts a
 * lane-hopping coroutine. The line indicator and tracked skill read it_Pos, so they follow those
 * hops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterControl : MonoBehaviour
{

    public delegate void AddCombo();

    public delegate void AddFever(int it_AddFever);

    Params.MonsterSort monsterSort;
    int it_Pos;

    Params.UserSort userSort;
    Params.UnitState unitState;

    bool bl_Crash;
    bool bl_Run = true;

    float fl_SkillTime;
    float fl_Speed;

    AddFever addFever;
    AddCombo addCombo;

    // Start is called before the first frame update
    void Start()
    {

    }

    Transform tf_LineIndicator;

    void FixedUpdate()
    {
        if (GoToWorkManager.bl_Run)
        {
            float fl_PosX = 0;
            float fl_PosY = 0;


            // After a crash it flies up and to the right at 40 units per second in x and 20 in y,
            // until the distance check below removes it.
            if (bl_Crash)
            {
                fl_PosX = transform.localPosition.x + 40 * Time.fixedDeltaTime;
                fl_PosY = transform.localPosition.y + 40 * Time.fixedDeltaTime / 2;
            }
            else
            {
                if (unitState == Params.UnitState.Normal)
                {
                    // Leftward speed is 8 for Skater and 5 otherwise, minus the wind speed. For
                    // example, a wind of 2 moves a Skater 6 units per second.
                    if(monsterSort == Params.MonsterSort.Skater)
                    {
                        fl_PosX = transform.localPosition.x - (8 - GoToWorkManager.fl_WindSpeed) * Time.fixedDeltaTime;
                    }
                    else
                    {
                        fl_PosX = transform.localPosition.x - (5 - GoToWorkManager.fl_WindSpeed) * Time.fixedDeltaTime;
                    }
                    fl_PosY = transform.localPosition.y;
                }
                else if (unitState == Params.UnitState.Skill)
                {
                    fl_PosX = transform.localPosition.x;
                    fl_PosY = 0;


                    // Once fl_SkillTime drops below zero, it is clamped to 0 and the monster
                    // returns to Normal.
                    fl_SkillTime -= Time.fixedDeltaTime;

                    if (fl_SkillTime < 0)
                    {
                        fl_SkillTime = 0;
                        setMonsterState(Params.UnitState.Normal);
                    }
                }
            }

            transform.localPosition = new Vector3(fl_PosX, fl_PosY, transform.localPosition.z);


            SkillMoveControl();

            // Applies in every state. For example, with the player at 100, the monster is removed
            // below 80 or above 120, so a spawn at 115 is kept.
            if (Mathf.Abs(transform.localPosition.x - GoToWorkManager.userControl.transform.localPosition.x) > 20)
            {
                Destroy(this.gameObject);
            }
        }
    }

    void Update()
    {
        if (GoToWorkManager.bl_Run)
        {
            LineIndicatorControl();
        }
    }

    public void setData(Params.MonsterSort monsterSort, int it_Pos,
        AddFever addFever, AddCombo addCombo)
    {

        if (monsterSort == Params.MonsterSort.Skater)
        {
            fl_Speed = 8;
        }
        else
        {
            fl_Speed = 5;
        }
        this.addFever = addFever;
        this.addCombo = addCombo;

        this.monsterSort = monsterSort;

        this.it_Pos = it_Pos;

        // z is the lane depth plus 0.02.
        transform.localPosition = new Vector3(GoToWorkManager.userControl.transform.localPosition.x + 15, 0, Params.fl_ZPosList[it_Pos] + 0.02f);

        if(monsterSort == Params.MonsterSort.Mosquito)
        {
            StartCoroutine("MoveZPos");
        }

        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = "Line" + it_Pos;
        }
    }

    /// <summary>
    /// Instantiates the marker prefab, which must be a GameObject, and parents it under tf_Parent.
    /// It adds (-180, 180, 0) to the rotation and tints the marker Color32(44, 93, 0).
    /// </summary>
    public void setLineIndicator(Object oj_LineIndicator, Transform tf_Parent)
    {
        tf_LineIndicator = (Instantiate(oj_LineIndicator) as GameObject).transform;

        tf_LineIndicator.SetParent(tf_Parent);

        tf_LineIndicator.localRotation = Quaternion.Euler(tf_LineIndicator.localRotation.eulerAngles + new Vector3(-180, 180, 0));
        tf_LineIndicator.localPosition = new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        tf_LineIndicator.GetComponent<SpriteRenderer>().color = new Color32(44, 93, 00, 255);
    }

    public void LineIndicatorControl()
    {
        // The null check lets Update run before setLineIndicator has been called.
        if (tf_LineIndicator != null)
        {
            tf_LineIndicator.localPosition = new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
    }

    GameObject go_Skill;

    bool bl_SkillSet;

    /// <summary>
    /// Stores the skill so SkillMoveControl moves it with the monster every fixed step, whereas
    /// setSkill only places it once. The skill object or its first child must carry a
    /// SpriteRenderer.
    /// </summary>
    public void setSkillMove(GameObject go_Skill)
    {
        bl_SkillSet = true;
        this.go_Skill = go_Skill;
        if(go_Skill.transform.GetComponent<SpriteRenderer>() != null)
        {
            go_Skill.transform.GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Pos;
        }
        else
        {
            go_Skill.transform.GetChild(0).GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName = "Line" + it_Pos;
        }

        SkillMoveControl();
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

    public void SkillMoveControl()
    {
        if(go_Skill != null)
        {
            // Uses getZPos, so after a lane hop the skill moves to the new lane depth minus 0.01.
            go_Skill.transform.localPosition = new Vector3(transform.localPosition.x, 0, Params.fl_ZPosList[getZPos()] - 0.01f);
        }
        
    }

    /// <summary>
    /// The marker is parented elsewhere, so it is destroyed explicitly with the monster.
    /// </summary>
    public void OnDestroy()
    {
        if (tf_LineIndicator != null)
        {
            Destroy(tf_LineIndicator.gameObject);
        }
    }


    /// <summary>
    /// Every 0.5 s the monster moves one lane: lane 0 goes to 1, the last lane goes to the one
    /// before it, and any other lane goes randomly up or down. Random.Range(0, 2) yields 0 or 1.
    /// With three lanes, lane 1 becomes 0 or 2. The coroutine then restarts itself, so hopping
    /// continues until the object is destroyed or deactivated.
    /// </summary>
    IEnumerator MoveZPos()
    {
        yield return new WaitForSeconds(0.5f);

        if(it_Pos == 0)
        {
            it_Pos = 1;
        }
        else if (it_Pos == Params.fl_ZPosList.Length -1)
        {
            it_Pos = Params.fl_ZPosList.Length - 2;
        }
        else
        {
            int it_Range = Random.Range(0, 2) == 0 ? -1 : 1;
            it_Pos += it_Range;
        }
        

        transform.localPosition = new Vector3(transform.localPosition.x, 0, Params.fl_ZPosList[it_Pos] + 0.02f);
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingLayerName = "Line" + it_Pos;
        }

        StartCoroutine("MoveZPos");
    }

    public int getZPos()
    {
        return it_Pos;
    }


    public void setSort(Params.UserSort userSort)
    {
        this.userSort = userSort;
    }

    public void Run()
    {
        bl_Run = true;
    }

    public void Stop()
    {
        bl_Run = false;
    }

    /// <summary>
    /// Ignored while stopped or paused. Skill5 pays +6 fever and a combo and removes the monster.
    /// Skill7 goes through FeverCrash and its isRun check.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (bl_Run && GoToWorkManager.bl_Run)
        {

            if (col.tag == "Skill5")
            {
                addFever(6);
                addCombo();
                Destroy(this.gameObject);
            }
            else if (col.tag == "Skill7")
            {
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

    public void setMonsterState(Params.UnitState unitState)
    {
        this.unitState = unitState;
    }

    /// <summary>
    /// Only while the player isRun: re-enables bl_Run, starts the crash flight, and adds +6 fever
    /// and a combo.
    /// </summary>
    public void Crash()
    {
        if (GoToWorkManager.userControl.isRun())
        {
            Run();
            bl_Crash = true;
            addFever(6);
            addCombo();

            GetComponent<Animator>().SetTrigger("Crash");
        }
    }


    /// <summary>
    /// Like Crash, but it adds only the combo, no fever, and it plays the Hit sound.
    /// </summary>
    public void FeverCrash()
    {
        if (GoToWorkManager.userControl.isRun())
        {
            Run();
            bl_Crash = true;
            addCombo();

            GetComponent<Animator>().SetTrigger("Crash");
            GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.Hit);
        }
    }

    public bool isCrash()
    {
        return bl_Crash;
    }
}
