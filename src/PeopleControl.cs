/*
 * Drives one obstacle on a lane-based road. setData picks its speed, spawn position and lane,
 * setLineIndicator adds a ground marker that Update keeps beside it, and FixedUpdate moves it each
 * physics step according to its UnitState: walking left against the player, knocked back in an
 * arc, stunned, held alongside during a skill, or flung away after a fever crash. It reads shared
 * state from GoToWorkManager (bl_Run, wind speed, userControl) and reports back through the
 * AddFever and AddCombo callbacks handed to setData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeopleControl : MonoBehaviour {
    /// <summary>
    /// Callback stored by setData; it receives the fever amount, which is 6 for a Bulldozer and 2
    /// for any other sort.
    /// </summary>
    public delegate void AddFever(int it_AddFever);
    public delegate void AddCombo();
    #region "Variables"
    /// <summary>
    /// Index of the current lane into Params.fl_ZPosList and fl_IndicatorZposList; it also picks
    /// the "Line"+index sorting layer.
    /// </summary>
    int it_Pos;
    /// <summary>
    /// Target lane for a WelshCorgi, set by setMovePos and applied once by FixedUpdate.
    /// </summary>
    int it_MovePos;
    /// <summary>
    /// Vertical knockback velocity. It starts at 5 and FixedUpdate subtracts fl_Gravity per second,
    /// so with gravity 40 the arc peaks after 0.125 s and lands about 0.25 s after it starts.
    /// </summary>
    float fl_SpeedY=5;
    /// <summary>
    /// Horizontal knockback velocity, four times the distance passed to KnockBack.
    /// </summary>
    float fl_SpeedX;
    float fl_Gravity=40;
    /// <summary>
    /// Walking speed chosen per PeopleSort by setData; FixedUpdate moves the person left at this
    /// speed minus the wind speed.
    /// </summary>
    float fl_PeopleSpeed;
    Params.UserSort userSort;
    Transform tf_LineIndicator;
    Transform tf_LineIndicator2;
    Params.UnitState unitState;

    GameObject go_Skill;
    bool bl_Move;
    bool bl_SkillSet;
    /// <summary>
    /// Makes sure a person pays fever at most once, whether the player passes it or a skill trigger
    /// hits it.
    /// </summary>
    bool bl_AddFever;
    /// <summary>
    /// Gate for OnTriggerEnter; Stop clears it, while Run, FeverCrash and FinishStune set it.
    /// </summary>
    bool bl_Run=true;
    /// <summary>
    /// Once set, FixedUpdate ignores unitState and flings the person up and to the right.
    /// </summary>
    bool bl_FeverCrash;
    bool bl_KnockBack;
    bool bl_Crash;
    /// <summary>
    /// Counts down while in Skill state; once it drops below zero the person returns to Normal.
    /// </summary>
    float fl_SkillTime;
    /// <summary>
    /// Lane step direction for a Drunk, -1 or +1; MoveZPos flips it at the ends of the lane list.
    /// </summary>
    int it_AddZPos;
    float fl_WindSpeed;

    #endregion

    #region "Struct&Class"
    Params.PeopleSort peopleSort;
    AddFever addFever;
    AddCombo addCombo;
    Params.WeatherSort weatherSort;
    Params.Stage stage;
    #endregion

    #region "Unity Event"
    // Use this for initialization
    void Start() {
        // Rain walking applies to Runners on every stage except SubWay, while the rain crash and
        // stun animations further down apply only on NormalCity.
        if(peopleSort==Params.PeopleSort.Runner && weatherSort==Params.WeatherSort.Rain && stage != Params.Stage.SubWay) {
            GetComponent<Animator>().SetTrigger("RainWalk");
        }
    }

    void FixedUpdate() {

        if(GoToWorkManager.bl_Run) {

            // While wind blows the trigger is set again every physics step, choosing WindWalk only
            // when the wind speed is positive.
            if(peopleSort==Params.PeopleSort.Runner && unitState==Params.UnitState.Normal && GoToWorkManager.weatherSort==Params.WeatherSort.Wind) {
                if(GoToWorkManager.fl_WindSpeed>0) {
                    GetComponent<Animator>().SetTrigger("WindWalk");
                }
                else {
                    GetComponent<Animator>().SetTrigger("Walk");
                }

                fl_WindSpeed = GoToWorkManager.fl_WindSpeed;
            }

            // Each branch below computes the new x and y; y is forced to 0 except during knockback
            // and fever crash.
            float fl_X=0;
            float fl_Y=0;

            if(bl_FeverCrash) {
                // Moves at 40 units per second in x and 20 in y, for example 0.8 and 0.4 per step
                // at a 0.02 s fixed step, until the distance check below destroys the object.
                fl_X=transform.localPosition.x+40*Time.fixedDeltaTime;
                fl_Y=transform.localPosition.y+40*Time.fixedDeltaTime/2;
            }
            else if(unitState==Params.UnitState.Normal) {
                if(bl_KnockBack) {

                    // Slimes are marked as knocked back but hold their position instead of flying.
                    if(peopleSort!=Params.PeopleSort.Slime) {
                        // Moves toward +x at fl_SpeedX. Crash calls KnockBack(1), which gives 4
                        // units per second over roughly 0.25 s of airtime, about one unit in all.
                        fl_X=transform.localPosition.x+fl_SpeedX*Time.fixedDeltaTime;
                        fl_Y=transform.localPosition.y+fl_SpeedY*Time.fixedDeltaTime;
                        fl_SpeedY-=fl_Gravity*Time.fixedDeltaTime;

                        // Landing clamps y to the ground and ends the knockback; KnockBack resets
                        // fl_SpeedY, so a second knockback starts with the full upward speed.
                        if(fl_Y<=0) {
                            fl_Y=0;
                            bl_KnockBack=false;
                        }
                    }
                    else {
                        fl_X=transform.localPosition.x;
                        fl_Y=transform.localPosition.y;
                    }

                }
                else {
                    // Walks toward -x with the wind speed subtracted. A Drunk at 1.2 in a wind of
                    // 0.5 covers 0.7 units per second, and a wind stronger than the walking speed
                    // pushes the person toward +x.
                    fl_X=transform.localPosition.x-(fl_PeopleSpeed-GoToWorkManager.fl_WindSpeed)*Time.fixedDeltaTime;
                    fl_Y=0;
                }

            }
            else if(unitState==Params.UnitState.Stun) {
                // A stunned person holds its x and stays on the ground.
                fl_X=transform.localPosition.x;
                fl_Y=0;
            }
            else if(unitState==Params.UnitState.Skill) {
                // Advances by the player's current x speed, so the person keeps its distance to
                // the player while the skill lasts.
                fl_X=transform.localPosition.x+GoToWorkManager.userControl.getCurrentSpeed().x*Time.fixedDeltaTime;
                fl_Y=0;
                fl_SkillTime-=Time.fixedDeltaTime;

                if(fl_SkillTime<0) {
                    fl_SkillTime=0;
                    setPeopleState(Params.UnitState.Normal);
                }
            }

            float fl_Z=transform.localPosition.z;

            // Runs once. On the first step the corgi is less than 8.5 units ahead of the player,
            // or anywhere behind, it jumps to it_MovePos, so setMovePos must have been called
            // before then.
            if(peopleSort==Params.PeopleSort.WelshCorgi && bl_Move==false) {
                if((transform.localPosition.x-GoToWorkManager.userControl.transform.localPosition.x)<8.5f) {
                    bl_Move=true;
                    it_Pos=it_MovePos;
                    fl_Z=Params.fl_ZPosList[it_MovePos]+0.01f;
                    SpriteRenderer spriteRenderer=transform.GetComponent<SpriteRenderer>();

                    if(spriteRenderer!=null) {
                        spriteRenderer.sortingLayerName="Line"+it_MovePos;
                    }
                }
            }

            // The position is written once per step, and SkillMoveControl then moves any attached
            // skill object to match.
            transform.localPosition=new Vector3(fl_X, fl_Y, fl_Z);

            SkillMoveControl();

            // Fever is awarded once the player has passed the person, only if the player allows
            // it, and only once per person through bl_AddFever.
            if(GoToWorkManager.bl_Run) {
                if(transform.localPosition.x<GoToWorkManager.userControl.transform.localPosition.x) {
                    if(GoToWorkManager.userControl.enableAddFever() && bl_AddFever==false) {
                        bl_AddFever=true;

                        if(peopleSort==Params.PeopleSort.Bulldozer) {
                            addFever(6);
                        }
                        else {
                            addFever(2);
                        }
                    }
                }
            }

            // Everyone except a Bycicle is destroyed once it is more than 20 units away in x from
            // the player on either side; OnDestroy then removes its markers.
            if(peopleSort!=Params.PeopleSort.Bycicle) {
                if(Mathf.Abs(transform.localPosition.x-GoToWorkManager.userControl.transform.localPosition.x)>20) {
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Markers follow in Update rather than FixedUpdate; LineIndicatorControl dereferences
    /// tf_LineIndicator, so setLineIndicator must have run first.
    /// </summary>
    private void Update() {
        if(GoToWorkManager.bl_Run) {
            LineIndicatorControl();
        }
    }

    #endregion

    #region "Method"
    /// <summary>
    /// Configures a new person and spawns it 15 units ahead of the player on lane it_ZPos, which
    /// must be a valid lane index. Both callbacks are invoked later without null checks, and Start
    /// reads the weather and stage stored here.
    /// </summary>
    public void setData(Params.PeopleSort peopleSort, int it_ZPos, Params.WeatherSort weatherSort, Params.Stage stage, AddFever addFever, AddCombo addCombo) {
        this.addFever=addFever;
        this.addCombo=addCombo;
        this.peopleSort=peopleSort;
        it_Pos=it_ZPos;
        this.weatherSort=weatherSort;
        this.stage=stage;

        if(peopleSort==Params.PeopleSort.Bycicle) {
            fl_PeopleSpeed=6;
        }
        else if(peopleSort==Params.PeopleSort.Drunk) {
            // Picks the Drunk's first weaving direction at random; Random.Range with ints excludes
            // the upper bound, so it returns 0 or 1.
            it_AddZPos=Random.Range(0, 2)==0?-1:1;
            fl_PeopleSpeed=1.2f;
            StartCoroutine(nameof(MoveZPos));
        }
        else if(peopleSort==Params.PeopleSort.Bulldozer) {
            fl_PeopleSpeed=6.0f;
        }
        else if(peopleSort==Params.PeopleSort.Giraffe || peopleSort==Params.PeopleSort.WelshCorgi || peopleSort==Params.PeopleSort.Elephant) {
            fl_PeopleSpeed=4.5f;
        }
        else {
            fl_PeopleSpeed=2.2f;
        }

        // The sprite sits 0.01 above the lane's z, and its sorting layer follows the lane index,
        // so lane 2 uses "Line2".
        transform.localPosition=new Vector3(GoToWorkManager.userControl.transform.localPosition.x+15, 0, Params.fl_ZPosList[it_Pos]+0.01f);
        SpriteRenderer spriteRenderer=transform.GetComponent<SpriteRenderer>();

        if(spriteRenderer!=null) {
            spriteRenderer.sortingLayerName="Line"+it_Pos;
        }
    }

    /// <summary>
    /// Does the same setup as the other overload but takes an explicit x; in this speed table an
    /// Elephant falls to the default 2.2 instead of 4.5.
    /// </summary>
    public void setData(Params.PeopleSort peopleSort, float fl_XPos, int it_ZPos, Params.WeatherSort weatherSort, Params.Stage stage, AddFever addFever, AddCombo addCombo) {
        this.addFever=addFever;
        this.addCombo=addCombo;
        this.peopleSort=peopleSort;
        it_Pos=it_ZPos;
        this.weatherSort=weatherSort;
        this.stage=stage;

        if(peopleSort==Params.PeopleSort.Bycicle) {
            fl_PeopleSpeed=6;
        }
        else if(peopleSort==Params.PeopleSort.Drunk) {
            it_AddZPos=Random.Range(0, 2)==0?-1:1;
            fl_PeopleSpeed=1.2f;
            StartCoroutine(nameof(MoveZPos));
        }
        else if(peopleSort==Params.PeopleSort.Bulldozer) {
            fl_PeopleSpeed=6.0f;
        }
        else if(peopleSort==Params.PeopleSort.Giraffe || peopleSort==Params.PeopleSort.WelshCorgi) {
            fl_PeopleSpeed=4.5f;
        }
        else {
            fl_PeopleSpeed=2.2f;
        }

        transform.localPosition=new Vector3(fl_XPos, 0, Params.fl_ZPosList[it_Pos]+0.01f);
        SpriteRenderer spriteRenderer=transform.GetComponent<SpriteRenderer>();

        if(spriteRenderer!=null) {
            spriteRenderer.sortingLayerName="Line"+it_Pos;
        }
    }

    public void setMovePos(int it_MovePos) {
        this.it_MovePos=it_MovePos;
    }

    /// <summary>
    /// Every 0.5 s the person steps one lane in the it_AddZPos direction and bounces at the ends:
    /// from lane 0 it goes to 1 and heads up, and from the last lane it goes to the one before and
    /// heads down. The z offset here is 0.02 rather than 0.01.
    /// </summary>
    IEnumerator MoveZPos() {
        yield return new WaitForSeconds(0.5f);

        if(it_Pos==0) {
            it_AddZPos=1;
            it_Pos=1;
        }
        else if(it_Pos==Params.fl_ZPosList.Length-1) {
            it_AddZPos=-1;
            it_Pos=Params.fl_ZPosList.Length-2;
        }
        else {
            it_Pos+=it_AddZPos;
        }

        transform.localPosition=new Vector3(transform.localPosition.x, 0, Params.fl_ZPosList[it_Pos]+0.02f);
        SpriteRenderer spriteRenderer=transform.GetComponent<SpriteRenderer>();

        if(spriteRenderer!=null) {
            spriteRenderer.sortingLayerName="Line"+it_Pos;
        }

        // Because it restarts itself, the coroutine keeps looping until the object is destroyed or
        // its coroutines are stopped.
        StartCoroutine(nameof(MoveZPos));
    }

    /// <summary>
    /// Creates the red ground marker under tf_Parent and places it with a per-sort x offset; it
    /// reads peopleSort and the position, so it must follow setData. A Bulldozer gets a second
    /// marker on lane it_Pos+1, so its lane must not be the last entry in fl_IndicatorZposList.
    /// </summary>
    public void setLineIndicator(Object oj_LineIndicator, Transform tf_Parent) {
        tf_LineIndicator=(Instantiate(oj_LineIndicator) as GameObject).transform;
        tf_LineIndicator.transform.SetParent(tf_Parent);
        // Adds (-180, 180, 0) to the prefab's own rotation.
        tf_LineIndicator.transform.localRotation=Quaternion.Euler(tf_LineIndicator.transform.localRotation.eulerAngles+new Vector3(-180, 180, 0));

        tf_LineIndicator.GetComponent<SpriteRenderer>().color=new Color32(136, 0, 2, 255);

        if(peopleSort==Params.PeopleSort.Bulldozer) {
            tf_LineIndicator2=(Instantiate(oj_LineIndicator) as GameObject).transform;
            tf_LineIndicator2.transform.SetParent(tf_Parent);
            tf_LineIndicator2.transform.localRotation=Quaternion.Euler(tf_LineIndicator2.transform.localRotation.eulerAngles+new Vector3(-180, 180, 0));
            tf_LineIndicator2.GetComponent<SpriteRenderer>().color=new Color32(136, 0, 2, 255);
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-4, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
            tf_LineIndicator2.localPosition=new Vector3(transform.localPosition.x-4.5f, 0.02f, Params.fl_IndicatorZposList[it_Pos+1]);
        }
        else if(peopleSort==Params.PeopleSort.Bycicle) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-0.7f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else if(peopleSort==Params.PeopleSort.Giraffe) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-1.5f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else if(peopleSort==Params.PeopleSort.WelshCorgi) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else if(peopleSort==Params.PeopleSort.Elephant) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-1.75f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else if(peopleSort==Params.PeopleSort.Slime) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-1.3f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
    }

    /// <summary>
    /// Repeats setLineIndicator's placement every frame so the markers follow the x position and
    /// any lane change; the offsets in both methods must be kept in step.
    /// </summary>
    public void LineIndicatorControl() {
        if(peopleSort==Params.PeopleSort.Bulldozer) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-4, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
            tf_LineIndicator2.localPosition=new Vector3(transform.localPosition.x-4.5f, 0.02f, Params.fl_IndicatorZposList[it_Pos+1]);
        }
        else if(peopleSort==Params.PeopleSort.Bycicle) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-0.7f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else if(peopleSort==Params.PeopleSort.Giraffe) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-1.5f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else if(peopleSort==Params.PeopleSort.WelshCorgi) {
            // After its lane switch the corgi's marker uses it_MovePos, which FixedUpdate has also
            // copied into it_Pos.
            if(bl_Move) {
                tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_MovePos]);
            }
            else {
                tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
            }
        }
        else if(peopleSort==Params.PeopleSort.Elephant) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-1.75f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else if(peopleSort==Params.PeopleSort.Slime) {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x-1.3f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
        else {
            tf_LineIndicator.localPosition=new Vector3(transform.localPosition.x, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        }
    }

    /// <summary>
    /// Stores the skill object so SkillMoveControl drags it along with the person each physics
    /// step. It also puts the object on this lane's sorting layer, on the object itself or, failing
    /// that, on its first child.
    /// </summary>
    public void setSkillMove(GameObject go_Skill) {
        bl_SkillSet=true;
        this.go_Skill=go_Skill;

        if(go_Skill.transform.GetComponent<SpriteRenderer>()!=null) {
            go_Skill.transform.GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName="Line"+it_Pos;
        }
        else {
            go_Skill.transform.GetChild(0).GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName="Line"+it_Pos;
        }

        SkillMoveControl();
    }

    /// <summary>
    /// Works like setSkillMove but places the skill only once without storing it, so the skill does
    /// not follow the person afterwards.
    /// </summary>
    public void setSkill(GameObject go_Skill) {
        bl_SkillSet=true;

        if(go_Skill.transform.GetComponent<SpriteRenderer>()!=null) {
            go_Skill.transform.GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName="Line"+it_Pos;
        }
        else {
            go_Skill.transform.GetChild(0).GetComponent<SpriteRenderer>().transform.GetComponent<SpriteRenderer>().sortingLayerName="Line"+it_Pos;
        }

        go_Skill.transform.localPosition=new Vector3(transform.localPosition.x, 0, Params.fl_ZPosList[getZPos()]-0.01f);
    }

    public bool isSkillSet() {
        return bl_SkillSet;
    }

    /// <summary>
    /// Keeps a stored skill object at the person's x, on the ground, 0.01 below the lane's z.
    /// </summary>
    public void SkillMoveControl() {
        if(go_Skill!=null) {
            go_Skill.transform.localPosition=new Vector3(transform.localPosition.x, 0, Params.fl_ZPosList[getZPos()]-0.01f);
        }
    }

    /// <summary>
    /// Removes the markers, which are parented elsewhere and would otherwise outlive this object;
    /// the second marker is checked only for Bulldozer and Elephant.
    /// </summary>
    public void OnDestroy() {
        if(tf_LineIndicator!=null) {
            Destroy(tf_LineIndicator.gameObject);
        }

        if(peopleSort==Params.PeopleSort.Bulldozer || peopleSort==Params.PeopleSort.Elephant) {
            if(tf_LineIndicator2!=null) {
                Destroy(tf_LineIndicator2.gameObject);
            }
        }
    }

    public int getZPos() {
        return it_Pos;
    }

    public void setData(Params.UserSort userSort) {
        this.userSort=userSort;
    }

    public void Run() {
        bl_Run=true;
    }

    public void Stop() {
        bl_Run=false;
    }

    /// <summary>
    /// Starts the knockback arc that FixedUpdate plays out; fl_Distance scales the x speed, so a
    /// distance of 2 gives 8 units per second.
    /// </summary>
    public void KnockBack(float fl_Distance) {
        GetComponent<Animator>().SetTrigger((peopleSort==Params.PeopleSort.Runner && weatherSort==Params.WeatherSort.Rain && stage==Params.Stage.NormalCity)?"RainCrash":"Crash");
        bl_KnockBack=true;
        fl_SpeedX=fl_Distance*4;
        fl_SpeedY=5;
    }

    /// <summary>
    /// A Bulldozer is not knocked back but still counts as crashed for isCrash.
    /// </summary>
    public void Crash() {
        if(peopleSort!=Params.PeopleSort.Bulldozer) {
            KnockBack(1);
        }

        bl_Crash=true;
    }

    public void Remove() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Does nothing unless the player is running; otherwise it switches FixedUpdate to the fling
    /// path, plays the hit sound and reports a combo.
    /// </summary>
    public void FeverCrash() {
        if(GoToWorkManager.userControl.isRun()) {
            Run();
            bl_FeverCrash=true;
            GetComponent<Animator>().SetTrigger((peopleSort==Params.PeopleSort.Runner && weatherSort==Params.WeatherSort.Rain && stage==Params.Stage.NormalCity)?"RainCrash":"Crash");
            GetComponent<AudioControl>().PlayEffectSound(Params.AudioClip.Hit);
            addCombo();
        }
    }

    public bool isCrash() {
        return bl_Crash || bl_FeverCrash;
    }
    #endregion

    #region "Collider event"
    /// <summary>
    /// Hits are handled only while both this person's run flag and the global run flag are set.
    /// </summary>
    void OnTriggerEnter(Collider col) {
        if(bl_Run && GoToWorkManager.bl_Run) {
            if(col.tag=="Skill5") {
                // Bulldozers are not in this list, so a Skill5 hit never removes one.
                if(getPeopleSort()==Params.PeopleSort.Runner || getPeopleSort()==Params.PeopleSort.Bycicle || getPeopleSort()==Params.PeopleSort.Slime || getPeopleSort()==Params.PeopleSort.WelshCorgi || getPeopleSort()==Params.PeopleSort.Giraffe || getPeopleSort()==Params.PeopleSort.Elephant || getPeopleSort()==Params.PeopleSort.Drunk) {
                    bl_AddFever=true;

                    if(peopleSort==Params.PeopleSort.Bulldozer) {
                        addFever(6);
                    }
                    else {
                        addFever(2);
                    }

                    addCombo();

                    Destroy(gameObject);
                }
            }

            if(col.tag=="Skill7") {
                // Setting the flag first stops the pass-by check in FixedUpdate from awarding
                // fever; a Skill7 hit gives a combo through FeverCrash but no fever.
                bl_AddFever=true;
                FeverCrash();
            }
        }
    }

    void OnTriggerStay(Collider col) {
    }

    void OnTriggerExit(Collider col) {
    }
    #endregion

    #region "Properties & Protocols"
    public void setPeopleState(Params.UnitState unitState) {
        this.unitState=unitState;
    }

    public Params.UnitState getPeopleState() {
        return unitState;
    }
    #endregion

    #region "Hits"
    public Params.PeopleSort getPeopleSort() {
        return peopleSort;
    }

    /// <summary>
    /// Switches FixedUpdate to the stun branch, which holds the person's x fixed.
    /// </summary>
    public void Stun() {
        setPeopleState(Params.UnitState.Stun);
        GetComponent<Animator>().SetTrigger((peopleSort==Params.PeopleSort.Runner && weatherSort==Params.WeatherSort.Rain && stage==Params.Stage.NormalCity)?"RainStun":"Stun");
    }

    public void FinishStune() {
        bl_Run=true;
    }

    /// <summary>
    /// Moves the person to a given x and lane; unlike setData, it adds no 0.01 z offset.
    /// </summary>
    public void setPosition(float fl_PosX, int it_PosZ) {
        it_Pos=it_PosZ;
        transform.localPosition=new Vector3(fl_PosX, 0, Params.fl_ZPosList[it_Pos]);
        SpriteRenderer spriteRenderer=transform.GetComponent<SpriteRenderer>();

        if(spriteRenderer!=null) {
            spriteRenderer.sortingLayerName="Line"+it_PosZ;
        }
    }
    #endregion
}
