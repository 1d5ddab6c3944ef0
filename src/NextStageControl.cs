/*
 * Stores four parameterless callbacks, all handed over together by setCallMakeStage. Each has a
 * Call method that invokes it, so code holding only this component can trigger stage creation, run
 * start and both result steps. The Call methods invoke the delegate directly, so setCallMakeStage
 * must run first; invoking a null delegate throws.
 */
using UnityEngine;

public class NextStageControl : MonoBehaviour { 
    public delegate void MakeStage();
    public delegate void StartRun();
    public delegate void VisibleResult();
    public delegate void SetResult();

    private MakeStage makeStage;
    private StartRun startRun;
    private VisibleResult visibleResult;
    private SetResult setResult;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void setCallMakeStage(MakeStage makeStage,StartRun startRun, VisibleResult visibleResult,SetResult setResult)
    {
        this.makeStage = makeStage;
        this.startRun = startRun;
        this.visibleResult = visibleResult;
        this.setResult = setResult;
    }

    public void CallMakeStage()
    {
        makeStage();
    }
    public void CallStartRun()
    {
        startRun();
    }
    public void CallVisibleResult()
    {
        visibleResult();
    }
    public void CallSetResult()
    {
        setResult();
    }
}
