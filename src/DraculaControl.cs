/*
 * Moves a chaser along the track at 1.1 times the user's maximum speed while
 * GoToWorkManager.bl_Run or its own run flag is set, drawing it at its track X minus the stage
 * offset inside a Params.fl_ZPosList lane. Contact with a "User"-tagged collider clears its own
 * flag and reports a running crash count through the callback. setData supplies that callback and
 * the speed, so it must run before movement or contact.
 */
using UnityEngine;

public class DraculaControl : MonoBehaviour
{
    public delegate void Crash(int it_CrashIndex);
    private bool bl_ChangeZPos;
    private int it_Pos = 1;
    private Params.UnitState unitState;
    private float fl_CurrentSpeed;
    private float fl_OffSet;
    private float fl_SkillTime = -1f;
    private int it_CrashIndex;
    private float fl_PositionX;
    private float fl_StageX;
    private float fl_DraculaMaxSpeed;
    private Crash crash;
    private float fl_FeverTime;
    private bool bl_DraculaRun;
    void Start()
    {

    }
    private void FixedUpdate()
    {
        if (GoToWorkManager.bl_Run || bl_DraculaRun)
        {
            // Track X grows by speed times step, e.g. 11 units/s over a 0.02 s step adds 0.22.
            fl_PositionX += fl_DraculaMaxSpeed * Time.fixedDeltaTime;
            float fl_NewPosZ = Params.fl_ZPosList[it_Pos] + fl_OffSet + 0.02f;
            transform.localPosition = new Vector3(fl_PositionX - fl_StageX, transform.localPosition.y, fl_NewPosZ);
            AutoMove();
        }
    }
    public void setData(Crash crash)
    {
        this.crash = crash;
        // Half the Z scale times cos 45° times 10, e.g. a scale of 0.2 gives 0.1 × 0.707 × 10 ≈
        // 0.71; it is used as the Y height and added to the lane Z.
        fl_OffSet = transform.localScale.z / 2 * Mathf.Cos(Mathf.PI / 4) * 10;
        fl_PositionX = -5;
        fl_DraculaMaxSpeed = GoToWorkManager.userControl.getMaxSpeed() * 1.1f;
        transform.localPosition = new Vector3(fl_PositionX, fl_OffSet, Params.fl_ZPosList[it_Pos] + fl_OffSet);
        GetComponent<Animator>().SetTrigger("Run");
    }
    public void AutoMove()
    {

    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "User")
        {
            // Only the own flag is cleared, so movement continues while GoToWorkManager.bl_Run
            // stays true; the first crash reports index 0, the next 1.
            bl_DraculaRun = false;
            crash(it_CrashIndex);
            it_CrashIndex++;
        }
    }
    private void OnTriggerStay(Collider col)
    {
    }
    private void OnTriggerExit(Collider col)
    {
    }
    public float getXPos()
    {
        return fl_PositionX;
    }
    public void ChangeMapPos()
    {
        transform.localPosition = new Vector3(fl_PositionX - fl_StageX, transform.localPosition.y, transform.localPosition.z);
    }
    public int getZPos()
    {
        return it_Pos;
    }
    public void UpZPos()
    {
        it_Pos = it_Pos + 1;
        // Clamped to the last lane, so with three lanes repeated calls stop at 2.
        if (it_Pos > Params.fl_ZPosList.Length - 1)
        {
            it_Pos = Params.fl_ZPosList.Length - 1;
        }
    }
    public void DownZPos()
    {
        it_Pos = it_Pos - 1;
        if (it_Pos < 0)
        {
            it_Pos = 0;
        }
    }
    public Params.UnitState getUnitState()
    {
        return unitState;
    }
    public void Run()
    {
        bl_DraculaRun = true;
    }
    public void Remove()
    {
        fl_DraculaMaxSpeed = 20f;
        GetComponent<Animator>().SetTrigger("Skill3");
    }
    private void FinishSkill()
    {
        Destroy(gameObject);
    }
    public void setUserState(Params.UnitState unitState)
    {
        this.unitState = unitState;
    }
    public void Stop(float fl_StageX)
    {
        bl_DraculaRun = false;
        this.fl_StageX = fl_StageX;
    }
    public void Finish()
    {
        bl_DraculaRun = false;
    }
}
