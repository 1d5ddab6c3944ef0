/*
 * Drives the player runner through a lane-based side-scrolling stage, turning stats from StageData
 * and saved character data into speed, acceleration, mana, dodge and knockback values. Each
 * physics step, FixedUpdate picks a forward speed from the unit state and the special modes
 * (flying, pigeon, tunnel, gold goblin), moves the transform along x, sets its depth from the lane
 * table and counts down fever and mode timers. OnTriggerEnter dispatches on the other collider's
 * tag and the current state to crash, stun, collect items or enter a mode, and every outward
 * effect goes through delegates supplied in setData, so setData must run before the runner starts
 * or collides. State changes pass through setUserState and the Invincible coroutine, animator
 * triggers are queued in one field and fired once per step, and notable actions are logged with
 * the elapsed run time into a JSON move list.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour, so Unity calls Start, FixedUpdate, Update, the trigger callbacks and OnDestroy;
/// the Animator and BoxCollider it drives are fetched from the same GameObject with GetComponent at
/// each use.
/// </summary>
public class UserControl : MonoBehaviour
{
    /// <summary>
    /// Receives an animator-style trigger name for the camera; this class only ever passes
    /// "CameraZoomIn" or "CameraZoomOut".
    /// </summary>
    public delegate void CameraControl(string st_Trigger);
    /// <summary>
    /// Forwarded from SkillEffect with the equipped skill index and the effect state it was given.
    /// </summary>
    public delegate void OnSkillEffect(int it_SkillIdx, int it_EffectState);
    /// <summary>
    /// Told which set of input buttons should be enabled; nearly every state change in this class
    /// calls it, so the UI follows the runner's state.
    /// </summary>
    public delegate void OnButtonActive(Params.ButtonActive buttonActive);
    /// <summary>
    /// Receives the kind of crash that broke the combo: Rock, Cat, Manhole or None in this class.
    /// </summary>
    public delegate void OnComboStop(Params.CrashSort crashSort);
    public delegate void OnUserStateChange(Params.UnitState unitState);
    public delegate void OnGetItem();
    public delegate void OnGetBonus(GameObject go_Bonus);
    public delegate void OnGetMoney(int it_MoneySort);
    /// <summary>
    /// Invoked without a null check in the game sort 3 paths (obstacle, angel, big attack), so
    /// SetOnChangeChr must have supplied it before such a stage runs.
    /// </summary>
    public delegate void OnChangeChr();
    /// <summary>
    /// Optional; FeverActiveTime checks it for null and, when it is set, calls it and lengthens the
    /// post-fever invincibility.
    /// </summary>
    public delegate void OnFeverFinish();

    public Text tx_RandomBox;
    public Image im_SpeachBubble, im_Surprise;
    /// <summary>
    /// go_User is the visible body: Invincible blinks it and tunnel mode hides it while
    /// go_RunTunnel is shown in its place; go_Run and go_RunRain are picked by weather in
    /// setUserData.
    /// </summary>
    public GameObject go_User, go_Effect, go_Fever, go_FeverFull, go_Run, go_RunRain, go_RunTunnel, go_Trail, go_Explosion2;
    /// <summary>
    /// Plays its "Avoid" trigger when a collision with a person is dodged by the avoid roll.
    /// </summary>
    public Animator am_Avoid;
    /// <summary>
    /// Reinforcement particles whose colors are chosen in setUserData from the upgrade level;
    /// tunnel mode hides the first one and restores it afterwards.
    /// </summary>
    public ParticleSystem ps_ReinforceEffect, ps_ReinforceEffect2;
    public AudioControl audioControl;
    /// <summary>
    /// Excluded from the sorting-layer changes made by changeLayer, so its layer stays as set in
    /// the scene.
    /// </summary>
    public SpriteRenderer sr_Skill8;
    bool bl_ChangeZPos;

    /// <summary>
    /// Derived in setUserData from the saved character index and used to pick animator controllers
    /// and speech lines.
    /// </summary>
    Params.UserSort userSort;
    /// <summary>
    /// Current unit state; it decides which branch of FixedUpdate and OnTriggerEnter runs, and it
    /// should be changed through setUserState so listeners hear of it.
    /// </summary>
    Params.UnitState unitState;
    /// <summary>
    /// Pending animator trigger; code anywhere sets it and AnimatorTrigger fires and clears it at
    /// the end of each FixedUpdate, so only the last value set within a step is played.
    /// </summary>
    Params.AnimatorTrigger animatorTrigger;

    /// <summary>
    /// Set by setUserData from stage stats; fl_Strength is 1 minus the strength percentage and
    /// scales knockback speed and the stun animation's playback.
    /// </summary>
    float fl_OriginMaxSpeed, fl_MaxSpeed, fl_Accel, fl_Avoid, fl_Fury, fl_Strength, fl_ZSpeed;
    /// <summary>
    /// it_Pos is the lane index into Params.fl_ZPosList and Params.fl_IndicatorZposList; UpZPos and
    /// DownZPos keep it within the list's bounds.
    /// </summary>
    int it_SkillIdx, it_Power, it_Pos = 1;
    /// <summary>
    /// Forward speed used while in the Skill state; setSkillSpeed sets it and FinishSkill usually
    /// carries it over into v2_CurrentSpeed.x.
    /// </summary>
    float fl_SkillSpeed;
    /// <summary>
    /// x is forward speed, which may go negative after a knockback; y is vertical speed, used only
    /// while flying.
    /// </summary>
    Vector2 v2_CurrentSpeed = new Vector2();
    Speach speach;
    CameraControl cameraControl;
    /// <summary>
    /// fl_PositionX is kept separately from the transform so that ChangeMapPos can move the runner
    /// and the next step continues from there; fl_StageX is stored by Stop.
    /// </summary>
    float fl_PositionX, fl_StageX, fl_Time2;
    /// <summary>
    /// Log of [run time, move kind] pairs built by addMoveData; setData replaces it with a fresh
    /// array.
    /// </summary>
    JArray ja_MoveList;
    /// <summary>
    /// Mana runs from 0 to 1000 and starts full; each FillMana tick adds it_ManaBuff times
    /// it_ManaFill.
    /// </summary>
    int it_Mana = 1000, it_ManaFill = 1, it_ManaBuff = 1;
    bool bl_RockCrash = true;
    /// <summary>
    /// Prefabs loaded in setUserData only for skill 0 and skill 9; oj_Skill9Explode is instantiated
    /// by makeSkill9Explode.
    /// </summary>
    Object oj_Skill0Projectile, oj_Skill9Explode;
    /// <summary>
    /// Indicator created by setLineIndicator under another parent; it is destroyed in OnDestroy
    /// because it is not a child of this object.
    /// </summary>
    Transform tf_LineIndicator;
    OnSkillEffect onSkillEffect;
    OnButtonActive onButtonActive;
    OnComboStop onComboStop;
    OnUserStateChange onUserStateChange;
    OnGetItem onGetItem;
    OnGetBonus onGetBonus;
    OnGetMoney onGetMoney;
    OnChangeChr onChangeChr;
    OnFeverFinish onFeverFinish;

    /// <summary>
    /// bl_Run is this runner's own run flag; movement and collisions also need the global
    /// GoToWorkManager.bl_Run, which tutorial dialogs clear to pause the game.
    /// </summary>
    bool bl_Run, bl_Fly, bl_Pigeon, bl_RunFever, bl_InvincibleGet, bl_Finish, bl_ChrChange;

    RandomBoxControl.RandomBoxSort randomBoxSort;
    /// <summary>
    /// Handle of the running random-box buff, kept so that a new box or StopRandomBox can cancel it
    /// and undo its stat change.
    /// </summary>
    Coroutine ct_RandomBox;

    GoToWorkManager goToWorkManager;

    /// <summary>
    /// Loaded from PlayerPrefs in Start; while one is false, the first contact of that kind pauses
    /// the game and shows a dialog before the effect applies.
    /// </summary>
    bool bl_TunnelTutorial, bl_BonusTutorial, bl_ColleagueTutorial, bl_RandomBoxTutorial;

    /// <summary>
    /// bl_Skill8Active marks that skill 8's first stage has taken effect, allowing a second press;
    /// bl_Skill9Limit and bl_Skill9Active gate how skill 9 finishes.
    /// </summary>
    bool bl_Skill8Active, bl_Skill9Limit, bl_Skill9Active;

    /// <summary>
    /// bl_ReinforceEffectActive remembers whether the first reinforce effect was shown before a
    /// tunnel hid it, so leaving the tunnel restores the same state.
    /// </summary>
    bool bl_Tunnel, bl_ReinforceEffectActive, bl_GoldGoblin;

    PigeonControl pigeonControl;
    /// <summary>
    /// Multiplier on max speed while flying with a pigeon; reset to 1 when a pigeon is grabbed and
    /// raised by 1 on each Pigeon call.
    /// </summary>
    float fl_PigeonFactor = 1;

    GameObject go_GoldGoblin;

    private void Start()
    {
        // Swaps the displayed words under this object for the current language.
        Language.changeWords(Language.Scene.Prefabs, transform);

        // Only the presence of each key is checked, so any stored value marks that tutorial as
        // seen.
        bl_TunnelTutorial = PlayerPrefs.HasKey("TunnelTutorial");
        bl_BonusTutorial = PlayerPrefs.HasKey("BonusTutorial");
        bl_ColleagueTutorial = PlayerPrefs.HasKey("ColleagueTutorial");
        bl_RandomBoxTutorial = PlayerPrefs.HasKey("RandomBoxTutorial");
    }

    int it_Index = 0;
    StageData stageData;
    float fl_Time;
    float fl_MoveDistance;
    /// <summary>
    /// The physics step does all movement so speed and distance scale with Time.fixedDeltaTime; it
    /// does nothing but fire the queued animator trigger unless both run flags are true.
    /// </summary>
    private void FixedUpdate()
    {
        it_Index = 0;
        if (bl_Run && GoToWorkManager.bl_Run)
        {
            float fl_Speed = 0;
            // Flying ignores acceleration: with fl_MaxSpeed 4, fever flight is 4 × 2.5 × 1.5 = 15,
            // a pigeon with factor 2 gives 8, and a plain launch gives 6.
            if (bl_Fly)
            {
                if (unitState == Params.UnitState.Fever)
                    v2_CurrentSpeed.x = fl_MaxSpeed * 2.5f * 1.5f;
                else if (bl_Pigeon)
                    v2_CurrentSpeed.x = fl_MaxSpeed * fl_PigeonFactor;
                else
                    v2_CurrentSpeed.x = fl_MaxSpeed * 1.5f;
                // Wind is added to flying speed except in game sort 3; v2_CurrentSpeed.x itself
                // excludes wind so the next step starts from the bare value.
                fl_Speed = v2_CurrentSpeed.x + (stageData.it_GameSort == 3 ? 0 : GoToWorkManager.fl_WindSpeed);
            }
            else
            {
                // In a tunnel the speed decays by dividing by 1.2 each step down to a floor of a
                // tenth of max speed; with max 4, a TunnelMove burst of 16 drops under the floor
                // of 0.4 after about 21 steps.
                if (bl_Tunnel)
                {
                    // fl_Speed is set only while decaying; once the stored speed is at or below
                    // the floor, the next check holds fl_Speed at the floor.
                    if (v2_CurrentSpeed.x > fl_MaxSpeed / 10)
                        v2_CurrentSpeed.x = fl_Speed = v2_CurrentSpeed.x / 1.2f;
                    if (fl_Speed < fl_MaxSpeed / 10)
                        fl_Speed = fl_MaxSpeed / 10;
                    // The tunnel sprite scales with speed: at the 0.4 floor with max 4 it is
                    // 0.4/4/2 + 0.5 = 0.55, and just after a burst (16/1.2 ≈ 13.3) it is about
                    // 2.17.
                    float fl_TunnelScale = fl_Speed / fl_MaxSpeed / 2 + 0.5f;
                    go_RunTunnel.transform.localScale = new Vector3(fl_TunnelScale, fl_TunnelScale, fl_TunnelScale);
                }
                else if (bl_GoldGoblin)
                {
                    // Gold goblin mode decays the speed by dividing by 1.5 each step with a floor
                    // of 0.1; the 20 set by HitGoldGoblin reaches the floor in about 14 steps.
                    if (v2_CurrentSpeed.x > 0.1f)
                        v2_CurrentSpeed.x = fl_Speed = v2_CurrentSpeed.x / 1.5f;
                    if (fl_Speed < 0.1f)
                        fl_Speed = 0.1f;
                }
                else
                {
                    // Normal and Invincible accelerate toward max speed; with accel 4 and a 0.02 s
                    // step the speed rises 0.08 per step, so 0 to 4 takes 50 steps, one second,
                    // and a knockback's negative speed is climbed back the same way.
                    if (unitState == Params.UnitState.Normal || unitState == Params.UnitState.Invincible)
                    {
                        v2_CurrentSpeed.x += fl_Accel * Time.fixedDeltaTime;
                        if (v2_CurrentSpeed.x > fl_MaxSpeed)
                            v2_CurrentSpeed.x = fl_MaxSpeed;
                        // Wind is left out while bl_ChrChange is set, which setData does in game
                        // sort 3 and the end of every Invincible run clears.
                        fl_Speed = v2_CurrentSpeed.x + (bl_ChrChange ? 0 : GoToWorkManager.fl_WindSpeed);
                    }
                    else if (unitState == Params.UnitState.Fever)
                    {
                        // Ground fever runs at a fixed 2.5 times max speed, ignoring acceleration.
                        v2_CurrentSpeed.x = fl_MaxSpeed * 2.5f;
                        fl_Speed = v2_CurrentSpeed.x + GoToWorkManager.fl_WindSpeed;
                    }
                    else if (unitState == Params.UnitState.Skill)
                    {
                        // Skill speed is used as is and not written back to v2_CurrentSpeed.x, so
                        // FinishSkill decides the speed to resume with.
                        fl_Speed = fl_SkillSpeed;
                    }
                    else if (unitState == Params.UnitState.Stun)
                    {
                        // Stun holds the runner in place; any state not matched above also leaves
                        // fl_Speed at 0.
                        fl_Speed = 0;
                    }
                }
            }

            // Distance and position both integrate the same speed, but ChangeMapPos can reset the
            // position while the distance keeps counting.
            fl_MoveDistance += fl_Speed * Time.fixedDeltaTime;
            fl_PositionX += fl_Speed * Time.fixedDeltaTime;
            float fl_PositionY = 0;

            if (bl_Fly)
            {
                // Vertical motion uses a gravity of -20 per second squared; for example, an upward
                // speed of 10 lands after about one second.
                fl_PositionY = transform.localPosition.y + v2_CurrentSpeed.y * Time.fixedDeltaTime;
                // Landing clamps to the ground, ends flight and any pigeon ride, and, outside
                // fever, re-enables all buttons with a one-second invincibility that still allows
                // pickups.
                if (fl_PositionY < 0)
                {
                    fl_PositionY = 0;
                    v2_CurrentSpeed.y = 0;
                    bl_Fly = false;

                    if (bl_Pigeon)
                        bl_Pigeon = false;

                    if (unitState != Params.UnitState.Fever)
                    {
                        onButtonActive(Params.ButtonActive.ActiveAll);
                        animatorTrigger = Params.AnimatorTrigger.Run;
                        bl_InvincibleGet = true;
                        StartCoroutine(Invincible(1));
                    }
                }
                else
                    v2_CurrentSpeed.y += -20 * Time.fixedDeltaTime;
            }
            else
                fl_PositionY = 0;

            // Depth comes straight from the lane table every step, so lane changes snap rather
            // than glide.
            float fl_PositionZ = Params.fl_ZPosList[it_Pos];
            transform.localPosition = new Vector3(fl_PositionX, fl_PositionY, fl_PositionZ);

            // The carrying pigeon is placed 2 units above the runner so it moves with it.
            if (bl_Pigeon)
                pigeonControl.transform.localPosition = new Vector3(fl_PositionX, fl_PositionY + 2, fl_PositionZ);

            // Fever started by RunFever is not timed here; only fever and mini fever with a
            // countdown are.
            if (!bl_RunFever)
                FeverActiveTime();

            SkillActiveTime();
            // Skill and mode timers and the goblin's position are updated only while running, so
            // pausing freezes them.
            MoveGoldGoblin();

            // Run clock used to timestamp move-list entries; it advances only while both run flags
            // are true.
            fl_Time += Time.fixedDeltaTime;
        }
        // Called outside the running check so triggers queued by Stop, Finish or BossFinish still
        // fire after running ends.
        AnimatorTrigger();
    }
    private void Update()
    {
        // Done per rendered frame so the indicator follows the transform between physics steps.
        if (bl_Run && GoToWorkManager.bl_Run)
            LineIndicatorControl();
    }

    public float getMoveDistance()
    {
        return fl_MoveDistance;
    }

    /// <summary>
    /// Stores the callbacks and stage data and loads the stats; game sort 3 takes stats from the
    /// character order list through setUserChrData, and every call starts a new, empty move list.
    /// </summary>
    public void setData(GoToWorkManager goToWorkManager, StageData stageData, CameraControl cameraControl, OnSkillEffect onSkillEffect, OnButtonActive onButtonActive, OnComboStop onComboStop, OnUserStateChange onUserStateChange, OnGetItem onGetItem, OnGetBonus onGetBonus, OnGetMoney onGetMoney)
    {
        this.goToWorkManager = goToWorkManager;
        this.cameraControl = cameraControl;
        // Places the runner on its current lane at ground level before any step has run.
        transform.localPosition = new Vector3(fl_PositionX, 0, Params.fl_ZPosList[it_Pos]);
        this.stageData = stageData;
        this.onSkillEffect = onSkillEffect;
        this.onButtonActive = onButtonActive;
        this.onUserStateChange = onUserStateChange;
        this.onComboStop = onComboStop;
        this.onGetItem = onGetItem;
        this.onGetBonus = onGetBonus;
        this.onGetMoney = onGetMoney;

        // In game sort 3 wind is suppressed on the ground until the first Invincible run clears
        // this flag.
        if (stageData.it_GameSort == 3)
            bl_ChrChange = true;

        ja_MoveList = new JArray();
        
        if (stageData.it_GameSort == 3)
            setUserChrData();
        else
            setUserData();
    }

    /// <summary>
    /// Sets the optional callbacks that setData does not take.
    /// </summary>
    public void SetOnChangeChr(OnChangeChr onChangeChr, OnFeverFinish onFeverFinish)
    {
        this.onChangeChr = onChangeChr;
        this.onFeverFinish = onFeverFinish;
    }

    /// <summary>
    /// Converts integer stats on stageData into runtime values, chooses the animator controller and
    /// colors the reinforce effect; it reads SaveData, so the saved character and devil-king data
    /// must be loaded first.
    /// </summary>
    public void setUserData()
    {
        // A character index of -1 maps to user sort 0, and any other value to the saved
        // character's chrIdx plus 1, which is why the skin lookup below subtracts 1 again.
        userSort = (Params.UserSort)(stageData.it_UserChrIdx == -1 ? 0 : SaveData.Instance().getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx + 1);

        // Each stat point above 20 adds 0.075: a stat of 20 gives 4, 40 gives 5.5 and 0 gives 2.5;
        // acceleration below uses the same formula.
        fl_MaxSpeed = 4 + (stageData.it_UserMaxSpeed - 20) * 0.075f;
        // Kept for getOriginMaxSpeed, since fl_MaxSpeed is raised temporarily by the random-box
        // buff.
        fl_OriginMaxSpeed = fl_MaxSpeed;

        fl_Accel = 4 + (stageData.it_UserAccel - 20) * 0.075f;

        // Mana added per 0.2 s tick before the buff; a value of 10 gives 50 per second, refilling
        // from 0 to 1000 in 20 seconds.
        it_ManaFill = stageData.it_UserMana;

        // A percentage turned into a dodge probability: 25 gives 0.25, so a quarter of person
        // collisions are dodged.
        fl_Avoid = stageData.it_UserAvoid / 100f;

        // Multiplier for fever lengths: 50 gives 1.5, so full fever lasts 4.5 s and mini fever
        // 0.75 s.
        fl_Fury = 1 + stageData.it_UserFury / 100f;

        // 20 gives 0.8, so a crash knocks the speed back to -1.6 and the stun animation plays at
        // 1.25 times speed.
        fl_Strength = 1 - stageData.it_UserStrength / 100f;

        it_Power = 100 + stageData.it_UserPower;

        it_SkillIdx = stageData.it_UserSkillIdx;
        if (it_SkillIdx == 0)
            oj_Skill0Projectile = Resources.Load("Prefabs/Projectiles/ProjectileFireBall");
        else if (it_SkillIdx == 9)
            oj_Skill9Explode = Resources.Load("Prefabs/Users/Skill9Explode");

        // Starts on the "Line1" sorting layer, matching the initial lane index of 1.
        changeLayer(transform, "Line" + 1);

        // Weather sort 1 shows the rain running effect and hides the normal one; every other value
        // does the reverse.
        go_Run.SetActive(stageData.it_WeatherSort != 1);
        go_RunRain.SetActive(stageData.it_WeatherSort == 1);

        // The devil king uses its skin animator when its rank is -1 and a rank-specific animator
        // otherwise; every other character uses its saved skin.
        if (userSort == Params.UserSort.Devilking)
        {
            if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank == -1)
                GetComponent<Animator>().runtimeAnimatorController = Resources.Load(Params.getUserSkinAnimatorPath(userSort, SaveData.Instance().getUserDevilkingData().it_UserDevilkingSkinIdx), typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
            else
                GetComponent<Animator>().runtimeAnimatorController = Resources.Load(Params.getUserDevilkingAnimatorPath(SaveData.Instance().getUserDevilkingData().it_UserDevilkingRank), typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
        }
        else
            GetComponent<Animator>().runtimeAnimatorController = Resources.Load(Params.getUserSkinAnimatorPath(userSort, SaveData.Instance().getUserChrDataByChrIdx((Params.ChrSort)((int)userSort - 1)).it_UserChrSkinIdx), typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
        
        // The reinforce effects show a tier from how far max speed has been upgraded, compared
        // with multiples of the first value of row 2 of Params.getChrReinforce: exactly 5 times,
        // at least 4, at least 3 or at least 2, and below 2 times they are hidden.
        if (stageData.it_UserChrIdx == -1)
        {
            ps_ReinforceEffect.gameObject.SetActive(true);
            ps_ReinforceEffect2.gameObject.SetActive(true);

            // The top tier needs exact equality, so an upgrade above 5 times the step falls into
            // the next check; with a step of 10, 50 is the top tier, 40 to 49 the second, and 20
            // to 29 the lowest shown.
            if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed == Params.getChrReinforce(-1)[2][0] * 5)
            {
                Gradient gradient1 = new Gradient();
                // Tiers differ only in the end color of the first effect's gradient; the second
                // effect's start color is the same in every tier.
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 255, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(-1)[2][0] * 4)
            {
                Gradient gradient1 = new Gradient();
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(93, 0, 255, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(-1)[2][0] * 3)
            {
                Gradient gradient1 = new Gradient();
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(0, 202, 255, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserDevilkingData().it_UserDevilkingAddMaxSpeed >= Params.getChrReinforce(-1)[2][0] * 2)
            {
                Gradient gradient1 = new Gradient();
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 0, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else
            {
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }
        }
        else
        {
            // The same tiering for a normal character, reading its index and upgrade from the
            // saved character data.
            int it_ChrIdx = SaveData.Instance().getUserChrDataByUserChrIdx(stageData.it_UserChrIdx).it_ChrIdx;
            ps_ReinforceEffect.gameObject.SetActive(true);
            ps_ReinforceEffect2.gameObject.SetActive(true);

            if (SaveData.Instance().getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddMaxSpeed == Params.getChrReinforce(it_ChrIdx)[2][0] * 5)
            {
                Gradient gradient1 = new Gradient();
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 255, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 4)
            {
                Gradient gradient1 = new Gradient();
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(93, 0, 255, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 3)
            {
                Gradient gradient1 = new Gradient();
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(0, 202, 255, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else if (SaveData.Instance().getUserChrDataByChrIdx((Params.ChrSort)it_ChrIdx).it_UserChrAddMaxSpeed >= Params.getChrReinforce(it_ChrIdx)[2][0] * 2)
            {
                Gradient gradient1 = new Gradient();
                gradient1.colorKeys = new GradientColorKey[] { new GradientColorKey(new Color32(255, 207, 59, 255), 0.1f), new GradientColorKey(new Color32(255, 0, 0, 255), 0.6f) };
                ParticleSystem.ColorOverLifetimeModule colorOverLifetime = ps_ReinforceEffect.colorOverLifetime;
                colorOverLifetime.color = gradient1;

                ParticleSystem.MainModule main = ps_ReinforceEffect2.main;
                main.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 207, 59, 66), new Color32(242, 137, 65, 118));
            }
            else
            {
                ps_ReinforceEffect.gameObject.SetActive(false);
                ps_ReinforceEffect2.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Creates the lane indicator under the given parent, 0.3 behind the runner and slightly above
    /// the ground at the lane's indicator depth, tinted green.
    /// </summary>
    public void setLineIndicator(Object oj_LineIndicator, Transform tf_Parent)
    {
        tf_LineIndicator = (Instantiate(oj_LineIndicator) as GameObject).transform;
        tf_LineIndicator.SetParent(tf_Parent);
        tf_LineIndicator.localPosition = new Vector3(transform.localPosition.x - .3f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
        tf_LineIndicator.GetComponent<SpriteRenderer>().color = new Color32(44, 93, 0, 255);
    }

    /// <summary>
    /// Realigns the indicator with the runner's x and lane; it does nothing before setLineIndicator
    /// has run.
    /// </summary>
    public void LineIndicatorControl()
    {
        if (tf_LineIndicator != null)
            tf_LineIndicator.localPosition = new Vector3(transform.localPosition.x - .3f, 0.02f, Params.fl_IndicatorZposList[it_Pos]);
    }

    public void OnDestroy()
    {
        if (tf_LineIndicator != null)
            Destroy(tf_LineIndicator.gameObject);
    }

    /// <summary>
    /// Includes any random-box bonus in effect; getOriginMaxSpeed returns the value without it.
    /// </summary>
    public float getMaxSpeed()
    {
        return fl_MaxSpeed;
    }

    public float getOriginMaxSpeed()
    {
        return fl_OriginMaxSpeed;
    }

    public float getAccel()
    {
        return fl_Accel;
    }

    public Vector2 getCurrentSpeed()
    {
        return v2_CurrentSpeed;
    }

    /// <summary>
    /// Fires the queued trigger once and clears it; Skill maps to a per-skill trigger name,
    /// SkillHit has a trigger only for skill 2, and every other value uses the enum name as the
    /// trigger name.
    /// </summary>
    private void AnimatorTrigger()
    {
        if (animatorTrigger != Params.AnimatorTrigger.None)
        {
            if (animatorTrigger == Params.AnimatorTrigger.Skill)
            {
                if (it_SkillIdx == 0)
                    GetComponent<Animator>().SetTrigger("Skill0");
                else if (it_SkillIdx == 1)
                    GetComponent<Animator>().SetTrigger("Skill1");
                else if (it_SkillIdx == 2)
                    GetComponent<Animator>().SetTrigger("Skill2");
                else if (it_SkillIdx == 3)
                    GetComponent<Animator>().SetTrigger("Skill3");
                else if (it_SkillIdx == 4)
                    GetComponent<Animator>().SetTrigger("Skill4");
                else if (it_SkillIdx == 5)
                    GetComponent<Animator>().SetTrigger("Skill5");
                else if (it_SkillIdx == 6)
                    GetComponent<Animator>().SetTrigger("Skill6");
                else if (it_SkillIdx == 7)
                    GetComponent<Animator>().SetTrigger("Skill7");
                else if (it_SkillIdx == 8)
                    if (!bl_Skill8Active)
                        GetComponent<Animator>().SetTrigger("Skill8_0");
                    else
                    {
                        GetComponent<Animator>().SetTrigger("Skill8_1");
                        bl_Skill8Active = false;
                    }
                else if (it_SkillIdx == 9)
                    GetComponent<Animator>().SetTrigger("Skill9");
            }
            else if (animatorTrigger == Params.AnimatorTrigger.SkillHit)
            {
                if (it_SkillIdx == 2)
                    GetComponent<Animator>().SetTrigger("Skill2Hit");
            }
            else
                GetComponent<Animator>().SetTrigger(animatorTrigger.ToString());

            animatorTrigger = Params.AnimatorTrigger.None;
        }
    }

    /// <summary>
    /// Waits a sixth of a second so the queued Hit animation plays before Stop is queued.
    /// </summary>
    IEnumerator BossFinish()
    {
        yield return new WaitForSeconds(1.0f / 6.0f);
        animatorTrigger = Params.AnimatorTrigger.Stop;
    }

    /// <summary>
    /// Tags that matter in every state (time machine, boss, big attack, falling rock) are checked
    /// first; other contacts are handled by state, and in Invincible without bl_InvincibleGet, as
    /// after a crash, they are ignored, pickups included.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (bl_Run && GoToWorkManager.bl_Run)
        {
            // The isGet check keeps one time machine from being collected twice; OnTriggerStay
            // repeats it for overlaps that began while the run was paused.
            if (col.tag == "TimeMachine" && !col.GetComponent<TimeMachineControl>().isGet())
            {
                col.GetComponent<TimeMachineControl>().GetItem();
            }
            else if (col.tag == "Boss" && col.GetComponent<BossControl>().getBossState() == Params.UnitState.Normal)
            {
                // The boss is told about the hit on any contact while it is in its Normal state. The reaction
                // then depends on the unit state: Normal takes a hit and half a second of
                // invincibility, and Fever ends at once.
                col.GetComponent<BossControl>().Crash();
                if (unitState == Params.UnitState.Normal)
                {
                    animatorTrigger = Params.AnimatorTrigger.Hit;
                    if (bl_Finish)
                        StartCoroutine("BossFinish");
                    bl_InvincibleGet = true;
                    StartCoroutine(Invincible(.5f));
                }
                if (unitState == Params.UnitState.Fever)
                {
                    fl_FeverTime = 0;
                    fl_MiniFeverTime = 0;
                    animatorTrigger = Params.AnimatorTrigger.Run;
                    bl_InvincibleGet = true;
                    StartCoroutine(Invincible(1));
                    cameraControl("CameraZoomOut");
                    onButtonActive(Params.ButtonActive.ActiveAll);
                    addMoveData(Params.MoveSort.BossHit);
                }
            }
            else if (col.tag == "BossBigAttack")
            {
                // Always breaks the combo; in game sort 3 only plain running without a special
                // mode stuns and switches character, while other sorts take BigCrash, which itself
                // ignores fever.
                onComboStop(Params.CrashSort.None);

                if (stageData.it_GameSort == 3)
                {
                    if (unitState == Params.UnitState.Normal && !bl_Pigeon && !bl_Tunnel && !bl_GoldGoblin)
                    {
                        Stun();
                        onChangeChr();

                        // The guardian projectile is destroyed when it stuns, so it cannot hit the
                        // next character.
                        if (col.GetComponent<GuardianProjectile2Control>() != null)
                            Destroy(col.gameObject);
                    }
                }
                else
                    BigCrash();
            }
            else if (col.tag == "FallingRock" && !bl_Pigeon && !bl_Tunnel && !bl_GoldGoblin)
            {
                onComboStop(Params.CrashSort.Rock);
                RockCrash();
            }
            else // 피버, 스킬
            {
                // Fever knocks people, angels and monsters aside with FeverCrash and still
                // collects pickups; it never crashes or stuns the runner.
                if (unitState == Params.UnitState.Fever)
                {
                    if (col.tag == "People")
                        col.GetComponent<PeopleControl>().FeverCrash();

                    if (col.tag == "Angel")
                        col.GetComponent<AngelControl>().FeverCrash();
                    else if (col.tag == "RandomBox" && !col.transform.parent.GetComponent<RandomBoxControl>().isGet())
                    {
                        // The shared tutorial pattern: on the first contact the game is paused and
                        // lane changes are blocked, and the dialog's callback resumes play, stores
                        // the key and only then collects the box.
                        if (bl_RandomBoxTutorial)
                        {
                            col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                            // StartCoroutine runs RandomBoxUse up to its first yield before
                            // returning, so its StopRandomBox call still sees the previous buff's
                            // handle and cancels that one before this new handle is stored.
                            ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.RandomBox, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("RandomBoxTutorial", 1);
                                bl_RandomBoxTutorial = true;

                                col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                                ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                            });
                        }
                    }
                    else if (col.tag == "GetItem" && !col.transform.parent.GetComponent<GetItemControl>().isGet())
                    {
                        col.transform.parent.GetComponent<GetItemControl>().GetItem();
                        onGetItem();
                    }

                    else if (col.tag == "Bonus" && !col.transform.parent.GetComponent<BonusControl>().isGet())
                    {
                        if (bl_BonusTutorial)
                        {
                            col.transform.parent.GetComponent<BonusControl>().GetItem();
                            onGetBonus(col.transform.parent.gameObject);
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Bonus, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("BonusTutorial", 1);
                                bl_BonusTutorial = true;

                                col.transform.parent.GetComponent<BonusControl>().GetItem();
                                onGetBonus(col.transform.parent.gameObject);
                            });
                        }
                    }

                    else if (col.tag == "Money" && !col.transform.parent.GetComponent<MoneyControl>().isGet())
                    {
                        col.transform.parent.GetComponent<MoneyControl>().GetItem();
                        onGetMoney(col.transform.parent.GetComponent<MoneyControl>().getMoneySort());
                    }

                    else if (col.tag == "Monster")
                        col.GetComponent<MonsterControl>().FeverCrash();

                    else if (col.tag == "Manhole")
                    {
                        ManholeControl manholeControl = col.transform.parent.GetComponent<ManholeControl>();
                        if (!manholeControl.isCrash())
                        {
                            manholeControl.Crash();
                            // During fever an item manhole launches the runner into the air
                            // without changing its state or buttons.
                            if (manholeControl.getMonholeSort() == ManholeControl.ManholeSort.Item)
                            {
                                bl_Fly = true;
                                v2_CurrentSpeed.y = Params.v2_ManholeSpeed.y;
                                addMoveData(Params.MoveSort.Fly);
                            }
                        }
                    }
                }
                else if (unitState == Params.UnitState.Skill)
                {
                    // Skills 0, 1, 4 and 8 knock aside people, angels and monsters not already
                    // crashed; skill 0 also stuns on an obstacle, reporting a cat as Cat and
                    // anything else as None.
                    if (it_SkillIdx == 0 || it_SkillIdx == 1 || it_SkillIdx == 4 || it_SkillIdx == 8)
                    {
                        if (col.tag == "People")
                        {
                            PeopleControl peopleControl = col.GetComponent<PeopleControl>();
                            if (!peopleControl.isCrash())
                                peopleControl.FeverCrash();
                        }
                        
                        if (col.tag == "Angel")
                        {
                            AngelControl angelControl = col.GetComponent<AngelControl>();
                            if (!angelControl.isCrash())
                                angelControl.FeverCrash();
                        }
                        else if (col.tag == "Monster")
                        {
                            MonsterControl monsterControl = col.GetComponent<MonsterControl>();
                            if (!monsterControl.isCrash())
                                monsterControl.FeverCrash();
                        }
                        else if (it_SkillIdx == 0 && col.tag == "Obstacle")
                        {
                            if (col.GetComponent<CatControl>() != null)
                                onComboStop(Params.CrashSort.Cat);
                            else if (col.GetComponent<AngelObstacleControl>() != null)
                            {
                                // An angel obstacle is activated before the combo stops.
                                col.GetComponent<AngelObstacleControl>().Active();
                                onComboStop(Params.CrashSort.None);
                            }
                            else
                                onComboStop(Params.CrashSort.None);
                            Stun();
                        }
                    }
                    else if (it_SkillIdx == 2)
                    {
                        if (col.tag == "People")
                        {
                            PeopleControl peopleControl = col.GetComponent<PeopleControl>();
                            if (!peopleControl.isCrash())
                            {
                                peopleControl.FeverCrash();
                                animatorTrigger = Params.AnimatorTrigger.SkillHit;
                            }
                        }
                        
                        if (col.tag == "Angel")
                        {
                            AngelControl angelControl = col.GetComponent<AngelControl>();
                            if (!angelControl.isCrash())
                            {
                                angelControl.FeverCrash();
                                animatorTrigger = Params.AnimatorTrigger.SkillHit;
                            }
                        }
                        else if (col.tag == "Monster")
                        {
                            MonsterControl monsterControl = col.GetComponent<MonsterControl>();
                            if (!monsterControl.isCrash())
                            {
                                monsterControl.FeverCrash();
                                animatorTrigger = Params.AnimatorTrigger.SkillHit;
                            }
                        }
                    }
                    else if ((it_SkillIdx == 5 || it_SkillIdx == 6) && col.tag == "Obstacle")
                    {
                        if (col.GetComponent<CatControl>() != null)
                            onComboStop(Params.CrashSort.Cat);
                        else if (col.GetComponent<AngelObstacleControl>() != null)
                        {
                            col.GetComponent<AngelObstacleControl>().Active();
                            onComboStop(Params.CrashSort.None);
                        }
                        else
                            onComboStop(Params.CrashSort.None);
                        Stun();
                    }

                    // Boxes, items and bonuses are collected during any skill.
                    if (col.tag == "RandomBox" && !col.transform.parent.GetComponent<RandomBoxControl>().isGet())
                    {
                        if (bl_RandomBoxTutorial)
                        {
                            col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                            ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.RandomBox, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("RandomBoxTutorial", 1);
                                bl_RandomBoxTutorial = true;

                                col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                                ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                            });
                        }
                    }
                    else if (col.tag == "GetItem" && !col.transform.parent.GetComponent<GetItemControl>().isGet())
                    {
                        col.transform.parent.GetComponent<GetItemControl>().GetItem();
                        onGetItem();
                    }

                    else if (col.tag == "Bonus" && !col.transform.parent.GetComponent<BonusControl>().isGet())
                    {
                        if (bl_BonusTutorial)
                        {
                            col.transform.parent.GetComponent<BonusControl>().GetItem();
                            onGetBonus(col.transform.parent.gameObject);
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Bonus, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("BonusTutorial", 1);
                                bl_BonusTutorial = true;

                                col.transform.parent.GetComponent<BonusControl>().GetItem();
                                onGetBonus(col.transform.parent.gameObject);
                            });
                        }
                    }
                }
                else if (unitState == Params.UnitState.Normal && !bl_Fly && !bl_GoldGoblin)
                {
                    if (col.tag == "People")
                    {
                        PeopleControl peopleControl = col.GetComponent<PeopleControl>();
                        // Only a normal, uncrashed person matters: in a tunnel it is knocked
                        // aside, and otherwise it crashes and the runner crashes too unless the
                        // avoid roll succeeds.
                        if (peopleControl.getPeopleState() == Params.UnitState.Normal && !peopleControl.isCrash())
                        {
                            if (bl_Tunnel)
                                peopleControl.FeverCrash();
                            else
                            {
                                peopleControl.Crash();
                                // Random.Range with floats can return 1, so a dodge needs fl_Avoid
                                // at least the roll; with the random-box bonus of +1 the crash
                                // branch can never be taken.
                                if (Random.Range(0f, 1f) > fl_Avoid)
                                {
                                    onComboStop(Params.CrashSort.None);
                                    Crash();
                                }
                                else
                                    am_Avoid.SetTrigger("Avoid");
                            }
                        }
                    }
                    else if (col.tag == "Angel")
                    {
                        AngelControl angelControl = col.GetComponent<AngelControl>();
                        if (angelControl.getAngelState() == Params.UnitState.Normal && !angelControl.isCrash())
                        {
                            if (bl_Tunnel)
                                angelControl.FeverCrash();
                            else
                            {
                                angelControl.Crash();
                                onComboStop(Params.CrashSort.None);
                                // Angels offer no dodge roll: game sort 3 stuns and switches
                                // character, other sorts knock back.
                                if (stageData.it_GameSort == 3)
                                {
                                    Stun();
                                    onChangeChr();
                                }
                                else
                                    Crash();
                            }
                        }
                    }

                    else if (col.tag == "RandomBox" && !col.transform.parent.GetComponent<RandomBoxControl>().isGet())
                    {
                        if (bl_RandomBoxTutorial)
                        {
                            col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                            ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.RandomBox, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("RandomBoxTutorial", 1);
                                bl_RandomBoxTutorial = true;

                                col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                                ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                            });
                        }
                    }
                    else if (!bl_Pigeon && !bl_Tunnel && col.tag == "GoldGoblin" && !col.GetComponent<GoldGoblinControl>().isCrash())
                    {
                        bl_GoldGoblin = true;
                        col.GetComponent<GoldGoblinControl>().Crash();
                        go_GoldGoblin = col.gameObject;
                        cameraControl("CameraZoomIn");
                        onButtonActive(Params.ButtonActive.HitRepeat);
                        fl_SkillTime = 3 * ((float)stageData.it_UserLucky / 100 + 1);
                    }
                    else if (col.tag == "GetItem" && !col.transform.parent.GetComponent<GetItemControl>().isGet())
                    {
                        col.transform.parent.GetComponent<GetItemControl>().GetItem();
                        onGetItem();
                    }

                    else if (!bl_Pigeon && col.tag == "Tunnel" && !col.transform.parent.GetComponent<TunnelControl>().isCrash())
                    {
                        bl_Tunnel = true;
                        col.transform.parent.GetComponent<TunnelControl>().Crash();
                        onButtonActive(Params.ButtonActive.HitRepeat);
                        fl_SkillTime = 3;
                        cameraControl("CameraZoomIn");
                        go_User.SetActive(false);
                        go_Effect.SetActive(false);
                        go_RunTunnel.SetActive(true);
                        bl_ReinforceEffectActive = ps_ReinforceEffect.gameObject.activeSelf;
                        ps_ReinforceEffect.gameObject.SetActive(false);
                        addMoveData(Params.MoveSort.TunnelStart);

                        // The tunnel is entered before the tutorial dialog pauses the game, so the
                        // dialog explains a mode already under way.
                        if (!bl_TunnelTutorial)
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);
                            
                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Tunnel, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("TunnelTutorial", 1);
                                bl_TunnelTutorial = true;
                            });
                        }
                    }

                    else if (!bl_Tunnel && col.tag == "Pigeon" && !col.transform.parent.GetComponent<PigeonControl>().isCrash())
                    {
                        bl_Fly = true;
                        bl_Pigeon = true;
                        pigeonControl = col.transform.parent.GetComponent<PigeonControl>();
                        pigeonControl.Crash();
                        onButtonActive(Params.ButtonActive.HitTiming);
                        v2_CurrentSpeed.y = Params.v2_PigeonSpeed.y;
                        it_PigeonCount = 0;
                        fl_PigeonFactor = 1;
                        addMoveData(Params.MoveSort.Pigeon);
                    }

                    else if (col.tag == "Bonus" && !col.transform.parent.GetComponent<BonusControl>().isGet())
                    {
                        if (bl_BonusTutorial)
                        {
                            col.transform.parent.GetComponent<BonusControl>().GetItem();
                            onGetBonus(col.transform.parent.gameObject);
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Bonus, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("BonusTutorial", 1);
                                bl_BonusTutorial = true;

                                col.transform.parent.GetComponent<BonusControl>().GetItem();
                                onGetBonus(col.transform.parent.gameObject);
                            });
                        }
                    }

                    else if (col.tag == "Money" && !col.transform.parent.GetComponent<MoneyControl>().isGet())
                    {
                        col.transform.parent.GetComponent<MoneyControl>().GetItem();
                        onGetMoney(col.transform.parent.GetComponent<MoneyControl>().getMoneySort());
                    }

                    else if (col.tag == "Monster")
                    {
                        // A monster hit in normal running only plays the Hit animation; the runner
                        // keeps its speed.
                        MonsterControl monsterControl = col.GetComponent<MonsterControl>();
                        if (!monsterControl.isCrash())
                        {
                            monsterControl.Crash();
                            animatorTrigger = Params.AnimatorTrigger.Hit;
                        }
                    }
                    else if (col.tag == "Projectile")
                    {
                        // Only projectiles aimed at the runner cause a crash; its own projectiles
                        // pass through.
                        if (col.GetComponent<ProjectileControl>().getProjectileDirection() == Params.ProjectileDirection.Enermy)
                        {
                            onComboStop(Params.CrashSort.None);
                            Crash();
                        }
                    }
                    else if (col.tag == "Obstacle" && !bl_Tunnel)
                    {
                        if (col.GetComponent<CatControl>() != null)
                            onComboStop(Params.CrashSort.Cat);
                        else if (col.GetComponent<AngelObstacleControl>() != null)
                        {
                            col.GetComponent<AngelObstacleControl>().Active();
                            onComboStop(Params.CrashSort.None);
                        }
                        else
                            onComboStop(Params.CrashSort.None);
                        Stun();

                        if (stageData.it_GameSort == 3)
                            onChangeChr();
                    }

                    else if (col.tag == "Colleague" && !bl_Tunnel)
                    {
                        if (bl_ColleagueTutorial)
                        {
                            ColleagueControl colleagueControl = col.GetComponent<ColleagueControl>();
                            colleagueControl.GetComponent<Animator>().SetTrigger("Hit");
                            MiniFever();
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Colleague, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("ColleagueTutorial", 1);
                                bl_ColleagueTutorial = true;

                                ColleagueControl colleagueControl = col.GetComponent<ColleagueControl>();
                                colleagueControl.GetComponent<Animator>().SetTrigger("Hit");
                                MiniFever();
                            });
                        }
                    }

                    else if (col.tag == "Manhole" && !bl_Tunnel)
                    {
                        ManholeControl manholeControl = col.transform.parent.GetComponent<ManholeControl>();
                        if (!manholeControl.isCrash())
                        {
                            manholeControl.Crash();
                            if (manholeControl.getMonholeSort() == ManholeControl.ManholeSort.Item)
                            {
                                bl_Fly = true;
                                onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                                if (unitState != Params.UnitState.Fever)
                                    setUserState(Params.UnitState.Invincible);
                                v2_CurrentSpeed.y = Params.v2_ManholeSpeed.y;
                                addMoveData(Params.MoveSort.Fly);
                            }
                            else
                            {
                                onComboStop(Params.CrashSort.Manhole);
                                Crash();
                            }
                        }
                    }
                }
                else if (unitState == Params.UnitState.Invincible && bl_InvincibleGet)
                {
                    if (col.tag == "RandomBox" && !col.transform.parent.GetComponent<RandomBoxControl>().isGet())
                    {
                        if (bl_RandomBoxTutorial)
                        {
                            col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                            ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.RandomBox, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("RandomBoxTutorial", 1);
                                bl_RandomBoxTutorial = true;

                                col.transform.parent.GetComponent<RandomBoxControl>().GetItem();
                                ct_RandomBox = StartCoroutine(RandomBoxUse(col.transform.parent.GetComponent<RandomBoxControl>().getRandomBoxSort()));
                            });
                        }
                    }
                    else if (!bl_Pigeon && !bl_Tunnel && col.tag == "GoldGoblin" && !col.GetComponent<GoldGoblinControl>().isCrash())
                    {
                        bl_GoldGoblin = true;
                        col.GetComponent<GoldGoblinControl>().Crash();
                        go_GoldGoblin = col.gameObject;
                        cameraControl("CameraZoomIn");
                        onButtonActive(Params.ButtonActive.HitRepeat);
                        fl_SkillTime = 3 * ((float)stageData.it_UserLucky / 100 + 1);
                    }
                    else if (col.tag == "GetItem" && !col.transform.parent.GetComponent<GetItemControl>().isGet())
                    {
                        col.transform.parent.GetComponent<GetItemControl>().GetItem();
                        onGetItem();
                    }

                    else if (!bl_Pigeon && col.tag == "Tunnel" && !col.transform.parent.GetComponent<TunnelControl>().isCrash())
                    {
                        bl_Tunnel = true;
                        col.transform.parent.GetComponent<TunnelControl>().Crash();
                        onButtonActive(Params.ButtonActive.HitRepeat);
                        fl_SkillTime = 3;
                        cameraControl("CameraZoomIn");
                        go_User.SetActive(false);
                        go_Effect.SetActive(false);
                        go_RunTunnel.SetActive(true);
                        bl_ReinforceEffectActive = ps_ReinforceEffect.gameObject.activeSelf;
                        ps_ReinforceEffect.gameObject.SetActive(false);
                        addMoveData(Params.MoveSort.TunnelStart);

                        if (!bl_TunnelTutorial)
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Tunnel, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("TunnelTutorial", 1);
                                bl_TunnelTutorial = true;
                            });
                        }
                    }

                    else if (!bl_Tunnel && col.tag == "Pigeon" && !col.transform.parent.GetComponent<PigeonControl>().isCrash())
                    {
                        bl_Fly = true;
                        bl_Pigeon = true;
                        pigeonControl = col.transform.parent.GetComponent<PigeonControl>();
                        pigeonControl.Crash();
                        onButtonActive(Params.ButtonActive.HitTiming);
                        v2_CurrentSpeed.y = Params.v2_PigeonSpeed.y;
                        it_PigeonCount = 0;
                        fl_PigeonFactor = 1;
                        addMoveData(Params.MoveSort.Pigeon);
                    }

                    else if (col.tag == "Bonus" && !col.transform.parent.GetComponent<BonusControl>().isGet())
                    {
                        if (bl_BonusTutorial)
                        {
                            col.transform.parent.GetComponent<BonusControl>().GetItem();
                            onGetBonus(col.transform.parent.gameObject);
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Bonus, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("BonusTutorial", 1);
                                bl_BonusTutorial = true;

                                col.transform.parent.GetComponent<BonusControl>().GetItem();
                                onGetBonus(col.transform.parent.gameObject);
                            });
                        }
                    }

                    else if (col.tag == "Money" && !col.transform.parent.GetComponent<MoneyControl>().isGet())
                    {
                        col.transform.parent.GetComponent<MoneyControl>().GetItem();
                        onGetMoney(col.transform.parent.GetComponent<MoneyControl>().getMoneySort());
                    }

                    else if (col.tag == "Colleague")
                    {
                        if (bl_ColleagueTutorial)
                        {
                            ColleagueControl colleagueControl = col.GetComponent<ColleagueControl>();
                            colleagueControl.GetComponent<Animator>().SetTrigger("Hit");
                            MiniFever();
                        }
                        else
                        {
                            GoToWorkManager.bl_Run = false;
                            goToWorkManager.setEnableMoveUp(false);
                            goToWorkManager.setEnableMoveDown(false);

                            GameObject go_Dialog = Instantiate(goToWorkManager.oj_Dialog) as GameObject;
                            go_Dialog.GetComponent<DialogControl>().SetData(DialogControl.DialogSort.Colleague, false, 0, () => {
                                GoToWorkManager.bl_Run = true;
                                goToWorkManager.setEnableMoveUp(true);
                                goToWorkManager.setEnableMoveDown(true);

                                PlayerPrefs.SetInt("ColleagueTutorial", 1);
                                bl_ColleagueTutorial = true;

                                ColleagueControl colleagueControl = col.GetComponent<ColleagueControl>();
                                colleagueControl.GetComponent<Animator>().SetTrigger("Hit");
                                MiniFever();
                            });
                        }
                    }

                    else if (col.tag == "Manhole")
                    {
                        ManholeControl manholeControl = col.transform.parent.GetComponent<ManholeControl>();
                        if (!manholeControl.isCrash())
                        {
                            manholeControl.Crash();
                            if (manholeControl.getMonholeSort() == ManholeControl.ManholeSort.Item)
                            {
                                bl_Fly = true;
                                onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                                if (unitState != Params.UnitState.Fever)
                                    setUserState(Params.UnitState.Invincible);
                                v2_CurrentSpeed.y = Params.v2_ManholeSpeed.y;
                                addMoveData(Params.MoveSort.Fly);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects a time machine the runner was already overlapping when running resumed, since
    /// OnTriggerEnter fires only once per overlap.
    /// </summary>
    private void OnTriggerStay(Collider col)
    {
        if (bl_Run && GoToWorkManager.bl_Run)
        {
            if (col.tag == "TimeMachine" && !col.GetComponent<TimeMachineControl>().isGet())
            {
                col.GetComponent<TimeMachineControl>().GetItem();
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
    }

    /// <summary>
    /// Applies a five-second buff by box kind and then reverts it; the trail color and localized
    /// text show which buff is active, and StopRandomBox undoes the same change if the coroutine is
    /// cut short.
    /// </summary>
    IEnumerator RandomBoxUse(RandomBoxControl.RandomBoxSort randomBoxSort)
    {
        StopRandomBox();
        this.randomBoxSort = randomBoxSort;
        go_Trail.SetActive(true);
        Gradient gradient = new Gradient();
        switch (randomBoxSort)
        {
            case RandomBoxControl.RandomBoxSort.MaxSpeed:
                gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(new Color(1f, 0f, 0f), 0.0f), new GradientColorKey(new Color(1f, 0f, 0f), 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(0, 0.1f), new GradientAlphaKey(0.5f, 0.1f), new GradientAlphaKey(0, 1f) });
                go_Trail.GetComponent<TrailRenderer>().colorGradient = gradient;
                // For example, a max speed of 4 becomes 6 for five seconds, which FixedUpdate's
                // cap and the flight speeds pick up at once.
                fl_MaxSpeed += 2;
                tx_RandomBox.text = Language.getWord(Language.Scene.Prefabs, "최고속도 증가!");
                tx_RandomBox.color = Color.red;
                yield return new WaitForSeconds(5);
                fl_MaxSpeed -= 2;
                break;
            case RandomBoxControl.RandomBoxSort.Accel:
                gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(new Color(1f, 0.92f, 0.016f), 0.0f), new GradientColorKey(new Color(1f, 0.92f, 0.016f), 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(0, 0.1f), new GradientAlphaKey(0.5f, 0.1f), new GradientAlphaKey(0, 1f) });
                go_Trail.GetComponent<TrailRenderer>().colorGradient = gradient;
                fl_Accel += 4;
                tx_RandomBox.text = Language.getWord(Language.Scene.Prefabs, "가속도 증가!");
                tx_RandomBox.color = Color.yellow;
                yield return new WaitForSeconds(5);
                fl_Accel -= 4;
                break;
            case RandomBoxControl.RandomBoxSort.Mana:
                gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(new Color(0f, 0f, 1f), 0.0f), new GradientColorKey(new Color(0f, 0f, 1f), 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(0, 0.1f), new GradientAlphaKey(0.5f, 0.1f), new GradientAlphaKey(0, 1f) });
                go_Trail.GetComponent<TrailRenderer>().colorGradient = gradient;
                it_ManaBuff = 2;
                tx_RandomBox.text = Language.getWord(Language.Scene.Prefabs, "마나회복량 증가!");
                tx_RandomBox.color = Color.blue;
                yield return new WaitForSeconds(5);
                it_ManaBuff = 1;
                break;
            case RandomBoxControl.RandomBoxSort.Avoid:
                gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(new Color(0f, 1f, 0f), 0.0f), new GradientColorKey(new Color(0, 1f, 0), 1.0f) }, new GradientAlphaKey[] { new GradientAlphaKey(0, 0.1f), new GradientAlphaKey(0.5f, 0.1f), new GradientAlphaKey(0, 1f) });
                go_Trail.GetComponent<TrailRenderer>().colorGradient = gradient;
                // Pushes the dodge probability to at least 1, so every person collision in the
                // window is dodged.
                fl_Avoid += 1;
                tx_RandomBox.text = Language.getWord(Language.Scene.Prefabs, "회피율 증가!");
                tx_RandomBox.color = Color.green;
                yield return new WaitForSeconds(5);
                fl_Avoid -= 1;
                break;
            default:
                // Unknown kinds change nothing and just clear the display after one frame.
                yield return new WaitForSeconds(0);
                break;
        }
        go_Trail.SetActive(false);
        tx_RandomBox.text = string.Empty;
        // Cleared so a later StopRandomBox does not undo a buff that has already expired.
        ct_RandomBox = null;
    }

    /// <summary>
    /// Stops the active buff early and reverts its stat change using the stored kind; it does
    /// nothing when no buff is running.
    /// </summary>
    public void StopRandomBox()
    {
        if (ct_RandomBox != null)
        {
            StopCoroutine(ct_RandomBox);
            go_Trail.SetActive(false);
            tx_RandomBox.text = string.Empty;
            ct_RandomBox = null;
            switch (randomBoxSort)
            {
                case RandomBoxControl.RandomBoxSort.MaxSpeed:
                    fl_MaxSpeed -= 2;
                    break;
                case RandomBoxControl.RandomBoxSort.Accel:
                    fl_Accel -= 4;
                    break;
                case RandomBoxControl.RandomBoxSort.Mana:
                    it_ManaBuff = 1;
                    break;
                case RandomBoxControl.RandomBoxSort.Avoid:
                    fl_Avoid -= 1;
                    break;
            }
        }
    }

    int it_PigeonCount = 0;
    public bool isPigeon()
    {
        return bl_Pigeon;
    }

    /// <summary>
    /// Called per successful pigeon tap: each call adds 1 to the speed factor, so flying speed goes
    /// from 1× to 2× to 3× max speed, and turns any fall back into a rise of the same magnitude.
    /// </summary>
    public void Pigeon()
    {
        it_PigeonCount++;
        fl_PigeonFactor++;
        v2_CurrentSpeed.y = Mathf.Abs(v2_CurrentSpeed.y);
        addMoveData(Params.MoveSort.Pigeon);

        // On the second tap all buttons are disabled for the rest of the ride.
        if (it_PigeonCount == 2)
        {
            bl_Pigeon = true;
            onButtonActive(Params.ButtonActive.InactiveAll);
        }
    }

    /// <summary>
    /// Ends the pigeon ride but not the flight; the runner keeps falling under gravity until
    /// FixedUpdate lands it.
    /// </summary>
    public void PigeonFinish()
    {
        bl_Pigeon = false;
        onButtonActive(Params.ButtonActive.InactiveAll);
    }

    public float getXPos()
    {
        return fl_PositionX;
    }
    public float getYPos()
    {
        return transform.localPosition.y;
    }
    /// <summary>
    /// Teleports the runner along x; a flight is cancelled at once, dropping it to the ground
    /// without the landing's invincibility or button update.
    /// </summary>
    public void ChangeMapPos(float fl_PositionX)
    {
        this.fl_PositionX = fl_PositionX;
        transform.localPosition = new Vector3(fl_PositionX, transform.localPosition.y, transform.localPosition.z);

        if (bl_Fly)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
            v2_CurrentSpeed.y = 0;
            bl_Fly = false;

            if (bl_Pigeon)
                bl_Pigeon = false;
        }
    }

    public int getZPos()
    {
        return it_Pos;
    }

    /// <summary>
    /// Sets the lane directly, without clamping or a move-list entry, and updates the sorting layer
    /// to match.
    /// </summary>
    public void setZPos(int it_Pos)
    {
        this.it_Pos = it_Pos;
        changeLayer(transform, "Line" + it_Pos);
    }

    /// <summary>
    /// Applies the sorting layer to every sprite, particle, trail and canvas renderer in the
    /// hierarchy, depth first through all children.
    /// </summary>
    public void changeLayer(Transform transform, string st_Order)
    {
        SpriteRenderer sr_Temp = transform.GetComponent<SpriteRenderer>();
        if (sr_Temp != null && sr_Temp != sr_Skill8)
            sr_Temp.sortingLayerName = st_Order;

        ParticleSystemRenderer psr_Temp = transform.GetComponent<ParticleSystemRenderer>();
        if (psr_Temp != null)
            psr_Temp.sortingLayerName = st_Order;

        TrailRenderer tr_Temp = transform.GetComponent<TrailRenderer>();
        if (tr_Temp != null)
            tr_Temp.sortingLayerName = st_Order;

        Canvas canvas = transform.GetComponent<Canvas>();
        if (canvas != null)
            canvas.sortingLayerName = st_Order;

        for (int i = 0; i < transform.childCount; i++)
            changeLayer(transform.GetChild(i), st_Order);
    }

    /// <summary>
    /// Records the move even when the runner is already on the top lane and the clamp leaves it in
    /// place; DownZPos does the same at lane 0.
    /// </summary>
    public void UpZPos()
    {
        if (bl_Run && GoToWorkManager.bl_Run)
        {
            addMoveData(Params.MoveSort.MoveUp);
            it_Pos++;
            if (it_Pos > Params.fl_ZPosList.Length - 1)
                it_Pos = Params.fl_ZPosList.Length - 1;
            changeLayer(transform, "Line" + it_Pos);
        }
    }

    public void DownZPos()
    {
        if (bl_Run && GoToWorkManager.bl_Run)
        {
            addMoveData(Params.MoveSort.MoveDown);
            it_Pos--;
            if (it_Pos < 0)
                it_Pos = 0;
            changeLayer(transform, "Line" + it_Pos);
        }
    }

    public void FeverFull(bool bl_Full)
    {
        go_FeverFull.SetActive(bl_Full);
    }

    /// <summary>
    /// Starts a full fever of 3 × fury seconds; refused while flying, in a tunnel or on a pigeon,
    /// and allowed only from Normal or pickup-allowing invincibility.
    /// </summary>
    public void OnFever()
    {
        if (bl_Run && GoToWorkManager.bl_Run && !bl_Fly && !bl_Tunnel && !bl_Pigeon)
        {
            if (unitState == Params.UnitState.Normal || (unitState == Params.UnitState.Invincible && bl_InvincibleGet))
            {
                FeverFull(false);
                animatorTrigger = Params.AnimatorTrigger.Fever;
                setUserState(Params.UnitState.Fever);
                fl_FeverTime = 3 * fl_Fury;
                cameraControl("CameraZoomIn");

                onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                addMoveData(Params.MoveSort.Fever);

                it_Index++;
            }
        }
    }
    /// <summary>
    /// Starts a fever of 0.5 × fury seconds from any state but Fever; a mini fever during full
    /// fever is ignored, so its countdown is never restarted.
    /// </summary>
    public void MiniFever()
    {
        if (bl_Run && GoToWorkManager.bl_Run)
        {
            if (unitState != Params.UnitState.Fever)
            {
                setUserState(Params.UnitState.Fever);
                fl_MiniFeverTime = 0.5f * fl_Fury;
                animatorTrigger = Params.AnimatorTrigger.Fever;
                cameraControl("CameraZoomIn");
                onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                addMoveData(Params.MoveSort.MiniFever);
            }
        }
    }

    float fl_FeverTime, fl_MiniFeverTime;
    /// <summary>
    /// Counts both fever timers down to exactly zero; fever ends only once both are zero, and the
    /// Invincible coroutine then moves the state from Fever through Invincible back to Normal.
    /// </summary>
    private void FeverActiveTime()
    {
        if (fl_FeverTime != 0 || fl_MiniFeverTime != 0)
        {
            if (fl_FeverTime != 0)
            {
                fl_FeverTime -= Time.fixedDeltaTime;
                if (fl_FeverTime <= 0)
                    fl_FeverTime = 0;
            }
            
            if (fl_MiniFeverTime != 0)
            {
                fl_MiniFeverTime -= Time.fixedDeltaTime;
                if (fl_MiniFeverTime <= 0)
                    fl_MiniFeverTime = 0;
            }

            // After this, both timers are zero, so the outer check keeps the ending from running
            // again on later steps.
            if (fl_FeverTime == 0 && fl_MiniFeverTime == 0)
            {
                animatorTrigger = Params.AnimatorTrigger.Run;
                cameraControl("CameraZoomOut");
                onButtonActive(Params.ButtonActive.ActiveAll);
                // When a fever-finish callback is set, the invincibility lasts 3 s instead of 1 s.
                if (onFeverFinish != null)
                {
                    onFeverFinish();
                    StartCoroutine(Invincible(3));
                }
                else
                    StartCoroutine(Invincible(1));
            }
        }
    }

    float fl_SkillTime;
    /// <summary>
    /// Counts down the timer of the active mode: the tunnel, the gold goblin, or skill 2, which
    /// shares fl_SkillTime; at zero each mode restores visuals, buttons and speed.
    /// </summary>
    private void SkillActiveTime()
    {
        if (bl_Tunnel)
        {
            if (fl_SkillTime != 0)
            {
                fl_SkillTime -= Time.fixedDeltaTime;
                if (fl_SkillTime <= 0)
                {
                    fl_SkillTime = 0;
                    bl_Tunnel = false;
                    addMoveData(Params.MoveSort.TunnelFinish);
                    bl_InvincibleGet = true;
                    StartCoroutine(Invincible(1));
                    animatorTrigger = Params.AnimatorTrigger.Run;
                    cameraControl("CameraZoomOut");
                    onButtonActive(Params.ButtonActive.ActiveAll);
                    go_User.SetActive(true);
                    go_Effect.SetActive(true);
                    go_RunTunnel.SetActive(false);
                    ps_ReinforceEffect.gameObject.SetActive(bl_ReinforceEffectActive);
                    // Leaves the tunnel at full max speed rather than the decayed tunnel speed.
                    v2_CurrentSpeed.x = fl_MaxSpeed;
                }
            }
        }
        else if (bl_GoldGoblin)
        {
            if (fl_SkillTime != 0)
            {
                fl_SkillTime -= Time.fixedDeltaTime;
                if (fl_SkillTime <= 0)
                {
                    fl_SkillTime = 0;
                    bl_GoldGoblin = false;
                    go_GoldGoblin.GetComponent<GoldGoblinControl>().Finish();
                    bl_InvincibleGet = true;
                    // Invincibility after the goblin lasts 20 / max speed seconds, 5 s at max
                    // speed 4 and 4 s at 5.
                    StartCoroutine(Invincible(20 / getMaxSpeed()));
                    animatorTrigger = Params.AnimatorTrigger.Run;
                    cameraControl("CameraZoomOut");
                    onButtonActive(Params.ButtonActive.ActiveAll);
                    v2_CurrentSpeed.x = fl_MaxSpeed;
                }
            }
        }
        else if (unitState == Params.UnitState.Skill && it_SkillIdx == 2)
        {
            if (fl_SkillTime != 0)
            {
                fl_SkillTime -= Time.fixedDeltaTime;
                if (fl_SkillTime <= 0)
                {
                    fl_SkillTime = 0;
                    StartCoroutine(Invincible(1));
                    animatorTrigger = Params.AnimatorTrigger.Run;
                    cameraControl("CameraZoomOut");
                    
                    // Restores the normal collider that Skill swapped out for skill 2.
                    GetComponent<BoxCollider>().center = Params.v3_ColliderInitialCenter;
                    GetComponent<BoxCollider>().size = Params.v3_ColliderInitialSize;
                    v2_CurrentSpeed.x = fl_SkillSpeed;
                }
            }
        }
    }

    public bool isGoldGoblin()
    {
        return bl_GoldGoblin;
    }

    public float getFeverTime()
    {
        return fl_FeverTime;
    }

    /// <summary>
    /// Uses the equipped skill when grounded with no special mode, in Normal, pickup-allowing
    /// invincibility, or skill 8's active first stage, and with mana at least the skill's cost;
    /// each branch spends mana, sets the skill speed, logs the move and sets buttons.
    /// </summary>
    public void Skill()
    {
        if (!bl_Fly && !bl_Tunnel && !bl_Pigeon && !bl_GoldGoblin)
        {
            if ((unitState == Params.UnitState.Normal || (unitState == Params.UnitState.Invincible && bl_InvincibleGet) || (unitState == Params.UnitState.Skill && bl_Skill8Active)) && it_Mana >= Params.getSkillMana(it_SkillIdx))
            {
                setUserState(Params.UnitState.Skill);
                animatorTrigger = Params.AnimatorTrigger.Skill;

                if (it_SkillIdx == 0)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    setSkillSpeed(3);
                    addMoveData(Params.MoveSort.Skill0);
                    onButtonActive(Params.ButtonActive.InactiveAll);
                }
                else if (it_SkillIdx == 1)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    addMoveData(Params.MoveSort.Skill1);
                    onButtonActive(Params.ButtonActive.InactiveAll);
                }
                else if (it_SkillIdx == 2)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    fl_SkillTime = 3;
                    setSkillSpeed(1);
                    cameraControl("CameraZoomIn");

                    // Skill 2 swaps in a larger collider for its 3 seconds. Every way out of skill
                    // 2 must restore Params.v3_ColliderInitial* (SkillActiveTime, Stop, Finish, BigCrash).
                    GetComponent<BoxCollider>().center = Params.v3_ColliderDevilkingTransformCenter;
                    GetComponent<BoxCollider>().size = Params.v3_ColliderDevilkingTransformSize;

                    addMoveData(Params.MoveSort.Skill2);
                    onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                }
                else if (it_SkillIdx == 3)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    setSkillSpeed(4);
                    addMoveData(Params.MoveSort.Skill3);
                    onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                }
                else if (it_SkillIdx == 4)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    setSkillSpeed(5);
                    addMoveData(Params.MoveSort.Skill4);
                    onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                }
                else if (it_SkillIdx == 5)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    setSkillSpeed(3);
                    addMoveData(Params.MoveSort.Skill5);
                    onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                }
                else if (it_SkillIdx == 6)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    setSkillSpeed(3);
                    addMoveData(Params.MoveSort.Skill6);
                    onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                }
                else if (it_SkillIdx == 7)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    setSkillSpeed(0);
                    addMoveData(Params.MoveSort.Skill7);
                    onButtonActive(Params.ButtonActive.ActiveMoveOnly);
                }
                else if (it_SkillIdx == 8)
                {
                    it_Mana -= Params.getSkillMana(it_SkillIdx);
                    if (!bl_Skill8Active)
                    {
                        addMoveData(Params.MoveSort.Skill8_0);
                        onButtonActive(Params.ButtonActive.InactiveAll);
                    }
                    else
                    {
                        setSkillSpeed(0);
                        addMoveData(Params.MoveSort.Skill8_1);
                        onButtonActive(Params.ButtonActive.InactiveAll);
                    }
                }
                else if (it_SkillIdx == 9)
                {
                    // Skill 9 spends no mana here; makeSkill9Explode charges per explosion.
                    setSkillSpeed(3);
                    bl_Skill9Limit = true;
                    bl_Skill9Active = true;
                    addMoveData(Params.MoveSort.Skill9_0);
                    onButtonActive(Params.ButtonActive.InactiveAll);
                }
            }
        }
    }

    /// <summary>
    /// Refills mana every 0.2 s, capped at 1000, then starts itself again by name, which is why
    /// Stop can end the chain with StopCoroutine("FillMana").
    /// </summary>
    private IEnumerator FillMana()
    {
        yield return new WaitForSeconds(0.2f);
        if (it_Mana != 1000)
        {
            it_Mana += it_ManaBuff * it_ManaFill;
            if (it_Mana > 1000)
                it_Mana = 1000;
        }
        StartCoroutine("FillMana");
    }

    public int getMana()
    {
        return it_Mana;
    }

    public int getPower()
    {
        return it_Power;
    }

    /// <summary>
    /// Mirrors Skill's conditions so the UI's enabled state matches what Skill will accept.
    /// </summary>
    public bool isSkillEnable()
    {
        return it_Mana >= Params.getSkillMana(it_SkillIdx) && !bl_Fly && !bl_Tunnel && !bl_GoldGoblin && !bl_Pigeon &&
            (unitState == Params.UnitState.Normal || (unitState == Params.UnitState.Invincible && bl_InvincibleGet) || (unitState == Params.UnitState.Skill && bl_Skill8Active));
    }

    /// <summary>
    /// Mirrors OnFever's conditions.
    /// </summary>
    public bool isFeverEnable()
    {
        return !bl_Fly && !bl_Tunnel && !bl_Pigeon && (unitState == Params.UnitState.Normal || (unitState == Params.UnitState.Invincible && bl_InvincibleGet));
    }

    /// <summary>
    /// Sort 0 zooms in and sort 1 zooms out; any other value is ignored.
    /// </summary>
    public void SetSkillCamera(int it_SkillCameraSort)
    {
        switch (it_SkillCameraSort)
        {
            case 0:
                cameraControl("CameraZoomIn");
                break;
            case 1:
                cameraControl("CameraZoomOut");
                break;
        }
    }

    /// <summary>
    /// For skill 8 this marks the first stage as taken effect, which lets Skill and AnimatorTrigger
    /// run the second stage, then forwards the effect to onSkillEffect.
    /// </summary>
    private void SkillEffect(int it_EffectState)
    {
        if (it_SkillIdx == 8)
        {
            bl_Skill8Active = true;
            go_Explosion2.SetActive(true);
        }
        onSkillEffect(it_SkillIdx, it_EffectState);
    }

    /// <summary>
    /// Maps a speed sort to the skill speed; with fl_MaxSpeed 4, sort 3 gives 3, sort 4 gives 3.2,
    /// sort 5 keeps the current speed and sort 0 stops.
    /// </summary>
    private void setSkillSpeed(int it_SkillSpeedSort)
    {
        switch (it_SkillSpeedSort)
        {
            case 0:
                fl_SkillSpeed = 0;
                break;
            case 1:
                fl_SkillSpeed = fl_MaxSpeed;
                break;
            case 2:
                fl_SkillSpeed = fl_MaxSpeed * 8;
                break;
            case 3:
                fl_SkillSpeed = fl_MaxSpeed * 3/4;
                break;
            case 4:
                fl_SkillSpeed = fl_MaxSpeed * 4/5;
                break;
            case 5:
                fl_SkillSpeed = v2_CurrentSpeed.x;
                break;
            case 6:
                fl_SkillSpeed = fl_MaxSpeed * 1.5f;
                break;
            case 7:
                fl_SkillSpeed = fl_MaxSpeed * 8;
                // Sort 7 also nudges an edge lane one step toward lane 1; UpZPos and DownZPos only
                // move while running and log the move.
                if (it_Pos == 0)
                    UpZPos();
                else if (it_Pos == 2)
                    DownZPos();
                break;
        }
    }

    /// <summary>
    /// Ends the equipped skill: most skills return straight to Normal at the skill speed, while
    /// skills 1, 2, 7 and 8 end through an Invincible run.
    /// </summary>
    public void FinishSkill()
    {
        switch (it_SkillIdx)
        {
            default:
                v2_CurrentSpeed.x = fl_SkillSpeed;
                setUserState(Params.UnitState.Normal);
                onButtonActive(Params.ButtonActive.ActiveAll);
                break;
            case 1:
                // Skill 1 resumes from a standstill and accelerates back up.
                v2_CurrentSpeed.x = 0;
                StartCoroutine(Invincible(1));
                onButtonActive(Params.ButtonActive.ActiveAll);
                break;
            case 2:
                v2_CurrentSpeed.x = fl_SkillSpeed;
                StartCoroutine(Invincible(1));
                onButtonActive(Params.ButtonActive.ActiveAll);
                break;
            case 7:
                v2_CurrentSpeed.x = fl_SkillSpeed;
                StartCoroutine(Invincible(.5f));
                onButtonActive(Params.ButtonActive.ActiveAll);
                break;
            case 8:
                bl_Skill8Active = false;
                go_Explosion2.SetActive(false);
                v2_CurrentSpeed.x = 0;
                StartCoroutine(Invincible(1));
                onButtonActive(Params.ButtonActive.ActiveAll);
                break;
            case 9:
                // Skill 9 ends its run only once an explosion at position 0 has cleared the limit;
                // bl_Skill9Active is cleared either way.
                if (!bl_Skill9Limit)
                {
                    addMoveData(Params.MoveSort.Skill9_1);
                    animatorTrigger = Params.AnimatorTrigger.Run;
                    v2_CurrentSpeed.x = fl_SkillSpeed;
                    StartCoroutine(Invincible(.5f));
                    onButtonActive(Params.ButtonActive.ActiveAll);
                    
                }
                bl_Skill9Active = false;
                break;
        }
    }

    /// <summary>
    /// Knocks the runner back to -2 × fl_Strength speed with one second of invincibility;
    /// Invincible is started before any other change, so it sees the state before the crash, and
    /// from Normal that invincibility does not allow pickups.
    /// </summary>
    public void Crash()
    {
        if (unitState != Params.UnitState.Fever)
        {
            StartCoroutine(Invincible(1));
            v2_CurrentSpeed.x = -2 * fl_Strength;
            addMoveData(Params.MoveSort.Crash);
            animatorTrigger = Params.AnimatorTrigger.Crash;
            onButtonActive(Params.ButtonActive.ActiveMoveOnly);

            it_Index++;
        }
    }
    /// <summary>
    /// Stuns like Stun but marks the crash as a rock crash and leaves fl_Time2 unchanged; the stun
    /// lasts until FinishStun is called.
    /// </summary>
    public void RockCrash()
    {
        if (unitState != Params.UnitState.Fever)
        {
            bl_RockCrash = true;
            setUserState(Params.UnitState.Stun);
            v2_CurrentSpeed.x = 0;
            // The stun animation plays at 1 / fl_Strength speed, 1.25 at strength 20, so stronger
            // characters recover sooner; FinishStun resets it to 1.
            GetComponent<Animator>().speed = 1 / fl_Strength;
            addMoveData(Params.MoveSort.Stun);
            animatorTrigger = Params.AnimatorTrigger.Stun;
            onButtonActive(Params.ButtonActive.InactiveAll);

            it_Index++;
        }
    }

    public bool isRockCrash()
    {
        return bl_RockCrash;
    }

    public void setRockCrash(bool bl_RockCrash)
    {
        this.bl_RockCrash = bl_RockCrash;
    }


    /// <summary>
    /// A harder knockback of -5 × fl_Strength with 1.5 s of invincibility; a skill 2 in progress
    /// loses its larger collider and zoom first.
    /// </summary>
    public void BigCrash()
    {
        if (unitState != Params.UnitState.Fever)
        {
            if (unitState == Params.UnitState.Skill && it_SkillIdx == 2)
            {
                cameraControl("CameraZoomOut");
                GetComponent<BoxCollider>().center = Params.v3_ColliderInitialCenter;
                GetComponent<BoxCollider>().size = Params.v3_ColliderInitialSize;
            }
            StartCoroutine(Invincible(1.5f));
            v2_CurrentSpeed.x = -5 * fl_Strength;
            addMoveData(Params.MoveSort.BigCrash);
            animatorTrigger = Params.AnimatorTrigger.Crash;
        }
    }

    /// <summary>
    /// Stops the runner in the Stun state and disables all buttons until FinishStun; fever protects
    /// against it.
    /// </summary>
    public void Stun()
    {
        if (unitState != Params.UnitState.Fever)
        {
            setUserState(Params.UnitState.Stun);
            v2_CurrentSpeed.x = 0;
            fl_Time2 = Time.fixedTime;
            GetComponent<Animator>().speed = 1 / fl_Strength;
            addMoveData(Params.MoveSort.Stun);
            animatorTrigger = Params.AnimatorTrigger.Stun;
            onButtonActive(Params.ButtonActive.InactiveAll);
        }
    }

    /// <summary>
    /// Like Stun but always applies, even in fever, and also clears bl_Run, so the runner stops
    /// moving.
    /// </summary>
    public void FinishTime()
    {
        bl_Run = false;

        setUserState(Params.UnitState.Stun);
        v2_CurrentSpeed.x = 0;
        fl_Time2 = Time.fixedTime;
        GetComponent<Animator>().speed = 1 / fl_Strength;
        addMoveData(Params.MoveSort.Stun);
        animatorTrigger = Params.AnimatorTrigger.Stun;
        onButtonActive(Params.ButtonActive.InactiveAll);
    }

    /// <summary>
    /// In game sort 3 a finished stun removes this runner, and OnDestroy then destroys its
    /// indicator; other sorts resume with two seconds of invincibility.
    /// </summary>
    public void FinishStun()
    {
        if (stageData.it_GameSort == 3)
            Destroy(gameObject);
        else
        {
            StartCoroutine(Invincible(2));
            onButtonActive(Params.ButtonActive.ActiveAll);
        }
        GetComponent<Animator>().speed = 1;
    }

    /// <summary>
    /// Stores the state, notifies the listener and sets buttons for Normal on the ground or Fever;
    /// other states leave the buttons to the caller.
    /// </summary>
    public void setUserState(Params.UnitState unitState)
    {
        this.unitState = unitState;
        onUserStateChange(unitState);
        if (bl_Run && !bl_Fly && !bl_Tunnel && !bl_GoldGoblin && unitState == Params.UnitState.Normal)
            onButtonActive(Params.ButtonActive.ActiveAll);
        else if (unitState == Params.UnitState.Fever)
            onButtonActive(Params.ButtonActive.ActiveMoveOnly);
    }

    public Params.UnitState getUserState()
    {
        return unitState;
    }

    /// <summary>
    /// True only when running plainly on the ground in Normal, with no pigeon, tunnel or goblin
    /// mode.
    /// </summary>
    public bool enableAddFever()
    {
        return unitState == Params.UnitState.Normal && !bl_Fly && !bl_Pigeon && !bl_Tunnel && !bl_GoldGoblin;
    }

    /// <summary>
    /// Clears the tag so other objects checking the player's tag no longer match this runner.
    /// </summary>
    public void setEnermy()
    {
        gameObject.tag = string.Empty;
    }

    /// <summary>
    /// Starts or resumes running: fever and skill 2 keep their state and only re-zoom, anything
    /// else resets to Normal with the Run animation, then buttons are set and the mana loop starts.
    /// </summary>
    public void Run()
    {
        bl_RunFever = false;

        bl_Run = true;
        if (unitState == Params.UnitState.Fever || (unitState == Params.UnitState.Skill && it_SkillIdx == 2))
            cameraControl("CameraZoomIn");
        else
        {
            setUserState(Params.UnitState.Normal);
            animatorTrigger = Params.AnimatorTrigger.Run;
        }
        if (unitState == Params.UnitState.Fever || unitState == Params.UnitState.Invincible || bl_Fly)
            onButtonActive(Params.ButtonActive.ActiveMoveOnly);
        else if (unitState == Params.UnitState.Stun)
            onButtonActive(Params.ButtonActive.InactiveAll);
        else
            onButtonActive(Params.ButtonActive.ActiveAll);
        StartCoroutine("FillMana");
    }

    /// <summary>
    /// Enters fever without a countdown, as FixedUpdate skips FeverActiveTime while bl_RunFever is
    /// set; Run or RunMiniFever clears it.
    /// </summary>
    public void RunFever()
    {
        bl_RunFever = true;

        bl_Run = true;
        FeverFull(false);
        animatorTrigger = Params.AnimatorTrigger.Fever;
        setUserState(Params.UnitState.Fever);
    }

    /// <summary>
    /// Resumes running while keeping the current state, with one second of invincibility when no
    /// fever timer is running.
    /// </summary>
    public void RunMiniFever()
    {
        if (fl_MiniFeverTime == 0 && fl_FeverTime == 0)
            StartCoroutine(Invincible(1));

        bl_RunFever = false;

        bl_Run = true;
        if (unitState == Params.UnitState.Fever || (unitState == Params.UnitState.Skill && it_SkillIdx == 2))
            cameraControl("CameraZoomIn");
        else
            animatorTrigger = Params.AnimatorTrigger.Run;
        if (unitState == Params.UnitState.Fever || unitState == Params.UnitState.Invincible || bl_Fly)
            onButtonActive(Params.ButtonActive.ActiveMoveOnly);
        else if (unitState == Params.UnitState.Stun)
            onButtonActive(Params.ButtonActive.InactiveAll);
        else
            onButtonActive(Params.ButtonActive.ActiveAll);
        StartCoroutine("FillMana");
    }

    public bool isRun()
    {
        return GoToWorkManager.bl_Run && bl_Run;
    }

    /// <summary>
    /// Halts the runner and winds down every mode that would otherwise stay on: fever zoom, skill
    /// 9, the game sort 3 skill 2 collider, tunnel and pigeon; then it disables all buttons and
    /// stops the named coroutines.
    /// </summary>
    public void Stop(float fl_StageX)
    {
        bl_Run = false;
        this.fl_StageX = fl_StageX;

        if (unitState == Params.UnitState.Fever)
            cameraControl("CameraZoomOut");

        // FinishSkill for skill 9 ends the skill's run only when the limit has been cleared by an
        // explosion.
        if (it_SkillIdx == 9)
            if (bl_Skill9Active)
                FinishSkill();

        if (stageData.it_GameSort == 3)
            if (getUserState() == Params.UnitState.Skill)
                if (it_SkillIdx == 2)
                {
                    fl_SkillTime = 0;
                    StartCoroutine(Invincible(1));
                    animatorTrigger = Params.AnimatorTrigger.Run;
                    cameraControl("CameraZoomOut");

                    GetComponent<BoxCollider>().center = Params.v3_ColliderInitialCenter;
                    GetComponent<BoxCollider>().size = Params.v3_ColliderInitialSize;
                    v2_CurrentSpeed.x = fl_SkillSpeed;
                }

        if (bl_Tunnel)
        {
            fl_SkillTime = 0;
            bl_Tunnel = false;
            bl_InvincibleGet = true;
            StartCoroutine(Invincible(1));
            animatorTrigger = Params.AnimatorTrigger.Run;
            cameraControl("CameraZoomOut");
            go_User.SetActive(true);
            go_Effect.SetActive(true);
            go_RunTunnel.SetActive(false);
            ps_ReinforceEffect.gameObject.SetActive(bl_ReinforceEffectActive);
            v2_CurrentSpeed.x = fl_MaxSpeed;
        }

        if (bl_Pigeon)
        {
            bl_Pigeon = false;
        }

        onButtonActive(Params.ButtonActive.InactiveAll);

        StopCoroutine("SpeachControl");
        StopCoroutine("FillMana");
    }

    /// <summary>
    /// Mutes the runner's audio, stops running and sets bl_Finish, so a later boss hit queues the
    /// Stop animation after Hit.
    /// </summary>
    public void Finish()
    {
        audioControl.setBaseVolume(0);
        audioControl.setSubVolume(0);

        bl_Run = false;

        bl_Finish = true;

        if (stageData.it_GameSort == 3)
            if (getUserState() == Params.UnitState.Skill)
                if (it_SkillIdx == 2)
                {
                    fl_SkillTime = 0;
                    StartCoroutine(Invincible(1));
                    animatorTrigger = Params.AnimatorTrigger.Run;
                    cameraControl("CameraZoomOut");

                    GetComponent<BoxCollider>().center = Params.v3_ColliderInitialCenter;
                    GetComponent<BoxCollider>().size = Params.v3_ColliderInitialSize;
                    v2_CurrentSpeed.x = fl_SkillSpeed;
                }

        // Leaves tunnel mode visually without the invincibility or speed reset that Stop applies.
        if (bl_Tunnel)
        {
            fl_SkillTime = 0;
            bl_Tunnel = false;
            cameraControl("CameraZoomOut");
            go_User.SetActive(true);
            go_Effect.SetActive(true);
            go_RunTunnel.SetActive(false);
            ps_ReinforceEffect.gameObject.SetActive(bl_ReinforceEffectActive);
        }

        animatorTrigger = Params.AnimatorTrigger.Stop;
    }

    public void Surprise()
    {
        im_Surprise.GetComponent<Animator>().SetTrigger("Surprise");
    }

    /// <summary>
    /// Creates the Speach helper on first use and shows a line chosen by character and current
    /// state in the bubble, then waits three seconds.
    /// </summary>
    private IEnumerator SpeachControl()
    {
        if (speach == null)
            speach = new Speach();

        string st_Speach = speach.getSpeach(userSort, unitState);

        im_SpeachBubble.GetComponent<Animator>().SetTrigger("SpeachBubbleUp");
        im_SpeachBubble.transform.GetChild(0).GetComponent<Text>().text = st_Speach;
        yield return new WaitForSeconds(3);
    }

    /// <summary>
    /// Ignored while a fever timer runs, so invincibility cannot cut a fever short.
    /// </summary>
    public void SetInvincible(float fl_Time)
    {
        if (fl_MiniFeverTime == 0 && fl_FeverTime == 0)
            StartCoroutine(Invincible(fl_Time));
    }

    public void SetInvincibleGet(bool bl_InvincibleGet)
    {
        this.bl_InvincibleGet = bl_InvincibleGet;
    }

    float fl_InvincibleTime;
    /// <summary>
    /// Holds the Invincible state for fl_Time seconds, blinking the body; entering from Fever or
    /// Skill also allows pickups, and the loop stops early if the state changes or a tunnel, pigeon
    /// or goblin mode begins.
    /// </summary>
    private IEnumerator Invincible(float fl_Time)
    {
        if (unitState == Params.UnitState.Fever || unitState == Params.UnitState.Skill)
            bl_InvincibleGet = true;

        setUserState(Params.UnitState.Invincible);
        go_User.SetActive(true);

        // The start time is shared, so a later call resets it and every running Invincible loop
        // then measures from the new start.
        fl_InvincibleTime = Time.fixedTime;
        while (unitState == Params.UnitState.Invincible && Time.fixedTime - fl_InvincibleTime < fl_Time)
        {
            if (unitState != Params.UnitState.Skill && unitState != Params.UnitState.Fever && !bl_Tunnel && !bl_Pigeon && !bl_GoldGoblin)
            {
                yield return null;
                // Blinks in 0.1 s slices: visible from 0 to 0.1 s, hidden from 0.1 to 0.2 s, and
                // so on.
                go_User.SetActive((int)((Time.fixedTime - fl_InvincibleTime) / 0.1f) % 2 == 0);
            }
            else
                break;
        }

        // The body stays hidden if the loop was cut short by a tunnel.
        go_User.SetActive(!bl_Tunnel);
        // Returns to Normal only if nothing else changed the state meanwhile; pickup permission
        // and the game sort 3 wind suppression end either way.
        if (unitState == Params.UnitState.Invincible)
        {
            setUserState(Params.UnitState.Normal);
            if (!bl_Tunnel && !bl_Pigeon && !bl_GoldGoblin)
                onButtonActive(Params.ButtonActive.ActiveAll);
        }
        bl_InvincibleGet = false;
        bl_ChrChange = false;
    }

    /// <summary>
    /// Appends [fl_Time, (int)moveSort] to the move list, so each entry records when an action
    /// happened in run time.
    /// </summary>
    private void addMoveData(Params.MoveSort moveSort)
    {
        JArray ja_Move = new JArray();
        ja_Move.Add(fl_Time);
        ja_Move.Add((int)moveSort);
        ja_MoveList.Add(ja_Move);
    }

    public JArray getMoveList()
    {
        return ja_MoveList;
    }

    public string getMoveData()
    {
        // Serializes the list and strips "\r\n" sequences and spaces to produce compact text; the
        // entries hold only numbers, so no content is lost.
        return ja_MoveList.ToString().Replace("\r\n", string.Empty).Replace(" ", string.Empty);
    }

    /// <summary>
    /// Copies the stats of the character at it_ChrOrder in the order list into the shared
    /// stageData's user fields, then rebuilds the runtime stats from them.
    /// </summary>
    public void setUserChrData()
    {
        stageData.it_UserChrIdx = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_UserChrIdx;
        stageData.it_UserSkillIdx = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrSkillIdx;
        stageData.it_UserMaxSpeed = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrMaxSpeed;
        stageData.it_UserAccel = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrAccel;
        stageData.it_UserMana = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrMana;
        stageData.it_UserAvoid = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrAvoid;
        stageData.it_UserFury = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrFury;
        stageData.it_UserLucky = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrLucky;
        stageData.it_UserStrength = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrStrength;
        stageData.it_UserPower = stageData.ja_ChrOrderList[stageData.it_ChrOrder].it_ChrPower;
        setUserData();
    }

    /// <summary>
    /// Charges skill 9 per explosion: position 0 costs the full skill mana and clears the limit,
    /// any other position a fifth by integer division (a cost of 301 gives 60); a local copy means
    /// mana changes only if the explosion happens.
    /// </summary>
    public void makeSkill9Explode(int it_Pos)
    {
        int it_Mana = this.it_Mana;
        if (it_Pos == 0)
        {
            it_Mana -= Params.getSkillMana(it_SkillIdx);
            bl_Skill9Limit = false;

            // If the skill's run already ended, position 0 finishes it now; the explosion still
            // goes ahead when mana allows.
            if (!bl_Skill9Active)
                FinishSkill();
        }
        else
            it_Mana -= Params.getSkillMana(it_SkillIdx) / 5;
        
        if (it_Mana >= 0)
        {
            this.it_Mana = it_Mana;
            GameObject go_Skill9Explode = Instantiate(oj_Skill9Explode) as GameObject;
            // Passes the world position, the explosion position argument, which shadows the lane
            // field, and the current lane from getZPos.
            go_Skill9Explode.GetComponent<Skill9ExplodeControl>().setData(transform.position, it_Pos, getZPos());
        }
        else
            FinishSkill();
    }

    public int getSkillIdx()
    {
        return it_SkillIdx;
    }
    
    public float getSkillTime()
    {
        return fl_SkillTime;
    }

    /// <summary>
    /// A tunnel tap bursts to four times max speed, which FixedUpdate then decays by 1.2 per step.
    /// </summary>
    public void TunnelMove()
    {
        addMoveData(Params.MoveSort.TunnelClick);
        v2_CurrentSpeed.x = fl_MaxSpeed * 4;
    }

    public bool isTunnel()
    {
        return bl_Tunnel;
    }

    /// <summary>
    /// Each hit on the goblin sets the speed to 20, which FixedUpdate decays by 1.5 per step down
    /// to 0.1.
    /// </summary>
    public void HitGoldGoblin()
    {
        animatorTrigger = Params.AnimatorTrigger.Hit;
        v2_CurrentSpeed.x = 20;
    }

    /// <summary>
    /// Keeps the captured goblin 2 units ahead of the runner on lane 1 while goblin mode lasts.
    /// </summary>
    public void MoveGoldGoblin()
    {
        if (bl_GoldGoblin && go_GoldGoblin != null && go_GoldGoblin.GetComponent<GoldGoblinControl>().isCrash())
            go_GoldGoblin.transform.localPosition = new Vector3(getXPos() + 2, 0, Params.fl_ZPosList[1]);
    }
}
