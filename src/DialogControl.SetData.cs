using UnityEngine;
using UnityEngine.UI;

public partial class DialogControl : MonoBehaviour {
    #region Declare
    public Animator am_Speach;          // 말풍선: Appear(Block), Disappear(Block), PlaceDisappear
    public Animator am_Left, am_Right;  // 왼쪽 / 오른쪽 인물
    public GameObject go_Next, go_Skip;
    public Text tx_Speach;
    public Transform tf_Quiz;           // 퀴즈 보기 4개: 자식 i 의 첫 자식 Text

    private AudioControl audioControl;
    private DialogSort dialogSort;
    private int it_Sort, it_Index;
    private bool bl_Block, bl_Skip;
    private NextWork nextWork;
    private DialogAction da_Left = DialogAction.Initial, da_Right = DialogAction.Initial;
    private DialogPlace dialogPlace = DialogPlace.None;
    // -1: 정해지지 않음 -> 유저가 맞힌 퀴즈 수로 고른다. setQuizIdx 로 정한 퀴즈는 서버에 보내지 않는다.
    private int it_QuizIdx = -1;
    private bool bl_QuizLocal;
    #endregion

    #region SetData
    /// <summary>
    /// 대화 시작. it_Sort 는 DialogSort 안의 대화 번호, bl_Block 은 막힘(튜토리얼) 말풍선.
    /// 마지막 줄 뒤에 Finish -> Remove 가 nextWork 를 부르고 스스로 지운다.
    /// </summary>
    public void SetData(DialogSort dialogSort, bool bl_Block, int it_Sort, NextWork nextWork = null)
    {
        this.dialogSort = dialogSort;
        this.bl_Block = bl_Block;
        this.it_Sort = it_Sort;
        this.nextWork = nextWork;
        it_Index = 0;

        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        if (go_Audio != null)
            audioControl = go_Audio.GetComponent<AudioControl>();

        // Remove 에서 다시 켠다
        BackKeyControl.setEnable(false);

        if (dialogSort == DialogSort.AsmodeusQuiz && it_QuizIdx < 0)
            it_QuizIdx = SaveData.Instance().getUserData().it_UserQuizCount % st_AsmodeusQuizList.Length;

        tf_Quiz.gameObject.SetActive(false);
        am_Speach.SetTrigger(bl_Block ? "AppearBlock" : "Appear");
        OnClickNext();
    }

    public void SetData(DialogSort dialogSort, bool bl_Block, NextWork nextWork)
    {
        SetData(dialogSort, bl_Block, 0, nextWork);
    }

    /// <summary>
    /// 다음 줄. 줄이 없으면 끝낸다.
    /// </summary>
    public void OnClickNext()
    {
        if (it_Index > 0)
            audioControl.PlayButtonClick();

        DialogData da_Data = getDialogData(dialogSort, it_Sort, it_Index);
        if (da_Data == null)
        {
            Finish();
            return;
        }
        it_Index++;

        dialogPlace = da_Data.dialogPlace;
        da_Left = setChr(am_Left, da_Left, da_Data.da_Left, da_Data.ds_Left, da_Data.it_LeftFace);
        da_Right = setChr(am_Right, da_Right, da_Data.da_Right, da_Data.ds_Right, da_Data.it_RightFace);
        tx_Speach.text = ChangeLine(Language.getWord(Language.Scene.Dialog, da_Data.st_Speach));

        bool bl_Quiz = da_Data.da_Left == DialogAction.Quiz || da_Data.da_Right == DialogAction.Quiz;
        if (bl_Quiz)
        {
            for (int i = 0; i < st_QuizAnswerList[it_QuizIdx].Length; i++)
            {
                tf_Quiz.GetChild(i).GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Dialog, st_QuizAnswerList[it_QuizIdx][i]);
                tf_Quiz.GetChild(i).GetComponent<Button>().interactable = true;
            }
        }
        // 퀴즈는 답을 골라야 넘어간다
        tf_Quiz.gameObject.SetActive(bl_Quiz);
        go_Next.SetActive(!bl_Quiz);
        go_Skip.SetActive(bl_Skip && !bl_Quiz);
    }

    /// <summary>
    /// 인물 한 쪽의 동작. Initial 은 그대로 둔다.
    /// </summary>
    private DialogAction setChr(Animator am_Chr, DialogAction da_Now, DialogAction da_New, DialogChrSort ds_Chr, int it_Face)
    {
        if (da_New == DialogAction.Initial)
            return da_Now;
        if (ds_Chr != DialogChrSort.Initial)
            am_Chr.SetInteger("it_Chr", (int)ds_Chr);
        if (it_Face != -1)
            am_Chr.SetInteger("it_Face", it_Face);
        am_Chr.SetTrigger(da_New.ToString());
        return da_New;
    }

    private void DisappearLeft()
    {
        da_Left = DialogAction.Disappear;
        am_Left.SetTrigger("Disappear");
    }

    private void DisappearRight()
    {
        da_Right = DialogAction.Disappear;
        am_Right.SetTrigger("Disappear");
    }

    /// <summary>
    /// it_Index 번째 줄. 이야기 대본은 src 에 없어 퀴즈(아스모데우스가 묻는 한 줄)만 있다;
    /// 대본이 없는 대화는 바로 끝나고 nextWork 가 불린다.
    /// </summary>
    private DialogData getDialogData(DialogSort dialogSort, int it_Sort, int it_Index)
    {
        if (dialogSort == DialogSort.AsmodeusQuiz && it_Index == 0)
        {
            DialogData da_Data = new DialogData();
            da_Data.ds_Right = DialogChrSort.Asmodeus;
            da_Data.da_Right = DialogAction.Quiz;
            da_Data.st_Speach = st_AsmodeusQuizList[it_QuizIdx];
            return da_Data;
        }
        return null;
    }
    #endregion

    #region Quiz
    public void setQuizIdx(int it_QuizIdx)
    {
        this.it_QuizIdx = it_QuizIdx;
        bl_QuizLocal = true;
    }

    /// <summary>
    /// 보기 선택. 맞으면 QuizAnswer 를 보내고 GoToWorkManager 가 보상 팝업 뒤 FinishQuiz 를 부른다.
    /// 틀리거나 서버에 보내지 않는 퀴즈는 바로 끝난다.
    /// </summary>
    public void OnClickQuizAnswer(int it_Answer)
    {
        audioControl.PlayButtonClick();
        for (int i = 0; i < st_QuizAnswerList[it_QuizIdx].Length; i++)
            tf_Quiz.GetChild(i).GetComponent<Button>().interactable = false;

        if (it_QuizAnswerList[it_QuizIdx] == it_Answer && !bl_QuizLocal)
        {
            WWWForm form = new WWWForm();
            form.AddField("it_QuizIdx", it_QuizIdx);
            form.AddField("it_QuizAnswer", it_Answer);
            WWWHelper.Instance.post("QuizAnswer", null, true, form);
        }
        else
        {
            FinishQuiz();
        }
    }

    public void FinishQuiz()
    {
        tf_Quiz.gameObject.SetActive(false);
        Finish();
    }
    #endregion

    #region Option
    public void setSkip(bool bl_Skip)
    {
        this.bl_Skip = bl_Skip;
        // 줄을 보여 주는 중(다음 버튼이 보일 때)에만. 끝나는 중에 건너뛰기를 다시 누를 수 없게.
        go_Skip.SetActive(bl_Skip && go_Next.activeSelf);
    }

    /// <summary>
    /// 대화가 끝날 때(Finish, 건너뛰기 모두) nextWork 보다 먼저 결과를 보낸다.
    /// </summary>
    public void setMissionForm(string st_Url, WWWForm missionForm)
    {
        NextWork nw_After = nextWork;
        nextWork = delegate
        {
            WWWHelper.Instance.post(st_Url, null, true, missionForm);
            if (nw_After != null)
                nw_After();
        };
    }
    #endregion
}
