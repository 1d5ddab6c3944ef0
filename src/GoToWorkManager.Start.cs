/*
 * Sets up the run scene and handles the run-time states around it. Start clears back-key handlers,
 * resets the static fields other classes read, takes the StageData handed over through
 * SceneTransport, finds or makes the shared audio object and subscribes to server replies. It then
 * sets up the time-machine ad and derives the game sort, weather, night flag and timers from the
 * stage data. Last, it starts the wind and loading coroutines. ADTimeMachine resumes a stopped run
 * with ten extra seconds, FinishButtons hides the run buttons at the end, and TimeUp repeats the
 * low-time warning until it is stopped from outside.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json.Linq;

public partial class GoToWorkManager : MonoBehaviour
{
    #region Declare
    // 다른 클래스가 GoToWorkManager.X 로 읽는 값. static 은 씬이 바뀌어도 남으므로 Start 에서 다시 정한다.
    public static UserControl userControl;
    public static bool bl_Run;
    public static float fl_WindSpeed;
    public static Params.WeatherSort weatherSort;
    public static bool bl_BossStageStart;

    // 씬에 놓인 오브젝트 (Inspector)
    public Transform tf_AngelResult, tf_Backgrounds, tf_Block, tf_BonusItems, tf_BossBuildings, tf_BossGrounds, tf_BoxList, tf_Buildings,
        tf_Cars, tf_Characters, tf_ChrList, tf_Colleagues, tf_FeverGage, tf_Foregrounds, tf_GetBonusList, tf_Grounds, tf_IconList, tf_Items,
        tf_LineIndicator2, tf_LineIndicators, tf_MonsterGroups, tf_MoveDown, tf_MoveUp, tf_MyData, tf_NightLight, tf_Obstacles, tf_Projectile,
        tf_PVEResult, tf_ResultNew, tf_Skill, tf_TimingGage, tf_Units;
    public Transform[] tf_YourDataList;
    public GameObject go_AngelBackground, go_AreaWarning, go_BlockButton, go_Camera, go_Coin, go_FanArt, go_Fever, go_FeverEffect, go_FeverFull,
        go_HitRepeat, go_LevelUp, go_LevelUpFlower, go_LevelupGage, go_LineIndicatorUser, go_Loading, go_LoadingInfo, go_LoadingVS, go_ManaLack,
        go_Map, go_Paper, go_Pause, go_PauseRun, go_PVEMap, go_PVEResult, go_Rain, go_SkillEnable, go_StageStart, go_Wind;
    public Image im_BossHPGage, im_BossHPImage, im_ChrIcon, im_ComboGage, im_CountDown, im_FanArt, im_FeveGage, im_LoadingBackground,
        im_LoadingGage, im_ManaGage, im_MapGage, im_MapIcon, im_PVEIcon, im_ResultText, im_Skill, im_WeatherIndicator;
    public Text tx_AngelNextStage, tx_AreaWarning, tx_BonusMoney, tx_Combo, tx_Loading, tx_Name, tx_NextStage, tx_StageLevel, tx_Time;
    public RectTransform rt_LevelupGageIcon, rt_Map, rt_MapEnermy, rt_MoveDown, rt_MoveUp, rt_Skill, rt_Wind;
    public Animator am_MapHP, am_NextStage, am_TimeWarning, am_UI;
    public Light SunLight;
    public ParticleSystem ps_CountDownStart;
    public EventSystem eventSystem;

    // Loading 에서 불러오는 프리팹. oj_Dialog 는 UserControl 이 goToWorkManager.oj_Dialog 로 쓴다.
    public Object oj_Dialog;
    Object oj_Angel, oj_AngelBossHallway, oj_Background, oj_BBCompanyIn, oj_BBCompanyOut, oj_Bonus, oj_BonusManhole, oj_BonusSideWalk,
        oj_BossSideWalk, oj_Box, oj_BuffItem, oj_Bulldozer, oj_CatObstacle, oj_Colleague, oj_Column, oj_Construction, oj_ConstructionObstacle,
        oj_CrossWalk, oj_FallingRock, oj_GetItem, oj_GoldGoblin, oj_LineIndicator, oj_Manhole, oj_Money, oj_MonsterGroup, oj_OddPeople, oj_Pigeon,
        oj_RainCircle, oj_RandomBox, oj_SideWalk, oj_SideWalk2, oj_Skill6Effect, oj_Skill7Effect, oj_SkillZone, oj_SubwayIn, oj_SubwayOut,
        oj_SubwayWalk, oj_TicketBarrier, oj_TimeMachine, oj_TouchHit, oj_Tunnel;
    Object[] oj_AngelComObjectList, oj_AngelHallwayList, oj_AngelObstacleList, oj_AnimalList, oj_BossBuildingList, oj_BuildingList, oj_CarList,
        oj_MonsterList, oj_PeopleList, oj_SmallCarList, oj_TreeList;

    SaveData saveData;
    StageData stageData;
    AudioControl audioControl;
    WWWHelper wwwHelper;
    ADsControl adsControl;

    Params.GameSort gameSort;
    Params.RoadSort roadSort = Params.RoadSort.Normal;
    Params.Stage[] en_StageList = new Params.Stage[3];
    Params.AreaSort areaSort = Params.AreaSort.Normal;
    Params.AreaSort CurrentAreaSort = Params.AreaSort.Normal;
    Params.AngelObstacleSort angelObstacleSort = Params.AngelObstacleSort.None;
    Params.AudioClip audioClip;

    // 실행 중에 만들어지는 오브젝트 (처음에는 없음)
    GameObject go_User, go_SecondBonus;
    Transform tf_FirstCat, tf_FirstConstructionObstacle, tf_FirstOddPeople;
    PeopleControl pc_Animal, pc_Before, pc_Bulldozer, pc_OddPeople;
    MonsterControl mc_Before;
    BossControl bossControl;
    DraculaControl draculaControl;
    GoldGoblinControl goldGoblinControl;
    EnermyControl[] EnermyControlList;
    DialogControl dc_Quiz;
    JObject jo_ResultData;

    ArrayList al_AngelObstacleList = new ArrayList(), al_BonusMoneyList = new ArrayList(), al_ColleagueList = new ArrayList(),
        al_DiffAreaList = new ArrayList(), al_DiffStageList = new ArrayList(), al_RainCirclePoolList = new ArrayList(),
        al_StageDistanceList = new ArrayList(), al_TimeMachineList = new ArrayList();
    Hashtable ht_ChrDistanceList = new Hashtable();
    // 보너스 글자 3개. 세 번째를 먹으면 남은 보너스는 지운다 (GoToWorkManager.RunLoop.cs)
    int[] it_GetBonusList = new int[3];
    float[] fl_GetItemPosList;
    Vector2 v2_ScreenSize;
    string st_CameraTrigger = string.Empty;

    float fl_Time, fl_BonusTime, fl_TimeMachineXPos, fl_ComboGage, fl_FeverCount, fl_CameraFinishXPos, fl_AreaPos;
    float fl_BeforeRockPos, fl_BeforeRockTime, fl_BonusOriginUserXPos, fl_PigeonXPos, fl_TunnelXPos;
    float fl_NextBonusManholeXPos, fl_NextColleaguePosX, fl_NextMoneyXPos, fl_NextMonholeXPos, fl_NextPigeonXPos, fl_NextTunnelXPos;
    // -1 은 "없음". 천족의 회사 층이 바뀔 때 NextStage 가 같은 값으로 되돌린다.
    float fl_AngelMakeGap, fl_AngelMakeXPos = -1f, fl_AngelObstaclePos = 10f, fl_SkillPos = -1f, fl_SkillFinishPos = -1f;

    // 보스 최대 체력. 충돌마다 (100 + 힘) 이 깎인다: BossControl 기본값 5번 x 기본 힘 100
    int it_BossHP = 500;
    int it_CurrentStage, it_Combo, it_CatCrashCount, it_GetItemCount, it_GetItemOpenCount, it_HitMonsterCount, it_MoneyCount;
    int it_TimeMachineCount, it_TimeUpIndex, it_CatchUserChrIdx, it_UserTutorialSort, it_UserTutorialWatch;
    int it_AngelIndex, it_AngelSkillPos, it_BonusIndex, it_BonusManholeIndex, it_PassPos, it_PigeonMapPos, it_TunnelMapPos;

    bool bl_Night, bl_Start, bl_Bonus, bl_BonusFinish, bl_Fever, bl_Skill, bl_MoveUp, bl_MoveDown, bl_FinishCountDown;
    bool bl_TimeMachineUse, bl_AddTimeMachine, bl_AngelSkillUse, bl_AreaTutorial, bl_GoldGoblinMake, bl_Tutorial1Manhole;
    bool bl_PigeonTutorial, bl_RandomBoxTutorial;
    // 계급/경험치가 맞으면 처음 한 번만 설명 대화 (CheckObstacle)
    bool bl_FirstCat = true, bl_FirstConstructionObstacle = true, bl_FirstOddPeople = true;
    #endregion

    #region 시작
    void Start()
    {
        // Publishes this instance before anything else runs, so objects made during loading can
        // reach the manager through it.
        goToWorkManager = this;

        // Drops back-key handlers left by the previous scene, so the back key cannot act on
        // objects that no longer exist.
        BackKeyControl.RemoveAllClose();
        // StartRun 에서 다시 켠다
        BackKeyControl.setEnable(false);
        // OnDestroy 에서 시스템 설정으로 되돌린다
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Language.changeWords(Language.Scene.GoToWork, GameObject.Find("UI").transform);

        saveData = SaveData.Instance();

        // PrepareToWork / PrepareToPVE / PrepareToAngelCom 이 넘겨준 스테이지
        object ob_StageData;
        // Uses whatever object is stored under "StageData". The cast below throws
        // InvalidCastException if that object is of any other type.
        SceneTransport.getObject("StageData", out ob_StageData);
        stageData = (StageData)ob_StageData;

        // Reuses the audio object that persists across scenes. It is instantiated and marked
        // persistent only when absent, so a second copy is never made.
        GameObject go_Audio = GameObject.Find("Audio(Clone)");
        if (go_Audio == null)
        {
            go_Audio = Instantiate(Resources.Load("Prefabs/UIs/Audio")) as GameObject;
            audioControl = go_Audio.GetComponent<AudioControl>();
            audioControl.DontDestory();
        }
        else
        {
            audioControl = go_Audio.GetComponent<AudioControl>();
        }

        wwwHelper = WWWHelper.Instance;
        // Replies to every post made through the shared helper arrive through this event.
        wwwHelper.OnHttpRequest += OnHttpRequest;

        // 타임머신 광고: 보상 또는 광고 없음 -> 10초 추가, 보상 없이 닫힘 -> 다시 묻기
        GameObject go_ADs = Instantiate(Resources.Load(Params.st_ADsControl), GameObject.Find("UI").transform) as GameObject;
        adsControl = go_ADs.GetComponent<ADsControl>();
        // Four callbacks are passed. The first does nothing, the second reopens the offer, and the
        // last two both lead to ADTimeMachine, whose guard keeps the bonus to one use.
        adsControl.Initialize(ADsControl.ADSort.TimeMachine, delegate
        {
        }, delegate
        {
            // The ad was closed without a reward, so the time-machine offer is shown again. Once
            // the ten seconds have been granted, it is not shown again.
            if (!bl_AddTimeMachine)
                TimeMachine();
        }, delegate (bool bl_Finish)
        {
            if (bl_Finish)
                ADTimeMachine();
        }, delegate
        {
            ADTimeMachine();
        });

        // userControl stays null until the runner is made, so code that reads it earlier gets null
        // rather than the previous run's runner.
        userControl = null;
        bl_Run = false;
        bl_BossStageStart = false;
        fl_WindSpeed = 0f;

        // Both values are plain integer casts of the stage data. Numbers outside the enums are
        // kept as they are and match no named case.
        gameSort = (Params.GameSort)stageData.it_GameSort;
        weatherSort = (Params.WeatherSort)stageData.it_WeatherSort;
        // 밤 소개 대화(StageLevel: 계급 3, 경험치 0)가 나오는 출근은 밤
        bl_Night = (gameSort == Params.GameSort.Normal || gameSort == Params.GameSort.Boss)
            && saveData.getUserDevilkingData().it_UserDevilkingRank == 3 && saveData.getUserDevilkingData().it_UserDevilkingEXE == 0;

        // The run clock starts from the stage's start time. The bonus timer is the integer bonus
        // time converted to a float.
        fl_Time = stageData.fl_StartTime;
        fl_BonusTime = stageData.it_BonusTime;
        fl_TimeMachineXPos = stageData.fl_FirstTimeMachinePosX;
        it_CatchUserChrIdx = stageData.it_CatchUserChrIdx;

        // The flag only checks that the key exists in PlayerPrefs. The stored value is ignored.
        bl_PigeonTutorial = PlayerPrefs.HasKey("PigeonTutorial");
        bl_RandomBoxTutorial = PlayerPrefs.HasKey("ItemBoxTutorial");

        // 터치 판정용 UI 크기 (캔버스 단위)
        v2_ScreenSize = GameObject.Find("UI").GetComponent<RectTransform>().sizeDelta;

        // 바람은 BonusStage 가 끝날 때와 같이 켠다. 천족의 회사는 MakeStage 가 층마다 정한다.
        if (weatherSort == Params.WeatherSort.Wind && gameSort != Params.GameSort.AngelCom)
        {
            go_Wind.SetActive(true);
            rt_Wind.gameObject.SetActive(true);
            // Started by name so it can also be stopped by name with StopCoroutine("WindControl").
            StartCoroutine("WindControl");
        }

        // setLoadingData runs first, because Loading is started right after it and the two share
        // state. Loading is also started by name, so it can be stopped the same way.
        setLoadingData();
        StartCoroutine("Loading");
    }
    #endregion

    #region 광고 타임머신
    /// <summary>
    /// Resumes a run that stopped when time ran out. For example, with 0.4 seconds left the clock
    /// becomes 10.4. The pause button, boss movement and lane buttons are turned back on, and the
    /// runner is briefly made invincible.
    /// </summary>
    void ADTimeMachine()
    {
        // 광고 없음(onEmpty)은 두 번 올 수 있다
        if (bl_AddTimeMachine)
            return;

        audioControl.SubPlayEffectSound(Params.AudioClip.TimeMachineUse);
        // Setting the flag before any other effect makes a second call return at the guard above.
        // The flag is never cleared here, so the bonus is given at most once per run.
        bl_AddTimeMachine = true;
        fl_Time += 10f;

        go_Pause.SetActive(true);
        bl_Run = true;
        if (bossControl != null)
            bossControl.Run();

        setEnableMoveUp(true);
        setEnableMoveDown(true);

        // If the pause overlay is open, it is closed through PauseCancel, so the resumed run is
        // not left paused.
        if (go_PauseRun.activeSelf)
            PauseCancel();

        // Relies on userControl having been assigned after Start reset it to null; a null value
        // here throws.
        userControl.SetInvincible(1f);
    }
    #endregion

    #region 종료
    /// <summary>
    /// 달리기가 끝나면 일시정지, 스킬, 피버 버튼을 끈다
    /// </summary>
    void FinishButtons()
    {
        // Turning these off stops the player from pausing, using a skill or starting fever after
        // the run has ended.
        go_Pause.SetActive(false);
        setEnableSkill(false);
        setEnableFever(false);
    }

    /// <summary>
    /// 남은 시간 5초 이하 경고: 1초마다 시간 글자를 빨갛게 키우고 초침 소리를 낸다.
    /// 시간이 다시 5초를 넘으면 TimeChange / BonusTimeChange 가 이름으로 멈춘다.
    /// </summary>
    IEnumerator TimeUp()
    {
        // The loop never ends by itself. It runs until TimeChange or BonusTimeChange stops it by
        // name.
        while (true)
        {
            // Counts the warning ticks: after three seconds of warning it holds 3 more than when
            // the coroutine started.
            it_TimeUpIndex++;
            // The colour and the 95 font size are set again on every tick. Any reset made
            // elsewhere between ticks is therefore overwritten within a second.
            tx_Time.color = new Color(0.7137f, 0.1608f, 0f);
            tx_Time.fontSize = 95;
            audioControl.SubPlayEffectSound(Params.AudioClip.TimeUp);
            // WaitForSeconds uses scaled time, so the ticks stop while Time.timeScale is 0.
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion
}
