/*
 * Holds part of the dialog box: text wrapping for one language area, the close sequence, and the
 * enums and step record that describe a dialog, plus the quiz tables. OnClickSkip and Finish both
 * hide any portrait still on screen and the next and skip buttons, fire the speech box's disappear
 * trigger, then start the Remove coroutine. Remove waits for the animations, re-enables the back
 * key, runs the nextWork callback and destroys the dialog object. State such as da_Left, da_Right,
 * bl_Block, am_Speach and dialogPlace is shared with the rest of the partial class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public partial class DialogControl : MonoBehaviour {
    /// <summary>
    /// Callback shape with no arguments and no result.
    /// </summary>
    public delegate void NextWork();

    /// <summary>
    /// Static, so shared by every dialog instance and kept after a dialog object is destroyed; the
    /// name starts empty and the rank starts at -1.
    /// </summary>
    private static string st_UserDevilkingName = string.Empty;
    private static int it_UserDevilkingRank = -1;

    /// <summary>
    /// Hard-wraps text only when Language.getUserArea() returns 2; any other area gets the input
    /// back unchanged. The text is split on newlines, and any line longer than the cut length is
    /// cut into chunks of that length; chunks and lines are all rejoined with CRLF.
    /// </summary>
    public string ChangeLine(string st_Word)
    {
        if (Language.getUserArea() == 2)
        {
            // Removing carriage returns first means CRLF and LF input split into the same lines.
            st_Word = st_Word.Replace("\r", string.Empty);
            string[] a_Line = st_Word.Split('\n');
            int it_Count = 0;
            // Cut length depends on the total line count: 22 by default, 28 for exactly four lines
            // and 35 for exactly five.
            int it_CutLength = 22;
            // Both branches add one, so it_Count ends equal to the number of lines after the
            // split.
            for (int a = 0; a < a_Line.Length; a++)
                if (a_Line[a].Length > 22)
                    it_Count += 1;
                else
                    it_Count += 1;

            // Counts of one to three, or six and more, keep 22, so a six-line text wraps tighter
            // than a five-line one.
            if (it_Count == 4)
                it_CutLength = 28;
            else if (it_Count == 5)
                it_CutLength = 35;

            string st_Temp = string.Empty;
            for (int a = 0; a < a_Line.Length; a++)
            {
                // A line exactly at the cut length stays whole, since the test is strictly greater
                // than.
                if (a_Line[a].Length > it_CutLength)
                {
                    // Example with cut 22 and a 50-character line: b takes 0, 22 and 44, giving
                    // chunks of 22, 22 and 6 characters, the last one shortened by the conditional
                    // length.
                    for (int b = 0; b < a_Line[a].Length; b += it_CutLength)
                    {
                        st_Temp += a_Line[a].Substring(b, (it_CutLength > a_Line[a].Length - b ? a_Line[a].Length - b : it_CutLength));
                        st_Temp += "\r\n";
                    }
                    // Drops the CRLF added after the last chunk, so the join step below adds
                    // exactly one separator between lines.
                    st_Temp = st_Temp.Substring(0, st_Temp.Length - 2);
                }
                else
                    st_Temp += a_Line[a];
                // No separator after the last line, so the result never ends in CRLF.
                if (a != a_Line.Length - 1)
                    st_Temp += "\r\n";
            }
            st_Word = st_Temp;
        }

        return st_Word;
    }

    /// <summary>
    /// Close path for the skip button: plays the click sound, then runs the same hide steps as
    /// Finish.
    /// </summary>
    public void OnClickSkip()
    {
        audioControl.PlayButtonClick();

        DialogData da_Data = getDialogData(dialogSort, it_Sort, it_Index);
        // A side counts as on screen unless its action is Initial or Disappear; only those sides
        // are told to leave, so an unused or already hidden side is not animated again.
        if (da_Left != DialogAction.Initial && da_Left != DialogAction.Disappear)
            DisappearLeft();
        if (da_Right != DialogAction.Initial && da_Right != DialogAction.Disappear)
            DisappearRight();

        go_Next.SetActive(false);
        go_Skip.SetActive(false);
        // bl_Block picks the DisappearBlock trigger instead of Disappear; Remove waits 0.25 s
        // after this before doing anything.
        if (bl_Block)
            am_Speach.SetTrigger("DisappearBlock");
        else
            am_Speach.SetTrigger("Disappear");

        // Started by name, so renaming Remove breaks the close sequence without a compile error.
        StartCoroutine("Remove");
    }

    /// <summary>
    /// Same close steps as OnClickSkip without the click sound, reading the step data at it_Index -
    /// 1 rather than it_Index.
    /// </summary>
    public void Finish()
    {
        DialogData da_Data = getDialogData(dialogSort, it_Sort, it_Index - 1);
        if (da_Left != DialogAction.Initial && da_Left != DialogAction.Disappear)
            DisappearLeft();
        if (da_Right != DialogAction.Initial && da_Right != DialogAction.Disappear)
            DisappearRight();

        go_Next.SetActive(false);
        go_Skip.SetActive(false);
        if (bl_Block)
            am_Speach.SetTrigger("DisappearBlock");
        else
            am_Speach.SetTrigger("Disappear");

        StartCoroutine("Remove");
    }
    /// <summary>
    /// After 0.25 s, and, when dialogPlace is not None, after the PlaceDisappear trigger and one
    /// more second, re-enables the back key, runs nextWork if it is set and destroys the dialog
    /// object.
    /// </summary>
    private IEnumerator Remove()
    {
        yield return new WaitForSeconds(0.25f);
        if (dialogPlace != DialogPlace.None)
        {
            am_Speach.SetTrigger("PlaceDisappear");

            yield return new WaitForSeconds(1f);
        }

        // The back key is re-enabled before nextWork runs, so the callback sees it enabled and can
        // change it again.
        BackKeyControl.setEnable(true);
        if (nextWork != null)
            nextWork();
        Destroy(gameObject);
    }

    /// <summary>
    /// None makes Remove skip the PlaceDisappear trigger and its one-second wait.
    /// </summary>
    public enum DialogPlace
    {
        None,
        Com,
        Pub,
        Home,
    }

    /// <summary>
    /// OnClickSkip and Finish treat Initial and Disappear as a side with no portrait showing.
    /// </summary>
    private enum DialogAction
    {
        Initial,
        Appear,
        Disappear,
        Change,
        Speach,
        Stay,
        Wait,
        Select,
        Quiz
    }

    public enum DialogChrSort
    {
        Initial,
        None,
        DevilkingNormal,
        Devilking, Devilking0, Devilking1, Devilking2, Devilking3, Devilking9,
        HumanFriend,
        HumanFriendCat,
        Dracula,
        DraculaDevil,
        Zombie,
        ZombieHuman,
        Butler,
        ButlerAngel,
        ButlerDarkAngel,
        Dragon,
        Turtle,
        Beelzebub,
        Poseidon,
        Guardian,
        Domperignon,
        DomperignonCat,
        ComEntrance,
        ComPeople,
        ComNew,
        Asmodeus,
        Cat,
        ExtraMan,
        ExtraWoman,
        People,
        Subway,
        DoorLock,
        Dialy,
        AnonymousAngel,
        DevilBrigade
    }

    /// <summary>
    /// One dialog step: an optional place change, the action and character for each side, a face
    /// index per side (-1 by default) and the spoken text.
    /// </summary>
    private class DialogData
    {
        public string st_PlaceName = string.Empty;
        public bool bl_PlaceChange;
        public DialogPlace dialogPlace;
        public DialogAction da_Left;
        public DialogAction da_Right;
        public DialogChrSort ds_Left;
        public DialogChrSort ds_Right;
        public int it_LeftFace = -1;
        public int it_RightFace = -1;

        public string st_Speach;

        public DialogData()
        {

        }
    }

    public enum DialogSort
    {
        State0,
        State1,
        State2,
        State3,
        State4,
        State5,
        State6,
        State7,
        State8,
        State9,
        State10,
        State11,
        State12,
        State13,
        State14,
        State15,
        State16,
        State17,
        State18,
        Turtle,
        Beelzebub,
        Poseidon,
        Guardian,
        CEO1,
        CEO2,
        CEO3,
        CEO4,
        Cat,
        ConstructionObstacle,
        Zoo,
        Construction,
        Subway,
        FallingRock,
        Wind,
        Rain,
        Bycircle,
        RushHour,
        Hentai,
        AsmodeusQuiz,
        Dracula,
        HumanFriend,
        Zombie, Butler,
        Bonus,
        RandomBox,
        BonusStage,
        Colleague,
        Devilking,
        Domperignon,
        Dragon,
        Asmodeus,
        ItemBox,
        Weapon,
        Tunnel,
        Pigeon,
        ComFail,
        AngelCom,
        Night
    }

    /// <summary>
    /// Question a here goes with row a of st_QuizAnswerList and entry a of it_QuizAnswerList; all
    /// three hold 33 entries.
    /// </summary>
    public static string[] st_AsmodeusQuizList = new string[]{ "돔페리뇽의 회사 박봉기업은 무엇을 만드는 회사일까?",
        "마왕의 나이는 몇 살일까?",
        "뮬랑의 소속은?",
        "나 아스마다는 마왕과 어떤 관계일까?",
        "아가 너의 집사 이름은 무엇일까?",
        "양동기의 친구가 아닌 자는 누구지?",
        "아가 너가 입버릇처럼 말하는 단어는 뭘까?",
        "중립을 지키며 세계의 질서를 지키는 종족은 무엇일까?",
        "마계를 지배하는 대마왕의 이름은 뭘까?",
        "돔페리뇽의 회사 이름을 아니?",
        "마계가 인간계를 정복하려는 이유는 무엇일까?",
        "인간계를 정복하기 위해 무엇이 필요할까?",
        "드래곤 족의 별명이 무엇일까?",
        "뮬랑이 마시면 취하는 것은?",
        "미국의 수도가 무엇일까?",
        "알라딘의 원작 아라비안나이트에서 주인공의 인종이 무엇인지 아니?",
        "고대 로마에서 구강청결제로 사용했던 것이 무엇일까?",
        "대한민국의 가장 남쪽에 있는 섬은 무엇일까?",
        "다음 중 레드벨벳의 노래 제목이 아닌 것은 무엇일까?",
        "다음 중 가수가 아닌 사람은 누구일까?",
        "다음 중 EXO 노래 제목이 아닌 것은 무엇일까?",
        "1919년 3월1일에 일어난 3.1운동을 기념하는 날을 아니?",
        "단군왕검이 고조선을 세운것을 기념하는 날을 아니?",
        "대한민국 헌법이 제정된것을 기념하는 날을 아니?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 혼코노의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 사바사의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 번달번줌의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 이생망의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 띵작의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 발컨의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 비담의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 제곧내의 뜻은?",
        "요즘 젊은이들이 쓰는 신조어에 대해서 알고 있니? 마상의 뜻은?"};

    /// <summary>
    /// Four answer choices per question, in the same order as st_AsmodeusQuizList.
    /// </summary>
    private static string[][] st_QuizAnswerList = new string[][]
    {
        new string[]{ "반도체", "줄기세포", "고양이용품", "살인청부업자" },
        new string[]{ "1살", "엄진살", "21살", "99살" },
        new string[]{ "SM", "마계군 제 2소속", "내 마음", "JYP" },
        new string[]{ "할머니", "할아버지", "어머니", "아버지" },
        new string[]{ "길리안", "갈가마귀", "김집사", "헬앤드헤븐" },
        new string[]{ "돔페리뇽", "뮬랑", "콕스", "개발용" },
        new string[]{ "나르시즘", "프리즘", "요즘", "알고리즘" },
        new string[]{ "마족", "천족", "드래곤족", "인간" },
        new string[]{ "루시퍼", "개발용", "콕스", "돔페리뇽" },
        new string[]{ "박봉", "거봉", "봉봉", "여봉" },
        new string[]{ "인간계의 기술력", "인간계의 맛집", "인간계의 자원", "인간의 육체" },
        new string[]{ "부드러운 머릿결", "맛집 리스트", "꽃", "돈" },
        new string[]{ "그림자의 왕", "어둠을 삼키는 자", "세계의 균형자", "지혜의 왕" },
        new string[]{ "소주", "맥주", "Z형 수혈팩", "콜라" },
        new string[]{ "워싱턴 D.C", "L.A", "캘리포니아", "뉴욕" },
        new string[]{ "아시아인", "유럽인", "사이어인", "아프리카인" },
        new string[]{ "소변", "가그린", "녹차", "와인" },
        new string[]{ "우도", "마라도", "독도", "전라도" },
        new string[]{ "빨간맛", "궁금해 허니", "루키", "해피니스" },
        new string[]{ "조용필", "나훈아", "심신", "뽀로로" },
        new string[]{ "으르렁", "늑대와 미녀", "MAMA", "링딩동" },
        new string[]{ "광복절", "삼일절", "개천절", "제헌절" },
        new string[]{ "삼일절", "광복절", "개천절", "제헌절" },
        new string[]{ "개천절", "삼일절", "광복절", "제헌절" },
        new string[]{ "혼자 코파면서 노래", "혼자 코인노래방", "혼돈의 코인 노래방", "혼돈의 코코아 노예" },
        new string[]{ "사람 바이 사람", "사슴 바이 사슴", "사슴벌레 바이 사슴벌레", "사탄 바이 사탄" },
        new string[]{ "번데기가 달면 번데기 줌", "번호 달라면 번지점프 시켜줌", "번개같이 달리면 번개 줌 ", "번호 달라면 번호 줌" },
        new string[]{ "이번 생은 망했다", "이번 생과일은 망고", "이번 생일은 망했다", "이번 생은 망둥어" },
        new string[]{ "양띵 작품", "머리가 띵해지는 작품", "도둑질", "명작" },
        new string[]{ "발로 컨트롤", "발성 컨트롤", "발병 컨디션", "발도 컨디션" },
        new string[]{ "비밀 담당", "비밀 담소", "비주얼 담당", "비타민 담당" },
        new string[]{ "제기차기로 곧 내기", "제목이 곧 내숭", "제목이 곧 내용", "제기차기가 곧 내공" },
        new string[]{ "마법 상자", "마음의 상자", "마법 상추", "마음의 상처" }
    };

    /// <summary>
    /// One value per question, each from 0 to 3, so it can index the four-choice row of the same
    /// question.
    /// </summary>
    private static int[] it_QuizAnswerList = new int[] { 2, 3, 1, 0, 0, 0, 3, 2, 0, 0, 0, 3, 2, 2, 0, 0, 0, 1, 1, 3, 3, 1, 2, 3, 1, 0, 3, 0, 3, 0, 2, 2, 3 };
}
